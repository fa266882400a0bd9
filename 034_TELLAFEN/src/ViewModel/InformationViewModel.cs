/*
 * Holds the announcement and notice lists and the count of unread feedback messages for the
 * current user, and keeps them up to date on thread-pool timers that run every three minutes.
 * Construction starts the feedback timer right away. LoadInfos fills both lists once from the base
 * service and then starts their refresh timers. On each refresh, the id of the first item is sent
 * to fetch newer items. The result is padded with older items up to one page, and the list is
 * replaced through the synchronization context captured at construction. Each service call opens a
 * ServiceRetriever and closes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using RALNEZO.AppLib.WPF.MVVM;
using Entity;
using InternalServiceManager.Interface;
using System.Threading;
using TELLAFEN.AppCode;
using System.Windows.Input;
using TELLAFEN.UserControls;
using System.Linq;
using System.Windows;

namespace TELLAFEN.ViewModel
{
    /// <summary>
    /// 信息ViewModel
    /// </summary>
    class InformationViewModel : ViewModelBase
    {
        //3分钟
        private const int TIMER_PERIOD = 180000;

        /// <summary>
        /// Page size used for the first load and as the most items a refresh asks for; a refreshed
        /// list is padded to at most this many items.
        /// </summary>
        private const int PAGESIZE = 500;

        /// <summary>
        /// Receives the total-count out value from the first page of announcements and then of
        /// notices, so it ends up holding the notice total.
        /// </summary>
        private long itemCount;

        //公告、通知和反馈计时器
        private Timer announcementTimer;
        /// <summary>
        /// Timers are kept in fields so the objects stay referenced for as long as the view model
        /// exists.
        /// </summary>
        private Timer noticeTimer;
        private Timer fbTimer;

        /// <summary>
        /// Backing field for FeedbackCount; it is written from the feedback timer's callback
        /// thread.
        /// </summary>
        private int feedbackCount;
        /// <summary>
        /// 用户反馈信息数量
        /// </summary>
        public int FeedbackCount
        {
            get { return feedbackCount; }
            set
            {
                feedbackCount = value;
                OnPropertyChanged("FeedbackCount");
            }
        }

        /// <summary>
        /// The first customer-service entry, looked up once on a timer tick and then reused on
        /// later ticks.
        /// </summary>
        private CustomService cs;

        private ICommand openInfoDetailCommand;

        /// <summary>
        /// 打开消息信息命令
        /// </summary>
        public ICommand OpenInfoDetailCommand
        {
            get
            {
                if (openInfoDetailCommand == null)
                {
                    // Created once on first access and reused after that; the can-execute delegate
                    // always returns true.
                    openInfoDetailCommand = new DelegateCommand<Infomation>((info) =>
                    {
                        if (info == null)
                            return;
                        //将读取设置成已读
                        info.IsRead = true;
                        var dlg = new NoticeWindow(info.ID);
                        dlg.Owner = Application.Current.MainWindow;
                        // Blocks until the detail window closes; giving it the main window as
                        // owner keeps it above that window.
                        dlg.ShowDialog();
                    }, (info) =>
                    {
                        return true;
                    });
                }
                return openInfoDetailCommand;
            }
        }

        /// <summary>
        /// 公告信息
        /// </summary>
        public ObservableCollection<Infomation> Announcements
        {
            get { return announcements; }
            private set { announcements = value; }
        }

        /// <summary>
        /// 通知信息
        /// </summary>
        public ObservableCollection<Infomation> Notices
        {
            get { return notices; }
            private set { notices = value; }
        }

        /// <summary>
        /// Captures the context of the thread that builds the view model; it is passed to the
        /// timers as their state so later list updates can be posted back to that thread.
        /// </summary>
        private SynchronizationContext sctx = SynchronizationContext.Current;

        private ObservableCollection<Infomation> announcements;
        private ObservableCollection<Infomation> notices;

        /// <summary>
        /// 构造InformationViewModel
        /// </summary>
        public InformationViewModel()
        {
            this.Announcements = new ObservableCollection<Infomation>();
            this.Notices = new ObservableCollection<Infomation>();

            //定时报告用户信息反馈情况
            fbTimer = new Timer((state) =>
            {
                // The feedback timer first fires 2000 ms after construction and then every 180000
                // ms; it ignores its state, and any failure is swallowed so the next tick tries
                // again.
                ServiceRetriever serviceRetriever = new ServiceRetriever();
                try
                {
                    IBaseService proxy = serviceRetriever.GetBaseService();
                    // If the service list is empty, cs stays null, and the lookup is repeated on
                    // the next tick.
                    if (cs == null)
                    {
                        CustomServiceViewModel vm = new CustomServiceViewModel();
                        ObservableCollection<CustomService> css = vm.GetAllCustomService();
                        if (css.Count > 0)
                        {
                            cs = css[0];
                        }
                    }
                    if (cs != null)
                    {
                        // The service returns the unread count for this user and the chosen
                        // customer service, and the code casts it to int before it raises the
                        // FeedbackCount change.
                        this.FeedbackCount = (int)proxy.GetUnreadCSMsgCount(
                            TELLAFENContext.CurrentUser.UserID,
                            cs.ID);
                    }
                }
                catch { }
                finally
                {
                    serviceRetriever.CloseBaseService();
                }
            }, sctx, 2000, TIMER_PERIOD);
        }

        /// <summary>
        /// 加载消息内容
        /// </summary>
        public void LoadInfos()
        {
            // Announcements load before notices; each method fills its list and then starts its
            // own refresh timer.
            LoadAnnouncement();
            LoadNotice();
        }

        /// <summary>
        /// Unlike the loaders, this method does not catch errors, so a service failure reaches the
        /// caller; the connection is still closed in the finally block.
        /// </summary>
        public Infomation GetInfo(long id)
        {
            Infomation info = null;
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                info = proxy.GetInfo(id);
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
            return info;
        }

        /// <summary>
        /// 加载公告信息
        /// </summary>
        private void LoadAnnouncement()
        {
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                // Asks for page 1 with PAGESIZE items and adds them in the order returned; if the
                // call fails, the list stays empty and the timer below is still started.
                List<Infomation> infos = proxy.GetAllAnnoucements(TELLAFENContext.CurrentUser.UserID, 1, PAGESIZE, out itemCount);


                foreach (var item in infos)
                {
                    Announcements.Add(item);
                }
            }
            catch { }
            finally
            {
                serviceRetriever.CloseBaseService();
            }

            //定时取公告信息
            announcementTimer = new Timer((state) =>
            {
                // Zero is sent when the list is empty; otherwise the first item's ID serves as the
                // newest ID already held.
                long latestID = 0;
                if (Announcements.Count > 0)
                {
                    latestID = Announcements[0].ID;
                }
                ServiceRetriever sr = new ServiceRetriever();
                try
                {
                    IBaseService proxy = sr.GetBaseService();
                    List<Infomation> infos = proxy.GetLatestAnnoucements(
                        TELLAFENContext.CurrentUser.UserID,
                        latestID,
                        PAGESIZE);
                    // Returning here leaves the current list untouched; the finally block still
                    // closes the service.
                    if (infos.Count == 0)
                        return;

                    // Example: if 3 new items arrive, count is 497, so up to 497 existing items
                    // are appended after the new ones, giving at most 500 with the newest first.
                    if (infos.Count < PAGESIZE)
                    {
                        //当结果不足一页时，使用之前的信息补齐一页
                        int count = PAGESIZE - infos.Count;

                        for (int i = 0; i < this.Announcements.Count; i++)
                        {
                            if (count == 0)
                                break;
                            infos.Add(this.Announcements[i]);
                            count--;
                        }
                    }

                    // Clearing and refilling the collection is posted to the captured context, so
                    // bound views see the change on that thread; the post does not wait for the
                    // update.
                    SynchronizationContext ctx = (SynchronizationContext)state;
                    ctx.Post((data) =>
                    {
                        Announcements.Clear();
                        foreach (var item in (List<Infomation>)data)
                        {
                            Announcements.Add(item);
                        }
                    }, infos);
                }
                catch { }
                finally
                {
                    sr.CloseBaseService();
                }
            }, sctx, TIMER_PERIOD, TIMER_PERIOD);
        }

        /// <summary>
        /// 加载通知信息
        /// </summary>
        private void LoadNotice()
        {
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                List<Infomation> infos = proxy.GetAllNotices(TELLAFENContext.CurrentUser.UserID, 1, PAGESIZE, out itemCount);

                foreach (var item in infos)
                {
                    Notices.Add(item);
                }
            }
            catch { }
            finally
            {
                serviceRetriever.CloseBaseService();
            }

            // Works the same way as the announcement timer, but it starts at 181000 ms so that the
            // two refreshes run one second apart.
            noticeTimer = new Timer((state) =>
            {
                long latestID = 0;
                if (Notices.Count > 0)
                {
                    latestID = Notices[0].ID;
                }
                ServiceRetriever sr = new ServiceRetriever();
                try
                {
                    IBaseService proxy = sr.GetBaseService();

                    List<Infomation> infos = proxy.GetLatestNotices(
                        TELLAFENContext.CurrentUser.UserID, latestID,
                        PAGESIZE);

                    if (infos.Count == 0)
                        return;

                    if (infos.Count < PAGESIZE)
                    {
                        //当结果不足一页时，使用之前的信息补齐一页
                        int count = PAGESIZE - infos.Count;
                        for (int i = 0; i < this.Notices.Count; i++)
                        {
                            if (count == 0)
                                break;
                            infos.Add(this.Notices[i]);
                            count--;
                        }
                    }

                    SynchronizationContext ctx = (SynchronizationContext)state;
                    ctx.Post((data) =>
                    {
                        Notices.Clear();
                        foreach (var item in (List<Infomation>)data)
                        {
                            Notices.Add(item);
                        }
                    }, infos);
                }
                catch { }
                finally
                {
                    sr.CloseBaseService();
                }
            }, sctx, TIMER_PERIOD+1000, TIMER_PERIOD);
        }
        /// <summary>
        /// Passes the id and read flag directly to the service; errors are not caught here, and the
        /// service is closed in either case.
        /// </summary>
        public void SetRead(long id, char read)
        {
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                proxy.SetInfoRead(id, read);
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
        }

    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

using RALNEZO.AppLib.WPF.MVVM;
using Entity;
using InternalServiceManager.Interface;
using TELLAFEN.AppCode;

namespace TELLAFEN.ViewModel
{
    /// <summary>
    /// 在线客服ViewModel
    /// Lists the service agents and loads the chat with one of them. While the chat window is open
    /// the messages that VelmeNex syncs into the local store are picked up every few seconds.
    /// </summary>
    class CustomServiceViewModel : ViewModelBase
    {
        //5秒
        private const int TIMER_PERIOD = 5000;

        /// <summary>
        /// Polls for the one open chat window; held here so it runs as long as that window is open.
        /// </summary>
        private static Timer msgTimer;

        /// <summary>
        /// Captured when the instance is created; new messages from the timer are added on it, so
        /// construct the view model on the UI thread.
        /// </summary>
        private SynchronizationContext sctx = SynchronizationContext.Current;

        /// <summary>
        /// Time of the newest message shown; only later messages are fetched.
        /// </summary>
        private DateTime lastMsgTime = DateTime.MinValue;

        public CustomServiceViewModel()
        {
            this.SpecifiedMessages = new ObservableCollection<CSMessage>();
        }

        /// <summary>
        /// 与指定客服之间的消息
        /// </summary>
        public ObservableCollection<CSMessage> SpecifiedMessages { get; private set; }

        /// <summary>
        /// 获取所有客服
        /// Service errors propagate to the caller. The connection is closed either way.
        /// </summary>
        public ObservableCollection<CustomService> GetAllCustomService()
        {
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                List<CustomService> list = proxy.GetCustomServices();
                return list == null ? new ObservableCollection<CustomService>() : new ObservableCollection<CustomService>(list);
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
        }

        /// <summary>
        /// 加载与指定客服之间的消息
        /// The messages so far are added at once and marked read; then a timer adds new ones until
        /// the chat window is closed.
        /// </summary>
        public void LoadMessages(long csID)
        {
            AddMessages(FetchMessages(csID));

            if (msgTimer != null)
            {
                msgTimer.Dispose();
            }
            Timer timer = null;
            timer = new Timer((state) =>
            {
                try
                {
                    // The chat window clears this when it closes; the poll then stops.
                    if (TELLAFENContext.CustomServiceView == null)
                    {
                        timer.Dispose();
                        return;
                    }
                    List<CSMessage> msgs = FetchMessages(csID);
                    if (msgs.Count > 0)
                    {
                        sctx.Post((data) => AddMessages((List<CSMessage>)data), msgs);
                    }
                }
                catch { }
            }, null, TIMER_PERIOD, TIMER_PERIOD);
            msgTimer = timer;
        }

        /// <summary>
        /// Reads the messages after lastMsgTime and marks the chat read.
        /// </summary>
        private List<CSMessage> FetchMessages(long csID)
        {
            long userID = TELLAFENContext.CurrentUser.UserID;
            List<CSMessage> msgs;
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                msgs = proxy.GetCSMessages(userID, csID, lastMsgTime) ?? new List<CSMessage>();
                if (msgs.Count > 0)
                {
                    proxy.SetCSMsgRead(userID, csID);
                }
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
            foreach (var msg in msgs)
            {
                if (msg.CreateTime > lastMsgTime)
                    lastMsgTime = msg.CreateTime;
            }
            return msgs;
        }

        private void AddMessages(List<CSMessage> msgs)
        {
            foreach (var msg in msgs)
            {
                SpecifiedMessages.Add(msg);
            }
        }
    }
}

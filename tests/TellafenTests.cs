/*
 * Hosts BaseService over WCF for the whole collection and drives the TELLAFEN client against it.
 * Each test body runs inside OnOwnThread, signs in with SignIn and makes further calls through
 * Call, which opens and closes a ServiceRetriever channel each time. Portal syncs run through
 * PacketManager in a nested OnOwnThread, then internal view models are created and driven by
 * reflection. The signed-in user lives in static TELLAFENContext state shared by all tests in the
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Entity;
using InternalServiceManager.Interface;
using InternalServiceManager.Service;
using InternalServiceManager.Service.BAL;
using System.Windows.Input;
using TELLAFEN.AppCode;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// BaseService hosted over WCF at the address of the "BaseService" client endpoint in the test
    /// config (the endpoint TELLAFEN's ServiceRetriever opens), over the portal back end of
    /// PortalFixture. The client keeps its signed-in user in static state, so these tests run
    /// alone, one after another.
    /// </summary>
    public class TellafenHostFixture : IDisposable
    {
        private readonly ServiceHost host;

        public TellafenHostFixture()
        {
            // The portal back end is created first, since sign-in stores its URL; Dispose disposes
            // it last.
            Portal = new PortalFixture();
            // The channel factory is only read for the client endpoint's binding and address, so
            // the host listens exactly where ServiceRetriever will connect.
            ChannelFactory<IBaseService> cf = new ChannelFactory<IBaseService>(ServiceRetriever.ENDPOINT_NAME);
            host = new ServiceHost(typeof(BaseService));
            host.AddServiceEndpoint(typeof(IBaseService), cf.Endpoint.Binding, cf.Endpoint.Address.Uri);
            TellafenTests.OnOwnThread(host.Open);
        }

        public PortalFixture Portal { get; private set; }

        public void Dispose()
        {
            // Clears the static user so classes that run later do not start signed in.
            TELLAFENContext.CurrentUser = null;
            TellafenTests.OnOwnThread(host.Close);
            Portal.Dispose();
        }
    }

    /// <summary>
    /// Tests sharing this collection never run in parallel, because they share the static signed-in
    /// user.
    /// </summary>
    [CollectionDefinition("TELLAFEN client", DisableParallelization = true)]
    public class TellafenClientCollection : ICollectionFixture<TellafenHostFixture>
    {
    }

    [Collection("TELLAFEN client")]
    public class TellafenTests
    {
        private readonly TellafenHostFixture fx;

        public TellafenTests(TellafenHostFixture fx)
        {
            this.fx = fx;
        }

        /// <summary>
        /// Signs in as the login window does: company info first, then Login, then the user is
        /// kept in TELLAFENContext for the calls that follow.
        /// </summary>
        private LoginInfo SignIn(string user, string pwd)
        {
            OnOwnThread(() =>
            {
                // The portal URL is stored and any remembered user cleared before each sign-in, so
                // every test starts from the same state.
                new BaseService().SaveNetParams(new NetParams { ZTQServer = fx.Portal.ServerUrl });
                BaseService.ClearUser();
            });
            // Cleared on the calling thread too, so a failed login leaves no earlier user in
            // place.
            TELLAFENContext.CurrentUser = null;
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                IBaseService bs = sr.GetBaseService();
                // Company info is saved only when none is stored yet, so later sign-ins reuse what
                // the first one created.
                if (bs.GetQyxx() == null)
                {
                    Assert.True(bs.SaveQyxx(new QYXX { QYH = PortalFixture.Qyh, QYMC = "示例科技有限公司" }));
                }
                LoginInfo info = bs.Login(bs.GetQyxx().QYH, user, pwd);
                // The context is set only on success; otherwise CurrentUser stays null and only
                // the returned info shows the failure.
                if (info.Success)
                {
                    TELLAFENContext.LoginInfo = info;
                    TELLAFENContext.CurrentUser = info.User;
                }
                return info;
            }
            finally
            {
                // The channel is closed even when Login or an assertion throws.
                sr.CloseBaseService();
            }
        }

        /// <summary>
        /// Runs WCF work, and what VelmeNex does beside the client (its syncs with the portal
        /// server), each on a thread of its own: under Mono opening a host or making a WCF client
        /// call leaves a completed TransactionScope on the calling thread, and SQLite then refuses
        /// to open a connection there (also in the tests that run after these).
        /// </summary>
        internal static void OnOwnThread(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.Start();
            // Join makes the call synchronous; a failure on the worker thread is rethrown on the
            // caller, with the original kept as the inner exception.
            thread.Join();
            if (error != null)
            {
                throw new InvalidOperationException("host side failed", error);
            }
        }

        /// <summary>
        /// TELLAFEN's view models are internal; they are made and driven through reflection.
        /// </summary>
        private static object NewViewModel(string name)
        {
            // throwOnError is true, so a misspelt view model name throws at once instead of
            // passing null to CreateInstance.
            return Activator.CreateInstance(typeof(ServiceRetriever).Assembly.GetType("TELLAFEN.ViewModel." + name, true));
        }

        private static object Invoke(object vm, string method, params object[] args)
        {
            // Looks the method up by name only, so the named method must not be overloaded or the
            // lookup throws.
            return vm.GetType().GetMethod(method).Invoke(vm, args);
        }

        private static T Get<T>(object vm, string property)
        {
            return (T)vm.GetType().GetProperty(property).GetValue(vm, null);
        }

        private static void Set(object vm, string property, object value)
        {
            vm.GetType().GetProperty(property).SetValue(vm, value, null);
        }

        private static T Call<T>(Func<IBaseService, T> call)
        {
            // A fresh retriever for every call, closed afterwards, as SignIn does.
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                return call(sr.GetBaseService());
            }
            finally
            {
                sr.CloseBaseService();
            }
        }

        [Fact]
        public void CallsAfterSignInCarryTheUsersToken()
        {
            OnOwnThread(() =>
            {
                TELLAFENContext.CurrentUser = null;
                // With no user in the context the service faults instead of answering.
                Assert.ThrowsAny<FaultException>(() => Call(bs => bs.GetCurrentUser()));

                LoginInfo info = SignIn("admin", "admin123");
                Assert.True(info.Success);
                Assert.Equal("admin", Call(bs => bs.GetCurrentUser()).UserName);

                // A token made from another password is refused.
                TELLAFENContext.CurrentUser = new User { UserID = 1001, UserName = "admin", Password = "other" };
                Assert.ThrowsAny<FaultException>(() => Call(bs => bs.GetUserList()));
            });
        }

        [Fact]
        public void InformationViewModelLoadsAnnouncementsAndNoticesApart()
        {
            OnOwnThread(() =>
            {
                SignIn("admin", "admin123");
                string title = "申报提醒" + Guid.NewGuid().ToString("N");
                fx.Portal.Server.PublishNotice(2, title, "示例税务机关", "<p>请按期申报。</p>", false);
                // The notice is published on the portal and pulled into the local store before the
                // view model loads it.
                OnOwnThread(() => PacketManager.SyncInfomation(BaseService.QYH, 1001));

                object vm = NewViewModel("InformationViewModel");
                Invoke(vm, "LoadInfos");

                ObservableCollection<Infomation> announcements = Get<ObservableCollection<Infomation>>(vm, "Announcements");
                ObservableCollection<Infomation> notices = Get<ObservableCollection<Infomation>>(vm, "Notices");
                Assert.Contains(announcements, i => i.Title == "门户系统上线公告");
                Assert.Contains(notices, i => i.Title == title);
                // The notice appears only among notices and the announcement only among
                // announcements.
                Assert.DoesNotContain(announcements, i => i.Title == title);
                Assert.DoesNotContain(notices, i => i.Title == "门户系统上线公告");
            });
        }

        [Fact]
        public void ChatShowsTheSentMessageAndTheReplyAndMarksThemRead()
        {
            OnOwnThread(() =>
            {
                SignIn("admin", "admin123");
                OnOwnThread(() => PacketManager.SyncCustomService(BaseService.QYH, 1001));
                // The agent is found by name; Single fails if the sync produced none or several.
                CustomService cs = ((ObservableCollection<CustomService>)Invoke(NewViewModel("CustomServiceViewModel"), "GetAllCustomService")).Single(c => c.Name == "在线客服一");

                string question = "无法登录 " + Guid.NewGuid().ToString("N");
                RALNEZO.CyriMex.HostContext.ReturnValue sent = Call(bs => bs.SendKFMessage(new CSMessage { UserID = 1001, CSID = cs.ID, Content = question, CreateTime = DateTime.Now }));
                Assert.True(sent.Success, sent.Message);
                Assert.True(fx.Portal.Server.Reply(1001, cs.ID, "请重试"));
                OnOwnThread(() => PacketManager.SyncKFFeedback(1001));
                // The reply is the one unread message for this agent before the conversation is
                // opened.
                Assert.Equal(1, Call(bs => bs.GetUnreadCSMsgCount(1001, cs.ID)));

                object vm = NewViewModel("CustomServiceViewModel");
                Invoke(vm, "LoadMessages", cs.ID);

                List<CSMessage> talk = Get<ObservableCollection<CSMessage>>(vm, "SpecifiedMessages").ToList();
                int q = talk.FindIndex(m => m.Content == question);
                // The question's first position and the reply's last are compared, so the reply
                // must come after the question in the loaded list.
                int a = talk.FindLastIndex(m => m.Content == "请重试");
                Assert.True(q >= 0 && a > q);
                Assert.Equal(CSMessageType.CustomService, talk[a].CSMessageType);
                // Loading the conversation marked the reply read.
                Assert.Equal(0, Call(bs => bs.GetUnreadCSMsgCount(1001, cs.ID)));
            });
        }
    }
}

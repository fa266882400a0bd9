using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using Entity;
using InternalServiceManager.Interface;
using TELLAFEN.AppCode;

namespace TELLAFEN
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// Starts with the login window. Only one TELLAFEN runs per session, and each run
    /// registers itself with BaseService so VelmeNex can bring it forward, restart or close it.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 用互斥量控制应用唯一实例的运行
        /// </summary>
        private Mutex mutex;

        public App()
        {
            bool isCreate;
            // Held for the life of the process; a second start finds it taken and exits with -1.
            mutex = new Mutex(true, Constant.MUTEX_NAME_TELLAFEN, out isCreate);
            if (!isCreate)
            {
                Environment.Exit(-1);
            }

            //将当前目录设置为本程序所在的目录
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            InitializeComponent();
        }

        /// <summary>
        /// 向后台服务注册本程序，然后打开登录窗口
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                RegApp regApp = new RegApp();
                regApp.ProcessId = Process.GetCurrentProcess().Id;
                regApp.ApplicationName = Constant.EXE_NAME_TELLAFEN;
                regApp.ApplicationTitle = "TELLAFEN";
                regApp.ApplicationPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constant.EXE_NAME_TELLAFEN);
                sr.GetBaseService().RegApp(regApp);
            }
            catch
            {
                // Without the background service the login window reports the failure itself.
                Trace.TraceError("（{0}）：注册应用失败", DateTime.Now);
            }
            finally
            {
                sr.CloseBaseService();
            }

            new LoginWindow().Show();
        }

        /// <summary>
        /// 从后台服务注销本程序
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                sr.GetBaseService().UnRegApp(Process.GetCurrentProcess().Id);
            }
            catch
            {
            }
            finally
            {
                sr.CloseBaseService();
            }
        }

        //全局异常捕获
        private void App_UnhandleException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            Utils.FormatException(e.Exception, sb);

            ExceptionForm form = new ExceptionForm(e.Exception.Message, sb.ToString());
            form.ShowDialog();

            //保存日志
            Utils.LogException(sb.ToString());

            e.Handled = true;
        }

        /// <summary>
        /// 处理当前线程消息队列中的消息
        /// Runs the calling thread's dispatcher until everything queued above Background priority
        /// is done, so a busy window on its own thread keeps drawing.
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame)f).Continue = false;
                    return null;
                }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}

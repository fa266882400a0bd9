/*
 * Keeps the collections an app-store view binds to and refills them from the base service. Each
 * Load method starts a background thread that opens a service, fetches a list and posts the refill
 * through the SynchronizationContext captured at construction, so collection changes run on that
 * context's thread. The constructor also watches the add-ins folder for manifest.config changes
 * and schedules delayed reloads of installed apps, which also rebuild the add-in store. Paged
 * product lists are filled synchronously by commands that take a page number.
 */
using System;
using System.Collections.Generic;
using RALNEZO.AppLib.WPF.MVVM;
using System.Windows.Input;
using Entity;
using System.Collections.ObjectModel;
using RALNEZO.AppLib.WCF;
using InternalServiceManager.Interface;
using TELLAFEN.AppCode;
using Microsoft.Win32;
using System.IO;
using RALNEZO.CyriMex;
using System.AddIn.Hosting;
using System.Threading;

namespace TELLAFEN.ViewModel
{
    internal class AppProductViewModel : ViewModelBase
    {
        private ICommand newAppsCommand;
        private ICommand mostDownloadAppsCommand;
        private ICommand mostBuyAppsCommand;
        private ICommand installedAppsCommand;
        /// <summary>
        /// 新品推荐
        /// </summary>
        public ObservableCollection<AppProduct> NewApps { get; private set; }
        /// <summary>
        /// 下载最多
        /// </summary>
        public ObservableCollection<AppProduct> MostDownloadApps { get; private set; }
        /// <summary>
        /// 购买最多
        /// </summary>
        public ObservableCollection<AppProduct> MostBuyNewApps { get; private set; }
        /// <summary>
        /// 应用推荐
        /// </summary>
        public ObservableCollection<RecommendedApp> RecommendedApps { get; private set; }
        /// <summary>
        /// 已安装的应用
        /// </summary>
        public ObservableCollection<InstalledApp> InstalledApps { get; private set; }
        /// <summary>
        /// 应用市场
        /// </summary>
        public ObservableCollection<AppBase> AppsInAppStore { get; private set; }

        /// <summary>
        /// Captured when the object is built, so it must be created on the UI thread for posted
        /// updates to land there. On a thread with no context this is null, each loader's Post call
        /// then fails inside its empty catch, and the collections stay unchanged.
        /// </summary>
        private SynchronizationContext sctx = SynchronizationContext.Current;

        public AppProductViewModel()
        {
            InstalledApps = new ObservableCollection<InstalledApp>();
            AppsInAppStore = new ObservableCollection<AppBase>();
            NewApps = new ObservableCollection<AppProduct>();
            MostDownloadApps = new ObservableCollection<AppProduct>();
            MostBuyNewApps = new ObservableCollection<AppProduct>();
            this.RecommendedApps = new ObservableCollection<RecommendedApp>();

            string installDir = string.Empty, fileBase = string.Empty;
            //获取安装路径
            try
            {
                // The install directory comes from the UpdateDestDir registry value. If the key is
                // missing or cannot be read, installDir stays empty.
                using (RegistryKey hkml = Registry.LocalMachine)
                {
                    using (RegistryKey daemonReg = hkml.OpenSubKey(@"SOFTWARE\ZQTINSTALLCOMPS\{0754D9C4-894C-4C23-ABB8-0D07A4554B04}"))
                    {
                        if (daemonReg != null)
                        {
                            installDir = daemonReg.GetValue("UpdateDestDir", string.Empty).ToString();
                        }
                    }
                }
                // With an empty installDir, Path.Combine returns only the relative add-ins path,
                // and Directory.Exists resolves it against the current working directory.
                fileBase = Path.Combine(installDir, @"Pipeline\addins");
            }
            catch { }
            // The watcher is set up only when the folder exists; otherwise installed apps are
            // never reloaded automatically.
            if (!string.IsNullOrEmpty(fileBase) && Directory.Exists(fileBase))
            {
                FileSystemWatcher watcher = new FileSystemWatcher();
                watcher.Path = fileBase;
                // Only files named manifest.config, in this folder or any subfolder, raise events,
                // and each event schedules a delayed reload through the handlers below.
                watcher.Filter = "manifest.config";
                watcher.IncludeSubdirectories = true;
                watcher.Created += new FileSystemEventHandler(watcher_Created);
                watcher.Changed += new FileSystemEventHandler(watcher_Changed);
                watcher.Deleted += new FileSystemEventHandler(watcher_Deleted);
                watcher.EnableRaisingEvents = true;
            }
        }

        public void LoadInstalledApps()
        {
            // A zero delay skips both the sleep and the add-in store rebuild, so only the
            // installed list is refreshed.
            this.LoadInstalledApps(0);
        }

        public void LoadInstalledApps(int sleepTime)
        {
            // The captured context is passed as the thread's start argument, because
            // SynchronizationContext.Current on a new worker thread is not the UI context.
            Thread procss = new Thread(new ParameterizedThreadStart((state) =>
            {
                if (sleepTime > 0)
                {
                    Thread.Sleep(sleepTime);
                }
                ServiceRetriever sr = new ServiceRetriever();

                // Failures are swallowed: the collection keeps its previous contents and nothing
                // is logged, while finally still calls CloseBaseService.
                try
                {
                    IBaseService service = sr.GetBaseService();

                    List<InstalledApp> installedApps = service.GetInstalledApps();
                    SynchronizationContext sc = (SynchronizationContext)state;

                    // Post is asynchronous, so CloseBaseService may run before the UI applies the
                    // update. The posted delegate uses only the already fetched list.
                    sc.Post((data) =>
                    {
                        // Any call with a positive delay, such as those from the watcher handlers,
                        // rebuilds the add-in pipeline cache under the application's own Pipeline
                        // folder. It then publishes the HostView add-in tokens through the shared
                        // context, on the UI thread and before the list is replaced.
                        if (sleepTime > 0)
                        {
                            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pipeline");
                            AddInStore.Rebuild(path);
                            var a = AddInStore.FindAddIns(typeof(HostView), path);

                            TELLAFENContext.AddInTokens = a;
                        }
                        // Clearing and re-adding keeps the same collection instance, so the view's
                        // existing bindings see the new items.
                        this.InstalledApps.Clear();
                        foreach (var item in installedApps)
                        {
                            this.InstalledApps.Add(item);
                        }

                    }, installedApps);

                }
                catch
                {
                }
                finally
                {
                    sr.CloseBaseService();
                }
            }))
            {
                IsBackground = true
            };
            procss.Start(this.sctx);
        }

        public void LoadAppFromAppStore()
        {
            Thread procss = new Thread(new ParameterizedThreadStart((state) =>
            {
                ServiceRetriever sr = new ServiceRetriever();

                try
                {
                    IBaseService service = sr.GetBaseService();

                    // Requires TELLAFENContext.CurrentUser to be set; otherwise the exception is
                    // swallowed and the store list stays as it was.
                    List<AppBase> apps = service.GetAppFromAppStore(TELLAFENContext.CurrentUser.UserID);
                    SynchronizationContext sc = (SynchronizationContext)state;

                    sc.Post((data) =>
                    {
                        this.AppsInAppStore.Clear();
                        // The refill reads the posted state argument, cast back to the list passed
                        // as Post's second argument.
                        foreach (var item in (List<AppBase>)data)
                        {
                            this.AppsInAppStore.Add(item);
                        }
                    }, apps);
                }
                catch
                {
                }
                finally
                {
                    sr.CloseBaseService();
                }
            }))
            {
                IsBackground = true
            };
            procss.Start(this.sctx);
        }

        public void LoadRecommendedApps()
        {
            Thread procss = new Thread(new ParameterizedThreadStart((state) =>
            {
                ServiceRetriever sr = new ServiceRetriever();

                try
                {
                    // j counts fetches: the loop runs for j = 0 and j = 1, so the recommended list
                    // is fetched and shown twice over one service instance.
                    int j = 0;
                    IBaseService service = sr.GetBaseService();
                    do
                    {
                        List<RecommendedApp> apps = service.GetRecommendedApps();
                        SynchronizationContext sc = (SynchronizationContext)state;

                        sc.Post((data) =>
                        {
                            this.RecommendedApps.Clear();
                            foreach (var item in (List<RecommendedApp>)data)
                            {
                                this.RecommendedApps.Add(item);
                            }
                        }, apps);
                        // 120000 ms is two minutes. The sleep also follows the second fetch, so
                        // the thread lives about four minutes before finally calls
                        // CloseBaseService.
                        Thread.Sleep(120000);
                        j++;
                    } while (j < 2);
                }
                catch
                {
                }
                finally
                {
                    sr.CloseBaseService();
                }
            }))
            {
                IsBackground = true
            };
            procss.Start(this.sctx);
        }

        void watcher_Created(object sender, FileSystemEventArgs e)
        {
            // Watcher events arrive on a non-UI thread, but the refill still goes through the
            // captured context. Each event starts its own reload thread, so a burst of events
            // schedules several reloads and rebuilds. Delays are in milliseconds: 8000 after
            // creation.
            LoadInstalledApps(8000);
        }

        void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // 80000 ms after a change, the longest of the three delays.
            LoadInstalledApps(80000);
        }

        void watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            // 15000 ms after a deletion.
            LoadInstalledApps(15000);
        }

        /// <summary>
        /// Ignores its argument and returns true, so every paging command is always enabled.
        /// </summary>
        private bool CanExec(int i)
        {
            return true;
        }

        private void GetNewApps(int currentPage)
        {
            // The total page count that GetList returns through totalPage is discarded.
            int totalPage;
            // Takes page currentPage at 50 items per page and refills the existing collection.
            NewApps.Clear();
            foreach (var item in AppProduct.GetList(currentPage, 50, out totalPage))
            {
                NewApps.Add(item);
            }
        }

        private void GetMostDownloadApps(int currentPage)
        {
            int totalPage;
            MostDownloadApps.Clear();
            // Same paging call as GetNewApps, page currentPage at 50 per page, but refilling
            // MostDownloadApps.
            foreach (var item in AppProduct.GetList(currentPage, 50, out totalPage))
            {
                MostDownloadApps.Add(item);
            }
        }

        private void GetMostBuyApps(int currentPage)
        {
            int totalPage;
            MostBuyNewApps.Clear();
            // Same paging call again, refilling MostBuyNewApps.
            foreach (var item in AppProduct.GetList(currentPage, 50, out totalPage))
            {
                MostBuyNewApps.Add(item);
            }
        }

        private void GetInstalledApps(int currentPage)
        {

        }


        public ICommand NewAppsCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance. Its int parameter reaches GetNewApps as the page number.
                if (newAppsCommand == null)
                {
                    newAppsCommand = new DelegateCommand<int>(GetNewApps, CanExec);
                }
                return newAppsCommand;
            }
        }


        public ICommand MostDownloadAppsCommand
        {
            get
            {
                if (mostDownloadAppsCommand == null)
                {
                    // Lazily created and cached like NewAppsCommand; its int parameter is the page
                    // passed to GetMostDownloadApps.
                    mostDownloadAppsCommand = new DelegateCommand<int>(GetMostDownloadApps, CanExec);
                }
                return mostDownloadAppsCommand;
            }
        }

        public ICommand MostBuyAppsCommand
        {
            get
            {
                if (mostBuyAppsCommand == null)
                {
                    // Lazily created and cached; its int parameter is the page passed to
                    // GetMostBuyApps.
                    mostBuyAppsCommand = new DelegateCommand<int>(GetMostBuyApps, CanExec);
                }
                return mostBuyAppsCommand;
            }
        }

        public ICommand InstalledAppsCommand
        {
            get
            {
                if (installedAppsCommand == null)
                {
                    installedAppsCommand = new DelegateCommand<int>(GetInstalledApps, CanExec);
                }
                return installedAppsCommand;
            }
        }
    }
}

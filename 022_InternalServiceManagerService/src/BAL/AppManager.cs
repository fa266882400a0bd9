/*
 * Keeps the lists of installed and recommended apps by passing each call to the shared
 * SqliteDataProvider singleton. GetInstalledApps does more than that. It reads an update directory
 * from the local-machine registry and builds the add-in folder under it. It keeps only the
 * database records whose folder holds a manifest.config and gives each kept record an icon path.
 * When that folder could be resolved, it deletes the other records from the database.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Win32;
using DataAccess;
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;
using Entity;


namespace InternalServiceManager.Service.BAL
{
    public static class AppManager
    {
        public static void AddInstallApp(InstalledApp app)
        {
            Singleton<SqliteDataProvider>.Instance.AddInstallApp(app);
        }

        /// <summary>
        /// 更新app的版本
        /// </summary>
        /// <param name="app"></param>
        public static void UpdateInstallApp(InstalledApp app)
        {
            Singleton<SqliteDataProvider>.Instance.UpdateInstallApp(app);
        }

        /// <summary>
        /// 判断APP是否已经安装
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        public static bool ExistsInstallApp(string appID)
        {
            return Singleton<SqliteDataProvider>.Instance.ExistsInstallApp(appID);
        }

        /// <summary>
        /// 删除APP
        /// </summary>
        /// <param name="appID"></param>
        public static void DeleteApp(string appID)
        {
            Singleton<SqliteDataProvider>.Instance.DeleteApp(appID);
        }

        /// <summary>
        /// 返回已经安装的Apps，返回的都是绝对路径
        /// </summary>
        /// <returns></returns>
        public static List<InstalledApp> GetInstalledApps()
        {
            // tmp holds the raw registry value. pipelinePath stays empty if the key or value is
            // missing or the read throws, because the catch below leaves both untouched.
            string tmp = string.Empty;
            string pipelinePath = string.Empty;
            #region 得到更新目录
            try
            {
                using (RegistryKey hkml = Registry.LocalMachine)//对应[HKEY_LOCAL_MACHINE]
                {
                    using (RegistryKey software = hkml.OpenSubKey("SOFTWARE\\ZQTINSTALLCOMPS\\{0754D9C4-894C-4C23-ABB8-0D07A4554B04}"))
                    {
                        if (software != null)
                        {
                            // GetValue falls back to an empty string when UpdateDestDir is absent,
                            // so tmp is never null here.
                            tmp = software.GetValue("UpdateDestDir", string.Empty).ToString();
                        }
                    }//对应[software]
                }
                // For example, an UpdateDestDir of C:\Up gives C:\Up\Pipeline\addins.
                if (!string.IsNullOrEmpty(tmp))
                    pipelinePath = Path.Combine(tmp, "Pipeline\\addins");
            }
            catch { }
            #endregion
            List<string> removedAppID = new List<string>();
            List<InstalledApp> results = new List<InstalledApp>();
            List<InstalledApp> appBases = Singleton<SqliteDataProvider>.Instance.GetInstalledApps();

            pipelinePath = pipelinePath.Trim();
            foreach (var app in appBases)
            {
                // Path.Combine returns InstallPath unchanged when it is absolute or when
                // pipelinePath is empty, so in those cases the stored path is checked as it is.
                var path = Path.Combine(pipelinePath, app.InstallPath);
                // An app counts as installed only if its folder exists and holds a manifest.config
                // at any depth; anything else is dropped from the database below when the pipeline
                // folder is known.
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path) && Directory.GetFiles(path, "manifest.config", SearchOption.AllDirectories).Length > 0)
                {
                    // The icon path is built as ico.png inside the app folder; whether that file
                    // exists is not checked.
                    app.IconPath = Path.Combine(path, "ico.png");
                    results.Add(app);
                }
                else
                    removedAppID.Add(app.AppID);
            }
            //发现目录已经丢失，删除数据库中应用
            if (!string.IsNullOrEmpty(pipelinePath))
            {
                foreach (string id in removedAppID)
                {
                    Singleton<SqliteDataProvider>.Instance.DeleteApp(id);
                }
            }
            return results;
        }

        /// <summary>
        /// 添加待安装的应用
        /// </summary>
        /// <param name="app"></param>
        public static void AddRecommendApp(RecommendedApp app)
        {
            Singleton<SqliteDataProvider>.Instance.AddRecommendApp(app);
        }

        /// <summary>
        /// 清除待安装的应用
        /// </summary>
        public static void ClearRecommendApp()
        {
            Singleton<SqliteDataProvider>.Instance.ClearRecommendApp();
        }

        /// <summary>
        /// 返回待安装的应用
        /// </summary>
        /// <returns></returns>
        public static List<RecommendedApp> GetRecommendApps()
        {
            return Singleton<SqliteDataProvider>.Instance.GetRecommendApps();
        }
    }
}

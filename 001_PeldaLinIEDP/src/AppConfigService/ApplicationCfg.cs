using System;
using System.Collections.Generic;
using System.Data;
using PeldaLin.IEDP.AppSections;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace PeldaLin.IEDP.AppConfigService
{
    public class ApplicationCfgBase
    {
        protected System.Configuration.Configuration config = null;

        protected ApplicationCfgBase()
        {
        }

        /// <summary>
        /// Resolves cfgFName against the application base directory, not the working directory, and
        /// opens it as a mapped exe configuration. If opening fails, it shows the path and asks the
        /// application to exit.
        /// </summary>
        protected void GetConfig(string cfgFName)
        {
            // 获取配置文件名称
            string configFile;

            // 实例化映射对象,设置所需对象的文件名称
            ExeConfigurationFileMap MyMap = new ExeConfigurationFileMap();
            configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cfgFName);
            // SetAttributes replaces all attributes, so an existing file loses any read-only flag
            // before later saves write to it.
            if (File.Exists(configFile))
                File.SetAttributes(configFile, FileAttributes.Archive | FileAttributes.Normal);
            MyMap.ExeConfigFilename = configFile;

            // 获取配置文件
            try
            {
                config = ConfigurationManager.OpenMappedExeConfiguration(MyMap, ConfigurationUserLevel.None);
            }
            catch (Exception)
            {
                MessageBox.Show("配置文件:" + configFile + "不存在或已经损坏不能加载！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
        }

        /// <summary>
        /// 获取节,使用字符串类型的参数
        /// </summary>
        /// <typeparam name="T">接口类型</typeparam>
        /// <param name="sectionname">节名</param>
        /// <returns></returns>
        public T GetCustomSection<T>(string sectionname) where T : ConfigurationSection
        {
            // Returns null when the section is absent or not of type T, or when GetSection throws.
            // Callers must check for null.
            Trace.Assert(!string.IsNullOrEmpty(sectionname));
            T sect = null;

            try
            {
                sect = config.GetSection(sectionname) as T;
            }
            catch
            {
            }

            return sect;
        }

        /// <summary>
        /// 获取节 使用配置节的类名为节名
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetCustomSection<T>() where T : ConfigurationSection
        {
            // The section name is the unqualified class name, e.g.
            // GetCustomSection<SystemInfoSection>() reads the section named SystemInfoSection.
            string sectionname = typeof(T).Name;
            T sect = default(T);

            try
            {
                sect = config.GetSection(sectionname) as T;
            }
            catch
            {
            }

            return sect;
        }

        /// <summary>
        /// 设置配置节 如果不存在则添加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="secname">节名</param>
        /// <param name="setsec"></param>
        public void SetSection<T>(string secname, T setsec) where T : ConfigurationSection
        {
            Trace.Assert(!string.IsNullOrEmpty(secname) && setsec != null);

            // T needs a constructor callable without arguments. The writable public properties of
            // setsec are copied onto this new instance, so a new, unattached object is what gets
            // added.
            T sect = typeof(T).InvokeMember(typeof(T).Name,
                                     BindingFlags.CreateInstance |
                                     BindingFlags.Instance |
                                     BindingFlags.Public |
                                     BindingFlags.NonPublic, null,
                                     null, null) as T;
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                if (!p.CanWrite) continue;
                object val = p.GetValue(setsec, null);
                p.SetValue(sect, val, null);
            }
            // A section already in the file takes the copied values where it stands and is saved.
            // It is not removed and added again: Mono keeps a removed section's declaration, so
            // Sections.Add of the same name throws there.
            T old = GetCustomSection<T>(secname);
            if (old == null)
            {
                AddSection<T>(secname, sect);
                return;
            }
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                if (!p.CanWrite) continue;
                p.SetValue(old, p.GetValue(sect, null), null);
            }
            config.Save();
        }

        /// <summary>
        /// 添加一个配置节
        /// </summary>
        /// <typeparam name="T">配置节类型</typeparam>
        /// <param name="secname">节名</param>
        /// <param name="customsec">配置节类</param>
        public void AddSection<T>(string secname, T customsec) where T : ConfigurationSection
        {
            Trace.Assert(!string.IsNullOrEmpty(secname) && customsec != null);

            // Add is outside the try, so an error here reaches the caller. Only a failed save is
            // reported in a dialog.
            config.Sections.Add(secname, customsec);
            try
            {
                config.Save();
            }
            catch (Exception)
            {
                MessageBox.Show("配置文件只读或损坏，不能写入！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 删除配置节
        /// </summary>
        /// <param name="secname">节名</param>
        public void RemoveSection(string secname)
        {
            Trace.Assert(!string.IsNullOrEmpty(secname));

            // Each call writes the file at once.
            config.Sections.Remove(secname);
            config.Save();
        }

        /// <summary>
        /// 获取配置文件的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetValue(string key)
        {
            return GetValue<string>(key);
        }

        /// <summary>
        /// 获取配置文件的值
        /// </summary>
        /// <typeparam name="T">配置的类型</typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual T GetValue<T>(string key) where T : System.IConvertible
        {
            object val;

            // A missing key gives null. For string T the result is null. For value types
            // ChangeType throws and default(T) is returned, e.g. a missing or "abc" value read as
            // int gives 0.
            if (config.AppSettings.Settings[key] == null)
            {
                val = null;
            }
            else
            {
                val = config.AppSettings.Settings[key].Value;
            }

            try
            {
                val = Convert.ChangeType(val, typeof(T));
            }
            catch (Exception)
            {
                return default(T);
            }
            return (T)val;
        }

        /// <summary>
        /// 设置配置文件的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void SetValue(string key, string val)
        {
            Trace.Assert(!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(val));

            try
            {
                // Settings.Add on a key that already exists appends to its value instead of
                // replacing it.
                config.AppSettings.Settings.Add(key, val);
                config.Save();
            }
            catch (Exception)
            {
                MessageBox.Show("配置文件只读或损坏，不能写入！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 删除配置节中的值
        /// </summary>
        /// <param name="key">值的名称</param>
        public void RemoveElement(string key)
        {
            Trace.Assert(!string.IsNullOrEmpty(key));
            try
            {
                config.AppSettings.Settings.Remove(key);
                config.Save();
            }
            catch (Exception)
            {
                MessageBox.Show("配置文件只读或损坏，不能写入！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 修改Element
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void ModefyElement(string key, string val)
        {
            Trace.Assert(!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(val));
            // Removing first is required. Otherwise Settings.Add would turn an existing "a" plus
            // new "b" into "a,b".
            RemoveElement(key);
            SetValue(key, val);
        }
    }

    /// <summary>
    /// 应用程序配置文件操作类
    /// </summary>
    public class ApplicationCfg : ApplicationCfgBase
    {
        /// <summary>
        /// Bound to PeldaLin.IEDP.Config beside the program. The private constructor allows no
        /// construction from outside the class.
        /// </summary>
        private ApplicationCfg()
            : base()
        {
            GetConfig("PeldaLin.IEDP.Config");
        }
    }

    /// <summary>
    /// 操作系统的配置文件
    /// </summary>
    public class SystemCfg : ApplicationCfgBase
    {
        /// <summary>
        /// Bound to PeldaLin.System.Config beside the program. The private constructor allows no
        /// construction from outside the class.
        /// </summary>
        private SystemCfg()
            : base()
        {
            GetConfig("PeldaLin.System.Config");
        }
    }   
                
}

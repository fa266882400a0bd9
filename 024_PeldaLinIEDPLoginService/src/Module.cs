/*
 * Represents one menu entry, as built by LogInService.GetTOPModules, holding its code, name,
 * CataGuid value, navigation-bar flag, parsed shortcut, icon and child entries. The constructor
 * parses the shortcut text and loads the icon, swallowing load failures. The three loader methods
 * look up a DLL path, class name and argument string for the module code in the PulgSection of
 * SystemCfg. They then load that assembly and create a Control or Form from it, returning null
 * when the section or file is missing or creation fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using PeldaLin.IEDP.AppSections;
using System.IO;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.BaseClasses;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace PeldaLin.IEDP.LoginService
{
    public class Module
    {
        private string moduleid;
        private string modulename;
        private string cataguid;
        private bool isdisplayinnavbar;
        private string shortcut;
        private string menucaption;
        private Image icon;
        private List<Module> submodule = new List<Module>();
        /// <summary>
        /// The regex finds a parenthesised ampersand plus one uppercase letter. For "Save(&amp;S)",
        /// menucaption becomes "(&amp;S)" and shortcut becomes "Save", the text minus the match's
        /// length from the end. Only the first match is used, and without a match both stay null.
        /// </summary>
        public Module(string moduleid, string modulename, string iconpath,string cataguid,bool isdisplayinnavbar,string shortcutformenuitem)
        {
            Trace.Assert(!string.IsNullOrEmpty(moduleid));
            Trace.Assert(!string.IsNullOrEmpty(modulename));
            this.moduleid = moduleid;
            this.modulename = modulename;
            this.cataguid = cataguid;
            this.isdisplayinnavbar = isdisplayinnavbar;
            if (!string.IsNullOrEmpty(shortcutformenuitem))
            {
                Regex regex = new Regex(@"(\(\&[A-Z]\))");
                Match mc = regex.Match(shortcutformenuitem);
                if (!string.IsNullOrEmpty(mc.Value))
                {
                    menucaption = mc.Value;
                    try
                    {
                        shortcut = shortcutformenuitem.Substring(0, shortcutformenuitem.Length - menucaption.Length);
                    }
                    catch(Exception )
                    { }
                }

            }
            // A missing, unreadable or null icon path is swallowed, leaving ModuleIcon null.
            try
            {
                icon = Image.FromFile(iconpath);
            }
            catch (Exception)
            { }
        }
        public string ModuleID
        {
            get { return moduleid; }
        }
        public string ModuleName
        {
            get { return modulename; }
        }
        public string CataGuid
        {
            get { return cataguid; }
        }
        public bool IsDispInVavBar
        {
            get { return isdisplayinnavbar; }
        }
        public string MenuItemCaption
        {
            get { return menucaption; }
        }
        public string MenuItemShortCut
        {
            get { return shortcut; }
        }
        /// <summary>
        /// Returns the live list, so GetTOPModules can add children to it directly.
        /// </summary>
        public List<Module> SubModule
        {
            get { return submodule; }
        }
        /// <summary>
        /// A non-null arg is passed as the single constructor argument, and the configured argument
        /// string is then ignored. The configured DLL path is combined with the application base
        /// directory.
        /// </summary>
        public Control LoadPlugControl(object arg)
        {
            Control C = null;

            PulgSection pulgMage = Singleton<SystemCfg>.Instance.GetCustomSection<PulgSection>("PulgSection");

            if (pulgMage == null)
            {
                return null;
            }

            string dllPath = pulgMage.GetPulgPath(moduleid.Trim());

            string className = pulgMage.GetPlugClassName(moduleid.Trim());

            string argsConfig = pulgMage.GetPlugClassArgs(moduleid.Trim());

            dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllPath);

            if (!File.Exists(dllPath)) return null;

            try
            {
                Assembly _ass = Assembly.LoadFrom(dllPath);

                if (arg == null)
                {
                    if (argsConfig == "")
                        C = (Control)_ass.CreateInstance(className);
                    else
                    {
                        Type tp = _ass.GetType(className);
                        string[] s = argsConfig.Split(",".ToCharArray());
                        // The comma-split strings are passed as separate constructor arguments.
                        // For example, "a,b" needs a constructor taking two strings.
                        C = (Control)Activator.CreateInstance(tp, s);
                    }
                }
                else
                {
                    Type tp = _ass.GetType(className);
                    C = (Control)Activator.CreateInstance(tp, arg);
                }

            }
            catch (Exception e)
            {
                // Constructor exceptions arrive wrapped by reflection, so the inner exception's
                // message is shown when present. A failed cast to Control is shown the same way.
                MessageBox.Show((e.InnerException ?? e).Message);
                return null;
            }


            return C;

        }

        /// <summary>
        /// 装载界面控件(这是一个静态函数，不需要先创建该类的实例，可以直接通过类名调用) 用于读取应用程序配置文件资源
        /// </summary>
        public static Control LoadControl(string _moduleid)
        {
            // Same lookup and creation as LoadPlugControl without a caller argument, usable
            // without a Module instance.
            Control C = null;

            PulgSection pulgMage = Singleton<SystemCfg>.Instance.GetCustomSection<PulgSection>("PulgSection");

            if (pulgMage == null)
            {
                return null;
            }

            string dllPath = pulgMage.GetPulgPath(_moduleid.Trim());
            string className = pulgMage.GetPlugClassName(_moduleid.Trim());
            string argsConfig = pulgMage.GetPlugClassArgs(_moduleid.Trim());

            dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllPath);

            if (!File.Exists(dllPath)) return null;
            try
            {
                Assembly _ass = Assembly.LoadFrom(dllPath);

                if (argsConfig == "")
                    C = (Control)_ass.CreateInstance(className);
                else
                {
                    Type tp = _ass.GetType(className);
                    string[] s = argsConfig.Split(",".ToCharArray());
                    C = (Control)Activator.CreateInstance(tp, s);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show((e.InnerException ?? e).Message);
                return null;
            }
            return C;
        }

        public Form LoadPlug()
        {
            Form C = null;

            PulgSection pulgMage = Singleton<SystemCfg>.Instance.GetCustomSection<PulgSection>("PulgSection");

            if (pulgMage == null)
            {
                return null;
            }

            string dllPath = pulgMage.GetPulgPath(moduleid.Trim());

            string className = pulgMage.GetPlugClassName(moduleid.Trim());

            string argsConfig = pulgMage.GetPlugClassArgs(moduleid.Trim());

            // The path is resolved against Application.StartupPath by plain concatenation, so the
            // configured path is always taken as relative. The created object must be a Form.
            dllPath = Application.StartupPath + Path.DirectorySeparatorChar + dllPath;

            if (!File.Exists(dllPath)) return null;

            try
            {
                Assembly _ass = Assembly.LoadFrom(dllPath);

                if (argsConfig == "")
                    C = (Form)_ass.CreateInstance(className);
                else
                {
                    Type tp = _ass.GetType(className);
                    string[] s = argsConfig.Split(",".ToCharArray());
                    C = (Form)Activator.CreateInstance(tp, s);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show((e.InnerException ?? e).Message);
                return null;
            }


            return C;

        }
      
        public Image ModuleIcon
        {
            get { return icon; }
        }

    }

}

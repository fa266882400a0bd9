/*
 * Main workbench window. Every module opened from the menu goes through OpenModule, which reuses
 * an open tab tagged with the same ModuleID, shows a Form module as a modal dialog, or docks any
 * other control into a new tab. The static Close is shared by module controls and the tab context
 * menu. It climbs from a control to the workbench tab that holds it. When the window closes, the
 * signed-in user's login status is cleared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LoginService;
using PeldaLin.IEDP.StatusBarSrv;

namespace PeldaLin.IEDP
{
    /// <summary>
    /// 工作台(主窗体)：菜单取自当前用户角色的模块；选中模块后经 Module 装载其界面，
    /// 控件放在标签页中，窗体以对话框打开；界面经 EdpWorkbench.Close(this) 关闭自己的标签页，右击标签页标题选“关闭”亦经此关闭
    /// </summary>
    public class EdpWorkbench : Form
    {
        private MenuStrip mainMenu;
        private TabControl tabModules;
        private ContextMenuStrip tabMenu;
        /// <summary>
        /// InitializeComponent binds barManager to this form, and the constructor then hands it to
        /// the status bar service, so the service's bars appear on the workbench.
        /// </summary>
        private BarManager barManager;

        public EdpWorkbench()
        {
            // This must run first, because BuildMenu fills mainMenu and the status bar service
            // receives barManager, and both are created here.
            InitializeComponent();
            this.Text = Singleton<SystemCfg>.Instance.GetCustomSection<SystemInfoSection>("ApplicationSection").SysName;
            BuildMenu();
            Singleton<StatusBarService>.Instance.Attch(this.barManager);
        }

        /// <summary>
        /// 关闭界面所在的工作台标签页；不在标签页中时关闭其所在的窗体
        /// </summary>
        public static void Close(Control control)
        {
            // The walk goes up through parents, so a control nested deep inside a module still
            // finds its tab page. Only a TabPage inside a TabControl on an EdpWorkbench counts, so
            // a tab page inside a module's own dialog is passed over.
            for (Control c = control; c != null; c = c.Parent)
            {
                TabPage page = c as TabPage;
                if (page != null && page.Parent is TabControl && page.FindForm() is EdpWorkbench)
                {
                    // focus leaves the page first: Mono's TabControl fails when the focused page goes;
                    // Mono leaves the page that takes the closed one's place hidden
                    TabControl tabs = (TabControl)page.Parent;
                    tabs.Focus();
                    tabs.TabPages.Remove(page);
                    // Disposing the removed page also disposes the module control docked in it.
                    page.Dispose();
                    if (tabs.SelectedTab != null)
                        tabs.SelectedTab.Show();
                    return;
                }
            }
            // No workbench tab was found, so the enclosing form is closed instead. The workbench
            // itself is excluded, so a control placed directly on it never closes the main window.
            Form form = control.FindForm();
            if (form != null && !(form is EdpWorkbench))
                form.Close();
        }

        /// <summary>
        /// 打开模块：已打开的控件界面切换到其标签页
        /// </summary>
        private void OpenModule(Module module)
        {
            foreach (TabPage page in this.tabModules.TabPages)
            {
                // The page Tag holds the ModuleID, so choosing an already open module selects its
                // page instead of loading a second copy. Dialog modules get no page and load anew
                // on each choice.
                if (module.ModuleID.Equals(page.Tag))
                {
                    this.tabModules.SelectedTab = page;
                    return;
                }
            }

            Control control = null;
            try
            {
                // An exception while loading is swallowed and handled like a null control: both
                // end in the same "not available" message.
                control = module.LoadPlugControl(null);
            }
            catch (Exception)
            {
            }
            if (control == null)
            {
                MessageBox.Show("模块[" + module.ModuleName + "]不可用！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            Form form = control as Form;
            if (form != null)
            {
                // The modal dialog blocks here until it closes and is then disposed.
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog(this);
                form.Dispose();
                return;
            }

            // The page is added and selected before the control is docked into it.
            TabPage newPage = new TabPage(module.ModuleName);
            newPage.Tag = module.ModuleID;
            this.tabModules.TabPages.Add(newPage);
            this.tabModules.SelectedTab = newPage;
            control.Dock = DockStyle.Fill;
            newPage.Controls.Add(control);
        }

        /// <summary>
        /// 右击标签页标题：选中该页并弹出“关闭”菜单
        /// </summary>
        private void tabModules_MouseUp(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < this.tabModules.TabCount; i++)
            {
                // Every tab header is tested against the click point. A right click inside a
                // header selects that page first, so the Close item then acts on the selected
                // page.
                if (e.Button == MouseButtons.Right && this.tabModules.GetTabRect(i).Contains(e.Location))
                {
                    this.tabModules.SelectedIndex = i;
                    this.tabMenu.Show(this.tabModules, e.Location);
                }
            }
        }

        private void CloseTab_Click(object sender, EventArgs e)
        {
            // The selected TabPage is the starting point of Close's walk, so it is found at once.
            Close(this.tabModules.SelectedTab);
        }

        private void BuildMenu()
        {
            // Only second-level items get a Click handler and carry their Module in Tag. Top-level
            // items only open their drop-down. Captions join ModuleName and MenuItemCaption.
            List<Module> modules = Singleton<LogInService>.Instance.GetTOPModules(GetRoleID());
            foreach (Module top in modules)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(top.ModuleName + top.MenuItemCaption, top.ModuleIcon);
                foreach (Module sub in top.SubModule)
                {
                    ToolStripMenuItem subItem = new ToolStripMenuItem(sub.ModuleName + sub.MenuItemCaption, sub.ModuleIcon);
                    subItem.Tag = sub;
                    subItem.Click += new EventHandler(this.ModuleItem_Click);
                    item.DropDownItems.Add(subItem);
                }
                this.mainMenu.Items.Add(item);
            }
        }

        private void ModuleItem_Click(object sender, EventArgs e)
        {
            OpenModule((Module)((ToolStripMenuItem)sender).Tag);
        }

        /// <summary>
        /// 当前用户的角色
        /// </summary>
        private static string GetRoleID()
        {
            // A parameterised query on the current operator ID. When a user has several roles only
            // the first row is used, and with no row the role is an empty string.
            DataProviderService dps = Singleton<DataProviderService>.Instance;
            IDbDataParameter p = dps.GetDbFactory().CreateParameter();
            p.ParameterName = "@UserID";
            p.Value = SysInfo.CurrentOperatorID;
            DataSet ds = dps.DoDataSet("select RoleID from IEDP_UserRole where UserID=@UserID", new IDbDataParameter[] { p });
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return string.Empty;
            return ds.Tables[0].Rows[0]["RoleID"].ToString();
        }

        private void EdpWorkbench_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogInService service = Singleton<LogInService>.Instance;
            // The status is cleared only when a user is signed in.
            if (service.CurrentUser != null)
                service.SetLoginStatus(service.CurrentUser, false);
        }

        private void InitializeComponent()
        {
            this.mainMenu = new MenuStrip();
            this.tabModules = new TabControl();
            this.tabMenu = new ContextMenuStrip();
            this.barManager = new BarManager();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Dock = DockStyle.Top;
            // 
            // tabModules
            // 
            this.tabModules.Dock = DockStyle.Fill;
            this.tabModules.Name = "tabModules";
            this.tabModules.MouseUp += new MouseEventHandler(this.tabModules_MouseUp);
            // 
            // tabMenu
            // 
            this.tabMenu.Items.Add("关闭", null, new EventHandler(this.CloseTab_Click));
            // 
            // barManager
            // 
            this.barManager.Form = this;
            // 
            // EdpWorkbench
            // 
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.tabModules);
            this.Controls.Add(this.mainMenu);
            this.MainMenuStrip = this.mainMenu;
            this.Name = "EdpWorkbench";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.WindowState = FormWindowState.Maximized;
            this.FormClosed += new FormClosedEventHandler(this.EdpWorkbench_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

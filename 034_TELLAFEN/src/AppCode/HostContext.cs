using System;
using System.Collections.Generic;
using System.Threading;
using RALNEZO.CyriMex.HostContext;

namespace TELLAFEN.AppCode
{
    /// <summary>
    /// 插件宿主上下文
    /// Handed to an add-in's Init. The add-in runs in its own AppDomain, so the context stays in
    /// the host's domain and is called across by reference.
    /// </summary>
    public class HostContext : MarshalByRefObject, IHostContext
    {
        /// <summary>
        /// 认证信息
        /// </summary>
        public AuthInfo AuthInfo { get; set; }

        /// <summary>
        /// 网络参数
        /// </summary>
        public NetParams NetParams { get; set; }

        /// <summary>
        /// 服务器地址集
        /// </summary>
        public List<ServerAddress> ServerAddressList { get; set; }

        /// <summary>
        /// 插件所在的Tab页
        /// </summary>
        public TELLAFEN.Controls.TabItem CurrentTab { get; set; }

        /// <summary>
        /// 界面线程的同步上下文
        /// </summary>
        public SynchronizationContext SyncContext { get; set; }

        /// <summary>
        /// 退出插件
        /// Closes the add-in's tab on the UI thread, which runs the same close path as the tab's
        /// close button (the add-in's Close, then its AppDomain is unloaded).
        /// </summary>
        public void Quit()
        {
            var tab = CurrentTab;
            if (tab == null || SyncContext == null)
                return;
            SyncContext.Post(_ =>
            {
                var tabControl = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(tab) as TELLAFEN.Controls.TabControl;
                if (tabControl != null)
                    tabControl.RemoveTabItem(tab);
            }, null);
        }

        /// <summary>
        /// Lives as long as the host, so the add-in's reference doesn't lapse.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

using System;
using System.ComponentModel;
using System.Windows;

namespace TELLAFEN.Controls
{
    /// <summary>
    /// 可关闭Tab页的TabControl
    /// Tabs are removed through RemoveTabItem, which first raises TabItemClosing so a handler can
    /// cancel the close.
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        /// <summary>
        /// Tab页关闭前事件
        /// </summary>
        public event EventHandler<TabItemCancelEventArgs> TabItemClosing;

        /// <summary>
        /// 关闭Tab页
        /// Returns false when a handler cancelled the close.
        /// </summary>
        public bool RemoveTabItem(TabItem tabItem)
        {
            TabItemCancelEventArgs e = new TabItemCancelEventArgs(tabItem);
            EventHandler<TabItemCancelEventArgs> handler = TabItemClosing;
            if (handler != null)
            {
                handler(this, e);
            }
            if (e.Cancel)
            {
                return false;
            }
            this.Items.Remove(tabItem);
            return true;
        }
    }

    /// <summary>
    /// 可关闭的Tab页
    /// The template's PART_CloseButton asks the owning TabControl to remove this tab.
    /// </summary>
    [TemplatePart(Name = "PART_CloseButton", Type = typeof(System.Windows.Controls.Button))]
    public class TabItem : System.Windows.Controls.TabItem
    {
        static TabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabItem),
                new FrameworkPropertyMetadata(typeof(TabItem)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var closeButton = this.Template.FindName("PART_CloseButton", this) as System.Windows.Controls.Button;
            if (closeButton != null)
            {
                closeButton.Click += (o, e) =>
                {
                    var owner = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(this) as TabControl;
                    if (owner != null)
                        owner.RemoveTabItem(this);
                };
            }
        }
    }

    /// <summary>
    /// Tab页关闭事件参数
    /// </summary>
    public class TabItemCancelEventArgs : CancelEventArgs
    {
        public TabItemCancelEventArgs(TabItem tabItem)
        {
            this.TabItem = tabItem;
        }

        /// <summary>
        /// 将要关闭的Tab页
        /// </summary>
        public TabItem TabItem { get; private set; }
    }
}

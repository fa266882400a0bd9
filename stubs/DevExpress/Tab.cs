// Stand-in for the DevExpress component library, written from the project's callers:
// XtraTab, a tab control over the WinForms TabControl.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage { }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
        {
            PrevPage = prevPage;
            Page = page;
        }

        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private XtraTabPage shownPage;
        private XtraTabPage pendingPage;

        public event TabPageChangedEventHandler SelectedPageChanged;

        /// <summary>A page chosen before it is added is selected once initialisation ends.</summary>
        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set
            {
                if (value != null && !TabPages.Contains(value)) pendingPage = value;
                else SelectedTab = value;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            XtraTabPage page = SelectedTabPage;
            if (page == shownPage) return;
            XtraTabPage prev = shownPage;
            shownPage = page;
            if (SelectedPageChanged != null) SelectedPageChanged(this, new TabPageChangedEventArgs(prev, page));
        }

        public void BeginInit() { }

        public void EndInit()
        {
            if (pendingPage != null && TabPages.Contains(pendingPage)) SelectedTab = pendingPage;
            pendingPage = null;
            shownPage = SelectedTabPage;
        }
    }
}

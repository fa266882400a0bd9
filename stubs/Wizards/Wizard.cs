// Stand-in for the Wizards wizard control library, written from the project's callers:
// a wizard over plain WinForms, showing one page at a time above Back / Next / Cancel buttons.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wizards
{
    /// <summary>
    /// A wizard control built on plain WinForms. Adding or removing pages through
    /// WizardPageCollection calls Wizard.PagesChanged, which parents new pages and picks the page
    /// to show. Back and Next go through SwitchTo, which raises BeforeSwitchPages, shows the new
    /// page and raises AfterSwitchPages. Next on the last page raises Finish, and Cancel raises a
    /// cancelable Cancel event; either one then closes the host form with OK or Cancel.
    /// </summary>
    public enum WizardPageStyle { Standard, Welcome, Finish, Custom }

    /// <summary>
    /// One page. Standard pages get a white header band with the title and the wizard's header image;
    /// Welcome and Finish pages are white with the wizard's welcome image down the left side.
    /// </summary>
    public class WizardPage : Panel
    {
        internal const int HeaderHeight = 64;
        internal const int ImageWidth = 164;
        private WizardPageStyle style;
        private string title = "";

        public WizardPage()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public WizardPageStyle Style
        {
            get { return style; }
            set { style = value; Invalidate(); }
        }

        public string Title
        {
            get { return title; }
            set { title = value ?? ""; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Wizard wizard = Parent as Wizard;
            if (style == WizardPageStyle.Standard)
            {
                Rectangle header = new Rectangle(0, 0, Width, HeaderHeight);
                e.Graphics.FillRectangle(Brushes.White, header);
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, HeaderHeight - 1, Width, HeaderHeight - 1);
                if (wizard != null && wizard.HeaderImage != null)
                {
                    Image image = wizard.HeaderImage;
                    int h = Math.Min(image.Height, HeaderHeight - 8);
                    int w = image.Width * h / Math.Max(image.Height, 1);
                    e.Graphics.DrawImage(image, Width - w - 4, 4, w, h);
                }
                using (Font bold = new Font(Font, FontStyle.Bold))
                {
                    TextRenderer.DrawText(e.Graphics, title, bold, new Point(20, 22), ForeColor);
                }
            }
            else if (style == WizardPageStyle.Welcome || style == WizardPageStyle.Finish)
            {
                e.Graphics.FillRectangle(Brushes.White, ClientRectangle);
                if (wizard != null && wizard.WelcomeImage != null)
                    e.Graphics.DrawImage(wizard.WelcomeImage, 0, 0, ImageWidth, Height);
            }
        }
    }

    public class WizardPageCollection : Collection<WizardPage>
    {
        private readonly Wizard owner;

        internal WizardPageCollection(Wizard owner) { this.owner = owner; }

        public void AddRange(WizardPage[] pages) { foreach (WizardPage page in pages) Add(page); }

        protected override void InsertItem(int index, WizardPage item)
        {
            base.InsertItem(index, item);
            owner.PagesChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.PagesChanged();
        }
    }

    public class Wizard : UserControl
    {
        private const int ButtonBarHeight = 48;
        private readonly Button backButton = new Button();
        private readonly Button nextButton = new Button();
        private readonly Button cancelButton = new Button();
        private int current = -1;

        public class BeforeSwitchPagesEventArgs : EventArgs
        {
            public BeforeSwitchPagesEventArgs(int oldIndex, int newIndex)
            {
                OldIndex = oldIndex;
                NewIndex = newIndex;
            }

            public int OldIndex { get; }
            public int NewIndex { get; }
        }

        public class AfterSwitchPagesEventArgs : EventArgs
        {
            public AfterSwitchPagesEventArgs(int oldIndex, int newIndex)
            {
                OldIndex = oldIndex;
                NewIndex = newIndex;
            }

            public int OldIndex { get; }
            public int NewIndex { get; }
        }

        public delegate void BeforeSwitchPagesEventHandler(object sender, BeforeSwitchPagesEventArgs e);
        public delegate void AfterSwitchPagesEventHandler(object sender, AfterSwitchPagesEventArgs e);

        public event BeforeSwitchPagesEventHandler BeforeSwitchPages;
        public event AfterSwitchPagesEventHandler AfterSwitchPages;
        public event CancelEventHandler Cancel;
        public event EventHandler Finish;

        public Wizard()
        {
            Pages = new WizardPageCollection(this);
            Dock = DockStyle.Fill;
            backButton.Text = "< 上一步";
            nextButton.Text = "下一步 >";
            cancelButton.Text = "取消";
            foreach (Button button in new[] { backButton, nextButton, cancelButton })
            {
                button.Size = new Size(80, 24);
                button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                Controls.Add(button);
            }
            backButton.Click += delegate { if (current > 0) SwitchTo(current - 1); };
            nextButton.Click += delegate { Next(); };
            cancelButton.Click += delegate { OnCancel(); };
            LayoutButtons();
        }

        public WizardPageCollection Pages { get; }
        public Image HeaderImage { get; set; }
        public Image WelcomeImage { get; set; }

        public bool NextEnabled { get { return nextButton.Enabled; } set { nextButton.Enabled = value; } }
        public bool BackEnabled { get { return backButton.Enabled; } set { backButton.Enabled = value; } }
        public bool CancelEnabled { get { return cancelButton.Enabled; } set { cancelButton.Enabled = value; } }
        public string CancelText { get { return cancelButton.Text; } set { cancelButton.Text = value; } }

        internal void PagesChanged()
        {
            foreach (WizardPage page in Pages)
            {
                if (page.Parent != this) Controls.Add(page);
            }
            if (current < 0 || current >= Pages.Count) current = Pages.Count > 0 ? 0 : -1;
            ShowCurrent();
        }

        private void SwitchTo(int newIndex)
        {
            int oldIndex = current;
            if (BeforeSwitchPages != null) BeforeSwitchPages(this, new BeforeSwitchPagesEventArgs(oldIndex, newIndex));
            current = newIndex;
            ShowCurrent();
            if (AfterSwitchPages != null) AfterSwitchPages(this, new AfterSwitchPagesEventArgs(oldIndex, current));
        }

        private void Next()
        {
            if (current < Pages.Count - 1)
            {
                SwitchTo(current + 1);
                return;
            }
            if (Finish != null) Finish(this, EventArgs.Empty);
            CloseForm(DialogResult.OK);
        }

        private void OnCancel()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (Cancel != null) Cancel(this, e);
            if (!e.Cancel) CloseForm(DialogResult.Cancel);
        }

        private void CloseForm(DialogResult result)
        {
            Form form = FindForm();
            if (form == null) return;
            form.DialogResult = result;
            form.Close();
        }

        /// <summary>
        /// Shows the current page over the area above the buttons and hides every other page. Next starts
        /// enabled on every page; Back on all but the first.
        /// </summary>
        private void ShowCurrent()
        {
            foreach (Control control in Controls)
            {
                WizardPage page = control as WizardPage;
                if (page == null) continue;
                bool shown = current >= 0 && page == Pages[current];
                if (shown)
                {
                    page.Bounds = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height - ButtonBarHeight);
                    page.BringToFront();
                }
                page.Visible = shown;
            }
            backButton.Enabled = current > 0;
            nextButton.Enabled = true;
            nextButton.Text = current == Pages.Count - 1 ? "完成" : "下一步 >";
        }

        private void LayoutButtons()
        {
            int y = ClientSize.Height - (ButtonBarHeight + cancelButton.Height) / 2;
            cancelButton.Location = new Point(ClientSize.Width - 12 - cancelButton.Width, y);
            nextButton.Location = new Point(cancelButton.Left - 12 - nextButton.Width, y);
            backButton.Location = new Point(nextButton.Left - backButton.Width, y);
        }

        // Laid out after any font scaling, from the size the form gives the wizard.
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            LayoutButtons();
            if (current >= 0) Pages[current].Bounds = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height - ButtonBarHeight);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is WizardPage && (current < 0 || e.Control != Pages[current])) e.Control.Visible = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int y = ClientSize.Height - ButtonBarHeight;
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, y, ClientSize.Width, y);
        }
    }
}

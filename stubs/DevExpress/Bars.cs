// Stand-in for the DevExpress component library, written from the project's callers:
// XtraBars, bars shown as WinForms ToolStrips (a StatusStrip for the status bar) on the manager's form.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// Imitates the XtraBars API with plain WinForms. Each Bar becomes a ToolStrip docked at the
    /// top, or a StatusStrip at the bottom, added directly to the manager's Form, whereas
    /// DevExpress draws its own bars inside BarDockControls. BarOptions, DockCol, DockRow,
    /// FloatLocation, Text and MaxItemId are only stored and change nothing on screen. A bar's
    /// strip is rebuilt whenever it gains a link, its manager's Form is set, or it becomes the
    /// status bar.
    /// </summary>
    public enum BarCanDockStyle { Top, Bottom }

    public enum BarDockStyle { None, Top, Bottom }

    /// <summary>
    /// Only Always and Never exist here; DevExpress also has OnlyInCustomizing and OnlyInRuntime.
    /// </summary>
    public enum BarItemVisibility { Always, Never }

    public enum BarStaticItemSize { None, Spring }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>A command or text on bars; each bar it is on shows it as a ToolStripItem.</summary>
    public abstract class BarItem : Component
    {
        private readonly List<ToolStripItem> shown = new List<ToolStripItem>();
        private string caption = "";
        private BarItemVisibility visibility;

        public int Id { get; set; }
        public string Name { get; set; }

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value ?? "";
                foreach (ToolStripItem item in shown) if (item.Text != caption) item.Text = caption;
            }
        }

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                foreach (ToolStripItem item in shown) item.Visible = value != BarItemVisibility.Never;
            }
        }

        public event ItemClickEventHandler ItemClick;

        internal ToolStripItem Show(BarManager manager)
        {
            ToolStripItem item = CreateItem();
            item.Text = caption;
            item.Visible = visibility != BarItemVisibility.Never;
            item.Click += delegate { if (ItemClick != null) ItemClick(manager, new ItemClickEventArgs(this)); };
            shown.Add(item);
            return item;
        }

        internal void Forget(ToolStripItem item) { shown.Remove(item); }

        protected abstract ToolStripItem CreateItem();
    }

    public class BarButtonItem : BarItem
    {
        protected override ToolStripItem CreateItem() { return new ToolStripButton(); }
    }

    public class BarStaticItem : BarItem
    {
        public int Width { get; set; }
        public BarStaticItemSize AutoSize { get; set; }
        public BorderStyles Border { get; set; }
        public StringAlignment TextAlignment { get; set; }

        protected override ToolStripItem CreateItem()
        {
            ToolStripStatusLabel label = new ToolStripStatusLabel();
            label.Spring = AutoSize == BarStaticItemSize.Spring;
            if (AutoSize == BarStaticItemSize.None)
            {
                label.AutoSize = false;
                label.Width = Width;
            }
            if (Border != BorderStyles.NoBorder)
            {
                label.BorderSides = ToolStripStatusLabelBorderSides.All;
                label.BorderStyle = Border3DStyle.SunkenOuter;
            }
            label.TextAlign = TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight
                : TextAlignment == StringAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
            return label;
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
    }

    /// <summary>Docking area of the designer; the bars are placed on the form itself.</summary>
    public class BarDockControl : Control
    {
        /// <summary>
        /// This is an empty control of zero size, whereas in DevExpress the dock controls hold the
        /// bars and take their size.
        /// </summary>
        public BarDockControl() { Size = Size.Empty; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        private readonly Bar bar;

        internal LinksInfo(Bar bar) { this.bar = bar; }

        public void AddRange(LinkPersistInfo[] links) { foreach (LinkPersistInfo link in links) Add(link); }

        protected override void InsertItem(int index, LinkPersistInfo item)
        {
            base.InsertItem(index, item);
            bar.Place();
        }
    }

    public class Bar
    {
        private ToolStrip strip;
        private bool visible = true;

        public Bar()
        {
            LinksPersistInfo = new LinksInfo(this);
        }

        internal BarManager Manager { get; set; }
        public string BarName { get; set; }
        public string Text { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public Point FloatLocation { get; set; }
        public BarOptions OptionsBar { get; } = new BarOptions();
        public LinksInfo LinksPersistInfo { get; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (strip != null) strip.Visible = value;
            }
        }

        public void AddItem(BarItem item) { LinksPersistInfo.Add(new LinkPersistInfo(item)); }

        internal ToolStrip Strip { get { return strip; } }

        /// <summary>Shows the bar on the manager's form: a StatusStrip at the bottom or a ToolStrip at the top.</summary>
        internal void Place()
        {
            if (Manager == null || Manager.Form == null) return;
            bool bottom = Manager.StatusBar == this || DockStyle == BarDockStyle.Bottom || CanDockStyle == BarCanDockStyle.Bottom;
            if (strip == null || (strip is StatusStrip) != bottom)
            {
                if (strip != null)
                {
                    strip.Parent.Controls.Remove(strip);
                    strip.Dispose();
                }
                strip = bottom ? new StatusStrip() : new ToolStrip();
                strip.Dock = bottom ? System.Windows.Forms.DockStyle.Bottom : System.Windows.Forms.DockStyle.Top;
                strip.GripStyle = ToolStripGripStyle.Hidden;
                Manager.Form.Controls.Add(strip);
            }
            foreach (ToolStripItem old in strip.Items)
            {
                foreach (LinkPersistInfo link in LinksPersistInfo) link.Item.Forget(old);
            }
            strip.Items.Clear();
            foreach (LinkPersistInfo link in LinksPersistInfo) strip.Items.Add(link.Item.Show(Manager));
            strip.Visible = visible;
        }
    }

    public class BarCollection : Collection<Bar>
    {
        private readonly BarManager manager;

        internal BarCollection(BarManager manager) { this.manager = manager; }

        public void AddRange(Bar[] bars) { foreach (Bar bar in bars) Add(bar); }

        protected override void InsertItem(int index, Bar item)
        {
            base.InsertItem(index, item);
            item.Manager = manager;
            item.Place();
        }
    }

    public class BarItemCollection : List<BarItem> { }

    public class BarManager : Component, ISupportInitialize
    {
        private Control form;
        private Bar statusBar;

        public BarManager()
        {
            Bars = new BarCollection(this);
        }

        public BarManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public BarCollection Bars { get; }
        public BarItemCollection Items { get; } = new BarItemCollection();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public int MaxItemId { get; set; }

        public Control Form
        {
            get { return form; }
            set
            {
                if (form != null) form.ControlAdded -= OnFormControlAdded;
                form = value;
                if (form != null) form.ControlAdded += OnFormControlAdded;
                foreach (Bar bar in Bars) bar.Place();
            }
        }

        public Bar StatusBar
        {
            get { return statusBar; }
            set
            {
                statusBar = value;
                if (value != null) value.Place();
            }
        }

        /// <summary>Keeps the bars at the back of the z-order, so they dock before the form's other controls.</summary>
        private void OnFormControlAdded(object sender, ControlEventArgs e)
        {
            if (e.Control is ToolStrip) return;
            foreach (Bar bar in Bars)
            {
                if (bar.Strip != null && bar.Strip.Parent == form) bar.Strip.SendToBack();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

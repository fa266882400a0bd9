// Stand-in for the DevExpress component library, written from the project's callers:
// the XtraEditors editors, built on the WinForms TextBox, ListBox, CheckedListBox and ProgressBar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric, RegEx }

    public class MaskProperties
    {
        public string EditMask { get; set; } = "";
        public MaskType MaskType { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Flat, Office2003 }

    public enum ButtonPredefines { Combo }

    public enum TextEditStyles { Standard, HideTextEditor }

    public enum ExceptionMode { NoAction, DisplayError }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; }
    }

    public class EditorButtonCollection : List<EditorButton> { }

    public class InvalidValueExceptionEventArgs : EventArgs
    {
        public InvalidValueExceptionEventArgs(string errorText) { ErrorText = errorText; }
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; } = ExceptionMode.DisplayError;
    }

    public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);

    /// <summary>Items of a combo editor; tells its owner when it changes (after EndUpdate when updating).</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        private int updating;
        internal event EventHandler Changed;

        public void AddRange(object[] items)
        {
            BeginUpdate();
            try { foreach (object item in items) Add(item); }
            finally { EndUpdate(); }
        }

        public void BeginUpdate() { updating++; }

        public void EndUpdate()
        {
            if (updating > 0) updating--;
            OnChanged();
        }

        public virtual string GetItemDescription(object item)
        {
            return item == null ? "" : item.ToString();
        }

        private void OnChanged()
        {
            if (updating == 0 && Changed != null) Changed(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); OnChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
    }

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem() : this("", null, -1) { }
        public ImageComboBoxItem(string description, object value) : this(description, value, -1) { }

        /// <summary>
        /// The image index is dropped in this stub, while the DevExpress item keeps it in its
        /// ImageIndex property and draws that image beside the description.
        /// </summary>
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
        }

        public string Description { get; set; }
        public object Value { get; set; }

        public override string ToString() { return Description; }
    }

    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public override string GetItemDescription(object item)
        {
            ImageComboBoxItem found = item as ImageComboBoxItem ?? FindByValue(item);
            return found == null ? base.GetItemDescription(item) : found.Description;
        }

        /// <summary>The item whose Value equals value (compared as text when the types differ).</summary>
        internal ImageComboBoxItem FindByValue(object value)
        {
            if (value == null || value == DBNull.Value) return null;
            foreach (ImageComboBoxItem item in this)
            {
                if (Equals(item.Value, value) || (item.Value != null && item.Value.ToString() == value.ToString()))
                    return item;
            }
            return null;
        }
    }

    public class CheckedListBoxItem
    {
        private CheckState checkState;
        internal CheckedListBoxControl Owner;

        public CheckedListBoxItem(object value) : this(value, false) { }

        public CheckedListBoxItem(object value, bool isChecked)
        {
            Value = value;
            checkState = isChecked ? CheckState.Checked : CheckState.Unchecked;
        }

        public object Value { get; set; }

        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                checkState = value;
                if (Owner != null) Owner.ShowCheckState(this);
            }
        }

        internal void SetStateFromList(CheckState state) { checkState = state; }

        public override string ToString() { return Value == null ? "" : Value.ToString(); }
    }

    /// <summary>Rows of a CheckedListBoxControl, kept in step with the list box's own items.</summary>
    public class CheckedListBoxItemCollection : IEnumerable
    {
        private readonly CheckedListBoxControl owner;
        private readonly List<CheckedListBoxItem> items = new List<CheckedListBoxItem>();

        internal CheckedListBoxItemCollection(CheckedListBoxControl owner) { this.owner = owner; }

        public int Count { get { return items.Count; } }

        public CheckedListBoxItem this[int index]
        {
            get { return items[index]; }
            set
            {
                items[index] = value;
                value.Owner = owner;
                owner.ListItems[index] = value;
                owner.ShowCheckState(value);
            }
        }

        internal int IndexOf(CheckedListBoxItem item) { return items.IndexOf(item); }

        private void Add(CheckedListBoxItem item)
        {
            item.Owner = owner;
            items.Add(item);
            owner.ListItems.Add(item);
            owner.ShowCheckState(item);
        }

        public void Add(object value, bool isChecked) { Add(new CheckedListBoxItem(value, isChecked)); }

        public void AddRange(CheckedListBoxItem[] range) { foreach (CheckedListBoxItem item in range) Add(item); }

        public void Clear()
        {
            foreach (CheckedListBoxItem item in items) item.Owner = null;
            items.Clear();
            owner.ListItems.Clear();
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an editor or of a grid column's editor.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool readOnly;
        internal event EventHandler Changed;

        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public BorderStyles BorderStyle { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; OnChanged(); }
        }

        protected void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        public void BeginInit() { }
        public void EndInit() { OnChanged(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int maxLength;
        public MaskProperties Mask { get; } = new MaskProperties();

        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; OnChanged(); }
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles textEditStyle;
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set { textEditStyle = value; OnChanged(); }
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemComboBox()
        {
            Items = CreateItems();
            Items.Changed += delegate { OnChanged(); };
        }

        protected virtual ComboBoxItemCollection CreateItems() { return new ComboBoxItemCollection(); }

        public ComboBoxItemCollection Items { get; }
        /// <summary>
        /// Stored but never read in this stub; in DevExpress it opens the drop-down as soon as the
        /// user starts typing.
        /// </summary>
        public bool ImmediatePopup { get; set; }
        public bool Sorted { get; set; }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        protected override ComboBoxItemCollection CreateItems() { return new ImageComboBoxItemCollection(); }

        public new ImageComboBoxItemCollection Items { get { return (ImageComboBoxItemCollection)base.Items; } }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public string EditMask { get; set; }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit { }

    public class RepositoryItemCheckEdit : RepositoryItem { }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        private int maximum = 100;
        private int step = 10;

        public int Maximum { get { return maximum; } set { maximum = value; OnChanged(); } }
        public int Step { get { return step; } set { step = value; OnChanged(); } }
        public bool ShowTitle { get; set; }
    }

    public class RepositoryItemMarqueeProgressBar : RepositoryItem
    {
        private bool stopped;
        /// <summary>
        /// Stored but never read in this stub, whose timer always fills the bar and starts it over;
        /// DevExpress uses the mode to choose how the marquee block moves.
        /// </summary>
        public ProgressAnimationMode ProgressAnimationMode { get; set; }
        public bool Stopped { get { return stopped; } set { stopped = value; OnChanged(); } }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
        /// <summary>Creates and adds the settings object of the editor named editorName.</summary>
        public RepositoryItem Add(string editorName)
        {
            RepositoryItem item;
            switch (editorName)
            {
                case "ImageComboBoxEdit": item = new RepositoryItemImageComboBox(); break;
                case "ComboBoxEdit": item = new RepositoryItemComboBox(); break;
                case "DateEdit": item = new RepositoryItemDateEdit(); break;
                case "CheckEdit": item = new RepositoryItemCheckEdit(); break;
                case "MemoEdit": item = new RepositoryItemMemoEdit(); break;
                default: item = new RepositoryItemTextEdit(); break;
            }
            Add(item);
            return item;
        }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>Text editor: a TextBox with the editor settings, a mask check on leaving and an optional drop-down.</summary>
    public class TextEdit : TextBox
    {
        private static readonly ToolTip tips = new ToolTip();
        private readonly RepositoryItemTextEdit properties;
        private string toolTip;
        private ToolStripDropDown popup;
        private Button dropButton;

        public TextEdit()
        {
            properties = CreateProperties();
            properties.Changed += delegate { ApplyProperties(); };
        }

        protected virtual RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTextEdit(); }

        public RepositoryItemTextEdit Properties { get { return properties; } }

        public event InvalidValueExceptionEventHandler InvalidValue;

        public virtual object EditValue
        {
            // Gives the text as a string in this stub; the DevExpress editor returns its edit
            // value, so a number or date that was set comes back as that value rather than as
            // text.
            get { return Text; }
            set { Text = properties.DisplayFormat.Format(value); }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; tips.SetToolTip(this, value); }
        }

        /// <summary>False when the text can only be chosen from a drop-down.</summary>
        protected virtual bool TextEditable
        {
            get
            {
                RepositoryItemButtonEdit be = properties as RepositoryItemButtonEdit;
                return be == null || be.TextEditStyle != TextEditStyles.HideTextEditor;
            }
        }

        protected virtual void ApplyProperties()
        {
            ReadOnly = properties.ReadOnly;
            MaxLength = properties.MaxLength > 0 ? properties.MaxLength : 32767;
            if (properties.Appearance.Options.UseBackColor) BackColor = properties.Appearance.BackColor;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ApplyProperties();
        }

        /// <summary>F4 or Alt+Down opens the drop-down; text that is only chosen cannot be deleted.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
            {
                ShowPopup();
                e.Handled = true;
            }
            else if (!TextEditable && (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar))
            {
                // This stub only blocks, per key, characters other than digits, '.' and '-', and
                // checks the whole text on leaving; the DevExpress mask engine shapes the text
                // while it is typed.
                if (!TextEditable)
                    e.Handled = true;
                else if (properties.Mask.MaskType == MaskType.Numeric && !char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != '-')
                    e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            if (e.Cancel || IsValidText()) return;
            InvalidValueExceptionEventArgs args = new InvalidValueExceptionEventArgs("输入的值无效");
            if (InvalidValue != null) InvalidValue(this, args);
            if (args.ExceptionMode == ExceptionMode.DisplayError)
            {
                MessageBox.Show(this, args.ErrorText, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        protected override void OnValidated(EventArgs e)
        {
            MaskProperties mask = properties.Mask;
            decimal number;
            if (mask.MaskType == MaskType.Numeric && mask.UseMaskAsDisplayFormat && !string.IsNullOrEmpty(mask.EditMask)
                && decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
            {
                Text = number.ToString(mask.EditMask);
            }
            base.OnValidated(e);
        }

        /// <summary>An empty text is valid; otherwise the whole text must match the mask.</summary>
        private bool IsValidText()
        {
            string text = Text;
            if (text.Length == 0) return true;
            decimal number;
            switch (properties.Mask.MaskType)
            {
                case MaskType.RegEx:
                    return Regex.IsMatch(text, "^(?:" + properties.Mask.EditMask + ")$");
                case MaskType.Numeric:
                    return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number);
                default:
                    return true;
            }
        }

        /// <summary>Adds the arrow button that opens the drop-down, at the right end of the box.</summary>
        protected void AddDropButton()
        {
            dropButton = new Button();
            Button button = dropButton;
            button.Text = "▼";
            button.Font = new Font(FontFamily.GenericSansSerif, 6f);
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.TabStop = false;
            button.Cursor = Cursors.Default;
            button.Click += delegate { if (Enabled && !ReadOnly) ShowPopup(); };
            Controls.Add(button);
            PlaceDropButton();
        }

        private void PlaceDropButton()
        {
            if (dropButton != null) dropButton.Bounds = new Rectangle(ClientSize.Width - 18, 0, 18, ClientSize.Height);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            PlaceDropButton();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!TextEditable && Enabled && !ReadOnly) ShowPopup();
        }

        protected virtual void ShowPopup() { }

        /// <summary>Shows content in a drop-down under the editor.</summary>
        protected void ShowDropDown(Control content)
        {
            ClosePopup();
            ToolStripControlHost host = new ToolStripControlHost(content);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            host.AutoSize = false;
            host.Size = content.Size;
            popup = new ToolStripDropDown();
            popup.Padding = Padding.Empty;
            popup.Items.Add(host);
            popup.Show(this, new Point(0, Height));
            content.Focus();
        }

        protected void ClosePopup()
        {
            if (popup != null)
            {
                popup.Close();
                popup = null;
            }
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            AcceptsReturn = true;
            ScrollBars = ScrollBars.Vertical;
        }

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemMemoEdit(); }

        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
    }

    /// <summary>Combo editor: the text is the chosen item; the item list drops down under the text box.</summary>
    public class ComboBoxEdit : TextEdit
    {
        private bool typing;
        private string autoSearchText = "";
        private int lastIndex = -1;

        public ComboBoxEdit()
        {
            AddDropButton();
        }

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemComboBox(); }

        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }

        public event EventHandler SelectedIndexChanged;

        /// <summary>The text the user has typed to reach the current item; empty when it was chosen otherwise.</summary>
        public string AutoSearchText { get { return autoSearchText; } }

        public int SelectedIndex
        {
            get
            {
                ComboBoxItemCollection items = Properties.Items;
                for (int i = 0; i < items.Count; i++)
                {
                    if (ItemText(items[i]) == Text) return i;
                }
                return -1;
            }
            set
            {
                ComboBoxItemCollection items = Properties.Items;
                Text = value >= 0 && value < items.Count ? ItemText(items[value]) : "";
            }
        }

        public object SelectedItem
        {
            get
            {
                int index = SelectedIndex;
                return index < 0 ? null : Properties.Items[index];
            }
            set { SelectedIndex = Properties.Items.IndexOf(value); }
        }

        protected string ItemText(object item) { return Properties.Items.GetItemDescription(item); }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled) typing = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            typing = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            autoSearchText = typing ? Text : "";
            base.OnTextChanged(e);
            int index = SelectedIndex;
            if (index != lastIndex)
            {
                lastIndex = index;
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, e);
        }

        protected override void ShowPopup()
        {
            ComboBoxItemCollection items = Properties.Items;
            List<object> shown = new List<object>(items);
            if (Properties.Sorted) shown.Sort((a, b) => string.Compare(ItemText(a), ItemText(b), StringComparison.CurrentCulture));
            ListBox list = new ListBox();
            list.BorderStyle = BorderStyle.None;
            foreach (object item in shown) list.Items.Add(ItemText(item));
            list.Width = Math.Max(Width, 60);
            list.IntegralHeight = false;
            list.Height = Math.Min(Math.Max(shown.Count, 1), 12) * (Math.Max(list.ItemHeight, list.Font.Height) + 4) + 4;
            list.SelectedIndex = shown.IndexOf(SelectedItem);
            EventHandler choose = delegate
            {
                if (list.SelectedIndex < 0) return;
                object chosen = shown[list.SelectedIndex];
                ClosePopup();
                typing = false;
                SelectedIndex = items.IndexOf(chosen);
                Focus();
            };
            list.Click += choose;
            list.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) choose(s, e); };
            ShowDropDown(list);
        }
    }

    /// <summary>Combo of value/description pairs: shows the description, EditValue is the item's value.</summary>
    public class ImageComboBoxEdit : ComboBoxEdit
    {
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemImageComboBox(); }

        public new RepositoryItemImageComboBox Properties { get { return (RepositoryItemImageComboBox)base.Properties; } }

        protected override bool TextEditable { get { return false; } }

        public override object EditValue
        {
            get
            {
                ImageComboBoxItem item = SelectedItem as ImageComboBoxItem;
                return item == null ? null : item.Value;
            }
            set
            {
                ImageComboBoxItem item = Properties.Items.FindByValue(value);
                Text = item == null ? "" : item.Description;
            }
        }

        public object Value { get { return EditValue; } }
    }

    /// <summary>Date editor: a text box holding the formatted date, with a month calendar drop-down.</summary>
    public class DateEdit : TextEdit
    {
        public DateEdit()
        {
            AddDropButton();
        }

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemDateEdit(); }

        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }

        private string DateFormat
        {
            get
            {
                string format = Properties.DisplayFormat.FormatString;
                return string.IsNullOrEmpty(format) ? "yyyy-MM-dd" : format;
            }
        }

        public override object EditValue
        {
            get
            {
                DateTime date;
                return DateTime.TryParse(Text, out date) ? (object)date : null;
            }
            set
            {
                if (value is DateTime) Text = ((DateTime)value).ToString(DateFormat);
                else Text = value == null || value == DBNull.Value ? "" : value.ToString();
            }
        }

        protected override void ShowPopup()
        {
            MonthCalendar calendar = new MonthCalendar();
            calendar.MaxSelectionCount = 1;
            object current = EditValue;
            if (current != null) calendar.SetDate((DateTime)current);
            calendar.DateSelected += (s, e) =>
            {
                ClosePopup();
                EditValue = e.Start;
                Focus();
            };
            ShowDropDown(calendar);
        }
    }

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        private bool showing;

        public CheckedListBoxControl()
        {
            CheckOnClick = true;
            Items = new CheckedListBoxItemCollection(this);
        }

        public new CheckedListBoxItemCollection Items { get; }

        internal ObjectCollection ListItems { get { return base.Items; } }

        internal void ShowCheckState(CheckedListBoxItem item)
        {
            int index = Items.IndexOf(item);
            if (index < 0) return;
            showing = true;
            try { SetItemCheckState(index, item.CheckState); }
            finally { showing = false; }
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            if (!showing && ice.Index >= 0 && ice.Index < Items.Count)
                Items[ice.Index].SetStateFromList(ice.NewValue);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ProgressBarControl : ProgressBar
    {
        public ProgressBarControl()
        {
            Properties = new RepositoryItemProgressBar();
            Properties.Changed += delegate
            {
                Maximum = Properties.Maximum;
                Step = Properties.Step;
            };
        }

        public RepositoryItemProgressBar Properties { get; }

        public object EditValue
        {
            get { return Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, Convert.ToInt32(value))); }
        }
    }

    /// <summary>Endless progress indicator: a ProgressBar whose bar keeps filling and restarting, still while Stopped.</summary>
    public class MarqueeProgressBarControl : ProgressBar
    {
        private readonly Timer timer = new Timer();

        public MarqueeProgressBarControl()
        {
            timer.Interval = 100;
            timer.Tick += delegate { Value = Value >= Maximum ? Minimum : Math.Min(Maximum, Value + 5); };
            Properties = new RepositoryItemMarqueeProgressBar();
            Properties.Changed += delegate { UpdateTimer(); };
        }

        public RepositoryItemMarqueeProgressBar Properties { get; }

        public object EditValue { get; set; }

        private void UpdateTimer()
        {
            timer.Enabled = IsHandleCreated && Visible && !Properties.Stopped;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateTimer();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateTimer();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }
}

// Stand-in for the DevExpress component library, written from the project's callers:
// XtraVerticalGrid, a property grid over the WinForms PropertyGrid.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Events;

namespace DevExpress.XtraVerticalGrid.Events
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(string propertyName, object value)
        {
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyName { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
}

namespace DevExpress.XtraVerticalGrid
{
    public class PropertyGridOptionsView
    {
        private readonly PropertyGridControl owner;
        private bool showRootCategories = true;

        internal PropertyGridOptionsView(PropertyGridControl owner) { this.owner = owner; }

        /// <summary>Without root categories the properties are listed alphabetically.</summary>
        public bool ShowRootCategories
        {
            get { return showRootCategories; }
            set
            {
                showRootCategories = value;
                owner.PropertySort = value ? PropertySort.CategorizedAlphabetical : PropertySort.Alphabetical;
            }
        }
    }

    public class PropertyGridControl : PropertyGrid, ISupportInitialize
    {
        public PropertyGridControl()
        {
            OptionsView = new PropertyGridOptionsView(this);
            ToolbarVisible = false;
        }

        public PropertyGridOptionsView OptionsView { get; }
        /// <summary>
        /// Stored only. In DevExpress these set the widths of the value and header columns, but
        /// here they change no layout.
        /// </summary>
        public int RecordWidth { get; set; }
        public int RowHeaderWidth { get; set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        /// <summary>
        /// Never consulted here, unlike DevExpress, which edits properties of a listed type with
        /// the given editor.
        /// </summary>
        public Dictionary<Type, RepositoryItem> DefaultEditors { get; } = new Dictionary<Type, RepositoryItem>();

        public event CellValueChangedEventHandler CellValueChanged;

        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnPropertyValueChanged(e);
            if (CellValueChanged != null)
                CellValueChanged(this, new CellValueChangedEventArgs(e.ChangedItem.PropertyDescriptor == null ? null : e.ChangedItem.PropertyDescriptor.Name, e.ChangedItem.Value));
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

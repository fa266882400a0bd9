// Stand-in for the DevExpress component library, written from the project's callers:
// XtraGrid, a GridControl that shows its DataSource in a WinForms DataGridView through the
// main GridView's columns, with a summary footer, and reads rows back through the view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridEmbeddedNavigator
    {
        public string Name { get; set; }
    }

    public class GridControl : Control, ISupportInitialize
    {
        private readonly DataGridView grid = new DataGridView();
        private readonly Panel footer = new Panel();
        private object dataSource;
        private BaseView mainView;
        private int initCount;
        private bool raisingChanged;

        public GridControl()
        {
            grid.Dock = DockStyle.Fill;
            grid.AutoGenerateColumns = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.BackgroundColor = SystemColors.Window;
            grid.DataError += (s, e) => { e.ThrowException = false; };
            grid.CellClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && !grid.Columns[e.ColumnIndex].ReadOnly) grid.BeginEdit(false); };
            grid.CellBeginEdit += (s, e) => { if (View != null) e.Cancel = View.RaiseShowingEditor(); };
            grid.CurrentCellDirtyStateChanged += OnCellDirty;
            grid.CellValueChanged += OnCellValueChanged;
            grid.CellFormatting += OnCellFormatting;
            grid.CellPainting += OnCellPainting;
            grid.Paint += delegate { footer.Invalidate(); };
            footer.Dock = DockStyle.Bottom;
            footer.Height = 22;
            footer.Visible = false;
            footer.Paint += OnFooterPaint;
            Controls.Add(grid);
            Controls.Add(footer);
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                grid.DataSource = List;
                RefreshView();
            }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null) value.GridControl = this;
                RefreshView();
            }
        }

        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public GridEmbeddedNavigator EmbeddedNavigator { get; } = new GridEmbeddedNavigator();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        internal DataGridView Grid { get { return grid; } }

        private GridView View { get { return mainView as GridView; } }

        /// <summary>The rows of the DataSource as a list (a DataTable gives its DefaultView).</summary>
        internal IList List
        {
            get
            {
                IListSource source = dataSource as IListSource;
                if (source != null) return source.GetList();
                return dataSource as IList;
            }
        }

        /// <summary>Builds the grid's columns and options from the main view.</summary>
        internal void RefreshView()
        {
            if (initCount > 0) return;
            grid.Columns.Clear();
            GridView view = View;
            if (view == null) return;
            List<GridColumn> shown = new List<GridColumn>();
            foreach (GridColumn column in view.Columns)
            {
                if (column.Visible) shown.Add(column);
            }
            shown.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            foreach (GridColumn column in shown)
            {
                DataGridViewColumn col = column.CreateGridColumn();
                if (!view.OptionsCustomization.AllowSort) col.SortMode = DataGridViewColumnSortMode.NotSortable;
                grid.Columns.Add(col);
            }
            if (view.IndicatorWidth > 0) grid.RowHeadersWidth = view.IndicatorWidth;
            grid.AutoSizeColumnsMode = view.OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            grid.AllowUserToOrderColumns = view.OptionsCustomization.AllowColumnMoving;
            grid.MultiSelect = view.OptionsSelection.MultiSelect;
            grid.ReadOnly = !view.OptionsBehavior.Editable;
            AppearanceObject focused = view.Appearance.FocusedRow;
            if (focused.Options.UseBackColor) grid.DefaultCellStyle.SelectionBackColor = focused.BackColor;
            if (focused.Options.UseForeColor) grid.DefaultCellStyle.SelectionForeColor = focused.ForeColor;
            footer.Visible = view.OptionsView.ShowFooter;
            footer.Invalidate();
        }

        private void OnCellDirty(object sender, EventArgs e)
        {
            if (!grid.IsCurrentCellDirty || View == null) return;
            DataGridViewCell cell = grid.CurrentCell;
            View.RaiseCellValueChanging(cell.RowIndex, (GridColumn)grid.Columns[cell.ColumnIndex].Tag, cell.EditedFormattedValue);
            // Check boxes and lists take their value at once, as the grid's own editors do.
            if (cell is DataGridViewCheckBoxCell || cell is DataGridViewComboBoxCell) grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Raised once per edit: a handler that writes the row again does not raise it anew. A description
        /// chosen in a value/description list is stored as the item's value.
        /// </summary>
        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (View == null || e.RowIndex < 0 || e.ColumnIndex < 0 || raisingChanged) return;
            raisingChanged = true;
            try
            {
                DataGridViewCell cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                RepositoryItemImageComboBox combo = ImageCombo(grid.Columns[e.ColumnIndex]);
                if (combo != null)
                {
                    foreach (ImageComboBoxItem item in combo.Items)
                    {
                        if (item.Description == Convert.ToString(cell.Value) && !Equals(item.Value, cell.Value)) cell.Value = item.Value;
                    }
                }
                View.RaiseCellValueChanged(e.RowIndex, (GridColumn)grid.Columns[e.ColumnIndex].Tag, cell.Value);
            }
            finally { raisingChanged = false; }
            footer.Invalidate();
        }

        private static RepositoryItemImageComboBox ImageCombo(DataGridViewColumn col)
        {
            GridColumn column = col.Tag as GridColumn;
            return column == null ? null : column.ColumnEdit as RepositoryItemImageComboBox;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            RepositoryItemImageComboBox combo = e.ColumnIndex >= 0 ? ImageCombo(grid.Columns[e.ColumnIndex]) : null;
            if (combo != null)
            {
                ImageComboBoxItem item = combo.Items.FindByValue(e.Value);
                if (item != null)
                {
                    e.Value = item.Description;
                    e.FormattingApplied = true;
                }
            }
            if (View == null || e.RowIndex < 0) return;
            AppearanceObject appearance = View.RaiseRowStyle(e.RowIndex);
            if (appearance == null) return;
            if (!appearance.ForeColor.IsEmpty) e.CellStyle.ForeColor = appearance.ForeColor;
            if (!appearance.BackColor.IsEmpty) e.CellStyle.BackColor = appearance.BackColor;
        }

        /// <summary>Row indicator cells show the text the view's CustomDrawRowIndicator handlers give.</summary>
        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex != -1 || View == null) return;
            string text = View.RaiseCustomDrawRowIndicator(e.RowIndex);
            if (string.IsNullOrEmpty(text)) return;
            e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);
            TextRenderer.DrawText(e.Graphics, text, grid.Font, e.CellBounds, grid.RowHeadersDefaultCellStyle.ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            e.Handled = true;
        }

        private void OnFooterPaint(object sender, PaintEventArgs e)
        {
            foreach (DataGridViewColumn col in grid.Columns)
            {
                GridColumn column = col.Tag as GridColumn;
                if (column == null || column.SummaryItem.SummaryType == SummaryItemType.None) continue;
                Rectangle cell = grid.GetColumnDisplayRectangle(col.Index, false);
                if (cell.Width <= 0) continue;
                string format = string.IsNullOrEmpty(column.SummaryItem.DisplayFormat) ? "{0}" : column.SummaryItem.DisplayFormat;
                Rectangle rect = new Rectangle(cell.Left, 0, cell.Width, footer.Height);
                TextRenderer.DrawText(e.Graphics, string.Format(format, column.SummaryItem.SummaryValue), Font, rect, ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        public void BeginInit() { initCount++; }

        public void EndInit()
        {
            if (initCount > 0) initCount--;
            RefreshView();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class GridColumnSummaryItem
    {
        private readonly GridColumn column;

        internal GridColumnSummaryItem(GridColumn column) { this.column = column; }

        public string DisplayFormat { get; set; }
        public SummaryItemType SummaryType { get; set; }

        /// <summary>Count of the view's rows, or the sum of the column's values over them.</summary>
        public object SummaryValue
        {
            get
            {
                ColumnView view = column.View;
                if (view == null || SummaryType == SummaryItemType.None) return null;
                if (SummaryType == SummaryItemType.Count) return view.RowCount;
                // Every summary type other than None and Count is computed as a sum in this stub;
                // DevExpress computes Min, Max, Average and custom summaries as those kinds.
                decimal sum = 0;
                for (int i = 0; i < view.RowCount; i++)
                {
                    object value = view.GetRowCellValue(i, column.FieldName);
                    decimal number;
                    if (value != null && value != DBNull.Value && decimal.TryParse(value.ToString(), out number)) sum += number;
                }
                return sum;
            }
        }
    }

    public class GridColumn : Component
    {
        private string caption = "";
        private string fieldName = "";
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;
        private RepositoryItem columnEdit;

        public GridColumn()
        {
            SummaryItem = new GridColumnSummaryItem(this);
        }

        internal ColumnView View { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public GridColumnSummaryItem SummaryItem { get; }

        public string Caption { get { return caption; } set { caption = value; Changed(); } }
        public string FieldName { get { return fieldName; } set { fieldName = value; Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        public int Width { get { return width; } set { width = value; Changed(); } }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                visibleIndex = value;
                visible = value >= 0;
                Changed();
            }
        }

        public RepositoryItem ColumnEdit
        {
            get { return columnEdit; }
            set
            {
                if (columnEdit != null) columnEdit.Changed -= OnEditChanged;
                columnEdit = value;
                if (value != null) value.Changed += OnEditChanged;
                Changed();
            }
        }

        private void OnEditChanged(object sender, EventArgs e) { Changed(); }

        private void Changed()
        {
            if (View != null) View.OnColumnsChanged();
        }

        /// <summary>The DataGridView column that shows this column.</summary>
        internal DataGridViewColumn CreateGridColumn()
        {
            DataGridViewColumn col;
            RepositoryItemComboBox combo = columnEdit as RepositoryItemComboBox;
            if (columnEdit is RepositoryItemCheckEdit)
            {
                col = new DataGridViewCheckBoxColumn();
            }
            else if (combo != null)
            {
                // The list holds the items' texts; the grid turns values into descriptions and back.
                DataGridViewComboBoxColumn list = new DataGridViewComboBoxColumn();
                foreach (object item in combo.Items) list.Items.Add(combo.Items.GetItemDescription(item));
                list.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                col = list;
            }
            else
            {
                col = new DataGridViewTextBoxColumn();
            }
            col.Name = Name ?? fieldName;
            col.HeaderText = caption;
            col.DataPropertyName = fieldName;
            col.Width = width;
            col.ReadOnly = !OptionsColumn.AllowEdit || OptionsColumn.ReadOnly;
            col.Tag = this;
            if (DisplayFormat.FormatType != FormatType.None) col.DefaultCellStyle.Format = DisplayFormat.Specifier;
            if (AppearanceCell.Options.UseTextOptions && AppearanceCell.TextOptions.HAlignment == HorzAlignment.Far)
                col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            return col;
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly ColumnView view;

        internal GridColumnCollection(ColumnView view) { this.view = view; }

        /// <summary>The column bound to the field fieldName (or, failing that, named so).</summary>
        public GridColumn this[string fieldName]
        {
            get
            {
                foreach (GridColumn column in this) if (column.FieldName == fieldName) return column;
                foreach (GridColumn column in this) if (column.Name == fieldName) return column;
                return null;
            }
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns) Add(column);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item.View = view;
            base.InsertItem(index, item);
            view.OnColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            view.OnColumnsChanged();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; }

        public virtual void BeginInit() { }
        public virtual void EndInit() { }
    }

    /// <summary>Columns and row access over the grid control's data.</summary>
    public class ColumnView : BaseView
    {
        private int focusedRow;

        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }

        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;

        /// <summary>The list the grid shows (a DataTable source gives its DataView).</summary>
        public object DataSource { get { return GridControl == null ? null : GridControl.List; } }

        private IList List { get { return GridControl == null ? null : GridControl.List; } }

        public int RowCount { get { IList list = List; return list == null ? 0 : list.Count; } }

        /// <summary>
        /// This stub returns the same value as RowCount; in DevExpress the two differ once rows are
        /// grouped, because RowCount also counts group rows.
        /// </summary>
        public int DataRowCount { get { return RowCount; } }

        public int FocusedRowHandle
        {
            get
            {
                // With no rows this stub gives -1, while DevExpress gives
                // GridControl.InvalidRowHandle.
                if (RowCount == 0) return -1;
                DataGridView grid = GridControl.Grid;
                if (grid.CurrentCell != null) return grid.CurrentCell.RowIndex;
                return Math.Min(focusedRow, RowCount - 1);
            }
            set
            {
                focusedRow = value;
                if (GridControl == null) return;
                DataGridView grid = GridControl.Grid;
                if (value < 0 || value >= grid.Rows.Count) return;
                foreach (DataGridViewCell cell in grid.Rows[value].Cells)
                {
                    if (cell.Visible)
                    {
                        grid.CurrentCell = cell;
                        break;
                    }
                }
            }
        }

        public object GetRow(int rowHandle)
        {
            IList list = List;
            return list == null || rowHandle < 0 || rowHandle >= list.Count ? null : list[rowHandle];
        }

        public DataRow GetDataRow(int rowHandle)
        {
            DataRowView view = GetRow(rowHandle) as DataRowView;
            return view == null ? null : view.Row;
        }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            object row = GetRow(rowHandle);
            if (row == null) return null;
            PropertyDescriptor property = TypeDescriptor.GetProperties(row)[fieldName];
            return property == null ? null : property.GetValue(row);
        }

        internal void OnColumnsChanged()
        {
            if (GridControl != null && GridControl.MainView == this) GridControl.RefreshView();
        }

        internal void RaiseCellValueChanged(int rowHandle, GridColumn column, object value)
        {
            if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }

        internal void RaiseCellValueChanging(int rowHandle, GridColumn column, object value)
        {
            if (CellValueChanging != null) CellValueChanging(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class RowIndicatorInfo
    {
        public string DisplayText { get; set; }
    }

    public class RowIndicatorCustomDrawEventArgs : EventArgs
    {
        public RowIndicatorCustomDrawEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public RowIndicatorInfo Info { get; } = new RowIndicatorInfo();
    }

    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class GridViewAppearances
    {
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        /// <summary>
        /// AllowFilter and AllowGroup are never read, because this stub offers no filtering or
        /// grouping, which DevExpress grid users get by default.
        /// </summary>
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        /// <summary>
        /// None of these menu options is read, because this stub shows no column, footer or group
        /// panel menus, which DevExpress enables by default.
        /// </summary>
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowFooter { get; set; }
        /// <summary>
        /// Never read, because this stub draws no group panel, which DevExpress shows by default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class GridView : ColumnView
    {
        private int indicatorWidth = -1;

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();

        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event RowStyleEventHandler RowStyle;
        public event CancelEventHandler ShowingEditor;

        public int IndicatorWidth
        {
            get { return indicatorWidth; }
            set
            {
                indicatorWidth = value;
                OnColumnsChanged();
            }
        }

        internal bool RaiseShowingEditor()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (ShowingEditor != null) ShowingEditor(this, e);
            return e.Cancel;
        }

        internal string RaiseCustomDrawRowIndicator(int rowHandle)
        {
            if (CustomDrawRowIndicator == null) return null;
            RowIndicatorCustomDrawEventArgs e = new RowIndicatorCustomDrawEventArgs(rowHandle);
            CustomDrawRowIndicator(this, e);
            return e.Info.DisplayText;
        }

        internal AppearanceObject RaiseRowStyle(int rowHandle)
        {
            if (RowStyle == null) return null;
            RowStyleEventArgs e = new RowStyleEventArgs(rowHandle);
            RowStyle(this, e);
            return e.Appearance;
        }

        public override void EndInit() { OnColumnsChanged(); }
    }
}

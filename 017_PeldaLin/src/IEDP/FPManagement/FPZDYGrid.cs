/*
 * A dialog for adding, deleting and editing a template's custom grid columns. On Load the caller's
 * column list is copied into a list box, and picking an entry shows that same object in a
 * DevExpress property grid, which edits it directly. Add and Delete change the caller's column
 * list, the list box and the caller's formula list in step. Each column's formula name comes from
 * filtering the DataView on DE_DM. A flag set by every add, delete or property edit is exposed
 * through Changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// Edits the caller's column list and formula list in place, so changes are visible to the
    /// caller even without reading the properties.
    /// </summary>
    public class FPZDYGrid : Form
    {
        /// <summary>
        /// Shows each column's CellID and holds the same objects as the column list, in the same
        /// order, so a list box item is also a list entry.
        /// </summary>
        private ListBox lstItem;
        private PropertyGridControl pgGridItem;
        private Button btnAdd;
        private Button btnDel;
        private Button btnCancel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The caller's own list instance; adds, removals and renumbering all act on it directly.
        /// </summary>
        private List<ZDYGridCellProperty> zydGridCellPropertyList;
        /// <summary>
        /// Only ever set to true and never reset, so it records whether anything was edited since
        /// the dialog was built.
        /// </summary>
        private bool changed = false;
        private List<ItemFormula> itemFormulae;
        /// <summary>
        /// Used only for lookups of DE_MC by DE_DM. Each lookup overwrites its RowFilter, so a
        /// filter the caller had set is lost.
        /// </summary>
        private DataView fpmbDE4CELL;
        
        public FPZDYGrid(List<ZDYGridCellProperty> zydGridCellPropertyList, List<ItemFormula> itemFormulae, DataView fpmbDE4CELL)
        {
            // Only the column list is checked here. The formula list and the view are used without
            // a null check when a column is added or deleted.
            if (zydGridCellPropertyList == null)
                throw new ArgumentNullException("zydGridCellPropertyList");
            InitializeComponent();
            this.zydGridCellPropertyList = zydGridCellPropertyList;
            this.itemFormulae = itemFormulae;
            this.fpmbDE4CELL = fpmbDE4CELL;
        }

        private void FPZDYGrid_Load(object sender, EventArgs e)
        {
            // No item is selected after loading, so the property grid stays empty until the user
            // picks a column.
            foreach (ZDYGridCellProperty item in zydGridCellPropertyList)
            {
                this.lstItem.Items.Add(item);
            }
        }

        private void lstItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            // There is no selection after the list box is cleared in Delete, and in that case the
            // handler leaves the grid as it is.
            if (lstItem.SelectedIndex == -1)
                return;
            pgGridItem.SelectedObject = lstItem.SelectedItem;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Caps the template at five custom columns, ZDYCOL_1 to ZDYCOL_5.
            if (zydGridCellPropertyList.Count == 5)
            {
                MessageBox.Show("最多只能添加5个自定义列", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // The new ID follows the current count, so with 3 columns the new one is ZDYCOL_4.
                // This relies on Delete keeping the IDs contiguous.
                ZDYGridCellProperty zydGridCellProperty = new ZDYGridCellProperty("ZDYCOL_" + (zydGridCellPropertyList.Count + 1).ToString());
                // The item is added to the list box and to the list together, so both keep the
                // same order.
                this.lstItem.Items.Add(zydGridCellProperty);
                zydGridCellPropertyList.Add(zydGridCellProperty);

                //添加公式
                fpmbDE4CELL.RowFilter = "DE_DM = '" + zydGridCellProperty.CellID + "'";
                // A formula is registered only if the template view has a DE_DM row for this ID.
                // The view's RowFilter stays set to this ID afterwards.
                if (fpmbDE4CELL.Count > 0)
                {
                    ItemFormula itemFormula = new ItemFormula();
                    itemFormula.ItemType = ItemFormula.Type.Grid;                    
                    itemFormula.Code = zydGridCellProperty.CellID;
                    itemFormula.Name = fpmbDE4CELL[0]["DE_MC"].ToString();
                    this.itemFormulae.Add(itemFormula);
                }
                // Selecting the new item raises SelectedIndexChanged, which loads it into the
                // property grid for editing.
                this.lstItem.SelectedItem = zydGridCellProperty;
                changed = true;
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (lstItem.SelectedIndex == -1)
                return;
            // The remaining columns are renumbered from 1. For example, deleting ZDYCOL_2 out of
            // three turns ZDYCOL_3 into ZDYCOL_2.
            zydGridCellPropertyList.Remove((ZDYGridCellProperty)lstItem.SelectedItem);

            for (int i = 0; i < zydGridCellPropertyList.Count; i++)
            {
                // The objects are shared with the caller, so the new IDs show up in the caller's
                // list without copying.
                zydGridCellPropertyList[i].CellID = "ZDYCOL_" + (i + 1).ToString();
            }
            // All ZDYCOL_ grid formulae are dropped and rebuilt from the new IDs, so no formula
            // keeps pointing at an old number.
            this.itemFormulae.RemoveAll(tif =>
                {
                    return tif.Code.StartsWith("ZDYCOL_") && tif.ItemType == ItemFormula.Type.Grid;
                });

            // The list is cleared and filled again so it shows the renumbered IDs; afterwards
            // nothing is selected.
            lstItem.Items.Clear();
            foreach (ZDYGridCellProperty item in zydGridCellPropertyList)
            {
                lstItem.Items.Add(item);
                //添加公式
                fpmbDE4CELL.RowFilter = "DE_DM = '" + item.CellID + "'";
                // A column whose new ID has no DE_DM row gets no formula. For example, a
                // renumbered ZDYCOL_2 loses its formula if the view has no ZDYCOL_2 row.
                if (fpmbDE4CELL.Count > 0)
                {
                    ItemFormula itemFormula = new ItemFormula();
                    itemFormula.ItemType = ItemFormula.Type.Grid;
                    itemFormula.Code = item.CellID;
                    itemFormula.Name = fpmbDE4CELL[0]["DE_MC"].ToString();
                    this.itemFormulae.Add(itemFormula);
                }
            }
            changed = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Every way of closing the dialog returns OK, so callers must read Changed to learn
            // whether anything was edited.
            DialogResult = DialogResult.OK;
        }

        private void FPZDYGrid_FormClosed(object sender, FormClosedEventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void pgGridItem_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Every committed property edit counts as a change, even when the new value equals the
            // old one.
            changed = true;
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lstItem = new System.Windows.Forms.ListBox();
            this.pgGridItem = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pgGridItem)).BeginInit();
            this.SuspendLayout();
            // 
            // lstItem
            // 
            this.lstItem.DisplayMember = "CellID";
            this.lstItem.FormattingEnabled = true;
            this.lstItem.ItemHeight = 12;
            this.lstItem.Location = new System.Drawing.Point(0, 1);
            this.lstItem.Name = "lstItem";
            this.lstItem.Size = new System.Drawing.Size(161, 208);
            this.lstItem.TabIndex = 0;
            this.lstItem.ValueMember = "CellID";
            this.lstItem.SelectedIndexChanged += new System.EventHandler(this.lstItem_SelectedIndexChanged);
            // 
            // pgGridItem
            // 
            this.pgGridItem.Location = new System.Drawing.Point(167, 1);
            this.pgGridItem.Name = "pgGridItem";
            this.pgGridItem.OptionsView.ShowRootCategories = false;
            this.pgGridItem.RecordWidth = 150;
            this.pgGridItem.RowHeaderWidth = 50;
            this.pgGridItem.Size = new System.Drawing.Size(250, 208);
            this.pgGridItem.TabIndex = 1;
            this.pgGridItem.CellValueChanged += new DevExpress.XtraVerticalGrid.Events.CellValueChangedEventHandler(this.pgGridItem_CellValueChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(5, 215);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(64, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "添加";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(83, 215);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(64, 23);
            this.btnDel.TabIndex = 3;
            this.btnDel.Text = "删除";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(332, 215);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "关闭(&Q)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FPZDYGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(418, 251);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.pgGridItem);
            this.Controls.Add(this.lstItem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FPZDYGrid";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自定义表格";
            this.Load += new System.EventHandler(this.FPZDYGrid_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FPZDYGrid_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pgGridItem)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public bool Changed
        {
            get { return changed; }
        }

        /// <summary>
        /// Returns the same list passed to the constructor, already holding every edit.
        /// </summary>
        public List<ZDYGridCellProperty> ZydGridCellPropertyList
        {
            get { return zydGridCellPropertyList; }
        }

    }



}

namespace PeldaLin.IEDP.EventView
{
    partial class ColumnSetDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.btnUp = new DevExpress.XtraBars.Bar();
            this.btnselAll = new DevExpress.XtraBars.BarButtonItem();
            this.btnUnSelAll = new DevExpress.XtraBars.BarButtonItem();
            this.btnreversSel = new DevExpress.XtraBars.BarButtonItem();
            this.btnMoveUp = new DevExpress.XtraBars.BarButtonItem();
            this.btnMoveDown = new DevExpress.XtraBars.BarButtonItem();
            this.btnRest = new DevExpress.XtraBars.BarButtonItem();
            this.btnApply = new DevExpress.XtraBars.BarButtonItem();
            this.btnOk = new DevExpress.XtraBars.BarButtonItem();
            this.btnCanel = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.listColumns = new DevExpress.XtraEditors.CheckedListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listColumns)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.btnUp});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnselAll,
            this.btnreversSel,
            this.btnMoveUp,
            this.btnMoveDown,
            this.btnApply,
            this.btnRest,
            this.btnOk,
            this.btnUnSelAll,
            this.btnCanel});
            this.barManager1.MaxItemId = 10;
            // 
            // btnUp
            // 
            this.btnUp.BarName = "Custom 1";
            this.btnUp.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.btnUp.DockCol = 0;
            this.btnUp.DockRow = 0;
            this.btnUp.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.btnUp.FloatLocation = new System.Drawing.Point(205, 185);
            this.btnUp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnselAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnUnSelAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnreversSel),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnMoveUp),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnMoveDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRest),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnApply),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOk),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCanel)});
            this.btnUp.OptionsBar.AllowQuickCustomization = false;
            this.btnUp.OptionsBar.DisableCustomization = true;
            this.btnUp.OptionsBar.UseWholeRow = true;
            this.btnUp.Text = "Custom 1";
            // 
            // btnselAll
            // 
            this.btnselAll.Caption = "全选";
            this.btnselAll.Id = 0;
            this.btnselAll.Name = "btnselAll";
            this.btnselAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnselAll_ItemClick);
            // 
            // btnUnSelAll
            // 
            this.btnUnSelAll.Caption = "全不选";
            this.btnUnSelAll.Id = 8;
            this.btnUnSelAll.Name = "btnUnSelAll";
            this.btnUnSelAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnUnSelAll_ItemClick);
            // 
            // btnreversSel
            // 
            this.btnreversSel.Caption = "反选";
            this.btnreversSel.Id = 1;
            this.btnreversSel.Name = "btnreversSel";
            this.btnreversSel.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnreversSel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnreversSel_ItemClick);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Caption = "上移";
            this.btnMoveUp.Id = 2;
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnMoveUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnMoveUp_ItemClick);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Caption = "下移";
            this.btnMoveDown.Id = 3;
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnMoveDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnMoveDown_ItemClick);
            // 
            // btnRest
            // 
            this.btnRest.Caption = "重置";
            this.btnRest.Id = 5;
            this.btnRest.Name = "btnRest";
            this.btnRest.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnRest.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnRest_ItemClick);
            // 
            // btnApply
            // 
            this.btnApply.Caption = "应用";
            this.btnApply.Id = 4;
            this.btnApply.Name = "btnApply";
            this.btnApply.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnApply.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnApply_ItemClick_1);
            // 
            // btnOk
            // 
            this.btnOk.Caption = "确定";
            this.btnOk.Id = 6;
            this.btnOk.Name = "btnOk";
            this.btnOk.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnOk_ItemClick);
            // 
            // btnCanel
            // 
            this.btnCanel.Caption = "取消";
            this.btnCanel.Id = 9;
            this.btnCanel.Name = "btnCanel";
            this.btnCanel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnCanel_ItemClick);
            // 
            // listColumns
            // 
            this.listColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listColumns.ItemHeight = 17;
            this.listColumns.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("事件编号"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("操作用户"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("事件类型"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("事件描述"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("事件时间")});
            this.listColumns.Location = new System.Drawing.Point(0, 24);
            this.listColumns.Name = "listColumns";
            this.listColumns.Size = new System.Drawing.Size(400, 336);
            this.listColumns.TabIndex = 15;
            // 
            // ColumnSetDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 360);
            this.Controls.Add(this.listColumns);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColumnSetDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "添加/删除列";
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listColumns)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar btnUp;
        private DevExpress.XtraBars.BarButtonItem btnselAll;
        private DevExpress.XtraBars.BarButtonItem btnreversSel;
        private DevExpress.XtraBars.BarButtonItem btnMoveUp;
        private DevExpress.XtraBars.BarButtonItem btnMoveDown;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnApply;
        private DevExpress.XtraEditors.CheckedListBoxControl listColumns;
        private DevExpress.XtraBars.BarButtonItem btnRest;
        private DevExpress.XtraBars.BarButtonItem btnOk;
        private DevExpress.XtraBars.BarButtonItem btnUnSelAll;
        private DevExpress.XtraBars.BarButtonItem btnCanel;
    }
}

using DevExpress.XtraGrid.Views.Grid;

namespace PeldaLin.IEDP.FPManagement
{
    // 成功向表格中添加了一行时引发的事件
    public delegate void RowAddedEventHandler(object sender, RowAddedEventArgs args);
}

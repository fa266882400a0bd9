/*
 * Moves data between DevExpress grids and Excel workbooks through Excel COM automation. For
 * export, GridViewData snapshots the grid's visible columns into a string table: a caption row,
 * one row per grid row and an optional totals row. FillDataToExcelFile then writes that table into
 * the first worksheet from A1 and saves it. For import, ConvertExcelToDataSet reads the used range
 * of the first worksheet. TransDataToDataTable turns it into a DataTable, using the first row as
 * column names, then drops unnamed columns and blank rows. Both Excel paths close the workbook,
 * release COM objects and quit Excel in finally.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System.Reflection;
using System.Runtime.InteropServices;
using Marshal = Excel.Marshal;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 导出excel
    /// </summary>
    public class ExportExcel
    {

        #region 导出Excel文件全部数据
        /// <summary>
        /// 导出Excel文件全部数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="gridView">gridView</param>
        public void FillDataToExcelFile(string fileName, GridView gridView)
        {
            object[,] data = null;

            // Null filters take every visible column and all rows. The grid's DataSource must be a
            // DataView, because GridViewData casts it to one.
            GridViewData gridViewData = new GridViewData(gridView, null, null);

            data = gridViewData.Data;

            this.FillDataToExcelFile(fileName, data);
        }

        /// <summary>
        /// 导出Excel文件全部数据,只导出表头
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="gridView">gridView</param>
        public void FillDataToExcelFileEmpty(string fileName, GridView gridView)
        {
            object[,] data = null;

            GridViewData gridViewData = new GridViewData(gridView, null, null);

            data = gridViewData.Data;

            // GetUpperBound(1) + 1 is the column count. Only row 0, the captions, is copied, so
            // the file gets a header and no data.
            int length = data.GetUpperBound(1) + 1;

            object[,] dataHead = new object[1, length];

            for (int i = 0; i < length; i++)
            {
                dataHead[0, i] = data[0, i];
            }

            this.FillDataToExcelFile(fileName, dataHead);
        }
        /// <summary>
        /// 导出Excel文件全部数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="data">要导出的数据</param>
        public void FillDataToExcelFile(string fileName, object[,] data)
        {
            object missing = null;

            Excel.Application excelApp = null;
            Excel.Workbooks excelWorkbooks = null;
            Excel._Workbook excelWorkbook = null;
            Excel.Sheets excelSheets = null;
            Excel._Worksheet excelWorksheet = null;
            Excel.Range excelRange = null;

            try
            {
                // Missing.Value fills the optional COM parameters that are left at Excel's
                // defaults.
                missing = System.Reflection.Missing.Value;

                //启动Excel
                excelApp = new Excel.ApplicationClass();
                // Suppresses Excel dialogs, so the save below does not stop to ask about
                // overwriting an existing file.
                excelApp.DisplayAlerts = false;

                excelWorkbooks = excelApp.Workbooks;
                // xlWBATWorksheet creates a workbook with a single worksheet, which get_Item(1)
                // then takes.
                excelWorkbook = excelWorkbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
                excelSheets = excelWorkbook.Worksheets;
                excelWorksheet = (Excel._Worksheet)excelSheets.get_Item(1);
                excelRange = excelWorksheet.get_Range("A1", missing);

                // Resizes A1 to the array's shape, so one Value2 assignment fills every cell. For
                // example, a 3 by 4 array gives A1:D3.
                excelRange = excelRange.get_Resize(
                          data.GetLength(0),
                          data.GetLength(1));
                //设置Excel总体显示风格
                excelWorksheet.Columns.ColumnWidth = 13;
                excelWorksheet.Rows.RowHeight = 15;
                excelRange.Font.Size = 10;
                //赋值
                excelRange.Value2 = data;
                //保存
                excelWorkbook._SaveAs(
                    fileName,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    Excel.XlSaveAsAccessMode.xlNoChange,
                    missing,
                    missing,
                    missing,
                    missing);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are not
                // carried into the new exception.
                throw new Exception(ex.Message);
            }
            finally
            {
                //关闭Workbook
                if (excelWorkbook != null)
                    excelWorkbook.Close(false, missing, missing);
                //退出excel程序
                if (excelWorkbooks != null)
                    excelWorkbooks.Close();

                //释放对象
                Marshal.ReleaseComObject(excelRange);
                // The workbook was closed with SaveChanges false because SaveAs had already
                // written the file. The COM wrappers are then released from innermost to outermost
                // before Excel quits.
                Marshal.ReleaseComObject(excelWorksheet);
                Marshal.ReleaseComObject(excelSheets);
                Marshal.ReleaseComObject(excelWorkbook);
                Marshal.ReleaseComObject(excelWorkbooks);

                excelRange = null;
                excelWorksheet = null;
                excelSheets = null;
                excelWorkbook = null;
                excelWorkbooks = null;

                if (excelApp != null)
                {
                    excelApp.Quit();
                }
                Marshal.ReleaseComObject(excelApp);
                excelApp = null;
                // Forces a collection so runtime callable wrappers that are no longer referenced
                // are finalized and drop their Excel references.
                GC.Collect();
            }
        }
        #endregion

        #region 从Excel文件获得数据
        /// <summary>
        /// Returns a DataSet with one table built from the first worksheet. Returns null when
        /// opening or reading fails or the conversion gives no table. If TransDataToDataTable
        /// throws, the DataSet is returned with no tables.
        /// </summary>
        public DataSet ConvertExcelToDataSet(string fileName)
        {
            object missing = Missing.Value;

            Excel.Application excelApp = null;
            Excel.Workbooks excelWorkbooks = null;
            Excel._Workbook excelWorkbook = null;
            Excel.Sheets excelSheets = null;
            Excel._Worksheet sheet = null;

            DataSet ds = new DataSet();

            try
            {
                //启动Excel
                excelApp = new Excel.ApplicationClass();

                excelWorkbooks = excelApp.Workbooks;
                excelWorkbook = excelWorkbooks.Open(
                    fileName,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing,
                    missing);

                excelSheets = excelWorkbook.Worksheets;


                string s = null;
                object[,] tmp = null;

                // Processes pending window messages before the sheet is read.
                Application.DoEvents();

                // Worksheets are indexed from 1, so this is the first sheet; other sheets are
                // ignored.
                sheet = (Excel._Worksheet)excelSheets[1];

                s += "," + sheet.Name;

                // Value2 of a multi-cell range is a 1-based object[,]. A used range of a single
                // cell gives a scalar, so this cast throws and the outer catch returns null.
                tmp = (object[,])sheet.UsedRange.Value2;

                try
                {
                    DataTable dt = this.TransDataToDataTable(tmp, sheet.Name);

                    if (dt == null)
                    {
                        return null;
                    }

                    ds.Tables.Add(dt);

                }
                catch (Exception ex)
                {
                    // On a conversion failure the workbook is closed, released and set to null
                    // here, so the finally block does not close it a second time.
                    excelWorkbook.Close(false, missing, missing);
                    Marshal.ReleaseComObject(excelWorkbook);
                    excelWorkbook = null;
                }


            }
            catch (Exception ex)
            {
                // Any other failure is reported as null instead of thrown, and the finally block
                // still runs.
                return null;
            }
            finally
            {
                //关闭Workbook
                if (excelWorkbook != null)
                {
                    excelWorkbook.Close(false, missing, missing);
                    Marshal.ReleaseComObject(excelWorkbook);
                }

                //退出excel程序
                if (excelWorkbooks != null)
                {
                    excelWorkbooks.Close();
                    Marshal.ReleaseComObject(excelWorkbooks);
                }

                if (sheet != null)
                    Marshal.ReleaseComObject(sheet);
                if (excelSheets != null)
                    Marshal.ReleaseComObject(excelSheets);

                sheet = null;
                excelSheets = null;
                excelWorkbook = null;
                excelWorkbooks = null;

                // Quit ends the Excel instance only after the workbook, sheet and collection
                // wrappers above are released.
                if (excelApp != null)
                {
                    excelApp.Quit();
                }
                Marshal.ReleaseComObject(excelApp);
                excelApp = null;
                GC.Collect();
            }

            return ds;
        }


        /// <summary>
        /// Copies the 1-based Excel array into a DataTable whose columns start as Column1..ColumnN,
        /// then renames columns, drops columns and drops rows. The order matters: columns must take
        /// their names from the header row before RemoveNullColumn looks for names that are still
        /// default. Example: a header row "Code", "", "Qty" gives columns Code, Column2, Qty, and
        /// Column2 is then removed.
        /// </summary>
        private DataTable TransDataToDataTable(object[,] data, string tableName)
        {
            string tbname = tableName;
            int rowCount = data.GetLength(0);
            int colCount = data.GetLength(1);

            object[,] obj = new object[rowCount, colCount];
            DataTable dt = new DataTable(tableName);

            for (int j = 0; j < colCount; j++)
            {
                dt.Columns.Add();
            }

            // i and j start at 1 because the Excel array is 1-based, and row[j - 1] maps to the
            // table's 0-based columns. Null and empty cells become string.Empty, so later blank
            // checks never meet null.
            for (int i = 1; i <= rowCount; i++)
            {
                object[] row = new object[colCount];
                for (int j = 1; j <= colCount; j++)
                {

                    if (data[i, j] == null || data[i, j].ToString() == string.Empty)
                    {
                        row[j - 1] = string.Empty;
                    }
                    else
                    {
                        row[j - 1] = data[i, j];
                    }

                }
                DataRow objRow = dt.NewRow();
                objRow.ItemArray = row;
                dt.Rows.Add(objRow);
            }

            //将首行设置为表头
            SetFirstRowToHead(dt);
            //删除空列
            RemoveNullColumn(dt);
            //删除空行
            RemoveNullRows(dt);
            return dt;
        }
        /// <summary>
        /// 去除空列(值全部为DBNull的列)
        /// </summary>
        /// <param name="dt"></param>
        private void RemoveNullColumn(DataTable dt)
        {
            // Walks a clone's columns so removing from dt does not shift the indexes being walked.
            // A column is dropped when its name still starts with "Column", meaning its header
            // cell was blank. A header whose own text starts with "Column" is dropped too.
            DataTable tempTable = dt.Clone();

            for (int i = 0; i < tempTable.Columns.Count; i++)
            {
                if (tempTable.Columns[i].ColumnName.StartsWith("Column"))
                {
                    dt.Columns.Remove(tempTable.Columns[i].ColumnName.ToString());
                }
            }
        }


        /// <summary>
        /// 删除空行
        /// </summary>
        /// <param name="dt"></param>
        private void RemoveNullRows(DataTable dt)
        {
            DataTable tempTable = dt.Clone();

            // j advances only when a row is kept, because removing a row moves the next one into
            // index j. allNull becomes true as soon as any cell is non-empty, so a row is removed
            // only when every cell is empty. For cells "", "", "5" the flag ends true and the row
            // stays.
            for (int j = 0; j < dt.Rows.Count; )
            {
                DataRow dr = dt.Rows[j];
                bool allNull = false;//空行删除标志
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    if (dr[i] != null && dr[i].ToString() != "")
                        allNull = true;
                    else
                        //如果该行中有一个不为空,则不进行处理
                        continue;
                }
                if (!allNull)//删除符合条件的行
                    dt.Rows.Remove(dr);
                else
                    j++;
            }
        }


        /// <summary>
        /// 将首行设置为表头
        /// </summary>
        /// <param name="dt"></param>
        private void SetFirstRowToHead(DataTable dt)
        {
            // Needs at least one row, since an empty table makes Rows[0] throw. Header text is
            // trimmed, and blank header cells keep the default name. Two identical header texts
            // make the rename throw DuplicateNameException, which ConvertExcelToDataSet's inner
            // catch catches.
            DataRow dr = dt.Rows[0];
            foreach (DataColumn dc in dt.Columns)
            {
                if (dr[dc.ColumnName] != null && dr[dc.ColumnName].ToString().Trim() != "")
                {
                    dc.ColumnName = dr[dc.ColumnName].ToString().Trim();
                }
            }
            //删除首行
            dt.Rows.RemoveAt(0);
        }
        #endregion

        /// <summary>
        /// gridView数据
        /// </summary>
        public class GridViewData
        {
            /// <summary>
            /// SummaryFlag
            /// </summary>
            private bool summaryFlag = false;
            /// <summary>
            /// GridViewData
            /// </summary>
            private string[,] data = null;

            /// <summary>
            /// Maps each exported column's VisibleIndex to its GridColumn snapshot. keys holds the
            /// same indexes sorted, so columns come out left to right.
            /// </summary>
            private Hashtable DataHT = new Hashtable();
            /// <summary>
            /// keys
            /// </summary>
            private int[] keys = null;
            /// <summary>
            /// rowFilter
            /// </summary>
            private string rowFilter = null;
            /// <summary>
            /// colFilter
            /// </summary>
            private string[] colFilter = null;
            /// <summary>
            /// gridView
            /// </summary>
            private GridView gridView = null;

            /// <summary>
            /// 构造函数，初始化数据
            /// </summary>
            /// <param name="gridView">gridView</param>
            /// <param name="rowFilter">过滤行</param>
            /// <param name="colFilter">过滤列</param>
            public GridViewData(GridView gridView, string rowFilter, string[] colFilter)
            {
                // The steps must run in this order. GetXGDataToHT fills DataHT and keys, and
                // GetDataHTToData reads them to size and fill data. AddSum writes into the last
                // row, which exists only when summaryFlag made room for it.
                this.rowFilter = rowFilter;
                this.colFilter = colFilter;
                this.gridView = gridView;
                GetXGDataToHT();
                GetDataHTToData();

                if (summaryFlag)
                {
                    AddSum();
                }
            }

            /// <summary>
            /// 获得所有KEY值,进行排序
            /// </summary>
            private void GetKeys()
            {
                // Hashtable keys come back in no defined order; sorting the VisibleIndex values
                // gives the on-screen column order.
                System.Collections.IEnumerator key = DataHT.Keys.GetEnumerator();
                keys = new int[DataHT.Count];
                int i = 0;
                while (key.MoveNext())
                {
                    keys[i++] = Convert.ToInt32(key.Current);
                }
                Array.Sort(keys);
            }
            /// <summary>
            /// 增加合计
            /// </summary>
            private void AddSum()
            {
                // Puts the total label in the first cell of the totals row, replacing the summary
                // value of the first column there.
                data[data.GetLength(0) - 1, 0] = "合计";
            }

            /// <summary>
            /// 获得gridView列
            /// </summary>
            private void GetXGDataToHT()
            {
                // The row filter is applied to the DataView only while the columns are read, then
                // the old filter is restored.
                string OldRowFilter = ((DataView)gridView.DataSource).RowFilter;
                if (null != rowFilter)
                {
                    ((DataView)gridView.DataSource).RowFilter = rowFilter;
                }
                if (null == colFilter)
                {
                    foreach (DevExpress.XtraGrid.Columns.GridColumn gridColumn in this.gridView.Columns)
                    {
                        if (gridColumn.Visible)
                        {
                            AddColumn(gridColumn);
                        }
                    }
                }
                else
                {
                    // colFilter names must appear in the same order as the grid's column
                    // collection, since each visible column is compared only with the next
                    // unmatched name. Example: filter {a, c} over columns a, b, c matches a, skips
                    // b, matches c and stops; filter {c, a} matches only c.
                    int colCount = 0;
                    foreach (DevExpress.XtraGrid.Columns.GridColumn gridColumn in this.gridView.Columns)
                    {
                        if (gridColumn.Visible && gridColumn.Name == colFilter[colCount])
                        {
                            AddColumn(gridColumn);
                            if (++colCount >= colFilter.Length)
                            {
                                break;
                            }
                        }
                    }
                }
                if (null != rowFilter)
                {
                    ((DataView)gridView.DataSource).RowFilter = OldRowFilter;
                }
                GetKeys();
            }
            /// <summary>
            /// 增加一列
            /// </summary>
            /// <param name="column">gridView</param>
            private void AddColumn(DevExpress.XtraGrid.Columns.GridColumn column)
            {
                GridColumn gridColumn = new GridColumn();
                gridColumn.captionName = column.Caption;
                gridColumn.columnName = column.Name;
                gridColumn.summaryType = column.SummaryItem.SummaryType;
                gridColumn.fieldName = column.FieldName;
                // Only a Sum summary with a non-null value gives a totals cell and sets
                // summaryFlag. A Sum with a null value leaves summaryValue null, and other summary
                // types use an empty string.
                if (gridColumn.summaryType == SummaryItemType.Sum)
                {
                    if (null != column.SummaryItem.SummaryValue)
                    {
                        gridColumn.summaryValue = column.SummaryItem.SummaryValue.ToString();
                        summaryFlag = true;
                    }
                }
                else
                {
                    gridColumn.summaryValue = "";
                }

                // Reads view rows 0..RowCount-1 in the view's current order, and each row must be
                // a DataRowView.
                for (int i = 0; i < this.gridView.RowCount; i++)
                {
                    DataRowView dt = (DataRowView)gridView.GetRow(i);
                    string value = dt[gridColumn.fieldName].ToString();
                    string displayValue = null;
                    //判断，判断是否是绑定combo数据
                    RepositoryItemImageComboBox ritem = gridView.Columns[gridColumn.fieldName].ColumnEdit as RepositoryItemImageComboBox;
                    // In an image combo column, an all-digit value is replaced by the description
                    // of the item whose value prints the same. An empty value counts as all
                    // digits, finds no item and leaves displayValue null, which GetDataHTToData
                    // writes as an empty string. A non-digit value, or a lookup that throws, keeps
                    // the raw value.
                    if (null != ritem)
                    {
                        bool blIsNum = true;//判断是否为数字
                        for (int j = 0; j < value.Length; j++)
                        {
                            if (!Char.IsNumber(value, j))
                                blIsNum = false;
                        }
                        if (blIsNum)
                        {
                            try
                            {
                                foreach (ImageComboBoxItem item in ritem.Items)
                                {
                                    if (value.Equals(item.Value.ToString()))
                                    {
                                        displayValue = ((ComboBoxItemCollection)ritem.Items).GetItemDescription(item);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                displayValue = value;
                            }
                        }
                        else
                        { displayValue = value; }
                    }
                    else
                    {
                        displayValue = value;
                        //转换日期数据的时分秒
                        if ((displayValue.IndexOf("-") != -1 || displayValue.IndexOf("/") != -1) && displayValue.IndexOf(" 0:00:00") != -1)
                        {
                            // Drops the last 8 characters, the length of " 0:00:00", so it relies
                            // on that text ending the value.
                            displayValue = displayValue.Substring(0, displayValue.Length - 8);
                        }
                    }
                    gridColumn.columnData.Add(displayValue);
                }
                // Keyed by VisibleIndex, the value GetKeys sorts on.
                DataHT.Add(column.VisibleIndex, gridColumn);
            }

            /// <summary>
            /// 获取gridView数据
            /// </summary>
            private void GetDataHTToData()
            {
                // The row count comes from the first sorted column: one caption row, the data
                // rows, and a totals row when summaryFlag is set. For example, 5 grid rows with a
                // sum give 7 rows, with totals in row 6. At least one column must have been added,
                // otherwise keys[0] throws.
                int colCount = DataHT.Count;
                int rowCount = 0;
                if (summaryFlag)
                {
                    rowCount
                        = ((GridColumn)DataHT[keys[0]]).columnData.Count + 2;
                }
                else
                {
                    rowCount
                        = ((GridColumn)DataHT[keys[0]]).columnData.Count + 1;
                }


                data = new string[rowCount, colCount];

                for (int i = 0; i < colCount; i++)
                {
                    GridColumn gridCulumn = (GridColumn)DataHT[keys[i]];
                    data[0, i] = gridCulumn.captionName;
                    for (int j = 0; j < gridCulumn.columnData.Count; j++)
                    {
                        // Null cells become empty strings. Text equal to True or False in any case
                        // becomes 是 or 否, and anything else is copied as text.
                        if (gridCulumn.columnData[j] == null)
                        {
                            data[j + 1, i] = "";
                        }
                        else
                        {
                            //将导出excel内容为True和False的转换为是和否
                            if (gridCulumn.columnData[j].ToString().ToUpper().Equals("TRUE"))
                            {
                                data[j + 1, i] = "是";
                            }
                            else if (gridCulumn.columnData[j].ToString().ToUpper().Equals("FALSE"))
                            {
                                data[j + 1, i] = "否";
                            }
                            else
                            {
                                data[j + 1, i] = gridCulumn.columnData[j].ToString();
                            }
                        }
                    }
                    if (summaryFlag)
                    {
                        // Every column writes its summaryValue into the totals row, which is empty
                        // for non-sum columns.
                        data[rowCount - 1, i] = gridCulumn.summaryValue;
                    }
                }
            }
            /// <summary>
            /// 对外部提供数据
            /// </summary>
            public string[,] Data
            {
                get
                {
                    return data;
                }
            }
            /// <summary>
            /// GridColumn
            /// </summary>
            private class GridColumn
            {
                /// <summary>
                /// captionName
                /// </summary>
                public string captionName;
                /// <summary>
                /// fieldName
                /// </summary>
                public string fieldName;
                /// <summary>
                /// columnName
                /// </summary>
                public string columnName;
                /// <summary>
                /// columnData
                /// </summary>
                public ArrayList columnData;
                /// <summary>
                /// summaryType
                /// </summary>
                public SummaryItemType summaryType;
                /// <summary>
                /// summaryValue
                /// </summary>
                public string summaryValue;
                /// <summary>
                /// 构造函数，初始化列数据
                /// </summary>
                public GridColumn()
                {
                    // columnData starts empty, and AddColumn adds one display string or null per
                    // grid row.
                    captionName = null;
                    fieldName = null;
                    columnName = null;
                    columnData = new ArrayList();
                    summaryType = SummaryItemType.None;
                    summaryValue = null;
                }
            }

        }
    }
}

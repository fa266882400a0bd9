// Stand-in for the Excel automation objects (namespace Excel) that ExportExcel drives through COM,
// written from its calls: a workbook of sheets held as cells in memory, opened from and saved to
// .xls/.xlsx files through NPOI. Value2 takes and gives arrays as Excel does (read arrays are 1-based).
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Excel
{
    public enum XlWBATemplate
    {
        xlWBATWorksheet = -4167
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        private readonly Workbooks workbooks = new Workbooks();

        /// <summary>
        /// Stored only. _SaveAs overwrites an existing file without asking either way, whereas
        /// Excel with DisplayAlerts on asks before replacing it.
        /// </summary>
        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks { get { return workbooks; } }

        public void Quit()
        {
            workbooks.Close();
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbooks
    {
        private readonly List<_Workbook> open = new List<_Workbook>();

        public _Workbook Add(object template)
        {
            _Workbook book = new _Workbook(this);
            book.Worksheets.Add("Sheet1");
            open.Add(book);
            return book;
        }

        public _Workbook Open(string filename, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable,
            object notify, object converter, object addToMru, object local, object corruptLoad)
        {
            _Workbook book = new _Workbook(this);
            IWorkbook file;
            using (FileStream stream = File.OpenRead(filename))
            {
                file = WorkbookFactory.Create(stream);
            }
            for (int s = 0; s < file.NumberOfSheets; s++)
            {
                ISheet sheet = file.GetSheetAt(s);
                _Worksheet target = book.Worksheets.Add(sheet.SheetName);
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    foreach (ICell cell in row.Cells)
                    {
                        // Only numbers, text and booleans are kept, with formulas kept as their
                        // cached results. Error cells and all formatting are dropped, though Excel
                        // keeps them.
                        object value = CellValue(cell, cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType);
                        if (value != null) target.SetCell(r + 1, cell.ColumnIndex + 1, value);
                    }
                }
            }
            open.Add(book);
            return book;
        }

        private static object CellValue(ICell cell, CellType type)
        {
            switch (type)
            {
                case CellType.Numeric: return cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue == string.Empty ? null : cell.StringCellValue;
                case CellType.Boolean: return cell.BooleanCellValue;
                default: return null;
            }
        }

        internal void Remove(_Workbook book)
        {
            open.Remove(book);
        }

        public void Close()
        {
            foreach (_Workbook book in open.ToArray())
            {
                book.Close(false, null, null);
            }
        }
    }

    public class _Workbook
    {
        private readonly Workbooks owner;
        private readonly Sheets sheets = new Sheets();

        internal _Workbook(Workbooks owner)
        {
            this.owner = owner;
        }

        public Sheets Worksheets { get { return sheets; } }

        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
            // Nothing is saved, whatever saveChanges says, whereas Excel saves the workbook first
            // when it is true.
            owner.Remove(this);
        }

        public void _SaveAs(object filename, object fileFormat, object password, object writeResPassword,
            object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution,
            object addToMru, object textCodepage, object textVisualLayout)
        {
            string path = filename.ToString();
            // The file format follows the extension: .xls, or else .xlsx. The fileFormat argument
            // is ignored, whereas Excel writes the format that fileFormat names.
            IWorkbook file = ".xls".Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase)
                ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            for (int s = 1; s <= sheets.Count; s++)
            {
                ((_Worksheet)sheets[s]).WriteTo(file);
            }
            using (FileStream stream = File.Create(path))
            {
                file.Write(stream);
            }
        }
    }

    public class Sheets
    {
        private readonly List<_Worksheet> list = new List<_Worksheet>();

        internal _Worksheet Add(string name)
        {
            _Worksheet sheet = new _Worksheet(name);
            list.Add(sheet);
            return sheet;
        }

        internal int Count { get { return list.Count; } }

        /// <summary>The sheet at a 1-based position.</summary>
        public object get_Item(object index)
        {
            // Only a number works as the index here. Excel also takes a sheet name, which throws
            // FormatException in this stub.
            return list[Convert.ToInt32(index) - 1];
        }

        [System.Runtime.CompilerServices.IndexerName("Sheet")]
        public object this[object index]
        {
            get { return get_Item(index); }
        }
    }

    public class _Worksheet
    {
        private readonly SortedDictionary<long, object> cells = new SortedDictionary<long, object>();
        private readonly Dictionary<long, double> fontSizes = new Dictionary<long, double>();
        private object columnWidth;
        private object rowHeight;

        internal _Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public Range Columns { get { return new Range(this, 1, 1, 0, 0); } }

        public Range Rows { get { return new Range(this, 1, 1, 0, 0); } }

        /// <summary>From A1 to the last row and column that hold a value.</summary>
        public Range UsedRange
        {
            get
            {
                // The range always starts at A1, whereas Excel's UsedRange starts at the first
                // used cell.
                int rows = 1, cols = 1;
                foreach (long key in cells.Keys)
                {
                    rows = Math.Max(rows, (int)(key >> 32));
                    cols = Math.Max(cols, (int)(key & 0xFFFFFFFF));
                }
                return new Range(this, 1, 1, rows, cols);
            }
        }

        /// <summary>A cell or area given in A1 notation ("A1" or "A1:C3").</summary>
        public Range get_Range(object cell1, object cell2)
        {
            string[] parts = cell1.ToString().Split(':');
            int row, col;
            ParseA1(parts[0], out row, out col);
            int lastRow = row, lastCol = col;
            if (parts.Length > 1) ParseA1(parts[1], out lastRow, out lastCol);
            else if (cell2 != null && !(cell2 is System.Reflection.Missing)) ParseA1(cell2.ToString(), out lastRow, out lastCol);
            return new Range(this, row, col, lastRow - row + 1, lastCol - col + 1);
        }

        private static void ParseA1(string a1, out int row, out int col)
        {
            col = 0;
            int i = 0;
            // Absolute references such as $A$1 and defined names fail to parse here, though Excel
            // accepts them.
            for (; i < a1.Length && char.IsLetter(a1[i]); i++)
            {
                col = col * 26 + (char.ToUpperInvariant(a1[i]) - 'A' + 1);
            }
            row = int.Parse(a1.Substring(i));
        }

        private static long Key(int row, int col)
        {
            return ((long)row << 32) | (uint)col;
        }

        internal object GetCell(int row, int col)
        {
            object value;
            return cells.TryGetValue(Key(row, col), out value) ? value : null;
        }

        internal void SetCell(int row, int col, object value)
        {
            if (value == null || (value is string && (string)value == string.Empty)) cells.Remove(Key(row, col));
            else cells[Key(row, col)] = value;
        }

        internal void SetFontSize(int row, int col, double size)
        {
            fontSizes[Key(row, col)] = size;
        }

        internal void SetColumnWidth(object width) { columnWidth = width; }

        internal void SetRowHeight(object height) { rowHeight = height; }

        internal void WriteTo(IWorkbook file)
        {
            ISheet sheet = file.CreateSheet(Name);
            if (columnWidth != null) sheet.DefaultColumnWidth = (int)Convert.ToDouble(columnWidth);
            if (rowHeight != null) sheet.DefaultRowHeightInPoints = (float)Convert.ToDouble(rowHeight);
            Dictionary<double, ICellStyle> styles = new Dictionary<double, ICellStyle>();
            foreach (KeyValuePair<long, object> pair in cells)
            {
                int r = (int)(pair.Key >> 32) - 1, c = (int)(pair.Key & 0xFFFFFFFF) - 1;
                IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                ICell cell = row.CreateCell(c);
                object value = pair.Value;
                if (value is bool) cell.SetCellValue((bool)value);
                else if (value is double || value is int || value is decimal || value is float || value is long) cell.SetCellValue(Convert.ToDouble(value));
                else if (value is DateTime) cell.SetCellValue(((DateTime)value).ToOADate());
                else cell.SetCellValue(value.ToString());
                double size;
                if (fontSizes.TryGetValue(pair.Key, out size))
                {
                    ICellStyle style;
                    if (!styles.TryGetValue(size, out style))
                    {
                        IFont font = file.CreateFont();
                        font.FontHeightInPoints = size;
                        style = file.CreateCellStyle();
                        style.SetFont(font);
                        styles[size] = style;
                    }
                    cell.CellStyle = style;
                }
            }
        }
    }

    public class Range
    {
        private readonly _Worksheet sheet;
        private readonly int row, col, rows, cols;

        internal Range(_Worksheet sheet, int row, int col, int rows, int cols)
        {
            this.sheet = sheet;
            this.row = row;
            this.col = col;
            this.rows = rows;
            this.cols = cols;
        }

        /// <summary>The range of the given size that starts at this range's first cell.</summary>
        public Range get_Resize(object rowSize, object columnSize)
        {
            return new Range(sheet, row, col, Convert.ToInt32(rowSize), Convert.ToInt32(columnSize));
        }

        public Font Font { get { return new Font(this); } }

        public object ColumnWidth
        {
            // Any range sets the default width of the whole sheet, even a single cell, whereas
            // Excel sets only the range's own columns.
            set { sheet.SetColumnWidth(value); }
        }

        public object RowHeight
        {
            set { sheet.SetRowHeight(value); }
        }

        internal void SetFontSize(double size)
        {
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    sheet.SetFontSize(row + r, col + c, size);
        }

        /// <summary>
        /// Gets the values as a 1-based [row, column] array; sets them from an array laid on the range
        /// from its first cell (cells outside the array are left), or one value into every cell.
        /// </summary>
        public object Value2
        {
            get
            {
                // A one-cell range also gives an array here, whereas Excel gives the bare value
                // for one cell.
                object[,] values = (object[,])Array.CreateInstance(typeof(object), new[] { rows, cols }, new[] { 1, 1 });
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < cols; c++)
                        values[r + 1, c + 1] = sheet.GetCell(row + r, col + c);
                return values;
            }
            set
            {
                Array array = value as Array;
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        if (array == null)
                        {
                            sheet.SetCell(row + r, col + c, value);
                        }
                        else if (array.Rank == 2 && r < array.GetLength(0) && c < array.GetLength(1))
                        {
                            sheet.SetCell(row + r, col + c, array.GetValue(array.GetLowerBound(0) + r, array.GetLowerBound(1) + c));
                        }
                    }
                }
            }
        }
    }

    public class Font
    {
        private readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public object Size
        {
            set { range.SetFontSize(Convert.ToDouble(value)); }
        }
    }

    /// <summary>
    /// Release of the automation objects. A COM object (or null) goes to the runtime's
    /// Marshal.ReleaseComObject; these managed objects hold nothing to release.
    /// </summary>
    public static class Marshal
    {
        public static int ReleaseComObject(object o)
        {
            if (o == null || System.Runtime.InteropServices.Marshal.IsComObject(o))
            {
                return System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
            }
            // A managed object gives 0 here, whereas the runtime's ReleaseComObject throws
            // ArgumentException for any object that is not a COM object.
            return 0;
        }
    }
}

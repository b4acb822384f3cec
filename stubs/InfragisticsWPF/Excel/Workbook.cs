// Stand-in for Infragistics Documents.Excel: not the product. A workbook held and written as a
// real .xlsx through ClosedXML; sheets, rows, columns, cells and print options map onto it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat
    {
        Excel2007,
        Excel2007MacroEnabled,
    }

    /// <summary>Options for reading a workbook (the project passes none).</summary>
    public class WorkbookLoadOptions
    {
    }

    /// <summary>Options for writing a workbook (the project passes none).</summary>
    public class WorkbookSaveOptions
    {
    }

    /// <summary>A workbook: its worksheets, saved to and loaded from .xlsx files.</summary>
    public class Workbook
    {
        internal readonly XLWorkbook Book;

        public Workbook() : this(new XLWorkbook())
        {
        }

        /// <summary>
        /// The format argument is ignored, so every workbook is written as a plain .xlsx through
        /// ClosedXML. Infragistics instead keeps the chosen format as the workbook's current format
        /// and writes the file in that format.
        /// </summary>
        public Workbook(WorkbookFormat format) : this()
        {
        }

        private Workbook(XLWorkbook book)
        {
            Book = book;
            Worksheets = new WorksheetCollection(this);
            Sheets = new SheetCollection(this);
        }

        public WorksheetCollection Worksheets { get; }
        public SheetCollection Sheets { get; }

        /// <summary>Reads an .xlsx file (the file is read whole and closed again).</summary>
        public static Workbook Load(string fileName)
        {
            var bytes = File.ReadAllBytes(fileName);
            return Load(new MemoryStream(bytes));
        }

        public static Workbook Load(Stream stream) => new Workbook(new XLWorkbook(stream));

        /// <summary>Reads an .xlsx file; the project passes no load options.</summary>
        public static Workbook Load(string fileName, WorkbookLoadOptions loadOptions) => Load(fileName);

        public void Save(string fileName)
        {
            EnsureSheet();
            Book.SaveAs(fileName);
        }

        /// <summary>Writes an .xlsx file; the project passes no save options.</summary>
        public void Save(string fileName, WorkbookSaveOptions saveOptions) => Save(fileName);

        public void Save(Stream stream)
        {
            EnsureSheet();
            Book.SaveAs(stream);
        }

        /// <summary>An .xlsx needs at least one sheet.</summary>
        private void EnsureSheet()
        {
            if (Book.Worksheets.Count == 0)
            {
                Worksheets.Add("Sheet1");
            }
        }
    }

    /// <summary>A sheet of a workbook, by name.</summary>
    public class Sheet
    {
        internal readonly IXLWorksheet XL;

        internal Sheet(IXLWorksheet sheet)
        {
            XL = sheet;
        }

        public string Name
        {
            get { return XL.Name; }
            set { XL.Name = value; }
        }
    }

    /// <summary>A worksheet: rows and columns of cells (indexes start at 0) and print options.</summary>
    public class Worksheet : Sheet
    {
        internal Worksheet(IXLWorksheet sheet) : base(sheet)
        {
            Rows = new WorksheetRowCollection(this);
            Columns = new WorksheetColumnCollection(this);
            PrintOptions = new PrintOptions(sheet.PageSetup);
        }

        public WorksheetRowCollection Rows { get; }
        public WorksheetColumnCollection Columns { get; }
        public PrintOptions PrintOptions { get; }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly Workbook _workbook;
        private readonly Dictionary<IXLWorksheet, Worksheet> _wrappers = new Dictionary<IXLWorksheet, Worksheet>();

        internal WorksheetCollection(Workbook workbook)
        {
            _workbook = workbook;
        }

        public Worksheet this[int index] => Wrap(_workbook.Book.Worksheets.ElementAt(index));

        public Worksheet Add(string name) => Wrap(_workbook.Book.Worksheets.Add(name));

        internal Worksheet Wrap(IXLWorksheet sheet)
        {
            if (!_wrappers.TryGetValue(sheet, out var worksheet))
            {
                worksheet = new Worksheet(sheet);
                _wrappers.Add(sheet, worksheet);
            }
            return worksheet;
        }

        public IEnumerator<Worksheet> GetEnumerator() => _workbook.Book.Worksheets.Select(Wrap).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SheetCollection : IEnumerable<Sheet>
    {
        private readonly Workbook _workbook;

        internal SheetCollection(Workbook workbook)
        {
            _workbook = workbook;
        }

        public Sheet this[int index] => _workbook.Worksheets[index];

        public IEnumerator<Sheet> GetEnumerator() => _workbook.Worksheets.Cast<Sheet>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WorksheetRow
    {
        internal WorksheetRow(Worksheet worksheet, int index)
        {
            Worksheet = worksheet;
            Index = index;
            Cells = new WorksheetCellCollection(this);
        }

        internal Worksheet Worksheet { get; }
        internal int Index { get; }
        public WorksheetCellCollection Cells { get; }

        internal IXLRow XL => Worksheet.XL.Row(Index + 1);
    }

    /// <summary>Rows by index; enumerates the rows in use.</summary>
    public class WorksheetRowCollection : IEnumerable<WorksheetRow>
    {
        private readonly Worksheet _worksheet;

        internal WorksheetRowCollection(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public WorksheetRow this[int index] => new WorksheetRow(_worksheet, index);

        public IEnumerator<WorksheetRow> GetEnumerator()
            => _worksheet.XL.RowsUsed().Select(r => this[r.RowNumber() - 1]).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Cells of a row by column index; enumerates the cells in use.</summary>
    public class WorksheetCellCollection : IEnumerable<WorksheetCell>
    {
        private readonly WorksheetRow _row;

        internal WorksheetCellCollection(WorksheetRow row)
        {
            _row = row;
        }

        public WorksheetCell this[int index] => new WorksheetCell(_row.Worksheet.XL.Cell(_row.Index + 1, index + 1));

        public IEnumerator<WorksheetCell> GetEnumerator()
            => _row.XL.CellsUsed().Select(c => new WorksheetCell(c)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A cell: its value and its format.</summary>
    public class WorksheetCell
    {
        private readonly IXLCell _cell;

        internal WorksheetCell(IXLCell cell)
        {
            _cell = cell;
            CellFormat = new WorksheetCellFormat(() => _cell.Style);
        }

        public IWorksheetCellFormat CellFormat { get; }

        /// <summary>The value; numbers, dates, booleans and text keep their kind, anything else is written as text.</summary>
        public object Value
        {
            get { return _cell.IsEmpty() ? null : _cell.Value; }
            set { SetValue(_cell, value); }
        }

        internal static void SetValue(IXLCell cell, object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    cell.Clear(XLClearOptions.Contents);
                    break;
                case string s:
                    cell.SetValue(s);
                    break;
                case DateTime d:
                    cell.SetValue(d);
                    break;
                case DateTimeOffset o:
                    cell.SetValue(o.DateTime);
                    break;
                case TimeSpan t:
                    cell.SetValue(t);
                    break;
                case bool b:
                    cell.SetValue(b);
                    break;
                case Enum e:
                    cell.SetValue(e.ToString());
                    break;
                case IConvertible c when IsNumber(c):
                    cell.SetValue(Convert.ToDouble(c));
                    break;
                default:
                    cell.SetValue(Convert.ToString(value));
                    break;
            }
        }

        private static bool IsNumber(IConvertible value)
        {
            switch (value.GetTypeCode())
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }

    public enum WorksheetColumnWidthUnit
    {
        Character,
    }

    public class WorksheetColumn
    {
        private readonly IXLColumn _column;

        internal WorksheetColumn(IXLColumn column)
        {
            _column = column;
            CellFormat = new WorksheetCellFormat(() => _column.Style);
        }

        public IWorksheetCellFormat CellFormat { get; }

        /// <summary>
        /// The unit is ignored and the value goes straight to ClosedXML as a width in characters.
        /// That matches Infragistics only for Character, the one unit this stub defines;
        /// Infragistics also converts widths given in other units such as pixels, points and twips.
        /// </summary>
        public void SetWidth(double value, WorksheetColumnWidthUnit units) => _column.Width = value;

        public void AutoFitWidth() => _column.AdjustToContents();
    }

    public class WorksheetColumnCollection : IEnumerable<WorksheetColumn>
    {
        private readonly Worksheet _worksheet;

        internal WorksheetColumnCollection(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public WorksheetColumn this[int index] => new WorksheetColumn(_worksheet.XL.Column(index + 1));

        public IEnumerator<WorksheetColumn> GetEnumerator()
            => _worksheet.XL.ColumnsUsed().Select(c => new WorksheetColumn(c)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

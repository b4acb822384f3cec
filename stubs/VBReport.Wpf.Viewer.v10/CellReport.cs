// Stand-in for AdvanceSoftware VBReport (AdvanceSoftware.VBReport.CellReport): fills an Excel
// template and saves the result. Not the real library. The workbook work is done with ClosedXML:
// Report.File opens the template (FileName), Page.Start copies one template sheet as a new output
// page, Cell finds a cell by address ("B1", "A3:F3") or by the keyword text it holds in the
// template ("**金額"), and Report.SaveAs writes the output pages as an .xlsx file. Failures to open
// the template or a sheet are reported through ErrorNo and ErrorMessage.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace AdvanceSoftware.VBReport
{
    /// <summary>How a report is produced. The stand-in treats all modes alike.</summary>
    public enum ReportMode
    {
        Create,
        File,
        Speed
    }

    /// <summary>Error numbers of a report; NoError when the last step succeeded.</summary>
    public enum ErrorNo
    {
        NoError = 0,
        TemplateOpenError = 1,
        TemplateNotOpened = 2,
        SheetNotFound = 3
    }

    /// <summary>The output of a report, for the viewer.</summary>
    public class Document
    {
        internal Document(IEnumerable<string> sheetNames)
        {
            SheetNames = sheetNames.ToList();
        }

        /// <summary>Names of the output pages.</summary>
        internal IReadOnlyList<string> SheetNames { get; }
    }

    /// <summary>Fills an Excel template.</summary>
    public class CellReport : Component
    {
        private static readonly Regex Address = new Regex(@"^\$?[A-Za-z]{1,3}\$?\d+(:\$?[A-Za-z]{1,3}\$?\d+)?$");

        private XLWorkbook _template;
        private XLWorkbook _output;
        private IXLWorksheet _sheet;
        private Dictionary<string, IXLCell> _keywords = new Dictionary<string, IXLCell>();
        private string _sheetName;

        public CellReport()
        {
            Report = new ReportObject(this);
            Page = new PageObject(this);
        }

        /// <summary>Path of the template workbook.</summary>
        public string FileName { get; set; }

        /// <summary>Whether formulas are kept live. Stored only.</summary>
        public bool ApplyFormula { get; set; }

        /// <summary>Name of the current output page.</summary>
        public string SheetName
        {
            get { return _sheetName; }
            set
            {
                _sheetName = value;
                if (_sheet != null && _sheet.Name != value)
                {
                    _sheet.Name = UniqueSheetName(value);
                }
            }
        }

        public ReportObject Report { get; }
        public PageObject Page { get; }

        /// <summary>NoError, or the number of the last error.</summary>
        public ErrorNo ErrorNo { get; private set; }

        /// <summary>Text of the last error.</summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>The output pages, for the viewer.</summary>
        public Document Document => new Document(_output?.Worksheets.Select(s => s.Name) ?? Enumerable.Empty<string>());

        internal IXLRange Copied { get; set; }

        /// <summary>The cell at an address or range, or the template cell holding the keyword.</summary>
        public CellObject Cell(string name)
        {
            return Cell(name, 0, 0);
        }

        /// <summary>As <see cref="Cell(string)"/>, moved by <paramref name="x"/> columns and <paramref name="y"/> rows.</summary>
        public CellObject Cell(string name, int x, int y)
        {
            if (_sheet == null || string.IsNullOrEmpty(name))
            {
                return new CellObject(this, null);
            }
            IXLRange range;
            if (Address.IsMatch(name))
            {
                range = _sheet.Range(name);
            }
            else if (_keywords.TryGetValue(name, out var cell))
            {
                range = cell.AsRange();
            }
            else
            {
                return new CellObject(this, null);
            }
            if (x != 0 || y != 0)
            {
                var first = range.FirstCell().CellBelow(y).CellRight(x);
                range = _sheet.Range(first, first.CellBelow(range.RowCount() - 1).CellRight(range.ColumnCount() - 1));
            }
            return new CellObject(this, range);
        }

        internal void Start(ReportMode mode)
        {
            ErrorNo = ErrorNo.NoError;
            ErrorMessage = string.Empty;
            _template?.Dispose();
            _output?.Dispose();
            _template = null;
            _output = new XLWorkbook();
            _sheet = null;
        }

        internal void OpenTemplate()
        {
            try
            {
                _template = new XLWorkbook(FileName);
            }
            catch (Exception ex)
            {
                Fail(ErrorNo.TemplateOpenError, ex.Message);
            }
        }

        internal void StartPage(string sheetName)
        {
            if (_template == null || _output == null)
            {
                // An error from opening the template is kept as the one to report.
                if (ErrorNo == ErrorNo.NoError)
                {
                    Fail(ErrorNo.TemplateNotOpened, "テンプレートファイルが開かれていません。");
                }
                return;
            }
            if (!_template.TryGetWorksheet(sheetName, out var source))
            {
                Fail(ErrorNo.SheetNotFound, "シートが見つかりません: " + sheetName);
                return;
            }
            _sheet = null;
            _sheet = source.CopyTo(_output, UniqueSheetName(sheetName));
            _sheetName = sheetName;
            _keywords = new Dictionary<string, IXLCell>();
            foreach (var cell in _sheet.CellsUsed(c => c.DataType == XLDataType.Text))
            {
                var text = cell.GetString();
                if (!_keywords.ContainsKey(text))
                {
                    _keywords.Add(text, cell);
                }
            }
        }

        internal void EndPage()
        {
            if (_sheet == null)
            {
                return;
            }
            // Keywords ("**" followed by a name) that no value replaced are left blank.
            foreach (var cell in _keywords.Values.Where(c => c.DataType == XLDataType.Text && c.GetString().StartsWith("**")))
            {
                cell.Clear(XLClearOptions.Contents);
            }
        }

        internal void SaveAs(string path)
        {
            _output.SaveAs(path);
        }

        private void Fail(ErrorNo number, string message)
        {
            ErrorNo = number;
            ErrorMessage = message;
        }

        private string UniqueSheetName(string name)
        {
            var unique = name;
            for (int i = 2; _output.Worksheets.Any(s => s != _sheet && s.Name == unique); i++)
            {
                unique = name + " (" + i + ")";
            }
            return unique;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _template?.Dispose();
                _output?.Dispose();
                _template = null;
                _output = null;
                _sheet = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>The report as a whole (CellReport.Report).</summary>
    public class ReportObject
    {
        private readonly CellReport _owner;

        internal ReportObject(CellReport owner)
        {
            _owner = owner;
        }

        /// <summary>Starts a new output.</summary>
        public void Start(ReportMode mode) => _owner.Start(mode);

        /// <summary>Opens the template named by FileName.</summary>
        public void File() => _owner.OpenTemplate();

        /// <summary>Ends the output.</summary>
        public void End()
        {
        }

        /// <summary>Writes the output pages to an .xlsx file.</summary>
        public void SaveAs(string path) => _owner.SaveAs(path);
    }

    /// <summary>The output page being filled (CellReport.Page).</summary>
    public class PageObject
    {
        private readonly CellReport _owner;

        internal PageObject(CellReport owner)
        {
            _owner = owner;
        }

        /// <summary>Starts a page as a copy of the template sheet <paramref name="sheetName"/>.</summary>
        public void Start(string sheetName, string pageName) => _owner.StartPage(sheetName);

        /// <summary>Ends the page.</summary>
        public void End() => _owner.EndPage();
    }
}

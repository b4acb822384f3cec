// Stand-in for Infragistics WPF (DataPresenter.ExcelExporter): not the product. Exports a grid's
// visible fields and records into a Documents.Excel workbook and saves it as .xlsx.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using ClosedXML.Excel;
using Infragistics.Documents.Excel;

namespace Infragistics.Windows.DataPresenter.ExcelExporter
{
    /// <summary>
    /// Writes the header labels in row 0 and one row per record after it, in the fields' column
    /// order, raising the export events around each step so that handlers can format the cells.
    /// </summary>
    public class DataPresenterExcelExporter
    {
        public event EventHandler<ExportStartedEventArgs> ExportStarted;
        public event EventHandler<HeaderLabelExportingEventArgs> HeaderLabelExporting;
        public event EventHandler<CellExportingEventArgs> CellExporting;
        public event EventHandler<CellExportedEventArgs> CellExported;
        /// <summary>
        /// Export never raises the two summary events in this stub and writes no summary rows. The
        /// Infragistics exporter exports a grid's summary results and raises these events around
        /// each summary cell.
        /// </summary>
        public event EventHandler<SummaryCellExportingEventArgs> SummaryCellExporting;
        public event EventHandler<SummaryCellExportedEventArgs> SummaryCellExported;
        public event EventHandler<ExportEndingEventArgs> ExportEnding;
        public event EventHandler<ExportEndedEventArgs> ExportEnded;

        public Workbook Export(DataPresenterBase dataPresenter, string fileName, WorkbookFormat workbookFormat)
        {
            var workbook = new Workbook(workbookFormat);
            var worksheet = workbook.Worksheets.Add("Sheet1");

            ExportStarted?.Invoke(this, new ExportStartedEventArgs(this, worksheet, 0, 0));

            // Only top-level records that are DataRecords and not filtered out are written. With
            // group-by active, the top level holds group records, so no rows follow the header.
            // Child records of expanded rows are also skipped, although Infragistics exports
            // grouped and child records as well.
            var records = dataPresenter.Records.OfType<DataRecord>().Where(r => !r.IsFilteredOut).ToList();
            var layout = records.FirstOrDefault()?.FieldLayout ?? dataPresenter.FieldLayouts.FirstOrDefault();
            var fields = layout?.VisibleFieldsInOrder() ?? new List<Field>();

            int row = 0;
            if (fields.Count > 0)
            {
                for (int column = 0; column < fields.Count; column++)
                {
                    var field = fields[column];
                    var args = new HeaderLabelExportingEventArgs(this, worksheet, row, column, field, field.Label ?? field.Name);
                    HeaderLabelExporting?.Invoke(this, args);
                    if (args.Cancel)
                    {
                        continue;
                    }
                    var cell = worksheet.XL.Cell(row + 1, column + 1);
                    WorksheetCell.SetValue(cell, Convert.ToString(args.Label));
                    args.FormatSettings.ApplyTo(cell.Style);
                    worksheet.XL.Column(column + 1).Width = Math.Max(field.CellWidthResolved / 7d, 1d);
                }
                row++;
            }

            foreach (var record in records)
            {
                var recordFields = record.FieldLayout == layout ? fields : record.FieldLayout.VisibleFieldsInOrder();
                for (int column = 0; column < recordFields.Count; column++)
                {
                    var field = recordFields[column];
                    var value = record.GetCellValue(field);
                    var exporting = new CellExportingEventArgs(this, worksheet, row, column, field, record, value);
                    exporting.FormatSettings.FormatString = field.Format;
                    CellExporting?.Invoke(this, exporting);
                    if (exporting.Cancel)
                    {
                        continue;
                    }
                    var cell = worksheet.XL.Cell(row + 1, column + 1);
                    WorksheetCell.SetValue(cell, exporting.Value);
                    exporting.FormatSettings.ApplyTo(cell.Style);
                    CellExported?.Invoke(this, new CellExportedEventArgs(this, worksheet, row, column, field, record, exporting.Value));
                }
                row++;
            }

            var ending = new ExportEndingEventArgs(this, worksheet, row, 0);
            ExportEnding?.Invoke(this, ending);
            if (!ending.Cancel)
            {
                workbook.Save(fileName);
            }
            ExportEnded?.Invoke(this, new ExportEndedEventArgs(this, worksheet, row, 0, ending.Cancel));
            return workbook;
        }
    }

    /// <summary>Format of an exported cell; only what is set is applied.</summary>
    public class FormatSettings
    {
        public string FormatString { get; set; }
        public Color? FontColor { get; set; }
        public FontFamily FontFamily { get; set; }
        public DeviceUnitLength? FontSize { get; set; }
        public Color? BorderColor { get; set; }
        public CellBorderLineStyle? BorderStyle { get; set; }
        public HorizontalCellAlignment? HorizontalAlignment { get; set; }
        public VerticalCellAlignment? VerticalAlignment { get; set; }
        public FillPatternStyle? FillPattern { get; set; }
        public Color? FillPatternForegroundColor { get; set; }

        internal void ApplyTo(IXLStyle style)
        {
            if (!string.IsNullOrEmpty(FormatString))
            {
                style.NumberFormat.Format = FormatString;
            }
            if (FontColor is Color fontColor)
            {
                style.Font.FontColor = ToXL(fontColor);
            }
            if (FontFamily != null)
            {
                style.Font.FontName = FontFamily.Source;
            }
            if (FontSize is DeviceUnitLength size)
            {
                style.Font.FontSize = size.ToPoints();
            }
            if (BorderStyle is CellBorderLineStyle borderStyle)
            {
                var xlStyle = WorksheetCellFormat.ToXL(borderStyle);
                style.Border.LeftBorder = xlStyle;
                style.Border.TopBorder = xlStyle;
                style.Border.RightBorder = xlStyle;
                style.Border.BottomBorder = xlStyle;
            }
            if (BorderColor is Color borderColor)
            {
                var color = ToXL(borderColor);
                style.Border.LeftBorderColor = color;
                style.Border.TopBorderColor = color;
                style.Border.RightBorderColor = color;
                style.Border.BottomBorderColor = color;
            }
            if (HorizontalAlignment is HorizontalCellAlignment horizontal)
            {
                style.Alignment.Horizontal = WorksheetCellFormat.ToXL(horizontal);
            }
            if (VerticalAlignment is VerticalCellAlignment vertical)
            {
                style.Alignment.Vertical = vertical == VerticalCellAlignment.Top ? XLAlignmentVerticalValues.Top
                    : vertical == VerticalCellAlignment.Center ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom;
            }
            // Only the Solid pattern is applied here, and any other FillPatternStyle leaves the
            // cell's fill unchanged. Infragistics applies the other fill patterns too.
            if (FillPattern == FillPatternStyle.Solid)
            {
                style.Fill.PatternType = XLFillPatternValues.Solid;
                if (FillPatternForegroundColor is Color fill)
                {
                    style.Fill.PatternColor = ToXL(fill);
                    style.Fill.BackgroundColor = ToXL(fill);
                }
            }
        }

        private static XLColor ToXL(Color color) => XLColor.FromArgb(color.A, color.R, color.G, color.B);
    }

    /// <summary>Where the export stands: the worksheet and the 0-based row and column being written.</summary>
    public class ExcelExportEventArgs : EventArgs
    {
        public ExcelExportEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex)
        {
            Exporter = exporter;
            CurrentWorksheet = worksheet;
            CurrentRowIndex = rowIndex;
            CurrentColumnIndex = columnIndex;
        }

        public DataPresenterExcelExporter Exporter { get; }
        public Worksheet CurrentWorksheet { get; }
        public int CurrentRowIndex { get; }
        public int CurrentColumnIndex { get; }
    }

    public class ExportStartedEventArgs : ExcelExportEventArgs
    {
        public ExportStartedEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex)
            : base(exporter, worksheet, rowIndex, columnIndex)
        {
        }
    }

    public class HeaderLabelExportingEventArgs : ExcelExportEventArgs
    {
        public HeaderLabelExportingEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex, Field field, object label)
            : base(exporter, worksheet, rowIndex, columnIndex)
        {
            Field = field;
            Label = label;
        }

        public Field Field { get; }
        public object Label { get; set; }
        public bool Cancel { get; set; }
        public FormatSettings FormatSettings { get; } = new FormatSettings();
    }

    public class CellExportingEventArgs : ExcelExportEventArgs
    {
        public CellExportingEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex, Field field, DataRecord record, object value)
            : base(exporter, worksheet, rowIndex, columnIndex)
        {
            Field = field;
            Record = record;
            Value = value;
        }

        public Field Field { get; }
        public DataRecord Record { get; }
        public object Value { get; set; }
        public bool Cancel { get; set; }
        public FormatSettings FormatSettings { get; } = new FormatSettings();
    }

    public class CellExportedEventArgs : ExcelExportEventArgs
    {
        public CellExportedEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex, Field field, DataRecord record, object value)
            : base(exporter, worksheet, rowIndex, columnIndex)
        {
            Field = field;
            Record = record;
            Value = value;
        }

        public Field Field { get; }
        public DataRecord Record { get; }
        public object Value { get; }
    }

    public class SummaryCellExportingEventArgs : ExcelExportEventArgs
    {
        public SummaryCellExportingEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex, SummaryResult summary)
            : base(exporter, worksheet, rowIndex, columnIndex)
        {
            Summary = summary;
        }

        public SummaryResult Summary { get; }
        public bool Cancel { get; set; }
        public FormatSettings FormatSettings { get; } = new FormatSettings();
    }

    public class SummaryCellExportedEventArgs : ExcelExportEventArgs
    {
        public SummaryCellExportedEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex, SummaryResult summary)
            : base(exporter, worksheet, rowIndex, columnIndex)
        {
            Summary = summary;
        }

        public SummaryResult Summary { get; }
    }

    public class ExportEndingEventArgs : ExcelExportEventArgs
    {
        public ExportEndingEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex)
            : base(exporter, worksheet, rowIndex, columnIndex)
        {
        }

        public bool Cancel { get; set; }
    }

    public class ExportEndedEventArgs : ExcelExportEventArgs
    {
        public ExportEndedEventArgs(DataPresenterExcelExporter exporter, Worksheet worksheet, int rowIndex, int columnIndex, bool canceled)
            : base(exporter, worksheet, rowIndex, columnIndex)
        {
            Canceled = canceled;
        }

        public bool Canceled { get; }
    }
}

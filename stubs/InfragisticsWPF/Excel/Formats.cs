// Stand-in for Infragistics Documents.Excel: not the product. Cell formats, colours and print
// options, written onto the ClosedXML workbook.
using System;
using ClosedXML.Excel;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Holds only some of the product's border styles; Default and None both become no border in
    /// ToXL, so setting Default clears a border here rather than leaving the default.
    /// </summary>
    public enum CellBorderLineStyle
    {
        Default,
        None,
        Thin,
        Medium,
        Thick,
        Double,
        Dotted,
        Dashed,
    }

    public enum ExcelDefaultableBoolean
    {
        Default,
        True,
        False,
    }

    public enum FillPatternStyle
    {
        Default,
        None,
        Solid,
    }

    public enum HorizontalCellAlignment
    {
        Default,
        General,
        Left,
        Center,
        Right,
        Fill,
        Justify,
    }

    public enum VerticalCellAlignment
    {
        Default,
        Top,
        Center,
        Bottom,
    }

    /// <summary>A colour for cell formats.</summary>
    public class WorkbookColorInfo
    {
        public WorkbookColorInfo(System.Windows.Media.Color color)
        {
            Color = color;
        }

        public System.Windows.Media.Color Color { get; }

        internal XLColor ToXL() => XLColor.FromArgb(Color.A, Color.R, Color.G, Color.B);
    }

    /// <summary>The format of a cell or a column.</summary>
    public interface IWorksheetCellFormat
    {
        string FormatString { get; set; }
        HorizontalCellAlignment Alignment { get; set; }
        ExcelDefaultableBoolean ShrinkToFit { get; set; }
        CellBorderLineStyle LeftBorderStyle { get; set; }
        CellBorderLineStyle TopBorderStyle { get; set; }
        CellBorderLineStyle RightBorderStyle { get; set; }
        CellBorderLineStyle BottomBorderStyle { get; set; }
        WorkbookColorInfo LeftBorderColorInfo { get; set; }
        WorkbookColorInfo TopBorderColorInfo { get; set; }
        WorkbookColorInfo RightBorderColorInfo { get; set; }
        WorkbookColorInfo BottomBorderColorInfo { get; set; }
    }

    internal class WorksheetCellFormat : IWorksheetCellFormat
    {
        private readonly Func<IXLStyle> _style;
        private WorkbookColorInfo _left, _top, _right, _bottom;

        internal WorksheetCellFormat(Func<IXLStyle> style)
        {
            _style = style;
        }

        private IXLStyle Style => _style();

        public string FormatString
        {
            get { return Style.NumberFormat.Format; }
            set { Style.NumberFormat.Format = value ?? string.Empty; }
        }

        public HorizontalCellAlignment Alignment
        {
            get { return FromXL(Style.Alignment.Horizontal); }
            set { Style.Alignment.Horizontal = ToXL(value); }
        }

        public ExcelDefaultableBoolean ShrinkToFit
        {
            // Never returns Default here, even for a format that was never set, while the product
            // reports Default for an unset value; the same holds for Alignment, which reads
            // General, and for the border styles, which read None.
            get { return Style.Alignment.ShrinkToFit ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False; }
            set { Style.Alignment.ShrinkToFit = value == ExcelDefaultableBoolean.True; }
        }

        public CellBorderLineStyle LeftBorderStyle
        {
            get { return FromXL(Style.Border.LeftBorder); }
            set { Style.Border.LeftBorder = ToXL(value); }
        }

        public CellBorderLineStyle TopBorderStyle
        {
            get { return FromXL(Style.Border.TopBorder); }
            set { Style.Border.TopBorder = ToXL(value); }
        }

        public CellBorderLineStyle RightBorderStyle
        {
            get { return FromXL(Style.Border.RightBorder); }
            set { Style.Border.RightBorder = ToXL(value); }
        }

        public CellBorderLineStyle BottomBorderStyle
        {
            get { return FromXL(Style.Border.BottomBorder); }
            set { Style.Border.BottomBorder = ToXL(value); }
        }

        public WorkbookColorInfo LeftBorderColorInfo
        {
            get { return _left; }
            set { _left = value; if (value != null) Style.Border.LeftBorderColor = value.ToXL(); }
        }

        public WorkbookColorInfo TopBorderColorInfo
        {
            get { return _top; }
            set { _top = value; if (value != null) Style.Border.TopBorderColor = value.ToXL(); }
        }

        public WorkbookColorInfo RightBorderColorInfo
        {
            get { return _right; }
            set { _right = value; if (value != null) Style.Border.RightBorderColor = value.ToXL(); }
        }

        public WorkbookColorInfo BottomBorderColorInfo
        {
            get { return _bottom; }
            set { _bottom = value; if (value != null) Style.Border.BottomBorderColor = value.ToXL(); }
        }

        internal static XLAlignmentHorizontalValues ToXL(HorizontalCellAlignment value)
        {
            switch (value)
            {
                case HorizontalCellAlignment.Left: return XLAlignmentHorizontalValues.Left;
                case HorizontalCellAlignment.Center: return XLAlignmentHorizontalValues.Center;
                case HorizontalCellAlignment.Right: return XLAlignmentHorizontalValues.Right;
                case HorizontalCellAlignment.Fill: return XLAlignmentHorizontalValues.Fill;
                case HorizontalCellAlignment.Justify: return XLAlignmentHorizontalValues.Justify;
                default: return XLAlignmentHorizontalValues.General;
            }
        }

        private static HorizontalCellAlignment FromXL(XLAlignmentHorizontalValues value)
        {
            switch (value)
            {
                case XLAlignmentHorizontalValues.Left: return HorizontalCellAlignment.Left;
                case XLAlignmentHorizontalValues.Center: return HorizontalCellAlignment.Center;
                case XLAlignmentHorizontalValues.Right: return HorizontalCellAlignment.Right;
                case XLAlignmentHorizontalValues.Fill: return HorizontalCellAlignment.Fill;
                case XLAlignmentHorizontalValues.Justify: return HorizontalCellAlignment.Justify;
                default: return HorizontalCellAlignment.General;
            }
        }

        internal static XLBorderStyleValues ToXL(CellBorderLineStyle value)
        {
            switch (value)
            {
                case CellBorderLineStyle.Thin: return XLBorderStyleValues.Thin;
                case CellBorderLineStyle.Medium: return XLBorderStyleValues.Medium;
                case CellBorderLineStyle.Thick: return XLBorderStyleValues.Thick;
                case CellBorderLineStyle.Double: return XLBorderStyleValues.Double;
                case CellBorderLineStyle.Dotted: return XLBorderStyleValues.Dotted;
                case CellBorderLineStyle.Dashed: return XLBorderStyleValues.Dashed;
                default: return XLBorderStyleValues.None;
            }
        }

        private static CellBorderLineStyle FromXL(XLBorderStyleValues value)
        {
            switch (value)
            {
                case XLBorderStyleValues.Thin: return CellBorderLineStyle.Thin;
                case XLBorderStyleValues.Medium: return CellBorderLineStyle.Medium;
                case XLBorderStyleValues.Thick: return CellBorderLineStyle.Thick;
                case XLBorderStyleValues.Double: return CellBorderLineStyle.Double;
                case XLBorderStyleValues.Dotted: return CellBorderLineStyle.Dotted;
                case XLBorderStyleValues.Dashed: return CellBorderLineStyle.Dashed;
                default: return CellBorderLineStyle.None;
            }
        }
    }

    public enum Orientation
    {
        Default,
        Portrait,
        Landscape,
    }

    /// <summary>
    /// Only A4 is offered and only A4 is written to the page setup in this stub; the product lists
    /// many paper sizes.
    /// </summary>
    public enum PaperSize
    {
        Undefined,
        A4,
    }

    public enum ScalingType
    {
        UseScalingFactor,
        FitToPages,
    }

    /// <summary>Rows printed at the top of every page (0-based, inclusive).</summary>
    public class RepeatTitleRange
    {
        public RepeatTitleRange(int startIndex, int endIndex)
        {
            StartIndex = startIndex;
            EndIndex = endIndex;
        }

        public int StartIndex { get; }
        public int EndIndex { get; }
    }

    /// <summary>
    /// Page setup of a worksheet. Margins are in inches; Header/Footer use Excel's codes
    /// ("&amp;L", "&amp;C", "&amp;R" sections, "&amp;A" sheet name, "&amp;P" page, "&amp;N" pages).
    /// </summary>
    public class PrintOptions
    {
        private readonly IXLPageSetup _setup;
        private PaperSize _paperSize;
        private Orientation _orientation;
        private ScalingType _scalingType;
        private int _maxPagesHorizontally = 1;
        private int _maxPagesVertically = 1;
        private RepeatTitleRange _rowsToRepeatAtTop;
        private string _header = string.Empty;
        private string _footer = string.Empty;

        internal PrintOptions(IXLPageSetup setup)
        {
            _setup = setup;
        }

        public PaperSize PaperSize
        {
            get { return _paperSize; }
            set { _paperSize = value; if (value == PaperSize.A4) _setup.PaperSize = XLPaperSize.A4Paper; }
        }

        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                _setup.PageOrientation = value == Orientation.Landscape ? XLPageOrientation.Landscape
                    : value == Orientation.Portrait ? XLPageOrientation.Portrait : XLPageOrientation.Default;
            }
        }

        public ScalingType ScalingType
        {
            get { return _scalingType; }
            // FitToPages is written to the page setup when chosen, but choosing UseScalingFactor
            // afterwards writes nothing, so an earlier fit-to-pages setting stays in place in this
            // stub.
            set { _scalingType = value; ApplyScaling(); }
        }

        public int MaxPagesHorizontally
        {
            get { return _maxPagesHorizontally; }
            set { _maxPagesHorizontally = value; ApplyScaling(); }
        }

        public int MaxPagesVertically
        {
            get { return _maxPagesVertically; }
            set { _maxPagesVertically = value; ApplyScaling(); }
        }

        public double TopMargin { get { return _setup.Margins.Top; } set { _setup.Margins.Top = value; } }
        public double BottomMargin { get { return _setup.Margins.Bottom; } set { _setup.Margins.Bottom = value; } }
        public double LeftMargin { get { return _setup.Margins.Left; } set { _setup.Margins.Left = value; } }
        public double RightMargin { get { return _setup.Margins.Right; } set { _setup.Margins.Right = value; } }
        public double HeaderMargin { get { return _setup.Margins.Header; } set { _setup.Margins.Header = value; } }
        public double FooterMargin { get { return _setup.Margins.Footer; } set { _setup.Margins.Footer = value; } }

        public RepeatTitleRange RowsToRepeatAtTop
        {
            get { return _rowsToRepeatAtTop; }
            set
            {
                _rowsToRepeatAtTop = value;
                // Setting null here only forgets the stored range; rows already written to the
                // page setup still repeat.
                if (value != null)
                {
                    _setup.SetRowsToRepeatAtTop(value.StartIndex + 1, value.EndIndex + 1);
                }
            }
        }

        public string Header
        {
            get { return _header; }
            set { _header = value ?? string.Empty; ApplyHeaderFooter(_setup.Header, _header); }
        }

        public string Footer
        {
            get { return _footer; }
            set { _footer = value ?? string.Empty; ApplyHeaderFooter(_setup.Footer, _footer); }
        }

        private void ApplyScaling()
        {
            if (_scalingType == ScalingType.FitToPages)
            {
                _setup.FitToPages(_maxPagesHorizontally, _maxPagesVertically);
            }
        }

        /// <summary>Splits the text at its &amp;L/&amp;C/&amp;R codes into the three sections.</summary>
        private static void ApplyHeaderFooter(IXLHeaderFooter target, string text)
        {
            var sections = new System.Collections.Generic.Dictionary<char, string> { { 'L', "" }, { 'C', "" }, { 'R', "" } };
            char current = 'C';
            var buffer = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '&' && i + 1 < text.Length && "LCR".IndexOf(text[i + 1]) >= 0)
                {
                    sections[current] += buffer.ToString();
                    buffer.Clear();
                    current = text[i + 1];
                    i++;
                    continue;
                }
                buffer.Append(text[i]);
            }
            sections[current] += buffer.ToString();

            target.Left.Clear();
            target.Center.Clear();
            target.Right.Clear();
            if (sections['L'].Length > 0) target.Left.AddText(sections['L']);
            if (sections['C'].Length > 0) target.Center.AddText(sections['C']);
            if (sections['R'].Length > 0) target.Right.AddText(sections['R']);
        }
    }
}

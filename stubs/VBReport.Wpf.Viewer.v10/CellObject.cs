// Stand-in for AdvanceSoftware VBReport (the cell, attribute and drawing objects of CellReport).
// Not the real library; the work is done on the output sheet with ClosedXML. A cell that was not
// found takes what is set on it and gives nothing back.
using System.Drawing;
using System.IO;
using ClosedXML.Excel;

namespace AdvanceSoftware.VBReport
{
    /// <summary>Border line style.</summary>
    public enum BorderStyle
    {
        None
    }

    /// <summary>Excel colour.</summary>
    public enum xlColor
    {
        White,
        xlWhite
    }

    /// <summary>A cell or range of the current page.</summary>
    public class CellObject
    {
        private readonly CellReport _owner;
        private readonly IXLRange _range;

        internal CellObject(CellReport owner, IXLRange range)
        {
            _owner = owner;
            _range = range;
            Attr = new CellAttr(range);
            Drawing = new CellDrawing(range);
        }

        /// <summary>Value of the (first) cell.</summary>
        public object Value
        {
            get
            {
                if (_range == null || _range.FirstCell().IsEmpty())
                {
                    return null;
                }
                return _range.FirstCell().Value;
            }
            set
            {
                _range?.FirstCell().SetValue(value);
            }
        }

        public CellAttr Attr { get; }
        public CellDrawing Drawing { get; }

        /// <summary>Remembers this range for <see cref="Paste"/>.</summary>
        public void Copy()
        {
            _owner.Copied = _range;
        }

        /// <summary>Copies the remembered range (values and formats) here.</summary>
        public void Paste()
        {
            if (_range != null && _owner.Copied != null)
            {
                _owner.Copied.CopyTo(_range.FirstCell());
            }
        }
    }

    /// <summary>Format of a cell or range.</summary>
    public class CellAttr
    {
        private readonly IXLRange _range;

        internal CellAttr(IXLRange range)
        {
            _range = range;
        }

        /// <summary>Merges (true) or unmerges (false) the range.</summary>
        public bool MergeCells
        {
            get { return _range != null && _range.IsMerged(); }
            set
            {
                if (_range == null)
                {
                    return;
                }
                if (value)
                {
                    _range.Merge();
                }
                else
                {
                    _range.Unmerge();
                }
            }
        }

        public Color FontColor
        {
            get { return _range == null ? Color.Empty : _range.Style.Font.FontColor.Color; }
            set { if (_range != null) _range.Style.Font.FontColor = XLColor.FromColor(value); }
        }

        public Color BackColor
        {
            get { return _range == null ? Color.Empty : _range.Style.Fill.BackgroundColor.Color; }
            set { if (_range != null) _range.Style.Fill.BackgroundColor = XLColor.FromColor(value); }
        }

        public void LineTop(BorderStyle style, xlColor color)
        {
            if (_range == null) return;
            _range.Style.Border.TopBorder = ToExcel(style);
            _range.Style.Border.TopBorderColor = ToExcel(color);
        }

        public void LineBottom(BorderStyle style, xlColor color)
        {
            if (_range == null) return;
            _range.Style.Border.BottomBorder = ToExcel(style);
            _range.Style.Border.BottomBorderColor = ToExcel(color);
        }

        public void LineLeft(BorderStyle style, xlColor color)
        {
            if (_range == null) return;
            _range.Style.Border.LeftBorder = ToExcel(style);
            _range.Style.Border.LeftBorderColor = ToExcel(color);
        }

        public void LineRight(BorderStyle style, xlColor color)
        {
            if (_range == null) return;
            _range.Style.Border.RightBorder = ToExcel(style);
            _range.Style.Border.RightBorderColor = ToExcel(color);
        }

        private static XLBorderStyleValues ToExcel(BorderStyle style)
        {
            return XLBorderStyleValues.None;
        }

        private static XLColor ToExcel(xlColor color)
        {
            return XLColor.White;
        }
    }

    /// <summary>Pictures on a cell.</summary>
    public class CellDrawing
    {
        private readonly IXLRange _range;

        internal CellDrawing(IXLRange range)
        {
            _range = range;
        }

        /// <summary>Puts an image at the cell, <paramref name="width"/> by <paramref name="height"/> millimetres.</summary>
        public void AddImage(Image image, double width, double height)
        {
            if (_range == null)
            {
                return;
            }
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                _range.Worksheet.AddPicture(stream)
                    .MoveTo(_range.FirstCell())
                    .WithSize(MillimetresToPixels(width), MillimetresToPixels(height));
            }
        }

        private static int MillimetresToPixels(double mm)
        {
            return (int)System.Math.Round(mm * 96 / 25.4);
        }
    }
}

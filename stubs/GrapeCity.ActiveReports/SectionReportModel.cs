// Stand-in for GrapeCity ActiveReports (GrapeCity.ActiveReports.SectionReportModel): sections and
// report controls that keep the properties set on them. Not the real library; nothing is drawn.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using GrapeCity.ActiveReports.Document.Section;
using GrapeCity.ActiveReports.Drawing;

namespace GrapeCity.ActiveReports.SectionReportModel
{
    /// <summary>A control of a section. Sizes and positions are in inches.</summary>
    public abstract class ARControl
    {
        public string Name { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public string DataField { get; set; }

        /// <summary>Top-left corner (Left, Top).</summary>
        public PointF Location
        {
            get { return new PointF(Left, Top); }
            set { Left = value.X; Top = value.Y; }
        }

        /// <summary>The text this control puts on a page, or null when it shows none.</summary>
        internal virtual string PrintedText => null;
    }

    /// <summary>Fixed text.</summary>
    public class Label : ARControl
    {
        public string Text { get; set; } = string.Empty;
        public Color ForeColor { get; set; } = Color.Black;
        public VerticalTextAlignment VerticalAlignment { get; set; }
        public PaddingEx Padding { get; set; }
        internal override string PrintedText => Text;
    }

    /// <summary>How a text box summarizes its field.</summary>
    public enum SummaryType
    {
        None
    }

    /// <summary>A text box; <see cref="DataField"/> binds it to a column of the data source.</summary>
    public class TextBox : ARControl
    {
        private object _value;

        /// <summary>The bound value. Setting it also sets <see cref="Text"/>.</summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                Text = Convert.ToString(value);
            }
        }

        public string Text { get; set; } = string.Empty;
        public PaddingEx Padding { get; set; }
        public VerticalTextAlignment VerticalAlignment { get; set; }
        public TextAlignment Alignment { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public WrapMode WrapMode { get; set; }
        public bool CanGrow { get; set; } = true;
        public SummaryType SummaryType { get; set; }
        private Font _font;

        public Font Font
        {
            get { return _font ?? (_font = new Font("ＭＳ 明朝", 9f)); }
            set { _font = value; }
        }
        internal override string PrintedText => Text;
    }

    /// <summary>Dash style of a line.</summary>
    public enum LineStyle
    {
        Solid,
        Dot
    }

    /// <summary>A line from (X1, Y1) to (X2, Y2).</summary>
    public class Line : ARControl
    {
        public float X1 { get; set; }
        public float Y1 { get; set; }
        public float X2 { get; set; }
        public float Y2 { get; set; }
        public bool AnchorBottom { get; set; }
        public Color LineColor { get; set; } = Color.Black;
        public LineStyle LineStyle { get; set; }
    }

    /// <summary>A rectangle.</summary>
    public class Shape : ARControl
    {
        public Color LineColor { get; set; } = Color.Black;
    }

    /// <summary>An image.</summary>
    public class Picture : ARControl
    {
        public Image Image { get; set; }
    }

    /// <summary>The controls of a section, in layout order.</summary>
    public class ControlCollection : Collection<ARControl>
    {
        /// <summary>The control of this name, or null.</summary>
        public ARControl this[string name] => this.FirstOrDefault(c => c.Name == name);
    }

    /// <summary>Whether a page break follows a section.</summary>
    public enum NewPage
    {
        None,
        After
    }

    /// <summary>A band of the report. Format, BeforePrint and AfterPrint are raised by SectionReport.Run.</summary>
    public abstract class Section
    {
        protected Section(SectionType type)
        {
            Type = type;
        }

        public SectionType Type { get; }
        public string Name { get; set; }
        public float Height { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public ControlCollection Controls { get; } = new ControlCollection();

        public event EventHandler Format;
        public event EventHandler BeforePrint;
        public event EventHandler AfterPrint;

        internal void OnFormat() => Format?.Invoke(this, EventArgs.Empty);
        internal void OnBeforePrint() => BeforePrint?.Invoke(this, EventArgs.Empty);
        internal void OnAfterPrint() => AfterPrint?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Printed at the top of every page.</summary>
    public class PageHeader : Section
    {
        public PageHeader() : base(SectionType.PageHeader) { }
    }

    /// <summary>Printed where the value of <see cref="DataField"/> changes.</summary>
    public class GroupHeader : Section
    {
        public GroupHeader() : base(SectionType.GroupHeader) { }
        public string DataField { get; set; }
    }

    /// <summary>Printed once per data row.</summary>
    public class Detail : Section
    {
        public Detail() : base(SectionType.Detail) { }
        public NewPage NewPage { get; set; }
    }

    /// <summary>Printed where a group ends.</summary>
    public class GroupFooter : Section
    {
        public GroupFooter() : base(SectionType.GroupFooter) { }
    }

    /// <summary>The sections of a report, in layout order.</summary>
    public class SectionCollection : Collection<Section>
    {
        /// <summary>The section of this name, or null.</summary>
        public Section this[string name] => this.FirstOrDefault(s => s.Name == name);
    }
}

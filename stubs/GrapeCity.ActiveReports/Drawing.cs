// Stand-in for GrapeCity ActiveReports (GrapeCity.ActiveReports.Drawing): the text settings the
// project sets on report controls and pages. Not the real library.
namespace GrapeCity.ActiveReports.Drawing
{
    /// <summary>Horizontal text alignment.</summary>
    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>Vertical text alignment.</summary>
    public enum VerticalTextAlignment
    {
        Top,
        Middle
    }

    /// <summary>How text wraps inside a control.</summary>
    public enum WrapMode
    {
        NoWrap,
        WordWrap
    }
}

namespace GrapeCity.ActiveReports
{
    /// <summary>Padding of a text control, in pixels (left, top, right, bottom).</summary>
    public struct PaddingEx
    {
        public PaddingEx(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}

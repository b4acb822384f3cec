// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): the enumerations the project uses,
// with the member names the project spells.
using System;

namespace GrapeCity.Windows.SpreadGrid
{
    public enum BorderLineStyle
    {
        None,
    }

    public enum CellButtonVisibility
    {
        NotShown,
        Never,
        Hidden,
        Focused,
        OnFocus,
        FocusedOrActivated,
    }

    public enum CellHorizontalAlignment
    {
        General,
        Left,
        Center,
        Right,
    }

    public enum CellVerticalAlignment
    {
        Top,
        Center,
        Middle,
    }

    public enum CellTips
    {
        ClipText,
        ColumnHeader,
        DataErrorAndClippedText,
        ShowOnFullEditCell,
        ToolTip,
        Row,
        CurrentRow,
        Advance,
        Clipped,
        Always,
        TipsAllExtended,
        Floating,
    }

    /// <summary>What ClearRange clears: the values only, or values and cell formatting.</summary>
    [Flags]
    public enum ClipboardCopyOptions
    {
        AllCellData = 1,
        All = 3,
    }

    public enum ClipboardOptions
    {
        None,
        Default,
        Values,
        Normal,
    }

    [Flags]
    public enum ClipboardPasteOptions
    {
        Values = 1,
        ValuesOnly = 2,
        Formatted = 4,
        Content = 8,
        DataFormats = 16,
        PixelSizes = 32,
        ExpandRows = 64,
        ExpandColumns = 128,
        RowType = 256,
        BlockType = 512,
        GridCell = 1024,
        AllCellData = 2048,
        All = 4095,
    }

    public enum HighlightHeader
    {
        None,
        NoHighlight,
        Off,
    }

    public enum PrintHeader
    {
        Hide,
    }

    public enum PrintPageOrientation
    {
        Portrait,
    }

    public enum SelectionPolicy
    {
        Single,
    }

    public enum SelectionUnit
    {
        Cell,
    }

    public enum SpreadUpdateSourceTrigger
    {
        CellChanged,
        PropertyChanged,
    }

    public enum VerticalPosition
    {
        Top,
        Bottom,
    }

    public enum VerticalScrollMode
    {
        Row,
        Item,
        Record,
        Pixel,
        ByPixel,
        Disabled,
    }
}

// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): the editing elements a cell
// shows while it is edited, and the text length unit. This stand-in draws no editor of its own.
using System.Windows.Controls;

namespace GrapeCity.Windows.SpreadGrid.Editors
{
    /// <summary>
    /// 最大文字数の単位
    /// </summary>
    public enum LengthUnit
    {
        Char,
        Character,
    }

    /// <summary>
    /// コンボボックスセルの編集要素
    /// </summary>
    public class GcComboBox : ComboBox
    {
    }

    /// <summary>
    /// テキストセルの編集要素
    /// </summary>
    public class TextEditElement : TextBox
    {
    }
}

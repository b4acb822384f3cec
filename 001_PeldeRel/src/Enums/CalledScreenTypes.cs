/*
 * Two kinds of calling screen: Dialog (0, also the default value) and Tab (1), each with a
 * Japanese label.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 呼び出し元画面
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum CalledScreenTypes
    {
        [EnumDisplayName("ダイアログ画面")]
        Dialog = 0,
        [EnumDisplayName("タブ画面")]
        Tab = 1,
    }
}

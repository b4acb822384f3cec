using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 案件検索画面（Z_3_1）の選択形式（0：チェックボックスで複数選択、1：ラジオボタンで単一選択）
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum Z_3_1WindowControl
    {
        // ラジオボタンで1件を選んで開く
        [EnumDisplayName("シングルオープン")]
        シングルオープン = 1,
    }
}

/*
 * Lists the selectable screen themes. With no explicit values they number 0 (Default) to 7
 * (RoyalDark) in declaration order.
 */
namespace PeldeRel.Framework
{
    /// <summary>
    /// 画面テーマの種類（ThemeLoaderのテーマ対応表のキー）
    /// </summary>
    public enum ThemeType
    {
        Default,
        IG,
        Office2010,
        Office2013,
        MetroLight,
        MetroDark,
        RoyalLight,
        RoyalDark,
    }
}

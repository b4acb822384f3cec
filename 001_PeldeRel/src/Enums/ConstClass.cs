/*
 * Named numeric constants for slip calculations and report column widths; each name spells out its
 * value, so the number and the name must change together.
 */
namespace PeldeRel.Enums
{
    /// <summary>
    /// 数値定数（伝票の計算・帳票の列幅）
    /// </summary>
    public static class ConstClass
    {
        public const decimal DECIMAL_ZERO = 0M;
        public const int ZERO = 0;
        public const int ONE = 1;
        public const int ELEVEN = 11;
        public const int FIFTY = 50;
        public const int NINETY_FIVE = 95;
        public const int HUNDRED_SIX = 106;
        public const int HUNDRED_SEVENTY_SEVEN = 177;
    }
}

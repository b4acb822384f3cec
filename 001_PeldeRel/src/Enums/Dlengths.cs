/*
 * Groups the enums that classify length-calculation entries inside one static class: an area kind,
 * a position, and for each of six two-letter prefixes a calculation type paired with a calculation
 * unit. Each enum carries EnumDisplayName labels and gets EnumDisplayNameConverter through
 * TypeConverter. A unit number means the same unit in every unit enum (M 1, M2 2, Stick 3, Page 4,
 * Casebox 5, Box 6). The calculation types agree on Actual 1, Loss 2 and Integration 5, but not on
 * 3 and 4.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    public static class Dlengths
    {

        /// <summary>
        /// Starts at 1 like every enum in this class, so a zero value, the default, is unnamed in
        /// each of them.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Kubun
        {
            [EnumDisplayName("床")]
            Floor = 1,

            [EnumDisplayName("除")]
            Excluded = 2
        }

        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Position
        {
            [EnumDisplayName("壁面")]
            Wall = 1,

            [EnumDisplayName("開口")]
            Aperture = 2,

            [EnumDisplayName("腰下")]
            BelowTheWaist = 3
        }

        /// <summary>
        /// Pt and Tc types have the same five members with the same values, so a number stored for
        /// one reads back as the same-named member of the other.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PtCalculatingType
        {
            [EnumDisplayName("実量")]
            Actual = 1,

            [EnumDisplayName("ロス")]
            Loss = 2,

            [EnumDisplayName("積算みなし")]
            IntegrationDeemed = 3,

            [EnumDisplayName("積算（簡易）")]
            IntegrationSimple = 4,

            [EnumDisplayName("積算")]
            Integration = 5
        }

        /// <summary>
        /// Skips 1 and 3, which M and Stick hold in other unit enums; casting 1 to this type gives
        /// an unnamed value for which Enum.IsDefined returns false.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PtCalculatingUnit
        {
            [EnumDisplayName("㎡")]
            M2 = 2,

            [EnumDisplayName("枚")]
            Page = 4,

            [EnumDisplayName("ケース")]
            Casebox = 5,

            [EnumDisplayName("箱")]
            Box = 6
        }

        /// <summary>
        /// Here 3 and 4 are TotalWidth and NumberWidth, but in the Pt and Tc types they are
        /// IntegrationDeemed and IntegrationSimple. A stored 3 must therefore be read with the enum
        /// of its own prefix. IntegrationLoss takes 6, a value the Pt and Tc types lack.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CaCalculatingType
        {
            [EnumDisplayName("実量")]
            Actual = 1,

            [EnumDisplayName("ロス")]
            Loss = 2,

            [EnumDisplayName("総幅")]
            TotalWidth = 3,

            [EnumDisplayName("幅数")]
            NumberWidth = 4,

            [EnumDisplayName("積算")]
            Integration = 5,

            [EnumDisplayName("積算＋ロス")]
            IntegrationLoss = 6
        }

        /// <summary>
        /// Single-member enum: M2 (2) is the only named unit for this prefix.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CaCalculatingUnit
        {
            [EnumDisplayName("㎡")]
            M2 = 2
        }

        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TcCalculatingType
        {
            [EnumDisplayName("実量")]
            Actual = 1,

            [EnumDisplayName("ロス")]
            Loss = 2,

            [EnumDisplayName("積算みなし")]
            IntegrationDeemed = 3,

            [EnumDisplayName("積算（簡易）")]
            IntegrationSimple = 4,

            [EnumDisplayName("積算")]
            Integration = 5
        }

        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TcCalculatingUnit
        {
            [EnumDisplayName("㎡")]
            M2 = 2,

            [EnumDisplayName("枚")]
            Page = 4,

            [EnumDisplayName("ケース")]
            Casebox = 5,

            [EnumDisplayName("箱")]
            Box = 6
        }

        /// <summary>
        /// Skips 3 and 4, keeping Integration at 5 and IntegrationLoss at 6 as in
        /// CaCalculatingType; the Cf and Cr types below use the same four values.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BbCalculatingType
        {
            [EnumDisplayName("実量")]
            Actual = 1,

            [EnumDisplayName("ロス")]
            Loss = 2,

            [EnumDisplayName("積算")]
            Integration = 5,

            [EnumDisplayName("積算＋ロス")]
            IntegrationLoss = 6
        }

        /// <summary>
        /// The only unit enum with Stick (3); its other values match their namesakes elsewhere.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BbCalculatingUnit
        {
            [EnumDisplayName("ｍ")]
            M = 1,

            [EnumDisplayName("本")]
            Stick = 3,

            [EnumDisplayName("枚")]
            Page = 4,

            [EnumDisplayName("ケース")]
            Casebox = 5,

            [EnumDisplayName("箱")]
            Box = 6
        }

        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CfCalculatingType
        {
            [EnumDisplayName("実量")]
            Actual = 1,

            [EnumDisplayName("ロス")]
            Loss = 2,

            [EnumDisplayName("積算")]
            Integration = 5,

            [EnumDisplayName("積算＋ロス")]
            IntegrationLoss = 6
        }

        /// <summary>
        /// Cf and Cr units are identical: M (1) and M2 (2).
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CfCalculatingUnit
        {
            [EnumDisplayName("ｍ")]
            M = 1,

            [EnumDisplayName("㎡")]
            M2 = 2
        }

        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CrCalculatingType
        {
            [EnumDisplayName("実量")]
            Actual = 1,

            [EnumDisplayName("ロス")]
            Loss = 2,

            [EnumDisplayName("積算")]
            Integration = 5,

            [EnumDisplayName("積算＋ロス")]
            IntegrationLoss = 6
        }

        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CrCalculatingUnit
        {
            [EnumDisplayName("ｍ")]
            M = 1,

            [EnumDisplayName("㎡")]
            M2 = 2
        }
    }
}

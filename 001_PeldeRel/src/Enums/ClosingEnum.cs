namespace PeldeRel.Enums
{
    using System.ComponentModel;

    /// <summary>
    /// 締めで使用する列挙型
    /// </summary>
    public static class ClosingEnum
    {
        /// <summary>
        /// 締め処理区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Process
        {
            /// <summary>自社締め</summary>
            [EnumDisplayName("自社締め")]
            OwnCompanyClosing = 1,

            /// <summary>売掛締め</summary>
            [EnumDisplayName("売掛締め")]
            AccountClosing = 2,

            /// <summary>買掛締め</summary>
            [EnumDisplayName("買掛締め")]
            AccountsPayable = 3,
        }

        /// <summary>
        /// 締め種別
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Type
        {
            /// <summary>一括</summary>
            [EnumDisplayName("一括")]
            Bulk = 1,

            /// <summary>個別</summary>
            [EnumDisplayName("個別")]
            Individual = 2,
        }

        /// <summary>
        /// 締日
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ClosingDate
        {
            /// <summary>随時</summary>
            [EnumDisplayName("随時")]
            Anytime = 0,

            /// <summary>1日</summary>
            [EnumDisplayName("1日")]
            OneDay = 1,

            /// <summary>2日</summary>
            [EnumDisplayName("2日")]
            TwoDays = 2,

            /// <summary>3日</summary>
            [EnumDisplayName("3日")]
            ThreeDays = 3,

            /// <summary>4日</summary>
            [EnumDisplayName("4日")]
            FourDays = 4,

            /// <summary>5日</summary>
            [EnumDisplayName("5日")]
            FiveDays = 5,

            /// <summary>6日</summary>
            [EnumDisplayName("6日")]
            SixDays = 6,

            /// <summary>7日</summary>
            [EnumDisplayName("7日")]
            SevenDays = 7,

            /// <summary>8日</summary>
            [EnumDisplayName("8日")]
            EightDays = 8,

            /// <summary>9日</summary>
            [EnumDisplayName("9日")]
            NineDays = 9,

            /// <summary>10日</summary>
            [EnumDisplayName("10日")]
            TenDays = 10,

            /// <summary>11日</summary>
            [EnumDisplayName("11日")]
            ElevenDays = 11,

            /// <summary>12日</summary>
            [EnumDisplayName("12日")]
            TwelveDays = 12,

            /// <summary>13日</summary>
            [EnumDisplayName("13日")]
            ThirteenDays = 13,

            /// <summary>14日</summary>
            [EnumDisplayName("14日")]
            FourteenDays = 14,

            /// <summary>15日</summary>
            [EnumDisplayName("15日")]
            FifteenDays = 15,

            /// <summary>16日</summary>
            [EnumDisplayName("16日")]
            SixteenDays = 16,

            /// <summary>17日</summary>
            [EnumDisplayName("17日")]
            SeventeenDays = 17,

            /// <summary>18日</summary>
            [EnumDisplayName("18日")]
            EighteenDays = 18,

            /// <summary>19日</summary>
            [EnumDisplayName("19日")]
            NineteenDays = 19,

            /// <summary>20日</summary>
            [EnumDisplayName("20日")]
            TwentyDays = 20,

            /// <summary>21日</summary>
            [EnumDisplayName("21日")]
            TwentyOneDays = 21,

            /// <summary>22日</summary>
            [EnumDisplayName("22日")]
            TwentyTwoDays = 22,

            /// <summary>23日</summary>
            [EnumDisplayName("23日")]
            TwentyThreeDays = 23,

            /// <summary>24日</summary>
            [EnumDisplayName("24日")]
            TwentyFourDays = 24,

            /// <summary>25日</summary>
            [EnumDisplayName("25日")]
            TwentyFiveDays = 25,

            /// <summary>26日</summary>
            [EnumDisplayName("26日")]
            TwentySixDays = 26,

            /// <summary>27日</summary>
            [EnumDisplayName("27日")]
            TwentySevenDays = 27,

            /// <summary>28日</summary>
            [EnumDisplayName("28日")]
            TwentyEightDays = 28,

            /// <summary>末締め</summary>
            [EnumDisplayName("末締め")]
            LastDay = 30,
        }

        /// <summary>
        /// 締め区分（closing_kubun）。一括・個別はTypeと同じ値です。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ClosingType
        {
            /// <summary>一括</summary>
            [EnumDisplayName("一括")]
            Bulk = 1,
            /// <summary>個別</summary>
            [EnumDisplayName("個別")]
            Individual = 2,
            /// <summary>総合計</summary>
            [EnumDisplayName("総合計")]
            TotalAll = 3,
        }

        /// <summary>
        /// 締め処理の状態
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Status
        {
            /// <summary>締め待ち</summary>
            [EnumDisplayName("締め待ち")]
            Waiting = 1,
        }

        /// <summary>
        /// 自社締日区分（closing_date_kubun）。日付の数値で、末締めはClosingDate.LastDayと同じ値です。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ModifyClosingDate
        {
            /// <summary>末締め</summary>
            [EnumDisplayName("末締め")]
            EndOfMonth = 30,
        }

    }
}

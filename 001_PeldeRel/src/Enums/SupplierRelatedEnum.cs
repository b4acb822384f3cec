using System.ComponentModel;

namespace PeldeRel.Enums
{
    // 取引先関連
    public static class SupplierRelatedEnum
    {
        /// <summary>
        /// 届け先区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DeliveryDestinationType
        {
            // 1:自社
            [EnumDisplayName("自社")]
            OwnCompany = 1,

            // 2:取引先
            [EnumDisplayName("取引先")]
            Supplier = 2,

            // 3:物件
            [EnumDisplayName("物件")]
            Property = 3,

            // 4:部門
            [EnumDisplayName("部門")]
            Department = 4,

            // 5:基本情報
            [EnumDisplayName("基本情報")]
            Base = 5,
        }

        // 区分
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Kbn
        {
            // 得意先
            [EnumDisplayName("得意先")]
            Customer = 1,

            // 仕入先
            [EnumDisplayName("仕入先")]
            Supplier = 2
        }

        // 支払日_日付
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PaymentDate
        {
            // 1日
            [EnumDisplayName("1日")]
            OneDay = 1,

            // 2日
            [EnumDisplayName("2日")]
            TwoDays,

            // 3日
            [EnumDisplayName("3日")]
            ThreeDays,

            // 4日
            [EnumDisplayName("4日")]
            FourDays,

            // 5日
            [EnumDisplayName("5日")]
            FiveDays,

            // 6日
            [EnumDisplayName("6日")]
            SixDays,

            // 7日
            [EnumDisplayName("7日")]
            SevenDays,

            // 8日
            [EnumDisplayName("8日")]
            EightDays,

            // 9日
            [EnumDisplayName("9日")]
            NineDays,

            // 10日
            [EnumDisplayName("10日")]
            TenDays,

            // 11日
            [EnumDisplayName("11日")]
            ElevenDays,

            // 12日
            [EnumDisplayName("12日")]
            TwelveDays,

            // 13日
            [EnumDisplayName("13日")]
            ThirteenDays,

            // 14日
            [EnumDisplayName("14日")]
            FourteenDays,

            // 15日
            [EnumDisplayName("15日")]
            FifteenDays,

            // 16日
            [EnumDisplayName("16日")]
            SixteenDays,

            // 17日
            [EnumDisplayName("17日")]
            SeventeenDays,

            // 18日
            [EnumDisplayName("18日")]
            EighteenDays,

            // 19日
            [EnumDisplayName("19日")]
            NineteenDays,

            // 20日
            [EnumDisplayName("20日")]
            TwentyDays,

            // 21日
            [EnumDisplayName("21日")]
            TwentyOneDays,

            // 22日
            [EnumDisplayName("22日")]
            TwentyTwoDays,

            // 23日
            [EnumDisplayName("23日")]
            TwentyThreeDays,

            // 24日
            [EnumDisplayName("24日")]
            TwentyFourDays,

            // 25日
            [EnumDisplayName("25日")]
            TwentyFiveDays,

            // 26日
            [EnumDisplayName("26日")]
            TwentySixDays,

            // 27日
            [EnumDisplayName("27日")]
            TwentySevenDays,

            // 28日
            [EnumDisplayName("28日")]
            TwentyEightDays,

            // 月末
            [EnumDisplayName("月末")]
            LastDay = 30
        }

        // 支払日_区分
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PaymentKbn
        {
            // 現金
            [EnumDisplayName("現金")]
            Cash = 1,

            // 掛
            [EnumDisplayName("掛")]
            Credit
        }

        // 支払月
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PaymentMonth
        {
            // 当月
            [EnumDisplayName("当月")]
            CurrentMonth = 1,

            // 翌月
            [EnumDisplayName("翌月")]
            NextMonth,

            // 翌々月
            [EnumDisplayName("翌々月")]
            MonthAfterNext
        }

        // 種別
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Type
        {
            // 継続
            [EnumDisplayName("継続")]
            Continuation = 1,

            // 一見
            [EnumDisplayName("一見")]
            Glimpse
        }

        /// <summary>
        /// 取引先種別ごとの締・支払の扱い（supplier_type。Typeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SupplierType
        {
            // 継続：締日・支払月・支払日あり
            [EnumDisplayName("継続")]
            InOutPay = (int)Type.Continuation,

            // 一見：締なし
            [EnumDisplayName("一見")]
            NoPay = (int)Type.Glimpse,
        }

        // 単価掛率
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum UnitPriceDecisionKbn
        {
            //単価
            [EnumDisplayName("単価")]
            UnitPrice = 1,

            // 掛率
            [EnumDisplayName("掛率")]
            MarkupRate
        }
    }
}

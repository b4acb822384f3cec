/*
 * Groups the deposit and withdrawal enums in one static class, each tagged with Japanese display
 * names through EnumDisplayName. Deposit and withdrawal kinds share members and codes, with gaps
 * at 4 and 7 and Other at 99, so values cannot be read as list positions. Two nested helpers give
 * the selection-list order, which differs from numeric order: Transfer (6) comes before Bill (3).
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Enums
{

    /// <summary>
    /// 入出金共通列挙型名前空間
    /// </summary>
    public static class DepositAndWithdrawalEnum
    {

        /// <summary>
        /// 区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Type
        {
            /// <summary>
            /// Inside this class, the name Type refers to this enum rather than System.Type.
            /// Individual is 0, so it is also the default value.
            /// </summary>
            [EnumDisplayName("個別")]
            Individual = 0,    // 個別
            [EnumDisplayName("一括")]
            Bulk = 1,		   // 一括
        }

        /// <summary>
        /// 入金区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DepositType
        {
            /// <summary>
            /// No member is 0, so default(DepositType) is not a defined value.
            /// </summary>
            [EnumDisplayName("現金")]
            Cash = 1, 	       // 現金
            [EnumDisplayName("小切手")]
            Check = 2,	       // 小切手
            [EnumDisplayName("手形")]
            Bill = 3,	       // 手形
            [EnumDisplayName("相殺")]
            Offsetting = 5,    // 相殺
            [EnumDisplayName("振込")]
            Transfer = 6,	   // 振込
            [EnumDisplayName("クレジット")]
            Credit = 8,	       // クレジット
            [EnumDisplayName("その他")]
            Other = 99		   // その他
        }

        /// <summary>
        /// 出金区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum WithdrawalType
        {
            [EnumDisplayName("現金")]
            Cash = 1, 	       // 現金
            [EnumDisplayName("小切手")]
            Check = 2,	       // 小切手
            [EnumDisplayName("手形")]
            Bill = 3,	       // 手形
            [EnumDisplayName("相殺")]
            Offsetting = 5,    // 相殺
            [EnumDisplayName("振込")]
            Transfer = 6,	   // 振込
            [EnumDisplayName("クレジット")]
            Credit = 8,	       // クレジット
            [EnumDisplayName("その他")]
            Other = 99		   // その他
        }

        /// <summary>
        /// 支払い区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PaymentType
        {
            /// <summary>
            /// Sales is 0 and so the default, unlike the deposit and withdrawal kinds, which start
            /// at 1.
            /// </summary>
            [EnumDisplayName("売上")]
            Sales = 0,		   // 売上
            [EnumDisplayName("前受金")]
            AdvanceReceived = 1,// 前受金
        }

        /// <summary>
        /// 入金区分選択リストを取得するメソッド
        /// </summary>
        public static class DepositTypeHelper
        {
            /// <summary>
            /// 選択リストに表示するenum値の一覧を返します。
            /// </summary>
            public static List<DepositType> GetDisplayList()
            {
                // A new list is built on each call, so callers may change it without affecting
                // later calls. The order Cash, Check, Transfer, Bill, Credit, Offsetting, Other
                // gives codes 1, 2, 6, 3, 8, 5, 99.
                var list = new List<DepositType>()
                {
                    DepositType.Cash,
                    DepositType.Check,
                    DepositType.Transfer,
                    DepositType.Bill,
                    DepositType.Credit,
                    DepositType.Offsetting,
                    DepositType.Other
                };
                return list;
            }
        }

        /// <summary>
        /// 出金区分選択リストを取得するメソッド
        /// </summary>
        public static class WithdrawalTypeHelper
        {
            /// <summary>
            /// 選択リストに表示するenum値の一覧を返します。
            /// </summary>
            public static List<WithdrawalType> GetDisplayList()
            {
                // Same order and codes as the deposit list, built fresh on each call.
                var list = new List<WithdrawalType>()
                {
                    WithdrawalType.Cash,
                    WithdrawalType.Check,
                    WithdrawalType.Transfer,
                    WithdrawalType.Bill,
                    WithdrawalType.Credit,
                    WithdrawalType.Offsetting,
                    WithdrawalType.Other
                };
                return list;
            }
        }
    }
}

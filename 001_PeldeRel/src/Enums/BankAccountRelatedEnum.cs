/*
 * Defines deposit kinds and the owner kind of a transfer account, each shown through
 * EnumDisplayNameConverter so the attribute text appears instead of the member name.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 銀行口座関連Enum
    /// </summary>
    public static class BankAccountRelatedEnum
    {
        /// <summary>
        /// 預金種目
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DepositTypes
        {
            [EnumDisplayName("普通")]
            Ordinary = 1,
            [EnumDisplayName("当座")]
            Current = 2,
            [EnumDisplayName("貯蓄")]
            Savings = 3,
        }

        /// <summary>
        /// 振込先口座の種別（伝票ヘッダのbilling_transfer_target_information）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BankAccountType
        {
            /// <summary>
            /// BillingTransferTarget casts its member from Department, so changing 2 here changes
            /// that enum's value too.
            /// </summary>
            [EnumDisplayName("自社")]
            OwnCompany = 1,
            [EnumDisplayName("部門")]
            Department = 2,
        }
    }
}

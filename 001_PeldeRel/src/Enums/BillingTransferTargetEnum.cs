using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 振込先情報Enum
    /// </summary>
    public static class BillingTransferTargetEnum
    {
        /// <summary>
        /// 請求書に印字する振込先（billing_transfer_target_information。BankAccountRelatedEnum.BankAccountTypeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BillingTransferTarget
        {
            // 請求先（部門）に設定されている振込先を使う
            [EnumDisplayName("請求先の設定")]
            CustomerSetting_Radio = (int)BankAccountRelatedEnum.BankAccountType.Department,
        }
    }
}

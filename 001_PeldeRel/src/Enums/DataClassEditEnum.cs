/*
 * Defines the delivery destination kinds of a slip header, each value taken from
 * SupplierRelatedEnum.DeliveryDestinationType so both enums share numbers. The None member has an
 * empty label, so the unset state displays as blank.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 伝票ヘッダ編集Enum
    /// </summary>
    public static class DataClassEditEnum
    {
        /// <summary>
        /// 届け先区分（d_target_type。SupplierRelatedEnum.DeliveryDestinationTypeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DTargetType
        {
            // 未設定
            [EnumDisplayName("")]
            None = 0,

            /// <summary>
            /// Each member casts a DeliveryDestinationType member to int, so renumbering that enum
            /// changes the values stored through this one; None at 0 is the only number fixed here.
            /// </summary>
            [EnumDisplayName("自社")]
            OwnCompany = (int)SupplierRelatedEnum.DeliveryDestinationType.OwnCompany,

            [EnumDisplayName("取引先")]
            Supplier = (int)SupplierRelatedEnum.DeliveryDestinationType.Supplier,

            [EnumDisplayName("物件")]
            Property = (int)SupplierRelatedEnum.DeliveryDestinationType.Property,

            [EnumDisplayName("部門")]
            Department = (int)SupplierRelatedEnum.DeliveryDestinationType.Department,

            // 伝票の基本情報（購買）の届け先
            [EnumDisplayName("基本情報")]
            Purchase = (int)SupplierRelatedEnum.DeliveryDestinationType.Base,
        }
    }
}

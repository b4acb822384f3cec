/*
 * Lists the kinds of data that can be imported, numbered 1 to 16 without gaps, each with a
 * Japanese label attached through EnumDisplayName. The TypeConverter attribute makes
 * TypeDescriptor.GetConverter return an EnumDisplayNameConverter for this type. Members fall into
 * a basic group (1 to 4), a price-and-rate group (5 to 10), two standalone kinds (11, 12) and an
 * opening-balance group (13 to 16).
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// Numbering starts at 1, so default(DataImportEnum), which is 0, matches no member and has no
    /// label.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DataImportEnum
    {
        // 基本
        [EnumDisplayName("取引先")]
        Suppliers = 1,
        [EnumDisplayName("取引先担当者")]
        SupplierStaffs = 2,
        [EnumDisplayName("商品")]
        Products = 3,
        [EnumDisplayName("品種")]
        Varieties = 4,

        // 単価掛率
        [EnumDisplayName("単価掛率-得意先別商品別掛率設定")]
        PriceRatesCustomerProductRateSettings = 5,
        /// <summary>
        /// Labels in a group repeat the group name before a hyphen, while Properties (11) and
        /// Lengths (12) carry no such prefix.
        /// </summary>
        [EnumDisplayName("単価掛率-仕入先別商品別掛率設定")]
        PriceRatesSupplierProductRateSettings = 6,
        [EnumDisplayName("単価掛率-得意先別商品別単価設定")]
        PriceRatesCustomerProductPriceSettings = 7,
        [EnumDisplayName("単価掛率-仕入先別商品別単価設定")]
        PriceRatesSupplierProductPriceSettings = 8,
        [EnumDisplayName("単価掛率-得意先別品種別掛率設定")]
        PriceRatesCustomerVarietyRateSettings = 9,
        [EnumDisplayName("単価掛率-仕入先別品種別掛率設定")]
        PriceRatesSupplierVarietyRateSettings = 10,

        [EnumDisplayName("物件")]
        Properties = 11,
        [EnumDisplayName("要尺")]
        Lengths = 12,

        //初回残高設定
        [EnumDisplayName("初回残高設定-初回残高請求額")]
        FirstBalanceSettingFirstBalanceBillingAmounts = 13,
        [EnumDisplayName("初回残高設定-初回残高支払額")]
        FirstBalanceSettingFirstBalancePaymentAmounts = 14,
        [EnumDisplayName("初回残高設定-初回残高売掛額")]
        FirstBalanceSettingFirstBalanceAccountsReceivables = 15,
        [EnumDisplayName("初回残高設定-初回残高買掛額")]
        FirstBalanceSettingFirstBalanceAccountsPayables = 16,
    }
}

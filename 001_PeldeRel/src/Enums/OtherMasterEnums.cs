/*
 * Collects small enums used across master screens: which list or dialog a search belongs to,
 * product categories, shipping destinations, product registration status, import targets and
 * target budget levels. Each is nested in the static class, registered with
 * EnumDisplayNameConverter and numbered on its own. Values and even member names overlap between
 * enums; Client is 11 in SearchType but 3 in Destination, so references must name the enum.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 単純マスタEnum群
    /// </summary>
    public static class OtherMasterEnums
    {
        /// <summary>
        /// 検索タイプ
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SearchType
        {
            /// <summary>
            /// SearchType runs from 1 to 20 without gaps. Values 8 to 10 are search dialogs rather
            /// than screens. Values 17 to 19 split the target budget master by department, staff
            /// and customer, separately from TargetBudgets (12).
            /// </summary>
            [EnumDisplayName("案件")]
            Project = 1,

            [EnumDisplayName("購買")]
            Purchase = 2,

            [EnumDisplayName("自社担当者マスタ")]
            OwnCompany = 3,

            [EnumDisplayName("部門マスタ")]
            Departments = 4,

            [EnumDisplayName("取引先マスタ")]
            Suppliers = 5,

            [EnumDisplayName("物件マスタ")]
            Properties = 6,

            [EnumDisplayName("商品マスタ")]
            Products = 7,

            [EnumDisplayName("ダイアログ:取引先検索")]
            SearchSuppliers = 8,

            [EnumDisplayName("ダイアログ:案件検索")]
            SearchProject = 9,

            [EnumDisplayName("ダイアログ:購買検索")]
            SearchPurchase = 10,

            /// <summary>
            /// Client (11) has its own display text here, unrelated to Destination.Client (3)
            /// further down.
            /// </summary>
            [EnumDisplayName("顧客管理")]
            Client = 11,

            [EnumDisplayName("目標予算マスタ")]
            TargetBudgets = 12,

            /// <summary>
            /// Deposits (13) and PaymentLumps (14) cover incoming and outgoing money.
            /// BillingSummaries (15) and PaymentSummaries (16) form the same pair for billing and
            /// payment data.
            /// </summary>
            [EnumDisplayName("入金マスタ")]
            Deposits = 13,

            [EnumDisplayName("出金マスタ")]
            PaymentLumps = 14,

            [EnumDisplayName("請求データマスタ")]
            BillingSummaries = 15,
            
            [EnumDisplayName("支払データマスタ")]
            PaymentSummaries = 16,

            [EnumDisplayName("目標予算マスタ:部門別")]
            TargetBudgetsDepartment = 17,

            [EnumDisplayName("目標予算マスタ:担当")]
            TargetBudgetsStaff = 18,

            [EnumDisplayName("目標予算マスタ:得意先")]
            TargetBudgetsSupplier = 19,

            /// <summary>
            /// ElectronicBooksPreservation is the highest value, 20.
            /// </summary>
            [EnumDisplayName("電子保存")]
            ElectronicBooksPreservation = 20,
        }

        /// <summary>
        /// 品種
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Category
        {
            /// <summary>
            /// Category is numbered 1 to 7 and has no zero member, so default(Category) is not a
            /// valid category.
            /// </summary>
            [EnumDisplayName("クロスA")]
            CrossA = 1,

            [EnumDisplayName("クロスB")]
            CrossB = 2,

            [EnumDisplayName("クッションフロア")]
            CushionFloor = 3,

            [EnumDisplayName("巾木")]
            TowelWood = 4,

            [EnumDisplayName("Pタイル")]
            PTile = 5,

            [EnumDisplayName("タイルカーペット")]
            TileCarpet = 6,

            [EnumDisplayName("カーペット")]
            Carpet = 7,
        }

        /// <summary>
        /// 発送先
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum Destination
        {
            /// <summary>
            /// This Destination and OutputSettingEnum.Destination are different types with
            /// different members and numbering. Value 1 is Customer here and Supplier there, though
            /// both display 得意先.
            /// </summary>
            [EnumDisplayName("得意先")]
            Customer = 1,

            [EnumDisplayName("納品先")]
            Delivery = 2,

            [EnumDisplayName("施主")]
            Client = 3,

            [EnumDisplayName("仕入先")]
            Supplier = 4,
        }

        /// <summary>
        /// 商品マスタ区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ProductStatus
        {
            /// <summary>
            /// 仮登録
            /// </summary>
            [EnumDisplayName("仮登録")]
            TempRegist = 0,

            /// <summary>
            /// 本登録
            /// </summary>
            [EnumDisplayName("本登録")]
            MainRegist = 1,
        }

        /// <summary>
        /// 取込対象
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ImportTarget
        {
            /// <summary>
            /// 取引先マスタ
            /// </summary>
            [EnumDisplayName("取引先マスタ")]
            SupplierMaster = 1,

            /// <summary>
            /// 取引先マスタ（取引先部門・担当者）
            /// </summary>
            [EnumDisplayName("取引先マスタ(取引先部門・担当者)")]
            BusinessPartnerDepartment = 2,

            /// <summary>
            /// 商品マスタ
            /// </summary>
            [EnumDisplayName("商品マスタ")]
            ProductMaster = 3,

            /// <summary>
            /// 品種マスタ
            /// </summary>
            [EnumDisplayName("品種マスタ")]
            VarietyMaster = 4,

            /// <summary>
            /// 取引先別商品別単価掛率マスタ
            /// </summary>
            [EnumDisplayName("取引先別商品別単価掛率マスタ")]
            UnitPriceMultiRateMasterByProduct = 5,

            /// <summary>
            /// 取引先別品種別掛率マスタ
            /// </summary>
            [EnumDisplayName("取引先別品種別掛率マスタ")]
            MultiplyRateMasterByType = 6,

            /// <summary>
            /// 物件マスタ
            /// </summary>
            [EnumDisplayName("物件マスタ")]
            PropertyMaster = 7,

            /// <summary>
            /// 要尺マスタ
            /// </summary>
            [EnumDisplayName("要尺マスタ")]
            ScaleMaster = 8,

            /// <summary>
            /// 初回残高請求額
            /// </summary>
            [EnumDisplayName("初回残高請求額")]
            BalanceBillingAmount = 9,

            /// <summary>
            /// 初回残高売掛額
            /// </summary>
            [EnumDisplayName("初回残高売掛額")]
            BalanceAccountsReceivable = 10,

            /// <summary>
            /// 初回残高支払額
            /// </summary>
            [EnumDisplayName("初回残高支払額")]
            BalancePaymentAmount = 11,

            /// <summary>
            /// 初回残高買掛額
            /// </summary>
            [EnumDisplayName("初回残高買掛額")]
            BalanceAccountsPayable = 12,
        }

        /// <summary>
        /// 目標予算区分
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BudgetType
        {
            /// <summary>
            /// BudgetType numbers the four budget levels: 1 company, 2 department, 3 staff, 4
            /// customer. Its values are unrelated to the target budget entries (12 and 17 to 19) in
            /// SearchType.
            /// </summary>
            [EnumDisplayName("自社目標予算")]
            OwnCompanyTargetBudget = 1,

            [EnumDisplayName("部門目標予算")]
            DeptTargetBudget = 2,

            [EnumDisplayName("担当目標予算")]
            ResponsibleTargetBudget = 3,

            [EnumDisplayName("得意先目標予算")]
            CustomerTargetBudget = 4,
        }
    }
}

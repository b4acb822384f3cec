namespace PeldeRel.Enums
{
    using System.ComponentModel;

    /// <summary>
    /// クライアント検索Enum
    /// </summary>
    public static class ClientSearchEnum
    {
        /// <summary>
        /// 表示項目
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum DispItem
        {
            /// <summary>[取引先]取引先コード</summary>
            [EnumDisplayName("[取引先]取引先コード")]
            AccountCode = 101,

            /// <summary>[取引先]取引先名</summary>
            [EnumDisplayName("[取引先]取引先名")]
            AccountName = 102,

            /// <summary>[取引先]取引先カナ</summary>
            [EnumDisplayName("[取引先]取引先カナ")]
            AccountKana = 103,

            /// <summary>[取引先]取引先略</summary>
            [EnumDisplayName("[取引先]取引先略")]
            AccountAbbreviation = 104,

            /// <summary>[取引先]得意先フラグ</summary>
            [EnumDisplayName("[取引先]得意先フラグ")]
            CustomerFlag = 105,

            /// <summary>[取引先]仕入先フラグ</summary>
            [EnumDisplayName("[取引先]仕入先フラグ")]
            SupplierFlag = 106,

            /// <summary>[取引先]取引先種別</summary>
            [EnumDisplayName("[取引先]取引先種別")]
            AccountType = 107,

            /// <summary>[取引先]見込み客フラグ</summary>
            [EnumDisplayName("[取引先]見込み客フラグ")]
            LeadFlag = 108,

            /// <summary>[取引先]取引停止フラグ</summary>
            [EnumDisplayName("[取引先]取引停止フラグ")]
            TradingStopFlag = 109,

            /// <summary>[取引先]郵便番号</summary>
            [EnumDisplayName("[取引先]郵便番号")]
            PostalCode = 110,

            /// <summary>[取引先]都道府県</summary>
            [EnumDisplayName("[取引先]都道府県")]
            Prefectures = 111,

            /// <summary>[取引先]住所</summary>
            [EnumDisplayName("[取引先]住所")]
            Address = 112,

            /// <summary>[取引先]連絡先</summary>
            [EnumDisplayName("[取引先]連絡先")]
            ContactAddress = 113,

            /// <summary>[取引先]Email</summary>
            [EnumDisplayName("[取引先]Email")]
            Email = 114,

            /// <summary>[取引先]URL</summary>
            [EnumDisplayName("[取引先]URL")]
            Url = 115,

            /// <summary>[取引先]情報源</summary>
            [EnumDisplayName("[取引先]情報源")]
            InformationSource = 116,

            /// <summary>[取引先]取引先ランク</summary>
            [EnumDisplayName("[取引先]取引先ランク")]
            AccountRank = 117,

            /// <summary>[取引先]顧客属性項目1</summary>
            [EnumDisplayName("[取引先]顧客属性項目1")]
            CAttributeItem1 = 118,

            /// <summary>[取引先]顧客属性項目2</summary>
            [EnumDisplayName("[取引先]顧客属性項目2")]
            CAttributeItem2 = 119,

            /// <summary>[取引先]顧客属性項目3</summary>
            [EnumDisplayName("[取引先]顧客属性項目3")]
            CAttributeItem3 = 120,

            /// <summary>[取引先]顧客属性項目4</summary>
            [EnumDisplayName("[取引先]顧客属性項目4")]
            CAttributeItem4 = 121,

            /// <summary>[取引先]顧客属性項目5</summary>
            [EnumDisplayName("[取引先]顧客属性項目5")]
            CAttributeItem5 = 122,

            /// <summary>[取引先]メモ</summary>
            [EnumDisplayName("[取引先]メモ")]
            Memo = 123,

            /// <summary>[取引先]最終売上日</summary>
            [EnumDisplayName("[取引先]最終売上日")]
            LastInvoiceDate = 124,

            /// <summary>[得意先]単価決定区分</summary>
            [EnumDisplayName("[得意先]単価決定区分")]
            CUnitPriceDeterminingKubun = 125,

            /// <summary>[得意先]標準販売掛率</summary>
            [EnumDisplayName("[得意先]標準販売掛率")]
            CStandardSalesMarkupRate = 126,

            /// <summary>[得意先]請求条件：締日</summary>
            [EnumDisplayName("[得意先]請求条件：締日")]
            CBillingConditionClosingDate = 127,

            /// <summary>[得意先]請求条件：入金月</summary>
            [EnumDisplayName("[得意先]請求条件：入金月")]
            CBillingConditionPaymentMonth = 128,

            /// <summary>[得意先]請求条件：入金日</summary>
            [EnumDisplayName("[得意先]請求条件：入金日")]
            CBillingConditionDueDate = 129,

            /// <summary>[得意先]与信限度額</summary>
            [EnumDisplayName("[得意先]与信限度額")]
            CCreditLimit = 130,

            /// <summary>[得意先]自社担当者</summary>
            [EnumDisplayName("[得意先]自社担当者")]
            COwnCompanyRepresentative = 131,

            /// <summary>[得意先]取引条件</summary>
            [EnumDisplayName("[得意先]取引条件")]
            CTradingCriteria = 132,

            /// <summary>[得意先]請求書発行フラグ</summary>
            [EnumDisplayName("[得意先]請求書発行フラグ")]
            CInvoicingFlag = 133,

            /// <summary>[得意先]課税区分</summary>
            [EnumDisplayName("[得意先]課税区分")]
            CTaxationKubun = 134,

            /// <summary>[得意先]課税単位</summary>
            [EnumDisplayName("[得意先]課税単位")]
            CTaxationUnit = 135,

            /// <summary>[得意先]税端数処理</summary>
            [EnumDisplayName("[得意先]税端数処理")]
            CTaxRounding = 136,

            /// <summary>[得意先]金額端数丸め</summary>
            [EnumDisplayName("[得意先]金額端数丸め")]
            RoundingCPriceFraction = 137,

            /// <summary>[得意先]金額端数処理</summary>
            [EnumDisplayName("[得意先]金額端数処理")]
            CPriceRounding = 138,

            /// <summary>[取引先]伝票ヘッダ集計区分1</summary>
            [EnumDisplayName("[取引先]伝票ヘッダ集計区分1")]
            CSlipAggregateKubun1 = 139,

            /// <summary>[取引先]伝票ヘッダ集計区分2</summary>
            [EnumDisplayName("[取引先]伝票ヘッダ集計区分2")]
            CSlipAggregateKubun2 = 140,

            /// <summary>[取引先]伝票ヘッダ集計区分3</summary>
            [EnumDisplayName("[取引先]伝票ヘッダ集計区分3")]
            CSlipAggregateKubun3 = 141,

            /// <summary>[取引先]伝票ヘッダ集計区分4</summary>
            [EnumDisplayName("[取引先]伝票ヘッダ集計区分4")]
            CSlipAggregateKubun4 = 142,

            /// <summary>[得意先]メモ</summary>
            [EnumDisplayName("[得意先]メモ")]
            CMemo = 143,

            /// <summary>[仕入先]単価決定区分</summary>
            [EnumDisplayName("[仕入先]単価決定区分")]
            SUnitPriceDetermination = 144,

            /// <summary>[仕入先]標準仕入掛率</summary>
            [EnumDisplayName("[仕入先]標準仕入掛率")]
            SStandardParchaseRate = 145,

            /// <summary>[仕入先]社会保険料率</summary>
            [EnumDisplayName("[仕入先]社会保険料率")]
            PurchaseSocialInsuranceRate = 146,

            /// <summary>[仕入先]支払条件：締日</summary>
            [EnumDisplayName("[仕入先]支払条件：締日")]
            SClosingDate = 147,

            /// <summary>[仕入先]支払条件：支払月</summary>
            [EnumDisplayName("[仕入先]支払条件：支払月")]
            SPaymentMonth = 148,

            /// <summary>[仕入先]支払条件：支払日</summary>
            [EnumDisplayName("[仕入先]支払条件：支払日")]
            SPaymentDay = 149,

            /// <summary>[仕入先]与信限度額</summary>
            [EnumDisplayName("[仕入先]与信限度額")]
            SCreditLimit = 150,

            /// <summary>[仕入先]自社担当者</summary>
            [EnumDisplayName("[仕入先]自社担当者")]
            SOwnCompanyRepresentative = 151,

            /// <summary>[仕入先]仕入区分</summary>
            [EnumDisplayName("[仕入先]仕入区分")]
            SParchaseCategory = 152,

            /// <summary>[仕入先]支払書発行フラグ</summary>
            [EnumDisplayName("[仕入先]支払書発行フラグ")]
            SInvoicingFlag = 153,

            /// <summary>[仕入先]課税区分</summary>
            [EnumDisplayName("[仕入先]課税区分")]
            STaxationKubun = 154,

            /// <summary>[仕入先]課税単位</summary>
            [EnumDisplayName("[仕入先]課税単位")]
            STaxationUnit = 155,

            /// <summary>[仕入先]税端数処理</summary>
            [EnumDisplayName("[仕入先]税端数処理")]
            STaxRounding = 156,

            /// <summary>[仕入先]金額端数丸め</summary>
            [EnumDisplayName("[仕入先]金額端数丸め")]
            RoundingSPriceFraction = 157,

            /// <summary>[仕入先]金額端数処理</summary>
            [EnumDisplayName("[仕入先]金額端数処理")]
            SPriceRounding = 158,

            /// <summary>[仕入先]メモ</summary>
            [EnumDisplayName("[仕入先]メモ")]
            SMemo = 159,

            /// <summary>[案件]案件No.</summary>
            [EnumDisplayName("[案件]案件No.")]
            ProProjectNo = 201,

            /// <summary>[案件]管理番号</summary>
            [EnumDisplayName("[案件]管理番号")]
            ProManagementNumber = 202,

            /// <summary>[案件]案件名</summary>
            [EnumDisplayName("[案件]案件名")]
            ProProjectTitle = 203,

            /// <summary>[案件]物件</summary>
            [EnumDisplayName("[案件]物件")]
            ProProperty = 204,

            /// <summary>[案件]納期</summary>
            [EnumDisplayName("[案件]納期")]
            ProDueDate = 205,

            /// <summary>[案件]得意先</summary>
            [EnumDisplayName("[案件]得意先")]
            ProCustomer = 206,

            /// <summary>[案件]得意先担当者</summary>
            [EnumDisplayName("[案件]得意先担当者")]
            ProCustomerRepresentative = 207,

            /// <summary>[案件]ステータス</summary>
            [EnumDisplayName("[案件]ステータス")]
            ProStatus = 208,

            /// <summary>[案件]納品先</summary>
            [EnumDisplayName("[案件]納品先")]
            ProDeliveryTarget = 209,

            /// <summary>[案件]納品先住所</summary>
            [EnumDisplayName("[案件]納品先住所")]
            ProDeliveryTargetAddress = 210,

            /// <summary>[案件]部門</summary>
            [EnumDisplayName("[案件]部門")]
            ProDept = 211,

            /// <summary>[案件]自社担当者</summary>
            [EnumDisplayName("[案件]自社担当者")]
            ProOwnCompanyRepresentative = 212,

            /// <summary>[案件]有効期限</summary>
            [EnumDisplayName("[案件]有効期限")]
            ProExpirationDate = 213,

            /// <summary>[案件]請求予定日</summary>
            [EnumDisplayName("[案件]請求予定日")]
            ProBillingExpectedDate = 214,

            /// <summary>[案件]税区分</summary>
            [EnumDisplayName("[案件]税区分")]
            ProTaxKubun = 215,

            /// <summary>[案件]税端数処理</summary>
            [EnumDisplayName("[案件]税端数処理")]
            ProTaxRounding = 216,

            /// <summary>[案件]集計区分1</summary>
            [EnumDisplayName("[案件]集計区分1")]
            ProAggregateKubun1 = 217,

            /// <summary>[案件]集計区分2</summary>
            [EnumDisplayName("[案件]集計区分2")]
            ProAggregateKubun2 = 218,

            /// <summary>[案件]集計区分3</summary>
            [EnumDisplayName("[案件]集計区分3")]
            ProAggregateKubun3 = 219,

            /// <summary>[案件]集計区分4</summary>
            [EnumDisplayName("[案件]集計区分4")]
            ProAggregateKubun4 = 220,

            /// <summary>[案件]案件メモ</summary>
            [EnumDisplayName("[案件]案件メモ")]
            ProProjectMemo = 221,

            /// <summary>[案件]案件摘要</summary>
            [EnumDisplayName("[案件]案件摘要")]
            ProProjectSummary = 222,

            /// <summary>[売上伝票ヘッダ]売上日</summary>
            [EnumDisplayName("[売上伝票ヘッダ]売上日")]
            ShSalesDate = 301,

            /// <summary>[売上伝票ヘッダ](税抜)合計金額</summary>
            [EnumDisplayName("[売上伝票ヘッダ](税抜)合計金額")]
            ShTaxExcludedTotalAmount = 302,

            /// <summary>[売上伝票ヘッダ]消費税金額</summary>
            [EnumDisplayName("[売上伝票ヘッダ]消費税金額")]
            ShConsumptionTaxAmount = 303,

            /// <summary>[売上伝票ヘッダ](税込)合計金額</summary>
            [EnumDisplayName("[売上伝票ヘッダ](税込)合計金額")]
            ShIncludingTaxTotalAmount = 304,

            /// <summary>[売上伝票ヘッダ]値引金額</summary>
            [EnumDisplayName("[売上伝票ヘッダ]値引金額")]
            ShDiscountAmount = 305,

            /// <summary>[売上伝票ヘッダ]案件粗利率</summary>
            [EnumDisplayName("[売上伝票ヘッダ]案件粗利率")]
            ShProjectGrossProfitRate = 306,

            /// <summary>[売上伝票ヘッダ]案件粗利金額</summary>
            [EnumDisplayName("[売上伝票ヘッダ]案件粗利金額")]
            ShProjectGrossProfitAmount = 307,

            /// <summary>[売上伝票明細]場所</summary>
            [EnumDisplayName("[売上伝票明細]場所")]
            SdLocation = 401,

            /// <summary>[売上伝票明細]箇所</summary>
            [EnumDisplayName("[売上伝票明細]箇所")]
            SdPlace = 402,

            /// <summary>[売上伝票明細]自社品番</summary>
            [EnumDisplayName("[売上伝票明細]自社品番")]
            SdOwnCompanyPartNumber = 403,

            /// <summary>[売上伝票明細]メーカー品番</summary>
            [EnumDisplayName("[売上伝票明細]メーカー品番")]
            SdMakerPartNumber = 404,

            /// <summary>[売上伝票明細]メーカー名</summary>
            [EnumDisplayName("[売上伝票明細]メーカー名")]
            SdMakerName = 405,

            /// <summary>[売上伝票明細]品名</summary>
            [EnumDisplayName("[売上伝票明細]品名")]
            SdProductName = 406,

            /// <summary>[売上伝票明細]規格</summary>
            [EnumDisplayName("[売上伝票明細]規格")]
            SdRegulations = 407,

            /// <summary>[売上伝票明細]品種</summary>
            [EnumDisplayName("[売上伝票明細]品種")]
            SdBreed = 408,

            /// <summary>[売上伝票明細]数量</summary>
            [EnumDisplayName("[売上伝票明細]数量")]
            SdQuantity = 409,

            /// <summary>[売上伝票明細]単位</summary>
            [EnumDisplayName("[売上伝票明細]単位")]
            SdUnit = 410,

            /// <summary>[売上伝票明細]単価</summary>
            [EnumDisplayName("[売上伝票明細]単価")]
            SdUnitPrice = 411,

            /// <summary>[売上伝票明細]金額</summary>
            [EnumDisplayName("[売上伝票明細]金額")]
            SdAmount = 412,

            /// <summary>[売上伝票明細]備考</summary>
            [EnumDisplayName("[売上伝票明細]備考")]
            SdRemarks = 413,

            // 顧客条件画面（V_2_2）の比較項目

            /// <summary>[取引先]取引先区分</summary>
            [EnumDisplayName("[取引先]取引先区分")]
            SupplierType = 1001,

            /// <summary>[取引先]取引先</summary>
            [EnumDisplayName("[取引先]取引先")]
            SupplierName = 1002,

            /// <summary>[取引先]取引先担当者</summary>
            [EnumDisplayName("[取引先]取引先担当者")]
            SupplierStaffName = 1003,

            /// <summary>[取引先]取引先郵便番号</summary>
            [EnumDisplayName("[取引先]取引先郵便番号")]
            SupplierPostalCode = 1004,

            /// <summary>[取引先]課税単位</summary>
            [EnumDisplayName("[取引先]課税単位")]
            SupplierTaxationUnit = 1005,

            /// <summary>[顧客]会社名区分</summary>
            [EnumDisplayName("[顧客]会社名区分")]
            CompanyName = 1006,

            /// <summary>[顧客]会社名カナ区分</summary>
            [EnumDisplayName("[顧客]会社名カナ区分")]
            CompanyKana = 1007,

            /// <summary>[顧客]会社名カナ区分1</summary>
            [EnumDisplayName("[顧客]会社名カナ区分1")]
            CompanyNameKanaNo1 = 1008,

            /// <summary>[顧客]会社名カナ区分2</summary>
            [EnumDisplayName("[顧客]会社名カナ区分2")]
            CompanyNameKanaNo2 = 1009,

            /// <summary>[顧客]顧客区分1</summary>
            [EnumDisplayName("[顧客]顧客区分1")]
            ClientNo1 = 1010,

            /// <summary>[顧客]顧客区分2</summary>
            [EnumDisplayName("[顧客]顧客区分2")]
            ClientNo2 = 1011,

            /// <summary>[顧客]顧客区分3</summary>
            [EnumDisplayName("[顧客]顧客区分3")]
            ClientNo3 = 1012,

            /// <summary>[顧客]自社担当者1</summary>
            [EnumDisplayName("[顧客]自社担当者1")]
            StaffNo1 = 1013,

            /// <summary>[顧客]自社担当者2</summary>
            [EnumDisplayName("[顧客]自社担当者2")]
            StaffNo2 = 1014,

            /// <summary>[顧客]システム区分1</summary>
            [EnumDisplayName("[顧客]システム区分1")]
            SystemNo1 = 1015,

            /// <summary>[顧客]業種中分類</summary>
            [EnumDisplayName("[顧客]業種中分類")]
            IndustryMiddleDategory = 1016,

            /// <summary>[顧客]個人区分</summary>
            [EnumDisplayName("[顧客]個人区分")]
            PersonalClassification = 1017,

            /// <summary>[顧客]旧分類</summary>
            [EnumDisplayName("[顧客]旧分類")]
            OldCategoryNo = 1018,

            /// <summary>[顧客]分類</summary>
            [EnumDisplayName("[顧客]分類")]
            CategoryNo = 1019,

            /// <summary>[顧客]変更前分類1</summary>
            [EnumDisplayName("[顧客]変更前分類1")]
            BeforeCategorys1 = 1020,

            /// <summary>[顧客]変更前分類2</summary>
            [EnumDisplayName("[顧客]変更前分類2")]
            BeforeCategorys2 = 1021,

            /// <summary>[顧客]変更前分類3</summary>
            [EnumDisplayName("[顧客]変更前分類3")]
            BeforeCategorys3 = 1022,

            /// <summary>[顧客]単価決定区分</summary>
            [EnumDisplayName("[顧客]単価決定区分")]
            UnitPriceDecisionKbn = 1023,

            /// <summary>[顧客]締日</summary>
            [EnumDisplayName("[顧客]締日")]
            ClosingDate = 1024,

            /// <summary>[顧客]入金月</summary>
            [EnumDisplayName("[顧客]入金月")]
            PaymentMonth = 1025,

            /// <summary>[顧客]入金日</summary>
            [EnumDisplayName("[顧客]入金日")]
            PaymentDate = 1026,

            /// <summary>[顧客]入金区分</summary>
            [EnumDisplayName("[顧客]入金区分")]
            PaymentKbn = 1027,

            /// <summary>[顧客]税区分</summary>
            [EnumDisplayName("[顧客]税区分")]
            TaxKbn = 1028,

            /// <summary>[顧客]課税単位</summary>
            [EnumDisplayName("[顧客]課税単位")]
            TaxationUnit = 1029,

            /// <summary>[顧客]税端数処理</summary>
            [EnumDisplayName("[顧客]税端数処理")]
            TaxRounding = 1030,

            /// <summary>[顧客]金額端数丸め</summary>
            [EnumDisplayName("[顧客]金額端数丸め")]
            AmountRoundDigits = 1031,

            /// <summary>[顧客]金額端数処理</summary>
            [EnumDisplayName("[顧客]金額端数処理")]
            AmountRounding = 1032,

            /// <summary>[顧客]ステータス</summary>
            [EnumDisplayName("[顧客]ステータス")]
            Status = 1033,

            /// <summary>[顧客]手数料計算日</summary>
            [EnumDisplayName("[顧客]手数料計算日")]
            CommissionFeeCalculationDate = 1034,

            /// <summary>[顧客]受付発生日</summary>
            [EnumDisplayName("[顧客]受付発生日")]
            AcceptanceAppearanceDate = 1035,

            /// <summary>[顧客]受付更新日時</summary>
            [EnumDisplayName("[顧客]受付更新日時")]
            AcceptanceUpdateTime = 1036,

            /// <summary>[商品]商品分類</summary>
            [EnumDisplayName("[商品]商品分類")]
            ProductClassification = 1037,

            /// <summary>[見積構成]品種</summary>
            [EnumDisplayName("[見積構成]品種")]
            EstimationCompositionVarietie = 1038,

            /// <summary>[見積構成]商品分類</summary>
            [EnumDisplayName("[見積構成]商品分類")]
            EstimationCompositionProductClassification = 1039,

            /// <summary>[案件伝票]単価決定区分</summary>
            [EnumDisplayName("[案件伝票]単価決定区分")]
            ProjectSlipUnitPriceDecisionKbn = 1040,

            /// <summary>[案件伝票]締日</summary>
            [EnumDisplayName("[案件伝票]締日")]
            ProjectSlipClosingDate = 1041,

            /// <summary>[案件伝票]入金月</summary>
            [EnumDisplayName("[案件伝票]入金月")]
            ProjectSlipPaymentMonth = 1042,

            /// <summary>[案件伝票]入金日</summary>
            [EnumDisplayName("[案件伝票]入金日")]
            ProjectSlipPaymentDate = 1043,

            /// <summary>[案件伝票]税区分</summary>
            [EnumDisplayName("[案件伝票]税区分")]
            ProjectSlipTaxKbn = 1044,

            /// <summary>[案件伝票]課税単位</summary>
            [EnumDisplayName("[案件伝票]課税単位")]
            ProjectSlipTaxationUnit = 1045,

            /// <summary>[案件伝票]税端数処理</summary>
            [EnumDisplayName("[案件伝票]税端数処理")]
            ProjectSlipTaxRounding = 1046,

            /// <summary>[案件伝票]金額端数丸め</summary>
            [EnumDisplayName("[案件伝票]金額端数丸め")]
            ProjectSlipAmountRoundDigits = 1047,

            /// <summary>[案件伝票]金額端数処理</summary>
            [EnumDisplayName("[案件伝票]金額端数処理")]
            ProjectSlipAmountRounding = 1048,

            /// <summary>[案件伝票]管理担当者</summary>
            [EnumDisplayName("[案件伝票]管理担当者")]
            ProjectSlipManagementPersonStaffNo = 1049,

            /// <summary>[案件伝票]分類</summary>
            [EnumDisplayName("[案件伝票]分類")]
            ProjectSlipCategoryNo = 1050,

            /// <summary>[案件伝票]変更前分類1</summary>
            [EnumDisplayName("[案件伝票]変更前分類1")]
            ProjectSlipBeforeCategorys1 = 1051,

            /// <summary>[案件伝票]変更前分類2</summary>
            [EnumDisplayName("[案件伝票]変更前分類2")]
            ProjectSlipBeforeCategorys2 = 1052,

            /// <summary>[案件伝票]部門</summary>
            [EnumDisplayName("[案件伝票]部門")]
            ProjectSlipDepartmentNo = 1053,

            /// <summary>[案件伝票]受付発生日</summary>
            [EnumDisplayName("[案件伝票]受付発生日")]
            ProjectSlipAcceptanceAppearanceDate = 1054,

            /// <summary>[案件伝票]更新日時</summary>
            [EnumDisplayName("[案件伝票]更新日時")]
            ProjectSlipUpdateTime = 1055,
        }

        /// <summary>
        /// 検索項目
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum SearchItem
        {
            /// <summary>取引先コード</summary>
            [EnumDisplayName("m_suppliers.supplier_cd")]
            MsSupplierCd = 101,

            /// <summary>取引先名</summary>
            [EnumDisplayName("m_suppliers.supplier_name")]
            MsSupplierName = 102,

            /// <summary>取引先カナ</summary>
            [EnumDisplayName("m_suppliers.supplier_kana")]
            MsSupplierKana = 103,

            /// <summary>取引先略</summary>
            [EnumDisplayName("m_suppliers.supplier_ryaku")]
            MsSupplierRyaku = 104,

            /// <summary>得意先フラグ</summary>
            [EnumDisplayName("m_suppliers.customer_flag")]
            MsCustomerFlag = 105,

            /// <summary>仕入先フラグ</summary>
            [EnumDisplayName("m_suppliers.supplier_flag")]
            MsSupplierFlag = 106,

            /// <summary>取引先種別</summary>
            [EnumDisplayName("m_suppliers.supplier_type")]
            MsSupplierType = 107,

            /// <summary>見込み客フラグ</summary>
            [EnumDisplayName("m_suppliers.prospect_flag")]
            MsProspectFlag = 108,

            /// <summary>取引停止フラグ</summary>
            [EnumDisplayName("m_suppliers.stop_flag")]
            MsStopFlag = 109,

            /// <summary>郵便番号</summary>
            [EnumDisplayName("m_suppliers.postal_code")]
            MsPostalCode = 110,

            /// <summary>都道府県</summary>
            [EnumDisplayName("m_suppliers.m_prefecture_id")]
            MsMPrefectureId = 111,

            /// <summary>住所</summary>
            [EnumDisplayName("m_suppliers.search_address")]
            MsSearchAddress = 112,

            /// <summary>連絡先</summary>
            [EnumDisplayName("m_suppliers.search_tel")]
            MsSearchTel = 113,

            /// <summary>Email</summary>
            [EnumDisplayName("m_suppliers.email")]
            MsEmail = 114,

            /// <summary>URL</summary>
            [EnumDisplayName("m_suppliers.url_address")]
            MsUrlAddress = 115,

            /// <summary>情報源</summary>
            [EnumDisplayName("m_suppliers.m_client_name_info")]
            MsMClientNameInfo = 116,

            /// <summary>取引先ランク</summary>
            [EnumDisplayName("m_suppliers.m_client_name_lank")]
            MsMClientNameLank = 117,

            /// <summary>顧客属性項目1</summary>
            [EnumDisplayName("m_suppliers.m_client_name_id1")]
            MsMClientNameId1 = 118,

            /// <summary>顧客属性項目2</summary>
            [EnumDisplayName("m_suppliers.m_client_name_id2")]
            MsMClientNameId2 = 119,

            /// <summary>顧客属性項目3</summary>
            [EnumDisplayName("m_suppliers.m_client_name_id3")]
            MsMClientNameId3 = 120,

            /// <summary>顧客属性項目4</summary>
            [EnumDisplayName("m_suppliers.m_client_name_id4")]
            MsMClientNameId4 = 121,

            /// <summary>顧客属性項目5</summary>
            [EnumDisplayName("m_suppliers.m_client_name_id5")]
            MsMClientNameId5 = 122,

            /// <summary>メモ</summary>
            [EnumDisplayName("m_suppliers.memo")]
            MsMemo = 123,

            /// <summary>最終売上日</summary>
            [EnumDisplayName("m_suppliers.last_project_slip_invoice_date")]
            MsLastProjectSlipInvoiceDate = 124,

            /// <summary>単価決定区分</summary>
            [EnumDisplayName("m_suppliers.c_unit_price_determination")]
            MsCUnitPriceDetermination = 125,

            /// <summary>標準販売掛率</summary>
            [EnumDisplayName("m_suppliers.c_standard_sales_rate")]
            MsCStandardSalesRate = 126,

            /// <summary>請求条件：締日</summary>
            [EnumDisplayName("m_suppliers.c_closing_date")]
            MsCClosingDate = 127,

            /// <summary>請求条件：入金月</summary>
            [EnumDisplayName("m_suppliers.c_payment_month")]
            MsCPaymentMonth = 128,

            /// <summary>請求条件：入金日</summary>
            [EnumDisplayName("m_suppliers.c_payment_day")]
            MsCPaymentDay = 129,

            /// <summary>与信限度額</summary>
            [EnumDisplayName("m_suppliers.c_credit_limit")]
            MsCCreditLimit = 130,

            /// <summary>自社担当者</summary>
            [EnumDisplayName("m_suppliers.c_m_own_company_staff_id")]
            MsCMOwnCompanyStaffId = 131,

            /// <summary>取引条件</summary>
            [EnumDisplayName("m_suppliers.c_m_system_name_id")]
            MsCMSystemNameId = 132,

            /// <summary>請求書発行フラグ</summary>
            [EnumDisplayName("m_suppliers.c_Invoice_flag")]
            MsCInvoiceFlag = 133,

            /// <summary>課税区分</summary>
            [EnumDisplayName("m_suppliers.c_tax_classification")]
            MsCTaxClassification = 134,

            /// <summary>課税単位</summary>
            [EnumDisplayName("m_suppliers.c_taxable_unit")]
            MsCTaxableUnit = 135,

            /// <summary>税端数処理</summary>
            [EnumDisplayName("m_suppliers.c_tax_fraction_processing")]
            MsCTaxFractionProcessing = 136,

            /// <summary>金額端数丸め</summary>
            [EnumDisplayName("m_suppliers.c_rounding_fractional")]
            MsCRoundingFractional = 137,

            /// <summary>金額端数処理</summary>
            [EnumDisplayName("m_suppliers.c_fractional_processing")]
            MsCFractionalProcessing = 138,

            /// <summary>伝票ヘッダ集計区分1</summary>
            [EnumDisplayName("m_suppliers.c_m_category_name_id1")]
            MsCMCategoryNameId1 = 139,

            /// <summary>伝票ヘッダ集計区分2</summary>
            [EnumDisplayName("m_suppliers.c_m_category_name_id2")]
            MsCMCategoryNameId2 = 140,

            /// <summary>伝票ヘッダ集計区分3</summary>
            [EnumDisplayName("m_suppliers.c_m_category_name_id3")]
            MsCMCategoryNameId3 = 141,

            /// <summary>伝票ヘッダ集計区分4</summary>
            [EnumDisplayName("m_suppliers.c_m_category_name_id4")]
            MsCMCategoryNameId4 = 142,

            /// <summary>得意先フラグのメモ</summary>
            [EnumDisplayName("m_suppliers.c_memo")]
            MsCMemo = 143,

            /// <summary>単価決定区分</summary>
            [EnumDisplayName("m_suppliers.s_unit_price_determination")]           
            MsSUnitPriceDetermination = 144,

            /// <summary>標準仕入掛率</summary>
            [EnumDisplayName("m_suppliers.s_standard_parchase_rate")]
            MsSStandardParchaseRate = 145,

            /// <summary>社会保険料率</summary>
            [EnumDisplayName("m_suppliers.purchase_social_insurance_charge_rate")]
            MsPurchaseSocialInsuranceChargeRate = 146,

            /// <summary>支払条件：締日</summary>
            [EnumDisplayName("m_suppliers.s_closing_date")]
            MsSClosingDate = 147,

            /// <summary>支払条件：支払月</summary>
            [EnumDisplayName("m_suppliers.s_payment_month")]
            MsSPaymentMonth = 148,

            /// <summary>支払条件：支払日</summary>
            [EnumDisplayName("m_suppliers.s_payment_day")]
            MsSPaymentDay = 149,

            /// <summary>与信限度額</summary>
            [EnumDisplayName("m_suppliers.s_credit_limit")]
            MsSCreditLimit = 150,

            /// <summary>自社担当者</summary>
            [EnumDisplayName("m_suppliers.s_m_own_company_staff_id")]
            MsSMOwnCompanyStaffId = 151,

            /// <summary>仕入区分</summary>
            [EnumDisplayName("m_suppliers.s_puchase_category")]
            MsSParchaseCategory = 152,

            /// <summary>支払書発行フラグ</summary>
            [EnumDisplayName("m_suppliers.s_payment_flag")]
            MsSPaymentFlag = 153,

            /// <summary>課税区分</summary>
            [EnumDisplayName("m_suppliers.s_tax_classification")]
            MsSTaxClassification = 154,

            /// <summary>課税単位</summary>
            [EnumDisplayName("m_suppliers.s_taxable_unit")]
            MsSTaxableUnit = 155,

            /// <summary>税端数処理</summary>
            [EnumDisplayName("m_suppliers.s_tax_fraction_processing")]
            MsSTaxFractionProcessing = 156,

            /// <summary>金額端数丸め</summary>
            [EnumDisplayName("m_suppliers.s_rounding_fractional")]
            MsSRoundingFractional = 157,

            /// <summary>金額端数処理</summary>
            [EnumDisplayName("m_suppliers.s_fractional_processing")]
            MsSFractionalProcessing = 158,

            /// <summary>仕入先のメモ</summary>
            [EnumDisplayName("m_suppliers.s_memo")]
            MsSMemo = 159,

            /// <summary>案件No.</summary>
            [EnumDisplayName("t_project_bases.project_code")]
            PbProjectCode = 201,

            /// <summary>管理番号</summary>
            [EnumDisplayName("t_project_bases.project_manage_code")]
            PbProjectManageCode = 202,

            /// <summary>案件名</summary>
            [EnumDisplayName("t_project_bases.project_name")]
            PbProjectName = 203,

            /// <summary>物件</summary>
            [EnumDisplayName("t_project_bases.m_property_id")]
            PbMPropertyId = 204,

            /// <summary>納期</summary>
            [EnumDisplayName("t_project_bases.delivery_date")]
            PbDeliveryDate = 205,

            /// <summary>得意先</summary>
            [EnumDisplayName("t_project_bases.m_supplier_id")]
            PbMSupplierId = 206,

            /// <summary>得意先担当者</summary>
            [EnumDisplayName("t_project_bases.m_supplier_staff_id")]
            PbMSupplierStaffId = 207,

            /// <summary>ステータス</summary>
            [EnumDisplayName("t_project_bases.status")]
            PbStatus = 208,

            /// <summary>納品先住所</summary>
            [EnumDisplayName("t_project_bases.d_search_address")]
            PbDSearchAddress = 210,

            /// <summary>部門</summary>
            [EnumDisplayName("t_project_bases.m_department_id")]
            PbMDepartmentId = 211,

            /// <summary>自社担当者</summary>
            [EnumDisplayName("t_project_bases.m_own_company_staff_id")]
            PbMOwnCompanyStaffId = 212,

            /// <summary>有効期限</summary>
            [EnumDisplayName("t_project_bases.expiration_date")]
            PbExpirationDate = 213,

            /// <summary>請求予定日</summary>
            [EnumDisplayName("t_project_bases.billing_expected_date")]
            PbBillingExpectedDate = 214,

            /// <summary>税区分</summary>
            [EnumDisplayName("t_project_bases.tax_classification")]
            PbTaxClassification = 215,

            /// <summary>税端数処理</summary>
            [EnumDisplayName("t_project_bases.tax_fraction_processing")]
            PbTaxFractionProcessing = 216,

            /// <summary>集計区分1</summary>
            [EnumDisplayName("t_project_bases.aggregate_type_1")]
            PbAggregateType1 = 217,

            /// <summary>集計区分2</summary>
            [EnumDisplayName("t_project_bases.aggregate_type_2")]
            PbAggregateType2 = 218,

            /// <summary>集計区分3</summary>
            [EnumDisplayName("t_project_bases.aggregate_type_3")]
            PbAggregateType3 = 219,

            /// <summary>集計区分4</summary>
            [EnumDisplayName("t_project_bases.aggregate_type_4")]
            PbAggregateType4 = 220,

            /// <summary>案件メモ</summary>
            [EnumDisplayName("t_project_bases.memo")]
            PbMemo = 221,

            /// <summary>案件摘要</summary>
            [EnumDisplayName("t_project_bases.summary")]
            PbSummary = 222,

            /// <summary>売上日</summary>
            [EnumDisplayName("t_project_slip_invoice_headers.status_date")]
            PshStatusDate = 301,

            /// <summary>(税抜)合計金額</summary>
            [EnumDisplayName("t_project_slip_invoice_headers.total_amount")]
            PshTotalAmount = 302,

            /// <summary>消費税金額</summary>
            [EnumDisplayName("t_project_slip_invoice_headers.tax_amount")]
            PshTaxAmount = 303,

            /// <summary>(税込)合計金額</summary>
            [EnumDisplayName("t_project_slip_invoice_headers.total_amount_tax_included")]
            PshTotalAmountTaxIncluded = 304,

            /// <summary>値引金額</summary>
            [EnumDisplayName("t_project_slip_invoice_headers.discount_amount")]
            PshDiscountAmount = 305,

            /// <summary>案件粗利率</summary>
            [EnumDisplayName("t_project_slip_invoice_headers.project_gross_profit_rate")]
            PshProjectGrossProfitRate = 306,

            /// <summary>案件粗利金額</summary>
            [EnumDisplayName("t_project_slip_invoice_headers.project_gross_profit_amount")]
            PshProjectGrossProfitAmount = 307,

            /// <summary>場所</summary>
            [EnumDisplayName("t_project_slip_invoice_details.event_place")]
            PsdEventPlace = 401,

            /// <summary>箇所</summary>
            [EnumDisplayName("t_project_slip_invoice_details.place")]
            PsdPlace = 402,

            /// <summary>自社品番</summary>
            [EnumDisplayName("t_project_slip_invoice_details.product_cd")]
            PsdProductCd = 403,

            /// <summary>メーカー品番</summary>
            [EnumDisplayName("t_project_slip_invoice_details.maker_cd")]
            PsdMakerCd = 404,

            /// <summary>メーカー名</summary>
            [EnumDisplayName("t_project_slip_invoice_details.maker_name")]
            PsdMakerName = 405,

            /// <summary>品名</summary>
            [EnumDisplayName("t_project_slip_invoice_details.product_name")]
            PsdProductName = 406,

            /// <summary>規格</summary>
            [EnumDisplayName("t_project_slip_invoice_details.standard")]
            PsdStandard = 407,

            /// <summary>品種</summary>
            [EnumDisplayName("t_project_slip_invoice_details.m_varietie_name")]
            PsdMVarietieName = 408,

            /// <summary>数量</summary>
            [EnumDisplayName("t_project_slip_invoice_details.quantity")]
            PsdQuantity = 409,

            /// <summary>単位</summary>
            [EnumDisplayName("t_project_slip_invoice_details.unit")]
            PsdUnit = 410,

            /// <summary>単価</summary>
            [EnumDisplayName("t_project_slip_invoice_details.price")]
            PsdPrice = 411,

            /// <summary>金額</summary>
            [EnumDisplayName("t_project_slip_invoice_details.amount")]
            PsdAmount = 412,

            /// <summary>備考</summary>
            [EnumDisplayName("t_project_slip_invoice_details.remark")]
            PsdRemark = 413,
        }

        /// <summary>
        /// 課税単位
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum TaxationUnit
        {
            /// <summary>一致検索</summary>
            [EnumDisplayName("一致検索")]
            MatchedSearch = 1,

            /// <summary>不一致検索</summary>
            [EnumDisplayName("不一致検索")]
            MismatchSearch = 2,

            /// <summary>入力なし</summary>
            [EnumDisplayName("入力なし")]
            NullSearch = 3,

            /// <summary>入力あり</summary>
            [EnumDisplayName("入力あり")]
            NotNullSearch = 4,

            /// <summary>以上</summary>
            [EnumDisplayName("以上")]
            OrMore = 5,

            /// <summary>以下</summary>
            [EnumDisplayName("以下")]
            Under = 6,

            /// <summary>未満</summary>
            [EnumDisplayName("未満")]
            LessThan = 7,

            /// <summary>超過</summary>
            [EnumDisplayName("超過")]
            Exceeding = 8,

            /// <summary>部分一致検索</summary>
            [EnumDisplayName("部分一致検索")]
            PartialMatching = 9,

            /// <summary>部分不一致検索</summary>
            [EnumDisplayName("部分不一致検索")]
            PartialMismatchSearch = 10,

            /// <summary>範囲指定検索</summary>
            [EnumDisplayName("範囲指定検索")]
            RangeSpecifiedSearch = 11,
        }

        /// <summary>
        /// 比較方法（比較値3）。TaxationUnitの比較方法と同じ値です。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CMP3
        {
            /// <summary>一致検索</summary>
            [EnumDisplayName("一致検索")]
            Is = 1,

            /// <summary>不一致検索</summary>
            [EnumDisplayName("不一致検索")]
            IsNot = 2,

            /// <summary>範囲指定検索</summary>
            [EnumDisplayName("範囲指定検索")]
            Between = 11,
        }


    }
}

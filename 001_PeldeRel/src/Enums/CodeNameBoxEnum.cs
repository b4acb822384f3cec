namespace PeldeRel.Enums
{
    /// <summary>
    /// コード名ボックスタイプEnum
    /// </summary>
    public static class CodeNameBoxEnum
    {
        /// <summary>
        /// コード名ボックスで使用するタイプ区分
        /// </summary>
        public enum Type
        {
            /// <summary>仕入先</summary>
            [EnumDisplayName("仕入先")]
            SupplierOnly = 0,

            /// <summary>得意先</summary>
            [EnumDisplayName("得意先")]
            CustomerOnly = 1,

            /// <summary>取引先</summary>
            [EnumDisplayName("取引先")]
            SupplierAndCustomer = 2,

            /// <summary>部門</summary>
            [EnumDisplayName("部門")]
            Department,

            /// <summary>自社担当者</summary>
            [EnumDisplayName("自社担当者")]
            OwnCompanyStaff,

            /// <summary>品種</summary>
            [EnumDisplayName("品種")]
            Variety,
            
            /// <summary>商品</summary>
            [EnumDisplayName("商品")]
            Product,

            /// <summary>商品</summary>
            [EnumDisplayName("商品")]
            ProductSaleOnly,

            /// <summary>商品</summary>
            [EnumDisplayName("商品")]
            ProductPurchaseOnly,

            /// <summary>物件</summary>
            [EnumDisplayName("物件")]
            Property,
            
            /// <summary>取引先担当者</summary>
            [EnumDisplayName("取引先担当者")]
            SupplierStaff,

            /// <summary>顧客関連名称</summary>
            [EnumDisplayName("顧客関連名称")]
            AggregateNames,

            /// <summary>システム名称</summary>
            [EnumDisplayName("システム名称")]
            SystemNames,

            /// <summary>集計区分名称</summary>
            [EnumDisplayName("集計区分名称")]
            CategoryNames,
            
            /// <summary>案件</summary>
            [EnumDisplayName("案件")]
            Project,
            
            /// <summary>購買</summary>
            [EnumDisplayName("購買")]
            Purchase,

            /// <summary>郵便番号</summary>
            [EnumDisplayName("郵便番号")]
            PostalCodes,

            /// <summary>顧客検索条件</summary>
            [EnumDisplayName("顧客検索条件")]
            SupplierSearchCondition,

            /// <summary>初回残高</summary>
            [EnumDisplayName("初回残高")]
            InitialBalance,

            /// <summary>銀行</summary>
            [EnumDisplayName("銀行")]
            Bank,
        }
    }
}

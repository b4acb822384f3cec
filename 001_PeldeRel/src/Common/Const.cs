/*
 * Holds the program's fixed values: timeouts and list limits, row and height settings for two grid
 * variants, the snake_case column keys of a project slip grid, lookup tables keyed by those
 * columns, print item numbers, grid layout strings, service addresses and keys. The column-key
 * constants link the parts. ProjectSlipItemList, ProjectSlipItemLengh and ProjectSlipItemTips all
 * use them as keys, so a lookup matches a key's text, not its C# identifier. The layout strings
 * come in pairs: a JSON array of column entries and an XML field layout with matching names. The
 * nested base address is read from another setting on each access rather than stored here.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Common
{
  /// <summary>
  /// Const fields are copied into each calling assembly at compile time, so a changed value reaches
  /// another assembly only after it is rebuilt. The static readonly dictionaries are built in the
  /// type initializer instead. A repeated key in any of their initializers makes Add throw, which
  /// surfaces as a TypeInitializationException on first use of those fields. Readonly fixes only
  /// the dictionary references, so their contents can still be changed at run time.
  /// </summary>
  public static class Const
  {
    /// <summary>
    /// タイムアウト時間をミリ秒で設定する。
    /// 10秒でタイムアウトしていたが処理に時間がかかる場合があるため、20秒に拡張しておいた。
    /// </summary>
    public const int THREAD_TIMEOUT = 20000;

    /// <summary>
    /// A plain count with no unit. Any code that checks against it compares against the number 50
    /// as it stands here.
    /// </summary>
    public const int ERRORLIST_LIMIT = 50;
    /// <summary>
    /// 999999999 is the largest nine-digit number and stays well below int.MaxValue (2147483647).
    /// Adding it to itself still fits (1999999998), but adding it a third time would pass
    /// int.MaxValue and overflow.
    /// </summary>
    public const int DISP_LIMIT = 999999999;
    /// <summary>
    /// The two characters of an empty JSON array. As a string it equals only this exact text, so "[
    /// ]" or "[]" followed by a newline is a different value.
    /// </summary>
    public const string NOT_RESPONSEBODY = "[]";
    /// <summary>
    /// Ends in a full-width colon with no space, so a name concatenated after it appears directly
    /// after the colon.
    /// </summary>
    public const  string LAST_UPD_LABEL = "最終更新者：";
    /// <summary>
    /// The project and purchase constants in each DEF and VER pair hold equal values but are
    /// separate, so changing one side leaves the other as it is.
    /// </summary>
    public const int PROJECT_DEF_LINE = 15;
    public const int PURCHASE_DEF_LINE = 15;
    public const int PROJECT_VER_LINE = 20;
    public const int PURCHASE_VER_LINE = 20;
    /// <summary>
    /// From DEF to VER the line count grows by 5 (15 to 20) and the height by 160 (268 to 428),
    /// which is 32 per added line. Nothing here ties a height to its line count, so editing one
    /// does not adjust the other.
    /// </summary>
    public const int PROJECT_DEF_HEIGHT = 268;
    public const int PURCHASE_DEF_HEIGHT = 268;
    public const int PROJECT_VER_HEIGHT = 428;
    public const int PURCHASE_VER_HEIGHT = 428;
    public const string DUMMY_DEPARTMENT_CODE = "00000";

    /// <summary>
    /// A key string; anything stored or looked up by it depends on this exact text, so changing it
    /// separates new lookups from data stored under the old text.
    /// </summary>
    public const string InfoKey = "LoginInfo";
    /// <summary>
    /// 案件分類の最大表示数
    /// </summary>
    public const int CATEGORY_MAX_DISPLAY = 17;

    /// <summary>
    /// ProjectSlipItemList uses nameof(IsChecked) as its key, which yields the identifier text
    /// "IsChecked". That key equals this constant only because the identifier and the value are
    /// spelled the same. Renaming the field or changing its value would break the match.
    /// </summary>
    public const string IsChecked = "IsChecked";

    /// <summary>
    /// Each of these constants holds one column key as snake_case text. The three dictionaries
    /// below use these constants, not literals, as keys, so changing a value here changes the key
    /// in every table at once.
    /// </summary>
    public const string headingFlag = "heading_flag";
    public const string row_number = "row_number";
    public const string t_projectBaseId = "t_project_base_id";
    public const string projectCode = "project_code";
    public const string eventPlace = "event_place";
    public const string nameType = "name_type";
    public const string place = "place";
    public const string productCd = "product_cd";
    public const string makerCd = "maker_cd";
    public const string makerName = "maker_name";
    /// <summary>
    /// m_productId, m_varietyId and t_projectBaseId keep their table-style prefixes in both
    /// identifier and text. Together with varietyType, they are the four keys given the
    /// int.MaxValue, int.MinValue pair in ProjectSlipItemLengh.
    /// </summary>
    public const string m_productId = "m_product_id";
    public const string productName = "product_name";
    public const string standard = "standard";
    public const string m_varietyId = "m_variety_id";
    /// <summary>
    /// The text carries an m_ prefix that the identifier lacks, while m_varietyId above keeps the
    /// prefix in both.
    /// </summary>
    public const string varietyName = "m_variety_name";
    public const string quantity = "quantity";
    public const string unitName = "unit_name";
    public const string price = "price";
    public const string amount = "amount";
    public const string remark = "remark";
    public const string retailPriceUnitPrice = "retail_price_unit_price";
    public const string taxClassification = "tax_classification";
    public const string rate = "rate";
    public const string lineGrossProfit = "line_gross_profit";
    public const string m_taxId = "m_tax_id";
    public const string taxRate = "tax_rate";
    public const string courtProductivityRate = "court_productivity_rate";
    public const string exceptLegalFlag = "except_legal_flag";
    public const string costInputParentRow = "cost_input_parent_row";
    public const string displayFlag = "display_flag";
    /// <summary>
    /// Both insurance keys begin with "purchase_" although their identifiers do not. The flag key
    /// is the rate key with "_flag" appended.
    /// </summary>
    public const string insuranceChargeRate = "purchase_social_insurance_charge_rate";
    public const string insuranceChargeRateFlag = "purchase_social_insurance_charge_rate_flag";
    public const string varietyType = "variety_type";
    public const string calculationSetting = "calculation_setting";
    public const string purchaseSupplierId = "purchase_supplier_id";
    public const string purchaseSupplierCd = "purchase_supplier_cd";
    public const string purchaseSupplierName = "purchase_supplier_name";
    public const string orderFlag = "order_flag";
    public const string handoverFlag = "handover_flag";
    public const string orderTime = "order_time";
    public const string orderLoginUserName = "order_login_user_name";
    /// <summary>
    /// copyButton has a header in ProjectSlipItemList but no entry in either size table, so it must
    /// be read there with a checked lookup.
    /// </summary>
    public const string copyButton = "copy_button";
    /// <summary>
    /// The text "tab_id" is unrelated to the identifier costTabKubun. Data rows are matched on
    /// "tab_id".
    /// </summary>
    public const string costTabKubun = "tab_id";

    /// <summary>
    /// Maps each of the 44 column keys to its header text, covering every column constant declared
    /// above. Dictionary's default comparer is ordinal and case-sensitive, so a key that differs
    /// only in case, such as "Row_Number", finds no header.
    /// </summary>
    public static readonly Dictionary<string, string> ProjectSlipItemList = new Dictionary<string, string>
    {
      { nameof(IsChecked), "対象" },
      { row_number, "No" },
      { headingFlag, "見出" },
      { nameType, "区分" },
      { eventPlace, "場所" },
      { place, "箇所" },
      { productCd, "自社品番" },
      { makerCd, "メーカー品番" },
      { makerName, "メーカー名" },
      { m_productId, "商品ID" },
      { productName, "品名" },
      { standard, "品番／規格" },
      { m_varietyId, "品種ID" },
      { varietyName, "品種名" },
      { quantity, "数量" },
      { unitName, "単位" },
      { price, "単価" },
      { amount, "金額" },
      { remark, "備考" },
      { retailPriceUnitPrice, "上代" },
      { taxClassification, "課税区分" },
      { courtProductivityRate, "平均歩掛率" },
      { rate, "掛率" },
      { lineGrossProfit, "行単位粗利" },
      { m_taxId, "消費税" },
      { taxRate, "消費税率" },
      { exceptLegalFlag, "法福" },
      { costInputParentRow, "行原価" },
      { displayFlag, "表示" },
      { projectCode, "案件No." },
      { t_projectBaseId, "案件ID" },
      { insuranceChargeRate, "社会保険料率" },
      { insuranceChargeRateFlag, "変更可フラグ" },
      { varietyType, "品種区分" },
      { calculationSetting, "要尺設定" },
      { purchaseSupplierId, "仕入先ID" },
      { purchaseSupplierCd, "仕入先コード" },
      { purchaseSupplierName, "仕入先名" },
      { orderFlag, "発注" },
      { handoverFlag, "引継" },
      { orderTime, "発注日時" },
      { orderLoginUserName, "発注者" },
      { copyButton, "明細から" },
      { costTabKubun, "原価区分" },
    };

    /// <summary>
    /// Holds an int pair for 29 of the 44 column keys. The other 15, such as row_number, nameType,
    /// orderFlag and copyButton, have no entry, and the indexer throws KeyNotFoundException for
    /// them, so they need TryGetValue or ContainsKey. Most pairs have 0 as the second value, but
    /// quantity (16, 2), rate (3, 2) and taxRate (3, 2) do not. Arithmetic on the int.MaxValue and
    /// int.MinValue entries can overflow: int.MaxValue + 1 wraps to int.MinValue in an unchecked
    /// context.
    /// </summary>
    public static readonly Dictionary<string, Tuple<int, int>> ProjectSlipItemLengh = new Dictionary<string, Tuple<int, int>>
    {
      { eventPlace, new Tuple<int, int>(255, 0) },
      { place, new Tuple<int, int>(255, 0) },
      { productCd, new Tuple<int, int>(40, 0) },
      { makerCd, new Tuple<int, int>(40, 0) },
      { makerName, new Tuple<int, int>(50, 0) },
      { productName, new Tuple<int, int>(255, 0) },
      { standard, new Tuple<int, int>(255, 0) },
      { varietyName, new Tuple<int, int>(50, 0) },
      { quantity, new Tuple<int, int>(16, 2) },
      { unitName, new Tuple<int, int>(5, 0) },
      { price, new Tuple<int, int>(18, 0) },
      { amount, new Tuple<int, int>(18, 0) },
      { remark, new Tuple<int, int>(4000, 0) },
      { retailPriceUnitPrice, new Tuple<int, int>(18, 0) },
      { courtProductivityRate, new Tuple<int, int>(3, 0) },
      { rate, new Tuple<int, int>(3, 2) },
      { taxRate, new Tuple<int, int>(3, 2) },
      { m_productId, new Tuple<int, int>(int.MaxValue, int.MinValue) },
      { m_varietyId, new Tuple<int, int>(int.MaxValue, int.MinValue) },
      { projectCode, new Tuple<int, int>(10, 0) },
      { t_projectBaseId, new Tuple<int, int>(int.MaxValue, int.MinValue) },
      { insuranceChargeRate, new Tuple<int, int>(3, 0) },
      { insuranceChargeRateFlag, new Tuple<int, int>(1, 0) },
      { varietyType, new Tuple<int, int>(int.MaxValue, int.MinValue) },
      { calculationSetting, new Tuple<int, int>(4000, 0) },
      { purchaseSupplierCd, new Tuple<int, int>(12, 0) },
      { purchaseSupplierName, new Tuple<int, int>(80, 0) },
      { orderTime, new Tuple<int, int>(50, 0) },
      { orderLoginUserName, new Tuple<int, int>(50, 0) },
    };

    /// <summary>
    /// Covers only ten keys, eventPlace through remark, so any other column key needs a checked
    /// lookup. Most pairs hold two equal numbers, but productName maps to (20, 30) and standard to
    /// (16, 20). remark maps to (0, 0).
    /// </summary>
    public static readonly Dictionary<string, Tuple<int, int>> ProjectSlipItemTips = new Dictionary<string, Tuple<int, int>>
    {
      { eventPlace, new Tuple<int, int>(10, 10) },
      { place, new Tuple<int, int>(6, 6) },
      { makerName, new Tuple<int, int>(20, 20) },
      { productName, new Tuple<int, int>(20, 30) },
      { standard, new Tuple<int, int>(16, 20) },
      { quantity, new Tuple<int, int>(7, 7) },
      { unitName, new Tuple<int, int>(5, 5) },
      { price, new Tuple<int, int>(8, 8) },
      { amount, new Tuple<int, int>(9, 9) },
      { remark, new Tuple<int, int>(0, 0) },
    };

    /// <summary>
    /// Keyed by the integers 1 through 8 rather than by column keys, so 0 or any number above 8 has
    /// no entry. Entries 2, 3, 4 and 7 each hold one zero; for example, 2 maps to (0, 18) and 7 to
    /// (72, 0).
    /// </summary>
    public static readonly Dictionary<int, Tuple<int, int>> ProjectSlipRemarksTips = new Dictionary<int, Tuple<int, int>>
    {
      {1, new Tuple<int,int>(18, 16) },
      {2, new Tuple<int,int>(0, 18) },
      {3, new Tuple<int,int>(0, 18) },
      {4, new Tuple<int,int>(18, 0) },
      {5, new Tuple<int,int>(32, 20) },
      {6, new Tuple<int,int>(12, 20) },
      {7, new Tuple<int,int>(72, 0) },
      {8, new Tuple<int,int>(52, 20) },
    };

    /// <summary>
    /// 対象
    /// </summary>
    public const int IsCheckedWidth = 58;

    /// <summary>
    /// 案件No
    /// </summary>
    public const int projectCodeWidth = 80;

    /// <summary>
    /// 見出幅
    /// </summary>
    public const int headingFlagWidth = 40;

    /// <summary>
    /// 区分幅
    /// </summary>
    public const int nameTypeWidth = 80;

    /// <summary>
    /// 自社品番
    /// </summary>
    public const int productCdWidth = 82;

    /// <summary>
    /// 商品ID
    /// </summary>
    public const int productIdWidth = 0;

    /// <summary>
    /// 複製ボタン
    /// </summary>
    public const int copyButtonWidth = 58;

    /// <summary>
    /// 原価区分
    /// </summary>
    public const int costTabKubunWidth = 80;

    /// <summary>
    /// 品種ID
    /// </summary>
    public const int m_varietyIdWidth = 0;

    /// <summary>
    /// 品種名
    /// </summary>
    public const int varietyNameWidth = 80;

    /// <summary>
    /// 上代
    /// </summary>
    public const int retailPriceUnitPriceWidth = 60;

    /// <summary>
    /// 掛率
    /// </summary>
    public const int rateWidth = 60;

    /// <summary>
    /// 消費税
    /// </summary>
    public const int m_taxIdWidth = 80;

    /// <summary>
    /// 消費税率
    /// </summary>
    public const int taxRateWidth = 60;

    /// <summary>
    /// 平均歩掛率
    /// </summary>
    public const int courtProductivityRateWidth = 80;

    /// <summary>
    /// 表示
    /// </summary>
    public const int displayFlagWidth = 40;

    /// <summary>
    /// 社会保険料率
    /// </summary>
    public const int insuranceChargeRateWidth = 100;

    /// <summary>
    /// 仕入先コード
    /// </summary>
    public const int purchaseSupplierCdWidth = 110;

    /// <summary>
    /// 仕入先名
    /// </summary>
    public const int purchaseSupplierNameWidth = 100;

    /// <summary>
    /// 発注
    /// </summary>
    public const int orderFlagWidth = 40;

    /// <summary>
    /// 引継
    /// </summary>
    public const int handoverFlagWidth = 40;

    /// <summary>
    /// 発注日時
    /// </summary>
    public const int orderTimeWidth = 120;

    /// <summary>
    /// 発注者
    /// </summary>
    public const int orderLoginUserNameWidth = 60;

    /// <summary>
    /// 行原価
    /// </summary>
    public const int costInputParentRowWidth = 60;

    public const string PasswordReissueUserId = "sample_account";

    public const string PasswordReissueUserPassword = "<PASSWORD_REISSUE_PASSWORD>";

    public const string GoogleKey = "GoogleWebView";
    public const string CredentialKey = "credential";

    /// <summary>
    /// LOGIN_PATH begins with the whole of ACCOUNT_PATH, so a StartsWith test against ACCOUNT_PATH
    /// is also true for the sign-in address. LOGOUT_PATH is on a different host and does not share
    /// that prefix.
    /// </summary>
    public const string LOGIN_PATH = "https://accounts.google.com/signin";
    public const string ACCOUNT_PATH = "https://accounts.google.com/";
    public const string LOGOUT_PATH = "https://www.google.com/accounts/Logout";

    /// <summary>
    /// Ends with "folders/", so a folder identifier can be appended by plain concatenation.
    /// MYDRIVE_PATH, by contrast, has no trailing slash.
    /// </summary>
    public const string DRIVE_PATH = "https://drive.google.com/drive/folders/";

    public const string MYDRIVE_PATH = "https://drive.google.com/drive/my-drive";

    public const string CALENDER_PATH = "https://drive.google.com/drive/my-drive";

    // 印刷フラグ
    public const int PRINT_FLAG_ON = 1;
    /// <summary>
    /// On is 1 and off is 0, so an int flag holding any other value equals neither constant.
    /// </summary>
    public const int PRINT_FLAG_OFF = 0;
    // 印刷データ格納カラム数の上限値
    public const int UPPER_LIMIT_PRINT_FLAG_ON = 6;
    // 印刷項目フラグ
    public const int PRINT_REPRESENTATIVE_NAME_FLAG = 1;
    /// <summary>
    /// The print item numbers run from 1 through 12 with no gaps, and each is distinct. A new item
    /// needs an unused number, such as 13, to stay distinguishable from the rest.
    /// </summary>
    public const int PRINT_INVOICE_NUMBER_FLAG = 2;
    public const int PRINT_POSTAL_CODE_FLAG = 3;
    public const int PRINT_ADDRESS1_FLAG = 4;
    public const int PRINT_ADDRESS2_FLAG = 5;
    public const int PRINT_TEL_FAX_FLAG = 6;
    /// <summary>
    /// The six own-company info items take 7 through 12, so INFOn has the value n + 6; for example,
    /// INFO3 is 9 and INFO6 is 12.
    /// </summary>
    public const int PRINT_OWN_COMPANIES_INFO1_FLAG = 7;
    public const int PRINT_OWN_COMPANIES_INFO2_FLAG = 8;
    public const int PRINT_OWN_COMPANIES_INFO3_FLAG = 9;
    public const int PRINT_OWN_COMPANIES_INFO4_FLAG = 10;
    public const int PRINT_OWN_COMPANIES_INFO5_FLAG = 11;
    public const int PRINT_OWN_COMPANIES_INFO6_FLAG = 12;
    /// <summary>
    /// A JSON array of 17 project-list column entries in row 0, with Column running from 0 through
    /// 16 and every span equal to 1. Width is written as a JSON string while Column and the spans
    /// are numbers, so a reader of this text must accept both kinds. Names and widths match the
    /// fields of ProjectDefaultSetElectronic one for one, but nothing links the two strings, so an
    /// edit to one leaves the other unchanged.
    /// </summary>
    public const string ProjectFieldSetElectronic = "[{\"Name\":\"OpenDetail\",\"Width\":\"60\",\"Column\":0,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"OpenElectronic\",\"Width\":\"60\",\"Column\":1,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"案件No.\",\"Width\":\"100\",\"Column\":2,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"枝番\",\"Width\":\"50\",\"Column\":3,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"案件名\",\"Width\":\"300\",\"Column\":4,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"物件名\",\"Width\":\"300\",\"Column\":5,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"管理番号\",\"Width\":\"100\",\"Column\":6,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"得意先コード\",\"Width\":\"120\",\"Column\":7,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"得意先名\",\"Width\":\"220\",\"Column\":8,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"自社担当者\",\"Width\":\"140\",\"Column\":9,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"ステータス\",\"Width\":\"100\",\"Column\":10,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"見積金額\",\"Width\":\"110\",\"Column\":11,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"受注金額\",\"Width\":\"110\",\"Column\":12,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"売上金額\",\"Width\":\"110\",\"Column\":13,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"入金金額\",\"Width\":\"110\",\"Column\":14,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"請求状況\",\"Width\":\"110\",\"Column\":15,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"日付\",\"Width\":\"100\",\"Column\":16,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1}]";
    /// <summary>
    /// An XML field layout keyed t_project_bases. Its fieldList pairs each header with a data
    /// column in the form header;String;unbound;column, and its 17 field elements set visibility,
    /// widths and grid position. 受注金額 and 入金金額 start Collapsed, while the other fields are Visible.
    /// The whole document is one C# literal, so every inner quote must stay escaped with a
    /// backslash or the string ends early and the file no longer compiles.
    /// </summary>
    public const string ProjectDefaultSetElectronic = "<?xml version =\"1.0\" encoding=\"utf-8\"?><xamDataPresenter version = \"20.2.20202.38\" formatVersion=\"2.1\">  <fieldLayouts>    <fieldLayout key = \"t_project_bases\" orientation=\"Vertical\" fieldList=\"案件No.;String;unbound;project_code, 枝番;String;unbound;branch_number, 案件名;String;unbound;project_name, 物件名;String;unbound;property_name, 管理番号;String;unbound;project_manage_code, 得意先コード;String;unbound;supplier_code, 得意先名;String;unbound;supplier_name, 自社担当者;String;unbound;own_staff_name, ステータス;String;unbound;disp_status, 見積金額;String;unbound;estimate_total_amount_tax_included, 受注金額;String;unbound;sale_total_amount_tax_included, 売上金額;String;unbound;invoice_total_amount_tax_included, 入金金額;String;unbound;total_allocations_amount, 請求状況;String;unbound;invoice_print_disp, 日付;String;unbound;status_date, OpenDetail\">      <fields>        <field id = \"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"1\" name=\"OpenElectronic\" extendedInfo=\"OpenElectronic\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"2\" name=\"案件No.\" extendedInfo=\"案件No.;String;unbound;project_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"3\" name=\"枝番\" extendedInfo=\"枝番;String;unbound;branch_number\" Visibility=\"Visible\" cellWidth=\"50\" labelWidth=\"50\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"4\" name=\"案件名\" extendedInfo=\"案件名;String;unbound;project_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"5\" name=\"物件名\" extendedInfo=\"物件名;String;unbound;property_name\" Visibility=\"Visible\" cellWidth=\"300\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"6\" name=\"管理番号\" extendedInfo=\"管理番号;String;unbound;project_manage_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"7\" name=\"得意先コード\" extendedInfo=\"得意先コード;String;unbound;supplier_code\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"8\" name=\"得意先名\" extendedInfo=\"得意先名;String;unbound;supplier_name\" Visibility=\"Visible\" cellWidth=\"220\" labelWidth=\"220\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"9\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;own_staff_name\" Visibility=\"Visible\" cellWidth=\"140\" labelWidth=\"140\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"10\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;disp_status\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"true\" />        <field id = \"11\" name=\"見積金額\" extendedInfo=\"見積金額;String;unbound;estimate_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"12\" name=\"受注金額\" extendedInfo=\"受注金額;String;unbound;sale_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"13\" name=\"売上金額\" extendedInfo=\"売上金額;String;unbound;invoice_total_amount_tax_included\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"14\" name=\"入金金額\" extendedInfo=\"入金金額;String;unbound;total_allocations_amount\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"14\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"15\" name=\"請求状況\" extendedInfo=\"請求状況;String;unbound;invoice_print_disp\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"30\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"15\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id = \"16\" name=\"日付\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"16\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />      </fields>    </fieldLayout>  </fieldLayouts></xamDataPresenter>";
    /// <summary>
    /// The purchase-list counterpart of ProjectFieldSetElectronic: 14 entries with Column running
    /// from 0 through 13. Each Width equals the cellWidth of the same-named field in
    /// PurchaseDefaultSetElectronic, so the two strings must be kept in step by hand.
    /// </summary>
    public const string PurchaseFieldSetElectronic = "[{\"Name\":\"OpenDetail\",\"Width\":\"55\",\"Column\":0,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"OpenElectronic\",\"Width\":\"60\",\"Column\":1,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"購買No.\",\"Width\":\"100\",\"Column\":2,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"購買案件名\",\"Width\":\"310\",\"Column\":3,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"物件名\",\"Width\":\"170\",\"Column\":4,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"仕入先コード\",\"Width\":\"120\",\"Column\":5,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"仕入先名\",\"Width\":\"240\",\"Column\":6,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"管理番号\",\"Width\":\"180\",\"Column\":7,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"自社担当者\",\"Width\":\"170\",\"Column\":8,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"ステータス\",\"Width\":\"100\",\"Column\":9,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"発注状況\",\"Width\":\"100\",\"Column\":10,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"発注金額\",\"Width\":\"110\",\"Column\":11,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"仕入金額\",\"Width\":\"110\",\"Column\":12,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"日付\",\"Width\":\"100\",\"Column\":13,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1}]";
    /// <summary>
    /// A field layout keyed t_purchase_bases with 14 fields, where 発注金額 and 仕入金額 start Collapsed.
    /// Several fields have a labelWidth different from their cellWidth; for example, 仕入先名 has
    /// cellWidth 240 and labelWidth 120.
    /// </summary>
    public const string PurchaseDefaultSetElectronic = "<?xml version =\"1.0\" encoding=\"utf-8\"?><xamDataPresenter version=\"20.2.20202.38\" formatVersion=\"2.1\">  <fieldLayouts>    <fieldLayout key=\"t_purchase_bases\" orientation=\"Vertical\" fieldList=\"購買No.;String;unbound;purchase_code, 購買案件名;String;unbound;purchase_name, 物件名;String;unbound;property_name, 仕入先コード;String;unbound;supplier_cd, 仕入先名;String;unbound;supplier_name, 管理番号;String;unbound;purchase_manage_code, 自社担当者;String;unbound;staff_name, ステータス;String;unbound;disp_status, 発注状況;String;unbound;order_print_disp, 発注金額;String;unbound;order_total_amount_tax_included, 仕入金額;String;unbound;purchase_total_amount_tax_included, 日付;String;unbound;status_date, OpenDetail\">      <fields>        <field id=\"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"55\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"1\" name=\"OpenElectronic\" extendedInfo=\"OpenElectronic\" Visibility=\"Visible\" cellWidth=\"60\" labelWidth=\"60\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"2\" name=\"購買No.\" extendedInfo=\"購買No.;String;unbound;purchase_code\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"3\" name=\"購買案件名\" extendedInfo=\"購買案件名;String;unbound;purchase_name\" Visibility=\"Visible\" cellWidth=\"310\" labelWidth=\"310\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"4\" name=\"物件名\" extendedInfo=\"物件名;String;unbound;property_name\" Visibility=\"Visible\" cellWidth=\"170\" labelWidth=\"300\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"5\" name=\"仕入先コード\" extendedInfo=\"仕入先コード;String;unbound;supplier_cd\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"6\" name=\"仕入先名\" extendedInfo=\"仕入先名;String;unbound;supplier_name\" Visibility=\"Visible\" cellWidth=\"240\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"7\" name=\"管理番号\" extendedInfo=\"管理番号;String;unbound;purchase_manage_code\" Visibility=\"Visible\" cellWidth=\"180\" labelWidth=\"220\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"8\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;staff_name\" Visibility=\"Visible\" cellWidth=\"170\" labelWidth=\"140\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"9\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;disp_status\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"10\" name=\"発注状況\" extendedInfo=\"発注状況;String;unbound;order_print_disp\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"11\" name=\"発注金額\" extendedInfo=\"発注金額;String;unbound;order_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"12\" name=\"仕入金額\" extendedInfo=\"仕入金額;String;unbound;purchase_total_amount_tax_included\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"13\" name=\"日付\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />      </fields>    </fieldLayout>  </fieldLayouts></xamDataPresenter>";
    /// <summary>
    /// A JSON array of 18 column entries for the stored-document list. It has the same Name, Width,
    /// Column and span shape as the two arrays above, again with Width written as a string.
    /// </summary>
    public const string ElectronicFiledSet = "[{\"Name\":\"OpenDetail\",\"Width\":\"55\",\"Column\":1,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"案件名\",\"Width\":\"200\",\"Column\":2,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"取引日付\",\"Width\":\"100\",\"Column\":3,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"出力方法\",\"Width\":\"80\",\"Column\":4,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"保存方法\",\"Width\":\"100\",\"Column\":5,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"書類名\",\"Width\":\"100\",\"Column\":6,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"金額\",\"Width\":\"100\",\"Column\":7,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"受領日\",\"Width\":\"100\",\"Column\":8,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"ステータス\",\"Width\":\"100\",\"Column\":9,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"書類No\",\"Width\":\"110\",\"Column\":10,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"取引先コード\",\"Width\":\"120\",\"Column\":11,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"取引先名\",\"Width\":\"110\",\"Column\":12,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"自社担当者コード\",\"Width\":\"130\",\"Column\":13,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"自社担当者\",\"Width\":\"120\",\"Column\":14,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"出力ユーザー\",\"Width\":\"120\",\"Column\":15,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"入出力日時\",\"Width\":\"130\",\"Column\":16,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"summary\",\"Width\":\"350\",\"Column\":17,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1},{\"Name\":\"削除/解除日時\",\"Width\":\"140\",\"Column\":18,\"ColumnSpan\":1,\"Row\":0,\"RowSpan\":1}]";
    /// <summary>
    /// A field layout keyed t_electric_storages with 18 field elements, ids 0 through 17. Only
    /// 取引先コード and 取引先名 start Collapsed. Like the other XML strings, it is a single literal with
    /// every inner quote escaped.
    /// </summary>
    public const string DefaultSetElectronic = "<?xml version =\"1.0\" encoding=\"utf-8\"?><xamDataPresenter version=\"20.2.20202.38\" formatVersion=\"2.1\">  <fieldLayouts>    <fieldLayout key=\"t_electric_storages\" orientation=\"Vertical\" fieldList=\"案件名;String;unbound;document_name, 取引日付;String;unbound;document_date, 出力方法;String;unbound;output_method_name, 保存方法;String;unbound;property_name, 書類名;String;unbound;document_type_name, 金額;String;unbound;amount_price, 受領日;String;unbound;receipt_date, ステータス;String;unbound;document_status_name, 書類No;String;unbound;document_no, 取引先コード;String;unbound;supplier_cd, 取引先名;String;unbound;supplier_name, 自社担当者コード;String;unbound;staff_cd, 自社担当者;String;unbound;staff_name, 出力ユーザー;String;unbound;output_user_name, 入出力日時;String;unbound;output_date, summary, 削除/解除日時;String;unbound;delete_date, OpenDetail\">      <fields>        <field id=\"0\" name=\"OpenDetail\" extendedInfo=\"OpenDetail\" Visibility=\"Visible\" cellWidth=\"55\" labelWidth=\"55\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"0\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"1\" name=\"案件名\" extendedInfo=\"案件名.;String;unbound;document_name\" Visibility=\"Visible\" cellWidth=\"200\" labelWidth=\"200\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"1\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"2\" name=\"取引日付\" extendedInfo=\"取引日付.;String;unbound;document_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"2\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"3\" name=\"出力方法\" extendedInfo=\"出力方法;String;unbound;output_method_name\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"3\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"4\" name=\"保存方法\" extendedInfo=\"保存方法;String;unbound;property_name\" Visibility=\"Visible\" cellWidth=\"80\" labelWidth=\"80\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"4\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"5\" name=\"書類名\" extendedInfo=\"書類名;String;unbound;document_type_name\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"5\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"6\" name=\"金額\" extendedInfo=\"金額;String;unbound;amount_price\" Visibility=\"Visible\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"6\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"7\" name=\"受領日\" extendedInfo=\"受領日;String;unbound;receipt_date\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"7\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"8\" name=\"ステータス\" extendedInfo=\"ステータス;String;unbound;document_status_name\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"8\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"9\" name=\"書類No\" extendedInfo=\"書類No;String;unbound;document_no\" Visibility=\"Visible\" cellWidth=\"100\" labelWidth=\"100\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"9\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"10\" name=\"取引先コード\" extendedInfo=\"取引先コード;String;unbound;supplier_cd\" Visibility=\"Collapsed\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"10\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"11\" name=\"取引先名\" extendedInfo=\"取引先名;String;unbound;supplier_name\" Visibility=\"Collapsed\" cellWidth=\"110\" labelWidth=\"110\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"11\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"12\" name=\"自社担当者コード\" extendedInfo=\"自社担当者コード;String;unbound;staff_cd\" Visibility=\"Visible\" cellWidth=\"130\" labelWidth=\"130\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"12\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"13\" name=\"自社担当者\" extendedInfo=\"自社担当者;String;unbound;staff_name\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"13\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"14\" name=\"出力ユーザー\" extendedInfo=\"出力ユーザー;String;unbound;output_user_name\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"14\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"15\" name=\"入出力日時\" extendedInfo=\"入出力日時;String;unbound;output_date\" Visibility=\"Visible\" cellWidth=\"140\" labelWidth=\"140\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"15\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"16\" name=\"summary\" extendedInfo=\"備考;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"16\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />        <field id=\"17\" name=\"削除/解除日時\" extendedInfo=\"日付;String;unbound;status_date\" Visibility=\"Visible\" cellWidth=\"120\" labelWidth=\"120\" IgnoreFieldVisibilityOverrides=\"false\" row=\"0\" column=\"17\" rowSpan=\"1\" columnSpan=\"1\" isCollapsedInLayout=\"false\" />      </fields>    </fieldLayout>  </fieldLayouts></xamDataPresenter>";
    public const string AppName = "Goolip";
    /// <summary>
    /// Wrapped in full-width parentheses. Compared as a string, it matches only this exact text,
    /// including those characters.
    /// </summary>
    public const string PlaceHolder = "(入力できます)";
    public const string GoogleApiClientId = "<GOOGLE_API_CLIENT_ID>";
    public const string GoogleApiClientSecret = "<GOOGLE_API_CLIENT_SECRET>";
    /// <summary>
    /// A bare relative name with no folder or extension. Used as a file path, .NET resolves it
    /// against the process's current directory, so the file's location follows that directory.
    /// </summary>
    public const string GoogleApiTokenJsonPath = "gatj";

    /// <summary>
    /// WebAPIの接続先
    /// </summary>
    public static class KsUrl
    {
      /// <summary>
      /// WebAPIのベースアドレス（末尾は /api）
      /// </summary>
      public static string BaseKsApiURL => PeldeRel.Service.ApiSetting.BaseAddress;
    }
  }
}

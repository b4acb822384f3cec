/*
 * Holds the application's user-level settings as a single object graph. The root class's
 * constructor creates one instance of each nested settings type, and each nested class carries
 * only auto-properties with initial values. Apart from that constructor there are no methods, no
 * validation and no links between properties, so any rule, such as only one of two paired
 * checkboxes being on, is kept solely by the code that writes them. A freshly built SettingConfig
 * already holds a complete default state, except for fields, which the constructor leaves unset.
 * The print-setting classes repeat a common core of sort, addressee, seal and template options and
 * add the toggles for each slip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeldeRel.Models;

namespace PeldeRel.Infrastructures
{
    /// <summary>
    /// アプリケーション設定クラス
    /// </summary>
    public class SettingConfig
    {
        /// <summary>コンストラクタ</summary>
        public SettingConfig()
        {
            // Every nested settings object is created here, so a fresh config can be read at once
            // without null checks; for example, Setting_A_1.Asc_IsChecked yields true. Each new
            // instance carries the initial values declared on its own properties.
            UserInfo = new UserInfomation();
            // ProjectSlipSupport, PurchaseSlipSupport and ElectronicSupport share the SlipSupport
            // type but get three separate instances, so a change made through one of them is not
            // visible through the others.
            ProjectSlipSupport = new SlipSupport();
            PurchaseSlipSupport = new SlipSupport();
            ElectronicSupport = new SlipSupport();
            LineUnitCostInputs = new LineUnitCostInput();
            SearchExpand = new SearchExpanded();
            PurchaseSearchExpand = new PurchaseSearchExpanded();
            ProjectStatusChecked = new ProjectSearchStatus();
            PurchaseStatusChecked = new PurchaseSearchStatus();

            // One instance is created per print-setting class. The order does not matter because
            // their implicit constructors only run property initializers and read nothing else.
            // The fields property is not among the objects created here.
            Setting_A_1 = new PrintSetting_A_1();
            Setting_B_1 = new PrintSetting_B_1();
            Setting_C_1 = new PrintSetting_C_1();
            Setting_C_2 = new PrintSetting_C_2();
            Setting_C_3 = new PrintSetting_C_3();
            Setting_D_1 = new PrintSetting_D_1();
            Setting_E_1 = new PrintSetting_E_1();
            Setting_I_1 = new PrintSetting_I_1();
            Setting_I_2 = new PrintSetting_I_2();
            Setting_J_2 = new PrintSetting_J_2();
            Setting_K_1 = new PrintSetting_K_1();
            Setting_F_1 = new PrintSetting_F_1();
            Setting_F_2 = new PrintSetting_F_2();
            Setting_L_1 = new PrintSetting_L_1();
            Setting_L_2 = new PrintSetting_L_2();
        }

        /// <summary>ユーザー情報設定</summary>
        public UserInfomation UserInfo { get; set; }

        /// <summary>案件側帳票サポート情報設定</summary>
        public SlipSupport ProjectSlipSupport { get; set; }
        /// <summary>購買側帳票サポート情報設定</summary>
        public SlipSupport PurchaseSlipSupport { get; set; }

        /// <summary>
        /// This is the third SlipSupport instance, with the same members as the project and
        /// purchase ones; which of its strings get filled is up to the caller.
        /// </summary>
        public SlipSupport ElectronicSupport { get; set; }

        /// <summary>見積書印刷_A-1</summary>
        public PrintSetting_A_1 Setting_A_1{ get; set; }
        /// <summary>注文書印刷_B-1</summary>
        public PrintSetting_B_1 Setting_B_1 { get; set; }
        /// <summary>納品書(出荷書)印刷_C-1</summary>
        public PrintSetting_C_1 Setting_C_1 { get; set; }
        /// <summary>納品書(出荷書)印刷_C-2</summary>
        public PrintSetting_C_2 Setting_C_2 { get; set; }
        /// <summary>納品書(出荷書)印刷_C-3</summary>
        public PrintSetting_C_3 Setting_C_3 { get; set; }
        /// <summary>請求書印刷_D-1</summary>
        public PrintSetting_D_1 Setting_D_1 { get; set; }
        /// <summary>支払通知書印刷_E-1</summary>
        public PrintSetting_E_1 Setting_E_1 { get; set; }
        /// <summary>発注書印刷_I-1</summary>
        public PrintSetting_I_1 Setting_I_1 { get; set; }
        /// <summary>発注書印刷_I-2</summary>
        public PrintSetting_I_2 Setting_I_2 { get; set; }
        /// <summary>仕入書印刷_J-2</summary>
        public PrintSetting_J_2 Setting_J_2 { get; set; }
        /// <summary>請求書印刷_K-1</summary>
        public PrintSetting_K_1 Setting_K_1 { get; set; }
        /// <summary>請求書印刷_F-1</summary>
        public PrintSetting_F_1 Setting_F_1 { get; set; }
        /// <summary>請求書印刷_F-2</summary>
        public PrintSetting_F_2 Setting_F_2 { get; set; }
        /// <summary>入金請求書印刷_L-1</summary>
        public PrintSetting_L_1 Setting_L_1 { get; set; }
        /// <summary>入金請求書印刷_L-2</summary>
        public PrintSetting_L_2 Setting_L_2 { get; set; }

        /// <summary>
        /// The constructor does not create this property, so it stays null until assigned, and
        /// reading fields.Name on a fresh config throws a NullReferenceException. Callers have to
        /// assign it or check for null first.
        /// </summary>
        public fieldSet fields { get; set; }

        /// <summary>単価入力込み設定</summary>
        public LineUnitCostInput LineUnitCostInputs { get; set; }

        /// <summary>案件検索欄の表示/非表示</summary>
        public SearchExpanded SearchExpand { get; set; }

        /// <summary>購買検索欄の表示/非表示</summary>
        public PurchaseSearchExpanded PurchaseSearchExpand { get; set; }

        /// <summary>案件検索欄でチェックしているステータス</summary>
        public ProjectSearchStatus ProjectStatusChecked { get; set; }

        /// <summary>購買検索欄でチェックしているステータス</summary>
        public PurchaseSearchStatus PurchaseStatusChecked { get; set; }

        /// <summary>
        /// ユーザー情報設定
        /// </summary>
        public class UserInfomation
        {
            /// <summary>
            /// login_id and password are plain strings without initializers, so both are null, not
            /// empty, on a fresh config.
            /// </summary>
            public string login_id { get; set; }                               //ログインID
            public string password { get; set; }                               //パスワード
            public bool login_flag { get; set; }                               //ログイン継続フラグ
            /// <summary>
            /// version_id starts at 0 and version_lineage at 0m when unassigned. Because
            /// version_lineage is a decimal, decimal fractions such as 1.1 are held exactly rather
            /// than rounded as in double.
            /// </summary>
            public int version_id { get; set; }                                //バージョンID
            public string version_name { get; set; }                           //バージョン名称
            public decimal version_lineage { get; set; }                       //バージョン系統
            public string application_name { get; set; }                       //アプリケーション名
            public string application_path { get; set; }                       //アプリケーションパス
            /// <summary>
            /// delivery_date_start and version_upgrade_deadline are non-nullable DateTime, so an
            /// unset value reads as DateTime.MinValue. delivery_date_end, on the next line, is
            /// nullable and can hold null as its own state.
            /// </summary>
            public DateTime delivery_date_start { get; set; }                  //配布開始日
            public DateTime? delivery_date_end { get; set; }                   //配布終了日
            public DateTime version_upgrade_deadline { get; set; }             //バージョンアップ期限
            /// <summary>
            /// Declared as byte rather than bool, so it can hold any value from 0 to 255. It is 0
            /// on a fresh config.
            /// </summary>
            public byte undelivered_flag { get; set; }                         //未配布フラグ
            public string overview { get; set; }                               //概要
            public string backup_path { get; set; }                            //バックアップ
            public string zip_path { get; set; }                               //zipパス
            /// <summary>
            /// The four window values are 0.0 until assigned. Applying them unchanged from a fresh
            /// config would give a zero-sized window at the screen origin, so 0 effectively means
            /// nothing has been saved yet.
            /// </summary>
            public double window_width { get; set; }                           //Window幅
            public double window_height { get; set; }                          //Window高さ
            public double window_left { get; set; }                            //Left位置
            public double window_top { get; set; }                             //Top位置
            /// <summary>
            /// All five visibility flags default to true, so each of these information areas counts
            /// as shown until the user turns it off.
            /// </summary>
            public bool visibility_news { get; set; } = true;                  //おしらせ情報表示非表示
            public bool visibility_navi { get; set; } = true;                  //案内情報表示非表示
            public bool visibility_target { get; set; } = true;                //売上目標情報表示非表示
            public bool visibility_target_budget { get; set; } = true;         //予算利益目標情報表示非表示
            public bool visibility_salesTotal { get; set; } = true;            //売上集計情報表示非表示
            /// <summary>
            /// Both lock flags default to false, which, by the inline comments, leaves updates from
            /// the finance side allowed until a flag is set.
            /// </summary>
            public bool project_locked_flg { get; set; } = false;              //案連ロックフラグ　財務での更新を禁止するか
            public bool purchase_locked_flg { get; set; } = false;             //購連ロックフラグ　財務での更新を禁止するか
            public string mail_text { get; set; }                              //メール本文
            /// <summary>
            /// Kept as a string rather than a DateTime, so its format is whatever the writer stores
            /// and readers must parse it themselves. It is null on a fresh config.
            /// </summary>
            public string template_download_date { get; set; }                //テンプレートファイルダウンロード日
            /// <summary>
            /// Has no initializer, so it starts false like any bool.
            /// </summary>
            public bool check_excel_instance_message { get; set; }             //Excelインスタンス実行中のサーバー状態確認

        }

        /// <summary>
        /// 伝票集計
        /// </summary>
        public class SlipSupport
        {
            /// <summary>
            /// DispSaveDialogFlag is declared as Boolean and IsLowMemory as bool. Both are the same
            /// System.Boolean type and both start false.
            /// </summary>
            public Boolean DispSaveDialogFlag { get; set; } = false;      //集計を保存メッセージを表示しないフラグ
            public bool IsLowMemory { get; set; } = false;                //集計 メモリ不足の状態かどうか 
            /// <summary>
            /// None of the FiledSet strings has an initializer, so each is null on a fresh config.
            /// How order or width is encoded in them is decided by the code that writes them; this
            /// class does not parse them.
            /// </summary>
            public string FiledSet { get; set; }                          //項目順序設定(案件)
            public string FiledSetElectronic { get; set; }                       //項目順序設定(電子帳票)
            public string FiledSetEstimateWidth { get; set; }             //項目幅(見積帳票)
            public string FiledSetSaleWidth { get; set; }                 //項目幅(売上帳票)
            public string FiledSetAdvanceWidth { get; set; }              //項目幅(入金帳票)
            public string FiledSetInvoiceWidth { get; set; }              //項目幅(請求帳票)
            public string FiledSetOrderWidth { get; set; }                //項目幅(注文書帳票)
            public string FiledSetCost1Width { get; set; }                //項目幅(支払帳票)
            public string FiledSetCost2Width { get; set; }                //項目幅(仕入帳票)
            public string FiledSetCost3Width { get; set; }                //項目幅(購買請求帳票)
            public string  FiledSetPurchaseOrderWidth { get; set; }       //項目幅(発注書帳票)
            public string FiledSetPurchaseWidth { get; set; }             //項目幅（仕入1帳票) (現在はこれ以外未使用）


        }
        /// <summary>
        /// A-1見積書印刷の印刷設定
        /// </summary>
        public class PrintSetting_A_1
        {
            /// <summary>
            /// The Asc/Desc and Single/Multi pairs start as true/false like radio-button pairs, but
            /// nothing here keeps them exclusive. Setting Desc_IsChecked to true leaves
            /// Asc_IsChecked true until the caller clears it.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public Boolean Single_IsChecked { get; set; } = true;
            public Boolean Multi_IsChecked { get; set; } = false;
            /// <summary>
            /// The addressee defaults to the 得意先 label with the honorific 様. Both are free strings,
            /// so any text can be stored.
            /// </summary>
            public string SelectedDistinationItem { get; set; } = "得意先";
            public string SelectedHonorificTitleItem { get; set; } = "様";

            /// <summary>
            /// The sort key project_code and its display label 案件番号 are separate strings. Nothing
            /// derives one from the other, so a change to one must be matched in the other.
            /// </summary>
            public string SelectedSortItemKey { get; set; } = "project_code";
            public string SelectedSortItemValue { get; set; } = "案件番号";
            public Boolean ShowWindow_IsChecked { get; set; } = false;
            /// <summary>
            /// Window, cover, item and item-hierarchy output start off, while expiration date,
            /// person in charge and seal start on.
            /// </summary>
            public Boolean ShowCover_IsChecked { get; set; } = false;
            public Boolean ShowItem_IsChecked { get; set; } = false;
            public Boolean ShowItemKaisou_IsChecked { get; set; } = false;
            public Boolean ShowQuoteWithoutTax_IsChecked { get; set; } = false;
            public Boolean ShowExpirationDate_IsChecked { get; set; } = true;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            /// <summary>
            /// ShowPrintSeal_IsChecked defaults to true in every print-setting class in this file.
            /// </summary>
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            /// <summary>
            /// As a nullable int, null is distinct from 0, so readers must handle the no-value case
            /// separately from row 0. ShowCustomTemplate_IsChecked defaults to false in every
            /// print-setting class here.
            /// </summary>
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// B-1注文書印刷の印刷設定
        /// </summary>
        public class PrintSetting_B_1
        {
            /// <summary>
            /// B_1 keeps A_1's core, but swaps the quote-without-tax and expiration toggles for
            /// delivery-date and advance-payment ones.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public Boolean Single_IsChecked { get; set; } = true;
            public Boolean Multi_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "得意先";
            public string SelectedHonorificTitleItem { get; set; } = "様";

            public string SelectedSortItemKey { get; set; } = "project_code";
            public string SelectedSortItemValue { get; set; } = "案件番号";
            public Boolean ShowWindow_IsChecked { get; set; } = false;
            public Boolean ShowCover_IsChecked { get; set; } = false;
            public Boolean ShowItem_IsChecked { get; set; } = false;
            public Boolean ShowItemKaisou_IsChecked { get; set; } = false;
            /// <summary>
            /// The delivery date starts shown and the advance payment hidden.
            /// </summary>
            public Boolean ShowDeliveryDate_IsChecked { get; set; } = true;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowAdvancePayment_IsChecked { get; set; } = false;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// C-1納品書(出荷書)印刷の印刷設定
        /// </summary>
        public class PrintSetting_C_1
        {
            /// <summary>
            /// C_1 adds a billing-expected-date toggle, on by default, and a transfer-information
            /// toggle, off by default, to the common core.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public Boolean Single_IsChecked { get; set; } = true;
            public Boolean Multi_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "得意先";
            public string SelectedHonorificTitleItem { get; set; } = "様";

            public string SelectedSortItemKey { get; set; } = "project_code";
            public string SelectedSortItemValue { get; set; } = "案件番号";
            public Boolean ShowWindow_IsChecked { get; set; } = false;
            public Boolean ShowCover_IsChecked { get; set; } = false;
            public Boolean ShowItem_IsChecked { get; set; } = false;
            public Boolean ShowItemKaisou_IsChecked { get; set; } = false;
            public Boolean ShowBillingExpectedDate_IsChecked { get; set; } = true;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowTransferInformation_IsChecked { get; set; } = false;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// C-2納品書(出荷書)印刷の印刷設定
        /// </summary>
        public class PrintSetting_C_2
        {
            /// <summary>
            /// C_2 adds deposit-amount and complete-construction toggles, both off by default.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public Boolean Single_IsChecked { get; set; } = true;
            public Boolean Multi_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "得意先";
            public string SelectedHonorificTitleItem { get; set; } = "様";

            public string SelectedSortItemKey { get; set; } = "project_code";
            public string SelectedSortItemValue { get; set; } = "案件番号";
            public Boolean ShowWindow_IsChecked { get; set; } = false;
            public Boolean ShowCover_IsChecked { get; set; } = false;
            public Boolean ShowItem_IsChecked { get; set; } = false;
            public Boolean ShowItemKaisou_IsChecked { get; set; } = false;
            public Boolean ShowDepositAmount_IsChecked { get; set; } = false;
            public Boolean ShowCompleteConstruction_IsChecked { get; set; } = false;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// C-3納品書(出荷書)印刷の印刷設定
        /// </summary>
        public class PrintSetting_C_3
        {
            /// <summary>
            /// C_3 has the most toggles of the three delivery-slip classes: deposit amount,
            /// transfer information, receipt and payment due date, all off by default.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public Boolean Single_IsChecked { get; set; } = true;
            public Boolean Multi_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "得意先";
            public string SelectedHonorificTitleItem { get; set; } = "様";

            public string SelectedSortItemKey { get; set; } = "project_code";
            public string SelectedSortItemValue { get; set; } = "案件番号";
            public Boolean ShowWindow_IsChecked { get; set; } = false;
            public Boolean ShowCover_IsChecked { get; set; } = false;
            public Boolean ShowItem_IsChecked { get; set; } = false;
            public Boolean ShowItemKaisou_IsChecked { get; set; } = false;
            public Boolean ShowDepositAmount_IsChecked { get; set; } = false;
            public Boolean ShowTransferInformation_IsChecked { get; set; } = false;
            public Boolean ShowReceipt_IsChecked { get; set; } = false;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowPaymentDueDate_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// D-1請求書印刷の印刷設定
        /// </summary>
        public class PrintSetting_D_1
        {
            /// <summary>
            /// D_1 has no Single/Multi pair. Asc_IsChecked is declared as bool and Desc_IsChecked
            /// as Boolean, which are the same type, so the pair behaves exactly like the other
            /// classes' pairs.
            /// </summary>
            public bool Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "得意先";
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortItemKey { get; set; } = "project_code";
            public string SelectedSortItemValue { get; set; } = "案件番号";
            public Boolean ShowWindow_IsChecked { get; set; } = false;
            /// <summary>
            /// Total amount and price amount both start hidden.
            /// </summary>
            public Boolean ShowTotalAmount_IsChecked { get; set; } = false;
            public Boolean ShowPriceAmount_IsChecked { get; set; } = false;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }
        /// <summary>
        /// E-1支払通知書印刷の印刷設定
        /// </summary>
        public class PrintSetting_E_1
        {
            /// <summary>
            /// E_1 carries only the common core: sort, addressee, department, person in charge,
            /// seal and custom template. It keeps the customer-side defaults 得意先 and project_code.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "得意先";
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortItemKey { get; set; } = "project_code";
            public string SelectedSortItemValue { get; set; } = "案件番号";
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// I-1.発注書印刷の印刷設定
        /// </summary>
        public class PrintSetting_I_1
        {
            /// <summary>
            /// From here the purchase-side classes switch their defaults to the 仕入先 addressee and
            /// the purchase_code/購買番号 sort pair.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public Boolean Single_IsChecked { get; set; } = true;
            public Boolean Multi_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "仕入先";
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortItemKey { get; set; } = "purchase_code";
            public string SelectedSortItemValue { get; set; } = "購買番号";
            public Boolean ShowWindow_IsChecked { get; set; } = false;
            public Boolean ShowCover_IsChecked { get; set; } = false;
            public Boolean ShowTotalAmount_IsChecked { get; set; } = false;
            public Boolean ShowPriceAmount_IsChecked { get; set; } = false;
            public Boolean ShowDepositAmount_IsChecked { get; set; } = false;
            /// <summary>
            /// The deadline starts hidden. DeadLineFreeText below holds its accompanying text
            /// independently of this flag.
            /// </summary>
            public Boolean ShowDeadLine_IsChecked { get; set; } = false;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            /// <summary>
            /// Starts as String.Empty rather than null, so it can be measured or concatenated on a
            /// fresh config. The unset strings in UserInfomation and SlipSupport, by contrast,
            /// start as null.
            /// </summary>
            public string DeadLineFreeText { get; set; } = String.Empty;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// I-2.発注書印刷の印刷設定(工程表発注書)
        /// </summary>
        public class PrintSetting_I_2
        {
            /// <summary>
            /// I_2 is I_1 without the Single/Multi pair, the cover toggle and the three amount
            /// toggles. It keeps the deadline flag and its free text.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "仕入先";
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortItemKey { get; set; } = "purchase_code";
            public string SelectedSortItemValue { get; set; } = "購買番号";
            public Boolean ShowWindow_IsChecked { get; set; } = false;
            public Boolean ShowDeadLine_IsChecked { get; set; } = false;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public string DeadLineFreeText { get; set; } = String.Empty;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// J-2.仕入書印刷の印刷設定
        /// </summary>
        public class PrintSetting_J_2
        {
            /// <summary>
            /// J_2 and K_1 declare the same members with the same defaults. They also mirror E_1's
            /// member list, but with purchase-side addressee and sort values.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "仕入先";
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortItemKey { get; set; } = "purchase_code";
            public string SelectedSortItemValue { get; set; } = "購買番号";
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// K-1.請求書印刷の印刷設定
        /// </summary>
        public class PrintSetting_K_1
        {
            /// <summary>
            /// Although its members equal J_2's, K_1 is a separate type held in its own property,
            /// so the two slips' settings are stored and changed independently.
            /// </summary>
            public Boolean Asc_IsChecked { get; set; } = true;
            public Boolean Desc_IsChecked { get; set; } = false;
            public string SelectedDistinationItem { get; set; } = "仕入先";
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortItemKey { get; set; } = "purchase_code";
            public string SelectedSortItemValue { get; set; } = "購買番号";
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowInCharge_IsChecked { get; set; } = true;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// F-1.請求書印刷の印刷設定
        /// </summary>
        public class PrintSetting_F_1
        {
            /// <summary>
            /// The F and L classes have no Asc/Desc pair and no addressee choice. Their order is
            /// chosen only through SelectedSortSpecialItemKey.
            /// </summary>
            public string SelectedHonorificTitleItem { get; set; } = "様";

            /// <summary>
            /// The key is a string holding a digit, "1" paired with 売上日 here, while L_1 and L_2 use
            /// "2" with 仕入日. Readers must compare it as text or parse it before numeric use.
            /// </summary>
            public string SelectedSortSpecialItemKey { get; set; } = "1";
            public string SelectedSortSpecialItemValue { get; set; } = "売上日";
            public Boolean ShowTaxAmount_IsChecked { get; set; } = false;
            /// <summary>
            /// Brought-forward amount, transfer information and detailed content start on, while
            /// tax amount, own-company department priority and payment due date start off.
            /// </summary>
            public Boolean ShowBroughtForwardAmount_IsChecked { get; set; } = true;
            public Boolean ShowOwnCompanyDepartmentPriority_IsChecked { get; set; } = false;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowTransferInformation_IsChecked { get; set; } = true;
            public Boolean ShowPaymentDueDate_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public Boolean ShowDetailedContent_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }
        /// <summary>
        /// F-2.請求書印刷の印刷設定
        /// </summary>
        public class PrintSetting_F_2
        {
            /// <summary>
            /// F_2 declares the same members with the same defaults as F_1, including sort key "1".
            /// </summary>
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortSpecialItemKey { get; set; } = "1";
            public string SelectedSortSpecialItemValue { get; set; } = "売上日";
            public Boolean ShowTaxAmount_IsChecked { get; set; } = false;
            public Boolean ShowBroughtForwardAmount_IsChecked { get; set; } = true;
            public Boolean ShowOwnCompanyDepartmentPriority_IsChecked { get; set; } = false;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowTransferInformation_IsChecked { get; set; } = true;
            public Boolean ShowPaymentDueDate_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public Boolean ShowDetailedContent_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// L-1.入金請求書印刷の印刷設定
        /// </summary>
        public class PrintSetting_L_1
        {
            /// <summary>
            /// L_1 is the F layout without the own-company department priority, transfer
            /// information and payment due date toggles, and it defaults its sort key to "2".
            /// </summary>
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortSpecialItemKey { get; set; } = "2";
            public string SelectedSortSpecialItemValue { get; set; } = "仕入日";
            public Boolean ShowTaxAmount_IsChecked { get; set; } = false;
            public Boolean ShowBroughtForwardAmount_IsChecked { get; set; } = true;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public Boolean ShowDetailedContent_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// L-2.発注書印刷の印刷設定
        /// </summary>
        public class PrintSetting_L_2
        {
            /// <summary>
            /// L_2 declares the same members and defaults as L_1.
            /// </summary>
            public string SelectedHonorificTitleItem { get; set; } = "様";
            public string SelectedSortSpecialItemKey { get; set; } = "2";
            public string SelectedSortSpecialItemValue { get; set; } = "仕入日";
            public Boolean ShowTaxAmount_IsChecked { get; set; } = false;
            public Boolean ShowBroughtForwardAmount_IsChecked { get; set; } = true;
            public Boolean ShowDepartment_IsChecked { get; set; } = false;
            public Boolean ShowPrintSeal_IsChecked { get; set; } = true;
            public Boolean ShowDetailedContent_IsChecked { get; set; } = true;
            public bool ShowCustomTemplate_IsChecked { get; set; } = false;
            public int? CustomTemplate_CurrentRow { get; set; } = null;
        }

        /// <summary>
        /// 項目設定
        /// </summary>
        public class fieldSet
        {
            /// <summary>項目名称</summary>
            public string Name { get; set; }
            /// <summary>項目の幅</summary>
            public string Width { get; set; }
            /// <summary>
            /// Column, ColumnSpan, Row and RowSpan are plain ints that default to 0, and no range
            /// is enforced, so zero or negative spans can be stored. Width, by contrast, is a
            /// string that callers must convert themselves.
            /// </summary>
            public int Column { get; set; }
            public int ColumnSpan { get; set; }
            public int Row { get; set; }
            public int RowSpan { get; set; }

        }

        /// <summary>
        /// Both unit-cost input flags start off and have no dependency on each other.
        /// </summary>
        public class LineUnitCostInput
        {
            public Boolean Recalculation_IsChecked { get; set; } = false;
            public Boolean RememberCostProfitSettings_IsChecked { get; set; } = false;
        }

        /// <summary>
        /// Defaults to true, so the project search area starts expanded. It lives in its own class,
        /// separate from the purchase search flag.
        /// </summary>
        public class SearchExpanded
        {
            public Boolean SearchExpanded_IsChecked { get; set; } = true;
        }

        public class PurchaseSearchExpanded
        {
            public Boolean PurchaseSearchExpanded_IsChecked { get; set; } = true;
        }

        /// <summary>
        /// All six project status flags default to false, so a fresh config has no status box
        /// checked. What an all-false set means for a search is up to the code that reads it.
        /// </summary>
        public class ProjectSearchStatus
        {
            public Boolean Estimating_IsChecked { get; set; } = false;
            public Boolean Discard_IsChecked { get; set; } = false;
            public Boolean OrdersReceived_IsChecked { get; set; } = false;
            public Boolean StOrder_IsChecked { get; set; } = false;
            public Boolean Ceeds_IsChecked { get; set; } = false;
            public Boolean BillingClosed_IsChecked { get; set; } = false;
        }
        /// <summary>
        /// The five purchase status flags also all default to false and are independent of the
        /// project statuses above.
        /// </summary>
        public class PurchaseSearchStatus
        {
            public Boolean Order_IsChecked { get; set; } = false;
            public Boolean OrderCompleted_IsChecked { get; set; } = false;
            public Boolean Purchase_IsChecked { get; set; } = false;
            public Boolean OrderDiscard_IsChecked { get; set; } = false;
            public Boolean PaymentClosed_IsChecked { get; set; } = false;
        }
    }
}

/*
 * Imports master data and opening balances from a user-chosen .xlsx workbook, posts them as JSON
 * to a web API, and shows the per-row results the API returns. The user picks a data kind and one
 * or two files. Execute checks each file's size against a limit loaded from service settings and
 * checks that each file can be opened for writing, then hands off to one import method per kind.
 * Every import method first calls checkHeader, which loads the workbook into shared fields
 * (_workBook, _workSheet, _headerRow) and compares row 0 with the expected labels. The method then
 * walks rows 1 onward and fills, by reflection, the property named by the i-th entry of a
 * comma-separated member list from column i. A conversion failure shows a message and stops before
 * anything is sent; otherwise saveImportData posts the list and fills Count, SuccessCount,
 * ErrorCount and DataImportDisp from the response.
 */
using Infragistics.Documents.Excel;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.IO;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Holds the screen's bound state and one import routine per data kind. The routines share the
    /// workbook fields that checkHeader sets, so a header check and the row loop that follows it
    /// belong to a single import. Commands skip their work while IsBusy is true, and IsBusy is true
    /// while the settings request or the import post is in flight.
    /// </summary>
    public class Z_1_5ViewModel : ViewModelBase
    {
        #region 変数宣言

        /// <summary>
        /// Screen name passed to the operation log in ExecuteCommand and to CloseClick, so both
        /// refer to this window.
        /// </summary>
        private const string MyWindowName = "Z_1_5";

        /// <summary>
        /// Items offered in the data-kind selector; Initialize builds them and narrows them when
        /// IsAllIndustryVisible is true.
        /// </summary>
        private IEnumerable<EnumHolder<DataImportEnum>> _captureItems;
        /// <summary>
        /// Current data kind. It picks the import method in executeShori, the price-rate header and
        /// member lists, and it is sent with the API request in saveImportData.
        /// </summary>
        private EnumHolder<DataImportEnum> _selectedCaptureItem;
        /// <summary>
        /// Wraps the base ReturnModel. The getter creates a CommonPageDataCollection and stores it
        /// on first access, so reads through this property never return null; the setter writes
        /// straight through to ReturnModel.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }

        /// <summary>
        /// Backing field for OverWriteSave, starting as true; changing it re-queries Execute
        /// through setListener.
        /// </summary>
        bool _overWriteSave = true;

        /// <summary>
        /// Full path of the main workbook. An empty string means no file is chosen:
        /// IsCanExecValidateCheck then disables Execute, and checkFileSize and checkFileOpen skip
        /// it.
        /// </summary>
        string _parentFile = "";
        /// <summary>
        /// Full path of the optional second workbook. Only importSuppliers and the staff-header
        /// branch of checkHeader read it, and an empty string means it is skipped.
        /// </summary>
        string _childFile = "";

        /// <summary>
        /// Rows parsed by getSuppliers. The list is cleared at the start of each parse and sent
        /// inside _supplierLists.
        /// </summary>
        List<m_suppliers_import> _supplierList = new List<m_suppliers_import>();
        /// <summary>
        /// Rows parsed by getSupplierStaffs. The standalone staff import uses it, and the suppliers
        /// import uses it when a second file is chosen.
        /// </summary>
        List<m_supplier_staffs_import> _supplierStaffList = new List<m_supplier_staffs_import>();
        /// <summary>
        /// Request body for a supplier import, holding the suppliers list and, when a second file
        /// is used, the staff list. importSuppliers replaces it with a new instance on each run.
        /// </summary>
        m_suppliers_imports _supplierLists = new m_suppliers_imports();
        /// <summary>
        /// Per-kind row buffers. Each import method clears its own list before filling it, so
        /// repeated runs do not add to rows from an earlier run.
        /// </summary>
        List<m_products_import> _productList = new List<m_products_import>();
        List<m_varieties_import> _varietyList = new List<m_varieties_import>();
        List<m_price_rates_import> _priceRateList = new List<m_price_rates_import>();
        List<m_properties_import> _propertyList = new List<m_properties_import>();
        List<m_lengths_import> _lengthList = new List<m_lengths_import>();
        /// <summary>
        /// The four opening-balance buffers hold sheets with the same four columns, but each buffer
        /// has its own model type and member list.
        /// </summary>
        List<t_billing_summaries_import> _billingSummaryList = new List<t_billing_summaries_import>();
        List<t_payment_summaries_import> _paymentSummaryList = new List<t_payment_summaries_import>();
        List<t_accounts_receivable_summaries_import> _accountReceivableSummaryList = new List<t_accounts_receivable_summaries_import>();
        List<t_accounts_payable_summaries_import> _accountPayableSummaryList = new List<t_accounts_payable_summaries_import>();

        /// <summary>
        /// Total rows the API reported for the last import. This field, _successCount and
        /// _errorCount change only in dispDataImportResult.
        /// </summary>
        int _count;

        /// <summary>
        /// Success total, derived in dispDataImportResult as count minus error_count.
        /// </summary>
        int _successCount;

        int _errorCount;

        /// <summary>
        /// Backing field for IsEnableChild, true only while Suppliers is the selected kind.
        /// </summary>
        bool _isEnableChild;

        /// <summary>
        /// System settings copied from the logged-in user in Initialize. changeProductsHeader reads
        /// the two product aggregate labels from it.
        /// </summary>
        m_system_settings _systemSettings;

        /// <summary>
        /// First service-settings record returned by the API. It is filled in getServiceSettings'
        /// continuation, after Initialize has already returned.
        /// </summary>
        m_service_settings _serviceSettings;

        /// <summary>
        /// Import size limit from service settings. checkFileSize multiplies it by 1024 and
        /// compares the result with the file length in bytes. The field stays 0 until the settings
        /// response has been handled.
        /// </summary>
        private int _data_import_max_file_size;
        /// <summary>
        /// Copied from the same service-settings record as the size limit.
        /// </summary>
        private int _concurrent_executions_limit;

        /// <summary>
        /// Deserialized response of the last import, which dispDataImportResult reads to fill the
        /// counters and the result list.
        /// </summary>
        private DataImportResult _dataImportResult;

        /// <summary>
        /// Workbook loaded by the most recent checkHeader call. Each checkHeader call replaces it,
        /// which is why the suppliers import parses its main sheet before checking the staff sheet.
        /// </summary>
        private Workbook _workBook;
        /// <summary>
        /// First worksheet of _workBook. Every import row loop reads from it, so checkHeader must
        /// run before the loop.
        /// </summary>
        private Worksheet _workSheet;
        /// <summary>
        /// Row 0 of _workSheet. Its labels were compared in checkHeader, and its cell count bounds
        /// the column loop of every import.
        /// </summary>
        private WorksheetRow _headerRow;
        /// <summary>
        /// Row currently being converted. Error messages use its first cell to name the failing
        /// row.
        /// </summary>
        private WorksheetRow _dataRow;

        /// <summary>
        /// Backing list for the result grid. dispDataImportResult replaces it with a new list
        /// rather than changing it in place.
        /// </summary>
        private List<DataImportDisp> _dataImportDisp = new List<DataImportDisp>();

        /// <summary>
        /// Backing field for OutputErrorLog. Each row model's mode is set from it while the rows
        /// are built.
        /// </summary>
        bool _outputErrorLog;

        #region ヘッダー情報
        /// <summary>
        /// Expected labels of the supplier sheet, compared one by one with row 0. The 23 labels
        /// line up by position with the 23 names in cSuppliersMember, so column i fills the
        /// property named member[i].
        /// </summary>
        const string cSuppliersHeader = "取引先コード,取引先名,取引先カナ,取引先略,取引先区分：得意先,取引先区分：仕入先,取引先種別,郵便番号,都道府県,住所1,住所2,TEL,FAX,代表者名,Email,URL,"
                                      + "得意先：請求条件1：締日,得意先：請求条件1：入金月,得意先：請求条件1：入金日,"
                                      + "仕入先：支払条件：締日,仕入先：支払条件：支払月,仕入先：支払条件：支払日,仕入先：仕入区分";

        /// <summary>
        /// Expected labels of the staff sheet. checkHeader also treats this exact string as the
        /// signal to read the second file when one is chosen. The 9 labels line up with the 9 names
        /// in cSupplierStaffsMember.
        /// </summary>
        const string cSupplierStaffsHeader = "取引先コード,担当者コード,担当者名,役職,連絡先,携帯電話,Email,備考,無効";

        /// <summary>
        /// Expected product labels. changeProductsHeader replaces the two aggregate-category labels
        /// with names from system settings before the comparison, while the column names in error
        /// messages still come from this unchanged constant.
        /// </summary>
        const string cProductsHeader = "自社品番,メーカー品番,商品名,商品カナ,商品略称,規格,単位,JANコード,メーカー,品種,標準仕入先コード,商品マスタ集計区分１,商品マスタ集計区分２,発注データ作成,過剰発注アラート,販売,仕入,販売価格：販売上代単価（税抜）,販売価格：販売上代単価（税込）,販売価格：販売単価（税抜）,販売価格：販売単価（税込）,販売価格：税率区分,仕入価格：仕入上代単価（税抜）,仕入価格：仕入上代単価（税込）,仕入価格：仕入単価（税抜）,仕入価格：仕入単価（税込）,仕入価格：単位,仕入価格：原価単価（材料）,仕入価格：原価単価（作業）,仕入価格：原価単価（その他）,仕入価格：最低発注数,仕入価格：単位当入数,仕入価格：税率区分,参考単価,要尺：クロス・クッションフロア：有効巾,要尺：クロス・クッションフロア：購入単位,要尺：クロス・クッションフロア：リピート,要尺：クロス・クッションフロア：切り代,要尺：巾木：有効巾,要尺：巾木：切り代,要尺：巾木：ケース入り数,要尺：Ｐタイル・タイルカーペット：巾,要尺：Ｐタイル・タイルカーペット：長さ,要尺：Ｐタイル・タイルカーペット：最小カット巾,要尺：Ｐタイル・タイルカーペット：ケース入り数,要尺：Ｐタイル・タイルカーペット：㎡当みなし枚数,必要係数：原価1,必要係数：原価2,必要係数：原価3,廃番,ステータス,平均歩掛率";
        
        /// <summary>
        /// Three-column variety layout, matched by position with cVarietiesMember.
        /// </summary>
        const string cVarietiesHeader = "要尺区分,品種コード,品種名";
        

        /// <summary>
        /// Six price-rate layouts; getPriceRatesHeader picks one by the selected kind. Layouts 1
        /// and 3 differ only in the third label, rate against unit price, and the same holds for
        /// layouts 2 and 4.
        /// </summary>
        const string cPriceRates1Header = "得意先コード,自社品番,掛率";
        const string cPriceRates2Header = "仕入先コード,自社品番,掛率";
        const string cPriceRates3Header = "得意先コード,自社品番,単価";
        const string cPriceRates4Header = "仕入先コード,自社品番,単価";
        const string cPriceRates5Header = "得意先コード,品種コード,掛率";
        const string cPriceRates6Header = "仕入先コード,品種コード,掛率";

        /// <summary>
        /// Twelve property-sheet labels, matched by position with the twelve names in
        /// cPropertiesMember.
        /// </summary>
        const string cPropertiesHeader = "物件コード,物件名称,物件カナ,施主名,郵便番号,都道府県,住所1,住所2,TEL,FAX,地図URL,備考";

        /// <summary>
        /// Lengths labels grouped by material. Each group maps to the same positions in
        /// cLengthsMember; for example, the first four columns fill the cr_ effective width, buy
        /// unit, repeat and cutting allowance fields.
        /// </summary>
        const string cLengthsHeader = "クロス　有効巾（cm）,クロス　購入単位（cm）,クロス　リピート（cm）,クロス　切り代（cm）," +
                                      "クロス　販売,クロス　販売（単位）,クロス　材料,クロス　材料（単位）,クロス　作業,クロス　作業（単位）," +
                                      "巾木　有効巾（cm）,巾木　切り代（cm）,巾木　ケース入り数（枚/ケース）," +
                                      "巾木　販売,巾木　販売（単位）,巾木　材料,巾木　材料（単位）,巾木　作業,巾木　作業（単位）," +
                                      "Pタイル　巾（mm）,Pタイル　長さ（mm）,Pタイル　最小カット巾（mm）,Pタイル　ケース入り数,Pタイル　㎡当みなし枚数," +
                                      "Pタイル　販売,Pタイル　販売（単位）,Pタイル　材料,Pタイル　材料（単位）,Pタイル　作業,Pタイル　作業（単位）," +
                                      "タイルカーペット　巾（mm）,タイルカーペット　長さ（mm）,タイルカーペット　最小カット巾（mm）,タイルカーペット　ケース入り数,タイルカーペット　㎡当みなし枚数," +
                                      "タイルカーペット　販売,タイルカーペット　販売（単位）,タイルカーペット　材料,タイルカーペット　材料（単位）,タイルカーペット　作業,タイルカーペット　作業（単位）," +
                                      "クッションフロア　有効巾（cm）,クッションフロア　購入単位（cm）,クッションフロア　リピート（cm）,クッションフロア　切り代（cm）," +
                                      "クッションフロア　販売,クッションフロア　販売（単位）,クッションフロア　材料,クッションフロア　材料（単位）,クッションフロア　作業,クッションフロア　作業（単位）," +
                                      "カーペット　販売,カーペット　販売（単位）,カーペット　材料,カーペット　材料（単位）,カーペット　作業,カーペット　作業（単位）";

        /// <summary>
        /// All four opening-balance sheets share these identical labels, so checkHeader cannot tell
        /// them apart. The selected kind alone decides which member list and model are used.
        /// </summary>
        const string cBillingSummariesHeader = "取引先コード,残高種別,前回日付,前回金額";
        const string cPaymentSummariesHeader = "取引先コード,残高種別,前回日付,前回金額";
        const string cAccountReceivableSummariesHeader = "取引先コード,残高種別,前回日付,前回金額";
        const string cAccountPayableSummariesHeader = "取引先コード,残高種別,前回日付,前回金額";


        #endregion

        #region プロパティ情報
        /// <summary>
        /// Property names of m_suppliers_import in column order. The row loop looks up each name by
        /// reflection, so each entry must exactly match a property name on the model.
        /// </summary>
        const string cSuppliersMember = "supplier_cd,supplier_name,supplier_kana,supplier_ryaku,customer_flag,supplier_flag,supplier_type,postal_code,"
                                      + "m_prefecture,address_1,address_2,tell_number,fax_number,representative_name,email,url_address,"
                                      + "c_closing_date1,c_payment_month1,c_payment_day1,s_closing_date,s_payment_month,s_payment_day,s_purchase_category";

        /// <summary>
        /// Staff column-to-property names for m_supplier_staffs_import, in the same order as
        /// cSupplierStaffsHeader.
        /// </summary>
        const string cSupplierStaffsMember = "supplier_cd,staff_cd,staff_name,position,contact_number,mobile_number,email,remark,invalid_flag";

        /// <summary>
        /// Product column-to-property names. Only their position links a label to a property, so
        /// the order must follow cProductsHeader.
        /// </summary>
        const string cProductsMember = "product_cd,maker_cd,product_name,product_kana,product_abbreviation,standard,unit,jan_code,maker_id,m_variety_id,standard_supplier_id,"
                                     + "products_aggregation_category1,products_aggregation_category2,order_data_flag,over_order_alert_flag,sale_flag,purchase_flag,"
                                     + "retail_price_unit_price_tax_excluded,retail_price_unit_price_tax_included,"
                                     + "sale_price_tax_excluded,sale_price_tax_included,sales_tax_rate_kubun,"
                                     + "purchase_price_unit_price_tax_excluded,purchase_price_unit_price_tax_included,"
                                     + "purchase_price_p_unit_price_tax_excluded,purchase_price_p_unit_price_tax_included,purchase_unit,"
                                     + "cost_unit_price_material,cost_unit_price_work,cost_unit_price_other,"
                                     + "minimum_order_quantity,quantity,purchase_tax_rate_kubun,"
                                     + "reference_unit_price,"
                                     + "cr_effective_width,cr_buy_unit,cr_repeat,cr_cutting_allowance,bb_effective_width,bb_cutting_allowance,bb_case_quantity,"
                                     + "pt_width,pt_length,pt_min_cut_width,pt_case_quantity,pt_deemed_quantity,"
                                     + "required_factor_cost_1,required_factor_cost_2,required_factor_cost_3,discontinued_flag,status,average_productivity_rate";
        
        const string cVarietiesMember = "variety_type,variety_code,variety_name";

        /// <summary>
        /// Member lists for the six price-rate layouts, all filling m_price_rates_import. The
        /// second field is product_cd or variety_code, and the third is rate or price, matching the
        /// header at the same index.
        /// </summary>
        const string cPriceRates1Member = "supplier_cd,product_cd,rate";
        const string cPriceRates2Member = "supplier_cd,product_cd,rate";
        const string cPriceRates3Member = "supplier_cd,product_cd,price";
        const string cPriceRates4Member = "supplier_cd,product_cd,price";
        const string cPriceRates5Member = "supplier_cd,variety_code,rate";
        const string cPriceRates6Member = "supplier_cd,variety_code,rate";

        const string cPropertiesMember = "property_code,property_name,property_kana,owner_name,postal_code,prefectures_name,address_1,address_2,tell_number,fax_number,map_url,remark";

        /// <summary>
        /// Lengths property names, in the same group order as cLengthsHeader.
        /// </summary>
        const string cLengthsMember = "cr_effective_width,cr_buy_unit,cr_repeat,cr_cutting_allowance," +
                                      "cr_sale_type,cr_sale_unit,cr_purchase_type,cr_purchase_unit,cr_construction_type,cr_construction_unit," +
                                      "bb_effective_width,bb_cutting_allowance,bb_case_quantity," +
                                      "bb_sale_type,bb_sale_unit,bb_purchase_type,bb_purchase_unit,bb_construction_type,bb_construction_unit," +
                                      "pt_width,pt_length,pt_min_cut_width,pt_case_quantity,pt_deemed_quantity," +
                                      "pt_sale_type,pt_sale_unit,pt_purchase_type,pt_purchase_unit,pt_construction_type,pt_construction_unit," +
                                      "tc_width,tc_length,tc_min_cut_width,tc_case_quantity,tc_deemed_quantity," +
                                      "tc_sale_type,tc_sale_unit,tc_purchase_type,tc_purchase_unit,tc_construction_type,tc_construction_unit," +
                                      "cf_effective_width,cf_buy_unit,cf_repeat,cf_cutting_allowance," +
                                      "cf_sale_type,cf_sale_unit,cf_purchase_type,cf_purchase_unit,cf_construction_type,cf_construction_unit," +
                                      "ca_sale_type,ca_sale_unit,ca_purchase_type,ca_purchase_unit,ca_construction_type,ca_construction_unit";

        /// <summary>
        /// The four balance kinds read the same four columns, but the date and amount go to
        /// properties named for each kind; billing, for example, uses billing_closing_date and
        /// billing_amount.
        /// </summary>
        const string cBillingSummariesMember = "supplier_cd,balance_type,billing_closing_date,billing_amount";
        const string cPaymentSummariesMember = "supplier_cd,balance_type,payment_closing_date,current_payment_amount";
        const string cAccountReceivableSummariesMember = "supplier_cd,balance_type,current_closing_date,current_accounts_receivable_amount";
        const string cAccountPayableSummariesMember = "supplier_cd,balance_type,current_closing_date,current_accounts_payable_amount";

        #endregion
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Creating the view model also initializes it, so the service-settings request starts as
        /// soon as the object is constructed.
        /// </summary>
        public Z_1_5ViewModel()
        {
            // Set before Initialize because the settings request's continuation may run off the UI
            // thread and shows its message boxes through this dispatcher.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            Initialize();
        }

        #region 初期化

        /// <summary>
        /// Prepares the selector items, the default return data, the login-derived settings and the
        /// property listeners, and starts the service-settings request without waiting for it.
        /// </summary>
        public override void Initialize()
        {
            // 新規作成ボタン制御
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            // getServiceSettings also sets IsBusy to true, and its continuation clears it when the
            // response is handled.
            IsBusy = true;

            // Starts with every data kind; the all-industry branch below may replace the list.
            CaptureItems = EnumHelper.ToCollection<DataImportEnum>();

            // In the all-industry view, Properties and Lengths are left out of the selector, so
            // their import methods cannot be reached from there.
            if (IsAllIndustryVisible)
            {
                List<EnumHolder<DataImportEnum>> list = new List<EnumHolder<DataImportEnum>>();

                // Enum.GetValues returns values in ascending numeric order, so the filtered list
                // keeps that order.
                foreach (DataImportEnum item in Enum.GetValues(typeof(DataImportEnum)))
                {
                    if (item == DataImportEnum.Properties || item == DataImportEnum.Lengths)
                        continue;

                    list.Add(new EnumHolder<DataImportEnum>(item));
                }

                CaptureItems = list;
            }

            // Default return data: ReturnCodeFailed (9) and ProcessingFlagInit (2). Code that
            // reads ReturnModel before anything changes it sees the failure code.
            _returnModel = new CommonPageDataCollection
            {
                ReturnCode = (int)CommonRegend.ReturnCodeFailed,
                ProcessingFlag = (int)CommonRegend.ProcessingFlagInit,
            };

            // _systemSettings is filled only when a login record is stored. Product imports depend
            // on it for their header labels.
            if (PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
            {
                m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

                _systemSettings = loginInfo.m_system_setting;
            }

            // Returns as soon as the request is started. Until the continuation runs, the size
            // limit is 0 and the service settings are unset.
            getServiceSettings();

            // Hooks property changes so that the Execute button's availability is re-queried.
            setListener();

            // Runs right after the request is started, so the screen is marked not busy while the
            // settings may still be loading. The continuation clears IsBusy again when it
            // finishes.
            IsBusy = false;
        }

        #endregion

        #endregion

        #region コマンド処理

        #region 開始ボタンを押したときの処理

        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Command whose action does nothing; all setup happens in the constructor.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() => { ; }));
            }
        }
        private ViewModelCommand _loadedCommand;

        #endregion

        #region 実行ボタンを押したときの処理

        public ViewModelCommand ExecuteCommand
        {
            get
            {
                // IsCanExecValidateCheck supplies CanExecute, and setListener re-queries it when
                // the selection or the file paths change.
                return _executeCommand ?? (_executeCommand = new ViewModelCommand(() =>
                {
                    // The operation log is written before the busy check, so a click while busy is
                    // logged even though no import runs.
                    AddOperationLog(MyWindowName, "Exec", FormTitle + "実行");

                    // Skips the import while a settings load or an API post is marked busy.
                    if (!IsBusy)
                    {
                        executeShori();
                    }
                },
                IsCanExecValidateCheck)
                );
            }
        }
        private ViewModelCommand _executeCommand;

        /// <summary>
        /// Validates both files and then runs the import for the selected kind. Each validation
        /// failure shows a message and stops before any workbook is loaded.
        /// </summary>
        private void executeShori()
        {
            // true tests the main file and false the second file. An empty path passes, so the
            // second file is checked only when one was chosen. With a limit of 500, files up to
            // 512000 bytes pass.
            if(checkFileSize(true))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0086, new string[] { _data_import_max_file_size.ToString() }, MessageBoxDefaultButton.Button1);
                return;
            }

            if (checkFileSize(false))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0086, new string[] { _data_import_max_file_size.ToString() }, MessageBoxDefaultButton.Button1);
                return;
            }

            // File-open checks follow the size checks. A file that cannot be opened for writing,
            // for example because another program holds it, is reported with E0087.
            if (checkFileOpen(true))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0087, null, MessageBoxDefaultButton.Button1);
                return;
            }

            if (checkFileOpen(false))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0087, null, MessageBoxDefaultButton.Button1);
                return;
            }

            // Each kind has its own import method. The six price-rate kinds share
            // importPriceRates, which reads the selected kind again to choose its header and
            // member lists.
            switch (_selectedCaptureItem.Value)
            {

                case DataImportEnum.Suppliers:
                    importSuppliers();
                    break;

                case DataImportEnum.SupplierStaffs:
                    importSupplierStaffs();
                    break;

                case DataImportEnum.Products:
                    importProducts();
                    break;

                case DataImportEnum.Varieties:
                    importVarieties();
                    break;

                case DataImportEnum.PriceRatesCustomerProductRateSettings:
                case DataImportEnum.PriceRatesSupplierProductRateSettings:
                case DataImportEnum.PriceRatesCustomerProductPriceSettings:
                case DataImportEnum.PriceRatesSupplierProductPriceSettings:
                case DataImportEnum.PriceRatesCustomerVarietyRateSettings:
                case DataImportEnum.PriceRatesSupplierVarietyRateSettings:
                    importPriceRates();
                    break;

                case DataImportEnum.Properties:
                    importProperties();
                    break;

                case DataImportEnum.Lengths:
                    importLengths();
                    break;

                case DataImportEnum.FirstBalanceSettingFirstBalanceBillingAmounts:
                    importBillingSummaries();
                    break;

                case DataImportEnum.FirstBalanceSettingFirstBalancePaymentAmounts:
                    importPaymentSummaries();
                    break;

                case DataImportEnum.FirstBalanceSettingFirstBalanceAccountsReceivables:
                    importAccountReceivableSummaries();
                    break;

                case DataImportEnum.FirstBalanceSettingFirstBalanceAccountsPayables:
                    importAccountPayableSummaries();
                    break;
            }
        }

        #endregion


        #region 戻るボタンを押したときの処理

        public ViewModelCommand CloseCommand
        {
            get
            {
                // Closes this screen through the base class, identified by MyWindowName.
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick(MyWindowName);
                }));
            }
        }
        private ViewModelCommand _closeCommand;
        #endregion

        #region 保存１選択ボタンを押したときの処理

        public ViewModelCommand SelectFileCommand1
        {
            get
            {

                // Opens the picker for the main workbook, but not while busy.
                return _selectFileCommand1 ?? (_selectFileCommand1 = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        openFileDialog(true);
                    }
                }));
            }
        }
        private ViewModelCommand _selectFileCommand1;

        #endregion

        #region 保存２選択ボタンを押したときの処理

        public ViewModelCommand SelectFileCommand2
        {
            get
            {

                // Opens the picker for the second workbook. The command does not check
                // IsEnableChild itself.
                return _selectFileCommand2 ?? (_selectFileCommand2 = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        openFileDialog(false);
                    }
                }));
            }
        }
        private ViewModelCommand _selectFileCommand2;

        #endregion

        #region ファイル消去１ボタンを押したときの処理

        public ViewModelCommand EraseSelectFile1Command
        {
            get
            {

                // Clears the main path, which also disables Execute through
                // IsCanExecValidateCheck.
                return _eraseSelectFile1Command ?? (_eraseSelectFile1Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        eraseSelectFile(true);
                    }
                }));
            }
        }
        private ViewModelCommand _eraseSelectFile1Command;

        #endregion

        #region ファイル消去２ボタンを押したときの処理

        public ViewModelCommand EraseSelectFile2Command
        {
            get
            {

                // Clears the second path, so the next supplier import sends suppliers without
                // staff rows.
                return _eraseSelectFile2Command ?? (_eraseSelectFile2Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        eraseSelectFile(false);
                    }
                }));
            }
        }
        private ViewModelCommand _eraseSelectFile2Command;

        #endregion
        #endregion

        #region プロパティ処理

        #region 取込データ

        public EnumHolder<DataImportEnum> SelectedCaptureItem
        {
            get
            {
                return _selectedCaptureItem;
            }
            set
            {
                // Guarded by a reference comparison, so re-selecting the same item keeps the
                // chosen files.
                if (_selectedCaptureItem != value)
                {
                    _selectedCaptureItem = value;
                    // Both paths are reset when the kind changes, so a file chosen for one layout
                    // is not imported under another.
                    ParentFile = "";
                    ChildFile = "";
                    // The second-file controls apply only to Suppliers, whose import can also take
                    // a staff sheet.
                    IsEnableChild = _selectedCaptureItem.Value == DataImportEnum.Suppliers;
                    RaisePropertyChanged("SelectedCaptureItem");
                }
            }
        }

        public IEnumerable<EnumHolder<DataImportEnum>> CaptureItems
        {
            get
            {
                return _captureItems;
            }
            set
            {
                // Compared by reference, so assigning a new list with equal contents still raises
                // the change notice.
                if (_captureItems == value)
                {
                    return;
                }
                _captureItems = value;
                RaisePropertyChanged("CaptureItems");
            }
        }

        public bool IsEnableChild
        {
            get
            {
                return _isEnableChild;
            }
            set
            {
                if (_isEnableChild != value)
                {
                    _isEnableChild = value;
                    RaisePropertyChanged("IsEnableChild");
                }
            }
        }

        public string ParentFile
        {
            get { return _parentFile; }
            set
            {
                // setListener re-queries Execute when this path changes, because an empty path
                // disables it.
                if (_parentFile != value)
                {
                    _parentFile = value;
                    RaisePropertyChanged("ParentFile");
                }
            }
        }

        public string ChildFile
        {
            get { return _childFile; }
            set
            {
                if (_childFile != value)
                {
                    _childFile = value;
                    RaisePropertyChanged("ChildFile");
                }
            }
        }

        public bool OverWriteSave
        {
            get
            {
                return _overWriteSave;
            }
            set
            {
                // setListener also re-queries Execute when this flag changes.
                if (_overWriteSave != value)
                {
                    _overWriteSave = value;
                    RaisePropertyChanged("OverWriteSave");
                }
            }
        }

        public bool OutputErrorLog
        {
            get
            {
                return _outputErrorLog;
            }
            set
            {
                // Read for each row while import models are built, so it must be set before
                // Execute is pressed.
                if (_outputErrorLog != value)
                {
                    _outputErrorLog = value;
                    RaisePropertyChanged("OutputErrorLog");
                }
            }
        }

        public List<DataImportDisp> DataImportDisp
        {
            get { 
                return _dataImportDisp; 
            }
            set
            {
                // dispDataImportResult assigns a new list each time, so this reference check lets
                // the change notice fire.
                if (_dataImportDisp != value)
                {
                    _dataImportDisp = value;
                    RaisePropertyChanged("DataImportDisp");
                }
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                // Raises the change notice only when the value actually changes.
                if (_count == value) return;
                else
                {
                    _count = value;
                    RaisePropertyChanged("Count");
                }
            }
        }

        public int SuccessCount
        {
            get
            {
                return _successCount;
            }
            set
            {
                if (_successCount == value) return;
                else
                {
                    _successCount = value;
                    RaisePropertyChanged("SuccessCount");
                }
            }
        }

        public int ErrorCount
        {
            get
            {
                return _errorCount;
            }
            set
            {
                if (_errorCount == value) return;
                else
                {
                    _errorCount = value;
                    RaisePropertyChanged("ErrorCount");
                }
            }
        }

        #endregion       

        /// <summary>
        /// Re-queries Execute whenever the selection, either path or either option flag changes.
        /// The handlers call CanExecuteChanged on the _executeCommand field, so ExecuteCommand must
        /// have been created before one of these properties changes.
        /// </summary>
        private void setListener()
        {
            // PropertyChangedイベントリスナ
            var propertyChangedListener = new PropertyChangedEventListener(this);

            propertyChangedListener.RegisterHandler(() => SelectedCaptureItem, (s, e) =>
            {
                _executeCommand.RaiseCanExecuteChanged();
            });

            propertyChangedListener.RegisterHandler(() => ParentFile, (s, e) =>
            {
                _executeCommand.RaiseCanExecuteChanged();
            });

            propertyChangedListener.RegisterHandler(() => ChildFile, (s, e) =>
            {
                _executeCommand.RaiseCanExecuteChanged();
            });

            propertyChangedListener.RegisterHandler(() => OverWriteSave, (s, e) =>
            {
                _executeCommand.RaiseCanExecuteChanged();
            });

            propertyChangedListener.RegisterHandler(() => OutputErrorLog, (s, e) =>
            {
                _executeCommand.RaiseCanExecuteChanged();
            });

        }

        #endregion

        #region バリデーションチェック

        /// <summary>
        /// Execute is enabled only when a kind is selected, its value is not zero and the main path
        /// is not empty; the second file is optional. For example, Suppliers with ParentFile ""
        /// gives false.
        /// </summary>
        private bool IsCanExecValidateCheck()
        {
            if(_selectedCaptureItem == null || _selectedCaptureItem.Value == 0)
            {
                return false;
            }

            if (_parentFile == "")
            {
                return false;
            }

            return true;
        }

        #endregion

        #region DBアクセス（共通）

        #region サービス設定取得
        /// <summary>
        /// Loads the service settings without blocking. The API call runs in Task.Run, and a
        /// continuation either shows an error through the dispatcher or stores the first record and
        /// copies its size and concurrency limits into fields.
        /// </summary>
        private void getServiceSettings()
        {
            ServiceSettingServices serviceSettingServices = new ServiceSettingServices();

            IsBusy = true;

            ApiResultModel result = new ApiResultModel();

            // The lambda assigns the captured result variable, which the continuation reads after
            // the task has finished.
            var task1 = Task.Run(async () => { result = await serviceSettingServices.GetServiceSettingAsync(); });

            // WhenAll over a single task only provides a continuation point. ContinueWith may run
            // off the UI thread, which is why the message boxes go through CurrentDispatcher.
            Task.WhenAll(task1).ContinueWith(resultTask =>
            {

                // Always true inside ContinueWith, because the continuation runs only after the
                // task has finished, including when it faulted.
                if (resultTask.IsCompleted)
                {
                    // An exception thrown by the request, as opposed to an HTTP error status, ends
                    // here and shows E0070.
                    if (resultTask.IsFaulted)
                    {

                        CurrentDispatcher.Invoke(() =>
                        {

                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);

                        });

                    }
                    else
                    {

                        // The server-error and client-error ranges both go to showErrorMessage
                        // with the 検索 label, which then chooses the message layout by status.
                        if (result.StatusCode >= (int)CommonRegend.HttpStatusServerError)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {

                                showErrorMessage(result, "検索");

                            });

                        }
                        else if (result.StatusCode >= (int)CommonRegend.HttpStatusClientError)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {

                                showErrorMessage(result, "検索");

                            });

                        }
                        else
                        {
                            // 該当データ取得
                            IsBusy = false;

                            // Only the first record of the returned list is used.
                            List<m_service_settings> serviceSettings = JsonConvert.DeserializeObject<List<m_service_settings>>(result.ResponseBody);

                            _serviceSettings = serviceSettings.FirstOrDefault();

                            // Copies the limits into fields so that checkFileSize can use them
                            // without the settings object.
                            _concurrent_executions_limit = _serviceSettings.concurrent_executions_limit;
                            _data_import_max_file_size = _serviceSettings.data_import_max_file_size;
                        }
                    }
                }

                // Reached after both the error branches and the success branch.
                IsBusy = false;

            });
        }

        /// <summary>
        /// Builds an error dialog from an API result by status. 500 and above shows E0033 with the
        /// process label plus the server message; exactly 404 shows the server message alone; other
        /// codes from 400 to 499 show E0033 plus the server message, or E0070 when the server
        /// message is empty. Codes below 400 show nothing.
        /// </summary>
        private void showErrorMessage(ApiResultModel result, string Process = "処理")
        {
            if (result.StatusCode >= (int)CommonRegend.HttpStatusServerError)
            {
                List<string> messages = new List<string>();
                messages.Add(ShowMessage.GetErrorMessage(MessageError.E0033, Process));
                messages.Add(result.ErrorMessage);

                ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

            }
            else if (result.StatusCode == (int)CommonRegend.HttpStatus404)
            {
                // 404 is tested before the general client range, so it gets the bare server
                // message without the E0033 line.
                ShowMessage.ShowErrorMessages(result.ErrorMessage, MessageBoxDefaultButton.Button1);
            }
            else if (result.StatusCode >= (int)CommonRegend.HttpStatusClientError)
            {
                List<string> messages = new List<string>();
                messages.Add(ShowMessage.GetErrorMessage(MessageError.E0033, Process));

                // If the server sent no text, E0070 is added so the dialog still has a second
                // line.
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    messages.Add(result.ErrorMessage);
                }
                else
                {
                    messages.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                }

                ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

        }

        #endregion

        /// <summary>
        /// Shows a file picker limited to .xlsx and stores the chosen path in ParentFile (oyaFlag
        /// true) or ChildFile (false). Cancelling leaves both paths as they were.
        /// </summary>
        private void openFileDialog(bool oyaFlag)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();

            dialog.Title = "ファイル選択";
            dialog.Filter = "Excelファイル(*.xlsx)|*.xlsx";

            // ShowDialog returns a nullable bool, and only true means a file was chosen.
            if (dialog.ShowDialog() == true)
            {
                if (oyaFlag)
                {
                    ParentFile = dialog.FileName;
                }
                else
                {
                    ChildFile = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Sets the chosen path back to the empty string, which every check treats as no file.
        /// </summary>
        private void eraseSelectFile( bool oyaFlag)
        {

            if (oyaFlag)
            {
                ParentFile = "";
            }
            else
            {
                ChildFile = "";
            }
        }

        #region アクセス権制御判定

        /// <summary>
        /// 新規作成ボタン表示可否 (表示可:true 表示不可:false)
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }
            set
            {
                if (_isEnabled_AddNew == value) return;
                _isEnabled_AddNew = value;
                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }
        /// <summary>
        /// Starts as true; Initialize overwrites it from ControlAuthority.
        /// </summary>
        private bool _isEnabled_AddNew = true;

        #endregion

        #region 取り込んだファイルの容量計算
        /// <summary>
        /// Returns true when the file is larger than the limit. The limit is multiplied by 1024 and
        /// compared with the length in bytes: a limit of 500 gives 512000, so a file of 512001
        /// bytes fails. An empty path returns false. While the limit is still 0, every non-empty
        /// file counts as too large.
        /// </summary>
        private bool checkFileSize( bool OyaFlag)
        {
            var fileName = OyaFlag ? _parentFile : _childFile;

            if(fileName == "")
            {
                return false;
            }

            // FileInfo reads the length from disk at the time of the call.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
            return  _data_import_max_file_size * 1024 < fileInfo.Length;
        }
        #endregion

        #region ファイルが開かれているかチェック
        /// <summary>
        /// Returns true when the file cannot be opened for writing, which reports a file that
        /// another program holds open. Any exception counts, so access or path errors also report
        /// true. An empty path returns false.
        /// </summary>
        private bool checkFileOpen(bool OyaFlag)
        {
            var fileName = OyaFlag ? _parentFile : _childFile;

            if(fileName == "")
            {
                return false;
            }

            try
            {
                // The stream is disposed at once; only whether it could be opened matters.
                using (System.IO.File.OpenWrite(fileName))
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return true;
            }
        }
        #endregion

        #region ヘッダー情報チェック
        /// <summary>
        /// Loads the workbook and reports whether the first-row labels differ from the expected
        /// list; true means a mismatch. It also leaves _workBook, _workSheet and _headerRow
        /// pointing at the loaded sheet, which the calling import's row loop then reads, so it must
        /// run first.
        /// </summary>
        private bool checkHeader(string Header)
        {
            bool IsErrorHeader = false;

            string[] _headers = Header.Split(',');

            // The staff header is the only one that switches to the second file, and only when a
            // second file is chosen. In the suppliers import, this makes the second checkHeader
            // call load the staff sheet.
            string filePath = _parentFile;
            if (_childFile != "" && Header == cSupplierStaffsHeader)
            {
                filePath = _childFile;
            }

            // Only the first worksheet is read; any other sheets in the workbook are ignored.
            _workBook = Workbook.Load(filePath,null);
            _workSheet = _workBook.Worksheets[0];
            _headerRow = _workSheet.Rows[0];

            // Only as many columns as expected are compared, so extra columns to the right pass
            // here. A non-text cell becomes null through the as-cast and counts as a mismatch. For
            // example, expecting 取引先コード when the cell holds 取引先CD stops the loop with a mismatch.
            for (int i = 0; i < _headers.Length; i++)
            {
                if (_headers[i] != (_headerRow.Cells[i].Value as string))
                {
                    IsErrorHeader = true;

                    break;
                }
            }

            return IsErrorHeader;
        }
        #endregion

        #region 取り込みのWEBAPI呼び出し
        /// <summary>
        /// Posts the JSON for the selected kind through Task.Run. The continuation shows an error
        /// dialog, or on success shows the I0001 notice and then the parsed per-row results. IsBusy
        /// stays true until the continuation's final line.
        /// </summary>
        public void saveImportData(string json)
        {
            IsBusy = true;

            DataImportServices dataImportServices = new DataImportServices();

            ApiResultModel result = new ApiResultModel();

            // Sends the selected kind along with the body.
            var task1 = Task.Run(async () => { result = await dataImportServices.PostDataImportByOrKeyAsync(_selectedCaptureItem, json); });

            Task.WhenAll(task1).ContinueWith(resultTask =>
            {

                if (resultTask.IsCompleted)
                {
                    // An exception thrown by the post shows E0070, while HTTP error statuses go to
                    // showErrorMessage with the 登録 label.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);

                        });

                    }
                    else
                    {
                        if (result.StatusCode >= (int)CommonRegend.HttpStatusServerError)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {

                                showErrorMessage(result, "登録");

                            });

                        }
                        else if (result.StatusCode >= (int)CommonRegend.HttpStatusClientError)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {

                                showErrorMessage(result, "登録");

                            });

                        }
                        else
                        {
                            CurrentDispatcher.Invoke(() =>
                            {

                                // The notice is shown before the response body is parsed and the
                                // result list is filled.
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);

                            });

                            // Parsed and displayed on the continuation's thread, not through the
                            // dispatcher.
                            _dataImportResult = JsonConvert.DeserializeObject<DataImportResult>(result.ResponseBody);

                            dispDataImportResult();
                        }
                    }
                }

                // Reached after both the error branches and the success branch.
                IsBusy = false;

            });

        }
        #endregion

        #region 取り込みのWEBAPIの帰ってきた値を表示
        /// <summary>
        /// Copies the counts from the API result and derives the success count; count 10 with
        /// error_count 3 gives SuccessCount 7.
        /// </summary>
        private void dispDataImportResult()
        {
            Count = _dataImportResult.count;

            ErrorCount = _dataImportResult.error_count;

            SuccessCount = _dataImportResult.count - _dataImportResult.error_count;

            // Assigns a new list instance so that the property raises its change notice.
            this.DataImportDisp = getDataImportResult(_dataImportResult);
        }

        #endregion

        #region 取込結果一覧作成
        private List<DataImportDisp> getDataImportResult(DataImportResult dataImportResult)
        {
            List<DataImportDisp> dataImportDisp = new List<DataImportDisp>();
            for(var i =0; i < dataImportResult.row_no.Count; i++)
            {
                DataImportDisp LDataImportDisp = new DataImportDisp();
                LDataImportDisp.row_no = dataImportResult.row_no[i];
                LDataImportDisp.key_value = dataImportResult.key_value[i];
                // Every result row is given oya_flag 0 here.
                LDataImportDisp.oya_flag = 0;
                LDataImportDisp.error_detail = string.Join("　", dataImportResult.error_detail[i]);
                dataImportDisp.Add(LDataImportDisp);
            }

            return dataImportDisp;
        }

        #endregion
        #endregion

        #region 取込機能

        /// <summary>
        /// 取引先データ取込
        /// </summary>
        private void importSuppliers()
        {
            // The header check loads the main file into the shared sheet fields. A mismatch shows
            // E0053 and stops the import.
            if (checkHeader(changeSuppliersHeader()))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Parses the main sheet now, before the staff header check below replaces the shared
            // sheet fields with the second file.
            if (!getSuppliers())
                return;

            // A new container on each run, so staff rows from an earlier run are not sent when no
            // second file is chosen.
            _supplierLists = new m_suppliers_imports();

            // With a second file, its staff header is checked and its rows are parsed. Any failure
            // here stops the whole import, so the supplier rows already parsed are not sent
            // either.
            if (_childFile != "")
            {
                if (checkHeader(cSupplierStaffsHeader))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                    return;
                }

                if (!getSupplierStaffs())
                    return;

                _supplierLists.supplier_staffs = _supplierStaffList;
            }


            // Suppliers are attached last, and both lists go out in one JSON body.
            _supplierLists.suppliers = _supplierList;

            string json = JsonConvert.SerializeObject(_supplierLists);

            saveImportData(json);
        }

        /// <summary>
        /// 取引先リスト取得
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        private bool getSuppliers()
        {
            // Cleared first so that a repeat import does not resend earlier rows. After a parse
            // failure the list keeps the rows parsed so far, but the caller sends nothing.
            _supplierList.Clear();

            // Column i of each row fills the property named member[i].
            string[] member = cSuppliersMember.Split(',');

            // Data starts at row 1 because row 0 holds the header.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                m_suppliers_import model = new m_suppliers_import();
                _dataRow = _workSheet.Rows[j];
                // The header row's cell count bounds the columns, and the loop stops once it runs
                // past the member list, so header cells beyond it are ignored.
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    // An empty cell gives null, and every branch below then leaves the property at
                    // its default.
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(m_suppliers_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    // Branches on the underlying type name. A successful conversion sets the
                    // property and moves to the next column; a failed numeric parse leaves the
                    // switch and reaches the error below.
                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            // Any cell value becomes its text, so a numeric code such as 123 is
                            // stored as "123".
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            // Out-of-range or fractional values fail here; 300, for example, does
                            // not fit in a byte.
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            // A fractional cell such as 1.5 fails Int32 parsing and stops the
                            // import.
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        // Date cells must hold OLE Automation serial numbers. The text must parse
                        // as a double, and 2 becomes 1 January 1900; anything else shows E0038
                        // with 日付数字 and the parse returns false.
                        case "DateTime":
                            if (data == null)
                                continue;
                            double tmpDouble;
                            if (double.TryParse(data.ToString(), out tmpDouble))
                            {
                                propertyInfo.SetValue(model, DateTime.FromOADate(tmpDouble));
                                continue;
                            }
                            ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cSuppliersHeader.Split(',')[i], "日付数字" }, MessageBoxDefaultButton.Button1);
                            return false;
                        // Types without a case, such as bool, are written to the console and left
                        // unset instead of failing.
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Reached only by a failed numeric parse. The message names the row by its
                    // first cell and the column by its header label, and then the whole parse
                    // fails.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cSuppliersHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return false;
                }

                // Mode tells the service whether to write an error log for this row.
                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                // A row flagged as neither customer nor supplier is treated as a customer.
                if (model.customer_flag == 0 && model.supplier_flag == 0)
                {
                    model.customer_flag = (byte)CommonRegend.Caption;
                }

                var supplierType = model.supplier_type;

                // For InOutPay, missing terms and values not defined in their enums get defaults
                // on each flagged side: closing date 30, month 1, day 30.
                if (supplierType == (int)SupplierRelatedEnum.SupplierType.InOutPay)
                {
                    // 入出金時
                    if (model.customer_flag == (byte)CommonRegend.Caption)
                    {
                        //締日
                        if (model.c_closing_date1 == null || !Enum.IsDefined(typeof(ClosingEnum.ClosingDate), (int)model.c_closing_date1))
                        {
                            // A closing date that is missing or not in ClosingEnum.ClosingDate
                            // becomes 30.
                            model.c_closing_date1 = 30;
                        }
                        //入金月
                        if (model.c_payment_month1 == null || !Enum.IsDefined(typeof(SupplierRelatedEnum.PaymentMonth), (int)model.c_payment_month1))
                        {
                            // A payment month that is missing or not in PaymentMonth becomes 1.
                            model.c_payment_month1 = 1;
                        }
                        //入金日
                        if (model.c_payment_day1 == null || !Enum.IsDefined(typeof(SupplierRelatedEnum.PaymentDate), (int)model.c_payment_day1))
                        {
                            model.c_payment_day1 = 30;
                        }
                    }

                    // 仕入先
                    if (model.supplier_flag == (byte)CommonRegend.Caption)
                    {
                        //締日
                        if (model.s_closing_date == null || !Enum.IsDefined(typeof(ClosingEnum.ClosingDate), (int)model.s_closing_date))
                        {
                            // The supplier side uses the same defaults as the customer side above.
                            model.s_closing_date = 30;
                        }
                        //支払月
                        if (model.s_payment_month == null || !Enum.IsDefined(typeof(SupplierRelatedEnum.PaymentMonth), (int)model.s_payment_month))
                        {
                            model.s_payment_month = 1;
                        }
                        //支払日
                        if (model.s_payment_day == null || !Enum.IsDefined(typeof(SupplierRelatedEnum.PaymentDate), (int)model.s_payment_day))
                        {
                            model.s_payment_day = 30;
                        }
                    }
                }
                else if (supplierType == (int)SupplierRelatedEnum.SupplierType.NoPay)
                {
                    // 得意先
                    if (model.customer_flag == (byte)CommonRegend.Caption)
                    {
                        //締日
                        if (model.c_closing_date1 == null || !Enum.IsDefined(typeof(ClosingEnum.ClosingDate), (int)model.c_closing_date1))
                        {
                            // For NoPay, only the closing date is defaulted, and to 0; the payment
                            // month and day stay as read.
                            model.c_closing_date1 = 0;
                        }
                    }
                    // 仕入先
                    if (model.supplier_flag == (byte)CommonRegend.Caption)
                    {
                        //締日
                        if (model.s_closing_date == null || !Enum.IsDefined(typeof(ClosingEnum.ClosingDate), (int)model.s_closing_date))
                        {
                            // Same NoPay rule for the supplier side: only a missing or undefined
                            // closing date becomes 0.
                            model.s_closing_date = 0;
                        }
                    }
                }


                // Flagged customers get fixed billing settings, whatever the sheet contains.
                if (model.customer_flag == (byte)CommonRegend.Caption)
                {
                    // 得意先
                    //単価決定
                    model.c_unit_price_determination = 1;
                    //請求書発行
                    model.c_invoice_flag = 0;
                    //税計算区分
                    model.c_tax_classification = 2;
                    //課税単位
                    model.c_taxable_unit = 2;
                    //端数処理
                    model.c_tax_fraction_processing = 1;
                    //端数整理
                    model.c_rounding_fractional = 1;
                    //端数計算
                    model.c_fractional_processing = 1;

                    // 締日がなしの場合
                    if(model.c_closing_date1 == 0)
                    {
                        // A closing date of 0 clears the payment month and day, so customers whose
                        // closing date was defaulted to 0 above send no payment terms.
                        model.c_payment_month1 = null;
                        model.c_payment_day1 = null;
                    }
                }

                // Flagged suppliers get the matching fixed payment settings.
                if (model.supplier_flag == (byte)CommonRegend.Caption)
                {
                    // 仕入先
                    //単価決定
                    model.s_unit_price_determination = 1;
                    //支払書発行
                    model.s_payment_flag = 0;
                    //税計算区分
                    model.s_tax_classification = 2;
                    //課税単位
                    model.s_taxable_unit = 2;
                    //端数処理
                    model.s_tax_fraction_processing = 1;
                    //端数整理
                    model.s_rounding_fractional = 1;
                    //端数計算
                    model.s_fractional_processing = 1;

                    // 締日がなしの場合
                    if (model.s_closing_date == 0)
                    {
                        // The same rule as for customers: a supplier closing date of 0 clears the
                        // payment month and day.
                        model.s_payment_month = null;
                        model.s_payment_day = null;
                    }
                }

                //入金月が1(締日の翌月)の場合は締日の日付を１大きい日付であるかの判定
                if (model.c_payment_month1 == 1 && model.c_closing_date1 > model.c_payment_day1)
                {
                    // When payment falls in the following month and the closing day is later than
                    // the payment day, the payment day becomes 99. Closing 25 with month 1 and day
                    // 20 gives 99, while closing 30 with day 30 stays as it is. A null on either
                    // side makes the comparison false, so nothing changes.
                    model.c_payment_day1 = 99;
                }
                //支払月が1(締日の翌月)の場合は締日の日付を１大きい日付であるかの判定
                if (model.s_payment_month == 1 && model.s_closing_date > model.s_payment_day)
                {
                    // Same rule for the supplier side, using s_payment_month, s_closing_date and
                    // s_payment_day.
                    model.s_payment_day = 99;
                }

                // Only rows whose every column converted reach the list.
                _supplierList.Add(model);
            }

            return true;
        }

        /// <summary>
        /// 取引先ヘッダー情報変更
        /// </summary>
        /// <returns></returns>
        private string changeSuppliersHeader()
        {
            // Returns the supplier header unchanged.
            return cSuppliersHeader;
        }

        /// <summary>
        /// 取引先明細データ取込
        /// </summary>
        private void importSupplierStaffs()
        {
            // Checks the staff header. If a second-file path is set, that file is read instead of
            // the main one.
            if (checkHeader(cSupplierStaffsHeader))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            if (!getSupplierStaffs())
                return;

            // The staff list alone is the request body, unlike the suppliers import, which wraps
            // it in _supplierLists.
            string json = JsonConvert.SerializeObject(_supplierStaffList);

            saveImportData(json);
        }

        /// <summary>
        /// 取引先明細リスト取得
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        private bool getSupplierStaffs()
        {
            // Cleared first; the suppliers import also calls this method after getSuppliers has
            // run.
            _supplierStaffList.Clear();

            string[] member = cSupplierStaffsMember.Split(',');

            // Same row-by-row layout as getSuppliers, starting after the header row.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                m_supplier_staffs_import model = new m_supplier_staffs_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(m_supplier_staffs_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    // Only String and Byte are converted here; any other type goes to the default
                    // branch and stays unset.
                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // The message is prefixed with 取引先担当者, which tells it apart from
                    // supplier-sheet errors when both files are imported together.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { "取引先担当者：" + _dataRow.Cells[0].Value + "の" + cSupplierStaffsHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return false;
                }

                // Mode comes from OutputErrorLog, as for the other imports.
                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _supplierStaffList.Add(model);
            }

            return true;
        }

        /// <summary>
        /// 商品データ取込
        /// </summary>
        private void importProducts()
        {
            // The two aggregate-column labels come from system settings, so the sheet must use the
            // renamed labels to pass the check.
            if (checkHeader(changeProductsHeader()))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _productList.Clear();

            string[] member = cProductsMember.Split(',');

            // Same row and column loop as getSuppliers, filling m_products_import.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                m_products_import model = new m_products_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(m_products_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        // Single is the runtime type name for float, so float properties are
                        // converted in this case.
                        case "Single":
                            if (data == null)
                                continue;
                            float tmpSingle;
                            if (float.TryParse(data.ToString(), out tmpSingle))
                            {
                                propertyInfo.SetValue(model, tmpSingle);
                                continue;
                            }
                            break;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Takes the column label from the unchanged constant, so aggregate columns are
                    // named by their default labels in the message.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cProductsHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    // Stops with nothing sent and the list partly filled.
                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _productList.Add(model);
            }

            // The whole product list goes out in one request.
            string json = JsonConvert.SerializeObject(_productList);

            saveImportData(json);
        }

        /// <summary>
        /// 自社品番ヘッダー情報変更
        /// </summary>
        /// <returns></returns>
        private string changeProductsHeader()
        {
            // Replaces the default aggregate labels with the names set in system settings; if
            // product_aggregate_name1 is 色, the first label becomes 色.
            return cProductsHeader.Replace("商品マスタ集計区分１", _systemSettings.product_aggregate_name1)
                .Replace("商品マスタ集計区分２", _systemSettings.product_aggregate_name2);
        }

        /// <summary>
        /// 品種データ取込
        /// </summary>
        private void importVarieties()
        {
            // Checks the three-column variety layout, which also loads the sheet the loop reads.
            if (checkHeader(cVarietiesHeader))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _varietyList.Clear();

            string[] member = cVarietiesMember.Split(',');

            // Same column mapping as the other imports, filling m_varieties_import.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                m_varieties_import model = new m_varieties_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(m_varieties_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Stops after the first failing cell, and nothing is sent.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cVarietiesHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _varietyList.Add(model);
            }

            string json = JsonConvert.SerializeObject(_varietyList);

            saveImportData(json);
        }

        /// <summary>
        /// 掛率設定データ取込時のヘッダー情報取得
        /// </summary>
        /// <returns></returns>
        private string getPriceRatesHeader()
        {
            // executeShori reaches importPriceRates only for the six price-rate kinds, so one of
            // these cases matches there.
            string header = string.Empty;

            switch (_selectedCaptureItem.Value)
            {
                case DataImportEnum.PriceRatesCustomerProductRateSettings:
                    header = cPriceRates1Header;
                    break;

                case DataImportEnum.PriceRatesSupplierProductRateSettings:
                    header = cPriceRates2Header;
                    break;

                case DataImportEnum.PriceRatesCustomerProductPriceSettings:
                    header = cPriceRates3Header;
                    break;

                case DataImportEnum.PriceRatesSupplierProductPriceSettings:
                    header = cPriceRates4Header;
                    break;

                case DataImportEnum.PriceRatesCustomerVarietyRateSettings:
                    header = cPriceRates5Header;
                    break;

                case DataImportEnum.PriceRatesSupplierVarietyRateSettings:
                    header = cPriceRates6Header;
                    break;

            }

            return header;
        }

        /// <summary>
        /// 掛率設定データ取込時のプロパティ情報取得
        /// </summary>
        /// <returns></returns>
        private string getPriceRatesMember()
        {
            // Chooses the member list that matches the header picked in getPriceRatesHeader for
            // the same kind.
            string member = string.Empty;

            switch (_selectedCaptureItem.Value)
            {
                case DataImportEnum.PriceRatesCustomerProductRateSettings:
                    member = cPriceRates1Member;
                    break;

                case DataImportEnum.PriceRatesSupplierProductRateSettings:
                    member = cPriceRates2Member;
                    break;

                case DataImportEnum.PriceRatesCustomerProductPriceSettings:
                    member = cPriceRates3Member;
                    break;

                case DataImportEnum.PriceRatesSupplierProductPriceSettings:
                    member = cPriceRates4Member;
                    break;

                case DataImportEnum.PriceRatesCustomerVarietyRateSettings:
                    member = cPriceRates5Member;
                    break;

                case DataImportEnum.PriceRatesSupplierVarietyRateSettings:
                    member = cPriceRates6Member;
                    break;

            }

            return member;
        }

        /// <summary>
        /// 掛率設定データ取込
        /// </summary>
        private void importPriceRates()
        {
            // Checks the layout for the selected price-rate kind.
            if (checkHeader(getPriceRatesHeader()))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _priceRateList.Clear();

            // The member list follows the selected layout, and all six layouts fill the same model
            // type.
            string[] member = getPriceRatesMember().Split(',');

            // Same row loop as the other imports, starting after the header row.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                m_price_rates_import model = new m_price_rates_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(m_price_rates_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Calls getPriceRatesHeader again to name the failing column.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + getPriceRatesHeader().Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _priceRateList.Add(model);
            }

            string json = JsonConvert.SerializeObject(_priceRateList);

            saveImportData(json);
        }

        /// <summary>
        /// 物件データ取込
        /// </summary>
        private void importProperties()
        {
            // Properties is offered in the selector only when IsAllIndustryVisible is false.
            if (checkHeader(cPropertiesHeader))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _propertyList.Clear();

            string[] member = cPropertiesMember.Split(',');

            // Same row loop, filling m_properties_import.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                m_properties_import model = new m_properties_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(m_properties_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Names the row by its first cell, the property code column, and stops without
                    // sending.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cPropertiesHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _propertyList.Add(model);
            }

            string json = JsonConvert.SerializeObject(_propertyList);

            saveImportData(json);
        }

        /// <summary>
        /// サイズデータ取込
        /// </summary>
        private void importLengths()
        {
            // Lengths is also offered only when IsAllIndustryVisible is false.
            if (checkHeader(cLengthsHeader))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _lengthList.Clear();

            string[] member = cLengthsMember.Split(',');

            // Same row loop, filling m_lengths_import from the grouped material columns.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                m_lengths_import model = new m_lengths_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(m_lengths_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Stops at the first cell that fails conversion.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cLengthsHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _lengthList.Add(model);
            }

            string json = JsonConvert.SerializeObject(_lengthList);

            saveImportData(json);
        }

        /// <summary>
        /// 請求初期残高取込
        /// </summary>
        private void importBillingSummaries()
        {
            // All four balance imports share this layout; only the member list and the model type
            // differ.
            if (checkHeader(cBillingSummariesHeader))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _billingSummaryList.Clear();

            string[] member = cBillingSummariesMember.Split(',');

            // Same row loop, filling t_billing_summaries_import.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                t_billing_summaries_import model = new t_billing_summaries_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(t_billing_summaries_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        // If the date property is a DateTime, the cell must hold a serial date
                        // number, as in getSuppliers.
                        case "DateTime":
                            if (data == null)
                                continue;
                            double tmpDouble;
                            if (double.TryParse(data.ToString(), out tmpDouble))
                            {
                                propertyInfo.SetValue(model, DateTime.FromOADate(tmpDouble));
                                continue;
                            }
                            ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cBillingSummariesHeader.Split(',')[i], "日付数字" }, MessageBoxDefaultButton.Button1);
                            // Stops the import with nothing sent.
                            return;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cBillingSummariesHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _billingSummaryList.Add(model);
            }

            // The whole billing list is posted in one request.
            string json = JsonConvert.SerializeObject(_billingSummaryList);

            saveImportData(json);
        }

        /// <summary>
        /// 支払初期残高取込
        /// </summary>
        private void importPaymentSummaries()
        {
            // Same four-column check as the billing import.
            if (checkHeader(cPaymentSummariesHeader))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _paymentSummaryList.Clear();

            string[] member = cPaymentSummariesMember.Split(',');

            // Same row loop, filling t_payment_summaries_import.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                t_payment_summaries_import model = new t_payment_summaries_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(t_payment_summaries_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        // The date column uses the same serial-number conversion as in the billing
                        // import.
                        case "DateTime":
                            if (data == null)
                                continue;
                            double tmpDouble;
                            if (double.TryParse(data.ToString(), out tmpDouble))
                            {
                                propertyInfo.SetValue(model, DateTime.FromOADate(tmpDouble));
                                continue;
                            }
                            ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cPaymentSummariesHeader.Split(',')[i], "日付数字" }, MessageBoxDefaultButton.Button1);
                            return;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Stops at the first numeric conversion failure.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cPaymentSummariesHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _paymentSummaryList.Add(model);
            }

            string json = JsonConvert.SerializeObject(_paymentSummaryList);

            saveImportData(json);
        }

        /// <summary>
        /// 売掛初期残高取込
        /// </summary>
        private void importAccountReceivableSummaries()
        {
            // Same four-column check as the billing import.
            if (checkHeader(cAccountReceivableSummariesHeader))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _accountReceivableSummaryList.Clear();

            string[] member = cAccountReceivableSummariesMember.Split(',');

            // Same row loop, filling t_accounts_receivable_summaries_import.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                t_accounts_receivable_summaries_import model = new t_accounts_receivable_summaries_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(t_accounts_receivable_summaries_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        // The date column uses the same serial-number conversion as in the other
                        // balance imports.
                        case "DateTime":
                            if (data == null)
                                continue;
                            double tmpDouble;
                            if (double.TryParse(data.ToString(), out tmpDouble))
                            {
                                propertyInfo.SetValue(model, DateTime.FromOADate(tmpDouble));
                                continue;
                            }
                            ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cAccountReceivableSummariesHeader.Split(',')[i], "日付数字" }, MessageBoxDefaultButton.Button1);
                            return;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Stops at the first numeric conversion failure.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cAccountReceivableSummariesHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _accountReceivableSummaryList.Add(model);
            }

            string json = JsonConvert.SerializeObject(_accountReceivableSummaryList);

            saveImportData(json);
        }

        /// <summary>
        /// 買掛初期残高取込
        /// </summary>
        private void importAccountPayableSummaries()
        {
            // Same four-column check as the billing import.
            if (checkHeader(cAccountPayableSummariesHeader))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0053, null, MessageBoxDefaultButton.Button1);

                return;
            }

            // Cleared before each run so that earlier rows are not resent.
            _accountPayableSummaryList.Clear();

            string[] member = cAccountPayableSummariesMember.Split(',');

            // Same row loop, filling t_accounts_payable_summaries_import.
            for (int j = 1; j < _workSheet.Rows.Count(); j++)
            {
                t_accounts_payable_summaries_import model = new t_accounts_payable_summaries_import();
                _dataRow = _workSheet.Rows[j];
                for (int i = 0; i < _headerRow.Cells.Count(); i++)
                {
                    object data = _dataRow.Cells[i].Value;

                    if (member.Length <= i)
                    {
                        break;
                    }

                    // propertyを取得
                    PropertyInfo propertyInfo = typeof(t_accounts_payable_summaries_import).GetProperty(member[i]);

                    // nullableだった場合、配列[0]にプロパティの型が格納されて返却される
                    string propertyTypeName = propertyInfo.PropertyType.IsGenericType ?
                                              propertyInfo.PropertyType.GetGenericArguments()[0].Name :
                                              propertyInfo.PropertyType.Name;

                    switch (propertyTypeName)
                    {
                        case "String":
                            if (data == null)
                                continue;
                            propertyInfo.SetValue(model, Convert.ToString(data));
                            continue;
                        case "Byte":
                            if (data == null)
                                continue;
                            byte tmpByte;
                            if (byte.TryParse(data.ToString(), out tmpByte))
                            {
                                propertyInfo.SetValue(model, tmpByte);
                                continue;
                            }
                            break;
                        case "Int32":
                            if (data == null)
                                continue;
                            int tmpInt;
                            if (Int32.TryParse(data.ToString(), out tmpInt))
                            {
                                propertyInfo.SetValue(model, tmpInt);
                                continue;
                            }
                            break;
                        case "Decimal":
                            if (data == null)
                                continue;
                            decimal tmpDecimal;
                            if (decimal.TryParse(data.ToString(), out tmpDecimal))
                            {
                                propertyInfo.SetValue(model, tmpDecimal);
                                continue;
                            }
                            break;
                        case "Float":
                            if (data == null)
                                continue;
                            float tmpFloat;
                            if (float.TryParse(data.ToString(), out tmpFloat))
                            {
                                propertyInfo.SetValue(model, tmpFloat);
                                continue;
                            }
                            break;
                        // The date column uses the same serial-number conversion as in the other
                        // balance imports.
                        case "DateTime":
                            if (data == null)
                                continue;
                            double tmpDouble;
                            if (double.TryParse(data.ToString(), out tmpDouble))
                            {
                                propertyInfo.SetValue(model, DateTime.FromOADate(tmpDouble));
                                continue;
                            }
                            ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cAccountPayableSummariesHeader.Split(',')[i], "日付数字" }, MessageBoxDefaultButton.Button1);
                            return;
                        default:
                            Console.WriteLine("{0}", member[i]);
                            continue;
                    }

                    // Stops at the first numeric conversion failure.
                    ShowMessage.ShowErrorMessages(MessageError.E0038, new[] { _dataRow.Cells[0].Value + "の" + cAccountPayableSummariesHeader.Split(',')[i], "数字" }, MessageBoxDefaultButton.Button1);

                    return;
                }

                model.mode = OutputErrorLog ? (int)CommonRegend.ModeError : (int)CommonRegend.Mode;

                _accountPayableSummaryList.Add(model);
            }

            // The whole payables list is posted in one request.
            string json = JsonConvert.SerializeObject(_accountPayableSummaryList);

            saveImportData(json);
        }

        #endregion

        #region 定数
        /// <summary>
        /// 取込処理で使う定数
        /// </summary>
        private enum CommonRegend
        {
            /// <summary>戻り値の初期値（閉じる）</summary>
            ReturnCodeFailed = 9,
            /// <summary>処理フラグの初期値</summary>
            ProcessingFlagInit = 2,
            /// <summary>取込モード（エラーログを出力しない）</summary>
            Mode = 0,
            /// <summary>取込モード（エラーログを出力する）</summary>
            ModeError = 1,
            /// <summary>得意先・仕入先フラグの「対象」</summary>
            Caption = 1,
            /// <summary>クライアントエラーの下限</summary>
            HttpStatusClientError = 400,
            /// <summary>対象なし</summary>
            HttpStatus404 = 404,
            /// <summary>サーバーエラーの下限</summary>
            HttpStatusServerError = 500,
        }
        #endregion
    }
}

/*
 * Drives a monthly sales report screen: it holds a search condition, fetches report rows from
 * SalesMonthlyReportServices on background tasks, shows them in a grid and exports them to a
 * formatted Excel file. The search, clear and report-header code all share one condition object.
 * Property-change listeners on that object re-evaluate whether SearchCommand can run. A search
 * first calls the service once, and if the returned total exceeds the configured limit, it asks
 * the user whether to fetch everything with a second call. The report header text is built only
 * after a non-empty search result and is later written into the Excel page header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using Livet.Commands;
using Newtonsoft.Json;
using Infragistics.Windows.DataPresenter;
using System.Windows.Input;
using PeldeRel.Infrastructures;
using System.Threading.Tasks;
using PeldeRel.Helpers;
using System.Windows.Forms;
using PeldeRel.Enums;
using Infragistics.Documents.Excel;
using System.IO;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using System.ComponentModel;
using PeldeRel.Service;
using System.Reflection;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 売上月報画面のViewModelクラス
    /// </summary>
    public class J_4_3_1ViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>検索条件</summary>
        private SalesMonthlyReportCondition _condition = new SalesMonthlyReportCondition();

        /// <summary>検索結果</summary>
        private List<SalesMonthlyReportCondition> _resultList = new List<SalesMonthlyReportCondition>();

        /// <summary>表示リスト</summary>
        private List<SalesMonthlyReportCondition> _dspList = new List<SalesMonthlyReportCondition>();

        /// <summary>画面クリアパラメータ（ModalWindowより移動）</summary>
        public EventDeliveryModel ClearParam { get; } =
                        new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });

        /// <summary>表示用明細Grid</summary>
        private XamDataGrid _dspGrid;

        /// <summary>出力用明細Grid</summary>
        private XamDataGrid _exportGrid;

        /// <summary>対象年月(検索条件初期設定で使用)</summary>
        private DateTime _targetYmFrom;

        /// <summary>検索条件・集計基準</summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>自社</summary>
            [EnumDisplayName("自社")]
            OwnCompany = 0,
            /// <summary>得意先</summary>
            [EnumDisplayName("得意先")]
            Customer,
            /// <summary>部門</summary>
            [EnumDisplayName("部門")]
            Department,
            /// <summary>担当</summary>
            [EnumDisplayName("担当")]
            OwnCompanyStaff
        }

        /// <summary>検索条件・粗利計算</summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_gross_profit_calc
        {
            /// <summary>案件原価</summary>
            [EnumDisplayName("案件原価")]
            ProjectSlipCost = 0,
            /// <summary>仕入原価</summary>
            [EnumDisplayName("仕入原価")]
            PurchaseCost
        }

        /// <summary>レポートヘッダ部</summary>
        private string _report_header;

        /// <summary>金額系フォーマット</summary>
        private const string AmountFmt = "#,##0";

        /// <summary>パーセント系フォーマット</summary>
        private const string PercentageFmt = "0.0%";

        /// <summary>パーセント系フォーマット</summary>
        private const string PercentageFmt2 = "0.00%";

        #endregion

        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public J_4_3_1ViewModel()
        {
            // Captures the dispatcher of the thread that builds the view model, normally the UI
            // thread, because the search continuations run on thread-pool threads and use it to
            // show dialogs and update the displayed list.
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // 初期化
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // IsBusy is set and cleared within this one synchronous method, so the busy state is
            // only visible to bindings while the defaults below are being built.
            this.IsBusy = true;

            //ログイン情報の取得
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // Today's date is the default target month and the baseline for ClearClickAsync: a
            // condition whose month differs from this value counts as changed and triggers the
            // clear confirmation.
            _targetYmFrom = DateTime.Today;

            // 検索条件(デフォルト設定あり)
            this._condition = new SalesMonthlyReportCondition
            {
                target_ym_from = _targetYmFrom,
                gross_profit_calc_project_slip_cost = true,
                aggregate_unit_all = true
            };

            //処理中フラグ解除
            this.IsBusy = false;
        }

        #endregion

        #region SearchCommand

        /// <summary>汎用検索Command</summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// SearchCommand
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            // The command is created lazily on first access, normally when the view binds to it,
            // and that first access also wires the condition listeners and runs an initial search
            // with the default condition.
            get
            {
                if (_searchCommand == null)
                {
                    // The operation log is written on every invocation, even when a search is
                    // already running; the search itself only starts when IsBusy is false.
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog("J_4_3_1", "Search", this.FormTitle + "検索");
                        if (this.IsBusy == false)
                        {
                            this.SearchList();
                        }
                    }, this.IsCanExecuteSearch);

                    // SetListner must run after _searchCommand is assigned, because every
                    // registered handler calls _searchCommand.RaiseCanExecuteChanged.
                    SetListner();

                    // This initial search goes through Validate_Search like any other, so a
                    // default condition that fails RegistValid shows its messages as soon as the
                    // view binds.
                    SearchList();
                }
                return _searchCommand;
            }
        }

        #endregion

        #region CloseCommand

        /// <summary>
        /// Backing field for CloseCommand, created on first access and reused afterwards.
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// CloseCommand
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() => this.CloseClick());
                }
                return _closeCommand;
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// 検索条件
        /// </summary>
        public SalesMonthlyReportCondition Condition
        {
            get
            {
                return this._condition;
            }
            set
            {
                // The reference comparison means assigning the same instance again does nothing,
                // not even a PropertyChanged notification.
                if (this._condition != value)
                {
                    this._condition = value;

                    // Listeners are attached to a specific condition instance, so a new instance
                    // needs its own registration; this is skipped until the command exists because
                    // the handlers call into it.
                    if (_searchCommand != null)
                    {
                        this.SetListner();
                        // Forces the command to re-run IsCanExecuteSearch against the new
                        // condition at once instead of waiting for the next property change.
                        this._searchCommand.RaiseCanExecuteChanged();
                    }

                    this.RaisePropertyChanged("Condition");
                }
            }
        }

        /// <summary>
        /// 検索結果リスト
        /// </summary>
        public List<SalesMonthlyReportCondition> ResultList
        {
            get
            {
                return this._resultList;
            }
            set
            {
                // The change check uses the list reference, so editing the same list in place
                // raises no notification; SetDspList always assigns a new list.
                if (this._resultList != value)
                {
                    this._resultList = value;
                    this.RaisePropertyChanged("ResultList");
                }
            }
        }

        /// <summary>
        /// 表示リスト
        /// </summary>
        public List<SalesMonthlyReportCondition> DspList
        {
            get
            {
                return this._dspList;
            }
            set
            {
                // SetDspList and ClearClickAsync assign a new list on each search or clear, which
                // is what makes this reference check raise PropertyChanged for the grid.
                if (this._dspList != value)
                {
                    this._dspList = value;
                    this.RaisePropertyChanged("DspList");
                }
            }
        }
 
       /// <summary>
        /// 明細グリッド
        /// </summary>
        public XamDataGrid DspGrid
        {
            get
            {
                return this._dspGrid;
            }
            set
            {
                // The grid arrives through XamDataGrid_Loaded; the early return keeps a repeated
                // Loaded event from raising a redundant notification.
                if (this._dspGrid == value)
                    return;
                this._dspGrid = value;
                this.RaisePropertyChanged("DspGrid");
            }
        }
        /// <summary>
        /// EXPORT用明細グリッド
        /// </summary>
        public XamDataGrid ExportGrid
        {
            get
            {
                return this._exportGrid;
            }
            set
            {
                if (this._exportGrid == value)
                    return;
                // Stored from XamDataGrid_Loaded2, separately from the display grid.
                this._exportGrid = value;
                this.RaisePropertyChanged("ExportGrid");
            }
        }

        /// <summary>
        /// 検索条件・原価見積/原価明細（原価対応）可否コントロール
        /// </summary>
        public bool IsCostValidityControl
        {
            get
            {
                //ログイン情報の取得
                m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

                // Login info is read from the window's shared properties on every get. The result
                // is true only when the base IsValidityControl allows it and the system setting's
                // cost_function_flag is exactly 1; any other flag value hides the cost-related
                // condition controls.
                return this.IsValidityControl
                    && loginInfo.m_system_setting.cost_function_flag == 1;
            }
        }

        #endregion

        #region Listner

        /// <summary>
        /// イベント処理・リスナ設定（入力値クリアなど汎用共通チェック）
        /// </summary>
        private void SetListner()
        {
            // The listener observes the current _condition instance only; each handler below
            // re-evaluates CanExecute, which calls Condition.IsRegistValid, whenever the month, an
            // aggregation choice, or a customer, department or staff code changes.
            Livet.EventListeners.PropertyChangedEventListener listner = new Livet.EventListeners.PropertyChangedEventListener(_condition);
            listner.RegisterHandler(() => this.Condition.target_ym_from
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listner.RegisterHandler(() => this.Condition.aggregate_unit
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listner.RegisterHandler(() => this.Condition.aggregate_unit_all
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listner.RegisterHandler(() => this.Condition.aggregate_unit_supplier
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listner.RegisterHandler(() => this.Condition.aggregate_unit_department
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listner.RegisterHandler(() => this.Condition.aggregate_unit_staff
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listner.RegisterHandler(() => this.Condition.supplier_cd
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listner.RegisterHandler(() => this.Condition.department_cd
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listner.RegisterHandler(() => this.Condition.staff_cd
                 , (s, e) => _searchCommand.RaiseCanExecuteChanged());
        }

        #endregion

        #region CommandMethod

        /// <summary>
        /// クリアイベント
        /// </summary>
        /// <param name="model">EventDeliveryModel</param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The confirmation through the base method is shown only when something differs from
            // the defaults set in Initialize or rows are on screen. When everything is still at
            // its defaults, the base call is skipped and the Yes check below sees
            // model.DialogResult as it arrived.
            if (_condition.target_ym_from != _targetYmFrom
             || _condition.gross_profit_calc_project_slip_cost == false
             || !string.IsNullOrEmpty(_condition.department_cd)
             || !string.IsNullOrEmpty(_condition.supplier_cd)
             || !string.IsNullOrEmpty(_condition.staff_cd)
             || _condition.aggregate_unit_all == false
             || _dspList.Count > 0)
            {
                base.ClearClickAsync(model);
            }            

            // クリアメッセージの結果が"Yes"時、条件クリア処理
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // Resets to the same defaults as Initialize, including the month captured at
                // initialization rather than a freshly read date. The field is assigned directly,
                // and the PropertyChanged call that follows refreshes the bindings.
                this._condition = new SalesMonthlyReportCondition
                {
                    target_ym_from = _targetYmFrom,
                    gross_profit_calc_project_slip_cost = true,
                    aggregate_unit_all = true
                };

                //プロパティ変更
                this.RaisePropertyChanged("Condition");
                //件数クリア
                this.Totalw = 0;
                //表示リスト
                this.DspList = new List<SalesMonthlyReportCondition>();
            }
        }

        /// <summary>
        /// 検索可能か判断する。
        /// </summary>
        /// <returns>検索可否</returns>
        private bool IsCanExecuteSearch()
        {
            // Used as the CanExecute predicate for SearchCommand, so the search button is enabled
            // only while the condition's own RegistValid-style check passes.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        protected override void SearchList()
        {
            //check
            if (!Validate_Search())
            {
                // Validate_Search has already shown the error messages, so the search simply stops
                // here without touching the current list.
                return;
            }

            // サービスの作成
            SalesMonthlyReportServices services = new SalesMonthlyReportServices();
            // Both result objects are captured by the task lambdas below and read in the
            // continuations after the tasks finish. The continuation only reads them after its own
            // task has completed.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // The first request passes only the condition. Its TotalCount is compared with the
            // search limit below before deciding whether a second, full request is needed.
            Task task = Task.Run(async () =>
            {
                this.IsBusy = true;

                //件数確認
                result = await services.GetSalesMonthlyReportAllAsync( _condition);
            });

            // The continuation runs on a thread-pool thread, so every dialog and list update
            // inside it is routed through CurrentDispatcher.Invoke.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                bool fetchingAll = false;
                // A ContinueWith continuation starts only after the task has finished, and
                // IsCompleted is true for faulted and canceled tasks as well. The faulted check
                // below is what separates exceptions from normal API responses.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        //システムエラー
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        // Only this exception path writes to the error log; API error statuses are
                        // shown to the user without logging.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "売上月報検索処理失敗");
                    }
                    else
                    {
                        // Status codes are tested from the highest band down: 500 and above is a
                        // server error shown with the server's message, 400 to 499 is a request
                        // error, and lower codes fall through to result handling.
                        if (result.StatusCode >= (int)ApiStatusCodeEnum.InternalServerError)
                        {
                            //システムエラー
                            List<string> errMsgList = new List<string>();
                            //検索に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            //サーバーからのエラーメッセージ
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK,
                                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode >= (int)ApiStatusCodeEnum.BadRequest)
                        {
                            //検索エラー
                            List<string> errMsgList = new List<string>();
                            //検索に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            // When the server sent no text, the generic system-error message takes
                            // its place, so the dialog always has two lines.
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                //サーバーからのエラーメッセージ
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                //システムでエラーが発生しました。
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK,
                                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (!"[]".Equals(result.ResponseBody))
                        {
                            // When TotalCount exceeds the limit, the user chooses between the rows
                            // already returned and a full fetch. For example, with a limit of 1000
                            // and a total of 1500, answering No shows the returned rows and sets
                            // the count to 1000.
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                DialogResult ret = DialogResult.None;

                                // Invoke blocks this worker thread until the user answers, so ret
                                // is set before it is tested below.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    //制限件数超えるため、このまま検索を実行しますか?
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                                });

                                // SetDspList first sets Totalw to the list size, and the next line
                                // then overwrites it with the limit value.
                                if (ret == DialogResult.No)
                                {
                                    //Result⇒List<Model>に変更する
                                    SetDspList(result);
                                    //表示件数
                                    Totalw = CommonUtility.GetSearchCountLimit();
                                }
                                else
                                {
                                    // Setting this flag stops the outer continuation from clearing
                                    // IsBusy. The second task's continuation clears it after the
                                    // full result has been handled.
                                    fetchingAll = true;
                                    Task task2 = Task.Run(async () =>
                                    {
                                        this.IsBusy = true;

                                        //全件取得
                                        result2 = await services.GetSalesMonthlyReportAllAsync( _condition, 0);
                                    });

                                    Task.WhenAll(task2).ContinueWith(resultTask2 =>
                                    {
                                        // This mirrors the first continuation, except that a
                                        // 500-band error here shows only the generic failure line
                                        // and no server message, and nothing is logged on a fault.
                                        if (resultTask2.IsCompleted)
                                        {
                                            if (resultTask2.IsFaulted)
                                            {
                                                //システムエラー
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                });
                                            }
                                            else
                                            {
                                                if (result2.StatusCode >= (int)ApiStatusCodeEnum.InternalServerError)
                                                {
                                                    //システムエラー
                                                    List<string> errMsgList = new List<string>();
                                                    //検索に失敗しました。
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK,
                                                                MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    });
                                                }
                                                else if (result2.StatusCode >= (int)ApiStatusCodeEnum.BadRequest)
                                                {
                                                    //検索エラー
                                                    List<string> errMsgList = new List<string>();
                                                    //検索に失敗しました。
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                                    if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                                    {
                                                        //サーバーからのエラーメッセージ
                                                        errMsgList.Add(result2.ErrorMessage);
                                                    }
                                                    else
                                                    {
                                                        //システムでエラーが発生しました。
                                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                                    }
                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK,
                                                                MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    });
                                                }
                                                else
                                                {
                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        //Result⇒List<Model>に変更する
                                                        SetDspList(result2);
                                                    });
                                                }
                                            }

                                            //プロパティ処理中を解除
                                            this.IsBusy = false;
                                        }
                                    });
                                }
                            }
                            else
                            {
                                CurrentDispatcher.Invoke(() =>
                                {
                                    //Result⇒List<Model>に変更する
                                    SetDspList(result);
                                });
                            }
                        }
                        else
                        {
                            // An empty JSON array also goes through SetDspList, which clears the
                            // list, sets the count to 0 and shows the no-data message.
                            CurrentDispatcher.Invoke(() =>
                            {
                                //Result⇒List<Model>に変更する
                                SetDspList(result);
                            });
                        }
                    }

                    //プロパティ処理中を解除（全件取得中は全件取得側で解除）
                    if (!fetchingAll)
                    {
                        this.IsBusy = false;
                    }
                }
            });
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        private bool Validate_Search()
        {
            // RegistValid's result replaces this list, so these messages come only from the
            // condition's own validation.
            List<string> errorMessages = new List<string>();
            if (this.Condition == null)
            {
                // A null condition is treated as an abnormal state and thrown rather than reported
                // as a validation message.
                throw new ArgumentException("異常終了が発生しました。");
            }
            //入力チェック
            errorMessages = _condition.RegistValid();
            if (errorMessages != null && errorMessages.Count() > 0)
            {
                // The messages are shown with the Hand icon, and the search is then blocked by the
                // count check below.
                ShowMessage.ShowMessages(errorMessages, MessageBoxButtons.OK,
                                      MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            if (errorMessages.Count() != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 表示件数・レポート表示項目
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            //[]のパターンの場合、まずこのチェックを行う
            //次にデシリアライズ処理
            if ("[]".Equals(result.ResponseBody))
            {
                // The literal empty-array body is checked before deserializing, so a search with
                // no rows clears the grid and count and shows the no-data message without parsing
                // anything.
                DspList = new List<SalesMonthlyReportCondition>();
                this.Totalw = 0;

                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // The response is deserialized into the same condition model type used for the search,
            // one object per report row.
            ResultList = JsonConvert
                .DeserializeObject<List<SalesMonthlyReportCondition>>(result.ResponseBody);

            var g = ResultList.Where(x => x.row_type == 2).FirstOrDefault();

            //検索結果が取得できなかった場合
            if (ResultList == null || ResultList.Count() <= 0)
            {
                DspList = new List<SalesMonthlyReportCondition>();

                ShowMessage.ShowErrorMessages(MessageError.E0008);
            }
            else
            {
                // The report header is rebuilt only when rows exist, so an export reuses the
                // header from the last non-empty search.
                DspList = ResultList.ToList();
                SetReportHeader();
            }

            //件数
            this.Totalw = DspList.Count;
        }

        /// <summary>
        /// Builds the right-hand section of the Excel page header from the current condition: the
        /// target month as yyyy/MM, the aggregation unit's display name, and for customer,
        /// department or staff the selected name.
        /// </summary>
        private void SetReportHeader()
        {
            DateTime date;
            // Round-trips the month through its string form; if parsing fails, date keeps its
            // default value and the header shows that instead.
            DateTime.TryParse(_condition.target_ym_from.ToString(), out date);


            //ログイン情報の取得
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // In Excel header codes, &R starts the right-aligned section. Exporter_ExportStarted
            // appends this text after &L&A, so the sheet name prints on the left and this text on
            // the right, with the month line after a line break.
            _report_header = "&R" + Environment.NewLine;
            _report_header += "対象月:" + date.ToString("yyyy/MM");
            // The first three units map to their own display names, and any other value falls
            // through to the staff name.
            _report_header += " 集計基準:" + (
                                _condition.aggregate_unit == enum_aggregate_unit.OwnCompany ? EnumDisplayName.GetName(enum_aggregate_unit.OwnCompany)
                              : _condition.aggregate_unit == enum_aggregate_unit.Customer ? EnumDisplayName.GetName(enum_aggregate_unit.Customer)
                              : _condition.aggregate_unit == enum_aggregate_unit.Department ? EnumDisplayName.GetName(enum_aggregate_unit.Department)
                              : EnumDisplayName.GetName(enum_aggregate_unit.OwnCompanyStaff));

            // Only the customer, department and staff units add a name after the unit; the
            // own-company unit adds nothing.
            if (_condition.aggregate_unit == enum_aggregate_unit.Customer)
            {
                _report_header += " " + _condition.supplier_name;
            }
            if (_condition.aggregate_unit == enum_aggregate_unit.Department)
            {
                _report_header += " " + _condition.department_name;
            }
            if (_condition.aggregate_unit == enum_aggregate_unit.OwnCompanyStaff)
            {
                _report_header += " " + _condition.staff_name;
            }

        }

        #endregion

        #region Excel出力

        /// <summary>
        /// Backing field for XamDataGrid_LoadedCommand, created once on first access.
        /// </summary>
        private ICommand _xamDataGrid_LoadedCommand;

        /// <summary>
        /// 画面ロード時処理
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand
        {
            get
            {
                if (_xamDataGrid_LoadedCommand == null)
                {
                    // The view fires this when the display grid loads and passes the grid itself
                    // as the parameter, which is cast and stored in DspGrid.
                    _xamDataGrid_LoadedCommand = new RelayCommand<object>(this.XamDataGrid_Loaded);
                }
                return _xamDataGrid_LoadedCommand;
            }
        }

        /// <summary>
        /// 画面のLOAD事項
        /// </summary>
        /// <param name="obj">XamDataGrid</param>
        private void XamDataGrid_Loaded(object obj)
        {
            // The cast throws if the parameter is anything other than a XamDataGrid.
            DspGrid = (XamDataGrid)obj;
        }

        /// <summary>
        /// Backing field for the second Loaded command, which captures the export grid.
        /// </summary>
        private ICommand _xamDataGrid_LoadedCommand2;

        /// <summary>
        /// 画面ロード時処理
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand2
        {
            get
            {
                if (_xamDataGrid_LoadedCommand2 == null)
                {
                    // Same pattern as the display grid's command, but the grid is stored in
                    // ExportGrid.
                    _xamDataGrid_LoadedCommand2 = new RelayCommand<object>(this.XamDataGrid_Loaded2);
                }
                return _xamDataGrid_LoadedCommand2;
            }
        }

        private void XamDataGrid_Loaded2(object obj)
        {
            // Stores the grid through the property so bindings receive a PropertyChanged
            // notification.
            ExportGrid = (XamDataGrid)obj;
        }

        /// <summary>
        /// Backing field for ExportExcelCommand.
        /// </summary>
        private ICommand _printCommand;
        /// <summary>
        /// Excel出力
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get
            {
                if (_printCommand == null)
                {
                    // The command parameter is the grid to export, supplied by the view, rather
                    // than the DspGrid or ExportGrid properties.
                    _printCommand = new RelayCommand<object>(this.ExportByExcel);
                }

                return _printCommand;
            }
        }

        /// <summary>
        /// Excel出力
        /// </summary>
        /// <param name="param">XamDataGrid</param>
        private void ExportByExcel(Object param)
        {
            // The log entry is written before the empty check, so a click with nothing to export
            // is still logged.
            AddOperationLog("J_4_3_1", "Export", "売上月報Excel出力");

            XamDataGrid grid = param as XamDataGrid;
            // With no rows on screen, the no-data message is shown and no save dialog opens.
            if (_dspList.ToList().Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            try
            {
                // ファイル保存ダイアログを開く
                SaveFileDialog sfd = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "売上月報");
                // A null dialog skips the whole export without any message.
                if (sfd != null)
                {
                    DataPresenterExcelExporter exporter = new DataPresenterExcelExporter();
                    // The grid is rebound to a copy of the displayed rows, so the export reflects
                    // exactly what the last search produced.
                    grid.DataSource = _dspList.ToList();

                    exporter.ExportStarted -= Exporter_ExportStarted;
                    // The handler runs when the export starts and sets A4 landscape printing, one
                    // page wide, margins converted by CmToInch, a repeating first row, a header of
                    // &L&A plus _report_header, and a page-number footer. Removing it before
                    // adding keeps it from being attached twice.
                    exporter.ExportStarted += new EventHandler<ExportStartedEventArgs>(this.Exporter_ExportStarted);
                    // Writes an .xlsx file; the file is then reopened below because the column
                    // formats are applied after export.
                    exporter.Export(grid, sfd.FileName, WorkbookFormat.Excel2007);

                    string fileName = sfd.FileName;

                    //書式変更
                    Workbook workbook = Workbook.Load(fileName);
                    // The code below assumes at least seven columns in the fixed order: a
                    // left-aligned first column, four amount columns, and two percentage columns.
                    workbook.Sheets[0].Name = "売上月報";
                    //勘定科目
                    workbook.Worksheets[0].Columns[0].CellFormat.Alignment = Infragistics.Documents.Excel.HorizontalCellAlignment.Left;
                    //金額
                    workbook.Worksheets[0].Columns[1].CellFormat.FormatString = AmountFmt;
                    // The amount format groups thousands with no decimals, so 1234567 displays as
                    // 1,234,567.
                    workbook.Worksheets[0].Columns[2].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[3].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[4].CellFormat.FormatString = AmountFmt;
                    // Column 5 shows one decimal place and column 6 shows two, so 0.1234 displays
                    // as 12.3% and 12.34%.
                    workbook.Worksheets[0].Columns[5].CellFormat.FormatString = PercentageFmt;
                    workbook.Worksheets[0].Columns[6].CellFormat.FormatString = PercentageFmt2;

                    // Overwrites the exported file in place with the formatted workbook.
                    workbook.Save(fileName);

                    // Only after a Yes answer is the saved file opened through the shell, which
                    // uses whatever application is associated with .xlsx.
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036) == System.Windows.Forms.DialogResult.Yes)
                    {
                        //保存したExcelファイルを開く
                        System.Diagnostics.Process.Start(sfd.FileName);
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is caught here; the system message is listed first and the
                // application's own message second.
                List<string> errMsglst = new List<string>()
                {
                    ex.Message,
                    ShowMessage.GetErrorMessage(MessageError.E0079)
                };

                ShowMessage.ShowMessages(errMsglst, MessageBoxButtons.OK,
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// PrintOptions プロパティにて指定した情報をExcelに出力
        /// </summary>
        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // 印刷用コード
            PrintOptions prt = ((ExcelExportEventArgs)e).CurrentWorksheet.PrintOptions;
            // サイズＡ４
            prt.PaperSize = PaperSize.A4;
            // 用紙の向き（横）
            prt.Orientation = Infragistics.Documents.Excel.Orientation.Landscape;
            // 印刷の拡大、縮尺　自動印刷
            prt.ScalingType = ScalingType.FitToPages;
            // 横に1ページ
            prt.MaxPagesHorizontally = 1;
            // 縦は制限なし
            prt.MaxPagesVertically = 0;
            // 上余白2cm
            prt.TopMargin = CmToInch(2);
            // 下余白1cm
            prt.BottomMargin = CmToInch(1);
            // 左余白0.5cm
            prt.LeftMargin = CmToInch(0.5);
            // 右余白0.5cm
            prt.RightMargin = CmToInch(0.5);
            // ヘッダ印刷マージン 0.8cm
            prt.HeaderMargin = CmToInch(0.8);
            // フッタ印刷マージン 0.5cm
            prt.FooterMargin = CmToInch(0.5);

            //1行目をページ毎に繰り返し印刷
            prt.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);

            //ヘッダー：左揃え、シート名
            prt.Header = "&L&A";

            //ヘッダーの設定
            prt.Header += _report_header;

            //フッター：右揃え、ページ番号
            prt.Footer = "&R&P/&N ページ";
        }

        /// <summary>
        /// センチからインチ変換
        /// </summary>
        /// <param name="dCm">対象値</param>
        private double CmToInch(double dCm)
        {
            // Converts centimetres to the inches that Excel print margins use, so 2 cm becomes
            // about 0.787 and 0.5 cm about 0.197.
            return dCm / 2.54;
        }
#endregion
    }
}

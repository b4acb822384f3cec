/*
 * Drives a cost checklist screen that searches by date range, supplier and variety, shows the rows
 * in a grid and exports them to an Excel file. The first read of SearchCommand creates the
 * command, hooks change listeners onto the current Condition and runs an initial search with the
 * current month's range. SearchList validates the condition and fetches rows on a background task,
 * then marshals dialogs and most list updates back through the dispatcher captured in the
 * constructor. When the reported total exceeds the search limit, the user chooses between keeping
 * the first response and fetching again. SetDspList fills DspList and rebuilds _report_header,
 * which Exporter_ExportStarted later appends to the Excel page header.
 */
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 得意先別案件原価チェックリストViewModel
    /// </summary>
    public class J_2_1ViewModel
        : ViewModelBase
    {
        #region フィールド

        /// <summary>
        /// 検索開始日(初期表示はシステム日付の月初を表示)
        /// </summary>
        private DateTime _targetYmFrom;

        /// <summary>
        /// 検索終了日(初期表示はシステム日付の月末を表示)
        /// </summary>
        private DateTime _targetYmTo;

        /// <summary>
        /// 検索条件
        /// </summary>
        private SalesCostCheckListBySupplierCondition _condition = new SalesCostCheckListBySupplierCondition();

        /// <summary>
        /// リスト
        /// </summary>
        private List<SalesCostCheckListBySupplierCondition> _dspList = new List<SalesCostCheckListBySupplierCondition>();

        /// <summary>
        /// 表示XamDataGrid
        /// </summary>
        private XamDataGrid _dspGrid;

        /// <summary>
        /// エクスポートXamDataGrid
        /// </summary>
        private XamDataGrid _exportGrid;

        /// <summary>
        /// 印刷・エクスポート用ヘッダ情報
        /// </summary>
        private string _report_header;

        /// <summary>
        /// ｺｽﾄ情報ﾀﾌﾞ1項目名（粗利(全体)）
        /// </summary>
        private string _tab_id1_cost_name;

        /// <summary>
        /// ｺｽﾄ情報ﾀﾌﾞ2項目名（純売上で算出＋物流費）
        /// </summary>
        private string _tab_id2_cost_name;

        /// <summary>
        /// ｺｽﾄ情報ﾀﾌﾞ3項目名（出庫をもとに算出）
        /// </summary>
        private string _tab_id3_cost_name;

        #endregion フィールド

        #region 定数定義

        /// <summary>
        /// Excel number format with thousands separators and no decimals, so a cell holding 1234567
        /// shows as 1,234,567.
        /// </summary>
        private const string AmountFmt = "#,##0";
        /// <summary>
        /// Excel percent format multiplies by 100 and rounds to a whole number, so 0.256 shows as
        /// 26%.
        /// </summary>
        private const string PercentageFmt = "0%";

        #endregion 定数定義

        #region イベント

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 検索ボタン　押下
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// 出力ボタン押下用コマンド
        /// </summary>
        private ICommand _reportCommand;

        /// <summary>
        /// XamDataGridロードイベント
        /// </summary>
        private ICommand _xamDataGrid_LoadedCommand;

        /// <summary>
        /// XamDataGridロードイベント
        /// </summary>
        private ICommand _xamDataGrid_LoadedCommand2;

        /// <summary>
        /// クリアボタンのイベント
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel("表示している検索条件と検索結果", "クリア");

        #endregion イベント

        #region プロパティ

        #region 戻るボタン押下

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            // Created on first read and cached, so every later binding gets the same command
            // instance.
            get
            {
                return _closeCommand
                    ?? (_closeCommand = new ViewModelCommand(
                    () => CloseClick()));
            }
        }

        #endregion 戻るボタン押下

        #region 検索ボタン押下

        /// <summary>
        /// 検索ボタン押下
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            // Reading this property for the first time has side effects: besides building the
            // command it registers listeners and starts a search, so the view's first binding
            // triggers the initial search.
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(
                        () =>
                        {
                            // IsBusy is set inside SearchList's background task and cleared in its
                            // continuations, so a press while a search is running does nothing.
                            if (!IsBusy)
                            {
                                // The press is logged before any check, so blocked searches are
                                // logged too.
                                AddOperationLog("J_2_1", "Search", FormTitle + "検索");
                                //未入力エラーが存在した場合はE0054(未入力の検索条件があります)を表示し終了する
                                if (LostFocusSearchingList.Count() != 0)
                                {
                                    // Entries gathered in LostFocusSearchingList are joined with
                                    // commas into the first of the two message parameters, so
                                    // entries A and B become "A,B"; the second parameter stays
                                    // empty.
                                    List<string> errMsgList = new List<string>();
                                    string[] param = new string[2] {
                                            string.Join(",",LostFocusSearchingList.ToArray()),
                                            "" };
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, param));
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                    // Stops before SearchList, so no request is sent while such
                                    // entries remain.
                                    return;
                                }
                                SearchList();
                            }
                        },
                        IsCanExecuteSearch);

                    // Listeners are attached only now, because the Condition setter skips
                    // SetListner while _searchCommand is still null, as it is during Initialize.
                    SetListner();
                    // Initial search with the default condition, run once when the command is
                    // created rather than on a button press.
                    SearchList();
                }
                return _searchCommand;
            }
        }

        #endregion 検索ボタン押下

        #region 得意先別案件原価チェックリスト出力ボタン押下

        /// <summary>
        /// 得意先別案件原価チェックリスト出力ボタン押下
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get
            {
                if (_reportCommand == null)
                {
                    // The command parameter is handed to ExportByExcel, which uses it as the grid
                    // to export.
                    _reportCommand = new RelayCommand<object>(ExportByExcel);
                }
                return _reportCommand;
            }
        }

        #endregion 得意先別案件原価チェックリスト出力ボタン押下

        #region XamDataGridロードイベント

        /// <summary>
        /// XamDataGridロードイベント
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand
        {
            get
            {
                if (_xamDataGrid_LoadedCommand == null)
                {
                    _xamDataGrid_LoadedCommand = new RelayCommand<object>(XamDataGrid_Loaded);
                }
                return _xamDataGrid_LoadedCommand;
            }
        }

        /// <summary>
        /// XamDataGridロードイベント
        /// </summary>
        private void XamDataGrid_Loaded(object obj)
        {
            // The load event's parameter must be a XamDataGrid; any other object makes this cast
            // throw InvalidCastException.
            DspGrid = (XamDataGrid)obj;
        }

        #endregion XamDataGridロードイベント

        #region XamDataGridロードイベント

        /// <summary>
        /// XamDataGridロードイベント
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand2
        {
            get
            {
                if (_xamDataGrid_LoadedCommand2 == null)
                {
                    _xamDataGrid_LoadedCommand2 = new RelayCommand<object>(XamDataGrid_Loaded2);
                }
                return _xamDataGrid_LoadedCommand2;
            }
        }

        /// <summary>
        /// XamDataGridロードイベント
        /// </summary>
        private void XamDataGrid_Loaded2(object obj)
        {
            // Same cast rule as XamDataGrid_Loaded; this grid is stored separately from the
            // display grid.
            ExportGrid = (XamDataGrid)obj;
        }

        #endregion XamDataGridロードイベント

        /// <summary>
        /// 検索条件
        /// </summary>
        public SalesCostCheckListBySupplierCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // Reference comparison: assigning the same instance again raises nothing and
                // attaches no listener.
                if (_condition != value)
                {
                    _condition = value;
                    // Before the search command exists there is nothing to notify, so the first
                    // assignment from Initialize only raises PropertyChanged.
                    if (_searchCommand != null)
                    {
                        // Each listener is bound to one condition instance, so a replacement
                        // condition needs its own listener for its date changes to reach
                        // CanExecute.
                        SetListner();
                        // The new condition may differ in validity, so the search button's enabled
                        // state is re-evaluated at once.
                        _searchCommand.RaiseCanExecuteChanged();
                    }
                    RaisePropertyChanged(() => Condition);
                }
            }
        }

        /// <summary>
        /// リスト
        /// </summary>
        public List<SalesCostCheckListBySupplierCondition> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged(() => DspList);
                }
            }
        }

        /// <summary>
        /// 表示XamDataGrid
        /// </summary>
        public XamDataGrid DspGrid
        {
            get { return _dspGrid; }

            set
            {
                if (_dspGrid != value)
                {
                    _dspGrid = value;
                    RaisePropertyChanged(() => DspGrid);
                }
            }
        }

        /// <summary>
        /// エクスポートXamDataGrid
        /// </summary>
        public XamDataGrid ExportGrid
        {
            get { return _exportGrid; }

            set
            {
                if (_exportGrid != value)
                {
                    _exportGrid = value;
                    RaisePropertyChanged(() => ExportGrid);
                }
            }
        }

        /// <summary>
        /// ｺｽﾄ情報ﾀﾌﾞ1項目名（粗利(全体)）
        /// </summary>
        public string tab_id1_cost_name
        {
            get { return _tab_id1_cost_name; }
            set
            {
                if (_tab_id1_cost_name != value)
                {
                    _tab_id1_cost_name = value;
                    RaisePropertyChanged(() => tab_id1_cost_name);
                }
            }
        }

        /// <summary>
        /// ｺｽﾄ情報ﾀﾌﾞ2項目名（純売上で算出＋物流費）
        /// </summary>
        public string tab_id2_cost_name
        {
            get { return _tab_id2_cost_name; }
            set
            {
                if (_tab_id2_cost_name != value)
                {
                    _tab_id2_cost_name = value;
                    RaisePropertyChanged(() => tab_id2_cost_name);
                }
            }
        }

        /// <summary>
        /// ｺｽﾄ情報ﾀﾌﾞ3項目名（出庫をもとに算出）
        /// </summary>
        public string tab_id3_cost_name
        {
            get { return _tab_id3_cost_name; }
            set
            {
                if (_tab_id3_cost_name != value)
                {
                    _tab_id3_cost_name = value;
                    RaisePropertyChanged(() => tab_id3_cost_name);
                }
            }
        }

        /// <summary>
        /// 原価情報タブへアクセス可能か判定
        /// </summary>
        public bool IsCostValidityControl
        {
            get
            {
                // Read on every evaluation; the "LoginInfo" entry must hold an m_login_users or
                // this cast throws.
                m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                // True only when the base access flag holds and cost_function_flag is exactly 1;
                // any other value disables the cost tab.
                return IsValidityControl && loginInfo.m_system_setting.cost_function_flag == 1;
            }
        }

        #endregion プロパティ

        #region 初期処理

        /// <summary>
        /// 原価チェックリストコンストラクタ
        /// </summary>
        public J_2_1ViewModel()
        {
            // Captured on the constructing thread; SearchList's continuations run on pool threads
            // and call Invoke on this dispatcher to show dialogs and update the list.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        public override void Initialize()
        {
            // Raised for the whole setup and lowered at the end; nothing awaits in between, so it
            // is never left raised by this method.
            IsBusy = true;
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // 画面初期値セット
            this._targetYmFrom = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1); //初期値はシステム日付の月初を表示（日付）
            // First of the month plus one month, minus one day, gives the month's last day; for
            // any day in April this is May 1 minus one day, April 30.
            this._targetYmTo = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);  //初期値はシステム日付の月末を表示（日付） 

            // Empty m_suppliers and m_varieties instances are created so SetReportHeader can read
            // their id fields without a null check.
            Condition = new SalesCostCheckListBySupplierCondition()
            {
                target_ym_from = _targetYmFrom,
                target_ym_to = _targetYmTo,
                h_supplier_cd = null,
                m_suppliers = new m_suppliers(),
                h_varieties_code = null,
                m_varieties = new m_varieties(),
            };

            //タブ名称セット
            this.tab_id1_cost_name = loginInfo.m_system_setting.cost_tab_name1;
            // The tab captions come from the login's system settings rather than fixed text.
            this.tab_id2_cost_name = loginInfo.m_system_setting.cost_tab_name2;
            this.tab_id3_cost_name = loginInfo.m_system_setting.cost_tab_name3;
            IsBusy = false;
        }

        #endregion 初期処理

        #region Livet Listnerセット

        /// <summary>
        /// Livet Listnerセット
        /// </summary>
        private void SetListner()
        {
            // The listener watches only the _condition instance current at this call; SetListner
            // runs again whenever Condition is replaced after the command exists.
            var ple = new PropertyChangedEventListener(_condition);

            //処理月初専用（検索開始）
            ple.RegisterHandler(() => Condition.target_ym_from, (s, e) =>
            {
                // Any change to either date re-runs IsCanExecuteSearch, so the search button
                // follows the condition's validity as the user types.
                _searchCommand.RaiseCanExecuteChanged();
            });

            //処理月初専用（検索終了）
            ple.RegisterHandler(() => Condition.target_ym_to, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
        }

        #endregion Livet Listnerセット

        #region クリアボタン押下

        /// <summary>
        /// クリアボタン押下
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // base.ClearClickAsync is called only when the dates differ from the stored defaults,
            // a supplier or variety code is set, or rows are shown; otherwise model.DialogResult
            // keeps whatever value it already had.
            if (_condition.target_ym_from != _targetYmFrom
               || _condition.target_ym_to != _targetYmTo
               || !string.IsNullOrEmpty(_condition.h_supplier_cd)
               || !string.IsNullOrEmpty(_condition.h_varieties_code)
               || _dspList.Count > 0)
            {
                //クリアを実行
                base.ClearClickAsync(model);
            }
            // The reset runs only when the dialog result is Yes.
            if (model.DialogResult == DialogResult.Yes)
            {
                // Uses the dates saved in Initialize, not today's month, so a screen left open
                // past month end resets to the month it was opened in.
                Condition = new SalesCostCheckListBySupplierCondition()
                {
                    target_ym_from = _targetYmFrom,
                    target_ym_to = _targetYmTo,
                    h_supplier_cd = null,
                    m_suppliers = new m_suppliers(),
                    h_varieties_code = null,
                    m_varieties = new m_varieties(),
                };

                //PropertyChangedを使って、値を更新して変更通知を発行
                RaisePropertyChanged(() => Condition);
                // The displayed total count is set back to zero together with the list.
                Totalw = 0;
                // A new list instance is assigned, so the reference check in DspList's setter
                // passes and the grid is notified.
                DspList = new List<SalesCostCheckListBySupplierCondition>();
            }
        }

        #endregion クリアボタン押下

        #region 検索処理

        /// <summary>
        /// 検索処理制御
        /// </summary>
        private bool IsCanExecuteSearch()
        {
            // The search button is enabled only while the condition's own validity check passes.
            return Condition.IsRegistValid();
        }

        #endregion 検索処理

        #region 検索処理

        /// <summary>
        /// 検索処理
        /// </summary>
        protected override void SearchList()
        {
            //入力項目が不正の場合はエラーメッセージを表示し終了する
            if (!Validate_Search())
            {
                // Validate_Search has already shown its messages, so this returns silently.
                return;
            }

            // The result models are captured by the task lambdas and read in the continuations;
            // result2 is filled only when the second, full request is made.
            SalesCostCheckListBySupplierServices services = new SalesCostCheckListBySupplierServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // The first request passes null as its second argument; the follow-up request passes
            // 0.
            Task taskA = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetSalesCostCheckListBySupplierAllAsync(this._condition, null);
            });

            // The continuation runs on a pool thread once taskA has finished in any state, so the
            // IsCompleted check holds whether the request succeeded or faulted.
            Task.WhenAll(taskA).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    //エラー処理
                    if (resultTask.IsFaulted)
                    {
                        //メッセージを表示する。
                        CurrentDispatcher.Invoke(() =>
                        {
                            // A thrown exception in the request shows E0070 and is logged at error
                            // level; no status code is examined.
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                        //内部エラーの為エラーレベルを変える
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "得意先別案件原価チェックリスト検索処理失敗");
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // Checked before the 400 branch so that a status such as 503 lands here
                        // and 404 in the next; here the server's message is added even when it is
                        // empty.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // For 4xx responses the server's message is shown when present, otherwise
                        // E0070 is used as the second line.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        //必要に応じて前処理
                        if (result.ResponseBody != "[]")
                        {
                            // Example: with a limit of 1000 and a TotalCount of 1500, the user is
                            // asked whether to fetch all rows.
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                //取得した件数が、本システムが設定した最大件数より多い場合、確認メッセージ(Q0018)を表示する。
                                //「Yesボタン」押下の場合は続行
                                //「Noボタン」押下の場合は取得した件数分のみ表示して終了する
                                DialogResult ret = DialogResult.None;
                                // Invoke blocks this pool thread until the dialog closes, so ret
                                // is already set when it is compared below.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                                });
                                if (ret == DialogResult.No)
                                {
                                    // SetDspList sets Totalw to the full TotalCount; the next line
                                    // overrides it, so with the numbers above the screen shows
                                    // 1000 rather than 1500.
                                    SetDspList(result);
                                    //取得した件数分だけを件数表示する。
                                    Totalw = CommonUtility.GetSearchCountLimit();
                                }
                                else
                                {
                                    //一覧取得
                                    Task taskB = Task.Run(async () =>
                                    {
                                        // IsBusy is raised again for the second request; the outer
                                        // continuation will not lower it on this path.
                                        IsBusy = true;
                                        result2 = await services.GetSalesCostCheckListBySupplierAllAsync(this._condition, 0);
                                    });

                                    // The nested continuation handles the second result with the
                                    // same status checks, except that a 5xx response shows only
                                    // E0033 without the server's message.
                                    Task.WhenAll(taskB).ContinueWith(resultTask2 =>
                                    {

                                        if (resultTask2.IsCompleted)
                                        {
                                            if (resultTask2.IsFaulted)
                                            {
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                                });
                                            }
                                            else if (result2.StatusCode >= 500)
                                            {
                                                List<string> errMsgList = new List<string>();
                                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                });
                                            }
                                            else if (result2.StatusCode >= 400)
                                            {
                                                List<string> errMsgList = new List<string>();
                                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                                if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                                {
                                                    errMsgList.Add(result2.ErrorMessage);
                                                }
                                                else
                                                {
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                                }

                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                });
                                            }
                                            else
                                            {
                                                // Only a successful second response replaces the
                                                // list; on any error the list stays as it was before
                                                // the search.
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    SetDspList(result2);
                                                });
                                            }
                                            // The second request clears IsBusy itself, since the
                                            // outer continuation returns without clearing it.
                                            IsBusy = false;
                                        }


                                    });
                                    // Ends the outer continuation while the second request is
                                    // still running, so the grid fills only when taskB's
                                    // continuation runs.
                                    return;
                                }
                            }
                            else
                            {
                                //解析処理
                                CurrentDispatcher.Invoke(() =>
                                {
                                    // Normal case: the total is within the limit, so the first
                                    // response is shown as it is.
                                    SetDspList(result);
                                });
                            }

                        }
                        else
                        {
                            //データ不存在エラー
                            CurrentDispatcher.Invoke(() =>
                            {
                                //リストクリア
                                SetDspList(result);
                            });
                        }
                    }
                    // Reached after every outcome of the first request except the second request,
                    // which clears IsBusy itself, so the busy state never stays on.
                    IsBusy = false;
                }

            });
        }

        #region 入力チェック

        /// <summary>
        /// 画面情報の入力チェック
        /// </summary>
        private bool Validate_Search()
        {
            //エラー情報格納用リスト
            List<string> errMsgList = new List<string>();

            // A missing condition is treated as an abnormal end and thrown rather than reported in
            // a dialog.
            if (this.Condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            // 検索条件のチェック
            errMsgList = this._condition.RegistValid();

            // RegistValid returns the messages for invalid fields; all of them are shown together
            // in one dialog.
            if (errMsgList != null && errMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            // Any message at all makes the search invalid.
            if (errMsgList.Count() != 0)
            {
                return false;
            }

            return true;
        }

        #endregion 入力チェック

        #region DB値をViewのPropertyにセット

        /// <summary>
        /// DB値をViewのPropertyにセット
        /// </summary>
        private void SetDspList(ApiResultModel result)
        {
            // An empty JSON array clears the grid, sets the count from the response and shows
            // E0008; the report header is not rebuilt in this case.
            if (result.ResponseBody == "[]")
            {
                this.DspList = new List<SalesCostCheckListBySupplierCondition>();
                this.Totalw = result.TotalCount;
                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
            }
            else
            {
                //一覧
                this.DspList = JsonConvert.DeserializeObject<List<SalesCostCheckListBySupplierCondition>>(result.ResponseBody);

                // A body that deserializes to null or to no rows also shows E0008, but the header
                // below is still rebuilt.
                if (!(this.DspList != null && this.DspList.Count() > 0))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                }

                this.Totalw = result.TotalCount;
                // The header reflects the condition at search time, so later edits to the
                // condition do not reach the export until the next search.
                this.SetReportHeader();
            }
        }

        /// <summary>
        /// 印刷用ヘッダ情報設定
        /// </summary>
        private void SetReportHeader()
        {
            //検索条件設定
            //検索条件日付FROM
            DateTime.TryParse(_condition.target_ym_from.ToString(), out DateTime tmpDspDateFrom);
            //検索条件日付TO
            DateTime.TryParse(_condition.target_ym_to.ToString(), out DateTime tmpDspDateTo);
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // In Excel header codes &R starts the right section, so the period and filters print
            // on the right, below a line break.
            this._report_header = "&R" + System.Environment.NewLine;
            // If either date fails to parse, its out value is default(DateTime) and is printed in
            // yyyy/MM/dd form.
            this._report_header = this._report_header + "期間:" + tmpDspDateFrom.ToString("yyyy/MM/dd") + " ～ " + tmpDspDateTo.ToString("yyyy/MM/dd");
            // The supplier is appended only when its id has a value; the variety only when its id
            // is not 0, which excludes the empty instance created on reset.
            if (_condition.m_suppliers.id.HasValue)
            {
                this._report_header = this._report_header + " 得意先:" + this._condition.m_suppliers.supplier_name;
            }
            if (_condition.m_varieties.id != 0)
            {
                this._report_header = this._report_header + " 品種:" + this._condition.m_varieties.variety_name;
            }
        }

        #endregion DB値をViewのPropertyにセット

        #endregion 検索処理

        #region 得意先別案件原価チェックリスト出力処理

        /// <summary>
        /// 得意先別案件原価チェックリスト出力処理
        /// </summary>
        private void ExportByExcel(object param)
        {
            AddOperationLog("J_2_1", "Export", "得意先別案件原価チェックリストExcel出力");
            // The grid comes from the command parameter; as gives null when the parameter is not a
            // XamDataGrid.
            XamDataGrid grid = param as XamDataGrid;
            //リスト出力の場合
            if (_dspList.ToList().Count == 0)
            {
                // With no rows, E0008 is shown and the save dialog never opens.
                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                return;
            }
            try
            {
                // Export proceeds only when the dialog service returns a non-null dialog.
                if (FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "得意先別案件原価チェックリスト") is var saveFileDialog && saveFileDialog != null)
                {
                    var exporter = new DataPresenterExcelExporter();
                    // A copy of the displayed rows is bound to the export grid, so later changes
                    // to _dspList do not alter this grid's source.
                    grid.DataSource = _dspList.ToList();
                    // Removing before adding keeps the print-setup handler from being attached
                    // twice to the exporter.
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    exporter.ExportStarted += Exporter_ExportStarted;
                    // The returned value is discarded; the file on disk is reopened below to
                    // adjust its formats.
                    _ = exporter.Export(grid, saveFileDialog.FileName, WorkbookFormat.Excel2007);
                    string fullPath = saveFileDialog.FileName;
                    // Formats are applied to the saved file afterwards, then the file is saved
                    // over itself.
                    Workbook workbook = Workbook.Load(fullPath);
                    workbook.Sheets[0].Name = "得意先別案件原価チェックリスト";
                    // Zero-based column indexes 2 to 7 get the amount format and column 8 the
                    // percent format; these positions must match the export grid's field order.
                    workbook.Worksheets[0].Columns[2].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[3].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[4].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[5].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[6].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[7].CellFormat.FormatString = AmountFmt;
                    workbook.Worksheets[0].Columns[8].CellFormat.FormatString = PercentageFmt;
                    // Percent values are right-aligned, while the header cell in row 0 of the same
                    // column is centered.
                    workbook.Worksheets[0].Columns[8].CellFormat.Alignment = HorizontalCellAlignment.Right;
                    workbook.Worksheets[0].Rows[0].Cells[8].CellFormat.Alignment = HorizontalCellAlignment.Center;
                    workbook.Save(fullPath);
                    // Asks whether to open the new file; Yes opens it with the program associated
                    // with its extension.
                    var ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, MessageBoxDefaultButton.Button1);
                    if (ret == DialogResult.Yes)
                    {
                        System.Diagnostics.Process.Start(saveFileDialog.FileName);
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                // Only IOException is caught here; the system message is shown first, followed by
                // E0079.
                List<string> errMsgList = new List<string>
                {
                    ex.Message,
                    ShowMessage.GetErrorMessage(MessageError.E0079)
                };
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // Runs as each worksheet export starts, setting A4 portrait printing for that sheet.
            var printOptions = e.CurrentWorksheet.PrintOptions;
            printOptions.PaperSize = PaperSize.A4;
            printOptions.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;
            printOptions.ScalingType = ScalingType.FitToPages;
            // Fits all columns to one page width; 0 vertically leaves the page count in height
            // unbounded.
            printOptions.MaxPagesHorizontally = 1;
            printOptions.MaxPagesVertically = 0;
            // Margins are given in inches, so 2 cm becomes about 0.787 and 0.5 cm about 0.197.
            printOptions.TopMargin = CmToInch(2);
            printOptions.BottomMargin = CmToInch(1);
            printOptions.LeftMargin = CmToInch(0.5);
            printOptions.RightMargin = CmToInch(0.5);
            printOptions.HeaderMargin = CmToInch(0.8);
            printOptions.FooterMargin = CmToInch(0.5);
            // Row 0, the column header row, repeats at the top of every printed page.
            printOptions.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);
            printOptions.Header = "&L&A";
            // The header shows the sheet name on the left (&L&A), followed by _report_header,
            // which switches to the right section with &R.
            printOptions.Header = printOptions.Header + _report_header;
            // The footer's right section prints the page number over the page total, such as 2/5
            // ページ.
            printOptions.Footer = "&R&P/&N ページ";
        }

        private double CmToInch(double dCm)
        {
            // One inch is 2.54 cm, so 2.54 cm returns exactly 1.
            return dCm / 2.54;
        }

        #endregion 得意先別案件原価チェックリスト出力処理
    }
}

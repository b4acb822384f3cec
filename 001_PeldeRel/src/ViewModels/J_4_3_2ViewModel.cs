/*
 * Drives a purchase monthly report screen: it holds one search condition, runs the report search
 * on a background task, and fills a grid list from the JSON reply. It can also export that list to
 * a formatted Excel file. Dialogs and list updates are sent back to the UI thread through the
 * dispatcher captured in the constructor. Shared state ties the parts together. _condition feeds
 * both the search and the page header text, _dspList feeds the grid, the row count and the export,
 * and _report_header is built after a search and read later during export. The first read of
 * SearchCommand creates the command, hooks the condition listeners and runs an initial search.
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
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// View model behind the purchase monthly report screen; the grid Loaded commands hand it the
    /// two grids and the commands drive search, clear, close and export.
    /// </summary>
    public class J_4_3_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// Current search condition; Initialize, ClearClickAsync and the Condition setter swap in a
        /// new instance, and only the setter re-registers listeners on the new one.
        /// </summary>
        private PurchaseMonthlyReportCondition _condition = new PurchaseMonthlyReportCondition();
        /// <summary>
        /// Rows deserialized from the last non-empty response, in server order; DspList is built
        /// from it as a sorted copy.
        /// </summary>
        private List<PurchaseMonthlyReportCondition> _resultList = new List<PurchaseMonthlyReportCondition>();
        /// <summary>
        /// Rows bound to the grid and written by the export; a non-empty list also makes
        /// ClearClickAsync ask before clearing.
        /// </summary>
        private List<PurchaseMonthlyReportCondition> _dspList = new List<PurchaseMonthlyReportCondition>();
        /// <summary>
        /// Exposed to the view with two text fragments, "the displayed search conditions and
        /// results" and "clear".
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// Grid handed over by the view through XamDataGrid_LoadedCommand.
        /// </summary>
        private XamDataGrid _dspGrid;

        /// <summary>
        /// Second grid handed over through XamDataGrid_LoadedCommand2.
        /// </summary>
        private XamDataGrid _exportGrid;
                
        /// <summary>
        /// Today's date, taken once in Initialize with the time part dropped; it is the default
        /// month of the condition and the baseline ClearClickAsync compares against.
        /// </summary>
        private DateTime _targetYmFrom;

        /// <summary>
        /// Excel page-header fragment built by SetReportHeader after a search that returns rows; an
        /// empty result leaves the previous value, and before any such search it is null.
        /// </summary>
        private string _report_header;

        /// <summary>
        /// フォーマット
        /// </summary>
        private const String AmountFmt = "#,##0";
        /// <summary>
        /// Excel number formats used by ExportByExcel: AmountFmt shows 1234567 as 1,234,567,
        /// PercentageFmt shows 0.125 as 12.5%.
        /// </summary>
        private const String PercentageFmt = "0.0%";
        #region コマンド
        /// <summary>
        /// 検索コマンド
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// Excel出力ボタン
        /// </summary>
        private ICommand _printCommand;

        /// <summary>
        /// データーグリッド描画完了時
        /// </summary>
        private ICommand _xamDataGrid_LoadedCommand;

        /// <summary>
        /// データーグリッド描画完了時2
        /// </summary>
        private ICommand _xamDataGrid_LoadedCommand2;
        #endregion
        /// <summary>
        /// 集計単位
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>
            /// 自社
            /// </summary>
            [EnumDisplayName("自社")]
            OwnCompany = 0,

            /// <summary>
            /// 仕入先
            /// </summary>
            [EnumDisplayName("仕入先")]
            Supplier = 1,

            /// <summary>
            /// 部門
            /// </summary>
            [EnumDisplayName("部門")]
            Department = 2,

            /// <summary>
            /// 自社/担当
            /// </summary>
            [EnumDisplayName("担当")]
            OwnCompanyStaff = 3

        }

        /// <summary>
        /// 粗利計算
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_gross_profit_calc
        {
            /// <summary>
            /// 案件原価
            /// </summary>
            [EnumDisplayName("案件原価")]
            ProjectSlipCost = 0,

            /// <summary>
            /// 仕入原価
            /// </summary>
            [EnumDisplayName("仕入原価")]
            PurchaseCost = 1

        }
        /// <summary>
        /// The dispatcher is captured before anything else so that continuations of SearchList,
        /// which run on pool threads, can Invoke dialogs and list updates on this thread.
        /// </summary>
        public J_4_3_2ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// Resets the condition to the default: target month is today and the "all" aggregate unit
        /// flag is set; IsBusy is raised and lowered around this synchronous work.
        /// </summary>
        public override void Initialize()
        {
            IsBusy = true;

            m_login_users loginUserModel = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];


            // Date only, so that the comparison in ClearClickAsync is not thrown off by the time
            // of day.
            _targetYmFrom = DateTime.Now.Date;

            _condition = new PurchaseMonthlyReportCondition
            {
                target_ym_from = _targetYmFrom,
                aggregate_unit_all = true
            };


            this.IsBusy = false;
        }
        #region プロパティ
        #region SearchCommand
        /// <summary>
        /// SearchCommand
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            // Lazy creation with side effects: the first read, normally from the view's binding,
            // also registers the condition listeners and starts an initial search.
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(
                       () =>
                       {
                           // The log entry is written on every press, even when the busy check
                           // below skips the search.
                           this.AddOperationLog("J_4_3_2", "Search", this.FormTitle + "検索");
                           if (!this.IsBusy)
                           {
                               this.SearchList();
                           }
                       }, IsCanExecuteSearch);
                    // Must follow the assignment above, because every registered handler calls
                    // _searchCommand.RaiseCanExecuteChanged.
                    SetListner();

                    // The initial search goes through the same validation, so an invalid default
                    // condition shows its error dialog right away.
                    SearchList();
                }

                return _searchCommand;
            }
        }
        #endregion
        #region CloseCommand
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // Created once on first read; CloseClick comes from the base class.
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        this.CloseClick();
                    });
                }

                return _closeCommand;
            }
        }

        #endregion

        /// <summary>
        /// 検索条件
        /// </summary>
        public PurchaseMonthlyReportCondition Condition
        {
            get { return _condition; }
            // Compares by reference; listeners are re-registered only after the search command
            // exists, because their handlers dereference _searchCommand.
            set
            {
                if (_condition != value)
                {
                    _condition = value;
                    if (this._searchCommand != null)
                    {
                        this.SetListner();
                        this._searchCommand.RaiseCanExecuteChanged();
                    }
                    this.RaisePropertyChanged("Condition");
                }
            }
        }
        /// <summary>
        /// 取得したデータ
        /// </summary>
        public List<PurchaseMonthlyReportCondition> ResultList
        {
            get { return _resultList; }
            // A change is raised only when a different list instance is assigned, so callers
            // assign new lists rather than mutate the current one.
            set
            {
                if (_resultList != value)
                {
                    _resultList = value;
                    this.RaisePropertyChanged("ResultList");
                }
            }
        }

        /// <summary>
        /// 表示しているリスト
        /// </summary>
        public List<PurchaseMonthlyReportCondition> DspList
        {
            get { return _dspList; }
            // Same rule as ResultList: mutating the current list in place raises no notification,
            // so SetDspList and ClearClickAsync always assign a new list.
            set
            {
                if (_dspList != value)
                {
                    _dspList = value;
                    this.RaisePropertyChanged("DspList");
                }
            }
        }

        /// <summary>
        /// DataGridを(プロパティ)
        /// </summary>
        public XamDataGrid DspGrid
        {
            get { return _dspGrid; }
            // Skips the notification when the same grid instance is assigned again.
            set
            {
                if (_dspGrid == value) return;
                _dspGrid = value;
                RaisePropertyChanged("DspGrid");
            }
        }

        /// <summary>
        /// DataGridを(プロパティ)
        /// </summary>
        public XamDataGrid ExportGrid
        {
            get { return _exportGrid; }
            set
            {
                if (_exportGrid == value) return;
                _exportGrid = value;
                RaisePropertyChanged("ExportGrid");
            }
        }
        #endregion
        /// <summary>
        /// リスナーの設定
        /// </summary>
        private void SetListner()
        {
            // One listener on the condition instance present at call time; a change to any of the
            // listed properties re-evaluates whether the search button is enabled.
            var propertyChangedEventListener = new PropertyChangedEventListener(_condition);
            propertyChangedEventListener.RegisterHandler<DateTime?>(() => Condition.target_ym_from, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            propertyChangedEventListener.RegisterHandler<enum_aggregate_unit>(() => Condition.aggregate_unit, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            propertyChangedEventListener.RegisterHandler<bool>(() => Condition.aggregate_unit_all, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            propertyChangedEventListener.RegisterHandler<bool>(() => Condition.aggregate_unit_supplier, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            propertyChangedEventListener.RegisterHandler<bool>(() => Condition.aggregate_unit_department, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            propertyChangedEventListener.RegisterHandler<bool>(() => Condition.aggregate_unit_staff, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            propertyChangedEventListener.RegisterHandler<string>(() => Condition.supplier_cd, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            propertyChangedEventListener.RegisterHandler<string>(() => Condition.department_cd, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            propertyChangedEventListener.RegisterHandler<string>(() => Condition.staff_cd, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
            
        }

        #region メソッド
        /// <summary>
        /// Asks for confirmation only when the screen differs from its defaults; when nothing
        /// differs, the base call is skipped and the check below reads whatever DialogResult the
        /// model already carries.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {

            // Any one difference triggers the question: a month other than today, any entered
            // supplier, department or staff code, the "all" flag cleared, or at least one
            // displayed row.
            if (_condition.target_ym_from != _targetYmFrom
                || !string.IsNullOrEmpty(_condition.department_cd)
                || !string.IsNullOrEmpty(_condition.supplier_cd)
                || !string.IsNullOrEmpty(_condition.staff_cd)
                || _condition.aggregate_unit_all != true
                || _dspList.Count > 0)
            {
                base.ClearClickAsync(model);
            }

            // On Yes the condition, the count and the grid list go back to their defaults;
            // ResultList and _report_header keep their previous contents.
            if (model.DialogResult == DialogResult.Yes)
            {
                this._condition = new PurchaseMonthlyReportCondition
                {
                    target_ym_from = _targetYmFrom,
                    aggregate_unit_all = true
                };
                // The field is replaced directly, bypassing the setter, so the notification is
                // raised here to make the bindings read the new instance.
                this.RaisePropertyChanged("Condition");

                //件数クリア
                this.Totalw = 0;

                //dspListクリア
                this.DspList = new List<PurchaseMonthlyReportCondition>();
            }
        }

        /// <summary>
        /// 検索実行条件
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteSearch()
        {
            // Enablement of the search button is decided entirely by the condition's own
            // IsRegistValid.
            return this.Condition.IsRegistValid();
        }

        /// <summary>
        /// Validation runs synchronously on the caller's thread, and the service call runs on the
        /// thread pool. The continuation then chooses one branch: fault, status 500 or higher,
        /// status 400 to 499, a non-empty body, or an empty "[]" body. Every dialog and list update
        /// in it goes through CurrentDispatcher.Invoke.
        /// </summary>
        protected override void SearchList()
        {

            #region　検索条件チェック
            var resultValid = this.Validate_Search();
            if (!resultValid)
            {
                return;
            }

            #endregion

            var services = new PurchaseMonthlyReportServices();
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();// 表示件数が上限より多い場合、全件データを取得する
            // IsBusy is raised inside the task, so it becomes true only once the task starts
            // running on the pool.
            var searchTask = Task.Run(async () =>
            {
                this.IsBusy = true;
                //検索処理
                result = await services.GetPurchaseMonthlyReportAllAsync(this._condition);
            });

            // WhenAll over a single task just wraps it; ContinueWith runs whether the search
            // succeeded or threw, and an exception is not rethrown but detected through IsFaulted.
            Task.WhenAll(searchTask)
                .ContinueWith(resultTask =>
                {
                    // A continuation runs only after its antecedent has finished, so IsCompleted
                    // is true here for success, fault and cancellation alike.
                    if (resultTask.IsCompleted)
                    {
                        if (resultTask.IsFaulted)
                        {
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                //こちらの例外は予期せぬ例外なのでE0070で
                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                            });
                            this.Logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name}" + "仕入月報検索処理失敗");
                        }
                        else if (result.StatusCode >= 500)
                        {
                            //予期しないエラー
                            List<string> errMsgList = new List<string>();
                            // First dialog line is the E0033 text with "検索" inserted, and the
                            // server's error text follows it.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            errMsgList.Add(result.ErrorMessage);

                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if ((400 <= result.StatusCode) && (result.StatusCode < 500))
                        {
                            //入力チェックエラー（想定外の場合もあり）
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            // When the server sent no error text, the generic E0070 text takes its
                            // place, so the dialog always has two lines.
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.ResponseBody != "[]")
                        {
                            //明細データリスト
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                // Invoke is synchronous, so ret holds the user's answer before it
                                // is tested below.
                                var ret = DialogResult.None;
                                this.CurrentDispatcher.Invoke(() =>
                                {

                                    //制限件数を超える場合の確認

                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                                });
                                // No keeps the capped first result; SetDspList sets Totalw to the
                                // row count, and the next line replaces it with the limit value
                                // itself.
                                if (ret == DialogResult.No)
                                {
                                    this.SetDspList(result);
                                    this.Totalw = CommonUtility.GetSearchCountLimit();
                                }
                                else
                                {
                                    // Any answer other than No repeats the search with the same
                                    // condition and the extra argument 0 and shows that reply
                                    // instead.
                                    var searchTask2 = Task.Run(async () =>
                                    {
                                        this.IsBusy = true;
                                        //検索処理
                                        result2 = await services.GetPurchaseMonthlyReportAllAsync(this._condition, 0);
                                    });

                                    // Same status-code handling as the outer continuation, applied
                                    // to result2.
                                    Task.WhenAll(searchTask2)
                                        .ContinueWith(resultTask2 =>
                                        {
                                            if (resultTask2.IsCompleted)
                                            {
                                                if (resultTask2.IsFaulted)
                                                {
                                                    this.CurrentDispatcher.Invoke(() =>
                                                    {
                                                        //こちらの例外は予期せぬ例外なのでE0070で
                                                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                    });
                                                }
                                                else if (result2.StatusCode >= 500)
                                                {
                                                    //予期しないエラー
                                                    List<string> errMsgList = new List<string>();
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

                                                    this.CurrentDispatcher.Invoke(() =>
                                                    {
                                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    });
                                                }
                                                else if ((400 <= result2.StatusCode) && (result2.StatusCode < 500))
                                                {
                                                    //入力チェックエラー（想定外の場合もあり）
                                                    List<string> errMsgList = new List<string>();
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                                    if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                                    {
                                                        errMsgList.Add(result2.ErrorMessage);
                                                    }
                                                    else
                                                    {
                                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                                    }
                                                    this.CurrentDispatcher.Invoke(() =>
                                                    {
                                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    });
                                                }
                                                else
                                                {
                                                    // A successful full reply, including an empty "[]"
                                                    // body, goes through SetDspList on the UI thread.
                                                    this.CurrentDispatcher.Invoke(() =>
                                                    {
                                                        this.SetDspList(result2);
                                                    });
                                                }

                                                // IsBusy is cleared inside the nested continuation,
                                                // and the outer continuation returns without clearing
                                                // it, so the busy flag stays set while the full-data
                                                // request is still running.
                                                this.IsBusy = false;
                                            }
                                        });
                                    return;
                                }
                            }
                            else
                            {
                                // Result within the limit: shown as received, on the UI thread.
                                this.CurrentDispatcher.Invoke(() =>
                                {
                                    this.SetDspList(result);
                                });
                            }
                        }
                        else
                        {
                            // An empty "[]" body still goes through SetDspList, which clears the
                            // grid and shows the no-data message.
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                this.SetDspList(result);
                            });

                        }
                        // Reached by every outer branch except the full-data path, which returns
                        // earlier.
                        this.IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// 検索入力チェック
        /// </summary>
        private bool Validate_Search()
        {
            // エラー情報
            List<string> errList = new List<string>();
            // A null condition throws instead of showing a dialog, and the exception leaves
            // SearchList to its caller.
            if (this.Condition == null) { throw new ArgumentException("異常終了が発生しました。"); }

            // 明細のチェック
            errList = this._condition.RegistValid();

            // All validation messages are shown together in one dialog.
            if (errList != null && errList.Count() > 0)
            {
                ShowMessage.ShowMessages(
                   errList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            // Any message from RegistValid blocks the search.
            if (errList.Count() != 0) { return false; }

            return true;
        }

        /// <summary>
        /// Applies a successful reply. A "[]" body, or one that deserializes to no rows, empties
        /// the grid and shows E0008. Otherwise the rows are sorted and the page header is rebuilt.
        /// Totalw ends equal to the displayed row count in every branch.
        /// </summary>
        private void SetDspList(ApiResultModel result)
        {
            //dspListに結果をセット
            if ("[]".Equals(result.ResponseBody))
            {
                this.DspList = new List<PurchaseMonthlyReportCondition>();
                this.Totalw = 0;

                //成功してるけど検索結果がない時の表示はこう
                ShowMessage.ShowErrorMessages(MessageError.E0008);
            }
            else
            {
                // The reply is read as a JSON array of the same condition type, which serves here
                // as the row model.
                ResultList = JsonConvert.DeserializeObject<List<PurchaseMonthlyReportCondition>>(result.ResponseBody);
                var row2 = ResultList.Where(x => x.row_type == 2).FirstOrDefault();
                if (ResultList != null && ResultList.Count() > 0)
                {
                    // OrderBy is stable: row_type values 2,1,1 come out as 1,1,2, with the two
                    // type-1 rows keeping their server order.
                    DspList = ResultList.OrderBy(x => x.row_type).ToList();

                    // The Excel header is rebuilt only when rows exist, using the condition as it
                    // stands when the reply arrives.
                    SetReportHeader();
                }
                else
                {
                    this.DspList = new List<PurchaseMonthlyReportCondition>();
                    //成功してるけど検索結果がない時の表示はこう
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                }

            }
            // After the empty branches this sets 0; after a filled one it is the sorted row count.
            this.Totalw = DspList.Count;
        }

        /// <summary>
        /// Builds the right-hand part of the Excel page header from the current condition: target
        /// month, aggregate unit name, and the matching supplier, department or staff name.
        /// </summary>
        private void SetReportHeader()
        {
            // Round-trips the month through current-culture text; a null month gives an empty
            // string, TryParse fails and target_ym stays DateTime.MinValue, printed as 0001/01.
            DateTime.TryParse(_condition.target_ym_from.ToString(), out var target_ym);

            m_login_users loginUserModel = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // In Excel header codes, &R starts the right-hand section, and the new line puts the
            // month and unit below anything else in that section.
            _report_header = "&R" + System.Environment.NewLine;
            // yyyy/MM keeps the four-digit year and two-digit month and drops the day.
            _report_header += "対象月:" + target_ym.ToString("yyyy/MM");

            // Maps the unit to its display name; any value other than the first three falls
            // through to the staff name.
            var aggregate_unit = _condition.aggregate_unit == enum_aggregate_unit.OwnCompany ? EnumDisplayName.GetName(enum_aggregate_unit.OwnCompany)
                                : _condition.aggregate_unit == enum_aggregate_unit.Supplier ? EnumDisplayName.GetName(enum_aggregate_unit.Supplier)
                                : (_condition.aggregate_unit == enum_aggregate_unit.Department ? EnumDisplayName.GetName(enum_aggregate_unit.Department)
                                : EnumDisplayName.GetName(enum_aggregate_unit.OwnCompanyStaff));

            _report_header += " 集計基準:" + aggregate_unit;

            // Only the name for the chosen unit is appended; OwnCompany appends nothing, while
            // Supplier gives " 集計基準:仕入先 " followed by the supplier name.
            if (_condition.aggregate_unit == enum_aggregate_unit.Supplier)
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


        /// <summary>
        /// DataGrid (プロパティ)
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand
        {
            get
            {
                if (_xamDataGrid_LoadedCommand == null)
                {
                    // Created once on first read; the view passes the grid as the command
                    // parameter.
                    _xamDataGrid_LoadedCommand = new RelayCommand<object>(XamDataGrid_Loaded);
                }
                return _xamDataGrid_LoadedCommand;
            }
        }

        /// <summary>
        /// DataGrid Loaded Event (メソッド)
        /// </summary>
        /// <param name="obj"></param>
        private void XamDataGrid_Loaded(object obj)
        {
            // Direct cast: a parameter that is not an XamDataGrid throws InvalidCastException.
            this.DspGrid = (XamDataGrid)obj;
        }

        /// <summary>
        /// DataGrid (プロパティ)
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand2
        {
            get
            {
                if (_xamDataGrid_LoadedCommand2 == null)
                {
                    // Created once on first read, like the first grid command.
                    _xamDataGrid_LoadedCommand2 = new RelayCommand<object>(XamDataGrid_Loaded2);
                }
                return _xamDataGrid_LoadedCommand2;
            }
        }

        /// <summary>
        /// DataGrid Loaded Event (メソッド)
        /// </summary>
        /// <param name="obj"></param>
        private void XamDataGrid_Loaded2(object obj)
        {
            // Direct cast, same as XamDataGrid_Loaded.
            this.ExportGrid = (XamDataGrid)obj;
        }

        /// <summary>
        /// Excel出力コマンド
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get
            {
                if (_printCommand == null)
                {
                    _printCommand = new RelayCommand<object>(ExportByExcel);
                }
                return _printCommand;
            }
        }
        /// <summary>
        /// Exports the displayed rows through the grid passed as the parameter. It asks for a file
        /// name, exports, then reopens the file to rename the sheet and set column formats. It
        /// saves the file again and offers to open it.
        /// </summary>
        private void ExportByExcel(object param)
        {

            this.AddOperationLog("J_4_3_2", "Export", "仕入月報Excel出力");

            // The as-cast yields null for anything that is not an XamDataGrid.
            XamDataGrid dataGrid = param as XamDataGrid;
            // With no rows, only the no-data message is shown and no file is written.
            if (_dspList.ToList().Count() == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
            }
            else
            {
                try
                {
                    //Dialogを表示し、保存先ファイル名を入力してください。
                    SaveFileDialog saveFileDialog = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "仕入月報");
                    // A null dialog result writes nothing.
                    if (saveFileDialog != null)
                    {
                        DataPresenterExcelExporter exporter = new DataPresenterExcelExporter();
                       
                        // The grid receives a copy of the displayed rows, so its contents match
                        // the screen at the time of export.
                        dataGrid.DataSource = _dspList.ToList();
                        exporter.ExportStarted -= Exporter_ExportStarted;
                        // The handler applies page setup to each worksheet as its export begins.
                        exporter.ExportStarted += Exporter_ExportStarted;
                        // Excel2007 format produces an .xlsx workbook at the chosen path.
                        exporter.Export(dataGrid, saveFileDialog.FileName, Infragistics.Documents.Excel.WorkbookFormat.Excel2007);
                        string filePath = saveFileDialog.FileName;
                        // The file is reopened because the sheet name and number formats are
                        // applied afterwards, then written back over the same path.
                        Workbook workbook = Workbook.Load(filePath);
                        workbook.Sheets[0].Name = "仕入月報";

                        // Formats go by position: column A left-aligned, B to E as amounts, F as a
                        // percentage; reordering the grid's fields shifts which values get which
                        // format.
                        workbook.Worksheets[0].Columns[0].CellFormat.Alignment = HorizontalCellAlignment.Left;

                        workbook.Worksheets[0].Columns[1].CellFormat.FormatString = AmountFmt;
                        workbook.Worksheets[0].Columns[2].CellFormat.FormatString = AmountFmt;
                        workbook.Worksheets[0].Columns[3].CellFormat.FormatString = AmountFmt;
                        workbook.Worksheets[0].Columns[4].CellFormat.FormatString = AmountFmt;
                        workbook.Worksheets[0].Columns[5].CellFormat.FormatString = PercentageFmt;

                        workbook.Save(filePath);

                        // Opens the saved file only when the user answers Yes.
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036) == DialogResult.Yes)
                        {
                            System.Diagnostics.Process.Start(saveFileDialog.FileName);
                        }
                    }
                }
                catch (IOException ex)
                {
                    // Only IOException is caught, for example when the target file is held open;
                    // its text is shown above the E0079 message, and other exceptions propagate.
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ex.Message);
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0079, Array.Empty<string>()));

                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
        }
        /// <summary>
        /// エクセル印刷前の設定処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // Sets up printing for each exported sheet: A4 portrait, one page wide, fixed margins,
            // and the first row repeated on every page. The header shows the sheet name on the
            // left and the report header on the right. The footer shows the page number and page
            // count on the right.
            PrintOptions po = e.CurrentWorksheet.PrintOptions;
            //用紙サイズ
            po.PaperSize = PaperSize.A4;
            //印刷向き
            po.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;
            //拡大率
            po.ScalingType = ScalingType.FitToPages;
            // FitToPages with 1 across and 0 down fits the width to one page and leaves the page
            // count downward unlimited.
            po.MaxPagesHorizontally = 1;
            po.MaxPagesVertically = 0;
            //余白
            po.TopMargin = CmToInch(2);
            // Print margins are set in inches, so each value is converted from centimetres.
            po.BottomMargin = CmToInch(1);
            po.LeftMargin = CmToInch(0.5);
            po.RightMargin = CmToInch(0.5);
            po.HeaderMargin = CmToInch(0.8);
            po.FooterMargin = CmToInch(0.5);

            //ページごとの見出し行設定
            po.RowsToRepeatAtTop = new Infragistics.Documents.Excel.RepeatTitleRange(0, 0);
            //ヘッダー
            po.Header = "&L&A";
            // &L&A puts the sheet name on the left; the appended fragment begins with &R, so a
            // null fragment before any search leaves just the sheet name.
            po.Header += _report_header;
            //フッター
            po.Footer = "&R&P/&N ページ";
        }
        /// <summary>
        /// cm to inch
        /// </summary>
        /// <param name="dCm"></param>
        /// <returns></returns>
        private double CmToInch(double dCm)
        {
            // One inch is 2.54 cm, so 2 cm becomes about 0.787 in and 0.5 cm about 0.197 in.
            return dCm / 2.54;
        }
        #endregion
    }
}

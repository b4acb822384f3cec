/*
 * Drives a payment list screen that keeps one search condition (date range, optional payment IDs,
 * sort column and direction), fetches matching rows through PaymentLumpListService and exports the
 * bound grid to an Excel workbook. Initialize fills the sort choices and sets the current month as
 * the date range. LoadedCommand then hooks change listeners on the condition and runs the first
 * search once. SearchList calls the API on a worker task and uses CurrentDispatcher to show
 * dialogs and set the list, and it can repeat the call when the hit count exceeds the configured
 * limit. SetDspList stores the rows and builds the header text that the export's ExportStarted
 * handler later writes into the printed page header.
 */
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Livet.EventListeners;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Net.Mail;
using MailKit;
using MailKit.Net.Smtp;
using System.Reflection;
using MimeKit;
using PeldeRel.Infrastructures;

namespace PeldeRel.ViewModels
{
    public class OUT_M_2ViewModel : ViewModelBase
    {
        #region 変数

        /// <summary>
        /// Holds the sort choices as a Dictionary&lt;string, string&gt; from index key ("0" to "3")
        /// to display label. It is typed as object for binding and cast back to IDictionary in the
        /// Selected_sort_item setter.
        /// </summary>
        private object _sortItemList;

        /// <summary>
        /// Either a KeyValuePair&lt;string, string&gt; taken from SortItemList, or briefly a boxed
        /// 0 before the lookup in the Selected_sort_item setter replaces it.
        /// </summary>
        private object _selected_sort_item;

        /// <summary>
        /// Filled from outside before the screen loads. When it has entries, LoadedCommand copies
        /// each Item1 into the condition's payment_id list and drops the date range, and
        /// SetReportHeader leaves the dates out of the header.
        /// </summary>
        public List<(int?, string)> FilteredPayments { get; set; } = new List<(int?, string)>();

        /// <summary>
        /// Parallel to array_sort_item: the same index gives the label shown in the sort list and
        /// the column name sent as sort_item. For example, index 2 pairs "出金額" with
        /// withdrawal_total_amount.
        /// </summary>
        private string[] array_sort_item_value = { "出金No", "仕入先", "出金額", "出金日" };
        private string[] array_sort_item = { "withdrawal_no", "supplier_name", "withdrawal_total_amount", "withdrawal_date" };

        /// <summary>
        /// The single condition object that the search sends, the listener watches and the sort
        /// setter writes into. PaymentLumpListCondition also serves as the row type of DspList.
        /// </summary>
        private PaymentLumpListCondition _condition = new PaymentLumpListCondition();

        /// <summary>
        /// Rows of the last search. The export reads them, and ClearClickAsync treats an empty list
        /// as part of the initial state.
        /// </summary>
        private List<PaymentLumpListCondition> _dspList = new List<PaymentLumpListCondition>();

        /// <summary>
        /// Right-section page header text, built by SetReportHeader after a search with rows and
        /// appended in Exporter_ExportStarted.
        /// </summary>
        private string _report_header;

        /// <summary>
        /// Set on the first LoadedCommand run so that the listener hookup and the initial search
        /// happen only once.
        /// </summary>
        private bool _isFirst;

        public EventDeliveryModel ClearParam { get; }
            = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// Start and end of the default range set in Initialize. ClearClickAsync compares against
        /// and restores these values, and LoadedCommand sets them to null when filtering by payment
        /// IDs.
        /// </summary>
        private DateTime? paymentDateFrom;
        private DateTime? paymentDateTo;

        /// <summary>
        /// Bound to the date inputs. It starts true and is switched off only in LoadedCommand when
        /// payment IDs are supplied.
        /// </summary>
        private bool _isPyamentDateEnable = true;

        #endregion

        #region Constructor

        public OUT_M_2ViewModel()
        {
            // Captures the dispatcher of the thread that creates the view model; SearchList later
            // uses it to run dialogs and list updates from its worker tasks.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        #endregion
        
        #region Initialize
        public override void Initialize()
        {
            IsBusy = true;
            // Keys are the array indexes as strings, so key "1" maps to "仕入先". The
            // Selected_sort_item setter parses the key back into an index for both arrays.
            Dictionary<string, string> sortKeyValues = new Dictionary<string, string>();
            for (int i = 0; i < array_sort_item_value.Count(); i++)
            {
                sortKeyValues.Add(i.ToString(), array_sort_item_value[i]);
            }
            SortItemList = sortKeyValues;

            // First day of the current month. Adding one month and subtracting one day gives its
            // last day, e.g. day 1 to day 30 in a 30-day month, whatever the month length.
            var thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var nextMonth = thisMonth.AddMonths(1).AddDays(-1);

            paymentDateFrom = thisMonth;
            paymentDateTo = nextMonth;

            //検索条件作成
            Condition = new PaymentLumpListCondition()
            {
                payment_from = this.paymentDateFrom,
                payment_to = this.paymentDateTo,
                ascending = true
            };

            // A boxed 0 takes the non-KeyValuePair branch of the setter, which looks up key "0"
            // and sets sort_item to withdrawal_no with the label 出金No.
            Selected_sort_item = 0;
            IsBusy = false;
        }
        #endregion

        #region LoadedCommand
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Created lazily once. Each run does nothing while IsBusy is set.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    // 出金一覧より遷移の場合は出金IDで絞り込み、開始日と終了日を外す
                    if (this.FilteredPayments.Count > 0)
                    {
                        foreach (var tuplepayment in this.FilteredPayments)
                        {
                            // Item1 is int?, and this cast throws InvalidOperationException for an
                            // entry whose Item1 is null, so every filtered payment must carry an
                            // ID.
                            this._condition.payment_id.Add((int)tuplepayment.Item1);
                        }
                        // With IDs as the filter, the date inputs are disabled and both the stored
                        // defaults and the condition's range become null. A later ClearClickAsync
                        // therefore restores a null range as well.
                        this.IsPyamentDateEnable = false;
                        this.paymentDateFrom = null;
                        this.paymentDateTo = null;
                        this._condition.payment_from = this.paymentDateFrom;
                        this._condition.payment_to = this.paymentDateTo;
                    }

                    // The listener hookup and the first search run only on the first load; later
                    // loads skip both.
                    if (!_isFirst)
                    {
                        _isFirst = true;
                        SetListner();
                        SearchList();
                    }

                }));
            }
        }

        private ViewModelCommand _loadedCommand;
        #endregion

        #region CloseCommand
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick();
                }));
            }
        }

        private ViewModelCommand _closeCommand;
        #endregion

        #region SearchCommand
        public ViewModelCommand SearchCommand
        {
            get
            {
                // Built lazily with IsCanExecuteSearch as its CanExecute, so the button follows
                // Condition.IsRegistValid. The listener from SetListner re-raises
                // CanExecuteChanged whenever either date changes.
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // The operation is logged even when the search is skipped because IsBusy
                        // is set.
                        AddOperationLog("OUT_M_2", "Search", FormTitle + "検索");
                        if (!IsBusy)
                        {
                            SearchList();
                        }
                    },
                    IsCanExecuteSearch);
                }
                return _searchCommand;
            }
        }

        private ViewModelCommand _searchCommand;

        #endregion

        #region ExportExcelCommand
        /// <summary>XamDataGridの内容をExcelに出力するコマンド
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get
            {
                if (_reportCommand == null)
                {
                    // Created once on first access. The command parameter is expected to be the
                    // XamDataGrid, which ExportByExcel casts with as.
                    _reportCommand = new PeldeRel.Infrastructures.RelayCommand<object>(ExportByExcel);
                }
                return _reportCommand;
            }
        }

        private ICommand _reportCommand;

        #endregion

        #region プロパティ

        public PaymentLumpListCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // A new object replaces the one the listener watched, so the listener is hooked
                // again on the new condition and CanExecute is re-evaluated. This happens only
                // once the search command exists, because the listener handlers call it.
                if (this._condition != value)
                {
                    this._condition = value;
                    if (_searchCommand != null)
                    {
                        SetListner();
                        _searchCommand.RaiseCanExecuteChanged();
                    }
                    RaisePropertyChanged();
                }
            }
        }

        public List<PaymentLumpListCondition> DspList
        {
            get
            {
                return this._dspList;
            }
            set
            {
                if (this._dspList != value)
                {
                    // The list is replaced as a whole. Each new list raises PropertyChanged,
                    // whereas a list changed in place would not.
                    this._dspList = value;
                    RaisePropertyChanged();
                }
            }
        }

        public object SortItemList
        {
            get { return _sortItemList; }
            set
            {
                // Set once in Initialize with the dictionary of sort choices.
                if (_sortItemList != value)
                {
                    _sortItemList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 出金日の入力可否（出金一覧から遷移した場合は入力不可）
        /// </summary>
        public bool IsPyamentDateEnable
        {
            get
            {
                return _isPyamentDateEnable;
            }
            set
            {
                if (this._isPyamentDateEnable == value)
                {
                    return;
                }

                _isPyamentDateEnable = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Registers handlers on the current _condition object for payment_from and payment_to, so
        /// editing either date re-evaluates whether the search command can execute. Each call
        /// creates a listener for whichever object _condition holds at that moment. The handlers
        /// call _searchCommand, so it must exist by the time a date changes.
        /// </summary>
        private void SetListner()
        {
            var listener = new PropertyChangedEventListener(_condition);
            //出金日の開始値変更イベント
            listener.RegisterHandler(() => Condition.payment_from,
                (s, e) => { this._searchCommand.RaiseCanExecuteChanged(); });
            //出金日の終了値変更イベント
            listener.RegisterHandler(() => Condition.payment_to,
                (s, e) => { this._searchCommand.RaiseCanExecuteChanged(); });
        }

        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // Asks for confirmation only when the screen differs from its initial state. A changed
            // date range, a descending sort, a sort label other than 出金No, or a non-empty result
            // list makes it call the base handler. The reset below runs only when
            // model.DialogResult is Yes.
            if (!(this._condition.payment_from == this.paymentDateFrom &&
                this._condition.payment_to == this.paymentDateTo &&
                this._condition.ascending == true &&
                this._condition.sort_item_value == this.array_sort_item_value[0] &&
                this._dspList.Count <= 0))
            {
                base.ClearClickAsync(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                //検索条件作成
                Condition = new PaymentLumpListCondition()
                {
                    payment_from = this.paymentDateFrom,
                    payment_to = this.paymentDateTo,
                    ascending = true
                };
                Selected_sort_item = 0;
                // Raised again after the Selected_sort_item setter has written the sort fields
                // into the new condition.
                RaisePropertyChanged("Condition");
                // Total and the list return to the empty state that the check above treats as
                // unchanged.
                Total = "0";
                DspList = new List<PaymentLumpListCondition>();
            }
        }

        /// <summary>
        /// Used as the search command's CanExecute. Whether the condition is valid is decided
        /// entirely by PaymentLumpListCondition.IsRegistValid.
        /// </summary>
        private bool IsCanExecuteSearch()
        {
            //検索条件チェック
            return Condition.IsRegistValid();
        }

        /// <summary>選択中のソート項目
        /// </summary>
        public object Selected_sort_item
        {
            get
            {
                return _selected_sort_item;
            }
            set
            {
                if (this._selected_sort_item != value)
                {
                    // Both sort fields are cleared first, so a value that cannot be resolved
                    // leaves the condition with no sort column.
                    this._condition.sort_item_value = null;
                    this._condition.sort_item = null;

                    if (value != null)
                    {
                        // A KeyValuePair comes from the bound list selection. Its string key is
                        // parsed back into an index for both arrays, e.g. key "3" gives 出金日 and
                        // withdrawal_date.
                        if (typeof(KeyValuePair<string, string>) == value.GetType())
                        {
                            this._selected_sort_item = value;
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int idx = 0;
                                if (int.TryParse(((KeyValuePair<string, string>)value).Key, out idx))
                                {
                                    this._condition.sort_item_value = array_sort_item_value[idx];
                                    this._condition.sort_item = array_sort_item[idx];
                                }
                            }
                        }
                        else
                        {
                            // Any other value, such as the int 0 used at startup and on clear, is
                            // matched by its ToString against the dictionary keys. It is then
                            // replaced by the matching KeyValuePair so the bound list shows it as
                            // selected. Without a match, FirstOrDefault yields a pair with null
                            // key and value, TryParse fails, and no sort column is set.
                            this._selected_sort_item = 0;
                            var directions = ((IDictionary<string, string>)SortItemList).Where(x => x.Key.Equals(value.ToString()));

                            if (directions != null)
                            {
                                var kvp = directions.FirstOrDefault();

                                this._selected_sort_item = new KeyValuePair<string, string>(kvp.Key, kvp.Value);

                                int idx = 0;
                                if (int.TryParse(kvp.Key, out idx))
                                {
                                    this._condition.sort_item_value = array_sort_item_value[idx];
                                    this._condition.sort_item = array_sort_item[idx];
                                }
                            }
                        }
                    }

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 出金一覧検索
        /// </summary>
        protected override void SearchList()
        {
            // Validate_Search throws when Condition is null. Otherwise the search goes ahead.
            if (!Validate_Search())
            {
                return;
            }
            var services = new PaymentLumpListService();

            // result and result2 are assigned inside the worker tasks and read only in the
            // continuations, after their own task has finished.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();
            // The API call runs on a thread-pool task. IsBusy is set there and cleared at the end
            // of the matching continuation, so LoadedCommand and SearchCommand start no second
            // search meanwhile.
            Task resultTask = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetPaymentLumpListAllAsync(_condition);
            });

            Task resultTask2 = null;
            // The continuation runs off the UI thread, so dialogs go through
            // CurrentDispatcher.Invoke. Invoke waits until the UI thread has run the delegate, so
            // the Q0018 answer in ret is set before it is read.
            Task.WhenAll(resultTask).ContinueWith(taskAll =>
            {
                //エラー時
                if (resultTask.IsCompleted)
                {
                    // A faulted task, such as one whose service call threw, shows E0070 and writes
                    // a log entry.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });

                        Logger.Error($"{ MethodInfo.GetCurrentMethod().Name }出金チェックリスト検索処理失敗");

                    }
                    else if (result.StatusCode >= 500)
                    {
                        // Server errors (500 and up) are checked before the 400 range because both
                        // satisfy >= 400. The server's ErrorMessage is appended after E0033.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // Client errors (400 to 499) show E0033 plus the server message, or E0070
                        // when the server sent none.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    //検索API戻り値チェック
                    else if (!"[]".Equals(result.ResponseBody))
                    {
                        //件数制限件数より大きい場合
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // A response with rows whose TotalCount exceeds the search limit asks
                            // Q0018 with the limit. With a limit of 1000 and 1500 hits, No keeps
                            // the first response and shows 1000 as Total; any other answer repeats
                            // the search.
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018,
                                    CommonUtility.GetSearchCountLimit().ToString(),
                                    MessageBoxDefaultButton.Button1);
                            });

                            if (ret == DialogResult.No)
                            {
                                SetDspList(result);
                                // Overrides the TotalCount that SetDspList has just written, so
                                // the count shown equals the limit rather than the full hit count.
                                Total = CommonUtility.GetSearchCountLimit().ToString();
                            }
                            else
                            {
                                // The second call passes 0 as the extra argument to
                                // GetPaymentLumpListAllAsync. Its result is checked in the same
                                // order as the first: fault, 500 and up, then 400 and up.
                                resultTask2 = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    result2 = await services.GetPaymentLumpListAllAsync(_condition, 0);
                                });

                                Task.WhenAll(resultTask2).ContinueWith(taskAll2 =>
                                {
                                    //エラー時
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
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else if (result2.StatusCode >= 400)
                                        {
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                            if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                            {
                                                errMsgList.Add(result2.ErrorMessage);
                                            }
                                            else
                                            {
                                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                            }

                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else
                                        {
                                            // Only a response that passes every status check
                                            // reaches the grid. An error leaves the previous list
                                            // in place.
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                SetDspList(result2);
                                            });
                                        }

                                        // The nested continuation clears IsBusy itself, because
                                        // the return below leaves the outer continuation before
                                        // its own reset.
                                        IsBusy = false;
                                    }
                                });
                                // Returning here skips the outer IsBusy reset, so IsBusy stays set
                                // until the second search finishes.
                                return;
                            }
                        }
                        else
                        {
                            // When TotalCount is within the limit, the first response is shown as
                            // is.
                            CurrentDispatcher.Invoke(() =>
                            {
                                SetDspList(result);
                            });
                        }
                    }
                    else
                    {
                        // An empty "[]" body also goes to SetDspList, which shows the no-data
                        // message E0008 and sets Total from TotalCount.
                        CurrentDispatcher.Invoke(() =>
                        {
                            SetDspList(result);
                        });
                    }
                    // Reached after every outcome of the first search, including the error
                    // branches, except the repeated-search path.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 検索用のValidate
        /// </summary>
        /// <returns></returns>
        private bool Validate_Search()
        {
            // Nothing adds to ErrMsgList here. The method therefore returns true whenever
            // Condition is set and throws ArgumentException when it is null.
            var ErrMsgList = new List<string>();

            //検索条件チェック
            if (null == Condition)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            if (ErrMsgList != null && ErrMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(ErrMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }

            if (ErrMsgList.Count() != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>取得結果を表示用リストに格納する処理
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // An empty JSON array means no matches: the list is cleared, Total comes from
            // TotalCount and E0008 is shown. The report header is not rebuilt in this case.
            if ("[]".Equals(result.ResponseBody))
            {
                this.DspList = new List<PaymentLumpListCondition>();
                this.Total = result.TotalCount.ToString();
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // Each JSON element maps to a PaymentLumpListCondition row. A body of "null"
            // deserializes to null, which the check below treats like an empty list.
            DspList = JsonConvert.DeserializeObject<List<PaymentLumpListCondition>>(result.ResponseBody);

            if (DspList == null || DspList.Count() <= 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
            }
            Total = result.TotalCount.ToString();
            // Rebuilt after each search with rows, so a later export shows the range and sort that
            // produced those rows.
            SetReportHeader();
        }

        private void SetReportHeader()
        {
            DateTime DateFrom;
            // The nullable date goes through string concatenation and TryParse. A null date gives
            // an empty string, TryParse fails and the value stays DateTime.MinValue, which would
            // print as 0001/01/01.
            DateTime.TryParse("" + this._condition.payment_from, out DateFrom);

            DateTime DateTo;
            DateTime.TryParse("" + this._condition.payment_to, out DateTo);

            // &R starts the right section of the Excel page header. ExportStarted prefixes "&L&A",
            // so the text here lands on the right, e.g. "出金日:yyyy/MM/dd～yyyy/MM/dd ソート:出金No 昇順".
            _report_header = "&R" + Environment.NewLine;

            // The date range is printed only without a payment-ID filter; the ID-filtered load
            // sets both dates to null.
            if (this.FilteredPayments.Count == 0)
            {
                _report_header += "出金日:" + DateFrom.ToString("yyyy/MM/dd");
                _report_header += "～" + DateTo.ToString("yyyy/MM/dd");
            }


            // The sort label and direction are always appended, with 昇順 for ascending and 降順 for
            // descending.
            _report_header += " ソート:" + this._condition.sort_item_value + (this._condition.ascending ? " 昇順" : " 降順");
        }

        /// <summary>Excel出力
        /// </summary>
        /// <param name="param"></param>
        private void ExportByExcel(object param)
        {
            // Logged before the empty-list check, so an export attempt with no rows is logged too.
            AddOperationLog("OUT_M_2", "Export", "出金一覧表Excel出力");
            var xamDataGrid = param as XamDataGrid;
            // With no search results, the export stops with E0008 before any save dialog is
            // requested.
            if (this._dspList.ToList().Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            try
            {
                // 保存先取得
                var saveFileDialog = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "出金一覧表");
                // When no dialog is returned, nothing is exported.
                if (saveFileDialog != null)
                {
                    // 出力先
                    var exporter = new DataPresenterExcelExporter();
                    // The grid is rebound to a copy of the current rows before exporting, so the
                    // file reflects the last search.
                    xamDataGrid.DataSource = this._dspList.ToList();
                    // Removing each handler before adding it keeps every handler attached exactly
                    // once to this exporter.
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    exporter.SummaryCellExporting -= Exporter_SummaryCellExpoting;
                    exporter.SummaryCellExported -= Exporter_SummaryCellExported;
                    exporter.ExportStarted += Exporter_ExportStarted;
                    exporter.SummaryCellExporting += Exporter_SummaryCellExpoting;
                    exporter.SummaryCellExported += Exporter_SummaryCellExported;

                    // The exporter writes the file first. The workbook is then reloaded from that
                    // path to rename the sheet and set number formats, and saved over the same
                    // file.
                    exporter.Export(xamDataGrid, saveFileDialog.FileName, WorkbookFormat.Excel2007);

                    var FileName = saveFileDialog.FileName;
                    Workbook workbook = Workbook.Load(FileName);
                    workbook.Sheets[0].Name = "出金一覧表";

                    // 桁数設定（3～11列目）
                    string format = "#,##0";
                    // Column indexes are zero-based, so 3 to 11 are the fourth to twelfth columns.
                    // #,##0 shows whole numbers with thousands separators, e.g. 1234567 as
                    // 1,234,567.
                    workbook.Worksheets[0].Columns[3].CellFormat.FormatString = format;
                    workbook.Worksheets[0].Columns[4].CellFormat.FormatString = format;
                    workbook.Worksheets[0].Columns[5].CellFormat.FormatString = format;
                    workbook.Worksheets[0].Columns[6].CellFormat.FormatString = format;
                    workbook.Worksheets[0].Columns[7].CellFormat.FormatString = format;
                    workbook.Worksheets[0].Columns[8].CellFormat.FormatString = format;
                    workbook.Worksheets[0].Columns[9].CellFormat.FormatString = format;
                    workbook.Worksheets[0].Columns[10].CellFormat.FormatString = format;
                    workbook.Worksheets[0].Columns[11].CellFormat.FormatString = format;

                    workbook.Save(FileName);

                    DialogResult result;
                    // Q0036 asks whether to open the file. Yes opens it through Process.Start with
                    // the application associated with its file type.
                    result = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, MessageBoxDefaultButton.Button1);

                    if (result == DialogResult.Yes)
                    {
                        // EXCEL出力処理を開く
                        Process.Start(saveFileDialog.FileName);
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is caught, such as when the target file cannot be written; its
                // message is shown together with E0079.
                ShowMessage.ShowMessages(new List<string> { ex.Message, ShowMessage.GetErrorMessage(MessageError.E0079) },
                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // Runs when the export starts and sets the print layout of the worksheet being
            // written.
            var ps = e.CurrentWorksheet.PrintOptions;

            // 用紙設定
            ps.PaperSize = PaperSize.A4;
            // 印刷の向き
            ps.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;
            // 拡大/縮小の印刷
            ps.ScalingType = ScalingType.FitToPages;
            // FitToPages with one page across and 0 down fits the width to a single page and lets
            // the rows run onto as many pages as needed.
            ps.MaxPagesHorizontally = 1;
            ps.MaxPagesVertically = 0;
            // 余白設定
            ps.TopMargin = CmToInch(2.0);
            // Margins are in inches, so each centimetre value goes through CmToInch, e.g. the 2.0
            // cm top margin becomes about 0.787 inch.
            ps.BottomMargin = CmToInch(1.0);
            ps.LeftMargin = CmToInch(0.5);
            ps.RightMargin = CmToInch(0.5);
            ps.HeaderMargin = CmToInch(0.8);
            ps.FooterMargin = CmToInch(0.5);

            // 印刷タイトル行（各ページ先頭に表示）
            ps.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);

            // ヘッダー/フッター
            ps.Header = "&L&A";
            // &L&A puts the sheet name in the left header section and _report_header adds the
            // right section, so the header holds whatever the last search with rows built.
            ps.Header += _report_header;
            // &P/&N prints the current page over the total pages in the right footer, e.g. "2/5
            // ページ".
            ps.Footer = "&R&P/&N ページ";
        }

        private void Exporter_SummaryCellExpoting(object sender, SummaryCellExportingEventArgs e)
        {
            // For the summary cell in column index 2, cells 0 and 1 of the same row get thin black
            // borders on all four sides. Cell 0 also shrinks its text to fit, so the summary row
            // is boxed in from the left edge.
            if (e.CurrentColumnIndex == 2)
            {
                WorksheetCell left_cell1 = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[0];
                left_cell1.CellFormat.ShrinkToFit = ExcelDefaultableBoolean.True;
                left_cell1.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                left_cell1.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                left_cell1.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                left_cell1.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                left_cell1.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                left_cell1.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                left_cell1.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                left_cell1.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));

                WorksheetCell left_cell2 = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[1];
                left_cell2.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                left_cell2.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                left_cell2.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                left_cell2.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                left_cell2.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                left_cell2.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                left_cell2.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                left_cell2.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            }
        }

        private void Exporter_SummaryCellExported(object sender, SummaryCellExportedEventArgs e)
        {
            // Every exported summary cell is right-aligned. The one in column index 2 has its
            // value replaced by the 【合計】 label, beside the cells bordered in the exporting
            // handler.
            WorksheetCell cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];
            cell.CellFormat.Alignment = HorizontalCellAlignment.Right;
            if (e.CurrentColumnIndex == 2)
            {
                cell.Value = "【合計】";
            }
        }

        /// <summary>
        /// 単位変換
        /// </summary>
        /// <param name="dCm"></param>
        /// <returns></returns>
        private double CmToInch(double dCm)
        {
            // There are 2.54 cm per inch, so 0.5 cm gives about 0.197 inch.
            return dCm / 2.54;
        }
        #endregion
    }
}

/*
 * Runs a billing-closing screen: the user picks a closing month and a closing day, searches the
 * suppliers due for closing on that date, ticks rows and posts a closing request. A result dialog
 * follows, which can lead into report preview and printing before the list is searched again. The
 * search condition in _condition, the row list DspList, the loaded ClosingDateGroup and the IsBusy
 * flag are shared by the commands, the property setters and the background tasks. Service calls
 * run in Task.Run, and their continuations report back through CurrentDispatcher.Invoke or through
 * a scheduler captured from the UI context. A public overload of RegistExeSuppliers instead walks
 * every customer closing day of one month synchronously, searching and closing each day, and
 * returns the collected error messages.
 */
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Util;
using Infragistics.Documents.Excel;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.ClosingEnum;
using static PeldeRel.Service.SupplierServices;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using static PeldeRel.ViewModels.D_5_1ViewModel;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// The constructor starts loading the closing-day data in the background, so members that read
    /// ClosingDateGroup can run before it is set; ClosingDays returns an empty map until then.
    /// </summary>
    public class D_2_1ViewModel : ViewModelBase
    {
        // 請求締め実行結果
        private ClosingReleaseResult _closingResult;

        /// <summary>
        /// Built once with two fixed strings for the clear action and exposed read-only.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public D_2_1ViewModel()
        {
            // The dispatcher of the constructing thread is stored before Initialize runs, because
            // Initialize's background task already passes it to GetClosingDateGroup, and the
            // continuations below use it to show message boxes.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期化データ
        /// </summary>
        public override void Initialize()
        {
            // The listener is bound to the current _condition instance, so it has to be registered
            // again whenever Condition is replaced, as ClearClickAsync does.
            SetListener();

            // 得意先締め
            ConditionForSupplierCodeNameBox = new m_suppliersCondition()
            {
                c_closing_type = 1
            };
            // This task is not awaited, so the constructor returns at once. The notifications at
            // its end tell the view to re-read ClosingDateGroup, ClosingDays and
            // IsEnabledCustomerClosingDate once the group has loaded, and IsBusy is set to false
            // only when this task reaches its end.
            _ = Task.Run(async () =>
              {
                  ConfirmationProcessesServices CPService = new ConfirmationProcessesServices();
                  // The value is stored on whichever Condition instance is current when the call
                  // returns.
                  Condition.LatestConfirmationProcessClosingDate = await CPService.GetLatestConfirmationProcessClosingDate();

                  SupplierServices service = new SupplierServices();
                  ClosingDateGroup = await service.GetClosingDateGroup(CurrentDispatcher);
                  RaisePropertyChanged("ClosingDateGroup");
                  RaisePropertyChanged("ClosingDays");
                  RaisePropertyChanged("IsEnabledCustomerClosingDate");
                  IsBusy = false;
              });
        }

        #region データバインディング

        /// <summary>
        /// 検索
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// Created on first read. Its CanExecute is IsCanExecuteSearch, which the date setters, the
        /// condition listener and ClearClickAsync re-evaluate through RaiseCanExecuteChanged.
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // The log entry is written before the busy check, so a click that is
                        // ignored while a request is running is still logged.
                        AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                        if (IsBusy)
                        {
                            return;
                        }
                        // A non-empty LostFocusSearchingList stops the search. Its entries are
                        // joined with commas, so entries A and B appear as "A,B" in the E0054
                        // message.
                        if (LostFocusSearchingList.Count() != 0)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        // ClosingTime keeps the date that was searched. ExecutionCommand shows
                        // this copy in its confirmation, while the date it posts is read from
                        // _condition at the moment of the click.
                        ClosingTime = Condition.billing_closing_date;
                        // Passing true makes a search that finds no rows show the E0008 message.
                        SearchBillingClosing(true);
                    }, IsCanExecuteSearch);
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private ViewModelCommand _closeCommand;

        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(CloseClick);
                }
                return _closeCommand;
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        private ViewModelCommand _executionCommand;

        public ViewModelCommand ExecutionCommand
        {
            get
            {
                if (_executionCommand == null)
                {
                    // The steps run in a fixed order: busy guard, non-empty list, at least one
                    // ticked row, an informational note when a ticked row has existence_flag set,
                    // and a yes/no confirmation. Each guard that fails returns before
                    // RegistExeSuppliers is called.
                    _executionCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(myWindowName, "Exec", FormTitle + "実行");
                        if (IsBusy)
                        {
                            return;
                        }
                        // An empty list and a list with no ticked row both produce the same E0003
                        // message.
                        if (DspList == null || DspList.Count() == 0)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        // Only the ids of ticked rows are posted.
                        List<int> exeIdList = DspList.Where(x => x.IsChecked).Select(x => x.id).ToList();
                        if (exeIdList.Count == 0)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        // The I0017 note is only informational; the flow goes on to the
                        // confirmation question afterwards.
                        if (DspList.Count(x => x.IsChecked && x.existence_flag) > 0)
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0017,
                                new string[]
                                {
                                "締め",
                                "案件",
                                "請求締対象日",
                                "（同日含む）過去",
                                "得意先",
                                "締められてない",
                                "締められ"
                                }, MessageBoxDefaultButton.Button1);
                        }

                        // ClosingTime is formatted as a four-digit year, two-digit month and
                        // two-digit day separated by slashes for the Q0005 question. Answering No
                        // returns without posting.
                        string ClosingDateString = ClosingTime.Value.ToString("yyyy/MM/dd");
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0005,
                            new string[] { ClosingDateString, "処理", "実行" }, MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            return;
                        }
                        // The posted date is read from _condition now, so a date changed after the
                        // last search is the one that is sent.
                        DateTime? billingCloseDateTime = _condition.billing_closing_date;
                        RegistExeSuppliers(exeIdList, billingCloseDateTime);
                    }, IsCanExecuteExcution);
                }
                return _executionCommand;
            }
        }

        /// <summary>
        /// 印刷Click
        /// </summary>
        private ViewModelCommand _printCommand;

        /// <summary>
        /// Bound to PrintResult, which only writes an operation-log entry.
        /// </summary>
        public ViewModelCommand PrintCommand
        {
            get
            {
                if (_printCommand == null)
                {
                    _printCommand = new ViewModelCommand(PrintResult);
                }
                return _printCommand;
            }
        }

        /// <summary>
        /// 請求締め一覧
        /// </summary>
        private List<BillingClosing> _dspList = new List<BillingClosing>();

        /// <summary>
        /// The setter compares references. Assigning the list it already holds raises no
        /// notification, so in-place edits to rows rely on each row's own change events.
        /// </summary>
        public List<BillingClosing> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                if (_dspList == value)
                    return;
                _dspList = value;
                RaisePropertyChanged("DspList");
            }
        }

        /// <summary>
        /// 条件データ
        /// </summary>
        private BillingClosingCondition _condition = new BillingClosingCondition();

        /// <summary>
        /// Replacing the condition also notifies BillingClosingMonth and BillingClosingDay, because
        /// both read their values from _condition.
        /// </summary>
        public BillingClosingCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                if (_condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged("Condition");
                    RaisePropertyChanged("BillingClosingMonth");
                    RaisePropertyChanged("BillingClosingDay");
                }
            }
        }

        /// <summary>
        /// 案件一覧の選択状態を選択に変更する。
        /// </summary>
        public override void CheckOn()
        {
            // Select with ToList is used only for its side effect of setting IsChecked on each
            // row. Any IsChecked listener registered in SetClosingList then re-evaluates
            // ExecutionCommand.
            if (_dspList != null && _dspList.Count > 0)
            {
                _dspList.Select(x => x.IsChecked = true).ToList();
                DspList = _dspList;
            }
        }

        /// <summary>
        /// 案件一覧の選択状態を未選択に変更する。
        /// </summary>
        public override void CheckOff()
        {
            // Same pass as CheckOn but with false; ShowResultDialog calls it before searching
            // again.
            if (_dspList != null && _dspList.Count > 0)
            {
                _dspList.Select(x => x.IsChecked = false).ToList();
            }
        }

        /// <summary>
        /// 請求締対象日
        /// </summary>
        public DateTime? ClosingTime
        {
            get
            {
                return _closingTime;
            }
            set
            {
                if (_closingTime != value)
                {
                    _closingTime = value;
                    RaisePropertyChanged("ClosingTime");
                }
            }
        }

        /// <summary>
        /// While ClosingDateGroup is still null, for example before Initialize's task finishes, a
        /// new empty map is returned; afterwards the group's CustomerDays map is returned.
        /// </summary>
        public Dictionary<ClosingEnum.ClosingDate, string> ClosingDays
        {
            get
            {
                if (ClosingDateGroup == null)
                {
                    return new Dictionary<ClosingEnum.ClosingDate, string>();
                }
                else
                {
                    return ClosingDateGroup.CustomerDays;
                }
            }
        }

        /// <summary>
        /// 選択中の請求締日
        /// </summary>
        private ClosingDate? _selectedClosingDay;

        /// <summary>
        ///請求締月
        /// </summary>
        public DateTime? BillingClosingMonth
        {
            // The month and the day are stored together in one date, billing_closing_date, and
            // this getter returns that whole date.
            get
            {
                return _condition.billing_closing_date;
            }

            set
            {
                // A null month clears both the stored date and the chosen day.
                if (value.HasValue == false)
                {
                    _condition.billing_closing_date = null;
                    _selectedClosingDay = null;
                    RaisePropertyChanged("BillingClosingMonth");
                    RaisePropertyChanged("BillingClosingDay");
                }
                else
                {
                    //請求締日選択
                    ClosingDate day = _selectedClosingDay ?? ClosingDateGroup.Customers.FirstOrDefault();
                    // A chosen day is kept when only the month changes. Without one, the first
                    // customer closing day of ClosingDateGroup is used, and a value of 0 falls
                    // back to OneDay.
                    day = day == 0 ? ClosingDate.OneDay : day;
                    // ToDatetimeFromYM builds the date from the chosen day and the picked year and
                    // month, so picking a new month keeps the same closing day.
                    _condition.billing_closing_date = day.ToDatetimeFromYM(value.Value.Year, value.Value.Month);
                    _selectedClosingDay = day;
                    RaisePropertyChanged("BillingClosingMonth");
                    RaisePropertyChanged("BillingClosingDay");
                }
                // Search availability follows the date, so the search command is re-evaluated on
                // every set.
                _searchCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 請求締日
        /// </summary>
        public KeyValuePair<ClosingDate, string>? BillingClosingDay
        {
            get
            {
                if (_selectedClosingDay != null)
                {
                    // The pair carries the selected day and its display name from
                    // EnumDisplayName.GetName; the getter returns null while no day is chosen.
                    return new KeyValuePair<ClosingDate, string>(_selectedClosingDay.Value, EnumDisplayName.GetName(_selectedClosingDay));
                }
                return null;

            }

            set
            {
                if (!value.HasValue)
                {
                    _condition.billing_closing_date = null;
                    _selectedClosingDay = null;
                }
                else
                {
                    // Picking a day before any month takes the year and month from the current
                    // time in UTC plus nine hours. For example, 20:00 UTC on a month's last day
                    // becomes 05:00 on the first day of the next month, so the next month is used.
                    if (!_condition.billing_closing_date.HasValue)
                    {
                        DateTime nowDate = DateTime.UtcNow.AddHours(9);
                        _condition.billing_closing_date = new DateTime(nowDate.Year, nowDate.Month, nowDate.Day);
                    }

                    ClosingDate? closingDate = value?.Key ?? ClosingDate.OneDay;
                    // Only the year and month of the stored date are kept; the day comes from the
                    // chosen ClosingDate through ToDatetimeFromYM.
                    _condition.billing_closing_date = closingDate.Value.ToDatetimeFromYM(_condition.billing_closing_date.Value.Year, _condition.billing_closing_date.Value.Month);
                    _selectedClosingDay = value?.Key;
                }

                // Both properties are notified because they share the one stored date.
                RaisePropertyChanged("BillingClosingDay");
                RaisePropertyChanged("BillingClosingMonth");

                _searchCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 請求締対象日変更
        /// </summary>
        private DateTime? _closingTime = null;

        // 請求締対象日締日
        public ClosingDateGroup ClosingDateGroup;
        #endregion データバインディング
        /// <summary>
        /// Window identifier passed to every AddOperationLog call in this class.
        /// </summary>
        private const string myWindowName = "D_2_1";

        /// <summary>
        /// 得意先CD・得意先名称条件
        /// </summary>
        private m_suppliersCondition _conditionForSupplierCodeNameBox;

        /// <summary>
        /// Condition for the supplier code and name box; Initialize sets it with c_closing_type 1.
        /// </summary>
        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get
            {
                return _conditionForSupplierCodeNameBox;
            }

            set
            {
                if (_conditionForSupplierCodeNameBox == value)
                {
                    return;
                }

                _conditionForSupplierCodeNameBox = value;
                RaisePropertyChanged("ConditionForSupplierCodeNameBox");
            }
        }

        /// <summary>
        /// 画面ロード完了イベント
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 画面ロードコマンド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        var t = IsBusy;

                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// プロパティ変更検知
        /// </summary>
        private void SetListener()
        {
            // The handler only re-evaluates SearchCommand when billing_closing_date of this
            // _condition changes. _searchCommand is null until SearchCommand is first read, so the
            // null-conditional call does nothing before then.
            var listener = new PropertyChangedEventListener(_condition);
            listener.RegisterHandler(() => _condition.billing_closing_date, (s, e) =>
            {
                _searchCommand?.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// クリア処理
        /// </summary>
        /// <param name="model">クリア</param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The base handler runs only when _condition is non-null and the compound test passes.
            // The reset below depends only on model.DialogResult being Yes.
            if (_condition != null && (_condition.billing_closing_date != null
                || _condition.m_supplier_id != 0 || _condition.supplier_name != null
                || _condition.supplier_cd != null || _condition.supplier_type != null
                    || _condition.id.ToString() != null))
            {
                base.ClearClickAsync(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                //画面初期化
                Condition = new BillingClosingCondition();

                //締め日
                Task condTask = Task.Run(async () =>
                {
                    ConfirmationProcessesServices CPService = new ConfirmationProcessesServices();
                    Condition.LatestConfirmationProcessClosingDate = await CPService.GetLatestConfirmationProcessClosingDate();
                });
                // Blocks the calling thread for at most 20 seconds (20 * 1000 ms). Task.WaitAll
                // with a timeout returns false instead of throwing when time runs out, and the
                // reset continues either way.
                Task.WaitAll(new Task[] { condTask }, 20 * 1000);

                SetListener();

                // Setting both properties to null goes through their setters, which clear the
                // stored date and the chosen day and raise the notifications the view reads.
                BillingClosingMonth = null;
                BillingClosingDay = null;
                _condition.supplier_type1 = null;
                _condition.supplier_type2 = null;

                this.RaisePropertyChanged("ClearClickAsync");
                _searchCommand?.RaiseCanExecuteChanged();

                // The count and the list are reset together, and the execution button is
                // re-evaluated against the now empty list.
                this.Totalw = 0;
                this.DspList = new List<BillingClosing>();
                _executionCommand?.RaiseCanExecuteChanged();

            }
        }

        /// <summary>
        /// Validates first, then fetches in the background and handles the outcome in a
        /// continuation. ContinueWith without a scheduler runs on TaskScheduler.Current, so message
        /// boxes go through CurrentDispatcher.Invoke. isMessageNotData controls only the no-data
        /// message.
        /// </summary>
        private void SearchBillingClosing(bool isMessageNotData = true)
        {
            if (!Validate())
            {
                return;
            }
            BillingClosingServices BCservices = new BillingClosingServices();
            // result and result2 are captured by the lambdas. The background tasks assign them,
            // and the continuations read them only after those tasks have finished.
            ApiResultModel result = new ApiResultModel();            
            ApiResultModel result2 = new ApiResultModel();

            IsBusy = true;
            Task t = Task.Run(async () =>
            {
                result = await BCservices.GetBillingClosingListAsync(_condition);
            });
            // The continuation runs whether the task succeeded or threw. The branches below check
            // for a fault first, then the status code, then the body.
            _ = Task.WhenAll(new Task[] { t }).ContinueWith((resultTask) =>
            {
                _executionCommand?.RaiseCanExecuteChanged();

                if (resultTask.IsCompleted)
                {
                    // A fault means the service call threw, so the generic E0070 message is shown.
                    if (resultTask.IsFaulted)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " IsFaulted:" + resultTask.IsFaulted.ToString());
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // The 5xx check comes first because a status of 500 or more would also
                        // pass the 4xx test below. This branch shows E0033 for the search,
                        // followed by the server's ErrorMessage.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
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
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        // For a 4xx status the code itself fills E0033; for example, 404 gives
                        // "404". The server's ErrorMessage follows, or E0070 when that message is
                        // null or empty.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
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
                    else if (!"[]".Equals(result.ResponseBody))
                    {
                        // A body other than the literal "[]" is checked against the search-count
                        // limit. TotalCount is the server's total, which can exceed the number of
                        // rows returned.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            var ret = DialogResult.None;
                            // Invoke blocks until the question dialog closes, so ret holds the
                            // answer before it is tested.
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new String[] { CommonUtility.GetSearchCountLimit().ToString() });
                            });
                            // Answering No shows the rows already received and sets Totalw to the
                            // limit; with a limit of 1000 and a TotalCount of 1500, Totalw becomes
                            // 1000.
                            if (ret == DialogResult.No)
                            {
                                //これまでの検索結果表示
                                IsBusy = false;
                                SetClosingList(result);
                                this.Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // Otherwise the same request is sent again with the unchanged
                                // _condition, and its result replaces the list. The outer
                                // continuation returns early, so the inner continuation clears
                                // IsBusy instead.
                                Task t2 = Task.Run(async () =>
                                {
                                    result2 = await BCservices.GetBillingClosingListAsync(_condition);
                                });
                                _ = Task.WhenAll(new Task[] { t2 }).ContinueWith((resultTask2) =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            Logger.Error(MethodBase.GetCurrentMethod().Name + " IsFaulted:" + resultTask2.IsFaulted.ToString());
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else if (result2.StatusCode >= 500)
                                        {
                                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result2.StatusCode);
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else if (result2.StatusCode >= 400)
                                        {
                                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result2.StatusCode);
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result2.StatusCode.ToString() }));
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
                                            SetClosingList(result2);
                                        }
                                        // Clears the busy flag for the second request whatever its
                                        // outcome.
                                        IsBusy = false;
                                    }
                                });
                                return;
                            }
                        }
                        else
                        {
                            // Under the limit the rows are shown at once. The no-data message
                            // appears only when isMessageNotData is true and TotalCount is 0.
                            SetClosingList(result);
                            if (isMessageNotData && result.TotalCount == 0)
                            {
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                                });
                            }
                        }
                    }
                    else
                    {
                        // A "[]" body also goes through SetClosingList, which empties the list and
                        // sets the total to 0.
                        SetClosingList(result);
                        if (isMessageNotData && result.TotalCount == 0)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                            });
                        }
                    }
                    // Reached on every path except the one that sends the second request.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 一覧表示
        /// </summary>
        private void SetClosingList(ApiResultModel result)
        {
            // The literal "[]" marks an empty result; any other body is parsed as a JSON array of
            // BillingClosing rows.
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<BillingClosing>();
                this.Totalw = 0;
            }
            else
            {
                // Each deserialized row then gets a listener on IsChecked, so ticking any row
                // re-evaluates ExecutionCommand.
                DspList = JsonConvert.DeserializeObject<List<BillingClosing>>(result.ResponseBody);

                _executionCommand?.RaiseCanExecuteChanged();

                if (DspList != null && DspList.Count() > 0)
                {
                    foreach (var model in DspList)
                    {
                        var listener = new PropertyChangedEventListener(model);
                        listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                        {
                            _executionCommand?.RaiseCanExecuteChanged();
                        });
                    }
                }
                // Totalw takes the server's TotalCount, not DspList.Count.
                this.Totalw = result.TotalCount;
            }

        }

        /// <summary>
        /// 検索ボタン活性/非活性制御
        /// </summary>
        /// <returns>入力値検証</returns>
        private bool IsCanExecuteSearch()
        {
            // Search is enabled exactly when Condition.IsRegistValid returns true.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// 実行ボタン活性/非活性制御
        /// </summary>
        /// <returns>入力値検証</returns>
        private bool IsCanExecuteExcution()
        {
            // Returns true only when the list holds at least one ticked row.
            bool ret = false;
            if (DspList == null || DspList.Count == 0)
            {
                return ret;
            }
            if (DspList.Where(x => x.IsChecked).Count() > 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 入力値検証
        /// </summary>
        /// <returns>適正属性：真　不適正属性：偽</returns>
        private bool Validate()
        {
            // Collects messages, shows them together in one box, and returns false if any were
            // added. A null condition throws instead of returning.
            var errMsgList = new List<string>();
            if (_condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            // A non-empty supplier code must pass ValidationString.IsAlphaNumChar. The E0038
            // message names the field and the allowed characters, half-width alphanumerics.
            if (_condition.supplier_cd != null && !string.IsNullOrEmpty(_condition.supplier_cd) && (!ValidationString.IsAlphaNumChar(_condition.supplier_cd)))
            {
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038,
                    new string[] { "得意先コード", "半角英数" }));
            }

            if (errMsgList != null && errMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            if (errMsgList.Count() != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 実行
        /// </summary>           
        /// <param name="exeIdList">実行対象リスト</param>
        /// <param name="billingCloseDateTime">請求締日登録値</param>       
        private void RegistExeSuppliers(List<int> exeIdList, DateTime? billingCloseDateTime)
        {
            // Posts the ids and the date in the background. The continuation uses
            // TaskScheduler.FromCurrentSynchronizationContext, captured when this method is
            // called, so when it runs from ExecutionCommand the result dialog and the print flow
            // run on the UI thread.
            BillingClosingServices closingExecution = new BillingClosingServices();
            ApiResultModel result = new ApiResultModel();
            IsBusy = true;
            Task t = Task.Run(async () =>
            {
                result = await closingExecution.PostBillingClosingAsync(exeIdList, billingCloseDateTime);
            });
            _ = Task.WhenAll(new Task[] { t }).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " IsFaulted:" + resultTask.IsFaulted.ToString());
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        // Both the 5xx and 4xx branches fill E0033 with the fixed word for
                        // execution. Only the 4xx branch appends the server message, or E0070 when
                        // there is none.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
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
                    else
                    {
                        // Only a non-error status reaches SetClosing, which runs the dialogs and
                        // the refresh.
                        SetClosing(result.ResponseBody);
                    }
                    IsBusy = false;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void SetClosing(string body)
        {
            // A "[]" body shows nothing and leaves the list as it is.
            if ("[]".Equals(body))
            {
                return;
            }

            try
            {
                // Any exception from deserialization or from ShowResultDialog, including a
                // non-numeric id inside an error message, ends in the E0070 message below.
                _closingResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(body);

                ShowResultDialog();
            }
            catch
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Shows the result dialog, rewrites each error message to name the supplier code, and
        /// optionally runs form choice, preview and print. It finally unticks the rows and searches
        /// again, although some early returns in the print path skip that refresh.
        /// </summary>
        private void ShowResultDialog()
        {
            SystemSettingEnum.ReturnType _ret;
            using (Z_9_1ViewModel viewModel = new Z_9_1ViewModel())
            {
                // Print-and-close is offered by default and is turned off below when nothing
                // succeeded.
                viewModel.IsPrintCloseFlag = true;
                viewModel.SuccessCount = $"{_closingResult.success_count}";
                viewModel.ErrorCount = $"{_closingResult.error_count}";
                if(_closingResult.error_message != null)
                {
                    string _errmsgStr = null;
                    for (int i = 0; i < _closingResult.error_message.Count; i++)
                    {
                        _errmsgStr = _closingResult.error_message[i];
                        // The lazy group captures everything between "id=" and the first colon.
                        // For "id=12:failed: x", ID is "12".
                        MatchCollection mc = Regex.Matches(_errmsgStr, @"id=(?<ID>.*?):");
                        if(mc.Count > 0)
                        {
                            // int.Parse throws FormatException when the captured text is not a
                            // whole number, and SetClosing's catch turns that into E0070.
                            int ID = int.Parse(mc[0].Result("${ID}"));
                            string suppliercd = string.Empty;
                            // The id is looked up in the rows on screen, and the first matching
                            // row supplies the supplier code.
                            foreach(BillingClosing u in DspList)
                            {
                                if(u.id == ID)
                                {
                                    suppliercd = u.supplier_cd;
                                    break;
                                }
                            }
                            // With a match, the message is rebuilt from its first colon onward;
                            // for "id=12:failed: x" and supplier code A01 it becomes
                            // 得意先コード（A01）:failed: x. Without a match, the message is written back
                            // unchanged.
                            if(suppliercd != string.Empty)
                            {
                                _errmsgStr = "得意先コード（" + suppliercd + "）" + _errmsgStr.Substring(_errmsgStr.IndexOf(":"));
                            }
                            _closingResult.error_message[i] = _errmsgStr;
                        }
                    }
                    // The rewritten messages are joined with newline characters for the dialog.
                    viewModel.ErrorMessage = string.Join("\n", _closingResult.error_message);
                }
                
                // Zero successful closings clear the print-and-close flag before the dialog opens.
                if (_closingResult.success_count == 0) viewModel.IsPrintCloseFlag = false;
                // Messenger.Raise with the ResultCommand key hands this view model to the view.
                // ReturnModel is read right after Raise returns.
                Messenger.Raise(new TransitionMessage(viewModel, "ResultCommand"));
                // A null ReturnCode is treated as EndWithNoProcess.
                _ret = (SystemSettingEnum.ReturnType)(viewModel.ReturnModel.ReturnCode ?? (int)SystemSettingEnum.ReturnType.EndWithNoProcess);
            }

            // Only a Print answer leads to the form choice; any other answer goes straight to the
            // refresh at the end.
            if (_ret == SystemSettingEnum.ReturnType.Print)
            {
                using (Z_9_2ViewModel viewModel1 = new Z_9_2ViewModel())
                {
                    viewModel1.FormTabList = EnumHelper.ToCollection<PrintForm>(false);
                    // The form list comes from the PrintForm enum, with TotalBillingStandard
                    // preselected. Its key is the enum's integer value as a string, which
                    // Enum.Parse below turns back into a PrintForm.
                    viewModel1.SelectedForm = new KeyValuePair<string, string>(((int)PrintForm.TotalBillingStandard).ToString(), EnumDisplayName.GetName(PrintForm.TotalBillingStandard));
                    Messenger.Raise(new TransitionMessage(viewModel1, "PrintCommand"));
                    _ret = (SystemSettingEnum.ReturnType)(viewModel1.ReturnModel.ReturnCode ?? (int)SystemSettingEnum.ReturnType.EndWithNoProcess);
                    if (_ret == SystemSettingEnum.ReturnType.OK)
                    {
                        // A null selection returns at once, which also skips CheckOff and the
                        // refresh.
                        if (viewModel1.SelectedForm == null)
                        {
                            return;
                        }
                        PrintForm enumVal = (PrintForm)Enum.Parse(typeof(PrintForm), ((KeyValuePair<string, string>)viewModel1.SelectedForm).Key);
                        ReportTypes reportType;
                        // Only the standard form and the detail form map to a report type. Any
                        // other form returns without a preview and without the refresh.
                        switch (enumVal)
                        {
                            case PrintForm.TotalBillingStandard:
                                reportType = ReportTypes.F_1TotalBillingSlipStandardReport;
                                break;
                            case PrintForm.TotalBillingDetail:
                                reportType = ReportTypes.F_2TotalBillingSlipDetailReport;
                                break;
                            default:
                                return;
                        }
                        // For the detail form, a false result from isDetailDisplayCheck shows a
                        // warning that hidden rows make the detail totals differ, but the preview
                        // still opens.
                        if(enumVal == PrintForm.TotalBillingDetail)
                        {
                            if(!isDetailDisplayCheck(_closingResult.id))
                            {
                                ShowMessage.ShowWarnMessages(MessageError.E9999, new String[] { "非表示設定の行が存在するため\r\n明細の合計と合計金額に差異が発生します。\r\n明細右端の『表示』を確認してください。" });
                            }
                        }
                        // The preview receives the report type, the ids from the closing result
                        // and this view model.
                        Z_6_1ViewModel setting = new Z_6_1ViewModel(
                            reportType,
                            _closingResult.id,
                            this
                        );
                        Messenger.Raise(new TransitionMessage(setting, "PreviewCommand"));
                        // Choosing print in the preview opens the Z_6_2 window in a tab built on
                        // the same settings.
                        if (setting.ReturnModel.ReturnCode == (int)SystemSettingEnum.ReturnType.Print)
                        {
                            Z_6_2Window z_6_2Window = new Z_6_2Window()
                            {
                                DataContext = new Z_6_2ViewModel(setting)
                            };
                            OpenTabWithParam("Z_6_2", z_6_2Window, false, null, "");
                        }
                    }
                }
            }
            // Rows are unticked and the list is fetched again with the no-data message suppressed,
            // so an empty list after closing shows no error.
            CheckOff();
            SearchBillingClosing(false);
        }

        /// <summary>
        /// 登録実行
        /// </summary>
        /// <param name="closingDate">締日登録値</param>
        /// <returns>エラーメッセージ一覧</returns>
        public List<string> RegistExeSuppliers(DateTime? closingDate)
        {
            // Batch closing for one month: reloads the closing-day group, then for each customer
            // closing day builds that day's date, searches its suppliers, posts every row found
            // and gathers unique error messages. All waits block the calling thread, and IsBusy
            // brackets the whole run. An exception is logged and ends the loop, returning the
            // messages gathered so far.
            List<string> errMsgList = new List<string>();
            Task t = null;
            try
            {
                IsBusy = true;
                ClosingDateGroup = null;

                t = Task.Run(async () =>
                {
                    SupplierServices service = new SupplierServices();
                    ClosingDateGroup = await service.GetClosingDateGroup(CurrentDispatcher);

                });
                // The group is reloaded on every batch run, with a wait of at most 20 seconds
                // before the loop reads ClosingDateGroup.Customers.
                Task.WaitAll(new Task[] { t }, 20 * 1000);

                BillingClosingServices BCservices = new BillingClosingServices();
                ApiResultModel result = new ApiResultModel();
                foreach (var i in ClosingDateGroup.Customers)
                {
                    // A day value of 0 is treated as OneDay, and the enum's integer value is used
                    // directly as the day of the month.
                    int day = (int)(i == 0 ? ClosingDate.OneDay : i);

                    //もし締日指定が月末ならclosingDateで指定した当月月末日
                    if (i == ClosingDate.LastDay)
                    {
                        // LastDay becomes the real last day of the month: the first of the month,
                        // plus one month, minus one day; for month 2 of a non-leap year this gives
                        // day 28. A null closingDate gives year 0 and month 0, which DateTime
                        // rejects with ArgumentOutOfRangeException, caught below.
                        System.DateTime firstDay = new DateTime(closingDate?.Year ?? 0, closingDate?.Month ?? 0, 1);
                        firstDay = firstDay.AddMonths(1);
                        var latestDay = firstDay.AddDays(-1);

                        day = latestDay.Day;
                    }
                    // The date is written into the shared _condition, so after the run the
                    // screen's condition holds the last day processed.
                    _condition.billing_closing_date = new DateTime(closingDate?.Year ?? 0, closingDate?.Month ?? 0, day);

                    ApiResultModel listResult = new ApiResultModel();
                    t = Task.Run(async () =>
                    {
                        listResult = await BCservices.GetBillingClosingListAsync(_condition, 0);
                    });
                    // The search for each day waits at most 20 seconds. A day whose list does not
                    // come back in time is not closed; a timeout message naming that date is added.
                    if (!Task.WaitAll(new Task[] { t }, 20 * 1000))
                    {
                        // The timeout text gives the year, then the two-digit month and day,
                        // inside E9999; an identical message already in the list is not added
                        // again.
                        string listTimeoutMsg = ShowMessage.GetErrorMessage((MessageError.E9999), new[] { $"{_condition.billing_closing_date?.Year}年{_condition.billing_closing_date?.ToString("MM")}月{_condition.billing_closing_date?.ToString("dd")}日の請求締め（一括）はタイムアウトしました。" });
                        if (!errMsgList.Contains(listTimeoutMsg))
                        {
                            errMsgList.Add(listTimeoutMsg);
                        }
                        continue;
                    }
                    // SetClosingList replaces the on-screen list with this day's rows, and the
                    // post below reads its ids from that list.
                    SetClosingList(listResult);

                    // Posting stops once 50 or more messages have been gathered. Later days are
                    // still searched but are not closed.
                    if (DspList.Count != 0 && errMsgList.Count() < 50)
                    {
                        //①一括請求締め実行

                        List<int> exeIdList = DspList.Select(x => x.id).ToList();
                        DateTime? billingCloseDateTime = _condition.billing_closing_date;
                        t = Task.Run(async () =>
                        {
                            result = await BCservices.PostBillingClosingAsync(exeIdList, billingCloseDateTime);
                        });

                        // The post may take up to ten minutes, 10 * 60 * 1000 = 600000 ms. A
                        // timeout adds a message naming the date instead.
                        if (Task.WaitAll(new Task[] { t }, 10 * 60 * 1000))
                        {
                            //②一括請求締め実行結果を見て、
                            ClosingReleaseResult ret = new ClosingReleaseResult();
                            // Only status 200 or 201 is inspected; any other status adds no
                            // message.
                            if (result.StatusCode == 200 || result.StatusCode == 201)
                            {
                                ret = JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
                                if (ret.error_count > 0)
                                {
                                    //③エラー件数があるとき、エラーメッセージを集める
                                    foreach (string eMsg in ret.error_message)
                                    {
                                        // A message is added while the count is 50 or less, so the
                                        // list can reach 51 entries. Duplicates across days are
                                        // skipped.
                                        if (!errMsgList.Contains(eMsg) && errMsgList.Count() <= 50)
                                        {
                                            errMsgList.Add(eMsg);
                                        }
                                    }
                                }
                            }
                        }


                        else
                        {
                            //タイムアウト
                            string timeoutMsg = ShowMessage.GetErrorMessage((MessageError.E9999), new[] { $"{billingCloseDateTime?.Year}年{billingCloseDateTime?.ToString("MM")}月{billingCloseDateTime?.ToString("dd")}日の請求締め（一括）はタイムアウトしました。" });
                            if (!errMsgList.Contains(timeoutMsg))
                            {
                                errMsgList.Add(timeoutMsg);
                            }
                        }
                    }
                }
            }
            catch (Exception func)
            {
                // The exception's stack trace and message are logged, and the caller still
                // receives the list gathered so far.
                Logger.Error(func.StackTrace + ":" + func.Message);
            }
            finally
            {
                // IsBusy is cleared even when an exception ends the run.
                IsBusy = false;
            }
            return errMsgList;
        }

        /// <summary>
        /// Returns true for status 200 and false for any other status. An exception is logged and
        /// also yields true, and the wait for the service is limited to 20 seconds.
        /// </summary>
        private bool isDetailDisplayCheck(List<int> idList)
        {
            try
            {
                BillingSummaryServices service = new BillingSummaryServices();
                ApiResultModel result = new ApiResultModel();
                Task t = Task.Run(async () =>
                {
                    result = await service.GetDetailDisplayCheck(idList);
                });
                Task.WaitAll(new Task[] { t }, 20 * 1000);
                if(result.StatusCode == 200)
                {
                    return true;
                }
                else
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            return true;
            
        }
        /// <summary>
        /// 印刷
        /// </summary>
        private void PrintResult()
        {
            // Only an operation-log entry is written here; no report is produced.
            AddOperationLog(myWindowName, "Print", FormTitle + "印刷");
        }
    }
}

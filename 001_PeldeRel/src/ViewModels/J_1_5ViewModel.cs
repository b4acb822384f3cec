/*
 * Fetches sales totals for a chosen period and two chosen grouping axes, then pivots the flat
 * records into a table. The table has one row per vertical-axis value, one amount column per
 * horizontal-axis value, a row-total column and a final column-total row. Initialize sets the
 * default twelve-month period and the axis choices; SearchCommand runs SearchList, which waits for
 * both grids to report Loaded, calls the service on a worker thread and passes the outcome back
 * through CurrentDispatcher. SetDspList deserializes the response, MakeDataSource builds the
 * DataTable and layouts for the display and export grids, and SetReportHeader prepares the print
 * header. ExportByExcel then writes the export grid to a workbook, using the DspView and header
 * left by the last displayed search.
 */
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using WinDraw = System.Drawing;
using System.Windows.Forms;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Infragistics.Windows.DataPresenter;
using Infragistics.Documents;
using System.IO;
using System.Diagnostics;
using Infragistics.Windows.Controls;
using System.Data;
using System.Windows.Media;
using System.Windows.Input;
using PeldeRel.Models.Conditions;

namespace PeldeRel.ViewModels
{
    public class J_1_5ViewModel : ViewModelBase
    {
        /// <summary>
        /// Carries two text fragments that name what a clear affects; it is built once and exposed
        /// read-only for binding.
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new String[]
        {
            "表示している検索条件と検索結果",
            "クリア",
        });

        /// <summary>
        /// Backing field that SetListner, SearchList, ClearClickAsync, SetReportHeader and the
        /// selection setters read and write directly, so replacing it through Condition changes
        /// what all of them see.
        /// </summary>
        private ProjectBasesSalesResult _condition = new ProjectBasesSalesResult();
        public ProjectBasesSalesResult Condition
        {
            get { return _condition; }
            set
            {
                if (_condition != value)
                {
                    _condition = value;
                    // Once the search command exists, a replacement condition object needs its own
                    // change listener, so that edits to its period and axis fields keep
                    // re-evaluating whether search can run; before then, SearchCommand's getter
                    // attaches the listener itself.
                    if (_searchCommand != null)
                    {
                        SetListner();
                        _searchCommand.RaiseCanExecuteChanged();
                    }
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Flat records from the last search, kept in response order; MakeDataSource relies on that
        /// order to group rows.
        /// </summary>
        private List<ProjectBasesSalesResult> _resultList = new List<ProjectBasesSalesResult>();
        public List<ProjectBasesSalesResult> ResultList
        {
            get { return _resultList; }
            set
            {
                if (_resultList != value)
                {
                    _resultList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Excel number format applied to amount columns after export; the on-screen grid uses
        /// "#,0" on each of its fields instead.
        /// </summary>
        private const string AmountFmt = "#,##0";
        /// <summary>
        /// Pivoted view shown in the display grid; null or empty means there is nothing to export
        /// and lets a clear skip its base step.
        /// </summary>
        private DataView _dspView;
        /// <summary>
        /// Default period computed once in Initialize, reused when the form is cleared and when
        /// checking whether the form is still in its default state.
        /// </summary>
        private DateTime _targetYmFrom;
        private DateTime _targetYmTo;
        private object _aggregate_ver_List;
        /// <summary>
        /// Holds the vertical axis choices; Initialize assigns a Dictionary&lt;string, string&gt;
        /// keyed by the AggregateDiv number as text, and the selection setter and SetReportHeader
        /// cast it back to that type.
        /// </summary>
        public object AggregateVerList
        {
            get { return _aggregate_ver_List; }
            set
            {
                if (_aggregate_ver_List != value)
                {
                    _aggregate_ver_List = value;
                    RaisePropertyChanged();
                }
            }
        }

        private object _selected_aggregate_ver;
        /// <summary>
        /// Accepts either a KeyValuePair&lt;string, string&gt; from the bound list or a bare key
        /// such as the int 1 passed by Initialize; either way the parsed key ends up in
        /// Condition.aggregate_item_ver.
        /// </summary>
        public object Selected_aggregate_ver
        {
            get { return _selected_aggregate_ver; }
            set
            {
                // The comparison is a reference test on object, so a freshly boxed value such as 1
                // passes it even when that key is already selected.
                if (_selected_aggregate_ver != value)
                {
                    // Cleared first so that an empty, unparsable or unmatched value leaves no
                    // vertical axis in the condition.
                    _condition.aggregate_item_ver = null;
                    if (value != null)
                    {
                        if (typeof(KeyValuePair<string, string>) == value.GetType())
                        {
                            _selected_aggregate_ver = value;
                            if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int iValue = 0;
                                if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out iValue))
                                {
                                    _condition.aggregate_item_ver = iValue;
                                }
                            }
                        }
                        else
                        {
                            _selected_aggregate_ver = null;
                            // A bare key is matched by its text against the dictionary keys; for 1
                            // this finds "1" and the name taken from slip_header_aggregate_name1.
                            var item = ((Dictionary<string, string>)AggregateVerList).Where(x => x.Key.Equals(value.ToString()));
                            if (item != null)
                            {
                                // With no match, FirstOrDefault yields a pair whose key and value
                                // are null, so the selection becomes that empty pair and
                                // aggregate_item_ver stays null.
                                KeyValuePair<string, string> wk = item.FirstOrDefault();
                                _selected_aggregate_ver = new KeyValuePair<string, string>(wk.Key, wk.Value);

                                if (wk.Key != null)
                                {
                                    // Keys built in Initialize are numeric strings, so this parse
                                    // succeeds for them.
                                    _condition.aggregate_item_ver = Int32.Parse(wk.Key);
                                }
                            }
                        }
                    }
                    RaisePropertyChanged();
                }
            }
        }

        private object _aggregate_hor_List;
        public object AggregateHorList
        {
            get { return _aggregate_hor_List; }
            set
            {
                if (_aggregate_hor_List != value)
                {
                    _aggregate_hor_List = value;
                    RaisePropertyChanged();
                }
            }
        }

        private object _selected_aggregate_hor;
        /// <summary>
        /// Same translation as Selected_aggregate_ver, but writing aggregate_item_hor and looking
        /// up AggregateHorList; Initialize selects 2 here.
        /// </summary>
        public object Selected_aggregate_hor
        {
            get { return _selected_aggregate_hor; }
            set
            {
                if (_selected_aggregate_hor != value)
                {
                    _condition.aggregate_item_hor = null;
                    if (value != null)
                    {

                        if (typeof(KeyValuePair<string, string>) == value.GetType())
                        {
                            _selected_aggregate_hor = value;
                            if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int iValue = 0;
                                if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out iValue))
                                {
                                    _condition.aggregate_item_hor = iValue;
                                }
                            }
                        }
                        else
                        {
                            _selected_aggregate_hor = null;
                            var item = ((Dictionary<string, string>)AggregateHorList).Where(x => x.Key.Equals(value.ToString()));
                            if (item != null)
                            {
                                KeyValuePair<string, string> wk = item.FirstOrDefault();
                                _selected_aggregate_hor = new KeyValuePair<string, string>(wk.Key, wk.Value);

                                if (wk.Key != null)
                                {
                                    _condition.aggregate_item_hor = Int32.Parse(wk.Key);
                                }
                            }
                        }
                    }
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Display grid handed over by its Loaded command; SearchList waits until it is set, and
        /// MakeDataSource replaces its field layouts.
        /// </summary>
        private Infragistics.Windows.DataPresenter.XamDataGrid _dspGrid;
        public Infragistics.Windows.DataPresenter.XamDataGrid DspGrid
        {
            get { return _dspGrid; }
            set
            {
                if (_dspGrid != value)
                {
                    _dspGrid = value;
                    RaisePropertyChanged();
                }
            }
        }

        public DataView DspView
        {
            get { return _dspView; }
            set
            {
                if (_dspView != value)
                {
                    _dspView = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Grid used as the Excel export source; it receives its own copied layout from CloneFl
        /// rather than the display grid's instance.
        /// </summary>
        private Infragistics.Windows.DataPresenter.XamDataGrid _exportGrid;
        public Infragistics.Windows.DataPresenter.XamDataGrid ExportGrid
        {
            get { return _exportGrid; }
            set
            {
                if (_exportGrid != value)
                {
                    _exportGrid = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Page header text built by SetReportHeader after each displayed result and appended in
        /// Exporter_ExportStarted; it stays null until a result has been shown.
        /// </summary>
        private string _report_header;

        /// <summary>
        /// True when the logged-in user's cost_item_permission is 1 or 2; a null permission or any
        /// other value gives false.
        /// </summary>
        public bool IsValidityCostItemPermission
        {
            get
            {
                int? wk;
                m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                wk = loginInfo.cost_item_permission == null ? (int?)null : (int)loginInfo.cost_item_permission;
                if (wk == 1)
                {
                    return true;
                }
                wk = loginInfo.cost_item_permission == null ? (int?)null : (int)loginInfo.cost_item_permission;
                if (wk == 2)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Captures the dispatcher of the constructing thread, so that continuations of background
        /// searches can show message boxes and update grids on it.
        /// </summary>
        public J_1_5ViewModel()
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        public override void Initialize()
        {
            // IsBusy is held true while the defaults are set up.
            IsBusy = true;

            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // A missing closing month counts as 0.
            int iSimCloseMm = (int)(loginInfo.m_own_company.receivable_cclosing_month ?? 0);

            // The period starts the month after the closing month, wrapping 12 to 1; 0 also
            // becomes 1.
            iSimCloseMm = iSimCloseMm == 12 ? 1 : iSimCloseMm + 1;
            string ymdKey;
            // If that start month has not yet come this year, the period began last year. Example:
            // closing month 3 gives start month 4, so in February the start is April of last year
            // and in May it is April of this year; closing month 12 or none gives January of the
            // current year.
            if (iSimCloseMm <= DateTime.Now.Month)
            {
                ymdKey = DateTime.Now.Year + "/" + iSimCloseMm + "/01";
            }
            else
            {
                DateTime dtWk = DateTime.Now;
                ymdKey = dtWk.AddYears(-1).Year + "/" + iSimCloseMm + "/01";
            }
            _targetYmFrom = DateTime.Parse(ymdKey);
            // Twelve months inclusive: an April start ends in March of the following year.
            _targetYmTo = _targetYmFrom.AddMonths(11);

            // Keys are the AggregateDiv numbers as text; the first four names come from system
            // settings, the rest from enum display names.
            Dictionary<string, string> aggregateVerList =
            new Dictionary<string, string>()
            {
                {((int)AggregateDiv.Aggregate1).ToString(), loginInfo.m_system_setting.slip_header_aggregate_name1},
                {((int)AggregateDiv.Aggregate2).ToString(), loginInfo.m_system_setting.slip_header_aggregate_name2},
                {((int)AggregateDiv.Aggregate3).ToString(), loginInfo.m_system_setting.slip_header_aggregate_name3},
                {((int)AggregateDiv.Aggregate4).ToString(), loginInfo.m_system_setting.slip_header_aggregate_name4},
                {((int)AggregateDiv.Customer).ToString(), Enums.EnumDisplayName.GetName(AggregateDiv.Customer)},
                {((int)AggregateDiv.Department).ToString(), Enums.EnumDisplayName.GetName(AggregateDiv.Department)},
                {((int)AggregateDiv.Staff).ToString(), Enums.EnumDisplayName.GetName(AggregateDiv.Staff)}
            };

            AggregateVerList = aggregateVerList;
          
            // Both axes share the same dictionary instance, so either axis offers all seven
            // choices.
            AggregateHorList = aggregateVerList;

            // Assigning through the property moves the listener only if the search command already
            // exists.
            Condition = new Models.Conditions.ProjectBasesSalesResult()
            {
                target_ym_from = _targetYmFrom,
                target_ym_to = _targetYmTo,
                IsSale = true
            };
            // Bare int keys take the lookup branch of the selection setters, giving vertical "1"
            // and horizontal "2"; ClearClickAsync treats this pair as the default state.
            Selected_aggregate_ver = 1;
            Selected_aggregate_hor = 2;

            IsBusy = false;
        }

        private ViewModelCommand _closeCommand;

        public ViewModelCommand CloseCommand
        {
            // Created lazily on first read, wrapping CloseClick from the base class.
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick())); }
        }

        private ViewModelCommand _searchCommand;

        public ViewModelCommand SearchCommand
        {
            get
            {
                // Creating the command also attaches the condition listener and runs an initial
                // search, so a search starts the first time a binding reads this property. The
                // listener comes after the assignment because its handlers call _searchCommand.
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                        {
                            // Logged on every invocation, even when a search already running
                            // causes this one to be skipped.
                            AddOperationLog("J_1_5", "Search", FormTitle + "検索");
                            if (!IsBusy)
                            {
                                SearchList();
                            }
                        }, IsCanExecuteSearch);
                    SetListner();
                    SearchList();
                }

                return _searchCommand;
            }
        }

        #region 外部アクセス可能なコマンド定義

        /// <summary>
        /// Excel
        /// </summary>
        public System.Windows.Input.ICommand ExportExcelCommand
        {
            get
            {
                // The command parameter is expected to be the export grid; ExportByExcel casts it.
                if (this._reportCommand == null)
                    this._reportCommand = new RelayCommand<object>(this.ExportByExcel);
                return this._reportCommand;
            }
        }

        private ICommand _reportCommand;
        private ICommand _xamDataGrid_LoadedCommand;
        private ICommand _xamDataGrid_LoadedCommand2;

        public ICommand XamDataGrid_LoadedCommand
        {
            get
            {
                // Bound to the display grid's Loaded event; the grid itself arrives as the
                // parameter.
                if (this._xamDataGrid_LoadedCommand == null)
                    this._xamDataGrid_LoadedCommand = new RelayCommand<object>(this.XamDataGrid_Loaded);
                return this._xamDataGrid_LoadedCommand;
            }
        }

        private void XamDataGrid_Loaded(object obj)
        {
            this.DspGrid = ((Infragistics.Windows.DataPresenter.XamDataGrid)obj);
        }

        public ICommand XamDataGrid_LoadedCommand2
        {
            get
            {
                // Same hookup for the export grid, which SearchList also waits for.
                if (this._xamDataGrid_LoadedCommand2 == null)
                    this._xamDataGrid_LoadedCommand2 = new RelayCommand<object>(this.XamDataGrid_Loaded2);
                return this._xamDataGrid_LoadedCommand2;
            }
        }

        private void XamDataGrid_Loaded2(object obj)
        {
            this.ExportGrid = ((Infragistics.Windows.DataPresenter.XamDataGrid)obj);
        }


        #endregion
        #region private method

        private void SetListner()
        {
            // Handlers attach to whichever object _condition holds at call time; the property
            // expressions only name the watched members. A change to either period end or either
            // axis makes the search command re-query IsCanExecuteSearch.
            var listner = new PropertyChangedEventListener(_condition);
            listner.RegisterHandler(() => Condition.target_ym_from, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
            listner.RegisterHandler(() => Condition.target_ym_to, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
            listner.RegisterHandler(() => Condition.aggregate_item_ver, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
            listner.RegisterHandler(() => Condition.aggregate_item_hor, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
        }
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // Converts the period through text, so a value that fails to parse becomes
            // DateTime.MinValue.
            DateTime.TryParse(_condition.target_ym_from.ToString(), out DateTime dtFrom);
            DateTime.TryParse(_condition.target_ym_to.ToString(), out DateTime dtTo);
            // Skips the base clear step when the form already matches its defaults: the Initialize
            // period by year and month, IsSale set, axes 1 and 2, and no rows shown.
            if (dtFrom.ToString("yyyyMM") == _targetYmFrom.ToString("yyyyMM")
                && dtTo.ToString("yyyyMM") == _targetYmTo.ToString("yyyyMM")
                && _condition.IsSale
                && _condition.aggregate_item_ver == 1
                && _condition.aggregate_item_hor == 2
                && (_dspView == null || _dspView.Count <= 0))
            {
            }
            else
            {
                base.ClearClickAsync(model);
            }

            // The reset runs only when the model reports Yes; on the default-state path the base
            // step is skipped, so it depends on whatever DialogResult the model already carries.
            if (model.DialogResult == DialogResult.Yes)
            {
                // A new condition object replaces the old one; the property setter moves the
                // listener to it.
                Condition = new Models.Conditions.ProjectBasesSalesResult()
                {
                    target_ym_from = _targetYmFrom,
                    target_ym_to = _targetYmTo,
                    IsSale = true
                };
                // Re-applied after the new condition is set, because the selection setters write
                // the axis ids into _condition.
                Selected_aggregate_ver = 1;
                Selected_aggregate_hor = 2;

                // Raised again so bindings re-read the condition after the selection setters
                // changed its axis ids.
                RaisePropertyChanged(nameof(Condition));

                ResultList = new List<ProjectBasesSalesResult>();
                DspView = new DataView();
            }
        }

        private bool IsCanExecuteSearch()
        {
            // Serves as the search command's CanExecute; the listener asks for re-evaluation when
            // relevant fields change.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// 一覧データを検索します。
        /// </summary>
        protected override void SearchList()
        {
            // Validation runs on the calling thread and shows its messages before any background
            // work starts.
            if (!Validate_Search())
            {
                return;
            }
            var services = new ProjectBaseSalesResultServices();
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();
            // Runs on the thread pool. It sets IsBusy, then polls every 100 ms until both grids
            // have reported Loaded, since MakeDataSource writes to both.
            var asyncMethod = Task.Run(async () =>
            {
                IsBusy = true;
                while (_dspGrid == null)
                {
                    await Task.Delay(100);
                }
                while (_exportGrid == null)
                {
                    await Task.Delay(100);
                }
                // The response is stored in the outer variable that the continuation reads.
                result = await services.GetSalesResultAllAsync(_condition);
            });

            // The continuation runs on a pool thread, so every message box and SetDspList call
            // goes through CurrentDispatcher.Invoke.
            Task.WhenAll(asyncMethod).
                ContinueWith(resultTask =>
                {
                    // A faulted task also counts as completed, so the fault check below is
                    // reached.
                    if (resultTask.IsCompleted)
                    {
                        // An exception from the grid wait or the fetch shows the generic error and
                        // writes a log entry.
                        if (resultTask.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                                    });

                            Logger.Error(MethodBase.GetCurrentMethod().Name + "売上クロス集計レポート検索処理失敗");
                        }
                        else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                        {
                            // Server errors (500 and above) are tested before the 400 range so
                            // they are not reported as client errors; the server's message is
                            // appended as is.
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });
                        }
                        else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                        {
                            // For 400 to 499, the server message is shown when present, otherwise
                            // the generic error text.
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            if (!String.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });
                        }
                        else if (!"[]".Equals(result.ResponseBody))
                        {
                            // An empty array body skips this branch and goes to SetDspList, which
                            // shows the no-data message. When the total exceeds the configured
                            // limit the user is asked what to fetch; Invoke blocks, so ret holds
                            // the answer before it is tested.
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                DialogResult ret = DialogResult.None;
                                CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                                    });
                                if (ret == DialogResult.No)
                                {
                                    // Answering No displays the first, limited response and sets
                                    // Total to the limit.
                                    CurrentDispatcher.Invoke(
                                        () =>
                                        {
                                            SetDspList(result);
                                        });
                                    Total = CommonUtility.GetSearchCountLimit().ToString();
                                }
                                else
                                {
                                    // Any other answer refetches with an extra argument of 0. This
                                    // nested continuation handles errors like the outer one,
                                    // except that its 500 branch omits the server message.
                                    var asyncMethod2 = Task.Run(async () =>
                                    {
                                        IsBusy = true;
                                        result2 = await services.GetSalesResultAllAsync(_condition, 0);
                                    });

                                    Task.WhenAll(asyncMethod2).
                                        ContinueWith(resultTask2 =>
                                        {
                                            if (resultTask2.IsCompleted)
                                            {
                                                if (resultTask2.IsFaulted)
                                                {
                                                    CurrentDispatcher.Invoke(
                                                            () =>
                                                            {
                                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                            });
                                                }
                                                else if (result2.StatusCode >= (int)HttpStatusCode.InternalServerError)
                                                {
                                                    List<string> errMsgList = new List<string>();
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                                    CurrentDispatcher.Invoke(
                                                        () =>
                                                        {
                                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                        });
                                                }
                                                else if (result2.StatusCode >= (int)HttpStatusCode.BadRequest)
                                                {
                                                    List<string> errMsgList = new List<string>();
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                                    if (!String.IsNullOrEmpty(result2.ErrorMessage))
                                                    {
                                                        errMsgList.Add(result2.ErrorMessage);
                                                    }
                                                    else
                                                    {
                                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                                    }
                                                    CurrentDispatcher.Invoke(
                                                        () =>
                                                        {
                                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                        });
                                                }
                                                else
                                                {
                                                    CurrentDispatcher.Invoke(
                                                        () =>
                                                        {
                                                            SetDspList(result2);
                                                        });
                                                }

                                            }
                                            // Cleared only after the second fetch has finished.
                                            // The outer IsBusy = false below is skipped on this
                                            // path.
                                            IsBusy = false;
                                        });
                                    // Returning here leaves clearing IsBusy to the nested
                                    // continuation.
                                    return;
                                }
                            }
                            else
                            {
                                CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        SetDspList(result);
                                    });
                            }
                        }
                        else
                        {
                            CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        SetDspList(result);
                                    });
                        }
                        // Reached by every path of the first response except the refetch;
                        // MakeDataSource also clears IsBusy whenever it runs.
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// 検索入力チェック
        /// </summary>
        /// <returns>true:OK、false:NG</returns>
        private bool Validate_Search()
        {
            List<string> errMsgList = new List<string>();

            // A null condition is thrown as an abnormal state rather than reported as input
            // errors.
            if (Condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            // RegistValid returns the messages to show; any message at all means the search is
            // refused.
            errMsgList = _condition.RegistValid();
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
        /// 一覧に表示するデータを設定する
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // An empty JSON array clears both the record list and the view before showing the
            // no-data message.
            if ("[]".Equals(result.ResponseBody))
            {
                ResultList = new List<ProjectBasesSalesResult>();
                DspView = new DataView();

                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // Records deserialize into the condition model type, which also carries the aggregate
            // id, name and amount fields read by MakeDataSource.
            ResultList = JsonConvert.DeserializeObject<List<ProjectBasesSalesResult>>(result.ResponseBody);
            if (ResultList == null || ResultList.Count() <= 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
            }
            MakeDataSource();

            // The header is built after the table, so the export uses the period and axes of the
            // displayed search.
            SetReportHeader();
        }
        /// <summary>
        /// datasource設定
        /// </summary>
        private void MakeDataSource()
        {
            // Builds a fresh table and layout on each call. The id and name columns exist in the
            // table for every horizontal key, but only the amount columns get grid fields.
            DspView = new DataView();

            System.Data.DataTable dt = new System.Data.DataTable();
            FieldLayout fl = new FieldLayout();

            dt.Columns.Add("aggregate_id_ver", typeof(string));
            dt.Columns.Add("aggregate_name_ver", typeof(string));

            // Only the vertical name is shown, pinned to the left edge at grid column 0; the
            // vertical id stays a hidden table column.
            Field fX = new Field();
            fX.Column = 0;
            fX.Name = "aggregate_name_ver";
            fX.Label = "";
            fX.AllowEdit = false;
            fX.AllowSorting = false;
            fX.Width = new FieldLength(290);
            fX.FixedLocation = FixedFieldLocation.FixedToNearEdge;
            fX.IsTabStop = false;

            fl.Fields.Add(fX);
            // Next grid column position; amount fields take 1, 2 and so on.
            int iColCnt = 1;
            ResultList.ForEach(     // で、繰り返して登録
                x =>
                {
                    // Horizontal keys get columns once each, in the order they first appear; ids
                    // X, Y, X give X at column 1 and Y at column 2.
                    if (!dt.Columns.Contains("aggregate_id_hor_" + x.aggregate_id_hor))
                    {
                        System.Data.DataColumn colId = new System.Data.DataColumn("aggregate_id_hor_" + x.aggregate_id_hor, typeof(decimal));
                        System.Data.DataColumn colName = new System.Data.DataColumn("aggregate_name_hor_" + x.aggregate_id_hor, typeof(string));
                        System.Data.DataColumn colAmount = new System.Data.DataColumn("sum_amount_" + x.aggregate_id_hor, typeof(decimal));
                        dt.Columns.Add(colId);
                        dt.Columns.Add(colName);
                        dt.Columns.Add(colAmount);

                        string nTmpLabel = x.aggregate_name_hor;
                        Field nTmpFld = new Field();
                        nTmpFld.Column = iColCnt;
                        nTmpFld.Name = "sum_amount_" + x.aggregate_id_hor;
                        nTmpFld.Label = nTmpLabel;
                        nTmpFld.AllowEdit = false;
                        nTmpFld.AllowSorting = false;
                        nTmpFld.Width = new FieldLength(290);
                        nTmpFld.Format = "#,0";
                        nTmpFld.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                        fl.Fields.Add(nTmpFld);

                        iColCnt++;
                    }
                });

            // Row-total column placed after the last amount field.
            dt.Columns.Add("sum_hor", typeof(decimal));

            Field fl_sum_hor = new Field();
            fl_sum_hor.Column = iColCnt;
            fl_sum_hor.Name = "sum_hor";
            fl_sum_hor.Label = "合計額";
            fl_sum_hor.AllowEdit = false;
            fl_sum_hor.AllowSorting = false;
            fl_sum_hor.Format = "#,0";
            fl_sum_hor.Width = new FieldLength(100);

            fl.Fields.Add(fl_sum_hor);

            // Both grids get the same field set; the export grid receives a separate copy from
            // CloneFl.
            DspGrid.FieldLayouts.Clear();
            DspGrid.FieldLayouts.Add(fl);
            FieldLayout ExFl = CloneFl(fl);
            ExportGrid.FieldLayouts.Clear();
            ExportGrid.FieldLayouts.Add(ExFl);

            DataRow dr = dt.NewRow();

            // Column-total row, filled throughout the loop and added last.
            DataRow drSum = dt.NewRow();//sum row

            // Rows follow consecutive runs of aggregate_id_ver, so records must arrive ordered by
            // vertical id; an id that reappears after a different one starts a second row.
            string last_aggregate_id_ver = ResultList[0].aggregate_id_ver;

            dr["aggregate_id_ver"] = ResultList[0].aggregate_id_ver;
            dr["aggregate_name_ver"] = ResultList[0].aggregate_name_ver;

            decimal sum_hor = 0;
            decimal sum_ver = 0;

            decimal sum_total = 0;
            // Example: records (A,X,100), (A,Y,50), (B,X,30) give row A with X 100, Y 50 and total
            // 150; row B with X 30 and total 30; the total row gets X 130, Y 50 and 180 overall.
            ResultList.ForEach(
                x =>
                {
                    //集計軸(縦)変更
                    if (x.aggregate_id_ver != last_aggregate_id_ver)
                    {
                        // When the vertical id changes, the finished row receives its total and is
                        // added before a new row starts.
                        dr["sum_hor"] = sum_hor; // 集計(横)集計値格納
                        dt.Rows.Add(dr);

                        last_aggregate_id_ver = x.aggregate_id_ver;

                        dr = dt.NewRow();
                        dr["aggregate_id_ver"] = x.aggregate_id_ver;
                        dr["aggregate_name_ver"] = x.aggregate_name_ver;
                        sum_hor = 0;

                    }

                    dr["aggregate_id_hor_" + x.aggregate_id_hor] = x.aggregate_id_hor;
                    dr["aggregate_name_hor_" + x.aggregate_id_hor] = x.aggregate_name_hor;
                    // Missing amounts count as 0 in the cell and in every total.
                    dr["sum_amount_" + x.aggregate_id_hor] = x.sum_amount ?? 0; //集計金額セット
                    sum_hor += x.sum_amount ?? 0;    //集計(横)集計値格納

                    //集計(縦)集計値格納
                    if (decimal.TryParse(drSum["sum_amount_" + x.aggregate_id_hor].ToString(), out sum_ver))
                    {
                        // The first record for a column fails the parse above, because an unset
                        // cell holds DBNull with empty text, and takes the else branch; later
                        // records add to the parsed value.
                        drSum["sum_amount_" + x.aggregate_id_hor] = sum_ver + (x.sum_amount ?? 0); //集計(縦)集計値格納
                    }
                    else
                    {
                        drSum["sum_amount_" + x.aggregate_id_hor] = x.sum_amount ?? 0; //集計(縦)集計値格納
                    }
                    sum_total = sum_total + (x.sum_amount ?? 0);
                });

            // The last row is added only when its total is non-zero, so a final group whose
            // amounts sum to zero does not appear.
            if (sum_hor != 0)
            {
                dr["sum_hor"] = sum_hor; // 集計(横)集計値格納
                dt.Rows.Add(dr);
            }

            // The total row has no vertical id; its label goes in the visible name column.
            drSum["aggregate_name_ver"] = "合計額";
            drSum["sum_hor"] = sum_total;
            dt.Rows.Add(drSum);

            DspView = dt.DefaultView;

            // The display is ready here, so busy state is cleared before the search continuation
            // clears it too.
            IsBusy = false;
        }

        /// <summary>
        /// Copies only column, name, label, format and width; the pinning, alignment and tab-stop
        /// settings of the display fields are not carried over.
        /// </summary>
        private FieldLayout CloneFl(FieldLayout src)
        {
            var fl = new FieldLayout();

            foreach (var src_fld in src.Fields)    // で、繰り返して登録
            {
                var fld = new Field();
                fld.Column = src_fld.Column;
                fld.Name = src_fld.Name;
                fld.Label = src_fld.Label;
                fld.AllowEdit = false;
                fld.AllowSorting = false;
                fld.Format = src_fld.Format;
                fld.Width = src_fld.Width;
                fl.Fields.Add(fld);
            }
            return fl;
        }

        private void SetReportHeader()
        {
            DateTime.TryParse(_condition.target_ym_from.ToString(), out DateTime dtWkFrom);
            DateTime.TryParse(_condition.target_ym_to.ToString(), out DateTime dtWkTo);

            // &R is the Excel header code for the right section, so everything after it prints on
            // the right, starting on a new line.
            _report_header = "&R" + System.Environment.NewLine;
            _report_header = _report_header + "期間:" + dtWkFrom.ToString("yyyy/MM") + " ～ " + dtWkTo.ToString("yyyy/MM");

            _report_header += " 集計値:";
            // Any other amount value adds nothing after the label.
            switch (_condition.aggregate_amount)
            {
                case enum_aggregate_amount.Sale:
                    _report_header += Enums.EnumDisplayName.GetName(enum_aggregate_amount.Sale);
                    break;
                case enum_aggregate_amount.GrossProfit:
                    _report_header += Enums.EnumDisplayName.GetName(enum_aggregate_amount.GrossProfit);
                    break;
            }

            Dictionary<string, string> _aggregateVerList =
                (Dictionary<string, string>)AggregateVerList;
            Dictionary<string, string> _aggregateHorList =
                (Dictionary<string, string>)AggregateHorList;

            _report_header += " 集計軸(縦):";
            // Axis names are looked up by the selected ids as text; id 1, for example, gives the
            // first aggregate name from system settings.
            _report_header += (_aggregateVerList)[_condition.aggregate_item_ver.ToString()].ToString();

            _report_header += " 集計軸(横):";
            _report_header += (_aggregateHorList)[_condition.aggregate_item_hor.ToString()].ToString();
        }

        private void ExportByExcel(object param)
        {
            AddOperationLog("J_1_5", "Export", "売上クロス集計レポートExcel出力");

            // The export grid passed as the command parameter is the one written to the file.
            XamDataGrid xam = param as XamDataGrid;

            // Nothing can be exported until a search has produced rows.
            if (DspView == null || DspView.Count == 0)      // 出力データが無かったら
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }
            try
            {
                var exportDialog = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "売上クロス集計レポート");
                if (exportDialog != null)    // 出力先が指定できたら
                {
                    DataPresenterExcelExporter exporter = new DataPresenterExcelExporter();

                    // The export grid shows the same view, using the layout set by MakeDataSource.
                    xam.DataSource = DspView;
                    // Removing before adding keeps the handler from being attached twice.
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    exporter.ExportStarted += Exporter_ExportStarted;
                    exporter.Export(xam, exportDialog.FileName, WorkbookFormat.Excel2007);
                    string strFileName = exportDialog.FileName;
                    // Reloads the written file to rename the sheet, fit the first column and apply
                    // AmountFmt to columns 1 through the table column count, then saves over it.
                    var workbook = Workbook.Load(strFileName);
                    workbook.Sheets[0].Name = "売上クロス集計レポート";
                    workbook.Worksheets[0].Columns[0].AutoFitWidth();
                    for (int i = 1; i <= DspView.Table.Columns.Count; i++)
                    {
                        workbook.Worksheets[0].Columns[i].CellFormat.FormatString = AmountFmt;
                    }
                    workbook.Save(strFileName);

                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036) == DialogResult.Yes)     // Excelを開くか確認メッセージを表示
                    {                                                                                   // はいだったら
                        // Process.Start with a file path opens the file in the application
                        // associated with its type.
                        System.Diagnostics.Process.Start(exportDialog.FileName); // Excelを開く
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is caught; its message is shown together with the E0079 text.
                ShowMessage.ShowMessages(new List<string> { ex.Message, ShowMessage.GetErrorMessage(MessageError.E0079) }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

        }

        /// <summary>
        /// Excel出力開始時に実行される処理
        /// </summary>
        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // Runs as the export begins and sets the print layout of the worksheet being written.
            PrintOptions pdOption = e.CurrentWorksheet.PrintOptions;

            //印刷設定
            pdOption.PaperSize = PaperSize.A4;                      //A4
            pdOption.Orientation = Infragistics.Documents.Excel.Orientation.Default;            //用紙の向き
            // Scales to one page wide, with the vertical page limit set to 0.
            pdOption.ScalingType = ScalingType.FitToPages;
            pdOption.MaxPagesHorizontally = 1;
            pdOption.MaxPagesVertically = 0;

            // Margins are given in centimetres and converted; 2 cm becomes about 0.787 inches.
            pdOption.TopMargin = this.CmToInch(2);              //上余白
            pdOption.BottomMargin = this.CmToInch(1);           //下余白
            pdOption.LeftMargin = this.CmToInch(0.5);                //左余白
            pdOption.RightMargin = this.CmToInch(0.5);              //右余白
            pdOption.HeaderMargin = this.CmToInch(0.8);             //ヘッダー領域
            pdOption.FooterMargin = this.CmToInch(0.5);             //フッター領域

            // Repeats the first row, the column headings, on every printed page.
            pdOption.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);    //見出し行
            // &L&A prints the sheet name on the left; the text from SetReportHeader then adds the
            // right section, and a null header adds nothing.
            pdOption.Header = "&L&A";

            pdOption.Header = pdOption.Header + _report_header;

            // Prints the page number over the total page count on the right.
            pdOption.Footer = "&R&P/&N ページ";
        }

        /// <summary>
        /// センチメートルをインチに変換する
        /// </summary>
        /// <param name="dCm">センチメートル</param>
        /// <returns></returns>
        private double CmToInch(double dCm)
        {
            // There are 2.54 cm to an inch, so 0.5 cm gives about 0.197.
            return dCm / 2.54;
        }

        /// <summary>
        /// Values 1 to 7 are the axis ids sent in the condition and used as dictionary keys;
        /// Initialize replaces the names of the first four with names from system settings.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        private enum AggregateDiv
        {
            [Enums.EnumDisplayName("集計区分１")]
            Aggregate1 = 1,
            [Enums.EnumDisplayName("集計区分２")]
            Aggregate2 = 2,
            [Enums.EnumDisplayName("集計区分３")]
            Aggregate3 = 3,
            [Enums.EnumDisplayName("集計区分４")]
            Aggregate4 = 4,
            [Enums.EnumDisplayName("得意先")]
            Customer = 5,
            [Enums.EnumDisplayName("部門")]
            Department = 6,
            [Enums.EnumDisplayName("自社担当者")]
            Staff = 7
        }

        /// <summary>
        /// Chooses which amount label SetReportHeader writes into the page header.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_amount
        {
            [Enums.EnumDisplayName("売上")]
            Sale = 1,
            [Enums.EnumDisplayName("粗利")]
            GrossProfit = 2,
        }
        #endregion
    }
}

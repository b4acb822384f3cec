/*
 * Drives the sales report screen: it holds the search condition, fetches summary rows from the
 * report service, shows them in a list and exports that list to an Excel file with a print header.
 * The search condition object is shared state. The aggregate-type and sort selections write
 * straight into it, and property-change handlers on it rebuild the sort choices whenever the
 * aggregation unit changes. A search validates the condition and calls the service on a background
 * task. The result is then checked on a continuation, and UI work is pushed back through the
 * captured dispatcher. The search also builds the print header text that the Excel export later
 * writes into the worksheet header, so an export shows the conditions of the last successful
 * search.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Sales report ViewModel
    /// </summary>
    public class J_1_10ViewModel : ViewModelBase
    {
        #region enum
        /// <summary>
        /// Aggregation unit
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum enum_aggregate_unit
        {
            /// <summary>
            /// By customer
            ///</summary> 
            [EnumDisplayName("得意先別")]
            Customer = 0,
            /// <summary>
            /// By project
            ///</summary> 
            [EnumDisplayName("案件別")]
            ProjectSlip = 1,
            /// <summary>
            /// By aggregation category
            ///</summary> 
            [EnumDisplayName("集計区分別")]
            Totalization = 2,
        }

        #endregion

        #region Define
        /// <summary>
        /// Backing value for AggregateTypeList; after Initialize it is a Dictionary&lt;string,
        /// string&gt; whose keys "1" to "4" map to the four aggregate names from the logged-in
        /// user's system settings.
        /// </summary>
        private object _aggregateTypeList;
        /// <summary>
        /// Holds the KeyValuePair chosen from AggregateTypeList, or 0 when a non-pair value could
        /// not be resolved.
        /// </summary>
        private object _selected_aggregate_type;
        /// <summary>
        /// Backing value for SortItemList; a Dictionary&lt;string, string&gt; whose keys "0".."n-1"
        /// are indexes into the current sort arrays and whose values are their display labels.
        /// </summary>
        private object _sortItemList;
        private object _selected_sort_item;
        /// <summary>
        /// Print header text
        /// </summary>
        private string _report_header;

        /// <summary>
        /// Display labels of the sort items for the current aggregation unit, kept index-aligned
        /// with array_sort_item so that one dictionary key selects both the label and the column
        /// key.
        /// </summary>
        private string[] array_sort_item_value;
        /// <summary>
        /// Column keys sent as the sort item for the current unit; each slot matches the label at
        /// the same index in array_sort_item_value.
        /// </summary>
        private string[] array_sort_item;
        /// <summary>
        /// Excel number format with thousands separators and no decimals, for example 1234567 is
        /// shown as 1,234,567.
        /// </summary>
        private const string amountFmt = "#,##0";
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// Created lazily by ExportExcelCommand; the command parameter is expected to be the grid
        /// that is exported.
        /// </summary>
        private System.Windows.Input.ICommand _reportCommand;
        #endregion

        #region Field
        /// <summary>
        /// The condition object that the selection setters and listeners write to; replacing it
        /// through Condition keeps the listeners attached to the current instance.
        /// </summary>
        private InvoiceSummaryReportCondition _condition = new InvoiceSummaryReportCondition();
        /// <summary>
        /// Rows of the last search; a new list is assigned on every result, so bindings only see
        /// changes when the whole list is replaced.
        /// </summary>
        private List<InvoiceSummaryReportCondition> _dspList = new List<InvoiceSummaryReportCondition>();
        /// <summary>
        /// These flags are set from the aggregation unit of a completed search and drive which
        /// parts of the result view apply; they are not changed when the condition is only edited.
        /// </summary>
        private bool _isProjectSearch;
        private bool _isAggregateSearch;
        private bool _isNotCustomerSearch;
        private bool _isNotAggregateSearch;
        private bool _isEnabledAggregateType;
        #endregion

        #region Property
        /// <summary>
        /// Payload handed to the base clear step by ClearClickAsync; its DialogResult decides
        /// whether the reset runs.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// Replacing the condition re-registers the change listeners on the new object and
        /// re-evaluates whether search can run, but only once SearchCommand has been created;
        /// before that, the listeners are attached when the command is first built.
        /// </summary>
        public InvoiceSummaryReportCondition Condition
        {
            get => _condition;
            set
            {
                if (_condition == value) return;
                _condition = value;
                if (_searchCommand != null)
                {
                    SetListner();
                    _searchCommand.RaiseCanExecuteChanged();
                }
                RaisePropertyChanged(nameof(Condition));
            }
        }

        /// <summary>
        /// Bound result list; set by SetDspList and emptied by a confirmed clear.
        /// </summary>
        public List<InvoiceSummaryReportCondition> DspList
        {
            get => _dspList;
            set
            {
                if (_dspList == value) return;
                _dspList = value;
                RaisePropertyChanged(nameof(DspList));
            }
        }

        /// <summary>
        /// Typed as object for binding; the selection setter casts it back to Dictionary&lt;string,
        /// string&gt;, so it must hold that type before Selected_aggregate_type is assigned a
        /// non-pair value.
        /// </summary>
        public object AggregateTypeList
        {
            get
            {
                return _aggregateTypeList;
            }
            set
            {
                if (_aggregateTypeList != value)
                {
                    _aggregateTypeList = value;
                    RaisePropertyChanged(nameof(AggregateTypeList));
                }
            }
        }

        /// <summary>
        /// Like AggregateTypeList, it must be a Dictionary&lt;string, string&gt; for the non-pair
        /// branch of Selected_sort_item to work.
        /// </summary>
        public object SortItemList
        {
            get
            {
                return _sortItemList;
            }
            set
            {
                if (_sortItemList != value)
                {
                    _sortItemList = value;
                    RaisePropertyChanged(nameof(SortItemList));
                }
            }
        }

        /// <summary>
        /// True only when the last search was by project.
        /// </summary>
        public bool IsProjectSearch
        {
            get => _isProjectSearch;
            set
            {
                if (value == _isProjectSearch) return;
                _isProjectSearch = value;
                RaisePropertyChanged(nameof(IsProjectSearch));
            }
        }

        /// <summary>
        /// True only when the last search was by aggregation category.
        /// </summary>
        public bool IsAggregateSearch
        {
            get => _isAggregateSearch;
            set
            {
                if (value == _isAggregateSearch) return;
                _isAggregateSearch = value;
                RaisePropertyChanged(nameof(IsAggregateSearch));
            }
        }

        /// <summary>
        /// True for the project and aggregation category units, false for the customer unit.
        /// </summary>
        public bool IsNotCustomerSearch
        {
            get => _isNotCustomerSearch;
            set
            {
                if (value == _isNotCustomerSearch) return;
                _isNotCustomerSearch = value;
                RaisePropertyChanged(nameof(IsNotCustomerSearch));
            }
        }

        /// <summary>
        /// True for the customer and project units, false for the aggregation category unit.
        /// </summary>
        public bool IsNotAggregateSearch
        {
            get => _isNotAggregateSearch;
            set
            {
                if (value == _isNotAggregateSearch) return;
                _isNotAggregateSearch = value;
                RaisePropertyChanged(nameof(IsNotAggregateSearch));
            }
        }
        /// <summary>
        /// Three pairs of parallel sort arrays, one pair per aggregation unit; ChangeAggregateType
        /// copies the matching pair into array_sort_item and array_sort_item_value, so each pair
        /// must keep equal length and matching order.
        /// </summary>
        private string[] array_sort_item_value_customer = new string[] { "得意先コード", "合計金額" };
        private string[] array_sort_item_customer = new string[] { "supplier_cd", "sum_total" };
        private string[] array_sort_item_value_projectslip = new string[] { "得意先コード", "売上日", "案件番号", "集計区分コード", "合計金額" };
        private string[] array_sort_item_projectslip = new string[] { "supplier_cd", "sales_date", "project_code", "name_code", "sum_total" };
        private string[] array_sort_item_value_totalization = new string[] { "集計区分コード", "合計金額" };
        private string[] array_sort_item_totalization = new string[] { "name_code", "sum_total"};

        /// <summary>
        /// Enabled only for the project and aggregation category units, as set by
        /// ChangeAggregateType; the customer unit disables it.
        /// </summary>
        public bool IsEnabledAggregateType
        {
            get => _isEnabledAggregateType;
            set
            {
                if (value == _isEnabledAggregateType) return;
                _isEnabledAggregateType = value;
                RaisePropertyChanged(nameof(IsEnabledAggregateType));
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Captures the dispatcher of the creating thread so the search continuations, which run on
        /// pool threads, can marshal UI updates back to it.
        /// </summary>
        public J_1_10ViewModel()
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }
        #endregion

        #region Initialize
        public override void Initialize()
        {
            IsBusy = true;

            // Reads the logged-in user's record from the shared window properties; its system
            // settings supply the four aggregate type names.
            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            AggregateTypeList = new Dictionary<string, string>()
            {
                { "1", loginInfo.m_system_setting.slip_header_aggregate_name1 },
                { "2", loginInfo.m_system_setting.slip_header_aggregate_name2 },
                { "3", loginInfo.m_system_setting.slip_header_aggregate_name3 },
                { "4", loginInfo.m_system_setting.slip_header_aggregate_name4 }
            };

            // The customer unit is the default, so its sort arrays are loaded before the sort
            // dictionary is built from them.
            array_sort_item = array_sort_item_customer;
            array_sort_item_value = array_sort_item_value_customer;

            // Keys are the array indexes as strings, for example "0" for the first label and "1"
            // for the second, so the Selected_sort_item setter can parse a key straight back into
            // an index.
            Dictionary<string, string> list_sort_item_value = new Dictionary<string, string>();
            for (int i = 0; i < array_sort_item_value.Count(); i++)
            {
                list_sort_item_value.Add(i.ToString(), array_sort_item_value[i]);
            }
            SortItemList = list_sort_item_value;

            // Matches the default customer unit, for which the aggregate type choice is disabled.
            IsEnabledAggregateType = false;

            // The condition must exist before the two selections below, because their setters
            // write h_aggregate_type, sort_item and sort_item_value into it.
            Condition = new InvoiceSummaryReportCondition()
            {
                target_ym_from = DateTime.Now,
                target_ym_to = DateTime.Now,
                aggregate_unit = enum_aggregate_unit.Customer,
                ascending = true,
            };

            // An int goes through the setter's lookup branch: 1 becomes key "1", which finds the
            // first aggregate name and sets h_aggregate_type to 1. Likewise, 0 below selects the
            // first sort item.
            Selected_aggregate_type = 1;
            Selected_sort_item = 0;

            IsBusy = false;
        }
        #endregion

        #region closeCommand
        /// <summary>
        /// Built on first access and reused afterwards.
        /// </summary>
        public ViewModelCommand CloseCommand =>
            _closeCommand
            ?? (_closeCommand = new ViewModelCommand(() => CloseClick()));
        #endregion

        #region exportCommand
        /// <summary>
        /// Passes the command parameter, which is expected to be the grid, on to ExportByExcel.
        /// </summary>
        public System.Windows.Input.ICommand ExportExcelCommand =>
            _reportCommand
            ?? (_reportCommand = new RelayCommand<object>(ExportByExcel));
        #endregion

        #region searchCommand
        /// <summary>
        /// The first read of this property builds the command, attaches the condition listeners and
        /// runs an initial search at once, so the screen loads results as soon as the view binds to
        /// it.
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if(_searchCommand == null)
                {
                    // Ignores clicks while a search is busy, logs the operation, and refuses to
                    // search while LostFocusSearchingList has entries, listing them in error
                    // E0054.
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            AddOperationLog("J_1_10", "Search", FormTitle + "検索");
                            if (LostFocusSearchingList.Count() > 0)
                            {
                                List<string> message = new List<string>();
                                message.Add(ShowMessage.GetErrorMessage(MessageError.E0054, string.Join(",", LostFocusSearchingList.ToArray()), ""));
                                ShowMessage.ShowMessages(message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            SearchList();
                        }
                    }, IsCanExecuteSearch);

                    // Hooked here because the listener handlers call _searchCommand, which is only
                    // non-null from this point on.
                    SetListner();

                    SearchList();
                }

                return _searchCommand;
            }
        }

        /// <summary>
        /// Each call makes a new listener for the current _condition. A change to either month
        /// re-checks whether search can run, and a change to the aggregation unit rebuilds the sort
        /// choices.
        /// </summary>
        private void SetListner()
        {
            var listener = new PropertyChangedEventListener(_condition);

            listener.RegisterHandler(() => _condition.target_ym_from, (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _condition.target_ym_to, (s, e) => _searchCommand.RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _condition.aggregate_unit, (s, e) => ChangeAggregateType());
        }

        /// <summary>
        /// Whether the search can be executed
        /// </summary>
        private bool IsCanExecuteSearch()
        {
            // Decides whether search is enabled from the condition's own validity check; it is
            // re-evaluated when the months change or the condition is replaced.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// Compares the current state with the initial one. When nothing differs, the base clear
        /// step is skipped and the reset below depends only on the DialogResult the model already
        /// holds.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // Round-trips the months through their text; if a value does not parse, the variable
            // stays DateTime.MinValue and cannot match the current month.
            DateTime.TryParse(_condition.target_ym_from.ToString(), out var from);
            DateTime.TryParse(_condition.target_ym_to.ToString(), out var to);
            // The initial state means both months in the current month, the customer unit, both
            // customer flags true, aggregate type 1, the first sort label and no rows shown.
            if (from.ToString("yyyyMM") == DateTime.Now.ToString("yyyyMM") &&
                to.ToString("yyyyMM") == DateTime.Now.ToString("yyyyMM") &&
                _condition.aggregate_unit == enum_aggregate_unit.Customer &&
                _condition.regular_customer == true &&
                _condition.customer == true &&
                _condition.h_aggregate_type == 1 &&
                _condition.sort_item_value == array_sort_item_value[0] &&
                _dspList.Count <= 0)
            {
            }
            else
            {
                base.ClearClickAsync(model);
            }

            // The reset only runs when the answer recorded in the model is Yes.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // Assigning a new condition also re-attaches the listeners, since the search
                // command already exists.
                Condition = new InvoiceSummaryReportCondition
                {
                    target_ym_from = DateTime.Now,
                    target_ym_to = DateTime.Now,
                    aggregate_unit = enum_aggregate_unit.Customer,
                    ascending = true
                };

                // The sort arrays are reset before Selected_sort_item is set, because that setter
                // indexes whichever arrays are current.
                array_sort_item = array_sort_item_customer;
                array_sort_item_value = array_sort_item_value_customer;

                Dictionary<string, string> list_sort_item_value = new Dictionary<string, string>();
                for (int i = 0; i < array_sort_item_value.Count(); i++)
                {
                    list_sort_item_value.Add(i.ToString(), array_sort_item_value[i]);
                }
                SortItemList = list_sort_item_value;

                IsEnabledAggregateType = false;

                // These setters write into the new condition, so they must follow its assignment.
                Selected_aggregate_type = 1;
                Selected_sort_item = 0;
                RaisePropertyChanged(nameof(Condition));

                // Clears the shown total along with the result list.
                Totalw = 0;
                DspList = new List<InvoiceSummaryReportCondition>();
            }
        }
        #endregion

        /// <summary>
        /// Accepts either a KeyValuePair chosen from the bound list, or a plain value such as the
        /// int 1, which is resolved by matching its text against the dictionary keys.
        /// </summary>
        public object Selected_aggregate_type
        {
            get
            {
                return _selected_aggregate_type;
            }
            set
            {
                // The comparison is by reference, not by value.
                if (_selected_aggregate_type != value)
                {
                    // Cleared first, so a null value or a key that does not parse leaves the
                    // condition with no aggregate type.
                    _condition.h_aggregate_type = null;
                    if (null != value)
                    {
                        // Direct selection from the list: the pair is stored and its key, such as
                        // "3", is parsed into h_aggregate_type 3.
                        if (value.GetType() == typeof(System.Collections.Generic.KeyValuePair<string, string>))
                        {
                            _selected_aggregate_type = value;
                            if (!string.IsNullOrEmpty(((System.Collections.Generic.KeyValuePair<string, string>)value).Key))
                            {
                                if (int.TryParse(((System.Collections.Generic.KeyValuePair<string, string>)value).Key, out int i_value))
                                {
                                    _condition.h_aggregate_type = i_value;
                                }
                            }
                        }
                        else
                        {
                            // Lookup path: value 2 becomes "2", the matching entry is stored as a
                            // new pair, and its key is parsed into h_aggregate_type 2.
                            _selected_aggregate_type = 0;
                            var item = ((Dictionary<string, string>)AggregateTypeList).Where(x => x.Key.Equals(value.ToString()));

                            if (item != null)
                            {
                                var firstItem = item.FirstOrDefault();
                                _selected_aggregate_type = new System.Collections.Generic.KeyValuePair<string, string>(firstItem.Key, firstItem.Value);
                                _condition.h_aggregate_type = int.Parse(firstItem.Key);
                            }
                        }
                    }

                    RaisePropertyChanged(nameof(Selected_aggregate_type));
                }
            }
        }

        /// <summary>
        /// Works like Selected_aggregate_type, but the parsed key is an index into the current
        /// parallel sort arrays; for the customer unit, key "1" gives the second label and the
        /// column key "sum_total".
        /// </summary>
        public object Selected_sort_item
        {
            get
            {
                return _selected_sort_item;
            }
            set
            {
                if (_selected_sort_item != value)
                {
                    // Both parts of the sort are cleared first, so an unresolved value leaves the
                    // condition with no sort item.
                    _condition.sort_item_value = null;
                    _condition.sort_item = null;
                    if (null != value)
                    {
                        if (value.GetType() == typeof(System.Collections.Generic.KeyValuePair<string, string>))
                        {
                            _selected_sort_item = value;
                            if (!string.IsNullOrEmpty(((System.Collections.Generic.KeyValuePair<string, string>)value).Key))
                            {
                                if (int.TryParse(((System.Collections.Generic.KeyValuePair<string, string>)value).Key, out int i_value))
                                {
                                    // Index out of the dictionary key; the arrays must be the ones
                                    // SortItemList was built from, or the label and column key
                                    // will not line up.
                                    _condition.sort_item_value = array_sort_item_value[i_value];
                                    _condition.sort_item = array_sort_item[i_value];
                                }
                            }
                        }
                        else
                        {
                            // Non-pair values, such as the 0 set by Initialize and
                            // ChangeAggregateType, are matched by text against the dictionary keys
                            // and then turned back into an index.
                            _selected_sort_item = 0;
                            var item = ((Dictionary<string, string>)SortItemList).Where(x => x.Key.Equals(value.ToString()));

                            if (item != null)
                            {
                                var firstItem = item.FirstOrDefault();
                                _selected_sort_item = new System.Collections.Generic.KeyValuePair<string, string>(firstItem.Key, firstItem.Value);

                                if (int.TryParse(firstItem.Key, out int i_value))
                                {
                                    _condition.sort_item_value = array_sort_item_value[i_value];
                                    _condition.sort_item = array_sort_item[i_value];
                                }
                            }
                        }
                    }

                    RaisePropertyChanged(nameof(Selected_sort_item));
                }
            }
        }

        /// <summary>
        /// Runs from the aggregate_unit listener. It swaps in the sort arrays for the new unit,
        /// rebuilds the sort dictionary from them, selects the first sort item, and enables the
        /// aggregate type choice for the non-customer units.
        /// </summary>
        private void ChangeAggregateType()
        {
            // The list is cleared before the arrays are swapped, and a new dictionary built from
            // the new arrays replaces it below.
            SortItemList = null;

            // For an aggregate_unit outside the three cases, the previous arrays stay in place.
            switch(_condition.aggregate_unit)
            {
                case enum_aggregate_unit.Customer:
                    array_sort_item = array_sort_item_customer;
                    array_sort_item_value = array_sort_item_value_customer;
                    break;
                case enum_aggregate_unit.ProjectSlip:
                    array_sort_item = array_sort_item_projectslip;
                    array_sort_item_value = array_sort_item_value_projectslip;
                    break;
                case enum_aggregate_unit.Totalization:
                    array_sort_item = array_sort_item_totalization;
                    array_sort_item_value = array_sort_item_value_totalization;
                    break;
            }

            Dictionary<string, string> list_sort_item_value = new Dictionary<string, string>();
            for (int i = 0; i < array_sort_item_value.Count(); i++)
            {
                list_sort_item_value.Add(i.ToString(), array_sort_item_value[i]);
            }
            SortItemList = list_sort_item_value;

            // Re-selecting index 0 rewrites sort_item and sort_item_value from the new arrays; the
            // project unit, for example, falls back to its first entry, the customer code.
            Selected_sort_item = 0;
            IsEnabledAggregateType = _condition.aggregate_unit != enum_aggregate_unit.Customer;
        }

        /// <summary>
        /// Executes the search
        /// </summary>
        protected override void SearchList()
        {
            // Invalid conditions show their messages and stop here, before any service call.
            if (!Validate_Search())
            {
                return;
            }

            InvoiceSummaryReportService services = new InvoiceSummaryReportService();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // The service call runs on a pool thread; its result is written into the captured
            // local and read by the continuation once the task ends.
            Task Task = Task.Run(async () =>
            {
                IsBusy = true;
                // The second argument here is null, while the follow-up request after a confirmed
                // over-limit result passes 0.
                ApiResultModel all_result = await services.GetInvoiceSummaryReportAllAsync(_condition, null);

                result = all_result;
            });

            // The continuation runs off the UI thread, so the message boxes and list updates below
            // go through CurrentDispatcher.Invoke.
            Task.WhenAll(new Task[] { Task }).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    // A thrown exception in the request shows E0070 and writes a log entry. HTTP
                    // 5xx shows E0033 with the server's message, and 4xx shows E0033 with the
                    // server's message or E0070 when there is none.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1)
                        );
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name}売上レポート検索処理失敗");
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)
                        );
                    }
                    else if (result.StatusCode >= 400)
                    {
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
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)
                        );
                    }
                    else
                    if (!result.ResponseBody.Equals("[]"))
                    {
                        // When the server's total exceeds the configured limit, the user is asked
                        // through Q0018, with the limit passed in as the message argument.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1)
                                );

                            // On No, the rows of the first response are shown and the displayed
                            // total is set to the limit itself instead of the server's total.
                            if (ret == DialogResult.No)
                            {
                                CurrentDispatcher.Invoke(() =>
                                {
                                    SetDspList(result);
                                    Totalw = CommonUtility.GetSearchCountLimit();
                                });
                            }
                            else
                            {
                                // On Yes, the same condition is requested again with 0 as the
                                // second argument, and that response replaces the list.
                                Task Task2 = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    ApiResultModel all_result = await services.GetInvoiceSummaryReportAllAsync(_condition, 0);
                                    result2 = all_result;
                                });

                                // This nested continuation shows its messages and sets IsBusy
                                // without going through CurrentDispatcher; only SetDspList is
                                // marshalled. The outer IsBusy = false below is skipped on this
                                // path, so IsBusy stays set until this request finishes.
                                Task.WhenAll(new Task[] { Task2 }).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                        }
                                        else if (result2.StatusCode >= 500)
                                        {
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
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
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        }
                                        else
                                        {
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                SetDspList(result2);
                                            });
                                        }
                                        IsBusy = false;
                                    }
                                });
                                // Returns early so the outer IsBusy reset does not run on this
                                // path.
                                return;
                            }
                        }
                        else
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                SetDspList(result);
                            });
                        }
                    }
                    else
                    {
                        // An empty "[]" body still goes through SetDspList, which clears the list
                        // and reports that nothing was found.
                        CurrentDispatcher.Invoke(() =>
                        {
                            SetDspList(result);
                        });
                    }

                    // Reached on every path except the re-request, including the error paths.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Returns false after showing the condition's validation messages; a missing condition
        /// throws ArgumentException instead of returning.
        /// </summary>
        private bool Validate_Search()
        {
            List<string> message = new List<string>();
            if (Condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            // RegistValid supplies the error messages; an empty list means the condition is valid.
            message = _condition.RegistValid();

            if (message != null && message.Count() > 0)
            {
                ShowMessage.ShowMessages(message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            if (message.Count() != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the search result to the display list
        /// </summary>
        private void SetDspList(ApiResultModel result)
        {
            // An empty JSON array clears the rows, shows the server's total and reports E0008; the
            // view flags and print header are left as they were.
            if (result.ResponseBody.Equals("[]"))
            {
                DspList = new List<InvoiceSummaryReportCondition>();
                Totalw = result.TotalCount;
                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
            }
            else
            {
                // Deserializes the rows into the same type as the condition, so each row's fields
                // come from the JSON body.
                DspList = JsonConvert.DeserializeObject<List<InvoiceSummaryReportCondition>>(result.ResponseBody);

                // A body that is not "[]" but yields no rows also reports E0008, yet still updates
                // the flags and header below.
                if ((DspList == null) || (DspList.Count() <= 0))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                }

                Totalw = result.TotalCount;
                // The flags follow the unit used by this search. For example, the aggregation
                // category unit gives IsAggregateSearch true, IsNotAggregateSearch false,
                // IsNotCustomerSearch true and IsProjectSearch false.
                IsProjectSearch = Condition.aggregate_unit == enum_aggregate_unit.ProjectSlip;
                IsAggregateSearch = Condition.aggregate_unit == enum_aggregate_unit.Totalization;
                IsNotAggregateSearch = Condition.aggregate_unit != enum_aggregate_unit.Totalization;
                IsNotCustomerSearch = Condition.aggregate_unit != enum_aggregate_unit.Customer;
                // The header is built from the condition at search time and used later by the
                // export, so it describes the searched data even if the inputs change afterwards.
                SetReportHeader();
            }
        }
        #region Report header
        /// <summary>
        /// Builds the print header text
        /// </summary>
        private void SetReportHeader()
        {
            // If a month does not parse, it prints as 0001/01, the year and month of
            // DateTime.MinValue.
            DateTime.TryParse(_condition.target_ym_from.ToString(), out var from);
            DateTime.TryParse(_condition.target_ym_to.ToString(), out var to);
            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // "&R" is the Excel header code for the right section, so all the condition text below
            // prints on the right, after a line break.
            _report_header = "&R" + Environment.NewLine;

            // Months are printed as yyyy/MM, for example a range of 2 to 4 months in one year
            // prints as that year's /02 ～ /04.
            _report_header += "期間:" + from.ToString("yyyy/MM") + " ～ " + to.ToString("yyyy/MM");

            _report_header += " 集計単位:";
            // The unit's display name comes from its EnumDisplayName attribute.
            switch (_condition.aggregate_unit)
            {
                case enum_aggregate_unit.Customer:
                    _report_header += EnumDisplayName.GetName(enum_aggregate_unit.Customer);
                    break;
                case enum_aggregate_unit.ProjectSlip:
                    _report_header += EnumDisplayName.GetName(enum_aggregate_unit.ProjectSlip);
                    break;
                case enum_aggregate_unit.Totalization:
                    _report_header += EnumDisplayName.GetName(enum_aggregate_unit.Totalization);
                    break;
            }

            // The customer-type segment is added only when exactly one of the two flags is true;
            // when both are true or both are false, nothing is printed.
            if (_condition.regular_customer == true && _condition.customer != true)
            {
                _report_header += " 取引先種別:継続取引先";
            }
            if (_condition.regular_customer != true && _condition.customer == true)
            {
                _report_header += " 取引先種別:一見顧客";
            }

            // Types 1 to 4 print the matching name from system settings; a null or any other value
            // adds no aggregate segment.
            switch (_condition.h_aggregate_type)
            {
                case 1:
                    _report_header += " 集計区分:" + loginInfo.m_system_setting.slip_header_aggregate_name1;
                    break;
                case 2:
                    _report_header += " 集計区分:" + loginInfo.m_system_setting.slip_header_aggregate_name2;
                    break;
                case 3:
                    _report_header += " 集計区分:" + loginInfo.m_system_setting.slip_header_aggregate_name3;
                    break;
                case 4:
                    _report_header += " 集計区分:" + loginInfo.m_system_setting.slip_header_aggregate_name4;
                    break;
            };

            // The sort label is followed by the ascending word when ascending is true, and by the
            // descending word otherwise, including when it is null.
            _report_header += " ソート:" + _condition.sort_item_value + ((_condition.ascending == true) ? " 昇順" : " 降順");

        }
        #endregion
        #region Excel export
        /// <summary>
        /// Exports the list to Excel
        /// </summary>
        private void ExportByExcel(object param)
        {
            // Logs the export before checking whether there is anything to export.
            AddOperationLog("J_1_10", "Export", "売上レポートExcel出力");
            // The command parameter is cast to the data grid to export; the grid's data source is
            // replaced below.
            var grid = param as Infragistics.Windows.DataPresenter.XamDataGrid;

            // With no rows, E0008 is shown and no save dialog opens.
            if (DspList.ToList().Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                return;
            }

            try
            {
                // Excel
                var dialog = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "売上レポート");

                // A null dialog skips the export without showing a message.
                if (dialog != null)
                {
                    var exporter = new Infragistics.Windows.DataPresenter.ExcelExporter.DataPresenterExcelExporter();
                    

                    // Binds the grid to a copy of the current rows so the exporter writes exactly
                    // the list on screen.
                    grid.DataSource = DspList.ToList();
                    // Removing the handler before adding it keeps only one ExportStarted
                    // subscription on the exporter.
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    exporter.ExportStarted += Exporter_ExportStarted;
                    // Writes the file first; the workbook is then reopened to rename the first
                    // sheet and format its columns, and saved again.
                    exporter.Export(grid, dialog.FileName, Infragistics.Documents.Excel.WorkbookFormat.Excel2007);
                    
                    string filePath = dialog.FileName;
                    var workbook = Infragistics.Documents.Excel.Workbook.Load(filePath);
                    workbook.Sheets[0].Name = "売上レポート";
                    // Columns 6 to 8 of the first worksheet get the thousands-separator format.
                    workbook.Worksheets[0].Columns[6].CellFormat.FormatString = amountFmt;
                    workbook.Worksheets[0].Columns[7].CellFormat.FormatString = amountFmt;
                    workbook.Worksheets[0].Columns[8].CellFormat.FormatString = amountFmt;
                    workbook.Save(filePath);

                    // After saving, the user is asked through Q0036 whether to open the file; Yes
                    // opens it with its associated program.
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        System.Diagnostics.Process.Start(dialog.FileName);
                    }
                }
            }
            catch (IOException ioe)
            {
                // Only IOException is handled here; the system's message is shown followed by
                // E0079, and other exceptions are not caught in this method.
                List<string> message = new List<string>();
                message.Add(ioe.Message);
                message.Add(ShowMessage.GetErrorMessage(MessageError.E0079));
                PeldeRel.Helpers.ShowMessage.ShowMessages(message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Sets up printing for the worksheet being exported: A4 portrait, scaled to one page wide,
        /// with margins in centimetres, a repeated title row, and the search-time header.
        /// </summary>
        private void Exporter_ExportStarted(object sender, Infragistics.Windows.DataPresenter.ExcelExporter.ExportStartedEventArgs e)
        {
            Infragistics.Documents.Excel.PrintOptions printOptions = e.CurrentWorksheet.PrintOptions;
            printOptions.PaperSize = Infragistics.Documents.Excel.PaperSize.A4;
            printOptions.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;

            // Fit-to-pages scaling with one page horizontally squeezes all columns onto one page
            // width.
            printOptions.ScalingType = Infragistics.Documents.Excel.ScalingType.FitToPages;
            printOptions.MaxPagesHorizontally = 1;
            printOptions.MaxPagesVertically = 0;

            // Excel stores margins in inches, so centimetres are converted; the 2 cm top margin
            // becomes about 0.787 inch.
            printOptions.TopMargin = CmToInch(2);
            printOptions.BottomMargin = CmToInch(1);
            printOptions.LeftMargin = CmToInch(0.5);
            printOptions.RightMargin = CmToInch(0.5);
            printOptions.HeaderMargin = CmToInch(0.8);
            printOptions.FooterMargin = CmToInch(0.5);
            // Repeats the range from row 0 to row 0, the first row, at the top of every printed
            // page.
            printOptions.RowsToRepeatAtTop = new Infragistics.Documents.Excel.RepeatTitleRange(0, 0);
            // "&L&A" puts the sheet name in the left section; the stored header then adds the
            // right-hand condition text.
            printOptions.Header = "&L&A";
            printOptions.Header += _report_header;
            // The footer prints page number over page count on the right, for example 3/10
            // followed by the page word.
            printOptions.Footer = "&R&P/&N ページ";
        }

        /// <summary>
        /// Divides by 2.54 cm per inch; 0.5 cm gives about 0.197 inch.
        /// </summary>
        private double CmToInch(double dCm)
        {
            return dCm / 2.54;
        }
        #endregion
    }
}

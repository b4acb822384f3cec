/*
 * Drives a search screen for payment summaries. It gathers search conditions, calls
 * PaymentSummaryServices on a background task, and filters and shows the rows that come back. From
 * checked or selected rows it opens detail tabs (G_6_2, M_1), list screens (OUT_L_3, OUT_L_4) or
 * report previews (Z_6_1, then Z_6_2). Initialize loads the closing-date groups before restoring a
 * saved condition and searching. The closing month and closing day properties both write
 * Condition.payment_closing_date2 and the private _selectedClosingDay, so each must keep the other
 * in step. Search conditions round-trip through the string columns value1 to value13 of
 * t_search_conditions, and dialogs raised from background tasks go through CurrentDispatcher.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors.Events;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xaml;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Overrides the ViewModelBase members SearchList, Initialize, ClearClickAsync,
    /// SearchConditionSaveData, SetSearchConditions, CheckOn, CheckOff and OpenNewParamTab,
    /// plugging this screen's condition type and service into them.
    /// </summary>
    public class G_6_1ViewModel : ViewModelBase
    {
        private const string myWindowName = "G_6_1";
        /// <summary>
        /// Name of the detail screen opened from a row. OpenNewParamTab resolves both its view
        /// model and its window type from this string by reflection and casts the window to
        /// G_6_2Window, so the string and the cast must agree.
        /// </summary>
        private const string nextWindowName = "G_6_2";

        public override string WindowName
        {
            get { return myWindowName; }
        }

        /// <summary>
        /// Identifies the saved-condition category for this screen; SearchConditionSaveData stores
        /// it as search_type.
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType
        {
            get { return OtherMasterEnums.SearchType.PaymentSummaries; }
        }

        #region コマンド定義
        private ViewModelCommand _loadedCommand;
        /// <summary>画面が開かれたら行う処理</summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (this._loadedCommand == null)
                    this._loadedCommand = new ViewModelCommand(() =>
                    {
                        // Nothing happens while a background load is running.
                        if (IsBusy) {
                            return;
                        }
                        // The page-data key joins this screen's name and the next screen's name
                        // with a pipe, giving "G_6_1|G_6_2". A non-null entry of any other type
                        // makes the cast throw.
                        var key = $"{WindowName}|{nextWindowName}";
                        _ = (Models.Common.CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];
                    });
                return this._loadedCommand;
            }
        }

        private ViewModelCommand _searchCommand;
        public ViewModelCommand SearchCommand
        {
            get
            {
                return this._searchCommand ?? (this._searchCommand = new ViewModelCommand(() =>
                {
                    // 操作ログをはく
                    this.AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                    // The click has already been logged above, even when IsBusy now makes it
                    // return without searching.
                    if (IsBusy) {
                        return;
                    }
                    // 放置チェック
                    if (LostFocusSearchingList.Count() != 0)
                    {
                        // LostFocusSearchingList holds the item names of input texts that were
                        // left pending. While it is non-empty, the search is refused; the names,
                        // joined with commas, fill the first argument of E0054, and the second
                        // argument is empty.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new String[] {
                            String.Join(",", LostFocusSearchingList.ToArray()) //　放置されたテキストから項目名をjoin
                            , ""}));
                        ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error
                            , System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        return;
                    }
                    // 検索を行う
                    SearchPaymentSummariesList(CommonUtility.GetSearchCountLimit());
                }));
            }
        }

        // 再検索
        protected override void SearchList()
        {
            // Re-search entry point. It runs the same limited search as the search button, but
            // without the log entry and without the pending-field check.
            SearchPaymentSummariesList(CommonUtility.GetSearchCountLimit());
        }

        private ViewModelCommand _closeCommand;
        /// <summary>画面が閉じられたら行う処理</summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return this._closeCommand ?? (this._closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick(myWindowName);
                }));
            }
        }

        /// <summary>基本情報画面起動用コマンド</summary>
        private ViewModelCommand _openBaseCommand;
        public ViewModelCommand OpenBaseCommand
        {
            get
            {
                return this._openBaseCommand ?? (this._openBaseCommand = new ViewModelCommand(() =>
                {
                    // Takes the first checked row as SelectedData. The command's CanExecute allows
                    // running only when exactly one row is checked, so this is that row.
                    SelectedData = DspList.Where(x => x.IsChecked).FirstOrDefault();
                    OpenNewParamTab(SystemSettingEnum.ReturnType.Change);
                }, IsCanExecuteOpenCheck));
            }
        }

        protected override bool IsCanExecuteOpenTabCheck()
        {
            // With procFlag 1, this enables the base tab command whenever the result list has at
            // least one row, however many rows are checked.
            return IsSearchCheck(1);
        }

        private bool IsCanExecuteOpenCheck()
        {
            // A null DspList makes the null-conditional chain yield null, which is not 1, so the
            // button is disabled. Two or more checked rows also disable it.
            if (DspList?.Where(x => x.IsChecked)?.Count() == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// チェック必要有無
        /// 0:チェック不要
        /// 1:一覧チェック
        /// </summary>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // Returns false for a null or empty list; otherwise the result is simply whether
            // procFlag is 1.
            bool ret = false;
            if (DspList == null || DspList.Count == 0) {
                return ret;
            }

            int check = DspList.Where(x => x.IsChecked).Count();
            if (procFlag == 1)
            {
                ret = true;
            }

            return ret;
        }

        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // Replaces the shared openParam, so a window name left there by OpenElectronic ("M_1")
            // does not carry over.
            openParam = new OpenWindowParameter()
            {
                windowName = nextWindowName,
            };

            // 新規で開くWindow名が未設定なら、開かずに戻ります。
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            // When this helper reports the target tab as being edited, nothing is opened.
            if (TabCloseHelper.checkEditingTab(openParam.windowName))
            {
                return;
            }

            // Both types are resolved by naming convention within this assembly. Type.GetType
            // returns null for a name that does not exist, and Activator.CreateInstance then
            // throws.
            Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type windowType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // The G_6_2 view model is built with the selected row's id as its only constructor
            // argument; Activator picks the constructor that matches these arguments.
            var paramObj = new object[] {
                        SelectedData.id
                };
            //BIND変数に渡し、データバインドを実現する。

            var window = (G_6_2Window)Activator.CreateInstance(windowType);
            object model = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null, paramObj, null);

            // The window binds to the reflected view model before it is hosted in a tab.
            window.DataContext = model;

            OpenTabWithParam(openParam.windowName, window, false);
        }

        private bool _isEnableSearch = true;
        public bool IsEnableSearch
        {
            get { return _isEnableSearch; }
            set
            {
                // Change notification is raised only when the value actually differs; the same
                // holds for IsEnableOutput below.
                if (_isEnableSearch == value) {
                    return;
                }
                _isEnableSearch = value;
                RaisePropertyChanged();
            }
        }

        private bool _isEnableOutput = true;
        public bool IsEnableOutput
        {
            get { return _isEnableOutput; }
            set
            {
                if (_isEnableOutput == value) {
                    return;
                }
                _isEnableOutput = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text parts for the clear confirmation, passed as an EventDeliveryModel. ClearClickAsync
        /// reads the user's answer from its DialogResult.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// クリア押下時の挙動
        /// </summary>
        /// <param name="model">押下ボタンの情報</param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The base handling runs only when a condition exists. The reset below depends only on
            // the model's DialogResult being Yes.
            if (Condition != null)
            {
                base.ClearClickAsync(model);
            }
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // Replaces the condition object instead of clearing its fields, so bindings to
                // Condition's members see a new instance.
                Condition = new t_payment_summariesCondition();
                // Clearing the day also clears _selectedClosingDay, so the next month pick falls
                // back to the first supplier closing day.
                PaymentClosingDay = null;
                RaisePropertyChanged("ClearClickAsync");
                RaisePropertyChanged(nameof(PaymentClosingMonth));
                RaisePropertyChanged(nameof(PaymentClosingDay));
                // Resets the saved-condition selector to its first entry. This relies on
                // _searchConditions holding at least one item; otherwise indexing throws.
                SelectedSearchConditions = _searchConditions[0];
                ConditionName = _searchConditions[0].search_name;
                Totalw = 0;
                // With an empty list and a zero total, both row-dependent commands then
                // re-evaluate. Both are disabled because no row is checked.
                DspList = new List<t_payment_summaries_list>();
                _openBaseCommand?.RaiseCanExecuteChanged();
                _outputCommand?.RaiseCanExecuteChanged();
                // Hooks the new condition's PropertyChanged so OutputButtonVisibility follows
                // closing_kubun_Individual, and raises it once now.
                ClosingKubunPropertyChanged();
            }
        }

        /// <summary>
        /// Loaded asynchronously in Initialize and null until that task sets it.
        /// </summary>
        public SupplierServices.ClosingDateGroup ClosingDateGroup;

        /// <summary>
        /// 締日区分ごとの締日マスタに対応しているすべての締日を記憶する。
        /// </summary>
        public Dictionary<ClosingEnum.ClosingDate, string> ClosingDays
        {
            get
            {
                if (ClosingDateGroup == null) return new Dictionary<ClosingEnum.ClosingDate, string>(); // 締日コントロールに例外が起きないように空のデータで初期化する。
                // The day selector lists the customer closing days, while PaymentClosingMonth
                // falls back to the supplier list when no day is remembered.
                return ClosingDateGroup.CustomerDays;
            }
        }

        private ClosingEnum.ClosingDate? _selectedClosingDay; // GUIコントロールの値を保持するのみ。検索条件(value1)はPaymentClosingMonthのセット時に生成して保持する

        /// <summary>
        /// 締月をセットしたときにのみ締日のコントロールに値をセットし、締月に対応する締日をコントロールに持たせられるようにする。
        /// </summary>
        public DateTime? PaymentClosingMonth
        {
            // The month is not stored separately. The getter returns the full closing date, and
            // the month picker uses its year and month.
            get { return Condition.payment_closing_date2; }
            set
            {
                // Clearing the month clears the whole date and the remembered day together.
                if (value == null)
                {
                    Condition.payment_closing_date2 = null;
                    _selectedClosingDay = null;
                }
                else
                {
                    // When no day has been picked yet, the first supplier closing day is used, and
                    // NotSet falls back to OneDay. The month and the day together form
                    // payment_closing_date2.
                    var closingDay = _selectedClosingDay ?? ClosingDateGroup.Suppliers.FirstOrDefault();
                    // Only Anytime is mapped to OneDay here; any other value, including the
                    // fallback from the supplier list, is used as it is.
                    closingDay = closingDay == ClosingEnum.ClosingDate.Anytime ? ClosingEnum.ClosingDate.OneDay : closingDay;
                    // For example, picking a month while _selectedClosingDay is unset takes the
                    // first supplier closing day. ToDatetimeFromYM builds a date from that day and
                    // the picked year and month, and the day is then remembered so the day
                    // selector shows it.
                    Condition.payment_closing_date2 = closingDay.ToDatetimeFromYM(value.Value.Year, value.Value.Month);
                    _selectedClosingDay = closingDay;
                }
                // Both properties are raised because they read the same date and day fields. The
                // search command is re-evaluated after every change.
                RaisePropertyChanged(nameof(PaymentClosingMonth));
                RaisePropertyChanged(nameof(PaymentClosingDay));
                _searchCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 全角算用数字２ケタのKeyValuePairに対して、数値の締日とコントロール(DataModeling)に表示する時の締日のKeyValuePair。
        /// </summary>
        public KeyValuePair<ClosingEnum.ClosingDate, string>? PaymentClosingDay
        {
            get
            {
                // Looks up the display pair in ClosingDays by key. If the remembered day is not
                // among the customer days, FirstOrDefault yields a default pair rather than null.
                if (_selectedClosingDay != null)
                {
                    return ClosingDays.FirstOrDefault(x => x.Key.Equals(_selectedClosingDay.Value));
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    Condition.payment_closing_date2 = null;
                    _selectedClosingDay = null;
                }
                else
                {
                    // Choosing a day before a month seeds the date with today's date, computed as
                    // UTC plus nine hours, so the day applies to the current month.
                    if (Condition.payment_closing_date2 == null)
                    {
                        var now = DateTime.UtcNow.AddHours(9);
                        Condition.payment_closing_date2 = new DateTime(now.Year, now.Month, now.Day);
                    }
                    // Inside this branch value is non-null, so closingDay and _selectedClosingDay
                    // both take the chosen key.
                    var closingDay = ((value != null) ? (ClosingEnum.ClosingDate?)(value.GetValueOrDefault().Key) : ClosingEnum.ClosingDate.OneDay);
                    // Keeps the current year and month and replaces only the day part, using
                    // ToDatetimeFromYM.
                    Condition.payment_closing_date2 = closingDay?.ToDatetimeFromYM(Condition.payment_closing_date2.Value.Year, Condition.payment_closing_date2.Value.Month);
                    _selectedClosingDay = ((value != null) ? (ClosingEnum.ClosingDate?)(value.GetValueOrDefault().Key) : null);
                }
                RaisePropertyChanged(nameof(PaymentClosingDay));
                RaisePropertyChanged(nameof(PaymentClosingMonth));
                _searchCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        /// <summary>
        /// Backing list for DspList; CheckOn and CheckOff work on this field directly.
        /// </summary>
        private List<t_payment_summaries_list> _dspList = new List<t_payment_summaries_list>();

        /// <summary>
        /// Holds the grid's last non-null DataRecord; see SelectedRow.
        /// </summary>
        public object _selectedRow;
        /// <summary>
        /// Starts as an empty instance rather than null. OpenNewParamTab and OpenElectronic read id
        /// and payment_no from it.
        /// </summary>
        private t_payment_summaries _selectedData = new t_payment_summaries();
        /// <summary>
        /// The live condition bound to the search fields. SetListener and
        /// ClosingKubunPropertyChanged attach handlers to whichever instance is here when they run.
        /// </summary>
        private t_payment_summariesCondition _condition = new t_payment_summariesCondition();

        public G_6_1ViewModel()
        {
            // Captured so background tasks can marshal message boxes back to the thread that
            // created the view model. This constructor does not run Initialize.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }

        public G_6_1ViewModel(t_payment_summariesCondition condition)
        {
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // The condition is set before Initialize so that SetListener hooks the passed
            // instance. ClosingKubunPropertyChanged then runs for the same instance.
            this.Condition = condition;
            this.Initialize();
            ClosingKubunPropertyChanged();
        }

        public override void Initialize()
        {
            // Resets the saved-condition selection and list before loading.
            _selectedSearchConditions = new t_search_conditions();
            _searchConditions = new List<t_search_conditions>();

            SetListener();
            // Preset to open G_6_2 with no id.
            openParam = new OpenWindowParameter()
            {
                id = null,
                windowName = nextWindowName
            };

            // IsBusy is set before the task starts, so commands ignore clicks while loading.
            IsBusy = true;
            var task = Task.Run(async () =>
            {
                var service = new SupplierServices();
                // The closing-date group is loaded first. ClosingDays stays empty until it is set,
                // and both SetSearchConditions and the day selector read it.
                ClosingDateGroup = await service.GetClosingDateGroup(CurrentDispatcher);
                RaisePropertyChanged(nameof(ClosingDateGroup));
                RaisePropertyChanged(nameof(ClosingDays));
                RaisePropertyChanged("IsEnabledCustomerClosingDate");
                SearchCondition();
                // The initial search uses the configured row limit, the same as the search button.
                SearchPaymentSummariesList(CommonUtility.GetSearchCountLimit());
            });

            // 画面が切り替わったことを検知させるためにこのタイミングで処理を実行
            Task.WhenAll(task).ContinueWith(taskResult =>
            {
                // ContinueWith without options runs whether the task completed, faulted or was
                // cancelled, so IsBusy is cleared in every case.
                IsBusy = false;
            });
        }

        private void SetListener()
        {
            var listenner_LastPaymentAmount_from = new PropertyChangedEventListener(_condition);
            // Re-evaluates the search command whenever the closing date on this condition instance
            // changes.
            listenner_LastPaymentAmount_from.RegisterHandler(() => _condition.payment_closing_date2, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
        }

        protected override t_search_conditions SearchConditionSaveData()
        {
            // Serializes the current condition into the string columns of a saved search. Dates
            // are written as yyyy/MM/dd, integers and flags through ToString, and the closing day
            // as its enum's integer value; null members give null columns.
            var _t_search_conditions = new t_search_conditions()
            {
                search_type = (int)SearchType,
                search_name = this.ConditionName,

                value1 = _condition.payment_no,
                value2 = _condition.payment_closing_date_from?.ToString("yyyy/MM/dd"),
                value3 = _condition.payment_closing_date_to?.ToString("yyyy/MM/dd"),
                value4 = _condition.closing_kubun_Individual?.ToString(),
                value5 = _condition.closing_kubun_Bulk?.ToString(),
                value6 = _condition.is_supplier_type_Continuation?.ToString(),
                value7 = _condition.is_supplier_type_Glimpse?.ToString(),
                value8 = _condition.m_supplier_id?.ToString(),
                value9 = _condition.supplier_cd,
                value10 = _condition.supplier_name,
                value11 = this.PaymentClosingMonth?.ToString("yyyy/MM/dd"),
                value12 = ((int?)PaymentClosingDay?.Key)?.ToString(),
                value13 = _condition.not_print.ToString(),
            };
            return _t_search_conditions;
        }

        /// <summary>
        /// 渡された検索データから、検索条件を再セット
        /// </summary>
        /// <param name="value"></param>
        override protected void SetSearchConditions(t_search_conditions value)
        {
            // Only a saved entry with a name is applied. A null entry, or one without search_name,
            // leaves the current condition untouched.
            if ((value != null) && (!String.IsNullOrEmpty(value.search_name)))
            {
                // Each field is first cleared and then set only if its column is present, so
                // nothing from the previous condition survives. Missing text fields become empty
                // strings, and int.Parse and DateTime.Parse throw on malformed text.
                _condition.payment_no = value.value1 ?? string.Empty;
                _condition.payment_closing_date_from = null;
                if (value.value2 != null)
                {
                    _condition.payment_closing_date_from = DateTime.Parse(value.value2);
                }
                _condition.payment_closing_date_to = null;
                if (value.value3 != null)
                {
                    _condition.payment_closing_date_to = DateTime.Parse(value.value3);
                }
                _condition.closing_kubun_Individual = null;
                if (value.value4 != null)
                {
                    _condition.closing_kubun_Individual = int.Parse(value.value4);
                }
                // Unlike the other numeric fields, the bulk closing kubun defaults to Bulk instead
                // of null when its column is missing.
                _condition.closing_kubun_Bulk = (int)ClosingEnum.ClosingType.Bulk;
                if (value.value5 != null)
                {
                    _condition.closing_kubun_Bulk = int.Parse(value.value5);
                }
                _condition.is_supplier_type_Continuation = null;
                if (value.value6 != null)
                {
                    _condition.is_supplier_type_Continuation = int.Parse(value.value6);
                }
                _condition.is_supplier_type_Glimpse = null;
                if (value.value7 != null)
                {
                    _condition.is_supplier_type_Glimpse = int.Parse(value.value7);
                }
                // If the supplier id was not saved, it is cleared like the other fields.
                _condition.m_supplier_id = null;
                if (value.value8 != null)
                {
                    _condition.m_supplier_id = int.Parse(value.value8);
                }
                _condition.supplier_cd = value.value9 ?? string.Empty;
                _condition.supplier_name = value.value10 ?? string.Empty;
                // Clearing the month first also resets _selectedClosingDay, so a day left over
                // from the earlier condition is not reused.
                PaymentClosingMonth = null;
                _condition.payment_closing_date2 = null;
                if (value.value11 != null)
                {
                    // The full saved date is restored directly into the condition, bypassing the
                    // month setter.
                    _condition.payment_closing_date2 = DateTime.Parse(value.value11);

                }
                if (!string.IsNullOrEmpty(value.value12))
                {
                    // The day is matched by comparing each key's integer value, as text, with
                    // value12; for example, a saved "5" matches the key whose int value is 5.
                    // Assigning the match through PaymentClosingDay rebuilds the date from the
                    // restored year and month.
                    var closingDay = ClosingDays.FirstOrDefault(x => ((int)x.Key).ToString() == value.value12);
                    // A day absent from ClosingDays yields the default pair, which is skipped.
                    // That leaves the restored date in place with no remembered day.
                    if (!closingDay.Equals(default(KeyValuePair<ClosingEnum.ClosingDate, string>)))
                    {  PaymentClosingDay = closingDay; }
                }
                var notPrint = false;
                // A missing or non-boolean value leaves notPrint false.
                bool.TryParse(value.value13, out notPrint);
                _condition.not_print = notPrint;  
            }
        }
        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenElectronicCommand;
        /// <summary>該当支払の支払Noを渡して予算管理画面を開く。</summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> OpenElectronicCommand
        {
            get
            {
                if (_OpenElectronicCommand == null)
                {
                    // Created once, on first access; its handler receives the return type from the
                    // view.
                    _OpenElectronicCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenElectronic);
                }
                return _OpenElectronicCommand;
            }
        }

        public void OpenElectronic(SystemSettingEnum.ReturnType returnType)
        {
            // Ignored while busy.
            if (this.IsBusy)
            {
                return;
            }

            try
            {
                //開くWindow名
                openParam.windowName = "M_1";
                // 新規で開くWindow名が未設定なら、開かずに戻ります。
                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }
                // Resolved by the same naming convention as OpenNewParamTab. The window is cast to
                // M_1Window, so the name set above must stay M_1.
                Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                Type windowType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
              
                // M_1 is opened in payment mode for the selected row's payment number.
                // SelectedData is whatever SelectedRow or OpenBaseCommand set last, or the initial
                // empty instance.
                var paramObj = new object[] {
                        M_1ViewModel.BudgetControl.Payment,
                        SelectedData.payment_no,
                };
                
                var window = (M_1Window)Activator.CreateInstance(windowType);
                object model = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null, paramObj, null);

                window.DataContext = model;

                // Unlike the G_6_2 tab, this tab is opened with the flag set to true.
                OpenTabWithParam(openParam.windowName, window, true);
            }
            catch (Exception e)
            {
                // Any failure while resolving, constructing or opening is only logged; the user
                // sees no message.
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }     
        /// <summary>
        /// 検索処理
        /// </summary>
        private void SearchPaymentSummariesList(int limit)
        {
            // The outer catch covers only creating the service and starting the task. Failures
            // during the request are handled by the inner catch inside the task.
            try 
            {
                var service = new PaymentSummaryServices();
                // 非同期で処理する
                var task = Task.Run(async () =>
                {
                    IsBusy = true;
                    try
                    {
                        // A limit of 0 asks for all rows; any positive limit enables the threshold
                        // prompt below.
                        ApiResultModel result = await service.GetPaymentSummariesAsync(_condition, limit);
                        this._outputCommand?.RaiseCanExecuteChanged();
                        // For status 500 and above, E0033 is shown together with the server's
                        // message as given.
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,new String[]{
                                    "検索"
                                }));
                            errMsgList.Add(result.ErrorMessage);
                            // Message boxes run on CurrentDispatcher because this code runs on a
                            // thread-pool thread.
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error
                                    , System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            });
                            
                        }
                        else if (result.StatusCode >= 400)
                        {
                            // For 400 to 499, an empty server message is replaced by E0070, so the
                            // dialog always has a second line.
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new String[]{
                                    "検索"
                                }));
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
                                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error
                                    , System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            });

                        }
                        else if (!"[]".Equals(result.ResponseBody))
                        {
                            // 検索件数閾値処理の判定
                            if (limit > 0 && result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                // The prompt appears only when limit is positive and TotalCount
                                // exceeds the configured limit. For example, with a limit of 500
                                // and 800 matches, the user chooses between keeping the first rows
                                // and running a full search.
                                System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
                                CurrentDispatcher.Invoke(() =>
                                {
                                    // 該当件数{0}を超えました。<br/>全件検索しますか？
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new String[]{
                                        CommonUtility.GetSearchCountLimit().ToString()
                                    });
                                });
                                // IsBusy is cleared here because both branches leave through
                                // return and skip the reset at the end of the task. On Yes, the
                                // search reruns with limit 0, which skips this prompt, and the new
                                // task sets and clears IsBusy itself.
                                IsBusy = false;
                                // No
                                if (ret == System.Windows.Forms.DialogResult.No)
                                {
                                    // On No, the rows already returned are shown and the count is
                                    // capped at the limit.
                                    result.TotalCount = CommonUtility.GetSearchCountLimit();
                                    SetResult(result);
                                    return;
                                }
                                // Yes
                                else
                                {
                                    // 検索件数の指定なしで再検索
                                    SearchPaymentSummariesList(0);
                                    return;
                                }
                            }
                            else
                            {
                                SetResult(result);
                            }
                        }
                        else
                        {
                            // A body of exactly "[]" means no rows: the grid is emptied and E0008
                            // is shown.
                            this.Totalw = 0;
                            DspList = new List<t_payment_summaries_list>();
                            CurrentDispatcher.Invoke(() =>
                            {
                                // 検索結果[0]件
                                ShowMessage.ShowErrorMessages(MessageError.E0008,null);
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions from the service call or from SetResult end here. The user
                        // sees E0070 and the message is logged.
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 読込み中に異常が発生しました
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                        });

                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message);
                    }
                    // Reached after every outcome except the threshold branches above, which have
                    // already cleared IsBusy and returned.
                    IsBusy = false;
                });
            }
            catch (Exception e)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070,null);
                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message);
            }
        }

        /// <summary>
        /// 検索前のバリデーションを行います
        /// </summary>
        /// <returns></returns>
        private bool Validate_Search()
        {
            List<string> errMsgList = new List<string>();

            if (this.Condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            if (!string.IsNullOrEmpty(Condition.payment_no) && !ValidationString.IsAlphaNumChar(Condition.payment_no))
            {
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038,new string[] { "支払No", "半角英数字" }));
            }

            if (errMsgList != null && errMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error
                    , System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
            if (errMsgList.Count() != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 検索後に実行して検索結果を返します。
        /// </summary>
        /// <returns></returns>
        private void SetResult(ApiResultModel result)
        {
            // Deserializes the response into rows, then drops every row whose six amount fields
            // are all zero; Totalw counts only the rows kept. For example, 10 returned rows with 3
            // all-zero rows leave 7 rows and a Totalw of 7.
            DspList = JsonConvert.DeserializeObject<List<t_payment_summaries_list>>(result.ResponseBody);
            _outputCommand?.RaiseCanExecuteChanged();
            DspList = DspList.Where(x => ! (x.last_payment_amount == 0 && x.current_withdrawal_amount == 0 
                && x.brought_forward_amount == 0 && x.current_stocking_amount == 0
                && x.purchase_sum == 0 && x.current_payment_amount == 0 )).ToList();
            
            _openBaseCommand?.RaiseCanExecuteChanged();
            if (DspList != null && DspList.Count() > 0)
            {
                foreach (t_payment_summaries_list model in DspList)
                {
                    // Each row gets its own listener whose handlers react to IsChecked, keeping
                    // the generic tab command, the open command and the output command in step
                    // with the checks.
                    var p = new PropertyChangedEventListener(model); // このオブジェクトがアクティブな間だけ動作する。
                    p.RegisterHandler(() => model.IsChecked, (s, e) => {
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged(); // 5汎用ボタン
                    });
                    p.RegisterHandler(() => model.IsChecked, (s, e) => {
                        /* 明細表示コマンドの実行可否の制御 */
                        _openBaseCommand?.RaiseCanExecuteChanged();
                    });
                    // The output command is refreshed only when the condition is not set to
                    // Individual closing.
                    p.RegisterHandler(() => model.IsChecked, (s, e) => {
                        /* 行が選択されるたびに一括か個別で表示か制御をする。 */
                        if (_condition.closing_kubun_Individual != (int)ClosingEnum.ClosingType.Individual)
                        {
                            _outputCommand?.RaiseCanExecuteChanged();
                        }
                    });
                    // Every loaded row is marked with readonly_flag 0.
                    model.readonly_flag = 0;
                }
            }
            Totalw = DspList.Count();
        }

        /// <summary>
        /// Report choices offered in the output dialog. The display names appear in the list, and
        /// DispFormSelectDialog parses the integer values back.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PrintForm
        {
            [EnumDisplayName("支払通知書")]
            TotalPaymentStandard = 1,
            [EnumDisplayName("支払通知書（詳細）")]
            TotalPaymentDetail = 2,
        }

        private ViewModelCommand _outputCommand;
        public ViewModelCommand OutputCommand
        {
            get
            {
                Func<bool> canExecute = IsCanExecuteOutput;
                // 初期化時ではなく起動時に条件判定して実行する
                return this._outputCommand ?? (this._outputCommand = new ViewModelCommand(() =>
                {
                    // Logged before the busy check, like the search button.
                    AddOperationLog(myWindowName, "Output", FormTitle + "出力");
                    if (IsBusy) {
                        return;
                    }
                    // The handler repeats the empty and none-checked checks of IsCanExecuteOutput,
                    // showing E0003 instead of doing nothing silently.
                    if (DspList == null || DspList.Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" });
                        return;
                    }
                    List<int?> exeIdList = DspList.Where(x => x.IsChecked).Select(x => x.id).ToList<int?>();
                    if (exeIdList.Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" });
                        return;
                    }
                    // ポップアップ表示
                    DispFormSelectDialog(exeIdList);
                }, canExecute ));
            }
        }
        /// <summary>
        /// 出力実行可能判断
        /// </summary>
        /// <returns>true:実行可能、flase:実行不可</returns>
        private bool IsCanExecuteOutput()
        {
            // Output needs at least one checked row and is disabled when the first row's
            // closing_kubun is TotalAll; only the first row is inspected.
            if (DspList == null || DspList.Count == 0)
            {
                return false;
            }
            if (DspList.Where(x => x.IsChecked).Count() == 0)
            {
                return false;
            }

            var exeFlag = DspList[0].closing_kubun;
            if (exeFlag == (int)ClosingEnum.ClosingType.TotalAll)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 総合振込書選択ダイアログ表示
        /// </summary>
        /// <param name="exeIdList"></param>
        private void DispFormSelectDialog(List<int?> exeIdList)
        {

            // The dialog view model is disposed after use; it opens with the standard form
            // preselected.
            using (var dialogViewModel = new Z_9_2ViewModel()
            {
                FormTabList = EnumHelper.ToCollection<PrintForm>(false),
                SelectedForm = new KeyValuePair<string, string>(((int)PrintForm.TotalPaymentStandard).ToString(), EnumDisplayName.GetName(PrintForm.TotalPaymentStandard))
            })
            {
                // ReturnModel is read right after Raise, so the view must show the dialog and
                // close it before Raise returns.
                Messenger.Raise(new TransitionMessage(dialogViewModel, "SelectCommand"));
                if (dialogViewModel.ReturnModel.ReturnCode == (int)EventDeliveryModel.ReturnCodeKind.OK)
                {
                    if (dialogViewModel.SelectedForm == null)
                    {
                        return;
                    }
                    // The selected key is the enum's integer as text. For example, "2" is parsed
                    // by Enum.Parse into TotalPaymentDetail and then mapped to the detail report
                    // type; any other value returns without output.
                    var nm = (PrintForm)Enum.Parse(typeof(PrintForm), ((KeyValuePair<string, string>)dialogViewModel.SelectedForm).Key);
                    ReportTypes reportType;
                    switch (nm)
                    {
                        case PrintForm.TotalPaymentStandard:
                            reportType = ReportTypes.L_1TotalPaymentFormStandardReport;
                            break;
                        case PrintForm.TotalPaymentDetail:
                            reportType = ReportTypes.L_2TotalPaymentFormDetailReport;
                            break;
                        default:
                            return;
                    }

                    // The ids are taken again from the checked rows; s.id.Value throws if a
                    // checked row has no id.
                    List<int> idList = DspList.Where(w => w.IsChecked).Select(s => s.id.Value).ToList();
                    // Only the detail form checks for hidden detail rows, and the warning does not
                    // stop the output.
                    if (nm == PrintForm.TotalPaymentDetail && !isDetailDisplayCheck(idList))
                    {
                        ShowMessage.ShowWarnMessages(MessageError.E9999, new String[] { "非表示設定の行が存在するため\r\n明細の合計と合計金額に差異が発生します。\r\n明細右端の『表示』を確認してください。"
                        });
                    }

                    // The preview dialog is shown through the messenger. The Z_6_2 tab is opened
                    // with it only when it reports that the report can load.
                    var previewModel = new Z_6_1ViewModel(reportType, idList, this, null);
                    Messenger.Raise(new TransitionMessage(
                        previewModel,
                        "PreviewCommand"));
                    if (previewModel.ReturnModel.ReturnCode == (int)EventDeliveryModel.ReturnCodeKind.ReportCanLoad)
                    {
                        OpenTabWithParam("Z_6_2", new Z_6_2Window { DataContext = new Z_6_2ViewModel(previewModel) }, false);
                    }
                }
            }
        }

        public override void CheckOn()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // ToList forces the lazy Select to run, which performs the assignment, so every
                // row's IsChecked is set.
                _dspList.Select(x => x.IsChecked = true).ToList();
            }
        }
        public override void CheckOff()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                _dspList.Select(x => x.IsChecked = false).ToList();
            }
        }

        /// <summary>
        /// 詳細明細の非表示行の存在チェック
        /// </summary>
        /// <param name="idList">帳票出力リスト</param>
        /// <returns></returns>
        private bool isDetailDisplayCheck(List<int> idList)
        {
            // Calls the service on a thread-pool task and blocks for at most 20000 milliseconds
            // (20 seconds). It returns false when the finished call's status is anything other
            // than 200.
            try
            {
                PaymentSummaryServices service = new PaymentSummaryServices();
                ApiResultModel result = new ApiResultModel();

                // 反映データ作成を行う
                var task = Task.Run(async () =>
                {
                    result = await service.GetDetailDisplayCheck(idList);
                });

                // 途中で落ちた場合に固まってしまうためタイムアウトを指定する
                Task.WaitAll(new[] { task }, 20000);

                if (result.StatusCode == (int)LogEnum.StatusCode.S200_OK)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                // A faulted task makes WaitAll throw an AggregateException. That and any other
                // exception are logged, and the method returns true, so no warning is shown.
                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.StackTrace);
            }
            return true;
        }
        /// <summary>
        /// Grid行選択イベント時
        /// </summary>
        public object SelectedRow
        {
            get
            {
                return this._selectedRow;
            }
            set
            {
                // Null selections are ignored and keep the previous row.
                if (value != null)
                {
                    _selectedRow = value;
                    // The value is cast to an Infragistics DataRecord and its DataItemIndex
                    // indexes DspList, so the grid's item index must match the list's order.
                    DataRecord dataRecord = (DataRecord)_selectedRow;
                    var index = dataRecord.DataItemIndex;

                    SelectedData = DspList[index];
                    _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    _openBaseCommand?.RaiseCanExecuteChanged();

                    RaisePropertyChanged("SelectedRow");
                }
            }
        }

        /// <summary>
        /// 選択行の検索結果取得会社情報TABLE取得
        /// </summary>
        public t_payment_summaries SelectedData
        {
            get { return _selectedData; }
            set
            {
                // Notification fires only when a different instance is assigned; changing fields
                // inside the same object raises nothing here.
                if (_selectedData != value)
                {
                    _selectedData = value;
                    RaisePropertyChanged("SelectedData");
                }
            }
        }

        /// <summary>
        /// 左テーブルの結果データリスト
        /// </summary>
        public List<t_payment_summaries_list> DspList
        {
            get { return _dspList; }
            set
            {
                // Assigning a new list is what refreshes the grid; in-place changes to the list
                // raise nothing.
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged("DspList");
                }
            }
        }
        /// <summary>
        /// 検索用条件
        /// </summary>
        public t_payment_summariesCondition Condition
        {
            get { return _condition; }
            set
            {
                // A new instance needs ClosingKubunPropertyChanged to be called again to keep
                // OutputButtonVisibility in step, as ClearClickAsync does.
                if (_condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged("Condition");
                }
            }
        }
        /// <summary>
        /// Fixed captions that the view binds for the two list buttons and the two report buttons.
        /// </summary>
        private const string _reportList1Name = "支払一覧表";
        public string ReportList1Name
        {
            get
            {
                return _reportList1Name;
            }
        }
        private const string _reportList2Name = "支払予定表";
        public string ReportList2Name
        {
            get
            {
                return _reportList2Name;
            }
        }
        private const string _report1Name = "支払通知書";
        public string Report1Name
        {
            get
            {
                return _report1Name;
            }
        }
        private const string _report2Name = "支払通知書（詳細）";
        public string Report2Name
        {
            get
            {
                return _report2Name;
            }
        }

        private ViewModelCommand _reportList1Command;
        public ViewModelCommand ReportList1Command
        {
            get
            {
                // The four report commands are thin wrappers: list modes 1 and 2 go to
                // ReportListClick, and report modes 1 and 2 go to ReportClick.
                return this._reportList1Command ?? (this._reportList1Command = new ViewModelCommand(() =>
                {
                    ReportListClick(1);
                }));
            }
        }
        private ViewModelCommand _reportList2Command;
        public ViewModelCommand ReportList2Command
        {
            get
            {
                return this._reportList2Command ?? (this._reportList2Command = new ViewModelCommand(() =>
                {
                    ReportListClick(2);
                }));
            }
        }
        private ViewModelCommand _report1Command;
        public ViewModelCommand Report1Command
        {
            get
            {
                return this._report1Command ?? (this._report1Command = new ViewModelCommand(() =>
                {
                    ReportClick(1);
                }));
            }
        }
        private ViewModelCommand _report2Command;
        public ViewModelCommand Report2Command
        {
            get
            {
                return this._report2Command ?? (this._report2Command = new ViewModelCommand(() =>
                {
                    ReportClick(2);
                }));
            }
        }
        /// <summary>一覧表</summary>
        public void ReportListClick(int mode)
        {
            List<string> errMsgList = new List<string>();
            switch (mode)
            {
                // Mode 1 opens OUT_L_3 with the id and payment number of each checked row, as a
                // list of value tuples in list order; unchecked rows are left out.
                case 1:
                    //支払一覧表
                    OUT_L_3ViewModel outmodel = new OUT_L_3ViewModel();
                    //処理しやすくするためにValueTupleの配列に投入する
                    outmodel.Condition.FilteredItems = DspList.Where(w => w.IsChecked).Select((s, index) => (s.id, s.payment_no)).ToList();
                    this.OpenTabWithViewModel<OUT_L_3ViewModel>("OUT_L_3", outmodel);
                    break;
                // Mode 2 opens OUT_L_4 with a fresh view model and passes no rows.
                case 2:
                    //支払予定表
                    //画面を開く
                    OUT_L_4ViewModel outmodel1 = new OUT_L_4ViewModel();
                    this.OpenTabWithViewModel<OUT_L_4ViewModel>("OUT_L_4", outmodel1);
                    break;
                // Any other mode shows a single "error" line in an information box.
                default:
                    //想定外の処理
                    errMsgList.Add("error");
                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information
                        , System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    break;
            }
        }
        /// <summary>帳票出力</summary>
        public void ReportClick(int mode)
        {
            List<string> errMsgList = new List<string>();
            switch (mode)
            {
                // Modes 1 and 2 differ only in report type. Unlike DispFormSelectDialog, this path
                // previews the detail report without the hidden-row check.
                case 1:
                    // Ids come from the checked rows; with none checked, the preview gets an empty
                    // list.
                    List<int> idList =DspList.Where(w => w.IsChecked).Select(s => s.id.Value).ToList();
                    var previewModel1 = new Z_6_1ViewModel(
                        ReportTypes.L_1TotalPaymentFormStandardReport,
                        idList,
                        this,
                        null);

                    Messenger.Raise(new TransitionMessage(
                        previewModel1,
                        "PreviewCommand"));
                    if (previewModel1.ReturnModel.ReturnCode == (int)EventDeliveryModel.ReturnCodeKind.ReportCanLoad)
                    {
                        OpenTabWithParam("Z_6_2", new Z_6_2Window { DataContext = new Z_6_2ViewModel(previewModel1) }, false);
                    }
                    break;
                case 2:
                    List<int> idList1 = DspList.Where(w => w.IsChecked).Select(s => s.id.Value).ToList();
                    var previewModel2 = new Z_6_1ViewModel(
                        ReportTypes.L_2TotalPaymentFormDetailReport,
                        idList1,
                        this,
                        null);
                    Messenger.Raise(new TransitionMessage(
                        previewModel2,
                        "PreviewCommand"));
                    if (previewModel2.ReturnModel.ReturnCode == (int)EventDeliveryModel.ReturnCodeKind.ReportCanLoad)
                    {
                        OpenTabWithParam("Z_6_2", new Z_6_2Window { DataContext = new Z_6_2ViewModel(previewModel2) }, false);
                    }
                    break;
                default:
                    //想定外の処理
                    errMsgList.Add("error");
                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information
                        , System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    break;
            }
        }

        public Visibility OutputButtonVisibility
        {
            get
            {
                // The output buttons show for any closing kubun other than Individual, including
                // null.
                if(_condition.closing_kubun_Individual != (int)ClosingEnum.ClosingType.Individual)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 締日区分の変更を検知して出力ボタンの表示を更新する。
        /// </summary>
        private void ClosingKubunPropertyChanged()
        {
            if (_condition != null)
            {
                // The handler is attached to the instance in _condition at the time of the call
                // and reacts only to closing_kubun_Individual.
                _condition.PropertyChanged += (s, e) => {
                    if (e.PropertyName == "closing_kubun_Individual") {
                        RaisePropertyChanged("OutputButtonVisibility");
                    }
                };
                // Raised once immediately so the view reflects the current value without waiting
                // for a change.
                RaisePropertyChanged("OutputButtonVisibility");
            }
        }
    }
}

/*
 * View model for a screen where the user picks a year, a month and one of two report kinds, then
 * prints. Initialize fills the year list from the own company's operation start year up to the
 * current year, fills the months 1 to 12, and loads the report choices from PrintForm. SetListener
 * makes every change to the three selections re-query PrintCommand, whose can-execute check runs
 * the same validators that the IDataErrorInfo indexer uses for binding errors. Print builds a
 * Z_6_1ViewModel for the chosen report and raises it as a transition. When that model returns the
 * Select code, Print opens a Z_6_2 preview tab.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using TypeConverter = System.ComponentModel.TypeConverterAttribute;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// U_3_3のViewModelクラスです。
    /// </summary>
    class U_3_3ViewModel : ViewModelBase, IDataErrorInfo
    {
        #region プロパティ
        /// <summary>
        /// 年リスト
        /// </summary>
        private List<int> _operationYearList = new List<int>();
        public List<int> OperationYearList
        {
            get { return _operationYearList; }
            set
            {
                // Equality here is by reference only. Initialize changes the backing list in place
                // and so raises the change itself.
                if (_operationYearList == value)
                {
                    return;
                }
                _operationYearList = value;
                this.RaisePropertyChanged(nameof(OperationYearList));
            }
        }
        /// <summary>
        /// 月リスト
        /// </summary>
        private List<int> _operationMonthList = new List<int>();
        public List<int> OperationMonthList
        {
            get { return _operationMonthList; }
            set
            {
                if (_operationMonthList == value)
                {
                    return;
                }
                _operationMonthList = value;
                this.RaisePropertyChanged(nameof(OperationMonthList));
            }
        }
        /// <summary>
        /// 帳票選択肢
        /// </summary>
        private Dictionary<string, string> _printType;
        public Dictionary<string, string> PrintType
        {
            get { return _printType; }
            set
            {
                if (_printType != value)
                {
                    this._printType = value;
                    this.RaisePropertyChanged(nameof(PrintType));
                }
            }
        }
        /// <summary>
        /// 印刷フォーム
        /// </summary>
        [@TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PrintForm
        {
            [EnumDisplayName("買掛管理表")]
            AccountsPayableManagement = 1,
            [EnumDisplayName("買掛明細管理表")]
            AccountsPayableBalance = 2
        }
        private int _selectedYear;
        public int SelectedYear
        {
            get { return this._selectedYear; }
            set
            {
                if (this._selectedYear != value)
                {
                    this._selectedYear = value;
                    this.RaisePropertyChanged(nameof(SelectedYear));
                }
            }
        }

        private int _selectedMonth;
        public int SelectedMonth
        {
            get { return this._selectedMonth; }
            set
            {
                if (this._selectedMonth != value)
                {
                    this._selectedMonth = value;
                    this.RaisePropertyChanged(nameof(SelectedMonth));
                }
            }
        }

        private KeyValuePair<string, string>? _selectedPrint;
        public KeyValuePair<string, string>? SelectedPrint
        {
            get { return this._selectedPrint; }
            set
            {
                // Nullable Equals treats two nulls as equal and compares two pairs by both key and
                // value, so re-selecting the same pair raises nothing.
                if (!this._selectedPrint.Equals(value))
                {
                    this._selectedPrint = value;
                    this.RaisePropertyChanged(nameof(SelectedPrint));
                }
            }
        }

        /// <inheritdoc />
        public string Error
        {
            // Only per-property errors are reported, so the object-level error is always null.
            get { return null; }
        }

        /// <inheritdoc />
        public string this[string columnName]
        {
            get
            {
                // Names other than the three selections stay null. Valid selections give
                // string.Empty, so the view sees no error in either case.
                string message = null;

                switch (columnName)
                {
                    case nameof(SelectedYear):
                        message = ValidateSelectedYear();
                        break;
                    case nameof(SelectedMonth):
                        message = ValidateSelectedMonth();
                        break;
                    case nameof(SelectedPrint):
                        message = ValidateSelectedPrint();
                        break;
                }

                return message;
            }
        }
        #endregion
        #region コンストラクタ
        public U_3_3ViewModel()
        {
            // Captures the dispatcher of the thread that builds the view model, normally the UI
            // thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Running Initialize here fills the lists and report choices before the view binds to
            // them.
            Initialize();
        }
        #endregion
        #region 初期化
        /// <summary>
        /// 初期化メソッド
        /// </summary>
        public override void Initialize()
        {
            IsBusy = false;

            DateTime? operationDate = null;
            // The lists are cleared first so that calling Initialize again does not append
            // duplicate years and months.
            this._operationYearList.Clear();
            this._operationMonthList.Clear();

            // The login entry and its company may each be null. Either case falls through to
            // today's date below.
            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            if (loginInfo != null)
            {
                var ownCompany = loginInfo.m_own_company;
                if (ownCompany != null)
                {
                    operationDate = ownCompany.operation_date_start;
                }
            }

            // With no start date the year list holds just the current year.
            if (!operationDate.HasValue)
            {
                operationDate = DateTime.Today;
            }
            // Example: a start year three years before the current year gives four entries, oldest
            // first. A start year later than the current year leaves the list empty.
            for (var year = operationDate.Value.Year; year <= DateTime.Today.Year; year++)
            {
                _operationYearList.Add(year);
            }
            // The months are always 1 to 12, whatever month the operation started in.
            for (var month = 1; month <= 12; month++)
            {
                _operationMonthList.Add(month);
            }

            // Print parses the selected Key with Enum.Parse, so the keys produced here must be
            // parseable as PrintForm names or values.
            PrintType = (Dictionary<string, string>)EnumHelper.ToCollection<PrintForm>(false);
            // Preselects the first report so that only year and month start unset. Those stay at
            // 0, and printing stays disabled until both are chosen.
            SelectedPrint = PrintType.FirstOrDefault();

            this.RaisePropertyChanged(nameof(OperationYearList));
            this.RaisePropertyChanged(nameof(OperationMonthList));

            // The listener is registered after the initial selections are set.
            SetListener();
        }
        #endregion
        #region Listener
        /// <summary>
        /// リスナーを設定する
        /// </summary>
        private void SetListener()
        {
            // Each handler only asks WPF to re-query whether printing is allowed after a selection
            // changes.
            var propertyChangedListener = new PropertyChangedEventListener(this);

            propertyChangedListener
                .RegisterHandler(() => SelectedYear, (s, e) =>
                {
                    // The handler uses the backing field, so PrintCommand must already have been
                    // read, normally by its binding, before any selection changes.
                    _printCommand.RaiseCanExecuteChanged();
                });

            propertyChangedListener
                .RegisterHandler(() => SelectedMonth, (s, e) =>
                {
                    _printCommand.RaiseCanExecuteChanged();
                });

            propertyChangedListener
                .RegisterHandler(() => SelectedPrint, (s, e) =>
                {
                    _printCommand.RaiseCanExecuteChanged();
                });
        }
        #endregion
        #region コマンド
        /// <summary>
        /// 閉じるボタンコマンド
        /// </summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            // Created on first read. The close itself is done by the base class's CloseClick.
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick())); }
        }
        /// <summary>
        /// 印刷ボタンコマンド
        /// </summary>
        private ViewModelCommand _printCommand;
        public ViewModelCommand PrintCommand
        {
            get
            {
                return _printCommand ?? (_printCommand = new ViewModelCommand(() =>
                {
                    // The log entry is written before the busy check, so a click while busy is
                    // still logged.
                    AddOperationLog("U_3_3", "Print", FormTitle + "印刷");

                    if (IsBusy)
                    {
                        return;
                    }

                    // The can-execute check passed to the command below keeps Print from running
                    // while any selection is invalid.
                    Print();
                }, IsCanExecuteOutput));
            }
        }
        public void Print()
        {
            // Example: Key "AccountsPayableBalance" parses to value 2 and takes the second case. A
            // null SelectedPrint would give a null Key, which the can-execute guard prevents.
            var eventValue = (PrintForm)Enum.Parse(typeof(PrintForm), SelectedPrint?.Key);
            switch (eventValue)
            {
                // 買掛管理表出力
                case PrintForm.AccountsPayableManagement:
                    var z61AccountsPayableManagement = new Z_6_1ViewModel(ReportTypes.N_1AccountsPayableManagementReport, null, this, null);
                    // ReturnModel is read as soon as Raise returns, so its ReturnCode must be set
                    // by the time the transition finishes.
                    Messenger.Raise(new TransitionMessage(z61AccountsPayableManagement, "PreviewCommand"));

                    // 参照ボタン
                    if (z61AccountsPayableManagement.ReturnModel.ReturnCode == (int)UpdateSectionState.Select)
                    {
                        // Z_6_2Windowに遷移
                        var z61_62AccountsPayableManagementPreview = new Views.Z_6_2Window()
                        {
                            DataContext = new Z_6_2ViewModel(z61AccountsPayableManagement)
                        };

                        // プレビューウィンドウを開く
                        OpenTabWithParam("Z_6_2", z61_62AccountsPayableManagementPreview, false, null, "");
                    }
                    break;
                // 買掛明細管理表出力
                case PrintForm.AccountsPayableBalance:
                    // This branch follows the same path as the one above and differs only in the
                    // report type passed in.
                    var z61_2AccountsPayableBalance = new Z_6_1ViewModel(ReportTypes.N_2AccountsPayableBalanceAggregateReport, null, this, null);
                    Messenger.Raise(new TransitionMessage(z61_2AccountsPayableBalance, "PreviewCommand"));

                    // 参照ボタン
                    if (z61_2AccountsPayableBalance.ReturnModel.ReturnCode == (int)UpdateSectionState.Select)
                    {
                        // Z_6_2Windowに遷移
                        var z61_62AccountsPayableBalancePreview = new Views.Z_6_2Window()
                        {
                            DataContext = new Z_6_2ViewModel(z61_2AccountsPayableBalance)
                        };

                        // プレビューウィンドウを開く
                        OpenTabWithParam("Z_6_2", z61_62AccountsPayableBalancePreview, false, null, "");
                    }
                    break;
            }
        }

        /// <summary>
        /// 印刷ボタン押下可否
        /// </summary>
        private bool IsCanExecuteOutput()
        {
            // Printing is allowed exactly when no validator reports a message.
            return IsRegistValid();
        }
        #endregion
        #region 入力チェック
        /// <summary>
        /// バリデーションチェックを行う。
        /// </summary>
        public bool IsRegistValid()
        {
            // True only when all three validators returned string.Empty.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// バリデーションチェックを行う。
        /// </summary>
        public List<string> RegistValid()
        {
            // The validators run in a fixed order, so any messages come back as year, month, then
            // report.
            var validateMessages = new List<string>
            {
                ValidateSelectedYear(),
                ValidateSelectedMonth(),
                ValidateSelectedPrint()
            };

            // Valid selections return string.Empty, so removing those leaves only real error
            // messages.
            validateMessages.RemoveAll(s => s == string.Empty);
            return validateMessages;
        }

        /// <summary>
        /// 年
        /// </summary>
        private string ValidateSelectedYear()
        {
            var itemName = "年";
            // 0 counts as unselected because the year list holds only real years.
            if (SelectedYear == default(int))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, new[] { itemName }); ;
            }
            return string.Empty;
        }

        /// <summary>
        /// 月
        /// </summary>
        private string ValidateSelectedMonth()
        {
            var itemName = "月";
            // 0 counts as unselected because the month list holds only 1 to 12.
            if (SelectedMonth == default(int))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, new[] { itemName }); ;
            }
            return string.Empty;
        }

        /// <summary>
        /// 帳票
        /// </summary>
        private string ValidateSelectedPrint()
        {
            var itemName = "帳票";
            // Only a cleared selection is null. A default pair with a null key is not null and
            // would pass here.
            if (SelectedPrint == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, new[] { itemName }); ;
            }
            return string.Empty;
        }
        #endregion
    }
}

/*
 * View model for a screen where the user picks a year, a month and one of two receivables reports,
 * then previews the chosen report. The constructor captures the dispatcher and calls Initialize.
 * Initialize fills the year and month lists, loads the report dictionary from the PrintForm enum,
 * selects its first entry and then registers listeners. Those listeners make PrintCommand re-check
 * whether it can run each time a selection changes. That check runs the same three validators that
 * the IDataErrorInfo indexer uses for the bound fields, so the button and the field errors always
 * agree.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PeldeRel.ViewModels
{
    class U_2_3ViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Enum
        /// <summary>
        /// The converter lets the EnumDisplayName text be shown for each member instead of the
        /// member name.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PrintForm
        {
            /// <summary>
            /// 売掛管理表
            /// </summary>
            [EnumDisplayName("売掛管理表")]
            AccountsReceivableManagement = 1,
            /// <summary>
            /// 売掛明細管理表
            /// </summary>
            [EnumDisplayName("売掛明細管理表")]
            AccountsReceivableDetail = 2,
            
            
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// Stays 0 until a value is set; ValidateSelectedYear treats 0 as nothing chosen.
        /// </summary>
        private int _selectedYear;
        private int _selectedMonth;
        /// <summary>
        /// 選択帳票
        /// </summary>
        private KeyValuePair<string, string>? _selectedPrint; 

        private ViewModelCommand _closeCommand;
        private ViewModelCommand _printCommand;
        /// <summary>
        /// The same list instances are cleared and refilled by Initialize rather than replaced, so
        /// the setters never fire there and Initialize raises the change notifications itself.
        /// </summary>
        private List<int> _operationYearList = new List<int>();
        private List<int> _operationMonthList = new List<int>();
        /// <summary>
        /// 帳票
        /// </summary>
        private Dictionary<string, string> _printType;

        #endregion

        #region プロパティ
        /// <summary>
        /// 年リスト
        /// </summary>
        public List<int> OperationYearList
        {
            get { return _operationYearList; }
            set
            {
                // Reference comparison, so assigning the same list object again raises no
                // notification.
                if (this._operationYearList == value) return;
                _operationYearList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 月リスト
        /// </summary>
        public List<int> OperationMonthList
        {
            get { return _operationMonthList; }
            set
            {
                if (this._operationMonthList == value) return;
                _operationMonthList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 帳票
        /// </summary>
        public Dictionary<string, string> PrintType
        {
            get { return _printType; }
            set
            {
                if (_printType != value)
                {
                    _printType = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 年
        /// </summary>
        public int SelectedYear
        {
            get { return _selectedYear; }
            set
            {
                if (_selectedYear != value)
                {
                    _selectedYear = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 月
        /// </summary>
        public int SelectedMonth
        {
            get { return _selectedMonth; }
            set {
                if (_selectedMonth != value) {
                    _selectedMonth = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 選択帳票
        /// </summary>
        public KeyValuePair<string, string>? SelectedPrint {
            get { return _selectedPrint; }
            set { 
                // Nullable Equals compares presence first and then both key and value of the pair,
                // so re-selecting an equal pair raises nothing.
                if (!_selectedPrint.Equals(value)) {
                    _selectedPrint = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region コマンド
        /// <summary>
        /// キャンセルコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created lazily on first access and reused afterwards.
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(CloseClick);
                }
                return _closeCommand;
            }
        }

        /// <summary>
        /// 発行処理のコマンド
        /// </summary>
        public ViewModelCommand PrintCommand
        {
            get
            {
                if (null == this._printCommand)
                {
                    // IsCanExecuteOutput is the command's can-execute check, so the bound button
                    // is disabled while any validator reports an error.
                    this._printCommand = new ViewModelCommand(() => 
                    {
                        // The log entry is written before the busy check, so a click ignored
                        // because of IsBusy is still logged.
                        this.AddOperationLog("U_2_3", "Print", this.FormTitle + "印刷");
                        //処理中は実施しない
                        if (IsBusy)
                        {
                            return;
                        }
                        Print();
                    }, IsCanExecuteOutput);
                }
                return this._printCommand;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public U_2_3ViewModel()
        {
            // Stores the dispatcher of the thread that builds this view model, normally the UI
            // thread.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        public override void Initialize()
        {
            IsBusy = false;      
            //年リスト
            DateTime? startDate = null;
            _operationYearList.Clear();
            _operationMonthList.Clear();
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            if (loginInfo != null && loginInfo.m_own_company != null)
            {
                startDate = loginInfo.m_own_company.operation_date_start;
            }
            // Without a start date from the login info, the range collapses to the current year
            // only.
            if (!startDate.HasValue)
            {
                startDate = DateTime.Today;
            }
            // A start year three years before the current one yields four entries; a start year
            // later than the current one leaves the list empty.
            for (int i = startDate.Value.Year; i <= DateTime.Today.Year; i++)
            {
                _operationYearList.Add(i);
            }
            for (int i = 1; i <= 12; i++)
            {
                _operationMonthList.Add(i);
            }
            // Print turns the selected key back into a PrintForm with Enum.Parse, so these keys
            // must parse as PrintForm names or values.
            PrintType = (Dictionary<string, string>)EnumHelper.ToCollection<PrintForm>(false);
            // FirstOrDefault returns a KeyValuePair that converts to the nullable, so
            // SelectedPrint has a value even when the dictionary is empty; in that case it is a
            // pair with a null key.
            SelectedPrint = PrintType.FirstOrDefault();          
            RaisePropertyChanged("OperationYearList");
            RaisePropertyChanged("OperationMonthList");
            // Runs after the initial selection is assigned, so that assignment does not trigger
            // the handlers registered here.
            SetListener();
        }

        /// <summary>
        /// リスナー設定(バリデーション更新確認用)
        /// </summary>
        private void SetListener()
        {
            PropertyChangedEventListener listener = new PropertyChangedEventListener(this);
            listener.RegisterHandler(() => SelectedYear, (s, e) =>
            {
                // Makes the bound control query IsCanExecuteOutput again with the new year.
                _printCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => SelectedMonth, (s, e) =>
            {
                _printCommand.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => SelectedPrint, (s, e) =>
            {
                _printCommand.RaiseCanExecuteChanged();
            });
        }
        /// <summary>
        /// 印刷
        /// </summary>
        public void Print()
        {
            // Chooses the report type from the selected dictionary key; SelectedYear and
            // SelectedMonth are not passed to either preview.
            switch ((PrintForm)Enum.Parse(typeof(PrintForm), SelectedPrint?.Key))
            {
                // 売掛管理表
                case PrintForm.AccountsReceivableManagement:                    
                    // The preview view model receives this view model as its third argument and is
                    // shown through the messenger under the "PreviewCommand" key.
                    Z_6_1ViewModel z6_1vm = new Z_6_1ViewModel(ReportTypes.H_1FrontAllocationPaymentReport, null, this);
                    this.Messenger.Raise(new TransitionMessage(z6_1vm, "PreviewCommand"));
                    // ReturnModel is read right after Raise, which depends on the view handling
                    // this transition as a modal dialog. Only a Save result opens the Z_6_2 tab,
                    // whose view model wraps the preview view model.
                    if (z6_1vm.ReturnModel.ReturnCode == (int)DialogReturnCode.Save)
                    {
                        Z_6_2Window z_6_2Window = new Z_6_2Window();
                        z_6_2Window.DataContext = new Z_6_2ViewModel(z6_1vm);
                        OpenTabWithParam("Z_6_2", z_6_2Window);
                    }
                        
                    break;
                // 売掛明細管理表
                case PrintForm.AccountsReceivableDetail:                    
                    // Same flow as the first report, differing only in the report type passed to
                    // the preview.
                    Z_6_1ViewModel z6_2vm = new Z_6_1ViewModel(ReportTypes.H_2AccountsReceivableItemManagementReport, null, this);
                    this.Messenger.Raise(new TransitionMessage(z6_2vm, "PreviewCommand"));
                    if (z6_2vm.ReturnModel.ReturnCode == (int)DialogReturnCode.Save)
                    {
                        Z_6_2Window z_6_2Window = new Z_6_2Window();
                        z_6_2Window.DataContext = new Z_6_2ViewModel(z6_2vm);
                        OpenTabWithParam("Z_6_2", z_6_2Window);
                    }
                    break;
                // Unreachable for the two declared members; any other parsed value does nothing.
                default:
                    break;
            }
        }

        #region 印刷可否判定
        /// <summary>
        /// 印刷可否
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteOutput()
        {
            // Printing is allowed exactly when RegistValid reports no errors.
            return IsRegistValid();

        }
        #endregion

        #endregion

        #region IDataErrorInfo メンバ

        public string Error
        {
            // Returns null, so no object-level error is ever reported; all errors are per
            // property.
            get { return null; }
        }

        /// <summary>
        /// Queried by WPF bindings that validate through IDataErrorInfo. It returns a message for
        /// an invalid field, an empty string for a valid one, and null for properties it does not
        /// validate.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "SelectedYear":
                        result = ValidateSelectedYear();
                        break;
                    case "SelectedMonth":
                        result = ValidateSelectedMonth();
                        break;
                    case "SelectedPrint":
                        result = ValidateSelectedPrint();
                        break;
                    default:
                        break;
                }
                return result;
            }
        }

        public bool IsRegistValid()
        {
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// Always runs all three validators, in year, month, report order, so the list keeps the
        /// messages in that order.
        /// </summary>
        public List<string> RegistValid()
        {
            List<string> errors = new List<string>()
            {
                ValidateSelectedYear(),
                ValidateSelectedMonth(),
                ValidateSelectedPrint(),
            };
            // Valid checks return string.Empty, so after this only real error messages remain; an
            // empty result means valid.
            errors.RemoveAll(s => s == string.Empty);
            return errors;
        }

        /// <summary>
        /// 年バリデーション
        /// </summary>
        /// <returns></returns>
        private string ValidateSelectedYear()
        {
            string inputName = "年";
            // 0 is the unset int default; months run 1 to 12 and years start at the company start
            // year, so any picked entry passes.
            if (SelectedYear == 0)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, new string[] { inputName });
            }
            return string.Empty;
        }
        /// <summary>
        /// 月バリデーション
        /// </summary>
        /// <returns></returns>
        private string ValidateSelectedMonth()
        {
            string inputName = "月";
            if (SelectedMonth == 0)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, new string[] { inputName });
            }
            return string.Empty;
        }

        /// <summary>
        /// 帳票バリデーション
        /// </summary>
        /// <returns></returns>
        private string ValidateSelectedPrint()
        {
            string inputName = "帳票";
            // Only checks that a pair is present; a pair with a null key, as from an empty
            // dictionary, passes this check.
            if (!SelectedPrint.HasValue)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0003, new string[] { inputName });
            }
            return string.Empty;
        }
        #endregion
    }
}

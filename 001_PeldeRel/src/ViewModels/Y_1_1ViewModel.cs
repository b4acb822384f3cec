/*
 * Runs the own-company master screen. It loads the combo-box sources and the bank list in the
 * background, then fetches the company record from the API and spreads it into the model, the
 * selection properties and the bank display fields. The m_own_companies setter is the hub: it maps
 * stored codes onto the combo selections, the three bank slots and the prefecture, and each
 * Selected setter writes the chosen key back into the shared _mOwnCompanies instance. Save, file
 * upload, download, delete and postal-code lookups each run their API call in Task.Run and show
 * results through CurrentDispatcher. Save-button enablement is re-queried through
 * RaiseCanExecuteChanged, which property listeners on the model trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Livet;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Commands;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Infrastructures;

using System.Windows.Input;
using Infragistics.Windows.Controls;
using PeldeRel.Enums;
using Newtonsoft.Json;
using RestSharp;
using System.Windows.Controls;
using PeldeRel.Converters;
using System;
using Infragistics.Windows.DataPresenter;
using System.Windows;
using System.Threading.Tasks;
using PeldeRel.Models.Conditions;

using System.IO;
using System.Windows.Forms;
using NLog;
using System.Windows.Threading;
using PeldeRel.Helpers;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// View model for the screen keyed by myWindowName. All edits go into the one m_own_companies
    /// instance held in _mOwnCompanies, and loading replaces that instance through the
    /// m_own_companies property so that its mapping logic runs.
    /// </summary>
    public class Y_1_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// Search condition handed to the trade-condition lookup dialog.
        /// SystemNameTradeConditionSearch rebuilds it on every call, so no earlier condition
        /// carries over.
        /// </summary>
        private m_system_names _mSystemNameCondition;
        /// <summary>
        /// The company record being edited. The Selected setters, the print-flag properties,
        /// SizeSet and the file-grid methods all read and write this instance. SetListner attaches
        /// its handlers to whichever instance is held here at the time it runs.
        /// </summary>
        private m_own_companies _mOwnCompanies = new m_own_companies();
        /// <summary>
        /// Prefecture master bound to the combo box. The model setter searches it by id, and the
        /// postal-code lookups search it by prefecture name to pick SelectedPrefectures.
        /// </summary>
        private List<m_prefectures> _prefectureList;
        /// <summary>
        /// Bank master used to turn m_bank_id1..3 into a branch name and a bank code for display.
        /// The setter checks it for null before use, so a missing list leaves the bank display
        /// fields blank instead of failing.
        /// </summary>
        private List<m_banks> _bankList;
        /// <summary>
        /// Current row of the attached-file grid. Upload, download, rename and delete all act on
        /// this row.
        /// </summary>
        private m_own_company_file_management _selectedFile;

        /// <summary>
        /// Combined with myWindowName into the key of the return value that SetReturnProperty
        /// stores.
        /// </summary>
        private string parentWindowName = string.Empty;
        /// <summary>
        /// Return code passed back when the close command runs. It starts as the Other browser
        /// return value and nothing else in this class assigns it.
        /// </summary>
        private int _returnType = (int)AppConstant.BrowserReturnValue.Other;

        /// <summary>
        /// Captures the dispatcher of the thread creating the view model. Background continuations
        /// later marshal every message box through it. Loading then starts at once.
        /// </summary>
        public Y_1_1ViewModel()
        {
            // This must be set before Initialize, because the loading continuations call
            // CurrentDispatcher.Invoke when they report errors.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }
        /// <summary>
        /// Resets the model and the lists, then loads the combo sources on a worker thread. Only
        /// when that finishes does it search the company and attach listeners. The order matters
        /// because the m_own_companies setter maps saved codes onto selections only when the combo
        /// lists are non-null, and it resolves bank names only when _bankList is loaded.
        /// </summary>
        public override void Initialize()
        {
            // The read-only check runs on its own task and is not awaited, so it may finish before
            // or after the loading below.
            Task.Run(() =>
            {
                AfterOpenReadOnlyCheck("保存");
            });

            // IsBusy is briefly false and then set true a few lines down. The true value lasts
            // until SetData, or the non-success branch of SearchOwnCompany's continuation, clears
            // it.
            IsBusy = false;
            _mOwnCompanies = new m_own_companies();
            _prefectureList = new List<m_prefectures>();
            _bankList = new List<m_banks>();

            // Open parameter for this window. id stays null and only the window name identifies
            // it.
            openParam = new OpenWindowParameter() { id = null, windowName = myWindowName };
            IsBusy = true;
            // One CommonUtility instance is shared by both async list fetches in
            // GetComboBoxSource.
            CommonUtility util = new CommonUtility();
            // Single-task array passed to Task.WhenAll. GetComboBoxSource awaits its own calls
            // inside, so the array completes only after all combo lists and the bank list are
            // assigned.
            var taskWaitAllArray = new Task[] {
                Task.Run(async () => { await GetComboBoxSource(util); })
            };
            // ContinueWith is given no continuation options, so the search below runs even if
            // loading the combo sources threw.
            var resultTask = Task.WhenAll(taskWaitAllArray).ContinueWith((result) =>
            {
                // Starts the company fetch. Its result arrives later on another continuation, so
                // this line returns before any data is on screen.
                SearchOwnCompany();
                // Attaches listeners to the instance current now. SetData attaches a fresh set
                // once the fetched record replaces it.
                SetListner();
            });
        }

        /// <summary>
        /// 銀行1クリアボタン
        /// </summary>
        private ViewModelCommand _bank1ClearCommand;
        /// <summary>
        /// Built on first access and then reused. It clears bank slot 1's id and the displayed
        /// branch name and code. The account name, account number and deposit type of slot 1 are
        /// not touched.
        /// </summary>
        public ViewModelCommand Bank1ClearCommand
        {
            get
            {
                // Lazy creation keeps one command instance, so bindings and later
                // RaiseCanExecuteChanged calls refer to the same object.
                if (_bank1ClearCommand == null)
                {
                    _bank1ClearCommand = new ViewModelCommand(
                        () =>
                        {
                            // The id goes through the m_own_companies property, which returns
                            // _mOwnCompanies itself, so the edit lands on the shared record.
                            m_own_companies.m_bank_id1 = null;
                            BankName1 = null;
                            BankCode1 = null;
                        });
                }
                return _bank1ClearCommand;
            }
        }

        /// <summary>
        /// 銀行2クリアボタン
        /// </summary>
        private ViewModelCommand _bank2ClearCommand;
        /// <summary>
        /// Same clearing as the slot-1 command, applied to bank id 2 and its display name and code.
        /// </summary>
        public ViewModelCommand Bank2ClearCommand
        {
            get
            {
                if (_bank2ClearCommand == null)
                {
                    _bank2ClearCommand = new ViewModelCommand(
                        () =>
                        {
                            m_own_companies.m_bank_id2 = null;
                            BankName2 = null;
                            BankCode2 = null;
                        });
                }
                return _bank2ClearCommand;
            }
        }

        /// <summary>
        /// 銀行3クリアボタン
        /// </summary>
        private ViewModelCommand _bank3ClearCommand;
        /// <summary>
        /// Same clearing as the slot-1 command, applied to bank id 3 and its display name and code.
        /// </summary>
        public ViewModelCommand Bank3ClearCommand
        {
            get
            {
                if (_bank3ClearCommand == null)
                {
                    _bank3ClearCommand = new ViewModelCommand(
                        () =>
                        {
                            m_own_companies.m_bank_id3 = null;
                            BankName3 = null;
                            BankCode3 = null;
                        });
                }
                return _bank3ClearCommand;
            }
        }



        /// <summary>
        /// Loadedコマンド
        /// </summary>
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// The handler returns early while IsBusy is set and otherwise falls into an empty block,
        /// so running it changes nothing in either case.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {

                            return;
                        }
                        else
                        {
                        }
                    });
                }
                return _loadedCommand;
            }
        }





        /// <summary>
        /// 締日のコンボボックスソース
        /// </summary>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            // Each combo list is assigned through its property so the view is notified. The bank
            // list goes straight to its field because nothing binds to it and only the
            // m_own_companies setter reads it.
            PrefecturesList = await util.GetMPrefectureListAsync(true);
            ReceivableCclosingMonthList = PeldeRel.Helpers.EnumHelper.ToCollection<Enums.ReceivableCclosingMonth>(true);
            // ToCollection's result is cast to Dictionary<string, string> so that an entry can be
            // removed from it. The cast throws if a different collection type comes back.
            Dictionary<string, string> closingDate =
                (Dictionary<string, string>)Helpers.EnumHelper.ToCollection<Enums.ClosingEnum.ClosingDate>(true);
            // The entry with key "0" is dropped, so that code cannot be picked. A stored 0 also
            // finds no key in SelectedClosingDate's raw-code lookup, and closing_date_kubun then
            // ends up null.
            closingDate.Remove("0");
            ClosingDateKubunList = closingDate;
            PaymentMonthList = Helpers.EnumHelper.ToCollection<Enums.SupplierRelatedEnum.PaymentMonth>(true);
            PaymentDayList = Helpers.EnumHelper.ToCollection<Enums.SupplierRelatedEnum.PaymentDate>(true);
            DepositTypeList = Helpers.EnumHelper.ToCollection<Enums.BankAccountRelatedEnum.DepositTypes>(true);
            // Loaded last, after the combo lists. It must be in place before SearchOwnCompany
            // assigns the record, so the setter can resolve bank names.
            _bankList = await util.GetBankListAsync(true);
        }

        /// <summary>
        /// Combo source of prefectures. The m_own_companies setter also reads the backing field
        /// directly when picking SelectedPrefectures.
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get
            {
                return _prefectureList;
            }
            set
            {
                // Reference comparison. Assigning the same list object raises no notification even
                // if its contents changed.
                if (_prefectureList == value)
                {
                    return;
                }
                _prefectureList = value;
                RaisePropertyChanged(nameof(PrefecturesList));
            }
        }
        /// <summary>
        /// Combo source for the receivable closing month. It is typed object, and
        /// SelectedReceivableCclosingMonth casts it to IDictionary&lt;string, string&gt; when it is
        /// handed a raw code.
        /// </summary>
        private object _receivableCclosingMonthList;
        public object ReceivableCclosingMonthList
        {
            get
            {
                return _receivableCclosingMonthList;
            }
            set
            {
                if (_receivableCclosingMonthList != value)
                {
                    _receivableCclosingMonthList = value;
                    RaisePropertyChanged(nameof(ReceivableCclosingMonthList));
                }
            }
        }
        /// <summary>
        /// Combo source for the shipping closing date. Its entry with key "0" is removed when it is
        /// loaded.
        /// </summary>
        private object _closingDateKubunList;
        public object ClosingDateKubunList
        {
            get
            {
                return _closingDateKubunList;
            }
            set
            {
                if (_closingDateKubunList != value)
                {
                    _closingDateKubunList = value;
                    RaisePropertyChanged(nameof(ClosingDateKubunList));
                }
            }
        }
        /// <summary>
        /// Combo source for the payment month. SelectedPaymentMonth searches it by key when given a
        /// stored code.
        /// </summary>
        private object _paymentMonthList;
        public object PaymentMonthList
        {
            get
            {
                return _paymentMonthList;
            }
            set
            {
                if (_paymentMonthList != value)
                {
                    _paymentMonthList = value;
                    RaisePropertyChanged(nameof(PaymentMonthList));
                }
            }
        }
        /// <summary>
        /// Combo source for the payment day. SelectedPaymentDay searches it by key when given a
        /// stored code.
        /// </summary>
        private object _paymentDayList;
        public object PaymentDayList
        {
            get
            {
                return _paymentDayList;
            }
            set
            {
                if (_paymentDayList != value)
                {
                    _paymentDayList = value;
                    RaisePropertyChanged(nameof(PaymentDayList));
                }
            }
        }
        /// <summary>
        /// Combo source for deposit types, shared by all three bank slots' deposit-type selectors.
        /// </summary>
        private object _depositTypeList;
        public object DepositTypeList
        {
            get
            {
                return _depositTypeList;
            }
            set
            {
                if (_depositTypeList != value)
                {
                    _depositTypeList = value;
                    RaisePropertyChanged(nameof(DepositTypeList));
                }
            }
        }

        /// <summary>
        /// 画面を閉じた際に返却する値を設定
        /// </summary>
        /// <param name="returnCode"></param>
        /// <param name="processFlag"></param>
        private void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            // Wraps the return code, the processing flag and an optional model into the shared
            // page-data object.
            var ret = new Models.Common.CommonPageDataCollection()
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model
            };

            // Stored under a key made from parentWindowName and myWindowName. The indexer
            // assignment replaces any earlier entry under the same key.
            PeldeRelWindow.CurrentProperties[$"{parentWindowName}|{myWindowName}"] = ret;
        }
        /// <summary>
        /// Setting a new instance maps its stored codes onto the combo selections, copies
        /// bank-account rows 1 to 3 into flat fields, resolves the prefecture, and locks the
        /// closing month when dependent records exist. It then refreshes the image captions and
        /// notifies the view. SetData resets IsChanged afterwards, because the deposit-type setters
        /// mark the record changed while this runs.
        /// </summary>
        public m_own_companies m_own_companies
        {
            get { return _mOwnCompanies; }
            set
            {
                // Reference comparison. Assigning the instance already held does nothing, not even
                // raising a notification.
                if (_mOwnCompanies != value)
                {
                    _mOwnCompanies = value;

                    // 売上締日
                    if (ReceivableCclosingMonthList != null)
                    {
                        // A null code skips the assignment, so the selection property keeps
                        // whatever value it held before this record arrived.
                        if (_mOwnCompanies.receivable_cclosing_month != null)
                        {
                            // The byte takes the raw-code branch of the setter, where its ToString
                            // is matched against the list keys. Example: 3 becomes "3". If key "3"
                            // exists, the selection becomes that pair and the model field is set
                            // back to 3; if not, the field stays null.
                            SelectedReceivableCclosingMonth = _mOwnCompanies.receivable_cclosing_month;
                        }
                    }

                    // 出荷締日
                    if (ClosingDateKubunList != null)
                    {
                        if (_mOwnCompanies.closing_date_kubun != null)
                        {
                            // Same raw-code mapping for the shipping closing date. A stored 0
                            // finds no key, because GetComboBoxSource removed it, and so resolves
                            // to null.
                            SelectedClosingDate = _mOwnCompanies.closing_date_kubun;
                        }
                    }

                    // 支払月
                    if (PaymentMonthList != null)
                    {
                        if (_mOwnCompanies.payment_month != null)
                        {
                            // Raw-code mapping for the payment month. The model field is reset and
                            // then reparsed from the matched key.
                            SelectedPaymentMonth = _mOwnCompanies.payment_month;
                        }
                    }

                    // 支払日
                    if (PaymentDayList != null)
                    {
                        if (_mOwnCompanies.payment_day != null)
                        {
                            // Raw-code mapping for the payment day, done the same way as the
                            // payment month.
                            SelectedPaymentDay = _mOwnCompanies.payment_day;
                        }
                    }
                    // 預金1
                    var bankAccount1 = _mOwnCompanies.m_bank_accounts.Where(x => x.bank_account_code == 1).FirstOrDefault();
                    // The bank_account_code picks the slot: code 1 here, then 2 and 3 below, feed
                    // the fields suffixed 1, 2 and 3. Only the first row with each code is used,
                    // and m_bank_accounts is enumerated without a null check, so the incoming
                    // record must carry the list.
                    if (bankAccount1 != null)
                    {
                        _mOwnCompanies.bank_account_name1 = bankAccount1.bank_account_name;
                        _mOwnCompanies.bank_account_number1 = bankAccount1.bank_account_number;
                        _mOwnCompanies.m_bank_id1 = bankAccount1.m_bank_id;
                        // Display name and code are cleared before the lookup. A slot whose bank
                        // id no longer resolves then shows blank rather than the previous record's
                        // bank.
                        BankName1 = null;
                        BankCode1 = null;
                        if (_mOwnCompanies.m_bank_id1 != null && _bankList != null)
                        {
                            // Looks the bank up by id. Example: m_bank_id1 12 with no bank of id
                            // 12 in _bankList sets m_bank_id1 to null and leaves the name and code
                            // blank. A match shows that bank's branch name and bank code.
                            var bank = _bankList.Where(w => w.id == _mOwnCompanies.m_bank_id1).FirstOrDefault();
                            if (bank == null)
                            {
                                _mOwnCompanies.m_bank_id1 = null;
                            }
                            else
                            {
                                BankName1 = bank.bank_branch_name;
                                BankCode1 = bank.bank_cd;
                            }
                        }
                        // Deposit type is mapped only when its combo list is loaded and the row
                        // has a value. The setter then marks the record changed, which SetData
                        // later resets.
                        if (DepositTypeList != null)
                        {
                            if (bankAccount1.deposit_type != null)
                            {
                                Selecteddeposit_type1 = bankAccount1.deposit_type;
                            }
                        }
                    }

                    // 預金2
                    var bankAccount2 = _mOwnCompanies.m_bank_accounts.Where(x => x.bank_account_code == 2).FirstOrDefault();
                    // Slot 2: same copying, bank resolution and deposit-type mapping as slot 1,
                    // for rows with bank_account_code 2.
                    if (bankAccount2 != null)
                    {
                        _mOwnCompanies.bank_account_name2 = bankAccount2.bank_account_name;
                        _mOwnCompanies.bank_account_number2 = bankAccount2.bank_account_number;
                        _mOwnCompanies.m_bank_id2 = bankAccount2.m_bank_id;
                        BankName2 = null;
                        BankCode2 = null;
                        if (_mOwnCompanies.m_bank_id2 != null && _bankList != null)
                        {
                            var bank = _bankList.Where(w => w.id == _mOwnCompanies.m_bank_id2).FirstOrDefault();
                            if (bank == null)
                            {
                                _mOwnCompanies.m_bank_id2 = null;
                            }
                            else
                            {
                                BankName2 = bank.bank_branch_name;
                                BankCode2 = bank.bank_cd;
                            }
                        }
                        if (DepositTypeList != null)
                        {
                            if (bankAccount2.deposit_type != null)
                            {
                                Selecteddeposit_type2 = bankAccount2.deposit_type;
                            }
                        }
                    }

                    // 預金3
                    var bankAccount3 = _mOwnCompanies.m_bank_accounts.Where(x => x.bank_account_code == 3).FirstOrDefault();
                    // Slot 3: same copying, bank resolution and deposit-type mapping as slot 1,
                    // for rows with bank_account_code 3.
                    if (bankAccount3 != null)
                    {
                        _mOwnCompanies.bank_account_name3 = bankAccount3.bank_account_name;
                        _mOwnCompanies.bank_account_number3 = bankAccount3.bank_account_number;
                        _mOwnCompanies.m_bank_id3 = bankAccount3.m_bank_id;
                        BankName3 = null;
                        BankCode3 = null;
                        if (_mOwnCompanies.m_bank_id3 != null && _bankList != null)
                        {
                            var bank = _bankList.Where(w => w.id == _mOwnCompanies.m_bank_id3).FirstOrDefault();
                            if (bank == null)
                            {
                                _mOwnCompanies.m_bank_id3 = null;
                            }
                            else
                            {
                                BankName3 = bank.bank_branch_name;
                                BankCode3 = bank.bank_cd;
                            }
                        }
                        if (DepositTypeList != null)
                        {
                            if (bankAccount3.deposit_type != null)
                            {
                                Selecteddeposit_type3 = bankAccount3.deposit_type;
                            }
                        }
                    }

                    // 都道府県
                    SelectedPrefectures = _prefectureList.Where(x => x.id == _mOwnCompanies.m_prefecture_id).FirstOrDefault();

                    // 新規、更新のみの場合、売上締日は変更不可
                    if (_mOwnCompanies.t_project_bases_count >= 1 || _mOwnCompanies.t_purchase_bases_count >= 1 || _mOwnCompanies.m_budget_own_company_count >= 1 || _mOwnCompanies.m_budget_department_count >= 1 || _mOwnCompanies.m_budget_staff_count >= 1)
                    {
                        // Once any project, purchase or budget count is at least one, the closing
                        // month is disabled. This line only ever turns the flag off; otherwise the
                        // flag keeps whatever value the incoming instance carries.
                        // OperationDateStart reads the same flag to decide whether to recompute
                        // the start date.
                        _mOwnCompanies.disp_receivable_cclosing_month_enable = false;
                    }

                    // SizeSet decodes the logo and seal base64 into the size captions and raises
                    // its own change notification before the one below.
                    SizeSet();
                    RaisePropertyChanged(nameof(m_own_companies));
                }
            }
        }

        /// <summary>
        /// Selected row of the file grid. Upload_File, Download_File and Save_FileName read it
        /// without a null check, so they rely on a row being selected. Only the delete command
        /// checks for null first.
        /// </summary>
        public m_own_company_file_management SelectedFile
        {
            get
            {
                return _selectedFile;
            }
            set
            {
                if (_selectedFile != value)
                {
                    _selectedFile = value;
                    RaisePropertyChanged(nameof(SelectedFile));
                }
            }
        }


        /// <summary>
        /// Condition object passed to the trade-condition dialog. SystemNameTradeConditionSearch
        /// fills the backing field directly and then reads it back through this property.
        /// </summary>
        public m_system_names mSystemNameCondition
        {
            get
            {
                return _mSystemNameCondition;
            }
            set
            {
                if (_mSystemNameCondition != value)
                {
                    _mSystemNameCondition = value;
                    RaisePropertyChanged(nameof(mSystemNameCondition));
                }
            }
        }

        private object _selectedReceivableCclosingMonth;
        /// <summary>
        /// Accepts two shapes. A KeyValuePair&lt;string, string&gt; comes from the combo box; any
        /// other object is a raw code from the m_own_companies setter. The model's closing month is
        /// reset to null first, so an unparsable key or an unmatched code leaves the record without
        /// a closing month.
        /// </summary>
        public object SelectedReceivableCclosingMonth
        {
            get
            {
                return _selectedReceivableCclosingMonth;
            }
            set
            {
                if (_selectedReceivableCclosingMonth != value)
                {
                    _mOwnCompanies.receivable_cclosing_month = default(byte?);

                    if (value != null)
                    {
                        // Exact type check for a combo item. Its key is parsed as a byte and
                        // stored. Example: key "12" stores 12, while "abc" or "300" fails TryParse
                        // and the field stays null.
                        if (value.GetType() == typeof(KeyValuePair<string, string>))
                        {
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                byte b = 0;
                                if (byte.TryParse(((KeyValuePair<string, string>)value).Key, out b))
                                {
                                    _mOwnCompanies.receivable_cclosing_month = b;
                                }
                            }

                            // The save buttons depend on the model passing validation, so their
                            // CanExecute is re-queried after a user pick.
                            RaiseCanExecuteChanged();
                        }
                        else
                        {
                            // Raw-code path. The backing field holds a boxed 0 until a matching
                            // key replaces it with the list's own pair.
                            _selectedReceivableCclosingMonth = 0;
                            // value.ToString() is compared with each key by ordinal string
                            // equality. Example: byte 4 gives "4". The cast requires the list to
                            // be a dictionary of strings.
                            var selectedData = ((IDictionary<string, string>)ReceivableCclosingMonthList).Where(x => x.Key.Equals(value.ToString())); // 検索用区分
                            if (selectedData != null && selectedData.Any())
                            {
                                KeyValuePair<string, string> model = selectedData.FirstOrDefault();
                                _selectedReceivableCclosingMonth = new KeyValuePair<string, string>(model.Key, model.Value);
                                // The stored value is reparsed from the matched key. byte.Parse
                                // throws if that key is not a number in byte range.
                                _mOwnCompanies.receivable_cclosing_month = byte.Parse(model.Key);
                            }
                        }
                    }

                    // Notification is raised on every path through the setter, including when it
                    // is given null.
                    RaisePropertyChanged(nameof(SelectedReceivableCclosingMonth));
                }
            }
        }

        private object _selectedClosingDate;

        /// <summary>
        /// Same two-shape handling as SelectedReceivableCclosingMonth, writing closing_date_kubun.
        /// It goes through the m_own_companies property, which returns the same _mOwnCompanies
        /// instance.
        /// </summary>
        public object SelectedClosingDate
        {
            get
            {
                return _selectedClosingDate;
            }
            set
            {
                if (_selectedClosingDate != value)
                {
                    this.m_own_companies.closing_date_kubun = default(byte?);

                    if (value != null)
                    {
                        if (value.GetType() == typeof(KeyValuePair<string, string>))
                        {
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                byte b = 0;
                                if (byte.TryParse(((KeyValuePair<string, string>)value).Key, out b))
                                {
                                    _mOwnCompanies.closing_date_kubun = b;
                                }
                            }

                            RaiseCanExecuteChanged();
                        }
                        else
                        {
                            // Raw-code path for the closing date. The list has no key "0", so a
                            // stored 0 falls through and leaves the model null.
                            _selectedClosingDate = 0;
                            var selectedData = ((IDictionary<string, string>)ClosingDateKubunList).Where(x => x.Key.Equals(value.ToString())); // 検索用区分
                            if (selectedData != null && selectedData.Any())
                            {
                                KeyValuePair<string, string> model = selectedData.FirstOrDefault();
                                _selectedClosingDate = new KeyValuePair<string, string>(model.Key, model.Value);
                                this.m_own_companies.closing_date_kubun = byte.Parse(model.Key);
                            }
                        }
                    }

                    RaisePropertyChanged(nameof(SelectedClosingDate));
                }
            }
        }

        private object _selectedPaymentMonth;
        /// <summary>
        /// Same two-shape handling, writing payment_month. A combo pick re-queries the save
        /// buttons; a raw code only maps the selection.
        /// </summary>
        public object SelectedPaymentMonth
        {
            get
            {
                return _selectedPaymentMonth;
            }
            set
            {
                if (_selectedPaymentMonth != value)
                {
                    _mOwnCompanies.payment_month = default(byte?);

                    if (value != null)
                    {
                        if (value.GetType() == typeof(KeyValuePair<string, string>))
                        {
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                byte b = 0;
                                if (byte.TryParse(((KeyValuePair<string, string>)value).Key, out b))
                                {
                                    _mOwnCompanies.payment_month = b;
                                }
                            }

                            RaiseCanExecuteChanged();
                        }
                        else
                        {
                            _selectedPaymentMonth = 0;
                            var selectedData = ((IDictionary<string, string>)PaymentMonthList).Where(x => x.Key.Equals(value.ToString())); // 検索用区分
                            if (selectedData != null && selectedData.Any())
                            {
                                KeyValuePair<string, string> model = selectedData.FirstOrDefault();
                                _selectedPaymentMonth = new KeyValuePair<string, string>(model.Key, model.Value);
                                _mOwnCompanies.payment_month = byte.Parse(model.Key);
                            }
                        }
                    }

                    RaisePropertyChanged(nameof(SelectedPaymentMonth));
                }
            }
        }

        private object _selectedPaymentDay;
        /// <summary>
        /// Same two-shape handling, writing payment_day as a byte parsed from the key.
        /// </summary>
        public object SelectedPaymentDay
        {
            get
            {
                return _selectedPaymentDay;
            }
            set
            {
                if (_selectedPaymentDay != value)
                {
                    _mOwnCompanies.payment_day = default(byte?);

                    if (value != null)
                    {
                        if (value.GetType() == typeof(KeyValuePair<string, string>))
                        {
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                byte b = 0;
                                if (byte.TryParse(((KeyValuePair<string, string>)value).Key, out b))
                                {
                                    _mOwnCompanies.payment_day = b;
                                }
                            }

                            RaiseCanExecuteChanged();
                        }
                        else
                        {
                            _selectedPaymentDay = 0;
                            var selectedData = ((IDictionary<string, string>)PaymentDayList).Where(x => x.Key.Equals(value.ToString())); // 検索用区分
                            if (selectedData != null && selectedData.Any())
                            {
                                KeyValuePair<string, string> model = selectedData.FirstOrDefault();
                                _selectedPaymentDay = new KeyValuePair<string, string>(model.Key, model.Value);
                                _mOwnCompanies.payment_day = byte.Parse(model.Key);
                            }
                        }
                    }

                    RaisePropertyChanged(nameof(SelectedPaymentDay));
                }
            }
        }

        private object _selecteddeposit_type1;

        /// <summary>
        /// Deposit type for bank slot 1. This follows the closing-month pattern but parses the key
        /// as an int and writes deposit_type1.
        /// </summary>
        public object Selecteddeposit_type1
        {
            get
            {
                return _selecteddeposit_type1;
            }
            set
            {
                if (_selecteddeposit_type1 != value)
                {
                    _mOwnCompanies.deposit_type1 = default(int?);
                    if (value != null)
                    {
                        if (value.GetType() == typeof(KeyValuePair<string, string>))
                        {
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int i = 0;
                                if (int.TryParse(((KeyValuePair<string, string>)value).Key, out i))
                                {
                                    _mOwnCompanies.deposit_type1 = i;
                                }
                            }
                            RaiseCanExecuteChanged();
                        }
                        else
                        {
                            // Raw-code path used while loading. Example: a stored 2 matches key
                            // "2", and deposit_type1 is set back to 2 through int.Parse.
                            _selecteddeposit_type1 = 0;
                            var selectedData = ((IDictionary<string, string>)DepositTypeList).Where(x => x.Key.Equals(value.ToString())); // 検索用区分
                            if (selectedData != null && selectedData.Any())
                            {
                                KeyValuePair<string, string> model = selectedData.FirstOrDefault();
                                _selecteddeposit_type1 = new KeyValuePair<string, string>(model.Key, model.Value);
                                _mOwnCompanies.deposit_type1 = int.Parse(model.Key);
                            }
                        }
                    }
                    // Unlike the closing and payment selectors, this one marks the record changed
                    // on every accepted value, including values set while loading. SetData clears
                    // the flag afterwards.
                    _mOwnCompanies.IsChanged = true;
                    RaisePropertyChanged(nameof(Selecteddeposit_type1));
                }
            }
        }

        private object _selecteddeposit_type2;

        /// <summary>
        /// Deposit type for bank slot 2, handled the same way as slot 1 and also marking the record
        /// changed.
        /// </summary>
        public object Selecteddeposit_type2
        {
            get
            {
                return _selecteddeposit_type2;
            }
            set
            {
                if (_selecteddeposit_type2 != value)
                {
                    _mOwnCompanies.deposit_type2 = default(int?);
                    if (value != null)
                    {
                        if (value.GetType() == typeof(KeyValuePair<string, string>))
                        {
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int i = 0;
                                if (int.TryParse(((KeyValuePair<string, string>)value).Key, out i))
                                {
                                    _mOwnCompanies.deposit_type2 = i;
                                }
                            }
                            RaiseCanExecuteChanged();
                        }
                        else
                        {
                            _selecteddeposit_type2 = 0;
                            var selectedData = ((IDictionary<string, string>)DepositTypeList).Where(x => x.Key.Equals(value.ToString())); // 検索用区分
                            if (selectedData != null && selectedData.Any())
                            {
                                KeyValuePair<string, string> model = selectedData.FirstOrDefault();
                                _selecteddeposit_type2 = new KeyValuePair<string, string>(model.Key, model.Value);
                                _mOwnCompanies.deposit_type2 = int.Parse(model.Key);
                            }
                        }
                    }
                    _mOwnCompanies.IsChanged = true;
                    RaisePropertyChanged(nameof(Selecteddeposit_type2));
                }
            }
        }

        private object _selecteddeposit_type3;

        /// <summary>
        /// Deposit type for bank slot 3, handled the same way as slot 1 and also marking the record
        /// changed.
        /// </summary>
        public object Selecteddeposit_type3
        {
            get
            {
                return _selecteddeposit_type3;
            }
            set
            {
                if (_selecteddeposit_type3 != value)
                {
                    _mOwnCompanies.deposit_type3 = default(int?);
                    if (value != null)
                    {
                        if (value.GetType() == typeof(KeyValuePair<string, string>))
                        {
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int i = 0;
                                if (int.TryParse(((KeyValuePair<string, string>)value).Key, out i))
                                {
                                    _mOwnCompanies.deposit_type3 = i;
                                }
                            }
                            RaiseCanExecuteChanged();
                        }
                        else
                        {
                            _selecteddeposit_type3 = 0;
                            var selectedData = ((IDictionary<string, string>)DepositTypeList).Where(x => x.Key.Equals(value.ToString())); // 検索用区分
                            if (selectedData != null && selectedData.Any())
                            {
                                KeyValuePair<string, string> model = selectedData.FirstOrDefault();
                                _selecteddeposit_type3 = new KeyValuePair<string, string>(model.Key, model.Value);
                                _mOwnCompanies.deposit_type3 = int.Parse(model.Key);
                            }
                        }
                    }
                    _mOwnCompanies.IsChanged = true;
                    RaisePropertyChanged(nameof(Selecteddeposit_type3));
                }
            }
        }

        /// <summary>
        /// 代表者名フラグ
        /// </summary>
        public System.Byte PrintRepresentativeNameFlagChecked
        {
            // Reads straight from the model, with no backing field. After the model is replaced,
            // the view only sees the new value once RaisePropertyChangedForPrintFlag runs.
            get => m_own_companies.print_representative_name_flag;
            set
            {
                // Flag number 1 in isUpperLimitPrintFlag. When six of the other eleven flags are
                // set, E0141 is shown and the early return leaves the model untouched and raises
                // no notification.
                if (this.isUpperLimitPrintFlag(1))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_representative_name_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintRepresentativeNameFlagChecked));
            }
        }

        /// <summary>
        /// 登録番号フラグ
        /// </summary>
        public System.Byte PrintInvoiceNumberFlagChecked
        {
            // Invoice-number print flag, number 2 in the limit check. It follows the same rule as
            // the representative-name flag.
            get => m_own_companies.print_invoice_number_flag;
            set
            {
                // Six or more other flags set blocks this change with E0141.
                if (this.isUpperLimitPrintFlag(2))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_invoice_number_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintInvoiceNumberFlagChecked));
            }
        }

        /// <summary>
        /// 郵便番号フラグ
        /// </summary>
        public System.Byte PrintPostalCodeFlagChecked
        {
            // Postal-code print flag, number 3 in the limit check. An accepted change marks the
            // record changed and notifies the view.
            get => m_own_companies.print_postal_code_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(3))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_postal_code_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintPostalCodeFlagChecked));
            }
        }

        /// <summary>
        ///  住所１フラグ
        /// </summary>
        public System.Byte PrintAddress1FlagChecked
        {
            // First address print flag, number 4 in the limit check.
            get => m_own_companies.print_address1_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(4))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_address1_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintAddress1FlagChecked));
            }
        }

        /// <summary>
        /// 住所２フラグ
        /// </summary>
        public System.Byte PrintAddress2FlagChecked
        {
            // Second address print flag, number 5 in the limit check.
            get => m_own_companies.print_address2_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(5))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_address2_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintAddress2FlagChecked));
            }
        }

        /// <summary>
        /// Tel/Faxフラグ
        /// </summary>
        public System.Byte PrintTelFaxFlagChecked
        {
            // Phone and fax print flag, number 6 in the limit check.
            get => m_own_companies.print_tel_fax_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(6))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_tel_fax_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintTelFaxFlagChecked));
            }
        }

        /// <summary>
        /// 会社情報１フラグ
        /// </summary>
        public System.Byte PrintOwnCompaniesInfo1FlagChecked
        {
            // Company info 1 print flag, number 7 in the limit check.
            get => m_own_companies.print_own_companies_info1_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(7))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_own_companies_info1_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo1FlagChecked));
            }
        }

        /// <summary>
        /// 会社情報２フラグ
        /// </summary>
        public System.Byte PrintOwnCompaniesInfo2FlagChecked
        {
            // Company info 2 print flag, number 8 in the limit check.
            get => m_own_companies.print_own_companies_info2_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(8))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_own_companies_info2_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo2FlagChecked));
            }
        }

        /// <summary>
        /// 会社情報３フラグ
        /// </summary>
        public System.Byte PrintOwnCompaniesInfo3FlagChecked
        {
            // Company info 3 print flag, number 9 in the limit check.
            get => m_own_companies.print_own_companies_info3_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(9))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_own_companies_info3_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo3FlagChecked));
            }
        }

        /// <summary>
        /// 会社情報４フラグ
        /// </summary>
        public System.Byte PrintOwnCompaniesInfo4FlagChecked
        {
            // Company info 4 print flag, number 10 in the limit check.
            get => m_own_companies.print_own_companies_info4_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(10))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_own_companies_info4_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo4FlagChecked));
            }
        }

        /// <summary>
        /// 会社情報5フラグ
        /// </summary>
        public System.Byte PrintOwnCompaniesInfo5FlagChecked
        {
            // Company info 5 print flag, number 11 in the limit check.
            get => m_own_companies.print_own_companies_info5_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(11))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_own_companies_info5_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo5FlagChecked));
            }
        }

        /// <summary>
        /// 会社情報6フラグ
        /// </summary>
        public System.Byte PrintOwnCompaniesInfo6FlagChecked
        {
            // Company info 6 print flag, number 12 and the last in the limit check.
            get => m_own_companies.print_own_companies_info6_flag;
            set
            {
                if (this.isUpperLimitPrintFlag(12))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0141, null, MessageBoxDefaultButton.Button1);
                    return;
                }
                m_own_companies.print_own_companies_info6_flag = value;
                _mOwnCompanies.IsChanged = true;
                RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo6FlagChecked));
            }
        }

        /// <summary>
        /// チェック済み再帰上限チェック
        /// </summary>
        /// <param name="flagNo"></param>
        /// <returns></returns>
        private bool isUpperLimitPrintFlag(int flagNo)
        {
            // Sums the byte values of every print flag except the one numbered flagNo, so the flag
            // being edited never counts against itself. Example: flagNo 3 with flags 1, 2, 4, 5
            // and 6 at 1 gives cnt 5, below the limit, so the change goes through. With flag 7
            // also set, cnt is 6 and the change is refused.
            int cnt = 0;
            cnt += flagNo != 1 ? m_own_companies.print_representative_name_flag : 0;
            cnt += flagNo != 2 ? m_own_companies.print_invoice_number_flag : 0;
            cnt += flagNo != 3 ? m_own_companies.print_postal_code_flag : 0;
            cnt += flagNo != 4 ? m_own_companies.print_address1_flag : 0;
            cnt += flagNo != 5 ? m_own_companies.print_address2_flag : 0;
            cnt += flagNo != 6 ? m_own_companies.print_tel_fax_flag : 0;
            cnt += flagNo != 7 ? m_own_companies.print_own_companies_info1_flag : 0;
            cnt += flagNo != 8 ? m_own_companies.print_own_companies_info2_flag : 0;
            cnt += flagNo != 9 ? m_own_companies.print_own_companies_info3_flag : 0;
            cnt += flagNo != 10 ? m_own_companies.print_own_companies_info4_flag : 0;
            cnt += flagNo != 11 ? m_own_companies.print_own_companies_info5_flag : 0;
            cnt += flagNo != 12 ? m_own_companies.print_own_companies_info6_flag : 0;

            // With flags held at 0 or 1, this keeps at most six of the twelve set together. The
            // sixth can still be set, but a seventh sees six others and is refused.
            return cnt >= 6;
        }

        /// <summary>
        /// フラグ変更の通知
        /// </summary>
        private void RaisePropertyChangedForPrintFlag()
        {
            // The twelve flag properties have no backing fields, and replacing the model raises
            // only m_own_companies. SetData calls this so that every checkbox rereads its flag.
            RaisePropertyChanged(nameof(this.PrintRepresentativeNameFlagChecked));
            RaisePropertyChanged(nameof(this.PrintInvoiceNumberFlagChecked));
            RaisePropertyChanged(nameof(this.PrintPostalCodeFlagChecked));
            RaisePropertyChanged(nameof(this.PrintAddress1FlagChecked));
            RaisePropertyChanged(nameof(this.PrintAddress2FlagChecked));
            RaisePropertyChanged(nameof(this.PrintTelFaxFlagChecked));
            RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo1FlagChecked));
            RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo2FlagChecked));
            RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo3FlagChecked));
            RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo4FlagChecked));
            RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo5FlagChecked));
            RaisePropertyChanged(nameof(this.PrintOwnCompaniesInfo6FlagChecked));
        }

        /// <summary>
        /// 保存ボタンの共通処理
        /// </summary>
        /// <param name="isForceClose"></param>
        private void SaveButtonAction(Boolean isForceClose)
        {
            //パネル入力ログ
            AddOperationLog(myWindowName, "Save", FormTitle + "登録");
            //isForceCloseをパラメータに追加してSaveメソッドに渡す

            //判定
            if (IsBusy == false)
            { 
                // Nothing happens at all while IsBusy is set. A postal-code lookup still running
                // keeps its name in LostFocusSearchingList, so saving is refused with E0054
                // listing those names. The record is therefore not posted before the lookup fills
                // in the address and prefecture.
                if (LostFocusSearchingList.Count() > 0)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(
                        ShowMessage.GetErrorMessage(
                            MessageError.E0054
                            , new string[]
                            {
                                                    string.Join(",",LostFocusSearchingList.ToArray())
                                                    , ""
                            }
                        )
                    );

                    ShowMessage.ShowMessages(
                        errMsgList
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Hand
                        , MessageBoxDefaultButton.Button1);
                    return;
                }
                // isForceClose only changes what Save does after a successful post: close the
                // window, or reload the record.
                Save(isForceClose);
            }             
        }

        /// <summary>
        /// 保存ボタン
        /// </summary>
        private ViewModelCommand _saveCommand;
        /// <summary>
        /// Enabled only when the model passes IsRegistValid and the base-class control check allows
        /// it. RaiseCanExecuteChanged re-queries this whenever a watched field changes.
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new ViewModelCommand(
                        () => {
                            //保存ボタンの共通処理
                            SaveButtonAction(false);
                        },
                        () => {
                            return (
                                IsCanExecValidateCheck()
                                && IsCanControlCheck()
                                );
                        });
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// 保存&閉じるボタン
        /// </summary>
        private ViewModelCommand _saveAndCloseCommand;
        /// <summary>
        /// Same rule as SaveCommand, plus IsEnabledExtraSaveButton, so it is disabled when the
        /// screen was opened as a dialog.
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (_saveAndCloseCommand == null)
                {
                    _saveAndCloseCommand = new ViewModelCommand(
                        () => {
                            //保存&閉じるボタンの共通処理
                            SaveButtonAction(true);
                        },
                        () => {
                            return (
                                IsEnabledExtraSaveButton
                                && IsCanExecValidateCheck()
                                && IsCanControlCheck()
                                );
                        });
                }
                return _saveAndCloseCommand;
            }
        }

        /// <summary>
        /// The opposite of IsFromDialog. It is read only by the save-and-close CanExecute.
        /// </summary>
        public bool IsEnabledExtraSaveButton
        {
            get
            {
                return !IsFromDialog;
            }
        }
        /// <summary>
        /// Close is enabled only for a stored record. id 0 means no record was loaded, since
        /// SetData keeps the default model when the API returns an empty array.
        /// </summary>
        private bool IsCanCloseValidateCheck()
        {
            var rtnFlg = false;

            // IDが0以外なら登録済み
            if (_mOwnCompanies.id != 0)
            {
                rtnFlg = true;
            }
            return rtnFlg;
        }
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// Stores the return value and then closes, so the value is in place before the window goes
        /// away.
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(
                        () => {
                            // Return code and processing flag only; no data object is passed back.
                            SetReturnProperty(_returnType, ProcessingFlag);
                            CloseClick(myWindowName);
                        },
                        () => {
                            // 登録済み？
                            return IsCanCloseValidateCheck();
                        });
                }
                return _closeCommand;
            }
        }
        /// <summary>
        /// The screen counts as being edited when the company record, or any row of the
        /// attached-file list, has IsChanged set. A null file list counts as unchanged.
        /// </summary>
        public override Boolean IsEditing()
        {
            var ownCompIsChanged = false;
            if (_mOwnCompanies.m_own_file_management != null)
            {
                ownCompIsChanged = _mOwnCompanies.m_own_file_management.Where(x => x.IsChanged).Count() > 0;
            }
            // Non-short-circuit | on two bools gives the same result as ||.
            return _mOwnCompanies.IsChanged | ownCompIsChanged;
        }

        #region ファイル管理  
        /// <summary>
        /// アップロード
        /// </summary>
        private ICommand _uploadCommand;
        /// <summary>
        /// A new command object is built on every get, unlike the lazily cached commands. The
        /// operation is logged even when busy, and the upload runs only when IsBusy is false.
        /// </summary>
        public ICommand UploadCommand
        {
            get
            {
                _uploadCommand = new ViewModelCommand(
                    () =>
                    {
                        //ファイルアップロード
                        AddOperationLog(myWindowName, "Upload", FormTitle + "ファイルアップロード");
                        if (IsBusy == false)
                        {
                            Upload_File();
                        }
                    }
                );

                return _uploadCommand;

            }
        }

        /// <summary>
        /// ダウンロードボタン
        /// </summary>
        private ICommand _downloadCommand;
        /// <summary>
        /// Rebuilt on every get like UploadCommand. It logs first and downloads only when not busy.
        /// </summary>
        public ICommand DownloadCommand
        {
            get
            {
                _downloadCommand = new ViewModelCommand(
                    () =>
                    {
                        //ファイルダウンロード
                        AddOperationLog(myWindowName, "Download", FormTitle + "ファイルダウンロード");
                        if (IsBusy == false)
                        {
                            Download_File();
                        }
                    });

                return _downloadCommand;
            }
        }

        /// <summary>
        /// 再読込ボタンボタン
        /// </summary>
        private ViewModelCommand _reloadCommand;
        /// <summary>
        /// Reloads only the file list, through SearchFile. The company record itself is not fetched
        /// again.
        /// </summary>
        public ViewModelCommand ReloadCommand
        {
            get
            {
                if (_reloadCommand == null)
                {
                    _reloadCommand = new ViewModelCommand(
                        () => {
                            //再読込
                            Reload();
                    });
                }
                return _reloadCommand;
            }
        }

        /// <summary>
        /// 行挿入（上）ボタン
        /// </summary> 
        private ViewModelCommand _addRowTopCommand;
        /// <summary>
        /// Inserts a new file row above the selected stored row, or at the top of the list.
        /// </summary>
        public ViewModelCommand AddRowTopCommand
        {
            get
            {
                if (_addRowTopCommand == null)
                {
                    _addRowTopCommand = new ViewModelCommand(
                        () => {
                            AddRowTop();
                    });
                }
                return _addRowTopCommand;
            }
        }

        /// <summary>
        /// 行挿入（下）ボタン
        /// </summary>
        private ViewModelCommand _addRowBottomCommand;
        /// <summary>
        /// Inserts a new file row below the selected stored row. With no stored row selected, the
        /// new row ends at index 0.
        /// </summary>
        public ViewModelCommand AddRowBottomCommand
        {
            get
            {
                if (_addRowBottomCommand == null)
                {
                    _addRowBottomCommand = new ViewModelCommand(
                        () => {
                            AddRowBottom();
                        });
                }
                return _addRowBottomCommand;
            }
        }

        /// <summary>
        /// 行削除ボタン
        /// </summary>
        private ViewModelCommand _deleteRowCommand;
        /// <summary>
        /// Rebuilt on every get. A missing selection shows E0013. After confirmation, rows never
        /// stored (id 0) are removed locally, and stored rows are deleted through the API by
        /// DeleteFile.
        /// </summary>
        public ViewModelCommand DeleteRowCommand
        {
            get
            {
                _deleteRowCommand = new ViewModelCommand(
                    () => {
                        if (IsBusy == false)
                        {
                            if (SelectedFile == null)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0013, null, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            if (ShowMessage.OpenDeleteConfirmDialg("証明書・許可書") == System.Windows.Forms.DialogResult.Yes)
                            {
                                // 未登録の場合、グリッドから削除する
                                if (SelectedFile.id == 0)
                                {
                                    // Keeps every row whose id or name differs from the selection,
                                    // so only id-0 rows that share the selected name_value are
                                    // dropped. Example: new rows named A and B, deleting A, keep
                                    // only B; two new rows both named A would both go.
                                    _mOwnCompanies.m_own_file_management =
                                                 _mOwnCompanies.m_own_file_management.Where(x => x.id != this.SelectedFile.id || x.name_value != this.SelectedFile.name_value).ToList();
                                }
                                // そうでない場合、DBを削除する
                                else
                                {
                                    DeleteFile();
                                }
                            }
                        }
                    });
                return _deleteRowCommand;
            }
        }


        /// <summary>
        /// 郵便番号存在チェック
        /// </summary>
        private ViewModelCommand _existsPostsCommand;
        /// <summary>
        /// Looks up the typed postal code. It is skipped while IsBusy is set.
        /// </summary>
        public ViewModelCommand ExistsPostsCommand
        {
            get
            {
                if (_existsPostsCommand == null)
                {
                    _existsPostsCommand = new ViewModelCommand(
                        () => {
                            //郵便番号存在チェック
                            if (IsBusy == false)
                            {
                                SetPostalCodesData();
                            }

                        });
                }
                return _existsPostsCommand;
            }
        }

        /// <summary>
        /// 郵便番号検索
        /// </summary>
        private ViewModelCommand _postalCodesSearchCommand;
        /// <summary>
        /// Opens the postal-code reference window. There is no busy check here.
        /// </summary>
        public ViewModelCommand PostalCodesSearchCommand
        {
            get
            {
                if (_postalCodesSearchCommand == null)
                {
                    _postalCodesSearchCommand = new ViewModelCommand(
                        () => {
                            // 郵便番号参照の起動
                            OpenRefPostalCodesWindow();
                        });
                }
                return _postalCodesSearchCommand;
            }
        }

        /// <summary>
        /// FAX番号コピー
        /// </summary>
        private ViewModelCommand _faxOverWrite;
        /// <summary>
        /// Copies the phone number over the fax number, replacing whatever fax was entered.
        /// </summary>
        public ViewModelCommand FaxOverWrite
        {
            get
            {
                if (_faxOverWrite == null)
                {
                    _faxOverWrite = new ViewModelCommand(
                        () =>
                        {
                            m_own_companies.fax_number = m_own_companies.tell_number;
                        });
                }
                return _faxOverWrite;
            }
        }

        /// <summary>
        /// 取引種別参照ボタン
        /// </summary>
        private ViewModelCommand _systemNameTradeConditionSearchCommand;
        /// <summary>
        /// Opens the trade-condition lookup, which writes its choice into trading_condition.
        /// </summary>
        public ViewModelCommand SystemNameTradeConditionSearchCommand
        {
            get
            {
                if (_systemNameTradeConditionSearchCommand == null)
                {
                    _systemNameTradeConditionSearchCommand = new ViewModelCommand(
                        SystemNameTradeConditionSearch);
                }
                return _systemNameTradeConditionSearchCommand;
            }
        }

        /// <summary>
        /// ロゴクリア
        /// </summary>
        private ViewModelCommand _logoClearCommand;
        /// <summary>
        /// Clears every logo representation and both of its size captions. It sets the captions to
        /// null rather than the empty labels SizeSet would produce, and marks the record changed so
        /// IsEditing and the save path see it.
        /// </summary>
        public ViewModelCommand LogoClearCommand
        {
            get
            {
                if (_logoClearCommand == null)
                {
                    _logoClearCommand = new ViewModelCommand(
                        () =>
                        {
                            m_own_companies.logo_image_base64 = null;
                            m_own_companies.logo_image_image = null;
                            m_own_companies.logo_image_temp = null;
                            m_own_companies.logo_image = null;
                            m_own_companies.ImageSize = null;
                            m_own_companies.DataSize = null;
                            m_own_companies.IsChanged = true;
                        });
                }
                return _logoClearCommand;
            }
        }

        /// <summary>
        /// 担当者印クリアボタン
        /// </summary>
        private ViewModelCommand _companyDialogClearCommand;
        /// <summary>
        /// Clears the company seal image, its captions and its temp path, and marks the record
        /// changed. It works the same way as the logo clear.
        /// </summary>
        public ViewModelCommand CompanyDialogClearCommand
        {
            get
            {
                if (_companyDialogClearCommand == null)
                {
                    _companyDialogClearCommand = new ViewModelCommand(
                        () =>
                        {
                            m_own_companies.company_seal_image_base64 = null;
                            m_own_companies.company_seal_image_image = null;
                            m_own_companies.company_seal_image_temp = null;
                            m_own_companies.company_seal_image = null;
                            m_own_companies.CompanyImageSize = null;
                            m_own_companies.CompanyDataSize = null;
                            m_own_companies.IsChanged = true;
                        });
                }
                return _companyDialogClearCommand;
            }
        }
        #endregion

        /// <summary>
        /// Re-queries only the two save commands. CloseCommand is refreshed separately at the end
        /// of SetData.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            SaveCommand.RaiseCanExecuteChanged();
            SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Binds a PropertyChangedEventListener to the instance held in _mOwnCompanies at call
        /// time. A later replacement is not followed, which is why SetData calls this again after
        /// deserializing. Each watched field re-queries the save buttons when it changes.
        /// </summary>
        private void SetListner()
        {
            var l1 = new PropertyChangedEventListener(_mOwnCompanies);
            l1.RegisterHandler(() => _mOwnCompanies.company_name_1, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.company_name_2, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.company_short_name, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.postal_code, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.m_prefecture_id, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.address_1, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.address_2, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.representative_name, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.tell_number, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.fax_number, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.email, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.url_address, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.closing_date_kubun, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.payment_month, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.payment_day, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.sales_gross_profit_rate, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.average_labor_cost_rate, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.social_insurance_charge_rate, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.average_daily_price, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.bank_account_name1, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.bank_account_number1, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.bank_account_name2, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.bank_account_number2, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.bank_account_name3, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.bank_account_number3, (s, e) => { RaiseCanExecuteChanged(); });
            l1.RegisterHandler(() => _mOwnCompanies.operation_date_start, (s, e) => { RaiseCanExecuteChanged(); });
            // Changing the closing month also recomputes operation_date_start through
            // OperationDateStart.
            l1.RegisterHandler(() => _mOwnCompanies.receivable_cclosing_month, (s, e) => 
            {
                RaiseCanExecuteChanged();
                _mOwnCompanies.operation_date_start = OperationDateStart;
            });
        }

        /// <summary>
        /// 自社検索
        /// </summary>
        private void SearchOwnCompany()
        {
            // Fetches the company detail and branches on the result. A fault shows E0070. A 404
            // disables the other tabs and shows I0022. Statuses in the server-error and
            // client-error categories show E0033 with the API message. Anything else hands the
            // body to SetData. The 404 test comes before the client-error test, so a 404 gets its
            // own handling.
            var service = new OwnCompanyServices();
            ApiResultModel result = new ApiResultModel();
            // result is captured by the lambda and read in the continuation after WhenAll
            // completes, by which time the task has assigned it.
            var taskWaitAllArray = new Task[] {
                Task.Run(async() => { result = await service.GetOwnCompanyDetailAllAsync();})
            };
            var resultTask = Task.WhenAll(taskWaitAllArray).ContinueWith((taskResult) =>
            {
                // Each message box below is marshalled through CurrentDispatcher.Invoke, so it
                // runs on the thread that created the view model.
                if (taskResult.IsCompleted)
                {
                    // IsCompleted is also true for a faulted task, so this inner test is what
                    // catches an exception thrown by the service call.
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode == 404)
                    {
                        // The view model's type name is matched against each tab's DataContext
                        // string. Tabs whose DataContext string does not contain that name are
                        // disabled, and a successful Save re-enables every tab.
                        var className = this.GetType().Name;
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            foreach (TabItemEx tab in Tabs)
                            {
                                var baseWindow = (FrameworkElement)(((ContentControl)tab).Content);
                                if (!baseWindow.DataContext.ToString().Contains(className))
                                {
                                    tab.IsEnabled = false;
                                }
                            }
                            ShowMessage.ShowInfoMessages(MessageInformation.I0022, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ServerError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { "検索" }
                                                                  ));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ClientError)
                    {
                        // For client errors the first message carries the status code. The API's
                        // own error text follows, or E0070 when the API gave none.
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { result.StatusCode.ToString() }
                                                                  ));
                        // APIのエラーを先に検索用のエラーで上書きし、エラーが無いかを確認。
                        // エラーが取得できなければAPIのエラーを確認する
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else
                    {
                        // SetData is started and not awaited. The return skips the IsBusy reset
                        // below, so the busy state lasts until SetData clears it itself.
                        SetData(result.ResponseBody);
                        return;
                    }
                }
                // Reached by the fault, 404 and error branches, never by the success branch.
                IsBusy = false;
            });
        }

        /// <summary>
        /// 取得した自社情報デーテをモデルにセット
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        private async Task SetData(String body)
        {
            // An empty JSON array means no own-company record exists yet. The model keeps its
            // defaults and IsBusy is cleared here.
            if ("[]".Equals(body))
            {
                //データがない場合
                IsBusy = false;
                return;
            }

            // 銀行一覧
            _bankList = await new CommonUtility().GetBankListAsync(true);

            // The body may be a single object or an array. A failed object parse falls back to a
            // list and takes its first element, and an empty or null list leaves the model as it
            // was.
            try
            {
                // Assigning through the property runs the mapping setter, which needs _bankList
                // from the line above to resolve bank names and codes.
                m_own_companies = JsonConvert.DeserializeObject<m_own_companies>(body);
            }
            catch
            {
                var listtemp = JsonConvert.DeserializeObject<List<m_own_companies>>(body);
                if (listtemp != null && listtemp.Count > 0)
                {
                    m_own_companies = listtemp.FirstOrDefault();
                }
            }
            // Sets the logo radio flags from logo_layer while the record is loading, before it is
            // marked unchanged.
            getLogoLayer();

            // Shows who last updated the record and when. It reads from the default instance when
            // neither parse produced a record.
            SetLastUpdId(m_own_companies.updated_user
                       , m_own_companies.updated_at);
            // Re-attaches listeners to the fetched instance. Those attached from Initialize still
            // watch the instance that was current then.
            SetListner();
            // The deposit-type setters mark the record changed while it is mapped, so the flag is
            // reset here to make IsEditing false right after a load.
            m_own_companies.IsChanged = false;
            // Select with ToList is used only to force the side effect of clearing IsChanged on
            // every file row.
            m_own_companies.m_own_file_management.Select(x => x.IsChanged = false).ToList();
            RaisePropertyChanged(nameof(m_own_companies));
            RaisePropertyChangedForPrintFlag(); // 印刷フラグ変更の通知

            RaiseCanExecuteChanged();
            // Close depends on id, which no listener watches, so it is re-queried here once a
            // stored record may be in place.
            this._closeCommand.RaiseCanExecuteChanged();
            IsBusy = false;
        }

        /// <summary>
        /// ロゴ用に選択したファイルの値をセット
        /// </summary>
        private ViewModelCommand _dialogCommand;
        /// <summary>
        /// Reads the chosen file whole into memory and base64-encodes it. The result is kept only
        /// if Base64ImageConverter can turn it into an image; otherwise E0003 is shown and the
        /// model is left untouched.
        /// </summary>
        public ViewModelCommand DialogCommand
        {
            get
            {
                if (_dialogCommand == null)
                {
                    _dialogCommand = new ViewModelCommand(() =>
                    {
                        OpenFileDialog ofd = new OpenFileDialog();
                        ofd.Title = "画像選択";
                        ofd.InitialDirectory = @"C:\";
                        // The pattern part of the filter is *.*, so any file can be picked. The
                        // image check below is what rejects files that are not images.
                        ofd.Filter = "画像ファイル(*.img;*.png)|*.*";
                        //ダイアログを表示する
                        if (ofd.ShowDialog() == DialogResult.OK)
                        {
                            var fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read);
                            // The buffer is sized to the whole file length before the bytes are
                            // read.
                            var buffer = new byte[fs.Length];
                            fs.Read(buffer, 0, (int)fs.Length);
                            fs.Close();
                            string base64String = System.Convert.ToBase64String(buffer);
                            if (!checkImageFile(base64String))
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "画像ファイル" }, MessageBoxDefaultButton.Button1);
                                ofd.Dispose();
                                return;
                            }
                            // The temp path and the base64 data are set before SizeSet, so the
                            // size captions describe the new image.
                            _mOwnCompanies.logo_image_temp = ofd.FileName;
                            _mOwnCompanies.logo_image_base64 = base64String;
                            SizeSet();
                            // Marks the record changed so that IsEditing reports pending edits.
                            m_own_companies.IsChanged = true;
                        }

                        ofd.Dispose();
                    });
                }
                return _dialogCommand;
            }
        }


        /// <summary>
        /// ロゴ用として選択したbase64が画像に変換できるかを判定する
        /// </summary>
        /// <param name="base64string"></param>
        /// <returns></returns>
        private bool checkImageFile(string base64string)
        {
            // Any exception from the converter counts as not an image. A Convert call that returns
            // without throwing counts as valid, whatever it returns.
            Base64ImageConverter base64ImageConver = new Base64ImageConverter();
            try
            {
                base64ImageConver.Convert(base64string, null, null, null);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 分類が実印か認印だった場合に実行するコード
        /// </summary>
        private ViewModelCommand _companyDialogCommand;
        public ViewModelCommand CompanyDialogCommand
        {
            get
            {
                if (_companyDialogCommand == null)
                {
                    _companyDialogCommand = new ViewModelCommand(() =>
                    {
                        // Same picking and checking as the logo dialog, but the result goes into
                        // the company seal fields.
                        OpenFileDialog ofd = new OpenFileDialog();
                        ofd.Title = "画像選択";
                        ofd.InitialDirectory = @"C:\";
                        ofd.Filter = "画像ファイル(*.img;*.png)|*.*";
                        //ダイアログを表示する
                        if (ofd.ShowDialog() == DialogResult.OK)
                        {
                            var fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read);
                            var buffer = new byte[fs.Length];
                            fs.Read(buffer, 0, (int)fs.Length);
                            fs.Close();
                            string base64String = System.Convert.ToBase64String(buffer);
                            if (!checkImageFile(base64String))
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "画像ファイル" }, MessageBoxDefaultButton.Button1);
                                ofd.Dispose();
                                return;
                            }
                            // The seal's temp path and base64 data are stored, then SizeSet
                            // refreshes the seal captions together with the logo captions.
                            _mOwnCompanies.company_seal_image_temp = ofd.FileName;
                            _mOwnCompanies.company_seal_image_base64 = base64String;
                            SizeSet();
                            m_own_companies.IsChanged = true;
                        }

                        ofd.Dispose();
                    });
                }
                return _companyDialogCommand;
            }
        }

        /// <summary>
        /// Builds display captions for the logo and the seal from their base64 data. The caption
        /// shows the pixel height, then the width, then the size in KB or MB to two decimals.
        /// Example: 1,572,864 bytes is 1536 KB, which is at least 1024, so it shows as 1.50 MB;
        /// 51,200 bytes shows as 50.00 KB.
        /// </summary>
        public void SizeSet()
        {
            if (_mOwnCompanies.logo_image_base64 != null)
            {
                Byte[] imgByte = System.Convert.FromBase64String(_mOwnCompanies.logo_image_base64);
                var memoryStream = new MemoryStream(imgByte);
                // Image.FromStream throws when the decoded bytes are not an image, so the stored
                // base64 must hold a readable image.
                using (var image = System.Drawing.Image.FromStream(memoryStream))
                {
                    double w = image.Width;
                    double h = image.Height;
                    // Bytes divided by 1024 give KB, and one more division by 1024 gives MB once
                    // the value reaches 1024 KB.
                    double dataSize = imgByte.Length / 1024d; // kbyteへ変換
                    string dummyString = "KB";
                    if (dataSize >= 1024d)
                    {
                        dataSize = dataSize / 1024d;
                        dummyString = "MB";
                    }
                    _mOwnCompanies.ImageSize = "画像サイズ　: " + h.ToString() + " x " + w.ToString();
                    _mOwnCompanies.DataSize = "データサイズ   : " + dataSize.ToString("F2") + " " + dummyString;
                }
            }
            else
            {
                // With no logo, the captions keep their labels with nothing after the colon.
                _mOwnCompanies.ImageSize = "画像サイズ　:";
                _mOwnCompanies.DataSize = "データサイズ   :";
            }

            // The seal image gets the same decoding, measuring and KB or MB formatting as the
            // logo.
            if (_mOwnCompanies.company_seal_image_base64 != null)
            {
                Byte[] imgByte2 = System.Convert.FromBase64String(_mOwnCompanies.company_seal_image_base64);
                var memoryStream = new MemoryStream(imgByte2);
                using (var image = System.Drawing.Image.FromStream(memoryStream))
                {
                    double w = image.Width;
                    double h = image.Height;
                    double dataSize = imgByte2.Length / 1024d; // kbyteへ変換
                    string dummyString = "KB";
                    if (dataSize >= 1024d)
                    {
                        dataSize = dataSize / 1024d;
                        dummyString = "MB";
                    }
                    _mOwnCompanies.CompanyImageSize = "画像サイズ　: " + h.ToString() + " x " + w.ToString();
                    _mOwnCompanies.CompanyDataSize = "データサイズ   : " + dataSize.ToString("F2") + " " + dummyString;
                }
            }
            else
            {
                _mOwnCompanies.CompanyImageSize = "画像サイズ　:";
                _mOwnCompanies.CompanyDataSize = "データサイズ   :";
            }
            // Only m_own_companies is raised, so the view rereads the captions through that
            // property.
            RaisePropertyChanged(nameof(m_own_companies));
        }

        /// <summary>
        /// 入力チェック（共通コードチェックのみ）
        /// 保存ボタン活性判定で使用するためPrivateとする
        /// </summary>
        private bool IsCanExecValidateCheck()
        {
            // Returns only the model's validation result, which the save commands use for their
            // CanExecute. Save calls RegistValid instead to get the messages.
            return this._mOwnCompanies.IsRegistValid();
        }

        /// <summary>
        /// データ登録
        /// </summary>
        public void Save(bool isForceClose)
        {
            // Full validation produces the message list, and any message stops the save before the
            // confirmation is shown.
            var errMsgList = _mOwnCompanies.RegistValid();
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(
                       errMsgList
                       , MessageBoxButtons.OK
                       , MessageBoxIcon.Hand
                       , MessageBoxDefaultButton.Button1);
                return;
            }
            // Q0003 confirmation. Answering No returns without sending anything.
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "自社情報", "登録" }) == DialogResult.No)
            {
                return;
            }
            // The logo radio choice must be turned into logo_layer before the model is posted.
            setLogoLayer();
            var service = new OwnCompanyServices();
            ApiResultModel result = new ApiResultModel();

            // IsBusy stays true until the continuation's last line. Upload, download, delete and
            // the save buttons all check it.
            IsBusy = true;
            var taskWaitAllArray = new Task[] {
                Task.Run(async() => { result = await service.PostOwnCompanys(this._mOwnCompanies);})
            };

            // Branches like SearchOwnCompany, except that there is no separate 404 case; a 404
            // falls into the client-error branch.
            Task.WhenAll(taskWaitAllArray).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ServerError)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                , new string[] { "登録" }
                                                                 ));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ClientError)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                , new string[] { "登録" }
                                                                 ));
                        // APIのエラーを先に自社情報登録用のエラーで上書きし、エラーが無いかを確認。
                        // エラーが取得できなければAPIのエラーを確認する
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }


                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (isForceClose)
                    {
                        // Save-and-close clears the changed flag before closing, re-enables any
                        // tabs a 404 load disabled, shows I0001 and closes the window.
                        _mOwnCompanies.IsChanged = false;
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            foreach (TabItemEx tab in Tabs)
                            {
                                tab.IsEnabled = true;
                            }
                            ShowMessage.ShowInfoMessages(
                                       MessageInformation.I0001
                                     , null
                                     , MessageBoxDefaultButton.Button1);
                            CloseClick(myWindowName);
                        }));
                    }
                    else
                    {
                        // A plain save reloads the record from the API so the id and update stamps
                        // come back from the server. SearchOwnCompany runs its own task and sets
                        // IsBusy itself.
                        SearchOwnCompany();
                        // Cleared on the instance held now. SetData replaces that instance once
                        // the search returns and clears the flag on the new one.
                        _mOwnCompanies.IsChanged = false;
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            foreach (TabItemEx tab in Tabs)
                            {
                                tab.IsEnabled = true;
                            }
                            ShowMessage.ShowInfoMessages(
                                       MessageInformation.I0001
                                     , null
                                     , MessageBoxDefaultButton.Button1);
                        }));
                    }

                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Grid再作成のコマンド
        /// </summary>
        private System.Windows.Input.ICommand _grd_Loaded;
        /// <summary>
        /// Relay command that the grid's Loaded event invokes with the grid itself as the
        /// parameter.
        /// </summary>
        public System.Windows.Input.ICommand grd_Loaded
        {
            get
            {
                if (_grd_Loaded == null)
                {
                    _grd_Loaded = new RelayCommand<Object>(XDG1_Loaded);
                }
                return _grd_Loaded;
            }
        }

        //イベント登録ロジック
        private void XDG1_Loaded(Object obj)
        {
            // The parameter must be a XamDataGrid. Removing the handler before adding it keeps a
            // single subscription when the grid loads more than once.
            XamDataGrid grd = (XamDataGrid)obj;
            grd.CellUpdated -= GrdOwnFileManagements_CellUpdated;
            grd.CellUpdated += GrdOwnFileManagements_CellUpdated;
        }

        /// <summary>
        /// CellUpdated 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdOwnFileManagements_CellUpdated(object sender, Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs e)
        {
            // Only edits to the name_value column with non-blank text trigger a name-only save.
            // Other columns and cleared names are ignored.
            var cell = e.Cell;
            var fileName = cell.Value;
            if (cell.Field.Name == "name_value")
            {
                if (fileName != null && !String.IsNullOrWhiteSpace(fileName.ToString()))
                {
                    Save_FileName(fileName.ToString());
                }
            }
        }

        /// <summary>
        /// ファイル名のみ登録
        /// </summary>
        public void Save_FileName(string argName)
        {
            // Validates the selected row, then adds E0077 if more than one row shares its name.
            // Example: rows A, B, A with the third selected counts two A rows, so the rename is
            // rejected and the list is reloaded.
            List<string> errMsgList = SelectedFile.RegistValid();

            if (_mOwnCompanies.m_own_file_management.Where(x => x.name_value == _selectedFile.name_value).ToList().Count > 1)
            {
                // 既に登録がある場合はエラーメッセージをかえす
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0077, new string[] { "ファイル名" }));

            }

            // エラーがある場合は終了
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(
                    errMsgList
                  , MessageBoxButtons.OK
                  , MessageBoxIcon.Hand
                  , MessageBoxDefaultButton.Button1);
                // Reload replaces the whole file list with the server's copy. That drops the
                // rejected name along with any other unsaved rows.
                Reload();
                return;
            }

            // A row with no stored file path has not been uploaded yet. Its name then stays only
            // in the grid until Upload_File posts the whole row.
            string saveFilePath = _selectedFile.file_path;
            if (string.IsNullOrWhiteSpace(saveFilePath))
            {
                return;
            }

            IsBusy = true;
            var service = new OwnCompanyFileManagementServices();
            ApiResultModel result = new ApiResultModel();
            // Only the id and the new name are filled in the request model sent for the rename.
            m_own_company_file_management param = new m_own_company_file_management()
            {
                id = _selectedFile.id,
                Upload_file_path = "",
                name_value = argName
            };

            var taskWaitAllArray = new Task[] {
                Task.Run(async() => { result = await service.PostOwnCompanyFileManagement(param);})
            };

            Task.WhenAll(taskWaitAllArray).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ServerError)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                , new string[] { "ファイル名更新" }
                                                                 ));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ClientError)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                , new string[] { "ファイル名更新" }
                                                                 ));
                        // エラーが取得できなければ共通のエラーを表示する
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }


                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.ResponseBody != null)
                    {
                        // On success, the id from the response is written back to the selected
                        // row.
                        m_own_company_file_management mdl = JsonConvert.DeserializeObject<m_own_company_file_management>(result.ResponseBody);
                        SelectedFile.id = mdl.id;
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// ファイルアップロード
        /// </summary>
        public void Upload_File()
        {
            // Requires the selected row to pass validation and to have a name before the file
            // picker opens. The picked path is put on the row, and the whole row is posted.
            List<string> errMsgList = SelectedFile.RegistValid();

            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(
                    errMsgList
                  , MessageBoxButtons.OK
                  , MessageBoxIcon.Hand
                  , MessageBoxDefaultButton.Button1);
                return;
            }

            if (string.IsNullOrWhiteSpace(_selectedFile.name_value))
            {
                return;
            }

            // Any file type may be chosen. Cancelling returns before IsBusy is touched.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "ファイル選択";
            ofd.InitialDirectory = @"C:\";
            ofd.Filter = "ファイル|*.*";
            DialogResult fileResult = ofd.ShowDialog();
            ofd.Dispose();

            if (fileResult == DialogResult.OK)
            {
                // The service posts the row with this local path, which is how the file reaches
                // the server.
                SelectedFile.Upload_file_path = ofd.FileName;
            }
            else
            {
                return;
            }

            IsBusy = true;
            var service = new OwnCompanyFileManagementServices();
            ApiResultModel result = new ApiResultModel();

            var taskWaitAllArray = new Task[] {
                Task.Run(async() => { result = await service.PostOwnCompanyFileManagement(SelectedFile);})
            };

            Task.WhenAll(taskWaitAllArray).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                        IsBusy = false;
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ServerError)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                , new string[] { "登録" }
                                                                 ));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ClientError)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                , new string[] { "登録" }
                                                                  ));
                        // エラーが取得できなければ共通のエラーを表示する
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }


                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else
                    {
                        // On success, shows I0015 and then copies the id, file name and path from
                        // the response. That marks the row as stored for later renames and
                        // downloads.
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0015
                                                           , new string[] { "アップロード" }
                                                           , MessageBoxDefaultButton.Button1);
                        }));
                        m_own_company_file_management mdl = JsonConvert.DeserializeObject<m_own_company_file_management>(result.ResponseBody);
                        SelectedFile.id = mdl.id;
                        SelectedFile.file_name = mdl.file_name;
                        SelectedFile.file_path = mdl.file_path;
                    }

                    IsBusy = false;
                }
            });
        }

        public void Download_File()
        {
            // A row with id 0 was never stored, so E0027 is shown and nothing is fetched.
            if (SelectedFile.id == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0027, null, MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;
            var service = new OwnCompanyFileManagementServices();
            ApiResultModel result = new ApiResultModel();
            var taskWaitAllArray = new Task[] {
                Task.Run(async() => { result = await service.GetOwnCompanyFileManagementAsync(SelectedFile.id);})
            };

            var resultTask = Task.WhenAll(taskWaitAllArray).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ServerError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { "検索" }
                                                                  ));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ClientError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { result.StatusCode.ToString() }
                                                                  ));
                        // APIのエラーを先に検索用のエラーで上書きし、エラーが無いかを確認。
                        // エラーが取得できなければAPIのエラーを確認する
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else
                    {
                        if (result.ResponseBody == null) { return; }
                        // The response carries the file content as base64 in file_name_base64,
                        // along with the file name used to prefill the save dialog.
                        var ret = JsonConvert.DeserializeObject<m_own_company_file_management>(result.ResponseBody);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            string downpath = string.Empty;

                            // The start folder is the system setting root_path when it is set,
                            // otherwise the Downloads folder under the user profile. The LoginInfo
                            // entry must be present in CurrentProperties.
                            var loginfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                            if (!string.IsNullOrWhiteSpace(loginfo.m_system_setting.root_path))
                            {
                                downpath = loginfo.m_system_setting.root_path;
                            }
                            else
                            {
                                downpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                            }

                            // The Windows Forms save dialog is created and shown inside the
                            // dispatcher call, on the view model's thread.
                            using (var sfd = new SaveFileDialog())
                            {
                                //ディレクトリ指定
                                sfd.InitialDirectory = downpath;
                                //ファイルの指定
                                sfd.FileName = ret.file_name;
                                //ファイルタイプを全てに
                                sfd.Filter = "すべてのファイル|*.*";

                                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    // Cancel writes nothing. OK decodes the base64 and writes the
                                    // chosen file, replacing an existing file of the same name
                                    // because FileMode.Create truncates it.
                                    downpath = sfd.FileName;
                                    // 受け取ったbase64データをbyte配列へ戻しファイルストリームへ書き込む
                                    var data = Convert.FromBase64String(ret.file_name_base64);
                                    using (var s = new FileStream(downpath, FileMode.Create, FileAccess.Write))
                                    {
                                        s.Write(data, 0, data.Length);
                                    }
                                }
                            }
                        }));
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Refreshes the file grid only; the company record is untouched.
        /// </summary>
        public void Reload()
        {
            SearchFile();
        }

        /// <summary>
        /// ファイル検索
        /// </summary>
        public void SearchFile()
        {
            // Calls the same service that Download_File calls with a real id. Here id 0 is passed,
            // and the response is read as a list of rows.
            IsBusy = true;
            var service = new OwnCompanyFileManagementServices();
            ApiResultModel result = new ApiResultModel();

            var taskWaitAllArray = new Task[] {
                Task.Run(async() => { result = await service.GetOwnCompanyFileManagementAsync(0);})
            };

            var resultTask = Task.WhenAll(taskWaitAllArray).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ServerError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { "検索" }
                                                                  ));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ClientError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { result.StatusCode.ToString() }
                                                                  ));
                        // APIのエラーを先に検索用のエラーで上書きし、エラーが無いかを確認。
                        // エラーが取得できなければAPIのエラーを確認する
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else
                    {
                        // Replaces the grid's list entirely, so unsaved rows and their IsChanged
                        // marks are discarded.
                        m_own_companies.m_own_file_management =
                               JsonConvert.DeserializeObject<List<m_own_company_file_management>>(result.ResponseBody);
                    }

                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 行挿入（上）
        /// </summary>
        public void AddRowTop()
        {
            // Rebuilds the file list with a new row added through ToolBarHelper.AddLine, marks it
            // changed and selects its index. With an empty list, or no stored row selected, the
            // row goes in before the existing ones at index 0. Otherwise addRowBefor records the
            // matched index i. Example: the selected stored row at index 1 gives addRowBefor 1.
            int addRowBefor = 0;

            List<m_own_company_file_management> retList = new List<m_own_company_file_management>();

            // A null or empty list starts from scratch with a single new row at index 0.
            if (m_own_companies.m_own_file_management == null || m_own_companies.m_own_file_management.Count() == 0)
            {
                retList = ToolBarHelper.AddLine(retList, true, false);
                retList[0].IsChanged = true;
            }
            else
            {

                // 新規行を先頭へ追加しておく
                if (this.SelectedFile == null || this.SelectedFile.id == 0)
                {
                    retList = ToolBarHelper.AddLine(retList, false, true);
                    retList[0].IsChanged = true;
                }

                for (int i = 0; i < m_own_companies.m_own_file_management.Count(); i++)
                {
                    // Matching is by id, so only a stored row can anchor the insert. Id-0 rows
                    // never match and fall back to index 0.
                    if (this.SelectedFile != null && this.SelectedFile.id != 0 && m_own_companies.m_own_file_management[i].id == this.SelectedFile.id)
                    {
                        retList = ToolBarHelper.AddLine(retList, false, true);
                        retList[i].IsChanged = true;
                        addRowBefor = i;
                    }
                    retList.Add(m_own_companies.m_own_file_management[i]);
                }
            }
            m_own_companies.m_own_file_management = retList;
            // addRowBefor stays 0 when no stored row matched, so the first row is selected.
            this.SelectedFile = m_own_companies.m_own_file_management[addRowBefor];
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 行挿入（下）
        /// </summary>
        public void AddRowBottom()
        {
            // Copies the rows in order, and right after the selected stored row asks AddLine for a
            // new row, marking and selecting index i+1. Example: the selected row at index 1 gives
            // addRowBefor 2. With no stored row selected, AddLine runs after the loop, and index 0
            // is marked and selected.
            int addRowBefor = 0;

            List<m_own_company_file_management> retList = new List<m_own_company_file_management>();

            // An empty or null list gets one new row at index 0, as in AddRowTop.
            if (m_own_companies.m_own_file_management == null || m_own_companies.m_own_file_management.Count() == 0)
            {
                retList = ToolBarHelper.AddLine(retList, false, true);
                retList[0].IsChanged = true;
            }
            else
            {

                for (int i = 0; i < m_own_companies.m_own_file_management.Count(); i++)
                {
                    retList.Add(m_own_companies.m_own_file_management[i]);

                    if (this.SelectedFile != null && this.SelectedFile.id != 0 && m_own_companies.m_own_file_management[i].id == this.SelectedFile.id)
                    {
                        retList = ToolBarHelper.AddLine(retList, false, true);
                        retList[i + 1].IsChanged = true;
                        addRowBefor = i + 1;
                    }
                }
                // 新規行を先頭へ追加しておいた場合は、下に一行追加される
                if (this.SelectedFile == null || this.SelectedFile.id == 0)
                {
                    // This runs after the loop, when no stored row was selected to anchor the
                    // insert.
                    retList = ToolBarHelper.AddLine(retList, false, true);
                    retList[0].IsChanged = true;
                }
            }

            m_own_companies.m_own_file_management = retList;
            // Selects the index found above, or 0 when the row was added without a stored anchor.
            this.SelectedFile = m_own_companies.m_own_file_management[addRowBefor];
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 行削除
        /// </summary>
        public void DeleteFile()
        {
            // Deletes the selected stored row through the API by id. The service takes a list of
            // ids, and here it holds one.
            var service = new OwnCompanyFileManagementServices();
            ApiResultModel result = new ApiResultModel();
            IsBusy = true;
            var taskWaitAllArray = new Task[] {
                Task.Run(async() => {
                    List<int> mList = new List<int>();
                    // SelectedFile is read inside the task, so the id is taken from the selection
                    // at the time the task runs.
                    mList.Add(this.SelectedFile.id);
                    result = await service.DeleteOwnCompanyFileManagement(mList);
                })
            };
            Task.WhenAll(taskWaitAllArray).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ServerError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                  , new string[] { "削除" }
                                                                  ));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                  errMsgList
                                , MessageBoxButtons.OK
                                , MessageBoxIcon.Hand
                                , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode == 404)
                    {
                        // A 404 is tested after server errors but before the general client-error
                        // branch, so it gets its own message, E0067.
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0067
                                                                   , null
                                                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ClientError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { "削除" }
                                                                 ));
                        // エラーが取得できなければ共通のエラーを表示する
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else
                    {
                        // On success, every row with the deleted id is removed from the local list
                        // without reloading from the server.
                        this.m_own_companies.m_own_file_management =
                            this.m_own_companies.m_own_file_management.Where(x => x.id != this.SelectedFile.id).ToList();

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001
                                                                  , null
                                                                  , MessageBoxDefaultButton.Button1);
                        }));
                    }

                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 都道府県プロパティ
        /// </summary>
        #region 都道府県
        private m_prefectures _selectedPrefectures;
        /// <summary>
        /// A null selection leaves m_prefecture_id as it was; only a non-null prefecture writes its
        /// id.
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get
            {
                return _selectedPrefectures;
            }
            set
            {
                if (_selectedPrefectures != value)
                {
                    _selectedPrefectures = value;
                    if (_selectedPrefectures != null)
                    {
                        _mOwnCompanies.m_prefecture_id = _selectedPrefectures.id;
                    }
                    RaisePropertyChanged(nameof(SelectedPrefectures));
                }
            }
        }
        #endregion

        /// <summary>
        /// 郵便番号から都道府県、市区町村取得
        /// </summary>
        private void SetPostalCodesData()
        {
            // An empty postal code skips the lookup entirely, so nothing is added to
            // LostFocusSearchingList.
            if (m_own_companies.postal_code == "")
            {
                return;
            }
            var service = new PostalCodesServices();
            // The lookup's display name stays in LostFocusSearchingList until the continuation
            // removes it. While it is there, SaveButtonAction refuses to save.
            LostFocusSearchingList.Add(EnumDisplayName.GetName(CodeNameBoxEnum.Type.PostalCodes));

            ApiResultModel result = new ApiResultModel();
            var condition = new PostalCodeCondition()
            {
                postal_code = m_own_companies.postal_code
            };
            var taskWaitAllArray = new Task[] {
                Task.Run(async() => {
                    var getResult = await service.GetPostalCodesAsync(condition, null);
                    result = getResult;
                })
            };
            Task.WhenAll(taskWaitAllArray).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ServerError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { "検索" }
                                                                  ));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result.StatusCode >= (int)AppConstant.StatusCodeCategory.ClientError)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033
                                                                 , new string[] { "検索" }
                                                                  ));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                   errMsgList
                                   , MessageBoxButtons.OK
                                   , MessageBoxIcon.Hand
                                   , MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (result != null && result.ResponseBody != null)
                    {
                        List<m_postal_codes> postals = new List<m_postal_codes>();
                        postals = JsonConvert.DeserializeObject<List<m_postal_codes>>(result.ResponseBody);
                        // Only a single match fills in the postal code, address_1 and the
                        // prefecture. Zero or several matches leave the fields as they were typed.
                        if (postals != null && postals.Count() == 1)
                        {
                            this.m_own_companies.postal_code = postals[0].postal_code;
                            this.m_own_companies.address_1 = postals[0].address;
                            // The prefecture is matched by name against the loaded list. No match
                            // sets null, which leaves m_prefecture_id unchanged.
                            this.SelectedPrefectures = _prefectureList.Where(x => x.prefectures_name != null && x.prefectures_name.Equals(postals[0].prefectures_name)).FirstOrDefault();
                        }
                    }
                }
                // This runs on every completion path, errors included, so a failed lookup does not
                // keep saving blocked.
                LostFocusSearchingList.Remove(EnumDisplayName.GetName(CodeNameBoxEnum.Type.PostalCodes));
            });
        }

        /// <summary>
        /// 郵便番号参照の表示
        /// </summary>
        private void OpenRefPostalCodesWindow()
        {
            // 画面の起動
            using (var model = new Z_4_1ViewModel(new Models.Conditions.PostalCodeCondition()))
            {
                // Raising the transition message opens the lookup window. ReturnModel is read as
                // soon as Raise returns.
                var parameter = new Livet.Messaging.TransitionMessage(model, "PostalCodesSearchCommand");
                Messenger.Raise(parameter);
                var retModel = model.ReturnModel;
                switch (retModel.ReturnCode)
                {
                    case (int)AppConstant.BrowserReturnValue.Enter:
                        {
                            // Only the Enter return code applies the chosen postal code, address
                            // and prefecture. Any other code changes nothing.
                            var postalModel = (m_postal_codes)model.ReturnModel.DataClass;
                            if (postalModel != null)
                            {
                                this.m_own_companies.postal_code = postalModel.postal_code;
                                this.m_own_companies.address_1 = postalModel.address;
                                this.SelectedPrefectures = _prefectureList.Where(x => x.prefectures_name != null && x.prefectures_name.Equals(postalModel.prefectures_name)).FirstOrDefault();
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 取引種別検索起動
        /// </summary>
        public void SystemNameTradeConditionSearch()
        {
            /* 検索条件用のインスタンスを生成 */
            _mSystemNameCondition = new m_system_names();
            // name_type limits the lookup to the trade-condition kind of system names.
            _mSystemNameCondition.name_type = (byte)Enums.NameKbnEnum.SystemRelated.TradeCondition;


            // 画面の起動
            using (var model = new Z_2_8ViewModel(mSystemNameCondition))
            {
                var parameter = new Livet.Messaging.TransitionMessage(model, "SystemNameTradeConditionSearchCommand");
                Messenger.Raise(parameter);
                var retModel = model.ReturnModel;

                if (retModel.ReturnCode == (int)AppConstant.BrowserReturnValue.Enter)
                {
                    // Enter copies the chosen entry's name_value into trading_condition; any other
                    // return code leaves it unchanged.
                    m_own_companies.trading_condition = model.SelectedData.name_value;
                }
            }
        }

        /// <summary>
        /// 画像レイヤー区分取得
        /// </summary>
        public void getLogoLayer()
        {
            // Maps the stored logo_layer to the two radio flags, and only when a logo is stored. A
            // layer of 0 or less means logo only; anything above means logo with company name.
            // Without a logo, neither flag is set here.
            if (!string.IsNullOrWhiteSpace(m_own_companies.logo_image))
            {
                if (m_own_companies.logo_layer <= 0)
                {
                    m_own_companies.IsOnlyLogo = true;
                }
                else
                {
                    m_own_companies.IsIncludeCompanyName = true;
                }
            }
        }

        /// <summary>
        /// レイヤー区分
        /// </summary>
        public void setLogoLayer()
        {
            // The reverse of getLogoLayer, run before saving. Logo-only gives layer 0.
            // Logo-with-name gives 1 only when a stored logo or a newly picked file exists, and 0
            // otherwise. With neither flag set, logo_layer keeps its loaded value.
            if (m_own_companies.IsOnlyLogo)
            {
                m_own_companies.logo_layer = 0;
            }
            else if (m_own_companies.IsIncludeCompanyName)
            {
                if (string.IsNullOrEmpty(m_own_companies.logo_image) && string.IsNullOrEmpty(m_own_companies.logo_image_temp))
                {
                    m_own_companies.logo_layer = 0;
                }
                else
                {
                    m_own_companies.logo_layer = 1;
                }
            }
        }


        /// <summary>
        /// バンクネーム
        /// </summary>
        private string _bankeName1;
        /// <summary>
        /// Display-only branch name for bank slot 1, set by the model setter and the clear command.
        /// It notifies on every set, even when the value is the same.
        /// </summary>
        public string BankName1
        {
            get
            {
                return _bankeName1;
            }
            set
            {
                _bankeName1 = value;
                RaisePropertyChanged("BankName1");
            }
        }
        private string _bankeName2;
        public string BankName2
        {
            get
            {
                return _bankeName2;
            }
            set
            {
                _bankeName2 = value;
                RaisePropertyChanged("BankName2");
            }
        }
        private string _bankeName3;
        public string BankName3
        {
            get
            {
                return _bankeName3;
            }
            set
            {
                _bankeName3 = value;
                RaisePropertyChanged("BankName3");
            }
        }

        /// <summary>
        /// 銀行コード（読み込んだ銀行idのもの）
        /// </summary>
        private string _bankCode1;
        /// <summary>
        /// Bank code shown for slot 1, resolved from the bank master by m_bank_id1 in the model
        /// setter.
        /// </summary>
        public string BankCode1
        {
            get
            {
                return _bankCode1;
            }
            set
            {
                _bankCode1 = value;
                RaisePropertyChanged("BankCode1");
            }
        }
        private string _bankCode2;
        public string BankCode2
        {
            get
            {
                return _bankCode2;
            }
            set
            {
                _bankCode2 = value;
                RaisePropertyChanged("BankCode2");
            }
        }
        private string _bankCode3;
        public string BankCode3
        {
            get
            {
                return _bankCode3;
            }
            set
            {
                _bankCode3 = value;
                RaisePropertyChanged("BankCode3");
            }
        }

        /// <summary>
        /// Window key used for operation logging, the open parameter, closing, and the return-value
        /// key.
        /// </summary>
        private const string myWindowName = "Y_1_1";

        /// <summary>
        /// Start date for operations. While the closing month is disabled, the stored start is
        /// returned unchanged. Otherwise it is computed from the closing month and the current
        /// time, and it is null when no month is set.
        /// </summary>
        private DateTime? OperationDateStart
        {
            get
            {
                if (!m_own_companies.disp_receivable_cclosing_month_enable)
                {
                    //開始が入力されていればそのまま表示
                    return m_own_companies.operation_date_start;
                }
                else
                {
                    if (m_own_companies.receivable_cclosing_month == null)
                    {
                        return null;
                    }
                    // A fixed UTC+9 clock is used, independent of the machine's time zone.
                    DateTime systemDate = DateTime.UtcNow.AddHours(9);
                    // When the current month is past the closing month, the year moves forward, so
                    // after stepping back one year the date falls in the current year. Otherwise
                    // it falls in the previous year. Example: current month 2 and closing month 3
                    // keep the year, giving the previous year's March 1, then April 1.
                    if (systemDate.Month > m_own_companies.receivable_cclosing_month)
                    {
                        systemDate = systemDate.AddYears(1);

                    }
                    // Builds the day after the last closing date as the first of the closing
                    // month, one year back, then adds a month. Example: now 2024-05 in UTC+9,
                    // closing month 3; 5 > 3 moves the year to 2025, so the result is 2024-03-01
                    // plus one month, which is 2024-04-01.
                    return DateTime.Parse(string.Format("{0}/{1}/01 00:00:00", systemDate.Year, m_own_companies.receivable_cclosing_month)).AddYears(-1).AddMonths(1);
                }
            }
        }

    }


}

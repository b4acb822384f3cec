/*
 * Runs a deposit slip entry screen: it loads dropdown sources, the latest closing date and the
 * customer, then either an existing deposit with its allocations or the project's invoice data,
 * and it saves or deletes the deposit through service classes. The constructor copies its
 * arguments into _depositsCondition before Initialize starts the loads. Most calls run on pool
 * threads, and their continuations show messages through CurrentDispatcher. The Selected…
 * properties convert between dropdown KeyValuePair items and the model's integer fields, and they
 * switch the bank and deadline inputs of the three payment slots on or off. Save and close store a
 * return model in PeldeRelWindow.CurrentProperties.
 */
using GrapeCity.ActiveReports;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.DepositAndWithdrawalEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 入金入力画面のViewModelClass
    /// </summary>
    public class E_4_2ViewModel : ViewModelBase
    {
        #region メンバ変数

        /// <summary>
        /// 入金伝票情報データ(入金伝票入力専用)
        /// </summary>
        private t_depositsCondition _depositsCondition = new t_depositsCondition();

        /// <summary>
        /// 工事書情報データ(入金伝票入力専用)
        /// </summary>
        private t_project_slip_invoice_headersCondition _projectSlipInvoiceHeadersCondition = new t_project_slip_invoice_headersCondition();

        /// <summary>
        /// 工事書情報データリスト(入金伝票入力専用)
        /// </summary>
        private List<t_project_slip_invoice_headersCondition> _projectSlipInvoideHeadersConditionList;

        /// <summary>
        /// 銀行ドロップダウンリスト
        /// </summary>
        private Object _bankList;

        /// <summary>
        /// 入金種別ドロップダウンリスト
        /// </summary>
        private Object _depositTypeList;

        /// <summary>
        /// 選択中入金種別
        /// </summary>
        private Object _selecteddeposit_type;

        /// <summary>
        /// 入金区分ドロップダウンリスト
        /// </summary>
        private Object _depositClassificationList;

        /// <summary>
        /// 入金日
        /// </summary>
        private string _depositDate;

        /// <summary>
        /// 選択中の 現金/小切手1
        /// </summary>
        private Object _selecteddeposit_classification_1;

        /// <summary>
        /// 銀行の活性状態 (現金/小切手1)
        /// </summary>
        private bool _bankEanbled1;

        /// <summary>
        /// 選択中の 銀行1
        /// </summary>
        private Object _selectedm_bank_id1;

        /// <summary>
        /// 入金期日の活性状態 (現金/小切手1)
        /// </summary>
        private bool _billDeadlineEanbled1;

        /// <summary>
        /// 入金期日 (現金/小切手1)
        /// </summary>
        private string _billDeadline1;

        /// <summary>
        /// 入金情報エリアの状態(入金区分(現金/小切手)2)
        /// </summary>
        private bool _depositExpander2 = false;

        /// <summary>
        /// 選択中の 現金/小切手2
        /// </summary>
        private Object _selecteddeposit_classification_2;

        /// <summary>
        /// 銀行の活性状態 (現金/小切手2)
        /// </summary>
        private bool _bankEanbled2;

        /// <summary>
        /// 選択中の 銀行2
        /// </summary>
        private Object _selectedm_bank_id2;

        /// <summary>
        /// 入金期日の活性状態 (現金/小切手2)
        /// </summary>
        private bool _billDeadlineEanbled2;

        /// <summary>
        /// 入金期日 (現金/小切手2)
        /// </summary>
        private string _billDeadline2;

        /// <summary>
        /// 入金情報2の境界線表示状態
        /// </summary>
        private string _deposit_classification_2SeparatorVisibility;

        /// <summary>
        /// 入金情報エリアの状態(入金区分(現金/小切手)3)
        /// </summary>
        private bool _depositExpander3 = false;

        /// <summary>
        /// 選択中の 現金/小切手3
        /// </summary>
        private Object _selecteddeposit_classification_3;

        /// <summary>
        /// 銀行の活性状態 (現金/小切手3)
        /// </summary>
        private bool _bankEanbled3;

        /// <summary>
        /// 選択中の 銀行3
        /// </summary>
        private Object _selectedm_bank_id3;

        /// <summary>
        /// 入金期日の活性状態 (現金/小切手3)
        /// </summary>
        private bool _billDeadlineEanbled3;

        /// <summary>
        /// 入金期日 (現金/小切手3)
        /// </summary>
        private string _billDeadline3;

        /// <summary>
        /// 入金情報3の境界線表示状態
        /// </summary>
        private string _deposit_classification_3SeparatorVisibility;

        /// <summary>
        /// 最新締処理用請求情報
        /// </summary>
        private t_billing_summaries _t_billing_summaries = new t_billing_summaries();

        /// <summary>
        /// 最新の売掛締め処理日
        /// </summary>
        DateTime? last_confirmed_date;

        /// <summary>影響を受けない入金額</summary>
        private decimal _initial_total_payment_sum;


        /// <summary>案件伝票に入金しているかどうか</summary>
        private bool ankenFlag = false;

        #region Comand

        /// <summary>
        /// コマンド(Loaded)
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// Saveボタン処理実行コマンド
        /// </summary>
        private ViewModelCommand _saveCommand;

        /// <summary>
        /// "Saveandclose" が押下された時に実行
        /// </summary>
        private ViewModelCommand _saveAndCloseCommand;

        /// <summary>
        /// Closeボタン処理実行コマンド
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// Deleteボタン処理実行コマンド
        /// </summary>
        private ViewModelCommand _deleteCommand;

        #endregion Comand

        #endregion メンバ変数

        /// <summary>
        /// 画面名(固定)
        /// </summary>
        private const string MyWindowName = "E_4_2";

        /// <summary>
        /// 親ウィンドウ名
        /// </summary>
        private string parentWindowName = string.Empty;

        /// <summary>
        /// returnType
        /// </summary>
        private int _returnType = 9;

        /// <summary>@同日内に請求締め処理が行われているかどうか</summary>
        private bool _isDispLocked = true;

        /// <summary>
        /// コンストラクタ（一覧から呼び出されるコンストラクタ）
        /// </summary>
        public E_4_2ViewModel() { }

        /// <summary>
        /// パラメータ付コンストラクタ
        /// </summary>
        /// <param name="paramProcessingFlag">画面処理モード</param>
        /// <param name="projectId">案件ID</param>
        /// <param name="depositId">入金ID</param>
        public E_4_2ViewModel(int? paramProcessingFlag, int? projectId, int? depositId, string m_supplier_code, int? deposit_type, string paramParentName)
        {
            // The dispatcher of the thread that builds this view model is captured first. Every
            // later continuation runs on a pool thread and relies on CurrentDispatcher.Invoke to
            // show message boxes and to call CloseClick, so this must be set before Initialize
            // starts any task.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            // The project id is stored twice. The model's t_project_base_id can later be
            // overwritten from allocation rows. prm_t_project_base_id keeps the value passed in,
            // and allocation loading for deposit type 1 copies it back into the model.
            this._depositsCondition.t_project_base_id = projectId;
            this.prm_t_project_base_id = projectId;
            this._depositsCondition.id = depositId;
            this._depositsCondition.supplier_cd = m_supplier_code;
            this._depositsCondition.deposit_type = deposit_type;
            this.parentWindowName = paramParentName;
            // ankenFlag is fixed here from the incoming deposit_type and is not assigned anywhere
            // else in this class. When it is true, a successful plain Save closes the window just
            // as save-and-close does.
            ankenFlag = deposit_type == 1;
            // Initialize is called last, so ProcessingFlag, the deposit id, the supplier code and
            // the deposit type it reads are already in place.
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // データ部クリア
            if (this.ProcessingFlag == null)
            {
                // With no processing mode nothing is loaded: the list fields stay unset, IsBusy is
                // not raised, and no service call starts.
                return;
            }

            // The read-only check is started on a worker thread and not awaited. Nothing later in
            // Initialize waits for it or reads its result, so the loads below run alongside it.
            Task.Run(() => { this.AfterOpenReadOnlyCheck("保存"); });

            // The two list fields start as plain placeholder objects, and the invoice list starts
            // empty. GetComboBoxSource replaces both placeholders with real dictionaries, which
            // the Selected… setters need for their casts.
            this._depositTypeList = new object();
            this._bankList = new object();
            this._projectSlipInvoideHeadersConditionList = new List<t_project_slip_invoice_headersCondition>();
            // Both extra payment areas start collapsed, and every deadline input starts disabled.
            // Going through the expander setters, instead of the fields, also resets the separator
            // visibility strings to empty.
            this.DepositExpander2 = false;
            this.DepositExpander3 = false;
            this.BillDeadlineEanbled1 = false;
            this.BillDeadlineEanbled2 = false;
            this.BillDeadlineEanbled3 = false;
            // Only the first payment slot's amount, transfer commission and adjustment are zeroed.
            // The second and third slots keep whatever values the model already holds.
            this._depositsCondition.deposit_amount_1 = 0;
            this._depositsCondition.transfer_commission_1 = 0;
            this._depositsCondition.adjustment_amount_1 = 0;
            // IsBusy stays true until a later step clears it: the failure branch of the dropdown
            // load, SetDeposits, the non-type-1 path of SetProjectSlipInvoiceHeaders, or the end
            // of GetProjectBaseDetail.
            this.IsBusy = true;
            // One CommonUtility instance is shared by the customer lookup and the dropdown load
            // started below.
            var util = new CommonUtility();

            // This call blocks before the other loads start, so last_confirmed_date is already
            // known (or still null) when the save checks and the lock checks in SetDeposits and
            // SetProjectSlipInvoiceHeaders read it.
            this.SearchConfirmationProcessesAsync();

            // 担当支店、得意先コードが存在している場合、得意先データを取得
            Task.Run(async () =>
            {
                // The customer lookup runs only when a supplier code was passed in. Its task is
                // neither awaited nor joined with the dropdown task, so the supplier id, name and
                // maxDepositDate are written whenever the lookup returns.
                if (_depositsCondition.supplier_cd != null)
                {
                    var customer = await util.GetSuppliersByCodeAsync(_depositsCondition.supplier_cd);
                    if (customer != null)
                    {
                        _depositsCondition.m_supplier_id = customer.id;
                        _depositsCondition.supplier_name = customer.supplier_name;
                        // maxDepositDate takes the customer's last billing closing date.
                        // SaveButtonAction later refuses any deposit date on or before this value.
                        _depositsCondition.maxDepositDate = customer.last_billing_closing_date;
                    }
                }
            });

            // Only this task is joined below. Both load paths need DepositTypeList,
            // DepositClassificationList and BankList to be real dictionaries, because the
            // Selected… setters cast them to IDictionary<string, string> when they are given raw
            // ids.
            var taskDropDownlist = Task.Run(async () =>
            {
                await this.GetComboBoxSource(util);
            });

            //Taskを一つにして待機し、完了時の処理を記載
            Task.WhenAll(taskDropDownlist).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    //エラー時
                    if (result.IsFaulted)
                    {
                        //メッセージ表示
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            // The continuation runs off the dispatcher thread, so the error box is
                            // marshalled through the captured dispatcher.
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "初期化" });
                        });
                        // IsBusy is cleared here because neither load path below runs after a
                        // failed dropdown load, so nothing else would clear it.
                        this.IsBusy = false;
                        return;
                    }
                    // A null or zero id means a new deposit, which is built from the project's
                    // invoice data. Any other id means an existing deposit that is read back from
                    // the server.
                    if (_depositsCondition.id == null || _depositsCondition.id == 0)
                    {
                        // For deposit type 1 the invoice header id is set to 0 before the project
                        // search starts.
                        if (_depositsCondition.deposit_type == 1)
                        {
                            _depositsCondition.t_project_slip_invoice_header_id = 0;
                        }
                        // The project search is not awaited. Its results arrive later through
                        // SetProjectSlipInvoiceHeaders, while this continuation goes on to set the
                        // date, the selection and the listeners.
                        this.SearchProjectDepositAsync();

                        // Deposit date defaults to today's date without a time of day, so
                        // the closing-date comparisons treat it as a calendar date.
                        _depositsCondition.deposit_date = System.DateTime.Today;

                        // The raw int from the model is not a KeyValuePair, so the setter takes
                        // its lookup branch and builds the matching dropdown item. A null type
                        // leaves the selection empty.
                        this.Selecteddeposit_type = _depositsCondition.deposit_type;

                        // リスナー設定(ExecuteChanged制御用)
                        this.SetListner();

                        // Fills the staff id, code and name from the project base record. The
                        // method clears IsBusy when its call ends, whatever the outcome.
                        this.GetProjectBaseDetail();
                    }
                    else
                    {
                        // An existing deposit is reloaded as a whole by id. The project search and
                        // the staff lookup are not run on this path.
                        this.SearchDepositAsync();
                    }
                }


            });
        }

        #region CommandMethod

        /// <summary>
        /// コマンドメソッド(Loadedイベント)
        /// </summary>
        /// <returns>
        /// コマンド
        /// </returns>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // The command is created on first read and then reused. Its action is empty, so
                // executing it has no effect.
                return this._loadedCommand ?? (this._loadedCommand = new ViewModelCommand(() =>
                {
                }));
            }
        }

        /// <summary>
        /// コンボボックスソース用非同期メソッド
        /// </summary>
        public async Task GetComboBoxSource(CommonUtility util)
        {
            // ドロップダウンリストの選択肢を作成
            this.DepositTypeList = EnumHelper.ToCollection<PaymentType>(append_empty: false);
            this.DepositClassificationList = EnumHelper.ToCollection<DepositType>(DepositTypeHelper.GetDisplayList(), append_empty: true);

            // ドロップダウンリストの選択肢を作成
            Dictionary<string, string> bankList = new Dictionary<string, string>();
            // The true argument is passed straight to the service. When the call returns null,
            // BankList still becomes an empty dictionary instead of keeping the placeholder
            // object, so the bank setters' casts keep working.
            List<m_banks> m_bank = await util.GetBankListAsync(true);
            if (m_bank != null)
            {
                foreach (var item in m_bank)
                {
                    // A null or empty branch name adds nothing; otherwise the branch name is
                    // appended in parentheses. A bank "A" with branch "B" is shown as "A (B)", and
                    // with no branch it is shown as "A".
                    string branchName = item.branch_name == null || item.branch_name.Equals("") ? "" : " (" + item.branch_name + ")";
                    string dispName = item.bank_name + branchName;
                    // Keys are bank ids as strings, which matches how the Selectedm_bank_id
                    // setters compare value.ToString() with each Key. A repeated id would make
                    // Dictionary.Add throw and fault the dropdown task.
                    bankList.Add(item.id.ToString(), dispName);
                }
            }
            // The dictionary is assigned once after the loop, so the binding gets one change
            // notification with the complete list.
            this.BankList = bankList;
        }

        /// <summary>
        /// Typed as object so it can also hold the placeholder from Initialize. The lookup branch
        /// of Selecteddeposit_type casts it to IDictionary&lt;string, string&gt;, so the value must
        /// be such a dictionary before raw ids are assigned.
        /// </summary>
        public object DepositTypeList
        {
            get
            {
                return _depositTypeList;
            }
            set
            {
                // This is a reference comparison, so assigning a new collection always notifies,
                // even when its content is equal.
                if (_depositTypeList != value)
                {
                    _depositTypeList = value;
                    this.RaisePropertyChanged("DepositTypeList");
                }
            }
        }

        public object DepositClassificationList
        {
            get
            {
                return _depositClassificationList;
            }
            set
            {
                // This is the same reference-compared setter; the classification setters rely on
                // the value being an IDictionary<string, string> for their lookup branch.
                if (_depositClassificationList != value)
                {
                    _depositClassificationList = value;
                    this.RaisePropertyChanged("DepositClassificationList");
                }
            }
        }

        public object BankList
        {
            get
            {
                return _bankList;
            }
            set
            {
                // The same reference check applies here: a new dictionary with identical banks
                // still raises BankList.
                if (_bankList != value)
                {
                    _bankList = value;
                    this.RaisePropertyChanged("BankList");
                }
            }
        }

        public bool IsDispLocked
        {
            get
            {
                // Starts true. The load methods set it to false when the deposit date is on or
                // before last_confirmed_date or when the record's lock_flag is 1, and nothing in
                // this class sets it back to true.
                return _isDispLocked;
            }
            set
            {
                if (_isDispLocked == value)
                {
                    return;
                }

                _isDispLocked = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 削除ボタンの制御プロパティ
        /// </summary>
        public bool IsDeleteButtonEnabled
        {
            // This property is computed, so it raises no notification of its own. SetDeposits,
            // SetProjectSlipInvoiceHeaders, Save and SearchDepositAllocationsAsync raise
            // "IsDeleteButtonEnabled" by hand whenever IsDispLocked or deposit_code may have
            // changed.
            get
            {
                // Both conditions must hold: the screen must not be locked, and the deposit must
                // have a code. Save copies deposit_code from the server response, so a deposit
                // saved in this session qualifies afterwards.
                return (_isDispLocked && !String.IsNullOrEmpty(_depositsCondition.deposit_code));
            }
        }

        /// <summary>
        /// Saveボタン処理実行用関数
        /// </summary>
        /// <param name="isForceClose">保存後閉じるかどうか</param>
        private void SaveButtonAction(bool isForceClose)
        {
            // The log entry is written before the busy check, so it is recorded even when the
            // click is then ignored.
            AddOperationLog(MyWindowName, "Save", $"{FormTitle}登録");

            // While a load or save has IsBusy set, the click is dropped without any message.
            if (!this.IsBusy)
            {
                // フォーカスアウトしていない項目が無いか確認
                if (LostFocusSearchingList.Count() != 0)
                {
                    // Every pending entry is joined with commas into one message, so entries X and
                    // Y appear as "X,Y", and saving stops until the list is empty.
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()),"" }));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }

                // The customer's last billing closing date blocks the save when it is on or after
                // the deposit date. With a closing date on the 20th, a deposit dated the 20th is
                // refused and one dated the 21st passes. A null deposit_date makes the lifted
                // comparison false, so this check passes.
                if (DepositsCondition.maxDepositDate != null && DepositsCondition.maxDepositDate >= DepositsCondition.deposit_date)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0126, new string[] { "得意先", DepositsCondition.maxDepositDate?.ToString("yyyy/MM/dd"), "請求締め処理", "入金日" });
                    return;
                }
                // The same inclusive rule is applied against last_confirmed_date. When that date
                // could not be read it stays null, and this check is skipped.
                if (last_confirmed_date != null && DepositsCondition.deposit_date <= last_confirmed_date)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0126, new string[] { "入金", last_confirmed_date?.ToString("yyyy/MM/dd"), "売掛締め処理", "入金日" });
                    return;
                }
                // A type-1 deposit with no project id is refused with a fixed message, and Save is
                // not called. All other cases go on to Save, which runs its own checks and
                // confirmation.
                if (this.DepositsCondition.deposit_type == 1 && this.DepositsCondition.t_project_base_id == null)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E9999, new string[] { "現在の案件ステータスでは\r\n前受金の修正は行えません。" });
                }
                else
                    this.Save(isForceClose);

            }
        }

        /// <summary>
        /// Saveボタン処理実行用関数
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                // CanExecute combines the model's registration validity with the base class
                // control check. WPF reads it again only when RaiseCanExecuteChanged is called,
                // which the model listeners and several setters do.
                return this._saveCommand ?? (this._saveCommand = new ViewModelCommand(() =>
                {
                    SaveButtonAction(false);
                }, () =>
                {
                    return this.IsCanExecValidateCheck() && this.IsCanControlCheck();
                }));
            }
        }

        /// <summary>
        /// Saveボタン処理実行用関数
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                return this._saveAndCloseCommand ?? (this._saveAndCloseCommand = new ViewModelCommand(() =>
                {
                    SaveButtonAction(true);
                }, () =>
                {
                    // Save-and-close also needs IsEnabledExtraSaveButton, so it stays disabled
                    // when the screen was opened with IsFromDialog set.
                    return this.IsEnabledExtraSaveButton && this.IsCanExecValidateCheck() && this.IsCanControlCheck();
                }));
            }
        }

        /// <summary>
        /// 画面閉じるボタンの表示制御
        /// </summary>
        public bool IsEnabledExtraSaveButton
        {
            get
            {
                return !IsFromDialog;
            }
        }

        /// <summary>
        /// Closeボタン処理実行用関数
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    // Closing without saving reports _returnType, which starts at 9 and becomes 1
                    // after a successful Save. No data object is attached, and the entry for this
                    // parent is overwritten.
                    this.SetReturnProperty(_returnType, ProcessingFlag);
                    this.CloseClick();
                }));
            }
        }

        /// <summary>
        /// Deleteボタン処理実行用関数
        /// </summary>
        /// <returns></returns>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                // The command's CanExecute is only IsCanControlCheck, without model validation.
                // Inside, the busy check and the confirmation dialog come first, and only a Yes
                // answer reaches Delete.
                return _deleteCommand ?? (_deleteCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog(MyWindowName, "Delete", $"{FormTitle}削除");

                    // 警告表示
                    if (this.IsBusy == false)
                    {
                        DialogResult result = ShowMessage.OpenDeleteConfirmDialg("入金伝票");
                        if (result == DialogResult.Yes)
                        {
                            this.Delete();
                        }
                    }
                }, this.IsCanControlCheck));
            }
        }

        #endregion CommandMethod

        /// <summary>
        /// 終了処理確認
        /// </summary>
        /// <returns>変更有無</returns>
        public override bool IsEditing()
        {
            // The answer comes only from the model's IsChanged flag. The load paths and a
            // successful save reset it to false, so a freshly loaded or just-saved deposit reports
            // no edits.
            return this.DepositsCondition.IsChanged;
        }

        /// <summary>
        /// deposit へのセット
        /// </summary>
        private void SetReturnProperty(int returnCode, int? processFlag, Object model = null)
        {
            // A new return model is built on each call. The dictionary key is the parent window
            // name, a pipe and the fixed screen name, so parent "P" gives "P|E_4_2", and a later
            // call for the same parent replaces the earlier entry.
            this.ReturnModel = new CommonPageDataCollection()
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model
            };

            // 親画面に返却するプロパティにセット
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + MyWindowName] = this.ReturnModel;
        }

        /// <summary>
        /// 入金伝票情報データ(入金伝票入力専用)
        /// </summary>
        public t_depositsCondition DepositsCondition
        {
            get
            {
                return _depositsCondition;
            }
            set
            {
                if (this._depositsCondition != value)
                {
                    // When a different model object arrives, as it does from SetDeposits, the
                    // dropdown selections are rebuilt from its fields so the combo boxes show the
                    // loaded values.
                    this._depositsCondition = value;

                    // コンボボックス、テキストボックスの集合体　検索条件
                    // コンボボックス使用時起動

                    // 入金種別コンボボックスの対応
                    if (DepositTypeList != null)
                    {
                        this.Selecteddeposit_type = _depositsCondition.deposit_type;
                    }

                    // 入金種別コンボボックスの対応
                    if (DepositClassificationList != null)
                    {
                        // Enum.IsDefined skips classification codes that DepositType does not
                        // define. Such a code leaves the previous selection in place instead of
                        // going through the setter.
                        if (_depositsCondition.deposit_classification_1 != null && Enum.IsDefined(typeof(DepositType), this._depositsCondition.deposit_classification_1))
                        {
                            this.Selecteddeposit_classification_1 = this._depositsCondition.deposit_classification_1;
                        }
                        if (_depositsCondition.deposit_classification_2 != null && Enum.IsDefined(typeof(DepositType), this._depositsCondition.deposit_classification_2))
                        {
                            this.Selecteddeposit_classification_2 = this._depositsCondition.deposit_classification_2;
                        }
                        if (_depositsCondition.deposit_classification_3 != null && Enum.IsDefined(typeof(DepositType), this._depositsCondition.deposit_classification_3))
                        {
                            this.Selecteddeposit_classification_3 = this._depositsCondition.deposit_classification_3;
                        }
                    }
                    // 銀行コンボボックスの対応
                    if (BankList != null)
                    {
                        // Bank ids have no such guard. An id that is not in BankList goes through
                        // the setter's lookup branch, which then leaves the selection at 0.
                        if (_depositsCondition.m_bank_id_1 != null)
                        {
                            this.Selectedm_bank_id1 = this._depositsCondition.m_bank_id_1;
                        }
                        if (_depositsCondition.m_bank_id_2 != null)
                        {
                            this.Selectedm_bank_id2 = this._depositsCondition.m_bank_id_2;
                        }
                        if (_depositsCondition.m_bank_id_3 != null)
                        {
                            this.Selectedm_bank_id3 = this._depositsCondition.m_bank_id_3;
                        }
                    }

                    // The notification is raised only after all selections are rebuilt, so
                    // bindings that read DepositsCondition see the new model with matching
                    // dropdown items.
                    this.RaisePropertyChanged("DepositsCondition");
                }
            }
        }

        /// <summary>
        /// 工事書情報データ(入金伝票入力専用)
        /// </summary>
        public t_project_slip_invoice_headersCondition ProjectSlipInvoiceHeadersCondition
        {
            get
            {
                return _projectSlipInvoiceHeadersCondition;
            }
            set
            {
                if (this._projectSlipInvoiceHeadersCondition != value)
                {
                    this._projectSlipInvoiceHeadersCondition = value;
                    this.RaisePropertyChanged("ProjectSlipInvoiceHeadersCondition");
                }
            }
        }

        /// <summary>
        /// 工事書情報データリスト(入金伝票入力専用)
        /// </summary>
        public List<t_project_slip_invoice_headersCondition> ProjectSlipInvoiceHeadersConditionList
        {
            get
            {
                return _projectSlipInvoideHeadersConditionList;
            }
            set
            {
                if (this._projectSlipInvoideHeadersConditionList != value)
                {
                    this._projectSlipInvoideHeadersConditionList = value;
                    this.RaisePropertyChanged("ProjectSlipInvoiceHeadersConditionList");
                }
            }
        }

        /// <summary>
        /// 入金日
        /// </summary>

        public string DepositDate
        {
            get { return _depositDate; }
            set
            {
                if (_depositDate == value) { return; }

                _depositDate = value;
                // The save commands are refreshed first. SearchLastBillingAmount reads
                // DepositsCondition.deposit_date, not this string, so the model date must already
                // hold the intended value when this setter runs, as it does in SetDeposits.
                RaiseCanExecuteChanged();
                this.RaisePropertyChanged("DepositDate");
                SearchLastBillingAmount();
            }
        }

        /// <summary>
        /// 入金種別ドロップダウンリストのARGを制御するプロパティ
        /// </summary>
        public object Selecteddeposit_type
        {
            get { return _selecteddeposit_type; }
            set
            {
                // Equality here is reference equality on object. A boxed int equal to the current
                // key is a different object, so it still passes this check and is processed again.
                if (_selecteddeposit_type == value) { return; }

                // 明示的に入金種別の選択値を変更したら
                if (value != null)
                {
                    // パーサブルなテキストで来たら
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // とりあえず入り口で弾く
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            // 変換できるか解析しとく
                            int deposit_type = 0;
                            // An item coming from the combo box writes its parsed key into the
                            // model's deposit_type. An empty key or a non-numeric key leaves the
                            // model unchanged.
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out deposit_type))
                            {
                                // 仕方ないのでパーサブルなのをセットしておく
                                _depositsCondition.deposit_type = deposit_type;
                            }
                        }
                    }
                    else
                    {
                        //各処置を初期化
                        _selecteddeposit_type = 0;

                        // Any value that is not a KeyValuePair, such as the int from the model, is
                        // matched by its string form: 1 becomes "1" and is compared with each key
                        // of the deposit type dictionary.
                        IDictionary<string, string> DepositType = (IDictionary<string, string>)DepositTypeList;
                        IEnumerable<KeyValuePair<string, string>> IEnumParsingDepositTypeList = DepositType.Where(x => x.Key.Equals(value.ToString()));

                        if (IEnumParsingDepositTypeList != null)
                        {
                            var depositType = IEnumParsingDepositTypeList.FirstOrDefault();

                            // コンボボックスに対応したKeyValuePairを再生成する
                            _selecteddeposit_type = new KeyValuePair<string, string>(depositType.Key, depositType.Value);

                            // ModelにKeyを格納する
                            _depositsCondition.deposit_type = int.Parse(depositType.Key);
                        }
                    }
                }

                this.RaisePropertyChanged("Selecteddeposit_type");
            }
        }

        /// <summary>
        /// 入金区分（現金/小切手1）ドロップダウンリストのARGを制御するプロパティ
        /// </summary>
        public object Selecteddeposit_classification_1
        {
            get { return _selecteddeposit_classification_1; }
            set
            {
                if (_selecteddeposit_classification_1 == value) { return; }

                // 明示的に　入金区分（現金/小切手）の選択値を変更したら
                if (value != null)
                {
                    // パーサブルなテキストで来たら
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // とりあえず入り口で弾く
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            // 変換できるか解析しとく
                            int kubun1 = 0;
                            // The numeric key decides the inputs. Key 3 enables the deadline and
                            // disables the bank. Key 6 enables the bank, disables the deadline and
                            // clears it. Any other key disables both and clears the deadline. With
                            // key 3, a deadline already typed is kept.
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out kubun1))
                            {
                                // 仕方ないのでパーサブルなのをセットしておく
                                _depositsCondition.deposit_classification_1 = kubun1;

                                if (kubun1 == 3) // 小切手
                                {
                                    BillDeadlineEanbled1 = true;
                                    BankEanbled1 = false;
                                }
                                else if (kubun1 == 6) // 振込
                                {
                                    BillDeadlineEanbled1 = false;
                                    BillDeadline1 = string.Empty;
                                    BankEanbled1 = true;
                                }
                                else
                                {
                                    BillDeadlineEanbled1 = false;
                                    BillDeadline1 = string.Empty;
                                    BankEanbled1 = false;
                                }
                            }
                        }
                        else
                        {
                            BillDeadlineEanbled1 = false;
                            BillDeadline1 = string.Empty;
                            BankEanbled1 = false;
                        }
                        // In the combo-box branch the item itself becomes the selection, and both
                        // save commands are re-evaluated because the choice changed.
                        _selecteddeposit_classification_1 = value;
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        //各処置を初期化
                        _selecteddeposit_classification_1 = 0;

                        // The lookup branch converts a stored classification into the dictionary's
                        // own KeyValuePair so the combo box can match it. It then applies the same
                        // key 3 and key 6 rules as above, but it does not refresh the save
                        // commands.
                        IDictionary<string, string> DepositClassification = (IDictionary<string, string>)DepositClassificationList;
                        IEnumerable<KeyValuePair<string, string>> IEnumParsingDepositClassificationList = DepositClassification.Where(x => x.Key.Equals(value.ToString()));

                        if (IEnumParsingDepositClassificationList != null)
                        {
                            var depositClassification = IEnumParsingDepositClassificationList.FirstOrDefault();

                            // コンボボックスに対応したKeyValuePairを再生成する
                            _selecteddeposit_classification_1 = new KeyValuePair<string, string>(depositClassification.Key, depositClassification.Value);

                            // ModelにKeyを格納する
                            _depositsCondition.deposit_classification_1 = int.Parse(depositClassification.Key);

                            if (int.Parse(depositClassification.Key) == 3) // 小切手
                            {
                                BillDeadlineEanbled1 = true;
                                BankEanbled1 = false;
                            }
                            else if (int.Parse(depositClassification.Key) == 6) // 振込
                            {
                                BillDeadlineEanbled1 = false;
                                BillDeadline1 = string.Empty;
                                BankEanbled1 = true;
                            }
                            else
                            {
                                BillDeadlineEanbled1 = false;
                                BillDeadline1 = string.Empty;
                                BankEanbled1 = false;
                            }
                        }
                    }
                }
                this.RaisePropertyChanged("Selecteddeposit_classification_1");
            }
        }

        /// <summary>
        /// 入金区分（現金/小切手2）ドロップダウンリストのARGを制御するプロパティ
        /// </summary>
        public object Selecteddeposit_classification_2
        {
            get { return _selecteddeposit_classification_2; }
            set
            {
                if (_selecteddeposit_classification_2 == value) { return; }

                // 明示的に  入金区分（現金/小切手）の選択値を変更したら
                if (value != null)
                {
                    // パーサブルなテキストで来たら
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // とりあえず入り口で弾く
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            // 変換できるか解析しとく
                            int kubun2 = 0;
                            // The second slot follows the same key rules as the first, with its
                            // own bank and deadline flags.
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out kubun2))
                            {
                                // 仕方ないのでパーサブルなのをセットしておく
                                _depositsCondition.deposit_classification_2 = kubun2;

                                if (kubun2 == 3) // 小切手
                                {
                                    BillDeadlineEanbled2 = true;
                                    BankEanbled2 = false;
                                }
                                else if (kubun2 == 6) // 振込
                                {
                                    BillDeadlineEanbled2 = false;
                                    BillDeadline2 = string.Empty;
                                    BankEanbled2 = true;
                                }
                                else
                                {
                                    BillDeadlineEanbled2 = false;
                                    BillDeadline2 = string.Empty;
                                    BankEanbled2 = false;
                                }
                            }
                        }
                        else
                        {
                            // Choosing the blank item clears the model's second classification to
                            // null, together with the slot's bank and deadline state.
                            _depositsCondition.deposit_classification_2 = null;
                            BillDeadlineEanbled2 = false;
                            BillDeadline2 = string.Empty;
                            BankEanbled2 = false;
                        }
                        _selecteddeposit_classification_2 = value;
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        //各処置を初期化
                        _selecteddeposit_classification_2 = 0;

                        IDictionary<string, string> DepositClassification = (IDictionary<string, string>)DepositClassificationList;
                        IEnumerable<KeyValuePair<string, string>> IEnumParsingDepositClassificationList = DepositClassification.Where(x => x.Key.Equals(value.ToString()));

                        if (IEnumParsingDepositClassificationList != null)
                        {
                            var depositClassification = IEnumParsingDepositClassificationList.FirstOrDefault();

                            // コンボボックスに対応したKeyValuePairを再生成する
                            _selecteddeposit_classification_2 = new KeyValuePair<string, string>(depositClassification.Key, depositClassification.Value);

                            // ModelにKeyを格納する
                            _depositsCondition.deposit_classification_2 = int.Parse(depositClassification.Key);

                            // Restoring a stored second classification opens the second payment
                            // area. Choosing an item from the combo box does not change the
                            // expander.
                            DepositExpander2 = true;

                            if (int.Parse(depositClassification.Key) == 3)
                            {
                                BillDeadlineEanbled2 = true;
                                BankEanbled2 = false;
                            }
                            else if (int.Parse(depositClassification.Key) == 6)
                            {
                                BillDeadlineEanbled2 = false;
                                BillDeadline2 = string.Empty;
                                BankEanbled2 = true;
                            }
                            else
                            {
                                BillDeadlineEanbled2 = false;
                                BillDeadline2 = string.Empty;
                                BankEanbled2 = false;
                            }
                        }
                    }
                }
                this.RaisePropertyChanged("Selecteddeposit_classification_2");
            }
        }

        /// <summary>
        /// 入金区分（現金/小切手3）ドロップダウンリストのARGを制御するプロパティ
        /// </summary>
        public object Selecteddeposit_classification_3
        {
            get { return _selecteddeposit_classification_3; }
            set
            {
                if (_selecteddeposit_classification_3 == value) { return; }

                // 明示的に　入金区分（現金/小切手）の選択値を変更したら
                if (value != null)
                {
                    // パーサブルなテキストで来たら
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // とりあえず入り口で弾く
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            // 変換できるか解析しとく
                            int kubun3 = 0;
                            // The third slot uses the same key rules, acting on its own flags.
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out kubun3))
                            {
                                // 仕方ないのでパーサブルなのをセットしておく
                                _depositsCondition.deposit_classification_3 = kubun3;

                                if (kubun3 == 3) // 小切手
                                {
                                    BillDeadlineEanbled3 = true;
                                    BankEanbled3 = false;
                                }
                                else if (kubun3 == 6) // 振込
                                {
                                    BillDeadlineEanbled3 = false;
                                    BillDeadline3 = string.Empty;
                                    BankEanbled3 = true;
                                }
                                else
                                {
                                    BillDeadlineEanbled3 = false;
                                    BillDeadline3 = string.Empty;
                                    BankEanbled3 = false;
                                }
                            }
                        }
                        else
                        {
                            // The blank item clears the third classification to null and disables
                            // both inputs of the slot.
                            _depositsCondition.deposit_classification_3 = null;
                            BillDeadlineEanbled3 = false;
                            BillDeadline3 = string.Empty;
                            BankEanbled3 = false;
                        }
                        _selecteddeposit_classification_3 = value;
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        //各処置を初期化
                        _selecteddeposit_classification_3 = 0;

                        IDictionary<string, string> DepositClassification = (IDictionary<string, string>)DepositClassificationList;
                        IEnumerable<KeyValuePair<string, string>> IEnumParsingDepositClassificationList = DepositClassification.Where(x => x.Key.Equals(value.ToString()));

                        if (IEnumParsingDepositClassificationList != null)
                        {
                            var depositClassification = IEnumParsingDepositClassificationList.FirstOrDefault();

                            // コンボボックスに対応したKeyValuePairを再生成する
                            _selecteddeposit_classification_3 = new KeyValuePair<string, string>(depositClassification.Key, depositClassification.Value);

                            // ModelにKeyを格納する
                            _depositsCondition.deposit_classification_3 = int.Parse(depositClassification.Key);

                            // Loading a stored third classification opens the third payment area,
                            // in the same way as the second.
                            DepositExpander3 = true;

                            if (int.Parse(depositClassification.Key) == 3)
                            {
                                BillDeadlineEanbled3 = true;
                                BankEanbled3 = false;
                            }
                            else if (int.Parse(depositClassification.Key) == 6)
                            {
                                BillDeadlineEanbled3 = false;
                                BillDeadline3 = string.Empty;
                                BankEanbled3 = true;
                            }
                            else
                            {
                                BillDeadlineEanbled3 = false;
                                BillDeadline3 = string.Empty;
                                BankEanbled3 = false;
                            }
                        }
                    }
                }
                this.RaisePropertyChanged("Selecteddeposit_classification_3");
            }
        }

        /// <summary>
        /// 銀行1ドロップダウンリストのARGを制御するプロパティ
        /// </summary>
        public object Selectedm_bank_id1
        {
            get { return _selectedm_bank_id1; }
            set
            {
                if (_selectedm_bank_id1 == value) { return; }

                // 明示的に　銀行の選択値を変更したら
                if (value != null)
                {
                    // パーサブルなテキストで来たら
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // とりあえず入り口で弾く
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            // 変換できるか解析しとく
                            int kubun1 = 0;
                            // Only the bank id is written here; the bank choice does not change
                            // any enabled state.
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out kubun1))
                            {
                                // 仕方ないのでパーサブルなのをセットしておく
                                _depositsCondition.m_bank_id_1 = kubun1;
                            }
                        }
                        else
                        {
                            // The blank item clears the first bank id to null.
                            _depositsCondition.m_bank_id_1 = null;
                        }
                        _selectedm_bank_id1 = value;
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        //各処置を初期化
                        _selectedm_bank_id1 = 0;

                        // Any() is checked before the match is used. A bank id that is not in
                        // BankList leaves the selection at 0 and the model's bank id unchanged.
                        IEnumerable<KeyValuePair<string, string>> IEnumParsingBankList = ((IDictionary<string, string>)BankList).Where(x => x.Key.Equals(value.ToString()));
                        if (IEnumParsingBankList.Any())
                        {
                            var bank = IEnumParsingBankList.FirstOrDefault();

                            // コンボボックスに対応したKeyValuePairを再生成する
                            _selectedm_bank_id1 = new KeyValuePair<string, string>(bank.Key, bank.Value);

                            // ModelにKeyを格納する
                            _depositsCondition.m_bank_id_1 = int.Parse(bank.Key);
                        }
                    }
                }
                this.RaisePropertyChanged("Selectedm_bank_id1");
            }
        }

        /// <summary>
        /// 銀行2ドロップダウンリストのARGを制御するプロパティ
        /// </summary>
        public object Selectedm_bank_id2
        {
            get { return _selectedm_bank_id2; }
            set
            {
                if (_selectedm_bank_id2 == value) { return; }

                // 明示的に　銀行の選択値を変更したら
                if (value != null)
                {
                    // パーサブルなテキストで来たら
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // とりあえず入り口で弾く
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            // 変換できるか解析しとく
                            int kubun2 = 0;
                            // The second bank slot parses the key in the same way and writes
                            // m_bank_id_2.
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out kubun2))
                            {
                                // 仕方ないのでパーサブルなのをセットしておく
                                _depositsCondition.m_bank_id_2 = kubun2;
                            }
                        }
                        else
                        {
                            // The blank item clears the second bank id to null.
                            _depositsCondition.m_bank_id_2 = null;
                        }
                        _selectedm_bank_id2 = value;
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        //各処置を初期化
                        _selectedm_bank_id2 = 0;

                        IEnumerable<KeyValuePair<string, string>> IEnumParsingBankList = ((IDictionary<string, string>)BankList).Where(x => x.Key.Equals(value.ToString()));
                        if (IEnumParsingBankList.Any())
                        {
                            var bank = IEnumParsingBankList.FirstOrDefault();

                            // コンボボックスに対応したKeyValuePairを再生成する
                            _selectedm_bank_id2 = new KeyValuePair<string, string>(bank.Key, bank.Value);

                            // ModelにKeyを格納する
                            _depositsCondition.m_bank_id_2 = int.Parse(bank.Key);
                        }
                    }
                }
                this.RaisePropertyChanged("Selectedm_bank_id2");
            }
        }

        /// <summary>
        /// 銀行3ドロップダウンリストのARGを制御するプロパティ
        /// </summary>
        public object Selectedm_bank_id3
        {
            get { return _selectedm_bank_id3; }
            set
            {
                if (_selectedm_bank_id3 == value) { return; }

                // 明示的に　銀行の選択値を変更したら
                if (value != null)
                {
                    // パーサブルなテキストで来たら
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // とりあえず入り口で弾く
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            // 変換できるか解析しとく
                            int kubun3 = 0;
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out kubun3))
                            {
                                // 仕方ないのでパーサブルなのをセットしておく
                                _depositsCondition.m_bank_id_3 = kubun3;
                            }
                        }
                        else
                        {
                            // The blank item clears the third bank id to null.
                            _depositsCondition.m_bank_id_3 = null;
                        }
                        _selectedm_bank_id3 = value;
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        //各処置を初期化
                        _selectedm_bank_id3 = 0;

                        IEnumerable<KeyValuePair<string, string>> IEnumParsingBankList = ((IDictionary<string, string>)BankList).Where(x => x.Key.Equals(value.ToString()));
                        if (IEnumParsingBankList.Any())
                        {
                            var bank = IEnumParsingBankList.FirstOrDefault();

                            // コンボボックスに対応したKeyValuePairを再生成する
                            _selectedm_bank_id3 = new KeyValuePair<string, string>(bank.Key, bank.Value);

                            // ModelにKeyを格納する
                            _depositsCondition.m_bank_id_3 = int.Parse(bank.Key);
                        }
                    }
                }
                this.RaisePropertyChanged("Selectedm_bank_id3");
            }
        }

        /// <summary>
        /// 入金期日(現金/小切手)1
        /// </summary>
        public string BillDeadline1
        {
            get { return _billDeadline1; }
            set
            {
                if (_billDeadline1 == value) { return; }

                // The string is separate from the model's bill_deadline_1. It is filled from that
                // field when a deposit loads and set to empty by the classification setters
                // whenever the slot is not a check.
                _billDeadline1 = value;
                // The save commands are refreshed before the property notification, like the other
                // deadline setters.
                RaiseCanExecuteChanged();
                this.RaisePropertyChanged("BillDeadline1");
            }
        }

        /// <summary>
        /// 入金期日(現金/小切手)2
        /// </summary>
        public string BillDeadline2
        {
            get { return _billDeadline2; }
            set
            {
                if (_billDeadline2 == value) { return; }

                _billDeadline2 = value;
                RaiseCanExecuteChanged();
                this.RaisePropertyChanged("BillDeadline2");
            }
        }

        /// <summary>
        /// 入金期日(現金/小切手)3
        /// </summary>
        public string BillDeadline3
        {
            get { return _billDeadline3; }
            set
            {
                if (_billDeadline3 == value) { return; }

                _billDeadline3 = value;
                RaiseCanExecuteChanged();
                this.RaisePropertyChanged("BillDeadline3");
            }
        }

        /// <summary>
        /// 画面表示用請求情報
        /// </summary>
        public t_billing_summaries Billing_summary
        {
            get
            {
                return _t_billing_summaries;
            }
            set
            {
                if (this._t_billing_summaries == value) { return; }
                // Only replacing the whole object raises this notification.
                // SearchLastBillingAmount usually copies fields into the existing object, and it
                // raises DispClosingDate separately.
                _t_billing_summaries = value;
                this.RaisePropertyChanged("Billing_summary");
            }
        }

        /// <summary>
        /// 画面表示用締日
        /// </summary>
        public string DispClosingDate
        {
            get
            {
                // When billing_closing_date is null, the ?. yields null and string concatenation
                // treats it as empty, so only the fixed suffix is shown. Otherwise the date is
                // formatted as yyyy/MM/dd in front of the suffix.
                return Billing_summary.billing_closing_date?.ToString("yyyy/MM/dd") + "締請求情報";
            }
        }

        /// <summary>
        /// 入金情報(入金区分(現金/小切手)2)エリアの状態
        /// </summary>
        public bool DepositExpander2
        {
            get
            {
                return _depositExpander2;
            }
            set
            {
                // There is no change check, so every assignment notifies. Opening the area sets
                // the separator to Visibility.Hidden.ToString(), which is "Hidden"; closing it
                // sets an empty string.
                _depositExpander2 = value;
                if (value == true)
                {
                    Deposit_classification_2SeparatorVisibility = System.Windows.Visibility.Hidden.ToString();
                }
                else
                {
                    Deposit_classification_2SeparatorVisibility = "";
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 入金情報(入金区分(現金/小切手)3)エリアの状態
        /// </summary>
        public bool DepositExpander3
        {
            get
            {
                return _depositExpander3;
            }
            set
            {
                // This works the same way for the third area and its separator string.
                _depositExpander3 = value;
                if (value == true)
                {
                    Deposit_classification_3SeparatorVisibility = System.Windows.Visibility.Hidden.ToString();
                }
                else
                {
                    Deposit_classification_3SeparatorVisibility = "";
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 銀行1の活性状態
        /// </summary>
        public bool BankEanbled1
        {
            get
            {
                return _bankEanbled1;
            }
            set
            {
                // There is no equality check, so every assignment raises PropertyChanged, even
                // when the value is unchanged.
                _bankEanbled1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 銀行2の活性状態
        /// </summary>
        public bool BankEanbled2
        {
            get
            {
                return _bankEanbled2;
            }
            set
            {
                _bankEanbled2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 銀行3の活性状態
        /// </summary>
        public bool BankEanbled3
        {
            get
            {
                return _bankEanbled3;
            }
            set
            {
                _bankEanbled3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 入金期日1の活性状態
        /// </summary>
        public bool BillDeadlineEanbled1
        {
            get
            {
                return _billDeadlineEanbled1;
            }
            set
            {
                // Deadline flags also notify on every assignment; the classification setters
                // assign them on each selection.
                _billDeadlineEanbled1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 入金期日2の活性状態
        /// </summary>
        public bool BillDeadlineEanbled2
        {
            get
            {
                return _billDeadlineEanbled2;
            }
            set
            {
                _billDeadlineEanbled2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 入金期日3の活性状態
        /// </summary>
        public bool BillDeadlineEanbled3
        {
            get
            {
                return _billDeadlineEanbled3;
            }
            set
            {
                _billDeadlineEanbled3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 入金情報2の境界線表示状態
        /// </summary>
        public string Deposit_classification_2SeparatorVisibility
        {
            get
            {
                return _deposit_classification_2SeparatorVisibility;
            }
            set
            {
                // Unlike the flags, the separator strings notify only when the value actually
                // changes.
                if (_deposit_classification_2SeparatorVisibility == value) { return; }

                _deposit_classification_2SeparatorVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 入金情報3の境界線表示状態
        /// </summary>
        public string Deposit_classification_3SeparatorVisibility
        {
            get
            {
                return _deposit_classification_3SeparatorVisibility;
            }
            set
            {
                if (_deposit_classification_3SeparatorVisibility == value) { return; }

                _deposit_classification_3SeparatorVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ExecuteChangedを呼び出す処理（SaveCommand）
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Both save commands depend on the same validity checks, so they are refreshed
            // together.
            SaveCommand.RaiseCanExecuteChanged();

            SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ExecuteChanged用リスナー設定処理
        /// </summary>
        private void SetListner()
        {
            //入金日
            var listner = new PropertyChangedEventListener(_depositsCondition);
            // Every registration re-evaluates the save buttons when that model property changes,
            // except the last one: a change of total_payment_sum instead copies the total into the
            // first invoice row through SetAllocationsAmount. The listener is bound to the object
            // held in _depositsCondition at call time, so SetDeposits calls this method again
            // after it replaces the model.
            listner.RegisterHandler(() => _depositsCondition.deposit_date,
                            (s, e) => RaiseCanExecuteChanged());
            // 担当者
            listner.RegisterHandler(() => _depositsCondition.m_own_company_staff_id,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金区分(仮)
            listner.RegisterHandler(() => _depositsCondition.deposit_classification_1,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金額
            listner.RegisterHandler(() => _depositsCondition.deposit_amount_1,
                            (s, e) => RaiseCanExecuteChanged());
            // 振込手数料
            listner.RegisterHandler(() => _depositsCondition.transfer_commission_1,
                            (s, e) => RaiseCanExecuteChanged());
            // 調整
            listner.RegisterHandler(() => _depositsCondition.adjustment_amount_1,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金期日(仮)
            listner.RegisterHandler(() => _depositsCondition.bill_deadline_1,
                            (s, e) => RaiseCanExecuteChanged());
            // 摘要１
            listner.RegisterHandler(() => _depositsCondition.note_1,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金区分
            listner.RegisterHandler(() => _depositsCondition.deposit_classification_2,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金額 
            listner.RegisterHandler(() => _depositsCondition.deposit_amount_2,
                            (s, e) => RaiseCanExecuteChanged());
            // 振込手数料
            listner.RegisterHandler(() => _depositsCondition.transfer_commission_2,
                            (s, e) => RaiseCanExecuteChanged());
            // 調整
            listner.RegisterHandler(() => _depositsCondition.adjustment_amount_2,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金期日
            listner.RegisterHandler(() => _depositsCondition.bill_deadline_2,
                            (s, e) => RaiseCanExecuteChanged());
            // 摘要
            listner.RegisterHandler(() => _depositsCondition.note_2,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金区分
            listner.RegisterHandler(() => _depositsCondition.deposit_classification_3,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金額
            listner.RegisterHandler(() => _depositsCondition.deposit_amount_3,
                            (s, e) => RaiseCanExecuteChanged());
            // 振込手数料
            listner.RegisterHandler(() => _depositsCondition.transfer_commission_3,
                            (s, e) => RaiseCanExecuteChanged());
            // 調整
            listner.RegisterHandler(() => _depositsCondition.adjustment_amount_3,
                            (s, e) => RaiseCanExecuteChanged());
            // 入金期日
            listner.RegisterHandler(() => _depositsCondition.bill_deadline_3,
                            (s, e) => RaiseCanExecuteChanged());
            // 摘要
            listner.RegisterHandler(() => _depositsCondition.note_3,
                            (s, e) => RaiseCanExecuteChanged());

            // 入金額 合計
            listner.RegisterHandler(() => _depositsCondition.total_payment_sum,
                            (s, e) => this.SetAllocationsAmount());

        }

        /// <summary>
        /// 入金データを検索する
        /// </summary>
        public void SearchDepositAsync()
        {
            // A new deposit has nothing to load, so the method returns without touching IsBusy.
            if (this._depositsCondition.id == null || this._depositsCondition.id == 0)
            {
                return;
            }

            //検索処理
            DepositsServices depositsServices = new DepositsServices();
            var result = new ApiResultModel();
            // The service call runs on a pool thread and stores its answer in result through the
            // closure. The continuation reads result only after that task has finished.
            var taskApi = Task.Run(async () =>
            {
                result = await depositsServices.GetDepositDetailAsync(this._depositsCondition.id ?? 0);
            });

            Task.WhenAll(taskApi).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    // 成功レスポンスが取得できたかどうか
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        return;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // Status codes are tested from the highest band down: 503 takes this
                        // branch, 404 the next one, and any code below 400 falls through to
                        // SetDeposits.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                        return;
                    }
                    else if (result.StatusCode >= 400)
                    {
                        var errMsgList = new List<string>();
                        // For client errors the status code itself fills the message parameter.
                        // The server text is added when present; otherwise a generic message is
                        // added.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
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
                        return;
                    }

                    // 情報を検索条件に格納
                    this.SetDeposits(result.ResponseBody);
                }
            });

        }

        /// <summary>
        /// 情報を検索条件に格納
        /// </summary>
        /// <param name="body">Jsonデータ</param>
        private void SetDeposits(string body)
        {
            // An empty JSON array means no record. The current model, selections and IsBusy are
            // left as they are.
            if ("[]".Equals(body))
            {
                return;
            }

            // 受け取ったjsonから対象レコードを格納
            try
            {
                // The body is first read as a single object. If that throws, the error is logged
                // and the body is read as a list whose first element is used. If the list form
                // also fails, the exception leaves this method.
                this.DepositsCondition = JsonConvert.DeserializeObject<t_depositsCondition>(body);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                List<t_depositsCondition> list = JsonConvert.DeserializeObject<List<t_depositsCondition>>(body);
                if (list != null && list.Count > 0)
                {
                    this.DepositsCondition = list.FirstOrDefault();
                }
            }

            this._initial_total_payment_sum = this._depositsCondition.total_payment_sum.Value;

            // 画面を再表示
            if (this.DepositsCondition.deposit_date != null)
            {
                // The DepositDate setter also starts SearchLastBillingAmount. The model's
                // deposit_date is already set at this point, so the billing lookup uses the loaded
                // date.
                this.DepositDate = DepositsCondition.deposit_date.Value.ToString("yyyy/MM/dd");
            }
            if (this.DepositsCondition.bill_deadline_1 != null)
            {
                this.BillDeadline1 = DepositsCondition.bill_deadline_1.Value.ToString("yyyy/MM/dd");
            }
            if (this.DepositsCondition.bill_deadline_2 != null)
            {
                this.BillDeadline2 = DepositsCondition.bill_deadline_2.Value.ToString("yyyy/MM/dd");
            }
            if (this.DepositsCondition.bill_deadline_3 != null)
            {
                this.BillDeadline3 = DepositsCondition.bill_deadline_3.Value.ToString("yyyy/MM/dd");
            }

            SetLastUpdId(_depositsCondition.updated_user, _depositsCondition.updated_at);

            System.Threading.Thread.Sleep(1000);

            // 入金種別コンボボックスの対応
            if (DepositsCondition.deposit_type != null)
            {
                // The selections are assigned again from raw ints, so each setter rebuilds its
                // dropdown item through the lookup branch. Stored second and third classifications
                // open their payment areas this way.
                this.Selecteddeposit_type = DepositsCondition.deposit_type;
            }

            // 入金区分コンボボックスの対応
            if (DepositsCondition.deposit_classification_1 != null)
            {
                this.Selecteddeposit_classification_1 = DepositsCondition.deposit_classification_1;
            }
            if (DepositsCondition.m_bank_id_1 != null)
            {
                this.Selectedm_bank_id1 = DepositsCondition.m_bank_id_1;
            }

            if (DepositsCondition.deposit_classification_2 != null)
            {
                this.Selecteddeposit_classification_2 = DepositsCondition.deposit_classification_2;
            }
            if (DepositsCondition.m_bank_id_2 != null)
            {
                this.Selectedm_bank_id2 = DepositsCondition.m_bank_id_2;
            }

            if (DepositsCondition.deposit_classification_3 != null)
            {
                this.Selecteddeposit_classification_3 = DepositsCondition.deposit_classification_3;
            }
            if (DepositsCondition.m_bank_id_3 != null)
            {
                this.Selectedm_bank_id3 = DepositsCondition.m_bank_id_3;
            }

            // 消込明細を検索
            this.SearchDepositAllocationsAsync();

            // リスナー設定
            this.SetListner();

            // 変更フラグを戻す
            _depositsCondition.IsChanged = false;

            // These notifications come after IsChanged has been reset, so the screen and the save
            // buttons show the loaded data as unedited.
            this.RaisePropertyChanged("DepositsCondition");
            this.RaiseCanExecuteChanged();
            IsBusy = false;
            // The screen locks when the deposit date is on or before last_confirmed_date or when
            // lock_flag is 1. When last_confirmed_date is null, only lock_flag decides.
            if ((last_confirmed_date != null && DepositsCondition.deposit_date <= last_confirmed_date) || DepositsCondition.lock_flag == 1)
            {
                IsDispLocked = false;
            }
            RaisePropertyChanged("IsDeleteButtonEnabled");
        }


        /// <summary>
        ///  入金データを検索する
        /// </summary>
        public void SearchProjectDepositAsync()
        {
            // Without a project id there is no invoice data to search, so the method returns.
            if (this._depositsCondition.t_project_base_id == null || this._depositsCondition.t_project_base_id == 0)
            {
                return;
            }
            // The search criteria object receives the project id and the deposit type from the
            // deposit model before the request is sent.
            _projectSlipInvoiceHeadersCondition.t_project_base_id = _depositsCondition.t_project_base_id;
            _projectSlipInvoiceHeadersCondition.deposit_type = _depositsCondition.deposit_type;
            //検索処理
            DepositsServices depositsServices = new DepositsServices();
            var result = new ApiResultModel();
            var taskApi = Task.Run(async () =>
            {
                result = await depositsServices.GetDepositProjectsAllAsync(this._projectSlipInvoiceHeadersCondition);
            });

            Task.WhenAll(taskApi).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    // 成功レスポンスが取得できたかどうか
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        return;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // A server error shows the message and ends the continuation, because the
                        // later branches are in else clauses.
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
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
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
                        // 情報を検索条件に格納
                        this.SetProjectSlipInvoiceHeaders(result.ResponseBody);
                    }
                }
            });

        }

        /// <summary>
        /// 情報を検索条件に格納
        /// </summary>
        /// <param name="body">Jsonデータ</param>
        private void SetProjectSlipInvoiceHeaders(string body)
        {
            if ("[]".Equals(body))
            {
                return;
            }
            // For type 1 one row is built per array element with SetNewAdvanceReceived, and the
            // method returns at once. None of the later steps run on this path (listeners,
            // IsChanged reset, IsBusy, lock check); IsBusy is cleared by GetProjectBaseDetail
            // instead.
            if (_depositsCondition.deposit_type == 1)
            {
                // The cast to JArray requires the body to be a JSON array. A JSON object here
                // would make the cast throw inside the continuation.
                var Array = (JArray)JsonConvert.DeserializeObject(body);
                if (Array != null)
                {
                    List<t_project_slip_invoice_headersCondition> model = new List<t_project_slip_invoice_headersCondition>();
                    model.Clear();

                    foreach (JToken token in Array)
                    {
                        t_project_slip_invoice_headersCondition list = new t_project_slip_invoice_headersCondition();
                        list.SetNewAdvanceReceived(token);
                        model.Add(list);
                    }
                    ProjectSlipInvoiceHeadersConditionList = model;
                }
                return;
            }
            else
            {
                // 受け取ったjsonから対象レコードを格納
                try
                {
                    // The same single-object-then-list fallback as in SetDeposits is used here,
                    // but the first failure is not logged.
                    this.ProjectSlipInvoiceHeadersCondition = JsonConvert.DeserializeObject<t_project_slip_invoice_headersCondition>(body);
                }
                catch
                {
                    List<t_project_slip_invoice_headersCondition> list = JsonConvert.DeserializeObject<List<t_project_slip_invoice_headersCondition>>(body);
                    if (list != null && list.Count > 0)
                    {
                        this.ProjectSlipInvoiceHeadersCondition = list.FirstOrDefault();
                    }
                }
                // The header's t_deposit_id becomes the deposit id, and the invoice header id, the
                // project fields and the customer fields are copied into the model, replacing the
                // values set from the constructor arguments and the customer lookup.
                _depositsCondition.id = _projectSlipInvoiceHeadersCondition.t_deposit_id;
                _depositsCondition.t_project_slip_invoice_header_id = _projectSlipInvoiceHeadersCondition.id;
                _depositsCondition.project_code = _projectSlipInvoiceHeadersCondition.project_code;
                _depositsCondition.project_name = _projectSlipInvoiceHeadersCondition.project_name;
                _depositsCondition.m_supplier_id = _projectSlipInvoiceHeadersCondition.m_supplier_id;
                _depositsCondition.supplier_cd = _projectSlipInvoiceHeadersCondition.supplier_code;
                _depositsCondition.supplier_name = _projectSlipInvoiceHeadersCondition.supplier_name;
                // A payment_complete_flag of 1 maps to IsForcedCompletion true; any other value,
                // including null, maps to false.
                _depositsCondition.IsForcedCompletion = _projectSlipInvoiceHeadersCondition.payment_complete_flag == 1 ? true : false;
                // A positive invoice total sets IsCanNotInputMinus. A zero or negative total
                // leaves that flag as it already was.
                if (_projectSlipInvoiceHeadersCondition.total_amount > 0)
                {
                    _depositsCondition.IsCanNotInputMinus = true;
                }
                // A fresh list is given a row by ToolBarHelper.AddLine, and its first element is
                // then filled from the header, with alertFlag set.
                ProjectSlipInvoiceHeadersConditionList = new List<t_project_slip_invoice_headersCondition>();
                ProjectSlipInvoiceHeadersConditionList = ToolBarHelper.AddLine(ProjectSlipInvoiceHeadersConditionList, true);
                ProjectSlipInvoiceHeadersConditionList[0].t_project_base_project_code = _projectSlipInvoiceHeadersCondition.project_code;
                ProjectSlipInvoiceHeadersConditionList[0].t_project_base_project_name = _projectSlipInvoiceHeadersCondition.project_name;
                ProjectSlipInvoiceHeadersConditionList[0].sales_date = _projectSlipInvoiceHeadersCondition.sales_date;
                ProjectSlipInvoiceHeadersConditionList[0].total_amount = _projectSlipInvoiceHeadersCondition.total_amount;
                ProjectSlipInvoiceHeadersConditionList[0].tax_amount = _projectSlipInvoiceHeadersCondition.tax_amount;
                ProjectSlipInvoiceHeadersConditionList[0].total_amount_tax_included = _projectSlipInvoiceHeadersCondition.total_amount_tax_included;
                ProjectSlipInvoiceHeadersConditionList[0].total_allocations_amount = _projectSlipInvoiceHeadersCondition.total_allocations_amount;
                ProjectSlipInvoiceHeadersConditionList[0].allocations_amount = _projectSlipInvoiceHeadersCondition.allocations_amount;
                ProjectSlipInvoiceHeadersConditionList[0].alertFlag = true;
            }

            SetLastUpdId(_projectSlipInvoiceHeadersCondition.updated_user, _projectSlipInvoiceHeadersCondition.updated_at);
            // リスナー設定
            this.SetListner();

            // 変更フラグを戻す
            _depositsCondition.IsChanged = false;

            this.RaisePropertyChanged("DepositsCondition");
            this.RaiseCanExecuteChanged();

            IsBusy = false;


            // On a locked deposit, every bank and deadline input is also disabled, in addition to
            // clearing IsDispLocked.
            if ((last_confirmed_date != null && DepositsCondition.deposit_date <= last_confirmed_date) || DepositsCondition.lock_flag == 1)
            {
                IsDispLocked = false;
                BankEanbled1 = false;
                BankEanbled2 = false;
                BankEanbled3 = false;
                BillDeadlineEanbled1 = false;
                BillDeadlineEanbled2 = false;
                BillDeadlineEanbled3 = false;
            }
            RaisePropertyChanged("IsDeleteButtonEnabled");
        }

        /// <summary>
        /// 請求締め金額を取得
        /// </summary>
        private void SearchLastBillingAmount()
        {
            // 入金日がなければ締め金額はクリアしておく
            if (DepositsCondition.deposit_date == null)
            {
                // The summary object is replaced with an empty one, and DispClosingDate is raised
                // so the heading loses its date.
                Billing_summary = new t_billing_summaries();
                RaisePropertyChanged("DispClosingDate");
                return;
            }

            // 得意先IDがなければ締め金額はクリアしておく
            if (DepositsCondition.m_supplier_id == null)
            {
                // Without a customer id there is nothing to look up, so the summary is cleared in
                // the same way.
                Billing_summary = new t_billing_summaries();
                RaisePropertyChanged("DispClosingDate");
                return;
            }

            //非同期呼び出し
            Task task = Task.Run(async () =>
            {
                //取得処理
                BillingSummaryServices billingSummaryService = new BillingSummaryServices();
                // This runs on a worker thread with no continuation. The method returns before any
                // field is set, and the summary fields are written later from that thread.
                var apiResult = await billingSummaryService.GetBillingSummariesAsync(new t_billing_summaries() { m_supplier_id = DepositsCondition.m_supplier_id }, 0);

                //取得成功時
                if (apiResult.StatusCode == 200)
                {
                    List<t_billing_summaries> resultList = new List<t_billing_summaries>();
                    resultList = JsonConvert.DeserializeObject<List<t_billing_summaries>>(apiResult.ResponseBody);

                    if (resultList != null && resultList.Any())
                    {
                        // 日付不正チェック用の文を作成して取得
                        var query = resultList.OrderByDescending(v => v.billing_closing_date).Where(o => o.billing_closing_date < DepositsCondition.deposit_date);

                        if (query.Count() > 0)
                        {
                            // Only these eight fields are copied onto the existing Billing_summary
                            // object, all from the top element; other fields of that object keep
                            // their previous values.
                            Billing_summary.last_billing_amount = query.First().last_billing_amount;
                            Billing_summary.payment_amount = query.First().payment_amount;
                            Billing_summary.brought_forward_amount = query.First().brought_forward_amount;
                            Billing_summary.total_amount = query.First().total_amount;
                            Billing_summary.tax_amount = query.First().tax_amount;
                            Billing_summary.total_amount_tax_included = query.First().total_amount_tax_included;
                            Billing_summary.billing_amount = query.First().billing_amount;
                            Billing_summary.billing_closing_date = query.First().billing_closing_date;
                        }
                        else
                        {
                            // When the first list has no earlier closing, GetSummariesAsync is
                            // queried for the same customer and the same date rule is applied to
                            // its result.
                            Task task2 = Task.Run(async () =>
                            {
                                //取得処理
                                apiResult = await billingSummaryService.GetSummariesAsync(new t_billing_summaries() { m_supplier_id = DepositsCondition.m_supplier_id }, null);
                            });

                            // The worker waits up to 20 seconds for the second call before reading
                            // apiResult.
                            Task.WaitAll(new Task[] { task2 }, 20000);

                            if (apiResult.StatusCode >= 400)
                            {
                                ShowMessage.ShowErrorMessage(apiResult, "検索");
                            }
                            else
                            {
                                resultList = JsonConvert.DeserializeObject<List<t_billing_summaries>>(apiResult.ResponseBody);
                                if (resultList != null && resultList.Any())
                                {
                                    // 日付不正チェック用の文を作成して取得
                                    query = resultList.OrderByDescending(v => v.billing_closing_date).Where(o => o.billing_closing_date < DepositsCondition.deposit_date);

                                    if (query.Count() > 0)
                                    {
                                        Billing_summary.last_billing_amount = query.First().last_billing_amount;
                                        Billing_summary.payment_amount = query.First().payment_amount;
                                        Billing_summary.brought_forward_amount = query.First().brought_forward_amount;
                                        Billing_summary.total_amount = query.First().total_amount;
                                        Billing_summary.tax_amount = query.First().tax_amount;
                                        Billing_summary.total_amount_tax_included = query.First().total_amount_tax_included;
                                        Billing_summary.billing_amount = query.First().billing_amount;
                                        Billing_summary.billing_closing_date = query.First().billing_closing_date;
                                    }
                                    else
                                    {
                                        // When the second list has no earlier closing either, an
                                        // empty summary object replaces the current one.
                                        Billing_summary = new t_billing_summaries();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty or null first list also clears the summary.
                        Billing_summary = new t_billing_summaries();
                    }
                    // DispClosingDate is raised only when the first call returned 200. Other
                    // statuses leave the previous summary and heading unchanged.
                    RaisePropertyChanged("DispClosingDate");
                }
            });
        }

        /// <summary>
        /// プロジェクトベース詳細情報取得
        /// </summary>
        private void GetProjectBaseDetail()
        {
            //検索処理
            ProjectBaseServices services = new ProjectBaseServices();
            var result = new ApiResultModel();

            var taskApi = Task.Run(async () =>
            {
                // The project base id passed here is the model's t_project_base_id at the time the
                // task runs.
                result = await services.GetProjectBaseByIdAsync(_depositsCondition.t_project_base_id);
            });

            Task.WhenAll(taskApi).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    // 成功レスポンスが取得できたかどうか
                    if (resultTask.IsFaulted)
                    {
                        // A faulted call shows the message and then falls through to the final
                        // IsBusy = false.
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                        });
                        IsBusy = false;
                        return;
                    }
                    else if (result.StatusCode >= 400)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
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
                        IsBusy = false;
                        return;
                    }
                    else
                    {
                        // On success only the staff id, code and name are copied into the model.
                        // They are written from the continuation's thread.
                        var projectBase = JsonConvert.DeserializeObject<ProjectBases>(result.ResponseBody);
                        _depositsCondition.m_own_company_staff_id = projectBase.m_own_company_staff_id;
                        _depositsCondition.m_own_company_staff_cd = projectBase.staff_cd;
                        _depositsCondition.m_own_company_staff_name = projectBase.staff_name;
                    }
                }
                // Every outcome ends with IsBusy false; the error branches clear it themselves
                // before they return.
                IsBusy = false;
                return;
            });
        }

        /// <summary>
        /// 画面表示時点の最新締め処理を取得する
        /// </summary>
        public void SearchConfirmationProcessesAsync()
        {
            Task task = Task.Run(async () =>
            {
                ConfirmationProcessesServices flowManagements = new ConfirmationProcessesServices();
                // The awaited date is written into the field from the worker task. The caller
                // reads it only after the wait below.
                last_confirmed_date = await flowManagements.GetRecentAccountClosingDate();
            });
            // This blocks the caller for up to 20 seconds so that last_confirmed_date is known
            // before loading continues. On a timeout or a failed read it stays null, and the
            // closing-date checks against it are skipped.
            try
            {
                // WaitAll with a timeout returns false when time runs out instead of throwing. The
                // catch only sees a failure of the task itself, which WaitAll wraps in an
                // AggregateException.
                Task.WaitAll(new Task[] { task }, 20000);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// 入力チェック用メソッド
        /// </summary>
        /// <returns>チェック結果</returns>
        private bool IsCanExecValidateCheck()
        {
            // This returns only a yes or no answer for CanExecute; the message list for the user
            // comes from RegistValid in Save.
            return this._depositsCondition.IsRegistValid();
        }

        /// <summary>
        /// 登録処理（EnterKey、Saveボタン用）
        /// </summary>
        /// <param name="isForceClose">強制クローズするかどうか</param>
        public void Save(bool isForceClose)
        {
            // The closing-date check is repeated here, so a direct call to Save is also refused
            // when the deposit date is on or before last_confirmed_date.
            if (last_confirmed_date != null && DepositsCondition.deposit_date <= last_confirmed_date)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0064, new string[] { "前回締日", "伝票" });
                return;
            }
            // 警告表示
            DialogResult result = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { $"入金伝票", "登録" });
            // Only No cancels; any other dialog result goes on to validation.
            if (result == DialogResult.No)
            {
                return;
            }

            // 入力チェック
            var errMsgList = _depositsCondition.RegistValid();

            // Validation runs after the confirmation, so the user answers the question before any
            // field errors are listed.
            if (errMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            // データベース更新処理
            IsBusy = true;

            DepositsServices depositsServices = new DepositsServices();
            var result2 = new ApiResultModel();

            // The whole model object is posted as it stands, including the ids copied from the
            // invoice header or from an earlier load.
            var taskApi = Task.Run(async () =>
            {
                result2 = await depositsServices.PostDepositProjects(this._depositsCondition);
            });

            Task.WhenAll(taskApi).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        // A faulted post clears IsBusy here, and the common IsBusy = false at the
                        // end of the continuation runs as well.
                        IsBusy = false;
                    }
                    else if (result2.StatusCode >= 500)
                    {
                        // errMsgList, captured from the validation step, is replaced with a new
                        // list for the server error.
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                        errMsgList.Add(result2.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result2.StatusCode >= 400)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                        if (!String.IsNullOrEmpty(result2.ErrorMessage))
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
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                        });

                        // 登録結果のID、伝票番号を反映する
                        var saved = JsonConvert.DeserializeObject<t_depositsCondition>(result2.ResponseBody);
                        // Only the id and deposit_code are taken from the response. The id lets
                        // SearchDepositAsync reload the record, and the code enables Delete
                        // through IsDeleteButtonEnabled.
                        _depositsCondition.id = saved.id;
                        _depositsCondition.deposit_code = saved.deposit_code;
                        this.RaisePropertyChanged("IsDeleteButtonEnabled");
                        // From now on, a Close reports 1 instead of the initial 9.
                        _returnType = 1;

                        // 変更フラグを戻す
                        _depositsCondition.IsChanged = false;
                        // The return model carries the saved model object itself, tagged with code
                        // 1, under the parent's key.
                        this.SetReturnProperty(1, ProcessingFlag, _depositsCondition);

                        //処理終了後は保存のみか保存と閉じるかで挙動が変わる
                        if (isForceClose)
                        {
                            //保存と閉じるなら、終了処理へ　保存からの遷移は呼ばれない
                            CurrentDispatcher.Invoke(() =>
                            {
                                // Save-and-close closes on the dispatcher thread and does not
                                // start a reload.
                                CloseClick();
                            });
                        }
                        else
                        {
                            //保存のみで案件伝票からの遷移時であれば、画面を閉じる
                            if (ankenFlag)
                            {
                                // With ankenFlag set, a plain Save also closes the window, and the
                                // reload below still starts afterwards.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    CloseClick();
                                });
                            }
                            // 再検索して画面を更新する
                            SearchDepositAsync();
                        }
                    }
                    // This is reached for every completed outcome, including the server-error
                    // branches that do not clear IsBusy themselves.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        private void Delete()
        {
            // IsBusy makes later Save or Delete clicks do nothing until the call finishes.
            IsBusy = true;

            DepositsServices depositsServices = new DepositsServices();
            var result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                // The service takes a list of ids, and this screen sends exactly one. A null id
                // makes .Value throw inside the task, so the faulted branch reports it.
                result = await depositsServices.DeleteDeposits(new List<int> { _depositsCondition.id.Value });
            });

            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        IsBusy = false;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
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
                        // On success the information message and CloseClick run in one dispatcher
                        // call, the message first; no return model is stored on this path.
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                            // 削除後は画面を閉じる
                            CloseClick();
                        });
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 入金消込明細データを検索する
        /// </summary>
        public void SearchDepositAllocationsAsync()
        {
            //対象情報がなければ処理を終了する
            if (this._depositsCondition.id == null || this._depositsCondition.id == 0)
            {
                // Without a deposit id there are no allocations to load.
                return;
            }

            //検索処理
            DepositAllocationsServices depositAllocationsServices = new DepositAllocationsServices();
            var result = new ApiResultModel();
            var taskApi = Task.Run(async () =>
            {
                result = await depositAllocationsServices.GetDepositAllocationsAllAsync(this._depositsCondition.id ?? 0);
            });

            Task.WhenAll(taskApi).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    // 成功レスポンスが取得できたかどうか
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        return;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                        return;
                    }
                    else if (result.StatusCode >= 400)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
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
                        return;
                    }
                    else
                    {
                        // For type 1 the rows are rebuilt with SetUpdateAdvanceReceived, the
                        // invoice header id is set to 0, and the project id is restored from
                        // prm_t_project_base_id. Other types take the invoice id, project id and
                        // completion flag from the first row.
                        if (_depositsCondition.deposit_type == 1)
                        {
                            // As in SetProjectSlipInvoiceHeaders, the body must be a JSON array
                            // for this cast.
                            var Array = (JArray)JsonConvert.DeserializeObject(result.ResponseBody);
                            if (Array != null)
                            {
                                List<t_project_slip_invoice_headersCondition> model = new List<t_project_slip_invoice_headersCondition>();
                                model.Clear();
                                foreach (JToken token in Array)
                                {
                                    t_project_slip_invoice_headersCondition list = new t_project_slip_invoice_headersCondition();
                                    list.SetUpdateAdvanceReceived(token);
                                    model.Add(list);
                                }
                                ProjectSlipInvoiceHeadersConditionList = model;
                            }
                            _depositsCondition.t_project_slip_invoice_header_id = 0;
                            _depositsCondition.t_project_base_id = this.prm_t_project_base_id;

                        }
                        else
                        {
                            // 情報を検索条件に格納 
                            this.ProjectSlipInvoiceHeadersConditionList = JsonConvert.DeserializeObject<List<t_project_slip_invoice_headersCondition>>(result.ResponseBody);
                            // Index 0 requires at least one row; an empty array would throw inside
                            // the continuation.
                            _depositsCondition.t_project_slip_invoice_header_id = this._projectSlipInvoideHeadersConditionList[0].id;
                            _depositsCondition.t_project_base_id = this._projectSlipInvoideHeadersConditionList[0].t_project_base_id;
                            _depositsCondition.IsForcedCompletion = this._projectSlipInvoideHeadersConditionList[0].payment_complete_flag == 1 ? true : false;
                            // 全明細のアラートフラグを立てる
                            ProjectSlipInvoiceHeadersConditionList.Select(x => x.alertFlag = true).ToList();
                        }

                        // The delete button state is raised again once the allocation rows are in
                        // place.
                        this.RaisePropertyChanged("IsDeleteButtonEnabled");
                    }
                }
            });

        }

        /// <summary>
        /// 画面上で入力した入金額を消込限度額にセットする
        /// </summary>
        public void SetAllocationsAmount()
        {
            // Only the first invoice row receives the total payment sum. A null or empty list
            // skips the copy, and the notification is still raised.
            if (ProjectSlipInvoiceHeadersConditionList != null && ProjectSlipInvoiceHeadersConditionList.Count > 0)
            {
                this.ProjectSlipInvoiceHeadersConditionList[0].dsp_allocations_amount = this._depositsCondition.total_payment_sum;
            }
            this.RaisePropertyChanged("SetAllocationsAmount");
        }

        /// <summary>
        /// Backing field for the project id given to the constructor, kept apart from the model's
        /// t_project_base_id.
        /// </summary>
        private int? _prm_t_project_base_id;

        /// <summary>
        /// Set by the constructor, and read when type-1 allocations are loaded. The setter notifies
        /// only when the value changes.
        /// </summary>
        public int? prm_t_project_base_id
        {
            get
            {
                return _prm_t_project_base_id;
            }
            set
            {
                if (_prm_t_project_base_id == value) { return; }

                _prm_t_project_base_id = value;
                RaisePropertyChanged();
            }
        }
    }
}

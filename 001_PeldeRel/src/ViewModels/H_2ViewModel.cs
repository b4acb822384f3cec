/*
 * Drives the withdrawal slip entry screen, opened either for a new slip or for an existing id. The
 * parameterised constructor stores the mode, id and caller name, then runs Initialize.
 * LoadedCommand loads an existing slip, and SetCodeNamesAsync turns its supplier, staff and bank
 * ids into code and name display properties. SaveCommand validates, numbers a blank withdrawal_no
 * and posts, then replaces PaymentLumps with the server's reply; DeleteCommand confirms, deletes
 * and closes. Load, save and delete return early while IsBusy is set, and SetReturnProperty
 * publishes each outcome to the caller through PeldeRelWindow.CurrentProperties.
 */
using Livet.Commands;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.DepositAndWithdrawalEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 出金伝票入力
    /// </summary>
    public class H_2ViewModel : ViewModelBase
    {
        #region 変数
        /// <summary>自画面名</summary>
        private const string MyWindowName = "H_2";

        /// <summary>呼び出し元画面名（戻り値のキーに使う）</summary>
        private string parentWindowName;

        /// <summary>出金ID（新規はnull）</summary>
        private int? paymentLumpsId;

        /// <summary>呼び出し元へ返す値（1:登録、3:削除、9:変更なし）</summary>
        private int _returnType = 9;

        /// <summary>出金伝票</summary>
        private t_payment_lumps _paymentLumps = new t_payment_lumps();

        /// <summary>支払先コード（読み込んだidのもの）</summary>
        private string _supplierCode;

        /// <summary>支払先名（読み込んだidのもの）</summary>
        private string _supplierName;

        /// <summary>自社担当者コード（読み込んだidのもの）</summary>
        private string _staffCode;

        /// <summary>自社担当者名（読み込んだidのもの）</summary>
        private string _staffName;

        /// <summary>銀行1コード（読み込んだidのもの）</summary>
        private string _bankCode1;

        /// <summary>銀行1名称（読み込んだidのもの）</summary>
        private string _bankName1;

        /// <summary>銀行2コード（読み込んだidのもの）</summary>
        private string _bankCode2;

        /// <summary>銀行2名称（読み込んだidのもの）</summary>
        private string _bankName2;

        /// <summary>銀行3コード（読み込んだidのもの）</summary>
        private string _bankCode3;

        /// <summary>銀行3名称（読み込んだidのもの）</summary>
        private string _bankName3;

        /// <summary>
        /// Each command is created on first access of its property and reused afterwards.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _saveCommand;
        private ViewModelCommand _deleteCommand;
        private ViewModelCommand _closeCommand;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public H_2ViewModel() { }

        /// <summary>
        /// パラメータ付コンストラクタ（H, H_3_1, B から開く）
        /// </summary>
        /// <param name="paramProcessingFlag">画面処理モード（0:新規、1:変更）</param>
        /// <param name="paramId">出金ID</param>
        /// <param name="paramParentName">呼び出し元画面名</param>
        public H_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
        {
            // Captured because SaveAsync, DeleteAsync and ShowApiError continue after awaits and
            // show message boxes through this dispatcher.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            this.paymentLumpsId = paramId;
            this.parentWindowName = paramParentName;
            // Runs last because Initialize reads ProcessingFlag and paymentLumpsId.
            this.Initialize();
        }
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // A null mode skips all setup.
            if (this.ProcessingFlag == null)
            {
                return;
            }
            // Started on the thread pool and not awaited, so Initialize returns before the check
            // finishes.
            Task.Run(() => { this.AfterOpenReadOnlyCheck("保存"); });
            if (this.paymentLumpsId == null)
            {
                // A new slip starts dated today; IsChanged is then reset so that this preset alone
                // is not reported as an edit by IsEditing.
                this.PaymentLumps = new t_payment_lumps() { withdrawal_date = DateTime.Today };
                this.PaymentLumps.IsChanged = false;
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 出金伝票
        /// </summary>
        public t_payment_lumps PaymentLumps
        {
            get { return _paymentLumps; }
            set
            {
                // Reference check only: assigning the same object raises nothing, while the new
                // object from a load or save always notifies.
                if (_paymentLumps == value)
                    return;
                _paymentLumps = value;
                RaisePropertyChanged(nameof(PaymentLumps));
            }
        }

        /// <summary>
        /// 支払先コード
        /// </summary>
        public string SupplierCode
        {
            get { return _supplierCode; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged; the other
                // code and name properties behave the same.
                _supplierCode = value;
                RaisePropertyChanged(nameof(SupplierCode));
            }
        }

        /// <summary>
        /// 支払先名
        /// </summary>
        public string SupplierName
        {
            get { return _supplierName; }
            set
            {
                _supplierName = value;
                RaisePropertyChanged(nameof(SupplierName));
            }
        }

        /// <summary>
        /// 自社担当者コード
        /// </summary>
        public string StaffCode
        {
            get { return _staffCode; }
            set
            {
                _staffCode = value;
                RaisePropertyChanged(nameof(StaffCode));
            }
        }

        /// <summary>
        /// 自社担当者名
        /// </summary>
        public string StaffName
        {
            get { return _staffName; }
            set
            {
                _staffName = value;
                RaisePropertyChanged(nameof(StaffName));
            }
        }

        /// <summary>
        /// 銀行1コード
        /// </summary>
        public string BankCode1
        {
            get { return _bankCode1; }
            set
            {
                _bankCode1 = value;
                RaisePropertyChanged(nameof(BankCode1));
            }
        }

        /// <summary>
        /// 銀行1名称
        /// </summary>
        public string BankName1
        {
            get { return _bankName1; }
            set
            {
                _bankName1 = value;
                RaisePropertyChanged(nameof(BankName1));
            }
        }

        /// <summary>
        /// 銀行2コード
        /// </summary>
        public string BankCode2
        {
            get { return _bankCode2; }
            set
            {
                _bankCode2 = value;
                RaisePropertyChanged(nameof(BankCode2));
            }
        }

        /// <summary>
        /// 銀行2名称
        /// </summary>
        public string BankName2
        {
            get { return _bankName2; }
            set
            {
                _bankName2 = value;
                RaisePropertyChanged(nameof(BankName2));
            }
        }

        /// <summary>
        /// 銀行3コード
        /// </summary>
        public string BankCode3
        {
            get { return _bankCode3; }
            set
            {
                _bankCode3 = value;
                RaisePropertyChanged(nameof(BankCode3));
            }
        }

        /// <summary>
        /// 銀行3名称
        /// </summary>
        public string BankName3
        {
            get { return _bankName3; }
            set
            {
                _bankName3 = value;
                RaisePropertyChanged(nameof(BankName3));
            }
        }

        /// <summary>
        /// 出金区分の選択リスト（表示名、値）
        /// </summary>
        public List<KeyValuePair<string, int>> WithdrawalTypeList { get; } =
            WithdrawalTypeHelper.GetDisplayList().Select(x => new KeyValuePair<string, int>(EnumDisplayName.GetName(x), (int)x)).ToList();
        #endregion

        #region コマンド
        /// <summary>
        /// 画面表示時に出金伝票を読み込む
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Each run skips a new slip, which has no id to load, and any run that starts
                // while a call is in progress.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(async () =>
                {
                    if (this.paymentLumpsId == null || IsBusy)
                        return;
                    await this.SearchPaymentLumpsAsync();
                }));
            }
        }

        /// <summary>
        /// 登録
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new ViewModelCommand(async () =>
                {
                    // The operation is logged before the busy check, so a click ignored while busy
                    // is still logged.
                    AddOperationLog(MyWindowName, "Save", $"{FormTitle}登録");
                    if (IsBusy)
                        return;
                    // All validation messages are shown together in one box, and nothing is sent
                    // while any remain.
                    var errors = this.Validate();
                    if (errors.Count > 0)
                    {
                        ShowMessage.ShowMessages(errors, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    await this.SaveAsync();
                }, this.IsCanControlCheck));
            }
        }

        /// <summary>
        /// 削除（登録済みの伝票のみ）
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new ViewModelCommand(async () =>
                {
                    AddOperationLog(MyWindowName, "Delete", $"{FormTitle}削除");
                    // A slip without an id has never been saved, so there is nothing to delete and
                    // the click does nothing.
                    if (IsBusy || PaymentLumps.id == null)
                        return;
                    // Only a Yes answer goes on to delete.
                    if (ShowMessage.OpenDeleteConfirmDialg("出金伝票") == DialogResult.Yes)
                    {
                        await this.DeleteAsync();
                    }
                }, this.IsCanControlCheck));
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    // _returnType stays 9 unless a save succeeded in this window, so closing after
                    // a save reports 1 and closing without one reports 9.
                    this.SetReturnProperty(_returnType);
                    this.CloseClick();
                }));
            }
        }
        #endregion

        #region 処理
        /// <summary>
        /// 終了処理確認
        /// </summary>
        /// <returns>変更有無</returns>
        public override bool IsEditing()
        {
            // Reflects only the slip's own change flag, which the new-slip preset, load, save and
            // delete all reset to false.
            return this.PaymentLumps.IsChanged;
        }

        /// <summary>
        /// 入力チェック（出金日、支払先）
        /// </summary>
        private List<string> Validate()
        {
            var errors = new List<string>();
            // Both checks always run, so a slip that lacks both date and supplier yields two
            // messages, the date message first.
            if (PaymentLumps.withdrawal_date == null)
                errors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "出金日"));
            if (PaymentLumps.m_supplier_id == null)
                errors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "支払先"));
            return errors;
        }

        /// <summary>
        /// 出金伝票を取得して画面に設定する
        /// </summary>
        private async Task SearchPaymentLumpsAsync()
        {
            IsBusy = true;
            try
            {
                // paymentLumpsId must be non-null here; LoadedCommand calls this only after
                // checking it.
                var result = await new PaymentLumpsServices().GetPaymentLumpsByIdAsync(this.paymentLumpsId.Value);
                if (ShowApiError(result, "検索"))
                    return;
                // The loaded slip replaces the current object, and IsChanged is cleared after the
                // assignment so that loading is not counted as an edit.
                this.PaymentLumps = JsonConvert.DeserializeObject<t_payment_lumps>(result.ResponseBody);
                this.PaymentLumps.IsChanged = false;
                // Codes and names are resolved only after the slip is in place, because the
                // lookups read its ids.
                await this.SetCodeNamesAsync();
            }
            catch (Exception)
            {
                // Any exception, including one from deserialising or from the code and name
                // lookups, ends in the generic E0070 message.
                CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070));
            }
            finally
            {
                // Also runs after the early return on an API error, so IsBusy is cleared on every
                // path.
                IsBusy = false;
            }
        }

        /// <summary>
        /// 読み込んだ支払先・自社担当者・銀行1～3のidからコードと名称を設定する
        /// </summary>
        private async Task SetCodeNamesAsync()
        {
            // When an id is present but the lookup returns status 400 or above, the code and name
            // are cleared to null; when the id is null, the previous values stay.
            if (PaymentLumps.m_supplier_id != null)
            {
                var supplier = await new SupplierServices().GetSuppliersByIdAsync(PaymentLumps.m_supplier_id.Value);
                var m_supplier = supplier.StatusCode < 400 ? JsonConvert.DeserializeObject<m_suppliers>(supplier.ResponseBody) : null;
                SupplierCode = m_supplier?.supplier_cd;
                SupplierName = m_supplier?.supplier_name;
            }
            if (PaymentLumps.m_own_company_staff_id != null)
            {
                var staff = await new OwnCompanyStaffServices().GetOwnCompanyStaffsByIdAsync(PaymentLumps.m_own_company_staff_id.Value);
                var m_staff = staff.StatusCode < 400 ? JsonConvert.DeserializeObject<m_own_company_staffs>(staff.ResponseBody) : null;
                StaffCode = m_staff?.staff_cd;
                StaffName = m_staff?.staff_name;
            }
            // A null bank list is replaced by an empty one so that each lookup below yields null;
            // the list is fetched even when no bank id is set.
            var banks = await new CommonUtility().GetBankListAsync(false) ?? new List<m_banks>();
            // An id that matches no bank leaves that bank's code and name null.
            var bank1 = banks.FirstOrDefault(x => x.id == PaymentLumps.handling_bank_id1);
            var bank2 = banks.FirstOrDefault(x => x.id == PaymentLumps.handling_bank_id2);
            var bank3 = banks.FirstOrDefault(x => x.id == PaymentLumps.handling_bank_id3);
            BankCode1 = bank1?.bank_cd;
            BankName1 = bank1?.bank_branch_name;
            BankCode2 = bank2?.bank_cd;
            BankName2 = bank2?.bank_branch_name;
            BankCode3 = bank3?.bank_cd;
            BankName3 = bank3?.bank_branch_name;
        }

        /// <summary>
        /// 出金伝票を登録する（idがあれば更新）
        /// </summary>
        private async Task SaveAsync()
        {
            IsBusy = true;
            try
            {
                // 出金No.が未設定なら採番する（採番できなければ登録しない）
                if (string.IsNullOrWhiteSpace(this.PaymentLumps.withdrawal_no))
                {
                    // If the post later fails, this number stays on the slip and the next save
                    // reuses it instead of numbering again.
                    this.PaymentLumps.withdrawal_no = await new CommonUtility().GetNumberingAsync(NumberingEnum.Type.WithdrawalNo);
                    // An empty number ends the save with no message and no post.
                    if (string.IsNullOrEmpty(this.PaymentLumps.withdrawal_no))
                        return;
                }
                // The whole slip object is posted as it stands.
                var result = await new PaymentLumpsServices().PostPaymentLumpsAsync(this.PaymentLumps);
                if (ShowApiError(result, "登録"))
                    return;
                // The server's reply replaces the local slip, so fields it sets, such as a new id,
                // are taken from it.
                this.PaymentLumps = JsonConvert.DeserializeObject<t_payment_lumps>(result.ResponseBody);
                this.PaymentLumps.IsChanged = false;
                this.paymentLumpsId = this.PaymentLumps.id;
                // From here on the screen works as an existing slip in change mode, and
                // DeleteCommand's id check now passes.
                this.ProcessingFlag = 1;
                _returnType = 1;
                // Published right away, so the caller's entry already holds code 1 even if the
                // window is closed without CloseCommand.
                this.SetReturnProperty(_returnType);
                CurrentDispatcher.Invoke(() => ShowMessage.ShowInfoMessages(MessageInformation.I0001));
            }
            catch (Exception)
            {
                CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 出金伝票を削除して画面を閉じる
        /// </summary>
        private async Task DeleteAsync()
        {
            IsBusy = true;
            try
            {
                // PaymentLumps.id is non-null here because DeleteCommand returns early otherwise;
                // it is sent as a one-element list.
                var result = await new PaymentLumpsServices().DeletePaymentLumps(new List<int> { PaymentLumps.id.Value });
                if (ShowApiError(result, "削除"))
                    return;
                // Cleared so that IsEditing reports no pending edit as the window closes.
                this.PaymentLumps.IsChanged = false;
                // Code 3 is passed directly and _returnType is left unchanged; the window is then
                // closed on the UI thread after the message.
                this.SetReturnProperty(3);
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                    CloseClick();
                });
            }
            catch (Exception)
            {
                CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// APIエラー（400以上）を表示する
        /// </summary>
        /// <returns>エラーならtrue</returns>
        private bool ShowApiError(ApiResultModel result, string process)
        {
            // Status codes below 400 count as success. For example, 404 with an empty ErrorMessage
            // shows the E0033 line for the process name followed by the E0070 text, and returns
            // true so the caller stops.
            if (result.StatusCode < 400)
                return false;
            var errMsgList = new List<string>();
            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { process }));
            errMsgList.Add(string.IsNullOrEmpty(result.ErrorMessage) ? ShowMessage.GetErrorMessage(MessageError.E0070) : result.ErrorMessage);
            CurrentDispatcher.Invoke(() =>
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            });
            return true;
        }

        /// <summary>
        /// 呼び出し元へ返す値を設定（キー：呼び出し元|H_2）
        /// </summary>
        private void SetReturnProperty(int returnCode)
        {
            // A new CommonPageDataCollection replaces ReturnModel on each call, carrying the code,
            // the current mode and the slip object.
            this.ReturnModel = new CommonPageDataCollection()
            {
                ReturnCode = returnCode,
                ProcessingFlag = this.ProcessingFlag,
                DataClass = this.PaymentLumps
            };
            // The key joins the caller name and this window name, so a caller named H gives
            // "H|H_2"; a later call overwrites the earlier entry.
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + MyWindowName] = this.ReturnModel;
        }
        #endregion
    }
}

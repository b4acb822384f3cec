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
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            this.paymentLumpsId = paramId;
            this.parentWindowName = paramParentName;
            this.Initialize();
        }
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            if (this.ProcessingFlag == null)
            {
                return;
            }
            Task.Run(() => { this.AfterOpenReadOnlyCheck("保存"); });
            if (this.paymentLumpsId == null)
            {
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
                if (_paymentLumps == value)
                    return;
                _paymentLumps = value;
                RaisePropertyChanged(nameof(PaymentLumps));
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
                    AddOperationLog(MyWindowName, "Save", $"{FormTitle}登録");
                    if (IsBusy)
                        return;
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
                    if (IsBusy || PaymentLumps.id == null)
                        return;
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
            return this.PaymentLumps.IsChanged;
        }

        /// <summary>
        /// 入力チェック（出金日、支払先）
        /// </summary>
        private List<string> Validate()
        {
            var errors = new List<string>();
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
                var result = await new PaymentLumpsServices().GetPaymentLumpsByIdAsync(this.paymentLumpsId.Value);
                if (ShowApiError(result, "検索"))
                    return;
                this.PaymentLumps = JsonConvert.DeserializeObject<t_payment_lumps>(result.ResponseBody);
                this.PaymentLumps.IsChanged = false;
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
                    this.PaymentLumps.withdrawal_no = await new CommonUtility().GetNumberingAsync(NumberingEnum.Type.WithdrawalNo);
                    if (string.IsNullOrEmpty(this.PaymentLumps.withdrawal_no))
                        return;
                }
                var result = await new PaymentLumpsServices().PostPaymentLumpsAsync(this.PaymentLumps);
                if (ShowApiError(result, "登録"))
                    return;
                this.PaymentLumps = JsonConvert.DeserializeObject<t_payment_lumps>(result.ResponseBody);
                this.PaymentLumps.IsChanged = false;
                this.paymentLumpsId = this.PaymentLumps.id;
                this.ProcessingFlag = 1;
                _returnType = 1;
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
                var result = await new PaymentLumpsServices().DeletePaymentLumps(new List<int> { PaymentLumps.id.Value });
                if (ShowApiError(result, "削除"))
                    return;
                this.PaymentLumps.IsChanged = false;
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
            this.ReturnModel = new CommonPageDataCollection()
            {
                ReturnCode = returnCode,
                ProcessingFlag = this.ProcessingFlag,
                DataClass = this.PaymentLumps
            };
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + MyWindowName] = this.ReturnModel;
        }
        #endregion
    }
}

/*
 * Confirmation dialog that copies one composed mail onto a list of electric-storage records and
 * posts them. The constructor takes the mail and its targets, falling back to the mail's own
 * record when the list is null or empty. On confirmation, a pool task posts the targets one at a
 * time and stops at the first HTTP error. A continuation then shows an error message on the
 * captured dispatcher or closes the dialog with OK. IsBusy keeps the send command from starting a
 * second run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// メール送信の確認ダイアログのViewModel。
    /// 作成したメール（宛先・件名・本文）を対象の電子保存情報すべてに付けて登録し、送信済にします。
    /// </summary>
    public class Z_8ViewModel : DialogViewModelBase
    {
        #region フィールド

        /// <summary>
        /// The composed mail. Only its address, title and body fields are copied onto each target.
        /// </summary>
        private t_electric_storages _tElectricStorage = new t_electric_storages();
        private List<t_electric_storages> _tElectricStoragesList = new List<t_electric_storages>();
        private ViewModelCommand _sendCommand;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_8ViewModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">作成したメール</param>
        /// <param name="list">送信する電子保存情報</param>
        public Z_8ViewModel(t_electric_storages model, List<t_electric_storages> list)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            _tElectricStorage = model;
            // 一覧がない場合は作成したメールの電子保存情報だけを送信する
            _tElectricStoragesList = list != null && list.Count > 0 ? list : new List<t_electric_storages> { model };
            // Preset so a dialog closed without a successful send reports Close; only a full
            // success replaces it with OK.
            ReturnModel.ReturnCode = (int)ReturnType.Close;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 作成したメール
        /// </summary>
        public t_electric_storages tElectricStorage
        {
            get { return _tElectricStorage; }
        }

        /// <summary>
        /// 送信する電子保存情報
        /// </summary>
        public List<t_electric_storages> tElectricStoragesList
        {
            get { return _tElectricStoragesList; }
        }

        #endregion

        #region コマンド

        /// <summary>
        /// 送信ボタン
        /// </summary>
        public ViewModelCommand SendCommand
        {
            get
            {
                return _sendCommand ?? (_sendCommand = new ViewModelCommand(() =>
                {
                    // Logged before the busy check, so a click ignored while busy is still
                    // recorded.
                    AddOperationLog("Z_8", "Send", "メール送信");
                    if (IsBusy == false)
                        SendMail();
                }));
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// メールの宛先・件名・本文を電子保存情報に登録し、送信済にします。
        /// </summary>
        private void SendMail()
        {
            // Only an explicit No cancels the send.
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "メール", "送信" }) == System.Windows.Forms.DialogResult.No)
                return;

            IsBusy = true;
            var service = new ElectricStorageService();
            // Filled only inside the background task and read only after that task completes, so
            // two threads never touch it at once.
            var results = new List<ApiResultModel>();
            var task = Task.Run(async () =>
            {
                // Entries without a positive id are skipped. If none qualify, nothing is posted
                // and the dialog closes with OK.
                foreach (var storage in _tElectricStoragesList.Where(x => x.id > 0))
                {
                    // The mail fields and send status are set on the new object built from
                    // storage, not on storage itself. send_status is fixed at 2 for every post.
                    var model = new t_electric_storages(storage)
                    {
                        to_mail_address = _tElectricStorage.to_mail_address,
                        cc_mail_address = _tElectricStorage.cc_mail_address,
                        bcc_mail_address = _tElectricStorage.bcc_mail_address,
                        mail_title = _tElectricStorage.mail_title,
                        mail_body = _tElectricStorage.mail_body,
                        send_status = 2,
                    };
                    // Posts are awaited one after another, in list order.
                    var result = await service.PostElectricStorageAsync(model);
                    results.Add(result);
                    // 失敗した時点で送信を止める
                    if (result.StatusCode >= 400)
                        break;
                }
            });
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                // Cleared on the pool thread before any message is shown.
                IsBusy = false;
                // Because the loop breaks at the first error, the failure is always the last
                // result. Entries posted before it are not undone here.
                var failed = results.FirstOrDefault(x => x.StatusCode >= 400);
                CurrentDispatcher.Invoke(() =>
                {
                    // A thrown exception takes precedence over an error status, and only a run
                    // with neither closes the dialog with OK.
                    if (resultTask.IsFaulted)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                    }
                    else if (failed != null)
                    {
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "送信" }));
                        errMsgList.Add(string.IsNullOrEmpty(failed.ErrorMessage) ? ShowMessage.GetErrorMessage(MessageError.E0070) : failed.ErrorMessage);
                        ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    else
                    {
                        DialogClose(ReturnType.OK);
                    }
                });
            });
        }

        #endregion
    }
}

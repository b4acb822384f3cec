/*
 * Shows the detail of one payment summary: the id passed to the constructor is sent to the payment
 * summary API on a background task, and a continuation handles the outcome. Error messages are
 * marshalled to the UI thread through the captured dispatcher, while a successful response is
 * deserialized into DspList and its two child lists are sorted. IsBusy is raised before the call
 * and cleared when the continuation finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Livet.Commands;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using PeldeRel.Enums;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 支払詳細画面のビューモデルクラスです。
    /// </summary>
    public class G_6_2ViewModel : ViewModelBase
    {
        private const string myWindowName = "G_6_2";

        #region Commands
        /// <summary>
        /// Both commands are created lazily on first access to their property and then reused.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _closeCommand;

        #endregion

        #region 変数
        //支払一覧データ
        private PaymentSummariesDetails _dspList = new PaymentSummariesDetails();
        #endregion

        #region プロパティ


        /// <summary>
        /// 支払詳細DataGrid用プロパティ
        /// </summary>
        public PaymentSummariesDetails DspList
        {
            get { return _dspList; }
            set
            {
                // A reference to the same object returns early, so no change notification is
                // raised.
                if (_dspList == value)
                {
                    return;
                }
                _dspList = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// 無し
        /// </summary>
        public G_6_2ViewModel()
        {
        }

        /// <summary>
        /// idのみ
        /// </summary>
        /// <param name="paramId"></param>
        public G_6_2ViewModel(int? paramId)
        {
            // 現在のスレッドのDispatcherオブジェクトを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // 初期化
            _dspList.id = paramId;

            // The dispatcher must be captured before this call, because the continuation started
            // here uses CurrentDispatcher to show messages on the UI thread; the parameterless
            // constructor does neither.
            Initialize();
        }
        #endregion

        #region 初期化
        public override void Initialize()
        {
            SearchPaymentSummariesDetails();

        }
        #endregion

        #region コマンド

        /// <summary>
        /// Loadedイベントのコマンドを取得します。
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        var busy = IsBusy;
                    });
                return _loadedCommand;
            }
        }
        /// <summary>
        /// Closeイベントのコマンドを取得します。
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() => CloseClick());
                return _closeCommand;
            }
        }
        #endregion

        #region 支払一覧明細情報取得

        /// <summary>
        /// 支払一覧明細情報を取得します。
        /// </summary>
        private void SearchPaymentSummariesDetails()
        {
            PaymentSummaryServices services = new PaymentSummaryServices();
            // The task lambda replaces this placeholder, and the continuation reads the
            // replacement after the task has finished.
            ApiResultModel result = new ApiResultModel();

            // ビジー状態処理開始
            IsBusy = true;

            //メインタスク
            var task1 = Task.Run(async () => { result = await services.GetPaymentSummariesByIdAsync(_dspList.id); });

            //サブタスク
            Task.WhenAll(task1).ContinueWith((resultTask) =>
            {
                // ContinueWith with default options also runs after a fault or cancellation, and
                // IsCompleted is true in those cases too, so the error branch below is reachable.
                if (resultTask.IsCompleted == true)
                {
                    //途中で失敗した場合
                    if (resultTask.IsFaulted == true)
                    {
                        // A thrown exception shows only E0070; no status code is available in this
                        // case.
                        CurrentDispatcher.Invoke((Action)(() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                    }
                    //API取得エラーの場合
                    //Code500番台
                    else if (result.StatusCode >= (int)System.Net.HttpStatusCode.InternalServerError)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke((Action)(() => ShowMessage.ShowMessages(errMsgList)));
                    }
                    //API取得エラーの場合
                    //Code400番台
                    else if (result.StatusCode >= (int)System.Net.HttpStatusCode.BadRequest)
                    {
                        List<string> errMsgList = new List<string>();

                        // The status code is put into the E0033 text, for example "404"; a blank
                        // API message is replaced by E0070.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));

                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke((Action)(() => ShowMessage.ShowMessages(errMsgList)));
                    }
                    else
                    {
                        // Any code below 400, such as 200, counts as success; the assignment goes
                        // through the property setter, so bound views are notified.
                        DspList = JsonConvert.DeserializeObject<PaymentSummariesDetails>(result.ResponseBody);

                        // Payment lumps are ordered by withdrawal number and purchase headers by
                        // purchase code before display.
                        DspList.t_payment_lumps = DspList.t_payment_lumps.OrderBy(x => x.withdrawal_no).ToList();

                        DspList.t_purchase_slip_purchase_headers = DspList.t_purchase_slip_purchase_headers.OrderBy(x => x.purchase_code).ToList();
                        // _dspList already holds the object just assigned through DspList, so the
                        // last-updated user and time come from the response.
                        SetLastUpdId(_dspList.updated_user, _dspList.updated_at);

                    }

                    // ビジー状態処理終了
                    IsBusy = false;
                }

            });

        }

        #endregion

    }
}

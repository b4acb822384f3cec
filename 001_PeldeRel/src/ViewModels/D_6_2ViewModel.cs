/*
 * Loads one billing summary's details for display and reports failures in message boxes. The id
 * constructor writes the row id into _dspList, captures the current dispatcher and calls
 * Initialize, which sets IsBusy and starts the fetch. The call to BillingSummaryServices runs on a
 * background task, and a continuation handles the result. That continuation either shows an error
 * through the captured dispatcher or replaces DspList with the deserialized response. In every
 * case it then clears IsBusy. CloseCommand delegates to CloseClick.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;

using Livet.Commands;

using Newtonsoft.Json;

using Prism.Mvvm;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// D_6_2の表示用モデル
    /// </summary>
    public class D_6_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "D_6_2";

        #region field
        /// <summary>
        /// 画面表示時
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 支払明細情報
        /// </summary>
        private BillingSummariesDetails _dspList = new();
        #endregion
        #region constractor
        /// <summary>
        /// Captures no dispatcher and starts no fetch, so an instance built this way stays empty.
        /// </summary>
        public D_6_2ViewModel()
        {
        }

        /// <summary>
        /// 詳細表示画面に、支払一覧の行id渡す。
        /// </summary>
        /// <param name="paramId"></param>
        public D_6_2ViewModel(int? paramId)
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // The id must be stored before Initialize runs, because the fetch reads _dspList.id.
            // The null-forgiving operator only silences the compiler, so a null id is passed on
            // unchanged.
            _dspList.id = paramId!;

            Initialize();
        }
        #endregion
        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // ローディング開始
            IsBusy = true;

            // 表示処理
            SearchPaymentSummariesDetails();
        }
        #endregion

        /// <summary>
        /// 画面表示時
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Created on first access and cached, so every binding shares one command
                // instance.
                return _loadedCommand ??
                    (_loadedCommand = new ViewModelCommand(() =>
                    {
                        // ローディング中の場合
                        if (this.IsBusy)
                        {
                            return;
                        }
                    }));
            }
        }

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created lazily like LoadedCommand and reused on later gets.
                return _closeCommand ??
                    (_closeCommand = new ViewModelCommand(() =>
                    {
                        CloseClick();
                    }));
            }
        }

        #region 支払一覧詳細取得
        /// <summary>
        /// 支払一覧詳細取得
        /// </summary>
        private void SearchPaymentSummariesDetails()
        {
            // サービスクラスを初期化
            BillingSummaryServices client = new();
            // Initialised so the continuation always has an object to read. The task lambda
            // replaces it with the service's result.
            ApiResultModel callresult = new();

            // 取得処理の呼び出し
            var callTask = System.Threading.Tasks.Task.Run(async () =>
            {
                // 支払明細の取得
                callresult = await client.GetBillingSummariesByIdAsync(_dspList.id);
            });

            // WhenAll over this single task completes only when callTask completes, so callresult
            // is assigned first unless the call threw. An exception surfaces as IsFaulted.
            System.Threading.Tasks.Task[] addTask1 = [callTask];

            // すべてのタスクが完了したら、結果を処理
            System.Threading.Tasks.Task.WhenAll(addTask1).ContinueWith(resultTask =>
            {
                // すべてのインスタンスが完遂しているか(一つでもキャンセル、フォルトの場合はFalse)
                if (resultTask.IsCompleted)
                {
                    // 一つでも失敗しているのは？(キャンセル以外の原因で失敗しているタスクがひとつでもあるとTrueになる)
                    if (resultTask.IsFaulted)
                    {
                        // A continuation only runs after its task has finished, so the IsCompleted
                        // check passes for faulted tasks too. A thrown exception lands here and
                        // shows E0070 on the UI dispatcher.
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1));
                    }
                    // 通信エラー
                    else if (callresult.StatusCode >= 500)
                    {
                        // 500 is tested before 400, so 503 takes this server-error branch and 404
                        // falls to the next one.
                        List<string> errMsgList = [];

                        // 取得に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        // Added even when ErrorMessage is empty, next to E0033 formatted with
                        // "検索".
                        errMsgList.Add(callresult.ErrorMessage);

                        // Message boxes are shown through the dispatcher captured in the
                        // constructor, not on the continuation's thread.
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1));
                    }
                    // リクエストエラー
                    else if (callresult.StatusCode >= 400)
                    {
                        // For a 4xx response, the status code itself, such as "404", is passed as
                        // the E0033 parameter.
                        List<string> errMsgList = [];
                        // 取得に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, callresult.StatusCode.ToString()));

                        // エラーメッセージが存在する場合
                        if (!string.IsNullOrEmpty(callresult.ErrorMessage))
                        {
                            errMsgList.Add(callresult.ErrorMessage);
                        }
                        else
                        {
                            // Falls back to the generic E0070 text so the dialog always has a
                            // second line.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1));
                    }
                    else
                    {
                        // 明細リスト(JSON)取得
                        DspList = JsonConvert.DeserializeObject<BillingSummariesDetails>(callresult.ResponseBody)!;

                        // 取引先コード、取引先名の設定
                        DspList.supplier_cd = DspList.supplier_cd;
                        DspList.supplier_name = DspList.supplier_name;
                        // 入金コード順に並べ替え
                        DspList.t_deposits = DspList.t_deposits.OrderBy<t_deposits, string>(x => x.deposit_code).ToList();
                        // PJコード順に並べ替え
                        DspList.t_project_slip_invoice_headers = DspList.t_project_slip_invoice_headers.OrderBy<t_project_slip_invoice_headers, string>(x => x.project_code).ToList();

                        // The DspList setter has already replaced _dspList with the deserialized
                        // object, so the updater and timestamp come from the fetched data.
                        SetLastUpdId(_dspList.updated_user, _dspList.updated_at);
                    }
                }

                // ローディング終了
                IsBusy = false;
            });
        }
        #endregion

        #region 表示用詳細リスト
        /// <summary>
        /// 表示用詳細リスト
        /// </summary>
        public BillingSummariesDetails DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                // Compares references only. Assigning the same instance raises no notification,
                // while a freshly deserialized object always does.
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged(nameof(DspList));
                }
            }
        }
        #endregion

    }
}

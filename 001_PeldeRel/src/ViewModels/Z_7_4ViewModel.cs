/*
 * Drives a dialog that lists the slip templates for the slip type in Condition, and lets the user
 * either delete one or pick one to return to the caller. Construction with a condition captures
 * the UI dispatcher and calls Initialize, which starts SearchList. Delete runs RegistDeleteRow and
 * then reloads the list with SearchList(1). Commit runs SearchDetailList, which fetches the chosen
 * template and closes the dialog with it in ReturnModel.DataClass. Each service call runs in a
 * Task whose ContinueWith sorts the outcome into fault, status 500 and above, 400 and above, or
 * success, and every message box shown from a continuation is marshalled through
 * CurrentDispatcher. IsBusy is raised inside each task and lowered at the end of its continuation,
 * and both commands do nothing further while it is set.
 */
using System;
using System.Collections.Generic;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.EventListeners;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Service;
using PeldeRel.Enums;
using PeldeRel.Views;
using PeldeRel.Infrastructures;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using Newtonsoft.Json.Serialization;
using System.Windows.Documents;
using System.Net.Http;
using System.Net;
using System.Reflection;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using Infragistics.Windows.Resizing;

namespace PeldeRel.ViewModels
{
	/// <summary>
	/// テンプレート登録／更新画面
	/// </summary>
	public class Z_7_4ViewModel : DialogViewModelBase
    {
        #region コマンド
        /// <summary>
        /// Created on the first read of DeleteCommand and reused on every later read; it runs
        /// DeleteExecute.
        /// </summary>
        private ViewModelCommand _deleteCommand;
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new ViewModelCommand(DeleteExecute);
                return _deleteCommand;
            }
        }

        /// <summary>
        /// 決定コマンド
        /// </summary>
        private ViewModelCommand _commitCommand;
        public ViewModelCommand CommitCommand
        {
            get
            {
                if (_commitCommand == null)
                    _commitCommand = new ViewModelCommand(CommitExecute);
                return _commitCommand;
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Search condition supplied by the caller. SearchList, SearchDetailList and
        /// RegistDeleteRow all read its SlipType, and the constructor replaces a null argument with
        /// an empty instance.
        /// </summary>
        private SlipDetailForCondition _condition = new SlipDetailForCondition();
        public SlipDetailForCondition Condition
        {
            get { return _condition; }
            set
            {
                if (_condition == value)
                    return;
                _condition = value;
                RaisePropertyChanged("Condition");
            }
        }

        /// <summary>
        /// Private alias that reads and writes the base ReturnModel; the code below writes
        /// ReturnModel directly.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }

        /// <summary>
        /// SearchList replaces this list wholesale on each load. The setter notifies only when a
        /// different instance is assigned, so re-assigning the same list would not refresh the
        /// view.
        /// </summary>
        private List<SlipTemplateHeadersModel> _templateList = new List<SlipTemplateHeadersModel>();
        public List<SlipTemplateHeadersModel> TemplateList
        {
            get { return _templateList; }
            set
            {
                if (_templateList == value)
                    return;
                _templateList = value;
                RaisePropertyChanged("TemplateList");
            }
        }

        /// <summary>
        /// 選択行情報
        /// </summary>
        private SlipTemplateHeadersModel _selectedTemplate = new SlipTemplateHeadersModel();
        public SlipTemplateHeadersModel SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                if (_selectedTemplate == value)
                    return;
                _selectedTemplate = value;
                // Marking the new selection as checked is what lets DeleteExecute accept it; the
                // previous selection's IsChecked is left unchanged. A null selection is stored as
                // it is and fails both the delete check and the commit check.
                if(_selectedTemplate != null)
                    _selectedTemplate.IsChecked = true;
                RaisePropertyChanged("SelectedTemplate");
            }
        }

		#endregion

		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Z_7_4ViewModel()
        {
        }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="in_condition">参照画面の選択中行の情報</param>
		public Z_7_4ViewModel(SlipDetailForCondition in_condition)
        {
            // Captures the dispatcher of the constructing thread, which the continuations use to
            // show message boxes, so those boxes reach the UI only if this constructor runs on the
            // UI thread. The parameterless constructor sets neither this nor Condition and starts
            // no search.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Condition = in_condition ?? new SlipDetailForCondition();

            // Starts the first load at once; the call returns before the list arrives.
            Initialize();
        }
		#endregion

		/// <summary>
		/// 画面(初回or更新)表示時の初期化処理
		/// </summary>
		public override void Initialize()
        {
            // Uses the default flg of 0, so an empty result on first display shows the no-data
            // message.
            SearchList();

        }

        /// <summary>
        /// 削除行作成処理呼出
        /// </summary>
        private void DeleteExecute()
        {
            // The operation is logged before the busy check, so clicks that are ignored while a
            // request runs are still logged.
            AddOperationLog("Z_7_4", "Delete", FormTitle + "削除");
            // While a request is running nothing more happens. The check below rejects a null
            // selection and any model whose IsChecked is false.
            if (!IsBusy)
            {
                //削除チェック確認
                if (_selectedTemplate == null || _selectedTemplate.IsChecked == false)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除行" });
                    return;
                }
                // 確定ダイアログを表示し、処理を継続するか判定
                if (ShowMessage.OpenDeleteConfirmDialg("データ") == DialogResult.No)
                    return;

				// Returns at once; the deletion, its messages and the reload all happen in
				// RegistDeleteRow's task continuation.
				RegistDeleteRow();
            }
        }

        /// <summary>
        /// 一覧情報検索（選択した伝票区分の一覧取得）
        /// </summary>
        private void SearchList(int flg = 0)
        {
            #region 実装
            // サービスを呼び出して取得
            var service = new SlipTemplateServices();
            // result is filled inside the task and read by the continuation after the task ends.
            // If the call throws, it stays this empty instance and the IsFaulted branch handles
            // the outcome.
            var result = new ApiResultModel();
            // Holds the response of the second fetch, made when the user agrees to load past the
            // limit.
            var resultRetry = new ApiResultModel();

            // IsBusy is set on the worker thread, not before Task.Run returns.
            Task.Run(async () =>
            {
                IsBusy = true;
                result = await service.GetTemplateListAsync(Condition.SlipType);
            }).ContinueWith(resultTask =>
            {

                // A default ContinueWith runs only once the task has finished in any state, so
                // IsCompleted is always true here. An exception thrown by the call shows up as
                // IsFaulted rather than propagating.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // エラーの場合
                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " テンプレート検索処理失敗");
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        // サーバエラー

                        var errMsgList = new List<string>();
                        // Statuses of 500 and above, for example 503, land here because this test
                        // comes before the 400 test that would also match them. The server's
                        // ErrorMessage is appended even when it is empty.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            // Invoke is synchronous, so IsBusy is lowered only after ShowMessages
                            // has returned.
                            ShowMessage.ShowMessages(errMsgList);
                        }));
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        // クライアントエラー
                        var errMsgList = new List<string>();
                        // Statuses from 400 to 499, such as 404, come here. When the response
                        // carries no message, the E0070 text takes its place, so the list always
                        // holds two entries.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        }));
                    }
                    else if (!"[]".Equals(result.ResponseBody))
                    {
                        // Any body below status 400 other than the exact string "[]" counts as
                        // data, so whitespace or a differently formatted empty array goes on to
                        // deserialization. When TotalCount exceeds the configured limit, for
                        // example 1200 against 1000, the user is asked whether to load everything.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // ret is written on the UI thread and read here. Invoke is
                            // synchronous, so the answer is in place before the check below.
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(new System.Action(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                            }));
                            if (ret == DialogResult.No)
                            {
                                // 「いいえ」の場合は、上限件数まで返却
                                TemplateList = JsonConvert.DeserializeObject<List<SlipTemplateHeadersModel>>(result.ResponseBody);
                                // On No, the list comes from the first response and Totalw is set
                                // to the limit rather than the server's TotalCount.
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // 「はい」の場合は、全件返却
                                Task.Run(async () =>
                                {
                                    // On Yes, the same slip type is fetched again with an extra
                                    // argument of 0. The outer continuation then stops at the
                                    // return below without touching the list.
                                    IsBusy = true;
                                    // The first continuation ends without clearing IsBusy while
                                    // this retry is still running; the retry clears it when done.
                                    resultRetry = await service.GetTemplateListAsync(Condition.SlipType, 0);
                                }).ContinueWith(resultTask2 =>
                                {

                                    // As above, IsCompleted always holds. The retry answers any
                                    // status of 400 or more, server errors included, with the
                                    // single E0070 message and logs nothing.
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            // エラーの場合
                                            CurrentDispatcher.Invoke(new System.Action(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            }));
                                        }
                                        else if (resultRetry.StatusCode >= (int)HttpStatusCode.BadRequest)
                                        {
                                            // クライアントエラー
                                            CurrentDispatcher.Invoke(new System.Action(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            }));
                                        }
                                        else
                                        {
                                            // On success the list is replaced, and Totalw takes
                                            // the retry's own TotalCount.
                                            TemplateList = JsonConvert.DeserializeObject<List<SlipTemplateHeadersModel>>(resultRetry.ResponseBody);
                                            Totalw = resultRetry.TotalCount;
                                        }
                                        // On the retry path, this is the only place IsBusy is
                                        // lowered.
                                        IsBusy = false;
                                    }
                                });
                                return;
                            }
                        }
                        else
                        {
                            // Within the limit, the response is used as it is and Totalw follows
                            // the server's TotalCount.
                            TemplateList = JsonConvert.DeserializeObject<List<SlipTemplateHeadersModel>>(result.ResponseBody);
                            Totalw = result.TotalCount;
                        }
                    }
                    else
                    {
                        // 検索結果が無い場合はその旨返却する。
                        TemplateList = new List<SlipTemplateHeadersModel>();
                        // An empty result clears both the list and the count. flg 0 (first load)
                        // reports no data, while flg 1 from the post-delete reload stays silent,
                        // so deleting the last template shows only the completion message.
                        Totalw = 0;
                        if (flg == 0)
                        {
                            CurrentDispatcher.Invoke(new System.Action(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0008);
                            }));
                        }
                    }
                }
                // Reached on every path but the retry, including errors, so the dialog is never left busy.
                IsBusy = false;
            });
            #endregion
        }

        /// <summary>
        /// 決定時の一覧情報検索（選択した伝票の明細取得）
        /// </summary>
        private void SearchDetailList()
        {
            #region 実装
            // サービスを呼び出して取得
            var service = new SlipTemplateServices();
            // Same capture pattern as SearchList: filled in the task, read in the continuation.
            var result = new ApiResultModel();

            Task.Run(async () =>
            {
                IsBusy = true;
                // Fetches by the id of the selection that CommitExecute has already checked for
                // null and for id 0.
                result = await service.GetTemplateByIdAsync(Condition.SlipType, _selectedTemplate.id);
            }).ContinueWith(resultTask =>
            {

                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // エラーの場合
                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " テンプレート検索処理失敗");
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        // サーバエラー

                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        }));
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        // クライアントエラー
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        }));
                    }
                    else
                    {
                        // On success, a "[]" body yields an empty template model instead of being
                        // deserialized, so the caller still receives a non-null DataClass.
                        if (!"[]".Equals(result.ResponseBody))
                        {
                            // Written to the field rather than the SelectedTemplate property, so
                            // no change notification is raised and IsChecked is not set on the
                            // fetched model.
                            _selectedTemplate = JsonConvert.DeserializeObject<SlipTemplateHeadersModel>(result.ResponseBody);
                        }
                        else
                        {
                            _selectedTemplate = new SlipTemplateHeadersModel();
                        }
                        // Setting the return value and closing both run on the UI thread, with
                        // DataClass assigned before the dialog closes with Commit.
                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            // 返却項目
                            ReturnModel.DataClass = _selectedTemplate;

                            DialogClose(SystemSettingEnum.ReturnType.Commit);
                        }));
                    }
                }
                // Reached on every completed path, including after the dialog has been closed on
                // success.
                IsBusy = false;
            });
            #endregion
        }

        /// <summary>
        /// 削除処理を行い、その結果を返却する
        /// </summary>
        private void RegistDeleteRow()
		{
			#region 実装
			// サービスを呼び出して削除処理を行う
			var service = new SlipTemplateServices();
			// Same capture pattern as SearchList.
			var result = new ApiResultModel();
            
            Task.Run(async () =>
            {
                IsBusy = true;
                // Deletes the template with the selected id within Condition.SlipType.
                result = await service.DeleteTemplateAsync( Condition.SlipType, _selectedTemplate.id);
            }).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // エラーの場合
                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                        // Failures and error statuses leave the list untouched; only a successful
                        // delete reloads it.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " テンプレート削除処理失敗");
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        // サーバエラー
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        }));
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        // クライアントエラー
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

                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        }));
                    }
                    else
                    {
                        // After the completion message, SearchList(1) starts a fresh load from the
                        // UI thread. The flag of 1 suppresses the no-data message if the list is
                        // now empty.
                        CurrentDispatcher.Invoke(new System.Action(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0015, new string[] { "削除処理" });
                            // 再取得
                            SearchList(1);
                        }));
                    }
                }
                IsBusy = false;
            });
            #endregion
        }

        /// <summary>
        /// ダイアログのクローズ
        /// </summary>
        public override void DialogClose(SystemSettingEnum.ReturnType param = SystemSettingEnum.ReturnType.Close)
        {
            // 何もせず呼び出し元へ戻す
            base.DialogClose(param);
        }

        /// <summary>
        /// 決定処理呼出
        /// </summary>
        private void CommitExecute()
        {
            // Logged before the busy check, as in DeleteExecute.
            AddOperationLog("Z_7_4", "Exec", FormTitle + "決定");
            if (IsBusy)
                return;

            //選択行の確認
            if (_selectedTemplate == null || _selectedTemplate.id == 0)
            {
                // A null selection or an id of 0 counts as nothing chosen; unlike delete,
                // IsChecked is not consulted.
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "対象" });
                return;
            }

            // The dialog closes later, in SearchDetailList's continuation, not here.
            SearchDetailList();
		}
	}
}

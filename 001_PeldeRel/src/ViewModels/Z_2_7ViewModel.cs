/*
 * Drives a dialog that lists aggregate category names for one name type and hands the row the user
 * picks back to the caller. The constructor disables OK, takes the passed condition or an empty
 * one, builds the title from the login user's system settings by reflection, and starts the search
 * at once. The search calls the API on a pool thread and handles the reply in a continuation,
 * which marshals its message boxes to the captured dispatcher and fills DspList and Total through
 * SetDspList. When the reported count exceeds the search limit, the user either keeps the rows
 * received or triggers a second call whose reply replaces them. DialogClose checks the selection
 * before storing it in ReturnModel.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 名称検索（集計区分関連）
    /// ViewModel
    /// </summary>
    public class Z_2_7ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// 検索条件
        /// </summary>
        private m_category_names _condition = null;

        /// <summary>
        /// 画面タイトル（定義）
        /// </summary>
        private string _formTitle = null;

        /// <summary>
        /// 取得リスト
        /// </summary>
        private List<m_category_names> _dspList = new List<m_category_names>();

        /// <summary>
        /// 選択データ
        /// </summary>
        private m_category_names _selectedData = new m_category_names();

        /// <summary>
        /// OKボタン活性フラグ
        /// </summary>
        private bool _isEnabled_Commit = true;

        #region プロパティ

        /// <summary>
        /// 取得リスト
        /// </summary>
        public List<m_category_names> DspList
        {
            get { return this._dspList; }
            set
            {
                // Compared by reference, so SetDspList assigns a new list each time to make the
                // grid refresh; reassigning the same instance would raise nothing.
                if (this._dspList == value)
                    return;
                this._dspList = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 選択データ用プロパティ
        /// </summary>
        public m_category_names SelectedData
        {
            get { return this._selectedData; }
            set
            {
                if (this._selectedData == value)
                    return;
                this._selectedData = value;
                // Reads the new value back through the getter. A non-null row is flagged and
                // enables OK; null leaves IsEnabled_Commit unchanged, and DialogClose then rejects
                // the empty selection.
                if (SelectedData != null)
                {
                    SelectedData.IsChecked = true;
                    IsEnabled_Commit = true;
                }
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        public m_category_names Condition
        {
            get { return this._condition; }
            set
            {
                if (this._condition == value)
                    return;
                this._condition = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// OK活性フラグ
        /// </summary>
        public bool IsEnabled_Commit
        {
            get { return this._isEnabled_Commit; }
            set
            {
                if (this._isEnabled_Commit == value)
                    return;
                this._isEnabled_Commit = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 画面タイトル※XAMLからバインドする用
        /// </summary>
        public string FormTitle
        {
            get { return this._formTitle; }
            set
            {
                if (this._formTitle == value)
                    return;
                this._formTitle = value;
                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_2_7ViewModel()
        {

        }

        /// <summary>
        /// コンストラクタ（データ連携有り）
        /// </summary>
        /// <param name="in_condition"></param>
        public Z_2_7ViewModel(m_category_names in_condition)
        {
            //UI制御用Dispatcherを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            //画面初期化処理
            Initialize();

            //検索条件判定
            if (in_condition == null)
                this._condition = new m_category_names();
            else
                this._condition = in_condition;

            //名称種類に応じて検索画面タイトルを取得
            GetFormTitle();

            // Runs last because it reads _condition.name_type; when no condition was passed, the
            // API receives whatever name_type a new instance holds.
            SearchCategoryNames();
        }
        #endregion

        /// <summary>
        /// 画面初期化処理
        /// </summary>
        public override void Initialize()
        {
            // OKボタン活性フラグをFalse
            IsEnabled_Commit = false;

            // OK stays disabled until a row is selected; the search continuation also disables it
            // each time a reply arrives.
            base.Initialize();
        }

        #region メソッド

        /// <summary>
        /// 名称種類に応じて検索画面タイトルを取得
        /// </summary>
        private void GetFormTitle()
        {
            // Cleared first so an unsupported name type, a missing LoginInfo entry or a null login
            // record leaves the title null.
            _formTitle = null;

            if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
            {
                m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                if (loginInfo != null)
                {
                    var kbn = _condition.name_type;
                    // Types up to 4 map to the slip header names, e.g. name_type 3 reads
                    // slip_header_aggregate_name3 and the title is that value followed by 検索.
                    if (kbn <= 4)
                    {
                        // ?. guards each step of the lookup, so a missing setting, property or
                        // value leaves only the suffix. A name_type of 0 or below also asks for a
                        // property name that does not exist.
                        _formTitle = loginInfo.m_system_setting?.GetType().GetProperty("slip_header_aggregate_name" + kbn)?.GetValue(loginInfo.m_system_setting)?.ToString() + "検索";
                    }
                    else if (kbn <= 6)
                    {
                        // Types 5 and 6 are shifted to product names 1 and 2, e.g. name_type 6
                        // becomes kbn 2 and reads product_aggregate_name2; anything above 6
                        // matches neither branch.
                        kbn -= 4;
                        _formTitle = loginInfo.m_system_setting?.GetType().GetProperty("product_aggregate_name" + kbn)?.GetValue(loginInfo.m_system_setting)?.ToString() + "検索";
                    }
                    this.RaisePropertyChanged(nameof(_formTitle));
                }
            }
        }

        /// <summary>
        /// 集計区分名称情報の検索
        /// </summary>
        private void SearchCategoryNames()
        {
            // 検索条件判定
            if (!isValidityControl()) return;

            var services = new CategoryNamesServices();
            // Both results are locals captured by the lambdas: the pool task writes result and the
            // continuation reads it only after that task has ended; resultRetry plays the same
            // role for the reload.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();

            // Set before the task starts; the continuation clears it at its end, or the reload
            // continuation does when a reload is chosen.
            IsBusy = true;

            // タスク開始
            var task1 = Task.Run(async () =>
            {
                result = await services.GetCategoryNamesAllAsync(_condition.name_type);
            });

            // 全てのタスク完了
            Task.WhenAll(task1).ContinueWith((resultTask) =>
            {
                // OKボタン非活性
                IsEnabled_Commit = false;

                // A continuation runs only after its antecedent has ended, and IsCompleted is true
                // for faulted and canceled tasks too, so this branch is entered each time the
                // continuation runs.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // The continuation runs off the UI thread, so message boxes go through the
                        // dispatcher captured in the constructor; Invoke waits until the box is
                        // closed.
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 集計区分名称マスタ検索処理失敗");
                    }
                    else
                    {
                        // Tested before the 400 check, since a 5xx code would also pass that one.
                        // The server's message is added as is, even when empty.
                        if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }
                        else if (result.StatusCode >= 400)
                        {
                            // For 4xx replies a missing server message is replaced by the E0070
                            // text, e.g. a 404 with no message shows the E0033 text followed by
                            // the E0070 text.
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }
                        else if (!"[]".Equals(result.ResponseBody))
                        {
                            // 取得件数判定（上限件数超え確認）
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                // 上限件数超えの場合、続行処理を確認する
                                DialogResult ret = DialogResult.None;
                                // Invoke blocks this thread until the question is answered, so ret
                                // holds the user's choice when tested below.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                                });
                                // Declining keeps the rows already received and shows the limit as
                                // Total, overriding the server count SetDspList wrote; e.g. with a
                                // limit of 1000 and TotalCount 1500, Total reads 1000.
                                if (ret == DialogResult.No)
                                {
                                    // 上限件数分のリストを設定
                                    SetDspList(result);

                                    // 取得件数をToatlに表示
                                    Total = CommonUtility.GetSearchCountLimit().ToString();
                                }
                                else
                                {
                                    // タスク開始
                                    var task2 = Task.Run(async () =>
                                    {
                                        //REST API を利用してDB の検索を再開
                                        IsBusy = true;
                                        // Repeats the same query with an extra argument 0; its
                                        // reply replaces both the list and Total.
                                        resultRetry = await services.GetCategoryNamesAllAsync(_condition.name_type, 0);
                                    });

                                    // 全てのタスク完了
                                    Task.WhenAll(task2).ContinueWith((resultTask2) =>
                                    {
                                        if (resultTask2.IsCompleted)
                                        {
                                            // Any failure of the reload, thrown or with a status
                                            // of 400 or more, shows only E0070 and leaves DspList
                                            // as it was before this search, since the first reply
                                            // was never applied on this path.
                                            if (resultTask2.IsFaulted)
                                            {
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                });
                                            }
                                            else
                                             if (resultRetry.StatusCode >= 400)
                                            {
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                });
                                            }
                                            else
                                            {
                                                // Total now follows the reload's TotalCount.
                                                SetDspList(resultRetry);
                                            }
                                            IsBusy = false;
                                        }
                                    });
                                    // Ends the first continuation without setting a list from
                                    // result, so nothing new is shown until the reload
                                    // continuation runs.
                                    return;

                                }
                            }
                            else
                            {
                                // 検索データリストを設定
                                SetDspList(result);
                            }
                        }
                        else
                        {
                            // リストを設定
                            SetDspList(result);

                            // 該当データなし
                            if (result.TotalCount == 0)
                            {
                                // Reached with a "[]" body and a status below 400; the no-data
                                // message appears only when the server count is also 0.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                                });
                            }
                        }

                    }
                    // Skipped on the reload path, where the retry clears busy itself once
                    // task2 ends.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 検索データリストを設定
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // 取得レコードなしの場合
            if ("[]".Equals(result.ResponseBody))
            {
                // An empty JSON array gives a new empty list instead of being deserialized.
                DspList = new List<m_category_names>();
                Total = result.TotalCount.ToString();
                return;
            }

            DspList = JsonConvert.DeserializeObject<List<m_category_names>>(result.ResponseBody);
            // Total is the server's TotalCount, not the list length, so it can differ from
            // DspList.Count.
            Total = result.TotalCount.ToString();
        }

        /// <summary>
        /// Close発火
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            // OK押下時
            if (param == SystemSettingEnum.ReturnType.OK)
            {
                // 項目チェック
                if (SelectedData == null || Total == "0")
                {
                    // Returning early keeps the dialog open. Total is the string form of a count,
                    // so "0" means the last search reported no rows.
                    ShowMessage.ShowErrorMessages(MessageError.E0008, new string[] { "対象" });
                    return;
                }

                // SelectedData starts as a new empty instance rather than null, so OK pressed
                // before any row is chosen lands here unless Total is "0".
                if (!SelectedData.id.HasValue)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }

                // Only a selection that passed both checks reaches the caller through ReturnModel.
                ReturnModel.DataClass = SelectedData;
            }

            // Cancel and other return types close without any check.
            base.DialogClose(param);
        }

        #endregion
    }
}

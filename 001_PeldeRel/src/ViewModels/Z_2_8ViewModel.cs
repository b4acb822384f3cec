/*
 * Runs a dialog that searches system-related names for one name type and returns the selected row
 * to its caller. The constructor disables OK, adopts the passed condition or a new empty one,
 * builds the title from a fixed prefix and the enum display name of name_type, then searches at
 * once. The API call runs on a pool thread; its continuation sorts the reply by status code, shows
 * messages through the dispatcher captured at construction, and fills DspList and Total via
 * SetDspList. Over the search limit, the user may keep the received rows or request a reload whose
 * reply replaces them. DialogClose validates the selection before storing it in ReturnModel.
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
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 名称検索（システム関連）
    /// ViewModel
    /// </summary>
    public class Z_2_8ViewModel : DialogViewModelBase
    {
        // 検索条件
        private m_system_names _condition = null;

        /// <summary>
        /// 画面タイトル（定義）
        /// </summary>
        private string _formTitle = null;
        /// <summary>
        /// Prefix placed before the enum display name to form the title.
        /// </summary>
        private const string cformTitle = "システム関連";

        /// <summary>
        /// 取得リスト
        /// </summary>
        private List<m_system_names> _dspList = new List<m_system_names>();

        /// <summary>
        /// 選択データ
        /// </summary>
        private m_system_names _selectedData = new m_system_names();

        /// <summary>
        /// OKボタン活性フラグ
        /// </summary>
        private bool _isEnabled_Commit = true;

        #region プロパティ

        public List<m_system_names> DspList
        {
            get { return this._dspList; }
            set
            {
                // Reference equality: a freshly created or deserialized list differs from the
                // current one, so each SetDspList call notifies the view.
                if (this._dspList == value)
                    return;
                this._dspList = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 選択データ用プロパティ
        /// </summary>
        public m_system_names SelectedData
        {
            get { return this._selectedData; }
            set
            {
                if (this._selectedData == value)
                    return;
                this._selectedData = value;
                // The getter already returns the new value here; picking a row checks it and
                // enables OK, while clearing to null leaves OK as it was.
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
        public m_system_names Condition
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
        public Z_2_8ViewModel()
        {

        }

        /// <summary>
        /// コンストラクタ（データ連携有り）
        /// </summary>
        /// <param name="in_condition"></param>
        public Z_2_8ViewModel(m_system_names in_condition)
        {
            //UI制御用Dispatcherを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            //画面初期化処理
            Initialize();

            //検索条件判定
            if (in_condition == null)
                this._condition = new m_system_names();
            else
                this._condition = in_condition;

            //名称種類に応じて検索画面タイトルを取得
            GetFormTitle();

            // Called after _condition is set, since both GetFormTitle and the search read its
            // name_type; the dialog therefore opens busy.
            SearchSystemNames();
        }
        #endregion

        /// <summary>
        /// 画面初期化処理
        /// </summary>
        public override void Initialize()
        {
            // OKボタン活性フラグをFalse
            IsEnabled_Commit = false;

            // OK starts disabled; selecting a row in SelectedData enables it.
            base.Initialize();
        }

        #region メソッド

        /// <summary>
        /// 名称種類に応じて検索画面タイトルを取得
        /// </summary>
        private void GetFormTitle()
        {
            _formTitle = null;

            var eEnum = new Enums.EnumDisplayNameConverter(typeof(Enums.NameKbnEnum.SystemRelated));
            // Enum.Parse accepts a numeric string, so name_type 2 yields the SystemRelated value 2
            // even if no member is named for it; text that is neither a number nor a member name
            // throws and aborts the constructor before the search.
            var kbn = (Enums.NameKbnEnum.SystemRelated)Enum.Parse(typeof(Enums.NameKbnEnum.SystemRelated), Convert.ToString(Condition.name_type));
            // The title is the prefix, the member's display name and 検索 in that order; the field
            // is written directly, so no change notification is raised here.
            _formTitle = cformTitle + eEnum.ConvertToString(kbn) + "検索";
        }

        /// <summary>
        /// システム関連名称情報の検索
        /// </summary>
        private void SearchSystemNames()
        {
            // 検索条件判定
            if (!isValidityControl()) return;

            var services = new SystemNamesServices();
            // result and resultRetry are captured by the lambdas; each continuation reads its
            // result only after the writing task has finished.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();

            // Cleared at the end of the continuation, or by the reload continuation when a reload
            // is chosen.
            IsBusy = true;

            // タスク開始
            var task1 = Task.Run(async () =>
            {
                result = await services.GetSystemNamesAllAsync(_condition.name_type);
            });

            // 全てのタスク完了
            Task.WhenAll(task1).ContinueWith((resultTask) =>
            {
                // OKボタン非活性
                IsEnabled_Commit = false;

                // True whenever the continuation runs, because faulted and canceled tasks also
                // count as completed; the fault test follows.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // Exceptions from the API call end here; the box is shown on the UI thread
                        // and the failure is then logged.
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " システム関連名称マスタ検索処理失敗");
                    }
                    else
                    {
                        // 5xx is checked first, as it would also satisfy the 400 test below; the
                        // server message is appended even when empty.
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
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            // Falls back to the generic E0070 text when a 4xx reply carries no
                            // message.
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
                                // Invoke is synchronous, so ret is assigned before the answer is
                                // compared.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                                });
                                // No keeps the current rows and shows the limit instead of the
                                // server count; e.g. TotalCount 2500 with a limit of 2000 displays
                                // 2000.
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
                                        // Repeats the query with an extra argument 0; busy is set
                                        // again because the user chose to continue loading.
                                        resultRetry = await services.GetSystemNamesAllAsync(_condition.name_type, 0);
                                    });

                                    // 全てのタスク完了
                                    Task.WhenAll(task2).ContinueWith((resultTask2) =>
                                    {
                                        if (resultTask2.IsCompleted)
                                        {
                                            // Either a thrown exception or a status of 400 and
                                            // above gives just E0070 and leaves DspList as it
                                            // stood before this search, since the first reply was
                                            // never applied on this path.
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
                                            // The reload continuation clears busy itself, because
                                            // the outer IsBusy = false below is skipped once the
                                            // reload has been started.
                                            IsBusy = false;
                                        }
                                    });
                                    // Leaves before the outer busy reset and without applying the
                                    // first reply.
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
                                // Reached with a "[]" body and a status under 400; E0008 shows
                                // only when the server also reports zero rows.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                                });
                            }
                        }
                    }

                    // Skipped on the reload path, where the retry clears the busy flag itself
                    // once task2 finishes.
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
                // An empty array skips deserialization and yields a new empty list; Total still
                // takes the server count.
                DspList = new List<m_system_names>();
                Total = result.TotalCount.ToString();
                return;
            }

            // Rows are parsed from the raw JSON body; Total is the server's count, which can
            // differ from the number of rows parsed.
            DspList = JsonConvert.DeserializeObject<List<m_system_names>>(result.ResponseBody);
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
                    // A missing selection or a last search reporting zero rows keeps the dialog
                    // open with E0008.
                    ShowMessage.ShowErrorMessages(MessageError.E0008, new string[] { "対象" });
                    return;
                }

                // Because SelectedData begins as an empty instance, not null, OK pressed before
                // any choice is caught here rather than above when rows exist.
                if (!SelectedData.id.HasValue)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }

                ReturnModel.DataClass = SelectedData;
            }

            // Non-OK results close without any check.
            base.DialogClose(param);
        }

        #endregion
    }
}

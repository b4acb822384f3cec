/*
 * Drives a headline-name search dialog: on construction it fetches records for the condition's
 * name_type from HeadLineNamesServices on a background task, shows them through DspList and Total,
 * and hands the picked record back through ReturnModel when closed with OK. The task writes its
 * answer into a captured ApiResultModel that a ContinueWith continuation reads to choose among
 * failure, server error, client error, over-limit and normal paths. Message boxes are marshalled
 * to the Dispatcher captured in the constructor, while list and flag updates happen on the
 * continuation's thread. IsBusy is set when a search starts and cleared by the continuation that
 * finishes it, and selecting a row enables the commit button.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class Z_2_13ViewModel : DialogViewModelBase
    {
        #region フィールド
        /// <summary>
        /// 見出名称リスト
        /// </summary>
        private List<m_headline_names> _dspList = new List<m_headline_names>();

        /// <summary>
        /// 選択された見出名称
        /// </summary>
        private m_headline_names _selectedData = new m_headline_names();

        /// <summary>
        /// 確定ボタンの使用可否
        /// </summary>
        private bool _isEnabled_Commit = true;

        /// <summary>
        /// 検索条件
        /// </summary>
        private m_headline_names _condition;

        /// <summary>
        /// 画面タイトル
        /// </summary>
        private string _formTitle;

        /// <summary>
        /// 画面タイトル(見出名称検索)
        /// </summary>
        private const string cformTitle = "見出名称マスタ";
        #endregion

        #region コンストラクター
        /// <summary>
        /// コンストラクター
        /// </summary>
        public Z_2_13ViewModel()
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="in_condition">検索条件</param>
        public Z_2_13ViewModel(m_headline_names in_condition)
        {
            // Captured first because every message box raised from the search continuations is
            // invoked on this dispatcher, and the search starts before the constructor returns.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
            // A null condition becomes an empty one so SearchHeadlineNames can read name_type
            // without a null check; this has to happen before the search below.
            _condition = in_condition ?? new m_headline_names();
            //画面タイトル取得
            GetFormTitle();
            //見出名称リスト表示
            SearchHeadlineNames();
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        public override void Initialize()
        {
            //確定は無効
            IsEnabled_Commit = false;
            // The commit flag is cleared before the base initialization runs; only SelectedData's
            // setter turns it back on.
            base.Initialize();
        }

        /// <summary>
        /// 画面タイトル取得処理
        /// </summary>
        private void GetFormTitle()
        {
            // Writes the field instead of FormTitle, so no PropertyChanged is raised, and the
            // title is the same whatever the condition holds.
            _formTitle = "見出名称検索";
        }

        /// <summary>
        /// 見出名称検索処理
        /// </summary>
        private void SearchHeadlineNames()
        {
            //バリデーションチェック
            if (!isValidityControl())
            {
                // When the check fails no request is made, IsBusy is not touched and DspList keeps
                // its empty initial list.
                return;
            }
            var services = new HeadLineNamesServices();
            //リソース取得
            var result = new ApiResultModel();
            // resultRetry is filled only if the user asks for the full set after the over-limit
            // question.
            var resultRetry = new ApiResultModel();
            IsBusy = true;
            //見出名称取得
            Task taskHeadLineNames = Task.Run(async () => result = await services.GetHeadLineNamesAllAsync(_condition.name_type, null));
            // The lambda assigns the captured result, so the continuation sees the service's
            // answer; if the call throws, result stays the empty model created above, which is why
            // IsFaulted is tested before any field is read. WhenAll over one task completes when
            // that task does.
            Task.WhenAll(taskHeadLineNames).ContinueWith(resultTask =>
            {
                IsEnabled_Commit = false;
                // A ContinueWith continuation runs after the antecedent finishes, so IsCompleted
                // is true here for faulted and canceled tasks too.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        // cformTitle appears only in this log text; the dialog shows the title set
                        // in GetFormTitle.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " " + cformTitle + "検索処理失敗");
                    }
                    else
                    {
                        // Status codes are tested from the top down: 503 lands here, 404 in the
                        // next branch, and anything below 400 is handled as success.
                        if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string> { };
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            // The server's message is appended even when empty, whereas the 4xx
                            // branch falls back to the E0070 text.
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode >= 400)
                        {
                            List<string> errMsgList = new List<string> { };
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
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
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            // A body of exactly "[]" means no rows; any other body is deserialized
                            // as a JSON array of records.
                            if (!"[]".Equals(result.ResponseBody))
                            {
                                //データが上限件数を超える場合のみ確認メッセージ
                                if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                                {
                                    // Dispatcher.Invoke blocks until the question is answered, so
                                    // ret holds the answer before the test below.
                                    DialogResult ret = DialogResult.None;
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        //確認メッセージを表示。
                                        ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                                    });
                                    // Only No keeps the partial data; any other answer refetches.
                                    // With a limit of 1000 and TotalCount 1500, No shows what the
                                    // first call returned and Total ends as "1000", not "1500".
                                    if (ret == DialogResult.No)
                                    {
                                        //上限件数分のデータを表示
                                        SetDspList(result);
                                        Total = CommonUtility.GetSearchCountLimit().ToString();
                                    }
                                    else
                                    {
                                        //全件とりなおし
                                        Task taskRetryHeadlineNames = Task.Run(async () =>
                                        {
                                            // This is set again so the screen stays busy until
                                            // the retry's own continuation clears it.
                                            IsBusy = true;
                                            // The retry passes 0 in place of null as the second
                                            // argument and stores its answer in resultRetry for
                                            // the continuation below.
                                            resultRetry = await services.GetHeadLineNamesAllAsync(_condition.name_type, 0);
                                        });
                                        Task.WhenAll(taskRetryHeadlineNames).ContinueWith(resultTask2 =>
                                        {
                                            if (resultTask2.IsCompleted)
                                            {
                                                if (resultTask2.IsFaulted)
                                                {
                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                    });
                                                }
                                                else
                                                {
                                                    // Any 4xx or 5xx on the retry shows only E0070
                                                    // without the server message, and DspList keeps its
                                                    // previous contents.
                                                    if (resultRetry.StatusCode >= 400)
                                                    {
                                                        CurrentDispatcher.Invoke(() =>
                                                        {
                                                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                        });

                                                    }
                                                    else
                                                    {
                                                        SetDspList(resultRetry);
                                                    }
                                                }
                                                // Cleared here whether the retry failed or
                                                // succeeded, because the outer continuation has
                                                // already returned.
                                                IsBusy = false;
                                            }
                                        });
                                        // Returning skips the outer IsBusy reset, leaving it to
                                        // the retry's continuation.
                                        return;
                                    }
                                }
                                else
                                {
                                    // Counts at or under the limit load directly, e.g. 1000 rows
                                    // against a limit of 1000.
                                    SetDspList(result);
                                }
                            }
                            else
                            {
                                // SetDspList gives an empty list here and copies TotalCount into
                                // Total.
                                SetDspList(result);
                                //0件だったらメッセージを表示
                                if (result.TotalCount == 0)
                                {
                                    // E0008 is shown only when the server also reports a total of
                                    // zero; a "[]" body with a nonzero total shows no message.
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        ShowMessage.ShowErrorMessages(MessageError.E0008);
                                    });
                                }
                            }
                        }
                    }
                    // Skipped once the retry above has started; the retry clears IsBusy itself
                    // when it finishes.
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// 見出区分リストに値を代入する
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // An empty list is created instead of deserializing, matching the "[]" test the caller
            // makes.
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<m_headline_names>();
                Total = result.TotalCount.ToString();
                return;
            }
            // A new list object is assigned each time, so DspList's setter always raises
            // PropertyChanged. Total comes from the server's TotalCount, not the list length,
            // which is why the over-limit path overwrites it afterwards.
            DspList = JsonConvert.DeserializeObject<List<m_headline_names>>(result.ResponseBody);
            Total = result.TotalCount.ToString();
        }
        /// <summary>
        /// ダイアログ・ウィンドウを閉じるとき
        /// </summary>
        /// <param name="param">ReturnType.OK or ReturnType.CANSEL </param>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            //確定したとき
            if (param == SystemSettingEnum.ReturnType.OK)
            {
                // チェックされていない
                if (_selectedData == null || Total == "0")
                {
                    // Returning skips base.DialogClose, so the dialog stays open for another pick;
                    // a Total of "0" blocks confirmation even when a selection object exists.
                    ShowMessage.ShowErrorMessages(MessageError.E0008, new string[] { "対象" });
                    return;
                }
                else
                {
                    // _selectedData starts as a new object, not null, so an OK before any pick
                    // reaches this check and is stopped when its id has no value.
                    if (!_selectedData.id.HasValue)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0013);
                        return;
                    }
                }
                // Only a validated OK hands the selection back; for any other ReturnType the base
                // close runs with ReturnModel untouched.
                ReturnModel.DataClass = _selectedData;
            }
            base.DialogClose(param);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 見出区分リスト
        /// </summary>
        public List<m_headline_names> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                // Reference comparison: assigning the same list instance is ignored even if its
                // contents changed, so a new list must be assigned to refresh the view.
                if (_dspList == value)
                {
                    return;
                }
                _dspList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 選択された見出区分
        /// </summary>
        public m_headline_names SelectedData
        {
            get
            {
                return _selectedData;
            }
            set
            {
                if (_selectedData == value)
                {
                    return;
                }
                _selectedData = value;
                // A non-null pick is marked checked and enables commit; setting null leaves
                // IsEnabled_Commit and the previous item's IsChecked as they were.
                if (SelectedData != null)
                {
                    SelectedData.IsChecked = true;
                    IsEnabled_Commit = true;
                }
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 検索条件
        /// </summary>
        public m_headline_names Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                if (_condition == value)
                {
                    return;
                }
                _condition = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 確定ボタンの使用可否
        /// </summary>
        public bool IsEnabled_Commit
        {
            get
            {
                return _isEnabled_Commit;
            }
            set
            {
                // Written from the search continuation and from SelectedData; an unchanged value
                // raises no notification.
                if (_isEnabled_Commit == value)
                {
                    return;
                }
                _isEnabled_Commit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 画面タイトル
        /// </summary>
        public string FormTitle
        {
            get
            {
                return _formTitle;
            }
            set
            {
                if (_formTitle == value)
                {
                    return;
                }
                _formTitle = value;
                RaisePropertyChanged();
            }
        }
        #endregion
    }
}

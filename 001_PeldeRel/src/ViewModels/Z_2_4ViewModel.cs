/*
 * Drives a property search dialog. The constructor stores the incoming conditions and calls
 * Initialize, which loads the prefecture list in the background, then restores the preselected
 * prefecture and runs a first search. Searches call the property service off the UI thread and
 * pass each response to SetPropertyList, which deserializes the JSON body and fills each row's
 * prefecture name from the loaded list. That is why the prefecture list has to be loaded before
 * results arrive. Message boxes are marshalled through CurrentDispatcher, and DialogClose returns
 * the selected property only after checking that one with an id exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PeldeRel.Infrastructures;
using Livet.Commands;
using System.Windows.Forms;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using PeldeRel.Models;
using System.Threading.Tasks;
using PeldeRel.Models.Conditions;
using System.Windows.Threading;
using PeldeRel.Enums;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Z_2_4_物件検索Vm
    /// </summary>
    public class Z_2_4ViewModel : DialogViewModelBase
    {
        #region プロパティ宣言
        /// <summary>
        /// 検索条件
        /// </summary>
        private m_propertiesCondition _condition;
        public m_propertiesCondition Condition
        {
            get => _condition;
            set
            {
                // The comparison is by reference, so changing fields on the same conditions object
                // raises no notification here.
                if (_condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged(nameof(Condition));
                }
            }
        }

        /// <summary>
        /// 戻り値
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }

        /// <summary>
        /// 物件情報
        /// </summary>
        private List<m_properties> _propertiesList = new List<m_properties>();
        public List<m_properties> PropertiesList
        {
            get => _propertiesList;
            set
            {
                if (_propertiesList != value)
                {
                    _propertiesList = value;
                    RaisePropertyChanged(nameof(PropertiesList));
                }
            }
        }


        /// <summary>
        /// 選択中のデータの保持
        /// </summary>
        private m_properties _selectedProperties = new m_properties();
        public m_properties SelectedProperties
        {
            get
            {
                return _selectedProperties;
            }
            set
            {
                if (_selectedProperties != value)
                {
                    _selectedProperties = value;
                    // A non-null selection flips that row's IsChecked. For example, selecting row
                    // A marks it, and then selecting B marks B while A keeps its mark. The setter
                    // only runs on a different object, so reselecting the same row does not toggle
                    // it back.
                    if (_selectedProperties != null)
                    {
                        _selectedProperties.IsChecked = !_selectedProperties.IsChecked;
                        // Any non-null selection enables commit, and searches and clears switch it
                        // off again.
                        IsEnabled_Commit = true;
                    }
                    RaisePropertyChanged(nameof(SelectedProperties));
                }
            }
        }


        /// <summary>
        /// 都道府県一覧
        /// </summary>
        private List<m_prefectures> _prefectureList = new List<m_prefectures>();
        public List<m_prefectures> PrefecturesList
        {
            get => _prefectureList;
            set
            {
                if (_prefectureList != value)
                {
                    _prefectureList = value;
                    RaisePropertyChanged(nameof(PrefecturesList));
                }
            }
        }

        /// <summary>
        /// 選択中の都道府県の保持
        /// </summary>
        private m_prefectures _selectedPrefectures = new m_prefectures();
        public m_prefectures SelectedPrefectures
        {
            get
            {
                return _selectedPrefectures;
            }
            set
            {
                if (_selectedPrefectures != value)
                {
                    _selectedPrefectures = value;
                    if (_selectedPrefectures != null)
                    {
                        // Choosing a prefecture writes its id straight into the search conditions.
                        // Setting null leaves the old m_prefecture_id untouched, which is why
                        // ClearClick blanks that field itself. _condition must already be
                        // non-null, which the constructor ensures.
                        _condition.m_prefecture_id = _selectedPrefectures.id;
                    }
                    RaisePropertyChanged(nameof(SelectedPrefectures));
                }
            }
        }

        /// <summary>
        /// 新規ボタン表示フラグ
        /// </summary>
        private bool _isNewButtonVisible = true;
        public bool IsNewButtonVisible
        {
            get => _isNewButtonVisible;
            set
            {
                if (_isNewButtonVisible != value)
                {
                    _isNewButtonVisible = value;
                    RaisePropertyChanged(nameof(IsNewButtonVisible));
                }
            }
        }

        /// <summary>
        /// クリアボタンプロパティ
        /// </summary>
        public new EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// When this is false, ClearClick ignores the property code when deciding whether anything
        /// was entered, and blanks fields on the existing Condition instead of replacing it.
        /// </summary>
        public bool IsCodeEnable { get; set; } = true;


        /// <summary>
        /// 新規ボタン活性化フラグ プロパティ
        /// </summary>
        private bool _isEnabled_AddNew = true;
        public bool IsEnabled_AddNew
        {
            get
            {
                return _isEnabled_AddNew;
            }
            set
            {
                if (_isEnabled_AddNew == value)
                    return;

                _isEnabled_AddNew = value;
                RaisePropertyChanged(nameof(IsEnabled_AddNew));
            }
        }

        /// <summary>
        /// 画面から選択ボタン活性化プロパティ
        /// </summary>
        private bool _isEnabled_Commit = true;
        public bool IsEnabled_Commit
        {
            get
            {
                return _isEnabled_Commit;
            }
            set
            {
                if (_isEnabled_Commit == value)
                    return;
                _isEnabled_Commit = value;
                RaisePropertyChanged(nameof(IsEnabled_Commit));
            }
        }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public Z_2_4ViewModel()
        {

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_condition"></param> 
        public Z_2_4ViewModel(m_propertiesCondition in_condition, int addNewButtonFlg = 0)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // A null argument is replaced with a fresh conditions object, because the prefecture
            // setter and the searches write to and read _condition directly.
            Condition = in_condition ?? new m_propertiesCondition();

            // Any positive flag shows the new button, and the default of 0 hides it.
            IsNewButtonVisible = (addNewButtonFlg > 0);

            IsBusy = false;
            _returnModel = new CommonPageDataCollection()
            {
                //確定ボタンが無いのでキャンセル値を指定する
                ReturnCode = (int)SystemSettingEnum.ReturnType.CommitData_Cancel,
                ProcessingFlag = (int)SystemSettingEnum.ProcessingEnum.ModeRef
            };

            // Initialize reads Condition and the return model, so it must run after both are set.
            Initialize();
        }

        /// <summary>
        /// 画面初期化処理
        /// </summary>
        public override void Initialize()
        {
            // Commit stays off until a row is picked from the results.
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;
            IsEnabled_Commit = false;
            IsBusy = true;

            //画面コンストラクタ処理を実行し終わったら一覧検索を行う
            CommonUtility util = new CommonUtility();
            base.Initialize();

            // The first search starts only after the prefecture list request has finished, since
            // SetPropertyList reads _prefectureList to fill prefecture names.
            Task getComboBoxTask = Task.Run(async () =>
            {
                await GetComboBoxSource(util);
            });

            // Both this continuation and initTask wait on getComboBoxTask, independently of each
            // other. On success, this one reselects the prefecture whose id matches the incoming
            // conditions. FirstOrDefault yields null when no id matches, which leaves the
            // condition unchanged.
            Task.WhenAll(getComboBoxTask).ContinueWith((taskResult) =>
            {
                // Inside a continuation the earlier task has finished, so IsCompleted holds
                // whether or not it faulted, and IsFaulted decides the branch.
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県のリスト取得" });
                        });
                    }
                    else
                    {
                        if (_prefectureList?.Count > 0)
                        {
                            if (Condition?.m_prefecture_id != null || Condition?.m_prefecture_id > 0)
                            {
                                SelectedPrefectures = _prefectureList.Where(x => x.id == Condition.m_prefecture_id).FirstOrDefault();
                            }
                        }
                    }
                    IsBusy = false;
                }
            });

            // No continuation options are given, so this also runs when loading the prefectures
            // failed. The first search is logged the same way as a button search.
            Task initTask = getComboBoxTask.ContinueWith((comboTask) =>
            {
                AddOperationLog("Z_2_4", "Search", $"{FormTitle}検索");
                SearchDepatmentList();
            });

            // SearchDepatmentList returns as soon as its request is queued, so this runs before
            // results arrive, and the request sets IsBusy again itself.
            Task.WhenAll(initTask).ContinueWith((taskResult) =>
            {
                IsBusy = false;
            });
        }

        #region コマンド宣言

        /// <summary>
        /// 検索ボタンコマンド
        /// </summary>
        private ViewModelCommand _searchCommand;
        /// <summary>
        /// The command is created lazily on first access. CanExecute defers to isValidityControl,
        /// and the body logs before checking IsBusy, so a click during a running search is logged
        /// but starts nothing.
        /// </summary>
        public ViewModelCommand SearchCommand => _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
        {
            AddOperationLog("Z_2_4", "Search", $"{FormTitle}検索");
            if (!IsBusy)
            {
                SearchDepatmentList();
            }
        },
        ()=>
        {
            return isValidityControl();
        }));


        /// <summary>
        /// クリアボタン押下時処理オーバーライド
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClick(EventDeliveryModel model)
        {
            // The base clear handler is called only when some field has a value or Totalw is
            // non-zero. When everything is empty, the Yes branch below runs only if
            // model.DialogResult already holds Yes.
            bool isSearched = false;
            if (IsCodeEnable &&
               !string.IsNullOrEmpty(_condition.property_code))
            {
                isSearched = true;
            }
            if (!string.IsNullOrEmpty(_condition.property_name))
                isSearched = true;
            if (!string.IsNullOrEmpty(_condition.owner_name))
                isSearched = true;
            if (!string.IsNullOrEmpty(_condition.address))
                isSearched = true;
            if (_condition.m_prefecture_id > 0)
                isSearched = true;

            if (Totalw != 0)
                isSearched = true;

            if (isSearched)
            {
                base.ClearClick(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                // With IsCodeEnable false, each listed field is blanked on the existing Condition
                // object, which keeps that object and any unlisted fields. Otherwise a fresh
                // conditions object replaces it.
                if (!IsCodeEnable)
                {
                    Condition.property_code = string.Empty;
                    Condition.property_name = string.Empty;
                    Condition.owner_name = string.Empty;
                    Condition.address = string.Empty;
                    Condition.m_prefecture_id = null;
                    SelectedPrefectures = null;
                }
                else
                {
                    Condition = new m_propertiesCondition();
                    SelectedPrefectures = null;
                }
                // Results, the count and commit availability are reset together, so DialogClose's
                // check that Totalw is 0 rejects a commit after clearing.
                Totalw = 0;
                PropertiesList = new List<m_properties>();
                IsEnabled_Commit = false;
            }
        }
        #endregion

        private async Task GetComboBoxSource(CommonUtility util)
        {
            // The list is assigned through the property, so the change notification is raised from
            // the worker thread running this task.
            PrefecturesList = await util.GetMPrefectureListAsync(true);
        }


        /// <summary>
        /// 物件情報 取得
        /// </summary>
        private void SearchDepatmentList()
        {
            // Invalid conditions stop both the first search and button searches before any request
            // is sent.
            if (!isValidityControl())
            {
                return;
            }

            PropertyServices services = new PropertyServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();
            // result and resultRetry are captured locals written inside the tasks and read in the
            // continuations, which start only after those tasks finish.
            Task searchTask = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetPropertyAllAsync(_condition);
            });

            Task.WhenAll(searchTask).ContinueWith((resultTask) =>
            {
                // Every finished search disables commit, so a row must be picked from the new
                // results before committing.
                IsEnabled_Commit = false;
                if (resultTask.IsCompleted)
                {
                    //ここでタスクエラーになるケースは想定できないが、念のため
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} 物件マスタ検索処理失敗");
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // This branch is checked before the 400 branch so that 5xx responses land
                        // here, and the server's ErrorMessage is appended even when it is empty.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // For 4xx responses, a generic message stands in when the server sent
                        // none.
                        List<string> errMsgList = new List<string>();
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
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else if (result != null && result.ResponseBody != null)
                    {
                        // The question is shown through the dispatcher, and its answer is copied
                        // into ret. For example, with a limit of 1000 and a TotalCount of 1500,
                        // answering No shows the first response and leaves Totalw at 1000.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                            });
                            if (ret == DialogResult.No)
                            {
                                //上限件数を超える分は表示しない
                                SetPropertyList(result);
                                // This overrides the TotalCount that SetPropertyList just stored.
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {

                                // Answering Yes starts a second request, and its own continuation
                                // clears IsBusy. The outer IsBusy = false below is skipped on this
                                // path, so IsBusy stays set until that request finishes.
                                Task searchRetTask = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    // The extra argument 0 is the only difference from the first
                                    // request.
                                    resultRetry = await services.GetPropertyAllAsync(_condition, 0);
                                });

                                Task.WhenAll(searchRetTask).ContinueWith((retryTask) =>
                                {

                                    if (retryTask.IsCompleted)
                                    {
                                        //ここでタスクエラーになるケースは想定できないが、念のため
                                        if (retryTask.IsFaulted)
                                        {
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            });
                                        }
                                        else if (resultRetry.StatusCode >= 400)
                                        {
                                            // Any status of 400 or above on the repeated request
                                            // gets the same generic error, without the server's
                                            // message.
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            });
                                        }
                                        else
                                        {
                                            SetPropertyList(resultRetry);
                                        }

                                        IsBusy = false;
                                    }

                                });
                                return;


                            }

                        }
                        else
                        {
                            // Within the limit the list is always shown, and a zero count also
                            // brings up a message.
                            SetPropertyList(result);
                            if (result.TotalCount == 0)
                            {
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                                });
                            }
                        }
                    }
                    IsBusy = false;
                }
            });
        }

        private void SetPropertyList(ApiResultModel result)
        {
            // An empty result is matched as the exact text "[]", and any other body is
            // deserialized.
            if ("[]".Equals(result.ResponseBody))
            {
                Totalw = 0;
                PropertiesList = new List<m_properties>();
            }
            else
            {
                // Writing the field bypasses the setter, so nothing is announced until the
                // explicit notification at the end, after the names are filled.
                _propertiesList = JsonConvert.DeserializeObject<List<m_properties>>(result.ResponseBody);
                Totalw = result.TotalCount;

                foreach (var model in _propertiesList)
                {
                    // Rows without a positive prefecture id keep the name the response carried. An
                    // id not found in _prefectureList yields null.
                    if (model.m_prefecture_id > 0)
                    {
                        model.m_prefecture_prefectures_name = _prefectureList.Where(x => x.id == model.m_prefecture_id)
                                                                                  .Select(x => x.prefectures_name)
                                                                                  .FirstOrDefault();
                    }
                }
            }
            RaisePropertyChanged("PropertiesList");
        }

        /// <summary>
        /// 画面からこのウィンドウををクローズさせるときのオーバーライド処理
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(ReturnType param)
        {
            //確定ボタンが押された時は値の返却設定処理を行う
            if (param == ReturnType.CommitData)
            {
                // Returning without calling base keeps the dialog open after the error message.
                if (_selectedProperties == null || Totalw == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, new string[] { "対象" });
                    return;
                }

                // A selection with an empty id is rejected before anything is placed in
                // ReturnModel.
                if (!_selectedProperties.id.HasValue)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }
                ReturnModel.DataClass = _selectedProperties;
            }
            // Non-commit closes skip these checks and keep the cancel preset set in the
            // constructor.
            base.DialogClose(param);
        }
    }
}

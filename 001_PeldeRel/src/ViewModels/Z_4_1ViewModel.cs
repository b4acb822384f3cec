/*
 * Drives a postal-code search dialog: it loads the prefecture list, searches postal codes by
 * prefecture and keyword through a service, and hands the chosen row back when the dialog closes
 * with OK. The constructor captures the UI dispatcher, subscribes to the condition and calls
 * Initialize, which fills the prefectures on a worker task and then picks a default prefecture.
 * Selecting a prefecture writes its id and name into the shared condition and re-evaluates whether
 * the search command can run. Searching calls the service on a worker task and shows dialogs back
 * on the captured dispatcher. IsBusy is held true while either load runs, and IsEnabled_Commit
 * turns on only once a result row is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using CSharpControls;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using Newtonsoft.Json;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 郵便番号検索ダイアログのViewModelクラス
    /// </summary>
    public class Z_4_1ViewModel : DialogViewModelBase
    {
        #region 戻り値
        /// <summary>
        /// 戻り値
        /// </summary>
        public static class ReturnCd
        {
            /// <summary>決定</summary>
            public const int OK = (int)SystemSettingEnum.ReturnType.OK;
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// 検索条件クラスです。
        /// </summary>
        PostalCodeCondition _condition = new PostalCodeCondition();

        /// <summary>
        /// 検索、選択ボタンClickイベントコマンドです。
        /// </summary>
        ViewModelCommand _searchCommand;

        /// <summary>
        /// 戻り用クラスです。
        /// </summary>
        CommonPageDataCollection _returnModel = new CommonPageDataCollection();

        /// <summary>
        /// 郵便番号マスタのリストです。
        /// </summary>>
        List<m_postal_codes> _postalCodesList = new List<m_postal_codes>();

        /// <summary>
        /// 都道府県のリストです。
        /// </summary>>
        List<m_prefectures> _prefectureList = new List<m_prefectures>();

        /// <summary>
        /// 選択した郵便番号データクラス
        /// </summary>
        m_postal_codes _selectedPotalCodes = new m_postal_codes();

        /// <summary>
        /// 選択した都道府県マスタクラス
        /// </summary>
        m_prefectures _selectedPrefectures = new m_prefectures();

        /// <summary>
        /// ACOMBO変換モード
        /// </summary>
        public string _searchImeConversionMode = "FullShape,Native";
        #endregion

        #region プロパティ

        /// <summary>
        /// 画面ロードした時、発行するメッセージ変数です。
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// Chooses how ClearClick resets: when false, the postal code and prefecture are kept and
        /// only the keyword and kana state are cleared; when true, the whole condition is replaced.
        /// </summary>
        public bool IsCodeEnable { get; set; } = true;

        /// <summary>
        /// 「郵便番号検索条件」のEnabled属性を保持する変数です。
        /// </summary>
        /// <remarks>
        /// 「郵便番号検索条件」をEnabled属性を制御するために使用します。
        /// </remarks>
        bool _isEnabled_Commit = true;

        #endregion
        #region コンストラクタ
        /// <summary>
        /// This constructor sets no dispatcher, attaches no condition handler and does not call
        /// Initialize.
        /// </summary>
        public Z_4_1ViewModel()
        {
        }

        /// <summary>
        /// Z_4_1ViewModel初期設定の処理を行います。
        /// </summary>
        /// <param name="in_condition">検索条件</param>
        public Z_4_1ViewModel(PostalCodeCondition in_condition)
        {
            // Captures the dispatcher of the constructing thread, so that the task continuations
            // below can show message boxes on that thread.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Condition = in_condition ?? new PostalCodeCondition();

            // Starts as Cancel with the Reference flag, so these values stand until a successful
            // OK close stores a selection.
            _returnModel = new CommonPageDataCollection()
            {
                ReturnCode = (int)ReturnType.Cancel
                , ProcessingFlag = (int)SystemSettingEnum.ProcessingFlag.Reference
            };

            // Subscribed before Initialize, so any later change to IsSearchKana resets the keyword
            // and the IME mode.
            Condition.PropertyChanged += Condition_PropertyChanged;

            

            //処理実行
            Initialize();
        }

        /// <summary>
        /// ViewModelの初期化用メソッドです。
        /// 各プロパティの算出を実施します。
        /// </summary>
        public override void Initialize()
        {
            var util = new CommonUtility();

            // Busy and commit-disabled until the prefecture continuation below clears IsBusy.
            IsBusy = true;
            IsEnabled_Commit = false;

            base.Initialize();

            Task task = Task.Run(async () =>
            {
                await GetComboBoxSource(util);
            });
            // Task.WhenAll over one task finishes when that task finishes and is faulted if it
            // threw; the continuation runs on a pool thread, not on the dispatcher.
            Task.WhenAll(task).ContinueWith(result =>
            {
                // IsCompleted is also true for faulted and canceled tasks, so this branch runs for
                // every outcome and IsBusy is always cleared.
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(delegate
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県のリスト取得" });
                        });
                    }
                    else
                    {
                        // A prefecture passed in by the caller wins; only a null one falls back to
                        // the logged-in user's own company prefecture, and it stays null when
                        // either the login info or the company is missing.
                        if (Condition.prefectures_id == null)
                        {
                            Condition.prefectures_id = PeldeRelWindow.CurrentProperties["LoginInfo"] == null ? (int?)null : ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company == null ? (int?)null : ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company.m_prefecture_id;
                        }
                        if (_prefectureList.Count > 0 && (Condition.prefectures_id != null || Condition.prefectures_id > 0))
                        {
                            // FirstOrDefault gives null when no prefecture has that id; the setter
                            // then writes nothing into the condition and the search command stays
                            // disabled.
                            SelectedPrefectures = _prefectureList.Where(x => x.id == Condition.prefectures_id).FirstOrDefault();
                        }
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 条件Modelクラスで値を変更する時、発生するイベントです。
        /// </summary>
        /// <param name="sender">イベントの送信元。</param>
        /// <param name="e">イベントのデータ。</param>
        private void Condition_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the kana flag is handled; all other condition changes are ignored here.
            if (e.PropertyName == nameof(PostalCodeCondition.IsSearchKana))
            {
                // Clears the keyword on every kana toggle, so text typed in one input mode is not
                // searched in the other.
                Condition.searchKeyword = "";
                if (((PostalCodeCondition)sender).IsSearchKana)
                    SearchImeConversionMode = "Katakana,Native";
                else
                    SearchImeConversionMode = "FullShape,Native";
            }
        }
        #endregion

        #region ICommand

        /// <summary>
        /// 「検索」ボタンをクリック時、発生するコマンドです。
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // Created once on first read and cached; SelectedPrefectures relies on that cache
                // to call RaiseCanExecuteChanged.
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    // The operation log is written before the busy check, so a click ignored while
                    // busy is still logged.
                    AddOperationLog("Z_4_1", "Search", FormTitle + "検索");

                    // 処理中なら何もしない
                    if (IsBusy)
                    {
                        return;
                    }

                    SearchList();

                }, IsCanExecValidateCheck));
            }
        }

        /// <summary>
        /// ボタンコントロール実行可不可判定
        /// </summary>
        /// <returns>実行可の場合はtrue</returns>
        bool IsCanExecValidateCheck()
        {
            if (isValidityControl() == false)
            {
                return false;
            }
            else
            {
                // Search needs a selected prefecture with a nonzero id; a null selection or id 0
                // keeps the button disabled.
                return SelectedPrefectures == null ? false : SelectedPrefectures.id == 0 ? false : true;
            }
        }
        #endregion

        #region オーバーライドメソッド

        protected override void ClearClick(EventDeliveryModel model)
        {
            // Decides whether base.ClearClick runs; when it stays false, base is not called and
            // the branch below depends on whatever DialogResult the model already carries.
            bool processTransFlag = false;
            if (!IsCodeEnable)
            {
                // With the code fixed, anything typed in the keyword or a false kana flag counts
                // as something to clear.
                if (!string.IsNullOrWhiteSpace(_condition.searchKeyword) || !_condition.IsSearchKana)
                {
                    processTransFlag = true;
                }
            }
            else
            {
                // With the code editable, any postal code, prefecture, keyword or kana flag counts
                // as something to clear.
                if (_condition.postal_code != null || _condition.prefectures_id != null || !string.IsNullOrEmpty(_condition.searchKeyword) || _condition.IsSearchKana)
                {
                    processTransFlag = true;
                }
            }

            if (_condition.IsSearchKana)
            {
                processTransFlag = true;
            }

            //検索結果が表示されている時、クリアボタンをクリックすると確認ダイアログを表示させる
            if (Totalw != 0)
            {
                // A nonzero count means results are on screen, which also makes base.ClearClick
                // run.
                processTransFlag = true;
            }

            if (processTransFlag == true)
            {
                base.ClearClick(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                if (!IsCodeEnable)
                {
                    var postalCode = _condition.postal_code;
                    var prefId = _condition.prefectures_id;
                    // Assigned to the field, not the property, so no change event fires by itself;
                    // hence the explicit RaisePropertyChanged on the next step.
                    _condition = new PostalCodeCondition
                    {
                        prefectures_id = prefId,
                        postal_code = postalCode
                    };
                    RaisePropertyChanged(nameof(Condition));
                }
                else
                {
                    // The property setter raises the change; it does not attach
                    // Condition_PropertyChanged, which happens a few lines below.
                    Condition = new PostalCodeCondition();
                    // Goes through the setter, so the first prefecture's id and name are written
                    // into the new condition and the search command's state is re-evaluated.
                    SelectedPrefectures = _prefectureList.FirstOrDefault();
                }
                // Each new condition instance needs the handler, since the kana toggle reset
                // depends on it.
                _condition.PropertyChanged += Condition_PropertyChanged;
                // Set after subscribing, so if this changes the flag the handler clears the
                // keyword and returns the IME mode to the full-width setting.
                _condition.IsSearchKana = false;
                Totalw = 0;
                // A new list instance is needed because the PostalCodesList setter raises a change
                // only when the reference differs.
                PostalCodesList = new List<m_postal_codes>();
                IsEnabled_Commit = false;
            }
        }
        #endregion

        #region 内部メソッド

        /// <summary>
        /// コンボボックスソース取得の処理を行います。
        /// </summary>
        /// <returns>非同期タスク</returns>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            PrefecturesList = await util.GetMPrefectureListAsync(true);
        }

        /// <summary>
        /// 一覧のFill処理を行います。
        /// </summary>
        void SearchList()
        {
            var services = new PostalCodesServices();

            // 処理中に表示
            IsBusy = true;

            // Held in locals captured by the lambdas; the continuation reads them only after the
            // fetch task has finished.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();
            Task task = Task.Run(async () =>
            {
                result = await services.GetPostalCodesAsync(_condition);
            });
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                // Any earlier row selection is dropped by the new search, so OK stays disabled
                // until a row is picked again.
                IsEnabled_Commit = false;
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // メッセージ出力
                        CurrentDispatcher.Invoke(delegate
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        // Only a thrown fetch is logged here; HTTP error codes are shown to the
                        // user but not logged.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 郵便番号マスタ検索処理失敗");
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        // For 5xx the server's message is always appended, even when it is empty.
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(delegate
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        // For 4xx an empty server message is replaced by the generic E0070 text.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(delegate
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                    }
                    else if ("[]".Equals(result.ResponseBody) == false)
                    {
                        // Example with a limit of 1000 and TotalCount 1500: the user is asked; No
                        // shows the rows already returned and a count of 1000, and any other
                        // answer refetches with a second argument of 0.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // Invoke is synchronous, so ret holds the user's answer before it is
                            // tested on the next step.
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(delegate
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                            });

                            if (ret == DialogResult.No)
                            {
                                PostalCodesList = JsonConvert.DeserializeObject<List<m_postal_codes>>(result.ResponseBody);
                                // The shown count is capped at the limit, not the server's total.
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // The retry runs as its own task; the outer continuation
                                // returns without reaching its IsBusy = false. IsBusy is
                                // set to true again here so the screen stays busy until the
                                // retry's own continuation clears it.
                                Task taskRetry = Task.Run(async () =>
                                {
                                    // 処理中に表示
                                    IsBusy = true;
                                    // Uses the same condition instance, so edits made while the
                                    // question was open reach this request.
                                    resultRetry = await services.GetPostalCodesAsync(_condition, 0);
                                });
                                Task.WhenAll(taskRetry).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            // メッセージ出力
                                            CurrentDispatcher.Invoke(delegate
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            });
                                        }
                                        else if (resultRetry.StatusCode >= 400)
                                        {
                                            CurrentDispatcher.Invoke(delegate
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            });
                                        }
                                        else
                                        {
                                            PostalCodesList = JsonConvert.DeserializeObject<List<m_postal_codes>>(resultRetry.ResponseBody);
                                            // After the retry the count shown is the server's
                                            // total, with no cap.
                                            Totalw = resultRetry.TotalCount;
                                        }

                                        IsBusy = false;
                                    }
                                });
                                // Leaves the outer continuation early so its IsBusy = false is
                                // skipped; the retry's continuation clears it instead.
                                return;
                            }
                        }
                        else
                        {
                            PostalCodesList = JsonConvert.DeserializeObject<List<m_postal_codes>>(result.ResponseBody);
                            Totalw = result.TotalCount;
                        }
                    }
                    else
                    {
                        PostalCodesList = new List<m_postal_codes>();
                        Totalw = 0;
                        // A "[]" body with a nonzero TotalCount clears the list without showing
                        // the no-data message.
                        if (result.TotalCount == 0)
                        {
                            CurrentDispatcher.Invoke(delegate
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0008);
                            });
                        }
                    }

                    // 処理中を解除
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// ダイアログを閉じるの処理を行います。
        /// </summary>
        /// <param name="param">リターンコード</param>
        public override void DialogClose(ReturnType param)
        {
            // Only OK is checked; every other return type goes straight to the base close.
            if (param == ReturnType.OK)
            {
                // E0008 blocks OK when there are no rows to choose from.
                if (PostalCodesList.Count() == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }
                // A null selection or a row with id 0 counts as nothing chosen; the dialog stays
                // open with E0013.
                if (_selectedPotalCodes == null || _selectedPotalCodes.id == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }

                // The selected row object itself is stored as the returned data.
                ReturnModel.DataClass = _selectedPotalCodes;
            }

            base.DialogClose(param);
        }
        #endregion

        #region 独自プロパティ

        /// <summary>
        /// 検索条件クラスを取得、設定をします。
        /// </summary>
        public PostalCodeCondition Condition
        {
            get { return _condition; }
            set
            {
                // A reference comparison, so assigning the same instance raises no change.
                if (_condition == value) return;
                _condition = value;
                RaisePropertyChanged(nameof(Condition));
            }
        }

        /// <summary>
        /// 郵便番号マスタのリストを取得、設定をします。
        /// </summary>
        public List<m_postal_codes> PostalCodesList
        {
            get { return _postalCodesList; }
            set
            {
                // Reference comparison: mutating the current list and assigning it again raises
                // nothing, so the search path always assigns a new list.
                if (_postalCodesList != value)
                {
                    _postalCodesList = value;
                    RaisePropertyChanged(nameof(PostalCodesList));
                }
            }
        }

        /// <summary>
        /// 選択した郵便番号データクラスを取得、設定をします。
        /// </summary>
        public m_postal_codes SelectedPostalCodes
        {
            get { return _selectedPotalCodes; }
            set
            {
                // Reselecting the same object returns here, so its check flag is not toggled
                // again.
                if (_selectedPotalCodes == value) return;
                _selectedPotalCodes = value;
                if (_selectedPotalCodes != null)
                {
                    // Flips the row's check mark each time a different row becomes selected, and
                    // enables OK; a null selection leaves IsEnabled_Commit as it was.
                    _selectedPotalCodes.IsChecked = !_selectedPotalCodes.IsChecked;
                    IsEnabled_Commit = true;
                }
                RaisePropertyChanged(nameof(SelectedPostalCodes));
            }
        }

        /// <summary>
        /// 都道府県のリストを取得、設定をします。
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get { return _prefectureList; }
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
        /// 選択した都道府県マスタクラスを取得、設定をします。
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get { return _selectedPrefectures; }
            set
            {
                // Setting null still raises the change and re-evaluates the command, but leaves
                // the condition's prefecture id and name untouched.
                if (_selectedPrefectures != value)
                {
                    _selectedPrefectures = value;
                    if (_selectedPrefectures != null)
                    {
                        // The condition is updated in place on the current instance, which is the
                        // object SearchList sends to the service.
                        _condition.prefectures_id = (int)(byte)_selectedPrefectures.id;
                        _condition.prefectures_name = _selectedPrefectures.prefectures_name;
                    }
                    RaisePropertyChanged(nameof(SelectedPrefectures));
                    // The command exists only after SearchCommand was first read, so it is
                    // null-checked before being told to re-evaluate.
                    if (_searchCommand != null)
                        _searchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// ACOMBO変換モードを取得、設定をします。
        /// </summary>
        public string SearchImeConversionMode
        {
            // Switched between the katakana and full-width modes by Condition_PropertyChanged
            // whenever the kana flag toggles.
            get { return _searchImeConversionMode; }
            set
            {
                if (_searchImeConversionMode != value)
                {
                    _searchImeConversionMode = value;
                    RaisePropertyChanged(nameof(SearchImeConversionMode));
                }
            }
        }

        /// <summary>
        /// 「郵便番号検索条件」のEnabled属性を返却する変数です。
        /// </summary>
        /// <remarks>
        /// 「郵便番号検索条件」をEnabled属性を制御するために使用します。
        /// </remarks>
        public bool IsEnabled_Commit
        {
            get { return _isEnabled_Commit; }
            set
            {
                // Set false on initialize, on each search result and on clear, and set true only
                // when a result row is selected.
                if (_isEnabled_Commit != value)
                {
                    _isEnabled_Commit = value;
                    RaisePropertyChanged(nameof(IsEnabled_Commit));
                }
            }
        }
        #endregion
    }
}

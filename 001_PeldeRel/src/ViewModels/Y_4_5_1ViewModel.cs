/*
 * Searches catalog products through CatalogProductsServices, shows them as a checkable list, and
 * posts the checked rows to ProductsServices.PostCatalogAsync to import them. The constructor
 * captures the dispatcher and calls Initialize, which starts a read-only check and a first search.
 * LoadedCommand later fills the variety-type dictionary. Search and Save each run a service call
 * inside Task.Run, then a continuation that branches on fault, status 500 and above, status 400
 * and above, and otherwise success. IsBusy is the shared guard: work sets it, continuations clear
 * it, and the search and save commands return early while it is set.
 */
namespace PeldeRel.ViewModels
{
    using PeldeRel.Enums;
    using PeldeRel.Helpers;
    using PeldeRel.Infrastructures;
    using PeldeRel.Models;
    using PeldeRel.Models.Conditions;
    using PeldeRel.Service;
    using Livet.Commands;
    using Livet.EventListeners;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Windows.Threading;
    using System.ComponentModel;

    /// <summary>
    /// Keeps search conditions, the result list and the import option as bindable properties, and
    /// relies on ViewModelBase for IsBusy, logging, clear confirmation and control checks.
    /// </summary>
    public class Y_4_5_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "Y_4_5_1";

        /// <summary>
        /// Starts as an empty list so IsCanExecValidateCheck, which iterates without a null check,
        /// has something to walk before the first search.
        /// </summary>
        private List<m_catalog_products> _catalogProductList = new List<m_catalog_products>();

        /// <summary>
        /// 品目区分
        /// </summary>
        private Dictionary<string, string> _varietyTypeList;

        /// <summary>
        /// 選択中の品目区分
        /// </summary>
        private int? _selectedVarietyTypeIndex;

        /// <summary>
        /// Passed to every GetAllAsync call. Clearing replaces it with a fresh instance instead of
        /// resetting its fields.
        /// </summary>
        private m_catalog_productsCondition _condition = new m_catalog_productsCondition();

        /// <summary>
        /// Each command field is created on first access by its property getter and then reused.
        /// </summary>
        private ViewModelCommand _loadedCommand;

        private ViewModelCommand _searchCommand;

        private ViewModelCommand _saveCommand;

        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// 新規登録可能フラグ
        /// </summary>
        private bool _isEnabled_AddNew = true;

        /// <summary>
        /// Nullable so a three-state checkbox can bind to it. Save treats null the same as false.
        /// </summary>
        private bool? _UseMLength = false;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Y_4_5_1ViewModel()
        {
            // Loadedイベント内では、CurrentDispatcherプロパティは利用できないため
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // 初期表示処理
            this.Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // 読取専用チェック
            Task.Run(() =>
                {
                    // This task is not included in the WhenAll below, so the search does not wait
                    // for the read-only check.
                    AfterOpenReadOnlyCheck("保存");
                });

            // 新規登録可否を権限から設定
            this.IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;

            // 2重起動防止
            this.IsBusy = true;

            // 検索処理
            var searchTask = Task.Run(() =>
                {
                    // The initial search is logged the same way as a click on the search button.
                    AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                    // Search only schedules its own tasks and returns. This outer task therefore
                    // ends before the data arrives, and Search sets and clears IsBusy on its own.
                    this.Search();
                });

            // 全タスク終了を待つ
            Task.WhenAll(searchTask).ContinueWith(_ =>
                {
                    // Can run while Search's request is still pending. Search sets IsBusy again
                    // inside its own task.
                    this.IsBusy = false;
                });
        }

        /// <summary>
        /// 読み込みイベント
        /// </summary>
        private void Load()
        {
            // 品目
            this.VarietyTypeList = (Dictionary<string, string>)EnumHelper.ToCollection<VarietyEnum.VarietyType>(true);
        }

        /// <summary>
        /// 検索ボタン クリック処理
        /// </summary>
        private void Search()
        {
            // 取得処理
            CatalogProductsServices catalogProductsServices = new CatalogProductsServices();
            // Both results are captured by the lambdas below and assigned there. They start as
            // empty models so the continuations never read null.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();
            // Task.Run with an async lambda returns a task that completes only after the awaited
            // GetAllAsync finishes, so the continuation sees the filled result.
            var searchTask = Task.Run(async () =>
            {
                this.IsBusy = true;
                // データ取得
                result = await catalogProductsServices.GetAllAsync(this.Condition);
            });

            // 全タスク終了を待つ
            Task.WhenAll(searchTask).ContinueWith(resultTask =>
            {
                // Inside a continuation the antecedent has already finished, so this check passes.
                // The IsFaulted test below separates exceptions from replies.
                if (resultTask.IsCompleted)
                {
                    // Reached when GetAllAsync threw. No status code is inspected in that case.
                    if (resultTask.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // エラー
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            // エラーメッセージを表示
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // エラー
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            // エラーメッセージを表示
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        var ans = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                        // Answering No keeps the rows already returned. Totalw is then overwritten
                        // with the limit: if the limit were 1000 and TotalCount 2500, Totalw ends
                        // at 1000 instead of 2500.
                        if (ans == System.Windows.Forms.DialogResult.No)
                        {
                            // 検索
                            this.SetCatalogProductList(result);
                            this.Totalw = CommonUtility.GetSearchCountLimit();
                        }
                        else
                        {
                            // Answering anything other than No repeats the request with 0 as the
                            // extra argument, and reuses the same condition object.
                            Task resultTask2 = Task.Run(async () =>
                            {
                                this.IsBusy = true;
                                // データ取得
                                result2 = await catalogProductsServices.GetAllAsync(this.Condition, 0);
                            });
                            // Applies the same fault and status branching as the first request,
                            // but to result2.
                            Task.WhenAll(resultTask2).ContinueWith(_ =>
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
                                    else if (result2.StatusCode >= 500)
                                    {
                                        // エラー
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            // エラーメッセージを表示
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        });
                                    }
                                    else if (result2.StatusCode >= 400)
                                    {
                                        // エラー
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                        if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                        {
                                            errMsgList.Add(result2.ErrorMessage);
                                        }
                                        else
                                        {
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                        }
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            // エラーメッセージを表示
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        });
                                    }
                                    else
                                    {
                                        // 検索
                                        this.SetCatalogProductList(result2);
                                    }
                                }
                                // This clears the busy flag only for the reloaded search. The
                                // outer continuation returns without clearing IsBusy, so it
                                // stays set until this reload ends.
                                this.IsBusy = false;
                            });
                            return;
                        }
                    }
                    else
                    {
                        // 検索
                        this.SetCatalogProductList(result);
                    }
                }
                // This runs on every path but the reload, including after an error, so the screen
                // does not stay busy. It is not marshalled to the dispatcher.
                this.IsBusy = false;
            });
        }

        /// <summary>
        /// 商品検索結果リスト作成
        /// </summary>
        /// <param name="result"></param>
        private void SetCatalogProductList(ApiResultModel result)
        {
            // An exact match on the literal "[]" catches an empty JSON array without
            // deserializing. Other empty forms fall through to the count check below.
            if ("[]".Equals(result.ResponseBody))
            {
                // The list and Totalw are reset so the old rows and count do not stay on screen
                // next to the message.
                this.CatalogProductList = new List<m_catalog_products>();
                this.Totalw = 0;

                // エラーメッセージを出力
                ShowMessage.ShowErrorMessages(MessageError.E0008);

                return;
            }

            // Replacing the list drops every earlier check state.
            this.CatalogProductList = JsonConvert.DeserializeObject<List<m_catalog_products>>(result.ResponseBody);
            // Refreshes the import button's enabled state because the previous checked rows are
            // gone.
            _saveCommand.RaiseCanExecuteChanged();

            // Covers a body that deserializes to null, such as the JSON literal null, as well as
            // an empty array that did not match the exact string above.
            if (this.CatalogProductList == null || this.CatalogProductList.Count() == 0)
            {
                this.CatalogProductList = new List<m_catalog_products>();
                this.Totalw = 0;
                // エラーメッセージを出力
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }
            else
            {
                foreach (m_catalog_products model in this.CatalogProductList)
                {
                    // Rows with variety_type 0 or below keep whatever variety_type_name the JSON
                    // supplied. Others get the display name from OtherMasterEnums.Category.
                    if (model.variety_type > 0)
                    {
                        EnumDisplayNameConverter enumDisplayNameConverter = new EnumDisplayNameConverter(typeof(PeldeRel.Enums.OtherMasterEnums.Category));
                        model.variety_type_name = enumDisplayNameConverter.ConvertToString(model.variety_type);
                    }

                    // 作成済みの場合、チェックボックスを非表示
                    model.IsCheckVisible = !(model.m_product_id != null);

                    // ListViewのチェックボックス選択解除時にコマンドを実行できない対応
                    new PropertyChangedEventListener(model).RegisterHandler(
                        () => model.IsChecked,
                        (s, e) => {
                            this.SaveCommand.RaiseCanExecuteChanged();
                        });
                }
            }

            // Totalw holds the server's TotalCount, which can be larger than the number of rows
            // returned.
            this.Totalw = result.TotalCount;

        }

        /// <summary>
        /// チェック対象を取込するボタン クリック処理
        /// </summary>
        private void Save()
        {
            // チェック対象を取込しますか？
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, "カタログ商品", "取込") != DialogResult.Yes)
            {
                return;
            }

            this.IsBusy = true;

            // 取込リスト作成
            var targets = new List<Dictionary<string, object>>();
            // Convert.ToInt16 on a bool gives 1 for true and 0 for false. A checked option
            // therefore sends 1, and unchecked or null sends 0.
            int useMLength = Convert.ToInt16(UseMLength ?? false);

            // Only checked rows are sent. Every entry carries the same use_m_length value.
            foreach (m_catalog_products data in this.CatalogProductList)
            {
                if (data.IsChecked)
                {
                    var tmpDic = new Dictionary<string, object>();
                    tmpDic.Add("id", data.id.ToString());
                    tmpDic.Add("use_m_length",useMLength);

                    targets.Add(tmpDic);
                }
            }

            // 取込
            ProductsServices productsServices = new ProductsServices();
            ApiResultModel result = new ApiResultModel();

            // Uses the same Task.Run and async pattern as Search, so the continuation waits for
            // PostCatalogAsync to complete.
            var importTask = Task.Run(async () =>
            {
                // 取込
                result = await productsServices.PostCatalogAsync(targets);
            });

            // 全タスク終了を待つ
            Task.WhenAll(importTask).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // エラー
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "取込"));
                        errMsgList.Add(result.ErrorMessage);
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            // エラーメッセージを表示
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // エラー
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "取込"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            // エラーメッセージを表示
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else
                    {
                        // 登録しました。
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowInfoMessages(MessageInformation.I0008, "カタログを取込");
                        });
                    }
                }

                // Runs after every branch, including faults, and is not marshalled to the
                // dispatcher.
                this.IsBusy = false;
            });
        }


        /// <summary>
        /// Runs synchronously. It asks for confirmation through the base class only when there is
        /// something to clear, and then resets the screen if the model holds Yes.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            if (this.Condition != null)
            {
                // The negation is true when any text condition is set, a variety is selected
                // (neither null nor -1), include_product is true, or Totalw is nonzero. Example:
                // only product_name set to "abc" leads to the base confirmation.
                if (!(string.IsNullOrEmpty(this.Condition.catalog_id) &&
                    string.IsNullOrEmpty(this.Condition.catalog_name) &&
                    string.IsNullOrEmpty(this.Condition.maker_cd) &&
                    string.IsNullOrEmpty(this.Condition.product_name) &&
                    (this.SelectedVarietyTypeIndex ?? -1) == -1 &&
                    string.IsNullOrEmpty(this.Condition.standard) &&
                    !(this.Condition.include_product ?? false) &&
                    this.Totalw == 0))
                {
                    // 条件または結果がある場合のみ確認する
                    base.ClearClickAsync(model);
                }
            }

            // DialogResult is read whether or not the base confirmation ran.
            if (model.DialogResult == DialogResult.Yes)
            {
                // 初期表示に戻す
                this.SelectedVarietyTypeIndex = -1;
                this.Condition = new m_catalog_productsCondition();
                this.Totalw = 0;
                this.CatalogProductList = new List<m_catalog_products>();
                UseMLength = false;
                // The list was just emptied, so the import button's enabled state must be
                // re-evaluated.
                _saveCommand.RaiseCanExecuteChanged();
            }

            return;
        }

        /// <summary>
        /// 　*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*
        /// *　対象を全く選択していない時は何もしない*
        /// *-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecValidateCheck()
        {
            // Returns at the first checked row. An empty list returns false, which disables
            // SaveCommand.
            foreach (var data in CatalogProductList)
            {
                if (data.IsChecked)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 全てチェックボタンの動作
        /// </summary>
        public override void CheckOn()
        {
            if (this.CatalogProductList != null && this.CatalogProductList.Count > 0)
            {
                // Select is used for its side effect, and ToList forces it to run. Only rows with
                // a visible checkbox are checked.
                this.CatalogProductList.Where(x => x.IsCheckVisible).Select(x => x.IsChecked = true).ToList();
                // The list instance is unchanged, so a change notification is raised by name to
                // refresh the bound view.
                this.RaisePropertyChanged("CatalogProductList");
            }
        }

        /// <summary>
        /// 全てチェック解除ボタンの動作
        /// </summary>
        public override void CheckOff()
        {
            if (this.CatalogProductList != null && this.CatalogProductList.Count > 0)
            {
                // Unlike CheckOn, this unchecks every row, including rows with hidden checkboxes.
                this.CatalogProductList.Select(x => x.IsChecked = false).ToList();
                this.RaisePropertyChanged("CatalogProductList");
            }
        }

        #region プロパティ

        /// <summary>
        /// 新規登録可能フラグ
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get
            {
                return this._isEnabled_AddNew;
            }
            set
            {
                // The equality guard avoids raising PropertyChanged when the value does not
                // change.
                if (this._isEnabled_AddNew == value)
                {
                    return;
                }
                this._isEnabled_AddNew = value;
                this.RaisePropertyChanged("IsEnabled_AddNew");
            }
        }

        /// <summary>
        /// 品目区分
        /// </summary>
        public Dictionary<string, string> VarietyTypeList
        {
            get
            {
                return this._varietyTypeList;
            }
            set
            {
                // The comparison is by reference, so assigning a new dictionary with the same
                // content still notifies.
                if (this._varietyTypeList != value)
                {
                    this._varietyTypeList = value;
                    this.RaisePropertyChanged("VarietyTypeList");
                }
            }
        }

        /// <summary>
        /// Loadedイベントコマンド
        /// 画面起動処理
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // 2重起動禁止
                        if (this.IsBusy && this.VarietyTypeList != null)
                        {
                            return;
                        }

                        this.Load();
                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 検索ボタン
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // Logged before the busy check, so a click ignored because of IsBusy is
                        // still logged.
                        AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                        // 2重起動禁止
                        if (this.IsBusy)
                        {
                            return;
                        }

                        this.Search();
                    });
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 取込ボタン
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (this._saveCommand == null)
                {
                    this._saveCommand = new ViewModelCommand(() =>
                    {
                        // As with search, a click is logged even when IsBusy makes it return
                        // without importing.
                        AddOperationLog(myWindowName, "Save", FormTitle + "取込");
                        // 2重起動禁止
                        if (this.IsBusy)
                        {
                            return;
                        }

                        this.Save();
                    }, () =>
                    {
                        // The button is enabled only when at least one row is checked and the base
                        // IsCanControlCheck also passes.
                        return IsCanExecValidateCheck() && IsCanControlCheck();
                    });
                }
                return this._saveCommand;
            }
        }

        public m_catalog_productsCondition Condition
        {
            get
            {
                return this._condition;
            }
            set
            {
                // Reference comparison. ClearClickAsync always passes a new instance, so it always
                // notifies.
                if (this._condition != value)
                {
                    this._condition = value;
                    this.RaisePropertyChanged("Condition");
                }
            }
        }

        public List<m_catalog_products> CatalogProductList
        {
            get
            {
                return this._catalogProductList;
            }
            set
            {
                if (this._catalogProductList != value)
                {
                    this._catalogProductList = value;
                }
                // Notifies even when the same instance is assigned again, so the view rebinds on
                // every assignment.
                this.RaisePropertyChanged("CatalogProductList");
            }
        }

        public int? SelectedVarietyTypeIndex
        {
            get
            {
                return this._selectedVarietyTypeIndex;
            }
            set
            {
                if (this._selectedVarietyTypeIndex != value)
                {
                    this._selectedVarietyTypeIndex = value;
                    // Keys in VarietyTypeList are strings, so the index is matched by its text.
                    // Example: value 2 looks up "2" and, if found, sets variety_type to 2. This
                    // relies on LoadedCommand having filled VarietyTypeList first.
                    if (VarietyTypeList.ContainsKey(value.ToString()))
                    {
                        this.Condition.variety_type = value;
                    }
                    else
                    {
                        // Any index that is not a key, such as -1 after clearing, removes the
                        // variety filter from the condition.
                        this.Condition.variety_type = null;
                    }
                    this.RaisePropertyChanged("SelectedVarietyTypeIndex");
                }
            }
        }

        public bool? UseMLength
        {
            get
            {
                return this._UseMLength;
            }
            set
            {
                // Reset to false by ClearClickAsync. Save reads this value only when the import
                // runs.
                if (this._UseMLength != value)
                {
                    this._UseMLength = value;
                    this.RaisePropertyChanged("UseMLength");
                }
            }
        }

        #endregion
    }
}

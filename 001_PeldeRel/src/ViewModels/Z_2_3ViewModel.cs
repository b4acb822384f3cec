/*
 * Backs a product search dialog. The constructor applies any variety id or sale/purchase filter
 * passed by the caller, locks those parts so a clear keeps them, and starts a background search.
 * SearchList calls one of two product service APIs. A continuation on a pool thread then handles
 * HTTP errors, asks before going past the result limit (with a retry that passes an extra 0
 * argument), and deserializes the JSON body into ProductsList and Totalw. Variety fields in the
 * shared condition are filled by code, by id, or from a variety search dialog, and IsBusy is the
 * flag these async paths set and clear.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.SystemSettingEnum;
using Application = System.Windows.Forms.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using Keys = System.Windows.Forms.Keys;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using Point = System.Drawing.Point;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// The property setters and lookups change the bound condition object in place, so the view,
    /// searches and lookups all read the same instance until Condition is replaced.
    /// </summary>
    public class Z_2_3ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// 検索ボタンコマンド
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// 品種検索ボタンコマンド
        /// </summary>
        private ViewModelCommand _varietySearchCommand;

        /// <summary>
        /// 表示クリアパラメーター
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// 販売チェック
        /// </summary>
        private bool _checked_sale_flag = false;

        /// <summary>
        /// 仕入チェック
        /// </summary>
        private bool _checked_purchase_flag = false;

        /// <summary>
        /// 条件設定
        /// </summary>
        private m_productsCondition _condition = new m_productsCondition();

        /// <summary>
        /// 品リスト
        /// </summary>
        private List<m_products> _productsList = new List<m_products>();

        /// <summary>
        /// 新規押下フラグ
        /// </summary>
        private bool _isNewButtonVisible = true;

        /// <summary>
        /// 品
        /// </summary>
        private m_products _selectedProducts = new m_products();

        /// <summary>
        ///　条件設定Lockフラグ
        /// </summary>
        private bool _isConditionLock = true;

        /// <summary>
        ///　区分Lockフラグ
        /// </summary>
        private bool _isKubunLock = true;

        /// <summary>
        ///　新規入力ボタン有効フラグ
        /// </summary>
        private bool _isEnabled_AddNew = true;

        /// <summary>
        ///　決定ボタン有効フラグ
        /// </summary>
        private bool _isEnabled_Commit = true;

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_2_3ViewModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_condition">条件ビュー</param>
        /// <param name="addNewButtonFlg">新規作成ボタンフラグ(0:非表示 1:表示)</param> 
        public Z_2_3ViewModel(m_productsCondition in_condition, int addNewButtonFlg = 0)
        {
            // Captured on the constructing thread so continuations running on pool threads can
            // show message boxes through CurrentDispatcher.Invoke.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Runs first so its defaults (new-data permission, commit disabled) are in place
            // before the caller's condition is applied.
            Initialize();

            // A null condition falls back to an empty one, so the reads of _condition below always
            // have an object.
            if (in_condition == null)
            {
                _condition = new m_productsCondition();
            }
            else
            {
                _condition = in_condition;
            }
            // Any positive flag shows the new-data button, and the default of 0 hides it. The
            // parameterless constructor skips this and keeps the field's initial true.
            IsNewButtonVisible = (addNewButtonFlg > 0);
            // フォームロード時に下記エラーが出たので
            // System.InvalidOperationException: 位置 0x10dbb7dd0 からの実行中に状態をキャプチャーできません。
            IsBusy = false;

            // 品種条件設定されている場合のみ条件検索業務を無効にする。
            if (_condition.m_variety_id > 0)
            {
                // Turning this lock off marks the variety as supplied by the caller. ClearClick
                // then restores the variety code instead of dropping it.
                IsConditonLock = false;
                // 品種コード設定
                SetVarietyId(_condition.m_variety_id);
            }

            // 販売・仕入条件設定されている場合のみ販売・仕入業務を無効にする。
            if (_condition.sale_flag > 0 || _condition.purchase_flag > 0)
            {
                // With this lock off, SearchList calls GetProductPriceRatesAsync instead of
                // GetProductsAsync, and ClearClick leaves the sale/purchase checkboxes as they
                // are.
                IsKubunLock = false;
                if (_condition.sale_flag > 0)
                {
                    // Writes the backing field, not the property, so the caller's sale_flag in the
                    // condition is kept as passed and is not rewritten to 1 or cleared by the
                    // setter.
                    _checked_sale_flag = true;
                }
                if (_condition.purchase_flag > 0)
                {
                    _checked_purchase_flag = true;
                }
            }

            // Set before the task starts so SearchCommand's IsBusy check refuses a second search
            // while this one is queued.
            IsBusy = true;
            var task = Task.Run(() =>
            {
                AddOperationLog("Z_2_3", "Search", FormTitle + "検索");
                // SearchList begins with the validity check, so an initial condition that fails it
                // runs no search and leaves the list empty.
                SearchList();
            });

            // タスク後処理
            var whenAll = Task.WhenAll(task).ContinueWith(taskResult =>
            {
                // The continuation runs after the task body returns, whether the body completed or
                // threw.
                IsBusy = false;
            });
        }
        #endregion

        #region Property

        /// <summary>
        /// 条件
        /// </summary>
        public m_productsCondition Condition
        {
            get
            {
                return this._condition;
            }
            set
            {
                // This compares references, so assigning a different object with equal contents
                // still raises the change.
                if (this._condition == value)
                {
                    return;
                }

                this._condition = value;

                RaisePropertyChanged("Condition");
            }
        }

        /// <summary>
        /// 品種コード
        /// </summary>
        public string VarietyCode
        {
            get
            {
                // Reads and writes pass straight through to the current condition object, so
                // replacing Condition changes what this property shows.
                return this._condition.variety_code;
            }
            set
            {
                // Assigning the same text returns here without a lookup. The lookup continuations
                // rely on this when they write back the code they have just stored.
                if (this._condition.variety_code == value)
                {
                    return;
                }
                this._condition.variety_code = value;
                // A non-empty code starts an asynchronous lookup that fills id, name and type
                // later. The setter returns before that finishes, and the lookup is skipped while
                // IsBusy is set.
                if (!String.IsNullOrEmpty(_condition.variety_code))
                {
                    SetVarietyData();
                }
                else
                {
                    // An empty or null code removes the variety filter by clearing the derived id,
                    // name and type together.
                    _condition.m_variety_id = null;
                    _condition.variety_name = null;
                    _condition.variety_type = null;
                }


                RaisePropertyChanged("VarietyCode");
            }
        }

        /// <summary>
        /// 販売チェック
        /// </summary>
        public bool checked_sale_flag
        {
            get
            {
                return _checked_sale_flag;
            }
            set
            {
                if (_checked_sale_flag != value)
                {
                    _checked_sale_flag = value;
                    // Checked writes 1 and unchecked writes null, so an unchecked box drops the
                    // filter rather than asking for 0.
                    _condition.sale_flag = !_checked_sale_flag ? null : (byte?)1;

                    // When both boxes are checked, both condition flags are cleared, so the search
                    // is restricted on neither. Example: tick sale (sale_flag 1, purchase_flag
                    // null), then tick purchase, and both end as null.
                    if (_checked_sale_flag && _checked_purchase_flag)
                    {
                        _condition.sale_flag = null;
                        _condition.purchase_flag = null;
                    }

                    RaisePropertyChanged("checked_sale_flag");
                }
            }
        }

        /// <summary>
        /// 仕入チェック
        /// </summary>
        public bool checked_purchase_flag
        {
            get
            {
                return _checked_purchase_flag;
            }
            set
            {
                if (_checked_purchase_flag != value)
                {
                    _checked_purchase_flag = value;
                    // Works the same as the sale setter: 1 when checked, null when not, and both
                    // flags cleared when both boxes are checked.
                    _condition.purchase_flag = !_checked_purchase_flag ? null : (byte?)1;

                    if (_checked_sale_flag && _checked_purchase_flag)
                    {
                        _condition.sale_flag = null;
                        _condition.purchase_flag = null;
                    }

                    RaisePropertyChanged("checked_purchase_flag");
                }
            }
        }

        /// <summary>
        /// 品リスト
        /// </summary>
        public List<m_products> ProductsList
        {
            get
            {
                return _productsList;
            }
            set
            {
                // This is a reference comparison. SetPropertyList and ClearClick assign a fresh
                // list, so each search or clear raises the change.
                if (this._productsList == value)
                {
                    return;
                }

                this._productsList = value;

                RaisePropertyChanged("ProductsList");
            }
        }

        /// <summary>
        /// 新規押下フラグ
        /// </summary>
        public bool IsNewButtonVisible
        {
            get
            {
                return _isNewButtonVisible;
            }
            set
            {
                if (_isNewButtonVisible != value)
                {
                    _isNewButtonVisible = value;
                    RaisePropertyChanged("IsNewButtonVisible");
                }
            }
        }

        /// <summary>
        /// 品
        /// </summary>
        public m_products SelectedProducts
        {
            get
            {
                return _selectedProducts;
            }
            set
            {
                if (this._selectedProducts != value)
                {
                    _selectedProducts = value;
                    // Only a non-null selection toggles its IsChecked and enables commit. A null
                    // selection leaves the commit state unchanged, and reassigning the same object
                    // stops at the reference check above.
                    if (_selectedProducts != null)
                    {
                        // The row's own flag flips each time it becomes the selection, so
                        // selecting a row again after moving away unchecks it.
                        _selectedProducts.IsChecked = !_selectedProducts.IsChecked;
                        // 決定ボタン有効化
                        IsEnabled_Commit = true;
                    }

                    RaisePropertyChanged("SelectedProducts");
                }
            }
        }

        #region 条件設定Lockフラグ：の取得プロパティ
        /// <summary>
        /// 条件設定Lockフラグ：を取得・設定します。
        /// </summary>
        public bool IsConditonLock
        {
            get { return this._isConditionLock; }
            set
            {
                if (this._isConditionLock != value)
                {
                    this._isConditionLock = value;
                    // Raised under the name IsConditonLock to match the property, so bindings must
                    // use that exact spelling.
                    RaisePropertyChanged("IsConditonLock");
                }
            }
        }
        #endregion

        #region 区分Lockフラグ：の取得プロパティ
        /// <summary>
        /// 区分Lockフラグ：を取得・設定します。
        /// </summary>
        public bool IsKubunLock
        {
            get { return this._isKubunLock; }
            set
            {
                if (this._isKubunLock != value)
                {
                    this._isKubunLock = value;
                    RaisePropertyChanged("IsKubunLock");
                }
            }
        }
        #endregion

        #region 新規入力ボタン有効フラグ：の取得プロパティ
        /// <summary>
        /// 新規入力ボタン有効フラグ：を取得・設定します。
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get
            {
                return this._isEnabled_AddNew;
            }
            set
            {
                if (this._isEnabled_AddNew == value)
                {
                    return;
                }

                this._isEnabled_AddNew = value;

                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }
        #endregion

        #region 決定ボタン有効フラグ：の取得プロパティ
        /// <summary>
        /// 決定ボタン有効フラグ：を取得・設定します。
        /// </summary>
        public bool IsEnabled_Commit
        {
            get
            {
                return this._isEnabled_Commit;
            }
            set
            {
                if (this._isEnabled_Commit == value)
                {
                    return;
                }

                this._isEnabled_Commit = value;

                RaisePropertyChanged("IsEnabled_Commit");
            }
        }
        #endregion
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // 新規作成使用可否を判定する
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;
            // 決定ボタンは検索条件を満たしていない場合は非活性
            IsEnabled_Commit = false;

            base.Initialize();
        }
        #endregion

        #region 検索ボタン
        /// <summary>
        /// 検索ボタン
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The command is created once and cached. Its can-execute predicate uses
                // isValidityControl, the same check SearchList makes, so an invalid condition
                // disables the button and also stops a direct call.
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog("Z_2_3", "Search", FormTitle + "検索");
                    // The operation is logged even while a search is running; only the search
                    // itself is skipped while IsBusy is set.
                    if (!IsBusy)
                        SearchList();
                }, () => { return isValidityControl(); }));
            }
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        private void SearchList()
        {
            // 必須チェック
            if (!isValidityControl())
            {
                // Returns without touching IsBusy or the list, so the previous results stay shown.
                return;
            }

            // result and resultRetry are captured by the lambdas so the continuations can read
            // what the tasks assigned.
            ProductsServices services = new ProductsServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();

            var task = Task.Run(async () =>
            {
                // Set again inside the task so a search started from the button, where IsBusy was
                // false, also blocks later searches and variety lookups. Every search also writes
                // status 1 into the shared condition, replacing any value the caller gave.
                IsBusy = true;
                // ステータス条件はここで設定
                _condition.status = 1;
                // The locked case means the caller did not supply sale/purchase, and only then is
                // the plain product list queried. Otherwise the price-rate API gets the same
                // condition.
                if (_isKubunLock == true)
                {
                    result = await services.GetProductsAsync(_condition);
                }
                else
                {
                    result = await services.GetProductPriceRatesAsync(_condition);
                }
            });

            // タスク後処理
            var whenAll = Task.WhenAll(task).ContinueWith(resultTask =>
            {
                // 決定ボタン無効化
                IsEnabled_Commit = false;

                // タスク実施結果チェック
                if (resultTask.IsCompleted)
                {
                    // 例外エラーが発生した場合
                    if (resultTask.IsFaulted)
                    {
                        // The continuation runs on a pool thread, so the error box goes through
                        // the dispatcher captured in the constructor. Invoke blocks until the box
                        // is dismissed.
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, default, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        }));
                        // API受信時情報(ApiClientSerrvice)でロギングしている。
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 商品マスタ検索処理失敗");
                    }
                    else
                    {
                        // Status codes are tested from the top down: 500 and above, then 400 to
                        // 499, and the body is used only below 400. A server error appends
                        // ErrorMessage as it is, while a client error uses the generic E0070 text
                        // when ErrorMessage is empty.
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            var errMsgList = new List<string>();
                            // 取得に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            errMsgList.Add(result.ErrorMessage);

                            // UIスレッド以外からメッセージボックスを出した場合の対策
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            }));
                        }
                        else if (result.StatusCode >= 400)
                        {

                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            var errMsgList = new List<string>();
                            // 取得に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                // 処理に失敗しました。
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }

                            // UIスレッド以外からメッセージボックスを出した場合の対策
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            }));
                        }
                        else if (result != null && result.ResponseBody != null)
                        {
                            // 検索件数チェック
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                // Starts as None, so any dialog answer other than No takes the
                                // retry path.
                                DialogResult ret = DialogResult.None;

                                // UIスレッド以外からメッセージボックスを出した場合の対策
                                CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    // 検索件数が設定件数を超えています。検索を続行しますか？
                                    ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                }));

                                // No keeps the first response: the list shows what it returned,
                                // and Totalw is then overwritten with the limit instead of the
                                // server's total. Example: with a limit of 1000 and TotalCount
                                // 1500, choosing No leaves Totalw at 1000.
                                if (ret == System.Windows.Forms.DialogResult.No)
                                {
                                    // 現在取得している分を表示
                                    SetPropertyList(result);
                                    Totalw = CommonUtility.GetSearchCountLimit();
                                }
                                else
                                {
                                    // 再度データを取得する
                                    var taskRetry = Task.Run(async () =>
                                    {
                                        IsBusy = true;
                                        // The second argument of 0 is passed only on this retry,
                                        // after the user chose to go past the limit.
                                        resultRetry = _isKubunLock == true ? await services.GetProductsAsync(_condition, 0) : await services.GetProductPriceRatesAsync(_condition, 0);
                                    });

                                    // タスク後処理
                                    var whenAllRetry = Task.WhenAll(taskRetry).ContinueWith(resultTask2 =>
                                    {
                                        // タスク実施結果チェック
                                        if (resultTask2.IsCompleted)
                                        {
                                            // 例外エラーが発生した場合
                                            if (resultTask2.IsFaulted)
                                            {
                                                CurrentDispatcher.Invoke(new Action(() =>
                                                {
                                                    ShowMessage.ShowErrorMessages(MessageError.E0070, default, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                                }));
                                            }
                                            else
                                            {
                                                // The retry treats any status of 400 or more the
                                                // same way, with the generic E0070 message and
                                                // without the API's ErrorMessage.
                                                if (resultRetry.StatusCode >= 400)
                                                {
                                                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultRetry.StatusCode);

                                                    CurrentDispatcher.Invoke(new Action(() =>
                                                    {
                                                        ShowMessage.ShowErrorMessages(MessageError.E0070, default, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                                    }));
                                                }
                                                else
                                                {
                                                    // A successful retry replaces the list and sets
                                                    // Totalw to the total the retry reports.
                                                    SetPropertyList(resultRetry);
                                                }
                                            }
                                            // The retry clears IsBusy when it finishes. The outer
                                            // continuation returns without clearing it while the
                                            // retry is still running.
                                            IsBusy = false;
                                        }
                                    });
                                    return;
                                }
                            }
                            else
                            {
                                // Within the limit the list is set first, so a count of 0 both
                                // clears the grid and shows the no-data message.
                                SetPropertyList(result);

                                if (result.TotalCount == 0)
                                {
                                    CurrentDispatcher.Invoke(new Action(() =>
                                    {
                                        ShowMessage.ShowErrorMessages(MessageError.E0008, default, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                    }));
                                }
                            }
                        }
                    }

                    // Clears the busy state after the error branches, the declined-limit path and
                    // the within-limit path, once any message box has been dismissed.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// result.ResponseBodyプロパティセット処理
        /// </summary>
        private void SetPropertyList(ApiResultModel result)
        {
            // 結果が空なら初期化しておく
            if ("[]".Equals(result.ResponseBody))
            {
                // The body is matched against the literal text "[]" to skip deserialization. Any
                // other body goes to JsonConvert.
                ProductsList = new List<m_products>();
                Totalw = result.TotalCount;
            }
            else
            {
                // Deserialization errors are not caught here; they propagate into the continuation
                // that called this method.
                ProductsList = JsonConvert.DeserializeObject<List<m_products>>(result.ResponseBody);
                Totalw = result.TotalCount;
            }
        }
        #endregion

        #region ダイアログクローズ
        /// <summary>
        /// ダイアログクローズ
        /// </summary>
        /// <param name="param">遷移先</param>
        public override void DialogClose(ReturnType param)
        {
            // Only a commit is validated. Other return types go straight to the base close.
            if (param == ReturnType.Commit)  //  決定
            {
                // A commit needs both a selection and a non-zero total. After a clear, Totalw is
                // 0, so a row still held in the selection cannot be committed.
                if (this._selectedProducts == null || this.Totalw == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, new string[] { "対象" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                else if (_selectedProducts.id == null)
                {
                    // A selection without an id is rejected with E0013, and the dialog stays open.
                    ShowMessage.ShowErrorMessages(MessageError.E0013, default, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                // Stored before base.DialogClose so the row is in ReturnModel when the dialog
                // closes.
                ReturnModel.DataClass = SelectedProducts;
            }
            base.DialogClose(param);
        }

        /// <summary>
        /// クリアクリック
        /// </summary>
        protected override void ClearClick(EventDeliveryModel model)
        {
            // 初期チェック 条件設定を変更しているか？
            bool changedCondition = false;
            // A non-empty text field, a set variety code, either checked box, or a non-zero total
            // counts as a change. Only then does the base clear handling run.
            if (!String.IsNullOrEmpty(_condition.product_cd)) changedCondition = true;
            if (!String.IsNullOrEmpty(_condition.product_name)) changedCondition = true;
            if (!String.IsNullOrEmpty(_condition.product_kana)) changedCondition = true;
            if (_condition.variety_code != null) changedCondition = true;
            if (this.checked_sale_flag == true) changedCondition = true;
            if (this.checked_purchase_flag == true) changedCondition = true;

            // Shown results alone count as a change, so a search made with default conditions can
            // still be cleared.
            if (this.Totalw != 0) changedCondition = true;

            if (changedCondition == true)
            {
                // The check below reads model.DialogResult. When nothing changed, the base call is
                // skipped and the model's existing DialogResult decides.
                base.ClearClick(model);
            }
            // クリア確認が はい　なら
            if (model.DialogResult == DialogResult.Yes)
            {
                // 品種条件を連携されているかどうか
                if (!IsConditonLock)
                {
                    // The order matters because VarietyCode writes into whichever condition is
                    // current. Nulling it clears the old condition's variety fields, then the new
                    // Condition is installed, and restoring the saved code on the new instance
                    // starts SetVarietyData to refill id, name and type.
                    string variety_code = VarietyCode;
                    VarietyCode = null;
                    Condition = new m_productsCondition();
                    VarietyCode = variety_code;
                }
                else
                {
                    // When the variety came from the user rather than the caller, it is dropped
                    // along with every other field.
                    VarietyCode = null;
                    Condition = new m_productsCondition();
                }

                // 取引区分を連携されているかどうか
                if (IsKubunLock)
                {
                    // If a box was checked, its property setter also nulls the matching condition
                    // flag.
                    this.checked_sale_flag = false;
                    this.checked_purchase_flag = false;
                }

                // 条件の項目を連携されているかどうか
                if (this.checked_sale_flag == true)
                {
                    // When the caller's lock is in place the checkboxes survive the clear, so each
                    // checked box writes 1 into the new Condition object.
                    _condition.sale_flag = (byte?)1;
                }

                if (this.checked_purchase_flag == true)
                {
                    _condition.purchase_flag = (byte?)1;
                }

                // 検索結果は常にクリアされる
                Totalw = 0;
                // The selection is not reset here; the Totalw check in DialogClose is what stops
                // it from being committed.
                ProductsList = new List<m_products>();

                // 決定ボタン無効化
                IsEnabled_Commit = false;
            }
        }
        #endregion

        #region 品種検索ボタン：の取得プロパティ
        /// <summary>
        /// 品種検索ボタン：コマンド
        /// </summary>
        public ViewModelCommand VarietySearchCommand
        {
            get
            {
                // Created on first access and cached. It has no can-execute predicate, so the
                // button stays enabled during a search.
                return _varietySearchCommand ?? (_varietySearchCommand = new ViewModelCommand(() =>
                        {
                            OpenRefVarietyWindow();
                        }));
            }
        }

        /// <summary>
        /// 品種検索画面 呼出処理
        /// </summary>
        private void OpenRefVarietyWindow()
        {
            // 検索初期値
            m_varietiesCondition condition = new m_varietiesCondition();
            // 品種コードが設定されていたら設定する
            if (_condition.variety_code != null)
            {
                // The current code and type seed the variety dialog's search. Without a code, the
                // dialog opens with an empty condition.
                condition.variety_code = _condition.variety_code;
                condition.variety_type = _condition.variety_type;
            }
            // 品種検索画面
            using (var vm = new Z_2_5ViewModel(condition))
            {
                // ReturnModel is read as soon as Raise returns, and the using block disposes the
                // dialog's view model afterwards.
                Messenger.Raise(new TransitionMessage(vm, "VarietySearchCommand"));

                // 決定で戻ってきたら画面に設定
                if (vm.ReturnModel.ReturnCode != null)
                    switch (vm.ReturnModel.ReturnCode)
                    {
                        case (int)ReturnType.Commit:
                            // On commit, DataClass is cast directly to m_varieties. Other return
                            // codes leave the condition unchanged.
                            m_varieties varieties = (m_varieties)vm.ReturnModel.DataClass;
                            _condition.variety_name = varieties.variety_name;
                            _condition.m_variety_id = varieties.id;
                            _condition.variety_type = varieties.variety_type;
                            _condition.variety_code = varieties.variety_code.ToString();
                            // variety_code already holds this text, so the VarietyCode setter
                            // returns early without a lookup. The explicit notifications below are
                            // what refresh the view.
                            VarietyCode = _condition.variety_code;
                            RaisePropertyChanged("VarietyCode");
                            RaisePropertyChanged("Condition");
                            break;
                    }
            }
        }
        #endregion

        #region 品種情報取得API
        /// <summary>
        /// 品種取得API
        /// </summary>
        /// <remarks>品種コードが手入力された場合の処理</remarks>
        private void SetVarietyData()
        {
            // このメソッドが呼ばれるときは必ずVarietyCodeは値が入ってる状態なので条件は不要。
            if (IsBusy) { return; }

            // While a search or lookup holds IsBusy, a typed code is stored but not looked up, so
            // id, name and type keep their previous values.
            CommonUtility util = new CommonUtility();
            m_varieties model = new m_varieties();

            // Set on the calling thread before the task, so a second code change returns at the
            // IsBusy check above.
            IsBusy = true;
            var task = Task.Run(async () =>
            {
                // 品種を取得
                model = await util.GetVarietyByCodeAsync(_condition.variety_code);
            });

            // タスク後処理
            var whenAll = Task.WhenAll(task).ContinueWith(resulTask =>
            {
                if (resulTask.IsCompleted && !resulTask.IsFaulted)
                {
                    // When the lookup returns null, the condition keeps the typed code and its
                    // earlier id, name and type.
                    if (model != null)
                    {
                        _condition.m_variety_id = model.id;
                        _condition.variety_name = model.variety_name;
                        _condition.variety_type = model.variety_type;
                        // Writing the returned code back can change its text when the typed text
                        // differs from the returned code's ToString. The VarietyCode setter then
                        // calls SetVarietyData again, which returns at its IsBusy check because
                        // IsBusy is cleared only after this block.
                        _condition.variety_code = model.variety_code.ToString();
                        VarietyCode = _condition.variety_code;
                        RaisePropertyChanged("VarietyCode");
                    }
                }
                // Cleared whether the lookup succeeded, faulted or found nothing.
                IsBusy = false;
            });
        }
        #endregion

        #region 品種情報取得API(カスタマイズ)
        /// <summary>
        /// 品種取得API(カスタマイズ)
        /// </summary>
        /// <remarks>品種コードではなくIDで検索する</remarks>
        private void SetVarietyId(int? variety_id)
        {
            VarietiesServices services = new VarietiesServices();
            ApiResultModel result = new ApiResultModel();
            m_varietiesCondition condition = new m_varietiesCondition();
            // The cast throws for a null id. The constructor calls this only after checking
            // m_variety_id > 0, which is false for null.
            condition.id = (int)variety_id;

            var task = Task.Run(async () =>
            {
                // This lookup and the constructor's search run at the same time, and each
                // continuation clears IsBusy when it finishes.
                IsBusy = true;
                result = await services.GetVarietiesListAsync(condition);
            });

            // タスク後処理
            var whenAll = Task.WhenAll(task).ContinueWith(resultTask =>

            {
                // タスク実施結果チェック
                if (resultTask.IsCompleted)
                {
                    // Only a non-empty body reporting exactly one row fills the condition. Zero or
                    // several matches leave the condition as the caller passed it.
                    if (!"[]".Equals(result.ResponseBody))
                    {
                        if (result.TotalCount == 1)
                        {
                            List<m_varieties> models = JsonConvert.DeserializeObject<List<m_varieties>>(result.ResponseBody);
                            _condition.m_variety_id = models[0].id;
                            _condition.variety_name = models[0].variety_name;
                            _condition.variety_type = models[0].variety_type;
                            _condition.variety_code = models[0].variety_code.ToString();
                            // The setter finds the code already stored on the line above and
                            // returns early, so no SetVarietyData lookup runs; the notification is
                            // raised explicitly.
                            VarietyCode = models[0].variety_code.ToString();
                            RaisePropertyChanged("VarietyCode");
                        }
                    }
                }
                // Cleared however the request ended.
                IsBusy = false;
            });
        }
        #endregion
    }
}

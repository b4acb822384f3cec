/*
 * Backs the product edit screen: it loads a product by id, or builds a blank or copied one, and
 * keeps the tax combo selections, the price-matrix rows, the width-function panels and the length
 * fields in step with that product. It saves or deletes the product through ProductsServices.
 * Initialize reads system settings from the login info and loads the tax lists and category names
 * in parallel. It then either fetches an existing product through SearchProductAsync and
 * SetProducts or fills new-entry defaults. The product object in _m_productsCondition is shared by
 * the commands, setters and server calls, and whenever it is replaced SetListner has to run again
 * so field edits keep refreshing the save buttons. Server calls run in Task.Run with a
 * ContinueWith that reports status 400 and above through CurrentDispatcher, and results go back to
 * the opening screen through SetReturnProperty.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using static PeldeRel.Enums.SystemSettingEnum;
using PeldeRel.Service;
using System.Threading.Tasks;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4_1_2画面のロジックを保持するViewModel。
    /// </summary>
    public class Y_4_1_2ViewModel : ViewModelBase
    {
        #region 定数
        /// <summary>商品画面 ウィンドウ名 </summary>
        private const string myWindowName = "Y_4_1_2";
        /// <summary>商品画面 ウィンドウ名 </summary>
        private const string referenceWindowName = "Y_4_1_2_";
        #endregion

        #region プロパティ

        /// <summary>
        /// Display labels filled from system settings in Initialize: the two product aggregate
        /// names and the three cost tab names. The three CostPrice names carry the same text as the
        /// cost names.
        /// </summary>
        private string _productMaster1Names;
        private string _productMaster2Names;
        private string _costName1;
        private string _costName2;
        private string _costName3;
        private string _costPriceName1;
        private string _costPriceName2;
        private string _costPriceName3;
        /// <summary>
        /// Tax combo sources. Both hold a Dictionary&lt;string,string&gt; built by
        /// GetComboBoxSource, keyed by tax id as text, and the selection setters cast them to
        /// IDictionary, so they must be loaded before a raw key is assigned to a selection.
        /// </summary>
        private object _taxKubunList;
        private object _taxKubunListSales;
        /// <summary>
        /// Id of the tax whose default_flag is 1, set in GetComboBoxSource. It stays null when no
        /// tax is marked, and it is used to preselect a tax when a new entry starts or when sales
        /// or purchase is ticked.
        /// </summary>
        private int? _defult_tax_rate_kubun;
        /// <summary>
        /// Current combo selections, kept as KeyValuePair&lt;string,string&gt; entries of the lists
        /// above. The setters write the matching int kubun onto the product at the same time.
        /// </summary>
        private object _selectedSalesTaxRateKubun;
        private object _selectedPurchaseTtaxRateKubun;
        /// <summary>
        /// Set to true only after ExistsVarieties has loaded a variety, so the next SetLengths
        /// takes the master lengths over the product's own values. SetLengths sets it back to false
        /// when it finishes.
        /// </summary>
        private bool _isChanged;
        /// <summary>
        /// The product being edited. Constructors may set its id or SlipRowNo, or replace it with a
        /// deep copy, before Initialize runs. Loading, saving and the continue command each replace
        /// the whole instance.
        /// </summary>
        private Models.Conditions.m_productsCondition _m_productsCondition = new Models.Conditions.m_productsCondition();
        /// <summary>
        /// Price-matrix rows. Saving and the matrix dialog read only element 0, so MatrixClear or
        /// SetProducts must have supplied a row before either of them runs.
        /// </summary>
        private List<m_product_price_matrixesCondition> _m_product_price_matrixesCondition = new List<m_product_price_matrixesCondition>();
        private List<m_category_names> _m_category_names = new List<m_category_names>();
        /// <summary>
        /// Product code as last loaded, copied or saved. ExistsProducts skips its lookup while the
        /// entered code still equals this value, and it passes this value to VerifyUnusedProductCd
        /// when the code has been changed.
        /// </summary>
        private string OriginProductCode;
          /// <summary>
          /// Name of the opening screen. It forms the first part of the CurrentProperties key that
          /// SetReturnProperty writes, and it stays empty when the parameterless constructor is
          /// used.
          /// </summary>
          private string parentWindowName = string.Empty;
        /// <summary>
        /// Starts as Cancel and becomes Renew after a save outside a dialog. CloseCommand returns
        /// this value, and the delete and new-tab checks allow those actions in the insert modes
        /// only once it is Renew.
        /// </summary>
        private int _returnType = (int)SystemSettingEnum.ReturnType.Cancel;
        /// <summary>
        /// Matches the height that Initialize restores when the cost function is on.
        /// </summary>
        private int _costHeight = 45;
        private bool _isCostVisible;
        private bool _isPriceMatrixVisible;
        private bool _isWidthFunctionVisible;
        /// <summary>
        /// The three width-function panels start visible. SetVarieties narrows them to the group
        /// that matches variety_type, or hides all of them.
        /// </summary>
        private bool _isCrossVisible = true;
        private bool _isCoreVisible = true;
        private bool _isTileVisible = true;
        private m_suppliersCondition _supplierCondition;
        private ICommand _grdmatrix_Loaded;
        private int? _variety_Id;
        /// <summary>
        /// Both are true unless the five-argument constructor locks a category for a new entry. A
        /// locked category also makes ExistsProducts reject an existing product whose matching flag
        /// is 0.
        /// </summary>
        private bool _salesFlagEnabled = true;
        private bool _purchaseFlagEnabled = true;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// Leaves ProcessingFlag unset and never calls Initialize, so this constructor loads no
        /// settings or data.
        /// </summary>
        public Y_4_1_2ViewModel()
        {
            // Captured on the creating thread. The ContinueWith callbacks later use it to show
            // message boxes on that thread.
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The id names the product to load. Initialize fetches it when the id is greater than 0,
        /// while null or 0 opens a blank entry.
        /// </summary>
        public Y_4_1_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
        {
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            this._m_productsCondition.id = paramId;
            this.parentWindowName = paramParentName;

            Initialize();
        }
        /// <summary>
        /// Runs the three-argument constructor first, so Initialize has already started its
        /// background loads when the flags below are set. In the two insert modes a true argument
        /// ticks that category and disables its check box. In every other mode both arguments are
        /// ignored.
        /// </summary>
        public Y_4_1_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName,Boolean isSalesRelated,Boolean isPurchaseRelated) : this(paramProcessingFlag, paramId, paramParentName)
        {
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            if (this.ProcessingFlag == (int)ProcessingEnum.Insert || this.ProcessingFlag == (int)ProcessingEnum.ReferenceInsert)
            {
                if (isSalesRelated)
                {
                    // Going through the SaleFlagChecked setter means a null retail price is turned
                    // into zero prices and the default sales tax, as for a manual tick.
                    this.SaleFlagChecked = true;
                     this.SalesFlagEnabled = false;
                }
                if (isPurchaseRelated)
                {
                    this.PurchaseFlagChecked = true;
                    this.PurchaseFlagEnabled = false;

                }
                
            }
        }

        /// <summary>
        /// Same as the three-argument form, but it also stores SlipRowNo on the product.
        /// SetProducts and SaveProduct carry this value over each time they replace the product
        /// object.
        /// </summary>
        public Y_4_1_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName, int? paramSlipRowNo = null)
        {
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            this._m_productsCondition.id = paramId;
            this.parentWindowName = paramParentName;
            this._m_productsCondition.SlipRowNo = paramSlipRowNo;

            Initialize();
        }

        /// <summary>
        /// Builds a new entry from an existing product, as OpenNewParamTab does. The product is
        /// deep-copied, so edits here do not reach the caller's object, and OriginProductCode takes
        /// the copy's code.
        /// </summary>
        public Y_4_1_2ViewModel(int? paramProcessingFlag, string paramParentName, m_productsCondition param)
        {
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            this._m_productsCondition = (m_productsCondition)param.DeepCopy();
            this.OriginProductCode = this.ProductsCondition.product_cd;
            // The price matrix gets its own deep copy, so the copied row stays separate from the
            // source screen's row.
            if (param.m_product_price_matrix != null)
            {
                _m_productsCondition.m_product_price_matrix = (m_product_price_matrixesCondition)param.m_product_price_matrix.DeepCopy();
            }
            // Clearing the id makes Initialize take the new-entry branch (id > 0 is false for
            // null), so the copied fields stay in place and no fetch by id happens.
            _m_productsCondition.id = null;
            this.parentWindowName = paramParentName;
            Initialize();
        }
        #endregion

        #region 初期化
        /// <summary>
        /// Common Initialize
        /// </summary>
        public override void Initialize()
        {
            // The parameterless constructor leaves ProcessingFlag null, so nothing is loaded in
            // that case.
            if (ProcessingFlag == null)
            {
                return;
            }
            // Started without being awaited, so it runs alongside the rest of Initialize.
            Task.Run(() => AfterOpenReadOnlyCheck("保存"));

                // IsBusy stays true until the continuation below finishes, or, for an existing
                // product, until the SearchProductAsync continuation ends. The commands that check
                // IsBusy ignore clicks during that time.
                IsBusy = true;
            CommonUtility util = new CommonUtility();

            // システム設定情報を画面にセットする
            Models.m_login_users loginInfo = (Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            //原価機能によって原価テーブルの高さを設定
            if (loginInfo.m_system_setting.cost_function_flag == 0)
            {
                // A cost_function_flag of 0 collapses the cost table to height 0 and hides it. Any
                // other value restores the height of 45 that the field starts with.
                this.CostHeight = 0;
                this.IsCostVisible = false;
            }
            else
            {
                this.CostHeight = 45;
                this.IsCostVisible = true;
            }
            //単価マトリクス機能によって入力欄を有効、または無効にする
            if (loginInfo.m_system_setting.price_matrix_flag == 0)
            {
                // A price_matrix_flag of 0 hides the matrix input. The same flag value is later
                // sent with the save request through IsPriceMatrixVisible.
                IsPriceMatrixVisible = false;
            }
            else
            {
                IsPriceMatrixVisible = true;
            }
            //商品分類設定に応じて入力欄の表示名を設定
            ProductMaster1Names = loginInfo.m_system_setting.product_aggregate_name1;
            ProductMaster2Names = loginInfo.m_system_setting.product_aggregate_name2;
            CostName1 = loginInfo.m_system_setting.cost_tab_name1;
            CostName2 = loginInfo.m_system_setting.cost_tab_name2;
            CostName3 = loginInfo.m_system_setting.cost_tab_name3;
            // string.Format with "{0}" gives the same text as the cost name, or an empty string
            // when the name is null.
            CostPriceName1 = string.Format("{0}", CostName1);
            CostPriceName2 = string.Format("{0}", CostName2);
            CostPriceName3 = string.Format("{0}", CostName3);

            // OpenNewParamTab reads openParam.windowName to find the view and view-model types,
            // and it throws if the name was never set.
            OpenWindowParameter openParams = new OpenWindowParameter();
            openParams.id = null;
            openParams.windowName = myWindowName;
            this.openParam = openParams;

            // The tax lists and the category names load in parallel. The continuation below waits
            // for both of them.
            Task TaxKubunTask = Task.Run(async () =>
            {
                // 税区分
                await GetComboBoxSource(util);
            });
            CategoryNamesServices category = new CategoryNamesServices();
            ApiResultModel categoryResult = new ApiResultModel();
            Task CategoryTask = Task.Run(async () =>
            {
                categoryResult = await category.GetCategoryNamesAllAsync(0);
            });
            // The task from WhenAll fails if either load threw. That path shows the data-fetch
            // error and clears IsBusy without filling any defaults.
            Task.WhenAll(TaxKubunTask, CategoryTask).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0033, new string[] { "データの取得" }, System.Windows.Forms.MessageBoxDefaultButton.Button1));
                        IsBusy = false;
                    }
                    else
                    {
                        

                        // An id above 0 means an existing product. SearchProductAsync fetches it,
                        // and SetProducts runs the listener, variety and IsChanged steps itself,
                        // so this branch returns without repeating them.
                        if (ProductsCondition.id > 0)
                        {
                            SearchProductAsync();
                            return;
                        }
                        else
                        {
                            // A null created_at marks a product that carries no server timestamp.
                            // For such a product sales is ticked and the four sale and retail
                            // prices start at 0, while a copied product that has created_at keeps
                            // its values.
                            if (null == this._m_productsCondition.created_at)
                            {
                                this.SaleFlagChecked = true;

                                this.ProductsCondition.retail_price_unit_price_tax_excluded = 0;
                                this.ProductsCondition.retail_price_unit_price_tax_included = 0;
                                this.ProductsCondition.sale_price_tax_excluded = 0;
                                this.ProductsCondition.sale_price_tax_included = 0;
                            }

                            //単価マトリクスのクリア
                            MatrixClear();

                            // A matrix carried in by the copy constructor replaces the blank row
                            // 0, after SplitPriceMatrxies has run on it as SetProducts also does.
                            if (this.ProductsCondition.m_product_price_matrix != null)
                            {
                                this.ProductsCondition.m_product_price_matrix.SplitPriceMatrxies();
                                mProductPriceMatrixesList[0] = ProductsCondition.m_product_price_matrix;
                            }

                            // Sales tax keeps the product's own kubun, or else preselects the
                            // default. For example, with no kubun and a default id of 3, key "3"
                            // is found and handed to the setter, which stores that pair and sets
                            // sales_tax_rate_kubun to 3.
                            if (this.TaxKubunListSales != null)
                            {
                                if (_m_productsCondition.sales_tax_rate_kubun != null)
                                {
                                    this.SelectedSalesTaxRateKubun = _m_productsCondition.sales_tax_rate_kubun;
                                }
                                else
                                {
                                    var taxList = ((IDictionary<string, string>)this.TaxKubunListSales).Where(x => x.Key == this._defult_tax_rate_kubun.ToString());
                                    if (taxList != null)
                                    {
                                        var taxKeyValuePair = taxList.FirstOrDefault();
                                        this.SelectedSalesTaxRateKubun = taxKeyValuePair.Key;
                                    }
                                }
                            }
                            // Purchase tax is only restored from the product. Unlike sales, no
                            // default is chosen here.
                            if (this.TaxKubunList != null)
                            {
                                if (_m_productsCondition.purchase_tax_rate_kubun != null)
                                {
                                    this.SelectedPurchaseTaxRateKubun = _m_productsCondition.purchase_tax_rate_kubun;
                                }
                            }

                            // A new entry with neither registration box ticked gets main
                            // registration, so one of the two boxes is set before the user edits.
                            if (_m_productsCondition.temporary_registrationChecked == false && _m_productsCondition.main_registrationChecked == false)
                            {
                                this.ProductsCondition.main_registrationChecked = true;
                            }
                        }

                        // SetListner binds to the ProductsCondition instance present now.
                        // SetVarieties then sets the width panels and may load lengths.
                        SetListner();
                        //バリエーション設定
                        SetVarieties();

                        // The defaults above went through setters that mark the product as
                        // changed. Clearing IsChanged keeps IsEditing false until the user edits,
                        // so ContinueToSaveCommand does not ask to discard them.
                        ProductsCondition.IsChanged = false;
                        IsBusy = false;
                    }
                }
            });
        }
        #endregion

        #region 公開コマンド
        /// <summary>
        /// 画面ロード時に実行するコマンド。
        /// </summary>
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// 画面ロード時に実行するコマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (this._loadedCommand == null)
                {
                    this._loadedCommand = new ViewModelCommand(
                        () =>
                        {
                            // Skipped while Initialize or a load is running, so a supplier result
                            // left in CurrentProperties is applied on a later Loaded.
                            if (IsBusy)
                            {
                                return;
                            }
                            // The key uses the parent|child form that SetReturnProperty writes.
                            // Here this screen is the parent and the screen named after the bar is
                            // the child.
                            var suplierParamName = myWindowName + "|Y_2_1_2";
                            if (PeldeRelWindow.CurrentProperties.Contains(suplierParamName))
                            {
                                CommonPageDataCollection col = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[suplierParamName];
                                // A supplier is applied only when ReturnCode is 1 and a supplier
                                // object is present. The key is then removed so the same selection
                                // is not applied again on a later load.
                                if (col != null && col.ReturnCode != null && col.ReturnCode == 1 && col.DataClass != null)
                                {
                                    m_suppliers supplier = (m_suppliers)col.DataClass;
                                    this.ProductsCondition.standard_supplier_id = supplier.id;
                                    this.ProductsCondition.standard_supplier_code = supplier.supplier_cd;
                                    this.ProductsCondition.standard_supplier_name = supplier.supplier_name;

                                    PeldeRelWindow.CurrentProperties.Remove(suplierParamName);

                                }
                            }

                        });
                }
                return this._loadedCommand;
            }

        }

        /// <summary>
        /// 保存ボタン押下時の処理
        /// </summary>
        private void SaveButtonAction(bool isReturnToPrevScreen, bool isForceClose)
        {
            // The operation log entry is written before the IsBusy check, so a click that is then
            // ignored is still logged.
            AddOperationLog(myWindowName, "Save", this.FormTitle + "登録");
            if (!IsBusy)
            {
                // LostFocusSearchingList holds the names of lookups that are still running;
                // SearchProductAsync and ExistsProducts add the product-code entry. Saving is
                // refused and the pending names are listed until those lookups finish.
                if (LostFocusSearchingList.Count() != 0)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0142, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                SaveProduct(isReturnToPrevScreen, isForceClose);
            }
        }

        //保存
        private ViewModelCommand _saveCommand;
        /// <summary>
        /// 保存コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (this._saveCommand == null)
                {
                    this._saveCommand = new ViewModelCommand(
                        () =>
                        {
                            // Save keeps the screen open after a successful save
                            // (isReturnToPrevScreen true). The command is enabled only while the
                            // product passes IsRegistValid and the base IsCanControlCheck agrees,
                            // and RaiseCanExecuteChanged makes the view ask again.
                            SaveButtonAction(true, false);
                        },
                        () => { return IsCanExecuteConditionSave() && IsCanControlCheck(); });
                }
                return this._saveCommand;
            }
        }
        /// <summary>
        /// 続けて入力フラグ
        /// </summary>
        private ViewModelCommand _continueToSaveCommand;
        /// <summary>
        /// 続けて入力フラグのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand ContinueToSaveCommand
        {
            get
            {
                if (this._continueToSaveCommand == null)
                {
                    this._continueToSaveCommand = new ViewModelCommand(
                        () =>
                        {
                            // The user is asked before anything is discarded, but only when
                            // IsEditing reports unsaved edits.
                            if (IsEditing() && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == System.Windows.Forms.DialogResult.No)
                            {
                                return;
                            }
                            // 画面を初期状態にリセットする。
                            this.ProductsCondition = new Models.Conditions.m_productsCondition();
                            // Passing a fresh object through SetProducts resets the check boxes
                            // from its empty int flags, rebinds the listener and clears IsChanged,
                            // the same way a loaded product is handled.
                            this.SetProducts(JsonConvert.SerializeObject(this.ProductsCondition));
                            this.OriginProductCode= this.ProductsCondition.product_cd;
                            
                            // Initialize runs again with a null id, so the new-entry branch fills
                            // the defaults and the tax lists are rebuilt. ProcessingFlag itself is
                            // not changed here.
                            this.Initialize();

                            RaiseCanExecuteChanged();
                        },
                        () => { return IsEnabledExtraSaveButton && IsCanControlCheck(); });
                }
                return this._continueToSaveCommand;
            }
        }
        /// <summary>
        /// 保存コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        private ViewModelCommand _saveAndCloseCommand;
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (this._saveAndCloseCommand == null)
                {
                    this._saveAndCloseCommand = new ViewModelCommand(
                        () =>
                        {
                            // Closes the window after a successful save (isForceClose). It needs
                            // the same validity as SaveCommand, and it is disabled when the screen
                            // was opened as a dialog.
                            SaveButtonAction(false, true);
                        },
                        () => { return IsEnabledExtraSaveButton && IsCanExecuteConditionSave() && IsCanControlCheck(); });
                }
                return this._saveAndCloseCommand;
            }
        }

        public bool IsEnabledExtraSaveButton
        {
            get
            {
                // False when IsFromDialog is set, which disables ContinueToSaveCommand and
                // SaveAndCloseCommand and leaves only SaveCommand inside a dialog.
                if (this.IsFromDialog)
                {
                    return false;
                }
                return true;
            }


        }

        //削除
        private ViewModelCommand _deleteCommand;
        /// <summary>
        /// 削除コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (this._deleteCommand == null)
                {
                    this._deleteCommand = new ViewModelCommand(
                        () =>
                        {
                            // The log entry is written on every click. DeleteProducts itself still
                            // asks for confirmation and skips a product that has no id.
                            AddOperationLog(myWindowName, "Delete", this.FormTitle + "削除");
                            if (!IsBusy)
                            {
                                DeleteProducts();
                            }
                        },
                        () => { return IsCanExecuteDeleteCheck() && IsCanControlCheck(); });
                }
                return this._deleteCommand;
            }
        }

        private bool IsCanExecuteDeleteCheck()
        {
            // In the two insert modes deleting is allowed only after a save has set _returnType to
            // Renew, and in every other mode it is allowed. For example, a fresh entry returns
            // false until SaveProduct succeeds, and SaveProduct then refreshes the delete command.
            if (this.ProcessingFlag == (int)ProcessingEnum.Insert || this.ProcessingFlag == (int)ProcessingEnum.ReferenceInsert)
            {
                //新規登録モード
                if (this._returnType == (int)SystemSettingEnum.ReturnType.Renew)
                {
                    //更新実施後
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        //閉じる
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// 閉じるコマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (this._closeCommand == null)
                {
                    this._closeCommand = new ViewModelCommand(() =>
                    {
                        // The parent is told what happened: Cancel when nothing was saved, Renew
                        // after a save. After a save ProcessingFlag becomes Reference, so the
                        // window is then closed under referenceWindowName instead of myWindowName.
                        SetReturnProperty(this._returnType, this.ProcessingFlag);
                        if (this.ProcessingFlag == (int)ProcessingEnum.ReferenceInsert || this.ProcessingFlag == (int)ProcessingEnum.Insert)
                        {
                            CloseClick(myWindowName);
                        }
                        else
                        {
                            CloseClick(referenceWindowName);
                        }
                    });
                }
                return this._closeCommand;
            }
        }
        /// <summary>
        /// 選択編集中か判断する
        /// </summary>
        public override bool IsEditing()
        {
            // A null product counts as not editing; otherwise the product's own IsChanged flag
            // decides.
            return this.ProductsCondition != null ? this.ProductsCondition.IsChanged == true : false;
        }

        //①商品コードがフォーカスアウトされたら既存データチェックを行う
        private ViewModelCommand _existsProductsCommand;
        /// <summary>
        /// 商品コードがフオーカスアウトしたら入力されたデータでホスト検索を行うコマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand ExistsProductsCommand
        {
            get
            {
                if (this._existsProductsCommand == null)
                {
                    this._existsProductsCommand = new ViewModelCommand(
                        () =>
                        {
                            // Runs when the product-code field loses focus, and is ignored while
                            // busy.
                            if (!IsBusy)
                            {
                                ExistsProducts();

                            }
                        });
                }
                return this._existsProductsCommand;
            }

        }

        //単価マトリクス入力 単価マトリクス入力ボタン押下時のアクション
        private ViewModelCommand _matrixSetCommand;
        /// <summary>
        /// 単価マトリクス入力音コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand MatrixSetCommand
        {
            get
            {

                if (this._matrixSetCommand == null)
                {
                    this._matrixSetCommand = new ViewModelCommand(
                        () =>
                        {
                            // Opens the matrix dialog on row 0 and copies back only the column and
                            // row names it returns.
                            this.OpenRefMatrixWindow();
                        });
                }
                return this._matrixSetCommand;
            }

        }

        //単価マトリクスクリア 単価マトリクスクリアボタン押下時のアクション
        private ViewModelCommand _matrixClearCommand;
        /// <summary>
        /// 単価マトリクスクリアコマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand MatrixClearCommand
        {
            get
            {
                if (this._matrixClearCommand == null)
                {
                    this._matrixClearCommand = new ViewModelCommand(
                        () =>
                        {
                            var result = ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0003, new string[] { "表示している単価マトリクス", "クリア" });

                            // The matrix is cleared only after a Yes answer. The save commands are
                            // then asked again because the matrix rows have been replaced.
                            if (result == System.Windows.Forms.DialogResult.Yes)
                            {
                                //単価マトリクスクリア
                                MatrixClear();
                                RaiseCanExecuteChanged();
                            }
                        });
                }
                return this._matrixClearCommand;
            }
        }

        //単位 参照ボタン押下時のアクション
        private ViewModelCommand _unitSearchCommand;
        /// <summary>
        /// 参照ボタン押下時のアクション音コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand UnitSearchCommand
        {
            get
            {
                if (this._unitSearchCommand == null)
                {
                    this._unitSearchCommand = new ViewModelCommand(
                        () =>
                        {
                            // Mode 1 fills the product's unit, and the purchase-unit command below
                            // uses mode 2 on the same selection screen.
                            this.OpenRefUnitWindow(1);
                        });
                }
                return this._unitSearchCommand;
            }
        }
        //発注単位 参照ボタン押下時のアクション
        private ViewModelCommand _purchaseUnitSearchCommand;
        /// <summary>
        /// 発注単位コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand PurchaseUnitSearchCommand
        {
            get
            {
                if (this._purchaseUnitSearchCommand == null)
                {
                    this._purchaseUnitSearchCommand = new ViewModelCommand(
                        () =>
                        {
                            this.OpenRefUnitWindow(2);
                        });
                }
                return this._purchaseUnitSearchCommand;
            }
        }

        //商品集計分類１ 参照ボタン押下時のアクション
        private ViewModelCommand _productsAggregationCategories1SearchCommand;
        /// <summary>
        /// 商品集計分類１参照コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand ProductsAggregationCategories1SearchCommand
        {
            get
            {

                if (this._productsAggregationCategories1SearchCommand == null)
                {
                    this._productsAggregationCategories1SearchCommand = new ViewModelCommand(
                        () =>
                        {
                            // 5 and 6 serve both as the category name_type sent to the selection
                            // screen and as the choice of which aggregate field gets the result.
                            this.OpenRefProductsAggregationCategoriesWindow(5);
                        });
                }
                return this._productsAggregationCategories1SearchCommand;
            }
        }
        //商品集計分類２ 参照ボタン押下時のアクション
        private ViewModelCommand _productsAggregationCategories2SearchCommand;
        /// <summary>
        /// 商品集計分類２参照コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand ProductsAggregationCategories2SearchCommand
        {
            get
            {
                if (this._productsAggregationCategories2SearchCommand == null)
                {
                    this._productsAggregationCategories2SearchCommand = new ViewModelCommand(
                        () =>
                        {
                            this.OpenRefProductsAggregationCategoriesWindow(6);
                        });
                }
                return this._productsAggregationCategories2SearchCommand;
            }
        }
        //メーカー先 参照ボタン押下時のアクション
        private ViewModelCommand _makerSearchCommand;
        /// <summary>
        /// メーカー先コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand MakerSearchCommand
        {
            get
            {
                if (this._makerSearchCommand == null)
                {
                    this._makerSearchCommand = new ViewModelCommand(
                        () =>
                        {
                            this.OpenRefMakerWindow();
                        });
                }
                return this._makerSearchCommand;
            }
        }

        //消去 参照ボタン押下時のアクション
        private ViewModelCommand _eraseUnitCommand;
        /// <summary>
        /// 消去コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand EraseUnitCommand
        {
            get
            {
                if (this._eraseUnitCommand == null)
                {
                    this._eraseUnitCommand = new ViewModelCommand(
                        () =>
                        {
                            // Each erase command clears an id and its display text on the product.
                            // All of them are ignored while busy.
                            if (!IsBusy)
                            {
                                EraseUnit();
                            }
                        });
                }
                return this._eraseUnitCommand;
            }

        }
        //消去 参照ボタン押下時のアクション
        private ViewModelCommand _eraseMakerCommand;
        /// <summary>
        /// メーカー消去コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand EraseMakerCommand
        {
            get
            {
                if (this._eraseMakerCommand == null)
                {
                    this._eraseMakerCommand = new ViewModelCommand(
                        () =>
                        {
                            if (!IsBusy)
                            {
                                EraseMaker();
                            }
                        });
                }
                return this._eraseMakerCommand;
            }

        }
        //消去 参照ボタン押下時のアクション
        private ViewModelCommand _eraseAggregate1Command;
        /// <summary>
        /// 商品集計１消去参照ボタン押下時のアクション音コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand EraseAggregate1Command
        {
            get
            {
                if (this._eraseAggregate1Command == null)
                {
                    this._eraseAggregate1Command = new ViewModelCommand(
                        () =>
                        {
                            if (!IsBusy)
                            {
                                EraseAggregate1();
                            }
                        });
                }
                return this._eraseAggregate1Command;
            }

        }
        //消去 参照ボタン押下時のアクション
        private ViewModelCommand _eraseAggregate2Command;
        /// <summary>
        /// 商品集計２消去参照ボタン押下時のアクション音コマンドのパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand EraseAggregate2Command
        {
            get
            {
                if (this._eraseAggregate2Command == null)
                {
                    this._eraseAggregate2Command = new ViewModelCommand(
                        () =>
                        {
                            if (!IsBusy)
                            {
                                EraseAggregate2();
                            }
                        });
                }
                return this._eraseAggregate2Command;
            }

        }
        //発注単位の消去
        private ViewModelCommand _erasePurchaseUnitCommand;
        /// <summary>
        /// 発注単位消去のパブリック プロパティへのアクセスを提供。
        /// </summary>
        public ViewModelCommand ErasePurchaseUnitCommand
        {
            get
            {
                if (this._erasePurchaseUnitCommand == null)
                {
                    this._erasePurchaseUnitCommand = new ViewModelCommand(
                        () =>
                        {
                            if (!IsBusy)
                            {
                                ErasePurchaseUnit();
                            }
                        });
                }
                return this._erasePurchaseUnitCommand;
            }

        }
        #endregion
        #region プロパティ
        public m_productsCondition ProductsCondition
        {
            get { return _m_productsCondition; }
            set
            {
                // Compared by reference, so only a different instance gets past this check.
                if (_m_productsCondition == value)
                    return;

                _m_productsCondition = value;
                // A new product re-syncs the combo selections from its kubun values once the lists
                // are loaded. A null kubun leaves the previous selection as it was.
                if (this.TaxKubunListSales != null)
                {
                    if (_m_productsCondition.sales_tax_rate_kubun != null)
                    {
                        this.SelectedSalesTaxRateKubun = _m_productsCondition.sales_tax_rate_kubun;
                    }
                }
                if (this.TaxKubunList != null)
                {
                    if (_m_productsCondition.purchase_tax_rate_kubun != null)
                    {
                        this.SelectedPurchaseTaxRateKubun = _m_productsCondition.purchase_tax_rate_kubun;
                    }
                }

                // Variety_Id is raised as well because it reads through this object. The listener
                // from SetListner stays on the old instance, so callers run SetListner again after
                // replacing it.
                RaisePropertyChanged();
                RaisePropertyChanged("Variety_Id");
            }
        }
        public List<m_product_price_matrixesCondition> mProductPriceMatrixesList
        {
            get { return _m_product_price_matrixesCondition; }
            set
            {
                // Only assigning a new list raises a change. Replacing element 0 in place, as
                // SetProducts and the copy path do, raises nothing by itself.
                if (_m_product_price_matrixesCondition == value)
                    return;

                _m_product_price_matrixesCondition = value;
                RaisePropertyChanged();
            }
        }
        public string ProductMaster1Names
        {
            get
            {
                return _productMaster1Names;
            }
            set
            {
                if (_productMaster1Names == value)
                    return;

                _productMaster1Names = value;
                RaisePropertyChanged();
            }
        }


        public string ProductMaster2Names
        {
            get
            {
                return _productMaster2Names;
            }
            set
            {
                if (_productMaster2Names == value)
                    return;

                _productMaster2Names = value;
                RaisePropertyChanged();
            }
        }

        public bool IsCostVisible
        {
            get { return _isCostVisible; }
            set
            {
                if (_isCostVisible == value)
                    return;

                _isCostVisible = value;
                RaisePropertyChanged();
            }
        }
        public int CostHeight
        {
            get { return _costHeight; }
            set
            {
                if (_costHeight == value)
                    return;

                _costHeight = value;
                RaisePropertyChanged();
            }
        }
        public bool IsPriceMatrixVisible
        {
            get { return _isPriceMatrixVisible; }
            set
            {
                if (_isPriceMatrixVisible == value)
                    return;

                _isPriceMatrixVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsWidthFunctionVisible
        {
            get { return _isWidthFunctionVisible; }
            set
            {
                if (_isWidthFunctionVisible == value)
                    return;

                _isWidthFunctionVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsCrossVisible
        {
            get { return _isCrossVisible; }
            set
            {
                if (_isCrossVisible == value)
                    return;

                _isCrossVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsCoreVisible
        {
            get { return _isCoreVisible; }
            set
            {
                if (_isCoreVisible == value)
                    return;

                _isCoreVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsTileVisible
        {
            get { return _isTileVisible; }
            set
            {
                if (_isTileVisible == value)
                    return;

                _isTileVisible = value;
                RaisePropertyChanged();
            }
        }
        public string CostName1
        {
            get
            {
                return _costName1;
            }
            set
            {
                if (_costName1 == value)
                    return;

                _costName1 = value;
                RaisePropertyChanged();
            }
        }
        public string CostName2
        {
            get
            {
                return _costName2;
            }
            set
            {
                if (_costName2 == value)
                    return;

                _costName2 = value;
                RaisePropertyChanged();
            }
        }
        public string CostName3
        {
            get
            {
                return _costName3;
            }
            set
            {
                if (_costName3 == value)
                    return;

                _costName3 = value;
                RaisePropertyChanged();
            }
        }
        public string CostPriceName1
        {
            get
            {
                return _costPriceName1;
            }
            set
            {
                if (_costPriceName1 == value)
                    return;

                _costPriceName1 = value;
                RaisePropertyChanged();
            }
        }
        public string CostPriceName2
        {
            get
            {
                return _costPriceName2;
            }
            set
            {
                if (_costPriceName2 == value)
                    return;

                _costPriceName2 = value;
                RaisePropertyChanged();
            }
        }
        public string CostPriceName3
        {
            get
            {
                return _costPriceName3;
            }
            set
            {
                if (_costPriceName3 == value)
                    return;

                _costPriceName3 = value;
                RaisePropertyChanged();
            }
        }
        public object TaxKubunList
        {
            get
            {
                return _taxKubunList;
            }
            set
            {
                // Compared by reference, so assigning a new dictionary raises a change even when
                // its entries are the same.
                if (_taxKubunList != value)
                {
                    _taxKubunList = value;
                    RaisePropertyChanged();
                }
            }
        }

        public object TaxKubunListSales
        {
            get
            {
                return _taxKubunListSales;
            }
            set
            {
                if (_taxKubunListSales != value)
                {
                    _taxKubunListSales = value;
                    RaisePropertyChanged();
                }
            }
        }

        public object SelectedSalesTaxRateKubun
        {
            get
            {
                return _selectedSalesTaxRateKubun;
            }
            set
            {
                // != on object compares references, so a boxed int or a new pair always counts as
                // a change, even when it equals the current selection.
                if (_selectedSalesTaxRateKubun != value)
                {
                    // The model's kubun is cleared first and set again only when a usable key is
                    // found, so a null value leaves sales_tax_rate_kubun null.
                    _m_productsCondition.sales_tax_rate_kubun = null;
                    if (value != null)
                    {
                        // A KeyValuePair comes from the combo box. Its key text is parsed into the
                        // int kubun, and an empty or non-numeric key leaves the kubun null. For
                        // example, the pair with key "3" sets sales_tax_rate_kubun to 3.
                        if (typeof(KeyValuePair<string, string>) == value.GetType())
                        {
                            _selectedSalesTaxRateKubun = value;
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int parseIdInt;
                                if (int.TryParse(((KeyValuePair<string, string>)value).Key, out parseIdInt))
                                {
                                    _m_productsCondition.sales_tax_rate_kubun = (int?)parseIdInt;
                                }
                            }
                        }
                        else
                        {
                            // Any other value is a raw key, such as the int kubun from the model,
                            // and TaxKubunListSales must not be null here. For example, 3 matches
                            // key "3": that pair becomes the selection and the kubun becomes 3. A
                            // key not in the list yields a default pair with a null key, and the
                            // kubun becomes 0.
                            _selectedSalesTaxRateKubun = 0;
                            var filterList = ((IDictionary<string, string>)this.TaxKubunListSales).Where(x => x.Key.Equals(value.ToString()));
                            if (filterList != null)
                            {
                                KeyValuePair<string, string> filterItem = filterList.FirstOrDefault();
                                _selectedSalesTaxRateKubun = new KeyValuePair<string, string>(filterItem.Key, filterItem.Value);
                                _m_productsCondition.sales_tax_rate_kubun = (int?)(int.Parse(string.IsNullOrEmpty(filterItem.Key) ? "0" : filterItem.Key));
                            }
                        }
                    }
                    // Every accepted change marks the product as edited. That is why Initialize
                    // and SetProducts clear IsChanged after they set selections.
                    _m_productsCondition.IsChanged = true;
                    RaisePropertyChanged();
                }
            }
        }
        //仕入区分
        public object SelectedPurchaseTaxRateKubun
        {
            get
            {
                return _selectedPurchaseTtaxRateKubun;
            }
            set
            {
                // Works like SelectedSalesTaxRateKubun, but it matches against TaxKubunList and
                // writes purchase_tax_rate_kubun.
                if (_selectedPurchaseTtaxRateKubun != value)
                {
                    _m_productsCondition.purchase_tax_rate_kubun = null;
                    if (value != null)
                    {
                        if (typeof(KeyValuePair<string, string>) == value.GetType())
                        {
                            _selectedPurchaseTtaxRateKubun = value;
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int parseIdInt;
                                if (int.TryParse(((KeyValuePair<string, string>)value).Key, out parseIdInt))
                                {
                                    _m_productsCondition.purchase_tax_rate_kubun = (int?)parseIdInt;
                                }
                            }
                        }
                        else
                        {
                            _selectedPurchaseTtaxRateKubun = 0;
                            var filterList = ((IDictionary<string, string>)this.TaxKubunList).Where(x => x.Key.Equals(value.ToString()));
                            if (filterList != null)
                            {
                                KeyValuePair<string, string> filterItem = filterList.FirstOrDefault();
                                _selectedPurchaseTtaxRateKubun = new KeyValuePair<string, string>(filterItem.Key, filterItem.Value);
                                _m_productsCondition.purchase_tax_rate_kubun = (int?)(int.Parse(string.IsNullOrEmpty(filterItem.Key) ? "0" : filterItem.Key));
                            }
                        }
                    }
                    _m_productsCondition.IsChanged = true;
                    RaisePropertyChanged();
                }
            }
        }
        //仕入先のプロファティ
        public m_suppliersCondition supplierCondition
        {
            get { return _supplierCondition; }
            set
            {
                if (_supplierCondition == value)
                    return;

                _supplierCondition = value;
                RaisePropertyChanged();
            }
        }

        public ICommand grdmatrix_Loaded
        {
            get
            {
                // The command parameter must be the XamDataGrid, because XDG_Loaded casts it
                // directly.
                if (this._grdmatrix_Loaded == null)
                {
                    this._grdmatrix_Loaded = new RelayCommand<Object>(XDG_Loaded);
                }
                return this._grdmatrix_Loaded;
            }
        }
        //XamGrid Control Event Loaded
        private void XDG_Loaded(Object obj)
        {
            var grdMatrix = (Infragistics.Windows.DataPresenter.XamDataGrid)obj;
            // Detaching first keeps a single handler when Loaded fires more than once, as WPF does
            // when a control is added to the visual tree again.
            grdMatrix.CellUpdated -= CellUpdated;
            grdMatrix.CellUpdated += CellUpdated;
        }

        //XamGrid Control Event Cell Edit
        private void CellUpdated(object sender, Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs e)
        {
            // Only grid fields from index 19 onward are cut to 9 characters, so a value entered as
            // "1234567890" is stored as "123456789". Fields before index 19 are not limited here,
            // and a cleared cell (null) is left as it is.
            if (e.Cell.Field.Index >= 19)
            {
                var Max_bytes = 9;//最大桁数
                if (e.Cell.Value?.ToString().Length > Max_bytes)
                {
                    e.Cell.Value = e.Cell.Value.ToString().Substring(0, Max_bytes);
                }
            }
            // The save commands are then asked again so the buttons reflect the edited matrix.
            IsCanExecuteConditionSave();
            RaiseCanExecuteChanged();
        }
        public int? Variety_Id
        {
            get
            {
                // Reads and writes m_variety_id on the product rather than a field of this class.
                return _m_productsCondition.m_variety_id;
            }
            set
            {
                if (_m_productsCondition.m_variety_id != value)
                {
                    _m_productsCondition.m_variety_id = value;
                }

                // Every assignment, even of the same id, runs ExistsVarieties, which reloads the
                // variety and may overwrite the length fields.
                this.ExistsVarieties();

                RaisePropertyChanged();
            }
        }
        #endregion
        #region メソッド
        /// <summary>
        /// 画面上のコマンドのCanExecuteChangedイベントを発行します。
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Only the three save commands are refreshed here. The delete command is refreshed by
            // SaveProduct when its condition changes.
            this.SaveCommand.RaiseCanExecuteChanged();
            this.ContinueToSaveCommand.RaiseCanExecuteChanged();
            this.SaveAndCloseCommand.RaiseCanExecuteChanged();
        }


        /// <summary>
        /// A change to any registered property of the current ProductsCondition asks the save
        /// commands again, so button state follows validation. The listener is tied to the instance
        /// read at this moment, and a new product object needs a new call, which SetProducts and
        /// Initialize make.
        /// </summary>
        private void SetListner()
        {
            // 商品データに変更通知リスナを設定。
            var listner = new Livet.EventListeners.PropertyChangedEventListener(this.ProductsCondition);
            listner.RegisterHandler(() => this.ProductsCondition.product_cd, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.maker_cd, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.product_kana, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.product_abbreviation, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.standard, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.jan_code, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.sale_price_tax_excluded, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.sale_price_tax_included, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.retail_price_unit_price_tax_excluded, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.retail_price_unit_price_tax_included, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });

            listner.RegisterHandler(() => this.ProductsCondition.purchase_unit, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.cost_unit_price_material, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.cost_unit_price_work, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.cost_unit_price_other, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.purchase_price_p_unit_price_tax_excluded, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.purchase_price_p_unit_price_tax_included, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.purchase_price_unit_price_tax_excluded, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.purchase_price_unit_price_tax_included, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.minimum_order_quantity, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.quantity, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.reference_unit_price, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });

            listner.RegisterHandler(() => this.ProductsCondition.average_productivity_rate, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.cr_effective_width, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.cr_buy_unit, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.cr_repeat, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.cr_cutting_allowance, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.bb_effective_width, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.bb_cutting_allowance, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.bb_case_quantity, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.pt_width, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.pt_length, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.pt_min_cut_width, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.pt_case_quantity, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.pt_deemed_quantity, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });


            listner.RegisterHandler(() => this.ProductsCondition.sale_flagChecked, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.purchase_flagChecked, (s, e) =>
            {
                this.RaiseCanExecuteChanged();
            });
            listner.RegisterHandler(() => this.ProductsCondition.product_name, (s, e) =>
            {
                // Besides refreshing the buttons, this copies the name into an empty abbreviation.
                // For example, a name of Sheet with no abbreviation sets the abbreviation to
                // Sheet, and a later change of the name to Sheet2 leaves the abbreviation as
                // Sheet.
                this.RaiseCanExecuteChanged();
                //商品名省略が空の場合は、商品名に同じ値を設定する
                if (string.IsNullOrEmpty(this.ProductsCondition.product_abbreviation))
                {
                    this.ProductsCondition.product_abbreviation = this.ProductsCondition.product_name;
                }
            });

        }

        /// <summary>
        /// 商品情報の検索を行います。        
        /// </summary>
        public void SearchProductAsync()
        {
            // An id of 0 means there is nothing to fetch. A null id passes this check and is sent
            // as 0 by the ?? below.
            if(_m_productsCondition.id == 0)
            {
                return;
            }

            // The product-code entry blocks SaveButtonAction until the fetch ends. The
            // continuation removes it whatever the outcome.
            LostFocusSearchingList.Add(EnumDisplayName.GetName(NumberingEnum.Type.ProductCode));

            ProductsServices services = new ProductsServices();
            ApiResultModel result = new ApiResultModel();
            Task postTask = Task.Run(async () =>
            {
                result = await services.GetProductsDetailAsync(_m_productsCondition.id??0);
            });
            // The continuation runs on the thread pool. Message boxes go through
            // CurrentDispatcher, while SetProducts runs and IsBusy is set from the pool thread.
            Task.WhenAll(postTask).ContinueWith(taskResult =>
                {
                    if (taskResult.IsCompleted)
                    {
                        if (taskResult.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070));
                        }
                        else
                        {
                            // Status 500 and above adds the server's error text as given. Status
                            // 400 to 499 falls back to message E0070 when the server sent no text.
                            // Anything below 400 counts as success, and the body goes to
                            // SetProducts.
                            if (result.StatusCode >= 500)
                            {
                                Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                errMsgList.Add(result.ErrorMessage);
                                CurrentDispatcher.Invoke(
                                    () =>
                                        ShowMessage.ShowMessages(
                                            errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1));

                            }
                            else if (result.StatusCode >= 400)
                            {
                                Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                }
                                CurrentDispatcher.Invoke(
                                    () =>
                                        ShowMessage.ShowMessages(
                                            errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1));

                            }
                            else
                            {
                                SetProducts(result.ResponseBody);
                            }
                        }
                        // Clearing IsBusy here also ends the busy state that Initialize set for an
                        // existing product.
                        IsBusy = false;
                    }
                    LostFocusSearchingList.Remove(EnumDisplayName.GetName(NumberingEnum.Type.ProductCode));

                });


        }
        /// <summary>
        /// 商品情報をプロパティにセットする。
        /// </summary>
        private void SetProducts(string body)
        {
            // A literal empty JSON array means no product was found, and the current product is
            // left unchanged.
            if ("[]".Equals(body))
            {
                return;
            }
            // SlipRowNo is read before the product is replaced so it can be put back on the new
            // object.
            int? slipRowNo = this.ProductsCondition.SlipRowNo;

            // The body may be a single object or an array. Deserializing an array as one object
            // throws, and the catch then takes the first element of the list; an array with no
            // elements leaves ProductsCondition as it was.
            try
            {
                ProductsCondition = JsonConvert.DeserializeObject<m_productsCondition>(body);
            }
            catch
            {
                var detailList = JsonConvert.DeserializeObject<List<m_productsCondition>>(body);
                if (detailList != null && detailList.Count > 0)
                {
                    ProductsCondition = detailList.FirstOrDefault();
                }
            }

            // Resetting OriginProductCode means ExistsProducts will not look up the code that was
            // just loaded.
            OriginProductCode = ProductsCondition.product_cd;
            this.ProductsCondition.SlipRowNo = slipRowNo;

            // AddLine(…, true) is applied to the current list in both branches. When the product
            // has a matrix, SplitPriceMatrxies runs on it and it becomes row 0.
            if (this.ProductsCondition.m_product_price_matrix == null)
            {
                mProductPriceMatrixesList = ToolBarHelper.AddLine<m_product_price_matrixesCondition>(mProductPriceMatrixesList, true);
            }
            else
            {
                this.ProductsCondition.m_product_price_matrix.SplitPriceMatrxies();
                mProductPriceMatrixesList = ToolBarHelper.AddLine<m_product_price_matrixesCondition>(mProductPriceMatrixesList, true);
                mProductPriceMatrixesList[0] = ProductsCondition.m_product_price_matrix;
            }

            SetVarieties();

            // The server's int flags become the check-box booleans: 1 is ticked and any other
            // value is unticked. status sets two boxes: 1 ticks main registration, 0 ticks
            // temporary registration, and any other value ticks neither.
            ProductsCondition.order_data_flagChecked = ProductsCondition.order_data_flag == 1 ? true : false;
            ProductsCondition.over_order_alert_flagChecked = ProductsCondition.over_order_alert_flag == 1 ? true : false;
            ProductsCondition.sale_flagChecked = ProductsCondition.sale_flag == 1 ? true : false;
            ProductsCondition.purchase_flagChecked = ProductsCondition.purchase_flag == 1 ? true : false;
            ProductsCondition.discontinued_flagChecked = ProductsCondition.discontinued_flag == 1 ? true : false;
            ProductsCondition.main_registrationChecked = ProductsCondition.status == 1 ? true : false;
            ProductsCondition.temporary_registrationChecked = ProductsCondition.status == 0 ? true : false;

            SetLastUpdId(ProductsCondition.updated_user, ProductsCondition.updated_at);
            SetListner();
            // The flag assignments above count as edits, so IsChanged is cleared after them.
            ProductsCondition.IsChanged = false;

            RaisePropertyChanged("ProductsCondition");
            RaisePropertyChanged("mProductPriceMatrixesList");
            // SaleFlagChecked and PurchaseFlagChecked read through ProductsCondition, so they are
            // raised by name to refresh their check boxes.
            RaisePropertyChanged("SaleFlagChecked");
            RaisePropertyChanged("PurchaseFlagChecked");
            // RaiseCanExecuteChanged reads the command getters, so without this check it would
            // create all three save commands here before the view had asked for them.
            if (this._saveCommand != null)
            {
                this.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 保存可否を判定する
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteConditionSave()
        {
            // Delegates to the model's IsRegistValid. SaveProduct uses RegistValid instead to get
            // the message list.
            return this.ProductsCondition.IsRegistValid();
        }

        /// <summary>
        /// 商品を登録します。
        /// </summary>
        /// <param name="isReturnToPrevScreen"></param>
        public void SaveProduct(bool isReturnToPrevScreen, bool isForceClose)
        {
            // The steps run in this order: confirm, validate with RegistValid, clear the fields of
            // an unticked category, post, and handle the reply. A validation failure shows every
            // message and returns before IsBusy is set.
            if (ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0003, new string[] { "商品", "登録" }) == DialogResult.No)
            {
                return;
            }

            //入力チェック
            List<string> errMsgList = this.ProductsCondition.RegistValid();
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }


            IsBusy = true;

            ProductsServices services = new ProductsServices();
            ApiResultModel result = new ApiResultModel();

            //販売区分のチェックボックスがfalseの場合に、テキストボックスを初期化
            if (!SaleFlagChecked)
            {
                // With sales unticked, the sale and retail prices, the sales tax and the three
                // cost prices are sent as null.
                ProductsCondition.sale_price_tax_excluded = null;
                ProductsCondition.sale_price_tax_included = null;
                ProductsCondition.retail_price_unit_price_tax_excluded = null;
                ProductsCondition.retail_price_unit_price_tax_included = null;
                ProductsCondition.sales_tax_rate_kubun = null;
                ProductsCondition.cost_unit_price_material = null;
                ProductsCondition.cost_unit_price_work = null;
                ProductsCondition.cost_unit_price_other = null;
            }

            //仕入区分のチェックボックスがfalseの場合に、テキストボックスを初期化
            if (!PurchaseFlagChecked)
            {
                // With purchase unticked, the purchase unit, the purchase prices, the order
                // quantities and the purchase tax are sent as null.
                ProductsCondition.purchase_unit_name = null;
                ProductsCondition.purchase_unit = null;
                ProductsCondition.purchase_price_unit_price_tax_excluded = null;
                ProductsCondition.purchase_price_unit_price_tax_included = null;
                ProductsCondition.purchase_price_p_unit_price_tax_excluded = null;
                ProductsCondition.purchase_price_p_unit_price_tax_included = null;
                ProductsCondition.minimum_order_quantity = null;
                ProductsCondition.quantity = null;
                ProductsCondition.purchase_tax_rate_kubun = null;
            }
            


            Task postTask = Task.Run(async () =>
            {
                // Only matrix row 0 is posted, together with the current IsPriceMatrixVisible
                // value.
                result = await services.PostProducts(ProductsCondition,mProductPriceMatrixesList[0], IsPriceMatrixVisible);
            });
            Task.WhenAll(postTask).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // A thrown exception shows E0070 and clears IsBusy here. The status-code
                        // branches clear it after the reply has been handled.
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070));
                             IsBusy = false;
                    }
                    else
                    {
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));

                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));

                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));
                        }
                        else
                        {
                            // The saved product is written to the field directly, without the
                            // property setter, so this step raises no change notification and does
                            // not touch the tax selections. The slip row number is not part of the
                            // response, so it is carried over, as SetProducts does.
                            int? slipRowNo = ProductsCondition.SlipRowNo;
                            _m_productsCondition = JsonConvert.DeserializeObject<m_productsCondition>(result.ResponseBody);
                            _m_productsCondition.SlipRowNo = slipRowNo;
                            ProductsCondition.IsChanged = false;
                            OriginProductCode = ProductsCondition.product_cd;
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowInfoMessages(Enums.MessageInformation.I0001));
                            // isForceClose comes from SaveAndCloseCommand and closes the window at
                            // once. Otherwise isReturnToPrevScreen, set by SaveCommand, decides:
                            // outside a dialog the screen becomes a reference view of the saved
                            // product, and inside a dialog the product is returned with
                            // ReturnType.Insert and the dialog closes.
                            if (isForceClose)
                            {
                                CurrentDispatcher.Invoke(() => CloseClick(myWindowName));
                            }
                            else
                            {
                                if (isReturnToPrevScreen)
                                {
                                    if (!IsFromDialog)
                                    {
                                        // Renew allows delete and the new-tab action in the
                                        // insert-mode checks, and CloseCommand later returns it to
                                        // the parent.
                                        _returnType = (int)SystemSettingEnum.ReturnType.Renew;
                                        //旧画面に返却する値を作成
                                        this.SetReturnProperty((int)SystemSettingEnum.ReturnType.Renew, this.ProcessingFlag, this.ProductsCondition);
                        
                                        //照会画面を開く
                                        SetProducts(result.ResponseBody);
                                        //リロード
                                        OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                                        //戻るボタンに変更
                                        this.ProcessingFlag = (int)ProcessingEnum.Reference;
                                        // The command is refreshed here because
                                        // IsCanExecuteDeleteCheck now sees _returnType as Renew.
                                        this._deleteCommand.RaiseCanExecuteChanged();
                                    }
                                    else
                                    {
                                        this.SetReturnProperty((int)SystemSettingEnum.ReturnType.Insert, this.ProcessingFlag, this.ProductsCondition);
                                        CurrentDispatcher.Invoke(() => CloseClick(myWindowName));
                                    }
                                }
                                else
                                {
                                    //入力画面を開く
                                    ProductsCondition = new m_productsCondition();
                                    OriginProductCode = ProductsCondition.product_cd;
                                    ProductsCondition.main_registrationChecked = true;
                                    this.SaleFlagChecked = false;
                                    this.PurchaseFlagChecked = false;
                                }
                            }
                        }
                        // Reached after both success and error replies.
                        IsBusy = false;
                    }

                }
            });
        }

        /// <summary>
        /// 商品情報を削除する。
        /// </summary>
        public void DeleteProducts()
        {

            if (ProductsCondition.id == null || ProductsCondition.id == 0)
            {
                //idが0の場合は、エラーとせず処理を抜ける
                return;
            }

            // No request is sent unless the user confirms.
            if (ShowMessage.OpenDeleteConfirmDialg("商品") == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            ProductsServices services = new ProductsServices();
            ApiResultModel result = new ApiResultModel();
            IsBusy = true;
            Task postTask = Task.Run(async () =>
             {
                 result = await services.DeleteProductsAsync(ProductsCondition.id??0);
             });
            Task.WhenAll(postTask).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {

                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070));
                    }
                    else
                    {
                        // Checked in order: status 500 and above, then 404 with its own message
                        // E0067, then the other codes from 400 up. Anything else is success, which
                        // returns ReturnType.Delete to the parent and closes the window.
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));

                        }
                        else if (result.StatusCode == 404)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowErrorMessages(
                                        Enums.MessageError.E0067));
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));

                        }
                        else
                        {
                            SetReturnProperty((int)SystemSettingEnum.ReturnType.Delete, this.ProcessingFlag);
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowInfoMessages(Enums.MessageInformation.I0001);
                                CloseClick(myWindowName);
                            });
                        }
                    }
                    IsBusy = false;
                }
            });

        }
        public void ExistsProducts()
        {
            // A blank code, or one equal to OriginProductCode, needs no check, so re-entering the
            // loaded code makes no request.
            if (string.IsNullOrWhiteSpace(_m_productsCondition.product_cd) || OriginProductCode == _m_productsCondition.product_cd)
            {
                return;
            }

            ProductsServices ps = new ProductsServices();
            // The product-code entry blocks saving until this lookup ends. It is removed at the
            // end of the continuation after every outcome.
            LostFocusSearchingList.Add(EnumDisplayName.GetName(NumberingEnum.Type.ProductCode));
            ApiResultModel result = new ApiResultModel();
            List<string> verifyErrorMessages = new List<string>();

            Task postTask = Task.Run(async () =>
            {
                result = await ps.GetProductsByCodeAsync(_m_productsCondition.product_cd);

                // Runs only when the product had a code before and that code differs now. For
                // example, a loaded product A renamed to B gets A checked with
                // VerifyUnusedProductCd, while a blank entry has no earlier code and nothing is
                // checked.
                if(!string.IsNullOrEmpty(OriginProductCode) && 
                    OriginProductCode != ProductsCondition.product_cd)
                {
                    verifyErrorMessages = await ps.VerifyUnusedProductCd(OriginProductCode);
                }
            });
            Task.WhenAll(postTask).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070));
                        IsBusy = false;
                    }
                    else
                    {

                        // The error labels for this lookup include the status code, so both the
                        // 500 and the 400 messages show it.
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();

                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                                new string[] { result.StatusCode.ToString() + " 検索" }));

                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));
                            IsBusy = false;
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " " }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));
                            IsBusy = false;
                        }

                        
                        else
                        {
                            // The rest runs on the UI thread. The nested Invoke calls inside it
                            // run at once because they are already on the dispatcher's thread.
                            CurrentDispatcher.Invoke(() =>
                            {
                                //商品コードの入力値を使用しているデータが存在する
                                if (result.TotalCount > 0
                                        && IsExistsInTabs()
                                       )
                                {
                                    var resultProduct = JsonConvert.DeserializeObject<List<m_productsCondition>>(result.ResponseBody).FirstOrDefault();

                                    //明細の仕入区分、販売区分のチェック
                                    if (SalesFlagEnabled == false && resultProduct.sale_flag == 0)
                                    {
                                        //仕入画面の販売フラグ
                                        //仕入画面で指定の明細を選択して商品画面を開いた場合、販売フラグがオフならエラー   
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0121, new string[] { "商品コード", "仕入区分" }));
                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                                        _m_productsCondition.product_cd = null;
                                        IsBusy = false;
                                        return;
                                    }
                                    else if (PurchaseFlagEnabled == false && resultProduct.purchase_flag == 0)
                                    {
                                        //受注売上画面の仕入フラグ
                                        //受注売上画面で指定の明細を選択して商品画面を開いた場合、仕入フラグがオフならエラー   
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0121, new string[] { "商品コード", "販売区分" }));
                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        _m_productsCondition.product_cd = null;
                                        IsBusy = false;
                                        return;
                                    }


                                    DialogResult ret = System.Windows.Forms.DialogResult.None;
                                    CurrentDispatcher.Invoke(() =>
                                       ret = ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0020)
                                    );
                                    //はい　 既にある商品を呼び出す
                                    if (ret == DialogResult.Yes)
                                    {
                                        m_productsCondition param = new m_productsCondition();
                                        var detail = JsonConvert.DeserializeObject<List<m_productsCondition>>(result.ResponseBody);
                                        if (detail != null && detail.Count > 0)
                                        {
                                            param = detail.FirstOrDefault();
                                            _m_productsCondition.id = param.id;
                                            this.SearchProductAsync();
                                            IsBusy = false;
                                            Messenger.Raise(new InteractionMessage("FocusToMakerCd"));
                                            return;

                                        }
                                    }
                                    //いいえ　　商品コードをクリアして、商品コードにカーソルをセット
                                    else
                                    {
                                        ProductsCondition.product_cd = string.Empty;
                                        IsBusy = false;
                                        Messenger.Raise(new InteractionMessage("FocusToProductCd"));
                                        return;
                                    }
                                }
                                else
                                {
                                    // With no match: if VerifyUnusedProductCd returned messages,
                                    // they are shown and the earlier code is restored; otherwise
                                    // focus moves on to the maker code.
                                    if (verifyErrorMessages.Any())
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                            ShowMessage.ShowMessages(
                                                verifyErrorMessages, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                MessageBoxDefaultButton.Button1)
                                        );
                                        ProductsCondition.product_cd = OriginProductCode;
                                        IsBusy = false;
                                    }
                                    else
                                    {
                                        IsBusy = false;
                                        Messenger.Raise(new InteractionMessage("FocusToMakerCd"));
                                    }
                                }
                            });
                        }
                    }
                }
                LostFocusSearchingList.Remove(EnumDisplayName.GetName(NumberingEnum.Type.ProductCode));
            });
        }

        public void ExistsVarieties()
        {
            // No variety (null or 0) resets variety_type to 0 and applies SetVarieties, which
            // hides the width panels. GetLengths then does nothing because the type is below 1.
            if ((_m_productsCondition.m_variety_id ?? 0) == 0)
            {
                this._m_productsCondition.variety_type = 0;
                SetVarieties();
                return;
            }

            VarietiesServices service = new VarietiesServices();
            IsBusy = true;
            ApiResultModel result = new ApiResultModel();
            Task task = Task.Run(async () =>
            {
                result = await service.GetVarietiesDetailAsync(_m_productsCondition.m_variety_id??0);

            });
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070));
                    }
                    else
                    {
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " 検索" }));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));

                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " " }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));

                        }
                        else
                        {
                            // Marks that a variety was just chosen, so SetLengths, reached through
                            // SetVarieties and GetLengths, fills the length fields with master
                            // values instead of keeping the product's own.
                            _isChanged = true;
                            var vObj = JsonConvert.DeserializeObject<m_varieties>(result.ResponseBody);

                            this._m_productsCondition.variety_type = vObj.variety_type;
                            this.SetVarieties();
                        }
                    }
                    IsBusy = false;
                }
            });
        }

        public void GetLengths()
        {
            
            // A variety_type that is null or below 1 needs no lengths, so no request is made.
            if ((this._m_productsCondition.variety_type ?? 0) < 1)
            {
                return;
            }

            MLengthsServices service = new MLengthsServices();
            IsBusy = true;
            ApiResultModel result = new ApiResultModel();
            Task postTask = Task.Run(async () =>
            {
                // The lengths request is sent without a filter, and only the first record returned
                // is applied. Nothing is applied when TotalCount is 0.
                result = await service.GetLengthsAsync(null);

            });
            Task.WhenAll(postTask).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(Enums.MessageError.E0070));
                    }
                    else
                    {
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " 検索" }));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));

                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " " }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }
                            CurrentDispatcher.Invoke(
                                () =>
                                    ShowMessage.ShowMessages(
                                        errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1));

                        }
                        else if(result.TotalCount > 0)
                        {
                            var lObj = JsonConvert.DeserializeObject<List<m_lengths>>(result.ResponseBody);

                            // 長さ情報を合わせるレイアウトにセットする
                            this.SetLengths(lObj.FirstOrDefault());

                        }
                    }
                    IsBusy = false;
                }
            });
        }

        //バリエーション設定
        public void SetVarieties()
        {
            // Shows only the panel group that matches variety_type: 1 to 3 show cross, 4 shows
            // core, and 5 and 6 show tile; any other type hides the whole width section. When the
            // system's width_function_flag is 0 the section is hidden and no lengths are loaded.
            Models.m_login_users loginInfo = (Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            if (loginInfo.m_system_setting.width_function_flag == 0)
            {
                this.IsWidthFunctionVisible = false;
                return;
            }
            switch (this._m_productsCondition.variety_type)
            {
                case 1:
                case 2:
                case 3:
                    this.IsCoreVisible = false;
                    this.IsTileVisible = false;
                    this.IsCrossVisible = true;
                    this.IsWidthFunctionVisible = true;
                    break;
                case 4:
                    this.IsCrossVisible = false;
                    this.IsTileVisible = false;
                    this.IsCoreVisible = true;
                    this.IsWidthFunctionVisible = true;
                    break;
                case 5:
                case 6:
                    this.IsCrossVisible = false;
                    this.IsCoreVisible = false;
                    this.IsTileVisible = true;
                    this.IsWidthFunctionVisible = true;
                    break;
                default:
                    this.IsWidthFunctionVisible = false;
                    this.IsCrossVisible = false;
                    this.IsCoreVisible = false;
                    this.IsTileVisible = false;

                    break;
            }
            // Called for every handled type, including the default case. GetLengths itself returns
            // early for types below 1.
            this.GetLengths();
        }
        public void SetLengths(m_lengths param)
        {
            // Fills the length fields of the group that matches variety_type from the master
            // record and sets the other two groups to 0. Types 1 and 2 read the cr_ columns, 3
            // reads the cf_ columns into the same cr_ fields, 4 reads the bb_ columns, 5 reads pt_
            // and 6 reads tc_ into the pt_ fields; any other type zeroes everything. param must
            // not be null for types 1 to 6.
            switch (this._m_productsCondition.variety_type)
            {
                case 1: //クロス（平織）　処理
                case 2: //クロス（綾織）　処理
                     // クロス情報の入力チェック
                    this._m_productsCondition.cr_effective_width = this.getLengthsValue(this._m_productsCondition.cr_effective_width, param.cr_effective_width);
                    this._m_productsCondition.cr_buy_unit = this.getLengthsValue(this._m_productsCondition.cr_buy_unit, param.cr_buy_unit);
                    this._m_productsCondition.cr_repeat = this.getLengthsValue(this._m_productsCondition.cr_repeat, param.cr_repeat);
                    this._m_productsCondition.cr_cutting_allowance = this.getLengthsValue(this._m_productsCondition.cr_cutting_allowance, param.cr_cutting_allowance);

                    // コア情報の入力チェック
                    this._m_productsCondition.bb_effective_width = 0;
                    this._m_productsCondition.bb_cutting_allowance = 0;
                    this._m_productsCondition.bb_case_quantity = 0;

                    // タイル情報の入力チェック
                    this._m_productsCondition.pt_width = 0;
                    this._m_productsCondition.pt_length = 0;
                    this._m_productsCondition.pt_min_cut_width = 0;
                    this._m_productsCondition.pt_case_quantity = 0;
                    this._m_productsCondition.pt_deemed_quantity = 0;

                    break;
                case 3: //クロス（機能）　処理
                // クロス情報の入力チェック
                    this._m_productsCondition.cr_effective_width = this.getLengthsValue(this._m_productsCondition.cr_effective_width, param.cf_effective_width);
                    this._m_productsCondition.cr_buy_unit = this.getLengthsValue(this._m_productsCondition.cr_buy_unit, param.cf_buy_unit);
                    this._m_productsCondition.cr_repeat = this.getLengthsValue(this._m_productsCondition.cr_repeat, param.cf_repeat);
                    this._m_productsCondition.cr_cutting_allowance = this.getLengthsValue(this._m_productsCondition.cr_cutting_allowance, param.cf_cutting_allowance);

                    // コア情報の入力チェック
                    this._m_productsCondition.bb_effective_width = 0;
                    this._m_productsCondition.bb_cutting_allowance = 0;
                    this._m_productsCondition.bb_case_quantity = 0;

                    // タイル情報の入力チェック
                    this._m_productsCondition.pt_width = 0;
                    this._m_productsCondition.pt_length = 0;
                    this._m_productsCondition.pt_min_cut_width = 0;
                    this._m_productsCondition.pt_case_quantity = 0;
                    this._m_productsCondition.pt_deemed_quantity = 0;

                    break;
                case 4: //コア　処理
                    // クロス情報の入力チェック
                    this._m_productsCondition.cr_effective_width = 0;
                    this._m_productsCondition.cr_buy_unit = 0;
                    this._m_productsCondition.cr_repeat = 0;
                    this._m_productsCondition.cr_cutting_allowance = 0;

                    // コア情報の入力チェック
                    this._m_productsCondition.bb_effective_width = this.getLengthsValue(this._m_productsCondition.bb_effective_width, param.bb_effective_width);
                    this._m_productsCondition.bb_cutting_allowance = this.getLengthsValue(this._m_productsCondition.bb_cutting_allowance, param.bb_cutting_allowance);
                    this._m_productsCondition.bb_case_quantity = this.getLengthsValue(this._m_productsCondition.bb_case_quantity, param.bb_case_quantity);

                    // タイル情報の入力チェック
                    this._m_productsCondition.pt_width = 0;
                    this._m_productsCondition.pt_length = 0;
                    this._m_productsCondition.pt_min_cut_width = 0;
                    this._m_productsCondition.pt_case_quantity = 0;
                    this._m_productsCondition.pt_deemed_quantity = 0;

                    break;
                case 5: //タイル（タイルカーペット）処理
                    // クロス情報の入力チェック
                    this._m_productsCondition.cr_effective_width = 0;
                    this._m_productsCondition.cr_buy_unit = 0;
                    this._m_productsCondition.cr_repeat = 0;
                    this._m_productsCondition.cr_cutting_allowance = 0;

                    // コア情報の入力チェック
                    this._m_productsCondition.bb_effective_width = 0;
                    this._m_productsCondition.bb_cutting_allowance = 0;
                    this._m_productsCondition.bb_case_quantity = 0;

                    // タイル情報の入力チェック
                    this._m_productsCondition.pt_width = this.getLengthsValue(this._m_productsCondition.pt_width, param.pt_width);
                    this._m_productsCondition.pt_length = this.getLengthsValue(this._m_productsCondition.pt_length, param.pt_length);
                    this._m_productsCondition.pt_min_cut_width = this.getLengthsValue(this._m_productsCondition.pt_min_cut_width, param.pt_min_cut_width);
                    this._m_productsCondition.pt_case_quantity = this.getLengthsValue(this._m_productsCondition.pt_case_quantity, param.pt_case_quantity);
                    this._m_productsCondition.pt_deemed_quantity = this.getLengthsValue(this._m_productsCondition.pt_deemed_quantity, param.pt_deemed_quantity);

                    break;
                case 6: //タイル（置敷きタイルカーペット）処理
                    // クロス情報の入力チェック
                    this._m_productsCondition.cr_effective_width = 0;
                    this._m_productsCondition.cr_buy_unit = 0;
                    this._m_productsCondition.cr_repeat = 0;
                    this._m_productsCondition.cr_cutting_allowance = 0;

                    // コア情報の入力チェック
                    this._m_productsCondition.bb_effective_width = 0;
                    this._m_productsCondition.bb_cutting_allowance = 0;
                    this._m_productsCondition.bb_case_quantity = 0;

                    // タイル情報の入力チェック
                    this._m_productsCondition.pt_width = this.getLengthsValue(this._m_productsCondition.pt_width, param.tc_width);
                    this._m_productsCondition.pt_length = this.getLengthsValue(this._m_productsCondition.pt_length, param.tc_length);
                    this._m_productsCondition.pt_min_cut_width = this.getLengthsValue(this._m_productsCondition.pt_min_cut_width, param.tc_min_cut_width);
                    this._m_productsCondition.pt_case_quantity = this.getLengthsValue(this._m_productsCondition.pt_case_quantity, param.tc_case_quantity);
                    this._m_productsCondition.pt_deemed_quantity = this.getLengthsValue(this._m_productsCondition.pt_deemed_quantity, param.tc_deemed_quantity);

                    break;
                default:
                    // クロス情報の入力チェック
                    this._m_productsCondition.cr_effective_width = 0;
                    this._m_productsCondition.cr_buy_unit = 0;
                    this._m_productsCondition.cr_repeat = 0;
                    this._m_productsCondition.cr_cutting_allowance = 0;

                    // コア情報の入力チェック
                    this._m_productsCondition.bb_effective_width = 0;
                    this._m_productsCondition.bb_cutting_allowance = 0;
                    this._m_productsCondition.bb_case_quantity = 0;

                    // タイル情報の入力チェック
                    this._m_productsCondition.pt_width = 0;
                    this._m_productsCondition.pt_length = 0;
                    this._m_productsCondition.pt_min_cut_width = 0;
                    this._m_productsCondition.pt_case_quantity = 0;
                    this._m_productsCondition.pt_deemed_quantity = 0;

                    break;

            }
            // Clearing the flag means a later SetLengths, for example after the product is
            // reloaded, keeps the values the product already has.
            this._isChanged = false;
        }

        private T getLengthsValue<T>(T value, T param)
        {
            T ret;
            // A null product value is always filled from the master. A non-null value is kept
            // unless _isChanged says a variety was just chosen. For example, with a product value
            // of 90 and a master value of 92, 90 stays after a load, and after a variety is chosen
            // the field becomes 92.
            if (value == null)
            {
                ret = param;
            }
            else
            {
                ret = this._isChanged
                    ? param : value;
            }
            return ret;
        }
        #endregion

        #region 単価マトリックス
        /// <summary>
        /// 単価マトリックス 単価マトリックスウィンドウを開く
        /// </summary>
        private void OpenRefMatrixWindow()
        {
            // Row 0 is handed to Y_4_1_2_1ViewModel, and the result is read right after Raise
            // returns. On Select only col_name and row_name are copied back into row 0, and any
            // other code leaves the row unchanged. The dialog view model is disposed when the
            // block ends.
            using (Y_4_1_2_1ViewModel s = new Y_4_1_2_1ViewModel(mProductPriceMatrixesList[0]))
            {
                this.Messenger.Raise(new TransitionMessage(s, "MatrixSetCommand"));
                if (s.ReturnModel.ReturnCode != null)
                {
                    switch (s.ReturnModel.ReturnCode)
                    {
                        case (int)SystemSettingEnum.ReturnType.Select://0
                            {
                                var matrixSet = (m_product_price_matrixes)s.ReturnModel.DataClass;
                                mProductPriceMatrixesList[0].col_name = matrixSet.col_name;
                                mProductPriceMatrixesList[0].row_name = matrixSet.row_name;
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// 単価マトリクスをクリアします
        /// </summary>
        private void MatrixClear()
        {
            // A new list is built so that any row 0 from a loaded or copied product is dropped.
            // AddLine then supplies the row 0 that saving and the matrix dialog read.
            mProductPriceMatrixesList = new List<m_product_price_matrixesCondition>();
            mProductPriceMatrixesList = ToolBarHelper.AddLine<m_product_price_matrixesCondition>(mProductPriceMatrixesList, false, true);
        }
        #endregion

        /// <summary>
        /// 単位選択画面を開く
        /// </summary>
        private void OpenRefUnitWindow(int argMode)
        {
            // 起動データ設定
            m_system_names ssn = new m_system_names();
            // Opens the name selection screen with name_type 2. argMode 1 writes the chosen id and
            // text to unit and argMode 2 to purchase_unit; other modes, a null ReturnModel or a
            // code other than Select change nothing.
            ssn.name_type = 2;
            using (Z_2_8ViewModel s = new Z_2_8ViewModel(ssn))
            {
                this.Messenger.Raise(new TransitionMessage(s, "UnitSearchCommand"));
                var resultModel = s.ReturnModel;
                if (resultModel != null)
                {
                    switch (resultModel.ReturnCode)
                    {
                        case (int)SystemSettingEnum.ReturnType.Select://0

                            switch (argMode)
                            {
                                //単位の場合
                                case 1:
                                    ProductsCondition.unit = s.SelectedData.id;
                                    ProductsCondition.unit_name = s.SelectedData.name_value;
                                    break;
                                //発注単位の場合
                                case 2:
                                    ProductsCondition.purchase_unit = s.SelectedData.id;
                                    ProductsCondition.purchase_unit_name = s.SelectedData.name_value;
                                    // Only the purchase-unit case raises ProductsCondition by
                                    // name.
                                    RaisePropertyChanged("ProductsCondition");
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

        }
        /// <summary>
        /// メーカー選択画面を開く
        /// </summary>
        private void OpenRefMakerWindow()
        {
            // 起動データ設定
            m_system_names ssn = new m_system_names();
            // Uses the same selection screen with the maker name type. On Select the maker id and
            // name are written to the product.
            ssn.name_type = (int)SystemSettingEnum.SystemNameType.Maker;
            using (Z_2_8ViewModel s = new Z_2_8ViewModel(ssn))
            {
                this.Messenger.Raise(new TransitionMessage(s, "MakerSearchCommand"));
                if (s.ReturnModel.ReturnCode != null)
                {
                    switch (s.ReturnModel.ReturnCode)
                    {
                        case (int)SystemSettingEnum.ReturnType.Select://0
                            ProductsCondition.maker_id = s.SelectedData.id;
                            ProductsCondition.maker_name = s.SelectedData.name_value;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 商品集計分類選択画面を開く
        /// </summary>
        private void OpenRefProductsAggregationCategoriesWindow(byte argMode)
        {
            // 起動データ設定
            m_category_names ssn = new m_category_names();
            // argMode is 5 or 6 from the two commands. A null DataClass leaves the product
            // unchanged.
            if(argMode > 0)
            {
                ssn.name_type = argMode;
            }
            
            using (Z_2_7ViewModel s = new Z_2_7ViewModel(ssn))
            {
                this.Messenger.Raise(new TransitionMessage(s, "ProductsAggregationCategoriesSearchCommand"));

                if (s.ReturnModel.DataClass != null)
                {
                    var lret = (m_category_names)s.ReturnModel.DataClass;
                    switch (argMode)
                    {
                        //商品集計分類１の場合
                        case 5:
                            ProductsCondition.products_aggregation_category1 = lret.id;
                            ProductsCondition.products_aggregation_category1_name = lret.name_value;
                            break;
                        //商品集計分類２の場合
                        case 6:
                            ProductsCondition.products_aggregation_category2 = lret.id;
                            ProductsCondition.products_aggregation_category2_name = lret.name_value;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    
        public void OpenTab()
        {
            // Opens another instance of this screen in a new tab through reflection. The view and
            // the view model are found by name, and the view model is built with the current
            // ProcessingFlag, id 0 and this window as parent before it becomes the view's
            // DataContext. Because the id is 0, Initialize in the new tab takes the new-entry
            // branch.
            OpenWindowParameter openParams = new OpenWindowParameter();
            openParams.windowName = myWindowName;
            var window = Type.GetType("PeldeRel.Views." + openParams.windowName + "Window");
            var viewModel = Type.GetType("PeldeRel.ViewModels." + openParams.windowName + "ViewModel");

            var content = (Y_4_1_2Window)Activator.CreateInstance(window);
            var viewModelParam = Activator.CreateInstance(viewModel, BindingFlags.CreateInstance, null, new object[] { this.ProcessingFlag,0, myWindowName }, null);
            content.DataContext = viewModelParam;
            OpenTabWithParam(openParams.windowName, content);

        }
        /// <summary>
        /// 新規登録遷移の可否
        /// </summary>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            // Follows the same rule as IsCanExecuteDeleteCheck: in the insert modes a new tab can
            // be opened only after a successful save.
            if (this.ProcessingFlag == (int)ProcessingEnum.Insert|| this.ProcessingFlag == (int)ProcessingEnum.ReferenceInsert)
            {
                //新規登録モード
                if (this._returnType == (int)SystemSettingEnum.ReturnType.Renew)
                {
                    //更新実施後
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 表示中の商品を複写して新しい商品入力タブを開きます。
        /// </summary>
        /// <param name="returnType">戻り値の識別用の値を渡します。</param>
        public override void OpenNewParamTab(ReturnType returnType)
        {
            // Copies the displayed product into a new tab in ReferenceInsert mode, and
            // openParam.windowName must have been set by Initialize. After the copy confirmation,
            // unsaved edits need a second confirmation. The current tab closes before the new one
            // opens, and the copy constructor takes its own deep copy and clears the id.
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }
            if (ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0003, new string[] { "商品", "コピー" }) == DialogResult.No)
            {
                return;
            }
            if (ProductsCondition.IsChanged 
                && ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0006) == DialogResult.No)
            {
                return;
            }
            
            // The code is cleared so the copy starts without one, which also leaves the new tab's
            // OriginProductCode empty.
            ProductsCondition.product_cd = null;
      //複写して新規画面を開いた場合、編集確認ダイアログが表示される対応
            ProductsCondition.IsChanged = false;

            // Here window holds the view-model type and viewModel holds the view type, and the
            // lines below use them that way.
            var window = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            var viewModel = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            object[] param = {(int)ProcessingEnum.ReferenceInsert, myWindowName,
                this.ProductsCondition};

            this.CloseClick();

            var content = (Y_4_1_2Window)Activator.CreateInstance(viewModel);
            var viewModelParam = Activator.CreateInstance(window, BindingFlags.CreateInstance, null, param, null);
            content.DataContext = viewModelParam;
            OpenTabWithParam(openParam.windowName, content);
                
        }

        //税区分データ
        private async Task GetComboBoxSource(CommonUtility util)
        {
            // Builds purchase and sales lists with identical entries, each starting with key "0".
            // One entry per tax returned by GetMTaxListAsync follows, called with the current time
            // for both dates, keyed by id and labelled with its name and rate as a percentage.
            Dictionary<string, string> tmpList = new Dictionary<string, string>();
            Dictionary<string, string> tmpListSales = new Dictionary<string, string>();
            List<m_taxs> result = await util.GetMTaxListAsync(DateTime.Now, DateTime.Now,false);
            tmpList.Add("0", "非課税");
            tmpListSales.Add("0", "非課税");
            if (result != null)
            {

                // Taxes are added latest operation_date_start first, so when several have
                // default_flag 1, the last one in this order (the earliest start) becomes the
                // default. Dictionary.Add throws on a repeated key, such as a tax whose id is 0,
                // and the exception ends the load so Initialize shows its data-fetch error.
                foreach (m_taxs model in result.OrderByDescending(x => x.operation_date_start))
                {
                    tmpList.Add(model.id.ToString(), model.tax_name + "(" + model.tax_rate + "%)");
                    tmpListSales.Add(model.id.ToString(), model.tax_name + "(" + model.tax_rate + "%)");
                    if(model.default_flag == 1)
                    {
                        _defult_tax_rate_kubun = model.id;
                    }
                }
            }
            // The lists are assigned only after they are complete, so the selection setters never
            // see a partial dictionary.
            this.TaxKubunList = tmpList;
            this.TaxKubunListSales = tmpListSales;
        }
        #region 発生項目
        /// <summary>
        /// 新しい受注売上選択タブで開きます。
        /// </summary>
        private void Y_4_3_1OpenNewTab()
        {
            // Opens Y_4_3_1 in a new tab in Insert mode, with no id and this screen as parent,
            // using the same reflection steps as OpenTab. As in OpenNewParamTab, window holds the
            // view-model type.
            var window = Type.GetType("PeldeRel.ViewModels.Y_4_3_1ViewModel");
            var viewModel = Type.GetType("PeldeRel.Views.Y_4_3_1Window");
            object[] paramaters = { (int)ProcessingEnum.Insert, null, myWindowName };
            var content = (Y_4_3_1Window)Activator.CreateInstance(viewModel);
            var viewModelParam = Activator.CreateInstance(window, BindingFlags.CreateInstance, null, paramaters, null);
            content.DataContext = viewModelParam;
            OpenTabWithParam("Y_4_3_1", content);
        }
        /// <summary>
        /// 販売区分
        /// </summary>
        public bool SaleFlagChecked
        {
            get { return ProductsCondition.sale_flagChecked; }
            // The value is stored on ProductsCondition, not in this class. Unticking clears the
            // sales tax selection, and also clears reference_unit_price when purchase is unticked
            // too. Ticking a product whose retail excluded price is null sets the four sale and
            // retail prices to 0 and preselects the default sales tax. For example, ticking sales
            // on a product saved with sales off, whose prices SaveProduct set to null, brings back
            // zeros and the default tax.
            set
            {
                ProductsCondition.sale_flagChecked = value;
                RaisePropertyChanged();
                if (value == false)
                {
                    SelectedSalesTaxRateKubun = null;
                    if (PurchaseFlagChecked == false)
                    {
                        ProductsCondition.reference_unit_price = null;
                    }
                }
                else if (value == true)
                {
                    if (ProductsCondition.retail_price_unit_price_tax_excluded == null)
                    {
                        ProductsCondition.retail_price_unit_price_tax_excluded = 0;
                        ProductsCondition.retail_price_unit_price_tax_included = 0;
                        ProductsCondition.sale_price_tax_excluded = 0;
                        ProductsCondition.sale_price_tax_included = 0;
                        if (this.TaxKubunListSales != null)
                        {
                            var taxList = ((IDictionary<string, string>)this.TaxKubunListSales).Where(x => x.Key == this._defult_tax_rate_kubun.ToString());
                            if (taxList != null)
                            {
                                var taxKeyValuePair = taxList.FirstOrDefault();
                                this.SelectedSalesTaxRateKubun = taxKeyValuePair.Key;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 仕入区分
        /// </summary>
        public bool PurchaseFlagChecked
        {
            get { return ProductsCondition.purchase_flagChecked; }
            // Mirrors SaleFlagChecked for the purchase side. Ticking a product whose purchase
            // excluded price is null also copies the product's unit and unit name into the
            // purchase unit. For example, a product whose unit is id 4 gets purchase_unit 4 along
            // with four zero prices and the default purchase tax.
            set
            {
                ProductsCondition.purchase_flagChecked = value;
                RaisePropertyChanged();
                if (value == false)
                {
                    SelectedPurchaseTaxRateKubun = null;

                    if (SaleFlagChecked == false)
                    {
                        ProductsCondition.reference_unit_price = null;
                    }
                }
                else if (value == true)
                {
                    if (ProductsCondition.purchase_price_unit_price_tax_excluded == null)
                    {
                        ProductsCondition.purchase_price_unit_price_tax_excluded = 0;
                        ProductsCondition.purchase_price_unit_price_tax_included = 0;
                        ProductsCondition.purchase_price_p_unit_price_tax_excluded = 0;
                        ProductsCondition.purchase_price_p_unit_price_tax_included = 0;
                        ProductsCondition.purchase_unit = ProductsCondition.unit;
                        ProductsCondition.purchase_unit_name = ProductsCondition.unit_name;

                        if (this.TaxKubunList != null)
                        {
                            var taxList = ((IDictionary<string, string>)this.TaxKubunList).Where(x => x.Key == this._defult_tax_rate_kubun.ToString());
                            if (taxList != null)
                            {
                                var taxKeyValuePair = taxList.FirstOrDefault();
                                this.SelectedPurchaseTaxRateKubun = taxKeyValuePair.Key;
                            }
                        }
                        RaisePropertyChanged("PurchaseFlagChecked");
                    }
                }
            }
        }

        /// <summary>
        /// 販売区分の入力可否
        /// </summary>
        public bool SalesFlagEnabled
        {
            // Bound to the enabled state of the sales check box. The five-argument constructor
            // sets it to false, and ExistsProducts reads it to reject found products whose
            // sale_flag is 0.
            get
            {
                return _salesFlagEnabled;
            }
            set
            {
                if (_salesFlagEnabled == value)
                    return;

                _salesFlagEnabled = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 仕入区分の入力可否
        /// </summary>
        public bool PurchaseFlagEnabled 
        {
            get
            {
                return _purchaseFlagEnabled;
            }
            set
            {
                if (_purchaseFlagEnabled == value)
                    return;

                _purchaseFlagEnabled = value;
                RaisePropertyChanged();
            }
        }

        #endregion
        #region 権限
        /// <summary>
        /// プラスプランかどうかを判断し、true or false を戻します。
        /// UIの【参照】ボタンによる開閉を制御するために使用します。
        /// </summary>
        public bool IsCategoryValidityControl
        {
            get { return ControlAuthority.IsBasicPlanOver(); }
        }

        #endregion

        /// <summary>
        /// 単位の消去
        /// </summary>
        private void EraseUnit()
        {
            // Writes to the product object directly rather than through a property of this class.
            this._m_productsCondition.unit = null;
            this._m_productsCondition.unit_name = string.Empty;
        }
        /// <summary>
        /// メーカー先の消去
        /// </summary>
        private void EraseMaker()
        {
            this._m_productsCondition.maker_id = null;
            this._m_productsCondition.maker_cd = string.Empty;
            this._m_productsCondition.maker_name = string.Empty;
        }

        /// <summary>
        /// 商品集計分類１の消去
        /// </summary>
        private void EraseAggregate1()
        {
            this._m_productsCondition.products_aggregation_category1 = null;
            this._m_productsCondition.products_aggregation_category1_name = string.Empty;
        }
        /// <summary>
        /// 商品集計分類２の消去
        /// </summary>
        private void EraseAggregate2()
        {
            this._m_productsCondition.products_aggregation_category2 = null;
            this._m_productsCondition.products_aggregation_category2_name = string.Empty;
        }
        /// <summary>
        /// 発注単位の消去
        /// </summary>
        private void ErasePurchaseUnit()
        {
            this._m_productsCondition.purchase_unit = null;
            this._m_productsCondition.purchase_unit_name = string.Empty;
        }

        #region R_5_2.returnType処理
        /// <summary>
        /// 戻り値をセットする
        /// </summary>
        private void SetReturnProperty(int returnCode, int? processFlag,object model = null)
        {
            // Stores the result both in ReturnModel and in PeldeRelWindow.CurrentProperties under
            // parentWindowName|Y_4_1_2, where the parent screen reads it, just as LoadedCommand
            // reads a child result. For example, parent Y_4_3_1 gives the key Y_4_3_1|Y_4_1_2.
            // Each call replaces the entry, so the parent sees the value from the last call.
            this.ReturnModel = new CommonPageDataCollection()
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model
            };

            PeldeRelWindow.CurrentProperties[this.parentWindowName + "|" + myWindowName] = ReturnModel;
        }
        #endregion
    }
}

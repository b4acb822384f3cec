/*
 * Backs a dialog that shows a product's price matrix and returns the number the user
 * double-clicks. Given an id, it fetches product detail through ProductsServices on a worker task,
 * maps the HTTP status to error messages, and on success parses the JSON body in SetProducts.
 * Given a ready model, it skips the fetch and builds the matrix directly. SetProducts fills
 * mProductPriceMatrixesList for the grid, and a double-click on a numeric cell passes its value to
 * SelectedItem, which stores it in ReturnModel.DataClass and closes with Commit. Error dialogs go
 * through CurrentDispatcher, so each constructor captures it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Common;
using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Helpers;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Infrastructures;
using System.Windows.Input;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ダイアログ表示画面：商品検索ダイアログ
    /// </summary>
    public class Z_7_8ViewModel : DialogViewModelBase
    {
        #region フィールド

        /// <summary>
        /// Stays true unless the id is 0, in which case SearchProductAsync clears it and fetches
        /// nothing; no other path in this class changes it.
        /// </summary>
        public bool IsInitialize { get; set; } = true;

        // XamDataGridのコマンド
        private ICommand _grdMatrix_MouseDoubleClick;

        // 戻り値モデル
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }

        // 検索条件モデル
        private m_productsCondition _m_productsCondition = new m_productsCondition();

        // 照会データ
        private List<m_product_price_matrixesCondition> _m_product_price_matrixesCondition = new List<m_product_price_matrixesCondition>();

        #endregion フィールド

        #region プロパティ

        /// <summary>
        /// 検索条件モデル
        /// </summary>
        public m_productsCondition ProductsCondition
        {
            get
            {
                return _m_productsCondition;
            }
            set
            {
                if (this._m_productsCondition == value)
                    return;

                this._m_productsCondition = value;
                this.RaisePropertyChanged(() => this.ProductsCondition);
            }
        }

        /// <summary>
        /// 照会データ
        /// </summary>
        public List<m_product_price_matrixesCondition> mProductPriceMatrixesList
        {
            get
            {
                return _m_product_price_matrixesCondition;
            }
            set
            {
                if (this._m_product_price_matrixesCondition == value)
                    return;

                this._m_product_price_matrixesCondition = value;
                this.RaisePropertyChanged(() => this.mProductPriceMatrixesList);
            }
        }

        /// <summary>
        /// XamDataGridのダブルクリック
        /// </summary>
        public ICommand grdMatrix_MouseDoubleClick
        {
            get
            {
                // Created once and cached; the command parameter must be the XamDataGrid itself,
                // because XDG_MouseDoubleClick casts it.
                if (this._grdMatrix_MouseDoubleClick == null)
                    this._grdMatrix_MouseDoubleClick = new RelayCommand<object>(XDG_MouseDoubleClick);
                return this._grdMatrix_MouseDoubleClick;
            }
        }
        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// 初期モデルを使用するコンストラクタ
        /// </summary>
        public Z_7_8ViewModel()
        {
            // UpdateControl用ディスパチャ
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        public Z_7_8ViewModel(int? id)
        {
            // UpdateControl用ディスパチャ
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // id.Value throws InvalidOperationException when id is null, so callers must pass an
            // id; 0 is accepted and makes SearchProductAsync skip the fetch.
            _m_productsCondition.id = id.Value;
            
            // ViewModel初期化
            Initialize();
        }

        /// <summary>
        /// 変数の初期化
        /// </summary>
        /// <param name="model"></param>
        public Z_7_8ViewModel(m_productsCondition model)
        {
            // UpdateControl用ディスパチャ
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // This path does not fetch data. SetProducts(null) only
            // builds the matrix from the given model.
            ProductsCondition = model;
            // model must not be null, because SetProducts reads its matrix; a missing matrix shows
            // its error through the dispatcher captured above, synchronously and before the dialog
            // opens.
            SetProducts(null);
        }

        #endregion コンストラクタ

        #region コマンド

        #endregion コマンド

        #region メソッド
        /// <summary>
        /// 非同期の初期処理
        /// </summary>
        public override void Initialize()
        {
            // 親画面からデータ取得
            SearchProductAsync();
        }

        /// <summary>
        /// 商品のデータ取得
        /// </summary>
        public void SearchProductAsync()
        {
            // An id of 0 means nothing to look up: the dialog opens with an empty matrix and
            // IsBusy is never set.
            if (_m_productsCondition.id == 0)
            {
                IsInitialize = false;
                return;
            }

            Task getProductTask;
            ProductsServices _service;
            ApiResultModel result;

            _service = new ProductsServices();
            result = new ApiResultModel();
            // ビジー状態へ移行
            IsBusy = true;
            // 条件データ取得タスク
            getProductTask = Task.Run(async () =>
            {                                          
                // Assigns the captured result variable from the worker thread; the continuation
                // below reads it only after this task ends.
                result = await _service.GetProductsDetailAsync((int)_m_productsCondition.id);
            });
            
            // The continuation runs on a thread-pool thread, so message boxes go through
            // CurrentDispatcher.Invoke, and SetProducts is also called from this thread.
            Task.WhenAll(getProductTask).ContinueWith((taskResult) =>
            {
                // タスクの終了確認
                if (taskResult.IsCompleted)
                {
                    // タスク中にエラーが発生したか
                    if (taskResult.IsFaulted)
                    {
                        // 商品取得に失敗しました。
                        CurrentDispatcher.Invoke(() =>
                        {
                            // A fault in the service call shows only E0070; result still holds the
                            // empty ApiResultModel created before the task.
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    // 500番台のStatusCode
                    else if (result.StatusCode >= 500)
                    {
                        // エラーメッセージリスト
                        List<string> errMsgList = new List<string>();
                        // 検索処理に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        // 実行時の例外エラーが発生しました。
                        errMsgList.Add(result.ErrorMessage);
                        // ダイアログ表示
                        CurrentDispatcher.Invoke(() =>
                        {
                            // For status 500 and above, the second message is the service's error
                            // text as given, even if it is empty.
                            ShowMessage.ShowMessages(errMsgList);
                        });
                    }
                    // 400番台のStatusCode
                    else if (result.StatusCode >= 400)
                    {
                        // エラーメッセージリスト
                        List<string> errMsgList = new List<string>();
                        // 検索処理に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        // Web経由したエラーが発生しました。
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            // For 400–499 the service's text is shown when present, otherwise
                            // E0070, so a 404 with no message shows E0033 followed by E0070; any
                            // status below 400 counts as success and goes to SetProducts.
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            // 商品取得に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }


                        // ダイアログ表示
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                    }
                    else
                    {
                        // 商品データ設定
                        SetProducts(result.ResponseBody);
                    }
                    // ビジー解除
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 商品取得情報の表示準備
        /// </summary>
        /// <param name="body"> データが格納されている文字列 </param>
        private void SetProducts(string body)
        {
            // bodyがnullでない時
            if (body != null)
            {
                // 0件の場合、処理終了
                if ("[]".Equals(body))
                {
                    // An empty JSON array returns before the matrix is built, so the grid keeps
                    // its current rows and no change is raised.
                    return;
                }

                // 商品データ解析（詳細の場合は単一オブジェクト、一覧の場合はList型）
                try
                {
                    // 商品詳細データを変換
                    ProductsCondition = Newtonsoft.Json.JsonConvert.DeserializeObject<m_productsCondition>(body);
                }
                catch
                {
                    // 一覧画面の場合：リスト化したjsonから先頭（配列番号０）データ取得
                    var getList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_productsCondition>>(body);
                    // Reached when the body is not a single object; a list gives its first
                    // element, and a null or empty list leaves ProductsCondition as it was. A body
                    // that fails both parses throws out of SetProducts.
                    if (getList != null && getList.Count > 0)
                    {
                        ProductsCondition = getList.FirstOrDefault();
                    }
                }
            }

            // 商品単価マトリクス情報
            if (ProductsCondition.m_product_price_matrix == null)
            {
                // 空行追加
                mProductPriceMatrixesList = ToolBarHelper.AddLine(mProductPriceMatrixesList, true);
                // Invoke needs CurrentDispatcher, which the constructors set.
                CurrentDispatcher.Invoke(() =>
                {
                    // 単価マトリクスのデータ取得に失敗しました。
                    ShowMessage.ShowErrorMessages(MessageError.E0002, new string[] { "単価マトリクス" });
                });
            }
            else
            {
                // 文字列分割
                ProductsCondition.m_product_price_matrix.SplitPriceMatrxies();

                #region 照会用データの設定
                // 空行追加
                mProductPriceMatrixesList = ToolBarHelper.AddLine(mProductPriceMatrixesList, true);
                // 1行目に格納
                mProductPriceMatrixesList[0] = ProductsCondition.m_product_price_matrix;
                #endregion
            }

            // Raised explicitly because the setter skips notification when AddLine hands back the
            // same list, and replacing row 0 never notifies by itself; that replacement relies on
            // AddLine leaving at least one row.
            this.RaisePropertyChanged(() => this.mProductPriceMatrixesList);
        }

        /// <summary>
        /// 終了ボタン押下時
        /// </summary>
        public override void DialogClose(ReturnType param = ReturnType.Close)
        {
            // The default Close lets the view call it with no argument; it adds nothing to the
            // base close.
            base.DialogClose(param);
        }

        /// <summary>
        /// 代表パッケージ選択：XamDataGridのダブルクリック時
        /// </summary>
        public void SelectedItem( object values )
        {
            // 戻り値を設定
            ReturnModel.DataClass = values;

            // 終了処理
            base.DialogClose(ReturnType.Commit);
        }

        /// <summary>
        /// XamDataGridのダブルクリック
        /// </summary>
        /// <param name="obj"></param>
        private void XDG_MouseDoubleClick(object obj)
        {
            // obj must be a XamDataGrid or the cast throws; the grid's active cell supplies the
            // value.
            Cell cell = ((XamDataGrid)obj).ActiveCell;
            // 数値以外は値を返さない
            if (cell != null && cell?.Value != null && ValidationNumeric.IsNumeric(cell.Value.ToString()))
            {
                // Only cells whose text is numeric are returned, and the caller gets the cell's
                // converted value rather than its text; SelectedItem then closes with Commit. A
                // double-click on an empty or non-numeric cell does nothing and keeps the dialog
                // open.
                SelectedItem(cell.ConvertedValue);
            }
        }
        #endregion メソッド
    }
}

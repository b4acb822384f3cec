/*
 * Supports the cost-input mode of the slip detail grid. It renumbers cost rows and offers four
 * commands that turn the child cost total (cost_detail_total) into a sale amount or unit price on
 * the parent detail, using either an expense rate or a gross-profit rate. It also provides a copy
 * command and two lookups that open the product or supplier search window and write the chosen
 * record into the selected row. The steps share CenterSlipGrid, whose CellValueChanged handler is
 * detached while values are written and reattached afterwards. The price commands finish by
 * calling SetCostInputHeader after filling InputHeaderPrice and InputHeaderAmount.
 */
using CSharpControls;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Tools;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public partial class C_2_7_4ViewModel : C_2ViewModel
    {
        /// <summary>
        /// [原価入力]外注原価行番号設定
        /// </summary>
        public void CostSetGridRowNumber()
        {
            // An empty grid has nothing to renumber. Otherwise the cast below expects ItemsSource
            // to be a List<t_project_slip_details>.
            if (CenterSlipGrid.RowCount == 0)
            {
                return;
            }

            //明細取得
            var dataList = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;
            //遅延評価対策
            CenterSlipGrid.CellValueChanged -= CellValueChanged;

            // Numbers the rows 1..n in the list's current order; for example, three rows get 1, 2
            // and 3. The handler is detached around the loop so that these writes do not start the
            // cell-change recalculation.
            for (int i = 0; i < dataList.Count; i++)
            {
                dataList[i].cost_input_row_number = i + 1;
            }
            //遅延評価対策
            CenterSlipGrid.CellValueChanged += CellValueChanged;

            // Tells bindings on project_slip_cost_input_details that the row numbers have changed.
            RaisePropertyChanged("project_slip_cost_input_details");

        }

        /// <summary>
        /// [原価入力]外注原価行番号再設定
        /// </summary>
        /// <remarks>
        /// 行のドラッグ操作の後に呼び出し行番号を再設定します。
        /// </remarks>
        public void CostSetGridRowNumberInsert()
        {
            if (CenterSlipGrid.RowCount == 0)
            {
                return;
            }

            //明細取得
            var dataList = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;
            // OrderBy builds a new list sorted by the old numbers, and the grid's own list keeps
            // its order. The row objects are shared, so renumbering them changes the grid's items.
            // For example, rows numbered 4, 1, 2 become 3, 1, 2. LINQ's OrderBy is stable, so rows
            // with the same number keep their source order.
            dataList = dataList.OrderBy(o => o.cost_input_row_number).ToList();

            //遅延評価対策
            CenterSlipGrid.CellValueChanged -= CellValueChanged;

            for (int i = 0; i < dataList.Count; i++)
            {
                dataList[i].cost_input_row_number = i + 1;
            }
            //遅延評価対策
            CenterSlipGrid.CellValueChanged += CellValueChanged;

            RaisePropertyChanged("project_slip_cost_input_details");

        }

        #region  明細の原価入力
        /// <summary>
        /// 【合計原価】経費を加味した原価で売上金額を作成
        /// </summary>
        public ViewModelCommand CostAmountCommand
        {
            get
            {
                // The command is built on first access and then reused.
                if (_costAmountCommand == null)
                    _costAmountCommand = new ViewModelCommand(() =>
                    {
                        // 変更している場合、他に影響するので計算行わない
                        if (IsBusy) { return; }

                        // A null or zero expense rate leaves the parent detail untouched.
                        if (CostExtraRate == null || CostExtraRate == 0)
                            return;

                        parent_t_project_slip_detail.price = null;

                        // Clears the unit price and sets the amount directly from cost plus the
                        // rate. For example, a cost total of 10000 with a rate of 20 gives 10000 ×
                        // 1.2 = 12000.
                        parent_t_project_slip_detail.amount = cost_detail_total * (1 + (CostExtraRate / 100));

                        // isSetDetailRow = trueにすることでEndEditイベントを抜け
                        // 親明細の金額変更→SetCostInputHeaderで子明細全てを再計算、
                        // 子明細行の金額と単価の計算を抜けることができる
                        isSetDetailRow = true;

                        // Puts the same figures into the header fields while isSetDetailRow is
                        // still true.
                        InputHeaderPrice = null;

                        InputHeaderAmount = cost_detail_total * (1 + (CostExtraRate / 100));

                        // The flag is cleared before SetCostInputHeader, so the suppression only
                        // covers the header assignments above.
                        isSetDetailRow = false;
                        SetCostInputHeader();
                    });

                return _costAmountCommand;
            }
        }

        /// <summary>
        /// 【合計原価】経費を加味して売上金額を作成
        /// </summary>
        public ViewModelCommand CostPriceCommand
        {
            get
            {
                if (_costPriceCommand == null)
                    _costPriceCommand = new ViewModelCommand(() =>
                    {
                        // 変更している場合、他に影響するので計算行わない
                        if (IsBusy) { return; }

                        if (CostExtraRate == null || CostExtraRate == 0)
                            return;

                        // The quantity is needed because the price is derived as amount ÷
                        // quantity. A null or zero quantity stops here with an error message.
                        if (parent_t_project_slip_detail.quantity == null || parent_t_project_slip_detail.quantity.Value == decimal.Zero)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E9999, new String[] { "明細の数量が入っていません。" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // 原価込み売上金額
                        var resultAmount = cost_detail_total * (1 + (CostExtraRate / 100));

                        // 売価
                        var resultPrice = resultAmount / parent_t_project_slip_detail.quantity.Value;

                        // Rounds the price with the project's settings. If ProjectDetail is null,
                        // the defaults are 1 and 0 here, while the amount rounding below falls
                        // back to 1 for its last argument.
                        parent_t_project_slip_detail.price = AmountTool.RoundTheAmount(resultPrice, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), (byte)(ProjectDetail?.c_fractional_processing ?? 0));

                        // The amount is recomputed from the rounded price, not taken from
                        // resultAmount, so that amount equals price × quantity. For example, 11000
                        // over a quantity of 3 is 3666.67; if the price rounds to 3667, the amount
                        // becomes 11001.
                        var priceCalc = (parent_t_project_slip_detail.price ?? 0) * (parent_t_project_slip_detail.quantity ?? 0);
                        parent_t_project_slip_detail.amount = SlipTool.RoundTheAmount(priceCalc, 1, (byte)(ProjectDetail?.c_fractional_processing ?? 1));

                        // The header receives values from the same rounding calls, so it matches
                        // the parent detail.
                        InputHeaderPrice = AmountTool.RoundTheAmount(resultPrice, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), (byte)(ProjectDetail?.c_fractional_processing ?? 0));
                        InputHeaderAmount = SlipTool.RoundTheAmount(priceCalc, 1, (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                        SetCostInputHeader();
                    });
                return _costPriceCommand;
            }
        }

        /// <summary>
        /// 【合計原価】粗利率を加味した原価で売上金額を作成
        /// </summary>
        public ViewModelCommand GrossAmountCommand
        {
            get
            {
                if (_grossAmountCommand == null)
                {
                    _grossAmountCommand = new ViewModelCommand(() =>
                    {
                        // 変更している場合、他に影響するので計算行わない
                        if (IsBusy) { return; }
                        // A null or zero gross-profit rate means no calculation.
                        if (GrossProfitSettingRate == null || GrossProfitSettingRate == 0)
                            return;

                        // A rate of 100 would make the divisor (100 − rate) zero.
                        if (GrossProfitSettingRate == 100)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E9999, new String[] { "割り切れない数値が入力されています。" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return;
                        }

                        parent_t_project_slip_detail.price = null;
                        // Sets the amount so that the profit is the given share of sales. For
                        // example, a cost of 8000 at 20% gives 8000 / 80 × 100 = 10000, which
                        // leaves a profit of 2000, or 20% of 10000.
                        parent_t_project_slip_detail.amount = cost_detail_total / (100 - GrossProfitSettingRate) * 100;

                        // isSetDetailRow = trueにすることでEndEditイベントを抜け
                        // 親明細の金額変更→SetCostInputHeaderで子明細全てを再計算、
                        // 子明細行の金額と単価の計算を抜けることができる
                        isSetDetailRow = true;

                        // The header mirrors the parent values while isSetDetailRow suppresses the
                        // edit handling, as in CostAmountCommand.
                        InputHeaderPrice = null;
                        InputHeaderAmount = cost_detail_total / (100 - GrossProfitSettingRate) * 100;

                        isSetDetailRow = false;
                        // Runs SetCostInputHeader last, after the flag is reset, so it works from
                        // the new header amount.
                        SetCostInputHeader();
                    });
                }
                return _grossAmountCommand;
            }
        }

        /// <summary>
        /// 【合計原価】粗利率を加味して売上金額を作成
        /// </summary>
        public ViewModelCommand GrossPriceCommand
        {
            get
            {
                if (_grossPriceCommand == null)
                    _grossPriceCommand = new ViewModelCommand(() =>
                    {
                        // 変更している場合、他に影響するので計算行わない
                        if (IsBusy) { return; }

                        if (GrossProfitSettingRate == null || GrossProfitSettingRate == 0)
                            return;

                        // The quantity is checked before the rate of 100, so a missing quantity is
                        // reported first.
                        if (parent_t_project_slip_detail.quantity == null || parent_t_project_slip_detail.quantity.Value == decimal.Zero)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E9999, new String[] { "明細の数量が入っていません。" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // Guards the division by (100 − rate) below.
                        if (GrossProfitSettingRate == 100)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E9999, new String[] { "割り切れない数値が入力されています。" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // 原価込み売上金額
                        var resultAmount = cost_detail_total / (100 - GrossProfitSettingRate) * 100;

                        // 売価
                        var resultPrice = resultAmount / parent_t_project_slip_detail.quantity.Value;

                        // Unlike CostPriceCommand, the last rounding argument is fixed at 2 here
                        // and for the amount, not read from ProjectDetail.
                        parent_t_project_slip_detail.price = AmountTool.RoundTheAmount(resultPrice, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), 2);

                        // The amount is again rebuilt from the rounded price × quantity, so the
                        // two stay consistent.
                        var priceCalc = (parent_t_project_slip_detail.price ?? 0) * (parent_t_project_slip_detail.quantity ?? 0);
                        parent_t_project_slip_detail.amount = SlipTool.RoundTheAmount(priceCalc, 1, 2);

                        // The header uses the same rounding as the parent detail just above.
                        InputHeaderPrice = AmountTool.RoundTheAmount(resultPrice, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), 2);
                        InputHeaderAmount = SlipTool.RoundTheAmount(priceCalc, 1, 2);
                        SetCostInputHeader();
                    });
                return _grossPriceCommand;
            }
        }
        #endregion

        /// <summary>
        /// ﾚﾏﾝﾄﾞ：ｺﾋﾟｰ集計、原価入力
        /// </summary>
        public System.Windows.Input.ICommand CopyWithCostCommand
        {
            get
            {
                if (_copyWithCostCommand == null)
                {
                    // Created once and reused. Running it calls CopyParentDetail.
                    _copyWithCostCommand = new RelayCommand(CopyParentDetail);
                }
                return _copyWithCostCommand;
            }
        }

        /// <summary>
        /// 商品検索画面表示処理
        /// </summary>
        public override void OpenRefProductsWindow(Object obj)
        {
            // The "as" cast yields null when no detail row is selected. That null is passed on to
            // setProducts.
            var data = ((GcSpreadGrid)obj).SelectedItem as t_project_slip_details;
            m_productsCondition condition = new m_productsCondition();
            // Limits the search to products with sale_flag 1 and status 1.
            condition.sale_flag = 1;
            condition.status = 1;

            using (var pvm = new Z_2_3ViewModel(condition, 1))
            {
                // Raising the transition message shows the search window. ReturnModel is read once
                // it returns.
                Messenger.Raise(new TransitionMessage(pvm, "ProductsSearchCommand"));
                if (pvm.ReturnModel.ReturnCode.HasValue)
                {
                    // Return code 0 applies the chosen product, 1 opens a new tab for the active
                    // row, and 9 or any other code does nothing.
                    switch (pvm.ReturnModel.ReturnCode)
                    {
                        case 9:
                            break;
                        case 0:
                            var products = (m_products)pvm.ReturnModel.DataClass;
                            // The header is marked as changed only outside cost-input mode.
                            if (!IsCostInput)
                            {
                                this.Header.IsChangedDetails = true;
                            }
                            // Detaching the handler keeps setProducts' writes from triggering the
                            // per-cell recalculation.
                            CenterSlipGrid.CellValueChanged -= CellValueChanged;
                            setProducts(data, products, false);
                            CenterSlipGrid.CellValueChanged += CellValueChanged;

                            // ChangeNameType runs on the active row after the handler is
                            // reattached.
                            ChangeNameType(0, this.CenterSlipGrid.ActiveRowIndex, true);
                            break;
                        case 1:
                            Y_4_1_2OpenNewTab(CenterSlipGrid.ActiveRowIndex);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 仕入先検索画面表示処理
        /// </summary>
        public override void OpenRefSupplierWindow(Object obj)
        {
            var grid = (GcSpreadGrid)obj;
            var data = grid.SelectedItem as t_project_slip_details;
            // The active row index is captured before the dialog opens, and the finally block
            // writes the row back at that index.
            var activeRowIndex = grid.ActiveRowIndex;

            m_suppliersCondition condition = new m_suppliersCondition();
            // Limits the search to records with customer_flag 0 and supplier_flag 1.
            condition.customer_flag = 0;//取引先区分
            condition.supplier_flag = 1;

            //画面（項目）設定確認
            using (var pvm = new Z_2_1ViewModel(condition, 0))
            {
                Messenger.Raise(new TransitionMessage(pvm, "SuppliersSearchCommand"));
                if (pvm.ReturnModel.ReturnCode.HasValue)
                {
                    switch (pvm.ReturnModel.ReturnCode)
                    {
                        case 9:
                            break;
                        case 0:
                            var suppliers = (m_suppliers)pvm.ReturnModel.DataClass;
                            // A null supplier leaves the row as it was.
                            if (suppliers != null)
                            {
                                try
                                {
                                    //遅延評価対策
                                    CenterSlipGrid.CellValueChanged -= CellValueChanged;

                                    // Copies the supplier's id, code and name onto the row before
                                    // the unit price lookup.
                                    data.purchase_supplier_id = suppliers.id;
                                    data.purchase_supplier_cd = suppliers.supplier_cd;
                                    data.purchase_supplier_name = suppliers.supplier_name;

                                    //　50207対応 原価入力 行追加時に商品選択の引当ﾛｼﾞｯｸを追加 下記呼び出し
                                    int checkedPID = 0;

                                    var productId = data?.m_product_id;   // checkedPID = 商品ID
                                    var variety_id = data?.m_variety_id;    // checkedVID = 品種ID
                                    // The price lookup needs a product id that parses as an int
                                    // and a positive supplier id. A null supplier id makes the
                                    // lifted comparison false.
                                    if (productId != null && int.TryParse(productId.ToString(), out checkedPID))
                                    {
                                        if (data?.purchase_supplier_id > 0)
                                        {
                                            int? standard_s_unit_price_determination = null;

                                            var supplierId = data.purchase_supplier_id.Value;  // suppliersId = 仕入先ID
                                            int? vid = null;
                                            int v;
                                            if (variety_id != null && int.TryParse(variety_id.ToString(), out v))
                                                vid = v;

                                            if (suppliers != null)
                                            {
                                                // The selected supplier's own price-setting value is
                                                // used when it is greater than 0. Otherwise it is
                                                // fetched from the service below.
                                                if (suppliers.s_unit_price_determination > 0)
                                                {
                                                    standard_s_unit_price_determination = suppliers.s_unit_price_determination;
                                                }
                                            }

                                            decimal? price;
                                            decimal? rate;
                                            decimal? retail_price_unit_price;
                                            string unit_name;

                                            if (standard_s_unit_price_determination == null)
                                            {
                                                // このタイミングで[standard_s_unit_price_determination] 仕入単価の設定基準
                                                // 仕入単価の設定基準をサプライヤーの設定から取得して、purchaseGetProductsPriceへ渡すように修正
                                                var dSupplierService = new SupplierServices();
                                                // Blocks the calling thread until the fetch finishes
                                                // or 20000 ms pass. On timeout, on a null response
                                                // or on a "[]" body, the value stays null and no
                                                // price is looked up. If the task faults, WaitAll
                                                // throws an AggregateException, which the catch
                                                // below logs.
                                                Task t = Task.Run(async () =>
                                                {
                                                    ApiResultModel model = await dSupplierService.GetSuppliersByIdAsync(supplierId);
                                                    if (model != null && model.ResponseBody != null)
                                                    {
                                                        if (!model.ResponseBody.Equals("[]"))
                                                        {
                                                            m_suppliers suppliersModel = JsonConvert.DeserializeObject<m_suppliers>(model.ResponseBody);
                                                            standard_s_unit_price_determination = suppliersModel.s_unit_price_determination;
                                                        }
                                                    }
                                                });
                                                Task.WaitAll(new Task[] { t }, 20000);
                                            }

                                            // The ref results are reset so that only values
                                            // returned by purchaseGetProductsPrice are applied.
                                            price = null;
                                            rate = null;
                                            retail_price_unit_price = null;
                                            unit_name = null;
                                            // The && short-circuits, so purchaseGetProductsPrice
                                            // runs only when a price-setting value was found.
                                            if (standard_s_unit_price_determination != null && purchaseGetProductsPrice(supplierId, (int)standard_s_unit_price_determination, checkedPID, vid, ref price, ref unit_name, ref rate, ref retail_price_unit_price))
                                            {
                                                // Each result overwrites the row only if it is
                                                // non-empty or non-zero, so a zero price keeps the
                                                // row's existing price.
                                                if (!(string.IsNullOrEmpty(unit_name)))
                                                {
                                                    data.unit_name = unit_name;
                                                }
                                                if ((price ?? 0) != 0)
                                                {
                                                    data.price = price;
                                                }
                                                if ((rate ?? 0) != 0)
                                                {
                                                    data.rate = rate;
                                                }
                                                if ((retail_price_unit_price ?? 0) != 0)
                                                {
                                                    data.retail_price_unit_price = retail_price_unit_price;
                                                }

                                                // 「価格」が設定されている場合はここで「金額」を計算しておき、setTypeではここの値を上書きしないよう修正 「調整金増減額」も実行
                                                if (data.quantity >= 0)
                                                {
                                                    // The amount is set only when both quantity and
                                                    // price are non-null and not negative. For example,
                                                    // a price of 150 × a quantity of 4 = 600, after
                                                    // rounding, which also becomes the initial
                                                    // amount_cal.
                                                    if (data.price >= 0)
                                                    {
                                                        var priceCalc = (data.price ?? 0) * (data.quantity ?? 0);
                                                        priceCalc = SlipTool.RoundTheAmount(priceCalc, 1, (byte)(ProjectDetail?.c_fractional_processing ?? 1));  // 丸め処理
                                                        data.amount = priceCalc;
                                                        data.amount_cal = priceCalc; // 計算後金額初期表示
                                                    }
                                                }
                                            }

                                            //　50207対応 原価入力 行追加時に商品選択の引当ﾛｼﾞｯｸを追加 ここまで
                                        }
                                    }

                                    // As with products, the header change flag is set only outside
                                    // cost-input mode.
                                    if (!IsCostInput)
                                    {
                                        this.Header.IsChangedDetails = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Errors are logged rather than rethrown, and the finally
                                    // block still runs.
                                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                                }
                                finally
                                {
                                    //明細取得
                                    this.disp_project_slip_cost_input_details[activeRowIndex] = data;
                                    // Runs even after an error. It stores the row at the captured
                                    // index, rebinds the grid to
                                    // disp_project_slip_cost_input_details, reruns WindowLoad and
                                    // only then reattaches the handler.
                                    CenterSlipGrid.ItemsSource = this.disp_project_slip_cost_input_details;
                                    WindowLoad();
                                    //遅延評価対策
                                    CenterSlipGrid.CellValueChanged += CellValueChanged;
                                }
                            }

                            // Return code 9 and unlisted codes fall through without changes.
                            break;
                    }
                }
            }
        }

    }
}

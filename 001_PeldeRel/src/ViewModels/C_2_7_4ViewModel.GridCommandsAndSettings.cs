/*
 * Fills a cost-input slip row from a product master record, runs the grid's row commands, copies a
 * parent row into the grid, saves two checkbox settings and checks or unchecks every shown row.
 * setProducts sets names, the standard text and cost unit prices. It then takes a price from the
 * header supplier's unit price determination, lets the standard supplier's purchase price override
 * it, works out the amount and refreshes totals. GridRowCopy and CostSwitching share
 * parent_t_project_slip_detail and Recalculation_IsChecked. GridRowCopy detaches CellValueChanged
 * before it writes cells, reattaches it afterwards and then calls SetCostInputHeader.
 * ProjectDetail supplies the supplier, unit price determination and rounding settings used
 * throughout.
 */
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Tools;
using Livet.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PeldeRel.ViewModels {
    public partial class C_2_7_4ViewModel : C_2ViewModel {

        /// <summary>
        /// Source row for GridRowCopy. CostSwitching multiplies its quantity by the product's
        /// required factor. The setter raises change notification so bound views refresh.
        /// </summary>
        public t_project_slip_details parent_t_project_slip_detail {
            get { return _parent_t_project_slip_detail; }
            set { _parent_t_project_slip_detail = value; RaisePropertyChanged("parent_t_project_slip_detail"); }
        }

        /// <summary>
        /// Rows shown in the cost input grid. CheckOn and CheckOff walk it by index, so a null list
        /// throws inside their try block and is only logged.
        /// </summary>
        public List<t_project_slip_details> disp_project_slip_cost_input_details {
            get { return _disp_project_slip_cost_input_details; }
            set { _disp_project_slip_cost_input_details = value; RaisePropertyChanged("disp_project_slip_cost_input_details"); }
        }

        /// <summary>
        /// When true, GridRowCopy sends quantity through CostSwitching instead of copying the
        /// parent's value. CostSwitching then sets quantity to the required factor times the parent
        /// quantity. Save_LineUnitCostInput persists this flag.
        /// </summary>
        public bool Recalculation_IsChecked {
            get { return _recalculation_IsChecked; }
            set { _recalculation_IsChecked = value; RaisePropertyChanged("Recalculation_IsChecked"); }
        }
        /// <summary>
        /// Persisted by Save_RememberCostProfitSettings into the same LineUnitCostInputs settings
        /// section as Recalculation_IsChecked.
        /// </summary>
        public bool RememberCostProfitSettings_IsChecked {
            get { return _rememberCostProfitSettings_IsChecked; }
            set { _rememberCostProfitSettings_IsChecked = value; RaisePropertyChanged("RememberCostProfitSettings_IsChecked"); }
        }

        /// <summary>
        /// Product name, maker, standard and the three cost unit prices are always taken from
        /// model; they become null when model is null. With isClear the identifying and pricing
        /// fields are then reset. Without it, price, supplier, insurance rate and amount are
        /// resolved. Both paths end in CalcTotalAmount, so totals follow every call.
        /// </summary>
        public override void setProducts(t_project_slip_details row, m_products model, bool isClear = false)
        {
            // 商品Idをセット
            row.m_product_id = model?.id;

            // 入力されたコード取得
            if (!isClear)
            {
                // Only when not clearing is product_cd replaced by the master's code; a clear
                // keeps whatever code the row had.
                row.product_cd = model.product_cd;
            }
            // 商品名
            row.product_name = model?.product_name;

            // 品種をセット
            row.m_variety_id = model?.m_variety_id;            // 品種Id
            row.m_variety_name = model?.variety_name;          // 品種名
            row.maker_cd = model?.maker_cd;                    // メーカーコード
            row.maker_name = model?.maker_name;                // メーカー名
            // Display standard: both parts give "maker_cd/standard", e.g. "A1" and "X-200" give
            // "A1/X-200". Only one part present gives that part alone, and neither gives null.
            string stand = null;
            if (model?.maker_cd != null && model?.standard != null)
            {
                stand = model.maker_cd + "/" + model.standard;
            }
            else if (model?.maker_cd != null)
            {
                stand = model.maker_cd;
            }
            else if (model?.standard != null)
            {
                stand = model.standard;
            }
            row.standard = stand;                              // 規格/型番
            row.cost_unit_price_material = model?.cost_unit_price_material;
            row.cost_unit_price_work = model?.cost_unit_price_work;
            row.cost_unit_price_other = model?.cost_unit_price_other;

            //品種タイプがまだセットされていない場合は、品種IDで品種マスタから取得してセットする

            if (row.m_variety_id > 0 && row.variety_type == null)
            {
                row.variety_type = getVarietyType(model?.m_variety_id);
            }

            // 品種マスタ（計算設定カラム（JSON文字列）のスケール計算設定モデル生成
            row.calculation_setting = ScaleCalculationSetting.GetModelScaleCalculationSetting(
                                                    row.variety_type, model);

            // 行データのクリア
            if (isClear)
            {
                // イベント会場
                row.event_place = null;
                // 場所
                row.place = null;
                // 商品ID
                row.m_product_id = null;
                // 品種ID
                row.m_variety_id = null;
                // 品種名
                row.m_variety_name = null;
                // 数量
                row.quantity = null;
                // 単位
                row.unit_name = null;
                // 単価
                row.price = null;
                // 金額
                row.amount = null;
                // 備考
                row.remark = null;
                // 価格.comから取得する単価を初期化しておく
                row.retail_price_unit_price = null;
                // 仕入税区分
                row.tax_classification = null;
                row.court_productivity_rate = null;
                row.rate = null;

                row.m_tax_id = null;
                row.tax_rate = null;

                row.purchase_social_insurance_charge_rate = null;
                // The flag returns to 0, the same value the insurance branch starts from. Only a
                // rate taken from the standard supplier sets it to 1.
                row.purchase_social_insurance_charge_rate_flag = 0;

                // variety_type and calculation_setting are dropped after being computed above, so
                // a cleared row carries neither.
                row.variety_type = null;
                row.calculation_setting = null;
            }
            else
            {
                // Productivity rate is overwritten with the product's average rate, which may be
                // null.
                row.court_productivity_rate = model?.average_productivity_rate;
                //単価取得

                //// 仕入 単価区分に基づいて取得
                ProductsPriceModel productPrice = null;
                // The header price lookup needs both a supplier and a unit price determination on
                // ProjectDetail. If either is missing, productPrice stays null and the row keeps
                // its earlier price fields unless the standard supplier lookup below sets them.
                if (ProjectDetail.m_supplier_id != null)
                {
                    if (ProjectDetail.c_unit_price_determination != null)
                    {
                        // Cost input picks the tab type from the row's tab_id: 2 gives cost2, 3
                        // gives cost3, and anything else, including null, gives cost1. Other
                        // screens use the selected tab as it is.
                        var type = SelectedTabEnum;
                        if (IsCostInput)
                        {
                            // 原価入力タブのグリッドからの処理
                            switch (row?.tab_id)
                            {
                                case 2:
                                    type = SlipEnum.Type.cost2;
                                    break;
                                case 3:
                                    type = SlipEnum.Type.cost3;
                                    break;
                                default:
                                    type = SlipEnum.Type.cost1;
                                    break;
                            }
                        }
                        SlipEnum.Type col = type;
                        productPrice = SlipTool.GetProductsPrice(col, (int)ProjectDetail.m_supplier_id,
                                                                (int)ProjectDetail.c_unit_price_determination, model, row.m_product_id, row.m_variety_id);
                    }
                }

                if (productPrice != null)
                {
                    // maker_name is filled from the price record only when the master gave none.
                    // Null names and units from the price record become empty strings.
                    if (string.IsNullOrEmpty(row.maker_name))
                    {
                        row.maker_name = string.IsNullOrEmpty(productPrice.maker_name) ? string.Empty : productPrice.maker_name;
                    }
                    row.unit_name = string.IsNullOrEmpty(productPrice.unit_name) ? string.Empty : productPrice.unit_name;
                    // A missing price becomes 0, and only a positive price is rounded, using the
                    // header's rounding method (default 1) and fractional processing (default 0).
                    // rate and retail unit price also default to 0.
                    row.price = productPrice.price ?? 0;
                    if (row.price > 0)
                    {
                        row.price = AmountTool.RoundTheAmount(productPrice.price, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), (byte)(ProjectDetail?.c_fractional_processing ?? 0));
                    }
                    row.rate = productPrice.rate ?? 0;
                    row.retail_price_unit_price = productPrice.retail_price_unit_price ?? 0;
                }

                // Per-row rate: a product with a standard supplier takes that supplier's rate and
                // sets flag 1. When that rate is null, or there is no supplier, the cost2 header's
                // rate is used with flag 0. For example, a supplier with no rate gives the header
                // rate and flag 0.
                if (IsInsuranceChargeRate)//ヘッダ値より優先
                {

                    row.purchase_social_insurance_charge_rate_flag = 0;

                    if (model.standard_supplier_id > 0)
                    {
                        //標準仕入先から取得
                        row.purchase_social_insurance_charge_rate = SlipTool.GetInsuranceChargeRate((int)model.standard_supplier_id);
                        if (row.purchase_social_insurance_charge_rate == null)
                        {
                            row.purchase_social_insurance_charge_rate = ProjectDetail?.t_project_slip_cost2_header.social_insurance_charge_rate;
                        }
                        else
                        {
                            row.purchase_social_insurance_charge_rate_flag = 1;
                        }
                    }
                    else
                    {
                        row.purchase_social_insurance_charge_rate = ProjectDetail?.t_project_slip_cost2_header.social_insurance_charge_rate;
                    }
                }

                // The product's standard supplier becomes the row's purchase supplier. Without
                // one, the row keeps its existing purchase supplier, which can still drive the
                // lookup below.
                if (model.standard_supplier_id > 0)
                {

                    row.purchase_supplier_id = model.standard_supplier_id;
                    row.purchase_supplier_cd = model.standard_supplier_code;
                    row.purchase_supplier_name = model.standard_supplier_name;
                }

                //標準仕入先から取得
                if (row != null && row.m_product_id > 0 && row != null && row.purchase_supplier_id > 0)
                {
                    var supplierId = row.purchase_supplier_id.Value;
                    int? standard_s_unit_price_determination = null;
                    if (model != null)
                    {
                        if (model.standard_s_unit_price_determination > 0)//標準仕入設定が取得できたので
                        {
                            standard_s_unit_price_determination = model.standard_s_unit_price_determination;
                        }
                    }
                    if (!standard_s_unit_price_determination.HasValue)
                    {
                        //仕入先マスタから取得
                        //仕入取引区分
                        SupplierServices dSupplierService = new SupplierServices();
                        // The supplier fetch runs on a pool thread and this thread waits up to 20
                        // seconds. If the determination has not been set by then, or the response
                        // was null or "[]", it stays null and the purchase price lookup is
                        // skipped.
                        Task.Run(async () => {
                            ApiResultModel result = await dSupplierService.GetSuppliersByIdAsync(supplierId);
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                m_suppliers dproduct = JsonConvert.DeserializeObject<m_suppliers>(result.ResponseBody);
                                standard_s_unit_price_determination = dproduct.s_unit_price_determination;
                            }
                        }).Wait(20000);

                    }

                    //仕入単価取得
                    //仕入単価取得：row.m_product_id&row.m_variety_id&row.purchase_supplier_id&row.standard_s_unit_price_determination
                    decimal? p = null;
                    // p, r and c receive the price, rate and retail unit price, and unit the unit
                    // name, through the ref parameters of purchaseGetProductsPrice.
                    decimal? r = null;
                    decimal? c = null;
                    string unit = null;
                    // Supplier values override the header results only when non-empty or non-zero.
                    // For example, a header price of 1200 with a supplier price of 0 leaves 1200,
                    // while a supplier price of 1100 replaces it.
                    if (standard_s_unit_price_determination != null && purchaseGetProductsPrice(supplierId, (int)standard_s_unit_price_determination, (int)row.m_product_id, (int?)row.m_variety_id, ref p, ref unit, ref r, ref c))
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            row.unit_name = unit;
                        }
                        if ((p ?? 0M) != 0M)
                        {
                            row.price = p;
                        }
                        if ((r ?? 0M) != 0M)
                        {
                            row.rate = r;
                        }
                        if ((c ?? 0M) != 0M)
                        {
                            row.retail_price_unit_price = c;
                        }
                    }
                }

                //計算
                if (row.quantity >= 0 && row.price >= 0)
                {
                    decimal deci = (row.price ?? 0M) * (row.quantity ?? 0M);
                    deci = SlipTool.RoundTheAmount(deci, 1, (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                    row.amount = deci;
                    row.amount_cal = deci;
                }
            }
            // 金額合計計算
            CalcTotalAmount();
        }

        /// <summary>
        /// The command is built on first get and reused. It returns at once while IsBusy is set,
        /// then holds IsBusy during GridInsertRowCost(false) and CostGridResetRow. Afterwards it
        /// puts the cursor back on the previous active row (0 when none) at the start column.
        /// </summary>
        public ViewModelCommand GridInsertRowCommand {
            get {
                if (_gridInsertRowCommand == null)
                    _gridInsertRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        var index = CenterSlipGrid.ActiveRowIndex < 0 ? 0 : CenterSlipGrid.ActiveRowIndex;
                        GridInsertRowCost(false);
                        CostGridResetRow();
                        CenterSlipGrid.ActiveCellPosition = new GrapeCity.Windows.SpreadGrid.CellPosition(index, ColumnPosition[_startColName]);

                        IsBusy = false;
                    });
                return _gridInsertRowCommand;
            }
        }

        /// <summary>
        /// Same steps as insert but passes true to GridInsertRowCost. It returns early while IsBusy
        /// is set.
        /// </summary>
        public ViewModelCommand GridAddRowCommand {
            get {
                if (_gridAddRowCommand == null)
                    _gridAddRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        var index = CenterSlipGrid.ActiveRowIndex < 0 ? 0 : CenterSlipGrid.ActiveRowIndex;
                        GridInsertRowCost(true);
                        CostGridResetRow();
                        CenterSlipGrid.ActiveCellPosition = new GrapeCity.Windows.SpreadGrid.CellPosition(index, ColumnPosition[_startColName]);
                    });
                return _gridAddRowCommand;
            }
        }

        /// <summary>
        /// CostSetGridRowNumber runs after CostGridDeleteRow so row numbers are renumbered for the
        /// remaining rows.
        /// </summary>
        public ViewModelCommand GridDeleteRowCommand {
            get {
                if (_gridDeleteRowCommand == null)
                    _gridDeleteRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        CostGridDeleteRow();
                        CostSetGridRowNumber();
                    });
                return _gridDeleteRowCommand;
            }
        }
        /// <summary>
        /// Created lazily. The string command parameter is handed straight to CostGridMoveRows.
        /// </summary>
        public ICommand GridMoveRowCommand {
            get {
                if (_gridMoveRowCommand == null)
                    _gridMoveRowCommand = new RelayCommand<string>(CostGridMoveRows);
                return _gridMoveRowCommand;
            }
        }

        /// <summary>
        /// The parameter must be the grid's CellCommandParameter, which GridRowCopy casts.
        /// </summary>
        public ICommand CopyRowCommand {
            get {
                if (_copyRowCommand == null)
                    _copyRowCommand = new RelayCommand<object>(GridRowCopy);
                return _copyRowCommand;
            }
        }

        /// <summary>
        /// 行複製ボタンの処理
        /// </summary>
        public void GridRowCopy(object obj)
        {

            // The target row index comes from the GcSpreadGrid passed as CustomCommandParameter;
            // any other parameter type throws InvalidCastException.
            int i = ((GrapeCity.Windows.SpreadGrid.GcSpreadGrid)((GrapeCity.Windows.SpreadGrid.CellCommandParameter)obj).CustomCommandParameter).ActiveRow.Index;
            decimal? tmpAmount = null;

            string productCd = null;
            m_products products = null;
            // productCd is still null here, so this runs whenever the parent has a product code. A
            // product with a standard supplier name is priced through setProducts on a throwaway
            // row to get tmpAmount; that call also runs CalcTotalAmount.
            if (productCd == null && parent_t_project_slip_detail.product_cd != null)
            {

                //既に登録されているデータを複写して登録するため、
                //必ず、登録された品番のレコードが存在するという事なので、
                //出来るだけダイアログを表示したくないため、品番で存在確認を行い、
                //価格を探す。
                productCd = parent_t_project_slip_detail.GetType().GetProperty("product_cd").GetValue(parent_t_project_slip_detail).ToString();
                products = getProductsByCode(productCd);
                if (products?.standard_supplier_name != null)
                {
                    t_project_slip_details rowAmount = new t_project_slip_details();
                    setProducts(rowAmount, products, false);
                    tmpAmount = rowAmount.price;
                }
            }
            // Detaching the handler keeps each cell write below from triggering CellValueChanged;
            // it is reattached once all columns are written.
            this.CenterSlipGrid.CellValueChanged -= new EventHandler<GrapeCity.Windows.SpreadGrid.CellValueChangedEventArgs>(CellValueChanged);

            // Copy is done by reflection on the property named like each non-button column, so
            // every such column name must match a t_project_slip_details property. Otherwise
            // GetProperty returns null and GetValue throws.
            foreach (GrapeCity.Windows.SpreadGrid.Column c in CenterSlipGrid.Columns)
            {
                if (!c.Name.Contains("btn_"))
                {
                    switch (c.Name)
                    {
                        case "copy_button":
                            continue;
                        case "heading_flag":
                            continue;
                        case "IsChecked":
                            continue;
                        case "tab_id":
                            // The copied row is always set to tab 1 regardless of the parent's
                            // tab.
                            CenterSlipGrid[i, ColumnPosition[c.Name]].Value = 1;
                            continue;

                        case "quantity":
                            //2461①　原価入力行複写機能
                            //登録済の材料分類の行を複写し、行を挿入した際に、料数量を先頭行と同じ値にセットする。
                            //    尚、商品マスタの料数量が設定されている商品であるか、従来通りの切替チェックに応じた数量が挿入される。

                            if (parent_t_project_slip_detail.product_cd != null)
                            {
                                // markResult is the bound item at index i, so CostSwitching edits
                                // the model object directly; grid row order must match ItemsSource
                                // order.
                                t_project_slip_details markResult = CenterSlipGrid.ItemsSource.OfType<t_project_slip_details>().ToList()[i];
                                if (products != null && products.required_factor_cost_1 == 0)
                                {
                                    CenterSlipGrid[i, ColumnPosition[c.Name]].Value = parent_t_project_slip_detail.GetType().GetProperty(c.Name).GetValue(parent_t_project_slip_detail);
                                }
                                else
                                {
                                    if (Recalculation_IsChecked)
                                    {
                                        //既存
                                        var edit = markResult;
                                        CostSwitching(edit, products, null);
                                    }
                                    else
                                    {
                                        CenterSlipGrid[i, ColumnPosition[c.Name]].Value = parent_t_project_slip_detail.GetType().GetProperty(c.Name).GetValue(parent_t_project_slip_detail);
                                    }
                                }
                            }
                            else
                            {
                                CenterSlipGrid[i, ColumnPosition[c.Name]].Value = parent_t_project_slip_detail.GetType().GetProperty(c.Name).GetValue(parent_t_project_slip_detail);
                            }

                            continue;

                        case "price"://単価
                        case "amount"://金額

                            if (parent_t_project_slip_detail.product_cd != null)
                            {
                                //2455　原価入力　材料費の単価変更機能
                                //（商品マスタの材料原価単価が登録されていなかった場合）
                                //登録済の材料分類の行を複写し、行を挿入した際に、単価を先頭行と同じ値にセットする。
                                //商品マスタの材料原価単価が登録されていた場合は除く。
                                t_project_slip_details markResult = CenterSlipGrid.ItemsSource.OfType<t_project_slip_details>().ToList()[i];
                                // Parent price and amount are copied only when there is no
                                // material cost price and no tmpAmount. Otherwise CostSwitching
                                // sets price, with tmpAmount taking precedence on tab 1, and
                                // amount from quantity times price.
                                if ((products == null || products.cost_unit_price_material == null) && tmpAmount == null)
                                {
                                    CenterSlipGrid[i, ColumnPosition[c.Name]].Value = parent_t_project_slip_detail.GetType().GetProperty(c.Name).GetValue(parent_t_project_slip_detail);
                                }
                                else
                                {
                                    CostSwitching(markResult, products, tmpAmount);
                                }
                            }
                            else
                            {
                                CenterSlipGrid[i, ColumnPosition[c.Name]].Value = parent_t_project_slip_detail.GetType().GetProperty(c.Name).GetValue(parent_t_project_slip_detail);
                            }
                            continue;

                        case "purchase_supplier_cd":
                        case "purchase_supplier_id":
                        case "purchase_supplier_name":
                            if (parent_t_project_slip_detail.product_cd != null)
                            {
                                t_project_slip_details markResult = CenterSlipGrid.ItemsSource.OfType<t_project_slip_details>().ToList()[i];
                                // tmpAmount is set only when products was found with a supplier
                                // name, so the else branch can write the product's standard
                                // supplier into the bound row.
                                if (tmpAmount == null)
                                {
                                    CenterSlipGrid[i, ColumnPosition[c.Name]].Value = parent_t_project_slip_detail.GetType().GetProperty(c.Name).GetValue(parent_t_project_slip_detail);
                                }
                                else
                                {
                                    markResult.purchase_supplier_cd = products.standard_supplier_code;
                                    markResult.purchase_supplier_id = products.standard_supplier_id;
                                    markResult.purchase_supplier_name = products.standard_supplier_name;
                                }
                            }
                            else
                            {
                                CenterSlipGrid[i, ColumnPosition[c.Name]].Value = parent_t_project_slip_detail.GetType().GetProperty(c.Name).GetValue(parent_t_project_slip_detail);
                            }
                            continue;

                        default:
                            CenterSlipGrid[i, ColumnPosition[c.Name]].Value = parent_t_project_slip_detail.GetType().GetProperty(c.Name).GetValue(parent_t_project_slip_detail);
                            break;
                    }
                }
            }

            this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;

            // Header totals are refreshed after the handler is back, from the values now in the
            // row.
            SetCostInputHeader();
        }

        //ライン毎単価入力２　２４８７
        public void Save_LineUnitCostInput()
        {
            // Written to SettingManager.Config and saved at once, so each call persists the
            // current checkbox state.
            SettingManager.Config.LineUnitCostInputs.Recalculation_IsChecked = Recalculation_IsChecked;
            SettingManager.Save();
        }
        public void Save_RememberCostProfitSettings()
        {
            SettingManager.Config.LineUnitCostInputs.RememberCostProfitSettings_IsChecked = RememberCostProfitSettings_IsChecked;
            SettingManager.Save();
        }

        /// <summary>
        /// Tab 1 uses required_factor_cost_1 with the material price, where priorityPrice wins when
        /// given. Tab 2 uses factor 2 with the work price, and tab 3 factor 3 with the other price.
        /// A factor of 0 keeps quantity, and a null factor makes it null. Example: factor 1.5,
        /// parent quantity 4 and price 200 give quantity 6 and amount 1200.
        /// </summary>
        private void CostSwitching(t_project_slip_details row, m_products model, decimal? priorityPrice = null)
        {
            if (model != null && row.product_cd != null)
            {
                switch (row.tab_id)
                {
                    case 1:
                        if (Recalculation_IsChecked)
                        {
                            if (!(model?.required_factor_cost_1 == 0))
                            {
                                row.quantity = (decimal?)model?.required_factor_cost_1 * parent_t_project_slip_detail.quantity;
                            }
                        }

                        if (model.cost_unit_price_material != null && priorityPrice == null)
                        {
                            row.price = model.cost_unit_price_material;
                        }
                        else if (priorityPrice != null)
                        {
                            row.price = priorityPrice;
                        }
                        break;

                    case 2:
                        if (Recalculation_IsChecked)
                        {
                            if (!(model?.required_factor_cost_2 == 0))
                            {
                                row.quantity = (decimal?)model?.required_factor_cost_2 * parent_t_project_slip_detail.quantity;
                            }
                        }

                        if (model.cost_unit_price_work != null)
                        {
                            row.price = model.cost_unit_price_work;
                        }
                        break;

                    case 3:
                        if (Recalculation_IsChecked)
                        {
                            if (!(model?.required_factor_cost_3 == 0))
                            {
                                row.quantity = (decimal?)model?.required_factor_cost_3 * parent_t_project_slip_detail.quantity;
                            }
                        }

                        if (model.cost_unit_price_other != null)
                        {
                            row.price = model.cost_unit_price_other;
                        }
                        break;

                }
                // Amount is quantity times price with no rounding, unlike setProducts. Any other
                // tab_id leaves quantity and price as they were but still recomputes amount.
                if (row.quantity != null)
                {
                    row.amount = row.quantity * (row.price ?? 0M);
                }
            }
        }

        public override void CheckOn()
        {
            // Sets IsChecked on every shown row, then raises one notification for the whole list.
            // Putting the same object back at its index leaves the list unchanged. Exceptions are
            // logged, not rethrown.
            try
            {
                var t_project_slip_details_rows = this.disp_project_slip_cost_input_details;

                for (int i = 0; i < disp_project_slip_cost_input_details.Count(); i++)
                {
                    t_project_slip_details_rows[i].IsChecked = true;
                    this.disp_project_slip_cost_input_details[i] = t_project_slip_details_rows[i];
                }
                this.RaisePropertyChanged("disp_project_slip_cost_input_details");
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// 右クリックメニューのチェックOFFボタンの処理
        /// </summary>
        public override void CheckOff()
        {
            // Mirror of CheckOn that clears IsChecked on every shown row, with the same single
            // notification and logging.
            try
            {
                var t_project_slip_details_rows = this.disp_project_slip_cost_input_details;
                for (int i = 0; i < disp_project_slip_cost_input_details.Count(); i++)
                {
                    t_project_slip_details_rows[i].IsChecked = false;
                    this.disp_project_slip_cost_input_details[i] = t_project_slip_details_rows[i];
                }
                this.RaisePropertyChanged("disp_project_slip_cost_input_details");
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
    }
}

/*
 * Fills a slip detail row from the product master and runs the name-lookup dialogs for the
 * estimate grid. When a product is picked in the search dialog, setProducts copies the product
 * fields into the row and looks up a sales price. It then sets insurance and tax rates, looks up a
 * purchase price for cost tabs, and recomputes the amount, tax and totals. Supplier and variety
 * details come from async service calls that the code waits on for up to 20 seconds. The
 * system-names dialog writes a chosen maker or unit name back into the active row.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Tools;
using PeldeRel.Views;
using Livet.Messaging;
using NLog;
using System.Windows.Input;
using GrapeCity.Windows.SpreadGrid;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 見積書入力（実行予算）
    /// </summary>
    public partial class C_2ViewModel : ViewModelDetail
    {
        #region Command

        /// <summary>
        /// The RelayCommand is created on first access and cached in the backing field, so every
        /// later read returns the same instance.
        /// </summary>
        public ICommand OpenRefSystemNamesCommand =>
            _openRefSystemNamesCommand ?? (_openRefSystemNamesCommand =
                new RelayCommand<object>(OpenRefSystemNames));

        #endregion Command

        public virtual void OpenRefProductsWindow(object obj)
        {
            // obj must be the GcSpreadGrid; the selected row is the one that will receive the
            // chosen product.
            var row = (t_project_slip_details)((GcSpreadGrid)obj).SelectedItem;
            // The search only lists products whose sale_flag and status are both 1.
            var condition = new m_productsCondition
            {
                sale_flag = 1
                ,
                status = 1
            };

            using (var vm = new Z_2_3ViewModel(condition, 1))
            {
                this.Messenger.Raise(new TransitionMessage(vm, "ProductsSearchCommand"));
                // ReturnCode is read after Raise returns, so it reflects how the search dialog was
                // closed.
                switch (vm.ReturnModel.ReturnCode)
                {
                    case null: // ボタンクリック以外中
                        break;
                    case 0: // OK
                        var checkProduct = (m_products)vm.ReturnModel.DataClass;
                        // The header is marked as having changed details only outside cost-input
                        // mode.
                        if (!IsCostInput)
                        {
                            Header.IsChangedDetails = true;
                        }
                        setProducts(row, checkProduct);
                        // Attaches the grid's CellValueChanged handler, then ChangeNameType
                        // refreshes the name type of the active row.
                        CenterSlipGrid.CellValueChanged += CellValueChanged;
                        ChangeNameType(0, CenterSlipGrid.ActiveRowIndex, true);
                        break;
                    // Return code 1 opens the Y_4_1_2 tab for the active row instead of applying a
                    // product.
                    case 1:
                        Y_4_1_2OpenNewTab(CenterSlipGrid.ActiveRowIndex);
                        break;
                    case 9: // Error
                        break;
                }
            }
        }

        /// <summary>
        /// 製品情報を明細に設定
        /// </summary>
        /// <param name="row"></param>
        /// <param name="model"></param>
        /// <param name="isClear"></param>
        public virtual void setProducts(t_project_slip_details row, m_products model, bool isClear = false)
        {
            // With a null model every model-derived field becomes null, which is how the isClear
            // path empties the row.
            row.m_product_id = model?.id;
            // The product code is kept when clearing, so the code the user typed stays in the
            // cell.
            if (!isClear)
            {
                row.product_cd = model.product_cd;
            }
            row.product_name = model?.product_name;
            row.m_variety_id = model?.m_variety_id;
            row.m_variety_name = model?.variety_name;
            row.maker_cd = model?.maker_cd;
            row.maker_name = model?.maker_name;
            string standard = null;
            // Builds the standard text from the maker code and standard; for example, maker_cd "A"
            // and standard "B" give "A/B", and either one alone is used as it is.
            if (model?.maker_cd != null && model?.standard != null)
            {
                standard = model.maker_cd + "/" + model.standard;
            }
            else if (model?.maker_cd != null)
            {
                standard = model.maker_cd;
            }
            else if (model?.standard != null)
            {
                standard = model.standard;
            }
            row.standard = standard;

            row.required_factor_cost_1 = (decimal?)model?.required_factor_cost_1;
            row.required_factor_cost_2 = (decimal?)model?.required_factor_cost_2;
            row.required_factor_cost_3 = (decimal?)model?.required_factor_cost_3;
            row.cost_unit_price_material = model?.cost_unit_price_material;
            row.cost_unit_price_work = model?.cost_unit_price_work;
            row.cost_unit_price_other = model?.cost_unit_price_other;
            // The variety type is fetched only for a positive variety id and only when the row has
            // none yet, so an existing value is never overwritten.
            if (row.m_variety_id > 0)
            {
                // 品種区分が未設定の時、品種区分を取得する
                if (row.variety_type == null)
                {
                    row.variety_type = getVarietyType(model?.m_variety_id);
                }
            }

            // Depends on variety_type having been resolved just above.
            row.calculation_setting = ScaleCalculationSetting.GetModelScaleCalculationSetting(row.variety_type, model);

            // The clear path nulls the pricing, tax and quantity fields and recalculates the
            // totals. It then returns before any price, insurance or tax lookup.
            if (isClear)
            {
                row.event_place = null;
                row.place = null;
                row.m_product_id = null;
                row.m_variety_id = null;
                row.m_variety_name = null;
                row.quantity = null;
                row.unit_name = null;
                row.price = null;
                row.amount = null;
                row.remark = null;
                row.retail_price_unit_price = null;
                row.tax_classification = null;
                row.court_productivity_rate = null;
                row.rate = null;
                row.m_tax_id = null;
                row.tax_rate = null;
                row.purchase_social_insurance_charge_rate = null;
                row.purchase_social_insurance_charge_rate_flag = 0;
                row.variety_type = null;
                row.calculation_setting = null;
                CalcTotalAmount();
                return;
            }

            row.court_productivity_rate = model?.average_productivity_rate;
            ProductsPriceModel productsPriceModel = null;
            // A sales price is looked up only when the project has both a supplier and a
            // unit-price-determination setting; otherwise the row keeps whatever price it had.
            if (ProjectDetail.m_supplier_id != null && ProjectDetail.c_unit_price_determination != null)
            {
                var tabEnum = SelectedTabEnum;
                // In cost-input mode the price table follows the row's own tab_id rather than the
                // selected tab; a null or unknown tab_id maps to cost1.
                if (IsCostInput)
                {
                    switch (row.tab_id ?? 1)
                    {
                        case 2:
                            tabEnum = SlipEnum.Type.cost2;
                            break;
                        case 3:
                            tabEnum = SlipEnum.Type.cost3;
                            break;
                        default:
                            tabEnum = SlipEnum.Type.cost1;
                            break;
                    }
                }
                productsPriceModel = SlipTool.GetProductsPrice(tabEnum, (int)ProjectDetail.m_supplier_id,
                    (byte)ProjectDetail.c_unit_price_determination, model,
                    row.m_product_id, row.m_variety_id);
            }
            if (productsPriceModel != null)
            {
                // The maker name from the price record is used only when the product master gave
                // none.
                if (string.IsNullOrEmpty(row.maker_name))
                {
                    row.maker_name = string.IsNullOrEmpty(productsPriceModel.maker_name) ?
                        string.Empty : productsPriceModel.maker_name;
                }

                row.unit_name = string.IsNullOrEmpty(productsPriceModel.unit_name) ?
                    string.Empty : productsPriceModel.unit_name;
                // A missing price becomes 0, and only a positive price is rounded with the
                // project's rounding settings. For example, null stays 0 and is never rounded.
                row.price = productsPriceModel.price ?? 0;
                if (row.price > 0)
                {
                    row.price = AmountTool.RoundTheAmount(productsPriceModel.price,
                    (byte)(ProjectDetail?.c_rounding_fractional ?? 1),
                    (byte)(ProjectDetail?.c_fractional_processing ?? 0));
                }
                row.rate = productsPriceModel.rate ?? 0;
                row.retail_price_unit_price = productsPriceModel.retail_price_unit_price ?? 0;
            }

            // Flag 1 marks a rate taken from the standard supplier. Flag 0 means the rate came
            // from the cost2 header, either because the product has no standard supplier or
            // because the supplier lookup returned null.
            if (IsInsuranceChargeRate)
            {
                // 社会保険料
                row.purchase_social_insurance_charge_rate_flag = 0;

                if (model.standard_supplier_id > 0)
                {
                    row.purchase_social_insurance_charge_rate =
                        SlipTool.GetInsuranceChargeRate((int)model.standard_supplier_id);
                    if (row.purchase_social_insurance_charge_rate == null)
                    {
                        row.purchase_social_insurance_charge_rate =
                            ProjectDetail?.t_project_slip_cost2_header.social_insurance_charge_rate;
                    }
                    else
                    {
                        row.purchase_social_insurance_charge_rate_flag = 1;
                    }
                }
                else
                {
                    row.purchase_social_insurance_charge_rate =
                        ProjectDetail?.t_project_slip_cost2_header.social_insurance_charge_rate;
                }
            }


            // A tax-exempt slip copies the header tax as it is. Otherwise, when the header rate is
            // positive, the product's own tax category is used if it differs from the header and
            // exists in TaxList. The header values then fill any tax id still left empty.
            if (!IsNothingInptTax())
            {
                if (IsTaxExempt)
                {
                    row.m_tax_id = Header.m_tax_id;
                    row.tax_rate = Header.tax_rate;
                }
                else
                {
                    if (Header.tax_rate > 0)
                    {
                        if (model?.sales_tax_rate_kubun >= 0)
                        {
                            //明細マスター課税率
                            if (Header.m_tax_id != model?.sales_tax_rate_kubun)
                            {
                                var result = TaxList.Where(x => x.id == model?.sales_tax_rate_kubun).FirstOrDefault();
                                if (result != null)
                                {
                                    row.m_tax_id = result.id;
                                    row.tax_rate = Convert.ToDecimal(result.tax_rate);
                                }
                            }
                        }

                        if (row.m_tax_id == null)
                        {
                            //見積ヘッダー課税率
                            row.m_tax_id = Header.m_tax_id;
                            row.tax_rate = Header.tax_rate;
                        }
                    }
                }
            }

            // 原価タブ・原価入力の場合のみ　資材発注の単価取得
            if (IsCostSelectedTab() || IsCostInput)
            {
                if (model.standard_supplier_id > 0)
                {
                    row.purchase_supplier_id = model.standard_supplier_id;
                    row.purchase_supplier_cd = model.standard_supplier_code;
                    row.purchase_supplier_name = model.standard_supplier_name;
                }

                if (row?.m_product_id > 0 && row != null && row.purchase_supplier_id > 0)
                {
                    var supplierId = row.purchase_supplier_id.Value;
                    var varietyId = row.m_variety_id;
                    var productId = row.m_product_id.Value;
                    int? standard_s_unit_price_determination = default;
                    // A positive unit-price setting on the product wins. Otherwise the setting is
                    // read from the supplier record.
                    if (model.standard_s_unit_price_determination > 0)
                    {
                        standard_s_unit_price_determination = model.standard_s_unit_price_determination;
                    }
                    if (standard_s_unit_price_determination == null)
                    {
                        SupplierServices dSupplierService = new SupplierServices();

                        Task cc = Task.Run(async () =>
                        {
                            // 仕入先 検索
                            ApiResultModel supResultGet = await dSupplierService
                                .GetSuppliersByIdAsync(supplierId);
                            if (supResultGet != null && supResultGet.ResponseBody != null &&
                                !"[]".Equals(supResultGet.ResponseBody))
                            {
                                var supplierModel = JsonConvert.
                                    DeserializeObject<m_suppliers>(supResultGet.ResponseBody);
                                standard_s_unit_price_determination = supplierModel.s_unit_price_determination;
                            }
                        });
                        // After 20 seconds the wait gives up. If the setting is still null at that
                        // point, the purchase price lookup below is skipped.
                        Task.WaitAll(new[] { cc }, 20000);
                    }
                    decimal? udp = default;
                    decimal? retail_price = default;
                    decimal? rate = default;
                    string unit_name = null;
                    bool isGet = false;
                    if (standard_s_unit_price_determination != null)
                    {
                        isGet = purchaseGetProductsPrice(supplierId,
                            (int)standard_s_unit_price_determination, productId, varietyId,
                            ref udp, ref unit_name, ref rate, ref retail_price);
                    }
                    // Only non-empty or non-zero results replace the values set earlier. For
                    // example, a purchase price of 0 leaves the sales price in place.
                    if (isGet)
                    {
                        if (!string.IsNullOrEmpty(unit_name))
                        {
                            row.unit_name = unit_name;
                        }
                        if ((udp ?? 0) != default)
                        {
                            row.price = udp;
                        }

                        if ((rate ?? 0) != default)
                        {
                            row.rate = rate;
                        }

                        if ((retail_price ?? 0) != default)
                        {
                            row.retail_price_unit_price = retail_price;
                        }
                    }
                }
            }

            //原価入力以外は発注仕訳への連動とする
            if (!IsCostInput)
            {
                // row_number is 1-based, so row 5 is passed as index 4.
                setNameTypeDetail((int)row.row_number - 1, "product_name");
            }


            //金額を計算
            if (row.quantity >= 0 && row.price >= 0)
            {
                // For example, price 120 and quantity 3 give 360, which is then rounded with mode
                // 1 and the project's fractional-processing setting (1 when the project has none).
                var quantity = (row.price ?? 0) * (row.quantity ?? 0);
                row.amount = SlipTool.RoundTheAmount(quantity, 1,
                    (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                row.amount_cal = row.amount;
                // If no tax was set earlier, the header tax is applied now so that CalcTaxAmount
                // does not fall back to a zero rate.
                if (row.tax_rate == null && !IsNothingInptTax())
                {
                    if (Header?.tax_rate != null)
                    {
                        row.m_tax_id = Header.m_tax_id;
                        row.tax_rate = Header.tax_rate;
                    }
                }

                // amount_cal first holds the pre-tax amount and is then replaced by the
                // tax-inclusive amount.
                var (taxExclusion, taxAmount, taxInclusion) =
                    CalcTaxAmount(row.amount ?? 0, row.tax_rate ?? 0);
                row.tax_amount = taxAmount;
                row.amount_cal = taxInclusion;
            }

            // On a cost tab the row is stamped with that tab's number (cost1→1, cost2→2, cost3→3,
            // anything else→1), so later cost-input handling picks the same tab.
            if (IsCostSelectedTab())
            {
                if (_selectedTabEnum == SlipEnum.Type.cost1)
                    row.tab_id = 1;
                else if (_selectedTabEnum == SlipEnum.Type.cost2)
                    row.tab_id = 2;
                else if (_selectedTabEnum == SlipEnum.Type.cost3)
                    row.tab_id = 3;
                else
                    row.tab_id = 1;
            }

            // Totals are recalculated after every field on the row has been settled.
            CalcTotalAmount();
        }

        /// <summary>
        /// 仕入単価
        /// </summary>
        /// <param name="supplierId"></param>
        /// <param name="unitPriceDetermination"></param>
        /// <param name="productId"></param>
        /// <param name="varietyId"></param>
        /// <param name="price"></param>
        /// <param name="unit_name"></param>
        /// <param name="rate"></param>
        /// <param name="retail_price_unit_price"></param>
        /// <returns></returns>
        protected bool purchaseGetProductsPrice(int supplierId,
            int unitPriceDetermination, int? productId,
            int? varietyId, ref decimal? price, ref string unit_name,
            ref decimal? rate, ref decimal? retail_price_unit_price)
        {
            // Returns true whenever a price record is found and false when none is found or an
            // exception is logged. The ref values are overwritten only with non-zero results, so
            // the caller's defaults survive zero prices.
            try
            {
                ProductsPriceModel productsPriceModel = null;
                // An empty m_products is passed, so only the supplier's price table, not product
                // master values, feeds the result.
                productsPriceModel = SlipTool.GetProductsPrice(SlipEnum.Type.BuyPurchaseOrder, supplierId,
                    unitPriceDetermination, new m_products(),
                    productId, varietyId);
                if (productsPriceModel != null)
                {
                    // unit_name is always overwritten, even with null or empty; the caller guards
                    // against empty names itself.
                    unit_name = productsPriceModel.unit_name;
                    if ((productsPriceModel.price ?? 0) != 0)
                    {
                        // The price is rounded with the project settings, defaulting to 1 and 0
                        // when the project is null.
                        price = AmountTool.RoundTheAmount(productsPriceModel.price,
                            (byte)(ProjectDetail?.c_rounding_fractional ?? 1),
                            (byte)(ProjectDetail?.c_fractional_processing ?? 0));
                    }

                    if ((productsPriceModel.rate ?? 0) != 0)
                    {
                        rate = productsPriceModel.rate;
                    }

                    if ((productsPriceModel.retail_price_unit_price ?? 0) != 0)
                    {
                        retail_price_unit_price = productsPriceModel.retail_price_unit_price;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }

            return false;
        }


        /// <summary>
        /// 売上品種区分取得
        /// </summary>
        /// <param name="varietyId"></param>
        /// <returns></returns>
        protected int? getVarietyType(int? varietyId)
        {
            int? varietyType = null;
            // A null id returns null without any service call.
            if (!varietyId.HasValue)
            {
                return varietyType;
            }

            // 品種情報
            ApiResultModel resultDisp = null;
            VarietiesServices service = new VarietiesServices();
            m_varietiesCondition varietyDetail = null;
            // The lookup runs on a pool thread and is waited on synchronously.
            Task t = Task.Run(async () =>
            {
                ApiResultModel resultGet = await service.GetVarietiesDetailAsync((int)varietyId.Value);
                if (resultGet != null
                    && resultGet.ResponseBody != null
                    && !"[]".Equals(resultGet.ResponseBody))
                {
                    // An empty response or a "[]" body leaves varietyType null.
                    varietyDetail = JsonConvert.
                        DeserializeObject<m_varietiesCondition>
                        (resultGet.ResponseBody);
                    varietyType = varietyDetail.variety_type;
                }
                else
                {
                    resultDisp = resultGet;
                }
            });
            // If the call does not finish within 20 seconds, the method returns the null it
            // started with.
            Task.WaitAll(new Task[] { t }, 20000); // 20秒待つ。

            return varietyType;
        }

        /// <summary>
        /// アンケート回答取込
        /// </summary>
        protected void Y_4_1_2OpenNewTab(int rowIndex)
        {
            string className = "Y_4_1_2ViewModel";
            // Both types are resolved by name from the class name; the window type swaps
            // "ViewModel" for "Window".
            Type vmType = Type.GetType("PeldeRel.ViewModels." + className);
            Type windowType = Type.GetType("PeldeRel.Views." + className.Replace("ViewModel", "Window"));
            // ビューモデルと画面のインスタンス作成
            object[] ctorArgs1 = { 2, null, MyWindowName, rowIndex };
            var window = (Y_4_1_2Window)Activator.CreateInstance(windowType);
            var vm = Activator.CreateInstance(vmType, System.Reflection.BindingFlags.CreateInstance, null, ctorArgs1, null);
            // The view model becomes the window's DataContext before the tab is opened under the
            // key "Y_4_1_2".
            window.DataContext = vm;
            OpenTabWithParam("Y_4_1_2", window);
        }
        #region 件名検索

        /// <summary>
        /// 見積書明細検索
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefSystemNames(object obj)
        {
            // The grid itself arrives inside CellCommandParameter.CustomCommandParameter.
            OpenRefSystemNamesWindow(((CellCommandParameter)obj).CustomCommandParameter);
        }

        /// <summary>
        /// 規格名 検索
        /// </summary>
        private void OpenRefSystemNamesWindow(object obj)
        {
            var row = (t_project_slip_details) ((GcSpreadGrid)obj).SelectedItem;
            var column_name = ((GcSpreadGrid) obj).ActiveCellPosition.ColumnName;
            // A "btn_" prefix is stripped from the column name. For example, "btn_maker_name"
            // becomes "maker_name" and selects name_type 1, while any other column selects 2.
            var condition = new m_system_names()
            {
                name_type = ("maker_name".Equals(column_name.Replace("btn_",""))) ? 
                    Convert.ToByte(1) : Convert.ToByte(2)
            };

            // Without a selected row no dialog opens.
            if (row != null)
            {
                using (var vm = new Z_2_8ViewModel(condition))
                {
                    this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vm, "SystemNamesSearchCommand"));
                    switch (vm.ReturnModel.ReturnCode)
                    {
                        case 0: // OK
                            var returnModel = (m_system_names)vm.ReturnModel.DataClass;
                            // The same column test decides where the value goes: a maker column
                            // fills maker_name, and any other column fills unit_name.
                            if ("maker_name".Equals(column_name.Replace("btn_", "")))
                            {
                                row.maker_name = returnModel.name_value;
                            }
                            else
                            {
                                row.unit_name = returnModel.name_value;
                            }
                            break;
                        // Cancel, other and error codes leave the row unchanged.
                        case null:
                        case 1:
                        case 9:
                            break;
                    }
                }
            }
        }
        #endregion 

        /// <summary>
        /// F4押下時．大項目ワークフローを開く
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefHeadlineNames(object obj)
        {
            // Like OpenRefSystemNames, forwards the grid found in the cell command parameter.
            OpenRefHeadlineNamesWindow(((CellCommandParameter)obj).CustomCommandParameter);
        }
    }
}

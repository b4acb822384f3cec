/*
 * Shared static helpers for slip screens. They compute tax amounts and subtotals over detail rows,
 * look up product prices and supplier insurance rates through service calls, copy a loaded slip
 * into a registration model, and build SpreadGrid cell types for the detail grid. The amount
 * helpers read the SlipSubTotalType code in each row's name_type to decide whether the row is
 * added, subtracted or skipped. The lookup helpers call async services but block the caller with
 * Task.WaitAll and a 20000 millisecond limit, so they return synchronously. SetRegistData calls
 * IsCostNullData to drop cost rows that hold nothing but cost prices, and several methods log
 * their start and end through one shared NLog logger.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Newtonsoft.Json;
using NLog;
using System.Linq;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using System.Windows.Input;
using System.Threading.Tasks;
using PeldeRel.Enums;
using static PeldeRel.Enums.SlipEnum;
using static PeldeRel.Enums.CommonEnum;
using static PeldeRel.Enums.TaxRelatedEnum;

namespace PeldeRel.Tools
{
    /// <summary>
    /// The class is static, so every member is called without setup and no per-call state is kept
    /// apart from the logger.
    /// </summary>
    public static class SlipTool
    {
        /// <summary>
        /// GetCurrentClassLogger names the logger after this class. The methods that log write a
        /// start line and an end line with their own method name, plus the stack trace of any
        /// exception they catch.
        /// </summary>
        static private NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 金額に応じて端数処理をした値を返します。
        /// </summary>
        /// <param name="amount">金額（null不可）</param>
        /// <param name="roundingFractional">端数有無（1：有, 0/null：無）</param>
        /// <param name="fractionalProcessing">端数処理（1：切上, 2：切捨, 3/null：四捨五入）</param>
        /// <returns>端数処理した値（null、0の場合は0を返す）</returns>
        static public decimal RoundTheAmount(decimal? amount, byte roundingFractional, byte fractionalProcessing)
        {
            // All three arguments pass through unchanged, so the rounding rules and the null and
            // zero handling are those of AmountTool.RoundTheAmount.
            return AmountTool.RoundTheAmount(amount, roundingFractional, fractionalProcessing);
        }

        /// <summary>
        /// Returns the tax on an amount. With classification 1 the amount is taken as tax-included
        /// and its tax part is extracted; otherwise the rate is applied on top. Example: amount
        /// 1100 at tax 10 with classification 1 gives 1100 × 10 / 110 = 100, and amount 1000 at 10
        /// with another defined classification gives 1000 × 0.10 = 100. A caught exception is
        /// logged, and the value computed so far is returned.
        /// </summary>
        static public decimal RoundTheTaxAmount(decimal? amount, decimal? tax, byte? taxClassification, byte? fractionalProcessing = null)
        {
            _logger.Info(MethodInfo.GetCurrentMethod().Name + " start ");
            decimal result = 0M;

            try
            {
                // A null or zero rate or amount returns 0 before the classification check, so no
                // error is logged for such rows.
                if (tax == null || tax == 0M || amount == null || amount == 0M)
                {
                    return 0M;
                }

                // The byte is cast to int for the Enum.IsDefined lookup. A null classification, or
                // one not declared in TaxKbn, is logged as an error and treated as tax-exempt, so
                // 0 is returned.
                if (taxClassification == null || !Enum.IsDefined(typeof(TaxKbn), (int)taxClassification))
                {
                    _logger.Error("「課税区分」が未設定のため非課税として処理しました。");
                    return 0M;
                }

                if (taxClassification == 1)
                {
                    // Tax-included extraction is amount × rate / (100 + rate). Example: 1050 at 10
                    // gives 1050 × 10 / 110 ≈ 95.45.
                    result = (decimal)amount * (decimal)tax / (100 + (decimal)tax);
                }
                else
                {
                    // Tax-exclusive calculation divides the rate by 100 first, so 1000 at 8 gives
                    // 1000 × 0.08 = 80.
                    result = (decimal)amount * ((decimal)tax / 100M);
                }

                // fractionalProcessing picks the rounding: 1 rounds up, 2 rounds down and 3 rounds
                // half away from zero. With 95.45 from the example above these give 96, 95 and 95.
                // A null or any other value returns the decimal unrounded.
                switch (fractionalProcessing)
                {
                    case 1:
                        result = Math.Ceiling(result);
                        break;
                    case 2:
                        result = Math.Floor(result);
                        break;
                    case 3:
                        // AwayFromZero sends 2.5 to 3 and -2.5 to -3, where Math.Round's default
                        // banker's rounding would give 2 and -2.
                        result = Math.Round(result, MidpointRounding.AwayFromZero);
                        break;
                }
            }
            catch (System.Exception er)
            {
                // Only the stack trace is logged, not the message. result keeps whatever value it
                // held when the exception was thrown.
                _logger.Error(er.StackTrace);
            }
            finally
            {
                _logger.Info(MethodInfo.GetCurrentMethod().Name + " end ");
            }

            return result;
        }

        /// <summary>
        /// 合計金額計算処理
        /// </summary>
        static public decimal CalcSubTotalAmount(List<t_project_slip_details> list, int startIndex, int endIndex)
        {
            // Sums the rows from startIndex up to but not including endIndex. NormalAmount rows
            // are added, DiscountAmount rows are subtracted, and any other name_type adds nothing.
            // Example: rows 1000 (normal), 200 (discount) and 300 (normal) give 1000 - 200 + 300 =
            // 1100.
            _logger.Info(MethodInfo.GetCurrentMethod().Name + " start ");

            // A null or empty list returns the sentinel -1 instead of 0.
            if (list == null || list.Count == 0)
            {
                return -1;
            }

            decimal result = 0M;
            try
            {
                // endIndex is exclusive. An index past the end of the list throws
                // ArgumentOutOfRangeException, which the catch logs before the partial sum is
                // returned.
                for (int i = startIndex; i < endIndex; i++)
                {
                    decimal amount;
                    if (
                        list[i].name_type == (byte)SlipSubTotalType.AfterDiscountAmount ||
                         list[i].name_type == (byte)SlipSubTotalType.AfterDiscountNoneTaxAmount
                    )
                    {
                        continue;
                    }

                    // A null amount counts as 0, so rows without an amount leave the sum
                    // unchanged.
                    amount = list[i].amount != null ? (decimal)list[i].amount : 0;
                    // The absolute value of a discount is subtracted whatever its sign, so both
                    // 200 and -200 lower the total by 200.
                    if (list[i].name_type == (byte)SlipSubTotalType.DiscountAmount)
                    {
                        // 値引き行
                        result += amount > 0 ? amount * -1 : amount;   // マイナス値の場合はそのまま加算
                    }
                    else if (list[i].name_type == (byte)SlipSubTotalType.NormalAmount)   // 明細行金額（０以上）
                    {
                        result += amount;
                    }
                }

                // The return happens inside the try block, and the finally block still writes the
                // end log line.
                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
            }
            finally
            {
                _logger.Info(MethodInfo.GetCurrentMethod().Name + " end ");
            }

            return result;
        }

        /// <summary>
        /// 小計（個別項目と値引合計項目）の額取得
        /// </summary>
        static public decimal CalcSubtotalAfterDiscountAmount(List<t_project_slip_details> list, int startIndex, int endIndex)
        {
            // Starts from the amount of the row at startIndex, whatever its name_type, then
            // subtracts each DiscountAmount row after it up to endIndex (exclusive); other rows
            // are ignored. Example: a start row of 5000 followed by discounts 300 and -200 gives
            // 5000 - 300 - 200 = 4500.
            _logger.Info(MethodInfo.GetCurrentMethod().Name + " start ");

            // A null or empty list returns the sentinel -1, as in CalcSubTotalAmount.
            if (list == null || list.Count == 0)
            {
                return -1;
            }

            // The start row is read before the try block, so an out-of-range startIndex throws to
            // the caller instead of being logged. A null amount on that row becomes 0.
            decimal result = list[startIndex].amount ?? 0M;
            try
            {
                for (int i = startIndex + 1; i < endIndex; i++)
                {
                    decimal amount = list[i].amount ?? 0M;
                    if (list[i].name_type == (byte)SlipSubTotalType.DiscountAmount)
                    {
                        // Uses the same sign rule as CalcSubTotalAmount: the absolute value of the
                        // discount is subtracted.
                        result += amount > 0 ? amount * -1 : amount;
                    }
                }

                return result;
            }
            catch (Exception er)
            {
                _logger.Error(er.StackTrace);
            }
            finally
            {
                _logger.Info(MethodInfo.GetCurrentMethod().Name + " end ");
            }

            return result;
        }

        /// <summary>
        ///製品等単価取得処理(見積書・請求書用)
        /// </summary>
        static public ProductsPriceModel GetProductsPrice(SlipEnum.Type type, int supplierId, int unitPriceDetermination,
            m_products model, int? productId, int? varietyId)
        {
            // Builds the price model for one product. Cost slips first take a cost price from the
            // m_products record, then a service lookup by supplier, product, variety and a sale or
            // purchase flag fills in the rest. Null is returned only for a missing model or
            // product id; otherwise a model comes back even when the lookup yields nothing.
            if (model == null || productId == null)
            {
                return null;
            }

            ProductsPriceModel retModel = new ProductsPriceModel();

            // For the three cost slip types the price is the material, work or other cost price.
            // The unit defaults to unit_name, but a non-null purchase_unit_name replaces it. Any
            // other type leaves price and unit name unset here.
            switch (type)
            {
                case SlipEnum.Type.cost1:
                    retModel.price = model.cost_unit_price_material;
                    retModel.unit_name = model.unit_name;
                    if (model.purchase_unit_name != null)
                    {
                        retModel.unit_name = model.purchase_unit_name;
                    }
                    break;
                case SlipEnum.Type.cost2:
                    retModel.price = model.cost_unit_price_work;
                    retModel.unit_name = model.unit_name;
                    if (model.purchase_unit_name != null)
                    {
                        retModel.unit_name = model.purchase_unit_name;
                    }
                    break;
                case SlipEnum.Type.cost3:

                    retModel.price = model.cost_unit_price_other;
                    retModel.unit_name = model.unit_name;
                    if (model.purchase_unit_name != null)
                    {
                        retModel.unit_name = model.purchase_unit_name;
                    }
                    break;
            }
            // Relies on the numeric order of SlipEnum.Type: BuyPurchaseOrder and every type after
            // it send flag 2, and all earlier types send 1.
            int salePurchaseFlag = type >= SlipEnum.Type.BuyPurchaseOrder ? 2 : 1;

            ProjectDetailServices services = new ProjectDetailServices();
            // Estimates, orders and sales take only the rate and retail price from the lookup.
            // Their price and unit name keep whatever the switch above set, which for these types
            // is nothing.
            if (type == SlipEnum.Type.estimate || type == SlipEnum.Type.order || type == SlipEnum.Type.sale)
            {
                // Task.WaitAll blocks the calling thread for at most 20000 milliseconds; after
                // that the model is returned as it stands. An exception thrown inside the lookup
                // surfaces from WaitAll as an AggregateException.
                Task.WaitAll(new Task[] { Task.Run(async () =>
                {
                    Dictionary<string, string> data = await services.GetProductsPriceAsync(supplierId, productId.Value, varietyId, salePurchaseFlag);
                    if (data != null)
                    {
                        // A missing key falls back to 0. Convert.ToDecimal parses a present value
                        // with the current culture and throws on text that is not a number.
                        retModel.rate = data.ContainsKey("rate") ? Convert.ToDecimal(data["rate"]) : 0M;
                        retModel.retail_price_unit_price = data.ContainsKey("unit_price_tax") ? Convert.ToDecimal(data["unit_price_tax"]) : 0M;
                    }
                }) }, 20000);
            }
            else
            {
                // Every other type reaches this branch, including the three cost types. A non-null
                // lookup result therefore overwrites the unit name and price that the switch set
                // for cost slips.
                Task.WaitAll(new Task[] { Task.Run(async () =>
                {

                    // roundOf is the divisor that turns the percentage rate into a fraction in the
                    // price formula below.
                    int roundOf = 100;
                    Dictionary<string, string> data = await services.GetProductsPriceAsync(supplierId, productId.Value, varietyId, salePurchaseFlag);
                    if (data != null)
                    {
                        retModel.maker_name = data.ContainsKey("maker_name") ? data["maker_name"] : string.Empty;
                        // Purchase-side slips take the purchase unit from the lookup and sale-side
                        // slips take the sales unit. A missing key gives an empty string rather
                        // than null.
                        if (salePurchaseFlag == 2)
                        {
                            retModel.unit_name = data.ContainsKey("purchase_unit") ? data["purchase_unit"] : string.Empty;
                        }
                        else
                        {
                            retModel.unit_name = data.ContainsKey("unit_name") ? data["unit_name"] : string.Empty;
                        }

                        retModel.rate = data.ContainsKey("rate") ? Convert.ToDecimal(data["rate"]) : 0M;
                        retModel.retail_price_unit_price = data.ContainsKey("unit_price_tax") ? Convert.ToDecimal(data["unit_price_tax"]) : 0M;

                        // unitPriceDetermination 2 derives the price from the retail price and the
                        // rate: retail 2000 at rate 60 gives 2000 × (60 / 100) = 1200. Any other
                        // value takes unit_price straight from the lookup, or 0 when that key is
                        // absent.
                        if (unitPriceDetermination == 2)
                        {
                            retModel.price = retModel.retail_price_unit_price * (retModel.rate / roundOf);
                        }
                        else
                        {
                            retModel.price = data.ContainsKey("unit_price") ? Convert.ToDecimal(data["unit_price"]) : 0M;
                        }
                    }
                }) }, 20000);
            }


            return retModel;
        }

        /// <summary>
        /// Returns the supplier's purchase social insurance charge rate. The result is null when
        /// the response or its body is null, when the body is the literal "[]", when the supplier's
        /// rate is null, or when the lookup has not finished within 20000 milliseconds.
        /// </summary>
        static public decimal? GetInsuranceChargeRate(int supplierId)
        {
            decimal? socialInsuranceChargeRate = null;
            SupplierServices sp = new SupplierServices();
            ApiResultModel resultData = new ApiResultModel();
            Task.WaitAll(new Task[] { Task.Run(async () =>
            {
                resultData = await sp.GetSuppliersByIdAsync(supplierId);
                // Only a body other than the literal "[]" is deserialized, and it is read as a
                // single m_suppliers object.
                if (resultData != null && resultData.ResponseBody != null && !"[]".Equals(resultData.ResponseBody))
                {
                    m_suppliers supplier = JsonConvert.DeserializeObject<m_suppliers>(resultData.ResponseBody);
                    socialInsuranceChargeRate = supplier?.purchase_social_insurance_charge_rate;
                }
            }) }, 20000);
            return socialInsuranceChargeRate;
        }

        /// <summary>
        /// Copies a loaded slip into registModel. It picks the header and detail list for the slip
        /// type, copies the header totals and delivery fields, then turns each kept detail row into
        /// a SlipDetailModel. Header fields are written as they are read, but registModel.data is
        /// replaced only at the very end. After an exception the header fields may be overwritten
        /// while data still holds its previous list. costType picks the numbered cost header and
        /// details for cost slips.
        /// </summary>
        static public void SetRegistData(SlipEnum.Type type, ProjectDetails data, PurchaseDetails data2,
                                  ProjectSlipRegistModel registModel, Dictionary<string, int> columnPosition, int costType = 1)
        {
            _logger.Info(MethodInfo.GetCurrentMethod().Name + " start ");
            t_project_slip_headers header = new t_project_slip_headers();
            List<t_project_slip_details> details = new List<t_project_slip_details>();

            // costNo stays empty except for cost slip types. There it becomes the costType digit,
            // used in the reflected property names and in the order-field check further down.
            string costNo = "";
            // fileName is the enum member name. Every later check for "cost" matches any type
            // whose name contains that text.
            string fileName = Enum.GetName(typeof(SlipEnum.Type), type);

            try
            {
                // Types numbered below BuyPurchaseOrder read from the ProjectDetails argument and
                // the rest read from PurchaseDetails. Within PurchaseDetails, BuyPurchaseOrder
                // uses the order header and details, and every later type uses the purchase header
                // and details.
                if (type < SlipEnum.Type.BuyPurchaseOrder)
                {
                    if (fileName.Contains("cost"))
                    {
                        costNo = costType.ToString();
                    }

                    // The property name is built from the enum name, for example
                    // "t_project_slip_cost_header2" when costType is 2. Renaming an enum member or
                    // a property breaks this lookup at run time, and the error is logged and rethrown.
                    header = (t_project_slip_headers)data.GetType().GetProperty("t_project_slip_" + fileName + "_header" + costNo).GetValue(data);
                    details = (List<t_project_slip_details>)data.GetType().GetProperty("t_project_slip_" + fileName + "_details" + costNo).GetValue(data);
                }
                else
                {
                    if (type == SlipEnum.Type.BuyPurchaseOrder)
                    {
                        header = data2.t_purchase_slip_order_header;
                        details = data2.t_purchase_slip_order_details;
                    }
                    else
                    {
                        header = data2.t_purchase_slip_purchase_header;
                        details = data2.t_purchase_slip_purchase_details;
                    }
                }

                // The header's id must have a value; a null id throws here, and the error is logged
                // and rethrown to the caller.
                registModel.base_id = type < SlipEnum.Type.BuyPurchaseOrder ? data.id.Value : data2.id.Value;
                registModel.slip_date = header.slip_date;
                registModel.slip_no = header.slip_no;
                registModel.summary = header.summary;
                registModel.total_amount = header.total_amount;
                registModel.total_tax_amount = header.tax_amount;
                registModel.total_amount_tax_included = header.total_amount_tax_included;
                // discount_amount is cast to int?, which drops any fractional part, so 12.7 would
                // be sent as 12.
                registModel.discount_amount = (int?)header.discount_amount;
                registModel.standard_total_amount = header.standard_total_amount;
                registModel.reduction_total_amount = header.reduction_total_amount;
                registModel.standard_tax_amount = header.standard_tax_amount;
                registModel.reduction_tax_amount = header.reduction_tax_amount;

                if (type < SlipEnum.Type.BuyPurchaseOrder)
                {
                    registModel.trading_condition = header.trading_condition;
                    registModel.d_postal_code = header.d_postal_code;
                    registModel.d_m_prefecture_id = header.d_m_prefecture_id;
                    registModel.d_address_1 = header.d_address_1;
                    registModel.d_address_2 = header.d_address_2;
                    registModel.billing_transfer_target_information = header.billing_transfer_target_information;
                    registModel.project_gross_profit_rate = header.project_gross_profit_rate;
                    // The gross profit amount is converted to BigInteger?, which also discards any
                    // fractional part.
                    registModel.project_gross_profit_amount = (System.Numerics.BigInteger?)header.project_gross_profit_amount;
                    registModel.average_labor_cost_amount = header.average_labor_cost_amount;
                    registModel.average_labor_cost_rate = header.average_labor_cost_rate;
                    registModel.social_insurance_charge_rate = header.social_insurance_charge_rate;
                    registModel.legal_welfare_expenses_amount = header.legal_welfare_expenses_amount;
                    registModel.average_daily_price = header.average_daily_price;
                }
                else
                {
                    registModel.d_target_id = header.d_target_id;
                    // A null delivery target type is sent as 0.
                    registModel.d_target_type = (int?)(header.d_target_type ?? 0);
                    registModel.d_postal_code = header.d_postal_code;
                    registModel.d_m_prefecture_id = header.d_m_prefecture_id;
                    registModel.d_address_1 = header.d_address_1;
                    registModel.d_address_2 = header.d_address_2;
                    registModel.delivery_slip_code = header.delivery_slip_code;
                }

                List<SlipDetailModel> sendDetailList = new List<SlipDetailModel>();
                if (details.Count > 0)
                {
                    // rowNumer counts only rows that are actually added, so skipped rows leave no
                    // gaps and kept rows are numbered 1, 2, 3 in list order.
                    int rowNumer = 0;
                    // A row is kept when its heading flag is true or its name_type is non-null; a
                    // row with neither is dropped. Cost slips also drop rows that IsCostNullData
                    // reports as holding nothing but cost prices.
                    foreach (t_project_slip_details item in details)
                    {
                        //小計を除外
                        if ((item.heading_flag != null && (bool)item.heading_flag) || (item.name_type ?? -1) != -1)
                        {
                            //原価登録画面の場合は原価フィールドが未入力の明細は登録対象としない
                            if ((fileName.Contains("cost") && IsCostNullData(item, columnPosition)))
                            {
                                continue;
                            }

                            SlipDetailModel model = new SlipDetailModel();
                            model.row_number = ++rowNumer;
                            model.name_type = item.name_type;
                            model.event_place = item.event_place;
                            model.place = item.place;
                            model.product_cd = item.product_cd;
                            model.maker_cd = item.maker_cd;
                            model.maker_name = item.maker_name;
                            model.m_product_id = item.m_product_id;
                            model.product_name = item.product_name;
                            model.standard = item.standard;
                            model.m_variety_id = item.m_variety_id;
                            model.variety_name = item.m_variety_name;
                            model.quantity = item.quantity;
                            model.unit_name = item.unit_name;
                            model.price = item.price;
                            model.amount = item.amount;
                            model.remark = item.remark;
                            model.retail_price_unit_price = item.retail_price_unit_price;
                            model.tax_classification = item.tax_classification;
                            model.rate = item.rate;
                            // A row with a tax rate sends its tax id as is. Without a rate, a tax
                            // id that is null, 0 or negative is sent as null.
                            if (item.tax_rate != null)
                            {
                                model.m_tax_id = item.m_tax_id;
                            }
                            else
                            {
                                model.m_tax_id = (item.m_tax_id ?? 0) <= 0 ? (int?)null : item.m_tax_id;
                            }
                            model.tax_rate = item.tax_rate;
                            model.tax_amount = item.tax_amount;
                            // A null display flag is sent as 0.
                            model.display_flag = item.display_flag ?? 0;
                            model.cost_unit_price_material = item.cost_unit_price_material;
                            model.cost_unit_price_work = item.cost_unit_price_work;
                            model.cost_unit_price_other = item.cost_unit_price_other;

                            if (type < SlipEnum.Type.BuyPurchaseOrder)
                            {
                                // heading_flag becomes 1 only for a true flag; null and false both
                                // give 0.
                                model.heading_flag = (item.heading_flag != null && (bool)item.heading_flag) ? 1 : 0;
                                model.court_productivity_rate = item.court_productivity_rate;
                                model.required_factor_cost_1 = item.required_factor_cost_1;
                                model.required_factor_cost_2 = item.required_factor_cost_2;
                                model.required_factor_cost_3 = item.required_factor_cost_3;
                                model.purchase_social_insurance_charge_rate = item.purchase_social_insurance_charge_rate;
                                model.purchase_social_insurance_charge_rate_flag = item.purchase_social_insurance_charge_rate_flag;
                                model.calculation_setting = item.calculation_setting;
                                // except_legal_flag is carried only for estimates.
                                if (type == SlipEnum.Type.estimate)
                                {
                                    model.except_legal_flag = item.except_legal_flag;
                                }

                                // The size breakdown is parsed only when calculation_setting is
                                // set and at least one of the two coefficient flags on registModel
                                // is 1. Those flags must therefore be set on registModel before
                                // this method is called.
                                if (model.calculation_setting != null)
                                {
                                    if (registModel.required_coefficient_flag_1 == 1 || registModel.required_coefficient_flag_2 == 1)
                                    {
                                        string strMemoText = string.Empty;
                                        // calculation_setting is split on '$' and only its third
                                        // part is parsed, so "a$b$c" gives "c". With fewer than
                                        // three parts strMemoText stays empty, and
                                        // SetModelScaleCalculationSetting receives an empty
                                        // string.
                                        string[] strArrayMemoText = model.calculation_setting.Split('$');
                                        int iCount = 0;
                                        foreach (string value in strArrayMemoText)
                                        {
                                            if (iCount == 2) // 調整文字
                                            {
                                                strMemoText = value;
                                                break;
                                            }
                                            iCount++;
                                        }

                                        ScaleCalculationSetting scaleCalculation = new ScaleCalculationSetting()
                                        {
                                            ScaleDimensionList = new List<ScaleDimension>()
                                        };

                                        scaleCalculation.SetModelScaleCalculationSetting(strMemoText);
                                        // Flag 1 copies the purchase quantity and unit, and flag 2
                                        // copies the construction quantity and unit. Both can
                                        // apply to the same row.
                                        if (registModel.required_coefficient_flag_1 == 1) // 購入数
                                        {
                                            model.quantity_purchase = scaleCalculation.quantity_purchase;
                                            model.unit_purchase = scaleCalculation.unit_purchase;
                                        }

                                        if (registModel.required_coefficient_flag_2 == 1)  // 施工数
                                        {
                                            model.quantity_construction = scaleCalculation.quantity_construction;
                                            model.unit_construction = scaleCalculation.unit_construction;
                                        }
                                    }
                                }

                                if (fileName.Contains("cost"))
                                {
                                    model.purchase_supplier_id = item.purchase_supplier_id;
                                    model.purchase_supplier_cd = item.purchase_supplier_cd;
                                    model.purchase_supplier_name = item.purchase_supplier_name;
                                    // Supplier code, id and name are kept only together. A blank
                                    // code clears the id and name, and a code without an id is
                                    // cleared along with the name. Example: a blank code with id 5
                                    // sends a null id, and the code "S01" with a null id sends a
                                    // null code.
                                    if (string.IsNullOrWhiteSpace(model.purchase_supplier_cd))
                                    {
                                        if (model.purchase_supplier_id != null)
                                        {
                                            model.purchase_supplier_id = null;
                                        }
                                        if (model.purchase_supplier_name != null)
                                        {
                                            model.purchase_supplier_name = null;
                                        }
                                    }
                                    else
                                    {
                                        if (model.purchase_supplier_id == null)
                                        {
                                            model.purchase_supplier_cd = null;
                                            model.purchase_supplier_name = null;
                                        }
                                    }
                                    // Order status fields are copied only for the second cost
                                    // slip, where costType is 2.
                                    if (costNo == "2")
                                    {
                                        model.order_flag = item.order_flag;
                                        model.handover_flag = item.handover_flag;
                                        model.order_time = item.order_time;
                                        model.order_login_id = item.order_login_id;
                                        model.order_login_user_name = item.order_login_user_name;
                                    }
                                }

                                // Estimate, sale and invoice rows keep an existing cost_input_key.
                                // A row without one gets a new 20-character random string from
                                // Membership.GeneratePassword, with a minimum of zero
                                // non-alphanumeric characters.
                                if (type == SlipEnum.Type.estimate || type == SlipEnum.Type.sale || type == SlipEnum.Type.invoice)
                                {
                                    model.cost_input_key = !string.IsNullOrEmpty(item.cost_input_key) ? item.cost_input_key : System.Web.Security.Membership.GeneratePassword(20, 0);
                                }

                                // Cost rows pass their key through unchanged, together with the
                                // tab id and cost input row number. This branch never generates a
                                // key.
                                if (type == SlipEnum.Type.cost1 || type == SlipEnum.Type.cost2 || type == SlipEnum.Type.cost3)
                                {
                                    model.cost_input_key = item.cost_input_key;
                                    model.tab_id = item.tab_id;
                                    model.cost_input_row_number = item.cost_input_row_number;
                                }

                                // For subtotal and normal rows, the event place and the product
                                // name are made equal. A non-null event_place wins; otherwise
                                // product_name is copied into event_place. Example: event_place
                                // "A" and product_name "B" both end up as "A".
                                if (model.name_type == (byte)SlipSubTotalType.AfterDiscountAmount ||
                                     model.name_type == (byte)SlipSubTotalType.AfterDiscountNoneTaxAmount ||
                                     model.name_type == (byte)SlipSubTotalType.SubtotalAmount ||
                                      model.name_type == (byte)SlipSubTotalType.SubtotalNoneTaxAmount ||
                                       model.name_type == (byte)SlipSubTotalType.NormalAmount)
                                {
                                    //小計行、課税・非課税
                                    if (model.event_place != model.product_name)
                                    {
                                        if (model.event_place != null)
                                        {
                                            // 開催地を製品とりが名にコピーする
                                            model.product_name = model.event_place;
                                        }
                                        else
                                        {
                                            // 製品とりが名を開催地にコピーする
                                            model.event_place = model.product_name;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Purchase-side rows carry the project link only when a project
                                // code is present, and the base id travels with that code.
                                if (!string.IsNullOrEmpty(item.project_code))
                                {
                                    model.t_project_base_id = item.t_project_base_id;
                                    model.project_code = item.project_code;
                                }
                            }

                            sendDetailList.Add(model);
                        }
                    }
                }

                // The new list is swapped in only after every row has been built, so a failure
                // above leaves registModel.data as it was.
                registModel.data = new List<SlipDetailModel>();
                registModel.data.AddRange(sendDetailList);

            }
            catch (System.Exception er)
            {
                // After the stack trace is logged, the bare throw rethrows the exception with its
                // original stack, so callers must handle it.
                _logger.Error(er.StackTrace);
                throw;
            }
            finally { _logger.Info(MethodInfo.GetCurrentMethod().Name + " end "); }
        }

        /// <summary>
        /// 原価よりShift+Dで貼り付けした時など原価のみ入力されている行（登録対象外）の場合にtrueを返しそれ以外はfalseを返却する
        /// </summary>
        /// <param name="detail">明細</param>
        /// <param name="columnPosition">列位置</param>
        static public bool IsCostNullData(t_project_slip_details detail, Dictionary<string, int> columnPosition)
        {
            // Returns true only when every field it checks is empty. The first ten checks apply
            // only when columnPosition has a column for that field; the product code, variety name
            // and supplier code are checked regardless. A null columnPosition returns false, so
            // SetRegistData keeps the row. Example: a row with only cost_unit_price_material
            // filled returns true, and SetRegistData skips it.
            if (columnPosition == null)
            {
                return false;
            }

            //開催地
            if (columnPosition.ContainsKey("event_place") && !String.IsNullOrEmpty(detail.event_place))
            {
                return false;
            }

            //場所
            if (columnPosition.ContainsKey("place") && !String.IsNullOrEmpty(detail.place))
            {
                return false;
            }

            //メーカー名
            if (columnPosition.ContainsKey("maker_name") && !String.IsNullOrEmpty(detail.maker_name))
            {
                return false;
            }

            //メーカーコード
            if (columnPosition.ContainsKey("maker_cd") && !String.IsNullOrEmpty(detail.maker_cd))
            {
                return false;
            }

            //とりまとめ名
            if (columnPosition.ContainsKey("product_name") && !String.IsNullOrEmpty(detail.product_name))
            {
                return false;
            }

            //単位
            if (columnPosition.ContainsKey("unit_name") && !String.IsNullOrEmpty(detail.unit_name))
            {
                return false;
            }

            //摘要
            if (columnPosition.ContainsKey("remark") && !String.IsNullOrEmpty(detail.remark))
            {
                return false;
            }

            //数量
            if (columnPosition.ContainsKey("quantity") && (detail.quantity != null))
            {
                // Numeric fields count as filled whenever they are non-null, so a quantity, price
                // or amount of 0 keeps the row.
                return false;
            }

            //個別原価
            if (columnPosition.ContainsKey("price") && (detail.price != null))
            {
                return false;
            }

            //原価金額
            if (columnPosition.ContainsKey("amount") && (detail.amount != null))
            {
                return false;
            }

            //製品名が入力されている場合は処理上製品名が残っているので
            //文字が入っていたら原価1だけ入力された場合としてみなさないようにする
            if (!String.IsNullOrEmpty(detail.product_cd))
            {
                return false;
            }

            //品種名
            if (!String.IsNullOrEmpty(detail.m_variety_name))
            {
                return false;
            }

            //発注先コード
            if (!String.IsNullOrEmpty(detail.purchase_supplier_cd))
            {
                return false;
            }

            // Reached only when none of the checked fields has a value. The cost unit prices are
            // never examined, so a row holding only those returns true.
            return true;
        }

        /// <summary>
        /// 明細税セルコンボボックスのリスト作成処理
        /// </summary>
        /// <param name="slipDate">伝票日付</param>
        /// <param name="deliveryDate">納品日付</param>
        /// <param name="IsProject">案件伝票か</param>
        static public async Task<List<m_taxs>> MakeDetailTaxList(DateTime? slipDate = null, DateTime? deliveryDate = null, bool IsProject = false)
        {
            // Builds the tax choices for the detail grid. A fixed tax-exempt entry with id 0 and
            // rate "0" comes first, followed by one DeepCopy of each tax from
            // GetMTaxListAsync(false) with display_name set to its tax_name. For project slips, a
            // tax with a transitional link can show the linked tax's rate. On an exception the
            // list built so far is returned, which may hold only the tax-exempt entry.
            _logger.Info(MethodInfo.GetCurrentMethod().Name + " start ");
            CommonUtility commonUtility = new CommonUtility();
            List<m_taxs> newList = new List<m_taxs>();
            try
            {
                List<m_taxs> list = await commonUtility.GetMTaxListAsync(false);
                m_taxs zeroTax = new m_taxs();
                zeroTax.id = 0;
                zeroTax.display_name = "非課税";
                zeroTax.tax_rate = "0";
                newList.Add(zeroTax);

                foreach (var item in list)
                {
                    string taxRate = item.tax_rate;
                    // The transitional rate is used only if all of these hold: the tax points to
                    // another tax, it has a transitional start date, that tax is found, both dates
                    // are given, the slip date is before the transitional start, and the delivery
                    // date is after the operation start. If either date is null, the tax's own
                    // rate is kept.
                    if (IsProject)
                    {
                        if (item.transitional_measures_applying_id != null && item.transitional_measures_applying_id.Value > 0
                                  && item.transitional_date_start != null)
                        {
                            // The linked tax is looked up in the same fetched list, so a link to a
                            // tax not in that list leaves the tax's own rate in place.
                            var data = list.Where(x => x.id == item.transitional_measures_applying_id.Value).FirstOrDefault();
                            if (data != null)
                            {
                                if (slipDate != null && deliveryDate != null)
                                {
                                    if (slipDate < item.transitional_date_start
                                        && deliveryDate > item.operation_date_start)
                                    {
                                        // 伝票日付が経過措置開始日より前、かつ納品日付が適用開始日より後の場合は
                                        // 経過措置の税率を表示する
                                        taxRate = data.tax_rate;
                                    }
                                }
                            }
                        }
                    }

                    // Each entry shows its tax_name and carries taxRate, which is the linked tax's
                    // rate when the check above chose it and the tax's own rate otherwise.
                    m_taxs newModel = (m_taxs)item.DeepCopy();
                    newModel.display_name = newModel.tax_name;
                    newModel.tax_rate = taxRate;
                    newList.Add(newModel);
                }
                return newList;
            }
            catch (System.Exception er)
            {
                _logger.Error(er.StackTrace);
            }
            finally
            {
                _logger.Info(MethodInfo.GetCurrentMethod().Name + " end ");
            }

            return newList;
        }

        /// <summary>
        /// Spread： コンボボックスセル定義情報
        /// </summary>
        /// <param name="DisplayMemberPathColumn">コンボボックスの表示するプロパティ名</param>
        /// <param name="ValueMemberPathColumn">コンボボックスの選択値</param>
        /// <param name="dataList">コンボボックスリスト</param>
        /// <param name="isReadOnly">ReadOnly:True</param>
        static public GrapeCity.Windows.SpreadGrid.ComboBoxCellType GetComboBoxCellType<T>(
            string DisplayMemberPathColumn, string ValueMemberPathColumn, List<T> dataList, bool isReadOnly = false)
        {
            // The drop-down shows the ContentPath property of each item and stores its
            // SelectedValuePath property as the cell value. Editing is off, so only listed items
            // can be chosen.
            ComboBoxCellType comboBoxCellType = new ComboBoxCellType()
            {
                // IsEditable:編集可能か(Default:True) IsReadOnly を Falseにする際は、共に Trueにする
                IsEditable = false,
                // IsSelectable:コンボ入力か(Default:True)
                IsSelectable = true,
                // IsReadOnly:読み取り専用か(Default:False)
                IsReadOnly = isReadOnly,
                // DropDownButtonVisibility:コンボボタンの表示するかどうか
                DropDownButtonVisibility = CellButtonVisibility.Focused,
                // ContentPath:コンボボックスの表示するプロパティ名
                ContentPath = DisplayMemberPathColumn,
                // ItemsSource:コンボボックスリスト
                ItemsSource = dataList,
                // SelectedValuePath:コンボボックスの選択値
                SelectedValuePath = ValueMemberPathColumn,
            };

            // PropertyChanged pushes the selection to the bound data as soon as it changes, rather
            // than when the cell edit ends.
            comboBoxCellType.UpdateSourceTrigger = SpreadUpdateSourceTrigger.PropertyChanged;

            return comboBoxCellType;
        }

        /// <summary>
        /// Spread： 数値セル定義情報
        /// </summary>
        /// <param name="max">入力可能最大値（MinValue : 不可指定）</param>
        /// <param name="min">入力可能最小値（MaxValue : 不可指定）</param>
        /// <param name="fieldSet">数値セルの「小数点以下桁数指定」「上下ボタン表示方法指定」</param>
        /// <param name="isReadOnly">ReadOnly:True</param>
        static public NumberCellType GetNumberCellType(decimal? max, decimal? min,
        NumberFieldSet fieldSet = null, bool isReadOnly = false)
        {
            // These settings are shared by numeric cells: spinning is off, the calculator
            // drop-down is on, and the value is committed on CellChanged so the screen's
            // calculations run when focus leaves the cell.
            NumberCellType numberCellType = new NumberCellType
            {
                // AllowSpin:上下ボタン(Default：True)
                AllowSpin = false,
                // AllowDropDownOpen:計算ボタン(Default：False)
                AllowDropDownOpen = true,
                // SpinAllowWrap:上下ボタンのループ(Default：False)
                SpinAllowWrap = false,
                // IsReadOnly:読み取り専用か(Default:False)
                IsReadOnly = isReadOnly,
                // SpinButtonVisibility:上下ボタン(Default：Focused)
                SpinButtonVisibility = CellButtonVisibility.FocusedOrActivated,
                // UpdateSourceTrigger:Defaultは「データソース変更時（画面操作によるセル編集キー操作で発生）」
                // 「CellChanged:セル編集確定時（マウスフォーカス移動でデータソースを更新するため計算処理が実行させる）」
                UpdateSourceTrigger = SpreadUpdateSourceTrigger.CellChanged,
                // DropDownButtonVisibility:計算ボタン(Default：Focused)
                DropDownButtonVisibility = CellButtonVisibility.FocusedOrActivated,
            };

            // Only a positive max is applied. A null, 0 or negative max leaves the grid's default
            // upper limit, so passing 0 means no set limit rather than a limit of 0.
            if (max != null && max > 0)
            {
                // MaxValue:入力可能最大値（MinValue : 不可指定）
                numberCellType.MaxValue = (decimal)max;
            }

            // Unlike max, any non-null min is applied, including 0 and negative values.
            if (min != null)
            {
                // MinValue:入力可能最小値
                numberCellType.MinValue = (decimal)min;
            }

            // A null fieldSet keeps the grid's default number format.
            if (fieldSet != null)
            {
                // 整数部の指定桁数 小数部の指定桁末フィールドの可視化設定
                // FieldSet:表示形式
                numberCellType.FieldSet = fieldSet;
            }

            return numberCellType;
        }

        /// <summary>
        /// Spread： 数値セル定義情報
        /// </summary>
        /// <param name="isReadOnly">ReadOnly:True</param>
        /// <param name="allow_minus_value">マイナスの率を入力できるか</param>
        static public NumberCellType GetNumberCellTypeForRate(bool isReadOnly = false, bool allow_minus_value = false)
        {
            // 桁指定
            NumberFieldSet fieldSet = new NumberFieldSet()
            {
                IntegerPart = new NumberIntegerPartField()
                {
                    MaxDigits = 3,
                    MinDigits = 1,
                },
                SignSuffix = new NumberSignSuffixField()
                {
                    PositivePattern = "％"
                }
            };

            // Rates are limited to 0 through 100, or to -100 through 100 when allow_minus_value is
            // true.
            NumberCellType numberCellType = new NumberCellType
            {
                // AllowSpin:上下ボタン(Default：True)
                AllowSpin = false,
                // AllowDropDownOpen:計算ボタン(Default：False)
                AllowDropDownOpen = true,
                // IsReadOnly:読み取り専用か(Default:False)
                IsReadOnly = isReadOnly,
                // SpinButtonVisibility:上下ボタン(Default：Focused)
                SpinButtonVisibility = CellButtonVisibility.FocusedOrActivated,
                // UpdateSourceTrigger:Defaultは「データソース変更時（画面操作によるセル編集キー操作で発生）」
                // 「CellChanged:セル編集確定時（マウスフォーカス移動でデータソースを更新するため計算処理が実行させる）」
                UpdateSourceTrigger = SpreadUpdateSourceTrigger.CellChanged,
                // DropDownButtonVisibility:計算ボタン(Default：Focused)
                DropDownButtonVisibility = CellButtonVisibility.FocusedOrActivated,
                MaxValue = 100,
                MinValue = allow_minus_value ? -100 : 0
            };

            return numberCellType;
        }

        /// <summary>
        /// Spread： チェックボックスセル定義情報
        /// </summary>
        static public CheckBoxCellType GetCheckBoxCellType()
        {
            CheckBoxCellType checkBoxCellType = new CheckBoxCellType
            {
                // Indeterminate:不確定状態
                // 複数のセルに対してチェックボックスの状態を変更するときに、複数行を選択して１か所チェックボックスにチェックを入れて
                // 複数行の値を一括で変更する時に、チェックボックスの値が不確定だからチェックあり、なしどちらも選択できるように
                // しようと思いましたが、複雑だったので自分でチェックを入れるか、外すかをしてもらうことにしました・・・
                IndeterminateContent = false,
            };

            // PropertyChanged writes the checked state to the bound data as soon as the box is
            // toggled.
            checkBoxCellType.UpdateSourceTrigger = SpreadUpdateSourceTrigger.PropertyChanged;

            return checkBoxCellType;
        }

        /// <summary>
        /// 項目長の組（Const.ProjectSlipItemLengh）を値タプルにします。
        /// </summary>
        /// <param name="value">項目長の組</param>
        static public (T1, T2) ToValueTuple<T1, T2>(Tuple<T1, T2> value)
        {
            // A null value throws NullReferenceException; otherwise both items keep their order in
            // the returned value tuple.
            return (value.Item1, value.Item2);
        }

        /// <summary>
        /// Spread： テキストセル定義情報
        /// </summary>
        /// <param name="maxLength">maxLength</param>
        /// <param name="isReadOnly">ReadOnly:True</param>
        /// <param name="isFullShape">isFullShape 全角入力のみ許可</param>
        static public TextCellType GetTextCellType(int maxLength, bool isReadOnly = false, bool isFullShape = false)
        {
            // Full-shape mode turns the IME on with native full-width conversion. Otherwise the
            // IME state and conversion mode are left at DoNotCare.
            var imeConversionMode = isFullShape ? ImeConversionModeValues.Native | ImeConversionModeValues.FullShape : ImeConversionModeValues.DoNotCare;
            var imeState = isFullShape ? InputMethodState.On : InputMethodState.DoNotCare;

            // MaxLength counts characters. Text is wrapped over several lines and trimmed with an
            // ellipsis where it does not fit, and the value is committed on CellChanged like the
            // numeric cells.
            TextCellType textCellType = new GrapeCity.Windows.SpreadGrid.TextCellType
            {
                // IsReadOnly:読み取り専用か(Default:False)
                IsReadOnly = isReadOnly,
                MaxLength = maxLength,
                MaxLengthUnit = GrapeCity.Windows.SpreadGrid.Editors.LengthUnit.Character,
                TextTrimming = System.Windows.TextTrimming.CharacterEllipsis,
                AcceptsReturn = false,
                // IsInputMethodEnabled 日本語入力を有効にする
                IsInputMethodEnabled = true,
                // ImeState 日本語入力モードの初期値を設定する
                ImeState = imeState,
                // ImeConversionMode 入力文字の制限設定 全角
                ImeConversionMode = imeConversionMode,
                // ImeSentenceMode 日本語文章スタイル
                ImeSentenceMode = ImeSentenceModeValues.DoNotCare,
                UpdateSourceTrigger = SpreadUpdateSourceTrigger.CellChanged,
                // 改行入力設定
                TextWrapping = System.Windows.TextWrapping.Wrap,
                Multiline = true,
            };

            return textCellType;
        }

        /// <summary>
        /// Spread： ボタンセル定義情報
        /// </summary>
        static public ButtonCellType GetButtonCellType(ICommand command, object param, string content)
        {
            // Pressing the button runs command with param passed as CustomCommandParameter, and
            // content is the caption shown on the button.
            ButtonCellType button = new ButtonCellType()
            {
                // Command:ボタン押下時のデリゲートコマンド
                Command = command,
                // CustomCommandParameter:ボタン押下時の渡すパラメータ
                CustomCommandParameter = param,
                Content = content
            };

            return button;
        }
    }
}

/*
 * Loads one purchase record by id and prepares it for the slip screen. It fetches the record,
 * picks the slip column pattern and notes its first and last columns. It fills in missing order
 * and purchase headers, their delivery targets and the tax list, then binds the result to
 * PurchaseDetail and keeps a deep-copy snapshot. When purchase_slip_order_details holds pending
 * lines, it appends them after the stored order lines, resolves their price and tax, and
 * recomputes the order header totals from every line. It returns false only when the fetch times
 * out or yields no id; otherwise it returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Tools;
using NLog;
using static PeldeRel.Enums.SlipEnum;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 仕入管理明細参照情報の取得.
        /// SearchPurchaseDetails
        /// </summary>
        /// <param name="id">発注書id</param>
        /// <returns>仕入管理明細参照情報</returns>
        public bool SearchPurchaseDetails(int id)
        {
            var service = new PurchaseDetailServices();
            var common = new CommonUtility();
            // Starts as an empty object, so the id check and the steps after the try block always
            // have an instance to read, even when the fetch throws.
            var result = new PurchaseDetails();

            // Detail rows per slip page: 15 when the option setting's pattern id is above 4,
            // otherwise 20 (for example, pattern id 5 gives 15 and pattern id 2 gives 20).
            SlipLine = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 15 : 20;

            try
            {
                // The service call runs on a pool thread and assigns the captured result. The wait
                // below blocks the calling thread until the call finishes or the timeout expires.
                var searchResult = Task.Run(async () =>
                {
                    IsBusy = true;
                    result = await service.GetPurchaseDetailsAsync(id);

                });
                // Gives up after 20000 ms, or when the record came back without an id or with id
                // 0. In that case the busy flag is cleared, the view is locked, and the caller
                // gets false.
                if (!Task.WaitAll(new[] {searchResult}, 20000) || result.id == null || result.id == 0)
                {
                    IsBusy = false;
                    IsLocked = true;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Logs the method name followed by the stack trace. Execution then carries on with
                // whatever result holds.
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }

            // With no pattern list on the record, or a login option pattern id of 0, a fixed
            // seven-column layout is used: product name, standard, quantity, unit, price, amount
            // and remark. Each spans one column, and the widths add up to 868.
            if (result.m_slip_item_patterns == null || _loginInfo?.m_option_setting?.m_slip_item_patterns_id == 0)
            {
                result.m_slip_item_pattern = new m_slip_item_patterns
                {
                    column_name_1 = "product_name",
                    colspan_1 = 1,
                    width_1 = 215,
                    column_name_2 = "standard",
                    colspan_2 = 1,
                    width_2 = 147,
                    column_name_3 = "quantity",
                    colspan_3 = 1,
                    width_3 = 78,
                    column_name_4 = "unit_name",
                    colspan_4 = 1,
                    width_4 = 50,
                    column_name_5 = "price",
                    colspan_5 = 1,
                    width_5 = 95,
                    column_name_6 = "amount",
                    colspan_6 = 1,
                    width_6 = 106,
                    column_name_7 = "remark",
                    colspan_7 = 1,
                    width_7 = 177,
                };
            }
            else
            {
                // The application resource is unboxed to int, so it must hold a boxed int. The
                // pattern whose id equals it is chosen from the record's list.
                var patternValue = (int)(Application.Current.Resources["DefaultSlipPattern"]);
                result.m_slip_item_pattern =
                    result.m_slip_item_patterns.Where(x => x.id == patternValue).FirstOrDefault();
            }


            SlipItemPatterns = result.m_slip_item_pattern;
            _startColName = string.Empty;
            _endColName = string.Empty;
            // Reads column_name_1 through column_name_11 by reflection. The first non-null name
            // becomes _startColName and the last non-null one becomes _endColName. With the
            // default layout and columns 8 to 11 unset, that gives "product_name" and "remark".
            for (int i = 1; i <= 11; i++)
            {
                if (SlipItemPatterns.GetType().GetProperty("column_name_" + i).GetValue(SlipItemPatterns) != null)
                {
                    if (string.IsNullOrEmpty(_startColName))
                    {
                        _startColName =
                            SlipItemPatterns.GetType().GetProperty("column_name_" + i).GetValue(SlipItemPatterns)
                                .ToString();
                    }


                    _endColName = SlipItemPatterns.GetType().GetProperty("column_name_" + i).GetValue(SlipItemPatterns)
                        .ToString();
                }
            }

            GetEnumComboBoxSource();

            //伝票作成/名称の空白はデフォルト値を入力する
            if (result.t_purchase_slip_order_header == null)
            {
                // A missing order header is created with the purchase code as slip number. It gets
                // the order date as slip date only when status is 1.
                result.t_purchase_slip_order_header = new t_project_slip_headers
                {
                    slip_date = (1 == result.status) ? result.order_date : null
                };
                result.t_purchase_slip_order_header.slip_no = result.purchase_code;
            }

            if (result.t_purchase_slip_purchase_header == null)
            {
                // A missing purchase header gets the purchase date only when status is 4. An
                // existing header instead receives the record's delivery slip code.
                result.t_purchase_slip_purchase_header = new t_project_slip_headers
                {
                    slip_date = (4 == result.status) ? result.purchase_date : null
                };
                result.t_purchase_slip_purchase_header.slip_no = result.purchase_code;
            }
            else
            {
                result.t_purchase_slip_purchase_header.delivery_slip_code = result.delivery_slip_code;
            }

            if (result.t_purchase_slip_letter == null) result.t_purchase_slip_letter = new t_purchase_slip_letters();

            // Both headers get the same per-page row limit chosen at the start.
            result.t_purchase_slip_order_header.MaxDetailRowNumber = _slipLine;
            result.t_purchase_slip_purchase_header.MaxDetailRowNumber = _slipLine;

            // Clones of the stored order lines, taken before padding. They are the base list that
            // the pending lines are merged into further down.
            var origPurchaseDetails = new List<t_project_slip_details>();
            foreach (var i in result.t_purchase_slip_order_details)
            {
                origPurchaseDetails.Add(i.Clone());
            }

            result.t_purchase_slip_order_details =
                SetInitialLines(result.t_purchase_slip_order_details, false);
            result.t_purchase_slip_purchase_details =
                SetInitialLines(result.t_purchase_slip_purchase_details, false);

            result.t_purchase_slip_order_header.SlipHeight =
                SetSlipHeight(result.t_purchase_slip_order_details
                    .Count());
            // Both header heights are computed from the order detail count, after padding.
            result.t_purchase_slip_purchase_header.SlipHeight = SetSlipHeight(result.t_purchase_slip_order_details
                .Count());


            SetIsChangedInitialize(result);
            GetMakeDetailTaxList();
            // For tax-exempt slips, the tax list is replaced by a single entry with id 0. Its
            // display name comes from the tax classification enum, read from the PurchaseDetail
            // that is currently bound; result replaces that object only further down.
            if (IsTaxExempt)
            {
                taxExempt = new List<m_taxs>();
                var tax = new m_taxs();
                tax.id = 0;
                tax.display_name=EnumDisplayName.GetName(
                    (TaxRelatedEnum.TaxKbn) PurchaseDetail.s_tax_classification.Value);
                taxExempt.Add(tax);
                TaxList = taxExempt;
                RaisePropertyChanged(nameof(TaxList));
            }
            result = SetPurchaseTarget(result);

            // When all six delivery-target fields on the order header are null, the record-level
            // target is copied onto it, and d_target_id is filled from the record's d_target_type.
            // Otherwise SetPurchaseTarget works on the header's own values.
            if (result.t_purchase_slip_order_header.d_target_type == null &&
                result.t_purchase_slip_order_header.d_target_id == null &&
                result.t_purchase_slip_order_header.d_postal_code == null &&
                result.t_purchase_slip_order_header.d_m_prefecture_id == null &&
                result.t_purchase_slip_order_header.d_address_1 == null &&
                result.t_purchase_slip_order_header.d_address_2 == null)
            {
                result.t_purchase_slip_order_header.DTargetDisp = result.DTargetDisp;
                result.t_purchase_slip_order_header.d_target_type = result.d_target_type;
                result.t_purchase_slip_order_header.d_target_id = (int?)result.d_target_type;
                result.t_purchase_slip_order_header.d_postal_code = result.d_postal_code;
                result.t_purchase_slip_order_header.d_m_prefecture_id = (int?)result.d_m_prefecture_id;
                result.t_purchase_slip_order_header.d_address_1 = result.d_address_1;
                result.t_purchase_slip_order_header.d_address_2 = result.d_address_2;
            }
            else
            {
                result.t_purchase_slip_order_header = SetPurchaseTarget(result.t_purchase_slip_order_header);
            }

            // Same rule as for the order header, applied to the purchase header.
            if (result.t_purchase_slip_purchase_header.d_target_type == null &&
                result.t_purchase_slip_purchase_header.d_target_id == null &&
                result.t_purchase_slip_purchase_header.d_postal_code == null &&
                result.t_purchase_slip_purchase_header.d_m_prefecture_id == null &&
                result.t_purchase_slip_purchase_header.d_address_1 == null &&
                result.t_purchase_slip_purchase_header.d_address_2 == null)
            {
                result.t_purchase_slip_purchase_header.DTargetDisp = result.DTargetDisp;
                result.t_purchase_slip_purchase_header.d_target_type = result.d_target_type;
                result.t_purchase_slip_purchase_header.d_target_id = (int?)result.d_target_type;
                result.t_purchase_slip_purchase_header.d_postal_code = result.d_postal_code;
                result.t_purchase_slip_purchase_header.d_m_prefecture_id = (int?)result.d_m_prefecture_id;
                result.t_purchase_slip_purchase_header.d_address_1 = result.d_address_1;
                result.t_purchase_slip_purchase_header.d_address_2 = result.d_address_2;
            }
            else
            {
                result.t_purchase_slip_purchase_header = SetPurchaseTarget(result.t_purchase_slip_purchase_header);
            }

            // The change flags are cleared after the header defaults above have been filled in.
            result.t_purchase_slip_order_header.IsChangedHeader = false;
            result.t_purchase_slip_purchase_header.IsChangedHeader = false;
            PurchaseDetail = result;
            // The snapshot is taken before the merge below, so it holds only the stored lines and
            // their stored totals.
            _purchaseDetailCopy = (PurchaseDetails)PurchaseDetail.DeepCopy();

            // Pending lines in purchase_slip_order_details trigger a full recount: stored lines
            // and pending lines are both summed into the totals.
            if (purchase_slip_order_details != null)
            {
                
                int? checkTax =0;
                // For each tax category, one sum collects the rounded tax and another collects the
                // line amounts. Lines with no category, or with a category other than 1 or 2, add
                // only their amount to sumByZero.
                decimal? sum10Amount = 0, sumR8Amount = 0, sumTax10 =0, sumStand8 = 0, sumByZero=0;
                decimal roundAmount;

                foreach (var detail in origPurchaseDetails)
                {
                    // A tax-exempt slip forces the first tax list entry onto every line. Otherwise
                    // the tax entry with default_flag 1 fills in lines that have no tax id.
                    if(IsTaxExempt)
                    {
                        var tse = TaxList?.FirstOrDefault();
                        if (tse != null)
                        {
                            detail.m_tax_id = tse.id;
                            detail.tax_rate = Convert.ToDecimal(tse.tax_rate);
                        }
                    }
                    else if (detail.m_tax_id == null)
                    {
                        var tmp = TaxList.Where(x => x.default_flag == 1).FirstOrDefault();
                        if (tmp != null)
                        {
                            detail.m_tax_id = tmp.id;
                            detail.tax_rate = Convert.ToDecimal(tmp.tax_rate);
                        }
                        
                    }
                    
                    // Tax for the line is rounded from its amount and rate, using the slip's tax
                    // classification and fraction-processing setting. checkTaxID then maps the tax
                    // id to category 1, category 2 or anything else.
                    roundAmount = SlipTool.RoundTheTaxAmount(detail.amount, detail.tax_rate, PurchaseDetail.s_tax_classification, PurchaseDetail.s_tax_fraction_processing);
                    checkTax=checkTaxID(detail.m_tax_id);
                    if (checkTax != null)
                    {
                        switch (checkTax)
                        {
                            case 1:
                                sum10Amount += roundAmount;
                                sumTax10 += detail.amount ?? 0;
                                break;
                            case 2:
                                sumR8Amount += roundAmount;
                                sumStand8 += detail.amount ?? 0;
                                break;
                            default:
                                sumByZero += detail.amount ?? 0;
                                break;
                        }
                    }
                    else
                    {
                        sumByZero += detail.amount ?? 0;
                    }
                }

                // Pending lines are numbered after the stored ones. With 3 stored lines, they get
                // row numbers 4, 5 and so on.
                var count = origPurchaseDetails.Count() + 1;
                foreach (var detail in purchase_slip_order_details)
                {
                    detail.row_number = count;

                    var detaila = getProductsByCode(detail.product_cd);
                    if (detaila != null)
                    {
                        ProductsPriceModel pricemodel = null;
                        // Rate and retail unit price are refreshed only when the product code
                        // matches a product and both the supplier and the unit-price rule are set.
                        // Null values from the price model become 0.
                        if (PurchaseDetail.m_supplier_id != null && PurchaseDetail.s_unit_price_determination != null)
                        {
                            pricemodel = SlipTool.GetProductsPrice(SelectedTabEnum, PurchaseDetail.m_supplier_id.Value, PurchaseDetail.s_unit_price_determination.Value, detaila, detaila.id, detaila.m_variety_id);

                            if (pricemodel != null)
                            {
                                detail.rate = pricemodel.rate ?? 0;
                                detail.retail_price_unit_price = pricemodel.retail_price_unit_price ?? 0;
                            }
                        }
                    }

                    if (IsTaxExempt)
                    {
                        var tse = TaxList?.FirstOrDefault();
                        if (tse != null)
                        {
                            detail.m_tax_id = tse.id;
                            detail.tax_rate = Convert.ToDecimal(tse.tax_rate);
                        }
                    }
                    else
                    {
                        // The product's purchase_tax_rate_kubun is used as a tax id when it is 0
                        // or more and differs from the line's own tax id. A null kubun fails the
                        // comparison, so the line keeps its tax.
                        if (detaila?.purchase_tax_rate_kubun >= 0)
                        {
                            if ((detail.m_tax_id != (detaila?.purchase_tax_rate_kubun)))
                            {
                                var mst = TaxList.Where(x => x.id == detaila?.purchase_tax_rate_kubun).FirstOrDefault();
                                if (mst != null)
                                {
                                    detail.m_tax_id = mst.id;
                                    detail.tax_rate = Convert.ToDecimal(mst.tax_rate);
                                }
                            }
                        }

                        // This fallback runs after the product check, so the default entry applies
                        // only if no tax id was found either way.
                        if (detail.m_tax_id == null)
                        {
                            var tmp = TaxList.Where(x => x.default_flag == 1).FirstOrDefault();
                            if (tmp != null)
                            {
                                detail.m_tax_id = tmp.id;
                                detail.tax_rate = Convert.ToDecimal(tmp.tax_rate);
                            }
                        }
                    }

                    roundAmount = SlipTool.RoundTheTaxAmount(detail.amount, detail.tax_rate, PurchaseDetail.s_tax_classification, PurchaseDetail.s_tax_fraction_processing);
                    checkTax = checkTaxID(detail.m_tax_id);
                    if (checkTax != null)
                    {
                        switch (checkTax)
                        {
                            case 1:
                                sum10Amount += roundAmount;
                                sumTax10 += detail.amount ?? 0;
                                break;
                            case 2:
                                sumR8Amount += roundAmount;
                                sumStand8 += detail.amount ?? 0;
                                break;
                            default:
                                sumByZero += detail.amount ?? 0;
                                break;
                        }
                    }
                    else
                    {
                        sumByZero += detail.amount ?? 0;
                    }

                    // The pending line is added to the list of stored clones. Enumeration is over
                    // purchase_slip_order_details, so this list can grow inside the loop.
                    origPurchaseDetails.Add(detail);
                    count++;
                }

                var totalTax = sum10Amount + sumR8Amount;
                var tmpAmount = sumTax10 + sumStand8 + sumByZero;

                // Classification 1 treats amounts as tax-included and subtracts the tax. For
                // example, one category-1 line of 1100 with a rounded tax of 100 gives
                // total_amount 1000, tax_amount 100 and total_amount_tax_included 1100.
                if (PurchaseDetail.s_tax_classification == 1)
                    tmpAmount -= totalTax;

                if (result.t_purchase_slip_order_header.total_amount == null)
                {
                    result.t_purchase_slip_order_header.total_amount = 0;
                    result.t_purchase_slip_order_header.tax_amount = 0;
                    result.t_purchase_slip_order_header.reduction_tax_amount = 0;
                    result.t_purchase_slip_order_header.reduction_total_amount = 0;
                    result.t_purchase_slip_order_header.standard_tax_amount = 0;
                    result.t_purchase_slip_order_header.standard_total_amount = 0;
                    result.t_purchase_slip_order_header.total_amount_tax_included = 0;
                }

                result.t_purchase_slip_order_header.total_amount = tmpAmount;
                result.t_purchase_slip_order_header.tax_amount = totalTax;
                result.t_purchase_slip_order_header.total_amount_tax_included = tmpAmount;
                result.t_purchase_slip_order_header.total_amount_tax_included += totalTax;
                // The reduction fields take the category-1 sums, and the standard fields take the
                // category-2 sums.
                result.t_purchase_slip_order_header.reduction_tax_amount = sum10Amount;
                result.t_purchase_slip_order_header.reduction_total_amount = sumTax10;
                result.t_purchase_slip_order_header.standard_tax_amount = sumR8Amount;
                result.t_purchase_slip_order_header.standard_total_amount = sumStand8;
                // Padding is applied again to the merged list. Delivery targets are reapplied to
                // both headers before rebinding.
                result.t_purchase_slip_order_details = SetInitialLines(origPurchaseDetails, false);
                result.t_purchase_slip_order_header = SetPurchaseTarget(result.t_purchase_slip_order_header);
                result.t_purchase_slip_purchase_header = SetPurchaseTarget(result.t_purchase_slip_purchase_header);
                PurchaseDetail = result;
                // Unlike the earlier reset, the order header is marked as changed here, because
                // its lines and totals were recomputed.
                SetIsChanged(PurchaseDetail.t_purchase_slip_order_header, true);
            }


            // A single change notification covers both binding paths. The busy flag is cleared
            // only once all the work is done.
            RaisePropertyChanged(nameof(PurchaseDetail));
            IsBusy = false;
            return true;
        }
    }
}

/*
 * Loads one project by id and prepares it for the detail screen. The project is fetched on a
 * worker task with a 20-second wait. The method then chooses the slip column layout, reads the
 * contractor name and gives every missing slip header defaults. When cost input is enabled, it
 * walks the estimate, sale and invoice rows bottom-up, matching the saved cost rows to fill cost
 * totals and gross profit. Every header and row list is completed before the result is published
 * as ProjectDetail, where the tax list and legal welfare steps act on it. A failed or timed-out
 * fetch returns false before ProjectDetail is replaced.
 */
using GrapeCity.ActiveReports;
using PeldeRel.Enums;
using static PeldeRel.Enums.TaxRelatedEnum;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Tools;
using Livet;
using NLog.Fluent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        #region メソッド
        /// <summary>
        /// 工事の取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>true: 正常終了 false: 異常終了</returns>
        public bool SearchProjectDetails(int id)
        {
            // Multiplier that turns the gross profit ratio into a percentage in all three
            // gross-profit walks below. For example, a ratio of 0.4 becomes 40.
            int percentage = 100;
            PeldeRel.Service.ProjectDetailServices _service = new PeldeRel.Service.ProjectDetailServices();
            PeldeRel.Helpers.CommonUtility _common_utility = new PeldeRel.Helpers.CommonUtility();
            // Placeholder only: the worker task replaces it with the fetched project. The id check
            // after the wait reads it only once WaitAll has reported the task finished, because
            // the || stops at a timeout.
            Models.ProjectDetails result = new Models.ProjectDetails();
            // Row count is chosen from the login option setting before anything is fetched, so it
            // is set even when loading fails. Pattern id 5 or above gives 15 rows; ids up to 4
            // give 20.
            this.SlipLine = this.LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 15 : 20;
            try
            {
                // The async service call runs on a thread-pool task while the calling thread
                // blocks in WaitAll below. IsBusy is therefore raised from the worker thread, not
                // the caller.
                var task = System.Threading.Tasks.Task.Run(async () =>
                {
                    this.IsBusy = true;
                    result = await _service.GetProjectDetailsAsync(id);
                });
                // WaitAll returns false when the task has not finished within 20000 ms (20
                // seconds). A project that comes back with a null id or an id equal to
                // ConstClass.ZERO is treated the same as a timeout, so the method stops here
                // without touching ProjectDetail.
                if (!System.Threading.Tasks.Task.WaitAll(new System.Threading.Tasks.Task[] { task }, 20000) || !result.id.HasValue || result.id == ConstClass.ZERO)
                {
                    this.IsBusy = false;
                    // IsLocked is raised on every failure of the project fetch, both here and in
                    // the catch below. The later name fetch's failure path does not set it.
                    this.IsLocked = true;
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // A service exception reaches here wrapped by WaitAll in an AggregateException.
                // Only its stack trace and message are logged, and the method then fails exactly
                // as a timeout does.
                this.Logger.Error(ex.StackTrace + ":" + ex.Message);
                this.IsBusy = false;
                this.IsLocked = true;
                return false;
            }

            // When the project has no patterns, none of them matches DefaultSlipPattern, or the
            // option setting selects pattern 0, a fixed seven-column layout is used. Otherwise the
            // pattern whose id matches the application resource DefaultSlipPattern is chosen.
            if (result.m_slip_item_patterns == null ||
                _loginInfo?.m_option_setting?.m_slip_item_patterns_id == 0 ||
                !result.m_slip_item_patterns.Any(x => x.id == (int)System.Windows.Application.Current.Resources["DefaultSlipPattern"]))
            {
                // Built-in seven-column layout of single-span columns, in order: product name,
                // standard, quantity, unit, price, amount and remark. Widths come partly from
                // literals and partly from ConstClass values.
                result.m_slip_item_pattern = new m_slip_item_patterns
                {
                    column_name_1 = "product_name",
                    colspan_1 = ConstClass.ONE,
                    width_1 = 215,
                    column_name_2 = "standard",
                    colspan_2 = ConstClass.ONE,
                    width_2 = 147,
                    column_name_3 = "quantity",
                    colspan_3 = ConstClass.ONE,
                    width_3 = 78,
                    column_name_4 = "unit_name",
                    colspan_4 = ConstClass.ONE,
                    width_4 = ConstClass.FIFTY,
                    column_name_5 = "price",
                    colspan_5 = ConstClass.ONE,
                    width_5 = ConstClass.NINETY_FIVE,
                    column_name_6 = "amount",
                    colspan_6 = ConstClass.ONE,
                    width_6 = ConstClass.HUNDRED_SIX,
                    column_name_7 = "remark",
                    colspan_7 = ConstClass.ONE,
                    width_7 = ConstClass.HUNDRED_SEVENTY_SEVEN
                };

            }
            else
            {
                // The resource is read a second time here. The Any test in the condition above
                // already proved a pattern with this id exists, so FirstOrDefault finds it in this
                // branch.
                int patternValue = (int)System.Windows.Application.Current.Resources["DefaultSlipPattern"];
                result.m_slip_item_pattern = result.m_slip_item_patterns?.Where(x => x.id == patternValue)?.FirstOrDefault();
            }

            // 帳票ヘッダに表示している項目の属性値・幅を設定。
            this.SlipItemPatterns = result.m_slip_item_pattern;
            // Both names are cleared before the scan so values from an earlier load never survive
            // into this one.
            _startColName = string.Empty;
            _endColName = string.Empty;
            // Scans column slots 1 to 11. _startColName keeps the first non-null column name and
            // _endColName the last. With the built-in layout, and slots 8 to 11 null, the start is
            // product_name and the end is remark.
            for (int i = ConstClass.ONE; i <= ConstClass.ELEVEN; ++i)
            {
                // Reflection expects the pattern type to expose a property for each of
                // column_name_1 to column_name_11. Each value is read again for the start and end
                // names rather than cached.
                if (this.SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(this.SlipItemPatterns) != null)
                {
                    // Only the first non-null slot fills the start name; every later non-null slot
                    // overwrites the end name.
                    if (string.IsNullOrEmpty(_startColName))
                    {
                        _startColName = this.SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(this.SlipItemPatterns).ToString();
                    }
                    _endColName = this.SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(this.SlipItemPatterns).ToString();
                }
            }

            // 受託者名を取得
            string names = string.Empty;
            // Without a system name id the fetch is skipped and names stays an empty string. That
            // empty string is still written as trading_condition on every header created below.
            if (result.c_m_system_name_id != null)
            {
                // Same worker-task and 20-second-wait pattern as the project fetch. The lambda
                // writes the captured names variable, which is read only after WaitAll succeeds.
                var task = System.Threading.Tasks.Task.Run(async () =>
                {
                    var getName = await _common_utility.GetSystemNameByIdAsync(result.c_m_system_name_id);
                    names = getName;
                });
                try
                {
                    if (!System.Threading.Tasks.Task.WaitAll(new System.Threading.Tasks.Task[] { task }, 20000))
                    {
                        // Unlike the project fetch, a timeout here clears IsBusy but leaves
                        // IsLocked as it was. The result is still discarded, because ProjectDetail
                        // has not been assigned yet.
                        this.IsBusy = false;
                        return false;
                    }
                }
                catch (System.Exception ex)
                {
                    this.Logger.Error(ex.StackTrace + ":" + ex.Message);
                    this.IsBusy = false;
                    return false;
                }
            }

            // Reached only when both fetches succeeded. The combo box source below is built from
            // the project's department id.
            this.GetLengths();

            // 見積請求書区分作成
            this.GetEnumComboBoxSource(result.m_department_id);

            // 伝票ヘッダデフォルト設定
            #region 初期値セット
            // 見積書
            if (result.t_project_slip_estimate_header == null)
            {
                // A missing estimate header starts from the own company's average labor cost rate,
                // social insurance charge rate and average daily price. The null-conditional reads
                // leave all three null when no own company is loaded.
                result.t_project_slip_estimate_header = new t_project_slip_headers()
                {
                    average_labor_cost_rate = _loginInfo.m_own_company?.average_labor_cost_rate,
                    social_insurance_charge_rate = _loginInfo.m_own_company?.social_insurance_charge_rate,
                    average_daily_price = _loginInfo.m_own_company?.average_daily_price,
                };
                // The slip date is seeded only when the project status matches the slip kind. For
                // example, a project whose status equals ProjectSlipKbn.ESTIMATE gets quote_date;
                // otherwise the date stays unset.
                if ((int)ProjectSlipKbn.ESTIMATE == (int)result.status)
                {
                    result.t_project_slip_estimate_header.slip_date = result.quote_date;
                }
                // Every header created in this region gets the same two defaults: names as
                // trading_condition and project_code as slip_no. Headers that came back from the
                // service keep their stored values for both.
                result.t_project_slip_estimate_header.trading_condition = names;
                result.t_project_slip_estimate_header.slip_no = result.project_code;
            }

            // 売上伝票
            if (result.t_project_slip_sale_header == null)
            {
                result.t_project_slip_sale_header = new t_project_slip_headers();
                // Sale slip date is seeded from order_date only while the status equals
                // ProjectSlipKbn.SALE.
                if ((int)ProjectSlipKbn.SALE == (int)result.status)
                {
                    result.t_project_slip_sale_header.slip_date = result.order_date;
                }
                result.t_project_slip_sale_header.trading_condition = names;
                result.t_project_slip_sale_header.slip_no = result.project_code;
            }

            // お預かり金
            if (result.t_project_slip_advance_header == null)
            {
                result.t_project_slip_advance_header = new t_project_slip_headers();
                result.t_project_slip_advance_header.trading_condition = names;
                result.t_project_slip_advance_header.slip_no = result.project_code;
            }
            else
            {
                // For a loaded advance header, the stored billing_transfer_target_information key
                // is matched against BankAccountList to set SelectedBankAccount. This depends on
                // BankAccountList being filled before this method runs; when it is null or the key
                // is null, nothing is selected.
                if (this.BankAccountList != null)
                {
                    if (result.t_project_slip_advance_header.billing_transfer_target_information != null)
                    {
                        result.t_project_slip_advance_header.SelectedBankAccount = this.BankAccountList.Where(x => x.Key == result.t_project_slip_advance_header.billing_transfer_target_information).FirstOrDefault();
                    }
                }
            }

            // 一時計上伝票
            if (result.t_project_slip_temporary_header == null)
            {
                result.t_project_slip_temporary_header = new t_project_slip_headers();
                result.t_project_slip_temporary_header.trading_condition = names;
                result.t_project_slip_temporary_header.slip_no = result.project_code;
            }
            else
            {
                // Same bank account lookup as for the advance header, applied to a loaded
                // temporary header.
                if (this.BankAccountList != null)
                {
                    if (result.t_project_slip_temporary_header.billing_transfer_target_information != null)
                    {
                        result.t_project_slip_temporary_header.SelectedBankAccount = this.BankAccountList.Where(x => x.Key == result.t_project_slip_temporary_header.billing_transfer_target_information).FirstOrDefault();
                    }
                }
            }

            // 請求伝票
            if (result.t_project_slip_invoice_header == null)
            {
                result.t_project_slip_invoice_header = new t_project_slip_headers();
                // Invoice slip date is seeded from sales_date only while the status equals
                // ProjectSlipKbn.INVOICE.
                if ((int)ProjectSlipKbn.INVOICE == (int)result.status)
                {
                    result.t_project_slip_invoice_header.slip_date = result.sales_date;
                }
                result.t_project_slip_invoice_header.trading_condition = names;
                result.t_project_slip_invoice_header.slip_no = result.project_code;
            }
            else
            {
                // A loaded invoice header resolves both its prefecture, matched by id against
                // PrefecturesList, and its bank account, matched by key against BankAccountList.
                // Each lookup is skipped when its list or its stored key is null.
                if (this.PrefecturesList != null)
                {
                    if (result.t_project_slip_invoice_header.d_m_prefecture_id != null)
                    {
                        result.t_project_slip_invoice_header.SelectedPrefectures = this.PrefecturesList.Where(x => x.id == result.t_project_slip_invoice_header.d_m_prefecture_id).FirstOrDefault();
                    }
                }
                if (this.BankAccountList != null)
                {
                    if (result.t_project_slip_invoice_header.billing_transfer_target_information != null)
                    {
                        result.t_project_slip_invoice_header.SelectedBankAccount = this.BankAccountList.Where(x => x.Key == result.t_project_slip_invoice_header.billing_transfer_target_information).FirstOrDefault();
                    }
                }
            }
            // 受注伝票
            if (result.t_project_slip_order_header == null)
            {
                result.t_project_slip_order_header = new t_project_slip_headers();
                result.t_project_slip_order_header.trading_condition = names;
                result.t_project_slip_order_header.slip_no = result.project_code;
            }
            else
            {
                // A loaded order header resolves only its prefecture; no bank account is looked up
                // for order slips.
                if (this.PrefecturesList != null)
                {
                    if (result.t_project_slip_order_header.d_m_prefecture_id != null)
                    {
                        result.t_project_slip_order_header.SelectedPrefectures = this.PrefecturesList.Where(x => x.id == result.t_project_slip_order_header.d_m_prefecture_id).FirstOrDefault();
                    }
                }
            }

            // 見積書実行予算書
            if (result.t_project_slip_cost1_header == null)
            {
                // Four cost1 headers exist: no suffix, and suffixes 1, 2 and 5. Each one pairs
                // with the cost1 detail list of the same suffix in the row count and height steps
                // further down.
                result.t_project_slip_cost1_header = new t_project_slip_headers();
                result.t_project_slip_cost1_header.trading_condition = names;
                result.t_project_slip_cost1_header.slip_no = result.project_code;
            }

            // 見積書実行予算書(間接工事)
            if (result.t_project_slip_cost1_header1 == null)
            {
                result.t_project_slip_cost1_header1 = new t_project_slip_headers();
                result.t_project_slip_cost1_header1.trading_condition = names;
                result.t_project_slip_cost1_header1.slip_no = result.project_code;
            }

            // 見積書実行予算書(単独工事)
            if (result.t_project_slip_cost1_header2 == null)
            {
                result.t_project_slip_cost1_header2 = new t_project_slip_headers();
                result.t_project_slip_cost1_header2.trading_condition = names;
                result.t_project_slip_cost1_header2.slip_no = result.project_code;
            }

            // 見積書実行予算書(単独工事)
            if (result.t_project_slip_cost1_header5 == null)
            {
                result.t_project_slip_cost1_header5 = new t_project_slip_headers();
                result.t_project_slip_cost1_header5.trading_condition = names;
                result.t_project_slip_cost1_header5.slip_no = result.project_code;
            }

            // 原価仕入
            if (result.t_project_slip_cost2_header == null)
            {
                // Cost2 headers, in all four suffix variants, additionally copy the own company's
                // social insurance charge rate, which is null when no own company is loaded.
                result.t_project_slip_cost2_header = new t_project_slip_headers()
                {
                    trading_condition = names,
                    slip_no = result.project_code,
                    social_insurance_charge_rate = _loginInfo.m_own_company?.social_insurance_charge_rate
                };
            }

            // 原価仕入(間接工事)
            if (result.t_project_slip_cost2_header1 == null)
            {
                result.t_project_slip_cost2_header1 = new t_project_slip_headers()
                {
                    trading_condition = names,
                    slip_no = result.project_code,
                    social_insurance_charge_rate = _loginInfo.m_own_company?.social_insurance_charge_rate
                };
            }

            // 原価仕入(単独工事)
            if (result.t_project_slip_cost2_header2 == null)
            {
                result.t_project_slip_cost2_header2 = new t_project_slip_headers()
                {
                    trading_condition = names,
                    slip_no = result.project_code,
                    social_insurance_charge_rate = _loginInfo.m_own_company?.social_insurance_charge_rate
                };
            }

            // 原価仕入(単独工事)
            if (result.t_project_slip_cost2_header5 == null)
            {
                result.t_project_slip_cost2_header5 = new t_project_slip_headers()
                {
                    trading_condition = names,
                    slip_no = result.project_code,
                    social_insurance_charge_rate = _loginInfo.m_own_company?.social_insurance_charge_rate
                };
            }
            // 原価作業
            if (result.t_project_slip_cost3_header == null)
            {
                // The cost3 headers, in the same four variants, get only the two common defaults.
                result.t_project_slip_cost3_header = new t_project_slip_headers();
                result.t_project_slip_cost3_header.trading_condition = names;
                result.t_project_slip_cost3_header.slip_no = result.project_code;
            }

            // 原価作業(間接工事)
            if (result.t_project_slip_cost3_header1 == null)
            {
                result.t_project_slip_cost3_header1 = new t_project_slip_headers();
                result.t_project_slip_cost3_header1.trading_condition = names;
                result.t_project_slip_cost3_header1.slip_no = result.project_code;
            }

            // 原価作業(単独工事)
            if (result.t_project_slip_cost3_header2 == null)
            {
                result.t_project_slip_cost3_header2 = new t_project_slip_headers();
                result.t_project_slip_cost3_header2.trading_condition = names;
                result.t_project_slip_cost3_header2.slip_no = result.project_code;
            }

            // 原価作業(単独工事)
            if (result.t_project_slip_cost3_header5 == null)
            {
                result.t_project_slip_cost3_header5 = new t_project_slip_headers();
                result.t_project_slip_cost3_header5.trading_condition = names;
                result.t_project_slip_cost3_header5.slip_no = result.project_code;
            }

            //10.2 文書プラス一期分だけの時
            if (result.t_project_slip_letters != null)
            {
                // Only the first letter is kept as the single working letter. An empty list yields
                // null here, which the next step replaces.
                result.t_project_slip_letter = result.t_project_slip_letters?.FirstOrDefault();
            }

            // 受渡書
            if (result.t_project_slip_letter == null)
            {
                // Guarantees a letter object even when the service returned no letters at all.
                result.t_project_slip_letter = new t_project_slip_letters();
            }

            #endregion
            #region 原価内訳書
            // 原価内訳書
            if (this.IsCostInputFunctionFlag)
            {
                // The combined cost list is rebuilt from scratch on every load, so rows from an
                // earlier load cannot remain in it.
                result.t_project_slip_cost_details = null;
                result.t_project_slip_cost_details = new List<t_project_slip_details>();
                // The suffixes 1, 2 and 5 select which suffixed cost lists are gathered. Each
                // suffix is also stored on the gathered rows as gross_profit_calc_kubun, and the
                // walks below match on that value. The unsuffixed cost lists are not gathered.
                int[] sumQuantity = { 1, 2, 5 };
                for (int i = ConstClass.ZERO; i < sumQuantity.Length; i++)
                {
                    int value = sumQuantity[i];
                    // Kinds 1, 2 and 3 pick the cost1, cost2 and cost3 lists. For example, kind 2
                    // with suffix 5 reads t_project_slip_cost2_details5, and each of its rows gets
                    // tab_id 2.
                    foreach (int kind in new[] { 1, 2, 3 })
                    {
                        try
                        {
                            // The property must exist and hold a List of t_project_slip_details. A
                            // missing property or a failed cast throws, and the catch below logs
                            // it.
                            List<t_project_slip_details> list = (List<t_project_slip_details>)result.GetType().GetProperty("t_project_slip_cost" + kind + "_details" + value)
                                .GetValue(result);
                            if (list != null)
                            {
                                foreach (var detail in list)
                                {
                                    // Only rows that carry an id are gathered, so blank rows are
                                    // left out of the cost matching. The gathered rows are the
                                    // same objects as in their source lists, which means the
                                    // tab_id and gross_profit_calc_kubun set here also show there.
                                    if (detail.id != null)
                                    {
                                        detail.tab_id = kind;
                                        detail.gross_profit_calc_kubun = value;
                                        result.t_project_slip_cost_details.Add(detail);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one list is logged and the loops go on to the next kind
                            // and suffix, so one bad list does not stop the others from being
                            // gathered.
                            this.Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                    }
                }
                // The gross profit walks run only when at least one saved cost row was gathered.
                // With none, the estimate, sale and invoice rows keep whatever cost and profit
                // values they were loaded with.
                if (result?.t_project_slip_cost_details?.Count > ConstClass.ZERO)
                {
                    // Running totals shared by all three walks. sumSekisanM, sumSekisanA and
                    // sumSekisanF add up matched cost amounts for the Tab1, Tab2 and Tab3 cost
                    // rows. sumArariF and sumArariRateA add up header and expense amounts. The
                    // ...RateF and ...RateM totals are the tax-included counterparts.
                    decimal? sumSekisanA = ConstClass.DECIMAL_ZERO, sumSekisanM = ConstClass.DECIMAL_ZERO, sumSekisanF = ConstClass.DECIMAL_ZERO;
                    decimal? sumArariF = ConstClass.DECIMAL_ZERO;
                    decimal? sumArariRateA = ConstClass.DECIMAL_ZERO, sumArariRateM = ConstClass.DECIMAL_ZERO, sumArariRateF = ConstClass.DECIMAL_ZERO;
                    decimal? taxAmount = ConstClass.DECIMAL_ZERO;
                    // 建設業会計では今回見込列(明細の単価に相当する)はマイナス値を入力可能とする。
                    // 差引集計計算時の消費税額を算出する際に絶対値にして消費税額を計算すると本体金額-消費税額の処理でエラーとなるため、
                    // 絶対値計算は分けて計算し明細の場合だけ絶対値にして計算する。仮の値は用意しておく。
                    decimal? temptAxExcluded = ConstClass.DECIMAL_ZERO;
                    // Scratch values for the tax-included case, reused in every walk. They are
                    // overwritten before each use and never reset.
                    decimal? tempTax = ConstClass.DECIMAL_ZERO;
                    decimal? tempAxExcluded = ConstClass.DECIMAL_ZERO;

                    if (result.t_project_slip_estimate_details != null)
                    {
                        try
                        {
                            // The rows are walked from last to first, so the totals built from the
                            // rows below a DETAIL or ACCESSORY row are complete when that row is
                            // reached. The finally block reverses the list again, so the stored
                            // order is restored even if the walk throws.
                            result.t_project_slip_estimate_details.Reverse();
                            foreach (var detail in result.t_project_slip_estimate_details)
                            {
                                // Row types other than Header, EXPENSES, ACCESSORY and DETAIL
                                // match no case and leave the totals untouched.
                                switch (detail.name_type)
                                {
                                    case (int)TaxRelatedEnum.NameType.Header:
                                        // Header amounts are added as absolute values, so a
                                        // negative header amount still reduces the profit base.
                                        // For example, -200 adds 200 to sumArariF, which is later
                                        // subtracted.
                                        sumArariF = sumArariF + Math.Abs(detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            // Under tax-included classification, the tax worked
                                            // out by RoundTheTaxAmount is taken off the absolute
                                            // header amount before it is added to sumArariRateF.
                                            temptAxExcluded = Math.Abs(detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                            taxAmount = Tools.SlipTool.RoundTheTaxAmount(temptAxExcluded, detail.tax_rate.HasValue ? detail.tax_rate.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO, result.c_tax_classification, result.tax_fraction_processing);
                                            sumArariRateF = sumArariRateF + (temptAxExcluded - taxAmount);
                                        }
                                        // Header rows never take part in cost matching, so the
                                        // walk moves straight on to the next row.
                                        continue;
                                    case (int)TaxRelatedEnum.NameType.EXPENSES:
                                        // Each expense amount is added to sumArariRateA whatever
                                        // the tax classification; that total is used only when the
                                        // project is not tax-included.
                                        sumArariRateA = sumArariRateA + (detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            temptAxExcluded = detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO;
                                            tempTax = Tools.SlipTool.RoundTheTaxAmount(temptAxExcluded, detail.tax_rate.HasValue ? detail.tax_rate.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO, result.c_tax_classification, result.tax_fraction_processing);
                                            // Tax-included case: the amount minus its rounded tax
                                            // is added to sumArariRateM and also stored on the row
                                            // as amountTaxIncluded. For example, with amount 1100
                                            // and RoundTheTaxAmount returning 100, both grow by
                                            // 1000.
                                            tempAxExcluded = sumArariRateM + (temptAxExcluded - tempTax);
                                            sumArariRateM = tempAxExcluded;
                                            detail.amountTaxIncluded = temptAxExcluded - tempTax;
                                        }
                                        // An expense row with no cost_input_key still counts
                                        // toward the amount totals above, but it is never matched
                                        // to cost rows.
                                        if (string.IsNullOrEmpty(detail.cost_input_key))
                                        {
                                            continue;
                                        }
                                        int? grossProfitCalcKubun = (int)(Enums.GrossProfitCalcKubun.Estimate);
                                        // setLineGrossProfit receives the combined cost list, the
                                        // estimate grouping, the row and the project's tax
                                        // settings. It runs before the matching below.
                                        this.setLineGrossProfit(result.t_project_slip_cost_details, grossProfitCalcKubun, detail, result.c_tax_classification, result.tax_fraction_processing);
                                        // Selects the gathered cost rows whose
                                        // gross_profit_calc_kubun equals the estimate grouping and
                                        // whose cost_input_key equals this row's key. The query is
                                        // lazy, so it is evaluated again for each Count, Where and
                                        // foreach below.
                                        var query = result.t_project_slip_cost_details.Where(o => o.gross_profit_calc_kubun == grossProfitCalcKubun && o.cost_input_key == detail.cost_input_key);
                                        if (query.Count() > ConstClass.ZERO)
                                        {
                                            // Cost rows with tab_id equal to CostTab.Tab1 are
                                            // summed as material. All matched rows share one key
                                            // and one grouping, so the group-by produces at most
                                            // one group and FirstOrDefault takes it. The same
                                            // pattern gives work for Tab2 and other for Tab3.
                                            var materialData = query.Where(o => o.tab_id == (int)ProjectSlipEnum.CostTab.Tab1)
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (materialData?.count > ConstClass.ZERO)
                                            {
                                                // The matched sum is both added to the running total
                                                // and written on this expense row. A row with no
                                                // matching Tab1 costs keeps its previous
                                                // cost_total_material.
                                                sumSekisanM = sumSekisanM + materialData.amount;
                                                detail.cost_total_material = materialData.amount;
                                            }
                                            var workData = query.Where(o => o.tab_id == (int)(ProjectSlipEnum.CostTab.Tab2))
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (workData?.count > ConstClass.ZERO)
                                            {
                                                sumSekisanA = sumSekisanA + workData.amount;
                                                detail.cost_total_work = workData.amount;
                                            }
                                            var otherData = query.Where(o => o.tab_id == (int)(ProjectSlipEnum.CostTab.Tab3))
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (otherData?.count > ConstClass.ZERO)
                                            {
                                                sumSekisanF = sumSekisanF + otherData.amount;
                                                detail.cost_total_other = otherData.amount;
                                            }
                                            // Each matched cost row records this expense row's
                                            // row_number as its cost_input_parent_row. The rows
                                            // are found again by id in the combined list.
                                            foreach (var i in query)
                                            {
                                                result.t_project_slip_cost_details.Where(w => w.id == i.id).FirstOrDefault().cost_input_parent_row = detail.row_number;
                                            }
                                        }
                                        break;
                                    case (int)TaxRelatedEnum.NameType.ACCESSORY:
                                    case (int)TaxRelatedEnum.NameType.DETAIL:
                                        // A DETAIL or ACCESSORY row receives the cost totals
                                        // gathered from the rows walked since the previous DETAIL
                                        // or ACCESSORY row, which are the rows below it in stored
                                        // order.
                                        detail.cost_total_material = sumSekisanM;
                                        detail.cost_total_work = sumSekisanA;
                                        detail.cost_total_other = sumSekisanF;
                                        decimal? amount = detail.amount;
                                        // The detail amount loaded with the row is not used: the
                                        // profit base always comes from the running totals.
                                        // Tax-included projects use sumArariRateM minus
                                        // sumArariRateF; all others use sumArariRateA minus
                                        // sumArariF.
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            amount = sumArariRateM - sumArariRateF;
                                        }
                                        else
                                        {
                                            amount = sumArariRateA - sumArariF;
                                        }
                                        // Worked example, not tax-included: expense rows of 500
                                        // and 700 and a header of -200 give a base of 1200 - 200 =
                                        // 1000. With matched costs of 300 material, 200 work and
                                        // 100 other, the cost total is 600, so
                                        // line_gross_profit_amount is 400.
                                        decimal? sumCostAmount = sumSekisanM;
                                        sumCostAmount = sumCostAmount + sumSekisanA + sumSekisanF;
                                        detail.line_cost_total_amount = sumCostAmount;
                                        detail.line_gross_profit_amount = amount - sumCostAmount;
                                        decimal? tempLGP = ConstClass.DECIMAL_ZERO;
                                        // With a zero base the rate stays 0 instead of dividing by
                                        // zero. Otherwise the rate is (base - cost) / base × 100;
                                        // the example above gives (1000 - 600) / 1000 × 100 = 40.
                                        if (amount != ConstClass.DECIMAL_ZERO)
                                        {
                                            tempLGP = (amount - sumCostAmount) / amount * percentage;
                                        }
                                        // The rate is clamped to between -9999.99 and 9999.99. For
                                        // example, base 10 and cost 2000 give -19900, which is
                                        // stored as -9999.99.
                                        if (tempLGP > 9999.99m)
                                        {
                                            tempLGP = 9999.99m;
                                        }
                                        if (tempLGP < -9999.99m)
                                        {
                                            tempLGP = -9999.99m;
                                        }
                                        // Rounds the rate to two decimals, half away from zero, by
                                        // scaling through double. For example, 66.666… becomes
                                        // 6666.66…, rounds to 6667 and ends as 66.67.
                                        tempLGP = (decimal)(Math.Round((double)tempLGP.Value / Math.Pow(10d, -2d), 0, MidpointRounding.AwayFromZero) * Math.Pow(10d, -2d));
                                        detail.line_gross_profit = tempLGP;
                                        // Every total is cleared so the next DETAIL or ACCESSORY
                                        // row up the list sums only the rows between it and this
                                        // one.
                                        sumSekisanA = ConstClass.DECIMAL_ZERO;
                                        sumSekisanM = ConstClass.DECIMAL_ZERO;
                                        sumSekisanF = ConstClass.DECIMAL_ZERO;
                                        sumArariF = ConstClass.DECIMAL_ZERO;
                                        sumArariRateA = ConstClass.DECIMAL_ZERO;
                                        sumArariRateM = ConstClass.DECIMAL_ZERO;
                                        sumArariRateF = ConstClass.DECIMAL_ZERO;
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure stops this walk: rows already passed keep their new values
                            // and the rest keep their loaded ones. The sale and invoice walks
                            // still run afterward.
                            this.Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                        finally
                        {
                            // Puts the estimate rows back in their stored order, since the rest of
                            // the method and the screen use that order.
                            result.t_project_slip_estimate_details.Reverse();
                        }
                    }
                    if (result.t_project_slip_sale_details != null)
                    {
                        try
                        {
                            // The totals are cleared before the sale walk, so sums left from
                            // estimate rows below the last estimate DETAIL row do not carry over.
                            sumSekisanA = sumSekisanM = sumSekisanF = sumArariF = sumArariRateA = sumArariRateM = sumArariRateF = ConstClass.DECIMAL_ZERO;
                            // Same bottom-up walk and profit calculation as the estimate list,
                            // applied to the sale rows.
                            result.t_project_slip_sale_details.Reverse();
                            foreach (var detail in result.t_project_slip_sale_details)
                            {
                                switch (detail.name_type)
                                {
                                    case (int)TaxRelatedEnum.NameType.Header:
                                        sumArariF = sumArariF + Math.Abs(detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            temptAxExcluded = Math.Abs(detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                            taxAmount = Tools.SlipTool.RoundTheTaxAmount(temptAxExcluded, detail.tax_rate.HasValue ? detail.tax_rate.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO, result.c_tax_classification, result.tax_fraction_processing);
                                            sumArariRateF += temptAxExcluded - taxAmount;
                                        }
                                        continue;
                                    case (int)TaxRelatedEnum.NameType.EXPENSES:
                                        sumArariRateA = sumArariRateA + (detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            temptAxExcluded = detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO;
                                            tempTax = Tools.SlipTool.RoundTheTaxAmount(temptAxExcluded, detail.tax_rate.HasValue ? detail.tax_rate.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO, result.c_tax_classification, result.tax_fraction_processing);
                                            tempAxExcluded = sumArariRateM + (temptAxExcluded - tempTax);
                                            sumArariRateM = tempAxExcluded;
                                            detail.amountTaxIncluded = temptAxExcluded - tempTax;
                                        }
                                        if (string.IsNullOrEmpty(detail.cost_input_key))
                                        {
                                            continue;
                                        }
                                        // Sale expense rows are matched only to cost rows whose
                                        // gross_profit_calc_kubun equals
                                        // GrossProfitCalcKubun.Sale.
                                        var grossProfitCalcKubun = (int)Enums.GrossProfitCalcKubun.Sale;
                                        setLineGrossProfit(result.t_project_slip_cost_details, grossProfitCalcKubun, detail, result.c_tax_classification, result.tax_fraction_processing);
                                        var query = result.t_project_slip_cost_details.Where(o => o.gross_profit_calc_kubun == grossProfitCalcKubun && o.cost_input_key == detail.cost_input_key);
                                        if (query.Count() > ConstClass.ZERO)
                                        {
                                            var materialData = query.Where(o => o.tab_id == (int)ProjectSlipEnum.CostTab.Tab1)
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (materialData?.count > ConstClass.ZERO)
                                            {
                                                sumSekisanM = sumSekisanM + materialData.amount;
                                                detail.cost_total_material = materialData.amount;
                                            }
                                            var workData = query.Where(o => o.tab_id == (int)ProjectSlipEnum.CostTab.Tab2)
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (workData?.count > ConstClass.ZERO)
                                            {
                                                sumSekisanA = sumSekisanA + workData.amount;
                                                detail.cost_total_work = workData.amount;
                                            }
                                            var otherData = query.Where(o => o.tab_id == (int)ProjectSlipEnum.CostTab.Tab3)
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (otherData?.count > ConstClass.ZERO)
                                            {
                                                sumSekisanF = sumSekisanF + otherData.amount;
                                                detail.cost_total_other = otherData.amount;
                                            }
                                            foreach (var i in query)
                                            {
                                                result.t_project_slip_cost_details.Where(w => w.id == i.id).FirstOrDefault().cost_input_parent_row = detail.row_number;
                                            }
                                        }
                                        break;
                                    case (int)TaxRelatedEnum.NameType.ACCESSORY:
                                    case (int)TaxRelatedEnum.NameType.DETAIL:
                                        detail.cost_total_material = sumSekisanM;
                                        detail.cost_total_work = sumSekisanA;
                                        detail.cost_total_other = sumSekisanF;
                                        decimal? amount = detail.amount;
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            amount = sumArariRateM - sumArariRateF;
                                        }
                                        else
                                        {
                                            amount = sumArariRateA - sumArariF;
                                        }
                                        decimal? sumCostAmount = sumSekisanM;
                                        sumCostAmount = sumCostAmount + sumSekisanA + sumSekisanF;
                                        detail.line_cost_total_amount = sumCostAmount;
                                        detail.line_gross_profit_amount = amount - sumCostAmount;
                                        decimal? tempLGP = ConstClass.DECIMAL_ZERO;
                                        if (amount != ConstClass.DECIMAL_ZERO)
                                        {
                                            tempLGP = (amount - sumCostAmount) / amount * percentage;
                                        }
                                        if (tempLGP > 9999.99m)
                                        {
                                            tempLGP = 9999.99m;
                                        }
                                        if (tempLGP < -9999.99m)
                                        {
                                            tempLGP = -9999.99m;
                                        }
                                        tempLGP = (decimal)(Math.Round((double)tempLGP.Value / Math.Pow(10d, -2d), 0, MidpointRounding.AwayFromZero) * Math.Pow(10d, -2d));
                                        detail.line_gross_profit = tempLGP;
                                        sumSekisanA = ConstClass.DECIMAL_ZERO;
                                        sumSekisanM = ConstClass.DECIMAL_ZERO;
                                        sumSekisanF = ConstClass.DECIMAL_ZERO;
                                        sumArariF = ConstClass.DECIMAL_ZERO;
                                        sumArariRateA = ConstClass.DECIMAL_ZERO;
                                        sumArariRateM = ConstClass.DECIMAL_ZERO;
                                        sumArariRateF = ConstClass.DECIMAL_ZERO;
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                        finally
                        {
                            // Restores the stored order of the sale rows, even after a failed
                            // walk.
                            result.t_project_slip_sale_details.Reverse();
                        }
                    }
                    if (result.t_project_slip_invoice_details != null)
                    {
                        try
                        {
                            // Same walk again for the invoice list, matched under the invoice-slip
                            // grouping. The running totals are cleared first so nothing carries
                            // over from the previous walk.
                            sumSekisanA = sumSekisanM = sumSekisanF = sumArariF = sumArariRateA = sumArariRateM = sumArariRateF = ConstClass.DECIMAL_ZERO;
                            // Invoice rows are walked bottom-up like the estimate and sale lists.
                            result.t_project_slip_invoice_details.Reverse();
                            foreach (var detail in result.t_project_slip_invoice_details)
                            {
                                switch (detail.name_type)
                                {
                                    case (int)TaxRelatedEnum.NameType.Header:
                                        sumArariF = sumArariF + Math.Abs(detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            temptAxExcluded = Math.Abs(detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                            taxAmount = Tools.SlipTool.RoundTheTaxAmount(temptAxExcluded, detail.tax_rate.HasValue ? detail.tax_rate.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO, result.c_tax_classification, result.tax_fraction_processing);
                                            sumArariRateF += temptAxExcluded - taxAmount;
                                        }
                                        continue;
                                    case (int)TaxRelatedEnum.NameType.EXPENSES:
                                        sumArariRateA = sumArariRateA + (detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO);
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            temptAxExcluded = detail.amount.HasValue ? detail.amount.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO;
                                            tempTax = Tools.SlipTool.RoundTheTaxAmount(temptAxExcluded, detail.tax_rate.HasValue ? detail.tax_rate.GetValueOrDefault(ConstClass.DECIMAL_ZERO) : ConstClass.DECIMAL_ZERO, result.c_tax_classification, result.tax_fraction_processing);
                                            tempAxExcluded = sumArariRateM + (temptAxExcluded - tempTax);
                                            sumArariRateM = tempAxExcluded;
                                            detail.amountTaxIncluded = temptAxExcluded - tempTax;
                                        }
                                        if (string.IsNullOrEmpty(detail.cost_input_key))
                                        {
                                            continue;
                                        }
                                        // Invoice expense rows match only cost rows whose
                                        // gross_profit_calc_kubun equals
                                        // GrossProfitCalcKubun.Invoice.
                                        var grossProfitCalcKubun = (int)Enums.GrossProfitCalcKubun.Invoice;
                                        setLineGrossProfit(result.t_project_slip_cost_details, grossProfitCalcKubun, detail, result.c_tax_classification, result.tax_fraction_processing);
                                        var query = result.t_project_slip_cost_details.Where(o => o.gross_profit_calc_kubun == grossProfitCalcKubun && o.cost_input_key == detail.cost_input_key);
                                        if (query.Count() > ConstClass.ZERO)
                                        {
                                            var materialData = query.Where(o => o.tab_id == (int)ProjectSlipEnum.CostTab.Tab1)
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (materialData?.count > ConstClass.ZERO)
                                            {
                                                sumSekisanM = sumSekisanM + materialData.amount;
                                                detail.cost_total_material = materialData.amount;
                                            }
                                            var workData = query.Where(o => o.tab_id == (int)ProjectSlipEnum.CostTab.Tab2)
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (workData?.count > ConstClass.ZERO)
                                            {
                                                sumSekisanA = sumSekisanA + workData.amount;
                                                detail.cost_total_work = workData.amount;
                                            }
                                            var otherData = query.Where(o => o.tab_id == (int)ProjectSlipEnum.CostTab.Tab3)
                                                .GroupBy(k => new { k.gross_profit_calc_kubun, k.cost_input_key })
                                                .Select(k => new { k.Key, count = k.Count(), amount = k.Sum(y => y.amount) }).FirstOrDefault();
                                            if (otherData?.count > ConstClass.ZERO)
                                            {
                                                sumSekisanF = sumSekisanF + otherData.amount;
                                                detail.cost_total_other = otherData.amount;
                                            }
                                            foreach (var i in query)
                                            {
                                                result.t_project_slip_cost_details.Where(w => w.id == i.id).FirstOrDefault().cost_input_parent_row = detail.row_number;
                                            }
                                        }
                                        break;
                                    case (int)TaxRelatedEnum.NameType.ACCESSORY:
                                    case (int)TaxRelatedEnum.NameType.DETAIL:
                                        detail.cost_total_material = sumSekisanM;
                                        detail.cost_total_work = sumSekisanA;
                                        detail.cost_total_other = sumSekisanF;
                                        decimal? amount = detail.amount;
                                        if ((int)TaxRelatedEnum.TaxKbn.Included == result.c_tax_classification)
                                        {
                                            amount = sumArariRateM - sumArariRateF;
                                        }
                                        else
                                        {
                                            amount = sumArariRateA - sumArariF;
                                        }
                                        decimal? sumCostAmount = sumSekisanM;
                                        sumCostAmount = sumCostAmount + sumSekisanA + sumSekisanF;
                                        detail.line_cost_total_amount = sumCostAmount;
                                        detail.line_gross_profit_amount = amount - sumCostAmount;
                                        decimal? tempLGP = ConstClass.DECIMAL_ZERO;
                                        if (amount != ConstClass.DECIMAL_ZERO)
                                        {
                                            tempLGP = (amount - sumCostAmount) / amount * percentage;
                                        }
                                        if (tempLGP > 9999.99m)
                                        {
                                            tempLGP = 9999.99m;
                                        }
                                        if (tempLGP < -9999.99m)
                                        {
                                            tempLGP = -9999.99m;
                                        }
                                        tempLGP = (decimal)(Math.Round((double)tempLGP.Value / Math.Pow(10d, -2d), 0, MidpointRounding.AwayFromZero) * Math.Pow(10d, -2d));
                                        detail.line_gross_profit = tempLGP;
                                        sumSekisanA = ConstClass.DECIMAL_ZERO;
                                        sumSekisanM = ConstClass.DECIMAL_ZERO;
                                        sumSekisanF = ConstClass.DECIMAL_ZERO;
                                        sumArariF = ConstClass.DECIMAL_ZERO;
                                        sumArariRateA = ConstClass.DECIMAL_ZERO;
                                        sumArariRateM = ConstClass.DECIMAL_ZERO;
                                        sumArariRateF = ConstClass.DECIMAL_ZERO;
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                        finally
                        {
                            // Restores the stored order of the invoice rows.
                            result.t_project_slip_invoice_details.Reverse();
                        }
                    }
                }
            }
            #endregion
            #region 見積書・原価確定表の行数
            // By this point all eighteen headers are non-null, because each missing one was
            // created above. Every one of them gets the same _slipLine row limit.
            result.t_project_slip_estimate_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_sale_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_advance_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_temporary_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_invoice_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_order_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost1_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost1_header1.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost1_header2.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost1_header5.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost2_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost2_header1.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost2_header2.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost2_header5.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost3_header.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost3_header1.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost3_header2.MaxDetailRowNumber = this._slipLine;
            result.t_project_slip_cost3_header5.MaxDetailRowNumber = this._slipLine;
            #endregion

            #region 初期化処理
            // 伝票明細行の追加
            result.t_project_slip_estimate_details = this.SetInitialLines(result.t_project_slip_estimate_details, false);
            result.t_project_slip_sale_details = this.SetInitialLines(result.t_project_slip_sale_details, false);
            result.t_project_slip_advance_details = this.SetInitialLines(result.t_project_slip_advance_details, false);
            result.t_project_slip_temporary_details = this.SetInitialLines(result.t_project_slip_temporary_details, false);
            result.t_project_slip_invoice_details = this.SetInitialLines(result.t_project_slip_invoice_details, false);
            result.t_project_slip_order_details = this.SetInitialLines(result.t_project_slip_order_details, false);
            // Each detail list is replaced by what SetInitialLines returns. The six slip lists
            // pass false and the twelve cost lists pass true.
            result.t_project_slip_cost1_details = this.SetInitialLines(result.t_project_slip_cost1_details, true);
            result.t_project_slip_cost1_details1 = this.SetInitialLines(result.t_project_slip_cost1_details1, true);
            result.t_project_slip_cost1_details2 = this.SetInitialLines(result.t_project_slip_cost1_details2, true);
            result.t_project_slip_cost1_details5 = this.SetInitialLines(result.t_project_slip_cost1_details5, true);
            result.t_project_slip_cost2_details = this.SetInitialLines(result.t_project_slip_cost2_details, true);
            result.t_project_slip_cost2_details1 = this.SetInitialLines(result.t_project_slip_cost2_details1, true);
            result.t_project_slip_cost2_details2 = this.SetInitialLines(result.t_project_slip_cost2_details2, true);
            result.t_project_slip_cost2_details5 = this.SetInitialLines(result.t_project_slip_cost2_details5, true);
            result.t_project_slip_cost3_details = this.SetInitialLines(result.t_project_slip_cost3_details, true);
            result.t_project_slip_cost3_details1 = this.SetInitialLines(result.t_project_slip_cost3_details1, true);
            result.t_project_slip_cost3_details2 = this.SetInitialLines(result.t_project_slip_cost3_details2, true);
            result.t_project_slip_cost3_details5 = this.SetInitialLines(result.t_project_slip_cost3_details5, true);


            // 帳票の高さ設定
            result.t_project_slip_estimate_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_estimate_details.Count());
            // Like the estimate height above, each slip height is computed from the row count
            // after SetInitialLines, so any rows it added are included.
            result.t_project_slip_sale_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_sale_details.Count());
            result.t_project_slip_advance_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_advance_details.Count());
            result.t_project_slip_temporary_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_temporary_details.Count());
            result.t_project_slip_invoice_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_invoice_details.Count());
            result.t_project_slip_order_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_order_details.Count());
            result.t_project_slip_cost1_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost1_details.Count());
            result.t_project_slip_cost1_header1.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost1_details1.Count());
            result.t_project_slip_cost1_header2.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost1_details2.Count());
            result.t_project_slip_cost1_header5.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost1_details5.Count());
            result.t_project_slip_cost2_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost2_details.Count());
            result.t_project_slip_cost2_header1.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost2_details1.Count());
            result.t_project_slip_cost2_header2.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost2_details2.Count());
            result.t_project_slip_cost2_header5.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost2_details5.Count());
            result.t_project_slip_cost3_header.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost3_details.Count());
            result.t_project_slip_cost3_header1.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost3_details1.Count());
            result.t_project_slip_cost3_header2.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost3_details2.Count());
            result.t_project_slip_cost3_header5.SlipHeight = this.SetSlipHeight(result.t_project_slip_cost3_details5.Count());

            // 修正データのDetailsにチェックマークを入れておく
            this.SetIsChangedInitialize(result);

            #endregion

            // The fully prepared result is published here and no earlier. Every failure return
            // above leaves the previous ProjectDetail in place.
            ProjectDetail = result;
            // 比較用に工事詳細をコピー
            _projectDetailCopy = (Models.ProjectDetails)ProjectDetail.DeepCopy();

            // The detail tax list is built after ProjectDetail is set, and change notification for
            // ProjectDetail is raised after that.
            this.GetMakeDetailTaxList();
            this.RaisePropertyChanged("ProjectDetail");

            //　課税区分が非課税の場合、コンボボックスを非課税だけ表示するようにする。
            if (this.IsTaxExempt)
            {
                // Tax-exempt projects get a one-entry tax list with id 0, labelled with the
                // display name of the project's own tax classification, so no other tax choice is
                // offered.
                taxExempt = new List<m_taxs>();
                taxExempt.Add(
                    new m_taxs()
                    {
                        id = 0,
                        display_name = Enums.EnumDisplayName.GetName((TaxKbn)this.ProjectDetail.c_tax_classification)
                    }
                );

                TaxList = taxExempt;
                RaisePropertyChanged("TaxList");
            }
            // 法定福利費の按分から派生する場合
            if (IsLegalWelfareExpenseA)
            {
                // The cost2 list is set from the suffix-1 list before
                // CalcLegalWelfareExpensesAmount runs. This happens after the deep copy, so
                // _projectDetailCopy holds the project as it was before this step.
                ProjectDetail.t_project_slip_cost2_details = ProjectDetail.t_project_slip_cost2_details1;
                CalcLegalWelfareExpensesAmount();
            }
            // IsBusy is cleared only at the very end of a successful load; each failure path
            // clears it on its own.
            this.IsBusy = false;
            return true;
        }
        #endregion
    }
}

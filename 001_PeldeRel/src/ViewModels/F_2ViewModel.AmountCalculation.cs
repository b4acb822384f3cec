/*
 * Works out slip detail amounts and the slip totals for the purchase detail grid. A row edit runs
 * CalcDetailAmount, which prices and taxes that one row through CalcTaxAmount. CalcDetailAmount
 * uses the header's tax classification and fraction rule from PurchaseDetail. CalcTotalAmount then
 * sorts every body and discount row into reduced, standard and exempt sums, writes the totals and
 * taxes to Header, and hands Header to PurchaseDetail according to the selected tab.
 * CallCalcTotalAmount wraps that pass and flags Header when its tax-included total moves.
 * WindowLoad reapplies each row's name type once field settings are loaded.
 */
using Google.Apis.Drive.v3.Data;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Tools;
using Microsoft.Win32;
using NLog;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 値変更時の金額計算
        /// </summary>
        /// <param name="rowIndex"></param>
        private void CalcDetailAmount(int rowIndex)
        {
            // The row is read by position from the grid's item list, so rowIndex must be a valid
            // index into that list or the list indexer throws.
            var record = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[rowIndex];
            // The three grid handlers are detached for the whole update and attached again at the
            // end, so none of them runs while this row is being changed.
            this.CenterSlipGrid.KeyUp -= CenterSlipGrid_KeyUp; // keyupイベント止める
            this.CenterSlipGrid.CellValueChanged -= CellValueChanged; // cellvaluechangedイベント止める
            this.CenterSlipGrid.CellEnter -= CellEntered; // cellenterイベント止める

            // name_type picks the rule: 0 is a body row priced from unit price and quantity, and 3
            // is a discount row taxed at its body row's rate. Any other value, or null, leaves the
            // row untouched.
            var nameType = record.name_type;


            if (nameType != null)
            {
                switch (nameType)
                {
                    // 本体
                    case 0:
                        // A body row without a unit price keeps the amount it already has.
                        // Example: price 1200 and quantity 3 give 3600 before the rounding rule
                        // from s_fractional_processing is applied; that rule is 1 when
                        // PurchaseDetail or the field is null.
                        if (record.price != null)
                        {
                            // 金額 ＝ 単価 × 数量： 端数処理を適用する
                            var tempAmount = SlipTool.RoundTheAmount((record.price ?? 0) * (record.quantity ?? 0), 1, (byte)(PurchaseDetail?.s_fractional_processing ?? 1));
                            record.amount = tempAmount;
                            // amount_cal first holds the pre-tax amount and is overwritten with
                            // the tax-included amount a few lines down.
                            record.amount_cal = tempAmount;
                            // setTaxID is called before tax_rate is read below, so any tax
                            // settings it writes for the row are in place for the tax step.
                            setTaxID(rowIndex);
                            // Only the tax and tax-included parts of the result are kept. A null
                            // rate or a zero amount yields tax 0 and leaves amount_cal equal to
                            // amount.
                            var (amount, taxAmount, taxIncludedAmount) = CalcTaxAmount(record.amount ?? 0m, record.tax_rate ?? 0);

                            record.tax_amount = taxAmount;
                            record.amount_cal = taxIncludedAmount;
                        }

                        break;

                    // 割引
                    case 3:
                        // 上に同じ本体が存在する場合
                        if (rowIndex - 1 >= 0)
                        {

                            // A discount row's amount is taken as entered and never recomputed;
                            // only its tax is derived. The rowIndex check only excludes the first
                            // list position, while the search below orders by row_number. If no
                            // body row lies above, tax_amount and amount_cal keep their old
                            // values.
                            var temp = record.amount ?? 0;
                            // Walks the detail rows with a name type above this row, from the
                            // nearest upward, skipping other discount rows until a body row is met.
                            foreach (var r in ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => ((x.name_type ?? -1) > -1) && x.row_number < record.row_number).OrderByDescending(x => x.row_number))
                            {
                                // 相殺用
                                if (r.name_type == 3)
                                {
                                    // Skipping discount rows lets consecutive discounts all take
                                    // the rate of the same body row. Example: row 1 is a body at
                                    // 10% and rows 2 and 3 are discounts, so row 3 skips row 2 and
                                    // uses row 1's rate.
                                    continue;
                                }
                                // This row's amount is taxed at the rate of the nearest body row
                                // above it.
                                var (amount, taxAmount, taxIncludedAmount) = CalcTaxAmount(temp, r.tax_rate ?? 0);

                                record.tax_amount = taxAmount;
                                record.amount_cal = taxIncludedAmount;
                                // The loop stops at the first non-discount row found, so only the
                                // nearest one sets the rate.
                                break;
                            }
                        }

                        break;
                }
            }

            // イベント再開
            this.CenterSlipGrid.KeyUp += CenterSlipGrid_KeyUp;
            this.CenterSlipGrid.CellValueChanged += CellValueChanged;
            this.CenterSlipGrid.CellEnter += CellEntered;
        }

        /// <summary>
        /// 税額計算
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="tax"></param>
        /// <returns></returns>
        private (decimal amount, decimal taxAmount, decimal taxIncludedAmount) CalcTaxAmount(decimal? amount, decimal? tax)
        {
            // 未入力、消費税無しの場合、集計しない
            if (tax == null || tax == 0 || amount == null || amount == 0)
            {
                // The input passes through with zero tax: an amount of null at rate 10 gives (0,
                // 0, 0), and 1000 at rate 0 gives (1000, 0, 1000).
                return (amount ?? 0, 0, amount ?? 0);
            }

            // A header with no tax classification is treated as 3, the untaxed case handled just
            // below.
            var taxClassification = PurchaseDetail.s_tax_classification ?? 3;
            var taxProcessing = PurchaseDetail.s_tax_fraction_processing;

            // 課税区分が「課税対象外」場合
            if (taxClassification == 3)
            {
                return (amount.Value, 0, amount.Value);
            }

            // Rounding of the tax is left to SlipTool, driven by the rate, the classification and
            // s_tax_fraction_processing.
            var taxAmount = SlipTool.RoundTheTaxAmount(amount, tax, taxClassification, taxProcessing);
            // In this branch the third value is amount plus tax, e.g. 1000 with a returned tax of
            // 100 gives 1100.
            return (amount.Value, taxAmount, amount.Value + taxAmount);
        }

        /// <summary>
        /// 明細金額変更時は当方法から集計作業を呼ぶ
        /// </summary>
        public void CallCalcTotalAmount()
        {
            try
            {
                // A missing total counts as 0 for the comparison, so a Header whose total was null
                // and comes out as 0 is not flagged.
                var oldTotalAmount = Header?.total_amount_tax_included ?? 0;
                CalcTotalAmount();
                if (oldTotalAmount != Header?.total_amount_tax_included)
                {
                    // Only a change in the tax-included total flags Header. Shifts between the
                    // reduced, standard and exempt parts that leave this total the same do not.
                    SetIsChanged(Header, true);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the method name and stack trace and not rethrown. A
                // failed pass keeps whatever totals were already written and sets no change flag.
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns 1 when the id is in taxListReduced, 2 when TaxList has it with a rate above
        /// zero, and otherwise 0. A null or non-positive id gives 0 because the lifted comparison
        /// is false.
        /// </summary>
        private int checkTaxID(int? m_tax_id)
        {
            var taxType = default(int); // 0: 該当なし, 1: 軽減, 2: 標準

            if (m_tax_id > 0)
            {
                // The reduced list is checked first, so an id in it counts as reduced even if
                // TaxList also gives it a positive rate.
                if (taxListReduced.Any(item => item == m_tax_id)) // リストにあったら
                {
                    taxType = 1; // 軽減
                    return taxType;
                }

                var tax = TaxList.Where(x => x.id == m_tax_id).FirstOrDefault();
                // An id missing from TaxList, or one with a zero rate, falls through to 0, and
                // CalcTotalAmount counts its rows as exempt.
                if (tax != null && Convert.ToDecimal(tax.tax_rate) > 0)
                {
                    taxType = 2; // 標準税率税
                    return taxType;
                }
            }

            return taxType;
        }

        /// <summary>
        /// 合計金額の集計処理
        /// </summary>
        private void CalcTotalAmount()
        {
            // 負の割引額を正数に揃える
            int multiplicationResult = -1;

            // These fixed rates, not each row's tax_rate, are used for the header taxes below;
            // rows only choose a bucket through checkTaxID.
            var sum = 8; // 軽減税率
            var sup = 10; // 標準税率

            var values = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;

            decimal? taxTotalAmount = 0;

            decimal? taxReductionAmount = 0;

            decimal? taxStandardAmount = 0;

            int taxType = default; // 0: 該当なし, 1: 軽減税率, 2: 標準税率

            // 区分ごとの各値
            decimal? exemptTotalAmount = 0;
            // Every bucket starts at 0 and only non-null amounts are added, so none of the sums is
            // ever null.
            decimal? amountReduction = 0;
            decimal? amountNoReduction = 0;
            decimal? DiscountAmountExempt = 0;
            decimal? DiscountAmountReduction = 0;
            decimal? DiscountAmountNoReduction = 0;

            // 自動・手入力明細を繰り返す

            foreach (var p in values)
            {
                // Only body (0) and discount (3) rows are summed; rows with any other or a null
                // name_type add nothing.
                switch (p.name_type)
                {
                    case 0: // 本体
                    case 3: // 割引

                        // The bucket comes from the row's m_tax_id, not from its tax_rate.
                        taxType = checkTaxID(p.m_tax_id);

                        if (p.name_type == 3) // 割引
                        {
                            // Discounts are summed as positive values whatever sign was entered:
                            // -500 and 500 both add 500, which is later subtracted from the
                            // matching bucket.
                            if (p.amount != null)
                            {
                                switch (taxType)
                                {
                                    case 1:
                                        DiscountAmountReduction = DiscountAmountReduction + (p.amount >= 0 ? p.amount : p.amount * multiplicationResult);
                                        // continue here moves on to the next row of the foreach,
                                        // so the exempt line below is reached only when checkTaxID
                                        // gave 0.
                                        continue;
                                    case 2:
                                        DiscountAmountNoReduction = DiscountAmountNoReduction + (p.amount >= 0 ? p.amount : p.amount * multiplicationResult);
                                        continue;
                                }

                                DiscountAmountExempt = DiscountAmountExempt + (p.amount >= 0 ? p.amount : p.amount * multiplicationResult);
                            }
                        }
                        else // 本体
                        {
                            // Body amounts keep their sign, so a negative body row lowers its
                            // bucket instead of being flipped like a discount.
                            if (p.amount != null)
                            {
                                switch (taxType)
                                {
                                    case 1: // 軽減
                                        amountReduction = amountReduction + p.amount;
                                        continue;
                                    case 2:// 標準
                                        amountNoReduction = amountNoReduction + p.amount;
                                        continue;
                                }

                                // さらに見つからなかったら免除に入れる
                                exemptTotalAmount = exemptTotalAmount + p.amount;
                            }
                        }

                        break;
                }
            }

            // 税込みの場合
            if (IsTaxIncluded)
            {
                // 標準対象 = 標準 - 標準値引
                Header.total_amount_no_reduction = amountNoReduction - DiscountAmountNoReduction;

                // 軽減対象 = 軽減 - 軽減値引
                Header.total_amount_reduction = amountReduction - DiscountAmountReduction;

                // 対象外 = 免除 - 免除値引
                Header.total_amount_exempt = exemptTotalAmount - DiscountAmountExempt;

                // 標準合計金額 = 標準 - 標準値引
                Header.standard_total_amount = amountNoReduction - DiscountAmountNoReduction;

                // 軽減合計金額 = 軽減 - 軽減値引
                Header.reduction_total_amount = amountReduction - DiscountAmountReduction;

                // 総額 = 軽減 + 標準 + 免除 - (軽減値引 + 標準値引 + 免除値引)
                Header.total_amount = amountReduction + amountNoReduction + exemptTotalAmount - (DiscountAmountReduction + DiscountAmountNoReduction + DiscountAmountExempt);

                // 消費税（軽減）
                (_, taxReductionAmount, _) = CalcTaxAmount(Header.total_amount_reduction ?? 0, sum);

                // 消費税（標準）
                (_, taxStandardAmount, _) = CalcTaxAmount(Header.total_amount_no_reduction ?? 0, sup);

                // 消費税計
                taxTotalAmount = taxReductionAmount + taxStandardAmount;

                // 税額合計を保持
                Header.tax_amount = taxTotalAmount;

                // 消費税額 (軽減) を保持 
                Header.reduction_tax_amount = taxReductionAmount;

                // 消費税額 (標準) を保持
                Header.standard_tax_amount = taxStandardAmount;

                // 税込み総額、総額
                Header.total_amount_tax_included = Header.total_amount;

                // In this branch the sums are tax-included, so total_amount first holds the gross
                // total, which is copied into total_amount_tax_included. total_amount is then cut
                // by the tax to a net figure. Example: standard 11000 with no discounts and a
                // SlipTool tax of 1000 leave 10000.
                Header.discount_amount = DiscountAmountNoReduction + DiscountAmountReduction + DiscountAmountExempt;
                Header.discount_amount_no_reduction = DiscountAmountNoReduction;
                Header.discount_amount_reduction = DiscountAmountReduction;
                Header.discount_amount_exempt = DiscountAmountExempt;

                // 税抜総額 = 税込総額 - 消費税計
                Header.total_amount = Header.total_amount_tax_included - taxTotalAmount;
            }
            else
            {
                // Unlike the tax-included branch, this one also fills the two tax-included
                // breakdown fields at its end.
                Header.total_amount_no_reduction = amountNoReduction - DiscountAmountNoReduction;
                Header.total_amount_reduction = amountReduction - DiscountAmountReduction;
                Header.total_amount_exempt = exemptTotalAmount - DiscountAmountExempt;
                Header.standard_total_amount = amountNoReduction - DiscountAmountNoReduction;
                Header.reduction_total_amount = amountReduction - DiscountAmountReduction;

                // Example: standard 10000, reduced 5000, exempt 1000 and a standard discount of
                // 500 give a standard total of 9500 and a total of 15500.
                Header.total_amount = amountNoReduction + amountReduction + exemptTotalAmount - DiscountAmountNoReduction - DiscountAmountReduction - DiscountAmountExempt; // 軽減対象 + 標準 + 対象外;

                Header.discount_amount = DiscountAmountNoReduction + DiscountAmountReduction + DiscountAmountExempt;
                Header.discount_amount_no_reduction = DiscountAmountNoReduction;
                Header.discount_amount_reduction = DiscountAmountReduction;
                Header.discount_amount_exempt = DiscountAmountExempt;

                // 消費税（軽減）
                taxReductionAmount = CalcTaxAmount(Header.reduction_total_amount ?? 0, sum).taxAmount;

                // 消費税（標準）
                taxStandardAmount = CalcTaxAmount(Header.standard_total_amount ?? 0, sup).taxAmount;

                // With taxes of 950 and 400 from SlipTool, the tax-included total becomes 16850.
                // The standard-plus-exempt figure becomes 9500 + 950 + 1000 = 11450, and the
                // reduced figure becomes 5400.
                taxTotalAmount = taxReductionAmount + taxStandardAmount;

                // 税額合計を保持
                Header.tax_amount = taxTotalAmount;

                // 消費税額 (軽減) を保持 
                Header.reduction_tax_amount = taxReductionAmount;

                // 消費税額 (標準) を保持
                Header.standard_tax_amount = taxStandardAmount;

                // 総額
                Header.total_amount_tax_included = Header.total_amount + taxTotalAmount;

                // 税込 (標準 + 対象外)
                Header.total_amount_tax_included_no_reduction = Header.standard_total_amount + taxStandardAmount + Header.total_amount_exempt;

                // 税込 (軽減)
                Header.total_amount_tax_included_reduction = Header.reduction_total_amount + taxReductionAmount;
            }

            // Header goes to the order header when the order tab is selected and to the purchase
            // header for any other tab. PropertyChanged on PurchaseDetail then lets bindings
            // reread the totals.
            if (SlipEnum.Type.BuyPurchaseOrder == SelectedTabEnum)
            {
                PurchaseDetail.t_purchase_slip_order_header = Header;
            }
            else
            {
                PurchaseDetail.t_purchase_slip_purchase_header = Header;
            }

            RaisePropertyChanged(nameof(PurchaseDetail));
        }

        public void WindowLoad()
        {
            // Does nothing until the grid has an item source. Field settings are loaded before the
            // name types are applied to each row.
            if (CenterSlipGrid.ItemsSource != null)
            {
                LoadFiledSet();
                // 名称種別の確認
                foreach ((Row value, int index) in CenterSlipGrid.Rows.Select((value, index) => (value, index)))
                {
                    // The name_type cell is found through ColumnPosition, and an empty cell is
                    // passed as -1. The row's position in Rows is used as the index.
                    ChangeNameType((int?)value.Cells[ColumnPosition["name_type"]].Value ?? -1, index, true);
                }
            }
        }

        public ICommand WidthResetCommand
        {
            get
            {
                // The command is created on first read, and the same instance is returned every
                // time after that.
                if (_widthResetCommand == null)
                {
                    _widthResetCommand = new RelayCommand(WidthReset);
                }
                return _widthResetCommand;
            }
        }
    }
}

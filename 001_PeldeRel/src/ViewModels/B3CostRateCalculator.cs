/*
 * Grid summary that adds up the cost and order totals of every ProjectB3 row and reports cost
 * divided by order as a percentage. BeginCalculation zeroes both running sums, Aggregate adds each
 * row, EndCalculation divides, and ApplyDefaultFormat renders the result with P2.
 */
using Infragistics.Windows.DataPresenter;
using System;
using System.Globalization;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// B-3合計集計計算
    /// 　WPFフレームワーク側でパーセンテージが表示されないため、クラスを実装。
    /// </summary>
    public class B3CostRateCalculator : SummaryCalculator
    {
        long order = 0;
        long cost = 0;

        public override string Description
        {
            get { return "B3CostRateCalculator"; }
        }

        public override string Name
        {
            get { return "B3CostRateCalculator"; }
        }

        public override void Aggregate(object dataValue, SummaryResult summaryResult, Record record)
        {
            // dataValue is ignored. Amounts come from the row's data item, and an item that is not
            // a ProjectB3 adds 0 to both sums.
            var data = (record as DataRecord).DataItem as ProjectB3;
            cost += data?.CostTotalAmount ?? 0;
            order += data?.OrderTotalAmount ?? 0;
        }

        public override void BeginCalculation(SummaryResult summaryResult)
        {
            this.cost = 0;
            this.order = 0;
        }

        public override bool CanProcessDataType(Type dataType)
        {
            return Infragistics.Windows.Utilities.IsNumericType(dataType);
        }

        public override object EndCalculation(SummaryResult summaryResult)
        {
            if (order == 0)
            {
                return 0;
            }
            // Rounding to four places suits P2, which multiplies by 100 and shows two decimals:
            // cost 750 over order 1000 gives 0.75, shown as 75.00%.
            return (double)Math.Round((decimal) cost / order,4, MidpointRounding.AwayFromZero);
        }

        public override string ApplyDefaultFormat(object summaryResultValue, SummaryResult context)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0:P2}", summaryResultValue);
        }
    }
}

/*
 * Computes a grid summary as summed cost divided by summed quote amount, rounded to four decimals
 * and shown as a percentage. BeginCalculation zeroes both running totals, Aggregate adds each
 * record's amounts, and EndCalculation divides them. The totals live in instance fields, so each
 * summary pass must start with BeginCalculation or it carries over the previous pass's sums.
 */
using Infragistics.Windows.DataPresenter;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Livet.Commands;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.ViewModels
{
    public class A5CostRateCalculator : SummaryCalculator
    {
        long quote = 0;
        long cost = 0;

        public override string Description => "A5CostRateCalculator";

        public override string Name => "A5CostRateCalculator";

        public override void Aggregate(object dataValue, SummaryResult summaryResult, Record record)
        {
            // The dataValue argument is ignored: both amounts come from the record's bound
            // QuoteCostList, and a row of any other type adds zero to each total.
            var modal = ((DataRecord)record).DataItem as QuoteCostList;
            quote += modal?.estimate_total_amount ?? 0;
            cost += modal?.cost_total_amount ?? 0;
        }

        public override void BeginCalculation(SummaryResult summaryResult)
        {
            cost = 0;
            quote = 0;
        }

        public override bool CanProcessDataType(Type dataType)
        {
            return Infragistics.Windows.Utilities.IsNumericType(dataType);
        }

        public override object EndCalculation(SummaryResult summaryResult)
        {
            // A zero quote total returns 0 instead of dividing by zero.
            if (quote == 0) return 0;
            // Example: cost 1234 over quote 5000 gives 0.2468, which ApplyDefaultFormat's P2 shows
            // as 24.68%.
            return (double)Math.Round((decimal)cost / quote, 4, MidpointRounding.AwayFromZero);
        }

        public override string ApplyDefaultFormat(object summaryResultValue, SummaryResult context)
        {
            return string.Format("{0:P2}", summaryResultValue);
        }
    }
}

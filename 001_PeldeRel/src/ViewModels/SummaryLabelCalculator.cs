/*
 * A summary calculator that never aggregates values. EndCalculation always returns the fixed label
 * 【合計】, so any grid summary using it shows that text instead of a computed result.
 */
using System;
using Infragistics.Windows.DataPresenter;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Summary記載用
    /// </summary>
    /// <seealso cref="Infragistics.Windows.DataPresenter.SummaryCalculator" />
    public class SummaryLabelCalculator : SummaryCalculator
    {
        public override string Description => "SummaryLabelCalculator";

        public override string Name => "SummaryLabelCalculator";

        public override void Aggregate(object dataValue, SummaryResult summaryResult, Record record)
        {

        }

        public override void BeginCalculation(SummaryResult summaryResult)
        {

        }

        public override bool CanProcessDataType(Type dataType)
        {
            // Returning false means this calculator reports that it can process no data type.
            return false;
        }

        public override object EndCalculation(SummaryResult summaryResult)
        {
            return "【合計】";
        }

        public override string ApplyDefaultFormat(object summaryResultValue, SummaryResult context)
        {
            return string.Format("{0}", summaryResultValue);
        }
    }
}

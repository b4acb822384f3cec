// Stand-in for Infragistics WPF (DataPresenter): not the product. Custom summary calculators and
// their results.
using System;
using System.Collections.Generic;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>A calculation over the values of a field; the project writes its own.</summary>
    public abstract class SummaryCalculator
    {
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract bool CanProcessDataType(Type dataType);
        public abstract void BeginCalculation(SummaryResult summaryResult);
        public abstract void Aggregate(object dataValue, SummaryResult summaryResult, Record record);
        public abstract object EndCalculation(SummaryResult summaryResult);

        public virtual string ApplyDefaultFormat(object summaryResultValue, SummaryResult context)
            => Convert.ToString(summaryResultValue);
    }

    /// <summary>One summary value of a field, in the list of the summaries shown together.</summary>
    public class SummaryResult
    {
        public SummaryResult(Field sourceField, IList<SummaryResult> parentCollection)
        {
            SourceField = sourceField;
            ParentCollection = parentCollection;
        }

        public Field SourceField { get; }
        public IList<SummaryResult> ParentCollection { get; }
    }
}

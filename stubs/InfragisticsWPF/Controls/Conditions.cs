// Stand-in for Infragistics WPF (Windows.Controls): not the product. Conditions of record filters.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Infragistics.Windows.Controls
{
    public interface ICondition
    {
        bool IsMatch(object value);
    }

    public enum ComparisonOperator
    {
        /// <summary>
        /// This stub defines only Equals; the Infragistics enum also has further operators, such as
        /// NotEquals, LessThan and Contains.
        /// </summary>
        Equals,
    }

    /// <summary>Compares a value with <see cref="Value"/> by <see cref="Operator"/>.</summary>
    public class ComparisonCondition : ICondition
    {
        public ComparisonCondition(ComparisonOperator comparisonOperator, object value, string displayText)
        {
            Operator = comparisonOperator;
            Value = value;
            DisplayText = displayText;
        }

        public ComparisonOperator Operator { get; }
        public object Value { get; }
        public string DisplayText { get; }

        public bool IsMatch(object value)
        {
            switch (Operator)
            {
                case ComparisonOperator.Equals:
                    return object.Equals(value, Value)
                        || (value != null && Value != null && string.Equals(Convert.ToString(value), Convert.ToString(Value)));
                default:
                    return false;
            }
        }
    }

    /// <summary>Conditions that must all match.</summary>
    public class ConditionGroup : ObservableCollection<ICondition>, ICondition
    {
        public bool IsMatch(object value) => this.All(c => c.IsMatch(value));
    }
}

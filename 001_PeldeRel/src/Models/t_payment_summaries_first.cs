/*
 * Adds a closing kind and a decimal? payment amount to the full summary search condition it
 * inherits, so one object carries the condition fields and these values together; both setters
 * skip equal values before notifying.
 */
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払集計の初回残高（t_payment_summaries/first）の行
    /// </summary>
    public class t_payment_summaries_first : t_payment_summariesCondition
    {
        private int? _closing_kubun;
        /// <summary>
        /// 締区分
        /// </summary>
        public int? closing_kubun
        {
            get { return _closing_kubun; }
            set
            {
                if (_closing_kubun == value) return;
                _closing_kubun = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _payment_amount;
        /// <summary>
        /// 支払額（初回残高）
        /// </summary>
        public decimal? payment_amount
        {
            get { return _payment_amount; }
            set
            {
                // Decimal == compares numeric value, so 1.00 over 1.0 counts as equal and keeps
                // the old scale.
                if (_payment_amount == value) return;
                _payment_amount = value;
                RaisePropertyChanged();
            }
        }
    }
}

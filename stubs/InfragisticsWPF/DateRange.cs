// Stand-in for Infragistics WPF (root namespace): not the product. A range of time.
using System;

namespace Infragistics
{
    public struct DateRange
    {
        public DateRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}

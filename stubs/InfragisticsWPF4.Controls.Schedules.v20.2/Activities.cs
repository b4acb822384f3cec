// Stand-in for Infragistics WPF (Controls.Schedules): not the product. Activities and the
// settings of the schedule controls, holding what the project sets.
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Infragistics.Controls.Schedules
{
    [Flags]
    public enum ActivityTypes
    {
        None = 0,
        Appointment = 1,
    }

    /// <summary>An entry of the calendar: its time and texts.</summary>
    public abstract class ActivityBase
    {
        public string Id { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
    }

    public class Appointment : ActivityBase
    {
    }

    public enum AllowActivityDragging
    {
        No,
        WithinCalendar,
    }

    public enum AllowActivityResizing
    {
        No,
        StartAndEnd,
    }

    public enum PromptForLocalTimeZone
    {
        Never,
        Always,
    }

    public enum OutlookCalendarViewMode
    {
        DayViewDay,
        DayViewWeek,
        MonthView,
    }

    public class AppointmentSettings
    {
        public AllowActivityDragging? AllowDragging { get; set; }
        public bool? AllowEdit { get; set; }
        public AllowActivityResizing? AllowResizing { get; set; }
        public bool? IsAddViaClickToAddEnabled { get; set; }
    }

    /// <summary>A time of day range (e.g. working hours).</summary>
    public class TimeRange
    {
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }
    }

    public class WorkingHoursCollection : ObservableCollection<TimeRange>
    {
    }

    public class ScheduleSettings
    {
        public WorkingHoursCollection WorkingHours { get; set; } = new WorkingHoursCollection();
        public bool AllowCalendarClosing { get; set; } = true;
        public DayOfWeek? FirstDayOfWeek { get; set; }
        public AppointmentSettings AppointmentSettings { get; set; } = new AppointmentSettings();
    }

    /// <summary>The colours the calendars are drawn from.</summary>
    public abstract class CalendarColorScheme
    {
        public abstract ReadOnlyCollection<Color> BaseColors { get; }
    }

    /// <summary>Chooses the activity dialogs; the types it supports are the ones it may show.</summary>
    public abstract class ScheduleDialogFactoryBase
    {
        public abstract ActivityTypes SupportedActivityDialogTypes { get; }
    }

    /// <summary>The time zone settings of a data connector.</summary>
    public class TimeZoneInfoProvider
    {
        public string LocalTimeZoneId { get; set; }
    }
}

// Stand-in for Infragistics WPF (Controls.Schedules): not the product. The data manager, the data
// connector and the Outlook-style calendar view: they keep their settings and view state and draw
// nothing.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Schedules
{
    public abstract class ScheduleDataConnectorBase : Control
    {
    }

    /// <summary>A connector over lists of activities: the appointments are the items of AppointmentItemsSource.</summary>
    public class ListScheduleDataConnector : ScheduleDataConnectorBase
    {
        public static readonly DependencyProperty AppointmentItemsSourceProperty = DependencyProperty.Register(
            nameof(AppointmentItemsSource), typeof(IEnumerable), typeof(ListScheduleDataConnector), new FrameworkPropertyMetadata(null));

        public IEnumerable AppointmentItemsSource
        {
            get { return (IEnumerable)GetValue(AppointmentItemsSourceProperty); }
            set { SetValue(AppointmentItemsSourceProperty, value); }
        }

        public TimeZoneInfoProvider TimeZoneInfoProviderResolved { get; } = new TimeZoneInfoProvider();
    }

    /// <summary>Joins a data connector with the schedule settings the views use.</summary>
    public class XamScheduleDataManager : Control
    {
        public static readonly DependencyProperty DataConnectorProperty = DependencyProperty.Register(
            nameof(DataConnector), typeof(ScheduleDataConnectorBase), typeof(XamScheduleDataManager), new FrameworkPropertyMetadata(null));

        public event EventHandler<ActivityDialogDisplayingEventArgs> ActivityDialogDisplaying;
        public event EventHandler<ActivityChangingEventArgs> ActivityChanging;

        public ScheduleDataConnectorBase DataConnector
        {
            get { return (ScheduleDataConnectorBase)GetValue(DataConnectorProperty); }
            set { SetValue(DataConnectorProperty, value); }
        }

        public ScheduleSettings Settings { get; set; } = new ScheduleSettings();
        public CalendarColorScheme ColorScheme { get; set; }
        public ScheduleDialogFactoryBase DialogFactory { get; set; }
        public PromptForLocalTimeZone PromptForLocalTimeZone { get; set; }
    }

    /// <summary>
    /// The calendar view: its mode (day, week, month), the selected time range and the date range
    /// that the mode shows around it.
    /// </summary>
    public class XamOutlookCalendarView : Control
    {
        public static readonly DependencyProperty DataManagerProperty = DependencyProperty.Register(
            nameof(DataManager), typeof(XamScheduleDataManager), typeof(XamOutlookCalendarView), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CurrentViewModeProperty = DependencyProperty.Register(
            nameof(CurrentViewMode), typeof(OutlookCalendarViewMode), typeof(XamOutlookCalendarView),
            new FrameworkPropertyMetadata(OutlookCalendarViewMode.DayViewDay));

        public event EventHandler<CurrentViewModeChangingEventArgs> CurrentViewModeChanging;

        public XamScheduleDataManager DataManager
        {
            get { return (XamScheduleDataManager)GetValue(DataManagerProperty); }
            set { SetValue(DataManagerProperty, value); }
        }

        public OutlookCalendarViewMode CurrentViewMode
        {
            get { return (OutlookCalendarViewMode)GetValue(CurrentViewModeProperty); }
            set { SetValue(CurrentViewModeProperty, value); }
        }

        public TimeSpan TimeslotInterval { get; set; } = TimeSpan.FromMinutes(30);
        public bool ShowWorkingHoursOnly { get; set; }
        public DateRange? SelectedTimeRange { get; set; }

        /// <summary>The dates the current mode shows: the selected day, its week, or its month.</summary>
        public DateRange CurrentViewDateRange
        {
            get
            {
                var day = (SelectedTimeRange?.Start ?? DateTime.Today).Date;
                switch (CurrentViewMode)
                {
                    case OutlookCalendarViewMode.DayViewWeek:
                        var firstDay = DataManager?.Settings?.FirstDayOfWeek ?? DayOfWeek.Sunday;
                        var weekStart = day.AddDays(-(((int)day.DayOfWeek - (int)firstDay + 7) % 7));
                        return new DateRange(weekStart, weekStart.AddDays(7));
                    case OutlookCalendarViewMode.MonthView:
                        var monthStart = new DateTime(day.Year, day.Month, 1);
                        return new DateRange(monthStart, monthStart.AddMonths(1));
                    default:
                        return new DateRange(day, day.AddDays(1));
                }
            }
        }
    }
}

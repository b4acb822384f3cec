// Stand-in for Infragistics WPF (Controls.Schedules): not the product. Event data of the schedule
// controls.
using System;

namespace Infragistics.Controls.Schedules
{
    public class ActivityChangingEventArgs : EventArgs
    {
        public ActivityChangingEventArgs(ActivityBase activity, ActivityBase originalActivityData)
        {
            Activity = activity;
            OriginalActivityData = originalActivityData;
        }

        public ActivityBase Activity { get; }
        public ActivityBase OriginalActivityData { get; }
        public bool Cancel { get; set; }
    }

    public class ActivityDialogDisplayingEventArgs : EventArgs
    {
        public ActivityDialogDisplayingEventArgs(ActivityBase activity)
        {
            Activity = activity;
        }

        public ActivityBase Activity { get; }
        public bool Cancel { get; set; }
    }

    public class CurrentViewModeChangingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}

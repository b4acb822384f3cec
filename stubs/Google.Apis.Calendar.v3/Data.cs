// Stand-in for the Google Calendar API v3 client (Google.Apis.Calendar.v3.Data). Not the real
// library: plain data objects.
using System.Collections.Generic;

namespace Google.Apis.Calendar.v3.Data
{
    /// <summary>A calendar.</summary>
    public class Calendar
    {
    }

    /// <summary>A calendar event.</summary>
    public class Event
    {
        public virtual string Summary { get; set; }
        public virtual string Description { get; set; }
        public virtual string Location { get; set; }
        public virtual string ColorId { get; set; }
        public virtual EventDateTime Start { get; set; }
        public virtual EventDateTime End { get; set; }
        public virtual IList<EventAttachment> Attachments { get; set; }
    }

    /// <summary>Start or end of an event: Date ("yyyy-MM-dd") for all-day events, else DateTime.</summary>
    public class EventDateTime
    {
        public virtual string Date { get; set; }
        public virtual System.DateTime? DateTime { get; set; }
    }

    /// <summary>A file attached to an event.</summary>
    public class EventAttachment
    {
        public virtual string FileId { get; set; }
        public virtual string FileUrl { get; set; }
        public virtual string Title { get; set; }
    }
}

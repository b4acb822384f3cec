// Stand-in for the Google Calendar API v3 client (Google.Apis.Calendar.v3). Not the real library:
// the service is built on the served Google.Apis BaseClientService, but its requests are never
// sent. Calls to Google cannot be made from this stand-in, so every Execute fails as a request
// without a network connection does, with an HttpRequestException.
using System.Collections.Generic;
using System.Net.Http;
using Google.Apis.Services;

namespace Google.Apis.Calendar.v3
{
    /// <summary>The Calendar service.</summary>
    public class CalendarService : BaseClientService
    {
        public CalendarService(Initializer initializer) : base(initializer)
        {
            Events = new EventsResource(this);
        }

        public override string Name => "calendar";
        public override string BaseUri => string.Empty;
        public override string BasePath => string.Empty;
        public override IList<string> Features => new string[0];

        public virtual EventsResource Events { get; }

        /// <summary>OAuth scopes.</summary>
        public class Scope
        {
            /// <summary>Full access to the user's calendars.</summary>
            public const string Calendar = "https://www.googleapis.com/auth/calendar";
        }

        /// <summary>The failure of a request that could not be sent.</summary>
        internal static HttpRequestException NotSent(string method)
        {
            return new HttpRequestException("calendar." + method + ": no connection to Google (stand-in client, requests are not sent).");
        }
    }

    /// <summary>The events of a calendar.</summary>
    public class EventsResource
    {
        private readonly IClientService _service;

        public EventsResource(IClientService service)
        {
            _service = service;
        }

        public virtual InsertRequest Insert(Data.Event body, string calendarId) => new InsertRequest(_service, body, calendarId);

        public virtual UpdateRequest Update(Data.Event body, string calendarId, string eventId) => new UpdateRequest(_service, body, calendarId, eventId);

        public virtual DeleteRequest Delete(string calendarId, string eventId) => new DeleteRequest(_service, calendarId, eventId);

        /// <summary>Creates an event.</summary>
        public class InsertRequest
        {
            public InsertRequest(IClientService service, Data.Event body, string calendarId)
            {
            }

            public bool? SupportsAttachments { get; set; }

            public Data.Event Execute() => throw CalendarService.NotSent("events.insert");
        }

        /// <summary>Replaces an event.</summary>
        public class UpdateRequest
        {
            public UpdateRequest(IClientService service, Data.Event body, string calendarId, string eventId)
            {
            }

            public bool? SupportsAttachments { get; set; }

            public Data.Event Execute() => throw CalendarService.NotSent("events.update");
        }

        /// <summary>Deletes an event.</summary>
        public class DeleteRequest
        {
            public DeleteRequest(IClientService service, string calendarId, string eventId)
            {
            }

            public string Execute() => throw CalendarService.NotSent("events.delete");
        }
    }

    /// <summary>The calendars.</summary>
    public class CalendarsResource
    {
        /// <summary>Reads a calendar's metadata.</summary>
        public class GetRequest
        {
            public GetRequest(IClientService service, string calendarId)
            {
            }

            public Data.Calendar Execute() => throw CalendarService.NotSent("calendars.get");
        }
    }
}

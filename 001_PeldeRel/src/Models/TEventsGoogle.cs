/*
 * Groups event rows under one updated_at stamp and extends t_events with extra codes and
 * attachments for Google use. TEventsGoogle holds the list of TEventsGoogleDetail rows. Each
 * detail adds project, supplier and property text plus Google Calendar EventAttachment entries to
 * the inherited event fields. Both classes notify through RaisePropertyChanged and skip unchanged
 * values.
 */
using Google.Apis.Calendar.v3.Data;
using Livet;
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    public class TEventsGoogle : NotificationObject
    {
        /// <summary>
        /// Nullable stamp: null stays distinct from any date, and assigning null over null raises
        /// nothing.
        /// </summary>
        private DateTime? _updated_at;
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value)
                    return;

                _updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }

        /// <summary>
        /// Null until assigned. Only the list reference is compared, so changes to its items raise
        /// nothing.
        /// </summary>
        private List<TEventsGoogleDetail> _t_events;
        public List<TEventsGoogleDetail> t_events
        {
            get { return _t_events; }
            set
            {
                if (_t_events == value)
                    return;

                _t_events = value;
                RaisePropertyChanged("t_events");
            }
        }
    }

    /// <summary>
    /// Google用予定表 名称など
    /// </summary>
    public class TEventsGoogleDetail : t_events
    {

        /// <summary>
        /// String values are compared by content; project_manage_code, supplier_name and
        /// property_code behave the same way.
        /// </summary>
        private string _project_code;
        public string project_code
        {
            get { return _project_code; }
            set
            {
                if (_project_code == value)
                    return;

                _project_code = value;
                RaisePropertyChanged("project_code");
            }
        }

        private string _project_manage_code;
        public string project_manage_code
        {
            get { return _project_manage_code; }
            set
            {
                if (_project_manage_code == value)
                    return;

                _project_manage_code = value;
                RaisePropertyChanged("project_manage_code");
            }
        }

        private string _supplier_name;
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value)
                    return;

                _supplier_name = value;
                RaisePropertyChanged("supplier_name");
            }
        }

        private string _property_code;
        public string property_code
        {
            get { return _property_code; }
            set
            {
                if (_property_code == value)
                    return;

                _property_code = value;
                RaisePropertyChanged("property_code");
            }
        }

        /// <summary>
        /// Starts as an empty list, so eventAttachment is non-null unless null is assigned. Its
        /// items are Google.Apis.Calendar.v3.Data.EventAttachment values, and only replacing the
        /// whole list notifies.
        /// </summary>
        private List<EventAttachment> _eventAttachment = new List<EventAttachment>();
        public List<EventAttachment> eventAttachment
        {
            get { return _eventAttachment; }
            set
            {
                if (_eventAttachment == value)
                    return;
                _eventAttachment = value;
                RaisePropertyChanged("eventAttachment");
            }
        }

    }
}

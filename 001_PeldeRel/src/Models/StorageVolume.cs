/*
 * Holds storage and download quota figures as nullable integers, each raising a change
 * notification only when its value changes. It also exposes read-only text properties that format
 * some of these figures with an MB suffix for display. The text properties raise no notification
 * of their own, so a bound view shows new text only if it reads them again after the source
 * figures change. Each text getter reads its source with .Value, so that figure must be non-null
 * first.
 */
using Livet;
using System.Windows;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;

namespace PeldeRel.Models
{
    public class StorageVolume : NotificationObject
    {
        /// <summary>
        /// Backing fields start as null, meaning no figure has been assigned yet.
        /// </summary>
        private int? _capacity_limit;
        private int? _used_capacity;
        private int? _total_capacity;
        private int? _available_capacity;
        private int? _download_limit;
        private int? _used_download;
        private int? _total_download;
        private int? _available_download;

        /// <summary>
        /// Every setter here compares with the lifted == of int?, so null to null counts as
        /// unchanged while null to 0 notifies.
        /// </summary>
        public int? capacity_limit
        {
            get { return _capacity_limit; }
            set
            {
                if (_capacity_limit == value)
                    return;
                _capacity_limit = value;
                this.RaisePropertyChanged("capacity_limit");
            }
        }
        public int? used_capacity
        {
            get { return _used_capacity; }
            set
            {
                if (_used_capacity == value)
                    return;
                _used_capacity = value;
                this.RaisePropertyChanged("used_capacity");
            }
        }
        public int? total_capacity
        {
            get { return _total_capacity; }
            set
            {
                if (_total_capacity == value)
                    return;
                _total_capacity = value;
                this.RaisePropertyChanged("total_capacity");
            }
        }
        public int? available_capacity
        {
            get { return _available_capacity; }
            set
            {
                if (_available_capacity == value)
                    return;
                _available_capacity = value;
                this.RaisePropertyChanged("available_capacity");
            }
        }
        public int? download_limit
        {
            get { return _download_limit; }
            set
            {
                if (_download_limit == value)
                    return;
                _download_limit = value;
                this.RaisePropertyChanged("download_limit");
            }
        }
        public int? used_download
        {
            get { return _used_download; }
            set
            {
                if (_used_download == value)
                    return;
                _used_download = value;
                this.RaisePropertyChanged("used_download");
            }
        }
        public int? total_download
        {
            get { return _total_download; }
            set
            {
                if (_total_download == value)
                    return;
                _total_download = value;
                this.RaisePropertyChanged("total_download");
            }
        }
        public int? available_download
        {
            get { return _available_download; }
            set
            {
                if (_available_download == value)
                    return;
                _available_download = value;
                this.RaisePropertyChanged("available_download");
            }

        }

        /// <summary>
        /// Formats with N0, which gives thousands separators and no decimals in the current
        /// culture; for example, 12345 becomes "12,345MB" under en-US. A null used_capacity throws
        /// InvalidOperationException.
        /// </summary>
        public string UsedCapacity
        {
            get { return used_capacity.Value.ToString("N0") + "MB"; }
        }

        public string MaxCapacity
        {
            get { return total_capacity.Value.ToString("N0") + "MB"; }
        }
        /// <summary>
        /// Subtracts 5000 from total_capacity: 8000 gives "3,000MB" under en-US, while 5000,
        /// anything smaller, or null gives "0MB", because a lifted comparison involving null is
        /// false and the .Value branch is skipped.
        /// </summary>
        public string OptionCapacity
        {
            get { return ((total_capacity - 5000) > 0 ? (total_capacity - 5000).Value.ToString("N0") + "MB" : "0MB"); }
        }

        public string UsedDownload
        {
            get { return used_download.Value.ToString("N0") + "MB"; }
        }

        /// <summary>
        /// Like the other text getters, this throws InvalidOperationException when total_download
        /// is null.
        /// </summary>
        public string MaxDownloadCapacity
        {
            get { return total_download.Value.ToString("N0") + "MB"; }
        }
    }
}

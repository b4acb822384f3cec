using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// Setters in this class raise PropertyChanged on every assignment, with no check for an equal
    /// value.
    /// </summary>
    public class ResourceInfo : NotificationObject
    {
        private string _Id;
        /// <summary>
        /// 表示するリソースID。スケジュール ウィンドウは、このプロパティの値を XamSchedule DataProvider の Resource アイテムの ID プロパティにバインドします。
        /// </summary>
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                RaisePropertyChanged("Id");
            }
        }

        private string _PrimaryResourceCalendarId;
        /// <summary>
        /// 表示したいカレンダーを所有する リソース ID。スケジュール ウィンドウは、このプロパティの値を XamSchedule DataProvider の Resource アイテムの PrimaryResourceCalendarId プロパティにバインドします。
        /// </summary>
        public string PrimaryResourceCalendarId
        {
            get
            {
                return _PrimaryResourceCalendarId;
            }
            set
            {
                // This is stored as given. Nothing here ties it to a ResourceCalendarInfo.Id or
                // checks that the two match.
                _PrimaryResourceCalendarId = value;
                RaisePropertyChanged("PrimaryResourceCalendarId");
            }
        }

        private string _Name;
        /// <summary>
        /// リソースの表示名
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            // This is display text only, and null is stored as is.
            set
            {
                _Name = value;
                RaisePropertyChanged("Name");
            }
        }
    }
}

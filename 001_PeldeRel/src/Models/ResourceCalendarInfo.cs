using Livet;

namespace PeldeRel.Models
{
    public class ResourceCalendarInfo : NotificationObject
    {
        private string _Id;
        /// <summary>
        /// 表示するカレンダーID。スケジュール ウィンドウは、このプロパティの値を XamSchedule DataProvider のカレンダー アイテムの ID プロパティにバインドします。
        /// </summary>
        public string Id
        {
            get
            {
                return _Id;
            }
            // Unlike most models here, this setter has no equality check, so every assignment
            // raises PropertyChanged, even with the same value.
            set
            {
                _Id = value;
                RaisePropertyChanged("Id");
            }
        }

        private string _OwningResourceId;
        /// <summary>
        /// 表示したいカレンダーを所有するリソースの ID。スケジュール ウィンドウは、このプロパティの値を XamSchedule DataProvider のカレンダー アイテムの OwningResourceId プロパティにバインドします。
        /// </summary>
        public string OwningResourceId
        {
            get
            {
                return _OwningResourceId;
            }
            // As with Id, every assignment raises PropertyChanged, including null.
            set
            {
                _OwningResourceId = value;
                RaisePropertyChanged("OwningResourceId");
            }
        }
    }
}

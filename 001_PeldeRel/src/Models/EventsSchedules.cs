/*
 * Wraps a t_events record as a bindable schedule item with IDataErrorInfo validation for an event
 * edit form. Display properties such as Subject, Description, Location, StartTime and EventType
 * read the inherited event fields. The editable properties EventDateStart, EventDateEnd,
 * EventIsDaylong, SelectedTimeStart and SelectedTimeEnd keep their own backing values and copy
 * them into those inherited fields. The indexer validates one field per call, then raises change
 * notifications for the save and complete buttons; reading either button's state reruns the
 * whole-record Validation list. HasWritePermission gates both buttons and the background-colour
 * flag, but its setter does not re-raise those dependents.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace PeldeRel.Models
{
    public class EventsSchedules : t_events, IDataErrorInfo
    {
        #region フィールド

        /// <summary>
        /// Backing store for Error. It starts empty and changes only through the Error setter; the
        /// per-field checks below return their messages instead of writing here.
        /// </summary>
        private string _errors = string.Empty; // エラーメッセージ

        /// <summary>
        /// Per-instance helper. GetTime turns a time key into display text, and EditDateTime
        /// combines a date with a time key so Validation can order start and end.
        /// </summary>
        private ScheduleDictionaly ScheduleDictionaly = new ScheduleDictionaly();

        /// <summary>
        /// Plain notifying integer; Categories also exposes it, as a string.
        /// </summary>
        private int _Id;
        /// <summary>
        /// スケジュール アイテムの ID を表す整数 ID。スケジュール ウィンドウは、このデータを Windows コントロール チーム Schedules スケジュール管理に使用できるように変換します。
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id == value)
                    return;
                _Id = value;
                RaisePropertyChanged("Id");
            }
        }

        private DateTime _Start;
        /// <summary>
        /// スケジュール アイテムの開始日時
        /// </summary>
        public DateTime Start
        {
            get
            {
                return _Start;
            }
            set
            {
                if (_Start == value)
                    return;
                _Start = value;
                RaisePropertyChanged("Start");
            }
        }

        private DateTime _End;
        /// <summary>
        /// スケジュール アイテムの終了日時
        /// </summary>
        public DateTime End
        {
            get
            {
                return _End;
            }
            set
            {
                if (_End == value)
                    return;
                _End = value;
                RaisePropertyChanged("End");
            }
        }

        private string _OwningResourceId;
        /// <summary>
        /// スケジュール アイテムを所有するリソースの ID
        /// </summary>
        public string OwningResourceId
        {
            get
            {
                return _OwningResourceId;
            }
            set
            {
                // There is no equality check here, so every assignment raises OwningResourceId,
                // even with the same value; OwningCalendarId below behaves the same way.
                _OwningResourceId = value;
                RaisePropertyChanged("OwningResourceId");
            }
        }

        private string _OwningCalendarId;
        /// <summary>
        /// スケジュール アイテムが表示されているカレンダーの ID
        /// </summary>
        public string OwningCalendarId
        {
            get
            {
                return _OwningCalendarId;
            }
            set
            {
                _OwningCalendarId = value;
                RaisePropertyChanged("OwningCalendarId");
            }
        }

        private string _Subject;
        /// <summary>
        /// スケジュール アイテムの件名
        /// </summary>
        public string Subject
        {
            get
            {
                // A status of 9 prefixes the title with （終了）; any other status returns event_title
                // unchanged. Reads always come from event_title, while the setter stores _Subject,
                // sets IsChanged and notifies.
                if (this.status == 9)
                {
                    return "（終了）" + event_title;
                }
                else
                {
                    return event_title;
                }
            }
            set
            {
                _Subject = value;
                IsChanged = true;
                RaisePropertyChanged("Subject");
            }
        }

        private string _Description;
        /// <summary>
        /// スケジュール アイテムの説明
        /// </summary>
        public string Description
        {
            get
            {
                // Returns the inherited memo field; assigning sets IsChanged and raises
                // Description.
                return memo;
            }
            set
            {
                _Description = value;
                IsChanged = true;
                RaisePropertyChanged("Description");
            }
        }

        private string _Location;
        /// <summary>
        /// スケジュール アイテムの場所
        /// </summary>
        public string Location
        {
            get
            {
                // Returns the inherited event_place field; assigning sets IsChanged and raises
                // Location.
                return event_place;
            }
            set
            {
                _Location = value;
                IsChanged = true;
                RaisePropertyChanged("Location");
            }
        }

        private string _Categories;
        /// <summary>
        /// スケジュール アイテムのカテゴリ
        /// </summary>
        public string Categories
        {
            get
            {
                // The category text is the Id as a string, so Id 42 gives "42".
                return Id.ToString();
            }
            set
            {
                _Categories = value;
                IsChanged = true;
                RaisePropertyChanged("Categories");
            }
        }

        public bool IsEnableTime
        {
            get
            {
                // Convert.ToBoolean treats any nonzero event_is_daylong as all-day. Reading this
                // property while the event is all-day clears both time selections, and their
                // setters then set event_time_start and event_time_end to null.
                if (Convert.ToBoolean(event_is_daylong))
                {
                    // 終日の場合、開始・終了時刻をクリア
                    this.SelectedTimeStart = null;
                    this.SelectedTimeEnd = null;
                }

                return !Convert.ToBoolean(event_is_daylong);
            }
        }

        private object _timeStart { get; set; }

        public object TimeStart
        {
            get 
            {
                return this._timeStart; 
            }
            set
            {
                // object == compares references, so this returns early only for the same instance
                // or for null twice. A new boxed pair with equal contents still notifies.
                if (this._timeStart == value)
                    return;

                this._timeStart = value;
                RaisePropertyChanged("TimeStart");
            }
        }

        private object _selectedTimeStart { get; set; }

        public object SelectedTimeStart
        {
            get
            {
                return this._selectedTimeStart;
            }
            set
            {
                if (this._selectedTimeStart == value)
                    return;

                this._selectedTimeStart = value;

                if(value != null)
                {
                    Type type = value.GetType();

                    // Only a KeyValuePair<int, string> updates event_time_start, taking its Key.
                    // Any other non-null type is kept as the selection but leaves the inherited
                    // time unchanged.
                    if (type == typeof(KeyValuePair<int, string>))
                    {
                        //選択肢変更時にイベントを取得する
                        KeyValuePair<int, string> Item = (KeyValuePair<int, string>)value;
                        this.event_time_start = Item.Key;
                    }
                }
                else
                {
                    // Clearing the selection also clears the inherited start time, so Validation
                    // then reports 開始時刻 when the event is not all-day.
                    this.event_time_start = default(int?);

                }

                RaisePropertyChanged("SelectedTimeStart");
            }
        }

        private object _timeEnd { get; set; }

        public object TimeEnd
        {
            get
            {
                return this._timeEnd;
            }
            set
            {
                if (this._timeEnd == value)
                    return;

                this._timeEnd = value;
                RaisePropertyChanged("TimeEnd");
            }
        }

        private object _selectedTimeEnd { get; set; }

        public object SelectedTimeEnd
        {
            get
            {
                return this._selectedTimeEnd;
            }
            set
            {
                if (this._selectedTimeEnd == value)
                    return;

                this._selectedTimeEnd = value;

                if (value != null)
                {
                    Type type = value.GetType();

                    if (type == typeof(KeyValuePair<int, string>))
                    {
                        //選択肢変更時にイベントを取得する
                        KeyValuePair<int, string> Item = (KeyValuePair<int, string>)value;
                        // Mirrors SelectedTimeStart for the end time: a pair's Key goes to
                        // event_time_end.
                        this.event_time_end = Item.Key;
                    }
                }
                else
                {
                    // A null selection clears event_time_end as well.
                    this.event_time_end = default(int?);
                }

                RaisePropertyChanged("SelectedTimeEnd");
            }
        }

        public string StartDate
        {
            get
            {
                // The format follows the current culture, so (ddd) is that culture's abbreviated
                // day name.
                return event_date_start.ToString("yyyy年MM月dd日 (ddd)");
            }
        }

        public string StartTime
        {
            get
            {
                if (Convert.ToBoolean(event_is_daylong))
                {
                    return "終日";
                }

                // For events that are not all-day, event_time_start must hold a value, because
                // Nullable.Value throws InvalidOperationException on null; GetTime converts the
                // key to text.
                return ScheduleDictionaly.GetTime(event_time_start.Value);
            }
        }

        public string EndDate
        {
            get
            {
                return event_date_end.ToString("yyyy年MM月dd日 (ddd)");
            }
        }

        public string EndTime
        {
            get
            {
                if (Convert.ToBoolean(event_is_daylong))
                {
                    // All-day events show an empty end time, since the start already reads 終日.
                    return "";
                }

                return ScheduleDictionaly.GetTime(event_time_end.Value);
            }
        }


        public string EventType
        {
            get
            {
                // Matches event_type's string form against the keys of the enum collection. With
                // no match, FirstOrDefault yields a default pair, so the result is null.
                return ((Dictionary<string, string>)EnumHelper.ToCollection<ScheduleEnum.EventType>(true)).Where(x => x.Key == event_type.ToString()).FirstOrDefault().Value;
            }
        }


        private DateTime? _EventDateStart;
        /// <summary>
        /// 開始日(予定表の開始日)
        /// </summary>
        public DateTime? EventDateStart
        {
            get
            {
                return _EventDateStart;
            }
            set
            {
                if (_EventDateStart == value)
                    return;
                // IsChanged is set only on a real change, because equal values return early above.
                this.IsChanged = true;
                _EventDateStart = value;
                RaisePropertyChanged("EventDateStart");
                if (value != null)
                {
                    // A null date leaves the inherited event_date_start as it was. Validation's
                    // required check looks at _EventDateStart, not at that field.
                    event_date_start = (DateTime)value;
                }
                // The background flag depends on the dates, so it is re-raised after every change.
                RaisePropertyChanged("IsVisibilityBackgroundColor");

            }
        }

        public bool IsVisibilityBackgroundColor
        {
            get
            {
                // Without write permission the background is hidden, whatever the dates or the
                // all-day flag.
                if(this.HasWritePermission == false)
                {
                    return false;
                }
                //終日表示する場合、無条件背景色を表示
                if (event_is_daylong > 0)
                {
                    return true;
                }

                //開始日と終了が同じ年月日の場合、背景色を非表示、異なる場合、背景色を表示
                if (event_date_start.Year == event_date_end.Year
                    && event_date_start.Month == event_date_end.Month
                    && event_date_start.Day == event_date_end.Day)
                {
                    return false;
                }

                return true;

            }
        }

        private DateTime? _EventDateEnd;
        /// <summary>
        /// 終了日(予定表の終了日)
        /// </summary>
        public DateTime? EventDateEnd
        {
            get
            {
                return _EventDateEnd;
            }
            set
            {
                if (_EventDateEnd == value)
                    return;
                this.IsChanged = true;
                _EventDateEnd = value;
                RaisePropertyChanged("EventDateEnd");

                if (value != null)
                {
                    // As with the start date, null keeps the previous event_date_end.
                    event_date_end = (DateTime)value;
                }

                RaisePropertyChanged("IsVisibilityBackgroundColor");

            }
        }

        private int _EventIsDaylong;
        /// <summary>
        /// 終日予定
        /// </summary>
        public int EventIsDaylong
        {
            get
            {
                return _EventIsDaylong;
            }
            set
            {
                if (_EventIsDaylong == value)
                    return;
                _EventIsDaylong = value;
                // Convert.ToByte throws OverflowException outside 0–255. The value is mirrored
                // into the inherited event_is_daylong, which IsEnableTime, StartTime, EndTime and
                // Validation read.
                event_is_daylong = Convert.ToByte(value);
                IsChanged = true;
                RaisePropertyChanged("EventIsDaylong");
                // All-day events always show the background, so the flag is re-raised here.
                RaisePropertyChanged("IsVisibilityBackgroundColor");

            }
        }




        //-----------------check button------------
        /// <summary>
        /// foreach文を使用してValidationをチェックしようとするとエラーが表示されてしまう。
        /// 必要最低限のValidationｗだすように修正
        /// </summary>


        public string Error
        {
            get
            {
                return _errors;
            }

            set
            {
                // Assigns only; no change notification is raised.
                if (_errors != value)
                    _errors = value;
            }
        }

        public string this[string columnName]
        {
            get
            {
                // Column names not handled below return null, which IDataErrorInfo treats as no
                // error.
                string message = null;
                switch (columnName)
                {
                    case (nameof(EventDateStart)):
                        {
                            message = EventDateStartValidation();
                            break;
                        }
                    case (nameof(EventDateEnd)):
                        {
                            message = EventDateEndValidation();
                            break;
                        }
                    case (nameof(SelectedTimeStart)):
                        {
                            message = EventStartValidation();
                            break;
                        }
                    case (nameof(SelectedTimeEnd)):
                        {

                            message = EventEndValidation();
                            break;
                        }
                    case (nameof(EventIsDaylong)):
                        {

                            // Turning all-day on or off re-raises both time selections, so
                            // bindings on them re-read their checks, whose required rule depends
                            // on EventIsDaylong.
                            message = EventDaylongValidation();
                            break;
                        }
                    // Keyed on the inherited field name event_title, so only a binding on that
                    // name reaches the title check.
                    case (nameof(event_title)):
                        {

                            message = EventTitleValidation();
                            break;
                        }
                }

                // Runs on every lookup, including unhandled names, so the save and complete
                // buttons are re-evaluated whenever any field is validated.
                BottonValidation();

                return message;

            }


        }

        public string EventDateStartValidation()
        {

            string errMessageText = "開始日";

            if (EventDateStart == null)
            {
               // E0001 with a field label is the required-field message; an empty string means
               // valid.
               return ShowMessage.GetErrorMessage(MessageError.E0001, errMessageText);

            }

            return string.Empty;
        }

        public string EventDateEndValidation()
        {
            string errMessageText = "終了日";

            if (EventDateEnd == null)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, errMessageText);
            }

            return string.Empty;

        }

        public string EventStartValidation()
        {
            string errMessageText = "開始時刻";
            object m_timeStart = SelectedTimeStart;

            // Times are required only when EventIsDaylong is 0. The cast expects SelectedTimeStart
            // to hold a KeyValuePair<int, string>; any other type throws InvalidCastException. A
            // pair with Key 0 counts as not chosen.
            if (EventIsDaylong == 0)
            {

                if (m_timeStart == null || ((KeyValuePair<int, string>)m_timeStart).Key == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, errMessageText);
                }

            }

            return string.Empty;


        }

        public string EventEndValidation()
        {
            string errMessageText = "終了時刻";
            // Applies the same rule as EventStartValidation to SelectedTimeEnd.
            object m_timeStart = SelectedTimeEnd;

            if (EventIsDaylong == 0)
            {
                if (m_timeStart == null || ((KeyValuePair<int, string>)m_timeStart).Key == 0)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, errMessageText);
                }
            }

            return string.Empty;

        }


        public string EventDaylongValidation()
        {
            // Never reports an error itself; it only makes the two time fields validate again.
            RaisePropertyChanged(nameof(SelectedTimeStart));
            RaisePropertyChanged(nameof(SelectedTimeEnd));

            return string.Empty;
        }

        /// <summary>
        /// 保存ボタンと完了ボタンの制御
        /// </summary>
        /// <returns></returns>
        public string BottonValidation()
        {
            // Both button properties call IsRegistValid, so each raise here reruns the full
            // Validation.
            RaisePropertyChanged(nameof(IsEnabledSaveButton));
            RaisePropertyChanged(nameof(IsEnabledCompleteButton));
            return string.Empty;
        }

        public string EventTitleValidation()
        {
            // 「タイトル」
            string errMessageText = "タイトル";
            // A title of only whitespace fails like an empty one.
            if (string.IsNullOrWhiteSpace(event_title))
            {
               return ShowMessage.GetErrorMessage(MessageError.E0001, errMessageText);
            }

            return string.Empty;
        }


        /// <summary>
        /// (予定表の画面)権限あり|1 権限なし0 
        /// </summary>
        private bool _HasWritePermission;
        /// <summary>
        /// Setting this raises only HasWritePermission. The button states and
        /// IsVisibilityBackgroundColor refresh when they are next raised elsewhere.
        /// </summary>
        public bool HasWritePermission
        {
            get
            {
                return _HasWritePermission;
            }
            set
            {
                if (_HasWritePermission == value)
                    return;
                _HasWritePermission = value;
                RaisePropertyChanged("HasWritePermission");
            }
        }
        /// <summary>
        /// Enabled only when the user has write permission and Validation returns no messages.
        /// </summary>
        public bool IsEnabledSaveButton
        {
            get
            {
                //見れないボタン（保存ボタンを非活性）
                if (HasWritePermission == false || (IsRegistValid() == false))
                {
                    return false;
                }
                //見れるボタン(保存ボタンを活性)
                return true;
            }
        }

        public bool IsEnabledCompleteButton
        {
            get
            {
                // Same rule as IsEnabledSaveButton, read through the field instead of the
                // property.
                if (_HasWritePermission == false || (IsRegistValid() == false))
                {
                    return false;
                }
                return true;
            }
        }
        ////-----登録----
        public bool IsRegistValid()
        {
            // Builds the complete error list just to test whether it is empty.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// Returns every message from Validation, in the order the checks run.
        /// </summary>
        public List<string> RegistValid()
        {
            return Validation();
        }


        /// <summary>
        /// 登録・更新時のValidation
        /// </summary>
        /// <returns></returns>
        private List<string> Validation()
        {
            // エラーメッセージのリスト
            List<string> errors = new List<string>();

            //必須チェック
            if (_EventDateStart == null)
            {
                //「開始日」
                errors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "開始日"));
            }

            // The required checks read the nullable wrappers. A date counts as missing until it is
            // set through EventDateStart or EventDateEnd, whatever the inherited date fields hold.
            if (_EventDateEnd == null)
            {
                //「終了日」
                errors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "終了日"));
            }


            // When the event is not all-day, both times must be non-null and nonzero. The order
            // check runs only when both dates and both times are present, so a missing value gives
            // its required message without an order message.
            if (this.event_is_daylong == 0)
            {
                //終日項目がオフの場合
                if (this.event_time_start == null || this.event_time_start == 0)
                {
                    //「開始時刻」
                    errors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "開始時刻"));
                }

                if (this.event_time_end == null || this.event_time_end == 0)
                {
                    //「終了時刻」
                    errors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "終了時刻"));
                }

                //日付入力されている場合
                if (this._EventDateStart != null
                    && this._EventDateEnd != null)
                {
                    //開始日付時刻と終了日付時刻が両方入力されている場合
                    if (this.event_time_start != null
                        && this.event_time_start != 0
                        && this.event_time_end != null
                        && this.event_time_end != 0)
                    {
                        //開始日付時刻と終了日付時刻が同じ時
                        if (ScheduleDictionaly.EditDateTime(this.event_date_start, this.event_time_start).CompareTo(ScheduleDictionaly.EditDateTime(this.event_date_end, this.event_time_end)) == 0)
                        {
                            // Equal start and end moments give E0124, and this is tested before
                            // the start-after-end case, which gives E0031. Each pair of values
                            // yields at most one of the two.
                            errors.Add(ShowMessage.GetErrorMessage(MessageError.E0124));
                        }
                        else if (ScheduleDictionaly.EditDateTime(this.event_date_start, this.event_time_start).CompareTo(ScheduleDictionaly.EditDateTime(this.event_date_end, this.event_time_end)) > 0)
                        {
                            //開始日付時刻が終了日付時刻より大きい時
                            errors.Add(ShowMessage.GetErrorMessage(MessageError.E0031));
                        }
                    }
                }
            }
            else
            {
                // For all-day events, only a start after the end is an error, so equal moments are
                // allowed. The inherited times are passed as they stand, including null.
                if (this._EventDateStart != null
                    && this._EventDateEnd != null)
                {
                    if (ScheduleDictionaly.EditDateTime(this.event_date_start, this.event_time_start).CompareTo(ScheduleDictionaly.EditDateTime(this.event_date_end, this.event_time_end)) > 0)
                    {
                        //開始日付時刻が終了日付時刻より大きい時
                        errors.Add(ShowMessage.GetErrorMessage(MessageError.E0031));
                    }
                }
            }

            //「タイトル」
            if (string.IsNullOrWhiteSpace(this.event_title))
            {
                // The title check runs last in every case, so its message, when present, ends the
                // list.
                errors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "タイトル"));
            }

            // An empty list means the record passes; IsRegistValid depends on that.
            return errors;
        }

        #endregion
    }
}

/*
 * Schedule screen view model: it holds the search period for each view mode, fetches the events in
 * that period, filters them by event type and publishes them to the calendar and the list.
 * InitializeSetting sets the type choices and the current month's range, which SearchData sends to
 * EventServices; SearchData runs synchronously and keeps the unfiltered events in
 * _allEventRecords, from which ApplyFilter builds EventRecords and EventRecordsForList on the
 * dispatcher and then calls back into the view through InitCalendar and RedrawList. Dragging,
 * resizing and the edit dialog reach a stored record through FindRecord, which matches the
 * appointment ID, and each of them ends with a new SearchData. When the list is showing, clearing
 * IsBusy after a search is left to RedrawList.
 */
using Infragistics;
using Infragistics.Controls.Schedules;
using Livet.Messaging;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// スケジュール管理画面の制御
    /// </summary>
    public class X_1ViewModel : ViewModelBase
    {
        #region メンバ定義

        /// <summary>
        /// メニュー画面名
        /// </summary>
        private const string myWindowName = "X_1";

        /// <summary>
        /// 発注伝票画面名
        /// </summary>
        private const string purchaseWindowName = "F_1";

        /// <summary>
        /// 検索したイベント（絞り込み前）
        /// </summary>
        private List<EventsSchedules> _allEventRecords = new List<EventsSchedules>();

        /// <summary>
        /// カレンダー初期化（画面側の処理）
        /// </summary>
        public delegate void InitCalendarDelegate();

        /// <summary>
        /// リスト再描画（画面側の処理）
        /// </summary>
        public delegate void RedrawListDelegate();

        #endregion

        #region プロパティ

        /// <summary>
        /// 検索後に呼ぶカレンダー初期化
        /// </summary>
        public InitCalendarDelegate InitCalendar { get; set; }

        /// <summary>
        /// 検索後に呼ぶリスト再描画
        /// </summary>
        public RedrawListDelegate RedrawList { get; set; }

        /// <summary>
        /// Set false before each search and true once ApplyFilter has published the results.
        /// </summary>
        private bool _IsCompletedGetData;
        /// <summary>
        /// データ取得完了
        /// </summary>
        public bool IsCompletedGetData
        {
            get { return _IsCompletedGetData; }
            set
            {
                // Equal values return early so bindings are not notified for no change; the same
                // pattern is used for the other flags, CurrentDate and SelectedEventType.
                if (_IsCompletedGetData == value) return;
                _IsCompletedGetData = value;
                RaisePropertyChanged("IsCompletedGetData");
            }
        }

        /// <summary>
        /// When true, ApplyFilter hands the end of the search over to RedrawList.
        /// </summary>
        private bool _IsList;
        /// <summary>
        /// リスト表示中
        /// </summary>
        public bool IsList
        {
            get { return _IsList; }
            set
            {
                if (_IsList == value) return;
                _IsList = value;
                RaisePropertyChanged("IsList");
            }
        }

        private bool _IsInitialized;
        /// <summary>
        /// カレンダー初期化済み
        /// </summary>
        public bool IsInitialized
        {
            get { return _IsInitialized; }
            set
            {
                if (_IsInitialized == value) return;
                _IsInitialized = value;
                RaisePropertyChanged("IsInitialized");
            }
        }

        /// <summary>
        /// SetRangeDate stores it without the time part; the range arithmetic and SetRange's
        /// stepping start from it.
        /// </summary>
        private DateTime _CurrentDate;
        /// <summary>
        /// 表示の基準日
        /// </summary>
        public DateTime CurrentDate
        {
            get { return _CurrentDate; }
            set
            {
                if (_CurrentDate == value) return;
                _CurrentDate = value;
                RaisePropertyChanged("CurrentDate");
            }
        }

        /// <summary>
        /// Read by SearchData as the period sent to EventServices.GetEvents; not equality-checked,
        /// so every assignment notifies.
        /// </summary>
        private DateRange _CurrentDateRange;
        /// <summary>
        /// 検索する期間（開始日・終了日とも含む）
        /// </summary>
        public DateRange CurrentDateRange
        {
            get { return _CurrentDateRange; }
            set
            {
                _CurrentDateRange = value;
                RaisePropertyChanged("CurrentDateRange");
            }
        }

        /// <summary>
        /// ApplyFilter replaces this with a new collection each time rather than editing it in
        /// place.
        /// </summary>
        private ObservableCollection<EventsSchedules> _EventRecords = new ObservableCollection<EventsSchedules>();
        /// <summary>
        /// カレンダーに表示するイベント
        /// </summary>
        public ObservableCollection<EventsSchedules> EventRecords
        {
            get { return _EventRecords; }
            set
            {
                _EventRecords = value;
                RaisePropertyChanged("EventRecords");
            }
        }

        private List<EventsSchedules> _EventRecordsForList = new List<EventsSchedules>();
        /// <summary>
        /// リストに表示するイベント（開始日時順）
        /// </summary>
        public List<EventsSchedules> EventRecordsForList
        {
            get { return _EventRecordsForList; }
            set
            {
                _EventRecordsForList = value;
                RaisePropertyChanged("EventRecordsForList");
            }
        }

        /// <summary>
        /// Key 0 is the 'all' entry; the other keys are the int values of ScheduleEnum.EventType.
        /// </summary>
        private List<KeyValuePair<int, string>> _EventTypeList;
        /// <summary>
        /// イベント区分の選択肢（0：すべて）
        /// </summary>
        public List<KeyValuePair<int, string>> EventTypeList
        {
            get { return _EventTypeList; }
            set
            {
                _EventTypeList = value;
                RaisePropertyChanged("EventTypeList");
            }
        }

        /// <summary>
        /// ApplyFilter treats null and 0 alike, as no filter.
        /// </summary>
        private int? _SelectedEventType;
        /// <summary>
        /// 選択中のイベント区分
        /// </summary>
        public int? SelectedEventType
        {
            get { return _SelectedEventType; }
            set
            {
                if (_SelectedEventType == value) return;
                _SelectedEventType = value;
                RaisePropertyChanged("SelectedEventType");
            }
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public X_1ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// 初期設定（区分の選択肢と、今日を含む月の期間）
        /// </summary>
        public void InitializeSetting()
        {
            // The 'all' entry is added first so it heads the choices.
            var list = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(0, "すべて") };
            var converter = new EnumDisplayNameConverter(typeof(ScheduleEnum.EventType));
            // One entry per enum member, in Enum.GetValues order, labelled through
            // EnumDisplayNameConverter.
            foreach (ScheduleEnum.EventType eventType in Enum.GetValues(typeof(ScheduleEnum.EventType)))
            {
                list.Add(new KeyValuePair<int, string>((int)eventType, converter.ConvertToString(eventType)));
            }
            EventTypeList = list;

            CurrentDate = GetDateTimeToday();
            // Starts in month view, so the range covers the whole month that contains today.
            SetRangeDate("MonthView", CurrentDate);
        }

        /// <summary>
        /// 今日の日付
        /// </summary>
        public DateTime GetDateTimeToday()
        {
            return DateTime.Today;
        }

        /// <summary>
        /// 指定日を選択範囲（1日）にする
        /// </summary>
        public DateRange GetDateRange(DateTime date)
        {
            // Runs from midnight of the day to the next midnight, unlike CurrentDateRange, whose
            // end day is itself included.
            return new DateRange(date.Date, date.Date.AddDays(1));
        }

        /// <summary>
        /// 表示モードと基準日から検索期間を設定する
        /// </summary>
        /// <param name="mode">DayViewDay / DayViewWeek / MonthView / ListView</param>
        /// <param name="date">基準日</param>
        public void SetRangeDate(string mode, DateTime date)
        {
            // The time part is dropped so each range starts at midnight.
            CurrentDate = date.Date;
            DateTime start;
            DateTime end;
            switch (mode)
            {
                case "DayViewDay":
                    start = CurrentDate;
                    end = CurrentDate;
                    break;
                case "DayViewWeek":
                    // 週の始まりは日曜日
                    start = CurrentDate.AddDays(-(int)CurrentDate.DayOfWeek);
                    // Example: a Wednesday base day (DayOfWeek 3) goes back 3 days to Sunday, and
                    // the end is the Saturday 6 days later.
                    end = start.AddDays(6);
                    break;
                case "ListView":
                    // リストは基準日から1か月
                    start = CurrentDate;
                    // The end is the day before the same day next month, e.g. a base day of the
                    // 15th runs to the 14th of the following month.
                    end = start.AddMonths(1).AddDays(-1);
                    break;
                default:
                    // MonthView and any unknown mode give the first to the last day of the base
                    // day's month, e.g. day 1 to day 30 in a 30-day month.
                    start = new DateTime(CurrentDate.Year, CurrentDate.Month, 1);
                    end = start.AddMonths(1).AddDays(-1);
                    break;
            }
            // Both ends are dates at midnight, and the end day is included in the search.
            CurrentDateRange = new DateRange(start, end);
        }

        /// <summary>
        /// 今日を基準に検索期間を設定する
        /// </summary>
        public void SetRangeNow(string mode)
        {
            SetRangeDate(mode, GetDateTimeToday());
        }

        /// <summary>
        /// 前へ・次へ（表示モードの単位で移動）
        /// </summary>
        /// <param name="mode">表示モード</param>
        /// <param name="step">-1：前　1：次</param>
        public void SetRange(string mode, int step)
        {
            // Moves the base day by one unit of the mode and rebuilds the range through
            // SetRangeDate.
            switch (mode)
            {
                case "DayViewDay":
                    SetRangeDate(mode, CurrentDate.AddDays(step));
                    break;
                case "DayViewWeek":
                    SetRangeDate(mode, CurrentDate.AddDays(7 * step));
                    break;
                default:
                    // MonthView and ListView step by months; AddMonths clamps to the month's last
                    // day, e.g. day 31 stepped into a 30-day month becomes day 30.
                    SetRangeDate(mode, CurrentDate.AddMonths(step));
                    break;
            }
        }

        /// <summary>
        /// イベントを検索する（画面からTask.Runで呼ばれる）
        /// </summary>
        public void SearchData()
        {
            Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} START イベント検索");
            try
            {
                // .Result blocks until the call finishes, so this must run off the UI thread; a
                // faulted call throws here and is handled by the catch below.
                ApiResultModel result = EventServices.GetEvents(CurrentDateRange).Result;
                // On an error status the message is shown through the dispatcher and IsBusy is
                // cleared here, because ApplyFilter is not reached.
                if (result.StatusCode >= 400)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "イベント取得" }));
                    errMsgList.Add(!string.IsNullOrEmpty(result.ErrorMessage) ? result.ErrorMessage : ShowMessage.GetErrorMessage(MessageError.E0070, null));
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    });
                    IsBusy = false;
                    return;
                }

                // Records with delete_flg 1 are dropped before anything is stored.
                List<EventsSchedules> tEvents = EventServices.EventsToSchedules(JsonConvert.DeserializeObject<List<t_events>>(result.ResponseBody)).Where(w => w.delete_flg != 1).ToList();
                // Colours are converted in place on the list before it is kept.
                ScheduleHelper.ConvertEventBgColorForScreen(tEvents);
                // Kept unfiltered so FilterEventType and FindRecord work without another fetch.
                _allEventRecords = tEvents;

                ApplyFilter();
            }
            catch (Exception ex)
            {
                // Any failure is logged with its stack trace and shown as E0070, and IsBusy is
                // cleared here as well.
                Logger.Error($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} {ex.Message}\r\n{ex.StackTrace}");
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                });
                IsBusy = false;
            }
            finally
            {
                Logger.Debug($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} END イベント検索");
            }
        }

        /// <summary>
        /// イベント区分で絞り込む（画面からTask.Runで呼ばれる）
        /// </summary>
        public void FilterEventType()
        {
            // Filters the events already fetched again; no server call is made.
            ApplyFilter();
        }

        /// <summary>
        /// 予定が請求済の案件（ロック）でないかを確認する
        /// </summary>
        /// <returns>true：変更可　false：ロック中</returns>
        public bool CheckLockFlag(Appointment appointment)
        {
            // An unknown or non-numeric ID finds no record, and that case counts as editable.
            var record = FindRecord(appointment);
            if (record != null && record.lock_flag == 1)
            {
                ///Ｅ０１４０：この案件は請求済のため、開始日時 / 終了日時は編集できません。
                ShowMessage.ShowErrorMessages(MessageError.E0140);
                // false tells the caller to refuse the change to the start and end.
                return false;
            }
            return true;
        }

        /// <summary>
        /// ドラッグ・リサイズで変わった開始・終了日時を登録する
        /// </summary>
        public void UpdateEventsForDragDrop(Appointment appointment)
        {
            var record = FindRecord(appointment);
            if (record == null)
            {
                // Nothing is posted or searched, so IsBusy is cleared here.
                IsBusy = false;
                return;
            }

            var dic = new ScheduleDictionaly();
            // The stored record is changed in place before the post; the search that follows
            // replaces it with the server's data.
            record.event_date_start = appointment.Start.Date;
            if (record.event_is_daylong == 0)
            {
                // Times are stored as ScheduleDictionaly indexes looked up from HH:mm text.
                record.event_time_start = dic.GetTimeIndex(appointment.Start.ToString("HH:mm"));
                record.event_date_end = appointment.End.Date;
                record.event_time_end = dic.GetTimeIndex(appointment.End.ToString("HH:mm"));
            }
            else
            {
                // 終日の終了は翌日0時で持つため1日戻す
                record.event_date_end = appointment.End.Date.AddDays(-1);
            }
            // Start and End keep the appointment's own values, including the next-day end of
            // all-day events.
            record.Start = appointment.Start;
            record.End = appointment.End;

            Task.Run(async () =>
            {
                try
                {
                    // Sends the whole updated record.
                    ApiResultModel result = await EventServices.PostEvents(record);
                    if (result.StatusCode >= 400)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "イベント更新" });
                        });
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} {ex.Message}\r\n{ex.StackTrace}");
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                    });
                }
                // Runs after success, an error status or an exception alike: the calendar is
                // rebuilt from a fresh search, which drops the in-place change if the server
                // refused it.
                IsCompletedGetData = false;
                SearchData();
            });
        }

        /// <summary>
        /// スケジュール登録画面を開き、閉じた後に再検索する
        /// </summary>
        /// <param name="appointment">イベント（新規はIdなし）</param>
        /// <param name="mode">表示モード</param>
        public void ScheduleCrudOpen(Appointment appointment, string mode)
        {
            // Nothing is opened or reloaded for a null appointment.
            if (appointment == null) return;

            var vm = new X_2ViewModel(appointment);
            // ReturnModel is read straight after Raise, so the dialog's result must already be set
            // when Raise returns.
            Messenger.Raise(new TransitionMessage(vm, "ScheduleCrudOpen"));

            // 3：発注伝票を新規タブで開く
            if (vm.ReturnModel != null && vm.ReturnModel.ReturnCode == 3 && vm.ReturnModel.DataClass is t_project_bases projectBase)
            {
                OpenNewPurchase(projectBase);
            }

            // Set on the calling thread before the background search; ApplyFilter or an error path
            // resets them.
            IsBusy = true;
            IsCompletedGetData = false;
            Task.Run(() =>
            {
                SearchData();
            });
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// 区分で絞り込み、カレンダーとリストへ反映する
        /// </summary>
        private void ApplyFilter()
        {
            // Example: a SelectedEventType of null or 0 keeps every record, while 2 keeps only
            // records whose event_type is 2.
            var selected = SelectedEventType ?? 0;
            var records = _allEventRecords.Where(w => selected == 0 || w.event_type == selected).ToList();

            // The bound collections are replaced on the dispatcher; the filtering itself runs on
            // the caller's thread.
            CurrentDispatcher.Invoke(() =>
            {
                EventRecords = new ObservableCollection<EventsSchedules>(records);
                // The list is ordered by start, and by end where starts are equal.
                EventRecordsForList = records.OrderBy(o => o.Start).ThenBy(o => o.End).ToList();
            });
            // Set after Invoke returns, so the results are already published.
            IsCompletedGetData = true;

            // Called on the caller's thread, which during a search is the background thread.
            InitCalendar?.Invoke();
            if (IsList && RedrawList != null)
            {
                // リスト再描画の最後でBusy解除
                RedrawList();
            }
            else
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// イベントに対応する検索結果を取得する
        /// </summary>
        private EventsSchedules FindRecord(Appointment appointment)
        {
            // Appointment IDs are strings; an empty or non-numeric ID gives null, the same as no
            // match.
            if (appointment == null || !int.TryParse(appointment.Id, out int id)) return null;
            // Returns the first record with that ID, or null.
            return _allEventRecords.FirstOrDefault(w => w.Id == id);
        }

        /// <summary>
        /// 案件から発注伝票を新規タブで開く
        /// </summary>
        private void OpenNewPurchase(t_project_bases projectBase)
        {
            // Carries the project's codes, name and property ID into the new purchase slip.
            var purchaseFormEvents = new PurchaseFormEvents
            {
                ProjectCode = projectBase.project_code,
                ProjectManageCode = projectBase.project_manage_code,
                PurchaseName = projectBase.project_name,
                Property = projectBase.m_property_id,
            };
            // The view type is found by the name PeldeRel.Views.F_1Window and created by
            // reflection.
            var windowView = (System.Windows.Controls.UserControl)Activator.CreateInstance(Type.GetType("PeldeRel.Views." + purchaseWindowName + "Window"));
            // The F_1 view model is given 0, null, this window's name and the project data.
            windowView.DataContext = new F_1ViewModel(0, null, myWindowName, purchaseFormEvents);
            OpenTabWithParam(purchaseWindowName, windowView, false, null, "");
        }

        #endregion
    }
}

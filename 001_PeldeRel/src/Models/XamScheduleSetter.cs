/*
 * Configures Infragistics schedule controls for the process calendar. Each of the three setter
 * methods takes a control, sets its options inside a try block and returns the same instance. On
 * any exception it shows the message and the inner exception's message in an error box and returns
 * null, so callers must check for null before using the result. DataManagerSetter also installs
 * CustomeDialog as the dialog factory. The methods share no state and can be called in any order.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using Infragistics;
using Infragistics.Controls.Schedules;


namespace PeldeRel.Models
{
    /// <summary>
    /// ActivityDialogの参照設定
    /// </summary>
    public class CustomeDialog : ScheduleDialogFactoryBase
    {
        /// <summary>
        /// Reports appointments as the only activity type this dialog factory supports.
        /// </summary>
        public override ActivityTypes SupportedActivityDialogTypes
        {
            get
            {
                return (ActivityTypes.Appointment);
            }
        }

        public CustomeDialog()
        {

        }

    }

    /// <summary>
    /// カレンダー作成設定クラス
    /// </summary>
    public class XamScheduleSetter
    {
        /// <summary>
        /// 工程用カレンダー(Infragistics.Controls.Schedules.XamScheduleDataManager)に対する設定を行います。
        /// </summary>
        /// <param name="target">工程用カレンダーコントロール</param>
        /// <returns>正常終了:設定した工程用カレンダー/エラー発生時:Null</returns>
        public XamScheduleDataManager DataManagerSetter(XamScheduleDataManager target)
        {
            try
            {
                //---------------------------------
                // 各カレンダーに共通の設定ここから

                //カスタムダイアログの設定
                target.DialogFactory = new CustomeDialog();

                //日本語(ja-jp)で表記する
                target.Language = XmlLanguage.GetLanguage("ja-jp");


                // Replaces any existing settings object, so every settings option below must be
                // set after this line. Values assigned to the old settings object before this
                // point are discarded.
                target.Settings = new ScheduleSettings();

                //勤務時間を終日に設定
                TimeRange tr = new TimeRange
                {
					//勤務時間の開始時間を変更
                    Start = new TimeSpan(00, 00, 00),

					//勤務時間の終了時間を変更
					End = new TimeSpan(23, 59, 59)
                };
                // A single range from 00:00:00 to 23:59:59 makes the whole day count as working
                // time.
                target.Settings.WorkingHours = new WorkingHoursCollection { tr };

                // カレンダーを閉じられないようにする
                target.Settings.AllowCalendarClosing = false;
                // 週の始まりを日曜日にする
                target.Settings.FirstDayOfWeek = DayOfWeek.Sunday;

                // A new AppointmentSettings object replaces any earlier one, so only the four
                // options set here apply to appointments.
                target.Settings.AppointmentSettings = new AppointmentSettings
                {
                    #region AllowDragging はドラック操作が出来るかを設定
                    AllowDragging = AllowActivityDragging.WithinCalendar, // 同じカレンダー内でのドラック操作が可能
                    #endregion
                    #region AllowEdit は編集を可能とするかを設定
                    AllowEdit = true, // ダブルクリックして編集ダイアログが表示される
                    #endregion
                    #region AllowResizing はリサイズ操作が出来るかを設定
                    AllowResizing = AllowActivityResizing.StartAndEnd,
                    #endregion
                    #region IsAddViaClickToAddEnabled はクリックして予定を作成するかを設定
                    IsAddViaClickToAddEnabled = false // クリックして予定を追加するを無効
                    #endregion
                };

                //Infragistics標準の配色ではなく、独自の配色に合わせています
                var colorScheme = new Service.NewColorScheme1();
                // Assigns the scheme object created just above, replacing the control's default
                // colors.
                target.ColorScheme = colorScheme;
                #region PromptForLocalTimeZone 
                target.PromptForLocalTimeZone = PromptForLocalTimeZone.Always;
                #endregion
                // 各カレンダーに共通の設定ここまで
                //---------------------------------

                return target;

            }
            catch (Exception e)
            {
                // When there is no inner exception, InnerException?.Message yields null, and
                // string concatenation turns that null into an empty string. The box then shows
                // the message followed by a blank line.
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                // Null tells the caller that configuration failed. The control may still keep the
                // options that were set before the exception.
                return null;
            }
        }

        /// <summary>
        /// 工程用カレンダー(Infragistics.Controls.Schedules.XamOutlookCalendarView)に対する設定を行います。
        /// </summary>
        /// <param name="target">工程用カレンダーコントロール</param>
        /// <returns>正常終了:設定した工程用カレンダー/エラー発生時:Null</returns>
        public XamOutlookCalendarView OutlookCalendarViewSetter(XamOutlookCalendarView target)
        {
            try
            {
                target.Language = XmlLanguage.GetLanguage("ja-jp");

                // Thirty-minute slots give 48 rows for a 24-hour day.
                target.TimeslotInterval = new TimeSpan(0, 30, 0);

                // Shows only working hours. If the view uses a data manager set up by
                // DataManagerSetter, with working hours from 00:00:00 to 23:59:59, this still
                // covers the whole day.
                target.ShowWorkingHoursOnly = true;

                return target;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }

        /// <summary>
        /// データコネクタのタイムゾーン設定
        /// </summary>
        /// <param name="target">データコネクタ</param>
        /// <returns>正常終了:設定したデータコネクタ/エラー発生時:Null</returns>
        public ListScheduleDataConnector ListScheduleDataConnectorSetter(ListScheduleDataConnector target)
        {
            try
            {
                // Sets the connector's local time zone ID to UTC through its resolved time zone
                // provider.
                target.TimeZoneInfoProviderResolved.LocalTimeZoneId = "UTC";
                return target;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }
    }
}

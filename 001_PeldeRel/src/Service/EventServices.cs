/*
 * Wraps the event endpoints of the web API and converts between API event records and the
 * appointments shown by the Infragistics schedule control. Reading goes through GetEvents (by date
 * range) or GetEventsGoogle, and EventsToSchedules then turns each record into an appointment
 * whose Start and End come from its date, time and all-day fields. Writing goes the other way:
 * SchedulesToEvents rebuilds a record from an appointment, and PostEvents serializes and posts it,
 * stripping server-owned fields from new records. Every request builds its URL from
 * ApiSetting.BaseAddress and uses a new ExcuteHttpClient.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using Infragistics;
using Infragistics.Controls.Schedules;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Reflection;

namespace PeldeRel.Service
{
    /// <summary>
    /// Each request method here logs a start line, logs and rethrows any exception, and logs an end
    /// line from finally, so a failing call still leaves a start/end pair in the log.
    /// </summary>
    public class EventServices : BaseService
    {
        /// <summary>
        /// Sends a GET with an empty query to the google sub-path and returns the client's result
        /// unchanged.
        /// </summary>
        public static async Task<ApiResultModel> GetEventsGoogle()
        {
            Logger.Info($"{(MethodBase.GetCurrentMethod()).Name} start ");
            try
            {
                string url = ApiSetting.BaseAddress + "/api/v1/t_events/google";
                ExcuteHttpClient client = new ExcuteHttpClient();
                Dictionary<string, string> queryParam = new Dictionary<string, string>
                {
                };
                var converter = new EnumDisplayNameConverter(typeof(ConditionTypes));
                return await Task.FromResult(await client.GetDataListAsync(url, queryParam, null));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}:{ex.Message}");
                throw ex;
            }
            finally { Logger.Info($"{(MethodBase.GetCurrentMethod()).Name} end "); }
        }

        /// <summary>
        /// Asks for events whose dates fall in the range, inclusive at both ends. Each query value
        /// is the display name of a ConditionTypes member placed in front of a yyyy-MM-dd date, so
        /// the time of day is dropped: a range starting at 15:30 on some day filters from the whole
        /// of that day.
        /// </summary>
        public static async Task<ApiResultModel> GetEvents(Infragistics.DateRange condition)
        {
            Logger.Info($"{(MethodBase.GetCurrentMethod()).Name} start ");
            try
            {
                string url = ApiSetting.BaseAddress + "/api/v1/t_events";
                ExcuteHttpClient client = new ExcuteHttpClient();
                var converter = new EnumDisplayNameConverter(typeof(ConditionTypes));
                Dictionary<string, string> queryParam = new Dictionary<string, string>
                {
					{ "event_date_start", string.Format(converter.ConvertToString(ConditionTypes.GreaterThanOrEqualsTo)) + condition.Start.ToString("yyyy-MM-dd")}
					, { "event_date_end", string.Format(converter.ConvertToString(ConditionTypes.LessThanOrEqualsTo)) + condition.End.ToString("yyyy-MM-dd")}
				};
                return await Task.FromResult(await client.GetDataListAsync(url, queryParam, null));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}:{ex.Message}");
                throw ex;
            }
            finally { Logger.Info($"{(MethodBase.GetCurrentMethod()).Name} end "); }
        }

        public static async Task<ApiResultModel> PostEvents(EventsSchedules eventsSchedules)
        {
            Logger.Info($"{(MethodBase.GetCurrentMethod()).Name} start ");
            ExcuteHttpClient client = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                String workUrl;

                // データセット
                String url = ApiSetting.BaseAddress + "/api/v1/t_events";
                // The record takes its id from the appointment's Id property, and id 0 below marks
                // a record that the server does not have yet.
                t_events t_Events = SchedulesToEvents(eventsSchedules);
                // Colors are converted to their database form before serializing, so both the
                // create JSON and the update JSON carry the converted values.
                ScheduleHelper.ConvertEventBgColorForDb(t_Events);
                String json = JsonConvert.SerializeObject(t_Events);

                // 新規登録の場合は、IDが送られてこないように対応
                if (t_Events.id == 0)
                {
                    // Serializes again into a JObject so that keys can be dropped. The id key is
                    // removed only when its text is empty or "0". The audit keys are removed by
                    // name, and Remove on a key the JSON lacks just returns false.
                    JObject data = JObject.Parse(JsonConvert.SerializeObject(t_Events));
                    if (data.GetValue("id") != null)
                    {
                        if (string.IsNullOrEmpty(data.GetValue("id").ToString()) || (string)data.GetValue("id") == "0")
                        {
                            data.Remove("id");
                        }
                    }
                    data.Remove("created_user");
                    data.Remove("created_at");
                    data.Remove("updated_user");
                    data.Remove("update_at");
                    data.Remove("deleted_at");


                    String value = data.ToString();

                    // Only new records get the trimmed JSON. A record with a nonzero id is posted
                    // with every serialized field to the same base URL, so create and update
                    // differ only in the body.
                    json = JsonConvert.SerializeObject(data);
                }
                workUrl = url;

                return await Task.FromResult(await client.PostDataListAsync(workUrl, json));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}:{ex.Message}");
                throw ex;
            }
            finally { Logger.Info($"{(MethodBase.GetCurrentMethod()).Name} end "); }
        }

        /// <summary>
        /// Sends all ids in one delete call as a JSON array of objects holding string ids: ids 3
        /// and 7 give [{"id":"3"},{"id":"7"}], and an empty list sends [].
        /// </summary>
        public static async Task<ApiResultModel> DeleteEvents(List<int> ids)
        {
            Logger.Info($"{(MethodBase.GetCurrentMethod()).Name} start ");
            var result = new ApiResultModel();
            ExcuteHttpClient client = new ExcuteHttpClient();

            try
            {

                // データセット
                String baseUrl = ApiSetting.BaseAddress + "/api/v1/t_events";
                List<Dictionary<string, string>> array = new List<Dictionary<string, string>>();
                foreach (int id in ids)
                {
                    Dictionary<string, string> data = new Dictionary<string, string>
                    {
                        { "id", id.ToString() }
                    };
                    array.Add(data);
                }
                string json = JsonConvert.SerializeObject(array);

                return await Task.FromResult(await client.DeleteDataListAsync(baseUrl, json));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}:{ex.Message}");
                throw ex;
            }
            finally { Logger.Info($"{(MethodBase.GetCurrentMethod()).Name} end "); }
        }

        /// <summary>
        /// Posts an event's Google link as multipart form data with google_id and updated_at. A
        /// null argument throws ArgumentException before any request is built. The id is appended
        /// only when it is positive, so id 12 posts to .../t_events/google/12 and id 0 posts to
        /// .../t_events/google.
        /// </summary>
        public static async Task<ApiResultModel> UpdateEventsForCalendar(t_events param)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            if (param == null)
            {
                Logger.Error("イベント未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient client = new ExcuteHttpClient();
            try
            {
                string workUrl = ApiSetting.BaseAddress + "/api/v1/t_events/google";
                if (param.id > 0)
                {
                    //update
                    workUrl += $"/{param.id}";
                }

                var httpContent = new System.Net.Http.MultipartFormDataContent();
                httpContent.Add(new System.Net.Http.StringContent(param.google_id), "google_id");
                // updated_at must hold a value, because reading Value on an empty one throws
                // InvalidOperationException. The catch logs that exception and rethrows it with
                // its original stack.
                httpContent.Add(new System.Net.Http.StringContent(param.updated_at.Value.ToString("yyyy/MM/dd HH:mm:ss")), "updated_at");

                return await Task.FromResult(await client.PostDataListAsync(workUrl, httpContent));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}:{ex.Message}");
                throw;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }

        /// <summary>
        /// イベントリストをスケジュールコントロール用のデータに変換します。
        /// </summary>
        /// <param name="Events"></param>
        /// <returns></returns>
        public static ObservableCollection<EventsSchedules> EventsToSchedules(List<t_events> Events)
        {
            // A null list gives an empty collection instead of an exception. One
            // ScheduleDictionaly instance serves the start and end calculation for all items.
            ObservableCollection<EventsSchedules> result = new ObservableCollection<EventsSchedules>();
            if (Events != null)
            {
                ScheduleDictionaly SchedulesDic = new ScheduleDictionaly();
                foreach (var events in Events)
                {
                    // id and Id get the same value, and SchedulesToEvents later reads Id back as
                    // the record id. The calendar and resource ids put C and R before the current
                    // user id, so user 5 gives C5 and R5.
                    result.Add(new EventsSchedules()
                    {
                        id = events.id,
                        Id = events.id,
                        m_contract_id = events.m_contract_id,
                        t_project_base_id = events.t_project_base_id,
                        event_type = events.event_type,
                        event_date_start = events.event_date_start,
                        event_time_start = events.event_time_start,
                        event_date_end = events.event_date_end,
                        event_time_end = events.event_time_end,
                        event_is_daylong = events.event_is_daylong,
                        EventIsDaylong = events.event_is_daylong,
                        event_title = events.event_title,
                        event_place = events.event_place,
                        memo = events.memo,
                        status = events.status,
                        google_id = events.google_id,
                        delete_flg = events.delete_flg,
                        event_bg_color = events.event_bg_color,
                        event_font_color = events.event_font_color,

                        OwningCalendarId = "C" + WebApi.UserId,
                        OwningResourceId = "R" + WebApi.UserId,
                        Start = GetStartDateTime(SchedulesDic, events),
                        End = GetEndDateTime(SchedulesDic, events),
                        lock_flag = events.lock_flag
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// A zero event_is_daylong means a timed event, whose start is the date merged with the
        /// start time by EditDateTime. Any other value counts as all-day, and the start is the
        /// stored date unchanged.
        /// </summary>
        private static DateTime GetStartDateTime(ScheduleDictionaly scheduleDictionaly, t_events tEvents)
        {
            // 終日じゃない場合
            if (tEvents.event_is_daylong == 0)
            {
                return scheduleDictionaly.EditDateTime(tEvents.event_date_start, tEvents.event_time_start);
            }
            // 終日の場合
            else
            {
                return tEvents.event_date_start;
            }
        }
        /// <summary>
        /// All-day events end one day after their end date, so an all-day event whose start and end
        /// dates are equal spans one full day in the control.
        /// </summary>
        private static DateTime GetEndDateTime(ScheduleDictionaly scheduleDictionaly, t_events tEvents)
        {
            // 終日じゃない場合
            if (tEvents.event_is_daylong == 0)
            {
                return scheduleDictionaly.EditDateTime(tEvents.event_date_end, tEvents.event_time_end);
            }
            // 終日の場合
            else
            {
                return tEvents.event_date_end.AddDays(1);
            }
        }

        /// <summary>
        /// Start, End, EventIsDaylong and the owning ids are not read here. Timing reaches the API
        /// only through the snake_case date, time and all-day fields.
        /// </summary>
        public static t_events SchedulesToEvents(EventsSchedules Events)
        {
            return new t_events()
            {
                id = Events.Id,
                m_contract_id = Events.m_contract_id,
                t_project_base_id = Events.t_project_base_id,
                event_type = Events.event_type,
                event_date_start = Events.event_date_start,
                event_time_start = Events.event_time_start,
                event_date_end = Events.event_date_end,
                event_time_end = Events.event_time_end,
                event_is_daylong = Events.event_is_daylong,
                event_title = Events.event_title,
                event_place = Events.event_place,
                memo = Events.memo,
                status = Events.status,
                google_id = Events.google_id,
                delete_flg = Events.delete_flg,
                event_bg_color = Events.event_bg_color,
                event_font_color = Events.event_font_color,
                lock_flag = Events.lock_flag,
            };
        }

    }

    /// <summary>
    /// Supplies one base color, grey 180,180,180 with alpha 0, which is fully transparent, and
    /// builds a new read-only collection on every read.
    /// </summary>
    public class NewColorScheme1 : CalendarColorScheme
    {
        public override ReadOnlyCollection<Color> BaseColors
        {
            get
            {
                return new ReadOnlyCollection<Color>(new[]
                {
                    Color.FromArgb(0, 180, 180, 180)
                });
            }
        }
    }

}

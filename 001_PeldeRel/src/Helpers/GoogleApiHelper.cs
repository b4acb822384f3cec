/*
 * Connects schedule events to the user's Google Calendar through the Google API client libraries.
 * Authorize and the Credential getter both run GoogleWebAuthorizationBroker with the same scopes
 * and user key "ScheduleLink", storing tokens in a "gatj" folder under the current working
 * directory. Authorize must therefore have filled that folder before Credential returns anything
 * but null. Each calendar call builds a new CalendarService from Credential and reads CalendarId
 * from the login's system settings, so both are resolved again per request. Insert and update
 * build the event through NewEvent, whose description lists files found in local attachment
 * folders.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Drive.v3;
using Google.Apis.Http;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace PeldeRel.Helpers
{
    class GoogleApiHelper
    {
        private Logger _logger;
        /// <summary>
        /// Used only by NewEvent to combine separate date and time fields for timed events.
        /// </summary>
        private ScheduleDictionaly _ScheduleDictionaly;

        /// <summary>
        /// Full Calendar and Drive access; the same array is passed to both broker calls, so the
        /// stored token matches the requested scopes.
        /// </summary>
        private static readonly string[] Sopes = { CalendarService.Scope.Calendar, DriveService.Scope.Drive };

        public GoogleApiHelper(Logger logger)
        {
            _logger = logger;
            _ScheduleDictionaly = new ScheduleDictionaly();
        }

        /// <summary>
        /// 認証情報の取得
        /// </summary>
        /// <returns>認証成功 true / 認証失敗 false</returns>
        public bool Authorize()
        {
            _logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " START 認証");
            const string CLIENT_ID = @"YOUR_CLIENT_ID.apps.googleusercontent.com";
            const string CLIENT_SECRET = @"YOUR_CLIENT_SECRET";

            var clientSecrets = new ClientSecrets { ClientId = CLIENT_ID, ClientSecret = CLIENT_SECRET };
            // Removing any stored token first makes the broker run a fresh consent flow instead of
            // reusing a token saved for an earlier sign-in.
            ClearCredential();

            try
            {
                // Blocks on .Result. A null credential or any exception gives false, and the
                // finally block logs the end in every case. Passing true to FileDataStore makes it
                // use the path as given rather than a folder under application data.
                var result = GoogleWebAuthorizationBroker.AuthorizeAsync(
                    clientSecrets,
                    Sopes,
                    @"ScheduleLink",
                    CancellationToken.None,
                    new FileDataStore(GetTokenStoreJsonPath(), true)).Result != null;
                if (!result)
                {
                    return false;
                }
                return true;
            }
            catch (Google.GoogleApiException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                _logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " END 認証");
            }
        }

        /// <summary>
        /// 認証解除
        /// </summary>
        public void UnAuthorize()
        {
            _logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " START 認証解除");
            ClearCredential();
            _logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " END 認証解除");
        }

        /// <summary>
        /// 認証OAuth2Credentialを発行する
        /// </summary>
        public UserCredential Credential
        {
            get
            {
                //認証ファイルがあるか
                if (IsExitsTokenStoreJson)
                {
                    const string CLIENT_ID = @"YOUR_CLIENT_ID.apps.googleusercontent.com";
                    const string CLIENT_SECRET = @"YOUR_CLIENT_SECRET";

                    var clientSecrets = new ClientSecrets { ClientId = CLIENT_ID, ClientSecret = CLIENT_SECRET };
                    UserCredential credential;
                    try
                    {
                        credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                        clientSecrets,
                        Sopes,
                        @"ScheduleLink",
                        CancellationToken.None,
                        new FileDataStore(GetTokenStoreJsonPath(), true)).Result;
                    }
                    catch
                    {
                        RemoveTokenStoreJson();
                        credential = null;
                    }
                    return credential;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// 認証ファイルをクリア
        /// </summary>
        public void ClearCredential()
        {
            try
            {
                // Delete errors are already swallowed in RemoveTokenStoreJson, so this method does
                // not surface any exception from it.
                RemoveTokenStoreJson();
            }
            catch { }
        }

        /// <summary>
        /// カレンダーIDを取得
        /// </summary>
        public string CalendarId
        {
            get
            {
                _logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " START カレンダーID");
                try
                {
                    // The cast and member access are not null-guarded. With no login or no system
                    // setting, the resulting exception is logged and null is returned, as for a
                    // blank id.
                    var setting = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting;

                    if (string.IsNullOrWhiteSpace(setting.google_calendar_id))
                    {
                        return null;
                    }

                    return setting.google_calendar_id;
                }
                catch (Exception e)
                {
                    _logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + e.Message);
                    return null;
                }
                finally
                {
                    _logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " END カレンダーID");
                }
            }
        }

        /// <summary>
        /// Googleアカウント認証使用フラグ
        /// </summary>
        public bool IsUseGoogleAuthentication
        {
            get
            {
                _logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " START Googleアカウント認証使用");
                try
                {
                    var setting = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting;

                    // Only the value 1 enables Google authentication; missing login data is caught
                    // and treated as disabled.
                    if (setting.google_authentication_flag == 1) { return true; }
                    return false;
                }
                catch (Exception e)
                {
                    _logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + e.Message);
                    return false;
                }
                finally
                {
                    _logger.Debug(MethodBase.GetCurrentMethod().DeclaringType.FullName + " END Googleアカウント認証使用");
                }
            }
        }

        /// <summary>
        /// 認証ファイル有無
        /// </summary>
        public bool IsExitsTokenStoreJson
        {
            get
            {
                try
                {
                    // FileDataStore keeps tokens as files inside a folder, so the folder's
                    // existence is used as the sign that a token has been stored.
                    return Directory.Exists(GetTokenStoreJsonPath());
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        ///認証ファイル削除
        /// </summary>
        private void RemoveTokenStoreJson()
        {
            try
            {
                var dir = new DirectoryInfo(GetTokenStoreJsonPath());
                // Deletes the whole folder recursively; errors such as a missing folder are
                // ignored.
                Directory.Delete(GetTokenStoreJsonPath(), true);
            }
            catch { }
        }

        /// <summary>
        /// 認証ファイルのパス
        /// </summary>
        /// <returns></returns>
        private string GetTokenStoreJsonPath()
        {
            // The path depends on the current working directory, so changing that directory
            // between Authorize and later calls makes the stored token unreachable.
            return Path.Combine(Directory.GetCurrentDirectory(), "gatj");
        }

        /// <summary>
        /// カレンダー情報取得
        /// </summary>
        /// <returns></returns>
        public Calendar GetCalendar()
        {
            var request = new CalendarsResource.GetRequest(GetCalendarService(), CalendarId);
            return request.Execute();
        }

        /// <summary>
        /// イベントの登録
        /// </summary>
        /// <param name="events">型TEventsGoogleDetail</param>
        /// <returns></returns>
        public Event InsertEvent(TEventsGoogleDetail events)
        {
            var newEvent = NewEvent(events);
            var request = GetCalendarService().Events.Insert(newEvent, CalendarId);
            // The API keeps the attachments set by NewEvent only when SupportsAttachments is true.
            request.SupportsAttachments = true;

            return request.Execute();
        }

        /// <summary>
        /// イベントの更新
        /// </summary>
        /// <param name="events">型TEventsGoogleDetail</param>
        /// <returns></returns>
        public Event UpdateEvent(TEventsGoogleDetail events)
        {
            var newEvent = NewEvent(events);
            // Targets the existing event by google_id and replaces it with the newly built event.
            var request = GetCalendarService().Events.Update(newEvent, CalendarId, events.google_id);
            request.SupportsAttachments = true;

            return request.Execute();
        }

        /// <summary>
        /// イベント削除
        /// </summary>
        /// <param name="events">型t_events</param>
        public void DeleteEvent(t_events events)
        {
            // Only google_id is read from the record.
            GetCalendarService().Events.Delete(CalendarId, events.google_id).Execute();
        }

        /// <summary>
        /// カレンダーサービス取得
        /// </summary>
        /// <returns></returns>
        private CalendarService GetCalendarService()
        {
            // Built fresh on each call, so every request also re-runs the Credential getter and
            // its broker call.
            return new CalendarService(
                new BaseClientService.Initializer()
                {
                    HttpClientInitializer = (IConfigurableHttpClientInitializer)Credential,
                    ApplicationName = "ScheduleLink"
                }
            );
        }

        /// <summary>
        /// 新規イベント作成
        /// </summary>
        /// <param name="events">イベント情報</param>
        /// <returns></returns>
        private Event NewEvent(TEventsGoogleDetail events)
        {
            string _eventDateStr, _eventDateEnd;
            DateTime? _eventDateTimeStart, eventDateTimeEnd;
            // All-day events use date-only strings. The end is moved one day later because Google
            // treats an all-day end date as exclusive, so an event that starts and ends on the
            // same day gets an End one day after its Start.
            if (events.event_is_daylong == 1)
            {
                _eventDateStr = events.event_date_start.ToString("yyyy-MM-dd");
                _eventDateEnd = events.event_date_end.AddDays(1).ToString("yyyy-MM-dd");
                _eventDateTimeStart = null;
                eventDateTimeEnd = null;
            }
            else
            {
                _eventDateStr = null;
                _eventDateEnd = null;
                // Timed events leave Date null and set DateTime from the separate date and time
                // fields.
                _eventDateTimeStart = _ScheduleDictionaly.EditDateTime(events.event_date_start, events.event_time_start);
                eventDateTimeEnd = _ScheduleDictionaly.EditDateTime(events.event_date_end, events.event_time_end);
            }

            var title = events.event_title;
            // A status of 9 puts a fixed marker in front of the title; every other status keeps
            // the title unchanged.
            if (events.status == 9)
            {
                title = "（終了）" + title;
            }

            // ColorId is set only for numeric color codes (see GetColorId); Attachments pass
            // through unchanged from the detail record.
            var newEvent = new Event()
            {
                Summary = title,
                Start = new EventDateTime()
                {
                    Date = _eventDateStr,
                    DateTime = _eventDateTimeStart,
                },
                End = new EventDateTime()
                {
                    Date = _eventDateEnd,
                    DateTime = eventDateTimeEnd,
                },
                Location = events.event_place,
                ColorId = GetColorId(events.event_bg_color),
                Attachments = events.eventAttachment,
                Description = EditDescription(events)
            };
            return newEvent;
        }

        /// <summary>
        /// イベント添付ファイル取得
        /// </summary>
        /// <param name="file">添付ファイル情報</param>
        /// <returns></returns>
        public EventAttachment getEventAttachment(AttachmentFiles file)
        {
            // The URL is cut at its last slash, and the segment before that becomes FileId; for a
            // URL ending in a/b/c, FileId is b. A URL with no slash makes the first Substring
            // receive -1 and throw.
            var folderId = file.attachment_file_url;
            folderId = folderId.Substring(0, folderId.LastIndexOf(@"/"));
            var fileId = folderId.Substring(folderId.LastIndexOf(@"/") + 1);
            var attachment = new EventAttachment()
            {
                FileId = fileId,
                FileUrl = file.attachment_file_url,
                Title = file.attachment_file_name
            };

            return attachment;
        }

        /// <summary>
        /// 詳細情報取得
        /// </summary>
        /// <param name="tEventsGoogle">添付ファイル情報</param>
        /// <returns>詳細情報</returns>
        public static string EditDescription(TEventsGoogleDetail tEventsGoogle)
        {
            AttachFileHelper attachFile = new AttachFileHelper();
            StringBuilder strBuilder = new StringBuilder();

            // Project and process events get code, manage-code and supplier lines, each ending in
            // \n. Normal events get only an attachment list, and any other type gets only the
            // memo.
            switch ((ScheduleEnum.EventType)tEventsGoogle.event_type)
            {
                case ScheduleEnum.EventType.project_event:
                case ScheduleEnum.EventType.process_event:
                    if (!String.IsNullOrEmpty(tEventsGoogle.project_code))
                    {
                        strBuilder.Append("案件番号：").Append(tEventsGoogle.project_code).Append("\n");
                    }

                    if (!String.IsNullOrEmpty(tEventsGoogle.project_manage_code))
                    {
                        strBuilder.Append("管理番号：").Append(tEventsGoogle.project_manage_code).Append("\n");
                    }

                    if (!String.IsNullOrEmpty(tEventsGoogle.supplier_name))
                    {
                        strBuilder.Append("得意先：").Append(tEventsGoogle.supplier_name).Append("\n");
                    }

                    // The raw value 1 is tested inside the project/process branch; every other
                    // type in that branch goes to the else, labelled "工程：".
                    if (tEventsGoogle.event_type == 1) // 工見積登録
                    {
                        String main = "案件：";

                        // 物件
                        if (!String.IsNullOrWhiteSpace(tEventsGoogle.property_code))
                        {
                            StringBuilder sbConstruction = new StringBuilder();
                            // The property's folders come from AttachFileHelper for screen code
                            // "Y_3_1_2".
                            List<string> folderCodes = attachFile.GetFoldersForScreen(tEventsGoogle.property_code, "Y_3_1_2");
                            sbConstruction = getAttachFileList(sbConstruction, attachFile.EditFolderPathName(folderCodes), main);
                            // Clearing main keeps the label from being printed a second time when
                            // the manage-code folder is listed next.
                            if (sbConstruction != null)
                            {
                                strBuilder.Append(sbConstruction);
                                main = string.Empty;
                            }
                        }

                        // 管理番号ありの場合は工サフォルダも見る
                        if (!string.IsNullOrWhiteSpace(tEventsGoogle.project_manage_code))
                        {
                            // Appends to the shared builder, after any property file lines.
                            strBuilder = getAttachFileList(strBuilder, attachFile.GetFolderPathForProjectEvent(tEventsGoogle.project_manage_code), main);
                        }
                    }
                    else
                    {
                        strBuilder = getAttachFileList(strBuilder, attachFile.GetFolderPathForProjectEvent(tEventsGoogle.project_manage_code), "工程：");
                    }
                    break;
                case ScheduleEnum.EventType.normal_event:
                    strBuilder = getAttachFileList(strBuilder, attachFile.GetFolderPathForProjectEvent(tEventsGoogle.project_manage_code), "通常：");
                    break;
                default:
                    break;
            }

            if (!String.IsNullOrEmpty(tEventsGoogle.memo))
            {
                // The memo comes last, with no trailing newline.
                strBuilder.Append("メモ：").Append(tEventsGoogle.memo);
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// 添付者リスト取得
        /// </summary>
        /// <param name="sb">Google用詳細情報</param>
        /// <param name="directory">Screen名</param>
        /// <param name="label">ラベル</param>
        /// <returns></returns>
        public static StringBuilder getAttachFileList(StringBuilder sb, string directory, string label)
        {
            // A missing folder leaves the builder untouched. DirectoryInfo throws for a null or
            // empty path, and that exception reaches the caller.
            var di = new DirectoryInfo(directory);
            if (!di.Exists)
            {
                return sb;
            }

            var files = di.GetFiles();
            if (files.Count() > 0)
            {
                // The label goes before the first file only. Later files are indented with spaces
                // instead, and each line ends in CRLF. Example: two files give the label then
                // dir\a, and next the spaces then dir\b.
                sb.Append(label);
                //ファイル名の取得
                int i = 0;
                foreach (var file in files)
                {
                    if (i != 0)
                    {
                        sb.Append("            ");
                    }
                    sb.Append(directory + "\\" + file.Name);
                    sb.Append("\r\n");
                    i++;
                }
            }

            return sb;
        }

        /// <summary>
        /// カラータイプ取得
        /// </summary>
        /// <param name="bgColor">色情報</param>
        /// <returns></returns>
        private string GetColorId(string bgColor)
        {
            // Returns null for blank, '#'-prefixed or "0" colors and for text that int.Parse
            // rejects. Any other integer string is returned unchanged, because Enum.ToObject
            // accepts values that have no named member. Example: "5" gives "5", while "#ff0000"
            // and "abc" give null.
            if (string.IsNullOrWhiteSpace(bgColor)) return null;

            if (bgColor.StartsWith("#")) return null;

            try
            {
                if (bgColor.Equals("0")) return null;

                var c = (ScheduleEnum.BackGround)Enum.ToObject(typeof(ScheduleEnum.BackGround), int.Parse(bgColor));

                return bgColor;
            }
            catch { return null; }
        }
    }
}

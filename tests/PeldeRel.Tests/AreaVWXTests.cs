/*
 * Runs against a live server shared through the xUnit collection fixture, whose members do not run
 * in parallel with each other. Before every test, the constructor stores credentials and a fresh
 * token in static WebApi fields. Each service call then uses those fields. Most tests save records
 * through the service classes, read them back with a filtered list call and assert on the
 * deserialized JSON. Some tests then delete what they created. The last three tests check the
 * date, time and title rules of EventsSchedules in memory and make no server call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 顧客検索（V_1：入力条件、パターン）、顧客検索パターン（V_2_2）の保存と一覧・削除（V_2_1）、
    /// スケジュール（X_1 の期間検索、X_2 の登録・削除・添付ファイル、X_2_1 のファイル選択）と、登録可否を決める日時の規則
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaVWXTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this login runs once per test and every
        /// test starts with a token of its own.
        /// </summary>
        public AreaVWXTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // A constructor cannot await, so .Result blocks here until the token call finishes.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// The property setters run before any handler is attached, so no change notifications from
        /// building the event reach a test. Apart from the title, the arguments are passed through
        /// exactly as given.
        /// </summary>
        private static EventsSchedules NewEvent(DateTime start, int? timeStart, DateTime end, int? timeEnd, int daylong)
        {
            var tEvent = new EventsSchedules { event_title = "打合せ" };
            tEvent.EventIsDaylong = daylong;
            tEvent.EventDateStart = start;
            tEvent.EventDateEnd = end;
            tEvent.event_time_start = timeStart;
            tEvent.event_time_end = timeEnd;
            return tEvent;
        }

        /// <summary>
        /// V_2_2：画面が組むのと同じ形で保存したパターンが、V_2_1 の名称での絞り込み（V_2_2 の名称確認も同じ呼び出し）にそれだけが出る
        /// </summary>
        [Fact]
        public async Task CustomerConditionSave_ListedByItsName()
        {
            var services = new CustomerConditionsService();
            // The JSON has the shape the screen sends: one condition row, whose comparing_value_1
            // is the text read back below.
            var param = "{\"search_name\":\"V_2_2確認\",\"description\":\"\",\"m_own_company_staff_id\":1,\"details\":[{\"condition_number\":1,\"conjunction\":\"\",\"previous_parenthesis\":\"\",\"item\":1,\"comparing_value_3\":\"1\",\"comparing_value_1\":\"東京\",\"comparing_value_2\":\"\",\"after_parenthesis\":\"\"}]}";

            Assert.True((await services.PostCustomerCondition(param)).StatusCode < 300);
            // The second pattern exists only so that the Assert.Single below proves the name
            // filter leaves out other patterns. Its response is not checked.
            await services.PostCustomerCondition(param.Replace("V_2_2確認", "別パターン"));

            var list = await services.GetCustomerConditionAllAsync(new t_customer_condition_basesCondition { search_name = "V_2_2確認" }, 0);
            // This expects the server to hold no earlier pattern with this name, because the test
            // never deletes what it saves.
            var saved = Assert.Single(JsonConvert.DeserializeObject<List<t_customer_condition_bases>>(list.ResponseBody));
            Assert.Equal(1, saved.m_own_company_staff_id);
            // V_2_2 が開き直すときに読む名前で条件行が返る
            Assert.Equal("東京", Assert.Single(saved.t_customer_condition_details).comparing_value_1);
        }

        /// <summary>
        /// V_2_1：チェックしたパターンを削除すると、名称での絞り込みに出なくなる
        /// </summary>
        [Fact]
        public async Task CustomerConditionDelete_RemovesItFromTheList()
        {
            var services = new CustomerConditionsService();
            // An empty details array is accepted, so a pattern can be saved with no conditions.
            await services.PostCustomerCondition("{\"search_name\":\"V_2_1削除\",\"description\":\"\",\"details\":[]}");
            var condition = new t_customer_condition_basesCondition { search_name = "V_2_1削除" };
            // The POST response is not read, so the id for the delete comes from this listing.
            var saved = Assert.Single(JsonConvert.DeserializeObject<List<t_customer_condition_bases>>((await services.GetCustomerConditionAllAsync(condition, 0)).ResponseBody));

            // The delete takes a list of nullable ids, in the same form as the rows checked on
            // V_2_1.
            Assert.True((await services.DeleteCustomerConditionListAsync(new List<int?> { saved.id })).StatusCode < 300);

            Assert.Empty(JsonConvert.DeserializeObject<List<t_customer_condition_bases>>((await services.GetCustomerConditionAllAsync(condition, 0)).ResponseBody));
        }

        /// <summary>
        /// V_1：入力条件での顧客検索は名称の部分一致で、得意先だけが出る（仕入先だけの取引先は出ない）。
        /// 種別は選んだものだけで、初期状態（一見のみ）では継続の得意先は出ない
        /// </summary>
        [Fact]
        public async Task CustomerSearch_ByConditions_ListsCustomersOfTheChosenTypes()
        {
            var services = new SupplierServices();

            // Setting IsContinuation adds the continuing type to the chosen types. With no flag
            // set, the default keeps only the glimpse type.
            var continuing = await services.GetCustomersAsync(new m_suppliersCustomerCondition { supplier_name = "サンプル", IsContinuation = true }, 0);
            var glimpseOnly = await services.GetCustomersAsync(new m_suppliersCustomerCondition { supplier_name = "サンプル" }, 0);

            // Assert.Equal compares the two sequences element by element, so the order 000001 then
            // 000003 is part of what is checked.
            Assert.Equal(new[] { "000001", "000003" }, JsonConvert.DeserializeObject<List<m_suppliers>>(continuing.ResponseBody).Select(c => c.supplier_cd));
            Assert.Empty(JsonConvert.DeserializeObject<List<m_suppliers>>(glimpseOnly.ResponseBody));
        }

        /// <summary>
        /// V_1：顧客検索パターンから開くと、パターンの条件行（括弧、Or、And）に合う取引先が出る
        /// </summary>
        [Fact]
        public async Task CustomerSearch_ByPattern_ListsSuppliersMeetingIt()
        {
            var services = new CustomerConditionsService();
            // (取引先コード 一致 000002 Or 取引先名 部分一致「建設」) And 得意先フラグ 一致 1
            var param = "{\"search_name\":\"V_1パターン\",\"description\":\"\",\"details\":["
                + "{\"condition_number\":1,\"conjunction\":\"\",\"previous_parenthesis\":\"(\",\"item\":101,\"comparing_value_3\":\"1\",\"comparing_value_1\":\"000002\",\"comparing_value_2\":\"\",\"after_parenthesis\":\"\"},"
                + "{\"condition_number\":2,\"conjunction\":\"Or\",\"previous_parenthesis\":\"\",\"item\":102,\"comparing_value_3\":\"9\",\"comparing_value_1\":\"建設\",\"comparing_value_2\":\"\",\"after_parenthesis\":\")\"},"
                + "{\"condition_number\":3,\"conjunction\":\"And\",\"previous_parenthesis\":\"\",\"item\":105,\"comparing_value_3\":\"1\",\"comparing_value_1\":\"1\",\"comparing_value_2\":\"\",\"after_parenthesis\":\"\"}]}";
            // The result is not checked. The listing below finds the pattern by its name to get
            // the id the search needs.
            await services.PostCustomerCondition(param);
            var list = await services.GetCustomerConditionAllAsync(new t_customer_condition_basesCondition { search_name = "V_1パターン" }, 0);
            var pattern = Assert.Single(JsonConvert.DeserializeObject<List<t_customer_condition_bases>>(list.ResponseBody));

            // The search runs on the server from the saved pattern's id, so the pattern must be
            // stored before this call. The expected result means 000002 meets the bracketed Or
            // group but fails the And row.
            var result = await services.GetSuppliersCustomerConditionAsync(pattern.id, 0);

            Assert.Equal(new[] { "000001" }, JsonConvert.DeserializeObject<List<m_suppliers>>(result.ResponseBody).Select(s => s.supplier_cd));
        }

        /// <summary>
        /// Z_2_1 取引先検索（Y_2_1_1 の住所も同じ条件）：住所は住所1と住所2を続けた文字列の部分一致で、合う取引先だけが出る
        /// </summary>
        [Fact]
        public async Task SupplierSearch_ByAddress_MatchesAddress1And2Joined()
        {
            var services = new SupplierServices();
            // Joined, the address reads 試験市本町9-9. The search text 本町9-9 spans both fields, so it
            // matches only when address_1 and address_2 are searched as one string.
            var saved = await services.PostSupplierAsync(new m_suppliers_detail { supplier_cd = "900911", supplier_name = "住所試験資材", supplier_type = 1, supplier_flag = 1, address_1 = "試験市本町", address_2 = "9-9", m_supplier_staffs = new List<m_supplier_staffs>() });
            var id = JsonConvert.DeserializeObject<m_suppliers>(saved.ResponseBody).id;

            var found = await services.GetSuppliersAllAsync(new m_suppliersCondition { address = "本町9-9" }, 0);
            // The delete runs before the assertion, so a failing check still leaves no test
            // supplier behind.
            await services.DeleteSuppliersAsync(id.Value);

            Assert.Equal(new[] { id }, JsonConvert.DeserializeObject<List<m_suppliers>>(found.ResponseBody).Select(x => x.id));
        }

        /// <summary>
        /// Z_2_4 物件検索（Y_3_1_1 も同じ条件）：住所（search_address）は住所1と住所2を続けた文字列の部分一致で、合う物件だけが出る
        /// </summary>
        [Fact]
        public async Task PropertySearch_BySearchAddress_MatchesAddress1And2Joined()
        {
            var services = new PropertyServices();
            // Joined, the address reads 試験市本町8-8, so the search below matches only across the
            // boundary between the two fields.
            var saved = await services.PostProperties(new m_properties { property_code = "900911", property_name = "住所試験ビル", address_1 = "試験市本町", address_2 = "8-8" });
            var id = JsonConvert.DeserializeObject<m_properties>(saved.ResponseBody).id;

            var found = await services.GetPropertyAllAsync(new m_propertiesCondition { address = "本町8-8" }, 0);
            // As with the supplier test, the record is removed before the assertion can fail.
            await services.DeletePropertiesAsync(id.Value);

            Assert.Equal(new[] { id }, JsonConvert.DeserializeObject<List<m_properties>>(found.ResponseBody).Select(x => x.id));
        }

        /// <summary>
        /// X_2：登録した予定は、予定一覧から時刻とともに読める
        /// </summary>
        [Fact]
        public async Task EventSave_IsReadBackWithItsTimes()
        {
            // The date is set far from the seed data, so the title filter and the period reads
            // meet only the events these tests create.
            var day = new DateTime(2036, 5, 12);
            var tEvent = NewEvent(day, 10, day, 11, 0);
            tEvent.event_title = "X_2登録確認";

            Assert.Equal(200, (await EventServices.PostEvents(tEvent)).StatusCode);

            // 画面の期間取得（GetEvents）は件数上限を WPF から読むため、同じ一覧を上限0で読む
            var read = await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_events", new Dictionary<string, string> { { "event_title", "X_2登録確認" } }, 0);
            // The raw rows are turned into EventsSchedules the same way the screen's period read
            // turns them.
            var events = EventServices.EventsToSchedules(JsonConvert.DeserializeObject<List<t_events>>(read.ResponseBody));
            var saved = Assert.Single(events, e => e.event_title == "X_2登録確認");
            Assert.Equal(10, saved.event_time_start);
        }

        /// <summary>
        /// X_2 の削除（X_1 のドラッグも同じ経路）：読み戻した予定を登録し直すと同じ予定が更新され、X_1 の期間検索に削除済みとして出る。
        /// 背景色は色番号で保存される
        /// </summary>
        [Fact]
        public async Task EventDelete_UpdatesTheSameEvent_InThePeriod()
        {
            var day = new DateTime(2036, 6, 10);
            var tEvent = NewEvent(day, 10, day, 11, 0);
            tEvent.event_title = "X_2削除確認";
            // The colour is sent as a colour string, and the assertion below expects it to be
            // stored as the colour number "1".
            tEvent.event_bg_color = "#FF7986CB";
            await EventServices.PostEvents(tEvent);

            var stored = Assert.Single(await EventsInJune2036(), e => e.event_title == "X_2削除確認");
            Assert.Equal("1", stored.event_bg_color);
            // The stored row keeps its id, so posting the converted schedule again updates that
            // event. The Assert.Single at the end confirms that no second row was inserted.
            var saved = EventServices.EventsToSchedules(new List<t_events> { stored }).Single();

            // Setting delete_flg marks the event as deleted, but it is still returned by the
            // period search.
            saved.delete_flg = 1;
            Assert.Equal(200, (await EventServices.PostEvents(saved)).StatusCode);

            Assert.Equal(1, Assert.Single(await EventsInJune2036(), e => e.event_title == "X_2削除確認").delete_flg);
        }

        /// <summary>
        /// X_1 の期間検索（EventServices.GetEvents）と同じ条件で 2036年6月の予定を読む（件数上限は WPF から読むため 0）
        /// </summary>
        private static async Task<List<t_events>> EventsInJune2036()
        {
            // Each query value is the converter's display text for the comparison, followed by the
            // date.
            var converter = new EnumDisplayNameConverter(typeof(ConditionTypes));
            var query = new Dictionary<string, string>
            {
                { "event_date_start", converter.ConvertToString(ConditionTypes.GreaterThanOrEqualsTo) + "2036-06-01" },
                { "event_date_end", converter.ConvertToString(ConditionTypes.LessThanOrEqualsTo) + "2036-06-30" },
            };
            var read = await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_events", query, 0);
            return JsonConvert.DeserializeObject<List<t_events>>(read.ResponseBody);
        }

        /// <summary>
        /// X_2_1 → X_2：ファイル選択でチェックしたファイル（フォルダの下の階層も含む）だけが予定に添付され、X_2 の削除で外れる
        /// </summary>
        [Fact]
        public async Task PickedFiles_AreAttachedAndDeleted()
        {
            // The tree is root → 図面 → 平面図.pdf (checked), plus root → 見積.xlsx (unchecked). Only the
            // nested file should survive the filter.
            var folder = new AttachmentFiles { attachment_file_name = PeldeRel.Common.Const.AppName };
            var drawings = new AttachmentFiles { attachment_file_name = "図面" };
            drawings.SubAttachmentFiles.Add(new AttachmentFiles { t_event_id = 9901, attachment_file_name = "平面図.pdf", IsChecked = true });
            folder.SubAttachmentFiles.Add(drawings);
            folder.SubAttachmentFiles.Add(new AttachmentFiles { t_event_id = 9901, attachment_file_name = "見積.xlsx" });
            // X_2_1 の確定と同じく、各階層からチェックしたファイルを集める
            var picked = folder.GetBelongFiles().Where(f => f.IsChecked).Cast<t_attachment_files>().ToList();

            var service = new AttachmentFilesServices();
            Assert.Equal(200, (await service.PostProperties(picked)).StatusCode);
            var condition = new AttachmentFiles { t_event_id = 9901 };
            // Filtering by t_event_id 9901 and expecting a single row proves the unchecked 見積.xlsx
            // was never posted.
            var saved = Assert.Single(JsonConvert.DeserializeObject<List<AttachmentFiles>>((await service.GetAttachmentFilesAllAsync(condition, 0)).ResponseBody));
            Assert.Equal("平面図.pdf", saved.attachment_file_name);

            Assert.Equal(200, (await service.DeletePropertiesListAsync(new List<AttachmentFiles> { saved })).StatusCode);
            // An empty list after the delete shows the attachment row is removed rather than
            // flagged.
            Assert.Empty(JsonConvert.DeserializeObject<List<AttachmentFiles>>((await service.GetAttachmentFilesAllAsync(condition, 0)).ResponseBody));
        }

        /// <summary>
        /// 時刻指定：開始と終了が同じならE0124、開始が後ならE0031、前なら登録できる
        /// </summary>
        [Fact]
        public void TimedEvent_StartMustBeBeforeEnd()
        {
            var day = new DateTime(2026, 12, 14);

            // RegistValid returns the error messages, so comparing with a one-element array also
            // checks that no other error was raised. For example, 20 to 20 gives E0124 and 21 to
            // 20 gives E0031.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0124) }, NewEvent(day, 20, day, 20, 0).RegistValid());
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0031) }, NewEvent(day, 21, day, 20, 0).RegistValid());
            Assert.True(NewEvent(day, 20, day, 21, 0).IsRegistValid());
        }

        /// <summary>
        /// 時刻指定：時刻0は未入力扱い。終日なら時刻は不要で、同じ日は通り、開始日が後ならE0031。タイトルは空白だけなら未入力
        /// </summary>
        [Fact]
        public void Times_RequiredOnlyForTimedEvents_AllDayChecksDateOrder_TitleRequired()
        {
            var day = new DateTime(2026, 12, 14);
            var untitled = NewEvent(day, null, day, null, 1);
            // The title is a single full-width space, which counts as missing.
            untitled.event_title = "　";

            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "タイトル") }, untitled.RegistValid());

            // A start time of 0 reports 開始時刻 as missing, even though the end time 20 is filled in.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "開始時刻") }, NewEvent(day, 0, day, 20, 0).RegistValid());
            Assert.True(NewEvent(day, null, day, null, 1).IsRegistValid());
            // For an all-day event, a start one day after the end still fails on date order.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0031) }, NewEvent(day.AddDays(1), null, day, null, 1).RegistValid());
        }

        /// <summary>
        /// 予定の背景色：開始日を終了日と同じ日へ移すと、変更の知らせの時点で背景色なしと読める
        /// </summary>
        [Fact]
        public void StartDateMovedOntoEndDay_BackgroundReadsTheNewDate()
        {
            var day = new DateTime(2026, 12, 14);
            var tEvent = NewEvent(day.AddDays(-1), 10, day, 11, 0);
            tEvent.HasWritePermission = true;
            bool? shown = null;
            // The handler records the value at the moment the notification fires. Assert.False
            // fails on a null bool?, so it passes only if the notification was raised and the
            // property already reads false by then.
            tEvent.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(EventsSchedules.IsVisibilityBackgroundColor)) shown = tEvent.IsVisibilityBackgroundColor; };

            tEvent.EventDateStart = day;
            Assert.False(shown);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 顧客検索パターン（V_2_2）の保存と一覧（V_2_1）、スケジュール登録（X_2）の登録と、登録可否を決める日時の規則
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaVWXTests
    {
        public AreaVWXTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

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
        /// V_2_2：画面が組むのと同じ形で保存したパターンが、V_2_1 の名称での絞り込みにそれだけが出る
        /// </summary>
        [Fact]
        public async Task CustomerConditionSave_ListedByItsName()
        {
            var services = new CustomerConditionsService();
            var param = "{\"search_name\":\"V_2_2確認\",\"description\":\"\",\"m_own_company_staff_id\":1,\"details\":[{\"condition_number\":1,\"conjunction\":\"\",\"previous_parenthesis\":\"\",\"item\":1,\"comparing_value_3\":\"1\",\"comparing_value_1\":\"東京\",\"comparing_value_2\":\"\",\"after_parenthesis\":\"\"}]}";

            Assert.True((await services.PostCustomerCondition(param)).StatusCode < 300);
            await services.PostCustomerCondition(param.Replace("V_2_2確認", "別パターン"));

            var list = await services.GetCustomerConditionAllAsync(new t_customer_condition_basesCondition { search_name = "V_2_2確認" }, 0);
            var saved = Assert.Single(JsonConvert.DeserializeObject<List<t_customer_condition_bases>>(list.ResponseBody));
            Assert.Equal(1, saved.m_own_company_staff_id);
        }

        /// <summary>
        /// X_2：登録した予定は、予定一覧から時刻とともに読める
        /// </summary>
        [Fact]
        public async Task EventSave_IsReadBackWithItsTimes()
        {
            var day = new DateTime(2036, 5, 12);
            var tEvent = NewEvent(day, 10, day, 11, 0);
            tEvent.event_title = "X_2登録確認";

            Assert.Equal(200, (await EventServices.PostEvents(tEvent)).StatusCode);

            // 画面の期間取得（GetEvents）は件数上限を WPF から読むため、同じ一覧を上限0で読む
            var read = await new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_events", new Dictionary<string, string> { { "event_title", "X_2登録確認" } }, 0);
            var events = EventServices.EventsToSchedules(JsonConvert.DeserializeObject<List<t_events>>(read.ResponseBody));
            var saved = Assert.Single(events, e => e.event_title == "X_2登録確認");
            Assert.Equal(10, saved.event_time_start);
        }

        /// <summary>
        /// 時刻指定：開始と終了が同じならE0124、開始が後ならE0031、前なら登録できる
        /// </summary>
        [Fact]
        public void TimedEvent_StartMustBeBeforeEnd()
        {
            var day = new DateTime(2026, 12, 14);

            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0124) }, NewEvent(day, 20, day, 20, 0).RegistValid());
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0031) }, NewEvent(day, 21, day, 20, 0).RegistValid());
            Assert.True(NewEvent(day, 20, day, 21, 0).IsRegistValid());
        }

        /// <summary>
        /// 時刻指定：時刻0は未入力扱い。終日なら時刻は不要で、同じ日は通り、開始日が後ならE0031
        /// </summary>
        [Fact]
        public void Times_RequiredOnlyForTimedEvents_AllDayChecksDateOrder()
        {
            var day = new DateTime(2026, 12, 14);

            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "開始時刻") }, NewEvent(day, 0, day, 20, 0).RegistValid());
            Assert.True(NewEvent(day, null, day, null, 1).IsRegistValid());
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0031) }, NewEvent(day.AddDays(1), null, day, null, 1).RegistValid());
        }
    }
}

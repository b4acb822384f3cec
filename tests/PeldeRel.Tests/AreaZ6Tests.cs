using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 固定帳票（Z_6_1／Z_6_2）：印刷・出力のあとに帳票データ取得と印刷時刻更新がViewModelから呼ぶサービスを、
    /// Web APIの代役に対して通す。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaZ6Tests
    {
        public AreaZ6Tests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// 見積書（A_1）を印刷すると、印刷した伝票に印刷時刻が記録され、帳票データにも表れる
        /// </summary>
        [Fact]
        public async Task EstimatePrint_RecordsPrintTimeOnThePrintedSlip()
        {
            var created = await new ExcuteHttpClient().PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_project_slip_headers",
                new Dictionary<string, string> { { "slip_type", "1" }, { "slip_no", "Z6-T01" } });
            int id = (int)JObject.Parse(created.ResponseBody)["id"];
            var services = new ReportServices();

            Assert.True(await services.UpdatePrintTimeAsync(ReportTypes.A_1ProjectSlipEstimateReport, new List<int> { id }));

            var report = await services.GetAllAsync(ReportTypes.A_1ProjectSlipEstimateReport, new Dictionary<string, string>());
            Assert.Equal(200, report.StatusCode);
            var row = JsonConvert.DeserializeObject<DataTable>(report.ResponseBody).AsEnumerable().Single(r => r["id"].ToString() == id.ToString());
            Assert.False(row.IsNull("print_time"));
        }
    }
}

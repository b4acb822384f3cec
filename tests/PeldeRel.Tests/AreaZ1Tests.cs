using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 領域Z（その1）：検索ダイアログ（Z_2_x、Z_4_1）、システム設定（Z_1_2）、メール送信の確認（Z_8）の
    /// 各画面がViewModelから呼ぶサービスを、Web APIの代役に対して通す。
    /// 件数の上限は画面のログイン情報から読まれるため、テストでは上限0（上限なし）を渡す。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaZ1Tests
    {
        public AreaZ1Tests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// Z_2_2 取引先担当者検索：担当者コードで絞り込み、総件数も返る
        /// </summary>
        [Fact]
        public void SupplierStaffSearch_FiltersByStaffCode()
        {
            var result = new SupplierStaffsServices().GetSupplierStaffsListAsync(new m_supplier_staffsCondition { staff_cd = "01" }, 0, 0).Result;

            Assert.Equal(200, result.StatusCode);
            var list = JsonConvert.DeserializeObject<List<m_supplier_staffs>>(result.ResponseBody);
            Assert.Equal(new[] { "01" }, list.Select(x => x.staff_cd).ToArray());
            Assert.Equal(1, result.TotalCount);
        }

        /// <summary>
        /// Z_2_7 集計区分検索：名称種類の一致するものだけが返る（Z_2_8、Z_2_9も同じ形）
        /// </summary>
        [Fact]
        public void CategoryNameSearch_ReturnsOnlyTheAskedNameType()
        {
            var result = new CategoryNamesServices().GetCategoryNamesAllAsync(1, 0).Result;

            Assert.Equal(200, result.StatusCode);
            var list = JsonConvert.DeserializeObject<List<m_category_names>>(result.ResponseBody);
            Assert.NotEmpty(list);
            Assert.All(list, x => Assert.Equal(1, x.name_type));
            Assert.Empty(JsonConvert.DeserializeObject<List<m_category_names>>(new CategoryNamesServices().GetCategoryNamesAllAsync(9, 0).Result.ResponseBody));
        }

        /// <summary>
        /// Z_2_11 銀行検索：全件
        /// </summary>
        [Fact]
        public void BankSearch_ListsTheBanks()
        {
            var result = new BankServices().GetBanksAsync(0).Result;

            Assert.Equal(200, result.StatusCode);
            Assert.Equal(2, JsonConvert.DeserializeObject<List<m_banks>>(result.ResponseBody).Count);
        }

        /// <summary>
        /// Z_4_1 郵便番号検索：郵便番号の前方一致で絞り込む
        /// </summary>
        [Fact]
        public void PostalCodeSearch_FiltersByCodePrefix()
        {
            var result = new PostalCodesServices().GetPostalCodesAsync(new PostalCodeCondition { postal_code = "53" }, 0).Result;

            Assert.Equal(200, result.StatusCode);
            var list = JsonConvert.DeserializeObject<List<m_postal_codes>>(result.ResponseBody);
            Assert.Equal(new[] { "5300001" }, list.Select(x => x.postal_code).ToArray());
        }

        /// <summary>
        /// Z_8 メール送信の確認：送信すると、対象の電子保存情報に宛先・件名が入り送信済になる
        /// </summary>
        [Fact]
        public void MailSend_MarksTheStoredDocumentSent()
        {
            // ElectricStorageService はアセンブリ内部のクラスのため、画面と同じメソッドをリフレクションで呼ぶ
            var type = typeof(BaseService).Assembly.GetType("PeldeRel.Service.ElectricStorageService");
            var service = System.Activator.CreateInstance(type, true);
            System.Func<t_electric_storages, ApiResultModel> post = m => ((Task<ApiResultModel>)type.GetMethod("PostElectricStorageAsync").Invoke(service, new object[] { m })).Result;
            var entry = post(new t_electric_storages { s3_path = "JVBERi0xLjQ=" });
            Assert.Equal(200, entry.StatusCode);
            var id = (int)JObject.Parse(entry.ResponseBody)["id"];

            var sent = post(new t_electric_storages { id = id, to_mail_address = "sato@example.com", mail_title = "請求書", send_status = 2 });

            Assert.Equal(200, sent.StatusCode);
            var read = new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_electric_storages/pdf", new Dictionary<string, string> { { "id", id.ToString() } }, 0).Result;
            var document = JObject.Parse(read.ResponseBody);
            Assert.Equal(2, (int)document["send_status"]);
            Assert.Equal("sato@example.com", (string)document["to_mail_address"]);
        }

        /// <summary>
        /// Z_1_2 システム設定：保存した名称が次の取得で返る
        /// </summary>
        [Fact]
        public void SystemSettingSave_IsReadBack()
        {
            var read = new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_system_settings", null, 0).Result;
            var setting = JsonConvert.DeserializeObject<List<m_system_settings>>(read.ResponseBody).First();
            setting.cost_tab_name1 = "資材費";
            // 原価機能1はプランの確認で画面のログイン情報（WPF）を読むため、0で送る
            setting.cost_function_flag = 0;

            var saved = new SystemSettingsServices().PostSystemSettings(setting, false).Result;

            Assert.True(saved.StatusCode < 400, saved.ErrorMessage);
            read = new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_system_settings", null, 0).Result;
            Assert.Equal("資材費", JsonConvert.DeserializeObject<List<m_system_settings>>(read.ResponseBody).First().cost_tab_name1);
        }

        /// <summary>
        /// Z_1_2 システム設定：名称が空では保存できない（保存前のチェック）
        /// </summary>
        [Fact]
        public void SystemSettingCheck_RejectsAnEmptyAggregateName()
        {
            var read = new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_system_settings", null, 0).Result;
            var setting = JsonConvert.DeserializeObject<List<m_system_settings>>(read.ResponseBody).First();
            Assert.Empty(setting.RegistValid());

            setting.slip_header_aggregate_name1 = "";

            Assert.Single(setting.RegistValid());
        }
    }
}

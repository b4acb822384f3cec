/*
 * Runs the services that the Z-area screens call against the shared test server and checks the
 * status codes and JSON bodies that come back. Each test builds a condition or model object, calls
 * the service, and blocks on .Result. It then deserializes ResponseBody into model lists and
 * compares codes or names. The constructor puts credentials and an access token into static WebApi
 * fields, so every test in the collection shares that state. Several tests create records or
 * change settings on the server, so their expectations depend on the rows the server already
 * holds. Internal service classes are reached by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.ViewModels;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 領域Z（その1）：検索ダイアログ（Z_2_x、Z_3_x、Z_4_1）、設定（Z_1_1、Z_1_2、Z_1_3）、データ取込（Z_1_5）、メール送信の確認（Z_8）の
    /// 各画面がViewModelから呼ぶサービスを、Web APIの代役に対して通す。
    /// 件数の上限は画面のログイン情報から読まれるため、テストでは上限0（上限なし）を渡す。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaZ1Tests
    {
        /// <summary>
        /// xUnit builds a fresh instance for every test, so this runs before each test and fetches
        /// a new token each time.
        /// </summary>
        public AreaZ1Tests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // GetToken is waited on synchronously. The token goes into a static field, so it is
            // shared by every service and client created during the test.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// Z_2_2 取引先担当者検索：担当者コードで絞り込み、総件数も返る
        /// </summary>
        [Fact]
        public void SupplierStaffSearch_FiltersByStaffCode()
        {
            // Only staff_cd is set. Both the single "01" row and the TotalCount of 1 depend on the
            // staff rows the server already holds.
            var result = new SupplierStaffsServices().GetSupplierStaffsListAsync(new m_supplier_staffsCondition { staff_cd = "01" }, 0, 0).Result;

            // Checking the status first makes a failed call show up as a status mismatch, not as a
            // deserialization error.
            Assert.Equal(200, result.StatusCode);
            var list = JsonConvert.DeserializeObject<List<m_supplier_staffs>>(result.ResponseBody);
            Assert.Equal(new[] { "01" }, list.Select(x => x.staff_cd).ToArray());
            // TotalCount is a separate field of the result from the body, so the row list and the
            // count must both show one match.
            Assert.Equal(1, result.TotalCount);
        }

        /// <summary>
        /// Z_2_2 取引先担当者検索・Z_2_6 自社担当者検索の「無効を含む」：有効の担当者も無効の担当者も返る
        /// </summary>
        [Fact]
        public void StaffSearch_IncludeInvalid_GivesValidAndInvalid()
        {
            // The two staff rows differ only in invalid_flag (default vs 1), so a search that
            // dropped flagged rows would return Z26A alone.
            var staffs = new List<m_supplier_staffs> { new m_supplier_staffs { staff_cd = "Z26A", staff_name = "有効の担当" }, new m_supplier_staffs { staff_cd = "Z26B", staff_name = "無効の担当", invalid_flag = 1 } };
            // The supplier is posted together with its staff list. The response body is a JSON
            // object whose "id" identifies the new supplier.
            var created = new SupplierServices().PostSupplierAsync(new m_suppliers_detail { supplier_cd = "900226", supplier_name = "無効担当商事", supplier_type = 1, supplier_flag = 1, m_supplier_staffs = staffs }).Result;
            var id = (int)JObject.Parse(created.ResponseBody)["id"];

            // Filtering by the new supplier's id limits the rows to these two. The third argument
            // is 1 here, where the single-code search above passes 0. Both codes are expected, in
            // the order Z26A then Z26B.
            var result = new SupplierStaffsServices().GetSupplierStaffsListAsync(new m_supplier_staffsCondition { m_supplier_id = id }, 0, 1).Result;
            Assert.Equal(new[] { "Z26A", "Z26B" }, JsonConvert.DeserializeObject<List<m_supplier_staffs>>(result.ResponseBody).Select(x => x.staff_cd).ToArray());
            // The own-company search is called with the same third argument of 1. Contains checks
            // only membership, so other matching rows don't fail the test.
            var own = new OwnCompanyStaffServices().GetOwnCompanyStaffsListAsync(new m_own_company_staffsCondition { staff_cd = "0001" }, 0, 1).Result;
            Assert.Contains("0001", JsonConvert.DeserializeObject<List<m_own_company_staffs>>(own.ResponseBody).Select(x => x.staff_cd));
        }

        /// <summary>
        /// Z_2_7 集計区分検索：名称種類の一致するものだけが返る
        /// </summary>
        [Fact]
        public void CategoryNameSearch_ReturnsOnlyTheAskedNameType()
        {
            // Name type 1 is asked for first. The second call with type 9 must come back empty, so
            // an unknown type filters everything out rather than being ignored.
            var result = new CategoryNamesServices().GetCategoryNamesAllAsync(1, 0).Result;

            Assert.Equal(200, result.StatusCode);
            var list = JsonConvert.DeserializeObject<List<m_category_names>>(result.ResponseBody);
            // Assert.All passes on an empty list, so this NotEmpty check is what gives the next
            // line meaning.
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
            // The expected count of 2 ties the test to the bank rows held by the server.
            Assert.Equal(2, JsonConvert.DeserializeObject<List<m_banks>>(result.ResponseBody).Count);
        }

        /// <summary>
        /// Z_4_1 郵便番号検索：郵便番号の前方一致で絞り込む
        /// </summary>
        [Fact]
        public void PostalCodeSearch_FiltersByCodePrefix()
        {
            // The prefix "53" must match exactly one stored code, 5300001.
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
            // Passing true lets CreateInstance use a non-public constructor. If the type name does
            // not resolve, GetType returns null and CreateInstance throws.
            var service = System.Activator.CreateInstance(type, true);
            // Invoke returns object, so the result is cast to Task<ApiResultModel> and waited on.
            System.Func<t_electric_storages, ApiResultModel> post = m => ((Task<ApiResultModel>)type.GetMethod("PostElectricStorageAsync").Invoke(service, new object[] { m })).Result;
            // The first post carries no id, so it creates an entry. Its response is a JSON array,
            // and Single requires exactly one element in it.
            var entry = post(new t_electric_storages { s3_path = "JVBERi0xLjQ=" });
            Assert.Equal(200, entry.StatusCode);
            var id = (int)JArray.Parse(entry.ResponseBody).Single()["id"];

            // The same post method is reused with the id. Recipient, title and send_status 2
            // together represent the sent state.
            var sent = post(new t_electric_storages { id = id, to_mail_address = "sato@example.com", mail_title = "請求書", send_status = 2 });

            Assert.Equal(200, sent.StatusCode);
            // The read-back goes to the pdf endpoint with the id as a query value. That endpoint
            // returns a single object, so the body is parsed with JObject rather than JArray.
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
            // The endpoint returns a list. The settings tests all take its first row, so they all
            // work on the same stored settings.
            var read = new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_system_settings", null, 0).Result;
            var setting = JsonConvert.DeserializeObject<List<m_system_settings>>(read.ResponseBody).First();
            setting.cost_tab_name1 = "資材費";
            // 原価機能1はプランの確認で画面のログイン情報（WPF）を読むため、0で送る
            setting.cost_function_flag = 0;

            // Any status below 400 counts as saved, and ErrorMessage becomes the failure text.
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
            // This baseline shows that the stored row passes the checks as it is. The one error
            // after blanking can then be traced to that field alone.
            Assert.Empty(setting.RegistValid());

            setting.slip_header_aggregate_name1 = "";

            // Single means exactly one message. A blank name that broke two rules would fail this
            // check.
            Assert.Single(setting.RegistValid());
        }

        /// <summary>
        /// Z_1_2 システム設定：原価タブ名称1が空では保存できない（保存前のチェック）
        /// </summary>
        [Fact]
        public void SystemSettingCheck_RejectsAnEmptyCostTabName()
        {
            var read = new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_system_settings", null, 0).Result;
            var setting = JsonConvert.DeserializeObject<List<m_system_settings>>(read.ResponseBody).First();

            // Exactly one error is expected, which assumes the rest of the stored row is valid, as
            // the previous test checks.
            setting.cost_tab_name1 = "";

            Assert.Single(setting.RegistValid());
        }

        /// <summary>
        /// Z_2_3 商品検索（区分を固定しない場合の単価掛率の検索）：本登録の商品のうち、廃番でないものだけが返る
        /// </summary>
        [Fact]
        public void ProductSearch_PriceRatePath_LeavesOutDiscontinued()
        {
            var service = new ProductsServices();
            // The two products differ only in code, name and discontinued_flag. Leaving out Z23002
            // can therefore only come from the flag.
            Assert.True(service.PostProducts(new m_productsCondition { product_cd = "Z23001", product_name = "試験石膏板", m_variety_id = 1, sale_flag = 1, purchase_flag = 1, status = 1, discontinued_flag = 0 }, new m_product_price_matrixesCondition(), false).Result.StatusCode < 400);
            Assert.True(service.PostProducts(new m_productsCondition { product_cd = "Z23002", product_name = "試験廃番板", m_variety_id = 1, sale_flag = 1, purchase_flag = 1, status = 1, discontinued_flag = 1 }, new m_product_price_matrixesCondition(), false).Result.StatusCode < 400);

            // 画面は検索のたびにステータス1（本登録）を条件に入れる
            var result = service.GetProductPriceRatesAsync(new m_productsCondition { product_cd = "Z230", status = 1 }, 0).Result;

            Assert.Equal(200, result.StatusCode);
            // The code "Z230" matches both new products, yet only Z23001 is expected.
            Assert.Equal(new[] { "Z23001" }, JsonConvert.DeserializeObject<List<m_products>>(result.ResponseBody).Select(x => x.product_cd).ToArray());
        }

        /// <summary>
        /// Z_2_5 品種検索：品種タイプと名称の一部で絞り込む
        /// </summary>
        [Fact]
        public void VarietySearch_FiltersByTypeAndNamePart()
        {
            // Type 1 together with the name part "設" must leave only 設備 in the server's data.
            var result = new VarietiesServices().GetVarietiesListAsync(new m_varietiesCondition { variety_type = 1, variety_name = "設" }, 0).Result;

            Assert.Equal(200, result.StatusCode);
            Assert.Equal(new[] { "設備" }, JsonConvert.DeserializeObject<List<m_varieties>>(result.ResponseBody).Select(x => x.variety_name).ToArray());
        }

        /// <summary>
        /// Z_2_8 システム関連・Z_2_9 顧客関連・Z_2_13 見出名称の検索：名称種類の一致するものだけが表示順に返る
        /// </summary>
        [Fact]
        public void NameLookups_ReturnOnlyTheAskedNameType_InOrder()
        {
            var system = new SystemNamesServices().GetSystemNamesAllAsync(1, 0).Result;
            // Array equality compares order too, so this is the check that the rows come back in
            // display order.
            Assert.Equal(new[] { "現金", "振込" }, JsonConvert.DeserializeObject<List<m_system_names>>(system.ResponseBody).Select(x => x.name_value).ToArray());
            Assert.Equal(new[] { "手数料" }, JsonConvert.DeserializeObject<List<m_system_names>>(new SystemNamesServices().GetSystemNamesAllAsync(2, 0).Result.ResponseBody).Select(x => x.name_value).ToArray());

            Assert.Equal(new[] { "元請" }, JsonConvert.DeserializeObject<List<m_client_names>>(new ClientNamesServices().GetClientNamesAllAsync(1, 0).Result.ResponseBody).Select(x => x.name_value).ToArray());
            // An empty list is expected for type 2 of client names, and likewise for headline
            // names below.
            Assert.Empty(JsonConvert.DeserializeObject<List<m_client_names>>(new ClientNamesServices().GetClientNamesAllAsync(2, 0).Result.ResponseBody));

            Assert.Equal(new[] { "見積書" }, JsonConvert.DeserializeObject<List<m_headline_names>>(new HeadLineNamesServices().GetHeadLineNamesAllAsync(1, 0).Result.ResponseBody).Select(x => x.name_value).ToArray());
            Assert.Empty(JsonConvert.DeserializeObject<List<m_headline_names>>(new HeadLineNamesServices().GetHeadLineNamesAllAsync(2, 0).Result.ResponseBody));
        }

        /// <summary>
        /// Z_3_1 案件検索：選んだ状態の案件だけが返る
        /// </summary>
        [Fact]
        public void ProjectSearch_FiltersByStatus()
        {
            var services = new ProjectBaseServices();
            // Both projects share the "Z31試験" name part and differ in status (1 and 3).
            Assert.Equal(200, services.PostProjectBaseAsync(new ProjectBases { project_code = "Z31-T01", project_name = "Z31試験 見積", status = 1 }).Result.StatusCode);
            Assert.Equal(200, services.PostProjectBaseAsync(new ProjectBases { project_code = "Z31-T02", project_name = "Z31試験 受注", status = 3 }).Result.StatusCode);

            // The name part matches both new projects, so the status of 3 is what leaves only the
            // 受注 one.
            var result = services.GetProjectBasesConditionAsync(new t_project_basesCondition { project_name = "Z31試験", status = 3 }, 0).Result;

            Assert.Equal(200, result.StatusCode);
            Assert.Equal(new[] { "Z31試験 受注" }, JsonConvert.DeserializeObject<List<t_project_bases>>(result.ResponseBody).Select(x => x.project_name).ToArray());
        }

        /// <summary>
        /// Z_3_2 購買検索：選んだ状態の購買だけが返る
        /// </summary>
        [Fact]
        public void PurchaseSearch_FiltersByStatus()
        {
            var services = new PurchaseBaseServices();
            // Both purchases point to supplier id 2 and share the "Z32-" code prefix, with
            // statuses 1 and 4.
            Assert.Equal(200, services.PostPurchaseBase(new PurchaseBases { purchase_code = "Z32-T01", purchase_name = "Z32試験 発注", status = 1, m_supplier_id = 2 }).Result.StatusCode);
            Assert.Equal(200, services.PostPurchaseBase(new PurchaseBases { purchase_code = "Z32-T02", purchase_name = "Z32試験 仕入", status = 4, m_supplier_id = 2 }).Result.StatusCode);

            var result = services.GetPurchaseBasesConditionAsync(new t_purchase_basesCondition { purchase_code = "Z32-", status = 4 }, 0).Result;

            Assert.Equal(200, result.StatusCode);
            Assert.Equal(new[] { "Z32試験 仕入" }, JsonConvert.DeserializeObject<List<t_purchase_bases>>(result.ResponseBody).Select(x => x.purchase_name).ToArray());
        }

        /// <summary>
        /// Z_1_1 オプション設定：保存したテーマと明細項目の表示が、次のログイン情報（auth/me）に返る
        /// </summary>
        [Fact]
        public void OptionSettingSave_IsReadBackWithTheLoginInfo()
        {
            var option = ReadMe().m_option_setting;
            // The original theme and remark flag are kept so they can be written back after the
            // checks.
            var (theme, remark) = (option.theme, option.m_slip_item_remark_flag);
            option.theme = 2;
            option.m_slip_item_remark_flag = false;

            // The option object taken from auth/me is changed in place and posted as it is.
            var saved = CallInternal("OptionSettingServices", "PostOptionSettingsByOrKeyAsync", option);

            Assert.True(saved.StatusCode < 400, saved.ErrorMessage);
            var read = ReadMe().m_option_setting;
            Assert.Equal(2, read.theme);
            Assert.False(read.m_slip_item_remark_flag);
            // 他のテストが読むログイン情報を元に戻す
            (option.theme, option.m_slip_item_remark_flag) = (theme, remark);
            // Writing back the saved values restores the login info that other tests read.
            CallInternal("OptionSettingServices", "PostOptionSettingsByOrKeyAsync", option);
        }

        /// <summary>アセンブリ内部のサービスの、画面と同じメソッドをリフレクションで呼ぶ</summary>
        private static ApiResultModel CallInternal(string service, string method, params object[] args)
        {
            // The full type name is built from the namespace prefix. GetMethod finds the method by
            // name alone, so an overloaded name throws AmbiguousMatchException.
            var type = typeof(BaseService).Assembly.GetType("PeldeRel.Service." + service);
            // A new instance is created for each call, and args are passed through to the method
            // unchanged.
            return ((Task<ApiResultModel>)type.GetMethod(method).Invoke(System.Activator.CreateInstance(type, true), args)).Result;
        }

        private static m_login_users ReadMe()
        {
            // The auth/me body is deserialized straight into m_login_users, including its option
            // setting and staff connections.
            return JsonConvert.DeserializeObject<m_login_users>(new ExcuteHttpClient().GetDataListAsync(WebApi.server + "/api/v1/auth/me", null, 0).Result.ResponseBody);
        }

        /// <summary>
        /// Z_1_3 ユーザー設定の読込：サインインした利用者を id で読むと、auth/me と同じ担当者の紐付けが付き、画面はその先頭の担当者を読む
        /// </summary>
        [Fact]
        public void UserSettingLoad_GivesTheUsersStaffConnection()
        {
            var me = ReadMe();

            // LoginUsersServices.GetLoginUsersAsync と同じアドレス（件数の上限は画面のログイン情報から読まれるため0）
            var result = new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_login_users/" + me.id, new Dictionary<string, string>(), 0).Result;

            Assert.Equal(200, result.StatusCode);
            var keyinfo = JsonConvert.DeserializeObject<m_login_users>(result.ResponseBody);
            // First on the auth/me side throws if the signed-in user has no connection.
            // FirstOrDefault with ?. on the other side gives null, so a missing connection there
            // fails as a mismatch.
            Assert.Equal(me.m_login_user_connections.First().m_own_company_staff_id, keyinfo.m_login_user_connections.FirstOrDefault()?.m_own_company_staff_id);
        }

        /// <summary>
        /// Z_1_3 ユーザー設定：画面の入力を登録モデルに写して送ると、今のパスワードが違えば422で変わらず、
        /// 合えば新しいパスワードに変わってそのパスワードでログインできる
        /// </summary>
        [Fact]
        public void UserSettingSave_ChangesThePassword_OnlyWithTheCurrentOne()
        {
            var services = new LoginUsersServices();
            // The new user starts with the password Before123.
            var created = services.PostLoginUsersAsync(new m_login_users { login_id = "z13_user", login_user_name = "ユーザー設定", password = "Before123" }).Result;
            Assert.Equal(200, created.StatusCode);
            // password_old is wrong on purpose for the first attempt.
            var input = new m_login_users_setting { id = (int)JObject.Parse(created.ResponseBody)["id"], login_id = "z13_user", login_user_name = "ユーザー設定", password_old = "Wrong1234", password = "After1234", password_check = "After1234" };
            // The input checks pass even with the wrong current password, so the rejection below
            // must come from the server.
            Assert.Empty(input.RegistValid());
            // Z_1_3ViewModel.LoginUsersSave と同じく写し、担当者がなければ0で送る
            var model = new m_login_users();
            // DeepCopy moves the screen fields into the model. A null staff id is then replaced
            // with 0.
            DeepCopyHelper.DeepCopy(input, model);
            model.own_company_staff_id = model.own_company_staff_id ?? 0;

            Assert.Equal(422, services.PostLoginUsersAsyncForZ_1_3(model).Result.StatusCode);
            // No token for the new password confirms that the rejected request left the password
            // unchanged.
            Assert.Null(WebApi.GetToken("z13_user", "After1234", null).Result.access_token);

            model.password_old = "Before123";
            // The same model is resent with only password_old corrected.
            Assert.Equal(200, services.PostLoginUsersAsyncForZ_1_3(model).Result.StatusCode);
            Assert.NotNull(WebApi.GetToken("z13_user", "After1234", null).Result.access_token);
        }

        /// <summary>
        /// Z_1_3 ユーザー設定の入力規則：パスワードを変えるときは今のパスワードと一致する確認用が要り、
        /// 秘密の質問と答えは3組すべて入れるか、すべて空けるか
        /// </summary>
        [Fact]
        public void UserSettingRules_PasswordTrio_AndAllOrNoSecretQuestions()
        {
            Assert.Empty(new m_login_users_setting { staff_cd = "0001" }.RegistValid());
            // A new password and matching confirmation without the current password give exactly
            // one error. A confirmation that does not match, on the next line, also gives one.
            Assert.Single(new m_login_users_setting { password = "After1234", password_check = "After1234" }.RegistValid());
            Assert.Single(new m_login_users_setting { password_old = "Before123", password = "After1234", password_check = "After1235" }.RegistValid());

            var secrets = new m_login_users_setting { secret_question_1 = 1, secret_answer_1 = "さくら", secret_question_2 = 2, secret_answer_2 = "東京" };
            // Filling two of the three question-and-answer pairs gives exactly one error. Filling
            // the third pair, below, clears it.
            Assert.Single(secrets.SecretQuestionAndAnswerValidation());
            secrets.secret_question_3 = 3;
            secrets.secret_answer_3 = "青";
            Assert.Empty(secrets.SecretQuestionAndAnswerValidation());
        }

        /// <summary>
        /// Z_1_3 ユーザー設定の入力規則：秘密の質問が3つとも未選択（0）なら登録できる
        /// </summary>
        [Fact]
        public void UserSettingRules_UnselectedSecretQuestions_CanBeRegistered()
        {
            // A value of 0 counts as not selected, so three zeros are treated the same as leaving
            // all the pairs empty.
            Assert.Empty(new m_login_users_setting { secret_question_1 = 0, secret_question_2 = 0, secret_question_3 = 0 }.RegistValid());
        }

        /// <summary>
        /// Z_1_5 データ取込（品種）：コードのある行は登録され、コードのない行はエラー行で返る。
        /// 画面は成功件数を「件数 − エラー件数」で出すため、件数は送った全行
        /// </summary>
        [Fact]
        public void DataImport_Varieties_SavesKeyedRows_CountsEveryRow()
        {
            var rows = new List<m_varieties_import>
            {
                new m_varieties_import { variety_type = 2, variety_code = "Z15", variety_name = "取込品種" },
                new m_varieties_import { variety_type = 2, variety_name = "コードなし" },
            };
            // The import kind is wrapped in EnumHolder, and the rows are sent as one JSON string.
            var result = CallInternal("DataImportServices", "PostDataImportByOrKeyAsync", new EnumHolder<DataImportEnum>(DataImportEnum.Varieties), JsonConvert.SerializeObject(rows));

            Assert.Equal(200, result.StatusCode);
            var counts = JsonConvert.DeserializeObject<DataImportResult>(result.ResponseBody);
            // count is every row sent (2). With row_no [2] the screen shows 2 − 1 = 1 success, and
            // the 2 marks the keyless second row, counted from 1.
            Assert.Equal(2, counts.count);
            Assert.Equal(new[] { 2 }, counts.row_no.ToArray());
            var listed = new VarietiesServices().GetVarietiesListAsync(new m_varietiesCondition { variety_type = 2 }, 0).Result;
            // Only the keyed row is listed under type 2, so the keyless row was not stored and no
            // other type-2 variety is expected.
            Assert.Equal(new[] { "取込品種" }, JsonConvert.DeserializeObject<List<m_varieties>>(listed.ResponseBody).Select(x => x.variety_name).ToArray());
        }

        /// <summary>
        /// Z_2_1 取引先検索：選んだ請求締日の得意先だけが返る（締日は得意先の締日1～3のいずれか）
        /// </summary>
        [Fact]
        public void SupplierSearch_FiltersByBillingClosingDay()
        {
            var service = new SupplierServices();
            // The customer has closing day 1 set to 15. The search below asks for customers
            // closing on the 15th.
            Assert.True(service.PostSupplierAsync(new m_suppliers_detail { supplier_cd = "900211", supplier_name = "十五日締商事", supplier_type = 1, customer_flag = 1, c_closing_date1 = 15, m_supplier_staffs = new List<m_supplier_staffs>() }).Result.StatusCode < 400);

            var result = service.GetSuppliersAllAsync(new m_suppliersCondition { customer_flag = 1, closing_date = 15 }, 0).Result;

            Assert.Equal(200, result.StatusCode);
            // Only 900211 is expected, so no other stored customer may close on the 15th.
            Assert.Equal(new[] { "900211" }, JsonConvert.DeserializeObject<List<m_suppliers>>(result.ResponseBody).Select(x => x.supplier_cd).ToArray());
        }
    }
}

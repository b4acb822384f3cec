using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// マスタ画面（Y）：各画面がViewModelから呼ぶ保存・検索・削除のサービスをWeb APIの代役に対して通し、
    /// 登録可否を決める入力規則を確かめる。他のテストが数える件数を変えないよう、追加したものは同じテストで削除する
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class AreaYTests
    {
        public AreaYTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        private static List<T> Read<T>(ApiResultModel result)
        {
            Assert.True(result.StatusCode < 400, result.ErrorMessage);
            return JsonConvert.DeserializeObject<List<T>>(result.ResponseBody);
        }

        /// <summary>口座・印字の項目は文字列を ToString で送るため、画面で入る値（空）を未設定のものに入れておく</summary>
        private static void FillNullStrings(object model)
        {
            foreach (var p in model.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite && p.GetValue(model) == null))
            {
                p.SetValue(model, "");
            }
        }

        private static int NewId(ApiResultModel result)
        {
            Assert.True(result.StatusCode < 400, result.ErrorMessage);
            return (int)JObject.Parse(result.ResponseBody)["id"];
        }

        /// <summary>
        /// Y_1_1 自社情報：保存した社名が次の取得で返る
        /// </summary>
        [Fact]
        public void OwnCompanySave_IsReadBack()
        {
            var service = new OwnCompanyServices();
            // 取得は上限の引数がなく画面のログイン情報（WPF）を読むため、同じURLを上限0で読む
            var url = ApiSetting.BaseAddress + "/api/v1/m_own_companies";
            var company = JsonConvert.DeserializeObject<m_own_companies>(new ExcuteHttpClient().GetDataListAsync(url, null, 0).Result.ResponseBody);
            company.company_name_1 = "テスト工業株式会社";
            FillNullStrings(company);

            Assert.True(service.PostOwnCompanys(company).Result.StatusCode < 400);

            Assert.Equal("テスト工業株式会社", JsonConvert.DeserializeObject<m_own_companies>(new ExcuteHttpClient().GetDataListAsync(url, null, 0).Result.ResponseBody).company_name_1);
        }

        /// <summary>
        /// Y_1_2_2 自社担当者：登録した担当者が一覧の検索（Y_1_2_1）に出て、削除すると消える
        /// </summary>
        [Fact]
        public void StaffSave_ListedBySearch_DeleteRemovesIt()
        {
            var service = new OwnCompanyStaffServices();
            var id = NewId(service.PostOwnCompanyStaffsByOrKeyAsync(new m_own_company_staffs { staff_cd = "T901", staff_name = "試験 花子", m_department_id = 1 }).Result);
            var condition = new m_own_company_staffsCondition { staff_cd = "T901" };

            Assert.Equal(new int?[] { id }, Read<m_own_company_staffs>(service.GetOwnCompanyStaffsListAsync(condition, 0).Result).Select(x => x.id).ToArray());

            Assert.True(service.DeleteOwnCompanyStaffsAsync(id).Result.StatusCode < 400);
            Assert.Empty(Read<m_own_company_staffs>(service.GetOwnCompanyStaffsListAsync(condition, 0).Result));
        }

        /// <summary>
        /// Y_1_3 部門：保存した名称が一覧の検索（Y_1_3_1）に出る
        /// （新規の部門は id が 0 でも「/0」へ送られ、代役では登録できないため、既存の部門を保存する）
        /// </summary>
        [Fact]
        public void DepartmentSave_ListedBySearch()
        {
            var service = new DepartmentServices();
            var condition = new m_departmentsCondition { department_cd = "002" };
            var department = Read<m_departments>(service.GetDepartmentsListAsync(condition, 0).Result).Single();
            department.department_name = "工事二部";
            FillNullStrings(department);

            Assert.True(service.PostDepartmentsByOrKeyAsync(department).Result.StatusCode < 400);

            Assert.Equal(new[] { "工事二部" }, Read<m_departments>(service.GetDepartmentsListAsync(condition, 0).Result).Select(x => x.department_name).ToArray());
        }

        /// <summary>
        /// Y_2_1_2 取引先：登録した仕入先が一覧の検索（Y_2_1_1）に出て、削除すると消える
        /// </summary>
        [Fact]
        public void PartnerSave_ListedBySearch_DeleteRemovesIt()
        {
            var service = new SupplierServices();
            var id = NewId(service.PostSupplierAsync(new m_suppliers_detail { supplier_cd = "900901", supplier_name = "試験資材株式会社", supplier_type = 1, supplier_flag = 1, m_supplier_staffs = new List<m_supplier_staffs>() }).Result);
            var condition = new m_suppliersCondition { supplier_cd = "900901" };

            Assert.Equal(new int?[] { id }, Read<m_suppliers>(service.GetSuppliersAllAsync(condition, 0).Result).Select(x => x.id).ToArray());

            Assert.True(service.DeleteSuppliersAsync(id).Result.StatusCode < 400);
            Assert.Empty(Read<m_suppliers>(service.GetSuppliersAllAsync(condition, 0).Result));
        }

        /// <summary>
        /// Y_4_1_2 商品（価格マトリックスなし）：登録した商品が一覧の検索（Y_4_1_1）に出て、削除すると消える
        /// </summary>
        [Fact]
        public void ProductSave_ListedBySearch_DeleteRemovesIt()
        {
            var service = new ProductsServices();
            var product = new m_productsCondition { product_cd = "T90001", product_name = "試験合板", m_variety_id = 1, sale_flag = 1, purchase_flag = 1 };
            var id = NewId(service.PostProducts(product, new m_product_price_matrixesCondition(), false).Result);
            var condition = new m_productsCondition { product_cd = "T90001" };

            Assert.Equal(new[] { "試験合板" }, Read<m_products>(service.GetProductsAsync(condition, 0).Result).Select(x => x.product_name).ToArray());

            Assert.True(service.DeleteProductsAsync(id).Result.StatusCode < 400);
            Assert.Empty(Read<m_products>(service.GetProductsAsync(condition, 0).Result));
        }

        /// <summary>
        /// Y_3_1_2 物件：登録した物件が一覧の検索（Y_3_1_1）に出て、削除すると消える
        /// </summary>
        [Fact]
        public void PropertySave_ListedBySearch_DeleteRemovesIt()
        {
            var service = new PropertyServices();
            var id = NewId(service.PostProperties(new m_properties { property_code = "900901", property_name = "試験ビル" }).Result);
            var condition = new m_propertiesCondition { property_code = "900901" };

            Assert.Equal(new int?[] { id }, Read<m_properties>(service.GetPropertyAllAsync(condition, 0).Result).Select(x => x.id).ToArray());

            Assert.True(service.DeletePropertiesAsync(id).Result.StatusCode < 400);
            Assert.Empty(Read<m_properties>(service.GetPropertyAllAsync(condition, 0).Result));
        }

        /// <summary>
        /// Y_1_5_2 銀行：登録した銀行が一覧（Y_1_5_1）に出て、削除すると消える
        /// </summary>
        [Fact]
        public void BankSave_Listed_DeleteRemovesIt()
        {
            var service = new BankServices();
            var id = NewId(service.PostBanksByOrKeyAsync(new m_banks { bank_cd = "9009", bank_name = "試験銀行", branch_cd = "001", branch_name = "本店" }).Result);

            Assert.Contains(Read<m_banks>(service.GetBanksAsync(0).Result), x => x.id == id && x.bank_name == "試験銀行");

            Assert.True(service.DeleteDepartmentstAsync(id).Result.StatusCode < 400);
            Assert.DoesNotContain(Read<m_banks>(service.GetBanksAsync(0).Result), x => x.id == id);
        }

        /// <summary>
        /// 自社担当者（Y_1_2_2）：コードは必須・20文字以下・半角英数字、最初に外れた規則だけを返す
        /// </summary>
        [Theory]
        [InlineData(null, MessageError.E0001, new[] { "担当者コード" })]
        [InlineData("123456789012345678901", MessageError.E0045, new[] { "担当者コード", "1", "20" })]
        [InlineData("担当01", MessageError.E0038, new[] { "担当者コード", "半角英数字" })]
        public void StaffRecord_CodeRules_BlockRegistration(string staffCd, MessageError expected, string[] values)
        {
            var staff = new m_own_company_staffs { staff_cd = staffCd, staff_name = "山田" };

            Assert.False(staff.IsRegistValid());
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(expected, values) }, staff.RegistValid());
        }

        /// <summary>
        /// 自社担当者：任意項目は空なら通り、E-Mailは長さの誤りが書式の誤りに優先する
        /// </summary>
        [Fact]
        public void StaffRecord_OptionalFields_PassWhenEmpty_AndEmailLengthWins()
        {
            var staff = new m_own_company_staffs { staff_cd = "S01", staff_name = "山田" };
            Assert.True(staff.IsRegistValid());

            staff.email = new string('a', 257);
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0045, "E-Mail", "1", "256") }, staff.RegistValid());
        }

        /// <summary>
        /// 物件（Y_3_1_2）：コードと名称は空白だけでも未入力
        /// </summary>
        [Fact]
        public void PropertyRecord_CodeAndName_AreRequired()
        {
            var property = new m_properties { property_code = " ", property_name = "本社ビル" };

            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "物件コード") }, property.RegistValid());
            property.property_code = "P01";
            Assert.True(property.IsRegistValid());
        }

        /// <summary>
        /// 要尺（Y_4_4）：未入力と負の値は保存できず、0は通る
        /// </summary>
        [Fact]
        public void Lengths_MissingOrNegativeWidth_BlocksSave_ZeroPasses()
        {
            var lengths = new m_lengths();
            Assert.Contains(ShowMessage.GetErrorMessage(MessageError.E0001, "クロス-有効巾"), lengths.RegistValid());

            lengths.cr_effective_width = -1;
            Assert.Contains(ShowMessage.GetErrorMessage(MessageError.E0068, "クロス-有効巾は0"), lengths.RegistValid());

            lengths.cr_effective_width = 0;
            Assert.DoesNotContain(lengths.RegistValid(), m => m.Contains("クロス-有効巾"));
        }
    }
}

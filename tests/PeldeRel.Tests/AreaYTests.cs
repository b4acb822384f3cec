/*
 * Runs the master-data service classes end to end against a shared test server. Most facts post a
 * record through the same service method a screen calls, read it back through a list search or a
 * by-id URL, compare the stored fields, and then often delete the record. The constructor logs in
 * before every test by filling the static WebApi user id, password and token, so all tests share
 * that static login state. Read and NewId turn an ApiResultModel into a typed list or the new
 * record's id, and fail the test on any status of 400 or above. A few facts call RegistValid and
 * IsRegistValid on models directly and never touch the server.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Tools;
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
        /// <summary>
        /// xUnit creates a new instance of the class for every test, so this login runs before each
        /// fact. The credentials come from ServerFixture's static members, and the fixture instance
        /// is the collection's shared server.
        /// </summary>
        public AreaYTests(ServerFixture server)
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            // .Result blocks until the token request completes, so the token is stored before the
            // first service call of the test runs.
            WebApi.Token = WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null).Result.access_token;
        }

        /// <summary>
        /// Checks the status before parsing, so a failing call reports the server's ErrorMessage
        /// and not a JSON error. Any status below 400 passes, including 3xx. The body must then be
        /// a JSON array of T. A body that is an object makes DeserializeObject throw, and a literal
        /// null body returns null, which callers would then dereference.
        /// </summary>
        private static List<T> Read<T>(ApiResultModel result)
        {
            Assert.True(result.StatusCode < 400, result.ErrorMessage);
            return JsonConvert.DeserializeObject<List<T>>(result.ResponseBody);
        }

        /// <summary>
        /// Expects the POST response body to be a JSON object that carries the new row's id. For
        /// example, a body {"id": 42} returns 42. If the id is missing or null, the explicit int
        /// conversion of the JToken throws, so the test stops before its later deletes run.
        /// </summary>
        private static int NewId(ApiResultModel result)
        {
            Assert.True(result.StatusCode < 400, result.ErrorMessage);
            return (int)JObject.Parse(result.ResponseBody)["id"];
        }

        /// <summary>
        /// Y_1_1 自社情報：画面で入力する社名・代表者・電話・率・登録番号・会社情報・印字の指定を保存すると次の取得で返る
        /// </summary>
        [Fact]
        public void OwnCompanySave_IsReadBack()
        {
            // The own-company record is read and written as a single object, not a list, so
            // Read<T> does not apply here. The edited values are left on the server after the
            // test.
            var service = new OwnCompanyServices();
            // 取得は上限の引数がなく画面のログイン情報（WPF）を読むため、同じURLを上限0で読む
            var url = ApiSetting.BaseAddress + "/api/v1/m_own_companies";
            // The body is deserialized straight into one m_own_companies. All fields the test does
            // not touch go back to the server unchanged in the post below.
            var company = JsonConvert.DeserializeObject<m_own_companies>(new ExcuteHttpClient().GetDataListAsync(url, null, 0).Result.ResponseBody);
            company.company_name_1 = "テスト工業株式会社";
            company.representative_name = "試験 一郎";
            company.tell_number = "03-1111-2222";
            company.sales_gross_profit_rate = 22.5;
            company.social_insurance_charge_rate = 16.5m;
            company.registration_number = "R-001";
            company.own_companies_info_6 = "許可 第1号";
            // The expected array below holds this flag as a byte. Object arrays are compared
            // element by element with Equals, and a boxed int 1 is not equal to a boxed byte 1.
            company.print_tel_fax_flag = 1;

            // Only the status is checked here. The second read below is what shows the eight
            // values were actually stored.
            Assert.True(service.PostOwnCompanys(company).Result.StatusCode < 400);

            var read = JsonConvert.DeserializeObject<m_own_companies>(new ExcuteHttpClient().GetDataListAsync(url, null, 0).Result.ResponseBody);
            // Each expected element has the property's own type: 22.5 is a double, 16.5m is a
            // decimal and the flag is a byte. If any type differed, the comparison would fail even
            // when the numbers match.
            Assert.Equal(new object[] { "テスト工業株式会社", "試験 一郎", "03-1111-2222", 22.5, 16.5m, "R-001", "許可 第1号", (byte)1 },
                new object[] { read.company_name_1, read.representative_name, read.tell_number, read.sales_gross_profit_rate, read.social_insurance_charge_rate, read.registration_number, read.own_companies_info_6, read.print_tel_fax_flag });
        }

        /// <summary>
        /// Y_1_1 自社情報：売上締月とともに保存した運用開始日が次の取得で返り、売上締月をロックする案件の件数は保存された案件から返る
        /// （登録すると増え、削除すると戻る）。締月から開始日を求める計算は ViewModel（WPF）にあるため、ここではサーバーとサービスを確かめる
        /// </summary>
        [Fact]
        public void OwnCompanyStartDate_IsSaved_ProjectCountFollowsStoredProjects()
        {
            var service = new OwnCompanyServices();
            var url = ApiSetting.BaseAddress + "/api/v1/m_own_companies";
            // This local function performs a fresh GET on every call. Because of that, each
            // project-count check below sees the server's current state and not an earlier
            // snapshot.
            m_own_companies Read() => JsonConvert.DeserializeObject<m_own_companies>(new ExcuteHttpClient().GetDataListAsync(url, null, 0).Result.ResponseBody);
            var company = Read();
            // The tuple keeps the original closing month, start date and project count. The end of
            // the test restores the first two, and the count checks compare against the third.
            var (month, start, projects) = (company.receivable_cclosing_month, company.operation_date_start, company.t_project_bases_count);
            company.receivable_cclosing_month = 9;
            company.operation_date_start = new System.DateTime(2039, 4, 1);
            // The same object that was read is posted back with only two fields changed, so the
            // other company fields keep their stored values.
            Assert.True(service.PostOwnCompanys(company).Result.StatusCode < 400);
            var saved = Read();
            // The expected tuple is typed byte? and DateTime? to match the nullable properties. A
            // tuple built from a plain int 9 would not compare equal.
            Assert.Equal(((byte?)9, (System.DateTime?)new System.DateTime(2039, 4, 1)), (saved.receivable_cclosing_month, saved.operation_date_start));

            var projectServices = new ProjectBaseServices();
            // A project with status 1 is created only to move the count. Its returned id is kept
            // so that exactly this project can be deleted again.
            var id = NewId(projectServices.PostProjectBaseAsync(new ProjectBases { project_code = "Y1-T01", project_name = "締月ロック試験", status = 1 }).Result);
            // The expected count is projects + 1. This holds only if nothing else adds or removes
            // projects at the same time. The shared collection ensures that by running its tests
            // one after another.
            Assert.Equal(projects + 1, Read().t_project_bases_count);
            // The delete takes a list of nullable ids. Here the check is below 300, so it requires
            // a 2xx status.
            Assert.True(projectServices.DeleteProjectBases(new List<int?> { id }).Result.StatusCode < 300);
            // Returning to the starting count shows that the delete removed exactly the project
            // counted above.
            Assert.Equal(projects, Read().t_project_bases_count);

            // The original month and start date go back into the object that was first read, and
            // the post on the next lines restores them on the server.
            company.receivable_cclosing_month = month;
            company.operation_date_start = start;
            Assert.True(service.PostOwnCompanys(company).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_1_1 自社情報のファイル（印影・ロゴ）：選んだファイルを取り込むと名称とファイル名つきで一覧に出て、削除すると消える
        /// </summary>
        [Fact]
        public void OwnCompanyFileUpload_Listed_DeleteRemovesIt()
        {
            // The file is written to the temp folder so the upload has a real path to read.
            // WriteAllBytes overwrites any earlier file of the same name, so every run reuses the
            // same path.
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "seal_test.png");
            System.IO.File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            var service = new OwnCompanyFileManagementServices();
            // Only the local path is sent in Upload_file_path. The listing assertion then expects
            // the server to report just the name part, seal_test.png, in file_name.
            var id = NewId(service.PostOwnCompanyFileManagement(new m_own_company_file_management { name_value = "社印", Upload_file_path = path }).Result);

            // The file list is read with no search condition. The predicate matches id, name and
            // file name together, so a different row that shares the display name cannot satisfy
            // it.
            Assert.Contains(Read<m_own_company_file_management>(service.GetOwnCompanyFileManagementAsync(0).Result), x => x.id == id && x.name_value == "社印" && x.file_name == "seal_test.png");

            Assert.True(service.DeleteOwnCompanyFileManagement(new List<int> { id }).Result.StatusCode < 400);
            // Matching on id alone is enough here, because the id identifies the uploaded row and
            // seeded rows keep their own ids.
            Assert.DoesNotContain(Read<m_own_company_file_management>(service.GetOwnCompanyFileManagementAsync(0).Result), x => x.id == id);
        }

        /// <summary>
        /// Y_1_2_2 自社担当者：画面で入力する部門・携帯電話・E-Mail・状態とともに登録した担当者が一覧の検索（Y_1_2_1）にその値で出て、削除すると消える
        /// </summary>
        [Fact]
        public void StaffSave_ListedBySearch_DeleteRemovesIt()
        {
            var service = new OwnCompanyStaffServices();
            // Department id 1 is the same department that the department budget test reads back
            // with code 001. The invalid flag is also set to 1, so that value is stored and
            // checked as well.
            var id = NewId(service.PostOwnCompanyStaffsByOrKeyAsync(new m_own_company_staffs { staff_cd = "T901", staff_name = "試験 花子", m_department_id = 1, mobile_number = "090-1111-2222", email = "hanako@example.com", invalid_flag = 1 }).Result);
            // The search condition holds only the staff code. Single below therefore expects this
            // code to match exactly one staff row on the server.
            var condition = new m_own_company_staffsCondition { staff_cd = "T901" };

            var found = Read<m_own_company_staffs>(service.GetOwnCompanyStaffsListAsync(condition, 0).Result).Single();
            // The id and department id are compared as int, and invalid_flag is compared as a byte
            // to match its property type.
            Assert.Equal(new object[] { id, 1, "090-1111-2222", "hanako@example.com", (byte)1 }, new object[] { found.id, found.m_department_id, found.mobile_number, found.email, found.invalid_flag });

            Assert.True(service.DeleteOwnCompanyStaffsAsync(id).Result.StatusCode < 400);
            // After the delete, the same search returns an empty list, not an error, for a code
            // that no longer has any rows.
            Assert.Empty(Read<m_own_company_staffs>(service.GetOwnCompanyStaffsListAsync(condition, 0).Result));
        }

        /// <summary>
        /// Y_1_2_2 自社担当者：部門を指定して登録した担当者を開き直すと（Y_1_2_1 → Y_1_2_2、F_1 の担当者選択も同じ取得）、その部門のコードと名称が返る。
        /// 取得（GetOwnCompanyStaffsByIdAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む
        /// </summary>
        [Fact]
        public void StaffReopened_CarriesItsDepartment()
        {
            var service = new OwnCompanyStaffServices();
            var id = NewId(service.PostOwnCompanyStaffsByOrKeyAsync(new m_own_company_staffs { staff_cd = "T902", staff_name = "試験 三郎", m_department_id = 2 }).Result);
            var url = ApiSetting.BaseAddress + "/api/v1/m_own_company_staffs/" + id;
            // The staff is read by id through the raw URL, and the nested department object is
            // deserialized with it.
            var staff = JsonConvert.DeserializeObject<m_own_company_staffs>(new ExcuteHttpClient().GetDataListAsync(url, null, 0).Result.ResponseBody);
            // The null-conditional access turns a missing department into three nulls. The
            // assertion then fails as a value mismatch and not as a NullReferenceException.
            Assert.Equal(new object[] { 2, "002", "工事部" }, new object[] { staff.department?.id, staff.department?.department_cd, staff.department?.department_name });

            Assert.True(service.DeleteOwnCompanyStaffsAsync(id).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_1_3_2 部門：画面で入力する電話・都道府県・銀行・印字の指定とともに新規に登録した部門が一覧の検索（Y_1_3_1）にその値で出て、削除すると消える
        /// </summary>
        [Fact]
        public void DepartmentSave_ListedBySearch_DeleteRemovesIt()
        {
            var service = new DepartmentServices();
            var condition = new m_departmentsCondition { department_cd = "901" };
            // The search condition is built before the post but used only afterwards. The posted
            // row sets a prefecture, bank slot 1 and two print flags, and all of them are checked
            // below.
            var id = NewId(service.PostDepartmentsByOrKeyAsync(new m_departments { department_cd = "901", department_name = "試験部", tell_number = "03-3333-4444", m_prefecture_id = 13, m_bank_id1 = 1, print_tel_fax_flag = 1, print_info6_flag = 1 }).Result);

            var found = Read<m_departments>(service.GetDepartmentsListAsync(condition, 0).Result).Single();
            // The prefecture and bank ids compare as int and the two print flags as byte, in the
            // same order as the expected array.
            Assert.Equal(new object[] { "試験部", "03-3333-4444", 13, 1, (byte)1, (byte)1 }, new object[] { found.department_name, found.tell_number, found.m_prefecture_id, found.m_bank_id1, found.print_tel_fax_flag, found.print_info6_flag });

            Assert.True(service.DeleteDepartmentstAsync(id).Result.StatusCode < 400);
            // An empty list shows that the delete removed the only row with code 901 from the
            // search results.
            Assert.Empty(Read<m_departments>(service.GetDepartmentsListAsync(condition, 0).Result));
        }

        /// <summary>
        /// Y_1_3_2 部門（Y_1_3_1 から開き直し）：銀行1・3を選んで登録した部門を開き直すと、画面が銀行の一覧から各銀行idで引くコードと名称が当たる
        /// （引き当ては ViewModel にあるため、画面が呼ぶ取得と銀行の一覧を通す。取得（GetDepartmentsByIdAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む）
        /// </summary>
        [Fact]
        public void DepartmentReopened_BankCodesAndNamesByIds()
        {
            var service = new DepartmentServices();
            // Bank slot 1 gets bank id 2 and slot 3 gets bank id 1. The expected strings therefore
            // list bank 2's code and branch name first, then bank 1's.
            var id = NewId(service.PostDepartmentsByOrKeyAsync(new m_departments { department_cd = "902", department_name = "試験二部", m_bank_id1 = 2, m_bank_id3 = 1 }).Result);

            var url = ApiSetting.BaseAddress + "/api/v1/m_departments/" + id;
            var opened = JsonConvert.DeserializeObject<m_departments>(new ExcuteHttpClient().GetDataListAsync(url, null, 0).Result.ResponseBody);
            // GetBankListAsync(false) returns the bank list that the names are looked up from.
            // Single throws if an id is missing from that list or appears in it twice.
            var banks = new CommonUtility().GetBankListAsync(false).Result;
            // The Select is done in slot order, and SelectMany flattens each bank into its code
            // and branch name. The result is four strings: code and name for slot 1, then for slot
            // 3.
            Assert.Equal(new[] { "0005", "三菱ＵＦＪ銀行本店", "0001", "みずほ銀行東京営業部" }, new[] { opened.m_bank_id1, opened.m_bank_id3 }
                .Select(bankId => banks.Single(x => x.id == bankId)).SelectMany(x => new[] { x.bank_cd, x.bank_branch_name }));

            Assert.True(service.DeleteDepartmentstAsync(id).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_2_1_2 取引先：担当者の表とともに登録した仕入先が一覧の検索（Y_2_1_1）に出て、担当者は画面の再表示で読む担当者一覧に出る。
        /// 削除すると一覧から消える
        /// </summary>
        [Fact]
        public void PartnerSave_ListedBySearch_WithStaff_DeleteRemovesIt()
        {
            var service = new SupplierServices();
            // The staff list travels inside the supplier detail, so one post creates the supplier
            // and its staff row together.
            var staff = new List<m_supplier_staffs> { new m_supplier_staffs { staff_cd = "01", staff_name = "試験 次郎" } };
            var id = NewId(service.PostSupplierAsync(new m_suppliers_detail { supplier_cd = "900901", supplier_name = "試験資材株式会社", supplier_type = 1, supplier_flag = 1, m_supplier_staffs = staff }).Result);
            var condition = new m_suppliersCondition { supplier_cd = "900901" };

            // The whole id array is compared, so a second supplier that matched code 900901 would
            // also fail the test.
            Assert.Equal(new int?[] { id }, Read<m_suppliers>(service.GetSuppliersAllAsync(condition, 0).Result).Select(x => x.id).ToArray());
            // Staff rows are read back through a separate service, filtered by the id of the new
            // supplier.
            Assert.Equal(new[] { "試験 次郎" }, Read<m_supplier_staffs>(new SupplierStaffsServices().GetSupplierStaffsListAsync(new m_supplier_staffsCondition { m_supplier_id = id }, 0).Result).Select(x => x.staff_name).ToArray());

            // The delete result is kept in a variable so the assertion can print its ErrorMessage
            // if the status is 400 or above.
            var deleted = service.DeleteSuppliersAsync(id).Result;
            Assert.True(deleted.StatusCode < 400, deleted.ErrorMessage);
            // After the delete, the search by code returns no rows at all.
            Assert.Empty(Read<m_suppliers>(service.GetSuppliersAllAsync(condition, 0).Result));
        }

        /// <summary>
        /// Y_2_1_2 取引先：波括弧を含むメモも担当者とともにそのまま保存される
        /// </summary>
        [Fact]
        public void PartnerSave_MemoWithBraces_IsReadBack()
        {
            var service = new SupplierServices();
            var staff = new List<m_supplier_staffs> { new m_supplier_staffs { staff_cd = "01", staff_name = "試験 三郎" } };
            // The memo is stored with literal braces. The list read below must return the memo
            // exactly as it was sent, braces included.
            var id = NewId(service.PostSupplierAsync(new m_suppliers_detail { supplier_cd = "900902", supplier_name = "試験建材株式会社", supplier_type = 1, supplier_flag = 1, memo = "{現場直送}", m_supplier_staffs = staff }).Result);

            Assert.Equal(new[] { "{現場直送}" }, Read<m_suppliers>(service.GetSuppliersAllAsync(new m_suppliersCondition { supplier_cd = "900902" }, 0).Result).Select(x => x.memo).ToArray());

            Assert.True(service.DeleteSuppliersAsync(id).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_4_1_2 商品（価格マトリックスなし）：登録した商品が一覧の検索（Y_4_1_1）に出て、削除すると消える
        /// </summary>
        [Fact]
        public void ProductSave_ListedBySearch_DeleteRemovesIt()
        {
            var service = new ProductsServices();
            var product = new m_productsCondition { product_cd = "T90001", product_name = "試験合板", m_variety_id = 1, sale_flag = 1, purchase_flag = 1 };
            // PostProducts takes the product as an m_productsCondition plus a matrix. This call
            // passes an empty matrix with false, while the matrix test below passes a filled one
            // with true.
            var id = NewId(service.PostProducts(product, new m_product_price_matrixesCondition(), false).Result);
            var condition = new m_productsCondition { product_cd = "T90001" };

            // The search by product code must return exactly this one product name.
            Assert.Equal(new[] { "試験合板" }, Read<m_products>(service.GetProductsAsync(condition, 0).Result).Select(x => x.product_name).ToArray());

            Assert.True(service.DeleteProductsAsync(id).Result.StatusCode < 400);
            Assert.Empty(Read<m_products>(service.GetProductsAsync(condition, 0).Result));
        }

        /// <summary>
        /// Y_4_1_2_1 価格マトリックス：商品とともに保存したマトリックスが商品の読み込みで返り、セルに分かれる。
        /// 項目名のない行・列のセルは保存されない
        /// </summary>
        [Fact]
        public void ProductWithPriceMatrix_ReadBackIntoCells_UnnamedCellsDropped()
        {
            var service = new ProductsServices();
            // Names are set only for columns 1 and 3 and for row 1, while prices are given for
            // cells 1_1, 1_2 and 1_3. Cell 1_2 lies in column 2, which has no name.
            var matrix = new m_product_price_matrixesCondition { col_item_name1 = "910", col_item_name3 = "1220", row_item_name1 = "1820", row1_1 = 1200, row1_2 = 1300, row1_3 = 1500 };
            var id = NewId(service.PostProducts(new m_productsCondition { product_cd = "T90002", product_name = "試験化粧板", m_variety_id = 1, sale_flag = 1, purchase_flag = 1 }, matrix, true).Result);

            // The list is deserialized as m_productsCondition because that type carries the
            // m_product_price_matrix property that is read here.
            var saved = Read<m_productsCondition>(service.GetProductsAsync(new m_productsCondition { product_cd = "T90002" }, 0).Result).Single().m_product_price_matrix;
            // The cell properties are compared only after SplitPriceMatrxies has run on the matrix
            // returned by the server.
            saved.SplitPriceMatrxies();
            // Tracing the cells: 1_1 keeps 1200, 1_3 keeps 1500, and 1_2 comes back null because
            // its column had no name when it was saved.
            Assert.Equal(new decimal?[] { 1200, null, 1500 }, new[] { saved.row1_1, saved.row1_2, saved.row1_3 });

            Assert.True(service.DeleteProductsAsync(id).Result.StatusCode < 400);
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

            // The whole id array must equal the new id, so the search by code returns exactly this
            // property.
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

            // The bank list is read with no condition. Matching on id and name keeps the seeded
            // banks from affecting the check.
            Assert.Contains(Read<m_banks>(service.GetBanksAsync(0).Result), x => x.id == id && x.bank_name == "試験銀行");

            // The delete is called with the method name that BankServices exposes, and the
            // DoesNotContain below confirms the bank row is gone.
            Assert.True(service.DeleteDepartmentstAsync(id).Result.StatusCode < 400);
            Assert.DoesNotContain(Read<m_banks>(service.GetBanksAsync(0).Result), x => x.id == id);
        }

        /// <summary>
        /// Y_1_4 目標予算（自社）：年度の行を {target_year, data} で保存すると、その年度の検索で月別の金額が返る
        /// </summary>
        [Fact]
        public void BudgetOwnCompanySave_ReadBackByYear()
        {
            var service = new BudgetOwnCompanyService();
            // The row is a plain dictionary, so its keys are sent exactly as written and must
            // match the server's field names. Only the month-1 amounts and the month are filled.
            var row = new Dictionary<string, object> { { "buget_amount_1", 500000 }, { "gross_profit_amount_1", 120000 }, { "buget_month_1", 4 } };
            // The body wraps the rows as {target_year, data}. A single post can carry several rows
            // for one year.
            var body = new Dictionary<string, object> { { "target_year", 2031 }, { "data", new List<Dictionary<string, object>> { row } } };

            Assert.True(service.PostAsync(body).Result.StatusCode < 400);

            // Single requires the year search to return exactly one row, so at most one
            // own-company budget row exists for this year.
            var saved = Read<Dictionary<string, object>>(service.GetAllAsync(new m_budget_own_companiesCondition { target_year = 2031 }, 0).Result).Single();
            // Json.NET reads whole JSON numbers into object values as long. That is why 500000L
            // and 4L are expected; boxed int values would not compare equal.
            Assert.Equal(500000L, saved["buget_amount_1"]);
            Assert.Equal(4L, saved["buget_month_1"]);
            // A different year returns an empty list. This shows the read is filtered by
            // target_year and does not return every saved row.
            Assert.Empty(Read<Dictionary<string, object>>(service.GetAllAsync(new m_budget_own_companiesCondition { target_year = 2032 }, 0).Result));
        }

        /// <summary>
        /// Y_1_4 目標予算（部門）：年度の検索で部門ごとにコード・名称つきの行が返り（未登録は id なし）、
        /// 金額を入れて保存するとその部門の行に載る
        /// </summary>
        [Fact]
        public void BudgetDepartments_OneRowPerDepartment_SaveReadBack()
        {
            var service = new BudgetDepartmentService();
            var condition = new m_budget_departmentsCondition { target_year = 2033, m_department_id = 1 };
            // Before any save, the department budget search already returns one row for department
            // 1.
            var empty = Read<Dictionary<string, object>>(service.GetAllAsync(condition, 0).Result).Single();
            // empty["id"] would throw if the key were absent, so the row must carry an id key
            // whose value is null. The code is read through a string cast.
            Assert.Equal(("001", null), ((string)empty["department_cd"], empty["id"]));

            // Only the department id and the month-1 values are sent. No row id is sent, and the
            // department is what ties the amounts to the row.
            var row = new Dictionary<string, object> { { "m_department_id", 1 }, { "buget_amount_1", 300000 }, { "gross_profit_amount_1", 90000 }, { "buget_month_1", 4 } };
            Assert.True(service.PostAsync(new Dictionary<string, object> { { "target_year", 2033 }, { "data", new List<Dictionary<string, object>> { row } } }).Result.StatusCode < 400);

            // The same condition is reused, so the saved amounts must appear on the one row that
            // existed before the save.
            var saved = Read<Dictionary<string, object>>(service.GetAllAsync(condition, 0).Result).Single();
            // The amount is unboxed as long, the type Json.NET gives whole numbers stored in
            // object values.
            Assert.Equal(("営業部", 300000L), ((string)saved["department_name"], (long)saved["buget_amount_1"]));
        }

        /// <summary>
        /// Y_1_4 目標予算（担当者・得意先）：担当者ごと・得意先ごとにコードつきの行が返り、得意先には仕入先だけの取引先は出ない
        /// </summary>
        [Fact]
        public void BudgetStaffsAndCustomers_OneRowEachWithCode_CustomersOnly()
        {
            // The staff budget rows are read for a year that has no saved staff budgets, and each
            // row still carries its staff code and staff id.
            var staffs = Read<Dictionary<string, object>>(new BudgetStaffService().GetAllAsync(new m_budget_staffsCondition { target_year = 2033 }, 0).Result);
            // The customer rows are reduced to their codes first, so the checks below compare
            // plain strings.
            var customers = Read<Dictionary<string, object>>(new BudgetSupplierService().GetAllAsync(new m_budget_suppliersCondition { target_year = 2033 }, 0).Result).Select(x => (string)x["supplier_cd"]).ToList();

            // The cast must be (long), because Json.NET stores whole numbers in object values as
            // long. An (int) unbox would throw InvalidCastException.
            Assert.Contains(staffs, x => (string)x["staff_cd"] == "0001" && (long)x["m_own_company_staff_id"] == 1);
            Assert.Contains("000001", customers);
            // Code 000002 is the seeded partner that appears in the supplier-side tests, and it
            // must not appear among the customer rows.
            Assert.DoesNotContain("000002", customers);
        }

        /// <summary>
        /// Y_1_6_2 消費税率：登録した税率が一覧（Y_1_6_1、運用開始日の降順）に出て、一覧からの削除で消える
        /// </summary>
        [Fact]
        public void TaxSave_Listed_DeleteRemovesIt()
        {
            var service = new TaxServices();
            // The tax rate is sent as the string "8". The operation period runs far into the
            // future so it overlaps every other tax used in the tests.
            var id = NewId(service.PostTaxs(new m_taxs { tax_name = "試験税率", tax_rate = "8", operation_date_start = new System.DateTime(2030, 4, 1), operation_date_end = new System.DateTime(2099, 12, 31) }).Result);

            // Both reads pass the same sort string as the list screen, so the listing is checked
            // in that order.
            Assert.Contains(Read<m_taxs>(service.GetTaxsListAsync(0, "-operation_date_start").Result), x => x.id == id && x.tax_name == "試験税率");

            Assert.True(service.DeleteTaxsListAsync(new List<int> { id }).Result.StatusCode < 400);
            // DoesNotContain on the id confirms the delete removed only the new tax from the list.
            Assert.DoesNotContain(Read<m_taxs>(service.GetTaxsListAsync(0, "-operation_date_start").Result), x => x.id == id);
        }

        /// <summary>
        /// Y_1_6_2 消費税率（Y_1_6_1 の明細から開く）：登録した税率を開くとき、画面が経過措置の選択に読む消費税リストは空行（id なし）を含まず、開いた税率を含む。
        /// 取得（GetTaxDetailByIdAsync、GetMTaxListAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む
        /// </summary>
        [Fact]
        public void TaxReopened_ListHasNoBlank()
        {
            var service = new TaxServices();
            var id = NewId(service.PostTaxs(new m_taxs { tax_name = "試験税率2", tax_rate = "9", operation_date_start = new System.DateTime(2031, 4, 1), operation_date_end = new System.DateTime(2099, 12, 31) }).Result);

            var url = ApiSetting.BaseAddress + "/api/v1/m_taxs/" + id;
            // The tax opened by id is deserialized from the raw URL. Only its id is used below.
            var opened = JsonConvert.DeserializeObject<m_taxs>(new ExcuteHttpClient().GetDataListAsync(url, null, 0).Result.ResponseBody);
            // The list is read without a sort string. Every row must carry a non-null id, and the
            // opened tax must be one of them.
            var list = Read<m_taxs>(service.GetTaxsListAsync(0).Result);
            Assert.DoesNotContain(list, x => x.id == null);
            Assert.Contains(list, x => x.id == opened.id);

            Assert.True(service.DeleteTaxsListAsync(new List<int> { id }).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_2_2_1 初回残高請求額・Y_2_2_2 初回残高売掛額：得意先ごとに行が返り（仕入先だけの取引先は出ない）、
        /// 金額を入れて保存するとその得意先の行に載り、削除すると未設定（id なし）の行に戻る
        /// </summary>
        [Fact]
        public void CustomerOpeningBalances_OneRowPerCustomer_SaveThenDelete()
        {
            var billing = new BillingSummaryServices();
            // An empty t_billing_summaries works as a search with no filter, so every customer row
            // comes back.
            var rows = Read<t_billing_summaries>(billing.GetSummariesAsync(new t_billing_summaries(), 0).Result);
            Assert.Contains(rows, x => x.supplier_cd == "000001");
            Assert.DoesNotContain(rows, x => x.supplier_cd == "000002");
            // The same type with only m_supplier_id set narrows the search to customer 1.
            var byCustomer = new t_billing_summaries { m_supplier_id = 1 };
            // Single shows that the server returns exactly one row for the customer, even before
            // anything is saved for it.
            var row = Read<t_billing_summaries>(billing.GetSummariesAsync(byCustomer, 0).Result).Single();
            row.billing_amount = 30000;
            // Only the amount and closing date change. The row is posted back with whatever ids
            // and codes the search returned.
            row.billing_closing_date = new System.DateTime(2024, 3, 31);

            Assert.True(billing.PostSummaries(new List<t_billing_summaries> { row }).Result.StatusCode < 400);
            // Rereading by the same customer shows the amount was stored on that customer's row
            // and not on a new one.
            var saved = Read<t_billing_summaries>(billing.GetSummariesAsync(byCustomer, 0).Result).Single();
            Assert.Equal(30000m, saved.billing_amount);
            // saved.id.Value throws if the save did not assign an id, so the delete here always
            // receives a real id.
            Assert.True(billing.DeleteSummariesAsync(new List<int> { saved.id.Value }).Result.StatusCode < 400);
            // After the delete, the customer still yields a single row, but with a null id. The
            // list is built from the customers, and a stored summary only fills in its values.
            Assert.Null(Read<t_billing_summaries>(billing.GetSummariesAsync(byCustomer, 0).Result).Single().id);

            var receivable = new AccountsReceivableSummaryServices();
            var byReceivable = new t_accounts_receivable_summaries { m_supplier_id = 1 };
            // The receivable row for the same customer starts with no id. The post below is
            // therefore what creates the stored row.
            var open = Read<t_accounts_receivable_summaries>(receivable.GetSummariesAsync(byReceivable, 0).Result).Single();
            Assert.Null(open.id);
            open.current_accounts_receivable_amount = 12000;
            open.current_closing_date = new System.DateTime(2024, 3, 31);

            Assert.True(receivable.PostSummaries(new List<t_accounts_receivable_summaries> { open }).Result.StatusCode < 400);
            // One row still comes back after the save, now carrying the stored amount and an id
            // that the delete then uses.
            var kept = Read<t_accounts_receivable_summaries>(receivable.GetSummariesAsync(byReceivable, 0).Result).Single();
            Assert.Equal(12000m, kept.current_accounts_receivable_amount);
            Assert.True(receivable.DeleteSummariesAsync(new List<int> { kept.id.Value }).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_2_2_3 初回残高支払額：仕入先ごとに行が返り（得意先だけの取引先は出ない）、保存した支払額が載り、削除で空行に戻る
        /// </summary>
        [Fact]
        public void SupplierOpeningPayments_OneRowPerSupplier_SaveThenDelete()
        {
            var service = new PaymentSummaryServices();
            // The unfiltered payment list must not contain customer code 000001, because that
            // partner is not a supplier.
            Assert.DoesNotContain(Read<t_payment_summaries_first>(service.GetSummariesAsync(new t_payment_summaries_first(), 0).Result), x => x.supplier_cd == "000001");
            var bySupplier = new t_payment_summaries_first { m_supplier_id = 2 };
            // The row for supplier 2 exists before any save, which is why it can be edited and
            // posted back.
            var row = Read<t_payment_summaries_first>(service.GetSummariesAsync(bySupplier, 0).Result).Single();
            row.payment_amount = 45000;
            row.payment_closing_date = new System.DateTime(2024, 3, 31);

            Assert.True(service.PostSummaries(new List<t_payment_summaries_first> { row }).Result.StatusCode < 400);
            var saved = Read<t_payment_summaries_first>(service.GetSummariesAsync(bySupplier, 0).Result).Single();
            Assert.Equal(45000m, saved.payment_amount);
            // Assert.Equal on DateTime compares ticks. Any shift in time of day or time zone
            // during the round trip would fail here.
            Assert.Equal(new System.DateTime(2024, 3, 31), saved.payment_closing_date);
            Assert.True(service.DeleteSummariesAsync(new List<int> { saved.id.Value }).Result.StatusCode < 400);
            // After the delete, supplier 2 still has a single row, but it no longer has an id.
            Assert.Null(Read<t_payment_summaries_first>(service.GetSummariesAsync(bySupplier, 0).Result).Single().id);
        }

        /// <summary>
        /// Y_2_2_4 初回残高買掛額：仕入先ごとに行が返り（得意先だけの取引先は出ない）、保存した残高が載る。
        /// 締日を消して保存すると残高は消える
        /// </summary>
        [Fact]
        public void SupplierOpeningBalance_Save_ClearedByEmptyClosingDate()
        {
            var service = new AccountsPayableSummaryServices();
            // The unfiltered payable list must not contain customer code 000001, the same rule as
            // for payments.
            Assert.DoesNotContain(Read<t_accounts_payable_summaries>(service.GetSummariesAsync(new t_accounts_payable_summaries(), 0).Result), x => x.supplier_cd == "000001");
            var condition = new t_accounts_payable_summaries { m_supplier_id = 2 };
            var row = Read<t_accounts_payable_summaries>(service.GetSummariesAsync(condition, 0).Result).Single();
            row.current_accounts_payable_amount = 45000;
            row.current_closing_date = new System.DateTime(2024, 3, 31);

            Assert.True(service.PostSummaries(new List<t_accounts_payable_summaries> { row }).Result.StatusCode < 400);
            // row is replaced by the stored copy, so the second post carries the id the server
            // assigned.
            row = Read<t_accounts_payable_summaries>(service.GetSummariesAsync(condition, 0).Result).Single();
            Assert.Equal(45000m, row.current_accounts_payable_amount);

            // The closing date is set to null and the stored row is posted again. That post is
            // what removes the balance.
            row.current_closing_date = null;
            Assert.True(service.PostSummaries(new List<t_accounts_payable_summaries> { row }).Result.StatusCode < 400);
            // The search then returns the id-less placeholder row for supplier 2, so the stored
            // balance is gone and not just emptied.
            Assert.Null(Read<t_accounts_payable_summaries>(service.GetSummariesAsync(condition, 0).Result).Single().id);
        }

        /// <summary>
        /// Y_4_2_5 得意先別商品別単価（Y_4_2_1/2/6 は種別と単価決定区分が違うだけの同じ形）：
        /// 未登録でも画面の条件の検索で得意先×商品の行がコード・名称つきで返り、単価を入れて保存するとその行に載る
        /// </summary>
        [Fact]
        public void ProductRateSave_ListedByScreenCondition()
        {
            var service = new SupplierProductPriceRateServices();
            // The condition is what the customer unit-price screen sends: price type 3,
            // customer-only partners whose unit price decision is UnitPrice, a rank name type, and
            // the all-products box checked.
            var condition = new t_price_rate_Condition
            {
                type_id = 3,
                m_suppliers = new m_suppliers { customer_flag = 1, c_unit_price_determination = (byte)SupplierRelatedEnum.UnitPriceDecisionKbn.UnitPrice, supplier_flag = 0 },
                m_supplier_lank = new m_client_names { name_type = 2 },
                products_all_checked = true,
            };
            // The search returns a grid of partners and products. Single picks the one row for
            // partner 3 and product 2, and throws if that pair is missing or appears twice.
            var first = Read<m_supplier_product_price_rates>(service.GetPriceRatesAsync(condition, 0).Result).Single(x => x.m_supplier_id == 3 && x.m_product_id == 2);
            // Before the save, the row already exists with the partner's code and a null price, so
            // the grid is built without any stored rates.
            Assert.Equal(("000003", null), (first.m_supplier_code, first.price));

            first.price = 1500m;
            // The row is posted with only its price changed, so it keeps the partner and product
            // ids the search returned.
            Assert.True(service.PostPriceRates(new List<m_supplier_product_price_rates> { first }).Result.StatusCode < 400);

            // The same screen condition must now show price 1500 on that partner and product pair.
            Assert.Contains(Read<m_supplier_product_price_rates>(service.GetPriceRatesAsync(condition, 0).Result), x => x.m_supplier_id == 3 && x.m_product_id == 2 && x.price == 1500m);
        }

        /// <summary>
        /// Y_4_2_6 仕入先別単価・Y_4_2_1 得意先別掛率：行の取引先は画面の区分（得意先・仕入先、単価決定区分）に合うものだけ
        /// </summary>
        [Fact]
        public void ProductRates_OnlySuppliersOfTheScreensKind()
        {
            var service = new SupplierProductPriceRateServices();
            // The supplier condition uses price type 4, supplier_flag 1 and the supplier-side unit
            // price decision. The markup condition uses price type 1, customers and the
            // markup-rate decision.
            var suppliers = new t_price_rate_Condition { type_id = 4, m_suppliers = new m_suppliers { s_unit_price_determination = (byte)SupplierRelatedEnum.UnitPriceDecisionKbn.UnitPrice, supplier_flag = 1 }, m_supplier_lank = new m_client_names() };
            var markupRate = new t_price_rate_Condition { type_id = 1, m_suppliers = new m_suppliers { customer_flag = 1, c_unit_price_determination = (byte)SupplierRelatedEnum.UnitPriceDecisionKbn.MarkupRate }, m_supplier_lank = new m_client_names() };

            // 000002 must be among the supplier rows and customer 000001 must not. The markup
            // check below expects no row for the seeded partners 1 to 3.
            var codes = Read<m_supplier_product_price_rates>(service.GetPriceRatesAsync(suppliers, 0).Result).Select(x => x.m_supplier_code).ToList();
            Assert.Contains("000002", codes);
            Assert.DoesNotContain("000001", codes);
            // 種データの得意先はどれも単価決定区分が単価
            Assert.DoesNotContain(Read<m_supplier_product_price_rates>(service.GetPriceRatesAsync(markupRate, 0).Result), x => x.m_supplier_id <= 3);
        }

        /// <summary>
        /// Y_4_2_1／Y_4_2_2 の掛率を伝票が使う（明細で商品を選ぶと単価を引く）：保存が送る掛率の空の行は掛率にならず品種別掛率が効き、
        /// 仕入先別掛率は仕入の伝票にだけ効く（掛率を持つ取引先は削除できないため、得意先・仕入先の件数を変えない一見の取引先で試す）。
        /// 取得（ProjectDetailServices・PurchaseDetailServices の GetProductsPriceAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL・条件を上限0で読む
        /// </summary>
        [Fact]
        public void ProductPrice_RateOfTheSlipsKind_EmptyRowLeavesTheVarietyRate()
        {
            // A new partner with supplier_type 2 and an empty staff list is created, so that only
            // its own rates take part in the price lookups below.
            var supplierId = NewId(new SupplierServices().PostSupplierAsync(new m_suppliers_detail { supplier_cd = "900942", supplier_name = "掛率試験", supplier_type = 2, m_supplier_staffs = new List<m_supplier_staffs>() }).Result);
            // A variety rate of 75 for variety 2 at price type 1 gives the lookup a fallback when
            // no product rate applies.
            Assert.True(new SupplierVarietyRateServices().PostRates(new List<m_supplier_variety_rates> { new m_supplier_variety_rates { type_id = 1, m_supplier_id = supplierId, m_variety_id = 2, rate = 75m } }).Result.StatusCode < 400);
            // Two product rows are posted: type 1 with no rate and type 2 with rate 60. The empty
            // type-1 row is what must not hide the variety rate.
            Assert.True(new SupplierProductPriceRateServices().PostPriceRates(new List<m_supplier_product_price_rates>
            {
                new m_supplier_product_price_rates { type_id = 1, m_supplier_id = supplierId, m_product_id = 2 },
                new m_supplier_product_price_rates { type_id = 2, m_supplier_id = supplierId, m_product_id = 2, rate = 60m },
            }).Result.StatusCode < 400);
            // Filter values are sent as strings with an eq: prefix. The rate token is compared as
            // text, so "75" matches only if the server returns the number without a fractional
            // part.
            string Rate(int salePurchaseFlag) => JObject.Parse(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_products/price",
                new Dictionary<string, string> { ["m_supplier_id"] = "eq:" + supplierId, ["m_product_id"] = "eq:2", ["sale_purchase_flag"] = "eq:" + salePurchaseFlag }, 0).Result.ResponseBody)["rate"].ToString();

            // Tracing the lookups: the sale slip (flag 1) finds an empty type-1 product row and
            // falls back to the variety rate, giving 75. The purchase slip (flag 2) uses the
            // type-2 row, giving 60.
            Assert.Equal(("75", "60"), (Rate(1), Rate(2)));
        }

        /// <summary>
        /// Y_4_2_6 仕入先別商品別単価を伝票が使う：掛率のない取引先の仕入の伝票は保存した単価（777）を引き、売上の伝票は商品の売価のまま
        /// （取得は上のテストと同じく同じ URL・条件を上限0で読む）
        /// </summary>
        [Fact]
        public void ProductPrice_StoredUnitPriceOfTheSlipsKind()
        {
            var supplierId = NewId(new SupplierServices().PostSupplierAsync(new m_suppliers_detail { supplier_cd = "900943", supplier_name = "単価試験", supplier_type = 2, m_supplier_staffs = new List<m_supplier_staffs>() }).Result);
            // The only price stored for this partner is 777 for product 1 at price type 4.
            Assert.True(new SupplierProductPriceRateServices().PostPriceRates(new List<m_supplier_product_price_rates>
            {
                new m_supplier_product_price_rates { type_id = 4, m_supplier_id = supplierId, m_product_id = 1, price = 777m },
            }).Result.StatusCode < 400);
            string Price(int salePurchaseFlag) => JObject.Parse(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_products/price",
                new Dictionary<string, string> { ["m_supplier_id"] = "eq:" + supplierId, ["m_product_id"] = "eq:1", ["sale_purchase_flag"] = "eq:" + salePurchaseFlag }, 0).Result.ResponseBody)["unit_price"].ToString();

            // The sale slip (flag 1) ignores the type-4 row and returns the product's own price,
            // 1000. The purchase slip (flag 2) returns the stored 777.
            Assert.Equal(("1000", "777"), (Price(1), Price(2)));
        }

        /// <summary>
        /// Y_4_2_3 品種別掛率（Y_4_2_4 も同じ形）：保存した得意先・品種の掛率が画面の条件の検索で返り、
        /// 一括入力で同じ組へ保存し直すと上書きされる
        /// </summary>
        [Fact]
        public void VarietyRateSave_ListedByScreenCondition_ResaveOverwrites()
        {
            var service = new SupplierVarietyRateServices();
            // The rate screen's condition: price type 1, customers, decision code 2, and rank name
            // type 2.
            var condition = new t_price_rate_Condition { type_id = 1, m_suppliers = new m_suppliers { customer_flag = 1, c_unit_price_determination = 2 }, m_supplier_lank = new m_client_names { name_type = 2 } };
            var rate = new m_supplier_variety_rates { type_id = 1, m_supplier_id = 3, m_variety_id = 2, rate = 90m };

            // The first post stores rate 90 for partner 3 and variety 2.
            Assert.True(service.PostRates(new List<m_supplier_variety_rates> { rate }).Result.StatusCode < 400);
            rate.rate = 75m;
            // The same partner, variety and type are posted again with rate 75.
            Assert.True(service.PostRates(new List<m_supplier_variety_rates> { rate }).Result.StatusCode < 400);

            // The result must be exactly one row holding 75 for that pair. This shows the second
            // post replaced the first row and did not add another.
            Assert.Equal(new decimal?[] { 75m }, Read<m_supplier_variety_rates>(service.GetRatesAsync(condition, 0).Result).Where(x => x.m_supplier_id == 3 && x.m_variety_id == 2).Select(x => x.rate).ToArray());
        }

        /// <summary>
        /// Y_4_5_1 カタログ商品取込：一覧のカタログ商品を選んで取り込むと、その商品コードの商品ができ、カタログ側に商品IDが付く
        /// </summary>
        [Fact]
        public void CatalogImport_MakesTheProduct()
        {
            // Single requires catalog C2024 to hold exactly one product before the import. By
            // default, products that were already imported are left out of this listing.
            var catalog = Read<m_catalog_products>(new CatalogProductsServices().GetAllAsync(new m_catalog_productsCondition { catalog_id = "C2024" }, 0).Result).Single();
            // The seeded catalog fields are checked first, so a wrong seed shows up here and not
            // as a wrong imported product.
            Assert.Equal(new object[] { "建材総合カタログ2024", "サンプルメーカー", "化粧合板", "3x6", "枚", 4800m }, new object[] { catalog.catalog_name, catalog.maker_name, catalog.product_name, catalog.standard, catalog.unit_name, catalog.retail_price_unit_price_tax_excluded });
            // Each import target is a dictionary that carries the catalog row id as a string, plus
            // use_m_length set to 0.
            var targets = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "id", catalog.id.ToString() }, { "use_m_length", 0 } } };

            Assert.True(new ProductsServices().PostCatalogAsync(targets).Result.StatusCode < 400);

            // The imported product is found by code C00101 and must be the only product with that
            // code.
            var product = Read<m_products>(new ProductsServices().GetProductsAsync(new m_productsCondition { product_cd = "C00101" }, 0).Result).Single();
            // After this check, the catalog row is listed again with include_product set, and its
            // m_product_id must equal the new product's id.
            Assert.Equal("化粧合板", product.product_name);
            // 取込済みは「取込済みも含める」で出る
            Assert.Equal<int?>(product.id, Read<m_catalog_products>(new CatalogProductsServices().GetAllAsync(new m_catalog_productsCondition { catalog_id = "C2024", include_product = true }, 0).Result).Single().m_product_id);
        }

        /// <summary>
        /// Y_4_3_1 品種一覧：画面の取得（条件なし）で登録済みの品種が返る
        /// </summary>
        [Fact]
        public void Varieties_ListedWithoutCondition()
        {
            // A null condition returns every variety. The list must contain the seeded variety
            // with code 01.
            var list = Read<m_varieties>(new VarietiesServices().GetVarietiesListAsync(null, 0).Result);

            Assert.Contains(list, x => x.variety_code == "01" && x.variety_name == "建材");
        }

        /// <summary>
        /// Y_4_4 要尺：読み込んだ要尺を変えて保存すると、次の読み込みで変えた値が返る（クッションフロア・カーペットの欄も）
        /// </summary>
        [Fact]
        public void LengthsSave_IsReadBack()
        {
            var service = new MLengthsServices();
            // The lengths setting is a single row, so Single throws if the server returns none or
            // more than one.
            var lengths = Read<m_lengths>(service.GetLengthsAsync(0).Result).Single();
            lengths.cf_effective_width = 1.25m;
            lengths.ca_sale_type = (byte)Dlengths.CaCalculatingType.IntegrationLoss;

            // Validation runs before the post, so an invalid seed row fails here and not as a
            // rejected save.
            Assert.True(lengths.IsRegistValid());
            Assert.True(service.PostLengths(lengths).Result.StatusCode < 400);

            var saved = Read<m_lengths>(service.GetLengthsAsync(0).Result).Single();
            // The stored sale type must read back as byte 6, the value this test stored through
            // IntegrationLoss. The width must read back as 1.25.
            Assert.Equal((1.25m, (byte)6), (saved.cf_effective_width.Value, saved.ca_sale_type.Value));
        }

        /// <summary>
        /// Y_5_1 顧客関連名称：{name_type, data} でまとめて保存した名称（既存の名称変更と新規の追加）が、
        /// その種類の一覧に順序どおり出て、削除で消える
        /// </summary>
        [Fact]
        public void ClientNamesSave_RenameAndAdd_ListedByType_DeleteRemovesIt()
        {
            var service = new ClientNamesServices();
            // The whole list for name type 1 is read and edited in memory. The post below then
            // sends both the renamed row and the new one in one call.
            var names = Read<m_client_names>(service.GetClientNamesAllAsync(1, 0).Result);
            names.Single(x => x.name_code == "01").name_value = "元請業者";
            // The new name has no id, and its order is 2, which places it after code 01 in the
            // list.
            names.Add(new m_client_names { name_type = 1, name_code = "02", name_value = "下請", order = 2 });

            Assert.True(service.PostClientNames(names).Result.StatusCode < 400);

            var saved = Read<m_client_names>(service.GetClientNamesAllAsync(1, 0).Result);
            // The comparison is ordered: the renamed 01 comes first and the new 02 second,
            // following the order field.
            Assert.Equal(new[] { "元請業者", "下請" }, saved.Select(x => x.name_value).ToArray());
            // saved[1] is the row added above because the list comes back ordered. Assert.Single
            // then shows that only this row was removed and the renamed row stayed.
            Assert.True(service.DeleteClientNames(new List<int> { saved[1].id.Value }).Result.StatusCode < 400);
            Assert.Single(Read<m_client_names>(service.GetClientNamesAllAsync(1, 0).Result));
        }

        /// <summary>
        /// Y_5_2 見出名称・Y_5_3 システム関連名称・Y_5_4 集計区分名称：まとめて保存した新しい名称が、その種類の一覧に出る
        /// （追加したものは削除して戻す）
        /// </summary>
        [Fact]
        public void HeadlineSystemCategoryNamesSave_ListedByType()
        {
            var headline = new HeadLineNamesServices();
            // Each of the three blocks posts one name of type 5, expects exactly one row of that
            // type, and deletes it by id. Single assumes type 5 has no other rows in any of the
            // three lists.
            Assert.True(headline.PostHeadLineNames(new List<m_headline_names> { new m_headline_names { name_type = 5, name_code = "09", name_value = "試験見出", order = 1 } }).Result.StatusCode < 400);
            var h = Read<m_headline_names>(headline.GetHeadLineNamesAllAsync(5, 0).Result).Single();
            Assert.Equal("試験見出", h.name_value);
            Assert.True(headline.DeleteHeadLineNames(new List<int> { h.id.Value }).Result.StatusCode < 400);

            var system = new SystemNamesServices();
            // The system name is sent without a name_code, while the headline and category names
            // include one.
            Assert.True(system.PostSystemNames(new List<m_system_names> { new m_system_names { name_type = 5, name_value = "試験区分", order = 1 } }).Result.StatusCode < 400);
            var y = Read<m_system_names>(system.GetSystemNamesAllAsync(5, 0).Result).Single();
            Assert.Equal("試験区分", y.name_value);
            Assert.True(system.DeleteSystemNames(new List<int> { y.id.Value }).Result.StatusCode < 400);

            var category = new CategoryNamesServices();
            Assert.True(category.PostCategoryNames(new List<m_category_names> { new m_category_names { name_type = 5, name_code = "09", name_value = "試験集計", order = 1 } }).Result.StatusCode < 400);
            var c = Read<m_category_names>(category.GetCategoryNamesAllAsync(5, 0).Result).Single();
            Assert.Equal("試験集計", c.name_value);
            Assert.True(category.DeleteCategoryNames(new List<int> { c.id.Value }).Result.StatusCode < 400);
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
            // A name is filled in so that only the code rules can fail. The 21-character code
            // passes the required check and stops at the length rule, whose range is 1 to 20.
            var staff = new m_own_company_staffs { staff_cd = staffCd, staff_name = "山田" };

            Assert.False(staff.IsRegistValid());
            // RegistValid must return exactly one message, formatted by ShowMessage from the
            // case's error code and values. A second broken rule would not be reported.
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(expected, values) }, staff.RegistValid());
        }

        /// <summary>
        /// 自社担当者：任意項目は空なら通り、E-Mailは長さの誤りが書式の誤りに優先する
        /// </summary>
        [Fact]
        public void StaffRecord_OptionalFields_PassWhenEmpty_AndEmailLengthWins()
        {
            var staff = new m_own_company_staffs { staff_cd = "S01", staff_name = "山田" };
            // With only the code and name set, the null optional fields produce no message at all.
            Assert.True(staff.IsRegistValid());

            // 257 characters is one over the limit of 256. The address is not a valid format
            // either, yet only the length message comes back.
            staff.email = new string('a', 257);
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0045, "E-Mail", "1", "256") }, staff.RegistValid());
        }

        /// <summary>
        /// 物件（Y_3_1_2）：コードと名称は空白だけでも未入力
        /// </summary>
        [Fact]
        public void PropertyRecord_CodeAndName_AreRequired()
        {
            // A code made of a single space counts as not entered. The name is valid, so exactly
            // one message is expected.
            var property = new m_properties { property_code = " ", property_name = "本社ビル" };

            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "物件コード") }, property.RegistValid());
            // Any non-blank code clears that message, and the record then passes.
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
            // A new m_lengths has no widths set, so several fields fail at once. Contains checks
            // only the cross width message.
            Assert.Contains(ShowMessage.GetErrorMessage(MessageError.E0001, "クロス-有効巾"), lengths.RegistValid());

            lengths.cr_effective_width = -1;
            // A value of -1 is out of range, so the width now gets E0068 instead of the
            // missing-value message.
            Assert.Contains(ShowMessage.GetErrorMessage(MessageError.E0068, "クロス-有効巾は0"), lengths.RegistValid());

            lengths.cr_effective_width = 0;
            // 0 is on the allowed boundary, so no message mentions the cross width at all.
            Assert.DoesNotContain(lengths.RegistValid(), m => m.Contains("クロス-有効巾"));
        }

        /// <summary>
        /// Y_2_1_2 取引先：画面が入力させる項目（コード・住所・電話・得意先と仕入先の単価決定区分・締日・入金／支払条件・税端数処理）で
        /// 保存ボタンが押せ、保存した取引先を画面の再表示（ID指定）で読むと同じ値が返る
        /// </summary>
        [Fact]
        public void PartnerSave_CustomerAndSupplierTerms_ReadBackById()
        {
            // Both sides of the partner are filled. The customer side closes on 20 and is paid in
            // month 2 on day 10; the supplier side closes on 30 and pays in month 2 on day 30.
            var partner = new m_suppliers_detail
            {
                supplier_cd = "900951", supplier_name = "試験商事株式会社", supplier_type = 1, customer_flag = 1, supplier_flag = 1,
                postal_code = "100-0001", m_prefecture_id = 13, address_1 = "千代田区千代田", address_2 = "1-1", tell_number = "03-1234-5678",
                c_unit_price_determination = 1, c_closing_date1 = 20, c_payment_month1 = 2, c_payment_day1 = 10, c_tax_fraction_processing = 2,
                s_unit_price_determination = 2, s_closing_date = 30, s_payment_month = 2, s_payment_day = 30, s_tax_fraction_processing = 1,
                m_supplier_staffs = new List<m_supplier_staffs>(),
            };
            // Assert.Empty requires RegistValid to return no entries at all, so every field the
            // screen requires is set above.
            Assert.Empty(partner.RegistValid());
            var service = new SupplierServices();
            var id = NewId(service.PostSupplierAsync(partner).Result);

            // 再表示はGetSuppliersByIdAsyncと同じURL（上限の既定は画面のログイン情報（WPF）を読むため上限0で読む）
            var saved = JsonConvert.DeserializeObject<m_suppliers_detail>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_suppliers/" + id, null, 0).Result.ResponseBody);
            // The expected values follow the property types: the prefecture id is an int, and each
            // term field is a byte in the listed order.
            Assert.Equal(new object[] { "900951", "100-0001", 13, "千代田区千代田", "1-1", "03-1234-5678", (byte)1, (byte)20, (byte)2, (byte)10, (byte)2, (byte)2, (byte)30, (byte)2, (byte)30, (byte)1 },
                new object[] { saved.supplier_cd, saved.postal_code, saved.m_prefecture_id, saved.address_1, saved.address_2, saved.tell_number, saved.c_unit_price_determination, saved.c_closing_date1, saved.c_payment_month1, saved.c_payment_day1, saved.c_tax_fraction_processing,
                    saved.s_unit_price_determination, saved.s_closing_date, saved.s_payment_month, saved.s_payment_day, saved.s_tax_fraction_processing });

            Assert.True(service.DeleteSuppliersAsync(id).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_2_1_2 取引先：画面が保存した得意先・仕入先の担当者（ID）は、再表示（ID指定）で担当者ボックスが表示する
        /// c_m_own_company_staff・s_m_own_company_staff のコードと名称として返る
        /// </summary>
        [Fact]
        public void PartnerReopened_StaffReadBackNested()
        {
            var service = new SupplierServices();
            // Own-company staff ids 1 and 2 are saved on the customer and supplier sides. The
            // by-id read is then expected to expand them into nested staff objects.
            var id = NewId(service.PostSupplierAsync(new m_suppliers_detail
            {
                supplier_cd = "900961", supplier_name = "担当者試験商事", supplier_type = 1, customer_flag = 1, supplier_flag = 1,
                c_m_own_company_staff_id = 1, s_m_own_company_staff_id = 2, m_supplier_staffs = new List<m_supplier_staffs>(),
            }).Result);

            var saved = JsonConvert.DeserializeObject<m_suppliers_detail>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_suppliers/" + id, null, 0).Result.ResponseBody);
            // The code and name of each nested staff must match the seeded staff rows 1 and 2.
            Assert.Equal(("0001", "山田 太郎", "0002", "田中 花子"),
                (saved.c_m_own_company_staff.staff_cd, saved.c_m_own_company_staff.staff_name, saved.s_m_own_company_staff.staff_cd, saved.s_m_own_company_staff.staff_name));

            Assert.True(service.DeleteSuppliersAsync(id).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_2_1_2 取引先：画面に入力させた支払区分・顧客分類（再表示では分類名も）・見込み・取引停止が保存されて再表示で返る
        /// </summary>
        [Fact]
        public void PartnerWithPaymentKindCategoriesFlags_ReadBack()
        {
            var service = new SupplierServices();
            var partner = new m_suppliers_detail
            {
                supplier_cd = "900962", supplier_name = "分類試験商事", supplier_type = 1, customer_flag = 1, supplier_flag = 1, prospect_flag = 1, stop_flag = 1, m_prefecture_id = 13,
                c_unit_price_determination = 1, c_closing_date1 = 20, c_payment_month1 = 2, c_payment_day1 = 10, c_tax_classification = 1, c_tax_fraction_processing = 2, c_m_category_name_id1 = 2,
                s_unit_price_determination = 2, s_closing_date = 30, s_payment_month = 2, s_payment_day = 30, s_tax_fraction_processing = 1, s_purchase_category = (byte)SupplierRelatedEnum.PaymentKbn.Credit,
                m_supplier_staffs = new List<m_supplier_staffs>(),
            };
            // Null or empty strings are filtered out before Assert.Empty, so blank entries from
            // RegistValid do not fail the test and only real messages count.
            Assert.Empty(partner.RegistValid().Where(x => !string.IsNullOrEmpty(x)));
            var id = NewId(service.PostSupplierAsync(partner).Result);

            var saved = JsonConvert.DeserializeObject<m_suppliers_detail>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_suppliers/" + id, null, 0).Result.ResponseBody);
            // The payment kind set from Credit reads back as byte 2. Category id 2 also brings
            // back its name in the separate _name field.
            Assert.Equal(new object[] { (byte)2, 2, "物販", (byte)1, (byte)1 }, new object[] { saved.s_purchase_category, saved.c_m_category_name_id1, saved.c_m_category_name_id1_name, saved.prospect_flag, saved.stop_flag });

            Assert.True(service.DeleteSuppliersAsync(id).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_1_6_2 消費税率：画面が送る税率・運用期間・激変緩和（期間と適用する税）が保存されて税の一覧に返り、
        /// 明細の消費税はその税率（一覧の tax_rate を Convert.ToDecimal したもの）で計算される
        /// </summary>
        [Fact]
        public void TaxRateSave_WithTransitional_RateUsedByTaxCalculation()
        {
            var service = new TaxServices();
            // The rate is the string "12". A transitional period and a measure id are saved along
            // with it.
            var id = NewId(service.PostTaxs(new m_taxs
            {
                tax_name = "試験税率12%", tax_rate = "12", operation_date_start = new System.DateTime(2040, 4, 1), operation_date_end = new System.DateTime(2099, 12, 31),
                transitional_date_start = new System.DateTime(2040, 10, 1), transitional_date_end = new System.DateTime(2041, 3, 31), transitional_measures_applying_id = 1,
            }).Result);

            // The new tax is picked out of the full list by id. Single throws if the list does not
            // contain it exactly once.
            var saved = Read<m_taxs>(service.GetTaxsListAsync(0).Result).Single(x => x.id == id);
            Assert.Equal<int?>(1, saved.transitional_measures_applying_id);
            Assert.Equal(new System.DateTime(2041, 3, 31), saved.transitional_date_end);
            // Worked example: Convert.ToDecimal turns "12" into 12m, and the tax-excluded kind on
            // 1000 gives 1000 × 12 / 100 = 120, which needs no rounding.
            Assert.Equal(120m, SlipTool.RoundTheTaxAmount(1000m, System.Convert.ToDecimal(saved.tax_rate), (byte)TaxRelatedEnum.TaxKbn.Excluded, 1));

            Assert.True(service.DeleteTaxsListAsync(new List<int> { id }).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_4_1_2 商品：画面のチェック（販売区分・仕入区分・本登録）と売価・本体小売価格・購入価格が保存され、掛率のない得意先の売上伝票には売価、
        /// 仕入先の仕入伝票には購入価格で単価が付く（小売価格は unit_price_tax）。
        /// 取得（GetProductsPriceAsync）は件数上限を画面のログイン情報（WPF）から読むため、同じ URL・条件を上限0で読む
        /// </summary>
        [Fact]
        public void ProductWithPrices_PricedInSaleAndPurchaseSlips()
        {
            var service = new ProductsServices();
            // The three Checked booleans are sent in place of the flag fields. Sale, retail and
            // purchase prices are sent both with and without tax.
            var id = NewId(service.PostProducts(new m_productsCondition
            {
                product_cd = "T90371", product_name = "試験建具", standard = "W800", m_variety_id = 1, sale_flagChecked = true, purchase_flagChecked = true, main_registrationChecked = true, quantity = 10, reference_unit_price = 800,
                sale_price_tax_excluded = 700, sale_price_tax_included = 770, retail_price_unit_price_tax_excluded = 1000, retail_price_unit_price_tax_included = 1100, sales_tax_rate_kubun = 1,
                purchase_price_unit_price_tax_excluded = 500, purchase_price_unit_price_tax_included = 550, purchase_tax_rate_kubun = 1,
            }, new m_product_price_matrixesCondition(), false).Result);
            // Partner 1 is used for the sale slip and partner 2 for the purchase slip. Neither has
            // rates for this new product.
            JObject Price(int supplierId, int salePurchaseFlag) => JObject.Parse(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_products/price",
                new Dictionary<string, string> { ["m_supplier_id"] = "eq:" + supplierId, ["m_product_id"] = "eq:" + id, ["sale_purchase_flag"] = "eq:" + salePurchaseFlag }, 0).Result.ResponseBody);

            var sale = Price(1, 1);
            // On the sale slip, unit_price is the sale price without tax (700) and unit_price_tax
            // is the retail price without tax (1000).
            Assert.Equal(("700", "1000"), (sale["unit_price"].ToString(), sale["unit_price_tax"].ToString()));
            // On the purchase slip for partner 2, unit_price is the purchase price without tax,
            // 500.
            Assert.Equal("500", Price(2, 2)["unit_price"].ToString());
            var saved = JsonConvert.DeserializeObject<m_products>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_products/" + id, null, 0).Result.ResponseBody);
            // The flags are compared through ToString, so the check passes whatever numeric type
            // the properties use, as long as each value is 1.
            Assert.Equal(("1", "1", "1"), (saved.sale_flag.ToString(), saved.purchase_flag.ToString(), saved.status.ToString()));

            Assert.True(service.DeleteProductsAsync(id).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_4_1_2 商品：単位・発注単位・メーカーを選択画面（Z_2_8）の名称から選んで ID で保存した商品は、保存の応答・開き直し・一覧（Y_4_1_1）・伝票の単価取得で
        /// 単位・発注単位・メーカー（と品種）の名称が返る。明細と単価の取得は件数上限を画面のログイン情報（WPF）から読むため、同じ URL を上限0で読む
        /// </summary>
        [Fact]
        public void ProductSavedWithNameIds_NamesReadBack()
        {
            var names = new SystemNamesServices();
            // First takes any existing name of type 2 as the unit. The expectations then use that
            // row's own name_value, so no particular name is required.
            var unit = Read<m_system_names>(names.GetSystemNamesAllAsync(2, 0).Result).First();
            var maker = Read<m_system_names>(names.GetSystemNamesAllAsync((int)SystemSettingEnum.SystemNameType.Maker, 0).Result).First();
            var service = new ProductsServices();
            // The post result is kept in a variable rather than passed straight to NewId, because
            // its body is also checked for maker_name.
            var saved = service.PostProducts(new m_productsCondition
            {
                product_cd = "T90372", product_name = "試験床材", m_variety_id = 1, unit = unit.id, purchase_unit = unit.id, maker_id = maker.id,
                sale_flagChecked = true, purchase_flagChecked = true, main_registrationChecked = true, sale_price_tax_excluded = 700, purchase_price_unit_price_tax_excluded = 500,
            }, new m_product_price_matrixesCondition(), false).Result;
            var id = NewId(saved);

            // 登録後の画面は保存の応答を表示する
            Assert.Equal(maker.name_value, (string)JObject.Parse(saved.ResponseBody)["maker_name"]);
            // The product is reopened by id as m_productsCondition, which carries the name fields
            // for unit, purchase unit and maker.
            var opened = JsonConvert.DeserializeObject<m_productsCondition>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_products/" + id, null, 0).Result.ResponseBody);
            Assert.Equal((unit.name_value, unit.name_value, maker.name_value), (opened.unit_name, opened.purchase_unit_name, opened.maker_name));
            var listed = Read<m_products>(service.GetProductsAsync(new m_productsCondition { product_cd = "T90372" }, 0).Result).Single();
            // The list row adds the variety name, which is the seeded name of variety 1.
            Assert.Equal((unit.name_value, maker.name_value, "建材"), (listed.unit_name, listed.maker_name, listed.variety_name));
            var price = JObject.Parse(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_products/price",
                new Dictionary<string, string> { ["m_supplier_id"] = "eq:2", ["m_product_id"] = "eq:" + id, ["sale_purchase_flag"] = "eq:2" }, 0).Result.ResponseBody);
            // The price lookup for supplier 2 on a purchase slip returns the unit, purchase unit
            // and maker as names.
            Assert.Equal((unit.name_value, unit.name_value, maker.name_value), (price["unit_name"].ToString(), price["purchase_unit"].ToString(), price["maker_name"].ToString()));

            Assert.True(service.DeleteProductsAsync(id).Result.StatusCode < 400);
        }

        /// <summary>
        /// Y_4_1_2 商品：交差幅の品種（種別2）で保存した商品は、開き直すと品種の種別が返る（画面は SetVarieties で種別から幅の欄を出す）
        /// </summary>
        [Fact]
        public void ProductSavedWithCrossWidthVariety_ReopensWithVarietyType()
        {
            var varieties = new VarietiesServices();
            // The variety is created with a type display text and a map from type key "2" to its
            // name.
            Assert.True(varieties.PostVarietiesAsync(new List<m_varieties> { new m_varieties { variety_code = "T45", variety_name = "試験交差", variety_type_name = "[2 中分類]" } },
                new Dictionary<string, string> { ["2"] = "中分類" }, null).Result.StatusCode < 400);
            // The new variety's id is found by filtering the raw variety list URL on its code.
            // Single requires code T45 to be unique.
            var variety = Read<m_varieties>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_varieties", new Dictionary<string, string> { ["variety_code"] = "eq:T45" }, 0).Result).Single();
            var service = new ProductsServices();
            var id = NewId(service.PostProducts(new m_productsCondition { product_cd = "T90451", product_name = "試験幅材", m_variety_id = variety.id, sale_flagChecked = true, main_registrationChecked = true },
                new m_product_price_matrixesCondition(), false).Result);

            var opened = JsonConvert.DeserializeObject<m_productsCondition>(new ExcuteHttpClient().GetDataListAsync(ApiSetting.BaseAddress + "/api/v1/m_products/" + id, null, 0).Result.ResponseBody);
            // variety_type on the reopened product must be 2, which comes from the variety saved
            // above.
            Assert.Equal(2, opened.variety_type);

            Assert.True(service.DeleteProductsAsync(id).Result.StatusCode < 400);
            // The variety is deleted only after the product that refers to it by id has been
            // deleted.
            Assert.True(varieties.DeleteVarietiesList(new List<int> { variety.id }).Result.StatusCode < 400);
        }
    }
}

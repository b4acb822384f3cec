using System.Threading.Tasks;
using Newtonsoft.Json;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// サインイン（WebApi.GetToken）を Web API の代役に対して確かめる
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class SignInTests
    {
        public SignInTests(ServerFixture server)
        {
            // Each test starts without a token. Credentials are reset here because one test leaves
            // a wrong password behind.
            WebApi.Token = null;
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
        }

        [Fact]
        public async Task SignIn_GivesToken()
        {
            var token = await WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null);

            Assert.False(string.IsNullOrEmpty(token.access_token));
            // An ordinary password gives is_work_login 0. The temporary password below gives 1.
            Assert.Equal(0, token.is_work_login);
        }

        [Fact]
        public async Task WrongPassword_NoToken_EndedContract_Flagged_TemporaryPassword_WorkLogin()
        {
            var wrong = await WebApi.GetToken(ServerFixture.UserId, "wrong", null);
            Assert.Null(wrong.access_token);
            // A wrong password must not be reported as an expired contract, an expired license or
            // a network error.
            Assert.False(wrong.isContractExpired || wrong.isLicenseExpired || wrong.isNetworkError);

            var ended = await WebApi.GetToken("expired", "expired123", null);
            Assert.Null(ended.access_token);
            Assert.True(ended.isContractExpired);

            var temporary = await WebApi.GetToken("tanaka", "temp0001", null);
            Assert.NotNull(temporary.access_token);
            Assert.Equal(1, temporary.is_work_login);
        }

        /// <summary>
        /// サインイン後の利用者情報（auth/me）：ExcuteHttpClient で読め、件数上限の元になるシステム設定を伴う。
        /// 画面の経路（LoninInfoService.GetLoginfo）は件数上限を画面のログイン情報（WPF）から読むため、上限0で同じ URL を呼ぶ。
        /// </summary>
        [Fact]
        public async Task Me_GivesTheSignedInUserWithSystemSetting()
        {
            // The token is set first so auth/me goes out already signed in.
            WebApi.Token = (await WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null)).access_token;

            var result = await new ExcuteHttpClient().GetDataListAsync(WebApi.server + "/api/v1/auth/me", null, 0);

            Assert.Equal(200, result.StatusCode);
            var me = JsonConvert.DeserializeObject<m_login_users>(result.ResponseBody);
            Assert.Equal(ServerFixture.UserId, me.login_id);
            // search_count_limit is the source of the count limits, so it must be positive.
            Assert.True(me.m_system_setting.search_count_limit > 0);
        }

        /// <summary>
        /// 古いトークンで 401 が返ると、保存した ID・パスワードで取り直して再送し、成功する。
        /// 取り直せなければ（パスワード違い）、再試行の末に 401 がそのまま結果になる
        /// </summary>
        [Fact]
        public async Task StaleToken_IsRenewedAndTheCallRetried_WrongPasswordEndsIn401()
        {
            // An unknown token makes the server answer 401, which forces a renewal with the stored
            // ID and password.
            WebApi.Token = "stale";

            var result = await new SupplierServices().GetSuppliersAllAsync(new m_suppliersCondition(), 0);

            Assert.Equal(200, result.StatusCode);
            Assert.NotEqual("stale", WebApi.Token);

            WebApi.Token = "stale";
            // With the stored password wrong, the renewal gets no token, and the retries end in
            // 401.
            WebApi.PassWord = "wrong";
            Assert.Equal(401, (await new SupplierServices().GetSuppliersAllAsync(new m_suppliersCondition(), 0)).StatusCode);
        }
    }
}

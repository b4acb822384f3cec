using System;
using System.Collections.Generic;
using System.Linq;
using FendaFen.Service;
using Newtonsoft.Json;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// ログイン画面（002_FendaFen）：パスワード再発行（A_2、A_2_1）と仮パスワードの変更（A_1_1）を、
    /// 各ViewModelが呼ぶサービスの順に Web API の代役に対して通す。
    /// ログイン情報（画面の共通情報）はWPFのため、auth/me は件数の上限なしで直接読む。
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class LauncherTests
    {
        /// <summary>
        /// xUnit passes the collection's shared fixture, and the tests read only its static UserId
        /// and Password.
        /// </summary>
        public LauncherTests(ServerFixture server)
        {
        }

        /// <summary>
        /// A_2 固定のアカウントで秘密の質問を取得、A_2_1 2問のお答えで仮パスワードを再発行（違うお答えは拒否）、
        /// 再発行された仮パスワードでログインすると一時パスワードでのログインになる
        /// </summary>
        [Fact]
        public void PasswordReminder_AsksQuestions_ReissuesTemporaryPassword()
        {
            // A_2ViewModel.SearchSecretQuestion のアカウント
            WebApi.UserId = "sample_account";
            WebApi.PassWord = "<API_PASSWORD>";
            // Clearing Token keeps a token left by an earlier test from being sent.
            WebApi.Token = null;
            var service = new PasswordService();

            var questions = service.GetAllAsync(ServerFixture.UserId).Result;
            Assert.Equal(200, questions.StatusCode);
            var user = JsonConvert.DeserializeObject<m_login_users>(questions.ResponseBody);
            // The seeded account has questions 1, 2 and 3 set, so the screen can show them.
            Assert.Equal(new byte?[] { 1, 2, 3 }, new[] { user.secret_question_1, user.secret_question_2, user.secret_question_3 });

            // A_2_1ViewModel.PasswordReissue：3つのお答えを空にしてから、聞いた2問のお答えを入れる
            user.secret_answer_1 = "さくら";
            user.secret_answer_2 = string.Empty;
            user.secret_answer_3 = "赤";
            // The request returns 422 while the third answer is wrong, and reissue succeeds only
            // after it is corrected.
            Assert.Equal(422, service.PostAllAsync(user).Result.StatusCode);
            user.secret_answer_3 = "青";
            Assert.Equal(200, service.PostAllAsync(user).Result.StatusCode);

            // 再発行メールの代わりに代役が残す仮パスワード
            var mails = new ExcuteHttpClient().GetDataListAsync(WebApi.server + "/api/v1/t_password_reissue_mails",
                new Dictionary<string, string> { { "login_id", "eq:" + ServerFixture.UserId } }, 0).Result;
            // The newest row, the last one, holds the temporary password that this reissue just
            // issued.
            var temporary = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(mails.ResponseBody).Last()["wrk_password"].ToString();
            var token = WebApi.GetToken(ServerFixture.UserId, temporary, null).Result;
            Assert.NotNull(token.access_token);
            // is_work_login set to 1 tells the caller the login used a temporary password.
            Assert.Equal(1, token.is_work_login);
        }

        /// <summary>
        /// A_1_1 仮パスワードでログインした利用者が新しいパスワードを設定すると、そのパスワードで普通にログインでき、
        /// 仮パスワードは使えなくなる。確認用が違えば変更できない
        /// </summary>
        [Fact]
        public void TemporaryPassword_ChangedToNewPassword()
        {
            // 仮パスワードを持つ利用者（代役のシードの利用者は他のテストが使うため、ここで作る）
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = null;
            // The seed user's credentials are used to create a fresh user, so the seeded users
            // stay unchanged for other tests.
            var created = new LoginUsersServices().PostLoginUsersAsync(new m_login_users
            {
                login_id = "launcher_temp",
                login_user_name = "仮パスワード変更",
                password = "Before123",
                wrk_password = "Temp1234",
                wrk_password_limit = DateTime.Now.AddDays(1),
            }).Result;
            Assert.Equal(200, created.StatusCode);

            // A_1ViewModel.Login：仮パスワードでのログイン
            WebApi.UserId = "launcher_temp";
            WebApi.PassWord = "Temp1234";
            var token = WebApi.GetToken(WebApi.UserId, WebApi.PassWord, null).Result;
            Assert.Equal(1, token.is_work_login);
            // With the temporary login's token, auth/me returns the user who just logged in.
            WebApi.Token = token.access_token;
            var loginInfo = JsonConvert.DeserializeObject<m_login_users>(
                new ExcuteHttpClient().GetDataListAsync(WebApi.server + "/api/v1/auth/me", null, 0).Result.ResponseBody);
            // システム設定の一部の値は画面のログイン情報（WPF）から算出されるため送らない（代役は入れ子を保存しない）
            loginInfo.m_system_setting = null;

            // A_1_1ViewModel.PasswordChange
            Assert.False(new m_login_users { password = "After1234", password_check = "After1235" }.IsChangeValid());
            // IsChangeValid passes only when password and password_check match, as the previous
            // line shows with After1235.
            var input = new m_login_users { password = "After1234", password_check = "After1234" };
            Assert.True(input.IsChangeValid());
            loginInfo.password = input.password;
            loginInfo.password_check = input.password_check;
            loginInfo.wrk_password = null;
            // Clearing wrk_password and its limit with the new password is what stops the old
            // temporary password from working, as the final assert checks.
            loginInfo.wrk_password_limit = null;
            Assert.Equal(200, new LoginUsersServices().PostLoginUsersAsync(loginInfo).Result.StatusCode);

            var changed = WebApi.GetToken("launcher_temp", "After1234", null).Result;
            Assert.NotNull(changed.access_token);
            // is_work_login set to 0 marks a normal login with the new password.
            Assert.Equal(0, changed.is_work_login);
            Assert.Null(WebApi.GetToken("launcher_temp", "Temp1234", null).Result.access_token);
        }

        /// <summary>
        /// A_1ViewModel.Login：期限の切れた仮パスワードのログインはトークンが出ず、仮パスワード期限切れ（E021）の印だけが立つ
        /// </summary>
        [Fact]
        public void ExpiredTemporaryPassword_Refused_WithItsFlag()
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = null;
            // A limit one day in the past makes the temporary password expired at login.
            Assert.Equal(200, new LoginUsersServices().PostLoginUsersAsync(new m_login_users
            {
                login_id = "launcher_expired",
                login_user_name = "仮パスワード期限切れ",
                password = "Before123",
                wrk_password = "Temp1234",
                wrk_password_limit = DateTime.Now.AddDays(-1),
            }).Result.StatusCode);

            var token = WebApi.GetToken("launcher_expired", "Temp1234", null).Result;

            Assert.Null(token.access_token);
            Assert.True(token.isWrkPasswordLimit);
            // Only the expiry flag is set, so the caller can show that message alone.
            Assert.False(token.isContractExpired || token.isLicenseExpired || token.isNetworkError);
        }

        /// <summary>
        /// A_1ViewModel.CheckServiceSettings：サービス設定の先頭の is_maintenance が 1 のときログインを止める。
        /// 普段は 0、メンテナンス中に切り替えると 1 と読める
        /// </summary>
        [Fact]
        public void ServiceSettings_MaintenanceFlag()
        {
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
            WebApi.Token = null;
            // ServiceSettingServices.GetServiceSettingAsync と同じ URL・条件（件数上限なし）
            var url = ApiSetting.BaseAddress + "/api/v1/m_service_settings";
            // A local function rereads the settings each time and returns the first row's
            // is_maintenance.
            int maintenance() => JsonConvert.DeserializeObject<List<m_service_settings>>(
                new ExcuteHttpClient().GetDataListAsync(url, new Dictionary<string, string>(), 0).Result.ResponseBody).FirstOrDefault().is_maintenance;

            Assert.Equal(0, maintenance());
            try
            {
                // 運用側のメンテナンス開始の代わり
                Assert.Equal(200, new ExcuteHttpClient().PostDataListAsync(url + "/1", "{\"is_maintenance\":1}").Result.StatusCode);
                Assert.Equal(1, maintenance());
            }
            finally
            {
                // The finally block resets the flag to 0 even if an assert fails, so later logins
                // are not blocked.
                new ExcuteHttpClient().PostDataListAsync(url + "/1", "{\"is_maintenance\":0}").Wait();
            }
        }
    }
}

using System.Threading.Tasks;
using PeldeRel.Helpers;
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
            WebApi.Token = null;
            WebApi.UserId = ServerFixture.UserId;
            WebApi.PassWord = ServerFixture.Password;
        }

        [Fact]
        public async Task SignIn_GivesToken()
        {
            var token = await WebApi.GetToken(ServerFixture.UserId, ServerFixture.Password, null);

            Assert.False(string.IsNullOrEmpty(token.access_token));
            Assert.Equal(0, token.is_work_login);
        }

        [Fact]
        public async Task WrongPassword_NoToken_EndedContract_Flagged_TemporaryPassword_WorkLogin()
        {
            var wrong = await WebApi.GetToken(ServerFixture.UserId, "wrong", null);
            Assert.Null(wrong.access_token);
            Assert.False(wrong.isContractExpired || wrong.isLicenseExpired || wrong.isNetworkError);

            var ended = await WebApi.GetToken("expired", "expired123", null);
            Assert.Null(ended.access_token);
            Assert.True(ended.isContractExpired);

            var temporary = await WebApi.GetToken("tanaka", "temp0001", null);
            Assert.NotNull(temporary.access_token);
            Assert.Equal(1, temporary.is_work_login);
        }
    }
}

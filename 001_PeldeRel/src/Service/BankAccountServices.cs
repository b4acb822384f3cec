/*
 * Fetches bank account rows from the m_bank_accounts Web API endpoint. The caller's filters and
 * limit are passed through, and the sort order is fixed to bank code, then branch code. Failures
 * are logged through BaseService's shared Logger and rethrown.
 */
using PeldeRel.Models;
using System.Collections.Generic;
using System.Reflection;
using PeldeRel.Helpers;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 銀行口座テーブルのアクセスサービスクラスです
    /// </summary>
    public class BankAccountServices : BaseService
    {
        /// <summary>
        /// URL
        /// </summary>
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_bank_accounts";

        /// <summary>
        /// 銀行口座を取得する
        /// </summary>
        /// <param name="parameters">引数</param>
        /// <param name="limit">制限数</param>
        /// <returns>ヘルパー</returns>
        public async Task<ApiResultModel> GetBanksAccountAsync(Dictionary<string, string> parameters = null, int? limit = null)
        {
            // Logger is BaseService's static field, so entries from this class share the base
            // class's logger.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var excuteClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                var api = ApiSetting.BaseAddress + "/api/v1/m_bank_accounts?";
                // A null parameters dictionary is passed through unchanged, and the fourth
                // argument fixes the sort to bank_cd, then branch_cd.
                result = await excuteClient.GetDataListAsync(api, parameters, limit, "bank_cd,branch_cd");
            }
            catch (System.Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);

                throw e;
            }
            finally
            {

                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
            return await Task.FromResult(result);
        }
    }
}

/*
 * Searches the postal code master through the web API. GetPostalCodesAsync turns the filled-in
 * fields of a PostalCodeCondition into query conditions, puts the display name of a ConditionTypes
 * member in front of each value, and passes them with the caller's limit to
 * ExcuteHttpClient.GetDataListAsync. Start and end are logged on every call, and any exception is
 * logged and rethrown to the caller.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 郵便番号マスタ（m_postal_codes）のアクセスサービスクラスです
    /// </summary>
    public class PostalCodesServices
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 郵便番号を検索します（郵便番号は前方一致、キーワードは住所の部分一致）
        /// </summary>
        public async Task<ApiResultModel> GetPostalCodesAsync(PostalCodeCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/m_postal_codes";
                var conditions = new Dictionary<string, string>();
                // Results are always requested sorted by postal code. The other conditions are
                // added only when their field is neither null nor empty, so an empty condition
                // still sends the sort key.
                conditions.Add("sort", "postal_code");
                if (!string.IsNullOrEmpty(condition.postal_code))
                {
                    // The prefix-search marker goes in front of the digits as typed. Prefecture
                    // gets the equality marker, and the keyword gets the like marker on the
                    // address column.
                    conditions.Add("postal_code", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.postal_code);
                }
                if (!string.IsNullOrEmpty(condition.prefectures_name))
                {
                    conditions.Add("prefectures_name", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.prefectures_name);
                }
                if (!string.IsNullOrEmpty(condition.searchKeyword))
                {
                    conditions.Add("address", EnumDisplayName.GetName(ConditionTypes.Like) + condition.searchKeyword);
                }
                return await httpClient.GetDataListAsync(url, conditions, limit);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // A bare throw keeps the original stack trace, and the finally block still writes
                // the end log afterwards.
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

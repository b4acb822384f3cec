/*
 * Queries the W1 own-company staff list by building a small filter and sort dictionary and handing
 * it to ExcuteHttpClient.GetDataListAsync. At most two keys are sent: an optional status filter
 * and a sort key. The call is wrapped in start and end logging, and any failure is logged and then
 * rethrown.
 */
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 自社担当者一覧のサービス
    /// </summary>
    public class OwnCompanyStaffListServices
    {
        private const string _URL = "/api/v1/reports/W1";
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// データを検索します
        /// </summary>
        /// <param name="param">"検索条件"</param>
        public async Task<ApiResultModel> GetOwnCompanyStaffListAllAsync(PeldeRel.Models.OwnCompanyStaffsList param
                                                                        , int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var executeObj = new ExcuteHttpClient();
            var apiResultModel = new ApiResultModel();
            string api_url = Const.KsUrl.BaseKsApiURL + _URL;
            var condition = new Dictionary<string, string>();
            try
            {
                // The status goes out under the key invalid_flag, and only when h_status is set.
                // Otherwise no status filter is sent.
                if (param.h_status != null) { 
                    condition.Add("invalid_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + param.h_status);
                }

                // Unlike the other report services, sorting uses a single key with no operator
                // prefix. Descending adds a leading minus, so a sort item named code with
                // descending true becomes -code.
                condition.Add("sort", (param.descending ? "-" : "")  + param.sort_item);

                var stff = await Task<ApiResultModel>.FromResult(await executeObj.GetDataListAsync(api_url, condition, limit));
                return stff;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

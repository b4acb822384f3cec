/*
 * Requests the M3 payment lumps check list for one month and one supplier type through
 * ExcuteHttpClient.GetDataListAsync. Both filters are always sent with the Equal prefix, and
 * errors are logged and then rethrown.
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
    public class PaymentLumpsCheckListServices
    {
        /// <summary>
        /// Despite its name, this holds the M3 report path.
        /// </summary>
        private const string _urlDeposits = "/api/v1/reports/M3";
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public async Task<ApiResultModel> GetPaymentLumpsAllAsync(PeldeRel.Models.PaymentLumpsCheckListCondition param
                                                                        , int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var executeObj = new ExcuteHttpClient();
            var apiResultModel = new ApiResultModel();
            string api_url = Const.KsUrl.BaseKsApiURL + _urlDeposits;
            var condition = new Dictionary<string, string>();
            try
            {
                // A missing target month falls back to the current month taken from
                // DateTime.Today. The key sent is ym, not target_ym.
                condition.Add("ym", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (param.target_ym ?? DateTime.Today).ToString("yyyy/MM"));
                // The supplier type enum is sent as its integer value.
                condition.Add("supplier_type", PeldeRel.Enums.EnumDisplayName.GetName(PeldeRel.Enums.ConditionTypes.Equal) + (int)param.supplier_type);
                // limit is forwarded unchanged.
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

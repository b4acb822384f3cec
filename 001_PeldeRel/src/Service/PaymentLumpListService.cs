/*
 * Requests the M2 payment lump list by turning an optional payment date range, a set of payment
 * ids and the sort settings into prefixed filter values for ExcuteHttpClient.GetDataListAsync. The
 * date bounds use the greater-or-equal and less-or-equal prefixes with day precision. Ids use the
 * IN prefix, and the sort settings use Equal.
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
    /// 支払い一括一覧表サービス
    /// </summary>
    public class PaymentLumpListService
    {
        private const string _URL = "/api/v1/reports/M2";
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// データを検索します
        /// </summary>
        /// <param name="param">"検索条件"</param>
        public async Task<ApiResultModel> GetPaymentLumpListAllAsync(PeldeRel.Models.PaymentLumpListCondition param
                                                                        , int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var executeObj = new ExcuteHttpClient();
            var apiResultModel = new ApiResultModel();
            string api_url = Const.KsUrl.BaseKsApiURL + _URL;
            var condition = new Dictionary<string, string>();
            try
            {
                if (param.payment_from != null) {
                    // A value that does not parse leaves tmp at DateTime.MinValue, and that year,
                    // month and day are sent.
                    DateTime.TryParse(param.payment_from.ToString(), out var tmp);
                    condition.Add("payment_from", EnumDisplayName.GetName(ConditionTypes.GreaterThanOrEqualsTo) + tmp.ToString("yyyy/MM/dd"));
                }

                if (param.payment_to != null) {
                    DateTime.TryParse(param.payment_to.ToString(),out var tmp);
                    condition.Add("payment_to", EnumDisplayName.GetName(ConditionTypes.LessThanOrEqualsTo) + tmp.ToString("yyyy/MM/dd"));
                }

                // payment_id must not be null. An empty collection sends no id filter at all.
                if (param.payment_id.Count > 0) {
                    string payment_ids = string.Empty;
                    foreach (var t in param.payment_id) {
                        // A comma is added only after something non-blank has been written, so ids
                        // 3, 7 and 12 produce 3,7,12.
                        if (!string.IsNullOrWhiteSpace(payment_ids)) {
                            payment_ids += ",";
                        }
                        payment_ids += t.ToString();
                    }
                    condition.Add("payment_id", EnumDisplayName.GetName(ConditionTypes.IN) + payment_ids);
                }   

                condition.Add("sort_item", EnumDisplayName.GetName(ConditionTypes.Equal) + param.sort_item);
                // Sort column and direction are separate keys, each with the Equal prefix. A false
                // ascending flag sends desc.
                condition.Add("sort_order", EnumDisplayName.GetName(ConditionTypes.Equal) + (param.ascending ? "asc" : "desc"));

                // limit is forwarded unchanged, and the awaited result of GetDataListAsync is
                // returned as is.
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

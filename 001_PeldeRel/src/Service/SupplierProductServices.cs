/*
 * Searches suppliers through the m_suppliers API endpoint by turning the filled fields of an
 * m_suppliersCondition into a filter dictionary. Blank strings and null or out-of-range numbers
 * add no filter, while the customer and supplier flags are always sent. The override creates its
 * own ExcuteHttpClient, awaits one list request and returns the client's ApiResultModel, logging
 * and rethrowing any exception.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 仕入先管理[商品]サービス
    /// </summary>
    public class SupplierProductServices : SupplierServices
    {
        /// <summary>
        /// 仕入先情報取得
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="limit">取得件数</param>
        public async override Task<ApiResultModel> GetSuppliersAllAsync(m_suppliersCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // HttpClientの初期化 
            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();
            // condition must not be null: the first property read happens inside this try, so a
            // null surfaces as an exception that is logged and rethrown.
            try
            {
                // base
                var queryBase = ApiUri.BaseUri + "m_suppliers?";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(condition.supplier_cd))
                {
                    // The supplier code is sent with Equal, while name, kana and address use Like
                    // and the phone number uses PrefixSearch.
                    dic.Add("supplier_cd", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.supplier_cd);
                }
                if (!string.IsNullOrEmpty(condition.supplier_name))
                {
                    dic.Add("supplier_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.supplier_name);
                }
                if (!string.IsNullOrEmpty(condition.supplier_kana))
                {
                    dic.Add("supplier_kana", EnumDisplayName.GetName(ConditionTypes.Like) + condition.supplier_kana);
                }

                if (!string.IsNullOrEmpty(condition.tell_number))
                {
                    dic.Add("tell_number", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.tell_number);
                }
                if (condition.supplier_type != null)
                {
                    dic.Add("supplier_type", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.supplier_type);
                }

                // A prefecture id of zero or below means no prefecture filter.
                if (condition.m_prefecture_id > 0)
                {
                    dic.Add("m_prefecture_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_prefecture_id);
                }

                if (!string.IsNullOrEmpty(condition.address))
                {
                    dic.Add("address", EnumDisplayName.GetName(ConditionTypes.Like) + condition.address);
                }
                // Closing days are filtered from zero upward, so 0 is a real value here; only null
                // or a negative value leaves the filter out.
                if (condition.closing_date != null && condition.closing_date >= 0)
                {
                    dic.Add("closing_date", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.closing_date);
                }
                if (condition.s_closing_date != null && condition.s_closing_date >= 0)
                {
                    dic.Add("s_closing_date", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.s_closing_date);
                }
                // Unlike the closing days, the three unit price determination fields treat 0 as
                // unset and filter only on values above 0.
                if (condition.unit_price_determination != null && condition.unit_price_determination > 0)
                {
                    dic.Add("unit_price_determination", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.unit_price_determination);
                }
                if (condition.c_unit_price_determination != null && condition.c_unit_price_determination > 0)
                {
                    dic.Add("c_unit_price_determination", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.c_unit_price_determination);
                }
                if (condition.s_unit_price_determination != null && condition.s_unit_price_determination > 0)
                {
                    dic.Add("s_unit_price_determination", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.s_unit_price_determination);
                }

                // Both flags are sent whatever their value, so every search is narrowed by them.
                dic.Add("customer_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.customer_flag);
                dic.Add("supplier_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.supplier_flag);

                if (condition.m_client_name_lank != null && condition.m_client_name_lank > 0)
                {
                    dic.Add("m_client_name_lank", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_client_name_lank);
                }

                // When stop_flag is false, only rows with stop_flag 0 are requested; when it is
                // true, no stop filter is sent and rows with any stop_flag value come back.
                if (!condition.stop_flag)
                {
                    dic.Add("stop_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + "0");
                }
                if (!string.IsNullOrEmpty(condition.sort))
                {
                    // Set by indexer rather than Add, and sent as the raw string with no operator
                    // prefix.
                    dic["sort"] = condition.sort;
                }

                // 実施
                var apiresultModelList = client.GetDataListAsync(queryBase, dic, limit);

                // The limit is passed through unchanged, and the result is the client's own
                // ApiResultModel.
                return await Task.FromResult(await apiresultModelList);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

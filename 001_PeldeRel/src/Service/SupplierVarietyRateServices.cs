/*
 * Fetches and registers supplier-by-variety rates at m_supplier_variety_rates. GetRatesAsync turns
 * a t_price_rate_Condition into query pairs whose values are an operator display name joined to
 * the value. PostRates writes one JSON object per valid row. Each call opens its own
 * ExcuteHttpClient, logs start and end with a static NLog logger, and rethrows after logging an
 * exception.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 仕入先品種別掛率情報サービスクラスです。
    /// </summary>
    public class SupplierVarietyRateServices : Livet.NotificationObject
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        #region GetRatesAsync(t_price_rate_Condition, limit = default(int?))：仕入先品種別相場情報取得(非同期実行)                
        /// <summary>
        /// 仕入先品種別相場情報取得
        /// </summary>       
        public async Task<ApiResultModel> GetRatesAsync(t_price_rate_Condition param, int? limit = default(int?))
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var httpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();

            try
            {
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_supplier_variety_rates";

                var snd = new Dictionary<string, string>();
                // type_id is always filtered with Equal; the supplier and variety filters below
                // are optional.
                snd.Add("type_id", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.type_id}");

                // A flag of 0 means no restriction; any other value is matched exactly.
                if (param.m_suppliers.customer_flag != 0)
                {
                    snd.Add("m_supplier_customer_flag", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.m_suppliers.customer_flag}");
                }

                if (param.m_suppliers.supplier_flag != 0)
                {
                    snd.Add("m_supplier_supplier_flag", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.m_suppliers.supplier_flag}");
                }

                // These two unit price determination filters apply only when the values are set.
                if (param.m_suppliers.c_unit_price_determination != null)
                {
                    snd.Add("m_supplier_c_unit_price_determination", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.m_suppliers.c_unit_price_determination}");
                }

                if (param.m_suppliers.s_unit_price_determination != null)
                {
                    snd.Add("m_supplier_s_unit_price_determination", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.m_suppliers.s_unit_price_determination}");
                }

                // At most one supplier filter is sent, checked in the order code, then name, then
                // rank. A checked box with an empty value falls through to the next one.
                if (param.supplier_code_checked && param.m_suppliers.id != 0)
                {
                    snd.Add("m_supplier_id", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.m_suppliers.id}");
                }
                else if (param.supplier_name_checked && !string.IsNullOrEmpty(param.disp_supplier_name))
                {
                    // The name uses the Like operator instead of Equal.
                    snd.Add("m_supplier_name", $"{EnumDisplayName.GetName(ConditionTypes.Like)}{param.disp_supplier_name}");
                }
                else if (param.supplier_lank_checked && param.m_supplier_lank.id != 0)
                {
                    // The rank filter is sent under m_supplier_rank with the id of
                    // m_supplier_lank.
                    snd.Add("m_supplier_rank", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.m_supplier_lank.id}");
                }

                // With stop_flag false only suppliers whose stop flag is 0 are returned; true
                // drops the filter, so stopped suppliers appear too.
                if (!param.stop_flag)
                {
                    snd.Add("m_supplier_stop_flag", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{0}");
                }

                // Variety type wins over variety id when both are checked and set.
                if (param.varieties_type_checked && param.m_varietiesCondition.variety_type != 0)
                {
                    snd.Add("m_variety_type", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.m_varietiesCondition.variety_type}");
                }
                else if (param.varieties_code_checked && param.m_varieties_id != 0)
                {
                    snd.Add("m_variety_id", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}{param.m_varieties_id}");
                }

                // limit is handed to GetDataListAsync unchanged.
                var response = await Task.FromResult(await httpClient.GetDataListAsync(apiurl, snd, limit));

                return response;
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
        #endregion

        #region PostRates()：仕入先品種別相場情報登録                
        /// <summary>
        /// 仕入先品種別相場情報登録
        /// </summary>       

        public async Task<ApiResultModel> PostRates(List<m_supplier_variety_rates> param)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_supplier_variety_rates";

                var json = "[";
                // Rows missing a supplier or variety id are skipped; if none remain, the body is
                // just [].
                param.Where(x => x.m_supplier_id != 0 && x.m_variety_id != 0).ToList().ForEach(x =>
                {
                    // Every object after the first is preceded by a comma.
                    if (json != "[")
                    {
                        json += ",";
                    }
                    json += "{";
                    json += $"\"type_id\":{x.type_id},";
                    json += $"\"m_supplier_id\":{x.m_supplier_id},";
                    // Each row becomes its own object with a one-element data array, so a supplier
                    // with three varieties is sent three times.
                    json += "\"data\":[{";
                    json += $"\"m_variety_id\":{x.m_variety_id}";//必須

                    // A missing rate is sent as an explicit null. For example, type 1, supplier
                    // 10, variety 20 and rate 85 give
                    // {"type_id":1,"m_supplier_id":10,"data":[{"m_variety_id":20,"rate":85}]}.
                    if (x.rate.HasValue)
                    {
                        json += $",\"rate\":{x.rate}";
                    }
                    else
                    {
                        json += ",\"rate\":null";
                    }

                    json += "}";
                    json += "]";
                    json += "}";
                });

                json += "]";

                var response = await Task.FromResult(await httpClient.PostDataListAsync(apiurl, json));
                return response;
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
        #endregion
    }
}

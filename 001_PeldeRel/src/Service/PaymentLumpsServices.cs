/*
 * Searches, reads, saves and deletes bulk withdrawal records through the WebAPI's t_payment_lumps
 * path. The search turns a t_payment_lumpsCondition into query strings and always sorts by
 * -withdrawal_no. Each query value is prefixed with the display name of a ConditionTypes member,
 * obtained through EnumDisplayName.GetName. Saving chooses between the collection path and the
 * record path by whether the model has an id, and deleting sends a JSON array of id objects. Every
 * method builds its own ExcuteHttpClient, logs start and end, and logs and rethrows failures.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 一括出金（t_payment_lumps）のアクセスサービスクラスです
    /// </summary>
    public class PaymentLumpsServices
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();
        private static string URL => ApiSetting.BaseAddress + "/api/v1/t_payment_lumps";

        /// <summary>
        /// 検索
        /// </summary>
        public async Task<ApiResultModel> GetPaymentLumpsAllAsync(t_payment_lumpsCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var conditions = new Dictionary<string, string>();
                conditions.Add("sort", "-withdrawal_no");

                //出金番号
                if (!string.IsNullOrEmpty(condition.withdrawal_no))
                {
                    // Uses the PrefixSearch operator, with the typed number sent as is after that
                    // prefix; an empty string adds no filter.
                    conditions.Add("withdrawal_no", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.withdrawal_no);
                }

                //出金日
                string strDate = "";
                // The range string is from,to, and either side may be blank. When both dates are
                // missing it stays a lone comma and no withdrawal_date filter is sent; only the
                // date part of each value is kept.
                if (condition.withdrawal_date_from.HasValue)
                {
                    strDate += condition.withdrawal_date_from.Value.ToString("yyyy-MM-dd");
                }
                strDate += ",";
                if (condition.withdrawal_date_to.HasValue)
                {
                    strDate += condition.withdrawal_date_to.Value.ToString("yyyy-MM-dd");
                }
                if (strDate != ",")
                {
                    conditions.Add("withdrawal_date", EnumDisplayName.GetName(ConditionTypes.Between) + strDate);
                }

                //支払先
                if (condition.m_supplier_id.HasValue)
                {
                    // HasValue checks only for null, so a supplier id of 0 is still sent as a
                    // filter.
                    conditions.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_supplier_id);
                }

                //自社担当者
                if (condition.own_company_staff_id.HasValue)
                {
                    // The condition's own_company_staff_id goes out under the query name
                    // m_own_company_staff_id.
                    conditions.Add("m_own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.own_company_staff_id);
                }

                return await httpClient.GetDataListAsync(URL, conditions, limit);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 1件取得
        /// </summary>
        public async Task<ApiResultModel> GetPaymentLumpsByIdAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                // The id goes in the path with an empty query dictionary, so id 12 requests
                // t_payment_lumps/12.
                return await httpClient.GetDataListAsync(URL + string.Format("/{0}", id), new Dictionary<string, string>());
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 登録（idなしは新規、ありは更新）
        /// </summary>
        public async Task<ApiResultModel> PostPaymentLumpsAsync(t_payment_lumps model)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                // model.id is compared with null, so an id of 0 still goes to the record path as
                // t_payment_lumps/0; only a missing id posts to the collection path.
                var url = model.id == null ? URL : URL + string.Format("/{0}", model.id);
                return await httpClient.PostDataListAsync(url, JsonConvert.SerializeObject(model));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        public async Task<ApiResultModel> DeletePaymentLumps(List<int> idList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var ids = new List<Dictionary<string, string>>();
                foreach (var id in idList)
                {
                    // For idList [4, 9] the body is [{"id":"4"},{"id":"9"}], with each id written
                    // as a string.
                    ids.Add(new Dictionary<string, string>() { { "id", id.ToString() } });
                }
                return await httpClient.DeleteDataListAsync(URL, JsonConvert.SerializeObject(ids));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

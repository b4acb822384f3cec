/*
 * Reads supplier staff records from the m_supplier_staffs API endpoint and checks whether a staff
 * member is referenced by project or purchase records. The lookup methods build a filter
 * dictionary or an id path, create their own ExcuteHttpClient, await one request and return its
 * ApiResultModel. The usage check instead makes two requests in turn and reduces them to a bool.
 * Each method logs its start and end and logs and rethrows any exception; calls share no state
 * besides the logger and can run in any order.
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
    public class SupplierStaffsServices:BaseService
    {
        /// <summary>
        /// An expression-bodied property, so the base URI is read again on each access.
        /// </summary>
        private static string URL => ApiUri.BaseUri + "m_supplier_staffs";

        /// <summary>
        /// 仕入先担当者一覧情報取得
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <param name="limit">取得件数</param>
        public async Task<ApiResultModel> GetSupplierStaffsListAsync(m_supplier_staffsCondition condition = null, int? limit = null, int invalid_flag = 0)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();
            try
            {
                //　base
                var queryBase = ApiUri.BaseUri + "m_supplier_staffs?";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // With a null condition the dictionary stays empty, so invalid_flag is ignored as
                // well and the request carries no filter at all.
                if (condition != null)
                {
                    if (condition.m_supplier_id != null)
                    {
                        // A supplier id of zero or below adds no filter.
                        if (condition.m_supplier_id > 0)
                        {
                            dic.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_supplier_id);
                        }
                    }

                    if (!string.IsNullOrEmpty(condition.supplier_cd))
                    {
                        // Codes here are sent with the PrefixSearch operator and names with Like,
                        // whereas GetSupplierStaffsByCodeAsync sends the staff code with Equal.
                        dic.Add("supplier_cd", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.supplier_cd);
                    }

                    if (!string.IsNullOrEmpty(condition.supplier_name))
                    {
                        dic.Add("supplier_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.supplier_name);
                    }

                    if (!string.IsNullOrEmpty(condition.staff_cd))
                    {
                        dic.Add("staff_cd", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.staff_cd);
                    }

                    if (!string.IsNullOrEmpty(condition.staff_name))
                    {
                        dic.Add("staff_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.staff_name);
                    }

                    // Only the value 1 adds a filter; the default 0 or any other value sends none,
                    // so rows are not narrowed by invalid_flag.
                    if (invalid_flag == 1)
                    {
                        dic.Add("invalid_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + "1");
                    }
                }

                // 実施
                var apiresultModelList = client.GetDataListAsync(queryBase, dic, limit, "supplier_cd,staff_cd");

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

        /// <summary>
        /// 仕入先担当者情報取得
        /// </summary>
        public async Task<ApiResultModel> GetSupplierStaffsByCodeAsync(string staff_cd, int? m_supplier_id = 0)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();
            try
            {
                // base
                var queryBase = ApiUri.BaseUri + "m_supplier_staffs?";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // Each filter is added only when given; with an empty code and a supplier id of
                // null or 0, the request is sent with no filter.
                if (!string.IsNullOrEmpty(staff_cd))
                {
                    dic.Add("staff_cd", EnumDisplayName.GetName(ConditionTypes.Equal) + staff_cd);
                }
                // Null and 0 are both treated as absent, so the default value leaves the supplier
                // filter out.
                if ((m_supplier_id ?? 0) > 0)
                {
                    dic.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + m_supplier_id);
                }

                // 実施
                var apiresultModelList = client.GetDataListAsync(queryBase, dic);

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
        /// <summary>
        /// 仕入先担当者情報取得
        /// </summary>
        /// <param name="id">仕入先担当者ID</param>
        public async Task<ApiResultModel> GetSupplierStaffsByIdAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel resultModel = new ApiResultModel();
            try
            {
                // base
                var queryBase = ApiUri.BaseUri + "m_supplier_staffs/" + id.ToString();

                // 実施
                var apiresultModelList = client.GetDataListAsync(queryBase, null);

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

        /// <summary>
        /// 仕入先担当者情報利用存在チェック
        /// </summary>
        public async Task<bool> IsDeletedCheckAsync(int? id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The same filter dictionary is reused for both lookups; a null id appends nothing
            // after the operator prefix.
            dic.Add("m_supplier_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + id);

            var url = string.Empty;
            bool result = false;

            try
            {
                //取引情報チェック
                url = ApiUri.BaseUri + "t_project_bases";
                // Both requests are awaited in sequence before any check, so the purchase lookup
                // is made even when the project lookup alone already decides the answer.
                ApiResultModel resultProj = await client.GetDataListAsync(url, dic);

                url = ApiUri.BaseUri + "t_purchase_bases";
                ApiResultModel resultServ = await client.GetDataListAsync(url, dic);


                // A record counts as found on a status below 300 with a body other than an
                // empty JSON array, "[]". An error status counts as used.
                if (resultProj.StatusCode >= 300 || "[]".Equals(resultProj.ResponseBody) == false)
                {
                    // Example: status 200 with body [] on both lookups leaves result false, while
                    // a 500 from the project lookup alone is enough to return true.
                    result = true;
                }
                else if (resultServ.StatusCode >= 300 || "[]".Equals(resultServ.ResponseBody) == false)
                {
                    result = true;
                }

                // The result is false only when both lookups answered below 300 with exactly [] as
                // the body.
                return await Task.FromResult(result);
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

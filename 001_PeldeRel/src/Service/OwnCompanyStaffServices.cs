/*
 * Reads and writes the own-company staff master through the web API. The list query applies
 * optional filters and a sort override. The other calls look a record up by code or by id, delete
 * one or several records, and create or update a record from a multipart form. The URL property
 * holds the base endpoint used for lookup by id, delete and post. The list and code queries build
 * the same base with a trailing "?". Each call creates its own ExcuteHttpClient. Every call except
 * the post writes start and end log entries and logs exceptions before rethrowing them.
 */
using System;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Helpers;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;

namespace PeldeRel.Service
{
    /// <summary>
    /// 自社担当者情報マスタのサービス
    /// </summary>
    public class OwnCompanyStaffServices : BaseService
    {

        /// <summary>
        /// 自社担当者情報マスタのURL
        /// </summary>
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_own_company_staffs";

        /// <summary>
        /// 自社担当者情報マスタの取得処理
        /// </summary>
        /// <param name="condition">指定検索条件</param>
        /// <param name="limit">最大件数</param>
        public async Task<ApiResultModel> GetOwnCompanyStaffsListAsync(m_own_company_staffsCondition condition = null, int? limit = null, int invalid_flag = 0)
        {
            // The declaring type's full name tags this call's start and end log entries.
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            var httpClient = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                // URL先頭部分は固定
                string url = ApiSetting.BaseAddress + "/api/v1/m_own_company_staffs?";

                // The sort starts as staff_cd. Filters are added only when a condition object is
                // given; a null condition returns the sorted list with no filter.
                Dictionary<string, string> condition2 = new Dictionary<string, string>();

                //初期ソート条件
                condition2.Add("sort", "staff_cd");

                if (condition != null)
                {
                    //担当者コード
                    if (!string.IsNullOrEmpty(condition.staff_cd))
                    {
                        // Staff code uses a prefix-search condition, the name uses a Like
                        // condition, and the department uses Equal only when its id is positive.
                        // Each value is that condition's display name followed by the search text.
                        condition2.Add("staff_cd", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.staff_cd);
                    }

                    if (!string.IsNullOrEmpty(condition.staff_name))
                    {
                        condition2.Add("staff_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.staff_name);
                    }

                    //部署ID
                    if (condition.m_department_id > 0)
                    {
                        condition2.Add("m_department_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_department_id);
                    }

                    if (!string.IsNullOrEmpty(condition.sort))
                    {
                        // The indexer replaces the default sort. Calling Add here would throw
                        // because the "sort" key already exists.
                        condition2["sort"] = condition.sort;
                    }

                    //無効データ取得
                    if (invalid_flag == 1)
                    {
                        // The invalid-data filter sits inside the condition block. A null
                        // condition with invalid_flag 1 therefore adds no filter, and the default
                        // 0 never adds one.
                        condition2.Add("invalid_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + "1");
                    }
                }

                //自社担当者情報一覧取得
                return await Task.FromResult(await httpClient.GetDataListAsync(url, condition2, limit, ""));
            }
            catch (Exception e)
            {
                // Logs the stack trace and message, then rethrows; the end entry is still written
                // by finally.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 自社担当者情報マスタの取得処理
        /// </summary>
        /// <param name="staff_cd">指定された担当者コードのデータを取得する</param>
        public async Task<ApiResultModel> GetOwnCompanyStaffsByCodeAsync(string staff_cd)
        {
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            var httpClient = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                // URL先頭部分は固定
                string url = ApiSetting.BaseAddress + "/api/v1/m_own_company_staffs?";

                Dictionary<string, string> condition = new Dictionary<string, string>();

                //担当者コード
                if (!string.IsNullOrEmpty(staff_cd))
                {
                    // This is an exact-match filter. A null or empty code adds no filter, so the
                    // request returns the unfiltered list.
                    condition.Add("staff_cd", EnumDisplayName.GetName(ConditionTypes.Equal) + staff_cd);
                }

                //自社担当者情報一覧取得
                return await Task.FromResult(await httpClient.GetDataListAsync(url, condition));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 自社担当者情報マスタの削除
        /// </summary>
        /// <param name="id"></param>
        public async Task<ApiResultModel> DeleteOwnCompanyStaffsAsync(int id)
        {
            // Wraps the single id in a list and delegates, so validation happens in the list
            // method. A one-item list always passes it, whatever the id value.
            List<int> idList = new List<int>();
            idList.Add(id);
            return await DeleteOwnCompanyStaffsListAsync(idList);
        }

        /// <summary>
        /// 自社担当者情報マスタの削除
        /// </summary>
        /// <param name="idList"></param>
        public async Task<ApiResultModel> DeleteOwnCompanyStaffsListAsync(List<int> idList)
        {
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            // A null or empty list is rejected before the try, so no request is made and no end
            // entry is logged.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }

            var httpClient = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                //自社担当者情報削除
                string url = URL;

                // Each id becomes its own dictionary with a string value, so [3, 8] is serialized
                // as [{"id":"3"},{"id":"8"}]. Unlike the headline-name delete, the ids are sent as
                // strings, not numbers.
                List<Dictionary<string, string>> condition = new List<Dictionary<string, string>>();

                foreach (int id in idList)
                {
                    Dictionary<string, string> condition1 = new Dictionary<string, string>();
                    condition1.Add("id", id.ToString());
                    condition.Add(condition1);
                }

                //自社担当者情報削除
                string jsonData = JsonConvert.SerializeObject(condition);
                return await Task.FromResult(await httpClient.DeleteDataListAsync(url, jsonData));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 自社担当者情報マスタの取得処理
        /// </summary>
        /// <param name="id">指定されたIDのデータを取得する</param>
        public async Task<ApiResultModel> GetOwnCompanyStaffsByIdAsync(int id)
        {
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            var httpClient = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            // The id is added to the path, so id 12 requests .../m_own_company_staffs/12, with no
            // query conditions.
            try
            {
                // URL先頭部分は固定
                string url = URL + "/" + id.ToString();

                //自社担当者情報取得
                return await Task.FromResult(await httpClient.GetDataListAsync(url));
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Creates or updates a staff record. A positive id puts the key in the URL and also in the
        /// form. This method writes no log entries.
        /// </summary>
        public async Task<ApiResultModel> PostOwnCompanyStaffsByOrKeyAsync(m_own_company_staffs model)
        {
            if (model == null)
            {
                throw new ArgumentException("引数不正");
            }

            var httpClient = new ExcuteHttpClient();

            try
            {
                // URL先頭部分は固定
                string url = URL;
                if(model.id > 0)
                {
                    url += "/";
                    url += model.id;
                }

                var content = new MultipartFormDataContent();
                // Optional text parts are sent only when non-empty, so leaving one blank leaves
                // that part out of the form rather than sending an empty value.
                if (!string.IsNullOrEmpty(model.staff_cd))
                {
                    content.Add(new StringContent(model.staff_cd), "staff_cd");
                }
                if (!string.IsNullOrEmpty(model.staff_name))
                {
                    content.Add(new StringContent(model.staff_name), "staff_name");
                }
                if (string.IsNullOrEmpty(model.mobile_number))
                {
                    // mobile_number and email are always sent. A missing value is written back to
                    // the caller's model as an empty string, so the passed object is changed by
                    // this call.
                    model.mobile_number = string.Empty;
                }
                content.Add(new StringContent(model.mobile_number), "mobile_number");
                if (string.IsNullOrEmpty(model.email))
                {
                    model.email = string.Empty;
                }
                content.Add(new StringContent(model.email), "email");
                if (!string.IsNullOrEmpty(model.spare_1))
                {
                    content.Add(new StringContent(model.spare_1), "spare_1");
                }
                if (!string.IsNullOrEmpty(model.spare_2))
                {
                    content.Add(new StringContent(model.spare_2), "spare_2");
                }
                if (!string.IsNullOrEmpty(model.spare_3))
                {
                    content.Add(new StringContent(model.spare_3), "spare_3");
                }
                if (!string.IsNullOrEmpty(model.spare_d1))
                {
                    content.Add(new StringContent(model.spare_d1), "spare_d1");
                }
                if (!string.IsNullOrEmpty(model.spare_d2))
                {
                    content.Add(new StringContent(model.spare_d2), "spare_d2");
                }
                if (!string.IsNullOrEmpty(model.spare_d3))
                {
                    content.Add(new StringContent(model.spare_d3), "spare_d3");
                }
                if (!string.IsNullOrEmpty(model.stamp_image))
                {
                    content.Add(new StringContent(model.stamp_image), "stamp_image");
                }

                //更新時
                if (model.id > 0)
                {
                    content.Add(new StringContent(model.id.ToString()), "id");
                }

                // The department part is always present; an id of 0 or less is sent as an empty
                // value.
                if (model.m_department_id > 0)
                {
                    content.Add(new StringContent(model.m_department_id.ToString()), "m_department_id");
                }
                else
                {
                    content.Add(new StringContent(String.Empty), "m_department_id");
                }

                // invalid_flag is sent when it is 0 or more; negative values are left out.
                if (model.invalid_flag >= 0)
                {
                    content.Add(new StringContent(model.invalid_flag.ToString()), "invalid_flag");
                }

                // stamp_image_file holds a local path. The whole file is read and posted under
                // that part name with the path's file name, separately from the stamp_image text.
                // A read failure throws into the catch.
                if (!string.IsNullOrEmpty(model.stamp_image_file))
                {
                    string filePath = model.stamp_image_file;
                    string fileName = System.IO.Path.GetFileName(filePath);

                    content.Add(new ByteArrayContent(System.IO.File.ReadAllBytes(filePath)), "stamp_image_file", fileName);
                }

                //送信データ
                return await Task.FromResult(await httpClient.PostDataListAsync(url, content));
            }
            catch (Exception)
            {
                // Rethrows unchanged with no logging, so callers receive the original exception.
                throw;
            }
        }
    }
}

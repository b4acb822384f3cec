/*
 * Wraps the department master endpoint under ApiSetting.BaseAddress: list search, lookup by code
 * or by id, delete by one or many ids, and create-or-update. Each call builds its own
 * ExcuteHttpClient instance and passes it a URL plus the request data. Query methods fill a string
 * dictionary of filters for GetDataListAsync. Deletes serialize the ids to JSON text for
 * DeleteDataListAsync. The save builds multipart form content for PostDataListAsync. Most methods
 * log a start and an end entry around a try/finally, log any exception and rethrow it, and return
 * the helper's ApiResultModel as received.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using static PeldeRel.Enums.EnumDisplayName;

namespace PeldeRel.Service
{
    public class DepartmentServices : BaseService
    {
        /// <summary>
        /// Computed on every access, so a change to ApiSetting.BaseAddress at run time is picked up
        /// by the next delete or save. The get methods build their own URL strings from
        /// ApiSetting.BaseAddress instead.
        /// </summary>
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_departments";

        /// <summary>
        /// API: 部門マスタ取得 api/api/v1/m_departments
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDepartmentsListAsync(m_departmentsCondition condition,
            int? limit = null)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                #region Keyクエリパラメータ
                string str_url = ApiSetting.BaseAddress + "/api/v1/m_departments?";
                // Keys are API field names. Values carry a ConditionTypes prefix followed by the
                // user's text. A key may be added only once, which is why the sort override below
                // uses the indexer rather than Add.
                var dicParam = new Dictionary<string, string>();

                //並べ替え:
                dicParam.Add("sort", "department_cd");

                //部署コード
                if (!string.IsNullOrEmpty(condition.department_cd))
                {
                    // Only a non-empty code is sent, so a null or empty department_cd leaves the
                    // code unfiltered. The key comes from nameof, so it follows the model property
                    // name if that is renamed.
                    dicParam.Add(nameof(m_departments.department_cd), $"{ConditionTypes.PrefixSearch.GetName()}{condition.department_cd}");
                }

                //部署名

                if (!string.IsNullOrEmpty(condition.department_name))
                {
                    // Same rule as the code filter, but with the Like prefix. An empty name adds
                    // no key at all rather than an empty condition.
                    dicParam.Add(nameof(m_departments.department_name), $"{ConditionTypes.Like.GetName()}{condition.department_name}");
                }

                if (!string.IsNullOrEmpty(condition.sort))
                {
                    // Replaces the default department_cd sort through the indexer, because calling
                    // Add would throw on the existing sort key. For example, a sort of
                    // "department_name" sends only that value.
                    dicParam["sort"] = condition.sort;
                }

                // limit is passed through untouched. When it is null the row count is left to
                // GetDataListAsync's own handling.
                result = await Task.FromResult(await helper.GetDataListAsync(str_url, dicParam, limit));
                #endregion
            }
            catch (Exception ex)
            {
                // Logs the stack trace and message, then rethrows, so callers see the failure
                // instead of receiving an empty ApiResultModel.
                Logger.Error($"{ex.StackTrace}" + ":" + $"{ex.Message}");
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so each start entry logged above is paired with
                // an end entry.
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        /// <summary>
        /// 単一取得 部門マスタ
        /// </summary>
        /// <param name="department_cd"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDepartmentsByCodeAsync(string department_cd)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                string str_url = ApiSetting.BaseAddress + "/api/v1/m_departments?";
                var dicParam = new Dictionary<string, string>();

                if (!string.IsNullOrEmpty(department_cd))
                {
                    // An empty code adds no filter, so the request goes out with no condition at
                    // all rather than one that matches nothing. A code such as "A10" is sent under
                    // the department_cd key with the Equal prefix.
                    dicParam.Add(nameof(department_cd), $"{ConditionTypes.Equal.GetName()}{department_cd}");
                }

                // No limit argument is given, so the helper's default applies.
                result = await Task.FromResult(await helper.GetDataListAsync(str_url, dicParam));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}" + ":" + $"{ex.Message}");
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        /// <summary>
        /// 単一取得 部門マスタ
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDepartmentsByIdAsync(int id)
        { 
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                // The id goes into the path rather than the query. Any int, including 0 or a
                // negative value, is appended as is. Null parameters mean no filter dictionary is
                // sent.
                string str_url = ApiSetting.BaseAddress + "/api/v1/m_departments/"+ id.ToString();
                result = await Task.FromResult(await helper.GetDataListAsync(str_url, null));
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}" + ":" + $"{ex.Message}");
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        /// <summary>
        /// 単一削除 部門マスタ
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteDepartmentstAsync(int id)
        {
            var idList = new List<int>();
            idList.Add(id);
            // Wraps the id in a one-element list, so single and bulk deletes share the same
            // validation and request body.
            return await DeleteDepartmentsListAsync(idList);
        }

        /// <summary>
        /// リスト削除 部門マスタ
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteDepartmentsListAsync(List<int> idList)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            // Validation sits before the try block. A null or empty list therefore throws
            // ArgumentException with no HTTP call and no end log entry.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }
            var helper = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                string str_url = URL;
                var lstid = new List<Dictionary<string, string>>();
                foreach (var element in idList)
                {
                    // Each id becomes its own object with the id as a string. For ids 3 and 7 the
                    // body is [{"id":"3"},{"id":"7"}]. Duplicate ids are not removed, so each one
                    // produces its own object.
                    Dictionary<string, string> p = new Dictionary<string, string> { { "id", element.ToString() } };
                    lstid.Add(p);
                }

                var strIds = Newtonsoft.Json.JsonConvert.SerializeObject(lstid);
                // Deletes go to the collection URL without an id in the path. The ids travel only
                // in the JSON text.
                result = await Task.FromResult(await helper.DeleteDataListAsync(str_url, strIds));
            }
            catch (Exception ex)
            {
                Logger.Error($"" + $"{ex.StackTrace}" + ":" + $"{ex.Message}");
                throw ex;
            }
            finally 
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

            return result;
        }

        /// <summary>
        /// 部門マスタ　追加と修正
        /// <para>登録のプラグイン</para>
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostDepartmentsByOrKeyAsync(m_departments model)
        {
            // A null model throws before anything is logged or sent.
            if (model == null) 
            {
                throw new ArgumentException("引数不正");
            }
            var helper = new ExcuteHttpClient();
            try
            {
                string str_url = URL;
                // Only a positive id appends "/{id}"; a null or zero id posts to the collection
                // path.
                if (model.id > 0 && model.id != null)
                {
                    str_url += "/";
                    str_url = $"{str_url}{model.id}";
                }
                // Every field is sent as a form part even when it is empty. Null strings become
                // empty text through ??, so each StringContent gets a value, and the numeric and
                // flag fields are sent via ToString. The bank_account_type fields always send 2,
                // and bank_account_code1 to 3 send 4, 5 and 6; the model's own values for those
                // six fields are not read.
                var dicPamram = new MultipartFormDataContent
                {
                    { new StringContent(model.department_cd ?? string.Empty), nameof(model.department_cd) },
                    { new StringContent(model.department_name ?? string.Empty), nameof(model.department_name) },
                    { new StringContent(model.department_name_2 ?? string.Empty), nameof(model.department_name_2) },
                    { new StringContent(model.postal_code ?? string.Empty), nameof(model.postal_code) },
                    { new StringContent(model.m_prefecture_id.ToString()), nameof(model.m_prefecture_id) },
                    { new StringContent(model.address_1 ?? string.Empty), nameof(model.address_1) },
                    { new StringContent(model.address_2 ?? string.Empty), nameof(model.address_2) },
                    { new StringContent(model.department_head_name ?? string.Empty), nameof(model.department_head_name) },
                    { new StringContent(model.print_department_head_name_flag.ToString()), nameof(model.print_department_head_name_flag) },
                    { new StringContent(model.tell_number ?? string.Empty), nameof(model.tell_number) },
                    { new StringContent(model.fax_number ?? string.Empty), nameof(model.fax_number) },
                    { new StringContent(model.invoice_number ?? string.Empty), nameof(model.invoice_number) },
                    { new StringContent(2.ToString()), nameof(model.bank_account_type1) },
                    { new StringContent(4.ToString()), nameof(model.bank_account_code1) },
                    { new StringContent(model.m_bank_id1.ToString()), nameof(model.m_bank_id1) },
                    { new StringContent(model.deposit_type1.ToString()), nameof(model.deposit_type1) },
                    { new StringContent(model.bank_account_name1 ?? string.Empty), nameof(model.bank_account_name1) },
                    { new StringContent(model.bank_account_number1 ?? string.Empty), nameof(model.bank_account_number1) },
                    { new StringContent(2.ToString()), nameof(model.bank_account_type2) },
                    { new StringContent(5.ToString()), nameof(model.bank_account_code2) },
                    { new StringContent(model.m_bank_id2.ToString()), nameof(model.m_bank_id2) },
                    { new StringContent(model.deposit_type2.ToString()), nameof(model.deposit_type2) },
                    { new StringContent(model.bank_account_name2 ?? string.Empty), nameof(model.bank_account_name2) },
                    { new StringContent(model.bank_account_number2 ?? string.Empty), nameof(model.bank_account_number2) },
                    { new StringContent(2.ToString()), nameof(model.bank_account_type3) },
                    { new StringContent(6.ToString()), nameof(model.bank_account_code3) },
                    { new StringContent(model.m_bank_id3.ToString()), nameof(model.m_bank_id3) },
                    { new StringContent(model.deposit_type3.ToString()), nameof(model.deposit_type3) },
                    { new StringContent(model.bank_account_name3 ?? string.Empty), nameof(model.bank_account_name3) },
                    { new StringContent(model.bank_account_number3 ?? string.Empty), nameof(model.bank_account_number3) },
                    { new StringContent(model.info_1 ?? string.Empty), nameof(model.info_1) },
                    { new StringContent(model.info_2 ?? string.Empty), nameof(model.info_2) },
                    { new StringContent(model.info_3 ?? string.Empty), nameof(model.info_3) },
                    { new StringContent(model.info_4 ?? string.Empty), nameof(model.info_4) },
                    { new StringContent(model.info_5 ?? string.Empty), nameof(model.info_5) },
                    { new StringContent(model.info_6 ?? string.Empty), nameof(model.info_6) },
                    { new StringContent(model.email ?? string.Empty), nameof(model.email) },
                    { new StringContent(model.print_invoice_number_flag.ToString()), nameof(model.print_invoice_number_flag) },
                    { new StringContent(model.print_postal_code_flag.ToString()), nameof(model.print_postal_code_flag) },
                    { new StringContent(model.print_address1_flag.ToString()), nameof(model.print_address1_flag) },
                    { new StringContent(model.print_address2_flag.ToString()), nameof(model.print_address2_flag) },
                    { new StringContent(model.print_tel_fax_flag.ToString()), nameof(model.print_tel_fax_flag) },
                    { new StringContent(model.print_info1_flag.ToString()), nameof(model.print_info1_flag) },
                    { new StringContent(model.print_info2_flag.ToString()), nameof(model.print_info2_flag) },
                    { new StringContent(model.print_info3_flag.ToString()), nameof(model.print_info3_flag) },
                    { new StringContent(model.print_info4_flag.ToString()), nameof(model.print_info4_flag) },
                    { new StringContent(model.print_info5_flag.ToString()), nameof(model.print_info5_flag) },
                    { new StringContent(model.print_info6_flag.ToString()), nameof(model.print_info6_flag) }
                };

                // Returns from inside the try block, and the finally block still logs the end
                // entry once the post completes or fails.
                return await Task.FromResult(await helper.PostDataListAsync(str_url, dicPamram));
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged here, without the message, before the exception
                // is rethrown.
                Logger.Error($"{ex.StackTrace}");
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
    }
}

/*
 * Calls the project endpoints under /api/v1/t_project_bases, the two credit-limit check endpoints
 * and two report searches. Each method builds its URL from ApiSetting.BaseAddress and creates its
 * own ExcuteHttpClient. It then returns whatever ApiResultModel or bool that call yields, logging
 * start and end around it. The search method turns a t_project_basesCondition into a query
 * dictionary whose values are an operator prefix followed by the value; other methods put the id
 * in the path or send a small JSON body. The class keeps no instance state, so its methods can be
 * called in any order.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Reflection;
using Newtonsoft.Json.Converters;

namespace PeldeRel.Service
{
    public class ProjectBaseServices : BaseService
    {

        /// <summary>
        /// Expression-bodied, so it is rebuilt from ApiSetting.BaseAddress on every access and
        /// follows any later change to it. The trailing "?" lets callers append a query string
        /// directly, as GetProjectBasesByIdAsync does.
        /// </summary>
        static string URL => ApiSetting.BaseAddress + "/api/v1/t_project_bases?";

        /// <summary>
        /// 案件マスタ情報を取得
        /// </summary>
        public async Task<ApiResultModel> GetProjectBasesConditionAsync(t_project_basesCondition Condition, int? limit = null)
        {
            // Runs before the try block, so the matching end entry in the finally block is written
            // whether the request succeeds or throws.
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel response = new ApiResultModel();
            try
            {
                // The base URL is passed to GetDataListAsync unchanged; every filter travels in
                // keyValues instead.
                var url = URL;
                //カテゴリを指定
                var keyValues = new Dictionary<string, string>();

                //あいまい検索か、後方かの演算子を取得する
                EnumDisplayNameConverter converter_Prefix = new EnumDisplayNameConverter(typeof(ConditionTypes));

                //案件番号検索
                if (!string.IsNullOrEmpty(Condition.project_code))
                {
                    // Every filter is added with Dictionary.Add, which throws on a repeated key.
                    // The keys here are distinct, apart from expiration_date, which the estimating
                    // block sets through the indexer. Each value is the converter's text for the
                    // chosen ConditionTypes member followed by the raw value. Code fields use
                    // PrefixSearch, free-text names use Like, and ids use Equal.
                    keyValues.Add("project_code", $"{converter_Prefix.ConvertToString(ConditionTypes.PrefixSearch)}" + Condition.project_code);
                }
                //案件名検索
                if (!string.IsNullOrEmpty(Condition.project_name))
                {
                    keyValues.Add("project_name", $"{converter_Prefix.ConvertToString(ConditionTypes.Like)}" + Condition.project_name);
                }
                //商圏検索
                if (Condition.m_property_id.GetValueOrDefault() != 0)
                {
                    // GetValueOrDefault turns null into 0, so both an unset id and an explicit 0
                    // send no m_property_id filter. The same rule applies to every nullable id
                    // below.
                    keyValues.Add("m_property_id", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + Condition.m_property_id);
                }
                //案件管理コード検索
                if (!string.IsNullOrEmpty(Condition.project_manage_code))
                {
                    keyValues.Add("project_manage_code", $"{converter_Prefix.ConvertToString(ConditionTypes.PrefixSearch)}" + Condition.project_manage_code);
                }
                //得意先
                if (Condition.m_supplier_id.GetValueOrDefault() != 0)
                {
                    keyValues.Add("m_supplier_id", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + Condition.m_supplier_id);
                }
                //社員検索
                if (Condition.m_own_company_staff_id.GetValueOrDefault() != 0)
                {
                    keyValues.Add("m_own_company_staff_id", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + Condition.m_own_company_staff_id);
                }

                //検索区分
                if (Condition.status != 0)
                {
                    //案件ステータス
                    keyValues.Add("project_status", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + Condition.status);
                    // Only status 1 adds the expiration range here. If estimating_status is also
                    // set, the block below sets the same "expiration_date" key again with the
                    // same value.
                    if (Condition.status == 1)
                    {
                        //有効期限
                        var expirationStr = "";
                        // Builds a "from,to" range. With only a start date this gives
                        // "yyyy-MM-dd," and with only an end date ",yyyy-MM-dd". With neither it
                        // leaves ",", which the check below drops. A null date and
                        // DateTime.MinValue count as unset.
                        if (Condition.expiration_date_from.GetValueOrDefault() != DateTime.MinValue) { expirationStr += Condition.expiration_date_from.Value.ToString("yyyy-MM-dd"); }
                        expirationStr += ",";
                        if (Condition.expiration_date_to.GetValueOrDefault() != DateTime.MinValue) { expirationStr += Condition.expiration_date_to.Value.ToString("yyyy-MM-dd"); }
                        if (expirationStr != ",")
                        {
                            keyValues.Add("expiration_date", $"{converter_Prefix.ConvertToString(ConditionTypes.Between)}" + expirationStr);
                        }
                    }

                }
                //見積中
                if (Condition.estimating_status)
                {
                    // Each status checkbox below works the same way. When the flag is true, its
                    // key is sent as Equal followed by the literal 0; when it is false, no key is
                    // sent at all.
                    keyValues.Add("estimating_status", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + 0);
                    //有効期限
                    var expirationStr = "";
                    if (Condition.expiration_date_from.GetValueOrDefault() != DateTime.MinValue) { expirationStr += Condition.expiration_date_from.Value.ToString("yyyy-MM-dd"); }
                    expirationStr += ",";
                    if (Condition.expiration_date_to.GetValueOrDefault() != DateTime.MinValue) { expirationStr += Condition.expiration_date_to.Value.ToString("yyyy-MM-dd"); }
                    if (expirationStr != ",")
                    {
                        // Uses the indexer rather than Add. When status is 1 and this flag is also
                        // set, expiration_date is already present, and Add would throw
                        // ArgumentException.
                        keyValues["expiration_date"] = $"{converter_Prefix.ConvertToString(ConditionTypes.Between)}" + expirationStr;
                    }
                }
                //受注
                if (Condition.ordersReceived_status)
                {
                    keyValues.Add("ordersReceived_status", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + 0);
                }
                //施工中
                if (Condition.ceeds_status)
                {
                    keyValues.Add("ceeds_status", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + 0);
                }
                //廃案
                if (Condition.discard_status)
                {
                    keyValues.Add("discard_status", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + 0);
                }
                //完了
                if (Condition.stOrder_status)
                {
                    keyValues.Add("stOrder_status", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + 0);
                }
                //受注済締め
                if (Condition.billingClosed_status)
                {
                    keyValues.Add("billingClosed_status", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + 0);
                }
                //案件ステータス日付
                string project_status_date = "";
                // Same "from,to" rule as the expiration range: a lone bound leaves the other side
                // of the comma empty, and a bare "," means no filter.
                if (Condition.status_date_from.GetValueOrDefault() != DateTime.MinValue) { project_status_date += Condition.status_date_from.Value.ToString("yyyy-MM-dd"); }
                project_status_date += ",";
                if (Condition.status_date_to.GetValueOrDefault() != DateTime.MinValue) { project_status_date += Condition.status_date_to.Value.ToString("yyyy-MM-dd"); }
                if (project_status_date != ",")
                {
                    keyValues.Add("project_status_date", $"{converter_Prefix.ConvertToString(ConditionTypes.Between)}" + project_status_date);
                }
                //売上予定日
                string billing_expected_date = "";
                // This start date is tested only for null, so any value that is present, even
                // DateTime.MinValue, is formatted into the range. The end date uses the MinValue
                // test like the other ranges.
                if (Condition.billing_expected_date_from != null) { billing_expected_date += Condition.billing_expected_date_from.Value.ToString("yyyy-MM-dd"); }
                billing_expected_date += ",";
                if (Condition.billing_expected_date_to.GetValueOrDefault() != DateTime.MinValue) { billing_expected_date += Condition.billing_expected_date_to.Value.ToString("yyyy-MM-dd"); }
                if (billing_expected_date != ",")
                {
                    keyValues.Add("billing_expected_date", $"{converter_Prefix.ConvertToString(ConditionTypes.Between)}" + billing_expected_date);
                }
                //商材・サービス
                if (Condition.m_product_id.GetValueOrDefault() != 0)
                {
                    keyValues.Add("m_product_id", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + Condition.m_product_id);
                }
                //部門
                if (Condition.m_department_id.GetValueOrDefault() != 0)
                {
                    keyValues.Add("m_department_id", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + Condition.m_department_id);
                }
                //商材・サービスコード
                if (!string.IsNullOrEmpty(Condition.product_cd_Like))
                {
                    // Turns full-width spaces into ASCII spaces before the Likes operator is
                    // applied. The cleaned text is also written back onto the caller's Condition
                    // object, so the caller sees the change.
                    Condition.product_cd_Like = Condition.product_cd_Like.Replace("　", " ");
                    keyValues.Add("product_cd", $"{converter_Prefix.ConvertToString(ConditionTypes.Likes)}" + Condition.product_cd_Like);
                }
                //商材・サービス検索
                if (!string.IsNullOrEmpty(Condition.product_name_Like))
                {
                    // Same full-width space handling as the product code, and it likewise rewrites
                    // the caller's condition.
                    Condition.product_name_Like = Condition.product_name_Like.Replace("　", " ");
                    keyValues.Add("product_name", $"{converter_Prefix.ConvertToString(ConditionTypes.Likes)}" + Condition.product_name_Like);
                }
                //規格検索
                if (!string.IsNullOrEmpty(Condition.standard_Like))
                {
                    // Same full-width space handling, applied to the standard text.
                    Condition.standard_Like = Condition.standard_Like.Replace("　", " ");
                    keyValues.Add("standard", $"{converter_Prefix.ConvertToString(ConditionTypes.Likes)}" + Condition.standard_Like);
                }

                //取引条件
                if (Condition.trading_condition.GetValueOrDefault() != 0)
                {
                    keyValues.Add("trading_condition", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + Condition.trading_condition);
                }
                //施工予定期間
                if (Condition.plan_construction_period_from.GetValueOrDefault() != DateTime.MinValue)
                {
                    // Unlike the other date filters, the construction period is sent as two keys:
                    // a greater-or-equal start and a less-or-equal end. Each is added only when
                    // that bound is set.
                    keyValues.Add("plan_construction_period_from", $"{converter_Prefix.ConvertToString(ConditionTypes.GreaterThanOrEqualsTo)}" + Condition.plan_construction_period_from.Value.ToString("yyyy-MM-dd"));
                }
                if (Condition.plan_construction_period_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    keyValues.Add("plan_construction_period_to", $"{converter_Prefix.ConvertToString(ConditionTypes.LessThanOrEqualsTo)}" + Condition.plan_construction_period_to.Value.ToString("yyyy-MM-dd"));
                }
                //納期
                string delivery_date = "";
                // Delivery date uses the shared "from,to" Between form. For example, with only an
                // end date set the value becomes the Between prefix plus ",yyyy-MM-dd".
                if (Condition.delivery_date_from.GetValueOrDefault() != DateTime.MinValue) { delivery_date += Condition.delivery_date_from.Value.ToString("yyyy-MM-dd"); }
                delivery_date += ",";
                if (Condition.delivery_date_to.GetValueOrDefault() != DateTime.MinValue) { delivery_date += Condition.delivery_date_to.Value.ToString("yyyy-MM-dd"); }
                if (delivery_date != ",")
                {
                    keyValues.Add("delivery_date", $"{converter_Prefix.ConvertToString(ConditionTypes.Between)}" + delivery_date);
                }

                //集計区分1～4
                for (int i = 1; i <= 4; i++)
                {
                    // Reads aggregate_type_1 to aggregate_type_4 by reflection and parses each
                    // value's text as an int. A missing property makes GetProperty return null,
                    // and text that is not an integer makes int.Parse throw. Either failure
                    // reaches the catch block, which logs and rethrows. A value of 0 adds no
                    // filter.
                    int value = int.Parse(Condition.GetType().GetProperty("aggregate_type_" + i).GetValue(Condition).ToString());
                    if (value != 0)
                    {
                        keyValues.Add("aggregate_type_" + i, $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + value);
                    }
                }
                //ロック案件のみ
                if (Condition.s_lock_flag)
                {
                    // Same flag rule as the status checkboxes: a true flag sends Equal followed by
                    // 0.
                    keyValues.Add("s_lock_flag", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + 0);
                }
                //請求書発行不要
                if (Condition.not_invoice)
                {
                    keyValues.Add("not_invoice", $"{converter_Prefix.ConvertToString(ConditionTypes.Equal)}" + 0);
                }
                // The limit argument is forwarded to the client. Wrapping the awaited result in
                // Task.FromResult and awaiting it again yields that same ApiResultModel.
                return await Task.FromResult(await client.GetDataListAsync(url, keyValues, limit, ""));
            }
            catch (Exception ex)
            {
                // Logs the stack trace before rethrowing. Because throw ex restarts the trace at
                // this method, this log entry is where the inner frames remain visible.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }

        /// <summary>
        /// Jsonデータを取得する
        /// </summary>
        public async Task<ApiResultModel> GetProjectBasesByCodeAsync(string project_code)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel response = new ApiResultModel();
            try
            {
                var url = URL;

                //カテゴリを指定
                var keyValues = new Dictionary<string, string>();
                // An empty or null code adds no filter, so the request goes to the bare collection
                // URL.
                if (!string.IsNullOrEmpty(project_code))
                {
                    // Builds the prefix with EnumDisplayName.GetName rather than
                    // EnumDisplayNameConverter, and matches the code with Equal instead of the
                    // prefix search used by the condition search.
                    keyValues.Add("project_code", $"{EnumDisplayName.GetName(ConditionTypes.Equal)}" + project_code);
                }
                return await Task.FromResult(await client.GetDataListAsync(url, keyValues));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
            
        }

        /// <summary>
        /// Jsonデータを取得する（Detail用）
        /// </summary>
        public async Task<ApiResultModel> GetProjectBaseOfDetailByIdAsync(int id)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();

            try
            {
                // The id goes in the path of the detail endpoint. The client is called with null
                // parameters, a limit of 0 and an empty final argument, unlike the other fetch
                // methods.
                var url = ApiSetting.BaseAddress + "/api/v1/t_project_bases/detail/" + id;

                return await Task.FromResult(await client.GetDataListAsync(url, null, 0, ""));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
            
        }

        /// <summary>
        /// Jsonデータを取得する
        /// </summary>
        public async Task<ApiResultModel> GetProjectBasesByIdAsync(int id)
        {
            // Logs only the method name, while most other methods log the declaring type's full
            // name.
            Logger.Info($"{MethodBase.GetCurrentMethod().Name} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel response = new ApiResultModel();
            try
            {
                // The id filter is written straight into the query string after URL's trailing
                // "?", so the dictionary passed alongside stays empty.
                var url = URL + "id=" + EnumDisplayName.GetName(ConditionTypes.Equal) + id;

                var keyValues = new Dictionary<string, string>();

                return await Task.FromResult(await client.GetDataListAsync(url, keyValues));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().Name} end ");
            }

            
        }

        /// <summary>
        /// Asks the server whether the given project ids may be deleted. It posts {"id":[...]} and
        /// returns true only for HTTP status 200. Any other status shows the error through the
        /// supplied Dispatcher and returns false. There is no catch block, so exceptions from the
        /// post reach the caller unlogged, although the end entry is still written.
        /// </summary>
        public async Task<bool> ConfirmDelete(List<int> ids, Dispatcher CurrentDispatcher)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().Name} start ");

            try
            {
                var Client = new ExcuteHttpClient();
                var p = new Dictionary<string, List<int>>();
                p.Add("id", ids);

                var result = await Client.PostDataListAsync(ApiSetting.BaseAddress + "/api/v1/t_project_bases/confirm_delete", JsonConvert.SerializeObject(p));
                if (result.StatusCode == 200)
                {
                    return true;
                }
                else
                {
                    // Invoke runs the message display synchronously on the dispatcher's thread, so
                    // the method returns false only after that call has finished.
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessage(result);
                    });
                    return false;
                }
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
            
        }

        /// <summary>
        /// Jsonデータを削除依頼する
        /// </summary>
        public async Task<ApiResultModel> DeleteProjectBases(List<int?> idList)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            // The guard sits before the try block, so this ArgumentException bypasses the error
            // log and the end log entry. Only the start entry has been written at that point.
            if (idList == null || idList.Count == 0)
            {
                // 引数チェック: 削除対象が指定されていない場合は例外を投げる
                throw new ArgumentException("削除処理: 引数不正！");
            }

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel response = new ApiResultModel();
            try
            {
                var url = URL;
                var arrayId = new List<string>();
                // Each id is sent as a string. A null entry becomes an empty string, because
                // Nullable<int>.ToString returns "" when there is no value. For example, [3, null]
                // is sent as {"id":["3",""]}.
                foreach (var id in idList)
                {
                    arrayId.Add(id.ToString());
                }
                string del = JsonConvert.SerializeObject(new Dictionary<string, List<string>> { { "id", arrayId } });

                // The delete goes to the collection URL, trailing "?" included, with the id list
                // as the JSON body rather than in the path.
                return await Task.FromResult(await client.DeleteDataListAsync(url, del));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
            
        }

        /// <summary>
        /// 案件マスタ情報を取得(Id)
        /// </summary>
        public async Task<ApiResultModel> GetProjectBaseByIdAsync(int? id)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel response = new ApiResultModel();
            try
            {
                // A null id concatenates as an empty string, which leaves the URL ending in
                // "/t_project_bases/".
                var url = ApiSetting.BaseAddress + "/api/v1/t_project_bases/" + id;
                //カテゴリを指定
                var keyValues = new Dictionary<string, string>();

                return await Task.FromResult(await client.GetDataListAsync(url, keyValues));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }

        /// <summary>
        /// 案件マスタ情報を取得詳細(Id)
        /// </summary>
        public async Task<ApiResultModel> GetProjectBaseDetailsByIdAsync(int? id)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel response = new ApiResultModel();
            try
            {
                // Builds the same URL and makes the same call as GetProjectBaseByIdAsync, so both
                // methods return the same data for the same id.
                var url = ApiSetting.BaseAddress + "/api/v1/t_project_bases/" + id;
                //カテゴリを指定
                var keyValues = new Dictionary<string, string>();

                return await Task.FromResult(await client.GetDataListAsync(url, keyValues));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }

        public async Task<ApiResultModel> PostProjectBaseAsync(ProjectBases projectBases)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            try
            {
                string url = ApiSetting.BaseAddress + "/api/v1/t_project_bases";//受注postAPI

                // An id above 0 sends the post to the item path "/t_project_bases/{id}". Otherwise
                // the post goes to the collection path.
                if (projectBases.id > 0)
                {
                    url += "/";
                    url += projectBases.id;
                }

                // JsonConvertRemoveItem from the base service is applied to the model first, and
                // its result is what gets serialized.
                var json = JsonConvert.SerializeObject(JsonConvertRemoveItem(projectBases));

                return await Task.FromResult(await client.PostDataListAsync(url, json));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }

        /// <summary>
        /// 案件マスタ情報をコピーする
        /// </summary>
        public async Task<ApiResultModel> PostProjectCopyAsync(int id, bool branch_number_copy_Flag)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            try
            {
                string url;

                // The flag only chooses which copy endpoint receives the request; the body is
                // {"id": id} in both cases.
                if (branch_number_copy_Flag)
                {
                    url = ApiSetting.BaseAddress + "/api/v1/t_project_bases/same_project_branch_number_copy";
                }
                else 
                {
                    url = ApiSetting.BaseAddress + "/api/v1/t_project_bases/copy";
                }
                var keyValues = new Dictionary<string, int>();
                keyValues.Add("id", id);
                return await Task.FromResult(await client.PostDataListAsync(url, Newtonsoft.Json.JsonConvert.SerializeObject(keyValues)));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }

        public async Task<ApiResultModel> PostProjectInternalCopyAsync(int id, int isCostDeleteProcess, int beforeStatus, int afterStatus, int isDetailsAddProcess, int isCostsAddProcess)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            try
            {
                string url = ApiSetting.BaseAddress + "/api/v1/t_project_bases/internal_copy";
                // The six integers are serialized as one flat JSON object under these keys and
                // passed through without checks.
                var keyValues = new Dictionary<string, int>();
                keyValues.Add("id", id); //案件ID
                keyValues.Add("isCostDeleteProcess", isCostDeleteProcess); //原価明細削除処理
                keyValues.Add("beforeStatus", beforeStatus); //前ステータス
                keyValues.Add("afterStatus", afterStatus); //後ステータス
                keyValues.Add("isDetailsAddProcess", isDetailsAddProcess); //品目項目追加
                keyValues.Add("isCostsAddProcess", isCostsAddProcess); //原価項目追加
                return await Task.FromResult(await client.PostDataListAsync(url, Newtonsoft.Json.JsonConvert.SerializeObject(keyValues)));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw (ex);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }

        /// <summary>
        /// 与信OKかチェック
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetCreditLimitCheck(int m_suppliers_id, int? id, decimal? amount, bool isProject)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            // If the request throws, this fresh ApiResultModel is what the method returns, since
            // the catch block below only logs.
            ApiResultModel result = new ApiResultModel();
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("m_suppliers_id", m_suppliers_id.ToString());
                // A null amount or id converts to an empty string, so the key is still sent with
                // an empty value.
                param.Add("amount", amount.ToString());
                var url = ApiSetting.BaseAddress;
                // isProject selects both the endpoint and the name of the id parameter:
                // t_project_base_id for projects, t_purchase_base_id for the accounts-payable
                // check.
                if (isProject)
                {
                    url += "/api/v1/credit_limit_check";
                    param.Add("t_project_base_id", id.ToString());
                }
                else
                {
                    url += "/api/v1/credit_limit_check_accounts_payable";
                    param.Add("t_purchase_base_id", id.ToString());
                }
                result = await client.GetDataListAsync(url, param);
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this does not rethrow. Callers must inspect the
                // returned model, because failures produce no exception.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
            return await Task.FromResult(result);
        }
        /// <summary>
        /// 案件検索
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public Task<SearchApiResponse<Project>> SearchProjectAsync(ConditionBase condition)
        {
            // Sets Limit to 0 on the caller's own condition object before delegating to
            // SearchRepostsAsync with the B2 report path.
            condition.Limit = 0;
            return SearchRepostsAsync<Project>("/api/v1/reports/B2", condition);
        }

        /// <summary>
        /// 案件詳細報告書検索
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public Task<SearchApiResponse<ProjectB3>> SearchProjectB3Async(ConditionBase condition)
        {
            // Same pattern as SearchProjectAsync, targeting the B3 report and typing the rows as
            // ProjectB3.
            condition.Limit = 0;
            return SearchRepostsAsync<ProjectB3>("/api/v1/reports/B3", condition);
        }
    }
}

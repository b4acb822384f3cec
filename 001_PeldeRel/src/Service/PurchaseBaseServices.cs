/*
 * Maps purchase records onto REST calls: a lookup by code, a filtered list search, detail and
 * single-row fetches, a batch delete, insert-or-update, and two server-side copy operations.
 * Searches turn filter values into query parameters. Each parameter value starts with an operator
 * prefix, taken from the display name of a ConditionTypes member through EnumDisplayNameConverter.
 * Writes serialize their input into JSON bodies. Each call uses a new ExcuteHttpClient and returns
 * its ApiResultModel, wrapped in the same start/end logging and catch-log-rethrow pattern.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Media.Media3D;

namespace PeldeRel.Service
{
    public class PurchaseBaseServices : BaseService
    {
        /// <summary>
        /// Only the write and copy methods use this property. The read and delete methods build the
        /// same "t_purchase_bases" address from BaseUrl directly.
        /// </summary>
        private static string URL => BaseUrl + "t_purchase_bases";

        /// <summary>
        /// 発注取得
        /// </summary>
        /// <param name="purchase_code"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPurchaseBases(String purchase_code)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = BaseUrl + "t_purchase_bases?";
                Dictionary<string, string> queryParams = new Dictionary<string, string>();

                var converter = new EnumDisplayNameConverter(typeof(ConditionTypes));

                // A null or empty code adds no filter, so the request goes out with no conditions
                // at all. Otherwise the code is matched with Equal, whereas the condition search
                // below uses PrefixSearch for the same field.
                if (!string.IsNullOrEmpty(purchase_code))
                {
                    // string.Format with no arguments returns the prefix unchanged as long as it
                    // holds no braces. The value sent is therefore just the operator prefix
                    // followed by the code.
                    queryParams.Add("purchase_code", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + purchase_code);
                }

                // No limit argument is given, so GetDataListAsync's own default for that parameter
                // applies.
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(builder, queryParams));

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
        /// Builds one query parameter per filled-in field of Condition and sends them all in a
        /// single GET. A field counts as unset when it is null or empty (strings), 0 (ids and
        /// status), false (flags), or null or DateTime.MinValue (dates). Unset fields are left out
        /// entirely. A null Condition fails at the first property read, where it is logged and
        /// rethrown.
        /// </summary>
        public async Task<ApiResultModel> GetPurchaseBasesConditionAsync(t_purchase_basesCondition Condition, int? limit = null)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = BaseUrl + "t_purchase_bases?";
                Dictionary<string, string> queryParams = new Dictionary<string, string>();

                var converter = new EnumDisplayNameConverter(typeof(ConditionTypes));

                // 物件
                if (!string.IsNullOrEmpty(Condition.purchase_code))
                {
                    // Codes are sent with the PrefixSearch prefix and names with Like, so the two
                    // kinds of text field carry different operators.
                    queryParams.Add("purchase_code", string.Format(converter.ConvertToString(ConditionTypes.PrefixSearch)) + Condition.purchase_code);
                }
                if (!string.IsNullOrEmpty(Condition.purchase_name))
                {
                    queryParams.Add("purchase_name", string.Format(converter.ConvertToString(ConditionTypes.Like)) + Condition.purchase_name);
                }
                if (!string.IsNullOrEmpty(Condition.property_name))
                {
                    queryParams.Add("property_name", string.Format(converter.ConvertToString(ConditionTypes.Like)) + Condition.property_name);
                }

                // 仕入先
                if (Condition.m_supplier_id.GetValueOrDefault() != 0)
                {
                    queryParams.Add("m_supplier_id", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + Condition.m_supplier_id);
                }
                if (!string.IsNullOrEmpty(Condition.purchase_manage_code))
                {
                    queryParams.Add("purchase_manage_code", string.Format(converter.ConvertToString(ConditionTypes.PrefixSearch)) + Condition.purchase_manage_code);
                }

                // 当社担当者
                if (Condition.m_own_company_staff_id.GetValueOrDefault() != 0)
                {
                    queryParams.Add("m_own_company_staff_id", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + Condition.m_own_company_staff_id);
                }

                // ステータス
                if (Condition.status != 0)
                {
                    // status is compared directly with 0, so a status of 0 is never sent as a
                    // filter. Any other value is sent as an exact match.
                    queryParams.Add("status", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + Condition.status);
                }

                // ステータス
                if (Condition.order_status) 
                { 
                    // Each of these flags, when true, adds an equality test against the literal 0.
                    // For example, order_status true sends the Equal prefix followed by "0". When
                    // false, the column is not filtered.
                    queryParams.Add("order_status", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + 0);
                }
                if (Condition.ordersCompleted_status) 
                { 
                    queryParams.Add("ordersCompleted_status", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + 0);
                }
                if (Condition.purchase_status) 
                { 
                    queryParams.Add("purchase_status", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + 0);
                }
                if (Condition.orderDiscard_status) 
                { 
                    queryParams.Add("orderDiscard_status", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + 0);
                }
                if (Condition.paymentClosed_status) 
                { 
                    queryParams.Add("paymentClosed_status", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + 0);
                }

                // ステータス日付
                var statusDate = "";
                // The range is built as "from,to", and either side may be empty. Only a from date
                // gives "yyyy-MM-dd,", only a to date gives ",yyyy-MM-dd", and with neither the
                // string is just "," and the parameter is skipped. A value equal to
                // DateTime.MinValue counts as unset here.
                if (Condition.status_date_from.GetValueOrDefault() != DateTime.MinValue)
                {
                    statusDate += Condition.status_date_from.Value.ToString("yyyy-MM-dd");
                }
                statusDate += "" + ",";
                if (Condition.status_date_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    statusDate += Condition.status_date_to.Value.ToString("yyyy-MM-dd");
                }
                if (statusDate != ",")
                {
                    queryParams.Add("status_date", string.Format(converter.ConvertToString(ConditionTypes.Between)) + statusDate);
                }

                // 商品条件

                if (Condition.m_product_id.GetValueOrDefault() != 0)
                {
                    queryParams.Add("m_product_id", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + Condition.m_product_id);
                }
                if (!string.IsNullOrEmpty(Condition.product_cd_Like))
                {
                    // The replaced text is written back into Condition, so the caller's object
                    // keeps the converted value after this call returns.
                    Condition.product_cd_Like = Condition.product_cd_Like.Replace("　", " "); // 全角スペースは半角に記号変換
                    queryParams.Add("product_cd", string.Format(converter.ConvertToString(ConditionTypes.Likes)) + Condition.product_cd_Like);
                }
                if (!string.IsNullOrEmpty(Condition.product_name_Like))
                {
                    Condition.product_name_Like = Condition.product_name_Like.Replace("　", " "); // 全角スペースは半角に記号変換
                    queryParams.Add("product_name", string.Format(converter.ConvertToString(ConditionTypes.Likes)) + Condition.product_name_Like);
                }
                if (!string.IsNullOrEmpty(Condition.standard_Like))
                {
                    Condition.standard_Like = Condition.standard_Like.Replace("　", " "); // 全角スペースは半角に記号変換
                    queryParams.Add("standard", string.Format(converter.ConvertToString(ConditionTypes.Likes)) + Condition.standard_Like);
                }

                //社内プロジェクト
                if (Condition.t_project_base_id.GetValueOrDefault() != 0)
                {
                    queryParams.Add("t_project_base_id", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + Condition.t_project_base_id);
                }

                //部門
                if (Condition.m_department_id.GetValueOrDefault() != 0)
                {
                    queryParams.Add("m_department_id", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + Condition.m_department_id);
                }

                // 納品予定日
                var desiredDeliveryDate = "";
                // desired_delivery_dateがnullでない場合のみ処理を実行
                if (Condition.desired_delivery_date_from.HasValue)
                {
                    // Same "from,to" shape as the status range, but these checks use HasValue. Any
                    // supplied date, even DateTime.MinValue, is therefore formatted and sent.
                    desiredDeliveryDate += Condition.desired_delivery_date_from.Value.ToString("yyyy-MM-dd");
                }
                desiredDeliveryDate += "" + ",";
                if (Condition.desired_delivery_date_to.HasValue)
                {
                    desiredDeliveryDate += Condition.desired_delivery_date_to.Value.ToString("yyyy-MM-dd");
                }
                if (desiredDeliveryDate != ",")
                {
                    queryParams.Add("desired_delivery_date", string.Format(converter.ConvertToString(ConditionTypes.Between)) + desiredDeliveryDate);
                }

                // 支払予定日
                var payment_expected_date = "";
                if (Condition.payment_expected_date_from.HasValue)
                {
                    payment_expected_date += Condition.payment_expected_date_from.Value.ToString("yyyy-MM-dd");
                }
                payment_expected_date += "" + ",";
                // The payment range mixes both tests: the from date is sent whenever it has a
                // value, while a to date equal to DateTime.MinValue is treated as unset.
                if (Condition.payment_expected_date_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    payment_expected_date += Condition.payment_expected_date_to.Value.ToString("yyyy-MM-dd");
                }
                if (payment_expected_date != ",")
                {
                    queryParams.Add("payment_expected_date", string.Format(converter.ConvertToString(ConditionTypes.Between)) + payment_expected_date);
                }

                //集計条件
                for (int i = 1; i <= 4; i++) // 集計条件は 4 つの column 分ループ
                {
                    // Reads aggregate_type_1 through aggregate_type_4 by name through reflection
                    // and parses each value's text as an int. All four properties must exist and
                    // hold non-null integer text. Otherwise GetProperty returns null or
                    // ToString/int.Parse throws, and the catch logs and rethrows. A parsed 0 adds
                    // no filter.
                    int aggregateType = int.Parse(Condition.GetType().GetProperty("aggregate_type_" + i).GetValue(Condition).ToString());
                    if (aggregateType != 0)
                    {
                        queryParams.Add("aggregate_type_" + i, string.Format(converter.ConvertToString(ConditionTypes.Equal)) + aggregateType);
                    }
                }

                // Like the status flags, s_lock_flag and not_order filter on equality with 0 only
                // when set to true.
                if (Condition.s_lock_flag) { queryParams.Add("s_lock_flag", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + 0); }
                if (Condition.not_order) { queryParams.Add("not_order", string.Format(converter.ConvertToString(ConditionTypes.Equal)) + 0); }

                // The sort entry is added on every call, whatever filters are set.
                queryParams.Add("sort", "-purchase_code");

                // limit is passed through as given, null included.
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(builder, queryParams, limit));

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

        public async Task<ApiResultModel> GetPurchaseBaseOfDetailByIdAsync(int id)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                // パラメータ文字列の作成
                string builder = BaseUrl + "t_purchase_bases/detail/" + id;

                // Fetches under the "/detail/" sub-path, passing null instead of a query
                // dictionary and a limit of 0.
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(builder, null, 0));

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

        public async Task<ApiResultModel> DeletePurchaseBases(List<int> idList)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Null or empty lists are rejected before the try. This ArgumentException is therefore
            // neither logged by the catch nor followed by the end entry.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = BaseUrl + "t_purchase_bases?";

                // パラメータは id だけの Json オブジェクトを生成
                List<Dictionary<string, string>> params_ = new List<Dictionary<string, string>>();

                // For ids [8, 9] the body is [{"id":"8"},{"id":"9"}], with ids as strings. It goes
                // in a single DELETE to the collection address, which here keeps its trailing "?".
                foreach (var id in idList)
                {
                    var q = new Dictionary<string, string>();
                    q.Add("id", id.ToString());
                    params_.Add(q); // 一件のパラメータを追加する
                }

                string body = Newtonsoft.Json.JsonConvert.SerializeObject(params_);

                return await Task.FromResult(await excuteHttpClient.DeleteDataListAsync(builder, body));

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
        /// 取得処理
        /// 発注情報取得
        /// </summary>
        public async Task<ApiResultModel> GetPurchaseBase(int id)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = BaseUrl + "t_purchase_bases/" + id;
                Dictionary<string, string> queryParams = new Dictionary<string, string>();

                // The id is a path segment: 15 gives "t_purchase_bases/15". The query dictionary
                // is empty and no limit is passed.
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(builder, queryParams));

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
        /// 追加更新処理
        /// </summary>
        /// <param name="PurchaseBases"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPurchaseBase(PurchaseBases PurchaseBases)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            // Serialization runs before the try, so a failure here skips the error log. A null
            // argument serializes to "null", then fails on the id read inside the try, where it is
            // logged and rethrown.
            string body = Newtonsoft.Json.JsonConvert.SerializeObject(PurchaseBases);
            
            try
            {
                // パラメータ文字列の作成
                string builder = URL;

                // 挿入もしくは更新かを判定
                if (PurchaseBases.id > 0) // IDが存在する場合は更新
                {
                    // An id above zero posts to URL + "/" + id as an update: id 30 gives URL +
                    // "/30". An id of 0 or below posts to the collection as an insert. The whole
                    // object is sent as JSON, unlike the bank write, which sends four key/value
                    // pairs.
                    builder += "/";
                    builder += PurchaseBases.id;
                }

                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(builder, body));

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
        /// 発注コピー処理
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPurchaseCopyAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            // Only the source id is sent: id 5 becomes {"id":5}, a number because the dictionary
            // holds ints, posted to URL + "/copy".
            var param = new Dictionary<string, int>
            {
                { "id", id }
            };
            var body = Newtonsoft.Json.JsonConvert.SerializeObject(param);
            try
            {
                // パラメータ文字列の作成
                string builder = URL + "/copy";

                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(builder, body));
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
        /// 発注内部コピー処理
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPurchaseInternalCopyAsync(int id, int beforeStatus, int afterStatus, int isDetailsAddProcess)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            // All four values go in one flat JSON object, e.g.
            // {"id":5,"beforeStatus":1,"afterStatus":2,"isDetailsAddProcess":0}, posted to URL +
            // "/internal_copy". None of them is checked here.
            var param = new Dictionary<string, int>
            {
                { "id", id },
                { "beforeStatus", beforeStatus },
                { "afterStatus", afterStatus },
                { "isDetailsAddProcess", isDetailsAddProcess }
            };
            var body = Newtonsoft.Json.JsonConvert.SerializeObject(param);
            try
            {
                // パラメータ文字列の作成
                string builder = URL + "/internal_copy";

                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(builder, body));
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

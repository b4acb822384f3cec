/*
 * Wraps the supplier/customer master endpoints under ApiSetting.BaseAddress and returns the HTTP
 * results to callers, usually as the ApiResultModel that ExcuteHttpClient produces. The search
 * methods build a dictionary that maps each API field name to a value. That value is the text
 * EnumDisplayName.GetName returns for a ConditionTypes member, followed by the search value, and
 * the dictionary is handed to GetDataListAsync. The delete path turns an id list into a JSON
 * array. The save path copies the detail model into a plain m_suppliers, removes two properties
 * and splices in staff JSON before posting. Each call creates its own client, so calls share no
 * state. Every method logs start and end, and most log the error before rethrowing it.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace PeldeRel.Service
{
    /// <summary>
    /// 得意先/仕入先 基準
    /// </summary>
    public class SupplierServices : BaseService
    {

        /// <summary>
        /// 得意先/仕入先 取得
        /// </summary>
        /// <param name="supplier_cd">コード(OR検索)</param>
        /// <param name="flg">1:企業 2:得意先</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSuppliersAsync(string supplier_cd, int flg = 1)
        {
            // The start and end log lines bracket every request, so a start without an end in the
            // log marks a call that threw before its try block.
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Each call uses its own client instance, so concurrent calls share nothing through
            // this class.
            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                //Httpメソッド:Get + APIのURI
                string URI = ApiSetting.BaseAddress + "/api/v1/m_suppliers?";
                // Each value is the condition prefix followed by the search value, so each key can
                // carry one condition.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Only flg 2 filters on supplier_flag, and every other value, including the
                // default 1, filters on customer_flag. Only one of the two flags is ever sent.
                if (flg == 2) {
                    dic.Add("supplier_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + "1");
                } else
                {
                    dic.Add("customer_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + "1");
                }
                // A null or empty code adds no code filter, so the call returns every record
                // carrying the chosen flag. For example, supplier_cd "A01" with flg 1 sends
                // customer_flag = Equal prefix + "1" and supplier_cd = Equal prefix + "A01".
                if (!String.IsNullOrEmpty(supplier_cd))
                {
                    dic.Add("supplier_cd", EnumDisplayName.GetName(ConditionTypes.Equal) + supplier_cd);
                }

                // 指定したパラメータのデータを返す
                return await Task.FromResult<ApiResultModel>(await client.GetDataListAsync(URI, dic));
            }
            catch (Exception ex)
            {
                // The error is logged here and then rethrown, so the caller still sees the failure
                // and the finally block still writes the end log.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// 得意先/仕入先 取得
        /// </summary>
        /// <param name="id">検索するID</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSuppliersByIdAsync(int id)
        {
            // The id goes into the path instead of a query, and a null dictionary is passed
            // because there are no filter parameters.
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                //Httpメソッド:Get + APIのURI
                string URI = ApiSetting.BaseAddress + "/api/v1/m_suppliers/" + id;
                
                // 指定したIDのデータを返す
                return await Task.FromResult<ApiResultModel>(await client.GetDataListAsync(URI, null));
            }
            catch (Exception ex)
            {
                // The same log-and-rethrow pattern applies, so HTTP or serialization failures
                // reach the caller.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 得意先/仕入先 一覧取得
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <param name="limit">件数</param>
        /// <returns></returns>
        public virtual async Task<ApiResultModel> GetSuppliersAllAsync(m_suppliersCondition condition, int? limit = null)
        {
            // Each condition field adds one key only when it holds a usable value, so an empty
            // condition object lists everything sorted by supplier_cd.
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                //Httpメソッド:Get + APIのURI
                string URI = ApiSetting.BaseAddress + "/api/v1/m_suppliers?";

                // Keys are unique in this dictionary, so each condition field may be added only
                // once. A second Add with the same key would throw ArgumentException.
                Dictionary<string, string> dic = new Dictionary<string, string>(); ;

                // sort is seeded first so that a caller-supplied sort can replace it further down
                // through the indexer instead of a second Add.
                dic.Add("sort", "supplier_cd");
                // Code uses a prefix search, while name, kana, phone number and address use a Like
                // match. Empty strings are treated the same as null and add nothing.
                if (!String.IsNullOrEmpty(condition.supplier_cd))
                {
                    dic.Add("supplier_cd", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.supplier_cd);
                }
                if (!String.IsNullOrEmpty(condition.supplier_name))
                {
                    dic.Add("supplier_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.supplier_name);
                }
                if (!String.IsNullOrEmpty(condition.supplier_kana))
                {
                    dic.Add("supplier_kana", EnumDisplayName.GetName(ConditionTypes.Like) + condition.supplier_kana);
                }
                if (!String.IsNullOrEmpty(condition.tell_number))
                {
                    dic.Add("tell_number", EnumDisplayName.GetName(ConditionTypes.Like) + condition.tell_number);
                }
                // Nullable values such as supplier_type and the unit price settings are sent
                // whenever they are non-null, so 0 is still sent as a filter.
                if (condition.supplier_type != null)
                {
                    dic.Add("supplier_type", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.supplier_type);
                }
                // A prefecture id of 0 or below counts as unselected and adds no filter.
                if (condition.m_prefecture_id != null && condition.m_prefecture_id > 0)
                {
                    dic.Add("m_prefecture_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_prefecture_id);
                }
                if (!String.IsNullOrEmpty(condition.address))
                {
                    dic.Add("address", EnumDisplayName.GetName(ConditionTypes.Like) + condition.address);
                }
                if (condition.c_unit_price_determination != null)
                {
                    dic.Add("c_unit_price_determination", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.c_unit_price_determination);
                }
                if (condition.s_unit_price_determination != null)
                {
                    dic.Add("s_unit_price_determination", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.s_unit_price_determination);
                }

                // An explicit closing day of 0 or more wins. Failing that, c_closing_type 1 sends
                // GreeaterThan 0 and 2 sends Equal 0, and any other type sends nothing. For
                // example, closing_date null with c_closing_type 1 gives closing_date =
                // GreeaterThan prefix + "0", while closing_date 0 gives Equal 0 whatever the type
                // is.
                if (condition.closing_date != null && condition.closing_date >= 0)
                {
                    dic.Add("closing_date", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.closing_date);
                }
                else if (condition.c_closing_type == 1)
                {
                    dic.Add("closing_date", EnumDisplayName.GetName(ConditionTypes.GreeaterThan) + 0);
                }
                else if (condition.c_closing_type == 2)
                {
                    dic.Add("closing_date", EnumDisplayName.GetName(ConditionTypes.Equal) + 0);
                }

                // The supplier-side closing filter follows the same precedence, using
                // s_closing_date first and then s_closing_type 1 or 2.
                if (condition.s_closing_date != null && condition.s_closing_date >= 0)
                {
                    dic.Add("s_closing_date", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.s_closing_date);
                }
                else if (condition.s_closing_type == 1)
                {
                    dic.Add("s_closing_date", EnumDisplayName.GetName(ConditionTypes.GreeaterThan) + 0);
                }
                else if (condition.s_closing_type == 2)
                {
                    dic.Add("s_closing_date", EnumDisplayName.GetName(ConditionTypes.Equal) + 0);
                }

                //情報項目チェック
                if (condition.customer_flag != 0 || condition.supplier_flag != 0)
                {
                    if (condition.customer_flag > 0)
                    {
                        dic.Add("customer_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.customer_flag);
                    }
                    if (condition.supplier_flag > 0)
                    {
                        dic.Add("supplier_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.supplier_flag);
                    }
                }
                // The indexer overwrites the default sort seeded above. This only works because
                // the key already exists and Add is not used here.
                if (!string.IsNullOrEmpty(condition.sort))
                {
                    dic["sort"] = condition.sort;
                }

                // 指定したパラメータのデータを返す
                return await Task.FromResult<ApiResultModel>(await client.GetDataListAsync(URI, dic, limit));
            }
            catch (Exception ex)
            {
                // The request is logged and rethrown, so callers get the original exception type.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// 得意先/契約先情報 一覧取得
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetCustomersAsync(m_suppliersCustomerCondition condition, int? limit = null)
        {
            // Unlike GetSuppliersAllAsync, this search always restricts to customer_flag 1 and
            // adds the sort key only at the end, so callers cannot change the order.
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            try
            {
                //Httpメソッド:Get + APIのURI
                string URI = ApiSetting.BaseAddress + "/api/v1/m_suppliers?";

                // The dictionary starts empty, and sort is added last, so no key collides with it.
                Dictionary<string, string> dic = new Dictionary<string, string>(); ;

                if (!String.IsNullOrEmpty(condition.supplier_cd))
                {
                    dic.Add("supplier_cd", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.supplier_cd);
                }
                if (!String.IsNullOrEmpty(condition.supplier_name))
                {
                    dic.Add("supplier_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.supplier_name);
                }
                if (!String.IsNullOrEmpty(condition.supplier_kana))
                {
                    dic.Add("supplier_kana", EnumDisplayName.GetName(ConditionTypes.Like) + condition.supplier_kana);
                }
                if (!String.IsNullOrEmpty(condition.tell_number))
                {
                    dic.Add("tell_number", EnumDisplayName.GetName(ConditionTypes.Like) + condition.tell_number);
                }
                if (condition.m_prefecture_id != null && condition.m_prefecture_id > 0)
                {
                    dic.Add("m_prefecture_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_prefecture_id);
                }
                if (!String.IsNullOrEmpty(condition.address))
                {
                    dic.Add("address", EnumDisplayName.GetName(ConditionTypes.Like) + condition.address);
                }
                // Only an explicit closing day of 0 or more filters here, because this condition
                // type has no closing-type fallback.
                if (condition.closing_date != null && condition.closing_date >= 0)
                {
                    dic.Add("closing_date", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.closing_date);
                }

                // Collects the supplier_type codes to send as one IN list: IsContinuation
                // contributes 1 and IsGlimpse contributes 2. Both true gives the IN prefix +
                // "1,2", one gives a single code, and neither adds no type filter.
                List<string> tmpLists = new List<string>();

                if (condition.IsContinuation)
                {
                    tmpLists.Add(1.ToString());
                }
                if (condition.IsGlimpse)
                {
                    tmpLists.Add(2.ToString());
                }
                if (tmpLists.Count > 0)
                {
                    dic.Add("supplier_type", EnumDisplayName.GetName(ConditionTypes.IN) + string.Join(",", tmpLists.ToArray())
                        );
                }

                // customer_flag is forced to 1 on every call, so this search never returns records
                // that lack the customer flag.
                dic.Add("customer_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + "1");

                // Builds the range as "from,to", where either side may be empty. Only from gives
                // "yyyy-MM-dd," and only to gives ",yyyy-MM-dd".
                string Datestr = "";
                if (condition.last_project_slip_invoice_date_from != null)
                {
                    Datestr += condition.last_project_slip_invoice_date_from.Value.ToString("yyyy-MM-dd");
                }
                Datestr += ",";
                // A null end date and DateTime.MinValue are both skipped here, whereas the from
                // side checks only for null, so a MinValue start date is still written.
                if (condition.last_project_slip_invoice_date_to.GetValueOrDefault() != DateTime.MinValue)
                {
                    Datestr += condition.last_project_slip_invoice_date_to.Value.ToString("yyyy-MM-dd");
                }
                // A bare "," means neither bound was set, so the Between filter is left out
                // completely.
                if (Datestr != ",")
                {
                    dic.Add("last_project_slip_invoice_date", EnumDisplayName.GetName(ConditionTypes.Between) + Datestr);
                }

                // The five client-name ids, info and lank are each sent as an equality filter
                // whenever they are non-null.
                if (condition.m_client_name_id1 != null)
                {
                    dic.Add("m_client_name_id1", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_client_name_id1);
                }
                if (condition.m_client_name_id2 != null)
                {
                    dic.Add("m_client_name_id2", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_client_name_id2);
                }
                if (condition.m_client_name_id3 != null)
                {
                    dic.Add("m_client_name_id3", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_client_name_id3);
                }
                if (condition.m_client_name_id4 != null)
                {
                    dic.Add("m_client_name_id4", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_client_name_id4);
                }
                if (condition.m_client_name_id5 != null)
                {
                    dic.Add("m_client_name_id5", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_client_name_id5);
                }
                if (condition.m_client_name_info != null)
                {
                    dic.Add("m_client_name_info", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_client_name_info);
                }
                if (condition.m_client_name_lank != null)
                {
                    dic.Add("m_client_name_lank", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_client_name_lank);
                }
                // The sort key is added last with a plain Add, which is safe because nothing
                // earlier in this method inserts sort.
                dic.Add("sort", "supplier_cd");
                // 指定したパラメータのデータを返す
                return await Task.FromResult<ApiResultModel>(await client.GetDataListAsync(URI, dic, limit));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 得意先/仕入先 削除
        /// </summary>
        /// <param name="id">削除するID</param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteSuppliersAsync(int id)
        {
            // A single id is wrapped in a list so that the validation, logging and request
            // building all live in DeleteSuppliersListAsync.
            List<int?> idList = new List<int?>() { id };
            return await DeleteSuppliersListAsync(idList);
        }

        /// <summary>
        /// 得意先/仕入先 一覧削除
        /// </summary>
        /// <param name="idList">削除するIDリスト</param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteSuppliersListAsync(List<int?> idList)
        {
            // The start log is written before validation, so a rejected argument produces a start
            // line with no matching end line.
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // A null or empty list is rejected before any request is sent. The throw is outside
            // the try, so it is neither error-logged nor followed by the end log.
            if (idList == null || idList.Count == 0)
            {
                throw new System.ArgumentException("削除処理: 引数不正！");
            }

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            // The DELETE body is a JSON array holding one object per id, with the id written as a
            // string. For example, [3, 7] becomes [{"id":"3"},{"id":"7"}], and a null entry
            // becomes an empty string.
            try
            {
                //Httpメソッド:Delete + APIのURI
                string URI = ApiSetting.BaseAddress + "/api/v1/m_suppliers?";

                //変換用リスト
                List<Dictionary<string, string>> tmpList = new List<Dictionary<string, string>>();

                //引数で受け取ったリスト分回す
                foreach (int? tmp in idList)
                {
                    //リストを辞書に変換
                    Dictionary<string, string> Dic = new Dictionary<string, string>() { { "id", tmp.ToString() } };

                    //リストに変換したデータを追加
                    tmpList.Add(Dic);
                }

                //リストをJson形式に変換
                string strJson = JsonConvert.SerializeObject(tmpList);

                // DELETE処理
                return await Task.FromResult<ApiResultModel>(await client.DeleteDataListAsync(URI, strJson));
            }
            catch (Exception ex)
            {
                // Failures from serialization or from the DELETE request are logged and rethrown
                // to the caller.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 得意先/仕入先 更新
        /// </summary>
        /// <param name="model">得意先/仕入先モデル</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSupplierAsync(m_suppliers_detail model)
        {
            // One endpoint handles both create and update, and the model id picks the URI.
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            // A null model is rejected before the try, so no end log is written for that case.
            if (model == null)
            {
                throw new System.ArgumentException("引数不正");
            }

            ExcuteHttpClient client = new ExcuteHttpClient();

            // The payload is built from this m_suppliers instance, filled from the detail model by
            // DeepCopyHelper.DeepCopy. The detail model itself is not serialized.
            m_suppliers m_suppliers = new m_suppliers();

            DeepCopyHelper.DeepCopy(model, m_suppliers);

            try
            {
                //Httpメソッド:Post + APIのURI
                string URI = ApiSetting.BaseAddress + "/api/v1/m_suppliers";

                //更新時
                if (model.id > 0)
                {
                    // A positive id posts to ".../m_suppliers/{id}" as an update; for example, id
                    // 12 gives ".../m_suppliers/12". An id of 0 or below posts to the collection
                    // URI as a new record.
                    URI += "/" + model.id;
                }

                // Serializing and then parsing into a JObject allows individual properties to be
                // dropped by name before sending.
                JObject json = JObject.Parse(JsonConvert.SerializeObject(m_suppliers));

                // JObject.Remove returns false instead of throwing when a property is absent, so
                // these two removals are harmless if the names do not appear.
                json.Remove("Disp_customer_flg");
                json.Remove("Disp_supplier_flg");

                ///////////// スタッフ情報を付加

                string strjson = (json.ToString());
                string tmpStaff;

                // スタッフ情報を文字列に変換(JOSN)
                List<m_supplier_staffs> staff = model.m_supplier_staffs;
                // These column names are passed to base.JsonConvertRemoveItem together with the
                // staff list, and its string result becomes the m_supplier_staffs value.
                List<string> StaffColumns = new List<string>()
                {
                   "m_supplier_id"
                    ,"supplier_cd"
                    ,"supplier_name"
                    ,"supplier_kana"
                };
                // The staff JSON is spliced in by cutting the supplier JSON at its last closing
                // brace and appending the m_supplier_staffs property plus a new brace. This only
                // yields valid JSON if ClearStaff is itself a valid JSON value.
                string ClearStaff = base.JsonConvertRemoveItem(staff, StaffColumns);

                // JSONにスタッフ分を追加
                strjson = strjson.Substring(0, strjson.LastIndexOf("}")) + ", \"m_supplier_staffs\": " + ClearStaff + "}";
                ///////////////////////////////////////////////////////////////////////////

                // POST処理
                return await Task.FromResult<ApiResultModel>(await client.PostDataListAsync(URI, strjson));
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this catch writes no error log before rethrowing.
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 論理削除チェック
        /// </summary>
        /// <param name="id">検索するID</param>
        /// <returns></returns>
        public async Task<bool> IsDeletedCheckAsync(int id)
        {
            // Returns true when the supplier id appears in project, purchase, deposit or
            // lump-payment data, or when any of those lookups fails.
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            // The same m_supplier_id equality filter is reused for all four endpoints.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + id.ToString());

            string URI = String.Empty;
            // The result starts false and can only be switched to true, so a single hit or error
            // in any lookup decides the outcome.
            bool result = false;

            try
            {
                // The four lookups are awaited one after another. An exception in any of them
                // skips the remaining requests and goes to the catch.
                URI = ApiSetting.BaseAddress + "/api/v1/t_project_bases";
                ApiResultModel resultProj = await client.GetDataListAsync(URI, dic);
                URI = ApiSetting.BaseAddress + "/api/v1/t_purchase_bases";
                ApiResultModel resultPurc = await client.GetDataListAsync(URI, dic);
                URI = ApiSetting.BaseAddress + "/api/v1/t_deposits";
                ApiResultModel resultDep = await client.GetDataListAsync(URI, dic);
                URI = ApiSetting.BaseAddress + "/api/v1/t_payment_lumps";
                ApiResultModel resultLump = await client.GetDataListAsync(URI, dic);

                // A non-empty array counts as a hit. An error status is also treated as usage,
                // since the lookup could not confirm the record is unused.
                if (resultProj.StatusCode >= 300 || !"[]".Equals(resultProj.ResponseBody))
                {
                    result = true;
                }
                // The empty check is an exact string comparison with "[]". A body such as "[ ]",
                // or an empty or null body on a successful status, therefore also counts as a hit.
                if (resultPurc.StatusCode >= 300 || !"[]".Equals(resultPurc.ResponseBody))
                {
                    result = true;
                }
                if (resultDep.StatusCode >= 300 || !"[]".Equals(resultDep.ResponseBody))
                {
                    result = true;
                }
                if (resultLump.StatusCode >= 300 || !"[]".Equals(resultLump.ResponseBody))
                {
                    result = true;
                }

                // 指定したパラメータのデータを返す
                return await Task.FromResult<bool>(result);
            }
            catch (Exception ex)
            {
                // Network or client exceptions are rethrown instead of being turned into true or
                // false, so callers must handle them separately from the boolean result.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 得意先/仕入先 取得
        /// </summary>
        /// <param name="supplier_cd">検索するコード</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSuppliersByCodeAsync(string supplier_cd)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            // supplier_cd is appended to the path exactly as given, with no escaping, and a null
            // code leaves the path ending in "/code/".
            try
            {
                //Httpメソッド:Get + APIのURI
                string URI = ApiSetting.BaseAddress + "/api/v1/m_suppliers/code/" + supplier_cd;
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // 指定したコードのデータを返す
                return await Task.FromResult<ApiResultModel>(await client.GetDataListAsync(URI, dic));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Holds the response of the closing-dates endpoint: the customers and suppliers JSON
        /// arrays map to lists of ClosingDate. Both lists start empty, so a default instance still
        /// answers every property without throwing.
        /// </summary>
        public class ClosingDateGroup
        {
            [JsonProperty("customers")]
            public List<Enums.ClosingEnum.ClosingDate> Customers = new List<Enums.ClosingEnum.ClosingDate>();
            [JsonProperty("suppliers")]
            public List<Enums.ClosingEnum.ClosingDate> Suppliers = new List<Enums.ClosingEnum.ClosingDate>();

            /// <summary>
            /// Each side counts as enabled only when the API returned at least one closing date for
            /// it.
            /// </summary>
            public bool IsEnabledCustomerClosingDate { get { return this.Customers.Count > 0; } }
            public bool IsEnabledSupplierClosingDate { get { return this.Suppliers.Count > 0; } }

            /// <summary>
            /// Builds a fresh dictionary on every read, in list order. LastDay gets a fixed label
            /// and every other value uses its display name. A duplicate value in the list would
            /// make Add throw ArgumentException.
            /// </summary>
            public Dictionary<Enums.ClosingEnum.ClosingDate, string> CustomerDays
            {
                get
                {
                    Dictionary<Enums.ClosingEnum.ClosingDate, string> ret = new Dictionary<Enums.ClosingEnum.ClosingDate, string>();
                    this.Customers.ForEach(v => ret.Add(v, (v == Enums.ClosingEnum.ClosingDate.LastDay ? "月末" : Enums.EnumDisplayName.GetName(v))));
                    return ret;
                }
            }

            /// <summary>
            /// Builds the supplier-side map with the same labeling and the same duplicate behavior
            /// as CustomerDays.
            /// </summary>
            public Dictionary<Enums.ClosingEnum.ClosingDate, string> SupplierDays
            {
                get
                {
                    Dictionary<Enums.ClosingEnum.ClosingDate, string> ret = new Dictionary<Enums.ClosingEnum.ClosingDate, string>();
                    this.Suppliers.ForEach(v => ret.Add(v, (v == Enums.ClosingEnum.ClosingDate.LastDay ? "月末" : Enums.EnumDisplayName.GetName(v))));
                    return ret;
                }
            }
        }

        /// <summary>
        /// 締日一覧取得
        /// </summary>
        /// <returns></returns>
        public async Task<ClosingDateGroup> GetClosingDateGroup(Dispatcher CurrentDispatcher)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");
            try
            {
                //Httpメソッド:Get + APIのURI
                string URI = ApiSetting.BaseAddress + "/api/v1/m_suppliers/get_closing_dates";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                PeldeRel.Helpers.ExcuteHttpClient client = new PeldeRel.Helpers.ExcuteHttpClient();
                // Only status 200 counts as success here. Any other code, including other 2xx
                // codes, goes to the error branch.
                ApiResultModel result = await client.GetDataListAsync(URI, dic);
                if (result.StatusCode == 200)
                {
                    return JsonConvert.DeserializeObject<ClosingDateGroup>(result.ResponseBody);
                }
                else
                {
                    // Dispatcher.Invoke runs the error display on the dispatcher's thread and
                    // waits for it to finish, because the code after the await may not be on that
                    // thread.
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessage(result, "検索");
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions are rethrown, whereas non-200 responses are shown to the user and end
                // in an empty group.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " end ");
            }

            // This line is reached only after a non-200 response. An empty group means callers see
            // both sides disabled and get empty day maps instead of null.
            return new ClosingDateGroup();

        }
    }
}

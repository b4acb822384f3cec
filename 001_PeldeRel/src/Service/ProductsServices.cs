/*
 * Builds requests for the product master endpoints and hands them to ExcuteHttpClient. List and
 * lookup queries turn their arguments into a dictionary of filter parameters, with a
 * condition-type marker from EnumDisplayName put in front of each value. Registration, deletion
 * and bulk catalog changes are sent as JSON bodies instead. Each method that sends a request
 * creates its own ExcuteHttpClient, and the only shared state is the base URL built from
 * ApiSetting. PostProducts can set disabled price-matrix cells to null on the caller's object and
 * then splices a second JSON object into the product JSON.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using Newtonsoft.Json;

namespace PeldeRel.Service
{
    /// <summary>
    /// 商品マスタ関連クラス
    /// </summary>
    public class ProductsServices : BaseService
    {
        /// <summary>
        /// Evaluated on every read, so each request uses the current ApiSetting.BaseAddress. All
        /// endpoints below are built by appending a path or query to this collection address.
        /// </summary>
        private static string URL => ApiSetting.BaseAddress + "/api/v1/m_products";

        #region Public Methods

        /// <summary>
        /// 商品マスタ一覧 取得
        /// </summary>
        /// <returns>APIクエリ結果</returns>
        public async Task<ApiResultModel> GetProductsAsync(m_productsCondition condition, int? limit = null)
        {
            // The start and end log lines bracket every request method, and the finally block
            // writes the end line even when the request throws.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // A fresh client is created per call and is not kept on the instance, so concurrent
            // calls share no client object here.
            ExcuteHttpClient excute = new ExcuteHttpClient();
                ApiResultModel result = new ApiResultModel();
            try
            {
                //Url
                string apiurl = URL + "?";

                // The sort parameter starts as product_cd, and a non-empty condition.sort replaces
                // it further down.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("sort", "product_cd");
                // With a null condition only the default sort is sent, while limit is still passed
                // through to the client.
                if (condition != null)
                {
                    // Text filters are added only when non-empty. The code gets the prefix-search
                    // marker, and name and kana get the Like marker; each marker is the display
                    // name of a ConditionTypes value put directly in front of the user's text.
                    if (!string.IsNullOrEmpty(condition.product_cd))
                    {
                        dic.Add("product_cd", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.product_cd);
                    }

                    if (!string.IsNullOrEmpty(condition.product_name))
                    {
                        dic.Add("product_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.product_name);
                    }

                    if (!string.IsNullOrEmpty(condition.product_kana))
                    {
                        dic.Add("product_kana", EnumDisplayName.GetName(ConditionTypes.Like) + condition.product_kana);
                    }

                    // Only a positive variety id filters, so zero, a default value, means no
                    // variety restriction.
                    if (condition.m_variety_id > 0)
                    {
                        dic.Add("m_variety_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_variety_id);
                    }
                    // Flags, status and categories use >= 0, so zero is a real filter value. A
                    // negative value leaves the filter out, and so does null if the property is
                    // nullable, because a comparison with null is false.
                    if (condition.sale_flag >= 0)
                    {
                        dic.Add("sale_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.sale_flag);
                    }
                    if (condition.purchase_flag >= 0)
                    {
                        dic.Add("purchase_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.purchase_flag);
                    }
                    if (condition.status >= 0)
                    {
                        dic.Add("status", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.status);
                    }
                    if (condition.products_aggregation_category1 >= 0)
                    {
                        dic.Add("products_aggregation_category1", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.products_aggregation_category1);
                    }
                    if (condition.products_aggregation_category2 >= 0)
                    {
                        dic.Add("products_aggregation_category2", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.products_aggregation_category2);
                    }
                    if (!string.IsNullOrEmpty(condition.sort))
                    {
                        // The indexer is used instead of Add because "sort" is already present;
                        // Add would throw ArgumentException for the duplicate key.
                        dic["sort"] = condition.sort;
                    }

                }
                // クエリ処理 実行
                return await Task.FromResult(await excute.GetDataListAsync(apiurl, dic, limit));
            }
            catch (Exception ex)
            {
                // Stack trace and message are written together in one error entry, and the
                // exception then goes on to the caller.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 商品マスタ詳細 取得（指定する商品IDで、商品マスタ詳細情報を取得）
        /// </summary> 
        /// <returns>APIクエリ結果</returns>
        public async Task<ApiResultModel> GetProductsDetailAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excute = new ExcuteHttpClient();
                ApiResultModel result = new ApiResultModel();
            // The id becomes a path segment (for example id 42 requests URL + "/42"), and the
            // parameter dictionary stays empty, so only the path selects the record.
            try
            {
                //Url
                string apiurl = URL + "/" + id;

                //パラメータ
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // クエリ処理 実行
                return await Task.FromResult(await excute.GetDataListAsync(apiurl, dic));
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
        /// 商品マスタ検索 取得 (指定する商品コードで、商品マスタ検索情報)
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetProductsByCodeAsync(string product_cd)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excute = new ExcuteHttpClient();
                ApiResultModel result = new ApiResultModel();

            try
            {
                //Url
                string apiurl = URL + "?";

                // No default sort is added here, unlike in the list query.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // This is an exact-match filter, unlike the prefix search in GetProductsAsync. A
                // null or empty code sends an empty parameter set.
                if (!string.IsNullOrEmpty(product_cd))
                {
                    dic.Add("product_cd", EnumDisplayName.GetName(ConditionTypes.Equal) + product_cd);
                }


                // クエリ処理 実行
                return await Task.FromResult(await excute.GetDataListAsync(apiurl, dic));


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
        /// 商品マスタ登録用 商品コード存在チェック
        ///
        /// 登録商品の 未使用商品コード リストを返す。
        /// </summary>
        /// <returns>未使用商品コード一覧で返す</returns>
        public async Task<List<string>> VerifyUnusedProductCd(string product_cd)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // Unlike the other queries, this method does not return the raw ApiResultModel; it
            // parses the response body into a list itself.
            ExcuteHttpClient excute = new ExcuteHttpClient();
            try
            {
                //Url
                string apiurl = URL + "/verify_unused_product_cd?";

                //パラメータ
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The code is added without a check, and a null product_cd concatenates as an
                // empty string, which leaves the equality marker alone as the value.
                dic.Add("product_cd", EnumDisplayName.GetName(ConditionTypes.Equal) + product_cd);


                // クエリ処理 実行
                ApiResultModel result = await excute.GetDataListAsync(apiurl, dic);
                // Only status 200 is accepted, and the body is then read as a JSON array of
                // strings.
                if (result.StatusCode == 200)
                {
                    return JsonConvert.DeserializeObject<List<string>>(result.ResponseBody);
                }
                else
                {
                    // Any other status raises a plain Exception with no message. The catch below
                    // logs and rethrows it, so callers never receive a partial or empty list for a
                    // failed request.
                    throw new Exception();
                }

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
        /// 商品マスタ検索 取得 (指定する商品コードで、商品マスタ検索情報)
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetProductsByCodeAsync(m_productsCondition condition)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excute = new ExcuteHttpClient();
                ApiResultModel result = new ApiResultModel();

            try
            {
                //Url
                string apiurl = URL + "?";

                // Unlike GetProductsAsync, no default sort is added and only code, flags and
                // status can filter.
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // condition is read with no null guard, so it must not be null. A null argument
                // fails at this first property read, and that error is logged and rethrown.
                if (!string.IsNullOrEmpty(condition.product_cd))
                {
                    dic.Add("product_cd", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.product_cd);
                }

                // The >= 0 rule matches GetProductsAsync: zero filters, and negative or null
                // values are left out.
                if (condition.sale_flag >= 0)
                {
                    dic.Add("sale_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.sale_flag);
                }
                if (condition.purchase_flag >= 0)
                {
                    dic.Add("purchase_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.purchase_flag);
                }
                if (condition.status >= 0)
                {
                    dic.Add("status", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.status);
                }

                // クエリ処理 実行
                return await Task.FromResult(await excute.GetDataListAsync(apiurl, dic));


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
        /// 商品マスタ登録
        /// </summary>
        public async Task<ApiResultModel> PostProducts(m_productsCondition param, m_product_price_matrixesCondition paramMatrix, bool paramIsPriceMatrix = false)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // This check runs before the try block, so an ArgumentException here skips the end log
            // that the finally block would write.
            if (param == null)
            {
                Logger.Error("商品マスタ未設定");
                throw new ArgumentException("引数が未設定です！！");
            }
            // The client and result are created only after the argument check passes.
            ExcuteHttpClient excute = new ExcuteHttpClient();
                ApiResultModel result = new ApiResultModel();

            try
            {
                //Url
                string apiurl = URL;
                Dictionary<string, string> dic;
                // A positive id targets the record URL (for example id 15 posts to URL + "/15"),
                // and zero or less posts to the collection URL. Both paths use the same body.
                if (param.id > 0)
                {
                    apiurl += "/";
                    apiurl += param.id;
                }

                // Every value in the body is a string: numbers are converted with ToString, which
                // formats them using the current culture.
                dic = new Dictionary<string, string>();

                dic.Add("product_cd", param.product_cd);
                dic.Add("maker_cd", param.maker_cd);
                dic.Add("discontinued_flag", param.discontinued_flag.ToString());
                dic.Add("product_name", param.product_name);
                dic.Add("product_kana", param.product_kana);
                dic.Add("product_abbreviation", param.product_abbreviation);
                dic.Add("standard", param.standard);
                dic.Add("unit", param.unit.ToString());
                dic.Add("jan_code", param.jan_code);
                dic.Add("maker_id", param.maker_id.ToString());
                dic.Add("m_variety_id", param.m_variety_id.ToString());
                dic.Add("standard_supplier_id", param.standard_supplier_id.ToString());
                dic.Add("average_productivity_rate", param.average_productivity_rate.ToString());
                dic.Add("products_aggregation_category1", param.products_aggregation_category1.ToString());
                dic.Add("products_aggregation_category2", param.products_aggregation_category2.ToString());
                dic.Add("order_data_flag", param.order_data_flag.ToString());
                dic.Add("over_order_alert_flag", param.over_order_alert_flag.ToString());

                // The two flags are left out of the body when null, instead of being sent as a key
                // with an empty value.
                if (param.sale_flag != null) dic.Add("sale_flag", param.sale_flag.ToString());
                if (param.purchase_flag != null) dic.Add("purchase_flag", param.purchase_flag.ToString());

                dic.Add("sale_price_tax_excluded", param.sale_price_tax_excluded.ToString());
                dic.Add("sale_price_tax_included", param.sale_price_tax_included.ToString());
                dic.Add("retail_price_unit_price_tax_excluded", param.retail_price_unit_price_tax_excluded.ToString());
                dic.Add("retail_price_unit_price_tax_included", param.retail_price_unit_price_tax_included.ToString());
                dic.Add("sales_tax_rate_kubun", param.sales_tax_rate_kubun.ToString());
                dic.Add("purchase_unit", param.purchase_unit.ToString());
                dic.Add("cost_unit_price_material", param.cost_unit_price_material.ToString());
                dic.Add("cost_unit_price_work", param.cost_unit_price_work.ToString());
                dic.Add("cost_unit_price_other", param.cost_unit_price_other.ToString());
                dic.Add("purchase_price_unit_price_tax_excluded", param.purchase_price_unit_price_tax_excluded.ToString());
                dic.Add("purchase_price_unit_price_tax_included", param.purchase_price_unit_price_tax_included.ToString());
                dic.Add("purchase_price_p_unit_price_tax_excluded", param.purchase_price_p_unit_price_tax_excluded.ToString());
                dic.Add("purchase_price_p_unit_price_tax_included", param.purchase_price_p_unit_price_tax_included.ToString());
                dic.Add("minimum_order_quantity", param.minimum_order_quantity.ToString());
                dic.Add("quantity", param.quantity.ToString());
                dic.Add("purchase_tax_rate_kubun", param.purchase_tax_rate_kubun.ToString());
                dic.Add("reference_unit_price", param.reference_unit_price.ToString());
                dic.Add("cr_effective_width", param.cr_effective_width.ToString());
                dic.Add("cr_buy_unit", param.cr_buy_unit.ToString());
                dic.Add("cr_repeat", param.cr_repeat.ToString());
                dic.Add("cr_cutting_allowance", param.cr_cutting_allowance.ToString());
                dic.Add("bb_effective_width", param.bb_effective_width.ToString());
                dic.Add("bb_cutting_allowance", param.bb_cutting_allowance.ToString());
                dic.Add("bb_case_quantity", param.bb_case_quantity.ToString());
                dic.Add("pt_width", param.pt_width.ToString());
                dic.Add("pt_length", param.pt_length.ToString());
                dic.Add("pt_min_cut_width", param.pt_min_cut_width.ToString());
                dic.Add("pt_case_quantity", param.pt_case_quantity.ToString());
                dic.Add("pt_deemed_quantity", param.pt_deemed_quantity.ToString());
                // These nullable values fall back to 0, so their keys are always present with a
                // number; a null status, for example, is sent as "0".
                dic.Add("required_factor_cost_1", (param.required_factor_cost_1 ?? 0).ToString());
                dic.Add("required_factor_cost_2", (param.required_factor_cost_2 ?? 0).ToString());
                dic.Add("required_factor_cost_3", (param.required_factor_cost_3 ?? 0).ToString());
                dic.Add("status", (param.status ?? 0).ToString());

                // prMatrix stays empty unless paramIsPriceMatrix is true. paramMatrix is only read
                // in that case, so it must be non-null only when the flag is set.
                Dictionary<string, string> prMatrix = new Dictionary<string, string>();
                if (paramIsPriceMatrix)
                {
                    // col_name and row_name are copied unchanged as the first two matrix entries.
                    prMatrix.Add("col_name", paramMatrix.col_name);
                    prMatrix.Add("row_name", paramMatrix.row_name);

                    // [xx]Enable = false の場合、null にする
                    for (int row = 1; row <= 8; row++)
                        for (int col = 1; col <= 8; col++)
                            if (!bool.Parse(paramMatrix.GetType().GetProperty("IsRowEnabled" + row + "_" + col).GetValue(paramMatrix).ToString()))
                                paramMatrix.GetType().GetProperty("row" + row + "_" + col).SetValue(paramMatrix, null);

                    // The loop above visits all 64 cells by property name. Each
                    // IsRowEnabled{row}_{col} property must exist and hold a value whose text
                    // bool.Parse accepts, otherwise it throws. Disabled cells are set to null on
                    // the caller's paramMatrix object itself, so their previous values are gone
                    // after this call.
                    string rowValues = "";

                    // 価格表行1
                    rowValues = paramMatrix.row1_1 + "," + paramMatrix.row1_2 + "," + paramMatrix.row1_3 + "," + paramMatrix.row1_4 + "," +
                                paramMatrix.row1_5 + "," + paramMatrix.row1_6 + "," + paramMatrix.row1_7 + "," + paramMatrix.row1_8;
                    // A row is joined in column order with commas, and a null cell becomes an
                    // empty field. With row1_1 = 1000, row1_2 disabled, row1_3 = 1200 and the rest
                    // null, row1 is "1000,,1200,,,,,": always eight fields and seven commas.
                    prMatrix.Add("row1", rowValues);

                    // 価格表行2
                    rowValues = paramMatrix.row2_1 + "," + paramMatrix.row2_2 + "," + paramMatrix.row2_3 + "," + paramMatrix.row2_4 + "," +
                                paramMatrix.row2_5 + "," + paramMatrix.row2_6 + "," + paramMatrix.row2_7 + "," + paramMatrix.row2_8;
                    prMatrix.Add("row2", rowValues);

                    // 価格表行3
                    rowValues = paramMatrix.row3_1 + "," + paramMatrix.row3_2 + "," + paramMatrix.row3_3 + "," + paramMatrix.row3_4 + "," +
                                paramMatrix.row3_5 + "," + paramMatrix.row3_6 + "," + paramMatrix.row3_7 + "," + paramMatrix.row3_8;
                    prMatrix.Add("row3", rowValues);

                    // 価格表行4
                    rowValues = paramMatrix.row4_1 + "," + paramMatrix.row4_2 + "," + paramMatrix.row4_3 + "," + paramMatrix.row4_4 + "," +
                                paramMatrix.row4_5 + "," + paramMatrix.row4_6 + "," + paramMatrix.row4_7 + "," + paramMatrix.row4_8;
                    prMatrix.Add("row4", rowValues);

                    // 価格表行5
                    rowValues = paramMatrix.row5_1 + "," + paramMatrix.row5_2 + "," + paramMatrix.row5_3 + "," + paramMatrix.row5_4 + "," +
                                paramMatrix.row5_5 + "," + paramMatrix.row5_6 + "," + paramMatrix.row5_7 + "," + paramMatrix.row5_8;
                    prMatrix.Add("row5", rowValues);

                    // 価格表行6
                    rowValues = paramMatrix.row6_1 + "," + paramMatrix.row6_2 + "," + paramMatrix.row6_3 + "," + paramMatrix.row6_4 + "," +
                                paramMatrix.row6_5 + "," + paramMatrix.row6_6 + "," + paramMatrix.row6_7 + "," + paramMatrix.row6_8;
                    prMatrix.Add("row6", rowValues);

                    // 価格表行7
                    rowValues = paramMatrix.row7_1 + "," + paramMatrix.row7_2 + "," + paramMatrix.row7_3 + "," + paramMatrix.row7_4 + "," +
                                paramMatrix.row7_5 + "," + paramMatrix.row7_6 + "," + paramMatrix.row7_7 + "," + paramMatrix.row7_8;
                    prMatrix.Add("row7", rowValues);

                    // 価格表行8
                    rowValues = paramMatrix.row8_1 + "," + paramMatrix.row8_2 + "," + paramMatrix.row8_3 + "," + paramMatrix.row8_4 + "," +
                                paramMatrix.row8_5 + "," + paramMatrix.row8_6 + "," + paramMatrix.row8_7 + "," + paramMatrix.row8_8;
                    prMatrix.Add("row8", rowValues);

                    // 商品マスタ価格表（行、列）項目名
                    prMatrix.Add("col_item_name1", paramMatrix.col_item_name1);
                    // The sixteen column and row labels are passed through unchanged, and a null
                    // label is serialized as a JSON null.
                    prMatrix.Add("col_item_name2", paramMatrix.col_item_name2);
                    prMatrix.Add("col_item_name3", paramMatrix.col_item_name3);
                    prMatrix.Add("col_item_name4", paramMatrix.col_item_name4);
                    prMatrix.Add("col_item_name5", paramMatrix.col_item_name5);
                    prMatrix.Add("col_item_name6", paramMatrix.col_item_name6);
                    prMatrix.Add("col_item_name7", paramMatrix.col_item_name7);
                    prMatrix.Add("col_item_name8", paramMatrix.col_item_name8);
                    prMatrix.Add("row_item_name1", paramMatrix.row_item_name1);
                    prMatrix.Add("row_item_name2", paramMatrix.row_item_name2);
                    prMatrix.Add("row_item_name3", paramMatrix.row_item_name3);
                    prMatrix.Add("row_item_name4", paramMatrix.row_item_name4);
                    prMatrix.Add("row_item_name5", paramMatrix.row_item_name5);
                    prMatrix.Add("row_item_name6", paramMatrix.row_item_name6);
                    prMatrix.Add("row_item_name7", paramMatrix.row_item_name7);
                    prMatrix.Add("row_item_name8", paramMatrix.row_item_name8);
                }

                // 価格表パラメタならJOINする必要があるので商品マスタ部の JSON 末尾の閉じカッコを取り除く
                var jsonData = JsonConvert.SerializeObject(dic);
                // The splice below runs only for a price matrix; otherwise the serialized dic is
                // posted as it is.
                if (paramIsPriceMatrix)
                {
                    // JSON２つをJOINする
                    var dataMatrix = new Dictionary<string, Dictionary<string, string>>();
                    // Wrapping prMatrix under one key makes it arrive as a nested object beside
                    // the flat product fields.
                    dataMatrix.Add("m_product_price_matrix", prMatrix);
                    // Dropping the final brace leaves the product object open so more members can
                    // be appended.
                    jsonData = jsonData.Substring(0, jsonData.Length - 1);
                    var jsonDataMatrix = JsonConvert.SerializeObject(dataMatrix);
                    // Dropping the leading brace leaves "m_product_price_matrix":{...}} so its own
                    // closing brace now closes the product object.
                    jsonDataMatrix = jsonDataMatrix.Substring(1);
                    // With dic giving {"product_cd":"A1",...} the result is
                    // {"product_cd":"A1",...,"m_product_price_matrix":{...}}. This relies on the
                    // default unindented output having the braces at the very ends, and on dic
                    // never being empty, which holds because it always carries the product keys.
                    jsonData = jsonData + "," + jsonDataMatrix;
                }

                // クエリ処理 実行
                return await Task.FromResult(await excute.PostDataListAsync(apiurl, jsonData));
            }
            catch (Exception ex)
            {
                // Exceptions go on unchanged and, unlike in the query methods, no error entry is
                // logged; only the end log from the finally block is written.
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// 商品マスタ削除
        /// </summary>
        public async Task<ApiResultModel> DeleteProductsAsync(int id)
        {
            // A single id is wrapped in a list, so single deletion goes through the same argument
            // check and JSON shape as bulk deletion.
            List<int?> idList = new List<int?>();
            idList.Add(id);
            return await this.DeleteProducts(idList);
        }

        /// <summary>
        /// 商品マスタ削除
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteProducts(List<int?> idList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // A null or empty list is rejected before any request and before the try block, so no
            // end log is written for it.
            if (idList == null || idList.Count == 0)
            {
                Logger.Error("商品マスタ.削除対象ID未設定");
                throw new ArgumentException("削除処理: 引数不正！");
            }

            ExcuteHttpClient excute = new ExcuteHttpClient();
                ApiResultModel result = new ApiResultModel();

            try
            {
                //Url
                string apiurl = URL;

                //パラメータ
                List<Dictionary<string, string>> paramList = new List<Dictionary<string, string>>();

                // Each id becomes its own object with the id as a string: ids 5 and 7 give
                // [{"id":"5"},{"id":"7"}], and a null entry gives {"id":""}.
                foreach (int? id in idList)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("id", id.ToString());

                    paramList.Add(dic);
                }

                // The whole array is sent as the body of the delete request to the collection URL,
                // so no id appears in the path.
                var jsonList = Newtonsoft.Json.JsonConvert.SerializeObject(paramList);

                // クエリ処理 実行
                return await Task.FromResult(await excute.DeleteDataListAsync(apiurl, jsonList));
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 商品マスタ価格表 一括変更処理
        /// </summary>
        public async Task<ApiResultModel> PostCatalogAsync(List<Dictionary<string, object>> targets) => await this.PostCatalogAsync<List<Dictionary<string, object>>>(targets);

        /// <summary>
        /// Serializes whatever it is given and posts it to URL + "/catalog". The public overload
        /// fixes T to a list of dictionaries, so each dictionary becomes one JSON object in the
        /// array and its object values are serialized by their own types. The client's result is
        /// returned directly.
        /// </summary>
        private async Task<ApiResultModel> PostCatalogAsync<T>(T data)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                // ExcuteHttpClient インスタンス生成
                ExcuteHttpClient excuter = new ExcuteHttpClient();

                // URL 初期化
                string url = URL + "/catalog";

                // json 化
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);

                // クエリ処理 実行
                return await excuter.PostDataListAsync(url, json);
            }
            catch (Exception ex)
            {
                // Failures are logged in the same trace-and-message form as the queries and then
                // rethrown.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 商品マスタ取得。売掛売上掛率設定のため
        /// </summary> 
        /// <returns>APIクエリ結果</returns>
        public async Task<ApiResultModel> GetProductPriceRatesAsync(m_productsCondition condition, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excute = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();
            try
            {
                //Url
                string apiurl = URL + "?";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("sort", "product_cd");
                // This filter is always added, even when condition is null, so only products whose
                // discontinued_flag equals 0 are requested. Apart from this filter the query is
                // built exactly like GetProductsAsync.
                dic.Add("discontinued_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + 0);
                if (condition != null)
                {
                    if (!string.IsNullOrEmpty(condition.product_cd))
                    {
                        dic.Add("product_cd", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + condition.product_cd);
                    }

                    if (!string.IsNullOrEmpty(condition.product_name))
                    {
                        dic.Add("product_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.product_name);
                    }

                    if (!string.IsNullOrEmpty(condition.product_kana))
                    {
                        dic.Add("product_kana", EnumDisplayName.GetName(ConditionTypes.Like) + condition.product_kana);
                    }

                    // As in the list query, zero means no variety filter.
                    if (condition.m_variety_id > 0)
                    {
                        dic.Add("m_variety_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.m_variety_id);
                    }
                    // Zero is a real filter value here too, and negative or null values leave
                    // these filters out.
                    if (condition.sale_flag >= 0)
                    {
                        dic.Add("sale_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.sale_flag);
                    }
                    if (condition.purchase_flag >= 0)
                    {
                        dic.Add("purchase_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.purchase_flag);
                    }
                    if (condition.status >= 0)
                    {
                        dic.Add("status", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.status);
                    }
                    if (condition.products_aggregation_category1 >= 0)
                    {
                        dic.Add("products_aggregation_category1", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.products_aggregation_category1);
                    }
                    if (condition.products_aggregation_category2 >= 0)
                    {
                        dic.Add("products_aggregation_category2", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.products_aggregation_category2);
                    }
                    if (!string.IsNullOrEmpty(condition.sort))
                    {
                        // Replaces the default product_cd sort through the indexer; the
                        // discontinued_flag filter stays in place.
                        dic["sort"] = condition.sort;
                    }

                }
                // クエリ処理 実行
                return await Task.FromResult(await excute.GetDataListAsync(apiurl, dic, limit));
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

/*
 * Wraps the REST endpoints used for project slips: reading a project's details, posting slip
 * headers with their detail lines, slip letters, order-history rows and handover releases on cost
 * details, and looking up product prices and credit limits. Each method builds a URL from
 * ApiSetting.BaseAddress, packs its arguments into string dictionaries or hand-assembled JSON, and
 * sends them through a new ExcuteHttpClient or through ProjectBaseServices. No state is shared
 * between calls. Each method logs on entry and, in a finally block, on exit, and logs and rethrows
 * any exception raised inside its try block. The methods that deserialize a body skip it when it
 * is exactly "[]" and return an empty result.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet;
using Livet.Messaging;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class ProjectDetailServices : BaseService
    {

        /// <summary>
        /// 案件明細取得
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ProjectDetails> GetProjectDetailsAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            ProjectBaseServices pbs = new ProjectBaseServices();
            // Starts as an empty ProjectDetails. When the call succeeds with a "[]" body, this
            // instance is returned as is, so IsError keeps whatever default the model gives it.
            var detail = new ProjectDetails();


            try
            {


                // ProjectBaseServices performs the lookup by id. This method only sorts the
                // returned status code and body into the branches below.
                var result = await pbs.GetProjectBaseOfDetailByIdAsync(id);
                // Statuses are tested from the top down, so 503 lands here and 404 in the next
                // branch. Anything below 400 falls through to the body check.
                if (result.StatusCode >= 500)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    var messageList = new List<string>();
                    messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "案件明細の検索" }));
                    // Server errors are only logged and flagged, so the caller has to check
                    // IsError to notice them.
                    detail.IsError = true;
                }
                else if (result.StatusCode >= 400)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    //Condiotion不正
                    var messageList = new List<string>();
                    // Client errors show two messages: first the generic failure message for the
                    // project-detail search, then either the API's own error text or the E0070
                    // message when the API sent none.
                    messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "案件明細の検索" }));
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        messageList.Add(result.ErrorMessage);
                        Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + result.ErrorMessage);
                    }
                    else
                    {
                        messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        Logger.Error(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    ShowMessage.ShowMessages(messageList);
                    detail.IsError = true;
                }
                else if (!"[]".Equals(result.ResponseBody))
                {
                    // A body other than "[]" replaces the empty instance entirely, so every field
                    // comes from the API. IsError is set afterwards, so a value carried in the
                    // JSON cannot leave it true.
                    detail = JsonConvert.DeserializeObject<ProjectDetails>(result.ResponseBody);
                    detail.IsError = false;
                }

                // Awaiting Task.FromResult hands back detail unchanged. The other methods end the
                // same way.
                return await Task.FromResult(detail);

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
        /// 送り状登録
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSlipDetailsAsync(ProjectSlipRegistModel model)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // The null check sits before the try block, so a null model throws ArgumentException
            // without the error log and without the closing "end" log.
            if (model == null)
            {
                throw new ArgumentException("引数不正");
            }

            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + @"/api/v1/project_slip_denpyo";

                // A positive base_id targets the existing record: for example, base_id 15 posts to
                // /api/v1/project_slip_denpyo/15. Zero or less posts to the collection URL.
                if (model.base_id > 0)
                {
                    url += "/";
                    url += model.base_id;
                }

                // Every header value is stored as a string. Null entries stay in the dictionary,
                // and Newtonsoft writes them as JSON null by default. Keys must stay unique,
                // because Dictionary.Add throws on a repeated key.
                Dictionary<string, string> dicData = new Dictionary<string, string>();

                dicData.Add("slip_type", model.slip_type.ToString());
                dicData.Add("quotation_update_flag", model.quotation_update_flag.ToString());
                dicData.Add("order_update_flag", model.order_update_flag.ToString());
                dicData.Add("advance_received_update_flag", model.advance_received_update_flag.ToString());
                dicData.Add("temporary_sales_update_flag", model.temporary_sales_update_flag.ToString());
                dicData.Add("billing_update_flag", model.billing_update_flag.ToString());
                dicData.Add("purchase_order_update_flag", model.purchase_order_update_flag.ToString());
                dicData.Add("cost_form_update_flag_1", model.cost_form_update_flag_1.ToString());
                dicData.Add("cost_form_update_flag_2", model.cost_form_update_flag_2.ToString());
                dicData.Add("cost_form_update_flag_3", model.cost_form_update_flag_3.ToString());
                dicData.Add("required_coefficient_flag_1", model.required_coefficient_flag_1.ToString());
                dicData.Add("required_coefficient_flag_2", model.required_coefficient_flag_2.ToString());
                dicData.Add("required_coefficient_flag_3", model.required_coefficient_flag_3.ToString());
                dicData.Add("base_id", model.base_id.ToString());
                // Unlike the other nullable fields, a missing slip_date leaves the key out instead
                // of sending null. The date is formatted with ToShortDateString, which follows the
                // current culture.
                if (model.slip_date != null) dicData.Add("slip_date", model.slip_date.Value.ToShortDateString());
                dicData.Add("summary", model.summary);
                dicData.Add("trading_condition", model.trading_condition);
                dicData.Add("slip_no", model.slip_no);
                dicData.Add("d_postal_code", model.d_postal_code);
                // Each nullable value becomes either null or its ToString() text, so numbers and
                // rates are also formatted with the current culture.
                dicData.Add("d_m_prefecture_id", model.d_m_prefecture_id == null ? null : model.d_m_prefecture_id.Value.ToString());
                dicData.Add("d_address_1", model.d_address_1);
                dicData.Add("d_address_2", model.d_address_2);
                dicData.Add("billing_transfer_target_information", model.billing_transfer_target_information == null ? null : model.billing_transfer_target_information.Value.ToString());

                dicData.Add("total_amount", model.total_amount == null ? null : model.total_amount.Value.ToString());
                dicData.Add("standard_total_amount", model.standard_total_amount == null ? null : model.standard_total_amount.Value.ToString());
                dicData.Add("reduction_total_amount", model.reduction_total_amount == null ? null : model.reduction_total_amount.Value.ToString());

                dicData.Add("total_tax_amount", model.total_tax_amount == null ? null : model.total_tax_amount.Value.ToString());
                dicData.Add("standard_tax_amount", model.standard_tax_amount == null ? null : model.standard_tax_amount.Value.ToString());
                dicData.Add("reduction_tax_amount", model.reduction_tax_amount == null ? null : model.reduction_tax_amount.Value.ToString());
                
                dicData.Add("total_amount_tax_included", model.total_amount_tax_included == null ? null : model.total_amount_tax_included.Value.ToString());

                dicData.Add("discount_amount", model.discount_amount == null ? null : model.discount_amount.Value.ToString());
                dicData.Add("project_gross_profit_rate", model.project_gross_profit_rate==null ? null : model.project_gross_profit_rate.Value.ToString());
                dicData.Add("project_gross_profit_amount", model.project_gross_profit_amount==null ? null : model.project_gross_profit_amount.Value.ToString());
                dicData.Add("average_labor_cost_amount", model.average_labor_cost_amount==null ? null : model.average_labor_cost_amount.Value.ToString());
                dicData.Add("average_labor_cost_rate", model.average_labor_cost_rate==null ? null : model.average_labor_cost_rate.Value.ToString());
                dicData.Add("social_insurance_charge_rate", model.social_insurance_charge_rate==null ? null : model.social_insurance_charge_rate.Value.ToString());
                // The cast to int drops the fraction, so an amount of 1234.9 is sent as "1234".
                dicData.Add("legal_welfare_expenses_amount", model.legal_welfare_expenses_amount == null ? null : ((int)model.legal_welfare_expenses_amount.Value).ToString());
                dicData.Add("gross_profit_calc_kubun", model.gross_profit_calc_kubun==null ? null : model.gross_profit_calc_kubun.Value.ToString());
                dicData.Add("average_daily_price", model.average_daily_price==null ? null : model.average_daily_price.Value.ToString());

                // The header is serialized on its own so that the detail lines can be spliced in
                // below as raw JSON text.
                string uid = JsonConvert.SerializeObject(dicData);
                var slipDetails = model.data;
                // These property names are handed to JsonConvertRemoveItem together with the
                // detail list. PostCostInputDetailsAsync passes the same five names for its lines.
                List<string> listSipRemove = new List<string>()
                     {
                           "t_project_base_id", "project_code", "over_order_alert_flag", "sale_flag", "purchase_flag"
                     };

                string slipDetailsJson = JsonConvertRemoveItem<SlipDetailModel>(slipDetails, listSipRemove);


                // The header is a flat object, so cutting its last "}" reopens it and "data" can
                // be appended. For example, {"slip_type":"1"} becomes
                // {"slip_type":"1", "data": [...]}. A "}" inside a header value is kept.
                var insertSendData = uid.Substring(0, uid.LastIndexOf("}")) + @", ""data"": " + slipDetailsJson + "}";

                // The string overload of PostDataListAsync is used because the body is already
                // JSON text. PostSlipLettersAsync and PostSlipOrderHistoryAsync pass a dictionary
                // instead.
                var result = await apiClient.PostDataListAsync(url, insertSendData);

                return await Task.FromResult(result);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 文書登録・更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSlipLettersAsync(t_project_slip_letters model)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // As in PostSlipDetailsAsync, a null model throws here, outside the try block, so
            // nothing more is logged.
            if (model == null)
            {
                throw new ArgumentException("引数不正");
            }

            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + @"/api/v1/t_project_slip_letters";

                // A positive id updates that letter: for example, id 8 posts to
                // /api/v1/t_project_slip_letters/8. Otherwise a new letter is posted.
                if (model.id > 0)
                {
                    url += "/";
                    url += model.id;
                }


                Dictionary<string, string> dicData = new Dictionary<string, string>();

                dicData.Add("t_project_base_id", model.t_project_base_id.ToString());
                // Here an absent slip_date is sent as an explicit null value, whereas
                // PostSlipDetailsAsync leaves the key out.
                if (model.slip_date != null) dicData.Add("slip_date", model.slip_date.Value.ToShortDateString()); else dicData.Add("slip_date", null);
                dicData.Add("summary", model.summary);

                // Only the base id, the date and the summary are sent, and the dictionary goes
                // straight to the dictionary overload of PostDataListAsync.
                var result = await apiClient.PostDataListAsync(url, dicData);
                return await Task.FromResult(result);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 原価明細更新(引き継ぎの解除)
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="suppliers"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSlipCostDetailUpdateAsync(List<int?> idList, m_suppliers suppliers = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");


            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + @"/api/v1/t_project_slip_cost_details/update_handover";

                var dList = new List<Dictionary<string, string>>();

                // idList is not null-checked: a null list throws inside the try block and is
                // logged and rethrown. An empty list posts "[]".
                foreach (var id in idList)
                {
                    Dictionary<string, string> dicData = new Dictionary<string, string>();
                    // A null entry in idList becomes an empty string, because Nullable ToString()
                    // returns "" when there is no value.
                    dicData.Add("id", id.ToString());
                    // With a supplier, every row gets the same three supplier fields; without one,
                    // only ids are sent. For example, idList {3, 7} with no supplier gives the
                    // body [{"id":"3"},{"id":"7"}].
                    if (suppliers != null)
                    {
                        dicData.Add("supplier_id", suppliers.id.ToString());
                        dicData.Add("supplier_cd", suppliers.supplier_cd.ToString());
                        dicData.Add("supplier_name", suppliers.supplier_name.ToString());
                    }
                    dList.Add(dicData);
                }

                string insertParam = JsonConvert.SerializeObject(dList);

                // All rows go in one request to the update_handover endpoint, whose URL carries no
                // id.
                var result = await apiClient.PostDataListAsync(url, insertParam);

                return await Task.FromResult(result);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 送り状発注先履歴更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSlipOrderHistoryAsync(t_project_slip_order_histories model)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (model == null)
            {
                throw new ArgumentException("引数不正");
            }

            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + @"/api/v1/t_project_slip_order_history";

                // A positive id updates that history row. Otherwise the row is posted as a new
                // one.
                if (model.id > 0)
                {
                    url += "/";
                    url += model.id;
                }

                Dictionary<string, string> dicData = new Dictionary<string, string>();

                // Only non-null fields are sent, so a field left null is missing from the request
                // rather than sent as null. Values go through ToString(), so handover_time and
                // amount follow the current culture.
                if (model.t_project_base_id != null) dicData.Add("t_project_base_id", model.t_project_base_id.ToString());
                if (model.handover_time != null) dicData.Add("handover_time", model.handover_time.ToString());
                if (model.t_purchase_base_id != null) dicData.Add("t_purchase_base_id", model.t_purchase_base_id.ToString());
                if (model.purchase_code != null) dicData.Add("purchase_code", model.purchase_code.ToString());
                if (model.purchase_supplier_id != null) dicData.Add("purchase_supplier_id", model.purchase_supplier_id.ToString());
                if (model.purchase_supplier_name != null) dicData.Add("purchase_supplier_name", model.purchase_supplier_name.ToString());
                if (model.col_count != null) dicData.Add("col_count", model.col_count.ToString());
                if (model.amount != null) dicData.Add("amount", model.amount.ToString());

                var result = await apiClient.PostDataListAsync(url, dicData);
                return await Task.FromResult(result);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }


        /// <summary>
        /// 送り状発注先履歴取得
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSlipOrderHistoryAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            var detailDictionary = new ApiResultModel();

            try
            {

                var url = ApiSetting.BaseAddress + @"/api/v1/t_project_slip_order_history";

                var dicCondition = new Dictionary<string, string>();
                // The condition value is the display name of ConditionTypes.Equal followed by the
                // id. The price and template searches use the same prefix scheme.
                dicCondition.Add("t_project_base_id", EnumDisplayName.GetName(ConditionTypes.Equal) + id);

                // The raw result is returned without checking its status, so callers must inspect
                // StatusCode and ResponseBody themselves.
                var result = await apiClient.GetDataListAsync(url, dicCondition);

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

        /// <summary>
        /// 商品別売上上代価格取得
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<Dictionary<string, string>> GetProductsPriceAsync(int m_supplier_id, int m_product_id, int? m_variety_id, int sale_purchase_flag)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            ProjectBaseServices pbs = new ProjectBaseServices();

            // Stays empty when the request fails or the body is "[]", so in both cases callers get
            // an empty dictionary rather than null.
            var detail = new Dictionary<string, string>();
            try
            {
                var url = ApiSetting.BaseAddress + @"/api/v1/m_products/price";

                var dicCondition = new Dictionary<string, string>();

                dicCondition.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + m_supplier_id);
                dicCondition.Add("m_product_id", EnumDisplayName.GetName(ConditionTypes.Equal) + m_product_id);
                dicCondition.Add("sale_purchase_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + sale_purchase_flag);
                // The variety is optional: when it is null, the filter is left out instead of
                // being sent empty.
                if (m_variety_id != null) dicCondition.Add("m_variety_id", EnumDisplayName.GetName(ConditionTypes.Equal) + m_variety_id.Value);

                var result = await apiClient.GetDataListAsync(url, dicCondition);
                // Any status of 300 or more only writes E0070 to the log and shows nothing to the
                // user, unlike GetCreditLimitCheck.
                if (result.StatusCode >= 300)
                {
                    Logger.Error(ShowMessage.GetErrorMessage(MessageError.E0070));
                }
                else if (!"[]".Equals(result.ResponseBody))
                {
                    // The body must be a flat JSON object of values. Any other shape except "[]"
                    // makes Newtonsoft throw, and the catch block logs and rethrows that
                    // exception.
                    detail = JsonConvert.DeserializeObject<Dictionary<string, string>>(result.ResponseBody);
                }

                return await Task.FromResult(detail);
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
        /// 与信限度額
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<Dictionary<string, string>> GetCreditLimitCheck(int m_suppliers_id, int? id, decimal? amount, bool isProject = true)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            ProjectBaseServices pbs = new ProjectBaseServices();

            var detail = new Dictionary<string, string>();
            try
            {
                // ProjectBaseServices builds and sends the request; isProject is passed straight
                // through.
                var result = await pbs.GetCreditLimitCheck(m_suppliers_id, id, amount, isProject);
                if (result.StatusCode >= 300)
                {
                    Logger.Error(ShowMessage.GetErrorMessage(MessageError.E0070));
                    var messageList = new List<string>();
                    // The API's error text is shown when present. When it is empty, the list
                    // handed to ShowMessages is empty too.
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        messageList.Add(result.ErrorMessage);
                    }

                    ShowMessage.ShowMessages(messageList);
                }
                else if (!"[]".Equals(result.ResponseBody))
                {
                    // On success the credit-limit answer comes back as a flat string dictionary.
                    // It stays empty for a "[]" body or a failed call.
                    detail = JsonConvert.DeserializeObject<Dictionary<string, string>>(result.ResponseBody);
                }

                return await Task.FromResult(detail);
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
        /// userectrlProjectDetailsのデータをスリップNoがnullの時に送る用
        /// </summary>
        /// <param name="base_id">案件番号</param>
        /// <param name="project_slip_cost_input_details">原価明細入力用</param>
        /// <param name="project_slip_cost_parent_details">親明細用</param>
        /// <param name="gross_profit_calc_kubun">売上総利益小計計算区分</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostCostInputDetailsAsync(int base_id, List<t_project_slip_details> project_slip_cost_input_details, List<t_project_slip_details> project_slip_cost_parent_details, int gross_profit_calc_kubun)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");


            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            ProjectBaseServices pbs = new ProjectBaseServices();
            try
            {
                // Unlike PostSlipDetailsAsync, the base id is always placed in the path, even when
                // it is zero.
                var url = ApiSetting.BaseAddress + @"/api/v1/project_slip_denpyo/cost/" + base_id.ToString();
                  
                // The header has only two keys, both with integer values, so its JSON text has no
                // "}" other than the closing one.
                string uid = JsonConvert.SerializeObject(new Dictionary<string, string>() {
                    { "base_id",  base_id.ToString() },
                    { "gross_profit_calc_kubun", gross_profit_calc_kubun.ToString() }
                });

                List<string> scdRemove = new List<string>()
                     {
                           "t_project_base_id", "project_code", "over_order_alert_flag", "sale_flag", "purchase_flag"
                     };


                string costInputJson = JsonConvertRemoveItem<t_project_slip_details>(project_slip_cost_input_details, scdRemove);

                // Replace strips that closing brace to keep the object open for data and parent.
                // For example, {"base_id":"5","gross_profit_calc_kubun":"1"} becomes
                // {"base_id":"5","gross_profit_calc_kubun":"1", "data": ... and the brace is added
                // back after parent.
                var insertSendData = uid.Replace("}", "") + @", ""data"": " + costInputJson;

                // The parent lines are passed to JsonConvertRemoveItem with the same name list as
                // the input lines.
                string parentJson = JsonConvertRemoveItem<t_project_slip_details>(project_slip_cost_parent_details, scdRemove);

                insertSendData += @", ""parent"": " + parentJson + "}";

                var result = await apiClient.PostDataListAsync(url, insertSendData);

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

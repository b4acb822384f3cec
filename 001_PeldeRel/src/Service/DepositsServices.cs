/*
 * Wraps the deposit endpoints of the web API: reading one deposit, searching deposits and project
 * invoices by condition, saving supplier-side or project-side deposits, deleting several deposits
 * at once, running the G2 and G4 reports and looking up a closing date. The HTTP methods build a
 * URL from ApiSetting.BaseAddress plus a fixed path. Each fills a string dictionary or JSON text
 * from the caller's model and hands it to a new ExcuteHttpClient. Those returning ApiResultModel
 * pass its result back unchanged. Most methods log start and end through the inherited _logger,
 * log the stack trace on failure and rethrow, while getClosingDate turns any failure into null. No
 * state is kept between calls apart from the path constants.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Models.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PeldeRel.Enums;

namespace PeldeRel.Service
{
    public class DepositsServices : ServiceBase
    {
        #region URL定数
        /// <summary>
        /// This is a property, so it is read on every access rather than cached, and a change to
        /// ApiSetting.BaseAddress at run time is seen by the next request.
        /// </summary>
        private static string _urlRoot => ApiSetting.BaseAddress;
        /// <summary>
        /// Project-side save path; an existing record's id is appended after a slash.
        /// </summary>
        private const string _urlDepositProjects = "/api/v1/t_deposits/projects";
        /// <summary>
        /// Supplier-side save path; an existing record's id is appended after a slash.
        /// </summary>
        private const string _urlDepositSuppliers = "/api/v1/t_deposits/suppliers";
        /// <summary>
        /// Base path for the detail, search, delete and closing-date calls.
        /// GetDepositProjectsAllAsync appends "/projects" to it by hand, which gives the same text
        /// as the project path above.
        /// </summary>
        private const string _urlDeposits = "/api/v1/t_deposits";
        #endregion

        public async Task<ApiResultModel> GetDepositDetailAsync(int id)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Only zero is rejected; a negative id passes this check and goes into the URL as it
            // is. The check sits outside the try, so a rejected id logs start but no end.
            if (id == 0)
            {
                _logger.Error("ID");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            var xecuteHttpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                // For id 42 this gives BaseAddress + "/api/v1/t_deposits/42".
                var urlGet = _urlRoot + _urlDeposits + string.Format("/{0}", id);

                // The id travels in the path, so an empty parameter set is sent.
                var requestModel = new Dictionary<string, string>();

                return await Task.FromResult(await xecuteHttpClient.GetDataListAsync(urlGet, requestModel));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                // Runs on success and on failure of the request, so every start entry written
                // inside the try has a matching end entry.
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Creates or updates a supplier-side deposit. The model is flattened into one string
        /// dictionary holding the header fields and three payment slots, then posted.
        /// </summary>
        public async Task<ApiResultModel> PostDepositSuppliers(t_depositsCondition param)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (param == null)
            {
                _logger.Error("引数：入金情報テーブル未設定");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            var xecuteHttpClient = new ExcuteHttpClient();

            try
            {
                // A positive id targets that record: id 15 gives ".../t_deposits/suppliers/15". An
                // id of 0 or below posts to the collection path with no id.
                var url = (param.id > 0)
                            ? _urlRoot + _urlDepositSuppliers + "/" + param.id
                            : _urlRoot + _urlDepositSuppliers;


                var resultData = new Dictionary<string, string>();


                // One out variable serves every date below; each TryParse overwrites it, and it is
                // read only inside its own ternary, so no earlier value leaks into a later key.
                DateTime depositDate;
                // The date is turned into text and parsed again so it can be rewritten in
                // year/month/day form. Text that does not parse gives the key a null value instead
                // of dropping it. The "/" in the format is the current culture's date separator.
                resultData.Add("deposit_date", (DateTime.TryParse(param.deposit_date.ToString(), out depositDate)) ? depositDate.ToString("yyyy/MM/dd") : null);
                // A nullable id with no value prints as an empty string, so the key is still sent,
                // only empty.
                resultData.Add("m_supplier_id", param.m_supplier_id.ToString());
                resultData.Add("m_own_company_staff_id", param.m_own_company_staff_id.ToString());


                // Slot 1 of three; slots 2 and 3 repeat the same eight keys with their own suffix.
                // Dictionary.Add throws on a repeated key, so a new key must not reuse an existing
                // name.
                resultData.Add("deposit_classification_1", param.deposit_classification_1.ToString());
                resultData.Add("deposit_amount_1", param.deposit_amount_1.ToString());
                resultData.Add("transfer_commission_1", param.transfer_commission_1.ToString());
                resultData.Add("adjustment_amount_1", param.adjustment_amount_1.ToString());
                resultData.Add("m_bank_id_1", param.m_bank_id_1.ToString());
                resultData.Add("bill_deadline_1", (DateTime.TryParse(param.bill_deadline_1.ToString(), out depositDate)) ? depositDate.ToString("yyyy/MM/dd") : null);
                // Notes are passed as they are, so a null note becomes a null value under its key.
                resultData.Add("note_1", param.note_1);
                resultData.Add("total_payment_1", param.total_payment_1.ToString());

                resultData.Add("deposit_classification_2", param.deposit_classification_2.ToString());
                resultData.Add("deposit_amount_2", param.deposit_amount_2.ToString());
                resultData.Add("transfer_commission_2", param.transfer_commission_2.ToString());
                resultData.Add("adjustment_amount_2", param.adjustment_amount_2.ToString());
                resultData.Add("m_bank_id_2", param.m_bank_id_2.ToString());
                resultData.Add("bill_deadline_2", (DateTime.TryParse(param.bill_deadline_2.ToString(), out depositDate)) ? depositDate.ToString("yyyy/MM/dd") : null);
                resultData.Add("note_2", param.note_2);
                resultData.Add("total_payment_2", param.total_payment_2.ToString());

                resultData.Add("deposit_classification_3", param.deposit_classification_3.ToString());
                resultData.Add("deposit_amount_3", param.deposit_amount_3.ToString());
                resultData.Add("transfer_commission_3", param.transfer_commission_3.ToString());
                resultData.Add("adjustment_amount_3", param.adjustment_amount_3.ToString());
                resultData.Add("m_bank_id_3", param.m_bank_id_3.ToString());
                resultData.Add("bill_deadline_3", (DateTime.TryParse(param.bill_deadline_3.ToString(), out depositDate)) ? depositDate.ToString("yyyy/MM/dd") : null);
                resultData.Add("note_3", param.note_3);
                resultData.Add("total_payment_3", param.total_payment_3.ToString());

                // The flag is read from the invoice-header field of the model but sent under the
                // shorter key.
                resultData.Add("payment_complete_flag", param.t_project_slip_invoice_headers_payment_complete_flag.ToString());

                // The whole dictionary goes out in one POST, and the API's answer is handed back
                // as it is, including an error status.
                return await Task.FromResult(await xecuteHttpClient.PostDataListAsync(url, resultData));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                // A plain throw keeps the original stack trace for the caller.
                throw;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Same flattening as PostDepositSuppliers, sent to the project path. It adds deposit_type
        /// and the project and invoice-header ids that link the deposit to an invoice. A positive
        /// id again selects the record to update.
        /// </summary>
        public async Task<ApiResultModel> PostDepositProjects(t_depositsCondition param)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (param == null)
            {
                _logger.Error("引数：入金情報テーブル未設定");
                throw new System.ArgumentException("引数が未設定です！！");
            }



            var xecuteHttpClient = new ExcuteHttpClient();

            try
            {

                var url = (param.id > 0)
                ? _urlRoot + _urlDepositProjects + "/" + param.id
                : _urlRoot + _urlDepositProjects;

                var resultData = new Dictionary<string, string>();

                DateTime depositDate;
                // Only the project variant sends deposit_type; the supplier variant leaves it out.
                resultData.Add("deposit_type", param.deposit_type.ToString());
                resultData.Add("deposit_date", (DateTime.TryParse(param.deposit_date.ToString(), out depositDate)) ? depositDate.ToString("yyyy/MM/dd") : null);
                resultData.Add("m_supplier_id", param.m_supplier_id.ToString());
                resultData.Add("m_own_company_staff_id", param.m_own_company_staff_id.ToString());
                resultData.Add("deposit_classification_1", param.deposit_classification_1.ToString());
                resultData.Add("deposit_amount_1", param.deposit_amount_1.ToString());
                resultData.Add("transfer_commission_1", param.transfer_commission_1.ToString());
                resultData.Add("adjustment_amount_1", param.adjustment_amount_1.ToString());
                resultData.Add("m_bank_id_1", param.m_bank_id_1.ToString());
                resultData.Add("bill_deadline_1", (DateTime.TryParse(param.bill_deadline_1.ToString(), out depositDate)) ? depositDate.ToString("yyyy/MM/dd") : null);
                resultData.Add("note_1", param.note_1);
                resultData.Add("total_payment_1", param.total_payment_1.ToString());

                resultData.Add("deposit_classification_2", param.deposit_classification_2.ToString());
                resultData.Add("deposit_amount_2", param.deposit_amount_2.ToString());
                resultData.Add("transfer_commission_2", param.transfer_commission_2.ToString());
                resultData.Add("adjustment_amount_2", param.adjustment_amount_2.ToString());
                resultData.Add("m_bank_id_2", param.m_bank_id_2.ToString());
                resultData.Add("bill_deadline_2", (DateTime.TryParse(param.bill_deadline_2.ToString(), out depositDate)) ? depositDate.ToString("yyyy/MM/dd") : null);
                resultData.Add("note_2", param.note_2);
                resultData.Add("total_payment_2", param.total_payment_2.ToString());

                resultData.Add("deposit_classification_3", param.deposit_classification_3.ToString());
                resultData.Add("deposit_amount_3", param.deposit_amount_3.ToString());
                resultData.Add("transfer_commission_3", param.transfer_commission_3.ToString());
                resultData.Add("adjustment_amount_3", param.adjustment_amount_3.ToString());
                resultData.Add("m_bank_id_3", param.m_bank_id_3.ToString());
                resultData.Add("bill_deadline_3", (DateTime.TryParse(param.bill_deadline_3.ToString(), out depositDate)) ? depositDate.ToString("yyyy/MM/dd") : null);
                resultData.Add("note_3", param.note_3);
                resultData.Add("total_payment_3", param.total_payment_3.ToString());

                resultData.Add("payment_complete_flag", param.t_project_slip_invoice_headers_payment_complete_flag.ToString());
                resultData.Add("t_project_base_id", param.t_project_base_id.ToString());
                resultData.Add("t_project_slip_invoice_header_id", param.t_project_slip_invoice_header_id.ToString());
                // The allocation amount comes from the model's total_payment_sum, not from any
                // single slot's total.
                resultData.Add("allocations_amount", param.total_payment_sum.ToString());


                return await Task.FromResult(await xecuteHttpClient.PostDataListAsync(url, resultData));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Deletes several deposits in one DELETE request to the base deposits path. A null list is
        /// rejected before the try; an empty list is allowed and goes out as "[]".
        /// </summary>
        public async Task<ApiResultModel> DeleteDeposits(List<int> param)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (param == null)
            {
                _logger.Error("引数：ID未設定");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            var xecuteHttpClient = new ExcuteHttpClient();
            try
            {
                var urlDelete = _urlRoot + _urlDeposits;

                // Each id becomes an object with one id property: the list 3, 7 turns into
                // [{"id":3},{"id":7}].
                string jsonIds = JsonConvert.SerializeObject(param.Select(x => new { id = x }).ToList());

                return await Task.FromResult(await xecuteHttpClient.DeleteDataListAsync(urlDelete, jsonIds));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Searches deposits by turning each filled-in condition field into one request entry. Its
        /// value is the display name of a ConditionTypes member followed by the operand, and empty
        /// fields add no entry. param is not checked here, so a null one fails inside the try and
        /// is logged and rethrown. limit is passed straight through.
        /// </summary>
        public async Task<ApiResultModel> GetDepositAllAsync(t_depositsCondition param, int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var xecuteHttpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();

            try
            {
                var url = $"{_urlRoot}{_urlDeposits}";
                var requestModel = new Dictionary<string, string>();
                string conditions = "";

                // The sort entry is always sent; the leading "-" is part of the value the API
                // receives.
                requestModel.Add("sort", "-deposit_code");

                //入金コード　前方一致
                if (!string.IsNullOrWhiteSpace(param.deposit_code))
                {
                    requestModel.Add("deposit_code", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + param.deposit_code.ToString());
                }

                //入金日FROM～TO　between
                conditions = "";
                // Both ends are optional and the missing side is left blank. With only the start
                // set the operand is that date plus ","; with only the end set it is "," plus that
                // date.
                if (param.deposit_date_from.HasValue)
                {
                    conditions += param.deposit_date_from.Value.ToString("yyyy-MM-dd");
                }
                conditions += ",";
                if (param.deposit_date_to.HasValue)
                {
                    conditions += param.deposit_date_to.Value.ToString("yyyy-MM-dd");
                }
                // "," alone means neither end was set, so no date filter is added.
                if (conditions != ",")
                {
                    requestModel.Add("deposit_date", EnumDisplayName.GetName(ConditionTypes.Between) + conditions);
                }

                //工番ID equal
                if (param.t_project_base_id.HasValue)
                {
                    requestModel.Add("t_project_base_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.t_project_base_id.ToString());
                }

                //社員ID equal
                if (param.m_own_company_staff_id.HasValue)
                {
                    requestModel.Add("m_own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_own_company_staff_id.ToString());
                }

                //取引先ID equal
                if (param.m_supplier_id.HasValue)
                {
                    requestModel.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_supplier_id.ToString());
                }

                //入金方法個別チェック有 in
                conditions = "";
                // Each checked box appends "," and its code. With both checked the text is ",0,1"
                // and Substring(1) sends "0,1"; with only bulk checked it sends "1". With neither
                // checked, no deposit_method entry is added at all.
                if (param.deposit_method_individual == true)
                {
                    conditions += ",0";
                }
                if (param.deposit_method_bulk == true)
                {
                    conditions += ",1";
                }
                if (conditions != "")
                {
                    requestModel.Add("deposit_method", EnumDisplayName.GetName(ConditionTypes.IN) + conditions.Substring(1));
                }

                //入金種別売上チェック有 in
                conditions = "";
                // Same pattern for the deposit type: 0 for sales, 1 for advance received.
                if (param.deposit_type_sales== true)
                {
                    conditions += ",0";
                }
                if (param.deposit_type_advance_received == true)
                {
                    conditions += ",1";
                }
                if (conditions != "")
                {
                    requestModel.Add("deposit_type", EnumDisplayName.GetName(ConditionTypes.IN) + conditions.Substring(1));
                }

                //充当金残額チェック有 <>
                conditions = "";
                // Only a checked box adds a filter, asking for a remaining allocation other than
                // 0. An unchecked box adds nothing; it does not ask for 0.
                if (param.allocation_remains== true)
                {
                    requestModel.Add("allocation_remains", EnumDisplayName.GetName(ConditionTypes.NotEquals) + "0");
                }

                return await Task.FromResult(await xecuteHttpClient.GetDataListAsync(url, requestModel, limit));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Searches the project list under the deposits path with the invoice-header condition
        /// model. It uses the same one-entry-per-field scheme as GetDepositAllAsync and always
        /// sends a sort on project_code with a leading "-".
        /// </summary>
        public async Task<ApiResultModel> GetDepositProjectsAllAsync(t_project_slip_invoice_headersCondition param, int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var xecuteHttpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();

            try
            {
                // Built inline; the result equals _urlRoot + _urlDepositProjects.
                var url = $"{_urlRoot}{_urlDeposits}/projects";
                var requestModel = new Dictionary<string, string>();
                string conditions = "";

                requestModel.Add("sort", "-project_code");

                //工番IDis equal
                if (param.t_project_base_id.HasValue)
                {
                    requestModel.Add("t_project_base_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.t_project_base_id.ToString());
                }

                //売上日FROM～TO　between
                conditions = "";
                // Same open-ended range as the deposit date: either side may be blank, and ","
                // alone skips the filter.
                if (param.sales_date_from.HasValue)
                {
                    conditions += param.sales_date_from.Value.ToString("yyyy-MM-dd");
                }
                conditions += ",";
                if (param.sales_date_to.HasValue)
                {
                    conditions += param.sales_date_to.Value.ToString("yyyy-MM-dd");
                }
                if (conditions != ",")
                {
                    requestModel.Add("sales_date", EnumDisplayName.GetName(ConditionTypes.Between) + conditions);
                }

                //取引先ID is equal
                if (param.m_supplier_id.HasValue)
                {
                    requestModel.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_supplier_id.ToString());
                }

                //社員ID is equal
                if (param.m_own_company_staff_id.HasValue)
                {
                    requestModel.Add("m_own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_own_company_staff_id.ToString());
                }

                //入金種別 売上=0　充当金=1 equal
                if (param.deposit_type.HasValue)
                {
                    // Unlike the other filters, deposit_type is sent as the bare number with no
                    // condition-type prefix. A null value adds no entry.
                    requestModel.Add("deposit_type", param.deposit_type.ToString());
                }

                return await Task.FromResult(await xecuteHttpClient.GetDataListAsync(url, requestModel, limit));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Runs report G2 through the inherited SearchRepostsAsync. Limit is set on the caller's
        /// own object, so it is still 0 after the call. Because the method is not async, a null
        /// condition throws at once instead of through the returned Task.
        /// </summary>
        public Task<SearchApiResponse<Deposit>> SearchDepositsAsync(ConditionBase condition)
        {
            condition.Limit = 0;
            return this.SearchRepostsAsync<Deposit>("/api/v1/reports/G2", condition);
        }

        /// <summary>
        /// G4 counterpart of SearchDepositsAsync, with the same overwrite of the caller's Limit.
        /// </summary>
        public Task<SearchApiResponse<DepositG4>> SearchDepositsG4Async(ConditionBase condition)
        {
            condition.Limit = 0;
            return this.SearchRepostsAsync<DepositG4>("/api/v1/reports/G4", condition);
        }

        /// <summary>
        /// Asks the API for the closing date that applies to a supplier on a given date. It never
        /// throws. A non-200 status or any exception, whether a failed request or unreadable JSON,
        /// gives null, so null does not tell the caller which of these happened. No start or end
        /// entry is logged.
        /// </summary>
        public async Task<DateTime?> getClosingDate(int m_supplier_id, DateTime date, bool is_supplier)
        {
            var xecuteHttpClient = new ExcuteHttpClient();
            var requestModel = new Dictionary<string, string>();
            requestModel.Add("supplier_id", m_supplier_id.ToString());
            // date.ToString() uses the current culture's default date-and-time format, not the
            // fixed formats used elsewhere here.
            requestModel.Add("date", date.ToString());
            // Sent as lower-case text; bool.ToString() would give "True" or "False".
            requestModel.Add("is_supplier", is_supplier ? "true" : "false");
            try
            {
                var urlGet = _urlRoot + _urlDeposits + "/get_closing_date";
                var response = await xecuteHttpClient.GetDataListAsync(urlGet, requestModel);
                if (response.StatusCode != 200)
                {
                    return null;
                }
                // Only the date member of the body is read; if it is missing or null, the result
                // is null as well.
                return JsonConvert.DeserializeObject<ClosingDateResponse>(response.ResponseBody).date;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Shape of the closing-date body. It is private because only getClosingDate reads it.
        /// </summary>
        private class ClosingDateResponse
        {
            public DateTime? date { get; set; }
        }
    }
}

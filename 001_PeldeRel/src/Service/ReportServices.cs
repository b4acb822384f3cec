/*
 * Maps each ReportTypes value to a report endpoint under the configured API base address and calls
 * that endpoint through ExcuteHttpClient. UpdateIssueFlagAsync and UpdatePrintTimeAsync post a
 * list of header ids and return true only on HTTP 200. They also return true, without sending
 * anything, when the report type has no endpoint. GetAllAsync and GetAllAsyncVB fetch report data
 * from the plain and the VB-suffixed endpoints, and throw NotSupportedException for any type they
 * do not map. The calls share no state except the base address, which is read afresh each time.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;

namespace PeldeRel.Service
{
    public class ReportServices : BaseService
    {
        /// <summary>
        /// Expression-bodied, so ApiSetting.BaseAddress is read on every use and a changed base
        /// address applies to the next request.
        /// </summary>
        private static string REQUEST_URL => ApiSetting.BaseAddress;

        /// <summary>
        /// Only the A_1 and I_1 report types have an issue-flag endpoint. Every other type leaves
        /// url empty and gets true without a request, so callers may call this for any report.
        /// Exceptions from the HTTP client are not caught here and reach the caller.
        /// </summary>
        public async Task<bool> UpdateIssueFlagAsync(ReportTypes reportType, List<int> headerIds)
        {
            var url = "";
            switch (reportType)
            {
                case ReportTypes.A_1ProjectSlipEstimateReport: url = "A1"; break;
                case ReportTypes.I_1PurchaseOrderReport: url = "I1"; break;
            }

            // An empty url means the report type needs no flag update, and that counts as success.
            if (string.IsNullOrEmpty(url))
            {
                return true;
            }

            var excuteHttpClient = new ExcuteHttpClient();
            var parameters = new Dictionary<string, string>();
            // The whole id list goes as one JSON-encoded form value, so ids 3 and 7 become the
            // single string [3,7], and an empty list becomes [].
            parameters.Add("headerIds", JsonConvert.SerializeObject(headerIds));

            var apiResult = await excuteHttpClient.PostDataListAsync($"{REQUEST_URL}/api/v1/reports/{url}", parameters);

            // Only exactly 200 counts as success; any other status, including other 2xx codes,
            // gives false.
            if (apiResult.StatusCode == 200)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records print time for the given headers through the same post-and-check flow as the
        /// issue-flag update. Types without a case here, such as the D_2 to D_4 cost reports,
        /// return true without posting.
        /// </summary>
        public async Task<bool> UpdatePrintTimeAsync(ReportTypes reportType, List<int> headerIds, int? selectedGrossProfitCalcKubun = null)
        {
            int? tab_id = null;
            var url = "";
            switch (reportType)
            {
                case ReportTypes.A_1ProjectSlipEstimateReport: url = "A1Print"; break;
                case ReportTypes.B_1OrderAcknowledgmentReport: url = "B1Print"; break;
                case ReportTypes.C_1ProjectSlipSaleReport: url = "C1Print"; break;
                case ReportTypes.C_2ProjectSlipSaleReport: url = "C2Print"; break;
                case ReportTypes.C_3ProjectSlipSaleReport: url = "C3"; break;
                case ReportTypes.D_1PurchaseOrderReport: url = "D1Print"; break;
                case ReportTypes.E_1SubmissionLetterReport: url = "E1Print"; break;
                // The purchase order and working directions reports fall through to one shared
                // print endpoint.
                case ReportTypes.I_1PurchaseOrderReport:
                case ReportTypes.I_2WorkingDirectionsReport: url = "I1Print"; break;
                case ReportTypes.J_2PurchaseReport: url = "J2Print"; break;
                case ReportTypes.K_1SubmissionLetterReport: url = "K1Print"; break;
            }

            if (string.IsNullOrEmpty(url))
            {
                return true;
            }

            var excuteHttpClient = new ExcuteHttpClient();
            var parameters = new Dictionary<string, string>();
            parameters.Add("headerIds", JsonConvert.SerializeObject(headerIds));
            // The gross profit calculation kubun is sent only when the caller supplies it, as its
            // integer text, so 5 becomes "5".
            if (selectedGrossProfitCalcKubun != null)
            {
                parameters.Add("gross_profit_calc_kubun", selectedGrossProfitCalcKubun.ToString());
            }
            if (tab_id != null)
            {
                parameters.Add("tab_id", tab_id.ToString());
            }

            var apiResult = await excuteHttpClient.PostDataListAsync($"{REQUEST_URL}/api/v1/reports/{url}", parameters);

            // As with the issue-flag update, true only for status 200.
            if (apiResult.StatusCode == 200)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Issues a GET to the endpoint chosen from reportType and forwards parameters to the
        /// client unchanged. Any failure inside the try block, including NotSupportedException for
        /// an unmapped type, is logged with stack trace and message and then rethrown. The end log
        /// line in finally is written in every case.
        /// </summary>
        public async Task<ApiResultModel> GetAllAsync(ReportTypes reportType, Dictionary<string, string> parameters = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                string url = null;

                switch (reportType)
                {
                    case ReportTypes.A_1ProjectSlipEstimateReport: url = $"{REQUEST_URL}/api/v1/reports/A1?"; break;
                    case ReportTypes.B_1OrderAcknowledgmentReport: url = $"{REQUEST_URL}/api/v1/reports/B1?"; break;
                    case ReportTypes.C_1ProjectSlipSaleReport: url = $"{REQUEST_URL}/api/v1/reports/C1?"; break;
                    case ReportTypes.C_2ProjectSlipSaleReport: url = $"{REQUEST_URL}/api/v1/reports/C2?"; break;
                    case ReportTypes.C_3ProjectSlipSaleReport: url = $"{REQUEST_URL}/api/v1/reports/C3?"; break;
                    case ReportTypes.D_1PurchaseOrderReport: url = $"{REQUEST_URL}/api/v1/reports/D1?"; break;
                    case ReportTypes.D_2MaterialCostReport: url = $"{REQUEST_URL}/api/v1/reports/D2?"; break;
                    case ReportTypes.D_3WorkingCostReport: url = $"{REQUEST_URL}/api/v1/reports/D3?"; break;
                    case ReportTypes.D_4OtherExpensesReport: url = $"{REQUEST_URL}/api/v1/reports/D4?"; break;
                    // The cost report has no fixed endpoint. It picks A1Cost, B1Cost or C3Cost
                    // from the gross_profit_calc_kubun parameter, so parameters must be non-null
                    // and contain that key, or the lookup exception is logged and rethrown.
                    case ReportTypes.E_2ProjectReportCost:
                        // Every non-digit character is stripped before parsing, so a value like
                        // "abc5" parses as 5. A value with no digits at all makes int.Parse throw
                        // FormatException.
                        var gross_profit_calc_kubun = int.Parse(Regex.Replace(parameters["gross_profit_calc_kubun"], "[^0-9]", ""));
                        // Only kubun 1, 2 and 5 are mapped; any other number leaves url null.
                        switch (gross_profit_calc_kubun)
                        {
                            case 1: url = $"{REQUEST_URL}/api/v1/reports/A1Cost?"; break;
                            case 2: url = $"{REQUEST_URL}/api/v1/reports/B1Cost?"; break;
                            case 5: url = $"{REQUEST_URL}/api/v1/reports/C3Cost?"; break;
                        }
                        break;
                    case ReportTypes.F_1TotalBillingSlipStandardReport: url = $"{REQUEST_URL}/api/v1/reports/F1?"; break;
                    case ReportTypes.F_2TotalBillingSlipDetailReport: url = $"{REQUEST_URL}/api/v1/reports/F2?"; break;
                    case ReportTypes.E_1SubmissionLetterReport: url = $"{REQUEST_URL}/api/v1/reports/E1?"; break;
                    case ReportTypes.H_1FrontAllocationPaymentReport: url = $"{REQUEST_URL}/api/v1/reports/H1?"; break;
                    case ReportTypes.H_2AccountsReceivableItemManagementReport: url = $"{REQUEST_URL}/api/v1/reports/H2?"; break;
                    case ReportTypes.I_1PurchaseOrderReport: url = $"{REQUEST_URL}/api/v1/reports/I1?"; break;
                    case ReportTypes.I_2WorkingDirectionsReport: url = $"{REQUEST_URL}/api/v1/reports/I2?"; break;
                    case ReportTypes.J_2PurchaseReport: url = $"{REQUEST_URL}/api/v1/reports/J2?"; break;
                    case ReportTypes.K_1SubmissionLetterReport: url = $"{REQUEST_URL}/api/v1/reports/K1?"; break;
                    case ReportTypes.L_1TotalPaymentFormStandardReport: url = $"{REQUEST_URL}/api/v1/reports/L1?"; break;
                    case ReportTypes.L_2TotalPaymentFormDetailReport: url = $"{REQUEST_URL}/api/v1/reports/L2?"; break;
                    case ReportTypes.N_1AccountsPayableManagementReport: url = $"{REQUEST_URL}/api/v1/reports/N1?"; break;
                    case ReportTypes.N_2AccountsPayableBalanceAggregateReport: url = $"{REQUEST_URL}/api/v1/reports/N2?"; break;
                    case ReportTypes.O_1PropertyLedgerReport: url = $"{REQUEST_URL}/api/v1/reports/O1?"; break;
                    case ReportTypes.V_1CustomerLedgerReport: url = $"{REQUEST_URL}/api/v1/reports/V1?"; break;
                    case ReportTypes.V_2ConstructionLedgerReport: url = $"{REQUEST_URL}/api/v1/reports/V2?"; break;
                    case ReportTypes.V_5CustomerLedgerReport: url = $"{REQUEST_URL}/api/v1/reports/V5?"; break;
                    case ReportTypes.V_6SupplierLedgerReport: url = $"{REQUEST_URL}/api/v1/reports/V6?"; break;
                    case ReportTypes.X_1DMLabelReport: url = $"{REQUEST_URL}/api/v1/reports/X1?"; break;

                    // Report types not listed above are rejected before any request is made.
                    default: throw new NotSupportedException();
                }

                var excuteHttpClient = new ExcuteHttpClient();
                // The third argument is fixed at 0 here, while the per-report services pass their
                // caller's limit in this position.
                return await excuteHttpClient.GetDataListAsync(url, parameters, 0);
            }
            catch (Exception ex)
            {
                Logger.Error($"{ ex.StackTrace}:{ ex.Message}");
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Same flow as GetAllAsync, but against the VB-suffixed endpoints, which exist for fewer
        /// report types. The D_2 to D_4, E_2, H, N, O, V and X reports are not mapped here and
        /// throw NotSupportedException.
        /// </summary>
        public async Task<ApiResultModel> GetAllAsyncVB(ReportTypes reportType, Dictionary<string, string> parameters = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                string url = null;

                switch (reportType)
                {
                    case ReportTypes.A_1ProjectSlipEstimateReport: url = $"{REQUEST_URL}/api/v1/reports/A1VB?"; break;
                    case ReportTypes.B_1OrderAcknowledgmentReport: url = $"{REQUEST_URL}/api/v1/reports/B1VB?"; break;
                    case ReportTypes.C_1ProjectSlipSaleReport: url = $"{REQUEST_URL}/api/v1/reports/C1VB?"; break;
                    case ReportTypes.C_2ProjectSlipSaleReport: url = $"{REQUEST_URL}/api/v1/reports/C2VB?"; break;
                    case ReportTypes.C_3ProjectSlipSaleReport: url = $"{REQUEST_URL}/api/v1/reports/C3VB?"; break;
                    case ReportTypes.D_1PurchaseOrderReport: url = $"{REQUEST_URL}/api/v1/reports/D1VB?"; break;
                    case ReportTypes.F_1TotalBillingSlipStandardReport: url = $"{REQUEST_URL}/api/v1/reports/F1VB?"; break;
                    case ReportTypes.F_2TotalBillingSlipDetailReport: url = $"{REQUEST_URL}/api/v1/reports/F2VB?"; break;
                    case ReportTypes.E_1SubmissionLetterReport: url = $"{REQUEST_URL}/api/v1/reports/E1VB?"; break;
                    case ReportTypes.I_1PurchaseOrderReport: url = $"{REQUEST_URL}/api/v1/reports/I1VB?"; break;
                    case ReportTypes.I_2WorkingDirectionsReport: url = $"{REQUEST_URL}/api/v1/reports/I2VB?"; break;
                    case ReportTypes.J_2PurchaseReport: url = $"{REQUEST_URL}/api/v1/reports/J2VB?"; break;
                    case ReportTypes.K_1SubmissionLetterReport: url = $"{REQUEST_URL}/api/v1/reports/K1VB?"; break;
                    case ReportTypes.L_1TotalPaymentFormStandardReport: url = $"{REQUEST_URL}/api/v1/reports/L1VB?"; break;
                    case ReportTypes.L_2TotalPaymentFormDetailReport: url = $"{REQUEST_URL}/api/v1/reports/L2VB?"; break;

                    default: throw new NotSupportedException();
                }

                var excuteHttpClient = new ExcuteHttpClient();
                // Parameters are not read in this method, only forwarded.
                return await excuteHttpClient.GetDataListAsync(url, parameters, 0);
            }
            catch (Exception ex)
            {
                Logger.Error($"{ ex.StackTrace}:{ ex.Message}");
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

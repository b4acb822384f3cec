/*
 * Fetches the data for each dashboard panel from the web API, one GET per panel, and returns the
 * ApiResultModel from ExcuteHttpClient.GetDataListAsync unchanged. Every method follows the same
 * steps: log a start line, build the URL from MHttpClient._apiHost plus a fixed
 * "/api/v1/dashboard/..." path, send it with a query dictionary, and log an end line in finally.
 * Only GetDashboardSalesTotalAsync puts conditions in that dictionary; every other method sends it
 * empty. The methods share nothing but the Logger member and the host value, and each one creates
 * its own client, so they need no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;

namespace PeldeRel.Service
{
    /// <summary>
    /// Holds no fields of its own; each method builds its client, URL and query dictionary fresh on
    /// every call.
    /// </summary>
    public class DashBoardServices : BaseService
    {
        /// <summary>
        /// ダッシュボード基本情報の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardBasisAsync()
        {
            // This start line and the end line written in finally bracket each request, so a log
            // reader can pair them even when the call throws.
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // A new client is created for every call, and nothing from a previous request is kept.
            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // The full URL is the host value followed by this fixed path, with no query text
                // in it.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/basis";

                // This endpoint is called with no conditions, and GetDataListAsync receives an
                // empty dictionary rather than null.
                Dictionary<string, string> uPar = new Dictionary<string, string>();

                // The result is whatever GetDataListAsync returns. This method does not inspect a
                // status or payload, so checking them is the caller's job.
                responce = await api.GetDataListAsync(url, uPar);



                // Awaiting Task.FromResult hands back responce unchanged, so the caller gets the
                // exact model the client produced.
                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                // The stack trace and message are logged together before the rethrow, so the
                // failure is recorded here even if the caller swallows it.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // A network or API failure reaches the caller as an exception, never as an empty
                // ApiResultModel.
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike, so every start line gets a matching end
                // line.
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 案件情報-見積の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardProjectEstimateAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // Follows the same flow as GetDashboardBasisAsync, and only the path differs: this
                // is the estimate panel under /dashboard/project, next to invoice.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/project/estimate";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                // Called with no query entries, so which estimates are counted is decided entirely
                // by the API.
                responce = await api.GetDataListAsync(url, uPar);



                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 案件情報-請求の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardProjectInvoiceAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // The invoice path is the second path under /dashboard/project. Apart from this
                // string, the request matches the estimate call.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/project/invoice";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);



                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 受発注情報-入金の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardOrderPaymentAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // The payment path is one of two paths under the /dashboard/order prefix, and the
                // other is order/order.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/order/payment";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        ///  受発注情報-発注の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardOrderOrderAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // "order" appears twice because this is the order panel inside the
                // /dashboard/order section.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/order/order";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 売掛残情報-売掛金の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardCreditAccountsReceivableAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // The two credit paths differ only in their last segment, here
                // accounts_receivable, sent exactly as written.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/credit/accounts_receivable";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);



                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 売掛残情報-買掛金の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardCreditAccountsPayableAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // This is the second credit path, ending in accounts_payable. It is otherwise
                // identical to the receivable request and also carries no conditions.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/credit/accounts_payable";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);



                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 売上・売上総利益の状況-売上予算内訳の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardSalesSalesCostAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // No year or period is sent, so the period the sales cost breakdown covers is
                // chosen by the API, not by this code.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/sales/sales_cost";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 売上・売上総利益の状況-売上・売上総利益の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardSalesSalesTotalAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // This is sales/sales_total under the sales section, a different path from
                // "/api/v1/dashboard/sales_total" used by GetDashboardSalesTotalAsync, which takes
                // years while this one takes none.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/sales/sales_total";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        
        /// <summary>
        /// 費用の状況-受発注の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardCostOrderAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // This is the first of three paths under /dashboard/cost (order, purchasing,
                // cost), and each is fetched by its own method with the same empty query.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/cost/order";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 費用の状況-仕入の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardCostPurchasingAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // The purchasing path under /dashboard/cost. Only this string separates it from
                // the other two cost requests.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/cost/purchasing";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 費用の状況-費用の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardCostCostAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // "cost" appears twice because this is the cost panel inside the /dashboard/cost
                // section.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/cost/cost";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 売上・売上総利益の状況-月間予算進捗の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardBudgetMonthlyAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // No month is sent, so the month whose budget progress is returned is chosen by
                // the API.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/budget/monthly";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 売上・売上総利益の状況-年間予算進捗の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardBudgetYearlyAsync()
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // Like the monthly call, no year is sent, so the yearly budget period is chosen by
                // the API.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/budget/yearly";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                responce = await api.GetDataListAsync(url, uPar);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 売上（科目ごと）の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDashboardSalesTotalAsync(int startYear, int endYear)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // The path here is sales_total directly under /dashboard, not the
                // sales/sales_total path.
                string url = MHttpClient._apiHost + "/api/v1/dashboard/sales_total";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                // The converter reads display names from ConditionTypes. Each condition value
                // below is the Equal operator's display name followed by the year.
                EnumDisplayNameConverter cndConverter = new EnumDisplayNameConverter(typeof(Enums.ConditionTypes));
                // 年の設定
                uPar.Add("start_year", $"{string.Format(cndConverter.ConvertToString(Enums.ConditionTypes.Equal))}" + startYear.ToString());
                // Both years use the same Equal prefix, so startYear 2020 and endYear 2022 become
                // the Equal display name followed by 2020 and by 2022. The years are not checked,
                // and an endYear before startYear is sent as given.
                uPar.Add("end_year", $"{string.Format(cndConverter.ConvertToString(Enums.ConditionTypes.Equal))}" + endYear.ToString());

                // Unlike every other method here, this request carries two query entries,
                // start_year and end_year.
                responce = await api.GetDataListAsync(url, uPar);


                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                // Logs in the same way as the other methods before rethrowing, and the finally
                // block still writes the end line.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

    }
}

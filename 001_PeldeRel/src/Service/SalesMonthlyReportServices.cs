/*
 * Fetches the monthly sales summary from the U3 endpoint, building the query like the daily
 * summary but with a year-month start instead of a full date. The aggregation unit chooses which
 * single id filter may be sent: the supplier for Customer, the department for Department, the
 * staff member for OwnCompanyStaff. All values are prefixed with the ConditionTypes.Equal display
 * name, and the request goes through ExcuteHttpClient with the caller's limit.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using NLog;

namespace PeldeRel.Service
{
    public class SalesMonthlyReportServices
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        static string REQUEST_URL => ApiSetting.BaseAddress;
        const string _URL = "/api/v1/reports/U3";


        #region 帳票
        /// <summary>
        /// 月別集計表取得
        /// </summary>
        /// <param name="param"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSalesMonthlyReportAllAsync(
                SalesMonthlyReportCondition param,
                int? limit = null)
        {
            // The end log line is in finally, so every call, even one that throws, logs both start
            // and end.
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var _excuteHttpClient = new ExcuteHttpClient();
            var _apiResult = new ApiResultModel();

            try
            {
                string url = REQUEST_URL + _URL;
                var parameters = new Dictionary<string, string>();

                // 対象年月
                if (param.target_ym_from != null)
                {
                    // Only year and month are formatted, so the day part is dropped. An unparsable
                    // value gives DateTime.MinValue's year and month.
                    DateTime.TryParse(param.target_ym_from.ToString(), out DateTime tempDate);
                    parameters.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + tempDate.ToString("yyyy/MM"));
                }
                // 原価算出方法
                parameters.Add("gross_profit_calc", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.gross_profit_calc);
                // 集計単位
                parameters.Add("aggregate_unit", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_unit);

                // The enum compared against is J_4_3_1ViewModel's. A unit outside these three
                // sends no id filter, and ids of units that are not selected are ignored.
                if (param.aggregate_unit == J_4_3_1ViewModel.enum_aggregate_unit.Customer)
                {
                    // 取引業者
                    if (param.supplier_id != null)
                    {
                        parameters.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.supplier_id);
                    }
                }
                if (param.aggregate_unit == J_4_3_1ViewModel.enum_aggregate_unit.Department)
                {
                    // 部門
                    if (param.department_id != null)
                    {
                        // The key is m_department_id, unlike the other id keys, which have no m_
                        // prefix.
                        parameters.Add("m_department_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.department_id);
                    }
                }
                if (param.aggregate_unit == J_4_3_1ViewModel.enum_aggregate_unit.OwnCompanyStaff)
                {
                    // 自社担当者
                    if (param.own_company_staff_id != null)
                    {
                        parameters.Add("own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.own_company_staff_id);
                    }
                }

                // The caller's limit is forwarded as given, and the client's result is returned
                // unchanged.
                return await Task.FromResult(await _excuteHttpClient.GetDataListAsync(url, parameters, limit));
            }
            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        #endregion
    }
}

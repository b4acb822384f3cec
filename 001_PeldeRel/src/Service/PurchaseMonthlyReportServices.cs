/*
 * Builds the query for a monthly purchase report and fetches it through ExcuteHttpClient. The
 * condition object decides which filters are sent: the start month when present, the aggregation
 * unit always, and at most one id filter, the one belonging to the chosen unit.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class PurchaseMonthlyReportServices
    {
        private const string _URL = "/api/v1/reports/U32";
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 指定した取得件数分の購買月次報告データを取得する
        /// </summary>
        /// <param name="param">条件情報。</param>
        /// <param name="limit">取得件数</param>
        /// <returns>結果情報</returns>
        public async Task<ApiResultModel> GetPurchaseMonthlyReportAllAsync(PurchaseMonthlyReportCondition param, int? limit = null)
        {
            // Returns the ApiResultModel from GetDataListAsync without checking its status and
            // forwards limit unchanged, including its default of null; errors are logged with
            // their stack trace and rethrown.
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient http = new ExcuteHttpClient();
            ApiResultModel model = new ApiResultModel();
            try
            {
                //==========url問い合わせパラメータ作成=============
                var getListUrl = ApiSetting.BaseAddress + _URL;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // The value is parsed from its string form and reduced to year and month, so any
                // day or time part is dropped; if parsing fails, dt keeps DateTime's default
                // value.
                if (param.target_ym_from != null)
                {
                    DateTime dt;
                    DateTime.TryParse(param.target_ym_from.ToString(), out dt);
                    // In the custom format string the slash is replaced by the current culture's
                    // date separator.
                    dict.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + dt.ToString("yyyy/MM"));
                }
                // The enum is sent as its integer value, prefixed with the equality condition like
                // the other filters.
                dict.Add("aggregate_unit", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_unit);
                // Each id filter is checked only under its own unit, so with Department chosen a
                // set supplier_id or own_company_staff_id is ignored; the department id goes out
                // under the key m_department_id.
                if (param.aggregate_unit == J_4_3_2ViewModel.enum_aggregate_unit.Supplier)
                {
                    if (param.supplier_id != null)
                    {
                        dict.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.supplier_id);
                    }
                }
                if (param.aggregate_unit == J_4_3_2ViewModel.enum_aggregate_unit.Department)
                {
                    if (param.department_id != null)
                    {
                        dict.Add("m_department_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.department_id);
                    }
                }
                if (param.aggregate_unit == J_4_3_2ViewModel.enum_aggregate_unit.OwnCompanyStaff)
                {
                    if (param.own_company_staff_id != null)
                    {
                        dict.Add("own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.own_company_staff_id);
                    }
                }
                //==========url問い合わせパラメータ作成ここまで=============
                return await Task.FromResult(await http.GetDataListAsync(getListUrl, dict, limit));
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
    }
}

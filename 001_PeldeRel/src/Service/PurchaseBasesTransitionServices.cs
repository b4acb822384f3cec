/*
 * Fetches the purchase ledger transition report at /api/v1/reports/T2 under
 * BaseService.API_DOMAIN. The optional month range and the aggregation unit are added first. A
 * switch on that unit then adds the single matching supplier, department or staff ID. Every value
 * is prefixed with the display name of ConditionTypes.Equal and sent with the optional limit
 * through ExcuteHttpClient. Start and end are logged, and failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using NLog;

using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Enums;

namespace PeldeRel.Service
{
    /// <summary>
    /// Services-買掛元帳 推移表クラス
    /// </summary>
    public class PurchaseBasesTransitionServices
    {


        //URL part
        const string _URL = @"/api/v1/reports/T2";

        //ログ
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public async Task<ApiResultModel> GetPurchaseBasesTransitionAllAsync(PurchaseBasesTransitionCondition param, int? limit = null)
        {
            _logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            ExcuteHttpClient http = new ExcuteHttpClient();
            ApiResultModel r = new ApiResultModel();

            try
            {
                // URLの生成
                string url = BaseService.API_DOMAIN + _URL;

                var dic = new Dictionary<string, string>();

                //  対象日From
                if (param.target_ym_from.HasValue)
                {
                    // Parsed back from text; a failed parse sends DateTime.MinValue's year and
                    // month, and the day is dropped.
                    DateTime.TryParse(param.target_ym_from.ToString(), out DateTime t1);
                    dic.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + t1.ToString("yyyy/MM"));
                }
                // 対象日To
                if (param.target_ym_to.HasValue)
                {
                    DateTime.TryParse(param.target_ym_to.ToString(), out DateTime t2);
                    dic.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + t2.ToString("yyyy/MM"));
                }

                // Integer value of the unit; the switch below adds the ID key that goes with it.
                dic.Add("aggregate_unit", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_unit);

                // One ID key is added for supplier, department or staff, and any other unit value
                // adds none. If the chosen id is null, only the prefix is sent.
                switch (param.aggregate_unit)
                {
                    case ViewModels.J_3_2ViewModel.enum_aggregate_unit.supplier:
                        dic.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.supplier_id);
                        break;
                    case ViewModels.J_3_2ViewModel.enum_aggregate_unit.department:
                        dic.Add("m_department_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.department_id);
                        break;
                    case ViewModels.J_3_2ViewModel.enum_aggregate_unit.staff:
                        dic.Add("own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.own_company_staff_id);
                        break;
                }

                // The client's result is returned to the caller unchanged.
                return await Task.FromResult(await http.GetDataListAsync(url, dic,limit));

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

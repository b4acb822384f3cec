/*
 * Fetches project slip cost detail rows filtered by project and by three optional flags. The
 * project filter is either an IN list taken from the condition's project bases or a single
 * equality on t_project_id. Each of the other filters is sent only when its value is non-null. The
 * result of the HTTP helper is returned as is, with start and end logging and log-and-rethrow
 * error handling.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using PeldeRel.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class ProjectSlipCostDetailsServices : NotificationObject
    {
        #region インスタンス
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// 詳細を取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetDetailesAsync(ProjectSlipCostCondition condition, int? limit = null)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var http = new ExcuteHttpClient();
            var list = new ApiResultModel();
            try
            {

                var url = ApiSetting.BaseAddress + "/api/v1/t_project_slip_cost_details";
                var param = new Dictionary<string, string>();

                // 案件ID
                if (condition.t_project_bases != null && condition.t_project_bases.Count > 0)
                {
                    // A non-empty list of project bases takes priority over t_project_id, which is
                    // then ignored. The base ids are joined with commas, so ids 4 and 9 give the
                    // IN display name followed by "4,9".
                    param.Add("t_project_id", EnumDisplayName.GetName(ConditionTypes.IN) + string.Join(",", condition.t_project_bases.Select(x => x.id).ToArray()));
                }
                else if (condition.t_project_id != null)
                {
                    param.Add("t_project_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.t_project_id);
                }


                // Only null leaves a filter out; any other value, 0 included, is sent as an
                // equality condition.
                if (condition.gross_profit_calc_kubun != null)
                {
                    param.Add("gross_profit_calc_kubun", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.gross_profit_calc_kubun);
                }


                if (condition.product_order_data_flag != null)
                {
                    param.Add("product_order_data_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.product_order_data_flag);
                }


                if (condition.product_purchase_flag != null)
                {
                    param.Add("product_purchase_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.product_purchase_flag);
                }


                // The limit is forwarded unchanged to the list request.
                return await Task.FromResult(await http.GetDataListAsync(url, param, limit));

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
    }
}

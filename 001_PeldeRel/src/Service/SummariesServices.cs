/*
 * Asks the summaries/first endpoint for the first unclosed summary row of one summary kind, for a
 * given set of suppliers, and returns the helper's result with start and end logging and
 * log-and-rethrow error handling.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;
using System.Reflection;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Enums;
using Livet;

namespace PeldeRel.Service
{
    public class SummariesServices : NotificationObject
    {
        #region インスタンス
        private static Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion

        /// <summary>
        /// 集計テーブルの指定IDの未締集計データ先頭行取得（発注／発注差分／仕入／仕入差分）
        /// </summary>
        /// <param name="summary_kubun">集計分類（1:発注 2:発注差分 3:仕入 4:仕入差分）</param>
        /// <param name="param">パラメーター</param>
        /// <returns></returns>
        public async Task<ApiResultModel> ChkSummariesFirstAsync(int summary_kubun, string param)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var http = new ExcuteHttpClient();
            var list = new ApiResultModel();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/summaries/first";

                var param4get = new Dictionary<string, string>();

                // These two prefixes are written as literals rather than taken from the condition
                // type names. Indexer assignment replaces an existing key instead of throwing as
                // Add would.
                param4get["summary_kubun"] = string.Format("eq:{0}", summary_kubun);
                // The param text is appended after "in:" exactly as given, so the caller must pass
                // the complete supplier id list text.
                param4get["m_supplier_id"] = "in:" + param;
                // No limit is passed here.
                return await Task.FromResult(await http.GetDataListAsync(url, param4get));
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

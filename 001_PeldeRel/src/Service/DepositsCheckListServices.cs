/*
 * Builds a GET request for the report at /api/v1/reports/G3 from a DepositsCheckListCondition and
 * an optional row limit, and returns the ApiResultModel from ExcuteHttpClient.GetDataListAsync
 * unchanged. The class does not derive from BaseService and keeps its own static NLog logger for
 * the start and end lines around the call.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 入金予定一覧業務
    /// </summary>
    public class DepositsCheckListServices
    {
        /// <summary>
        /// 入金予定一覧のAPI
        /// </summary>
        private const string _urlDeposits = "/api/v1/reports/G3";

        /// <summary>
        /// NLog用ロガー
        /// </summary>
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 入金予定一覧取得APIを実行して帰ってきたオブジェクトを返す
        /// </summary>
        /// <param name="param">抽出条件</param>
        /// <param name="limit">表示件数</param>
        /// <returns>取得オブジェクト</returns>
        public async Task<ApiResultModel> GetDepositCheckListAllAsync(DepositsCheckListCondition param, int? limit = null)
        {
            _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var api = new ExcuteHttpClient();
            ApiResultModel responce = new ApiResultModel();

            try
            {
                // The constant path is appended straight after the host, with no trailing slash.
                string url = MHttpClient._apiHost + $"{_urlDeposits}";

                Dictionary<string, string> uPar = new Dictionary<string, string>();

                // クエリストリングの作成
                uPar.Add("ym", $"{ EnumDisplayName.GetName(Enums.ConditionTypes.Equal)}" + (param.target_ym ?? DateTime.Today).ToString("yyyy/MM"));
                // ym is the Equal display name plus target_ym as "yyyy/MM", where a null target_ym
                // falls back to today's year and month, and "/" in a .NET custom format becomes
                // the current culture's date separator. supplier_type sends the enum's integer
                // value, so a value of 2 becomes the Equal name followed by 2.
                uPar.Add("supplier_type", $"{ EnumDisplayName.GetName(Enums.ConditionTypes.Equal)}" + ((int)param.supplier_type));

                // ページング以外のリストを取って必要なカラムを抽出する
                responce = await api.GetDataListAsync(url, uPar, limit);

                return await Task.FromResult(responce);
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged here, without the message, before the rethrow.
                _logger.Error(ex.StackTrace);
                throw ex;
            }
            finally
            {
                _logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

/*
 * Reads custom sheet records from the t_custom_sheets resource. GetCustomSheets can restrict the
 * results to sheets whose template_download_date is later than a given date.
 * GetCustomSheetsListAsync queries the document_type sub-path and can filter by a document type.
 * Both methods add a sort entry of "id" to the same dictionary that holds the filters, and pass it
 * with the optional limit to GetDataListAsync. Errors are logged and rethrown, and start and end
 * markers bracket each call.
 */
using System;
using System.Collections.Generic;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;

namespace PeldeRel.Service
{
    public class CustomSheetServices : BaseService
    {
        /// <summary>
        /// This is an expression-bodied property, so URL_PREFIX is read again on each access.
        /// </summary>
        private static string URL => URL_PREFIX + "t_custom_sheets";

        /// <summary>
        /// カスタムシートデータをダウンロード日付に基づいて取得
        /// </summary>
        /// <param name="downloadDate">ダウンロード日付</param>
        /// <param name="limit">取得件数の制限</param>
        /// <returns>ApiResultModel</returns>
        public async System.Threading.Tasks.Task<ApiResultModel> GetCustomSheets(string downloadDate, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var http = new ExcuteHttpClient();
            var result = new ApiResultModel();

            try
            {
                string url = URL;
                var filters = new Dictionary<string, string>();

                // DateTime.TryParse uses the current culture. Null, empty or unparseable text
                // silently drops the date filter, so every row is returned, subject to the limit.
                if (DateTime.TryParse(downloadDate, out DateTime downloadDateParser))
                {
                    // The parsed value is rewritten in a fixed pattern, so a date-only input
                    // becomes that date with 00:00:00. In a custom format, '/' and ':' are the
                    // culture's separators.
                    filters.Add("template_download_date", EnumDisplayName.GetName(ConditionTypes.GreeaterThan) + downloadDateParser.ToString("yyyy/MM/dd HH:mm:ss"));
                }

                // "sort" shares the dictionary with real field filters, so no condition may use
                // that key. Dictionary.Add would throw on a duplicate.
                filters.Add("sort", "id");

                return await System.Threading.Tasks.Task.FromResult(await http.GetDataListAsync(url, filters, limit));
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
        /// カスタムシートリストを取得
        /// </summary>
        /// <param name="documentType">帳票種類</param>
        /// <param name="limit">取得件数の制限</param>
        /// <returns>ApiResultModel</returns>
        public async System.Threading.Tasks.Task<ApiResultModel> GetCustomSheetsListAsync(string documentType, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var http = new ExcuteHttpClient();
            var result = new ApiResultModel();

            try
            {
                string url = URL + "/document_type";
                var filters = new Dictionary<string, string>();

                // IsNullOrEmpty lets a whitespace-only type through as a filter. The value is
                // added raw, without the operator prefix that other filters carry.
                if (!string.IsNullOrEmpty(documentType))
                {
                    filters.Add("document_type", documentType);
                }

                filters.Add("sort", "id");

                return await System.Threading.Tasks.Task.FromResult(await http.GetDataListAsync(url, filters, limit));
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
    }
}

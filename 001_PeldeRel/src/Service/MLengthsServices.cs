/*
 * Reads and saves length-unit records through the m_lengths endpoint. The read passes an empty
 * parameter set and an optional limit to GetDataListAsync. The save serializes the whole model to
 * JSON and posts it. Both log start and end through the inherited Logger and rethrow failures with
 * their stack trace kept.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// m_lengths　長さ単位テーブル
    /// </summary>
    public class MLengthsServices : BaseService
    {
        #region URL定数
        /// <summary>
        /// Full endpoint used by PostLengths; it is read on each access, so it follows
        /// ApiSetting.BaseAddress.
        /// </summary>
        private static string URL => ApiSetting.BaseAddress + @"/api/v1/m_lengths";
        #endregion

        /// <summary>
        /// 長さ単位テーブル 取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetLengthsAsync(int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var xecuteHttpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                // Built separately from URL and ending in "?", so a change to the path has to be
                // made in both places.
                var urlGet = ApiSetting.BaseAddress + @"/api/v1/m_lengths?";
                var requestModel = new Dictionary<string, string>();

                return await Task.FromResult(await xecuteHttpClient.GetDataListAsync(urlGet, requestModel, limit));
            }
            catch (Exception)
            {
                // Rethrown as it is; the finally block still logs the end.
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 長さ単位テーブルの更新
        /// </summary>
        /// <param name="mLengths">長さ単位テーブル更新情報</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostLengths(m_lengths mLengths)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            try
            {
                var url = URL;
                var header = new m_lengths();
                var xecuteHttpClient = new ExcuteHttpClient();

                // Every property of the model is serialized; under Newtonsoft's default settings,
                // null members go out as JSON nulls.
                string postData = JsonConvert.SerializeObject(mLengths);

                return await Task.FromResult(await xecuteHttpClient.PostDataListAsync(url, postData));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

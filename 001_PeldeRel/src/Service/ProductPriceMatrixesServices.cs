/*
 * Fetches the price matrix rows of one product from the web API with a single equality condition
 * on m_product_id. It logs start and end, and any exception is logged and then rethrown.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 商品単価マトリクス（m_product_price_matrixes）のアクセスサービスクラスです
    /// </summary>
    public class ProductPriceMatrixesServices
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 商品IDで単価マトリクスを取得
        /// </summary>
        /// <param name="id">商品ID</param>
        public async Task<ApiResultModel> GetProductPriceMatrixesListAsync(int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            try
            {
                var url = ApiSetting.BaseAddress + "/api/v1/m_product_price_matrixes";
                var conditions = new Dictionary<string, string>();
                // The int is joined to the marker by string concatenation, so ID 15 is sent as the
                // equality marker followed by 15.
                conditions.Add("m_product_id", EnumDisplayName.GetName(ConditionTypes.Equal) + id);
                // Limit is passed as 0 here, where the postal code search uses a nullable limit
                // that defaults to null.
                return await httpClient.GetDataListAsync(url, conditions, 0);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

/*
 * Searches catalog product master records on the m_catalog_products resource. GetAllAsync maps
 * each populated condition field to a filter. The catalog id and variety type use Equal, and the
 * name, maker code, product name and standard use Like. Unless the caller opts in, rows with a
 * non-null m_product_id are excluded. The filters, the limit and the column list
 * "catalog_id,maker_cd" are passed together to GetDataListAsync.
 */
using System;
using System.Collections.Generic;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PeldeRel.Service
{
    public class CatalogProductsServices : BaseService
    {
        /// <summary>
        /// 商品マスタ情報
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ApiResultModel> GetAllAsync(m_catalog_productsCondition condition, int? limit = null)
        {
            Logger.Info(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            try
            {
                var http = new ExcuteHttpClient();

                var URL = URL_PREFIX + "m_catalog_products?";
                var filters = new Dictionary<string, string>();
                // IsNullOrWhiteSpace also skips strings made only of spaces, so they do not become
                // filters. Contrast this with CustomSheetServices, where whitespace still passes.
                if (!string.IsNullOrWhiteSpace(condition.catalog_id))
                {
                    filters.Add("catalog_id", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.catalog_id);
                }
                if (!string.IsNullOrWhiteSpace(condition.catalog_name))
                {
                    // Like is used for the text fields, so the value is matched as a pattern
                    // rather than checked for equality.
                    filters.Add("catalog_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.catalog_name);
                }
                if (!string.IsNullOrWhiteSpace(condition.maker_cd))
                {
                    filters.Add("maker_cd", EnumDisplayName.GetName(ConditionTypes.Like) + condition.maker_cd);
                }
                if (!string.IsNullOrWhiteSpace(condition.product_name))
                {
                    filters.Add("product_name", EnumDisplayName.GetName(ConditionTypes.Like) + condition.product_name);
                }
                // Zero and negative values add no filter, so 0 means any variety type.
                if (condition.variety_type > 0)
                {
                    filters.Add("variety_type", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.variety_type);
                }
                if (!string.IsNullOrWhiteSpace(condition.standard))
                {
                    filters.Add("standard", EnumDisplayName.GetName(ConditionTypes.Like) + condition.standard);
                }
                // The check is != true, so false, and null if the field is nullable, both add the
                // filter. Only an explicit true removes it and includes products already linked to
                // a product.
                if (condition.include_product != true)
                {
                    // IsNull takes no operand, so the value is just the operator's display text.
                    filters.Add("m_product_id", EnumDisplayName.GetName(ConditionTypes.IsNull));
                }

                // This is the only call in these services that passes a fourth argument, the
                // comma-separated column names.
                return await http.GetDataListAsync(URL, filters, limit, "catalog_id,maker_cd");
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

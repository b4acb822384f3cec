/*
 * Reads and saves supplier product price rates. The read method always filters by type_id and adds
 * supplier-attribute filters when they are set. It then picks at most one supplier criterion and
 * at most one product criterion, each by a fixed priority among checked options, and can exclude
 * stopped suppliers. The save method serialises the given rows into a hand-built JSON array. Each
 * row becomes one object whose data array holds a single product entry, and rows lacking a
 * supplier or product id are dropped. Both methods log start and end, and log then rethrow errors
 * raised in their try block.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    public class SupplierProductPriceRateServices : NotificationObject
    {
        #region インスタンス
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// 仕入先担当者別 商品単価取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetPriceRatesAsync(t_price_rate_Condition param, int? limit = null)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");

            var http = new ExcuteHttpClient();
            var list = new ApiResultModel();
            try
            {

                var url = ApiSetting.BaseAddress + "/api/v1/m_supplier_product_price_rates";
                var param4get = new Dictionary<string, string>();

                // type_id is always sent. The m_suppliers members are read directly, so a null
                // m_suppliers throws inside the try and is logged before being rethrown.
                param4get.Add("type_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.type_id.ToString());
                // A flag value of 0 means no filter; any other value is sent as an equality
                // condition.
                if (param.m_suppliers.customer_flag != 0)
                {
                    param4get.Add("m_supplier_customer_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers.customer_flag.ToString());
                }
                if (param.m_suppliers.supplier_flag != 0)
                {
                    param4get.Add("m_supplier_supplier_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers.supplier_flag.ToString());
                }
                if (param.m_suppliers.c_unit_price_determination != null)
                {
                    param4get.Add("m_supplier_c_unit_price_determination", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers.c_unit_price_determination.ToString());
                }
                if (param.m_suppliers.s_unit_price_determination != null)
                {
                    param4get.Add("m_supplier_s_unit_price_determination", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers.s_unit_price_determination.ToString());
                }

                // 仕入先
                if (param.supplier_code_checked && param.m_suppliers_id != null)
                {
                    param4get.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers_id);
                }
                else if (param.supplier_name_checked && !string.IsNullOrEmpty(param.disp_supplier_name))
                {
                    // The supplier name uses the Like condition, not equality.
                    param4get.Add("m_supplier_name", EnumDisplayName.GetName(ConditionTypes.Like) + param.disp_supplier_name);
                }
                else if (param.supplier_lank_checked && param.m_supplier_lank.id != 0)
                {
                    param4get.Add("m_supplier_rank", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_supplier_lank.id);
                }


                // 仕入先賃貸停止
                if (!param.stop_flag)
                {
                    param4get.Add("m_supplier_stop_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + "0");
                }


                // 商品
                if (param.products_cd_checked && param.m_products_id != 0)
                {
                    param4get.Add("m_product_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_products_id);
                }
                else if (param.products_variety_checked && param.m_varieties_id != 0)
                {
                    param4get.Add("m_variety_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_varieties_id);
                }
                else if (param.products_aggregate_name1_checked && param.m_aggregateName1.id != 0)
                {
                    param4get.Add("products_aggregation_category1", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_aggregateName1.id);
                }
                else if (param.products_aggregate_name2_checked && param.m_aggregateName2.id != 0)
                {
                    param4get.Add("products_aggregation_category2", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_aggregateName2.id);
                }



                return await Task.FromResult(await http.GetDataListAsync(url, param4get, limit));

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


        /// <summary>
        /// 仕入先商品単価　保存
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostPriceRates(List<m_supplier_product_price_rates> param)
        {
            Logger.Info(MethodInfo.GetCurrentMethod().DeclaringType.FullName + " start ");
            var http = new ExcuteHttpClient();
            try
            {

                var url = ApiSetting.BaseAddress + "/api/v1/m_supplier_product_price_rates";
                var param4get = new List<Dictionary<string, object>>();
                string json = "[";

                // Rows whose supplier id or product id is 0 are skipped. A comma is written before
                // every object except the first, detected by json still being "[". If every row is
                // skipped, the body posted is [].
                param.Where(x => x.m_supplier_id != 0 && x.m_product_id != 0).ToList().ForEach(x =>
                {

                    if (json != "[")
                    {
                        json += ",";
                    }
                    json += "{";
                    json += string.Format("\"type_id\":{0},", x.type_id);
                    json += string.Format("\"m_supplier_id\":{0},", x.m_supplier_id);
                    // Each object has the shape
                    // {"type_id":1,"m_supplier_id":2,"data":[{"m_product_id":3,"price":...,"rate":...}]},
                    // so every row is sent as its own supplier entry with a one-element data
                    // array.
                    json += "\"data\":[{";
                    json += string.Format("\"m_product_id\":{0}", x.m_product_id);


                    // A null price or rate is written as an explicit JSON null rather than being
                    // left out, so the API always receives both keys.
                    if (x.price != null)
                    {
                        json += string.Format(",\"price\":{0}", x.price);
                    }
                    else
                    {
                        json += ",\"price\":null";
                    }

                    if (x.rate != null)
                    {
                        json += string.Format(",\"rate\":{0}", x.rate);
                    }
                    else
                    {
                        json += ",\"rate\":null";
                    }
                    json += "}]";
                    json += "}";
                });

                json += "]";

                // The finished string is posted as the raw request body.
                return await Task.FromResult(await http.PostDataListAsync(url, json));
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

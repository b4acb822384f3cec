/*
 * Posts option settings to the m_option_settings API endpoint. The one public method turns the
 * model into a string dictionary through JsonConvertRemoveItem. It then rewrites each known flag
 * entry to "1" or "0" and passes the dictionary to ExcuteHttpClient.PostDataListAsync. The
 * endpoint URL is rebuilt from ApiSetting.BaseAddress every time it is read. A null model is
 * rejected up front, and exceptions from the conversion or the HTTP call reach the caller
 * unchanged.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// Declares no fields of its own; each call builds its own client and dictionary, so nothing is
    /// shared between calls within this class.
    /// </summary>
    class OptionSettingServices : BaseService
    {
        #region 定数

        /// <summary>
        /// Expression-bodied property: the base address is read every time URL is accessed. A
        /// change to ApiSetting.BaseAddress therefore takes effect on the next call instead of
        /// being fixed when the type is first used.
        /// </summary>
        private static string URL => ApiSetting.BaseAddress + @"/api/v1/m_option_settings";

        #endregion


        #region 公開メソッド

        /// <summary>
        /// 得意先コード-得意先名OR条件指定で編集
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostOptionSettingsByOrKeyAsync(m_option_settings model)
        {
            // A null model is rejected before any client is created or any dictionary is built.
            // The check sits outside the try, but the catch only rethrows anyway, so the caller
            // receives the ArgumentException in both layouts.
            if (model == null) throw new ArgumentException("引数不正");

            // A new ExcuteHttpClient is created for each call rather than kept on the instance.
            var clienthelper = new ExcuteHttpClient();

            try
            {
                var url = URL;
                // JsonConvertRemoveItem produces the string-keyed dictionary that is finally
                // posted. The flag handling below only rewrites keys that this dictionary already
                // contains, so it never adds an entry; whatever the conversion left out stays out
                // of the request.
                var property = JsonConvertRemoveItem(model);

                // Every flag uses the same pattern. The value is recomputed from the model
                // property, not from the text already in the dictionary: '1' when the property is
                // true and '0' otherwise. Because the test is '== true', a nullable property that
                // is null also becomes '0', not an empty value.
                if (property.ContainsKey("m_slip_item_event_place_flag"))
                {
                    property["m_slip_item_event_place_flag"] = model.m_slip_item_event_place_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("m_slip_item_place_flag"))
                {
                    property["m_slip_item_place_flag"] = model.m_slip_item_place_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("m_slip_item_maker_name_flag"))
                {
                    property["m_slip_item_maker_name_flag"] = model.m_slip_item_maker_name_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("m_slip_item_standard_flag"))
                {
                    property["m_slip_item_standard_flag"] = model.m_slip_item_standard_flag == true ? "1" : "0";
                }
                // The m_slip_item_ flags come first. Their order among themselves does not matter,
                // since each block reads one property and writes only its own key.
                if (property.ContainsKey("m_slip_item_remark_flag"))
                {
                    property["m_slip_item_remark_flag"] = model.m_slip_item_remark_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("m_slip_item_product_cd_flag"))
                {
                    property["m_slip_item_product_cd_flag"] = model.m_slip_item_product_cd_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("m_slip_item_retail_price_unit_price_flag"))
                {
                    property["m_slip_item_retail_price_unit_price_flag"] = model.m_slip_item_retail_price_unit_price_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("m_slip_item_variety_flag"))
                {
                    property["m_slip_item_variety_flag"] = model.m_slip_item_variety_flag == true ? "1" : "0";
                }
                // From here the project_ display flags are converted. For example,
                // project_client_display_flag set to true is posted as '1', and set to false or
                // left null it is posted as '0'.
                if (property.ContainsKey("project_own_company_staff_display_flag"))
                {
                    property["project_own_company_staff_display_flag"] = model.project_own_company_staff_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_department_display_flag"))
                {
                    property["project_department_display_flag"] = model.project_department_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_property_display_flag"))
                {
                    property["project_property_display_flag"] = model.project_property_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_client_display_flag"))
                {
                    property["project_client_display_flag"] = model.project_client_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_plan_construction_period_display_flag"))
                {
                    property["project_plan_construction_period_display_flag"] = model.project_plan_construction_period_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_delivery_date_display_flag"))
                {
                    property["project_delivery_date_display_flag"] = model.project_delivery_date_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_supplier_staff_display_flag"))
                {
                    property["project_supplier_staff_display_flag"] = model.project_supplier_staff_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_delivery_display_flag"))
                {
                    property["project_delivery_display_flag"] = model.project_delivery_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_delivery_address_display_flag"))
                {
                    property["project_delivery_address_display_flag"] = model.project_delivery_address_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_aggregation_type_display_flag"))
                {
                    property["project_aggregation_type_display_flag"] = model.project_aggregation_type_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_advance_payment_display_flag"))
                {
                    property["project_advance_payment_display_flag"] = model.project_advance_payment_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_summary_display_flag"))
                {
                    property["project_summary_display_flag"] = model.project_summary_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("project_memo_display_flag"))
                {
                    property["project_memo_display_flag"] = model.project_memo_display_flag == true ? "1" : "0";
                }
                // The purchase_ display flags follow with the same conversion. If a key such as
                // purchase_memo_display_flag is absent from the dictionary, its block is skipped
                // and nothing is sent for it.
                if (property.ContainsKey("purchase_own_company_staff_display_flag"))
                {
                    property["purchase_own_company_staff_display_flag"] = model.purchase_own_company_staff_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchase_department_display_flag"))
                {
                    property["purchase_department_display_flag"] = model.purchase_department_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchase_property_display_flag"))
                {
                    property["purchase_property_display_flag"] = model.purchase_property_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchase_supplier_staff_display_flag"))
                {
                    property["purchase_supplier_staff_display_flag"] = model.purchase_supplier_staff_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchase_delivery_display_flag"))
                {
                    property["purchase_delivery_display_flag"] = model.purchase_delivery_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchase_delivery_address_display_flag"))
                {
                    property["purchase_delivery_address_display_flag"] = model.purchase_delivery_address_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchase_aggregation_type_display_flag"))
                {
                    property["purchase_aggregation_type_display_flag"] = model.purchase_aggregation_type_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchase_summary_display_flag"))
                {
                    property["purchase_summary_display_flag"] = model.purchase_summary_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchase_memo_display_flag"))
                {
                    property["purchase_memo_display_flag"] = model.purchase_memo_display_flag == true ? "1" : "0";
                }
                // The projectlist_ flags come next. The ContainsKey test in front of each
                // assignment means an indexer write only ever replaces an existing value here,
                // never creates a new one.
                if (property.ContainsKey("projectlist_project_name_display_flag"))
                {
                    property["projectlist_project_name_display_flag"] = model.projectlist_project_name_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_property_name_display_flag"))
                {
                    property["projectlist_property_name_display_flag"] = model.projectlist_property_name_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_project_manage_code_display_flag"))
                {
                    property["projectlist_project_manage_code_display_flag"] = model.projectlist_project_manage_code_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_supplier_code_display_flag"))
                {
                    property["projectlist_supplier_code_display_flag"] = model.projectlist_supplier_code_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_supplier_name_display_flag"))
                {
                    property["projectlist_supplier_name_display_flag"] = model.projectlist_supplier_name_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_own_staff_name_display_flag"))
                {
                    property["projectlist_own_staff_name_display_flag"] = model.projectlist_own_staff_name_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_status_display_flag"))
                {
                    property["projectlist_status_display_flag"] = model.projectlist_status_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_estimate_total_amount_display_flag"))
                {
                    property["projectlist_estimate_total_amount_display_flag"] = model.projectlist_estimate_total_amount_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_sale_total_amount_display_flag"))
                {
                    property["projectlist_sale_total_amount_display_flag"] = model.projectlist_sale_total_amount_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_invoice_total_amount_display_flag"))
                {
                    property["projectlist_invoice_total_amount_display_flag"] = model.projectlist_invoice_total_amount_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_payment_total_amount_display_flag"))
                {
                    property["projectlist_payment_total_amount_display_flag"] = model.projectlist_payment_total_amount_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_invoice_print_display_flag"))
                {
                    property["projectlist_invoice_print_display_flag"] = model.projectlist_invoice_print_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("projectlist_status_date_display_flag"))
                {
                    property["projectlist_status_date_display_flag"] = model.projectlist_status_date_display_flag == true ? "1" : "0";
                }
                // The purchaselist_ flags get the same true-to-'1', otherwise-'0' mapping, read
                // directly from the model property of the same name.
                if (property.ContainsKey("purchaselist_purchase_name_display_flag"))
                {
                    property["purchaselist_purchase_name_display_flag"] = model.purchaselist_purchase_name_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_property_name_display_flag"))
                {
                    property["purchaselist_property_name_display_flag"] = model.purchaselist_property_name_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_purchase_manage_code_display_flag"))
                {
                    property["purchaselist_purchase_manage_code_display_flag"] = model.purchaselist_purchase_manage_code_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_supplier_code_display_flag"))
                {
                    property["purchaselist_supplier_code_display_flag"] = model.purchaselist_supplier_code_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_supplier_name_display_flag"))
                {
                    property["purchaselist_supplier_name_display_flag"] = model.purchaselist_supplier_name_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_own_staff_name_display_flag"))
                {
                    property["purchaselist_own_staff_name_display_flag"] = model.purchaselist_own_staff_name_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_status_display_flag"))
                {
                    property["purchaselist_status_display_flag"] = model.purchaselist_status_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_order_status_display_flag"))
                {
                    property["purchaselist_order_status_display_flag"] = model.purchaselist_order_status_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_order_total_amount_display_flag"))
                {
                    property["purchaselist_order_total_amount_display_flag"] = model.purchaselist_order_total_amount_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_purchase_total_amount_display_flag"))
                {
                    property["purchaselist_purchase_total_amount_display_flag"] = model.purchaselist_purchase_total_amount_display_flag == true ? "1" : "0";
                }
                if (property.ContainsKey("purchaselist_status_date_display_flag"))
                {
                    property["purchaselist_status_date_display_flag"] = model.purchaselist_status_date_display_flag == true ? "1" : "0";
                }
                // print_sure_message and print_save are converted the same way even though their
                // names lack the _flag suffix, so they are also posted as '1' or '0'.
                if (property.ContainsKey("print_sure_message"))
                {
                    property["print_sure_message"] = model.print_sure_message == true ? "1" : "0";
                }
                if (property.ContainsKey("print_save"))
                {
                    property["print_save"] = model.print_save == true ? "1" : "0";
                }

                // The dictionary overload of PostDataListAsync is used here, while
                // PostCustomerCondition in the customer condition service passes a string body.
                // The Task.FromResult wrapper is already complete, so awaiting it returns the same
                // ApiResultModel, whose status is not checked here.
                return await Task.FromResult(await clienthelper.PostDataListAsync(url, property));
            }
            catch (Exception)
            {
                // 'throw;' rethrows the caught exception with its original stack trace intact.
                // Unlike the other services, nothing is logged in this class before the exception
                // propagates.
                throw;
            }
        }

        #endregion
    }
}

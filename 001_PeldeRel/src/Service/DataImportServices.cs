/*
 * Posts a JSON payload to one of sixteen import endpoints, chosen by the DataImportEnum value in
 * the caller's EnumHolder. A null json throws ArgumentException before any URL is built, while an
 * empty string is still posted. The name is taken from a comma-separated list, placed into
 * "/api/v1/imports/<name>/" after the API host, and the result of PostDataListAsync is returned as
 * is.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using System;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    class DataImportServices : BaseService
    {
        /// <summary>
        /// データ取込のURLコンマ区切り
        /// 　enumDataImportEnumの順番に並んでいること
        /// </summary>
        private const string cURL = "m_suppliers,m_supplier_staffs,m_products,m_varieties," +
            "m_supplier_product_price_rates1,m_supplier_product_price_rates2," +
            "m_supplier_product_price_rates3,m_supplier_product_price_rates4," +
            "m_supplier_variety_rates1,m_supplier_variety_rates2,m_properties,m_lengths," +
            "t_billing_summaries,t_payment_summaries," +
            "t_accounts_receivable_summaries,t_accounts_payable_summaries";

        /// <summary>
        /// データ取込POST時のリクエストキーを指定して結果オブジェクトに変換して返す
        /// </summary>
        /// <param name="selectData"></param>
        /// <param name="json"></param>
        /// <returns>APIResult</returns>
        public async Task<ApiResultModel> PostDataImportByOrKeyAsync(EnumHolder<DataImportEnum> selectData, string json)
        {

            // json引数の確認
            if (json == null) throw new ArgumentException("引数不正");

            // 対象URLの決定
            var api = new ExcuteHttpClient();
            // The split yields sixteen names, and the enum value is used as a 1-based position:
            // value 1 selects m_suppliers and 16 selects t_accounts_payable_summaries. Value 0 or
            // anything above 16 throws IndexOutOfRangeException before any request is sent.
            var urls = cURL.Split(',');
            // Replace works on the path literal before the host is prepended, so value 13 gives
            // the host plus "/api/v1/imports/t_billing_summaries/".
            var url = MHttpClient._apiHost + "/api/v1/imports/$URL/".Replace("$URL", urls[(int)selectData.Value - 1]);

            try
            {
                // Post
                return await Task.FromResult(await api.PostDataListAsync(url, json));
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace. Unlike the dashboard
                // methods, this class logs nothing.
                throw;
            }
        }
    }
}

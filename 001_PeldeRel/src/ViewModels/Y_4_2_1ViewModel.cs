/*
 * Customer-specific per-product markup-rate screen. It passes its name and the value 1 to
 * ProductPriceRateViewModelBase and supplies the supplier search template.
 */
using PeldeRel.Enums;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4_2_1 得意先別商品別掛率のビューモデル
    /// </summary>
    public class Y_4_2_1ViewModel : ProductPriceRateViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_2_1ViewModel() : base("Y_4_2_1", 1)
        {
        }

        /// <summary>
        /// 検索条件の取引先（得意先の掛率）
        /// </summary>
        protected override m_suppliers NewSupplierCondition()
        {
            // Template matching customers only (customer_flag 1, supplier_flag 0) whose
            // customer-side unit-price determination is MarkupRate.
            return new m_suppliers { customer_flag = 1, c_unit_price_determination = (byte)SupplierRelatedEnum.UnitPriceDecisionKbn.MarkupRate, supplier_flag = 0 };
        }
    }
}

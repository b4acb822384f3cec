/*
 * Customer-specific per-product unit-price screen. It passes its name and the value 3 to
 * ProductPriceRateViewModelBase and supplies the supplier search template.
 */
using PeldeRel.Enums;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4_2_5 得意先別商品別単価のビューモデル
    /// </summary>
    public class Y_4_2_5ViewModel : ProductPriceRateViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_2_5ViewModel() : base("Y_4_2_5", 3)
        {
        }

        /// <summary>
        /// 検索条件の取引先（得意先の単価）
        /// </summary>
        protected override m_suppliers NewSupplierCondition()
        {
            // Template matching customers only (customer_flag 1, supplier_flag 0) whose
            // customer-side unit-price determination is UnitPrice.
            return new m_suppliers { customer_flag = 1, c_unit_price_determination = (byte)SupplierRelatedEnum.UnitPriceDecisionKbn.UnitPrice, supplier_flag = 0 };
        }
    }
}

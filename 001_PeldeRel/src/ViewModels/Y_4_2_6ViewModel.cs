/*
 * Supplier-specific per-product unit-price screen. It passes its name and the value 4 to
 * ProductPriceRateViewModelBase and supplies the supplier search template.
 */
using PeldeRel.Enums;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4_2_6 仕入先別商品別単価のビューモデル
    /// </summary>
    public class Y_4_2_6ViewModel : ProductPriceRateViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_2_6ViewModel() : base("Y_4_2_6", 4)
        {
        }

        /// <summary>
        /// 検索条件の取引先（仕入先の単価）
        /// </summary>
        protected override m_suppliers NewSupplierCondition()
        {
            // Template matching suppliers only (supplier_flag 1, customer_flag 0) whose
            // supplier-side unit-price determination is UnitPrice.
            return new m_suppliers { customer_flag = 0, s_unit_price_determination = (byte)SupplierRelatedEnum.UnitPriceDecisionKbn.UnitPrice, supplier_flag = 1 };
        }
    }
}

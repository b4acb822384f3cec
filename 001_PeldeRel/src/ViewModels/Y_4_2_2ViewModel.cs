/*
 * Supplier-specific per-product markup-rate screen. It passes its name and the value 2 to
 * ProductPriceRateViewModelBase and supplies the supplier search template.
 */
using PeldeRel.Enums;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4_2_2 仕入先別商品別掛率のビューモデル
    /// </summary>
    public class Y_4_2_2ViewModel : ProductPriceRateViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_2_2ViewModel() : base("Y_4_2_2", 2)
        {
        }

        /// <summary>
        /// 検索条件の取引先（仕入先の掛率）
        /// </summary>
        protected override m_suppliers NewSupplierCondition()
        {
            // Template matching suppliers only (supplier_flag 1, customer_flag 0) whose
            // supplier-side unit-price determination is MarkupRate.
            return new m_suppliers { customer_flag = 0, s_unit_price_determination = (byte)SupplierRelatedEnum.UnitPriceDecisionKbn.MarkupRate, supplier_flag = 1 };
        }
    }
}

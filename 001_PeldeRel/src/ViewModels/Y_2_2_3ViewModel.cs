/*
 * Connects the Y_2_2_3 screen to first-payment summary rows. It closes the opening-balance base
 * over t_payment_summaries_first. Its overrides read supplier id and id, and send fetch, save and
 * delete to a new PaymentSummaryServices instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_2_2_3 初回残高支払額のビューモデル
    /// </summary>
    public class Y_2_2_3ViewModel : OpeningBalanceViewModelBase<t_payment_summaries_first>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_2_2_3ViewModel() : base("Y_2_2_3")
        {
        }

        protected override int? SupplierId(t_payment_summaries_first row) { return row.m_supplier_id; }

        protected override int? Id(t_payment_summaries_first row) { return row.id; }

        /// <summary>
        /// A fresh service is built per call. The condition row filters the fetch, and 0 is the
        /// second argument, matching the sibling screens.
        /// </summary>
        protected override Task<ApiResultModel> GetSummariesAsync(t_payment_summaries_first condition) { return new PaymentSummaryServices().GetSummariesAsync(condition, 0); }

        protected override Task<ApiResultModel> PostSummaries(List<t_payment_summaries_first> rows) { return new PaymentSummaryServices().PostSummaries(rows); }

        protected override Task<ApiResultModel> DeleteSummariesAsync(List<int> ids) { return new PaymentSummaryServices().DeleteSummariesAsync(ids); }
    }
}

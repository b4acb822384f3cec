/*
 * Connects the Y_2_2_1 screen to billing-summary rows. It closes the generic opening-balance base
 * over t_billing_summaries. Each override either reads a row's supplier id and id, or forwards
 * fetch, save or delete to a new BillingSummaryServices instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_2_2_1 初回残高請求額のビューモデル
    /// </summary>
    public class Y_2_2_1ViewModel : OpeningBalanceViewModelBase<t_billing_summaries>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_2_2_1ViewModel() : base("Y_2_2_1")
        {
        }

        protected override int? SupplierId(t_billing_summaries row) { return row.m_supplier_id; }

        protected override int? Id(t_billing_summaries row) { return row.id; }

        /// <summary>
        /// A new service object is built on every call. The condition row is the search filter, and
        /// 0 goes in as the second argument, as in the two sibling opening-balance screens.
        /// </summary>
        protected override Task<ApiResultModel> GetSummariesAsync(t_billing_summaries condition) { return new BillingSummaryServices().GetSummariesAsync(condition, 0); }

        protected override Task<ApiResultModel> PostSummaries(List<t_billing_summaries> rows) { return new BillingSummaryServices().PostSummaries(rows); }

        /// <summary>
        /// Rows are deleted by plain int ids, while Id returns int?, so any conversion happens
        /// outside this class.
        /// </summary>
        protected override Task<ApiResultModel> DeleteSummariesAsync(List<int> ids) { return new BillingSummaryServices().DeleteSummariesAsync(ids); }
    }
}

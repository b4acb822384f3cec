/*
 * Connects the Y_2_2_2 screen to accounts-receivable summary rows. It closes the generic
 * opening-balance base over t_accounts_receivable_summaries. Each override either reads a row's
 * supplier id and id, or forwards fetch, save or delete to a new AccountsReceivableSummaryServices
 * instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_2_2_2 初回残高売掛額のビューモデル
    /// </summary>
    public class Y_2_2_2ViewModel : OpeningBalanceViewModelBase<t_accounts_receivable_summaries>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_2_2_2ViewModel() : base("Y_2_2_2")
        {
        }

        protected override int? SupplierId(t_accounts_receivable_summaries row) { return row.m_supplier_id; }

        protected override int? Id(t_accounts_receivable_summaries row) { return row.id; }

        /// <summary>
        /// Every call builds a fresh service object. The condition row is the filter, and 0 is
        /// passed as the second argument, the same value the billing and payment screens use.
        /// </summary>
        protected override Task<ApiResultModel> GetSummariesAsync(t_accounts_receivable_summaries condition) { return new AccountsReceivableSummaryServices().GetSummariesAsync(condition, 0); }

        protected override Task<ApiResultModel> PostSummaries(List<t_accounts_receivable_summaries> rows) { return new AccountsReceivableSummaryServices().PostSummaries(rows); }

        protected override Task<ApiResultModel> DeleteSummariesAsync(List<int> ids) { return new AccountsReceivableSummaryServices().DeleteSummariesAsync(ids); }
    }
}

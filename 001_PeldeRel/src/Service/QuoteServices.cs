using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 見積り情報 サービスクラス
    /// </summary>
    public class QuoteServices : ServiceBase
    {
        /// <summary>
        /// 見積情報データの取得
        /// </summary>
        /// <param name="condition">検索条件</param>
        public Task<SearchApiResponse<QuoteList>> SearchQuoteAsync(ConditionBase condition)
        {
            // リストを全て取りたいので条件文のLimit値を0→全て取得
            condition.Limit = 0;
            // Sets Limit to zero on the caller's condition, which stays changed afterwards, then
            // reads the report at this fixed path as QuoteList rows.
            return this.SearchRepostsAsync<QuoteList>("/api/v1/reports/A4", condition);
        }

        /// <summary>
        /// 見積情報(見積明細単位)データの取得
        /// </summary>
        /// <param name="condition">検索条件</param>
        public Task<SearchApiResponse<QuoteCostList>> SearchQuoteCostAsync(ConditionBase condition)
        {
            // リストを全て取りたいので条件文のLimit値を0→全て取得
            condition.Limit = 0;
            // Follows the same steps as SearchQuoteAsync but with another report path and rows
            // read as QuoteCostList, so the condition's Limit is zero after either call.
            return this.SearchRepostsAsync<QuoteCostList>("/api/v1/reports/A5", condition);
        }
    }
}

using PeldeRel.Models;
using PeldeRel.Models.Common;
using System.Threading.Tasks;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// A-5案件見積原価一覧表
    /// </summary>
    public class OUT_A_5WindowViewModel : OUT_A_4WindowViewModel<QuoteCostList>
    {
        /// <summary>
        /// 操作ログの画面コード
        /// </summary>
        protected override string FormCode => "OUT_A_5";

        /// <summary>
        /// 出力ファイル名
        /// </summary>
        protected override string ExportFileName => "案件見積原価一覧表";

        /// <summary>
        /// 検索失敗時のログ文言
        /// </summary>
        protected override string SearchErrorLog => "A-5案件見積原価一覧表検索処理失敗";

        /// <summary>
        /// 見積原価一覧の検索
        /// </summary>
        protected override Task<SearchApiResponse<QuoteCostList>> SearchListAsync() => Service.SearchQuoteCostAsync(Condition);
    }
}

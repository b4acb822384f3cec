using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// View model for the deposit check list screen: searches by target month and supplier type,
    /// fills the grid, and exports the grid to a printable Excel sheet.
    /// </summary>
    public class OUT_G_3ViewModel : OUT_M_3ViewModel<DepositsCheckListCondition>
    {
        /// <summary>
        /// 操作ログの画面コード
        /// </summary>
        protected override string FormCode => "OUT_G_3";

        /// <summary>
        /// 帳票名（シート名・出力ファイル名）
        /// </summary>
        protected override string ListName => "入金チェックリスト";

        /// <summary>
        /// 入金チェックリストの検索
        /// </summary>
        protected override Task<ApiResultModel> GetCheckListAllAsync(DepositsCheckListCondition condition, int? limit = null)
        {
            return new DepositsCheckListServices().GetDepositCheckListAllAsync(condition, limit);
        }
    }
}

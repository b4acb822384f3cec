/*
 * Supplies the purchase-specific values to OUT_I_4WindowViewModel<J3>: form code, export file name
 * and exception name, a search that sends Condition to J3Service, and a condition bound to the
 * purchase_date column labelled 仕入日. The constructor creates that condition and hands it to the
 * base.
 */
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using System.Threading.Tasks;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 仕入一覧表：仕入日の範囲か、指定された仕入IDで検索し、一覧をExcelに出力する
    /// </summary>
    public class OUT_J_3WindowViewModel : OUT_I_4WindowViewModel<J3>
    {
        public J3Service Service { get; set; } = new J3Service();

        public OUT_J_3WindowViewModel() : base(new Conditionクラス())
        {
        }

        protected override string FormCode => "OUT_J_3";
        protected override string ExportFileName => "仕入一覧表";
        protected override string ExceptionName => "J-3仕入一覧表";

        /// <summary>
        /// 仕入一覧の検索
        /// </summary>
        protected override Task<SearchApiResponse<J3>> SearchListAsync() => Service.SearchAsync(Condition);

        #region 検索条件項目
        /// <summary>
        /// 仕入日で検索する条件
        /// </summary>
        public new class Conditionクラス : OUT_I_4WindowViewModel<J3>.Conditionクラス
        {
            /// <summary>
            /// Passes the label shown for the date range and the column key it filters on.
            /// </summary>
            public Conditionクラス() : base("仕入日", "purchase_date")
            {
            }
        }
        #endregion
    }
}

using Livet.Commands;
using PeldeRel.Infrastructures;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_2_2_3 初回残高支払額のビューモデル
    /// </summary>
    /// <remarks>
    /// 支払残高の初回設定（t_payment_summaries/first）を扱うサービスがまだ無いため、
    /// 一覧・登録は持たず、タブを閉じる操作だけを受け持つ。
    /// </remarks>
    public class Y_2_2_3ViewModel : ViewModelBase
    {
        #region 変数宣言
        private const string myWindowName = "Y_2_2_3";
        #endregion

        #region コマンド
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// 閉じる処理
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick(myWindowName))); }
        }
        #endregion
    }
}

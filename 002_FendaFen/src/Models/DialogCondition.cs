using PeldeRel.Models;
using static FendaFen.ViewModels.ProgressBarDialogViewModel;

namespace FendaFen.Models
{
    /// <summary>
    /// 進捗ダイアログの結果モデルクラス
    /// </summary>
    public class DialogCondition
    {
        /// <summary>
        /// ダイアログの戻り値（閉じ方）
        /// </summary>
        public DialogRet dialogRet { get; set; } = DialogRet.Negative;

        /// <summary>
        /// 直ちにバージョンアップするか
        /// </summary>
        public bool VersionUpCheckFlag { get; set; }

        /// <summary>
        /// ダウンロードしたバージョン情報
        /// </summary>
        public m_versions m_versions { get; set; }
    }
}

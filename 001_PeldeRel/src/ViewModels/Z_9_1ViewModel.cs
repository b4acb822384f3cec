/*
 * Holds the text a closing-result dialog binds to. The caller sets the success count, error count
 * and error text, plus a flag that controls the print button. Each setter raises a change
 * notification only when the value actually differs.
 */
using PeldeRel.Infrastructures;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 締切処理の結果表示ダイアログのViewModel（成功件数・エラー件数・エラー内容）
    /// </summary>
    public class Z_9_1ViewModel : DialogViewModelBase
    {
        #region プロパティ

        /// <summary>
        /// Defaults to false, so the print button stays hidden unless the caller sets the flag.
        /// </summary>
        private bool _isPrintCloseFlag;
        /// <summary>
        /// 「印刷」ボタンを表示するか（締切実行後の結果のみ）
        /// </summary>
        public bool IsPrintCloseFlag
        {
            get { return _isPrintCloseFlag; }
            set
            {
                if (_isPrintCloseFlag == value) return;
                _isPrintCloseFlag = value;
                RaisePropertyChanged(nameof(IsPrintCloseFlag));
            }
        }

        /// <summary>
        /// Counts are held as strings, so the caller formats them before assigning. Assigning the
        /// same text again raises no notification.
        /// </summary>
        private string _successCount;
        /// <summary>
        /// 成功件数
        /// </summary>
        public string SuccessCount
        {
            get { return _successCount; }
            set
            {
                if (_successCount == value) return;
                _successCount = value;
                RaisePropertyChanged(nameof(SuccessCount));
            }
        }

        private string _errorCount;
        /// <summary>
        /// エラー件数
        /// </summary>
        public string ErrorCount
        {
            get { return _errorCount; }
            set
            {
                if (_errorCount == value) return;
                _errorCount = value;
                RaisePropertyChanged(nameof(ErrorCount));
            }
        }

        private string _errorMessage;
        /// <summary>
        /// エラー内容
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage == value) return;
                _errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }
        #endregion
    }
}

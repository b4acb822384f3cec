/*
 * Holds the text an error dialog binds to: a heading, a supporting description and the error
 * detail. The caller sets all three. Each setter compares strings by value and raises a
 * notification only when the text changes.
 */
using PeldeRel.Infrastructures;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 確定・締め処理のエラー表示ダイアログのViewModel
    /// </summary>
    public class Z_9_3ViewModel : DialogViewModelBase
    {
        #region プロパティ

        /// <summary>
        /// Starts null, like the other two fields, until the caller assigns it.
        /// </summary>
        private string _errorLabel;
        /// <summary>
        /// エラーの見出し
        /// </summary>
        public string ErrorLabel
        {
            get { return _errorLabel; }
            set
            {
                if (_errorLabel == value) return;
                _errorLabel = value;
                RaisePropertyChanged(nameof(ErrorLabel));
            }
        }

        private string _descriptionLabel;
        /// <summary>
        /// 補足説明（対象期間など）
        /// </summary>
        public string DescriptionLabel
        {
            get { return _descriptionLabel; }
            set
            {
                if (_descriptionLabel == value) return;
                _descriptionLabel = value;
                RaisePropertyChanged(nameof(DescriptionLabel));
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

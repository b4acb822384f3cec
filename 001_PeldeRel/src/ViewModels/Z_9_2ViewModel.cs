/*
 * Holds the bindable state for a report-picking dialog: the choices to show and the one picked.
 * Both are typed as object, so the bound view decides what they must contain.
 */
using PeldeRel.Infrastructures;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 印刷する帳票の選択ダイアログのViewModel
    /// </summary>
    public class Z_9_2ViewModel : DialogViewModelBase
    {
        #region プロパティ

        private object _formTabList;
        /// <summary>
        /// 選択できる帳票（キー：帳票の値、値：表示名）
        /// </summary>
        public object FormTabList
        {
            get { return _formTabList; }
            set
            {
                // With object operands, == compares references. A new but equal boxed value or
                // collection therefore still counts as a change and raises the notification.
                if (_formTabList == value) return;
                _formTabList = value;
                RaisePropertyChanged(nameof(FormTabList));
            }
        }

        private object _selectedForm;
        /// <summary>
        /// 選択した帳票
        /// </summary>
        public object SelectedForm
        {
            get { return _selectedForm; }
            set
            {
                if (_selectedForm == value) return;
                _selectedForm = value;
                RaisePropertyChanged(nameof(SelectedForm));
            }
        }
        #endregion
    }
}

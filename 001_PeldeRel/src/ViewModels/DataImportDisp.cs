/*
 * Holds one error row from the headline-category master import as four bindable values: row
 * number, the category ID that failed, the error detail text and the parent-child flag. Each
 * setter stores a new value and raises PropertyChanged through Livet's NotificationObject under
 * the property's own name, so views bound to it refresh.
 */
using Livet;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 一括処理_見出区分マスタ情報連携エラー情報格納用クラス
    /// </summary>
    public class DataImportDisp: NotificationObject
    {
        /// <summary>
        /// 行No
        /// </summary>
        private int _row_no;

        /// <summary>
        /// エラーが発生した区分ID
        /// </summary>
        private string _key_value;

        /// <summary>
        /// エラー詳細
        /// </summary>
        private string _error_detail;

        /// <summary>
        /// 親子フラグ
        /// </summary>
        private int _oya_flag;

        #region プロパティ

        /// <summary>
        /// 行No
        /// </summary>
        public int row_no
        {
            get { return _row_no; }
            set
            {
                // Notification fires only on a real change, so assigning 3 over 3 raises nothing.
                if (_row_no != value)
                {
                    _row_no = value;
                    // The name passed here must match the property name exactly, or bound views
                    // will not see the change.
                    RaisePropertyChanged("row_no");
                }
            }
        }

        /// <summary>
        /// エラーが発生した区分ID
        /// </summary>
        public string key_value
        {
            get { return _key_value; }
            set
            {
                // For strings != compares contents, so assigning an equal string held in a
                // different object raises no notification.
                if (_key_value != value)
                {
                    _key_value = value;
                    RaisePropertyChanged("key_value");
                }
            }
        }

        /// <summary>
        /// エラー詳細
        /// </summary>
        public string error_detail
        {
            get { return _error_detail; }
            set
            {
                if (_error_detail != value)
                {
                    _error_detail = value;
                    RaisePropertyChanged("error_detail");
                }
            }
        }

        /// <summary>
        /// 親子フラグ
        /// </summary>
        public int oya_flag
        {
            get { return _oya_flag; }
            set
            {
                if (_oya_flag != value)
                {
                    _oya_flag = value;
                    RaisePropertyChanged("oya_flag");
                }
            }
        }
        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataImportDisp()
        {

        }
    }
}

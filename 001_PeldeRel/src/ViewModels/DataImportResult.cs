/*
 * Collects the outcome of a headline-category master import: a registered count, an error count
 * and four lists describing errors, with element types matching DataImportDisp's per-row fields,
 * where error_detail holds a list of message strings for each entry. Unlike DataImportDisp it
 * raises no change notifications, so it only carries data and the setters do nothing beyond
 * storing a changed value.
 */
using System.Collections.Generic;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 一括処理_見出区分マスタ情報連携結果格納クラス
    /// </summary>
    public class DataImportResult
    {
        #region フィールド
        /// <summary>
        /// 登録件数
        /// </summary>
        private int _count;

        /// <summary>
        /// エラー件数
        /// </summary>
        private int _error_count;

        /// <summary>
        /// 行No
        /// </summary>
        private List<int> _row_no = new List<int>();

        /// <summary>
        /// エラーが発生した区分ID
        /// </summary>
        private List<string> _key_value = new List<string>();

        /// <summary>
        /// エラー詳細
        /// </summary>
        private List<List<string>> _error_detail = new List<List<string>>();

        /// <summary>
        /// 親子フラグ
        /// </summary>
        private List<int> _oya_flag = new List<int>();
        #endregion


        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataImportResult()
        {
        }

        /// <summary>
        /// コンストラクタ（コピーコンストラクタ）
        /// </summary>
        /// <param name="dataImportResult">登録結果情報</param>
        public DataImportResult(DataImportResult dataImportResult)
        {
            // This instance fills its own lists, so adding to or removing from the copy's lists
            // leaves the source's lists unchanged; a null argument throws NullReferenceException
            // here.
            _count = dataImportResult.count;
            _error_count = dataImportResult.error_count;
            // If a source list property was set to null, AddRange throws ArgumentNullException.
            _oya_flag.AddRange(dataImportResult.oya_flag);
            _row_no.AddRange(dataImportResult.row_no);
            _key_value.AddRange(dataImportResult._key_value);
            // AddRange copies references, so each inner List<string> of error_detail is shared
            // between source and copy, and an edit to one message list shows in both.
            _error_detail.AddRange(dataImportResult._error_detail);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 登録件数
        /// </summary>
        public int count
        {
            get { return _count; }
            set
            {
                // The comparison only skips the assignment; no notification is raised either way.
                if (_count != value)
                {
                    _count = value;
                }
            }
        }

        /// <summary>
        /// エラー件数
        /// </summary>
        public int error_count
        {
            get { return _error_count; }
            set
            {
                if (_error_count != value)
                {
                    _error_count = value;
                }
            }
        }

        /// <summary>
        /// 親子フラグ
        /// </summary>
        public List<int> oya_flag
        {
            get { return _oya_flag; }
            set
            {
                // The list setters replace the list reference itself, comparing by reference, so a
                // different list with equal contents still replaces it and null is accepted.
                if (_oya_flag != value)
                {
                    _oya_flag = value;
                }
            }
        }

        /// <summary>
        /// 行No
        /// </summary>
        public List<int> row_no
        {
            get { return _row_no; }
            set
            {
                if (_row_no != value)
                {
                    _row_no = value;
                }
            }
        }

        /// <summary>
        /// エラーが発生した区分ID
        /// </summary>
        public List<string> key_value
        {
            get { return _key_value; }
            set
            {
                if (_key_value != value)
                {
                    _key_value = value;
                }
            }
        }

        /// <summary>
        /// エラー詳細
        /// </summary>
        public List<List<string>> error_detail
        {
            get { return _error_detail; }
            set
            {
                if (_error_detail != value)
                {
                    _error_detail = value;
                }
            }
        }
        #endregion
    }
}

/*
 * Backs a dialog that asks how many rows to add or insert in one step; the constructor's flag only
 * picks the label and window title, "行追加" or "行挿入". On OK, DialogClose checks the typed count and,
 * if it is valid, puts the raw string into ReturnModel.DataClass before closing. If the check
 * fails it shows an error and leaves the dialog open. Any other close type skips the check and
 * closes with nothing stored.
 */
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Windows.Forms;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ダイアログ表示画面：行の一括挿入・一括追加ダイアログ
    /// </summary>
    public class Z_7_11ViewModel : DialogViewModelBase
    {
        #region フィールド
        private String _bulkQuantity; // 一括入力数

        private string _labelName = string.Empty; // 表示ラベル名

        // 親選択モデル
        private t_project_bases _selectedData = new t_project_bases();
        private bool _isAdd = true;

        // 行数フィールド表示制御
        private bool _isVisibleNum = true;
        #endregion フィールド

        #region プロパティ
        /// <summary>
        /// 一括入力数
        /// </summary>
        public string BulkQuantity
        {
            get
            {
                return _bulkQuantity;

            }
            set
            {
                if (_bulkQuantity != value)
                {
                    _bulkQuantity = value;
                    this.RaisePropertyChanged(() => this.BulkQuantity);
                }
            }
        }

        /// <summary>
        /// 数値フィールド表示制御
        /// </summary>
        public bool IsVisibleNum
        {
            get
            {
                return _isVisibleNum;

            }
            set
            {
                if (_isVisibleNum != value)
                {
                    _isVisibleNum = value;
                    this.RaisePropertyChanged(() => this.IsVisibleNum);
                }
            }
        }

        /// <summary>
        /// 表示ラベル名
        /// </summary>
        public string LabelName
        {
            get
            {
                return _labelName;
            }
            set
            {
                if (_labelName != value)
                {
                    _labelName = value;
                    this.RaisePropertyChanged(() => this.LabelName);
                }
            }
        }
        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// 初期モデルを使用するコンストラクタ
        /// </summary>
        public Z_7_11ViewModel()
        {
        }

        /// <summary>
        /// 行追加/行挿入を判定するコンストラクタ
        /// </summary>
        /// <param name="isAdd"></param>
        public Z_7_11ViewModel(bool isAdd)
        {
            // Stores the dispatcher of the thread that builds the dialog; the parameterless
            // constructor does neither this nor Initialize, leaving LabelName empty and FormTitle
            // unset.
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;            

            // 挿入か追加を判定
            string name = "行追加";  

            this._isAdd = isAdd;
            if (!_isAdd)
            {
                name = "行挿入"; 
            }

            Initialize(name);
        }
        #endregion コンストラクタ

        #region コマンド
        #endregion コマンド

        #region メソッド
        /// <summary>
        /// Writes the label through the field, so LabelName raises no change notification here;
        /// IsVisibleNum is forced true, so an OK close always runs the count check in DialogClose.
        /// </summary>
        public void Initialize(string name)
        {
            _labelName = name;
            this.FormTitle = _labelName;
            this.IsVisibleNum = true;
        }

        /// <summary>
        /// ダイアログの終了処理
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(ReturnType param)
        {
            // OKボタン押下で一覧画面に行を挿入する
            if (param == ReturnType.OK)
            {
                // 行数のバリデーションチェック
                if (IsVisibleNum)
                {
                    // Null or empty input shows E0001 naming "行数" and returns without calling the
                    // base close, so the dialog stays open for correction.
                    if (string.IsNullOrEmpty(_bulkQuantity))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0001, new string[] { "行数" }, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    else if (!ValidationNumeric.IsNumeric(_bulkQuantity.Replace(",","")))
                    {
                        // Commas are stripped only for the numeric check: "1,000" passes as 1000,
                        // but the value stored below is still "1,000", so the caller has to accept
                        // grouped digits.
                        ShowMessage.ShowErrorMessages(MessageError.E0023, new string[] { "入力された値" }, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    this.ReturnModel.DataClass = BulkQuantity;
                }               
            }

            // Reached after a valid OK and after every non-OK close; non-OK closes leave DataClass
            // as it was.
            base.DialogClose(param);
        }       

        #endregion メソッド
    }
}

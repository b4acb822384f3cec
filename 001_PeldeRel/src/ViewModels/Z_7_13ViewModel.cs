/*
 * Supports a confirmation dialog that shows two item texts, a question-mark icon and a check box,
 * and turns the check box into a result code when the dialog closes. The constructor builds the
 * icon image. DialogClose maps ReflectTheDetails to DetailsAndCostsAdd (1) when it is checked, or
 * to CostOfSalesDelete (0) when it is not. It stores that value in Selected's backing field and in
 * ReturnModel.DataClass, then lets the base class close the dialog.
 */
using Infragistics.Controls.Editors;
using Infragistics.Controls.Primitives;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Properties;
using Livet.Commands;
using Livet.Messaging.IO;
using NLog;
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 変更内容の確認ダイアログのViewModel。
    /// </summary>
    public class Z_7_13ViewModel : DialogViewModelBase
    {
        /// <summary>原価のみを削除する</summary>
        public const int CostOfSalesDelete = 0;
        /// <summary>明細に復元し詳細版原価を追加する</summary>
        public const int DetailsAndCostsAdd = 1;
        /// <summary>明細に復元し詳細版原価は追加しない</summary>
        public const int DetailsOnlyAdd = 2;
        /// <summary>明細には復元せず詳細版原価を追加する</summary>
        public const int CostsOnlyAdd = 3;

        /// <summary>コンストラクタ。</summary>
        public Z_7_13ViewModel()
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // Converts the Windows system question icon into a WPF BitmapSource at its own size
            // (empty source rectangle, default size options) so it can be bound like any other
            // image.
            this.QuestionImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                System.Drawing.SystemIcons.Question.Handle,
                System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>初期化</summary>
        public override void Initialize()
        {
        }

        /// <summary>画面を閉じる</summary>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            // This line can only produce CostOfSalesDelete (0) or DetailsAndCostsAdd (1). Writing
            // the field directly bypasses the Selected setter, so no change notification is raised
            // for Selected.
            _selected = this.ReflectTheDetails ? Z_7_13ViewModel.DetailsAndCostsAdd : Z_7_13ViewModel.CostOfSalesDelete;
            // Stored in ReturnModel before the base close, so the choice is already in place when
            // the dialog closes.
            this.ReturnModel.DataClass = _selected;
            base.DialogClose(param);
        }

        #region データ連携部
        PeldeRel.Models.Common.CommonPageDataCollection _returnModel = new PeldeRel.Models.Common.CommonPageDataCollection();

        #endregion


        #region QuestionImage 変更する項目の説明に使う？マーク変数
        /// <summary>変更する項目の説明に使う？マーク</summary>
        public System.Windows.Media.Imaging.BitmapSource QuestionImage
        {
            set
            {
                // This is a reference comparison, so assigning the same BitmapSource object again
                // raises nothing.
                if ((this._questionImage != value))
                {
                    this._questionImage = value;
                    this.RaisePropertyChanged("QuestionImage");
                }
            }
            get
            {
                return _questionImage;
            }
        }
        private System.Windows.Media.Imaging.BitmapSource _questionImage;
        #endregion

        #region IsVisibilityCeeds 明細と金額がそれぞれ表示されているのかの判断フラグ
        /// <summary>明細と金額がそれぞれ表示されているのかの判断フラグ</summary>
        public bool IsVisibilityCeeds
        {
            get
            {
                return _isVisibilityCeeds;
            }
            set
            {
                if (this._isVisibilityCeeds != value)
                {
                    this._isVisibilityCeeds = value;
                    this.RaisePropertyChanged("IsVisibilityCeeds");
                }
            }
        }
        private bool _isVisibilityCeeds;
        #endregion

        #region BeforeChange 変更する項目の一つ目の項目の文字列
        public string BeforeChange
        {
            get
            {
                return _beforeChange;
            }
            set
            {
                if (_beforeChange != value)
                {
                    _beforeChange = value;
                    RaisePropertyChanged("BeforeChange");
                }
            }
        }
        private string _beforeChange;
        #endregion

        #region AfterChange 変更する項目の二つ目の項目の文字列
        public string AfterChange
        {
            get
            {
                return _afterChange;
            }
            set
            {
                if (_afterChange != value)
                {
                    _afterChange = value;
                    RaisePropertyChanged("AfterChange");
                }
            }
        }
        private string _afterChange;
        #endregion

        #region Selected 結果の値
        /// <summary>
        /// Null until DialogClose assigns 0 or 1; any value set through this property earlier is
        /// overwritten at close.
        /// </summary>
        public int? Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    RaisePropertyChanged("Selected");
                }
            }
        }
        private int? _selected;
        #endregion

        #region ReflectTheDetails 詳細化して反映にチェックが付いているのか
        /// <summary>
        /// The only value DialogClose reads: true gives DetailsAndCostsAdd, and false, the default,
        /// gives CostOfSalesDelete.
        /// </summary>
        public bool ReflectTheDetails
        {
            get
            {
                return _reflectTheDetails;
            }
            set
            {
                if (_reflectTheDetails != value)
                {
                    _reflectTheDetails = value;
                    RaisePropertyChanged("ReflectTheDetails");
                }
            }
        }
        private bool _reflectTheDetails;
        #endregion
    }
}

/*
 * Holds one product price matrix entry for a dialog. The constructor copies only the column and
 * row names from the caller's object into a new internal instance, and presets the return data as
 * a cancel in reference mode. Closing with commit places that internal instance in the return
 * data, while any other close leaves the cancel preset unchanged.
 */
using System.Windows.Threading;
using PeldeRel.Infrastructures;
using Newtonsoft.Json;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Enums;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Ey_1_Ag_0_商品単価マトリクス登録・修正Vm
    /// </summary>
    public class Y_4_1_2_1ViewModel : DialogViewModelBase
    {
        #region プロパティ宣言
        /// <summary>
        /// 商品情報
        /// </summary>
        private m_product_price_matrixes _productPriceMatrixes = new m_product_price_matrixes();
        /// <summary>
        /// Values are compared by reference, so assigning the object already held raises no change
        /// notification.
        /// </summary>
        public m_product_price_matrixes ProductPriceMatrixes
        {
            get => _productPriceMatrixes;
            set
            {
                if (_productPriceMatrixes == value)
                {
                    return;
                }
                _productPriceMatrixes = value;
                RaisePropertyChanged(nameof(ProductPriceMatrixes));
            }
        }

        /// <summary>
        /// 戻り値
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }

        #endregion
        public Y_4_1_2_1ViewModel(){}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_1_2_1ViewModel(m_product_price_matrixes param)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Only col_name and row_name are copied, so other fields of param are not carried
            // over, and edits to the bound object do not reach the caller's instance.
            _productPriceMatrixes.col_name = param.col_name;
            _productPriceMatrixes.row_name = param.row_name;
            _returnModel = new CommonPageDataCollection()
            {
                //確定ボタンが無いのでキャンセル値を指定する
                ReturnCode = (int)SystemSettingEnum.ReturnType.CommitData_Cancel,
                ProcessingFlag = (int)SystemSettingEnum.ProcessingEnum.ModeRef
            };
        }

        /// <summary>
        /// 画面からこのウィンドウををクローズさせるときのオーバーライド処理
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(ReturnType param)
        {
            //確定ボタンが押された時は値の返却設定処理を行う
            if (param == ReturnType.CommitData)
            {
                // The object handed back is the copy built in the constructor, or whatever was
                // later assigned through ProductPriceMatrixes.
                ReturnModel.DataClass = _productPriceMatrixes;
            }
            base.DialogClose(param);
        }
    }
}

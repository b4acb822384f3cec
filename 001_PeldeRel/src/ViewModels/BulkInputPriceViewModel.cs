/*
 * Holds the state of a dialog that asks for one unit price, starting from a caller-supplied
 * default, and hands the result back through the ReturnModel inherited from DialogViewModelBase.
 * The two-argument constructor seeds the title, the price and a fresh return object. DialogClose
 * checks the price only when the answer is Yes, stores it in DataClass, and then passes control to
 * the base close handling.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using Livet.Behaviors.Messaging;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Windows.Forms;
using static PeldeRel.Enums.SystemSettingEnum;
using static PeldeRel.Enums.CommonEnum;
using NLog;
using System.Windows;
using static PeldeRel.Helpers.ShowMessage;
using Newtonsoft.Json;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Web.UI;
using Livet.Messaging.IO;
using System.Net.Http;
using System.Windows.Documents.DocumentStructures;
using CSharpControls;

namespace PeldeRel.ViewModels
{
    public class BulkInputPriceViewModel : DialogViewModelBase
    {
        #region フィールド
        private string _title;
        private decimal? _price;
        /// <summary>
        /// Private alias with no backing field of its own: reads and writes go straight to the
        /// inherited ReturnModel.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }
        #endregion

        #region プロパティ

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title == value)
                {
                    return;
                }
                _title = value;
                RaisePropertyChanged();
            }
        }

        public decimal? Price
        {
            get
            {
                return _price;
            }
            set
            {
                if (_price == value)
                {
                    return;
                }
                _price = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// 一括入力画面デフォルトコンストラクタ
        /// </summary>
        public BulkInputPriceViewModel()
        {

        }

        /// <summary>
        /// 一括入力画面コンストラクタ
        /// </summary>
        /// <param name="title"></param>
        /// <param name="defPrice"></param>
        public BulkInputPriceViewModel(string title, decimal? defPrice)
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this._title = title;
            this._price = defPrice;
            // Each dialog gets a new return object preset with ReturnCode 9 and ProcessingFlag 2;
            // DataClass stays unset unless DialogClose accepts a Yes.
            _returnModel = new CommonPageDataCollection
            {
                ReturnCode = 9,
                ProcessingFlag = 2
            };
            RaisePropertyChanged();
        }

        #region メソッド

        /// <summary>
        /// ダイアログクローズ処理
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            //戻り値設定
            const long maxprice = 999999999999999999;

            if (param == ReturnType.Yes)
            {
                // A null price, a negative one, or one above 999999999999999999 shows error E0047
                // naming the unit price. It returns before base.DialogClose, so the dialog stays
                // open for correction; 0 and the maximum itself pass.
                if (!_price.HasValue || _price < 0 || _price > maxprice)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0047, new string[] { "単価" });
                    return;
                }
                // Only the Yes path writes DataClass; any other answer goes to the base handling
                // with the values this class preset.
                ReturnModel.DataClass = _price;
            }

            //共通処理に戻す
            base.DialogClose(param);
        }
        #endregion
    }
}

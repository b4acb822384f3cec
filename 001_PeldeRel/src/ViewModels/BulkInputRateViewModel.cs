/*
 * Holds the state of a dialog that asks for one rate as a float, starting from a caller-supplied
 * default, and returns it through the inherited ReturnModel. The two-argument constructor seeds
 * the title, the rate and a fresh return object. On a Yes answer, DialogClose checks the rate,
 * converts it to decimal through its text form and stores it in DataClass. It then hands over to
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
    public class BulkInputRateViewModel : DialogViewModelBase
    {
        #region フィールド
        private string _title;
        private float? _rate;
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

        public float? Rate
        {
            get
            {
                return _rate;
            }
            set
            {
                if (_rate == value)
                {
                    return;
                }
                _rate = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// 一括入力画面デフォルトコンストラクタ
        /// </summary>
        public BulkInputRateViewModel()
        {

        }

        /// <summary>
        /// 一括入力画面コンストラクタ
        /// </summary>
        /// <param name="title"></param>
        /// <param name="defRate"></param>
        public BulkInputRateViewModel(string title, float? defRate)
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this._title = title;
            this._rate = defRate;
            // Each dialog gets a new return object preset with ReturnCode 9 and ProcessingFlag 2;
            // DataClass is written only by an accepted Yes.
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
            if (param == ReturnType.Yes)
            {
                decimal rate = 0;
                // A null rate, or one below 0 or above 100, shows E0045 with the label and the
                // bounds 0 and 100. It returns without reaching base.DialogClose, so the dialog
                // stays open; 0 and 100 themselves are accepted.
                if (!_rate.HasValue || _rate < 0 || _rate > 100)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0045, new string[] { "掛率", "0", "100" });
                    return;
                }
                // JSONでDecimalが認識されない対応、出力時にDecimalで出力
                if (!decimal.TryParse(_rate.ToString(), out rate))
                {
                    rate = 0;
                }
                // DataClass receives a non-nullable decimal here, not the nullable float that Rate
                // holds.
                ReturnModel.DataClass = rate;
            }

            //共通処理に戻す
            base.DialogClose(param);
        }
        #endregion
    }
}

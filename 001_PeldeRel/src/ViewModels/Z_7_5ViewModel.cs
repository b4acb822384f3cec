/*
 * Backs a dialog where the user picks which slip kinds a change applies to, returning a
 * SlipSelectResultModel through ReturnModel.DataClass. The parameterized constructor reads the
 * three cost tab names from the logged-in user's system settings. It then turns off the flag for
 * the caller's own slip type, all cost flags when the cost function is off, and the advance and
 * temporary flags unless the caller allows them. On Commit, DialogClose refuses to close when no
 * Upd flag is set, may mark the required-factor flag when a cost kind is chosen, and then passes
 * the model to the base close.
 */
using System.Linq;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.EventListeners;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Service;
using PeldeRel.Enums;
using PeldeRel.Views;
using PeldeRel.Infrastructures;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using Newtonsoft.Json.Serialization;
using System.Net.Http;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using Infragistics.Windows.Resizing;

namespace PeldeRel.ViewModels
{
	/// <summary>
	/// 対象伝票設定
	/// </summary>
	/// <remarks>
	/// 作成日 2021/09/03
	/// </remarks>
	public class Z_7_5ViewModel : DialogViewModelBase
	{

		#region ローカル変数

        // 検索結果
        private SlipSelectResultModel _selected;
        /// <summary>
        /// Private alias of the base ReturnModel; DialogClose writes ReturnModel directly.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }

		/// <summary>
		/// Every kind starts as true. Only the constructor turns flags off, and nothing in this
		/// class turns them back on.
		/// </summary>
		private bool _isEstimate = true;
		private bool _isOrder = true;
		private bool _isSales = true;
		private bool _isInvoice = true;
		private bool _isAdvance = true;
		private bool _isTemporary = true;
		private bool _isCost1 = true;
		private bool _isCost2 = true;
		private bool _isCost3 = true;
		/// <summary>
		/// These stay null when no login info, or a null login, is stored in CurrentProperties.
		/// </summary>
		private string _cost1Name;		
		private string _cost2Name;
		private string _cost3Name;

        #endregion

        #region 初期化処理

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_7_5ViewModel()
		{
		}

		/// <summary>
		/// type is the caller's own slip kind; the three booleans say whether cost tabs, advance
		/// payments and temporary saves are available.
		/// </summary>
		public Z_7_5ViewModel(SlipEnum.Type type, bool isCostFunctionFlag, bool isAdvancePayment, bool isTemporary)
		{
			this.CurrentDispatcher = Dispatcher.CurrentDispatcher;

			// ログイン情報
			if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
			{
				m_login_users login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
				if (login != null)
				{
					// システム設定情報
					m_system_settings setting = login.m_system_setting ?? new m_system_settings();

					// A missing system setting falls back to an empty settings object, so reading
					// the names does not dereference null.
					Cost1Name = setting.cost_tab_name1;
					Cost2Name = setting.cost_tab_name2;
					Cost3Name = setting.cost_tab_name3;
				}
			}

			// Gives DialogClose a model to read; the parameterless constructor leaves it null.
			SelectedType = new SlipSelectResultModel();

            // Turns off only the flag for the calling slip type; any type not listed falls to
            // default and turns off IsEstimate.
            switch (type)
            {
				case SlipEnum.Type.sale:
					IsSales = false;
					break;
				case SlipEnum.Type.invoice:
					IsInvoice = false;
					break;
				case SlipEnum.Type.advance:
					IsAdvance = false;
					break;
				case SlipEnum.Type.temporary:
					IsTemporary = false;
					break;
				case SlipEnum.Type.order:
					IsOrder = false;
					break;
				case SlipEnum.Type.cost1:
					IsCost1 = false;
					break;
				case SlipEnum.Type.cost2:
					IsCost2 = false;
					break;
				case SlipEnum.Type.cost3:
					IsCost3 = false;
					break;
				default:
					IsEstimate = false;
					break;
			}

			// Runs after the switch, so with type cost1 and the cost function off, all three cost
			// flags end up false either way.
			if(!isCostFunctionFlag)
            {
				IsCost1 = false;
				IsCost2 = false;
				IsCost3 = false;
            }

			// システム設定.前払金の登録方法=1、かつ入金サポート利用なしの場合のみ
			if (IsAdvance)
			{
				// The guard stops a flag that the switch turned off from being turned back on: for
				// type advance with isAdvancePayment true, IsAdvance stays false.
				IsAdvance = isAdvancePayment;
			}
			// システム設定.下書き保存の利用=1の場合のみ
			if (IsTemporary)
			{
				// Same rule as above, applied to temporary slips.
				IsTemporary = isTemporary;
			}
		}
        /// <summary>
        /// ダイアログクローズ
        /// </summary>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            // 決定の場合、呼び出し元への返却処理を行う
            if (param == SystemSettingEnum.ReturnType.Commit)
            {
                // 対象伝票がチェックなしの場合
                if ((_selected.UpdEstimateFlag + _selected.UpdSaleFlag + _selected.UpdAdvanceFlag + _selected.UpdOrderFlag + _selected.UpdInvoiceFlag + _selected.UpdTemporaryFlag + _selected.UpdCost1Flag + _selected.UpdCost2Flag + _selected.UpdCost3Flag) == 0)
                {
                    // All nine Upd flags are summed, so with none set the sum is 0. The error is
                    // shown, and the return skips base.DialogClose, leaving the dialog open.
                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "対象" });
                    return;
                }
				// Any cost flag triggers the question; for example, with only UpdCost2Flag set to
				// 1 the sum is 1. Answering Yes sets UpdRequiredFactorFlag to 1, and any other
				// answer leaves its existing value.
				if ((_selected.UpdCost1Flag + _selected.UpdCost2Flag + _selected.UpdCost3Flag) > 0 )
				{
					if(ShowMessage.ShowQuestionMessages(MessageQuestion.Q0010) == DialogResult.Yes)
					{
						_selected.UpdRequiredFactorFlag = 1;
					}
				}

				// 返却項目
				ReturnModel.DataClass = _selected;
            }
            // Reached for every non-Commit result and for a Commit that passed the check above.
            base.DialogClose(param);
        }

		#endregion

		#region プロパティ
        /// <summary>
		/// 選択項目
		/// </summary>
        public SlipSelectResultModel SelectedType
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                RaisePropertyChanged("SelectedType");
            }
        }

		public bool IsEstimate
		{
			get { return _isEstimate; }
			set
			{
				if (_isEstimate == value)
					return;
				_isEstimate = value;
				RaisePropertyChanged("IsEstimate");
			}
		}

		public bool IsOrder
		{
			get { return _isOrder; }
			set
			{
				if (_isOrder == value)
					return;
				_isOrder = value;
				RaisePropertyChanged("IsOrder");
			}
		}

		public bool IsSales
		{
			get { return _isSales; }
			set
			{
				if (_isSales == value)
					return;
				_isSales = value;
				RaisePropertyChanged("IsSales");
			}
		}

		public bool IsInvoice
		{
			get { return _isInvoice; }
			set
			{
				if (_isInvoice == value)
					return;
				_isInvoice = value;
				RaisePropertyChanged("IsInvoice");
			}
		}

		public bool IsAdvance
		{
			get { return _isAdvance; }
			set
			{
				if (_isAdvance == value)
					return;
				_isAdvance = value;
				RaisePropertyChanged("IsAdvance");
			}
		}

		public bool IsTemporary
		{
			get { return _isTemporary; }
			set
			{
				if (_isTemporary == value)
					return;
				_isTemporary = value;
				RaisePropertyChanged("IsTemporary");
			}
		}

		public bool IsCost1
		{
			get { return _isCost1; }
			set
			{
				if (_isCost1 == value)
					return;
				_isCost1 = value;
				RaisePropertyChanged("IsCost1");
			}
		}

		/// <summary>
		/// Filled once by the constructor from the system settings, like Cost2Name and Cost3Name.
		/// </summary>
		public string Cost1Name
        {
			get { return _cost1Name; }
			set
            {
				if (_cost1Name == value)
					return;
				_cost1Name = value;
				RaisePropertyChanged("Cost1Name");
			}
        }

		public bool IsCost2
		{
			get { return _isCost2; }
			set
			{
				if (_isCost2 == value)
					return;
				_isCost2 = value;
				RaisePropertyChanged("IsCost2");
			}
		}

		public string Cost2Name
		{
			get { return _cost2Name; }
			set
			{
				if (_cost2Name == value)
					return;
				_cost2Name = value;
				RaisePropertyChanged("Cost2Name");
			}
		}

		public bool IsCost3
		{
			get { return _isCost3; }
			set
			{
				if (_isCost3 == value)
					return;
				_isCost3 = value;
				RaisePropertyChanged("IsCost3");
			}
		}

		public string Cost3Name
		{
			get { return _cost3Name; }
			set
			{
				if (_cost3Name == value)
					return;
				_cost3Name = value;
				RaisePropertyChanged("Cost3Name");
			}
		}
		#endregion

	}
}

/*
 * Backs a dialog where the user chooses one of three cost tabs and whether the required factor
 * applies, returning a SlipSelectResultModel through ReturnModel.DataClass. Initialize creates the
 * result model and a dictionary of tab names keyed by each cost type's numeric value as a string.
 * Choosing an entry sets exactly one of the three cost flags on the model. On Commit, DialogClose
 * copies RequiredFactorCost into UpdRequiredFactorFlag as 1 or 0.
 */
using System.Collections.Generic;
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
	/// 費用種別設定
	/// </summary>
	/// <remarks>
	/// 作成日 2021/09/03
	/// </remarks>
	public class Z_7_6ViewModel : DialogViewModelBase
	{

		#region ローカル変数

        // 検索結果
        private SlipSelectResultModel _selected;
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }
		/// <summary>
		/// Holds a KeyValuePair&lt;string, string&gt; taken from CostTabList, or null when nothing
		/// is chosen.
		/// </summary>
		private object _selectedCostTab;
        private bool _required_factor_cost;
		/// <summary>
		/// Stays a bare object when no login info is stored; otherwise Initialize replaces it with
		/// the tab dictionary.
		/// </summary>
		private object _costTabList = new object();

        #endregion

        #region 初期化処理

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_7_6ViewModel()
		{
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Initialize must run before any change to SelectedCostTab, because that setter writes
            // into the model Initialize creates.
            Initialize();
		}
		public override void Initialize()
		{
            SelectedType = new SlipSelectResultModel();

            // ログイン情報
            if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
            {
                m_login_users login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                if (login != null)
                {
                    // システム設定情報
                    m_system_settings setting = login.m_system_setting ?? new m_system_settings();

                    // Keys are the cost enum values converted to strings, which SelectedCostTab
                    // parses back with int.Parse; values are the tab names and may be null.
                    var listCostTab = new Dictionary<string, string>();
                    listCostTab.Add(((int)SlipEnum.Type.cost1).ToString(), setting.cost_tab_name1);
                    listCostTab.Add(((int)SlipEnum.Type.cost2).ToString(), setting.cost_tab_name2);
                    listCostTab.Add(((int)SlipEnum.Type.cost3).ToString(), setting.cost_tab_name3);
                    // Assigned to the field rather than the property, so no change notification is
                    // raised here.
                    _costTabList = listCostTab;
                }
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
                // Overwrites any earlier value with 1 or 0. There is no check that a cost tab was
                // chosen, so all three cost flags may be 0 in the returned model.
                _selected.UpdRequiredFactorFlag = RequiredFactorCost ? 1 : 0;
                // 返却項目
                ReturnModel.DataClass = _selected;
            }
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

        /// <summary>
        /// コストタブ一覧
        /// </summary>
        public object CostTabList
        {
            get
            {
                return _costTabList;
            }
            set
            {
                if (_costTabList == value)
                    return;
                _costTabList = value;
                RaisePropertyChanged("CostTabList");
            }
        }

        /// <summary>
        /// 選択コストタブ
        /// </summary>
        public object SelectedCostTab
        {
            get
            {
                return _selectedCostTab;
            }
            set
            {
                if (_selectedCostTab == value)
                    return;
                _selectedCostTab = value;

				if (value != null)
                {
                    // The unboxing cast needs an entry from the dictionary; any other non-null
                    // type throws InvalidCastException.
                    var costTab = (KeyValuePair<string, string>) value;
					// For a key that parses to cost2's value, only UpdCost2Flag becomes 1 and the
					// other two become 0; an unknown key leaves all three unchanged.
					switch (int.Parse(costTab.Key))
					{
						case (int)SlipEnum.Type.cost1:
							_selected.UpdCost1Flag = 1;
							_selected.UpdCost2Flag = 0;
							_selected.UpdCost3Flag = 0;
							break;
						case (int)SlipEnum.Type.cost2:
							_selected.UpdCost1Flag = 0;
							_selected.UpdCost2Flag = 1;
							_selected.UpdCost3Flag = 0;
							break;
						case (int)SlipEnum.Type.cost3:
							_selected.UpdCost1Flag = 0;
							_selected.UpdCost2Flag = 0;
							_selected.UpdCost3Flag = 1;
							break;
						default:
							break;
					}
				}
				else
				{
					// Clearing the selection sets all three cost flags to 0.
					_selected.UpdCost1Flag = 0;
					_selected.UpdCost2Flag = 0;
					_selected.UpdCost3Flag = 0;
				}

                RaisePropertyChanged("SelectedCostTab");
            }
        }

		/// <summary>
		/// False by default, so UpdRequiredFactorFlag is returned as 0 unless the user turns it on.
		/// </summary>
		public bool RequiredFactorCost
		{
			get { return _required_factor_cost; }
			set
			{
				if (_required_factor_cost == value)
					return;
				_required_factor_cost = value;
				RaisePropertyChanged("RequiredFactorCost");
			}
		}
		#endregion

	}
}

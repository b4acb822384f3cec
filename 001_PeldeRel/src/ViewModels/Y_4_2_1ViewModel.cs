using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Livet.Commands;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4_2_1 得意先別商品別掛率のビューモデル
    /// </summary>
    public class Y_4_2_1ViewModel : ViewModelBase
    {
        #region 変数宣言
        private const string myWindowName = "Y_4_2_1";
        #endregion

        #region プロパティ
        private t_price_rate_Condition _searchCondition;
        /// <summary>
        /// 検索条件
        /// </summary>
        public t_price_rate_Condition searchCondition
        {
            get { return _searchCondition; }
            set { _searchCondition = value; RaisePropertyChanged(nameof(searchCondition)); }
        }

        private List<m_supplier_product_price_rates> _dataList = new List<m_supplier_product_price_rates>();
        /// <summary>
        /// 掛率一覧
        /// </summary>
        public List<m_supplier_product_price_rates> dataList
        {
            get { return _dataList; }
            set { _dataList = value; RaisePropertyChanged(nameof(dataList)); }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_2_1ViewModel()
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            ClearClick();
        }

        #region コマンド
        private ViewModelCommand _searchCommand;
        /// <summary>
        /// 検索
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get { return _searchCommand ?? (_searchCommand = new ViewModelCommand(() => { if (!IsBusy) Search(); })); }
        }

        private ViewModelCommand _saveCommand;
        /// <summary>
        /// 保存
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get { return _saveCommand ?? (_saveCommand = new ViewModelCommand(() => { if (!IsBusy) Save(); }, () => IsCanControlCheck())); }
        }

        private ViewModelCommand _closeCommand;
        /// <summary>
        /// 閉じる
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick(myWindowName))); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 検索条件のクリア（得意先の掛率）
        /// </summary>
        private void ClearClick()
        {
            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            searchCondition = new t_price_rate_Condition()
            {
                type_id = 1,
                // システム設定から、存在しなければリミット値から取る。
                product_price_rates_max_count = loginInfo?.m_system_setting?.product_price_rates_max_count ?? CommonUtility.GetSearchCountLimit(),
                m_suppliers = new m_suppliers { customer_flag = 1, c_unit_price_determination = (byte)SupplierRelatedEnum.UnitPriceDecisionKbn.MarkupRate, supplier_flag = 0 },
                m_supplier_lank = new m_client_names { name_type = 2 },
                products_all_checked = true,
            };
            dataList = new List<m_supplier_product_price_rates>();
            Total = "0";
        }

        /// <summary>
        /// 掛率の検索処理
        /// </summary>
        private void Search()
        {
            var services = new SupplierProductPriceRateServices();
            ApiResultModel result = null;
            Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetPriceRatesAsync(searchCondition, 0);
            }).ContinueWith(t =>
            {
                IsBusy = false;
                CurrentDispatcher.Invoke(() =>
                {
                    if (t.IsFaulted || result == null)
                    {
                        // 画面全体に対するエラーメッセージ
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                        return;
                    }
                    if (result.StatusCode >= 400)
                    {
                        ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }), result.ErrorMessage },
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    dataList = JsonConvert.DeserializeObject<List<m_supplier_product_price_rates>>(result.ResponseBody) ?? new List<m_supplier_product_price_rates>();
                    Total = dataList.Count.ToString();
                });
            });
        }

        /// <summary>
        /// 掛率の登録処理
        /// </summary>
        private void Save()
        {
            var services = new SupplierProductPriceRateServices();
            var paramList = dataList.Select(x => { x.type_id = (byte)searchCondition.type_id; return x; }).ToList();
            ApiResultModel result = null;
            Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.PostPriceRates(paramList);
            }).ContinueWith(t =>
            {
                IsBusy = false;
                CurrentDispatcher.Invoke(() =>
                {
                    if (t.IsFaulted || result == null || result.StatusCode >= 400)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "登録" });
                        return;
                    }
                    Search();
                });
            });
        }
        #endregion
    }
}

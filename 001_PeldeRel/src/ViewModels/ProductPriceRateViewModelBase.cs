/*
 * Shared logic for the product price-rate and unit-price screens: the constructor fixes a type ID
 * and window name and builds a fresh condition, Search fetches rows for that condition, and Save
 * posts the grid rows stamped with the type ID and then searches again. Both calls run on the
 * thread pool with IsBusy set while pending, and report back through the dispatcher captured at
 * construction. Subclasses supply only the supplier part of the condition.
 */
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
    /// 商品別掛率・単価（Y_4_2_1 得意先別掛率・Y_4_2_2 仕入先別掛率・Y_4_2_5 得意先別単価・Y_4_2_6 仕入先別単価）のビューモデルの基底
    /// 画面ごとに異なるのは種別と取引先の検索条件だけ
    /// </summary>
    public abstract class ProductPriceRateViewModelBase : ViewModelBase
    {
        #region 変数宣言
        private readonly string myWindowName;
        /// <summary>
        /// Type ID from the subclass; copied into the condition and from there onto every saved
        /// row.
        /// </summary>
        private readonly int myTypeId;
        #endregion

        #region プロパティ
        /// <summary>
        /// Replaced as a whole by ClearClick; Search and Save read it at the moment they run.
        /// </summary>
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
        /// 掛率・単価一覧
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
        protected ProductPriceRateViewModelBase(string windowName, int typeId)
        {
            myWindowName = windowName;
            myTypeId = typeId;
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // Runs after CurrentDispatcher is set and calls the abstract NewSupplierCondition, so
            // the subclass override runs before the subclass constructor body has run.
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
        /// 検索条件の取引先（得意先・仕入先、掛率・単価）
        /// </summary>
        protected abstract m_suppliers NewSupplierCondition();

        /// <summary>
        /// 検索条件のクリア
        /// </summary>
        private void ClearClick()
        {
            // Read from the shared window properties; a missing value gives null here and the max
            // count falls back below.
            var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // name_type 2 and products_all_checked true are the starting values of those condition
            // fields.
            searchCondition = new t_price_rate_Condition()
            {
                type_id = myTypeId,
                // システム設定から、存在しなければリミット値から取る。
                product_price_rates_max_count = loginInfo?.m_system_setting?.product_price_rates_max_count ?? CommonUtility.GetSearchCountLimit(),
                m_suppliers = NewSupplierCondition(),
                m_supplier_lank = new m_client_names { name_type = 2 },
                products_all_checked = true,
            };
            // The grid and the count are reset together so Total matches the empty list.
            dataList = new List<m_supplier_product_price_rates>();
            Total = "0";
        }

        /// <summary>
        /// 掛率・単価の検索処理
        /// </summary>
        private void Search()
        {
            // A new service object per call; nothing is shared between searches.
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
                    // An exception or null result shows E0070; status 400 or above shows E0033 for
                    // 検索 plus the server's message.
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
                    // A body that deserializes to null becomes an empty list, and Total then shows
                    // its count.
                    dataList = JsonConvert.DeserializeObject<List<m_supplier_product_price_rates>>(result.ResponseBody) ?? new List<m_supplier_product_price_rates>();
                    Total = dataList.Count.ToString();
                });
            });
        }

        /// <summary>
        /// 掛率・単価の登録処理
        /// </summary>
        private void Save()
        {
            var services = new SupplierProductPriceRateServices();
            // Select changes the grid's own row objects: each gets type_id from the condition,
            // narrowed to byte, before posting; e.g. a type 3 condition stamps 3 on every row.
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
                    // Unlike Search, every save failure shares one E0033 message for 登録, without
                    // the server's text.
                    if (t.IsFaulted || result == null || result.StatusCode >= 400)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "登録" });
                        return;
                    }
                    // On success the list is reloaded; Search is started from the UI thread here
                    // and makes its own background call.
                    Search();
                });
            });
        }
        #endregion
    }
}

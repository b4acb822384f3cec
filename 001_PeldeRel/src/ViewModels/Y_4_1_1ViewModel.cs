/*
 * Product list screen built on MasterListViewModelBase with m_products rows and Y_4_1_2Window as
 * the related window. ProductsCondition holds the search filter that GetRowsAsync sends to
 * ProductsServices. Its code and name fields are saved into, and restored from, the value1 and
 * value2 slots of a t_search_conditions record. Rows and SelectedRow point at Products and
 * SelectedProducts, so assignments made through the overrides go through setters that raise change
 * notifications. Row checks are read and written through each product's IsChecked flag.
 */
using Livet.Commands;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_4_1_1 商品一覧のビューモデル
    /// </summary>
    public class Y_4_1_1ViewModel : MasterListViewModelBase<m_products, Y_4_1_2Window>
    {
        #region 変数宣言

        m_products _selectedProducts;

        /// <summary>
        /// These three names go to the base constructor in this order: own screen, next screen,
        /// reference screen.
        /// </summary>
        private const string myWindowName = "Y_4_1_1";
        private const string nextWindowName = "Y_4_1_2";
        private const string referenceWindowName = "Y_4_1_2_";

        private List<m_products> _m_products = new List<m_products>();

        #endregion

        #region 検索条件
        /// <summary>
        /// 検索列挙型
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType { get { return OtherMasterEnums.SearchType.Products; } }

        private PeldeRel.Models.Conditions.m_productsCondition _productsCondition = new PeldeRel.Models.Conditions.m_productsCondition();
        /// <summary>
        /// 検索条件
        /// </summary>
        public PeldeRel.Models.Conditions.m_productsCondition ProductsCondition
        {
            get { return _productsCondition; }
            set
            {
                // Assigning the same instance again returns early, so no redundant notification is
                // raised.
                if (_productsCondition == value)
                    return;
                _productsCondition = value;
                RaisePropertyChanged(() => ProductsCondition);
            }
        }

        private Livet.Commands.ViewModelCommand _searchCommand;
        /// <summary>
        /// 検索ボタン
        /// </summary>
        public Livet.Commands.ViewModelCommand SearchCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return _searchCommand ??
                    (_searchCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        // Presses while IsBusy is true do nothing, so a search cannot start on top
                        // of a running one.
                        if (!IsBusy)
                        {
                            Search();
                        }
                    }));
            }
        }

        /// <summary>
        /// 検索条件パターンを選択したときの検索
        /// </summary>
        protected override void SearchList()
        {
            Search();
        }

        /// <summary>
        /// 検索条件を保存用データに詰める
        /// </summary>
        protected override t_search_conditions SearchConditionSaveData()
        {
            // product_cd goes to value1 and product_name to value2. SetSearchConditions reads the
            // same slots back, so the two methods must stay in step.
            return new t_search_conditions()
            {
                search_type = (int)SearchType,
                search_name = ConditionName,
                value1 = _productsCondition.product_cd,
                value2 = _productsCondition.product_name,
            };
        }

        /// <summary>
        /// 保存されている検索条件を画面に戻す
        /// </summary>
        protected override void SetSearchConditions(t_search_conditions value)
        {
            // A null record, or one with an empty search_name, leaves the current condition
            // untouched. A stored null becomes an empty string, so the filter fields never hold
            // null after a restore.
            if (value != null && !string.IsNullOrEmpty(value.search_name))
            {
                _productsCondition.product_cd = value.value1 ?? string.Empty;
                _productsCondition.product_name = value.value2 ?? string.Empty;
            }
        }
        #endregion

        #region 画面構築処理
        public Y_4_1_1ViewModel() : base(myWindowName, nextWindowName, referenceWindowName)
        {
        }
        #endregion

        #region 画面ごとの処理
        /// <summary>
        /// Reads and writes through Rows land in the Products property, whose setter raises the
        /// change notification.
        /// </summary>
        protected override List<m_products> Rows { get { return Products; } set { Products = value; } }

        protected override m_products SelectedRow { get { return SelectedProducts; } set { SelectedProducts = value; } }

        protected override bool IsChecked(m_products row) { return row.IsChecked; }

        /// <summary>
        /// Same flag as IsChecked, but returned as an expression over the given row instead of a
        /// value.
        /// </summary>
        protected override Expression<Func<bool>> IsCheckedProperty(m_products row) { return () => row.IsChecked; }

        protected override void SetChecked(m_products row, bool value) { row.IsChecked = value; }

        protected override object RowId(m_products row) { return row.id; }

        protected override string ItemName { get { return "商品"; } }

        /// <summary>
        /// When all is true, the two-argument overload is called with 0. Otherwise the one-argument
        /// overload is used. Both use the current ProductsCondition.
        /// </summary>
        protected override Task<ApiResultModel> GetRowsAsync(bool all) { return all ? new ProductsServices().GetProductsAsync(ProductsCondition, 0) : new ProductsServices().GetProductsAsync(ProductsCondition); }

        /// <summary>
        /// Each product id is cast to int? to build the list that DeleteProducts receives.
        /// </summary>
        protected override Task<ApiResultModel> DeleteRowsAsync(List<m_products> rows) { return new ProductsServices().DeleteProducts(rows.Select(x => (int?)x.id).ToList()); }
        #endregion

        #region 画面プロパティ
        public List<m_products> Products
        {
            get { return _m_products; }
            set
            {
                if (_m_products == value)
                    return;
                _m_products = value;
                RaisePropertyChanged(() => Products);
            }
        }

        public m_products SelectedProducts
        {
            get { return _selectedProducts; }
            set
            {
                if (_selectedProducts == value)
                    return;
                _selectedProducts = value;
                RaisePropertyChanged(() => SelectedProducts);
            }
        }
        #endregion
    }
}

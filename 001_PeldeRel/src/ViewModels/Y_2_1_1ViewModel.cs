/*
 * Drives the supplier list screen. Its overrides give the shared list base the supplier rows, the
 * selected row, the per-row check state and the service calls that fetch and delete suppliers, and
 * the detail screen is opened as Y_2_1_2Window. Search conditions are a supplier code and name
 * held in one condition object, which is saved into and restored from the first two value slots of
 * a stored search-condition record.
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
    /// Y_2_1_1 取引先一覧のビューモデル
    /// </summary>
    public class Y_2_1_1ViewModel : MasterListViewModelBase<m_suppliers, Y_2_1_2Window>
    {
        #region 変数宣言

        m_suppliers _selectedSuppliers;

        /// <summary>
        /// All three names go to the base constructor, and the first is also handed to the detail
        /// screen as its parent name.
        /// </summary>
        private const string myWindowName = "Y_2_1_1";
        private const string nextWindowName = "Y_2_1_2";
        private const string referenceWindowName = "Y_2_1_2_";

        private List<m_suppliers> _m_suppliers = new List<m_suppliers>();

        #endregion

        #region 検索条件
        /// <summary>
        /// 検索列挙型
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType { get { return OtherMasterEnums.SearchType.Suppliers; } }

        /// <summary>
        /// SetSearchConditions writes into this same instance instead of replacing it, so restoring
        /// a saved pattern raises no SuppliersCondition change notification.
        /// </summary>
        private PeldeRel.Models.Conditions.m_suppliersCondition _suppliersCondition = new PeldeRel.Models.Conditions.m_suppliersCondition();
        /// <summary>
        /// 検索条件
        /// </summary>
        public PeldeRel.Models.Conditions.m_suppliersCondition SuppliersCondition
        {
            get { return _suppliersCondition; }
            set
            {
                if (_suppliersCondition == value)
                    return;
                _suppliersCondition = value;
                RaisePropertyChanged(() => SuppliersCondition);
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
                // Created once on first access; a click while IsBusy is true is dropped, not
                // queued.
                return _searchCommand ??
                    (_searchCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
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
            // value1 holds the code and value2 the name; SetSearchConditions reads them back from
            // the same slots, so both methods must change together.
            return new t_search_conditions()
            {
                search_type = (int)SearchType,
                search_name = ConditionName,
                value1 = _suppliersCondition.supplier_cd,
                value2 = _suppliersCondition.supplier_name,
            };
        }

        /// <summary>
        /// 保存されている検索条件を画面に戻す
        /// </summary>
        protected override void SetSearchConditions(t_search_conditions value)
        {
            // A null record or one with an empty search_name leaves the current conditions
            // untouched; a null slot becomes an empty string, so neither condition field is null
            // after a restore.
            if (value != null && !string.IsNullOrEmpty(value.search_name))
            {
                _suppliersCondition.supplier_cd = value.value1 ?? string.Empty;
                _suppliersCondition.supplier_name = value.value2 ?? string.Empty;
            }
        }
        #endregion

        #region 画面構築処理
        public Y_2_1_1ViewModel() : base(myWindowName, nextWindowName, referenceWindowName)
        {
        }
        #endregion

        #region 画面ごとの処理
        protected override List<m_suppliers> Rows { get { return Suppliers; } set { Suppliers = value; } }

        protected override m_suppliers SelectedRow { get { return SelectedSuppliers; } set { SelectedSuppliers = value; } }

        protected override bool IsChecked(m_suppliers row) { return row.IsChecked; }

        protected override Expression<Func<bool>> IsCheckedProperty(m_suppliers row) { return () => row.IsChecked; }

        protected override void SetChecked(m_suppliers row, bool value) { row.IsChecked = value; }

        protected override object RowId(m_suppliers row) { return row.id; }

        protected override string ItemName { get { return "取引先"; } }

        /// <summary>
        /// With all set, the service is called with an extra argument 0; otherwise its one-argument
        /// overload gets the same condition.
        /// </summary>
        protected override Task<ApiResultModel> GetRowsAsync(bool all) { return all ? new SupplierServices().GetSuppliersAllAsync(SuppliersCondition, 0) : new SupplierServices().GetSuppliersAllAsync(SuppliersCondition); }

        /// <summary>
        /// Ids are widened to int? because the delete service takes a list of nullable ids.
        /// </summary>
        protected override Task<ApiResultModel> DeleteRowsAsync(List<m_suppliers> rows) { return new SupplierServices().DeleteSuppliersListAsync(rows.Select(x => (int?)x.id).ToList()); }

        /// <summary>
        /// 明細画面のコンストラクタ引数（モード、id、この画面名、null）
        /// </summary>
        protected override object[] DetailParameters(int mode, object id)
        {
            // The order must match the Y_2_1_2ViewModel constructor: processing flag, id, parent
            // name, type. The trailing null type means that constructor presets neither the
            // customer flag nor the supplier flag.
            return new object[] { mode, id, myWindowName, null };
        }
        #endregion

        #region 画面プロパティ
        public List<m_suppliers> Suppliers
        {
            get { return _m_suppliers; }
            set
            {
                if (_m_suppliers == value)
                    return;
                _m_suppliers = value;
                RaisePropertyChanged(() => Suppliers);
            }
        }

        public m_suppliers SelectedSuppliers
        {
            get { return _selectedSuppliers; }
            set
            {
                if (_selectedSuppliers == value)
                    return;
                _selectedSuppliers = value;
                RaisePropertyChanged(() => SelectedSuppliers);
            }
        }
        #endregion
    }
}

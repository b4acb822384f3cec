/*
 * Holds the dashboard's selected target and the contract and login records shown with it, and
 * raises Livet change notifications so bound views refresh. The selected target has a type code,
 * an ID and a name. Setting the name also builds a display string: the name gets a prefix label,
 * looked up from the private BudgetName enum by the numeric type code. That display string is
 * rebuilt only when the name changes, so budget_type must be assigned before budget_name for the
 * prefix to appear.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// ダッシュボード基本情報クラス
    /// </summary>
    public class DashboardBasis : NotificationObject
    {


        /// <summary>
        /// Maps the numeric target type codes 1 to 4 to the prefix labels used when budget_disp is
        /// built; any other code gets no prefix.
        /// </summary>
        private enum BudgetName
        {
            [EnumDisplayName("自社")]
            OwnCompanyTargetBudget = 1,

            [EnumDisplayName("（部門）")]
            DeptTargetBudget = 2,

            [EnumDisplayName("（自社担当者）")]
            ResponsibleTargetBudget = 3,

            [EnumDisplayName("（得意先）")]
            CustomerTargetBudget = 4
        }

        #region プロパティ

        #region 選択目標

        /// <summary>
        /// Kept as text and parsed only inside the budget_name setter; changing it afterwards does
        /// not rebuild budget_disp.
        /// </summary>
        private string _budget_type;

        /// <summary>
        /// 目標区分
        /// </summary>
        public string budget_type
        {
            get { return _budget_type; }
            set
            {
                if (_budget_type == value) return;
                _budget_type = value;
                RaisePropertyChanged();
            }
        }

        private int? _budget_id;

        /// <summary>
        /// 選択目標ID
        /// </summary>
        public int? budget_id
        {
            get { return _budget_id; }
            set
            {
                if (_budget_id == value) return;
                _budget_id = value;
                RaisePropertyChanged();
            }
        }

        private string _budget_name;

        /// <summary>
        /// 選択目標名
        /// </summary>
        public string budget_name
        {
            get { return _budget_name; }
            set
            {
                // Returning early on an equal name also skips rebuilding budget_disp, so assigning
                // the same name again after changing budget_type leaves the old display text in
                // place.
                if (_budget_name == value) return;
                _budget_name = value;
                RaisePropertyChanged();

                // Writes the backing field instead of the property so only the single budget_disp
                // notification below is raised; with a non-numeric or undefined type code the
                // display text is just the name.
                _budget_disp = _budget_name;

                if (ValidationNumeric.IsNumeric(_budget_type))
                {
                    int intBudgetType = int.Parse(_budget_type);
                    if (Enum.IsDefined(typeof(BudgetName), intBudgetType))
                    {
                        // Example: budget_type "2" and budget_name "営業部" give "（部門）営業部";
                        // budget_type "7" fails IsDefined and leaves "営業部".
                        _budget_disp = EnumDisplayName.GetName((BudgetName)intBudgetType) + _budget_name;
                    }
                }
                RaisePropertyChanged(nameof(budget_disp));
            }
        }

        private string _budget_disp;

        /// <summary>
        /// 選択目標名（区分付き）
        /// </summary>
        public string budget_disp
        {
            get { return _budget_disp; }
            // Can be set directly, but the next change to budget_name overwrites whatever was
            // stored here.
            set
            {
                if (_budget_disp == value) return;
                _budget_disp = value;
                RaisePropertyChanged();
            }
        }
        #endregion  選択目標

        #region 当社契約情報

        /// <summary>
        /// Starts as a new empty instance, so bindings read an object rather than null until a
        /// loaded record is assigned; the license and contract fields below follow the same rule.
        /// </summary>
        private PeldeRel.Models.m_login_users _m_login_users = new PeldeRel.Models.m_login_users();

        /// <summary>
        /// 当社契約情報
        /// </summary>
        public PeldeRel.Models.m_login_users m_login_users
        {
            get { return _m_login_users; }
            set
            {
                if (_m_login_users == value) return;
                _m_login_users = value;
                RaisePropertyChanged();
            }
        }

        #region 当社ログイン情報

        /// <summary>
        /// Exposed as s_loging_users2; only assigning a different list raises a notification, while
        /// adding to or removing from this list does not.
        /// </summary>
        private List<PeldeRel.Models.s_loging_users> _s_loging_users = new List<PeldeRel.Models.s_loging_users>();

        /// <summary>
        /// 当社ログイン情報
        /// </summary>
        public List<PeldeRel.Models.s_loging_users> s_loging_users2
        {
            get { return _s_loging_users; }
            set
            {
                if (_s_loging_users == value) return;
                _s_loging_users = value;
                RaisePropertyChanged();
            }
        }

        #endregion  当社ログイン情報

        private PeldeRel.Models.m_licenses _m_licenses = new PeldeRel.Models.m_licenses();

        /// <summary>
        /// 当社契約情報
        /// </summary>
        public PeldeRel.Models.m_licenses m_licenses
        {
            get { return _m_licenses; }
            set
            {
                if (_m_licenses == value) return;
                _m_licenses = value;
                RaisePropertyChanged();
            }
        }

        #endregion 当社契約情報

        #region プロパティ契約情報

        private PeldeRel.Models.m_contracts _m_contract = new PeldeRel.Models.m_contracts();

        /// <summary>
        /// プロパティ契約情報
        /// </summary>
        public PeldeRel.Models.m_contracts m_contract
        {
            get { return _m_contract; }
            set
            {
                if (_m_contract == value) return;
                _m_contract = value;
                RaisePropertyChanged();
            }
        }

        #endregion プロパティ契約情報
        #endregion プロパティ
    }
}

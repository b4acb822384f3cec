/*
 * Adapts the generic master-list view model base to bank records (m_banks), with Y_1_5_2Window as
 * its second type argument. Its overrides map the base's row, selection, check-state and id
 * accessors onto this class's Banks and SelectedBanks properties and each row's IsChecked and id.
 * Loading and deleting go through BankServices. The three window names are handed to the base
 * constructor.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public class Y_1_5_1ViewModel : MasterListViewModelBase<m_banks, Y_1_5_2Window>
    {
        #region 変数宣言

        /// <summary>
        /// Backing field for SelectedBanks, which the base reaches through SelectedRow.
        /// </summary>
        m_banks _selectedBanks;

        private const string myWindowName = "Y_1_5_1";
        private const string nextWindowName = "Y_1_5_2";
        private const string referenceWindowName = "Y_1_5_2_";

        private List<m_banks> _m_banks = new List<m_banks>();

        #endregion


        #region 画面構築処理
        public Y_1_5_1ViewModel() : base(myWindowName, nextWindowName, referenceWindowName)
        {
        }
        #endregion

        #region 画面ごとの処理
        /// <summary>
        /// Rows and SelectedRow write through the public setters, so assignments made by the base
        /// also raise change notification.
        /// </summary>
        protected override List<m_banks> Rows { get { return Banks; } set { Banks = value; } }

        protected override m_banks SelectedRow { get { return SelectedBanks; } set { SelectedBanks = value; } }

        protected override bool IsChecked(m_banks row) { return row.IsChecked; }

        /// <summary>
        /// Returns an expression that names the row's IsChecked property instead of its current
        /// value.
        /// </summary>
        protected override System.Linq.Expressions.Expression<Func<bool>> IsCheckedProperty(m_banks row) { return () => row.IsChecked; }

        protected override void SetChecked(m_banks row, bool value) { row.IsChecked = value; }

        protected override object RowId(m_banks row) { return row.id; }

        protected override string ItemName { get { return "銀行"; } }

        /// <summary>
        /// When all is true the service is called with 0; otherwise its parameterless overload is
        /// used.
        /// </summary>
        protected override System.Threading.Tasks.Task<ApiResultModel> GetRowsAsync(bool all) { return all ? new BankServices().GetBanksAsync(0) : new BankServices().GetBanksAsync(); }

        // A bank with a null id is sent as 0.
        protected override System.Threading.Tasks.Task<ApiResultModel> DeleteRowsAsync(List<m_banks> rows) { return new BankServices().DeleteBanksAsync(rows.Select(x => x.id ?? 0).ToList()); }
        #endregion

        #region 画面プロパティ
        public List<m_banks> Banks
        {
            get { return _m_banks; }
            set
            {
                // The comparison is by reference, so assigning the same list instance raises no
                // notification, even if its contents changed.
                if (_m_banks == value)
                    return;
                _m_banks = value;
                RaisePropertyChanged(() => Banks);
            }
        }

        public m_banks SelectedBanks
        {
            get { return _selectedBanks; }
            set
            {
                // Uses the same reference check as Banks, so reselecting the current row raises
                // nothing.
                if (_selectedBanks == value)
                    return;
                _selectedBanks = value;
                RaisePropertyChanged(() => SelectedBanks);
            }
        }
        #endregion
    }
}

/*
 * Backs a screen for editing lists of category names, one list per aggregate kind. It works by
 * filling in the generic hooks of NameListViewModelBase: row and current-row accessors, per-row
 * field getters and setters, and three service calls for loading, posting and deleting. Six button
 * commands each pass an aggregate kind and its caption to ChangeNameType. SetNameTypeLabels takes
 * those captions from the system settings of the logged-in user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Livet.Commands;
using Livet.EventListeners;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;
using Newtonsoft.Json;
using Livet.Messaging.Windows;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
	public class Y_5_4ViewModel : NameListViewModelBase<m_category_names>
    {
        /// <summary>
        /// Screen identifier; the constructor does nothing except pass it to the base constructor.
        /// </summary>
        private const string myWindowName = "Y_5_4";


        /// <summary>
        /// Button captions written by SetNameTypeLabels. They are plain auto-properties that raise
        /// no change notification, so a later assignment is not pushed to bindings on its own.
        /// </summary>
        public string LblNameType2 { get; set; }
        public string LblNameType3 { get; set; }
        public string LblNameType4 { get; set; }
        public string LblNameType5 { get; set; }
        public string LblNameType6 { get; set; }

        #region Property
        /// <summary>
        /// Backing list that the base class reads and replaces through Rows. Replacing the whole
        /// list raises a notification, but adding to or removing from the same List instance does
        /// not.
        /// </summary>
        private List<m_category_names> _category_nameslist = new List<m_category_names>();
        public List<m_category_names> Category_names_List
        {
            get { return _category_nameslist; }
            set
            {
                // If the new value equals the current one, the setter returns early and raises no
                // notification.
                if (_category_nameslist == value)
                    return;

                _category_nameslist = value;
                RaisePropertyChanged("Category_names_List");
            }
        }

        /// <summary>
        /// Row the base class works on through CurrentRow. It starts as an empty instance, not
        /// null.
        /// </summary>
        private m_category_names _category_name = new m_category_names();
        public m_category_names Category_name
        {
            get { return _category_name; }
            set
            {
                if (_category_name == value)
                    return;

                _category_name = value;
                RaisePropertyChanged("Category_name");
            }
        }

        private ViewModelCommand _button1Command;
        /// <summary>
        /// Each command is created on first access and reused after that. The lambda reads
        /// LblNameType1 when the button is clicked, not when the command is built, so it passes
        /// whatever caption SetNameTypeLabels stored last.
        /// </summary>
        public ViewModelCommand Button1Command { get { return _button1Command ?? (_button1Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.AggregateKubun.SlipHeader1, LblNameType1))); } }

        private ViewModelCommand _button2Command;
        public ViewModelCommand Button2Command { get { return _button2Command ?? (_button2Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.AggregateKubun.SlipHeader2, LblNameType2))); } }

        private ViewModelCommand _button3Command;
        public ViewModelCommand Button3Command { get { return _button3Command ?? (_button3Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.AggregateKubun.SlipHeader3, LblNameType3))); } }

        private ViewModelCommand _button4Command;
        public ViewModelCommand Button4Command { get { return _button4Command ?? (_button4Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.AggregateKubun.SlipHeader4, LblNameType4))); } }

        private ViewModelCommand _button5Command;
        /// <summary>
        /// Buttons one to four switch to the slip-header kinds and buttons five and six to the
        /// product-master kinds. Each caption number matches its button number.
        /// </summary>
        public ViewModelCommand Button5Command { get { return _button5Command ?? (_button5Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.AggregateKubun.ProductMaster1, LblNameType5))); } }

        private ViewModelCommand _button6Command;
        public ViewModelCommand Button6Command { get { return _button6Command ?? (_button6Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.AggregateKubun.ProductMaster2, LblNameType6))); } }

        #endregion

        #region constructor
        public Y_5_4ViewModel() : base(myWindowName)
        {
        }

        #endregion

        #region 画面ごとの処理
        /// <summary>
        /// Points the base class's generic row hooks at this screen's properties, so replacements
        /// made by the base go through the notifying setters above.
        /// </summary>
        protected override List<m_category_names> Rows { get { return Category_names_List; } set { Category_names_List = value; } }

        protected override m_category_names CurrentRow { get { return Category_name; } set { Category_name = value; } }

        /// <summary>
        /// The base class starts on the first slip-header kind, the same kind Button1Command
        /// selects.
        /// </summary>
        protected override int InitialNameType { get { return (int)NameKbnEnum.AggregateKubun.SlipHeader1; } }

        protected override string ItemName { get { return "集計区分名称"; } }

        protected override void SetNameTypeLabels()
        {
            //各集計区分名称を画面表示(センスと同じ）
            var parentWindow = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // With no login info, every caption keeps its previous value. With login info but no
            // system setting, the null-conditional operator sets every caption to null.
            if (parentWindow != null)
            {
                // The labels come from the login user's system settings, as on the customer name screen.
                LblNameType1 = parentWindow.m_system_setting?.slip_header_aggregate_name1;
                LblNameType2 = parentWindow.m_system_setting?.slip_header_aggregate_name2;
                LblNameType3 = parentWindow.m_system_setting?.slip_header_aggregate_name3;
                LblNameType4 = parentWindow.m_system_setting?.slip_header_aggregate_name4;
                LblNameType5 = parentWindow.m_system_setting?.product_aggregate_name1;
                LblNameType6 = parentWindow.m_system_setting?.product_aggregate_name2;
            }
        }

        /// <summary>
        /// Each service call creates a new CategoryNamesServices and returns its task without
        /// awaiting it, so awaiting and reading the ApiResultModel are left to the caller.
        /// </summary>
        protected override Task<ApiResultModel> GetNamesAllAsync(int nameType, int? limit = null) { return new CategoryNamesServices().GetCategoryNamesAllAsync(nameType, limit); }

        protected override Task<ApiResultModel> PostNamesAsync(List<m_category_names> rows) { return new CategoryNamesServices().PostCategoryNames(rows); }

        protected override Task<ApiResultModel> DeleteNamesAsync(List<int> idList) { return new CategoryNamesServices().DeleteCategoryNames(idList); }

        /// <summary>
        /// Validation and the row flags are delegated to m_category_names itself. These one-line
        /// overrides only give the generic base access to the row's members.
        /// </summary>
        protected override bool IsRegistValid(m_category_names row) { return row.IsRegistValid(); }

        protected override int? RowId(m_category_names row) { return row.id; }

        protected override bool IsChecked(m_category_names row) { return row.IsChecked; }

        protected override void SetChecked(m_category_names row, bool value) { row.IsChecked = value; }

        /// <summary>
        /// Returns an expression tree naming this row's IsChecked member, not the flag's current
        /// value. NameValueProperty does the same for name_value.
        /// </summary>
        protected override System.Linq.Expressions.Expression<Func<bool>> IsCheckedProperty(m_category_names row) { return () => row.IsChecked; }

        protected override bool IsChanged(m_category_names row) { return row.IsChanged; }

        protected override void SetChanged(m_category_names row, bool value) { row.IsChanged = value; }

        protected override string NameValue(m_category_names row) { return row.name_value; }

        protected override void SetNameValue(m_category_names row, string value) { row.name_value = value; }

        protected override System.Linq.Expressions.Expression<Func<string>> NameValueProperty(m_category_names row) { return () => row.name_value; }

        protected override int Order(m_category_names row) { return row.order; }

        protected override void SetOrder(m_category_names row, int value) { row.order = value; }

        /// <summary>
        /// The row stores its name type as a byte, so the value arrives already narrowed from the
        /// int aggregate kinds used above.
        /// </summary>
        protected override void SetNameType(m_category_names row, byte value) { row.name_type = value; }

        protected override void SetError(m_category_names row, bool value) { row.IsError = value; }

        protected override void SetToolTip(m_category_names row, string value) { row.ToolTipString = value; }
        #endregion
    }
}

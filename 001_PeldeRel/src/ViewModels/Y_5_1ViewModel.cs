/*
 * View model for a screen that maintains lists of client-related names. It derives from the
 * generic NameListViewModelBase and supplies only what differs per screen: where rows live, the
 * starting name type, the button label text, the ClientNamesServices calls, and accessors that map
 * the base class's generic row operations onto m_client_names fields. Each of the seven button
 * commands calls ChangeNameType with one NameKbnEnum.CustomerRelated code and that button's label,
 * so the grid switches to another kind of client name.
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
	public class Y_5_1ViewModel : NameListViewModelBase<m_client_names>
    {
        private const string myWindowName = "Y_5_1";


        /// <summary>
        /// These labels are plain auto-properties, so assigning one raises no PropertyChanged. A
        /// value assigned after the view has bound to it will not appear on screen unless something
        /// else raises the notification.
        /// </summary>
        public string LblNameType2 { get; set; }
        public string LblNameType3 { get; set; }
        public string LblNameType4 { get; set; }
        public string LblNameType5 { get; set; }
        public string LblNameType6 { get; set; }
        public string LblNameType7 { get; set; }

        #region Property
        /// <summary>
        /// Backing list for the grid. It starts empty rather than null, so the base class can read
        /// Rows before anything has been loaded.
        /// </summary>
        private List<m_client_names> _clientnamesList = new List<m_client_names>();
        public List<m_client_names> Client_names_List
        {
            get { return _clientnamesList; }
            set
            {
                // The comparison is by reference. Assigning the same list instance again, or
                // adding and removing items in place, raises no notification, so a reload must
                // assign a new list for the grid to refresh.
                if (_clientnamesList == value)
                    return;

                _clientnamesList = value;
                RaisePropertyChanged("Client_names_List");
            }
        }

        private m_client_names _clientname = new m_client_names();
        public m_client_names Client_name
        {
            get { return _clientname; }
            set
            {
                if (_clientname == value)
                    return;

                _clientname = value;
                RaisePropertyChanged("Client_name");
            }
        }

        private ViewModelCommand _button1Command;
        /// <summary>
        /// The command is created on the first get and then reused. The lambda reads the label
        /// property each time it runs, so it uses the label set by SetNameTypeLabels rather than
        /// the label's value when the command was created.
        /// </summary>
        public ViewModelCommand Button1Command { get { return _button1Command ?? (_button1Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.CustomerRelated.InfoSource, LblNameType1))); } }

        private ViewModelCommand _button2Command;
        public ViewModelCommand Button2Command { get { return _button2Command ?? (_button2Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.CustomerRelated.ClientRank, LblNameType2))); } }

        private ViewModelCommand _button3Command;
        public ViewModelCommand Button3Command { get { return _button3Command ?? (_button3Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.CustomerRelated.AttributeItem1, LblNameType3))); } }

        private ViewModelCommand _button4Command;
        public ViewModelCommand Button4Command { get { return _button4Command ?? (_button4Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.CustomerRelated.AttributeItem2, LblNameType4))); } }

        private ViewModelCommand _button5Command;
        public ViewModelCommand Button5Command { get { return _button5Command ?? (_button5Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.CustomerRelated.AttributeItem3, LblNameType5))); } }

        private ViewModelCommand _button6Command;
        public ViewModelCommand Button6Command { get { return _button6Command ?? (_button6Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.CustomerRelated.AttributeItem4, LblNameType6))); } }

        private ViewModelCommand _button7Command;
        public ViewModelCommand Button7Command { get { return _button7Command ?? (_button7Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.CustomerRelated.AttributeItem5, LblNameType7))); } }

        #endregion

        #region constructor
        public Y_5_1ViewModel() : base(myWindowName)
        {
        }

        #endregion

        #region 画面ごとの処理
        /// <summary>
        /// Routes the base class's row storage through the bindable properties, so each replacement
        /// of the list or the current row made by the base raises a change notification.
        /// </summary>
        protected override List<m_client_names> Rows { get { return Client_names_List; } set { Client_names_List = value; } }

        protected override m_client_names CurrentRow { get { return Client_name; } set { Client_name = value; } }

        /// <summary>
        /// The list starts on InfoSource, which is the same code that Button1Command selects.
        /// </summary>
        protected override int InitialNameType { get { return (int)NameKbnEnum.CustomerRelated.InfoSource; } }

        protected override string ItemName { get { return "顧客関連名称"; } }

        protected override void SetNameTypeLabels()
        {
            //各顧客関連名称を画面表示(センスと同じ）
            LblNameType1 = EnumDisplayName.GetName(NameKbnEnum.CustomerRelated.InfoSource);
            // Labels 1 and 2 come from the enum display names. Labels 3 to 7 come from the
            // logged-in user's system settings.
            LblNameType2 = EnumDisplayName.GetName(NameKbnEnum.CustomerRelated.ClientRank);
            // The value is cast to m_login_users. If no login info is stored, labels 3 to 7 keep
            // their previous values.
            var parentWindow = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            if (parentWindow != null)
            {
                // The null-conditional operator leaves a label null when the login info has no
                // m_system_setting.
                LblNameType3 = parentWindow.m_system_setting?.client_aggregate_name1;
                LblNameType4 = parentWindow.m_system_setting?.client_aggregate_name2;
                LblNameType5 = parentWindow.m_system_setting?.client_aggregate_name3;
                LblNameType6 = parentWindow.m_system_setting?.client_aggregate_name4;
                LblNameType7 = parentWindow.m_system_setting?.client_aggregate_name5;
            }
        }

        /// <summary>
        /// Each call creates a new ClientNamesServices and returns its task without awaiting it,
        /// leaving error handling to the caller.
        /// </summary>
        protected override Task<ApiResultModel> GetNamesAllAsync(int nameType, int? limit = null) { return new ClientNamesServices().GetClientNamesAllAsync(nameType, limit); }

        protected override Task<ApiResultModel> PostNamesAsync(List<m_client_names> rows) { return new ClientNamesServices().PostClientNames(rows); }

        protected override Task<ApiResultModel> DeleteNamesAsync(List<int> idList) { return new ClientNamesServices().DeleteClientNames(idList); }

        /// <summary>
        /// The row's own validation is called with an empty string argument.
        /// </summary>
        protected override bool IsRegistValid(m_client_names row) { return row.IsRegistValid(""); }

        protected override int? RowId(m_client_names row) { return row.id; }

        protected override bool IsChecked(m_client_names row) { return row.IsChecked; }

        protected override void SetChecked(m_client_names row, bool value) { row.IsChecked = value; }

        /// <summary>
        /// Returns an expression tree whose body reads this row's IsChecked. It identifies the
        /// property without using a string name, and NameValueProperty does the same for
        /// name_value.
        /// </summary>
        protected override System.Linq.Expressions.Expression<Func<bool>> IsCheckedProperty(m_client_names row) { return () => row.IsChecked; }

        protected override bool IsChanged(m_client_names row) { return row.IsChanged; }

        protected override void SetChanged(m_client_names row, bool value) { row.IsChanged = value; }

        protected override string NameValue(m_client_names row) { return row.name_value; }

        protected override void SetNameValue(m_client_names row, string value) { row.name_value = value; }

        protected override System.Linq.Expressions.Expression<Func<string>> NameValueProperty(m_client_names row) { return () => row.name_value; }

        protected override int Order(m_client_names row) { return row.order; }

        protected override void SetOrder(m_client_names row, int value) { row.order = value; }

        /// <summary>
        /// The name type arrives as a byte, although InitialNameType and the enum codes are handled
        /// as int elsewhere in this class.
        /// </summary>
        protected override void SetNameType(m_client_names row, byte value) { row.name_type = value; }

        protected override void SetError(m_client_names row, bool value) { row.IsError = value; }

        /// <summary>
        /// Sets the text shown when hovering over the row. SetError sets the flag that marks the
        /// row as invalid.
        /// </summary>
        protected override void SetToolTip(m_client_names row, string value) { row.ToolTipString = value; }
        #endregion
    }
}

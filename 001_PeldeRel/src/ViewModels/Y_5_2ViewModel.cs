/*
 * Headline-name maintenance screen that fills the NameListViewModelBase hooks for
 * m_headline_names. One name type, ConstructionType from NameKbnEnum.Heading, serves as the
 * initial type, the only button and its label. Rows and CurrentRow point at HeadLine_names_List
 * and HeadLine_name, so assignments through them raise change notifications. The per-row accessors
 * read and write each row's check, change, error, tooltip, order, name value and name type fields.
 * Fetch, save and delete each go through a new HeadLineNamesServices instance.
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
	public class Y_5_2ViewModel : NameListViewModelBase<m_headline_names>
    {
        /// <summary>
        /// Handed to the base constructor as this screen's name.
        /// </summary>
        private const string myWindowName = "Y_5_2";



        #region Property
        private List<m_headline_names> _headline_nameslist = new List<m_headline_names>();
        public List<m_headline_names> HeadLine_names_List
        {
            get { return _headline_nameslist; }
            set
            {
                if (_headline_nameslist == value)
                    return;

                _headline_nameslist = value;
                // The notification uses a string literal, so it must be updated by hand if the
                // property is renamed.
                RaisePropertyChanged("HeadLine_names_List");
            }
        }

        private m_headline_names _headline_name = new m_headline_names();
        public m_headline_names HeadLine_name
        {
            get { return _headline_name; }
            set
            {
                if (_headline_name == value)
                    return;

                _headline_name = value;
                // Same guard as the list setter: reassigning the same instance raises nothing.
                RaisePropertyChanged("HeadLine_name");
            }
        }

        private ViewModelCommand _button1Command;
        /// <summary>
        /// The button switches to ConstructionType and passes the current LblNameType1 text, which
        /// SetNameTypeLabels fills from the enum's display name.
        /// </summary>
        public ViewModelCommand Button1Command { get { return _button1Command ?? (_button1Command = new ViewModelCommand(() => ChangeNameType((int)NameKbnEnum.Heading.ConstructionType, LblNameType1))); } }

        #endregion

        #region constructor
        public Y_5_2ViewModel() : base(myWindowName)
        {
        }

        #endregion

        #region 画面ごとの処理
        protected override List<m_headline_names> Rows { get { return HeadLine_names_List; } set { HeadLine_names_List = value; } }

        protected override m_headline_names CurrentRow { get { return HeadLine_name; } set { HeadLine_name = value; } }

        /// <summary>
        /// Matches the type used by Button1Command, so the first load and the button show the same
        /// set.
        /// </summary>
        protected override int InitialNameType { get { return (int)NameKbnEnum.Heading.ConstructionType; } }

        protected override string ItemName { get { return "見出名称"; } }

        protected override void SetNameTypeLabels()
        {
            //各見出名称を画面表示(センスと同じ）
            LblNameType1 = EnumDisplayName.GetName(NameKbnEnum.Heading.ConstructionType);
        }

        /// <summary>
        /// limit defaults to null and is forwarded unchanged to the service.
        /// </summary>
        protected override Task<ApiResultModel> GetNamesAllAsync(int nameType, int? limit = null) { return new HeadLineNamesServices().GetHeadLineNamesAllAsync(nameType, limit); }

        protected override Task<ApiResultModel> PostNamesAsync(List<m_headline_names> rows) { return new HeadLineNamesServices().PostHeadLineNames(rows); }

        protected override Task<ApiResultModel> DeleteNamesAsync(List<int> idList) { return new HeadLineNamesServices().DeleteHeadLineNames(idList); }

        /// <summary>
        /// Row validation is delegated to the model's own IsRegistValid.
        /// </summary>
        protected override bool IsRegistValid(m_headline_names row) { return row.IsRegistValid(); }

        /// <summary>
        /// Returns int?, while DeleteNamesAsync takes plain ints, so conversion happens outside
        /// this class.
        /// </summary>
        protected override int? RowId(m_headline_names row) { return row.id; }

        protected override bool IsChecked(m_headline_names row) { return row.IsChecked; }

        protected override void SetChecked(m_headline_names row, bool value) { row.IsChecked = value; }

        protected override System.Linq.Expressions.Expression<Func<bool>> IsCheckedProperty(m_headline_names row) { return () => row.IsChecked; }

        /// <summary>
        /// IsChanged and SetChanged expose the row's edit flag.
        /// </summary>
        protected override bool IsChanged(m_headline_names row) { return row.IsChanged; }

        protected override void SetChanged(m_headline_names row, bool value) { row.IsChanged = value; }

        protected override string NameValue(m_headline_names row) { return row.name_value; }

        protected override void SetNameValue(m_headline_names row, string value) { row.name_value = value; }

        /// <summary>
        /// Same value as NameValue, but returned as an expression over the given row instead of a
        /// string.
        /// </summary>
        protected override System.Linq.Expressions.Expression<Func<string>> NameValueProperty(m_headline_names row) { return () => row.name_value; }

        protected override int Order(m_headline_names row) { return row.order; }

        protected override void SetOrder(m_headline_names row, int value) { row.order = value; }

        /// <summary>
        /// name_type is stored as a byte, while name types elsewhere in this class are ints.
        /// </summary>
        protected override void SetNameType(m_headline_names row, byte value) { row.name_type = value; }

        protected override void SetError(m_headline_names row, bool value) { row.IsError = value; }

        /// <summary>
        /// Sets the row's tooltip text through its ToolTipString property.
        /// </summary>
        protected override void SetToolTip(m_headline_names row, string value) { row.ToolTipString = value; }
        #endregion
    }
}

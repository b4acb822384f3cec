/*
 * View model for a screen with four entries, keyed "Y_5_1" to "Y_5_4". At construction, each
 * entry's visibility flag is set from ControlAuthority.IsValidityControl for its key. Each flag
 * raises a property-change notification only when its value actually changes. Each command calls
 * OpenClick2 with its entry's key and then OwnTabClose with "Y_5", so this screen's tab is closed
 * after the chosen one is opened.
 */
using GrapeCity.ActiveReports.Document.Section;
using Google.Apis.Calendar.v3.Data;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using Infragistics.Controls.Charts;
using Infragistics.Documents.Report.Document;
using Infragistics.Documents.Report.Document.Table;
using Infragistics.Documents.Report.Text;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using PeldeRel.Common;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Commands;
using Newtonsoft.Json.Linq;
using Prism.Services;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class Y_5ViewModel : ViewModelBase
    {
        /// <summary>
        /// These fields are reassigned every time the matching getter runs, so each holds only the
        /// most recently built command.
        /// </summary>
        private ICommand _openTabCommand1;
        private ICommand _openTabCommand2;
        private ICommand _openTabCommand3;
        private ICommand _openTabCommand4;

        /// <summary>
        /// 非表示・表示のプロパティ
        /// </summary>
        private bool _isVisible_Y_5_1 = true;
        /// <summary>
        /// The true defaults apply only until the constructor replaces them with the authority
        /// check results.
        /// </summary>
        private bool _isVisible_Y_5_2 = true;
        private bool _isVisible_Y_5_3 = true;
        private bool _isVisible_Y_5_4 = true;
        #region プロパティ

        public Y_5ViewModel()
        {
            // Dispatcher.CurrentDispatcher gives the dispatcher of the thread running this
            // constructor, so the view model should be built on the UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Assigning through the property rather than the field means a notification is raised
            // only when the check returns false, since the backing field already starts at true.
            IsVisible_Y_5_1 = PeldeRel.Helpers.ControlAuthority.IsValidityControl("Y_5_1");
            IsVisible_Y_5_2 = PeldeRel.Helpers.ControlAuthority.IsValidityControl("Y_5_2");
            IsVisible_Y_5_3 = PeldeRel.Helpers.ControlAuthority.IsValidityControl("Y_5_3");
            IsVisible_Y_5_4 = PeldeRel.Helpers.ControlAuthority.IsValidityControl("Y_5_4");
        }
        /// <summary>
        /// 非表示と表示のセットを行います
        /// </summary>
        public bool IsVisible_Y_5_1
        {
            get
            {
                return _isVisible_Y_5_1;
            }
            set
            {
                // Skipping equal values avoids a redundant PropertyChanged event.
                if (_isVisible_Y_5_1 == value)
                    return;

                _isVisible_Y_5_1 = value;
                
                // The string must match the property name exactly, or bound views will not
                // refresh.
                RaisePropertyChanged("IsVisible_Y_5_1");
            }
        }
        public bool IsVisible_Y_5_2
        {
            get
            {
                return _isVisible_Y_5_2;
            }
            set
            {
                if (_isVisible_Y_5_2 == value)
                    return;

                _isVisible_Y_5_2 = value;

                // Same equality guard and notification as IsVisible_Y_5_1, keyed to
                // "IsVisible_Y_5_2".
                RaisePropertyChanged("IsVisible_Y_5_2");
            }
        }
        public bool IsVisible_Y_5_3
        {
            get
            {
                return _isVisible_Y_5_3;
            }
            set
            {
                if (_isVisible_Y_5_3 == value)
                    return;

                _isVisible_Y_5_3 = value;

                // Notifies bindings on IsVisible_Y_5_3 only after a real change.
                RaisePropertyChanged("IsVisible_Y_5_3");
            }
        }
        public bool IsVisible_Y_5_4
        {
            get
            {
                return _isVisible_Y_5_4;
            }
            set
            {
                if (_isVisible_Y_5_4 == value)
                    return;

                _isVisible_Y_5_4 = value;

                // Notifies bindings on IsVisible_Y_5_4 only after a real change.
                RaisePropertyChanged("IsVisible_Y_5_4");
            }
        }

        #endregion
        /// <summary>
        /// タブ
        /// </summary>
        public ICommand OpenTabCommand1
        {
            get
            {
                // A new ViewModelCommand is built on every read of this property, so two bindings
                // reading it get different instances that run the same action.
                _openTabCommand1 = new ViewModelCommand(() =>
                {
                    OpenClick2("Y_5_1");
                    // The close call comes after the open call, so the target tab is requested
                    // before this tab is closed.
                    OwnTabClose("Y_5");
                });
                return _openTabCommand1;
            }
        }
        /// <summary>
        /// タブ
        /// </summary>
        public ICommand OpenTabCommand2
        {
            get
            {
                _openTabCommand2 = new ViewModelCommand(() =>
                {
                    // Opens the screen keyed "Y_5_2", then closes this tab.
                    OpenClick2("Y_5_2");
                    OwnTabClose("Y_5");
                });
                return _openTabCommand2;
            }
        }
        /// <summary>
        /// タブ
        /// </summary>
        public ICommand OpenTabCommand3
        {
            get
            {
                _openTabCommand3 = new ViewModelCommand(() =>
                {
                    // Opens the screen keyed "Y_5_3", then closes this tab.
                    OpenClick2("Y_5_3");
                    OwnTabClose("Y_5");
                });
                return _openTabCommand3;
            }
        }
        /// <summary>
        /// タブ
        /// </summary>
        public ICommand OpenTabCommand4
        {
            get
            {
                _openTabCommand4 = new ViewModelCommand(() =>
                {
                    // Opens the screen keyed "Y_5_4", then closes this tab.
                    OpenClick2("Y_5_4");
                    OwnTabClose("Y_5");
                });
                return _openTabCommand4;
            }
        }
    }
}

/*
 * Backs a selection screen with four boolean options: Billing, AccountsReceivable, Payment and
 * AccountsPayable. Setting any option enables the next button. SelectCommand turns the chosen
 * option into a page key stored in NextHtml. OpenTabCommand then opens that page and closes the
 * "Y_2" tab. Permission checks run once in the constructor and feed the IsEnabled_ flags the view
 * binds to. SelectCommand must run before OpenTabCommand, because OpenTabCommand reads NextHtml as
 * it stands when it executes.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Livet.Commands;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using System.Windows.Controls;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_2_2
    /// </summary>
    public class Y_2_2ViewModel : ViewModelBase
    {
        public Y_2_2ViewModel()
        {
            // Keeps the dispatcher of the thread that constructs this view model in
            // CurrentDispatcher.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Only options 3 and 4 are permission-checked here; options 1 and 2 keep their field
            // default of true.
            IsEnabled_Y_2_2_3 = ControlAuthority.IsValidityControl("Y_2_2_3");
            IsEnabled_Y_2_2_4 = ControlAuthority.IsValidityControl("Y_2_2_4");

        }

        public override void Initialize()
        {
        }


        /// <summary>
        /// Drives the next button: it starts false, and in this class it is only ever set to true,
        /// by the option setters.
        /// </summary>
        private bool _isNextEnabled = false;
        public bool isNextEnabled
        {
            get { return _isNextEnabled; }
            set
            {
                _isNextEnabled = value;
                this.RaisePropertyChanged("isNextEnabled");
            }
        }
        private bool _isEnabled_Y_2_2_1 = true;
        private bool _isEnabled_Y_2_2_2 = true;
        private bool _isEnabled_Y_2_2_3 = true;
        private bool _isEnabled_Y_2_2_4 = true;
        #region SelectCommand
        private ViewModelCommand _SelectCommand;

        public ViewModelCommand SelectCommand
        {
            get
            {
                // Created once on first read and cached for later reads.
                if (_SelectCommand == null)
                {
                    _SelectCommand = new ViewModelCommand(new Action(() =>
                    {
                        // Options are tested in this order and the first true one wins, e.g.
                        // Billing and Payment both true gives "Y_2_2_1". If none is true, NextHtml
                        // keeps its previous value, which is null on a fresh instance.
                        if (Billing) {
                            NextHtml = "Y_2_2_1";
                        } else if (AccountsReceivable) {
                            NextHtml = "Y_2_2_2";
                        } else if (Payment) {
                            NextHtml = "Y_2_2_3";
                        } else if (AccountsPayable) {
                            NextHtml = "Y_2_2_4";
                        }
                        return;
                    }
                    ));
                }
                return _SelectCommand;
            }
        }

        #endregion

        private bool _Billing = false;
        public bool Billing
        {
            get {return _Billing;}
            set {
                _Billing = value;
                // Any assignment, including false, sets isNextEnabled to true; the other three
                // option setters behave the same way.
                isNextEnabled = true;
                this.RaisePropertyChanged("Billing");
            }
        }
        private bool _AccountsReceivable = false;
        public bool AccountsReceivable
        {
            get {return _AccountsReceivable;}
            set {
                _AccountsReceivable = value;
                isNextEnabled = true;
                this.RaisePropertyChanged("AccountsReceivable");
            }
        }
        private bool _Payment = false;
        public bool Payment
        {
            get {return _Payment;}
            set {
                _Payment = value;
                isNextEnabled = true;
                this.RaisePropertyChanged("Payment");
            }
        }
        private bool _AccountsPayable = false;
        public bool AccountsPayable
        {
            get {return _AccountsPayable;}
            set {
                _AccountsPayable = value;
                isNextEnabled = true;
                this.RaisePropertyChanged("AccountsPayable");
            }
        }
        /// <summary>
        /// Holds the page key written by SelectCommand and read by OpenTabCommand.
        /// </summary>
        private string _NextHtml;
        public string NextHtml
        {
            get {return _NextHtml;}
            set {
                _NextHtml = value;
                this.RaisePropertyChanged("NextHtml");
            }
        }

        #region OpenTabCommand
        private ViewModelCommand _openTabCommand;

        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // A new command is built on every read of this property; it opens the page named
                // by NextHtml first and then closes the "Y_2" tab.
                _openTabCommand = new ViewModelCommand(new Action(() => {
                    OpenClick2(NextHtml);
                    OwnTabClose("Y_2");
                }));
                return _openTabCommand;
            }
        }
        #endregion

        public bool IsEnabled_Y_2_2_1
        {
            get { return _isEnabled_Y_2_2_1; }
            set
            {
                // Raises a notification only on an actual change; the other IsEnabled_ properties
                // follow the same pattern.
                if (_isEnabled_Y_2_2_1 != value)
                {
                    _isEnabled_Y_2_2_1 = value;
                    RaisePropertyChanged("IsEnabled_Y_2_2_1");
                }
            }
        }

        public bool IsEnabled_Y_2_2_2
        {
            get { return _isEnabled_Y_2_2_2; }
            set
            {
                if (_isEnabled_Y_2_2_2 != value)
                {
                    _isEnabled_Y_2_2_2 = value;
                    RaisePropertyChanged("IsEnabled_Y_2_2_2");
                }
            }
        }

        public bool IsEnabled_Y_2_2_3
        {
            get { return _isEnabled_Y_2_2_3; }
            set
            {
                if (_isEnabled_Y_2_2_3 != value)
                {
                    _isEnabled_Y_2_2_3 = value;
                    RaisePropertyChanged("IsEnabled_Y_2_2_3");
                }
            }
        }

        public bool IsEnabled_Y_2_2_4
        {
            get { return _isEnabled_Y_2_2_4; }
            set
            {
                if (_isEnabled_Y_2_2_4 != value)
                {
                    _isEnabled_Y_2_2_4 = value;
                    RaisePropertyChanged("IsEnabled_Y_2_2_4");
                }
            }
        }
    }
}

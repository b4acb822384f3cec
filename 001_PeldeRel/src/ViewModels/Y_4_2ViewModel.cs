/*
 * Backs a view that offers six yes/no options, Y_4_2_1 to Y_4_2_6, and then opens a follow-up
 * page. Assigning any option turns on isNextEnabled. SelectCommand copies the name of the first
 * true option into NextHtml, and OpenTabCommand passes NextHtml to OpenClick2 and then calls
 * OwnTabClose("Y_4"). SelectCommand must therefore run before OpenTabCommand, because NextHtml
 * stays null until a selection is recorded.
 */
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Properties;
using PeldeRel.Views;
using Livet.Commands;
using System;
using System.Windows;
using System.Windows.Threading;
using NLog;

namespace PeldeRel.ViewModels
{
    public class Y_4_2ViewModel : ViewModelBase

	{
        public Y_4_2ViewModel()
        {
            // Captures the dispatcher of the thread that constructs this view model.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }

		public override void Initialize()
		{
		}

        private Boolean _isNextEnabled = false;
        public Boolean isNextEnabled
        {
            get { return (_isNextEnabled); }
            set
            {
                // Skips the notification when the value is unchanged. Nothing in this class sets
                // the flag back to false.
                if (object.Equals(_isNextEnabled, value))
                    return;
                _isNextEnabled = value;
                RaisePropertyChanged("isNextEnabled");
            }
        }

        private ViewModelCommand _SelectCommand;
        public ViewModelCommand SelectCommand
        {
            get
            {
                // Built on first access and reused afterwards.
                if (_SelectCommand == null)
                {
                    _SelectCommand = new ViewModelCommand(() =>
                    {
                        // Checks run in order, so the lowest-numbered true option wins: with
                        // Y_4_2_2 and Y_4_2_5 both true, NextHtml becomes "Y_4_2_2". If no option
                        // is true, NextHtml keeps its previous value.
                        if (Y_4_2_1) { NextHtml = "Y_4_2_1"; }
                        else if (Y_4_2_2) { NextHtml = "Y_4_2_2"; }
                        else if (Y_4_2_3) { NextHtml = "Y_4_2_3"; }
                        else if (Y_4_2_4) { NextHtml = "Y_4_2_4"; }
                        else if (Y_4_2_5) { NextHtml = "Y_4_2_5"; }
                        else if (Y_4_2_6) { NextHtml = "Y_4_2_6"; }
                        return;
                    });
                }
                return _SelectCommand;
            }
        }


        private Boolean _Y_4_2_1 = false;
        public Boolean Y_4_2_1
        {
            get { return (_Y_4_2_1); }
            set
            {
                // There is no equality check, so every assignment raises PropertyChanged. Even
                // assigning false sets isNextEnabled to true. The other five options behave the
                // same way.
                _Y_4_2_1 = value;
                isNextEnabled = true;
                RaisePropertyChanged("Y_4_2_1");
            }
        }
        private Boolean _Y_4_2_2 = false;
        public Boolean Y_4_2_2
        {
            get { return (_Y_4_2_2); }
            set
            {
                _Y_4_2_2 = value;
                isNextEnabled = true;
                RaisePropertyChanged("Y_4_2_2");
            }
        }
        private Boolean _Y_4_2_3 = false;
        public Boolean Y_4_2_3
        {
            get { return (_Y_4_2_3); }
            set
            {
                _Y_4_2_3 = value;
                isNextEnabled = true;
                RaisePropertyChanged("Y_4_2_3");
            }
        }
        private Boolean _Y_4_2_4 = false;
        public Boolean Y_4_2_4
        {
            get { return (_Y_4_2_4); }
            set
            {
                _Y_4_2_4 = value;
                isNextEnabled = true;
                RaisePropertyChanged("Y_4_2_4");
            }
        }
        private Boolean _Y_4_2_5 = false;
        public Boolean Y_4_2_5
        {
            get { return (_Y_4_2_5); }
            set
            {
                _Y_4_2_5 = value;
                isNextEnabled = true;
                RaisePropertyChanged("Y_4_2_5");
            }
        }
        private Boolean _Y_4_2_6 = false;
        public Boolean Y_4_2_6
        {
            get { return (_Y_4_2_6); }
            set
            {
                _Y_4_2_6 = value;
                isNextEnabled = true;
                RaisePropertyChanged("Y_4_2_6");
            }
        }

        private String _NextHtml;
        public String NextHtml
        {
            get { return (_NextHtml); }
            set
            {
                _NextHtml = value as String;
                RaisePropertyChanged("NextHtml");
            }
        }

        #region OpenTabCommand
        private ViewModelCommand _openTabCommand;
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // A new command is created on each read of the property.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    // NextHtml is read when the command runs, so it reflects the latest
                    // SelectCommand result. The tab named "Y_4" is closed only after OpenClick2
                    // returns.
                    OpenClick2(NextHtml);
                    OwnTabClose("Y_4");
                });
                return _openTabCommand;
            }
        }
        #endregion // OpenTabCommand

    }
}

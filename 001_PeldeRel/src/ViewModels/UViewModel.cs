/*
 * View model for a screen with three sections, U_1 to U_3, whose visibility flags are set once
 * from Helpers.ControlAuthority checks when it is constructed. Two cached commands open dialogs by
 * raising Livet transition messages, each carrying a new child view model. A tab command calls
 * OpenClick2 for "U_1" and then OwnTabClose for "U". Changing IsVisible_U_3 also recomputes
 * IsVisibleMask_U_3.
 */
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Windows;
using PeldeRel.ViewModels;
using PeldeRel.Models;
using PeldeRel.Infrastructures;
using Microsoft.VisualBasic;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    internal class UViewModel : ViewModelBase
    {
        private ViewModelCommand _openDialog2Command;
        private ViewModelCommand _openDialog3Command;
        private ViewModelCommand _openTabCommand;

        /// <summary>
        /// No logger is cached in a field, so each read asks NLog's LogManager for the current
        /// class logger.
        /// </summary>
        public NLog.Logger Logger { get { return NLog.LogManager.GetCurrentClassLogger(); } }

        /// <summary>
        /// The three visibility flags start true, so the constructor's setters raise change
        /// notifications only for a section that turns out hidden.
        /// </summary>
        private bool _isVisible_U_1 = true;
        private bool _isVisible_U_2 = true;
        private bool _isVisible_U_3 = true;
        /// <summary>
        /// Starts false, so the mask stays off unless IsVisible_U_3 is actually changed to false.
        /// </summary>
        private bool _isVisibleMask_U_3;


        public UViewModel()
        {
            // Keeps the dispatcher of the thread that builds this view model.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // U_1 is visible only when both the validity check and the read-only check pass, while
            // U_2 and U_3 need only the validity check.
            IsVisible_U_1 = Helpers.ControlAuthority.IsValidityControl("U_1") && Helpers.ControlAuthority.IsReadOnlyControl("U_1");
            IsVisible_U_2 = Helpers.ControlAuthority.IsValidityControl("U_2");
            IsVisible_U_3 = Helpers.ControlAuthority.IsValidityControl("U_3");
        }

        public ViewModelCommand OpenDialog2Command
        {
            get
            {
                if (this._openDialog2Command == null)
                {
                    // The command is built on first access and reused on later reads.
                    this._openDialog2Command = new ViewModelCommand(this.OpenDialog2Window);
                }
                return this._openDialog2Command;
            }
        }

        public void OpenDialog2Window()
        {
            // The using block disposes the dialog view model as soon as Raise returns.
            using (var vm = new U_2ViewModel())
            {
                Messenger.Raise(new TransitionMessage(vm, nameof(OpenDialog2Command)));
            }
        }


        public ViewModelCommand OpenDialog3Command
        {
            get
            {
                if (this._openDialog3Command == null)
                {
                    this._openDialog3Command = new ViewModelCommand(this.OpenDialog3Window);
                }
                return this._openDialog3Command;
            }
        }

        public void OpenDialog3Window()
        {
            using (var vm = new U_3ViewModel())
            {
                Messenger.Raise(new TransitionMessage(vm, nameof(OpenDialog3Command)));
            }
        }

        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // A new command is built on every read, unlike the dialog commands. It opens U_1
                // first and only then closes this tab.
                this._openTabCommand = new ViewModelCommand(
                    delegate
                    {
                        OpenClick2("U_1");
                        OwnTabClose("U");
                    }
                );
                return this._openTabCommand;
            }
        }

        public bool IsVisible_U_1
        {
            get
            {
                return _isVisible_U_1;
            }
            set
            {
                // Assigning the same value returns early, so no PropertyChanged is raised.
                if (_isVisible_U_1 == value)
                {
                    return;
                }
                _isVisible_U_1 = value;
                RaisePropertyChanged(nameof(IsVisible_U_1));
            }
        }

        public bool IsVisible_U_2
        {
            get
            {
                return _isVisible_U_2;
            }
            set
            {
                if (_isVisible_U_2 == value)
                {
                    return;
                }
                _isVisible_U_2 = value;
                RaisePropertyChanged(nameof(IsVisible_U_2));
            }
        }
        public bool IsVisible_U_3
        {
            get
            {
                return _isVisible_U_3;
            }
            set
            {
                if (_isVisible_U_3 == value)
                {
                    return;
                }
                _isVisible_U_3 = value;
                // The mask is the inverse of visibility. For example, false gives a mask of true,
                // unless IsProfessionalPlan holds, which forces it back to false. The mask's own
                // notification fires before the one for IsVisible_U_3.
                IsVisibleMask_U_3 = !_isVisible_U_3;
                if (IsVisibleMask_U_3 && Helpers.ControlAuthority.IsProfessionalPlan())
                {
                    IsVisibleMask_U_3 = false;
                }
                RaisePropertyChanged(nameof(IsVisible_U_3));
            }
        }

        public bool IsVisibleMask_U_3
        {
            get
            {
                return _isVisibleMask_U_3;
            }
            set
            {
                if (_isVisibleMask_U_3 == value)
                {
                    return;
                }
                _isVisibleMask_U_3 = value;
                RaisePropertyChanged(nameof(IsVisibleMask_U_3));
            }
        }

    }
}

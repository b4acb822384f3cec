/*
 * Exposes one command whose execution passes its parameter to RegistClosing, and records the
 * constructing thread's dispatcher.
 */
using PeldeRel.Infrastructures;
using System.Windows.Threading;
using System.Windows.Input;


namespace PeldeRel.ViewModels
{
    public class ClosingDateControlModel : ViewModelBase
    {
        private ICommand _closingCommand;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ClosingDateControlModel()
        {
            // Dispatcher.CurrentDispatcher returns the calling thread's dispatcher, so
            // constructing this on the UI thread captures the UI dispatcher.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }

        public ICommand ClosingCommand
        {
            get
            {
                // The command is built on first read and then reused, so every binding gets the
                // same instance.
                if (_closingCommand == null)
                {
                    this._closingCommand = new RelayCommand<object>(this.RegistClosing);
                }
                return this._closingCommand;
            }
        }

        public void RegistClosing(object obj)
        {


        }

    }
}

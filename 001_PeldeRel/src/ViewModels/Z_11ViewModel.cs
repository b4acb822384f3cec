/*
 * Defines a dialog view model with an empty constructor, so all of its behavior comes from
 * DialogViewModelBase.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class Z_11ViewModel : DialogViewModelBase
    {
        public Z_11ViewModel()
        {
        }
    }
}

/*
 * View model of the report viewer window; its only logic captures the dispatcher of the creating
 * thread into CurrentDispatcher, which is inherited from ViewModelBase.
 */
using System.Windows.Threading;

using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.EventListeners;
using Livet.Messaging.Windows;

using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using PeldeRel.Models.Conditions;
using PeldeRel.Infrastructures;


namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 帳票ビューワWindowのビューモデルクラスです。
    /// </summary>
    public class rptViewerViewModel : ViewModelBase
    {

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public rptViewerViewModel()
        {
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }
        #endregion
    }
}

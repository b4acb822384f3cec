/*
 * A navigation view model: it sets which of its buttons are visible or enabled from
 * ControlAuthority, then opens other screens as tabs and closes its own tab. Each navigation
 * writes a target name into the shared openParam and builds the view type and view model type by
 * reflection from that name. It passes the constructor arguments that target needs, sets the
 * view's DataContext, opens the tab through OpenTabWithParam and finally calls OwnTabClose with
 * "F". Project search chains two dialogs, a project picker and a slip list, and opens F_3 only
 * when both return OK.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GrapeCity.ActiveReports;
using System.Windows;
using System.Reflection;
using Google.Apis.Drive.v3.Data;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
using Spire.Pdf;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Infragistics.Windows.Editors;
using System.Diagnostics.Eventing.Reader;
using Infragistics.Windows.DataPresenter.Events;
using Point = System.Windows.Point;

/// <summary>
/// 新規購入伺い作成ViewModel
/// </summary>
namespace PeldeRel.ViewModels
{
    /// <summary>
    /// openParam is shared by every navigation method here, and each one overwrites its windowName
    /// before use, so no method depends on the value another left behind.
    /// </summary>
    public class FViewModel : ViewModelBase
    {
        /// <summary>
        /// 自身WindowID
        /// </summary>
        private const string myWindowName = "F";
        /// <summary>
        /// 次画面WindowID
        /// </summary>
        private const string nextWindowName = "F_1";

        public FViewModel()
        {
            // Captures the dispatcher of the thread that builds this view model, which is the UI
            // thread when the view creates it.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Initialize runs first so openParam exists before any navigation method reads it.
            Initialize();
            IsVisible_F_1 = ControlAuthority.IsNewDataPurchase;
            IsVisible_F_3 = ControlAuthority.IsValidityControl("F_3");
            IsVisible_M_1 = ControlAuthority.IsReadOnlyControl("M_1");
            // M_4 is always hidden, unlike the other flags, which are decided by authority checks.
            IsVisible_M_4 = false;
            IsEnabled_F_1 = ControlAuthority.IsNewDataMakeControl;
            
        }
        /// <summary>
        /// Sets up openParam with no id and F_1 as the default target; any exception is logged and
        /// not rethrown.
        /// </summary>
        public override void Initialize()
        {   
            try
            {
                openParam = new OpenWindowParameter
                {
                    id = null,
                    windowName = nextWindowName
                };
            }
            catch (Exception e)
            {
                this.Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // The name is reset here because PurchasListSearch, OpenTabM1 or ProjectSearch may
            // have left F_3 or M_1 in the shared openParam.
            openParam.windowName = nextWindowName;
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            Type windowType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // The first argument is 0 for AddNew and 1 for any other return type. For AddNew the
            // array is {0, null, "F", null}; for any other it is {1, null, "F", null}.
            object[] parameters = { returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1, null, myWindowName, null };
            // The cast requires the resolved view to be F_1Window, so windowName must stay F_1
            // here or an InvalidCastException is thrown.
            var window = (F_1Window)Activator.CreateInstance(viewType);
            // Activator picks the view model constructor whose parameters fit this argument array.
            // If none fits, it throws, and this method has no catch, so the exception reaches the
            // caller.
            var wvm = Activator.CreateInstance(windowType, System.Reflection.BindingFlags.CreateInstance, null, parameters, null);
            window.DataContext = wvm;
            // This is the only OpenTabWithParam call in this class that passes false as the third
            // argument; the others pass true.
            OpenTabWithParam(openParam.windowName, window, false);

            // 親TabClose
            OwnTabClose(myWindowName);
        }

        /// <summary>
        /// 起票一覧ボタン
        /// </summary>
        private ViewModelCommand _openTabCommand;
        /// <summary>
        /// The command is created on first read and cached for later reads.
        /// </summary>
        public ViewModelCommand OpenTabCommand
        {
            get
            { return _openTabCommand ?? (_openTabCommand = new ViewModelCommand(PurchasListSearch)); }
        }
        /// <summary>
        /// Opens F_3 with an empty search condition, so the list starts with no project chosen.
        /// </summary>
        public void PurchasListSearch()
        {
            openParam.windowName = "F_3";
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            //案件ゼロで起動する購入一覧画面を起動(obj[]では起動できない模様のためここで個別に記述)
            Type windowType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            var PParam = new t_purchase_basesCondition();
            // A single condition argument selects a one-parameter F_3 view model constructor,
            // unlike ProjectSearch, which passes three arguments.
            object[] parameters = { PParam };
            var window = (F_3Window)Activator.CreateInstance(viewType);
            var wvm = Activator.CreateInstance(windowType, System.Reflection.BindingFlags.CreateInstance, null, parameters, null);
            window.DataContext = wvm;
            OpenTabWithParam(openParam.windowName, window, true);

            // There is no try/catch here, so a reflection or cast failure propagates, and the own
            // tab is not closed.
            OwnTabClose(myWindowName);

        }

        /// <summary>
        /// M_1画面オープンボタン
        /// </summary>
        public ViewModelCommand OpenTabM1Command
        {
            get
            {
                // Each read builds a new command and overwrites the field, unlike OpenTabCommand,
                // which caches its command.
                _openTabM1Command = new ViewModelCommand(OpenTabM1);
                return _openTabM1Command;
            }
        }
        private ViewModelCommand _openTabM1Command;
        /// <summary>
        /// MシートTab起動
        /// </summary>
        public void OpenTabM1()
        {
            // Any failure in type lookup, cast, construction or tab opening is logged, and
            // OwnTabClose is then skipped, so this tab stays open.
            try
            {
                //次画面オープン
                openParam.windowName = "M_1";
                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                Type windowType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                // The M_1 view model receives the Purchase member of its own BudgetControl type as
                // its only constructor argument.
                object[] parameters = { M_1ViewModel.BudgetControl.Purchase };
                var window = (M_1Window)Activator.CreateInstance(viewType);
                var wvm = Activator.CreateInstance(windowType, System.Reflection.BindingFlags.CreateInstance, null, parameters, null);
                window.DataContext = wvm;
                OpenTabWithParam(openParam.windowName, window, true);

                // 親TabClose
                OwnTabClose(myWindowName);
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// M_4画面オープンボタン
        /// </summary>
        private ViewModelCommand _openTabM4Command;
        public ViewModelCommand OpenTabM4Command
        {
            get
            {
                // Like OpenTabM1Command, this getter rebuilds the command on each read.
                _openTabM4Command = new ViewModelCommand(() =>
                {
                    //新規伺い
                    OpenClick2("M_4");

                    // 親TabClose
                    OwnTabClose(myWindowName);
                });
                return _openTabM4Command;
            }
        }


        /// <summary>
        /// All five flags follow one pattern: the setter returns early when the value is unchanged,
        /// so the binding is notified only on a real change. The initial true is overwritten by the
        /// constructor.
        /// </summary>
        private bool _IsVisible_F_1 = true;
        public bool IsVisible_F_1
        {
            get { return _IsVisible_F_1; }
            set
            {
                if (_IsVisible_F_1 == value) return;
                _IsVisible_F_1 = value;
                RaisePropertyChanged("IsVisible_F_1");
            }
        }
        /// <summary>
        /// Enables the F_1 button separately from its visibility; the constructor takes the value
        /// from IsNewDataMakeControl.
        /// </summary>
        private bool _isEnabled_F_1 = true;
        public bool IsEnabled_F_1
        {
            get { return _isEnabled_F_1; }
            set
            {
                if (_isEnabled_F_1 == value) return;
                _isEnabled_F_1 = value;
                RaisePropertyChanged("IsEnabled_F_1");
            }
        }
        private bool _IsVisible_F_3 = true;
        public bool IsVisible_F_3
        {
            get { return _IsVisible_F_3; }
            set
            {
                if (_IsVisible_F_3 == value) return;
                _IsVisible_F_3 = value;
                RaisePropertyChanged("IsVisible_F_3");
            }
        }

        private bool _IsVisible_M_1 = true;
        public bool IsVisible_M_1
        {
            get { return _IsVisible_M_1; }
            set
            {
                if (_IsVisible_M_1 == value) return;
                _IsVisible_M_1 = value;
                RaisePropertyChanged("IsVisible_M_1");
            }
        }
        private bool _IsVisible_M_4 = true;
        public bool IsVisible_M_4
        {
            get { return _IsVisible_M_4; }
            set
            {
                if (_IsVisible_M_4 == value) return;
                _IsVisible_M_4 = value;
                RaisePropertyChanged("IsVisible_M_4");
            }
        }


        /// <summary>
        /// 案件検索ボタン
        /// </summary>
        private ViewModelCommand _projectSearchCommand;
        public ViewModelCommand ProjectSearchCommand
        {
            get
            {
                // The can-execute delegate ties the button's enabled state to the F_1_1 authority
                // check.
                return _projectSearchCommand ?? (_projectSearchCommand = new ViewModelCommand(() =>
                {
                    // While IsBusy is true, executing the command does nothing.
                    if (IsBusy)
                        return;

                    ProjectSearch();
                }, IsCanControlCheckF_1_1));
            }
        }
        /// <summary>
        /// 権限チェック
        /// </summary>
        private Boolean IsCanControlCheckF_1_1()
        {
            // 表示ならtrue、非表示ならfalse
            return ControlAuthority.IsReadOnlyControl("F_1_1");
        }
        /// <summary>
        /// 案件検索を開く
        /// </summary>
        public void ProjectSearch()
        {
            // The operation is logged before the picker opens, so it is recorded even when the
            // user makes no choice.
            AddOperationLog(myWindowName, "Search", FormTitle + "案件検索");
            // The picker gets an empty project condition, 0, and single-open mode; the using block
            // disposes it after its result has been read.
            using (var vm = new Z_3_1ViewModel(new t_project_basesCondition(), 0, (int)Z_3_1WindowControl.シングルオープン))
            {
                // ReturnModel is read straight after Raise, so this code relies on the view
                // showing the picker modally and returning only once it is closed.
                this.Messenger.Raise(new TransitionMessage(vm, "ProjectSearchCommand"));
                // Only OK leads further; NoChoice and any other code end the method without
                // navigating.
                switch (vm.ReturnModel.ReturnCode)
                {
                    case (int)Z_3_1ViewModel.ReturnCode.NoChoice:
                        {
                            break;
                        }
                    case (int)Z_3_1ViewModel.ReturnCode.OK:
                        {
                            t_project_bases tpb = (t_project_bases)vm.ReturnModel.DataClass;
                            // A null project is ignored even when the picker reports OK.
                            if (!object.Equals(tpb, null))
                            {
                                // F_1_2画面(起票一覧)の呼び出し
                                var pList = new List<t_project_bases>();
                                // The slip list dialog takes a list, here holding only the chosen
                                // project.
                                pList.Add(tpb);

                                using (var contextF1 = new F_1_2ViewModel(pList))
                                {
                                    this.Messenger.Raise(new TransitionMessage(contextF1, "CostOrderOpenCommand"));
                                    switch (contextF1.ReturnModel.ReturnCode)
                                    {
                                        case (int)F_1_2ViewModel.ReturnCode.NoChoice:
                                            {
                                                break;
                                            }
                                        case (int)F_1_2ViewModel.ReturnCode.OK:
                                            {
                                                // The slip list returns its selected rows as the
                                                // dialog's data class.
                                                var selectEditDatas = (List<ProjectSlipCostDetailsOrder>)contextF1.ReturnModel.DataClass;


                                                openParam.windowName = "F_3";

                                                // The id, code and name of the chosen project become
                                                // the filter for F_3.
                                                int? Pid = tpb.id;
                                                string Pcode = tpb.project_code;
                                                string PName = tpb.project_name;

                                                try
                                                {
                                                    Type windowType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                                                    Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                                                    var PParam = new t_purchase_basesCondition();
                                                    PParam.t_project_base_id = Pid;
                                                    PParam.project_code = Pcode;
                                                    PParam.project_name = PName;
                                                    // order_status is set to true in the filter passed
                                                    // to the F_3 list.
                                                    PParam.order_status = true;
                                                    // Three arguments (1, the filter, and this window's
                                                    // name "F") select a different F_3 view model
                                                    // constructor from the one PurchasListSearch uses.
                                                    object[] parameters = { 1, PParam, "F" };
                                                    var window = (F_3Window)Activator.CreateInstance(viewType);
                                                    var wvm = Activator.CreateInstance(windowType, System.Reflection.BindingFlags.CreateInstance, null, parameters, null);
                                                    window.DataContext = wvm;
                                                    // Unlike the other calls in this class, this one
                                                    // passes two more arguments, null and an empty
                                                    // string.
                                                    OpenTabWithParam(openParam.windowName, window, true, null, "");

                                                    // 親TabClose
                                                    OwnTabClose(myWindowName);
                                                }
                                                catch (Exception e)
                                                {
                                                    // On failure the error is logged and the own tab is
                                                    // left open, because OwnTabClose is skipped.
                                                    this.Logger.Error(e.StackTrace + ":" + e.Message);
                                                }
                                                break;
                                            }
                                    }
                                }
                            }
                            // Leaves the OK case once navigation has been tried or skipped,
                            // whatever the slip list returned.
                            break;
                        }
                }
            }
        }
    }
}

/*
 * Drives a menu screen named "C" that leads to three other screens and to a fourth whose button is
 * hidden by default. Initialize reads ControlAuthority once to decide which buttons are visible or
 * enabled, and the bound boolean properties notify the view only when a value really changes. Each
 * reflection-based navigation method writes a target name into the shared openParam, resolves
 * "<name>ViewModel" and "<name>Window" types, builds the view with its view model as DataContext,
 * opens it as a tab and then closes this screen's own tab. M_4 is reached through OpenClick2
 * instead of that reflection path.
 */
using System;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Properties;
using PeldeRel.Views;
using Livet.Commands;
using Prism.Commands;
using System.Diagnostics;
using Livet.Messaging;
using PeldeRel.Service;
using Newtonsoft.Json;
using System.Windows.Threading;
using PeldeRel.Models.Common;
using System.Security.AccessControl;
using System.Runtime.CompilerServices;

namespace PeldeRel.ViewModels
{
    public class CViewModel : ViewModelBase
    {
        /// <summary>
        /// Passed to OwnTabClose so the menu removes its own tab after navigating, and handed to
        /// the C_1 view model as its third constructor argument.
        /// </summary>
        const string myWindowName = "C";  //自分のウインドウ名
        const string nextWindowName = "C_1";  //次のウインドウ名
        const string listWindowName = "C_3";  //一覧画面のウインドウ名

        /// <summary>
        /// Cached by ProjectListCommand on first read, while the M1 and M4 fields are overwritten
        /// with a new command on every read of their properties.
        /// </summary>
        private ViewModelCommand _projectListCommand;
        private ViewModelCommand _openTabM1Command;
        private ViewModelCommand _openTabM4Command;

        #region  表示/非表示コントロール

        // システム上表示可能か
        private bool _isVisible_C_1 = true;
        /// <summary>
        /// All flags start true so buttons show until Initialize replaces them with the authority
        /// results; if Initialize fails partway, the flags it has not reached keep true.
        /// </summary>
        private bool _isEnabled_C_1 = true;
        private bool _isVisible_C_3 = true;
        private bool _isVisible_M_1 = true;
        private bool _isVisible_M_4 = true;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CViewModel()
        {
            // Captures the dispatcher of the thread that creates the view model before
            // initialization runs.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // Any exception here is logged and swallowed, so construction does not fail because of
            // a permission lookup; openParam and the flags set before the failure keep their new
            // values.
            try
            {
                //新規の開くパラメータを初期化
                openParam = new OpenWindowParameter
                {
                    id = null
                    // 新規画面名セット
                    , windowName = nextWindowName
                };

                //　共通部
                IsVisible_C_1 = ControlAuthority.IsNewDataProject;
                // プロジェクト一覧
                IsVisible_C_3 = ControlAuthority.IsValidityControl("C_3");
                // プロジェクトマイナンバー確認
                IsVisible_M_1 = ControlAuthority.IsReadOnlyControl("M_1");
                // 業者様提出一覧
                IsVisible_M_4 = false;
                // Visibility and enabling of the C_1 button come from two different authority
                // checks, so the button can be shown yet disabled, for example with
                // IsNewDataProject true and IsNewDataMakeControl false.
                IsEnabled_C_1 = ControlAuthority.IsNewDataMakeControl;
            }
            catch (Exception e)
            {
                // Only the stack trace and message are logged; the user sees no message.
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// 新規 OverRide
        /// 遷移先に中一覧を持たない場合の上書き
        /// </summary>
        /// <param name="returnType">新規の場合は0、編集の場合は1</param>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // The name is set again here because ProjectListSearch and OpenTabM1 overwrite the
            // same shared openParam.windowName.
            openParam.windowName = nextWindowName;

            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            //Viewmodel名
            var viewModelName = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            //View名
            var viewName = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

            // The first argument is 0 for AddNew and 1 for any other ReturnType, the second is
            // null and the third names this screen; the C_1 view model needs a constructor
            // accepting these three arguments or CreateInstance throws MissingMethodException.
            object[] constructorParameter = { (returnType == SystemSettingEnum.ReturnType.AddNew) ? 0 : 1, null, myWindowName };
            // Type.GetType without an assembly name only finds types in the calling assembly or
            // the core library; if it returns null, CreateInstance throws before any tab is
            // opened.
            C_1Window view = (C_1Window)Activator.CreateInstance(viewName);
            object viewModel = Activator.CreateInstance(viewModelName, System.Reflection.BindingFlags.CreateInstance, null, constructorParameter, null);
            view.DataContext = viewModel;

            // The new tab is opened before the own tab is closed, so an exception while building
            // the view leaves the menu open; in this method that exception propagates to the
            // caller.
            OpenTabWithParam(openParam.windowName, view);
            OwnTabClose(myWindowName);
        }

        public ViewModelCommand ProjectListCommand
        {
            get
            {
                if (_projectListCommand == null)
                {
                    _projectListCommand = new ViewModelCommand(ProjectListSearch);
                }
                return _projectListCommand;
            }
        }

        /// <summary>
        /// 検索
        /// </summary>
        public void ProjectListSearch()
        {
            openParam.windowName = listWindowName;

            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            //Viewmodel名
            var viewModelName = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            //View名
            var viewName = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // The list view model starts from a new, empty condition object on each call.
            t_project_basesCondition searchCondition = new t_project_basesCondition();
            object[] constructorParameter = { searchCondition };
            C_3Window view = (C_3Window)Activator.CreateInstance(viewName);
            object viewModel = Activator.CreateInstance(viewModelName, System.Reflection.BindingFlags.CreateInstance, null, constructorParameter, null);
            view.DataContext = viewModel;

            OpenTabWithParam(openParam.windowName, view, true);
            OwnTabClose(myWindowName);
        }

        public ViewModelCommand OpenTabM1Command
        {
            get
            {
                _openTabM1Command = new Livet.Commands.ViewModelCommand(OpenTabM1);
                return _openTabM1Command;
            }
        }

        /// <summary>
        /// 個別遷移
        /// </summary>
        public void OpenTabM1()
        {
            // Errors while resolving or constructing M_1 are logged and swallowed, and because
            // OwnTabClose comes last the menu tab stays open in that case.
            try
            {
                openParam.windowName = "M_1";
                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                //Viewmodel名
                var viewModelName = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                //View名
                var viewName = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // The only constructor argument is the Project held by the static
                // M_1ViewModel.BudgetControl, so M_1 opens with whatever project that shared
                // object holds at click time.
                object[] constructorParameter = { M_1ViewModel.BudgetControl.Project };
                M_1Window view = (M_1Window)Activator.CreateInstance(viewName);
                object viewModel = Activator.CreateInstance(viewModelName, System.Reflection.BindingFlags.CreateInstance, null, constructorParameter, null);
                view.DataContext = viewModel;

                OpenTabWithParam(openParam.windowName, view, true);
                OwnTabClose(myWindowName);
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        public ViewModelCommand OpenTabM4Command
        {
            get
            {
                // M_4 is opened by name through OpenClick2, without changing openParam or using
                // reflection in this class.
                _openTabM4Command = new Livet.Commands.ViewModelCommand(() =>
                    {
                        //ボタンを押した際のタブのクローズ
                        OpenClick2("M_4");
                        // The literal "C" is the same value as myWindowName.
                        OwnTabClose("C");
                    });
                return _openTabM4Command;
            }
        }

        /// <summary>
        /// 新規データ生成可能か
        /// </summary>
        public bool IsVisible_C_1
        {
            get { return this._isVisible_C_1; }
            set
            {
                // Returning early on equal values avoids raising PropertyChanged when Initialize
                // assigns the value a flag already holds.
                if (_isVisible_C_1 == value)
                {
                    return;
                }

                _isVisible_C_1 = value;
                RaisePropertyChanged(nameof(IsVisible_C_1));
            }
        }

        /// <summary>
        /// 新規データ生成可能か
        /// </summary>
        public bool IsEnabled_C_1
        {
            get { return this._isEnabled_C_1; }
            set
            {
                if (_isEnabled_C_1 == value)
                {
                    return;
                }

                _isEnabled_C_1 = value;
                RaisePropertyChanged(nameof(IsEnabled_C_1));
            }
        }

        public bool IsVisible_C_3
        {
            get { return this._isVisible_C_3; }
            set
            {
                if (_isVisible_C_3 == value)
                {
                    return;
                }

                _isVisible_C_3 = value;
                RaisePropertyChanged(nameof(IsVisible_C_3));
            }
        }

        public bool IsVisible_M_1
        {
            get { return this._isVisible_M_1; }
            set
            {
                if (_isVisible_M_1 == value)
                {
                    return;
                }

                _isVisible_M_1 = value;
                RaisePropertyChanged(nameof(IsVisible_M_1));
            }
        }

        public bool IsVisible_M_4
        {
            get { return this._isVisible_M_4; }
            set
            {
                if (_isVisible_M_4 == value)
                {
                    return;
                }

                _isVisible_M_4 = value;
                RaisePropertyChanged(nameof(IsVisible_M_4));
            }
        }
    }
}

/*
 * Drives the V branching window: two flags record which branch is selected, and IsNextFlag, true
 * when either is set, enables the next button. The open command closes this window, then either
 * builds the V_1 window and its view model by reflection and opens them as a tab, or calls
 * OpenClick2 with V_2_1. The constructor points openParam at V_1, and OpenNewParamTab derives both
 * type names from it.
 */
using System;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.EventListeners;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Infrastructures;
using PeldeRel.Enums;
using PeldeRel.Views;
using PeldeRel.Helpers;
using System.Windows.Threading;
using PeldeRel.Models.Conditions;

namespace PeldeRel.ViewModels
{
    public class VViewModel : ViewModelBase
    {
        #region private変数

        private bool _isNextFlag;
        private bool _checkedClientFlag;
        private bool _checkedSearchFlag;
        
        
        SystemSettingEnum.ReturnType returnType;

        #endregion

        #region Window名
        /// <summary>
        /// Passed as the last constructor argument of the view model that OpenNewParamTab creates.
        /// </summary>
        private const string myWindowName = "V"; // ウィンドウ名 No.1232
        #endregion

        #region ナビゲータウィンドウ
        /// <summary>
        /// Target of OpenNewParamTab through openParam, which the constructor sets.
        /// </summary>
        private const string _nameClient = "V_1";
        /// <summary>
        /// Passed to OpenClick2 when the client branch is not selected.
        /// </summary>
        private const string _nameSearch = "V_2_1";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public VViewModel()
        {
            // Captures the dispatcher of the thread that creates this view model.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Flags start false; the setters skip unchanged values, so these assignments raise no
            // notifications.
            this.IsNextFlag = false;
            this.CheckedClientFlag = false;
            this.CheckedSearchFlag = false;
            // OpenNewParamTab reads windowName from here, so it resolves V_1 types.
            openParam = new OpenWindowParameter
                {
                    id = null,
                    windowName = _nameClient
                };
        }
        #endregion

        #region 閉じるボタン
        ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand
                    ?? (_closeCommand = new ViewModelCommand(() =>
                    {
                        // Asks the view to close through a Livet window action message keyed
                        // Close.
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    }));
            }
        }
        #endregion

        #region 開くボタン
        ViewModelCommand _openTabCommand;
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                _openTabCommand = new ViewModelCommand(() =>
                {
                    // Closes this window first, then opens the next screen according to
                    // CheckedClientFlag.
                    this.Messenger.Raise(new Livet.Messaging.Windows.WindowActionMessage(Livet.Messaging.Windows.WindowAction.Close, "Close"));
                
                    // The client branch opens V_1 as a new-entry tab; otherwise V_2_1 opens
                    // through OpenClick2.
                    if (CheckedClientFlag == true)
                    {
                        OpenNewParamTab(SystemSettingEnum.ReturnType.AddNew);
                    }
                    else
                    {
                        OpenClick2(_nameSearch);
                    }
                });

                return _openTabCommand;
            }
        }

        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // Guards the type-name lookups below, which need a window name.
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            // 新規でViewModelとViewファイル生成
            Type typeViewModel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            // Type names are built by convention, e.g. V_1 gives PeldeRel.ViewModels.V_1ViewModel
            // and PeldeRel.Views.V_1Window; Type.GetType returns null when no such type is found.
            Type typeView = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

            // No2069
            object[] viewModelConstructorParam =
                {
                    returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1,
                    null,
                    myWindowName // No.1232 ウィンドウタイトル
                };
            // The created view must be a V_1Window, since the cast throws for any other type.
            V_1Window window = (V_1Window)Activator.CreateInstance(typeView);
            // The view model is built with three arguments: 0 for AddNew and 1 otherwise, then
            // null, then the name V, so its constructor must accept them.
            var viewModel = Activator.CreateInstance(typeViewModel,
                        System.Reflection.BindingFlags.CreateInstance,
                        null, viewModelConstructorParam, null);
            // The view model becomes the window's DataContext before the tab opens.
            window.DataContext = viewModel;

            OpenTabWithParam(
                openParam.windowName,
                window,
                false);
        }

        #endregion

        /// <summary>
        /// 次へボタンのEnabled切り替えフラグ
        /// </summary>
        public bool IsNextFlag
        {
            get { return _isNextFlag; }
            set
            {
                if (_isNextFlag == value)
                    return;
                _isNextFlag = value;
                RaisePropertyChanged("IsNextFlag");
            }
        }

        /// <summary>
        /// クライアントを選択しているかどうか
        /// </summary>
        public bool CheckedClientFlag
        {
            get { return _checkedClientFlag; }
            set
            {
                if (_checkedClientFlag == value)
                    return;
                _checkedClientFlag = value;
                this.RaisePropertyChanged("CheckedClientFlag");
                // Each real change to either flag recomputes IsNextFlag.
                changeNextButtonEnabled();
            }
        }

        /// <summary>
        /// 得意先を選択しているかどうか
        /// </summary>
        public bool CheckedSearchFlag
        {
            get { return _checkedSearchFlag; }
            set
            {
                if (_checkedSearchFlag == value)
                    return;
                _checkedSearchFlag = value;
                this.RaisePropertyChanged("CheckedSearchFlag");
                changeNextButtonEnabled();
            }
        }

        /// <summary>
        /// 分岐選択の結果から、次へボタンのEnabled切り替えをおこなう
        /// </summary>
        private void changeNextButtonEnabled()
        {
            // Next is enabled when either branch is selected, e.g. client false and search true
            // gives true; both false gives false.
            this.IsNextFlag = _checkedClientFlag || _checkedSearchFlag;
        }


    }
}

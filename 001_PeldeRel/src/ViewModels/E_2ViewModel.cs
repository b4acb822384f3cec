/*
 * Backs a dialog that picks between two follow-up screens. SelectCommand reads the Discreteness
 * and Consolidation radio flags, copies the matching window name into openParam, and raises
 * CanExecuteChanged on the open-tab command. IsCanExecuteOpenTabCheck reports true only once that
 * name is non-blank. OpenNewParamTab builds the view and view model for the name by reflection,
 * opens them as a tab and calls OwnTabClose("E"). Initialize, called from the constructor, resets
 * openParam and fills IsEnabled from ControlAuthority.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Threading;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    public class E_2ViewModel : Infrastructures.ViewModelBase
    {
        private const string myWindowName = "E_2";

        /// <summary>
        /// One slot per button. Slot 0 holds the E_3_1 state.
        /// </summary>
        public bool[] IsEnabled { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public E_2ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Runs the overridden Initialize, so openParam and IsEnabled are set before any
            // command can run.
            Initialize();
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        public override void Initialize()
        {
            // An empty window name keeps IsCanExecuteOpenTabCheck false until a selection is made.
            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = "",
            };
            // 各ボタンの活性非活性を取得設定
            IsEnabled = new bool[1];
            IsEnabled[0] = ControlAuthority.IsReadOnlyControl("E_3_1"); // 個別計上確定情報登録
        }

        #region SelectCommand
        private ViewModelCommand _SelectCommand;

        public ViewModelCommand SelectCommand
        {
            get
            {
                if (_SelectCommand == null)
                {
                    _SelectCommand = new ViewModelCommand(() =>
                    {
                        // Discreteness is checked first, so it wins if both flags are true. If
                        // neither is true, windowName keeps its previous value.
                        if (this.Discreteness) // 個別計上計上
                        {
                            openParam.windowName = "E_3_1";
                        }
                        else if (this.Consolidation) // 一括一部計上計上
                        {
                            openParam.windowName = "E_4_1";
                        }
                        // Prompts controls bound to the open-tab command to re-query whether it
                        // can run, now that windowName may have changed.
                        _OpenTabWinthParamCommand.RaiseCanExecuteChanged();
                    });
                }
                return _SelectCommand;
            }
        }
        #endregion

        #region プロパティ

        #region Discreteness
        private bool _Discreteness;

        /// <summary>
        /// 個別計上ラジオのON・OFF
        /// </summary>
        public bool Discreteness
        {
            get { return _Discreteness; }
            set
            {
                // No equality check here, so PropertyChanged fires on every assignment, even an
                // unchanged one.
                _Discreteness = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Consolidation
        private bool _Consolidation;

        /// <summary>
        /// 一括一部計上ラジオのON・OFF
        /// </summary>
        public bool Consolidation
        {
            get { return _Consolidation; }
            set
            {
                _Consolidation = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region NextHtml
        private string _NextHtml;

        public string NextHtml
        {
            get
            {
                return _NextHtml;
            }
            set
            {
                _NextHtml = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// 新しくタブを開けるか判定する
        /// </summary>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            // Whitespace-only names count as unset, as well as null and empty.
            return !string.IsNullOrWhiteSpace(openParam.windowName);
        }

        public override void OpenNewParamTab(
            SystemSettingEnum.ReturnType returnType)
        {
            // Types are found by naming convention. For example, "E_3_1" gives
            // PeldeRel.ViewModels.E_3_1ViewModel and PeldeRel.Views.E_3_1Window. Type.GetType
            // returns null when no type has that name.
            var viewModelTypeName = "PeldeRel.ViewModels." + openParam.windowName + "ViewModel";
            var viewModelType = Type.GetType(viewModelTypeName);
            var viewTypeName = "PeldeRel.Views." + openParam.windowName + "Window";
            var viewType = Type.GetType(viewTypeName);

            // Only the two names set by SelectCommand are handled. Any other name opens nothing,
            // but OwnTabClose("E") still runs.
            if (openParam.windowName == "E_3_1")
            {
                // Passed in order to E_3_1ViewModel's constructor: 0, a null id, and this dialog's
                // name "E_2".
                object[] constructParams = new object[] {
                    0,
                    null,           // id
                    myWindowName,   // qc_ParamWindow
                };
                var window = (Views.E_3_1Window)Activator.CreateInstance(viewType);
                var temp = Activator.CreateInstance(viewModelType, BindingFlags.CreateInstance, null, constructParams, null);
                window.DataContext = temp;
                // E_3_1 is opened with true as the last argument, while E_4_1 below uses false.
                OpenTabWithParam(openParam.windowName, window, true);
            }
            else if (openParam.windowName == "E_4_1")
            {
                object[] constructParams = new object[] {
                    returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1,
                    null,           // id
                    myWindowName,   // qc_ParamWindow
                };
                var window = (Views.E_4_1Window)Activator.CreateInstance(viewType);
                // E_4_1ViewModel is created through its parameterless constructor.
                var temp = Activator.CreateInstance(viewModelType);
                window.DataContext = temp;
                OpenTabWithParam(openParam.windowName, window, false);
            }

            // Reached after either branch. An exception in either branch skips it, since this
            // method catches nothing.
            OwnTabClose("E");
        }
    }
}

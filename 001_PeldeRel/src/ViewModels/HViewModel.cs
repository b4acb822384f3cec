/*
 * View model for screen "H" that controls which of its buttons are shown or enabled and opens the
 * follow-on screens in tabs. The constructor calls Initialize, which prepares openParam for "H_2"
 * and sets three bound flags from ControlAuthority; each flag's setter raises a change
 * notification only when the value differs. OpenNewParamTab builds the "H_2" view and view model
 * by reflection, links them, opens the tab and then closes this one. OpenTabCommand instead opens
 * "H_3_1" and closes this tab.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Reflection;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class HViewModel : Infrastructures.ViewModelBase
    {
        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "H";

        /// <summary>
        /// 遷移先画面名
        /// </summary>
        private const string nextWindowName = "H_2";
        //------------------------------------
        //使用可否設定フィールド
        //------------------------------------
        private bool _isVisible_H_2 = true;
        /// <summary>
        /// All three flags start as true, but the constructor overwrites them through Initialize.
        /// </summary>
        private bool _isEnabled_H_2 = true;
        private bool _isVisible_H_3_1 = true;

        //------------------------------------
        //VMコマンド用フィールド変数
        //------------------------------------
        private Livet.Commands.ViewModelCommand _openTabCommand;

        public HViewModel()
        {
            // ディスパッチャー
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            //初期化
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            //遷移先画面に渡すパラメータ情報
            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = nextWindowName,
            };
            //ボタンの使用可否初期化
            IsVisible_H_2 = ControlAuthority.IsNewDataWithdrawal;
            // The key "H_3_1" is the same screen id that OpenTabCommand opens, so this flag
            // decides whether that button shows.
            IsVisible_H_3_1 = ControlAuthority.IsValidityControl("H_3_1");
            IsEnabled_H_2 = ControlAuthority.IsNewDataMakeControl;
        }

        /// <summary>
        /// 新タブで画面を開く。パラメータの生成も行う
        /// </summary>
        /// <param name="returnType"></param>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // Type names are built from windowName. With "H_2" they become
            // PeldeRel.ViewModels.H_2ViewModel and PeldeRel.Views.H_2Window. The three constructor
            // arguments pass 0 for AddNew and 1 for any other ReturnType, then a null callback,
            // then this screen's name.
            Type viewModel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            // The view is later cast to H_2Window, so this method only works while windowName
            // resolves to that type. Activator picks the public instance constructor that accepts
            // the three arguments.
            Type view = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

            // コンストラクターに渡すパラメータ
            object[] constructorParameter = new object[]
             {
                returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1, //新規
                null,             //コールバック
                myWindowName,     //このタブを閉じる為の情報
             };

            // タブのインスタンスを生成
            var instance = (Views.H_2Window)Activator.CreateInstance(view);

            // ViewModelのインスタンスを生成
            var viewModelInstance = Activator.CreateInstance(
                viewModel,
                BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public,
                null,
                constructorParameter,
                null);

            // DataContextにセット
            instance.DataContext = viewModelInstance;

            // The new tab is opened before OwnTabClose, so this tab closes only after the new one
            // has its DataContext.
            OpenTabWithParam(openParam.windowName, instance, true);

            //自タブを閉じる
            OwnTabClose(myWindowName);
        }

        #region VMコマンド

        /// <summary>
        /// 新規作成ボタンコマンド
        /// </summary>
        public Livet.Commands.ViewModelCommand OpenTabCommand
        {
            get
            {
                // A new command is created and stored on every read of this property, replacing
                // the previous one.
                _openTabCommand = new Livet.Commands.ViewModelCommand(() =>
                {
                    OpenClick2("H_3_1");
                    //自タブを閉じる
                    OwnTabClose(myWindowName);
                });
                return _openTabCommand;
            }
        }

        #endregion

        #region バインドで使うプロパティ

        /// <summary>
        /// 新規作成ボタン表示
        /// </summary>
        public bool IsVisible_H_2
        {
            get
            {
                return _isVisible_H_2;
            }
            set
            {
                // Returning early on an equal value means PropertyChanged is raised only for real
                // changes. The other two setters follow the same rule.
                if (_isVisible_H_2 == value)
                {
                    return;
                }
                _isVisible_H_2 = value;
                RaisePropertyChanged("IsVisible_H_2");
            }
        }

        /// <summary>
        /// 新規作成ボタン活性
        /// </summary>
        public bool IsEnabled_H_2
        {
            get
            {
                return _isEnabled_H_2;
            }
            set
            {
                if (_isEnabled_H_2 == value)
                {
                    return;
                }
                _isEnabled_H_2 = value;
                RaisePropertyChanged("IsEnabled_H_2");
            }
        }

        /// <summary>
        /// 一括変更ボタン表示
        /// </summary>
        public bool IsVisible_H_3_1
        {
            get
            {
                return _isVisible_H_3_1;
            }
            set
            {
                if (_isVisible_H_3_1 == value)
                {
                    return;
                }
                _isVisible_H_3_1 = value;
                RaisePropertyChanged("IsVisible_H_3_1");
            }
        }
        #endregion
    }
}

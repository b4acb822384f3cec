/*
 * Backs the ledger-report selection dialog. The user picks one of 22 LedgerControl reports, and
 * the open command closes the window and passes the report's display name to OpenClick2. IsEnabled
 * is built once in the constructor from ControlAuthority, and three entries are then decided by
 * the plan-screen check instead. RadioButtonSelectedType and IsCanExecuteOpenTabCheck together
 * keep the open command disabled until a defined report is selected.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;

#endregion

namespace PeldeRel.ViewModels
{
    internal class JViewModel : ViewModelBase
    {
        private ViewModelCommand _closeCommand;
        private ViewModelCommand _openTabCommand;
        /// <summary>
        /// Defaults to 0, which no LedgerControl member uses, so OpenTabCommand starts disabled.
        /// </summary>
        private LedgerControl _radioButtonSelectedType;

        /// <summary>
        /// 使用不可コントロール情報
        /// </summary>
        public bool[] IsEnabled { get; private set; }

        /// <summary>
        ///コンストラクタ
        /// </summary>
        public JViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // DataPresenterコントロール用リストを使用不可で初期化
            var max = (int) Enum.GetValues(typeof(LedgerControl))
                .Cast<LedgerControl>().Max();
            // Sized by the largest value, J_4_3_2 = 22, giving 23 slots. Slot 0 is never set and
            // stays false.
            IsEnabled = new bool[max + 1];

            foreach (LedgerControl type in Enum.GetValues(typeof(LedgerControl)))
            {
                // Overwritten at once by the ControlAuthority result for the member name.
                IsEnabled[(int) type] = true;
                string targetControlName = Enum.GetName(typeof(LedgerControl), type);
                IsEnabled[(int) type] = ControlAuthority.IsValidityControl(targetControlName);
            }
            // 予定のみ制御のため、プラン画面かどうか判断して変更する
            IsEnabled[(int) LedgerControl.J_1_2] = ControlAuthority.IsScreenControlOnlyPlan("J_1_2");
            // Together with the line above, J_1_2, J_1_5 and J_2_1 drop their ControlAuthority
            // result and take IsScreenControlOnlyPlan for the same name instead.
            IsEnabled[(int) LedgerControl.J_1_5] = ControlAuthority.IsScreenControlOnlyPlan("J_1_5");
            IsEnabled[(int) LedgerControl.J_2_1] = ControlAuthority.IsScreenControlOnlyPlan("J_2_1");
        }


        /// <summary>
        ///選んだレポートを識別します
        /// </summary>
        /// <value>選んだレポートのenum</value>
        public LedgerControl RadioButtonSelectedType
        {
            get => _radioButtonSelectedType;
            set
            {
                _radioButtonSelectedType = value;
                RaisePropertyChanged();
                // Needs OpenTabCommand to have been read first, because that getter is the only
                // place _openTabCommand is assigned.
                _openTabCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        /// <value>閉じるのViewModelCommand</value>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    });
                }

                return _closeCommand;
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        /// <value>開くのViewModelCommand</value>
        public ViewModelCommand OpenTabCommand
        {
            get
            {
                // A fresh command replaces _openTabCommand on each read, so the setter above
                // notifies only the newest one.
                _openTabCommand = new ViewModelCommand(() =>
                {
                    // Closes first, then opens. The display name equals the member name, e.g.
                    // J_2_1 gives "J_2_1" even though its value is 11.
                    Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                    var myEnumDisplayNameConverter = new EnumDisplayNameConverter(typeof(LedgerControl));
                    string conv = myEnumDisplayNameConverter.ConvertToString(_radioButtonSelectedType);
                    OpenClick2(conv);
                }, IsCanExecuteOpenTabCheck);

                return _openTabCommand;
            }
        }

        /// <summary>
        /// タブで開くのチェック
        /// </summary>
        /// <returns>初期化が終わりましたか</returns>
        protected override bool IsCanExecuteOpenTabCheck()
        {
            bool ret = true;

            // Rejects 0 and any number outside 1 to 22.
            if (!Enum.IsDefined(typeof(LedgerControl), _radioButtonSelectedType))
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Numbering runs in order and does not follow the names: J_2_1 is 11 and J_4_3_2 is 22.
        /// These values, not the names, are the IsEnabled indexes.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum LedgerControl
        {
            //説明
            //現金出納帳
            [EnumDisplayName("J_1_1")] J_1_1 = 1,

            //小口現金出納帳
            [EnumDisplayName("J_1_2")] J_1_2 = 2,

            //普通預金通帳
            [EnumDisplayName("J_1_3")] J_1_3 = 3,

            //当座預金通帳
            [EnumDisplayName("J_1_4")] J_1_4 = 4,

            //定期預金通帳
            [EnumDisplayName("J_1_5")] J_1_5 = 5,

            //普通預金（外貨）通帳
            [EnumDisplayName("J_1_6")] J_1_6 = 6,

            //当座預金（外貨）通帳
            [EnumDisplayName("J_1_7")] J_1_7 = 7,

            //定期預金（外貨）通帳
            [EnumDisplayName("J_1_8")] J_1_8 = 8,

            //カード出納帳
            [EnumDisplayName("J_1_9")] J_1_9 = 9,

            //クレジット出納帳
            [EnumDisplayName("J_1_10")] J_1_10 = 10,

            //仕訳帳
            [EnumDisplayName("J_2_1")] J_2_1 = 11,

            //日記帳
            [EnumDisplayName("J_2_2")] J_2_2 = 12,

            //総勘定元帳
            [EnumDisplayName("J_3_1")] J_3_1 = 13,

            //補助記入帳
            [EnumDisplayName("J_3_2")] J_3_2 = 14,

            //年齢調書
            [EnumDisplayName("J_3_3")] J_3_3 = 15,

            //資金繰り状況
            [EnumDisplayName("J_3_4")] J_3_4 = 16,

            //出入金項目別詳細表
            [EnumDisplayName("J_3_5")] J_3_5 = 17,

            //請求書入力一覧
            [EnumDisplayName("J_3_6")] J_3_6 = 18,

            //合計残高試算表
            [EnumDisplayName("J_4_2_1")] J_4_2_1 = 19,

            //合計試算表（２月決算用）
            [EnumDisplayName("J_4_2_2")] J_4_2_2 = 20,

            //残高試算表
            [EnumDisplayName("J_4_3_1")] J_4_3_1 = 21,

            //残高試算表（２月決算用）
            [EnumDisplayName("J_4_3_2")] J_4_3_2 = 22
        }
    }
}

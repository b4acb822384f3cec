/*
 * A closing-date input control: the user types a date code or display name, or picks one in a
 * dialog, and the result is stored in the ClosingDateEnum and ClosingDate dependency properties.
 * The selection button opens ClosingDatesWindow, which gets this control. When the text box loses
 * focus, its text is checked against ClosingEnum.ClosingDate through EnumDisplayName. A match sets
 * both properties together, and blank input clears both. Anything else shows an error dialog.
 * While IsBusy is true, the focus check is skipped.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Views;
using Microsoft.VisualBasic;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Controls
{
    /// <summary>
    /// ClosingDateBox.xaml の相互作用ロジック
    /// </summary>
    public partial class ClosingDateBox : UserControl
    {
        #region 依存プロパティ
        /// <summary>
        /// 締日
        /// </summary>
        public static readonly DependencyProperty ClosingDateProperty
            = DependencyProperty.Register(
                "ClosingDate",
                typeof(string),
                typeof(ClosingDateBox));

        /// <summary>
        /// Enumの値
        /// </summary>
        public static readonly DependencyProperty ClosingDateEnumProperty
            = DependencyProperty.Register(
                "ClosingDateEnum",
                typeof(int?),
                typeof(ClosingDateBox));

        /// <summary>
        /// TextBoxの幅
        /// </summary>
        public static readonly DependencyProperty DateWidthProperty
            = DependencyProperty.Register(
                "DateWidth",
                typeof(int),
                typeof(ClosingDateBox),
                new PropertyMetadata(80 /*初期値*/));

        /// <summary>
        /// UCの表示/非表示
        /// </summary>
        public static readonly DependencyProperty ClosingDateVisibleProperty
            = DependencyProperty.Register(
                "ClosingDateVisible",
                typeof(bool),
                typeof(ClosingDateBox));

        /// <summary>
        /// 処理中かどうか
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty
            = DependencyProperty.Register(
                "IsBusy",
                typeof(bool),
                typeof(ClosingDateBox));
        #endregion

        # region プロパティ

        /// <summary>
        /// 締日
        /// </summary>
        public string ClosingDate

        {
            // Holds the display name shown for the selection, and is kept in step with
            // ClosingDateEnum by the focus handler.
            get { return (string)GetValue(ClosingDateProperty); }
            set { SetValue(ClosingDateProperty, value); }
        }

        /// <summary>
        /// 締日
        /// </summary>
        public int? ClosingDateEnum

        {
            // Nullable so that "no selection" can be stored; blank input sets it to null.
            get { return (int?)GetValue(ClosingDateEnumProperty); }
            set { SetValue(ClosingDateEnumProperty, value); }
        }

        /// <summary>
        /// TextBoxの幅
        /// </summary>
        public int DateWidth

        {
            // Falls back to 80 from the registered metadata when not set.
            get { return (int)GetValue(DateWidthProperty); }
            set { SetValue(DateWidthProperty, value); }
        }

        /// <summary>
        /// UCの表示/非表示
        /// </summary>
        public bool ClosingDateVisible

        {
            get { return (bool)GetValue(ClosingDateVisibleProperty); }
            set { SetValue(ClosingDateVisibleProperty, value); }
        }

        /// <summary>
        /// 処理中かどうか
        /// </summary>
        public bool IsBusy

        {
            // While true, TextBox_LostFocus returns without validating, so focus moves cause no
            // error dialogs.
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        # endregion

        # region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ClosingDateBox()
        {
            InitializeComponent();
        }

        # endregion

        # region イベントハンドラ

        /// <summary>
        /// 締日選択ボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ClosingDatesWindow(this);
            // Setting the owner keeps the modal dialog attached to the window that hosts this
            // control.
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();
        }

        /// <summary>
        /// 日付入力値チェック
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // 入力値取得
            string inputDate = ((TextBox)e.Source).Text;

            // 処理中場合、本処理をスキップする
            if (IsBusy) return;

            // 入力値が空文字の場合、選択値をクリアする
            if (string.IsNullOrWhiteSpace(inputDate))
            {
                // Whitespace-only text counts as empty, so both values are cleared together and no
                // error is shown.
                this.ClosingDateEnum = null;
                this.ClosingDate = null;
                return;
            }

            // 締日Enumをチェック
            if (int.TryParse(inputDate, out int val))
            {
                try
                {
                    // Casting an int to an enum never checks that the value is defined, so whether
                    // the number is valid depends only on GetName giving a non-empty name.
                    string closingDate = EnumDisplayName.GetName((ClosingEnum.ClosingDate)val);

                    // An empty name or an exception leaves both properties as they were and falls
                    // through to the error dialog.
                    if (!string.IsNullOrEmpty(closingDate))
                    {
                        this.ClosingDateEnum = val;
                        this.ClosingDate = closingDate;
                        return;
                    }
                }
                catch { }
            }
            else
            {
                // 締日Enumから一致する値を探す
                try
                {
                    // Full-width characters are converted to half-width before matching, so input
                    // typed in either width is compared the same way.
                    var strDate = Strings.StrConv(inputDate, VbStrConv.Narrow);

                    var (enumDate, strClosingDate) = GetClosingEnumCode(strDate);

                    // Both properties are assigned before the match is checked, so text with no
                    // match leaves ClosingDateEnum null and ClosingDate empty when the error
                    // dialog appears.
                    this.ClosingDateEnum = enumDate;
                    this.ClosingDate = strClosingDate;
                    if (enumDate != null) return;
                }
                catch { }
            }

            // 一致する値がない場合、エラーダイアログ表示
            ShowMessage.ShowErrorMessages(MessageError.E0045, new[] { "締日", "1日", "28日の間" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 締日記号、Enum値を取得する
        /// </summary>
        /// <param name="str">文字列</param>
        /// <returns>締日記号、Enum値</returns>
        private (int?, string) GetClosingEnumCode(string str)
        {
            // Walks every member of ClosingEnum.ClosingDate in declaration order and returns the
            // first whose display name equals the input.
            foreach (ClosingEnum.ClosingDate closingDate in Enum.GetValues(typeof(ClosingEnum.ClosingDate)))
            {
                string name = EnumDisplayName.GetName(closingDate);
                // Equals is an ordinal comparison, so case and spacing must match the display name
                // exactly.
                if (name.Equals(str))
                    return ((int)closingDate, name);
            }
            // A null code with an empty name means no match; the caller then shows the error.
            return (null, string.Empty);
        }
        # endregion
    }
}

/*
 * Lets the user pick a closing date for a ClosingDateBox. The constructor lists every ClosingDate
 * enum member with its display name as the item source. A clicked button writes both the numeric
 * value and the name back into that box, then closes the window. The close button closes the
 * window and leaves the box untouched.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PeldeRel.Controls;
using PeldeRel.Enums;

namespace PeldeRel.Views
{
    /// <summary>
    /// ClosingDatesWindow.xaml の相互作用ロジック（締日の選択）
    /// </summary>
    public partial class ClosingDatesWindow : Window
    {
        /// <summary>
        /// 選択結果を返す締日入力コントロール
        /// </summary>
        private readonly ClosingDateBox _closingDateBox;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="closingDateBox">選択結果を返す締日入力コントロール</param>
        public ClosingDatesWindow(ClosingDateBox closingDateBox)
        {
            InitializeComponent();
            _closingDateBox = closingDateBox;
            // 締日Enumの値と表示名を一覧にする
            var list = new List<KeyValuePair<int, string>>();
            // Enum.GetValues returns members in order of their numeric values, so the list appears
            // in that order.
            foreach (ClosingEnum.ClosingDate closingDate in Enum.GetValues(typeof(ClosingEnum.ClosingDate)))
            {
                list.Add(new KeyValuePair<int, string>((int)closingDate, EnumDisplayName.GetName(closingDate)));
            }
            ClosingDateList.ItemsSource = list;
        }

        /// <summary>
        /// 締日ボタンクリック：選んだ締日をコントロールに返して閉じる
        /// </summary>
        private void ClosingDate_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's Tag must hold a boxed int; unboxing any other type throws
            // InvalidCastException.
            var value = (int)((FrameworkElement)sender).Tag;
            // Both the numeric value and its display name are written, so the box's two properties
            // stay consistent.
            _closingDateBox.ClosingDateEnum = value;
            _closingDateBox.ClosingDate = EnumDisplayName.GetName((ClosingEnum.ClosingDate)value);
            Close();
        }

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

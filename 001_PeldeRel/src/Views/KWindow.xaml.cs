/*
 * Window code-behind that passes the chosen ledger type from the radio buttons to the KViewModel
 * in DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// KWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class KWindow : Window
    {
        public KWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選んだ帳票（ラジオボタンの Tag の列挙名）を ViewModel に渡す
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var viewModel = ((KViewModel)DataContext);
            // Enum.Parse needs each RadioButton's Tag to be a string naming a LedgerControl member
            // exactly; a missing or unknown Tag throws.
            viewModel.RadioButtonSelectedType = (KViewModel.LedgerControl)Enum.Parse(typeof(KViewModel.LedgerControl), (string)((RadioButton)sender).Tag);
        }
    }
}

/*
 * Code-behind for a WPF window that hands the checked radio button's choice to its view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_1Window : Window
    {
        public Z_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選んだ画面（ラジオボタンの Tag の列挙名）を ViewModel に渡す
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // DataContext must be a Z_1ViewModel; any other object makes this cast throw.
            var viewModel = ((Z_1ViewModel)DataContext);
            // The Tag string must match a BudgetControl member name exactly, including case; a
            // null or unknown Tag makes Enum.Parse throw.
            viewModel.RadioButtonSelectedType = (Z_1ViewModel.BudgetControl)Enum.Parse(typeof(Z_1ViewModel.BudgetControl), (string)((RadioButton)sender).Tag);
        }
    }
}

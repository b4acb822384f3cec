/*
 * Window code-behind that turns a checked radio button into a BudgetControl value on its
 * IViewModel data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// IWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class IWindow : Window
    {
        public IWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選んだ帳票（ラジオボタンの Tag の列挙名）を ViewModel に渡す
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var viewModel = ((IViewModel)DataContext);
            // Enum.Parse is case-sensitive here, so each Tag string must exactly match a member
            // name. The handler also needs DataContext to be an IViewModel, or the cast throws.
            viewModel.RadioButtonSelectedType = (IViewModel.BudgetControl)Enum.Parse(typeof(IViewModel.BudgetControl), (string)((RadioButton)sender).Tag);
        }
    }
}

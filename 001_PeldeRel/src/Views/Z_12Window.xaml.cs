/*
 * Window code-behind that passes the screen chosen by the radio buttons to the Z_12ViewModel held
 * in DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_12Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_12Window : Window
    {
        public Z_12Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選んだ画面（ラジオボタンの Tag の列挙名）を ViewModel に渡す
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var viewModel = ((Z_12ViewModel)DataContext);
            // Enum.Parse needs each RadioButton's Tag to be a string naming a DashBordDialog
            // member exactly; a missing or unknown Tag throws.
            viewModel.RadioButtonSelectedType = (Z_12ViewModel.DashBordDialog)Enum.Parse(typeof(Z_12ViewModel.DashBordDialog), (string)((RadioButton)sender).Tag);
        }
    }
}

/*
 * Code-behind for a user control that hands a combo editor's SelectedItemChangedEx event straight
 * to the ViewModelBase held in DataContext, keeping the list-search handling in the view model,
 * and opens a help popup when the help image is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// E_5_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class E_5_1Window : UserControl
    {
        /// <summary>
        /// E_5_1Windowクラスのコンストラクタ
        /// </summary>
        public E_5_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 一覧検索条件コンボエディタｘSelectedItemChangedExイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            (DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        private void HelpImage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Setting IsOpen on a popup that is already open keeps it open, so repeated clicks
            // change nothing.
            HelpPopup.IsOpen = true;
        }
    }
}

/*
 * Code-behind for a user control that copies the Summary box's text into the view model's purchase
 * slip summary.
 */
using PeldeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
namespace PeldeRel.Views
{
/// <summary>
/// F_2_3Window.xaml の相互作用ロジック
/// </summary>
public partial class F_2_3Window : UserControl
{
public F_2_3Window()
{
InitializeComponent();
}
    /// <summary>
    /// Runs when focus leaves the box, so the view model gets the edited text at that point rather
    /// than on each keystroke.
    /// </summary>
    private void Summary_LostFocus(object sender, RoutedEventArgs e)
    {
        (DataContext as F_2_3ViewModel).PurchaseDetail.t_purchase_slip_letter.summary = Summary.Text;
    }
}
}

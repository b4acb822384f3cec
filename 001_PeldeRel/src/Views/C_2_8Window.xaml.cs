/*
 * WPF user control that, when the summary box loses focus, copies its text into the view model's
 * project slip letter summary, so edits reach the data only then.
 */
using System.Windows.Controls;
using System.Windows;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    public partial class C_2_8Window : UserControl
    {
        public C_2_8Window()
        {
            // Loads the XAML layout, creating the Summary text box that the focus handler reads.
            InitializeComponent();
        }

        /// <summary>
        /// サマリを編集したら内容を明細に反映する
        /// </summary>
        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            (DataContext as C_2_8ViewModel).ProjectDetail.t_project_slip_letter.summary =
                Summary.Text;
        }
    }
}

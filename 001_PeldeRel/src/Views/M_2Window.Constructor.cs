/*
 * The window loads its XAML and binds M_2VIEW to a new M_1ViewModel, not to an M_2ViewModel.
 */
namespace PeldeRel.Views
{
    using System.Windows;
    using ViewModels = PeldeRel.ViewModels;

    /// <summary>
    /// M_2Window の相互作用ロジック
    /// </summary>
    public partial class M_2Window : Window
    {
        public M_2Window()
        {
            InitializeComponent();
            M_2VIEW.DataContext = new ViewModels.M_1ViewModel();
        }
    }
}

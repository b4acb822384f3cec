/*
 * Code-behind with no logic of its own: the constructor only calls InitializeComponent, which
 * builds the control tree declared in the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using PeldeRel.Infrastructures;
using Infragistics.Windows.DataPresenter;
using Infragistics.Controls.Charts;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// G_2_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class G_2_2Window : UserControl
    {
        public G_2_2Window()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind with no logic of its own: the constructor only calls InitializeComponent, which
 * creates the controls declared in the matching XAML file.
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
    /// OUT_B_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class OUT_B_2Window : UserControl
    {
        public OUT_B_2Window()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind holding no logic: construction just runs InitializeComponent, so everything this
 * control shows or does is defined by its XAML markup.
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
    /// G_5_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class G_5_2Window : UserControl
    {
        public G_5_2Window()
        {
            InitializeComponent();
        }
    }
}

/*
 * Report viewer code-behind with no logic of its own: the constructor only calls
 * InitializeComponent to build the controls declared in its XAML.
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
    /// rptViewerWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class rptViewerWindow : UserControl
    {
        public rptViewerWindow()
        {
            InitializeComponent();
        }
    }
}

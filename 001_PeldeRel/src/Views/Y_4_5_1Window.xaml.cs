/*
 * Code-behind for a view whose content comes entirely from XAML, with no event handlers here.
 */
using Infragistics.Windows.Helpers;
using PeldeRel.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.ViewModels;
using Livet.Messaging;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4_5_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4_5_1Window : UserControl
    {

        public Y_4_5_1Window()
        {
            // Builds the elements declared in the XAML markup.
            InitializeComponent();
        }
    }
}

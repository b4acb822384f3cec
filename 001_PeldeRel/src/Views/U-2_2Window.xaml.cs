/*
 * Code-behind for a user control that only loads its layout from XAML.
 */
using PeldeRel.Infrastructures;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// U_2_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class U_2_2Window : UserControl
    {
        public U_2_2Window()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a user control whose only job is loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using PeldeRel.Models;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_3Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_3Window : UserControl
    {
        public Y_3Window()
        {
            InitializeComponent();
        }
    }
}

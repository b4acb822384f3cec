/*
 * Code-behind for a UserControl whose content and bindings come entirely from its XAML;
 * construction only loads that markup.
 */
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// HWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class HWindow : UserControl
    {
        public HWindow()
        {
            InitializeComponent();
        }
    }
}

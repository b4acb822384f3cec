/*
 * Code-behind for a UserControl whose constructor only loads its XAML-defined content.
 */
using PeldeRel.Models;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// V_2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class V_2_1Window : UserControl
    {
        public V_2_1Window()
        {
            InitializeComponent();
        }
    }
}

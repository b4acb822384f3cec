/*
 * Code-behind for a top-level Window whose layout comes from XAML; construction does nothing
 * beyond loading that markup through InitializeComponent.
 */
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeldeRel.Views
{
    /// <summary>
    /// VWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class VWindow : Window
    {
        public VWindow()
        {
            InitializeComponent();
        }
    }
}

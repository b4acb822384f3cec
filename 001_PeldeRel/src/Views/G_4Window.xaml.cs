/*
 * Code-behind for a window that only loads its XAML layout and defines no handlers of its own.
 */
using PeldeRel.Enums;
using PeldeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// 発注書書出方法選択
    /// </summary>
    public partial class G_4Window : Window
    {
        public G_4Window()
        {
            InitializeComponent();
        }
    }
}

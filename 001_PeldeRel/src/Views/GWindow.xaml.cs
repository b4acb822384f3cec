/*
 * Code-behind for a user control that only loads its XAML-defined content when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    public partial class GWindow : UserControl
    {
        public GWindow()
        {
            this.InitializeComponent();
        }
    }
}

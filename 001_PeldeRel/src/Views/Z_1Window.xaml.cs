using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Z_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Z_1Window : Window
    {
        /// <summary>
        /// InitializeComponent loads the XAML markup; named elements are null before it runs.
        /// </summary>
        public Z_1Window()
        {
            InitializeComponent();
        }
    }
}

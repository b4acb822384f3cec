using PeldeRel.Models;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_1_5Window
    /// 日報トレンド
    /// </summary>
    public partial class J_1_5Window : UserControl
    {
        /// <summary>
        /// Builds the date pickers and both data grids declared in the XAML; holds no other state.
        /// </summary>
        public J_1_5Window()
        {
            InitializeComponent();
        }

    }
}

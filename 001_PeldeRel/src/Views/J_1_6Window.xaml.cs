using PeldeRel.Models;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_1_6Windown
    /// 業種割合
    /// </summary>
    public partial class J_1_6Window : UserControl
    {
        /// <summary>
        /// Builds the doughnut chart, legend, column chart and grids; no main-window link is kept.
        /// </summary>
        public J_1_6Window()
        {
            InitializeComponent();
        }

    }
}

using PeldeRel.Models;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_2_2Window
    /// 求職者登録数
    /// </summary>
    public partial class J_2_2Window : UserControl
    {

        /// <summary>
        /// Parameterless constructor used when the control is created from XAML; builds the pickers
        /// and two grids.
        /// </summary>
        public J_2_2Window()
        {
            InitializeComponent();
        }

    }
}

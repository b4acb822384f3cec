using PeldeRel.Models;
using PeldeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_2_1Windown
    /// 職種別　日報入力数
    /// </summary>
    public partial class J_2_1Window : UserControl
    {
        /// <summary>
        ///     コンストラクタ - XAML用
        /// </summary>
        public J_2_1Window()
        {
            // InitializeComponent also creates the J_2_1ViewModel set as DataContext in the XAML,
            // so bindings resolve only after this.
            InitializeComponent();
        }

    }
}

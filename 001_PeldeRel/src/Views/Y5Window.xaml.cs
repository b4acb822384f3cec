/*
 * Code-behind for a user control that loads its XAML and can keep a PeldeRelWindow handed to it at
 * construction.
 */
namespace PeldeRel.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Y_5Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_5Window : UserControl
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private PeldeRelWindow ks;

        public Y_5Window()
        {
            InitializeComponent();
        }

        public Y_5Window(PeldeRelWindow bw)
        {
            this.InitializeComponent();
            ks = bw;
        }
    }
}

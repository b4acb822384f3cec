using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4Window : System.Windows.Controls.UserControl
    {
        public Y_4Window()
        {
            // The markup supplies all layout and behaviour.
            InitializeComponent();
        }
    }
}

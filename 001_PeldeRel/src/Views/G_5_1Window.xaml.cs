using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// G_5_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class G_5_1Window : UserControl
    {
        /// <summary>
        /// G_5_1Windowクラスのコンストラクタ
        /// </summary>
        public G_5_1Window()
        {
            InitializeComponent();
        }
    }
}

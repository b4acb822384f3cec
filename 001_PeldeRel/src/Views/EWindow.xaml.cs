using System.Windows.Controls;

namespace PeldeRel.Views
{

    /// <summary>
    /// EWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class EWindow : UserControl
    {
        /// <summary>
        /// EWindowクラスのコンストラクタ
        /// </summary>
        public EWindow()
        {
            // Menu panel with no code-behind logic; all wiring comes from the XAML loaded here.
            InitializeComponent();
        }

    }

}

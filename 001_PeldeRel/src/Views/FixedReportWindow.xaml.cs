using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// FixedReportWindow.xaml の相互作用ロジック
    /// 定型帳票の印刷設定（Z_6_1 の設定タブ）
    /// </summary>
    public partial class FixedReportWindow : UserControl
    {
        public FixedReportWindow()
        {
            InitializeComponent();
        }
    }
}

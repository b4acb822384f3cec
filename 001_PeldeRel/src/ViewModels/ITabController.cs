using System.Windows.Controls;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// タブを開く処理
    /// </summary>
    public interface ITabController
    {
        /// <summary>
        /// 画面をタブで開きます。
        /// </summary>
        /// <param name="header">タブの見出し</param>
        /// <param name="content">画面</param>
        void Open(string header, UserControl content);
    }
}

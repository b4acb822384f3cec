/*
 * Code-behind for a user control that builds its XAML content and can keep a reference to its
 * parent PeldeRelWindow.
 */
using System.Windows;
using System.Windows.Controls;
using PeldeRel.ViewModels;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Microsoft.Win32;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_2_2_4Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_2_2_4Window : UserControl
    {
        /// <summary>
        /// Set only by the one-argument constructor; stays null when the parameterless constructor
        /// is used.
        /// </summary>
        PeldeRelWindow ks;

        public Y_2_2_4Window()
        {
            InitializeComponent();
            // ExportMenu gets this control's name scope, so names looked up from inside the menu
            // resolve to elements declared here.
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
        }

        public Y_2_2_4Window(PeldeRelWindow bw)
        {
            this.InitializeComponent();
            ks = bw; // 親のインスタンスを受け取る
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
        }
    }
}

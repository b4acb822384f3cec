/*
 * Code-behind for a user control that builds its XAML content and gives ExportMenu its name scope.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Microsoft.Win32;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4_4Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4_4Window : UserControl
    {
        public Y_4_4Window()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates ExportMenu and the name scope.
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
        }
    }
}

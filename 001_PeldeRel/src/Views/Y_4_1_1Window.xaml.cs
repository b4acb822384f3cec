/*
 * Hosts one screen's WPF control, passing selection changes from the search-condition editor to
 * the view model in DataContext and opening a help popup when the help image is clicked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using Infragistics.Windows.Editors;
using Microsoft.Win32;
using PeldeRel.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4_1_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4_1_1Window : UserControl
    {
        private PeldeRelWindow ks;

        public Y_4_1_1Window()
            {
            InitializeComponent();

            // Gives ExportMenu this control's name scope, so element names registered in the
            // control can be resolved from inside the menu.
            NameScope.SetNameScope(this.ExportMenu, NameScope.GetNameScope(this));
        }

        /// <summary>
        /// アクティブなプロパティ一覧を取得します。
        /// </summary>
        public static IDictionary CurrentProperties
        {
            get
            {
                // Application-wide property bag, exposed statically so callers need no instance of
                // this control.
                return Application.Current.Properties;
            }
        }

        /// <summary>
        /// Keeps the owning window, but unlike the parameterless constructor leaves ExportMenu's
        /// name scope unchanged.
        /// </summary>
        public Y_4_1_1Window(PeldeRelWindow bw)
        {
            InitializeComponent();
            this.ks = bw;
        }

        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            PeldeRel.Infrastructures.ViewModelBase m = this.DataContext as PeldeRel.Infrastructures.ViewModelBase;
            // The view model receives the original sender and event args.
            m.searchCondition_SelectedItemChangedEx(sender, e);
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.HelpPopup.IsOpen = true;
        }
    }
}

/*
 * Code-behind that loads its XAML, forwards search-condition selection changes to the
 * ViewModelBase in DataContext, opens a help popup on an image click, and exposes the
 * application-wide property dictionary.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeldeRel.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// H_3_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class H_3_1Window : UserControl
    {
        public H_3_1Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only by the constructor that takes a PeldeRelWindow.
        /// </summary>
        private PeldeRelWindow ks;
        /// <summary>
        /// Second entry point that also keeps the given PeldeRelWindow; the parameterless
        /// constructor leaves the field null.
        /// </summary>
        public H_3_1Window(PeldeRelWindow bw)
        {
            InitializeComponent();
            ks = bw;
        }

        /// <summary>
        /// Static, so every caller reads the same Application.Current.Properties dictionary, shared
        /// across the whole application rather than per window.
        /// </summary>
        public static System.Collections.IDictionary CurrentProperties
        {
            get { return Application.Current.Properties; }
        }

        private void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            (this.DataContext as ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpPopup.IsOpen = true;
        }
    }
}

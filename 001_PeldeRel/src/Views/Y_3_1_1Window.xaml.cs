/*
 * User control for a search screen. It forwards the search condition's SelectedItemChangedEx event
 * to the DataContext's ViewModelBase and opens the help popup when the help image is clicked. It
 * also exposes the application-wide Properties dictionary. The parameterless constructor joins
 * ExportMenu to this control's name scope, while the PeldeRelWindow constructor only stores the
 * window in ks.
 */
namespace PeldeRel.Views
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Infragistics.Controls.Grids;
    using Infragistics.Windows.Editors;
    using PeldeRel.Controls;
    using PeldeRel.Enums;
    using Microsoft.Win32;
    using NLog;

    /// <summary>
    /// Y_3_1_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_3_1_1Window : System.Windows.Controls.UserControl
    {
        private PeldeRelWindow ks;

        /// <summary>
        /// プロパティ一覧
        /// </summary>
        public static IDictionary CurrentProperties
        {
            get
            {
                // This is one dictionary for the whole application, so values stored through it
                // are seen by every view that reads Application.Current.Properties.
                return System.Windows.Application.Current.Properties;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_3_1_1Window()
        {
            this.InitializeComponent();

            // エクスポートメニュー→コンテキストメニューと連結のため、
            // コントロール移動先で名前の登録を行っておく
            System.Windows.NameScope.SetNameScope(this.ExportMenu, System.Windows.NameScope.GetNameScope(this));
        }

        /// <summary>
        /// Stores the given window in ks. Unlike the parameterless constructor, this one does not
        /// set a name scope on ExportMenu.
        /// </summary>
        public Y_3_1_1Window(PeldeRelWindow bw)
        {
            this.InitializeComponent();
            this.ks = bw;
        }

        /// <summary>
        /// SelectedItemChangedEx発火
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchCondition_SelectedItemChangedEx(object sender, PeldeRel.Controls.SelectedItemChangedExEventArgs e)
        {
            (this.DataContext as PeldeRel.Infrastructures.ViewModelBase).searchCondition_SelectedItemChangedEx(sender, e);
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This handler only opens the popup and never sets IsOpen to false.
            HelpPopup.IsOpen = true;
        }
    }
}

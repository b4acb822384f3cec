using PeldeRel.Models;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// J_3_2Windown
    /// 月別　人材紹介事業所　利用状況
    /// </summary>
    public partial class J_3_2Window : UserControl
    {

        /// <summary>
        /// Set only by the constructor that takes the main window; stays null when the
        /// parameterless constructor is used.
        /// </summary>
        PeldeRelWindow ks;

        public J_3_2Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// プロパティと同期した配列のシングルトン
        /// </summary>
        public static IDictionary CurrentProperties { get { return Application.Current.Properties; } }

        /// <summary>
        /// Must call InitializeComponent before anything touches the named pickers, chart, legends
        /// or grids.
        /// </summary>
        public J_3_2Window(PeldeRelWindow bw)
        {
            InitializeComponent();

            ks = bw;
        }

    }
}

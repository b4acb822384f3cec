using PeldeRel.Models;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// OUT_W_1Windown
    /// 出力予約設定
    /// </summary>
    public partial class OUT_W_1Window : UserControl
    {
        /// <summary>
        /// Null when built through the parameterless constructor, so any use must allow for that
        /// case.
        /// </summary>
        PeldeRelWindow ks;

        public OUT_W_1Window()
        {
            InitializeComponent();

        }

        /// <summary>
        /// プロパティと同期した配列のシングルトン
        /// </summary>
        public static IDictionary CurrentProperties { get { return Application.Current.Properties; } }

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        /// <param name="bw">本体</param>
        public OUT_W_1Window(PeldeRelWindow bw)
        {
            // InitializeComponent runs first so the grids exist before the main window link is
            // stored.
            InitializeComponent();

            // Keeps the main window passed in; this is the only place the field is assigned.
            ks = bw;
        }

    }
}

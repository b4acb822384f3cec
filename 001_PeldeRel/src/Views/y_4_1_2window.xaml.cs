/*
 * Code-behind for a user control that derives a half-width reading text from a captured text field
 * and lets the user copy and paste an 8-by-8 matrix of nullable decimal values, with eight row
 * names and eight column names, through a data grid. The grid's built-in copy and paste are both
 * cancelled and replaced. Copying from the field named cell_empty writes the whole matrix to the
 * clipboard as tab-separated text. Pasting on that field parses the same layout back into the
 * first element of the view model's mProductPriceMatrixesList. Both handlers reach that list
 * through the grid's DataContext, so it must be a Y_4_1_2ViewModel holding at least one matrix
 * entry. Three help icons each open their own popup.
 */
using System;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using PeldeRel.Models.Conditions;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.DataPresenter;
using PeldeRel.ViewModels;
using Infragistics.Windows.Editors;
using System.Windows;
using PeldeRel.Models;
using GrapeCity.ActiveReports.Document.Section;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4_1_2window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4_1_2Window : UserControl
    {
        //親のWindow
        PeldeRelWindow ks;

        #region "コンストラクタ"

        //コンストラクタ
        public Y_4_1_2Window()
        {
            // The parameterless form only builds the XAML content, so ks stays null when the
            // control is created this way.
            InitializeComponent();
        }

        /// <summary>
        /// コンストラクタ(オーバーロード)
        /// </summary>
        /// <param name="bw">PeldeRelWindw</param>
        public Y_4_1_2Window(PeldeRelWindow bw)
        {
            // InitializeComponent runs before the parent reference is stored, so the named
            // controls such as the grid, the text boxes and the popups exist once construction
            // finishes.
            InitializeComponent();
            // Keeps the PeldeRelWindow passed in by the caller as ks, the control's reference to
            // its parent window.
            ks = bw;
          
        }
        #endregion

        #region "行列表"
        /// <summary>
        /// Refills TxtProductKana from TxtProductName.TextCaptured each time the reading-change
        /// event fires. When the captured text is null, empty or only whitespace, the kana box
        /// keeps its previous text rather than being cleared, so deleting the name leaves the old
        /// reading in place.
        /// </summary>
        private void TxtProductName_YomiganaChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(TxtProductName.TextCaptured))
            {
                    // Line breaks are stripped and each ideographic space (U+3000) becomes an
                    // ASCII space. StrConv with VbStrConv.Narrow then turns full-width characters
                    // into their half-width forms, so a two-line full-width katakana reading comes
                    // out as one line of half-width katakana with ordinary spaces.
                    TxtProductKana.Text = Microsoft.VisualBasic.Strings.StrConv(TxtProductName.TextCaptured.Replace("\n", "").Replace("\r", "").Replace("\r\n", "").Replace("\u3000", " "), Microsoft.VisualBasic.VbStrConv.Narrow, 0);
            }
        }

        /// <summary>
        /// Replaces the grid's built-in copy: whatever cells were selected, the clipboard ends up
        /// holding either the whole matrix as tab-separated text or an empty string. That text is
        /// laid out so the paste handler below can read it back unchanged.
        /// </summary>
        private void XDG_ClipboardCopying(object sender, Infragistics.Windows.DataPresenter.Events.ClipboardCopyingEventArgs e)
        {
            // Cancelling stops the grid from putting its own rendering of the selected cells on
            // the clipboard, so only the Clipboard.SetData calls below decide what is copied.
            e.Cancel = true;

                // コピー元の Field
                Infragistics.Windows.DataPresenter.Field f = e.GetSourceField(0);
                Infragistics.Windows.DataPresenter.LabelValueHolder labelValue = e.GetLabelValueHolder(0);

            // Only the first source field of the copy decides the branch. A copy whose first field
            // is cell_empty copies the full matrix, and a copy starting on any other field clears
            // the clipboard text instead.
            if (f.Name == "cell_empty")
            {
                // The matrix lives entirely in element 0 of the view model's
                // mProductPriceMatrixesList. The grid's DataContext must be a Y_4_1_2ViewModel
                // whose list holds at least one entry for source[0] to be read below.
                List<m_product_price_matrixesCondition> source = ((XamDataGrid)sender).DataContext == null
                    ? null
                    : ((Y_4_1_2ViewModel)((XamDataGrid)sender).DataContext).mProductPriceMatrixesList;

                // The text starts with a tab so that the top-left corner is blank and the eight
                // column names sit above the eight value columns. The paste handler relies on this
                // and skips field 0 of the header line.
                string dataCopy = "\t";
                // Nine lines are built, each ending in CR LF: the header of col_item_name1 to
                // col_item_name8, then for matrix rows 1 to 8 the row name followed by its eight
                // values in column order. A null value concatenates as an empty string and a
                // decimal as its ToString text, so a row named A with row1_1 = 12.5 and the rest
                // null becomes A, tab, 12.5, then seven tabs.
                dataCopy = dataCopy + source[0].col_item_name1 + "\t" + source[0].col_item_name2 + "\t" + source[0].col_item_name3 + "\t" + source[0].col_item_name4 + "\t" + source[0].col_item_name5 +
                           "\t" + source[0].col_item_name6 + "\t" + source[0].col_item_name7 + "\t" + source[0].col_item_name8 +
                             "\r\n" +
                            source[0].row_item_name1 + "\t" + source[0].row1_1 + "\t" + source[0].row1_2 + "\t" + source[0].row1_3 + "\t" + source[0].row1_4 + "\t" + source[0].row1_5 + "\t" + source[0].row1_6 + "\t" + source[0].row1_7 + "\t" + source[0].row1_8 +
                             "\r\n" +
                            source[0].row_item_name2 + "\t" + source[0].row2_1 + "\t" + source[0].row2_2 + "\t" + source[0].row2_3 + "\t" + source[0].row2_4 + "\t" + source[0].row2_5 + "\t" + source[0].row2_6 + "\t" + source[0].row2_7 + "\t" + source[0].row2_8 +
                             "\r\n" +
                            source[0].row_item_name3 + "\t" + source[0].row3_1 + "\t" + source[0].row3_2 + "\t" + source[0].row3_3 + "\t" + source[0].row3_4 + "\t" + source[0].row3_5 + "\t" + source[0].row3_6 + "\t" + source[0].row3_7 + "\t" + source[0].row3_8 +
                             "\r\n" +
                            source[0].row_item_name4 + "\t" + source[0].row4_1 + "\t" + source[0].row4_2 + "\t" + source[0].row4_3 + "\t" + source[0].row4_4 + "\t" + source[0].row4_5 + "\t" + source[0].row4_6 + "\t" + source[0].row4_7 + "\t" + source[0].row4_8 +
                             "\r\n" +
                            source[0].row_item_name5 + "\t" + source[0].row5_1 + "\t" + source[0].row5_2 + "\t" + source[0].row5_3 + "\t" + source[0].row5_4 + "\t" + source[0].row5_5 + "\t" + source[0].row5_6 + "\t" + source[0].row5_7 + "\t" + source[0].row5_8 +
                             "\r\n" +
                            source[0].row_item_name6 + "\t" + source[0].row6_1 + "\t" + source[0].row6_2 + "\t" + source[0].row6_3 + "\t" + source[0].row6_4 + "\t" + source[0].row6_5 + "\t" + source[0].row6_6 + "\t" + source[0].row6_7 + "\t" + source[0].row6_8 +
                             "\r\n" +
                            source[0].row_item_name7 + "\t" + source[0].row7_1 + "\t" + source[0].row7_2 + "\t" + source[0].row7_3 + "\t" + source[0].row7_4 + "\t" + source[0].row7_5 + "\t" + source[0].row7_6 + "\t" + source[0].row7_7 + "\t" + source[0].row7_8 +
                             "\r\n" +
                            source[0].row_item_name8 + "\t" + source[0].row8_1 + "\t" + source[0].row8_2 + "\t" + source[0].row8_3 + "\t" + source[0].row8_4 + "\t" + source[0].row8_5 + "\t" + source[0].row8_6 + "\t" + source[0].row8_7 + "\t" + source[0].row8_8 +
                             "\r\n";

                // Puts the matrix on the clipboard as plain text. Because the last line also ends
                // in CR LF, pasting this text back yields an empty tenth line, which the paste
                // handler never reads.
                Clipboard.SetData(System.Windows.DataFormats.Text, dataCopy);
            }
            else
            {
                // For any other starting field the clipboard is left holding an empty string
                // rather than the grid's default copy.
                Clipboard.SetData(System.Windows.DataFormats.Text, "");
            }
        }

        private void XDG_ClipboardPasting(object sender, Infragistics.Windows.DataPresenter.Events.ClipboardPastingEventArgs e)
        {
            // Cancelling suppresses the grid's own paste in every case, including when the active
            // cell is not cell_empty, where nothing is pasted at all.
            e.Cancel = true;
            // sender is the grid that raised the event, and its DataContext supplies the view
            // model used below.
            XamDataGrid xdg = sender as XamDataGrid;

            // A paste is only accepted while the cell_empty field holds the active cell, mirroring
            // the copy handler. With no active cell, the paste is dropped without any message.
            if (xdg.ActiveCell != null && xdg.ActiveCell.Field.Name == "cell_empty")
            {
                // If the clipboard has no text format, the block below is skipped and the matrix
                // keeps its current content, because clearing only happens after text is found.
                IDataObject data = System.Windows.Clipboard.GetDataObject();
                // データ貼り付け
                if (data.GetDataPresent(DataFormats.Text))
                {
                    // 文字列取得
                    string setData = (string)data.GetData(DataFormats.Text);

                    // 改行で区切る
                    String[] dataRows = setData.Split(new[] { "\r\n" }, StringSplitOptions.None);

                    // The text is split on CR LF only, so text that uses bare LF line breaks stays
                    // one line and is read entirely as the header. Every write below goes to
                    // source[0], so the list must hold at least one element.
                    var source = ((Y_4_1_2ViewModel)xdg.DataContext).mProductPriceMatrixesList;
                    //貼り付け対象クリア
                    source[0].row_item_name1 = "";
                    // Every row name and column name is reset to an empty string before parsing.
                    // Rows and columns the pasted text does not reach therefore end up blank
                    // instead of keeping old names.
                    source[0].row_item_name2 = "";
                    source[0].row_item_name3 = "";
                    source[0].row_item_name4 = "";
                    source[0].row_item_name5 = "";
                    source[0].row_item_name6 = "";
                    source[0].row_item_name7 = "";
                    source[0].row_item_name8 = "";
                    source[0].col_item_name1 = "";
                    source[0].col_item_name2 = "";
                    source[0].col_item_name3 = "";
                    source[0].col_item_name4 = "";
                    source[0].col_item_name5 = "";
                    source[0].col_item_name6 = "";
                    source[0].col_item_name7 = "";
                    source[0].col_item_name8 = "";
                    // The 64 values row1_1 to row8_8 are set to null, the blank state that the
                    // copy handler writes as an empty field. A paste with fewer rows or columns
                    // leaves the rest null.
                    source[0].row1_1 = null;
                    source[0].row1_2 = null;
                    source[0].row1_3 = null;
                    source[0].row1_4 = null;
                    source[0].row1_5 = null;
                    source[0].row1_6 = null;
                    source[0].row1_7 = null;
                    source[0].row1_8 = null;
                    source[0].row2_1 = null;
                    source[0].row2_2 = null;
                    source[0].row2_3 = null;
                    source[0].row2_4 = null;
                    source[0].row2_5 = null;
                    source[0].row2_6 = null;
                    source[0].row2_7 = null;
                    source[0].row2_8 = null;
                    source[0].row3_1 = null;
                    source[0].row3_2 = null;
                    source[0].row3_3 = null;
                    source[0].row3_4 = null;
                    source[0].row3_5 = null;
                    source[0].row3_6 = null;
                    source[0].row3_7 = null;
                    source[0].row3_8 = null;
                    source[0].row4_1 = null;
                    source[0].row4_2 = null;
                    source[0].row4_3 = null;
                    source[0].row4_4 = null;
                    source[0].row4_5 = null;
                    source[0].row4_6 = null;
                    source[0].row4_7 = null;
                    source[0].row4_8 = null;
                    source[0].row5_1 = null;
                    source[0].row5_2 = null;
                    source[0].row5_3 = null;
                    source[0].row5_4 = null;
                    source[0].row5_5 = null;
                    source[0].row5_6 = null;
                    source[0].row5_7 = null;
                    source[0].row5_8 = null;
                    source[0].row6_1 = null;
                    source[0].row6_2 = null;
                    source[0].row6_3 = null;
                    source[0].row6_4 = null;
                    source[0].row6_5 = null;
                    source[0].row6_6 = null;
                    source[0].row6_7 = null;
                    source[0].row6_8 = null;
                    source[0].row7_1 = null;
                    source[0].row7_2 = null;
                    source[0].row7_3 = null;
                    source[0].row7_4 = null;
                    source[0].row7_5 = null;
                    source[0].row7_6 = null;
                    source[0].row7_7 = null;
                    source[0].row7_8 = null;
                    source[0].row8_1 = null;
                    source[0].row8_2 = null;
                    source[0].row8_3 = null;
                    source[0].row8_4 = null;
                    source[0].row8_5 = null;
                    source[0].row8_6 = null;
                    source[0].row8_7 = null;
                    source[0].row8_8 = null;

                    if (dataRows.Length > 1)
                    {
                        // タブ区切りで整列
                        string[] drow = dataRows[1].Split(new[] { "\t" }, StringSplitOptions.None);

                        // col counts the tab-separated fields. Field 0 is the row name and field
                        // k, for k from 1 to 8, goes to row1_k, so with col = 3 only row1_1 and
                        // row1_2 are set and the rest stay null.
                        var col = drow.Length;
                        // A line whose first field is empty is treated as an absent row, and its
                        // values are blanked even if numbers follow. Split always returns at least
                        // one element, so the col >= 1 part holds for any line.
                        if (col >= 1 && drow[0] != "")
                        {
                            source[0].row_item_name1 = drow[0];
                            // result is only the out target for TryParse. A value is stored only
                            // when the parse succeeds, and otherwise null is stored.
                            decimal result = 0;
                            if (col >= 2)
                            {
                                // decimal.TryParse uses the current culture with
                                // NumberStyles.Number. Under a culture whose group separator is a
                                // comma, 1,200 reads as 1200, while an empty or non-numeric field
                                // such as abc becomes null instead of raising an error.
                                source[0].row1_1 = decimal.TryParse(drow[1], out result) ? (decimal?)result : null;
                            }
                            if (col >= 3)
                            {
                                source[0].row1_2 = decimal.TryParse(drow[2], out result) ? (decimal?)result : null;
                            }
                            if (col >= 4)
                            {
                                source[0].row1_3 = decimal.TryParse(drow[3], out result) ? (decimal?)result : null;
                            }
                            if (col >= 5)
                            {
                                source[0].row1_4 = decimal.TryParse(drow[4], out result) ? (decimal?)result : null;
                            }
                            if (col >= 6)
                            {
                                source[0].row1_5 = decimal.TryParse(drow[5], out result) ? (decimal?)result : null;
                            }
                            if (col >= 7)
                            {
                                source[0].row1_6 = decimal.TryParse(drow[6], out result) ? (decimal?)result : null;
                            }
                            if (col >= 8)
                            {
                                source[0].row1_7 = decimal.TryParse(drow[7], out result) ? (decimal?)result : null;
                            }
                            if (col >= 9)
                            {
                                // Field 8 is the last one read for a row. A tenth field and any
                                // after it on the same line are dropped.
                                source[0].row1_8 = decimal.TryParse(drow[8], out result) ? (decimal?)result : null;
                            }
                        }
                        else
                        {
                            // Repeats the clearing done above for this row, so an empty first
                            // field leaves row 1 fully blank whatever else the line holds.
                            source[0].row_item_name1 = "";
                            source[0].row1_1 = null;
                            source[0].row1_2 = null;
                            source[0].row1_3 = null;
                            source[0].row1_4 = null;
                            source[0].row1_5 = null;
                            source[0].row1_6 = null;
                            source[0].row1_7 = null;
                            source[0].row1_8 = null;
                        }
                    }

                    if (dataRows.Length > 2)
                    {
                        // タブ区切りで整列
                        string[] drow = dataRows[2].Split(new[] { "\t" }, StringSplitOptions.None);

                        // Same field mapping as for row 1: field k goes to row2_k, and missing
                        // fields leave their cells null.
                        var col = drow.Length;
                        if (col >= 1 && drow[0] != "")
                        {
                            source[0].row_item_name2 = drow[0];
                            decimal result = 0;
                            if (col >= 2)
                            {
                                source[0].row2_1 = decimal.TryParse(drow[1], out result) ? (decimal?)result : null;
                            }
                            if (col >= 3)
                            {
                                source[0].row2_2 = decimal.TryParse(drow[2], out result) ? (decimal?)result : null;
                            }
                            if (col >= 4)
                            {
                                source[0].row2_3 = decimal.TryParse(drow[3], out result) ? (decimal?)result : null;
                            }
                            if (col >= 5)
                            {
                                source[0].row2_4 = decimal.TryParse(drow[4], out result) ? (decimal?)result : null;
                            }
                            if (col >= 6)
                            {
                                source[0].row2_5 = decimal.TryParse(drow[5], out result) ? (decimal?)result : null;
                            }
                            if (col >= 7)
                            {
                                source[0].row2_6 = decimal.TryParse(drow[6], out result) ? (decimal?)result : null;
                            }
                            if (col >= 8)
                            {
                                source[0].row2_7 = decimal.TryParse(drow[7], out result) ? (decimal?)result : null;
                            }
                            if (col >= 9)
                            {
                                source[0].row2_8 = decimal.TryParse(drow[8], out result) ? (decimal?)result : null;
                            }
                        }
                        else
                        {
                            // A row 2 line with an empty first field leaves the row name empty and
                            // all eight row 2 values null.
                            source[0].row_item_name2 = "";
                            source[0].row2_1 = null;
                            source[0].row2_2 = null;
                            source[0].row2_3 = null;
                            source[0].row2_4 = null;
                            source[0].row2_5 = null;
                            source[0].row2_6 = null;
                            source[0].row2_7 = null;
                            source[0].row2_8 = null;
                        }
                    }

                    if (dataRows.Length > 3)
                    {
                        // タブ区切りで整列
                        string[] drow = dataRows[3].Split(new[] { "\t" }, StringSplitOptions.None);

                        var col = drow.Length;
                        if (col >= 1 && drow[0] != "")
                        {
                            source[0].row_item_name3 = drow[0];
                            decimal result = 0;
                            if (col >= 2)
                            {
                                source[0].row3_1 = decimal.TryParse(drow[1], out result) ? (decimal?)result : null;
                            }
                            if (col >= 3)
                            {
                                source[0].row3_2 = decimal.TryParse(drow[2], out result) ? (decimal?)result : null;
                            }
                            if (col >= 4)
                            {
                                source[0].row3_3 = decimal.TryParse(drow[3], out result) ? (decimal?)result : null;
                            }
                            if (col >= 5)
                            {
                                source[0].row3_4 = decimal.TryParse(drow[4], out result) ? (decimal?)result : null;
                            }
                            if (col >= 6)
                            {
                                source[0].row3_5 = decimal.TryParse(drow[5], out result) ? (decimal?)result : null;
                            }
                            if (col >= 7)
                            {
                                source[0].row3_6 = decimal.TryParse(drow[6], out result) ? (decimal?)result : null;
                            }
                            if (col >= 8)
                            {
                                source[0].row3_7 = decimal.TryParse(drow[7], out result) ? (decimal?)result : null;
                            }
                            // For the line Z, 7, x, five empty fields and 9, eight tabs in all,
                            // row3_1 is 7, row3_2 is null from the failed parse, row3_3 to row3_7
                            // are null from the empty fields, and row3_8 is 9.
                            if (col >= 9)
                            {
                                source[0].row3_8 = decimal.TryParse(drow[8], out result) ? (decimal?)result : null;
                            }
                        }
                        else
                        {
                            source[0].row_item_name3 = "";
                            source[0].row3_1 = null;
                            source[0].row3_2 = null;
                            source[0].row3_3 = null;
                            source[0].row3_4 = null;
                            source[0].row3_5 = null;
                            source[0].row3_6 = null;
                            source[0].row3_7 = null;
                            source[0].row3_8 = null;
                        }
                    }

                    if (dataRows.Length > 4)
                    {
                        // タブ区切りで整列
                        string[] drow = dataRows[4].Split(new[] { "\t" }, StringSplitOptions.None);

                        var col = drow.Length;
                        if (col >= 1 && drow[0] != "")
                        {
                            source[0].row_item_name4 = drow[0];
                            decimal result = 0;
                            if (col >= 2)
                            {
                                source[0].row4_1 = decimal.TryParse(drow[1], out result) ? (decimal?)result : null;
                            }
                            if (col >= 3)
                            {
                                source[0].row4_2 = decimal.TryParse(drow[2], out result) ? (decimal?)result : null;
                            }
                            if (col >= 4)
                            {
                                source[0].row4_3 = decimal.TryParse(drow[3], out result) ? (decimal?)result : null;
                            }
                            if (col >= 5)
                            {
                                source[0].row4_4 = decimal.TryParse(drow[4], out result) ? (decimal?)result : null;
                            }
                            if (col >= 6)
                            {
                                source[0].row4_5 = decimal.TryParse(drow[5], out result) ? (decimal?)result : null;
                            }
                            if (col >= 7)
                            {
                                source[0].row4_6 = decimal.TryParse(drow[6], out result) ? (decimal?)result : null;
                            }
                            if (col >= 8)
                            {
                                source[0].row4_7 = decimal.TryParse(drow[7], out result) ? (decimal?)result : null;
                            }
                            if (col >= 9)
                            {
                                source[0].row4_8 = decimal.TryParse(drow[8], out result) ? (decimal?)result : null;
                            }
                        }
                        else
                        {
                            source[0].row_item_name4 = "";
                            source[0].row4_1 = null;
                            source[0].row4_2 = null;
                            source[0].row4_3 = null;
                            source[0].row4_4 = null;
                            source[0].row4_5 = null;
                            source[0].row4_6 = null;
                            source[0].row4_7 = null;
                            source[0].row4_8 = null;
                        }
                    }

                    if (dataRows.Length > 5)
                    {
                        // タブ区切りで整列
                        string[] drow = dataRows[5].Split(new[] { "\t" }, StringSplitOptions.None);

                        var col = drow.Length;
                        if (col >= 1 && drow[0] != "")
                        {
                            source[0].row_item_name5 = drow[0];
                            decimal result = 0;
                            if (col >= 2)
                            {
                                source[0].row5_1 = decimal.TryParse(drow[1], out result) ? (decimal?)result : null;
                            }
                            if (col >= 3)
                            {
                                source[0].row5_2 = decimal.TryParse(drow[2], out result) ? (decimal?)result : null;
                            }
                            if (col >= 4)
                            {
                                source[0].row5_3 = decimal.TryParse(drow[3], out result) ? (decimal?)result : null;
                            }
                            if (col >= 5)
                            {
                                source[0].row5_4 = decimal.TryParse(drow[4], out result) ? (decimal?)result : null;
                            }
                            if (col >= 6)
                            {
                                source[0].row5_5 = decimal.TryParse(drow[5], out result) ? (decimal?)result : null;
                            }
                            if (col >= 7)
                            {
                                source[0].row5_6 = decimal.TryParse(drow[6], out result) ? (decimal?)result : null;
                            }
                            if (col >= 8)
                            {
                                source[0].row5_7 = decimal.TryParse(drow[7], out result) ? (decimal?)result : null;
                            }
                            if (col >= 9)
                            {
                                source[0].row5_8 = decimal.TryParse(drow[8], out result) ? (decimal?)result : null;
                            }
                        }
                        else
                        {
                            source[0].row_item_name5 = "";
                            source[0].row5_1 = null;
                            source[0].row5_2 = null;
                            source[0].row5_3 = null;
                            source[0].row5_4 = null;
                            source[0].row5_5 = null;
                            source[0].row5_6 = null;
                            source[0].row5_7 = null;
                            source[0].row5_8 = null;
                        }
                    }

                    if (dataRows.Length > 6)
                    {
                        // タブ区切りで整列
                        string[] drow = dataRows[6].Split(new[] { "\t" }, StringSplitOptions.None);

                        var col = drow.Length;
                        if (col >= 1 && drow[0] != "")
                        {
                            source[0].row_item_name6 = drow[0];
                            decimal result = 0;
                            if (col >= 2)
                            {
                                source[0].row6_1 = decimal.TryParse(drow[1], out result) ? (decimal?)result : null;
                            }
                            if (col >= 3)
                            {
                                source[0].row6_2 = decimal.TryParse(drow[2], out result) ? (decimal?)result : null;
                            }
                            if (col >= 4)
                            {
                                source[0].row6_3 = decimal.TryParse(drow[3], out result) ? (decimal?)result : null;
                            }
                            if (col >= 5)
                            {
                                source[0].row6_4 = decimal.TryParse(drow[4], out result) ? (decimal?)result : null;
                            }
                            if (col >= 6)
                            {
                                source[0].row6_5 = decimal.TryParse(drow[5], out result) ? (decimal?)result : null;
                            }
                            if (col >= 7)
                            {
                                source[0].row6_6 = decimal.TryParse(drow[6], out result) ? (decimal?)result : null;
                            }
                            if (col >= 8)
                            {
                                source[0].row6_7 = decimal.TryParse(drow[7], out result) ? (decimal?)result : null;
                            }
                            if (col >= 9)
                            {
                                source[0].row6_8 = decimal.TryParse(drow[8], out result) ? (decimal?)result : null;
                            }
                        }
                        else
                        {
                            source[0].row_item_name6 = "";
                            source[0].row6_1 = null;
                            source[0].row6_2 = null;
                            source[0].row6_3 = null;
                            source[0].row6_4 = null;
                            source[0].row6_5 = null;
                            source[0].row6_6 = null;
                            source[0].row6_7 = null;
                            source[0].row6_8 = null;
                        }
                    }

                    if (dataRows.Length > 7)
                    {
                        // タブ区切りで整列
                        string[] drow = dataRows[7].Split(new[] { "\t" }, StringSplitOptions.None);

                        var col = drow.Length;
                        if (col >= 1 && drow[0] != "")
                        {
                            source[0].row_item_name7 = drow[0];
                            decimal result = 0;
                            if (col >= 2)
                            {
                                source[0].row7_1 = decimal.TryParse(drow[1], out result) ? (decimal?)result : null;
                            }
                            if (col >= 3)
                            {
                                source[0].row7_2 = decimal.TryParse(drow[2], out result) ? (decimal?)result : null;
                            }
                            if (col >= 4)
                            {
                                source[0].row7_3 = decimal.TryParse(drow[3], out result) ? (decimal?)result : null;
                            }
                            if (col >= 5)
                            {
                                source[0].row7_4 = decimal.TryParse(drow[4], out result) ? (decimal?)result : null;
                            }
                            if (col >= 6)
                            {
                                source[0].row7_5 = decimal.TryParse(drow[5], out result) ? (decimal?)result : null;
                            }
                            if (col >= 7)
                            {
                                source[0].row7_6 = decimal.TryParse(drow[6], out result) ? (decimal?)result : null;
                            }
                            if (col >= 8)
                            {
                                source[0].row7_7 = decimal.TryParse(drow[7], out result) ? (decimal?)result : null;
                            }
                            if (col >= 9)
                            {
                                source[0].row7_8 = decimal.TryParse(drow[8], out result) ? (decimal?)result : null;
                            }
                        }
                        else
                        {
                            source[0].row_item_name7 = "";
                            source[0].row7_1 = null;
                            source[0].row7_2 = null;
                            source[0].row7_3 = null;
                            source[0].row7_4 = null;
                            source[0].row7_5 = null;
                            source[0].row7_6 = null;
                            source[0].row7_7 = null;
                            source[0].row7_8 = null;
                        }
                    }

                    if (dataRows.Length > 8)
                    {
                        // タブ区切りで整列
                        string[] drow = dataRows[8].Split(new[] { "\t" }, StringSplitOptions.None);

                        var col = drow.Length;
                        if (col >= 1 && drow[0] != "")
                        {
                            source[0].row_item_name8 = drow[0];
                            decimal result = 0;
                            if (col >= 2)
                            {
                                source[0].row8_1 = decimal.TryParse(drow[1], out result) ? (decimal?)result : null;
                            }
                            if (col >= 3)
                            {
                                source[0].row8_2 = decimal.TryParse(drow[2], out result) ? (decimal?)result : null;
                            }
                            if (col >= 4)
                            {
                                source[0].row8_3 = decimal.TryParse(drow[3], out result) ? (decimal?)result : null;
                            }
                            if (col >= 5)
                            {
                                source[0].row8_4 = decimal.TryParse(drow[4], out result) ? (decimal?)result : null;
                            }
                            if (col >= 6)
                            {
                                source[0].row8_5 = decimal.TryParse(drow[5], out result) ? (decimal?)result : null;
                            }
                            if (col >= 7)
                            {
                                source[0].row8_6 = decimal.TryParse(drow[6], out result) ? (decimal?)result : null;
                            }
                            if (col >= 8)
                            {
                                source[0].row8_7 = decimal.TryParse(drow[7], out result) ? (decimal?)result : null;
                            }
                            if (col >= 9)
                            {
                                source[0].row8_8 = decimal.TryParse(drow[8], out result) ? (decimal?)result : null;
                            }
                        }
                        else
                        {
                            source[0].row_item_name8 = "";
                            source[0].row8_1 = null;
                            source[0].row8_2 = null;
                            source[0].row8_3 = null;
                            source[0].row8_4 = null;
                            source[0].row8_5 = null;
                            source[0].row8_6 = null;
                            source[0].row8_7 = null;
                            source[0].row8_8 = null;
                        }
                    }

                    // タブ区切りで整列
                    string[] dcol = dataRows[0].Split(new[] { "\t" }, StringSplitOptions.None);

                    var rcol = dcol.Length;
                    // rcol equals dcol.Length, so the test reduces to field 1 existing and being
                    // non-empty. For a header of tab, A, tab, B, dcol has length 3, so columns 1
                    // and 2 become A and B and columns 3 to 8 are cleared.
                    if (rcol >= 1 && dcol.Length > 1 && dcol[1] != "")
                    {
                        // Only the name is set here. The values under column 1 keep whatever the
                        // data lines supplied.
                        source[0].col_item_name1 = dcol[1];
                    }
                    else
                    {
                        // A blank column 1 header drops row1_1 to row8_1 even if the data lines
                        // carried numbers there, so a value column must have a name to survive a
                        // paste.
                        source[0].col_item_name1 = "";
                        source[0].row1_1 = null;
                        source[0].row2_1 = null;
                        source[0].row3_1 = null;
                        source[0].row4_1 = null;
                        source[0].row5_1 = null;
                        source[0].row6_1 = null;
                        source[0].row7_1 = null;
                        source[0].row8_1 = null;
                    }

                    // Column 2 follows the same rule using field 2 of the header line.
                    if (rcol >= 2 && dcol.Length > 2 && dcol[2] != "")
                    {
                        source[0].col_item_name2 = dcol[2];
                    }
                    else
                    {
                        // Without a column 2 name, row1_2 to row8_2 are nulled across all rows.
                        source[0].col_item_name2 = "";
                        source[0].row1_2 = null;
                        source[0].row2_2 = null;
                        source[0].row3_2 = null;
                        source[0].row4_2 = null;
                        source[0].row5_2 = null;
                        source[0].row6_2 = null;
                        source[0].row7_2 = null;
                        source[0].row8_2 = null;
                    }

                    // Column 3 is named from header field 3 when present and non-empty.
                    if (rcol >= 3 && dcol.Length > 3 && dcol[3] != "")
                    {
                        source[0].col_item_name3 = dcol[3];
                    }
                    else
                    {
                        source[0].col_item_name3 = "";
                        source[0].row1_3 = null;
                        source[0].row2_3 = null;
                        source[0].row3_3 = null;
                        source[0].row4_3 = null;
                        source[0].row5_3 = null;
                        source[0].row6_3 = null;
                        source[0].row7_3 = null;
                        source[0].row8_3 = null;
                    }

                    // Column 4 is named from header field 4. A header with only four fields,
                    // corner plus three names, fails this test.
                    if (rcol >= 4 && dcol.Length > 4 && dcol[4] != "")
                    {
                        source[0].col_item_name4 = dcol[4];
                    }
                    else
                    {
                        source[0].col_item_name4 = "";
                        source[0].row1_4 = null;
                        source[0].row2_4 = null;
                        source[0].row3_4 = null;
                        source[0].row4_4 = null;
                        source[0].row5_4 = null;
                        source[0].row6_4 = null;
                        source[0].row7_4 = null;
                        source[0].row8_4 = null;
                    }

                    // Column 5 uses header field 5 under the same rule.
                    if (rcol >= 5 && dcol.Length > 5 && dcol[5] != "")
                    {
                        source[0].col_item_name5 = dcol[5];
                    }
                    else
                    {
                        source[0].col_item_name5 = "";
                        source[0].row1_5 = null;
                        source[0].row2_5 = null;
                        source[0].row3_5 = null;
                        source[0].row4_5 = null;
                        source[0].row5_5 = null;
                        source[0].row6_5 = null;
                        source[0].row7_5 = null;
                        source[0].row8_5 = null;
                    }

                    // Column 6 uses header field 6.
                    if (rcol >= 6 && dcol.Length > 6 && dcol[6] != "")
                    {
                        source[0].col_item_name6 = dcol[6];
                    }
                    else
                    {
                        source[0].col_item_name6 = "";
                        source[0].row1_6 = null;
                        source[0].row2_6 = null;
                        source[0].row3_6 = null;
                        source[0].row4_6 = null;
                        source[0].row5_6 = null;
                        source[0].row6_6 = null;
                        source[0].row7_6 = null;
                        source[0].row8_6 = null;
                    }

                    // Column 7 uses header field 7.
                    if (rcol >= 7 && dcol.Length > 7 && dcol[7] != "")
                    {
                        source[0].col_item_name7 = dcol[7];
                    }
                    else
                    {
                        source[0].col_item_name7 = "";
                        source[0].row1_7 = null;
                        source[0].row2_7 = null;
                        source[0].row3_7 = null;
                        source[0].row4_7 = null;
                        source[0].row5_7 = null;
                        source[0].row6_7 = null;
                        source[0].row7_7 = null;
                        source[0].row8_7 = null;
                    }

                    // Column 8 is the last one named. Header fields past index 8 are ignored,
                    // matching the eight value fields read per row.
                    if (rcol >= 8 && dcol.Length > 8 && dcol[8] != "")
                    {
                        source[0].col_item_name8 = dcol[8];
                    }
                    else
                    {
                        // Without a column 8 name, row1_8 to row8_8 are nulled, which also blanks
                        // the last value of every row parsed above.
                        source[0].col_item_name8 = "";
                        source[0].row1_8 = null;
                        source[0].row2_8 = null;
                        source[0].row3_8 = null;
                        source[0].row4_8 = null;
                        source[0].row5_8 = null;
                        source[0].row6_8 = null;
                        source[0].row7_8 = null;
                        source[0].row8_8 = null;
                    }

                }
            }
        }
        #endregion
        // 追加 20210618
        private void XDG_ClipboardOperationError(object sender, ClipboardOperationErrorEventArgs e)
        {
            // Turns off the grid's built-in error message when a clipboard operation fails. This
            // handler reports the failure in no other way.
            e.DisplayErrorMessage = false;
        }

        // 追加 20210618
        public static System.Collections.IDictionary CurrentProperties
        {
            // Static shortcut to the application-wide Properties dictionary of
            // Application.Current. It is shared by everything in the running application and is
            // not tied to any instance of this control.
            get
            {
                return System.Windows.Application.Current.Properties;
            }
        }

        /// <summary>
        /// 「商品名フリガナ」説明アイコンクリック(1)
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        private void HelpImage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the first help popup. Setting IsOpen again while it is already open has no
            // further effect.
            HelpPopup.IsOpen = true;
        }

        /// <summary>
        /// 「商品名フリガナ」説明アイコンクリック(2)
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        private void HelpImage_MouseLeftButtonUp2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens HelpPopup2, the second of three separate popups, each opened by its own icon
            // handler.
            HelpPopup2.IsOpen = true;
        }

        /// <summary>
        /// 「商品名フリガナ」説明アイコンクリック(3)
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        private void HelpImage_MouseLeftButtonUp3(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens HelpPopup3. Nothing in this class sets any of the three popups' IsOpen back to
            // false.
            HelpPopup3.IsOpen = true;
        }
    }
}

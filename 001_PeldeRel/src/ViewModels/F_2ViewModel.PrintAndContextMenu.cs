/*
 * View-model logic for the slip screen's print button and the right-click menu of CenterSlipGrid.
 * Print can save pending edits first, opens the report preview and, depending on its return code,
 * a follow-up tab. Header and Details keep their own fields and copy each new value into either
 * the order or the purchase fields of PurchaseDetail, chosen by the selected tab. The menu
 * commands are created once on first access and cached in fields. They read and write
 * CenterSlipGrid through the column map and its selected ranges, and use the system clipboard as
 * tab- and CR-separated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Livet;
using Livet.Messaging;
using System.Reflection;
using System.Windows.Input;

using PeldeRel.Models;
using PeldeRel.Infrastructures;
using PeldeRel.Views;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Tools;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 画面から帳票を発行する処理
        /// </summary>
        /// <param name="reportType"></param>
        protected virtual void Print(Enums.ReportTypes reportType)
        {
            // When the screen is still in edit mode, AutoRegistSaveData runs first, so the preview
            // below is built only after it.
            if (IsEditing())
            {
                AutoRegistSaveData();
            }

            // Warns about hidden rows (display_flag 0) that still carry a positive amount, except
            // on the BuySubmitLatter tab. It is a warning only: printing continues whether or not
            // such rows exist.
            if (SlipEnum.Type.BuySubmitLatter != _selectedTabEnum
                && CenterSlipGrid.ItemsSource.Cast<t_project_slip_details>().Where(x => x.display_flag == 0 && x.amount > 0).Count() > 0)
            {
                ShowMessage.ShowWarnMessages(MessageError.E9999, new string[] { "非表示設定の行が存在するため\r\n明細の合計と合計金額に差異が発生します。\r\n明細右端の『表示』を確認してください。" });
            }

            // The preview always gets a single-element list holding this screen's ProjectBaseId,
            // plus this view model itself.
            var projectBaseIdList = new List<int>() { ProjectBaseId };
            var z_6_1Detail = new Z_6_1ViewModel(reportType, projectBaseIdList, this);
            Messenger.Raise(new TransitionMessage(z_6_1Detail, "PreviewCommand"));

            // ReturnModel is read right after Raise returns. Only code 5 opens the Z_6_2 tab,
            // built from the preview's view model; any other code ends the method.
            if (z_6_1Detail.ReturnModel.ReturnCode == 5)
            {
                var z_6_2Detail = new Z_6_2Window() { DataContext = new Z_6_2ViewModel(z_6_1Detail) };
                OpenTabWithParam("Z_6_2", z_6_2Detail, false);
            }
        }

        /// <summary>
        /// ヘッダ情報
        /// </summary>
        public t_project_slip_headers Header
        {
            get { return _header; }
            set
            {
                // Reference comparison: assigning the same instance again skips both the copy into
                // PurchaseDetail and the change notification.
                if (_header == value)
                {
                    return;
                }

                _header = value;

                // Only the BuyPurchaseOrder tab writes to the order header. Every other tab writes
                // to the purchase header.
                if (Enums.SlipEnum.Type.BuyPurchaseOrder == SelectedTabEnum)
                {
                    this.PurchaseDetail.t_purchase_slip_order_header = value;
                    RaisePropertyChanged("PurchaseDetail.t_purchase_slip_order_header ");
                }
                else
                {
                    this.PurchaseDetail.t_purchase_slip_purchase_header = value;
                    RaisePropertyChanged("PurchaseDetail.t_purchase_slip_purchase_header");
                }
            }
        }

        /// <summary>
        /// 明細情報
        /// </summary>
        public List<t_project_slip_details> Details
        {
            get { return _details; }
            set
            {
                // Same instance check as Header, so reassigning the same list does nothing.
                if (_details == value)
                {
                    return;
                }

                _details = value;

                // Same tab split as Header: order details for BuyPurchaseOrder, purchase details
                // for all other tabs.
                if (Enums.SlipEnum.Type.BuyPurchaseOrder == SelectedTabEnum)
                {
                    this.PurchaseDetail.t_purchase_slip_order_details = value;
                    RaisePropertyChanged("PurchaseDetail.t_purchase_slip_order_details ");
                }
                else {

                    this.PurchaseDetail.t_purchase_slip_purchase_details = value;
                    RaisePropertyChanged("PurchaseDetail.t_purchase_slip_purchase_details");
                }
            }
        }

        public ICommand OpenContextMenuCommand
        {
            get
            {
                // Built once and reused. The string parameter goes to RegistContextMenu, which
                // only acts on "Amount".
                if (_openContextMenuCommand == null)
                {
                    _openContextMenuCommand = new RelayCommand<string>(this.RegistContextMenu);
                }
                return _openContextMenuCommand;
            }
        }

        /// <summary>
        /// 右クリックメニュー
        /// </summary>
        /// <param name="str"></param>
        private void RegistContextMenu(string str)
        {
            // col is used only as a -1 multiplier that turns a negative discount from the dialog
            // into a positive amount.
            int col = -1;
            // Any parameter other than "Amount" leaves the method without doing anything.
            if (str == "Amount")
            {
                var isRedubedTaixTax = false;
                // Scans every detail row for a tax whose name contains "軽減". Tax ids of null, -1
                // or 0 are skipped, and the first match ends the scan. If one is found, error
                // E0139 is shown and the discount dialog is not opened.
                foreach (var row in Details)
                {
                    if (row.m_tax_id != null && row.m_tax_id != -1 && row.m_tax_id != 0)
                    {
                        var taxObj = TaxList.Where(w => w.id == row.m_tax_id).FirstOrDefault();
                        if (taxObj != null)
                        {
                            if (taxObj.tax_name.Contains("軽減"))
                            {
                                isRedubedTaixTax = true;
                                break;
                            }
                        }
                    }
                }
                if (isRedubedTaixTax)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0139);

                    return;
                }

                DiscountAmountSetting dtm;

                decimal detailAmount = decimal.Zero;
                decimal taxAmount = decimal.Zero;
                decimal? totalIncludingTax = decimal.Zero;
                decimal? grossProfitAmount = decimal.Zero;
                decimal? totalTax = decimal.Zero;

                #region 共通設定
                // Amount of the grid's active row; an empty cell counts as 0.
                detailAmount = CenterSlipGrid[CenterSlipGrid.ActiveRowIndex, _columnPosition["amount"]].Value == null ? 0 : (decimal)CenterSlipGrid[CenterSlipGrid.ActiveRowIndex, _columnPosition["amount"]].Value;
                taxAmount = 0;
                totalIncludingTax = 0;
                grossProfitAmount = 0;
                totalTax = 0;

                // Header discount minus the active row's amount. This is the value the dialog
                // receives as DiscountAmount. If discount_amount is null, the result is null too.
                grossProfitAmount = this.Header.discount_amount - detailAmount;

                decimal? taxRate = Header.tax_rate;

                // Exempt amount. It is taken out before tax is worked out and added back
                // afterwards. A null value makes the sums below null, because decimal? arithmetic
                // carries null through.
                decimal? licensingTaxAmount = Header.total_amount_exempt;

                // Tax-included mode: the exempt part is removed from the included total (with this
                // row's amount added), and the tax is split out of the rest. Example: included
                // total 1100, row -100, exempt 0 gives 1000. If RoundTheTaxAmount returned 90,
                // totalTax would be 910 and totalIncludingTax 1000.
                if (IsTaxIncluded)
                {
                    var totalAmountTaxIncluded = ((Header.total_amount_tax_included + detailAmount) - licensingTaxAmount);

                    var totalAmount = totalAmountTaxIncluded;
                    totalTax = totalAmount - SlipTool.RoundTheTaxAmount(totalAmountTaxIncluded, taxRate, PurchaseDetail.s_tax_classification, PurchaseDetail.s_tax_fraction_processing);
                    taxAmount = SlipTool.RoundTheTaxAmount(totalAmountTaxIncluded, taxRate, PurchaseDetail.s_tax_classification, PurchaseDetail.s_tax_fraction_processing);
                    totalIncludingTax = totalAmount + licensingTaxAmount;
                    totalTax = totalTax + licensingTaxAmount;
                }
                else
                {
                    // Tax-excluded mode: totalTax first holds the taxable base. Example: total
                    // 1000, row -100, exempt 100 gives a base of 800. Tax is computed on 800, then
                    // the exempt 100 is added back (900), and totalIncludingTax is 900 plus that
                    // tax. This overload is called without the fraction-processing setting.
                    var totalAmount = (Header.total_amount + detailAmount);

                    totalTax = totalAmount - licensingTaxAmount;

                    taxAmount = SlipTool.RoundTheTaxAmount(totalTax, taxRate, PurchaseDetail.s_tax_classification);

                    totalTax = totalTax + licensingTaxAmount;

                    totalIncludingTax = (totalTax + taxAmount);
                }
                // Amount minus cost, with a null cost treated as 0. Example: totalTax 1000, cost
                // 700 gives 300, which makes grossProfitRate 30.
                var totalCost = totalTax - (Header.cost_total_amount ?? 0);
                var grossProfitRate = 0m;
                // When totalTax is zero, the rate stays 0 and no division happens.
                if (totalTax != 0)
                {
                    grossProfitRate = (totalCost.Value) / totalTax.Value * 100;
                }

                // The computed rate is rounded by AmountTool and sent as the dialog's upper
                // preference. The GrossProfitAmount and GrossProfitRate fields below come from the
                // header's stored project values, not from this calculation.
                var grossProfitRatePreferenceMax = (double)AmountTool.RoundTheAmount(grossProfitRate, 1, 2);

                // Always false on this path.
                var costFunctionFlag = false;

                // The (int?) casts drop any fractional part, and null stays null. The byte?
                // conversions also keep null.
                dtm = new DiscountAmountSetting
                {
                    DetailAmount = totalTax,
                    CostAmount = Header.cost_total_amount,
                    DiscountAmount = (int?)grossProfitAmount,
                    GrossProfitAmount = (int?)Header.project_gross_profit_amount,
                    TotalIncludingTax = totalIncludingTax,
                    GrossProfitRate = (double?)Header.project_gross_profit_rate,
                    TaxAmount = taxAmount,
                    CTaxClassification = PurchaseDetail.s_tax_classification,
                    CTaxableUnitName = PurchaseDetail.s_taxable_unit == null ? null : (byte?)(PurchaseDetail.s_taxable_unit),
                    CTaxFractionProcessing = PurchaseDetail.s_tax_fraction_processing,
                    CRoundingFractional = PurchaseDetail.s_rounding_fractional == null ? null : (byte?)(PurchaseDetail.s_rounding_fractional),
                    CFractionalProcessing = PurchaseDetail.s_fractional_processing == null ? null : (byte?)(PurchaseDetail.s_fractional_processing),
                    IsCostFunctionFlag = costFunctionFlag,
                    tax_rate = taxRate,
                    GrossProfitRatePreferenceMax = grossProfitRatePreferenceMax,
                    TotalAmountExempt = Header.total_amount_exempt
                };
                #endregion
                
                // The dialog view model is disposed once its return code and data have been read.
                using (var z_7_2Detail = new Z_7_2ViewModel(dtm))
                {
                    this.Messenger.Raise(new TransitionMessage(z_7_2Detail, "OpenAmountCommand"));

                    // Only return code 0 changes the grid. Any other code leaves the active row's
                    // amount as it was.
                    switch (z_7_2Detail.ReturnModel.ReturnCode)
                    {
                        case 0:
                            var requiredDiscountAmount = ((DiscountAmountSetting)z_7_2Detail.ReturnModel.DataClass).RequiredDiscountAmount;

                            // Example: a required discount of -500 becomes 500 before it is
                            // written. A null value fails the comparison and is written as null.
                            if (requiredDiscountAmount < 0)
                            {
                                requiredDiscountAmount = requiredDiscountAmount * col;
                            }

                            // Writes to the row that is active at this moment. This is the same
                            // row read at the start, as long as the active cell has not moved.
                            CenterSlipGrid[CenterSlipGrid.ActiveRowIndex, _columnPosition["amount"]].Value = requiredDiscountAmount;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 行コピーコマンド
        /// </summary>
        public ICommand OpenCopyMenuCommand
        {
            get
            {
                if (_openCopyMenuCommand == null)
                {
                    // The row index list is not used. The text comes from each selected range, in
                    // the order of SelectedRanges.
                    _openCopyMenuCommand = new RelayCommand<List<int>>((List<int> selectedRowIndexList) =>
                    {
                        var list = new List<string>();

                        foreach (CellRange cr in CenterSlipGrid.SelectedRanges)
                        {
                            // The range ends are exclusive. Example: Row 2 with RowCount 3 covers
                            // rows 2, 3 and 4.
                            int rowEnd = cr.Row + cr.RowCount;
                            int columnEnd = cr.Column + cr.ColumnCount;

                            for (int r = cr.Row; r < rowEnd; r++)
                            {
                                var columnList = new List<string>();

                                for (int c = cr.Column; c < columnEnd; c++)
                                {
                                    var str = CenterSlipGrid.Cells[r, c].Text;
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        // Empty cells are added as-is. Non-empty ones go through
                                        // copyStringAdjustment to drop percent signs.
                                        str = copyStringAdjustment(c, str);
                                    }

                                    columnList.Add(str);
                                }
                                // Cells are joined by tabs and rows by "\r". Example: a 2x2
                                // selection gives "A\tB\rC\tD". A second range is appended as
                                // further rows.
                                list.Add(string.Join("\t", columnList));
                            }
                        }

                        string contents = String.Join("\r", list);
                        // With no selection, or a single empty cell, the text is empty and the
                        // clipboard is left untouched.
                        if (!string.IsNullOrEmpty(contents))
                        {
                            System.Windows.Forms.Clipboard.SetText(contents);
                        }
                    });
                }
                return _openCopyMenuCommand;
            }
        }

        /// <summary>
        /// 文字列整形
        /// </summary>
        /// <param name="index">列番号</param>
        /// <param name="_colString">文字列</param>
        /// <returns></returns>
        private string copyStringAdjustment(int index, string _colString)
        {
            // Strips trailing percent signs from five rate-type columns, so "12.5％" or "12.5%"
            // copies as "12.5". All other columns are returned unchanged.
            string str = _colString;

            try
            {
                // ContainsKey guards against layouts that lack the column. TrimEnd removes every
                // trailing occurrence, full-width sign first, then ASCII.
                if (_columnPosition.ContainsKey("rate") && index == _columnPosition["rate"])
                {
                    str = str.TrimEnd(new char[] { '％' });
                    str = str.TrimEnd(new char[] { '%' });
                    return str;
                }

                if (_columnPosition.ContainsKey("line_gross_profit") && index == _columnPosition["line_gross_profit"])
                {
                    str = str.TrimEnd(new char[] { '％' });
                    str = str.TrimEnd(new char[] { '%' });
                    return str;
                }

                if (_columnPosition.ContainsKey("purchase_social_insurance_charge_rate") && index == _columnPosition["purchase_social_insurance_charge_rate"])
                {
                    str = str.TrimEnd(new char[] { '％' });
                    str = str.TrimEnd(new char[] { '%' });
                    return str;
                }

                if (_columnPosition.ContainsKey("tax_rate") && index == _columnPosition["tax_rate"])
                {
                    str = str.TrimEnd(new char[] { '％' });
                    str = str.TrimEnd(new char[] { '%' });
                    return str;
                }
                if (_columnPosition.ContainsKey("court_productivity_rate") && index == _columnPosition["court_productivity_rate"])
                {
                    str = str.TrimEnd(new char[] { '％' });
                    str = str.TrimEnd(new char[] { '%' });
                    return str;
                }
            }
            catch (Exception e)
            {
                // On any exception, the error is logged and the string is returned as it stood at
                // that point.
                Logger.Error(MethodBase.GetCurrentMethod().Name + e.StackTrace);
            }

            return str;
        }

        /// <summary>
        /// ペーストコマンド
        /// </summary>
        public ICommand OpenPasteMenuCommand
        {
            get
            {
                if (_openPastMenuCommand == null)
                {
                    _openPastMenuCommand = new RelayCommand<List<int>>((List<int> selectedRowIndexList) =>
                    {
                        try
                        {
                            // クリップボードから取得
                            var clipboardData = System.Windows.Forms.Clipboard.GetText();

                            var list = new List<string>();

                            try
                            {
                                int count = 0;
                                // Rows are split on '\r' and then trimmed of '\n'. This way CRLF
                                // text and the CR-only text written by the copy command both work.
                                foreach (string text in clipboardData.Split(new[] { '\r' }))
                                {
                                    count += 1;
                                    var row = text.TrimStart(new char[] { '\n' }).TrimEnd(new char[] { '\n' });
                                    // Keeps the first piece and every middle piece, but keeps the
                                    // last piece only if it is non-empty. Example:
                                    // "A\tB\r\nC\tD\r\n" gives "A\tB" and "C\tD", and the empty
                                    // tail is dropped.
                                    if (count == 1 || count != clipboardData.Split(new[] { '\r' }).Count() || !string.IsNullOrEmpty(row))
                                    {
                                        list.Add(row);
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }

                            var row0 = 0;
                            var column0 = 0;
                            // Pasting starts at the top-left cell of the first selected range, or
                            // at 0,0 when nothing is selected.
                            foreach (CellRange cr in CenterSlipGrid.SelectedRanges)
                            {
                                row0 = cr.Row;
                                column0 = cr.Column;
                                break;
                            }
                            var currentRow = row0;

                            foreach (var rowText in list)
                            {
                                var cellTextList = rowText.Split(new[] { '\t' });
                                var currentColumn = column0;

                                // Rows are never added. Text that runs past the last grid row is
                                // dropped.
                                if (CenterSlipGrid.Rows.Count < currentRow + 1)
                                {
                                    break;
                                }

                                // Column bounds are not checked here. Any exception while writing
                                // reaches the outer catch, which shows E0053 and logs.
                                foreach (var cellText in cellTextList)
                                {
                                    CenterSlipGrid[currentRow, currentColumn].Value = cellText;
                                    currentColumn++;
                                }
                                currentRow++;

                                // A single clipboard row pasted while several rows are selected is
                                // copied into each selected row, starting at the same column. The
                                // first row is written again if it is in the list.
                                if (list.Count() == 1 && selectedRowIndexList.Count() > 1)
                                {
                                    foreach (var rowIndex in selectedRowIndexList)
                                    {
                                        currentColumn = column0;
                                        foreach (var cellText in cellTextList)
                                        {
                                            CenterSlipGrid[rowIndex, currentColumn].Value = cellText;
                                            currentColumn++;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0053);
                            Logger.Error(MethodBase.GetCurrentMethod().Name + e.StackTrace);
                        }
                    });
                }
                return _openPastMenuCommand;
            }
        }

        /// <summary>
        /// 行挿入コマンド
        /// </summary>
        public ICommand OpenInsertRowMenuCommand
        {
            get
            {
                if (_openInsertRowMenuCommand == null)
                {
                    _openInsertRowMenuCommand = new RelayCommand<List<int>>((List<int> selectedRowIndexList) =>
                    {
                        // Nothing is inserted when no row is selected.
                        if (selectedRowIndexList.Count() == 0)
                        {
                            return;
                        }

                        // The active cell moves to the smallest selected row index and keeps its
                        // column. GridInsertRow(false) is then called once per selected index.
                        // Example: three selected rows means three calls.
                        CenterSlipGrid.ActiveCellPosition = new CellPosition(selectedRowIndexList.Min(), CenterSlipGrid.ActiveColumnIndex);

                        for (int i = 0; i < selectedRowIndexList.Count(); i++)
                        {
                            GridInsertRow(false);
                        }
                    });
                }
                return _openInsertRowMenuCommand;
            }
        }

        /// <summary>
        /// 行削除コマンド
        /// </summary>
        public ICommand OpenDeleteRowMenuCommand
        {
            get
            {
                if (_openDeleteRowMenuCommand == null)
                {
                    _openDeleteRowMenuCommand = new RelayCommand<List<int>>((List<int> selectedRowIndexList) =>
                    {
                        if (selectedRowIndexList.Count() == 0)
                        {
                            return;
                        }

                        // i is the item's position in ItemsSource, which is matched against the
                        // selected indexes. Rows that were already checked stay checked when
                        // GridDeleteRow is called.
                        var i = -1;
                        foreach (var row in (List<t_project_slip_details>)CenterSlipGrid.ItemsSource)
                        {
                            i += 1;

                            if (selectedRowIndexList.Exists(x => x == i))
                            {
                                row.IsChecked = true;
                            }
                        }

                        GridDeleteRow();
                        return;
                    });
                }
                return _openDeleteRowMenuCommand;
            }
        }

        /// <summary>
        /// 行クリアコマンド
        /// </summary>
        public ICommand OpenClearRowMenuCommand
        {
            get
            {
                if (_openClearRowMenuCommand == null)
                {
                    _openClearRowMenuCommand = new RelayCommand<List<int>>((List<int> selectedRowIndexList) =>
                    {
                        // The list of columns to keep is rebuilt for each range and is the same
                        // every time. The row index list is not used.
                        foreach (CellRange cr in CenterSlipGrid.SelectedRanges)
                        {
                            var colunmIndex = new List<int>();

                            // These columns are kept: checkbox, heading flag, name type, tax rate,
                            // display flag, order time and order user name. Only columns present
                            // in ColumnPosition are added.
                            if (ColumnPosition.ContainsKey("IsChecked"))
                            {
                                colunmIndex.Add(ColumnPosition["IsChecked"]);
                            }

                            if (ColumnPosition.ContainsKey("heading_flag"))
                            {
                                colunmIndex.Add(ColumnPosition["heading_flag"]);
                            }

                            if (ColumnPosition.ContainsKey("name_type"))
                            {
                                colunmIndex.Add(ColumnPosition["name_type"]);
                            }

                            if (ColumnPosition.ContainsKey("tax_rate"))
                            {
                                colunmIndex.Add(ColumnPosition["tax_rate"]);
                            }

                            if (ColumnPosition.ContainsKey("display_flag"))
                            {
                                colunmIndex.Add(ColumnPosition["display_flag"]);
                            }

                            if (ColumnPosition.ContainsKey("order_time"))
                            {
                                colunmIndex.Add(ColumnPosition["order_time"]);
                            }

                            if (ColumnPosition.ContainsKey("order_login_user_name"))
                            {
                                colunmIndex.Add(ColumnPosition["order_login_user_name"]);
                            }

                            int rowEnd = cr.Row + cr.RowCount;
                            int columnEnd = cr.Column + cr.ColumnCount;

                            for (int r = cr.Row; r < rowEnd; r++)
                            {
                                for (int c = cr.Column; c < columnEnd; c++)
                                {
                                    // Every other cell in the selected ranges is set to null, so
                                    // the rows themselves stay in place.
                                    if (!colunmIndex.Contains(c))
                                    {
                                        CenterSlipGrid[r, c].Value = null;
                                    }
                                }
                            }
                        }
                    });
                }
                return _openClearRowMenuCommand;
            }
        }

        /// <summary>
        /// 非表示設定
        /// </summary>
        public ICommand OpenSelectedMenuCommand
        {
            get
            {
                if (_openSelectedMenuCommand == null)
                {
                    _openSelectedMenuCommand = new RelayCommand<List<int>>((List<int> selectedRowIndexList) =>
                    {

                        // Only marks the selected rows as checked. Unlike the delete command,
                        // nothing else is called afterwards.
                        var i = -1;
                        foreach (var row in (List<t_project_slip_details>)CenterSlipGrid.ItemsSource)
                        {
                            i += 1;

                            if (selectedRowIndexList.Exists(x => x == i))
                            {
                                row.IsChecked = true;
                            }
                        }
                    });
                }
                return _openSelectedMenuCommand;
            }
        }

        /// <summary>
        /// マトリクス画面表示コマンド
        /// </summary>
        public ICommand OpenMatrixMenuCommand
        {
            get
            {
                if (_openMatrixMenuCommand == null)
                {
                    _openMatrixMenuCommand = new RelayCommand<Row>((Row row) =>
                    {
                        // The matrix dialog opens only when price_matrix_flag is 1. Otherwise the
                        // command does nothing.
                        if (SystemSetting.price_matrix_flag == 1)
                        {
                            OpenMatrixDialog(row);
                        }
                    });
                }
                return _openMatrixMenuCommand;
            }
        }
    }
}

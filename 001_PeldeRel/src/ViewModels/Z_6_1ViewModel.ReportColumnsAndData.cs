/*
 * Loads layout settings from the 設定 sheet of a VBReport template, then writes billing, payment or
 * slip data into a CellReport page by page. getReportColumes has to run before SetData, because
 * SetData relies on the fields it loads: the detail item list, the rows per page, the split width
 * and two sets of cell addresses. SetData cuts the input into a list of tables and renames their
 * columns to the template's ** placeholders through changeKeyWord. For each table it counts the
 * pages in advance so every page can carry a current / total label, then prints the header, the
 * optional heading sections and the detail rows. Set-1 addresses serve the first page; set-2
 * addresses serve every later 明細 page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel
    {
        // 帳票レイアウト情報の取得
        public void getReportColumes()
        {
            // Copies layout values from column B of the 設定 sheet into fields. A blank cell keeps
            // the value the field already holds, and a numeric cell also keeps it when its text
            // does not parse as an int. key is only the shared out target for those int.TryParse
            // calls.
            int key = 0;
            try
            {
                // 帳票レイアウト情報の取得
                // ヘッダー部分の情報を取得
                if (Model.ShowCover_IsChecked)
                {
                    // With a cover page, the first-page row count starts at 0. The cover branch
                    // below sets it to 0 again after B2 has been read, so B2 never counts in that
                    // mode.
                    CoverRow = 0;
                }

                // A separate CellReport is opened on the template at filepath only to read
                // settings, and its 設定 sheet is started as the page whose cells are read below.
                cellReport2 = new AdvanceSoftware.VBReport.CellReport();
                cellReport2.ApplyFormula = true;
                cellReport2.FileName = filepath;
                cellReport2.Report.Start(AdvanceSoftware.VBReport.ReportMode.Create);
                cellReport2.Report.File();
                cellReport2.Page.Start("設定", "1");
                // A nonzero ErrorNo after opening the file and sheet stops the load. The library
                // message is logged and a fixed message is thrown, which the catch below logs
                // again and rethrows.
                if (cellReport2.ErrorNo != 0)
                {
                    Logger.Error(cellReport2.ErrorMessage);
                    throw new Exception("デザインテンプレートファイルの取得に失敗しました。");
                }
    
                // B1 holds the comma-separated names of the detail columns. When it is blank,
                // DetailItem is left as it was. SetData later compares these names with column
                // names that changeKeyWord has already prefixed with **.
                DetailItem = cellReport2.Cell("B1").Value != null ? cellReport2.Cell("B1").Value.ToString().Split(',').ToList() : DetailItem;
                for (var i = 0; i < DetailItem.Count(); i++)
                {
                    // Adds the ** prefix so each entry matches the renamed columns. An entry that
                    // already starts with ** is kept as it is: "日付" becomes "**日付", and "**数量"
                    // stays unchanged.
                    DetailItem[i] = DetailItem[i].Substring(0, 2).Equals("**") ? DetailItem[i] : "**" + DetailItem[i];
                }
                // B2 gives the number of rows on the first page and B4 the number on later pages.
                // Text that is not an integer leaves the current value.
                CoverRow = cellReport2.Cell("B2").Value != null && int.TryParse(cellReport2.Cell("B2").Value.ToString(), out key) ? key : CoverRow;
                DetailRow = cellReport2.Cell("B4").Value != null && int.TryParse(cellReport2.Cell("B4").Value.ToString(), out key) ? key : DetailRow;
                // B5 to B7 give the logo and seal ranges for the plain layout. The cover and
                // window branches below replace them with their own cells.
                logoLayerCellsSmall = cellReport2.Cell("B5").Value != null ? cellReport2.Cell("B5").Value.ToString() : logoLayerCellsSmall;
                logoLayerCellsBig = cellReport2.Cell("B6").Value != null ? cellReport2.Cell("B6").Value.ToString() : logoLayerCellsBig;
                companySealCells = cellReport2.Cell("B7").Value != null ? cellReport2.Cell("B7").Value.ToString() : companySealCells;
                // Set-1 ranges (B14, B17 to B20) belong to the first page and set-2 ranges (B15,
                // B21 to B24) to later detail pages. SetData copies one set or the other into the
                // active fields each time it changes page.
                totalFieldCells1 = cellReport2.Cell("B14").Value != null ? cellReport2.Cell("B14").Value.ToString() : totalFieldCells1;
                totalFieldCells2 = cellReport2.Cell("B15").Value != null ? cellReport2.Cell("B15").Value.ToString() : totalFieldCells2;
                reductionTotalCells1 = cellReport2.Cell("B17").Value != null ? cellReport2.Cell("B17").Value.ToString() : reductionTotalCells1;
                standardTotalCells1 = cellReport2.Cell("B18").Value != null ? cellReport2.Cell("B18").Value.ToString() : standardTotalCells1;
                allocationsCells1 = cellReport2.Cell("B19").Value != null ? cellReport2.Cell("B19").Value.ToString() : allocationsCells1;
                blankCells1 = cellReport2.Cell("B20").Value != null ? cellReport2.Cell("B20").Value.ToString() : blankCells1;
                reductionTotalCells2 = cellReport2.Cell("B21").Value != null ? cellReport2.Cell("B21").Value.ToString() : reductionTotalCells2;
                standardTotalCells2 = cellReport2.Cell("B22").Value != null ? cellReport2.Cell("B22").Value.ToString() : standardTotalCells2;
                allocationsCells2 = cellReport2.Cell("B23").Value != null ? cellReport2.Cell("B23").Value.ToString() : allocationsCells2;
                blankCells2 = cellReport2.Cell("B24").Value != null ? cellReport2.Cell("B24").Value.ToString() : blankCells2;
                // Both heading merge sets share the same start and end columns (B29, B30) and
                // differ only in their row: B31 for the first page, B32 for later pages.
                HeadingMergeCellStartX1 = cellReport2.Cell("B29").Value != null ? cellReport2.Cell("B29").Value.ToString() : HeadingMergeCellStartX1;
                HeadingMergeCellStartY1 = cellReport2.Cell("B31").Value != null && int.TryParse(cellReport2.Cell("B31").Value.ToString(), out key) ? key : HeadingMergeCellStartY1;
                HeadingMergeCellEndX1 = cellReport2.Cell("B30").Value != null ? cellReport2.Cell("B30").Value.ToString() : HeadingMergeCellEndX1;
                // End row equals start row, so each heading merge range spans exactly one row.
                HeadingMergeCellEndY1 = HeadingMergeCellStartY1;
                HeadingMergeCellStartX2 = cellReport2.Cell("B29").Value != null ? cellReport2.Cell("B29").Value.ToString() : HeadingMergeCellStartX2;
                HeadingMergeCellStartY2 = cellReport2.Cell("B32").Value != null && int.TryParse(cellReport2.Cell("B32").Value.ToString(), out key) ? key : HeadingMergeCellStartY2;
                HeadingMergeCellEndX2 = cellReport2.Cell("B30").Value != null ? cellReport2.Cell("B30").Value.ToString() : HeadingMergeCellEndX2;
                HeadingMergeCellEndY2 = HeadingMergeCellStartY2;
                // When B37 or B38 is blank, these fall back to the active TaxTotalBlankCells
                // field, not to their own earlier value.
                TaxTotalBlankCells1 = cellReport2.Cell("B37").Value != null ? cellReport2.Cell("B37").Value.ToString() : TaxTotalBlankCells;
                TaxTotalBlankCells2 = cellReport2.Cell("B38").Value != null ? cellReport2.Cell("B38").Value.ToString() : TaxTotalBlankCells;
                TaxTotalCells1 = cellReport2.Cell("B34").Value != null ? cellReport2.Cell("B34").Value.ToString() : TaxTotalCells1;
                TaxTotalCells2 = cellReport2.Cell("B35").Value != null ? cellReport2.Cell("B35").Value.ToString() : TaxTotalCells2;
                // B40 sets the split width that SetData passes to the split routines. A value of 0
                // makes SetData use its default for the report type.
                SplitByteInput = cellReport2.Cell("B40").Value != null && int.TryParse(cellReport2.Cell("B40").Value.ToString(), out key) ? key : SplitByteInput;
                // B41 sets the orientation: "0" gives portrait and any other non-blank value gives
                // landscape. A blank cell leaves IsLandScape as it was.
                if (cellReport2.Cell("B41").Value != null) { IsLandScape = cellReport2.Cell("B41").Value.ToString() == "0" ? false : true; }
                // 書式セット
                if (Model.ShowCover_IsChecked)
                {
                    // The cover layout forces the first-page row count to 0 and takes the logo and
                    // seal ranges from B8 to B10 instead of B5 to B7.
                    CoverRow = (0);
                    logoLayerCellsSmall = cellReport2.Cell("B8").Value != null ? cellReport2.Cell("B8").Value.ToString() : logoLayerCellsSmall;
                    logoLayerCellsBig = cellReport2.Cell("B9").Value != null ? cellReport2.Cell("B9").Value.ToString() : logoLayerCellsBig;
                    companySealCells = cellReport2.Cell("B10").Value != null ? cellReport2.Cell("B10").Value.ToString() : companySealCells;
                }
                else if (Model.ShowWindow_IsChecked)
                {
                    // The window layout reads its first-page row count from B3. It overrides the
                    // logo and seal ranges, the first-page heading row (B33) and every set-1 total
                    // and tax range, and leaves set 2 as read above.
                    CoverRow = cellReport2.Cell("B3").Value != null && int.TryParse(cellReport2.Cell("B3").Value.ToString(), out key) ? key : CoverRow;
                    logoLayerCellsSmall = cellReport2.Cell("B11").Value != null ? cellReport2.Cell("B11").Value.ToString() : logoLayerCellsSmall;
                    logoLayerCellsBig = cellReport2.Cell("B12").Value != null ? cellReport2.Cell("B12").Value.ToString() : logoLayerCellsBig;
                    companySealCells = cellReport2.Cell("B13").Value != null ? cellReport2.Cell("B13").Value.ToString() : companySealCells;
                    HeadingMergeCellStartY1 = cellReport2.Cell("B33").Value != null && int.TryParse(cellReport2.Cell("B33").Value.ToString(), out key) ? key : HeadingMergeCellStartY1;
                    HeadingMergeCellEndY1 = HeadingMergeCellStartY1;
                    totalFieldCells1 = cellReport2.Cell("B16").Value != null ? cellReport2.Cell("B16").Value.ToString() : totalFieldCells1;
                    reductionTotalCells1 = cellReport2.Cell("B25").Value != null ? cellReport2.Cell("B25").Value.ToString() : reductionTotalCells1;
                    standardTotalCells1 = cellReport2.Cell("B26").Value != null ? cellReport2.Cell("B26").Value.ToString() : standardTotalCells1;
                    allocationsCells1 = cellReport2.Cell("B27").Value != null ? cellReport2.Cell("B27").Value.ToString() : allocationsCells1;
                    blankCells1 = cellReport2.Cell("B28").Value != null ? cellReport2.Cell("B28").Value.ToString() : blankCells1;
                    TaxTotalCells1 = cellReport2.Cell("B36").Value != null ? cellReport2.Cell("B36").Value.ToString() : TaxTotalCells1;
                    TaxTotalBlankCells1 = cellReport2.Cell("B39").Value != null ? cellReport2.Cell("B39").Value.ToString() : TaxTotalBlankCells;
                    if (cellReport2.Cell("B41").Value != null) { IsLandScape = cellReport2.Cell("B41").Value.ToString() == "0" ? false : true; }
                    // Page.End for the 設定 sheet is called only in this window branch.
                    cellReport2.Page.End();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the template error above, is logged with its stack trace
                // and rethrown as a new exception that carries only the message text.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 会社毎に名称が違うものを置き換える　20180614
        /// </summary>
        protected List<DataTable> changeKeyWord(List<DataTable> dataList, ReportTypes reportType, bool isCommon = false)
        {
            // Builds a map from database column names to the template's ** placeholder names for
            // the given report type. It then renames the matching columns in every table in place
            // and returns the same list. Columns missing from the map keep their names. Within any
            // one call the keys added are distinct, so Add does not throw.
            var col = new Dictionary<string, string>();
            // isCommon adds the four columns that split totals and tax into the standard and
            // reduced rate. Every call in SetData passes true.
            if (isCommon)
            {
                col.Add("standard_total_amount", "**合計金額_通常税率対象");
                col.Add("reduction_total_amount", "**合計金額_軽減税率対象");
                col.Add("standard_tax_amount", "**消費税金額_通常税率対象");
                col.Add("reduction_tax_amount", "**消費税金額_軽減税率対象");
            }

            // Report types other than the two billing and two payment types add nothing here, so
            // only the common columns, if requested, are renamed.
            switch (reportType)
            {
                case ReportTypes.F_1TotalBillingSlipStandardReport:
                case ReportTypes.F_2TotalBillingSlipDetailReport:
                    col.Add("last_billing_amount", "**前回請求額");
                    col.Add("payment_amount", "**御入金額");
                    col.Add("brought_forward_amount", "**繰越残高");
                    col.Add("total_amount", "**今回売上額");
                    col.Add("tax_amount", "**消費税");
                    col.Add("billing_amount", "**今回御請求額");
                    col.Add("date", "**日付");
                    col.Add("quantity", "**数量");
                    col.Add("unit_name", "**単位");
                    col.Add("price", "**単価");
                    col.Add("deposit_amount_1", "**入金金額");
                    col.Add("summary", "**摘要");
                    // The standard billing report fills **内容 and **売上金額 from project_name and
                    // sales_amount. The detail report fills them from product_name and amount.
                    if (reportType == ReportTypes.F_1TotalBillingSlipStandardReport)
                    {
                        col.Add("project_name", "**内容");
                        col.Add("sales_amount", "**売上金額");
                    }
                    else
                    {
                        col.Add("product_name", "**内容");
                        col.Add("amount", "**売上金額");
                    }
                    break;
                case ReportTypes.L_1TotalPaymentFormStandardReport:
                case ReportTypes.L_2TotalPaymentFormDetailReport:
                    // Payment reports share the placeholders for brought-forward balance, tax,
                    // date, quantity, unit, price and summary with billing reports. They use their
                    // own source columns for the previous balance, the paid amount and this
                    // period's purchases.
                    col.Add("s_invoice_number", "**登録番号");
                    col.Add("delivery_slip_code", "**納品書番号");
                    col.Add("last_payment_amount", "**前回支払残高");
                    col.Add("current_withdrawal_amount", "**支払額");
                    col.Add("brought_forward_amount", "**繰越残高");
                    col.Add("total_amount", "**今回仕入額");
                    col.Add("tax_amount", "**消費税");
                    col.Add("billing_amount", "**今回支払額");
                    col.Add("date", "**日付");
                    col.Add("quantity", "**数量");
                    col.Add("unit_name", "**単位");
                    col.Add("price", "**単価");
                    col.Add("withdrawal_amount_1", "**支払金額");
                    col.Add("summary", "**摘要");
                    // The standard payment report fills **内容 from purchase_manage_code and **仕入金額
                    // from purchase_amount. The detail report uses product_name and amount.
                    if (reportType == ReportTypes.L_1TotalPaymentFormStandardReport)
                    {
                        col.Add("purchase_manage_code", "**内容");
                        col.Add("purchase_amount", "**仕入金額");
                    }
                    else
                    {
                        col.Add("product_name", "**内容");
                        col.Add("amount", "**仕入金額");
                    }
                    break;
            }

            //置き換え
            foreach (DataTable data in dataList)
            {
                // Columns are reached through Rows[0].Table, so every table in the list needs at
                // least one row. Renaming to a name already used in the same table makes DataTable
                // throw. Because the tables themselves change, callers see the new names in the
                // list they passed in.
                foreach (DataColumn item in data.Rows[0].Table.Columns)
                {
                    if (col.ContainsKey(item.ColumnName))
                    {
                        item.ColumnName = col[item.ColumnName];
                    }
                }
            }

            return dataList;
        }

        /// <summary>
        /// データのセット
        /// </summary>
        public AdvanceSoftware.VBReport.CellReport SetData(DataTable data, AdvanceSoftware.VBReport.CellReport cellReport)
        {
            // Fills cellReport with every table produced from data and returns it. For each table
            // it first totals the pages into num3. It then prints the header, any heading and
            // level sections, and the detail rows, starting a new 明細 page whenever a page is full
            // or a row has page_break set. The layout fields loaded by getReportColumes must
            // already be in place.
            try
            {
                List<DataTable> dataList = null;
                int InitSplitByteInput = 0;
                Dictionary<string, string> columnNames = new Dictionary<string, string>();
                switch (ReportType)
                {
                    case ReportTypes.F_1TotalBillingSlipStandardReport:
                        // データ分割　データ項目ファイルの抽出文字数から指定　※値を変更した場合、填入りレイアウトをかえる必要あり 20180614
                        InitSplitByteInput = SplitByteInput != 0 ? SplitByteInput : 42;
                        // The split width comes from B40 when it is nonzero. Otherwise the default
                        // for this report applies: 42 here, and 68, 72 and 84 in the cases below.
                        // The split routine also receives the detailed-content option and returns
                        // the list of tables that the loop below prints one by one.
                        dataList = SplitReportData_DepositVB(data, InitSplitByteInput, Model.ShowDetailedContent_IsChecked);
                        //会社毎に名称が違うものを置き換える
                        dataList = changeKeyWord(dataList, ReportType, true);
                        // After splitting, each of the four known report types has its columns
                        // renamed with the common tax columns included.
                        break;
                    case ReportTypes.F_2TotalBillingSlipDetailReport:
                        // データ分割　データ項目ファイルの抽出文字数から指定　※値を変更した場合、填入りレイアウトをかえる必要あり 20180614
                        InitSplitByteInput = SplitByteInput != 0 ? SplitByteInput : 68;
                        dataList = SplitReportData_DepositDetailVB(data, InitSplitByteInput, Model.ShowDetailedContent_IsChecked);
                        //会社毎に名称が違うものを置き換える
                        dataList = changeKeyWord(dataList, ReportType, true);
                        break;
                    case ReportTypes.L_1TotalPaymentFormStandardReport:
                        // データ分割　データ項目ファイルの抽出文字数から指定　※値を変更した場合、填入りレイアウトをかえる必要あり 20180614
                        InitSplitByteInput = SplitByteInput != 0 ? SplitByteInput : 72;
                        dataList = SplitReportData_PaymentVB(data, InitSplitByteInput, Model.ShowDetailedContent_IsChecked);
                        //会社毎に名称が違うものを置き換える
                        dataList = changeKeyWord(dataList, ReportType, true);
                        break;
                    case ReportTypes.L_2TotalPaymentFormDetailReport:
                        // データ分割　データ項目ファイルの抽出文字数から指定　※値を変更した場合、填入りレイアウトをかえる必要あり 20180614
                        InitSplitByteInput = SplitByteInput != 0 ? SplitByteInput : 84;
                        dataList = SplitReportData_PaymentDetailVB(data, InitSplitByteInput, Model.ShowDetailedContent_IsChecked);
                        //会社毎に名称が違うものを置き換える
                        dataList = changeKeyWord(dataList, ReportType, true);
                        break;
                    default:
                        // Other report types use the CreateReportData delegate when one is set,
                        // and otherwise SplitReportData_Slip with the project_code column. Their
                        // columns are not passed through changeKeyWord.
                        if (CreateReportData != null)
                        {
                            dataList = CreateReportData(data);
                        }
                        else
                        {
                            dataList = SplitReportData_Slip(data, "project_code");
                        }
                        break;
                }
                //データ払い出し情報をVBに格納：データを繰り返す　20180614
                headerColNames = new List<string>();
                // Columns of the first table are sorted into detail names and header names by
                // whether they appear in DetailItem. Both lists were built with the ** prefix, so
                // the names line up. This needs dataList to hold at least one table with at least
                // one row.
                detailColNames = new List<string>();
                foreach (DataColumn col in dataList[0].Rows[0].Table.Columns)
                {
                    //列の名前
                    if (DetailItem.Exists(x => x == col.ColumnName))
                    {
                        detailColNames.Add(col.ColumnName);
                    }
                    else
                    {
                        headerColNames.Add(col.ColumnName);
                    }
                }

                // Each table is printed as its own run of pages. The page number and page total
                // restart for every table.
                foreach (var data2 in dataList)
                {
                    // Works on a copy, because SplitHeadingRecordVB1 receives it by ref and may
                    // change or replace it. data2 itself still supplies the header row and the
                    // input to CollapseTotalFields.
                    DataTable No1ResultMidashi = data2.Copy();

                    //表紙データ作成
                    cellReport = setCoverPage(cellReport);
                    // num is the row capacity of the page being filled: CoverRow on the first page
                    // and DetailRow after that. nn is the next row offset on that page.
                    int num = CoverRow;
                    int nn = 0;
                    //見出しのデータの取得
                    HeadingMergeCellStartX = HeadingMergeCellStartX1;
                    HeadingMergeCellStartY = HeadingMergeCellStartY1;
                    HeadingMergeCellEndX = HeadingMergeCellEndX1;
                    HeadingMergeCellEndY = HeadingMergeCellEndY1;
                    totalFieldCells = totalFieldCells1;
                    reductionTotalCells = reductionTotalCells1;
                    standardTotalCells = standardTotalCells1;
                    allocationsCells = allocationsCells1;
                    blankCells = blankCells1;
                    TaxTotalCells = TaxTotalCells1;
                    TaxTotalBlankCells = TaxTotalBlankCells1;
                    // SplitHeadingRecordVB checks the copy for heading rows. Only when some exist
                    // does SplitHeadingRecordVB1 fill resultMidashi and the level tables
                    // resultKaisou01 to 03 through ref, after which resultMidashi becomes the
                    // heading table.
                    if (Model.ShowItem_IsChecked)
                    {
                        // データ時出し情報をVBに格納：表示するかしないか 20180612
                        HeadingRecords = SplitHeadingRecordVB(No1ResultMidashi);
                        if (HeadingRecords.Rows.Count > 0)
                        {
                            HeadingRecords = SplitHeadingRecordVB1(ref No1ResultMidashi, ref resultMidashi, ref resultKaisou01, ref resultKaisou02, ref resultKaisou03);
                            HeadingRecords = resultMidashi;
                        }
                    }
                    // num2 is the current page number and num3 the total page count. Both start at
                    // 1, or at 0 with a cover, so the cover page stays outside the numbering. num4
                    // counts the rows on the page being counted.
                    int num2 = 1;
                    int num3 = 1;
                    int num4 = 0;
                    if (Model.ShowCover_IsChecked)
                    {
                        num3--;
                        num2--;
                    }
                    // Counts pages in advance so every page label can show the total. When
                    // DetailRow is 0, the total is simply 1.
                    if (DetailRow != 0)
                    {
                        // num5 is the capacity of the page being counted. It starts at CoverRow
                        // and switches to DetailRow as soon as a further page is counted.
                        int num5 = CoverRow;
                        // The heading section adds one page. When its rows exceed the first page's
                        // capacity (CoverRow, or DetailRow with a cover), it adds one page per
                        // full DetailRow of overflow plus a final one. For example, with CoverRow
                        // 20, DetailRow 30, no cover and 75 rows, the overflow is 55: the loop
                        // adds one page (55 to 25) and the last step another, three pages in all.
                        if (Model.ShowItem_IsChecked && HeadingRecords.Rows.Count > 0)
                        {
                            num3++;
                            num5 = DetailRow;
                            int x = CoverRow;
                            if (Model.ShowCover_IsChecked)
                            {
                                x = DetailRow;
                            }
                            if (HeadingRecords.Rows.Count > x)
                            {
                                int num6 = HeadingRecords.Rows.Count - x;
                                while (num6 > num5)
                                {
                                    num3++;
                                    num6 -= DetailRow;
                                }
                                num3++;
                            }
                        }
                        // Each non-empty level table adds a page. When it has more than DetailRow
                        // rows, what remains after CoverRow rows is counted in steps of DetailRow,
                        // plus one more page. For example, with DetailRow 30, CoverRow 20 and 70
                        // rows, the remainder is 50: the loop adds one page (50 to 20) and the
                        // last step another, three in all.
                        if (Model.ShowItem_IsChecked && resultKaisou01.Rows.Count > 0)
                        {
                            num3++;
                            num5 = DetailRow;
                            int x2 = DetailRow;
                            if (resultKaisou01.Rows.Count > x2)
                            {
                                int num7 = resultKaisou01.Rows.Count - CoverRow;
                                while (num7 >= DetailRow)
                                {
                                    num3++;
                                    num7 -= DetailRow;
                                }
                                num3++;
                            }
                        }
                        // Same counting rule for the second level table.
                        if (Model.ShowItem_IsChecked && resultKaisou02.Rows.Count > 0)
                        {
                            num3++;
                            num5 = DetailRow;
                            int x3 = DetailRow;
                            if (resultKaisou02.Rows.Count > x3)
                            {
                                int num8 = resultKaisou02.Rows.Count - CoverRow;
                                while (num8 >= DetailRow)
                                {
                                    num3++;
                                    num8 -= DetailRow;
                                }
                                num3++;
                            }
                        }
                        // Same counting rule for the third level table.
                        if (Model.ShowItem_IsChecked && resultKaisou03.Rows.Count > 0)
                        {
                            num3++;
                            num5 = DetailRow;
                            int x4 = DetailRow;
                            if (resultKaisou03.Rows.Count > x4)
                            {
                                int num9 = resultKaisou03.Rows.Count - CoverRow;
                                while (num9 >= DetailRow)
                                {
                                    num3++;
                                    num9 -= DetailRow;
                                }
                                num3++;
                            }
                        }
                        // Counts the detail rows. A row marked page_break ends its page and resets
                        // the count. A row that no longer fits opens a new page on which it is the
                        // first row. For example, with CoverRow 20, DetailRow 30, no cover or
                        // headings and 45 rows, row 21 opens page 2 with num4 at 1, and row 45
                        // leaves num4 at 25, so num3 ends at 2.
                        for (int i = 0; i < No1ResultMidashi.Rows.Count; i++)
                        {
                            int num10 = 0;
                            num4++;
                            // With a cover, the first detail row always counts a new page,
                            // matching the printing loop, which leaves the cover sheet before row
                            // 0.
                            if (Model.ShowCover_IsChecked && i == 0)
                            {
                                num3++;
                                num5 = DetailRow;
                            }
                            if (No1ResultMidashi.Columns.Contains("page_break"))
                            {
                                // The cast requires the page_break column to hold non-null
                                // booleans.
                                if ((bool)No1ResultMidashi.Rows[i]["page_break"])
                                {
                                    num3++;
                                    num5 = DetailRow;
                                    num4 = 0;
                                }
                                else if (num4 > num5)
                                {
                                    num10++;
                                    num3++;
                                    num5 = DetailRow;
                                    num4 = num10;
                                }
                            }
                            else if (num4 > num5)
                            {
                                num10++;
                                num3++;
                                num5 = DetailRow;
                                num4 = num10;
                            }
                        }
                        // At least one page is reported even when nothing was counted.
                        num3 = num3 == 0 ? 1 : num3;
                    }
                    else
                    {
                        num3 = 1;
                    }

                        //表紙の印字
                        if (nn == 0) setHeaderVB(cellReport, data2.Rows[0], num2);
                    //通常の帳票出力設定

                    bool flag = false;
                    // When heading rows exist and a cover is shown, the cover page is closed
                    // first, and flag records this so the row loop does not restart the page
                    // again. The first 明細 page then switches to set 2 with DetailRow capacity and
                    // the next page number.
                    if (Model.ShowItem_IsChecked && HeadingRecords.Rows.Count > 0)
                    {
                        if (Model.ShowCover_IsChecked)
                        {
                            flag = true;
                            cellReport.Page.End();
                            cellReport.Page.Start("明細", "1");
                            cellReport.SheetName = "明細";
                            nn = 0;
                            HeadingMergeCellStartX = HeadingMergeCellStartX2;
                            HeadingMergeCellStartY = HeadingMergeCellStartY2;
                            HeadingMergeCellEndX = HeadingMergeCellEndX2;
                            HeadingMergeCellEndY = HeadingMergeCellEndY2;
                            num = DetailRow;
                            totalFieldCells = totalFieldCells2;
                            reductionTotalCells = reductionTotalCells2;
                            standardTotalCells = standardTotalCells2;
                            allocationsCells = allocationsCells2;
                            blankCells = blankCells2;
                            TaxTotalCells = TaxTotalCells2;
                            TaxTotalBlankCells = TaxTotalBlankCells2;
                            num2++;
                        }
                        // setHeadingVB receives the current page number and the total, and returns
                        // the page number it ended on. That page is then closed, and a fresh 明細
                        // page with set-2 addresses and a new header follows for the rows after
                        // the headings.
                        num2 = setHeadingVB(cellReport, HeadingRecords, num, data2.Rows[0], num2, num3);
                        cellReport.Page.End();
                        cellReport.Page.Start("明細", "1");
                        cellReport.SheetName = "明細";
                        HeadingMergeCellStartX = HeadingMergeCellStartX2;
                        HeadingMergeCellStartY = HeadingMergeCellStartY2;
                        HeadingMergeCellEndX = HeadingMergeCellEndX2;
                        HeadingMergeCellEndY = HeadingMergeCellEndY2;
                        num = DetailRow;
                        totalFieldCells = totalFieldCells2;
                        reductionTotalCells = reductionTotalCells2;
                        standardTotalCells = standardTotalCells2;
                        allocationsCells = allocationsCells2;
                        blankCells = blankCells2;
                        TaxTotalCells = TaxTotalCells2;
                        TaxTotalBlankCells = TaxTotalBlankCells2;
                        num2++;
                        setHeaderVB(cellReport, data2.Rows[0], num2);
                    }
                    else if (Model.ShowCover_IsChecked)
                    {
                        // Without headings, the cover still takes page slot 0, so the first detail
                        // page becomes page 1.
                        num2++;
                    }
                    //通常の帳票出力処理
                    if (Model.ShowItem_IsChecked)
                    {
                        // Each non-empty level table is printed after the headings, in the order
                        // 01, 02, 03. On the last page of each level, the totals range is whitened
                        // out (white text, white fill, no borders). A new 明細 page with its header
                        // is then started.
                        if (Model.ShowItem_IsChecked && resultKaisou01.Rows.Count > 0)
                        {
                            num2 = setHeadingVB(cellReport, resultKaisou01, num, No1ResultMidashi.Rows[0], num2, num3);
                            cellReport.Cell(totalFieldCells).Attr.MergeCells = false;
                            cellReport.Cell(totalFieldCells).Attr.MergeCells = true;
                            cellReport.Cell(totalFieldCells).Attr.FontColor = Color.White;
                            cellReport.Cell(totalFieldCells).Attr.BackColor = Color.White;
                            cellReport.Cell(totalFieldCells).Attr.LineTop(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineBottom(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineRight(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineLeft(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Page.End();
                            cellReport.Page.Start("明細", "1");
                            cellReport.SheetName = "明細";
                            num2++;
                            setHeaderVB(cellReport, No1ResultMidashi.Rows[0], num2);
                        }
                        // Same steps for the second level table.
                        if (Model.ShowItem_IsChecked && resultKaisou02.Rows.Count > 0)
                        {
                            num2 = setHeadingVB(cellReport, resultKaisou02, num, No1ResultMidashi.Rows[0], num2, num3);
                            cellReport.Cell(totalFieldCells).Attr.MergeCells = false;
                            cellReport.Cell(totalFieldCells).Attr.MergeCells = true;
                            cellReport.Cell(totalFieldCells).Attr.FontColor = Color.White;
                            cellReport.Cell(totalFieldCells).Attr.BackColor = Color.White;
                            cellReport.Cell(totalFieldCells).Attr.LineTop(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineBottom(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineRight(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineLeft(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Page.End();
                            cellReport.Page.Start("明細", "1");
                            cellReport.SheetName = "明細";
                            num2++;
                            setHeaderVB(cellReport, No1ResultMidashi.Rows[0], num2);
                        }
                        // Same steps for the third level table.
                        if (Model.ShowItem_IsChecked && resultKaisou03.Rows.Count > 0)
                        {
                            num2 = setHeadingVB(cellReport, resultKaisou03, num, No1ResultMidashi.Rows[0], num2, num3);
                            cellReport.Cell(totalFieldCells).Attr.MergeCells = false;
                            cellReport.Cell(totalFieldCells).Attr.MergeCells = true;
                            cellReport.Cell(totalFieldCells).Attr.FontColor = Color.White;
                            cellReport.Cell(totalFieldCells).Attr.BackColor = Color.White;
                            cellReport.Cell(totalFieldCells).Attr.LineTop(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineBottom(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineRight(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Cell(totalFieldCells).Attr.LineLeft(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            cellReport.Page.End();
                            cellReport.Page.Start("明細", "1");
                            cellReport.SheetName = "明細";
                            num2++;
                            setHeaderVB(cellReport, No1ResultMidashi.Rows[0], num2);
                        }
                    }
                    //データの印字
                    for (int i = 0; i < No1ResultMidashi.Rows.Count; i++)
                    {
                        // Prints the detail rows. nn is the row offset passed to setDetailVB, and
                        // num is the capacity of the current page.
                        DataRow dataRow = No1ResultMidashi.Rows[i];
                        // With a cover, row 0 moves to the 明細 sheet with DetailRow capacity and
                        // set-2 addresses. The page is restarted only when the heading step has
                        // not already done so (flag false).
                        if (Model.ShowCover_IsChecked && i == 0)
                        {
                            nn = 0;
                            if (!flag)
                            {
                                cellReport.Page.End();
                                cellReport.Page.Start("明細", "1");
                                cellReport.SheetName = "明細";
                            }
                            num = DetailRow;
                            totalFieldCells = totalFieldCells2;
                            reductionTotalCells = reductionTotalCells2;
                            standardTotalCells = standardTotalCells2;
                            allocationsCells = allocationsCells2;
                            blankCells = blankCells2;
                            TaxTotalCells = TaxTotalCells2;
                            TaxTotalBlankCells = TaxTotalBlankCells2;
                            HeadingMergeCellStartX = HeadingMergeCellStartX2;
                            HeadingMergeCellStartY = HeadingMergeCellStartY2;
                            HeadingMergeCellEndX = HeadingMergeCellEndX2;
                            HeadingMergeCellEndY = HeadingMergeCellEndY2;
                            setHeaderVB(cellReport, dataRow, num2);
                        }
                        // Rows are written only when the table has a name_type column. nn advances
                        // either way, so page breaks fall where they would if every row had been
                        // printed.
                        if (No1ResultMidashi.Columns.Contains("name_type")) setDetailVB(cellReport, dataRow, nn);
                        nn++;
                        bool flag2 = false;
                        if (No1ResultMidashi.Columns.Contains("page_break"))
                        {
                            flag2 = ((bool)dataRow["page_break"]);
                        }
                        // A page ends after a row marked page_break, or once nn reaches the
                        // capacity: with DetailRow 30, the 30th row on a page makes nn 30 and ends
                        // it.
                        if (nn >= num)
                        {
                            flag2 = true;
                        }
                        if (flag2)
                        {
                            nn = 0;
                            // The finished page gets its label from num2 and num3, for example "2
                            // / 3".
                            cellReport.Cell("**ページ").Value = num2 + " / " + num3;
                            HeadingMergeCellStartX = HeadingMergeCellStartX2;
                            HeadingMergeCellStartY = HeadingMergeCellStartY2;
                            HeadingMergeCellEndX = HeadingMergeCellEndX2;
                            HeadingMergeCellEndY = HeadingMergeCellEndY2;
                            // On every page except the one whose number equals the total, and
                            // except a sheet named 表紙, the totals range is whitened out with white
                            // text, white fill and no borders.
                            if (num2 != num3 && cellReport.SheetName != "表紙")
                            {
                                cellReport.Cell(totalFieldCells).Attr.MergeCells = false;
                                cellReport.Cell(totalFieldCells).Attr.MergeCells = true;
                                cellReport.Cell(totalFieldCells).Attr.FontColor = Color.White;
                                cellReport.Cell(totalFieldCells).Attr.BackColor = Color.White;
                                cellReport.Cell(totalFieldCells).Attr.LineTop(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                                cellReport.Cell(totalFieldCells).Attr.LineBottom(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                                cellReport.Cell(totalFieldCells).Attr.LineRight(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                                cellReport.Cell(totalFieldCells).Attr.LineLeft(AdvanceSoftware.VBReport.BorderStyle.None, AdvanceSoftware.VBReport.xlColor.White);
                            }
                            // A new 明細 page is started unless this was the last row and it had no
                            // page_break. The new page gets the next page number and a header
                            // taken from the current row.
                            if (No1ResultMidashi.Rows.Count != i + 1 || (No1ResultMidashi.Columns.Contains("page_break") && (bool)dataRow["page_break"]))
                            {
                                cellReport.Page.End();
                                cellReport.Page.Start("明細", "1");
                                cellReport.SheetName = "明細";
                                num = DetailRow;
                                totalFieldCells = totalFieldCells2;
                                reductionTotalCells = reductionTotalCells2;
                                standardTotalCells = standardTotalCells2;
                                allocationsCells = allocationsCells2;
                                blankCells = blankCells2;
                                TaxTotalCells = TaxTotalCells2;
                                TaxTotalBlankCells = TaxTotalBlankCells2;
                                num2++;
                                setHeaderVB(cellReport, dataRow, num2);
                            }
                        }
                    }
                    // CollapseTotalFields receives the report and the whole table before the last
                    // page is labelled and closed. The next table therefore begins on a page of
                    // its own.
                    cellReport = CollapseTotalFields(cellReport, data2);
                    //印字データ作成
                    //ページ書き込み
                    cellReport.Cell("**ページ").Value = num2 + " / " + num3;
                    // ページ終了
                    cellReport.Page.End();

                }

            }
            catch (Exception ex)
            {
                // A failure anywhere in the method is logged and rethrown as the E0033 message
                // with the original message inserted. Callers get that text, not the original
                // exception.
                List<string> list = new List<string>();
                list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[]
                {
                ex.Message
                }));
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw new Exception(list[0]);
            }

            // Returns the report after every table has been written into it.
            return cellReport;
        }
    }
}

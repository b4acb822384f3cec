/*
 * Fills a VB-Report CellReport workbook from DataTable rows. It picks and fetches the Excel
 * template, starts the cover or detail sheet, writes header fields with the company logo and seal,
 * writes heading rows page by page, and hides or shifts total cells according to visibility flags
 * in the data. setHeadingVB drives paging: it calls setHeaderVB for each page, switches the
 * instance's cell-address fields to their second-page variants when a page fills, and ends with
 * CollapseTotalFields on the last page. Because those addresses are instance fields, a switch made
 * at a page break stays in effect after the method returns. SplitReportData_DepositVB separately
 * expands deposit rows into display lines and groups them by supplier and billing closing date,
 * and ExcelCheck and ExcelFileOpen open a finished file through its Windows file association.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using AdvanceSoftware.VBReport;
using PeldeRel.Enums;
using static PeldeRel.Enums.DepositAndWithdrawalEnum;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Newtonsoft.Json;
using BorderStyle = AdvanceSoftware.VBReport.BorderStyle;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Writes the company logo, the company seal and the header fields from row into cellReport
        /// and returns the same CellReport instance. PageNumber controls whether the images are
        /// drawn, and setHeadingVB calls this again for every new page.
        /// </summary>
        public CellReport setHeaderVB(CellReport cellReport, DataRow row, int PageNumber)
        {
            try
            {
                // Login is re-read from the window's shared properties on every call.
                Login = (m_login_users)PeldeRelWindow.CurrentProperties[CurrentProperty.LoginInfo.ToString()];
                System.Drawing.Bitmap logoImage;
                System.Drawing.Bitmap sealImage;

                //会社ロゴ
                logoImage = null;
                // Each bitmap is built only when the company record holds image data, so either
                // one can stay null and its drawing step is skipped.
                if (Company.logo_image_image != null)
                    logoImage = new System.Drawing.Bitmap(Company.logo_image_image);
                sealImage = null;
                if (Company.company_seal_image_image != null)
                    sealImage = new System.Drawing.Bitmap(Company.company_seal_image_image);
                var setLogo = false;
                var setBigLogo = false;

                // Images go only on the first page of a sheet other than "明細". setHeadingVB passes
                // 2 for the continuation sheet, so later pages get no logo.
                if (logoImage != null && PageNumber <= 1 && cellReport.SheetName != "明細")
                {
                    // logo_layer 0 places the small logo in logoLayerCellsSmall, and any other
                    // value places the big logo in logoLayerCellsBig. The setLogo and setBigLogo
                    // flags later decide which header text cells are left empty.
                    if (Company.logo_layer == 0)
                    {
                        double logoImageTop = 10;
                        // The small logo's sizes come from its pixel size. For example, with a
                        // 400x100 image and small_logo_per 2, logoImageHeight is 50 and the value
                        // passed as width is 400 / 50 = 8, while the third argument is the fixed
                        // 10.
                        double logoImageHeight = (double)logoImage.Height / small_logo_per;
                        double logoImageWidth = (double)logoImage.Width / logoImageHeight;
                        cellReport.Cell(logoLayerCellsSmall).Drawing.AddImage(logoImage, logoImageWidth, logoImageTop);
                        setLogo = true;
                    }
                    else
                    {
                        // The big logo has a fixed width of 68.4, and its height keeps the image's
                        // aspect ratio scaled by 0.994. A 200x100 image gives 68.4 * 0.5 * 0.994 =
                        // 33.9948.
                        double imgWidth = 68.4;
                        double HWRatio = (double)logoImage.Height / (double)logoImage.Width;
                        double imgHeight = imgWidth * HWRatio * 0.994;
                        cellReport.Cell(logoLayerCellsBig).Drawing.AddImage(logoImage, imgWidth, imgHeight);
                        setBigLogo = true;
                    }
                    // The logo bitmap is disposed here after AddImage, inside the branch that used
                    // it.
                    logoImage.Dispose();
                }

                //会社印
                if (sealImage != null && Model.ShowPrintSeal_IsChecked && PageNumber <= 1 && cellReport.SheetName != "明細")
                {
                    // The seal is drawn only when the print-seal checkbox is on, on the same
                    // first-page, non-"明細" condition as the logo. It is sized the same way as the
                    // small logo, using seal_per and a fixed top of 15.5.
                    double sealTop = 15.5;
                    double sealHeight = (double)sealImage.Height / seal_per;
                    double sealWidth = (double)sealImage.Width / sealHeight;
                    cellReport.Cell(companySealCells).Drawing.AddImage(sealImage, sealWidth, sealTop);
                    sealImage.Dispose();
                }

                //ヘッダ項目△
                    foreach (string colName in headerColNames)
                    {
                        // Empty values are skipped, so the template's own content in that cell
                        // stays as it is.
                        if (!String.IsNullOrEmpty(row[colName].ToString()))
                        {
                            // When the small logo was placed, **社名２ is left empty. When the big
                            // logo was placed, both company name cells and the six 自社情報 cells are
                            // left empty as well.
                            if ((setLogo == false || colName != "**社名２"))
                            {
                                if ((setBigLogo == false || (colName != "**社名２" && colName != "**社名１" && colName != "**自社情報１" && colName != "**自社情報２" && colName != "**自社情報３" && colName != "**自社情報４" && colName != "**自社情報５" && colName != "**自社情報６")))
                                {
                                    cellReport.Cell(colName).Value = row[colName].ToString();
                                }
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                // Any failure in this method is caught, so the caller still gets cellReport with
                // whatever was written before the error.
                var messageList = new List<String>();
                Console.WriteLine(ex.Message);
                messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, ex.Message));
            }
            return cellReport;
        }
        /// <summary>
        /// Writes one detail line of row at RowNumber rows below the named template cells.
        /// Heading-type rows get a merged heading cell, and all other rows get every non-empty
        /// detail column.
        /// </summary>
        public CellReport setDetailVB(CellReport cellReport, DataRow row, int RowNumber)
        {
            try
            {
                // Rows whose table has no name_type column, or whose name_type is null, take the
                // plain column loop at the bottom.
                if (row.Table.Columns.Contains("name_type") && (!row.IsNull("name_type")))
                {
                    // Six heading classifications share the merged layout, and they are compared
                    // as the string form of their enum integers.
                    if (row["name_type"].ToString() == ((int)VoucherEnums.ClassificationEnum.Heading).ToString() || row["name_type"].ToString() == ((int)VoucherEnums.ClassificationEnum.Heading1).ToString() || row["name_type"].ToString() == ((int)VoucherEnums.ClassificationEnum.Heading2).ToString() || row["name_type"].ToString() == ((int)VoucherEnums.ClassificationEnum.Heading3).ToString() || row["name_type"].ToString() == ((int)VoucherEnums.ClassificationEnum.Heading4).ToString() || row["name_type"].ToString() == ((int)VoucherEnums.ClassificationEnum.HeadingTotal).ToString())
                    {
                        string HeadingMergeCellStart = "";
                        // The range is shifted down by RowNumber. For example, if the start fields
                        // are "B" and 10, the end fields are "F" and 10, and RowNumber is 3, the
                        // result is "B13:F13".
                        HeadingMergeCellStart = HeadingMergeCellStartX + (HeadingMergeCellStartY + RowNumber) + ":"
                                             + HeadingMergeCellEndX + (HeadingMergeCellEndY + RowNumber); //見出し結合セル開始
                        // Merging is switched off and then on again, so the range ends up merged
                        // whatever state it had before.
                        cellReport.Cell(HeadingMergeCellStart).Attr.MergeCells = false;
                        cellReport.Cell(HeadingMergeCellStart).Attr.MergeCells = true;
                        // The heading text comes from the column named by DetailItem[0].
                        cellReport.Cell(HeadingMergeCellStart).Value = row[DetailItem[0]].ToString();
                        // The amount is written only when the print setting column holds "0". The
                        // remark is written in every case, even when it is empty.
                        if (row["**案件基本の印刷設定"].ToString() == "0")
                            cellReport.Cell("**金額", 0, RowNumber).Value = row["**金額"].ToString();
                        cellReport.Cell("**備考", 0, RowNumber).Value = row["**備考"].ToString();
                    }
                    else
                    {
                        //明細項目△
                        foreach (string colName in detailColNames)
                        {
                            // Empty values are skipped, leaving the template cell untouched.
                            if (!String.IsNullOrEmpty(row[colName].ToString()))
                            {
                                cellReport.Cell(colName, 0, RowNumber).Value = row[colName].ToString();
                            }
                        }
                    }
                }
                else
                {
                    foreach (string colName in detailColNames)
                    {
                        if (!String.IsNullOrEmpty(row[colName].ToString()))
                        {
                            cellReport.Cell(colName, 0, RowNumber).Value = row[colName].ToString();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are caught, and cellReport is returned with the rows written so far.
                var messageList = new List<String>();
                messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, ex.Message));
            }
            return cellReport;
        }

        /// <summary>
        /// Hides or shifts the total-area cells according to the is_visible_* flags, so that
        /// visible totals move into the slots of hidden ones. It works only through Copy/Paste and
        /// attribute changes on address fields, which setHeadingVB may already have switched to
        /// their second-page values.
        /// </summary>
        public CellReport CollapseTotalFields(CellReport cellReport, DataTable dataTable)
        {
            try
            {
                // The method does nothing unless the reduction, standard and blank cell addresses
                // are set and all four visibility columns exist.
                if (!string.IsNullOrWhiteSpace(this.reductionTotalCells) && 
                    !string.IsNullOrWhiteSpace(this.standardTotalCells) && 
                    !string.IsNullOrWhiteSpace(this.blankCells) && 
                    dataTable.Columns.Contains("is_visible_total_field") && 
                    dataTable.Columns.Contains("is_visible_reduction_field") && 
                    dataTable.Columns.Contains("is_visible_standard_field") && 
                    dataTable.Columns.Contains("is_visible_allocation_field"))
                {
                    // The flags are read from the first row only. An empty table makes Rows[0]
                    // throw, which the catch below absorbs.
                    var isVisibleTotalField = Convert.ToBoolean(dataTable.Rows[0]["is_visible_total_field"]);
                    var isVisibleReductionField = Convert.ToBoolean(dataTable.Rows[0]["is_visible_reduction_field"]);
                    var isVisibleStandardField = Convert.ToBoolean(dataTable.Rows[0]["is_visible_standard_field"]);
                    var isVisibleAllocationField = Convert.ToBoolean(dataTable.Rows[0]["is_visible_allocation_field"]);

                    // The hidden total block is made invisible rather than removed: it is merged,
                    // given white text and background, and has all four borders cleared.
                    if (isVisibleTotalField == false && !string.IsNullOrWhiteSpace(this.totalFieldCells))
                    {
                        cellReport.Cell(totalFieldCells).Attr.MergeCells = false;
                        cellReport.Cell(totalFieldCells).Attr.MergeCells = true;
                        cellReport.Cell(totalFieldCells).Attr.FontColor = Color.White;
                        cellReport.Cell(totalFieldCells).Attr.BackColor = Color.White;
                        cellReport.Cell(totalFieldCells).Attr.LineTop(BorderStyle.None, xlColor.xlWhite);
                        cellReport.Cell(totalFieldCells).Attr.LineBottom(BorderStyle.None, xlColor.xlWhite);
                        cellReport.Cell(totalFieldCells).Attr.LineRight(BorderStyle.None, xlColor.xlWhite);
                        cellReport.Cell(totalFieldCells).Attr.LineLeft(BorderStyle.None, xlColor.xlWhite);
                    }

                    // A hidden allocation block is overwritten with the blank template cells.
                    if (isVisibleAllocationField == false && !string.IsNullOrWhiteSpace(this.allocationsCells))
                    {
                        cellReport.Cell(blankCells).Copy();
                        cellReport.Cell(allocationsCells).Paste();
                    }
                    // When both reduction and standard are hidden, the reduction slot is blanked.
                    // The standard slot is also blanked except on the two reduction report sheets.
                    if (!isVisibleReductionField && !isVisibleStandardField)
                    //標準
                    {
                        cellReport.Cell(blankCells).Copy();
                        cellReport.Cell(reductionTotalCells).Paste();

                        if (this.SelectedSheet.id != (int)ReportIndexEnum.ItemizedReport_Reduction && this.SelectedSheet.id != (int)ReportIndexEnum.ColumnarReport_Reduction
                            )
                        {
                            cellReport.Cell(blankCells).Copy();
                            cellReport.Cell(standardTotalCells).Paste(); //標準を複写
                        }
                        // The allocation block then moves into the reduction slot, and its own
                        // slot is blanked. For example, standard and reduction hidden with
                        // allocation shown leaves the allocation figures where reduction was.
                        if (!string.IsNullOrWhiteSpace(allocationsCells))
                        {
                            cellReport.Cell(allocationsCells).Copy();
                            cellReport.Cell(reductionTotalCells).Paste(); //割振りを複写
                            cellReport.Cell(blankCells).Copy();
                            cellReport.Cell(allocationsCells).Paste();
                        }
                    }
                    else if (!isVisibleReductionField) //標準は表示
                    {
                        // When only reduction is hidden, standard moves into the reduction slot.
                        // Then allocation moves into the standard slot, or the standard slot is
                        // blanked when no allocation address is configured.
                        cellReport.Cell(standardTotalCells).Copy();
                        cellReport.Cell(reductionTotalCells).Paste(); //標準を複写
                        if (allocationsCells == string.Empty)
                        {
                            cellReport.Cell(blankCells).Copy();
                            cellReport.Cell(standardTotalCells).Paste();
                        }
                        else
                        {
                            cellReport.Cell(allocationsCells).Copy();
                            cellReport.Cell(standardTotalCells).Paste(); //割振
                            cellReport.Cell(blankCells).Copy();
                            cellReport.Cell(allocationsCells).Paste();
                        }
                    }
                    else if (!isVisibleStandardField)
                    {
                        // When only standard is hidden, allocation fills the standard slot and its
                        // own slot is blanked. Without an allocation address, the standard slot is
                        // simply blanked.
                        if (allocationsCells == string.Empty)
                        {
                            cellReport.Cell(blankCells).Copy();
                            cellReport.Cell(standardTotalCells).Paste();
                        }
                        else
                        {
                            cellReport.Cell(allocationsCells).Copy();
                            cellReport.Cell(standardTotalCells).Paste();
                            cellReport.Cell(blankCells).Copy();
                            cellReport.Cell(allocationsCells).Paste();
                        }
                    }

                    //税込
                    if (!Convert.ToBoolean(dataTable.Rows[0]["is_visible_tax_field"]))
                    {
                        // is_visible_tax_field is read without a column check. If the column is
                        // missing, the exception is caught below after all other changes have
                        // already been applied.
                        cellReport.Cell(TaxTotalBlankCells).Copy();
                        cellReport.Cell(TaxTotalCells).Paste();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are caught, and cellReport is returned in its partly changed state.
                var messageList = new List<String>();
                messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, ex.Message));
            }

            return cellReport;
        }

        /// <summary>
        /// Writes the header and all heading rows of data, starting new "明細" pages when the current
        /// page fills, and returns the last page number used. rowCount is the first page's
        /// capacity, and DetailRow becomes the capacity of later pages.
        /// </summary>
        public int setHeadingVB(CellReport cellReport, DataTable data, int rowCount, DataRow baseRow, int PageNumber, int TotalPage)
        {
            string HeadingMergeCellStart = "";

            //ヘッダー設定
            setHeaderVB(cellReport, baseRow, PageNumber);
            //明細項目
            int outputRowCount = 0;
            // sourceRowCount holds the number of rows still unwritten at the start of the current
            // page.
            var sourceRowCount = data.Rows.Count;
            for (int i = 0; i < data.Rows.Count; i++)
            {
                DataRow dataRow = data.Rows[i];
                // The merged heading range is offset by the row position within the current page,
                // not by the index in data.
                HeadingMergeCellStart = HeadingMergeCellStartX + (HeadingMergeCellStartY + outputRowCount) + ":"
                                     + HeadingMergeCellEndX + (HeadingMergeCellEndY + outputRowCount); //見出し結合セル開始
                cellReport.Cell(HeadingMergeCellStart).Attr.MergeCells = false;
                cellReport.Cell(HeadingMergeCellStart).Attr.MergeCells = true;
                cellReport.Cell(HeadingMergeCellStart).Value = dataRow[DetailItem[0]].ToString();
                cellReport.Cell("**金額", 0, outputRowCount).Value = dataRow["**金額"].ToString();
                cellReport.Cell("**備考", 0, outputRowCount).Value = dataRow["**備考"].ToString();
                outputRowCount = outputRowCount + 1;

                // A page breaks when it is full, unless exactly that many rows remained, in which
                // case they all stay on this page with its totals. For example, with rowCount 10,
                // DetailRow 10 and 20 rows: after 10 rows 20 != 10, so the page breaks and 10
                // remain; after 10 more, 10 == 10, so there is no break.
                if (outputRowCount >= rowCount && sourceRowCount != rowCount)
                {
                    sourceRowCount = sourceRowCount - rowCount;
                    outputRowCount = 0;
                    cellReport.Cell("**ページ").Value = PageNumber + " / " + TotalPage;
                    // From the second page on, the heading ranges use the second set of
                    // coordinates. These fields stay changed after the method returns.
                    HeadingMergeCellStartX = HeadingMergeCellStartX2;
                    HeadingMergeCellStartY = HeadingMergeCellStartY2;
                    HeadingMergeCellEndX = HeadingMergeCellEndX2;
                    HeadingMergeCellEndY = HeadingMergeCellEndY2;
                    //削除手前でホワイトアウトする。
                    cellReport.Cell(totalFieldCells).Attr.MergeCells = false;
                    cellReport.Cell(totalFieldCells).Attr.MergeCells = true;
                    // The total block on the page being closed is whited out using the current
                    // page's addresses, because the total addresses are switched only after
                    // Page.End.
                    cellReport.Cell(totalFieldCells).Attr.FontColor = Color.White;
                    cellReport.Cell(totalFieldCells).Attr.BackColor = Color.White;
                    cellReport.Cell(totalFieldCells).Attr.LineTop(BorderStyle.None, xlColor.xlWhite);
                    cellReport.Cell(totalFieldCells).Attr.LineBottom(BorderStyle.None, xlColor.xlWhite);
                    cellReport.Cell(totalFieldCells).Attr.LineRight(BorderStyle.None, xlColor.xlWhite);
                    cellReport.Cell(totalFieldCells).Attr.LineLeft(BorderStyle.None, xlColor.xlWhite);
                    // Page.End closes the full page before the next one is started.
                    cellReport.Page.End();
                    //ページ遷移
                    if (data.Rows.Count != i + 1)
                    {
                        // A new page starts on the "明細" sheet only when rows remain after this
                        // one.
                        cellReport.Page.Start("明細", "1");
                        cellReport.SheetName = "明細";
                        // Passing 2 makes setHeaderVB skip the logo and seal on this continuation
                        // sheet.
                        setHeaderVB(cellReport, baseRow, 2);
                        cellReport.Cell("**内訳タイトル").Value = "内訳書";
                        // The column label is written one row above the first heading row, using
                        // the second-page coordinates set just above.
                        HeadingMergeCellStart = HeadingMergeCellStartX + (HeadingMergeCellStartY - 1) + ":"
                                              + HeadingMergeCellEndX + (HeadingMergeCellEndY + -1); //見出し結合セル開始
                        cellReport.Cell(HeadingMergeCellStart).Attr.MergeCells = false;
                        cellReport.Cell(HeadingMergeCellStart).Attr.MergeCells = true;
                        cellReport.Cell(HeadingMergeCellStart).Value = "見出し名称";
                    }
                    // Later pages hold DetailRow rows, and the total, allocation, blank and tax
                    // addresses switch to their second-page variants.
                    rowCount = DetailRow;
                    totalFieldCells = totalFieldCells2;
                    reductionTotalCells = reductionTotalCells2;
                    standardTotalCells = standardTotalCells2;
                    allocationsCells = allocationsCells2;
                    blankCells = blankCells2;
                    TaxTotalCells = TaxTotalCells2;
                    TaxTotalBlankCells = TaxTotalBlankCells2;
                    PageNumber = PageNumber + 1;
                    // The header is written again with the real page number.
                    setHeaderVB(cellReport, baseRow, PageNumber);
                }
            }

            // The final page gets its page label, and CollapseTotalFields then adjusts the totals
            // on it using the current addresses.
            cellReport.Cell("**ページ").Value = PageNumber + " / " + TotalPage;
            cellReport = CollapseTotalFields(cellReport, data);
            return PageNumber;
        }

        /// <summary>
        /// Opens the first sheet. The cover checkbox takes priority over the window checkbox, and
        /// the "ヘッダ付明細" sheet is the fallback. The chosen name is kept in sheetName and
        /// cellReport.SheetName, and setHeaderVB checks cellReport.SheetName.
        /// </summary>
        public CellReport setCoverPage(CellReport cellReport)
        {
            if (Model.ShowCover_IsChecked == true)
            {
                //表紙
                sheetName = "表紙";
            }

            else if (Model.ShowWindow_IsChecked == true)
            {
                sheetName = "窓付明細";
            }

            else
            {
                sheetName = "ヘッダ付明細";
            }
            cellReport.Page.Start(sheetName, "1");
            cellReport.SheetName = sheetName;
            return cellReport;
        }

        /// <summary>
        /// 列番号をアルファベット表記の列名に変換する
        /// </summary>
        public string ToAlphabet(int index)
        {
            string result = string.Empty;

            // Column numbers start at 1, and anything below 1 returns an empty string.
            if (index < 1) return result;

            // Each step takes one base-26 digit. For example, 28 becomes 27; 27 % 26 = 1 gives 'B'
            // and index becomes 0; 0 gives 'A' and index becomes -1, so the result is "AB". 26
            // gives "Z".
            index--;
            do
            {
                result = Convert.ToChar((index % 26) + 65).ToString() + result;
                index = (index / 26) - 1;
            } while (index != -1);

            return result;
        }
        /// <summary>
        /// Finds or creates the Excel template for SelectedSheet under Reports/VB in the
        /// application directory and returns its path in the filepath field.
        /// </summary>
        public string setFile()
        {
            try
            {
                filename = SelectedSheet.id + ".xlsx";

                // A template already on disk is reused, so the base64 data is decoded only the
                // first time for each sheet id.
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "VB", filename)))
                {
                    filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "VB", filename);
                }
                else
                {
                    string tmpFile = string.Empty;
                    try
                    {

                        // The Reports/VB folder is created when it is missing, before anything is
                        // copied into it.
                        if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "VB"))
                            == false)
                        {
                            DirectoryInfo di = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "VB"));
                            di.Create();
                        }


                        // Both s3_file and s3_path_base64 must be non-null. Otherwise an error is
                        // logged and shown, and filepath keeps whatever value it already had.
                        if (SelectedSheet.s3_file != null && SelectedSheet.s3_path_base64 != null)
                        {
                            // The decoded bytes go to a temp file first, which is then copied over
                            // the target path, replacing any existing file.
                            byte[] bytes = Convert.FromBase64String(SelectedSheet.s3_path_base64);
                            tmpFile = Path.GetTempFileName();
                            using (FileStream stream = new FileStream(tmpFile, FileMode.Create,
                            FileAccess.Write))
                            {
                                stream.Write(bytes, 0, bytes.Length);
                            }
                            filename = SelectedSheet.id + ".xlsx";
                            filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "VB", filename);
                            File.Copy(tmpFile, filepath, true);
                        }
                        else
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " SelectedSheet.s3_path_base64");
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "デザインテンプレートファイルの取得" }, MessageBoxDefaultButton.Button1);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug(ex.Message);
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "デザインテンプレートファイルの取得" }, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Outer failures are caught, and the current filepath is returned.
                var messageList = new List<String>();
                messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, ex.Message));
            }
            return filepath;
        }

        /// <summary>
        /// Opens fileName and shows an error box only when ExcelFileOpen reports that no suitable
        /// file association exists. The template flag chooses between an install-Excel message and
        /// a message giving the generated file's full path.
        /// </summary>
        public static void ExcelCheck(string fileName, bool template)
        {
            if (!ExcelFileOpen(fileName))
            {
                //メッセージ表示
                var messageArg = new List<String>();
                if (template == true)
                {
                    messageArg.Add("Excel のインストール、または Excel がインストールされている場合は、Excel 互換パックをインストールしてください。");
                }
                else
                {
                    messageArg.Add("Excel ファイルを生成しました。\r\nファイル名：[" + Path.GetFullPath(fileName) + "]");
                }
                ShowMessage.ShowMessages(messageArg, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

            }
        }
        /// <summary>
        /// Returns true when .xlsx is registered, or when .xls is registered and the name ends in
        /// ".xls". It then tries to open the file through its association.
        /// </summary>
        public static bool ExcelFileOpen(string fileName)
        {
            if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(".xlsx") != null ||
                (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(".xls") != null && fileName.EndsWith(".xls")))
            {
                try
                {
                    System.Diagnostics.Process.Start(fileName);
                }
                catch (Exception ex)
                {
                    var messageList = new List<String>();
                    messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, ex.Message));
                }
                // True is returned whenever the registry check passed, even if starting the
                // process threw.
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 詳細な内訳書の文字列を挿入して改行したものを抽出する用のList作成
        /// </summary>
        protected List<DataTable> SplitReportData_DepositVB(DataTable baseData, int splitByteInput = 20, bool isDetailedContent = false)
        {
            // Expands rows for display and splits them into one table per consecutive run of the
            // same supplier_id and last_billing_closing_date. Every table has baseData's schema,
            // and an empty input returns one empty table.
            List<DataTable> returnDataTables = new List<DataTable>();

            DataTable addDataTable = baseData.Clone();

            for (int i = 0; i < baseData.Rows.Count; i++)
            {
                DataRow baseRow = baseData.Rows[i];
                int isDeposit = 0;


                // A row counts as a deposit only when is_deposit is numeric and exactly "1".
                if (ValidationNumeric.IsNumeric(baseRow["is_deposit"].ToString()) && baseRow["is_deposit"].ToString() == "1")
                {
                    isDeposit = 1;
                }

                if (isDeposit == 1)
                {
                    //集金伝票の場合
                    for (int j = 1; j <= 3; j++)
                    {
                        // Each of up to three deposit slots with a non-null classification
                        // produces a title line and lines for the deposit, transfer fee and
                        // adjustment amount.
                        if (!baseRow.IsNull(string.Format("deposit_classification_{0}", j)))
                        {
                            //1行目
                            DataRow newRow = addDataTable.NewRow();
                            newRow.ItemArray = baseRow.ItemArray;

                            // The title line, whose project_name is set to the row's number, is
                            // added only for slot 1. Slots 2 and 3 never add one.
                            if (j == 1)
                            {
                                //案件名称にnoをセット
                                newRow["project_name"] = newRow["no"];

                                //行編集
                                newRow["sales_amount"] = DBNull.Value;
                                newRow["deposit_amount_1"] = DBNull.Value;
                                newRow["summary"] = DBNull.Value;

                                //dataに行追加
                                addDataTable.Rows.Add(newRow);
                            }

                            //2行目

                            newRow = addDataTable.NewRow();
                            newRow.ItemArray = baseRow.ItemArray;

                            //2行目以下は不要項目を空に
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;


                            // The deposit line's text is the DepositType display name, followed by
                            // "｜" and the bank name when that column exists and is set.
                            string projectNameStr = EnumDisplayName.GetName((DepositType)int.Parse(newRow[string.Format("deposit_classification_{0}", j)].ToString()));

                            if (baseRow.Table.Columns.Contains(string.Format("bank_name_{0}", j)) && newRow[string.Format("bank_name_{0}", j)] != DBNull.Value)
                            {
                                //もし銀行名が入っていたら「現金｜」など
                                projectNameStr += "｜";
                                projectNameStr += newRow[string.Format("bank_name_{0}", j)];
                            }
                            DateTime temp_bill_deadline;
                            // A bill due date is appended only for classification 3, when the
                            // column exists and its value parses as a date.
                            if (int.Parse(newRow[string.Format("deposit_classification_{0}", j)].ToString()) == 3 && baseRow.Table.Columns.Contains(string.Format("bill_deadline_{0}", j)) && newRow[string.Format("bill_deadline_{0}", j)] != DBNull.Value && DateTime.TryParse(newRow[string.Format("bill_deadline_{0}", j)].ToString(), out temp_bill_deadline))
                            {
                                //もし手形期日が入っていたら「手形期日：2018/08/01」など
                                projectNameStr += "｜";
                                projectNameStr += "手形期日：";
                                projectNameStr += temp_bill_deadline.ToString("yyyy/MM/dd");
                            }

                            // The built text is passed to SplitProjectName with the byte width,
                            // and its return value becomes the line's project_name.
                            projectNameStr = SplitProjectName(addDataTable, baseRow, newRow, projectNameStr, splitByteInput, false);


                            newRow["project_name"] = projectNameStr;
                            newRow["sales_amount"] = DBNull.Value;
                            newRow["deposit_amount_1"] = newRow[string.Format("deposit_amount_{0}", j)];
                            newRow["summary"] = newRow[string.Format("note_{0}", j)];

                            // The deposit, fee and adjustment lines are added only when their
                            // amount is non-null and parses to a non-zero integer.
                            if (newRow["deposit_amount_1"] != DBNull.Value && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                            {
                                addDataTable.Rows.Add(newRow);
                            }

                            //3行目
                            //振込手数料

                            newRow = addDataTable.NewRow();
                            newRow.ItemArray = baseRow.ItemArray;

                            //2行目以下は不要項目を空に
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;

                            newRow["project_name"] = "振込手数料";
                            newRow["sales_amount"] = DBNull.Value;
                            newRow["deposit_amount_1"] = newRow[string.Format("transfer_commission_{0}", j)];
                            newRow["summary"] = DBNull.Value;

                            if (newRow["deposit_amount_1"] != DBNull.Value && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                            {
                                addDataTable.Rows.Add(newRow);
                            }

                            //4行目
                            //調整額

                            newRow = addDataTable.NewRow();
                            newRow.ItemArray = baseRow.ItemArray;

                            //2行目以下は不要項目を空に
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;

                            newRow["project_name"] = "調整額";
                            newRow["sales_amount"] = DBNull.Value;
                            newRow["deposit_amount_1"] = newRow[string.Format("adjustment_amount_{0}", j)];
                            newRow["summary"] = DBNull.Value;

                            if (newRow["deposit_amount_1"] != DBNull.Value && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                            {
                                addDataTable.Rows.Add(newRow);
                            }
                        }
                    }
                }
                else
                {
                    //行を複製
                    DataRow newRow = addDataTable.NewRow();
                    newRow.ItemArray = baseRow.ItemArray;
                    //詳細表示でなければ
                    if (isDetailedContent == false)
                    {
                        // Unless detailed content is requested, the short project name replaces
                        // the full one.
                        newRow["project_name"] = newRow["project_name_short"];
                    }

                    if (newRow["project_name"] != DBNull.Value && !String.IsNullOrEmpty(newRow["project_name"].ToString()))
                    {
                        string projectNameStr = newRow["project_name"].ToString();

                        //末尾が「｜」の場合は除外する
                        if (projectNameStr.Substring(projectNameStr.Length - 1) == "｜")
                        {
                            newRow["project_name"] = projectNameStr.Substring(0, projectNameStr.Length - 1);
                        }

                        projectNameStr = newRow["project_name"].ToString();
                        projectNameStr = SplitProjectName(addDataTable, baseRow, newRow, projectNameStr, splitByteInput, true);


                        // When SplitProjectName returns a different string, the row's date and
                        // number are cleared and the returned text is stored.
                        if (newRow["project_name"].ToString() != projectNameStr)
                        {
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;
                            newRow["project_name"] = projectNameStr;
                        }
                    }

                    addDataTable.Rows.Add(newRow);
                }

                //次の行と取引先か請求締日が異なっていたら
                if (i + 1 < baseData.Rows.Count)
                {
                    // A new table starts whenever the next row differs in supplier or closing
                    // date, so input sorted by those keys yields one table per group.
                    if (baseRow["supplier_id"].ToString() != baseData.Rows[i + 1]["supplier_id"].ToString()
                        || baseRow["last_billing_closing_date"].ToString() != baseData.Rows[i + 1]["last_billing_closing_date"].ToString())
                    {
                        returnDataTables.Add(addDataTable);
                        addDataTable = baseData.Clone();
                    }

                }
            }

            // The last group is appended after the loop ends.
            returnDataTables.Add(addDataTable);
            return returnDataTables;
        }
    }
}

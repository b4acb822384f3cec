/*
 * Three entry points for one dialog's view model: export a PDF, show a preview, and export an
 * Excel workbook, all built from one VBReport template whose path comes from setFile(). Each
 * follows the same fill sequence on a CellReport held in a shared field: set FileName,
 * Report.Start(0) and File(), getReportColumes(), load Login and Company, SetData, then
 * Report.End(). The Excel export saves that result directly. The PDF export saves it to a
 * temporary workbook and has Excel turn it into a PDF through late-bound COM. Preview leaves the
 * filled report in cellReport1. The small-logo and seal flags (small_logo_per, seal_per) are
 * copied from the PDF or Excel settings before filling, so SetData sees the choice for the current
 * output.
 */
using System;
using System.IO;
using Livet.Messaging;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Helpers;
using AdvanceSoftware.VBReport;
using PeldeRel.Infrastructures;
using AdvanceSoftware.VBReport.Wpf;
using DataTable = System.Data.DataTable;
using System.Windows.Forms;
using System.Web;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using StreamWriter = System.IO.StreamWriter;
using File = System.IO.File;
using System.Diagnostics;
using PeldeRel.Properties;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Runtime.InteropServices;
using System.Reflection;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Runs as async void, so callers cannot await it. Validation and the template check run
        /// before anything is built, and each returns without further work when it fails.
        /// </summary>
        public async void ExportPdfAsyncVB()
        {
            if (!IsValid())
            {
                return;
            }


            //VBRファイル存在チェック
            if (!IsExistExcel())
            {
                return;
            }

            // A new ViewerControl replaces the field on each export.
            vbreport = new ViewerControl();

            // 小角印制御用のフラグを変更
            small_logo_per = this.pdf_small_logo_per;

            // 角印制御用のフラグを変更
            seal_per = this.pdf_seal_per;

            //VBレポート　インスタンス化
            cellReportPdf = new CellReport();

            //VBレポートの計算式を使う場合は下記を実行してください
            cellReportPdf.ApplyFormula = true;
            //ログ出力
            AddOperationLog("Z_6_1", "Export", FormTitle + "PDFエクスポート");

            //ページ番号等ページ設定画面のデータを一時的に保存します
            SavePageSetting();

            // The suggested name comes from GetSaveFileName(), and the filter offers only .pdf.
            // Cancelling the dialog skips everything below, including the Dispose in the finally
            // block.
            var dialog = new SaveFileDialog()
            {
                //初期ファイル名を入力
                FileName = GetSaveFileName(),
                Filter = "PDFファイル(*.pdf)|*.pdf",
                FilterIndex = 0,
                InitialDirectory = null
            };

            //ファイル保存先指定
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                //ファイル保存先
                try
                {
                    //同名のファイルが起動している場合、エラーメッセージを表示する
                    using (File.OpenWrite(dialog.FileName)) { }


                    //VBRファイル名
                    filepath = setFile();

                    //VBレポートファイル名(FileNameプロパティ)の指定
                    cellReportPdf.FileName = filepath;

                    // APIより印刷内容を取得
                    DataTable data = await CallApiAsync();

                    // A null table ends the export with no message here. The outer finally still
                    // disposes cellReportPdf.
                    if (data == null)
                    {
                        return;
                    }

                    //VBレポートデータのインポートの開始
                    cellReportPdf.Report.Start(0);
                    // Start(0) and File() must come after FileName is set and before SetData.
                    // Report.End() must run before SaveAs, or the saved workbook lacks the filled
                    // data.
                    cellReportPdf.Report.File();

                    // レポートコントロールを出力する
                    this.getReportColumes();

                    //ユーザー情報を取得
                    Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

                    //自社情報を取得
                    Company = await CallOwnCompanyApiAsync();

                    //VBレポートフォーマットへのデータの埋め込み処理
                    cellReportPdf = SetData(data, cellReportPdf);

                    //VBレポートデータのインポートの終了
                    cellReportPdf.Report.End();

                    //エクセルファイルに変換
                    string xlsxFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
                    // The Excel copy is given a unique name in the temporary folder, so no file
                    // beside the PDF is touched. It is deleted once the conversion is done.
                    cellReportPdf.Report.SaveAs(xlsxFilePath);

                    //エクセルファイルからPDFに変換
                    dynamic oApp = null;
                    // Excel is reached through dynamic late binding by ProgID, so no interop
                    // assembly is referenced. If Excel is not registered, GetTypeFromProgID
                    // returns null, CreateInstance throws, and the catch below reports it.
                    // ExportAsFixedFormat is called with 0, Excel's PDF format type.
                    dynamic oWorkbook = null;

                    try
                    {
                        //エクセルアプリケーション起動
                        oApp = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
                        //ブックを開く
                        oWorkbook = oApp.Workbooks.Open(xlsxFilePath);

                        // Zoom is set to false before FitToPagesTall so the fit-to-pages setting
                        // takes effect. Each sheet's height is squeezed onto one page, while the
                        // width setting is kept from the template.
                        foreach (var sheet in oWorkbook.Sheets)
                        {
                            var pageSetup = sheet.PageSetup;
                            pageSetup.Zoom = false;
                            pageSetup.FitToPagesTall = 1;
                        }

                        //PDFにレポートを出力
                        oWorkbook.ExportAsFixedFormat(0, dialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        // The message carries the COM or runtime error text. The return still runs
                        // both finally blocks, so the temporary workbook is deleted and
                        // cellReportPdf is disposed, but the open prompt and print-time update are
                        // skipped.
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { ex.Message });
                        return;
                    }
                    finally
                    {
                        // Cleanup goes in a fixed order: close the workbook, release its COM
                        // object, quit Excel, release the application. Each step has its own try,
                        // so a failure is only logged and the later steps still run.
                        if (oWorkbook != null)
                        {
                            try
                            {
                                // false closes without saving, so the page-setup changes are never
                                // written back to the temporary file.
                                oWorkbook.Close(false);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("workbook.Close で不正");
                                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                            }
                            finally
                            {
                                try
                                {
                                    Marshal.ReleaseComObject(oWorkbook);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error("workbook.Close のReleaseComObjectで不正");
                                    Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                                }
                            }
                        }

                        if (oApp != null)
                        {
                            try
                            {
                                oApp.Quit();
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("excelApp.Quit で不正");
                                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                            }
                            finally
                            {
                                try
                                {
                                    Marshal.ReleaseComObject(oApp);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error("excelApp.Quit のReleaseComObjectで不正");
                                    Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                                }
                            }
                        }

                        // Runs whether or not the conversion succeeded. If the delete throws, for
                        // example while the file is still locked, the outer catch shows E0079.
                        File.Delete(xlsxFilePath);
                    }

                    // Only a Yes answer opens the PDF; the print-time update below runs either
                    // way.
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null) == System.Windows.Forms.DialogResult.Yes)
                    {
                        //Microsoft Edgeで開く
                        string file_link = dialog.FileName;
                        file_link = file_link.Replace(" ", "%20");
                        file_link = "file:///" + file_link;
                        Process.Start("msedge.exe", file_link);
                    }

                    //印刷時刻更新
                    await UpdatePrintTimeAsync(ReportType, TargetId, data, this.Selected_Gross_Profit_Calc_Kubun);

                    // 電子保存登録の確認
                    DialogResult result = DialogResult.None;

                    // By this point the PDF is written and the print time has been updated,
                    // whatever the storage answer turns out to be.
                    try
                    {
                        result = CallSaveToReserve();
                    }
                    catch (Exception ex)
                    {
                        // A failure while asking is logged at Info level. The dialog then closes
                        // with CallBack_BlnPrint set to true and ReturnCode 7, and later steps are
                        // skipped.
                        Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                        DialogClose(SystemSettingEnum.ReturnType.Close);
                        CallBack_BlnPrint = true;
                        ReturnModel.ReturnCode = 7;
                        return;
                    }

                    // 「はい」を選んだ場合のみ電子保存登録を行う
                    if (result == DialogResult.Yes)
                    {
                        try
                        {
                            //予約保存用
                            cellReportElec = cellReportPdf;
                            // The filled report is handed over through cellReportElec together
                            // with the saved PDF path.
                            await BeforeCallEntryElectricStorageApiAsyncVB(dialog.FileName, 1, "電子保存(出力)", null );
                        }
                        catch (Exception ex)
                        {
                            // A registration failure is only logged, and the user sees no message.
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                    }
                }
                catch (Exception)
                {
                    // This catches any other failure in the export, such as File.OpenWrite
                    // throwing because another program holds the chosen file. It shows E0079
                    // without details.
                    ShowMessage.ShowErrorMessages(MessageError.E0079, null);
                }
                finally
                {
                    // Disposal runs on every path after the dialog was confirmed, including the
                    // null-data and conversion-failure returns.
                    cellReportPdf.Dispose();
                }

            }

        }
        /// <summary>
        /// Fills the report before validating, in contrast to the exports. Validation,
        /// FixedReportClose and the dialog close come only after the data has loaded. The logo and
        /// seal flags come from the PDF settings.
        /// </summary>
        private async void PreviewVB()
        {
            try
            {
                //スタートボタン表示
                IsVBReport = true;
                //Excel出力に設定されているので初期化
                cellReportExcel = new CellReport();

                //VBレポートの計算式を使う場合は下記を実行してください
                cellReportExcel.ApplyFormula = true;
                // 小角印制御用のフラグを変更
                small_logo_per = this.pdf_small_logo_per;

                // 角印制御用のフラグを変更
                seal_per = this.pdf_seal_per;

                // cellReportExcel is re-created above and the viewer here, so later exports start
                // from fresh objects.
                vbreport = new ViewerControl();

                cellReport1 = new CellReport();

                //VBレポートの計算式を使う場合は下記を実行してください
                cellReport1.ApplyFormula = true;

                //VBRファイル名
                filepath = setFile();

                //VBレポートファイル名(FileNameプロパティ)の指定
                cellReport1.FileName = filepath;

                // APIより印刷内容を取得
                DataTable data = await CallApiAsync();

                // A null table returns with IsVBReport already set to true and the dialog still
                // open.
                if (data == null)
                {
                    return;
                }

                //VBレポートデータのインポートの開始
                cellReport1.Report.Start(0);
                cellReport1.Report.File();

                // レポートコントロールを出力する
                this.getReportColumes();

                //ユーザー情報を取得
                Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

                //自社情報を取得
                Company = await CallOwnCompanyApiAsync();

                //VBレポートフォーマットへのデータの埋め込み処理
                cellReport1 = SetData(data, cellReport1);

                //VBレポートデータのインポートの終了
                cellReport1.Report.End();


                // Tabs are closed before validation, so they are closed even when validation then
                // fails.
                TabCloseHelper.FixedReportClose();
                //バリデーションチェック
                if (!IsValid())
                {
                    return;
                }

                // The dialog closes with the Preview return type. cellReport1 is not disposed, so
                // the filled report stays in the field.
                DialogClose(SystemSettingEnum.ReturnType.Preview);

                //ページ番号等ページ設定画面のデータを一時的に保存します
                SavePageSetting();

            }
            catch (Exception ex)
            {
                // Every failure here, including API errors, shows the same E0033 text naming the
                // design template retrieval.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "デザインテンプレートファイルの取得" });
            }
        }

        /// <summary>
        /// Excelエクスポート
        /// </summary>
        public async void ExportExcelAsyncVB()
        {
            //バリデーションチェック
            if (!IsValid())
            {
                // Validation comes first, but the plan check runs after the viewer and
                // cellReportExcel are created.
                return;
            }

            vbreport = new ViewerControl();

            //Excel出力に設定されているので初期化
            cellReportExcel = new CellReport();

            //VBレポートの計算式を使う場合は下記を実行してください
            cellReportExcel.ApplyFormula = true;

            //機能権限チェック
            if (!ControlAuthority.IsStandardPlanOver())
            {
                // Below the Standard plan, an info message is shown and the method returns before
                // the save dialog opens.
                ShowMessage.ShowInfoMessages(MessageInformation.I9999, new string[] { "「スタンダード／プレミアム」プラン機能です。" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            // 小角印制御用のフラグを変更
            small_logo_per = this.excel_small_logo_per;

            // 角印制御用のフラグを変更
            seal_per = this.excel_seal_per;

            //ログ出力
            AddOperationLog("Z_6_1", "Export", FormTitle + "Excelエクスポート");

            // Unlike the PDF and preview paths, the logo and seal flags above come from the Excel
            // settings.
            var dialog = new SaveFileDialog()
            {
                //初期ファイル名を入力
                FileName = GetSaveFileName(),
                Filter = "Excelブック(*.xlsx)|*.xlsx",
                FilterIndex = 0,
                InitialDirectory = null
            };

            //ファイル保存先指定
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                //ファイル保存先
                try
                {
                    //同名のファイルが起動している場合、エラーメッセージを表示する
                    using (File.OpenWrite(dialog.FileName)) { }

                    //VBRファイル名
                    filepath = setFile();

                    //VBレポートファイル名(FileNameプロパティ)の指定
                    cellReportExcel.FileName = filepath;

                    // APIより印刷内容を取得
                    DataTable data = await CallApiAsync();

                    // A null table returns silently; the finally block still disposes the reports.
                    if (data == null)
                    {
                        return;
                    }


                    //VBレポートデータのインポートの開始
                    cellReportExcel.Report.Start(0);
                    cellReportExcel.Report.File();

                    // レポートコントロールを出力する
                    this.getReportColumes();

                    //ユーザー情報を取得
                    Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

                    //自社情報を取得
                    Company = await CallOwnCompanyApiAsync();

                    //VBレポートフォーマットへのデータの埋め込み処理
                    cellReportExcel = SetData(data, cellReportExcel);

                    //VBレポートデータのインポートの終了
                    cellReportExcel.Report.End();

                    // The filled report is saved straight to the chosen path, with no Excel or COM
                    // step.
                    cellReportExcel.Report.SaveAs(dialog.FileName);

                    // SaveAs reports failure through ErrorNo rather than by throwing. On error,
                    // the library's message is shown and the method returns before the open prompt
                    // and the print-time update.
                    if (cellReportExcel.ErrorNo != ErrorNo.NoError)
                    {
                        ShowMessage.ShowErrorMessages(cellReportExcel.ErrorMessage, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // On Yes, the saved workbook path is passed to Process.Start.
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null) == System.Windows.Forms.DialogResult.Yes)
                    {
                        //Excelで開く
                        Process.Start(dialog.FileName);
                    }

                    //印刷時刻更新
                    await UpdatePrintTimeAsync(ReportType, TargetId, data, this.Selected_Gross_Profit_Calc_Kubun);
                }
                catch (Exception ex)
                {
                    // Any exception, API failures included, is logged and shown as E0033 naming
                    // the VBReport file retrieval.
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "VBレポートファイルの取得" });
                }
                finally
                {
                    cellReportExcel.Dispose();
                    cellReport2.Dispose();
                }
            }
        }
    }
}

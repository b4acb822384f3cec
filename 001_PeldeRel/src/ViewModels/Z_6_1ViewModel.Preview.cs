/*
 * Supports the print dialog: preview commands, input checks, and an Excel and PDF export that ends
 * in an electronic-storage registration dialog. Preview() checks the input, closes the dialog with
 * the Preview result and then saves the page settings. M_3OpenVB fills a CellReport template from
 * API data and saves it as a temporary .xlsx file. It then drives Excel through COM to turn that
 * file into a PDF and passes the PDF to an M_3ViewModel dialog. The Excel objects are closed and
 * released in a finally block, and both temporary files are deleted there on every exit path.
 */
using AdvanceSoftware.VBReport;
using GrapeCity.ActiveReports;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Livet.Messaging;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : PeldeRel.Infrastructures.DialogViewModelBase
    {
        /// <summary>
        /// Maps the selected destination label to a numeric code. It returns null when nothing is
        /// selected or the label matches no case.
        /// </summary>
        private int? getDestination()
        {
            int? moutDestination = null;

            if (!string.IsNullOrWhiteSpace(Model?.SelectedDistinationItem))
            {
                switch (Model?.SelectedDistinationItem)
                {
                    case "得意先":
                        moutDestination = 1;
                        break;
                    case "納品先":
                        moutDestination = 2;
                        break;
                    case "施主":
                    // Two different labels both map to code 3.
                    case "別宛先":
                        moutDestination = 3;
                        break;
                    case "仕入先":
                        moutDestination = 4;
                        break;
                    default:
                        break;
                }
            }

            return moutDestination;
        }

        /// <summary>
        /// With no Model there is nothing to check, so the command stays enabled. Otherwise it
        /// follows Model.IsRegistValid().
        /// </summary>
        private bool IsCanExecutePreview()
        {
            if (Model == null)
            {
                return true;
            }
            return Model.IsRegistValid();
        }
        private bool IsCanExecutePreviewWidthVB()
        {
            if (Model == null)
            {
                return true;
            }
            return Model.IsRegistValid() && false;
        }

        /// <summary>
        /// Returns true when Model is null. Otherwise it fails, after showing error E0054 with the
        /// pending searches joined by commas, if any search started on lost focus is still listed.
        /// </summary>
        public bool IsValid()
        {
            if (Model == null)
            {
                return true;
            }

            var errors = new List<string>();
            if (Model.LostFocusSearchingList.Count() != 0)
            {
                errors = new List<string>()
                {
                    PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0054,string.Join(",",LostFocusSearchingList.ToArray()), "")
                };
                PeldeRel.Helpers.ShowMessage.ShowMessages(errors, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                return false;
            }
            
            if (errors.Count > 0)
            {
                PeldeRel.Helpers.ShowMessage.ShowMessages(
                errors,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Error,
                System.Windows.Forms.MessageBoxDefaultButton.Button1);

                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that Excel can be started through its COM ProgID. Any failure is logged and
        /// reported as false, so callers can stop before an export that needs Excel.
        /// </summary>
        public bool IsExistExcel()
        {
            try
            {
                var app = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
            }
            catch (Exception e)
            {
                //Microsoft Office 機能がインストールされていません。
                Logger.Error(e.StackTrace + ":" + e.Message);

                return false;
            }
            return true;
        }

        /// <summary>
        /// When the custom template box is checked, the window widens to 900 and shows the template
        /// area. Otherwise it returns to MENU_WINDOWWIDTH and hides the area. IsVBReport follows
        /// the same choice.
        /// </summary>
        private void PreviewCustomTemplate()
        {
            if (Model != null && Model.ShowCustomTemplate_IsChecked == true)
            {
                CustomTemplateWindowWidth = 900;
                IsVisibilityCustomTemplateWindows = Visibility.Visible;

                IsVBReport = true;
            }
            else
            {
                CustomTemplateWindowWidth = MENU_WINDOWWIDTH;
                IsVisibilityCustomTemplateWindows = Visibility.Hidden;

                IsVBReport = false;
            }
        }

        private void Preview()
        {
            // Fixed report tabs are closed before validation, so this runs even when validation
            // then fails.
            PeldeRel.Helpers.TabCloseHelper.FixedReportClose();

            if (IsValid() == false)
            {
                return;
            }
            // The dialog is closed with the Preview result before the page settings are saved.
            DialogClose(SystemSettingEnum.ReturnType.Preview);
            SavePageSetting();
        }

        /// <summary>
        /// async void: callers cannot await this method or catch its exceptions. Failures inside
        /// are logged or shown here, and cleanup runs in the finally block.
        /// </summary>
        public async void M_3OpenVB()
        {
            if (IsValid() == false)
            {
                return;
            }

            if (!IsExistExcel())
            {
                return;
            }
            // The PDF logo and seal percentages set here are replaced by the Excel values a few
            // lines below, before any report is built.
            small_logo_per = pdf_small_logo_per;
            seal_per = pdf_seal_per;
            vbreport = new AdvanceSoftware.VBReport.Wpf.ViewerControl();

            cellReportExcel = new AdvanceSoftware.VBReport.CellReport();
            cellReportExcel.ApplyFormula = true;

            small_logo_per = excel_small_logo_per;
            seal_per = excel_seal_per;

            AddOperationLog("Z_6_1", "Export", FormTitle + "Excelエクスポート");

            // The first 12 hex digits of a new GUID, in "N" format, give a unique base name for
            // the temporary files, for example "3f2a9c1b7d4e".
            var uuid = Guid.NewGuid();
            var MyUUID16 = uuid.ToString("N").Substring(0, 12);

            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.FileName = MyUUID16;
            saveFileDialog.Filter = "Excelブック(*.xlsx)|*.xlsx";
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;

            string excFileName = string.Empty;
            string pdfFileName = string.Empty;

            dynamic excelApp = null;
            dynamic workbook = null;

            try
            {
                // Both paths sit in the application base directory and share the base name,
                // differing only in extension.
                excFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, saveFileDialog.FileName) + ".xlsx";
                pdfFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, saveFileDialog.FileName) + ".pdf";

                // Opening and closing the path at once creates an empty .xlsx file. If the
                // location is not writable, this fails here and the outer catch shows the error.
                using (File.OpenWrite(excFileName)) { }

                filepath = setFile();

                cellReportExcel.FileName = filepath;

                var data = await CallApiAsync();

                if (data == null)
                {
                    // With no data the method returns early, but the finally block still runs its
                    // cleanup, deletes both paths and clears IsBusy.
                    return;
                }
                // The report is built in File mode between Start() and End(). SetData must run
                // inside that bracket, and only after Login and Company are loaded.
                cellReportExcel.Report.Start(AdvanceSoftware.VBReport.ReportMode.File);
                cellReportExcel.Report.File();

                getReportColumes();

                Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

                Company = await CallOwnCompanyApiAsync();

                // 領域設定を読み込んでプレビュー処理を行う
                cellReportExcel = SetData(data, cellReportExcel);

                cellReportExcel.Report.End();

                //保存用のファイル名を指定して保存
                cellReportExcel.Report.SaveAs(excFileName);

                // Failures in this Excel and PDF stage are only logged, with no message shown,
                // unlike the outer catch.
                try
                {
                    excelApp = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
                    dynamic workbooks = excelApp.Workbooks;
                    workbook = workbooks.Open(excFileName);

                    dynamic itemWorkbooks = workbook.Sheets;
                    foreach (dynamic item in itemWorkbooks)
                    {
                        dynamic ps = item.PageSetup;
                        // Excel ignores the FitToPages settings unless Zoom is false. With both
                        // set, each sheet is scaled to one page tall.
                        ps.Zoom = false;
                        ps.FitToPagesTall = 1;
                    }
                    // Format 0 is the PDF export type in Excel's fixed-format export.
                    workbook.ExportAsFixedFormat(0, pdfFileName);

                    // A 200 ms pause on a pool thread, so the UI thread is not blocked while the
                    // export settles.
                    await Task.Factory.StartNew(() => { System.Threading.Thread.Sleep(200); });

                    //電子取引用画面呼び出し 
                    List<t_electric_storages> t_electric_storages_list = new List<t_electric_storages>();

                    try
                    {
                        cellReportElec = cellReport1;
                        
                        //①保存時
                        if (!await BeforeCallEntryElectricStorageApiAsyncVB(pdfFileName, 3, "電子取引", t_electric_storages_list))
                        {
                            // If the pre-registration step reports failure, the method stops
                            // without opening the storage dialog.
                            return;
                        }

                        if (t_electric_storages_list.Count > 0)
                        {
                            // Only the first entry gets the PDF path as its attachment.
                            t_electric_storages_list.First().s3_attachment_file = pdfFileName; //QSFORE-50205
                        }

                        // IsBusy is cleared before the dialog opens, so the busy indicator does
                        // not cover it.
                        IsBusy = false;

                        // ReturnModel is read right after Raise returns. The PDF is deleted in the
                        // finally block, so it must have been used by then.
                        using (var vm = new M_3ViewModel(t_electric_storages_list, true)) //QSFORE-50205
                        {
                            //ダイアログ表示後の動作(何かする時はVMに記載)
                            base.Messenger.Raise(new TransitionMessage(vm, "M_3OpenCommand"));

                            //結果返却用変数にセット
                            if (vm.ReturnModel?.ReturnCode == ReturnTypeCommit)
                            {
                                //送信累計更新
                                await UpdatePrintTimeAsync(ReportType, TargetId, data, Selected_Gross_Profit_Calc_Kubun); //QSCLOUD-43499 イベントの引数追加
                            }
                        }

                    }
                    catch (Exception ee)
                    {
                        Logger.Error(ee.StackTrace + ":" + ee.Message);
                        // On failure the collected entries are kept for the caller. The dialog is
                        // closed, and return code 6 is set on ReturnModel after the close call.
                        CallBack_TElectricStoragesList = t_electric_storages_list;
                        //突合せ処理に失敗したときは閉じる
                        DialogClose(SystemSettingEnum.ReturnType.Close);
                        ReturnModel.ReturnCode = 6;

                        return;
                    }
                }
                catch (Exception ee)
                {
                    Logger.Error(ee.StackTrace + ":" + ee.Message);

                    return;
                }
            }
            catch (Exception e)
            {
                ShowMessage.ShowErrorMessages(e.Message, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // The workbook is closed without saving and its COM object is released, each in
                // its own try. A failure in one step does not skip the other steps or the Excel
                // shutdown.
                if (workbook != null)
                {
                    //Excelの終了処理
                    try
                    {
                        dynamic _workbook = workbook;
                        _workbook.Close(false);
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
                            dynamic _workbook = workbook;
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(_workbook);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("workbook.Close のReleaseComObjectで不正");
                            Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                    }
                }
             

                // Excel is quit and then released, so no Excel process is left running after the
                // export.
                if (excelApp != null)
                {
                    //Excelの終了処理
                    try
                    {
                        dynamic _excelApp = excelApp;
                        //Quit()メソッドを呼び出す．
                        _excelApp.Quit();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("excelApp.Quit で不正");
                        Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                    }
                    finally
                    {
                        //オブジェクトを解放する．
                        try
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("excelApp.Quit のReleaseComObjectで不正");
                            Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                    }
                }

                // File.Delete does not throw when a file is missing. pdfFileName is already an
                // absolute path, so Path.Combine returns it unchanged.
                File.Delete(excFileName);
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pdfFileName));
                IsBusy = false;
            }
        }
    }
}

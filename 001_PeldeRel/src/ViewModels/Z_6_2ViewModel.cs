/*
 * Drives a report preview screen from a settings view model passed in at construction: it loads
 * the report, and prints it, exports it to PDF or Excel, or hands it to the mail screen. Each
 * output has two paths. The section-document path renders through ActiveReports. The cell-report
 * path is taken when ShowCustomTemplate_IsChecked is set and a sheet is selected; it fills an
 * Excel template, saves an .xlsx, and has Excel convert it to PDF over COM before the temporary
 * files are deleted. After output, CallSaveToReserve decides from the login option settings or a
 * confirmation dialog whether to store the result electronically. The storage call then gets a
 * numeric mode: 2 after printing, 1 after PDF export, 3 for mail. Nearly all state lives on
 * SettingModel (cell reports, template path, login, company, return codes), so its members are set
 * in a fixed order before SetData and the storage calls read them.
 */
using AdvanceSoftware.VBReport;
using AdvanceSoftware.VBReport.Wpf;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using Spire.Pdf;
using Spire.Pdf.Print;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Path = System.IO.Path;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Exposes lazily created Livet commands to the preview window. Every output command chooses
    /// between the cell-report path and the section-document path with the same test on
    /// SettingModel.Model.ShowCustomTemplate_IsChecked and SettingModel.SelectedSheet.
    /// </summary>
    public class Z_6_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for IsVBReport; LoadedAsync sets it from SettingModel so the view can
        /// switch between the two viewers.
        /// </summary>
        private bool _IsVBReport;

        public string Title { get; set; }

        /// <summary>
        /// ReportModel
        /// </summary>
        protected Z_6_1ViewModel SettingModel { get; set; }

        /// <summary>
        /// Document読み込みActin
        /// </summary>
        public Action<SectionDocument> LoadDocumentAction { get; set; }

        /// <summary>
        /// The view sets this callback to receive the filled cell-report document when IsVBReport
        /// is true; it is invoked with ?. so an unset action is simply skipped.
        /// </summary>
        public Action<AdvanceSoftware.VBReport.Document> LoadVBDocumentAction { get; set; }

        public bool IsVBReport
        {
            get
            {
                return _IsVBReport;
            }
            set
            {
                // Change notification is raised only when the value actually changes, so repeated
                // loads with the same mode do not re-trigger bindings.
                if (_IsVBReport == value)
                    return;

                _IsVBReport = value;

                RaisePropertyChanged("IsVBReport");
            }
        }

        #region LoadedCommand
        private ViewModelCommand _LoadedCommand;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    // Created on the first read of the property; every later read returns the same
                    // command instance.
                    _LoadedCommand = new ViewModelCommand(LoadedAsync);
                }
                return _LoadedCommand;
            }
        }

        /// <summary>
        /// Runs when the view loads. It calls the API and stops silently on a null result. An empty
        /// result (Rows.Count 0) shows E0027. Otherwise the document goes to whichever callback
        /// matches the report mode. Any exception is logged and shown as E0070, and the finally
        /// clears IsBusy on every exit, including the early returns.
        /// </summary>
        public async void LoadedAsync()
        {
            try
            {
                IsBusy = true;

                // With the parameterless constructor SettingModel stays null, so loading only
                // toggles IsBusy and shows nothing.
                if (SettingModel != null)
                {
                    var result = await SettingModel.CallApiAsync();

                    if (result == null)
                    {
                        //ReportViewerへの設定と表示を行わない
                        return;
                    }

                    if (result.Rows.Count == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0027, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);

                        return;
                    }

                    // The cell-report branch does not use result: it passes on
                    // SettingModel.cellReport1.Document as it already stands. The section branch
                    // builds a new document from result.
                    IsVBReport = SettingModel.IsVBReport;
                    if (IsVBReport)
                    {
                        AdvanceSoftware.VBReport.Document documentVB = SettingModel.cellReport1.Document;
                        LoadVBDocumentAction?.Invoke(documentVB);
                    }
                    else
                    {
                        //SectionDocument
                        SectionDocument document = await SettingModel.LoadDocumentAsync(result);
                        LoadDocumentAction?.Invoke(document);
                    }                    
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());

                ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
            finally
            {
                IsBusy = false;
            }

        }
        #endregion

        #region ShowConditionSettingCommand
        private ViewModelCommand _ShowConditionSettingCommand;

        public ViewModelCommand ShowConditionSettingCommand
        {
            get
            {
                if (_ShowConditionSettingCommand == null)
                {
                    _ShowConditionSettingCommand = new ViewModelCommand(ShowConditionSetting);
                }
                return _ShowConditionSettingCommand;
            }
        }

        /// <summary>
        /// 設定条件呼出し
        /// </summary>
        public void ShowConditionSetting()
        {
        }
        #endregion

        #region ShowOutputSettingCommand
        private ViewModelCommand _ShowOutputSettingCommand;

        public ViewModelCommand ShowOutputSettingCommand
        {
            get
            {
                if (_ShowOutputSettingCommand == null)
                {
                    _ShowOutputSettingCommand = new ViewModelCommand(ShowOutputSetting);
                }
                return _ShowOutputSettingCommand;
            }
        }

        /// <summary>
        /// 出力設定呼出し
        /// </summary>
        public void ShowOutputSetting()
        {
            // The code is reset to null so that a value left by an earlier dialog cannot be
            // matched below. If the dialog sets no code, null matches no case and nothing happens.
            SettingModel.ReturnModel.ReturnCode = null;

            // The switch reads SettingModel.ReturnModel.ReturnCode immediately after this Raise,
            // so it depends on the settings screen having written the code by the time Raise
            // returns.
            Messenger.Raise(new TransitionMessage(SettingModel, "PreviewCommand"));

            switch (SettingModel.ReturnModel.ReturnCode)
            {
                case (int)SystemSettingEnum.ReturnType.Homon:

                    // Opens another preview window in a tab that shares this same view model as
                    // its DataContext.
                    Z_6_2Window Z_6_2Window = new Z_6_2Window() { DataContext = this };

                    OpenTabWithParam("Z_6_2", Z_6_2Window);
                    break;

                case (int)SystemSettingEnum.ReturnType.Speial:

                    // Opens the mail screen with the storage list handed back by the settings
                    // model; when that list is null nothing is opened. The mail view model is
                    // disposed as soon as Raise returns.
                    if (SettingModel.CallBack_TElectricStoragesList != null)
                    {
                        using (var M_3 = new M_3ViewModel(SettingModel.CallBack_TElectricStoragesList, true))
                        {
                            Messenger.Raise(new TransitionMessage(M_3, "M_3OpenCommand"));
                        }
                    }

                    break;

                case (int)SystemSettingEnum.ReturnType.PrintOnly:
                case (int)SystemSettingEnum.ReturnType.PrintandseizureStiff:

                    // Both print codes only continue when the settings model reports that printing
                    // happened. An exception from CallSaveToReserve leaves None, which is not Yes,
                    // so no storage is done.
                    if (SettingModel.CallBack_BlnPrint)
                    {
                        System.Windows.Forms.DialogResult resultPrint = System.Windows.Forms.DialogResult.None;
                        try
                        {
                            resultPrint = CallSaveToReserve();
                        }
                        catch (Exception ee)
                        {
                            Logger.Error(ee.StackTrace + ":" + ee.Message);
                        }

                        if (resultPrint == System.Windows.Forms.DialogResult.Yes)
                        {
                            try
                            {
                                // GetTempFileName creates an empty .tmp file and returns its path;
                                // the storage call receives that path.
                                var tempFileName = Path.GetTempFileName();
                                if (SettingModel.ReturnModel.ReturnCode == (int)SystemSettingEnum.ReturnType.PrintOnly)
                                {
                                    // The task is started but not awaited, so the method returns
                                    // before storage finishes. Exceptions thrown inside the task
                                    // do not reach the catch below, which covers only the
                                    // temp-file creation and the task start.
                                    Task.Run(async () =>
                                    {
                                        if (SettingModel.Model.ShowCustomTemplate_IsChecked && SettingModel.SelectedSheet != null)
                                        {
                                            // PrintOnly passes mode 2; the cell-report storage
                                            // variant is chosen by the same template test used
                                            // elsewhere.
                                            await SettingModel.BeforeCallEntryElectricStorageApiAsyncVB(tempFileName, 2, "電子保存(出力)");
                                        }
                                        else
                                        {
                                            await SettingModel.BeforeCallEntryElectricStorageApiAsync(tempFileName, 2, "電子保存(出力)");
                                        }
                                    });
                                }
                                else
                                {
                                    // The other print code, PrintandseizureStiff, passes mode 1
                                    // instead of 2.
                                    Task.Run(async () =>
                                    {
                                        if (SettingModel.Model.ShowCustomTemplate_IsChecked && SettingModel.SelectedSheet != null)
                                        {
                                            await SettingModel.BeforeCallEntryElectricStorageApiAsyncVB(tempFileName, 1, "電子保存(出力)");
                                        }
                                        else
                                        {
                                            await SettingModel.BeforeCallEntryElectricStorageApiAsync(tempFileName, 1, "電子保存(出力)");
                                        }
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                            }
                        }
                    }

                    break;
            }
        }
        #endregion

        #region ExportPdfCommand

        private ViewModelCommand _ExportPdfCommand;

        public ViewModelCommand ExportPdfCommand
        {
            get
            {
                if (_ExportPdfCommand == null)
                {
                    _ExportPdfCommand = new ViewModelCommand(ExportPdf);
                }
                return _ExportPdfCommand;
            }
        }

        /// <summary>
        /// Dispatches to one of two async void methods, so the command returns at once while the
        /// export carries on.
        /// </summary>
        public void ExportPdf()
        {
            if (SettingModel.Model.ShowCustomTemplate_IsChecked && SettingModel.SelectedSheet != null)
            {
                ExportPdfAsyncVB();
            }
            else
            {
                ExportPdfAsync();
            }
        }
        #endregion

        #region ExportExcelCommand
        private ViewModelCommand _ExportExcelCommand;

        public ViewModelCommand ExportExcelCommand
        {
            get
            {
                if (_ExportExcelCommand == null)
                {
                    _ExportExcelCommand = new ViewModelCommand(ExportExcel);
                }
                return _ExportExcelCommand;
            }
        }

        public void ExportExcel()
        {
            // Both Excel exports live on the settings model; this only chooses the template
            // variant.
            if (SettingModel.Model.ShowCustomTemplate_IsChecked && SettingModel.SelectedSheet != null)
            {
                SettingModel.ExportExcelAsyncVB();
            }
            else
            {
                SettingModel.ExportExcelAsync();
            }
        }
        #endregion

        #region PrintCommand
        private ViewModelCommand _PrintCommand;
        public ViewModelCommand PrintCommand
        {
            get
            {
                if (_PrintCommand == null)
                {
                    _PrintCommand = new ViewModelCommand(Print);
                }
                return _PrintCommand;
            }
        }

        public void Print()
        {
            // Same template test as ExportPdf; the chosen method is async void and runs on after
            // this returns.
            if (SettingModel.Model.ShowCustomTemplate_IsChecked && SettingModel.SelectedSheet != null)
            {
                PrintAsyncVB();
            }
            else
            {
                PrintAsync();
            }
        }
        #endregion

        #region MailCommand
        private ViewModelCommand _MailCommand;
        public ViewModelCommand MailCommand
        {
            get
            {
                if (_MailCommand == null)
                {
                    // The can-execute delegate must come from a non-null settings model. Reading
                    // this property on a view model built without one therefore installs a fresh
                    // Z_6_1ViewModel as SettingModel. After that, LoadedAsync no longer skips its
                    // work on null.
                    SettingModel = SettingModel ?? new Z_6_1ViewModel();
                    // The can-execute check is bound to the SettingModel instance present when the
                    // command is first created; replacing SettingModel later does not change it.
                    _MailCommand = new ViewModelCommand(Mail, SettingModel.IsCanExecuteMail);
                }
                return _MailCommand;
            }
        }
        public void Mail()
        {
            if (SettingModel.Model.ShowCustomTemplate_IsChecked && SettingModel.SelectedSheet != null)
            {
                M_3OpenVB();
            }
            else
            {
                M_3Open();
            }
        }

        #endregion
        /// <summary>
        /// Hidden by default. No shown code makes this visible; only OutputSetting_Visibility is
        /// switched on, by the parameterized constructor.
        /// </summary>
        public Visibility ConditionSetting_Visibility { get; set; } = Visibility.Hidden;

        public Visibility OutputSetting_Visibility { get; set; } = Visibility.Hidden;

        private string Static_PrintTempFilePath = string.Empty;

        /// <summary>
        /// Leaves SettingModel null and Title unset; only MailCommand's getter fills SettingModel
        /// in this case.
        /// </summary>
        public Z_6_2ViewModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel"></param>
        public Z_6_2ViewModel(Z_6_1ViewModel viewModel)
        {
            // Captures the dispatcher of the creating thread, normally the UI thread.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            SettingModel = viewModel;
            OutputSetting_Visibility = Visibility.Visible;

            // Three cost report types take their title from the login's system settings: other
            // expenses uses cost_tab_name3, material cost uses cost_tab_name1, and working cost
            // uses cost_tab_name2. Every other type uses the display name of its ReportTypes
            // value.
            if (SettingModel.ReportType == ReportTypes.D_4OtherExpensesReport)
            {
                string cost_tab_name3 = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting.cost_tab_name3;
                Title = cost_tab_name3;
            }
            else if (SettingModel.ReportType == ReportTypes.D_2MaterialCostReport)
            {
                string cost_tab_name2 = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting.cost_tab_name1;
                Title = cost_tab_name2;
            }
            else if (SettingModel.ReportType == ReportTypes.D_3WorkingCostReport)
            {
                string cost_tab_name1 = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting.cost_tab_name2;
                Title = cost_tab_name1;
            }
            else
            {
                Title = EnumDisplayName.GetName(SettingModel.ReportType);
            }
        }

        #region M_3Open メール送信
        /// <summary>
        /// check = trueのデータを纏めてメール送信画面表示
        /// </summary>
        public async void M_3Open()
        {
            // Mail on the section-document path: validate, clear the previous temp PDF, render a
            // fresh PDF, register it for electronic storage with mode 3, then open the mail screen
            // with it attached.
            if (!SettingModel.IsValid())
                return;

            IsBusy = true;

            try
            {
                // Static_MailTempFilePath is static, so the file left by the last mail from any
                // instance is deleted here. Deletion errors are ignored so that a locked file does
                // not block a new mail.
                if (File.Exists(Static_MailTempFilePath))
                {
                    File.Delete(Static_MailTempFilePath);
                }
            }
            catch
            { }

            AddOperationLog("Z_6_2", "Mail", FormTitle + "Mail M_3Open");

            // The page settings are saved before the API call, so the format used for this mail is
            // kept even if later steps fail.
            SettingModel.SavePageSetting(); // 出力フォーマット保存

            string tempFileName = string.Empty;
            try
            {
                // The 200 ms pauses run on a thread-pool thread and are awaited, so the UI thread
                // keeps processing messages between the steps.
                await Task.Factory.StartNew(() => Thread.Sleep(200));

                var result = await SettingModel.CallApiAsync();
                if (result == null)
                {
                    return;
                }

                SectionDocument report = await SettingModel.LoadDocumentAsync(result);

                await Task.Factory.StartNew(() => Thread.Sleep(200));

                // The empty temp file is overwritten with the PDF because FileMode.Create
                // truncates an existing file.
                tempFileName = System.IO.Path.GetTempFileName();
                using (FileStream fs = new FileStream(tempFileName, FileMode.Create))
                {
                    PdfExport p = new PdfExport();
                    p.Export(report, fs);
                }

                await Task.Factory.StartNew(() => Thread.Sleep(200));

                try
                {
                    List<t_electric_storages> t_electric_storages_list = new List<t_electric_storages>();
                    // The storage call fills t_electric_storages_list. A false return ends the
                    // method without opening the mail screen, although the finally still records
                    // the temp path so that the next call deletes it.
                    if (!await SettingModel.BeforeCallEntryElectricStorageApiAsync(tempFileName, 3, "電子取引", t_electric_storages_list))
                    {
                        return;
                    }

                    // Only the first entry gets the PDF path as its attachment; with an empty list
                    // the mail screen opens with no attachment set.
                    if (t_electric_storages_list.Count > 0)
                    {
                        t_electric_storages_list.First().s3_attachment_file = tempFileName;
                    }

                    // The busy flag is cleared before the mail screen opens so the preview does
                    // not stay blocked while the user writes the mail.
                    IsBusy = false;

                    using (var M_3 = new M_3ViewModel(t_electric_storages_list, true))
                    {
                        Messenger.Raise(new TransitionMessage(M_3, "M_3OpenCommand"));
                    }
                }
                catch (Exception ex)
                {
                    // Storage or mail errors are logged and shown as E0070. Errors from the API,
                    // rendering or PDF export reach the outer catch, which only logs them.
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                IsBusy = false;
                // The path is recorded on every exit so the next M_3Open can delete the file. If
                // the method failed before a temp name was made, an empty string is stored, and
                // File.Exists on it is false.
                Static_MailTempFilePath = tempFileName;
            }
        }

        /// <summary>
        /// Mail on the cell-report path: fill the Excel template, save it as .xlsx, let Excel
        /// export a PDF, register that PDF for storage with mode 3 and open the mail screen. The
        /// .xlsx and the PDF are deleted in the finally.
        /// </summary>
        public async void M_3OpenVB()
        {
            if (!SettingModel.IsValid())
                return;
            if (!SettingModel.IsExistExcel())
                return;

            // These pdf percentages are replaced two lines below by the excel ones, so SetData in
            // this method sees the excel percentages.
            SettingModel.small_logo_per = SettingModel.pdf_small_logo_per;
            SettingModel.seal_per = SettingModel.pdf_seal_per;

            // A new viewer control and a new cell report are made on every call. ApplyFormula is
            // turned on so the template's formulas are recalculated when the report is built.
            SettingModel.vbreport = new ViewerControl();
            SettingModel.cellReport1 = new AdvanceSoftware.VBReport.CellReport();
            SettingModel.cellReport1.ApplyFormula = true;

            SettingModel.small_logo_per = SettingModel.excel_small_logo_per;
            SettingModel.seal_per = SettingModel.excel_seal_per;

            //操作ログ登録
            AddOperationLog("Z_6_1", "Export", FormTitle + "Excelエクスポート");
            Guid g = Guid.NewGuid(); //重複しないguidを生成
            // Format "N" gives the GUID as 32 hex digits without hyphens, and Substring(0, 12)
            // keeps the first 12 as the file stem. The dialog is never shown; it only carries this
            // name.
            string filename = g.ToString("N").Substring(0, 12);   //１２のランダム文字列を出力
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.FileName = filename;
            dialog.Filter = "Excelブック(*.xlsx)|*.xlsx";
            dialog.FilterIndex = 0;
            dialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string excFileName = string.Empty;
            string pdfFileName = string.Empty;
            dynamic excelApp = null;
            dynamic workbook = null;
            try
            {
                // Both files share the stem and sit in the application's base directory; for
                // example, stem 3f2a9c0d1e4b gives base\3f2a9c0d1e4b.xlsx and
                // base\3f2a9c0d1e4b.pdf.
                excFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dialog.FileName) + ".xlsx";
                pdfFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dialog.FileName) + ".pdf";
                // Opening and closing the .xlsx at once creates it and proves the folder is
                // writable. A failure here goes to the outer catch, which shows the exception
                // message.
                using (System.IO.File.OpenWrite(excFileName)) { }

                // The template path must be assigned to cellReport1 before Report.Start and
                // Report.File read it.
                SettingModel.filepath = SettingModel.setFile(); // filesetting情報取得
                SettingModel.cellReport1.FileName = SettingModel.filepath;

                var result = await SettingModel.CallApiAsync();
                if (result == null)
                {
                    return;
                }

                // The order is fixed: Start, File, column lookup, login and company, SetData, End,
                // then SaveAs. SetData returns the cell report it filled, and that is assigned
                // back.
                SettingModel.cellReport1.Report.Start(ReportMode.Speed);
                SettingModel.cellReport1.Report.File();
                SettingModel.getReportColumes(); // filesettingから要素取得

                SettingModel.Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                SettingModel.Company = await SettingModel.CallOwnCompanyApiAsync();
                SettingModel.cellReport1 = SettingModel.SetData(result, SettingModel.cellReport1);
                SettingModel.cellReport1.Report.End();
                SettingModel.cellReport1.Report.SaveAs(excFileName);

                #region PDF化処理
                //pdf化処理は、ローカルPCにexcelを保存しているため、excelを起動し、pdfファイルへ変換する
                try
                {
                    // Excel is started through COM late binding, so Excel must be installed. If
                    // the ProgID is not registered, CreateInstance throws, and the catch below
                    // only logs it.
                    excelApp = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
                    workbook = excelApp.Workbooks.Open(excFileName);
                    foreach (dynamic sheet in workbook.Sheets)
                    {
                        var pageSetup = sheet.PageSetup;
                        //pdf出力するときPageSetupのZoomとFitToPagesTall=1 を指定する
                        pageSetup.Zoom = false;
                        pageSetup.FitToPagesTall = 1;
                    }

                    // In Excel's fixed-format enumeration 0 is the PDF type, so this writes
                    // pdfFileName.
                    workbook.ExportAsFixedFormat(0, pdfFileName);
                    #endregion
                    await Task.Factory.StartNew(() => Thread.Sleep(200));

                    List<t_electric_storages> t_electric_storages_list = new List<t_electric_storages>();
                    try
                    {
                        // The storage call is given the filled report through cellReportElec as
                        // well as the PDF path.
                        SettingModel.cellReportElec = SettingModel.cellReport1;
                        if (!await SettingModel.BeforeCallEntryElectricStorageApiAsyncVB(pdfFileName, 3, "電子取引", t_electric_storages_list))
                        {
                            return;
                        }

                        if (t_electric_storages_list.Count > 0)
                        {
                            t_electric_storages_list.First().s3_attachment_file = pdfFileName;
                        }

                        IsBusy = false;

                        using (var M_3 = new M_3ViewModel(t_electric_storages_list, true))
                        {
                            Messenger.Raise(new TransitionMessage(M_3, "M_3OpenCommand"));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                        // On a storage or mail error, the list is handed back through
                        // CallBack_TElectricStoragesList and the settings dialog is closed with
                        // Close. The Speial code is written to this view model's ReturnModel, not
                        // to SettingModel.ReturnModel.
                        SettingModel.CallBack_TElectricStoragesList = t_electric_storages_list;
                        SettingModel.DialogClose(SystemSettingEnum.ReturnType.Close);
                        //電子保存が失敗してもメールが開くようにする
                        ReturnModel.ReturnCode = (int)SystemSettingEnum.ReturnType.Speial;
                    }
                }
                catch (Exception ex)
                {
                    // Errors from Excel automation or the PDF export are only logged, so the user
                    // sees no message and no mail screen.
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Errors before Excel starts (writing the file, template setup, API, SetData,
                // SaveAs) are shown with the raw exception message.
                ShowMessage.ShowErrorMessages(ex.Message, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // The workbook is closed without saving and its COM object released; each step has
                // its own try so a failure cannot stop Excel from being quit below.
                if (workbook != null)
                {
                    try
                    {
                        workbook.Close(false);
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
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("workbook.Close のReleaseComObjectで不正");
                            Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                    }
                }

                if (excelApp != null)
                {
                    try
                    {
                        // Quit and then release, so no hidden Excel process is left behind; as
                        // with the workbook, each step's failure is only logged.
                        excelApp.Quit();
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

                //作成したExcelを削除する
                File.Delete(excFileName);
                // pdfFileName is already absolute, and Path.Combine returns an absolute second
                // argument unchanged, so this deletes pdfFileName itself.
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pdfFileName));

                IsBusy = false;
            }
        }

        /// <summary>
        /// Shared by every instance of this view model, which is why M_3Open clears the last mail
        /// PDF whichever preview made it.
        /// </summary>
        private static string Static_MailTempFilePath = string.Empty;

        #endregion
        
        public bool IsVisible_M_3
        {
            get
            {
                // Passes straight through to the settings model, so the view's binding reads its
                // current value.
                return SettingModel.IsVisible_M_3;
            }
        }
        #region Print 印刷
        /// <summary>
        /// データ出力
        /// </summary>
        public async void PrintAsync()
        {
            // Section-document printing: validate, save the page settings, render, show the
            // ActiveReports print dialog, and only when printing goes ahead, update the print time
            // and offer storage with mode 2.
            if (!SettingModel.IsValid())
                return;

            IsBusy = true;

            AddOperationLog("Z_6_2", "Print", FormTitle + "PDF直接印刷");

            SettingModel.SavePageSetting(); // 出力フォーマット保存

            try
            {
                var result = await SettingModel.CallApiAsync();
                if (result == null)
                {
                    return;
                }

                SectionDocument report = await SettingModel.LoadDocumentAsync(result);
                // The viewer is never shown; it only hosts the document for printing and is
                // disposed by the using block.
                GrapeCity.ActiveReports.Viewer.Wpf.Viewer RptViewer = new GrapeCity.ActiveReports.Viewer.Wpf.Viewer();
                using (RptViewer)
                {
                    //PDFビューア
                    RptViewer.LoadDocument(report);
                    //印刷ビューアを表示
                    if (RptViewer.Print(true, true, false))
                    {
                        //印刷時間更新
                        await SettingModel.UpdatePrintTimeAsync(SettingModel.ReportType, SettingModel.TargetId, result, SettingModel.Selected_Gross_Profit_Calc_Kubun);
                        System.Windows.Forms.DialogResult resultPrint = System.Windows.Forms.DialogResult.None;
                        try
                        {
                            resultPrint = CallSaveToReserve();
                        }
                        catch (Exception ee)
                        {
                            Logger.Error(ee.StackTrace + ":" + ee.Message);
                        }

                        if (resultPrint == System.Windows.Forms.DialogResult.Yes)
                        {
                            try
                            {
                                // Storage is given a new, empty temp file path, not the printed
                                // document, and unlike ShowOutputSetting the call is awaited.
                                var tempFileName = Path.GetTempFileName();
                                await SettingModel.BeforeCallEntryElectricStorageApiAsync(tempFileName, 2, "電子保存(出力)");
                            }
                            catch (Exception ee)
                            {
                                Logger.Error(ee.StackTrace + ":" + ee.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Every error here, from the API to printing, is shown as E0070 without being
                // logged.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// データ出力
        /// </summary>
        public async void PrintAsyncVB()
        {
            // The pdf percentages are set even before validation and, unlike in M_3OpenVB, are not
            // replaced, so SetData here uses them.
            SettingModel.small_logo_per = SettingModel.pdf_small_logo_per;
            SettingModel.seal_per = SettingModel.pdf_seal_per;

            if (!SettingModel.IsValid())
                return;
            if (!SettingModel.IsExistExcel())
                return;

            // A fresh cell report is made for every print; the end of the method replaces it again
            // after a successful print.
            SettingModel.vbreport = new ViewerControl();
            SettingModel.cellReport1 = new AdvanceSoftware.VBReport.CellReport();
            SettingModel.cellReport1.ApplyFormula = true;

            //操作ログ登録
            AddOperationLog("Z_6_1", "Export", FormTitle + "Excelエクスポート");
            Guid g = Guid.NewGuid(); //重複しないguidを生成
            string filename = g.ToString("N").Substring(0, 12);   //１２のランダム文字列を出力
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.FileName = filename;
            dialog.Filter = "Excelブック(*.xlsx)|*.xlsx";
            dialog.FilterIndex = 0;
            dialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string excFileName = string.Empty;
            string pdfFileName = string.Empty;
            dynamic excelApp = null;
            dynamic workbook = null;
            PdfDocument doc = null;

            try
            {
                excFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dialog.FileName) + ".xlsx";
                pdfFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dialog.FileName) + ".pdf";
                // The same write check and naming as in M_3OpenVB: a 12-character GUID stem in the
                // base directory for both the .xlsx and the PDF.
                using (System.IO.File.OpenWrite(excFileName)) { }

                SettingModel.filepath = SettingModel.setFile(); // filesetting情報取得
                SettingModel.cellReport1.FileName = SettingModel.filepath;

                var result = await SettingModel.CallApiAsync();
                if (result == null)
                {
                    return;
                }

                // Same build order as in M_3OpenVB: Start, File, column lookup, login and company,
                // SetData, End, and SaveAs to the .xlsx.
                SettingModel.cellReport1.Report.Start(ReportMode.Speed);
                SettingModel.cellReport1.Report.File();
                SettingModel.getReportColumes(); // filesettingから要素取得
                SettingModel.Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                SettingModel.Company = await SettingModel.CallOwnCompanyApiAsync();
                SettingModel.cellReport1 = SettingModel.SetData(result, SettingModel.cellReport1);
                SettingModel.cellReport1.Report.End();
                SettingModel.cellReport1.Report.SaveAs(excFileName);

                try
                {
                    // Excel converts the saved .xlsx to PDF; the print itself is then done with
                    // Spire from that PDF.
                    excelApp = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
                    workbook = excelApp.Workbooks.Open(excFileName);
                    //複数シートは想定しないがとりあえずシートのループは残しておく
                    foreach (dynamic sheet in workbook.Sheets)
                    {
                        var pageSetup = sheet.PageSetup;
                        //pdf出力するときPageSetupのZoomとFitToPagesTall=1 を指定する
                        pageSetup.Zoom = false;
                        pageSetup.FitToPagesTall = 1;
                    }
                    workbook.ExportAsFixedFormat(0, pdfFileName);
                    Spire.License.LicenseProvider.SetLicenseKey(@"YOUR_SPIRE_PDF_LICENSE_KEY");
                    // The PDF Excel produced is loaded for printing; doc is disposed in the
                    // finally before the files are deleted.
                    doc = new PdfDocument();
                    doc.LoadFromFile(pdfFileName);
                    //Display Print dialog
                    System.Windows.Forms.PrintDialog pd = new System.Windows.Forms.PrintDialog();
                    pd.AllowSomePages = true;
                    // The dialog offers pages 1 to the PDF's page count; for example, a 3-page PDF
                    // allows From 1 and To 3. With one page or none, choosing a range is turned
                    // off.
                    pd.PrinterSettings = new PrinterSettings { FromPage = 1, ToPage = doc.Pages.Count, MinimumPage = 1 };
                    if (doc.Pages.Count <= 1) //DisableAllPageSetting
                    {
                        pd.AllowSomePages = false;
                    }
                    //PdfPrintSettings
                    PdfPrintSettings ppsett = new PdfPrintSettings();
                    // Landscape starts from the PDF's own setting. After OK,
                    // SettingModel.IsLandScape replaces it whenever that value is not null.
                    ppsett.Landscape = doc.PrintSettings.Landscape; //yoko
                    if (pd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var islandscape = SettingModel.IsLandScape;
                        if (islandscape != null)
                        {
                            ppsett.Landscape = (bool)islandscape;
                        }
                        // The printer chosen in the dialog is used; the colour setting comes from
                        // its default page settings.
                        if (pd.PrinterSettings.PrinterName != null)
                        {
                            ppsett.PrinterName = pd.PrinterSettings.PrinterName;
                        }
                        ppsett.Color = pd.PrinterSettings.DefaultPageSettings.Color;
                        // Duplex is mapped only when the printer can duplex; otherwise ppsett
                        // keeps its own default.
                        if (pd.PrinterSettings.CanDuplex)
                        {
                            //Duplex
                            switch (pd.PrinterSettings.Duplex)
                            {
                                case Duplex.Vertical:
                                    // Landscape keeps the dialog's Vertical and portrait turns it
                                    // into Horizontal; the Horizontal case below does the reverse.
                                    // Any other value, such as Simplex or Default, becomes
                                    // Simplex.
                                    if (ppsett.Landscape)
                                    {
                                        ppsett.Duplex = Duplex.Vertical;
                                    }
                                    else
                                    {
                                        ppsett.Duplex = Duplex.Horizontal;
                                    }
                                    break;

                                case Duplex.Horizontal:
                                    if (ppsett.Landscape)
                                    {
                                        ppsett.Duplex = Duplex.Horizontal;
                                    }
                                    else
                                    {
                                        ppsett.Duplex = Duplex.Vertical;
                                    }
                                    break;

                                default:
                                    ppsett.Duplex = Duplex.Simplex;
                                    break;
                            }
                        }
                        ppsett.Copies = pd.PrinterSettings.Copies;
                        bool flag = pd.PrinterSettings.Collate;
                        ppsett.Collate = flag;
                        PrintRange flag2 = pd.PrinterSettings.PrintRange;
                        // PrintRange has AllPages = 0 and Selection = 1, so only SomePages and
                        // CurrentPage pass this test. Only SomePages applies the From–To range;
                        // CurrentPage prints with no range.
                        if ((uint)flag2 > 1u)
                        {
                            if (flag2 == PrintRange.SomePages)
                            {
                                ppsett.SelectPageRange(pd.PrinterSettings.FromPage, pd.PrinterSettings.ToPage);
                            }
                        }
                        doc.Print(ppsett);
                    }
                    else
                    {
                        //キャンセル
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Excel, PDF or printer errors are shown as E0033 with the exception text. The
                    // return skips the print time update, but the finally still runs.
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { ex.Message }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                //印刷時間更新
                await SettingModel.UpdatePrintTimeAsync(SettingModel.ReportType, SettingModel.TargetId, result, SettingModel.Selected_Gross_Profit_Calc_Kubun);
                System.Windows.Forms.DialogResult resultPrint = System.Windows.Forms.DialogResult.None;
                try
                {
                    resultPrint = CallSaveToReserve();
                }
                catch (Exception ex)
                {
                    // CallSaveToReserve catches its own errors, so this is reached only when
                    // IsElectricStoragesSave throws. The settings dialog is then closed with
                    // Close, and CallBack_BlnPrint and this view model's ReturnModel code are set
                    // to PrintOnly before returning without storage.
                    Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                    SettingModel.DialogClose(SystemSettingEnum.ReturnType.Close);
                    SettingModel.CallBack_BlnPrint = true;
                    ReturnModel.ReturnCode = (int)SystemSettingEnum.ReturnType.PrintOnly;
                    return;
                }

                if (resultPrint == System.Windows.Forms.DialogResult.Yes)
                {
                    try
                    {
                        // The filled report is passed through cellReportElec, along with the
                        // printed PDF, for mode 2 storage. The PDF still exists at this point
                        // because the deletion happens only in the finally.
                        SettingModel.cellReportElec = SettingModel.cellReport1;
                        await SettingModel.BeforeCallEntryElectricStorageApiAsyncVB(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pdfFileName), 2, "電子保存(出力)");
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                    }
                }

                //今度は印刷する度に新しくしないといけないからインスタンス再作成
                SettingModel.cellReport1 = new AdvanceSoftware.VBReport.CellReport();
                SettingModel.cellReport1.ApplyFormula = true;
            }
            catch (Exception ex)
            {
                ShowMessage.ShowErrorMessages(ex.Message, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
            finally
            {
                //解放処理
                if (workbook != null)
                {
                    try
                    {
                        workbook.Close(false);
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
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("workbook.Close のReleaseComObjectで不正");
                            Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                    }
                }

                if (excelApp != null)
                {
                    try
                    {
                        excelApp.Quit();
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
                // The Spire document is disposed before the PDF file it was loaded from is
                // deleted.
                doc?.Dispose();
                //作成したExcelを削除する
                File.Delete(excFileName);
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pdfFileName));
                IsBusy = false;
            }

        }
        #endregion

        #region ExportPdfAsync PDFエクスポート
        /// <summary>
        /// PDFエクスポート
        /// </summary>
        public async void ExportPdfAsync()
        {
            // Section-document PDF export: the user chooses the path and the PDF is written there.
            // The user may then open it, and after that the print time is updated and mode 1
            // storage is offered.
            if (!SettingModel.IsValid())
                return;

            //操作ログ登録
            AddOperationLog("Z_6_2", "Export", FormTitle + "PDFエクスポート");

            SettingModel.SavePageSetting(); // 出力フォーマット保存
                                            //ファイル保存ダイアログの初期ディレクトリがデスクトップで他ダイアログの初期ディレクトリはプログラム保存先？になります。

            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // The default name comes from the settings model. A null initial directory lets the
            // dialog pick its own start folder.
            dialog.FileName = SettingModel.GetSaveFileName();
            dialog.Filter = "PDFファイル(*.pdf)|*.pdf";
            dialog.FilterIndex = 0;
            dialog.InitialDirectory = null;

            // Cancelling the save dialog ends the method with no other effect; the log entry and
            // page settings have already been saved.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    //ファイルのオープンを確認
                    using (System.IO.File.OpenWrite(dialog.FileName)) { }

                    var result = await SettingModel.CallApiAsync();
                    if (result == null)
                    {
                        return;
                    }

                    SectionDocument report = await SettingModel.LoadDocumentAsync(result);
                    
                    // FileMode.Create overwrites an existing file at the chosen path; the write
                    // check above has already opened and closed it.
                    using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                    {
                        PdfExport p = new PdfExport();
                        p.Export(report, fs);
                    }

                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                    {
                        string Param_filePath = dialog.FileName.Replace(" ", "%20");
                        string URI = "file:///" + Param_filePath;
                        System.Diagnostics.Process.Start("msedge.exe", URI);
                    }

                    //印刷時間更新
                    await SettingModel.UpdatePrintTimeAsync(SettingModel.ReportType, SettingModel.TargetId, result, SettingModel.Selected_Gross_Profit_Calc_Kubun);
                    System.Windows.Forms.DialogResult resultPrint = System.Windows.Forms.DialogResult.None;
                    try
                    {
                        resultPrint = CallSaveToReserve();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                    }

                    if (resultPrint == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            // Storage gets a new, empty temp file path rather than the exported
                            // file.
                            var tempFileName = Path.GetTempFileName();
                            await SettingModel.BeforeCallEntryElectricStorageApiAsync(tempFileName, 1, "電子保存(出力)");
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure after the dialog, including the write check, is shown as E0079.
                    ShowMessage.ShowErrorMessages(MessageError.E0079, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    // Both of the settings model's cell reports are disposed on every exit after
                    // the dialog, even though this path renders through ActiveReports.
                    SettingModel.cellReport1.Dispose();
                    SettingModel.cellReport2.Dispose();
                }
            }
        }

        /// <summary>
        /// PDFエクスポート
        /// </summary>
        public async void ExportPdfAsyncVB()
        {
            // Cell-report PDF export: fill the template into a separate cellReportPdf, save a
            // temporary .xlsx, have Excel write the PDF straight to the user's chosen path, then
            // offer to open it, update the print time and offer mode 1 storage.
            if (!SettingModel.IsValid())
                return;
            if (!SettingModel.IsExistExcel())
                return;
            // cellReportPdf is used here instead of cellReport1, so this export does not disturb
            // the report the other paths use; it is disposed in the finally.
            SettingModel.vbreport = new ViewerControl();
            SettingModel.cellReportPdf = new AdvanceSoftware.VBReport.CellReport();

            //操作ログ登録
            AddOperationLog("Z_6_1", "Export", FormTitle + "PDFエクスポート");

            SettingModel.SavePageSetting(); // 出力フォーマット保存
                                            //ファイル保存ダイアログの初期ディレクトリがデスクトップで他ダイアログの初期ディレクトリはプログラム保存先？になります。

            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.FileName = SettingModel.GetSaveFileName();
            dialog.Filter = "PDFファイル(*.pdf)|*.pdf";
            dialog.FilterIndex = 0;
            dialog.InitialDirectory = null;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    //ファイルのオープンを確認
                    using (System.IO.File.OpenWrite(dialog.FileName)) { }
                    SettingModel.setFile(); // filesetting情報取得
                    SettingModel.cellReportPdf.FileName = SettingModel.filepath;
                    var result = await SettingModel.CallApiAsync();
                    if (result == null)
                    {
                        return;
                    }

                    // The same build order as in the other cell-report paths, applied to
                    // cellReportPdf.
                    SettingModel.cellReportPdf.Report.Start(ReportMode.Speed);
                    SettingModel.cellReportPdf.Report.File();
                    SettingModel.getReportColumes(); // filesettingから要素取得
                    SettingModel.Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                    SettingModel.Company = await SettingModel.CallOwnCompanyApiAsync();
                    SettingModel.cellReportPdf = SettingModel.SetData(result, SettingModel.cellReportPdf);
                    SettingModel.cellReportPdf.Report.End();
                    // The Excel copy is given a unique name in the temporary folder, so no file
                    // beside the PDF is touched. It is deleted once the conversion is done.
                    string fileNameXlsx = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
                    SettingModel.cellReportPdf.Report.SaveAs(fileNameXlsx);
                    #region PDF化処理
                    //pdf化処理は、ローカルPCにexcelを保存しているため、excelを起動し、pdfファイルへ変換する
                    dynamic excelApp = null;
                    dynamic workbook = null;
                    try
                    {
                        // This Excel instance and workbook are scoped to the conversion. The inner
                        // finally releases them and deletes the temporary .xlsx whether or not the
                        // export succeeded.
                        excelApp = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
                        workbook = excelApp.Workbooks.Open(fileNameXlsx);
                        //複数シートは想定しないがとりあえずシートのループは残しておく
                        foreach (dynamic sheet in workbook.Sheets)
                        {
                            var pageSetup = sheet.PageSetup;
                            //pdf出力するときPageSetupのZoomとFitToPagesTall=1 を指定する
                            pageSetup.Zoom = false;
                            pageSetup.FitToPagesTall = 1;
                        }
                        // Excel writes the PDF directly to the path the user chose, so no
                        // temporary PDF is made on this path.
                        workbook.ExportAsFixedFormat(0, dialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        _ = ex.Message;
                        // Conversion errors are shown as E0033 and end the method. The inner
                        // finally removes the temporary .xlsx, and the outer finally disposes
                        // cellReportPdf.
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { ex.Message }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        return;
                    }
                    finally
                    {
                        //解放処理
                        if (workbook != null)
                        {
                            try
                            {
                                workbook.Close(false);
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
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error("workbook.Close のReleaseComObjectで不正");
                                    Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                                }
                            }
                        }

                        if (excelApp != null)
                        {
                            try
                            {
                                excelApp.Quit();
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
                        //作成したExcelを削除する
                        File.Delete(fileNameXlsx);
                    }
                    #endregion
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                    {
                        string Param_filePath = dialog.FileName.Replace(" ", "%20");
                        string URI = "file:///" + Param_filePath;
                        System.Diagnostics.Process.Start("msedge.exe", URI);
                    }

                    // Page settings are saved a second time after the export; the first save came
                    // before the dialog.
                    SettingModel.SavePageSetting();
                    //印刷時間更新
                    await SettingModel.UpdatePrintTimeAsync(SettingModel.ReportType, SettingModel.TargetId, result, SettingModel.Selected_Gross_Profit_Calc_Kubun);
                    System.Windows.Forms.DialogResult resultPrint = System.Windows.Forms.DialogResult.None;
                    try
                    {
                        resultPrint = CallSaveToReserve();
                    }
                    catch (Exception ex)
                    {
                        // If the storage check throws, the error is only logged at Info level and
                        // the method ends without storage.
                        Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                        return;
                    }

                    if (resultPrint == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            // Mode 1 storage gets the user's exported PDF and the filled report
                            // through cellReportElec.
                            SettingModel.cellReportElec = SettingModel.cellReportPdf;
                            await SettingModel.BeforeCallEntryElectricStorageApiAsyncVB(dialog.FileName, 1, "電子保存(出力)");
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                    }
                }
                catch (Exception)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0079, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    // cellReportPdf is disposed on every exit once the save dialog has been
                    // confirmed.
                    SettingModel.cellReportPdf.Dispose();
                }
            }
        }
        #endregion
        /// <summary>
        /// Decides whether output should be stored electronically. It returns No when the settings
        /// model says storage does not apply. If the login option print_sure_message is off, it
        /// returns Yes or No from print_save without asking. Otherwise it shows the Z_7_13 dialog:
        /// Yes or No is returned as chosen, and closing it with × leaves None, which every caller
        /// treats as no storage.
        /// </summary>
        public System.Windows.Forms.DialogResult CallSaveToReserve()
        {
            // This check is outside the try, so an exception from it reaches the caller;
            // PrintAsyncVB and ExportPdfAsyncVB handle that case.
            if (!SettingModel.IsElectricStoragesSave())
            {
                return System.Windows.Forms.DialogResult.No;
            }
            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.None;
            try
            {
                //オプション設定取得
                m_option_settings _optionSettings = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_option_setting;

                //印刷時に確認メッセージを表示する
                if (!_optionSettings.print_sure_message)
                {
                    if (_optionSettings.print_save)
                    {
                        result = System.Windows.Forms.DialogResult.Yes;
                    }
                    else
                    {
                        result = System.Windows.Forms.DialogResult.No;
                    }
                }
                else
                {
                    // 印刷保存完了
                    using (var Z_7_13 = new Z_7_13ViewModel())
                    {
                        Messenger.Raise(new TransitionMessage(Z_7_13, "SaveToReserveCommand"));

                        CommonPageDataCollection model = Z_7_13.ReturnModel;
                        // DataClass is read as int?; any value that is not a boxed int gives null,
                        // so the choice is not saved.
                        int? kbn = Z_7_13.ReturnModel.DataClass as int?;
                        switch (model.ReturnCode)
                        {
                            case (int)SystemSettingEnum.ReturnType.Yes:                             //「はい」で閉じた場合

                                result = System.Windows.Forms.DialogResult.Yes;
                                // When DataClass is 1, the answer is saved: print_sure_message is
                                // turned off and print_save is set to the answer. Later calls that
                                // read these settings then skip the dialog and return that answer.
                                if (kbn == 1 && PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
                                {
                                    _optionSettings.print_sure_message = false;
                                    _optionSettings.print_save = true;
                                    OptionSettingServices os = new OptionSettingServices();
                                    // The settings are posted on a thread-pool task that is not
                                    // awaited, so this method returns before the save completes,
                                    // and a failure there is not logged here.
                                    Task.Run(async () =>
                                    {
                                        await os.PostOptionSettingsByOrKeyAsync(_optionSettings);
                                    });
                                }

                                break;

                            case (int)SystemSettingEnum.ReturnType.No:                              //「いいえ」で閉じた場合

                                result = System.Windows.Forms.DialogResult.No;
                                // Same saving as the Yes case, with print_save false, so later
                                // calls return No without asking.
                                if (kbn == 1 && PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
                                {
                                    _optionSettings.print_sure_message = false;
                                    _optionSettings.print_save = false;
                                    OptionSettingServices os = new OptionSettingServices();
                                    Task.Run(async () =>
                                    {
                                        await os.PostOptionSettingsByOrKeyAsync(_optionSettings);
                                    });
                                }
                                break;

                            default:                                                                  //「×」で閉じた場合

                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and whatever result was reached is returned, usually None.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            return result;
        }

    }
}

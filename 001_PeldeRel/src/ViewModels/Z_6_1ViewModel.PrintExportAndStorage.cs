/*
 * Outputs a report for the Z_6_1 screen by print, PDF or Excel export, or as a mail attachment,
 * and optionally records the output for electronic storage. Each of the five output entry points
 * starts with IsValid and SavePageSetting. Each then fetches the report rows through CallApiAsync
 * and either renders them with LoadDocumentAsync or, for custom templates, fills a CellReport and
 * converts it to PDF through Excel automation. After a successful output, UpdatePrintTimeAsync
 * stamps the slip headers found in the fetched rows, and most paths then ask CallSaveToReserve
 * whether to register an electronic storage entry. Failures are logged, shown to the user, or
 * passed back to the caller through ReturnModel.ReturnCode and the CallBack_ properties.
 */
using PeldeRel.Enums;
using Livet.Commands;
using Livet.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Windows.Forms;
using System.Data;
using PeldeRel.Models;
using PeldeRel.Helpers;
using GrapeCity.ActiveReports.Document;
using System.Linq;
using MailKit.Net.Smtp;
using static PeldeRel.Enums.SystemSettingEnum;
using NLog;
using System.Diagnostics;
using System.Reflection;
using AdvanceSoftware.VBReport;
using AdvanceSoftware.VBReport.Wpf;
using GrapeCity.ActiveReports.Export.Excel.Section;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using Newtonsoft.Json;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Spire.Pdf;
using Spire.Pdf.Print;
using System.Security.RightsManagement;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : PeldeRel.Infrastructures.DialogViewModelBase
    {
        /// <summary>
        /// 新規申込書類画面OPEN処理
        /// </summary>
        public async void M_3Open()
        {
            //入力チェック
            if (!IsValid())
            {
                return;
            }

            //ビジー状態にする
            IsBusy = true;

            // Removes the attachment file left by the previous mail open. A failure here, such as
            // a locked file, is ignored so that a new mail can still be prepared.
            try
            {
                if (File.Exists(Static_MailTempFilePath))
                {
                    File.Delete(Static_MailTempFilePath);
                }

            }
            catch
            {
                //処理続行
            }

            //操作ログの保存
            AddOperationLog(nameof(ScreenTypes.Z_6_1), "Mail", FormTitle + "Mail " + "M_3Open");

            // 今の検索条件をファイルに保存
            SavePageSetting();
            // Declared outside the try so that the finally block can store it in
            // Static_MailTempFilePath whatever happens. If a step fails before a temp file is
            // created, it stays empty and the next open's File.Exists check finds nothing to
            // delete.
            string tempFileName = string.Empty;
            try
            {
                // ワンクッションウェイト入れる
                await Task.Factory.StartNew(() =>
                {
                    // The pause runs on a thread-pool thread, so the UI thread stays responsive
                    // while IsBusy is set.
                    Thread.Sleep(200);
                });

                DataTable data = await CallApiAsync();
                // A null result means CallApiAsync has already shown the error. An empty table is
                // not null, so it continues.
                if (data is null)
                {
                    return;
                }

                SectionDocument report = await LoadDocumentAsync(data);

                // ワンクッションウェイト入れる
                await Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(200);
                });

                // GetTempFileName creates an empty file, and FileMode.Create below overwrites it
                // with the PDF.
                tempFileName = Path.GetTempFileName();

                using (System.IO.FileStream stream = new System.IO.FileStream(tempFileName, System.IO.FileMode.Create))
                {
                    var pdf = new GrapeCity.ActiveReports.Export.Pdf.Section.PdfExport();
                    pdf.Export(report, stream);
                }

                // ワンクッションウェイト入れる
                await Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(200);
                });

                var t_electric_storages_list = new List<t_electric_storages>();

                try
                {
                    // The callee fills the supplied list. A false result ends the method before
                    // the mail screen opens, and the finally block still records the temp path.
                    if (!await BeforeCallEntryElectricStorageApiAsync(tempFileName, (int)Electric_Storage_Setting_Type.EMail, "電子取引", t_electric_storages_list))
                    {
                        return;
                    }

                    // Only the first storage entry gets the generated PDF as its attachment.
                    if (t_electric_storages_list.Count > 0)
                    {
                        t_electric_storages_list.First().s3_attachment_file = tempFileName;
                    }

                    //Mailは終了後に印刷状態になるのでここでビジー状態を解除する
                    IsBusy = false;

                    using (var vm = new M_3ViewModel(t_electric_storages_list, true))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "M_3OpenCommand"));  // 申込書類 

                        // The print time is recorded only when M_3 returns Commit. The ?. makes a
                        // missing ReturnModel count as not committed.
                        if (vm.ReturnModel?.ReturnCode == ReturnTypeCommit)
                        {
                            await UpdatePrintTimeAsync(ReportType, TargetId, data, Selected_Gross_Profit_Calc_Kubun);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.StackTrace + ":" + ex.Message);

                    // Hands the storage list back as it stood when the failure occurred, closes
                    // the dialog, and reports code 6 to the caller.
                    CallBack_TElectricStoragesList = t_electric_storages_list;

                    DialogClose(SystemSettingEnum.ReturnType.Close);

                    //戻りControllerにエラーの内容を伝える
                    ReturnModel.ReturnCode = 6;

                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);

                Console.WriteLine(ex.Message);
                return;
            }
            finally
            {
                IsBusy = false;

                // Stored even when no mail was sent, so the next M_3Open call deletes the file.
                Static_MailTempFilePath = tempFileName;
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsVisible_M_3
        {
            get
            {
                return this._isVisible_M_3;
            }
            set
            {
                if (this._isVisible_M_3 == value)
                {
                    return;
                }
                this._isVisible_M_3 = value;
                this.RaisePropertyChanged("IsVisible_M_3");
            }
        }
        /// <summary>
        /// 実印刷処理
        /// </summary>
        public async void PrintAsync()
        {
            //入力チェック
            if (!IsValid())
            {
                return;
            }

            //ビジー状態にする
            IsBusy = true;

            //操作ログの保存
            AddOperationLog(nameof(ScreenTypes.Z_6_1), "Print", FormTitle + "PDF直接印刷");

            // 今の検索条件をファイルに保存
            SavePageSetting();

            try
            {
                DataTable data = await CallApiAsync();

                if (data is null)
                {
                    return;
                }

                SectionDocument doc = await LoadDocumentAsync(data);

                // The WPF viewer is used only to drive printing of the loaded document and is
                // disposed afterwards.
                using (GrapeCity.ActiveReports.Viewer.Wpf.Viewer RptViewer = new GrapeCity.ActiveReports.Viewer.Wpf.Viewer())
                {
                    RptViewer.LoadDocument(doc);
                    // Only a true result leads to the print-time update and the storage question.
                    // Otherwise the method just clears busy.
                    bool blnprint = RptViewer.Print(true, true, false);

                    //印刷されたら
                    if (blnprint)
                    {
                        await UpdatePrintTimeAsync(ReportType, TargetId, data, Selected_Gross_Profit_Calc_Kubun);

                        DialogResult dlgrslt = DialogResult.None;

                        // If the storage question fails, the dialog closes with code 4 and the
                        // print result is passed back through CallBack_BlnPrint.
                        try
                        {
                            dlgrslt = CallSaveToReserve();
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex.StackTrace + ":" + ex.Message);

                            DialogClose(SystemSettingEnum.ReturnType.Close);

                            CallBack_BlnPrint = blnprint;

                            //戻りControllerにエラーの内容を伝える
                            ReturnModel.ReturnCode = 4;

                            return;
                        }

                        if (dlgrslt == DialogResult.Yes)
                        {
                            try
                            {
                                // Storage is registered with the Print setting type and no result
                                // list. An error here is only logged.
                                string tempFileName = Path.GetTempFileName();

                                await BeforeCallEntryElectricStorageApiAsync(tempFileName, (int)Electric_Storage_Setting_Type.Print, "電子保存(出力)", null);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex.StackTrace + ":" + ex.Message);

                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // エラーメッセージをポップアップ表示
                Helpers.ShowMessage.ShowErrorMessages(ex.Message, MessageBoxDefaultButton.Button1);

                return;
            }
            finally
            {
                //ビジー状態を解除する
                IsBusy = false;
            }
        }

        /// <summary>
        /// メール送信画面（M_3）の確定時の戻り値
        /// </summary>
        private const int ReturnTypeCommit = (int)SystemSettingEnum.ReturnType.Commit;

        #region API

        /// <summary>
        /// 帳票データ取得API
        /// カスタムテンプレート（VBレポート）出力時はVB用の帳票データを取得する。
        /// エラー時はメッセージを表示してnullを返す。
        /// </summary>
        /// <returns></returns>
        public async Task<DataTable> CallApiAsync()
        {
            // The parameters are built on the calling thread before the request moves to the
            // thread pool.
            var parameters = CreateApiParameter();
            // The VB data endpoint is used only when a model exists, the custom template box is
            // checked and a sheet is selected. Otherwise the standard endpoint is used.
            bool isVB = Model != null && Model.ShowCustomTemplate_IsChecked && SelectedSheet != null;

            // Task.Run keeps the HTTP call off the UI thread.
            var response = await Task.Run(async () =>
            {
                var service = new ReportServices();
                if (isVB)
                {
                    return await service.GetAllAsyncVB(ReportType, parameters);
                }
                return await service.GetAllAsync(ReportType, parameters);
            });

            // Status codes of 500 and above show E0033 for the search together with the server
            // message. Codes from 400 to 499 show E0033 with the code itself, for example "404",
            // followed by the server message or E0070 when the server sent none. Both cases return
            // null.
            if (response.StatusCode >= 500)
            {
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                errMsgList.Add(response.ErrorMessage);

                // The message box is run through the dispatcher, and the method waits for it
                // before returning null.
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                });
                return null;
            }
            else if (response.StatusCode >= 400)
            {
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { response.StatusCode.ToString() }));
                if (!string.IsNullOrEmpty(response.ErrorMessage))
                {
                    errMsgList.Add(response.ErrorMessage);
                }
                else
                {
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                }

                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                });
                return null;
            }

            // 該当データなしは空のテーブルを返す（呼び出し側で件数を確認する）
            if (string.IsNullOrEmpty(response.ResponseBody))
            {
                return new DataTable();
            }
            // The ?? also covers a body of JSON null.
            return JsonConvert.DeserializeObject<DataTable>(response.ResponseBody) ?? new DataTable();
        }

        /// <summary>
        /// 印刷時刻更新
        /// </summary>
        /// <param name="reportType">帳票種類</param>
        /// <param name="targetId">出力対象のID（案件・仕入のID）</param>
        /// <param name="data">出力した帳票データ（行の伝票ヘッダIDに印刷時刻を記録する）</param>
        /// <param name="selectedGrossProfitCalcKubun">粗利計算区分</param>
        /// <returns></returns>
        public async Task<bool> UpdatePrintTimeAsync(ReportTypes reportType, IList<int> targetId, DataTable data, int? selectedGrossProfitCalcKubun = null)
        {
            // 出力した行の伝票ヘッダID（仕入の帳票は仕入伝票のヘッダID）
            var column = data?.Columns.Contains("t_purchase_slip_headers_id") == true ? "t_purchase_slip_headers_id" : "t_project_slip_headers_id";
            // Uses the purchase slip header column when the table has one, and otherwise the
            // project slip header column. Null cells are skipped and duplicates removed, so rows
            // 5, 5, null and 7 give [5, 7]. With null data or a missing column, an empty list is
            // still sent to the service.
            var headerIds = data?.Columns.Contains(column) == true
                ? data.Rows.Cast<DataRow>().Where(r => !r.IsNull(column)).Select(r => Convert.ToInt32(r[column])).Distinct().ToList()
                : new List<int>();
            var service = new ReportServices();
            return await Task.Run(async () => await service.UpdatePrintTimeAsync(reportType, headerIds, selectedGrossProfitCalcKubun));
        }

        #endregion

        #region 電子保存

        /// <summary>
        /// 電子保存を行うか（電子保存管理画面M_1の権限がある場合）
        /// </summary>
        /// <returns></returns>
        public bool IsElectricStoragesSave()
        {
            // The result comes straight from the authority check on screen M_1, and
            // CallSaveToReserve uses it as its first gate.
            return ControlAuthority.IsReadOnlyControl("M_1");
        }

        /// <summary>
        /// 出力した帳票を電子保存するか確認する。
        /// 電子保存しない場合はNo、確認不要の設定ではオプション設定の値、
        /// 確認画面を「×」で閉じた場合はNoneを返す。
        /// </summary>
        /// <returns></returns>
        public DialogResult CallSaveToReserve()
        {
            // Without that authority the answer is No, and neither the settings nor any dialog is
            // consulted.
            if (!IsElectricStoragesSave())
            {
                return DialogResult.No;
            }

            //オプション設定取得
            m_option_settings optionSettings = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_option_setting;

            //印刷時に確認メッセージを表示しない
            if (!optionSettings.print_sure_message)
            {
                // With confirmation turned off, the stored print_save flag decides Yes or No
                // without showing a dialog.
                return optionSettings.print_save ? DialogResult.Yes : DialogResult.No;
            }

            DialogResult result = DialogResult.None;
            // 印刷保存完了
            using (var Z_7_13 = new Z_7_13ViewModel())
            {
                // Opens the Z_7_13 confirmation. Only Yes and No return codes are mapped; anything
                // else returns None at once and skips saving the choice.
                Messenger.Raise(new TransitionMessage(Z_7_13, "SaveToReserveCommand"));

                CommonPageDataCollection model = Z_7_13.ReturnModel;
                // DataClass 1:次回から確認しない
                int? kbn = model.DataClass as int?;
                switch (model.ReturnCode)
                {
                    case (int)SystemSettingEnum.ReturnType.Yes:
                        result = DialogResult.Yes;
                        break;
                    case (int)SystemSettingEnum.ReturnType.No:
                        result = DialogResult.No;
                        break;
                    default:
                        return result;
                }

                // When DataClass is 1, the in-memory option settings are changed and a save is
                // started with Task.Run. It is not awaited, so this method returns without waiting
                // for the save.
                if (kbn == 1)
                {
                    optionSettings.print_sure_message = false;
                    optionSettings.print_save = result == DialogResult.Yes;
                    OptionSettingServices os = new OptionSettingServices();
                    Task.Run(async () =>
                    {
                        await os.PostOptionSettingsByOrKeyAsync(optionSettings);
                    });
                }
            }
            return result;
        }

        #endregion

        #region 出力

        /// <summary>
        /// 保存ダイアログの初期ファイル名
        /// </summary>
        /// <returns></returns>
        public string GetSaveFileName()
        {
            return FileName;
        }

        /// <summary>
        /// PDFエクスポート
        /// </summary>
        public async void ExportPdfAsync()
        {
            if (!IsValid())
            {
                return;
            }

            //ログ出力
            AddOperationLog("Z_6_1", "Export", FormTitle + "PDFエクスポート");

            //ページ番号等ページ設定画面のデータを一時的に保存します
            SavePageSetting();

            // The suggested file name comes from GetSaveFileName, which returns FileName.
            var dialog = new SaveFileDialog()
            {
                //初期ファイル名を入力
                FileName = GetSaveFileName(),
                Filter = "PDFファイル(*.pdf)|*.pdf",
                FilterIndex = 0,
                InitialDirectory = null
            };

            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Opening the chosen path for writing first throws if another program holds it. That
            // lands in the catch with E0079 before any API call is made. OpenWrite also creates
            // the file if it is absent.
            try
            {
                //同名のファイルが起動している場合、エラーメッセージを表示する
                using (File.OpenWrite(dialog.FileName)) { }

                // APIより印刷内容を取得
                DataTable data = await CallApiAsync();
                if (data == null)
                {
                    return;
                }

                SectionDocument report = await LoadDocumentAsync(data);
                // FileMode.Create truncates the existing file before the PDF is written.
                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                {
                    new PdfExport().Export(report, fs);
                }

                // Q0036 asks whether to open the result. The PDF is opened in Edge as a file URI,
                // with spaces encoded as %20.
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null) == DialogResult.Yes)
                {
                    //Microsoft Edgeで開く
                    Process.Start("msedge.exe", "file:///" + dialog.FileName.Replace(" ", "%20"));
                }

                //印刷時刻更新
                await UpdatePrintTimeAsync(ReportType, TargetId, data, Selected_Gross_Profit_Calc_Kubun);

                // 電子保存登録の確認
                DialogResult result = DialogResult.None;
                // A failure in the storage question closes the dialog with code 7 and passes a
                // print result of true back.
                try
                {
                    result = CallSaveToReserve();
                }
                catch (Exception ex)
                {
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
                        // Registers the export with the PDF output method constants. A failure is
                        // only logged, because the file has already been written.
                        await BeforeCallEntryElectricStorageApiAsync(Path.GetTempFileName(), t_electric_storages.C_OUTPUT_METHOD_PDF, t_electric_storages.PROPERTY_NAME_ELECTRIC_OUTPUT, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ShowMessage.ShowErrorMessages(MessageError.E0079, null);
            }
        }

        /// <summary>
        /// Excelエクスポート
        /// </summary>
        public async void ExportExcelAsync()
        {
            //バリデーションチェック
            if (!IsValid())
            {
                return;
            }

            //機能権限チェック
            if (!ControlAuthority.IsStandardPlanOver())
            {
                // The plan check comes before the operation log, so a refused export leaves no log
                // entry.
                ShowMessage.ShowInfoMessages(MessageInformation.I9999, new string[] { "「スタンダード／プレミアム」プラン機能です。" }, MessageBoxDefaultButton.Button1);
                return;
            }

            //ログ出力
            AddOperationLog("Z_6_1", "Export", FormTitle + "Excelエクスポート");

            //ページ番号等ページ設定画面のデータを一時的に保存します
            SavePageSetting();

            var dialog = new SaveFileDialog()
            {
                //初期ファイル名を入力
                FileName = GetSaveFileName(),
                Filter = "Excelブック(*.xlsx)|*.xlsx",
                FilterIndex = 0,
                InitialDirectory = null
            };

            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            try
            {
                //同名のファイルが起動している場合、エラーメッセージを表示する
                using (File.OpenWrite(dialog.FileName)) { }

                // APIより印刷内容を取得
                DataTable data = await CallApiAsync();
                if (data == null)
                {
                    return;
                }

                SectionDocument report = await LoadDocumentAsync(data);
                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                {
                    // Writes the section report as an Excel workbook into the chosen file.
                    new XlsExport().Export(report, fs);
                }

                // Process.Start on the file path opens it with the program associated with .xlsx.
                // Unlike PDF export, no storage question follows.
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null) == DialogResult.Yes)
                {
                    //Excelで開く
                    Process.Start(dialog.FileName);
                }

                //印刷時刻更新
                await UpdatePrintTimeAsync(ReportType, TargetId, data, Selected_Gross_Profit_Calc_Kubun);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ShowMessage.ShowErrorMessages(MessageError.E0079, null);
            }
        }

        /// <summary>
        /// カスタムテンプレート（VBレポート）の印刷
        /// Excelに出力したテンプレートをPDFに変換して印刷する。
        /// </summary>
        public async void PrintAsyncVB()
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

            // 小角印・角印制御用のフラグを変更
            small_logo_per = this.pdf_small_logo_per;
            // The stamp-related flags are copied from the pdf_ values before the report is built.
            seal_per = this.pdf_seal_per;

            // A new viewer and CellReport are created on each print, with formulas applied.
            vbreport = new ViewerControl();
            cellReport1 = new CellReport();
            cellReport1.ApplyFormula = true;

            //ログ出力
            AddOperationLog("Z_6_1", "Print", FormTitle + "PDF直接印刷");

            //ページ番号等ページ設定画面のデータを一時的に保存します
            SavePageSetting();

            IsBusy = true;

            // 一時ファイル（Excel→PDF）
            string baseName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N").Substring(0, 12));
            // The workbook and the PDF share one random 12-character base name in the temp folder,
            // and the finally block deletes both.
            string xlsxFilePath = baseName + ".xlsx";
            string pdfFilePath = baseName + ".pdf";
            // Declared before the try so that the finally block can close Excel and dispose the
            // PDF even after an early return.
            dynamic oApp = null;
            dynamic oWorkbook = null;
            PdfDocument doc = null;

            try
            {
                //VBRファイル名
                filepath = setFile();
                cellReport1.FileName = filepath;

                // APIより印刷内容を取得
                DataTable data = await CallApiAsync();
                if (data == null)
                {
                    return;
                }

                // The CellReport is started, its file opened, columns read, login and company
                // loaded, data filled, and then ended and saved. Its ErrorNo is checked only after
                // SaveAs.
                cellReport1.Report.Start(ReportMode.Speed);
                cellReport1.Report.File();
                this.getReportColumes();
                Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                Company = await CallOwnCompanyApiAsync();
                cellReport1 = SetData(data, cellReport1);
                cellReport1.Report.End();
                cellReport1.Report.SaveAs(xlsxFilePath);

                if (cellReport1.ErrorNo != ErrorNo.NoError)
                {
                    ShowMessage.ShowErrorMessages(cellReport1.ErrorMessage, MessageBoxDefaultButton.Button1);
                    return;
                }

                // Excel is driven late-bound through its ProgID, so it must be installed. Any
                // failure shows E0033 with the exception message and ends the method.
                try
                {
                    //エクセルファイルからPDFに変換
                    oApp = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
                    // Each sheet is set to fit one page tall with zoom off. ExportAsFixedFormat
                    // type 0 is Excel's PDF format.
                    oWorkbook = oApp.Workbooks.Open(xlsxFilePath);
                    foreach (var sheet in oWorkbook.Sheets)
                    {
                        var pageSetup = sheet.PageSetup;
                        pageSetup.Zoom = false;
                        pageSetup.FitToPagesTall = 1;
                    }
                    oWorkbook.ExportAsFixedFormat(0, pdfFilePath);
                }
                catch (Exception ex)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { ex.Message });
                    return;
                }

                Spire.License.LicenseProvider.SetLicenseKey(@"YOUR_SPIRE_PDF_LICENSE_KEY");
                // The converted PDF is loaded so it can be printed and its pages counted.
                doc = new PdfDocument();
                doc.LoadFromFile(pdfFilePath);

                //印刷ダイアログ
                var pd = new PrintDialog();
                // Page selection is offered only for multi-page documents, and the range defaults
                // to the whole document, for example 1 to 3 for three pages.
                pd.AllowSomePages = doc.Pages.Count > 1;
                pd.PrinterSettings = new System.Drawing.Printing.PrinterSettings { FromPage = 1, ToPage = doc.Pages.Count, MinimumPage = 1 };
                if (pd.ShowDialog() != DialogResult.OK)
                {
                    //キャンセル
                    return;
                }

                PdfPrintSettings settings = new PdfPrintSettings();
                // An explicit IsLandScape setting wins; when it is null, the orientation stored in
                // the PDF is used.
                settings.Landscape = IsLandScape ?? doc.PrintSettings.Landscape;
                settings.PrinterName = pd.PrinterSettings.PrinterName;
                settings.Color = pd.PrinterSettings.DefaultPageSettings.Color;
                // Duplex is copied only when the chosen printer supports it.
                if (pd.PrinterSettings.CanDuplex)
                {
                    settings.Duplex = pd.PrinterSettings.Duplex;
                }
                settings.Copies = pd.PrinterSettings.Copies;
                settings.Collate = pd.PrinterSettings.Collate;
                // A range is applied only when the user picked Some Pages. For example, choosing 2
                // to 3 of 5 pages prints just those two.
                if (pd.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
                {
                    settings.SelectPageRange(pd.PrinterSettings.FromPage, pd.PrinterSettings.ToPage);
                }
                doc.Print(settings);

                //印刷時刻更新
                await UpdatePrintTimeAsync(ReportType, TargetId, data, Selected_Gross_Profit_Calc_Kubun);

                DialogResult dlgrslt = DialogResult.None;
                try
                {
                    dlgrslt = CallSaveToReserve();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                    DialogClose(SystemSettingEnum.ReturnType.Close);
                    CallBack_BlnPrint = true;
                    //戻りControllerにエラーの内容を伝える
                    ReturnModel.ReturnCode = 4;
                    return;
                }

                if (dlgrslt == DialogResult.Yes)
                {
                    try
                    {
                        // The filled report is handed over for storage while the PDF still exists,
                        // since the finally block deletes it afterwards.
                        cellReportElec = cellReport1;
                        await BeforeCallEntryElectricStorageApiAsyncVB(pdfFilePath, (int)Electric_Storage_Setting_Type.Print, t_electric_storages.PROPERTY_NAME_ELECTRIC_OUTPUT, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // Any other failure, including errors in data filling, is reported as a failure to
                // get the design template file.
                ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "デザインテンプレートファイルの取得" });
            }
            finally
            {
                // The cleanup closes the workbook without saving, quits Excel, disposes the PDF,
                // and deletes the temp files. Each step is guarded so that one failure does not
                // stop the rest.
                if (oWorkbook != null)
                {
                    try
                    {
                        oWorkbook.Close(false);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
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
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                    }
                }
                doc?.Dispose();
                try
                {
                    File.Delete(xlsxFilePath);
                    File.Delete(pdfFilePath);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                }
                IsBusy = false;
            }
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using AdvanceSoftware.VBReport;
using AdvanceSoftware.VBReport.Wpf;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Export.Excel.Section;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using Livet.Messaging;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Spire.Pdf;
using Spire.Pdf.Print;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 固定帳票：帳票データ取得・印刷時刻更新・出力（PDF／Excel／テンプレート印刷）
    /// </summary>
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        #region API

        /// <summary>
        /// 帳票データ取得API
        /// カスタムテンプレート（VBレポート）出力時はVB用の帳票データを取得する。
        /// エラー時はメッセージを表示してnullを返す。
        /// </summary>
        /// <returns></returns>
        public async Task<DataTable> CallApiAsync()
        {
            var parameters = CreateApiParameter();
            bool isVB = Model != null && Model.ShowCustomTemplate_IsChecked && SelectedSheet != null;

            var response = await Task.Run(async () =>
            {
                var service = new ReportServices();
                if (isVB)
                {
                    return await service.GetAllAsyncVB(ReportType, parameters);
                }
                return await service.GetAllAsync(ReportType, parameters);
            });

            if (response.StatusCode >= 500)
            {
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                errMsgList.Add(response.ErrorMessage);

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
            return JsonConvert.DeserializeObject<DataTable>(response.ResponseBody) ?? new DataTable();
        }

        /// <summary>
        /// 印刷時刻更新
        /// </summary>
        /// <param name="reportType">帳票種類</param>
        /// <param name="targetId">出力した伝票のID</param>
        /// <param name="data">出力した帳票データ</param>
        /// <param name="selectedGrossProfitCalcKubun">粗利計算区分</param>
        /// <returns></returns>
        public async Task<bool> UpdatePrintTimeAsync(ReportTypes reportType, IList<int> targetId, DataTable data, int? selectedGrossProfitCalcKubun = null)
        {
            var headerIds = targetId?.ToList() ?? new List<int>();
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
            if (!IsElectricStoragesSave())
            {
                return DialogResult.No;
            }

            //オプション設定取得
            m_option_settings optionSettings = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_option_setting;

            //印刷時に確認メッセージを表示しない
            if (!optionSettings.print_sure_message)
            {
                return optionSettings.print_save ? DialogResult.Yes : DialogResult.No;
            }

            DialogResult result = DialogResult.None;
            // 印刷保存完了
            using (var Z_7_13 = new Z_7_13ViewModel())
            {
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
                    new PdfExport().Export(report, fs);
                }

                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null) == DialogResult.Yes)
                {
                    //Microsoft Edgeで開く
                    Process.Start("msedge.exe", "file:///" + dialog.FileName.Replace(" ", "%20"));
                }

                //印刷時刻更新
                await UpdatePrintTimeAsync(ReportType, TargetId, data, Selected_Gross_Profit_Calc_Kubun);

                // 電子保存登録の確認
                DialogResult result = DialogResult.None;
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
                    new XlsExport().Export(report, fs);
                }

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
            seal_per = this.pdf_seal_per;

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
            string xlsxFilePath = baseName + ".xlsx";
            string pdfFilePath = baseName + ".pdf";
            dynamic oApp = null;
            dynamic oWorkbook = null;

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

                try
                {
                    //エクセルファイルからPDFに変換
                    oApp = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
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
                PdfDocument doc = new PdfDocument();
                doc.LoadFromFile(pdfFilePath);

                //印刷ダイアログ
                var pd = new PrintDialog();
                pd.AllowSomePages = doc.Pages.Count > 1;
                pd.PrinterSettings = new System.Drawing.Printing.PrinterSettings { FromPage = 1, ToPage = doc.Pages.Count, MinimumPage = 1 };
                if (pd.ShowDialog() != DialogResult.OK)
                {
                    //キャンセル
                    return;
                }

                PdfPrintSettings settings = new PdfPrintSettings();
                settings.Landscape = IsLandScape ?? doc.PrintSettings.Landscape;
                settings.PrinterName = pd.PrinterSettings.PrinterName;
                settings.Color = pd.PrinterSettings.DefaultPageSettings.Color;
                if (pd.PrinterSettings.CanDuplex)
                {
                    settings.Duplex = pd.PrinterSettings.Duplex;
                }
                settings.Copies = pd.PrinterSettings.Copies;
                settings.Collate = pd.PrinterSettings.Collate;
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
                ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "デザインテンプレートファイルの取得" });
            }
            finally
            {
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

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
                // Validation fails before IsBusy is set, so returning here leaves the busy state
                // untouched.
                return;
            }

            //ビジー状態にする
            IsBusy = true;

            try
            {
                // This removes the PDF left by the previous mail run, whose path was stored in
                // Static_MailTempFilePath by the finally block. Failures are ignored, so a locked
                // file only stays in the temp folder.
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
            // This starts empty so the finally block records an empty path when the run stops
            // before a PDF is created.
            string tempFileName = string.Empty;
            try
            {
                // ワンクッションウェイト入れる
                await Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(200);
                });

                // A null table ends the run with no message. The finally block still clears
                // IsBusy.
                DataTable data = await CallApiAsync();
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

                // GetTempFileName already creates an empty file, and FileMode.Create overwrites it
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

                // BeforeCallEntryElectricStorageApiAsync fills this list. The mail form attaches
                // the PDF through the first entry.
                var t_electric_storages_list = new List<t_electric_storages>();

                try
                {
                    // A false result ends the run quietly. The temp file stays on disk until the
                    // next mail run deletes it.
                    if (!await BeforeCallEntryElectricStorageApiAsync(tempFileName, (int)Electric_Storage_Setting_Type.EMail, "電子取引", t_electric_storages_list))
                    {
                        return;
                    }

                    if (t_electric_storages_list.Count > 0)
                    {
                        // Only the first entry gets the local PDF path. Any other entries keep the
                        // values they were given.
                        t_electric_storages_list.First().s3_attachment_file = tempFileName;
                    }

                    //Mailは終了後に印刷状態になるのでここでビジー状態を解除する
                    IsBusy = false;

                    // IsBusy was cleared just above, so the mail form opens while this dialog is
                    // not busy.
                    using (var vm = new M_3ViewModel(t_electric_storages_list, true))
                    {
                        Messenger.Raise(new TransitionMessage(vm, "M_3OpenCommand"));  // 申込書類 

                        // The print time is recorded only when the mail form returns the commit
                        // code. Cancelling it records nothing.
                        if (vm.ReturnModel?.ReturnCode == ReturnTypeCommit)
                        {
                            await UpdatePrintTimeAsync(ReportType, TargetId, data, Selected_Gross_Profit_Calc_Kubun);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.StackTrace + ":" + ex.Message);

                    // The list is handed back through the callback so the caller can still see
                    // what was registered before the failure.
                    CallBack_TElectricStoragesList = t_electric_storages_list;

                    // The dialog is closed first and ReturnCode 6 is set afterwards. The caller
                    // reads that code as an error during storage or mail.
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

                // Every exit, including errors, stores the current path so the next call can
                // delete it.
                Static_MailTempFilePath = tempFileName;
            }
        }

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

                using (GrapeCity.ActiveReports.Viewer.Wpf.Viewer RptViewer = new GrapeCity.ActiveReports.Viewer.Wpf.Viewer())
                {
                    RptViewer.LoadDocument(doc);
                    // The print time and the storage prompt follow only when Print reports
                    // success.
                    bool blnprint = RptViewer.Print(true, true, false);

                    //印刷されたら
                    if (blnprint)
                    {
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

                            // The print result is passed back so the caller knows the report was
                            // printed even though the storage prompt failed.
                            CallBack_BlnPrint = blnprint;

                            //戻りControllerにエラーの内容を伝える
                            ReturnModel.ReturnCode = 4;

                            return;
                        }

                        if (dlgrslt == DialogResult.Yes)
                        {
                            try
                            {
                                // This temp file is created here but never deleted afterwards,
                                // unlike the mail path.
                                string tempFileName = Path.GetTempFileName();

                                // No list is passed here, so nothing from the registration is
                                // handed back to the caller.
                                await BeforeCallEntryElectricStorageApiAsync(tempFileName, (int)Electric_Storage_Setting_Type.Print, "電子保存(出力)", null);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex.StackTrace + ":" + ex.Message);

                                // A storage failure after a successful print is only logged. The
                                // user is not shown an error.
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
    }
}

/*
 * Fetches bank accounts and own-company details, uploads generated report PDFs for electric
 * storage, and stores per-report page settings for the Z_6_1ViewModel dialog. Each API method runs
 * its service call inside Task.Run and then checks the HTTP status in two branches: 500 and above,
 * then 400 to 499. Either branch shows a list of error messages through CurrentDispatcher and
 * returns null or false; any other status goes on to read the JSON body. The storage path exports
 * the bound SectionDocument to PDF, sends it as Base64 through CallEntryElectricStorageApiAsync,
 * and writes the PDF to disk only after that call succeeds; the VB variant uploads a file that
 * already exists instead. SavePageSetting picks a SaveX_n method from ReportType, and each one
 * copies the dialog Model's options into its own SettingManager.Config section and then calls
 * SettingManager.Save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Document.Section;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 固定帳票
    /// </summary>
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// 銀行取得API
        /// </summary>
        /// <returns></returns>
        public async Task<DataTable> CallBankAccountApiAsync()
        {
            // The service call runs on a thread-pool thread through Task.Run. Awaiting it resumes
            // this method on the caller's context, so the code below runs there.
            var response = await Task.Run(async () =>
            {
                var service = new BankAccountServices();
                // These query values go to the service unchanged. The sort key asks for rows
                // ordered by bank code, branch code, deposit type and account number, and the
                // returned table keeps that order.
                var queries = new Dictionary<string, string>
                {
                    { "bank_name", "nnul" },
                    { "sort", "bank_cd,branch_cd,deposit_type,bank_account_number" },
                };
                return await service.GetBanksAccountAsync(queries);
            });

            // The status code decides the outcome in this order. For example, 503 takes this
            // branch, 404 takes the next one, and 200 or any other value under 400 falls through
            // to deserialization.
            if (response.StatusCode >= 500)
            {
                // For a server error the list holds the E0033 message built with "検索", followed by
                // the service's error text.
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                errMsgList.Add(response.ErrorMessage);

                // The message box is shown through CurrentDispatcher.Invoke, so it runs on that
                // dispatcher's thread and this call blocks until the dialog is closed.
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                });
                // Null tells callers that the search failed and the user has already been told.
                // Callers must check for null before they use the table.
                return null;
            }
            else if (response.StatusCode >= 400)
            {
                // For a client error the E0033 message is built from the numeric status, for
                // example "404". Below it goes either the service's error text or, when that text
                // is null or empty, the generic E0070 message.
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

            // The response body must be a JSON array of row objects for it to become a DataTable.
            // An empty array gives a table with no rows, so the loop below does nothing.
            DataTable dt = JsonConvert.DeserializeObject<DataTable>(response.ResponseBody);

            // The display_name column is added after deserialization and then filled for each row.
            // Every column read in the loop must be present in the response, or the indexer
            // throws.
            dt.Columns.Add("display_name", typeof(string));
            foreach (DataRow row in dt.Rows)
            {
                // The five parts are bank name, branch name, deposit type label, account number
                // and account name. deposit_type is parsed as an int and cast to DepositTypes, and
                // EnumDisplayName gives its label. A null deposit_type gives an empty part, and a
                // value that is not an integer makes int.Parse throw.
                var dispName = new string[]
                {
                    row["bank_name"].ToString(),
                    row["branch_name"].ToString(),
                    row.IsNull("deposit_type") ? "" : EnumDisplayName.GetName(((BankAccountRelatedEnum.DepositTypes)int.Parse(row["deposit_type"].ToString()))),
                    row["bank_account_number"].ToString(),
                    row["bank_account_name"].ToString(),
                };
                // The parts are joined with single spaces, for example "A B Savings 1234567 C". An
                // empty deposit part leaves two spaces in a row, as in "A B  1234567 C".
                row["display_name"] = string.Join(" ", dispName);
            }
            return dt;
        }

        /// <summary>
        /// 自社情報API
        /// </summary>
        /// <returns></returns>
        public async Task<m_own_companies> CallOwnCompanyApiAsync()
        {
            // This follows the same pattern as the bank call: the own-company detail request runs
            // through Task.Run, and the status is then checked with the same 5xx and 4xx rules.
            var response = await Task.Run(async () =>
            {
                var service = new OwnCompanyServices();
                return await service.GetOwnCompanyDetailAllAsync();
            });

            if (response.StatusCode >= 500)
            {
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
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
            // The body is read as one m_own_companies object. The two Base64 image fields are then
            // turned into Image objects so they can be used directly.
            var rtnModel = JsonConvert.DeserializeObject<m_own_companies>(response.ResponseBody);

            // ロゴ画像をImage型に変換
            if (rtnModel.logo_image_base64 != null)
            {
                // The stream is left open after Image.FromStream; GDI+ images loaded from a
                // stream normally expect that stream to stay open while the image is used.
                var ms = new System.IO.MemoryStream(Convert.FromBase64String(rtnModel.logo_image_base64));
                rtnModel.logo_image_image = System.Drawing.Image.FromStream(ms);
            }

            // 社印画像をImage型に変換
            if (rtnModel.company_seal_image_base64 != null)
            {
                // Each image is decoded only when its Base64 string is not null. When a string is
                // null, the matching *_image property is left unset. A string that is not valid
                // Base64 makes Convert.FromBase64String throw.
                var ms = new System.IO.MemoryStream(Convert.FromBase64String(rtnModel.company_seal_image_base64));
                rtnModel.company_seal_image_image = System.Drawing.Image.FromStream(ms);
            }
            return rtnModel;
        }

        /// <summary>
        /// 帳票生成～電子保存ボタンAPIを実行する
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="outputMethod"></param>
        /// <returns></returns>
        public async Task<bool> BeforeCallEntryElectricStorageApiAsync(string fileName, int? outputMethod = null, string propertyName = "", List<t_electric_storages> t_electric_storages_list = null)
        {
            // 帳票出力用のデータ取得
            var resApi = await CallApiAsync();
            // A null result from CallApiAsync ends the process here with false. Nothing is
            // exported, uploaded or saved.
            if (resApi == null)
            {
                return false;
            }

            // 帳票にデータをバインド
            SectionDocument report = await LoadDocumentAsync(resApi);

            // 生成したPDFをBase64エンコードする。
            GrapeCity.ActiveReports.Export.Pdf.Section.PdfExport export = new GrapeCity.ActiveReports.Export.Pdf.Section.PdfExport();
            bool result = false;
            // The PDF is first exported into memory, because the API receives the whole document
            // as one Base64 string. The memory stream is disposed once the upload call has
            // finished.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                export.Export(report, memoryStream);
                string base64Data = Convert.ToBase64String(memoryStream.ToArray());

                // The upload result decides whether a local copy is written at all. Any error
                // message has already been shown inside CallEntryElectricStorageApiAsync.
                result = await CallEntryElectricStorageApiAsync(base64Data, outputMethod, propertyName, t_electric_storages_list);
            }

            // When the upload fails, false is returned before the file is touched. No new file is
            // created, and an existing file at fileName is left as it was.
            if (!result)
            {
                return false;
            }

            // API成功後にPDFファイルをローカルに保存する
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                // The same report is exported a second time, straight to disk. FileMode.Create
                // replaces any file that already exists at fileName. Exceptions from either export
                // or from opening the file are not caught here and reach the caller.
                export.Export(report, fileStream);
            }

            return true;
        }

        /// <summary>
        /// 帳票生成～電子保存ボタンAPIを実行する
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="outputMethod"></param>
        /// <returns></returns>
        public async Task<bool> BeforeCallEntryElectricStorageApiAsyncVB(string fileName, int? outputMethod = null, string propertyName = "", List<t_electric_storages> t_electric_storages_list = null)
        {

            // Unlike the method above, this variant does not build a report. It uploads the bytes
            // of a file that must already exist at fileName, and it turns every exception into a
            // logged false.
            try
            {
                await CallApiAsync();


                bool result = false;
                // FileMode.Open needs an existing file. A missing or locked file throws, and the
                // catch below handles it by returning false.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        fileStream.CopyTo(memoryStream);
                        memoryStream.Seek(0, SeekOrigin.Begin);
                        string base64Data = Convert.ToBase64String(memoryStream.ToArray());
                        // The whole file is copied into memory and sent as one Base64 string, so
                        // memory use grows with the file size.
                        result = await CallEntryElectricStorageApiAsync(base64Data, outputMethod, propertyName, t_electric_storages_list);
                    }
                }


                if (!result)
                {
                    return false;
                }

                return true;

            }
            catch (Exception e)
            {
                // The stack trace and the message are logged together. The caller only receives
                // false and sees no message box from this handler.
                Logger.Error(e.StackTrace + ":" + e.Message);
                return false;
            }


        }

        /// <summary>
        /// 帳票生成～電子保存ボタンAPIを実行する
        /// </summary>
        /// <param name="base64Data"></param>
        /// <param name="outputMethod"></param>
        /// <returns></returns>
        public async Task<bool> CallEntryElectricStorageApiAsync(string base64Data, int? outputMethod = null, string properyName = "",  List<t_electric_storages> t_electric_storages_list = null)
        {
            var base64DataTmp = string.Empty; // S3保存する場合画像をAPIに送る時
            // For FAX sending the Base64 PDF is held back in base64DataTmp and s3_path is sent
            // empty. The held value is later put into any returned item whose s3_path is empty.
            if (outputMethod == (int)ZpdfService.ZpdfOutputMethod.FAX送信)
            {
                // ファクスのとき
                base64DataTmp = base64Data;
                // 仮値（空文字）を設定する
                base64Data = string.Empty;
            }

            // APIへリクエストを行う
            var param = new t_electric_storages
            {
                document_type = ReportType.ToString().Substring(0, 3).Replace("_", "-"),
                document_id_list = TargetId == null ? "" : string.Join(",", TargetId),
                s3_path = base64Data,
                output_method = outputMethod,
                property_name = properyName,
                is_ShowQuoteWithoutTax = Model.ShowQuoteWithoutTax_IsChecked,             // A1　見積金額表示
                is_ShowCompleteConstruction = Model.ShowCompleteConstruction_IsChecked,   // A4　工事完成日表示
                is_ShowBroughtForwardAmount = Model.ShowBroughtForwardAmount_IsChecked,   // B1　発注金額表示
                is_ShowDeliveryDateChange = Model.ShowDeliveryDateChange_IsChecked,       // B2　納期変更表示
                DeliveryYmd = this.DeliveryYmd,    // B4
            };
            // The request built above sets document_type from the first three characters of
            // ReportType's name with "_" turned into "-". For example,
            // A_1ProjectSlipEstimateReport gives "A-1". A name shorter than three characters would
            // make Substring throw. document_id_list joins TargetId with commas, for example 12
            // and 15 give "12,15", or is empty when TargetId is null. The four Model display flags
            // and DeliveryYmd are sent whatever the report type.
            var response = await Task.Run(async () =>
            {
                var service = new ElectricStorageService();
                return await service.PostElectricStorageAsync(param);
            });

            // The status checks match the other API calls, but both branches return false instead
            // of null. The server-error text is built with "電子保存".
            if (response.StatusCode >= 500)
            {
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "電子保存"));
                errMsgList.Add(response.ErrorMessage);

                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                });
                return false;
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
                return false;
            }

            // Only FAX sending reads the response body. For every other output method, reaching
            // this point means success and nothing is parsed.
            if (outputMethod == (int)ZpdfService.ZpdfOutputMethod.FAX送信)
            {
                // ファクス送信
                try
                {
                    // 画像保存用のレスポンス内容を構成する。
                    if (t_electric_storages_list != null && !"{}".Equals(response.ResponseBody))
                    {
                        // The body is only parsed when the caller passed a list to fill and the
                        // body is not exactly "{}". The body is expected to be a JSON array. Any
                        // other JSON shape fails the JArray cast, and the catch below handles
                        // that.
                        JArray list = (JArray)JsonConvert.DeserializeObject(response.ResponseBody);
                        if (list != null)
                        {
                            foreach (var item in list)
                            {
                                var storages = new t_electric_storages
                                {
                                    s3_path = (string)item["s3_path"],
                                    s3_file = (string)item["s3_file"],
                                    document_type = (string)item["document_type"],
                                    document_type_name = (string)item["document_type_name"],
                                    document_no = (string)item["document_no"],
                                    document_name = (string)item["document_name"],
                                    mail_title = (string)item["mail_title"],
                                    mail_body = (string)item["mail_body"],
                                    to_mail_address = (string)item["to_mail_address"],
                                    cc_mail_address = (string)item["cc_mail_address"],
                                    bcc_mail_address = (string)item["bcc_mail_address"],
                                };
                                int cnv_i;
                                // Each number field is first read as a string and checked with
                                // int.TryParse, and only then cast from the token. A missing or
                                // non-numeric id leaves the default value in place.
                                if (int.TryParse((string)item["id"], out cnv_i))
                                {
                                    storages.id = (int)item["id"];
                                }
                                if (int.TryParse((string)item["document_id"], out cnv_i))
                                {
                                    storages.document_id = (int)item["document_id"];
                                }
                                // The user, supplier, staff and supplier-staff name and code
                                // fields are copied only when their id parses. When an id is
                                // missing, the related text fields stay unset too.
                                if (int.TryParse((string)item["output_user_id"], out cnv_i))
                                {
                                    storages.output_user_id = (int)item["output_user_id"];
                                    storages.output_user_name = (string)item["output_user_name"];
                                    storages.output_user_mail = (string)item["output_user_mail"];
                                }
                                if (int.TryParse((string)item["supplier_id"], out cnv_i))
                                {
                                    storages.supplier_id = (int)item["supplier_id"];
                                    storages.supplier_cd = (string)item["supplier_cd"];
                                    storages.supplier_name = (string)item["supplier_name"];
                                }
                                if (int.TryParse((string)item["staff_id"], out cnv_i))
                                {
                                    storages.staff_id = (int)item["staff_id"];
                                    storages.staff_cd = (string)item["staff_cd"];
                                    storages.staff_name = (string)item["staff_name"];
                                }
                                if (int.TryParse((string)item["m_supplier_staff_id"], out cnv_i))
                                {
                                    storages.m_supplier_staff_id = (int)item["m_supplier_staff_id"];
                                    storages.m_supplier_staff_cd = (string)item["m_supplier_staff_cd"];
                                    storages.m_supplier_staff_name = (string)item["m_supplier_staff_name"];
                                }
                                DateTime cnv_dt;
                                // document_date is copied only when its string form parses as a
                                // DateTime. Otherwise the model keeps its default value.
                                if (DateTime.TryParse((string)item["document_date"], out cnv_dt))
                                {
                                    storages.document_date = (DateTime)item["document_date"];
                                }
                                // An item that comes back without an s3_path gets the Base64 PDF
                                // that was held back before the request. This way every entry
                                // added to the list carries document data.
                                if (string.IsNullOrEmpty(storages.s3_path))
                                {
                                    storages.s3_path = base64DataTmp;
                                }
                                // Results are appended to the caller's list and are not copied.
                                // Items added before an exception stay in the list.
                                t_electric_storages_list.Add(storages);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A parse error is only logged. The method still returns true, because the
                    // storage request itself succeeded.
                    Logger.Error(e.StackTrace + ":" + e.Message);
                }
            }
            return true;
        }


        /// <summary>
        /// 項目を登録する
        /// </summary>
        /// <returns></returns>
        public void SavePageSetting()
        {
            // ReportType picks which settings section is written. Each case calls one method that
            // both copies the values and saves them.
            switch (ReportType)
            {
                case ReportTypes.A_1ProjectSlipEstimateReport:
                    SaveA_1();
                    break;

                case ReportTypes.B_1OrderAcknowledgmentReport:
                    SaveB_1();
                    break;

                case ReportTypes.C_1ProjectSlipSaleReport:
                    SaveC_1();
                    break;

                case ReportTypes.C_2ProjectSlipSaleReport:
                    SaveC_2();

                    break;
                case ReportTypes.C_3ProjectSlipSaleReport:
                    SaveC_3();
                    break;
                case ReportTypes.D_1PurchaseOrderReport:
                    SaveD_1();
                    break;
                ///E
                case ReportTypes.E_1SubmissionLetterReport:
                    SaveE_1();
                    break;

                ///I
                case ReportTypes.I_1PurchaseOrderReport:
                    SaveI_1();
                    break;

                case ReportTypes.I_2WorkingDirectionsReport:
                    SaveI_2();
                    break;

                case ReportTypes.J_2PurchaseReport:
                    SaveJ_2();
                    break;

                ///K
                case ReportTypes.K_1SubmissionLetterReport:
                    SaveK_1();
                    break;

                ///F
                case ReportTypes.F_1TotalBillingSlipStandardReport:
                    SaveF_1();
                    break;

                case ReportTypes.F_2TotalBillingSlipDetailReport:
                    SaveF_2();
                    break;

                ///L
                case ReportTypes.L_1TotalPaymentFormStandardReport:
                    SaveL_1();
                    break;
                case ReportTypes.L_2TotalPaymentFormDetailReport:
                    SaveL_2();
                    break;

                // A ReportType with no case here falls to default, and nothing is copied or saved.
                default:
                    break;
            }
        }

        /// <summary>
        /// 項目を格納する(A-1: 見積書（個別）[B5・明細書付・数量入力欄・単価入力欄付]
        /// </summary>
        public void SaveA_1()
        {
            // Each line copies one value from the dialog Model into the A-1 section of
            // SettingManager.Config. That section is only changed in memory until
            // SettingManager.Save runs at the end.
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.SelectedDistinationItem = Model.SelectedDistinationItem; //輸送先
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem; //御敬称
            // SelectedSortItem is nullable. When it has no value, GetValueOrDefault gives the
            // default pair, so the default Key and Value are stored.
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key; //項目設定キー
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;//項目設定値
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.Asc_IsChecked = Model.Asc_IsChecked; //昇順
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.Desc_IsChecked = Model.Desc_IsChecked; //降順
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.Single_IsChecked = Model.Single_IsChecked; //単独
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.Multi_IsChecked = Model.Multi_IsChecked; //同梱物
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowWindow_IsChecked = Model.ShowWindow_IsChecked; //窓明き
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowCover_IsChecked = Model.ShowCover_IsChecked; //表紙有り
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowItem_IsChecked = Model.ShowItem_IsChecked; //品名
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowItemKaisou_IsChecked = Model.ShowItemKaisou_IsChecked; //品名(海外)
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowExpirationDate_IsChecked = Model.ShowExpirationDate_IsChecked; //有効期限
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked; //担当者
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowQuoteWithoutTax_IsChecked = Model.ShowQuoteWithoutTax_IsChecked; //見積金額表示
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked; //部署
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked; //社印挿入
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked; //カスタムテンプレート
            // CurrentRow is taken from this view model, not from Model, and is stored so the
            // custom template's row can be restored.
            PeldeRel.Infrastructures.SettingManager.Config.Setting_A_1.CustomTemplate_CurrentRow = this.CurrentRow; //カスタムテンプレートのCurrentRow

            // Save runs only after every field has been assigned, so it writes the complete A-1
            // section in one step.
            PeldeRel.Infrastructures.SettingManager.Save();
        }

        /// <summary>
        /// 項目を格納する(B-1：注文請書（個別）[B5・明細書付・単価入力欄付])
        /// </summary>
        public void SaveB_1()
        {
            // The B-1 section follows the same copying pattern as A-1. In place of the
            // expiration-date and quote-amount flags it stores the delivery-date and
            // advance-payment flags.
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.SelectedDistinationItem = Model.SelectedDistinationItem; //輸送先
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem; //御敬称
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key; //項目設定キー
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;//項目設定値
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.Asc_IsChecked = Model.Asc_IsChecked; //昇順
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.Desc_IsChecked = Model.Desc_IsChecked; //降順
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.Single_IsChecked = Model.Single_IsChecked; //単独
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.Multi_IsChecked = Model.Multi_IsChecked; //同梱物
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowWindow_IsChecked = Model.ShowWindow_IsChecked; //窓明き
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowCover_IsChecked = Model.ShowCover_IsChecked; //表紙有り
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowItem_IsChecked = Model.ShowItem_IsChecked; //品名
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowItemKaisou_IsChecked = Model.ShowItemKaisou_IsChecked; //品名(海外)
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowDeliveryDate_IsChecked = Model.ShowDeliveryDate_IsChecked; //納品日
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowAdvancePayment_IsChecked = Model.ShowAdvancePayment_IsChecked; //入金予定日
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked; //発行者
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked; //部署
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked; //社印挿入
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked; //カスタムテンプレート
            PeldeRel.Infrastructures.SettingManager.Config.Setting_B_1.CustomTemplate_CurrentRow = this.CurrentRow; //カスタムテンプレートのCurrentRow

            // The whole configuration is saved after the B-1 fields are set.
            PeldeRel.Infrastructures.SettingManager.Save();
        }

        /// <summary>
        /// 項目を格納する(C-1：請求書（個別）[B5・明細書付・単価入力欄付])
        /// </summary>
        public void SaveC_1()
        {
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.SelectedDistinationItem = Model.SelectedDistinationItem; //輸送先
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.SelectedHonorificTitleItem = Model.SelectedHonorificTitleItem; //御敬称
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.SelectedSortItemKey = Model.SelectedSortItem.GetValueOrDefault().Key; //項目設定キー
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.SelectedSortItemValue = Model.SelectedSortItem.GetValueOrDefault().Value;//項目設定値
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.Asc_IsChecked = Model.Asc_IsChecked; //昇順
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.Desc_IsChecked = Model.Desc_IsChecked; //降順
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.Single_IsChecked = Model.Single_IsChecked; //単独
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.Multi_IsChecked = Model.Multi_IsChecked; //同梱物
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowWindow_IsChecked = Model.ShowWindow_IsChecked; //窓明き
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowCover_IsChecked = Model.ShowCover_IsChecked; //表紙有り
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowItem_IsChecked = Model.ShowItem_IsChecked; //品名
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowItemKaisou_IsChecked = Model.ShowItemKaisou_IsChecked; //品名(海外)
            // The C-1 section follows the same pattern. It adds the billing-expected-date and
            // transfer-information flags in place of the flags specific to A-1 and B-1.
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowBillingExpectedDate_IsChecked = Model.ShowBillingExpectedDate_IsChecked; //請求予定日
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowInCharge_IsChecked = Model.ShowInCharge_IsChecked; //発行者
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowTransferInformation_IsChecked = Model.ShowTransferInformation_IsChecked; //振込先情報
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowDepartment_IsChecked = Model.ShowDepartment_IsChecked; //部署
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowPrintSeal_IsChecked = Model.ShowPrintSeal_IsChecked; //社印挿入
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.ShowCustomTemplate_IsChecked = Model.ShowCustomTemplate_IsChecked; //カスタムテンプレート
            PeldeRel.Infrastructures.SettingManager.Config.Setting_C_1.CustomTemplate_CurrentRow = this.CurrentRow; //カスタムテンプレートのCurrentRow

            // The whole configuration is saved after the C-1 fields are set.
            PeldeRel.Infrastructures.SettingManager.Save();
        }
    }
}

/*
 * Reads and writes the own-company master through the web API. GetOwnCompanyDetailAllAsync fetches
 * the records with no filter. PostOwnCompanys turns one m_own_companies model into a multipart
 * form, puts the id in the URL when it is positive, and attaches logo and seal image files read
 * from local paths. The static UpdateOwnCompanyForCalendar posts only updated_at to a separate
 * "google" sub-path. Each call creates its own ExcuteHttpClient and logs through the shared static
 * NLog logger, which records and rethrows any exception.
 */
using Livet;
using System;
using System.Reflection;
using System.Web;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using PeldeRel.Models;
using NLog;
using System.Threading.Tasks;
using System.Net.Http;

namespace PeldeRel.Service
{
    /// <summary>
    /// 自社情報マスターのサービス
    /// </summary>
    public class OwnCompanyServices : NotificationObject
    {
        //ロガー
        static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 自社詳細情報の取得(全件)
        /// </summary>
        public async Task<ApiResultModel> GetOwnCompanyDetailAllAsync()
        {
            // The declaring type's full name tags this call's start and end log entries.
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            var httpClient = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();

            // The client is called with only the URL, with no conditions or limit, and its
            // ApiResultModel is returned as is.
            try
            {
                //自社情報取得
                var url = ApiSetting.BaseAddress + "/api/v1/m_own_companies";

                // ※ 呼び出すAPIにより、パラメータが異なるので注意すること
                return await Task.FromResult(await httpClient.GetDataListAsync(url));
            }
            catch (Exception e)
            {
                // Logs the stack trace and message, then lets the exception reach the caller; the
                // end entry is still written by finally.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw e;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// 自社情報マスタの追加・修正
        /// </summary>
        /// <param name="param"></param>
        public async Task<ApiResultModel> PostOwnCompanys(m_own_companies param)
        {
            // The null check runs before the try, so a null model throws ArgumentException without
            // an end entry and without any request.
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            //nullなら終了
            if (param == null)
            {
                Logger.Error("自社情報マスタ未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            var httpClient = new ExcuteHttpClient();

            try
            {
                // URL先頭部分は固定
                string url = ApiSetting.BaseAddress + "/api/v1/m_own_companies";

                //マスタキーが存在する場合はURL後ろにキーを付与する
                if (param.id > 0)
                {
                    // A positive id adds the key to the path, so id 7 posts to
                    // .../m_own_companies/7. An id of 0 or less posts to the bare collection URL.
                    url += string.Format("/{0}", param.id);
                }

                // Form part names match the API parameter names. A null string is sent as an empty
                // value, so those text parts are present on every post. Non-string values go
                // through ToString with its default formatting.
                var content = new MultipartFormDataContent();

                content.Add(new StringContent(param.company_name_1 ?? String.Empty), "company_name_1");

                content.Add(new StringContent(param.company_name_2 ?? String.Empty), "company_name_2");

                content.Add(new StringContent(param.company_short_name ?? String.Empty), "company_short_name");

                content.Add(new StringContent(param.postal_code ?? String.Empty), "postal_code");

                content.Add(new StringContent(param.m_prefecture_id.ToString()), "m_prefecture_id");

                content.Add(new StringContent(param.address_1 ?? String.Empty), "address_1");

                content.Add(new StringContent(param.address_2 ?? String.Empty), "address_2");

                content.Add(new StringContent(param.representative_name ?? String.Empty), "representative_name");

                content.Add(new StringContent(param.print_representative_name_flag.ToString()), "print_representative_name_flag");

                content.Add(new StringContent(param.tell_number ?? String.Empty), "tell_number");

                content.Add(new StringContent(param.fax_number ?? String.Empty), "fax_number");

                content.Add(new StringContent(param.receivable_cclosing_month.ToString()), "receivable_cclosing_month");

                content.Add(new StringContent(param.closing_date_kubun.ToString()), "closing_date_kubun");

                content.Add(new StringContent(param.payment_month.ToString()), "payment_month");

                content.Add(new StringContent(param.payment_day.ToString()), "payment_day");

                content.Add(new StringContent(param.sales_gross_profit_rate.ToString()), "sales_gross_profit_rate");

                content.Add(new StringContent(param.trading_condition ?? string.Empty), "trading_condition");

                content.Add(new StringContent(param.invoice_number ?? String.Empty), "invoice_number");

                DateTime dateValue;
                // The field is added only when the start date is set. It is sent as yyyy/MM/dd,
                // for example 2024/04/01.
                if (!string.IsNullOrEmpty(param.operation_date_start.ToString()))
                {
                    // The start date is turned into text with ToString, parsed again with TryParse
                    // and reformatted. If the parse fails, the part is sent with an empty value.
                    // The slashes in the format string produce the current culture's date
                    // separator.
                    content.Add(new StringContent(DateTime.TryParse(param.operation_date_start.ToString(),out dateValue)?dateValue.ToString("yyyy/MM/dd"):String.Empty), "operation_date_start");
                }

                content.Add(new StringContent(param.registration_number ?? String.Empty), "registration_number");

                // The stored logo name is always sent as text. The file itself is added below only
                // when a local temp path is set.
                content.Add(new StringContent(param.logo_image ?? String.Empty), "logo_image");

                if (!string.IsNullOrEmpty(param.logo_image_temp))
                {
                    // The file-name part of the local path becomes the multipart file name.
                    // File.ReadAllBytes reads the whole file at once and throws if the file cannot
                    // be read, which ends in the catch below.
                    string filePath = param.logo_image_temp;
                    string fileName = System.IO.Path.GetFileName(filePath);

                    content.Add(new ByteArrayContent(System.IO.File.ReadAllBytes(filePath)), "logo_image_file", fileName);
                }

                // logo_layer is sent with ToString, whether or not a new logo file is attached.
                content.Add(new StringContent(param.logo_layer.ToString()), "logo_layer");

                content.Add(new StringContent(param.company_seal_image ?? String.Empty), "company_seal_image");

                // Same handling as the logo: the stored seal name is always sent as text, and the
                // file is attached under company_seal_image_file only when a temp path is set.
                if (!string.IsNullOrEmpty(param.company_seal_image_temp))
                {
                    string filePath = param.company_seal_image_temp;
                    string fileName = System.IO.Path.GetFileName(filePath);

                    content.Add(new ByteArrayContent(System.IO.File.ReadAllBytes(filePath)), "company_seal_image_file", fileName);
                }

                content.Add(new StringContent(param.average_labor_cost_rate.ToString()), "average_labor_cost_rate");

                content.Add(new StringContent(param.average_daily_price.ToString()), "average_daily_price");

                content.Add(new StringContent(param.social_insurance_charge_rate.ToString()), "social_insurance_charge_rate");

                // Three bank-account slots follow. Each slot sends the constant type "1" and a
                // slot code of 1, 2 or 3. Only the bank id, deposit type, account name and account
                // number come from the model.
                content.Add(new StringContent("1"), "bank_account_type1");

                content.Add(new StringContent("1"), "bank_account_code1");

                content.Add(new StringContent(param.m_bank_id1.ToString()), "m_bank_id1");

                content.Add(new StringContent(param.deposit_type1.ToString()), "deposit_type1");

                content.Add(new StringContent(param.bank_account_name1 ?? String.Empty), "bank_account_name1");

                content.Add(new StringContent(param.bank_account_number1 ?? String.Empty), "bank_account_number1");

                content.Add(new StringContent("1"), "bank_account_type2");

                content.Add(new StringContent("2"), "bank_account_code2");

                content.Add(new StringContent(param.m_bank_id2.ToString()), "m_bank_id2");

                content.Add(new StringContent(param.deposit_type2.ToString()), "deposit_type2");

                content.Add(new StringContent(param.bank_account_name2 ?? String.Empty), "bank_account_name2");

                content.Add(new StringContent(param.bank_account_number2 ?? String.Empty), "bank_account_number2");

                content.Add(new StringContent("1"), "bank_account_type3");

                content.Add(new StringContent("3"), "bank_account_code3");

                content.Add(new StringContent(param.m_bank_id3.ToString()), "m_bank_id3");

                content.Add(new StringContent(param.deposit_type3.ToString()), "deposit_type3");

                content.Add(new StringContent(param.bank_account_name3 ?? String.Empty), "bank_account_name3");

                content.Add(new StringContent(param.bank_account_number3 ?? String.Empty), "bank_account_number3");

                // The six free-text info fields are sent as empty values when null.
                content.Add(new StringContent(param.own_companies_info_1 ?? String.Empty), "own_companies_info_1");

                content.Add(new StringContent(param.own_companies_info_2 ?? String.Empty), "own_companies_info_2");

                content.Add(new StringContent(param.own_companies_info_3 ?? String.Empty), "own_companies_info_3");

                content.Add(new StringContent(param.own_companies_info_4 ?? String.Empty), "own_companies_info_4");

                content.Add(new StringContent(param.own_companies_info_5 ?? String.Empty), "own_companies_info_5");

                content.Add(new StringContent(param.own_companies_info_6 ?? String.Empty), "own_companies_info_6");

                content.Add(new StringContent(param.email ?? String.Empty), "email");

                // Each print flag is sent with ToString, with no null handling, so the properties
                // must have values.
                content.Add(new StringContent(param.print_invoice_number_flag.ToString()), "print_invoice_number_flag");

                content.Add(new StringContent(param.print_postal_code_flag.ToString()), "print_postal_code_flag");

                content.Add(new StringContent(param.print_address1_flag.ToString()), "print_address1_flag");

                content.Add(new StringContent(param.print_address2_flag.ToString()), "print_address2_flag");

                content.Add(new StringContent(param.print_tel_fax_flag.ToString()), "print_tel_fax_flag");

                content.Add(new StringContent(param.print_own_companies_info1_flag.ToString()), "print_own_companies_info1_flag");

                content.Add(new StringContent(param.print_own_companies_info2_flag.ToString()), "print_own_companies_info2_flag");

                content.Add(new StringContent(param.print_own_companies_info3_flag.ToString()), "print_own_companies_info3_flag");

                content.Add(new StringContent(param.print_own_companies_info4_flag.ToString()), "print_own_companies_info4_flag");

                content.Add(new StringContent(param.print_own_companies_info5_flag.ToString()), "print_own_companies_info5_flag");

                content.Add(new StringContent(param.print_own_companies_info6_flag.ToString()), "print_own_companies_info6_flag");
                //送信データ
                return await Task.FromResult(await httpClient.PostDataListAsync(url, content));
            }
            catch (Exception e)
            {
                // Logs the error and rethrows the original exception unchanged.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Static, so it can be called without an instance. It posts to the "google" sub-path and
        /// sends only the updated_at part. A positive id is added to the path in the same way as
        /// the regular post.
        /// </summary>
        public static async Task<ApiResultModel> UpdateOwnCompanyForCalendar(m_own_companies param)
        {
            var methodName = MethodBase.GetCurrentMethod();
            Logger.Info(methodName.DeclaringType.FullName + " start ");

            //nullなら終了
            if (param == null)
            {
                // A null model is rejected before the try: an error is logged, ArgumentException
                // is thrown, and no end entry follows.
                Logger.Error("自社情報マスタ未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            var httpClient = new ExcuteHttpClient();

            try
            {
                // URL先頭部分は固定
                string url = ApiSetting.BaseAddress + "/api/v1/m_own_companies/google";

                //マスタキーが存在する場合はURL後ろにキーを付与する
                if (param.id > 0)
                {
                    url += string.Format("/{0}", param.id);
                }

                var content = new MultipartFormDataContent();

                // updated_at.Value throws InvalidOperationException when updated_at has no value;
                // that exception is logged and rethrown by the catch. The timestamp uses a 24-hour
                // clock with seconds.
                content.Add(new StringContent(param.updated_at.Value.ToString("yyyy/MM/dd HH:mm:ss")), "updated_at");

                //送信データ
                return await Task.FromResult(await httpClient.PostDataListAsync(url, content));
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown unchanged; the finally block still writes
                // the end entry.
                Logger.Error(e.StackTrace + ":" + e.Message);
                throw;
            }
            finally
            {
                Logger.Info(methodName.DeclaringType.FullName + " end ");
            }
        }
    }
}

/*
 * Builds flat string key/value requests for the electric storage and mail history endpoints under
 * ApiSetting.BaseAddress, hands each one to a new ExcuteHttpClient, and returns that client's
 * ApiResultModel. The entry method maps a t_electric_storages model to form fields. A positive id
 * gives an update shape and anything else gives a new-record shape, while the summary update sends
 * only id and summary to the same entry URI. The list search turns a t_electric_storagesCondition
 * into fields whose values carry a ConditionTypes display-name prefix, and the by-id call asks the
 * pdf endpoint for one record. The class keeps no fields, so calls share only Logger and
 * ApiSetting.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// Every method logs a start line, builds its own client and dictionary, and returns the
    /// ApiResultModel from one GET or POST call. Most methods wrap that call in a try block that
    /// logs errors and rethrows, and log an end line in finally.
    /// </summary>
    class ElectricStorageService : BaseService
    {
       /// <summary>
       /// Posts the caller's dictionary unchanged to the same entry URI that
       /// PostElectricStorageAsync uses, so the caller chooses every field. A null parameters is
       /// passed on as is. Only a start line is logged and nothing is caught here, so a failure
       /// from PostDataListAsync reaches the caller without being logged by this method.
       /// </summary>
       public async Task<ApiResultModel> PostEntryAsync(Dictionary<string, string> parameters = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // A new client is created for each call, and nothing is reused across requests from
            // this class.
            var connection = new ExcuteHttpClient();

            string uri = ApiSetting.BaseAddress + "/api/v1/t_electric_storages/entry";

            return await Task.FromResult<ApiResultModel>(await connection.PostDataListAsync(uri, parameters));
        }

        public async Task<ApiResultModel> PostElectricStorageAsync(t_electric_storages model)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // A null model throws before the try block, so neither the catch logging nor the end
            // line in finally runs for it.
            if (model == null)
            {
                throw new System.ArgumentException("引数不正");
            }

            var connection = new ExcuteHttpClient();

            try
            {
                string uri = ApiSetting.BaseAddress + "/api/v1/t_electric_storages/entry";

                // Each key is added at most once on either branch, which matters because
                // Dictionary.Add throws on a duplicate key. For example, document_id comes from
                // one of two sources through an else-if, never both.
                Dictionary<string, string> strHash = new Dictionary<string, string>();

                // A positive id selects the update shape: id plus staff, mail, send status, output
                // and file fields. Zero or a negative id selects the new-record shape below, which
                // sends no id key at all.
                if (model.id > 0)
                {
                    strHash.Add("id", model.id.ToString());

                    if (model.staff_id != null)
                    {
                        strHash.Add("staff_id", model.staff_id.ToString());
                    }

                    if (model.staff_cd != null)
                    {
                        strHash.Add("staff_cd", model.staff_cd.ToString());
                    }
                    if (model.staff_name != null)
                    {
                        strHash.Add("staff_name", model.staff_name.ToString());
                    }
                    if (model.to_mail_address != null)
                    {
                        strHash.Add("to_mail_address", model.to_mail_address.ToString());
                    }
                    if (model.cc_mail_address != null)
                    {
                        strHash.Add("cc_mail_address", model.cc_mail_address.ToString());
                    }
                    if (model.bcc_mail_address != null)
                    {
                        strHash.Add("bcc_mail_address", model.bcc_mail_address.ToString());
                    }
                    if (model.mail_title != null)
                    {
                        strHash.Add("mail_title", model.mail_title.ToString());

                    }
                    if (model.mail_body != null)
                    {
                        strHash.Add("mail_body", model.mail_body.ToString());
                    }
                    if (model.send_status != null)
                    {
                        strHash.Add("send_status", model.send_status.ToString());
                    }
                    if (model.send_status_name != null)
                    {
                        strHash.Add("send_status_name", model.send_status_name.ToString());
                    }

                    if (model.download_all != null)
                    {
                        strHash.Add("download_all", model.download_all.ToString());
                    }

                    if (model.output_user_name != null)
                    {
                        strHash.Add("output_user_name", model.output_user_name.ToString());
                    }
                    // In the update shape an output_method that renders as an empty string is left
                    // out, whereas the new-record shape sends it whenever it is non-null.
                    if (model.output_method != null)
                    {
                        if (!string.IsNullOrEmpty(model.output_method.ToString()))
                            strHash.Add("output_method", model.output_method.ToString());
                    }
                    // Here document_no, document_type, s3_file and s3_path are sent only when
                    // non-empty. The new-record shape sends document_no, document_type and s3_path
                    // whenever they are non-null, even if empty.
                    if (model.document_no != null && !string.IsNullOrEmpty(model.document_no))
                    {
                        strHash.Add("document_no", model.document_no.ToString());
                    }
                    if (model.document_type != null && !string.IsNullOrEmpty(model.document_type))
                    {
                        strHash.Add("document_type", model.document_type.ToString());
                    }
                    if (model.s3_file != null && !string.IsNullOrEmpty(model.s3_file))
                    {
                        strHash.Add("s3_file", model.s3_file.ToString());
                    }
                    if (model.s3_path != null && !string.IsNullOrEmpty(model.s3_path))
                    {
                        strHash.Add("s3_path", model.s3_path.ToString());
                    }

                    // summary is always present in the update shape: a null summary is sent as an
                    // empty string, so the key is never missing from an update.
                    if (model.summary != null)
                    {
                        strHash.Add("summary", model.summary.ToString());
                    }
                    else
                    {
                        strHash.Add("summary", string.Empty);
                    }
                }
                else
                {
                    // The five flags are always sent, as "1" for true and "0" for false. For
                    // example, is_ScanSave true with the rest false gives is_ScanSave=1 and the
                    // other four keys as 0.
                    strHash.Add("is_ScanSave", model.is_ScanSave ? "1" : "0");
                    strHash.Add("is_ShowCompleteConstruction", model.is_ShowCompleteConstruction ? "1" : "0");
                    strHash.Add("is_ShowQuoteWithoutTax", model.is_ShowQuoteWithoutTax ? "1" : "0");
                    strHash.Add("is_ShowBroughtForwardAmount", model.is_ShowBroughtForwardAmount ? "1" : "0");
                    strHash.Add("is_ShowDeliveryDateChange", model.is_ShowDeliveryDateChange ? "1" : "0");

                    // DeliveryYmd is sent only when it has a value, as year/month/day with no time
                    // part. In a .NET custom format the '/' is the current culture's date
                    // separator.
                    if (model.DeliveryYmd.HasValue)
                    {
                        strHash.Add("DeliveryYmd", model.DeliveryYmd.Value.ToString("yyyy/MM/dd"));
                    }

                    if (model.property_name != null)
                    {
                        strHash.Add("property_name", model.property_name.ToString());
                    }

                    // In the new-record shape the document, status, price and output fields are
                    // sent whenever they are non-null, including empty strings.
                    if (model.document_type != null)
                    {
                        strHash.Add("document_type", model.document_type.ToString());
                    }
                    if (model.document_type_name != null)
                    {
                        strHash.Add("document_type_name", model.document_type_name.ToString());
                    }
                    if (model.document_status != null)
                    {
                        strHash.Add("document_status", model.document_status.ToString());
                    }
                    if (model.document_status_name != null)
                    {
                        strHash.Add("document_status_name", model.document_status_name.ToString());
                    }

                    if (model.amount_price != null)
                    {
                        strHash.Add("amount_price", model.amount_price.ToString());
                    }
                    if (model.output_method != null)
                    {
                        strHash.Add("output_method", model.output_method.ToString());
                    }
                    if (model.output_method_name != null)
                    {
                        strHash.Add("output_method_name", model.output_method_name.ToString());
                    }
                    if (model.output_user_id != null)
                    {
                        strHash.Add("output_user_id", model.output_user_id.ToString());
                    }
                    if (model.output_user_name != null)
                    {
                        strHash.Add("output_user_name", model.output_user_name.ToString());
                    }
                    if (model.output_user_mail != null)
                    {
                        strHash.Add("output_user_mail", model.output_user_mail.ToString());
                    }
                    // output_date goes through plain ToString with no explicit format, unlike
                    // DeliveryYmd and receipt_date, so its text follows the value's default
                    // formatting.
                    if (model.output_date != null)
                    {
                        strHash.Add("output_date", model.output_date.ToString());
                    }
                    // document_id_list takes precedence over document_id. When the list is
                    // non-null but renders as an empty string, no document_id key is sent at all,
                    // even if document_id is set.
                    if (model.document_id_list != null)
                    {
                        if (!string.IsNullOrEmpty(model.document_id_list.ToString()))
                        strHash.Add("document_id", model.document_id_list.ToString());
                    }
                    else if(model.document_id != null)
                    {
                        strHash.Add("document_id", model.document_id.ToString());
                    }
                    if (model.document_no != null)
                    {
                        strHash.Add("document_no", model.document_no.ToString());
                    }
                    if (model.document_name != null)
                    {
                        strHash.Add("document_name", model.document_name.ToString());
                    }
                    if (model.supplier_id != null)
                    {
                        strHash.Add("supplier_id", model.supplier_id.ToString());
                    }
                    if (model.supplier_cd != null)
                    {
                        strHash.Add("supplier_cd", model.supplier_cd.ToString());
                    }
                    if (model.supplier_name != null)
                    {
                        strHash.Add("supplier_name", model.supplier_name.ToString());
                    }

                    // The staff fields are sent in both shapes under the same keys, each only when
                    // non-null.
                    if (model.staff_id != null)
                    {
                        strHash.Add("staff_id", model.staff_id.ToString());
                    }

                    if (model.staff_cd != null)
                    {
                        strHash.Add("staff_cd", model.staff_cd.ToString());
                    }
                    if (model.staff_name != null)
                    {
                        strHash.Add("staff_name", model.staff_name.ToString());
                    }

                    // document_date is likewise sent with plain ToString rather than a fixed
                    // pattern.
                    if (model.document_date != null)
                    {
                        strHash.Add("document_date", model.document_date.ToString());
                    }

                    if (model.s3_path != null)
                    {
                        strHash.Add("s3_path", model.s3_path.ToString());
                    }
                    // s3_file is skipped when empty, unlike s3_path just above, which is sent
                    // whenever it is non-null.
                    if (!string.IsNullOrEmpty(model.s3_file))
                    {
                        strHash.Add("s3_file", model.s3_file.ToString());
                    }
                    if (model.file_size != null)
                    {
                        strHash.Add("file_size", model.file_size.ToString());
                    }
                    if (model.m_supplier_staff_id != null)
                    {
                        strHash.Add("m_supplier_staff_id", model.m_supplier_staff_id.ToString());
                    }
                    if (model.m_supplier_staff_cd != null)
                    {
                        strHash.Add("m_supplier_staff_cd", model.m_supplier_staff_cd.ToString());
                    }

                    if (model.m_supplier_staff_name != null)
                    {
                        strHash.Add("m_supplier_staff_name", model.m_supplier_staff_name.ToString());
                    }
                    if (model.send_staff_id != null)
                    {
                        strHash.Add("send_staff_id", model.send_staff_id.ToString());
                    }
                    if (model.send_staff_cd != null)
                    {
                        strHash.Add("send_staff_cd", model.send_staff_cd.ToString());
                    }
                    if (model.send_staff_name != null)
                    {
                        strHash.Add("send_staff_name", model.send_staff_name.ToString());
                    }
                    // The mail address, title, body and send status fields mirror the update
                    // shape: each is added only when non-null.
                    if (model.to_mail_address != null)
                    {
                        strHash.Add("to_mail_address", model.to_mail_address.ToString());
                    }
                    if (model.cc_mail_address != null)
                    {
                        strHash.Add("cc_mail_address", model.cc_mail_address.ToString());
                    }
                    if (model.bcc_mail_address != null)
                    {
                        strHash.Add("bcc_mail_address", model.bcc_mail_address.ToString());
                    }
                    if (model.mail_title != null)
                    {
                        strHash.Add("mail_title", model.mail_title.ToString());
                    }
                    if (model.mail_body != null)
                    {
                        strHash.Add("mail_body", model.mail_body.ToString());
                    }
                    if (model.send_status != null)
                    {
                        strHash.Add("send_status", model.send_status.ToString());
                    }
                    if (model.send_status_name != null)
                    {
                        strHash.Add("send_status_name", model.send_status_name.ToString());
                    }

                    if (model.download_status != null)
                    {
                        strHash.Add("download_status", model.download_status.ToString());
                    }
                    if (model.download_status_name != null)
                    {
                        strHash.Add("download_status_name", model.download_status_name.ToString());
                    }

                    // receipt_date uses the same slash pattern as DeliveryYmd, so both dates reach
                    // the server in one layout.
                    if (model.receipt_date != null)
                    {
                        strHash.Add("receipt_date", model.receipt_date.Value.ToString("yyyy/MM/dd"));
                    }

                    // In the new-record shape a null summary is left out entirely, while the
                    // update shape sends an empty string for it.
                    if (model.summary != null)
                    {
                        strHash.Add("summary", model.summary.ToString());
                    }
                }

                // The finished dictionary goes to PostDataListAsync, and its ApiResultModel
                // becomes the method's result.
                return await Task.FromResult<ApiResultModel>(await connection.PostDataListAsync(uri, strHash));
            }
            catch (Exception ex)
            {
                // Any failure inside the try block, including one from the HTTP call, is logged
                // and rethrown with a bare throw, so the caller sees the original exception and
                // stack.
                Logger.Error(ex);
                throw;
            }
            finally
            {
                // The end line is written on success and on failure alike, once the try block has
                // been entered.
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");

            }
        }

        /// <summary>
        /// Sends only id and summary to the entry URI and leaves every other field out of the
        /// request. A null summary goes as an empty string, so the key is always present.
        /// </summary>
        public async Task<ApiResultModel> PostElectricStorageAsyncUpdateSummary(t_electric_storages model)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (model == null)
            {
                throw new System.ArgumentException("引数不正");
            }

            var connection = new ExcuteHttpClient();

            try
            {
                string uri = ApiSetting.BaseAddress + "/api/v1/t_electric_storages/entry";

                Dictionary<string, string> strHash = new Dictionary<string, string>();

                if (model.id > 0)
                {
                    strHash.Add("id", model.id.ToString());

                    if (model.summary != null)
                    {
                        strHash.Add("summary", model.summary.ToString());
                    }
                    else
                    {
                        strHash.Add("summary", string.Empty);
                    }
                }
                else
                {
                    // A non-positive id throws inside the try. Unlike the null-model check above,
                    // this exception is logged by the catch and followed by the end line.
                    throw new System.ArgumentException("引数不正");
                }

                return await Task.FromResult<ApiResultModel>(await connection.PostDataListAsync(uri, strHash));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }


        /// <summary>
        /// Queries the list endpoint with GetDataListAsync. documentType is sent bare, without a
        /// comparison prefix. Every other filter except s_lock_flag is sent as a ConditionTypes
        /// display name followed by the value, and empty or unset filters are left out.
        /// </summary>
        public async Task<ApiResultModel> GetElectricStorageListAsync(string documentType, t_electric_storagesCondition Condition = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var connection = new ExcuteHttpClient();

            var feedback = new ApiResultModel();

            try
            {
                string uri = ApiSetting.BaseAddress + "/api/v1/t_electric_storages/list";

                Dictionary<string, string> strHash = new Dictionary<string, string>();

                if (!string.IsNullOrEmpty(documentType))
                {
                    strHash.Add("document_type", documentType);
                }
                // A null condition is replaced by a new one whose output_method_name is empty, so
                // that field adds no filter. Later lines can then read Condition without null
                // checks.
                if (Condition == null)
                {
                    Condition = new t_electric_storagesCondition() { output_method_name = "" };
                }

                // document_no and output_user_name use PrefixSearch; document_name, summary and
                // mail_title use Like; the exact fields such as status names, property_name and
                // document_type_name use Equal.
                if (!string.IsNullOrEmpty(Condition.document_no))
                {
                    strHash.Add("document_no", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + Condition.document_no);
                }

                if (!string.IsNullOrEmpty(Condition.document_name))
                {
                    strHash.Add("document_name", EnumDisplayName.GetName(ConditionTypes.Like) + Condition.document_name);
                }

                // A supplier_id or staff_id of 0 is treated like null and adds no filter.
                if (Condition?.supplier_id != null)
                {
                    if (Condition.supplier_id != 0)
                        strHash.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + Condition.supplier_id);
                }

               
                if (Condition?.staff_id != null)
                {
                    if (Condition.staff_id != 0)
                        strHash.Add("staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + Condition.staff_id);
                }

               

                if (!string.IsNullOrEmpty(Condition.document_status_name))
                {
                    strHash.Add("document_status_name", EnumDisplayName.GetName(ConditionTypes.Equal) + Condition.document_status_name);
                }

                // Date bounds treat DateTime.MinValue like null. A from date gets the time 00:00
                // and a to date 23:59, so a from and to on the same day cover that whole day up to
                // its last minute. These use dashes, unlike the slash pattern of the entry
                // methods.
                if (Condition.status_date_from != null && Condition.status_date_from != DateTime.MinValue)
                    strHash.Add("status_date_from", EnumDisplayName.GetName(ConditionTypes.GreaterThanOrEqualsTo) + Condition.status_date_from.Value.ToString("yyyy-MM-dd 00:00"));

                if (Condition.status_date_to != null && Condition.status_date_to != DateTime.MinValue)
                    strHash.Add("status_date_to", EnumDisplayName.GetName(ConditionTypes.LessThanOrEqualsTo) + Condition.status_date_to.Value.ToString("yyyy-MM-dd 23:59"));

                if (Condition.receipt_date_from != null && Condition.receipt_date_from != DateTime.MinValue)
                    strHash.Add("receipt_date_from", EnumDisplayName.GetName(ConditionTypes.GreaterThanOrEqualsTo) + Condition.receipt_date_from.Value.ToString("yyyy-MM-dd 00:00"));

                if (Condition.receipt_date_to != null && Condition.receipt_date_to != DateTime.MinValue)
                    strHash.Add("receipt_date_to", EnumDisplayName.GetName(ConditionTypes.LessThanOrEqualsTo) + Condition.receipt_date_to.Value.ToString("yyyy-MM-dd 23:59"));

                if (!string.IsNullOrEmpty(Condition.property_name))
                {
                    strHash.Add("property_name", EnumDisplayName.GetName(ConditionTypes.Equal) + Condition.property_name);
                }

                if (!string.IsNullOrEmpty(Condition.document_type_name))
                {
                    strHash.Add("document_type_name", EnumDisplayName.GetName(ConditionTypes.Equal) + Condition.document_type_name);
                }

                // Price bounds are passed as the raw strings after GreaterThanOrEqualsTo and
                // LessThanOrEqualsTo prefixes, and their contents are not checked here.
                if (!string.IsNullOrEmpty(Condition.amount_price_from))
                {
                    strHash.Add("amount_price_from", EnumDisplayName.GetName(ConditionTypes.GreaterThanOrEqualsTo) + Condition.amount_price_from);
                }

                if (!string.IsNullOrEmpty(Condition.amount_price_to))
                {
                    strHash.Add("amount_price_to", EnumDisplayName.GetName(ConditionTypes.LessThanOrEqualsTo) + Condition.amount_price_to);
                }

                if (!string.IsNullOrEmpty(Condition.output_method_name))
                {
                    strHash.Add("output_method_name", EnumDisplayName.GetName(ConditionTypes.Equal) + Condition.output_method_name);
                }

                if (Condition.expiration_date_from != null && Condition.expiration_date_from != DateTime.MinValue)
                    strHash.Add("expiration_date_from", EnumDisplayName.GetName(ConditionTypes.GreaterThanOrEqualsTo) + Condition.expiration_date_from.Value.ToString("yyyy-MM-dd 00:00"));

                if (Condition.expiration_date_to != null  && Condition.expiration_date_to != DateTime.MinValue)
                    strHash.Add("expiration_date_to", EnumDisplayName.GetName(ConditionTypes.LessThanOrEqualsTo) + Condition.expiration_date_to.Value.ToString("yyyy-MM-dd 23:59"));

                if (!string.IsNullOrEmpty(Condition.output_user_name))
                {
                    strHash.Add("output_user_name", EnumDisplayName.GetName(ConditionTypes.PrefixSearch) + Condition.output_user_name);
                }

                if (!string.IsNullOrEmpty(Condition.summary))
                {
                    strHash.Add("summary", EnumDisplayName.GetName(ConditionTypes.Like) + Condition.summary);
                }
                // s_lock_flag sends a bare "1" with no prefix, and only when true. False sends
                // nothing rather than "0".
                if (Condition.s_lock_flag)
                {
                    strHash.Add("s_lock_flag", "1");
                }
                
                if (!string.IsNullOrEmpty(Condition.mail_title))
                {
                    strHash.Add("mail_title", EnumDisplayName.GetName(ConditionTypes.Like) + Condition.mail_title);
                }

                if (!string.IsNullOrEmpty(Condition.download_status_name))
                {
                    strHash.Add("download_status_name", EnumDisplayName.GetName(ConditionTypes.Equal) + Condition.download_status_name);
                }

                if (!string.IsNullOrEmpty(Condition.send_status_name))
                {
                    strHash.Add("send_status_name", EnumDisplayName.GetName(ConditionTypes.Equal) + Condition.send_status_name);
                }

                return await Task.FromResult<ApiResultModel>(await connection.GetDataListAsync(uri, strHash));
            }
            catch (Exception ex)
            {
                // Logs the stack trace and the message joined by a colon, then rethrows. The
                // finally block still writes the end line.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;

            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Requests one record from the pdf endpoint by id. ToString on a null int? yields an empty
        /// string, so a null id is still sent as an id key with an empty value.
        /// </summary>
        public async Task<ApiResultModel> GetElectricStorageByIdAsync(int? id,bool isDownLoad = true)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            var connection = new ExcuteHttpClient();

            try
            {
                string uri = ApiSetting.BaseAddress + "/api/v1/t_electric_storages/pdf";

                Dictionary<string, string> strHash = new Dictionary<string, string>();
                strHash.Add("id", id.ToString());
                // The flag is inverted on the wire: the default isDownLoad=true sends nothing, and
                // only false adds is_NotDownLoad=1.
                if (!isDownLoad)
                    strHash.Add("is_NotDownLoad", "1");

                return await Task.FromResult<ApiResultModel>(await connection.GetDataListAsync(uri, strHash));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;

            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Posts a mail history entry to its own entry URI. A positive id sends only the id key;
        /// otherwise the six fields below are sent.
        /// </summary>
        public async Task<ApiResultModel> PostMailHistoryAsync(t_mail_histories model)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (model == null)
            {
                throw new System.ArgumentException("引数不正");
            }

            var connection = new ExcuteHttpClient();

            try
            {
                string uri = ApiSetting.BaseAddress + "/api/v1/t_mail_histories/entry";

                Dictionary<string, string> strHash = new Dictionary<string, string>();

                if (model.id > 0)
                {
                  strHash.Add("id", model.id.ToString());
                }
                else
                {
                    // None of these six values is null-checked before ToString, unlike the storage
                    // entry builders. All six are added together, so this request always carries
                    // every one of these keys.
                    strHash.Add("electric_storages_id", model.electric_storages_id.ToString());
                    strHash.Add("s3_file", model.s3_file.ToString());
                    strHash.Add("item_key", model.item_key.ToString());
                    strHash.Add("password", model.password.ToString());
                    strHash.Add("mail_address", model.mail_address.ToString());
                    strHash.Add("mail_address_type", model.mail_address_type.ToString());
                }
                return await Task.FromResult<ApiResultModel>(await connection.PostDataListAsync(uri, strHash));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");

            }
        }
    }
}

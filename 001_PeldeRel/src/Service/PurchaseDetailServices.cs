/*
 * Talks to the purchase slip REST endpoints for one purchase record. It loads the record's details
 * through PurchaseBaseServices, posts slip headers with their detail rows and posts slip letters,
 * and queries product prices and over-order checks. Each method creates its own ExcuteHttpClient.
 * The three read methods check HTTP status codes themselves and turn a body of exactly "[]" into
 * an empty or newly constructed result instead of deserializing it. The posts build string
 * dictionaries with absent nullable values sent as null, and the slip post splices the detail rows
 * into the header JSON by hand.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using static PeldeRel.ViewModels.J_4_3_2ViewModel;

namespace PeldeRel.Service
{
    public class PurchaseDetailServices : BaseService
    {
        /// <summary>
        /// 指定した購買基本情報のデータを取得する
        /// </summary>
        /// <param name="id">基本情報ID</param>
        /// <returns>購償詳細情報</returns>
        /// <exception cref="Exception"></exception>
        public async Task<PurchaseDetails> GetPurchaseDetailsAsync(int id)
        {
            // Loads one purchase record by id and maps the status code to the IsError flag; only a
            // 400-499 response shows a message box, while exceptions are logged and rethrown to
            // the caller.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient http = new ExcuteHttpClient();
            PurchaseBaseServices purchaseBaseServices = new PurchaseBaseServices();
            var detail = new PurchaseDetails();
            try
            {
                // The HTTP request itself is made by PurchaseBaseServices; this method reads only
                // the StatusCode, ErrorMessage and ResponseBody of its result.
                var result = await purchaseBaseServices.GetPurchaseBaseOfDetailByIdAsync(id);
                // The ranges are checked from the highest down: 503 lands here, 404 in the next
                // branch, and anything below 400, including a 3xx status, counts as success.
                if (result.StatusCode >= 500)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    //500はサーバーエラー
                    var errorMessage = new List<string>();
                    errorMessage.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "購買明細の検索"));
                    detail.IsError = true;
                }
                else if (result.StatusCode >= 400)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                    //400は　リクエストの形式が正しくないなど。プログラムが悪い感じのエラー。
                    var errorMessages = new List<string>();
                    // The messages are shown in order: the generic search-failure text first, then
                    // the server's own error text or, when the server sent none, the E0070
                    // fallback text.
                    errorMessages.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "購買明細の検索"));
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        errorMessages.Add(result.ErrorMessage);
                        Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + result.ErrorMessage);
                    }
                    else
                    {
                        errorMessages.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        Logger.Error(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                    }
                    // Showing the MessageBox blocks this method until the user presses OK, so a
                    // caller awaiting it also waits on the user.
                    ShowMessage.ShowMessages(errorMessages, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    detail.IsError = true;
                }
                else
                {
                    //取得成功
                    if (!"[]".Equals(result.ResponseBody))
                    {
                        // Deserialization replaces the object created at the start, which is why
                        // IsError is set again afterwards; a body of exactly "[]" skips this and
                        // returns that initial object.
                        detail = JsonConvert.DeserializeObject<PurchaseDetails>(result.ResponseBody);
                        detail.IsError = false;
                    }
                }
                // Task.FromResult only wraps detail, so awaiting it hands back the same object
                // with no further work.
                return await Task.FromResult(detail);
            }
            catch (Exception ex)
            {
                // The stack trace and message are written before rethrowing, so the failure
                // reaches the log even if the caller swallows the exception.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// 伝票明細情報を登録する
        /// </summary>
        /// <param name="model">登録したい伝票明細情報</param>
        /// <returns>結果</returns>
        public async Task<ApiResultModel> PostSlipDetailsAsync(ProjectSlipRegistModel model)
        {
            // Posts a slip header together with its detail rows as one JSON body and returns the
            // ApiResultModel from ExcuteHttpClient unchanged.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // The null check sits before the try block, so an invalid argument throws after the
            // start log entry but writes neither an error entry nor the end entry.
            if (model == null)
            {
                throw new ArgumentException("引数不正");
            }
            ExcuteHttpClient http = new ExcuteHttpClient();
            try
            {
                //==========postデータ作成=============
                var postUrl = ApiSetting.BaseAddress + "/api/v1/purchase_slip_denpyo";
                // A positive base_id is added as a last path segment, so base_id 15 gives
                // .../purchase_slip_denpyo/15; zero or a negative id posts to the bare path.
                if (model.base_id > 0)
                {
                    postUrl += "/";
                    postUrl += model.base_id;
                }

                // Dictionary.Add throws on a repeated key, so each field name below must stay
                // unique; every value is a string.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("slip_type", model.slip_type.ToString());
                dict.Add("purchase_order_update_flag", model.purchase_order_update_flag.ToString());
                dict.Add("purchase_update_flag", model.purchase_update_flag.ToString());
                dict.Add("base_id", model.base_id.ToString());
                // Unlike the other nullable fields, slip_date is left out entirely when empty, and
                // when set it is written in the current culture's short date format.
                if (model.slip_date.HasValue)
                {
                    dict.Add("slip_date", model.slip_date.Value.ToShortDateString());
                }
                dict.Add("slip_no", model.slip_no.ToString());
                dict.Add("delivery_slip_code", model.delivery_slip_code);
                dict.Add("summary", model.summary);
                // A missing nullable number is stored as null rather than omitted: total_amount
                // null becomes "total_amount": null in the JSON, while 1200 becomes the string
                // "1200".
                dict.Add("total_amount", model.total_amount.HasValue ? model.total_amount.Value.ToString() : null);
                dict.Add("total_tax_amount", model.total_tax_amount.HasValue ? model.total_tax_amount.Value.ToString() : null);
                dict.Add("standard_total_amount", model.standard_total_amount.HasValue ? model.standard_total_amount.Value.ToString() : null);
                dict.Add("reduction_total_amount", model.reduction_total_amount.HasValue ? model.reduction_total_amount.Value.ToString() : null);
                dict.Add("standard_tax_amount", model.standard_tax_amount.HasValue ? model.standard_tax_amount.Value.ToString() : null);
                dict.Add("reduction_tax_amount", model.reduction_tax_amount.HasValue ? model.reduction_tax_amount.Value.ToString() : null);
                dict.Add("total_amount_tax_included", model.total_amount_tax_included.HasValue ? model.total_amount_tax_included.Value.ToString() : null);
                dict.Add("discount_amount", model.discount_amount.HasValue ? model.discount_amount.Value.ToString() : null);
                dict.Add("d_target_id", model.d_target_id.HasValue ? model.d_target_id.Value.ToString() : null);
                dict.Add("d_target_type", model.d_target_type.HasValue ? model.d_target_type.Value.ToString() : null);
                dict.Add("d_postal_code", model.d_postal_code);
                dict.Add("d_m_prefecture_id", model.d_m_prefecture_id.HasValue ? model.d_m_prefecture_id.Value.ToString() : null);
                dict.Add("d_address_1", model.d_address_1);
                dict.Add("d_address_2", model.d_address_2);

                //stringのjson作成
                string json_slip = JsonConvert.SerializeObject(dict);

                //　明細部がクリアしたい項目が含まれている可能性あるので、不要項目を削除する
                List<SlipDetailModel> slipDetails = model.data;

                //　項目を削除したくないので、itemsをアクセスキーとして渡すと、削除したい項目の値をnull化するのが実現
                var items = new List<string>
                    {
                        "t_purchase_base_id",
                        "purchase_code",
                        "over_order_alert_flag",
                        "sale_flag",
                        "project_flag",
                        "court_productivity_rate",
                    };
                // The returned text is inserted raw into the body below, so it must be a valid
                // JSON value for the merged request to parse.
                string json_detail = this.JsonConvertRemoveItem(slipDetails, items);

                //json合併
                var slip_last = json_slip.Substring(0, json_slip.LastIndexOf("}"));
                var detail_last = json_detail;
                // The header JSON is cut just before its final brace and the rows are appended as
                // a data member, so {"slip_type":"1",...} becomes {"slip_type":"1",..., "data":
                // [...]}; the leading comma is valid because several keys are always added, so the
                // header object is never empty.
                string json = slip_last + ", \"data\": " + detail_last + "}";

                // The string overload of PostDataListAsync sends the hand-built JSON; no status
                // check happens here, so the caller must inspect the returned ApiResultModel.
                return await Task.FromResult(await http.PostDataListAsync(postUrl, json));

                //==========postデータ作成ここまで=============

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // A bare throw keeps the original stack trace after the exception is logged.
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// 伝票文書情報を登録する
        /// </summary>
        /// <param name="model">伝票文書情報</param>
        /// <returns>結果</returns>
        public async Task<ApiResultModel> PostSlipLettersAsync(t_purchase_slip_letters model)
        {
            // Posts one slip letter record, choosing its path by id in the same way as the slip
            // post.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            if (model == null)
            {
                throw new ArgumentException("引数不正");
            }
            ExcuteHttpClient http = new ExcuteHttpClient();
            try
            {
                //==========postデータ作成=============
                var postUrl = ApiSetting.BaseAddress + "/api/v1/t_purchase_slip_letters";
                // With id 7 the path ends in /t_purchase_slip_letters/7; an id of zero or less
                // leaves the bare path.
                if (model.id > 0)
                {
                    postUrl += "/";
                    postUrl += model.id;
                }

                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("t_purchase_base_id", model.t_purchase_base_id.ToString());
                if (model.slip_date.HasValue)
                {
                    dict.Add("slip_date", model.slip_date.Value.ToShortDateString());
                }
                else
                {
                    // An empty date is still sent here, as a null-valued key, whereas the slip
                    // post leaves slip_date out.
                    dict.Add("slip_date", null);
                }
                dict.Add("summary", model.summary);

                // This uses the dictionary overload of PostDataListAsync, so the fields are passed
                // as key-value pairs rather than as a prebuilt JSON string.
                return await Task.FromResult(await http.PostDataListAsync(postUrl, dict));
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
        /// 指定した卸からの商品データを取得する
        /// </summary>
        /// <param name="m_supplier_id">卸ID</param>
        /// <param name="m_product_id">商品ID</param>
        /// <param name="sale_purchase_flag">売上仕入区分</param>
        /// <returns>商品価格情報</returns>
        public async Task<Dictionary<string, string>> GetProductsPriceAsync(int m_supplier_id, int m_product_id, int? m_variety_id, int sale_purchase_flag)
        {
            // Looks up a price for one supplier and product pair and returns the response fields
            // as a string dictionary, which is empty when the call fails or the body is "[]".
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient http = new ExcuteHttpClient();
            PurchaseBaseServices purchaseBaseServices = new PurchaseBaseServices();
            Dictionary<string, string> detail = new Dictionary<string, string>();
            try
            {
                //==========url問い合わせパラメータ作成=============
                //urlは実際に表示している画面と適合させる必要あり、要注意。
                var param = ApiSetting.BaseAddress + "/api/v1/m_products/price";
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // Every filter value is prefixed with the display name of ConditionTypes.Equal, so
                // each parameter carries the equality condition ahead of its id.
                dict.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + m_supplier_id);
                dict.Add("m_product_id", EnumDisplayName.GetName(ConditionTypes.Equal) + m_product_id);
                dict.Add("sale_purchase_flag", EnumDisplayName.GetName(ConditionTypes.Equal) + sale_purchase_flag);
                // m_variety_id is sent only when given; a null variety leaves that key out of the
                // query.
                if (m_variety_id.HasValue)
                {
                    dict.Add("m_variety_id", EnumDisplayName.GetName(ConditionTypes.Equal) + m_variety_id.Value);
                }
                //==========url問い合わせパラメータ作成ここまで=============

                //APIコール
                var result = await http.GetDataListAsync(param, dict);

                // A status of 300 or above only logs E0070 and returns the empty dictionary
                // created above; nothing is shown to the user.
                if (result.StatusCode >= 300)
                {
                    //300はエラー
                    Logger.Error(ShowMessage.GetErrorMessage(MessageError.E0070));
                }
                else
                {
                    //取得成功
                    if (!"[]".Equals(result.ResponseBody))
                    {
                        // The body is read as a flat JSON object; an array body other than "[]"
                        // cannot become a dictionary, so it throws and reaches the catch block.
                        detail = JsonConvert.DeserializeObject<Dictionary<string, string>>(result.ResponseBody);
                    }
                }
                return await Task.FromResult(detail);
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
        /// 指定した案件情報に対する発注情報を取得する
        /// </summary>
        /// <param name="purchaseDetail">購買基本情報</param>
        /// <param name="updatedDetail">伝票入力する明細情報</param>
        /// <param name="systemSetting">システム設定</param>
        /// <returns>発注情報</returns>
        public async Task<List<SlipDetailModel>> GetOverOrderAsync(PurchaseDetails purchaseDetail, ProjectSlipRegistModel updatedDetail, m_system_settings systemSetting)
        {
            // Collects the distinct project and product pairs from the slip rows and sends them to
            // the over-order check endpoint for this purchase record; updatedDetail.data must not
            // be null, since the loop enumerates it directly.
            ExcuteHttpClient http = new ExcuteHttpClient();
            // 伝票明細部の発注情報と重複している情報を除いた発注情報
            List<Dictionary<string, int>> projectAndProductIdList = new List<Dictionary<string, int>>();
            foreach (var data in updatedDetail.data)
            {
                // Rows missing either id are skipped, and a pair already collected is not added
                // again: rows (1,10), (1,10), (2,10) and (null,5) yield [(1,10), (2,10)].
                if (data.t_project_base_id == null || data.m_product_id == null ||
                    projectAndProductIdList.Where(x => x["t_project_base_id"] == data.t_project_base_id && x["m_product_id"] == data.m_product_id)
                        .FirstOrDefault() != null)
                {
                    continue;
                }
                projectAndProductIdList.Add(new Dictionary<string, int>()
                {
                    {"t_project_base_id",data.t_project_base_id.Value },
                    {"m_product_id",data.m_product_id.Value },
                });
            }
            // With no usable pair the method returns an empty list before the try block, so no
            // request is sent and no end log entry is written.
            if (projectAndProductIdList.Count == 0)
            {
                return new List<SlipDetailModel>();
            }

            // detail stays null unless the response succeeds, so on a status of 300 or above the
            // caller receives null, while a body of exactly "[]" gives an empty list.
            List<SlipDetailModel> detail = default;
            try
            {
                //==========url問い合わせパラメータ作成=============
                //urlは実際に表示している画面と適合させる必要あり、要注意。
                var param = ApiSetting.BaseAddress + "/api/v1/t_purchase_slip_order_details/over_order_check";
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("t_purchase_base_id", purchaseDetail.id.ToString());
                // All pairs go out as one JSON array in a single query parameter, for example
                // [{"t_project_base_id":1,"m_product_id":10}].
                JavaScriptSerializer js = new JavaScriptSerializer();
                dict.Add("details", js.Serialize(projectAndProductIdList.ToArray()));
                // The alert window comes from the system settings and is sent as-is, as a string.
                dict.Add("over_order_alert_days", systemSetting.over_order_alert_days.ToString());
                //==========url問い合わせパラメータ作成ここまで=============

                //APIコール
                var result = await http.GetDataListAsync(param, dict);

                if (result.StatusCode >= 300)
                {
                    //300はエラー
                    Logger.Error(ShowMessage.GetErrorMessage(MessageError.E0070));
                }
                else
                {
                    //取得成功
                    if (!"[]".Equals(result.ResponseBody))
                    {
                        detail = JsonConvert.DeserializeObject<List<SlipDetailModel>>(result.ResponseBody);
                    }
                    else
                    {
                        detail = new List<SlipDetailModel>();
                    }
                }
                return await Task.FromResult(detail);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace);
                // Only the stack trace is logged in this catch block, not the exception message.
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
    }
}

/*
 * Wraps calls to a REST backend for a desktop client. Most methods either build a service object
 * or build a URL under ApiSetting.BaseAddress, await an ApiResultModel, branch on its StatusCode,
 * and deserialize ResponseBody with Json.NET into model types. Lookups by code return the first
 * matching record or null. List methods can put an empty model first so a selection control starts
 * with a blank row. The name lookups return an empty string instead of throwing. Failures go to
 * the shared static NLog logger, some methods also show an error dialog on a 4xx status, and most
 * rethrow after logging; two static helpers derive a closing-day date and the search row limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using NLog;

using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Enums;
using System.Windows.Media;
using System.Net.Http;
using System.Drawing.Imaging;
using System.Drawing;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using Brushes = System.Windows.Media.Brushes;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Drive.v3.Data;
using Image = System.Windows.Controls.Image;
using Brush = System.Windows.Media.Brush;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// Holds no state of its own beyond the static logger, so callers can create an instance per
    /// use and call the async lookups in any order; the date and limit helpers are static and need
    /// no instance.
    /// </summary>
    public class CommonUtility
    {
        /// <summary>
        /// One NLog logger for the whole class, named after it; every instance method that logs
        /// writes its start/end trace lines and error stack traces here.
        /// </summary>
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        #region Connectionチェック

        /// <summary>
        /// シリアルチェック処理
        /// </summary>
        /// <returns>bool</returns>
        public async Task<bool> GetLonginInfo(bool isLogin = false, bool isWait = false, bool IsForcedLogin = false, bool outputLoginLog = false)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            try
            {
                // The service is created fresh for each call; nothing from it is kept after the
                // method returns.
                UserAuthorizationServices service = new UserAuthorizationServices();
                // The three flags pass through unchanged to UserAuthorizationAsync on a
                // thread-pool task that this method never awaits. Without isWait, control returns
                // to the caller while the call may still be running.
                var task = Task.Run(async () => await service.UserAuthorizationAsync(isLogin, IsForcedLogin, outputLoginLog));

                if (isWait)
                {
                    // With isWait, blocks the calling thread for at most 20000 ms (20 seconds).
                    // The bool that WaitAll returns to tell whether the task finished in time is
                    // ignored, so a timeout still leads to true. If the task has already faulted,
                    // WaitAll throws an AggregateException and the catch below returns false.
                    Task.WaitAll(new Task[] { task }, 20000);
                }

                // true only means the authorization call was started, and with isWait also waited
                // on; the outcome of UserAuthorizationAsync itself is not inspected here.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // false is reached only when an exception surfaces in this method, for example
                // through WaitAll; the error is logged with its stack trace first.
                return await Task.FromResult(false);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 連番取得
        /// <summary>
        /// 連番取得
        /// </summary>
        /// <returns>bool</returns>
        public async Task<string> GetNumberingAsync(NumberingEnum.Type type)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            // code starts empty and stays empty on every failure path, so callers must treat
            // string.Empty as no number issued.
            ExcuteHttpClient excute = new ExcuteHttpClient();
            var code = string.Empty;
            try
            {
                // The enum's integer value becomes the last URL segment; for example, a member
                // whose value is 3 posts to /api/v1/m_numbering_settings/numbering/3.
                var url = ApiSetting.BaseAddress + $"/api/v1/m_numbering_settings/numbering/{(int)type}";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The only form field is an entry named dummy with an empty value; the numbering
                // type travels in the URL, not in the body.
                dic.Add("dummy", "");
                var res = await excute.PostDataListAsync(url, dic);
                // Only exactly 200 counts as success; any other status, including other 2xx codes,
                // goes to the else branch.
                if (res.StatusCode == 200)
                {
                    // A body of exactly "[]" leaves code empty. Any other body is cast to JObject,
                    // so a non-empty array or any JSON that is not an object throws here; the
                    // catch below logs it and an empty string is still returned.
                    if (!"[]".Equals(res.ResponseBody))
                    {
                        JObject jList = (JObject)JsonConvert.DeserializeObject(res.ResponseBody);
                        // Reads the number property as text. If the property is absent, the
                        // indexer yields null and ToString throws, which again ends in the catch
                        // with an empty result.
                        code = jList["number"].ToString();
                    }
                }
                else
                {
                    // The server's error text is shown in an error dialog only when it is
                    // non-empty; in both cases the text is logged and code stays empty.
                    if (!string.IsNullOrEmpty(res.ErrorMessage)) ShowMessage.ShowMessages(new List<string>() { res.ErrorMessage }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}" + res.ErrorMessage);
                };
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed here, so GetNumberingAsync never throws to its caller
                // for a failed request or an unexpected body.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
            return await Task.FromResult(code);
        }
        #endregion

        #region 最終担当者名称取得API連携
        /// <summary>
        /// 最終担当者名称取得処理
        /// </summary>
        /// <returns>ApiResultModel</returns>
        private async Task<ApiResultModel> GetLoginUserNameAsync(int id)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            ExcuteHttpClient excute = new ExcuteHttpClient();

            try
            {
                // Fetches one login user by id with a GET, no query parameters and null as the
                // third argument of GetDataListAsync; the raw ApiResultModel is handed back for
                // GetLastUpdUserAsync to interpret.
                var url = ApiSetting.BaseAddress + $"/api/v1/m_login_users/{id}";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                var res = await excute.GetDataListAsync(url, dic, null);
                return await Task.FromResult(res);

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // The exception is logged and rethrown to GetLastUpdUserAsync, whose own catch
                // swallows it.
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 最終担当者名称取得
        /// <summary>
        /// 最終担当者名称取得処理
        /// </summary>
        /// <returns>string</returns>
        public async Task<string> GetLastUpdUserAsync(int? userId)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            var userName = string.Empty;
            // A null id is mapped to -1, so null and any negative id return an empty name without
            // a request, while 0 and above are looked up. For example, null becomes -1 and yields
            // "", while 5 requests user 5.
            if ((userId ?? -1) < 0) return userName;

            try
            {
                // userId is non-null past the guard, so the ?? 0 fallback never takes effect here.
                var res = await GetLoginUserNameAsync(userId ?? 0);
                // Any 4xx or 5xx status logs the server text and returns the empty name; no dialog
                // is shown, so a missing user just appears blank.
                if (res.StatusCode >= 400)
                {
                    Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}" + res.ErrorMessage);
                    return await Task.FromResult(userName);
                }

                if (res != null && res.ResponseBody != null)
                {
                    // The body is read as a single JSON object, not an array. A body that does not
                    // fit m_login_users throws and lands in the catch, giving an empty name.
                    var model = JsonConvert.DeserializeObject<m_login_users>(res.ResponseBody);
                    if (model != null)
                    {
                        userName = model.login_user_name;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, including the ones rethrown by
                // GetLoginUserNameAsync. A failed lookup therefore returns string.Empty instead of
                // throwing.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            return await Task.FromResult(userName);
        }
        #endregion

        #region 都道府県リスト取得
        /// <summary>
        /// 都道府県リスト取得処理
        /// </summary>
        /// <returns>List<m_prefectures></returns>
        public async Task<List<m_prefectures>> GetMPrefectureListAsync(bool isBlank = true)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            // All prefectures come from PrefecturesServices in one call; this method adds only
            // status handling and the optional blank row.
            PrefecturesServices services = new PrefecturesServices();

            List<m_prefectures> resultList = null;

            try
            {
                var res = await services.GetPrefecturesAllAsync();

                List<string> list = new List<string>();
                // Both error ranges add the E0033 message for the prefecture search. A 4xx status
                // also adds the server's text, or E0070 when that text is empty.
                if (res.StatusCode >= 500) //500系かどうかはStatusCodeで判断してもらうとしています。
                {
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "都道府県リストの検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "都道府県リストの検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                }
                else
                {
                    // Any status below 400 counts as success, and the body is read as a JSON array
                    // of prefectures.
                    resultList = JsonConvert.DeserializeObject<List<m_prefectures>>(res.ResponseBody);
                    if (resultList != null && isBlank)
                    {
                        // With isBlank, an empty m_prefectures goes in at index 0, so a response
                        // of three entries becomes a list of four with the blank first. Code that
                        // maps indexes to records must allow for this offset.
                        resultList.Insert(0, new m_prefectures());
                    }
                }

                // This method turns an error status into an exception whose message is the
                // collected lines joined with newlines. The catch logs and rethrows it, so callers
                // get an exception rather than null.
                if (list.Any()) throw new Exception(string.Join("\n", list.ToArray()));
                return await Task.FromResult(resultList);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // Rethrows both the status-built exception above and any deserialization failure.
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 銀行情報一覧を取得
        /// <summary>
        /// 銀行情報一覧を取得処理
        /// </summary>
        /// <returns>List<m_banks></returns>
        public async Task<List<m_banks>> GetBankListAsync(bool isBlank = true)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            BankServices services = new BankServices();

            List<m_banks> resultList = null;

            try
            {
                // All banks come from BankServices in one call.
                var res = await services.GetBanksAsync();

                // For any status of 400 or above, resultList stays null and the method returns
                // null. Nothing is thrown and no dialog is shown.
                if (res.StatusCode >= 500) //500系かどうかはStatusCodeで判断してもらうとしています。
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "銀行情報の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "銀行情報の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                }
                else
                {
                    // Statuses below 400 are read as a JSON array of banks.
                    resultList = JsonConvert.DeserializeObject<List<m_banks>>(res.ResponseBody);
                    if (resultList != null && isBlank)
                    {
                        // As with prefectures, isBlank puts an empty m_banks at index 0.
                        resultList.Insert(0, new m_banks());
                    }
                }

                return await Task.FromResult(resultList);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 取引先情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        ///　取引先情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="flg">0・・・すべて、1・・・取引先のみ(default)、２・・・加盟校のみ</param>
        /// <returns>m_suppliers</returns>
        public async Task<m_suppliers> GetSuppliersByCodeAsync(string code, int flg = 1)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            SupplierServices services = new SupplierServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            m_suppliers suppliers = null;
            try
            {
                // code and flg go to SupplierServices unchanged; see the param note above for what
                // flg selects.
                var res = await services.GetSuppliersAsync(code, flg);

                // A 5xx status returns null quietly, while a 4xx status shows the collected
                // messages in an error dialog before returning null.
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "取引先情報取得の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "取引先情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    // The dialog shows the E0033 line followed by the server text or E0070.
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        // The body must be a JSON array, and only its first element is kept. A
                        // body that is not an array, or the literal null, throws; the empty catch
                        // below swallows it, so the method returns null.
                        var resultList = JsonConvert.DeserializeObject<List<m_suppliers>>(res.ResponseBody);
                        if (resultList.Count() > 0)
                    {
                        suppliers = resultList.FirstOrDefault();
                    }
                    }
                    catch
                    {
                        //null
                    }
                }
                // A null result covers not found, an error status and an unreadable body alike;
                // the return value does not tell these cases apart.
                return await Task.FromResult(suppliers);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // Only failures outside the inner try reach here, such as the service call itself
                // throwing; they are logged and rethrown.
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 部門情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 部門情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="department_cd">部門コード</param>
        /// <returns>m_departments</returns>
        public async Task<m_departments> GetDepartmentByCodeAsync(string department_cd)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            DepartmentServices services = new DepartmentServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            m_departments departments = null;
            try
            {
                // Follows the same flow as GetSuppliersByCodeAsync, keyed by department code: 5xx
                // returns null quietly, 4xx shows a dialog, and success keeps the first array
                // element.
                var res = await services.GetDepartmentsByCodeAsync(department_cd);
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "部門情報取得の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "部門情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        // A malformed body or a null list is swallowed by the empty catch below,
                        // leaving departments null.
                        var resultList = JsonConvert.DeserializeObject<List<m_departments>>(res.ResponseBody);
                        if (resultList.Count() > 0)
                        {
                            departments = resultList.FirstOrDefault();
                        }
                    }
                    catch
                    {
                        //null
                    }
                }
                return await Task.FromResult(departments);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 自社担当者情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 自社担当者情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="code">自社担当者コード</param>
        /// <returns>m_own_company_staffs</returns>
        public async Task<m_own_company_staffs> GetOwnCompanyStaffsByCodeAsync(string code)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            OwnCompanyStaffServices services = new OwnCompanyStaffServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            m_own_company_staffs companyStaffs = null;
            try
            {
                 // Same lookup pattern for own-company staff. Here both error ranges also write
                 // the message list to the log, and only 4xx shows the dialog.
                 var res = await services.GetOwnCompanyStaffsByCodeAsync(code);
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "自社担当者情報取得の検索"));
                    Logger.Error(list);
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "自社担当者情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    Logger.Error(list);
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        // The first staff row of the array is kept; an empty array leaves
                        // companyStaffs null.
                        var resultList = JsonConvert.DeserializeObject<List<m_own_company_staffs>>(res.ResponseBody);
                        if (resultList.Count() > 0)
                        {
                            companyStaffs = resultList.FirstOrDefault();
                        }
                    }
                    catch
                    {
                        //null
                    }
                }
                return await Task.FromResult(companyStaffs);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 商品マスタ情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 商品マスタ情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="product_cd">商品コード</param>
        /// <returns>m_products</returns>
        public async Task<m_products> GetProductsByCodeAsync(string product_cd)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            ProductsServices services = new ProductsServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            m_products products = null;
            try
            {
                // Product lookup by code, with the same status handling as the staff lookup:
                // logged on both error ranges, dialog only on 4xx.
                var res = await services.GetProductsByCodeAsync(product_cd);
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "商品マスタ情報取得の検索"));
                    Logger.Error(list);
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "商品マスタ情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    Logger.Error(list);
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        // The body is first read as an array and its first element kept. If that
                        // read fails because the API returned a single object, the catch below
                        // reads the body as one m_products. A failure in that fallback has no
                        // local catch, so it reaches the outer catch and is rethrown.
                        var resultList = JsonConvert.DeserializeObject<List<m_products>>(res.ResponseBody);
                        if (resultList.Count() > 0)
                        {
                            products = resultList.FirstOrDefault();
                        }
                    }
                    catch
                    {
                        //&商品コードで検索した場合、1件しか帰ってこない
                        products = JsonConvert.DeserializeObject<m_products>(res.ResponseBody);
                    }
                }
                return await Task.FromResult(products);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 案件基本情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 案件基本情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="project_code">案件コード</param>
        /// <returns>t_project_bases</returns>
        public async Task<t_project_bases> GetProjectBaseByCodeAsync(string project_code)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            ProjectBaseServices services = new ProjectBaseServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            t_project_bases projectbases = null;
            try
            {
                // Project base lookup by code, following the same status handling: logged on 5xx
                // and 4xx, dialog only on 4xx.
                var res = await services.GetProjectBasesByCodeAsync(project_code);
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "案件基本情報取得の検索"));
                    Logger.Error(list);
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "案件基本情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    Logger.Error(list);
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        // The empty catch below means a malformed body yields null, just as an
                        // empty array does.
                        var resultList = JsonConvert.DeserializeObject<List<t_project_bases>>(res.ResponseBody);
                        if (resultList.Count() > 0)
                        {
                            projectbases = resultList.FirstOrDefault();
                        }
                    }
                    catch
                    {
                    }
                }
                return await Task.FromResult(projectbases);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 購買基本情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 購買基本情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="purchase_code">購買コード</param>
        /// <returns>t_purchase_bases</returns>
        public async Task<t_purchase_bases> GetPurchaseBaseByCodeAsync(string purchase_code)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            PurchaseBaseServices services = new PurchaseBaseServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            t_purchase_bases purchasebases = null;
            try
            {
                // Purchase base lookup by code, with the same branches as the project lookup.
                var res = await services.GetPurchaseBases(purchase_code);
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "購買基本情報取得の検索"));
                    Logger.Error(list);
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "購買基本情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    Logger.Error(list);
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        // Only the first row is kept; any other rows in the array are ignored.
                        var resultList = JsonConvert.DeserializeObject<List<t_purchase_bases>>(res.ResponseBody);
                        if (resultList.Count() > 0)
                        {
                            purchasebases = resultList.FirstOrDefault();
                        }
                    }
                    catch
                    {
                    }
                }
                return await Task.FromResult(purchasebases);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 消費税リスト取得
        /// <summary>
        /// 消費税リスト取得処理
        /// </summary>
        /// <returns>List<m_taxs></returns>
        public async Task<List<m_taxs>> GetMTaxListAsync(bool isBlank = true)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            TaxServices services = new TaxServices();

            List<m_taxs> resultList = null;

            try
            {
                // This overload requests the tax list with no date filter; an error status of
                // either range returns null with no dialog.
                var res = await services.GetTaxsListAsync();

                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "消費税リストの検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "消費税リストの検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                }
                else
                {
                    // Statuses below 400 are read as a JSON array of tax rows.
                    resultList = JsonConvert.DeserializeObject<List<m_taxs>>(res.ResponseBody);
                    if (resultList != null && isBlank)
                    {
                        // With isBlank an empty m_taxs is placed first, shifting every real row
                        // down by one index.
                        resultList.Insert(0, new m_taxs());
                    }
                }

                return await Task.FromResult(resultList);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 消費税リスト取得
        /// <summary>
        /// 消費税リスト取得処理
        /// </summary>
        /// <param name="operation_date_or">引数で絞込み</param>
        /// <param name="transitional_date_or">引数で絞込み</param>
        /// <returns>List<m_taxs></returns>
        public async Task<List<m_taxs>> GetMTaxListAsync(DateTime? operation_date_or, DateTime? transitional_date_or, bool isBlank = true)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            TaxServices services = new TaxServices();

            List<m_taxs> resultList = null;

            try
            {
                // Each date that is present is sent as text from DateTime.ToString(), which uses
                // the current culture's format; a null date reaches the service as null through
                // the ?. operator.
                var res = await services.GetTaxsListAsync(operation_date_or?.ToString(), transitional_date_or?.ToString());
                
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "消費税リストの検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "消費税リストの検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    // Unlike the overload without dates, a 4xx status here shows the collected
                    // messages in an error dialog; 5xx still returns null silently.
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    resultList = JsonConvert.DeserializeObject<List<m_taxs>>(res.ResponseBody);
                    if (resultList != null && isBlank)
                    {
                        // The blank row is added only after a successful read, so an error status
                        // returns plain null even when isBlank is true.
                        resultList.Insert(0, new m_taxs());
                    }
                }

                return await Task.FromResult(resultList);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 品種情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 品種情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="variety_code">部品種名コード</param>
        /// <returns>m_varieties</returns>
        public async Task<m_varieties> GetVarietyByCodeAsync(string variety_code)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            VarietiesServices services = new VarietiesServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            m_varieties model = null;
            try
            {
                // Variety lookup by code; error handling matches the department lookup, with a
                // dialog on 4xx only.
                var res = await services.GetVarietiesByCodeAsync(variety_code);
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "品種情報取得の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "品種情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        var resultList = JsonConvert.DeserializeObject<List<m_varieties>>(res.ResponseBody);
                        // A single row is taken as is, even if its variety_code differs from the
                        // argument. With several rows, the one whose variety_code equals the
                        // argument exactly (ordinal, case-sensitive) is chosen. With no match or
                        // an empty array, the result is null. For example, searching "A1" against
                        // rows "A1" and "A10" returns the "A1" row.
                        if (resultList.Count() == 1)
                        {
                            model = resultList.FirstOrDefault();
                        }
                        else
                        {
                            model = resultList.Where(x => x.variety_code.Equals(variety_code)).FirstOrDefault();
                        }
                        
                    }
                    catch
                    {
                        //null
                    }
                }
                return await Task.FromResult(model);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 物件情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 物件情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="property_code">物件コード</param>
        /// <returns>m_properties</returns>
        public async Task<m_properties> GetPropertiesByCodeAsync(string property_code)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            PropertyServices services = new PropertyServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            m_properties model = null;
            try
            {
                // Property lookup by code, with a dialog on 4xx only and nothing shown for 5xx.
                var res = await services.GetPropertiesByCodeAsync(property_code);
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "物件情報取得の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "物件情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    // The parse order is the reverse of the product lookup: the body is first read
                    // as one object. An array body makes Json.NET throw, and the catch then reads
                    // a list and keeps its first element, or null when it is empty.
                    try
                    {
                        //&物件コードで検索した場合、1件しか帰ってこない
                        model = JsonConvert.DeserializeObject<m_properties>(res.ResponseBody);
                    }
                    catch
                    {
                        // This fallback has no local catch, so a body that fits neither shape ends
                        // in the outer catch and is rethrown.
                        var resultList = JsonConvert.DeserializeObject<List<m_properties>>(res.ResponseBody);
                        model = resultList.FirstOrDefault();
                    }                    
                }
                return await Task.FromResult(model);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 商品単価マトリクス情報取得処理(1つ目のデータを取得)
        /// <summary>
        /// 商品単価マトリクス情報取得処理(1件目のデータを取得)
        /// </summary>
        /// <param name="id">商品ID</param>
        /// <returns>m_product_price_matrixes</returns>
        public async Task<m_product_price_matrixes> GetProductPriceMatrixesByIdAsync(int id)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            ProductPriceMatrixesServices services = new ProductPriceMatrixesServices();
            m_product_price_matrixes model = null;
            try
            {
                // The product id is passed to GetProductPriceMatrixesListAsync; although that call
                // is named for a list, this method accepts either a single object or an array in
                // reply.
                var res = await services.GetProductPriceMatrixesListAsync(id);
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "商品単価マトリクス情報取得の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "商品単価マトリクス情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        // Same object-then-array fallback as the property lookup; an unreadable
                        // body in the array attempt is rethrown by the outer catch.
                        model = JsonConvert.DeserializeObject<m_product_price_matrixes>(res.ResponseBody);
                    }
                    catch
                    {
                        var resultList = JsonConvert.DeserializeObject<List<m_product_price_matrixes>>(res.ResponseBody);
                        model = resultList.FirstOrDefault();
                    }
                }
                return await Task.FromResult(model);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region システム名称情報取得処理(1件目のデータを取得)
        /// <summary>
        /// システム名称情報取得処理(1件目のデータを取得)
        /// </summary>
        /// <param name="id">システム名称マスタKEY</param>
        /// <returns>string</returns>
        public async Task<string> GetSystemNameByIdAsync(int? id)
        {
            Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} start ");
            var name = string.Empty;
            // Same guard as GetLastUpdUserAsync: null becomes -1, so null and negative ids return
            // "" without calling the API, while 0 and above are requested.
            if ((id ?? -1) < 0) return name;

            try
            {
                SystemNamesServices srv = new SystemNamesServices();
                var res = await srv.GetSystemNamesByIdAsync(id ?? 0);
                // Any 4xx or 5xx status logs the server text and returns the empty name, with no
                // dialog.
                if (res.StatusCode >= 400)
                {
                    Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName}" + res.ErrorMessage);
                    return await Task.FromResult(name);
                }

                if (res != null && res.ResponseBody != null)
                {
                    // The body is expected to be one m_system_names object, and its name_value is
                    // returned; a null name_value is passed back as null.
                    var model = JsonConvert.DeserializeObject<m_system_names>(res.ResponseBody);
                    if (model != null)
                    {
                        name = model.name_value;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so this lookup returns "" instead of
                // throwing.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            return await Task.FromResult(name);
        }
        #endregion

        #region 取引先担当者情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        ///　取引先担当者情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <param name="staff_cd">取引先担当者コード</param>
        /// <returns>m_supplier_staffs</returns>
        public async Task<m_supplier_staffs> GetSupplierStaffsByCodeAsync(string staff_cd, int? supplier_id=0)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            SupplierStaffsServices services = new SupplierStaffsServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            List<m_supplier_staffs> staffs = null;
            try
            {
                // supplier_id defaults to 0 and is a nullable int, so an explicit null also
                // reaches the service unchanged along with staff_cd.
                var res = await services.GetSupplierStaffsByCodeAsync(staff_cd,supplier_id);

                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "取引先担当者情報取得の検索"));
                    Logger.Error(list);
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "取引先担当者情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    Logger.Error(list);
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    try
                    {
                        // A body that is not a JSON array is swallowed by the empty catch, leaving
                        // staffs null.
                        staffs = JsonConvert.DeserializeObject<List<m_supplier_staffs>>(res.ResponseBody);
                    }
                    catch
                    {
                        //null
                    }
                }
                // The null-conditional keeps a null or unread list from throwing; an empty list
                // also returns null.
                return await Task.FromResult(staffs?.FirstOrDefault());
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 集計区分名称情報リスト取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 集計区分名称情報リスト取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <returns>List<m_category_names></returns>
        public async Task<List<m_category_names>> GetCategoryNameAllAsync()
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            CategoryNamesServices services = new CategoryNamesServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            List<m_category_names> models = null;
            try
            {
                // Fetches every category name in one call; unlike the single-record lookups,
                // nothing is filtered or trimmed here.
                var res = await services.GetCategoryNamesAllAsync();

                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "集計区分名称取得の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "集計区分名称取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    // The whole list is returned as deserialized, with no blank row; an error
                    // status leaves it null.
                    models = JsonConvert.DeserializeObject<List<m_category_names>>(res.ResponseBody);
                }
                return await Task.FromResult(models);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 顧客関連名称マスタ情報リスト取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 顧客関連名称マスタ情報リスト取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <returns>List<m_client_names></returns>
        public async Task<List<m_client_names>> GetClientNameAllAsync()
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            ClientNamesServices services = new ClientNamesServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            List<m_client_names> models = null;
            try
            {
                // Fetches every client name in one call, with the same handling as the category
                // list: dialog on 4xx, null on any error status.
                var res = await services.GetClientNamesAllAsync();

                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "顧客関連名称マスタ取得の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "顧客関連名称マスタ取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    // The full list is returned without a blank row.
                    models = JsonConvert.DeserializeObject<List<m_client_names>>(res.ResponseBody);
                }
                return await Task.FromResult(models);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }

        }
        #endregion

        #region 振込先マスタ一覧取得
        /// <summary>
        /// 振込先マスタ一覧取得処理
        /// </summary>
        /// <returns>List<m_bank_accounts></returns>
        public async Task<List<m_bank_accounts>> GetBankAccountListAsync(bool isBlank = true)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();

            List<m_bank_accounts> resultList = null;

            try
            {
                // This list is fetched straight from the endpoint through ExcuteHttpClient rather
                // than through a service class.
                var url = ApiSetting.BaseAddress + "/api/v1/m_bank_accounts";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // 999999999 is passed as the third argument of GetDataListAsync; this is the same
                // value that GetSearchCountLimit uses as its upper bound.
                var res = await excute.GetDataListAsync(url, dic, 999999999);
                

                // Any status of 400 or above returns null, with no dialog and nothing thrown.
                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "振込先マスタの取得"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "振込先マスタの取得"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                }
                else
                {                                        
                    resultList = JsonConvert.DeserializeObject<List<m_bank_accounts>>(res.ResponseBody);
                    if (resultList != null && isBlank)
                    {
                        // With isBlank an empty m_bank_accounts is placed at index 0, as in the
                        // other list helpers.
                        resultList.Insert(0, new m_bank_accounts());
                    }
                }

                return await Task.FromResult(resultList);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 自社締め情報取得処理(1件目のデータのみ取得処理)
        /// <summary>
        /// 自社締め情報取得処理(1件目のデータのみ取得処理)
        /// </summary>
        /// <returns>t_confirmation_processes</returns>
        public async Task<t_confirmation_processes> GetConfirmationProcesseAsync(ClosingEnum.Process param)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            ConfirmationProcessesServices services = new ConfirmationProcessesServices();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            t_confirmation_processes model = null;
            try
            {
                // The ClosingEnum.Process value chooses which closing process the service queries.
                var res = await services.GetConfirmationProcessesAsync(param);

                if (res.StatusCode >= 500)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "自社締め情報取得の検索"));
                }
                else if (res.StatusCode >= 400)
                {
                    List<string> list = new List<string>();
                    list.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "自社締め情報取得の検索"));
                    if (!string.IsNullOrEmpty(res.ErrorMessage))
                    {
                        list.Add(res.ErrorMessage);
                    }
                    else
                    {
                        list.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                    }
                    // Only 4xx shows the dialog; 5xx returns null without any message.
                    ShowMessage.ShowMessages(list, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    var models = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(res.ResponseBody);
                    if (models != null && models.Count > 0)
                    {
                        // When several rows come back, the one with the highest id is used rather
                        // than the first in response order. An empty array or a null body leaves
                        // model null.
                        model = models.OrderByDescending(x=>x.id).FirstOrDefault();
                    }
                }
                return await Task.FromResult(model);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw ex;
            }
            finally
            {
                Logger.Info($"{MethodBase.GetCurrentMethod().DeclaringType.FullName} end ");
            }
        }
        #endregion

        #region 操作ログ保存処理
        /// <summary>
        /// 操作ログ保存処理
        /// </summary>
        public void SetOperationLog(OperationLog param)
        {
            // Fire-and-forget: the task is started and not stored, so the caller returns at once
            // and never learns whether the log was saved.
            Task.Run(async () =>
            {
                // Any exception from postOperationLog stays on the discarded task after being
                // logged there; it does not reach the code that called SetOperationLog.
                await postOperationLog(param);
            });
        }

        /// <summary>
        /// 操作ログ送信処理
        /// </summary>
        /// <returns>ApiResultModel</returns>
        private async Task<ApiResultModel> postOperationLog(OperationLog param)
        {
            ExcuteHttpClient excute = new ExcuteHttpClient();
            try
            {
                // Each log entry is a POST of form fields to the action_log endpoint.
                var url = ApiSetting.BaseAddress + "/api/v1/etc/action_log";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Only these three properties of OperationLog are sent. A null param throws here,
                // inside the background task.
                dic["caller_id"] = param.caller_id;
                dic["manipulation_type"] = param.manipulation_type;
                dic["manipulation_detail"] = param.manipulation_detail;
                var res = await excute.PostDataListAsync(url, dic);
                return await Task.FromResult(res);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // Logged, then rethrown onto the unobserved task started by SetOperationLog.
                throw ex;
            }
        }
        #endregion

        #region 締日区分加味日付
        /// <summary>
        /// 締日区分加味日付を取得する
        /// </summary>
        /// <param name="paramDateTime"></param>
        /// <param name="paramClosingDayKubun"></param>
        /// <returns></returns>
        public static DateTime? GetDateConsideredClosingDayKubun(DateTime? paramDateTime, byte? paramClosingDayKubun)
        {
            // 日付がnullの場合は、nullを返す
            if (!paramDateTime.HasValue)
            {
                return null;
            }

            // 無い場合は、引数で渡ってきたままを返す
            if (!paramClosingDayKubun.HasValue)
            {
                return paramDateTime;
            }

            // Both values are non-null past the two guards, so .Value cannot throw here.
            DateTime dt = paramDateTime.Value;
            byte closingDayKubun = paramClosingDayKubun.Value;// 締日区分

            // Days 1 to 28 exist in every month, so this constructor cannot fail for them. The
            // result keeps year and month but resets the time to midnight and Kind to Unspecified;
            // for example, the 15th at 14:00 with kubun 20 becomes the 20th at 00:00. Kubun 30
            // means the last day of the month through DaysInMonth: a 30-day month gives day 30 and
            // a leap-year February gives day 29.
            if (closingDayKubun >= 1 && closingDayKubun <= 28)
            {
                // 締日区分が1～28

                return new DateTime(dt.Year, dt.Month, (int)closingDayKubun);
            }
            else if (closingDayKubun == 30)
            {
                // 締日区分が30月末締めの場合

                // 月末日を取得する
                return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month));
            }

            // Any other kubun, such as 0, 29, 31 or higher, returns the input unchanged with its
            // time of day.
            return paramDateTime.Value;
        }
        #endregion

        /// <summary>
        /// 検索時の取得件数制限取得
        /// </summary>
        public static int GetSearchCountLimit()
        {
            // Reads the object stored under the LoginInfo key of PeldeRelWindow.CurrentProperties;
            // when it is null the method returns 0 rather than the default limit.
            var loginInfo = PeldeRelWindow.CurrentProperties["LoginInfo"];
            if (loginInfo == null)
                return 0;

            // The stored object is cast to m_login_users, so anything else under that key throws
            // InvalidCastException.
            var limit = ((m_login_users)loginInfo).m_system_setting.search_count_limit;
            // A missing limit, one below 1, or one above 999999999 falls back to 999999999. For
            // example, null gives 999999999, 0 gives 999999999, 500 gives 500, and 1000000000
            // gives 999999999.
            if (!limit.HasValue || limit < 1 || limit > 999999999)
                return 999999999;

            // At this point limit is known to lie between 1 and 999999999 inclusive, so it is
            // returned as is.
            return limit.Value;
        }
    }
}

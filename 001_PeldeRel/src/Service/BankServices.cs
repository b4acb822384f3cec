/*
 * Wraps the bank master REST resource at BaseUrl + "m_banks" in async calls to list banks, fetch
 * one by id, insert or update, and delete. Each method builds a URL and either a query dictionary
 * or a JSON body. It hands these to a new ExcuteHttpClient and returns the ApiResultModel that
 * client produces. A start entry is logged first, and a finally block logs an end entry once the
 * try block has been entered. Failures inside the try are logged with stack trace and message,
 * then rethrown to the caller.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Media.Media3D;

namespace PeldeRel.Service
{
    public class BankServices : BaseService
    {

        /// <summary>
        /// Expression-bodied, so BaseUrl is read again on every use instead of being captured once.
        /// </summary>
        private static string URL => BaseUrl + "m_banks";

        /// <summary>
        /// limit goes to GetDataListAsync unchanged, null included; the parameterless overload
        /// below sends 0 instead.
        /// </summary>
        public async Task<ApiResultModel> GetBanksAsync(int? limit = null)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = URL + "?";
                Dictionary<string, string> queryParams = new Dictionary<string, string>();

                // The query dictionary stays empty, so only the limit and the fixed order string
                // "bank_cd,branch_cd" shape the request. Task.FromResult wraps a value that has
                // already been awaited, so awaiting it yields that same ApiResultModel.
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(builder, queryParams, limit, "bank_cd,branch_cd"));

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
        /// A call written GetBanksAsync() binds here, not to the optional-parameter overload above,
        /// because C# prefers the candidate that needs no omitted optional arguments.
        /// </summary>
        public async Task<ApiResultModel> GetBanksAsync()
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = URL + "?";
                Dictionary<string, string> queryParams = new Dictionary<string, string>();

                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(builder, queryParams, 0, "bank_cd,branch_cd"));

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
        /// 取得処理
        /// IDから銀行を取得する。
        /// </summary>
        public async Task<ApiResultModel> GetBanksByIdAsync(int id)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = URL + "/" + id;

                // The id becomes a path segment: id 42 gives URL + "/42". No query dictionary,
                // limit or sort is passed.
                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(builder));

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
        /// 銀行追加更新処理
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostBanksByOrKeyAsync(m_banks param)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // This check runs before the try, so a null argument throws ArgumentException without
            // the catch logging it and without the finally's end entry.
            if (param == null)
            {
                Logger.Error("物件マスタ未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = URL;

                // 挿入もしくは更新かを判定
                if (param.id > 0) // IDが存在する場合は更新
                {
                    // An id above zero targets an existing row: id 7 posts to URL + "/7" as an
                    // update. An id of 0 or below keeps the bare collection URL, which is the
                    // insert path.
                    builder += "/";
                    builder += param.id;
                }

                Dictionary<string, string> dicQueryParams = new Dictionary<string, string>();

                // Only these four fields are sent, as key/value pairs rather than a serialized
                // object. A null field is still added, with a null value.
                dicQueryParams.Add("bank_cd", param.bank_cd);
                dicQueryParams.Add("bank_name", param.bank_name);
                dicQueryParams.Add("branch_cd", param.branch_cd);
                dicQueryParams.Add("branch_name", param.branch_name);

                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(builder, dicQueryParams));

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }

        /// <summary>
        /// Wraps the single id in a one-element list so it goes through the same batch delete as
        /// DeleteBanksAsync.
        /// </summary>
        public async Task<ApiResultModel> DeleteDepartmentstAsync(int id)
        {
            // 削除処理共通メソッドとして渡すために、加工
            var idList = new List<int>();
            idList.Add(id);

            return await DeleteBanksAsync(idList);
        }

        /// <summary>
        /// 銀行削除処理
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteBanksAsync(List<int> idList)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Null and empty lists are rejected before any request. Like the insert check, this
            // throw bypasses the catch and the finally.
            if (idList == null || idList.Count == 0)
            {
                throw new ArgumentException("削除処理: 引数不正！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string url = URL;

                // パラメータは id だけの Json オブジェクトを生成
                List<Dictionary<string, string>> params_ = new List<Dictionary<string, string>>();

                foreach (var id in idList)
                {
                    var q = new Dictionary<string, string>
                    {
                        { "id", id.ToString() }
                    };
                    params_.Add(q); // 一件のパラメータを追加する
                }

                // For ids [3, 5] the body is [{"id":"3"},{"id":"5"}]. Each id is converted to a
                // string first, and the whole batch goes to the collection URL in one DELETE call.
                string body = Newtonsoft.Json.JsonConvert.SerializeObject(params_);

                return await Task.FromResult(await excuteHttpClient.DeleteDataListAsync(url, body));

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

    }
}

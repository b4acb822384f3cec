/*
 * Reads, saves and deletes saved search conditions at BaseService.BaseUrl + "t_search_conditions".
 * The class derives from Livet.NotificationObject rather than BaseService. It therefore keeps its
 * own NLog logger and reaches the base URL through the static member. Methods that call the server
 * first check their argument, then build a query or JSON body for a new ExcuteHttpClient. They log
 * start, end and any error before rethrowing it.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;


namespace PeldeRel.Service
{
    public class SearchConditionsServices : Livet.NotificationObject
    {
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 取得処理
        ///  検索条件マスタ取得
        /// </summary>
        public async Task<ApiResultModel> GetSearchConditionsAsync(int search_type)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // A search_type of 0 is rejected before any request. The check sits outside the try,
            // so only the error entry written here records it.
            if (search_type == 0)
            {
                Logger.Error("検索種別未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();
            ApiResultModel retValue = new ApiResultModel();

            try
            {
                // パラメータ文字列の作成
                string builder = BaseService.BaseUrl + "t_search_conditions";
                Dictionary<string, string> queryParams = new Dictionary<string, string>();
                // Uses a literal "eq:" prefix instead of EnumDisplayNameConverter: search_type 3
                // sends search_type=eq:3. The limit passed is 0.
                queryParams.Add("search_type", "eq:" + search_type);

                return await Task.FromResult(await excuteHttpClient.GetDataListAsync(builder, queryParams, 0));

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
        /// 追加更新処理
        /// 検索条件マスタ追加更新
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSearchConditionsAsync(t_search_conditions param)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            if (param == null)
            {
                Logger.Error("引数：検索パターンテーブル未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                // パラメータ文字列の作成
                string builder = BaseService.BaseUrl + "t_search_conditions";

                // --------------------------------------------
                // Json形式でパラメータを入力する場合の例
                // --------------------------------------------
                string body = Newtonsoft.Json.JsonConvert.SerializeObject(param);

                // The whole object is posted as JSON to the collection address; no id is appended
                // to the URL, unlike the bank and purchase writes.
                return await Task.FromResult(await excuteHttpClient.PostDataListAsync(builder, body));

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

        public async Task<ApiResultModel> DeleteSearchConditionsAsync(int param)
        {
            // 削除処理共通メソッドとして渡すために、加工
            var idList = new List<int> { param };

            // idList is a List<int>, so overload resolution picks the list version below rather
            // than calling this method again. The single id becomes a one-element batch.
            return await DeleteSearchConditionsAsync(idList);
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteSearchConditionsAsync(List<int> param)
        {

            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Only null is rejected; an empty list passes and sends the body "[]".
            if (param == null)
            {
                Logger.Error("引数：検索パターンテーブル未設定");
                throw new ArgumentException("引数が未設定です！！");
            }

            ExcuteHttpClient excuteHttpClient = new ExcuteHttpClient();

            try
            {
                // パラメータ文字列の作成
                string builder = BaseService.BaseUrl + "t_search_conditions";

                // --------------------------------------------
                // Json形式でパラメータを入力する場合の例
                // --------------------------------------------
                string body = Newtonsoft.Json.JsonConvert.SerializeObject(param.Select(x => new { id = x }));

                // Each id becomes an anonymous object, so ids [3, 5] serialize as
                // [{"id":3},{"id":5}] with numeric values. The bank and purchase delete bodies
                // carry ids as strings instead.
                return await Task.FromResult(await excuteHttpClient.DeleteDataListAsync(builder, body));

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

    }
}

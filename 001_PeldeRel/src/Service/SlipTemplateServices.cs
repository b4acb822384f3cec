/*
 * Reads, saves and deletes slip templates through two REST endpoints, one for project slips and
 * one for purchase slips. Every method picks the endpoint from the numeric slip type: values above
 * 12 go to the purchase URL, and 12 and below go to the project URL. Searches send
 * ConditionTypes.Equal filters, saving posts a JSON body with the template's detail list, and
 * deletion sends a list of ids. The single-id delete wraps its id in a list and calls the list
 * overload. SlipTemplateService derives from this class without adding anything.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// 送り状雛形取得
    /// </summary>
    public class SlipTemplateServices : BaseService
    {
        #region URL定義
        /// <summary>
        /// Expression-bodied, so the URL is rebuilt from ApiSetting.BaseAddress on every access and
        /// follows any change to it.
        /// </summary>
        private static string URL1 => ApiSetting.BaseAddress + "/api/v1/t_project_slip_template";
        private static string URL2 => ApiSetting.BaseAddress + "/api/v1/t_purchase_slip_template";
        #endregion

        /// <summary>
        /// 雛形検索（区分と雛形名が一致するもの）
        /// </summary>
        /// <param name="condition">雛形条件</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetTemplateAsync(SlipDetailForCondition condition)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            try
            {
                // For example, slip type 13 searches the purchase template endpoint and slip type
                // 12 searches the project one.
                var url = (int)condition.SlipType > 12 ? URL2 : URL1;

                var dicCondition = new Dictionary<string, string>();
                dicCondition.Add("slip_type", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)condition.SlipType);
                // Both filters use equality, so only templates whose type and name both match are
                // returned.
                dicCondition.Add("template_name", EnumDisplayName.GetName(ConditionTypes.Equal) + condition.TemplateName);

                // A limit of 0 is passed here, while GetTemplateListAsync forwards the caller's
                // limit, which is null by default.
                return await apiClient.GetDataListAsync(url, dicCondition, 0);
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
        /// 雛形登録（雛形IDがあれば更新）
        /// </summary>
        /// <param name="model">雛形条件と伝票</param>
        /// <returns></returns>
        public async Task<ApiResultModel> PostTemplateAsync(SlipDetailForCondition model)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            try
            {
                var isPurchase = (int)model.SlipType > 12;
                var url = isPurchase ? URL2 : URL1;
                // A positive TemplateId updates that template: for a project type, id 4 posts to
                // /api/v1/t_project_slip_template/4. Otherwise a new template is created.
                if (model.TemplateId > 0)
                {
                    url += "/" + model.TemplateId;
                }

                // The values are objects, so slip_type serializes as a JSON number and the detail
                // list as nested JSON, unlike the string dictionaries used elsewhere.
                var body = new Dictionary<string, object>();
                body.Add("slip_type", (int)model.SlipType);
                body.Add("template_name", model.TemplateName);
                // The name of the detail key has to match the chosen endpoint, so it switches with
                // isPurchase.
                body.Add(isPurchase ? "t_purchase_slip_template_details" : "t_project_slip_template_details", model.SlipDetailModelList);

                return await apiClient.PostDataListAsync(url, JsonConvert.SerializeObject(body));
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
        /// 雛形リスト取得
        /// </summary>
        /// <param name="type">送り状区分</param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetTemplateListAsync(SlipEnum.Type type, int? limit = null)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            var detailDictionary = new ApiResultModel();

            try
            {
                // 送り状区分から、案件/発注で使うURLを決定
                var url = (int)type > 12 ? URL2 : URL1;

                var dicCondition = new Dictionary<string, string>();
                dicCondition.Add("slip_type", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)type);

                var result = await apiClient.GetDataListAsync(url, dicCondition, limit);

                return await Task.FromResult(result);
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
        /// 雛形取得
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public async Task<ApiResultModel> GetTemplateByIdAsync(SlipEnum.Type type, int id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            var detailDictionary = new ApiResultModel();

            try
            {
                // The id goes into the path: for example, type 13 with id 9 fetches
                // /api/v1/t_purchase_slip_template/9.
                var url = ((int)type > 12 ? URL2 : URL1) + "/" + id;

                var result = await apiClient.GetDataListAsync(url);

                return await Task.FromResult(result);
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
        /// 送り状雛形削除実行
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteTemplateAsync(SlipEnum.Type type, int id)
        {
            // Wraps the single id in a list so that both overloads share one delete request.
            var idList = new List<int>();
            idList.Add(id);
            return await DeleteTemplateAsync(type, idList);
        }

        /// <summary>
        /// 送り状雛形削除実行
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<ApiResultModel> DeleteTemplateAsync(SlipEnum.Type type, List<int> idList)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");


            ExcuteHttpClient apiClient = new ExcuteHttpClient();
            var detailDictionary = new ApiResultModel();
            try
            {
                // The type chooses one endpoint for the whole list, so project and purchase
                // template ids cannot be mixed in one call.
                var url = (int)type > 12 ? URL2 : URL1;

                var dList = new List<Dictionary<string, string>>();

                // Each id becomes its own object: ids {4, 9} produce [{"id":"4"},{"id":"9"}], and
                // an empty list produces [].
                foreach (var id in idList)
                {
                    Dictionary<string, string> dicData = new Dictionary<string, string>() {
                        { "id", id.ToString() }
                    };
                    dList.Add(dicData);

                }

                string insertParam = JsonConvert.SerializeObject(dList);

                // The ids travel in the body of the delete request, not in the URL.
                var result = await apiClient.DeleteDataListAsync(url, insertParam);

                return await Task.FromResult(result);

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

    /// <summary>
    /// 伝票雛形の登録・検索（SlipTemplateServices と同じサービス）
    /// </summary>
    public class SlipTemplateService : SlipTemplateServices
    {
    }
}

/*
 * Reads and updates system settings through m_system_settings, and updates the department flag
 * through a separate route. The register call sends either the whole serialized model or, when
 * flag is true, a flat object holding only eleven named fields as strings. Each call builds its
 * own ExcuteHttpClient, logs start and end through a static NLog logger, and logs then rethrows
 * failures.
 */
using PeldeRel.Helpers;
using PeldeRel.Models;
using NLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// システム設定情報サービスクラスです。
    /// </summary>
    public class SystemSettingsServices : Livet.NotificationObject
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// システム設定情報の取得
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> GetSystemSettingAsync()
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            var httpClient = new ExcuteHttpClient();
            var result = new ApiResultModel();
            try
            {
                // The same route serves the fetch and both forms of the register.
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_system_settings";
                var snd = new Dictionary<string, string>();
                // No filter pairs and no limit argument are given, so GetDataListAsync applies its
                // own default limit.
                var response = await Task.FromResult(await httpClient.GetDataListAsync(apiurl, snd));

                return response;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // Exceptions are logged with stack trace and message, then rethrown to the caller.
                throw ex;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
            }
        }
        /// <summary>
        /// システム設定情報の登録
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSystemSettings(m_system_settings m_System_settings, bool flag)
        {
            // flag selects the body format: false posts the complete model as Json.NET serializes
            // it, and true posts only the listed fields.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            try
            {
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_system_settings";
                // Filled only when flag is true; otherwise it stays empty and is never serialized.
                var snd = new Dictionary<string, string>();
                var httpClient = new ExcuteHttpClient();
                // Serialized up front as the default body; the true branch below replaces it.
                var response = JsonConvert.SerializeObject(m_System_settings);
                if (flag == true)
                {
                    // A field goes in only when its string form is non-empty. For a nullable
                    // value-type field with no value, ToString returns an empty string, so that
                    // field is left out rather than sent empty.
                    if (!string.IsNullOrEmpty(m_System_settings.slip_lock_flag.ToString()))
                    {
                        snd.Add("slip_lock_flag", m_System_settings.slip_lock_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.department_flag.ToString()))
                    {
                        snd.Add("department_flag", m_System_settings.department_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.property_management_flag.ToString()))
                    {
                        snd.Add("property_management_flag", m_System_settings.property_management_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.cost_function_flag.ToString()))
                    {
                        snd.Add("cost_function_flag", m_System_settings.cost_function_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.width_function_flag.ToString()))
                    {
                        snd.Add("width_function_flag", m_System_settings.width_function_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.use_of_old_style_printing_flag.ToString()))
                    {
                        snd.Add("use_of_old_style_printing_flag", m_System_settings.use_of_old_style_printing_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.legal_welfare_expenses_flag.ToString()))
                    {
                        snd.Add("legal_welfare_expenses_flag", m_System_settings.legal_welfare_expenses_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.legal_welfare_expenses_pattern.ToString()))
                    {
                        // legal_welfare_expenses_pattern follows the same rule as the flags around
                        // it.
                        snd.Add("legal_welfare_expenses_pattern", m_System_settings.legal_welfare_expenses_pattern.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.google_authentication_flag.ToString()))
                    {
                        snd.Add("google_authentication_flag", m_System_settings.google_authentication_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.price_matrix_flag.ToString()))
                    {
                        snd.Add("price_matrix_flag", m_System_settings.price_matrix_flag.ToString());
                    }
                    if (!string.IsNullOrEmpty(m_System_settings.folder_code_flag.ToString()))
                    {
                        snd.Add("folder_code_flag", m_System_settings.folder_code_flag.ToString());
                    }
                    // The dictionary becomes a JSON object whose values are all strings, e.g.
                    // {"slip_lock_flag":"1","department_flag":"0"}.
                    response = JsonConvert.SerializeObject(snd);
                }
                // Both body forms go to the same endpoint through PostDataListAsync.
                var result = await Task.FromResult(await httpClient.PostDataListAsync(apiurl, response));
                return result;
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
        /// 管理部門フラグの更新
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResultModel> PostSystemSettingsDepartmentFlag(m_system_settings m_System_settings)
        {
            // Uses its own update_department_flag route with the full model as body, independent
            // of PostSystemSettings.
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            try
            {
                var apiurl = ApiSetting.BaseAddress + $"/api/v1/m_system_settings/update_department_flag";
                var snd = new Dictionary<string, string>();
                var json = JsonConvert.SerializeObject(m_System_settings);

                var httpClient = new ExcuteHttpClient();

                var response = await Task.FromResult(await httpClient.PostDataListAsync(apiurl, json));

                // Returns the helper's ApiResultModel as is; the end log in finally runs on
                // success and failure alike.
                return response;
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

/*
 * Reads and posts deposit allocation data through the REST API under ApiUri.BaseUri. Each method
 * logs its start and end, creates its own ExcuteHttpClient, builds a field-to-filter dictionary
 * where one is needed, awaits one client call and hands back the client's ApiResultModel as it
 * came. The only state the methods share is the static NLog logger, so no call depends on another
 * having run first. Any exception is logged with its stack trace and message and then rethrown to
 * the caller.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Livet;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.Service
{
    /// <summary>
    /// Derives from Livet's NotificationObject but keeps no instance fields; every call works only
    /// from its arguments, the constants and the static logger.
    /// </summary>
    public class DepositAllocationsServices : NotificationObject
    {
        private const string urldepositallocations = "/api/v1/t_deposit_allocations";
        private const string urldepositallocationssuppliers = "/api/v1/t_deposit_allocations/suppliers";
        /// <summary>
        /// 入金割当情報取得
        /// </summary>
        /// <param name="t_deposit_id"></param>
        public async Task<ApiResultModel> GetDepositAllocationsAllAsync(int t_deposit_id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // Only zero is rejected, and the check runs before any request is made; a negative ID
            // passes and is sent as is.
            if ( t_deposit_id == 0)
            {
                Logger.Error("入金情報ID");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            // HttpClientの初期化 
            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();
            try
            {

                // base
                var queryBase = ApiUri.BaseUri + "t_deposit_allocations";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The filter value is the operator prefix written literally, followed by the ID,
                // so an ID of 15 yields the value eq:15.
                dic["t_deposit_id"] = $"eq:{t_deposit_id}";

                // 実施
                var apiresultModelList = client.GetDataListAsync(queryBase, dic );

                // Awaits the client call and wraps the result in a completed task only to await it
                // again, so the caller receives the same ApiResultModel the client returned.
                return await Task.FromResult(await apiresultModelList);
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
        /// Lists allocations for one deposit and one supplier, optionally narrowed by a slip date
        /// range; limit is handed to the client unchanged.
        /// </summary>
        public async Task<ApiResultModel> GetDepositAllocationsSuppliersAllAsync(t_depositsCondition param , int?  limit=null )
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");
            // Both checks run before any request: a null or zero deposit id or supplier id throws
            // ArgumentException, and the deposit id is checked first.
            if ((param.id ?? 0) == 0)
            {
                Logger.Error("入金情報ID");
                throw new System.ArgumentException("引数が未設定です！！");
            }
            if ((param.m_supplier_id ?? 0) == 0)
            {
                Logger.Error("得意先ID");
                throw new System.ArgumentException("引数が未設定です！！");
            }

            // HttpClientの初期化 
            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();
            try
            {

                // base
                var queryBase = ApiUri.BaseUri + "t_deposit_allocations/suppliers";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("t_deposit_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.id);
                DateTime dt;
                // A date bound counts as set when its string form parses as a date, and each bound
                // is written as yyyy/MM/dd after the Between prefix. The four outcomes are
                // "from,to" when both bounds are set, "from," with only the start, ",to" with only
                // the end, and no slip date filter at all with neither.
                if(DateTime.TryParse(param.deposit_date_from.ToString(), out dt))
                {
                    if (DateTime.TryParse(param.deposit_date_to.ToString(), out dt))
                    {
                        dic.Add("project_slip_invoice_headers_slip_date", EnumDisplayName.GetName(ConditionTypes.Between) + DateTime.Parse(param.deposit_date_from.ToString()).ToString("yyyy/MM/dd") + "," + DateTime.Parse(param.deposit_date_to.ToString()).ToString("yyyy/MM/dd"));
                    }
                    else
                    {
                        dic.Add("project_slip_invoice_headers_slip_date", EnumDisplayName.GetName(ConditionTypes.Between) + DateTime.Parse(param.deposit_date_from.ToString()).ToString("yyyy/MM/dd") + "," );
                    }
                }
                else
                {
                    if (DateTime.TryParse(param.deposit_date_to.ToString(), out dt))
                    {
                        dic.Add("project_slip_invoice_headers_slip_date", EnumDisplayName.GetName(ConditionTypes.Between) + "," + DateTime.Parse(param.deposit_date_to.ToString()).ToString("yyyy/MM/dd"));
                    }
                }

                // Keys go in with Add, which throws on a duplicate key; each key here is added
                // exactly once per call.
                dic.Add("m_supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_supplier_id);

                // 実施
                var apiresultModelList = client.GetDataListAsync(queryBase, dic, limit,"-t_project_base_project_code");

                return await Task.FromResult(await apiresultModelList);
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
        /// Posts the given string as the body to the suppliers endpoint; the string is neither
        /// checked nor changed here.
        /// </summary>
        public async Task<ApiResultModel> PostDepositAllocationsSuppliers(string param)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // HttpClientの初期化 
            ExcuteHttpClient client = new ExcuteHttpClient();
            try
            {

                // base
                var queryBase = ApiUri.BaseUri + "t_deposit_allocations/suppliers";
                // 実施
                var apiresultModelList = client.PostDataListAsync(queryBase, param);

                return await Task.FromResult(await apiresultModelList);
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
        /// Looks up allocations for one project base id on the advance_received endpoint.
        /// </summary>
        public async Task<ApiResultModel> GetDepositAllocationsAdvanceReceivedAllAsync(int? id)
        {
            Logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

            // HttpClientの初期化 
            ExcuteHttpClient client = new ExcuteHttpClient();
            ApiResultModel result = new ApiResultModel();
            try
            {

                // base
                var queryBase = ApiUri.BaseUri + "t_deposit_allocations/advance_received"; ;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The id is sent without any operator prefix, unlike the other filters in this
                // class; a null id becomes an empty string value.
                dic.Add("t_project_base_id", id.ToString());

                // 実施
                var apiresultModelList = client.GetDataListAsync(queryBase, dic);

                return await Task.FromResult(await apiresultModelList);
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
        /// One NLog logger for the class, shared by all instances and used for the start, end and
        /// error entries.
        /// </summary>
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    }
}

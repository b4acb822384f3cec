/*
 * Fetches the daily purchase report at /api/v1/reports/U22 under BaseService.API_DOMAIN. The
 * single target date and the aggregation unit are added first. Then, for the chosen unit only, the
 * supplier, department or staff ID is added when it has a value. Values are prefixed with the
 * display name of ConditionTypes.Equal and sent with the optional limit through ExcuteHttpClient.
 * Start and end are logged, and failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using NLog;

using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Enums;

namespace PeldeRel.Service
{
	/// <summary>
	/// Services-買掛日報クラス
	/// </summary>
	public class PurchaseDailyReportServices
	{
		/// <summary>
		/// URL part
		/// </summary>
		const string _URL = @"/api/v1/reports/U22";

		/// <summary>
		/// ログ
		/// </summary>
		private static Logger _logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// 買掛日報コンソールのリストを取得する
		/// </summary>
		/// <param name="param"></param>
		/// <param name="limit"></param>
		/// <returns></returns>
		public async Task<ApiResultModel> GetPurchaseDailyReportAllAsync(PurchaseDailyReportCondition param, int? limit = null)
		{
			_logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

			ExcuteHttpClient http = new ExcuteHttpClient();
			ApiResultModel r = new ApiResultModel();

			try
			{
				//URLの生成
				string url = BaseService.API_DOMAIN + _URL;
				Dictionary<string, string> dic = new Dictionary<string, string>();

				//  対象日
				if (param.target_ymd_from.HasValue)
				{
					// Only a from date is sent, kept to the day as yyyy/MM/dd; a failed parse
					// sends DateTime.MinValue.
					DateTime.TryParse(param.target_ymd_from.ToString(), out DateTime t1);
					dic.Add("target_ymd_from", EnumDisplayName.GetName(ConditionTypes.Equal) + t1.ToString("yyyy/MM/dd"));
				}
				
				//集計単位
				dic.Add("aggregate_unit", EnumDisplayName.GetName(ConditionTypes.Equal) + (int)param.aggregate_unit);

				//集計単位が仕入先の場合
				if (param.aggregate_unit == ViewModels.J_4_2_2ViewModel.enum_aggregate_unit.Supplier)
				{
					// The ID for the chosen unit is added only when set, so a unit without an ID
					// sends aggregate_unit alone. For example, Department with department_id 4
					// adds m_department_id with 4 after the prefix.
					if (param.supplier_id.HasValue)
					{
						dic.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.supplier_id);
					}
				}
				//集計単位が部門の場合
				if (param.aggregate_unit == ViewModels.J_4_2_2ViewModel.enum_aggregate_unit.Department)
				{
					if (param.department_id.HasValue)
					{
						dic.Add("m_department_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.department_id);
					}
				}
				//集計単位が自社担当者の場合
				if (param.aggregate_unit == ViewModels.J_4_2_2ViewModel.enum_aggregate_unit.OwnCompanyStaff)
				{
					if (param.own_company_staff_id.HasValue)
					{
						dic.Add("own_company_staff_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.own_company_staff_id);
					}
				}

				// The client's result is returned to the caller unchanged.
				return await Task.FromResult(await http.GetDataListAsync(url, dic,limit));

			}
			catch (Exception ex)
			{
				_logger.Error(ex.StackTrace);
				throw ex;
			}
			finally
			{
				_logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " end ");
			}
		}
	}
}

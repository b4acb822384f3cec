/*
 * Fetches the per-supplier purchase cost check list at /api/v1/reports/S2 under
 * BaseService.API_DOMAIN. Date bounds, supplier and variety are each added only when set, as
 * values prefixed with the display name of ConditionTypes.Equal. The dictionary goes with the
 * optional limit to ExcuteHttpClient. Start and end are logged, and failures are logged and
 * rethrown.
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
	/// Services-仕入原価チェックリスト(仕入先別) InputType2 
	/// </summary>
	public class PurchaseCostCheckListBySupplierServices
	{
		/// <summary>
		/// 仕入原価チェックリスト(仕入先別)リストURL
		/// </summary>
		const string _URL = @"/api/v1/reports/S2";

		/// <summary>
		/// OutputLogを利用する
		/// </summary>
		private static Logger _logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// 仕入原価チェックリスト(仕入先別)リストを取得する
		/// </summary>
		/// <param name="param"></param>
		/// <param name="limit"></param>
		/// <returns></returns>
		public async Task<ApiResultModel> GetPurchaseCostCheckListBySupplierAllAsync(PurchaseCostCheckListBySupplierCondition param, int? limit = null)
		{
			_logger.Info(MethodBase.GetCurrentMethod().DeclaringType.FullName + " start ");

			ExcuteHttpClient http = new ExcuteHttpClient();
			ApiResultModel r = new ApiResultModel();

			try
			{
				//URLの生成
				string url = BaseService.API_DOMAIN + _URL;

				var dic = new Dictionary<string, string>();

				// 対象日From
				if (param.target_ym_from.HasValue)
				{
					// Unlike the month-based reports, this one keeps the day and sends yyyy/MM/dd;
					// a failed parse sends DateTime.MinValue.
					DateTime.TryParse(param.target_ym_from.ToString(), out DateTime t1);
					dic.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + t1.ToString("yyyy/MM/dd"));
				}

				// 対象日To
				if (param.target_ym_to.HasValue)
				{
					DateTime.TryParse(param.target_ym_to.ToString(), out DateTime t2);
					dic.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + t2.ToString("yyyy/MM/dd"));
				}

				// 仕入先コード
				if (param.m_suppliers.id.HasValue)
				{
					// Reached only when the supplier id has a value; m_suppliers itself is
					// dereferenced in the check, so it must be non-null.
					dic.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_suppliers.id);
				}


				// 品種コード
				if (param.m_varieties_id.HasValue)
				{
					// variety_id is likewise added only when m_varieties_id has a value.
					dic.Add("variety_id", EnumDisplayName.GetName(ConditionTypes.Equal) + param.m_varieties_id);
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

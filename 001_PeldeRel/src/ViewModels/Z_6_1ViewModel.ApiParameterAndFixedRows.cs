/*
 * Builds the parameter dictionary sent to the report API for the current ReportType, and picks
 * fixed row counts for page layout from the login's slip item pattern and the report type.
 * CreateApiParameter either returns the injected CreateApiParam delegate's result or starts from
 * Model.CreateApiParameter(ReportType, TargetId). It then runs two switches: the first adds
 * filters that depend on the runtime type of CalledModel, and the second adds display-option flags
 * for slip-style reports. The filled path reloads Login from PeldeRelWindow.CurrentProperties, and
 * _getFixedRow does the same before choosing values. _getFixedRow writes its results only through
 * its three ref parameters, so the caller's own values survive for any pattern and report
 * combination it does not list.
 */
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Export.Pdf;
using GrapeCity.ActiveReports.SectionReportModel;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Messaging;
using Newtonsoft.Json;
using RestSharp;
using Spire.Pdf;
using System;
using System.Collections.Generic;
using System.Windows;
using static PeldeRel.ViewModels.FixedReportViewModel;

namespace PeldeRel.ViewModels
{
	public partial class Z_6_1ViewModel : DialogViewModelBase
	{
		#region API Create Parameter

		/// <summary>
		/// Returns the key/value pairs for the report request. Every addition below uses
		/// Dictionary.Add, which throws ArgumentException on a key already present, so no key added
		/// here may already come from the model's base dictionary.
		/// </summary>
		public Dictionary<string, string> CreateApiParameter()
		{
			// When a delegate is injected, its dictionary is returned unchanged: no
			// report-specific keys are added and Login is not refreshed.
			if(CreateApiParam != null)
			{
				return CreateApiParam();
			}

			Dictionary<string, string> parameters = this.Model.CreateApiParameter(this.ReportType,TargetId);

			// First switch: filters that depend on which screen opened this dialog, judged by the
			// runtime type of CalledModel.
			switch(this.ReportType)
			{
				case ReportTypes.I_1PurchaseOrderReport:

					// The as-cast yields null when another screen opened the dialog, and then
					// neither product flag is sent.
					F_2_1ViewModel dataProvider_I1 = this.CalledModel as F_2_1ViewModel;

					if (dataProvider_I1 != null)
					{
						// Booleans are sent as "1" or "0".
						parameters.Add("is_same_product_number", dataProvider_I1.IsSameProductNumber ? "1" : "0");
						parameters.Add("is_same_product_name", dataProvider_I1.IsSameProductName ? "1" : "0");
					}
					break;
				case ReportTypes.F_1TotalBillingSlipStandardReport:
				case ReportTypes.F_2TotalBillingSlipDetailReport:

					// closing_kubun is "eq:" followed by the enum's integer value. A D_5_1 caller
					// gets Individual and the D_4_1, D_2_1 and D_6_1 callers get Bulk; any other
					// caller gets no closing_kubun but still gets taxamount.
					if (this.CalledModel is D_5_1ViewModel)
					{
						parameters.Add("closing_kubun", string.Format("eq:{0:d}", (int)ClosingEnum.Type.Individual));
					}
					else if (this.CalledModel is D_4_1ViewModel || this.CalledModel is D_2_1ViewModel || this.CalledModel is D_6_1ViewModel)
					{
						parameters.Add("closing_kubun", string.Format("eq:{0:d}", (int)ClosingEnum.Type.Bulk));
					}

					// For F reports, taxamount is always sent from the checkbox, whatever its
					// visibility. The second switch adds "TaxAmount" only when the box is visible
					// and checked.
					parameters.Add("taxamount", this.Model.ShowTaxAmount_IsChecked ? "1" : "0");
					break;
				case ReportTypes.L_1TotalPaymentFormStandardReport:
				case ReportTypes.L_2TotalPaymentFormDetailReport:

					// On the payment side the mapping is reversed in layout: the G_5_1, G_2_1 and
					// G_6_1 callers are Bulk and G_5_2 is Individual.
					if (this.CalledModel is G_5_1ViewModel || this.CalledModel is G_2_1ViewModel || this.CalledModel is G_6_1ViewModel)
					{
						parameters.Add("closing_kubun", string.Format("eq:{0:d}", (int)ClosingEnum.Type.Bulk));
					}
					else if (this.CalledModel is G_5_2ViewModel)
					{
						parameters.Add("closing_kubun", string.Format("eq:{0:d}", (int)ClosingEnum.Type.Individual));
					}

					parameters.Add("taxamount", this.Model.ShowTaxAmount_IsChecked ? "1" : "0");
					break;

				// 受払帳票 Proj.3769 add start
				case ReportTypes.H_1FrontAllocationPaymentReport:
				case ReportTypes.H_2AccountsReceivableItemManagementReport:
					// H reports read year, month and output type from a U_2_3ViewModel caller; any
					// other caller adds nothing here.
					U_2_3ViewModel Payment_ViewModel = this.CalledModel as U_2_3ViewModel;
					if (Payment_ViewModel != null)
					{
						// 対象年月
						parameters.Add("target_yearmonth", string.Format("eq:{0:d4}{1:d2}",Payment_ViewModel.SelectedYear,Payment_ViewModel.SelectedMonth));
						// 取引先
						if((Model.Customer.Id).ToString() != ""){
							parameters.Add("supplier_id", string.Format("eq:{0}", Model.Customer.Id));
						}
						// 処理対象と集計方法
						parameters.Add("target_data", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.SelectedOutputTypeComboItem?.Key);
					}
					break;

				case ReportTypes.N_1AccountsPayableManagementReport:
				case ReportTypes.N_2AccountsPayableBalanceAggregateReport:

					// Same as the H reports, but the caller must be a U_3_3ViewModel.
					U_3_3ViewModel Receipt_ViewModel = this.CalledModel as U_3_3ViewModel;

					if (Receipt_ViewModel != null)
					{
						// 対象年月
						parameters.Add("target_yearmonth", string.Format("eq:{0:d4}{1:d2}", Receipt_ViewModel.SelectedYear, Receipt_ViewModel.SelectedMonth));

						// 取引先
						if ((Model.Supplier.Id).ToString() != "")
						{
							parameters.Add("supplier_id", string.Format("eq:{0}", Model.Supplier.Id));
						}

						// 処理対象と集計方法
						parameters.Add("target_data", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.SelectedOutputTypeComboItem?.Key);
					}
					break;
				// 受払帳票 Proj.3769 add end
					
			}

			// Second switch: slip-style reports get output-option flags. Most flags are sent only
			// when their control is visible, so a hidden option never reaches the API even if its
			// IsChecked is true.
			switch(this.ReportType)
			{
				case ReportTypes.A_1ProjectSlipEstimateReport:
				case ReportTypes.B_1OrderAcknowledgmentReport:
				case ReportTypes.C_1ProjectSlipSaleReport:
				case ReportTypes.C_2ProjectSlipSaleReport:
				case ReportTypes.C_3ProjectSlipSaleReport:
				case ReportTypes.D_1PurchaseOrderReport:
				case ReportTypes.F_1TotalBillingSlipStandardReport:
				case ReportTypes.F_2TotalBillingSlipDetailReport:
				case ReportTypes.I_1PurchaseOrderReport:
				case ReportTypes.I_2WorkingDirectionsReport:
				case ReportTypes.J_2PurchaseReport:
				case ReportTypes.L_1TotalPaymentFormStandardReport:
				case ReportTypes.L_2TotalPaymentFormDetailReport:

					// Added only when getDestination returns a value; the nullable's ToString
					// gives the underlying value's text.
					var destination = this.getDestination();

					if (destination.HasValue)
					{
						parameters.Add("destination", destination.ToString());
					}

					// honorific is added unconditionally, even when no item is selected.
					parameters.Add("honorific", this.Model.SelectedHonorificTitleItem);

					// Date changes are sent as a pair: a "1" flag plus the date. When the box is
					// visible but the date is null, neither key is added. In a custom format, '/'
					// becomes the current culture's date separator.
					if (this.Model.PrintYmd_Visivility == Visibility.Visible)
					{
						if (this.Model.PrintYmd != null)
						{
							parameters.Add("PrintYmdChange", "1");
							parameters.Add("PrintYmd", this.Model.PrintYmd.Value.ToString("yyyy/MM/dd"));
						}
					}

					if (this.Model.ShowDepositAmount_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowDepositAmount_IsChecked == true)
						{
							parameters.Add("DepositAmount", "1");
						}
					}

					if (this.Model.ShowTotalAmount_Visibility == Visibility.Visible)
					{
						// These two are inverted: "0" is sent only when unchecked, so an absent
						// key means the amount is shown.
						if (this.Model.ShowTotalAmount_IsChecked == false)
						{
							parameters.Add("TotalAmount", "0");
						}
					}

					if (this.Model.ShowPriceAmount_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowPriceAmount_IsChecked == false)
						{
							parameters.Add("PriceAmount", "0");
						}
					}

					// Proj.4465 請求書対応 Start
					if (this.Model.ShowBroughtForwardAmount_Visibility == Visibility.Visible)
					{
						// BroughtForwardAmount and TaxAmount follow the visible-and-checked rule.
						// On F reports, TaxAmount joins the lowercase taxamount from the first
						// switch.
						if (this.Model.ShowBroughtForwardAmount_IsChecked == true)
						{
							parameters.Add("BroughtForwardAmount", "1");
						}
					}

					if (this.Model.ShowTaxAmount_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowTaxAmount_IsChecked == true)
						{
							//変更した場合
							parameters.Add("TaxAmount", "1");
						}
					}
					// Proj.4465 請求書対応  End

					if (this.Model.ShowExpirationDate_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowExpirationDate_IsChecked == true)
						{
							parameters.Add("ExpirationDate", "1");
						}
					}

					if (this.Model.ShowDeliveryDate_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowDeliveryDate_IsChecked == true)
						{
							parameters.Add("DeliveryDate", "1");
						}
					}

					// Proj.2143 add
					if (this.Model.ShowAdvancePayment_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowAdvancePayment_IsChecked == true)
						{
							parameters.Add("AdvancePayment", "1");
						}
					}

					//Proj.2147 check  start
					if (this.Model.ShowBillingExpectedDate_Visibility == Visibility.Visible)
					{
						//請求予定日が選択された場合
						if (this.Model.ShowBillingExpectedDate_IsChecked)
						{
							parameters.Add("BillingExpectedDate", "1");
						}
					}

					// InCharge, TransferInformation and OwnCompanyDepartmentPriority have no
					// visibility check and follow the checkbox alone.
					if (this.Model.ShowInCharge_IsChecked)
					{
						parameters.Add("InCharge", "1");
					}

					if (this.Model.ShowTransferInformation_IsChecked)
					{
						parameters.Add("TransferInformation", "1");
					}

					if (this.Model.ShowOwnCompanyDepartmentPriority_IsChecked)
					{
						parameters.Add("OwnCompanyDepartmentPriority", "1");
					}

					if (this.Model.ShowQuoteWithoutTax_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowQuoteWithoutTax_IsChecked == true)
						{
							parameters.Add("QuoteWithoutTax", "1");
						}
					}

					if (this.Model.ShowCompleteConstruction_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowCompleteConstruction_IsChecked == true)
						{
							parameters.Add("CompleteConstruction", "1");
						}
					}

					if (this.Model.ShowDeliveryDateChange_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowDeliveryDateChange_IsChecked == true)
						{
							// Checking the box without entering a date sends neither
							// DeliveryDateChange nor DeliveryYmd.
							if (this.Model.DeliveryYmd != null)
							{
								parameters.Add("DeliveryDateChange", "1");
								parameters.Add("DeliveryYmd", this.Model.DeliveryYmd.Value.ToString("yyyy/MM/dd"));
							}
						}
					}

					if (this.Model.ShowDeadLine_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowDeadLine_IsChecked == true)
						{
							parameters.Add("DeadLine", "1");
						}
					}

					if (this.Model.ShowDepartment_Visibility == Visibility.Visible)
					{
						if (this.Model.ShowDepartment_IsChecked)
						{
							if (this.Model.SelectedDepartmentItem != null){
								// The guard tests SelectedDepartmentItem, but the value sent is
								// DepartmentItemParameter.
								parameters.Add("DepartmentId", this.Model.DepartmentItemParameter);
							}
						}
					}

					//Proj.2894  add
					if (this.Model.SortSpecialItem_Visivility == Visibility.Visible)
                    {
						if (this.Model.SelectedSortSpecialItem != null) //不具合No.2784対応
						{
							// Sends the Key of the selected entry; a null selection sends nothing.
							parameters.Add("specialSort", this.Model.SelectedSortSpecialItem.Value.Key);
						}
					}

					if (this.Model.ShowPaymentDueDate_Visibility == Visibility.Visible)
					{
						//支払期日が選択された場合
						if (this.Model.ShowPaymentDueDate_IsChecked == true)
						{
							if (this.Model.PaymentDueYmd != null)
							{
								parameters.Add("PaymentDueChange", "1");
								parameters.Add("PaymentDueYmd", this.Model.PaymentDueYmd.Value.ToString("yyyy/MM/dd"));
							}
						}
					}
					//Proj.2147 check  end
					break;
			}

			// Login is refreshed from the window's shared properties. The explicit cast throws
			// InvalidCastException if a non-null object of another type is stored under
			// "LoginInfo".
			this.Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];//Proj.2913

			return parameters;
		}

		#endregion

		#region 固定行
		/// <summary>
		/// Writes fixRow_p1, fixRow_p2 and fixRow_tt through ref parameters. Patterns 1–4 use one
		/// table and patterns 5–8 use a second table with mostly smaller values. A pattern or
		/// report type that matches no case leaves the caller's values unchanged.
		/// </summary>
		private void _getFixedRow(ref int fixRow_p1, ref int fixRow_p2, ref int fixRow_tt) 
		{
			/* Proj.2913 add Start */
			// ここから
			//書式パターンに紐づく見出し項目数を取得する処理を行う。
			this.Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
			// A missing login or option setting makes the ?. chain yield null, which falls back to
			// Pattern1 below.
			int? slipItemPatternsId = this.Login?.m_option_setting?.m_slip_item_patterns_id;

			// Casting an int to an enum does not validate it, so an id outside the defined
			// patterns matches no case in the switch and leaves all three refs untouched.
			PeldeRel.Enums.OptionSettingEnum.DetailDisplayPattern old_pattern = slipItemPatternsId != null
					? (PeldeRel.Enums.OptionSettingEnum.DetailDisplayPattern)slipItemPatternsId
					//※ここでエラーが発生した場合は、DBのデータがおかしいのでスルーする
					: PeldeRel.Enums.OptionSettingEnum.DetailDisplayPattern.Pattern1;

			// ここまで
			//書式パターンに紐づく見出し項目数を取得する処理を行う。

			switch (old_pattern)
			{
				case OptionSettingEnum.DetailDisplayPattern.Pattern1:
				case OptionSettingEnum.DetailDisplayPattern.Pattern2:
				case OptionSettingEnum.DetailDisplayPattern.Pattern3:
				case OptionSettingEnum.DetailDisplayPattern.Pattern4:
					switch (this.ReportType)
					{
						// Cover takes precedence over window, so with both checked A1 gets 27.
						// fixRow_p2 and fixRow_tt do not depend on either option.
						case ReportTypes.A_1ProjectSlipEstimateReport:
							//予算承認依頼書　A1
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 27; //LC_FIXROW_A_P1_V;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 13; //LC_FIXROW_A_P1_M;
							}
							else
							{
								fixRow_p1 = 19; //LC_FIXROW_A_P1_H;
							}

							fixRow_p2 = 27; //LC_FIXROW_A_P1_V;
							fixRow_tt = 2;
							break;
						case ReportTypes.B_1OrderAcknowledgmentReport:
							//注文書請書　G1
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 27; //LC_FIXROW_G1_P1_V;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 13;//LC_FIXROW_G1_P1_M;
							}
							else
							{
								fixRow_p1 = 19;//LC_FIXROW_G1_P1_H;
							}

							fixRow_p2 = 27;//LC_FIXROW_G1_P1_V;
							fixRow_tt = 2;
							break;
						case ReportTypes.C_1ProjectSlipSaleReport:
							//見積書　C1
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 27; //LC_FIXROW_C1_P1_V;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 13; //LC_FIXROW_C1_P1_M;
							}
							else
							{
								fixRow_p1 = 19;//LC_FIXROW_C1_P1_H;
							}

							fixRow_p2 = 27;//LC_FIXROW_C1_P1_V;
							fixRow_tt = 2;
							break;
						// C2 and C3 share the same numbers in both pattern groups: one row fewer
						// than C1 on fixRow_p1 and fixRow_p2, and fixRow_tt 3.
						case ReportTypes.C_2ProjectSlipSaleReport:
							//売上伝票（納品書付）　C2
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 26;//LC_FIXROW_C2_P1_V;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 12;//LC_FIXROW_C2_P1_M;
							}
							else
							{
								fixRow_p1 = 18;//LC_FIXROW_C2_P1_H;
							}

							fixRow_p2 = 26;//LC_FIXROW_C2_P1_V;
							fixRow_tt = 3;
							break;
						case ReportTypes.C_3ProjectSlipSaleReport:
							//納品書 C3
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 26;//LC_FIXROW_C2_P1_V;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 12;//LC_FIXROW_C2_P1_M;
							}
							else
							{
								fixRow_p1 = 18;//LC_FIXROW_C2_P1_H;
							}

							fixRow_p2 = 26;//LC_FIXROW_C2_P1_V;
							fixRow_tt = 3;
							break;
						// D1 has no cover branch, so only the window option changes fixRow_p1.
						case ReportTypes.D_1PurchaseOrderReport:
							//注文書　D1
							if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒爬入れる場合
								fixRow_p1 = 13; //LC_FIXROW_D1_P1_M;
							}
							else
							{
								fixRow_p1 = 19; //LC_FIXROW_D1_P1_H;
							}

							fixRow_p2 = 27; //LC_FIXROW_D1_P1_V;
							fixRow_tt = 2;
							break;
						// D2, D3 and D4 use fixed values that ignore every display option.
						case ReportTypes.D_2MaterialCostReport:
							//受注工事台帳兼工事原価報告書(材料費)solid_reportを使用 D9
							fixRow_p1 = 24;
							fixRow_p2 = 29;
							fixRow_tt = 1;
							break;
						case ReportTypes.D_3WorkingCostReport:
							//受注工事台帳兼工事原価報告書(労務費)solid_reportを使用 D10
							fixRow_p1 = 24;
							fixRow_p2 = 29;
							fixRow_tt = 1;
							break;
						case ReportTypes.D_4OtherExpensesReport:
							//受注工事台帳兼工事原価報告書(経費)solid_reportを使用 D11
							fixRow_p1 = 24;
							fixRow_p2 = 29;
							fixRow_tt = 1;
							break;
						case ReportTypes.I_1PurchaseOrderReport:
							//入庫予定通知書（仕入発注書） I1
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 26;//LC_FIXROW_I1_P1_V;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 13;//LC_FIXROW_I1_P1_M;
							}
							else
							{
								fixRow_p1 = 18;//LC_FIXROW_I1_P1_H;
							}

							fixRow_p2 = 26;//LC_FIXROW_I1_P1_V;
							fixRow_tt = 3;
							break;
						// I2 also ignores the cover option, and its fixRow_tt is 0.
						case ReportTypes.I_2WorkingDirectionsReport:
							//作業指示書（加工指示） I2
							if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒爬入れる場合
								fixRow_p1 = 15; //LC_FIXROW_I2_P1_M;
							}
							//窓あき封筒に入れない場合
							else
							{
								fixRow_p1 = 22; //LC_FIXROW_I2_P1_H;
							}

							fixRow_p2 = 29; //LC_FIXROW_I2_P1_V;

							fixRow_tt = 0;
							break;
						case ReportTypes.J_2PurchaseReport:
							//仕入伝票管理書J2
							fixRow_p1 = 19;//LC_FIXROW_J2_P1_V;
							fixRow_p2 = 26;//LC_FIXROW_J2_P1_V_P;
							fixRow_tt = 3;
							break;
						case ReportTypes.F_1TotalBillingSlipStandardReport:
						case ReportTypes.F_2TotalBillingSlipDetailReport:
							//売上締伝票表,売上締伝票表（明細）
							fixRow_p1 = LC_FIXROW_F_P1_V;
							fixRow_p2 = LC_FIXROW_F_P2_V;
							fixRow_tt = 4;
							break;
						case ReportTypes.L_1TotalPaymentFormStandardReport:
						case ReportTypes.L_2TotalPaymentFormDetailReport:
							//支払締伝票,支払締伝票（明細）
							fixRow_p1 = 5;
							fixRow_p2 = 18;
							fixRow_tt = 0;
							break;

						// 受払帳票 Proj.3769　add start
						case ReportTypes.H_1FrontAllocationPaymentReport:
						case ReportTypes.H_2AccountsReceivableItemManagementReport:
							//売先別前受・充当一覧表,売掛品別管理一覧表
							fixRow_p1 = 28;
							fixRow_p2 = 28;
							fixRow_tt = 0;
							break;
						case ReportTypes.N_1AccountsPayableManagementReport:
						case ReportTypes.N_2AccountsPayableBalanceAggregateReport:
							//買掛品管理一覧表,買掛品別残集計表
							fixRow_p1 = 28;
							fixRow_p2 = 28;
							fixRow_tt = 0;
							break;
						// 受払帳票 Proj.3769 add end
						
						// 全般 Proj.3825　add start
						case ReportTypes.O_1PropertyLedgerReport:
							//商品台帳
							fixRow_p1 = 17;
							fixRow_p2 = 17;
							fixRow_tt = 0;
							break;
						// 全般 Proj.3825　add end

						case ReportTypes.E_2ProjectReportCost:
							//工事報告書 E2
							fixRow_p1 = 22;
							fixRow_p2 = 27;
							fixRow_tt = 0;
							break;
					}
					break;

				// Patterns 5–8 use the second table.
				case OptionSettingEnum.DetailDisplayPattern.Pattern5:
				case OptionSettingEnum.DetailDisplayPattern.Pattern6:
				case OptionSettingEnum.DetailDisplayPattern.Pattern7:
				case OptionSettingEnum.DetailDisplayPattern.Pattern8:
					switch (this.ReportType)
					{
						// These report types are listed only to break without assigning, which has
						// the same effect as an unlisted type: the caller's values remain.
						case ReportTypes.A_4ProjectEstimateListReport:
						case ReportTypes.A_5ProjectEstimateCostListReport:
						case ReportTypes.B_2ProjectOrderListReport:
						case ReportTypes.B_3ProjectOrderCostListReport:
						case ReportTypes.C_8ProjectSlipSaleReport:
						case ReportTypes.C_9ProjectSlipSaleReport:
						case ReportTypes.E_1SubmissionLetterReport:
						case ReportTypes.F_3BillingListReport:
						case ReportTypes.F_4PCollectionProgramReport:
						case ReportTypes.G_2PaymentListReport:
						case ReportTypes.G_3PaymentCheckListReport:
						case ReportTypes.G_4FrontAllocationPaymentReport:
						case ReportTypes.I_3OrderCheckListReport:
						case ReportTypes.I_4OrderListReport:
						case ReportTypes.J_1PurchaseCheckListReport:
						case ReportTypes.J_3PurchaseListReport:
						case ReportTypes.K_1SubmissionLetterReport:
						case ReportTypes.L_3PaymentListReport:
						case ReportTypes.L_4PaymentProgramReport:
						case ReportTypes.M_2WithdrawalListReport:
						case ReportTypes.M_3WithdrawalCheckListReport:
							break;
						case ReportTypes.A_1ProjectSlipEstimateReport:
							//予算承認依頼書　A1
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 17;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 3;
							}
							else
							{
								fixRow_p1 = 8;
							}

							fixRow_p2 = 17;
							fixRow_tt = 2;
							break;
						case ReportTypes.B_1OrderAcknowledgmentReport:
							//注文書請書 B1
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 17;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 2;
							}
							else
							{
								fixRow_p1 = 7;
							}
							fixRow_p2 = 17;
							fixRow_tt = 2;

							//Proj.2147 add
							if (this.Model.ShowAdvancePayment_IsChecked) {
								// Applied after the cover and window choice, and only for B1 under
								// patterns 5–8. With the window option and advance payment both
								// checked, fixRow_p1 goes from 2 to 1.
								fixRow_p1 = fixRow_p1 - 1;   //Proj.2147 add 固定行番号を1単位の固定行数の調整を行う)
							}



							break;
						case ReportTypes.C_1ProjectSlipSaleReport:
							//見積書　C1
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 17;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 3;
							}
							else
							{
								fixRow_p1 = 8;
							}
							fixRow_p2 = 17;
							fixRow_tt = 2;
							break;
						case ReportTypes.C_2ProjectSlipSaleReport:
							//売上伝票（納品書付）　C2
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 16;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 1;
							}
							else
							{
								fixRow_p1 = 6;
							}
							fixRow_p2 = 16;
							fixRow_tt = 3;
							break;
						case ReportTypes.C_3ProjectSlipSaleReport:
							//納品書 C3
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 16;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 1;
							}
							else
							{
								fixRow_p1 = 6;
							}
							fixRow_p2 = 16;
							fixRow_tt = 3;
							break;
						case ReportTypes.D_1PurchaseOrderReport:
							//注文書　D1
							if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 2;
							}
							else
							{
								fixRow_p1 = 7;
							}
							fixRow_p2 = 17;
							fixRow_tt = 2;
							break;
						case ReportTypes.D_2MaterialCostReport:
							//受注工事台帳兼工事原価報告書(材料費)solid_reportを使用 D9
							fixRow_p1 = 12;
							fixRow_p2 = 18;
							fixRow_tt = 1;
							break;
						case ReportTypes.D_3WorkingCostReport:
							//受注工事台帳兼工事原価報告書(労務費)solid_reportを使用 D10
							fixRow_p1 = 12;
							fixRow_p2 = 18;
							fixRow_tt = 1;
							break;
						case ReportTypes.D_4OtherExpensesReport:
							//受注工事台帳兼工事原価報告書(経費)solid_reportを使用 D11
							fixRow_p1 = 12;
							fixRow_p2 = 18;
							fixRow_tt = 1;
							break;
						case ReportTypes.I_1PurchaseOrderReport:
							//入庫予定通知書（仕入発注書） I1
							if (this.Model.ShowCover_IsChecked)
							{
								// 表紙を表示する場合
								fixRow_p1 = 16;
							}
							else if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 2;
							}
							else
							{
								fixRow_p1 = 7;
							}
							fixRow_p2 = 16;
							fixRow_tt = 3;
							break;
						case ReportTypes.I_2WorkingDirectionsReport:
							//作業指示書（加工指示） I2
							if (this.Model.ShowWindow_IsChecked)
							{
								// 窓あき封筒に入れる場合
								fixRow_p1 = 5;
							}
							else
							{
								//Proj.2129 修正　start
								//見出し行の下部（明細行の上部）と製造指示書行の下部（明細の上部）の行数差分を設定
								fixRow_p1 = LC_FIXROW_H_I2_P1;
								//Proj.2129 修正　end
							}
							fixRow_p2 = 19;
							fixRow_tt = 0;
							break;
						case ReportTypes.J_2PurchaseReport:
							//仕入伝票管理書J2
							fixRow_p1 = 7;
							fixRow_p2 = 15;
							fixRow_tt = 3;
							break;
						case ReportTypes.F_1TotalBillingSlipStandardReport:
						case ReportTypes.F_2TotalBillingSlipDetailReport:
							fixRow_p1 = 9;
							fixRow_p2 = 18;
							fixRow_tt = 4;
							break;
						case ReportTypes.L_1TotalPaymentFormStandardReport:
						case ReportTypes.L_2TotalPaymentFormDetailReport:
							fixRow_p1 = 5;
							fixRow_p2 = 18;
							fixRow_tt = 0;
							break;

						// 受払帳票 Proj.3769　add start
						case ReportTypes.H_1FrontAllocationPaymentReport:
						case ReportTypes.H_2AccountsReceivableItemManagementReport:
							//売先別前受・充当一覧表,売掛品別管理一覧表
							fixRow_p1 = 28;
							fixRow_p2 = 28;
							fixRow_tt = 0;
							break;
						case ReportTypes.N_1AccountsPayableManagementReport:
						case ReportTypes.N_2AccountsPayableBalanceAggregateReport:
							//買掛品管理一覧表,買掛品別残集計表
							fixRow_p1 = 28;
							fixRow_p2 = 28;
							fixRow_tt = 0;
							break;
						// 受払帳票 Proj.3769 add end

						// 全般 Proj.3825　add start
						case ReportTypes.O_1PropertyLedgerReport:
							//商品台帳
							fixRow_p1 = 17;
							fixRow_p2 = 17;
							fixRow_tt = 0;
							break;
						// 全般 Proj.3825　add end

						case ReportTypes.E_2ProjectReportCost:
							//工事報告書 E2
							fixRow_p1 = 22;
							fixRow_p2 = 27;
							fixRow_tt = 0;
							break;
					}
					break;
			}
		}
                #endregion

    }
}

/*
 * Opens lookup dialogs from the slip detail grid for headline names, varieties and suppliers, and
 * copies the chosen record into the selected t_project_slip_details row. Each lookup raises a
 * Livet TransitionMessage carrying a search view model, then reads that view model's ReturnModel
 * and acts only on an OK return code. The variety and supplier paths detach the grid's
 * CellValueChanged handler while they write row fields and reattach it in a finally block.
 * Choosing a supplier also finds a unit price determination, either on the chosen supplier or by
 * fetching the supplier from the API. It then applies the looked-up prices and recomputes the
 * amount and tax.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using DialogResult = PeldeRel.Enums.SlipEnum.DialogResult;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Tools;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;


namespace PeldeRel.ViewModels
{
	/// <summary>
	/// 製品伝票（原価以外）ViewModel
	/// </summary>
	public partial class C_2ViewModel : ViewModelDetail
	{
		#region メソッド
		/// <summary>
		/// 見出名コマンド
		/// </summary>
		/// <param name="obj">グリットを含むオブジェクト</param>
		private void OpenRefHeadlineNamesWindow(object obj)
		{
			// SelectedItem is the row under the selection; when nothing is selected it is null and
			// the dialog at 43 is never opened.
			var grid = (t_project_slip_details)((GcSpreadGrid)obj).SelectedItem;

			var columnName = ((GcSpreadGrid)obj).ActiveCellPosition.ColumnName;

			var model = new m_headline_names()
			{
				/*未使用データを載せる為検索条件がない*/
			};

			if (grid != null)
			{
				using (var vm = new Z_2_13ViewModel(model))
				{
					// ReturnModel is read right after Raise, so the result is whatever the search
					// view model holds once Raise returns.
					this.Messenger.Raise(new TransitionMessage(vm, "HeadlineNamesSearchCommand"));
					var returnCode = vm.ReturnModel.ReturnCode;
					if (returnCode.HasValue)
					{
						switch (returnCode)
						{
							case (int)DialogResult.OK:
								//検索した結果を反映する
								var returnModel = (m_headline_names)vm.ReturnModel.DataClass;
								// The same name_value is written to both product_name and
								// event_place.
								grid.product_name = returnModel.name_value;
								grid.event_place = returnModel.name_value;
								break;
							// Cancel and any unlisted code leave the row unchanged, and a null
							// ReturnCode skips the switch entirely.
							case (int)DialogResult.Cancel:
							default:
								//未使用データを載せる為そのまま何もしない
								break;
						}
					}
				}
			}
		}

		#region 品目関連
		/// <summary>
		/// カラム位置情報
		/// </summary>
		public Dictionary<string, int> ColumnPosition
		{
			get { return this._columnPosition; }
			set
			{
				// Notification fires only when a different dictionary instance is assigned;
				// changing entries inside the current dictionary raises nothing.
				if (this._columnPosition != value)
				{
					this._columnPosition = value;
					this.RaisePropertyChanged("ColumnPosition");
				}
			}
		}

		/// <summary>
		/// 品目名開くコマンド
		/// </summary>
		public ICommand OpenRefVarietyCommand
		{
			get
			{
				// Created on first access and cached, so every binding gets the same command
				// instance.
				if (this._openRefVarietyCommand == null)
				{
					this._openRefVarietyCommand = new RelayCommand<object>(this.OpenRefVariety);
				}
				return this._openRefVarietyCommand;
			}
		}

		/// <summary>
		/// 品目
		/// </summary>
		/// <param name="obj">グリッドを含んだオブジェクト</param>
		[SuppressMessage("SonarQube", "S1068:UnusedprivatefieldsshouldberemovedReviewthisprivateField,whichmaybeunusedorredundant.", Justification = "<保留中>")]
		private void OpenRefVariety(object obj)
		{
			int row = ((CellCommandParameter)obj).CellPosition.Row;
			// Moves the active cell to the variety name column of the clicked row before the
			// dialog decides whether to open.
			this.CenterSlipGrid.ActiveCellPosition = new CellPosition(row, "m_variety_name");
			// _columnPosition must already hold a "name_type" entry, otherwise the dictionary
			// lookup throws.
			Cell cell = this.CenterSlipGrid[row, this._columnPosition["name_type"]];

			int varietyType;
			// The dialog opens only when the cell parses as an integer outside 1..15: 0 or 16
			// opens it, 5 does not, and an empty or non-numeric cell does not.
			if (cell?.Value != null && int.TryParse(cell.Value.ToString(), out varietyType)
				&& (varietyType < 1 || varietyType > 15))
			{
				// CustomCommandParameter is passed on as the grid whose SelectedItem becomes the
				// target row.
				this.OpenRefVarietyWindow((obj as CellCommandParameter).CustomCommandParameter);
			}
		}

		/// <summary>
		/// 品目検索画面
		/// </summary>
		/// <param name="obj">グリッドを含んだオブジェクト</param>		
		private void OpenRefVarietyWindow(object obj)
		{
			var items = (t_project_slip_details)(obj as GcSpreadGrid).SelectedItem;
			var model = new m_varietiesCondition();

			using (var vm = new Z_2_5ViewModel(model))
			{
				this.Messenger.Raise(new TransitionMessage(vm, "VarietySearchCommand"));
				var returnCode = vm.ReturnModel.ReturnCode;
				if (returnCode.HasValue)
				{
					switch (returnCode)
					{
						case (int)DialogResult.Cancel:
							break;
						case (int)DialogResult.OK:
							try
							{
								// Detaching stops the field writes below from running the grid's
								// change handler; the finally block reattaches it even when an
								// exception is thrown.
								this.CenterSlipGrid.CellValueChanged -= (this.CellValueChanged);
								var returnModel = (m_varieties)vm.ReturnModel.DataClass;
								//戻り値を画面項目にセット
								items.m_variety_id = returnModel.id;
								items.m_variety_name = returnModel.variety_name;
								items.variety_cd = returnModel.variety_code;
								items.variety_type = returnModel.variety_type;

								// row_number is 1-based, so 1 is subtracted to get the grid index;
								// a null row_number throws here and is caught and logged below.
								this.setNameTypeDetail(items.row_number.Value - 1, "m_variety_name");

								// On a cost tab the row gets tab_id 1, 2 or 3 for cost1, cost2 or
								// cost3, and 1 for any other cost tab.
								if (this.IsCostSelectedTab())
								{
									if (_selectedTabEnum == SlipEnum.Type.cost1)
									{
										items.tab_id = 1;
									}
									else if (_selectedTabEnum == SlipEnum.Type.cost2)
									{
										items.tab_id = 2;
									}
									else if (_selectedTabEnum == SlipEnum.Type.cost3)
									{
										items.tab_id = 3;
									}
									else
									{
										items.tab_id = 1;
									}
								}

								// The change flag is set only outside cost input mode.
								if (!IsCostInput)
								{
									this.Header.IsChangedDetails = true;
								}
							}
							catch (Exception ex)
							{
								// Errors are logged and not rethrown, so the command returns
								// normally with the row partly updated.
								Logger.Error(ex.StackTrace + ":" + ex.Message);
							}
							finally
							{
								this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
							}
							break;
					}
				}
			}
		}

		#endregion 品目関連

		#region 仕入先関連

		/// <summary>
		/// 仕入先名開くコマンド
		/// </summary>
		public ICommand OpenRefSupplierCommand
		{
			get
			{
				if (this._openRefSupplierCommand == null)
				{
					this._openRefSupplierCommand = new RelayCommand<object>(this.OpenRefSupplier);
				}
				return this._openRefSupplierCommand;
			}
		}

		/// <summary>
		/// 仕入先
		/// </summary>
		/// <param name="obj">グリッドを含んだオブジェクト</param>
		private void OpenRefSupplier(object obj)
		{
			int row = ((CellCommandParameter)obj).CellPosition.Row;
			// Unlike the variety lookup, the supplier dialog opens without checking the row's name
			// type.
			this.CenterSlipGrid.ActiveCellPosition = new CellPosition(row, "purchase_supplier_name");

			this.OpenRefSupplierWindow((obj as CellCommandParameter).CustomCommandParameter);
		}

		/// <summary>
		/// 仕入先検索画面
		/// </summary>
		/// <param name="obj">グリッドを含んだオブジェクト</param>
		public virtual void OpenRefSupplierWindow(object obj)
		{
			var items = (t_project_slip_details)(obj as GcSpreadGrid).SelectedItem;
			var cx = new m_suppliersCondition() { /* m_suppliersCondition initialize item*/};

			// Restricts the search to records flagged as suppliers and not as customers.
			cx.customer_flag = (int)(SlipEnum.CustomerFlags.isNotCustomer);
			cx.supplier_flag = (int)(SlipEnum.SupplierFlags.isSupplier);

			using (var vm = new Z_2_1ViewModel(cx, 0))
			{
				this.Messenger.Raise(new TransitionMessage(vm, "SuppliersSearchCommand"));

				var returnCode = vm.ReturnModel.ReturnCode;

				if (returnCode.HasValue)
				{
					switch (returnCode)
					{
						case (int)DialogResult.OK:
							//検索した結果を反映する
							var returnModel = (m_suppliers)vm.ReturnModel.DataClass;
							// A null DataClass on OK leaves the row untouched and the handler
							// attached.
							if (returnModel != null)
							{
								try
								{
									this.CenterSlipGrid.CellValueChanged -= this.CellValueChanged;

									items.purchase_supplier_id = returnModel.id;
									items.purchase_supplier_cd = returnModel.supplier_cd;
									items.purchase_supplier_name = returnModel.supplier_name;

									this.setNameTypeDetail(items.row_number.Value - 1, "purchase_supplier_name");

									// 単価の取得
									int productId = 0;
									int? varietyId = items?.m_variety_id;
									// The price lookup runs only when the row has a product id
									// that parses as an integer and the newly set supplier id is
									// above zero.
									if (items?.m_product_id != null && int.TryParse(items.m_product_id.ToString(), out productId)
										&& items?.purchase_supplier_id > 0)
									{
										var supplierId = (int)items.purchase_supplier_id;
										int? varId = null;
										int varIdTmp = 0;
										// varId stays null when the row has no variety, and that
										// null is passed to the price lookup.
										if (varietyId != null && int.TryParse(varietyId.ToString(), out varIdTmp))
										{
											varId = varIdTmp;
										}

										int? standard_s_unit_price_determination = null;


										// A positive determination on the chosen supplier is used
										// directly; zero or less falls through to fetching the
										// supplier.
										if (returnModel != null && returnModel.s_unit_price_determination > 0)
										{
											standard_s_unit_price_determination = returnModel.s_unit_price_determination;
										}

										if (standard_s_unit_price_determination == null)
										{
											SupplierServices dSupplierService = new SupplierServices();
											// The API call runs on the thread pool and the caller
											// waits at most 20000 ms; an empty body or "[]" leaves
											// the determination null.
											var t = Task.Run(async () =>
											{
												ApiResultModel supplierResult = await dSupplierService.GetSuppliersByIdAsync(supplierId);
												if (supplierResult != null && supplierResult.ResponseBody != null && !"[]".Equals(supplierResult.ResponseBody))
												{
													m_suppliers results = JsonConvert.DeserializeObject<m_suppliers>(supplierResult.ResponseBody);
													standard_s_unit_price_determination = results.s_unit_price_determination;
												}
											});

											Task.WaitAll(new[] { t }, 20000);

										}

										decimal? standardUnitPrice = null;
										decimal? standardRate = null;
										decimal? standardRetailUnitPrice = null;
										string unitName = null;

										// The ref arguments are filled by purchaseGetProductsPrice
										// and applied only when it returns true; a null
										// determination skips the call.
										if (standard_s_unit_price_determination != null
											&& this.purchaseGetProductsPrice(supplierId, (int)standard_s_unit_price_determination, productId, varId,
											ref standardUnitPrice, ref unitName, ref standardRate, ref standardRetailUnitPrice))
										{
											if (!string.IsNullOrEmpty(unitName))
											{
												items.unit_name = unitName;
											}

											// Null or zero results leave the row's existing price,
											// rate and retail price as they were.
											if ((standardUnitPrice.HasValue ? standardUnitPrice.GetValueOrDefault() : 0) != 0)
											{
												items.price = standardUnitPrice;
											}

											if ((standardRate.HasValue ? standardRate.GetValueOrDefault() : 0) != 0)
											{
												items.rate = standardRate;
											}

											if ((standardRetailUnitPrice.HasValue ? standardRetailUnitPrice.GetValueOrDefault() : 0) != 0)
											{
												items.retail_price_unit_price = standardRetailUnitPrice;
											}

											// Lifted comparisons are false for null, so both
											// quantity and price must be set and non-negative; for
											// example price 120 and quantity 3 give 360 before
											// rounding.
											if (items?.quantity >= 0 && items?.price >= 0)
											{
												decimal amount = (items.price ?? 0) * (items.quantity ?? 0);

												// Rounding uses the project's fractional processing
												// setting, or 1 when the project or the setting is
												// null.
												amount = SlipTool.RoundTheAmount(
															amount,
															1,
															(byte)(this.ProjectDetail?.c_fractional_processing ?? 1));
												items.amount = amount;
												items.amount_cal = amount;

												// The header's tax is copied only when the row has
												// no tax rate, IsNothingInptTax is false and the
												// header has a rate.
												if (items.tax_rate == null)
												{
													//消費税未決定データは入力しない
													if (!IsNothingInptTax())
													{
														if (this.Header?.tax_rate != null)
														{
															items.m_tax_id = this.Header?.m_tax_id;
															items.tax_rate = this.Header?.tax_rate;
														}
													}
												}

												// Item2 becomes the tax amount and Item3 replaces
												// the amount_cal value set just above; a missing
												// rate is treated as 0.
												var taxType = CalcTaxAmount(items.amount, items.tax_rate ?? 0);
												items.tax_amount = taxType.Item2;
												items.amount_cal = taxType.Item3;
											}
										}
									}

									// The change flag is set whenever the supplier was applied,
									// even if no price was found.
									if (!IsCostInput)
									{
										this.Header.IsChangedDetails = true; // 変更有りフラグ
									}
								}
								catch (Exception ex)
								{
									Logger.Error(ex.StackTrace + ":" + ex.Message);
								}
								finally
								{
									this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
								}
							}
							break;
						case (int)DialogResult.Cancel:
							break;
					}
				}
			}
		}
		#endregion 仕入先関連
		#endregion
	}
}

/*
 * Runs a daily sales report screen. The search condition is built, checked, and sent to
 * SalesDailyReportServices on a background task. The JSON rows that come back are shown in the
 * grid, and the user can then save them as a formatted Excel workbook. Continuations marshal every
 * dialog and list update back through the dispatcher captured at construction. SetReportHeader
 * writes _report_header after each non-empty search, and the exporter's ExportStarted handler
 * reads it, so the printed header always reflects the last successful search. The search condition
 * is not re-read at export time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
	/// <summary>
	/// The two enums below are grouping and cost choices whose display names come from
	/// EnumDisplayName. The condition object, the result lists and the two grids are the state that
	/// search, clear and export share.
	/// </summary>
	public class J_4_2_1ViewModel : PeldeRel.Infrastructures.ViewModelBase
	{
		/// <summary>対象年月日</summary>
		private System.DateTime _targetYmd;
		/// <summary>帳票ヘッダ</summary>
		private string _report_header;
		/// <summary>金額書式</summary>
		private const string AmountFmt = "#,##0";
		/// <summary>パーセンテージ書式</summary>
		private const string PercentageFmt = "0.0%";
		#region 集計単位

		/// <summary>集計単位</summary>
		[TypeConverter(typeof(EnumDisplayNameConverter))]
		public enum enum_aggregate_unit {
			/// <summary>自社</summary>
			[EnumDisplayName("自社")]
			OwnCompany,
			/// <summary>得意先</summary>
			[EnumDisplayName("得意先")]
			Customer,
			/// <summary>部門</summary>
			[EnumDisplayName("部門")]
			Department,
			/// <summary>担当</summary>
			[EnumDisplayName("担当")]
			OwnCompanyStaff
		}
		#endregion
		#region 粗利計算

		/// <summary>粗利計算</summary>
		[TypeConverter(typeof(EnumDisplayNameConverter))]
		public enum enum_gross_profit_calc
		{
			/// <summary>案件原価</summary>
			[EnumDisplayName("案件原価")]
			ProjectSlipCost,
			/// <summary>仕入原価</summary>
			[EnumDisplayName("仕入原価")]
			PurchaseCost,
		}
		#endregion
		#region 検索系

		/// <summary>[Command] 検索コマンド</summary>
		private ViewModelCommand _searchCommand;
		/// <summary>
		/// 検索コマンド
		/// </summary>
		public ViewModelCommand SearchCommand
		{
			get
			{
				// The first read of this property does more than create the command. It also hooks
				// the condition listeners and runs an initial search, so binding the view to
				// SearchCommand is what loads the first result set.
				if (_searchCommand == null)
				{
					_searchCommand = new ViewModelCommand(new Action(() =>
					{
                  // The operation is logged on every execution, including one that is ignored
                  // below because a search is still running.
                  AddOperationLog("J_4_2_1", "Search", FormTitle + "検索");

                  // A search still in flight leaves IsBusy true, so a repeated click is dropped
                  // instead of starting an overlapping request.
                  if (!IsBusy)
						{
							SearchList();
						}
					}), new Func<bool>(IsCanExecuteSearch));
					// Listeners are registered only after the command exists, because every
					// handler calls _searchCommand.RaiseCanExecuteChanged.
					this.SetListner();
					this.SearchList();
				}
				return _searchCommand;
			}
		}
		/// <summary>
		/// 終了コマンド
		/// </summary>
		private ViewModelCommand _closeCommand;
		/// <summary>
		/// 終了コマンド
		/// </summary>
		public ViewModelCommand CloseCommand
		{
			get
			{
				return _closeCommand ?? (_closeCommand = new ViewModelCommand(new Action(() =>
				{
					CloseClick();
				})));
			}
		}
		#endregion
		/// <summary>クリアボタン操作を定義</summary>
		public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel("表示している検索条件と検索結果", "クリア");

		#region 画面変数

		/// <summary>検索条件</summary>
		private SalesDailyReportCondition _condition = new SalesDailyReportCondition();
		/// <summary>検索条件</summary>
		public SalesDailyReportCondition Condition
		{
			get { return _condition; }
			set
			{
				// Replacing the condition moves the CanExecute listeners onto the new object and
				// re-evaluates the button at once. Before the search command exists, only the
				// change notification is raised.
				if (_condition != value)
				{
					_condition = value;
					if (_searchCommand != null)
					{
						SetListner();
						_searchCommand.RaiseCanExecuteChanged();
					}
					RaisePropertyChanged("Condition");
				}
			}
		}
		/// <summary>検索結果</summary>
		private List<SalesDailyReportCondition> _resultList = new List<SalesDailyReportCondition>();
		/// <summary>検索結果最低レベル</summary>
		public List<SalesDailyReportCondition> ResultList
		{
			get { return _resultList; }
			set
			{
				if (_resultList != value)
				{
					_resultList = value;
					RaisePropertyChanged("ResultList");
				}
			}
		}
		/// <summary>画面表示用</summary>
		private List<SalesDailyReportCondition> _dspList = new List<SalesDailyReportCondition>();
		/// <summary>画面表示用</summary>
		public List<SalesDailyReportCondition> DspList
		{
			get { return _dspList; }
			set
			{
				if (_dspList != value)
				{
					_dspList = value;
					RaisePropertyChanged("DspList");
				}
			}
		}
		/// <summary>グリッド</summary>
		private XamDataGrid _dspGrid = new XamDataGrid();
		/// <summary>グリッド</summary>
		public XamDataGrid DspGrid
		{
			get
			{
				return _dspGrid;
			}
			set
			{
				if (_dspGrid == value)
				{
					return;
				}
				_dspGrid = value;
				RaisePropertyChanged("DspGrid");
			}
		}
		/// <summary>Excel出力用グリッド</summary>
		private XamDataGrid _exportGrid = new XamDataGrid();
		/// <summary>Excel出力用グリッド</summary>
		public XamDataGrid ExportGrid
		{
			get
			{
				return _exportGrid;
			}
			set
			{
				if (_exportGrid == value)
				{
					return;
				}
				_exportGrid = value;
				RaisePropertyChanged("ExportGrid");
			}
		}

		/// <summary>原価管理機能が有効かどうかを返却します</summary>
		public bool IsCostValidityControl
		{
			get
			{
				// Reads the login record stored in the window's shared properties. It is cast
				// directly, so a missing or differently typed "LoginInfo" entry fails here.
				m_login_users majorLoginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
				// Cost features need both the base validity switch and cost_function_flag equal to
				// 1. Any other flag value hides them.
				return IsValidityControl && majorLoginInfo.m_system_setting.cost_function_flag == 1;
			}
		}

		#endregion

		/// <summary>コンストラクタ</summary>
		public J_4_2_1ViewModel()
		{
			// Captured on the constructing thread, which is expected to be the UI thread.
			// Background continuations in SearchList rely on it for dialogs and list updates.
			this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
			this.Initialize();
		}

		/// <summary>初期化（オーバーライド）</summary>
		public override void Initialize()
		{
			this.IsBusy = true;
			this._targetYmd = DateTime.Today;
			// Assigns the field directly, bypassing the Condition setter. No change notification
			// or listener registration happens here; the listeners are attached later, when
			// SearchCommand is first read.
			this._condition = new SalesDailyReportCondition() {
				target_ymd_from = this._targetYmd,
				gross_profit_calc_project_slip_cost = true,
				aggregate_unit_all = true
			};
			this.IsBusy = false;
		}

      #region リスナー
      /// <summary>
      /// 検索条件のリスナー
      /// </summary>
      private void SetListner()
		{
         //Search
         var condition = new PropertyChangedEventListener(_condition);
         // Each handler re-queries CanExecute when one of these condition fields changes, so the
         // search button follows IsRegistValid as the user edits. A field not listed here does not
         // refresh the button.
         condition.RegisterHandler(() => Condition.target_ymd_from, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
         condition.RegisterHandler(() => Condition.aggregate_unit, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
         condition.RegisterHandler(() => Condition.aggregate_unit_all, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
         condition.RegisterHandler(() => Condition.aggregate_unit_supplier, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
         condition.RegisterHandler(() => Condition.aggregate_unit_department, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
         condition.RegisterHandler(() => Condition.aggregate_unit_staff, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
         condition.RegisterHandler(() => Condition.supplier_cd, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
         condition.RegisterHandler(() => Condition.department_cd, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
         condition.RegisterHandler(() => Condition.staff_cd, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });

      }
		#endregion

		#region クリアボタンクリック時

		/// <summary>クリアボタンクリック時</summary>
		/// <param name="model">クリア操作モデル</param>
		protected override void ClearClickAsync(EventDeliveryModel model)
		{
			// The base clear handling is called only when something differs from the defaults,
			// meaning the date is not today, cost is not project-slip based, a department,
			// customer or staff code is set, the whole-company flag is off, or rows are displayed.
			// Otherwise the dialog result is tested without calling the base.
			if (this._condition.target_ymd_from != this._targetYmd
			    || this._condition.gross_profit_calc_project_slip_cost == false
			    || !string.IsNullOrEmpty(this._condition.department_cd)
			    || !string.IsNullOrEmpty(this._condition.supplier_cd)
			    || !string.IsNullOrEmpty(this._condition.staff_cd)
			    || this._condition.aggregate_unit_all == false
			    || this._dspList.Count > 0)
			{
				base.ClearClickAsync(model);
			}
			if (model.DialogResult == DialogResult.Yes)
			{
				// Rebuilds the same defaults as Initialize: today, project-slip cost,
				// whole-company grouping. The condition is replaced through the property, so the
				// listeners are registered again.
				this.Condition = new SalesDailyReportCondition() {
					target_ymd_from = this._targetYmd,
					gross_profit_calc_project_slip_cost = true,
					aggregate_unit_all = true
				};
				this.RaisePropertyChanged("Condition");
				// The row count and the grid are reset together with the condition. ResultList
				// keeps the previous deserialized rows.
				this.Totalw = 0;
				this.DspList = new List<SalesDailyReportCondition>();
			}
		}

		#endregion

		#region 検索

		/// <summary>検索できるかどうか</summary>
		private bool IsCanExecuteSearch()
		{
			// Only the condition's own validity check decides whether the search button is
			// enabled.
			return Condition.IsRegistValid();
		}
		/// <summary>売上日報を検索</summary>
		protected override void SearchList()
		{
			// Validation runs on the calling thread before any request is sent. It shows its own
			// messages and stops the search on failure.
			if (!Validate_Search())
			{
				return;
			}
			SalesDailyReportServices services = new SalesDailyReportServices();

			ApiResultModel result = new ApiResultModel();
			ApiResultModel result2 = new ApiResultModel();
			
			// IsBusy is raised inside the background task, so it flips off the UI thread once the
			// task starts.
			Task resultTask = Task.Run(async() =>
			{
				IsBusy = true;
				//全件取得
				result = await services.GetSalesDailyReportAllAsync(_condition);
			});


			Task.WhenAll(resultTask).ContinueWith(resultTask2 =>
			{
				// The continuation runs on a thread-pool thread after the fetch ends. Every
				// message box and list change below goes through CurrentDispatcher.Invoke.
				if (resultTask2.IsCompleted)
				{
					// A thrown exception inside the fetch lands here. It shows E0070 and writes a
					// log entry; no status code is examined.
					if (resultTask2.IsFaulted)
					{
						CurrentDispatcher.Invoke(() =>
						{
							ShowMessage.ShowErrorMessages(MessageError.E0070);
						});
						this.Logger.Error(MethodBase.GetCurrentMethod().Name + "売上日報検索処理失敗");
					}
					else
					{
						// For status 500 and above, the generic search-failure text is always
						// followed by the API's ErrorMessage.
						if (result.StatusCode >= 500)
						{
							List<string> errMsgList = new List<string>();
							errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
							errMsgList.Add(result.ErrorMessage);
							CurrentDispatcher.Invoke(() =>
							{
								ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
							});
						}
						else if (result.StatusCode >= 400)
						{
							List<string> errMsgList = new List<string>();
							errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

							if (!string.IsNullOrEmpty(result.ErrorMessage))
							{
								errMsgList.Add(result.ErrorMessage);
							}
							else
							{
								errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
							}

							CurrentDispatcher.Invoke(() =>
							{
								ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
							});
						}
						else
						{
							// An empty JSON array means no rows. SetDspList shows the no-data
							// message and zeroes the count.
							if ("[]".Equals(result.ResponseBody))
							{
								//検索結果リストクリア
								CurrentDispatcher.Invoke(() =>
								{
									SetDspList(result);
								});
							}
							else if(result.TotalCount > CommonUtility.GetSearchCountLimit())
							{
								DialogResult ret = DialogResult.None;
								CurrentDispatcher.Invoke(() =>
								{
									ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new String[] { CommonUtility.GetSearchCountLimit().ToString() });
								});
								// Declining keeps the rows already returned, but Totalw is
								// overwritten with the limit itself instead of the displayed row
								// count. For example, with a limit of 1000 the count shows 1000.
								if (ret == DialogResult.No)
								{
									CurrentDispatcher.Invoke(() =>
									{
										SetDspList(result);
										Totalw = CommonUtility.GetSearchCountLimit();
									});
								}
								else
								{
									//対象件数が制限件数を超える場合は全件取得する
									Task resultTask3 = Task.Run(async () =>
									{

										//全件取得
										result2 = await services.GetSalesDailyReportAllAsync(_condition, 0);

									});
									Task.WhenAll(resultTask3).ContinueWith(resultTask4 =>
									{
										if (resultTask4.IsCompleted)
										{
											if (resultTask4.IsFaulted)
											{
												CurrentDispatcher.Invoke(() =>
												{
													ShowMessage.ShowErrorMessages(MessageError.E0070);
												});
											}
											else
											{
												// For status 500 and above on this second request,
												// only the generic search-failure text is shown. The
												// API's ErrorMessage is not added.
												if (result2.StatusCode >= 500)
												{
													List<string> errMsgList = new List<string>();
													errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
													CurrentDispatcher.Invoke(() =>
													{
														ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
													});
												}
												else if (result2.StatusCode >= 400)
												{
													List<string> errMsgList = new List<string>();
													errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

													if (!string.IsNullOrEmpty(result2.ErrorMessage))
													{
														errMsgList.Add(result2.ErrorMessage);
													}
													else
													{
														errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
													}

													CurrentDispatcher.Invoke(() =>
													{
														ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
													});
												}
												else
												{
													CurrentDispatcher.Invoke(() =>
													{
														SetDspList(result2);
													});

												}
											}
											// This is the only place that clears the busy flag
											// once the second request has started. It runs whether
											// that request succeeded or failed.
											IsBusy = false;
										}
									});
									// Returning here skips the IsBusy reset at the end of the
									// outer continuation, so the screen stays busy until the
									// second request finishes.
									return;
								}
							}
							else
							{
								//検索結果リスト設定
								CurrentDispatcher.Invoke(() =>
								{
									SetDspList(result);
								});
							}
						}
					}
					// Clears the busy flag for the first fetch, unless the full fetch was started.
					IsBusy = false;
				}
			});
		}

		/// <summary>Validation：検索時のチェック</summary>
		/// <returns></returns>
		private bool Validate_Search()
		{
			List<string> errMsgs = new List<string>();

			// A null condition is treated as an abnormal state and thrown, not reported as a
			// validation message.
			if (this.Condition == null)
			{
				throw new ArgumentException("異常終了が発生しました。");
			}

			// RegistValid returns every message at once. They are shown together in one dialog,
			// and any message at all blocks the search.
			errMsgs = this._condition.RegistValid();

			if (errMsgs != null && errMsgs.Count() > 0)
			{
				ShowMessage.ShowMessages(errMsgs, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}

			if (errMsgs.Count() != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>一覧設定</summary>
		/// <param name="result">API検索結果Model</param>
		private void SetDspList(ApiResultModel result)
		{
			//検索結果リストクリア
			if ("[]".Equals(result.ResponseBody))
			{
				// Returning "[]" clears the grid, resets the count and shows the no-data message
				// E0008, without touching ResultList.
				this.DspList = new List<SalesDailyReportCondition>();
				this.Totalw = 0;
				ShowMessage.ShowErrorMessages(MessageError.E0008);
			}
			else
			{
				// The full response body is deserialized into ResultList before anything is
				// checked, so ResultList holds the latest rows even when none are displayed.
				this.ResultList = JsonConvert.DeserializeObject<List<SalesDailyReportCondition>>(result.ResponseBody);
				// The row with row_type 0 carries project_count. A value of "0" there means no
				// projects, and the result is treated as empty even when other rows came back.
				var count = this.ResultList.Where(x => x.row_type == 0).FirstOrDefault();
				if (this.ResultList == null || this.ResultList.Count() <= 0 || count.project_count == "0")
				{
					this.DspList = new List<SalesDailyReportCondition>();
					ShowMessage.ShowErrorMessages(MessageError.E0008);
				}
				else
				{
					// Rows are sorted by row_type, which puts the row_type 0 row first. The report
					// header is rebuilt only on this path.
					this.DspList = this.ResultList.OrderBy(x => x.row_type).ToList();
					SetReportHeader();
				}
				// The count is the number of displayed rows, which is 0 when the no-projects case
				// above applied.
				this.Totalw=this.DspList.Count;
			}
		}

		/// <summary>帳票のヘッダ</summary>
		private void SetReportHeader()
		{
			// The date is turned into text and parsed back. If parsing fails, target_ymd keeps its
			// default value and that is what the header prints.
			DateTime.TryParse(this._condition.target_ymd_from.ToString(), out DateTime target_ymd);
			var majorLoginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
			// "&R" starts the right-hand section of an Excel page header. The line break puts the
			// date and grouping text on the next header line, while the left section comes from
			// ExportStarted.
			this._report_header = "&R" + System.Environment.NewLine;
			this._report_header += "対象日:" + target_ymd.ToString("yyyy/MM/dd");
			// Own company, customer and department are matched explicitly. Any other value,
			// including the staff unit, is labelled as staff.
			this._report_header += " 集計基準:" + (this._condition.aggregate_unit == enum_aggregate_unit.OwnCompany ? EnumDisplayName.GetName(enum_aggregate_unit.OwnCompany) : this._condition.aggregate_unit == enum_aggregate_unit.Customer ? EnumDisplayName.GetName(enum_aggregate_unit.Customer) : this._condition.aggregate_unit == enum_aggregate_unit.Department ? EnumDisplayName.GetName(enum_aggregate_unit.Department) : EnumDisplayName.GetName(enum_aggregate_unit.OwnCompanyStaff));
			// Only the name that matches the chosen unit is appended. Own-company grouping adds no
			// name.
			if (this._condition.aggregate_unit == enum_aggregate_unit.Customer)
			{
				this._report_header += " " + this._condition.supplier_name;
			}
			if (this._condition.aggregate_unit == enum_aggregate_unit.Department)
			{
				this._report_header += " " + this._condition.department_name;
			}
			if (this._condition.aggregate_unit == enum_aggregate_unit.OwnCompanyStaff)
			{
				this._report_header += " " + this._condition.staff_name;
			}

		}
		#endregion

		#region Excel出力

		/// <summary>[Command] 
		/// xaml描画完了後のイベント送信
		/// </summary>
		private ICommand _xamDataGrid_LoadedCommand;

		/// <summary>
		/// xaml描画完了後のイベント送信
		/// </summary>
		public ICommand XamDataGrid_LoadedCommand
		{
			get
			{
				if (_xamDataGrid_LoadedCommand == null)
				{
					_xamDataGrid_LoadedCommand = new RelayCommand<object>(XamDataGrid_Loaded);
				}
				return _xamDataGrid_LoadedCommand;
			}
		}

		/// <summary>
		///xaml描画完了後のイベント送信に紐づく処理（画面データグリッドの画面変数代入）
		/// </summary>
		/// <param name="obj">画面データグリッド</param>
		private void XamDataGrid_Loaded(object obj)
		{
			// The view passes its loaded display grid in through this command. The export itself
			// works on the grid given as the command parameter.
			this.DspGrid = (XamDataGrid)obj;
		}


		/// <summary>[Command] 
		/// xaml描画完了後のイベント送信
		/// </summary>
		private ICommand _xamDataGrid_LoadedCommand2;

		/// <summary>
		/// xaml描画完了後のイベント送信
		/// </summary>
		public ICommand XamDataGrid_LoadedCommand2
		{
			get
			{
				if (this._xamDataGrid_LoadedCommand2 == null)
				{
					this._xamDataGrid_LoadedCommand2 = new RelayCommand<object>(XamDataGrid_Loaded2);
				}
				return this._xamDataGrid_LoadedCommand2;
			}
		}

		/// <summary>
		///xaml描画完了後のイベント送信に紐づく処理（Excel出力用グリッドの画面変数代入）
		/// </summary>
		/// <param name="obj">Excel出力用グリッド</param>
		private void XamDataGrid_Loaded2(object obj)
		{
			// Keeps the hidden export grid that the view supplies once it has loaded.
			this.ExportGrid = (XamDataGrid)obj;
		}

		/// <summary>[Command] 
		/// Excel出力コマンド
		/// </summary>
		private ICommand _printCommand;

		/// <summary>
		/// Excel出力コマンド
		/// </summary>
		public ICommand ExportExcelCommand
		{
			get
			{
				if (_printCommand == null)
				{
					_printCommand = new PeldeRel.Infrastructures.RelayCommand<object>(ExportByExcel);
				}
				return _printCommand;
			}
		}

		/// <summary>エクセルで出力する</summary>
		/// <param name="param">出力対象グリッド</param>
		private void ExportByExcel(object param)
		{
         AddOperationLog("J_4_2_1", "Export", "売上日報Excel出力");

         XamDataGrid grid = param as XamDataGrid;
         // With no displayed rows the export stops with the no-data message, before any file
         // dialog opens.
         if (this._dspList.ToList().Count == 0)
         {
            ShowMessage.ShowErrorMessages(MessageError.E0008);
            return;
         }
         try
         {
            var dlg = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "売上日報");
            // A null dialog means no file was chosen, and nothing is written.
            if (dlg != null)
            {
               DataPresenterExcelExporter exporter = new DataPresenterExcelExporter();
               // The export grid gets its own list copy of the displayed rows, so later changes to
               // DspList do not alter what this export writes.
               grid.DataSource = this._dspList.ToList();

               // Removing the handler before adding it keeps exactly one subscription on this
               // exporter.
               exporter.ExportStarted -= Exporter_ExportStarted;
               exporter.ExportStarted += Exporter_ExportStarted;

               // The exporter writes the file first. The workbook is then loaded back from disk,
               // adjusted and saved to the same path.
               exporter.Export(grid, dlg.FileName, WorkbookFormat.Excel2007);

               string fileName = dlg.FileName;
               Workbook workbooks = Workbook.Load(fileName);
               // Renames the first sheet, and centres cell A2, which sits in the row below the
               // exported header row.
               workbooks.Sheets[0].Name = "売上日報";

               //二行目先頭セルセンタリング
               workbooks.Worksheets[0].Rows[1].Cells[0].CellFormat.Alignment = HorizontalCellAlignment.Center;

               // 書式設定
               workbooks.Worksheets[0].Columns[1].CellFormat.FormatString = AmountFmt;
               // Columns B to E get the thousands-separated amount format, and column F the
               // one-decimal percentage format. These positions rely on the column order of the
               // export grid.
               workbooks.Worksheets[0].Columns[2].CellFormat.FormatString = AmountFmt;
               workbooks.Worksheets[0].Columns[3].CellFormat.FormatString = AmountFmt;
               workbooks.Worksheets[0].Columns[4].CellFormat.FormatString = AmountFmt;
               workbooks.Worksheets[0].Columns[5].CellFormat.FormatString = PercentageFmt;

               workbooks.Save(fileName);

               DialogResult file_open_msg = DialogResult.Yes;
               
               // The user is asked whether to open the saved file. Answering yes hands the path to
               // the shell, which starts the program registered for the file type.
               file_open_msg = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036);
               if (file_open_msg == DialogResult.Yes)
               {
                  System.Diagnostics.Process.Start(dlg.FileName);//Excelファイル起動
               }
            }
         }
         catch (IOException e)
         {
            // Only IOException is caught. The system message is shown first, followed by the
            // application's own E0079 text.
            List<string> errMsg = new List<string>();
            errMsg.Add(e.Message);
            errMsg.Add(ShowMessage.GetErrorMessage(MessageError.E0079));
            ShowMessage.ShowMessages(errMsg, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
         }
		}

		/// <summary>Exporter_ExportStarted</summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
		{
			//PrintOptionsクラスを取得
			PrintOptions printOptions = e.CurrentWorksheet.PrintOptions;
			//用紙サイズをA4指定
			printOptions.PaperSize = PaperSize.A4;
			//用紙方向を既定に指定
			printOptions.Orientation = Infragistics.Documents.Excel.Orientation.Default;
			//印刷の拡大を調整
			printOptions.ScalingType = ScalingType.FitToPages;
			//横に

			printOptions.MaxPagesHorizontally = 1;
			//縦に
			printOptions.MaxPagesVertically = 0;
			//余白を設定
			printOptions.TopMargin = CmToInch(2);//上余白2
			// Margins are given in centimetres and converted to inches. For example, the 2 cm top
			// margin becomes about 0.787 inches.
			printOptions.BottomMargin = CmToInch(1);//下余白1
			printOptions.LeftMargin = CmToInch(0.5);//左余白0.5
			printOptions.RightMargin = CmToInch(0.5);//右余白0.5
			printOptions.HeaderMargin = CmToInch(0.8);//ヘッダー余白
			printOptions.FooterMargin = CmToInch(0.5);//フッター余白
			// Row 0 is the column header row. It repeats at the top of every printed page.
			printOptions.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);

			//ヘッダ
			// 左寄せ指定
			printOptions.Header = "&L&A";
			// The left header section "&L&A" prints the sheet name. The right section appended
			// here comes from the last successful search.
			printOptions.Header += _report_header;

			//フッター
			printOptions.Footer = "&R&P/&N ページ";
		}

		/// <summary>CmToInch</summary>
		/// <param name="dCm">dCm</param>
		/// <returns>double</returns>
		double CmToInch(double dCm)
		{
			// Divides by 2.54 cm per inch. For example, 0.5 cm gives about 0.197 inches.
			return (dCm / 2.54);
		}
		#endregion
	}
}

/*
 * Drives a report that totals sales or gross profit by one chosen grouping item over a month
 * range, then shows the rows in a grid, feeds a pie or column chart, and exports the grid to an
 * Excel file. Initialize fills the grouping choices and a default fiscal-year range into
 * Condition, and the first read of SearchCommand attaches change listeners to Condition and runs a
 * search at once. SearchList calls the report service on a background task and sends results
 * through the captured dispatcher to SetDspList. SetDspList fills ResultList, DspList and
 * GraphData and builds the page header text that ExportByExcel later puts on the printed sheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;

using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Newtonsoft.Json;
using Prism.Mvvm;

namespace PeldeRel.ViewModels
{
	/// <summary>
	/// 売上項目別集計レポートのViewModel
	/// </summary>
	public class J_1_6ViewModel : ViewModelBase
	{
		#region フィールド

		#region 検索条件部

		/// <summary>
		/// Default start month worked out in Initialize; the clear action both compares against it
		/// and resets to it.
		/// </summary>
		private DateTime _targetYmFrom;

		private DateTime _targetYmTo;

		/// <summary>
		/// Holds the Dictionary&lt;string, string&gt; built in Initialize, with enum values as
		/// string keys and display names as values; the selection setter and SetReportHeader cast
		/// it back to IDictionary&lt;string, string&gt;.
		/// </summary>
		private object _aggregateUnitItemList;
		private object _selectedAggregateUnitItem;

		private ProjectBasesByItemSummaryReportCondition _condition = new ProjectBasesByItemSummaryReportCondition();

		#endregion 検索条件部

		#region 明細部

		/// <summary>
		/// レポートヘッダー文字列
		/// </summary>
		private string _report_header;

		private const string AmountFmt = "#,##0";
		private const string PercentageFmt = "0%";

		/// <summary>
		/// Every row the service returned, including the 【合計】 and その他 rows; the pie chart reads その他
		/// from here.
		/// </summary>
		private List<ProjectBasesByItemSummaryReportCondition> _resultList = new List<ProjectBasesByItemSummaryReportCondition>();

		/// <summary>
		/// Rows bound to the grid and exported to Excel: ResultList minus the その他 row.
		/// </summary>
		private List<ProjectBasesByItemSummaryReportCondition> _dspList = new List<ProjectBasesByItemSummaryReportCondition>();

		/// <summary>
		/// At most 15 item rows for the chart, plus the その他 row when the pie chart is chosen.
		/// </summary>
		private List<ProjectBasesByItemSummaryReportCondition> _graphData = new List<ProjectBasesByItemSummaryReportCondition>();

		/// <summary>
		/// Held as Visibility enum names, so the view binds strings such as "Collapsed" or
		/// "Visible".
		/// </summary>
		private string _graphColumnVisibility = Visibility.Collapsed.ToString();

		private string _graphCircleVisibility = Visibility.Collapsed.ToString();

		#endregion 明細部

		#region コマンド

		private ViewModelCommand _searchCommand;

		private ViewModelCommand _closeCommand;

		//データグリッドのExcel出力
		ICommand _reportCommand;

		#endregion コマンド

		#endregion フィールド

		/// <summary>
		/// クリア確認メッセージのパラメータ
		/// </summary>
		public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

		#region コンストラクタ

		public J_1_6ViewModel()
		{
			// Captures the dispatcher of the constructing thread; SearchList continuations run on
			// pool threads and use it to reach the UI.
			CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
			Initialize();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Initialize()
		{
			IsBusy = true;
			m_login_users user = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // Keys are the enum values as strings ("1" to "9"). The first four names come from the
            // user's system settings, the rest from the enum display names.
            // SelectedAggregateUnitItem and SetReportHeader look entries up by key.
            Dictionary<string, string> aggregateUnitItemList = new Dictionary<string, string>
            {
                { ((int)enum_aggregate_unit_item.AggregateType1).ToString(), user.m_system_setting.slip_header_aggregate_name1 },
                { ((int)enum_aggregate_unit_item.AggregateType2).ToString(), user.m_system_setting.slip_header_aggregate_name2 },
                { ((int)enum_aggregate_unit_item.AggregateType3).ToString(), user.m_system_setting.slip_header_aggregate_name3 },
                { ((int)enum_aggregate_unit_item.AggregateType4).ToString(), user.m_system_setting.slip_header_aggregate_name4 },
                { ((int)enum_aggregate_unit_item.Customer).ToString(), enum_aggregate_unit_item.Customer.GetName() },
                { ((int)enum_aggregate_unit_item.Department).ToString(), enum_aggregate_unit_item.Department.GetName() },
                { ((int)enum_aggregate_unit_item.OwnCompanyStaff).ToString(), enum_aggregate_unit_item.OwnCompanyStaff.GetName() },
                { ((int)enum_aggregate_unit_item.Variety).ToString(), enum_aggregate_unit_item.Variety.GetName() },
                { ((int)enum_aggregate_unit_item.Product).ToString(), enum_aggregate_unit_item.Product.GetName() },
            };
            // 集計単位項目リスト
            AggregateUnitItemList = aggregateUnitItemList;

			//検索条件日付Fromは会計年度の開始月（売掛締月の翌月）、Toはその11か月後とする。
			//開始月が今月より後の場合、前年を基準とする
			int iMonth;
			string strBaseDate;
			// Start month is the month after the closing month, so 12 or a null closing month both
			// give 1. Example: closing month 3 gives 4; if today is in February, 4 is later than
			// 2, so April of last year is used and the range runs to March of this year.
			if (user.m_own_company.receivable_cclosing_month == 12) iMonth = 1;
			else iMonth = (user.m_own_company.receivable_cclosing_month ?? 0) + 1;
			if (iMonth <= DateTime.Now.Month) strBaseDate = DateTime.Now.Year + "/" + iMonth + "/" + "01";
			else strBaseDate = DateTime.Now.AddYears(-1).Year + "/" + iMonth + "/" + "01";

			// The date is built as a "year/month/01" string and parsed, so the start is always the
			// first of the month.
			_targetYmFrom = DateTime.Parse(strBaseDate);
			_targetYmTo = _targetYmFrom.AddMonths(11);

			// Replacing Condition through the property rewires the listeners and re-raises
			// CanExecute once the search command exists.
			Condition = new PeldeRel.Models.ProjectBasesByItemSummaryReportCondition
			{
				target_ym_from = _targetYmFrom,
				target_ym_to = _targetYmTo,
				aggregate_unit_sales = true,
				graph_type_circle = true
			};

			// A boxed int, not a KeyValuePair, so the setter looks up key "1" and sets
			// h_aggregate_item to 1.
			SelectedAggregateUnitItem = 1;

			IsBusy = false;
		}

		#endregion コンストラクタ

		#region ビューモデルのコマンド {get;}

		/// <summary>
		/// 閉じるボタンクリック
		/// </summary>
		public ViewModelCommand CloseCommand
		{
			get
			{
				if (_closeCommand == null)
				{
					_closeCommand = new ViewModelCommand(() =>
					{
						//閉じるボタンをクリック
						CloseClick();
					});
				}
				return _closeCommand;
			}
		}

		/// <summary>
		/// 検索ボタンクリックイベント
		/// </summary>
		public ViewModelCommand SearchCommand
		{
			get
			{
				// Reading this getter for the first time has side effects: it creates the command,
				// attaches listeners to the current Condition and runs a search straight away.
				if (_searchCommand == null)
				{
					_searchCommand = new ViewModelCommand(() =>
					{
						AddOperationLog("J_1_6", "Search", this.FormTitle + "検索");

						//検索
						if (!IsBusy) SearchList();
					}, IsCanExecuteSearch);
					SetListner();
					SearchList();
				}
				return _searchCommand;
			}
		}

		public ICommand ExportExcelCommand
		{
			get
			{
				if (_reportCommand == null)
				{
					// The Excel command takes the grid as its parameter, so the view must pass its
					// XamDataGrid.
					this._reportCommand = new RelayCommand<object>(ExportByExcel);
				}
				return this._reportCommand;
			}
		}

		#endregion ビューモデルのコマンド {get;}

		#region 検索条件部

		/// <summary>
		/// 検索条件クラス {get; set;}
		/// </summary>
		public ProjectBasesByItemSummaryReportCondition Condition
		{
			get { return _condition; }
			set
			{
				// A new Condition object gets fresh listeners. Before the search command exists,
				// the SearchCommand getter does the wiring instead.
				if (_condition == value)
					return;

				_condition = value;
				if (_searchCommand != null)
				{
					SetListner();
					_searchCommand.RaiseCanExecuteChanged();
				}
				RaisePropertyChanged();
			}
		}


		public object AggregateUnitItemList
		{
			get { return _aggregateUnitItemList; }
			set
			{
				if (_aggregateUnitItemList == value)
					return;
				_aggregateUnitItemList = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// 利益項目の権限があるかどうか		
		/// </summary>
		public bool IsValidityCostItemPermission
		{
			get
			{
				m_login_users user = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
				// True only for permission values 1 (Use) or 2 (ReferenceOnly); any other value,
				// including 0, hides the profit-related items.
				return (user.cost_item_permission == (int)enum_cost_item_permission.Use || user.cost_item_permission == (int)enum_cost_item_permission.ReferenceOnly);
			}
		}
		#endregion 検索条件部

		#region 明細部

		public List<ProjectBasesByItemSummaryReportCondition> ResultList
		{
			get { return _resultList; }
			set
			{
				if (_resultList == value)
					return;

				_resultList = value;
				RaisePropertyChanged();
			}
		}

		public List<ProjectBasesByItemSummaryReportCondition> DspList
		{
			get { return _dspList; }
			set
			{
				if (_dspList == value)
					return;

				_dspList = value;
				RaisePropertyChanged();
			}
		}

		#endregion 明細部

		// グラフのバインド用
		public List<ProjectBasesByItemSummaryReportCondition> GraphData
		{
			get { return _graphData; }
			set
			{
				if (_graphData == value)
					return;

				_graphData = value;
				RaisePropertyChanged();
			}
		}
		// グラフ棒のVisivilityのバインド用
		public string GraphColumnVisibility
		{
			get { return _graphColumnVisibility; }
			set
			{
				if (_graphColumnVisibility == value)
					return;
				_graphColumnVisibility = value;
				RaisePropertyChanged();
			}
		}
		// グラフ円のVisivilityのバインド用
		public string GraphCircleVisibility
		{
			get { return _graphCircleVisibility; }
			set
			{
				if (_graphCircleVisibility == value)
					return;
				_graphCircleVisibility = value;
				RaisePropertyChanged();
			}
		}


		/// <summary>
		/// データ更新通知リスナー
		/// </summary>
		private void SetListner()
		{
			// Only changes to target_ym_from, target_ym_to and aggregate_unit_sales re-evaluate
			// IsCanExecuteSearch; other Condition properties do not. The listener is bound to the
			// object held in _condition when this runs.
			PropertyChangedEventListener propertyChangedEventListener = new PropertyChangedEventListener(_condition);
			propertyChangedEventListener.RegisterHandler(() => Condition.target_ym_from, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
			propertyChangedEventListener.RegisterHandler(() => Condition.target_ym_to, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
			propertyChangedEventListener.RegisterHandler(() => Condition.aggregate_unit_sales, (s, e) => { _searchCommand.RaiseCanExecuteChanged(); });
		}

		/// <summary>
		/// クリアボタン押下
		/// </summary>
		protected override void ClearClickAsync(EventDeliveryModel model)
		{
			// Only the year and month are compared with the defaults. If a parse fails, the value
			// is DateTime.MinValue and counts as changed. The base clear action runs only when
			// some condition differs from its default or rows are shown; otherwise model keeps
			// whatever DialogResult it already had.
			DateTime.TryParse(_condition.target_ym_from.ToString(), out DateTime ms_from);
			DateTime.TryParse(_condition.target_ym_to.ToString(), out DateTime ms_to);
			//メッセージ表示を初期状態から変更が無い場合はDIALOGを表示しない
			if (ms_from.ToString("yyyyMM") != _targetYmFrom.ToString("yyyyMM")
				|| ms_to.ToString("yyyyMM") != _targetYmTo.ToString("yyyyMM")
				|| !_condition.aggregate_unit_sales
				|| !_condition.graph_type_circle
				|| _condition.h_aggregate_item != 1
				|| _dspList.Count > 0
				) base.ClearClickAsync(model);

			// On Yes, restores the same defaults Initialize sets, using the stored range rather
			// than recomputing it from today's date.
			if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
			{
				Condition = new PeldeRel.Models.ProjectBasesByItemSummaryReportCondition
				{
					target_ym_from = _targetYmFrom,
					target_ym_to = _targetYmTo,
					aggregate_unit_sales = true,
					graph_type_circle = true
				};

				SelectedAggregateUnitItem = 1;

				RaisePropertyChanged("Condition");

				Totalw = 0;

				// グラフ部初期化
				GraphCircleVisibility = Visibility.Collapsed.ToString();
				GraphColumnVisibility = Visibility.Collapsed.ToString();

				DspList = new List<ProjectBasesByItemSummaryReportCondition>();
			}
		}

		/// <summary>
		/// 検索ボタンのCanExecuteデリゲートメソッド
		/// 検索条件の整合チェック
		/// </summary>
		private bool IsCanExecuteSearch()
		{
			// Enables the search button from the condition's own validity check; SearchList runs
			// the message-producing RegistValid again before calling the service.
			return Condition.IsRegistValid();
		}

		public object SelectedAggregateUnitItem
		{
			get { return _selectedAggregateUnitItem; }
			set
			{
				// This is reference equality on object, so a boxed int passed again is never equal
				// and the lookup reruns.
				if (_selectedAggregateUnitItem == value)
					return;

				// The item is cleared first, so an unmatched or unparsable value leaves
				// h_aggregate_item null.
				_condition.h_aggregate_item = null;

				if (value != null)
				{
					var type = value.GetType();
					// Branch for a pair picked in the view: the pair is stored as is and its key
					// is parsed into the condition.
					if (typeof(KeyValuePair<string, string>) == type)
					{
						_selectedAggregateUnitItem = value;
						if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
						{
							int parsed;
							if (int.TryParse(((KeyValuePair<string, string>)value).Key, out parsed))
							{
								_condition.h_aggregate_item = parsed;
							}
						}
					}
					else
					{
                        // Branch for a raw key such as the int 1 from Initialize: the matching
                        // dictionary entry is found by string key and stored as a new pair.
                        _selectedAggregateUnitItem = 1;

                        IEnumerable<KeyValuePair<string, string>> selectedItems = ((IDictionary<string, string>)AggregateUnitItemList).Where(x => x.Key.Equals(value.ToString()));
						if (selectedItems != null)
						{
							KeyValuePair<string, string> ret = selectedItems.FirstOrDefault();

							_selectedAggregateUnitItem = new KeyValuePair<string, string>(ret.Key, ret.Value);
							_condition.h_aggregate_item = int.Parse(ret.Key);
						}
					}
				}

				RaisePropertyChanged();
			}
		}

		#region 検索処理

		/// <summary>
		/// 検索.非同期
		/// </summary>
		protected override void SearchList()
		{
			// Invalid conditions stop here after Validate_Search has shown its messages, so no
			// service call is made.
			if (!Validate_Search())
			{
				return;
			}

			var services = new ProjectBasesByItemSummaryReportService();

			var result = new ApiResultModel();
			var result2 = new ApiResultModel();
			// result and result2 are captured by the lambdas and read by the continuations after
			// the awaited calls assign them.
			Task task_api = Task.Run(async () =>
			{
				IsBusy = true;
				result = await services.GetProjectBasesByItemSummaryReportAllAsync(_condition);
			});

			// Runs on a pool thread once the fetch ends. IsCompleted is always true inside
			// ContinueWith, so the checks go: fault, status 500 and up, status 400 and up, empty
			// JSON array, then the count limit.
			Task.WhenAll(task_api).ContinueWith(resultTask =>
			{
				if (resultTask.IsCompleted)
				{
					if (resultTask.IsFaulted)
					{
						CurrentDispatcher.Invoke(new Action(() =>
						{
							ShowMessage.ShowErrorMessages(MessageError.E0070, null);
						}));
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "売上項目別集計レポート検索処理失敗");
					}
					//サーバエラー
					else if (result.StatusCode >= 500)
					{
						// A server error shows the generic search failure together with the
						// server's message.
						List<string> errMsgList = new List<string>();
						errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
						errMsgList.Add(result.ErrorMessage);

						CurrentDispatcher.Invoke(new Action(() =>
						{
							ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK,
													System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
						}));
					}
					//クライアントエラー
					else if (result.StatusCode >= 400)
					{
						// A client error falls back to E0070 when the response carries no error
						// message.
						List<string> errMsgList = new List<string>();
						errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
						if (!String.IsNullOrEmpty(result.ErrorMessage))
						{
							errMsgList.Add(result.ErrorMessage);
						}
						else
						{
							errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
						}
						CurrentDispatcher.Invoke(new Action(() =>
						{
							ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
						}));
					}
					//データなし
					else if ("[]".Equals(result.ResponseBody))
					{
						CurrentDispatcher.Invoke(new Action(() => { SetDspList(result); }));
					}
					else
					{
						//取得データが最大表示件数を超える場合、超えた分を省略して表示
						if (result.TotalCount > CommonUtility.GetSearchCountLimit())
						{
                            // Invoke is synchronous, so ret holds the user's answer before the
                            // next line checks it.
                            System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
							CurrentDispatcher.Invoke(new Action(() =>
								ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() })));

							// On No, the first result is shown and Totalw is set to the limit
							// value. This branch calls SetDspList directly, not through the
							// dispatcher.
							if (ret == System.Windows.Forms.DialogResult.No)
							{
							SetDspList(result);
							Totalw = CommonUtility.GetSearchCountLimit();
							}
                            else
                            {
                                // Any answer other than No fetches again with an extra argument of
                                // 0 and shows that second result instead.
                                var search = Task.Run(async () =>
                                   {
                                       result2 = await services.GetProjectBasesByItemSummaryReportAllAsync(_condition, 0);
                                   });
                                Task.WhenAll(search).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            CurrentDispatcher.Invoke(new Action(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                                            }));
                                        }
                                        //サーバエラー
                                        else if (result2.StatusCode >= 500)
                                        {
                                            // Unlike the first fetch, this server-error path shows
                                            // only the generic message, not result2.ErrorMessage.
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

                                            CurrentDispatcher.Invoke(new Action(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK,
                                                                        System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        //クライアントエラー
                                        else if (result2.StatusCode >= 400)
                                        {
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                            if (!String.IsNullOrEmpty(result2.ErrorMessage))
                                            {
                                                errMsgList.Add(result2.ErrorMessage);
                                            }
                                            else
                                            {
                                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                            }
                                            CurrentDispatcher.Invoke(new Action(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        else
                                        {
                                            CurrentDispatcher.Invoke(new Action(() => { SetDspList(result2); }));
                                        }

                                        // Cleared here because the outer handler returns before
                                        // its own reset once this second fetch starts.
                                        IsBusy = false;
                                    }
                                });
                                return;
                            }
						}
                        else
                        {
                                CurrentDispatcher.Invoke(new Action(() => { SetDspList(result); }));
                        }
					}

					// This reset is skipped once the second fetch is started, so IsBusy stays
					// set until result2 arrives.
					IsBusy = false;
				}
			});
		}

		#endregion 検索処理

		#region リスト表示メソッド

		/// <summary>
		/// 実施条件チェック
		/// </summary>
		private bool Validate_Search()
		{
			// Throws instead of returning false when Condition is null; otherwise RegistValid's
			// messages decide the result.
			List<string> errMsgList = new List<string>();
			if (Condition == null)
			{
				//異常終了処理
				throw new ArgumentException("異常終了が発生しました。");
			}
			else
			{
				//整合性チェック
				errMsgList = _condition.RegistValid();
			}

			if (errMsgList != null && errMsgList.Count() > 0)
			{
				ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}

			// Any message blocks the search; an empty list lets it continue.
			if (errMsgList.Count() != 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 検索結果リストを表示リストにマージする
		/// </summary>
		private void SetDspList(ApiResultModel result)
		{
			// A literal "[]" body clears the grid, hides both charts, sets Totalw to 0 and shows
			// the no-data error.
			if ("[]".Equals(result.ResponseBody))
			{
                ResultList = new List<ProjectBasesByItemSummaryReportCondition>();
				DspList = new List<ProjectBasesByItemSummaryReportCondition>();
				GraphCircleVisibility = Visibility.Collapsed.ToString();
				GraphColumnVisibility = Visibility.Collapsed.ToString();
				Totalw = 0;
				ShowMessage.ShowErrorMessages(MessageError.E0008);
			}
			else
			{
				// Deserializing may give null or an empty list; both are handled the same as "[]".
				ResultList = JsonConvert.DeserializeObject<List<ProjectBasesByItemSummaryReportCondition>>(result.ResponseBody);

				if (ResultList == null || ResultList.Count() <= 0)
				{
					DspList = new List<ProjectBasesByItemSummaryReportCondition>();
					GraphCircleVisibility = Visibility.Collapsed.ToString();
					GraphColumnVisibility = Visibility.Collapsed.ToString();
					Totalw = 0;
					ShowMessage.ShowErrorMessages(MessageError.E0008);
					return;
				}

				// その他 is kept out of the grid. Totalw counts the remaining rows except 【合計】, so 10
				// items plus the total row give 10.
				DspList = ResultList.Where(x => x.aggregate_item != "その他").ToList();
				Totalw = DspList.Where(x => x.aggregate_item != "【合計】").Count();

				// One row left after removing その他 is treated as no data: the grid is emptied and
				// the error is shown.
				if (DspList.Count == 1)
				{
					// グラフ部初期化
					GraphCircleVisibility = Visibility.Collapsed.ToString();
					GraphColumnVisibility = Visibility.Collapsed.ToString();

					DspList = new List<ProjectBasesByItemSummaryReportCondition>();
					Totalw = 0;
					ShowMessage.ShowErrorMessages(MessageError.E0008);
					return;
				}

				// Pie chart: the first 15 item rows, skipping both the total and その他, with the その他
				// row from ResultList appended last. Example: 20 items give 15 slices plus その他.
				if (_condition.graph_type_circle)
				{
					GraphCircleVisibility = Visibility.Visible.ToString();
					GraphColumnVisibility = Visibility.Collapsed.ToString();
					// 合計・その他を除いた先頭15件を取得する
					List<ProjectBasesByItemSummaryReportCondition> tmpGraphData = ResultList.Where(x => x.aggregate_item != "【合計】" && x.aggregate_item != "その他").Take(15).ToList();

					// その他項目を末尾に追加する

					ProjectBasesByItemSummaryReportCondition tmpSonota = ResultList.Where(x => x.aggregate_item == "その他").FirstOrDefault();

					// FirstOrDefault gives null when no その他 row exists, and that null is still
					// added to the list.
					tmpGraphData.Add(tmpSonota);

					GraphData = tmpGraphData;

					this.RaisePropertyChanged("SetDspList");
				}
				else
				{
					GraphCircleVisibility = Visibility.Collapsed.ToString();
					GraphColumnVisibility = Visibility.Visible.ToString();
					// Column chart: the first 15 rows without the total. その他 is not removed here,
					// so it can appear in its place in the result order.
					GraphData = ResultList.Where(x => x.aggregate_item != "【合計】").Take(15).ToList();
				}

				// エクセル出力用にレポートヘッダ作るとき再度変換が必要なので変数化しておく
				SetReportHeader();
			}
		}

		/// <summary>
		/// レポートヘッダーのセット
		/// </summary>
		private void SetReportHeader()
		{
			DateTime.TryParse(_condition.target_ym_from.ToString(), out DateTime ms_from);
			DateTime.TryParse(_condition.target_ym_to.ToString(), out DateTime ms_to);
			m_login_users user = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

			// Excel header codes: "&R" starts the right-hand section, followed by a line break,
			// the period, the aggregate value and the grouping name. Exporter_ExportStarted adds
			// this after its left-hand section.
			_report_header = "&R" + Environment.NewLine;
			_report_header += "期間:" + ms_from.ToString("yyyy/MM") + " ～ " + ms_to.ToString("yyyy/MM");
				_report_header += " 集計値:";

			// Only Sales and GrossProfit add a name; any other value leaves the aggregate value
			// label empty.
			switch (_condition.aggregate_unit)
			{
				case enum_aggregate_unit.Sales:
					_report_header += enum_aggregate_unit.Sales.GetName();
					break;
				case enum_aggregate_unit.GrossProfit:
					_report_header += enum_aggregate_unit.GrossProfit.GetName();
					break;
			}

			// The grouping name is looked up by the numeric item turned back into its string key,
			// for example 5 gives "5" and the customer label.
			IEnumerable<KeyValuePair<string, string>> selectedItems = ((IDictionary<string, string>)AggregateUnitItemList).Where(x => x.Key.Equals(_condition.h_aggregate_item.ToString()));
			_report_header += " 集計項目:" + selectedItems.FirstOrDefault().Value;
		}
		#endregion リスト表示メソッド

		/// <summary>
		/// Excel出力
		/// </summary>
		/// <param name="param"></param>
		private void ExportByExcel(object param)
		{
			AddOperationLog("J_1_6", "Export", "売上項目別集計レポートExcel出力");
			// Cast with as, so any other parameter leaves grid null.
			XamDataGrid grid = param as XamDataGrid;

			// 0件であれば出力しない
			if (_dspList.ToList().Count == 0)
			{
				ShowMessage.ShowErrorMessages(MessageError.E0008);
				return;
			}

			try
			{
				// Nothing is exported when the service returns no dialog.
				var dialog = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "売上項目別集計レポート");
				if (dialog != null)
				{
					DataPresenterExcelExporter exporter = new DataPresenterExcelExporter();
					// Exports a copy of the displayed rows, not whatever the grid is showing at
					// that moment.
					grid.DataSource = _dspList.ToList();

					// Removing before adding keeps the handler to one subscription, so the header
					// is set only once per export.
					exporter.ExportStarted -= Exporter_ExportStarted;
					exporter.ExportStarted += Exporter_ExportStarted;

					exporter.Export(grid, dialog.FileName, WorkbookFormat.Excel2007);

					string nfile = dialog.FileName;
					// The exported file is reopened to rename the first sheet and set number
					// formats, then saved over itself. Columns 2 to 4 (zero-based) get thousands
					// separators, for example 1234567 shows as 1,234,567.
					Workbook wbbook = Workbook.Load(nfile);
					//シート名の変更処理---
					wbbook.Sheets[0].Name = "売上項目別集計レポート";
					//-----------------------
					//数値およびパーセント列を表示形式指定処理---------------------
					wbbook.Worksheets[0].Columns[2].CellFormat.FormatString = AmountFmt;
					wbbook.Worksheets[0].Columns[3].CellFormat.FormatString = AmountFmt;
					wbbook.Worksheets[0].Columns[4].CellFormat.FormatString = AmountFmt;
					// Column 5 uses the "0%" format, so a stored 0.256 shows as 26%.
					wbbook.Worksheets[0].Columns[5].CellFormat.FormatString = PercentageFmt;
					//-----------------------------------------------------
					wbbook.Save(nfile);

					// The saved file is opened only if the user answers Yes to the follow-up
					// question.
					if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036) == System.Windows.Forms.DialogResult.Yes)
					{
						System.Diagnostics.Process.Start(dialog.FileName);
					}
				}
			}
			catch (IOException ex)
			{
				// Only IOException is caught; its text is shown together with E0079. Other
				// exceptions go up to the caller.
				List<string> errMsgList = new List<string>();
				errMsgList.Add(ex.Message);
				errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0079));
				ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK,
									   System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Excel出力のレポートヘッダー設定
		/// </summary>
		private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
		{
			// Runs once the export starts and sets up printing: A4 portrait, scaled to one page
			// wide.
			PrintOptions po = e.CurrentWorksheet.PrintOptions;
			po.PaperSize = PaperSize.A4;
			po.Orientation = Orientation.Portrait;
			po.ScalingType = ScalingType.FitToPages;
			po.MaxPagesHorizontally = 1;
			po.MaxPagesVertically = 0;	// 縦は無制限に出力させる。

			// PrintOptions takes inches, so each centimetre value is converted; the 2.0 cm top
			// margin becomes about 0.787 in.
			po.TopMargin = CmToInch(2.0);
			po.BottomMargin = CmToInch(1.0);
			po.LeftMargin = CmToInch(0.5);
			po.RightMargin = CmToInch(0.5);
			po.HeaderMargin = CmToInch(0.8);
			po.FooterMargin = CmToInch(0.5);

			// ヘッダー行の印刷を各ページに繰り返します
			// 見出し行は 1 行目のみです
			po.RowsToRepeatAtTop = new RepeatTitleRange(0, 0);
			// カスタムヘッダーを設定します
			po.Header = "&L&A";
			// "&L&A" puts the sheet name on the left, then the stored header adds the right-hand
			// section. This header is only rebuilt when SetDspList shows data.
			po.Header += _report_header;
			// "&P/&N" prints the current page over the total page count, aligned right.
			po.Footer = "&R&P/&N ページ";
		}

		/// <summary>
		/// cmをインチに変換する
		/// </summary>
		private double CmToInch(double dCm)
		{
			// 2.54 cm per inch, so 1.0 gives about 0.394 and 0.5 gives about 0.197.
			return dCm / 2.54;
		}

		/// <summary>
		/// 集計項目の列挙型
		/// </summary>
		[TypeConverter(typeof(EnumDisplayNameConverter))]
		public enum enum_aggregate_unit_item
		{
			/// <summary>
			/// The numeric values double as the dictionary keys built in Initialize, so renumbering
			/// them changes which names are stored and looked up.
			/// </summary>
			[EnumDisplayName("集計区分1")]
			AggregateType1 = 1,
			[EnumDisplayName("集計区分2")]
			AggregateType2 = 2,
			[EnumDisplayName("集計区分3")]
			AggregateType3 = 3,
			[EnumDisplayName("集計区分4")]
			AggregateType4 = 4,
			[EnumDisplayName("得意先")]
			Customer = 5,
			[EnumDisplayName("部門")]
			Department = 6,
			[EnumDisplayName("自社担当者")]
			OwnCompanyStaff = 7,
			[EnumDisplayName("品種")]
			Variety = 8,
			[EnumDisplayName("商品")]
			Product = 9,
		}

		/// <summary>
		/// グラフ種別の列挙型
		/// </summary>
		[TypeConverter(typeof(EnumDisplayNameConverter))]
		public enum enum_graph_type
		{
			[EnumDisplayName("円")]
			Circle = 1,
			[EnumDisplayName("棒")]
			Column = 2,
		}

		[TypeConverter(typeof(EnumDisplayNameConverter))]
		public enum enum_aggregate_unit
		{
			/// <summary>
			/// Read by SetReportHeader to name the aggregate value in the printed header.
			/// </summary>
			[EnumDisplayName("売上")]
			Sales = 1,
			[EnumDisplayName("粗利")]
			GrossProfit = 2,
		}

		/// <summary>
		/// 原価項目の権限（1：使用可、2：参照のみ）
		/// </summary>
		public enum enum_cost_item_permission
		{
			/// <summary>
			/// Compared with the user's cost_item_permission in IsValidityCostItemPermission; both
			/// values grant access.
			/// </summary>
			Use = 1,
			ReferenceOnly = 2,
		}
	}
}

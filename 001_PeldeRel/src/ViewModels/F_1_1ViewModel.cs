/*
 * Loads cost-detail rows for a list of project bases, shows them in a grid dialog with checkboxes,
 * and returns the checked rows when the dialog closes with OK. The constructor that takes the list
 * stores it, captures the current dispatcher and calls Initialize, which starts the search and
 * prepares the default return model. The search runs on a worker task, and its continuation reads
 * the status code, shows any messages through the dispatcher, and can ask the user to run a second
 * query when the count is over the search limit. SetOrderCostItemList turns the JSON body into
 * DspList and attaches listeners, so each check change re-evaluates whether the OK command can
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
   public class F_1_1ViewModel : DialogViewModelBase
   {  
        /// <summary>
        /// Last non-null row set from the grid; stays null until a row is first selected.
        /// </summary>
        object _currentRow = null;

        /// <summary>
        /// Reads and writes the base ReturnModel, so the value set in Initialize is the one the
        /// dialog hands back.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }
		private List<t_project_bases> _Project_Bases;

        public F_1_1ViewModel()
        {
            
        }

        /// <summary>
        /// The dispatcher must be captured here, on the constructing thread, because the search
        /// continuation runs off that thread and shows its message boxes through it. The
        /// parameterless constructor does not start a search.
        /// </summary>
        public F_1_1ViewModel(List<t_project_bases> t_project_bases)
        {
			CurrentDispatcher = Dispatcher.CurrentDispatcher;
			_Project_Bases = t_project_bases;
            this.Initialize();
        }

        public override void Initialize()
        {
            try
            {
                // SearchList only starts the task and returns, so the return model below is set
                // before any rows arrive.
                this.SearchList(_Project_Bases);

                // Default result until DialogClose fills DataClass: BeforeData with the Update
                // processing flag.
                _returnModel = new CommonPageDataCollection() { ReturnCode = (int?)PageChangeEnum.BeforeData, ProcessingFlag = (int?)DbProcessingFlagEnum.Update };
                base.Initialize();
            }
            catch (Exception ex)
            {
                // Errors are only logged; the dialog stays open with whatever list it has.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        protected void SetListener()
        {
            if(DspList != null && DspList.Count() > 0)
            {
                // validationの対象になるModelにEventを登録
                foreach (var model in DspList)
                {
                    // 値が変更となったときに
                    new PropertyChangedEventListener(model)
                    {
                        // isCheckedのイベントを登録
                        {
                            () => model.IsChecked,
                            (s, e) =>
                            {
                                // Runs on every IsChecked change of any listed row, so the OK
                                // button follows the selection without polling.
                                _execCommand.RaiseCanExecuteChanged();
                            }
                        },
                    };
                }
            }
        }

        #region DataGridでのチェックボタンを制御するプロパティ
        public List<ProjectSlipCostDetailsOrderF11> DspList
        {
            get { return _dspList; }
            set
            {
                // Compares references, so only assigning a different list instance raises
                // PropertyChanged; changing rows inside the list does not.
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion
        public object CurrentRow
        {
            get { return _currentRow; }
            set
            {
                // A null assignment is ignored, so the previous row stays current.
                if (value != null)
                {
                    _currentRow = value;

                    // Expects the grid to pass an Infragistics DataRecord.
                    var rowData = _currentRow as DataRecord;
                    int selectIndex = rowData.DataItemIndex;

                    //validation以外で使用しているため
                    //ここで変更通知
                    RaisePropertyChanged();
                }
            }
        }

        private ListenerCommand<SystemSettingEnum.ReturnType> _execCommand;
        private List<ProjectSlipCostDetailsOrderF11> _dspList = new List<ProjectSlipCostDetailsOrderF11>();
        public ListenerCommand<SystemSettingEnum.ReturnType> ExecCommand
        {
            get
            {
                if (_execCommand == null)
                {
                    // Created on first access: executing calls DialogClose, and IsCanExecuteCheck
                    // decides whether it is enabled.
                    _execCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(DialogClose, IsCanExecuteCheck);
                }

                return _execCommand;
            }
        }

        
        // 実行ボタンの「可」と「不可」の判定
        private new bool IsCanExecuteCheck()
        {
            // True when at least one row is checked; an empty list gives false.
            return DspList.Where(x => x.IsChecked).Count() > 0;
        }

		#region 検索
		private void SearchList(List<t_project_bases> t_Project_Bases)
		{
			ProjectSlipCostCondition condition = new ProjectSlipCostCondition();
			condition.t_project_bases = t_Project_Bases;
            //集計区分 売上計上日ベース（2）
            condition.gross_profit_calc_kubun = (byte)GrossProfitCalcKubunEnum.Uriagekei;
            //発注データ作成済のみ (0)
            condition.product_order_data_flag = (byte)OrderDataFlagCostItemTypeEnum.Like0;
            //確定のみ（1）
            condition.product_purchase_flag = (byte)ProductPurchaseFlagEnum.Kakutei;


            ProjectSlipCostDetailsServices services = new ProjectSlipCostDetailsServices();

			ApiResultModel result = new ApiResultModel();
			ApiResultModel result2 = new ApiResultModel();
			// The result is captured by the closure and is read only in the continuation, after
			// the task has finished.
			Task task = Task.Run(async () =>
			{
				IsBusy = true;
				result = await services.GetDetailesAsync(condition);
			});
			// Waiting on a single task just waits for that task; the continuation runs on the
			// thread pool, so every message box goes through CurrentDispatcher.Invoke.
			Task.WhenAll(task).ContinueWith(resultTask =>
			{
				if (resultTask.IsCompleted)
				{
					// Faulted means GetDetailesAsync threw; HTTP errors arrive as status codes in
					// the else branch.
					if (resultTask.IsFaulted)
					{
						CurrentDispatcher.Invoke(() => { ShowMessage.ShowErrorMessages(MessageError.E0070); });
						//案件情報伝票(原価明細)取得失敗
						Logger.Error(MethodBase.GetCurrentMethod().Name + " " + "案件情報伝票(原価明細)取得失敗");
					}
					else
					{
						if (result.StatusCode >= 500)
						{
							List<string> errMsgList = new List<string>();
							// 検索
							errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
							errMsgList.Add(result.ErrorMessage);
							CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); });
						}
						else if (result.StatusCode >= 400 && result.StatusCode < 500)
						{
							List<string> errMsgList = new List<string>();
							// 検索
							errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

							// Uses the server message when there is one, otherwise the generic
							// E0070 text.
							if (!string.IsNullOrEmpty(result.ErrorMessage))
							{
								errMsgList.Add(result.ErrorMessage);
							}
							else
							{
								errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
							}
							CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); });
						}
						else if (result.TotalCount == 0 || "[]".Equals(result.ResponseBody))
						{
							SetOrderCostItemList(result);
							if (result.TotalCount == 0)
							{
								CurrentDispatcher.Invoke(() => { ShowMessage.ShowErrorMessages(MessageError.E0008); });
							}
                            IsBusy = false;
                            return;
						}
						else
						{
							DialogResult ret = DialogResult.None;

							// When the count is within the limit, ret stays None and the first
							// result is loaded as is. For example, with a limit of 5000 and a
							// TotalCount of 5001 the question is shown, and answering No still
							// loads the first result.
							if (result.TotalCount > CommonUtility.GetSearchCountLimit())
							{
								// 件数（{0}件）が上限（5000件）を超えました。
								CurrentDispatcher.Invoke(() => ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString()));
							}

							if (ret == DialogResult.None || ret == DialogResult.No)
							{
								SetOrderCostItemList(result);
                                IsBusy = false;
                                return;
                            }
							else
							{
								// 検索処理を5000件で行う
								Task task2 = Task.Run(async () =>
								{
									IsBusy = true;
									// The second query is the same condition with an extra
									// argument of 0; its result replaces the list only when the
									// status is below 400.
									result2 = await services.GetDetailesAsync(condition,0);
								});
								Task.WhenAll(task2).ContinueWith(resultTask2 =>
								{
									if (resultTask2.IsCompleted)
									{
										if (resultTask2.IsFaulted)
										{
											CurrentDispatcher.Invoke(() => { ShowMessage.ShowErrorMessages(MessageError.E0070); });
										}
										else
										{
											if (result2.StatusCode >= 500)
											{
												List<string> errMsgList = new List<string>();
												// 検索
												errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
												CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); });
											}
											else if (result2.StatusCode >= 400 && result2.StatusCode < 500)
											{
												List<string> errMsgList = new List<string>();
												// 検索
												errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

												if (!string.IsNullOrEmpty(result2.ErrorMessage))
												{
													errMsgList.Add(result2.ErrorMessage);
												}
												else
												{
													errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
												}
												CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); });
											}
											else
											{
												
												SetOrderCostItemList(result2);
											}
										}
									}

                                    // Runs after every branch of the second query, including a
                                    // fault.
                                    IsBusy = false;
                                });
								return;
							}
						}
					}
				}

                // Skipped once the inner search is started; the reload clears IsBusy when it
                // finishes.
                IsBusy = false;
            });
		}
		#endregion
    
		private void SetOrderCostItemList(ApiResultModel result)
		{
			// A "[]" body skips deserializing; Total and the listeners are left as they were.
			if ("[]".Equals(result.ResponseBody))
			{
				DspList = new List<ProjectSlipCostDetailsOrderF11>(); 
			}
			else
			{
				// Total counts rows after the order_flag filter. For example, 10 rows returned
				// with 3 having order_flag 1 gives "7".
				DspList = JsonConvert.DeserializeObject<List<ProjectSlipCostDetailsOrderF11>>(result.ResponseBody);
				// 発注フラグが0のデータのみ表示する
				DspList = DspList.Where(x => x.order_flag == 0).ToList();
				// 件数
				Total = DspList.Count.ToString();

				// Listeners are attached to the filtered list's rows, the same instances
				// DialogClose later reads.
				SetListener();

				// OK buttonの活性化
				ExecCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// OK with nothing checked shows E0003 and returns without closing; any other parameter
		/// closes directly.
		/// </summary>
		public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
			if(param == SystemSettingEnum.ReturnType.OK)
			{
				if (DspList.Where(x => x.IsChecked).Count() == 0)
				{
					// 対象を選択してください。
					ShowMessage.ShowErrorMessages(MessageError.E0003, "対象");
					return;
				}
            
			    // The return payload is a new list that holds the checked row objects themselves.
			    ReturnModel.DataClass = DspList.Where(x => x.IsChecked).ToList();
			}

			base.DialogClose(param);
        }

        // 全行チェック押下時
        public override void CheckOn()
        {
			if (DspList != null && DspList.Count > 0)
			{
				// ToList forces the lazy Select to run, so the IsChecked assignments take effect;
				// the returned values are thrown away.
				DspList.Select(x => { x.IsChecked = true; return x.IsChecked; }).ToList();
				DspList = _dspList;
			}
		}

		// 全行チェック外押下時
		public override void CheckOff()
		{
			if (DspList != null && DspList.Count > 0)
			{
				// The same forced Select clears every row; each row's listener then re-evaluates
				// the OK command.
				DspList.Select(x => { x.IsChecked = false; return x.IsChecked; }).ToList();
			}
		}
	}
}

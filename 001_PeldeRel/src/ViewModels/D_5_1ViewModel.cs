/*
 * View model for a billing screen that searches billing records by a condition, lets the user
 * check result rows, and prints a chosen total-billing report for the checked rows before
 * recording their issue date. Search and execution are Livet commands whose enabled state is
 * re-checked through property listeners: the condition's three date fields drive SearchCommand,
 * and each row's IsChecked drives ExecutionCommand. The search runs on a worker task, and its
 * continuation fills DspList, so every dialog raised there goes through the dispatcher captured in
 * the constructor. Execution opens a form-selection sub-screen and then a preview; only when the
 * preview returns code 5 does it open the print tab and post today's date as the issue date for
 * the checked summaries. IsBusy is set while searching or saving, and the continuations clear it.
 */
using Infragistics;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Screen state lives in _condition (the search input), _dspList (the result rows) and Totalw
    /// (the hit count). Clearing and searching replace these objects instead of editing them, so
    /// listeners have to be attached again to each new instance.
    /// </summary>
    public class D_5_1ViewModel : ViewModelBase
    {
        #region Filed
        /// <summary>
        /// Assigned only through CurrentRow, which ignores null and casts the value to an
        /// Infragistics DataRecord.
        /// </summary>
        public object _currentRow;
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _closeCommand;
        private ViewModelCommand _executionCommand;
        /// <summary>
        /// Created inline because the constructor calls Initialize, and its SetListener attaches to
        /// this instance. When a new object is assigned through Condition, SetListener has to run
        /// again, as ClearClickAsync does.
        /// </summary>
        private BillingIssuingOneCondition _condition = new BillingIssuingOneCondition();

        /// <summary>
        /// Condition handed to the supplier code and name box; Initialize sets it.
        /// </summary>
        private m_suppliersCondition _conditionForSupplierCodeNameBox;

        /// <summary>
        /// Backing list for DspList. RegistExeSuppliers, SaveBillingIssue, CheckOn and CheckOff
        /// read this field directly, so they act on whatever list the last search or clear
        /// assigned.
        /// </summary>
        private List<BillingIssuingOne> _dspList = new List<BillingIssuingOne>();
        
        #endregion

        public D_5_1ViewModel()
        {
            // Captured on the constructing thread so that search and save continuations, which run
            // off that thread, can show dialogs through Invoke.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            Initialize();
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public override void Initialize()
        {
            IsBusy = true;
            #region 検索設定
            this._dspList = new List<BillingIssuingOne>();
            // Hooks the date fields of the current _condition so that SearchCommand's enabled
            // state is re-evaluated as the user edits them.
            SetListener();
            #endregion

            #region 取引先コード・取引先名 設定
            //コード・名称BOXの区分をセット
            ConditionForSupplierCodeNameBox = new m_suppliersCondition
            {
                c_closing_type = 2
            };
            #endregion


            // Initialize runs synchronously from the constructor, so the busy flag is released
            // before the screen is first shown.
            IsBusy = false;


            IsBusy = false;
        }

        #region CommandButton Action
        /// <summary>
        /// 初期設定
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        //Loadは何もせず、通常のMVVMと同じ
                        //画面表示のタイミングで何回でも呼ばれてしまうので。。。
                        if (this.IsBusy) { } // 何もしない;

                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 検索ボタン押下
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // The log entry is written before the IsBusy check, so a click during a
                        // running search is still logged but otherwise ignored.
                        AddOperationLog("D_5_1", "Search", FormTitle + "検索");

                        if (IsBusy == false)
                        {
                            //lostfocusのエラー検知
                            if (this.LostFocusSearchingList.Count() != 0)
                            {
                                // Any entry left in LostFocusSearchingList blocks the search. All
                                // entries are joined with commas into the E0054 message (two
                                // entries A and B give "A,B") and the command returns without
                                // calling the service.
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", this.LostFocusSearchingList.ToArray()), "" }));
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            // Returns at once; the rows arrive later through task continuations
                            // that set DspList and Totalw.
                            SearchBillingIssuingOneList();
                        }
                    }
                    , this.IsCanSearchExcution);
                }
                return _searchCommand;
            }
        }

        private bool IsCanSearchExcution()
        {
            // Search is enabled only while the condition reports itself valid. SetListener
            // triggers this re-check when billing_closing_date, sales_date_from or sales_date_to
            // changes.
            return this.Condition.IsRegistValid();
        }

        /// <summary>
        /// 実行ボタン押下
        /// </summary>
        public ViewModelCommand ExecutionCommand
        {
            get
            {
                if (_executionCommand == null)
                {
                    _executionCommand = new ViewModelCommand(() =>
                    {
                        // Like search, the log entry comes before the busy check, so it is written
                        // even when the click does nothing.
                        AddOperationLog("D_5_1", "Exec", FormTitle + "実行");
                        if (this.IsBusy == false)
                        {
                            // exe対象の存在確認
                            if (this.DspList == null || this.DspList.Count() == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            // 検索条件入力済み && 指定検索条件に該当する取引先存在 && exe対象 有り
                            List<int?> exeIdList = this.DspList
                                .Where(x => x.IsChecked == true)
                                .Select(x => x.id)
                                .ToList();
                            // Both an empty or null list and a list with no checked rows end in
                            // the same E0003 message. exeIdList only serves to require at least
                            // one checked row; RegistExeSuppliers builds its own list from
                            // t_billing_summaries_id.
                            if (exeIdList.Count == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            // プレビュー起動
                            RegistExeSuppliers(exeIdList);
                        }

                    }, this.IsCanExecuteExcution);
                }
                return _executionCommand;
            }
        }

        private bool IsCanExecuteExcution()
        {
            // Enabled only when at least one row is checked. Each search attaches a listener to
            // every row, so ticking or unticking a box re-runs this check.
            bool ret = false;
            if (this.DspList == null || this.DspList.Count == 0)
            {
                return ret;
            }
            if (this.DspList.Where(x => x.IsChecked == true).Count() > 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // Closing is always allowed, whether or not a search is running.
                        CloseClick();
                    }, () => { return true; });
                }
                return _closeCommand;
            }
        }

        #endregion CommandButton Action

        /// <summary>
        /// 検索条件("_condition")にリスナー設定
        /// ※検索条件に変更があった場合「SearchCommand」が押下可能かどうか検査するために
        /// </summary>
        private void SetListener()
        {
            // The listener is bound to this particular condition object, so a condition assigned
            // later gets no notifications until SetListener runs for it.
            var listener = new PropertyChangedEventListener(_condition);
            listener.RegisterHandler(() => _condition.billing_closing_date,
                (s, e) =>
                {
                    _searchCommand.RaiseCanExecuteChanged();

                });
            listener.RegisterHandler(() => _condition.sales_date_from,
                (s, e) =>
                {
                    _searchCommand.RaiseCanExecuteChanged();
                });
            listener.RegisterHandler(() => _condition.sales_date_to,
                (s, e) =>
                {
                    _searchCommand.RaiseCanExecuteChanged();
                });
        }

        /// <summary>
        /// クリア処理
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The confirmation dialog is raised through the base only when at least one of the
            // five condition fields holds a value. The reset below then depends on
            // model.DialogResult being Yes.
            if(this.Condition!= null)
            {
                if (_condition.billing_closing_date.HasValue
                    || _condition.sales_date_from.HasValue
                    || _condition.sales_date_to.HasValue
                    || _condition.t_project_base_id.HasValue
                    || _condition.m_supplier_id.HasValue)
                {
                    // クリア確認ダイアログ表示
                    base.ClearClickAsync(model);
                }
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                // A fresh condition object replaces the old one, so SetListener must run again;
                // without it, date edits would no longer refresh SearchCommand.
                this.Condition = new BillingIssuingOneCondition();
                SetListener();
                this.RaisePropertyChanged("ClearClickAsync");
                this._searchCommand.RaiseCanExecuteChanged();

                // Resetting Totalw and DspList empties the count and the grid, and
                // ExecutionCommand is re-queried so it disables now that no rows remain.
                this.Totalw = 0;
                DspList = new List<BillingIssuingOne>();
                this._executionCommand.RaiseCanExecuteChanged();

            }
        }

        /// <summary>
        /// 対象の請求データの一覧を取得
        /// </summary>
        private void SearchBillingIssuingOneList()
        {
            // Two result holders are kept because a search above the display limit can be followed
            // by a second request.
            var services = new BillingIssuingOneServices();
            var result = new ApiResultModel();
            var result2 = new ApiResultModel();

            IsBusy = true;
            // The first request passes null as the second argument; the re-query further down
            // passes 0.
            var task = Task.Run(async () =>
            {
                result = await services.GetBillingIssuingOneListAsync(this._condition, null);
            });

            // The continuation runs off the UI thread, so its dialogs are marshalled with
            // CurrentDispatcher.Invoke. IsBusy is cleared at the end of this continuation on every
            // path except the re-query, which clears it in its own continuation.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                this._executionCommand.RaiseCanExecuteChanged();

                // Success needs a task that finished without a fault and a status below 400. A
                // faulted task shows E0070, and any other outcome goes to ShowErrorMessage.
                if (resultTask.IsCompleted && !resultTask.IsFaulted && result.StatusCode < 400)
                {

                    // Example: with a limit of 1000 and a TotalCount of 1500, Q0018 is asked with
                    // 1000 filled in. Answering No keeps the first response and sets Totalw to
                    // 1000; any other answer re-queries and sets Totalw to 1500.
                    if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        DialogResult ret = DialogResult.None;
                        // ret is read after Invoke returns, because Invoke waits until the
                        // question dialog closes on the UI thread.
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                        });

                        if (ret == DialogResult.No)
                        {
                            // 表示制限件数以上　且つ　検索条件を満たせていない場合
                            // 表示制限件数超過メッセージを表示し、指定件数分を表示
                            DspList = JsonConvert.DeserializeObject<List<BillingIssuingOne>>(result.ResponseBody);
                            // Re-queried as soon as the list is replaced, so the execute button
                            // reflects the new rows before any row is ticked.
                            this._executionCommand.RaiseCanExecuteChanged();
                            if (this.DspList != null
                                && this.DspList.Count() > 0)
                            {
                                foreach (BillingIssuingOne model in this.DspList)
                                {
                                    // Each row gets its own listener on IsChecked so that checking
                                    // a row re-queries ExecutionCommand. The same block is
                                    // repeated for the re-query path and the within-limit path.
                                    new PropertyChangedEventListener(model)
                                        .RegisterHandler(() => model.IsChecked,
                                        (s, e) =>
                                        {
                                            this._executionCommand.RaiseCanExecuteChanged();
                                        });
                                }
                            }
                            // Totalw shows the limit here, not the server's total, because only
                            // the first response is displayed.
                            Totalw = CommonUtility.GetSearchCountLimit();
                            this.IsBusy = false;
                            return;
                        }
                        // 再検索処理
                        var task2 = Task.Run(async () =>
                        {
                            // Second request with 0 as the second argument, made when the user did
                            // not answer No to the limit question.
                            result2 = await services.GetBillingIssuingOneListAsync(this._condition, 0);
                        });

                        Task.WhenAll(task2).ContinueWith(resultTask2 =>
                        {
                            // The same success rule as the first request applies: finished, not
                            // faulted, and a status below 400.
                            if (resultTask2.IsCompleted && !resultTask2.IsFaulted && result2.StatusCode < 400)
                            {
                                DspList = JsonConvert.DeserializeObject<List<BillingIssuingOne>>(result2.ResponseBody);
                                this._executionCommand.RaiseCanExecuteChanged();
                                if (this.DspList != null
                                    && this.DspList.Count() > 0)
                                {
                                    foreach (BillingIssuingOne model in DspList)
                                    {
                                        new PropertyChangedEventListener(model)
                                            .RegisterHandler(() => model.IsChecked,
                                            (s, e) =>
                                            {
                                                this._executionCommand.RaiseCanExecuteChanged();
                                            });
                                    }
                                }
                                // Totalw takes the total reported by the second response.
                                Totalw = result2.TotalCount;
                            }
                            else if (resultTask2.IsFaulted)
                            {
                                this.CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                });
                            }
                            else
                            {
                                ShowErrorMessage(result2);
                            }
                            // The re-query path releases IsBusy here, since the outer continuation
                            // returned early.
                            this.IsBusy = false;
                        });
                        // Returning here keeps the outer continuation from clearing IsBusy while
                        // the re-query is still running.
                        return;
                    }
                    else
                    {
                        // Within the limit, the first response is shown directly and no question
                        // is asked.
                        DspList = JsonConvert.DeserializeObject<List<BillingIssuingOne>>(result.ResponseBody);
                        this._executionCommand.RaiseCanExecuteChanged();
                        if (this.DspList != null
                            && this.DspList.Count() > 0)
                        {
                            foreach (BillingIssuingOne model in this.DspList)
                            {
                                new PropertyChangedEventListener(model)
                                    .RegisterHandler(() => model.IsChecked,
                                    (s, e) =>
                                    {
                                        this._executionCommand.RaiseCanExecuteChanged();
                                    });
                            }
                        }
                        Totalw = result.TotalCount;
                        // Zero hits still replace the grid with the deserialized list and set
                        // Totalw to 0 before E0008 is shown.
                        if (result.TotalCount == 0)
                        {
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                            });
                        }
                    }

                }
                else if (resultTask.IsFaulted)
                {
                    this.CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                    });
                }
                else
                {
                    ShowErrorMessage(result);
                }
                this.IsBusy = false;
            });

        }

        /// <summary>
        /// エラーメッセージ表示
        /// </summary>
        /// <param name="result"></param>
        private void ShowErrorMessage(ApiResultModel result)
        {
            // Status 500 and above shows E0033 for 検索, followed by the server's message as
            // received.
            if (result.StatusCode >= 500)
            {
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                errMsgList.Add(result.ErrorMessage);
                this.CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                });
            }
            else if (result.StatusCode >= 400)
            {
                // Status 400 to 499 shows the same header, with E0070's text in place of the
                // server message when the server sent none. A status below 400 reaches neither
                // branch and shows nothing.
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
                this.CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                });
            }
        }

        /// <summary>
        /// 実行し、プレビュー起動
        /// </summary>
        /// <param name="exeIdList"></param>
        private void RegistExeSuppliers(List<int?> exeIdList)
        {
            // The selection view model is disposed when this block ends, which is after the
            // preview, print tab and save steps that run inside it.
            using (var vm = new Z_9_2ViewModel())
            {
                // The tabs are built from PrintForm, and the preselected key "1" is
                // TotalBillingStandard's numeric value, so the standard report starts selected.
                vm.FormTabList = EnumHelper.ToCollection<PrintForm>(false);
                vm.SelectedForm = new KeyValuePair<string, string>("1", EnumDisplayName.GetName(PrintForm.TotalBillingStandard));

                //サブ画面表示
                this.Messenger.Raise(new TransitionMessage(vm, "SelectCommand"));
                // Only ReturnCode 0 from the sub-screen goes on to report selection; any other
                // code skips the preview entirely.
                if (vm.ReturnModel.ReturnCode == 0)
                {
                    if (vm.SelectedForm == null)
                    {
                        return;
                    }
                    // The key holds the enum's numeric value as text, so Enum.Parse turns "2" into
                    // TotalBillingDetail. A number that names no member still parses and then
                    // falls to the default case below.
                    PrintForm selectedForm = (PrintForm)System.Enum.Parse(typeof(PrintForm), ((KeyValuePair<string, string>)vm.SelectedForm).Key);

                    ReportTypes reportType;
                    // Maps the chosen form to the report type the preview needs: 1 gives the F_1
                    // standard report and 2 gives the F_2 detail report.
                    switch (selectedForm)
                    {

                        case PrintForm.TotalBillingStandard:
                            reportType = ReportTypes.F_1TotalBillingSlipStandardReport;
                            break;

                        case PrintForm.TotalBillingDetail:
                            reportType = ReportTypes.F_2TotalBillingSlipDetailReport;
                            break;

                        default:
                            // Any other form value leaves without opening a preview.
                            return;
                    }

                    // プレビュー起動
                    var idList = new List<int>(this._dspList
                        .Where(x => x.IsChecked)
                        .Select(s => s.t_billing_summaries_id)
                        );


                    // Only the detail report runs isDetailDisplayCheck on the chosen summaries. A
                    // false result shows a warning, but the preview still opens afterwards.
                    if (selectedForm == PrintForm.TotalBillingDetail)
                    {
                        if (!isDetailDisplayCheck(idList))
                        {
                            // 非表示行メッセージを出力
                            ShowMessage.ShowWarnMessages(MessageError.E9999, new string[] { "非表示設定の行が存在するため\r\n明細の合計と合計金額に差異が発生します。\r\n明細右端の『表示』を確認してください。" }, MessageBoxDefaultButton.Button1);
                        }
                    }

                    // The preview receives the report type and the t_billing_summaries_id values
                    // of the checked rows, with this view model as the third argument.
                    var previewVm = new Z_6_1ViewModel(reportType, idList, this, null); // パラメータなし
                    this.Messenger.Raise(new TransitionMessage(previewVm, "PreviewCommand"));
                    if (previewVm.ReturnModel.ReturnCode == 5)      //5:プレビュー画面の「出力ボタン」押下
                    {
                        // 帳票印刷
                        // vmのパラメータに選択帳票が入っている。それを表示・出力の切り分けに使用する。
                        var window = new Z_6_2Window()
                        {
                            DataContext = new Z_6_2ViewModel(previewVm)
                        };
                        // The print tab gets a view model built from the preview's view model.
                        // SaveBillingIssue then stamps today's date on the rows that are checked
                        // at that moment.
                        this.OpenTabWithParam("Z_6_2", window, false, null, "");
                        // 帳票出力したら、請求書の発行フラグを更新 
                        SaveBillingIssue();
                    }
                }

            }
            this.IsBusy = false;
        }

        /// <summary>
        /// Returns true only when the server answers 200 for the id list, and false for any other
        /// status it returns. An exception, such as a fault surfacing through WaitAll, is logged
        /// and also gives true.
        /// </summary>
        private bool isDetailDisplayCheck(List<int> idList)
        {
            try
            {
            var services = new BillingSummaryServices();
            var result = new ApiResultModel();

                var task = Task.Run(async () =>
            {
                    result = await services.GetDetailDisplayCheck(idList);
            });

                // WaitAll with a timeout returns false when the time runs out instead of throwing,
                // so the code goes on to read result as it stands.
                Task.WaitAll(new System.Threading.Tasks.Task[] { task }, 20000); // 20秒の間応答なし=>API側との通信エラーとして処理;


                if (result.StatusCode == 200)
                {
                    return true;
                }
                else
                { 
                    // 非表示設定行が存在する。
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Logs the method name with the stack trace appended directly, with no separator
                // between them.
                this.Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
            return true;
        }
        /// <summary>
        /// 請求書発行日を更新
        /// </summary>
        public void SaveBillingIssue()
        {
            // In the 404 branch this list is still the empty one created here, so only the
            // server's message is shown.
            List<string> errMsgList = new List<string>();

            // Set before the request is posted and cleared by the continuation at its end.
            IsBusy = true;

            var services = new BillingIssuingServices();
            var result = new ApiResultModel();

            // 請求書発行日を更新するデータをBillingIssueOneに格納
            List<BillingIssuingOne> checkedBillingList = this._dspList.Where(x => x.IsChecked == true).ToList();

            // 請求書発行日を更新するデータを"t_billing_summaries"作成
            List<t_billing_summaries> billingSummaries = new List<t_billing_summaries>();
            int i = 0;
            // The date is turned into text and parsed back, so each billing_issue_date is today at
            // midnight, for example 2024/05/01 becomes that day at 00:00.
            string Today = DateTime.Today.ToString("yyyy/MM/dd");

            // One t_billing_summaries entry is added per checked row, carrying only the id and the
            // issue date; i is the index of the entry just added.
            foreach (BillingIssuingOne checkedBillingResult in checkedBillingList)
            {
                billingSummaries.Add(new t_billing_summaries());
                billingSummaries[i].id = checkedBillingResult.t_billing_summaries_id; // id
                // 請求書発行年月日
                billingSummaries[i].billing_issue_date = DateTime.Parse(Today);
                i++;
            }
            // The post runs on a worker task, and the continuation below reports the outcome
            // through the dispatcher.
            var task = Task.Run(async () =>
            {
                result = await services.PostBillingIssueFlagAsync(billingSummaries);
            });

            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    // A faulted post shows E0070. A non-faulted one is judged by its status code
                    // below.
                    if (resultTask.IsFaulted)
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                        this.IsBusy = false;
                    }
                    else
                    {
                        // The branches are tested in order, so 404 is caught before the general
                        // 400 branch. Status 503 shows E0033 with "503登録" and the server message;
                        // status 422 shows E0033 with "422 " and the server message or E0070's
                        // text.
                        if (result.StatusCode >= 500) // 500エラー
                        {
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + "登録" })); // e0033 データの保存ができませんでした
                            errMsgList.Add(result.ErrorMessage);
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode == 404) // データ無し
                        {
                            // A 404 without a server message shows E0067; with a message, that
                            // message is shown alone.
                            if (string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                this.CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1); // e0067 処理できるデータがありませんでした。
                                });
                            }
                            else
                            {
                                errMsgList.Add(result.ErrorMessage);
                                this.CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                });
                            }
                        }
                        else if (result.StatusCode >= 400) // 400エラー
                        {
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + " " })); // e0033 データの保存ができませんでした
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            // A status below 400 counts as success and shows nothing.
                            this.CurrentDispatcher.Invoke(() =>
                            {
                            });
                        }
                    }
                }
                // Reached by every branch of the continuation, so the busy flag is released
                // whatever the outcome of the post.
                this.IsBusy = false;
            });
        }

        public override void CheckOn()
        {
            if (this._dspList != null && this._dspList.Count > 0)
            {
                // Select is lazy, so ToList is what actually runs the assignment on every row; ret
                // only holds the assigned values.
                var ret = this._dspList.Select(
                    x => x.IsChecked = true).ToList();
                this.DspList = this._dspList;
            }
        }

        public override void CheckOff()
        {
            if (this._dspList != null && this._dspList.Count > 0)
            {
                // The same ToList trick clears IsChecked on every row. Each row's own listener
                // re-queries ExecutionCommand as its flag changes.
                var ret = this._dspList.Select(
                    x => x.IsChecked = false).ToList();
            }
        }

        #region PropertyChanged
        public BillingIssuingOneCondition Condition
        {
            get { return _condition; }
            set
            {
                // The objects are compared by reference, so notification fires only when a
                // different condition object is assigned.
                if (_condition != value)
                {
                    _condition = value;
                    this.RaisePropertyChanged("Condition");
                }
            }
        }

        public List<BillingIssuingOne> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                // The lists are compared by reference, so assigning the same list instance raises
                // no notification.
                if (_dspList != value)
                {
                    _dspList = value;
                    this.RaisePropertyChanged("DspList");
                }
            }
        }

        /// <summary>
        /// Holds the two strings passed to EventDeliveryModel, set once and exposed read-only.
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel("表示している検索条件と検索結果", "クリア");

        public object CurrentRow
        {
            get { return _currentRow; }
            set
            {
                // Null is ignored and the previous row is kept. A non-null value must be an
                // Infragistics DataRecord, or the cast below throws InvalidCastException.
                if (value != null)
                {
                    // CurrentRowにデータがセットされるタイミング
                    // RaisePropertyChangedのタイミングのため、ここで制御する
                    _currentRow = value;
                    int tt = ((Infragistics.Windows.DataPresenter.DataRecord)_currentRow).DataItemIndex;
                    this.RaisePropertyChanged("CurrentRow");
                }
            }
        }

        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get { return _conditionForSupplierCodeNameBox; }
            set
            {
                // Assigning the object already held returns early without a notification.
                if (_conditionForSupplierCodeNameBox == value)
                {
                    return;
                }
                _conditionForSupplierCodeNameBox = value;
                this.RaisePropertyChanged("ConditionForSupplierCodeNameBox");
            }
        }
        #endregion PropertyChanged

        /// <summary>
        /// 出力帳票
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PrintForm : int
        {
            /// <summary>
            /// The numeric values 1 and 2 are the keys the sub-screen hands back as text for
            /// Enum.Parse. The display name is what is paired with the key in the default
            /// SelectedForm.
            /// </summary>
            [EnumDisplayName("合計請求書")]
            TotalBillingStandard = 1,
            [EnumDisplayName("合計請求書（詳細）")]
            TotalBillingDetail = 2,
        }
    }
}

/*
 * Drives a screen that searches payment-issuing rows by closing month, closing day, supplier and
 * supplier type, lists them with check boxes, and prints a payment notice for the checked rows. A
 * search runs on a background task through PaymentIssuingServices; if the hit count passes the
 * search-count limit and the user agrees, a second full fetch replaces the first.
 * SetPaymentIssuing puts the results into DspList and hooks each row's IsChecked, so the Output
 * command's enabled state follows the check boxes. Output opens a form-select dialog and then a
 * preview dialog; on the preview's success code it opens a preview tab and posts today's issue
 * date for the checked rows. The shared _condition object holds the criteria: the closing month
 * and day properties and the two supplier-type flags write into it, and its listener re-checks
 * whether Search may run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using static PeldeRel.Service.SupplierServices;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;
using System.Windows.Forms;
using static PeldeRel.Enums.ClosingEnum;
using System.ComponentModel;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public class G_5_1ViewModel : ViewModelBase
    {
        #region "Initialize"

        /// <summary>
        ///　印刷フォーム
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PrintForm
        {
            /// <summary>
            /// 支払通知書
            /// </summary>
            [EnumDisplayName("支払通知書")]
            TotalPaymentStandard =1,
            /// <summary>
            /// 支払通知書（詳細）
            /// </summary>
            [EnumDisplayName("支払通知書（詳細）")]
            TotalPaymentDetail=2

        }
        /// <summary>
        /// Captures the dispatcher of the creating thread before Initialize runs, because
        /// Initialize hands it to the closing-date service, and every background continuation in
        /// this class shows its message boxes through CurrentDispatcher.Invoke.
        /// </summary>
        public G_5_1ViewModel()
        {
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }
        /// <summary>
        /// Backing field for CurrentRow; the property setter is the only shown code that writes it.
        /// </summary>
        public object _currentRow;
        /// <summary>
        /// Filled by the background load in Initialize and null until that finishes; ClosingDays
        /// falls back to an empty dictionary while it is null.
        /// </summary>
        public ClosingDateGroup ClosingDateGroup;

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            // Stays true until the closing-date load below ends; the finally block clears it on
            // success and on failure alike.
            this.IsBusy = true;
            SetListener();
            // Assigned through the property, so the bound supplier code-name box is notified of
            // the new filter object.
            this.ConditionForSupplierCodeNameBox = new m_suppliersCondition()
            {
                s_closing_type = 1
            };
            // Runs the load off the calling thread, so the constructor returns at once. A failure
            // is only logged, which leaves ClosingDateGroup null and the closing-day list empty.
            Task.Run(async () =>
            {
                try
                {
                    var service = new SupplierServices();
                    ClosingDateGroup = await service.GetClosingDateGroup(this.CurrentDispatcher);
                    // These notifications make bindings re-read ClosingDateGroup and ClosingDays,
                    // which is built from it. The third is raised by a string name.
                    RaisePropertyChanged(nameof(ClosingDateGroup));
                    RaisePropertyChanged(nameof(ClosingDays));
                    RaisePropertyChanged("IsEnabledSupplierClosingDate");
                }
                catch (Exception e)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + e.StackTrace);
                }
                finally
                {
                    this.IsBusy = false;
                }
            });
        }

        private Livet.Commands.ViewModelCommand _loadedCommand;
        private Livet.Commands.ViewModelCommand _searchCommand;
        private Livet.Commands.ViewModelCommand _closeCommand;
        private Livet.Commands.ViewModelCommand _outputCommand;
        private bool _isSupplierTypeContinuation = false;
        private bool _isSupplierTypeGlimpse = false;
        private m_suppliersCondition _conditionForSupplierCodeNameBox;
        private PaymentIssuingCondition _condition = new PaymentIssuingCondition();
        private List<PaymentIssuing> _dspList = new List<PaymentIssuing>();
        private bool _isEnableSearch = true;
        private bool _isEnableOutput = true;
        private ClosingDate? _selectedClosingDay;

        /// <summary>
        /// Holds the two text fragments (the displayed search conditions and results, and clear)
        /// that are given to EventDeliveryModel.
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new string[] { ("表示している検索条件と検索結果"), ("クリア") });
        /// <summary>
        /// Loadedコマンド
        /// </summary>
        public Livet.Commands.ViewModelCommand LoadedCommand
        {
            get
            {
                // Each command is created once on first access of its getter and reused after
                // that.
                if (_loadedCommand == null)
                    _loadedCommand = new Livet.Commands.ViewModelCommand(
                        () =>
                        {
                            // Both paths return, so this command does nothing whether or not the
                            // view model is busy.
                            if (this.IsBusy == true) { return; }
                            return;
                        });
                return _loadedCommand;
            }
        }
        /// <summary>
        /// 検索コマンド
        /// </summary>
        public Livet.Commands.ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        // The operation log entry is written before the busy check, so a click
                        // made during a running search is logged too.
                        AddOperationLog("G_5_1", "Search", this.FormTitle + "検索");
                        if (this.IsBusy == true) { return; }
                        // LostFocusSearchingList comes from the base class. Its entries are joined
                        // with commas into one E0054 message, and any entry stops the search.
                        var errorColumList = this.LostFocusSearchingList;

                        // 入力チェック
                        if (errorColumList.Count() != 0)
                        {
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, string.Join(",", this.LostFocusSearchingList.ToArray()), ""));
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // Returns as soon as the background request starts; the result is handled
                        // in that method's continuation.
                        SearchPaymentIssuing();
                    },IsCanExecuteSearch);
                return _searchCommand;
            }
        }
        /// <summary>
        /// 出力コマンド
        /// </summary>
        public Livet.Commands.ViewModelCommand OutputCommand
        {
            get
            {
                if (_outputCommand == null)
                    _outputCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        // Logged before the busy check, the same as Search.
                        AddOperationLog("G_5_1", "Output", this.FormTitle + "出力");
                        if (this.IsBusy == true) { return; }
                        // 該当データ無しの場合はエラーを表示
                        if (this.DspList == null || this.DspList.Count() == 0)
                        {
                            // The same E0003 message covers both an empty result list and a list
                            // with no checked row.
                            ShowMessage.ShowErrorMessages(MessageError.E0003, "実行対象", MessageBoxDefaultButton.Button1);
                            return;
                        }
                        // Collects the id of each checked row; the count check below needs at
                        // least one to go on.
                        List<int?> selectedIds = DspList.Where(x => x.IsChecked).Select(x => x.id).ToList();
                        if (selectedIds.Count == 0)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0003, "実行対象", MessageBoxDefaultButton.Button1);
                            return;
                        }
                        DispFormSelectDialog(selectedIds);
                    }, IsCanExecuteOutput );
                return _outputCommand;
            }
        }
        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public Livet.Commands.ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new Livet.Commands.ViewModelCommand(
                        () =>
                        {
                            CloseClick();
                        });
                return _closeCommand;
            }
        }

        /// <summary>
        /// バインディング用のイベントリスナー
        /// </summary>
        private void SetListener()
        {
            // The listener is tied to the current _condition instance and is not stored. It
            // re-checks Search when payment_closing_date changes, and ClearClickAsync calls this
            // again after it replaces Condition, because a new instance has no handler.
            new PropertyChangedEventListener(_condition)
                .RegisterHandler(() => _condition.payment_closing_date, (s, e) =>
                {
                    _searchCommand.RaiseCanExecuteChanged();
                });
        }

        private bool IsCanExecuteSearch()
        {
            // Search is enabled only when the condition object's own IsRegistValid check passes.
            return (this.Condition.IsRegistValid());
        }

        /// <summary>
        /// Output is enabled only when the list has at least one checked row. SetPaymentIssuing,
        /// the per-row IsChecked listeners and ClearClickAsync re-evaluate it.
        /// </summary>
        private bool IsCanExecuteOutput() {
            if(this.DspList == null || DspList.Count==0) {
                return false;
            }

            if(DspList.Where(x => x.IsChecked).Count() == 0) {
                return false;
            }
            return true;
        }
        #endregion

        #region "Search"
        /// <summary>
        /// Makes a first request with the current condition. If the total count passes the limit,
        /// it asks whether to fetch everything; Yes starts a second request whose continuation ends
        /// the busy state, and No keeps the first, cut-down result.
        /// </summary>
        private void SearchPaymentIssuing()
        {
            var supplierService = new PaymentIssuingServices();
            ApiResultModel resSup = new ApiResultModel();
            // Used only by the second, full fetch.
            ApiResultModel resSupAll = new ApiResultModel();

            // 支払請求表サービスの呼出処理
            Task funcTask = Task.Run(async () =>
            {
                // Set inside the task, so the busy state starts on a pool thread once the task
                // begins.
                this.IsBusy = true;
                // The first request passes only the condition; the second one below adds an
                // argument of 0, which the in-code note describes as getting every row.
                resSup = await supplierService.GetPaymentIssuingAsync(this._condition);
            });

            // The continuation runs on a pool thread, which is why every dialog below goes through
            // CurrentDispatcher.Invoke.
            var f = Task.WhenAll(funcTask).ContinueWith(resultTask =>
            {
                // IsCompleted is also true for faulted and canceled tasks, so faults go on to the
                // next check.
                if (!resultTask.IsCompleted)
                {
                    return;
                }
                // An exception thrown by the service call ends up here and shows the generic E0070
                // error.
                if (resultTask.IsFaulted)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                    });
                }
                else
                {
                    // 検索エラーの場合はエラーメッセージを表示して処理終了
                    if (resSup.StatusCode >= 400)
                    {
                        // ShowErrorMessage splits the status further into 5xx and other 4xx; codes
                        // below 400 continue to the results.
                        ShowErrorMessage(resSup);
                    }
                    else
                    {
                        // 検索結果件数が作業域件数を超える場合は確認のメッセージを表示
                        if (resSup.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // Dispatcher.Invoke waits until the question dialog closes, so Ret
                            // holds the user's answer before it is tested.
                            DialogResult Ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                Ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018,
                                                                       CommonUtility.GetSearchCountLimit().ToString(),
                                                                       MessageBoxDefaultButton.Button1);
                            });

                            // No keeps the first result as returned. SetPaymentIssuing sets Totalw
                            // to TotalCount, and the next line overwrites it with the limit; with
                            // a limit of 1000 and a TotalCount of 2500, Totalw ends at 1000.
                            if (Ret == DialogResult.No)
                            {
                                // The busy state ends here, before the list is set, because the
                                // return below skips the reset at the end of this continuation.
                                IsBusy = false;
                                SetPaymentIssuing(resSup);
                                Totalw = CommonUtility.GetSearchCountLimit();
                                return;
                            }
                            // 「はい」を選択した場合は検索条件を変えずに件数切り抜きで取得（全件取得）
                            Task funcTask2 = Task.Run(async () =>
                            {
                                // Keeps the busy state on for the second request; the first
                                // continuation has not cleared it on this path.
                                this.IsBusy = true;
                                resSupAll = await supplierService.GetPaymentIssuingAsync(this._condition, 0);
                            });
                            // This nested continuation clears IsBusy itself once the full fetch
                            // has been handled, whether it succeeded or failed.
                            var f1 = Task.WhenAll(funcTask2).ContinueWith(resultTask2 =>
                            {
                                if (resultTask2.IsCompleted)
                                {
                                    if (resultTask2.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    else
                                    {
                                        // 検索エラーの場合はエラーメッセージを表示して処理終了
                                        if (resSupAll.StatusCode >= 400)
                                        {
                                            ShowErrorMessage(resSupAll);
                                        }
                                        else
                                        {
                                            // The full result replaces the list, and Totalw
                                            // becomes the TotalCount of the second response.
                                            SetPaymentIssuing(resSupAll);
                                        }
                                    }
                                    this.IsBusy = false;
                                }
                            });
                            // Skips the IsBusy reset below so the screen stays busy until the
                            // second fetch finishes.
                            return;

                        }
                        else
                        {
                            // The list is replaced even when empty, so a zero-hit search clears
                            // the old rows before E0008 is shown.
                            SetPaymentIssuing(resSup);
                            if (resSup.TotalCount == 0)
                            {
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                                });
                            }

                        }
                    }
                }

                // Ends the busy state for the fault, error, and within-limit paths.
                this.IsBusy = false;
            });

        }
        /// <summary>
        /// 検索エラーメッセージ表示
        /// </summary>
        /// <param name="result"></param>
        private void ShowErrorMessage(ApiResultModel result)
        {
            // A 5xx response always appends the server's ErrorMessage, even if it is empty. A 4xx
            // response uses E0070 when that text is empty. Below 400 nothing is shown.
            if (result.StatusCode >= 500)
            {
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                errMsgList.Add(result.ErrorMessage);

                // ViewModelから直接メッセージボックスを表示する場合は、CurrentDispatcher.Invokeを使用して直接MessageBoxを表示してください。                                            
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                });
            }
            else if (result.StatusCode >= 400)
            {

                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

                if (!(string.IsNullOrEmpty(result.ErrorMessage)))
                {
                    errMsgList.Add(result.ErrorMessage);

                }
                else {
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                }

                // ViewModelから直接メッセージボックスを表示する場合は、CurrentDispatcher.Invokeを使用して直接MessageBoxを表示してください。                                            
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                });

            }

        }

        /// <summary>
        /// 支払請求表をセット
        /// </summary>
        /// <param name="param"></param>
        private void SetPaymentIssuing(ApiResultModel param)
        {
            // 受け取ったリストをJSONからデシリアライズ
            this.DspList = JsonConvert.DeserializeObject<List<PaymentIssuing>>(param.ResponseBody);

            // Re-evaluated right away because the new rows start with whatever IsChecked values
            // came from the JSON.
            this._outputCommand.RaiseCanExecuteChanged();

            if (DspList != null && DspList.Count() > 0)
            {
                foreach (var model in DspList)
                {
                    // A row whose closing date matches the searched date shows its own date; any
                    // other row shows the searched date instead.
                    if (model.payment_closing_date == _condition.payment_closing_date)
                    {
                        model.disp_payment_closing_date = model.payment_closing_date;
                    }
                    else
                    {
                        model.disp_payment_closing_date = _condition.payment_closing_date;
                    }

                    // One listener per row, not kept, so each check-box change re-evaluates
                    // Output. Rows dropped from DspList on the next search keep their handlers.
                    new PropertyChangedEventListener(model)
                        .RegisterHandler(() => model.IsChecked, (s, e) =>
                        {

                            this._outputCommand.RaiseCanExecuteChanged();
                        });
                }
            }

            // TotalCount from the response, which can be larger than the number of rows received
            // when the search-count limit applied.
            Totalw = param.TotalCount;
        }

        public PaymentIssuingCondition Condition
        {
            get { return _condition; }
            set
            {
                // Compares by reference. A new condition object also needs SetListener, as
                // ClearClickAsync does, so that its closing-date changes re-check Search.
                if (this._condition != value)
                {
                    this._condition = value;
                    this.RaisePropertyChanged(nameof(this.Condition));
                }
            }
        }

        /// <summary>
        ///DataGridに表示されるリスト
        /// </summary>
        public List<PaymentIssuing> DspList
        {
            get { return this._dspList; }
            set
            {
                if (this._dspList != value)
                {
                    this._dspList = value;
                    this.RaisePropertyChanged(nameof(this.DspList));
                }
            }
        }
        #endregion
        #region "Output"
        /// <summary>
        /// 帳票フォーム選択ダイアログの表示
        /// </summary>
        private void DispFormSelectDialog(List<int?> exeIdList)
        {

            // The selection view model is disposed when this block ends, after the preview dialog
            // and any preview tab have been opened from inside it.
            using (Z_9_2ViewModel z_9_2Vm = new Z_9_2ViewModel())
            {
                // The tab list comes from PrintForm, and the standard form is preselected: the key
                // is the enum's numeric value as a string and the value is its display name.
                z_9_2Vm.FormTabList = EnumHelper.ToCollection<PrintForm>(false);
                z_9_2Vm.SelectedForm = new System.Collections.Generic.KeyValuePair<string, string>(
                                ((int)PrintForm.TotalPaymentStandard).ToString(),
                                (EnumDisplayName.GetName(PrintForm.TotalPaymentStandard)));
                //帳票フォーム選択画面を開くコマンドを実行
                Messenger.Raise(new TransitionMessage(z_9_2Vm, "SelectCommand"));

                //帳票フォームを呼び出し
                if (z_9_2Vm.ReturnModel.ReturnCode == 0)
                {
                    //帳票フォームが選択されていない場合は抜ける。
                    if (z_9_2Vm.SelectedForm == null)
                    {
                        // Nothing is printed when no form is selected. A ReturnCode other than 0
                        // from the dialog also skips the whole block.
                        return;
                    }

                    //帳票フォームの取得
                    PrintForm printForm = (PrintForm)Enum.Parse(typeof(PrintForm), ((KeyValuePair<string, string>)z_9_2Vm.SelectedForm).Key);

                    // The key string is parsed back into PrintForm just above; for example a key
                    // of "2" gives TotalPaymentDetail.
                    Z_6_1ViewModel z_6_1Vm;
                    //選択された帳票フォームからレポートを作成
                    switch (printForm)
                    {
                        // Both forms build their id lists from the checked rows'
                        // t_payment_summaries_id, not from the id list passed in.
                        case PrintForm.TotalPaymentStandard:
                            //詳細用となる対象IDリストの取得
                            var IdAList = DspList.Where(w => w.IsChecked == true)
                                                 .Select(s => s.t_payment_summaries_id.Value)
                                                 .ToList();

                            z_6_1Vm = new Z_6_1ViewModel(ReportTypes.L_1TotalPaymentFormStandardReport, IdAList, this);                            
                            // ReturnModel is read right after Raise; only ReturnCode 5 goes on to
                            // the preview tab and the issue-date update.
                            Messenger.Raise(new TransitionMessage(z_6_1Vm, "PreviewCommand"));
                            //プレビュボタンを押下して処理結果がOKの場合、プレビュー画面を開く。
                            if (z_6_1Vm.ReturnModel.ReturnCode == 5)
                            {
                                var view = new Z_6_2Window()
                                {
                                    DataContext = new Z_6_2ViewModel(z_6_1Vm)
                                };
                                this.OpenTabWithParam("Z_6_2", view);
                                // Runs after the tab opens and takes the checked rows again from
                                // _dspList, so it marks the same rows that went into the report.
                                SavePaymentIssue();
                            }

                            break;
                        case PrintForm.TotalPaymentDetail:

                            //詳細用となる対象IDリストの取得
                            var msList = DspList.Where(w => w.IsChecked == true)
                                                 .Select(s => s.t_payment_summaries_id.Value)
                                                 .ToList();
                            //明細に非表示項目があるかチェック
                            if (!isDetailDisplayCheck(msList))
                            {
                                // Only a warning: after it is closed, the detail report is still
                                // built from the same ids.
                                ShowMessage.ShowWarnMessages(MessageError.E9999, "非表示設定の行が存在するため\r\n明細の合計と合計金額に差異が発生します。\r\n明細右端の『表示』を確認してください。", MessageBoxDefaultButton.Button1);

                            }
                            //詳細帳票の作成
                            z_6_1Vm = new Z_6_1ViewModel(ReportTypes.L_2TotalPaymentFormDetailReport, msList, this);
                            Messenger.Raise(new TransitionMessage(z_6_1Vm, "PreviewCommand"));
                            //プレビュボタンを押下して処理結果がOKの場合、プレビュー画面を開く。
                            if (z_6_1Vm.ReturnModel.ReturnCode == 5)
                            {
                                var view = new Z_6_2Window
                                {
                                    DataContext = new Z_6_2ViewModel(z_6_1Vm)
                                };
                                this.OpenTabWithParam("Z_6_2", view);
                                SavePaymentIssue();
                            }
                            break;
                        default:
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for a 200 response; any other status returns false, and the caller
        /// shows the hidden-row warning. If an exception is caught, the method logs it and returns
        /// true, so no warning appears.
        /// </summary>
        private bool isDetailDisplayCheck(List<int> idList)
        {

            try
            {
                var service = new PaymentSummaryServices();
                ApiResultModel res = new ApiResultModel();
                Task funcTask = Task.Run(async () =>
                {
                    res = await service.GetDetailDisplayCheck(idList);
                });
                // Blocks the calling thread for up to 20000 ms. If the call has not finished by
                // then, res is still the new ApiResultModel made above. If the call faults,
                // WaitAll throws and the catch below handles it.
                Task.WaitAll(new[] { funcTask }, 20000);

                if (res.StatusCode == 200)
                {
                    return true;
                }
                else {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + e.StackTrace);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 発行済フラグの更新
        /// </summary>
        public void SavePaymentIssue()
        {
            // Starts empty and, unlike the other branches, is not replaced in the 404 branch, so a
            // 404 message holds only the server text.
            List<string> errMsgList = new List<string>();
            this.IsBusy = true;
            PaymentIssuingServices service = new PaymentIssuingServices();
            ApiResultModel res = new ApiResultModel();

            //発行対象の選択された支払い請求明細のリストを取得

            List<PaymentIssuing> _pil = _dspList.Where(x => x.IsChecked).ToList();
            List<t_payment_summaries> paymentSummaries = new List<t_payment_summaries>();
            int i = 0;
            // Today's date is formatted to a string and parsed back below, which gives midnight of
            // today for every row.
            string today = DateTime.Today.ToString("yyyy/MM/dd");
            foreach (PaymentIssuing pil in _pil)
            {
                // Index i advances with each added item, so it always points at the summary just
                // created.
                paymentSummaries.Add(new t_payment_summaries());
                paymentSummaries[i].id = pil.t_payment_summaries_id;
                paymentSummaries[i].payment_form_issuing_date = DateTime.Parse(today);
                ++i;
            }


            //発行日を登録する
            Task funcTask = Task.Run(async () =>
            {
                // Sends one issue-date record per checked row; an empty selection still posts an
                // empty list.
                res = await service.PostPaymentIssueFlagAsync(paymentSummaries);
            });

            // Marshals every message to the dispatcher; IsBusy is cleared on all paths once the
            // task has completed.
            var f = Task.WhenAll(funcTask).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                        this.IsBusy = false;
                    }
                    else
                    {
                        // 5xx shows E0033 with the status code followed by the register word, plus
                        // the server's ErrorMessage.
                        if (res.StatusCode >= 500)
                        {

                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, res.StatusCode.ToString() + "登録"));
                            errMsgList.Add(res.ErrorMessage);

                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (res.StatusCode == 404)
                        {
                            // 404 without server text shows E0067; with server text, only that
                            // text is shown.
                            if (string.IsNullOrEmpty(
                                res.ErrorMessage))
                            {

                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1);
                                });
                            }
                            else
                            {
                                errMsgList.Add(res.ErrorMessage);

                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                });

                            }

                        }
                        else if (res.StatusCode >= 400)
                        {

                            errMsgList = new List<string>();
                            // Other 4xx responses show E0033 with the status code, then either the
                            // server text or E0070.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, res.StatusCode.ToString() + " "));

                            if (!(string.IsNullOrEmpty(res.ErrorMessage)))
                            {
                                errMsgList.Add(res.ErrorMessage);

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
                            // On success the dispatched action is empty, so no message appears and
                            // the list is not reloaded.
                            CurrentDispatcher.Invoke(() =>
                            {
                            });
                        }
                    }
                    this.IsBusy = false;

                }
            });
        }

        #region クリアボタン押下処理
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The base confirmation is shown only when a closing date, supplier or supplier type
            // is set. Otherwise the reset below depends on whatever DialogResult the model already
            // holds.
            if (_condition != null && (_condition.payment_closing_date.HasValue
                || _condition.m_supplier_id.HasValue
                || !string.IsNullOrEmpty(_condition.supplier_type)))
            {
                base.ClearClickAsync(model);
            }


            // Yesの場合
            if (model.DialogResult == DialogResult.Yes)
            {
                // The new condition has no listener yet, so SetListener follows at once.
                Condition = new PaymentIssuingCondition();
                SetListener();
                // Setting null clears the stored closing day as well and raises both closing
                // properties.
                PaymentClosingMonth = default(DateTime?);
                PaymentClosingDay = null;
                _condition.supplier_type = null;
                // Both flag setters call SetSupplierType, which also keeps supplier_type null when
                // both are false.
                IsSupplierTypeContinuation = false;
                IsSupplierTypeGlimpse = false;
                _searchCommand.RaiseCanExecuteChanged();
                Totalw = 0;
                DspList = new List<PaymentIssuing>();
                // The empty list disables Output.
                _outputCommand.RaiseCanExecuteChanged();
            }



        }
        #endregion

        public override void CheckOn()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // The assignment inside Select runs only because ToList enumerates it; each row's
                // IsChecked listener then refreshes Output.
                _dspList
                    .Select(x => x.IsChecked = true)
                    .ToList();
            }
        }
        public override void CheckOff()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                _dspList
                    .Select(x => x.IsChecked = false)
                    .ToList();
            }
        }
        /// <summary>
        /// 現在選択中のデータグリッドの行
        /// </summary>
        public object CurrentRow
        {
            get { return this._currentRow; }
            set
            {
                // A null value is ignored, so the last selected row is kept when the grid clears
                // its selection.
                if (value != null)
                {
                    this._currentRow = value;
                    // The cast requires the value to be an Infragistics DataRecord and throws for
                    // any other type.
                    int key = ((DataRecord)this._currentRow).DataItemIndex;
                    this.RaisePropertyChanged(nameof(this.CurrentRow));
                }
            }
        }

        /// <summary>
        /// 検索ボタン押下可否
        /// </summary>
        public bool IsEnableSearch
        {
            get
            {
                return this._isEnableSearch;
            }

            set
            {
                if (this._isEnableSearch != value)
                {
                    this._isEnableSearch = value;
                    this.RaisePropertyChanged(nameof(this.IsEnableSearch));
                }
            }
        }
        /// <summary>
        /// 出力ボタン押下可否
        /// </summary>
        public bool IsEnableOutput
        {
            get
            {
                return this._isEnableOutput;
            }

            set
            {
                if (this._isEnableOutput != value)
                {
                    this._isEnableOutput = value;
                    this.RaisePropertyChanged(nameof(this.IsEnableOutput));
                }
            }
        }
        /// <summary>
        /// 継続
        /// </summary>
        public bool IsSupplierTypeContinuation
        {
            get
            {
                return _isSupplierTypeContinuation;
            }

            set
            {
                // There is no equality check, so every assignment recalculates supplier_type and
                // raises a notification.
                _isSupplierTypeContinuation = value;
                SetSupplierType();
                RaisePropertyChanged(nameof(IsSupplierTypeContinuation));
            }
        }
        /// <summary>
        /// チラシ
        /// </summary>
        public bool IsSupplierTypeGlimpse
        {
            get
            {
                return _isSupplierTypeGlimpse;
            }

            set
            {
                _isSupplierTypeGlimpse = value;
                SetSupplierType();
                RaisePropertyChanged(nameof(IsSupplierTypeGlimpse));
            }
        }
        /// <summary>
        /// 発注先検索コードボックス用
        /// </summary>
        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get { return _conditionForSupplierCodeNameBox; }
            set
            {
                if (_conditionForSupplierCodeNameBox == value) return;
                _conditionForSupplierCodeNameBox = value;
                RaisePropertyChanged(nameof(ConditionForSupplierCodeNameBox));
            }
        }
        private void SetSupplierType()
        {
            // Both boxes checked or both unchecked mean no supplier-type filter; exactly one
            // checked stores that SupplierType's numeric value as a string.
            if ((_isSupplierTypeContinuation && _isSupplierTypeGlimpse) || (!_isSupplierTypeContinuation && !_isSupplierTypeGlimpse))
            {
                _condition.supplier_type = null;
                return;
            }
            if (_isSupplierTypeContinuation)
            {
                _condition.supplier_type = ((int)SupplierType.Continuation).ToString();
                return;
            }
            if (_isSupplierTypeGlimpse)
            {
                _condition.supplier_type = ((int)SupplierType.Glimpse).ToString();
                return;
            }
        }
        /// <summary>
        /// A fresh empty dictionary is returned until the background load in Initialize has set
        /// ClosingDateGroup.
        /// </summary>
        public Dictionary<ClosingDate, string> ClosingDays => ClosingDateGroup == null ? new Dictionary<ClosingDate, string>() : ClosingDateGroup.SupplierDays;
        /// <summary>
        /// 
        /// [得意先の締日設定]から正しい月を取得する。
        /// 
        /// 締日が変更された場合はそれ以前の月に締日を設定する。
        /// 
        /// 例：月の締日が16日のお得意先
        /// 
        /// - 現在が7月15日のとき
        ///  前月の16日～今月の15日（6月16日～7月15日）が最新 つまり 現在が7月15日であれば6月16日～7月15日の分で締める
        /// 
        /// - 現在が7月16日のとき
        /// 　今月の16日～来月の15日（7月16～8月15日）が最新 つまり 現在が7月16日であれば7月16日～8月15日の分で締める
        /// </summary>
        public DateTime? PaymentClosingMonth
        {
            get
            {
                return Condition.payment_closing_date;
            }
            set
            {
                // Clearing the month also forgets the closing day, so a later month pick starts
                // again from the default.
                if (!value.HasValue)
                {
                    Condition.payment_closing_date = null;
                    _selectedClosingDay = null;
                }
                else
                {
                    // If no closing day has been picked yet, the first supplier closing day is
                    // used. Before the background load in Initialize finishes there is none, and
                    // the first day is used.
                    var closing = _selectedClosingDay ?? ClosingDays.Keys.FirstOrDefault();
                    // FirstOrDefault on an empty key set gives the enum value 0, which is replaced
                    // by OneDay here.
                    closing = (int)closing == 0 ? ClosingDate.OneDay : closing;

                    // Only the year and month of the picked value are used; the day comes from the
                    // closing day.
                    Condition.payment_closing_date = ((ClosingDate)closing).ToDatetimeFromYM(
                       value.Value.Year, value.Value.Month);
                    // Remembered so that a later change of month keeps the same closing day.
                    _selectedClosingDay = closing;
                }
                RaisePropertyChanged(nameof(PaymentClosingMonth));
                RaisePropertyChanged(nameof(PaymentClosingDay));
                // Both closing properties are raised because each is derived from the same
                // condition date and stored day.
                _searchCommand.RaiseCanExecuteChanged();
            }
        }


        /// <summary>
        /// 支払締日
        /// </summary>
        public KeyValuePair<ClosingDate, string>? PaymentClosingDay
        {
            get
            {
                // The display text comes from the enum member's EnumDisplayName attribute.
                if (_selectedClosingDay.HasValue)
                {
                    return new KeyValuePair<ClosingDate, string>
                        (_selectedClosingDay.Value, EnumDisplayName.GetName(_selectedClosingDay));
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (!value.HasValue)
                {
                    Condition.payment_closing_date = null;
                    _selectedClosingDay = null;
                }
                else
                {
                    // When no month has been chosen yet, the current date (UTC plus nine hours)
                    // supplies the year and month.
                    if (!Condition.payment_closing_date.HasValue)
                    {
                        var now = DateTime.UtcNow.AddHours(9);
                        //画面を開いた最初は月のみ選択で締日の選択肢は1が選ばれており締日までは設定できていないのでnull
                        Condition.payment_closing_date = new DateTime(now.Year, now.Month, now.Day);
                    }
                    // Combines the picked closing day with the year and month already stored. A
                    // month set first and a day picked after gives that day in the chosen month.
                    Condition.payment_closing_date = (value == null ? ClosingDate.OneDay : value.Value.Key)
                                                .ToDatetimeFromYM(
                                                    Condition.payment_closing_date.Value.Year,
                                                    Condition.payment_closing_date.Value.Month);

                    // Stored so that later month changes and the getter return the same day.
                    _selectedClosingDay = value == null ? ClosingDate.OneDay : value.Value.Key;
                }
                RaisePropertyChanged(nameof(PaymentClosingDay));
                RaisePropertyChanged(nameof(PaymentClosingMonth));
                _searchCommand.RaiseCanExecuteChanged();
            }
        }

    }
}

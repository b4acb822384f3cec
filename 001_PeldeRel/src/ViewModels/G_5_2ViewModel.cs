/*
 * Backs a WPF screen that searches payment-issuing records with the fields in Condition, lists
 * them in DspList, and sends the checked rows to a report-form choice and a preview. Search calls
 * PaymentIssuingServices on a background task. Its continuation sends message boxes back through
 * the Dispatcher captured in the constructor, and IsBusy guards the commands meanwhile. When the
 * hit count passes the configured limit, the user either keeps the first response or starts a
 * second query. Each loaded row gets an IsChecked listener, so the output command's availability
 * follows the checkboxes. Clearing replaces the condition, re-registers its listeners and empties
 * the results.
 */
using Infragistics.Windows.DataPresenter;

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
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Busy state, operation logging, LostFocusSearchingList, Totalw, Messenger, Logger and tab
    /// opening are inherited members used here; this class adds the payment-issuing search, form
    /// selection and issue-flag save.
    /// </summary>
    public class G_5_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for CurrentRow; the setter ignores null, so once a grid record is stored
        /// it is only ever replaced by another record.
        /// </summary>
        public object _currentRow = null;

        public EventDeliveryModel ClearParam { get; } =
            new EventDeliveryModel("表示している検索条件と検索結果", "クリア");

        /// <summary>
        /// Screen id passed to AddOperationLog, so search log entries are tagged with this window.
        /// </summary>
        private const string myWindowName = "G_5_2";
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _closeCommand;
        private ViewModelCommand _outputCommand;

        /// <summary>
        /// The instance the search fields bind to; SetListener attaches listeners to this exact
        /// object, so whenever it is replaced SetListener must run again, as ClearClickAsync does.
        /// </summary>
        private PaymentIssuingOneCondition _condition = new PaymentIssuingOneCondition();

        /// <summary>
        /// Starts as an empty list, so the count checks in output, select-all and save see zero
        /// rather than null before the first search; each search replaces it with a new list.
        /// </summary>
        private List<PaymentIssuingOne> _dspList = new List<PaymentIssuingOne>();

        private PaymentIssuingOne _selectedData = new PaymentIssuingOne();

        // サジェスト検索SQL条件
        m_suppliersCondition _conditionForSupplierCodeNameBox = null;

        /// <summary>
        /// The numeric values double as dialog keys: DispFormSelectDialog turns
        /// TotalPaymentStandard into "1" and parses the returned key back with Enum.Parse, so
        /// renumbering must stay in step with the switch there.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum PrintForm
        {
            [EnumDisplayName("支払通知書")]
            TotalPaymentStandard = 1,
            [EnumDisplayName("支払通知書（詳細）")]
            TotalPaymentDetail = 2,
        }

        /// <summary>
        /// Captures the dispatcher of the constructing thread so task continuations can marshal
        /// message boxes back to it; the view model must therefore be created on the UI thread.
        /// </summary>
        public G_5_2ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 画面を初期化する
        /// </summary>
        public override void Initialize()
        {
            // Initialize is also called from the constructor, so the listeners are registered
            // before any binding reads the commands.
            IsBusy = false;

            SetListener();

            // Filter for the supplier code/name suggest box; s_closing_type is a fixed value here,
            // and the object is replaced only through ConditionForSupplierCodeNameBox.
            ConditionForSupplierCodeNameBox = new m_suppliersCondition()
            {
                s_closing_type = 2

            };
        }

        /// <summary>
        /// ロードされた時の処理
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            // 他の処理が実行中は何もしない
                        }
                    });
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 検索ボタン
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // Created once on first read; passing IsCanSearchExecute makes the button follow
                // Condition.IsRegistValid, and the listeners from SetListener re-query it.
                if (_searchCommand == null)
                    _searchCommand = new ViewModelCommand(
                        () =>
                        {
                            // The log entry is written before the busy check, so a click during a
                            // running search is still logged.
                            AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                            if (!IsBusy)
                            {
                                // Any names left in LostFocusSearchingList abort the search with
                                // E0054; for example two entries "A01" and "B02" give "A01,B02" as
                                // the first message argument and an empty second argument.
                                if (LostFocusSearchingList.Count() != 0)
                                {
                                    List<string> errMsgList = new List<string>();

                                    // 入力された項目は存在しません。
                                    errMsgList.Add(
                                        ShowMessage.GetErrorMessage(MessageError.E0054,
                                                new string[2] { string.Join(",", LostFocusSearchingList.ToArray()), "" })
                                    );

                                    ShowMessage.ShowMessages(errMsgList,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                                    return;
                                }

                                // Reached only when not busy and every lookup entry is resolved;
                                // the search runs asynchronously, so the command returns at once.
                                SearchPaymentIssuingOne();
                            }
                        },
                        IsCanSearchExecute);

                return _searchCommand;
            }
        }

        /// <summary>
        /// 検索ボタン活性非活性判断
        /// </summary>
        /// <returns>true:活性、false:非活性</returns>
        private bool IsCanSearchExecute()
        {
            // Search availability depends entirely on the condition object's own validation;
            // SetListener re-raises CanExecuteChanged when the closing date or either purchase
            // date changes.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() => CloseClick());
                return _closeCommand;
            }
        }

        /// <summary>
        /// 出力ボタン
        /// </summary>
        public ViewModelCommand OutputCommand
        {
            get
            {
                if (_outputCommand == null)
                {
                    // Created once on first read, with IsCanExecuteOutput deciding availability.
                    _outputCommand = new ViewModelCommand(
                        () =>
                        {
                            // A click while busy is ignored silently and, unlike search, not
                            // logged.
                            if (IsBusy)
                            {
                                return;
                            }

                            //検索ボタン押下後確定行がない場合エラーメッセージを表示
                            if (DspList == null || DspList.Count() == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            // Collects the row id of every checked row, which is what
                            // DispFormSelectDialog receives as its argument.
                            var checkedRecordLists = DspList
                                .Where(x => x.IsChecked)
                                .Select(x => x.id)
                                .ToList();

                            //チェックされた行がない場合エラーメッセージを表示
                            if (checkedRecordLists.Count == 0)
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            // The form selection, the hidden-row check and the preview transition
                            // all run inside this call.
                            DispFormSelectDialog(checkedRecordLists);
                        },
                        IsCanExecuteOutput
                    );
                }

                return _outputCommand;
            }
        }

        /// <summary>
        /// True only when DspList holds at least one checked row: three rows with one checked give
        /// true, none checked give false, and a null or empty list gives false. The per-row
        /// IsChecked listeners and ClearClickAsync re-raise CanExecuteChanged so this is evaluated
        /// again.
        /// </summary>
        private bool IsCanExecuteOutput()
        {
            bool isCan = false;

            if (DspList == null || DspList.Count == 0)
            {
                return isCan;
            }

            if (DspList.Where(x => x.IsChecked == true).Count() > 0)
            {

                isCan = true;

            }
            return isCan;
        }

        /// <summary>
        /// 各画面項目へのイベントリスナー設定
        /// </summary>
        private void SetListener()
        {
            //締日
            PropertyChangedEventListener listener3 = new PropertyChangedEventListener(_condition);
            // Each listener watches one property of the _condition instance present at
            // registration and re-evaluates search availability.
            listener3.RegisterHandler(() => _condition.payment_closing_date, (s, e) =>
            {
                // Needs _searchCommand to exist, since the field is only created when
                // SearchCommand is first read.
                _searchCommand.RaiseCanExecuteChanged();
            });

            //発注日From
            PropertyChangedEventListener listener4 = new PropertyChangedEventListener(_condition);
            listener4.RegisterHandler(() => _condition.purchase_date_from, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });

            //発注日To
            PropertyChangedEventListener listener5 = new PropertyChangedEventListener(_condition);
            listener5.RegisterHandler(() => _condition.purchase_date_to, (s, e) =>
            {
                _searchCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// 支払請求書データ検索
        /// </summary>
        private void SearchPaymentIssuingOne()
        {
            // APIResult
            PaymentIssuingServices pis = new PaymentIssuingServices();
            // Both results are captured by the lambdas below; the background tasks assign the API
            // responses before their continuations read them, because WhenAll completes only after
            // the awaited call finishes.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            //ビジーマーク表示
            IsBusy = true;

            // The first query sends the condition alone; running it on the thread pool keeps the
            // UI thread free while IsBusy shows the busy mark.
            Task upTask = Task.Run(async () =>
            {
                result = await pis.GetPaymentIssuingoneAsync(_condition);
            });

            // WhenAll over one task just completes when that task does. The continuation runs for
            // success and failure alike, so IsCompleted is true in both cases and the faulted case
            // is told apart by IsFaulted.
            Task.WhenAll(upTask)
                .ContinueWith(resultTask =>
                {
                    if (resultTask.IsCompleted)
                    {
                        // A thrown exception in the query shows only the generic E0070 message; no
                        // rows are replaced.
                        if (resultTask.IsFaulted)
                        {
                            // タスクで何らかのエラーが発生したらエラーメッセージ
                            CurrentDispatcher.Invoke(
                                () =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                });
                        }
                        else
                        {
                            // Statuses of 400 and above go to ShowErrorMessage, which separates
                            // 4xx from 5xx; anything lower counts as success and its body is
                            // deserialized.
                            if (result.StatusCode >= 400)
                            {
                                // エラー
                                ShowErrorMessage(result);
                            }
                            else
                            {
                                // データが多すぎる場合はダイアログで確認する
                                if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                                {
                                    DialogResult ret = DialogResult.None;
                                    // Invoke blocks this worker thread until the user answers, so
                                    // ret is set before it is tested.
                                    CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                                    });
                                    // Only an explicit No keeps the first response; any other
                                    // answer falls through to the re-query branch.
                                    if (ret == DialogResult.No)
                                    {
                                        // 「いいえ」の場合は上限件数までの検索結果を表示する
                                        IsBusy = false;

                                        // Shows the rows already returned by the first query, and
                                        // Totalw is then set to the limit rather than TotalCount,
                                        // so in the example the count reads 1000, not 1500.
                                        DspList = JsonConvert.DeserializeObject<List<PaymentIssuingOne>>(result.ResponseBody);

                                        // Raised after DspList is replaced so the output button
                                        // reflects the new, unchecked rows.
                                        _outputCommand.RaiseCanExecuteChanged();

                                        if (DspList != null && DspList.Count() > 0)
                                        {
                                            foreach (var model in DspList)
                                            {
                                                // One listener per row, so checking or unchecking
                                                // any row re-evaluates the output button.
                                                PropertyChangedEventListener listener1 = new PropertyChangedEventListener((INotifyPropertyChanged)model);
                                                
                                                listener1.RegisterHandler(() => model.IsChecked,
                                                (s, e) =>
                                                {
                                                    _outputCommand.RaiseCanExecuteChanged();
                                                });
                                            }
                                        }

                                        Totalw = CommonUtility.GetSearchCountLimit();
                                    }
                                    else
                                    {
                                        // 全件検索
                                        IsBusy = true;
                                        Task upTask2 = Task.Run(async () =>
                                        {
                                            result2 = await pis.GetPaymentIssuingoneAsync(_condition, 0);
                                        });

                                        Task.WhenAll(upTask2)
                                            .ContinueWith(resultTask2 =>
                                            {
                                                // Same status handling as the first query, except
                                                // the count shown comes from this second response.
                                                if (resultTask2.IsCompleted)
                                                {
                                                    if (resultTask2.IsFaulted)
                                                    {
                                                        // タスクで何らかのエラーが発生したらエラーメッセージ
                                                        CurrentDispatcher.Invoke(
                                                            () =>
                                                            {
                                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                                            });
                                                    }
                                                    else
                                                    {
                                                        if (result2.StatusCode >= 400)
                                                        {
                                                            // エラー
                                                            ShowErrorMessage(result2);
                                                        }
                                                        else
                                                        {
                                                            DspList = JsonConvert.DeserializeObject<List<PaymentIssuingOne>>(result2.ResponseBody);

                                                            _outputCommand.RaiseCanExecuteChanged();

                                                            if (DspList != null && DspList.Count() > 0)
                                                            {
                                                                foreach (var model in DspList)
                                                                {
                                                                    new PropertyChangedEventListener((INotifyPropertyChanged)model)
                                                                        .RegisterHandler(()=>model.IsChecked, (s, e) =>
                                                                        {
                                                                            _outputCommand.RaiseCanExecuteChanged();
                                                                        });
                                                                }
                                                            }

                                                            // Totalw takes the second response's TotalCount.
                                                            Totalw = result2.TotalCount;
                                                        }
                                                    }

                                                    // Clears the busy mark for every outcome of the
                                                    // re-query, including the faulted one.
                                                    IsBusy = false;
                                                }
                                            });
                                        // Leaves the outer continuation before its own IsBusy =
                                        // false, so the busy mark stays until the second query's
                                        // continuation clears it.
                                        return;
                                    }
                                }
                                else
                                {
                                    // The hit count is within the limit, so the first response is
                                    // shown as is.
                                    DspList = JsonConvert.DeserializeObject<List<PaymentIssuingOne>>(result.ResponseBody);

                                    _outputCommand.RaiseCanExecuteChanged();

                                    if (DspList != null && DspList.Count() > 0)
                                    {
                                        foreach (var model in DspList)
                                        {
                                            new PropertyChangedEventListener((INotifyPropertyChanged)model)
                                                .RegisterHandler(() => model.IsChecked, (s, e) =>
                                                {
                                                    _outputCommand.RaiseCanExecuteChanged();
                                                });
                                        }
                                    }

                                    Totalw = result.TotalCount;

                                    // Zero hits still replace DspList with the deserialized body
                                    // first, then show E0008.
                                    if (result.TotalCount == 0)
                                    {
                                        CurrentDispatcher.Invoke(
                                            () =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                                            });
                                    }
                                }
                            }
                        }

                        // Clears the busy mark for every path of the first continuation except the
                        // re-query path, which returned above.
                        IsBusy = false;

                    }
                });
        }

        /// <summary>
        /// 画面毎に表示メッセージを追加
        /// </summary>
        /// <param name="result">Apiからの帰り値</param>
        private void ShowErrorMessage(ApiResultModel result)
        {
            // Status 500 and above adds E0033 for search plus the API's ErrorMessage, whatever it
            // holds; 400 to 499 adds the API message, or E0070 when it is empty; below 400 nothing
            // is shown. For example 503 takes the first branch and 404 the second.
            if (result.StatusCode >= 500)
            {
                // 5xx 
                List<string> errMsgList = new List<string>();
                // ○○に失敗しました。管理者に連絡してください。
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                // Errメッセージが存在すれば表示
                errMsgList.Add(result.ErrorMessage);
                // メイン画面スレッドから処理を実行する
                CurrentDispatcher.Invoke(
                    () =>
                    {
                        ShowMessage.ShowMessages(errMsgList,
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    });
            }
            else if (result.StatusCode >= 400)
            {
                // 4xx 
                List<string> errMsgList = new List<string>();
                // ○○に失敗しました。管理者に連絡してください。
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

                if (!String.IsNullOrEmpty(result.ErrorMessage))
                {
                    // Errメッセージが存在すれば表示
                    errMsgList.Add(result.ErrorMessage);
                }
                else
                {
                    // Errメッセージが存在しない場合はその旨表示
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                }

                // メイン画面スレッドから処理を実行する
                CurrentDispatcher.Invoke(
                    () =>
                    {
                        ShowMessage.ShowMessages(errMsgList,
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    });
            }
        }

        /// <summary>
        /// タイトルバー項目"選択"用メソッド
        /// </summary>
        public override void CheckOn()
        {
            // ToList forces the lazy Select to run, and running it is what assigns IsChecked =
            // true to each row; without it no row would change.
            if (_dspList != null && _dspList.Count > 0)
            {
                _dspList.Select(x => x.IsChecked = true).ToList();
                DspList = _dspList;
            }
        }

        /// <summary>
        /// タイトルバー項目"解除"用メソッド
        /// </summary>
        public override void CheckOff()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // Same forced evaluation as CheckOn, setting each row's IsChecked to false;
                // DspList is not reassigned here.
                _dspList.Select(x => x.IsChecked = false).ToList();
            }
        }

        /// <summary>
        /// クリアボタンの押下時にイベントを発動させます
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The base handler is called only when at least one of the seven condition fields
            // holds a value; with an untouched condition it is skipped.
            if (_condition != null)
            {
                // 初期表示と異なる場合は、クリアダイアログを出す
                if (_condition.payment_closing_date != null
                    || _condition.purchase_date_from != null
                    || _condition.purchase_date_to != null
                    || !String.IsNullOrEmpty(_condition.m_supplier_cd)
                    || !String.IsNullOrEmpty(_condition.m_supplier_name)
                    || !String.IsNullOrEmpty(_condition.t_purchase_base_purchase_code)
                    || !String.IsNullOrEmpty(_condition.t_purchase_base_purchase_name))
                {
                    base.ClearClickAsync(model);
                }
            }

            // The reset runs only when the model's DialogResult is Yes.
            if (model.DialogResult == DialogResult.Yes)
            {
                // A fresh condition is bound and SetListener runs again, since the old listeners
                // watch the discarded object; the search button is then re-evaluated against the
                // empty condition.
                Condition = new PaymentIssuingOneCondition();
                SetListener();
                _searchCommand.RaiseCanExecuteChanged();
                Totalw = 0;
                // An empty list rather than null keeps the count checks working, and the
                // CanExecuteChanged raised next makes IsCanExecuteOutput return false.
                DspList = new List<PaymentIssuingOne>();

                //出力ボタン非活性
                _outputCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Drives output: a modal form choice, mapping the choice to a ReportTypes value, an
        /// optional hidden-row warning for the detail form, then a preview transition, and a new
        /// tab when the preview returns code 5.
        /// </summary>
        private void DispFormSelectDialog(List<int?> exeIdList)
        {
            using (Z_9_2ViewModel addParam = new Z_9_2ViewModel())
            {
                // The tab list comes from the PrintForm display names, and the standard form is
                // preselected with key "1".
                addParam.FormTabList = EnumHelper.ToCollection<PrintForm>(false);
                addParam.SelectedForm = new KeyValuePair<String, String>(
                    ((int)PrintForm.TotalPaymentStandard).ToString(),
                    EnumDisplayName.GetName(PrintForm.TotalPaymentStandard));
                // The return code and selection are read right after Raise, so this relies on the
                // transition finishing before Raise returns.
                Messenger.Raise(new TransitionMessage(addParam, "SelectCommand"));

                // Any return code other than 0, or no selection, ends without output.
                if (addParam.ReturnModel.ReturnCode != 0 || addParam.SelectedForm == null)
                {
                    return;
                }

                // The key string is parsed back into the enum; for example "2" gives
                // TotalPaymentDetail.
                PrintForm preIssueForm = (PrintForm)Enum.Parse(typeof(PrintForm), ((KeyValuePair<String, String>)addParam.SelectedForm).Key);

                ReportTypes reportType;
                switch (preIssueForm)
                {
                    case PrintForm.TotalPaymentStandard:
                        reportType = ReportTypes.L_1TotalPaymentFormStandardReport;
                        break;

                    case PrintForm.TotalPaymentDetail:
                        reportType = ReportTypes.L_2TotalPaymentFormDetailReport;
                        break;

                    // A parsed value outside the two defined members ends silently.
                    default:
                        return;
                }

                // Summary ids of the checked rows, used both for the hidden-row check and as the
                // report's record list.
                var checkedRecordLists = DspList
                    .Where(w => w.IsChecked)
                    .Select(s => s.t_payment_summaries_id)
                    .ToList();

                // Only the detail form checks for hidden detail rows; when some exist a warning is
                // shown, but the preview still proceeds.
                if (preIssueForm == PrintForm.TotalPaymentDetail && !isDetailDisplayCheck(checkedRecordLists))
                {
                    ShowMessage.ShowWarnMessages(MessageError.E9999,
                        new string[] {
                            "非表示設定の行が存在するため\r\n明細の合計と合計金額に差異が発生します。\r\n明細右端の『表示』を確認してください。"
                        });
                }

                // Passes the chosen report type, the summary ids and this view model to the
                // preview transition.
                Z_6_1ViewModel paramBaseModel = new Z_6_1ViewModel(reportType, checkedRecordLists, this);
                Messenger.Raise(new TransitionMessage(paramBaseModel, "PreviewCommand"));

                // プレビューボタンからもどってきた場合は、プレビューを行う
                if (paramBaseModel.ReturnModel.ReturnCode == 5)
                {
                    var viewNew = new Z_6_2Window
                    {
                        DataContext = new Z_6_2ViewModel(paramBaseModel)
                    };

                    OpenTabWithParam("Z_6_2", viewNew);
                }
            }
        }
        
        /// <summary>
        /// 入力されたIdと紐づく発注データに非表示設定行の有り無しを判定(true:無し)
        /// </summary>
        /// <returns></returns>
        private bool isDetailDisplayCheck(List<int> idList)
        {
            // Blocks the caller for up to 20 * 1000 ms, that is 20 seconds, waiting for
            // GetDetailDisplayCheck. It returns true only for status 200 and false for any other
            // status. If the wait throws, for example when the task faulted, the error is logged
            // and true is returned.
            try {
                PaymentSummaryServices services = new PaymentSummaryServices();
                ApiResultModel result = new ApiResultModel();
                Task upTask = Task.Run(async () =>
                {
                    result = await services.GetDetailDisplayCheck(idList);
                });

                // A timeout makes WaitAll return false without throwing, and the status test then
                // reads whatever result holds at that moment.
                Task.WaitAll(new Task[] { upTask }, 20 * 1000);

                if (result.StatusCode == 200)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            return true;
        }
        //チェック後の支払形態発行フラグの保存
        public void SavePaymentIssue()
        {
            // Starts empty, so a 404 that carries a message shows only that message.
            List<string> errMsgList = new List<string>();

            //ビジーマーク表示
            IsBusy = true;

            // APIResult
            PaymentIssuingServices services = new PaymentIssuingServices();

            //APIからの返り値を紐づける
            ApiResultModel result = new ApiResultModel();

            //チェックが入ったレコードを取得
            List<PaymentIssuingOne> models = _dspList.Where(x => x.IsChecked).ToList();

            List<t_payment_summaries> paymentSummaries = new List<t_payment_summaries>();

            // i tracks the index of the entry just added, keeping the id and date assignments on
            // the same element.
            int i = 0;

            // Formatting today as a date string and parsing it back with the same culture yields
            // today's date with a zero time part.
            string toDaydate = DateTime.Today.ToString("yyyy/MM/dd");

            foreach (var model in models)
            {
                paymentSummaries.Add(new t_payment_summaries());
                paymentSummaries[i].id = model.t_payment_summaries_id;
                // Every checked row gets the same issuing date, today at midnight.
                paymentSummaries[i].payment_form_issuing_date = DateTime.Parse(toDaydate);

                i++;
            }

            // The post runs on the thread pool, and its continuation reports the outcome through
            // the dispatcher, as search does.
            Task upTask = Task.Run(async () =>
            {
                result = await services.PostPaymentIssueFlagAsync(paymentSummaries);
            });

            Task.WhenAll(upTask)
                .ContinueWith(
                    (resultTask =>
                    {
                        if (resultTask.IsCompleted)
                        {
                            if (resultTask.IsFaulted)
                            {
                                // タスクで何らかのエラーが発生したらエラーメッセージ

                                this.CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                    });
                            }
                            else
                            {
                                // Order matters: 500 and above first, then 404, then the remaining
                                // 4xx, otherwise 404 would reach the generic branch. For example
                                // 500 adds E0033 with "500登録", 409 adds E0033 with "409 " plus the
                                // API message or E0070, and anything below 400 shows I0001.
                                if (result.StatusCode >= 500)
                                {
                                    //エラー発生時

                                    // 5xx 
                                    errMsgList = new List<string>();
                                    // ○○に失敗しました。管理者に連絡してください。
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { $"{result.StatusCode}登録" }));

                                    // Errメッセージが存在すれば表示
                                    errMsgList.Add(result.ErrorMessage);

                                    // メイン画面スレッドから処理を実行する
                                    this.CurrentDispatcher.Invoke(
                                        () =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        });
                                }
                                else if (result.StatusCode == 404)
                                {
                                    //指定データがAPI側で見つからない

                                    if (String.IsNullOrEmpty(result.ErrorMessage))
                                    {
                                        this.CurrentDispatcher.Invoke(
                                            () =>
                                            {
                                                //レコードがありません。
                                                ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1);
                                            });
                                    }
                                    else
                                    {
                                        // Only the API's message is shown here, because errMsgList
                                        // still holds nothing for this path.
                                        errMsgList.Add(result.ErrorMessage);

                                        // メイン画面スレッドから処理を実行する
                                        this.CurrentDispatcher.Invoke(
                                            () =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            });
                                    }
                                }
                                else if (result.StatusCode >= 400)
                                {
                                    //4xx 参照範囲内でエラー発生したとき

                                    errMsgList = new List<string>();
                                    // ステータスコードに対応していないエラーメッセージ
                                    // ○○に失敗しました。管理者に連絡してください。
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { $"{ result.StatusCode } " }));

                                    if (!String.IsNullOrEmpty(result.ErrorMessage))
                                    {
                                        // Errメッセージが存在すれば表示
                                        errMsgList.Add(result.ErrorMessage);
                                    }
                                    else
                                    {
                                        // Errメッセージが存在しない場合はその旨表示
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                    }

                                    // メイン画面スレッドから処理を実行する
                                    this.CurrentDispatcher.Invoke(
                                        () =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        });
                                }
                                else
                                {
                                    this.CurrentDispatcher.Invoke(
                                        () =>
                                        {
                                            //成功時
                                            //データを更新しました。
                                            ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                                        });
                                }
                            }
                        }

                        // Clears the busy mark for every outcome, the faulted case included.
                        IsBusy = false;
                    }));
        }

        /// <summary>
        /// 選択行
        /// </summary>
        public object CurrentRow
        {
            get { return _currentRow; }

            set
            {
                if (value != null)
                {
                    //現在選択されている値を返す
                    _currentRow = value;
                    // DataItemIndex is the record's position in the bound data source, so this
                    // assumes the grid is bound to DspList in the same order.
                    int _index = ((DataRecord)_currentRow).DataItemIndex;
                    SelectedData = DspList[_index];
                    // The change notice is raised only for non-null values; setting null leaves
                    // the selection and SelectedData unchanged.
                    RaisePropertyChanged("CurrentRow");
                }
            }
        }

        public List<PaymentIssuingOne> DspList
        {
            get
            {
                return _dspList;
            }

            set
            {
                // Compares references, so assigning the same list instance raises no change
                // notice.
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged("DspList");
                }
            }
        }

        public PaymentIssuingOne SelectedData
        {
            get { return _selectedData; }
            set
            {
                // Reference comparison as well; a different row object that is equal in content
                // still raises a notice.
                if (_selectedData != value)
                {
                    _selectedData = value;
                    RaisePropertyChanged("SelectedData");
                }
            }
        }

        public PaymentIssuingOneCondition Condition
        {
            get { return _condition; }
            set
            {
                // Replacing the condition here does not move the SetListener listeners; callers
                // must call SetListener again, as ClearClickAsync does.
                if (_condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged("Condition");
                }
            }
        }

        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get { return _conditionForSupplierCodeNameBox; }
            set
            {
                // Raises the notice only for a new instance, so bindings see a changed filter only
                // when the whole object is replaced.
                if (_conditionForSupplierCodeNameBox != value)
                {
                    _conditionForSupplierCodeNameBox = value;
                    RaisePropertyChanged("ConditionForSupplierCodeNameBox");
                }
            }
        }
    }
}

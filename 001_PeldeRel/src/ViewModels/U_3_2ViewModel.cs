/*
 * Drives a screen that releases accounts-payable month closings by calling closing and summary
 * services, sometimes blocking on the result and sometimes finishing in a task continuation. On
 * construction, and again whenever LoadedCommand runs, Initialize reads the latest closed month
 * into RecentAccountClosingDate. GetConfirmationProcesses then loads the closing record, which
 * sets DispClosingDate and HasCancelRecords. ExecuteCommand walks back from the latest closed
 * month, releasing each month later than DispClosingDate; if the walk lands exactly on
 * DispClosingDate, it checks and releases that month too, and that release reloads the record.
 * DispClosingDate is normalized against the company's closing-day setting when set, validation
 * rejects dates after the latest closed month, and IsBusy gates the command body.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using NLog;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// U-3-2 買掛締め解除ViewModel
    /// </summary>
    public class U_3_2ViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// 表示用締日
        /// </summary>
        private Nullable<DateTime> _dispClosingDate;

        /// <summary>
        /// 締処理モデル
        /// </summary>
        private t_confirmation_processes _confirmationProcesses;

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 買掛締解除ButtonEnabled
        /// </summary>
        private bool _isEnabledExecute = true;

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 買掛締解除Pickerコントロール
        /// </summary>
        private bool _isEnabledPicker;

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 締解除処理コード
        /// </summary>
        private ClosingReleaseResult _closingResult;

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 買掛締め月に解除対象レコードが存在ならTrue
        /// </summary>
        private bool _hasCancelRecords = false;

        /// <summary>
        /// 最終買掛締め日
        /// </summary>
        private Nullable<DateTime> RecentAccountClosingDate;

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// コマンド
        /// </summary>
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// Both commands are built on the first read of their property and reused afterwards, so
        /// bindings and RaiseCanExecuteChanged always act on the same instance.
        /// </summary>
        private ViewModelCommand _executeCommand;
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// Each execution runs Initialize again on top of the constructor's run, so both fetches
        /// repeat and a further DispClosingDate listener is added every time.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand != null)
                {
                    return _loadedCommand;
                }
                else
                {
                    return _loadedCommand = new ViewModelCommand(() =>
                    {
                        this.Initialize();
                    });
                }
            }
        }
        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 画面表示変数情報
        /// </summary>        
        private CommonPageDataCollection _returnModel { get => ReturnModel ?? (ReturnModel = new CommonPageDataCollection()); set => ReturnModel = value; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public U_3_2ViewModel()
        {
            // スレッドのカレントディスパッチャを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Must come after the dispatcher is captured, because the continuations started inside
            // Initialize show their dialogs through CurrentDispatcher.
            this.Initialize();
        }

        /// <summary>
        /// 画面の初期化
        /// </summary>
        public override void Initialize()
        {
            IsEnabledExecute = true;
            // IsBusy stays true until the GetConfirmationProcesses continuation clears it, so
            // ExecuteCommand's body does nothing during the initial load.
            IsBusy = true;

            //[経理関連改善(2020)] Phase1 - IISID対応
            //処理フラグの変更
            this._returnModel = new CommonPageDataCollection()
            {
                ReturnCode = 9,
                ProcessingFlag = 2
            };

            // Task.Run puts the awaited service call on the thread pool, so blocking on it below
            // does not wait for a continuation queued to this thread.
            Task prcRecentAccountClosingDate = Task.Run(async () =>
            {
                //最終買掛締め日を 取得
                ConfirmationProcessesServices services = new ConfirmationProcessesServices();
                RecentAccountClosingDate = await services.GetRecentAccountPayableDate();
            });

            // Waits at most 20 × 1000 ms = 20 s and does not cancel the task. After a timeout
            // RecentAccountClosingDate keeps its earlier value, which is null on the first run,
            // and DispClosingDateValidation then rejects every date.
            Task.WaitAll(new Task[] { prcRecentAccountClosingDate }, 20*1000);

            // Every DispClosingDate change makes ExecuteCommand re-query IsCanExecuteExcution,
            // which depends on the date validation.
            new PropertyChangedEventListener(this).RegisterHandler(
                () => DispClosingDate,
                (s, e) => ExecuteCommand?.RaiseCanExecuteChanged());

            // Returns at once; the loaded record arrives in a continuation that sets
            // DispClosingDate, enables the picker and clears IsBusy.
            this.GetConfirmationProcesses();
        } 

        #region Command

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand != null)
                {
                    return _closeCommand;
                }
                else
                {
                    return _closeCommand = new ViewModelCommand(() =>
                    {
                        this.CloseClick();
                    });
                }
            }
        }

        /// <summary>
        /// 実行ボタンクリック
        /// </summary>
        public ViewModelCommand ExecuteCommand
        {
            get
            {
                if (_executeCommand != null)
                {
                    return _executeCommand;
                }
                else
                {
                    // IsCanExecuteExcution, passed as the second argument, decides whether the
                    // button is enabled; the body itself still checks IsBusy.
                    return _executeCommand = new ViewModelCommand(() =>
                    {
                        ///画面操作ログの出力
                        AddOperationLog("U_3_2","Exec", FormTitle + "実行");

                        // Does nothing while a load or another run still holds IsBusy.
                        if (!IsBusy)
                        {
                            //メッセージリスト
                            List<string> errMsgList = new List<string>();
                            try
                            {
                                IsBusy = true;
                                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003,
                                                                        new string[] { "買掛締め解除処理", "実行" },
                                                                        MessageBoxDefaultButton.Button1) == DialogResult.No)
                                {
                                    // Answering No leaves through the finally, which clears IsBusy
                                    // again.
                                    return;
                                }

                                //締め日
                                DateTime _closingDate = new DateTime();

                                //エラー有無
                                bool hasErrorFlag = false;

                                //買掛締め解除処理を順次実行
                                List<string> resulut = ExecuteClosingCancelBatch(ref _closingDate, this.DispClosingDate);

                                //エラーしたら
                                if (resulut.Count > 0)
                                {
                                    // The batch stops at the first failing month, so these are
                                    // that month's messages. They are merged here without
                                    // duplicates.
                                    foreach (string errMsg in resulut)
                                    {
                                        // Because the test is Count() <= 50, an entry is still
                                        // added when the list holds 50, so the list can reach 51
                                        // messages.
                                        if (!errMsgList.Contains(errMsg) && errMsgList.Count()<=50)
                                        {
                                            errMsgList.Add(errMsg);
                                        }
                                    }

                                    // Invoke marshals the dialog to the dispatcher captured in the
                                    // constructor.
                                    CurrentDispatcher.Invoke(new Action(() =>
                                    {
                                        ShowMessage.ShowMessages(
                                            errMsgList,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1);
                                    }));

                                    // Setting the flag skips the final-month release below, so
                                    // nothing at or before DispClosingDate is touched after a
                                    // failed month.
                                    hasErrorFlag = true;
                                }

                                if (!hasErrorFlag)
                                {
                                    // _closingDate == DispClosingDate なら解除対象ありと判定
                                    if (_closingDate == this.DispClosingDate)
                                    {
                                        // The batch loop never releases DispClosingDate itself, so
                                        // when it stops exactly on that date the month is checked
                                        // and released here. Example: with March as the latest
                                        // closed month and January selected, the loop releases
                                        // March and February, stops on the normalized January
                                        // date, and this block releases January.
                                        AccountsPayableSummaryServices BCservices = new AccountsPayableSummaryServices();
                                        var result = new ApiResultModel();
                                        CheckResponse response = new CheckResponse();
                                        // The value already equals DispClosingDate; the
                                        // non-nullable copy is what the task passes to
                                        // CheckCancelClosing and what builds the message text.
                                        _closingDate = this.DispClosingDate.Value;
                                        var taskCheck = Task.Run(async () =>
                                        {
                                            result = await BCservices.CheckCancelClosing(_closingDate);

                                            // A null or "[]" body leaves the default
                                            // CheckResponse, whose null errorMessage counts as no
                                            // objection.
                                            if (result != null && result.ResponseBody != null && "[]".Equals(result.ResponseBody) == false)
                                            {
                                                response = JsonConvert.DeserializeObject<CheckResponse>(result.ResponseBody);
                                            }
                                        });

                                        // WaitAll throws AggregateException if the check faulted,
                                        // which the catch below logs and rethrows. A plain 20 s
                                        // timeout runs neither branch and ends the command without
                                        // a message.
                                        if (Task.WaitAll(new Task[] { taskCheck }, 20000))
                                        {
                                            //買掛締め解除可能?
                                            if (response.errorMessage == null || response.errorMessage.Any() == false)
                                            {
                                                CurrentDispatcher.Invoke(new Action(() =>
                                                {
                                                    // The parameterless overload posts the release for
                                                    // DispClosingDate and returns before it completes;
                                                    // its continuation shows the result and reloads. The
                                                    // finally below therefore runs before that release
                                                    // finishes.
                                                    ExecuteClosingCancel();
                                                }));
                                            }
                                            else
                                            {
                                                //対象年月の締処理エラー
                                                string errMessage = ShowMessage.GetErrorMessage(
                                                    MessageError.E0033,
                                                    new string[] {
                                                        _closingDate.Year + "年" + _closingDate.ToString("MM") + "月の買掛締め解除"
                                                    });

                                                if (!errMsgList.Contains(errMessage))
                                                {
                                                    errMsgList.Add(errMessage);
                                                }

                                                if (response.errorMessage != null)
                                                {
                                                    foreach (string errMsg in response.errorMessage)
                                                    {
                                                        if (!errMsgList.Contains(errMsg) && errMsgList.Count() <= 50)
                                                        {
                                                            errMsgList.Add(errMsg);
                                                        }
                                                    }
                                                }

                                                CurrentDispatcher.Invoke(new Action(() =>
                                                {
                                                    ShowMessage.ShowMessages(
                                                        errMsgList,
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Error,
                                                        MessageBoxDefaultButton.Button1);
                                                }));
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Logs the stack trace and message, then rethrows to the command's
                                // caller; the finally still clears IsBusy.
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                                throw ex;
                            }
                            finally
                            {
                                IsBusy = false;
                            }
                        }
                    }, IsCanExecuteExcution);
                }
            }
        }

        /// <summary>
        /// 買掛締め解除を順次実行する
        /// </summary>
        public List<string> ExecuteClosingCancelBatch(ref DateTime closingDate, Nullable<DateTime> _DispClosingDate)
        {
            //最終買掛締め日を取得する
            Task taskTopluBatch = null;
            // Releases closed months newest first, from the latest closed month down to, but not
            // including, _DispClosingDate, one synchronous ExecuteClosingCancel call per month. It
            // reports through closingDate where the walk stopped.
            List<string> resultList = new List<string>();
            // Re-reads the latest closed month so the walk starts from the server's current state
            // rather than the value loaded in Initialize.
            taskTopluBatch = Task.Run(async () =>
            {
                ConfirmationProcessesServices services = new ConfirmationProcessesServices();
                this.RecentAccountClosingDate = await services.GetRecentAccountPayableDate();
            });

            // Waits at most 20 s; after a timeout the field keeps its earlier value, so the walk
            // may start from the date read during Initialize.
            Task.WaitAll(new Task[] { taskTopluBatch }, 20000);

            if (this.RecentAccountClosingDate == null)
            {
                // With no closed month nothing is released and closingDate is left as passed in,
                // so the caller compares its unchanged default DateTime against DispClosingDate.
                return resultList;
            }

            var aggregatedDate = this.RecentAccountClosingDate.Value;
            
            // A null _DispClosingDate makes this lifted comparison false, so nothing is released
            // and closingDate becomes the latest closed month.
            while (aggregatedDate > _DispClosingDate)
            {
                // Each month is checked and posted, waiting for both, before the next one starts.
                var result = this.ExecuteClosingCancel(aggregatedDate);

                if (result.Count > 0)
                {
                    foreach (string errMsg in result)
                    {
                        if (!resultList.Contains(errMsg) && resultList.Count() <= 50)
                        {
                            resultList.Add(errMsg);
                        }
                    }
                    // Stops at the first month with errors; closingDate then holds that month, and
                    // the caller skips the final release because errors were returned.
                    break;
                }
                
                // 締め月を1ヶ月前に戻す
                aggregatedDate = new DateTime(aggregatedDate.Year, aggregatedDate.Month, aggregatedDate.Day);
                // The line above drops the time of day. AddMonths(-1) clamps to the shorter month,
                // so 31 March 2020 becomes 29 February 2020. setDispClosingDate then applies the
                // same normalization DispClosingDate gets, so an exact equality with it can occur.
                aggregatedDate = aggregatedDate.AddMonths(-1);
                aggregatedDate = setDispClosingDate(aggregatedDate).Value;
            }

            // Holds the first date not later than _DispClosingDate, or the failing month after a
            // break.
            closingDate = aggregatedDate;

            return resultList;
        }

        /// <summary>
        /// Releases one month synchronously. It checks with CheckCancelClosing and posts
        /// PostClosingCancel only when the check returns no error messages. It returns the messages
        /// to show, and an empty list means the month counts as released.
        /// </summary>
        public List<string> ExecuteClosingCancel(Nullable<DateTime> closingDate)
        {
            List<string> errMsgList = new List<string>();
            Task task = null;

            AccountsPayableSummaryServices BCservices = new AccountsPayableSummaryServices();
            ApiResultModel result = new ApiResultModel();
            try
            {
                // The finally clears IsBusy on every return, including inside a batch run started
                // by ExecuteCommand, so IsBusy is false again after each month.
                IsBusy = true;

                task = Task.Run(async () =>
                {
                    // closingDate.Value throws when closingDate is null; the catch below logs it
                    // and adds an error message, so the caller does not treat the month as
                    // released.
                    result = await BCservices.CheckCancelClosing(closingDate.Value);
                });
                // WaitAll throws AggregateException when the task faulted, which the catch turns
                // into an E0033 message. A 20 s timeout returns a single E9999 message naming the
                // month; the task is not cancelled.
                if (!Task.WaitAll(new Task[] { task }, 20000))
                {
                    //タイムアウトエラー
                    errMsgList.Add(ShowMessage.GetErrorMessage(
                        MessageError.E9999,
                        new string[] {
                            closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の買掛締め解除はタイムアウトしました。"
                        }));
                    return errMsgList;
                }

                CheckResponse response = new CheckResponse();

                // A null or "[]" body keeps the empty CheckResponse, which is treated as no
                // objection.
                if (result != null && result.ResponseBody != null && "[]".Equals(result.ResponseBody) == false)
                {
                    response = JsonConvert.DeserializeObject<CheckResponse>(result.ResponseBody);
                }
                //買掛締め解除可能?
                if (response.errorMessage == null || response.errorMessage.Any() == false)
                {
                    task = Task.Run(async () =>
                    {
                        // ToShortDateString formats with the current culture, so the date text
                        // sent depends on the machine's settings.
                        result = await BCservices.PostClosingCancel(closingDate == null ? null : closingDate.Value.ToShortDateString());
                    });
                    // Allows 600000 ms = 10 minutes for the release itself, far longer than the 20
                    // s check.
                    if (Task.WaitAll(new Task[] { task }, 600000))
                    {

                        ClosingReleaseResult closingReleaseResult = new ClosingReleaseResult();

                        // Only 200 and 201 bodies are read; any other status adds an error
                        // message, so the batch stops at that month.
                        if (result.StatusCode == 200 || result.StatusCode == 201)
                        {
                            // Only error_count decides failure. If error_count is positive but
                            // error_message is empty, nothing is added and the caller treats the
                            // month as released.
                            closingReleaseResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
                            int successResult = closingReleaseResult.success_count;
                            var body = successResult.ToString();
                            int errorResult = closingReleaseResult.error_count;
                            body = errorResult.ToString();

                            //エラーしたら
                            if (closingReleaseResult.error_count > 0)
                            {
                                // A null error_message throws here, and the catch reports E0033
                                // for the month instead.
                                foreach (string errMsg in closingReleaseResult.error_message)
                                {
                                    if (!errMsgList.Contains(errMsg) && errMsgList.Count() <= 50)
                                    {
                                        errMsgList.Add(errMsg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //年月の締処理エラー
                            errMsgList.Add(ShowMessage.GetErrorMessage(
                                MessageError.E0033,
                                new string[] {
                                    closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の買掛締め解除"
                                }));
                        }
                    }
                    else
                    {
                        //タイムアウトエラー
                        string errMessage = ShowMessage.GetErrorMessage(
                            MessageError.E9999,
                            new string[] {
                                closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の買掛締め解除はタイムアウトしました。"
                            });

                        // On a 10-minute timeout a single E9999 message naming the month is
                        // returned; the posted task keeps running.
                        if (!errMsgList.Contains(errMessage))
                        {
                            errMsgList.Add(errMessage);
                        }
                    }
                }
                else if (errMsgList.Count == 0)
                {
                    //年月の締処理エラー
                    string errMessage = ShowMessage.GetErrorMessage(
                                MessageError.E0033,
                                new string[] {
                                    closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の買掛締め解除"
                                });

                    // Reached when the check returned error messages. The month headline goes
                    // first, then the server's messages, merged without duplicates and capped at
                    // 51 entries.
                    if (!errMsgList.Contains(errMessage))
                    {
                        errMsgList.Add(errMessage);
                    }

                    if (response.errorMessage != null)
                    {
                        foreach (string errMsg in response.errorMessage)
                        {
                            if (!errMsgList.Contains(errMsg) && errMsgList.Count() <= 50)
                            {
                                errMsgList.Add(errMsg);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the declaring type name and stack trace. Any exception from the waits,
                // parsing or message building yields one E0033 message, so a batch stops at this
                // month.
                Logger.Error(MethodBase.GetCurrentMethod().DeclaringType.FullName + ex.StackTrace);
                string errMessage = ShowMessage.GetErrorMessage(
                    MessageError.E0033,
                    new string[] {
                        closingDate?.Year + "年" + closingDate?.ToString("MM") + "月の買掛締め解除"
                    });
                if (!errMsgList.Contains(errMessage))
                {
                    errMsgList.Add(errMessage);
                }
            }
            finally
            {
                IsBusy = false;
            }

            return errMsgList;
        }

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 実行ボタンが有効かチェックする
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteExcution()
        {
            //画面操作のチェック
            if (!IsCanControlCheck())
            {
                // Failing the screen-control check disables execution whatever the date.
                return false;
            }

            //登録チェック
            if (!IsRegistValid())
            {
                // Disabled while DispClosingDateValidation reports an error, that is, when no
                // latest closed month is known or the chosen date is after it.
                return false;
            }

            return true;
        }

        #endregion

        #region Proprty

        /// <summary>
        /// 表示用締日
        /// </summary>
        public Nullable<DateTime> DispClosingDate
        {
            get
            {
                return _dispClosingDate;
            }
            set
            {
                // Compares the incoming value before normalization, so a different day that
                // normalizes to the stored date still assigns and raises PropertyChanged.
                if (_dispClosingDate == value)
                    return;

                Nullable<DateTime> closingDate = value;
                // Normalizes to the company's closing period; for example, with a closing day of
                // 20, 25 March is moved to 25 April before the helper adjusts it.
                closingDate = setDispClosingDate(value);
                _dispClosingDate = closingDate;
                // Triggers the listener registered in Initialize, which re-evaluates
                // ExecuteCommand.
                RaisePropertyChanged();
            }            
        }

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 買掛締解除Butten
        /// </summary>
        public bool IsEnabledExecute
        {
            get
            {
                return _isEnabledExecute;
            }
            set
            {
                if (_isEnabledExecute != value)
                {
                    _isEnabledExecute = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 買掛締解除Pickerコントロール
        /// </summary>
        public bool IsEnabledPicker
        {
            get
            {
                return _isEnabledPicker;
            }
            set
            {
                if (_isEnabledPicker != value)
                {
                    _isEnabledPicker = value;
                    RaisePropertyChanged();
                    // IsEnableExecuteButton reads only IsEnabledExecute, but bindings are told to
                    // re-read it whenever the picker state changes.
                    RaisePropertyChanged("IsEnableExecuteButton");
                }
            }
        }

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 買掛締め月に解除対象レコードが存在ならTrue
        /// </summary>
        public bool HasCancelRecords
        {
            get
            {
                return _hasCancelRecords;
            }
            set
            {
                if (_hasCancelRecords != value)
                {
                    _hasCancelRecords = value;
                    RaisePropertyChanged();
                    // Same extra notification as for the picker, so the button binding re-reads on
                    // every change of this flag.
                    RaisePropertyChanged("IsEnableExecuteButton");
                }
            }
        }

        /// <summary>
        /// 買掛締め解除Button Enable Validation
        /// </summary>
        public bool IsEnableExecuteButton
        {
            get
            {
                // Mirrors IsEnabledExecute; the IsEnabledExecute setter raises only its own name,
                // not this one.
                return this.IsEnabledExecute;
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 締処理情報を取得する
        /// </summary>
        public void GetConfirmationProcesses()
        {
            // Requests the accounts-payable closing record, passing 0 and false as given. The
            // answer is handled in a continuation, so the method returns before the data arrives.
            ConfirmationProcessesServices services = new ConfirmationProcessesServices();
            var result = new ApiResultModel();
            
            var task1 = Task.Run(async () =>
            {               
                result = await services.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountsPayable, 0, false);
            });

            // The continuation runs after the task ends in any state, so IsCompleted is always
            // true here, faults included. Dialogs go through CurrentDispatcher, while the property
            // setters run on the continuation's thread.
            Task.WhenAll(new Task[] { task1 }).ContinueWith((taskResult) =>
                {
                    if (taskResult.IsCompleted)
                    {
                        if (taskResult.IsFaulted)
                        {
                            // データ取得に失敗しました
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                            }));
                        }
                        else
                        {
                            //StatusCode:500台はエラー
                            if (result.StatusCode >= 500)
                            {
                                Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                errMsgList.Add(result.ErrorMessage);

                                CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    ShowMessage.ShowMessages(
                                            errMsgList,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1);
                                }));
                            }
                            // StatusCode:400台は入力チェックNG
                            else if (result.StatusCode >= 400)
                            {
                                Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));

                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    // データ取得に失敗しました
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                }

                                CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    ShowMessage.ShowMessages(
                                            errMsgList,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1);
                                }));
                            }
                            else
                            {
                                // Execution is re-enabled before parsing, but a "[]" body then
                                // disables it again inside setDispClosingDate(string).
                                IsEnabledExecute = true;
                                this.setDispClosingDate(result.ResponseBody);
                                IsEnabledPicker = true;
                            }
                        }

                        // Cleared on every path, ending the busy state set by Initialize.
                        IsBusy = false;
                    }
                }
            );
        }

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 表示用締日を設定する
        /// </summary>
        private void setDispClosingDate(string body)
        {
            // An empty JSON array means there is no closing record: the date is cleared and
            // execution disabled.
            if ("[]".Equals(body))
            {
                DispClosingDate = null;
                IsEnabledExecute = false;

                return;
            }
            else
            {
                try
                {
                    // The body may be a single object or an array; if the single-object parse
                    // throws, the array parse in the catch is tried.
                    _confirmationProcesses = JsonConvert.DeserializeObject<t_confirmation_processes>(body);

                    setDispClosingDateSub();
                }
                catch
                {
                    List<t_confirmation_processes> datas = new List<t_confirmation_processes>();
                    datas = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(body);

                    if (datas != null && datas.Count > 0)
                    {
                        // From an array, the record with the highest id is used.
                        _confirmationProcesses = datas.OrderByDescending(
                          x => x.id).FirstOrDefault();

                        setDispClosingDateSub();
                    }
                }
            }
        }

        /// <summary>
        /// 表示用締日を再設定する
        /// </summary>
        /// <param name="closingDate">締め日</param>
        /// <returns>締め日</returns>
        private Nullable<DateTime> setDispClosingDate(Nullable<DateTime> closingDate)
        {
            Nullable<DateTime> _closingDate = closingDate;

            // Null is returned unchanged without reading login info. Otherwise a
            // closing_date_kubun of 30, or a day not past it, keeps the month, a later day moves
            // to the next month, and CommonUtility then adjusts the date. With 20, 15 March stays
            // in March while 25 March becomes 25 April first. A null kubun fails both tests and
            // always takes the next-month branch.
            if (closingDate == null)
            {
                return _closingDate;
            }

            // 会社情報．締日（月末：特殊処理：「30」）
            Nullable<byte> _closingDayKubun = ((m_login_users)PeldeRelWindow.
                                CurrentProperties["LoginInfo"]).m_own_company.closing_date_kubun;

            // 締日取得 or 締日+1ヶ月
            if (_closingDayKubun == 30 || closingDate.Value.Day <= _closingDayKubun)
            {
                // 締日取得
                _closingDate = CommonUtility.GetDateConsideredClosingDayKubun(closingDate, _closingDayKubun);
            }
            else
            {
                // 締日+1ヶ月
                _closingDate = CommonUtility.GetDateConsideredClosingDayKubun(closingDate.Value.AddMonths(1), _closingDayKubun);
            }

            // This result, not the input, is what DispClosingDate stores.
            return _closingDate;
        }

        private void setDispClosingDateSub()
        {
            // Assigning through the property normalizes closing_date; a null falls back to today,
            // normalized the same way.
            DispClosingDate = _confirmationProcesses.closing_date;

            if (DispClosingDate == null)
            {
                DispClosingDate = DateTime.Today;
            }

            ApiResultModel result = new ApiResultModel();
            AccountsPayableSummaryServices cps = new AccountsPayableSummaryServices();

            var wait1 = Task.Run(async () =>
            {
                // Asks whether the displayed month has records to release, sending the normalized
                // date as a current-culture short date.
                result = await cps.CanClosingCancel(_dispClosingDate?.ToShortDateString());

            });


            // Unlike GetConfirmationProcesses, this continuation never touches IsBusy, and any
            // error leaves HasCancelRecords unchanged.
            Task.WhenAll(new Task[] {wait1}).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        // データ取得に失敗しました
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));

                        return;
                    }

                    //StatusCode:500台はエラー
                    if (result.StatusCode >= 500)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                    errMsgList,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1);
                        }));

                        return;
                    }
                    // StatusCode:400台は入力チェックNG
                    if (result.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));

                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            // データ取得に失敗しました
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(
                                    errMsgList,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1);
                        }));

                        return;
                    }

                    bool respData = false;
                    try
                    {
                        // bool.TryParse accepts only true or false, ignoring case; any other body
                        // leaves respData false, so HasCancelRecords becomes false.
                        bool.TryParse(result.ResponseBody, out respData);
                    }
                    catch
                    {

                    }

                    HasCancelRecords = respData;
                }
            }
            );

        }

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 締解除処理を行う
        /// </summary>
        public void ExecuteClosingCancel()
        {
            //インスタンス生成            
            AccountsPayableSummaryServices cps = new AccountsPayableSummaryServices();
            // Posts the release for the current DispClosingDate without waiting; the continuation
            // reports the outcome and reloads the closing record.
            ApiResultModel result = new ApiResultModel();

            var wait1 = Task.Run(async () =>
            {
                // IsBusy is set from inside the task, so it is raised on a pool thread once the
                // request starts.
                IsBusy = true;

                //買掛締め解除処理を実行
                result = await cps.PostClosingCancel(DispClosingDate?.ToShortDateString());
            });

            Task.WhenAll(new Task[] { wait1 }).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        // データ取得に失敗しました
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else
                    {
                        //StatusCode:500台はエラー
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(
                                        errMsgList,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1);
                            }));
                        }
                        //StatusCode:400台は入力チェックNG
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));

                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                // データ取得に失敗しました
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }

                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(
                                        errMsgList,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1);
                            }));
                        }
                        else
                        {
                            // Success disables execution, shows the release result and reloads.
                            // The reload sets DispClosingDate and HasCancelRecords again and
                            // re-enables execution unless its body is "[]".
                            IsEnabledExecute = false;
                            setClosingCancel(result.ResponseBody);
                            GetConfirmationProcesses();
                        }
                    }

                    // Cleared on every path once the post has finished.
                    IsBusy = false;
                }
            }
            );
        }

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 締解除処理結果を設定する
        /// </summary>
        private void setClosingCancel(string body)
        {
            // A "[]" body shows no dialog at all.
            if ("[]".Equals(body))
            {
                return;
            }
            else
            {
                try
                {
                    // Tries a single object first, then the first element of an array if that
                    // parse throws.
                    _closingResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(body);

                    dispKekkaDialog();
                }
                catch
                {
                    List<ClosingReleaseResult> datas = new List<ClosingReleaseResult>();
                    datas = JsonConvert.DeserializeObject<List<ClosingReleaseResult>>(body);

                    if (datas != null && datas.Count > 0)
                    {
                        _closingResult = datas.FirstOrDefault();

                        dispKekkaDialog();
                    }
                }
            }
        }

        /// <summary>
        /// [経理関連改善(2020)] Phase1 - IISID対応
        /// 実行結果ダイアログを表示する
        /// </summary>
        private void dispKekkaDialog()
        {
            // A positive error_count opens the error dialog through a TransitionMessage; zero or
            // less shows the I0015 information message.
            if (_closingResult.error_count > 0)
            {
                using (var vm = new Z_9_3ViewModel())
                {
                    vm.ErrorLabel = "買掛締め解除処理が失敗しました。";

                    if (_closingResult.error_message != null)
                    {
                        // Server messages are joined one per line.
                        vm.ErrorMessage = string.Join("\n", _closingResult.error_message);
                    }

                    // The dialog view model is disposed when the using block ends, right after
                    // Raise returns.
                    Messenger.Raise(new TransitionMessage(vm, "ResultCommand"));
                }
            }
            else
            {
                //Dialogを表示
                CurrentDispatcher.Invoke(new Action(() =>
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0015, new string[] { "買掛締め解除処理" }, MessageBoxDefaultButton.Button1);
                }));
            }


        }

        #endregion

        #region Validation
        /// <summary>
        /// InvalidResult
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            // No object-level error is ever reported; validation happens only through the
            // per-property indexer.
            get { return null; }
        }

        /// <summary>
        /// ValidationResult
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = null;
                // Only DispClosingDate is validated; other names return null, meaning no error.
                if (columnName == "DispClosingDate")
                {
                    result = DispClosingDateValidation();
                }
                
                return result;
            }
        }

        /// <summary>
        /// 登録バリデーションチェック
        /// (プロパティの値が正常ならtrue, 正常でないならfalse)
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // エラーの場合
            if (RegistValid().Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 登録バリデーション
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // エラーメッセ―ジリストを作成
            List<string> errorList = new List<string>
            {
                DispClosingDateValidation()
            };

            // 空白を削除
            errorList.RemoveAll(s => s == string.Empty);

            // Passing checks return empty strings and are removed, so the count equals the number
            // of failed checks, at most one here.
            return errorList;
        }

        /// <summary>
        /// 締確認年月日のValidationチェック
        /// </summary>
        /// <returns></returns>
        private string DispClosingDateValidation()
        {
            // A null RecentAccountClosingDate rejects every date; otherwise only a date after it
            // fails, and a null DispClosingDate compares false and passes. For example, with
            // 2020-03-31 as the latest closed date, 2020-04-30 fails and 2020-02-29 passes.
            if (RecentAccountClosingDate == null || (RecentAccountClosingDate != null && DispClosingDate > RecentAccountClosingDate))
            {
                // 買締めされていない月は指定できません。
                return ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { "買締めされていない月は指定できません。" });
            }

            // Empty means valid; RegistValid removes it.
            return string.Empty;
        }

        #endregion

        /// <summary>
        ///チェック結果response用
        /// </summary>
        private class CheckResponse
        {
            /// <summary>
            /// Shape of the CheckCancelClosing response body as Json.NET maps it from matching
            /// keys. Only errorMessage is read, and a null or empty errorMessage means the month
            /// may be released.
            /// </summary>
            public int[] m_supplier_id { get; set; }
            public string[] c_closing_date1 { get; set; }
            public string[] billing_closing_date { get; set; }
            public string[] errorMessage { get; set; }

            /// <summary>
            /// デフォルトコンストラクター
            /// </summary>
            public CheckResponse()
            {

            }
        }
    }
}

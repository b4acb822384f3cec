/*
 * Edits a bulk deposit slip. It loads the bank and deposit-type choices, loads an existing slip
 * when an ID was given, registers the slip through DepositsServices and then opens the allocation
 * screen for it. The parameterized constructor captures the dispatcher, the processing flag, the
 * caller's window name and the slip ID. For a new slip it also presets the staff from the login
 * user. LoadedCommand fills the choice lists and, when an ID is set, swaps in the server's copy of
 * the slip. SaveCommand validates, posts and copies back the returned id and code, then records a
 * return value for the caller under a combined key. Finally it chains into AllocationCommand,
 * which needs a saved slip id.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.DepositAndWithdrawalEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// E_3_1 入金伝票入力（一括）のViewModelクラス
    /// </summary>
    public class E_3_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "E_3_1";

        #region field
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _saveCommand;
        private ViewModelCommand _allocationCommand;
        private ViewModelCommand _closeCommand;
        private t_depositsCondition _depositsCondition = new t_depositsCondition();
        /// <summary>
        /// Typed as object because it holds whatever EnumHelper.ToCollection returns.
        /// </summary>
        private object _depositClassificationList;
        private Dictionary<string, string> _bankList;
        /// <summary>
        /// 呼出元画面名
        /// </summary>
        private string parentWindowName;
        #endregion

        #region constractor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public E_3_1ViewModel() { }

        /// <summary>
        /// パラメータ付コンストラクタ
        /// </summary>
        /// <param name="paramProcessingFlag">0:新規,1:更新</param>
        /// <param name="depositId">登録伝票ID</param>
        /// <param name="paramParentName">呼出元画面</param>
        public E_3_1ViewModel(int? paramProcessingFlag, int? depositId, string paramParentName)
        {
            // Only this constructor assigns CurrentDispatcher; the parameterless one does not.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            this.parentWindowName = paramParentName;
            // A null depositId marks a new slip. LoadedCommand then skips the detail fetch, and
            // AllocationCommand stays blocked until a save.
            _depositsCondition.id = depositId;
            // 新規はログインユーザーに紐づく自社担当者を担当者にする（E_5_1 はその担当者で絞り込む）
            if (depositId == null)
                _depositsCondition.m_own_company_staff_id = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_login_user_connections.FirstOrDefault()?.m_own_company_staff_id;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 入金伝票
        /// </summary>
        public t_depositsCondition DepositsCondition
        {
            get { return _depositsCondition; }
            set
            {
                // The comparison is by reference, so assigning the same instance does not notify.
                if (_depositsCondition == value)
                    return;
                _depositsCondition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 入金区分の選択肢
        /// </summary>
        public object DepositClassificationList
        {
            get { return _depositClassificationList; }
            set
            {
                // There is no equality check, so every assignment notifies the view.
                _depositClassificationList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 銀行の選択肢（id, 表示名）
        /// </summary>
        public Dictionary<string, string> BankList
        {
            get { return _bankList; }
            set
            {
                _bankList = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region コマンド定義
        /// <summary>
        /// 画面ロードコマンド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // Busy is set on the calling thread before the worker starts, and it is
                        // cleared after the try/catch whatever the outcome.
                        IsBusy = true;
                        _ = Task.Run(async () =>
                        {
                            try
                            {
                                // The choice lists are filled before the slip is loaded. Both
                                // steps share one try, so a failure here skips the detail load.
                                await GetComboBoxSource(new CommonUtility());
                                if (_depositsCondition.id != null)
                                {
                                    // The detail fetch runs only for an existing slip.
                                    var result = await new DepositsServices().GetDepositDetailAsync(_depositsCondition.id.Value);
                                    if (result.StatusCode >= 400)
                                    {
                                        // ShowError marshals its own dialog to the dispatcher, so
                                        // it can be called from this worker.
                                        ShowError("検索", result);
                                    }
                                    else
                                    {
                                        // The whole object is replaced through the setter so
                                        // bindings are notified. Later saves post this new
                                        // instance.
                                        DepositsCondition = JsonConvert.DeserializeObject<t_depositsCondition>(result.ResponseBody);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message);
                                CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070));
                            }
                            IsBusy = false;
                        });
                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 登録コマンド
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(myWindowName, "Save", FormTitle + "登録");
                        // The busy check comes after logging, so a save attempted during loading
                        // is logged and ignored.
                        if (IsBusy)
                            return;
                        // The user confirms before validation runs, so errors are listed only
                        // after answering Yes.
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "入金伝票", "登録" }) == DialogResult.No)
                            return;
                        // 入力チェック
                        var errMsgList = _depositsCondition.RegistValid();
                        // Any validation message stops the save, and all messages appear together
                        // in one dialog.
                        if (errMsgList.Count > 0)
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        IsBusy = true;
                        ApiResultModel result = null;
                        try
                        {
                            // Blocks the calling thread until the post finishes. An exception
                            // arrives wrapped in an AggregateException and is caught below.
                            result = Task.Run(() => new DepositsServices().PostDepositSuppliers(_depositsCondition)).Result;
                        }
                        catch (Exception e)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message);
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }
                        IsBusy = false;
                        // A null result means the exception was already logged and shown.
                        if (result == null)
                            return;
                        if (result.StatusCode >= 400)
                        {
                            ShowError("登録", result);
                            return;
                        }
                        // Only id and deposit_code are copied from the response. The edited
                        // instance stays bound, and all other fields keep what was entered.
                        var saved = JsonConvert.DeserializeObject<t_depositsCondition>(result.ResponseBody);
                        _depositsCondition.id = saved.id;
                        _depositsCondition.deposit_code = saved.deposit_code;
                        // After the first successful save the screen switches to update mode (1),
                        // so later saves are updates.
                        ProcessingFlag = 1;
                        // 呼出元へ返す値（キー：呼出元|E_3_1、E_5_1 が再検索する）
                        PeldeRelWindow.CurrentProperties[parentWindowName + "|" + myWindowName] = new Models.Common.CommonPageDataCollection() { ReturnCode = 1, ProcessingFlag = ProcessingFlag };
                        // 登録した入金を案件に割り振る
                        AllocationCommand.Execute();
                    });
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// 入金割振コマンド（E_3_2）
        /// </summary>
        public ViewModelCommand AllocationCommand
        {
            get
            {
                if (_allocationCommand == null)
                {
                    _allocationCommand = new ViewModelCommand(() =>
                    {
                        // AllocationCommand can also be invoked on its own. While the slip has no
                        // id it shows E0003 and stops.
                        if (_depositsCondition.id == null)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "登録済みの入金伝票" }, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        // The allocation view model receives this same condition instance and is
                        // disposed once its dialog closes.
                        using (var vm = new E_3_2ViewModel(_depositsCondition))
                        {
                            Messenger.Raise(new TransitionMessage(vm, "AllocationCommand"));
                        }
                    });
                }
                return _allocationCommand;
            }
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() => { CloseClick(); });
                }
                return _closeCommand;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// ドロップダウンリストの選択肢を作成
        /// </summary>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            // Deposit types come from the helper's display list, with an empty entry added.
            DepositClassificationList = EnumHelper.ToCollection<DepositType>(DepositTypeHelper.GetDisplayList(), append_empty: true);
            var bankList = new Dictionary<string, string>();
            List<m_banks> m_bank = await util.GetBankListAsync(true);
            // A null bank list leaves the dictionary empty, so BankList is still assigned a
            // non-null value.
            if (m_bank != null)
            {
                foreach (var item in m_bank)
                {
                    // For example, bank "X" with branch "Y" shows as "X (Y)", and without a branch
                    // just "X". Keys are the id strings, and Dictionary.Add throws on a repeated
                    // id.
                    string branchName = string.IsNullOrEmpty(item.branch_name) ? "" : " (" + item.branch_name + ")";
                    bankList.Add(item.id.ToString(), item.bank_name + branchName);
                }
            }
            BankList = bankList;
        }

        /// <summary>
        /// APIのエラーを表示します
        /// </summary>
        private void ShowError(string operation, ApiResultModel result)
        {
            // E0033 naming the operation comes first; the server message is added only when it is
            // non-empty.
            var errMsgList = new List<string>();
            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { operation }));
            if (!string.IsNullOrEmpty(result.ErrorMessage))
            {
                errMsgList.Add(result.ErrorMessage);
            }
            // Invoking through the dispatcher lets both the worker in LoadedCommand and the
            // UI-thread SaveCommand call this method.
            CurrentDispatcher.Invoke(() =>
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            });
        }
        #endregion
    }
}

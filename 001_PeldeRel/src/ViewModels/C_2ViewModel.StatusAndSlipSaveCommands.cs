/*
 * Saves slip data for the selected tab, registers slips picked in selection dialogs, and moves the
 * project's status forward. Each command checks IsBusy, confirms with the user, builds a
 * ProjectSlipRegistModel with update flags set to 1 and hands it to RegistSaveData. RegistSaveData
 * validates, posts in the background and, on success, reloads the screen through the dispatcher.
 * For a status change, ChangeStatus runs as the pending action after that save. It picks the next
 * status, then SaveProjectBase posts it. SaveProjectBaseInternalCopy then reads the status and
 * flag fields that ChangeStatus wrote.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Tools;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using GrapeCity.Windows.SpreadGrid;


namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 一時保存
        /// </summary>
        private void SaveToTemporary()
        {
            // 確認メッセージ表示可否チェック
            if (!ShowSaveMessage())
            {
                return;
            }

            // 見積書、売上書、納品書、請求書、発注書、原価明細存在チェック
            if (!IsUpdChecks(0, 0, 0, 1, 0, 0, 0, 0, 0))
            {
                // The fourth argument is the temporary-sales position (the order is estimate,
                // sale, advance, temporary, invoice, order, cost1, cost2, cost3, as in
                // RegistSelectSlip), so only the temporary-sales slip is checked.
                return;
            }

            // RegistSaveData also sets the flag for the current tab. On the estimate tab, for
            // example, both quotation_update_flag and temporary_sales_update_flag end up as 1.
            var registModel = new ProjectSlipRegistModel();

            // 伝票明細を登録する
            registModel.temporary_sales_update_flag = 1;
            RegistSaveData(registModel);

        }

        /// <summary>
        /// 発行
        /// </summary>
        protected virtual void SaveToLetter()
        {
        }


        /// <summary>
        /// One-shot callback for RegistSaveData. It reads and clears the field at its start, and
        /// runs the action only after a successful save and reload. If the save fails or returns
        /// early, the action is dropped.
        /// </summary>
        private Action _afterSaveAction;

        /// <summary>
        /// 原価移動・売上登録
        /// </summary>
        public ViewModelCommand ChangeStatusCommand
        {
            get
            {
                // The command is created on first access and cached in the field, so every binding
                // shares one instance.
                return _changeStatusCommand
                    ?? (_changeStatusCommand = new ViewModelCommand(
                        () =>
                        {
                            // Presses are ignored while a save is running; RegistSaveData sets
                            // IsBusy from its background task and clears it when the request
                            // finishes.
                            if (IsBusy)
                            {
                                return;
                            }

                            // The slip data is saved first, and the status change comes after it.
                            // RegistSaveData does its server work in the background and runs the
                            // status change only after the save has succeeded and the screen reloaded.
                            _afterSaveAction = ChangeStatus;
                            RegistSaveData();
                            
                        }));
            }
        }

        /// <summary>
        /// 原価移動・売上登録可否
        /// </summary>
        public virtual bool IsChangeStatus
        {
            // Returns false here; being virtual, a derived view model can override it.
            get { return false; }
        }

        /// <summary>
        /// 原価移動・売上登録
        /// </summary>
        protected void ChangeStatus()
        {

            var isForceClose = false;
            var isForceDetail = false;
            // These flags are fields because SaveProjectBase and SaveProjectBaseInternalCopy read
            // them later. Resetting them here keeps values from an earlier run out of this one.
            _isStatusChangeProcess = false;
            DialogResult result = DialogResult.None;

            // Stays false on this path, so the dialog gets false and the internal-copy request
            // later sends 0 for it.
            _isCostDeleteProcess = false;

            // _beforeStatus is nullable, so a null status falls to the default case and the method
            // returns without doing anything.
            _beforeStatus = ProjectDetail.status;
            _afterStatus = 3;
            // Status mapping: 1 becomes 3 and 3 becomes 5, both through the dialog below. 2
            // becomes 3 and 4 becomes 5 after a plain yes/no question. For example, status 3 gives
            // _afterStatus 5 and opens the Z_7_12ViewModel dialog.
            switch (_beforeStatus)
            {
                case 1:
                    _afterStatus = 3;
                    _isStatusChangeProcess = true;
                    break;

                case 2:
                    _afterStatus = 3;
                    break;

                case 3:
                    _afterStatus = 5;
                    _isStatusChangeProcess = true;
                    break;

                case 4:
                    _afterStatus = 5;
                    break;
                default:
                    return;
            };


            if (_isStatusChangeProcess)
            {
                _isCostsAddProcess = false;
                _isDetailsAddProcess = false;
                using (var vm = new Z_7_12ViewModel(_isCostDeleteProcess, _beforeStatus, _afterStatus, true))
                {
                    // ReturnModel is read as soon as Raise returns, so the dialog must have filled
                    // it by then.
                    Messenger.Raise(new TransitionMessage(vm, "ChangeStatusCommand"));

                    // Only ReturnCode 0 continues. Any other code leaves result as None, so
                    // SaveProjectBase is not called.
                    switch (vm.ReturnModel.ReturnCode)
                    {
                        case 0:
                            // DataClass values: 1 adds both details and costs, 2 adds details
                            // only, 3 adds costs only. Any other value, or a non-int, adds
                            // neither.
                            var retDetailClass = vm.ReturnModel.DataClass as int?;

                            if (!_isCostDeleteProcess)
                            {
                                if (retDetailClass == 1 || retDetailClass == 2)
                                {
                                    _isDetailsAddProcess = true;
                                }
                                if (retDetailClass == 1 || retDetailClass == 3)
                                {
                                    _isCostsAddProcess = true;
                                }
                                // With nothing to add, the internal-copy step is turned off, and
                                // SaveProjectBase only updates the base record.
                                if (!_isDetailsAddProcess && !_isCostsAddProcess)
                                {
                                    _isStatusChangeProcess = false;
                                }
                            }
                            result = DialogResult.Yes;
                            break;

                    }
                }
            }
            else if (isForceDetail)
            {
                result = DialogResult.Yes;
            }
            else
            {
                // Statuses 2 and 4 skip the dialog and ask a yes/no question. Only Yes proceeds to
                // the save.
                result = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new[] { "案件基本情報", "登録" });
            }
            
            if (result == DialogResult.Yes)
            {
                SaveProjectBase(isForceClose, isForceDetail);
            }

        }

        /// <summary>
        /// 案件基本更新処理
        /// </summary>
        /// <param name="isForceClose"></param>
        /// <param name="isForceDetail"></param>
        public void SaveProjectBase(bool isForceClose, bool isForceDetail = false)
        {

            //各項目のチェック処理を呼び出す。
            var errMsgList = _projectBases.RegistValid();

            // Empty strings from RegistValid are dropped, so only non-empty messages count as
            // errors and block the save.
            errMsgList.RemoveAll(s => s == String.Empty);

            if (errMsgList.Count > 0)
            {
                // Shown through the dispatcher so the message box runs on the UI thread, whichever
                // thread calls this method.
                CurrentDispatcher.Invoke(() =>
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)
                );
                return;
            }

            // Status is read again here, because the slip save that ran before ChangeStatus
            // reloaded ProjectDetail.
            _beforeStatus = ProjectDetail.status;
            switch (_beforeStatus)
            {
                case 1:
                case 2:
                    _projectBases.status = 3;
                    // The fixed +9 hours is added to the current UTC time. Building a new DateTime
                    // from its ticks gives Kind Unspecified, so the value is the shifted
                    // wall-clock time. For example, 15:00 UTC becomes 00:00 the next day.
                    _projectBases.order_date = new DateTime(DateTime.UtcNow.AddHours(9).Ticks); 
                    break;

                case 3:
                case 4:
                    _projectBases.status = 5;
                    _projectBases.sales_date = new DateTime(DateTime.UtcNow.AddHours(9).Ticks);
                    // 締日取得
                    var projectBaseDepositSiteTask = Task.Run(async () =>
                    {
                        var depositsServices = new DepositsServices();
                        // sales_date was just set, so its .Value is present. m_supplier_id must
                        // already hold a value, or .Value throws inside the task.
                        _projectBases.billing_expected_date = await depositsServices.getClosingDate(_projectBases.m_supplier_id.Value, _projectBases.sales_date.Value, false);
                    });
                    // The wait blocks the calling thread for at most 20000 ms (20 seconds). The
                    // post below sends whatever billing_expected_date holds when the wait ends.
                    Task.WaitAll(new[] { projectBaseDepositSiteTask }, 20000);
                    break;
                default:
                    return;
            };

            var servicesForBase = new ProjectBaseServices();
            var resultForBase = new ApiResultModel();

            var taskForBase = Task.Run(async () =>
            {
                resultForBase = await servicesForBase.PostProjectBaseAsync(_projectBases);
            });

            // Blocks for up to 20 seconds for the post; the continuation below then runs once the
            // task has finished.
            Task.WaitAll(new[] { taskForBase }, 20000);
            var task1 = Task.WhenAll(new[] { taskForBase })
                .ContinueWith((resultTask) =>
                {
                    // Success requires both a completed, non-faulted task and HTTP 200. On any
                    // other outcome, the local project objects stay as they were.
                    if (resultTask.IsCompleted && !resultTask.IsFaulted && resultForBase.StatusCode == 200)
                    {
                        var projectTemp = JsonConvert.DeserializeObject<ProjectBases>(resultForBase.ResponseBody);
                        _projectDetail.status = projectTemp.status;
                        _projectDetail.order_date = projectTemp.order_date;
                        _projectDetail.sales_date = projectTemp.sales_date;
                        _projectDetail.billing_expected_date = projectTemp.billing_expected_date;

                        // The four fields returned by the server are written to both
                        // _projectDetail and _projectDetailCopy, so the two objects agree on them.
                        _projectDetailCopy.status = projectTemp.status;
                        _projectDetailCopy.order_date = projectTemp.order_date;
                        _projectDetailCopy.sales_date = projectTemp.sales_date;
                        _projectDetailCopy.billing_expected_date = projectTemp.billing_expected_date;

                        // Runs on the continuation's thread-pool thread. This is why
                        // SaveProjectBaseInternalCopy sends all its UI work through
                        // CurrentDispatcher.
                        if (_isStatusChangeProcess)
                        {
                            SaveProjectBaseInternalCopy();
                        }
                    }
                });

        }


        /// <summary>
        /// 案件基本検索
        /// </summary>
        private void SearchProjectBase(int id)
        {
            var services = new ProjectBaseServices();
            var result = new ApiResultModel();
            // Reset before the fetch, so a failed or empty response leaves an empty ProjectBases
            // rather than the previous project.
            _projectBases = new ProjectBases();
            var task1 = Task.Run(async () =>
            {
                result = await services.GetProjectBaseByIdAsync(id);
            });

            Task.WaitAll(new[] { task1 }, 20000);
            var task2 = Task.WhenAll(new[] { task1 })
                .ContinueWith((resultTask) =>
                {
                    if (resultTask.IsCompleted && !resultTask.IsFaulted)
                    {
                        // A body of exactly "[]" is treated as no match and leaves the empty
                        // instance in place.
                        if (result.StatusCode == 200 && !"[]".Equals(result.ResponseBody))
                        {
                            try
                            {
                                // The response may be a single object or an array. Deserializing
                                // an array into one object throws, so the catch parses a list and
                                // keeps its first element.
                                _projectBases = JsonConvert.DeserializeObject<ProjectBases>(result.ResponseBody);
                            }
                            catch
                            {
                                var projectBases = JsonConvert.DeserializeObject<List<ProjectBases>>(result.ResponseBody);
                                if (projectBases != null && projectBases.Count > 0)
                                {
                                    _projectBases = projectBases.FirstOrDefault();
                                }
                            }
                        }
                    }
                });
            // Waits for the continuation as well, so _projectBases holds its final value when this
            // method returns.
            Task.WaitAny(task2);
        }

        /// <summary>
        /// Requires _beforeStatus and _afterStatus set by ChangeStatus; their .Value is read in the
        /// request. Booleans are sent as 1 or 0.
        /// </summary>
        public void SaveProjectBaseInternalCopy()
        {
            var isSuccess = false;
            try
            {
                // The active cell is saved to tempPosition here. RegistSaveData's reload step sets
                // it back on the grid.
                CurrentDispatcher.Invoke(() => tempPosition = CenterSlipGrid.ActiveCellPosition);

                var services = new ProjectBaseServices();
                var result = new ApiResultModel();
                var task = Task.Run(async () =>
                {
                    var temp = await services.PostProjectInternalCopyAsync(ProjectDetail.id.Value, (_isCostDeleteProcess ? 1 : 0), _beforeStatus.Value, _afterStatus.Value, (_isDetailsAddProcess ? 1 : 0), (_isCostsAddProcess ? 1 : 0));
                    result = temp;
                });
                task.Wait();
                // Any status below 400 counts as success, so 2xx and 3xx responses both show the
                // information message.
                isSuccess = result.StatusCode < 400;
                // Returning from inside the try still runs the finally block. The result message
                // and the screen reload therefore always happen once the internal-copy request
                // has finished.
                return;
            }
            catch (Exception ex)
            {
                // The exception is logged and isSuccess stays false, so the finally block shows
                // the error message.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                CurrentDispatcher.Invoke(() =>
                {
                    if (isSuccess)
                    {
                        ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                    }
                    else
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                    }
                });

                //初期化処理
                CurrentDispatcher.Invoke(() =>
                {
                    // The reload runs whether the copy succeeded or not. The change-tracking reset
                    // clears the edited state for ProjectDetail and Header.
                    IsBusy = false;
                    SetIsChangedInitialize(ProjectDetail);
                    SetIsChanged(Header, false);
                    try
                    {
                        // CellEnter and CellLeave are detached so they don't run while Initialize
                        // and WindowLoad rebuild the grid.
                        CenterSlipGrid.CellEnter -= CellEntered;
                        CenterSlipGrid.CellLeave -= CellLeave;
                        Initialize();
                        WindowLoad();
                    }
                    finally
                    {
                        // Reattached in finally, so the handlers come back even if the reload
                        // throws.
                        CenterSlipGrid.CellEnter += CellEntered;
                        CenterSlipGrid.CellLeave += CellLeave;
                    }
                });
            }

        }

        /// <summary>
        /// ⑦原価登録
        /// </summary>
        public ViewModelCommand SaveToCostCommand
        {
            get
            {
                return _saveToCostCommand
                    ?? (_saveToCostCommand = new ViewModelCommand(
                        () =>
                        {
                            if (IsBusy)
                            {
                                return;
                            }
                            OpenSaveToCost();
                        }));
            }
        }

        /// <summary>
        /// SaveToCostCarrete
        /// </summary>
        protected virtual void OpenSaveToCost()
        {
            // 確認メッセージ表示可否チェック
            if (!ShowSaveMessage())
            {
                return;
            }

            // 見積書、売上書、納品書、請求書、発注書、原価明細1?3存在チェック
            if (!IsUpdChecks(SlipEnum.Type.estimate == _selectedTabEnum ? 1 : 0, SlipEnum.Type.sale == _selectedTabEnum ? 1 : 0, SlipEnum.Type.advance == _selectedTabEnum ? 1 : 0, SlipEnum.Type.temporary == _selectedTabEnum ? 1 : 0, SlipEnum.Type.invoice == _selectedTabEnum? 1 : 0, SlipEnum.Type.order == _selectedTabEnum? 1 : 0, 0, 0, 0))
            {
                return;
            }

            using (var vm = new Z_7_6ViewModel())
            {
                Messenger.Raise(new TransitionMessage(vm, "SaveToCostCommand"));
                // Only ReturnCode 0 registers anything. DataClass is read as a
                // SlipSelectResultModel holding one update flag per slip.
                switch (vm.ReturnModel.ReturnCode)
                {
                    case 0:
                        var returnParam = vm.ReturnModel.DataClass as SlipSelectResultModel;

                        RegistSelectSlip(returnParam);

                        break;

                }
            }
        }

        /// <summary>
        /// 転記元選択登録
        /// </summary>
        public ViewModelCommand SaveToSelectCommand
        {
            get
            {
                return _saveToSelectCommand
                    ?? (_saveToSelectCommand = new ViewModelCommand(
                        () =>
                        {
                            if (IsBusy)
                            {
                                return;
                            }
                            OpenSaveToSelect();
                            
                        }));
            }
        }

        /// <summary>
        /// 転記元選択登録の場合継承して使用する
        /// </summary>
        protected virtual void OpenSaveToSelect()
        {
            // 確認メッセージ表示可否チェック
            if (!ShowSaveMessage())
            {
                return;
            }

            // 見積書、売上書、納品書、請求書、発注書、原価明細1?3存在チェック
            if (!IsUpdChecks(SlipEnum.Type.estimate == _selectedTabEnum ? 1 : 0,SlipEnum.Type.sale == _selectedTabEnum ? 1 : 0, SlipEnum.Type.advance == _selectedTabEnum ? 1 : 0, SlipEnum.Type.temporary == _selectedTabEnum ? 1 : 0, SlipEnum.Type.invoice == _selectedTabEnum ? 1 : 0, SlipEnum.Type.order == _selectedTabEnum ? 1 : 0,SlipEnum.Type.cost1 == _selectedTabEnum ? 1 : 0,SlipEnum.Type.cost2 == _selectedTabEnum ? 1 : 0,SlipEnum.Type.cost3 == _selectedTabEnum ? 1 : 0))
            {
                return;
            }

            // Unlike the cost dialog, this one gets the current tab and the cost, advance-payment
            // and temporary settings, and its check above includes the three cost tabs.
            using (var vm = new Z_7_5ViewModel(SelectedTabEnum, IsCostFunctionFlag, IsAdvancePayment, IsTemporary))
            {
                Messenger.Raise(new TransitionMessage(vm, "SaveToSelectCommand"));
                switch (vm.ReturnModel.ReturnCode)
                {
                    case 0:
                        var returnParam = vm.ReturnModel.DataClass as SlipSelectResultModel;

                        RegistSelectSlip(returnParam);

                        break;

                }
            }
        }

        #region SlipCommand

        /// <summary>
        /// タブと伝票データを関連付け
        /// （５伝票参照から８原価取込み）
        /// </summary>
        /// <param name="retModel"></param>
        private void RegistSelectSlip(SlipSelectResultModel retModel)
        {
            // The flags chosen in the dialog are checked again before registering. The model
            // passed in must not be null.
            if (!IsUpdChecks(retModel.UpdEstimateFlag, retModel.UpdSaleFlag, retModel.UpdAdvanceFlag, retModel.UpdTemporaryFlag, retModel.UpdInvoiceFlag, retModel.UpdOrderFlag, retModel.UpdCost1Flag, retModel.UpdCost2Flag, retModel.UpdCost3Flag))
            {
                return;
            }

            var registModel = new ProjectSlipRegistModel();

            // Each flag equal to exactly 1 sets the matching register field. Any other value
            // leaves that field at its default.
            if (1 == retModel.UpdEstimateFlag)
            {
                registModel.quotation_update_flag = 1;
            }

            if (1 == retModel.UpdSaleFlag)
            {
                registModel.order_update_flag = 1;
            }

            if (1 == retModel.UpdAdvanceFlag)
            {
                registModel.advance_received_update_flag = 1;
            }

            if (1 == retModel.UpdTemporaryFlag)
            {
                registModel.temporary_sales_update_flag = 1;
            }

            if (1 == retModel.UpdInvoiceFlag)
            {
                registModel.billing_update_flag = 1;
            }

            if (1 == retModel.UpdOrderFlag)
            {
                registModel.purchase_order_update_flag = 1;
            }

            if (1 == retModel.UpdCost1Flag)
            {
                registModel.cost_form_update_flag_1 = 1;
                // For each cost form flagged, the required-factor choice is copied as 1 or 0. For
                // example, UpdCost2Flag 1 with UpdRequiredFactorFlag 1 gives
                // cost_form_update_flag_2 = 1 and required_coefficient_flag_2 = 1, while forms 1
                // and 3 stay untouched.
                registModel.required_coefficient_flag_1 = 1 == retModel.UpdRequiredFactorFlag ? 1 : 0;
            }

            if (1 == retModel.UpdCost2Flag)
            {
                registModel.cost_form_update_flag_2 = 1;
                registModel.required_coefficient_flag_2 = 1 == retModel.UpdRequiredFactorFlag ? 1 : 0;
            }

            if (1 == retModel.UpdCost3Flag)
            {
                registModel.cost_form_update_flag_3 = 1;
                registModel.required_coefficient_flag_3 = 1 == retModel.UpdRequiredFactorFlag ? 1 : 0;
            }

            // RegistSaveData adds the current tab's flag as well, so the visible slip is saved
            // together with the chosen ones.
            RegistSaveData(registModel);
        }

        #endregion

        /// <summary>
        /// 確認メッセージ表示確認
        /// </summary>
        /// <returns></returns>
        protected bool ShowSaveMessage()
        {
            // The question is asked only when the configuration flag is on. Only an explicit No
            // cancels; any other result continues.
            if (SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag)
            {
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new[] { "伝票", "登録" }) == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 対象伝票データ一時保存
        /// </summary>
        /// <param name="registModel"></param>
        private void RegistSaveData(ProjectSlipRegistModel registModel = null)
        {
            // Taking and clearing the pending action first means it runs at most once and never
            // carries over into a later save, even when this method returns early.
            var afterSave = _afterSaveAction;
            _afterSaveAction = null;

            if (registModel == null)
            {
                registModel = new ProjectSlipRegistModel();
            }

            // The enum member name is used to build a reflection property name and is recorded as
            // the saved tab name after success.
            string eName = Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);

            // Flags are only ever set to 1 here, never cleared, so flags already set by the caller
            // are kept.
            if (SlipEnum.Type.estimate == _selectedTabEnum)
            {
                registModel.quotation_update_flag = 1;
            }

            if (SlipEnum.Type.sale == _selectedTabEnum)
            {
                registModel.order_update_flag = 1;
            }

            if (SlipEnum.Type.advance == _selectedTabEnum)
            {
                registModel.advance_received_update_flag = 1;
            }

            if (SlipEnum.Type.temporary == _selectedTabEnum)
            {
                registModel.temporary_sales_update_flag = 1;
            }

            if (SlipEnum.Type.invoice == _selectedTabEnum)
            {
                registModel.billing_update_flag = 1;
            }

            if (SlipEnum.Type.order == _selectedTabEnum)
            {
                registModel.purchase_order_update_flag = 1;
            }

            if (SlipEnum.Type.cost1 == _selectedTabEnum)
            {
                registModel.cost_form_update_flag_1 = 1;
            }

            if (SlipEnum.Type.cost2 == _selectedTabEnum)
            {
                registModel.cost_form_update_flag_2 = 1;
            }

            if (SlipEnum.Type.cost3 == _selectedTabEnum)
            {
                registModel.cost_form_update_flag_3 = 1;
            }

            // 与信チェックを行う場合
            if (1 == registModel.order_update_flag)
            {
                decimal? total_amount_tax_included = null;
                // 税込合計金額
                if (SlipEnum.Type.sale != _selectedTabEnum)
                {
                    // On other tabs, the total is read through reflection. For example, eName
                    // "estimate" looks up "t_project_slip_estimate_header". If that property
                    // doesn't exist, the total stays null.
                    PropertyInfo propInfo = _projectDetail.GetType().GetProperty("t_project_slip_" + eName + "_header");
                    if (propInfo != null)
                    {
                        var headers = (t_project_slip_headers)propInfo.GetValue(_projectDetail);

                        total_amount_tax_included = headers?.total_amount_tax_included;
                    }
                }
                else
                { 
                    total_amount_tax_included = _projectDetail?.t_project_slip_sale_header?.total_amount_tax_included;
                }

                // 与信チェック
                if (!IsCreditLimitCheck(total_amount_tax_included))
                {
                    return;
                }

            }

            // 得意先の初回残高が設定されていない場合
            if (5 == ProjectDetail.status && !IsInitialBalance(ProjectDetail.supplier_cd))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "得意先の初回残高が設定されていないため登録", "" });
                return;
            }

            // 伝票制約チェック
            if (!isCanControlLimitCheck(registModel))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0103);
                return;
            }

            // 工事原価計算区分を取得
            var grossProfitCalcKubun = _lastGrossProfitCalcKubun >= 0
                ? _lastGrossProfitCalcKubun
                : _projectDetail.status.Value == 3
                    ? 2
                    : _projectDetail.status.Value == 5
                        ? 5
                        : 1;


            // Only for a cost-form-2 save with calculation type 1 and IsLegalWelfareExpenseA set.
            // Details are copied from the first set, recalculated, and two amounts are copied from
            // the estimate header.
            if (registModel.cost_form_update_flag_2 == 1
                && grossProfitCalcKubun == 1
                && IsLegalWelfareExpenseA)
            {
                // 明細で編集していない場合があったので
                ProjectDetail.t_project_slip_cost2_details = ProjectDetail.t_project_slip_cost2_details1;

                CalcLegalWelfareExpensesAmount();

                ProjectDetail.t_project_slip_cost2_header1.average_labor_cost_amount = ProjectDetail.t_project_slip_estimate_header.average_labor_cost_amount;
                ProjectDetail.t_project_slip_cost2_header1.legal_welfare_expenses_amount = ProjectDetail.t_project_slip_estimate_header.legal_welfare_expenses_amount;
            }

            // 伝票登録MODEL取得
            SlipTool.SetRegistData(_selectedTabEnum, _projectDetail, null, registModel, _columnPosition, grossProfitCalcKubun);
            // Set after SetRegistData, so these two fields hold the current tab and calculation
            // type whatever that call wrote.
            registModel.slip_type = (int)_selectedTabEnum;
            registModel.gross_profit_calc_kubun = grossProfitCalcKubun;

            var services = new ProjectDetailServices();
            var result = new ApiResultModel();
            var taskForSave = Task.Run(async () =>
            {
                // IsBusy is set from the background task once it starts, so it becomes true a
                // moment after this method has already returned.
                IsBusy = true;
                result = await services.PostSlipDetailsAsync(registModel);
            });

            // Nothing waits on this continuation. The method returns at once, and all UI work
            // afterwards goes through CurrentDispatcher.
            Task.WhenAll(new[] { taskForSave }).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    // Outcomes: a faulted task shows E0070. Status 500 or above shows E0033 plus
                    // the server's message. Status 400 to 499 shows E0033 plus the server's
                    // message, or E0070 when it is empty. Anything lower is success.
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                            ShowMessage.ShowErrorMessages(MessageError.E0070)
                        );
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗①");
                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "登録・更新"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)
                        );
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗②");
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "登録・更新"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)
                        );
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗③");
                    }
                    else
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            IsBusy = false;
                            try
                            {
                                // Existing rows are removed before Initialize. If that fails, the
                                // exception is logged and the reload still goes on.
                                if (CenterSlipGrid.Rows.Count() > 0)
                                {
                                    CenterSlipGrid.Rows.Remove(0,CenterSlipGrid.Rows.Count() - 1);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                            }

                            //保存したタブ名
                            _SavedTabName = eName;
                            Initialize();

                            // アクティブタブを指定
                            SetActiveTab(SelectedTabIndex);

                            // 明細スクロールエリアの大きさを変更
                            SetBorderHeight();
                            SetIsChanged(Header, false);
                            // Stored so later saves reuse this calculation type instead of working
                            // it out again from status.
                            _lastGrossProfitCalcKubun = grossProfitCalcKubun;
                        });

                        // CellValueChanged and CellEnter are detached while WindowLoad runs. In
                        // finally, the cell saved in tempPosition becomes active again and the
                        // handlers are reattached, even if WindowLoad throws.
                        CurrentDispatcher.Invoke(() =>
                        {
                            try
                            {
                                CenterSlipGrid.CellValueChanged -= CellValueChanged;
                                CenterSlipGrid.CellEnter -= CellEntered;
                                WindowLoad();
                            }
                            finally
                            {
                               CenterSlipGrid.ActiveCellPosition = tempPosition;
                                
                                CenterSlipGrid.CellValueChanged += CellValueChanged;
                                CenterSlipGrid.CellEnter += CellEntered;
                                    
                            }
                        });
                        // The pending action runs only on this success path, after the reload. For
                        // ChangeStatusCommand that action is ChangeStatus, so the status change
                        // sees the reloaded data.
                        if (afterSave != null)
                        {
                            CurrentDispatcher.Invoke(() => afterSave());
                        }
                    }
                    // Cleared on every completed outcome, so the commands accept presses again
                    // after an error as well.
                    IsBusy = false;
                }
            });
           
        }

        /// <summary>
        /// ログオフ・終了押下時の登録確認メッセージ表示判定
        /// </summary>
        public bool IsCheckRegistSaveData()
        {
            // Returns true on every path. IsCostSelectedTab is called only for its side effects,
            // and any value it returns is not used.
            bool returnResult = true;

            // 主力伝票データ表示 不要
            // 表示Tabが選択されている場合　→　見積書、売上書、前金書、仮売上書、納品書、請求書、発注書、原価書移動稟議書
            IsCostSelectedTab();

            return returnResult;
        }
    }
}

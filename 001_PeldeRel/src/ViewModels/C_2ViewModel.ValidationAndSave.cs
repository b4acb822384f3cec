/*
 * Holds the save, permission and editability rules for a project slip screen whose tabs cover
 * estimate, order, advance, temporary, invoice, purchase order, three cost slips and a letter. The
 * save command first asks IsCanExecuteValidation, which chains authority checks, the limit check
 * on existing slip headers and the expiry, lock and closing-date validation. When the user runs
 * it, RegistSave gates on IsCheckRegistSaveData, logs the operation and picks a save route from
 * the command's string parameter. Each route asks for confirmation, then passes a
 * ProjectSlipRegistModel to RegistSaveData whose update flags name the slips to write. All checks
 * read the shared ProjectDetail, the selected tab enum and ControlAuthority, so they reflect
 * whatever project is loaded when they run.
 */
using Infragistics.Windows.Controls;
using System.Windows.Input;
using PeldeRel.Infrastructures;
using Livet;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeldeRel.Models;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Service;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        #region メソッド

        /// <summary>
        /// 納品登録の場合に使用する物
        /// </summary>
        /// <param name="returnType">戻り値区分</param>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // A fresh parameter object is built on every call, replacing whatever openParam held
            // before.
            openParam = new OpenWindowParameter();
            openParam.windowName = BasicWindowName;
            // The window name drives the reflection lookups below, so an empty name is rejected
            // before any tab is touched.
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            // Pending edits are saved automatically before the screen is switched, so they are not
            // lost when the current tab is removed at the end.
            if (IsEditing())
            {
                AutoRegistSaveData();
            }

            List<TabItemEx> sameScornTabs = null;
            // The selected tabs are captured before the new tab is opened, so the list holds the
            // tabs that were selected on entry and not the new one.
            sameScornTabs = Tabs.Where(w => w.IsSelected).ToList();

            // A new view is built only when no tab for this window name and project is already
            // open; otherwise the method goes straight to removing the current tab.
            if (!checkSameTabExist(BasicWindowName, ProjectBaseId))
            {
                //新しい明細を開く
                Type newWindowViewmodel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                // Both types are resolved by naming convention, e.g. a window name "X" gives
                // "PeldeRel.ViewModels.XViewModel" and "PeldeRel.Views.XWindow"; if either does
                // not resolve, Type.GetType returns null and CreateInstance throws.
                Type newWindow = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // Constructor arguments for the view model: a mode of 0 for AddNew and 1
                // otherwise, a null project id for AddNew or ProjectBaseId otherwise, and this
                // window's name as the caller.
                object[] param = new object[]
                {
                    returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1,
                    returnType == SystemSettingEnum.ReturnType.AddNew ? default(int?) : ProjectBaseId,
                    MyWindowName
                };

                var newView = (FrameworkElement)Activator.CreateInstance(newWindow);
                // The argument array must match a public constructor of the target view model with
                // these three parameters in this order, or CreateInstance throws
                // MissingMethodException.
                var viewmodel = Activator.CreateInstance(
                    newWindowViewmodel, System.Reflection.BindingFlags.CreateInstance,
                      null, param, null);
                newView.DataContext = viewmodel;
                // The new tab is registered under BasicReferenceWindowName, not BasicWindowName,
                // and is captioned with the project name.
                OpenTabWithParam(BasicReferenceWindowName, newView, false, ProjectBaseId, ProjectDetail.project_name);
            }

            if (sameScornTabs != null && sameScornTabs.Count() > 0)
            {
                // The break means at most one tab is removed: the first one that was selected when
                // the method started.
                foreach (var sameTab in sameScornTabs)
                {
                    Tabs.RemoveAt(Tabs.IndexOf(sameTab));
                    break;
                }
            }
        }

        #endregion

        #region RelayCommandプロパティ

        /// <summary>
        /// 保存Command
        /// </summary>

        public ICommand SaveCommand
        {
            // The command is created once and reused, so WPF keeps querying the same RelayCommand
            // for its can-execute state.
            get
            {
                if (this._saveCommand == null)
                {
                    // The string command parameter becomes RegistSave's route name, and
                    // IsCanExecuteValidation decides whether the button is enabled.
                    this._saveCommand = new RelayCommand<string>(
                        this.RegistSave, 
                        this.IsCanExecuteValidation
                    );
                }
                return this._saveCommand;
            }
        }

        #endregion

        #region 実行可能

        /// <summary>
        /// 登録可能か？
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool IsCanExecuteValidation(object obj = null)
        {
            // Authority and limit checks run first; the data validation is only evaluated when
            // they pass.
            if (!IsCanControlExecuteCheck())
            {
                return false;
            }

            return IsValidationCheck();
        }

        #endregion


        /// <summary>
        /// 読取専用権限チェック重複処理
        /// </summary>
        protected bool AfterOpenReadOnlyCheck()
        {
            // _result is never changed below, so the method returns true whenever none of the
            // three blocking branches returns false.
            var _result = true;
            // Two authority keys are read: the first governs the screen as a whole, the second
            // governs the cost slip part.
            var editControl1 = ControlAuthority.IsReadOnlyControl("C_2_1");
            var editControl2 = ControlAuthority.IsReadOnlyControl("C_2_7_1");

            // When both checks are false, saving is refused outright with message I0020, whatever
            // the cost setting.
            if (!editControl1 && !editControl2)
            {
                // The message is shown through CurrentDispatcher so it runs on the UI thread;
                // afterwards the first open PeldeRelWindow is re-activated so focus returns to the
                // application.
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0020, new string[] { "読取専用権限", "保存" }, MessageBoxDefaultButton.Button1);
                    System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => (w as PeldeRelWindow) != null)?.Activate();
                });
                return false;
            }
            else if (!editControl1)
            {
                // With only the first key false, saving is refused only when the cost function is
                // enabled; without it the method falls through and returns true.
                if (IsCostFunctionFlag)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowInfoMessages(MessageInformation.I0023, new string[] { "原価明細", "編集保存" }, MessageBoxDefaultButton.Button1);
                        System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => (w as PeldeRelWindow) != null)?.Activate();
                    });
                    return false;
                }
            }
            else if (!editControl2)
            {
                // With only the second key false, the cost function flag again decides, but the
                // message is I0020 with wording about cost detail being read-only.
                if (IsCostFunctionFlag)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowInfoMessages(MessageInformation.I0020, new string[] { "原価明細は読取専用権限", "保存" }, MessageBoxDefaultButton.Button1);
                        System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => (w as PeldeRelWindow) != null)?.Activate();
                    });
                    return false;
                }
            }

            return _result;
        }

        private bool IsCanControlExecuteCheck()
        {
            var _result = true;
            // The two checks are evaluated in order and the first failure returns false; _result
            // itself is never modified.
            if (!IsCanControlCheck())
            {
                return false;
            }

            if (!isCanControlLimitCheck())
            {
                return false;
            }

            return _result;
        }

        /// <summary>
        /// When ControlAuthority.IsNewDataMakeControl is false, the user may only edit slips that
        /// already exist, so each relevant header must already carry a non-zero id. With the
        /// default null registModel only the selected tab is checked.
        /// </summary>
        private bool isCanControlLimitCheck(ProjectSlipRegistModel registModel = null)
        {
            var _result = true;

            if (!ControlAuthority.IsNewDataMakeControl)
            {
                //見積
                if (SlipEnum.Type.estimate == _selectedTabEnum)
                {
                    // Example: with the estimate tab selected and no estimate header, or a header
                    // whose id is 0, the result becomes false.
                    if (_projectDetail?.t_project_slip_estimate_header?.id == null || _projectDetail?.t_project_slip_estimate_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //受注
                if (SlipEnum.Type.sale == _selectedTabEnum)
                {
                    if (_projectDetail?.t_project_slip_sale_header?.id == null || _projectDetail?.t_project_slip_sale_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //前受
                if (SlipEnum.Type.advance == _selectedTabEnum)
                {
                    if (_projectDetail?.t_project_slip_advance_header?.id == null || _projectDetail?.t_project_slip_advance_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //一時
                if (SlipEnum.Type.temporary == _selectedTabEnum)
                {
                    if (_projectDetail?.t_project_slip_temporary_header?.id == null || _projectDetail?.t_project_slip_temporary_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //請求
                if (SlipEnum.Type.invoice == _selectedTabEnum)
                {
                    if (_projectDetail?.t_project_slip_invoice_header?.id == null || _projectDetail?.t_project_slip_invoice_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //発注
                if (SlipEnum.Type.order == _selectedTabEnum)
                {
                    if (_projectDetail?.t_project_slip_order_header?.id == null || _projectDetail?.t_project_slip_order_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //原価1
                if (SlipEnum.Type.cost1 == _selectedTabEnum)
                {
                    if (_projectDetail?.t_project_slip_cost1_header?.id == null || _projectDetail?.t_project_slip_cost1_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //原価2
                if (SlipEnum.Type.cost2 == _selectedTabEnum)
                {
                    if (_projectDetail?.t_project_slip_cost2_header?.id == null || _projectDetail?.t_project_slip_cost2_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //原価3
                if (SlipEnum.Type.cost3 == _selectedTabEnum)
                {
                    if (_projectDetail?.t_project_slip_cost3_header?.id == null || _projectDetail?.t_project_slip_cost3_header?.id == 0)
                    {
                        _result = false;
                    }
                }
                //提出状
                if (SlipEnum.Type.ProSubmitLatter == _selectedTabEnum)
                {
                    // The letter tab is checked against t_project_slip_letter rather than a
                    // header; it has no counterpart in the registModel checks below.
                    if (_projectDetail?.t_project_slip_letter?.id == null || _projectDetail?.t_project_slip_letter?.id == 0)
                    {
                        _result = false;
                    }
                }

                // With a model supplied, each slip flagged for update must also already exist. The
                // checks do not stop at the first failure; they can only turn _result from true to
                // false.
                if (registModel != null)
                {
                    //見積
                    if (registModel.quotation_update_flag == 1)
                    {
                        if (_projectDetail?.t_project_slip_estimate_header?.id == null || _projectDetail?.t_project_slip_estimate_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                    //受注
                    if (registModel.order_update_flag == 1)
                    {
                        if (_projectDetail?.t_project_slip_sale_header?.id == null || _projectDetail?.t_project_slip_sale_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                    //前受
                    if (registModel.advance_received_update_flag == 1)
                    {
                        if (_projectDetail?.t_project_slip_advance_header?.id == null || _projectDetail?.t_project_slip_advance_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                    //一時
                    if (registModel.temporary_sales_update_flag == 1)
                    {
                        if (_projectDetail?.t_project_slip_temporary_header?.id == null || _projectDetail?.t_project_slip_temporary_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                    //請求
                    if (registModel.billing_update_flag == 1)
                    {
                        if (_projectDetail?.t_project_slip_invoice_header?.id == null || _projectDetail?.t_project_slip_invoice_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                    //発注
                    if (registModel.purchase_order_update_flag == 1)
                    {
                        if (_projectDetail?.t_project_slip_order_header?.id == null || _projectDetail?.t_project_slip_order_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                    //原価1
                    if (registModel.cost_form_update_flag_1 == 1)
                    {
                        if (_projectDetail?.t_project_slip_cost1_header?.id == null || _projectDetail?.t_project_slip_cost1_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                    //原価2
                    if (registModel.cost_form_update_flag_2 == 1)
                    {
                        if (_projectDetail?.t_project_slip_cost2_header?.id == null || _projectDetail?.t_project_slip_cost2_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                    //原価3
                    if (registModel.cost_form_update_flag_3 == 1)
                    {
                        if (_projectDetail?.t_project_slip_cost3_header?.id == null || _projectDetail?.t_project_slip_cost3_header?.id == 0)
                        {
                            _result = false;
                        }
                    }
                }
            }

            // When new-data creation is allowed, the whole block is skipped and the result is
            // always true.
            return _result;
        }

        private bool IsValidationCheck()
        {
            // An expired estimate blocks saving before any other check; the log line reads
            // expiration_date.Value, so it expects a date to be set whenever this branch is taken.
            if (!IsEstimatingExpired())
            {
                Logger.Debug("有効期限切れ : " + ProjectDetail.expiration_date.Value);
                return false;
            }

            // The selected tab is classed by its enum member name: cost1, cost2 and cost3 start
            // with "cost" and take the cost branch; every other tab takes the lock-flag and
            // closing-date branch.
            if (!System.Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum).StartsWith("cost"))
            {
                // A missing Header counts as unlocked; only lock_flag equal to 1 blocks.
                if (Header != null && Header.lock_flag == 1)
                {
                    Logger.Debug("ロックフラグ有 : " + Header.lock_flag);
                    return false;
                }
                if (!IsCeedsClosingDate())
                {
                    return false;
                }
            }
            else
            {
                if (!IsEditableInCostTab)
                {
                    return false;
                }

                // For cost tabs in status 5 whose invoice header has a closing target date and is
                // locked, saving is refused unless the gross-profit calculation basis is the
                // invoice.
                if (ProjectDetail.status == 5 && ProjectDetail.t_project_slip_invoice_header != null)
                {
                    if (ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date != null)
                    {
                        if (ProjectDetail.t_project_slip_invoice_header.lock_flag == 1 && _grossProfitCalcKubun != SlipEnum.Type.invoice)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        #region 編集可能判定

        /// <summary>
        /// 編集可能か？
        /// </summary>
        public virtual bool IsEditable
        {
            get {     
                // Only the expiry check applies here, unlike IsValidationCheck, which also checks
                // lock flags and closing dates.
                if (!IsEstimatingExpired())
                {
                    Logger.Debug("有効期限切れ : " + ProjectDetail.expiration_date.Value);
                    return false;
                }
                    
                return true;
            }
        }

        /// <summary>
        /// プロトタイプ確認可能か？
        /// </summary>
        public virtual bool IsLockVisibilityFlag
        {
            get
            {
                // Virtual with a fixed value of false, so a derived view model must override it to
                // show the lock control.
                return false;
            }
        }

        /// <summary>
        /// 予約締日切換可能か？
        /// </summary>
        public virtual bool IsSmallLockVisibilityFlag
        {
            get
            {
                // Always false at this level; a derived view model must override it to enable the
                // reserved closing-date switch.
                return false;
            }
        }

        /// <summary>
        /// ステータス変更可能か？
        /// </summary>
        public virtual bool IsEditableStatusView
        {
            get
            {
                // Always true at this level; overriding is the only way to hide the status change.
                return true;
            }
        }

        /// <summary>
        /// 保存ボタン押下可能か？
        /// </summary>
        public virtual bool IsEnabledSaveCommandStatusView
        {
            get
            {
                // Save is enabled only when the estimate, sale and invoice slips are all in an
                // editable status. Example: with slip locking on and status 3, estimate is not
                // editable, so this returns false even though sale and invoice would pass.
                if (IsEditableStatus(SlipEnum.Type.estimate)
                    && IsEditableStatus(SlipEnum.Type.sale)
                    && IsEditableStatus(SlipEnum.Type.invoice))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 伝票単位で編集可能なステータスかを判定
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected bool IsEditableStatus(SlipEnum.Type type)
        {
            // Status rules apply only when slip_lock_flag is 1 or more. A null SystemSetting makes
            // the comparison false, so every type counts as editable. Types without a case, such
            // as order or cost, always return true.
            var _result = true;
            switch (type)
            {
                // Estimates lock from status 2 through 5, the widest range of the three groups.
                case SlipEnum.Type.estimate:
                    // 見積
                    if (SystemSetting?.slip_lock_flag >= 1)
                    {
                        //ステータスが調印済または、ロックフラグが立つまでは納品入力可を判定
                        if (ProjectDetail.status == 2)
                        {
                            return false;
                        }
                        else if (ProjectDetail.status == 3)
                        {
                            return false;
                        }
                        else if (ProjectDetail.status == 4)
                        {
                            return false;
                        }
                        else if (ProjectDetail.status == 5)
                        {
                            return false;
                        }
                    }
                    break;
                // Sale and advance share the same rule: locked at statuses 2, 4 and 5 but still
                // editable at 3.
                case SlipEnum.Type.sale:
                case SlipEnum.Type.advance:
                    // 受注
                    // 前受
                    if (SystemSetting?.slip_lock_flag >= 1)
                    {
                        //ステータスが調印済または、ロックフラグが立つまでは納品入力可を判定
                        if (ProjectDetail.status == 2)
                        {
                            return false;
                        }
                        else if (ProjectDetail.status == 4)
                        {
                            return false;
                        }
                        else if (ProjectDetail.status == 5)
                        {
                            return false;
                        }
                    }
                    break;
                // Invoices lock only at statuses 2 and 4, so they stay editable at 3 and 5.
                case SlipEnum.Type.invoice:
                    // 請求
                    if (SystemSetting?.slip_lock_flag >= 1)
                    {
                        //ステータスが調印済または、ロックフラグが立つまでは納品入力可を判定
                        if (ProjectDetail.status == 2)
                        {
                            return false;
                        }
                        else if (ProjectDetail.status == 4)
                        {
                            return false;
                        }
                    }
                    break;
            }

            return _result;
        }

        /// <summary>
        /// 原価以外の伝票編集可能判定
        /// </summary>
        protected bool IsEditableInNotCostTab
        {
            get 
            {
                // A locked invoice header blocks editing of every non-cost slip, not only the
                // invoice.
                if (ProjectDetail.t_project_slip_invoice_header?.lock_flag == 1)
                {
                    Logger.Debug("ロックフラグ有 : " + ProjectDetail.t_project_slip_invoice_header?.lock_flag);
                    return false;
                }
                // Any confirmed date on the project makes the non-cost slips read-only.
                if (ProjectDetail.confirmed_date != null)
                {
                    return false;
                }
                // The log line reads both dates with .Value, so it expects the last billing
                // closing date and the invoice's target date to be present whenever the
                // closing-date check fails.
                if (!IsCeedsClosingDate())
                {
                    Logger.Debug("前回請求日＞＝請求締対象日 : " +
                        "(前回請求日 " + ProjectDetail.last_billing_closing_date.Value +
                        "、請求締対象日 " + ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date.Value);
                    return false;
                }

                return true;
            } 
        }

        /// <summary>
        /// 原価状態による編集可能判定
        /// </summary>
        protected bool IsEditableInCostTab
        {
            get 
            {
                // Only a project in status 5 with a locked invoice that has a closing target date
                // can block cost editing; every other combination returns true.
                if (ProjectDetail.status == 5 && ProjectDetail.t_project_slip_invoice_header != null)
                {
                    if (ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date != null)
                    {
                        if (ProjectDetail.t_project_slip_invoice_header.lock_flag == 1)
                        {
                            // 原価の場合、請求締対象日から3か月間経過後は変更不可
                            if (ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date_addMonths3 != null)
                            {
                                // CompareTo below zero means the three-month date is strictly
                                // before today. Example: if that date is yesterday, editing is
                                // refused; if it is today, editing is still allowed.
                                if (ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date_addMonths3.Value.CompareTo(DateTime.Today) < 0)
                                {
                                    Logger.Debug("原価の場合、請求締対象日から3か月間経過後は変更不可");
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            } 
        }

        #endregion

        #region save

        // param引数：SaveToSelf(自己完結)、SaveToAll(全伝票)、SaveToSales(受注連携)、SaveToInvoice(請求連携)、
        // SaveToAdvance(前受売上連携)、SaveToTemporary(一時売上連携)、SaveToLetter(提出状連携)
        public void RegistSave(string param)
        {
            // This gate runs before anything is logged, so a rejected save leaves no operation log
            // entry.
            if (!IsCheckRegistSaveData())
            {
                return;
            }

            // The log entry is written before the route is chosen, so an unknown parameter is
            // still logged but then saves nothing, because the switch has no default.
            AddOperationLog(MyWindowName, "Save", FormTitle + "保存");

            switch (param)
            {
                case "SaveToSelf":
                    SaveToSelf();
                    break;
                case "SaveToAll":
                    SaveToAll();
                    break;
                case "SaveToSales":
                    SaveToSales();
                    break;
                case "SaveToInvoice":
                    SaveToInvoice();
                    break;
                case "SaveToAdvance":
                    SaveToAdvance();
                    break;
                case "SaveToTemporary":
                    SaveToTemporary();
                    break;
                case "SaveToLetter":
                    SaveToLetter();
                    break;
            }
        }

        private void SaveToSelf()
        {
            // When the user declines the confirmation, the save is abandoned without any change.
            if (!ShowSaveMessage())
            {
                return;
            }

            //保存
            RegistSaveData();
        }

        /// <summary>
        /// Only a positive amount is sent to the credit-limit API; a null or non-positive amount
        /// passes straight through as true.
        /// </summary>
        private bool IsCreditLimitCheck(decimal? amount)
        {
            if (amount > 0)
            {
                try
                {
                    // 与信限度額API
                    ProjectDetailServices pds = new ProjectDetailServices();
                    Dictionary<string, string> data = null;
                    // The async API call runs on the thread pool and is waited on synchronously,
                    // which avoids awaiting on the calling thread.
                    var task = System.Threading.Tasks.Task.Run(async () =>
                    {
                        data = await pds.GetCreditLimitCheck(_projectDetail.m_supplier_id.Value, _projectDetail?.id, amount, true);
                    });

                    // The wait is capped at 20 * 1000 ms, i.e. 20 seconds. On timeout WaitAll
                    // returns false without throwing, data stays null, and the check passes.
                    System.Threading.Tasks.Task.WaitAll(new System.Threading.Tasks.Task[] { task }, 20 * 1000);

                    if (data != null)
                    {
                        // An empty response is treated as a failure, with no message to the user.
                        if (data.Count == 0)
                        {
                            return false;
                        }

                        // Only the literal string "false" under "result" is a rejection; any other
                        // value passes. A response without a "result" key throws
                        // KeyNotFoundException, which the catch below logs.
                        if (data["result"] == "false")
                        {
                            // 保存失敗
                            ShowMessage.ShowErrorMessages(MessageError.E0047, new string[] { "与信限度額" }, MessageBoxDefaultButton.Button1);
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including a faulted task surfacing as AggregateException from
                    // WaitAll, is logged and the check then returns true.
                    Logger.Error(e.StackTrace + ":" + e.Message);
                }
            }

            return true;
        }

        /// <summary>
        /// 保存更新チェック
        /// </summary>
        /// <returns></returns>
        private bool IsUpdChecks(int isUpdEstimate, int isUpdSale, int isUpdAdvance, int isUpdTemporary, int isUpdInvoice, int isUpdOrder, int isUpdCost1, int isUpdCost2, int isUpdCost3)
        {
            // For each slip flagged with 1, the slip's display name is collected when its header
            // or details have changed. Flagged headers are dereferenced directly, so they are
            // expected to exist.
            List<string> _errorSlipList = new List<string>();

            if (1 == isUpdEstimate)
            {
                if (ProjectDetail.t_project_slip_estimate_header.IsChangedHeader || ProjectDetail.t_project_slip_estimate_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.estimate));
                }
            }
            if (1 == isUpdSale)
            {
                if (ProjectDetail.t_project_slip_sale_header.IsChangedHeader || ProjectDetail.t_project_slip_sale_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.sale));
                }
            }
            if (1 == isUpdAdvance)
            {
                if (ProjectDetail.t_project_slip_advance_header.IsChangedHeader || ProjectDetail.t_project_slip_advance_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.advance));
                }
            }
            if (1 == isUpdTemporary)
            {
                if (ProjectDetail.t_project_slip_temporary_header.IsChangedHeader || ProjectDetail.t_project_slip_temporary_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.temporary));
                }
            }
            if (1 == isUpdInvoice)
            {
                if (ProjectDetail.t_project_slip_invoice_header.IsChangedHeader || ProjectDetail.t_project_slip_invoice_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.invoice));
                }
            }
            if (1 == isUpdOrder)
            {
                if (ProjectDetail.t_project_slip_order_header.IsChangedHeader || ProjectDetail.t_project_slip_order_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.order));
                }
            }
            if (1 == isUpdCost1)
            {
                if (ProjectDetail.t_project_slip_cost1_header.IsChangedHeader || ProjectDetail.t_project_slip_cost1_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.cost1));
                }
            }
            if (1 == isUpdCost2)
            {
                if (ProjectDetail.t_project_slip_cost2_header.IsChangedHeader || ProjectDetail.t_project_slip_cost2_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.cost2));
                }
            }
            if (1 == isUpdCost3)
            {
                if (ProjectDetail.t_project_slip_cost3_header.IsChangedHeader || ProjectDetail.t_project_slip_cost3_header.IsChangedDetails)
                {
                    _errorSlipList.Add(EnumDisplayName.GetName(SlipEnum.Type.cost3));
                }
            }

            // The result is true whatever the list holds, so the callers' early-return branches
            // are not reached through this method.
            return true;
        }

        private void SaveToAll()
        {
            if (!ShowSaveMessage())
            {
                return;
            }

            // All nine slip types are passed to the change check for the full save.
            if (!IsUpdChecks(1, 1, 1, 1, 1, 1, 1, 1, 1))
            {
                return;
            }

            // モデル
            var model = new ProjectSlipRegistModel();
            // Quotation, order, billing and purchase order are always included in a full save;
            // advance and temporary are added only when the project uses them.
            model.quotation_update_flag = 1;
            model.order_update_flag = 1;
            if (IsAdvancePayment)
            {
                model.advance_received_update_flag = 1;
            }
            if (IsTemporary)
            {
                model.temporary_sales_update_flag = 1;
            }
            model.billing_update_flag = 1;
            model.purchase_order_update_flag = 1;

            // Cost slips 1 to 3 are included only with the cost function enabled. A Yes to
            // question Q0010 additionally sets the three required-coefficient flags; a No saves
            // the costs without them.
            if (IsCostFunctionFlag) {

                model.cost_form_update_flag_1 = 1;
                model.cost_form_update_flag_2 = 1;
                model.cost_form_update_flag_3 = 1;
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0010) == DialogResult.Yes)
                {
                    model.required_coefficient_flag_1 = 1;
                    model.required_coefficient_flag_2 = 1;
                    model.required_coefficient_flag_3 = 1;
                }
            }

            //保存
            RegistSaveData(model);
        }

        private void SaveToSales()
        {
            if (!ShowSaveMessage())
            {
                return;
            }

            // Only the sale slip is passed to the change check, matching the single order update
            // flag set below.
            if (!IsUpdChecks(0, 1, 0, 0, 0, 0, 0, 0, 0))
            {
                return;
            }

            // モデル
            var model = new ProjectSlipRegistModel{order_update_flag = 1};

            //保存
            RegistSaveData(model);
        }

        private void SaveToInvoice()
        {
            if (!ShowSaveMessage())
            {
                return;
            }

            // Only the invoice position is set, matching billing_update_flag below.
            if (!IsUpdChecks(0, 0, 0, 0, 1, 0, 0, 0, 0))
            {
                return;
            }

            // モデル
            var model = new ProjectSlipRegistModel();
            model.billing_update_flag = 1;

            //保存
            RegistSaveData(model);
        }

        private void SaveToAdvance()
        {
            if (!ShowSaveMessage())
            {
                return;
            }

            // Only the advance position is set, matching advance_received_update_flag below.
            if (!IsUpdChecks(0, 0, 1, 0, 0, 0, 0, 0, 0))
            {
                return;
            }

            // モデル
            var model = new ProjectSlipRegistModel();
            // Every other update flag keeps its default in the new model, so only the advance slip
            // is marked for update.
            model.advance_received_update_flag = 1;

            //保存
            RegistSaveData(model);
        }

        #endregion
    }
}

/*
 * Imports a template into the purchase slip grid, saves templates, decides when the save button is
 * enabled and routes the save command to the right save path. Choosing a template opens a
 * selection screen. On OK, after confirmation, the template rows are copied into new detail rows
 * bound to CenterSlipGrid and the totals are recalculated; the Save return code opens the template
 * registration screen instead. SaveTemplate posts a template in the background and reports the
 * HTTP outcome through CurrentDispatcher. SaveCommand is enabled only when the control checks and
 * IsEditable pass, and executing it sends the command parameter to a SaveTo method that confirms
 * and builds a ProjectSlipRegistModel for RegistSaveData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// Created on first access and cached in _templateSelectCommand. While IsBusy is true the
        /// command returns without opening anything; SaveTemplate clears IsBusy when its request
        /// finishes.
        /// </summary>
        public ViewModelCommand TemplateSelectCommand
        {
            get
            {
                return _templateSelectCommand ?? (_templateSelectCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    OpenTemplateSelect();
                }));
            }
        }
        /// <summary>
        /// テンプレート選択画面の開放
        /// </summary>
        protected virtual void OpenTemplateSelect()
        {
            // The condition passed to the selection screen carries only the current tab type, so
            // the screen opens for the kind of slip being edited.
            var model = new SlipDetailForCondition();
            model.SlipType = SelectedTabEnum;
            // テンプレート選択
            using (var vm = new Z_7_4ViewModel(model))
            {
                // ReturnModel is read right after Raise returns, and the view model is disposed
                // when the using block ends, so the result must be taken inside this block.
                Messenger.Raise(new TransitionMessage(vm, "TemplateSelectCommand"));

                // 結果確認
                switch (vm.ReturnModel.ReturnCode)
                {
                    // Cancel and any return code not listed leave the slip untouched.
                    case (int)ViewModelReturnCode.Cancel:
                        break;
                    // 伝票に取込
                    case (int)ViewModelReturnCode.OK:
                        // DataClass is cast directly. A null detail collection counts as zero rows
                        // in the confirmation text; five template rows show 5.
                        var orgModel = (SlipTemplateHeadersModel)vm.ReturnModel.DataClass;
                        // 明細件数を求める
                        int cnt = orgModel.t_purchase_slip_template_details == null ? 0 : orgModel.t_purchase_slip_template_details.Count();
                        // 取込を行うメッセージを表示する
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0023, new string[] { cnt.ToString() }, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                        {
                            // 伝票入力画面へのセット処理
                            ReflectItemSauce(orgModel);

                            // 計算処理を実行
                            CalcTotalAmount();
                            // The header is flagged as changed only after the rows are imported
                            // and the totals recalculated, and only when the user answers Yes. The
                            // dialog's default is the second button.
                            SetIsChanged(Header, true);
                        }
                        break;
                    // 伝票書式登録
                    case (int)ViewModelReturnCode.Save:
                        // The Save code opens the template registration screen instead of
                        // importing anything.
                        OpenTemplateSave();
                        break;
                }
            }
        }
        /// <summary>
        /// 選択されたテンプレートをすくい取り、グリッドに反映を行う
        /// </summary>
        /// <param name="orgModel"></param>
        private void ReflectItemSauce(SlipTemplateHeadersModel orgModel)
        {
            // Every grid handler is detached before the rows are cleared and reattached after
            // the new rows are in place, so clearing and reloading does not fire edit,
            // value-changed or cell-enter logic against half-built rows.
            CenterSlipGrid.EditElementShowing -= EditElementShowing;
            CenterSlipGrid.CellEditEnding -= CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp -= MouseRightButtonUp;
            CenterSlipGrid.KeyUp -= CenterSlipGrid_KeyUp;
            CenterSlipGrid.CellValueChanged -= CellValueChanged;
            CenterSlipGrid.CellEnter -= CellEntered;
            // 植物グリッドのItemSourceには既に情報が設定されているため、一度クリアを行う
            if (CenterSlipGrid.RowCount > 0)
            {
                // Rows are cleared only when the grid has any. The new list assigned below then
                // replaces the data source.
                CenterSlipGrid.Rows.Clear();
            }
            // 仕切り名称にテンプレ名を入れる
            if (SelectedTabEnum == SlipEnum.Type.BuyPurchaseOrder)
            {
                // The template name goes to the order header on the purchase order tab and to the
                // purchase header on every other tab, the letter tab included.
                PurchaseDetail.t_purchase_slip_order_header.template_name = orgModel.template_name;
            }
            else
            {
                PurchaseDetail.t_purchase_slip_purchase_header.template_name = orgModel.template_name;
            }

            // 植物明細に明細を追加
            var newDetails = new List<t_project_slip_details>();
            // Each template detail becomes one new row, numbered from 1 in template order; three
            // template rows give row_number 1, 2 and 3. project_code is set to null, and the
            // source fields m_varietie_id and variety_name fill m_variety_id and m_variety_name.
            foreach (var (value, index) in orgModel.t_purchase_slip_template_details.Select((value, index) => (value, index)))
            {
                var details = new t_project_slip_details()
                {
                    row_number = index + 1,
                    project_code = null,
                    name_type = value.name_type,
                    event_place = value.event_place,
                    place = value.place,
                    product_cd = value.product_cd,
                    maker_cd = value.maker_cd,
                    maker_name = value.maker_name,
                    m_product_id = value.m_product_id,
                    product_name = value.product_name,
                    standard = value.standard,
                    m_variety_id = value.m_varietie_id,
                    m_variety_name = value.variety_name,
                    quantity = value.quantity,
                    unit_name = value.unit_name,
                    price = value.price,
                    amount = value.amount,
                    tax_classification = (short?)value.tax_classification,
                    rate = value.rate,
                    m_tax_id = value.m_tax_id,
                    tax_rate = value.tax_rate,
                    tax_amount = value.tax_amount,
                    remark = value.remark,
                    display_flag = value.display_flag,
                    retail_price_unit_price = value.retail_price_unit_price
                };
                newDetails.Add(details);
            }

            // The grid's ItemsSource and Details are set to the same list object.
            CenterSlipGrid.ItemsSource = newDetails;
            Details = newDetails;

            // 植物明細の件数が登録数（画面で定数定義）に満たない場合、満たない件数分追加を行う
            if (newDetails.Count() == 0)
            {
                // Blank rows are inserted only when the template had no details, and the loop then
                // adds _slipLine rows starting from zero. A template with rows is shown with
                // exactly that many rows.
                for (int i = newDetails.Count(); i < _slipLine; i++)
                {
                    GridInsertRowWithTemplate(false);
                }
            }

            // 新規行を更新
            CenterSlipGrid.Rows.CommitNew();

            // 植物グリッドの縦スクロールを初期化
            CenterSlipGrid.ShowRow(0, VerticalPosition.Top);

            // グリッドのイベント登録・更新処理を行う
            CenterSlipGrid.EditElementShowing += EditElementShowing;
            CenterSlipGrid.CellEditEnding += CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp += MouseRightButtonUp;
            CenterSlipGrid.KeyUp += CenterSlipGrid_KeyUp;
            CenterSlipGrid.CellValueChanged += CellValueChanged;
            CenterSlipGrid.CellEnter += CellEntered;

            // WindowLoad runs only after every grid handler has been reattached.
            WindowLoad();
        }

        /// <summary>
        /// 共通処理：テンプレート登録
        /// </summary>
        /// <param name="model"></param>
        private void SaveTemplate(SlipDetailForCondition model)
        {
            // result starts as an empty model and is replaced inside the background task. The
            // continuation reads it only after WhenAll, so it sees the response from the post.
            ApiResultModel result = new ApiResultModel();
            SlipTemplateService slipTemplateService = new SlipTemplateService();
            var errMsgList = new List<string>();
            var tasks = new Task[]
            {
                Task.Run(async () =>
                {
                    result = await slipTemplateService.PostTemplateAsync(model);
                })
            };

            // The continuation runs off the UI thread, so every message box and the template-name
            // update go through CurrentDispatcher.Invoke. Status codes are tested from highest to
            // lowest. 500 and above show the server message, 404 shows E0067, other 4xx codes show
            // the server message, 2xx confirms and copies the template name, and anything else,
            // such as 0 or 3xx, shows E0070.
            Task.WhenAll(tasks).ContinueWith(resultTask =>
               {
                   if (resultTask.IsCompleted)
                   {
                       // A faulted task means the request itself threw, so no status code is
                       // examined.
                       if (resultTask.IsFaulted)
                       {
                           CurrentDispatcher.Invoke(() =>
                           {
                               ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                           });
                       }
                       else if (result.StatusCode >= 500)
                       {
                           Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                           errMsgList = new List<string>();
                           errMsgList.Add(result.ErrorMessage);
                           CurrentDispatcher.Invoke(() =>
                           {
                               ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                           });
                       }
                       else if (result.StatusCode == 404)
                       {
                           Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                           CurrentDispatcher.Invoke(() =>
                           {
                               ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1);
                           });
                       }
                       else if (result.StatusCode >= 400)
                       {
                           Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                           errMsgList = new List<string>();
                           // A 400 with an empty ErrorMessage shows the text of E0070 instead.
                           if (!string.IsNullOrEmpty(result.ErrorMessage))
                           {
                               errMsgList.Add(result.ErrorMessage);
                           }
                           else
                           {
                               errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                           }
                           CurrentDispatcher.Invoke(() =>
                           {
                               ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                           });
                       }
                       else if (200 <= result.StatusCode && result.StatusCode < 300)
                       {
                           CurrentDispatcher.Invoke(() =>
                           {
                               ShowMessage.ShowInfoMessages(MessageInformation.I0015, new string[] { "登録処理" }, MessageBoxDefaultButton.Button1);
                           });
                           var jsonResult = JsonConvert.DeserializeObject<t_purchase_slip_template_headers>(result.ResponseBody);

                           CurrentDispatcher.Invoke(() =>
                           {
                               // 仕切り名称にテンプレ名を入れる
                               if (SelectedTabEnum == SlipEnum.Type.BuyPurchaseOrder)
                               {
                                   // The name comes from the submitted model, not from the
                                   // response body, and is written on the UI thread.
                                   PurchaseDetail.t_purchase_slip_order_header.template_name = model.TemplateName;
                               }
                               else
                               {
                                   PurchaseDetail.t_purchase_slip_purchase_header.template_name = model.TemplateName;
                               }
                           });
                       }
                       else
                       {
                           CurrentDispatcher.Invoke(() =>
                           {
                               ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                           });
                       }

                       // IsBusy is cleared for every outcome, which lets TemplateSelectCommand run
                       // again.
                       IsBusy = false;
                   }
               });
        }

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // RegistSave receives the command parameter string, and IsCanExecuteValidation
                    // decides whether the button is enabled. The command is built once and reused.
                    _saveCommand = new RelayCommand<string>(RegistSave, IsCanExecuteValidation);
                }
                return _saveCommand;
            }
        }
        /// <summary>
        /// 保存実行可否チェック
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool IsCanExecuteValidation(object obj = null)
        {
            // 抜け漏れチェック
            if (!IsCanControlExecuteCheck())
            {
                // Returning here skips IsValidationCheck, so IsEditable is not evaluated when a
                // control check fails.
                return false;
            }

            // 入力チェック
            return IsValidationCheck();
        }

        /// <summary>
        /// 抜け漏れチェック
        /// </summary>
        /// <returns></returns>
        private bool IsCanControlExecuteCheck()
        {
            // Both checks must pass; the first one that fails returns false at once.
            bool ret = true;
            // 抜け漏れ（保存時）
            if (!IsCanControlCheck())
            {
                return false;
            }
            // 抜け漏れ（保存ボタン使用可否時）
            if (!isCanControlLimitCheck())
            {
                return false;
            }
            return ret;
        }
        /// <summary>
        /// 抜け漏れチェック（保存ボタン使用可否時）
        /// </summary>
        /// <returns></returns>
        private bool isCanControlLimitCheck(ProjectSlipRegistModel registModel = null)
        {
            // When IsNewDataMakeControl is false, only slips already stored with a nonzero id may
            // be saved. The current tab's header or letter must have an id, and a null header
            // counts as id 0. On the purchase order tab an order header id of 0 gives false.
            bool ret = true;
            // 抜け漏れ(0:未チェック、1:チェックする、2:チェックしない)
            if (!ControlAuthority.IsNewDataMakeControl)
            {
                if (SlipEnum.Type.BuyPurchaseOrder == _selectedTabEnum)
                {
                    if ((_purchaseDetail.t_purchase_slip_order_header?.id ?? 0) == 0)
                    {
                        ret = false;
                    }
                }
                if (SlipEnum.Type.BuyStockingDoc == _selectedTabEnum)
                {
                    if ((_purchaseDetail?.t_purchase_slip_purchase_header?.id ?? 0) == 0)
                    {
                        ret = false;
                    }
                }
                if (SlipEnum.Type.BuySubmitLatter == _selectedTabEnum)
                {
                    if ((_purchaseDetail?.t_purchase_slip_letter?.id ?? 0) == 0)
                    {
                        ret = false;
                    }
                }

                // 保存の場合
                if (registModel != null)
                {
                    // This block runs only when a model is passed. IsCanControlExecuteCheck passes
                    // none, so for enabling the button only the tab check applies. Each flag equal
                    // to 1 also requires that slip's id.
                    if (registModel.purchase_order_update_flag == 1)
                    {
                        if ((_purchaseDetail.t_purchase_slip_order_header?.id ?? 0) == 0)
                        {
                            ret = false;
                        }
                    }
                    if (registModel.purchase_update_flag == 1)
                    {
                        if ((_purchaseDetail?.t_purchase_slip_purchase_header?.id ?? 0) == 0)
                        {
                            ret = false;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 日付チェック
        /// </summary>
        /// <returns></returns>
        private bool IsCanSlipDateCheck()
        {
            // A missing PurchaseDetail or Header counts as a pass; only an existing object without
            // slip_date fails. The letter tab checks the letter's date and every other tab checks
            // Header.
            bool ret = true;
            if (PurchaseDetail != null)
            {
                if (SelectedTabEnum == SlipEnum.Type.BuySubmitLatter)
                {
                    if (!PurchaseDetail.t_purchase_slip_letter.slip_date.HasValue)
                    {
                        return false;
                    }
                }
                else
                {
                    if (Header != null)
                    {
                        if (!Header.slip_date.HasValue)
                        {
                            return false;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns></returns>
        private bool IsValidationCheck()
        {
            // 編集可否
            if (!IsEditable)
            {
                // IsEditable is the only input rule here, so a confirmed, locked or closed slip
                // disables saving.
                return false;
            }

            // 正常
            return true;
        }

        /// <summary>
        /// 編集可否
        /// </summary>
        public virtual bool IsEditable
        {
            get
            {
                // 確定日チェック
                if (PurchaseDetail.confirmed_date.HasValue)
                {
                    // A confirmed date blocks editing whatever the lock flag or closing date; the
                    // later checks run only when it is absent.
                    Logger.Debug("確定日あり : " + PurchaseDetail.confirmed_date.Value);
                    return false;
                }

                // ロックフラグチェック
                if (PurchaseDetail.t_purchase_slip_purchase_header?.lock_flag == 1)
                {
                    // Only lock_flag 1 locks. A null header or any other value moves on to the
                    // closing-date check.
                    Logger.Debug("ロックフラグ有 : " + PurchaseDetail.t_purchase_slip_purchase_header.lock_flag.Value);
                    return false;
                }

                // 仕入締日以前かのチェック
                if (!IsPurchasingClosingDate())
                {
                    return false;
                }
                return true;
            }
        }

        public virtual bool IsLockVisibilityFlag
        {
            get
            {
                // Always false in this class; the property is virtual, so derived screens can
                // override it.
                return false;
            }
        }

        public virtual bool IsSmallLockVisibilityFlag
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always true in this class; derived screens can override it.
        /// </summary>
        public virtual bool IsEditableStatusView { get { return true; } }
        public virtual bool IsEnabledSaveCommandStatusView
        {
            get
            {
                // Save stays enabled only when both the order rule and the stocking rule allow it.
                // With slip_lock_flag 1, status 3 blocks both rules, and status 2 blocks through
                // the order rule alone.
                return IsEditableStatus(SlipEnum.Type.BuyPurchaseOrder) && IsEditableStatus(SlipEnum.Type.BuyStockingDoc);
            }
        }
        /// <summary>
        /// 状況による色付け可否
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected bool IsEditableStatus(SlipEnum.Type type)
        {
            // The status rules apply only when slip_lock_flag is 1 or more; a null setting counts
            // as 0 and allows everything. A null status also counts as 0. The purchase order type
            // is blocked at status 2, 3 or 4, the stocking type only at 3, and any other type is
            // never blocked.
            if ((SystemSetting?.slip_lock_flag ?? 0) >= 1)
            {
                switch (type)
                {
                    case SlipEnum.Type.BuyPurchaseOrder:
                        if ((PurchaseDetail.status ?? 0) == 2)
                        {
                            return false;
                        }
                        if ((PurchaseDetail.status ?? 0) == 3)
                        {
                            return false;
                        }
                        if ((PurchaseDetail.status ?? 0) == 4)
                        {
                            return false;
                        }
                        break;
                    case SlipEnum.Type.BuyStockingDoc:
                        if ((PurchaseDetail.status ?? 0) == 3)
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }
        #region コマンド系
        /// <summary>
        /// 登録ボタン押下
        /// </summary>
        /// <param name="param"></param>
        public void RegistSave(string param)
        {
            // 登録前のメッセージ可否判断
            if (!IsCheckRegistSaveData())
            {
                // When the pre-save check fails, nothing is logged or saved.
                return;
            }
            // The operation log is written before the parameter is matched, so a parameter
            // matching no case is logged and then does nothing.
            AddOperationLog(MyWindowName, "Save", FormTitle + "保存");
            switch (param)
            {
                case "SaveToSelf":
                    SaveToSelf();
                    break;
                case "SaveToPurchase":
                    SaveToPurchase();
                    break;
                case "SaveToLetter":
                    SaveToLetter();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 色付けチェック
        /// </summary>
        /// <param name="isUpdOrder"></param>
        /// <param name="isUpdPurchase"></param>
        private bool IsUpdChecks(int isUpdOrder, int isUpdPurchase)
        {
            List<string> nameList = new List<string>();

            // A flag value of exactly 1 selects a slip; any other value skips it.
            if (1 == isUpdOrder)
            {
                if (PurchaseDetail.t_purchase_slip_order_header.IsChangedHeader || PurchaseDetail.t_purchase_slip_order_header.IsChangedDetails)
                {
                    nameList.Add(EnumDisplayName.GetName(SlipEnum.Type.BuyPurchaseOrder));
                }
            }
            if (1 == isUpdPurchase)
            {
                if (PurchaseDetail.t_purchase_slip_purchase_header.IsChangedHeader || PurchaseDetail.t_purchase_slip_purchase_header.IsChangedDetails)
                {
                    nameList.Add(EnumDisplayName.GetName(SlipEnum.Type.BuyStockingDoc));
                }
            }

            return true;
        }

        /// <summary>
        /// 信用限度額チェック
        /// </summary>
        private bool IsCreditLimitCheck(decimal? amount)
        {
            // A null or non-positive amount skips the server call and passes.
            if (amount > 0)
            {
                try
                {
                    ProjectDetailServices detail = new ProjectDetailServices();
                    Dictionary<string, string> data = null;
                    var tasks = new Task[]
                    {
                    Task.Run(async () =>
                    {
                        // The supplier id is cast to int inside the task, the slip id may be null,
                        // and the last argument is passed as false.
                        data = await detail.GetCreditLimitCheck((int)_purchaseDetail.m_supplier_id, _purchaseDetail?.id, amount,false);
                    })
                    };
                    // Waits at most 20 seconds. On timeout data stays null and the check passes.
                    // An exception from the call surfaces here as an AggregateException, is logged
                    // with its stack trace and also lets the check pass.
                    Task.WaitAll(tasks, 20000);

                    if (data != null)
                    {
                        if (data.Count == 0)
                        {
                            // An empty reply fails the check without any message. A result of
                            // "false" shows E0047 before failing.
                            return false;
                        }
                        if (data["result"] == "false")
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0047, new string[] { "与信限度額" }, MessageBoxDefaultButton.Button1);
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
                }
            }
            return true;
        }

        /// <summary>
        /// 一時保存
        /// </summary>
        private void SaveToSelf()
        {
            if (!ShowSaveMessage())
            {
                return;
            }
            // Passes no ProjectSlipRegistModel, unlike the other save paths, which set update
            // flags.
            RegistSaveData(null);
        }
        /// <summary>
        /// 仕入登録保存
        /// </summary>
        private void SaveToPurchase()
        {
            if (!ShowSaveMessage())
            {
                return;
            }
            // 色付けチェック
            if (!IsUpdChecks(0, 1))
            {
                return;
            }
            // Only purchase_update_flag is set; the order flag keeps its default.
            ProjectSlipRegistModel registModel = new ProjectSlipRegistModel
            {
                purchase_update_flag = 1,
            };
            RegistSaveData(registModel);
        }
        /// <summary>
        /// Empty here; the method is virtual, so a derived screen can override it.
        /// </summary>
        protected virtual void SaveToLetter() { }
        /// <summary>
        /// 選択された注文書・仕入伝票を登録
        /// </summary>
        /// <param name="retModel"></param>
        private void RegistSelectSlip(SlipSelectResultModel retModel)
        {
            // 色付けチェック
            if (!IsUpdChecks(retModel.UpdOrderFlag, retModel.UpdPurchaseFlag))
            {
                return;
            }

            // 更新した伝票のみ出力
            ProjectSlipRegistModel registModel = new ProjectSlipRegistModel();
            // Only flags equal to 1 are copied. UpdOrderFlag 1 with UpdPurchaseFlag 0 saves with
            // only purchase_order_update_flag set.
            if (1 == retModel.UpdOrderFlag)
            {
                registModel.purchase_order_update_flag = 1;
            }
            if (1 == retModel.UpdPurchaseFlag)
            {
                registModel.purchase_update_flag = 1;
            }
            RegistSaveData(registModel);
        }
        /// <summary>
        /// 保存メッセージ判断
        /// </summary>
        /// <returns></returns>
        protected bool ShowSaveMessage()
        {
            // 登録の確認を行うか
            if (SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag)
            {
                // 登録しますか。
                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "伝票", "登録" }, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                {
                    // Only an explicit No cancels, and any other answer goes ahead. When
                    // DispSaveDialogFlag is off, the save proceeds without asking.
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}

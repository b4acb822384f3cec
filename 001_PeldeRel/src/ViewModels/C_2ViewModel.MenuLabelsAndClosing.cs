/*
 * Builds the menu captions, close command and tab-closing behaviour of the C-2 project slip
 * screen, and holds two routines that send the selected tab's slip data to the server. Both
 * routines run the same chain: guard checks, per-tab update flags on a ProjectSlipRegistModel,
 * then credit-limit, initial-balance, control-limit and billing-lock checks, then a gross-profit
 * calculation kubun, SetRegistData and an asynchronous PostSlipDetailsAsync call. The post runs on
 * the thread pool, and a continuation reads the shared result variable, shows errors through
 * CurrentDispatcher and, on success, clears the change flags of Header and ProjectDetail. The
 * C_2_7_4 variant also waits up to 20 seconds for the post and reloads the screen after success.
 * Both routines build _columnPosition once and then reuse it.
 */
using Infragistics.Windows.Controls;
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Tools;
using Livet.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static PeldeRel.Helpers.ReportHelper;
using static PeldeRel.Tools.SlipTool;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        #region

        /// <summary>
        ///  閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // The command is created on the first read and cached in _closeCommand, so every
                // binding gets the same instance; running it calls CloseClick with this window's
                // MyWindowName.
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick(MyWindowName)));
            }
        }

        #endregion

    #region プロパティ

        /// <summary>
        /// These captions are recomputed from the ReportTypes display names on every read and raise
        /// no change notification of their own; NameOfPrintMenuD5 below works the same way with the
        /// E_2 cost report.
        /// </summary>
        public string NameOfPrintMenuC2 => EnumDisplayName.GetName(ReportTypes.C_2ProjectSlipSaleReport);
        public string NameOfPrintMenuC3 => EnumDisplayName.GetName(ReportTypes.C_3ProjectSlipSaleReport);
        public string NameOfPrintMenuD1 => EnumDisplayName.GetName(ReportTypes.D_1PurchaseOrderReport);

        /// <summary>
        /// Unlike the C2, C3 and D1 captions, D2 to D4 are stored in fields and can be replaced at
        /// run time; the setter ignores an identical value, so RaisePropertyChanged fires only on a
        /// real change.
        /// </summary>
        public string NameOfPrintMenuD2
        {
            get => _nameOfprintMenuD2;

            set
            {
                if (value == _nameOfprintMenuD2)
                    return;

                _nameOfprintMenuD2 = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Same stored-and-notify pattern as NameOfPrintMenuD2, backed by _nameOfprintMenuD3.
        /// </summary>
        public string NameOfPrintMenuD3
        {
            get => _nameOfprintMenuD3;

            set
            {
                if (value == _nameOfprintMenuD3)
                    return;

                _nameOfprintMenuD3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same stored-and-notify pattern as NameOfPrintMenuD2, backed by _nameOfprintMenuD4.
        /// </summary>
        public string NameOfPrintMenuD4
        {
            get => _nameOfprintMenuD4;

            set
            {
                if (value == _nameOfprintMenuD4)
                    return;

                _nameOfprintMenuD4 = value;
                RaisePropertyChanged();
            }
        }
        public string NameOfPrintMenuD5 => EnumDisplayName.GetName(ReportTypes.E_2ProjectReportCost);
        /// <summary>
        /// The text is rebuilt by NameOfStatus on every read, so it reflects ProjectDetail.status
        /// at the moment a binding reads it.
        /// </summary>
        public string NameOfChangeStatus => NameOfStatus();
        /// <summary>
        /// Picks the caption for the next status from the current one: status 1 or 2 gives the
        /// OrdersReceived name, and 3 or 4 gives the Ceeds name. Any other status, or a null
        /// ProjectDetail (the switch then sees null), returns an empty string without the
        /// _nameOfChangeStatus suffix.
        /// </summary>
        private string NameOfStatus()
        {
            string nameOfStatus = "";

            switch (ProjectDetail?.status)
            {
                case 1: // 見積
                case 2: // 見積決裁
                    nameOfStatus = EnumDisplayName.GetName(ProjectSlipEnum.Status.OrdersReceived);
                    break;
                case 3: // 受注
                case 4: // 受注決裁
                    nameOfStatus = EnumDisplayName.GetName(ProjectSlipEnum.Status.Ceeds);
                    break;
                default:
                    return String.Empty;
            }
            // For status 3 the result is "ステータスを(" followed by the Ceeds display name, ")" and
            // then _nameOfChangeStatus.
            return "ステータスを(" + nameOfStatus + ")" + _nameOfChangeStatus;
        }

        #region  一時保存/確定の表示

        /// <summary>
        /// Each label setter in this region compares the new text with the stored one and raises
        /// PropertyChanged only when they differ, so setting the same text twice notifies once.
        /// </summary>
        public string NameOfSelf
        {
            get => _nameOfSelf;
            set
            {
                if (_nameOfSelf != value)
                {
                    _nameOfSelf = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string NameOfSaveToSelf
        {
            get { return _nameOfSaveToSelf; }
            set
            {
                if (_nameOfSaveToSelf != value)
                {
                    _nameOfSaveToSelf = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string NameOfSaveToCost
        {
            get { return _NameOfSaveToCost; }
            set
            {
                if (_NameOfSaveToCost != value)
                {
                    _NameOfSaveToCost = value;
                    RaisePropertyChanged();
                }
            }
        }
        public string NameOfSaveToInvoice
        {
            get { return _nameOfSaveToInvoice; }
            set
            {
                if (_nameOfSaveToInvoice != value)
                {
                    _nameOfSaveToInvoice = value;
                    RaisePropertyChanged();
                }
            }
        }
        public string NameOfSaveToSales
        {
            get { return _nameOfSaveToSales; }
            set
            {
                if (_nameOfSaveToSales != value)
                {
                    _nameOfSaveToSales = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string NameOfSaveToSelect
        {
            get { return _nameOfSaveToSelect; }
            set
            {
                if (_nameOfSaveToSelect != value)
                {
                    _nameOfSaveToSelect = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string NameOfSaveToAll
        {
            get { return _nameOfSaveToAll; }
            set
            {
                if (_nameOfSaveToAll != value)
                {
                    _nameOfSaveToAll = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion

    #endregion

    #region ViewModel基底の機能の実装

        /// <summary>
        /// 編集中
        /// </summary>
        /// <returns>true:更新漏れがある。false:更新漏れは無い</returns>
        public override bool IsEditing()
        {
            // The answer comes straight from IsChanged; nothing else is checked here.
            return IsChanged();
        }

        /// <summary>
        /// タブを閉じる処理
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        public override bool TabClose(TabItemEx tab)
        {
            // The flags are cleared only when the base class actually closes the tab; a refused
            // close leaves Header and ProjectDetail marked as changed, so the unsaved-edit check
            // still applies.
            var result = base.TabClose(tab);
            if (result) 
            {
                // タブクローズ後に更新漏れチェックがされない為、各データのフラグを設定する
                SetIsChanged(Header, false);
                SetIsChangedInitialize(ProjectDetail);
            }
            return result;
        }

        #endregion

            /// <summary>
            /// 登録処理
            /// </summary>
            /// <param name="registModel">登録用モデル</param>
            public void AutoRegistSaveData(ProjectSlipRegistModel registModel = null)
        {
            

            // 更新漏れチェック不可の場合終了する
            if (!IsCanExecuteValidation())
            {
                // When validation cannot run, nothing is flagged and nothing is posted.
                return;
            }

            // This tab is saved by its own view model and not by this routine. The tab named C_2_8
            // is looked up, and First() requires it to exist. A TabIndex of 0 skips the save, and
            // the method returns in both cases.
            if (Enums.SlipEnum.Type.ProSubmitLatter == _selectedTabEnum)
            {
                // 納品決裁/伝票送付状情報タブの場合
                var SlipLetterListTab = ProjectTabs.Where(x => x.Name.Equals("C_2_8")).First();
                if (SlipLetterListTab.TabIndex > 0)
                {
                    // ProjectTabs is indexed by the found tab's TabIndex, so that value must equal
                    // the tab's position in ProjectTabs for the casts to reach the C_2_8 view
                    // model through the content's DataContext.
                    var slipLetterListVM = (C_2_8ViewModel)((System.Windows.Controls.UserControl)((TabItemEx)ProjectTabs[SlipLetterListTab.TabIndex]).Content).DataContext;
                    // SaveToLetter carries out the whole update for this tab; none of the flags,
                    // checks or the post below run for it.
                    slipLetterListVM.SaveToLetter(); // 伝票送付状情報更新処理
                }
                return;
            }
            // 注文履歴タブの場合終了する
            if (Enums.SlipEnum.Type.OrderHistory == _selectedTabEnum)
            {
                // The order-history tab has nothing to register, so the method ends without a
                // message.
                return;
            }

            #region 更新漏れチェック

            // When IsCheckRegistSaveData finds nothing to save, the header's change flag is still
            // cleared so the screen stops counting as edited, and no request is sent.
            if (!IsCheckRegistSaveData())
            {
                SetIsChanged(Header, false);
                return;
            }
            #endregion

            // A caller may pass a model with fields already set; the code below only ever sets
            // flags to 1 and never resets them, so any flag the caller supplied is kept.
            if (registModel == null)
            {
                registModel = new ProjectSlipRegistModel();
            }

            // selectedTabName is the enum member's name and is used below to build a header
            // property name by reflection. At most one of the following checks can match, because
            // each compares the same _selectedTabEnum with a different member; the match marks
            // that tab's section as updated.
            string selectedTabName = Enum.GetName(typeof(Enums.SlipEnum.Type), SelectedTabEnum);
            if (Enums.SlipEnum.Type.estimate == _selectedTabEnum)
            {
                // ①見積タブ
                registModel.quotation_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.sale == _selectedTabEnum)
            {
                // ②受注タブ
                registModel.order_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.advance == _selectedTabEnum)
            {
                // ③納期&入金タブ
                registModel.advance_received_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.temporary == _selectedTabEnum)
            {
                // ④売上&仕入タブ
                registModel.temporary_sales_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.invoice == _selectedTabEnum)
            {
                // ⑤請求&支払タブ
                registModel.billing_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.order == _selectedTabEnum)
            {
                // ⑥発注&検収タブ
                registModel.purchase_order_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.cost1 == _selectedTabEnum)
            {
                // ⑦原価表①
                registModel.cost_form_update_flag_1 = 1;
            }
            if (Enums.SlipEnum.Type.cost2 == _selectedTabEnum)
            {
                // ⑦原価表②
                registModel.cost_form_update_flag_2 = 1;
            }
            if (Enums.SlipEnum.Type.cost3 == _selectedTabEnum)
            {
                // ⑦原価表③
                registModel.cost_form_update_flag_3 = 1;
            }

            // 与信限度チェック
            if (registModel.order_update_flag == 1)
            {
                // The credit check runs whenever order_update_flag is 1, which includes a caller
                // setting it while another tab is selected. In that case the amount is read from
                // the header property named after the selected tab; for the order tab that
                // property is t_project_slip_order_header. A missing property or a null header
                // leaves the amount null, and IsCreditLimitCheck receives that null.
                decimal? totalAmountTaxIncluded = null;
                if (Enums.SlipEnum.Type.sale != _selectedTabEnum)
                {
                    // 発注伝票
                    PropertyInfo prop = _projectDetail.GetType()
                    .GetProperty("t_project_slip_" + selectedTabName + "_header");
                    if (prop != null)
                    {
                        // 合計金額（税込み）
                        totalAmountTaxIncluded = ((t_project_slip_headers)prop.GetValue(_projectDetail))?.total_amount_tax_included;
                    }
                }
                // 受注伝票
                else
                {
                    // On the sale tab the amount comes from the sale header; a null ProjectDetail
                    // or a null header also yields null.
                    totalAmountTaxIncluded = _projectDetail?.t_project_slip_sale_header?.total_amount_tax_included;
                }

                // 受注伝票の場合、契約与信限度額チェック
                if (!IsCreditLimitCheck(totalAmountTaxIncluded))
                {
                    // A failed credit check stops the save here, and this method shows no message
                    // of its own.
                    return;
                }
            }

            // 初回残高チェック
            if (ProjectDetail.status == 5 && !IsInitialBalance(ProjectDetail.supplier_cd))
            {
                // 得意先の初回残高が未設定の場合は、登録しない
                ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "得意先の初回残高が設定されていないため登録", "" });
                return;
            }

            // Before this point, a status 5 project must have an initial balance for its
            // supplier_cd, or E0055 is shown and nothing is posted. isCanControlLimitCheck then
            // receives the flagged model, so its result can depend on which sections were marked
            // above; a failure shows E0103.
            if (!isCanControlLimitCheck(registModel))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0103);
                return;
            }

            // 決定した最終粗利計算区分を上書きする
            int grossProfitCalcKubun = _lastGrossProfitCalcKubun;
            // When _lastGrossProfitCalcKubun is negative, a kubun is derived from the project
            // status: 3 gives 2, 5 gives 5, and anything else gives 1. For example, with
            // _lastGrossProfitCalcKubun = -1 and status 3 the kubun becomes 2. status.Value
            // requires a non-null status here.
            if (grossProfitCalcKubun < 0)
            {
                switch (_projectDetail.status.Value)
                {
                    case 3:
                        grossProfitCalcKubun = 2;
                        break;
                    case 5:
                        grossProfitCalcKubun = 5;
                        break;
                    default:
                        grossProfitCalcKubun = 1;
                        break;
                }
            }

            // 請求締対象日チェック
            if (ProjectDetail.status == 5 && ProjectDetail.t_project_slip_invoice_header != null)
            {
                // The billing-lock check applies only to status 5 with an invoice header that has
                // a closing target date and lock_flag 1. With any kubun other than 5 the save ends
                // silently; with kubun 5 it ends only when billing_closing_target_date_addMonths3
                // is earlier than today.
                if (ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date != null)
                {
                    if (ProjectDetail.t_project_slip_invoice_header.lock_flag == 1)
                    {
                        if (grossProfitCalcKubun != 5)
                        {
                            // 原価の場合、請求締対象年月チェック不可
                            return;
                        }

                        if (ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date_addMonths3 != null)
                        {
                            DateTime? date = ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date_addMonths3;
                            DateTime nowDate = DateTime.Today;
                            // CompareTo < 0 means the stored date is strictly before today: a date
                            // equal to today still passes, while yesterday's date logs a debug
                            // line and stops the save. A null addMonths3 date skips this test and
                            // lets the save go on.
                            if (date.Value.CompareTo(nowDate) < 0)
                            {
                                // 請求締対象日から3か月間経過後の為、変更不可
                                Logger.Debug("原価の場合、請求締対象日から3か月間経過後は変更不可");
                                return;
                            }
                        }
                    }
                }
            }

            // 原価表② 福利厚生費計上Aの印刷／登録時は、第一原価表明細から自動計算する
            if (registModel.cost_form_update_flag_2 == 1 && grossProfitCalcKubun == 1 && IsLegalWelfareExpenseA)
            {
                // The details collection is set from details1 before
                // CalcLegalWelfareExpensesAmount runs. The two estimate-header amounts are copied
                // into cost2_header1 afterwards, so the copied values are the ones left after the
                // calculation.
                ProjectDetail.t_project_slip_cost2_details = ProjectDetail.t_project_slip_cost2_details1;
                CalcLegalWelfareExpensesAmount();
                ProjectDetail.t_project_slip_cost2_header1.average_labor_cost_amount
                        = ProjectDetail.t_project_slip_estimate_header.average_labor_cost_amount;
                ProjectDetail.t_project_slip_cost2_header1.legal_welfare_expenses_amount
                        = ProjectDetail.t_project_slip_estimate_header.legal_welfare_expenses_amount;
            }

            // The key-to-index map is built on the first save and kept in the field for every
            // later call of either save routine. Positions follow Const.ProjectSlipItemList order,
            // so the first item maps to 0 and the second to 1; Dictionary.Add throws if the list
            // holds a duplicate key.
            if (_columnPosition == null)
            {
                // ConstのItemListの各アイテムの列位置をDictionaryで設定
                _columnPosition = new Dictionary<string, int>();
                foreach (var (item, index) in Const.ProjectSlipItemList.Select((item, index) => (item, index)))
                {
                    _columnPosition.Add(item.Key, index);
                }
            }

            // slip_type and gross_profit_calc_kubun are assigned after SetRegistData, so the model
            // sent carries the selected tab and the kubun decided above.
            SetRegistData(_selectedTabEnum, _projectDetail, null, registModel, _columnPosition, grossProfitCalcKubun);
            registModel.slip_type = (int)_selectedTabEnum;
            registModel.gross_profit_calc_kubun = grossProfitCalcKubun;

            // API通信
            ProjectDetailServices services = new ProjectDetailServices();
            ApiResultModel result = new ApiResultModel();
            // 伝票明細登録更新を行う
            Task procPost = Task.Run(async () =>
            {
                // IsBusy is set from the thread-pool thread. result is a captured local that the
                // continuation below reads once the post has finished.
                IsBusy = true;
                result = await services.PostSlipDetailsAsync(registModel);
            });

            // The method returns without waiting, and this continuation runs when the post
            // finishes. A continuation registered without options runs after any kind of
            // completion, so IsCompleted is true for success, fault and cancellation alike.
            Task.WhenAll(procPost).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    // If the post threw, result is still the empty ApiResultModel created before
                    // Task.Run. The status checks below would be meaningless, so the method
                    // returns here, after clearing IsBusy.
                    if (taskResult.IsFaulted)
                    {
                        IsBusy = false;
                        //登録処理中にエラー発生した場合
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} 伝票明細登録更新処理失敗①");
                        return;
                    }

                    // For status 500 and above, the generic E0033 text and the server's
                    // ErrorMessage are shown together on the UI thread. The ErrorMessage is added
                    // whether or not it is empty.
                    if (result.StatusCode >= 500)
                    {
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                        var errMsgList = new List<string>
                        {
                            ShowMessage.GetErrorMessage(MessageError.E0033, new string[]{ "登録・更新" })
                        };
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} 伝票明細登録更新処理失敗②");
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // For status 400 to 499, the server message is shown when present;
                        // otherwise the E0070 text becomes the second line.
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                        var errMsgList = new List<string>
                        {
                            ShowMessage.GetErrorMessage(MessageError.E0033, new string[]{ "登録・更新" })
                        };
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
                            ShowMessage.ShowMessages(errMsgList);
                        });
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} 伝票明細登録更新処理失敗③");
                    }
                    else
                    {
                        // Any status below 400 counts as success: on the UI thread the change
                        // flags of ProjectDetail and Header are reset, so the screen no longer
                        // counts as edited.
                        CurrentDispatcher.Invoke(() =>
                        {
                            IsBusy = false;
                            SetIsChangedInitialize(ProjectDetail);
                            SetIsChanged(Header, false);
                        });
                    }

                    // The two status-error branches reach this line with IsBusy still true, and it
                    // is cleared here off the UI thread; after success it is already false.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
		/// 【C-2】画面用
		/// </summary>
		#region 自動登録処理
        public bool IsCheckRegistSaveDataC_2_7_4()
        {
            // Both branches return true, so callers always get true; IsCostSelectedTab is still
            // called.
            bool result = true;
            #region 更新漏れチェック
            // 原価表タブではない場合
            if (!IsCostSelectedTab())
            {
                return result;
            }
            #endregion
            return result;
        }

        /// <summary>
        /// 自動登録処理
        /// </summary>
        /// <param name="registModel">登録用モデル</param>
        public void AutoRegistSaveDataC_2_7_4(ProjectSlipRegistModel registModel = null)
        {
            

            // 更新漏れチェック不可の場合終了する
            if (!IsCanExecuteValidation())
            {
                // The guards, flags, checks and request match AutoRegistSaveData. This variant
                // differs in two ways: it blocks on the post, and it reloads the screen after a
                // successful save.
                return;
            }

            if (Enums.SlipEnum.Type.ProSubmitLatter == _selectedTabEnum)
            {
                // 納品決裁/伝票送付状情報タブの場合
                var SlipLetterListTab = ProjectTabs.Where(x => x.Name.Equals("C_2_8")).First();
                if (SlipLetterListTab.TabIndex > 0)
                {
                    var slipLetterListVM = (C_2_8ViewModel)((System.Windows.Controls.UserControl)((TabItemEx)ProjectTabs[SlipLetterListTab.TabIndex]).Content).DataContext;
                    slipLetterListVM.SaveToLetter(); // 伝票送付状情報更新処理
                }
                return;
            }
            // 注文履歴タブの場合終了する
            if (Enums.SlipEnum.Type.OrderHistory == _selectedTabEnum)
            {
                return;
            }

            #region 更新漏れチェック

            if (!IsCheckRegistSaveData())
            {
                SetIsChanged(Header, false);
                return;
            }
            #endregion

            if (registModel == null)
            {
                registModel = new ProjectSlipRegistModel();
            }

            string selectedTabName = Enum.GetName(typeof(Enums.SlipEnum.Type), SelectedTabEnum);
            if (Enums.SlipEnum.Type.estimate == _selectedTabEnum)
            {
                // ①見積タブ
                registModel.quotation_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.sale == _selectedTabEnum)
            {
                // ②受注タブ
                registModel.order_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.advance == _selectedTabEnum)
            {
                // ③納期&入金タブ
                registModel.advance_received_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.temporary == _selectedTabEnum)
            {
                // ④売上&仕入タブ
                registModel.temporary_sales_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.invoice == _selectedTabEnum)
            {
                // ⑤請求&支払タブ
                registModel.billing_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.order == _selectedTabEnum)
            {
                // ⑥発注&検収タブ
                registModel.purchase_order_update_flag = 1;
            }
            if (Enums.SlipEnum.Type.cost1 == _selectedTabEnum)
            {
                // ⑦原価表①
                registModel.cost_form_update_flag_1 = 1;
            }
            if (Enums.SlipEnum.Type.cost2 == _selectedTabEnum)
            {
                // ⑦原価表②
                registModel.cost_form_update_flag_2 = 1;
            }
            if (Enums.SlipEnum.Type.cost3 == _selectedTabEnum)
            {
                // ⑦原価表③
                registModel.cost_form_update_flag_3 = 1;
            }

            // 与信限度チェック
            if (registModel.order_update_flag == 1)
            {
                decimal? totalAmountTaxIncluded = null;
                if (Enums.SlipEnum.Type.sale != _selectedTabEnum)
                {
                    // 発注伝票
                    PropertyInfo prop = _projectDetail.GetType()
                    .GetProperty("t_project_slip_" + selectedTabName + "_header");
                    if (prop != null)
                    {
                        // 合計金額（税込み）
                        totalAmountTaxIncluded = ((t_project_slip_headers)prop.GetValue(_projectDetail))?.total_amount_tax_included;
                    }
                }
                // 受注伝票
                else
                {
                    totalAmountTaxIncluded = _projectDetail?.t_project_slip_sale_header?.total_amount_tax_included;
                }

                // 受注伝票の場合、契約与信限度額チェック
                if (!IsCreditLimitCheck(totalAmountTaxIncluded))
                {
                    return;
                }
            }

            // 初回残高チェック
            if (ProjectDetail.status == 5 && !IsInitialBalance(ProjectDetail.supplier_cd))
            {
                // 得意先の初回残高が未設定の場合は、登録しない
                ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "得意先の初回残高が設定されていないため登録", "" });
                return;
            }

            if (!isCanControlLimitCheck(registModel))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0103);
                return;
            }

            // 決定した最終粗利計算区分を上書きする
            int grossProfitCalcKubun = _lastGrossProfitCalcKubun;
            if (grossProfitCalcKubun < 0)
            {
                switch (_projectDetail.status.Value)
                {
                    case 3:
                        grossProfitCalcKubun = 2;
                        break;
                    case 5:
                        grossProfitCalcKubun = 5;
                        break;
                    default:
                        grossProfitCalcKubun = 1;
                        break;
                }
            }

            // 請求締対象日チェック
            if (ProjectDetail.status == 5 && ProjectDetail.t_project_slip_invoice_header != null)
            {
                if (ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date != null)
                {
                    if (ProjectDetail.t_project_slip_invoice_header.lock_flag == 1)
                    {
                        if (grossProfitCalcKubun != 5)
                        {
                            // 原価の場合、請求締対象年月チェック不可
                            return;
                        }

                        if (ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date_addMonths3 != null)
                        {
                            DateTime? date = ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date_addMonths3;
                            DateTime nowDate = DateTime.Today;
                            if (date.Value.CompareTo(nowDate) < 0)
                            {
                                // 請求締対象日から3か月間経過後の為、変更不可
                                Logger.Debug("原価の場合、請求締対象日から3か月間経過後は変更不可");
                                return;
                            }
                        }
                    }
                }
            }

            // 原価表② 福利厚生費計上Aの印刷／登録時は、第一原価表明細から自動計算する
            if (registModel.cost_form_update_flag_2 == 1 && grossProfitCalcKubun == 1 && IsLegalWelfareExpenseA)
            {
                ProjectDetail.t_project_slip_cost2_details = ProjectDetail.t_project_slip_cost2_details1;
                CalcLegalWelfareExpensesAmount();
                ProjectDetail.t_project_slip_cost2_header1.average_labor_cost_amount
                        = ProjectDetail.t_project_slip_estimate_header.average_labor_cost_amount;
                ProjectDetail.t_project_slip_cost2_header1.legal_welfare_expenses_amount
                        = ProjectDetail.t_project_slip_estimate_header.legal_welfare_expenses_amount;
            }

            if (_columnPosition == null)
            {
                // ConstのItemListの各アイテムの列位置をDictionaryで設定
                _columnPosition = new Dictionary<string, int>();
                foreach (var (item, index) in Const.ProjectSlipItemList.Select((item, index) => (item, index)))
                {
                    _columnPosition.Add(item.Key, index);
                }
            }

            SetRegistData(_selectedTabEnum, _projectDetail, null, registModel, _columnPosition, grossProfitCalcKubun);
            registModel.slip_type = (int)_selectedTabEnum;
            registModel.gross_profit_calc_kubun = grossProfitCalcKubun;

            // API通信
            ProjectDetailServices services = new ProjectDetailServices();
            // result starts as an empty ApiResultModel and is replaced only when the post returns
            // a value.
            ApiResultModel result = new ApiResultModel();
            // 伝票明細登録更新を行う
            Task procPost = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.PostSlipDetailsAsync(registModel);
            });

            // Blocks the calling thread for at most 20000 ms (20 seconds) while the post runs. If
            // the post is still running after that time, execution goes on, and the continuation
            // below still handles the result when it arrives.
            Task.WaitAll(new Task[] { procPost }, 20000);

            Task.WhenAll(procPost).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        IsBusy = false;
                        //登録処理中にエラー発生した場合
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} 伝票明細登録更新処理失敗①");
                        return;
                    }

                    if (result.StatusCode >= 500)
                    {
                        var errMsgList = new List<string>
                        {
                            ShowMessage.GetErrorMessage(MessageError.E0033, new string[]{ "登録・更新" })
                        };

                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList);
                        });
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} 伝票明細登録更新処理失敗②");
                    }
                    else if (result.StatusCode >= 400)
                    {
                        var errMsgList = new List<string>
                        {
                            ShowMessage.GetErrorMessage(MessageError.E0033, new string[]{ "登録・更新" })
                        };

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
                            ShowMessage.ShowMessages(errMsgList);
                        });
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} 伝票明細登録更新処理失敗③");
                    }
                    else
                    {
                        // 登録が成功した場合、画面を再検索する
                        CurrentDispatcher.Invoke(() =>
                        {
                            // The change flags are reset before the reload, in the same order as
                            // the success path of AutoRegistSaveData.
                            IsBusy = false;
                            SetIsChangedInitialize(ProjectDetail);
                            SetIsChanged(Header, false);

                            // The grid's CellEnter and CellLeave handlers are detached while
                            // Initialize and WindowLoad rebuild the screen, so events raised
                            // during the reload do not reach them. The finally block reattaches
                            // them even if the reload throws, and detaching first keeps the
                            // handler count unchanged.
                            try
                            {
                                CenterSlipGrid.CellEnter -= CellEntered;
                                CenterSlipGrid.CellLeave -= CellLeave;

                                // 初期化処理
                                Initialize();
                                // 読み込み処理
                                WindowLoad();
                            }
                            finally
                            {
                                CenterSlipGrid.CellEnter += CellEntered;
                                CenterSlipGrid.CellLeave += CellLeave;
                            }
                        });
                    }

                    // Clears IsBusy for the status-error branches, which do not reset it
                    // themselves.
                    IsBusy = false;
                }
            });
        }
        #endregion
    }
}

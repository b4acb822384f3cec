/*
 * Prepares the report-option dialog for the current ReportType, in one pass on the calling thread.
 * It reloads saved settings and, if the login's system setting turns departments on, fetches the
 * department list. It then walks an if/else chain with one branch per report type; one branch
 * covers four types. Each branch fills a FixedReportViewModel with visibilities and values
 * restored from SettingManager.Config, stores it in Model, wraps it in a FixedReportWindow bound
 * to Model, calls LoadSettingTab and attaches property-change listeners. Some branches also store
 * CreateApiParam, GetMainReportName or CreateReportData delegates, which read Model when they run
 * rather than when they are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using System.Threading.Tasks;
using System.Data;
using Newtonsoft.Json;
using Livet.EventListeners;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Infrastructures;
using PeldeRel.Views;
using Livet.Messaging.Windows;
using System.Runtime.ConstrainedExecution;
using Infragistics.Controls.Charts;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : PeldeRel.Infrastructures.DialogViewModelBase
    {
        /// <summary>
        /// Has no await at its own level. The awaits sit inside the Task.Run lambda and the rvr and
        /// rvs local functions, so the whole body runs synchronously on the caller's thread and
        /// blocks in Task.WaitAll for up to 20 seconds per remote fetch. SettingManager.Load runs
        /// first because nearly every branch reads SettingManager.Config. The method returns void,
        /// so a caller has no Task through which to observe the ArgumentException or
        /// NotSupportedException thrown below.
        /// </summary>
        private async void LoadContentAsync()
        {
            // 設定読込
            SettingManager.Load();
            // Maps each department id, as text, to its department name. It stays empty unless the
            // department flag is on and the fetch below succeeds. Every branch that offers a
            // department choice binds to this one instance, both as DepartmentItems and for its
            // default SelectedDepartmentItem.
            var departmentDic = new Dictionary<string, string>();
            // This is the default for ShowDepartment_Visibility in every branch that sets it. It
            // switches to Visible as soon as the flag check passes, before the fetch starts, so a
            // failed fetch still shows the department control with an empty list.
            var visibility = Visibility.Collapsed;
            // It is reset before any branch can throw, so the return code is null even when this
            // load ends in an exception.
            ReturnModel.ReturnCode = null;// エラーコード初期化

            // The null-conditional chain yields null when the login entry is null or has no system
            // setting. A null never equals the Use value, so the department block is skipped and
            // the list stays empty. The direct cast still requires any non-null LoginInfo entry to
            // be an m_login_users.
            int? departmentFlag = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_system_setting?.department_flag;
            if (departmentFlag == (int)EnumSearchInfo.DepartmentFlagInfo.Use)
            {
                visibility = Visibility.Visible;
                try
                {
                    //部門取得
                    var depators = new List<m_departments>();
                    // DepartmentServicesのインスタンスを作成
                    DepartmentServices service = new DepartmentServices();
                    // This is a non-null placeholder until the background task overwrites it with
                    // the service result. If the task has not reached that assignment when the
                    // wait ends, the checks below read this placeholder.
                    ApiResultModel departmentResult = new ApiResultModel();
                    //タスク作成
                    var task2 = Task.Run(async () =>
                    {
                        // Runs on a thread-pool thread via Task.Run with an empty
                        // m_departmentsCondition, so its continuation does not need the calling
                        // thread, which is blocked in Task.WaitAll below.
                        var depatorsResult = await service.GetDepartmentsListAsync(new m_departmentsCondition());
                        // Writes the captured local from the pool thread; the calling thread reads
                        // it only after WaitAll returns.
                        departmentResult = depatorsResult;
                    });
                    // Blocks the calling thread until the fetch finishes or 20000 ms (20 seconds)
                    // pass, whichever comes first. The returned bool is not inspected, and the
                    // code goes on either way. If the task faulted, WaitAll throws an
                    // AggregateException, which the catch below logs.
                    Task.WaitAll(new Task[] { task2 }, 20000);
                    // メソッドを呼び出して一覧を取得
                    if (departmentResult != null && departmentResult.ResponseBody != null)
                    {
                        // Parses the JSON body as a list of m_departments. A body holding the JSON
                        // literal null deserializes to null; the Where below then throws, and
                        // control lands in the catch with departmentDic still empty.
                        depators = JsonConvert.DeserializeObject<List<m_departments>>(departmentResult.ResponseBody);
                        // Matches an entry only when department_cd and department_name are both
                        // exactly empty strings, so an entry with null fields does not match. Only
                        // the first such entry is found: with two blank entries, one remains and
                        // its id still becomes a key.
                        var nullGroup = depators.Where(x => x.department_cd == "" && x.department_name == "").FirstOrDefault();
                        if (nullGroup != null)
                        {
                            // Removing the blank entry keeps a nameless item out of
                            // DepartmentItems and out of the FirstOrDefault default that each
                            // branch selects.
                            depators.Remove(nullGroup);
                        }
                        foreach (var item in depators)
                        {
                            // Keys are id.ToString(), so an id of 7 becomes key "7" with the
                            // department name as its value. Dictionary.Add throws on a repeated
                            // id. The catch then logs the exception, and the dictionary keeps only
                            // the entries added before the duplicate.
                            departmentDic.Add(item.id.ToString(), item.department_name);
                        }
                    }
                }
                catch (Exception err)
                {
                    // Any failure in the fetch, parse or fill is logged as stack trace then
                    // message, and then swallowed. Loading goes on with whatever departmentDic
                    // holds, and with visibility already set to Visible.
                    Logger.Error(err.StackTrace + ":" + err.Message);
                }
            }
            // The A_1 branch is the pattern that most later branches repeat. It builds the sort
            // choices, restores the saved sort pair and fills a FixedReportViewModel from
            // Setting_A_1. It then adjusts the custom-template option from the system setting,
            // restores the template row, publishes Model, builds the view and attaches the
            // listener. Options not named in the initializer keep FixedReportViewModel's own
            // defaults.
            if (ReportType == Enums.ReportTypes.A_1ProjectSlipEstimateReport)
            {
                // ソート項目
                var eItems = new Dictionary<string, string>
                {
                    {"project_code","案件番号"},
                    {"expiration_date","有効期限"}
                };
                // Rebuilds the saved sort choice as a one-entry dictionary so that First() in the
                // initializer yields it as a KeyValuePair. The pair is used as stored and is not
                // checked against eItems. The saved key must not be null, because Dictionary
                // rejects null keys and this Add would throw ArgumentNullException.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_A_1.SelectedSortItemKey, SettingManager.Config.Setting_A_1.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = eItems,
                    ShowInCharge_Visibility = Visibility.Visible,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowExpirationDate_Visibility = Visibility.Visible,
                    ShowQuoteWithoutTax_Visibility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_A_1.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_A_1.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_A_1.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_A_1.Desc_IsChecked,
                    Single_IsChecked = SettingManager.Config.Setting_A_1.Single_IsChecked,
                    Multi_IsChecked = SettingManager.Config.Setting_A_1.Multi_IsChecked,
                    ShowWindow_IsChecked = SettingManager.Config.Setting_A_1.ShowWindow_IsChecked,
                    ShowCover_IsChecked = SettingManager.Config.Setting_A_1.ShowCover_IsChecked,
                    ShowItem_IsChecked = SettingManager.Config.Setting_A_1.ShowItem_IsChecked,
                    ShowItemKaisou_IsChecked = SettingManager.Config.Setting_A_1.ShowItemKaisou_IsChecked,
                    ShowExpirationDate_IsChecked = SettingManager.Config.Setting_A_1.ShowExpirationDate_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_A_1.ShowInCharge_IsChecked,
                    ShowQuoteWithoutTax_IsChecked = SettingManager.Config.Setting_A_1.ShowQuoteWithoutTax_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_A_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_A_1.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_A_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // Requires the LoginInfo entry to be an m_login_users, since the result of the
                // as-cast is dereferenced directly. When it has no system setting, the pattern
                // fails and the initializer's custom-template values stand. When a setting exists,
                // both branches below replace the visibility that the initializer derived from
                // IsAllIndustryVisible.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if(item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        // With old-style printing enabled, the option is shown even when
                        // IsAllIndustryVisible had collapsed it. The checked state keeps the
                        // initializer value, which is true when IsAllIndustryVisible or the saved
                        // Setting_A_1 flag is true.
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        // With the flag off, the option is forced on and hidden, so the user
                        // cannot untick it. Example: IsAllIndustryVisible false, saved flag false
                        // and system flag off give IsChecked true and Collapsed. The same inputs
                        // with the system flag on give IsChecked false and Visible.
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // This check runs after the override above, so a box that the system flag forced
                // on also restores the saved row. Example: saved flag false and system flag off
                // make IsChecked true, so Setting_A_1.CustomTemplate_CurrentRow is applied.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    // The row is stored on this view model, not on fModel. When the box ends up
                    // unchecked, CustomTemplate_CurrentRow is left unchanged by this method.
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_A_1.CustomTemplate_CurrentRow;
                }
                // Model must be assigned before the window is created, since the window's
                // DataContext is taken from Model. The listener below also reads Model.
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                // It is called only after View and Model are assigned. It receives the report
                // type's enum member name, here "A_1ProjectSlipEstimateReport", and the new
                // window.
                LoadSettingTab(ReportType.ToString(),View);

                // Attached after all initial values are set, so the forced check in the flag-off
                // step does not fire it. From here on, every change of
                // ShowCustomTemplate_IsChecked on this model, in either direction, calls
                // PreviewCustomTemplate.
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.B_1OrderAcknowledgmentReport)
            {
                // ソート項目
                var bItems = new Dictionary<string, string>
                {
                    {"project_code","案件番号"},
                    {"delivery_date","納期"}
                };
                // Same flow as A_1, restored from Setting_B_1. The sort choices are project_code
                // and delivery_date. This report shows delivery-date and advance-payment options
                // in place of A_1's expiration-date and tax-exclusive-quote options.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_B_1.SelectedSortItemKey, SettingManager.Config.Setting_B_1.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = bItems,
                    ShowInCharge_Visibility = Visibility.Visible,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowDeliveryDate_Visibility = Visibility.Visible,
                    ShowAdvancePayment_Visibility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_B_1.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_B_1.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_B_1.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_B_1.Desc_IsChecked,
                    Single_IsChecked = SettingManager.Config.Setting_B_1.Single_IsChecked,
                    Multi_IsChecked = SettingManager.Config.Setting_B_1.Multi_IsChecked,
                    ShowWindow_IsChecked = SettingManager.Config.Setting_B_1.ShowWindow_IsChecked,
                    ShowCover_IsChecked = SettingManager.Config.Setting_B_1.ShowCover_IsChecked,
                    ShowItem_IsChecked = SettingManager.Config.Setting_B_1.ShowItem_IsChecked,
                    ShowItemKaisou_IsChecked = SettingManager.Config.Setting_B_1.ShowItemKaisou_IsChecked,
                    ShowDeliveryDate_IsChecked = SettingManager.Config.Setting_B_1.ShowDeliveryDate_IsChecked,
                    ShowAdvancePayment_IsChecked = SettingManager.Config.Setting_B_1.ShowAdvancePayment_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_B_1.ShowInCharge_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_B_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_B_1.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_B_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // Same system-flag override as in A_1. With the flag on the option is shown;
                // otherwise it is forced checked and hidden. Either way this replaces the
                // IsAllIndustryVisible-based visibility.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // Restores Setting_B_1's saved template row only when the box ended up checked,
                // including when the system flag forced it on.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_B_1.CustomTemplate_CurrentRow;
                }
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(),View);

                // Registered last, as in A_1, so none of the values set above trigger a preview.
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.C_1ProjectSlipSaleReport)
            {
                // ソート項目
                var cItems = new Dictionary<string, string>
                {
                    { "project_code", "案件番号" },
                    { "slip_date","請求日"}
                };
                // Sort choices for C_1 are project_code and slip_date. Its options add billing
                // expected date and transfer information, restored from Setting_C_1.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_C_1.SelectedSortItemKey, SettingManager.Config.Setting_C_1.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = cItems,
                    ShowInCharge_Visibility = Visibility.Visible,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowBillingExpectedDate_Visibility = Visibility.Visible,
                    ShowTransferInformation_Visibility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_C_1.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_C_1.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_C_1.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_C_1.Desc_IsChecked,
                    Single_IsChecked = SettingManager.Config.Setting_C_1.Single_IsChecked,
                    Multi_IsChecked = SettingManager.Config.Setting_C_1.Multi_IsChecked,
                    ShowWindow_IsChecked = SettingManager.Config.Setting_C_1.ShowWindow_IsChecked,
                    ShowCover_IsChecked = SettingManager.Config.Setting_C_1.ShowCover_IsChecked,
                    ShowItem_IsChecked = SettingManager.Config.Setting_C_1.ShowItem_IsChecked,
                    ShowItemKaisou_IsChecked = SettingManager.Config.Setting_C_1.ShowItemKaisou_IsChecked,
                    ShowBillingExpectedDate_IsChecked = SettingManager.Config.Setting_C_1.ShowBillingExpectedDate_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_C_1.ShowInCharge_IsChecked,
                    ShowTransferInformation_IsChecked = SettingManager.Config.Setting_C_1.ShowTransferInformation_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_C_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_C_1.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_C_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // The override runs before the row restore below because it can turn the box on.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_C_1.CustomTemplate_CurrentRow;
                }
                // The window is created and the settings tab loaded only after Model is set; the
                // listener follows both.
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model,
                };
                LoadSettingTab(ReportType.ToString(), View);
                // Watches only ShowCustomTemplate_IsChecked; changes to other options on this
                // model do not call PreviewCustomTemplate.
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.C_2ProjectSlipSaleReport)
            {
                // ソート項目
                var cItems = new Dictionary<string, string>
                {
                    { "project_code", "案件番号" },
                    { "slip_date","請求日"}
                };
                // C_2 reuses C_1's sort keys but restores from Setting_C_2. Its model adds
                // deposit-amount and complete-construction options; the latter is collapsed when
                // IsAllIndustryVisible is true. ShowDeliveryDateChange_IsChecked always starts
                // false instead of being restored.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_C_2.SelectedSortItemKey, SettingManager.Config.Setting_C_2.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = cItems,
                    ShowInCharge_Visibility = Visibility.Visible,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowDepositAmount_Visibility = Visibility.Visible,
                    ShowDeliveryDateChange_Visibility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_C_2.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_C_2.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_C_2.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_C_2.Desc_IsChecked,
                    Single_IsChecked = SettingManager.Config.Setting_C_2.Single_IsChecked,
                    Multi_IsChecked = SettingManager.Config.Setting_C_2.Multi_IsChecked,
                    ShowWindow_IsChecked = SettingManager.Config.Setting_C_2.ShowWindow_IsChecked,
                    ShowCover_IsChecked = SettingManager.Config.Setting_C_2.ShowCover_IsChecked,
                    ShowItem_IsChecked = SettingManager.Config.Setting_C_2.ShowItem_IsChecked,
                    ShowItemKaisou_IsChecked = SettingManager.Config.Setting_C_2.ShowItemKaisou_IsChecked,
                    ShowDepositAmount_IsChecked = SettingManager.Config.Setting_C_2.ShowDepositAmount_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_C_2.ShowInCharge_IsChecked,
                    ShowCompleteConstruction_IsChecked = SettingManager.Config.Setting_C_2.ShowCompleteConstruction_IsChecked,
                    ShowCompleteConstruction_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                    ShowDeliveryDateChange_IsChecked = false,//一緒にクリアしないため
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_C_2.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_C_2.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_C_2.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // The override changes only the custom-template option, so the
                // complete-construction visibility derived from IsAllIndustryVisible stays as
                // initialized.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // The row comes from Setting_C_2, the same settings block that supplies every
                // other restored value in this branch.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_C_2.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                // Same preview hook as the other slip branches, registered after the window
                // exists.
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.C_3ProjectSlipSaleReport)
            {
                // ソート項目
                var cItems = new Dictionary<string, string>
                {
                    { "project_code", "案件番号" },
                    { "slip_date","請求日"}
                };
                // C_3 restores from Setting_C_3 and shows transfer-information, receipt and
                // payment-due-date options. OutputType_Visivility starts as Hidden, which in WPF
                // keeps the control's layout space while not drawing it; the caller checks below
                // may change it to Collapsed.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_C_3.SelectedSortItemKey, SettingManager.Config.Setting_C_3.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = cItems,
                    OutputType_Visivility = Visibility.Hidden,
                    ShowDepositAmount_Visibility = Visibility.Visible,
                    ShowInCharge_Visibility = Visibility.Visible,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowTransferInformation_Visibility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    ShowPaymentDueDate_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_C_3.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_C_3.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_C_3.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_C_3.Desc_IsChecked,
                    Single_IsChecked = SettingManager.Config.Setting_C_3.Single_IsChecked,
                    Multi_IsChecked = SettingManager.Config.Setting_C_3.Multi_IsChecked,
                    ShowWindow_IsChecked = SettingManager.Config.Setting_C_3.ShowWindow_IsChecked,
                    ShowCover_IsChecked = SettingManager.Config.Setting_C_3.ShowCover_IsChecked,
                    ShowItem_IsChecked = SettingManager.Config.Setting_C_3.ShowItem_IsChecked,
                    ShowItemKaisou_IsChecked = SettingManager.Config.Setting_C_3.ShowItemKaisou_IsChecked,
                    ShowDepositAmount_IsChecked = SettingManager.Config.Setting_C_3.ShowDepositAmount_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_C_3.ShowInCharge_IsChecked,
                    ShowTransferInformation_IsChecked = SettingManager.Config.Setting_C_3.ShowTransferInformation_IsChecked,
                    ShowReceipt_IsChecked = SettingManager.Config.Setting_C_3.ShowReceipt_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_C_3.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_C_3.ShowPrintSeal_IsChecked,
                    ShowPaymentDueDate_IsChecked = SettingManager.Config.Setting_C_3.ShowPaymentDueDate_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_C_3.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // Same old-style override, applied before the caller-specific output settings
                // below.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_C_3.CustomTemplate_CurrentRow;
                }
                // Chooses the output-type defaults from the kind of view model that opened this
                // dialog. CalledModel is tested with is, so a null CalledModel or any other type
                // falls to the last branch, which checks Purchase. These settings come after the
                // custom-template steps and before Model is published, so the window first sees
                // the final values.
                if (CalledModel is C_2_4ViewModel)
                {
                    // 直前の画面が納品書の場合
                    fModel.Purchase_IsChecked = false;
                    // Purchase is unchecked and Temporary checked. Because OutputType is collapsed
                    // just after, the user cannot change this pairing.
                    fModel.Temporary_IsChecked = true;
                    fModel.OutputType_Visivility = Visibility.Collapsed;//指定されている場合、はいかいいえで出力するので、選べるものを隠す。
                }
                else if (CalledModel is C_2_5ViewModel)
                {
                    // 直前の画面が納品明細の場合
                    fModel.Purchase_IsEnabled = true;
                    // Unlike the C_2_4ViewModel case, Purchase_IsChecked is not set here. Purchase
                    // is only enabled and Temporary is unchecked, so Purchase keeps the model's
                    // existing value.
                    fModel.Temporary_IsChecked = false;
                    fModel.OutputType_Visivility = Visibility.Collapsed;//指定されている場合、はいかいいえで出力するので、選べるものを隠す。
                }
                else
                {
                    // その他の場合
                    fModel.Purchase_IsChecked = true;
                }
                // Model is assigned after the caller-specific settings above, so the new window is
                // bound to the finished values.
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.D_1PurchaseOrderReport)
            {
                // ソート項目
                var dItems = new Dictionary<string, string>
                {
                    { "project_code", "案件番号" },
                    { "slip_date","発注日"}
                };
                // D_1 sorts by project_code or slip_date and restores from Setting_D_1. It hides
                // the grouping, cover and item options and does not restore Single, Multi, cover
                // or item state. Instead it shows total-amount and price-amount options.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_D_1.SelectedSortItemKey, SettingManager.Config.Setting_D_1.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = dItems,
                    GroupingType_Visivility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowTotalAmount_Visibility = Visibility.Visible,
                    ShowPriceAmount_Visibility = Visibility.Visible,
                    ShowInCharge_Visibility = Visibility.Visible,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_D_1.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_D_1.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_D_1.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_D_1.Desc_IsChecked,
                    ShowWindow_IsChecked = SettingManager.Config.Setting_D_1.ShowWindow_IsChecked,
                    ShowTotalAmount_IsChecked = SettingManager.Config.Setting_D_1.ShowTotalAmount_IsChecked,
                    ShowPriceAmount_IsChecked = SettingManager.Config.Setting_D_1.ShowPriceAmount_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_D_1.ShowInCharge_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_D_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_D_1.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_D_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // Same override as in the other branches that offer the custom template.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_D_1.CustomTemplate_CurrentRow;
                }
                // Same publish order as the branches above: model, window, settings tab, then
                // listener.
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                // Receives "D_1PurchaseOrderReport" as the tab name.
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.D_2MaterialCostReport
                || ReportType == Enums.ReportTypes.D_3WorkingCostReport
                || ReportType == Enums.ReportTypes.D_4OtherExpensesReport
                || ReportType == Enums.ReportTypes.E_2ProjectReportCost)
            {
                // ソート項目
                var dItems = new Dictionary<string, string>
                {
                    { "project_code", "案件番号" },
                    { "slip_date","発行日"}
                };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = dItems,
                    SelectedSortItem = dItems.Select(w => new KeyValuePair<string, string>(w.Key, w.Value)).First(),
                    GroupingType_Visivility = Visibility.Collapsed,//4帳票共通項目
                    Distination_Visivility = Visibility.Collapsed,//4帳票共通項目
                    HonorificTitle_Visibility = Visibility.Collapsed,//4帳票共通項目
                    DisplayCostItem_Visivility = Visibility.Visible,//4帳票共通項目（個別設定1）
                    ShowWindow_Visibility = Visibility.Collapsed,//4帳票共通項目（個別設定2）
                    ShowCover_Visibility = Visibility.Collapsed,//4帳票共通項目（個別設定3）
                    ShowItem_Visibility = Visibility.Collapsed,//4帳票共通項目（個別設定4）
                    ShowRepresentativeName_Visibility = Visibility.Collapsed,//4帳票共通項目（個別設定5）
                    ShowPrintSeal_Visibility = Visibility.Collapsed//4帳票共通項目（個別設定6）
                };
                // The model built just above is shared setup for four report types. Its sort
                // choice always starts at the first entry of dItems rather than a saved value.
                // Nothing is read from SettingManager.Config, no department list is set, and no
                // custom-template listener is attached. Among the per-report options, only
                // DisplayCostItem is made visible.
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                // Each of the four types passes its own enum name here, even though their models
                // are built identically.
                LoadSettingTab(ReportType.ToString(), View);
            }
            else if (ReportType == Enums.ReportTypes.E_1SubmissionLetterReport)
            {
                // Needs at least one target id. A null or empty TargetId throws before any
                // delegate, model or view is set up for this report, though the department fetch
                // above has already run.
                if (TargetId is null || !TargetId.Any())
                {
                    throw new ArgumentException("対象が未指定");
                }
                //パラメータ作成
                CreateApiParam = () =>
                {
                    // Built fresh on each call, so the parameters reflect Model and TargetId when
                    // the report is requested, not when this branch ran. project_base_id is the
                    // display name of ConditionTypes.IN followed by the ids joined with commas;
                    // for ids 12 and 15 that is the IN name followed by "12,15".
                    var dic = new Dictionary<string, string>();
                    //条件
                    dic.Add("project_base_id", EnumDisplayName.GetName(ConditionTypes.IN) + string.Join(",", TargetId));
                    dic.Add("sort", Model.SortItemParameter);
                    // getDestination's result is added only when it is not null, so the
                    // destination key may be missing from the request.
                    var uid = getDestination();
                    if (uid != null)
                    {
                        dic.Add("destination", uid.ToString());
                    }
                    // Added in every case. Dictionary accepts a null value, so an unset honorific
                    // still produces the key.
                    dic.Add("honorific", Model.SelectedHonorificTitleItem);
                    // InCharge is either "1" or left out; no "0" entry is ever sent.
                    if (Model.ShowInCharge_IsChecked)
                    {
                        dic.Add("InCharge", "1");
                    }
                    if (Model.ShowDepartment_IsChecked)
                    {
                        // DepartmentId is added only when the department option is checked and
                        // SelectedDepartmentItem has a value; both conditions must hold.
                        if (Model.SelectedDepartmentItem.HasValue)
                        {
                            dic.Add("DepartmentId", Model.DepartmentItemParameter);
                        }
                    }
                    return dic;
                };

                // Maps the report type to its layout file name, for example
                // "E_1SubmissionLetterReport.rpx".
                GetMainReportName = () =>
                {
                    return string.Format("{0}.rpx", ReportType.ToString());
                };

                // Passes the fetched table to SplitReportData and returns that call's result as
                // the report data.
                CreateReportData = (DataTable baseData) =>
                 {
                     return SplitReportData(baseData);
                 };

                // ソート項目
                var eItems = new Dictionary<string, string>
                {
                    { "project_code", "案件番号" },
                    { "slip_date","発行日"}
                };
                // E_1 sorts by project_code or slip_date and restores from Setting_E_1. It hides
                // the window, cover, item and grouping options and keeps in-charge, department,
                // print-seal and custom-template options.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_E_1.SelectedSortItemKey, SettingManager.Config.Setting_E_1.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = eItems,
                    GroupingType_Visivility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_E_1.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_E_1.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_E_1.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_E_1.Desc_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_E_1.ShowInCharge_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_E_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_E_1.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_E_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // Applies the system old-style flag to E_1's custom-template option, exactly as in
                // the slip branches.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // The template row comes from Setting_E_1.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_E_1.CustomTemplate_CurrentRow;
                }
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);

                // The preview hook is independent of the delegates assigned earlier in this
                // branch; changing the template option does not rebuild them.
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.F_1TotalBillingSlipStandardReport)
            {
                // 標準版だけ出力日の優先ダウンを表示する、という機能仕様になった・・・
                var visibilityPriorityDpt = Visibility.Collapsed;
                // Reads the department flag the same way as at the top, so visibilityPriorityDpt
                // ends up equal to visibility: Visible only when the flag is Use.
                int? depOn = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_system_setting?.department_flag;
                if (depOn == (int)EnumSearchInfo.DepartmentFlagInfo.Use)
                {
                    visibilityPriorityDpt = Visibility.Visible;
                }

                // Special sort keys are string codes, not column names: "1", then "3" only when
                // IsGoolipVisible is true, then "4" and "5". With IsGoolipVisible false the list
                // is "1", "4", "5"; with it true it is "1", "3", "4", "5".
                var sortSpecialItemsFixReport = new Dictionary<string, string>();
                sortSpecialItemsFixReport.Add("1", "売上日");

                if (ViewModelBase.IsGoolipVisible)
                {
                    sortSpecialItemsFixReport.Add("3", "物件");
                }

                sortSpecialItemsFixReport.Add("4", "自社担当者");
                sortSpecialItemsFixReport.Add("5", "取引先担当者");
                // The selected special sort pair comes straight from Setting_F_1 and is not looked
                // up in the list above. A saved "3" therefore stays the model's selection even
                // when IsGoolipVisible leaves "3" out of the list.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_F_1.SelectedSortSpecialItemKey, SettingManager.Config.Setting_F_1.SelectedSortSpecialItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItem_Visivility = Visibility.Collapsed,
                    SortSpecialItem_Visivility = Visibility.Visible,
                    SortSpecialItems = sortSpecialItemsFixReport,
                    SelectedSortSpecialItem = selected.First(),
                    GroupingType_Visivility = Visibility.Collapsed,
                    Distination_Visivility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Collapsed,
                    ShowBroughtForwardAmount_Visibility = Visibility.Visible, //御請求額
                    ShowTaxAmount_Visibility = Visibility.Visible,//税額
                    ShowTransferInformation_Visibility = Visibility.Visible,//振込先情報
                    ShowOwnCompanyDepartmentPriority_Visibility = visibilityPriorityDpt,//自社部門優先明細
                    ShowPrintSeal_Visibility = Visibility.Visible,//社印を印字する
                    ShowDetailedContent_Visibility = Visibility.Visible,//請求単位明細内訳を印字する
                    ShowPaymentDueDate_Visibility = Visibility.Visible,//支払期日を印字する
                    PrintYmd_Visivility = Visibility.Visible,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_F_1.SelectedHonorificTitleItem,
                    ShowBroughtForwardAmount_IsChecked = SettingManager.Config.Setting_F_1.ShowBroughtForwardAmount_IsChecked,
                    ShowTaxAmount_IsChecked = SettingManager.Config.Setting_F_1.ShowTaxAmount_IsChecked,
                    ShowTransferInformation_IsChecked = SettingManager.Config.Setting_F_1.ShowTransferInformation_IsChecked,
                    ShowOwnCompanyDepartmentPriority_IsChecked = SettingManager.Config.Setting_F_1.ShowOwnCompanyDepartmentPriority_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_F_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_F_1.ShowPrintSeal_IsChecked,
                    ShowDetailedContent_IsChecked = SettingManager.Config.Setting_F_1.ShowDetailedContent_IsChecked,
                    ShowPaymentDueDate_IsChecked = SettingManager.Config.Setting_F_1.ShowPaymentDueDate_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_F_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                    ShowTaxAmountText = "課税単位が請求単位の場合印字しません"
                };

                // 旧体帳票用印刷確認　0:利用しない 1:利用する
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item1)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item1.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        // Same old-style override, applied to F_1's custom-template option.
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // The template row comes from Setting_F_1.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_F_1.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.F_2TotalBillingSlipDetailReport)
            {
                // F_2 builds the same special sort codes as F_1 and restores from Setting_F_2. It
                // always shows the own-company department priority option, whereas F_1 shows it
                // only when the department flag is on.
                var sortSpecialItemsFixReport = new Dictionary<string, string>();
                sortSpecialItemsFixReport.Add("1", "売上日");

                if (ViewModelBase.IsGoolipVisible)
                {
                    sortSpecialItemsFixReport.Add("3", "物件");
                }

                sortSpecialItemsFixReport.Add("4", "自社担当者");
                sortSpecialItemsFixReport.Add("5", "取引先担当者");

                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_F_2.SelectedSortSpecialItemKey, SettingManager.Config.Setting_F_2.SelectedSortSpecialItemValue } };
                var fModel = new FixedReportViewModel
                {
                    SortItem_Visivility = Visibility.Collapsed,
                    SortSpecialItem_Visivility = Visibility.Visible,
                    SortSpecialItems = sortSpecialItemsFixReport,
                    SelectedSortSpecialItem = selected.First(),
                    GroupingType_Visivility = Visibility.Collapsed,
                    Distination_Visivility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Collapsed,
                    ShowBroughtForwardAmount_Visibility = Visibility.Visible,//御請求額
                    ShowTaxAmount_Visibility = Visibility.Visible,//税額
                    ShowTransferInformation_Visibility = Visibility.Visible,//振込先情報
                    ShowOwnCompanyDepartmentPriority_Visibility = Visibility.Visible,//自社部門優先明細
                    ShowPrintSeal_Visibility = Visibility.Visible,//社印を印字する
                    ShowDetailedContent_Visibility = Visibility.Visible,//請求単位明細内訳を印字する
                    ShowPaymentDueDate_Visibility = Visibility.Visible,//支払期日を印字する
                    PrintYmd_Visivility = Visibility.Visible,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_F_2.SelectedHonorificTitleItem,
                    ShowBroughtForwardAmount_IsChecked = SettingManager.Config.Setting_F_2.ShowBroughtForwardAmount_IsChecked,
                    ShowTaxAmount_IsChecked = SettingManager.Config.Setting_F_2.ShowTaxAmount_IsChecked,
                    ShowTransferInformation_IsChecked = SettingManager.Config.Setting_F_2.ShowTransferInformation_IsChecked,
                    ShowOwnCompanyDepartmentPriority_IsChecked = SettingManager.Config.Setting_F_2.ShowOwnCompanyDepartmentPriority_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_F_2.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_F_2.ShowPrintSeal_IsChecked,
                    ShowDetailedContent_IsChecked = SettingManager.Config.Setting_F_2.ShowDetailedContent_IsChecked,
                    ShowPaymentDueDate_IsChecked = SettingManager.Config.Setting_F_2.ShowPaymentDueDate_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_F_2.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                    ShowTaxAmountText = "課税単位が請求単位の場合印字しません"
                };

                // 旧体帳票用印刷確認　0:利用しない 1:利用する
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item1)
                {
                    // With the flag on the option is shown. With any other value the option is
                    // forced checked and hidden.
                    if (item1.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // The template row comes from Setting_F_2.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_F_2.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.I_1PurchaseOrderReport)
            {
                // ソート項目
                var iItems = new Dictionary<string, string>
                {
                    { "purchase_code", "購買番号" },
                    { "slip_date","発注日"}
                };
                // I_1 sorts by purchase_code or slip_date and limits the destination list to one
                // fixed entry. Its other options, including deadline, total amount and price
                // amount, come from Setting_I_1.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_I_1.SelectedSortItemKey, SettingManager.Config.Setting_I_1.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    DistinationItems = new List<string> { "仕入先" },
                    SortItems = iItems,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowTotalAmount_Visibility = Visibility.Visible,
                    ShowPriceAmount_Visibility = Visibility.Visible,
                    ShowInCharge_Visibility = Visibility.Visible,
                    ShowDeadLine_Visibility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_I_1.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_I_1.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_I_1.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_I_1.Desc_IsChecked,
                    Single_IsChecked = SettingManager.Config.Setting_I_1.Single_IsChecked,
                    Multi_IsChecked = SettingManager.Config.Setting_I_1.Multi_IsChecked,
                    ShowWindow_IsChecked = SettingManager.Config.Setting_I_1.ShowWindow_IsChecked,
                    ShowCover_IsChecked = SettingManager.Config.Setting_I_1.ShowCover_IsChecked,
                    ShowTotalAmount_IsChecked = SettingManager.Config.Setting_I_1.ShowTotalAmount_IsChecked,
                    ShowPriceAmount_IsChecked = SettingManager.Config.Setting_I_1.ShowPriceAmount_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_I_1.ShowInCharge_IsChecked,
                    ShowDeadLine_IsChecked = SettingManager.Config.Setting_I_1.ShowDeadLine_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_I_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_I_1.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_I_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // Same old-style override for I_1.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // The template row comes from Setting_I_1.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_I_1.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.I_2WorkingDirectionsReport)
            {
                // ソート項目
                var strPurchaseCode = "購買番号";
                // The purchase-code label is held in a local first; the dictionary has the same
                // keys as I_1's sort choices.
                var iItems = new Dictionary<string, string>
                {
                    { "purchase_code", strPurchaseCode },
                    { "slip_date","発注日"}
                };
                // I_2 restores from Setting_I_2 and hides the cover, item and grouping options.
                // Unlike I_1, it does not show total-amount or price-amount options.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_I_2.SelectedSortItemKey, SettingManager.Config.Setting_I_2.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    DistinationItems = new List<string> { "仕入先" },
                    SortItems = iItems,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    GroupingType_Visivility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Visible,
                    ShowDeadLine_Visibility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_I_2.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_I_2.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_I_2.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_I_2.Desc_IsChecked,
                    ShowWindow_IsChecked = SettingManager.Config.Setting_I_2.ShowWindow_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_I_2.ShowInCharge_IsChecked,
                    ShowDeadLine_IsChecked = SettingManager.Config.Setting_I_2.ShowDeadLine_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_I_2.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_I_2.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_I_2.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // Same old-style override for I_2.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_I_2.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.J_2PurchaseReport)
            {
                // ソート項目
                var jItems = new Dictionary<string, string>
                {
                    { "purchase_code", "購買番号" },
                    { "slip_date","発行日"}
                };
                // J_2 sorts by purchase_code or slip_date and shares the one fixed destination
                // entry with the other purchase reports. From Setting_J_2 it restores only
                // destination, honorific, sort, in-charge, department, print-seal and template
                // state.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_J_2.SelectedSortItemKey, SettingManager.Config.Setting_J_2.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    DistinationItems = new List<string> { "仕入先" },
                    SortItems = jItems,
                    GroupingType_Visivility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Visible,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_J_2.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_J_2.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_J_2.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_J_2.Desc_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_J_2.ShowInCharge_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_J_2.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_J_2.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_J_2.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                // Same old-style override for J_2.
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_J_2.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.K_1SubmissionLetterReport)
            {
                // Same target check as E_1: a null or empty TargetId throws ArgumentException
                // before anything else in this branch runs.
                if (TargetId is null || !TargetId.Any())
                {
                    throw new ArgumentException("対象が未指定");
                }
                //パラメータ作成
                CreateApiParam = () =>
                {
                    // Same parameter set as E_1, except that the id key is purchase_base_id. For
                    // ids 3, 4 and 9 it carries the IN display name followed by "3,4,9".
                    var dic = new Dictionary<string, string>();
                    //条件
                    dic.Add("purchase_base_id", EnumDisplayName.GetName(ConditionTypes.IN) + string.Join(",", TargetId));
                    dic.Add("sort", Model.SortItemParameter);
                    var uid = getDestination();
                    if (uid != null)
                    {
                        dic.Add("destination", uid.ToString());
                    }
                    dic.Add("honorific", Model.SelectedHonorificTitleItem);
                    if (Model.ShowInCharge_IsChecked)
                    {
                        dic.Add("InCharge", "1");
                    }
                    if (Model.ShowDepartment_IsChecked)
                    {
                        if (Model.SelectedDepartmentItem.HasValue)
                        {
                            dic.Add("DepartmentId", Model.DepartmentItemParameter);
                        }
                    }
                    return dic;
                };

                // The layout name follows the same enum-name pattern, giving
                // "K_1SubmissionLetterReport.rpx".
                GetMainReportName = () =>
                {
                    return string.Format("{0}.rpx", ReportType.ToString());
                };

                CreateReportData = (DataTable baseData) =>
                 {
                     return SplitReportData(baseData);
                 };

                // ソート項目
                var strPurchaseCode = "購買番号";
                var kItems = new Dictionary<string, string>
                {
                    { "purchase_code", strPurchaseCode },
                    { "slip_date","発行日"}
                };
                // K_1 restores from Setting_K_1 and shows the same options as J_2.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_K_1.SelectedSortItemKey, SettingManager.Config.Setting_K_1.SelectedSortItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    DistinationItems = new List<string> { "仕入先" },
                    SortItems = kItems,
                    GroupingType_Visivility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Visible,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Visible,
                    SelectedDistinationItem = SettingManager.Config.Setting_K_1.SelectedDistinationItem,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_K_1.SelectedHonorificTitleItem,
                    SelectedSortItem = selected.First(),
                    Asc_IsChecked = SettingManager.Config.Setting_K_1.Asc_IsChecked,
                    Desc_IsChecked = SettingManager.Config.Setting_K_1.Desc_IsChecked,
                    ShowInCharge_IsChecked = SettingManager.Config.Setting_K_1.ShowInCharge_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_K_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_K_1.ShowPrintSeal_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_K_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                };
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // The template row comes from Setting_K_1.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_K_1.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.H_1FrontAllocationPaymentReport)
            {
                // AllCollased is a static factory on FixedReportViewModel. This branch then turns
                // on the output-type combo and the supplier-type combo, and it reads nothing from
                // SettingManager.Config.
                var model = FixedReportViewModel.AllCollased();
                model.OutputTypeCombo_Visivility = Visibility.Visible;
                // Stored as a delegate on the model. It captures the local model, not the Model
                // property.
                model.OutputTypeCombo_SelectedItemChanged = (sender, e) =>
                {
                    //HDが選択されていれば、仕入先は削除をできる選択をなくす
                    var isHd = ((model.SelectedOutputTypeComboItem?.Key) == (((int)EnumSearchInfo.FrontAllocationOutputType.HearingData)).ToString());
                    // isHd is true only when the selected key equals the HearingData enum value
                    // written as a decimal string. A null selection gives a null key, which never
                    // equals that string, so isHd is then false.
                    if (isHd)
                    {
                        // Forces the supplier type to the CanNotDelete entry. If no entry has that
                        // key, FirstOrDefault yields the default for the item type.
                        model.SelectedSupplierTypeComboItem = model.SupplierTypeComboItems.Where(w => w.Key == $@"{(int)EnumSearchInfo.SupplierType.CanNotDelete}").FirstOrDefault();
                    }
                    // The combo is disabled while HearingData is selected and enabled again when
                    // any other output type, or none, is selected. The forced choice above can
                    // therefore only be changed after switching away.
                    model.SupplierTypeCombo_IsEnabled = !isHd;
                };
                model.SupplierTypeCombo_Visivility = Visibility.Visible;
                // Model is assigned after the handler is attached; the handler keeps working on
                // this same local instance.
                Model = model;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
            }
            else if (ReportType == Enums.ReportTypes.H_2AccountsReceivableItemManagementReport)
            {
                // Starts from the all-collapsed model and turns on the customer picker and the
                // supplier-type combo. No sort choices, saved settings or listeners are set up.
                var model = FixedReportViewModel.AllCollased();
                model.Customer_Visivility = Visibility.Visible;
                model.SupplierTypeCombo_Visivility = Visibility.Visible;
                Model = model;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
            }
            else if (ReportType == Enums.ReportTypes.L_1TotalPaymentFormStandardReport)
            {
                // Payment-form sort codes start at "2" instead of F_1's "1". "3" is again added
                // only when IsGoolipVisible is true, so the list is "2", "4", "5" or "2", "3",
                // "4", "5".
                var sortSpecialItems = new Dictionary<string, string>();
                sortSpecialItems.Add("2", "仕入日");

                if (ViewModelBase.IsGoolipVisible)
                {
                    sortSpecialItems.Add("3", "物件");
                }

                sortSpecialItems.Add("4", "自社担当者");
                sortSpecialItems.Add("5", "取引先担当者");
                // The saved special sort pair from Setting_L_1 is used as stored, without checking
                // it against the list.
                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_L_1.SelectedSortSpecialItemKey, SettingManager.Config.Setting_L_1.SelectedSortSpecialItemValue } };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItem_Visivility = Visibility.Collapsed,
                    SortSpecialItem_Visivility = Visibility.Visible,
                    SortSpecialItems = sortSpecialItems,
                    SelectedSortSpecialItem = selected.First(),
                    Distination_Visivility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowBroughtForwardAmount_Visibility = Visibility.Visible,//御請求額
                    ShowTaxAmount_Visibility = Visibility.Visible,//税額
                    GroupingType_Visivility = Visibility.Collapsed,
                    PrintYmd_Visivility = Visibility.Visible,
                    ShowPrintSeal_Visibility = Visibility.Visible,//社印を印字する
                    ShowDetailedContent_Visibility = Visibility.Visible,//出力単位明細内訳を印字する
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_L_1.SelectedHonorificTitleItem,
                    ShowBroughtForwardAmount_IsChecked = SettingManager.Config.Setting_L_1.ShowBroughtForwardAmount_IsChecked,
                    ShowTaxAmount_IsChecked = SettingManager.Config.Setting_L_1.ShowTaxAmount_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_L_1.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_L_1.ShowPrintSeal_IsChecked,
                    ShowDetailedContent_IsChecked = SettingManager.Config.Setting_L_1.ShowDetailedContent_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_L_1.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                    ShowTaxAmountText = "課税単位が仕入単位の場合印字しません"
                };

                // 旧体帳票用印刷確認　0:利用しない 1:利用する
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item1)
                {
                    // 旧体帳票用印刷確認　0:利用しない 1:利用する
                    if (item1.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        // Same old-style override for L_1.
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // フラグOFFの場合はチェックON 
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                // The template row comes from Setting_L_1.
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_L_1.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.L_2TotalPaymentFormDetailReport)
            {

                // Same code list as L_1, restored from Setting_L_2. The model options match L_1's;
                // only the settings block differs.
                var sortSpecialItemsFixReport = new Dictionary<string, string>();
                sortSpecialItemsFixReport.Add("2", "仕入日");

                if (ViewModelBase.IsGoolipVisible)
                {
                    sortSpecialItemsFixReport.Add("3", "物件");
                }

                sortSpecialItemsFixReport.Add("4", "自社担当者");
                sortSpecialItemsFixReport.Add("5", "取引先担当者");

                var selected = new Dictionary<string, string>() { { SettingManager.Config.Setting_L_2.SelectedSortSpecialItemKey, SettingManager.Config.Setting_L_2.SelectedSortSpecialItemValue } };
                var fModel = new FixedReportViewModel
                {
                    SortItem_Visivility = Visibility.Collapsed,
                    SortSpecialItem_Visivility = Visibility.Visible,
                    SortSpecialItems = sortSpecialItemsFixReport,
                    SelectedSortSpecialItem = selected.First(),
                    Distination_Visivility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowBroughtForwardAmount_Visibility = Visibility.Visible,//御請求額
                    ShowTaxAmount_Visibility = Visibility.Visible,//税額
                    GroupingType_Visivility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Visible,//社印を印字する
                    ShowDetailedContent_Visibility = Visibility.Visible,//出力単位明細内訳を印字する
                    PrintYmd_Visivility = Visibility.Visible,
                    SelectedHonorificTitleItem = SettingManager.Config.Setting_L_2.SelectedHonorificTitleItem,
                    ShowBroughtForwardAmount_IsChecked = SettingManager.Config.Setting_L_2.ShowBroughtForwardAmount_IsChecked,
                    ShowTaxAmount_IsChecked = SettingManager.Config.Setting_L_2.ShowTaxAmount_IsChecked,
                    DepartmentItems = departmentDic,
                    ShowDepartment_Visibility = visibility,
                    SelectedDepartmentItem = departmentDic.FirstOrDefault(),
                    ShowDepartment_IsChecked = SettingManager.Config.Setting_L_2.ShowDepartment_IsChecked,
                    ShowPrintSeal_IsChecked = SettingManager.Config.Setting_L_2.ShowPrintSeal_IsChecked,
                    ShowDetailedContent_IsChecked = SettingManager.Config.Setting_L_2.ShowDetailedContent_IsChecked,
                    ShowCustomTemplate_IsChecked = ViewModelBase.IsAllIndustryVisible || SettingManager.Config.Setting_L_2.ShowCustomTemplate_IsChecked,
                    ShowCustomTemplate_Visibility = ViewModelBase.IsAllIndustryVisible ? Visibility.Collapsed : Visibility.Visible,
                    ShowTaxAmountText = "課税単位が仕入単位の場合印字しません"
                };

                // 旧体帳票用印刷確認　0:利用しない 1:利用する
                if ((PeldeRelWindow.CurrentProperties["LoginInfo"] as m_login_users).m_system_setting is m_system_settings item1)
                {
                    if (item1.use_of_old_style_printing_flag == (int)EnumSearchInfo.UseOfOldStyleFlg.Use)
                    {
                        fModel.ShowCustomTemplate_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // When the flag is not Use, the option is forced checked and hidden, as in
                        // every other override block.
                        fModel.ShowCustomTemplate_IsChecked = true;
                        fModel.ShowCustomTemplate_Visibility = Visibility.Collapsed;
                    }
                }
                if (fModel.ShowCustomTemplate_IsChecked)
                {
                    CustomTemplate_CurrentRow = SettingManager.Config.Setting_L_2.CustomTemplate_CurrentRow;
                }
                Model = fModel;

                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                new PropertyChangedEventListener(Model)
                .RegisterHandler(() => Model.ShowCustomTemplate_IsChecked, (s, e) =>
                {
                    PreviewCustomTemplate();
                });
            }
            else if (ReportType == Enums.ReportTypes.N_1AccountsPayableManagementReport)
            {
                var model = FixedReportViewModel.AllCollased();
                // Hides the whole group box on top of the all-collapsed defaults. No parameters or
                // listeners are set.
                model.GroupBox_Visibility = Visibility.Collapsed;
                Model = model;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
            }
            else if (ReportType == Enums.ReportTypes.N_2AccountsPayableBalanceAggregateReport)
            {
                var model = FixedReportViewModel.AllCollased();
                // Only the supplier picker is turned on; nothing is restored from settings.
                model.Supplier_Visivility = Visibility.Visible;
                Model = model;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
            }
            else if (ReportType == Enums.ReportTypes.O_1PropertyLedgerReport)
            {
                // A single sort choice, property_code, which the model selects directly.
                var pItems = new Dictionary<string, string>
                {
                    { "property_code", "物件コード"}
                };
                // Property_Visivility depends on TargetId. With one or more ids the picker is
                // collapsed. With an empty list or a null TargetId, TargetId?.Count > 0 evaluates
                // to false and the picker is visible. IsPropertyRequired is false, and no values
                // come from settings.
                var fModel = new FixedReportViewModel
                {
                    SortItems = pItems,
                    SelectedSortItem = pItems.Select(w => new KeyValuePair<string, string>(w.Key, w.Value)).First(),
                    Distination_Visivility = Visibility.Collapsed,
                    HonorificTitle_Visibility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    GroupingType_Visivility = Visibility.Collapsed,
                    ShowRepresentativeName_Visibility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Collapsed,
                    TargetYm_Visivility = Visibility.Visible,
                    IsPropertyRequired = false,
                    Property_Visivility = (TargetId?.Count > 0) ? Visibility.Collapsed : Visibility.Visible,
                    Profit_Visivility = Visibility.Visible
                };
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                // One listener carries three handlers. Each change to the property code or to
                // either month bound re-evaluates whether Preview and PDF export can run.
                var listener = new PropertyChangedEventListener(Model);
                listener.RegisterHandler(() => Model.Property_Code, (s, e) =>
                {
                    // Goes through the backing fields _PreviewCommand and _ExportPdfCommand rather
                    // than the command properties that the ledger branches below use.
                    _PreviewCommand.RaiseCanExecuteChanged();
                    _ExportPdfCommand.RaiseCanExecuteChanged();
                });
                listener.RegisterHandler(() => Model.TargetYmFrom, (s, e) =>
                {
                    _PreviewCommand.RaiseCanExecuteChanged();
                    _ExportPdfCommand.RaiseCanExecuteChanged();
                });
                listener.RegisterHandler(() => Model.TargetYmTo, (s, e) =>
                {
                    _PreviewCommand.RaiseCanExecuteChanged();
                    _ExportPdfCommand.RaiseCanExecuteChanged();
                });
            }
            else if (ReportType == Enums.ReportTypes.V_1CustomerLedgerReport)
            {
                //締日を出力する(個社カスタマイズ）
                DateTime? confirmed_date = null;
                // Local async function that fetches the latest receivable rows with an empty
                // condition and writes the first row's confirmed_date into the captured local. It
                // runs only when started through Task.Run below. It leaves the local null if the
                // body is null, the array is empty or the date is null.
                async Task rvr()
                {
                    // 得意先元帳は初期値が締日の当月を指定するため、締日を取得する
                    var subResult = await new ReceivableService().GetReceivableLatestListAsync(new v_receivable_latestCondition());
                    // A null ResponseBody skips everything and leaves confirmed_date null.
                    if (subResult.ResponseBody != null)
                    {
                        var items = JsonConvert.DeserializeObject<m_receivable_latest[]>(subResult.ResponseBody);
                        // Only the first element is used; any further rows are ignored.
                        var item = items.FirstOrDefault();
                        if (item != null)
                        {
                            if (item.confirmed_date == null)
                            {
                                confirmed_date = (DateTime?)null;
                            }
                            else
                            {
                                // DateTime.Parse uses the current culture and throws
                                // FormatException on text it cannot read. That ends the task as
                                // faulted, and Task.WaitAll below then throws AggregateException,
                                // which this method does not catch.
                                var ymd = DateTime.Parse(item.confirmed_date);
                                confirmed_date = ymd;
                            }
                        }
                    }
                }
                //パラメータ作成
                CreateApiParam = () =>
                {
                    // Runs when the report is requested and reads Model at that moment. Both
                    // bounds go through ToString and TryParse. A null TargetYmFrom gives an empty
                    // string, TryParse fails and yms stays DateTime.MinValue, so "0001/01" follows
                    // the Equal prefix.
                    var dic = new Dictionary<string, string>();
                    //条件
                    DateTime yms;
                    DateTime.TryParse(Model.TargetYmFrom.ToString(), out yms);
                    DateTime ymt;
                    DateTime.TryParse(Model.TargetYmTo.ToString(), out ymt);
                    // In .NET custom formats, / stands for the current culture's date separator,
                    // and yyyy/MM keeps only year and month.
                    dic.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + yms.ToString("yyyy/MM"));
                    dic.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + ymt.ToString("yyyy/MM"));
                    // Model.Customer must be non-null here. The customer's Id is sent under the
                    // supplier_id key, and only when it has a value; with no customer Id the key
                    // is left out.
                    if (Model.Customer.Id.HasValue)
                    {
                        dic.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.Customer.Id);
                    }
                    // SelectedSortItem.Value.Key is "0", the only sort entry. sort_order is "1"
                    // when Desc is checked and "0" otherwise.
                    dic.Add("sort_item", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.SelectedSortItem.Value.Key);
                    dic.Add("sort_order", EnumDisplayName.GetName(ConditionTypes.Equal) + (Model.Desc_IsChecked ? "1" : "0"));
                    return dic;
                };

                // Starts rvr on the thread pool. The CreateApiParam delegate above is only
                // defined, not run, so the order of the two does not matter.
                var task1 = Task.Run(rvr);
                // Waits up to 20 seconds. If the fetch finishes later, the model below is built
                // with confirmed_date still null: the initializer copies the value at that moment,
                // and a later write to the local does not reach the model.
                Task.WaitAll(new Task[] { task1 }, 20000);

                // ソート項目
                var rItems = new Dictionary<string, string>
                {
                    { "0","得意先"}
                };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = rItems,
                    SelectedSortItem = rItems.Select(w => new KeyValuePair<string, string>(w.Key, w.Value)).First(),
                    GroupingType_Visivility = Visibility.Collapsed,
                    Distination_Visivility = Visibility.Collapsed,
                    HonorificTitle_Visibility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Collapsed,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowRepresentativeName_Visibility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Collapsed,
                    TargetYm_Visivility = Visibility.Visible,
                    Customer_Visivility = Visibility.Visible,
                    TargetYmFrom = confirmed_date,
                    TargetYmTo = confirmed_date,
                    ReceivableClosingYmd = confirmed_date//締日を出力する(個社カスタマイズ）
                };
                // Both month bounds and ReceivableClosingYmd start at the fetched closing date, or
                // null when none was found in time.
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                // Each change to either bound raises CanExecuteChanged on all five commands, so
                // their enabled state is re-evaluated against the new range.
                var listener = new PropertyChangedEventListener(Model);
                listener.RegisterHandler(() => Model.TargetYmFrom, (s, e) =>
                {
                    PreviewCommand.RaiseCanExecuteChanged();
                    PrintCommand.RaiseCanExecuteChanged();
                    M_3OpenCommand.RaiseCanExecuteChanged();
                    ExportPdfCommand.RaiseCanExecuteChanged();
                    ExportExcelCommand.RaiseCanExecuteChanged();
                });
                listener.RegisterHandler(() => Model.TargetYmTo, (s, e) =>
                {
                    PreviewCommand.RaiseCanExecuteChanged();
                    PrintCommand.RaiseCanExecuteChanged();
                    M_3OpenCommand.RaiseCanExecuteChanged();
                    ExportPdfCommand.RaiseCanExecuteChanged();
                    ExportExcelCommand.RaiseCanExecuteChanged();
                });
            }
            else if (ReportType == Enums.ReportTypes.V_6SupplierLedgerReport)
            {
                //締日を出力する(個社カスタマイズ）
                DateTime? confirmed_date = null;
                // Mirrors rvr for payables: fetches the latest payable rows and keeps the first
                // row's confirmed_date, parsed with DateTime.Parse, or null.
                async Task rvs()
                {
                    // 仕入先元帳は初期値が締日の当月を指定するため、締日を取得する
                    var subResult = await new PayableService().GetPayableLatestListAsync(new v_payable_latestCondition());
                    if (subResult.ResponseBody != null)
                    {
                        var items = JsonConvert.DeserializeObject<m_payable_latest[]>(subResult.ResponseBody);
                        var item = items.FirstOrDefault();
                        if (item != null)
                        {
                            if (item.confirmed_date == null)
                            {
                                confirmed_date = (DateTime?)null;
                            }
                            else
                            {
                                var ymd = DateTime.Parse(item.confirmed_date);
                                confirmed_date = ymd;
                            }
                        }
                    }
                }
                //パラメータ作成
                CreateApiParam = () =>
                {
                    // Same month-range and sort parameters as the customer ledger. Here
                    // supplier_id comes from Model.Supplier, which must be non-null, and the only
                    // sort key is again "0".
                    var dic = new Dictionary<string, string>();
                    //条件
                    DateTime yms;
                    DateTime.TryParse(Model.TargetYmFrom.ToString(), out yms);
                    DateTime ymt;
                    DateTime.TryParse(Model.TargetYmTo.ToString(), out ymt);
                    dic.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + yms.ToString("yyyy/MM"));
                    dic.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + ymt.ToString("yyyy/MM"));
                    if (Model.Supplier.Id.HasValue)
                    {
                        dic.Add("supplier_id", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.Supplier.Id);
                    }
                    dic.Add("sort_item", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.SelectedSortItem.Value.Key);
                    dic.Add("sort_order", EnumDisplayName.GetName(ConditionTypes.Equal) + (Model.Desc_IsChecked ? "1" : "0"));
                    return dic;
                };

                var task1 = Task.Run(rvs);
                // Same 20-second bound; a result that arrives later does not reach the model's
                // initial month values.
                Task.WaitAll(new Task[] { task1 }, 20000);

                // ソート項目
                var rItems = new Dictionary<string, string>
                {
                    { "0","仕入先"}
                };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = rItems,
                    SelectedSortItem = rItems.Select(w => new KeyValuePair<string, string>(w.Key, w.Value)).First(),
                    GroupingType_Visivility = Visibility.Collapsed,
                    Distination_Visivility = Visibility.Collapsed,
                    HonorificTitle_Visibility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Collapsed,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowRepresentativeName_Visibility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Collapsed,
                    TargetYm_Visivility = Visibility.Visible,
                    Supplier_Visivility = Visibility.Visible,
                    TargetYmFrom = confirmed_date,
                    TargetYmTo = confirmed_date,
                    PayableClosingYmd = confirmed_date//締日を出力する(個社カスタマイズ）
                };
                // The bounds and PayableClosingYmd start at the fetched payable closing date, or
                // null.
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                var listener = new PropertyChangedEventListener(Model);
                // Same five-command refresh as the customer ledger, for each change to either
                // month bound.
                listener.RegisterHandler(() => Model.TargetYmFrom, (s, e) =>
                {
                    PreviewCommand.RaiseCanExecuteChanged();
                    PrintCommand.RaiseCanExecuteChanged();
                    M_3OpenCommand.RaiseCanExecuteChanged();
                    ExportPdfCommand.RaiseCanExecuteChanged();
                    ExportExcelCommand.RaiseCanExecuteChanged();
                });
                listener.RegisterHandler(() => Model.TargetYmTo, (s, e) =>
                {
                    PreviewCommand.RaiseCanExecuteChanged();
                    PrintCommand.RaiseCanExecuteChanged();
                    M_3OpenCommand.RaiseCanExecuteChanged();
                    ExportPdfCommand.RaiseCanExecuteChanged();
                    ExportExcelCommand.RaiseCanExecuteChanged();
                });
            }
            else if (ReportType == Enums.ReportTypes.V_2ConstructionLedgerReport)
            {
                //パラメータ作成
                CreateApiParam = () =>
                {
                    // property_id carries Model.Property_Id after the Equal prefix; a null id
                    // leaves only the prefix, since concatenation turns null into an empty string.
                    // The month range follows, then gross_profit_calc: "0" when
                    // ProfitCost_IsChecked, otherwise "1". status is "3" when
                    // StatusInvoice_IsChecked, otherwise "5".
                    var dic = new Dictionary<string, string>()
                    {
                        { "property_id",EnumDisplayName.GetName(ConditionTypes.Equal) + Model.Property_Id}
                    };
                    //条件
                    DateTime yms;
                    // Same ToString and TryParse pattern as the ledgers, so an unset bound is sent
                    // as year 0001, month 01.
                    DateTime.TryParse(Model.TargetYmFrom.ToString(), out yms);
                    DateTime ymt;
                    DateTime.TryParse(Model.TargetYmTo.ToString(), out ymt);
                    dic.Add("target_ym_from", EnumDisplayName.GetName(ConditionTypes.Equal) + yms.ToString("yyyy/MM"));
                    dic.Add("target_ym_to", EnumDisplayName.GetName(ConditionTypes.Equal) + ymt.ToString("yyyy/MM"));
                    //工事台帳特有
                    dic.Add("gross_profit_calc", EnumDisplayName.GetName(ConditionTypes.Equal) + (Model.ProfitCost_IsChecked ? "0" : "1"));
                    dic.Add("status", EnumDisplayName.GetName(ConditionTypes.Equal) + (Model.StatusInvoice_IsChecked ? "3" : "5"));
                    return dic;
                };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItem_Visivility = Visibility.Collapsed,
                    GroupingType_Visivility = Visibility.Collapsed,
                    Distination_Visivility = Visibility.Collapsed,
                    HonorificTitle_Visibility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Collapsed,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowRepresentativeName_Visibility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Collapsed,

                    Property_Visivility = System.Windows.Visibility.Visible,
                    TargetYm_Visivility = System.Windows.Visibility.Visible,
                    Profit_Visivility = System.Windows.Visibility.Visible,
                    Status_Visivility = System.Windows.Visibility.Visible,
                };
                // No sort choices and no saved settings. Among the options set here, only the
                // property, month range, profit and status controls are visible.
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
                // Same three handlers as O_1: the property code and both month bounds refresh
                // Preview and PDF export.
                var listener = new PropertyChangedEventListener(Model);
                listener.RegisterHandler(() => Model.Property_Code, (s, e) =>
                {
                    _PreviewCommand.RaiseCanExecuteChanged();
                    _ExportPdfCommand.RaiseCanExecuteChanged();
                });
                listener.RegisterHandler(() => Model.TargetYmFrom, (s, e) =>
                {
                    _PreviewCommand.RaiseCanExecuteChanged();
                    _ExportPdfCommand.RaiseCanExecuteChanged();
                });
                listener.RegisterHandler(() => Model.TargetYmTo, (s, e) =>
                {
                    _PreviewCommand.RaiseCanExecuteChanged();
                    _ExportPdfCommand.RaiseCanExecuteChanged();
                });
            }
            else if (ReportType == Enums.ReportTypes.V_5CustomerLedgerReport)
            {
                //パラメータ作成
                CreateApiParam = () =>
                {
                    // Day-precision range built from TargetYmdFrom and TargetYmdTo in yyyy/MM/dd
                    // form. An unset bound becomes DateTime.MinValue and is sent as 0001/01/01.
                    var dic = new Dictionary<string, string>();
                    //条件
                    DateTime yms;
                    DateTime.TryParse(Model.TargetYmdFrom.ToString(), out yms);
                    DateTime ymt;
                    DateTime.TryParse(Model.TargetYmdTo.ToString(), out ymt);
                    dic.Add("target_ymd_from", EnumDisplayName.GetName(ConditionTypes.Equal) + yms.ToString("yyyy/MM/dd"));
                    dic.Add("target_ymd_to", EnumDisplayName.GetName(ConditionTypes.Equal) + ymt.ToString("yyyy/MM/dd"));
                    // customer_id follows the single customer picker and is left out when no
                    // customer Id is set.
                    if (Model.Customer.Id.HasValue)
                    {
                        dic.Add("customer_id", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.Customer.Id);
                    }
                    // When ids were passed in, prm_customer_id carries them with a literal "in:"
                    // prefix instead of an EnumDisplayName value. For example, ids 5 and 8 give
                    // "in:5,8".
                    if (TargetId != null && TargetId.Count > 0)
                    {
                        dic.Add("prm_customer_id", $"in:{string.Join(",", TargetId)}"); // 複数選択で呼ばれた場合に使用する
                    }
                    // The honorific is sent from whatever the model holds, since this branch
                    // restores no saved value for it. The sort key "0" and the Desc flag follow.
                    dic.Add("honorific_title", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.SelectedHonorificTitleItem);
                    dic.Add("sort_item", EnumDisplayName.GetName(ConditionTypes.Equal) + Model.SelectedSortItem.Value.Key);
                    dic.Add("sort_order", EnumDisplayName.GetName(ConditionTypes.Equal) + (Model.Desc_IsChecked ? "1" : "0"));
                    return dic;
                };

                // ソート項目
                var rItems = new Dictionary<string, string>
                {
                    { "0","取引先コード"}
                };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = rItems,
                    SelectedSortItem = rItems.Select(w => new KeyValuePair<string, string>(w.Key, w.Value)).First(),
                    GroupingType_Visivility = Visibility.Collapsed,
                    Distination_Visivility = Visibility.Collapsed,
                    HonorificTitle_Visibility = Visibility.Visible,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    ShowInCharge_Visibility = Visibility.Collapsed,
                    DisplayCostItem_Visivility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Collapsed,
                    TargetYmd_Visivility = Visibility.Visible,
                    Customer_Visivility = TargetId?.Count > 0 ? Visibility.Collapsed : Visibility.Visible
                };
                // The customer picker was collapsed when TargetId has ids, which are sent as
                // prm_customer_id instead. With a null TargetId the lifted comparison is false and
                // the picker shows.
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);

                var listener = new PropertyChangedEventListener(Model);
                // Only Preview and PDF export are refreshed on date changes here, through the
                // backing fields.
                listener.RegisterHandler(() => Model.TargetYmdFrom, (s, e) =>
                {
                    _PreviewCommand.RaiseCanExecuteChanged();
                    _ExportPdfCommand.RaiseCanExecuteChanged();
                });
                listener.RegisterHandler(() => Model.TargetYmdTo, (s, e) =>
                {
                    _PreviewCommand.RaiseCanExecuteChanged();
                    _ExportPdfCommand.RaiseCanExecuteChanged();
                });
            }
            else if (ReportType == Enums.ReportTypes.X_1DMLabelReport)
            {
                // ソート項目
                var sItems = new Dictionary<string, string>
                {
                    { "supplier_cd","取引先コード"},
                    { "tell_number","電話番号"},
                    {"supplier_kana","取引先カナ" }
                };

                // 画面モデル
                var fModel = new FixedReportViewModel
                {
                    SortItems = sItems,
                    SelectedSortItem = sItems.Select(w => new KeyValuePair<string, string>(w.Key, w.Value)).First(),
                    Distination_Visivility = Visibility.Collapsed,
                    ShowWindow_Visibility = Visibility.Collapsed,
                    ShowCover_Visibility = Visibility.Collapsed,
                    ShowItem_Visibility = Visibility.Collapsed,
                    GroupingType_Visivility = Visibility.Collapsed,
                    ShowRepresentativeName_Visibility = Visibility.Collapsed,
                    ShowPrintSeal_Visibility = Visibility.Collapsed,
                };
                // Three sort choices, with supplier_cd selected first. No settings, delegates or
                // listeners are set up, and the destination, window, cover, item, grouping,
                // representative and seal options are hidden.
                Model = fModel;
                View = new FixedReportWindow
                {
                    DataContext = Model
                };
                LoadSettingTab(ReportType.ToString(), View);
            }
            else
            {
                // Any report type not matched above ends here with NotSupportedException. By then
                // the settings load and department fetch have already run, and Model and View have
                // not been changed.
                throw new NotSupportedException();
            }
        }
    }
}

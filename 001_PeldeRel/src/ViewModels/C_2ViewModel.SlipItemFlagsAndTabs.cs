/*
 * Manages the slip document tabs of a project screen and the flags that decide which tabs and grid
 * columns appear. CraeteTabs fills the static ProjectTabs collection and picks a starting index.
 * Assigning SelectedTabIndex autosaves pending edits, reloads settings and calls SetActiveTab.
 * SetActiveTab maps the tab's Name to a SlipEnum.Type and fetches that tab's Header and Details
 * from ProjectDetail through property names built at run time. It then fills in tax rate, bank
 * account, prefecture and per-line gross profit, and for cost tabs settles GrossProfitCalcKubun,
 * whose remembered value SetChangeReset clears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using NLog;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {

        /// <summary>
        /// Pads the list with blank lines until it holds _slipLine entries, then returns that same
        /// list, or a new one when given null. Lines are only appended, never removed. For example,
        /// with _slipLine 30 and 25 existing lines, five lines numbered 26 to 30 are added.
        /// </summary>
        private List<t_project_slip_details> SetInitialLines(List<t_project_slip_details> details, bool isConst = false)
        {
            if (details == null)
            {
                details = new List<t_project_slip_details>();
            }

            // Zero or negative means the list is already full, so the list comes back unchanged
            // with no trimming.
            int times = _slipLine - details.Count;

            if (times <= 0)
            {
                return details;
            }

            // 見積書連動分初期化
            for (int i = 0; i < times; i++)
            {
                t_project_slip_details detail = new t_project_slip_details()
                {
                    heading_flag = false,
                    name_type = -1,
                    row_number = details.Count + 1,
                    display_flag = 1
                };

                if (isConst) // 原価入力の行を見出し設定
                {
                    detail.name_type = 0;
                }

                details.Add(detail);
            }

            return details;
        }

        /// <summary>
        /// Sets the header and detail change flags together, which are the flags IsChanged reads. A
        /// null header is ignored.
        /// </summary>
        protected void SetIsChanged(slip_headers header, bool value = false)
        {
            if (header != null)
            {
                header.IsChangedHeader = value;
                header.IsChangedDetails = value;
            }
        }

        /// <summary>
        /// Static, so every instance of this view model shares one tab collection, and CraeteTabs
        /// replaces it wholesale. The setter skips an identical reference and raises no change
        /// notification.
        /// </summary>
        public static ObservableCollection<TabItemEx> ProjectTabs 
        { 
            get
            { 
                return _ProjectTabs; 
            }
            set
            {
                if (_ProjectTabs == value)return;
                _ProjectTabs = value;
            }
        }

        // 今、選択しているタブのインデックス
        public int SelectedTabIndex
        {
            get
            {
                return _SelectedTabIndex;
            }
            // Ignores repeats and negative indexes, then runs the whole switch synchronously
            // through CurrentDispatcher.Invoke. The old index is captured first, so unsaved edits
            // of the tab being left are saved by AutoRegistSaveData before SetActiveTab replaces
            // Header and Details. The change flags are then cleared so the newly loaded tab starts
            // unmodified.
            set
            {
                int oldTabIndex = _SelectedTabIndex;
                if (_SelectedTabIndex == value) return;
                if (value < 0) return;

                CurrentDispatcher.Invoke(() =>
                {

                    if (oldTabIndex >= 0)
                    {
                        if (IsChanged())
                        {
                            AutoRegistSaveData();
                        }                       
                    }             
                    
                    // Settings are reloaded on every tab switch, so IsLowMemory reflects the
                    // current configuration.
                    SettingManager.Load();
                    //ファイルの読み込み
                    IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;
                    SetIsChanged(Header, false);
                    
                    // Stored before SetActiveTab runs, because SetActiveTab is passed
                    // SelectedTabIndex, which reads this field back.
                    _SelectedTabIndex = value;
                    RaisePropertyChanged("SelectedTabIndex");

                    SetActiveTab(SelectedTabIndex);
                    return;
                });
            }
        }

        /// <summary>
        /// Restores the current tab's data from _projectDetailCopy. The cover letter tab clones
        /// only its letter object. Other tabs go through ProjectDetail.SetCopy, and cost tabs call
        /// it four times, with -1 and the estimate, sale and invoice values. Resetting
        /// _lastGrossProfitCalcKubun to -1 makes the next SetActiveTab on a cost tab pick its kubun
        /// from the project status.
        /// </summary>
        private void SetChangeReset()
        {
            if (SelectedTabEnum == SlipEnum.Type.ProSubmitLatter)
            {

                // 送付状の初期化
                ProjectDetail.t_project_slip_letter = _projectDetailCopy.t_project_slip_letter.Clone();
                
            }
            else
            {
                if (IsCostSelectedTab())
                {
                    ProjectDetail.SetCopy(SelectedTabEnum, _projectDetailCopy, ProjectDetail, -1);
                    ProjectDetail.SetCopy(SelectedTabEnum, _projectDetailCopy, ProjectDetail, (int)SlipEnum.Type.estimate);
                    ProjectDetail.SetCopy(SelectedTabEnum, _projectDetailCopy, ProjectDetail, (int)SlipEnum.Type.sale);
                    ProjectDetail.SetCopy(SelectedTabEnum, _projectDetailCopy, ProjectDetail, (int)SlipEnum.Type.invoice);
                }
                else
                {
                    ProjectDetail.SetCopy(SelectedTabEnum, _projectDetailCopy, ProjectDetail, -1);
                }

                SetIsChanged(Header, false);
            }
            _lastGrossProfitCalcKubun = -1;
        }

        /// <summary>
        /// Reports unsaved edits when the header or the cover letter has either change flag set.
        /// With a null Header it returns false without checking the letter. Any exception, such as
        /// from a null ProjectDetail or letter, is logged and yields false, so the autosave in
        /// SelectedTabIndex is skipped.
        /// </summary>
        private bool IsChanged()
        {
            bool result = false;

            try
            {
                if (Header != null)
                {

                    if (Header.IsChangedHeader || Header.IsChangedDetails || ProjectDetail.t_project_slip_letter.IsChangedHeader || ProjectDetail.t_project_slip_letter.IsChangedDetails)
                    {
                        result = true;
                        return result;
                    }

                }

            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }

            return result;
        }

        /// <summary>
        /// True only when the system setting enables the cost function and the authority check for
        /// C_2_7_1 passes. A null SystemSetting short-circuits to false before the authority check.
        /// CraeteTabs uses this to decide whether to add the three cost tabs and the order history
        /// tab.
        /// </summary>
        public bool IsCostFunctionFlag { get => SystemSetting?.cost_function_flag == 1 && ControlAuthority.IsValidityControl("C_2_7_1"); }

        /// <summary>
        /// A null ProjectDetail or a null advance_payment counts as zero, and then the advance
        /// invoice tab is left out.
        /// </summary>
        public bool IsAdvancePayment { get => (ProjectDetail?.advance_payment ?? 0) > 0; }

        /// <summary>
        /// Always false, so CraeteTabs never adds the temporary sales invoice tab.
        /// </summary>
        public bool IsTemporary { get => false; }

        /// <summary>
        /// A c_tax_classification of 3 is treated as tax exempt and 1 as tax included. Neither
        /// getter guards against a null ProjectDetail.
        /// </summary>
        private bool IsTaxExempt { get => ProjectDetail.c_tax_classification == 3; }

        public bool IsTaxIncluded { get => ProjectDetail.c_tax_classification == 1; }

        public bool IsLegalWelfareExpensesFlag { get => SystemSetting.legal_welfare_expenses_flag == 1; }

        /// <summary>
        /// 5 when the pattern is 1, otherwise 25, including when SystemSetting is null.
        /// </summary>
        public int LegalWelfareExpenseAPatternWidth { get => SystemSetting?.legal_welfare_expenses_pattern == 1 ? 5 : 25; }

        /// <summary>
        /// The pattern test runs first, so a null SystemSetting gives false without reaching
        /// IsLegalWelfareExpensesFlag, which has no null guard. B and C follow the same rule for
        /// patterns 2 and 3.
        /// </summary>
        public bool IsLegalWelfareExpenseA
        {
            get => SystemSetting?.legal_welfare_expenses_pattern == 1 && IsLegalWelfareExpensesFlag;
        }

        public bool IsLegalWelfareExpenseB
        {
            get => SystemSetting?.legal_welfare_expenses_pattern == 2 && IsLegalWelfareExpensesFlag;
        }

        public bool IsLegalWelfareExpenseC
        {
            get => SystemSetting?.legal_welfare_expenses_pattern == 3 && IsLegalWelfareExpensesFlag;
        }
        /// <summary>
        /// True only on the second cost tab, while gross profit is calculated against the estimate
        /// and legal welfare expenses are enabled.
        /// </summary>
        public bool IsInsuranceChargeRate
        {
            get => _selectedTabEnum == SlipEnum.Type.cost2 && _grossProfitCalcKubun == SlipEnum.Type.estimate && IsLegalWelfareExpensesFlag;
        }

        /// <summary>
        /// Shows the social insurance rate column only when IsInsuranceChargeRate holds, and does
        /// nothing if the grid or column is missing. When the column is shown, each row whose flag
        /// cell reads "1" is passed to ChangeNameType with name type 0 and the row's position as
        /// its index. Errors are logged, not thrown.
        /// </summary>
        private void setInsuranceChargeRateColumn()
        {
            try
            {
                if (CenterSlipGrid == null)
                {
                    return;
                }

                if (CenterSlipGrid.Columns["purchase_social_insurance_charge_rate"] == null)
                {
                    return;
                }

                CenterSlipGrid.Columns["purchase_social_insurance_charge_rate"].IsVisible = IsInsuranceChargeRate;
                RaisePropertyChanged("IsInsuranceChargeRate");

                if (IsInsuranceChargeRate)
                {
                    foreach (var (row, index) in CenterSlipGrid.Rows.Select((value, index) => (value, index)))
                    {
                        // ColumnPosition maps the field name to a cell index. The value is
                        // compared as text, so a null cell or any value whose ToString is not "1"
                        // is skipped.
                        if (row.Cells[ColumnPosition["purchase_social_insurance_charge_rate_flag"]].Value?.ToString() == 1.ToString())
                        {
                            ChangeNameType(0, index, true); // 社会保険料等の補正を対象行
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// Virtual. True on any of the three cost tabs while gross profit is calculated against the
        /// sale.
        /// </summary>
        public virtual bool IsCostOrder
        {
            get => (_selectedTabEnum == SlipEnum.Type.cost1 || _selectedTabEnum == SlipEnum.Type.cost2 || _selectedTabEnum == SlipEnum.Type.cost3) && _grossProfitCalcKubun == SlipEnum.Type.sale;
        }

        /// <summary>
        /// Shows or hides the order flag, handover flag, order time and ordering user columns
        /// together, following IsCostOrder. The supplier column's presence is the only existence
        /// check before the four columns are touched. Exceptions are logged.
        /// </summary>
        private void setCostOrderColumn()
        {
            try
            {
                if (CenterSlipGrid == null)
                {
                    return;
                }

                if (CenterSlipGrid.Columns["purchase_supplier_id"] == null)
                {
                    return;
                }

                CenterSlipGrid.Columns["order_flag"].IsVisible = IsCostOrder;
                CenterSlipGrid.Columns["handover_flag"].IsVisible = IsCostOrder;
                CenterSlipGrid.Columns["order_time"].IsVisible = IsCostOrder;
                CenterSlipGrid.Columns["order_login_user_name"].IsVisible = IsCostOrder;

                RaisePropertyChanged("IsCostOrder");
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// Returns the same value as IsCostFunctionFlag under a second name.
        /// </summary>
        public bool IsCostInputFunctionFlag { get => IsCostFunctionFlag; }

        // 商品主項目表示フラグ
        public bool IsSlipItemProductCdFlag { get => (bool)(_loginInfo?.m_option_setting?.m_slip_item_product_cd_flag); }
        /// <summary>
        /// Like the other option flags here, IsSlipItemProductCdFlag casts a nullable result, so a
        /// null _loginInfo or m_option_setting throws InvalidOperationException. With the flag off
        /// the two widths are 82 and 198, and with it on they are 0 and 280. The pair always totals
        /// 280, and the first column collapses when the flag is set.
        /// </summary>
        public int SlipItemProductCdFlagFirstWidth { get => !IsSlipItemProductCdFlag ? 82 : 0; }
        public int SlipItemProductCdFlagSecondWidth { get => !IsSlipItemProductCdFlag ? 198 : 280; }
        // 明細単価乗率・明細単価連動フラグ
        public bool IsSlipItemRetailPriceUnitPriceFlag { get => (bool)(_loginInfo?.m_option_setting?.m_slip_item_retail_price_unit_price_flag); }
        // 商品品種表示フラグ
        public bool IsSlipItemVarietyFlag { get => (bool)(_loginInfo?.m_option_setting?.m_slip_item_variety_flag); }
        // 明細摘要に開催地表示フラグ
        public bool IsSlipItemEventPlaceFlag { get => (bool)(_loginInfo?.m_option_setting?.m_slip_item_event_place_flag); }
        // 明細摘要に表示フラグ
        public bool IsSlipItemPlaceFlag { get => (bool)(_loginInfo?.m_option_setting?.m_slip_item_place_flag); }
        // メーカー名表示フラグ
        public bool IsSlipItemMakerNameFlag { get => (bool)(_loginInfo?.m_option_setting?.m_slip_item_maker_name_flag); }
        // 明細摘要に商品規格表示フラグ
        public bool IsSlipItemStandardFlag { get => (bool)(_loginInfo?.m_option_setting?.m_slip_item_standard_flag); }
        // 明細摘要に商品備考表示フラグ
        public bool IsSlipItemRemarkFlag { get => (bool)(_loginInfo?.m_option_setting?.m_slip_item_remark_flag); }

        /// <summary>
        /// True for the three cost tabs. It decides the property-name suffix in SetActiveTab and
        /// the four-way restore in SetChangeReset.
        /// </summary>
        private bool IsCostSelectedTab()
        {
            if (_selectedTabEnum == SlipEnum.Type.cost1 || _selectedTabEnum == SlipEnum.Type.cost2 || _selectedTabEnum == SlipEnum.Type.cost3)
            {
                return true;
            }

            return false;
        }

        // 税入力対象外か否か
        private bool IsNothingInptTax()
        {
            //　原価入力
            if (_selectedTabEnum == SlipEnum.Type.cost1 || _selectedTabEnum == SlipEnum.Type.cost2 || _selectedTabEnum == SlipEnum.Type.cost3)
            {
                return true;
            }

            // 原価表示
            if(IsCostInput)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps the chosen tab's Name to SelectedTabEnum, leaving the previous value in place for
        /// an unknown name. An index past the end of ProjectTabs throws and is only logged. The
        /// cover letter and order history tabs stop after the mapping. Every other tab loads its
        /// Header and Details and then runs the defaulting steps below.
        /// </summary>
        private void SetActiveTab(int newTabIndex)
        {
            try
            {
                // 遷移先がおかしいときは何もしません
                if (newTabIndex < 0) return;
                // 今、 選ばれたタブを取得
                var num = ProjectTabs[newTabIndex];


                if (num != null)
                {
                    switch (num?.Name)
                    {
                        case "C_2_1":
                            SelectedTabEnum = SlipEnum.Type.estimate;
                            break;
                        case "C_2_2":
                            SelectedTabEnum = SlipEnum.Type.sale;
                            break;
                        case "C_2_3":
                            SelectedTabEnum = SlipEnum.Type.advance;
                            break;
                        case "C_2_4":
                            SelectedTabEnum = SlipEnum.Type.temporary;
                            break;
                        case "C_2_5":
                            SelectedTabEnum = SlipEnum.Type.invoice;
                            break;
                        case "C_2_6":
                            SelectedTabEnum = SlipEnum.Type.order;
                            break;
                        case "C_2_7_1":
                            SelectedTabEnum = SlipEnum.Type.cost1;
                            break;
                        case "C_2_7_2":
                            SelectedTabEnum = SlipEnum.Type.cost2;
                            break;
                        case "C_2_7_3":
                            SelectedTabEnum = SlipEnum.Type.cost3;
                            break;
                        case "C_2_8":
                            SelectedTabEnum = SlipEnum.Type.ProSubmitLatter;
                            break;
                        case "C_2_9":
                            SelectedTabEnum = SlipEnum.Type.OrderHistory;
                            break;
                        default:
                            break;
                    }
                }

                if (SelectedTabEnum != SlipEnum.Type.ProSubmitLatter && SelectedTabEnum != SlipEnum.Type.OrderHistory)
                {
                    // 選んだタブの名前
                    string tabName = Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);
                    string getCostKubun = "";
                    if(IsCostSelectedTab())
                    {
                        // Cost tabs keep one header and detail set per gross-profit kubun. The
                        // numeric value of GrossProfitCalcKubun is appended to the property name,
                        // taken as it stands before this method reassigns it further down.
                        getCostKubun = ((int)GrossProfitCalcKubun).ToString();
                    }

                    // データベースから今呼び出したタブのデータを呼び出す
                    Header = (t_project_slip_headers)ProjectDetail.GetType().GetProperty("t_project_slip_" + tabName + "_header" + getCostKubun).GetValue(ProjectDetail);

                    Details = (List<t_project_slip_details>)ProjectDetail.GetType().GetProperty("t_project_slip_" + tabName + "_details" + getCostKubun).GetValue(ProjectDetail);

                    if (SelectedTabEnum == SlipEnum.Type.invoice || SelectedTabEnum == SlipEnum.Type.order)
                    {

                        // Only a positive prefecture id is looked up. Otherwise
                        // SelectedPrefectures keeps whatever it held.
                        if (Header.d_m_prefecture_id > 0)
                        {
                            Header.SelectedPrefectures = PrefecturesList
                                .Where(x => x.id == Header.d_m_prefecture_id)
                                .FirstOrDefault();
                        }

                    }


                    if (SelectedTabEnum == SlipEnum.Type.advance || SelectedTabEnum == SlipEnum.Type.temporary || SelectedTabEnum == SlipEnum.Type.invoice)
                    {
                        // A stored transfer target selects the matching bank account. Otherwise
                        // the first account in the list becomes the default.
                        if (Header.billing_transfer_target_information > 0)
                        {
                            Header.SelectedBankAccount = BankAccountList
                                .Where(x => x.Key == Header.billing_transfer_target_information)
                                .FirstOrDefault();
                        }
                        else
                        {
                            Header.SelectedBankAccount = BankAccountList.FirstOrDefault();
                        }

                        // Cleared after the selections above, so a tab that was only opened is not
                        // reported as edited by IsChanged.
                        Header.IsChangedHeader = false;
                    }

                    if (!IsNothingInptTax())
                    {
                        // A zero header rate is filled from the first line with a positive rate.
                        // For example, lines rated 0, 0 and 10 give the header the third line's
                        // tax id and rate 10. If no line has a positive rate, initialTax supplies
                        // the default.
                        if (Header.tax_rate == 0)
                        {
                            foreach (t_project_slip_details Detail in Details)
                            {
                                if (Detail.tax_rate > 0)
                                {
                                    Header.m_tax_id = Detail.m_tax_id;
                                    Header.tax_rate = Detail.tax_rate;
                                    break;
                                }
                            }

                            if (Header.tax_rate == 0)
                            {
                                initialTax();
                            }
                        }
                    }

                    if (SelectedTabEnum == SlipEnum.Type.estimate || SelectedTabEnum == SlipEnum.Type.sale || SelectedTabEnum == SlipEnum.Type.invoice)
                    {
                        // The three retail totals are passed by ref to GetCostTotalAmount. Only
                        // its return value is used here, as the header's cost total.
                        decimal? _RetailSubtotal = 0, _RetailTaxSubtotal = 0, _RetailTotal = 0;
                        decimal? CostTotalAmount = GetCostTotalAmount(SelectedTabEnum, ref _RetailSubtotal, ref _RetailTaxSubtotal, ref _RetailTotal);
                        Header.cost_total_amount = CostTotalAmount;

                        // 見積、売上、請求の場合は、原価を連動させる
                        int? eKutun = -1;
                        if (SelectedTabEnum == SlipEnum.Type.estimate)
                        {
                            eKutun = (int)SlipEnum.Type.estimate;
                        }
                        if (SelectedTabEnum == SlipEnum.Type.sale)
                        {
                            eKutun = (int)SlipEnum.Type.sale;
                        }
                        if (SelectedTabEnum == SlipEnum.Type.invoice)
                        {
                            eKutun = (int)SlipEnum.Type.invoice;
                        }
                        foreach (t_project_slip_details d_item in Details)
                        {
                            setLineGrossProfit(ProjectDetail.t_project_slip_cost_details, eKutun, d_item, ProjectDetail.c_tax_classification, ProjectDetail.tax_fraction_processing);
                        }

                    }

                    //粗利計算区分のセット
                    if (IsCostSelectedTab())
                    {

                        // Picks the document the cost tab is compared against. A positive
                        // _lastGrossProfitCalcKubun is used first. Otherwise the project status
                        // decides: 3 means sale, the invoice value means invoice, and anything
                        // else means estimate.
                        SlipEnum.Type tabvalue = GrossProfitCalcKubun;
                        if (_lastGrossProfitCalcKubun > 0)
                        {
                            switch (_lastGrossProfitCalcKubun)
                            {
                                case (int)SlipEnum.Type.sale:
                                    tabvalue = SlipEnum.Type.sale;
                                    break;
                                case (int)SlipEnum.Type.invoice:
                                    tabvalue = SlipEnum.Type.invoice;
                                    break;
                                case (int)SlipEnum.Type.estimate:
                                default:
                                    tabvalue = SlipEnum.Type.estimate;
                                    break;
                            }
                        }
                        else
                        {
                            switch (ProjectDetail.status)
                            {
                                case 3:
                                    tabvalue = SlipEnum.Type.sale;
                                    break;
                                case (byte)SlipEnum.Type.invoice:
                                    tabvalue = SlipEnum.Type.invoice;
                                    break;
                                case (byte)SlipEnum.Type.estimate:
                                default:
                                    tabvalue = SlipEnum.Type.estimate;
                                    break;
                            }
                        }

                        // The property name uses the enum member name, so a tabvalue of sale reads
                        // t_project_slip_sale_details.
                        List<t_project_slip_details> propDetails = (List<t_project_slip_details>)ProjectDetail.GetType()
                                .GetProperty("t_project_slip_" + tabvalue + "_details")
                                .GetValue(ProjectDetail);

                        // 原価の親行情報をセットする
                        foreach (t_project_slip_details details in Details.Where(x => x.cost_input_parent_row != null).ToList())
                        {
                            details.cost_input_parent_row = propDetails.Where(w => w.cost_input_key == details.cost_input_key).Count() > 0 ?
                                                            propDetails.Where(w => w.cost_input_key == details.cost_input_key).FirstOrDefault().row_number :
                                                            details.cost_input_parent_row;
                        }

                        if (tabvalue == SlipEnum.Type.estimate)
                        {
                            GrossProfitCalcKubun = SlipEnum.Type.sale;
                        } else
                        {
                            GrossProfitCalcKubun = SlipEnum.Type.estimate;
                        }
                        GrossProfitCalcKubun = tabvalue;

                        // Raised explicitly so bindings pick up tabvalue, the value
                        // GrossProfitCalcKubun ends with after these assignments.
                        RaisePropertyChanged("GrossProfitCalcKubun");
                    }

                    // Runs for every tab except the cover letter and order history.
                    SetBorderHeight();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the shared tab list from scratch, giving each tab a new window instance. Each
        /// tab's Name is what SetActiveTab maps, and its Tag equals the enum name used to restore a
        /// saved tab. TabIndex follows insertion order, so it matches position: with no advance
        /// payment and no cost function, the tabs are estimate 0, sale 1, invoice 2, order 3 and
        /// cover letter 4.
        /// </summary>
        public void CraeteTabs()
        {
            ProjectTabs = new ObservableCollection<TabItemEx>();
            int tabIndex = 0;

            ProjectTabs.Add(new TabItemEx() { Header = "見積書", Content = new C_2_1Window(), Name = "C_2_1", TabIndex = tabIndex++, Tag = "estimate" });
            ProjectTabs.Add(new TabItemEx() { Header = "受注請書", Content = new C_2_2Window(), Name = "C_2_2", TabIndex = tabIndex++, Tag = "sale" });    // 受注請書表示

            // 前受金請求書
            if (IsAdvancePayment)
            {
                ProjectTabs.Add(new TabItemEx() { Header = "前受金請求書", Content = new C_2_3Window(), Name = "C_2_3", TabIndex = tabIndex++, Tag = "advance" });
            }

            // 仮売上請求書
            if (IsTemporary)
            {
                ProjectTabs.Add(new TabItemEx() { Header = "仮売上請求書", Content = new C_2_4Window(), Name = "C_2_4", TabIndex = tabIndex++, Tag = "temporary" });
            }

            ProjectTabs.Add(new TabItemEx() { Header = "請求書", Content = new C_2_5Window(), Name = "C_2_5", TabIndex = tabIndex++, Tag = "invoice" });
            ProjectTabs.Add(new TabItemEx() { Header = "発注書", Content = new C_2_6Window(), Name = "C_2_6", TabIndex = tabIndex++, Tag = "order" });

            if (IsCostFunctionFlag)
            {

                // Cost tab captions come from system settings rather than fixed text.
                ProjectTabs.Add(new TabItemEx() { Header = SystemSetting.cost_tab_name1, Content = new C_2_7_1Window(), Name = "C_2_7_1", TabIndex = tabIndex++, Tag = "cost1" });
                ProjectTabs.Add(new TabItemEx() { Header = SystemSetting.cost_tab_name2, Content = new C_2_7_2Window(), Name = "C_2_7_2", TabIndex = tabIndex++, Tag = "cost2" });
                ProjectTabs.Add(new TabItemEx() { Header = SystemSetting.cost_tab_name3, Content = new C_2_7_3Window(), Name = "C_2_7_3", TabIndex = tabIndex++, Tag = "cost3" });
            }

            ProjectTabs.Add(new TabItemEx() { Header = "送付状", Content = new C_2_8Window(), Name = "C_2_8", TabIndex = tabIndex++, Tag = "ProSubmitLatter" });

            if (IsCostFunctionFlag)
            {

                ProjectTabs.Add(new TabItemEx() { Header = "発注履歴", Content = new C_2_9Window(), Name = "C_2_9", TabIndex = tabIndex++, Tag = "OrderHistory" });
            }

            // 保存したタブ名が空の場合、かつ、原価再表示のキックでない場合
            if (_SavedTabName == string.Empty && c_2_7_4flag == false)
            {   // ステータスに応じた初期表示タブを判断する
                // status.Value throws when the status is null. Statuses estimate, 2 and 4 open the
                // estimate tab, 3 opens the sale tab and invoice opens the invoice tab, while any
                // other status selects nothing. If the computed index equals the current one, the
                // SelectedTabIndex setter returns early and SetActiveTab does not run.
                switch (ProjectDetail.status.Value)
                {
                    case (byte)SlipEnum.Type.estimate:
                    case 2:
                    case 4:
                        SelectedTabIndex = ProjectTabs.Where(x => x.Name.Equals("C_2_1")).First().TabIndex;
                        break;
                    case 3:
                        SelectedTabIndex = ProjectTabs.Where(x => x.Name.Equals("C_2_2")).First().TabIndex;
                        break;
                    case (byte)SlipEnum.Type.invoice:
                        SelectedTabIndex = ProjectTabs.Where(x => x.Name.Equals("C_2_5")).First().TabIndex;
                        break;
                }

            }
            else if(_SavedTabName != null)
            {
                // A saved Tag selects its tab when present, and setCostHeaderDetails is then
                // called if a cost tab is active. With an empty name while c_2_7_4flag is set, no
                // Tag matches and the selection stays as it was. When _SavedTabName is null,
                // neither branch runs.
                var liseTabs = ProjectTabs.Where(x => x.Tag.Equals(_SavedTabName));

                if (liseTabs.Count() > 0)
                {
                    SelectedTabIndex = liseTabs.First().TabIndex;
                    if (IsCostSelectedTab())
                    {
                        setCostHeaderDetails(ProjectDetail);
                    }
                }

            }

            // Cleared here so the flag affects only this one build of the tabs.
            c_2_7_4flag = false;

        }

    }
}

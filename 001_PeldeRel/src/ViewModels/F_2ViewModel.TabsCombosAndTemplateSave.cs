/*
 * Manages the tabs and lookup lists of the purchase slip screen. One PurchaseDetail holds an order
 * slip, a stocking slip and a cover letter. CraeteTabs builds the tab list and picks the first tab
 * by assigning SelectedTabIndex. That setter calls AutoRegistSaveData when edits are pending,
 * clears the change flags, then runs SetActiveTab, which points the shared Header and Details at
 * the chosen slip and lets initialTax pick its tax row. The tax, prefecture and target name
 * lookups block on async service calls for up to 20 seconds. The template command passes the
 * active slip to a modal dialog and saves the result on OK.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models.Conditions;
using PeldeRel.Properties;
using Livet.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using PeldeRel.Models;
using Livet;
using Livet.Messaging;
using System.Windows.Threading;
using PeldeRel.Infrastructures;
using Livet.Messaging.Windows;
using PeldeRel.Tools;
using PeldeRel.Views;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PeldeRel.Service;
using System.Web;
using Newtonsoft.Json;
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using System.Net.NetworkInformation;
using static PeldeRel.Enums.PurchaseSlipEnum;
using System.Dynamic;
using System.Reflection;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 購買伝票入力画面のViewModelクラス
    /// </summary>
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 仕入先検索 コマンド
        /// </summary>
        public ViewModelCommand DsupplierSearchCommand => _dSupplierSearchCommand ?? (_dSupplierSearchCommand = new ViewModelCommand(DSupliiersSearch));
        /// <summary>
        /// Does nothing here. Because it is virtual, a subclass can supply the search that
        /// DsupplierSearchCommand runs; the command object is created on first access and then
        /// reused.
        /// </summary>
        protected virtual void DSupliiersSearch() { }

        /// <summary>
        /// 消去 コマンド
        /// </summary>
        public ViewModelCommand EraseTargetCommand => _eraseTargetCommand ?? (_eraseTargetCommand = new ViewModelCommand(EraseTarget));
        /// <summary>
        /// Does nothing here, like DSupliiersSearch. It is the virtual hook behind the cached
        /// EraseTargetCommand.
        /// </summary>
        protected virtual void EraseTarget() { }

        // ***************************
        // フラグ
        // ***************************
        public bool IsSlipItemProductCdFlag => (bool)_loginInfo?.m_option_setting?.m_slip_item_product_cd_flag;
        /// <summary>
        /// The two product-code column widths always add up to 340: the flag set gives 0 and 340,
        /// the flag clear gives 82 and 258. Change them as a pair so the layout keeps its total
        /// width.
        /// </summary>
        public int SlipItemProductCdFlagFirstWidth => IsSlipItemProductCdFlag == true ? 0 : 82;
        public int SlipItemProductCdFlagSecondWidth => IsSlipItemProductCdFlag == true ? 340 : 258;
        /// <summary>
        /// Each of these flags reads the same option settings on the login info, so its value
        /// follows whatever options that login carries.
        /// </summary>
        public bool IsSlipItemRetailPriceUnitPriceFlag => (bool)_loginInfo?.m_option_setting?.m_slip_item_retail_price_unit_price_flag;
        public bool IsSlipItemVarietyFlag => (bool)_loginInfo?.m_option_setting?.m_slip_item_variety_flag;
        public bool IsSlipItemEventPlaceFlag => (bool)_loginInfo?.m_option_setting?.m_slip_item_event_place_flag;
        public bool IsSlipItemPlaceFlag => (bool)_loginInfo?.m_option_setting?.m_slip_item_place_flag;
        public bool IsSlipItemMakerNameFlag => (bool)_loginInfo?.m_option_setting?.m_slip_item_maker_name_flag;
        public bool IsSlipItemStandardFlag => (bool)_loginInfo?.m_option_setting?.m_slip_item_standard_flag;
        public bool IsSlipItemRemarkFlag => (bool)_loginInfo?.m_option_setting?.m_slip_item_remark_flag;

        /// <summary>
        /// 入力行数が、リストの取得数に足りない時に、取得数で足りないところにnewで追加
        /// </summary>
        /// <param name="details"></param>
        private List<t_project_slip_details> SetInitialLines(List<t_project_slip_details> details, bool isConst = false)
        {
            // A null list is replaced with an empty one, so callers always get a usable list back.
            if (details == null)
            {
                details = new List<t_project_slip_details>();
            }

            // The number of blank rows needed to reach the fixed slip line count. For example,
            // _slipLine 10 with 3 existing rows gives 7.
            int remainingRow = _slipLine - details.Count;

            // A list already at or above the line count comes back unchanged. Nothing is trimmed.
            if (remainingRow <= 0)
            {
                return details;
            }
            else
            {
                for (int i = 0; i < remainingRow; i++)
                {
                    // row_number is read from details.Count before each Add, so the padding rows
                    // continue the numbering. In the 10-line example they get 4 through 10.
                    // name_type -1 marks them as blank lines.
                    t_project_slip_details detail = new t_project_slip_details
                    {
                        name_type = -1,
                        row_number = details.Count + 1,
                        display_flag = (byte)ShipmentCommonEnum.DisplayFlag.Display
                    };

                    details.Add(detail);
                }
            }

            return details;
        }

        /// <summary>
        /// 対象者、担当者情報を取得してセットする
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        private t_project_slip_headers SetPurchaseTarget(t_project_slip_headers header)
        {
            // Target type 5 returns at once with DTargetDisp untouched. Every type with no case
            // below also falls through unchanged.
            if (header.d_target_type == 5) { return header; }

            switch (header.d_target_type)
            {
                case 1: // 自社
                    // The own-company name comes from the login user stored in
                    // PeldeRelWindow.CurrentProperties under "LoginInfo", not from a service call.
                    var _l = ((PeldeRel.Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company;
                    header.DTargetDisp = _l.company_name_1;
                    break;
                case 2: // 仕入先

                    // With no target id, no lookup is made and DTargetDisp keeps its previous
                    // value. The same holds for the property and department cases.
                    if (header.d_target_id != null)
                    {
                        var dSupplierService = new SupplierServices();
                        var task = Task.Run(async () =>
                        {
                            var result = await dSupplierService.GetSuppliersByIdAsync((int)header.d_target_id);
                            // A null result, a null body or the literal "[]" all count as not
                            // found and leave DTargetDisp as it was.
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                var getResult = JsonConvert.DeserializeObject<m_suppliers>(result.ResponseBody);
                                header.DTargetDisp = getResult.supplier_name;
                            }
                        });
                        // Blocks the calling thread for at most 20 seconds. If the lookup has not
                        // finished by then, the method returns before the name is set.
                        Task.WaitAll(new Task[] { task }, 20000);
                    }
                    break;

                case 3: // 取引先
                    if (header.d_target_id != null)
                    {

                        var dPropertyService = new PropertyServices();
                        var task2 = Task.Run(async () =>
                        {
                            var result = await dPropertyService.GetPropertyByIdAsync((int)header.d_target_id);
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                var getResult = JsonConvert.DeserializeObject<m_properties>(result.ResponseBody);
                                header.DTargetDisp = getResult.property_name;
                            }
                        });
                        // Uses the same 20-second blocking wait as the supplier branch.
                        Task.WaitAll(new Task[] { task2 }, 20000);
                    }
                    break;
                case 4: // 内部
                    if (header.d_target_id != null)
                    {
                        var dDepartmentService = new DepartmentServices();
                        var task3 = Task.Run(async () =>
                        {
                            var result = await dDepartmentService.GetDepartmentsByIdAsync((int)header.d_target_id);
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                var getResult = JsonConvert.DeserializeObject<m_departments>(result.ResponseBody);
                                header.DTargetDisp = getResult.department_name;
                            }
                        });
                        // Uses the same 20-second blocking wait, this time for the department
                        // lookup.
                        Task.WaitAll(new Task[] { task3 }, 20000);
                    }
                    break;
            }
            return header;
        }

        /// <summary>
        /// 購買伝票データの対象者情報を取得してセットする
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        private PurchaseDetails SetPurchaseTarget(PurchaseDetails header)
        {
            // Same lookups as the header overload. Type 5 simply has no case here, so it leaves
            // the value alone like any unlisted type.
            switch (header.d_target_type)
            {
                case 1: // 自社
                    var _l = ((PeldeRel.Models.m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company;
                    header.DTargetDisp = _l.company_name_1;
                    break;
                case 2: // 仕入先
                    if (header.d_target_id != null)
                    {
                        var dSupplierService = new SupplierServices();
                        var task = Task.Run(async () =>
                        {
                            var result = await dSupplierService.GetSuppliersByIdAsync((int)header.d_target_id);
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                var getResult = JsonConvert.DeserializeObject<m_suppliers>(result.ResponseBody);
                                header.DTargetDisp = getResult.supplier_name;
                            }
                        });
                        // Waits at most 20 seconds, so a slow supplier lookup can leave
                        // DTargetDisp unset.
                        Task.WaitAll(new Task[] { task }, 20000);
                    }
                    break;
                case 3: // 取引先
                    if (header.d_target_id != null)
                    {
                        var dPropertyService = new PropertyServices();
                        var task2 = Task.Run(async () =>
                        {
                            var result = await dPropertyService.GetPropertyByIdAsync((int)header.d_target_id);
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                var getResult = JsonConvert.DeserializeObject<m_properties>(result.ResponseBody);
                                header.DTargetDisp = getResult.property_name;
                            }
                        });
                        Task.WaitAll(new Task[] { task2 }, 20000);
                    }
                    break;
                case 4: // 内部
                    if (header.d_target_id != null)
                    {
                        var dDepartmentService = new DepartmentServices();
                        var task3 = Task.Run(async () =>
                        {
                            var result = await dDepartmentService.GetDepartmentsByIdAsync((int)header.d_target_id);
                            if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                            {
                                var getResult = JsonConvert.DeserializeObject<m_departments>(result.ResponseBody);
                                header.DTargetDisp = getResult.department_name;
                            }
                        });
                        Task.WaitAll(new Task[] { task3 }, 20000);
                    }
                    break;
            }
            return header;
        }

        /// <summary>
        /// Sets both the header and detail change flags to the same value, false by default. A null
        /// header is ignored.
        /// </summary>
        protected void SetIsChanged(slip_headers header, bool value = false)
        {
            if (header != null)
            {
                header.IsChangedHeader = value;
                header.IsChangedDetails = value;
            }
        }

        // *************************
        // ** プロパティ
        // *************************

        public static ObservableCollection<TabItemEx> PurchaseTabs { set { if (_PurchaseTabs == value) { return; } _PurchaseTabs = value; } get { return _PurchaseTabs; } }

        /// <summary>
        /// Tab switches go through this setter. CraeteTabs also uses it to pick the starting tab.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set
            {
                var oldTabIndex = _SelectedTabIndex;
                // Setting the current index again does nothing, so SetActiveTab is skipped.
                // Negative indexes are ignored as well.
                if (_SelectedTabIndex == value) { return; }
                if (value < 0) { return; }

                Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    // Checks for pending edits while Header still points at the slip being left,
                    // so AutoRegistSaveData works on the old tab before SetActiveTab swaps Header.
                    if (oldTabIndex >= 0 && IsChanged())
                    {
                        AutoRegistSaveData();
                    }

                    // Reloads the settings on every switch so IsLowMemory follows the current
                    // configuration.
                    SettingManager.Load();
                    IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;

                    // Clears the change flags of the slip being left before the index and Header
                    // move to the new tab.
                    SetIsChanged(Header, false);

                    // 値を格納
                    _SelectedTabIndex = value;
                    RaisePropertyChanged("SelectedTabIndex");

                    // Must run after _SelectedTabIndex is stored, because it indexes PurchaseTabs
                    // with the new value.
                    SetActiveTab(SelectedTabIndex);
                });
            }
        }

        /// <summary>
        /// 画面の変更内容をリセットする
        /// </summary>
        private void SetChangeReset()
        {
            // The cover letter tab restores the letter from a clone of _purchaseDetailCopy and
            // returns early, skipping the flag reset below. The order and stocking tabs copy back
            // through SetCopy and then clear Header's flags.
            switch (SelectedTabEnum)
            {
                case SlipEnum.Type.BuySubmitLatter:
                    PurchaseDetail.t_purchase_slip_letter =
                                        _purchaseDetailCopy.t_purchase_slip_letter.Clone();
                    return;
                case SlipEnum.Type.BuyPurchaseOrder:
                case SlipEnum.Type.BuyStockingDoc:
                    PurchaseDetail.SetCopy(SelectedTabEnum, _purchaseDetailCopy, PurchaseDetail);
                    break;
                default:
                    break;
            }

            SetIsChanged(Header, false);
        }

        /// <summary>
        /// True when the current Header or the cover letter has a header or detail change flag set.
        /// A null Header only skips the Header check. Any exception is logged, and the method then
        /// returns false.
        /// </summary>
        private bool IsChanged()
        {
            var ret = false;
            try
            {
                if (Header != null)
                {
                    if (Header.IsChangedHeader || Header.IsChangedDetails
                        || PurchaseDetail.t_purchase_slip_letter.IsChangedHeader || PurchaseDetail.t_purchase_slip_letter.IsChangedDetails)
                    {
                        ret = true;
                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
            return ret;

        }

        /// <summary>
        /// Both checks compare the supplier tax classification on PurchaseDetail with the tax
        /// category enum.
        /// </summary>
        private bool IsTaxExempt => PurchaseDetail.s_tax_classification == (int)m_taxs.TaxCatEnum.Exempt;

        public bool IsTaxIncluded => PurchaseDetail.s_tax_classification == (int)m_taxs.TaxCatEnum.Included;

        /// <summary>
        /// コンテンツで選んだタブ以外読み込まないようにする
        /// </summary>
        /// <param name="newTabIndex"></param>
        /// <returns></returns>
        private void SetActiveTab(int newTabIndex)
        {
            try
            {
                // A PurchaseTabs index works here because CraeteTabs gives each tab a TabIndex
                // equal to its position in the collection.
                if (newTabIndex >= 0)
                {
                    TabItemEx activeTab = PurchaseTabs[newTabIndex];
                    if (activeTab != null)
                    {
                        // An unknown tab name leaves SelectedTabEnum, Header and Details as they
                        // were. The cover letter tab changes only the enum and keeps the previous
                        // Header.
                        switch (activeTab?.Name)
                        {
                            case "F_2_1":
                                SelectedTabEnum = SlipEnum.Type.BuyPurchaseOrder;
                                Header = PurchaseDetail.t_purchase_slip_order_header;
                                Details = PurchaseDetail.t_purchase_slip_order_details;
                                SetBorderHeight();
                                break;
                            case "F_2_2":
                                SelectedTabEnum = SlipEnum.Type.BuyStockingDoc;
                                Header = PurchaseDetail.t_purchase_slip_purchase_header;
                                Details = PurchaseDetail.t_purchase_slip_purchase_details;
                                SetBorderHeight();
                                break;
                            case "F_2_3":
                                SelectedTabEnum = SlipEnum.Type.BuySubmitLatter;
                                break;
                            default:
                                break;
                        }
                    }
                    // Tax is set up only for the order and stocking slips, since initialTax writes
                    // to Header. TaxList must already be loaded, or the failure lands in the catch
                    // below and is logged.
                    if (SelectedTabEnum != SlipEnum.Type.BuySubmitLatter)
                    {
                        initialTax();
                    }
                }
            }

            catch (Exception ex)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the static PurchaseTabs, so every instance of this view model sees the new
        /// collection.
        /// </summary>
        public void CraeteTabs()
        {
            PurchaseTabs = new ObservableCollection<TabItemEx>();

            int cntTabs = 0;
            // cntTabs++ numbers tabs in the order they are added. If F_2_2 is not permitted, the
            // cover letter tab gets index 1 instead of 2.
            PurchaseTabs.Add(new TabItemEx() { Header = "発注書", Content = new F_2_1Window(), Name = "F_2_1", TabIndex = cntTabs++, Tag = "BuyPurchaseOrder" });

            //アクセス権限による表示の可否

            if (ControlAuthority.IsValidityControl("F_2_2"))
            {
                PurchaseTabs.Add(new TabItemEx() { Header = "仕入書", Content = new F_2_2Window(), Name = "F_2_2", TabIndex = cntTabs++, Tag = "BuyStockingDoc" });
            }
            // 送付状は常に表示
            PurchaseTabs.Add(new TabItemEx() { Header = "送付状", Content = new F_2_3Window(), Name = "F_2_3", TabIndex = cntTabs++, Tag = "BuySubmitLatter" });

            if (purchase_slip_order_details != null)
            {
                // When purchase_slip_order_details is set, the order tab is always chosen first.
                SelectedTabIndex = PurchaseTabs.Where(x => x.Name.Equals("F_2_1")).First().TabIndex;
            }
            else
            {
                // An empty _SavedTabName means there is no remembered tab. Status 4 opens the
                // stocking tab if it exists, and every other case opens the order tab.
                if (_SavedTabName == string.Empty)
                {
                    if (PurchaseDetail.status.Value == 4)
                    {
                        if (PurchaseTabs.Where(x => x.Name.Equals("F_2_2")).Count() > 0)
                        {
                            SelectedTabIndex = PurchaseTabs.Where(x => x.Name.Equals("F_2_2")).First().TabIndex;
                        }
                        else
                        {
                            SelectedTabIndex = PurchaseTabs.Where(x => x.Name.Equals("F_2_1")).First().TabIndex;
                        }
                    }
                    else
                    {
                        SelectedTabIndex = PurchaseTabs.Where(x => x.Name.Equals("F_2_1")).First().TabIndex;
                    }
                }
                else
                {
                    // A remembered tab is matched on Tag, for example "BuyStockingDoc". If no tab
                    // carries that tag, for instance because access was removed, SelectedTabIndex
                    // is left unchanged.
                    var _target = PurchaseTabs.Where(x => x.Tag.Equals(_SavedTabName));
                    if (_target.Count() > 0)
                    {
                        SelectedTabIndex = _target.First().TabIndex;
                    }
                }
            }
        }

        private void GetEnumComboBoxSource()
        {
            var util = new CommonUtility();
            var task = Task.Run(async () =>
            {
                // Builds the prefecture choices as id and name pairs. The call is blocked on for
                // up to 20 seconds, like the other lookups.
                var prefectureList = await util.GetMPrefectureListAsync(true);
                PrefecturesList = new List<KeyValuePair<int, string>>();
                foreach (var pre in prefectureList)
                {
                    PrefecturesList.Add(new KeyValuePair<int, string>(pre.id, pre.prefectures_name));
                }
            });
            Task.WaitAll(new Task[] { task }, 20000);

            // Item categories come from the ItemCategory enum, not from a service.
            ItemCategoryList = EnumHelper.ToCollectionByKeyPair<PeldeRel.Enums.PurchaseSlipEnum.ItemCategory>(true);
        }

        /// <summary>
        /// m_taxsのリストと軽減税率のリストを作る
        /// </summary>
        private void GetMakeDetailTaxList()
        {
            var task = Task.Run(async () =>
            {
                var slipTools = await PeldeRel.Tools.SlipTool.MakeDetailTaxList();
                TaxList = slipTools;
            });
            Task.WaitAll(new Task[] { task }, 20000);
            // Collects the ids of the tax rows whose display name contains "軽減", the reduced-rate
            // rows. It runs after the wait, so it reads whatever TaxList holds by then.
            taxListReduced = TaxList.Where(x => x.display_name.Contains("軽減")).Select(x => x.id).ToList();
        }

        /// <summary>
        /// 伝票の日付で軽減税率か標準税率か判定する
        /// </summary>
        private void initialTax()
        {
            // The reference date is the desired delivery date. When that is null, status picks a
            // fallback: 1 and 2 use order_date, 3 uses order_cancel_date, 4 uses purchase_date,
            // and any other status leaves it null.
            var deliveryDat = _purchaseDetail.desired_delivery_date;
            if (deliveryDat == null)
            {
                switch (_purchaseDetail.status)
                {
                    case 1:
                    case 2:
                        deliveryDat = _purchaseDetail.order_date;
                        break;
                    case 3:
                        deliveryDat = _purchaseDetail.order_cancel_date;
                        break;
                    case 4:
                        deliveryDat = _purchaseDetail.purchase_date;
                        break;
                }
            }
            //Dateによって軽減税率か標準税率かの判定。区分が確定しない場合（未来日）は、標準税区を適用。
            var filterResult = TaxList
                .Where(x => x.operation_date_start <= deliveryDat && x.operation_date_end >= deliveryDat);

            // Only a single matching period is used. Zero matches, or several overlapping periods,
            // fall back to the row with default_flag 1. A null date never satisfies the lifted
            // comparisons, so it too ends at the default.
            if (filterResult.Count() == 1)
            {
                var findData = filterResult.FirstOrDefault();
                if (findData != null)
                {
                    Header.m_tax_id = findData.id;
                    Header.tax_rate = Convert.ToDecimal(findData.tax_rate);
                }
            }
            else
            {
                // If no row has default_flag 1, Header keeps its existing m_tax_id and tax_rate.
                var findData = TaxList.Where(x => x.default_flag == 1).FirstOrDefault();
                if (findData != null)
                {
                    Header.m_tax_id = findData.id;
                    Header.tax_rate = Convert.ToDecimal(findData.tax_rate);
                }
            }
        }
        #region ItemCategoryList品目カテゴリプロパティ
        /// <summary>
        /// Change notification fires only when a different list instance is assigned. Assigning the
        /// same instance raises nothing.
        /// </summary>
        public List<KeyValuePair<int, string>> ItemCategoryList
        {
            get { return _itemCategoryList; }
            set
            {
                if (!ReferenceEquals(_itemCategoryList, value))
                {
                    _itemCategoryList = value;
                    RaisePropertyChanged("ItemCategoryList");
                }
            }
        }
        #endregion

        #region TaxListプロパティ
        /// <summary>
        /// Setter compares by reference like ItemCategoryList. initialTax and GetMakeDetailTaxList
        /// read this list.
        /// </summary>
        public List<m_taxs> TaxList
        {
            get { return _taxList; }
            set
            {
                if (!ReferenceEquals(_taxList, value))
                {
                    _taxList = value;
                    RaisePropertyChanged("TaxList");
                }
            }
        }
        #endregion

        #region PrefecturesListプロパティ
        /// <summary>
        /// Setter compares by reference like the other list properties.
        /// </summary>
        public List<KeyValuePair<int, string>> PrefecturesList
        {
            get { return _prefectureList; }
            set
            {
                if (!ReferenceEquals(_prefectureList, value))
                {
                    _prefectureList = value;
                    RaisePropertyChanged("PrefecturesList");
                }
            }
        }
        #endregion

        #region TemplateSaveMenuItemCommandコマンド
        /// <summary>
        /// テンプレート保存を実行するためのアクションを行います。
        /// </summary>
        public ViewModelCommand TemplateSaveCommand => _templateSaveCommand ?? (_templateSaveCommand = new ViewModelCommand(() =>
        {
            // Returns while another operation has IsBusy set. IsCanControlExecuteCheck also gates
            // the command.
            if (IsBusy) { return; }   // BUSY中はスルー

            OpenTemplateSave();
        }, IsCanControlExecuteCheck));
        /// <summary>
        /// テンプレート保存画面を開き、OKの場合はテンプレートを保存する
        /// 発注書入力画面と仕入書入力画面の伝票が対象
        /// </summary>
        private void OpenTemplateSave()
        {
            var value = new SlipDetailForCondition
            {
                SlipType = SelectedTabEnum
            };
            // Only the purchase order tab sends the order header and details. Every other tab
            // sends the purchase header and details.
            if (SelectedTabEnum == SlipEnum.Type.BuyPurchaseOrder)
            {
                value.TemplateName = PurchaseDetail.t_purchase_slip_order_header.template_name;
                value.SlipHeaderModel = PurchaseDetail.t_purchase_slip_order_header;
                value.SlipDetailModelList = PurchaseDetail.t_purchase_slip_order_details;
            }
            else
            {
                value.TemplateName = PurchaseDetail.t_purchase_slip_purchase_header.template_name;
                value.SlipHeaderModel = PurchaseDetail.t_purchase_slip_purchase_header;
                value.SlipDetailModelList = PurchaseDetail.t_purchase_slip_purchase_details;
            }

            // IsBusy is set before the dialog opens. Cancel and any unrecognised return code set
            // it back to false. The OK path leaves it as is and hands the returned condition to
            // SaveTemplate.
            IsBusy = true;
            using (var vm = new Z_7_3ViewModel(value))
            {
                //↓ここでZ_7_3が実行される
                Messenger.Raise(new TransitionMessage(vm, "TemplateSaveCommand"));
                // The return code is read after Raise returns, from the dialog view model that the
                // using block disposes afterwards.
                switch (vm.ReturnModel.ReturnCode)
                {
                    case (int)WindowEnum.DialogResult.Cancel:
                        IsBusy = false;
                        break;

                    case (int)WindowEnum.DialogResult.OK:
                        var result = ((SlipDetailForCondition)vm.ReturnModel.DataClass);
                        SaveTemplate(result);
                        break;

                    default:
                        IsBusy = false;
                        break;
                }
            }

        }
        #endregion

    }
}

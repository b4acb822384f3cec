/*
 * Edits one trading partner, as customer, supplier or both, together with its staff list. The
 * constructor records the processing flag, id, parent name and preset type. Initialize then fills
 * the enum-based combo lists, the prefectures and the trade conditions on a background task, and
 * only after that, back on the dispatcher, loads the partner and staff by id or prepares a blank
 * entry, because SetSuppliersSelections resolves combo selections from those lists. Changes caught
 * by the listeners go through RaiseCanExecuteChanged, which marks the screen as edited and
 * rechecks the three save commands. Save posts the partner with its staff list and hands the saved
 * record back through ReturnModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Livet.Commands;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using static PeldeRel.Enums.CommonEnum;
using static PeldeRel.Helpers.ShowMessage;

namespace PeldeRel.ViewModels
{
    public partial class Y_2_1_2ViewModel : ViewModelBase, IDataErrorInfo
    {
        #region フィールド

        /// <summary>取引先モデル</summary>
        private m_suppliers_detail _suppliers = new m_suppliers_detail();
        /// <summary>取引先担当者リスト</summary>
        private List<m_supplier_staffs> _staffList = new List<m_supplier_staffs>();
        /// <summary>都道府県リスト</summary>
        private List<m_prefectures> _prefectureList = new List<m_prefectures>();
        /// <summary>取引条件リスト</summary>
        private List<m_system_names> _systemNames = new List<m_system_names>();
        /// <summary>１つ前の遷移元名</summary>
        private string _parentWindowName = string.Empty;

        /// <summary>
        /// Item sources built from enums in GetComboBoxSource; the amount-rounding setters below
        /// resolve their values against one of these lists through SetCombobox.
        /// </summary>
        private object _priceDeterminationUnitList;
        private object _paymentMonthList;
        private object _taxRelaedList;
        private object _taxUnitList;
        private object _sTaxUnitList;
        private object _taxRoundingList;
        private object _amountRoundDigitsList;

        private object _selectedCPriceDeterminationUnit;
        private object _selectedSPriceDeterminationUnit;
        private object _selectCPaymentMonth1;
        private object _selectCPaymentMonth2;
        private object _selectCPaymentMonth3;
        private object _selectSPaymentMonth;
        private object _selectedCTaxRelaed;
        private object _selectedSTaxRelaed;
        private object _selectedCTaxUnit;
        private object _selectedSTaxUnit;
        private object _selectedCTaxRounding;
        private object _selectedSTaxRounding;
        private object _selectedCAmountRoundDigits;
        private object _selectedSAmountRoundDigits;
        private object _selectedCAmountRounding;
        private object _selectedSAmountRounding;
        private m_system_names _selectedTradeCondition;
        private m_prefectures _selectedPrefectures;

        private bool _isCheckedCustomerClosingDate1Other;
        private bool _isCheckedCustomerClosingDate2Other;
        private bool _isCheckedCustomerClosingDate3Other;
        private bool _isCheckedSupplierClosingDateOther;

        private object _currentRow;
        private int _currentIndex = -1;
        private bool _isEnableDelete = false;
        private bool _isCTaxableUnitEnable = true;
        private bool _isSTaxableUnitEnable = true;
        private bool _isEnableCustomerFlag = true;
        private bool _isEnableSupplierFlag = true;
        private bool _customerFlag;
        private bool _supplierFlag;
        private Enums.SupplierRelatedEnum.Type _supplierTypeEnum;
        private Enums.SupplierRelatedEnum.PaymentKbn _paymentKbnEnum;
        private bool _isDefContinuation;
        private bool _isDefGlimpse;
        private bool _isCGlimpseTypeLock;
        private bool _isSGlimpseTypeLock;
        private bool _isCSupplierTypeLock;
        private bool _isSSupplierTypeLock;
        private bool _isNotMinimumPlan;

        private string _cCAttributeItemName1;
        private string _cCAttributeItemName2;
        private string _cCAttributeItemName3;
        private string _cCAttributeItemName4;
        private string _cCAttributeItemName5;
        private string _cSlipAggregateKubunName1;
        private string _cSlipAggregateKubunName2;
        private string _cSlipAggregateKubunName3;
        private string _cSlipAggregateKubunName4;

        /// <summary>編集中かどうか</summary>
        private bool _isEdited;

        /// <summary>開いた時の区分（1:得意先 2:仕入先 null:両方）</summary>
        private int? _paramType;

        /// <summary>
        /// Each command is created lazily by its property and then reused, so
        /// RaiseCanExecuteChanged always reaches the same instances.
        /// </summary>
        private ViewModelCommand _existsPostsCommand;
        private ViewModelCommand _postalCodesSearchCommand;
        private ViewModelCommand _saveCommand;
        private ViewModelCommand _continueToSaveCommand;
        private ViewModelCommand _saveAndCloseCommand;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="paramProcessingFlag">処理フラグ</param>
        /// <param name="paramId">取引先ID</param>
        /// <param name="paramParentName">遷移元名</param>
        /// <param name="paramType">1:得意先 2:仕入先 null:両方</param>
        public Y_2_1_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName, int? paramType)
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;   // 呼び元スレッドのディスパッチャを保持しておく
            // The id goes onto the initial empty model; Initialize later treats a null or 0 id as
            // a new entry.
            ProcessingFlag = paramProcessingFlag;
            _suppliers.id = paramId;
            _parentWindowName = paramParentName;
            _paramType = paramType;
            // Set through the property setters before Initialize runs, so the preset type is in
            // place before any list or record loads; any other value, null included, leaves both
            // flags false.
            if (paramType == 1)
            {
                CustomerFlag = true;
            }
            else if (paramType == 2)
            {
                SupplierFlag = true;
            }
            // Called from the constructor, so construction itself starts the background loads.
            Initialize();
        }

        #endregion

        #region Initialize

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // Without a processing flag nothing is loaded and IsInitialize stays false.
            if (ProcessingFlag == null)
            {
                return;
            }
            //読み取り専用制御
            Task.Run(() =>
            {
                // Fire-and-forget on the thread pool; nothing waits for it before the loads below
                // start.
                AfterOpenReadOnlyCheck("保存");
            });
            // Example: id 15 enables delete and, further down, loads record 15; a null or 0 id
            // disables delete and takes the new-entry branch.
            IsEnableDelete = !(_suppliers.id == null || _suppliers.id == 0);
            // 顧客分類１～４の見出し（伝票ヘッダ集計区分名）
            var systemSetting = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_system_setting;
            CSlipAggregateKubunName1 = systemSetting?.slip_header_aggregate_name1;
            CSlipAggregateKubunName2 = systemSetting?.slip_header_aggregate_name2;
            CSlipAggregateKubunName3 = systemSetting?.slip_header_aggregate_name3;
            CSlipAggregateKubunName4 = systemSetting?.slip_header_aggregate_name4;
            // 取引先の読込ではコンボボックスの選択をリストから決めるため、リストの取得後に行う
            IsBusy = true;
            // ContinueWith runs whether or not the load failed, so the fault check inside is the
            // only error path. Any exception in GetComboBoxSource, a failed deserialization
            // included, shows E0033 and stops without loading the record or setting listeners.
            Task.Run(async () =>
            {
                await GetComboBoxSource(new CommonUtility());
            }).ContinueWith(resultTask =>
            {
                CurrentDispatcher.Invoke(() =>
                {
                    IsBusy = false;
                    if (resultTask.IsFaulted)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県・取引条件のリスト取得" });
                        return;
                    }
                    if (IsEnableDelete)
                    {
                        // The cast holds here because IsEnableDelete is true only for a non-null
                        // id.
                        SearchSuppliers((int)_suppliers.id);
                    }
                    else
                    {
                        // A new entry skips the load and starts change detection on the current
                        // empty model.
                        SetListner();
                        IsCheck = true;
                    }
                });
            });
            // Set as soon as the background work has been started, not when it finishes, so this
            // flag does not show that the lists or the record are loaded.
            IsInitialize = true;
        }

        /// <summary>
        /// コンボボックスのソース取得
        /// </summary>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            // The enum collections are built synchronously, before the first await.
            PriceDeterminationUnitList = EnumHelper.ToCollection<SupplierRelatedEnum.UnitPriceDecisionKbn>(true);
            PaymentMonthList = EnumHelper.ToCollection<SupplierRelatedEnum.PaymentMonth>(true);
            TaxRelaedList = EnumHelper.ToCollection<TaxRelatedEnum.TaxKbn>(true);
            TaxUnitList = EnumHelper.ToCollection<TaxRelatedEnum.TaxationUnit>(true);
            sTaxUnitList = EnumHelper.ToCollection<TaxRelatedEnum.sTaxationUnit>(true);
            TaxRoundingList = EnumHelper.ToCollection<TaxRelatedEnum.TaxRounding>(true);
            AmountRoundDigitsList = EnumHelper.ToCollection<TaxRelatedEnum.AmountRoundDigits>(true);
            // 都道府県
            PrefecturesList = await util.GetMPrefectureListAsync(true);
            // 取引条件（先頭は未選択の空行。得意先情報のクリアで先頭を選ぶ）
            var result = await new SystemNamesServices().GetSystemNamesAllAsync((int)NameKbnEnum.SystemRelated.TradeCondition, 0);
            // Deserialization expects a body that parses to a list; a null list fails at the
            // insert below and faults the task.
            var systemNames = JsonConvert.DeserializeObject<List<m_system_names>>(result.ResponseBody);
            // Example: two conditions from the service become three entries, with the blank one at
            // index 0.
            systemNames.Insert(0, new m_system_names());
            TradeConditionList = systemNames;
        }

        /// <summary>
        /// 取引先と担当者を取得して画面に設定する
        /// </summary>
        /// <param name="id">取引先ID</param>
        private void SearchSuppliers(int id)
        {
            IsBusy = true;
            ApiResultModel supplierResult = null;
            ApiResultModel staffResult = null;
            // The two requests run one after the other; an exception from either faults the task
            // and shows E0070, even if the partner itself was fetched.
            Task.Run(async () =>
            {
                supplierResult = await new SupplierServices().GetSuppliersByIdAsync(id);
                staffResult = await new SupplierStaffsServices().GetSupplierStaffsListAsync(new Models.Conditions.m_supplier_staffsCondition() { m_supplier_id = id });
            }).ContinueWith(resultTask =>
            {
                CurrentDispatcher.Invoke(() =>
                {
                    IsBusy = false;
                    // Only a partner failure is an error; a staff error status or an empty staff
                    // body just keeps the current staff list.
                    if (resultTask.IsFaulted || supplierResult == null || supplierResult.StatusCode >= 400)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                        return;
                    }
                    // Suppliers is replaced first because SetSuppliersSelections reads every value
                    // from the new instance.
                    Suppliers = JsonConvert.DeserializeObject<m_suppliers_detail>(supplierResult.ResponseBody);
                    SetSuppliersSelections();
                    if (staffResult != null && staffResult.StatusCode < 400 && !string.IsNullOrEmpty(staffResult.ResponseBody))
                    {
                        SupplierStaffsList = JsonConvert.DeserializeObject<List<m_supplier_staffs>>(staffResult.ResponseBody);
                    }
                    // Listeners are attached after the selections are written, so those writes
                    // happen before change detection on the new instance starts.
                    SetListner();
                    IsCheck = true;
                });
            });
        }

        /// <summary>
        /// 取引先の値から画面の選択（取引先区分・締日・コンボボックス・支払区分）を設定する（読込時と続けて登録時）
        /// </summary>
        private void SetSuppliersSelections()
        {
            // 取引先区分（CustomerFlag・SupplierFlagへの設定は入力をクリアするため、フィールドへ設定する）
            _customerFlag = Suppliers.customer_flag == 1;
            _supplierFlag = Suppliers.supplier_flag == 1;
            // Raised by hand because the backing fields were set without going through the
            // setters.
            RaisePropertyChanged(nameof(CustomerFlag));
            RaisePropertyChanged(nameof(SupplierFlag));
            RaisePropertyChanged(nameof(IsSupplierTypeContinuation));
            RaisePropertyChanged(nameof(IsSupplierTypeGlimpse));
            // 締日は取得した値を設定し直して、締日・入金・支払の表示を更新する（「その他」の選択は外す）
            IsCheckedCustomerClosingDate1Other = false;
            IsCheckedCustomerClosingDate2Other = false;
            IsCheckedCustomerClosingDate3Other = false;
            IsCheckedSupplierClosingDateOther = false;
            CustomerClosingDate1 = Suppliers.c_closing_date1;
            CustomerClosingDate2 = Suppliers.c_closing_date2;
            CustomerClosingDate3 = Suppliers.c_closing_date3;
            SupplierClosingDate = Suppliers.s_closing_date;
            // コンボボックスの初期設定
            SelectedPrefectures = _prefectureList.Where(x => x.id == Suppliers.m_prefecture_id).FirstOrDefault();
            SelectedTradeCondition = _systemNames.Where(x => x.id == Suppliers.c_m_system_name_id).FirstOrDefault();
            // 単価決定区分は null の選択を受け付けないため、値のない時は空行を選ぶ
            SelectedCPriceDeterminationUnit = (object)Suppliers.c_unit_price_determination ?? string.Empty;
            SelectedSPriceDeterminationUnit = (object)Suppliers.s_unit_price_determination ?? string.Empty;
            SelectedCPaymentMonth1 = Suppliers.c_payment_month1;
            SelectedCPaymentMonth2 = Suppliers.c_payment_month2;
            SelectedCPaymentMonth3 = Suppliers.c_payment_month3;
            SelectedSPaymentMonth = Suppliers.s_payment_month;
            SelectedCTaxRelaed = Suppliers.c_tax_classification;
            SelectedSTaxRelaed = Suppliers.s_tax_classification;
            SelectedCTaxUnit = Suppliers.c_taxable_unit;
            SelectedSTaxUnit = Suppliers.s_taxable_unit;
            SelectedCTaxRounding = Suppliers.c_tax_fraction_processing;
            SelectedSTaxRounding = Suppliers.s_tax_fraction_processing;
            SelectedCAmountRoundDigits = Suppliers.c_rounding_fractional;
            SelectedSAmountRoundDigits = Suppliers.s_rounding_fractional;
            // These two setters resolve the stored value through SetCombobox and write its hit
            // value back onto the model.
            SelectedCAmountRounding = Suppliers.c_fractional_processing;
            SelectedSAmountRounding = Suppliers.s_fractional_processing;
            // A null purchase category becomes 0 before the enum cast.
            PaymentKbnEnum = (SupplierRelatedEnum.PaymentKbn)(Suppliers.s_purchase_category ?? 0);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 取引先
        /// </summary>
        public m_suppliers_detail Suppliers
        {
            get { return _suppliers; }
            set
            {
                // This is a reference comparison: assigning a different object with equal contents
                // still notifies.
                if (_suppliers != value)
                {
                    _suppliers = value;
                    RaisePropertyChanged(nameof(Suppliers));
                }
            }
        }

        /// <summary>
        /// 都道府県のリスト
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get { return _prefectureList; }
            set
            {
                if (_prefectureList != value)
                {
                    _prefectureList = value;
                    RaisePropertyChanged(nameof(PrefecturesList));
                }
            }
        }

        /// <summary>
        /// 取引条件のリスト
        /// </summary>
        public List<m_system_names> TradeConditionList
        {
            get { return _systemNames; }
            set
            {
                if (_systemNames != value)
                {
                    _systemNames = value;
                    RaisePropertyChanged(nameof(TradeConditionList));
                }
            }
        }

        /// <summary>
        /// 初期値を判別するフラグ（trueのとき入力チェックのメッセージを表示）
        /// </summary>
        public bool IsCheck { get; set; }

        /// <summary>
        /// 初期化が完了したかどうか
        /// </summary>
        public bool IsInitialize { get; private set; }

        /// <summary>
        /// 得意先支払日１
        /// </summary>
        public byte? CustomerPaymentDay1
        {
            // The payment-day properties read and write the current Suppliers instance directly;
            // replacing Suppliers raises only the Suppliers notification, not these.
            get { return this.Suppliers.c_payment_day1; }
            set
            {
                this.Suppliers.c_payment_day1 = value;
                this.RaisePropertyChanged(nameof(CustomerPaymentDay1));
            }
        }

        /// <summary>
        /// 得意先支払日２
        /// </summary>
        public byte? CustomerPaymentDay2
        {
            get { return this.Suppliers.c_payment_day2; }
            set
            {
                this.Suppliers.c_payment_day2 = value;
                this.RaisePropertyChanged(nameof(CustomerPaymentDay2));
            }
        }

        /// <summary>
        /// 得意先支払日３
        /// </summary>
        public byte? CustomerPaymentDay3
        {
            get { return this.Suppliers.c_payment_day3; }
            set
            {
                this.Suppliers.c_payment_day3 = value;
                this.RaisePropertyChanged(nameof(CustomerPaymentDay3));
            }
        }

        /// <summary>
        /// 仕入先支払日
        /// </summary>
        public byte? SupplierPaymentDay
        {
            get { return this.Suppliers.s_payment_day; }
            set
            {
                this.Suppliers.s_payment_day = value;
                this.RaisePropertyChanged(nameof(SupplierPaymentDay));
            }
        }

        /// <summary>
        /// 取引条件の選択されている値
        /// </summary>
        public m_system_names SelectedTradeCondition
        {
            get { return _selectedTradeCondition; }
            set
            {
                // There is no equality check: every assignment writes value?.id to the model and
                // notifies, so a null selection clears c_m_system_name_id.
                _selectedTradeCondition = value;
                this.Suppliers.c_m_system_name_id = value?.id;
                this.RaisePropertyChanged(nameof(SelectedTradeCondition));
            }
        }

        /// <summary>
        /// 金額端数処理(得意先)の選択されている値
        /// </summary>
        public object SelectedCAmountRounding
        {
            get { return this._selectedCAmountRounding; }
            set
            {
                // The values are boxed, so == compares references; two separately boxed equal
                // numbers are not equal here and the setter carries on.
                if (this._selectedCAmountRounding == value)
                {
                    return;
                }
                object hitValue;
                // SetCombobox returns the selection to keep and, through hitValue, the value
                // stored on the model; the byte? cast needs hitValue to be a boxed byte or null.
                this._selectedCAmountRounding = SetCombobox(this._taxRoundingList, value, out hitValue);
                this._suppliers.c_fractional_processing = (byte?)hitValue;
                this.RaisePropertyChanged(nameof(SelectedCAmountRounding));
            }
        }

        /// <summary>
        /// 金額端数処理(仕入先)の選択されている値
        /// </summary>
        public object SelectedSAmountRounding
        {
            get { return this._selectedSAmountRounding; }
            set
            {
                if (this._selectedSAmountRounding == value)
                {
                    return;
                }
                object hitValue;
                this._selectedSAmountRounding = SetCombobox(this._taxRoundingList, value, out hitValue);
                this._suppliers.s_fractional_processing = (byte?)hitValue;
                this.RaisePropertyChanged(nameof(SelectedSAmountRounding));
            }
        }

        /// <summary>
        /// 都道府県の選択されている値
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get { return _selectedPrefectures; }
            set
            {
                // As with SelectedTradeCondition, every assignment writes value?.id into the
                // model, null included.
                _selectedPrefectures = value;
                this.Suppliers.m_prefecture_id = value?.id;
                this.RaisePropertyChanged(nameof(SelectedPrefectures));
            }
        }

        #endregion

        #region 保存命令

        /// <summary>
        /// 保存ボタン
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                // Save stays enabled only while the model passes IsRegistValid and
                // IsCanControlCheck allows it; the state is re-read only when
                // RaiseCanExecuteChanged fires.
                if (this._saveCommand == null)
                    this._saveCommand = new ViewModelCommand(
                        () => Save(true),
                        () => _suppliers.IsRegistValid() && IsCanControlCheck());
                return _saveCommand;
            }
        }

        /// <summary>
        /// 保存して明細をクリアボタン
        /// </summary>
        public ViewModelCommand ContinueToSaveCommand
        {
            get
            {
                if (this._continueToSaveCommand == null)
                    this._continueToSaveCommand = new ViewModelCommand(
                        () =>
                        {
                            // 編集中の時、確認を表示
                            if (IsEditing() && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == System.Windows.Forms.DialogResult.No)
                            {
                                return;
                            }
                            // 新規登録状態へ戻す（選択は読込時と同じく新しい取引先から設定し直す）
                            IsCheck = false;
                            // The model and the staff list are both replaced by new empty
                            // instances instead of being cleared in place.
                            Suppliers = new m_suppliers_detail();
                            SupplierStaffsList = new List<m_supplier_staffs>();
                            // On the empty model this resets the type flags, the closing dates and
                            // the combo selections.
                            SetSuppliersSelections();
                            // 区分を指定して開いた時は、次の取引先もその区分とする
                            if (_paramType == 1)
                            {
                                CustomerFlag = true;
                            }
                            else if (_paramType == 2)
                            {
                                SupplierFlag = true;
                            }
                            // The new model needs its own listeners before change detection works
                            // again.
                            SetListner();
                            IsCheck = true;
                            IsEnableDelete = false;
                            // RaiseCanExecuteChanged sets _isEdited to true, so the flag has to be
                            // cleared on the next line, after this call.
                            RaiseCanExecuteChanged();
                            _isEdited = false;
                        },
                        () => !IsFromDialog && IsCanControlCheck());
                return _continueToSaveCommand;
            }
        }

        /// <summary>
        /// 保存して閉じるボタン
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (this._saveAndCloseCommand == null)
                    this._saveAndCloseCommand = new ViewModelCommand(
                        () => Save(false),
                        () => !IsFromDialog && _suppliers.IsRegistValid() && IsCanControlCheck());
                return _saveAndCloseCommand;
            }
        }

        /// <summary>
        /// 取引先を保存する
        /// </summary>
        /// <param name="isStay">保存後も画面に留まるか</param>
        private void Save(bool isStay)
        {
            // Blocks a second save while one is in progress; IsBusy is reset on the dispatcher
            // when the post completes.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            SupplierServices service = new SupplierServices();
            ApiResultModel resultModel = null;
            // The current staff list is attached to the model, so it is posted together with the
            // partner.
            _suppliers.m_supplier_staffs = SupplierStaffsList;
            Task.Run(async () =>
            {
                resultModel = await service.PostSupplierAsync(_suppliers);
            }).ContinueWith(resultTask =>
            {
                CurrentDispatcher.Invoke(() =>
                {
                    IsBusy = false;
                    // resultModel is still null here when the post threw, hence the
                    // null-conditional read of its ErrorMessage.
                    if (resultTask.IsFaulted || resultModel == null || resultModel.StatusCode >= 400)
                    {
                        List<string> msgList = new List<string>();
                        msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "保存"));
                        if (!string.IsNullOrEmpty(resultModel?.ErrorMessage))
                        {
                            msgList.Add(resultModel.ErrorMessage);
                        }
                        ShowMessage.ShowMessages(msgList);
                        return;
                    }
                    // If the body deserializes to null, the id below is cleared to null.
                    var saved = JsonConvert.DeserializeObject<m_suppliers_detail>(resultModel.ResponseBody);
                    // 画面に留まって保存し直す時は、登録した取引先を更新する
                    _suppliers.id = saved?.id;
                    _isEdited = false;
                    // ReturnCode 1 with the saved record is what the screen hands back to its
                    // opener; each successful save overwrites it.
                    ReturnModel = new CommonPageDataCollection()
                    {
                        ReturnCode = 1,
                        ProcessingFlag = ProcessingFlag,
                        DataClass = saved,
                    };
                    // Save-and-close leaves only after a successful post; on failure the return
                    // above keeps the screen open.
                    if (!isStay)
                    {
                        CloseClick();
                    }
                });
            });
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コマンドのイベントを発生させる
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // 変更検知から呼ばれるため、編集中とする
            _isEdited = true;
            // Every call marks the screen as edited, including calls made during a reset and not
            // from user input.
            SaveCommand.RaiseCanExecuteChanged();
            ContinueToSaveCommand.RaiseCanExecuteChanged();
            SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 編集中かどうか（読込・新規登録状態への戻し・保存の後に変更されたか）
        /// </summary>
        public override bool IsEditing()
        {
            // Becomes true on any change passed through RaiseCanExecuteChanged, and false after a
            // successful save or a reset to a new entry.
            return _isEdited;
        }

        /// <summary>
        /// 担当者リストの変更時のリスナーを設定する
        /// </summary>
        private void SetStaffListRegisterHandler()
        {
            // Only staff objects in the list at call time get a handler; each call adds another
            // handler per object, and none are removed here.
            foreach (var staff in _staffList)
            {
                staff.PropertyChanged += (s, e) => { RaiseCanExecuteChanged(); };
            }
        }

        #endregion
    }
}

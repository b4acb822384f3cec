/*
 * Holds the bindable state of an edit screen for a supplier record: the contact-staff grid
 * selection, enable and lock flags, customer and supplier flags with the data they clear, the
 * partner type, the payment category, and per-field validation. A postal code fills address_1, the
 * selected prefecture and postal_code in one of two ways: an asynchronous lookup through
 * ExistsPostsCommand, or a picker window opened by PostalCodesSearchCommand. Most properties write
 * through to the shared _suppliers model, also reached as Suppliers, and raise change
 * notifications so bindings re-read them. SupplierTypeEnum adjusts lock flags and closing-date
 * settings, and its order of steps matters because it compares against the previous type before
 * storing the new one. Validation text comes from the model's own string indexer, reached through
 * the IDataErrorInfo indexer below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Infrastructures;
using System.Threading.Tasks;
using static PeldeRel.Enums.CommonEnum;
using static PeldeRel.Helpers.ShowMessage;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Newtonsoft.Json;
using System.Windows.Threading;
using static Livet.Behaviors.Messaging.InteractionMessageAction;
using System.ComponentModel;
using Livet.Messaging;
using Livet.Commands;
using static PeldeRel.Enums.CodeNameBoxEnum;

namespace PeldeRel.ViewModels
{
    public partial class Y_2_1_2ViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// The inequality test is by reference. Changing items inside the same list raises no
        /// notification; only assigning a different list instance does.
        /// </summary>
        public List<m_supplier_staffs> SupplierStaffsList
        {
            get
            {
                return _staffList;
            }
            set
            {
                if (_staffList != value)
                {
                    _staffList = value;
                    RaisePropertyChanged(nameof(SupplierStaffsList));
                }
            }
        }
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                // A null value is ignored, so clearing the grid selection keeps the previous row
                // and index.
                if (value != null)
                {
                    _currentRow = value;
                    // The value is cast to a DataRecord whose DataItem is taken as an
                    // m_supplier_staffs, and that item is then looked up in _staffList.
                    var dataItem = (m_supplier_staffs)((DataRecord)value).DataItem;

                    // IndexOf returns -1 when the item is not found in the current list.
                    _currentIndex = _staffList.IndexOf(dataItem);


                    RaisePropertyChanged(nameof(CurrentRow));
                }
            }
        }


        public bool IsEnableDelete
        {
            get { return _isEnableDelete; }
            set
            {
                if (_isEnableDelete != value)
                {
                    _isEnableDelete = value;
                    RaisePropertyChanged(nameof(IsEnableDelete));
                }
            }
        }

        public bool IsCTaxableUnitEnable
        {
            get { return _isCTaxableUnitEnable; }
            set
            {
                // The enable flags return early on an unchanged value, so a repeated assignment
                // raises no notification.
                if (_isCTaxableUnitEnable == value)
                {
                    return;
                }

                _isCTaxableUnitEnable = value;
                RaisePropertyChanged(nameof(IsCTaxableUnitEnable));
            }
        }

        public bool IsSTaxableUnitEnable
        {
            get { return _isSTaxableUnitEnable; }
            set
            {
                if (_isSTaxableUnitEnable == value)
                {
                    return;
                }

                _isSTaxableUnitEnable = value;
                RaisePropertyChanged(nameof(IsSTaxableUnitEnable));
            }
        }

        public bool IsEnableCustomerFlag
        {
            get { return _isEnableCustomerFlag; }
            set
            {
                if (_isEnableCustomerFlag == value)
                {
                    return;
                }

                _isEnableCustomerFlag = value;
                RaisePropertyChanged(nameof(IsEnableCustomerFlag));
            }
        }

        public bool IsEnableSupplierFlag
        {
            get { return _isEnableSupplierFlag; }
            set
            {
                if (_isEnableSupplierFlag == value)
                {
                    return;
                }

                _isEnableSupplierFlag = value;
                RaisePropertyChanged(nameof(IsEnableSupplierFlag));
            }
        }
        //「実行文カテゴリ有効性管理」を制御するボタンを表示するか
        public bool IsCategoryValidityControl => PeldeRel.Helpers.ControlAuthority.IsBasicPlanOver();

        //顧客属性所属先
        public string CCAttributeItemName1
        {
            get { return _cCAttributeItemName1; }
            set
            {
                // Strings compared with != are compared by value, so assigning equal text raises
                // nothing. The other attribute and aggregate name properties behave the same way.
                if (_cCAttributeItemName1 != value)
                {
                    _cCAttributeItemName1 = value;
                    RaisePropertyChanged(nameof(CCAttributeItemName1));
                }
            }
        }
        public string CCAttributeItemName2
        {
            get { return _cCAttributeItemName2; }
            set
            {
                if (_cCAttributeItemName2 != value)
                {
                    _cCAttributeItemName2 = value;
                    RaisePropertyChanged(nameof(CCAttributeItemName2));
                }
            }
        }
        public string CCAttributeItemName3
        {
            get { return _cCAttributeItemName3; }
            set
            {
                if (_cCAttributeItemName3 != value)
                {
                    _cCAttributeItemName3 = value;
                    RaisePropertyChanged(nameof(CCAttributeItemName3));
                }
            }
        }
        public string CCAttributeItemName4
        {
            get { return _cCAttributeItemName4; }
            set
            {
                if (_cCAttributeItemName4 != value)
                {
                    _cCAttributeItemName4 = value;
                    RaisePropertyChanged(nameof(CCAttributeItemName4));
                }
            }
        }
        public string CCAttributeItemName5
        {
            get { return _cCAttributeItemName5; }
            set
            {
                if (_cCAttributeItemName5 != value)
                {
                    _cCAttributeItemName5 = value;
                    RaisePropertyChanged(nameof(CCAttributeItemName5));
                }
            }
        }

        //売上集約区分所属先
        public string CSlipAggregateKubunName1
        {
            get { return _cSlipAggregateKubunName1; }
            set
            {
                if (_cSlipAggregateKubunName1 != value)
                {
                    _cSlipAggregateKubunName1 = value;
                    RaisePropertyChanged(nameof(CSlipAggregateKubunName1));
                }
            }
        }
        public string CSlipAggregateKubunName2
        {
            get { return _cSlipAggregateKubunName2; }
            set
            {
                if (_cSlipAggregateKubunName2 != value)
                {
                    _cSlipAggregateKubunName2 = value;
                    RaisePropertyChanged(nameof(CSlipAggregateKubunName2));
                }
            }
        }
        public string CSlipAggregateKubunName3
        {
            get { return _cSlipAggregateKubunName3; }
            set
            {
                if (_cSlipAggregateKubunName3 != value)
                {
                    _cSlipAggregateKubunName3 = value;
                    RaisePropertyChanged(nameof(CSlipAggregateKubunName3));
                }
            }
        }
        public string CSlipAggregateKubunName4
        {
            get { return _cSlipAggregateKubunName4; }
            set
            {
                if (_cSlipAggregateKubunName4 != value)
                {
                    _cSlipAggregateKubunName4 = value;
                    RaisePropertyChanged(nameof(CSlipAggregateKubunName4));
                }
            }
        }

        /// <summary>
        /// 「郵便番号」存在チェック
        /// </summary>
        public ViewModelCommand ExistsPostsCommand
        {
            get
            {
                // The command is built on the first read, and the same instance is returned
                // afterwards.
                if (_existsPostsCommand == null)
                    _existsPostsCommand = new ViewModelCommand(() =>
                    {
                        // While IsBusy is true the command does nothing. SetPostalCodesData checks
                        // IsBusy again, so direct callers get the same guard.
                        if (!IsBusy)
                        {
                            SetPostalCodesData();
                        }
                    });
                return _existsPostsCommand;
            }
        }

        /// <summary>
        /// 郵便番号情報を設定
        /// </summary>
        private void SetPostalCodesData()
        {
            if (IsBusy)
            {
                //検索中
                return;
            }

            // An empty or whitespace postal code skips the lookup entirely: no marker is added to
            // LostFocusSearchingList and no field is touched.
            if (string.IsNullOrWhiteSpace(_suppliers.postal_code))
            {
                return;
            }
            PostalCodesServices pcs = new PostalCodesServices();
            // resultModel is reassigned inside the task and read in the continuation, so the
            // continuation sees the response object returned by the service.
            ApiResultModel resultModel = new ApiResultModel();
            // どのプロパティも編集していない状態でEnterキーを押下する操作で、「3006 移動中にエラーが発生しました」が発生する問題を回避する
            LostFocusSearchingList.Add(CodeNameBoxEnum.Type.PostalCodes.GetName());
            PostalCodeCondition condition = new PostalCodeCondition();
            condition.postal_code = _suppliers.postal_code;
            // Task.Run queues the request on the thread pool and this method returns without
            // waiting, so the fields are filled some time after the command finishes.
            Task testTask = Task.Run(async () =>
            {
                ApiResultModel resMsg = await pcs.GetPostalCodesAsync(condition);
                resultModel = resMsg;
            });

            // 画面遷移が発生する場合、TaskはWhenAllで結果が返ってきても後処理は実行されない。
            Task.WhenAll(testTask).ContinueWith(resultTask =>
            {
                // The continuation sorts the outcome in a fixed order: a faulted task first, then
                // status 500 and above, then 400 and above, then success. Because the >= 500 test
                // comes first, 503 takes the server-error branch and 404 takes the client-error
                // branch.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        // A faulted task means the request threw, so no status code is examined.
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                    }
                    else if (resultModel.StatusCode >= 500)
                    {
                        //HTTPステータスコード50x系エラー
                        Logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name} StatusCode:{resultModel.StatusCode}");
                        //処理が正常ではない為、エラーメッセージとしてエラーコード・対処方法をユーザ伝えます。
                        List<string> msgList = new List<string>();
                        // For server errors the response's ErrorMessage is added unchecked as the
                        // second line after the E0033 search message.
                        msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        //HttpStatus500
                        msgList.Add(resultModel.ErrorMessage);
                        ShowMessage.ShowMessages(msgList);

                    }
                    else if (resultModel.StatusCode >= 400)
                    {
                        //HTTPステータスコード40x系エラー
                        Logger.Error($"{System.Reflection.MethodBase.GetCurrentMethod().Name} StatusCode:{resultModel.StatusCode}");
                        //処理が正常ではない為、エラーメッセージとしてエラーコード・対処方法をユーザ伝えます。
                        List<string> msgList = new List<string>();
                        msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        // A 4xx response with no ErrorMessage gets the E0070 text instead, so the
                        // message list has two lines in either case.
                        if (!string.IsNullOrEmpty(resultModel.ErrorMessage))
                        {
                            //HttpStatus400
                            msgList.Add(resultModel.ErrorMessage);
                        }
                        else
                        {
                            //HttpStatus404
                            msgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        ShowMessage.ShowMessages(msgList);
                    }
                    else
                    {
                        //1件情報が返った場合は情報を編集元モデルへ格納する
                        if (resultModel != null && !"[]".Equals(resultModel.ResponseBody))
                        {
                            // The "[]" check above skips an empty result before deserializing, so
                            // a code with no match leaves every field unchanged.
                            var ret = JsonConvert.DeserializeObject<List<m_postal_codes>>(resultModel.ResponseBody);
                            // Only exactly one match fills the fields; two or more matches also
                            // leave address_1, the prefecture and postal_code as they were. The
                            // loop therefore runs at most once.
                            if (ret != null && ret.Count() == 1)
                            {
                                foreach (m_postal_codes model in ret)
                                {
                                    _suppliers.address_1 = model.address;

                                    // The prefecture is chosen by name from _prefectureList. With
                                    // no name match, SelectedPrefectures becomes null.
                                    this.SelectedPrefectures = _prefectureList.Where(
                                        x => x.prefectures_name == model.prefectures_name).FirstOrDefault();

                                    // postal_code is rewritten from the returned record rather
                                    // than kept as typed.
                                    _suppliers.postal_code = model.postal_code;
                                }
                            }
                        }
                    }

                }
                // The marker added before the request is removed here whatever the outcome,
                // including the error branches.
                LostFocusSearchingList.Remove(CodeNameBoxEnum.Type.PostalCodes.GetName());
            });
        }

        /// <summary>
        /// 「郵便番号」検索呼出
        /// </summary>
        public ViewModelCommand PostalCodesSearchCommand
        {
            get
            {
                // Unlike ExistsPostsCommand, this command opens the picker without checking
                // IsBusy.
                if (_postalCodesSearchCommand == null)
                    _postalCodesSearchCommand = new ViewModelCommand(() =>
                    {
                        OpenRefPostalCodesWindow();
                    });
                return _postalCodesSearchCommand;
            }
        }
        /// <summary>
        /// 郵便番号検索画面を開く
        /// </summary>
        private void OpenRefPostalCodesWindow()
        {

            //郵便番号画面
            using (var vwModel = new Z_4_1ViewModel(new PostalCodeCondition()))
            {
                //画面起動
                this.Messenger.Raise(new TransitionMessage(vwModel, "PostalCodesSearchCommand"));

                // ReturnModel is read as soon as Raise returns. The view model is disposed when
                // the using block ends, so the result has to be taken inside the block.
                switch (vwModel.ReturnModel.ReturnCode)
                {
                    //OK時
                    case Z_4_1ViewModel.ReturnCd.OK:
                        // DataClass is cast to m_postal_codes. A null result leaves all fields
                        // unchanged.
                        var postalCodes = (m_postal_codes)vwModel.ReturnModel.DataClass;
                        if (postalCodes != null)
                        {
                            this._suppliers.address_1 = postalCodes.address;


                            // Unlike the lookup path, the picker fills the fields from the one
                            // chosen record with no count check, and it skips prefectures whose
                            // name is null before comparing.
                            IEnumerable<m_prefectures> glLst = _prefectureList.Where(
                                        x => (x.prefectures_name) != null && (x.prefectures_name).Equals(postalCodes.prefectures_name));

                            if (glLst != null)
                            {
                                this.SelectedPrefectures = glLst.FirstOrDefault();
                            }

                            this._suppliers.postal_code = postalCodes.postal_code;
                        }


                        break;
                    // Any return code other than OK falls through here and changes nothing.
                    default:
                        break;
                }
            }
        }

        public bool CustomerFlag
        {
            get { return _customerFlag; }
            set
            {
                // Setting the flag to true clears every customer-side field first, so a newly
                // enabled customer section starts from defaults. Setting it to false keeps the
                // existing values.
                if (value)
                {
                    ClearCustomerInfo();
                }
                _customerFlag = value;
                // The bool is mirrored into the model as a byte: 1 for true, 0 for false.
                Suppliers.customer_flag = value ? (byte)1 : (byte)0;
                RaisePropertyChanged(nameof(CustomerFlag));
                // The dependent properties are announced again so bindings re-read them and WPF
                // queries the IDataErrorInfo indexer for them again.
                RaisePropertyChanged(nameof(SelectedCPriceDeterminationUnit));
                RaisePropertyChanged(nameof(SelectedCPaymentMonth1));
                RaisePropertyChanged(nameof(CustomerPaymentDay1));
                RaisePropertyChanged(nameof(CustomerClosingDate1));
            }
        }

        public bool SupplierFlag
        {
            get { return _supplierFlag; }
            set
            {
                // Same pattern as CustomerFlag for the supplier side: true runs ClearSupplierInfo
                // before the flag is stored.
                if (value)
                {
                    ClearSupplierInfo();
                }
                _supplierFlag = value;
                Suppliers.supplier_flag = value ? (byte)1 : (byte)0;
                RaisePropertyChanged(nameof(SupplierFlag));
                RaisePropertyChanged(nameof(SelectedSPriceDeterminationUnit));
                RaisePropertyChanged(nameof(SelectedSPaymentMonth));
                RaisePropertyChanged(nameof(SupplierPaymentDay));
                RaisePropertyChanged(nameof(SupplierClosingDate));
            }
        }
        /// <summary>
        /// Resets the customer-side settings through their view-model properties where one exists,
        /// so the usual change notifications fire; the rest are written straight to Suppliers.
        /// Rates become 0, while most optional values become null or empty.
        /// </summary>
        private void ClearCustomerInfo()
        {
            SelectedCPriceDeterminationUnit = string.Empty;
            Suppliers.c_standard_sales_rate = 0;
            Suppliers.last_billing_closing_date = null;
            // All three sets of closing date, other-option check, payment month and payment day
            // are cleared in turn.
            CustomerClosingDate1 = null;
            IsCheckedCustomerClosingDate1Other = false;
            SelectedCPaymentMonth1 = string.Empty;
            CustomerPaymentDay1 = null;
            CustomerClosingDate2 = null;
            IsCheckedCustomerClosingDate2Other = false;
            SelectedCPaymentMonth2 = string.Empty;
            CustomerPaymentDay2 = null;
            CustomerClosingDate3 = null;
            IsCheckedCustomerClosingDate3Other = false;
            SelectedCPaymentMonth3 = string.Empty;
            CustomerPaymentDay3 = null;
            Suppliers.c_credit_limit = null;
            // The staff object is emptied in place rather than replaced: the id becomes null, and
            // the code and name become empty strings.
            Suppliers.c_m_own_company_staff.id = null;
            Suppliers.c_m_own_company_staff.staff_cd = string.Empty;
            Suppliers.c_m_own_company_staff.staff_name = string.Empty;
            // The trade condition falls back to the first entry of _systemNames, or to null when
            // that list is empty.
            SelectedTradeCondition = _systemNames.Count > 0 ? _systemNames[0] : null;
            Suppliers.c_Invoice_flag = null;
            SelectedCTaxRelaed = null;
            SelectedCTaxUnit = null;
            SelectedCTaxRounding = null;
            SelectedCAmountRoundDigits = null;
            SelectedCAmountRounding = null;
            Suppliers.c_memo = null;
        }

        /// <summary>
        /// Mirrors ClearCustomerInfo for the supplier side, which has a single closing-date set and
        /// also resets purchase_social_insurance_charge_rate to 0.
        /// </summary>
        private void ClearSupplierInfo()
        {
            SelectedSPriceDeterminationUnit = string.Empty;
            Suppliers.s_standard_purchase_rate = 0;
            Suppliers.last_project_slip_invoice_date = null;
            Suppliers.purchase_social_insurance_charge_rate = 0;
            SupplierClosingDate = null;
            IsCheckedSupplierClosingDateOther = false;
            SelectedSPaymentMonth = null;
            SupplierPaymentDay = null;
            Suppliers.s_credit_limit = null;
            Suppliers.s_m_own_company_staff.id = null;
            Suppliers.s_m_own_company_staff.staff_cd = string.Empty;
            Suppliers.s_m_own_company_staff.staff_name = string.Empty;
            // Assigning through PaymentKbnEnum stores null in s_purchase_category when the value
            // changes to 0. If the value is already 0, the setter does nothing and the field keeps
            // its current value.
            PaymentKbnEnum = 0;
            Suppliers.s_payment_flag = null;
            SelectedSTaxRelaed = null;
            SelectedSTaxUnit = null;
            SelectedSTaxRounding = null;
            SelectedSAmountRoundDigits = null;
            SelectedSAmountRounding = null;
            Suppliers.s_memo = null;
        }

        // <summary>
        /// 協力会社タイプ「継続」
        /// </summary>
        public bool IsSupplierTypeContinuation
        {
            get
            {
                // The type is read from the model byte, where 1 means this option;
                // IsSupplierTypeGlimpse reads 2.
                return Suppliers.supplier_type == 1;
            }
            set
            {
                // Only true acts. False just raises a notification, so the type changes only when
                // the other option is set to true.
                if (value)
                {
                    SupplierTypeEnum = Enums.SupplierRelatedEnum.Type.Continuation;
                }
                RaisePropertyChanged(nameof(IsSupplierTypeContinuation));
            }
        }

        /// <summary>
        /// 協力会社タイプ「一見」
        /// </summary>
        public bool IsSupplierTypeGlimpse
        {
            get
            {
                return Suppliers.supplier_type == 2;
            }
            set
            {
                if (value)
                {
                    SupplierTypeEnum = Enums.SupplierRelatedEnum.Type.Glimpse;
                }
                RaisePropertyChanged(nameof(IsSupplierTypeGlimpse));
            }
        }

        /// <summary>
        /// 処理タイプ
        /// </summary>
        public Enums.SupplierRelatedEnum.Type SupplierTypeEnum
        {
            get
            {
                return _supplierTypeEnum;
            }
            set
            {
                // An unchanged value skips the whole setter, so none of the lock or closing-date
                // rules run again.
                if (_supplierTypeEnum != value)
                {
                    // When is_untightened is set and the stored type would change, the error is
                    // shown and the setter returns before supplier_type, _supplierTypeEnum or any
                    // notification changes.
                    if (_suppliers.is_untightened && _suppliers.supplier_type != (byte)value)
                    {
                        //タイプ一見により以下のプロパティが既定値（締日：当日、支払月：当月翌月、支払日：100）が設定されている案件をレポートに集計をよりタイプを変更しないように防ぐメッセージを出力する。　会社情報のメッセージの部分を文言書き換えて適応させる
                        ShowMessage.ShowErrorMessages(MessageError.E0055, "未締案件が存在するため変更", "");
                        return;
                    }
                    // The model is written before the lock rules run, while _supplierTypeEnum
                    // still holds the previous type. The Glimpse checks below rely on this to
                    // detect a switch away from Glimpse.
                    _suppliers.supplier_type = (byte)value;
                    // Locks and closing-date settings are adjusted only when IsDefContinuation is
                    // true; otherwise only the type and the notifications change.
                    if (_isDefContinuation && ((value == Enums.SupplierRelatedEnum.Type.Continuation) || (value == Enums.SupplierRelatedEnum.Type.Glimpse)))
                    {

                        if (value == Enums.SupplierRelatedEnum.Type.Continuation)
                        {
                            IsCSupplierTypeLock = false;
                            IsSSupplierTypeLock = false;
                            IsCGlimpseTypeLock = true;
                            IsSGlimpseTypeLock = true;
                            //顧客タイプ選択によって顧客請求締日を実行
                            if (_suppliers.customer_flag == (byte)1)
                            {
                                // With customer_flag 1, a first closing date whose any-time option
                                // is checked is cleared to null.
                                if (IsCheckedCustomerClosingDate1AnyTime)
                                {
                                    CustomerClosingDate1 = null;
                                }
                                // Example: switching from Glimpse to Continuation with
                                // customer_flag 1 sets c_closing_date_flag to 1; coming from any
                                // other type leaves that flag as it was.
                                if (_supplierTypeEnum == Enums.SupplierRelatedEnum.Type.Glimpse)
                                {
                                    Suppliers.c_closing_date_flag = 1;
                                }
                            }
                            //協力会社タイプ選択によって協力会社締日を実行
                            if (_suppliers.supplier_flag == (byte)1)
                            {
                                // On the supplier side a closing date of 0 becomes null, and
                                // coming from Glimpse sets s_closing_date_flag to 1.
                                if (SupplierClosingDate == 0)
                                {
                                    SupplierClosingDate = null;
                                }
                                if (_supplierTypeEnum == Enums.SupplierRelatedEnum.Type.Glimpse)
                                {
                                    Suppliers.s_closing_date_flag = 1;
                                }
                            }
                        }

                        // For Glimpse, both supplier-type locks are set, both closing-date flags
                        // become 0, and both any-time options are checked.
                        if (value == Enums.SupplierRelatedEnum.Type.Glimpse)
                        {
                            IsCSupplierTypeLock = true;
                            IsSSupplierTypeLock = true;
                            Suppliers.c_closing_date_flag = 0;
                            Suppliers.s_closing_date_flag = 0;
                            // The glimpse locks are released only for a record without an id; an
                            // existing record keeps its current glimpse locks.
                            if (_suppliers.id == null)
                            {
                                IsCGlimpseTypeLock = false;
                                IsSGlimpseTypeLock = false;
                            }
                            IsCheckedCustomerClosingDate1AnyTime = true;
                            IsCheckedSupplierClosingDateAnyTime = true;
                        }
                    }

                    // The new type is stored last, and both boolean option properties are then
                    // announced so they stay in step with the enum.
                    _supplierTypeEnum = value;
                    RaisePropertyChanged(nameof(SupplierTypeEnum));
                    RaisePropertyChanged(nameof(IsSupplierTypeContinuation));
                    RaisePropertyChanged(nameof(IsSupplierTypeGlimpse));
                }
            }
        }

        /// <summary>
        /// 取引先初期値変更能力
        /// </summary>
        public bool IsDefContinuation
        {
            // Read by SupplierTypeEnum to decide whether a type change also adjusts the locks and
            // closing-date settings.
            get { return _isDefContinuation; }
            set
            {
                if (_isDefContinuation != value)
                {
                    _isDefContinuation = value;
                    RaisePropertyChanged(nameof(IsDefContinuation));
                }
            }
        }



        public bool IsDefGlimpse
        {
            get { return _isDefGlimpse; }
            set
            {
                if (_isDefGlimpse != value)
                {
                    _isDefGlimpse = value;
                    RaisePropertyChanged(nameof(IsDefGlimpse));
                }
            }
        }

        /// <summary>
        /// The four lock flags are set by SupplierTypeEnum. Continuation clears the supplier-type
        /// locks and sets the glimpse locks; Glimpse sets the supplier-type locks.
        /// </summary>
        public bool IsCGlimpseTypeLock
        {
            get
            {
                return _isCGlimpseTypeLock;
            }
            set
            {
                if (_isCGlimpseTypeLock != value)
                {
                    _isCGlimpseTypeLock = value;
                    RaisePropertyChanged(nameof(IsCGlimpseTypeLock));
                }
            }
        }



        public bool IsSGlimpseTypeLock
        {
            get
            {
                return _isSGlimpseTypeLock;
            }
            set
            {
                if (_isSGlimpseTypeLock != value)
                {
                    _isSGlimpseTypeLock = value;
                    RaisePropertyChanged(nameof(IsSGlimpseTypeLock));
                }
            }
        }

        public bool IsCSupplierTypeLock
        {
            get
            {
                return _isCSupplierTypeLock;
            }
            set
            {
                if (_isCSupplierTypeLock != value)
                {
                    _isCSupplierTypeLock = value;
                    RaisePropertyChanged(nameof(IsCSupplierTypeLock));
                }
            }
        }
        public bool IsSSupplierTypeLock
        {
            get
            {
                return _isSSupplierTypeLock;
            }
            set
            {
                if (_isSSupplierTypeLock != value)
                {
                    _isSSupplierTypeLock = value;
                    RaisePropertyChanged(nameof(IsSSupplierTypeLock));
                }
            }
        }

        /// <summary>
        /// 支払先タイプ
        /// </summary>
        public Enums.SupplierRelatedEnum.PaymentKbn PaymentKbnEnum
        {
            get
            {
                return _paymentKbnEnum;
            }
            set
            {
                if (_paymentKbnEnum != value)
                {
                    // The enum is stored in the model as a byte, except that 0 is stored as null.
                    // For example, value 2 gives s_purchase_category 2, and value 0 gives null.
                    _paymentKbnEnum = value;
                    _suppliers.s_purchase_category = (byte)value;
                    if (_suppliers.s_purchase_category == 0)
                    {
                        _suppliers.s_purchase_category = null;
                    }
                    RaisePropertyChanged(nameof(PaymentKbnEnum));
                }
            }
        }

        #region 入力の固定流用

        public string Error
        {
            // No object-level error is reported; all messages come from the per-property indexer.
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Each bound property name maps to a model column name, and the error text is
                // whatever Suppliers reports for that column. Any other property name yields null,
                // which WPF treats as valid.
                switch (columnName)
                {
                    case nameof(SelectedCPriceDeterminationUnit):
                        result = ValidateTransferModel("c_unit_price_determination");
                        break;
                    case nameof(CustomerClosingDate1):
                        result = ValidateTransferModel("c_closing_date1");
                        break;
                    case nameof(SelectedCPaymentMonth1):
                        result = ValidateTransferModel("c_payment_month1");
                        break;
                    case nameof(CustomerPaymentDay1):
                        result = ValidateTransferModel("c_payment_day1");
                        break;
                    case nameof(CustomerClosingDate2):
                        result = ValidateTransferModel("c_closing_date2");
                        break;
                    case nameof(SelectedCPaymentMonth2):
                        result = ValidateTransferModel("c_payment_month2");
                        break;
                    case nameof(CustomerPaymentDay2):
                        result = ValidateTransferModel("c_payment_day2");
                        break;
                    case nameof(CustomerClosingDate3):
                        result = ValidateTransferModel("c_closing_date3");
                        break;
                    case nameof(SelectedCPaymentMonth3):
                        result = ValidateTransferModel("c_payment_month3");
                        break;
                    case nameof(CustomerPaymentDay3):
                        result = ValidateTransferModel("c_payment_day3");
                        break;
                    case nameof(SelectedSPriceDeterminationUnit):
                        result = ValidateTransferModel("s_unit_price_determination");
                        break;
                    case nameof(SupplierClosingDate):
                        result = ValidateTransferModel("s_closing_date");
                        break;
                    case nameof(SelectedSPaymentMonth):
                        result = ValidateTransferModel("s_payment_month");
                        break;
                    case nameof(SupplierPaymentDay):
                        result = ValidateTransferModel("s_payment_day");
                        break;

                }
                return result;
            }
        }
        private string ValidateTransferModel(string columnName)
        {
            // Goes through the Suppliers property and its string indexer, so the per-column
            // validation rules sit in the model.
            return Suppliers[columnName];
        }
        #endregion

        /// <summary>
        /// 「最少額」プラン契約状況
        /// </summary>
        public bool IsNotMinumumPlan
        {
            get { return _isNotMinimumPlan; }
            set
            {
                // Unlike most setters here, this one raises a notification even when the value is
                // unchanged.
                _isNotMinimumPlan = value;
                RaisePropertyChanged(nameof(IsNotMinumumPlan));

            }
        }
    }
}

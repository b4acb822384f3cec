/*
 * A change-tracking data model for one purchase record that a Livet-based UI binds to: it holds
 * IDs, codes, names, delivery address, aggregation types, amounts, status dates and audit fields.
 * Each setter ignores a value equal to the stored one, stores it, and then raises PropertyChanged.
 * Setters for user-editable data also set IsChanged before notifying. Display-only names, codes,
 * totals, audit columns and UI helpers never touch IsChanged. Several read-only properties derive
 * text from the stored values: status labels, formatted totals, the date matching the current
 * status, and a print-state mark. lock_flag drives BackColor.
 */
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// Each property keeps a private backing field, and the setter returns early when the new value
    /// equals the stored one. That early return stops reassigning the same value from raising
    /// PropertyChanged or setting IsChanged. Because nullable comparisons are lifted, null compared
    /// with null is equal, and null compared with a value is not.
    /// </summary>
    public class t_purchase_bases : Livet.NotificationObject
    {
        private int? _id;
        /// <summary>
        /// The key columns id and m_contract_id only notify the UI. Assigning them never marks the
        /// record as changed.
        /// </summary>
        public int? id {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }
        private int _m_contract_id;
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value) return;
                _m_contract_id = value;
                RaisePropertyChanged();
            }
        }
        private string _purchase_code;
        public string purchase_code {
            get { return _purchase_code; }
            set
            {
                if (_purchase_code == value) return;
                _purchase_code = value;

                // IsChanged is set before this property's own notification, so a listener on
                // IsChanged sees the flag raised first. Clearing it again is left to whoever owns
                // the instance, because no setter here ever sets it back to false.
                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _purchase_manage_code;
        public string purchase_manage_code
        {
            get { return _purchase_manage_code; }
            set
            {
                if (_purchase_manage_code == value) return;
                _purchase_manage_code = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _purchase_name;
        public string purchase_name
        {
            get { return _purchase_name; }
            set
            {
                if (_purchase_name == value) return;
                _purchase_name = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private DateTime? _desired_delivery_date;
        public DateTime? desired_delivery_date
        {
            get { return _desired_delivery_date; }
            set
            {
                if (_desired_delivery_date == value) return;
                _desired_delivery_date = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _deadline_free_text;
        public string deadline_free_text
        {
            get { return _deadline_free_text; }
            set
            {
                if (_deadline_free_text == value) return;
                _deadline_free_text = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private int? _m_property_id;
        public int? m_property_id
        {
            get { return _m_property_id; }
            set
            {
                if (_m_property_id == value) return;
                _m_property_id = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _property_name;
        /// <summary>
        /// The lookup text for m_property_id. Like the other code and name properties paired with
        /// an ID, it notifies only and leaves IsChanged untouched, so filling it from a join does
        /// not count as an edit.
        /// </summary>
        public string property_name
        {
            get { return _property_name; }
            set
            {
                if (_property_name == value) return;
                _property_name = value;
                RaisePropertyChanged();
            }
        }
        private int? _m_supplier_id;
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                if (_m_supplier_id == value) return;
                _m_supplier_id = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _supplier_cd;
        /// <summary>
        /// The supplier code and name shown next to m_supplier_id. They are display values, so
        /// changing them never sets IsChanged.
        /// </summary>
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                if (_supplier_cd == value) return;
                _supplier_cd = value;
                RaisePropertyChanged();
            }
        }
        private string _supplier_name;
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value) return;
                _supplier_name = value;
                RaisePropertyChanged();
            }
        }
        private int? _m_supplier_staff_id;
        public int? m_supplier_staff_id
        {
            get { return _m_supplier_staff_id; }
            set
            {
                if (_m_supplier_staff_id == value) return;
                _m_supplier_staff_id = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private string _d_supplier_cd;
        /// <summary>
        /// Display code and name for the delivery-destination supplier. They are kept apart from
        /// the IsChanged-tracked d_target_id and d_target_type.
        /// </summary>
        public string d_supplier_cd
        {
            get { return _d_supplier_cd; }
            set
            {
                if (_d_supplier_cd == value) return;
                _d_supplier_cd = value;
                RaisePropertyChanged();
            }
        }
        private string _d_supplier_name;
        public string d_supplier_name
        {
            get { return _d_supplier_name; }
            set
            {
                if (_d_supplier_name == value) return;
                _d_supplier_name = value;
                RaisePropertyChanged();
            }
        }
        private int? _d_target_id;
        /// <summary>
        /// The delivery target's ID. It is paired with d_target_type, and both mark the record as
        /// changed.
        /// </summary>
        public int? d_target_id
        {
            get { return _d_target_id; }
            set
            {
                if (_d_target_id == value) return;
                _d_target_id = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private byte? _d_target_type;
        public byte? d_target_type
        {
            get { return _d_target_type; }
            set
            {
                if (_d_target_type == value) return;
                _d_target_type = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _d_postal_code;
        /// <summary>
        /// The delivery postal code is normalised to the hyphenated form when it is stored, so
        /// bindings and IsChanged always see the formatted text.
        /// </summary>
        public string d_postal_code
        {
            get { return _d_postal_code; }
            set
            {
                if (_d_postal_code == value) return;
                _d_postal_code = value;
                //郵便番号をハイフンあり形式に整える
                if (Helpers.ValidationString.IsPostCode(value) && (value.Length == 7) && !(value.Contains("-")))
                {

                    // For example, "1234567" passes all three checks and is stored as "123-4567".
                    // Text that already has a hyphen, is not seven characters long, or fails
                    // IsPostCode is stored as given. Because the stored value then differs from
                    // the raw seven digits, assigning "1234567" again skips the early return,
                    // stores the same hyphenated text, and still sets IsChanged.
                    _d_postal_code = value.Substring(0, 3) + "-" + value.Substring(3);
                }
                IsChanged = true;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts at 0 rather than null, so a new record reads as prefecture 0 until one is
        /// assigned.
        /// </summary>
        private byte? _d_m_prefecture_id = 0;
        public byte? d_m_prefecture_id
        {
            get { return _d_m_prefecture_id; }
            set
            {
                if (_d_m_prefecture_id == value) return;
                _d_m_prefecture_id = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _d_address_1;
        public string d_address_1
        {
            get { return _d_address_1; }
            set
            {
                if (_d_address_1 == value) return;
                _d_address_1 = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _d_address_2;
        public string d_address_2
        {
            get { return _d_address_2; }
            set
            {
                if (_d_address_2 == value) return;
                _d_address_2 = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _d_search_address;
        /// <summary>
        /// The search address is stored and tracked like the other address lines. Nothing here
        /// builds it from d_address_1 or d_address_2.
        /// </summary>
        public string d_search_address
        {
            get { return _d_search_address; }
            set
            {
                if (_d_search_address == value) return;
                _d_search_address = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private int? _m_department_id;
        public int? m_department_id
        {
            get { return _m_department_id; }
            set
            {
                if (_m_department_id == value) return;
                _m_department_id = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _department_cd;
        /// <summary>
        /// Department and staff codes and names accompany m_department_id and
        /// m_own_company_staff_id for display, and do not set IsChanged.
        /// </summary>
        public string department_cd
        {
            get { return _department_cd; }
            set
            {
                if (_department_cd == value) return;
                _department_cd = value;
                RaisePropertyChanged();
            }
        }
        private string _department_name;
        public string department_name
        {
            get { return _department_name; }
            set
            {
                if (_department_name == value) return;
                _department_name = value;
                RaisePropertyChanged();
            }
        }
        private int? _m_own_company_staff_id;
        public int? m_own_company_staff_id
        {
            get { return _m_own_company_staff_id; }
            set
            {
                if (_m_own_company_staff_id == value) return;
                _m_own_company_staff_id = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _staff_cd;
        public string staff_cd
        {
            get { return _staff_cd; }
            set
            {
                if (_staff_cd == value) return;
                _staff_cd = value;
                RaisePropertyChanged();
            }
        }
        private string _staff_name;
        public string staff_name
        {
            get { return _staff_name; }
            set
            {
                if (_staff_name == value) return;
                _staff_name = value;
                RaisePropertyChanged();
            }
        }

        private string _delivery_slip_code;
        public string delivery_slip_code
        {
            get { return _delivery_slip_code; }
            set
            {
                if (_delivery_slip_code == value) return;
                _delivery_slip_code = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private DateTime? _payment_expected_date;
        public DateTime? payment_expected_date
        {
            get { return _payment_expected_date; }
            set
            {
                if (_payment_expected_date == value) return;
                _payment_expected_date = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each of the four aggregate_type values defaults to 0 and marks the record changed. The
        /// matching aggregate_type_name values are display text only.
        /// </summary>
        private int? _aggregate_type_1 = 0;
        public int? aggregate_type_1
        {
            get { return _aggregate_type_1; }
            set
            {
                if (_aggregate_type_1 == value) return;
                _aggregate_type_1 = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _aggregate_type_name_1;
        /// <summary>
        /// The name shown for aggregate_type_1. Setting it notifies only.
        /// </summary>
        public string aggregate_type_name_1
        {
            get { return _aggregate_type_name_1; }
            set
            {
                if (_aggregate_type_name_1 == value) return;
                _aggregate_type_name_1 = value;
                RaisePropertyChanged();
            }
        }
        private int? _aggregate_type_2 = 0;
        public int? aggregate_type_2
        {
            get { return _aggregate_type_2; }
            set
            {
                if (_aggregate_type_2 == value) return;
                _aggregate_type_2 = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _aggregate_type_name_2;
        public string aggregate_type_name_2
        {
            get { return _aggregate_type_name_2; }
            set
            {
                if (_aggregate_type_name_2 == value) return;
                _aggregate_type_name_2 = value;
                RaisePropertyChanged();
            }
        }
        private int? _aggregate_type_3 = 0;
        public int? aggregate_type_3
        {
            get { return _aggregate_type_3; }
            set
            {
                if (_aggregate_type_3 == value) return;
                _aggregate_type_3 = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _aggregate_type_name_3;
        public string aggregate_type_name_3
        {
            get { return _aggregate_type_name_3; }
            set
            {
                if (_aggregate_type_name_3 == value) return;
                _aggregate_type_name_3 = value;
                RaisePropertyChanged();
            }
        }
        private int? _aggregate_type_4 = 0;
        public int? aggregate_type_4
        {
            get { return _aggregate_type_4; }
            set
            {
                if (_aggregate_type_4 == value) return;
                _aggregate_type_4 = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _aggregate_type_name_4;
        public string aggregate_type_name_4
        {
            get { return _aggregate_type_name_4; }
            set
            {
                if (_aggregate_type_name_4 == value) return;
                _aggregate_type_name_4 = value;
                RaisePropertyChanged();
            }
        }

        private string _memo;
        public string memo
        {
            get { return _memo; }
            set
            {
                if (_memo == value) return;
                _memo = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private string _summary;
        public string summary
        {
            get { return _summary; }
            set
            {
                if (_summary == value) return;
                _summary = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }
        private DateTime? _confirmed_date;
        public DateTime? confirmed_date
        {
            get { return _confirmed_date; }
            set
            {
                if (_confirmed_date == value) return;
                _confirmed_date = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to 0. disp_status shows an empty label for 0, and Status_date returns
        /// DateTime.MinValue for it.
        /// </summary>
        private byte? _status = 0;
        /// <summary>
        /// ステータス
        /// </summary>
        public byte? status
        {
            get { return _status; }
            set
            {
                if (_status == value) return;
                _status = value;

                IsChanged = true;
                RaisePropertyChanged();
                // A status change also re-notifies the four date properties, so bindings re-read
                // them. disp_status, Status_date and order_print_disp are not notified here, so
                // views showing them only refresh when something else raises their names.
                RaisePropertyChanged("payment_expected_date");
                RaisePropertyChanged("purchase_date");
                RaisePropertyChanged("order_date");
                RaisePropertyChanged("order_cancel_date");
            }
        }
        /// <summary>
        /// A read-only label for the status. It is computed on every read and is not backed by a
        /// field.
        /// </summary>
        public string disp_status
        {
            get
            {
            
                // A null status is not equal to 0, so null falls through to the enum converter
                // rather than returning the empty string.
                if (this.status == 0)
                {
                    return string.Empty;
                }
                else
                {
                    // A new converter is built on each read. It maps the status byte to the
                    // display name defined on the PurchaseSlipEnum.Status enum.
                    Enums.EnumDisplayNameConverter enumDspConv = new Enums.EnumDisplayNameConverter(typeof(Enums.PurchaseSlipEnum.Status));
                    //ロック済の場合は、表示を上書きする
                    string str = ((string)(enumDspConv.ConvertToString(this.status)));
                    // The override applies only when lock_flag is 1 and status is 4. For example,
                    // status 4 with lock_flag 0 shows the converter's name, while status 4 with
                    // lock_flag 1 shows the fixed label below. Other statuses keep the converter's
                    // name whether locked or not.
                    if(this.lock_flag == 1)
                    {
                        //ロック済かつステータス4の場合のみ、支払済
                        if(this.status == 4)
                        {
                            str = "支払済";
                        }
                    }
                    return str;
                }
            }
        }

        private decimal? _order_total_amount_tax_included;
        /// <summary>
        /// 発注金額合計
        /// </summary>
        public decimal? order_total_amount_tax_included
        {
            get { return _order_total_amount_tax_included; }
            set
            {
                // The order total is a computed value and does not set IsChanged. Its _disp
                // companion is not notified when it changes.
                decimal? val = value;
                if (val == _order_total_amount_tax_included) return;
                _order_total_amount_tax_included = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 発注金額合計表示用
        /// </summary>
        public string order_total_amount_tax_included_disp
        {
            get
            {
                // A null total shows "-" rather than a blank or a zero.
                if (_order_total_amount_tax_included == null)
                {
                    return "-";
                }
                else
                {
                    // The custom format "#,0" adds group separators and no decimals, for example
                    // 1234567 becomes "1,234,567".
                    return string.Format("{0:#,0}", _order_total_amount_tax_included);
                }
            }
        }
        private decimal? _purchase_total_amount_tax_included;
        /// <summary>
        /// 仕入金額合計
        /// </summary>
        public decimal? purchase_total_amount_tax_included
        {
            get { return _purchase_total_amount_tax_included; }
            set
            {
                decimal? val = value;
                // It mirrors the order total: it notifies only, and it does not refresh
                // purchase_total_amount_tax_included_disp.
                if (val == _purchase_total_amount_tax_included) return;
                _purchase_total_amount_tax_included = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 仕入金額合計表示用
        /// </summary>
        public string purchase_total_amount_tax_included_disp
        {
            get
            {
                if (_purchase_total_amount_tax_included == null)
                {
                    return "-";
                }
                else
                {
                    // It uses the same formatting as the order total, for example 98000 shows as
                    // "98,000", and null shows "-".
                    return string.Format("{0:#,0}", _purchase_total_amount_tax_included);
                }
            }
        }

        private DateTime? _status_date;
        /// <summary>
        /// ステータス日付
        /// </summary>
        public DateTime? status_date
        {
            get { return _status_date; }
            set
            {
                if (_status_date == value) return;
                _status_date = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private DateTime? _order_date;
        /// <summary>
        /// 発注日
        /// </summary>
        public DateTime? order_date
        {
            get { return _order_date; }
            set
            {
                if (_order_date == value) return;
                _order_date = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private DateTime? _order_cancel_date;
        /// <summary>
        /// 発注取消日
        /// </summary>
        public DateTime? order_cancel_date
        {
            get { return _order_cancel_date; }
            set
            {
                if (_order_cancel_date == value) return;
                _order_cancel_date = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private DateTime? _purchase_date;
        /// <summary>
        /// 仕入日
        /// </summary>
        public DateTime? purchase_date
        {
            get { return _purchase_date; }
            set
            {
                if (_purchase_date == value) return;
                _purchase_date = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A plain public field, not a property, so assigning it raises no notification and does
        /// not set IsChanged.
        /// </summary>
        public string schedule_project_code;

        /// <summary>
        /// Defaults to 0 and marks the record changed when altered.
        /// </summary>
        private byte? _print_setting = 0;
        public byte? print_setting
        {
            get { return _print_setting; }
            set
            {
                if (_print_setting == value) return;
                _print_setting = value;

                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        private int? _created_user;
        /// <summary>
        /// Audit columns (created, updated, deleted) notify only, so loading them from storage
        /// never marks the record as changed.
        /// </summary>
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value) return;
                _created_user = value;
                RaisePropertyChanged();
            }
        }
        private DateTime? _created_at;
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (_created_at == value) return;
                _created_at = value;
                RaisePropertyChanged();
            }
        }
        private int? _updated_user;
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged();
            }
        }
        private DateTime? _updated_at;
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged();
            }
        }
        private DateTime? _deleted_at;
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                if (_deleted_at == value) return;
                _deleted_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 発注書詳細の「開く」
        /// </summary>
        public string OpenDetail { get; set; } = "開く";

        /// <summary>
        /// 注文書（紙代替）の「開く」
        /// </summary>
        public string OpenElectronic { get; set; } = "開く";

        /// <summary>
        /// Picks the date that matches the current status: status 1 or 2 gives order_date, 3 gives
        /// order_cancel_date, and 4 gives purchase_date. For example, with status 3 and
        /// order_cancel_date set, the cancel date is returned even when order_date is also set.
        /// </summary>
        public DateTime? Status_date
        {
            get
            {
                switch (status) {
                    case 1:
                        return order_date;
                    case 2:
                        return order_date;
                    case 3:
                        return order_cancel_date;
                    case 4:
                        return purchase_date;
                    default:
                        // Any other status, including 0 and null, returns DateTime.MinValue rather
                        // than null. The result is never null for an unmatched status, but it can
                        // be null when the chosen date is unset.
                        return DateTime.MinValue;
                }
            }
        }

        private bool _isChecked = false;
        /// <summary>
        /// A per-row selection flag for the UI. It does not affect IsChanged.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                RaisePropertyChanged();
            }
        }

        private bool _IsCheckVisible = true;
        /// <summary>
        /// jsonデータから除外
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsCheckVisible
        {
            get { return _IsCheckVisible; }
            set
            {
                if (_IsCheckVisible == value) return;
                _IsCheckVisible = value;
                RaisePropertyChanged();
            }
        }

        //変更フラグ
        private bool _isChanged = false;
        /// <summary>
        /// The record-level dirty flag set by the tracked setters. It notifies on its own change,
        /// so a view can react the first time the record is edited.
        /// </summary>
        public bool IsChanged
        {
            get { return _isChanged; }
            set
            {
                if (_isChanged == value) return;
                _isChanged = value;
                RaisePropertyChanged();
            }
        }
        //ロック状態
        private int _lock_flag = 0;
        /// <summary>
        /// Setting the lock flag also sets BackColor: 1 gives the grey "#A6A6A6", and any other
        /// value gives "transparent". The initial values 0 and "transparent" already match that
        /// rule.
        /// </summary>
        public int lock_flag
        {
            get { return _lock_flag; }
            set
            {
                if (_lock_flag == value) return;
                _lock_flag = value;
                //ロックフラグの値が変更された場合は、バックカラーを設定する
                if(_lock_flag == 1)
                {
                    // BackColor is assigned before lock_flag's own notification fires, so the
                    // color change is raised first.
                    this.BackColor = "#A6A6A6";
                }
                else
                {
                    this.BackColor = "transparent";
                }
                // The lock flag affects disp_status and order_print_disp, but only lock_flag
                // itself is notified here. It does not set IsChanged.
                RaisePropertyChanged();
            }
        }
        //バックカラー
        private string _backColor = "transparent";
        /// <summary>
        /// A row background color string that a view can bind to. It is normally driven by
        /// lock_flag but can also be assigned directly.
        /// </summary>
        public string BackColor
        {
            get { return _backColor; }
            set
            {
                if (_backColor == value) return;
                _backColor = value;
                RaisePropertyChanged();
            }
        }
        //印刷日時
        private DateTime? _print_time;
        /// <summary>
        /// The print timestamp is compared with order_updated_at in order_print_disp. Its setter
        /// raises no notification and does not set IsChanged.
        /// </summary>
        public DateTime? print_time
        {
            get { return _print_time; }
            set
            {
                if (_print_time == value) return;
                _print_time = value;
            }
        }
        //発注情報変更日時
        private DateTime? _order_updated_at;
        /// <summary>
        /// Like print_time, this setter only stores the value, so bound views are not told when it
        /// changes.
        /// </summary>
        public DateTime? order_updated_at
        {
            get { return _order_updated_at; }
            set
            {
                if (_order_updated_at == value) return;
                _order_updated_at = value;
            }
        }

        /// <summary>
        /// 発注書状態表示用。下記の条件で印を切り替える
        /// 発注取消  ：　なし
        /// 発注書     ： 〇
        /// 注文書（紙代替）： 〇
        /// 更新日時   ≦ 印刷日時  ：　〇
        /// 更新日時   ＞ 印刷日時  :　△
        /// ロック時は常に〇表示
        /// </summary>
        public string order_print_disp
        {
            get
            {
                // The checks run in a fixed order. Status 3 wins first, then status 2 or 4, then
                // the lock, then the timestamp comparison. So a cancelled record shows blank even
                // when locked.
                if(this.status == 3)
                {
                    //発注取消時は、表示するものがないので常に空欄を返す
                    return "";
                }
                else if ((this.status == 2) || (this.status == 4))
                {
                    //発注書/注文書（紙代替）時は"〇"を返す
                    return "〇";
                }

                //ロック時は〇
                if(this.lock_flag == 1)
                {
                    // Only reached when status is not 2, 3 or 4, for example status 1 with
                    // lock_flag 1 shows "〇" without looking at the timestamps.
                    return "〇";
                }

                // A missing update time or print time gives a blank mark, so a record that was
                // never printed shows nothing.
                if(this.order_updated_at == null)
                {
                    return "";
                }
                if (this.print_time == null)
                {
                    return "";
                }

                DateTime? tmpUpd = this.order_updated_at;
                DateTime? tmpPrint = this.print_time;

                // Both timestamps are non-null here. For example, updated at 10:05 and printed at
                // 10:00 gives "△". Printed at 10:05 after an update at 10:00, or at the same
                // instant, gives "〇".
                if (tmpUpd > tmpPrint)
                {
                    //更新日時＞印刷日時
                    return "△";
                }
                else
                {
                    //更新日時≦印刷日時
                    return "〇";
                }
            }
        }

    }
}

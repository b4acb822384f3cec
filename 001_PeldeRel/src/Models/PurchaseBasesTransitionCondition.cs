/*
 * Holds the extraction conditions for the purchase transition report and validates them. It also
 * carries that report's per-row month headers and amounts as bindable properties. Every setter
 * stores its value and raises PropertyChanged through Livet's NotificationObject, so a WPF view
 * bound to these names refreshes and asks the IDataErrorInfo indexer for the field's error. The
 * indexer and RegistValid share the same private validators: the indexer checks one bound column
 * at a time, while RegistValid runs all five and returns the messages that remain. Several setters
 * raise the names of other properties because those properties' validators read them: the two
 * period dates read each other, and each code's required check depends on its aggregate-unit flag.
 */
using PeldeRel.Enums;
using PeldeRel.ViewModels;
using Livet;
using System.Collections.Generic;
using System.ComponentModel;
using static PeldeRel.Helpers.ShowMessage;
using static PeldeRel.ViewModels.J_3_2ViewModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入高推移表の抽出条件
    /// </summary>
    public class PurchaseBasesTransitionCondition : NotificationObject, IDataErrorInfo
    {
        #region 項目定義
        /// <summary>
        /// 期間開始
        /// </summary>
        private System.Nullable<System.DateTime> _target_ym_from;

        /// <summary>
        /// 期間終了
        /// </summary>
        private System.Nullable<System.DateTime> _target_ym_to;

        /// <summary>
        /// 集計結果を取得
        /// </summary>
        private bool _aggregate_unit_all;

        /// <summary>
        /// 集計結果を取得
        /// </summary>
        private bool _aggregate_unit_supplier;

        /// <summary>
        /// 集計結果を取得
        /// </summary>
        private bool _aggregate_unit_department;

        /// <summary>
        /// 集計結果を取得
        /// </summary>
        private bool _aggregate_unit_staff;
        /// <summary>
        /// 集計単位
        /// 1：全て
        /// 2：仕入先毎
        /// 3：部門毎
        /// 4：自社担当者毎
        /// </summary>
        private enum_aggregate_unit _aggregate_unit;
        /// <summary>
        /// 仕入先ID
        /// </summary>
        private string _supplier_id;
        /// <summary>
        /// 仕入先CD
        /// </summary>
        private string _supplier_cd;
        /// <summary>
        /// 仕入先名
        /// </summary>
        private string _supplier_name;
        /// <summary>
        /// 部門ID
        /// </summary>
        private string _department_id;
        /// <summary>
        /// 部門CD
        /// </summary>
        private string _department_cd;
        /// <summary>
        /// 部門名
        /// </summary>
        private string _department_name;
        /// <summary>
        /// 自社担当者ID
        /// </summary>
        private string _own_company_staff_id;
        /// <summary>
        /// 自社担当者CD
        /// </summary>
        private string _staff_cd;
        /// <summary>
        /// 自社担当者
        /// </summary>
        private string _staff_name;

        /// <summary>
        /// データタイプ
        /// </summary>
        private int _row_type;
        /// <summary>
        /// 仕入年月
        /// </summary>
        private string _purchasemonth;
        /// <summary>
        /// 仕入年月+1
        /// </summary>
        private string _purchasemonth1;
        /// <summary>
        /// 仕入年月+2
        /// </summary>
        private string _purchasemonth2;
        /// <summary>
        /// 仕入年月+3
        /// </summary>
        private string _purchasemonth3;
        /// <summary>
        /// 仕入年月+4
        /// </summary>
        private string _purchasemonth4;
        /// <summary>
        /// 仕入年月+5
        /// </summary>
        private string _purchasemonth5;
        /// <summary>
        /// 仕入年月-1
        /// </summary>
        private string _purchasemonth6;
        /// <summary>
        /// 仕入年月-2
        /// </summary>
        private string _purchasemonth7;
        /// <summary>
        /// 仕入年月-3
        /// </summary>
        private string _purchasemonth8;
        /// <summary>
        /// 仕入年月-4
        /// </summary>
        private string _purchasemonth9;
        /// <summary>
        /// 仕入年月-5
        /// </summary>
        private string _purchasemonth10;
        /// <summary>
        /// 仕入年月-6
        /// </summary>
        private string _purchasemonth11;
        /// <summary>
        /// 3年間計
        /// </summary>
        private string _sum_header;
        /// <summary>
        /// 前年同月対比
        /// </summary>
        private string _compare_rate_header;
        /// <summary>
        /// 期間
        /// </summary>
        private string _purchase_period;
        /// <summary>
        /// 仕入金額
        /// </summary>
        private System.Nullable<decimal> _purchase_amount;
        /// <summary>
        /// 仕入金額+1
        /// </summary>
        private System.Nullable<decimal> _purchase_amount1;
        /// <summary>
        /// 仕入金額+2
        /// </summary>
        private System.Nullable<decimal> _purchase_amount2;
        /// <summary>
        /// 仕入金額+3
        /// </summary>
        private System.Nullable<decimal> _purchase_amount3;
        /// <summary>
        /// 仕入金額+4
        /// </summary>
        private System.Nullable<decimal> _purchase_amount4;
        /// <summary>
        /// 仕入金額+5
        /// </summary>
        private System.Nullable<decimal> _purchase_amount5;
        /// <summary>
        /// 仕入金額-1
        /// </summary>
        private System.Nullable<decimal> _purchase_amount6;
        /// <summary>
        /// 仕入金額-2
        /// </summary>
        private System.Nullable<decimal> _purchase_amount7;
        /// <summary>
        /// 仕入金額-3
        /// </summary>
        private System.Nullable<decimal> _purchase_amount8;
        /// <summary>
        /// 仕入金額-4
        /// </summary>
        private System.Nullable<decimal> _purchase_amount9;
        /// <summary>
        /// 仕入金額-5
        /// </summary>
        private System.Nullable<decimal> _purchase_amount10;
        /// <summary>
        /// 仕入金額-6
        /// </summary>
        private System.Nullable<decimal> _purchase_amount11;
        /// <summary>
        /// 3年間計
        /// </summary>
        private System.Nullable<decimal> _sum_purchase_amount;
        /// <summary>
        /// 前年同月比
        /// </summary>
        private string _compare_rate;

        #endregion

        #region IDataErrorInfo メンバーです

        /// <summary>
        /// Always empty: this class reports no object-level error, only per-column messages through
        /// the indexer below.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// Called by WPF binding with the bound property name after each PropertyChanged. Names
        /// outside the switch, including all row and header properties, fall through and return
        /// null, meaning no error. A covered name returns string.Empty when its value passes,
        /// otherwise the message built by GetErrorMessage.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string this[string columnName]
        {
            get
            {
                string resultValidation = null;
                switch (columnName)
                {
                    // The start date gets only its own required and parse checks; the order and
                    // one-year span rules that involve both dates run under target_ym_to.
                    case "target_ym_from":
                        resultValidation = TargetYmFromValidation();
                        break;
                    case "target_ym_to":
                        resultValidation = TargetYmToValidation();
                        break;
                    // The three code cases depend on the aggregate-unit flags, so their results
                    // can change without the code itself changing; the flag setters raise these
                    // names to make the binding ask again.
                    case "supplier_cd":
                        resultValidation = SupplierCdValidation();
                        break;
                    case "department_cd":
                        resultValidation = DepartmentCdValidation();
                        break;
                    case "staff_cd":
                        resultValidation = StaffCdValidation();
                        break;
                }
                return resultValidation;
            }
        }
        #endregion

        #region 補助項目

        /// <summary>
        /// 期間開始
        /// </summary>
        public System.Nullable<System.DateTime> target_ym_from
        {
            get { return _target_ym_from; }
            set
            {
                // Skips both notifications when the value is unchanged; Nullable equality treats
                // null and null as equal, so clearing an already empty field raises nothing.
                if (_target_ym_from == value) { return; }
                _target_ym_from = value;
                this.RaisePropertyChanged();
                // Re-raises the end date because TargetYmToValidation compares it with this start
                // date; without it, an end-before-start or over-a-year error on the end field
                // would stay stale after the start is corrected.
                RaisePropertyChanged("target_ym_to");
            }
        }

        /// <summary>
        /// 期間終了
        /// </summary>
        public System.Nullable<System.DateTime> target_ym_to
        {
            get { return _target_ym_to; }
            set
            {
                if (_target_ym_to == value) { return; }
                _target_ym_to = value;
                this.RaisePropertyChanged();
                // Raises the start date's name as well so both period fields are re-queried
                // together; TargetYmFromValidation itself does not read the end date.
                RaisePropertyChanged("target_ym_from");
            }
        }

        /// <summary>
        /// 集計結果を取得
        /// </summary>
        public bool aggregate_unit_all
        {
            get { return _aggregate_unit_all; }
            set
            {
                // No equality guard here, unlike most setters: each assignment, even of the same
                // value, raises PropertyChanged.
                _aggregate_unit_all = value;
                // Only a true value changes the aggregate unit, and it writes the backing field
                // directly, so the aggregate_unit setter and its notification are skipped. A false
                // value leaves the unit as it was, so when flags are switched one after another
                // the last one set to true decides: supplier true and then department true leaves
                // department.
                if (value) { _aggregate_unit = enum_aggregate_unit.all; }
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計結果を取得
        /// </summary>
        public bool aggregate_unit_supplier
        {
            get { return _aggregate_unit_supplier; }
            set
            {
                _aggregate_unit_supplier = value;
                if (value) { _aggregate_unit = enum_aggregate_unit.supplier; }
                this.RaisePropertyChanged();
                // Re-raises supplier_cd because SupplierCdValidation requires a code only while
                // this flag is true; turning the flag on with an empty code makes the required
                // error appear, and turning it off clears it.
                RaisePropertyChanged("supplier_cd");
            }
        }

        /// <summary>
        /// 集計結果を取得
        /// </summary>
        public bool aggregate_unit_department
        {
            get { return _aggregate_unit_department; }
            set
            {
                _aggregate_unit_department = value;
                if (value) { _aggregate_unit = enum_aggregate_unit.department; }
                this.RaisePropertyChanged();
                // Re-raises department_cd for the same reason: DepartmentCdValidation requires the
                // code only while this flag is true.
                RaisePropertyChanged("department_cd");
            }
        }

        /// <summary>
        /// 集計結果を取得
        /// </summary>
        public bool aggregate_unit_staff
        {
            get { return _aggregate_unit_staff; }
            set
            {
                _aggregate_unit_staff = value;
                if (value) { _aggregate_unit = enum_aggregate_unit.staff; }
                this.RaisePropertyChanged();
                // Re-raises staff_cd so that StaffCdValidation, which requires a code only while
                // this flag is true, runs again for the bound field.
                RaisePropertyChanged("staff_cd");
            }
        }
        /// <summary>
        /// 集計単位
        /// 1：全て
        /// 2：仕入先毎
        /// 3：部門毎
        /// 4：自社担当者毎
        /// </summary>
        public enum_aggregate_unit aggregate_unit
        {
            get { return _aggregate_unit; }
            set
            {
                // Setting the unit through this property does not touch the four bool flags, and
                // the code validators read the flags, not this enum; the two stay in step only
                // when changes come through the flag setters.
                if (_aggregate_unit == value)
                {
                    return;
                }
                _aggregate_unit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先ID
        /// </summary>
        public string supplier_id
        {
            get { return _supplier_id; }
            set
            {
                // String == compares text, so assigning equal text, or null over null, raises
                // nothing; the same guard pattern repeats in every setter below.
                if (_supplier_id == value)
                {
                    return;
                }
                _supplier_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先CD
        /// </summary>
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                // supplier_cd is the value the required check reads; supplier_id and supplier_name
                // are stored alongside it, but no validator in this class reads them.
                if (_supplier_cd == value)
                {
                    return;
                }
                _supplier_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先名
        /// </summary>
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value)
                {
                    return;
                }
                _supplier_name = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 部門ID
        /// </summary>
        public string department_id
        {
            get { return _department_id; }
            set
            {
                if (_department_id == value)
                {
                    return;
                }
                _department_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 部門CD
        /// </summary>
        public string department_cd
        {
            get { return _department_cd; }
            set
            {
                if (_department_cd == value)
                {
                    return;
                }
                // Only department_cd is checked by DepartmentCdValidation; department_id and
                // department_name are not read by any method here.
                _department_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 部門名
        /// </summary>
        public string department_name
        {
            get { return _department_name; }
            set
            {
                if (_department_name == value)
                {
                    return;
                }
                _department_name = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 自社担当者ID
        /// </summary>
        public string own_company_staff_id
        {
            get { return _own_company_staff_id; }
            set
            {
                if (_own_company_staff_id == value)
                {
                    return;
                }
                _own_company_staff_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 自社担当者CD
        /// </summary>
        public string staff_cd
        {
            get { return _staff_cd; }
            set
            {
                if (_staff_cd == value)
                {
                    return;
                }
                // staff_cd is the field StaffCdValidation reads; own_company_staff_id and
                // staff_name are only stored and notified.
                _staff_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 自社担当者
        /// </summary>
        public string staff_name
        {
            get { return _staff_name; }
            set
            {
                if (_staff_name == value)
                {
                    return;
                }
                _staff_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// データタイプ
        /// </summary>
        public int row_type
        {
            get { return _row_type; }
            set
            {
                // row_type and the result properties that follow are not read by any validator or
                // other method in this class; they are plain bindable storage for a report row.
                if (_row_type == value)
                {
                    return;
                }
                _row_type = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月
        /// </summary>
        public string purchasemonth
        {
            get { return _purchasemonth; }
            set
            {
                // Header texts are kept as strings, and nothing here formats them or derives them
                // from target_ym_from, so each one holds exactly what the caller assigned.
                if (_purchasemonth == value)
                {
                    return;
                }
                _purchasemonth = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月+1
        /// </summary>
        public string purchasemonth1
        {
            get { return _purchasemonth1; }
            set
            {
                if (_purchasemonth1 == value)
                {
                    return;
                }
                _purchasemonth1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月+2
        /// </summary>
        public string purchasemonth2
        {
            get { return _purchasemonth2; }
            set
            {
                if (_purchasemonth2 == value)
                {
                    return;
                }
                _purchasemonth2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月+3
        /// </summary>
        public string purchasemonth3
        {
            get { return _purchasemonth3; }
            set
            {
                if (_purchasemonth3 == value)
                {
                    return;
                }
                _purchasemonth3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月+4
        /// </summary>
        public string purchasemonth4
        {
            get { return _purchasemonth4; }
            set
            {
                if (_purchasemonth4 == value)
                {
                    return;
                }
                _purchasemonth4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月+5
        /// </summary>
        public string purchasemonth5
        {
            get { return _purchasemonth5; }
            set
            {
                if (_purchasemonth5 == value)
                {
                    return;
                }
                _purchasemonth5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月-1
        /// </summary>
        public string purchasemonth6
        {
            get { return _purchasemonth6; }
            set
            {
                if (_purchasemonth6 == value)
                {
                    return;
                }
                _purchasemonth6 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月-2
        /// </summary>
        public string purchasemonth7
        {
            get { return _purchasemonth7; }
            set
            {
                if (_purchasemonth7 == value)
                {
                    return;
                }
                _purchasemonth7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月-3
        /// </summary>
        public string purchasemonth8
        {
            get { return _purchasemonth8; }
            set
            {
                if (_purchasemonth8 == value)
                {
                    return;
                }
                _purchasemonth8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月-4
        /// </summary>
        public string purchasemonth9
        {
            get { return _purchasemonth9; }
            set
            {
                if (_purchasemonth9 == value)
                {
                    return;
                }
                _purchasemonth9 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月-5
        /// </summary>
        public string purchasemonth10
        {
            get { return _purchasemonth10; }
            set
            {
                if (_purchasemonth10 == value)
                {
                    return;
                }
                _purchasemonth10 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入年月-6
        /// </summary>
        public string purchasemonth11
        {
            get { return _purchasemonth11; }
            set
            {
                if (_purchasemonth11 == value)
                {
                    return;
                }
                _purchasemonth11 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 3年間計
        /// </summary>
        public string sum_header
        {
            get { return _sum_header; }
            set
            {
                // Like the month headers, this caption is stored as given and not built from the
                // period.
                if (_sum_header == value)
                {
                    return;
                }
                _sum_header = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 前年同月対比
        /// </summary>
        public string compare_rate_header
        {
            get { return _compare_rate_header; }
            set
            {
                if (_compare_rate_header == value)
                {
                    return;
                }
                _compare_rate_header = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 期間
        /// </summary>
        public string purchase_period
        {
            get { return _purchase_period; }
            set
            {
                if (_purchase_period == value)
                {
                    return;
                }
                _purchase_period = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額
        /// </summary>
        public System.Nullable<decimal> purchase_amount
        {
            get { return _purchase_amount; }
            set
            {
                // Amounts are nullable, and Nullable<decimal> == is false between null and any
                // number, so replacing a missing amount with 0 counts as a change and raises
                // PropertyChanged.
                if (_purchase_amount == value)
                {
                    return;
                }
                _purchase_amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額+1
        /// </summary>
        public System.Nullable<decimal> purchase_amount1
        {
            get { return _purchase_amount1; }
            set
            {
                if (_purchase_amount1 == value)
                {
                    return;
                }
                _purchase_amount1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額+2
        /// </summary>
        public System.Nullable<decimal> purchase_amount2
        {
            get { return _purchase_amount2; }
            set
            {
                if (_purchase_amount2 == value)
                {
                    return;
                }
                _purchase_amount2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額+3
        /// </summary>
        public System.Nullable<decimal> purchase_amount3
        {
            get { return _purchase_amount3; }
            set
            {
                if (_purchase_amount3 == value)
                {
                    return;
                }
                _purchase_amount3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額+4
        /// </summary>
        public System.Nullable<decimal> purchase_amount4
        {
            get { return _purchase_amount4; }
            set
            {
                if (_purchase_amount4 == value)
                {
                    return;
                }
                _purchase_amount4 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額+5
        /// </summary>
        public System.Nullable<decimal> purchase_amount5
        {
            get { return _purchase_amount5; }
            set
            {
                if (_purchase_amount5 == value)
                {
                    return;
                }
                _purchase_amount5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額-1
        /// </summary>
        public System.Nullable<decimal> purchase_amount6
        {
            get { return _purchase_amount6; }
            set
            {
                if (_purchase_amount6 == value)
                {
                    return;
                }
                _purchase_amount6 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額-2
        /// </summary>
        public System.Nullable<decimal> purchase_amount7
        {
            get { return _purchase_amount7; }
            set
            {
                if (_purchase_amount7 == value)
                {
                    return;
                }
                _purchase_amount7 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額-3
        /// </summary>
        public System.Nullable<decimal> purchase_amount8
        {
            get { return _purchase_amount8; }
            set
            {
                if (_purchase_amount8 == value)
                {
                    return;
                }
                _purchase_amount8 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額-4
        /// </summary>
        public System.Nullable<decimal> purchase_amount9
        {
            get { return _purchase_amount9; }
            set
            {
                if (_purchase_amount9 == value)
                {
                    return;
                }
                _purchase_amount9 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額-5
        /// </summary>
        public System.Nullable<decimal> purchase_amount10
        {
            get { return _purchase_amount10; }
            set
            {
                if (_purchase_amount10 == value)
                {
                    return;
                }
                _purchase_amount10 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入金額-6
        /// </summary>
        public System.Nullable<decimal> purchase_amount11
        {
            get { return _purchase_amount11; }
            set
            {
                if (_purchase_amount11 == value)
                {
                    return;
                }
                _purchase_amount11 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 3年間計
        /// </summary>
        public System.Nullable<decimal> sum_purchase_amount
        {
            get { return _sum_purchase_amount; }
            set
            {
                // The three-year total is stored as given; this class does not add up
                // purchase_amount through purchase_amount11 to produce it.
                if (_sum_purchase_amount == value)
                {
                    return;
                }
                _sum_purchase_amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 前年同月比
        /// </summary>
        public string compare_rate
        {
            get { return _compare_rate; }
            set
            {
                // compare_rate is a string, not a number, so any ratio formatting is done by
                // whoever assigns it.
                if (_compare_rate == value)
                {
                    return;
                }
                _compare_rate = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// 登録時のValidation
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // Runs every validator again on each call and is true only when RegistValid returns an
            // empty list, that is, when all five checks passed.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録時のValidation
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Each validator returns exactly one string, either a message or string.Empty, so the
            // list starts with five entries in the order start, end, supplier, staff, department,
            // and the surviving messages keep that order.
            List<string> result = new List<string>
            {
                TargetYmFromValidation(),
                TargetYmToValidation(),
                SupplierCdValidation(),
                StaffCdValidation(),
                DepartmentCdValidation(),
            };
            // Drops the passing entries; any non-empty string left counts as an error, so
            // IsRegistValid relies on validators returning string.Empty rather than null on
            // success.
            result.RemoveAll(s => s == string.Empty);
            return result;
        }

        /// <summary>
        /// 期間開始のValidation
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            string columnCaption = "期間開始";

            //必須チェック
            if (string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
            {
                // Reached when target_ym_from is null: Nullable<DateTime>.ToString() returns an
                // empty string for a missing value, so the whitespace test above acts as the null
                // check.
                return GetErrorMessage(MessageError.E0001, columnCaption);
            }

            //有効な日付チェック
            System.DateTime date;
            // The value is already a DateTime, so this parses its current-culture text form back
            // rather than raw user input; the parsed date itself is not used afterwards.
            if (!System.DateTime.TryParse(this.target_ym_from.ToString(), out date))
            {
                return GetErrorMessage(MessageError.E0038, columnCaption, "日付");
            }
            // A present, parseable start date passes here; its relation to the end date is judged
            // only in TargetYmToValidation.
            return string.Empty;
        }

        /// <summary>
        /// 期間終了のValidation
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            string columnCaption = "期間終了";

            //必須チェック
            if (string.IsNullOrWhiteSpace(this.target_ym_to.ToString()))
            {
                // Same null-through-ToString check as the start date; the end date is required
                // whatever the start holds.
                return GetErrorMessage(MessageError.E0001, columnCaption);
            }

            //有効な日付チェック
            System.DateTime date;
            if (!System.DateTime.TryParse(this.target_ym_to.ToString(), out date))
            {
                return GetErrorMessage(MessageError.E0038, columnCaption, "日付");
            }

            // The comparisons below read .Value on both dates, and this guard ensures the start is
            // present. When the start is null, the order and span rules are skipped and only the
            // start field shows its required error.
            if (!string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
            {
                //上限日以下をチェック
                if (this.target_ym_to.Value < this.target_ym_from.Value)
                {
                    // Returned when the end is strictly earlier than the start; equal dates pass.
                    return GetErrorMessage(MessageError.E0031);
                }
                date = this.target_ym_from.Value;
                // Span rule: the end must be earlier than exactly one year after the start. With a
                // start in month M of year Y, an end in month M of year Y+1 equals
                // start.AddYears(1) and is rejected, while month M-1 of year Y+1 passes. AddYears
                // moves February 29 to February 28 in a non-leap year.
                if (date.AddYears(1) <= this.target_ym_to.Value)
                {
                    // The message is built from the end-date caption and the end year-month
                    // wording passed as arguments.
                    return GetErrorMessage(MessageError.E0098, columnCaption, "終了年月");
                }
            }

            // Reached when both dates are present, in order and less than a year apart, or when
            // the start is missing.
            return string.Empty;
        }

        /// <summary>
        /// 仕入先CDのValidation
        /// </summary>
        /// <returns></returns>
        private string SupplierCdValidation()
        {
            string columnCaption = "仕入先";

            //必須チェック
            if (this.aggregate_unit_supplier && string.IsNullOrWhiteSpace(this.supplier_cd))
            {
                // The supplier code is required only while aggregation by supplier is selected;
                // null, empty or whitespace-only text counts as missing, and with the flag off any
                // code value passes.
                return GetErrorMessage(MessageError.E0001, columnCaption);
            }
            return string.Empty;
        }

        /// <summary>
        /// 自社担当者CDのValidation
        /// </summary>
        /// <returns></returns>
        private string StaffCdValidation()
        {
            string columnCaption = "自社担当者";

            //必須チェック
            if (this.aggregate_unit_staff && string.IsNullOrWhiteSpace(this.staff_cd))
            {
                // Same rule for the staff code, tied to aggregate_unit_staff.
                return GetErrorMessage(MessageError.E0001, columnCaption);
            }
            return string.Empty;
        }

        /// <summary>
        /// 部門CDのValidation
        /// </summary>
        /// <returns></returns>
        private string DepartmentCdValidation()
        {
            string columnCaption = "部門";

            //必須チェック
            if (this.aggregate_unit_department && string.IsNullOrWhiteSpace(this.department_cd))
            {
                // Same rule for the department code, tied to aggregate_unit_department.
                return GetErrorMessage(MessageError.E0001, columnCaption);
            }
            return string.Empty;
        }
    }
}

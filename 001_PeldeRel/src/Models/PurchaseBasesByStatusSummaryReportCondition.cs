/*
 * Holds a report's search conditions and its result columns, and validates the conditions through
 * IDataErrorInfo. The conditions are a period, three aggregation-unit flags with their codes, and
 * category ids; the columns are eleven monthly headings and amounts kept as text. Each setter
 * stores its value and raises PropertyChanged through Livet's NotificationObject, and most setters
 * skip unchanged values. The period setters also raise for the other end, and the flag setters
 * raise for their code, so the view asks the indexer again for the related field. The indexer and
 * RegistValid call the same private checks, so an inline message and the pre-search message are
 * the same.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Livet;
using System.ComponentModel;
using PeldeRel.Helpers;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    /// <summary>
    /// The JsonIgnore marks on Error and the indexer keep the validation members out of any
    /// Newtonsoft.Json serialization of this object, so only the condition and column properties
    /// are written.
    /// </summary>
    public class PurchaseBasesByStatusSummaryReportCondition : NotificationObject,IDataErrorInfo
    {
        #region IDataErrorInfoインターフェース
        /// <summary>
        /// Error always returns string.Empty, so no object-level message is ever reported; every
        /// message comes from the per-property indexer that follows.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// 各プロパティでエラーが起こった際のメッセージを取得
        /// </summary>
        /// <param name="columnName">プロパティ名</param>
        /// <returns>エラーメッセージ</returns>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // result stays null for any property name without a case below, which WPF binding
                // treats as no error. Only target_ym_from, target_ym_to and supplier_cd are
                // checked here.
                string result = null;
                //検索条件：期間（開始）テキストボックス
                switch (columnName)
                {
                    case nameof(target_ym_from):
                        result = this.TargetYmFromValidation();
                        break;

                    //検索条件：期間（終了）テキストボックス
                    case nameof(target_ym_to):
                        result = this.TargetYmToValidation();
                        break;
                    //検索条件：おもて側集計単位テキストボックス(仕入先)　
                    case nameof(supplier_cd):
                        // supplier_cd is required only while aggregate_unit_supplier is true, so
                        // this case returns string.Empty whenever that flag is false.
                        result = this.SupplierCdValidation();
                        break;
                }

                return result;
            }
        }

        #endregion
        #region 照会条件

        /// <summary>
        /// 期間(From)
        /// </summary>
        public DateTime? target_ym_from
        {
            get
            {
                return _target_ym_from;
            }

            set
            {
                // The guard returns before any event is raised, so assigning the same date again
                // notifies nothing; DateTime? equality treats null and null as equal, and a value
                // and null as unequal.
                if (_target_ym_from == value)
                    return;

                _target_ym_from = value;
                this.RaisePropertyChanged();
                // Raising target_ym_to as well makes the view ask the indexer about the end date
                // again. The end-date check compares against this start month, so a
                // reversed-period or too-long-period error shows or clears as soon as the start
                // changes.
                this.RaisePropertyChanged(nameof(target_ym_to));
            }
        }
        /// <summary>
        /// 期間(From)
        /// </summary>
        private DateTime? _target_ym_from = null;

        /// <summary>
        /// 期間(To)
        /// </summary>
        public DateTime? target_ym_to
        {
            get
            {
                return _target_ym_to;
            }

            set
            {
                if (_target_ym_to == value)
                    return;

                _target_ym_to = value;
                this.RaisePropertyChanged();
                // Raising target_ym_from as well refreshes the start date's error display together
                // with the end date's; the range checks themselves live only in
                // TargetYmToValidation.
                this.RaisePropertyChanged(nameof(target_ym_from));
            }
        }
        /// <summary>
        /// 期間(To)
        /// </summary>
        private DateTime? _target_ym_to = null;

        /// <summary>
        /// おもて側集計単位(仕入先)
        /// </summary>
        public bool aggregate_unit_supplier
        {
            get
            {
                return _aggregate_unit_supplier;
            }

            set
            {
                // There is no equality guard here, so every assignment writes the field and raises
                // both notifications, even when the value is unchanged.
                _aggregate_unit_supplier = value;
                // Only true selects a unit; assigning false leaves _aggregate_unit at its previous
                // value. The field is written directly, not through the aggregate_unit setter, so
                // no PropertyChanged is raised for aggregate_unit.
                if (value)
                {
                    _aggregate_unit = ViewModels.J_3_3ViewModel.enum_aggregate_unit.Supplier;
                }
                this.RaisePropertyChanged();
                // Raising supplier_cd makes the view run SupplierCdValidation again, so the
                // required-input error appears when this flag turns on and clears when it turns
                // off.
                this.RaisePropertyChanged(nameof(supplier_cd));
            }
        }
        /// <summary>
        /// おもて側集計単位(仕入先)
        /// </summary>
        private bool _aggregate_unit_supplier;

        /// <summary>
        /// 仕入先
        /// </summary>
        public string supplier_cd
        {
            get
            {
                return _supplier_cd;
            }

            set
            {
                if (_supplier_cd == value)
                    return;

                _supplier_cd = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 仕入先
        /// </summary>
        private string _supplier_cd;
        /// <summary>
        /// おもて側集計単位(部門)
        /// </summary>
        public bool aggregate_unit_department
        {
            get
            {
                return _aggregate_unit_department;
            }

            set
            {
                // Same pattern as aggregate_unit_supplier: there is no equality guard, and only
                // true changes the shared _aggregate_unit, here to Department.
                _aggregate_unit_department = value;
                if (value)
                {
                    // If several flags are set to true one after another, _aggregate_unit follows
                    // the last one, and the earlier flags stay true unless something sets them to
                    // false.
                    _aggregate_unit = ViewModels.J_3_3ViewModel.enum_aggregate_unit.Department;
                }
                this.RaisePropertyChanged();
                // Raising department_cd makes bindings read the department code again whenever
                // this flag is assigned.
                this.RaisePropertyChanged(nameof(department_cd));
            }
        }
        /// <summary>
        /// おもて側集計単位(部門)
        /// </summary>
        private bool _aggregate_unit_department = false;
        /// <summary>
        /// 部門
        /// </summary>
        public string department_cd
        {
            get
            {
                return _department_cd;
            }

            set
            {
                if (_department_cd == value)
                    return;

                _department_cd = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 部門
        /// </summary>
        private string _department_cd;

        /// <summary>
        /// おもて側集計単位(自社担当者)
        /// </summary>
        public bool aggregate_unit_own_company_staff
        {
            get
            {
                return _aggregate_unit_own_company_staff;
            }

            set
            {
                // Same pattern again: there is no equality guard, and only true changes
                // _aggregate_unit, here to Staff.
                _aggregate_unit_own_company_staff = value;
                if (value)
                {
                    _aggregate_unit = ViewModels.J_3_3ViewModel.enum_aggregate_unit.Staff;
                }
                this.RaisePropertyChanged();
                // Raising own_company_staff_cd makes bindings read the staff code again whenever
                // this flag is assigned.
                this.RaisePropertyChanged(nameof(own_company_staff_cd));
            }
        }
        /// <summary>
        /// おもて側集計単位(自社担当者)
        /// </summary>
        private bool _aggregate_unit_own_company_staff = false;

        /// <summary>
        /// 自社担当者
        /// </summary>
        public string own_company_staff_cd
        {
            get
            {
                return _own_company_staff_cd;
            }

            set
            {
                if (_own_company_staff_cd == value)
                    return;

                _own_company_staff_cd = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 自社担当者
        /// </summary>
        private string _own_company_staff_cd;

        /// <summary>
        /// 集計単位
        /// </summary>
        public ViewModels.J_3_3ViewModel.enum_aggregate_unit aggregate_unit
        {
            get
            {
                return _aggregate_unit;
            }

            set
            {
                // Assigning the unit here does not update the three boolean flags. The flags set
                // the unit, but the unit never sets the flags.
                if (_aggregate_unit == value)
                    return;

                _aggregate_unit = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 集計単位
        /// </summary>
        ViewModels.J_3_3ViewModel.enum_aggregate_unit _aggregate_unit;

        /// <summary>
        /// 仕入先おもて側集計項目区分
        /// </summary>
        public int? aggregate_type1_id
        {
            get
            {
                return _aggregate_type1_id;
            }

            set
            {
                // aggregate_type1_id through aggregate_type4_id are separate nullable ids, null by
                // default; nothing in this class links them to the aggregate_type1 through
                // aggregate_type4 objects at the end of the class.
                if (_aggregate_type1_id == value)
                    return;

                _aggregate_type1_id = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        ///  仕入先おもて側集計項目区分
        /// </summary>
        private int? _aggregate_type1_id = null;

        /// <summary>
        /// 仕入先おもて側集計項目区分
        /// </summary>
        public int? aggregate_type2_id
        {
            get
            {
                return _aggregate_type2_id;
            }

            set
            {
                if (_aggregate_type2_id == value)
                    return;

                _aggregate_type2_id = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 仕入先おもて側集計項目区分
        /// </summary>
        private int? _aggregate_type2_id = null;

        /// <summary>
        /// 仕入先おもて側集計項目区分
        /// </summary>
        public int? aggregate_type3_id
        {
            get
            {
                return _aggregate_type3_id;
            }

            set
            {
                if (_aggregate_type3_id == value)
                    return;

                _aggregate_type3_id = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 仕入先おもて側集計項目区分
        /// </summary>
        private int? _aggregate_type3_id = null;

        /// <summary>
        /// 仕入先おもて側集計項目区分
        /// </summary>
        public int? aggregate_type4_id
        {
            get
            {
                return _aggregate_type4_id;
            }

            set
            {
                if (_aggregate_type4_id == value)
                    return;

                _aggregate_type4_id = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 仕入先おもて側集計項目区分
        /// </summary>
        private int? _aggregate_type4_id = null;

        /// <summary>
        /// 行種別
        /// </summary>
        public int row_type
        {
            get
            {
                return _row_type;
            }

            set
            {
                // row_type and row_order start at 0 and are not validated anywhere in this class.
                if (_row_type == value)
                    return;

                _row_type = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 行種別
        /// </summary>
        private int _row_type = 0;

        /// <summary>
        /// 行順
        /// </summary>
        public int row_order
        {
            get
            {
                return _row_order;
            }

            set
            {
                if (_row_order == value)
                    return;

                _row_order = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 行順
        /// </summary>
        private int _row_order = 0;

        /// <summary>
        /// 支払予定年月
        /// </summary>
        public string month
        {
            get
            {
                return _month;
            }

            set
            {
                // month and month1 through month11 are headings kept as text. month1 is the
                // current month and each later one is a further month ahead, eleven columns in
                // all, paired by number with status_amount1 through status_amount11.
                if (_month == value)
                    return;

                _month = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月
        /// </summary>
        private string _month;

        /// <summary>
        /// 支払予定年月（当月）
        /// </summary>
        public string month1
        {
            get
            {
                return _month1;
            }

            set
            {
                // string == compares ordinally, so any difference in the text, even in case or
                // spacing, counts as a change and raises PropertyChanged.
                if (_month1 == value)
                    return;

                _month1 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（当月）
        /// </summary>
        private string _month1;

        /// <summary>
        /// 支払予定年月（1ヶ月後）
        /// </summary>
        public string month2
        {
            get
            {
                return _month2;
            }

            set
            {
                if (_month2 == value)
                    return;

                _month2 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（1か月後）
        /// </summary>
        private string _month2;

        /// <summary>
        /// 支払予定年月（2か月後）
        /// </summary>
        public string month3
        {
            get
            {
                return _month3;
            }

            set
            {
                if (_month3 == value)
                    return;

                _month3 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（2か月後）
        /// </summary>
        private string _month3;

        /// <summary>
        /// 支払予定年月（3か月後）
        /// </summary>
        public string month4
        {
            get
            {
                return _month4;
            }

            set
            {
                if (_month4 == value)
                    return;

                _month4 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（3か月後）
        /// </summary>
        private string _month4;

        /// <summary>
        /// 支払予定年月（4か月後）
        /// </summary>
        public string month5
        {
            get
            {
                return _month5;
            }

            set
            {
                if (_month5 == value)
                    return;

                _month5 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（4か月後）
        /// </summary>
        private string _month5;

        /// <summary>
        /// 支払予定年月（5か月後）
        /// </summary>
        public string month6
        {
            get
            {
                return _month6;
            }

            set
            {
                if (_month6 == value)
                    return;

                _month6 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（5か月後）
        /// </summary>
        private string _month6;

        /// <summary>
        /// 支払予定年月（6か月後）
        /// </summary>
        public string month7
        {
            get
            {
                return _month7;
            }

            set
            {
                if (_month7 == value)
                    return;

                _month7 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（6か月後）
        /// </summary>
        private string _month7;

        /// <summary>
        /// 支払予定年月（7か月後）
        /// </summary>
        public string month8
        {
            get
            {
                return _month8;
            }

            set
            {
                if (_month8 == value)
                    return;

                _month8 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（7か月後）
        /// </summary>
        private string _month8;

        /// <summary>
        /// 支払予定年月（8か月後）
        /// </summary>
        public string month9
        {
            get
            {
                return _month9;
            }

            set
            {
                if (_month9 == value)
                    return;

                _month9 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（8か月後）
        /// </summary>
        private string _month9;

        /// <summary>
        /// 支払予定年月（9か月後）
        /// </summary>
        public string month10
        {
            get
            {
                return _month10;
            }

            set
            {
                if (_month10 == value)
                    return;

                _month10 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（9か月後）
        /// </summary>
        private string _month10;

        /// <summary>
        /// 支払予定年月（10か月後）
        /// </summary>
        public string month11
        {
            get
            {
                return _month11;
            }

            set
            {
                if (_month11 == value)
                    return;

                _month11 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定年月（10か月後）
        /// </summary>
        private string _month11;

        /// <summary>
        /// 期間合計見出し
        /// </summary>
        public string sum_header
        {
            get
            {
                return _sum_header;
            }

            set
            {
                // Stored as given; nothing in this class builds this heading from the month
                // values.
                if (_sum_header == value)
                    return;

                _sum_header = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 期間合計見出し
        /// </summary>
        private string _sum_header;

        /// <summary>
        /// ソート条件
        /// </summary>
        public string sort_condition
        {
            get
            {
                return _sort_condition;
            }

            set
            {
                // Free text that none of the validation methods below look at.
                if (_sort_condition == value)
                    return;

                _sort_condition = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ソート条件
        /// </summary>
        private string _sort_condition;

        /// <summary>
        /// ステータス
        /// </summary>
        public string status
        {
            get
            {
                return _status;
            }

            set
            {
                // Stored as given with no validation; like the other text columns, an assignment
                // equal to the current text raises nothing.
                if (_status == value)
                    return;

                _status = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ステータス
        /// </summary>
        private string _status;

        /// <summary>
        /// 支払予定金額
        /// </summary>
        public string status_amount
        {
            get
            {
                return _status_amount;
            }

            set
            {
                // Amounts are held as strings, so the equality guard compares text: assigning
                // "1000" after "1,000" counts as a change and raises PropertyChanged, although the
                // number is the same.
                if (_status_amount == value)
                    return;

                _status_amount = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額
        /// </summary>
        private string _status_amount;

        /// <summary>
        /// 支払予定金額（当月）
        /// </summary>
        public string status_amount1
        {
            get
            {
                return _status_amount1;
            }

            set
            {
                if (_status_amount1 == value)
                    return;

                _status_amount1 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（当月）
        /// </summary>
        private string _status_amount1;

        /// <summary>
        /// 支払予定金額（1ヶ月後）
        /// </summary>
        public string status_amount2
        {
            get
            {
                return _status_amount2;
            }

            set
            {
                if (_status_amount2 == value)
                    return;

                _status_amount2 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（1ヶ月後）
        /// </summary>
        private string _status_amount2;

        /// <summary>
        /// 支払予定金額（2ヶ月後）
        /// </summary>
        public string status_amount3
        {
            get
            {
                return _status_amount3;
            }

            set
            {
                if (_status_amount3 == value)
                    return;

                _status_amount3 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（2ヶ月後）
        /// </summary>
        private string _status_amount3;

        /// <summary>
        /// 支払予定金額（3ヶ月後）
        /// </summary>
        public string status_amount4
        {
            get
            {
                return _status_amount4;
            }

            set
            {
                if (_status_amount4 == value)
                    return;

                _status_amount4 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（3ヶ月後）
        /// </summary>
        private string _status_amount4;

        /// <summary>
        /// 支払予定金額（4ヶ月後）
        /// </summary>
        public string status_amount5
        {
            get
            {
                return _status_amount5;
            }

            set
            {
                if (_status_amount5 == value)
                    return;

                _status_amount5 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（4ヶ月後）
        /// </summary>
        private string _status_amount5;

        /// <summary>
        /// 支払予定金額（5ヶ月後）
        /// </summary>
        public string status_amount6
        {
            get
            {
                return _status_amount6;
            }

            set
            {
                if (_status_amount6 == value)
                    return;

                _status_amount6 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（5ヶ月後）
        /// </summary>
        private string _status_amount6;

        /// <summary>
        /// 支払予定金額（6ヶ月後）
        /// </summary>
        public string status_amount7
        {
            get
            {
                return _status_amount7;
            }

            set
            {
                if (_status_amount7 == value)
                    return;

                _status_amount7 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（6ヶ月後）
        /// </summary>
        private string _status_amount7;

        /// <summary>
        /// 支払予定金額（7ヶ月後）
        /// </summary>
        public string status_amount8
        {
            get
            {
                return _status_amount8;
            }

            set
            {
                if (_status_amount8 == value)
                    return;

                _status_amount8 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（7ヶ月後）
        /// </summary>
        private string _status_amount8;

        /// <summary>
        /// 支払予定金額（8ヶ月後）
        /// </summary>
        public string status_amount9
        {
            get
            {
                return _status_amount9;
            }

            set
            {
                if (_status_amount9 == value)
                    return;

                _status_amount9 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（8ヶ月後）
        /// </summary>
        private string _status_amount9;

        /// <summary>
        /// 支払予定金額（9ヶ月後）
        /// </summary>
        public string status_amount10
        {
            get
            {
                return _status_amount10;
            }

            set
            {
                if (_status_amount10 == value)
                    return;

                _status_amount10 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（9ヶ月後）
        /// </summary>
        private string _status_amount10;

        /// <summary>
        /// 支払予定金額（10ヶ月後）
        /// </summary>
        public string status_amount11
        {
            get
            {
                return _status_amount11;
            }

            set
            {
                if (_status_amount11 == value)
                    return;

                _status_amount11 = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払予定金額（10ヶ月後）
        /// </summary>
        private string _status_amount11;

        /// <summary>
        /// 期間合計
        /// </summary>
        public string sum_status_amount
        {
            get
            {
                return _sum_status_amount;
            }

            set
            {
                // Stored as given; nothing in this class adds status_amount1 through
                // status_amount11 into this total.
                if (_sum_status_amount == value)
                    return;

                _sum_status_amount = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 期間合計
        /// </summary>
        private string _sum_status_amount;

        #endregion 照会条件
        #region バリデーション

        /// <summary>
        /// 登録前バリデーション
        /// </summary>
        /// <returns>エラー有無</returns>
        public bool IsRegistValid()
        {
            // Runs every check in RegistValid again and returns true only when none of them
            // produced a message.
            return this.RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録前バリデーション
        /// </summary>
        /// <returns>エラーフィールドリスト</returns>
        public List<string> RegistValid()
        {
            // Each check returns string.Empty when its field passes, so the list always starts
            // with three entries, one per check, in the order the fields appear on screen.
            var listResult = new List<string>()
            {
                //検索条件：期間（開始）テキストボックス
                this.TargetYmFromValidation(),
                //検索条件：期間（終了）テキストボックス
                this.TargetYmToValidation(),
                //検索条件：おもて側集計単位テキストボックス(仕入先)
                this.SupplierCdValidation()
            };

            // Removing the string.Empty entries leaves only real messages. For example, with the
            // start date unset, an end date set, and the supplier flag on with no code, three
            // messages remain: start required, period too long, and supplier required.
            listResult.RemoveAll(s => s == string.Empty);

            return listResult;
        }

        /// <summary>
        /// 検索条件：期間（開始）テキストボックスのバリデーション
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            string strItemName = "期間開始";

            // A null DateTime? becomes an empty string through ToString, so an unset start date
            // fails here with the required-input message E0001.
            if (string.IsNullOrWhiteSpace(target_ym_from.ToString()))
            {
                //E0001：必須入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, strItemName);
            }

            //日付型変換
            DateTime convDateTime_from;
            // Past the null check the value is a real DateTime, so this parses its own text form
            // in the current culture; a failure returns the date-format message E0038 with the
            // item name.
            if (!DateTime.TryParse(this.target_ym_from.ToString(), out convDateTime_from))
            {
                //E0038：日付型チェック
                return ShowMessage.GetErrorMessage(MessageError.E0038, strItemName, "日付");
            }

            // An empty string means no error; RegistValid relies on this when it drops passing
            // checks.
            return string.Empty;
        }
        /// <summary>
        /// 検索条件：期間（終了）テキストボックスのバリデーション
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            // Checks run in this order: required, format, reversal, length. The first failure
            // returns its message, so each call gives at most one message.
            string strItemName = "期間終了";

            //必須チェック
            if (string.IsNullOrWhiteSpace(target_ym_to.ToString()))
            {
                //E0001：必須入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, strItemName);
            }
            //日付型変換(To)
            DateTime convDateTime_to;
            // As with the start date, a null end becomes an empty string and is caught by the
            // required check above, so this parse only sees the text of a real DateTime.
            if (!DateTime.TryParse(target_ym_to.ToString(), out convDateTime_to))
            {
                //E0038：日付型チェック	
                return ShowMessage.GetErrorMessage(MessageError.E0038, strItemName, "日付");
            }

            //日付型変換(From)
            DateTime convDateTime_from;
            // The parse result is ignored. With target_ym_from null, TryParse fails and leaves
            // convDateTime_from at DateTime.MinValue. Both dates are then moved to the first of
            // their month by formatting them as yyyy/MM and appending /01, so the day never
            // affects the comparisons below.
            DateTime.TryParse(this.target_ym_from.ToString(), out convDateTime_from);

            //Fromの日付をDateTime型へ変換
            convDateTime_from = DateTime.Parse(convDateTime_from.ToString("yyyy/MM")+"/01");

            //Toの日付をDateTime型へ変換
            convDateTime_to = DateTime.Parse(convDateTime_to.ToString("yyyy/MM") + "/01");



            //検索条件（期間）From-To逆転チェック
            if (convDateTime_to < convDateTime_from)
            {
                //E0031：From/To逆転エラー
                return ShowMessage.GetErrorMessage(MessageError.E0031);
            }

            //1年以内の期間を有効とする
            if (convDateTime_from.AddYears(1) <= convDateTime_to)
            {
                //1年以上を指定した場合
                return ShowMessage.GetErrorMessage(MessageError.E0098, strItemName, "期間");
            }

            // Passing means To's month is not before From's month and is less than one year after
            // it. Example: From in April and To in March of the next year are eleven months apart,
            // and April plus one year is later than March, so this passes. To in April of the next
            // year equals From plus one year and fails with E0098. Same-month dates pass even when
            // To's day is earlier. With From unset, From is January of year 1, one year later is
            // January of year 2, and any real To fails with E0098.
            return string.Empty;
        }

        /// <summary>
        /// おもて側集計単位テキストボックス(仕入先)のバリデーション
        /// </summary>
        /// <returns></returns>
        private string SupplierCdValidation()
        {
            string strItemName = "仕入先";

            // The code is required only while the supplier flag is on; with the flag off, any
            // value passes, including null or blank.
            if (this.aggregate_unit_supplier && string.IsNullOrWhiteSpace(this.supplier_cd))
            {
                //E0001：必須入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, strItemName);
            }

            // string.Empty here lets RegistValid drop this check when the flag is off or a code is
            // present.
            return string.Empty;
        }
        /// <summary>
        /// おもて側集計単位テキストボックス(部門)のバリデーション
        /// </summary>
        /// <returns></returns>
        private string DepartmentCdValidation()
        {
            string strItemName = "部門";

            if (this.aggregate_unit_department && string.IsNullOrWhiteSpace(this.department_cd))
            {
                //E0001：必須入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, strItemName);
            }

            return string.Empty;
        }
        /// <summary>
        /// おもて側集計単位テキストボックス(自社担当者)のバリデーション
        /// </summary>
        /// <returns></returns>
        private string StaffCdValidation()
        {
            string strItemName = "担当者";

            if (this.aggregate_unit_own_company_staff && string.IsNullOrWhiteSpace(this.own_company_staff_cd))
            {
                //E0001：必須入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, strItemName);
            }

            return string.Empty;
        }
        #endregion
        #region NewLine
        /// <summary>
        /// AC840_仕入先マスター
        /// </summary>
        public m_suppliers m_suppliers { get; set; } = new m_suppliers();
        /// <summary>
        /// Each master object starts as a new empty instance, not null, so code reading its members
        /// before any assignment gets default values instead of a NullReferenceException.
        /// </summary>
        public m_departments m_departments { get; set; } = new m_departments();
        public m_own_company_staffs m_own_company_staffs { get; set; } = new m_own_company_staffs();

        /// <summary>
        /// aggregate_type1 through aggregate_type4 are four separate m_category_names instances,
        /// each starting empty, and are kept apart from the nullable aggregate_typeN_id values
        /// above.
        /// </summary>
        public m_category_names aggregate_type1 { get; set; } = new m_category_names();
        public m_category_names aggregate_type2 { get; set; } = new m_category_names();
        public m_category_names aggregate_type3 { get; set; } = new m_category_names();
        public m_category_names aggregate_type4 { get; set; } = new m_category_names();
        #endregion
    }
}

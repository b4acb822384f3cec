/*
 * Carries the conditions for the daily sales report preview and the values of one report row, and
 * validates the conditions for WPF binding through IDataErrorInfo. Two groups of radio-style
 * boolean flags, one for the gross profit basis and one for the aggregation unit, each write an
 * enum value from J_4_2_1ViewModel when set to true. The aggregation flags also re-announce their
 * matching code property, so the view re-checks that code's error. The per-property indexer and
 * RegistValid share four private checks; RegistValid gathers the messages that are not empty, and
 * IsRegistValid is true only when none remain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.ViewModels;
using Livet;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// J_4_2_1日別売上レポートプレビュー画面の帳票条件情報クラス
    /// </summary>
    public class SalesDailyReportCondition : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// Always empty, so no object-level error is reported; JsonIgnore keeps this and the
        /// indexer out of the serialized conditions.
        /// </summary>
        [JsonIgnore]
        public string Error => string.Empty;

        /// <summary>
        /// 入力エラーチェック（J_4_2_1日別売上レポートプレビュー画面）
        /// </summary>
        /// <param name="columnName">プロパティ</param>
        /// <returns>エラーメッセージ</returns>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Starts as null, which a property with no case below returns; a listed property
                // whose check passes returns string.Empty instead, and WPF treats both as no
                // error.
                string error = default;
                switch (columnName)
                {
                    // 対象年月日
                    case nameof(target_ymd_from):
                        error = this.TargetYmdFromValidation();
                        break;
                    // 得意先コード
                    case nameof(supplier_cd):
                        error = this.SupplierCdValidation();
                        break;
                    // 部門コード
                    case nameof(department_cd):
                        error = this.DepartmentCdValidation();
                        break;
                    // 担当者コード
                    case nameof(staff_cd):
                        error = this.StaffCdValidation();
                        break;
                    default:
                        break;
                }

                return error;
            }
        }

        #region プロパティ
        
        #region 対象日

        /// <summary>
        /// Null means no date has been chosen; TargetYmdFromValidation reports that as a
        /// required-field error.
        /// </summary>
        private DateTime? _target_ymd_from = null;

        /// <summary>
        /// 対象年月日
        /// </summary>
        public DateTime? target_ymd_from
        {
            get { return _target_ymd_from; }
            set
            {
                if (_target_ymd_from == value) return;
                _target_ymd_from = value;
                RaisePropertyChanged();
            }
        }

        #endregion 対象年月日

        #region 粗利計算

        private bool _gross_profit_calc_projectslipcost = false;

        /// <summary>
        /// 粗利計算 工事伝票原価
        /// </summary>
        public bool gross_profit_calc_project_slip_cost
        {
            get
            {
                return _gross_profit_calc_projectslipcost;
            }
            set
            {
                // There is no equality guard, so every assignment raises PropertyChanged. True
                // selects ProjectSlipCost through the gross_profit_calc property, which raises
                // that property's notification as well. False changes only this flag, so the flag
                // most recently set to true decides the basis.
                _gross_profit_calc_projectslipcost = value;
                if (value == true)
                {
                    gross_profit_calc = J_4_2_1ViewModel.enum_gross_profit_calc.ProjectSlipCost;
                }
                RaisePropertyChanged();
            }
        }

        private bool _gross_profit_calc_purchase_cost = false;

        /// <summary>
        /// 粗利計算 仕入価格
        /// </summary>
        public bool gross_profit_calc_purchase_cost
        {
            get
            {
                return _gross_profit_calc_purchase_cost;
            }
            set
            {
                // Same pattern as the project slip flag: true selects PurchaseCost, and false
                // leaves gross_profit_calc unchanged.
                _gross_profit_calc_purchase_cost = value;
                if (value == true)
                {
                    gross_profit_calc = J_4_2_1ViewModel.enum_gross_profit_calc.PurchaseCost;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Holds the enum's default value until one of the two gross profit flags is set to true.
        /// </summary>
        private J_4_2_1ViewModel.enum_gross_profit_calc _gross_profit_calc = default;

        /// <summary>
        /// 粗利計算
        /// </summary>
        public J_4_2_1ViewModel.enum_gross_profit_calc gross_profit_calc
        {
            get { return _gross_profit_calc; }
            set
            {
                if (_gross_profit_calc == value) return;
                _gross_profit_calc = value;
                RaisePropertyChanged();
            }
        }

        #endregion 粗利計算

        #region 集計単位

        private bool _aggregate_unit_all = false;

        /// <summary>
        /// 全社
        /// </summary>
        public bool aggregate_unit_all
        {
            get
            {
                return _aggregate_unit_all;
            }
            set
            {
                // Assigns _aggregate_unit directly, so no notification for aggregate_unit is
                // raised here; clearing this flag leaves the previously chosen unit in place.
                _aggregate_unit_all = value;
                if (value == true)
                {
                    this._aggregate_unit = J_4_2_1ViewModel.enum_aggregate_unit.OwnCompany;
                }
                RaisePropertyChanged();
            }
        }

        private bool _aggregate_unit_supplier = false;

        /// <summary>
        /// 得意先別
        /// </summary>
        public bool aggregate_unit_supplier
        {
            get
            {
                return _aggregate_unit_supplier;
            }
            set
            {
                _aggregate_unit_supplier = value;
                if (value == true)
                {
                    this._aggregate_unit = J_4_2_1ViewModel.enum_aggregate_unit.Customer;
                }
                RaisePropertyChanged();
                // Re-announces supplier_cd so a bound view queries the indexer again, and its
                // required-code error appears or clears as this flag changes.
                RaisePropertyChanged(nameof(supplier_cd));
            }
        }

        private bool _aggregate_unit_department = false;

        /// <summary>
        /// 部門別
        /// </summary>
        public bool aggregate_unit_department
        {
            get
            {
                return _aggregate_unit_department;
            }
            set
            {
                _aggregate_unit_department = value;
                if (value == true)
                {
                    this._aggregate_unit = J_4_2_1ViewModel.enum_aggregate_unit.Department;
                }
                RaisePropertyChanged();
                // Re-announces department_cd so its error display follows this flag, which
                // DepartmentCdValidation reads.
                RaisePropertyChanged(nameof(department_cd));
            }
        }

        private bool _aggregate_unit_staff = false;

        /// <summary>
        /// 担当別
        /// </summary>
        public bool aggregate_unit_staff
        {
            get
            {
                return _aggregate_unit_staff;
            }
            set
            {
                _aggregate_unit_staff = value;
                if (value == true)
                {
                    this._aggregate_unit = J_4_2_1ViewModel.enum_aggregate_unit.OwnCompanyStaff;
                }
                RaisePropertyChanged();
                // Re-announces staff_cd so its error display follows this flag, which
                // StaffCdValidation reads.
                RaisePropertyChanged(nameof(staff_cd));
            }
        }

        /// <summary>
        /// Holds the default enum value until an aggregation flag is set to true. The flags write
        /// this field directly, and only assignments through the aggregate_unit property raise its
        /// notification.
        /// </summary>
        private J_4_2_1ViewModel.enum_aggregate_unit _aggregate_unit = default;

        /// <summary>
        /// 集計単位
        /// </summary>
        public J_4_2_1ViewModel.enum_aggregate_unit aggregate_unit
        {
            get { return _aggregate_unit; }
            set
            {
                if (_aggregate_unit == value) return;
                _aggregate_unit = value;
                RaisePropertyChanged();
            }
        }

        #endregion 集計単位

        #region 帳票抽出条件

        #region 部門

        private int? _department_id = null;

        /// <summary>
        /// 部門ID
        /// </summary>
        public int? department_id
        {
            get { return _department_id; }
            set
            {
                if (_department_id == value) return;
                _department_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Required only while aggregate_unit_department is true; text that is only whitespace
        /// counts as missing.
        /// </summary>
        private string _department_cd = null;

        /// <summary>
        /// 部門コード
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

        private string _department_name = null;

        /// <summary>
        /// 部門名
        /// </summary>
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

        #endregion 部門

        #region 担当者

        private int? _own_company_staff_id = null;

        /// <summary>
        /// 自社：担当者ID
        /// </summary>
        public int? own_company_staff_id
        {
            get { return _own_company_staff_id; }
            set
            {
                // Written as an inequality test instead of an early return, with the same effect
                // as the other setters.
                if (_own_company_staff_id != value)
                {
                    _own_company_staff_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _staff_cd = null;

        /// <summary>
        /// 担当者コード
        /// </summary>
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

        private string _staff_name = null;

        /// <summary>
        /// 担当者名
        /// </summary>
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

        #endregion 担当者

        #region 取引先

        private int? _supplier_id = null;

        /// <summary>
        /// 取引先ID（得意先）
        /// </summary>
        public int? supplier_id
        {
            get { return _supplier_id; }
            set
            {
                if (_supplier_id == value) return;
                _supplier_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Required only while aggregate_unit_supplier is true; whitespace-only text fails that
        /// check.
        /// </summary>
        private string _supplier_cd = null;

        /// <summary>
        /// 取引先コード（得意先）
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

        private string _supplier_name = null;

        /// <summary>
        /// 取引先名（得意先名）
        /// </summary>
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

        #endregion 取引先
        #endregion 帳票抽出条件

        #region 帳票表示項目

        private int? _row_type = null;

        /// <summary>
        /// 行種別
        /// </summary>
        public int? row_type
        {
            get { return _row_type; }
            set
            {
                if (_row_type == value) return;
                _row_type = value;
                // A value of 0 switches the alignment to right. Any other value, including null,
                // leaves the alignment as it was, so an instance set to 0 once stays
                // right-aligned.
                if (value == 0)
                {
                    HorizontalContentAlignment = HorizontalAlignment.Right.ToString();
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Held as text taken from HorizontalAlignment.ToString(), starting as "Left" and changed
        /// to "Right" only by row_type.
        /// </summary>
        private string _horizontalContentAlignment = HorizontalAlignment.Left.ToString();

        /// <summary>
        /// 水平書式
        /// </summary>
        public string HorizontalContentAlignment
        {
            get { return _horizontalContentAlignment; }
            set
            {
                if (_horizontalContentAlignment == value) return;
                _horizontalContentAlignment = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Kept as text rather than as a number, unlike the amount fields below.
        /// </summary>
        private string _project_count;
        /// <summary>
        /// 件数(工事番号ベース)
        /// </summary>
        public string project_count
        {
            get { return _project_count; }
            set
            {
                if (_project_count == value) return;
                _project_count = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _sum_sales_amount = null;

        /// <summary>
        /// 売上金額
        /// </summary>
        public decimal? sum_sales_amount
        {
            get { return _sum_sales_amount; }
            set
            {
                if (_sum_sales_amount == value) return;
                _sum_sales_amount = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _sum_project_cost = null;

        /// <summary>
        /// 工事原価
        /// </summary>
        public decimal? sum_project_cost
        {
            get { return _sum_project_cost; }
            set
            {
                if (_sum_project_cost == value) return;
                _sum_project_cost = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _sum_purchase_cost = null;

        /// <summary>
        /// 原価（仕入価格）
        /// </summary>
        public decimal? sum_purchase_cost
        {
            get { return _sum_purchase_cost; }
            set
            {
                if (_sum_purchase_cost == value) return;
                _sum_purchase_cost = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _sum_gross_profit_amount = null;

        /// <summary>
        /// 売上総利益
        /// </summary>
        public decimal? sum_gross_profit_amount
        {
            get { return _sum_gross_profit_amount; }
            set
            {
                if (_sum_gross_profit_amount == value) return;
                _sum_gross_profit_amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The only rate field, stored as float? while the amounts use decimal?.
        /// </summary>
        private float? _sum_gross_profit_rate = null;

        /// <summary>
        /// 売上総利益率
        /// </summary>
        public float? sum_gross_profit_rate
        {
            get { return _sum_gross_profit_rate; }
            set
            {
                if (_sum_gross_profit_rate == value) return;
                _sum_gross_profit_rate = value;
                RaisePropertyChanged();
            }
        }
        #endregion 帳票表示項目
        #endregion プロパティ

        /// <summary>
        /// 入力チェック（J_4_2_1日別売上レポートプレビュー画面）
        /// </summary>
        /// <returns>結果</returns>
        public bool IsRegistValid()
        {
            // Runs all four checks through RegistValid; the result is true when no error messages
            // remain.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 入力チェック（J_4_2_1日別売上レポートプレビュー画面）
        /// </summary>
        /// <returns>エラーメッセージ一覧</returns>
        public List<string> RegistValid()
        {
            // Messages are ordered as date, supplier, staff, department; a check that passes
            // contributes string.Empty.
            var errors = new List<string>()
            {
                this.TargetYmdFromValidation(),
                this.SupplierCdValidation(),
                this.StaffCdValidation(),
                this.DepartmentCdValidation()
             };
            // Drops the string.Empty results of passing checks so the list holds only messages to
            // show.
            errors.RemoveAll(s => s == string.Empty);

            return errors;
        }

        /// <summary>
        /// 対象年月日のバリデーションチェック
        /// </summary>
        private string TargetYmdFromValidation()
        {
            string checkName = "対象年月日";
            // For an unset date, ToString on the nullable returns an empty string, so this branch
            // returns the required-field message E0001.
            if (string.IsNullOrWhiteSpace(this.target_ymd_from.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, checkName);
            }

            DateTime nowDate;
            // A set date is turned into text and parsed back with DateTime.TryParse; E0038 with
            // "日付" is returned only if that parse fails.
            if (!DateTime.TryParse(this.target_ymd_from.ToString(), out nowDate))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, checkName, "日付");
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 得意先コードのバリデーションチェック
        /// </summary>
        private string SupplierCdValidation()
        {
            string checkName = "得意先";
            // Example: with aggregate_unit_supplier true and supplier_cd "  ", E0001 is returned
            // for "得意先"; with the flag false, any code, including null, passes.
            if (this.aggregate_unit_supplier && string.IsNullOrWhiteSpace(this.supplier_cd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, checkName);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 担当者コードのバリデーションチェック
        /// </summary>
        private string StaffCdValidation()
        {
            string checkName = "担当";
            // The staff code is required only while aggregate_unit_staff is true.
            if (this.aggregate_unit_staff && string.IsNullOrWhiteSpace(this.staff_cd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, checkName);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 部門コードのバリデーションチェック
        /// </summary>
        private string DepartmentCdValidation()
        {
            string checkName = "部門";
            // The department code is required only while aggregate_unit_department is true.
            if (this.aggregate_unit_department && string.IsNullOrWhiteSpace(this.department_cd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, checkName);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}

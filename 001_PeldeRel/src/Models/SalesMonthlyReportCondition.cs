/*
 * Carries the conditions for the monthly sales report preview and the values of one report row,
 * and validates the conditions for WPF binding through IDataErrorInfo. Boolean flags for the gross
 * profit basis and the aggregation unit each set an enum from J_4_3_1ViewModel when switched on.
 * Each aggregation flag also re-raises its code property so that code's error is checked again.
 * Four private checks serve both the per-property indexer and RegistValid; IsRegistValid passes
 * only when RegistValid returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.ViewModels;
using Livet;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// J_4_3_1月別売上レポートプレビュー画面の帳票条件情報クラス
    /// </summary>
    public class SalesMonthlyReportCondition : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// Returns an empty string, so there is never an object-level error; like the indexer, it
        /// is kept out of JSON output.
        /// </summary>
        [JsonIgnore]
        public string Error => string.Empty;

        /// <summary>
        /// 月別売上レポートプレビューのバリデーションチェック
        /// </summary>
        /// <param name="columnName">プロパティ</param>
        /// <returns>結果</returns>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Stays null for properties not listed in the switch; listed properties that pass
                // get string.Empty, and WPF shows no error for either.
                string error = default;
                switch (columnName)
                {
                    // 対象年月(FROM)
                    case nameof(this.target_ym_from):
                        error = this.TargetYmFromValidation();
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

        #region 対象月

        /// <summary>
        /// A null value triggers the required-field message in TargetYmFromValidation.
        /// </summary>
        private DateTime? _target_ym_from = null;

        /// <summary>
        /// 対象年月
        /// </summary>
        public DateTime? target_ym_from
        {
            get { return _target_ym_from; }
            set
            {
                if (_target_ym_from == value) return;
                _target_ym_from = value;
                RaisePropertyChanged();
            }
        }

        #endregion 対象月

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
                // Every assignment raises PropertyChanged, because there is no equality guard.
                // True selects ProjectSlipCost through the gross_profit_calc property, so that
                // property is announced too. False leaves the basis as it was, so the last flag
                // set to true wins.
                _gross_profit_calc_projectslipcost = value;
                if (value == true)
                {
                    gross_profit_calc = J_4_3_1ViewModel.enum_gross_profit_calc.ProjectSlipCost;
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
                // Mirrors the project slip flag: true selects PurchaseCost, and false affects only
                // this flag.
                _gross_profit_calc_purchase_cost = value;
                if (value == true)
                {
                    gross_profit_calc = J_4_3_1ViewModel.enum_gross_profit_calc.PurchaseCost;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Keeps the enum's default value until a gross profit flag is turned on.
        /// </summary>
        private J_4_3_1ViewModel.enum_gross_profit_calc _gross_profit_calc = default;

        /// <summary>
        /// 粗利計算
        /// </summary>
        public J_4_3_1ViewModel.enum_gross_profit_calc gross_profit_calc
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
                // Writes _aggregate_unit through the field, so aggregate_unit is not announced
                // here, and turning the flag off keeps the last chosen unit.
                _aggregate_unit_all = value;
                if (value == true)
                {
                    this._aggregate_unit = J_4_3_1ViewModel.enum_aggregate_unit.OwnCompany;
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
                    this._aggregate_unit = J_4_3_1ViewModel.enum_aggregate_unit.Customer;
                }
                RaisePropertyChanged();
                // Raising supplier_cd makes the view ask the indexer again, so the
                // supplier-required error follows this flag as it changes.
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
                    this._aggregate_unit = J_4_3_1ViewModel.enum_aggregate_unit.Department;
                }
                RaisePropertyChanged();
                // Raising department_cd refreshes that code's required check, which depends on
                // this flag.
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
                    this._aggregate_unit = J_4_3_1ViewModel.enum_aggregate_unit.OwnCompanyStaff;
                }
                RaisePropertyChanged();
                // Raising staff_cd refreshes that code's required check, which depends on this
                // flag.
                RaisePropertyChanged(nameof(staff_cd));
            }
        }

        /// <summary>
        /// Starts at the default enum value. The aggregation flags set this field without
        /// notification; only assignment through the aggregate_unit property announces a change.
        /// </summary>
        private J_4_3_1ViewModel.enum_aggregate_unit _aggregate_unit = default;

        /// <summary>
        /// 集計単位
        /// </summary>
        public J_4_3_1ViewModel.enum_aggregate_unit aggregate_unit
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
        /// Must hold text that is not blank while aggregate_unit_department is true; otherwise any
        /// value passes.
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
                // Uses an inequality test, with the same effect as the early returns elsewhere.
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
        /// Must hold text that is not blank while aggregate_unit_supplier is true.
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

        /// <summary>
        /// A plain int starting at 0; unlike the daily report's row type, setting it has no effect
        /// on any alignment.
        /// </summary>
        private int _row_type = default;

        /// <summary>
        /// 行種類
        /// </summary>
        public int row_type
        {
            get { return _row_type; }
            set
            {
                if (_row_type == value) return;
                _row_type = value;
                RaisePropertyChanged();
            }
        }

        private string _title = null;

        /// <summary>
        /// タイトル
        /// </summary>
        public string title
        {
            get { return _title; }
            set
            {
                if (_title == value) return;
                _title = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _amount = null;

        /// <summary>
        /// 実績
        /// </summary>
        public decimal? amount
        {
            get { return _amount; }
            set
            {
                if (_amount == value) return;
                _amount = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _project_cost = null;

        /// <summary>
        /// 工事原価
        /// </summary>
        public decimal? project_cost
        {
            get { return _project_cost; }
            set
            {
                if (_project_cost == value) return;
                _project_cost = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _purchase_cost = null;

        /// <summary>
        /// 原価（仕入価格）
        /// </summary>
        public decimal? purchase_cost
        {
            get { return _purchase_cost; }
            set
            {
                if (_purchase_cost == value) return;
                _purchase_cost = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _gross_profit_amount = null;

        /// <summary>
        /// 総利益金額
        /// </summary>
        public decimal? gross_profit_amount
        {
            get { return _gross_profit_amount; }
            set
            {
                if (_gross_profit_amount == value) return;
                _gross_profit_amount = value;
                RaisePropertyChanged();
            }
        }

        private float? _gross_profit_rate = null;

        /// <summary>
        /// 総利益率
        /// </summary>
        public float? gross_profit_rate
        {
            get { return _gross_profit_rate; }
            set
            {
                if (_gross_profit_rate == value) return;
                _gross_profit_rate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Cumulative achievement rate against the target, stored as float? like gross_profit_rate,
        /// while the amounts use decimal?.
        /// </summary>
        private float? _progress_rate = null;

        /// <summary>
        /// 累積の達成率（目標対比）
        /// </summary>
        public float? progress_rate
        {
            get { return _progress_rate; }
            set
            {
                if (_progress_rate == value) return;
                _progress_rate = value;
                RaisePropertyChanged();
            }
        }
        #endregion 帳票表示項目
        #endregion プロパティ

        /// <summary>
        /// 入力チェック（J_4_3_1月別売上レポートプレビュー画面）
        /// </summary>
        /// <returns>結果</returns>
        public bool IsRegistValid()
        {
            // Delegates to RegistValid; true only when every check returned string.Empty.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 入力チェック（J_4_3_1月別売上レポートプレビュー画面）
        /// </summary>
        /// <returns>エラーメッセージ一覧</returns>
        public List<string> RegistValid()
        {
            // The message order is fixed: target month, supplier, staff, department.
            var errors = new List<string>()
            {
                this.TargetYmFromValidation(),
                this.SupplierCdValidation(),
                this.StaffCdValidation(),
                this.DepartmentCdValidation()
             };
            // Removes the string.Empty results of passing checks, leaving only messages for
            // display.
            errors.RemoveAll(s => s == string.Empty);

            return errors;
        }

        /// <summary>
        /// 対象年月のバリデーションチェック
        /// </summary>
        private string TargetYmFromValidation()
        {
            string checkName = "対象年月";
            // An unset nullable date formats as an empty string, so a missing month yields E0001
            // here.
            if (string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, checkName);
            }

            DateTime nowDate;
            // The formatted date is parsed back with DateTime.TryParse, and E0038 with "日付" is
            // returned only when that parse fails.
            if (!DateTime.TryParse(this.target_ym_from.ToString(), out nowDate))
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
            // Example: aggregate_unit_supplier true with supplier_cd null returns E0001 for "得意先";
            // with the flag false, this check returns string.Empty.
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
            // The staff code is checked only while aggregate_unit_staff is true.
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
            // The department code is checked only while aggregate_unit_department is true.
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

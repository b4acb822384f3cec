/*
 * Holds a budget search condition: a target year plus department, staff and supplier selections,
 * each kept as an ID, a code and a name. Every property setter stores the value and raises
 * PropertyChanged only when it differs. Validation requires only a target year, both through the
 * IDataErrorInfo indexer for binding and through RegistValid for an explicit check. Clear resets
 * every property to null, the year included.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Helpers;
using Livet;
using PeldeRel.Enums;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 予算管理検索条件を管理します。
    /// </summary>
    public class BudgetCondition : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// 部門のデータ型保持用のフィールド
        /// </summary>
        private int? _departmentID;

        /// <summary>
        /// 部門コードのデータ型保持用のフィールド
        /// </summary>
        private string _departmentCode;

        /// <summary>
        /// 部門名称のデータ型保持用のフィールド
        /// </summary>
        private string _departmentName;

        /// <summary>
        /// 対象年度のデータ型保持用のフィールド
        /// </summary>
        private int? _targetYear = DateTime.Now.Year;

        /// <summary>
        /// 社員のデータ型保持用のフィールド
        /// </summary>
        private int? _staffID;

        /// <summary>
        /// 社員コードのデータ型保持用のフィールド
        /// </summary>
        private string _staffCode;

        /// <summary>
        /// 社員名称のデータ型保持用のフィールド
        /// </summary>
        private string _staffName;

        /// <summary>
        /// 取引先のデータ型保持用のフィールド
        /// </summary>
        private int? _supplierID;

        /// <summary>
        /// 取引先コードのデータ型保持用のフィールド
        /// </summary>
        private string _supplierCode;

        /// <summary>
        /// 取引先名称のデータ型保持用のフィールド
        /// </summary>
        private string _supplierName;

        /// <summary>
        /// 入力エラーメッセージを取得します。
        /// </summary>
        public string Error { get => string.Empty; }

        /// <summary>
        /// 入力チェックロジックを実装します。
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <returns>入力エラーメッセージ</returns>
        public string this[string columnName]
        {
            get
            {
                // Stays null for any column other than TargetYear, which WPF treats as no error.
                string error = null;

                switch (columnName)
                {
                    case "TargetYear": error = TargetYearValidation(); break;
                    default: break;
                }

                return error;
            }
        }

        /// <summary>
        /// 対象年度の入力チェックロジックを実装します。
        /// </summary>
        /// <returns>入力エラーメッセージ</returns>
        private string TargetYearValidation()
        {
            string value = "対象年度";

            // Only presence is checked, so any integer year passes, zero or negative included.
            if (!TargetYear.HasValue)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, value);
            }

            return String.Empty;
        }

        /// <summary>
        /// 入力検証の結果を取得します。
        /// </summary>
        /// <returns>入力検証の結果を返します(true のとき成功)</returns>
        public bool IsRegistValid()
        {
            // Runs the full check list; true means no message remained after the empty results
            // were removed.
            var list = RegistValid();
            return list.Count == 0;
        }

        /// <summary>
        /// 入力検証を行います。
        /// </summary>
        /// <returns>入力検証結果のメッセージリスト</returns>
        public List<string> RegistValid()
        {
            List<string> list = new List<string>
            {
                TargetYearValidation()
            };

            // Filters out the empty string that a passing check returns, so the caller gets only
            // real messages.
            list.RemoveAll(s => s == String.Empty);
            return list;
        }

        /// <summary>
        /// 対象年度を取得/設定します。
        /// </summary>
        public int? TargetYear
        {
            // A new instance starts with the current year from the local clock, read when the
            // object is created, so validation passes until the year is cleared.
            get { return this._targetYear; }
            set
            {
                // int? equality is lifted, so null to null counts as no change, while a year going
                // to or from null raises PropertyChanged.
                if (this._targetYear == value)
                    return;

                this._targetYear = value;
                // The event is raised after the assignment, so handlers read the new year. The
                // literal must stay in step with the property name, or bound controls and the
                // TargetYear error check are not refreshed.
                RaisePropertyChanged("TargetYear");
            }
        }

        /// <summary>
        /// 部門IDを取得/設定します。
        /// </summary>
        public int? DepartmentID
        {
            get { return this._departmentID; }
            set
            {
                // The ID is stored separately from DepartmentCode and DepartmentName. No member
                // here keeps the three in agreement, so callers set each one themselves.
                if (this._departmentID == value)
                    return;

                this._departmentID = value;
                RaisePropertyChanged("DepartmentID");
            }
        }

        /// <summary>
        /// 部門コードを取得/設定します。
        /// </summary>
        public string DepartmentCode
        {
            get { return this._departmentCode; }
            set
            {
                // String == compares contents ordinally, so assigning equal text raises nothing,
                // but null and an empty string count as different and do raise.
                if (this._departmentCode == value)
                    return;

                this._departmentCode = value;
                RaisePropertyChanged("DepartmentCode");
            }
        }

        /// <summary>
        /// 部門名称を取得/設定します。
        /// </summary>
        public string DepartmentName
        {
            get { return this._departmentName; }
            set
            {
                if (this._departmentName == value)
                    return;

                this._departmentName = value;
                RaisePropertyChanged("DepartmentName");
            }
        }

        /// <summary>
        /// 社員IDを取得/設定します。
        /// </summary>
        public int? StaffID
        {
            get { return this._staffID; }
            set
            {
                // Staff ID, code and name are independent values as well; changing the ID leaves
                // the code and name as they were.
                if (this._staffID == value)
                    return;

                this._staffID = value;
                RaisePropertyChanged("StaffID");
            }
        }

        /// <summary>
        /// 社員コードを取得/設定します。
        /// </summary>
        public string StaffCode
        {
            get { return this._staffCode; }
            set
            {
                if (this._staffCode == value)
                    return;

                this._staffCode = value;
                RaisePropertyChanged("StaffCode");
            }
        }

        /// <summary>
        /// 社員名称を取得/設定します。
        /// </summary>
        public string StaffName
        {
            get { return this._staffName; }
            set
            {
                if (this._staffName == value)
                    return;

                this._staffName = value;
                RaisePropertyChanged("StaffName");
            }
        }

        /// <summary>
        /// 取引先IDを取得/設定します。
        /// </summary>
        public int? SupplierID
        {
            get { return this._supplierID; }
            set
            {
                if (this._supplierID == value)
                    return;

                this._supplierID = value;
                RaisePropertyChanged("SupplierID");
            }
        }

        /// <summary>
        /// 取引先コードを取得/設定します。
        /// </summary>
        public string SupplierCode
        {
            get { return this._supplierCode; }
            set
            {
                if (this._supplierCode == value)
                    return;

                this._supplierCode = value;
                RaisePropertyChanged("SupplierCode");
            }
        }

        /// <summary>
        /// 取引先名称を取得/設定します。
        /// </summary>
        public string SupplierName
        {
            get { return this._supplierName; }
            set
            {
                if (this._supplierName == value)
                    return;

                this._supplierName = value;
                RaisePropertyChanged("SupplierName");
            }
        }

        /// <summary>
        /// 入力条件をクリアする
        /// </summary>
        public void Clear()
        {
            // Each assignment goes through its setter, so every property that actually changes
            // raises its own PropertyChanged, while those already null stay silent.
            DepartmentCode = null;
            DepartmentID = null;
            DepartmentName = null;
            StaffCode = null;
            StaffID = null;
            StaffName = null;
            // Clearing TargetYear to null makes the next validation fail with the required-field
            // message until a year is entered again.
            TargetYear = null;
            SupplierID = null;
            SupplierCode = null;
            SupplierName = null;
        }
    }
}

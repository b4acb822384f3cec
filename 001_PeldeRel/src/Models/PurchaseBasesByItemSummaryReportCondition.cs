/*
 * Holds the conditions for the purchase-by-item summary and also the fields of one summary row:
 * the item label, project count, amount, composition ratio and the label column's horizontal
 * alignment. Each property setter raises a Livet change notification. The period bounds are
 * validated per field through the IDataErrorInfo indexer and as a whole through
 * RegistValid/IsRegistValid. The To check truncates both dates to the first of their month before
 * comparing them. Two boolean flags choose the amount basis and write it into aggregate_unit, and
 * two more flags choose the chart type.
 */
using Livet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PeldeRel.Helpers;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入案件項目別集計
    /// </summary>
    public class PurchaseBasesByItemSummaryReportCondition : NotificationObject, IDataErrorInfo
    {
        #region Property

        /// <summary>
        /// エラー
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Error
        {
            // Always empty; errors are reported only through the indexer.
            get { return string.Empty; }
        }


        /// <summary>
        /// エラー取得
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        [Newtonsoft.Json.JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Null for every name except the two dates, including the basis flags and the row
                // fields, so the binding shows no error for them.
                string result = null;
                switch (columnName)
                {
                    // 対象年月From
                    case nameof(target_ym_from):
                        result = this.TargetYmFromValidation();
                        break;
                    // 対象年月To
                    case nameof(target_ym_to):
                        result = this.TargetYmToValidation();
                        break;
                    default:
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// 対象年月From
        /// </summary>
        private Nullable<DateTime> _target_ym_from;
        public Nullable<DateTime> target_ym_from
        {
            get { return this._target_ym_from; }
            set
            {
                if (this._target_ym_from == value)
                    return;
                this._target_ym_from = value;
                RaisePropertyChanged();
                // Re-notifies To so its month-level order and one-year-range check runs again
                // through the indexer when only From changes.
                RaisePropertyChanged(nameof(this.target_ym_to));
            }
        }

        /// <summary>
        /// 対象年月To
        /// </summary>
        private Nullable<DateTime> _target_ym_to;
        public Nullable<DateTime> target_ym_to
        {
            get { return this._target_ym_to; }
            set
            {
                if (this._target_ym_to == value)
                    return;
                this._target_ym_to = value;
                RaisePropertyChanged();
                // The From check does not depend on To, so this only refreshes From's required and
                // date-format checks.
                RaisePropertyChanged(nameof(this.target_ym_from));
            }
        }

        /// <summary>
        /// 期間集計単位「仕入額」
        /// </summary>
        private bool _aggregate_unit_purchase;
        public bool aggregate_unit_purchase
        {
            get { return this._aggregate_unit_purchase; }
            set
            {
                // There is no equality guard here, so the flag raises a change on every
                // assignment.
                this._aggregate_unit_purchase = value;
                // Goes through the aggregate_unit property, so a change event for aggregate_unit
                // is raised when the basis actually changes. A false value leaves the basis as it
                // was.
                if (value == true)
                    aggregate_unit = ViewModels.J_3_5ViewModel.enum_aggregate_unit.Purchase;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 期間集計単位「粗利額」
        /// </summary>
        private bool _aggregate_unit_gross_profit;
        public bool aggregate_unit_gross_profit
        {
            get { return this._aggregate_unit_gross_profit; }
            set
            {
                this._aggregate_unit_gross_profit = value;
                // Same as the purchase flag, but selects the gross-profit basis.
                if (value == true)
                    aggregate_unit = ViewModels.J_3_5ViewModel.enum_aggregate_unit.GrossProfit;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 期間集計単位
        /// </summary>
        private ViewModels.J_3_5ViewModel.enum_aggregate_unit _aggregate_unit;
        public ViewModels.J_3_5ViewModel.enum_aggregate_unit aggregate_unit
        {
            get { return this._aggregate_unit; }
            set
            {
                if (this._aggregate_unit == value)
                    return;
                this._aggregate_unit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// グラフ種別「円グラフ」
        /// </summary>
        private bool _graph_type_circle;
        public bool graph_type_circle
        {
            get { return this._graph_type_circle; }
            set
            {
                // The two chart-type flags are independent, and neither setter clears the other.
                if (this._graph_type_circle == value)
                    return;
                this._graph_type_circle = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// グラフ種別「縦棒グラフ」
        /// </summary>
        private bool _graph_type_column;
        public bool graph_type_column
        {
            get { return this._graph_type_column; }
            set
            {
                if (this._graph_type_column == value)
                    return;
                this._graph_type_column = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 非表示
        /// 集計項目
        /// </summary>
        private Nullable<int> _h_aggregate_item;
        /// <summary>
        /// A nullable int kept alongside the aggregate_item display text; this class does not link
        /// the two.
        /// </summary>
        public Nullable<int> h_aggregate_item
        {
            get { return this._h_aggregate_item; }
            set
            {
                if (this._h_aggregate_item == value)
                    return;
                this._h_aggregate_item = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計項目
        /// </summary>
        private string _aggregate_item;
        public string aggregate_item
        {
            get { return this._aggregate_item; }
            set
            {
                if (this._aggregate_item == value)
                    return;
                this._aggregate_item = value;
                // The total row, identified by this exact label, gets right alignment, stored as
                // the enum name "Right". Any other label leaves the alignment as it is, and it
                // starts as Left.
                if (value == "【合計】")
                    HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right.ToString();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 案件数
        /// </summary>
        private int _count;
        public int count
        {
            get { return this._count; }
            set
            {
                if (this._count == value)
                    return;
                this._count = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 期間集計単位で選んだ基準の合計金額
        /// </summary>
        private decimal _amount;
        /// <summary>
        /// Holds the sum under the basis chosen by aggregate_unit; this class stores it as given
        /// and does not compute it.
        /// </summary>
        public decimal amount
        {
            get { return this._amount; }
            set
            {
                if (this._amount == value)
                    return;
                this._amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 構成比
        /// </summary>
        private float _rate;
        /// <summary>
        /// Stored as a float, unlike amount's decimal, and the guard compares it with exact float
        /// equality.
        /// </summary>
        public float rate
        {
            get { return this._rate; }
            set
            {
                if (this._rate == value)
                    return;
                this._rate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 集計項目の横位置
        /// </summary>
        public string HorizontalContentAlignment
        {
            // Exposed as the enum name string, Left or Right, rather than as a HorizontalAlignment
            // value; the setter raises only on a real change.
            get { return this._horizontalContentAlignment; }
            set
            {
                if (this._horizontalContentAlignment == value)
                    return;
                this._horizontalContentAlignment = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 妥当性を検証
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // True only when neither date check returns a message.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 妥当性を検証
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Runs the From check and then the To check; each returns one message or string.Empty.
            List<string> error = new List<string>
            {
                TargetYmFromValidation(),
                TargetYmToValidation()
            };

            // Removes the passing checks, leaving at most two messages in From-then-To order.
            error.RemoveAll(s => s == string.Empty);

            return error;
        }

        /// <summary>
        /// 対象年月Fromの妥当性検証
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            // エラーチェック_必須入力チェック
            string target_name_kaishi = "期間開始";
            // A null date renders as an empty string, so this catches a missing From and reports
            // E0001 with the start label.
            if (string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { target_name_kaishi });
            }


            // エラーチェック_日付入力チェック
            DateTime outputDateTime;
            // Only whether parsing succeeds matters; E0038 receives the label and the word for
            // date.
            if (!DateTime.TryParse(this.target_ym_from.ToString(), out outputDateTime))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, new string[] { target_name_kaishi, "日付" });
            }

            return string.Empty;
        }

        /// <summary>
        /// 対象年月Toの妥当性検証
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            // エラーチェック_必須入力チェック
            string target_name_shuryo = "期間終了";
            // Same required test for To, using the end label.
            if (string.IsNullOrWhiteSpace(this.target_ym_to.ToString()))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { target_name_shuryo });
            }


            // エラーチェック_日付入力チェック
            DateTime outputDateTime;
            if (!DateTime.TryParse(this.target_ym_to.ToString(), out outputDateTime))
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, new string[] { target_name_shuryo, "日付" });
            }

            // エラーチェック_入力内容整合性チェック
            // FromToの期間チェック,日の指定はなくす
            DateTime wdtfrom;
            DateTime.TryParse(this.target_ym_from.ToString(), out wdtfrom);
            // Both dates are rebuilt as the 1st of their month by formatting the year and month
            // and appending /01, so the day of the month is ignored. For example, From on day 20
            // of month M and To on day 5 of month M both become the 1st of M, so dtto is not
            // earlier and E0031 is not returned.
            DateTime dtfrom = DateTime.Parse(wdtfrom.ToString("yyyy/MM") + "/01");
            DateTime dtto = DateTime.Parse(outputDateTime.ToString("yyyy/MM") + "/01");
            if (dtto < dtfrom)
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0031);
            }
            // The range rule works at month level. From on day 20 of M and To on day 5 of M plus
            // twelve months truncate to dates exactly one year apart, so E0098 is returned; a To
            // anywhere in M plus eleven months passes. This message's second argument is the word
            // for period.
            if (dtfrom.AddYears(1) <= dtto)
            {
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0098, new string[] { target_name_shuryo, "期間" });
            }

            return string.Empty;
        }


        /// <summary>
        /// Each row starts with Left alignment; only the total label in aggregate_item switches it
        /// to Right.
        /// </summary>
        private string _horizontalContentAlignment = System.Windows.HorizontalAlignment.Left.ToString();
        #endregion
    }
}

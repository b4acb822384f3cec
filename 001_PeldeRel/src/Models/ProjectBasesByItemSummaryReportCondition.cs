/*
 * Holds the condition and result rows for the per-project, per-item summary report. The input side
 * is a target month range, an aggregation unit chosen by two radio-style flags, and graph type
 * flags; the row side is an item code and name, count, quantity, amount, share rate and text
 * alignment. The month range is validated through the IDataErrorInfo indexer during binding and
 * through RegistValid before output. The end-month check also compares against the start month and
 * limits the span to under one year. Setters raise Livet change notices, and the from/to setters
 * notify each other so both fields re-validate together.
 */
using Infragistics.Documents.Report.Text;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.ViewModels;
using Livet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using static PeldeRel.ViewModels.J_1_6ViewModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// 案件別品目別集計表Model
    /// </summary>
    public class ProjectBasesByItemSummaryReportCondition : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// 対象年月FROM
        /// </summary>
        private DateTime? _target_ym_from;
        /// <summary>
        /// 対象年月TO
        /// </summary>
        private DateTime? _target_ym_to;
        /// <summary>
        /// 金額および粗利を集計単位とする
        /// </summary>
        private bool _aggregate_unit_sales;
        /// <summary>
        /// 粗利および粗利を集計単位とする
        /// </summary>
        private bool _aggregate_unit_gross_profit;
        /// <summary>
        /// 集計単位
        /// </summary>
        private enum_aggregate_unit _aggregate_unit;
        /// <summary>
        /// 帳票出力設定/グラフ形式ラジオボタン用フラグ（円グラフ）
        /// </summary>
        private bool _graph_type_circle;
        /// <summary>
        /// 帳票出力設定/グラフ形式ラジオボタン用フラグ（縦棒）
        /// </summary>
        private bool _graph_type_column;
        /// <summary>
        /// 集計系列
        /// </summary>
        private int? _h_aggregate_item;
        /// <summary>
        /// 品目区分コード
        /// </summary>
        private string _code;
        /// <summary>
        /// 品目区分
        /// </summary>
        private string _aggregate_item;
        /// <summary>
        /// 件数
        /// </summary>
        private int _count;
        /// <summary>
        /// 数量
        /// </summary>
        private float _quantity;
        /// <summary>
        /// 金額
        /// </summary>
        private decimal _amount;
        /// <summary>
        /// 構成比
        /// </summary>
        private float _rate;
        /// <summary>
        /// 品目区分テキストの配置
        /// </summary>
        private string _horizontalContentAlignment = System.Windows.HorizontalAlignment.Left.ToString();

        /// <summary>
        /// JsonIgnore keeps the error members out of JSON output; the object-level error is always
        /// empty.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Error { get { return string.Empty; } }

        [Newtonsoft.Json.JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Names other than the two month fields return null, meaning no error.
                string result = null;
                {
                    switch (columnName)
                    {
                        case "target_ym_from":  // プロパティ名
                            result = TargetYmFromValidation();  // 入力チェック
                            break;
                        // The range cross-checks sit in this branch, so a range error shows on the
                        // end field, not on the start field.
                        case "target_ym_to":    // プロパティ名
                            result = TargetYmToValidation();    // 入力チェック
                            break;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// 対象年月FROM
        /// </summary>
        public DateTime? target_ym_from
        {
            get { return _target_ym_from; }
            set
            {
                if (_target_ym_from == value) { return; }
                _target_ym_from = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("target_ym_from");
                // Notifying target_ym_to makes binding re-run its range check after only the start
                // month was changed.
                this.RaisePropertyChanged("target_ym_to");
            }
        }

        /// <summary>
        /// 対象年月TO
        /// </summary>
        public DateTime? target_ym_to
        {
            get { return _target_ym_to; }
            set
            {
                if (_target_ym_to == value) { return; }
                _target_ym_to = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("target_ym_to");
                // Notifying the start field as well keeps both error displays current when the end
                // month changes.
                this.RaisePropertyChanged("target_ym_from");
            }
        }
        /// <summary>
        /// 金額および粗利を集計単位とする
        /// </summary>
        public bool aggregate_unit_sales
        {
            get { return _aggregate_unit_sales; }
            set
            {
                // There is no equality guard, so every assignment raises a notice.
                _aggregate_unit_sales = value;   // フラグ
                // Only true changes aggregate_unit; setting false keeps the previous unit, so the
                // newly checked flag wins.
                if (value)
                {
                    aggregate_unit = enum_aggregate_unit.Sales;
                }
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("aggregate_unit_sales");
            }
        }
        /// <summary>
        /// 粗利および粗利を集計単位とする
        /// </summary>
        public bool aggregate_unit_gross_profit
        {
            get { return _aggregate_unit_gross_profit; }
            set
            {
                _aggregate_unit_gross_profit = value;   // フラグ
                if (value)
                {
                    // Mirrors aggregate_unit_sales: true selects GrossProfit, and false changes
                    // nothing.
                    aggregate_unit = enum_aggregate_unit.GrossProfit;
                }
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("aggregate_unit_gross_profit");
            }
        }
        /// <summary>
        /// 集計単位
        /// </summary>
        public enum_aggregate_unit aggregate_unit
        {
            get { return _aggregate_unit; }
            set
            {
                // The guard prevents a repeat notice when a flag re-selects the unit already held.
                if (_aggregate_unit == value) { return; }
                _aggregate_unit = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("aggregate_unit");
            }
        }
        /// <summary>
        /// 帳票出力設定/グラフ形式ラジオボタン用フラグ（円グラフ）
        /// </summary>
        public bool graph_type_circle
        {
            get { return _graph_type_circle; }
            set
            {
                // The two graph flags are independent here; setting one does not clear the other.
                if (_graph_type_circle == value) { return; }
                _graph_type_circle = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("graph_type_circle");
            }
        }
        /// <summary>
        /// 帳票出力設定/グラフ形式ラジオボタン用フラグ（縦棒）
        /// </summary>
        public bool graph_type_column
        {
            get { return _graph_type_column; }
            set
            {
                if (_graph_type_column == value) { return; }
                _graph_type_column = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("graph_type_column");
            }
        }
        /// <summary>
        /// 集計系列
        /// </summary>
        public int? h_aggregate_item
        {
            get { return _h_aggregate_item; }
            set
            {
                if (_h_aggregate_item == value) { return; }
                _h_aggregate_item = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("h_aggregate_item");
            }
        }
        /// <summary>
        /// 品目区分コード
        /// </summary>
        public string code
        {
            get { return _code; }
            set
            {
                if (_code == value) { return; }
                _code = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("code");
            }
        }
        /// <summary>
        /// 品目区分
        /// </summary>
        public string aggregate_item
        {
            get { return _aggregate_item; }
            set
            {
                if (_aggregate_item == value) { return; }
                _aggregate_item = value;
                // The totals row is recognized by its display name and right-aligned; nothing here
                // switches it back to Left.
                if (value == "【合計】")
                {
                    HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right.ToString();
                }
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("aggregate_item");
            }
        }
        /// <summary>
        /// 件数
        /// </summary>
        public int count
        {
            get { return _count; }
            set
            {
                if (_count == value) { return; }
                _count = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("count");
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public float quantity
        {
            get { return _quantity; }
            set
            {
                // Only quantity's own notice is raised; dispQuantity and outQuantity are
                // recomputed on each read but get no notice of their own.
                if (_quantity == value) { return; }
                _quantity = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("quantity");
            }
        }
        /// <summary>
        /// 数量（画面表示用）
        /// </summary>
        public string dispQuantity
        {
            get
            {
                // Infinity, NaN and zero all show as empty text instead of a number.
                if (float.IsInfinity(quantity) || float.IsNaN(quantity) || quantity == 0)
                {
                    return "";
                }
                else
                {
                    // N0 rounds to whole units with the current culture's group separator; 1234.6
                    // becomes 1,235 where the separator is a comma.
                    return quantity.ToString("N0");
                }
            }
        }
        /// <summary>
        /// 数量（出力用）
        /// </summary>
        public float? outQuantity
        {
            get
            {
                // Infinity, NaN and zero come out as null instead of a number.
                if (float.IsInfinity(quantity) || float.IsNaN(quantity) || quantity == 0)
                {
                    // Both arms of the conditional are null, so this branch returns null in every
                    // case.
                    return float.IsInfinity(quantity) || float.IsNaN(quantity) || quantity == 0 ? (float?)null : null;
                }
                else
                {
                    // Any other quantity passes through unrounded, unlike the N0 display text.
                    return quantity;
                }
            }
        }
        /// <summary>
        /// 金額
        /// </summary>
        public decimal amount
        {
            get { return _amount; }
            set
            {
                if (_amount == value) { return; }
                _amount = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("amount");
            }
        }
        /// <summary>
        /// 構成比
        /// </summary>
        public float rate
        {
            get { return _rate; }
            set
            {
                if (_rate == value) { return; }
                _rate = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("rate");
            }
        }

        /// <summary>
        /// 品目区分テキストの配置
        /// </summary>
        public string HorizontalContentAlignment
        {
            get { return _horizontalContentAlignment; }
            set
            {
                // The value is the enum name text, Left or Right.
                if (_horizontalContentAlignment == value) { return; }
                _horizontalContentAlignment = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("HorizontalContentAlignment");
            }
        }

        /// <summary>
        /// 登録時の入力チェック
        /// </summary>
        /// <returns>エラー</returns>
        public bool IsRegistValid()
        {
            // True only when neither month check leaves a message.
            return (RegistValid().Count == 0);
        }

        /// <summary>
        /// 登録時の入力チェック
        /// </summary>
        /// <returns>エラー</returns>
        public List<string> RegistValid()
        {
            //   対象年月FROM対象年月TO
            List<string> validlist = new List<string>();
            // The start is checked first and the end second, so messages keep that order in the
            // list.
            validlist.Add(TargetYmFromValidation());
            validlist.Add(TargetYmToValidation());

            //  空行を削除
            validlist.RemoveAll(s => s == string.Empty);

            return validlist;
        }

        /// <summary>
        /// 対象年月FROM　入力チェック
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            string errorMessagePrm = "期間開始"; //メッセージ出力用引数を代入
            // A null DateTime? prints as an empty string, so this catches a missing start month.
            if (string.IsNullOrWhiteSpace(target_ym_from.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, errorMessagePrm); //「5.メッセージ出力メソッド」を参照
            }
            else if (!DateTime.TryParse(target_ym_from.ToString(), out DateTime result))
            {
                // Reached only when the value's own text fails to parse back under the current
                // culture.
                return ShowMessage.GetErrorMessage(MessageError.E0038, errorMessagePrm, "日付"); //「5.メッセージ出力メソッド」を参照
            }

            return string.Empty;
        }
        /// <summary>
        /// 対象年月TO　入力チェック
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            string errorMessagePrm = "期間終了"; //メッセージ出力用引数を代入
            if (string.IsNullOrWhiteSpace(target_ym_to.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, errorMessagePrm); //「5.メッセージ出力メソッド」を参照
            }
            // The parsed end value is reused below for the range comparison.
            if (!DateTime.TryParse(target_ym_to.ToString(), out DateTime result))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, errorMessagePrm, "日付"); //「5.メッセージ出力メソッド」を参照
            }
            // 相関チェック
            DateTime fromValue, toValue;
            // The TryParse result is ignored: an empty or unparsable start leaves fromValue at
            // DateTime.MinValue, whose month start is in year 1, so any real end month is at least
            // a year past it and E0098 is returned.
            DateTime.TryParse(target_ym_from.ToString(), out fromValue);
            // Both ends are cut to the first day of their month, so days are ignored; a start on
            // the 20th and an end on the 5th of the same month compare equal and pass.
            fromValue = DateTime.Parse(fromValue.ToString("yyyy/MM") + "/01");
            toValue = DateTime.Parse(result.ToString("yyyy/MM") + "/01");
            // An end month before the start month gives E0031, the same order error the payment
            // date check uses.
            if(toValue < fromValue)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0031);
            }
            else if (fromValue.AddYears(1) <= toValue)
            {
                // The span stays under one year of month starts: month 4 to month 3 of the next
                // year (12 months) passes, while month 4 to month 4 of the next year fails with
                // E0098.
                return ShowMessage.GetErrorMessage(MessageError.E0098, errorMessagePrm, "期間");
            }

            // An empty string marks both the presence check and the range check as passed.
            return string.Empty;
        }
    }
}

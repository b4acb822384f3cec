/*
 * Holds the same kind of aggregation conditions as ProjectBasesSalesResult (a month range, an
 * amount kind and two axes) with the same validation for WPF through IDataErrorInfo. The
 * difference is the first radio flag, IsPurchase, which selects the Purchase amount. Setters
 * notify through Livet's NotificationObject only on a real change, and the period and axis setters
 * also notify their partner so that errors that depend on both values are re-read. The indexer
 * returns one private check per column for display. RegistValid runs all four checks before
 * registration, and IsRegistValid turns that list into a bool.
 */
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using static PeldeRel.ViewModels.J_3_4ViewModel;

namespace PeldeRel.Models.Conditions
{
    public class PurchaseBasesPurchaseResult : NotificationObject, IDataErrorInfo
    {
        #region List<PurchaseBasesPurchaseResult>再読み込み回避用
        /// <summary>
        /// Always empty, so WPF shows only per-column errors. JsonIgnore excludes this property and
        /// the indexer from JSON serialization.
        /// </summary>
        [JsonIgnore]
        public string Error { get { return string.Empty; } }
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = null;
                // Unlisted column names return null and passing checks return string.Empty; WPF
                // treats both as no error.
                switch (columnName)
                {
                    case nameof(target_ym_from):
                        result = TargetYmFromValidation();
                        break;
                    case nameof(target_ym_to):
                        result = TargetYmToValidation();
                        break;
                    case nameof(aggregate_item_ver):
                        result = AggregateItemVerValidation();
                        break;
                    case nameof(aggregate_item_hor):
                        result = AggregateItemHorValidation();
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 期間開始(年月)
        /// </summary>
        private DateTime? _target_ym_from;
        public DateTime? target_ym_from
        {
            get { return this._target_ym_from; }
            set
            {
                // An equal value raises no notice, so the binding does not re-query any error.
                if (this._target_ym_from != value)
                {
                    this._target_ym_from = value;
                    RaisePropertyChanged();
                    // The end-date check reads this start month, so the end field is notified as
                    // well and its range error is recomputed instead of going stale.
                    RaisePropertyChanged(nameof(target_ym_to));
                }
            }
        }

        /// <summary>
        /// 期間終了(年月)
        /// </summary>
        private DateTime? _target_ym_to;
        public DateTime? target_ym_to
        {
            get { return this._target_ym_to; }
            set
            {
                if (this._target_ym_to != value)
                {
                    this._target_ym_to = value;
                    RaisePropertyChanged();
                    // Notifies the start field too, so both date bindings refresh their error
                    // state together.
                    RaisePropertyChanged(nameof(target_ym_from));
                }
            }
        }

        /// <summary>
        /// 集計金額
        /// </summary>
        private enum_aggregate_amount _aggregate_amount;
        public enum_aggregate_amount aggregate_amount
        {
            get { return this._aggregate_amount; }
            set
            {
                if (this._aggregate_amount != value)
                {
                    this._aggregate_amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 仕入_ラジオボタンチェック
        /// </summary>
        private bool _isPurchase;
        public bool IsPurchase
        {
            get { return this._isPurchase; }
            set
            {
                if (this._isPurchase != value)
                {
                    this._isPurchase = value;
                    // Only the change to true selects Purchase, and this happens before
                    // IsPurchase's own notice. Unchecking does not reset aggregate_amount. Writing
                    // aggregate_amount directly does not update either flag.
                    if (_isPurchase) aggregate_amount = enum_aggregate_amount.Purchase;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 粗利_ラジオボタンチェック
        /// </summary>
        private bool _isGrossProfit;
        public bool IsGrossProfit
        {
            get { return this._isGrossProfit; }
            set
            {
                if (this._isGrossProfit != value)
                {
                    this._isGrossProfit = value;
                    // When a radio group moves the check to this flag, this true write selects
                    // GrossProfit while the false write to IsPurchase does nothing, so the order
                    // of the two updates has no effect on the result.
                    if (_isGrossProfit) aggregate_amount = enum_aggregate_amount.GrossProfit;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 集計方法(縦)(ID)
        /// </summary>
        private int? _aggregate_item_ver;
        public int? aggregate_item_ver
        {
            get { return this._aggregate_item_ver; }
            set
            {
                if (this._aggregate_item_ver != value)
                {
                    this._aggregate_item_ver = value;
                    RaisePropertyChanged();
                    // The axis checks compare the two axes with each other, so each setter also
                    // notifies the other axis. This lets a duplicate error clear on both fields
                    // once either one is changed.
                    RaisePropertyChanged(nameof(aggregate_item_hor));
                }
            }
        }

        /// <summary>
        /// 集計方法(横)(ID)
        /// </summary>
        private int? _aggregate_item_hor;
        public int? aggregate_item_hor
        {
            get { return this._aggregate_item_hor; }
            set
            {
                if (this._aggregate_item_hor != value)
                {
                    this._aggregate_item_hor = value;
                    RaisePropertyChanged();
                    RaisePropertyChanged(nameof(aggregate_item_ver));
                }
            }
        }

        /// <summary>
        /// 集計方法(縦)(項目ID)
        /// </summary>
        private string _aggregate_id_ver;
        public string aggregate_id_ver
        {
            get { return this._aggregate_id_ver; }
            set
            {
                if (this._aggregate_id_ver != value)
                {
                    this._aggregate_id_ver = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 集計方法(縦)(項目名)
        /// </summary>
        private string _aggregate_name_ver;
        public string aggregate_name_ver
        {
            get { return this._aggregate_name_ver; }
            set
            {
                if (this._aggregate_name_ver != value)
                {
                    this._aggregate_name_ver = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 集計方法(横)(項目ID)
        /// </summary>
        private string _aggregate_id_hor;
        public string aggregate_id_hor
        {
            get { return this._aggregate_id_hor; }
            set
            {
                if (this._aggregate_id_hor != value)
                {
                    this._aggregate_id_hor = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 集計方法(横)(項目名)
        /// </summary>
        private string _aggregate_name_hor;
        public string aggregate_name_hor
        {
            get { return this._aggregate_name_hor; }
            set
            {
                if (this._aggregate_name_hor != value)
                {
                    this._aggregate_name_hor = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 合計
        /// </summary>
        private decimal? _sum_amount;
        public decimal? sum_amount
        {
            get { return this._sum_amount; }
            set
            {
                if (this._sum_amount != value)
                {
                    this._sum_amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region 登録前チェック

        /// <summary>
        /// 登録バリデーションチェック
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // True only when no check produced a message. Each call recomputes every check from
            // the current values.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションチェック
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Messages keep the order start, end, vertical, horizontal. Equal axes make both axis
            // checks fail, so a single clash gives two entries.
            var results = new List<string>
            {
                TargetYmFromValidation(),
                TargetYmToValidation(),
                AggregateItemVerValidation(),
                AggregateItemHorValidation()
            };

            //""以外返却
            results.RemoveAll(s => s == string.Empty);

            return results;
        }

        /// <summary>
        /// 期間開始バリデーションチェック
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            var item = "期間開始";
            // ToString on a null DateTime? gives an empty string, which makes an unset start month
            // fail here.
            if (string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, item);
            }
            // Only the success of parsing the current-culture text matters; the parsed value is
            // thrown away.
            if (!DateTime.TryParse(this.target_ym_from.ToString(), out DateTime _))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, item, "日付");
            }

            return string.Empty;
        }

        /// <summary>
        /// 期間終了バリデーションチェック
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            var item = "期間終了";
            if (string.IsNullOrWhiteSpace(this.target_ym_to.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, item);
            }
            // Range checks are reached only after the end date is present and parses.
            if (!DateTime.TryParse(this.target_ym_to.ToString(), out DateTime ym_to))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, item, "日付");
            }
            // The result of this parse is ignored. A null start leaves ym_from at
            // DateTime.MinValue (0001/01/01) for the comparisons below.
            DateTime.TryParse(this.target_ym_from.ToString(), out DateTime ym_from);
            // Formats year and month and parses again with day 01, so only months are compared.
            // For example, a start of 2023/10/31 becomes 2023/10/01.
            ym_from = DateTime.Parse(ym_from.ToString("yyyy/MM") + "/01");
            ym_to = DateTime.Parse(ym_to.ToString("yyyy/MM") + "/01");
            // A start of 2023/10 with an end of 2023/09 fails here with E0031.
            if (ym_to < ym_from)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0031);
            }
            // With a start of 2023/10, an end of 2024/09 passes because 2024/10/01 <= 2024/09/01
            // is false. An end of 2024/10 fails with E0098, so the span is capped at twelve months
            // inclusive.
            if (ym_from.AddYears(1) <= ym_to)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0098, item, "期間");
            }

            return string.Empty;
        }

        /// <summary>
        /// 集計軸(縦)バリデーションチェック
        /// </summary>
        /// <returns></returns>
        private string AggregateItemVerValidation()
        {
            var item = "集計軸(縦)";
            var item2 = "集計軸(横)";
            // Only runs when both axes are set; an unset axis never produces a duplicate error.
            if (this.aggregate_item_ver != null && this.aggregate_item_hor != null)
            {
                if (this.aggregate_item_ver == this.aggregate_item_hor)
                {
                    // The labels are passed as horizontal then vertical. The horizontal check
                    // reverses them, so each message leads with the other axis.
                    return ShowMessage.GetErrorMessage(MessageError.E0099, item2, item);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 集計軸(横)バリデーションチェック
        /// </summary>
        /// <returns></returns>
        private string AggregateItemHorValidation()
        {
            var item = "集計軸(横)";
            var item2 = "集計軸(縦)";
            // Same condition as the vertical check, so a clash shows on both fields and clears
            // from both at once.
            if (this.aggregate_item_ver != null && this.aggregate_item_hor != null)
            {
                if (this.aggregate_item_ver == this.aggregate_item_hor)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0099, item2, item);
                }
            }

            return string.Empty;
        }

        #endregion
    }
}

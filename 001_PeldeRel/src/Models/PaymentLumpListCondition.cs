/*
 * Serves both as the lump payment list's search condition and as one result row. The payee ID
 * list, the payment date range and the sort choices are inputs, while the withdrawal fields and
 * the sum_ columns hold a row's totals. Every setter skips equal values and otherwise raises a
 * change notice through Livet's NotificationObject so bound controls refresh. The only validation
 * is the from/to payment date pair, reached through the IDataErrorInfo indexer during binding and
 * through RegistValid before a search. Error and the indexer carry JsonIgnore so Newtonsoft.Json
 * leaves them out when the object is serialized.
 */
using PeldeRel.Helpers;
using Livet;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払一括明細Model
    /// </summary>
    public class PaymentLumpListCondition : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// 支払先
        /// </summary>
        private List<int> _payment_id = new List<int>();
        /// <summary>
        /// 支払日FROM
        /// </summary>
        private DateTime? _payment_from;
        /// <summary>
        /// 支払日TO
        /// </summary>
        private DateTime? _payment_to;
        /// <summary>
        /// 並び順ラベル
        /// </summary>
        private string _sort_item_value;
        /// <summary>
        /// 並べ替え）項目選択
        /// </summary>
        private string _sort_item;
        /// <summary>
        /// 並べ替え）昇順
        /// </summary>
        private bool _ascending;
        /// <summary>
        /// 並べ替え）降順
        /// </summary>
        private bool _descending;
        /// <summary>
        /// 出金日
        /// </summary>
        private DateTime? _withdrawal_date;
        /// <summary>
        /// 出金番号
        /// </summary>
        private string _withdrawal_no;
        /// <summary>
        /// 支払先名
        /// </summary>
        private string _m_supplier_name;
        /// <summary>
        /// 現金_合計値
        /// </summary>
        private decimal? _sum_cash;
        /// <summary>
        /// 振込_合計値
        /// </summary>
        private decimal? _sum_transfer;
        /// <summary>
        /// 小切手_合計値
        /// </summary>
        private decimal? _sum_check;
        /// <summary>
        /// 手形_合計値
        /// </summary>
        private decimal? _sum_bill;
        /// <summary>
        /// 手形_合計値
        /// </summary>
        private decimal? _sum_credit;
        /// <summary>
        /// 相殺_合計値
        /// </summary>
        private decimal _sum_offset;
        /// <summary>
        /// 手数料_合計値
        /// </summary>
        private decimal? _sum_fee;
        /// <summary>
        /// 調整_合計値
        /// </summary>
        private decimal? _sum_Adjustment;
        /// <summary>
        /// その他_合計値
        /// </summary>
        private decimal? _sum_others;
        /// <summary>
        /// 横_合計値
        /// </summary>
        private decimal _sum_horizontal;
        /// <summary>
        /// 支払先テキストの配置
        /// </summary>
        private string _horizontalContentAlignment = System.Windows.HorizontalAlignment.Left.ToString();

        /// <summary>
        /// JsonIgnore keeps this member out of JSON output; the object-level error is always empty.
        /// </summary>
        [JsonIgnore]
        public string Error { get { return string.Empty; } }

        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Only the two date properties are checked; any other name returns null, which
                // means no error.
                string result = null;
                {
                    switch (columnName)
                    {
                        // Both ends share one cross-check, so the same message can show on either
                        // date field.
                        case "payment_from": // プロパティ名
                        case "payment_to":
                            // An empty string from the check means the pair is consistent.
                            result = PaymentDateValidation();   // 入力チェック
                            break;
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// 支払日FROM
        /// </summary>
        public DateTime? payment_from
        {
            get { return _payment_from; }
            set
            {
                // The guard also stops the paired notices below from firing when the value did not
                // change.
                if (_payment_from == value) { return; }
                _payment_from = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("payment_from");
                // Raising the paired name makes binding ask the indexer about payment_to again, so
                // its error appears or clears even though only payment_from was edited.
                this.RaisePropertyChanged("payment_to");
            }
        }

        /// <summary>
        /// 支払日TO
        /// </summary>
        public DateTime? payment_to
        {
            get { return _payment_to; }
            set
            {
                if (_payment_to == value) { return; }
                _payment_to = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("payment_to");
                // Same pairing in reverse: changing the end date re-validates the start date
                // field.
                this.RaisePropertyChanged("payment_from");
            }
        }

        /// <summary>
        /// 支払先
        /// </summary>
        public List<int> payment_id
        {
            get { return _payment_id; }
            set
            {
                // The lists are compared by reference, so adding or removing IDs inside the
                // existing list raises no notice; only assigning a different list does.
                if (_payment_id == value) { return; }
                _payment_id = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("payment_id");
            }
        }
        /// <summary>
        /// 並び順ラベル
        /// </summary>
        public string sort_item_value
        {
            // The label and the selected sort_item are set separately; nothing here keeps them in
            // step.
            get { return _sort_item_value; }
            set
            {
                if (_sort_item_value == value) { return; }
                _sort_item_value = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sort_item_value");
            }
        }
        /// <summary>
        /// 並べ替え）項目選択
        /// </summary>
        public string sort_item
        {
            get { return _sort_item; }
            set
            {
                if (_sort_item == value) { return; }
                _sort_item = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sort_item");
            }
        }
        /// <summary>
        /// 並べ替え）昇順
        /// </summary>
        public bool ascending
        {
            // Ascending and descending are independent flags; setting one does not clear the other
            // in this class.
            get { return _ascending; }
            set
            {
                if (_ascending == value) { return; }
                _ascending = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("ascending");
            }
        }
        /// <summary>
        /// 並べ替え）降順
        /// </summary>
        public bool descending
        {
            get { return _descending; }
            set
            {
                if (_descending == value) { return; }
                _descending = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("descending");
            }
        }
        /// <summary>
        /// 出金日
        /// </summary>
        public DateTime? withdrawal_date
        {
            // The withdrawal fields, the payee name and the sums are not covered by any validation
            // in this class.
            get { return _withdrawal_date; }
            set
            {
                if (_withdrawal_date == value) { return; }
                _withdrawal_date = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("withdrawal_date");
            }
        }
        /// <summary>
        /// 出金番号
        /// </summary>
        public string withdrawal_no
        {
            get { return _withdrawal_no; }
            set
            {
                if (_withdrawal_no == value) { return; }
                _withdrawal_no = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("withdrawal_no");
            }
        }
        /// <summary>
        /// 支払先名
        /// </summary>
        public string m_supplier_name
        {
            get { return _m_supplier_name; }
            set
            {
                // The guard comes before the totals check, so assigning 【合計】 again changes
                // nothing.
                if (_m_supplier_name == value) { return; }
                _m_supplier_name = value;
                // The totals row is recognized by its display name and right-aligned; nothing in
                // this class sets the alignment back to Left if the name later changes.
                if(value == "【合計】")
                {
                    // Going through the property raises HorizontalContentAlignment's own change
                    // notice for the binding.
                    HorizontalContentAlignment = HorizontalAlignment.Right.ToString();
                }
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("m_supplier_name");
            }
        }
        /// <summary>
        /// 現金_合計値
        /// </summary>
        public decimal? sum_cash
        {
            // The nullable totals can hold no amount instead of zero, while sum_offset and
            // sum_horizontal are plain decimals that start at 0.
            get { return _sum_cash; }
            set
            {
                if (_sum_cash == value) { return; }
                _sum_cash = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_cash");
            }
        }
        /// <summary>
        /// 振込_合計値
        /// </summary>
        public decimal? sum_transfer
        {
            get { return _sum_transfer; }
            set
            {
                if (_sum_transfer == value) { return; }
                _sum_transfer = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_transfer");
            }
        }
        /// <summary>
        /// 小切手_合計値
        /// </summary>
        public decimal? sum_check
        {
            get { return _sum_check; }
            set
            {
                if (_sum_check == value) { return; }
                _sum_check = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_check");
            }
        }
        /// <summary>
        /// 手形_合計値
        /// </summary>
        public decimal? sum_bill
        {
            get { return _sum_bill; }
            set
            {
                if (_sum_bill == value) { return; }
                _sum_bill = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_bill");
            }
        }
        /// <summary>
        /// 手形_合計値
        /// </summary>
        public decimal? sum_credit
        {
            get { return _sum_credit; }
            set
            {
                if (_sum_credit == value) { return; }
                _sum_credit = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_credit");
            }
        }
        /// <summary>
        /// 相殺_合計値
        /// </summary>
        public decimal sum_offset
        {
            // Being non-nullable, the offset total can never be blank, so an unset row still
            // reports 0.
            get { return _sum_offset; }
            set
            {
                if (_sum_offset == value) { return; }
                _sum_offset = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_offset");
            }
        }
        /// <summary>
        /// 手数料_合計値
        /// </summary>
        public decimal? sum_fee
        {
            get { return _sum_fee; }
            set
            {
                if (_sum_fee == value) { return; }
                _sum_fee = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_fee");
            }
        }
        /// <summary>
        /// 調整_合計値
        /// </summary>
        public decimal? sum_Adjustment
        {
            get { return _sum_Adjustment; }
            set
            {
                if (_sum_Adjustment == value) { return; }
                _sum_Adjustment = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_Adjustment");
            }
        }
        /// <summary>
        /// その他_合計値
        /// </summary>
        public decimal? sum_others
        {
            get { return _sum_others; }
            set
            {
                if (_sum_others == value) { return; }
                _sum_others = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_others");
            }
        }
        /// <summary>
        /// 横_合計値
        /// </summary>
        public decimal sum_horizontal
        {
            // Like sum_offset, this is a plain decimal, so a row with no data still holds 0.
            get { return _sum_horizontal; }
            set
            {
                if (_sum_horizontal == value) { return; }
                _sum_horizontal = value;
                // 画面にリアルタイム反映
                this.RaisePropertyChanged("sum_horizontal");
            }
        }

        /// <summary>
        /// 支払先テキストの配置
        /// </summary>
        public string HorizontalContentAlignment
        {
            // Starts as Left, matching ordinary payee rows, until a totals name switches it.
            get { return _horizontalContentAlignment; }
            set
            {
                // The value is the enum name text, Left or Right, as produced by
                // HorizontalAlignment.ToString().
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
            // Runs the full check on each call and is true only when no message remains.
            return (RegistValid().Count == 0);
        }

        /// <summary>
        /// 登録時の入力チェック
        /// </summary>
        /// <returns>エラー</returns>
        public List<string> RegistValid()
        {
            // 支払日
            List<string> validlist = new List<string>();
            // The single check returns string.Empty when valid, the following RemoveAll drops it,
            // and so an empty list means the search may proceed.
            validlist.Add(PaymentDateValidation());

            //  空行を削除
            validlist.RemoveAll(s => s == string.Empty);

            return validlist;
        }

        /// <summary>
        /// 支払日FROM/TO相関チェック
        /// </summary>
        /// <returns></returns>
        private string PaymentDateValidation()
        {
            // ToString on a null DateTime? gives an empty string, which fails to parse, so the
            // comparison runs only once both dates are set; a missing date on either side is not
            // an error here.
            if (DateTime.TryParse(payment_from.ToString(), out DateTime from))
            {
                if (DateTime.TryParse(payment_to.ToString(), out DateTime to))
                {
                    // Equal dates pass; from on the 10th and to on the 9th of the same month
                    // returns E0031.
                    if (to < from)
                    {
                        return ShowMessage.GetErrorMessage(Enums.MessageError.E0031);
                    }
                }
            }
            // An empty string, not null, signals success to both the indexer and RegistValid.
            return string.Empty;
        }
    }
}

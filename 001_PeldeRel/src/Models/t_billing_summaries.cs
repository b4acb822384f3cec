/*
 * Holds one billing closing summary row for WPF binding, with Prism change notification and
 * IDataErrorInfo validation. Each hand-written setter notifies only when the value really changes.
 * A few setters also set IsChanged, derive other fields or keep a pair of flags opposite each
 * other. CalcClosingDate turns a date string and up to three customer closing days into the latest
 * closing date on or before both that date and today. RegistValid and the indexer share three
 * private checks. The correlation check reads the login info from
 * PeldeRelWindow.CurrentProperties, so that entry must exist before it runs.
 */
using CSharpControls.Wpf;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace PeldeRel.Models
{
    /// <summary>
    /// 請求締情報テーブル
    /// </summary>
    public class t_billing_summaries : Prism.Mvvm.BindableBase, IDataErrorInfo
    {
        #region プロパティ
        //請求締情報テーブルID
        private int? _id;
        public int? id
        {
            get { return _id; }
            set
            {
                // Equality guard: assigning the current value returns before RaisePropertyChanged,
                // and every hand-written setter below repeats it. It also ends the mutual calls
                // between closing_kubun_Bulk and closing_kubun_Individual.
                if (_id == value)
                    return;
                _id = value;
                RaisePropertyChanged("id");
            }
        }
        //顧客契約テーブルID
        private int? _m_contract_id;
        public int? m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value)
                    return;
                _m_contract_id = value;
                RaisePropertyChanged("m_contract_id");
            }
        }
        //請求No
        private string _billing_no;
        public string billing_no
        {
            get { return _billing_no; }
            set
            {
                if (_billing_no == value)
                    return;
                _billing_no = value;
                RaisePropertyChanged("billing_no");
            }
        }
        //得意先マスタID
        private int? _m_supplier_id;
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                if (_m_supplier_id == value)
                    return;
                _m_supplier_id = value;
                RaisePropertyChanged("m_supplier_id");
            }
        }
        //プロジェクトベースID
        private int? _t_project_base_id;
        public int? t_project_base_id
        {
            get { return _t_project_base_id; }
            set
            {
                if (_t_project_base_id == value)
                    return;
                _t_project_base_id = value;
                RaisePropertyChanged("t_project_base_id");
            }
        }
        //締区分
        private int? _closing_kubun;
        public int? closing_kubun
        {
            get { return _closing_kubun; }
            set
            {
                if (_closing_kubun == value)
                    return;
                _closing_kubun = value;
                RaisePropertyChanged("closing_kubun");
            }
        }
        //締区分名
        public string disp_closing_kubun
        {
            get
            {
                // Computed on every read from the current closing_kubun, null included. The
                // closing_kubun setter raises no notification under this name.
                EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(ClosingEnum.Type));
                return converter.ConvertToString(this.closing_kubun);
            }
        }

        //前回請求金額
        private decimal? _last_billing_amount;
        public decimal? last_billing_amount
        {
            get { return _last_billing_amount; }
            set
            {
                if (_last_billing_amount == value)
                    return;
                _last_billing_amount = value;
                RaisePropertyChanged("last_billing_amount");
            }
        }

        //入金額
        private decimal? _payment_amount;
        public decimal? payment_amount
        {
            get { return _payment_amount; }
            set
            {
                if (_payment_amount == value)
                    return;
                _payment_amount = value;
                RaisePropertyChanged("payment_amount");
            }
        }

        //繰越額
        private int? _brought_forward_amount;
        /// <summary>
        /// Held as int?, unlike the decimal? amounts around it, so fractional values cannot be
        /// stored here.
        /// </summary>
        public int? brought_forward_amount
        {
            get { return _brought_forward_amount; }
            set
            {
                if (_brought_forward_amount == value)
                    return;
                _brought_forward_amount = value;
                RaisePropertyChanged("brought_forward_amount");
            }
        }

        //請求額全体金額
        private decimal? _total_amount;
        public decimal? total_amount
        {
            get { return _total_amount; }
            set
            {
                if (_total_amount == value)
                    return;
                _total_amount = value;
                RaisePropertyChanged("total_amount");
            }
        }

        //消費税額
        private decimal? _tax_amount;
        public decimal? tax_amount
        {
            get { return _tax_amount; }
            set
            {
                if (_tax_amount == value)
                    return;
                _tax_amount = value;
                RaisePropertyChanged("tax_amount");
            }
        }

        //請求額合計（税込）
        private decimal? _total_amount_tax_included;
        public decimal? total_amount_tax_included
        {
            get { return _total_amount_tax_included; }
            set
            {
                if (_total_amount_tax_included == value)
                    return;
                _total_amount_tax_included = value;
                RaisePropertyChanged("total_amount_tax_included");
            }
        }

        //前回請求額
        private decimal? _billing_amount;
        public decimal? billing_amount
        {
            get { return _billing_amount; }
            set
            {
                if (_billing_amount == value)
                    return;

                // Also marks the row as edited and raises billing_closing_date. The date check
                // requires a date once an amount exists, so WPF must query the indexer for the
                // date column again.
                _billing_amount = value;
                this.IsChanged = true;
                RaisePropertyChanged("billing_amount");
                RaisePropertyChanged("billing_closing_date");
            }
        }

        //前回請求日
        private DateTime? _billing_closing_date;
        public DateTime? billing_closing_date
        {
            get { return _billing_closing_date; }
            set
            {
                if (_billing_closing_date == value)
                    return;
                _billing_closing_date = value;
                // Mirror of billing_amount: the amount check requires an amount once a date
                // exists, so both columns are raised to make both cells re-validate.
                this.IsChanged = true;
                RaisePropertyChanged("billing_closing_date");
                RaisePropertyChanged("billing_amount");
            }
        }

        //前回請求日2
        private DateTime? _billing_closing_date2;
        public DateTime? billing_closing_date2
        {
            get { return _billing_closing_date2; }
            set
            {
                if (_billing_closing_date2 == value)
                    return;
                _billing_closing_date2 = value;
                RaisePropertyChanged("billing_closing_date2");
            }
        }

        //前回請求日2(表示用)
        private DateTime? _disp_billing_closing_date2;
        public DateTime? disp_billing_closing_date2
        {
            get { return _disp_billing_closing_date2; }
            set
            {
                if (_disp_billing_closing_date2 == value)
                    return;
                _disp_billing_closing_date2 = value;
                RaisePropertyChanged("disp_billing_closing_date2");
            }
        }

        //前回請求日(FROM)
        private DateTime? _billing_closing_date_from;
        public DateTime? billing_closing_date_from
        {
            get { return _billing_closing_date_from; }
            set
            {
                if (_billing_closing_date_from == value)
                    return;
                _billing_closing_date_from = value;
                RaisePropertyChanged("billing_closing_date_from");
            }
        }

        //前回請求日(TO)
        private DateTime? _billing_closing_date_to;
        public DateTime? billing_closing_date_to
        {
            get { return _billing_closing_date_to; }
            set
            {
                if (_billing_closing_date_to == value)
                    return;
                _billing_closing_date_to = value;
                RaisePropertyChanged("billing_closing_date_to");
            }
        }
        
        //一括
        private int? _closing_kubun_Bulk = 1;
        /// <summary>
        /// Starts at 1 while closing_kubun_Individual starts null, so a new row begins in the first
        /// mode of this radio-style pair.
        /// </summary>
        public int? closing_kubun_Bulk
        {
            get { return _closing_kubun_Bulk; }
            set
            {
                if (_closing_kubun_Bulk == value)
                    return;
                
                // Stored before the partner is touched, so the partner's reverse assignment sees
                // the new value and stops at its equality guard. For example, Bulk=1 sets
                // Individual=0; Individual's else-branch then finds Bulk already 1 and does
                // nothing. Values other than 0 and 1, and null, leave the partner unchanged.
                _closing_kubun_Bulk = value;
                if (_closing_kubun_Bulk == 1)
                {
                    this.closing_kubun_Individual = 0;
                }
                else if((_closing_kubun_Bulk == 0) && ((this.closing_kubun_Individual == 0) || (this.closing_kubun_Individual == null)))
                {
                    this.closing_kubun_Individual = 1;
                }
                RaisePropertyChanged("closing_kubun_Bulk");
            }
        }
        
        //個別
        private int?  _closing_kubun_Individual;
        public int? closing_kubun_Individual
        {
            get { return _closing_kubun_Individual; }
            set
            {
                if (_closing_kubun_Individual == value)
                    return;

                _closing_kubun_Individual = value;
                // Same rule in reverse. Individual=0 while Bulk is 0 or null flips Bulk to 1, and
                // that setter then writes Individual=0, which the guard ignores. This notification
                // is raised after the partner's.
                if (_closing_kubun_Individual == 1)
                {
                    this.closing_kubun_Bulk = 0;
                }
                else if ((_closing_kubun_Individual == 0) && ((this.closing_kubun_Bulk == 0) || (this.closing_kubun_Bulk == null)))
                {
                    this.closing_kubun_Bulk = 1;
                }
                RaisePropertyChanged("closing_kubun_Individual");
            }
        }
        
        //初回判定フラグ
        private byte? _first_balance_setting_flag;
        public byte? first_balance_setting_flag
        {
            get { return _first_balance_setting_flag; }
            set
            {
                if (_first_balance_setting_flag == value)
                    return;
                _first_balance_setting_flag = value;
                RaisePropertyChanged("first_balance_setting_flag");
            }
        }

        //請求書発行済フラグ
        private byte? _billing_issue_flag;
        public byte? billing_issue_flag
        {
            get { return _billing_issue_flag; }
            set
            {
                if (_billing_issue_flag == value)
                    return;
                _billing_issue_flag = value;
                RaisePropertyChanged("billing_issue_flag");
            }
        }

        //請求書発行日付
        private DateTime? _billing_issue_date;
        public DateTime? billing_issue_date
        {
            get { return _billing_issue_date; }
            set
            {
                if (_billing_issue_date == value)
                    return;
                _billing_issue_date = value;
                RaisePropertyChanged("billing_issue_date");
            }
        }

        //作成者ユーザー
        private int? _created_user;
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value)
                    return;
                _created_user = value;
                RaisePropertyChanged("created_user");
            }
        }

        //作成日時
        private DateTime? _created_at;
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (_created_at == value)
                    return;
                _created_at = value;
                RaisePropertyChanged("created_at");
            }
        }

        //更新者ユーザー
        private int? _updated_user;
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value)
                    return;
                _updated_user = value;
                RaisePropertyChanged("updated_user");
            }
        }

        //更新日時
        private DateTime? _updated_at;
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value)
                    return;
                _updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }

        //排他制御用更新日時
        private DateTime? _update_at;
        public DateTime? update_at
        {
            get { return _update_at; }
            set
            {
                if (_update_at == value)
                    return;
                _update_at = value;
                RaisePropertyChanged("update_at");
            }
        }

        //削除日時
        private DateTime? _deleted_at;
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                if (_deleted_at == value)
                    return;
                _deleted_at = value;
                RaisePropertyChanged("deleted_at");
            }
        }

        /// <summary>
        /// Constant label returned for every row; there is no setter and no notification.
        /// </summary>
        private const string _amount_kind = "請求";
        public string amount_kind
        {
            get { return _amount_kind; }
        }

        //前回請求日
        private DateTime? _last_billing_date;
        public DateTime? last_billing_date
        {
            get { return _last_billing_date; }
            set
            {
                if (_last_billing_date == value)
                    return;
                _last_billing_date = value;
                RaisePropertyChanged("last_billing_date");
            }
        }

        //得意先種別
        private int? _supplier_type;
        public int? supplier_type
        {
            get { return _supplier_type; }
            set
            {
                if (_supplier_type == value)
                    return;
                _supplier_type = value;
                // The customer type, code and name setters all set IsChanged, like the billing
                // amount and date.
                this.IsChanged = true;
                RaisePropertyChanged("supplier_type");
            }
        }
        public string supplier_type_detail
        {
            get
            {
                if (supplier_type.HasValue)
                {
                    // Any int is cast to the enum without a range check. The display text comes
                    // from EnumDisplayName, and a null type gives an empty string.
                    return EnumDisplayName.GetName<SupplierRelatedEnum.Type>((SupplierRelatedEnum.Type)this.supplier_type.Value);
                }
                return string.Empty;
            }
        }
        //個別構成フラグ
        private int? _is_supplier_type_Continuation;
        public int? is_supplier_type_Continuation
        {
            get { return _is_supplier_type_Continuation; }
            set
            {
                if (_is_supplier_type_Continuation == value)
                    return;
                _is_supplier_type_Continuation = value;
                RaisePropertyChanged("is_supplier_type_Continuation");
            }
        }

        //一括構成フラグ
        private int? _is_supplier_type_Glimpse;
        public int? is_supplier_type_Glimpse
        {
            get { return _is_supplier_type_Glimpse; }
            set
            {
                if (_is_supplier_type_Glimpse == value)
                    return;
                _is_supplier_type_Glimpse = value;
                RaisePropertyChanged("is_supplier_type_Glimpse");
            }
        }

        //得意先コード
        private string _supplier_cd;
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                if (_supplier_cd == value)
                    return;
                _supplier_cd = value;
                this.IsChanged = true;
                RaisePropertyChanged("supplier_cd");
            }
        }

        //得意先名称
        private string _supplier_name;
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value)
                    return;
                _supplier_name = value;
                this.IsChanged = true;
                RaisePropertyChanged("supplier_name");
            }
        }

        //締日1
        private int? _c_closing_date1;
        public int? c_closing_date1
        {
            get { return _c_closing_date1; }
            set
            {
                if (_c_closing_date1 == value)
                    return;
                _c_closing_date1 = value;
                // Derives closing_kubun only while it has no value: closing day 0 gives 2, and any
                // other value, null included, gives 1. Because the field is written directly, no
                // notification goes out for closing_kubun, and later changes to this day keep the
                // first derived value.
                if (!(this._closing_kubun.HasValue))
                {
                    if (_c_closing_date1 == 0)
                    {
                        this._closing_kubun = 2;
                    }
                    else
                    {
                        this._closing_kubun = 1;
                    }
                }

                RaisePropertyChanged("c_closing_date1");
            }
        }

        //締日2
        private int? _c_closing_date2;
        public int? c_closing_date2
        {
            get { return _c_closing_date2; }
            set
            {
                if (_c_closing_date2 == value)
                    return;
                _c_closing_date2 = value;
                RaisePropertyChanged("c_closing_date2");
            }
        }

        //締日3
        private int? _c_closing_date3;
        public int? c_closing_date3
        {
            get { return _c_closing_date3; }
            set
            {
                if (_c_closing_date3 == value)
                    return;
                _c_closing_date3 = value;
                RaisePropertyChanged("c_closing_date3");
            }
        }

        //請求書印刷対象除外
        private bool _not_print;
        /// <summary>
        /// Assigned only from outside; nothing in this class reads it.
        /// </summary>
        public bool not_print
        {
            get { return _not_print; }
            set
            {
                if (_not_print == value)
                    return;
                _not_print = value;
                RaisePropertyChanged("not_print");
            }
        }

        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        //入力可能フラグ
        private int _readonly_flag;
        public int readonly_flag
        {
            get { return _readonly_flag; }
            set
            {
                if (_readonly_flag == value)
                    return;

                _readonly_flag = value;

                if (_readonly_flag == 1)
                {
                    // readonly_flag 1 sets a fixed colour string for BackColor. Every other value,
                    // including the starting 0, sets "transparent", which matches the initial
                    // _backColor.
                    BackColor = "#A6A6A6";
                }
                else
                {
                    BackColor = "transparent";
                }
                RaisePropertyChanged("readonly_flag");
            }
        }
        private string _backColor = "transparent";
        public string BackColor
        {
            get { return _backColor; }
            set
            {
                if (_backColor == value)
                    return;

                _backColor = value;
                RaisePropertyChanged("BackColor");
            }
        }
        /// <summary>
        /// Set to true by the amount, date and customer setters. No code in this class sets it back
        /// to false.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value)
                    return;

                _IsChanged = value;
                RaisePropertyChanged("IsChanged");
            }
        }
        /// <summary>
        /// Plain auto-property with a fixed label and no change notification.
        /// </summary>
        public string OpenElectronic { get; set; } = "開く";

        #endregion プロパティ
        /// <summary>
        /// Values go through the setters, so notifications fire. billing_amount changes from null
        /// to 0 and therefore also sets IsChanged. t_project_base_id is already null, so its
        /// assignment hits the guard and does nothing.
        /// </summary>
        public t_billing_summaries()
        {
            //プロジェクトベースID
            this.t_project_base_id = null;
            //前回請求金額
            decimal decimalStartValue = 0;
            this.last_billing_amount = decimalStartValue;
            //入金額
            this.payment_amount = decimalStartValue;
            //繰越額
            this.brought_forward_amount = 0;
            //請求額全体金額
            this.total_amount = 0;
            //消費税額
            this.tax_amount = 0;
            //請求額合計（税込）
            this.total_amount_tax_included = 0;
            //前回請求額
            this.billing_amount = 0;
            //初回判定フラグ
            this.first_balance_setting_flag = 1;
        }

        /// <summary>
        /// 締日に該当する毎月の締日を取得
        /// </summary>
        /// <param name="closing_date"></param>
        /// <returns></returns>
        private DateTime CaclLastClosingDate(int? closing_date, string sDate)
        {
            // Parses sDate with the current culture, which throws on unreadable text. Value 30
            // means the last day of the month. If sDate falls before that month's last day, the
            // previous month's last day is used, and the result is pulled back again if it lies
            // after today. Any other nonzero day d is the d-th of sDate's month, moved one month
            // back when sDate is earlier. For example, with d=20 and sDate on the 15th, the result
            // is the 20th of the previous month.
            DateTime dtSpecifiedDate = DateTime.Parse(sDate);
            DateTime ClosingDate = DateTime.Today;
            if (closing_date == 30)
            {
                ClosingDate = new DateTime(dtSpecifiedDate.Year, dtSpecifiedDate.Month, 1).AddMonths(1).AddDays(-1);
                if (dtSpecifiedDate < ClosingDate)
                {
                    ClosingDate = new DateTime(dtSpecifiedDate.Year, dtSpecifiedDate.Month, 1).AddDays(-1);
                }
                if (DateTime.Today < ClosingDate)
                {
                    ClosingDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1);
                }
            }
            else if (closing_date != 0)
            {
                // The day must exist in sDate's month, or the DateTime constructor throws; the
                // same holds for today's month at the later clamp. Null falls back to day 1. A
                // closing day of 0 skips both branches and returns today.
                ClosingDate = new DateTime(dtSpecifiedDate.Year, dtSpecifiedDate.Month, closing_date.HasValue ? closing_date.Value : 1);
                if (dtSpecifiedDate < ClosingDate)
                {
                    // Equal to ClosingDate.AddMonths(-1); AddMonths clamps the day to the end of a
                    // shorter month.
                    ClosingDate = new DateTime(dtSpecifiedDate.Year, dtSpecifiedDate.Month, ClosingDate.Day).AddMonths(-1);
                }
                if (DateTime.Today < ClosingDate)
                {
                    // Clamp to today: a closing day later than today moves to the same day of the
                    // month before today's month.
                    ClosingDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, ClosingDate.Day).AddMonths(-1);
                }
            }
            // CalcClosingDate calls this for each nonzero closing day and takes the maximum. A
            // closing day of 0 uses the parsed sDate itself. A null day contributes
            // DateTime.MinValue, so it wins only when all three days are null.
            return ClosingDate;
        }

        /// <summary>
        /// 入力した年月から対象の締日を割り出す
        /// </summary>
        /// <param name="sDate"></param>
        /// <returns></returns>
        public DateTime CalcClosingDate(string sDate)
        {
            //１つ目の締日
            var dtClosingDate1 = (_c_closing_date1 != null) ? ((_c_closing_date1 == 0) ? DateTime.Parse(sDate) : CaclLastClosingDate(_c_closing_date1, sDate)) : DateTime.MinValue;
            //２つ目の締日
            var dtClosingDate2 = (_c_closing_date2 != null) ? ((_c_closing_date2 == 0) ? DateTime.Parse(sDate) : CaclLastClosingDate(_c_closing_date2, sDate)) : DateTime.MinValue;
            //３つ目の締日
            var dtClosingDate3 = (_c_closing_date3 != null) ? ((_c_closing_date3 == 0) ? DateTime.Parse(sDate) : CaclLastClosingDate(_c_closing_date3, sDate)) : DateTime.MinValue;
            //3つの締日の中から一番最後の日付を対象の締日とする
            return new List<DateTime>() { dtClosingDate1, dtClosingDate2, dtClosingDate3 }.Max();
        }
        /// <summary>
        /// Row-level error is always empty; WPF gets errors per column from the indexer. JsonIgnore
        /// keeps both members out of Newtonsoft serialization.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get { return String.Empty; }
        }

        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = null;

                switch (columnName)
                {
                    // The format check runs first, and the correlation check runs only when the
                    // format check passes, so one message is shown at a time. Columns not listed
                    // return null, meaning no error.
                    case "billing_closing_date":
                        result = this.BillingClosingDateValidation();
                        if (string.IsNullOrEmpty(result))
                        {
                            //基本日付相関チェック
                            result = this.CorrelationCheck();
                        }
                        break;
                    case "billing_amount":
                        result = this.BillingAmountValidation();
                        break;
                    default:
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// 印刷対象列表示
        /// </summary>
        public string billing_print_disp
        {
            get
            {
                // A closing_kubun of 2 shows "-" whatever the issue flag says. An issue flag of 1
                // shows the mark, and anything else shows an empty cell. This value is computed on
                // read and has no notification of its own.
                if (_closing_kubun == 2) { return "-"; }
                else if (billing_issue_flag == 1) { return "〇"; }
                else { return ""; }
            }

        }

        /// <summary>
        /// Runs the full check set (IsSingleCheck false), so the amount check is included.
        /// </summary>
        public bool IsRegistValid() => this.RegistValid().Count == 0;

        public List<string> RegistValid(bool IsSingleCheck = false)
        {
            List<string> colErrorMessage;

            // The single check drops the amount validation and keeps the date and correlation
            // checks.
            if (IsSingleCheck)
            {
                //前回請求日エラーチェック・基本日付相関チェック
                colErrorMessage = new List<string>() { this.BillingClosingDateValidation(), this.CorrelationCheck() };
            }
            else
            {
                //前回請求日エラーチェック・前回請求額エラーチェック・基本日付相関チェック
                colErrorMessage = new List<string>() { this.BillingClosingDateValidation(), this.BillingAmountValidation(), this.CorrelationCheck() };
            }
            // Each validator returns String.Empty when it passes, so this leaves only real
            // messages. An empty list means valid.
            colErrorMessage.RemoveAll(s => s == string.Empty);

            return colErrorMessage;
        }

        /// <summary>
        /// 登録パラメータに必要な値を補完する
        /// </summary>
        public void RegistParam()
        {
            //前回請求金額
            decimal decimalStartValue = 0;
            // Resets the derived amounts and the first-time flag to the constructor's starting
            // values. billing_amount and t_project_base_id keep their current values, and none of
            // these setters touch IsChanged.
            this.last_billing_amount = decimalStartValue;
            //入金額
            this.payment_amount = decimalStartValue;
            //繰越額
            this.brought_forward_amount = 0;
            //請求額全体金額
            this.total_amount = 0;
            //消費税額
            this.tax_amount = 0;
            //請求額合計（税込）
            this.total_amount_tax_included = 0;
            //初回判定フラグ
            this.first_balance_setting_flag = 1;
        }


        private string BillingClosingDateValidation()
        {
            string itemName = "前回請求日";
            if (this.billing_amount != null)
            {
                // The text form of a null DateTime? is empty, so this reports "required" exactly
                // when an amount is present and the date is null.
                if (string.IsNullOrWhiteSpace(this.billing_closing_date.ToString()))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { itemName });
                }
            }
            DateTime date;
            if (this.billing_closing_date != null)
            {
                // The value is already a DateTime; its text form is parsed again with the current
                // culture before the message is returned.
                if (!DateTime.TryParse(this.billing_closing_date.ToString(), out date))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { itemName, "日付" });
                }
            }
            return String.Empty;
        }
        private string BillingAmountValidation()
        {
            string itemName = "前回請求額";
            if (this.billing_closing_date != null)
            {
                // Counterpart of the date rule: once a date is entered, the amount becomes
                // required.
                if (this.billing_amount == null)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { itemName });
                }
            }
            decimal dec;
            if (this.billing_amount != null)
            {
                if (!decimal.TryParse(this.billing_amount.ToString(), out dec))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { itemName, "半角数字" });
                }
            }
            // A null amount has empty text, fails TryParse and passes here. Example: with
            // c_closing_date1 0, an amount of 500 returns E9999 and an amount of 0 passes.
            if (this.c_closing_date1 == 0 && decimal.TryParse(this.billing_amount.ToString(), out decimal price) && price != 0)
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { "随時は0以外指定できません。" });
            }
            return String.Empty;
        }
        private string CorrelationCheck()
        {
            // No date means nothing to correlate, so an empty date passes; the required rule is
            // handled by BillingClosingDateValidation.
            if (!this.billing_closing_date.HasValue) { return String.Empty; }
            string itemName = "前回請求日";

            // Casts the "LoginInfo" entry to m_login_users. The entry must be present and of that
            // type before any row with a date is validated.
            if (!(((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company.operation_date_start <= this.billing_closing_date))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0059, new string[] { "運用開始日", "以降", itemName });
            }

            // The date must lie within the range that starts at the company's operation start date
            // and ends today; the lower bound is checked first.
            if (!(this.billing_closing_date <= DateTime.Today))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0059, new string[] { "システム日付", "以前", itemName });
            }
            // c_closing_date1.Value throws if the first closing day is null, so a row with a date
            // must have one. The date passes when it matches the first closing day, or the second
            // or third where those have values; only when all of them fail is E0038 returned.
            if (!this.billing_closing_date.Value.VerifyClosingDate((ClosingEnum.ClosingDate)this.c_closing_date1.Value))
            {
                if (!(this.c_closing_date2.HasValue && this.billing_closing_date.Value.VerifyClosingDate((ClosingEnum.ClosingDate)this.c_closing_date2.Value)) &&
                    !(this.c_closing_date3.HasValue && this.billing_closing_date.Value.VerifyClosingDate((ClosingEnum.ClosingDate)this.c_closing_date3.Value))
                    )
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { itemName, "得意先の締日" });
                }
            }
            return String.Empty;
        }
    }
}

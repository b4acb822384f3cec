/*
 * Holds one supplier's accounts-payable balance row for binding. Each column is a nullable
 * property that raises PropertyChanged only when its value actually differs. Screen-only
 * properties add supplier display data, a check box, a read-only flag that drives the row
 * background, and IsChanged, which is set when the previous balance amount, previous closing date
 * or supplier name is edited. Validation runs through the IDataErrorInfo indexer for the two
 * balance fields and through RegistValid for the whole row, and both share the same private
 * checks. CalcClosingDate derives a closing date from closing_date_kubun and a date string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Prism.Mvvm;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;

namespace PeldeRel.Models
{
    /// <summary>
    /// 買掛残高集計
    /// </summary>
    public class t_accounts_payable_summaries : BindableBase, IDataErrorInfo
    {
        #region プロパティ

        // ※制約:列名を変更した場合は、下のswitchを修正すること

        /// <summary>
        /// ID
        /// </summary>
        private int? _id;

        /// <summary>
        /// 契約ID
        /// </summary>
        private int? _m_contract_id;

        /// <summary>
        /// 仕入先ID
        /// </summary>
        private int? _m_supplier_id;

        /// <summary>
        /// 当月出金額
        /// </summary>
        private decimal? _current_month_withdrawal_amount;

        /// <summary>
        /// 当月調整額
        /// </summary>
        private decimal? _current_month_adjustment_amount;

        /// <summary>
        /// 当月買掛増
        /// </summary>
        private decimal? _current_month_stocking_amount;

        /// <summary>
        /// 当月消費税
        /// </summary>
        private decimal? _current_month_tax;

        /// <summary>
        /// 前回買掛額
        /// </summary>
        private decimal? _current_accounts_payable_amount;

        /// <summary>
        /// 前回買掛日
        /// </summary>
        private DateTime? _currect_closing_date;

        /// <summary>
        /// 金額種別
        /// </summary>
        private const string _amount_kind = "買掛";

        /// <summary>
        /// 先行第一回目の取引フラグ（1:保存後・0：保存前）
        /// </summary>
        private byte? _first_balance_setting_flag;

        /// <summary>
        /// 作成ユーザー
        /// </summary>
        private int? _created_user;

        /// <summary>
        /// 作成日時
        /// </summary>
        private DateTime? _created_at;

        /// <summary>
        /// 更新ユーザー
        /// </summary>
        private int? _updated_user;

        /// <summary>
        /// 更新日時
        /// </summary>
        private DateTime? _updated_at;

        /// <summary>
        /// 削除日時
        /// </summary>
        private DateTime? _deleted_at;
        #endregion

        #region 画面展開用
        /// <summary>
        ///取引先コード
        /// </summary>
        private string _supplier_cd;
        /// <summary>
        ///取引先名称
        /// </summary>
        private string _supplier_name;
        /// <summary>
        ///締日（出力表示用）
        /// </summary>
        private int? _s_closing_date;
        /// <summary>
        ///選択時の背景色
        /// </summary>
        private string _backColor = "transparent";
        /// <summary>
        ///チェック
        /// </summary>
        private bool isChecked;
        /// <summary>
        /// 得意先マスタの読取専用フラグ
        /// </summary>
        private int _readonly_flag = 0;
        /// <summary>
        /// データ変更フラグ（取引先名を先に変更する場合はフラグを立ててほしい）
        /// </summary>
        private bool _IsChanged = false;
        /// <summary>
        /// 入力チェック用
        /// </summary>
        private byte? _closing_date_kubun;

        /// <summary>
        /// Backing field for lastConfirmClosingDate. When it is non-null and the row is not
        /// read-only, CorrelationCheck requires the previous closing date to fall strictly after
        /// it.
        /// </summary>
        private DateTime? _lastConfirmClosingDate;

        #endregion
        #region バインド
        /// <summary>
        /// データがエラーかどうかを示します
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            // Always empty, so the row never reports an object-level error; all messages come from
            // the per-column indexer.
            get { return string.Empty; }
        }

        /// <summary cref="IDataErrorInfo.this[]">
        /// コントローラ側から自身のデータを検証する場合に呼ばれるインデクサ
        /// </summary>
        /// <param name="columnName">検証対象プロパティ名</param>
        /// <returns>検証エラーメッセージ</returns>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Starts as null, so any column name the switch does not handle gets null back,
                // which binding treats as no error.
                var errResult = null as string;                                                     //返却用エラーメッセージ
                switch (columnName)                                                             //検証対象プロパティ名で分岐
                {
                    // The required and format check runs first, and the correlation check runs
                    // only when that passes, so at most one message is shown for the date.
                    case nameof(current_closing_date):
                        errResult = CurrentClosingDateValidation();
                        if (!string.IsNullOrEmpty(errResult)) { break; }
                        errResult = CorrelationCheck();
                        break;

                    // Only the amount rules are checked here; date-range rules apply only to the
                    // date column.
                    case nameof(current_accounts_payable_amount):
                        errResult = CurrentAccountsPayableAmountValidation();
                        break;
                }
                return errResult;
            }
        }
        #endregion
        #region プロパティアクセサ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public t_accounts_payable_summaries()
        {
            // New rows start with the four monthly amounts at zero rather than null. Each
            // assignment goes through the setter, so it raises PropertyChanged for that amount.
            current_month_withdrawal_amount = 0m;
            current_month_adjustment_amount = 0m;
            current_month_stocking_amount = 0m;
            current_month_tax = 0m;
        }
        
        /// <summary cref="t_accounts_payable_summaries.id">
        /// ID
        /// </summary> 
        public int? id
        {
            set
            {
                // Nullable.Equals treats two nulls as equal and compares values otherwise.
                // Assigning the same value, including null again, leaves the field untouched and
                // raises no notification, and every nullable setter below works the same way.
                if (Nullable.Equals(this._id, value) == false)
                {
                    this._id = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._id;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.m_contract_id">
        /// 契約ID
        /// </summary> 
        public int? m_contract_id
        {
            set
            {
                if (Nullable.Equals(this._m_contract_id, value) == false)
                {
                    this._m_contract_id = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._m_contract_id;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.m_supplier_id">
        /// 取引先ID
        /// </summary> 
        public int? m_supplier_id
        {
            set
            {
                if (Nullable.Equals(this._m_supplier_id, value) == false)
                {
                    this._m_supplier_id = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._m_supplier_id;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.current_month_withdrawal_amount">
        /// 当月出金額
        /// </summary> 
        public decimal? current_month_withdrawal_amount
        {
            set
            {
                if (Nullable.Equals(this._current_month_withdrawal_amount, value) == false)
                {
                    this._current_month_withdrawal_amount = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._current_month_withdrawal_amount;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.current_month_adjustment_amount">
        /// 調整額
        /// </summary> 
        public decimal? current_month_adjustment_amount
        {
            set
            {
                if (Nullable.Equals(this._current_month_adjustment_amount, value) == false)
                {
                    this._current_month_adjustment_amount = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._current_month_adjustment_amount;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.current_month_stocking_amount">
        /// 当月買掛増
        /// </summary> 
        public decimal? current_month_stocking_amount
        {
            set
            {
                if (Nullable.Equals(this._current_month_stocking_amount, value) == false)
                {
                    this._current_month_stocking_amount = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._current_month_stocking_amount;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.current_month_tax">
        /// 当月消費税
        /// </summary> 
        public decimal? current_month_tax
        {
            set
            {
                if (Nullable.Equals(this._current_month_tax, value) == false)
                {
                    this._current_month_tax = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._current_month_tax;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.current_accounts_payable_amount">
        /// 前回買掛額
        /// </summary> 
        public decimal? current_accounts_payable_amount
        {
            set
            {
                if (Nullable.Equals(this._current_accounts_payable_amount, value) == false)
                {
                    this._current_accounts_payable_amount = value;
                    // Editing the amount marks the row as changed. This class only ever sets
                    // IsChanged to true, so callers must reset it themselves.
                    IsChanged = true;
                    this.RaisePropertyChanged();
                    // The date is re-notified because its validation depends on the amount: a
                    // non-null amount makes the date required, so binding has to re-query the
                    // date's error message too.
                    this.RaisePropertyChanged(nameof(current_closing_date));
                }
            }
            get
            {
                return this._current_accounts_payable_amount;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.current_closing_date">
        /// 前回買掛日
        /// </summary> 
        public DateTime? current_closing_date
        {
            set
            {
                if (Nullable.Equals(this._currect_closing_date, value) == false)
                {
                    this._currect_closing_date = value;
                    // Editing the date marks the row as changed, just as the amount setter does.
                    IsChanged = true;
                    this.RaisePropertyChanged();
                    // Mirrors the amount setter: a non-null date makes the amount required, so the
                    // amount's error message is re-queried.
                    this.RaisePropertyChanged(nameof(current_accounts_payable_amount));
                }
            }
            get
            {
                return this._currect_closing_date;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.amount_kind">
        /// 金額種別
        /// </summary> 
        public string amount_kind
        {
            // Get-only and returns the constant, so the amount kind is the same for every
            // instance.
            get { return _amount_kind; }
        }

        /// <summary cref="t_accounts_payable_summaries.first_balance_setting_flag">
        /// 先行第一回目の取引フラグ（1:保存後・0：保存前）
        /// </summary> 
        public byte? first_balance_setting_flag
        {
            set
            {
                if (Nullable.Equals(this._first_balance_setting_flag, value) == false)
                {
                    this._first_balance_setting_flag = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._first_balance_setting_flag;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.created_user">
        /// 作成ユーザー
        /// </summary> 
        public int? created_user
        {
            set
            {
                if (Nullable.Equals(this._created_user, value) == false)
                {
                    this._created_user = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._created_user;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.created_at">
        /// 作成日時
        /// </summary> 
        public DateTime? created_at
        {
            set
            {
                if (Nullable.Equals(this._created_at, value) == false)
                {
                    this._created_at = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._created_at;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.updated_user">
        /// 更新ユーザー
        /// </summary> 
        public int? updated_user
        {
            set
            {
                if (Nullable.Equals(this._updated_user, value) == false)
                {
                    this._updated_user = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._updated_user;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.updated_at">
        /// 更新日時
        /// </summary> 
        public DateTime? updated_at
        {
            set
            {
                if (Nullable.Equals(this._updated_at, value) == false)
                {
                    this._updated_at = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._updated_at;
            }
        }

        /// <summary cref="t_accounts_payable_summaries.deleted_at">
        /// 削除日時
        /// </summary> 
        public DateTime? deleted_at
        {
            set
            {
                if (Nullable.Equals(this._deleted_at, value) == false)
                {
                    this._deleted_at = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._deleted_at;
            }
        }

        #region 画面展開用プロパティアクセサ
        /// <summary cref="m_partners.supplier_cd">
        /// 取引先コード
        /// </summary> 
        public string supplier_cd
        {
            set
            {
                // Plain string equality, so setting null over null or an identical text returns
                // before any notification.
                if (this._supplier_cd == value)
                {
                    return;
                }
                this._supplier_cd = value; this.RaisePropertyChanged();
            }
            get { return this._supplier_cd; }
        }

        /// <summary cref="m_partners.supplier_name">
        /// 取引先名称
        /// </summary> 
        public string supplier_name
        {
            set
            {
                if (this._supplier_name == value)
                {
                    return;
                }
                this._supplier_name = value;
                // Unlike supplier_cd, changing the name also marks the row as changed.
                IsChanged = true;
                this.RaisePropertyChanged();
            }
            get { return this._supplier_name; }
        }

        /// <summary cref="t_accounts_payable_summaries.s_closing_date">
        /// 締日（出力表示用）
        /// </summary> 
        public int? s_closing_date
        {
            set
            {
                if (Nullable.Equals(this._s_closing_date, value) == false)
                {
                    this._s_closing_date = value;
                    this.RaisePropertyChanged();
                }
            }
            // When this value is 0, CurrentAccountsPayableAmountValidation rejects any non-zero
            // previous amount.
            get
            {
                return this._s_closing_date;
            }
        }

        /// <summary cref="t_accounts_summaries.IsChecked">
        /// チェック
        /// </summary> 
        public bool IsChecked
        {
            set
            {
                if (this.isChecked == value)
                {
                    return;
                }
                // Only the check state changes here; the background colour is driven by
                // readonly_flag, not by this flag.
                this.isChecked = value; this.RaisePropertyChanged();
            }
            get { return this.isChecked; }
        }
        /// <summary cref="t_accounts_receivable_summaries.readonly_flag">
        /// 読取専用フラグ
        /// </summary>
        public int readonly_flag
        {
            set
            {
                if (this._readonly_flag == value)
                {
                    return;
                }
                this._readonly_flag = value;
                // A value of 1 paints the row grey and any other value restores transparent.
                // BackColor raises its own notification before this property's. A value of 1 also
                // skips the last-confirmed-date check in CorrelationCheck, and makes the
                // company-closing-day result ignored there.
                if (_readonly_flag == 1)
                {
                    BackColor = "#A6A6A6";
                }
                else
                {
                    BackColor = "transparent";
                }
                this.RaisePropertyChanged();
            }
            get { return this._readonly_flag; }
        }
        /// <summary cref="t_accounts_summaries.BackColor">
        /// 背景色
        /// </summary> 
        public string BackColor
        {
            set
            {
                if (this._backColor == value)
                {
                    return;
                }
                this._backColor = value;
                this.RaisePropertyChanged();
            }
            get { return this._backColor; }
        }
        /// <summary cref="t_accounts_receivable_summaries.IsChanged">
        /// データ変更フラグ（取引先名を先に変更する場合はフラグを立ててほしい）
        /// </summary>
        public bool IsChanged
        {
            set
            {
                // Skipping equal values means setting true on a row that is already changed raises
                // nothing.
                if (this._IsChanged == value)
                {
                    return;
                }
                this._IsChanged = value;
                this.RaisePropertyChanged();
            }
            get { return this._IsChanged; }
        }
        #region 締日取得ロジック

        /// <summary>
        /// 締日分類・請求日から締日を計算し返す
        /// </summary>
        /// <param name="closing_date">締日</param>
        /// <param name="sDate">請求日付</param>
        /// <returns>締日</returns>
        private DateTime CaclLastClosingDate(int? closing_date, string sDate)
        {
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // read, so callers must pass a parseable date.
            DateTime pDate = DateTime.Parse(sDate);
            // This is the result when closing_date is 0, because neither branch below runs in that
            // case. CalcClosingDate never passes 0, since it handles 0 itself.
            DateTime cDate = DateTime.Today;    //【9/16補足】月が空白の場合は本日日付を締日として表示する
            //日付が入力されている場合は計算する
            //入力された月の月末または締日と比較し
            if (closing_date == 30)    //月末
            {
                //但し対象日が入力された月の月末を超える場合は前月の末日
                cDate = new DateTime(pDate.Year, pDate.Month, 1);
                // Moves to the first of pDate's month, adds a month and steps back one day, which
                // gives the last day of pDate's month, whatever its length.
                cDate = cDate.AddMonths(1).AddDays(-1);
                // Only a date that is already the month's last day keeps that month. For example,
                // a date on the 15th of a 31-day month is before the 31st, so the result falls
                // back to the last day of the previous month.
                if (pDate < cDate)
                {
                    cDate = new DateTime(pDate.Year, pDate.Month, 1).AddDays(-1);
                }
                // The result may never be later than today. If it is, it becomes the last day of
                // the month before today's month.
                if (DateTime.Today < cDate)
                {
                    cDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1);
                }
            }
            else if(closing_date != 0)    //随時以外
            {
                //締日が入力されている場合
                cDate = new DateTime(pDate.Year, pDate.Month, closing_date ?? 1);
                // The closing day in pDate's month is tried first, and a closing day larger than
                // that month's length makes the constructor throw ArgumentOutOfRangeException. For
                // example, with closing day 20, a date on the 25th keeps the 20th of its own
                // month. A date on the 10th falls back to the 20th of the previous month.
                if (pDate < cDate)
                {
                    // AddMonths clamps the day when the previous month is shorter, so the result
                    // stays a valid date.
                    cDate = new DateTime(pDate.Year, pDate.Month, cDate.Day).AddMonths(-1);
                }
                if (DateTime.Today < cDate)
                {
                    // This clamps a future result to the same closing day one month before today's
                    // month. The constructor throws if today's month lacks that day.
                    cDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, cDate.Day).AddMonths(-1);
                }
            }
            return cDate;
        }
        /// <summary>
        /// 締日取得メソッド
        /// </summary>
        /// <param name="sDate"></param>
        /// <returns></returns>
        public DateTime CalcClosingDate(string sDate)
        {
            // 締日分類が選択されているかどうか
            if (this.closing_date_kubun != null)
            {
                // A kubun of 0 returns the given date itself. Any other value is passed on as the
                // closing day, where 30 means month end.
                if (this.closing_date_kubun != 0)
                {
                    //随時以外の場合
                    return CaclLastClosingDate(this.closing_date_kubun, sDate);
                }
                else
                {
                    return DateTime.Parse(sDate);
                }
            }
            // DateTime.MinValue is returned when no kubun is set, and callers have to test for it
            // because no exception is raised.
            return DateTime.MinValue;
        }

        #endregion
        #endregion
        #endregion
        #region バリデーションチェック


        /// <summary>
        /// バリデーションチェック
        /// （入力チェックでエラーがないかどうかを確認します）
        /// </summary>
        /// <returns>true:エラー無し、false:エラーあり</returns>
        public bool IsRegistValid()
        {
            // Runs the full check, with IsSingleCheck false, and is valid only when no message
            // remains.
            return RegistValid().Count == 0;
        }
        #region バリデーション
        /// <summary>
        /// 画面の入力値のバリデーション
        /// </summary>
        /// <returns>エラーメッセージ</returns>
        public List<string> RegistValid(bool IsSingleCheck = false)
        {
            //入力された値を入力チェック
            var retStrList = null as List<string>;
            // The single check runs only the two date checks and leaves out the amount check.
            // Messages keep their list order: date format, then amount, then correlation.
            if (IsSingleCheck)
            {
                //最終残高日、最終残高額のみのチェック
                retStrList = new List<string>
                {
                    //前回買掛日確認
                    CurrentClosingDateValidation(),
                    CorrelationCheck(),
                };
            }
            else
            {
                //すべてのプロパティ
                retStrList = new List<string>
                {
                    //前回買掛日確認
                    CurrentClosingDateValidation(),
                    //前回買掛額確認
                    CurrentAccountsPayableAmountValidation(),
                    //前回買掛日の相関チェック
                    CorrelationCheck()
                };
            }
            //エラーメッセージに空文字があれば削除する
            retStrList.RemoveAll(x => x == string.Empty);
            // Only empty strings are removed, so the list contains just the real messages, in
            // check order.
            return retStrList;
        }

        /// <summary>
        /// 前回買掛日のチェック
        /// </summary>
        /// <returns>エラーメッセージ</returns>
        private string CurrentClosingDateValidation()
        {
            string name = "前回買掛日";
            if(this.current_accounts_payable_amount != null)
            {
                // ToString on a null DateTime? yields an empty string, so this test is true
                // exactly when the date is null. A non-null amount therefore makes the date
                // required.
                if (string.IsNullOrWhiteSpace(this.current_closing_date.ToString()))
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, name);       //E0001="{0}を入力してください。"
                }
            }
            if (this.current_closing_date != null)
            {
                DateTime dt;
                // The date is turned into text and parsed back with the current culture, and the
                // format message is returned if that parse fails.
                if (DateTime.TryParse(this.current_closing_date.ToString(), out dt) == false)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0038, name, "日付");
                }
            }

            return string.Empty;        //問題が無かった場合は空文字を返す
        }

        /// <summary>
        /// 前回買掛額のチェック
        /// </summary>
        /// <returns>エラーメッセージ</returns>
        private string CurrentAccountsPayableAmountValidation()
        {
            string name = "前回買掛額";
            // This is the reverse of the date rule: once a date is entered, the amount becomes
            // required.
            if (this.current_closing_date != null)
            {
                if (this.current_accounts_payable_amount == null)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0001, name);       //E0001="{0}を入力してください。"
                }
            }
            if (this.current_accounts_payable_amount != null)
            {
                //正規表現による確認
                decimal dt;
                // The amount is turned into text and parsed back as a decimal, and the
                // number-format message is returned if that parse fails.
                if (decimal.TryParse(this.current_accounts_payable_amount.ToString(), out dt) == false)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0038, name, "半角数字");
                }
            }

            // A display closing day of 0 allows only a zero balance. For example, an amount of
            // 1500 gives the error and 0 passes. A null amount turns into empty text, which fails
            // TryParse, so no message is produced in that case.
            if (this.s_closing_date == 0)
            {
                decimal dt;
                if (decimal.TryParse(this.current_accounts_payable_amount.ToString(), out dt))
                {
                    if (dt != decimal.Zero)
                    {
                        return ShowMessage.GetErrorMessage(MessageError.E9999, "随時は0以外指定できません。");
                    }
                }
            }
            return string.Empty;        //問題が無かった場合は空文字を返す
        }

        /// <summary>
        /// 前回買掛日の相関チェック
        /// </summary>
        /// <returns>エラーメッセージ</returns>
        private string CorrelationCheck()
        {
            // Without a date there is nothing to compare, so the correlation rules pass.
            if (this.current_closing_date == null)
            {
                return string.Empty;
            }
            var name = "前回買掛日";
            // Reads the login user stored under "LoginInfo". That entry must exist and be an
            // m_login_users, or the lookup or cast fails before any message is built.
            var userInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // The date must be on or after the company's operation start date. Because the test is
            // written as "== false", any comparison that comes out false triggers the message.
            if(this.current_closing_date >= userInfo.m_own_company.operation_date_start == false)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0059, "運用開始日", "以降", name);       //E0059="{0}は{1}{2}を選択してください。"
            }
            // The date must not be after today. DateTime.Today is midnight, so a value carrying a
            // later time on today's date also fails.
            if (this.current_closing_date <= DateTime.Today == false)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0059, "システム日付", "以前", name);       //E0059="{0}は{1}{2}を選択してください。"
            }
            // For editable rows with a confirmed previous closing, the date must be strictly
            // later. A date equal to that closing date is rejected.
            if(this.lastConfirmClosingDate != null && readonly_flag == 0)
            {
                if (this.current_closing_date <= this.lastConfirmClosingDate)
                {
                    return ShowMessage.GetErrorMessage(MessageError.E0059, "前回買掛締日", "以降", name);       //E0059="{0}は{1}{2}を選択してください。"
                }
            }
            // The date must match the company's closing-day rule. VerifyClosingDate and
            // closing_date_kubun.Value are evaluated before the read-only test, so a null company
            // kubun throws even on read-only rows, and the result is only ignored when
            // readonly_flag is not 0.
            if(this.current_closing_date.Value.VerifyClosingDate((ClosingEnum.ClosingDate)userInfo.m_own_company.closing_date_kubun.Value) == false && readonly_flag == 0)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, name, "自社情報の締日");
            }

            // Reached only when all four rules pass, so the caller gets an empty message.
            return string.Empty;        //問題が無かった場合は空文字を返す
        }
        #endregion
        #endregion
#region フィールド

        /// <summary>
        /// 締日分類
        /// </summary>
        public byte? closing_date_kubun
        {
            set
            {
                // CalcClosingDate reads this value. Null makes it return DateTime.MinValue, and 0
                // makes it return the parsed input date unchanged.
                if (Nullable.Equals(this._closing_date_kubun, value) == false)
                {
                    this._closing_date_kubun = value;
                    this.RaisePropertyChanged();
                }
            }
            get
            {
                return this._closing_date_kubun;
            }
        }

        /// <summary>
        /// 前回締処理_締日
        /// </summary>
        public DateTime? lastConfirmClosingDate
        {
            set
            {
                // The lifted == on DateTime? treats two nulls as equal, matching the
                // Nullable.Equals check in the other setters.
                if (value == this._lastConfirmClosingDate) return;
                this._lastConfirmClosingDate = value;
                this.RaisePropertyChanged();
            }
            get
            {
                return this._lastConfirmClosingDate;
            }
        }
        #endregion
    }
}

/*
 * Holds one bulk payment setting row for data binding: the stored columns, up to three withdrawal
 * entries (kubun, amount, fee, adjustment, bank, deadline, recital), the derived totals, and two
 * row flags. Every setter returns early when the value is unchanged and otherwise raises a
 * property change notification through Prism's BindableBase. Many setters also set IsChanged to
 * true. The amount, fee and adjustment setters call AmountCalculation, which rewrites the
 * per-entry totals and the column sums through their own setters so bound views refresh. lock_flag
 * drives BackColor, and the kubunN_name getters turn kubun values into display text on every read.
 */
using PeldeRel.Enums;
using Prism.Mvvm;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// 支払い対象一括設定
    /// </summary>
    public class t_payment_lumps : BindableBase
    {
        #region プロパティ

        /// <summary>
        /// 背景色
        /// </summary>
        private string _backColor = "transparent";

        #endregion

        #region DBフィールドのプロパティ
        /// <summary>
        /// Setting id does not mark IsChanged. Only the value change itself is reported.
        /// </summary>
        public int? id
        {
            get { return _id; }
            set
            {
                // The early return on equal values keeps bindings from reacting to writes that
                // change nothing. With nullable ints, null == null is true, so writing null over
                // null also returns here.
                if (_id == value)
                    return;

                _id = value;
                RaisePropertyChanged(nameof(id));
            }
        }
        private int? _id;

        /// <summary>
        /// The key is a non-nullable int that defaults to 0 until assigned. It does not touch
        /// IsChanged.
        /// </summary>
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value)
                    return;

                _m_contract_id = value;
                RaisePropertyChanged(nameof(m_contract_id));
            }
        }
        private int _m_contract_id;

        public string withdrawal_no
        {
            get { return _withdrawal_no; }
            set
            {
                // String == compares by value, so writing the same text again, or null over null,
                // raises no notification.
                if (_withdrawal_no == value)
                    return;

                _withdrawal_no = value;
                RaisePropertyChanged(nameof(withdrawal_no));
            }
        }
        private string _withdrawal_no;

        /// <summary>
        /// The date is part of the edit state: assigning a new value sets IsChanged before this
        /// property's own notification fires.
        /// </summary>
        public DateTime? withdrawal_date
        {
            get { return _withdrawal_date; }
            set
            {
                if (_withdrawal_date == value)
                    return;

                _withdrawal_date = value;
                // IsChanged raises its own notification first, so listeners see IsChanged flip
                // before withdrawal_date changes. This class never sets it back to false.
                IsChanged = true;
                RaisePropertyChanged(nameof(withdrawal_date));
            }
        }
        private DateTime? _withdrawal_date;
        public int? m_supplier_id
        {
            get { return _m_supplier_id; }
            set
            {
                if (_m_supplier_id == value)
                    return;

                _m_supplier_id = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(m_supplier_id));
            }
        }
        private int? _m_supplier_id;
        public int? m_own_company_staff_id
        {
            get { return _m_own_company_staff_id; }
            set
            {
                if (_m_own_company_staff_id == value)
                    return;

                _m_own_company_staff_id = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(m_own_company_staff_id));
            }
        }
        private int? _m_own_company_staff_id;

        /// <summary>
        /// The getter maps null to 0, so readers never see null. The setter compares the raw field,
        /// though. With the field null, assigning 0 stores 0 and still raises a notification, even
        /// though the getter already reported 0.
        /// </summary>
        public decimal? withdrawal_amount_sum
        {
            get { return _withdrawal_amount_sum ?? 0; }
            set
            {
                if (_withdrawal_amount_sum == value)
                    return;

                // This is a derived sum written by AmountCalculation, so it does not mark
                // IsChanged.
                _withdrawal_amount_sum = value;
                RaisePropertyChanged(nameof(withdrawal_amount_sum));
            }
        }
        private decimal? _withdrawal_amount_sum;

        public decimal? transfer_fee_sum
        {
            get { return _transfer_fee_sum ?? 0; }
            set
            {
                if (_transfer_fee_sum == value)
                    return;

                _transfer_fee_sum = value;
                RaisePropertyChanged(nameof(transfer_fee_sum));
            }
        }
        private decimal? _transfer_fee_sum;

        public decimal? adjustment_amount_sum
        {
            get { return _adjustment_amount_sum ?? 0; }
            set
            {
                if (_adjustment_amount_sum == value)
                    return;

                _adjustment_amount_sum = value;
                RaisePropertyChanged(nameof(adjustment_amount_sum));
            }
        }
        private decimal? _adjustment_amount_sum;

        public decimal? withdrawal_total_amount
        {
            get { return _withdrawal_total_amount ?? 0; }
            set
            {
                if (_withdrawal_total_amount == value)
                    return;

                _withdrawal_total_amount = value;
                RaisePropertyChanged(nameof(withdrawal_total_amount));
            }
        }
        private decimal? _withdrawal_total_amount;

        /// <summary>
        /// Changing the kubun also raises notifications for handling_bank_id1 and bill_deadline_1
        /// without changing their values. Bindings on those two properties re-read them whenever
        /// the kubun changes.
        /// </summary>
        public int? kubun_1
        {
            get { return _kubun_1; }
            set
            {
                if (_kubun_1 == value)
                    return;

                _kubun_1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(kubun_1));
                RaisePropertyChanged(nameof(handling_bank_id1));
                RaisePropertyChanged(nameof(bill_deadline_1));
            }
        }
        private int? _kubun_1;
        /// <summary>
        /// Editing an amount marks the row changed and recomputes every total before this
        /// property's own notification is raised.
        /// </summary>
        public decimal? withdrawal_amount_1
        {
            get { return _withdrawal_amount_1; }
            set
            {
                if (_withdrawal_amount_1 == value)
                    return;

                // The field must be stored before AmountCalculation runs, because the calculation
                // reads the new value back through the getter. Example: amount 1000,
                // transfer_fee_1 440, adjustment_amount_1 null gives withdrawal_total_1 1440.
                _withdrawal_amount_1 = value;
                IsChanged = true;
                AmountCalculation();
                RaisePropertyChanged(nameof(withdrawal_amount_1));
            }
        }
        private decimal? _withdrawal_amount_1;
        public decimal? transfer_fee_1
        {
            get { return _transfer_fee_1; }
            set
            {
                if (_transfer_fee_1 == value)
                    return;

                _transfer_fee_1 = value;
                IsChanged = true;
                // A fee change feeds both withdrawal_total_1 and transfer_fee_sum, so both are
                // recomputed here.
                AmountCalculation();
                RaisePropertyChanged(nameof(transfer_fee_1));
            }
        }
        private decimal? _transfer_fee_1;
        public decimal? adjustment_amount_1
        {
            get { return _adjustment_amount_1; }
            set
            {
                if (_adjustment_amount_1 == value)
                    return;

                _adjustment_amount_1 = value;
                IsChanged = true;
                // Adjustments are added with their sign, so a negative adjustment lowers the entry
                // total and the grand total.
                AmountCalculation();
                RaisePropertyChanged(nameof(adjustment_amount_1));
            }
        }
        private decimal? _adjustment_amount_1;
        /// <summary>
        /// The bank id is stored as given. Its notification is also raised by kubun_1's setter.
        /// </summary>
        public int? handling_bank_id1
        {
            get { return _handling_bank_id1; }
            set
            {
                if (_handling_bank_id1 == value)
                    return;

                _handling_bank_id1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(handling_bank_id1));
            }
        }
        private int? _handling_bank_id1;
        /// <summary>
        /// The deadline is stored as given. Its notification is also raised by kubun_1's setter.
        /// </summary>
        public DateTime? bill_deadline_1
        {
            get { return _bill_deadline_1; }
            set
            {
                if (_bill_deadline_1 == value)
                    return;

                _bill_deadline_1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(bill_deadline_1));
            }
        }
        private DateTime? _bill_deadline_1;
        /// <summary>
        /// Free text for the first entry. It marks IsChanged but does not affect any total.
        /// </summary>
        public string recital_1
        {
            get { return _recital_1; }
            set
            {
                if (_recital_1 == value)
                    return;

                _recital_1 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(recital_1));
            }
        }
        private string _recital_1;
        public decimal? withdrawal_total_1
        {
            // The entry total reads as 0 while unset. It is fully rewritten by every
            // AmountCalculation call.
            get { return _withdrawal_total_1 ?? 0; }
            set
            {
                if (_withdrawal_total_1 == value)
                    return;

                _withdrawal_total_1 = value;
                RaisePropertyChanged(nameof(withdrawal_total_1));
            }
        }
        private decimal? _withdrawal_total_1;
        public int? kubun_2
        {
            get { return _kubun_2; }
            set
            {
                if (_kubun_2 == value)
                    return;

                // This follows the same pattern as kubun_1. The kubun write is followed by refresh
                // notifications for the second entry's bank id and deadline.
                _kubun_2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(kubun_2));
                RaisePropertyChanged(nameof(handling_bank_id2));
                RaisePropertyChanged(nameof(bill_deadline_2));
            }
        }
        private int? _kubun_2;
        public decimal? withdrawal_amount_2
        {
            get { return _withdrawal_amount_2; }
            set
            {
                if (_withdrawal_amount_2 == value)
                    return;

                _withdrawal_amount_2 = value;
                IsChanged = true;
                // Amount edits on the second entry trigger the same full recalculation as the
                // first entry.
                AmountCalculation();
                RaisePropertyChanged(nameof(withdrawal_amount_2));
            }
        }
        private decimal? _withdrawal_amount_2;
        public decimal? transfer_fee_2
        {
            get { return _transfer_fee_2; }
            set
            {
                if (_transfer_fee_2 == value)
                    return;
                _transfer_fee_2 = value;
                IsChanged = true;
                AmountCalculation();
                RaisePropertyChanged(nameof(transfer_fee_2));
            }
        }
        private decimal? _transfer_fee_2;
        public decimal? adjustment_amount_2
        {
            // Unlike adjustment_amount_1 and adjustment_amount_3, this getter maps null to 0, so a
            // bound field shows 0 instead of an empty value. The setter compares the raw field, so
            // writing 0 over null stores it, sets IsChanged and recalculates.
            get { return _adjustment_amount_2 ?? 0; }
            set
            {
                if (_adjustment_amount_2 == value)
                    return;

                _adjustment_amount_2 = value;
                IsChanged = true;
                // AmountCalculation reads this property's getter, so a null field already counts
                // as 0 there.
                AmountCalculation();
                RaisePropertyChanged(nameof(adjustment_amount_2));
            }
        }
        private decimal? _adjustment_amount_2;
        /// <summary>
        /// The bank id is stored as given. kubun_2's setter also raises its notification.
        /// </summary>
        public int? handling_bank_id2
        {
            get { return _handling_bank_id2; }
            set
            {
                if (_handling_bank_id2 == value)
                    return;

                _handling_bank_id2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(handling_bank_id2));
            }
        }
        private int? _handling_bank_id2;
        /// <summary>
        /// The deadline is stored as given. kubun_2's setter also raises its notification.
        /// </summary>
        public DateTime? bill_deadline_2
        {
            get { return _bill_deadline_2; }
            set
            {
                if (_bill_deadline_2 == value)
                    return;

                _bill_deadline_2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(bill_deadline_2));
            }
        }
        private DateTime? _bill_deadline_2;
        public string recital_2
        {
            get { return _recital_2; }
            set
            {
                if (_recital_2 == value)
                    return;

                _recital_2 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(recital_2));
            }
        }
        private string _recital_2;

        public decimal? withdrawal_total_2
        {
            // Unlike withdrawal_total_1 and withdrawal_total_3, this getter returns the raw field.
            // It is null until AmountCalculation first runs and never null afterwards.
            get { return _withdrawal_total_2; }
            set
            {
                if (_withdrawal_total_2 == value)
                    return;

                _withdrawal_total_2 = value;
                RaisePropertyChanged(nameof(withdrawal_total_2));
            }
        }
        private decimal? _withdrawal_total_2;
        public int? kubun_3
        {
            get { return _kubun_3; }
            set
            {
                if (_kubun_3 == value)
                    return;

                // This is the third entry's kubun, with refresh notifications for
                // handling_bank_id3 and bill_deadline_3.
                _kubun_3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(kubun_3));
                RaisePropertyChanged(nameof(handling_bank_id3));
                RaisePropertyChanged(nameof(bill_deadline_3));
            }
        }
        private int? _kubun_3;
        public decimal? withdrawal_amount_3
        {
            get { return _withdrawal_amount_3; }
            set
            {
                if (_withdrawal_amount_3 == value)
                    return;

                _withdrawal_amount_3 = value;
                IsChanged = true;
                // Third-entry amount, fee and adjustment edits all route through the same
                // recalculation.
                AmountCalculation();
                RaisePropertyChanged(nameof(withdrawal_amount_3));
            }
        }
        private decimal? _withdrawal_amount_3;
        public decimal? transfer_fee_3
        {
            get { return _transfer_fee_3; }
            set
            {
                if (_transfer_fee_3 == value)
                    return;

                _transfer_fee_3 = value;
                IsChanged = true;
                AmountCalculation();
                RaisePropertyChanged(nameof(transfer_fee_3));
            }
        }
        private decimal? _transfer_fee_3;
        /// <summary>
        /// This getter passes null through. AmountCalculation treats null as 0 with its own ?? 0.
        /// </summary>
        public decimal? adjustment_amount_3
        {
            get { return _adjustment_amount_3; }
            set
            {
                if (_adjustment_amount_3 == value)
                    return;

                _adjustment_amount_3 = value;
                IsChanged = true;
                AmountCalculation();
                RaisePropertyChanged(nameof(adjustment_amount_3));
            }
        }
        private decimal? _adjustment_amount_3;
        public int? handling_bank_id3
        {
            get { return _handling_bank_id3; }
            set
            {
                if (_handling_bank_id3 == value)
                    return;

                _handling_bank_id3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(handling_bank_id3));
            }
        }
        private int? _handling_bank_id3;
        public DateTime? bill_deadline_3
        {
            get { return _bill_deadline_3; }
            set
            {
                if (_bill_deadline_3 == value)
                    return;

                _bill_deadline_3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(bill_deadline_3));
            }
        }
        private DateTime? _bill_deadline_3;
        public string recital_3
        {
            // Free text for the third entry. It marks IsChanged but does not affect any total.
            get { return _recital_3; }
            set {
                if (_recital_3 == value)
                    return;

                _recital_3 = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(recital_3));
            }
        }
        private string _recital_3;
        public decimal? withdrawal_total_3
        {
            // The total reads as 0 while unset, matching withdrawal_total_1.
            get { return _withdrawal_total_3 ?? 0; }
            set
            {
                if (_withdrawal_total_3 == value)
                    return;

                _withdrawal_total_3 = value;
                RaisePropertyChanged(nameof(withdrawal_total_3));
            }
        }
        private decimal? _withdrawal_total_3;
        
        /// <summary>
        /// The closing target date is not part of the tracked edit state: it never sets IsChanged.
        /// </summary>
        public DateTime? payment_closing_target_date
        {
            get { return _payment_closing_target_date; }
            set
            {
                if (_payment_closing_target_date == value)
                    return;

                _payment_closing_target_date = value;
                RaisePropertyChanged(nameof(payment_closing_target_date));
            }
        }
        private DateTime? _payment_closing_target_date;
        public DateTime? confirmed_date
        {
            // Setting the confirmation date does not mark IsChanged or touch lock_flag and
            // BackColor.
            get { return _confirmed_date; }
            set
            {
                if (_confirmed_date == value)
                    return;

                _confirmed_date = value;
                RaisePropertyChanged(nameof(confirmed_date));
            }
        }
        private DateTime? _confirmed_date;
        public int lock_flag
        {
            // Only the value 1 greys the row. Any other value (0, 2, -1) restores a transparent
            // background. The initial lock_flag of 0 and the initial transparent colour already
            // agree, so no assignment is needed at construction.
            get { return _lock_flag; }
            set
            {
                if (_lock_flag == value)
                    return;

                _lock_flag = value;

                // BackColor is assigned before lock_flag's notification is raised, so its change
                // notification reaches listeners first.
                if (_lock_flag == 1)
                {
                    BackColor = "#A6A6A6";
                }
                else
                {
                    BackColor = "transparent";
                }

                RaisePropertyChanged(nameof(lock_flag));
            }
        }
        private int _lock_flag;

        /// <summary>
        /// 背景色
        /// </summary>
        public string BackColor
        {
            // The colour string starts as "transparent". Its public setter can override it, but
            // the next lock_flag change overwrites it again.
            get { return _backColor; }
            set
            {
                if (_backColor == value)
                    return;

                _backColor = value;
                RaisePropertyChanged(nameof(BackColor) );
            }
        }
        /// <summary>
        /// The created and updated audit columns below never mark IsChanged, so loading or stamping
        /// them leaves the row's edit flag untouched.
        /// </summary>
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value)
                    return;

                _created_user = value;
                RaisePropertyChanged(nameof(created_user));
            }
        }
        private int? _created_user;

        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (_created_at == value)
                    return;

                _created_at = value;
                RaisePropertyChanged(nameof(created_at));
            }
        }
        private DateTime? _created_at;

        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value)
                    return;

                _updated_user = value;
                RaisePropertyChanged(nameof(updated_user));
            }
        }
        private int? _updated_user;

        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value)
                    return;

                _updated_at = value;
                RaisePropertyChanged(nameof(updated_at));
            }
        }
        private DateTime? _updated_at;

        /// <summary>
        /// deleted_at is stored and notified like the audit columns. Nothing in this class reacts
        /// to it.
        /// </summary>
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                if (_deleted_at == value)
                    return;

                _deleted_at = value;
                RaisePropertyChanged(nameof(deleted_at));
            }
        }
        private DateTime? _deleted_at;

        #region ◇行情報独自のプロパティ

        /// <summary>
        /// 編集実行したかのフラグ
        /// </summary>
        public bool IsChanged
        {
            // This flag becomes true after any edit to the dates, supplier, staff or entry fields.
            // Derived totals, identifiers and audit columns never raise it.
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value)
                    return;

                _IsChanged = value;
                RaisePropertyChanged(nameof(IsChanged));
            }
        }
        private bool _IsChanged = false;

        /// <summary>
        /// チェックされているかのフラグ
        /// </summary>
        public bool IsChecked
        {
            // Checking a row is independent of editing. Toggling IsChecked does not set IsChanged.
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;

                _IsChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }
        private bool _IsChecked = false;
        #endregion
        #endregion

        #region　計算メソッド
        /// <summary>
        /// 行ごとの支払い額合計と各合計額の算出
        /// </summary>
        public void AmountCalculation()
        {
            //1行目
            this.withdrawal_total_1 = this.withdrawal_amount_1 ?? 0;
            // Each total starts from the amount and then adds fee and adjustment, with every null
            // counted as 0, so totals are never null after this runs. Each step goes through the
            // setter, which may raise notifications for intermediate values. Example: amount 1000,
            // fee null, adjustment -200 yields 1000, then 1000 (equal, no notification), then 800.
            // Decimal addition throws OverflowException if a sum exceeds the decimal range.
            this.withdrawal_total_1 = this.withdrawal_total_1 + (this.transfer_fee_1 ?? 0);
            this.withdrawal_total_1 = this.withdrawal_total_1 + (this.adjustment_amount_1 ?? 0);

            //2行目
            this.withdrawal_total_2 = this.withdrawal_amount_2 ?? 0;
            // adjustment_amount_2 already returns 0 for null. The ?? 0 here matches the other
            // entries.
            this.withdrawal_total_2 = this.withdrawal_total_2 + (this.transfer_fee_2 ?? 0);
            this.withdrawal_total_2 = this.withdrawal_total_2 + (this.adjustment_amount_2 ?? 0);

            //3行目
            this.withdrawal_total_3 = this.withdrawal_amount_3 ?? 0;
            // Writing the totals does not call AmountCalculation again, so there is no recursion
            // even though the amount setters call it.
            this.withdrawal_total_3 = this.withdrawal_total_3 + (this.transfer_fee_3 ?? 0);
            this.withdrawal_total_3 = this.withdrawal_total_3 + (this.adjustment_amount_3 ?? 0);

            //支払金額合計
            this.withdrawal_amount_sum = this.withdrawal_amount_1 ?? 0;
            // Column sums read the raw entry amounts, not the per-entry totals. Example: amounts
            // 1000, 2000 and null give withdrawal_amount_sum 3000.
            this.withdrawal_amount_sum = this.withdrawal_amount_sum + (this.withdrawal_amount_2 ?? 0);
            this.withdrawal_amount_sum = this.withdrawal_amount_sum + (this.withdrawal_amount_3 ?? 0);

            //振込手数料合計
            this.transfer_fee_sum = this.transfer_fee_1 ?? 0;
            // Fee sum. Example: fees 440, null, null give 440.
            this.transfer_fee_sum = this.transfer_fee_sum + (this.transfer_fee_2 ?? 0);
            this.transfer_fee_sum = this.transfer_fee_sum + (this.transfer_fee_3 ?? 0);

            //調整額合計
            this.adjustment_amount_sum = this.adjustment_amount_1 ?? 0;
            // Adjustment sum. Negatives subtract. Example: -200, null, 50 give -150.
            this.adjustment_amount_sum = this.adjustment_amount_sum + (this.adjustment_amount_2 ?? 0);
            this.adjustment_amount_sum = this.adjustment_amount_sum + (this.adjustment_amount_3 ?? 0);

            //支払金額合計(総合計)
            this.withdrawal_total_amount = this.withdrawal_amount_sum ?? 0;
            // The grand total is built from the three column sums, so it always equals
            // withdrawal_total_1 + withdrawal_total_2 + withdrawal_total_3. Example: 3000 + 440 +
            // -150 = 3290. The ?? 0 fallbacks are inert here, since the sum getters never return
            // null.
            this.withdrawal_total_amount = this.withdrawal_total_amount + (this.transfer_fee_sum ?? 0);
            this.withdrawal_total_amount = this.withdrawal_total_amount + (this.adjustment_amount_sum ?? 0);
        }
        #endregion

	#region 区分名称取得
        /// <summary>
        /// 区分1の名称を取得
        /// </summary>
        public string kubun1_name
            {
            get
            {
                // A new converter for the WithdrawalType enum is built on every read, and the name
                // is never cached. No setter raises a notification for kubun1_name.
                var en = new Enums.EnumDisplayNameConverter(typeof(Enums.DepositAndWithdrawalEnum.WithdrawalType));
                return en.ConvertToString(kubun_1);
            }
        }
        /// <summary>
        /// 区分2の名称を取得
        /// </summary>
        public string kubun2_name
        {
            get
            {
                // The same conversion as kubun1_name, applied to kubun_2.
                var en = new Enums.EnumDisplayNameConverter(typeof(Enums.DepositAndWithdrawalEnum.WithdrawalType));
                return en.ConvertToString(kubun_2);
            }
        }
        /// <summary>
        /// 区分3の名称を取得
        /// </summary>
        public string kubun3_name
        {
            get
            {
                // The same conversion as kubun1_name, applied to kubun_3.
                var en = new Enums.EnumDisplayNameConverter(typeof(Enums.DepositAndWithdrawalEnum.WithdrawalType));
                return en.ConvertToString(kubun_3);
            }
        }
	#endregion
    }
}

/*
 * Holds one purchase-order template header as a bindable object on Livet's NotificationObject.
 * Each property wraps a private field, and its setter raises PropertyChanged under a literal name
 * only when the assigned value differs from the current one. Totals, tax sums, discount, profit
 * and labour figures are stored as given; no property computes one from another or from detail
 * rows. The class has no link to any detail collection, so pairing it with its details depends on
 * ids held elsewhere. Some money fields are decimal and others int, so callers must convert
 * between them.
 */
namespace PeldeRel.Models
{
    using System;
    using Livet;

    /// <summary>
    /// 発注書のテンプレートヘッダーデータ
    /// t_purchase_slip_template_headers
    /// </summary>
    public class t_purchase_slip_template_headers : NotificationObject
    {
        private int _id;
        public int id
        {
            get { return _id; }
            set { 
                // An equal value returns before the field or event is touched, so repeated
                // assignments cost no notification.
                if (_id == value)
                    return;
                _id = value;
                RaisePropertyChanged("id");
            }
        }

        private int _m_contract_id;
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set { 
                if (_m_contract_id == value)
                    return;
                _m_contract_id = value;
                RaisePropertyChanged("m_contract_id");
            }
        }

        private string _template_name;
        public string template_name
        {
            get { return _template_name; }
            set { 
                if (_template_name == value)
                    return;
                _template_name = value;
                RaisePropertyChanged("template_name");
            }
        }

        /// <summary>
        /// Not nullable, so a new instance holds default(DateTime), DateTime.MinValue. Assigning
        /// that same value raises no event, and there is no way to mark the date as absent.
        /// </summary>
        private DateTime _status_date;
        public DateTime status_date
        {
            get { return _status_date; }
            set { 
                // DateTime == compares ticks only, so a value with the same ticks but another Kind
                // is ignored and the stored Kind stays.
                if (_status_date == value)
                    return;
                _status_date = value;
                RaisePropertyChanged("status_date");
            }
        }

        /// <summary>
        /// String comparison is ordinal and null-aware: equal text returns early, but switching
        /// between null and "" notifies.
        /// </summary>
        private string _trading_condition;
        public string trading_condition
        {
            get { return _trading_condition; }
            set { 
                if (_trading_condition == value)
                    return;
                _trading_condition = value;
                RaisePropertyChanged("trading_condition");
            }
        }

        private string _summary;
        public string summary
        {
            get { return _summary; }
            set { 
                if (_summary == value)
                    return;
                _summary = value;
                RaisePropertyChanged("summary");
            }
        }

        /// <summary>
        /// Assigning total_amount leaves tax_amount and total_amount_tax_included unchanged; each
        /// total must be set on its own.
        /// </summary>
        private decimal _total_amount;
        public decimal total_amount
        {
            get { return _total_amount; }
            set { 
                if (_total_amount == value)
                    return;
                _total_amount = value;
                RaisePropertyChanged("total_amount");
            }
        }

        private decimal _tax_amount;
        public decimal tax_amount
        {
            get { return _tax_amount; }
            set { 
                if (_tax_amount == value)
                    return;
                _tax_amount = value;
                RaisePropertyChanged("tax_amount");
            }
        }

        /// <summary>
        /// Held separately from tax_amount, and no code here adds the two together.
        /// </summary>
        private decimal _reduction_tax_amount;
        public decimal reduction_tax_amount
        {
            get { return _reduction_tax_amount; }
            set { 
                if (_reduction_tax_amount == value)
                    return;
                _reduction_tax_amount = value;
                RaisePropertyChanged("reduction_tax_amount");
            }
        }

        /// <summary>
        /// Not the sum of total_amount and the tax fields here; for example, total_amount 1000 and
        /// tax_amount 100 leave this at its last assigned value until 1100 is set.
        /// </summary>
        private decimal _total_amount_tax_included;
        public decimal total_amount_tax_included
        {
            get { return _total_amount_tax_included; }
            set { 
                if (_total_amount_tax_included == value)
                    return;
                _total_amount_tax_included = value;
                RaisePropertyChanged("total_amount_tax_included");
            }
        }

        /// <summary>
        /// An int, unlike the decimal totals, so assigning a decimal amount needs an explicit cast,
        /// which truncates any fraction (for example, 150.9m becomes 150).
        /// </summary>
        private int _discount_amount;
        public int discount_amount
        {
            get { return _discount_amount; }
            set { 
                if (_discount_amount == value)
                    return;
                _discount_amount = value;
                RaisePropertyChanged("discount_amount");
            }
        }

        /// <summary>
        /// Decimal comparison ignores scale, so 0.30m over a stored 0.3m returns early and keeps
        /// 0.3m.
        /// </summary>
        private decimal _project_gross_profit_rate;
        public decimal project_gross_profit_rate
        {
            get { return _project_gross_profit_rate; }
            set { 
                if (_project_gross_profit_rate == value)
                    return;
                _project_gross_profit_rate = value;
                RaisePropertyChanged("project_gross_profit_rate");
            }
        }

        /// <summary>
        /// An int alongside the decimal project_gross_profit_rate; the class never computes one
        /// from the other.
        /// </summary>
        private int _project_gross_profit_amount;
        public int project_gross_profit_amount
        {
            get { return _project_gross_profit_amount; }
            set { 
                if (_project_gross_profit_amount == value)
                    return;
                _project_gross_profit_amount = value;
                RaisePropertyChanged("project_gross_profit_amount");
            }
        }

        /// <summary>
        /// The labour and welfare figures are stored independently; no setter here reads another
        /// field.
        /// </summary>
        private decimal _average_labor_cost_amount;
        public decimal average_labor_cost_amount
        {
            get { return _average_labor_cost_amount; }
            set { 
                if (_average_labor_cost_amount == value)
                    return;
                _average_labor_cost_amount = value;
                RaisePropertyChanged("average_labor_cost_amount");
            }
        }

        private decimal _average_productivity_rate;
        public decimal average_productivity_rate
        {
            get { return _average_productivity_rate; }
            set { 
                if (_average_productivity_rate == value)
                    return;
                _average_productivity_rate = value;
                RaisePropertyChanged("average_productivity_rate");
            }
        }

        private decimal _social_insurance_charge_rate;
        public decimal social_insurance_charge_rate
        {
            get { return _social_insurance_charge_rate; }
            set { 
                if (_social_insurance_charge_rate == value)
                    return;
                _social_insurance_charge_rate = value;
                RaisePropertyChanged("social_insurance_charge_rate");
            }
        }

        private decimal _legal_welfare_expenses_amount;
        public decimal legal_welfare_expenses_amount
        {
            get { return _legal_welfare_expenses_amount; }
            set { 
                if (_legal_welfare_expenses_amount == value)
                    return;
                _legal_welfare_expenses_amount = value;
                RaisePropertyChanged("legal_welfare_expenses_amount");
            }
        }

        /// <summary>
        /// A plain int with no check on which values are meaningful; it defaults to 0.
        /// </summary>
        private int _billing_transfer_target_information;
        public int billing_transfer_target_information
        {
            get { return _billing_transfer_target_information; }
            set { 
                if (_billing_transfer_target_information == value)
                    return;
                _billing_transfer_target_information = value;
                RaisePropertyChanged("billing_transfer_target_information");
            }
        }

        /// <summary>
        /// Audit fields are nullable and stay null until assigned, and nothing here fills them
        /// automatically.
        /// </summary>
        private int? _created_user;
        public int? created_user
        {
            get { return _created_user; }
            set { 
                if (_created_user == value)
                    return;
                _created_user = value;
                RaisePropertyChanged("created_user");
            }
        }

        private DateTime? _created_at;
        public DateTime? created_at
        {
            get { return _created_at; }
            set { 
                if (_created_at == value)
                    return;
                _created_at = value;
                RaisePropertyChanged("created_at");
            }
        }

        private int? _updated_user;
        public int? updated_user
        {
            get { return _updated_user; }
            set { 
                if (_updated_user == value)
                    return;
                _updated_user = value;
                RaisePropertyChanged("updated_user");
            }
        }

        private DateTime? _updated_at;
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set { 
                // Nullable DateTime equality treats two nulls as equal, so null over null raises
                // nothing, while any value over null notifies.
                if (_updated_at == value)
                    return;
                _updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }

        /// <summary>
        /// Null on a new instance; the class only stores it, and no logic here filters or acts on a
        /// non-null value.
        /// </summary>
        private DateTime? _deleted_at;
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set { 
                if (_deleted_at == value)
                    return;
                _deleted_at = value;
                RaisePropertyChanged("deleted_at");
            }
        }
    }
}

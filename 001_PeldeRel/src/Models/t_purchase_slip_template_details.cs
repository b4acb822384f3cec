/*
 * Holds one detail row of a purchase-order template as a bindable object built on Livet's
 * NotificationObject. Each property wraps a private field, and its setter raises PropertyChanged
 * under a literal name only when the new value differs from the stored one. The class does no
 * calculation: quantity, price, amount, tax and rate values are stored exactly as assigned and
 * never derived from each other, so whoever fills the row must keep them consistent. The fields
 * id, m_contract_id and template_header_id are plain integers that tie the row to a contract and
 * to a header. Nothing here checks that they are set or that they match.
 */
namespace PeldeRel.Models
{
    using System;
    using Livet;
    using Newtonsoft.Json;

    /// <summary>
    /// 発注書のテンプレートデータ
    /// t_purchase_slip_template_details
    /// </summary>
    public class t_purchase_slip_template_details : NotificationObject
    {
        private int _id;
        public int id
        {
            get { return _id; }
            set { 
                // Returning on an equal value keeps PropertyChanged from firing for repeated
                // assignments; the literal "id" must match the property name, or bindings to it
                // stop updating.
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

        /// <summary>
        /// Defaults to 0 until assigned; the class never checks it against any header's id, so a
        /// row can refer to a header that does not exist.
        /// </summary>
        private int _template_header_id;
        public int template_header_id
        {
            get { return _template_header_id; }
            set { 
                if (_template_header_id == value)
                    return;
                _template_header_id = value;
                RaisePropertyChanged("template_header_id");
            }
        }

        /// <summary>
        /// Stored as assigned with no range or uniqueness check; two rows may hold the same
        /// col_number.
        /// </summary>
        private int _col_number;
        public int col_number
        {
            get { return _col_number; }
            set { 
                if (_col_number == value)
                    return;
                _col_number = value;
                RaisePropertyChanged("col_number");
            }
        }

        /// <summary>
        /// A byte, so only 0 through 255 fit; a larger int needs an explicit cast, which wraps
        /// unless the cast is checked.
        /// </summary>
        private byte _name_type;
        public byte name_type
        {
            get { return _name_type; }
            set { 
                if (_name_type == value)
                    return;
                _name_type = value;
                RaisePropertyChanged("name_type");
            }
        }

        private string _event_place;
        public string event_place
        {
            get { return _event_place; }
            set { 
                // String == compares contents ordinally, so assigning an equal string is ignored,
                // but "" over null counts as a change and raises PropertyChanged.
                if (_event_place == value)
                    return;
                _event_place = value;
                RaisePropertyChanged("event_place");
            }
        }

        private string _place;
        public string place
        {
            get { return _place; }
            set { 
                if (_place == value)
                    return;
                _place = value;
                RaisePropertyChanged("place");
            }
        }

        private string _product_cd;
        public string product_cd
        {
            get { return _product_cd; }
            set { 
                if (_product_cd == value)
                    return;
                _product_cd = value;
                RaisePropertyChanged("product_cd");
            }
        }

        private string _maker_cd;
        public string maker_cd
        {
            get { return _maker_cd; }
            set { 
                if (_maker_cd == value)
                    return;
                _maker_cd = value;
                RaisePropertyChanged("maker_cd");
            }
        }

        private string _maker_name;
        public string maker_name
        {
            get { return _maker_name; }
            set { 
                if (_maker_name == value)
                    return;
                _maker_name = value;
                RaisePropertyChanged("maker_name");
            }
        }

        /// <summary>
        /// With nullable ints, null over null is ignored, and 3 over null stores the value and
        /// notifies, so clearing a value to null also raises PropertyChanged.
        /// </summary>
        private int? _m_product_id;
        public int? m_product_id
        {
            get { return _m_product_id; }
            set { 
                if (_m_product_id == value)
                    return;
                _m_product_id = value;
                RaisePropertyChanged("m_product_id");
            }
        }

        private string _product_name;
        public string product_name
        {
            get { return _product_name; }
            set { 
                if (_product_name == value)
                    return;
                _product_name = value;
                RaisePropertyChanged("product_name");
            }
        }

        private string _standard;
        public string standard
        {
            get { return _standard; }
            set { 
                if (_standard == value)
                    return;
                _standard = value;
                RaisePropertyChanged("standard");
            }
        }

        private int? _m_varietie_id;
        public int? m_varietie_id
        {
            get { return _m_varietie_id; }
            set { 
                if (_m_varietie_id == value)
                    return;
                _m_varietie_id = value;
                RaisePropertyChanged("m_varietie_id");
            }
        }

        private string _variety_name;
        public string variety_name
        {
            get { return _variety_name; }
            set { 
                if (_variety_name == value)
                    return;
                _variety_name = value;
                RaisePropertyChanged("variety_name");
            }
        }

        /// <summary>
        /// Decimal == compares numeric value and ignores scale. Assigning 2.00m over a stored 2m
        /// returns early, so the field keeps 2m and its scale.
        /// </summary>
        private decimal _quantity;
        public decimal quantity
        {
            get { return _quantity; }
            set { 
                if (_quantity == value)
                    return;
                _quantity = value;
                RaisePropertyChanged("quantity");
            }
        }

        private string _unit_name;
        public string unit_name
        {
            get { return _unit_name; }
            set { 
                if (_unit_name == value)
                    return;
                _unit_name = value;
                RaisePropertyChanged("unit_name");
            }
        }

        private decimal _price;
        public decimal price
        {
            get { return _price; }
            set { 
                if (_price == value)
                    return;
                _price = value;
                RaisePropertyChanged("price");
            }
        }

        /// <summary>
        /// amount is not recomputed when quantity or price changes; with quantity 3 and price 100,
        /// amount stays at whatever was last assigned until someone sets it to 300.
        /// </summary>
        private decimal _amount;
        public decimal amount
        {
            get { return _amount; }
            set { 
                if (_amount == value)
                    return;
                _amount = value;
                RaisePropertyChanged("amount");
            }
        }

        private string _remark;
        public string remark
        {
            get { return _remark; }
            set { 
                if (_remark == value)
                    return;
                _remark = value;
                RaisePropertyChanged("remark");
            }
        }

        /// <summary>
        /// Stored on its own and not linked to price by any code here.
        /// </summary>
        private decimal _retail_price_unit_price;
        public decimal retail_price_unit_price
        {
            get { return _retail_price_unit_price; }
            set { 
                if (_retail_price_unit_price == value)
                    return;
                _retail_price_unit_price = value;
                RaisePropertyChanged("retail_price_unit_price");
            }
        }

        /// <summary>
        /// A byte like name_type, limited to 0 through 255, with no check on which codes are valid.
        /// </summary>
        private byte _tax_classification;
        public byte tax_classification
        {
            get { return _tax_classification; }
            set { 
                if (_tax_classification == value)
                    return;
                _tax_classification = value;
                RaisePropertyChanged("tax_classification");
            }
        }

        /// <summary>
        /// A plain decimal with no range check, and no setter here reads it.
        /// </summary>
        private decimal _rate;
        public decimal rate
        {
            get { return _rate; }
            set { 
                if (_rate == value)
                    return;
                _rate = value;
                RaisePropertyChanged("rate");
            }
        }

        /// <summary>
        /// Nullable, so a row can have no m_tax_id while tax_rate still holds a number; nothing
        /// here keeps the two in step.
        /// </summary>
        private int? _m_tax_id;
        public int? m_tax_id
        {
            get { return _m_tax_id; }
            set { 
                if (_m_tax_id == value)
                    return;
                _m_tax_id = value;
                RaisePropertyChanged("m_tax_id");
            }
        }

        private decimal _tax_rate;
        public decimal tax_rate
        {
            get { return _tax_rate; }
            set { 
                if (_tax_rate == value)
                    return;
                _tax_rate = value;
                RaisePropertyChanged("tax_rate");
            }
        }

        /// <summary>
        /// Stored independently; no other property reads it.
        /// </summary>
        private decimal _court_productivity_rate;
        public decimal court_productivity_rate
        {
            get { return _court_productivity_rate; }
            set { 
                if (_court_productivity_rate == value)
                    return;
                _court_productivity_rate = value;
                RaisePropertyChanged("court_productivity_rate");
            }
        }
        /// <summary>
        /// Not derived from amount and tax_rate; it changes only by direct assignment.
        /// </summary>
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
        /// A byte with no check on which values are valid; it defaults to 0 on a new instance.
        /// </summary>
        private byte _display_flag;
        public byte display_flag
        {
            get { return _display_flag; }
            set { 
                if (_display_flag == value)
                    return;
                _display_flag = value;
                RaisePropertyChanged("display_flag");
            }
        }

        /// <summary>
        /// The audit fields are all nullable and stay null until assigned; nothing here sets them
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
                // DateTime? equality compares ticks only, ignoring Kind, so a same-tick value of
                // another Kind is treated as unchanged and not stored.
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
                if (_updated_at == value)
                    return;
                _updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }

        /// <summary>
        /// Null on a new instance; the class only stores this value and never acts on it.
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

/*
 * Holds one detail row of a slip as a bindable object. Each public property wraps a private field
 * and, through the Livet NotificationObject base, raises a change notification under its own name
 * only when the new value differs from the stored one. Most properties are plain stores with no
 * link between them, so figures such as amount or tax_amount are never computed here from price,
 * quantity or rates. The one coupled setter is order_flag: it stamps or clears order_time and
 * order_login_user_name and copies non-1 values into handover_flag, reading the logged-in user
 * from a shared property bag on PeldeRelWindow.
 */
using System;
using Livet;


namespace PeldeRel.Models
{
    /// <summary>
    /// A fresh row has every field at its type default except three: except_legal_flag reads 1, and
    /// order_flag and handover_flag read 0. Field initializers raise no notification, so bound
    /// views only hear about later assignments.
    /// </summary>
    public class SlipDetailModel : NotificationObject
    {
        /// <summary>
        /// Does no work because all starting values come from field initializers. A caller fills
        /// the row by setting properties one at a time, and each change may raise its own
        /// notification.
        /// </summary>
        public SlipDetailModel()
        {
        }
        /// <summary>
        /// 行番号
        /// </summary>
        private Nullable<Int32> _rowNumber;
        /// <summary>
        /// 行番号
        /// </summary>
        public Nullable<Int32> row_number
        {
            get { return _rowNumber; }
            set
            {
                // The != on Nullable<Int32> is lifted. Null against null counts as equal and
                // raises nothing, while null against 0 differs, so a first assignment or a
                // clearing to null does notify.
                if (_rowNumber != value)
                {
                    // The field is written before the notification so that handlers reading
                    // row_number back through the getter see the new value. Swapping these two
                    // steps would hand listeners the stale number.
                    _rowNumber = value;
                    // The literal must match the property name exactly, because listeners match on
                    // the string. If the property is renamed and this literal is not, listeners
                    // filtering by name stop seeing the change.
                    RaisePropertyChanged("row_number");
                }
            }
        }
        /// <summary>
        /// 見出し区分
        /// </summary>
        private int _headingFlag;
        /// <summary>
        /// 見出し区分
        /// </summary>
        public int heading_flag
        {
            // heading_flag is a plain int, not nullable. It always holds a number, 0 until
            // assigned, and unlike name_type it cannot be cleared to null.
            get { return _headingFlag; }
            set
            {
                if (_headingFlag != value)
                {
                    _headingFlag = value;
                    RaisePropertyChanged("heading_flag");
                }
            }
        }

        /// <summary>
        /// 名称区分
        /// </summary>
        private Nullable<Int32> _nameType;
        /// <summary>
        /// 名称区分
        /// </summary>
        public Nullable<Int32> name_type
        {
            get { return _nameType; }
            set
            {
                // Nullable int like row_number. Assigning null while null is stored is a no-op,
                // and going from 3 to null raises a change.
                if (_nameType != value)
                {
                    _nameType = value;
                    RaisePropertyChanged("name_type");
                }
            }
        }

        /// <summary>
        /// 摘要
        /// </summary>
        private String _eventPlace;
        /// <summary>
        /// 摘要
        /// </summary>
        public String event_place
        {
            get { return _eventPlace; }
            set
            {
                // String != compares contents ordinally, not references. Assigning "A" over "a"
                // raises a change, an equal copy raises nothing, and null versus an empty string
                // counts as a change.
                if (_eventPlace != value)
                {
                    _eventPlace = value;
                    RaisePropertyChanged("event_place");
                }
            }
        }

        /// <summary>
        /// 場所
        /// </summary>
        private String _place;
        /// <summary>
        /// 場所
        /// </summary>
        public String place
        {
            get { return _place; }
            set
            {
                // place and event_place are separate fields. Setting one never copies into or
                // notifies for the other.
                if (_place != value)
                {
                    _place = value;
                    RaisePropertyChanged("place");
                }
            }
        }

        /// <summary>
        /// 商品コード
        /// </summary>
        private String _productCd;
        /// <summary>
        /// 商品コード
        /// </summary>
        public String product_cd
        {
            get { return _productCd; }
            set
            {
                // product_cd, maker_cd, maker_name, m_product_id and product_name are stored
                // independently. Setting a code does not look up or refresh the matching name or
                // id, so a caller changing one must assign the others itself.
                if (_productCd != value)
                {
                    _productCd = value;
                    RaisePropertyChanged("product_cd");
                }
            }
        }
        /// <summary>
        /// メーカーコード
        /// </summary>
        private String _makerCd;
        /// <summary>
        /// メーカーコード
        /// </summary>
        public String maker_cd
        {
            get { return _makerCd; }
            set
            {
                if (_makerCd != value)
                {
                    _makerCd = value;
                    RaisePropertyChanged("maker_cd");
                }
            }
        }
        /// <summary>
        /// メーカー名称
        /// </summary>
        private String _makerName;
        /// <summary>
        /// メーカー名称
        /// </summary>
        public String maker_name
        {
            get { return _makerName; }
            set
            {
                if (_makerName != value)
                {
                    _makerName = value;
                    RaisePropertyChanged("maker_name");
                }
            }
        }
        /// <summary>
        /// 商品ID
        /// </summary>
        private Nullable<Int32> _mProductId;
        /// <summary>
        /// 商品ID
        /// </summary>
        public Nullable<Int32> m_product_id
        {
            get { return _mProductId; }
            set
            {
                if (_mProductId != value)
                {
                    _mProductId = value;
                    RaisePropertyChanged("m_product_id");
                }
            }
        }

        /// <summary>
        /// 商品名
        /// </summary>
        private String _productName;
        /// <summary>
        /// 商品名
        /// </summary>
        public String product_name
        {
            get { return _productName; }
            set
            {
                if (_productName != value)
                {
                    _productName = value;
                    RaisePropertyChanged("product_name");
                }
            }
        }
        /// <summary>
        /// 規格
        /// </summary>
        private String _standard;
        /// <summary>
        /// 規格
        /// </summary>
        public String standard
        {
            get { return _standard; }
            set
            {
                // standard is free text stored as given. No trimming or length check happens here,
                // so trailing spaces make a value differ and raise a change.
                if (_standard != value)
                {
                    _standard = value;
                    RaisePropertyChanged("standard");
                }
            }
        }
        /// <summary>
        /// 品種ID
        /// </summary>
        private Nullable<Int32> _mVarietieId;
        /// <summary>
        /// 品種ID
        /// </summary>
        public Nullable<Int32> m_variety_id
        {
            get { return _mVarietieId; }
            set
            {
                // m_variety_id and variety_name hold no link either. Changing the id leaves the
                // stored name as it was until a caller assigns it.
                if (_mVarietieId != value)
                {
                    _mVarietieId = value;
                    RaisePropertyChanged("m_variety_id");
                }
            }
        }
        /// <summary>
        /// 品種名
        /// </summary>
        private String _varietyName;
        /// <summary>
        /// 品種名
        /// </summary>
        public String variety_name
        {
            get { return _varietyName; }
            set
            {
                if (_varietyName != value)
                {
                    _varietyName = value;
                    RaisePropertyChanged("variety_name");
                }
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        private Nullable<Decimal> _quantity;
        /// <summary>
        /// 数量
        /// </summary>
        public Nullable<Decimal> quantity
        {
            get { return _quantity; }
            set
            {
                // Decimal equality ignores trailing zeros. With 1.0 stored, assigning 1.00
                // compares equal, so no event fires and the field keeps 1.0 with its original
                // scale.
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged("quantity");
                }
            }
        }
        /// <summary>
        /// 単位
        /// </summary>
        private String _unitName;
        /// <summary>
        /// 単位
        /// </summary>
        public String unit_name
        {
            get { return _unitName; }
            set
            {
                // unit_name is kept apart from unit_purchase and unit_construction. No conversion
                // between units takes place in this class.
                if (_unitName != value)
                {
                    _unitName = value;
                    RaisePropertyChanged("unit_name");
                }
            }
        }
        /// <summary>
        /// 単価
        /// </summary>
        private Nullable<Decimal> _price;
        /// <summary>
        /// 単価
        /// </summary>
        public Nullable<Decimal> price
        {
            get { return _price; }
            set
            {
                if (_price != value)
                {
                    // Storing a new price leaves amount untouched. With price 120 and quantity 3,
                    // amount keeps whatever was last assigned until a caller sets it, for example
                    // to 360.
                    _price = value;
                    RaisePropertyChanged("price");
                }
            }
        }
        /// <summary>
        /// 金額
        /// </summary>
        private Nullable<Decimal> _amount;
        /// <summary>
        /// 金額
        /// </summary>
        public Nullable<Decimal> amount
        {
            get { return _amount; }
            set
            {
                if (_amount != value)
                {
                    // amount is only ever set from outside. Changes to quantity, price or rate
                    // never reach this setter.
                    _amount = value;
                    RaisePropertyChanged("amount");
                }
            }
        }
        /// <summary>
        /// 備考
        /// </summary>
        private String _remark;
        /// <summary>
        /// 備考
        /// </summary>
        public String remark
        {
            get { return _remark; }
            set
            {
                // remark goes through the same ordinal string check, so a change of case alone,
                // such as "ok" to "OK", raises a notification.
                if (_remark != value)
                {
                    _remark = value;
                    RaisePropertyChanged("remark");
                }
            }
        }
        /// <summary>
        /// 掛率
        /// </summary>
        private Nullable<Decimal> _retailPriceUnitPrice;
        /// <summary>
        /// 掛率
        /// </summary>
        public Nullable<Decimal> retail_price_unit_price
        {
            get { return _retailPriceUnitPrice; }
            set
            {
                // Nullable decimal where null is distinct from 0. Going from null to 0 notifies,
                // and 0 to 0.00 does not because the decimals compare equal.
                if (_retailPriceUnitPrice != value)
                {
                    _retailPriceUnitPrice = value;
                    RaisePropertyChanged("retail_price_unit_price");
                }
            }
        }
        /// <summary>
        /// 消費税課税区分
        /// </summary>
        private Nullable<Int16> _taxClassification;
        /// <summary>
        /// 消費税課税区分
        /// </summary>
        public Nullable<Int16> tax_classification
        {
            get { return _taxClassification; }
            set
            {
                // Int16? accepts -32768 to 32767. An int outside that range needs an explicit
                // cast, which in the default unchecked context wraps, so 40000 arrives as -25536
                // and is stored without complaint.
                if (_taxClassification != value)
                {
                    _taxClassification = value;
                    RaisePropertyChanged("tax_classification");
                }
            }
        }
        /// <summary>
        /// 扱い消費税率
        /// </summary>
        private Nullable<Decimal> _rate;
        /// <summary>
        /// 扱い消費税率
        /// </summary>
        public Nullable<Decimal> rate
        {
            get { return _rate; }
            set
            {
                // rate and tax_rate are separate fields with no synchronisation. Setting one
                // neither changes nor notifies for the other, so both must be assigned when both
                // are bound.
                if (_rate != value)
                {
                    _rate = value;
                    RaisePropertyChanged("rate");
                }
            }
        }
        /// <summary>
        /// 消費税ID
        /// </summary>
        private Nullable<Int32> _mTaxId;
        /// <summary>
        /// 消費税ID
        /// </summary>
        public Nullable<Int32> m_tax_id
        {
            get { return _mTaxId; }
            set
            {
                // m_tax_id is stored independently. Changing it does not reload rate or tax_rate
                // from anywhere.
                if (_mTaxId != value)
                {
                    _mTaxId = value;
                    RaisePropertyChanged("m_tax_id");
                }
            }
        }
        /// <summary>
        /// 消費税率
        /// </summary>
        private Nullable<Decimal> _taxRate;
        /// <summary>
        /// 消費税率
        /// </summary>
        public Nullable<Decimal> tax_rate
        {
            get { return _taxRate; }
            set
            {
                if (_taxRate != value)
                {
                    _taxRate = value;
                    RaisePropertyChanged("tax_rate");
                }
            }
        }

        /// <summary>
        /// 歩掛率
        /// </summary>
        private Nullable<Decimal> _courtProductivityRate;
        /// <summary>
        /// 歩掛率
        /// </summary>
        public Nullable<Decimal> court_productivity_rate
        {
            get { return _courtProductivityRate; }
            set
            {
                // court_productivity_rate is another plain stored decimal. No cost or amount here
                // is scaled by it inside this class.
                if (_courtProductivityRate != value)
                {
                    _courtProductivityRate = value;
                    RaisePropertyChanged("court_productivity_rate");
                }
            }
        }
        /// <summary>
        /// 消費税額
        /// </summary>
        private Nullable<Decimal> _taxAmount;
        /// <summary>
        /// 消費税額
        /// </summary>
        public Nullable<Decimal> tax_amount
        {
            get { return _taxAmount; }
            set
            {
                if (_taxAmount != value)
                {
                    // tax_amount is kept exactly as assigned. It is not derived from amount and
                    // tax_rate here, so 1000 at a rate of 0.1 does not produce 100 unless a caller
                    // stores it.
                    _taxAmount = value;
                    RaisePropertyChanged("tax_amount");
                }
            }
        }
        /// <summary>
        /// 消費税対象外フラグ
        /// </summary>
        private Nullable<Byte> _except_legal_flag = 1;
        /// <summary>
        /// 消費税対象外フラグ
        /// </summary>
        public Nullable<Byte> except_legal_flag
        {
            get { return _except_legal_flag; }
            set
            {
                // Starts at 1 from its initializer, so a new row reads 1 without any event.
                // Assigning 1 again raises nothing, while 0 or null notifies.
                if (_except_legal_flag != value)
                {
                    _except_legal_flag = value;
                    RaisePropertyChanged("except_legal_flag");
                }
            }
        }
        /// <summary>
        /// 印字可フラグ
        /// </summary>
        private Nullable<Byte> _displayFlag;
        /// <summary>
        /// 印字可フラグ
        /// </summary>
        public Nullable<Byte> display_flag
        {
            get { return _displayFlag; }
            set
            {
                // Unlike except_legal_flag, display_flag starts as null. Byte? only holds 0 to
                // 255, so larger numbers need a cast that wraps.
                if (_displayFlag != value)
                {
                    _displayFlag = value;
                    RaisePropertyChanged("display_flag");
                }
            }
        }
        /// <summary>
        /// 工事ID
        /// </summary>
        private Nullable<Int32> _tProjectBaseId;
        /// <summary>
        /// 工事ID
        /// </summary>
        public Nullable<Int32> t_project_base_id
        {
            get { return _tProjectBaseId; }
            set
            {
                // t_project_base_id and project_code are not kept in step. Assigning the id leaves
                // the code text unchanged, and the reverse is also true.
                if (_tProjectBaseId != value)
                {
                    _tProjectBaseId = value;
                    RaisePropertyChanged("t_project_base_id");
                }
            }
        }
        /// <summary>
        /// 工事NO
        /// </summary>
        private String _projectCode;
        /// <summary>
        /// 工事NO
        /// </summary>
        public String project_code
        {
            get { return _projectCode; }
            set
            {
                if (_projectCode != value)
                {
                    _projectCode = value;
                    RaisePropertyChanged("project_code");
                }
            }
        }
        /// <summary>
        /// 発注超過警告フラグ
        /// </summary>
        private Nullable<Int16> _overOrderAlertFlag;
        /// <summary>
        /// 発注超過警告フラグ
        /// </summary>
        public Nullable<Int16> over_order_alert_flag
        {
            get { return _overOrderAlertFlag; }
            set
            {
                // Nothing in this class assigns over_order_alert_flag, sale_flag or purchase_flag.
                // They change only when a caller sets them.
                if (_overOrderAlertFlag != value)
                {
                    _overOrderAlertFlag = value;
                    RaisePropertyChanged("over_order_alert_flag");
                }
            }
        }
        /// <summary>
        /// 販売商品フラグ
        /// </summary>
        private Nullable<Int16> _saleFlag;
        /// <summary>
        /// 販売商品フラグ
        /// </summary>
        public Nullable<Int16> sale_flag
        {
            get { return _saleFlag; }
            set
            {
                if (_saleFlag != value)
                {
                    _saleFlag = value;
                    RaisePropertyChanged("sale_flag");
                }
            }
        }
        /// <summary>
        /// 仕入商品フラグ
        /// </summary>
        private Nullable<Int16> _purchaseFlag;
        /// <summary>
        /// 仕入商品フラグ
        /// </summary>
        public Nullable<Int16> purchase_flag
        {
            get { return _purchaseFlag; }
            set
            {
                if (_purchaseFlag != value)
                {
                    _purchaseFlag = value;
                    RaisePropertyChanged("purchase_flag");
                }
            }
        }

        /// <summary>
        /// 必要原価単価1
        /// </summary>
        private Nullable<Decimal> _requiredFactorCost1;
        /// <summary>
        /// 必要原価単価1
        /// </summary>
        public Nullable<Decimal> required_factor_cost_1
        {
            get { return _requiredFactorCost1; }
            set
            {
                // The three required_factor_cost values are independent fields, each notifying
                // under its own name. No total or fallback between them is kept here.
                if (_requiredFactorCost1 != value)
                {
                    _requiredFactorCost1 = value;
                    RaisePropertyChanged("required_factor_cost_1");
                }
            }
        }
        /// <summary>
        /// 必要原価単価2
        /// </summary>
        private Nullable<Decimal> _requiredFactorCost2;
        /// <summary>
        /// 必要原価単価2
        /// </summary>
        public Nullable<Decimal> required_factor_cost_2
        {
            get { return _requiredFactorCost2; }
            set
            {
                if (_requiredFactorCost2 != value)
                {
                    _requiredFactorCost2 = value;
                    RaisePropertyChanged("required_factor_cost_2");
                }
            }
        }
        /// <summary>
        /// 必要原価単価3
        /// </summary>
        private Nullable<Decimal> _requiredFactorCost3;
        /// <summary>
        /// 必要原価単価3
        /// </summary>
        public Nullable<Decimal> required_factor_cost_3
        {
            get { return _requiredFactorCost3; }
            set
            {
                if (_requiredFactorCost3 != value)
                {
                    _requiredFactorCost3 = value;
                    RaisePropertyChanged("required_factor_cost_3");
                }
            }
        }

        /// <summary>
        /// 原価単価_材料費
        /// </summary>
        private Nullable<Decimal> _costUnitPriceMaterial;
        /// <summary>
        /// 原価単価_材料費
        /// </summary>
        public Nullable<Decimal> cost_unit_price_material
        {
            get { return _costUnitPriceMaterial; }
            set
            {
                // The material, labour and other cost unit prices are stored separately. No
                // combined cost price is computed from them in this class.
                if (_costUnitPriceMaterial != value)
                {
                    _costUnitPriceMaterial = value;
                    RaisePropertyChanged("cost_unit_price_material");
                }
            }
        }
        /// <summary>
        /// 原価単価_労務費
        /// </summary>
        private Nullable<Decimal> _costUnitPriceWork;
        /// <summary>
        /// 原価単価_労務費
        /// </summary>
        public Nullable<Decimal> cost_unit_price_work
        {
            get { return _costUnitPriceWork; }
            set
            {
                if (_costUnitPriceWork != value)
                {
                    _costUnitPriceWork = value;
                    RaisePropertyChanged("cost_unit_price_work");
                }
            }
        }
        /// <summary>
        /// 原価単価_その他
        /// </summary>
        private Nullable<Decimal> _costUnitPriceOther;
        /// <summary>
        /// 原価単価_その他
        /// </summary>
        public Nullable<Decimal> cost_unit_price_other
        {
            get { return _costUnitPriceOther; }
            set
            {
                if (_costUnitPriceOther != value)
                {
                    _costUnitPriceOther = value;
                    RaisePropertyChanged("cost_unit_price_other");
                }
            }
        }

        /// <summary>
        /// 仕入時社会保険料率
        /// </summary>
        Nullable<Decimal> _purchase_social_insurance_charge_rate;
        /// <summary>
        /// 仕入時社会保険料率
        /// </summary>
        public Nullable<Decimal> purchase_social_insurance_charge_rate
        {
            get { return _purchase_social_insurance_charge_rate; }
            set
            {
                // The rate is a decimal and its companion flag below is an Int16. Neither setter
                // touches the other.
                if (_purchase_social_insurance_charge_rate != value)
                {
                    _purchase_social_insurance_charge_rate = value;
                    RaisePropertyChanged("purchase_social_insurance_charge_rate");
                }
            }
        }

        /// <summary>
        /// Backing field for the Int16? flag paired with purchase_social_insurance_charge_rate. It
        /// has no access modifier, so it is private by C# default, and it starts as null.
        /// </summary>
        Nullable<Int16> _purchase_social_insurance_charge_rate_flag;
        /// <summary>
        /// 仕入時社会保険料率
        /// </summary>
        public Nullable<Int16> purchase_social_insurance_charge_rate_flag
        {
            get { return _purchase_social_insurance_charge_rate_flag; }
            set
            {
                if (_purchase_social_insurance_charge_rate_flag != value)
                {
                    _purchase_social_insurance_charge_rate_flag = value;
                    RaisePropertyChanged("purchase_social_insurance_charge_rate_flag");
                }
            }
        }

        /// <summary>
        /// 計算設定フラグ
        /// </summary>
        private String _calculation_setting;
        /// <summary>
        /// 計算設定フラグ
        /// </summary>
        public String calculation_setting
        {
            get { return _calculation_setting; }
            set
            {
                // calculation_setting is held as a string even though it is described as a flag.
                // Comparisons are ordinal text, so "1" and " 1" count as different values.
                if (_calculation_setting != value)
                {
                    _calculation_setting = value;
                    RaisePropertyChanged("calculation_setting");
                }
            }
        }
        /// <summary>
        /// 仕入数
        /// </summary>
        private Nullable<Double> _quantity_purchase;
        /// <summary>
        /// 仕入数
        /// </summary>
        public Nullable<Double> quantity_purchase
        {
            get { return _quantity_purchase; }
            set
            {
                // As a double, NaN never equals itself, so assigning double.NaN while NaN is
                // stored raises a change every time. Other values compare exactly, so storing 0.1
                // + 0.2 and then assigning 0.3 counts as a change.
                if (_quantity_purchase != value)
                {
                    _quantity_purchase = value;
                    RaisePropertyChanged("quantity_purchase");
                }
            }
        }
        /// <summary>
        /// 仕入単位名
        /// </summary>
        private String _unit_purchase;
        /// <summary>
        /// 仕入単位名
        /// </summary>
        public String unit_purchase
        {
            get { return _unit_purchase; }
            set
            {
                if (_unit_purchase != value)
                {
                    _unit_purchase = value;
                    RaisePropertyChanged("unit_purchase");
                }
            }
        }
        /// <summary>
        /// 施工数
        /// </summary>
        private Nullable<Double> _quantity_construction;
        /// <summary>
        /// 施工数
        /// </summary>
        public Nullable<Double> quantity_construction
        {
            get { return _quantity_construction; }
            set
            {
                // quantity_construction is a double like quantity_purchase, and there is no
                // conversion between the two. They are set independently of the decimal quantity
                // field.
                if (_quantity_construction != value)
                {
                    _quantity_construction = value;
                    RaisePropertyChanged("quantity_construction");
                }
            }
        }
        /// <summary>
        /// 施工単位名
        /// </summary>
        private String _unit_construction;
        /// <summary>
        /// 施工単位名
        /// </summary>
        public String unit_construction
        {
            get { return _unit_construction; }
            set
            {
                if (_unit_construction != value)
                {
                    _unit_construction = value;
                    RaisePropertyChanged("unit_construction");
                }
            }
        }
        /// <summary>
        /// 仕入先ID
        /// </summary>
        private Nullable<Int32> _purchase_supplier_id;
        /// <summary>
        /// 仕入先ID
        /// </summary>
        public Nullable<Int32> purchase_supplier_id
        {
            get { return _purchase_supplier_id; }
            set
            {
                // purchase_supplier_id, purchase_supplier_cd and purchase_supplier_name are three
                // independent stores. Changing the id does not clear or refresh the code or the
                // name.
                if (_purchase_supplier_id != value)
                {
                    _purchase_supplier_id = value;
                    RaisePropertyChanged("purchase_supplier_id");
                }
            }
        }
        /// <summary>
        /// 仕入先コード
        /// </summary>
        private String _purchase_supplier_cd;
        /// <summary>
        /// 仕入先コード
        /// </summary>
        public String purchase_supplier_cd
        {
            get { return _purchase_supplier_cd; }
            set
            {
                if (_purchase_supplier_cd != value)
                {
                    _purchase_supplier_cd = value;
                    RaisePropertyChanged("purchase_supplier_cd");
                }
            }
        }
        /// <summary>
        /// 仕入先名
        /// </summary>
        private String _purchase_supplier_name;
        /// <summary>
        /// 仕入先名
        /// </summary>
        public String purchase_supplier_name
        {
            get { return _purchase_supplier_name; }
            set
            {
                if (_purchase_supplier_name != value)
                {
                    _purchase_supplier_name = value;
                    RaisePropertyChanged("purchase_supplier_name");
                }
            }
        }
        /// <summary>
        /// 発注フラグ
        /// </summary>
        private Nullable<Byte> _order_flag = 0;
        /// <summary>
        /// 発注フラグ
        /// </summary>
        public Nullable<Byte> order_flag
        {
            get { return _order_flag; }
            set
            {
                // Only a real change runs the side effects below. Setting 1 while 1 is already
                // stored keeps the first order_time and user name instead of restamping them.
                if (_order_flag != value)
                {
                    // The field is updated before the dependent properties, so any handler for
                    // order_time or order_login_user_name already reads the new order_flag from
                    // the getter. The order_flag notification itself still fires last.
                    _order_flag = value;
                    // Only exactly 1 counts as ordered. A value of 0, null or any other byte such
                    // as 2 takes the else branch.
                    if (value == 1)
                    {
                        // Stamps the local clock as text in a 24-hour pattern, so 9:05 pm is
                        // written as 21:05. Seconds are dropped, so two orders in the same minute
                        // carry the same stamp.
                        order_time = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                        // Reads the current user from the shared CurrentProperties bag under the
                        // LoginInfo key, and an entry of another type makes the cast throw. If it
                        // throws, the field already holds 1 and order_time is stamped, but no user
                        // name is written and no order_flag notification is raised.
                        order_login_user_name = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).login_user_name;
                    }
                    else
                    {
                        // Copies the same value into handover_flag, so resetting the order to 0
                        // also resets handover to 0, and null clears it. The handover setter's own
                        // check means no handover event fires when it already matched.
                        handover_flag = value;
                        // Clears the stamp and the user name. order_login_id is not touched here
                        // or in the ordered branch.
                        order_time = null;
                        order_login_user_name = null;
                    }
                    // Raised after all the dependent properties, so listeners on order_flag see
                    // order_time, order_login_user_name and handover_flag already updated.
                    RaisePropertyChanged("order_flag");
                }
            }
        }
        /// <summary>
        /// 受渡フラグ
        /// </summary>
        private Nullable<Byte> _handover_flag = 0;
        /// <summary>
        /// 受渡フラグ
        /// </summary>
        public Nullable<Byte> handover_flag
        {
            get { return _handover_flag; }
            set
            {
                // Setting handover_flag directly never changes order_flag. The coupling runs one
                // way only, from order_flag into this field.
                if (_handover_flag != value)
                {
                    _handover_flag = value;
                    RaisePropertyChanged("handover_flag");
                }
            }
        }
        /// <summary>
        /// 発注日時
        /// </summary>
        private String _order_time;
        /// <summary>
        /// 発注日時
        /// </summary>
        public String order_time
        {
            get { return _order_time; }
            set
            {
                // Held as formatted text rather than a DateTime, so equality here is string
                // equality. The yyyy/MM/dd HH:mm pattern keeps text order and time order the same
                // for four-digit years.
                if (_order_time != value)
                {
                    _order_time = value;
                    RaisePropertyChanged("order_time");
                }
            }
        }
        /// <summary>
        /// 担当者ID
        /// </summary>
        private Nullable<Int32> _order_login_id;
        /// <summary>
        /// 担当者ID
        /// </summary>
        public Nullable<Int32> order_login_id
        {
            get { return _order_login_id; }
            set
            {
                // order_flag fills only the user name, so order_login_id stays as a caller last
                // set it. After an order it can therefore disagree with order_login_user_name.
                if (_order_login_id != value)
                {
                    _order_login_id = value;
                    RaisePropertyChanged("order_login_id");
                }
            }
        }
        /// <summary>
        /// 発注者名
        /// </summary>
        private String _order_login_user_name;
        /// <summary>
        /// 発注者名
        /// </summary>
        public String order_login_user_name
        {
            get { return _order_login_user_name; }
            set
            {
                // Also written by order_flag. A value assigned directly is overwritten or cleared
                // the next time order_flag changes.
                if (_order_login_user_name != value)
                {
                    _order_login_user_name = value;
                    RaisePropertyChanged("order_login_user_name");
                }
            }
        }
        /// <summary>
        /// 原価情報ID
        /// </summary>
        private String _cost_input_key;
        /// <summary>
        /// 原価情報ID
        /// </summary>
        public String cost_input_key
        {
            get { return _cost_input_key; }
            set
            {
                if (_cost_input_key != value)
                {
                    _cost_input_key = value;
                    RaisePropertyChanged("cost_input_key");
                }
            }
        }
        /// <summary>
        /// 原価情報行番号（行の一意です。）
        /// </summary>
        private Nullable<Int32> _cost_input_row_number;
        /// <summary>
        /// 原価情報行番号（行の一意です。）
        /// </summary>
        public Nullable<Int32> cost_input_row_number
        {
            get { return _cost_input_row_number; }
            set
            {
                // No uniqueness check happens here, so keeping this number unique is left to
                // whoever assigns it.
                if (_cost_input_row_number != value)
                {
                    _cost_input_row_number = value;
                    RaisePropertyChanged("cost_input_row_number");
                }
            }
        }
        /// <summary>
        /// 連番
        /// </summary>
        private Nullable<Int32> _tab_id;
        /// <summary>
        /// 連番
        /// </summary>
        public Nullable<Int32> tab_id
        {
            get { return _tab_id; }
            set
            {
                if (_tab_id != value)
                {
                    _tab_id = value;
                    RaisePropertyChanged("tab_id");
                }
            }
        }
    }
}

/*
 * Defines one bindable detail row of a project slip: a Livet NotificationObject whose properties
 * raise change notifications and whose members Newtonsoft.Json reads and writes. Most properties
 * follow one pattern: compare the incoming value with the backing field, store it, then raise a
 * notification. A few setters drive other state: name_type refreshes the display text,
 * disp_name_type parses back into name_type, order_flag stamps or clears the order time and user
 * and can reset handover_flag, and cost_input_key sets cost_input_key_flag. Several write-only
 * properties write into shared backing fields, so differently named inputs end up in one stored
 * value. The static HasValue method tests whether a row holds any entered data, and Clone makes a
 * field-by-field copy.
 */
using System;
using Livet;
using Newtonsoft.Json;

namespace PeldeRel.Models;

/// <summary>
/// Each instance is one row; the setters notify bindings of changes, and the class holds no
/// collection or link to its header.
/// </summary>
public class t_project_slip_details : NotificationObject
{
    /// <summary>
    /// Protected so a subclass that overrides the virtual IsChecked can still read and write the
    /// flag directly.
    /// </summary>
    protected bool _IsChecked;
    /// <summary>
    /// JsonIgnore keeps this selection state out of the JSON that Newtonsoft writes and ignores it
    /// on reading.
    /// </summary>
    [JsonIgnore]
    public virtual bool IsChecked
    {
        get { return _IsChecked; }
        set
        {
            // This equality guard is used by almost every setter in the class: assigning the
            // current value (including null to null) stores nothing and raises no notification, so
            // bindings are not refreshed needlessly.
            if (_IsChecked == value) return;
            _IsChecked = value;
            RaisePropertyChanged();
        }
    }

    #region id property

    private int? _id;

    /// <summary>
    /// id
    /// </summary>
    public int? id
    {
        get { return _id; }
        set
        {
            if (_id == value)
            { return; }
            _id = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region m_contract_id property

    private int? _m_contract_id;

    /// <summary>
    /// 契約ID
    /// </summary>
    public int? m_contract_id
    {
        get { return _m_contract_id; }
        set
        {
            if (_m_contract_id == value)
            { return; }
            _m_contract_id = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region t_project_slip_headers_id property

    /// <summary>
    /// This one field backs t_project_slip_headers_id and the seven write-only properties below it,
    /// so every alias reads back through t_project_slip_headers_id.
    /// </summary>
    private int? _t_project_slip_headers_id;

    /// <summary>
    /// 基本ID
    /// </summary>
    public int? t_project_slip_headers_id
    {
        get { return _t_project_slip_headers_id; }
        set
        {
            if (_t_project_slip_headers_id == value)
            { return; }
            _t_project_slip_headers_id = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// 見積ヘッダーID
    /// </summary>
    public int? t_project_slip_estimate_headers_id
    {
        // Write-only: Newtonsoft never emits it because there is no getter, but it sets the value
        // during deserialization, so JSON carrying this key fills the shared header id.
        set
        {
            if (_t_project_slip_headers_id == value)
            { return; }
            _t_project_slip_headers_id = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// 受注ヘッダーID
    /// </summary>
    public int? t_project_slip_sale_headers_id
    {
        set
        {
            if (_t_project_slip_headers_id == value)
            { return; }
            _t_project_slip_headers_id = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Same shared field as the aliases above; if more than one alias is assigned, the last
    /// assignment decides the value seen through t_project_slip_headers_id.
    /// </summary>
    public int? t_project_slip_advance_headers_id
    {
        set
        {
            if (_t_project_slip_headers_id == value)
            { return; }
            _t_project_slip_headers_id = value;
            RaisePropertyChanged();
        }
    }

    public int? t_project_slip_temporary_headers_id
    {
        set
        {
            if (_t_project_slip_headers_id == value)
            { return; }
            _t_project_slip_headers_id = value;
            RaisePropertyChanged();
        }
    }

    public int? t_project_slip_invoice_headers_id
    {
        set
        {
            if (_t_project_slip_headers_id == value)
            { return; }
            _t_project_slip_headers_id = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Assigning the same id through a different alias hits the equality guard and raises nothing.
    /// </summary>
    public int? t_project_slip_order_headers_id
    {
        set
        {
            if (_t_project_slip_headers_id == value)
            { return; }
            _t_project_slip_headers_id = value;
            RaisePropertyChanged();
        }
    }

    public int? t_project_slip_cost_headers_id
    {
        set
        {
            if (_t_project_slip_headers_id == value)
            { return; }
            _t_project_slip_headers_id = value;
            RaisePropertyChanged();
        }
    }
    #endregion

    
    #region row_number property

    private int? _row_number;

    /// <summary>
    /// 行番号
    /// </summary>
    public int? row_number
    {
        get { return _row_number; }
        set
        {
            if (_row_number == value)
            { return; }
            _row_number = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region heading_flag property

    /// <summary>
    /// Starts at false rather than null, so a new row passes the heading test in HasValue instead
    /// of being treated as a heading.
    /// </summary>
    private bool? _heading_flag = false;

    /// <summary>
    /// 見出しフラグ
    /// </summary>
    public bool? heading_flag
    {
        get { return _heading_flag; }
        set
        {
            if (_heading_flag == value)
            { return; }
            _heading_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region name_type property

    private int? _name_type;

    /// <summary>
    /// 品名タイプ
    /// </summary>
    public int? name_type
    {
        get { return _name_type; }
        set
        {

            // Null is ignored, so once set, name_type cannot be cleared back to null through this
            // setter, and disp_name_type keeps its text.
            if (value.HasValue == false) return;

            if (_name_type == value)
            { return; }
            _name_type = value;
            // Writes the backing field directly instead of going through disp_name_type, so the
            // parsing setter is not re-entered; for example, setting 3 makes disp_name_type read
            // "3". No separate notification is raised here for disp_name_type.
            _disp_name_type = name_type?.ToString() ?? string.Empty;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region event_place property

    private string _event_place;

    /// <summary>
    /// 会場
    /// </summary>
    public string event_place
    {
        get { return _event_place; }
        set
        {
            if (_event_place == value)
            { return; }
            _event_place = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region place property

    private string _place;

    /// <summary>
    /// 場所
    /// </summary>
    public string place
    {
        get { return _place; }
        set
        {
            if (_place == value)
            { return; }
            _place = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region product_cd property

    private string _product_cd;

    /// <summary>
    /// 商品コード
    /// </summary>
    public string product_cd
    {
        get { return _product_cd; }
        set
        {
            if (_product_cd == value)
            { return; }
            _product_cd = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region maker_cd property

    private string _maker_cd;

    /// <summary>
    /// メーカーコード
    /// </summary>
    public string maker_cd
    {
        get { return _maker_cd; }
        set
        {
            if (_maker_cd == value)
            { return; }
            _maker_cd = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region maker_name property

    private string _maker_name;

    /// <summary>
    /// メーカー名
    /// </summary>
    public string maker_name
    {
        get { return _maker_name; }
        set
        {
            if (_maker_name == value)
            { return; }
            _maker_name = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region m_product_id property

    private int? _m_product_id;

    /// <summary>
    /// 品名ID
    /// </summary>
    public int? m_product_id
    {
        get { return _m_product_id; }
        set
        {
            if (_m_product_id == value)
            { return; }
            _m_product_id = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region product_name property

    private string _product_name;

    /// <summary>
    /// 商品名
    /// </summary>
    public string product_name
    {
        get { return _product_name; }
        set
        {
            if (_product_name == value)
            { return; }
            _product_name = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region standard property

    private string _standard;

    /// <summary>
    /// 規格
    /// </summary>
    public string standard
    {
        get { return _standard; }
        set
        {
            if (_standard == value)
            { return; }
            _standard = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region m_variety_id property

    private int? _m_variety_id;

    /// <summary>
    /// 品種ID
    /// </summary>
    public int? m_variety_id
    {
        get { return _m_variety_id; }
        set
        {
            if (_m_variety_id == value)
            { return; }
            _m_variety_id = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region variety_type property

    private int? _variety_type;

    /// <summary>
    /// 品種判別
    /// </summary>
    public int? variety_type
    {
        get { return _variety_type; }
        set
        {
            if (_variety_type == value)
            { return; }
            _variety_type = value;
            RaisePropertyChanged();
        }
    }

    #endregion
    
    #region variety_cd property

    private string _variety_cd;

    /// <summary>
    /// 品種コード
    /// </summary>
    public string variety_cd
    {
        get { return _variety_cd; }
        set
        {
            // Inverted form of the usual guard with the same effect: the value is stored and
            // notified only when it differs.
            if (_variety_cd != value)
            {
                _variety_cd = value;
                RaisePropertyChanged();
            }
        }
    }

    #endregion

    #region m_variety_name property

    /// <summary>
    /// This field backs both m_variety_name and the write-only variety_name further down.
    /// </summary>
    private string _variety_name;

    /// <summary>
    /// 品種名
    /// </summary>
    public string m_variety_name
    {
        get { return _variety_name; }
        set
        {
            if (_variety_name == value)
            { return; }
            _variety_name = value;
            RaisePropertyChanged();
        }
    }

    #endregion
    //コストで使用するため登録時はこっち
    public string variety_code
    {
        // Write-only alias that stores into the same field as variety_cd, so a value arriving
        // under this name is read back through variety_cd.
        set
        {
            if (_variety_cd != value)
            {
                _variety_cd = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Write-only alias that stores into the same field as m_variety_name.
    /// </summary>
    public string variety_name
    {
        set
        {
            if (_variety_name == value)
            { return; }
            _variety_name = value;
            RaisePropertyChanged();
        }
    }

    #region quantity property

    private decimal? _quantity;

    /// <summary>
    /// 数量
    /// </summary>
    public decimal? quantity
    {
        get { return _quantity; }
        set
        {
            if (_quantity == value)
            { return; }
            _quantity = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region unit_name property

    private string _unit_name;

    /// <summary>
    /// 単位
    /// </summary>
    public string unit_name
    {
        get { return _unit_name; }
        set
        {
            if (_unit_name == value)
            { return; }
            _unit_name = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region price property

    private decimal? _price;

    /// <summary>
    /// 単価
    /// </summary>
    public decimal? price
    {
        get { return _price; }
        set
        {
            if (_price == value)
            { return; }
            _price = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region amount property

    private decimal? _amount;

    /// <summary>
    /// 金額
    /// </summary>
    public decimal? amount
    {
        get { return _amount; }
        set
        {
            if (_amount == value)
            { return; }
            _amount = value;
            RaisePropertyChanged();
        }
    }

    #endregion
    /// <summary>
    /// Starts at 0, whereas amount starts null. Its setter keeps the equality guard but raises no
    /// change notification, so bound views see a new value only when they read it again.
    /// </summary>
    private decimal? _amountTaxIncluded = 0;
    public decimal? amountTaxIncluded
    {
        get { return _amountTaxIncluded; }
        set
        {
            if (_amountTaxIncluded == value)
            { return; }
            _amountTaxIncluded = value;
        }
    }
    
    #region amount_cal property

    private decimal? _amount_cal;

    /// <summary>
    /// 原価計算金額
    /// </summary>
    public decimal? amount_cal
    {
        get { return _amount_cal; }
        set
        {
            if (_amount_cal == value)
            { return; }
            _amount_cal = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region remark property

    private string _remark;

    /// <summary>
    /// 備考
    /// </summary>
    public string remark
    {
        get { return _remark; }
        set
        {
            if (_remark == value)
            { return; }
            _remark = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region m_tax_id property

    private int? _m_tax_id;

    /// <summary>
    /// 税区分ID
    /// </summary>
    public int? m_tax_id
    {
        get { return _m_tax_id; }
        set
        {
            if (_m_tax_id == value)
            { return; }
            _m_tax_id = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region tax_rate property

    private decimal? _tax_rate;

    /// <summary>
    /// 税率
    /// </summary>
    public decimal? tax_rate
    {
        get { return _tax_rate; }
        set
        {
            if (_tax_rate == value)
            { return; }
            _tax_rate = value;
            RaisePropertyChanged();
        }
    }

    #endregion
    
    #region rate property

    private decimal? _rate;

    /// <summary>
    /// 利益率
    /// </summary>
    public decimal? rate
    {
        get { return _rate; }
        set
        {
            if (_rate == value)
            { return; }
            _rate = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region line_gross_profit property

    private decimal? _line_gross_profit;

    /// <summary>
    /// 行粗利率
    /// </summary>
    public decimal? line_gross_profit
    {
        get { return _line_gross_profit; }
        set
        {
            if (_line_gross_profit == value)
            { return; }
            _line_gross_profit = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region line_cost_total_amount property

    private decimal? _line_cost_total_amount;

    /// <summary>
    /// 行原価総額
    /// </summary>
    public decimal? line_cost_total_amount
    {
        get { return _line_cost_total_amount; }
        set
        {
            if (_line_cost_total_amount == value)
            { return; }
            _line_cost_total_amount = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region line_gross_profit_amount property

    private decimal? _line_gross_profit_amount;

    /// <summary>
    /// 行粗利額
    /// </summary>
    public decimal? line_gross_profit_amount
    {
        get { return _line_gross_profit_amount; }
        set
        {
            if (_line_gross_profit_amount == value)
            { return; }
            _line_gross_profit_amount = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region court_productivity_rate property

    private decimal? _court_productivity_rate;

    /// <summary>
    /// 人工生産性
    /// </summary>
    public decimal? court_productivity_rate
    {
        get { return _court_productivity_rate; }
        set
        {
            if (_court_productivity_rate == value)
            { return; }
            _court_productivity_rate = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region except_legal_flag property

    /// <summary>
    /// Starts at 1, while display_flag below starts at 0; a freshly constructed row carries these
    /// values until they are overwritten.
    /// </summary>
    private Byte? _except_legal_flag = (byte)1;

    /// <summary>
    /// 契約対象外フラグ
    /// </summary>
    public byte? except_legal_flag
    {
        get { return _except_legal_flag; }
        set
        {
            if (_except_legal_flag == value)
            { return; }
            _except_legal_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region display_flag property

    private Byte? _display_flag = (byte)0;

    /// <summary>
    /// 表示フラグ
    /// </summary>
    public byte? display_flag
    {
        get { return _display_flag; }
        set
        {
            if (_display_flag == value)
            { return; }
            _display_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region tax_amount property

    private decimal? _tax_amount;

    /// <summary>
    /// 消費税額
    /// </summary>
    public decimal? tax_amount
    {
        get { return _tax_amount; }
        set
        {
            if (_tax_amount == value)
            { return; }
            _tax_amount = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region retail_price_unit_price property

    private decimal? _retail_price_unit_price;

    /// <summary>
    /// 参考上代単価
    /// </summary>
    public decimal? retail_price_unit_price
    {
        get { return _retail_price_unit_price; }
        set
        {
            if (_retail_price_unit_price == value)
            { return; }
            _retail_price_unit_price = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region tax_classification property

    private short? _tax_classification;

    /// <summary>
    /// 課税区分
    /// </summary>
    public short? tax_classification
    {
        get { return _tax_classification; }
        set
        {
            if (_tax_classification == value)
            { return; }
            _tax_classification = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region t_project_base_id property

    private int? _t_project_base_id;

    /// <summary>
    /// 現場ベースヘッダーマスタID
    /// </summary>
    public int? t_project_base_id
    {
        get { return _t_project_base_id; }
        set
        {
            if (_t_project_base_id == value)
            { return; }
            _t_project_base_id = value;
            RaisePropertyChanged();
        }
    }

    #endregion
    
    #region project_code property

    private string _project_code;

    /// <summary>
    /// 現場コード
    /// </summary>
    public string project_code
    {
        get { return _project_code; }
        set
        {
            if (_project_code == value)
            { return; }
            _project_code = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region over_order_alert_flag property

    private short? _over_order_alert_flag;

    /// <summary>
    /// 超過発注承認アラートフラグ(採用⇒0:無,1:有)
    /// </summary>
    public short? over_order_alert_flag
    {
        get { return _over_order_alert_flag; }
        set
        {
            if (_over_order_alert_flag == value)
            { return; }
            _over_order_alert_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region sale_flag property

    private short? _sale_flag;

    /// <summary>
    /// 受アラフラグ
    /// </summary>
    public short? sale_flag
    {
        get { return _sale_flag; }
        set
        {
            if (_sale_flag == value)
            { return; }
            _sale_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region purchase_flag property

    private short? _purchase_flag;

    /// <summary>
    /// 発アラフラグ
    /// </summary>
    public short? purchase_flag
    {
        get { return _purchase_flag; }
        set
        {
            if (_purchase_flag == value)
            { return; }
            _purchase_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region required_factor_cost_1 property

    private decimal? _required_factor_cost_1;

    /// <summary>
    /// 所要人工(コスト1)
    /// </summary>
    public decimal? required_factor_cost_1
    {
        get { return _required_factor_cost_1; }
        set
        {
            if (_required_factor_cost_1 == value)
            { return; }
            _required_factor_cost_1 = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region required_factor_cost_2 property

    private decimal? _required_factor_cost_2;

    /// <summary>
    /// 所要人工(コスト2)
    /// </summary>
    public decimal? required_factor_cost_2
    {
        get { return _required_factor_cost_2; }
        set
        {
            if (_required_factor_cost_2 == value)
            { return; }
            _required_factor_cost_2 = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region required_factor_cost_3 property

    private decimal? _required_factor_cost_3;

    /// <summary>
    /// 所要人工(コスト3)
    /// </summary>
    public decimal? required_factor_cost_3
    {
        get { return _required_factor_cost_3; }
        set
        {
            if (_required_factor_cost_3 == value)
            { return; }
            _required_factor_cost_3 = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region average_productivity_rate property

    private decimal? _average_productivity_rate;

    /// <summary>
    /// 平均生産性
    /// </summary>
    public decimal? average_productivity_rate
    {
        get { return _average_productivity_rate; }
        set
        {
            if (_average_productivity_rate == value)
            { return; }
            _average_productivity_rate = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region cost_unit_price_material property

    private decimal? _cost_unit_price_material;

    /// <summary>
    /// コスト単価(材料)
    /// </summary>
    public decimal? cost_unit_price_material
    {
        get { return _cost_unit_price_material; }
        set
        {
            if (_cost_unit_price_material == value)
            { return; }
            _cost_unit_price_material = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region cost_unit_price_work property

    private decimal? _cost_unit_price_work;

    /// <summary>
    /// コスト単価(労務)
    /// </summary>
    public decimal? cost_unit_price_work
    {
        get { return _cost_unit_price_work; }
        set
        {
            if (_cost_unit_price_work == value)
            { return; }
            _cost_unit_price_work = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region cost_unit_price_other property

    private decimal? _cost_unit_price_other;

    /// <summary>
    /// コスト単価(その他経費)
    /// </summary>
    public decimal? cost_unit_price_other
    {
        get { return _cost_unit_price_other; }
        set
        {
            if (_cost_unit_price_other == value)
            { return; }
            _cost_unit_price_other = value;
            RaisePropertyChanged();
        }
    }

    #endregion
    #region disp_name_type property

    private string _disp_name_type;

    /// <summary>
    /// 品名区分名　表示用
    /// </summary>
    public string disp_name_type
    {
        get { return _disp_name_type; }
        set
        {
            if (_disp_name_type == value) return;

            // This goes through name_type so that both stay in step. Null, empty or non-numeric
            // text is not taken, so both keep their values. When the parse succeeds, name_type
            // rewrites the text in canonical form: "007" becomes 7 and is shown as "7".
            if (!int.TryParse(value, out int parsed)) return;
            _disp_name_type = value;
            name_type = parsed;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region purchase_social_insurance_charge_rate property

    private decimal? _purchase_social_insurance_charge_rate;

    /// <summary>
    /// 法定福利単価
    /// </summary>
    public decimal? purchase_social_insurance_charge_rate
    {
        get { return _purchase_social_insurance_charge_rate; }
        set
        {
            if (_purchase_social_insurance_charge_rate == value)
            { return; }
            _purchase_social_insurance_charge_rate = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region purchase_social_insurance_charge_rate_flag property

    private short? _purchase_social_insurance_charge_rate_flag;

    /// <summary>
    /// 法定福利包含フラグ(真なら1)
    /// </summary>
    public short? purchase_social_insurance_charge_rate_flag
    {
        get { return _purchase_social_insurance_charge_rate_flag; }
        set
        {
            if (_purchase_social_insurance_charge_rate_flag == value)
            { return; }
            _purchase_social_insurance_charge_rate_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region calculation_setting property

    private string _calculation_setting;

    /// <summary>
    /// 計算設定((1,1):通常 (2,0):下代入力 (2,1):下代計算)
    /// </summary>
    public string calculation_setting
    {
        get { return _calculation_setting; }
        set
        {
            if (_calculation_setting == value)
            { return; }
            _calculation_setting = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region purchase_supplier_id property

    private int? _purchase_supplier_id;

    /// <summary>
    /// 仕入先ID
    /// </summary>
    public int? purchase_supplier_id
    {
        get { return _purchase_supplier_id; }
        set
        {
            if (_purchase_supplier_id == value)
            { return; }
            _purchase_supplier_id = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    
    #region purchase_supplier_cd property

    private string _purchase_supplier_cd;

    /// <summary>
    /// 仕入先コード
    /// </summary>
    public string purchase_supplier_cd
    {
        get { return _purchase_supplier_cd; }
        set
        {
            if (_purchase_supplier_cd == value)
            { return; }
            _purchase_supplier_cd = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region purchase_supplier_name property

    private string _purchase_supplier_name;

    /// <summary>
    /// 仕入先
    /// </summary>
    public string purchase_supplier_name
    {
        get { return _purchase_supplier_name; }
        set
        {
            if (_purchase_supplier_name == value)
            { return; }
            _purchase_supplier_name = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region order_flag property

    /// <summary>
    /// Starts at 0, so a new row counts as not ordered, and its order stamps stay null.
    /// </summary>
    private byte? _order_flag = (byte)0;

    /// <summary>
    /// 発注済フラグ
    /// </summary>
    public byte? order_flag
    {
        get { return _order_flag; }
        set
        {
            if (_order_flag == value)
            { return; }
            _order_flag = value;

            // The value 1 stamps the row: the current local time formatted to the minute, plus the
            // id and login_user_name from the entry stored under "LoginInfo". That entry must be
            // an m_login_users, or the cast throws.
            if (value == 1)
            {
                // The formatted text then passes through the order_time setter, which parses it
                // back and stores it in the same format.
                order_time = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                order_login_id = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).id;
                order_login_user_name = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).login_user_name;
            }
            else
            {
                // Any value other than 1, including 0 and null, is copied into handover_flag, and
                // the order stamps are cleared. For example, changing order_flag from 1 to 0 sets
                // handover_flag to 0 and nulls order_time, order_login_id and
                // order_login_user_name.
                handover_flag = value;
                order_time = null;
                order_login_id = null;
                order_login_user_name = null;
            }

            // Raised after the dependent properties are updated, so a listener reacting to
            // order_flag already sees the new stamps.
            RaisePropertyChanged();
        }
    }

    #endregion

    #region handover_flag property

    private byte? _handover_flag = (byte)0;

    /// <summary>
    /// 引渡し済フラグ
    /// </summary>
    public byte? handover_flag
    {
        get { return _handover_flag; }
        set
        {
            if (_handover_flag == value)
            { return; }
            _handover_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region order_time property

    private string _order_time;

    /// <summary>
    /// 発注送信日時
    /// </summary>
    public string order_time
    {
        get { return _order_time; }
        set
        {
            // The guard compares the incoming text with the stored, possibly reformatted, text.
            // The same moment written in another format therefore passes the guard, is
            // reformatted, and raises a notification again.
            if (_order_time == value)
            { return; }

            _order_time = value;

            // DateTime.TryParse uses the current culture. Text it accepts is rewritten as
            // "yyyy/MM/dd HH:mm", so any seconds are dropped. Null or unparseable text is kept
            // exactly as given.
            if (DateTime.TryParse(value, out DateTime t))
            {
                _order_time = t.ToString("yyyy/MM/dd HH:mm");
            }

            RaisePropertyChanged();
        }
    }

    #endregion

    #region order_login_id property

    private int? _order_login_id;

    /// <summary>
    /// 発注送信ID
    /// </summary>
    public int? order_login_id
    {
        get { return _order_login_id; }
        set
        {
            if (_order_login_id == value)
            { return; }
            _order_login_id = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region order_login_user_name property

    private string _order_login_user_name;

    /// <summary>
    /// 発注送信者
    /// </summary>
    public string order_login_user_name
    {
        get { return _order_login_user_name; }
        set
        {
            if (_order_login_user_name == value)
            { return; }
            _order_login_user_name = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region gross_profit_calc_kubun property

    private int? _gross_profit_calc_kubun;

    /// <summary>
    /// 粗利計算タイプ
    /// </summary>
    public int? gross_profit_calc_kubun
    {
        get { return _gross_profit_calc_kubun; }
        set
        {
            if (_gross_profit_calc_kubun == value)
            { return; }
            _gross_profit_calc_kubun = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region cost_input_row_number property

    /// <summary>
    /// Starts at 0 rather than null.
    /// </summary>
    private int? _cost_input_row_number = 0;

    /// <summary>
    /// コスト行番号
    /// </summary>
    public int? cost_input_row_number
    {
        get { return _cost_input_row_number; }
        set
        {
            if (_cost_input_row_number == value)
            { return; }
            _cost_input_row_number = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region cost_input_key property

    private string _cost_input_key;

    /// <summary>
    /// コスト合算キー
    /// </summary>
    public string cost_input_key
    {
        get { return _cost_input_key; }
        set
        {
            if (_cost_input_key == value) return;

            _cost_input_key = value;
            // The notification for cost_input_key is raised before cost_input_key_flag is updated,
            // so a handler that reads the flag during this notification still sees its old value.
            RaisePropertyChanged();
            // Null or "" gives flag 0, and any other text gives 1; for example, "A" sets the flag
            // to 1. Because the flag also has a public setter, it can be set separately and then
            // no longer match the key until the key changes again.
            if (string.IsNullOrEmpty(_cost_input_key))
            {
                cost_input_key_flag = 0;
            }
            else
            {
                cost_input_key_flag = 1;
            }
        }
    }

    #endregion

    
    #region cost_input_key_flag property

    /// <summary>
    /// Starts at 0, which matches the initially null cost_input_key.
    /// </summary>
    private Byte? _cost_input_key_flag = (byte)0;

    /// <summary>
    /// コスト合算有無フラグ
    /// </summary>
    public byte? cost_input_key_flag
    {
        get { return _cost_input_key_flag; }
        set
        {
            if (_cost_input_key_flag == value)
            { return; }
            _cost_input_key_flag = value;
            RaisePropertyChanged();
        }
    }

    #endregion
    #region cost_input_parent_row property

    private int? _cost_input_parent_row;

    /// <summary>
    /// 合算親コスト行番号
    /// </summary>
    public int? cost_input_parent_row
    {
        get { return _cost_input_parent_row; }
        set
        {
            if (_cost_input_parent_row == value)
            { return; }
            _cost_input_parent_row = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region tab_id property

    private int? _tab_id;

    /// <summary>
    /// 種別
    /// </summary>
    public int? tab_id
    {
        get { return _tab_id; }
        set
        {
            // Null is ignored, so once set, tab_id cannot be cleared back to null through this
            // setter.
            if (value.HasValue == false) return;
            if (_tab_id == value)
            { return; }
            _tab_id = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region cost_total_material property

    /// <summary>
    /// The three cost totals feed the computed cost_total below, which counts an unset total as 0.
    /// For example, material 100, work 50 and other never set give 150. cost_total raises no
    /// notification of its own.
    /// </summary>
    private decimal? _cost_total_material;

    /// <summary>
    /// 原価材料合計
    /// </summary>
    public decimal? cost_total_material
    {
        get { return _cost_total_material; }
        set
        {
            // Null is ignored here, and likewise for the work and other totals, so each total is
            // null only until its first assignment and cannot be cleared back to null afterwards.
            if(value.HasValue == false) return;

            if (_cost_total_material == value)
            { return; }
            _cost_total_material = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region cost_total_work property

    private decimal? _cost_total_work;

    /// <summary>
    /// 原価労務合計
    /// </summary>
    public decimal? cost_total_work
    {
        get { return _cost_total_work; }
        set
        {
            if (value.HasValue == false) return;

            if (_cost_total_work == value)
            { return; }
            _cost_total_work = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region cost_total_other property

    private decimal? _cost_total_other;

    /// <summary>
    /// 原価その他経費合計
    /// </summary>
    public decimal? cost_total_other
    {
        get { return _cost_total_other; }
        set
        {
            if (value.HasValue == false) return;

            if (_cost_total_other == value)
            { return; }
            _cost_total_other = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    /// <summary>
    /// 原価総合計
    /// </summary>
    public decimal? cost_total => (cost_total_material ?? 0) + (cost_total_work ?? 0) + (cost_total_other ?? 0);

    /// <summary>
    /// Returns true only when the row counts as empty. The checks run in order, and the first
    /// filled field found returns false. Fields not tested, such as id, row_number, amount_cal,
    /// tax_amount, variety_cd or the cost totals, never affect the result. A null data argument
    /// throws on the first property access.
    /// </summary>
    public static bool HasValue(t_project_slip_details data, bool isCost = false)
    {
        // 見出し
        if (data.heading_flag.HasValue)
        {
            // A row marked as a heading is never empty. A null or false heading_flag falls through
            // to the remaining checks.
            if (data.heading_flag.Value)
            {
                return false;
            }
        }

        if (data.name_type.HasValue)
        {
            // Outside cost mode, any name_type of 0 or more counts as data. With isCost true this
            // check is skipped. For example, name_type 0 gives false by default but lets the
            // checks continue when isCost is true. A null or negative name_type never stops the
            // scan here.
            if (data.name_type.Value > -1 && !isCost)
            {
                return false;
            }
        }

        // Strings count as filled only when non-null and non-empty, so a single space in
        // product_cd already makes the row non-empty.
        if (string.IsNullOrEmpty(data.product_cd) == false)
        {
            return false;
        }

        if (data.m_product_id.HasValue)
        {
            return false;
        }

        if (string.IsNullOrEmpty(data.event_place) == false)
        {
            return false;
        }

        if (string.IsNullOrEmpty(data.place) == false)
        {
            return false;
        }
        if (string.IsNullOrEmpty(data.maker_cd) == false)
        {
            return false;
        }
        if (string.IsNullOrEmpty(data.maker_name) == false)
        {
            return false;
        }
        if (string.IsNullOrEmpty(data.product_name) == false)
        {
            return false;
        }
        if (string.IsNullOrEmpty(data.standard) == false)
        {
            return false;
        }
        // Nullable numbers count as filled whenever they have a value, so an explicit quantity of
        // 0 also makes the row non-empty.
        if (data.quantity.HasValue)
        {
            return false;
        }
        if (string.IsNullOrEmpty(data.unit_name) == false)
        {
            return false;
        }
        if (data.price.HasValue)
        {
            return false;
        }
        if (data.amount.HasValue)
        {
            return false;
        }
        if (string.IsNullOrEmpty(data.remark) == false)
        {
            return false;
        }
        if (data.retail_price_unit_price.HasValue)
        {
            return false;
        }
        if (data.rate.HasValue)
        {
            return false;
        }
        if (data.m_variety_id.HasValue)
        {
            return false;
        }
        if (data.court_productivity_rate.HasValue)
        {
            return false;
        }
        if (data.m_tax_id.HasValue)
        {
            return false;
        }
        if (data.tax_rate.HasValue)
        {
            return false;
        }
        if (string.IsNullOrEmpty(data.m_variety_name) == false)
        {
            return false;
        }
        if (data.purchase_social_insurance_charge_rate.HasValue)
        {
            return false;
        }
        // Reached only when every listed field is null or empty and the heading and name_type
        // checks passed; for example, a row with only row_number and id set returns true.
        return true;
    }
    public t_project_slip_details Clone()
    {
        // MemberwiseClone makes a shallow, field-by-field copy. Because this class's own fields
        // are nullable value types or strings, setting a property on the clone leaves the
        // original's value unchanged.
        return (t_project_slip_details)this.MemberwiseClone();
    }
}

/*
 * Holds one product row for data binding: codes and names, maker and standard supplier fields,
 * unit names, tax rate kinds, flags, cost unit prices, and size and quantity figures grouped under
 * the prefixes bb_, cr_ and pt_. It derives from Livet's NotificationObject, and every property
 * follows one pattern: the setter returns early when the new value equals the stored one, and
 * otherwise stores it and raises PropertyChanged. Most numeric fields are nullable, so null means
 * no value rather than zero. The class computes nothing and validates nothing, and any relation
 * between fields is left to the code that fills or reads them.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 商品マスタ
    /// </summary>
    public class m_products : NotificationObject
    {
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // id is non-nullable, so a new instance holds 0, and assigning 0 before any other
                // value raises no notification.
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _average_productivity_rate;
        /// <summary>
        /// 平均生産性
        /// </summary>
        public decimal? average_productivity_rate
        {
            get { return _average_productivity_rate; }
            set
            {
                // Lifted decimal? equality makes null == null true and null == 1.5m false. Setting
                // null when the value is already null stays silent, while clearing a set value
                // notifies once.
                if (_average_productivity_rate == value) return;
                _average_productivity_rate = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _bb_case_quantity;
        /// <summary>
        /// 巾木-ケ-ス入り数（枚/ケース）
        /// </summary>
        public decimal? bb_case_quantity
        {
            get { return _bb_case_quantity; }
            set
            {
                // Decimal equality ignores trailing zeros, so changing 12m to 12.0m counts as no
                // change: the stored value keeps its old scale and nothing is raised.
                if (_bb_case_quantity == value) return;
                _bb_case_quantity = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _bb_cutting_allowance;
        /// <summary>
        /// 巾木-切り代
        /// </summary>
        public decimal? bb_cutting_allowance
        {
            get { return _bb_cutting_allowance; }
            set
            {
                if (_bb_cutting_allowance == value) return;
                // The store happens before RaisePropertyChanged, so a handler that reads
                // bb_cutting_allowance during the notification sees the new value.
                _bb_cutting_allowance = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _bb_effective_width;
        /// <summary>
        /// 巾木-有効巾
        /// </summary>
        public decimal? bb_effective_width
        {
            get { return _bb_effective_width; }
            set
            {
                // There is no range check, so zero or negative widths are stored and notified like
                // any other value.
                if (_bb_effective_width == value) return;
                _bb_effective_width = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _cost_unit_price_material;
        /// <summary>
        /// 原価単価_材料費
        /// </summary>
        public decimal? cost_unit_price_material
        {
            get { return _cost_unit_price_material; }
            set
            {
                // The three cost unit prices (material, other, work) are separate fields; no
                // setter sums them or updates the others when one changes.
                if (_cost_unit_price_material == value) return;
                _cost_unit_price_material = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _cost_unit_price_other;
        /// <summary>
        /// 原価単価_その他
        /// </summary>
        public decimal? cost_unit_price_other
        {
            get { return _cost_unit_price_other; }
            set
            {
                if (_cost_unit_price_other == value) return;
                _cost_unit_price_other = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _cost_unit_price_work;
        /// <summary>
        /// 原価単価_労務費
        /// </summary>
        public decimal? cost_unit_price_work
        {
            get { return _cost_unit_price_work; }
            set
            {
                // None of these has a default other than null, so a fresh product reports null for
                // all three cost prices until they are assigned.
                if (_cost_unit_price_work == value) return;
                _cost_unit_price_work = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _cr_buy_unit;
        /// <summary>
        /// クロス-購入単位
        /// </summary>
        public decimal? cr_buy_unit
        {
            get { return _cr_buy_unit; }
            set
            {
                // cr_buy_unit is decimal? rather than an integer type, so fractional amounts are
                // kept as given.
                if (_cr_buy_unit == value) return;
                _cr_buy_unit = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _cr_cutting_allowance;
        /// <summary>
        /// クロス-切り代
        /// </summary>
        public decimal? cr_cutting_allowance
        {
            get { return _cr_cutting_allowance; }
            set
            {
                // cr_cutting_allowance and bb_cutting_allowance are separate fields that share no
                // value.
                if (_cr_cutting_allowance == value) return;
                _cr_cutting_allowance = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _cr_effective_width;
        /// <summary>
        /// クロス-有効巾
        /// </summary>
        public decimal? cr_effective_width
        {
            get { return _cr_effective_width; }
            set
            {
                // A null effective width stays null; nothing substitutes a default, so readers get
                // null.
                if (_cr_effective_width == value) return;
                _cr_effective_width = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _cr_repeat;
        /// <summary>
        /// クロス-リピート
        /// </summary>
        public decimal? cr_repeat
        {
            get { return _cr_repeat; }
            set
            {
                // Like the other cr_ fields, cr_repeat stands alone; the class does no arithmetic
                // with effective width, cutting allowance or repeat.
                if (_cr_repeat == value) return;
                _cr_repeat = value;
                RaisePropertyChanged();
            }
        }

        private bool _IsChecked;
        /// <summary>
        /// チェックされているかどうか
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // IsChecked is a non-nullable bool that starts false. It is set only by callers,
                // and assigning the same state again is dropped.
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_variety_id;
        /// <summary>
        /// 品種ID
        /// </summary>
        public int? m_variety_id
        {
            get { return _m_variety_id; }
            set
            {
                // m_variety_id and variety_name are stored independently; setting the id does not
                // look up or change variety_name.
                if (_m_variety_id == value) return;
                _m_variety_id = value;
                RaisePropertyChanged();
            }
        }

        private string _maker_cd;
        /// <summary>
        /// メーカーコード
        /// </summary>
        public string maker_cd
        {
            get { return _maker_cd; }
            set
            {
                // maker_cd and maker_name likewise update separately, and each raises its own
                // notification.
                if (_maker_cd == value) return;
                _maker_cd = value;
                RaisePropertyChanged();
            }
        }

        private string _maker_name;
        /// <summary>
        /// メーカー名称
        /// </summary>
        public string maker_name
        {
            get { return _maker_name; }
            set
            {
                if (_maker_name == value) return;
                _maker_name = value;
                RaisePropertyChanged();
            }
        }

        private string _product_cd;
        /// <summary>
        /// 商品コード
        /// </summary>
        public string product_cd
        {
            get { return _product_cd; }
            set
            {
                // product_cd is a string, so leading zeros and non-numeric codes are kept
                // unchanged; "001" and "1" compare as different.
                if (_product_cd == value) return;
                _product_cd = value;
                RaisePropertyChanged();
            }
        }

        private string _product_name;
        /// <summary>
        /// 商品名
        /// </summary>
        public string product_name
        {
            get { return _product_name; }
            set
            {
                // product_name is stored as given and is not trimmed or checked for empty here,
                // unlike the required-name checks in the models that have RegistValid.
                if (_product_name == value) return;
                _product_name = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _pt_case_quantity;
        /// <summary>
        /// Pタイル-ケース入り数
        /// </summary>
        public decimal? pt_case_quantity
        {
            get { return _pt_case_quantity; }
            set
            {
                // pt_case_quantity is decimal?, while pt_width and pt_min_cut_width are int?, so
                // of the pt_ fields only the case and deemed quantities accept fractions.
                if (_pt_case_quantity == value) return;
                _pt_case_quantity = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _pt_deemed_quantity;
        /// <summary>
        /// Pタイル-みなし枚数/㎡
        /// </summary>
        public decimal? pt_deemed_quantity
        {
            get { return _pt_deemed_quantity; }
            set
            {
                // pt_deemed_quantity is a plain stored decimal?; it is not computed from pt_width
                // or pt_case_quantity.
                if (_pt_deemed_quantity == value) return;
                _pt_deemed_quantity = value;
                RaisePropertyChanged();
            }
        }

        private int? _pt_min_cut_width;
        /// <summary>
        /// Pタイル-最小カット巾
        /// </summary>
        public int? pt_min_cut_width
        {
            get { return _pt_min_cut_width; }
            set
            {
                // This is a mixed nullable comparison: when _pt_min_cut_width is null, setting 0
                // counts as a change (null != 0) and raises a notification.
                if (_pt_min_cut_width == value) return;
                _pt_min_cut_width = value;
                RaisePropertyChanged();
            }
        }

        private int? _pt_width;
        /// <summary>
        /// Pタイル-巾
        /// </summary>
        public int? pt_width
        {
            get { return _pt_width; }
            set
            {
                // int? equality means setting pt_width from 300 to 300 does nothing, while setting
                // it from 300 to null notifies.
                if (_pt_width == value) return;
                _pt_width = value;
                RaisePropertyChanged();
            }
        }

        private Int16? _purchase_flag;
        /// <summary>
        /// 仕入商品フラグ
        /// </summary>
        public Int16? purchase_flag
        {
            get { return _purchase_flag; }
            set
            {
                // purchase_flag is Int16?, so it takes short values only. Setting (short)1 twice
                // notifies once, and null is a state distinct from 0.
                if (_purchase_flag == value) return;
                _purchase_flag = value;
                RaisePropertyChanged();
            }
        }

        private int? _purchase_tax_rate_kubun;
        /// <summary>
        /// 仕入税率区分
        /// </summary>
        public int? purchase_tax_rate_kubun
        {
            get { return _purchase_tax_rate_kubun; }
            set
            {
                // purchase_tax_rate_kubun and sales_tax_rate_kubun are held as raw int? values,
                // and nothing here maps them to rates.
                if (_purchase_tax_rate_kubun == value) return;
                _purchase_tax_rate_kubun = value;
                RaisePropertyChanged();
            }
        }

        private string _purchase_unit_name;
        public string purchase_unit_name
        {
            get { return _purchase_unit_name; }
            set
            {
                // purchase_unit_name is separate from unit_name, and neither setter copies into
                // the other.
                if (_purchase_unit_name == value) return;
                _purchase_unit_name = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _required_factor_cost_1;
        /// <summary>
        /// 必要原価単価1
        /// </summary>
        public decimal? required_factor_cost_1
        {
            get { return _required_factor_cost_1; }
            set
            {
                // required_factor_cost_1 to _3 are three parallel nullable decimals with the same
                // setter logic; no index or collection ties them together.
                if (_required_factor_cost_1 == value) return;
                _required_factor_cost_1 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _required_factor_cost_2;
        /// <summary>
        /// 必要原価単価2
        /// </summary>
        public decimal? required_factor_cost_2
        {
            get { return _required_factor_cost_2; }
            set
            {
                if (_required_factor_cost_2 == value) return;
                _required_factor_cost_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _required_factor_cost_3;
        /// <summary>
        /// 必要原価単価3
        /// </summary>
        public decimal? required_factor_cost_3
        {
            get { return _required_factor_cost_3; }
            set
            {
                if (_required_factor_cost_3 == value) return;
                _required_factor_cost_3 = value;
                RaisePropertyChanged();
            }
        }

        private Int16? _sale_flag;
        /// <summary>
        /// 販売商品フラグ
        /// </summary>
        public Int16? sale_flag
        {
            get { return _sale_flag; }
            set
            {
                // sale_flag uses the same Int16? type and guard as purchase_flag, and the two
                // flags are not checked against each other.
                if (_sale_flag == value) return;
                _sale_flag = value;
                RaisePropertyChanged();
            }
        }

        private int? _sales_tax_rate_kubun;
        /// <summary>
        /// 販売税率区分
        /// </summary>
        public int? sales_tax_rate_kubun
        {
            get { return _sales_tax_rate_kubun; }
            set
            {
                if (_sales_tax_rate_kubun == value) return;
                _sales_tax_rate_kubun = value;
                RaisePropertyChanged();
            }
        }

        private string _standard;
        /// <summary>
        /// 規格
        /// </summary>
        public string standard
        {
            get { return _standard; }
            set
            {
                if (_standard == value) return;
                _standard = value;
                RaisePropertyChanged();
            }
        }

        private int _standard_s_unit_price_determination;
        public int standard_s_unit_price_determination
        {
            get { return _standard_s_unit_price_determination; }
            set
            {
                // standard_s_unit_price_determination is the only non-nullable int besides id, so
                // it starts at 0 and cannot be cleared to null.
                if (_standard_s_unit_price_determination == value) return;
                _standard_s_unit_price_determination = value;
                RaisePropertyChanged();
            }
        }

        private string _standard_supplier_code;
        public string standard_supplier_code
        {
            get { return _standard_supplier_code; }
            set
            {
                if (_standard_supplier_code == value) return;
                _standard_supplier_code = value;
                RaisePropertyChanged();
            }
        }

        private int? _standard_supplier_id;
        public int? standard_supplier_id
        {
            get { return _standard_supplier_id; }
            set
            {
                // standard_supplier_id, standard_supplier_code and standard_supplier_name have
                // three independent setters; changing the id leaves the code and name as they
                // were.
                if (_standard_supplier_id == value) return;
                _standard_supplier_id = value;
                RaisePropertyChanged();
            }
        }

        private string _standard_supplier_name;
        public string standard_supplier_name
        {
            get { return _standard_supplier_name; }
            set
            {
                if (_standard_supplier_name == value) return;
                _standard_supplier_name = value;
                RaisePropertyChanged();
            }
        }

        private byte? _status;
        public byte? status
        {
            get { return _status; }
            set
            {
                // status is byte?, so its values are limited to 0 through 255 or null, and nothing
                // here interprets them.
                if (_status == value) return;
                _status = value;
                RaisePropertyChanged();
            }
        }

        private string _unit_name;
        /// <summary>
        /// 単位
        /// </summary>
        public string unit_name
        {
            get { return _unit_name; }
            set
            {
                if (_unit_name == value) return;
                _unit_name = value;
                RaisePropertyChanged();
            }
        }

        private string _variety_name;
        /// <summary>
        /// 品種名
        /// </summary>
        public string variety_name
        {
            get { return _variety_name; }
            set
            {
                // Assigning the same name again only returns, so reassigning unchanged values
                // fires no notifications.
                if (_variety_name == value) return;
                _variety_name = value;
                RaisePropertyChanged();
            }
        }
    }
}

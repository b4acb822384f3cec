/*
 * Holds the bindable search and input condition for a product, extending m_products with extra
 * nullable fields, check-box properties and registration validation. Each setter stores its value
 * and raises a change notification only when the new value differs, so assigning the same value
 * again notifies nobody. The *Checked booleans are one-way adapters: setting one writes 0 or 1
 * into a flag property, or a value into status, before raising its own notification. Writing the
 * flag directly leaves the check box untouched. RegistValid gathers the required-field messages
 * that IsRegistValid counts, and DeepCopy clones the whole condition through a JSON round trip.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Models;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// 商品マスタの検索・入力条件
    /// </summary>
    public class m_productsCondition : m_products
    {
        /// <summary>
        /// Nullable id; the lifted == treats null against null as equal, so clearing an id that is
        /// already null raises no notification.
        /// </summary>
        private int? _id;
        public int? id
        {
            get { return _id; }
            set
            {
                // Returning early on an equal value skips RaisePropertyChanged, so listeners only
                // hear about real changes; the same guard repeats in every setter below.
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _created_at;
        /// <summary>
        /// 登録ï
        /// </summary>
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (_created_at == value) return;
                _created_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored as byte?, while the over-order, purchase and sale flags use Int16?, so each
        /// Checked setter casts its 1 or 0 to the matching flag type.
        /// </summary>
        private byte? _discontinued_flag;
        public byte? discontinued_flag
        {
            get { return _discontinued_flag; }
            set
            {
                if (_discontinued_flag == value) return;
                _discontinued_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Checking writes 1 and unchecking writes 0 into discontinued_flag, so after the box
        /// changes once the flag is no longer null; setting discontinued_flag directly never flows
        /// back into this boolean.
        /// </summary>
        private bool _discontinued_flagChecked;
        public bool discontinued_flagChecked
        {
            get { return _discontinued_flagChecked; }
            set
            {
                if (_discontinued_flagChecked == value) return;
                _discontinued_flagChecked = value;
                // The flag is assigned before this property notifies, so checking gives
                // discontinued_flag = 1, then a notification for discontinued_flag, then one for
                // discontinued_flagChecked.
                discontinued_flag = (byte?)(value ? 1 : 0);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nothing in this class sets IsChanged; it only stores and reports whatever callers
        /// assign.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        private string _jan_code;
        public string jan_code
        {
            get { return _jan_code; }
            set
            {
                if (_jan_code == value) return;
                _jan_code = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nested price matrix condition; reassigning the same instance raises nothing, and changes
        /// made inside the nested object are not reported through this property.
        /// </summary>
        private Conditions.m_product_price_matrixesCondition _m_product_price_matrix;
        public Conditions.m_product_price_matrixesCondition m_product_price_matrix
        {
            get { return _m_product_price_matrix; }
            set
            {
                if (_m_product_price_matrix == value) return;
                _m_product_price_matrix = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Checking sets the inherited status to 1; unchecking leaves status as it was, so clearing
        /// the box does not undo the status.
        /// </summary>
        private bool _main_registrationChecked;
        public bool main_registrationChecked
        {
            get { return _main_registrationChecked; }
            set
            {
                if (_main_registrationChecked == value) return;
                _main_registrationChecked = value;
                // Both this setter and temporary_registrationChecked write status, and neither
                // unchecks the other box, so with both checked status holds whichever was checked
                // last; checking main and then temporary leaves status at 0.
                if (value) status = 1;
                RaisePropertyChanged();
            }
        }

        private int? _maker_id;
        public int? maker_id
        {
            get { return _maker_id; }
            set
            {
                if (_maker_id == value) return;
                _maker_id = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _minimum_order_quantity;
        public decimal? minimum_order_quantity
        {
            get { return _minimum_order_quantity; }
            set
            {
                if (_minimum_order_quantity == value) return;
                _minimum_order_quantity = value;
                RaisePropertyChanged();
            }
        }

        private byte? _order_data_flag;
        /// <summary>
        /// 発注書保存フラグ
        /// </summary>
        public byte? order_data_flag
        {
            get { return _order_data_flag; }
            set
            {
                if (_order_data_flag == value) return;
                _order_data_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same adapter as discontinued_flagChecked: checking writes 1 and unchecking writes 0 into
        /// order_data_flag, one way only.
        /// </summary>
        private bool _order_data_flagChecked;
        public bool order_data_flagChecked
        {
            get { return _order_data_flagChecked; }
            set
            {
                if (_order_data_flagChecked == value) return;
                _order_data_flagChecked = value;
                order_data_flag = (byte?)(value ? 1 : 0);
                RaisePropertyChanged();
            }
        }

        private Int16? _over_order_alert_flag;
        /// <summary>
        /// 発注超過警告フラグ
        /// </summary>
        public Int16? over_order_alert_flag
        {
            get { return _over_order_alert_flag; }
            set
            {
                if (_over_order_alert_flag == value) return;
                _over_order_alert_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Writes 1 or 0 into over_order_alert_flag as Int16?, raising that flag's notification
        /// before its own.
        /// </summary>
        private bool _over_order_alert_flagChecked;
        public bool over_order_alert_flagChecked
        {
            get { return _over_order_alert_flagChecked; }
            set
            {
                if (_over_order_alert_flagChecked == value) return;
                _over_order_alert_flagChecked = value;
                over_order_alert_flag = (Int16?)(value ? 1 : 0);
                RaisePropertyChanged();
            }
        }

        private string _product_abbreviation;
        public string product_abbreviation
        {
            get { return _product_abbreviation; }
            set
            {
                if (_product_abbreviation == value) return;
                _product_abbreviation = value;
                RaisePropertyChanged();
            }
        }

        private string _product_kana;
        public string product_kana
        {
            get { return _product_kana; }
            set
            {
                if (_product_kana == value) return;
                _product_kana = value;
                RaisePropertyChanged();
            }
        }

        private int? _products_aggregation_category1;
        public int? products_aggregation_category1
        {
            get { return _products_aggregation_category1; }
            set
            {
                if (_products_aggregation_category1 == value) return;
                _products_aggregation_category1 = value;
                RaisePropertyChanged();
            }
        }

        private string _products_aggregation_category1_name;
        public string products_aggregation_category1_name
        {
            get { return _products_aggregation_category1_name; }
            set
            {
                if (_products_aggregation_category1_name == value) return;
                _products_aggregation_category1_name = value;
                RaisePropertyChanged();
            }
        }

        private int? _products_aggregation_category2;
        public int? products_aggregation_category2
        {
            get { return _products_aggregation_category2; }
            set
            {
                if (_products_aggregation_category2 == value) return;
                _products_aggregation_category2 = value;
                RaisePropertyChanged();
            }
        }

        private string _products_aggregation_category2_name;
        public string products_aggregation_category2_name
        {
            get { return _products_aggregation_category2_name; }
            set
            {
                if (_products_aggregation_category2_name == value) return;
                _products_aggregation_category2_name = value;
                RaisePropertyChanged();
            }
        }

        private int? _pt_length;
        /// <summary>
        /// Pタイル-長さ
        /// </summary>
        public int? pt_length
        {
            get { return _pt_length; }
            set
            {
                if (_pt_length == value) return;
                _pt_length = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Drives the inherited purchase_flag: checked gives 1, unchecked gives 0, and later direct
        /// writes to purchase_flag do not update this box.
        /// </summary>
        private bool _purchase_flagChecked;
        public bool purchase_flagChecked
        {
            get { return _purchase_flagChecked; }
            set
            {
                if (_purchase_flagChecked == value) return;
                _purchase_flagChecked = value;
                purchase_flag = (Int16?)(value ? 1 : 0);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The tax-excluded and tax-included prices in this class are independent fields: no setter
        /// here computes one from the other, so callers must keep each pair consistent.
        /// </summary>
        private decimal? _purchase_price_p_unit_price_tax_excluded;
        public decimal? purchase_price_p_unit_price_tax_excluded
        {
            get { return _purchase_price_p_unit_price_tax_excluded; }
            set
            {
                if (_purchase_price_p_unit_price_tax_excluded == value) return;
                _purchase_price_p_unit_price_tax_excluded = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _purchase_price_p_unit_price_tax_included;
        public decimal? purchase_price_p_unit_price_tax_included
        {
            get { return _purchase_price_p_unit_price_tax_included; }
            set
            {
                if (_purchase_price_p_unit_price_tax_included == value) return;
                _purchase_price_p_unit_price_tax_included = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _purchase_price_unit_price_tax_excluded;
        public decimal? purchase_price_unit_price_tax_excluded
        {
            get { return _purchase_price_unit_price_tax_excluded; }
            set
            {
                if (_purchase_price_unit_price_tax_excluded == value) return;
                _purchase_price_unit_price_tax_excluded = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _purchase_price_unit_price_tax_included;
        public decimal? purchase_price_unit_price_tax_included
        {
            get { return _purchase_price_unit_price_tax_included; }
            set
            {
                if (_purchase_price_unit_price_tax_included == value) return;
                _purchase_price_unit_price_tax_included = value;
                RaisePropertyChanged();
            }
        }

        private int? _purchase_unit;
        /// <summary>
        /// 仕入数量単位
        /// </summary>
        public int? purchase_unit
        {
            get { return _purchase_unit; }
            set
            {
                if (_purchase_unit == value) return;
                _purchase_unit = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _quantity;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal? quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity == value) return;
                _quantity = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _reference_unit_price;
        public decimal? reference_unit_price
        {
            get { return _reference_unit_price; }
            set
            {
                if (_reference_unit_price == value) return;
                _reference_unit_price = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _retail_price_unit_price_tax_excluded;
        public decimal? retail_price_unit_price_tax_excluded
        {
            get { return _retail_price_unit_price_tax_excluded; }
            set
            {
                if (_retail_price_unit_price_tax_excluded == value) return;
                _retail_price_unit_price_tax_excluded = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _retail_price_unit_price_tax_included;
        public decimal? retail_price_unit_price_tax_included
        {
            get { return _retail_price_unit_price_tax_included; }
            set
            {
                if (_retail_price_unit_price_tax_included == value) return;
                _retail_price_unit_price_tax_included = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Drives the inherited sale_flag the same way, writing 1 or 0 as Int16? before notifying.
        /// </summary>
        private bool _sale_flagChecked;
        public bool sale_flagChecked
        {
            get { return _sale_flagChecked; }
            set
            {
                if (_sale_flagChecked == value) return;
                _sale_flagChecked = value;
                sale_flag = (Int16?)(value ? 1 : 0);
                RaisePropertyChanged();
            }
        }

        private decimal? _sale_price_tax_excluded;
        public decimal? sale_price_tax_excluded
        {
            get { return _sale_price_tax_excluded; }
            set
            {
                if (_sale_price_tax_excluded == value) return;
                _sale_price_tax_excluded = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _sale_price_tax_included;
        public decimal? sale_price_tax_included
        {
            get { return _sale_price_tax_included; }
            set
            {
                if (_sale_price_tax_included == value) return;
                _sale_price_tax_included = value;
                RaisePropertyChanged();
            }
        }

        private int? _SlipRowNo;
        public int? SlipRowNo
        {
            get { return _SlipRowNo; }
            set
            {
                if (_SlipRowNo == value) return;
                _SlipRowNo = value;
                RaisePropertyChanged();
            }
        }

        private string _sort;
        public string sort
        {
            get { return _sort; }
            set
            {
                if (_sort == value) return;
                _sort = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Checking sets status to 0; unchecking leaves status unchanged, which mirrors
        /// main_registrationChecked.
        /// </summary>
        private bool _temporary_registrationChecked;
        public bool temporary_registrationChecked
        {
            get { return _temporary_registrationChecked; }
            set
            {
                if (_temporary_registrationChecked == value) return;
                _temporary_registrationChecked = value;
                if (value) status = 0;
                RaisePropertyChanged();
            }
        }

        private int? _unit;
        public int? unit
        {
            get { return _unit; }
            set
            {
                if (_unit == value) return;
                _unit = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _updated_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        private int? _updated_user;
        /// <summary>
        /// 更新者ID
        /// </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged();
            }
        }

        private string _variety_code;
        /// <summary>
        /// 品種コード
        /// </summary>
        public string variety_code
        {
            get { return _variety_code; }
            set
            {
                if (_variety_code == value) return;
                _variety_code = value;
                RaisePropertyChanged();
            }
        }

        private int? _variety_type;
        /// <summary>
        /// 品種区分
        /// </summary>
        public int? variety_type
        {
            get { return _variety_type; }
            set
            {
                if (_variety_type == value) return;
                _variety_type = value;
                RaisePropertyChanged();
            }
        }

        #region バリデーション
        /// <summary>
        /// バリデーション（商品コード：必須入力チェック）
        /// </summary>
        private string ProductCdValidation()
        {
            // IsNullOrWhiteSpace rejects null, empty and blank-only codes such as "   ", returning
            // the E0001 message with the field label; any other value yields string.Empty, which
            // RegistValid treats as passing.
            if (string.IsNullOrWhiteSpace(this.product_cd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "商品コード");
            }
            return string.Empty;
        }

        /// <summary>
        /// バリデーション（商品名：必須入力チェック）
        /// </summary>
        private string ProductNameValidation()
        {
            // Same required check for the inherited product_name, labelled with the product-name
            // caption.
            if (string.IsNullOrWhiteSpace(this.product_name))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, "商品名");
            }
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            // Rebuilds the whole message list on every call instead of caching it, so the answer
            // follows the current product_cd and product_name; code "A1" with a blank name gives a
            // count of 1 and therefore false.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // Checks run in a fixed order, code before name, so with both blank the list has two
            // entries with the code message first.
            var rowValidate = new List<string>()
            {
                ProductCdValidation(),
                ProductNameValidation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            // A new list is built per call, so callers can modify the returned list without
            // affecting later calls.
            return rowValidate;
        }
        #endregion

        /// <summary>
        /// 複製を返します（JSONを介した深いコピー）
        /// </summary>
        public m_productsCondition DeepCopy()
        {
            // The copy is a fresh instance with its own nested m_product_price_matrix object
            // rather than a shared reference. Only what Json.NET serializes is carried over, and
            // the copy is rebuilt through the public setters. A Checked value of true therefore
            // runs its setter again and rewrites its flag or status while copying.
            return JsonConvert.DeserializeObject<m_productsCondition>(JsonConvert.SerializeObject(this));
        }
    }
}

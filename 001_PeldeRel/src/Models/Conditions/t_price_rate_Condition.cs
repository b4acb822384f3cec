/*
 * Holds the search and display state for price rate settings: limits on how many supplier and
 * product rates may be registered, a supplier filter by code, name or rank, a product filter by
 * all, code, variety or one of two aggregate names, a variety filter by all, type or code, and two
 * price visibility switches. Each *_checked flag, when turned on, clears the inputs of the
 * competing modes. Each input setter turns its own flag on, so entering a value selects its mode.
 * Clears go through the public setters, so they raise their own notices and may set further flags.
 * The class itself only ever sets flags to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Livet;

namespace PeldeRel.Models.Conditions {
    /// <summary>
    /// Every property reports changes through Livet's parameterless RaisePropertyChanged, which
    /// takes the calling property's name; only VarietyTypeList passes its name as a string.
    /// </summary>
    public class t_price_rate_Condition : NotificationObject {

        /// <summary>
        /// 入力単価設定の登録上限件数
        /// </summary>
        int _supplier_price_rates_max_count;
        /// <summary>
        /// A stored limit only; nothing in this class compares any count of rates against it.
        /// </summary>
        public int supplier_price_rates_max_count {
            get { return _supplier_price_rates_max_count; }
            set {
                if (_supplier_price_rates_max_count == value) return;
                _supplier_price_rates_max_count = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 商品単価設定の登録上限件数
        /// </summary>
        int _product_price_rates_max_count;
        public int product_price_rates_max_count {
            get { return _product_price_rates_max_count; }
            set {
                if (_product_price_rates_max_count == value) return;
                _product_price_rates_max_count = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Plain int, 0 until set, with no range check here.
        /// </summary>
        int _type_id;
        public int type_id {
            get { return _type_id; }
            set {
                if (_type_id == value) return;
                _type_id = value;
                RaisePropertyChanged();
            }
        }

        bool _supplier_code_checked;
        public bool supplier_code_checked {
            get { return _supplier_code_checked; }
            set {
                if (_supplier_code_checked == value) return;
                _supplier_code_checked = value;

                // Turning code mode on clears the name and rank inputs but keeps m_suppliers_id,
                // m_supplier_cd and m_supplier_name, which the code input fills. Turning it off
                // clears nothing.
                if (_supplier_code_checked == true) {
                    this.disp_supplier_name = null;
                    this.m_supplier_lank_name = null;
                }
                RaisePropertyChanged();
            }
        }

        bool _supplier_name_checked;
        public bool supplier_name_checked {
            get { return _supplier_name_checked; }
            set {
                if (_supplier_name_checked == value) return;
                _supplier_name_checked = value;

                // Name mode clears the supplier id, code and name and the rank name, keeping only
                // disp_supplier_name.
                if (_supplier_name_checked == true) {
                    this.m_suppliers_id = null;
                    this.m_supplier_cd = null;
                    this.m_supplier_name = null;
                    this.m_supplier_lank_name = null;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先ランク
        /// </summary>
        m_client_names _m_supplier_lank = new m_client_names();
        /// <summary>
        /// Starts as a new m_client_names instance, so reading it before any assignment does not
        /// give null; no flag setter replaces or clears it.
        /// </summary>
        public m_client_names m_supplier_lank {
            get { return this._m_supplier_lank; }
            set {
                if (this._m_supplier_lank == value) return;
                this._m_supplier_lank = value;
                this.RaisePropertyChanged();
            }
        }

        bool _supplier_lank_checked;
        public bool supplier_lank_checked {
            get { return _supplier_lank_checked; }
            set {
                if (_supplier_lank_checked == value) return;
                _supplier_lank_checked = value;

                // Rank mode clears the supplier id, code and name and the displayed supplier name,
                // keeping m_supplier_lank_name.
                if (_supplier_lank_checked == true) {
                    this.m_suppliers_id = null;
                    this.m_supplier_cd = null;
                    this.m_supplier_name = null;
                    this.disp_supplier_name = null;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored and reported only; no other member of this class reads it.
        /// </summary>
        bool _stop_flag;
        public bool stop_flag {
            get { return _stop_flag; }
            set {
                if (_stop_flag == value) return;
                _stop_flag = value;
                RaisePropertyChanged();
            }
        }

        bool _products_all_checked;
        public bool products_all_checked {
            get { return _products_all_checked; }
            set {
                if (_products_all_checked == value) return;
                _products_all_checked = value;

                // All-products mode clears every product-side input: product id, code and name,
                // variety id, code and name, and both aggregate display names.
                if (_products_all_checked == true) {
                    this.m_products_id = null;
                    this.m_products_cd = null;
                    this.m_products_name = null;

                    this.m_varieties_id = null;
                    this.m_varieties_code = null;
                    this.m_varieties_name = null;

                    this.disp_aggregateName1 = null;
                    this.disp_aggregateName2 = null;
                }
                RaisePropertyChanged();
            }
        }

        bool _products_cd_checked;
        public bool products_cd_checked {
            get { return _products_cd_checked; }
            set {
                if (_products_cd_checked == value) return;
                _products_cd_checked = value;

                // Product code mode clears the variety and aggregate inputs but keeps
                // m_products_id, m_products_cd and m_products_name.
                if (_products_cd_checked == true) {
                    this.m_varieties_id = null;
                    this.m_varieties_code = null;
                    this.m_varieties_name = null;

                    this.disp_aggregateName1 = null;
                    this.disp_aggregateName2 = null;
                }
                RaisePropertyChanged();
            }
        }

        bool _products_variety_checked;
        public bool products_variety_checked {
            get { return _products_variety_checked; }
            set {
                if (_products_variety_checked == value) return;
                _products_variety_checked = value;

                // Variety mode clears the product and aggregate inputs but keeps the variety id,
                // code and name.
                if (_products_variety_checked == true) {
                    this.m_products_id = null;
                    this.m_products_cd = null;
                    this.m_products_name = null;

                    this.disp_aggregateName1 = null;
                    this.disp_aggregateName2 = null;
                }
                RaisePropertyChanged();
            }
        }
        bool _products_aggregate_name1_checked;
        public bool products_aggregate_name1_checked {
            get { return _products_aggregate_name1_checked; }
            set {
                if (_products_aggregate_name1_checked == value) return;
                _products_aggregate_name1_checked = value;
                // Aggregate name 1 mode clears the product and variety inputs and the second
                // aggregate name, keeping disp_aggregateName1; the aggregate name 2 setter below
                // does the same with the two names swapped.
                if (_products_aggregate_name1_checked == true) {
                    this.m_products_id = null;
                    this.m_products_cd = null;
                    this.m_products_name = null;

                    this.m_varieties_id = null;
                    this.m_varieties_code = null;
                    this.m_varieties_name = null;

                    this.disp_aggregateName2 = null;
                }
                RaisePropertyChanged();
            }
        }
        bool _products_aggregate_name2_checked;
        public bool products_aggregate_name2_checked {
            get { return _products_aggregate_name2_checked; }
            set {
                if (_products_aggregate_name2_checked == value) return;
                _products_aggregate_name2_checked = value;
                if (_products_aggregate_name2_checked == true) {
                    this.m_products_id = null;
                    this.m_products_cd = null;
                    this.m_products_name = null;

                    this.m_varieties_id = null;
                    this.m_varieties_code = null;
                    this.m_varieties_name = null;

                    this.disp_aggregateName1 = null;
                }
                RaisePropertyChanged();
            }
        }

        bool _varieties_all_checked;
        public bool varieties_all_checked {
            get { return _varieties_all_checked; }
            set {
                if (_varieties_all_checked == value) return;
                _varieties_all_checked = value;

                // Besides clearing the variety id, code and name, this resets the type selection
                // to the entry with the lowest key, compared as strings, so "10" comes before "2".
                // With an empty list, FirstOrDefault yields a pair whose key and value are null.
                if (_varieties_all_checked == true) {
                    this.m_varieties_id = null;
                    this.m_varieties_code = null;
                    this.m_varieties_name = null;

                    if (this.VarietyTypeList != null) {
                        // The field is written directly, which skips the SelectedVarietyType
                        // setter and its side effects, so no notice for SelectedVarietyType is
                        // raised here. The cast throws InvalidCastException if VarietyTypeList
                        // holds anything other than an IDictionary<string, string>.
                        _selectedVarietyType = ((IDictionary<string, string>)VarietyTypeList).OrderBy(x => x.Key).FirstOrDefault();
                    }
                }
                RaisePropertyChanged();
            }
        }

        bool _varieties_type_checked;
        public bool varieties_type_checked {
            get { return _varieties_type_checked; }
            set {
                if (_varieties_type_checked == value) return;
                _varieties_type_checked = value;

                // Type mode clears the variety id, code and name but leaves the selected type,
                // which is this mode's own input.
                if (_varieties_type_checked == true) {
                    this.m_varieties_id = null;
                    this.m_varieties_code = null;
                    this.m_varieties_name = null;
                }
                RaisePropertyChanged();
            }
        }

        bool _varieties_code_checked;
        public bool varieties_code_checked {
            get { return _varieties_code_checked; }
            set {
                if (_varieties_code_checked == value) return;
                _varieties_code_checked = value;

                // Code mode clears nothing. It only resets the type selection to the lowest-key
                // entry, as all-varieties mode does, also without going through the
                // SelectedVarietyType setter.
                if (_varieties_code_checked == true) {
                    if (this.VarietyTypeList != null) {
                        _selectedVarietyType = ((IDictionary<string, string>)VarietyTypeList).OrderBy(x => x.Key).FirstOrDefault();
                    }
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// m_suppliers
        /// </summary>
        m_suppliers _m_suppliers;
        /// <summary>
        /// No flag setter touches this object, so clearing the supplier inputs leaves it as it was.
        /// </summary>
        public m_suppliers m_suppliers {
            get { return this._m_suppliers; }
            set {
                if (this._m_suppliers == value) return;
                this._m_suppliers = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ID
        /// </summary>
        int? _m_suppliers_id;
        public int? m_suppliers_id {
            get { return this._m_suppliers_id; }
            set {
                if (this._m_suppliers_id == value) return;
                this._m_suppliers_id = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先CD
        /// </summary>
        string _m_supplier_cd;
        public string m_supplier_cd {
            get { return this._m_supplier_cd; }
            set {
                if (this._m_supplier_cd == value) return;
                this._m_supplier_cd = value;
                // Any change, including a change to null, turns code mode on. The notice for
                // m_supplier_cd is raised only after that mode change and its clearing have run.
                this.supplier_code_checked = true;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 仕入先名
        /// </summary>
        string _m_supplier_name;
        public string m_supplier_name {
            get { return this._m_supplier_name; }
            set {
                if (this._m_supplier_name == value) return;
                this._m_supplier_name = value;
                this.RaisePropertyChanged();
            }
        }

        string _disp_supplier_name;
        public string disp_supplier_name {
            get {
                return this._disp_supplier_name;
            }
            set {
                if (this._disp_supplier_name == value) return;

                this._disp_supplier_name = value;
                // Any change, null included, turns name mode on, which clears the supplier id,
                // code and name and the rank name.
                this.supplier_name_checked = true;
                this.RaisePropertyChanged();
            }
        }

        string _m_supplier_lank_name;
        public string m_supplier_lank_name {
            get {
                return _m_supplier_lank_name;
            }
            set {
                if (this._m_supplier_lank_name == value) return;

                this._m_supplier_lank_name = value;
                // Any change turns rank mode on, which clears the supplier id, code, name and
                // displayed name.
                this.supplier_lank_checked = true;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// m_products
        /// </summary>
        m_productsCondition _m_productsCondition = new m_productsCondition();
        /// <summary>
        /// Starts as a new instance, and no flag setter touches it.
        /// </summary>
        public m_productsCondition m_productsCondition {
            get { return this._m_productsCondition; }
            set {
                if (this._m_productsCondition == value) return;
                this._m_productsCondition = value;
                this.RaisePropertyChanged();
            }
        }

        int? _m_products_id;
        public int? m_products_id {
            get { return this._m_products_id; }
            set {
                if (this._m_products_id == value) return;
                this._m_products_id = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 商品CD
        /// </summary>
        string _m_products_cd;
        public string m_products_cd {
            get { return this._m_products_cd; }
            set {
                if (this._m_products_cd == value) return;
                this._m_products_cd = value;
                // The code is stored before product code mode is turned on, so that mode's
                // clearing of variety and aggregate inputs runs with the new code in place.
                // m_products_id and m_products_name are not set here.
                this.products_cd_checked = true;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 商品名
        /// </summary>
        string _m_products_name;
        public string m_products_name {
            get { return this._m_products_name; }
            set {
                if (this._m_products_name == value) return;
                this._m_products_name = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// m_varieties
        /// </summary>
        m_varietiesCondition _m_varietiesCondition = new m_varietiesCondition();
        /// <summary>
        /// Starts as a new instance. The SelectedVarietyType setter writes variety_type into it, so
        /// replacing this object drops any variety type set on the old one.
        /// </summary>
        public m_varietiesCondition m_varietiesCondition {
            get { return this._m_varietiesCondition; }
            set {
                if (this._m_varietiesCondition == value) return;
                this._m_varietiesCondition = value;
                this.RaisePropertyChanged();
            }
        }

        int? _m_varieties_id;
        public int? m_varieties_id {
            get { return this._m_varieties_id; }
            set {
                if (this._m_varieties_id == value) return;
                this._m_varieties_id = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 品種コード
        /// </summary>
        string _m_varieties_code;
        public string m_varieties_code {
            get { return this._m_varieties_code; }
            set {
                if (this._m_varieties_code == value) return;
                this._m_varieties_code = value;
                // Turns on product variety mode first, which clears the product and aggregate
                // inputs. It then turns on variety code mode, which resets the type selection to
                // its lowest-key entry.
                this.products_variety_checked = true;
                this.varieties_code_checked = true;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 品種名
        /// </summary>
        string _m_varieties_name;
        public string m_varieties_name {
            get { return this._m_varieties_name; }
            set {
                if (this._m_varieties_name == value) return;
                this._m_varieties_name = value;
                this.RaisePropertyChanged();
            }
        }

        string _m_sysytem_settings_product_aggregate_name1;
        /// <summary>
        /// Stored and reported only; no flag setter clears it.
        /// </summary>
        public string m_sysytem_settings_product_aggregate_name1 {
            get {
                return this._m_sysytem_settings_product_aggregate_name1;
            }
            set {
                if (this._m_sysytem_settings_product_aggregate_name1 == value) return;

                this._m_sysytem_settings_product_aggregate_name1 = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts as a new m_category_names and is not cleared by any mode change; the modes clear
        /// only disp_aggregateName1.
        /// </summary>
        m_category_names _m_aggregateName1 = new m_category_names();
        public m_category_names m_aggregateName1 {
            get {
                return _m_aggregateName1;
            }
            set {
                if (_m_aggregateName1 == value) return;

                _m_aggregateName1 = value;
                RaisePropertyChanged();
            }
        }

        string _disp_aggregateName1;
        public string disp_aggregateName1 {
            get {
                return this._disp_aggregateName1;
            }
            set {
                if (this._disp_aggregateName1 == value) return;

                this._disp_aggregateName1 = value;
                // Any change, null included, turns aggregate name 1 mode on, which clears the
                // product and variety inputs and disp_aggregateName2.
                this.products_aggregate_name1_checked = true;
                RaisePropertyChanged();
            }
        }

        string _m_sysytem_settings_product_aggregate_name2;
        public string m_sysytem_settings_product_aggregate_name2 {
            get {
                return this._m_sysytem_settings_product_aggregate_name2;
            }
            set {
                if (this._m_sysytem_settings_product_aggregate_name2 == value) return;

                this._m_sysytem_settings_product_aggregate_name2 = value;
                this.RaisePropertyChanged();
            }
        }

        m_category_names _m_aggregateName2 = new m_category_names();
        public m_category_names m_aggregateName2 {
            get {
                return _m_aggregateName2;
            }
            set {
                if (_m_aggregateName2 == value) return;

                _m_aggregateName2 = value;
                RaisePropertyChanged();
            }
        }

        string _disp_aggregateName2;
        public string disp_aggregateName2 {
            get {
                return this._disp_aggregateName2;
            }
            set {
                if (this._disp_aggregateName2 == value) return;

                this._disp_aggregateName2 = value;
                // Any change turns aggregate name 2 mode on, which clears the product and variety
                // inputs and disp_aggregateName1.
                this.products_aggregate_name2_checked = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts true while hide_price starts false. The two are stored separately, and neither
        /// setter changes the other.
        /// </summary>
        bool _show_price = true;
        public bool show_price {
            get { return this._show_price; }
            set {
                if (this._show_price == value) return;
                this._show_price = value;
                this.RaisePropertyChanged();
            }
        }

        bool _hide_price;
        public bool hide_price {
            get { return this._hide_price; }
            set {
                if (this._hide_price == value) return;
                this._hide_price = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 品種タイプ<コード,定義名>
        /// </summary>
        object _varietyTypeList;
        /// <summary>
        /// Must hold an IDictionary&lt;string, string&gt; of variety type key to name, because the
        /// variety flag resets and the non-pair branch of SelectedVarietyType cast it to that type.
        /// </summary>
        public object VarietyTypeList {
            get { return _varietyTypeList; }
            set {
                if (_varietyTypeList != value) {
                    _varietyTypeList = value;
                    this.RaisePropertyChanged("VarietyTypeList");
                }
            }
        }

        /// <summary>
        /// 品種タイププルダウンチェンジ
        /// </summary>
        object _selectedVarietyType;
        public object SelectedVarietyType {
            get { return _selectedVarietyType; }
            set {
                if (_selectedVarietyType == value) return;
                // Type mode is turned on before the new value is stored, so its clearing of the
                // variety id, code and name runs first. This happens for any change, null
                // included.
                this.varieties_type_checked = true;

                _selectedVarietyType = value;

                if (value != null) {
                    // A KeyValuePair<string, string> is taken as a list entry. A numeric key other
                    // than "0" becomes variety_type: key "3" sets 3, key "0" sets null, and a
                    // non-numeric key such as "a" leaves variety_type unchanged. "00" parses to 0
                    // but is not "0", so it sets 0.
                    if (typeof(KeyValuePair<string, string>) == value.GetType()) {
                        if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key)) {
                            int temp = 0;

                            if (int.TryParse(((KeyValuePair<string, string>)value).Key, out temp)) {
                                if (!"0".Equals(((KeyValuePair<string, string>)value).Key)) {
                                    this.m_varietiesCondition.variety_type = temp;
                                } else {
                                    this.m_varietiesCondition.variety_type = null;
                                }
                            }
                        }
                    } else {
                        // Any other value, such as a bare key, is looked up by its ToString()
                        // text; for example 5 finds the entry with key "5" and stores that pair.
                        // Where never returns null, so the FirstOrDefault result is always stored,
                        // and with no match that is a pair with null key and value. This branch
                        // needs VarietyTypeList to be set and does not update variety_type.
                        _selectedVarietyType = 0;
                        var temp = ((IDictionary<string, string>)VarietyTypeList).Where(x => x.Key.Equals(value.ToString()));
                        if (temp != null) {
                            KeyValuePair<string, string> listObj = temp.FirstOrDefault();
                            _selectedVarietyType = new KeyValuePair<string, string>(listObj.Key, listObj.Value);
                        }
                    }
                }

                // The notice is raised after the value has been turned into a list pair, so a
                // reader of SelectedVarietyType gets the stored pair, not the raw input.
                RaisePropertyChanged();
            }
        }
    }
}

/*
 * Holds one catalog product row for binding: product, variety, catalog, maker, standard, unit and
 * price values, plus two checkbox states used by the screen. Every property follows one pattern.
 * The setter returns early when the new value equals the stored one; otherwise it stores the value
 * and raises PropertyChanged, so bound views refresh only on real changes. Unlike the department
 * model, this class keeps no change flag, so edits here are not tracked beyond the notification.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// カタログ商品マスタ
    /// </summary>
    public class m_catalog_products : NotificationObject
    {
        /// <summary>
        /// RaisePropertyChanged is called without a name, so the notification carries the name of
        /// the calling property, here id; copying this setter into another property needs no name
        /// change.
        /// </summary>
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is screen state rather than product data. Setting it only notifies, and nothing in
        /// this class reads it.
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// チェックされているかどうか
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value) return;
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This controls whether the row's checkbox is shown. It is independent of IsChecked, so a
        /// hidden checkbox can still hold a checked value.
        /// </summary>
        private bool _IsCheckVisible;
        /// <summary>
        /// データのチェックボックスを表示するかどうか
        /// </summary>
        public bool IsCheckVisible
        {
            get { return _IsCheckVisible; }
            set
            {
                if (_IsCheckVisible == value) return;
                _IsCheckVisible = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is nullable, and == on two nulls is true, so assigning null to an unset product ID
        /// returns early and raises no notification.
        /// </summary>
        private int? _m_product_id;
        /// <summary>
        /// 商品ID
        /// </summary>
        public int? m_product_id
        {
            get { return _m_product_id; }
            set
            {
                if (_m_product_id == value) return;
                _m_product_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The code and its display name are separate fields. Assigning variety_type does not
        /// update variety_type_name, so the pair matches only if both are set.
        /// </summary>
        private int _variety_type;
        /// <summary>
        /// 品種区分
        /// </summary>
        public int variety_type
        {
            get { return _variety_type; }
            set
            {
                if (_variety_type == value) return;
                _variety_type = value;
                RaisePropertyChanged();
            }
        }

        private string _variety_type_name;
        /// <summary>
        /// 品種区分名（表示用）
        /// </summary>
        public string variety_type_name
        {
            get { return _variety_type_name; }
            set
            {
                if (_variety_type_name == value) return;
                _variety_type_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// String == compares content. Assigning an equal string from another instance is ignored,
        /// while moving from null to "" counts as a change and notifies.
        /// </summary>
        private string _catalog_id;
        /// <summary>
        /// カタログID
        /// </summary>
        public string catalog_id
        {
            get { return _catalog_id; }
            set
            {
                if (_catalog_id == value) return;
                _catalog_id = value;
                RaisePropertyChanged();
            }
        }

        private string _catalog_name;
        /// <summary>
        /// カタログ名
        /// </summary>
        public string catalog_name
        {
            get { return _catalog_name; }
            set
            {
                if (_catalog_name == value) return;
                _catalog_name = value;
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

        /// <summary>
        /// Product code and name are independent values; setting one neither looks up nor clears
        /// the other.
        /// </summary>
        private string _product_cd;
        /// <summary>
        /// 商品コード
        /// </summary>
        public string product_cd
        {
            get { return _product_cd; }
            set
            {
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
                if (_product_name == value) return;
                _product_name = value;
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

        /// <summary>
        /// Decimal equality ignores scale, so replacing 1.0 with 1.00 returns early and the stored
        /// value keeps its old scale until a different amount is set. Null to 0 counts as a change.
        /// </summary>
        private decimal? _retail_price_unit_price_tax_excluded;
        /// <summary>
        /// 本体小売価格単価（税抜）
        /// </summary>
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
    }
}

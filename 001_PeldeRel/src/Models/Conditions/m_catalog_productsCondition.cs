/*
 * Holds a set of catalog and product conditions for binding: text fields for catalog id and name,
 * maker, product name, standard and sort, nullable ints for variety_type and m_product_id, and a
 * nullable include_product flag. Every setter stores a new value and raises PropertyChanged
 * through Livet's NotificationObject only when it differs, so equal assignments are silent.
 * Nothing here validates or combines the fields. Most values start as null, but include_product
 * starts as false.
 */
using Livet;
using PeldeRel.ViewModels;

namespace PeldeRel.Models.Conditions
{
    public class m_catalog_productsCondition : NotificationObject
    {
        #region プロパティ

        /// <summary>
        /// カタログID
        /// </summary>
        private string _catalog_id;
        public string catalog_id
        {
            get { return this._catalog_id; }
            set
            {
                // Strings are compared by value, so an equal string from another source raises
                // nothing, while changing null to an empty string counts as a change and does
                // notify.
                if (this._catalog_id != value)
                {
                    this._catalog_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// カタログ名
        /// </summary>
        private string _catalog_name;
        public string catalog_name
        {
            get { return this._catalog_name; }
            set
            {
                if (this._catalog_name != value)
                {
                    this._catalog_name = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// メーカー
        /// </summary>
        private string _maker_cd;
        public string maker_cd
        {
            get { return this._maker_cd; }
            set
            {
                if (this._maker_cd != value)
                {
                    this._maker_cd = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 商品名
        /// </summary>
        private string _product_name;
        public string product_name
        {
            get { return this._product_name; }
            set
            {
                if (this._product_name != value)
                {
                    this._product_name = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 区分
        /// </summary>
        private int? _variety_type;
        public int? variety_type
        {
            get { return this._variety_type; }
            set
            {
                // Nullable comparison: null to a value and a value to null both notify, while null
                // to null does not.
                if (this._variety_type != value)
                {
                    this._variety_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 規格
        /// </summary>
        private string _standard;
        public string standard
        {
            get { return this._standard; }
            set
            {
                if (this._standard != value)
                {
                    this._standard = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 商品ID
        /// </summary>
        private int? _m_product_id;
        public int? m_product_id
        {
            get { return this._m_product_id; }
            set
            {
                if (this._m_product_id != value)
                {
                    this._m_product_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 商品含むフラグ
        /// </summary>
        private bool? _include_product = false;
        /// <summary>
        /// Initialized to false rather than null, so a new instance already reports false. Setting
        /// it to null later is a change and raises a notice; setting false again is silent.
        /// </summary>
        public bool? include_product
        {
            get { return this._include_product; }
            set
            {
                if (this._include_product != value)
                {
                    this._include_product = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// ソート順
        /// </summary>
        private string _sort;
        /// <summary>
        /// Held as free text, with no check on its content here.
        /// </summary>
        public string sort
        {
            get { return this._sort; }
            set
            {
                if (this._sort != value)
                {
                    this._sort = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion
    }
}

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
    }
}

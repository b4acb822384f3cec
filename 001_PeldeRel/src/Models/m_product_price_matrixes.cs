/*
 * Holds a column name and a row name as change-notifying string properties; nothing here relates
 * them or checks them.
 */
using System;
using System.Collections.Generic;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 商品価格表
    /// </summary>
    public class m_product_price_matrixes : NotificationObject
    {
        private string _col_name;
        public string col_name
        {
            get { return _col_name; }
            set
            {
                // Assigning the same text again does nothing; only a different string, including
                // null versus "", is stored and notified.
                if (_col_name == value) return;
                _col_name = value;
                RaisePropertyChanged();
            }
        }

        private string _row_name;
        public string row_name
        {
            get { return _row_name; }
            set
            {
                if (_row_name == value) return;
                _row_name = value;
                RaisePropertyChanged();
            }
        }
    }
}

using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// サイドバーのカテゴリ
    /// </summary>
    public class m_sidebar_categories
    {
        /// <summary>
        /// URLアドレス
        /// </summary>
        public string url_address { get; set; }
    }
}

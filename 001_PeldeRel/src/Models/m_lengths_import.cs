/*
 * Row type with a single integer mode property and no behaviour.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 長さマスタの取込行
    /// </summary>
    public class m_lengths_import
    {
        public int mode { get; set; }
    }
}

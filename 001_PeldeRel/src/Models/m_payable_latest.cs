/*
 * Carries a single confirmed_date string, with no conversion or checks.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 買掛の直近確定
    /// </summary>
    public class m_payable_latest
    {
        public string confirmed_date { get; set; }
    }
}

/*
 * Carries one confirmed date as a string; no change notification.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 売掛の直近確定
    /// </summary>
    public class m_receivable_latest
    {
        public string confirmed_date { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 契約プラン
    /// </summary>
    public class m_plans
    {
        public int accounts_receivable_billing_closing { get; set; }

        public string plan_name { get; set; }
    }
}

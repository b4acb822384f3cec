/*
 * Plain data holder for a plan: plan_name plus nullable integer fields, one per feature area, as
 * auto-properties that raise no change notifications.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 契約プラン
    /// </summary>
    public class m_plans
    {
        /// <summary>
        /// Every numeric field is nullable, so an absent value stays null rather than becoming 0.
        /// </summary>
        public int? id { get; set; }

        public int? accounts_receivable_billing_closing { get; set; }

        public int? budget_control_feature { get; set; }

        public int? cost_management { get; set; }

        public int? customer_management { get; set; }

        public int? legal_welfare_expenses_feature { get; set; }

        public string plan_name { get; set; }

        public int? project_management { get; set; }

        public int? property_management { get; set; }

        public int? sales_aggregate_table { get; set; }

        public int? schedule_management { get; set; }

        public int? slip_creation { get; set; }
    }
}

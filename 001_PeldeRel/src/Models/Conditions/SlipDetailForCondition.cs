/*
 * Bundles a slip type, a template id and name, a cost flag, one slip header and its detail rows
 * into a plain carrier with no change notification.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models.Conditions {
    public class SlipDetailForCondition {

        public PeldeRel.Enums.SlipEnum.Type SlipType { get; set; }

        public int TemplateId { get; set; }

        public string TemplateName { get; set; }

        public int CostFlag { get; set; }

        public t_project_slip_headers SlipHeaderModel { get; set; }

        public List<t_project_slip_details> SlipDetailModelList { get; set; }
    }
}

namespace PeldeRel.Models.Conditions {
    /// <summary>
    /// Plain holder without change notification. Ids that are never set stay at 0.
    /// </summary>
    public class DepartmentListCondition {

        /// <summary>
        /// 部門一覧検索条件ID
        /// </summary>
        public int ConditionId { get; set; }

        /// <summary>
        /// 部門ID
        /// </summary>
        public int DeptId { get; set; }

        /// <summary>
        /// 部門コード
        /// </summary>
        public string DeptCode { get; set; }

        /// <summary>
        /// 部門名
        /// </summary>
        public string DeptName { get; set; }
    }
}

/*
 * Integer flags and kinds used as report search conditions; these enums carry no display
 * converter, so they convert by member name.
 */
namespace PeldeRel.Enums
{
    /// <summary>
    /// 帳票出力の検索条件で使う区分
    /// </summary>
    public static class EnumSearchInfo
    {
        /// <summary>旧様式で印刷するか（use_of_old_style_printing_flag）</summary>
        public enum UseOfOldStyleFlg
        {
            /// <summary>
            /// NotUse is 0, so a default field of this type means the old style is not used.
            /// </summary>
            NotUse = 0,
            Use = 1,
        }

        /// <summary>部門を使うか（システム設定のdepartment_flag）</summary>
        public enum DepartmentFlagInfo
        {
            NotUse = 0,
            Use = 1,
        }

        /// <summary>取引先区分（FixedReportViewModel.SupplierTypesと同じ値。一見顧客は削除できない）</summary>
        public enum SupplierType
        {
            /// <summary>
            /// Numbering starts at 1, so a default field of this type holds 0, which is no member.
            /// </summary>
            CanDelete = 1,
            CanNotDelete = 2,
        }

        /// <summary>売掛管理表の出力種類（FixedReportViewModel.OutputTypesと同じ値）</summary>
        public enum FrontAllocationOutputType
        {
            Management = 1,
            HearingData = 2,
        }
    }
}

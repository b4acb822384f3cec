namespace PeldeRel.Models
{
    /// <summary>
    /// イベントフォームへの発注データ受け渡し記憶クラス
    /// </summary>
    public class PurchaseFormEvents
    {
        /// <summary>
        /// プロジェクトコード
        /// </summary>
        public string ProjectCode { get; set; }

        /// <summary>
        /// プロジェクト管理コード
        /// </summary>
        public string ProjectManageCode { get; set; }

        /// <summary>
        /// 発注名
        /// </summary>
        public string PurchaseName { get; set; }

        /// <summary>
        /// 物件
        /// </summary>
        public int? Property { get; set; }

        /// <summary>
        /// 担当者
        /// </summary>
        public string Staff { get; set; }

        /// <summary>
        /// 発注ステータス
        /// </summary>
        public int PurchaseStatus { get; set; } = 1;

    }
}

using System;
using GrapeCity.ActiveReports;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// リポートハンドラクラスです。
    /// </summary>
    public class ReportHandler
    {
        #region デリゲート定義

        /// <summary>
        /// 印刷前イベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        /// <param name="control">コントロール</param>
        /// <param name="report">オブジェクト</param>
        /// <returns>戻り値が false の場合、印刷は中止する</returns>
        public delegate bool BeforePrintHandler(Object sender, EventArgs e, Object control, CustomSectionReport report);
        #endregion

        #region フィールド情報

        /// <summary>
        /// 印刷前イベントハンドラです
        /// </summary>
        public ReportHandler.BeforePrintHandler BeforePrint = null;
        #endregion
    }
}

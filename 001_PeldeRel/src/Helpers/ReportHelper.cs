/*
 * Opens a report viewer tab and loads a SectionReport into it, logging the report type, data
 * source type and tab title along the way.
 */
using GrapeCity.ActiveReports;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using NLog;
using System.Reflection;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// 帳票プレビュー周辺のHelper
    /// </summary>
    public class ReportHelper : Livet.NotificationObject
    {
        static private Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 新規タブにで帳票プレビュー.
        /// </summary>
        /// <param name="rpt">表示したいRPTファイル.</param>
        /// <param name="tabTitle">タブタイトル.</param>
        static public void ShowPreviewNewTab(SectionReport rpt, string tabTitle)
        {
            // Start and end are logged, the end through the finally block, so the end line appears
            // even when loading fails.
            Logger.Info(MethodBase.GetCurrentMethod().Name + " start ");
            try
            {
                // A null rpt fails here with NullReferenceException before any tab is opened.
                var rptType = rpt.GetType();
                // rpt.DataSource is read only for logging and may be null when the report
                // binds its data itself at run time.
                var dataSourceType = rpt.DataSource?.GetType();
                Logger.Debug(MethodBase.GetCurrentMethod().Name + " [rpt] " + rptType.Name);
                Logger.Debug(MethodBase.GetCurrentMethod().Name + " [data] " + dataSourceType?.FullName);
                Logger.Debug(MethodBase.GetCurrentMethod().Name + " [tabTitle] " + tabTitle);
                ViewModelBase vm = new ViewModelBase();
                // The screen returned by OpenClickRpt is cast to ContentControl and its Content to
                // rptViewerWindow; any other type there throws InvalidCastException, which is
                // logged and rethrown.
                var content = (Views.rptViewerWindow)(((System.Windows.Controls.ContentControl)vm.OpenClickRpt(Enums.ScreenTypes.rptViewer.ToString(), tabTitle)).Content);
                content.rptViewer.LoadDocument(rpt);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // throw without an argument keeps the original stack trace for the caller.
                throw;
            }
            finally
            {
                Logger.Info(MethodBase.GetCurrentMethod().Name + " end ");
            }
        }
    }
}

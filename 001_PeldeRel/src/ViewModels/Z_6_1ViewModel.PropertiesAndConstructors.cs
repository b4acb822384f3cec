/*
 * Holds the state and construction of a report dialog view model: cell addresses and image scaling
 * factors for a spreadsheet-style layout, several CellReport objects and a viewer, and the tables
 * and lists that later steps fill. Each full constructor stores the report type, target ids and
 * parameters and runs Initialize. Some constructors then build FileName from a project or purchase
 * name, with invalid file-name characters removed and a suffix chosen by report type. Each then
 * calls LoadContentAsync, and finally resets and previews the custom template window. Initialize
 * needs ReportType set first, since it passes it to SearchCustomSheets.
 */
using AdvanceSoftware.VBReport;
using AdvanceSoftware.VBReport.Wpf;
using GrapeCity.ActiveReports.Export.Pdf;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 所属フォルダ：PeldeRel/Views/Z_6_1.xaml
    /// </summary>
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        #region ビューバインディングプロパティ

        /// <summary>
        /// カスタムテンプレート変更metterスタイルに関わる変数
        /// </summary>
        private System.Windows.Visibility _IsVisibilityCustomTemplateWindows = System.Windows.Visibility.Hidden;
        /// <summary>
        /// カスタムテンプレート変更metterスタイルに関わる変数
        /// </summary>
        private double _CustomTemplateWindowWidth = MENU_WINDOWWIDTH;
        /// <summary>
        /// Puts the custom template panel back to the menu width before PreviewCustomTemplate runs;
        /// each full constructor calls this last, after LoadContentAsync.
        /// </summary>
        private void SetCustomTemplateWindows()
        {
            CustomTemplateWindowWidth = MENU_WINDOWWIDTH;
            PreviewCustomTemplate();
        }

        #endregion
        private ReportHandler reportHandler { get; set; } = new ReportHandler();

        /// <summary>
        /// VB.NETのレポートライブラリを使用するかどうかTemp
        /// </summary>
        public bool IsVBReport { get; set; } = true;
        /// <summary>
        /// These tables are created with the instance, so code reading them before they are filled
        /// sees zero rows rather than null.
        /// </summary>
        public DataTable HeadingRecords = new DataTable();
        private DataTable resultMidashi = new DataTable();
        private DataTable resultKaisou01 = new DataTable();
        private DataTable resultKaisou02 = new DataTable();
        private DataTable resultKaisou03 = new DataTable();

        /// <summary>
        /// Heading merge ranges are split into column letters and row numbers. The first preset
        /// pair spans A37 to AA37 and the second A9 to AA9, while the unnumbered start and end
        /// columns begin empty.
        /// </summary>
        public string HeadingMergeCellStartX = string.Empty;
        public string HeadingMergeCellEndX = string.Empty;
        public string HeadingMergeCellStartX1 = "A";
        public int HeadingMergeCellStartY1 = 37;
        public string HeadingMergeCellEndX1 = "AA";
        public int HeadingMergeCellEndY1 = 37;
        public string HeadingMergeCellStartX2 = "A";
        public int HeadingMergeCellStartY2 = 9;
        public string HeadingMergeCellEndX2 = "AA";
        public int HeadingMergeCellEndY2 = 9;        
        /// <summary>
        /// Public fields, so these defaults (19, 29 and 10) can be changed from outside the class
        /// after construction.
        /// </summary>
        public int CoverRow = 19;
        public int DetailRow = 29;
        public int BreakByte = 10;
        public List<int> OwnCompanyFlags = new List<int>();
        public List<string> DetailItem = new List<string>();        
        /// <summary>
        /// Ranges in A1 notation; AB57:BR64 covers columns AB to BR over rows 57 to 64, eight rows
        /// in all.
        /// </summary>
        private string totalFieldCells1 = "AB57:BR64";
        private string totalFieldCells2 = "AB39:BR46";

        private List<string> headerColNames = new List<string>();
        private List<string> detailColNames = new List<string>();

        private string logoLayerCellsSmall = "AS9";
        private string logoLayerCellsBig = "AS19:BS27";
        private string companySealCells = "BK12";
        /// <summary>
        /// No cell address in this block or the two below has a preset value; only totalFieldCells1
        /// and totalFieldCells2 above do, so anything reading these before assignment gets an empty
        /// string.
        /// </summary>
        private string reductionTotalCells = string.Empty;
        private string standardTotalCells = string.Empty;
        private string allocationsCells = string.Empty;
        private string blankCells = string.Empty;
        private string totalFieldCells = string.Empty;
        private string TaxTotalBlankCells = string.Empty;
        private string TaxTotalCells = string.Empty;

        private string reductionTotalCells1 = string.Empty;
        private string standardTotalCells1 = string.Empty;
        private string allocationsCells1 = string.Empty;
        private string blankCells1 = string.Empty;

        private string reductionTotalCells2 = string.Empty;
        private string standardTotalCells2 = string.Empty;
        private string allocationsCells2 = string.Empty;
        private string blankCells2 = string.Empty;

        private string TaxTotalCells1 = string.Empty;
        private string TaxTotalCells2 = string.Empty;

        private string TaxTotalBlankCells1 = string.Empty;
        private string TaxTotalBlankCells2 = string.Empty;

        /// <summary>
        /// The PDF factors repeat these defaults (10.4 and 16.12), while the Excel factors are
        /// slightly smaller at 10.0 and 15.5.
        /// </summary>
        public double small_logo_per = 10.4; //小ロゴの画像の倍率
        public double seal_per = 16.12; //社印の画像の倍率

        public double excel_small_logo_per = 10.0; //Excel小ロゴの画像の倍率
        public double excel_seal_per = 15.5; //Excel社印の画像の倍率

        public double pdf_small_logo_per = 10.4; //PDF小ロゴの画像の倍率
        public double pdf_seal_per = 16.12; //PDF社印画像の倍率
        /// <summary>
        /// Nullable row index that starts at 0 rather than null.
        /// </summary>
        private int? _customTemplate_CurrentRow = 0;
        private List<t_custom_sheets> _dspList = new List<t_custom_sheets>();
        /// <summary>
        /// Each cost tab name is set only by a constructor for its matching report type and stays
        /// empty otherwise.
        /// </summary>
        protected string costTabName1String { get; set; } = string.Empty;
        protected string costTabName2String { get; set; } = string.Empty;
        protected string costTabName3String { get; set; } = string.Empty;

        /// <summary>
        /// Five separate CellReport objects plus one viewer are created for every instance,
        /// including one built through the parameterless constructor.
        /// </summary>
        public CellReport cellReportElec = new CellReport(); //電子発注依頼書出力用           
        public CellReport cellReport1 = new CellReport(); //工事内訳書（小数：1なし）出力用
        public CellReport cellReport2 = new CellReport(); //工事内訳書（小数：2あり）出力用
        public CellReport cellReportPdf = new CellReport(); //PDF出力用
        public CellReport cellReportExcel = new CellReport(); //Excel出力用
        public ViewerControl vbreport = new ViewerControl();        

        /// <summary>
        /// These lower-case fields start empty and are separate from the FileName property that the
        /// constructors set.
        /// </summary>
        public string filepath = "";
        public string filename = "";
        public string sheetName = "";

        /// <summary>
        /// Skips Initialize and LoadContentAsync, so the dispatcher, the custom sheet search and
        /// the report type are left unset.
        /// </summary>
        public Z_6_1ViewModel()
        {
        }
        
        public Z_6_1ViewModel(ReportTypes reportType, IList<int> targetId = null, ParamBase param = null)
        {
            ReportType = reportType;
            TargetId = targetId;
            Param = param;
            // ReportType must be stored before this call, because Initialize passes it to
            // SearchCustomSheets; this constructor sets no FileName.
            Initialize();
            LoadContentAsync();
            SetCustomTemplateWindows();
        }

        public Z_6_1ViewModel(ReportTypes reportType, string project_name, IList<int> targetId = null, ParamBase param = null)
        {
            ReportType = reportType;
            TargetId = targetId;
            Param = param;
            Initialize();
            // FileName is only built when project_name is non-null; a null name leaves it unset
            // here.
            if (project_name != null)
            {
                //エラーハンドリングのパターン訂正（"/"を除外する）       By 2018/08/22
                char[] s = System.IO.Path.GetInvalidFileNameChars();
                //文字 '/' は、使用できません。ファイル名、ディレクトリ名、またはファイルのパスで、文字列に有効な文字列を作成してください。
                if (project_name.IndexOfAny(s) >= 0)
                {
                    foreach (char c in s)
                    {
                        project_name = project_name.Replace(c.ToString(), "");
                    }
                }
                // The suffix mapping is not by number: D_4 takes cost_tab_name3, D_2 takes
                // cost_tab_name1 and D_3 takes cost_tab_name2. For D_2 with project "ABC" and
                // cost_tab_name1 "X", FileName is "ABCX". Each branch casts the "LoginInfo" entry
                // to m_login_users, so that entry must exist with that type.
                if (ReportType == ReportTypes.D_4OtherExpensesReport)
                {
                    string tabName = ((m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"])).m_system_setting.cost_tab_name3;
                    costTabName3String = tabName;
                    FileName = project_name + costTabName3String;
                }
                else if (ReportType == ReportTypes.D_2MaterialCostReport)
                {
                    string tabName = ((m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"])).m_system_setting.cost_tab_name1;
                    costTabName1String = tabName;
                    FileName = project_name + costTabName1String;
                }
                else if (ReportType == ReportTypes.D_3WorkingCostReport)
                {
                    string tabName = ((m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"])).m_system_setting.cost_tab_name2;
                    costTabName2String = tabName;
                    FileName = project_name + costTabName2String;
                }
                else
                {
                    FileName = project_name + ReportType.GetName();
                }
            }
            LoadContentAsync();

            //カスタムテンプレートプレビュー用
            SetCustomTemplateWindows();
        }

        /// <summary>
        /// ViewModel Constructor.
        /// </summary>
        public Z_6_1ViewModel(ReportTypes formType, IList<int> singleKeyList, ViewModelBase myWindow, ParamBase param = null)
        {
            ReportType = formType;
            TargetId = singleKeyList;
            //Parentシートレイアウト連動 By 2022/09/06 Start
            CalledModel = myWindow;
            //Parentシートレイアウト連動 By 2022/09/06 End
            Param = param;
            // CalledModel is assigned above so it is already set when Initialize runs.
            Initialize();
            // myWindow is dereferenced without a check, so it must not be null. Only windows named
            // with "C_2" or "F_2" get a file name here, and each prefix is cast to its own view
            // model type, so name and object type must match.
            if (myWindow.WindowName.StartsWith("C_2") || myWindow.WindowName.StartsWith("F_2"))
            {
                string projectName = string.Empty;
                if (myWindow.WindowName.StartsWith("C_2"))
                {
                    projectName = ((C_2ViewModel)myWindow).ProjectDetail.project_name;
                }
                else
                {
                    // An F_2 caller supplies the purchase name instead of a project name as the
                    // file-name base.
                    projectName = ((F_2ViewModel)myWindow).PurchaseDetail.purchase_name;
                }
                //エラーハンドリングのパターン訂正（"/"を除外する）       By 2018/08/22
                char[] s = System.IO.Path.GetInvalidFileNameChars();
                //文字 '/' は、使用できません。ファイル名、ディレクトリ名、またはファイルのパスで、文字列に有効な文字列を作成してください。
                if (projectName.IndexOfAny(s) >= 0)
                {
                    foreach (char c in s)
                    {
                        projectName = projectName.Replace(c.ToString(), "");
                    }
                }
                if (ReportType == ReportTypes.D_4OtherExpensesReport)
                {
                    string tabName = ((m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"])).m_system_setting.cost_tab_name3;
                    costTabName3String = tabName;
                    FileName = projectName + costTabName3String;
                }
                else if (ReportType == ReportTypes.D_2MaterialCostReport)
                {
                    string tabName = ((m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"])).m_system_setting.cost_tab_name1;
                    costTabName1String = tabName;
                    FileName = projectName + costTabName1String;
                }
                else if (ReportType == ReportTypes.D_3WorkingCostReport)
                {
                    string tabName = ((m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"])).m_system_setting.cost_tab_name2;
                    costTabName2String = tabName;
                    FileName = projectName + costTabName2String;
                }
                else
                {
                    FileName = projectName + ReportType.GetName();
                }
            }
            LoadContentAsync();

            //カスタムテンプレートプレビュー用
            SetCustomTemplateWindows();
        }


        /// <summary>
        /// Initialize.
        /// </summary>
        public override void Initialize()
        {
            IsVisible_M_3 = ControlAuthority.IsBasicPlanOver();
            // Dispatcher.CurrentDispatcher returns the calling thread's dispatcher, creating one
            // if that thread has none, so the view model must be built on the UI thread for this
            // to be the UI dispatcher.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            SearchCustomSheets(ReportType);
        }

        /// <summary>
        /// Defaults to true; the temporary print path below starts empty.
        /// </summary>
        private bool _isVisible_M_3 = true;
        private string Static_PrintTempFilePath = string.Empty;
    }
}

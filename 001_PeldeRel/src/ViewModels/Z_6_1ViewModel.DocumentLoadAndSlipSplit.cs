/*
 * Builds the printable ActiveReports document for the chosen report type. LoadDocumentAsync reads
 * print options from Model and picks layout templates from the report type's leading letters and
 * the detail display pattern. It then splits the input DataTable into per-slip tables and runs one
 * CustomSectionReport per cover, heading, body and optional total part, appending their pages into
 * one SectionDocument. Four total slip and payment types instead go through
 * LoadDocumentAsyncSimple, which binds the whole table to a single layout. SplitReportData_Slip
 * cuts rows into consecutive key groups and marks page breaks, while SplitReportData_Deposit
 * expands deposit slots into lines and uses SplitProjectName to wrap long names by Shift-JIS byte
 * width.
 */
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Document;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Regions;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// ドキュメント内容設定を行います。
        /// </summary>
        /// <returns></returns>
        public async Task<SectionDocument> LoadDocumentAsync(DataTable data)
        {
            // The checkbox values, DeliveryYmd and the profit basis below are copied from Model
            // onto the view model on every path, including the early return for the total slip and
            // payment reports.
            this.IsShowQuoteWithoutTax_IsChecked = this.Model.ShowQuoteWithoutTax_IsChecked;
            this.IsShowCompleteConstruction_IsChecked = this.Model.ShowCompleteConstruction_IsChecked;
            this.IsShowBroughtForwardAmount_IsChecked = this.Model.ShowBroughtForwardAmount_IsChecked;
            this.IsShowDeliveryDateChange_IsChecked = this.Model.ShowDeliveryDateChange_IsChecked;

            this.DeliveryYmd = this.Model.DeliveryYmd;

            // Maps the cost basis label to a numeric code: 見積 gives 1, 受注 gives 2 and 売上 gives 5.
            // Any other label, null included, leaves Selected_Gross_Profit_Calc_Kubun at its
            // previous value.
            switch (this.Model.SelectedDisplayCostItem)
            {
                case "見積":
                    this.Selected_Gross_Profit_Calc_Kubun = 1;
                    break;
                case "受注":
                    this.Selected_Gross_Profit_Calc_Kubun = 2;
                    break;
                case "売上":
                    this.Selected_Gross_Profit_Calc_Kubun = 5;
                    break;
            }

            // These four total billing and total payment reports skip the template and splitting
            // logic below and are rendered from one layout with the table bound as is; Login and
            // Company are not loaded for them.
            if (this.ReportType == ReportTypes.F_1TotalBillingSlipStandardReport || this.ReportType == ReportTypes.F_2TotalBillingSlipDetailReport || this.ReportType == ReportTypes.L_1TotalPaymentFormStandardReport ||
                this.ReportType == ReportTypes.L_2TotalPaymentFormDetailReport)
            {
                return this.LoadDocumentAsyncSimple(data);
            }

            // Login is read from the shared window properties with a direct cast, so an entry of
            // another type throws. Login and Company are handed to every CustomSectionReport
            // created below.
            this.Login = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            this.Company = await this.CallOwnCompanyApiAsync();

            // The first character of the enum name, such as A for a name beginning A_1, selects
            // the report family that drives the key column, the template folder and the body
            // preparation below.
            var groupField = this.ReportType.ToString().Substring(0, 1);

            var keyField = "";
            if (groupField == "A" || groupField == "B" || groupField == "C" || groupField == "D")
            {
                keyField = "project_code";
            }
            else if (groupField == "I" || groupField == "J")
            {
                keyField = "purchase_code";
            }

            string detailTypeNameInner = null;
            string detailTypeNameInnerFixed = null;
            string detailTypeNameOuter = null;
            string detailTypeNameOuterFixed = null;

            // The pattern number defaults to the login's slip item pattern setting, or 1 when the
            // login, its option setting or the id is null. A pattern chosen in the dialog
            // overrides both.
            var detailTypeNo = Login?.m_option_setting?.m_slip_item_patterns_id ?? 1;
            if (Model.SelectedDetailtype != null)
                detailTypeNo = Model.SelectedDetailtype.Value;
            // Each pattern yields four template suffixes: the inner body (V_1 to V_4 or H_1 to
            // H_4), the cover (V_H or H_H), the outer heading (V_U or H_U) and the outer total
            // (V_T or H_T). A number outside these eight cases leaves all four null, and
            // string.Format then writes them as empty text in the template names.
            switch ((OptionSettingEnum.DetailDisplayPattern)detailTypeNo)
            {
                case OptionSettingEnum.DetailDisplayPattern.Vertical1:
                    detailTypeNameInner = "V_1";
                    detailTypeNameInnerFixed = "V_H";
                    detailTypeNameOuter = "V_U";
                    detailTypeNameOuterFixed = "V_T";
                    break;
                case OptionSettingEnum.DetailDisplayPattern.Vertical2:
                    detailTypeNameInner = "V_2";
                    detailTypeNameInnerFixed = "V_H";
                    detailTypeNameOuter = "V_U";
                    detailTypeNameOuterFixed = "V_T";
                    break;
                case OptionSettingEnum.DetailDisplayPattern.Vertical3:
                    detailTypeNameInner = "V_3";
                    detailTypeNameInnerFixed = "V_H";
                    detailTypeNameOuter = "V_U";
                    detailTypeNameOuterFixed = "V_T";
                    break;
                case OptionSettingEnum.DetailDisplayPattern.Vertical4:
                    detailTypeNameInner = "V_4";
                    detailTypeNameInnerFixed = "V_H";
                    detailTypeNameOuter = "V_U";
                    detailTypeNameOuterFixed = "V_T";
                    break;
                case OptionSettingEnum.DetailDisplayPattern.Horizontal1:
                    detailTypeNameInner = "H_1";
                    detailTypeNameInnerFixed = "H_H";
                    detailTypeNameOuter = "H_U";
                    detailTypeNameOuterFixed = "H_T";
                    break;
                case OptionSettingEnum.DetailDisplayPattern.Horizontal2:
                    detailTypeNameInner = "H_2";
                    detailTypeNameInnerFixed = "H_H";
                    detailTypeNameOuter = "H_U";
                    detailTypeNameOuterFixed = "H_T";
                    break;
                case OptionSettingEnum.DetailDisplayPattern.Horizontal3:
                    detailTypeNameInner = "H_3";
                    detailTypeNameInnerFixed = "H_H";
                    detailTypeNameOuter = "H_U";
                    detailTypeNameOuterFixed = "H_T";
                    break;
                case OptionSettingEnum.DetailDisplayPattern.Horizontal4:
                    detailTypeNameInner = "H_4";
                    detailTypeNameInnerFixed = "H_H";
                    detailTypeNameOuter = "H_U";
                    detailTypeNameOuterFixed = "H_T";
                    break;

            }
            //作業指示書の場合は「I2」を付与する
            if (ReportType != ReportTypes.I_2WorkingDirectionsReport)
            {
                DetailTypeName = detailTypeNameInner;
            }
            else
            {
                DetailTypeName = detailTypeNameInner + "I2";
            }
            // DetailTypeName is already set above, so the _W suffix for the window layout only
            // changes the inner template file name, and only when no cover is printed.
            if (!this.Model.ShowCover_IsChecked && this.Model.ShowWindow_IsChecked)
            {
                detailTypeNameInner += "_W";
            }
            // length is the byte width handed to the deposit and payment splitters. template is
            // the layout used for body pages, and list holds one DataTable per separately rendered
            // slip.
            var length = 68;
            string template = null;
            List<DataTable> list = null;
            switch (this.ReportType)
            {
                case ReportTypes.F_1TotalBillingSlipStandardReport:
                    length = 68;
                    template = string.Format("/Reports/{0}.rpx", this.ReportType.ToString());
                    if (Login.m_option_setting.m_slip_item_patterns_id <= 4)
                    {
                        length = 42;
                        template = string.Format("/Reports/{0}_{1}.rpx", this.ReportType, "V");
                    }
                    list = this.SplitReportData_Deposit(data, length, this.Model.ShowDetailedContent_IsChecked);
                    break;
                case ReportTypes.F_2TotalBillingSlipDetailReport:
                    length = 68;
                    template = string.Format("/Reports/{0}.rpx", this.ReportType.ToString());
                    if (Login.m_option_setting.m_slip_item_patterns_id <= 4)
                    {
                        length = 36;
                        template = string.Format("/Reports/{0}_{1}.rpx", this.ReportType, "V");
                    }
                    list = this.SplitReportData_DepositDetail(data, length, this.Model.ShowDetailedContent_IsChecked);
                    break;
                // The DM label report renders the whole table as a single slip.
                case ReportTypes.X_1DMLabelReport:
                    template = string.Format("/Reports/{0}.rpx", this.ReportType.ToString());
                    list = new List<DataTable> { data };
                    break;
                case ReportTypes.L_1TotalPaymentFormStandardReport:
                    length = 72;
                    template = string.Format("/Reports/{0}.rpx", this.ReportType.ToString());
                    list = this.SplitReportData_Payment(data, length, this.Model.ShowDetailedContent_IsChecked);
                    break;
                case ReportTypes.L_2TotalPaymentFormDetailReport:
                    length = 84;
                    template = string.Format("/Reports/{0}.rpx", this.ReportType.ToString());
                    list = this.SplitReportData_PaymentDetail(data, length, this.Model.ShowDetailedContent_IsChecked);
                    break;
                // These aggregate reports are also rendered as one table, with a layout named
                // after the type.
                case ReportTypes.E_2ProjectReportCost:
                case ReportTypes.H_1FrontAllocationPaymentReport:
                case ReportTypes.H_2AccountsReceivableItemManagementReport:
                case ReportTypes.N_1AccountsPayableManagementReport:
                case ReportTypes.N_2AccountsPayableBalanceAggregateReport:
                    template = string.Format("/Reports/{0}.rpx", this.ReportType.ToString());
                    list = new List<DataTable> { data };
                    break;
                case ReportTypes.I_1PurchaseOrderReport:
                case ReportTypes.I_2WorkingDirectionsReport:
                    // Purchase order and working directions layouts sit in a folder named by the
                    // first three characters of the type, and their rows are grouped into one
                    // table per purchase_code.
                    template = string.Format("/Reports/{0}/{1}_{2}.rpx", this.ReportType.ToString().Substring(0, 3), this.ReportType.ToString(), detailTypeNameInner);
                    list = this.SplitReportData_Slip(data, "purchase_code");
                    break;
                case ReportTypes.J_2PurchaseReport:
                    template = string.Format("/Reports/{0}/{1}_{2}.rpx", this.ReportType.ToString().Substring(0, 3), this.ReportType.ToString(), detailTypeNameInner);
                    list = this.SplitReportData_Slip(data, "purchase_code");
                    break;
                case ReportTypes.O_1PropertyLedgerReport:
                    template = string.Format("/Reports/{0}.rpx", this.ReportType.ToString());
                    // The property ledger uses one layout without a pattern suffix and groups rows
                    // by property_code.
                    list = this.SplitReportData_Slip(data, "property_code");
                    break;
                default:

                    // A caller-supplied GetMainReportName replaces the template path entirely.
                    // Otherwise, for example, a type name beginning A_1 with pattern Vertical2
                    // resolves to /Reports/A_1/ followed by the type name and _V_2.rpx, while
                    // other families use /Reports/ followed by the type name and _V_2.rpx.
                    if (GetMainReportName != null)
                    {
                        template = "/Reports/" + GetMainReportName.Invoke();
                    }
                    // ACDIJ帳票は専用フォルダに設置
                    else if (groupField == "A" || groupField == "B" || groupField == "C" || groupField == "D" || groupField == "I" || groupField == "J")
                    {
                        template = string.Format("/Reports/{0}/{1}_{2}.rpx", this.ReportType.ToString().Substring(0, 3), this.ReportType.ToString(), detailTypeNameInner);
                    }
                    else
                    {
                        template = string.Format("/Reports/{0}_{1}.rpx", this.ReportType.ToString(), detailTypeNameInner);
                    }
                    // A caller-supplied CreateReportData delegate replaces the default grouping of
                    // rows into one table per project_code.
                    if (CreateReportData != null)
                    {
                        list = CreateReportData.Invoke(data);
                    }
                    else
                    {
                        list = this.SplitReportData_Slip(data, "project_code");
                    }
                    break;

            }

            // custId records that the heading rows were already printed with the main template. It
            // changes only in the no-cover item branch and otherwise keeps its value from the
            // previous slip.
            bool custId = false;
            // document stays null until the first report runs. That report's document becomes the
            // result and later reports append their pages to it, so page order follows the order
            // of Run calls. With an empty list and Multi_IsChecked off, the method returns null.
            SectionDocument document = null;

            // skipPageCount is the index of the first page added for the current slip, so each
            // slip's pages are numbered on their own.
            var skipPageCount = 0;
            foreach (var d in list)
            {

                // With the cover option on, each slip starts with pages from the cover template
                // (V_H or H_H suffix) bound to that slip's table.
                if (this.Model.ShowCover_IsChecked)
                {
                    var templateCover = "";
                    if (groupField == "A" || groupField == "B" || groupField == "C" || groupField == "D" || groupField == "I" || groupField == "J")
                    {
                        templateCover = string.Format("/Reports/{0}/{1}_{2}.rpx", this.ReportType.ToString().Substring(0, 3), this.ReportType.ToString(), detailTypeNameInnerFixed);
                    }
                    else
                    {
                        templateCover = string.Format("/Reports/{0}_{1}.rpx", this.ReportType.ToString(), detailTypeNameInnerFixed);
                    }
                    var reportHeadCover = new CustomSectionReport(templateCover, groupField, DetailTypeName, this.Model, d, this.reportHandler, false);
                    reportHeadCover.Login = this.Login;
                    reportHeadCover.Company = this.Company;
                    reportHeadCover.Run();
                    if (document == null)
                    {
                        document = reportHeadCover.Document;
                    }
                    else
                    {
                        document.Pages.AddRange(reportHeadCover.Document.Pages);
                    }

                }
                // With a cover, the heading rows that SplitHeadingRecord takes from the slip are
                // printed with their own V_U or H_U layout. Nothing is added when the split
                // returns no rows.
                if (this.Model.ShowCover_IsChecked && this.Model.ShowItem_IsChecked)
                {
                    var templateOuterHead = "";
                    if (groupField == "A" || groupField == "B" || groupField == "C" || groupField == "D" || groupField == "I" || groupField == "J")
                    {
                        templateOuterHead = string.Format("/Reports/{0}/{1}_{2}.rpx", this.ReportType.ToString().Substring(0, 3), this.ReportType.ToString(), detailTypeNameOuter);
                    }
                    else
                    {
                        templateOuterHead = string.Format("/Reports/{0}_{1}.rpx", this.ReportType.ToString(), detailTypeNameOuter);
                    }
                    var dOuter = SplitHeadingRecord(d, detailTypeNameOuter, keyField);
                    if (dOuter.Rows.Count > 0)
                    {
                        CustomSectionReport reportOuterHead = new CustomSectionReport(templateOuterHead, groupField, DetailTypeName, this.Model, dOuter, this.reportHandler, false);
                        reportOuterHead.Login = this.Login;
                        reportOuterHead.Company = this.Company;
                        reportOuterHead.Run();

                        if (document == null)
                        {
                            document = reportOuterHead.Document;
                        }
                        else
                        {
                            document.Pages.AddRange(reportOuterHead.Document.Pages);
                        }

                    }
                }
                else if (!this.Model.ShowCover_IsChecked && this.Model.ShowItem_IsChecked)
                {
                    // Without a cover, the heading rows are printed with the main body template
                    // instead. _getFixedRow fills the repeat count and the start and end values
                    // that are passed to SplitHeadingRecord2.
                    int RepeatCounter = 0;
                    int CounterStart = 0;
                    int CounterEnd = 0;

                    _getFixedRow(ref RepeatCounter, ref CounterStart, ref CounterEnd);

                    var reportTypeHead = this.ReportType.ToString().Substring(0, 3);
                    var dOuter2 = SplitHeadingRecord2(d, detailTypeNameOuter, keyField, RepeatCounter, CounterStart, CounterEnd);
                    if (dOuter2.Rows.Count > 0)
                    {
                        // custId is passed to this report and later hides the body report's group
                        // section, since the heading has already been printed here.
                        custId = true;
                        CustomSectionReport reportOuterHead2 = new CustomSectionReport(template, groupField, DetailTypeName, this.Model, dOuter2, this.reportHandler, custId);
                        reportOuterHead2.Login = this.Login;
                        reportOuterHead2.Company = this.Company;
                        reportOuterHead2.Run();

                        if (document == null)
                        {
                            document = reportOuterHead2.Document;
                        }
                        else
                        {
                            document.Pages.AddRange(reportOuterHead2.Document.Pages);
                        }
                    }
                    else
                    {
                        custId = false;
                    }

                }

                var RepeatCount = 0;
                var Start = 0;
                var End = 0;

                // _getFixedRow is called again for the body; its values feed the SetFixedRow
                // helpers below.
                _getFixedRow(ref RepeatCount, ref Start, ref End);

                var reportTypeBody = this.ReportType.ToString().Substring(0, 3);

                DataTable dBody = null;
                if (groupField == "A" || groupField == "B" || groupField == "C" || groupField == "D" || groupField == "I" || groupField == "J")
                {
                    dBody = this.SetFixedRow(d, RepeatCount, Start, End, this.ReportType.ToString().Substring(0, 3), custId);
                }
                else if (groupField == "F" || groupField == "L")
                {
                    dBody = this.SetFixedRowSimple(d, RepeatCount, Start, End, this.ReportType.ToString().Substring(0, 3), "id");
                }
                else if (reportTypeBody == "H_2" || reportTypeBody == "N_2")
                {
                    // H_2 and N_2 tables reach this point unsplit, so a page_break column
                    // defaulting to false is added before preparation. Columns.Add throws if a
                    // column of that name already exists.
                    d.Columns.Add(new DataColumn("page_break", typeof(bool)) { DefaultValue = false });
                    dBody = this.SetFixedRowSimple(d, RepeatCount, Start, End, this.ReportType.ToString().Substring(0, 3), "supplier_cd");
                }
                else if (groupField == "O")
                {
                    dBody = this.SetFixedRowSimple(d, RepeatCount, Start, End, this.ReportType.ToString().Substring(0, 3), "property_code");
                }
                else if (reportTypeBody == "H_1" || reportTypeBody == "N_1")
                {
                    dBody = this.SetFixedRowSimple2(d, RepeatCount, this.ReportType.ToString().Substring(0, 3));
                }
                else if (reportTypeBody == "E_2")
                {
                    dBody = this.SetFixedRowSimple(d, RepeatCount, Start, End, this.ReportType.ToString().Substring(0, 3), "project_code");
                }
                else
                {
                    dBody = d;
                }

                // Every slip gets a body report from the main template, even when a cover or
                // heading was printed before it.
                var reportBody = new CustomSectionReport(template, groupField, DetailTypeName, Model, dBody, reportHandler, false);
                reportBody.Login = this.Login;
                reportBody.Company = this.Company;
                // The group section of the body layout is hidden when the no-cover branch already
                // printed the heading, or when a cover page is shown.
                if (custId == true)
                {
                    reportBody.GroupSection.Visible = false;
                }
                if (Model.ShowCover_IsChecked)
                {
                    reportBody.GroupSection.Visible = false;
                }

                reportBody.Run();
                if (document == null)
                {
                    document = reportBody.Document;
                }
                else
                {
                    document.Pages.AddRange(reportBody.Document.Pages);
                }

                // Only these slip-style reports get a page number stamped on each page of the
                // current slip.
                if (reportTypeBody == "A_1" || reportTypeBody == "B_1" || reportTypeBody == "C_1" || reportTypeBody == "C_2" || reportTypeBody == "C_3" || reportTypeBody == "D_1"
                    || reportTypeBody == "I_1" || reportTypeBody == "I_2" || reportTypeBody == "J_2")
                {
                    // ページ数
                    float pageX = 0f;
                    float pageY = 0f;
                    float pageW = 0f;
                    float pageH = 0f;

                    // Pattern numbers above 4 place the number 20 cm down across a 29.7 cm width;
                    // the others place it 28.7 cm down across 21 cm. Both boxes are 0.197 inch
                    // high, and the text is centered by the alignment set below.
                    if (detailTypeNo > 4)
                    {
                        pageX = 0f;
                        pageY = SectionReport.CmToInch(20f);
                        pageW = SectionReport.CmToInch(29.7f);
                        pageH = 0.197f;
                    }
                    else
                    {
                        pageX = 0f;
                        pageY = SectionReport.CmToInch(28.7f);
                        pageW = SectionReport.CmToInch(21f);
                        pageH = 0.197f;
                    }

                    // cnt is the number of pages this slip added. With a cover, the slip's first
                    // page gets no number and cnt drops by one before any text is drawn. For
                    // example, a slip that adds 4 pages with a cover shows 1 / 3, 2 / 3 and 3 / 3
                    // on its last three pages.
                    var cnt = document.Pages.Count - skipPageCount;
                    var page = 1;
                    for (var i = skipPageCount; i < document.Pages.Count; i++)
                    {
                        // Font, colors and alignment are set on every page in the range, the cover
                        // included, before any text is drawn.
                        document.Pages[i].Font = new System.Drawing.Font("ＭＳ 明朝", 10);
                        document.Pages[i].ForeColor = System.Drawing.Color.Black;
                        document.Pages[i].BackColor = System.Drawing.Color.Transparent;
                        document.Pages[i].TextAlignment = GrapeCity.ActiveReports.Drawing.TextAlignment.Center;
                        document.Pages[i].VerticalTextAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Middle;
                        if (this.Model.ShowCover_IsChecked && i == skipPageCount)
                        {
                            cnt--;
                        }
                        else
                        {
                            document.Pages[i].DrawText(page.ToString() + " / " + cnt.ToString(), pageX, pageY, pageW, pageH);
                            page++;
                        }
                    }
                    // Moving skipPageCount to the current end keeps the next slip's numbering off
                    // these pages; it moves only for the numbered types.
                    skipPageCount = document.Pages.Count;
                }
            }

            // With Multi_IsChecked, one total report is built by SplitGroupingRecord from all slip
            // tables and rendered with the V_T or H_T layout. Its pages are inserted at the front,
            // ahead of every slip. Because this runs after the loop, those pages never receive
            // page numbers.
            if (this.Model.Multi_IsChecked)
            {
                var templateOuterFoot = "";
                if (groupField == "A" || groupField == "B" || groupField == "C" || groupField == "D" || groupField == "I" || groupField == "J")
                {
                    templateOuterFoot = string.Format("/Reports/{0}/{1}_{2}.rpx", this.ReportType.ToString().Substring(0, 3), this.ReportType.ToString(), detailTypeNameOuterFixed);
                }
                else
                {
                    templateOuterFoot = string.Format("/Reports/{0}_{1}.rpx", this.ReportType.ToString(), detailTypeNameOuterFixed);
                }
                var dOuterFoot = SplitGroupingRecord(list, detailTypeNameOuterFixed, keyField);
                CustomSectionReport reportOuterFoot = new CustomSectionReport(templateOuterFoot, groupField, DetailTypeName, this.Model, dOuterFoot, this.reportHandler, false);
                reportOuterFoot.Login = this.Login;
                reportOuterFoot.Company = this.Company;
                reportOuterFoot.Run();
                if (document == null)
                {
                    document = reportOuterFoot.Document;
                }
                else
                {
                    document.Pages.InsertRange(0, reportOuterFoot.Document.Pages);
                }
            }

            return document;
        }

        /// <summary>
        /// ドキュメント内容設定を行います。
        /// </summary>
        /// <returns></returns>
        public SectionDocument LoadDocumentAsyncSimple(DataTable data)
        {
            // Loads the layout named after the type from the application resources, binds the
            // whole table as the data source without splitting, and runs the report synchronously
            // before returning its document.
            Uri uri = new Uri("/Reports/" + this.ReportType +
                ".rpx", UriKind.Relative);
            using (var stream = System.Windows.Application.GetResourceStream(uri).Stream)
            using (var reader = System.Xml.XmlReader.Create(stream))
            {
                GrapeCity.ActiveReports.SectionReport report = new GrapeCity.ActiveReports.SectionReport();
                report.LoadLayout(reader);
                report.DataSource = data;
                report.Run();
                return report.Document;
            }
        }

        /// <summary>
        /// システム用品請求書 対象データ作成処理
        /// </summary>
        /// <param name="baseData">対象元データ</param>
        /// <param name="groupName">集計区分名称</param>
        /// <returns>対象帳票処理向けデータ配列</returns>
        protected List<DataTable> SplitReportData_Slip(DataTable baseData, string groupName)
        {
            // preGroupName starts null, and a DBNull key converts to an empty string, so the first
            // copied row always opens a new table.
            string preGroupName = null;
            DataTable data = null;
            DataRow newRow = null;

            // page_break, defaulting to false, is added to the caller's source table only when it
            // has name_type. The Clone calls below carry it into every group table.
            if (baseData.Columns.Contains("name_type"))
            {
                baseData.Columns.Add(new DataColumn("page_break", typeof(bool)) { DefaultValue = false });
            }
            List<DataTable> result = new List<DataTable>();
            foreach (DataRow row in baseData.Rows.Cast<DataRow>())
            {
                if (baseData.Columns.Contains("name_type") && !row.IsNull("name_type"))
                {
                    // name_type must parse as an integer, or int.Parse throws. A 6 sets page_break
                    // on the last row already copied into the current group and drops the marker
                    // row itself. An 8 sets page_break the same way but is still copied. A marker
                    // that comes before any row has been copied changes nothing.
                    int nameType = int.Parse(row["name_type"].ToString());
                    bool isDisplayPrice = Model.ShowPriceAmount_IsChecked;
                    if (nameType == 6)
                    {
                        if (data != null && data.Rows.Count > 0)
                        {
                            data.Rows[data.Rows.Count - 1].SetField("page_break", true);
                        }
                        continue;
                    }
                    else if (nameType == 8)
                    {
                        if (data != null && data.Rows.Count > 0)
                        {
                            data.Rows[data.Rows.Count - 1].SetField("page_break", true);
                        }
                    }
                }

                // Grouping follows runs of equal keys: a row opens a new table whenever its key
                // differs from the previous row's. A key that reappears later starts another
                // table, so keys A, A, B, A give three tables of 2, 1 and 1 rows.
                if (baseData.Columns.Contains(groupName))
                {
                    if (row[groupName].ToString() != preGroupName)
                    {
                        data = baseData.Clone();
                        newRow = data.NewRow();
                        result.Add(data);
                    }
                    else
                    {
                        newRow = newRow.Table.NewRow();
                    }
                }

                // If the key column is missing, newRow is never created and every row is skipped,
                // so the result is empty.
                if (newRow != null)
                {
                    newRow.ItemArray = row.ItemArray;
                    newRow.Table.Rows.Add(newRow);
                }

                if (baseData.Columns.Contains(groupName))
                {
                    // The key is read back from the copied row, which holds the same values as the
                    // source row.
                    preGroupName = newRow[groupName].ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// 現場名称の分割
        /// </summary>
        /// <param name="table"></param>
        /// <param name="row"></param>
        /// <param name="newRow"></param>
        /// <param name="projectName"></param>
        /// <param name="splitByteInput"></param>
        /// <returns></returns>
        private string SplitProjectName(DataTable table, DataRow row, DataRow newRow, string projectName, int splitByteInput, bool isProject = false)
        {
            // Shift-JISのバイトサイズ
            int projectNameByte = System.Text.Encoding.GetEncoding("shift_jis").GetByteCount(projectName);
            //分割後文字列
            string subPorject = projectName;
            //分割済文字列
            string preproject = string.Empty;

            // Walks the text in chunks of splitByteInput Shift-JIS bytes. Every chunk except the
            // last goes into an extra row added to table, and the remainder is returned for the
            // caller's own row. The extra rows are added before the caller adds its row, so the
            // wrapped lines come out in reading order. Text that fits in the first chunk, or is at
            // most one byte long, comes back unchanged with nothing added.
            for (int i = 0; i < projectNameByte - 1; i += splitByteInput)
            {
                subPorject = PeldeRel.Helpers.CommonStringUtil.ByteSubstring(projectName, i, splitByteInput);
                var subPorjectByte = System.Text.Encoding.GetEncoding("shift_jis").GetByteCount(subPorject);
                if (subPorject == projectName)
                {
                    break;
                }

                var newRow2 = table.NewRow();

                newRow2.ItemArray = row.ItemArray;

                // With isProject, the first extra row keeps date and no from the caller's row, so
                // they print on the first wrapped line. Every other extra row leaves them blank.
                if (i == 0 & isProject)
                {
                    newRow2["date"] = newRow["date"];
                    newRow2["no"] = newRow["no"];
                }
                else
                {
                    newRow2["date"] = DBNull.Value;
                    newRow2["no"] = DBNull.Value;
                }

                // isNew records whether a text column received the chunk. If the table has none of
                // project_name, product_name or purchase_manage_code, no extra row is added.
                // Quantities, prices, amounts and summary are blanked, so these values print only
                // on the caller's row, which carries the last piece of text.
                object isNew = DBNull.Value;
                if (row.Table.Columns.Contains("project_name"))
                {
                    newRow2["project_name"] = subPorject;
                    isNew = newRow2["project_name"];
                }
                if (row.Table.Columns.Contains("product_name"))
                {
                    newRow2["product_name"] = subPorject;
                    isNew = newRow2["product_name"];
                }
                if (row.Table.Columns.Contains("quantity"))
                {
                    newRow2["quantity"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("unit_name"))
                {
                    newRow2["unit_name"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("price"))
                {
                    newRow2["price"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("amount"))
                {
                    newRow2["amount"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("sales_amount"))
                {
                    newRow2["sales_amount"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("deposit_amount_1"))
                {
                    newRow2["deposit_amount_1"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("summary"))
                {
                    newRow2["summary"] = DBNull.Value;
                }

                if (row.Table.Columns.Contains("purchase_manage_code"))
                {
                    newRow2["purchase_manage_code"] = subPorject;
                    isNew = newRow2["purchase_manage_code"];
                }
                if (row.Table.Columns.Contains("delivery_slip_code"))
                {
                    newRow2["delivery_slip_code"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("purchase_amount"))
                {
                    newRow2["purchase_amount"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("withdrawal_amount_1"))
                {
                    newRow2["withdrawal_amount_1"] = DBNull.Value;
                }
                if (row.Table.Columns.Contains("payment_no"))
                {
                    newRow2["payment_no"] = DBNull.Value;
                }

                // preproject accumulates the emitted chunks. Once it equals the whole text, the
                // current chunk is the last one and becomes the return value instead of an extra
                // row.
                if (isNew != DBNull.Value)
                {
                    preproject += subPorject;
                    if (projectName != preproject)
                    {
                        table.Rows.Add(newRow2);
                    }
                    else
                    {
                        projectName = subPorject;
                    }
                }

                // When a chunk comes back one byte short of the width, stepping i back makes the
                // next offset follow the bytes actually taken. With width 20 and a 19-byte chunk
                // at offset 0, the next offset is 19 rather than 20.
                if (subPorjectByte == splitByteInput - 1)
                    i--;
            }

            // If the loop did not already reduce the text to its last chunk, the characters
            // already emitted are cut off the front by character count. What is left goes to the
            // caller's row.
            if (projectName != subPorject)
            {
                //先頭文字以降全文字の取得
                int pLength = preproject.Length;
                if (projectName.Length > pLength)
                {
                    projectName = projectName.Substring(pLength);
                }
            }

            return projectName;
        }

        /// <summary>
        /// 請求書 対象データ作成処理
        /// </summary>
        /// <param name="baseData">対象元データ</param>
        /// <param name="splitByteInput">分割バイト数</param>
        /// <param name="isDetailedContent">詳細内容表示有無</param>
        /// <returns>対象帳票処理向けデータ配列</returns>
        protected List<DataTable> SplitReportData_Deposit(DataTable baseData, int splitByteInput = 20, bool isDetailedContent = false)
        {
            // All rows go into one table, so the result always holds exactly one DataTable, which
            // may be empty.
            List<DataTable> result = new List<DataTable>();
            DataTable newTable = baseData.Clone();

            foreach (DataRow row in baseData.Rows.Cast<DataRow>())
            {
                //消込額があった場合
                var isCancel = 0;
                // A row counts as a deposit only when is_deposit is the string 1. Such a row
                // expands into up to three deposit slots and is not copied itself.
                if (ValidationNumeric.IsNumeric(row["is_deposit"].ToString()) && row["is_deposit"].ToString() == "1")
                {
                    isCancel = 1;
                }

                if (isCancel == 1)
                {
                    for (var i = 1; i <= 3; i++)
                    {
                        // A slot is used only when its deposit_classification column is set. Only
                        // slot 1 adds a leading row that shows the record's no in the name column
                        // with amounts and summary blank, so a record whose slot 1 is empty gets
                        // no leading row.
                        if (!row.IsNull(string.Format("deposit_classification_{0}", i)))
                        {
                            var newRow = newTable.NewRow();
                            newRow.ItemArray = row.ItemArray;

                            //現場コード
                            if (i == 1)
                            {
                                newRow["project_name"] = newRow["no"];
                                newRow["sales_amount"] = DBNull.Value;
                                newRow["deposit_amount_1"] = DBNull.Value;
                                newRow["summary"] = DBNull.Value;
                                newTable.Rows.Add(newRow);
                            }

                            //有効行の判定（設定なしの場合は出力不需）
                            newRow = newTable.NewRow();
                            newRow.ItemArray = row.ItemArray;

                            //日付・No
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;

                            //入金区分　＋　振込手数料の略名　＋　手形の場合は手形期日を入力
                            var depositClassificationName = PeldeRel.Enums.EnumDisplayName.GetName((DepositAndWithdrawalEnum.DepositType)int.Parse(newRow[string.Format("deposit_classification_{0}", i)].ToString()));
                            if (row.Table.Columns.Contains(string.Format("bank_name_{0}", i)) && newRow[string.Format("bank_name_{0}", i)] != DBNull.Value)
                            {
                                depositClassificationName += "｜";
                                depositClassificationName += newRow[string.Format("bank_name_{0}", i)];
                            }
                            DateTime dateWork;
                            if (int.Parse(newRow[string.Format("deposit_classification_{0}", i)].ToString()) == (int)DepositAndWithdrawalEnum.DepositType.Bill &&
                                row.Table.Columns.Contains(string.Format("bill_deadline_{0}", i)) && newRow[string.Format("bill_deadline_{0}", i)] != DBNull.Value &&
                                DateTime.TryParse(newRow[string.Format("bill_deadline_{0}", i)].ToString(), out dateWork))
                            {
                                depositClassificationName += "｜";
                                depositClassificationName += "手形期日：";

                                depositClassificationName += dateWork.ToString("yyyy/MM/dd");

                            }

                            // Long labels are first wrapped into extra rows; the returned last
                            // piece goes on this row.
                            depositClassificationName = SplitProjectName(newTable, row, newRow, depositClassificationName, splitByteInput);

                            newRow["project_name"] = depositClassificationName;
                            newRow["sales_amount"] = DBNull.Value;
                            // The slot's amount and note are moved into the common
                            // deposit_amount_1 and summary columns.
                            newRow["deposit_amount_1"] = newRow[string.Format("deposit_amount_{0}", i)];
                            newRow["summary"] = newRow[string.Format("note_{0}", i)];
                            // The deposit line, the 振込手数料 line from transfer_commission and the
                            // 調整額 line from adjustment_amount are each added only when their
                            // amount is present and, parsed with int.Parse, not zero.
                            if (newRow["deposit_amount_1"] != DBNull.Value && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                                newTable.Rows.Add(newRow);

                            newRow = newTable.NewRow();
                            newRow.ItemArray = row.ItemArray;

                            //日付・No
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;

                            //現場コード
                            newRow["project_name"] = "振込手数料";
                            newRow["sales_amount"] = DBNull.Value;
                            newRow["deposit_amount_1"] = newRow[string.Format("transfer_commission_{0}", i)];
                            newRow["summary"] = DBNull.Value;
                            if (newRow["deposit_amount_1"] != DBNull.Value && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                                newTable.Rows.Add(newRow);

                            newRow = newTable.NewRow();
                            newRow.ItemArray = row.ItemArray;

                            //日付・No
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;

                            //現場コード
                            newRow["project_name"] = "調整額";
                            newRow["sales_amount"] = DBNull.Value;
                            newRow["deposit_amount_1"] = newRow[string.Format("adjustment_amount_{0}", i)];
                            newRow["summary"] = DBNull.Value;
                            if (newRow["deposit_amount_1"] != DBNull.Value && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                                newTable.Rows.Add(newRow);
                        }
                    }
                }
                else
                {
                    //通常の入金のみ行
                    var newRow = newTable.NewRow();
                    newRow.ItemArray = row.ItemArray;

                    // Without detailed content, the short project name replaces the full one
                    // before wrapping.
                    if (!isDetailedContent) newRow["project_name"] = newRow["project_name_short"];

                    if (newRow["project_name"] != DBNull.Value && !string.IsNullOrEmpty(newRow["project_name"].ToString()))
                    {
                        var projectName = newRow["project_name"].ToString();

                        // A trailing ｜ separator is removed before the name is wrapped.
                        if (projectName.Substring(projectName.Length -1) == "｜")
                        {
                            newRow["project_name"] = projectName.Substring(0, projectName.Length - 1);
                        }

                        projectName = newRow["project_name"].ToString();
                        // isProject is true here, so the record's date and no move to the first
                        // wrapped row. When the name was wrapped, they are cleared on this row,
                        // which then holds the last piece of the name and keeps the amounts.
                        projectName = SplitProjectName(newTable, row, newRow, projectName, splitByteInput, true);

                        if (newRow["project_name"].ToString() != projectName)
                        {
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;
                            newRow["project_name"] = projectName;
                        }
                    }
                    // Ordinary rows are always added, even when the name is empty.
                    newTable.Rows.Add(newRow);
                }
            }

            result.Add(newTable);

            return result;
        }
    }
}

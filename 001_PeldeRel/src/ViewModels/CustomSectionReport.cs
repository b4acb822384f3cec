/*
 * Builds and runs ActiveReports section reports for printed business forms. It loads an XML layout
 * from an application resource, then resizes and moves header, detail and footer controls
 * according to codes read from the resource name, the Prefix and the detail layout name. Finally
 * it binds a DataTable and runs the report. While the report runs, handlers wired at load time
 * fill header, page and footer controls from the current data row, the own-company record and the
 * options in FixedReportViewModel. The handlers share one row cursor, RowIndex: Detail_AfterPrint
 * moves it forward, and the group-footer handlers step it back so footers read the last printed
 * row. Callers construct the object, assign Login and Company, call Run and then read Document.
 */
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.SectionReportModel;
using PeldeRel.Enums;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// カスタムセクションレポートクラス
    /// </summary>
    public class CustomSectionReport
    {
        #region Const
        // 行高さ
        private const float LC_GROUPH_HEIGHT1 = 0.24f;
        /// <summary>
        /// Height given to detail column header labels and shapes in GroupHeader2 for every prefix
        /// except O. _setIndexPage also uses it for detail textboxes and shapes on total-only
        /// pages.
        /// </summary>
        private const float LC_GROUPH_HEIGHT2 = 0.25f;
        /// <summary>
        /// Height used by _setIndexPage for the GroupHeader2 labels and shapes and for every group
        /// footer textbox, label and shape on total-only pages, so those rows match in height.
        /// </summary>
        private const float LC_INDEXPAGE_HEIGHT = 0.25f;
        /// <summary>
        /// Detail section height for every layout whose type code does not start with "F_". Detail
        /// textboxes copy the section height, so changing this value resizes every cell. The
        /// DeliveryAddress header item and the H/N group footer use it as well.
        /// </summary>
        private const float LC_DETAILS_HEIGHT = 0.32f;
        /// <summary>
        /// Detail section height chosen in LoadSectionReport when the two characters at index 9 of
        /// the resource name are "F_". Those layouts get 0.2-high rows instead of 0.32.
        /// </summary>
        private const float LC_DETAILS_HEIGHT_F1 = 0.2f;
    
        // 行幅
        private const float LC_DETAILS_WIDTH_V = 7.48f;
        /// <summary>
        /// Landscape detail width, chosen when the page orientation is Landscape. The horizontal
        /// column sets in _setColumnWidth add up to it; for example H_3 gives
        /// 2.2+0.815+0.5+1+1.14+5.195 = 10.85.
        /// </summary>
        private const float LC_DETAILS_WIDTH_H = 10.85f;
        /// <summary>
        /// Inset for the outer vertical borders of a detail row. LineLeft sits at 0.005 and
        /// LineRight at the width minus 0.005, which is 7.475 in portrait and 10.845 in landscape.
        /// </summary>
        private const float LC_DETAILS_WIDTH_MARGIN = 0.005f;

        // ページ余白
        private const float LC_PAGE_BOTTOM_MARGIN = 0.45f;

        // 文字左右の余白
        private const int LC_CELL_PADDING = 2;

        // 縦ひな形ヘッダ項目位置調整用
        private const string LC_LBLNAME_PRODUCT = "lblProduct";
        /// <summary>
        /// Full control names compared with Label.Name in the column-width helpers. They must match
        /// the layout exactly, because a label with any other name keeps its designed width.
        /// </summary>
        private const string LC_LBLNAME_STANDARD = "lblStandard";
        private const string LC_LBLNAME_QUANTITY = "lblQuantity";
        private const string LC_LBLNAME_UNIT = "lblUnit";
        private const string LC_LBLNAME_PRICE = "lblPrice";
        private const string LC_LBLNAME_AMOUNT = "lblAmount";
        private const string LC_LBLNAME_REMARK = "lblRemark";
        private const string LC_LBLNAME_MAKER = "lblMaker";
        private const string LC_LBLNAME_PLACE = "lblPlace";

        // 内訳明細、単位
        private const string LC_TXTNAME_UNIT = "txtUnit";
        /// <summary>
        /// Names of the two halves of the place cell. _setColumnPlaceWidth splits the place column
        /// between them, and SetReportParameter always tags both heading_off, so they are hidden on
        /// heading rows.
        /// </summary>
        private const string LC_TXTNAME_PLACE1 = "txtPlace1";
        private const string LC_TXTNAME_PLACE2 = "txtPlace2";

        // 宛先住所
        private const string LC_LBLNAME_DELVADDR = "DeliveryAddress";

        // 合計金額消費税欄のみの帳票
        public const float F_1_1LINEHEIGHT = 0.22891667f;
        /// <summary>
        /// Geometry of the F_/L_ tax summary footer. The heights are for one, two or three stacked
        /// rows, and the tops are for the second and third row. GroupFooter_BeforePrint chooses
        /// among them by how many rate rows have non-zero amounts.
        /// </summary>
        public const float F_1_2LINEHEIGHT = 0.485f;
        public const float F_1_3LINEHEIGHT = 0.714f;
        public const float F_1_2LINETOP = 0.29300007f;
        public const float F_1_3LINETOP = 0.532f;

        #endregion

        #region Private Variables
        /// <summary>
        /// Remainder cut off the end of 自社住所1 by _setMyCompanyInfo. It is put in front of 自社住所2, so
        /// that field shows it only if the first address field was filled earlier in the same
        /// object's life.
        /// </summary>
        private string add2 = string.Empty;
        /// <summary>
        /// Addressee text last written by GroupHeader_BeforePrint. PageHeader_BeforePrint copies it
        /// into the 宛先 field on F_/L_ layouts, so page headers repeat the name of the group that is
        /// printing.
        /// </summary>
        private string sv_group_name = "";
        /// <summary>
        /// Closing-term text last built for 締め期間 or 支払締め期間. It is kept so that F_/L_ page headers
        /// can show the same range as the group header.
        /// </summary>
        private string sv_closing_term = "";
        /// <summary>
        /// Date text last written to a field ending in today. F_/L_ page headers reuse it instead
        /// of reading the clock again.
        /// </summary>
        private string sv_today = "";
        private int addLength = default;
        /// <summary>
        /// Count of Detail_Format calls minus one, used as the row index for per-row visibility. It
        /// starts at -1, so the first format reads row 0. LoadSectionReport resets it.
        /// </summary>
        private int sv_detail_idx1 = -1;
        /// <summary>
        /// RowIndex value seen by the previous Detail_Format. The start value of -1 never equals a
        /// valid RowIndex, so the first detail always takes the visible branch.
        /// </summary>
        private int sv_detail_idx = -1;
        private bool detailLine = false;
        /// <summary>
        /// The following fields hold string copies of footer totals taken from the row current when
        /// a group header prints. GroupFooter_BeforePrint writes them back into footer textboxes,
        /// so footers show those row values rather than values the report computes.
        /// </summary>
        private string sv_footer_amount = "";
        private string sv_footer_tax = "";
        private string sv_footer_amount_tax_included = "";
        private string sv_footer_advance_payment = "";
        private string sv_reduction_total_amount = "";
        private string sv_reduction_tax_amount = "";
        private string sv_standard_total_amount = "";
        private string sv_standard_tax_amount = "";
        private string sv_total_allocations_amount = "";
        /// <summary>
        /// Row index used for the 宛先 field on H_2 and N_2 layouts. It starts at 0 and grows by 28
        /// each time that field prints, so each addressee block reads its own row.
        /// </summary>
        private int sv_row_idx = 0;
        #endregion
        /// <summary>
        /// レポート
        /// </summary>
        protected SectionReport Report { get; set; }

        /// <summary>
        /// レポートデータ
        /// </summary>
        protected DataTable ReportData { get; set; }

        /// <summary>
        /// レポートビューモデル
        /// </summary>
        protected FixedReportViewModel ReportModel { get; set; }

        /// <summary>
        /// レポートハンドラ
        /// </summary>
        protected ReportHandler ReportHandler { get; set; }

        /// <summary>
        /// 帳票カラム項目名接頭辞
        /// </summary>
        protected String Prefix { get; set; }

        /// <summary>
        /// ReportDataを分割して帳票出力する際の開始位置
        /// </summary>
        protected Int32 RowIndex
        {
            // Shared row cursor into ReportData. Detail_AfterPrint adds one after each printed
            // detail and Detail_Format may add one more. The group-footer handlers subtract one
            // around their work so that TargetRow names the last printed row.
            get; set;
        }

        /// <summary>
        /// グループキー
        /// </summary>
        protected string GroupKey
        {
            // DataField of the first group header found by LoadSectionReport. It stays null when
            // the layout has no group header, which turns off the page-header toggle in
            // PageHeader_Format and the recording in Detail_AfterPrint.
            get; set;
        }

        /// <summary>
        /// グループキーの値（グループ切り換わり確認用）
        /// </summary>
        protected string BeforeGroupValue
        {
            // Group value of the most recently printed detail row, stored as the "{0}"-formatted
            // text. PageHeader_Format compares the current row's value with it to tell a
            // continuing group from a new one.
            get; set;
        }
        
        /// <summary>
        /// レポートデータの対象行
        /// </summary>
        public DataRow TargetRow
        {
            // Resolves the data row that the handlers read, using RowIndex as the position.
            get
            {
                // With no table or no rows the result is null. The handlers here index it without
                // a null check, so they need at least one row.
                if (ReportData == null || ReportData.Rows.Count == 0)
                {
                    return null;
                }
                else if (ReportData.Rows.Count <= RowIndex)
                {
                    // A RowIndex at or past the end returns the last row. For example, with 3 rows
                    // and RowIndex 5 you get row 2. This matters because Detail_AfterPrint moves
                    // RowIndex past the end after the final detail.
                    return ReportData.Rows.Cast<DataRow>().Last();
                }
                else
                {
                    // Normal case: the row at RowIndex.
                    return ReportData.Rows[RowIndex];
                }
            }
        }

        /// <summary>
        /// ドキュメント
        /// </summary>
        public GrapeCity.ActiveReports.Document.SectionDocument Document
        {
            get
            {
                // Gives access to the pages produced by Report.Run; read it after Run.
                return this.Report.Document;
            }
        }

        /// <summary>
        /// ログイン情報
        /// </summary>
        public m_login_users Login { get; set; }

        /// <summary>
        /// 自社情報
        /// </summary>
        public m_own_companies Company { get; set; }
        /// <summary>
        /// ページ・ヘッダー・セクション
        /// </summary>
        public GrapeCity.ActiveReports.SectionReportModel.PageHeader PageSection { get; set; }

        /// <summary>
        /// グループ・ヘッダー・セクション
        /// </summary>
        public GrapeCity.ActiveReports.SectionReportModel.GroupHeader GroupSection { get; set; }

        /// <summary>
        /// 詳細・セクション
        /// </summary>
        public GrapeCity.ActiveReports.SectionReportModel.Detail DetailSection { get; set; }

        /// <summary>
        /// レポートリソース名
        /// </summary>
        private String ReportName { get; set; }

        /// <summary>
        /// 詳細表示エリア名
        /// </summary>
        private String DetailTypeName { get; set; }

        /// <summary>
        /// 内訳付きカバーレポートかどうか
        /// </summary>
        private bool IsCoverBreakdown { get; set; }

        /// <summary>
        /// PDF出力時の開始行
        /// </summary>
        protected int RowIndexPange
        {
            get; set;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="resourceName">レポートリソース名</param>
        /// <param name="prefix">帳票カラム項目名接頭辞</param>
        /// <param name="detailTypeName">表示エリア名</param>
        /// <param name="reportModel">レポートビューモデル</param>
        /// <param name="reportData">レポートデータ</param>
        /// <param name="reportHander">レポートハンドラー</param>
        /// <param name="isCoverBreakdown">内訳付きカバーレポートかどうか</param>
        public CustomSectionReport(string resourceName, String prefix, string detailTypeName, FixedReportViewModel reportModel, DataTable reportData, ReportHandler reportHander = null, bool isCoverBreakdown = false)
        {
            // No layout changes happen here apart from wiring handlers in LoadSectionReport.
            // SetReportParameter runs only from Run, so Login and Company can still be assigned
            // between construction and Run.
            this.ReportHandler = reportHander;
            ReportModel = reportModel;
            ReportData = reportData;
            // LoadSectionReport reads its argument, not ReportName, so it can run before
            // ReportName is assigned on the next line.
            this.Report = LoadSectionReport(resourceName);
            ReportName = resourceName;
            Prefix = prefix;
            DetailTypeName = detailTypeName;
            IsCoverBreakdown = isCoverBreakdown;
        }

        /// <summary>
        /// レポートリソース名に対応するレポートを読み込みます。
        /// </summary>
        /// <param name="resourceName">レポートリソース名</param>
        protected GrapeCity.ActiveReports.SectionReport LoadSectionReport(String resourceName)
        {
            // Resets the detail counters so the first Detail_Format after loading starts from row
            // 0 and always takes the visible branch.
            sv_detail_idx = -1;
            sv_detail_idx1 = -1;

            // Opens the layout as a WPF application resource through a relative URI. The stream
            // and the XmlReader are disposed once LoadLayout has read the layout.
            using (Stream layoutFileStream = Application.GetResourceStream(new Uri(resourceName, UriKind.Relative)).Stream)
            using (XmlReader reader = XmlReader.Create(layoutFileStream))
            {
                // A new SectionReport is filled from the XML layout, and then each section gets
                // the handlers for its type.
                GrapeCity.ActiveReports.SectionReport ret = new GrapeCity.ActiveReports.SectionReport();
                ret.LoadLayout(reader);
                // Sections are matched by type, not by name, so this wiring works whatever names
                // the layout gives its sections.
                foreach (GrapeCity.ActiveReports.SectionReportModel.Section sec in ret.Sections.Cast<GrapeCity.ActiveReports.SectionReportModel.Section>())
                {
                    if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.PageHeader)
                    {
                        // The page header gets both Format and BeforePrint. PageHeader_Format is
                        // also reused by the group header and group footer Format handlers.
                        this.PageSection = sec as PageHeader;
                        this.PageSection.Format += new EventHandler(this.PageHeader_Format);
                        this.PageSection.BeforePrint += new EventHandler(this.PageHeader_BeforePrint);
                    }
                    else if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.GroupHeader)
                    {
                        // ひな形にヘッダーが２個あったら最初のやつだけ使う
                        if (this.GroupSection == null)
                        {
                            // Only the first group header keeps GroupKey and gets handlers. A
                            // second one, such as the column header band, receives no events from
                            // this class.
                            this.GroupSection = sec as GroupHeader;
                            // The group header's DataField becomes the key that PageHeader_Format
                            // and Detail_AfterPrint read from TargetRow.
                            this.GroupKey = this.GroupSection.DataField;
                            this.GroupSection.Format += new EventHandler(this.GroupHeader_Format);
                            this.GroupSection.BeforePrint += new EventHandler(this.GroupHeader_BeforePrint);
                        }
                    }
                    else if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.Detail)
                    {
                        this.DetailSection = sec as Detail;
                        // Reads the layout type code at index 9, so the resource name must be at
                        // least 11 characters long. "F_" layouts get the 0.2 row height; all
                        // others get 0.32.
                        if (resourceName.Substring(9, 2) == "F_")
                        {
                            this.DetailSection.Height = LC_DETAILS_HEIGHT_F1;
                        }
                        else
                        {
                            this.DetailSection.Height = LC_DETAILS_HEIGHT;
                        }
                        // Format chooses the row and its visibility, BeforePrint reformats text,
                        // and AfterPrint moves RowIndex forward. Together they keep the row cursor
                        // in step with printed detail rows.
                        this.DetailSection.Format += new EventHandler(this.Detail_Format);
                        this.DetailSection.BeforePrint += new EventHandler(this.Detail_BeforePrint);
                        this.DetailSection.AfterPrint += new EventHandler(this.Detail_AfterPrint);
                    }
                    else if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.GroupFooter)
                    {
                        // Every group footer is wired, unlike group headers, so each footer both
                        // resets and reuses the row cursor in its handlers.
                        sec.Format += new EventHandler(this.GroupFooter_Format);
                        sec.BeforePrint += new EventHandler(this.GroupFooter_BeforePrint);
                    }
                }
                // The report is returned with its handlers attached but with no layout changes;
                // SetReportParameter does those later from Run.
                return ret;
            }
        }

        /// <summary>
        /// 帳票セクションクラスにレポートパラメータを設定します。
        /// </summary>
        protected void SetReportParameter()
        {
            // ひな形による文字サイズ自動調整
            string resourceType = ReportName.Substring(9, 3);

            // 見積請求一括テンプレートの場合は何もしない
            if (resourceType == "E_2")
            {
                // E_2 layouts return here, so their margins, column widths and company information
                // stay as designed.
                return;
            }

            // 合計のみ
            if (this.ReportName.Substring(this.ReportName.Length - 6, 2) == "_T")
            {
                // Names with "_T" in the two characters before the last four are total-only pages.
                // They get _setIndexPage instead of all the adjustments below.
                _setIndexPage();
                return;
            }

            // ページ余白設定（とりあえずの帳票ごとの微調整）
            if (ReportName.Substring(9, 3) == "C_2" && ReportName.Substring(ReportName.Length - 8, 4) == "_H_H")
            {
                // C_2 layouts with "_H_H" eight characters from the end get a 0.39 bottom margin.
                // The checks are ordered, so this case wins over the F_ and the general rules.
                Report.PageSettings.Margins.Bottom = 0.39f;
            }
            else if (ReportName.Substring(9, 2) == "F_")
            {
                // F_ layouts always use LC_PAGE_BOTTOM_MARGIN, whatever suffix they have.
                Report.PageSettings.Margins.Bottom = LC_PAGE_BOTTOM_MARGIN;
            }
            else
            {
                // ウォーターマークがあったらさらにページ余白を増やす
                int iWaterMarkLen = this.ReportName.Substring(this.ReportName.Length - 6, 2) == "_W" ? 10 : 8;
                // When "_W" sits just before the last four characters, the "_H" check moves four
                // characters further left, reading at offset 10 instead of 8. This way a name with
                // both suffixes still finds the _H code.
                if (this.ReportName.Substring(this.ReportName.Length - iWaterMarkLen, 2) == "_H")
                {
                    if (ReportName.Substring(9, 2) == "B_")
                    {
                        // B_ layouts with the _H code get a smaller 0.33 bottom margin; other _H
                        // layouts use LC_PAGE_BOTTOM_MARGIN.
                        Report.PageSettings.Margins.Bottom = 0.33f;
                    }
                    else
                    {
                        this.Report.PageSettings.Margins.Bottom = LC_PAGE_BOTTOM_MARGIN;
                    }
                }
                else if (ReportName.Substring(9, 2) == "L_")
                {
                    // Without the _H code, L_ layouts use 0.39 and everything else falls back to
                    // LC_PAGE_BOTTOM_MARGIN.
                    Report.PageSettings.Margins.Bottom = 0.39f;
                }
                else
                {
                    this.Report.PageSettings.Margins.Bottom = LC_PAGE_BOTTOM_MARGIN;
                }
            }


            // 見積帳票のレイアウト変更（内訳明細）
            bool uchiwakeFlag = false;
            bool horizontalFlag = false;
            // "_U" just before the last four characters selects the breakdown column set and the
            // fixed breakdown total-row position instead of the per-layout tables.
            if (this.ReportName.Substring(this.ReportName.Length - 6, 2) == "_U")
            {
                uchiwakeFlag = true;
                // An 'H' directly before "_U" marks a horizontal breakdown layout. That picks the
                // wider column widths and skips the total-row placement.
                if (this.ReportName.Substring(this.ReportName.Length - 7, 1) == "H")
                {
                    horizontalFlag = true;
                }
            }

            // DetailWidth sets the right border, the dotted bottom line, the footer top lines and
            // GroupHeader2 shapes, so orientation alone decides how wide those reach.
            float DetailWidth = LC_DETAILS_WIDTH_V;
            if (Report.PageSettings.Orientation == GrapeCity.ActiveReports.Document.Section.PageOrientation.Landscape)
            {
                DetailWidth = LC_DETAILS_WIDTH_H;
            }
            
            /** ヘッダーの表示非表示制御 **/
            var headerSectionName = "GroupHeader1";
            // "_H" layouts keep their header items in the page header; all others keep them in
            // GroupHeader1. The same name is used for hiding the items and, at the end, for
            // stacking them.
            if (this.ReportName.Substring(this.ReportName.Length - 6, 2) == "_H")
            {
                headerSectionName = "PageHeader";
            }
            // Hiding runs first because the final stacking loop advances its position only past
            // visible labels. Hidden items therefore leave no gap.
            _headerInfoDispSw(headerSectionName);

            /** ヘッダーの表示位置調整内容 **/
            //　座標データをSortedListへ格納（座標値により並べ替え）
            var aSortedList = new SortedList<float, string>();
            // aSortedList (above) holds header item names keyed by Top, so the final loop can
            // restack them in vertical order. aSortedList2 holds column labels keyed by Left, with
            // "name_width" values, so columns can be packed from the left.
            var aSortedList2 = new SortedList<float, string>();
            // Maps a column name, without its first three characters, to "left_width" after
            // packing. Detail textboxes, detail lines and H/N footer textboxes use it to line up
            // with the header columns.
            var aDespAryLbl = new Dictionary<string, string>();
            // Maps column names tagged h0 or h1 to "0" or "1". Cells and lines in those columns
            // are hidden on heading rows; h1 columns keep their line.
            var hSortedList = new Dictionary<string, string>();

            // 縦ひな形の場合に左側のコントロールをずらす
            float diffPosition = -1;
            // diffPosition (above) stays at -1 unless a total-row table sets it. Footer code
            // treats -1 as "leave the total row where it is", which happens for unmatched layout
            // names and the I2 sets.
            float totalGuidWidth = 0;
            float totalValuePos = 0;
            float totalValueWidth = 0;
            // Only these prefixes get a computed total-row position, and only for vertical
            // layouts. H and N later build totalGuidWidth from supplier columns instead.
            if (this.Prefix == "A" || this.Prefix == "B" || this.Prefix == "C" || this.Prefix == "D" || this.Prefix == "I" || this.Prefix == "J")
            {
                if (!horizontalFlag)
                {
                    if (!uchiwakeFlag)
                    {
                        // Fills the four ref values from the per-layout table, for example V_1
                        // gives guide 4/1 and value 5/1.14.
                        _setTotalRowPosition(DetailTypeName, ref diffPosition, ref totalGuidWidth,
                                                    ref totalValuePos, ref totalValueWidth);
                    }
                    else
                    {
                        // Breakdown layouts use fixed positions; horizontalFlag is always false
                        // here because of the check above.
                        _setUchiwakeTotalRowPosition(horizontalFlag, ref diffPosition, ref totalGuidWidth,
                                                    ref totalValuePos, ref totalValueWidth);
                    }
                }
            }
            // Total width of the h0/h1 heading columns. It is filled while GroupHeader2 is
            // processed and used to stretch heading_on cells on detail rows.
            float addWidth = 0;
            // One pass over all sections. The detail branch finds entries in aDespAryLbl and
            // hSortedList only if GroupHeader2 was visited earlier in this loop, so section order
            // in the layout matters.
            foreach (GrapeCity.ActiveReports.SectionReportModel.Section sec in Report.Sections.Cast<GrapeCity.ActiveReports.SectionReportModel.Section>())
            {
                if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.Detail)
                {
                    // Only these prefixes get detail cell adjustments. Any other prefix leaves the
                    // iteration through continue, which also skips the company-info fill at the
                    // bottom of the loop.
                    if (Prefix == "A" || Prefix == "B" || Prefix == "C" || Prefix == "D" || Prefix == "I" || Prefix == "J" || Prefix == "H" || Prefix == "N" || Prefix == "O" || Prefix == "F" || Prefix == "L")
                    {
                        foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                        {
                            if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                            {
                                GrapeCity.ActiveReports.SectionReportModel.TextBox txtControl = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                                // Each detail cell is fixed to one row height, with word wrap and
                                // no growth, so long text is clipped rather than making the row
                                // taller.
                                txtControl.WrapMode = GrapeCity.ActiveReports.Drawing.WrapMode.WordWrap;
                                txtControl.CanGrow = false;
                                txtControl.Height = sec.Height;
                                // Padding of 2 left and right and 1 top and bottom;
                                // LC_CELL_PADDING / 2 is integer division, giving 1.
                                txtControl.Padding = new GrapeCity.ActiveReports.PaddingEx(LC_CELL_PADDING, LC_CELL_PADDING / 2, LC_CELL_PADDING, LC_CELL_PADDING / 2);

                                // Prefix F centres text vertically; every other listed prefix
                                // aligns it to the top.
                                if (this.Prefix == "F")
                                {
                                    // 相殺精算書は上下の中央
                                    txtControl.VerticalAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Middle;
                                }
                                else
                                {
                                    // 相殺精算書以外は上寄せ
                                    txtControl.VerticalAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Top;
                                }

                                // 単位だけ左寄せ
                                if (txtControl.Name == LC_TXTNAME_UNIT)
                                {
                                    // The unit cell is the only one forced to left alignment,
                                    // whatever the layout says.
                                    txtControl.Alignment = GrapeCity.ActiveReports.Drawing.TextAlignment.Left;
                                }

                                // 横ひな形は必ずここで幅を調整する（見積以外）
                                if (aDespAryLbl.ContainsKey(txtControl.Name.Substring(3)))
                                {
                                    // The textbox name after its first three characters matches a
                                    // header column, so the cell copies that column's packed left
                                    // and width. For example, a "Product" entry of "0_1.475" gives
                                    // Left 0 and Width 1.475.
                                    var vv = aDespAryLbl[txtControl.Name.Substring(3)].Split(new Char[] { '_' });
                                    txtControl.Left = float.Parse(vv[0]);
                                    txtControl.Width = float.Parse(vv[1]);
                                }
                                else
                                {
                                    // 縦ひな形は必要に応じてここでセルの幅を調整する（見積帳票）
                                    if (this.Prefix == "A" || this.Prefix == "B" || this.Prefix == "C" || this.Prefix == "D" || this.Prefix == "I" || this.Prefix == "J")
                                    {
                                        // Cells with no header column, such as the place halves,
                                        // get fixed split positions here for quote-type prefixes.
                                        _setColumnPlaceWidth(this.DetailTypeName, ref txtControl);
                                    }
                                }

                                // 見出し行では非表示にする項目
                                if (hSortedList.ContainsKey(txtControl.Name.Substring(3)) || txtControl.Name == LC_TXTNAME_PLACE1 || txtControl.Name == LC_TXTNAME_PLACE2)
                                {
                                    // Cells in heading columns and both place halves are tagged so
                                    // Detail_Format hides them when a row's heading_flag is "1".
                                    txtControl.Tag = "heading_off";
                                }

                                // A heading_on cell is stretched from the left edge across every
                                // heading column. For example, V_1 with print_setting 0 gives
                                // 1.475 + 1.21 = 2.685.
                                if ((ExtentionMethods.TagConstainsKey(aControl, "heading_on")) && aControl.Tag.ToString() == "heading_on")
                                {
                                    aControl.Left = 0;
                                    aControl.Width = addWidth;
                                }

                                // 数量請求書の場合は、追加で取引先のコードとか調整しないといけない
                                if ((Prefix == "H" || Prefix =="N") && (txtControl.Name == "txtSupplierCd" || txtControl.Name == "txtSupplierName"))
                                {
                                    // For H and N the supplier code and name widths add up into
                                    // totalGuidWidth. The footer then sizes txtTotalGuid to that
                                    // sum, starting at 0.
                                    totalGuidWidth = totalGuidWidth + txtControl.Width;
                                }
                            }
                            else if (aControl is Line)
                            {
                                Line lineControl = (Line)aControl;
                                // AnchorBottom keeps each vertical line reaching the bottom of the
                                // row.
                                lineControl.AnchorBottom = true;

                                // Lines of h0 columns are hidden on heading rows so the merged
                                // heading cell has no inner borders. An h1 line stays and closes
                                // the merged span.
                                if (hSortedList.ContainsKey(lineControl.Name.Substring(3)))
                                {
                                    if (hSortedList[lineControl.Name.Substring(3)] != "1")
                                    {
                                        lineControl.Tag = "heading_off";
                                    }
                                }
                                switch (aControl.Name)
                                {
                                    // The outer left border is pinned 0.005 in from the edge and
                                    // made vertical from the top of the row.
                                    case "LineLeft":
                                        lineControl.X1 = LC_DETAILS_WIDTH_MARGIN;
                                        lineControl.X2 = lineControl.X1;
                                        lineControl.Y1 = 0F;
                                        break;
                                    case "LineRight":
                                        // The outer right border sits 0.005 inside the detail
                                        // width, for example 7.475 on a portrait page.
                                        lineControl.X1 = DetailWidth-LC_DETAILS_WIDTH_MARGIN;
                                        lineControl.X2 = lineControl.X1;
                                        lineControl.Y1 = 0F;
                                        break;
                                    case "LineBottom":
                                        // The bottom line spans the full detail width as a dotted
                                        // rule at the top of the row.
                                        lineControl.X1 = 0F;
                                        lineControl.X2 = DetailWidth;
                                        lineControl.LineStyle = GrapeCity.ActiveReports.SectionReportModel.LineStyle.Dot;
                                        lineControl.Y1 = 0F;
                                        lineControl.Y2 = 0F;
                                        break;
                                    default:
                                        // 用紙の向きによって線の位置を調整
                                        if (aDespAryLbl.ContainsKey(lineControl.Name.Substring(3)))
                                        {
                                            // Column lines move to their column's right edge, left
                                            // plus width. For example, a "Product" entry of
                                            // "0_1.475" puts X at 1.475.
                                            var vv = aDespAryLbl[lineControl.Name.Substring(3)].Split(new Char[] { '_' });
                                            lineControl.X1 = float.Parse(vv[0]) +  float.Parse(vv[1]);
                                            lineControl.X2 = lineControl.X1;
                                        }

                                        break;
                                }
                                // 特定の帳票は罫線の色を変更する
                                if (resourceType == "C_3" || resourceType == "F_1" || resourceType == "F_2")
                                {
                                    // Detail border lines on C_3, F_1 and F_2 layouts use the
                                    // colour RGB 0x5b, 0x9b, 0xd5 instead of the designed one.
                                    lineControl.LineColor = System.Drawing.Color.FromArgb(0x5b, 0x9b, 0xd5);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Unlisted prefixes leave the iteration here, so their detail section gets
                        // neither cell changes nor the company-info fill.
                        continue;
                    }
                }
                // Header processing covers every group header plus a section named PageHeader; the
                // page header is matched by name, not type.
                if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.GroupHeader  || sec.Name == "PageHeader")
                {
                    // Prefixes outside this list leave the iteration through continue, skipping
                    // both header and company-info processing.
                    if (Prefix == "A" || Prefix == "B" || Prefix == "C" || Prefix == "D" || Prefix == "I" || Prefix == "J" || Prefix == "H" || Prefix == "N" || Prefix == "O" || Prefix == "F" || Prefix == "L" || Prefix == "E" || Prefix == "K")
                    {
                        //PageHeaderとGroupHeaderのみ
                        if (sec.Name == "GroupHeader1" || sec.Name == "PageHeader")
                        {
                            if (Prefix == "F" || Prefix == "L"  || Prefix == "E" || Prefix == "K")
                            {
                                if (sec.Name == "GroupHeader1")
                                {
                                    // For these prefixes GroupHeader1 gets company data here; the
                                    // company-info call at the bottom of the loop also runs for
                                    // it.
                                    _setMyCompanyInfo(sec);
                                }
                            }
                            
                            // 見積書（鏡納品書含む）、請求書、支払通知書、相殺精算書など
                            // ヘッダー（取引先情報、宛名、敬称 ・・・）
                            // 縦サイズを決められた最大サイズに設定
                            aSortedList.Clear();
                            // The list is cleared for each header section, so only the last
                            // PageHeader or GroupHeader1 visited supplies the items stacked at the
                            // end.
                            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                            {
                                // Only controls whose names start with lbh or txh count as header
                                // items. Every control name needs at least three characters for
                                // this Substring.
                                if (aControl.Name.Substring(0, 3) == "lbh" || aControl.Name.Substring(0, 3) == "txh")
                                {
                                    if (aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                                    {
                                        GrapeCity.ActiveReports.SectionReportModel.Label lblControl = (GrapeCity.ActiveReports.SectionReportModel.Label)aControl;
                                        // The delivery address label gets a full detail row height
                                        // because its text may wrap; other header items use 0.24.
                                        if (lblControl.Name.Substring(3) == LC_LBLNAME_DELVADDR)
                                        {
                                            lblControl.Height = LC_DETAILS_HEIGHT;
                                        }
                                        else
                                        {
                                            lblControl.Height = LC_GROUPH_HEIGHT1;
                                        }

                                        // Only labels are keyed, by their Top. Two header labels
                                        // with the same Top make Add throw, and each textbox
                                        // follows its label by name in the final loop.
                                        aSortedList.Add(lblControl.Top, lblControl.Name.Substring(3));
                                    }
                                    else if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                                    {
                                        TextBox txtControl = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;

                                        if (txtControl.Name.Substring(3) == LC_LBLNAME_DELVADDR)
                                        {
                                            txtControl.Height = LC_DETAILS_HEIGHT;
                                            // The delivery address box wraps within its fixed
                                            // height rather than growing.
                                            txtControl.VerticalAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Top;
                                            txtControl.WrapMode = GrapeCity.ActiveReports.Drawing.WrapMode.WordWrap;
                                            txtControl.CanGrow = false;
                                        }
                                        else
                                        {
                                            txtControl.Height = LC_GROUPH_HEIGHT1;
                                        }

                                        // Header textboxes get 2 on the left and 1 on the other
                                        // sides.
                                        txtControl.Padding = new GrapeCity.ActiveReports.PaddingEx(LC_CELL_PADDING, LC_CELL_PADDING / 2, LC_CELL_PADDING / 2, LC_CELL_PADDING / 2);

                                        if (txtControl.Name.Substring(3) == "Summary")
                                        {
                                            // The Summary box gets extra top padding (4) so its
                                            // text sits lower than other header values.
                                            txtControl.Padding = new GrapeCity.ActiveReports.PaddingEx(LC_CELL_PADDING, LC_CELL_PADDING * 2, LC_CELL_PADDING / 2, LC_CELL_PADDING / 2);
                                        }
                                    }
                                }

                                // 該当のTextControlにDataFieldの値を持ってこれなかったためとりあえず固定で使用します
                                if (aControl.DataField == "担当者名")
                                {
                                    ((TextBox)aControl).DataField = "m_supplier_staff_name";
                                }
                            }
                        }

                        // 明細はの項目を詰める・詳細
                        else if (sec.Name == "GroupHeader2")
                        {
                            // print_setting is read from the current TargetRow, which before the
                            // run is the row at RowIndex. It defaults to 0 when the column is
                            // absent; a value of 1 marks more columns as heading columns.
                            var print_setting = 0;
                            if (TargetRow.Table.Columns.Contains("print_setting"))
                            {
                                print_setting = int.Parse(string.Format("{0}", TargetRow["print_setting"]));
                            }
                            // Both column maps are rebuilt from this GroupHeader2 only.
                            aSortedList2.Clear();
                            aDespAryLbl.Clear();

                            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                            {
                                if (aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                                {
                                    // Column header labels get a fixed height, except for Prefix
                                    // O, which keeps the designed height.
                                    GrapeCity.ActiveReports.SectionReportModel.Label LabelControl = (GrapeCity.ActiveReports.SectionReportModel.Label)aControl;
                                    // 見積書（鏡納品書含む）、請求書、支払通知書、相殺精算書など
                                    // 明細ヘッダー（品名、数量、単位、取引先、物件 ・・・）
                                    // 縦サイズを決められた最大サイズに設定
                                    if (Prefix != "O")
                                    {
                                        LabelControl.Height = LC_GROUPH_HEIGHT2;
                                    }

                                    //会計データの場合はLabelをフィールド用の幅に調整する
                                    if (Prefix == "A" || Prefix == "B" || Prefix == "C" || Prefix == "D" || Prefix == "I" || Prefix == "J")
                                    {
                                        // Quote-type prefixes resize header labels from the
                                        // per-layout tables before packing, so the packed
                                        // positions use the new widths.
                                        if (!uchiwakeFlag)
                                        {
                                            _setColumnWidth(this.DetailTypeName, ref LabelControl, print_setting);
                                        }
                                        else
                                        {
                                            _setUchiwakeColumnWidth(horizontalFlag, ref LabelControl);
                                        }
                                    }

                                    //フィールドを左端から並び順に調整
                                    if (Prefix == "F" || Prefix == "L")
                                    {
                                        // For F and L only visible labels are packed, so hidden
                                        // columns leave no gap. Two visible labels with the same
                                        // Left make Add throw.
                                        if (LabelControl.Name != "lblGuid" && LabelControl.Visible)
                                        {
                                            aSortedList2.Add(LabelControl.Left, LabelControl.Name + "_" + LabelControl.Width);
                                        }
                                    }
                                    else
                                    {
                                        // For other prefixes hidden labels are packed too, and a
                                        // second label at an existing Left is dropped, so the
                                        // first one enumerated keeps that slot.
                                        if (LabelControl.Name != "lblGuid" && !aSortedList2.ContainsKey(LabelControl.Left))
                                        {
                                            aSortedList2.Add(LabelControl.Left, LabelControl.Name + "_" + LabelControl.Width);
                                        }
                                    }

                                    // 品名、摘要だけ-1列目はセルの幅を調整する
                                    if (ExtentionMethods.TagConstainsKey(LabelControl, "h0")  || ExtentionMethods.TagConstainsKey(LabelControl, "h1"))
                                    {
                                        // Widths of h0/h1 columns add up into addWidth. For V_1
                                        // with print_setting 1 this gives
                                        // 1.475+1.21+0.815+0.5+1+1.14 = 6.14.
                                        if ((LabelControl.Tag).ToString().Substring(0, 1) == "h")
                                        {
                                            addWidth = addWidth + LabelControl.Width;
                                        }
                                        // Stores the tag's second character, "0" or "1". Add
                                        // throws if two labels share a name after their first
                                        // three characters.
                                        hSortedList.Add(LabelControl.Name.Substring(3), LabelControl.Tag.ToString().Substring(1, 1));
                                    }
                                    
                                }
                                else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Line)
                                {
                                    GrapeCity.ActiveReports.SectionReportModel.Line LineControl = (GrapeCity.ActiveReports.SectionReportModel.Line)aControl;
                                    if (resourceType != "C_3"  && resourceType != "F_1" && resourceType != "F_2")
                                    {
                                        // Column-header lines turn black except on C_3, F_1 and
                                        // F_2, which keep the colour set for their detail lines.
                                        LineControl.LineColor = System.Drawing.Color.Black;
                                    }
                                    // 縦ひな形の場合は線の長さを１行目に合わせる
                                    LineControl.AnchorBottom = true;
                                }
                                else
                                {
                                    // 見積帳票用のシェイプは見積鏡納品書枠用
                                    Shape ShapeControl = aControl as Shape;
                                    // Shapes in the column header take the full detail width and,
                                    // except for Prefix O, the fixed header height.
                                    if (ShapeControl != null)
                                    {
                                        if (Prefix != "O")
                                        {
                                            ShapeControl.Height = LC_GROUPH_HEIGHT2;
                                        }
                                        ShapeControl.Width = DetailWidth;
                                    }
                                }
                            }
                            
                            // 常に左端から並び順に列を配置する 
                            float left = 0;
                            // Packs the columns left to right in the order of their designed Left.
                            // With V_1 widths the lefts become 0, 1.475, 2.685, 3.5, 4.0, 5.0 and
                            // 6.14.
                            float width = 0;
                            foreach (System.Collections.Generic.KeyValuePair<float, string> nullablePair in aSortedList2)
                            {
                                // The value was built as "name_width", so element 0 is the label
                                // name and element 1 its width.
                                string[] arrayData = nullablePair.Value.Split(new Char[] { '_' });
                                width =  float.Parse(arrayData[1]);
                                // The map key drops the label's first three characters so that
                                // detail textboxes and lines can find it by their own suffix.
                                aDespAryLbl.Add(arrayData[0].Substring(3), left.ToString() + "_" + width.ToString());
                                // The label is looked up by name in this section and moved to the
                                // running left.
                                sec.Controls[arrayData[0]].Left = left;
                                left = left + float.Parse(arrayData[1]);
                                // After each column is placed, every line in the section whose
                                // suffix names a placed column is moved to that column's right
                                // edge.
                                foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<ARControl>())
                                {
                                    GrapeCity.ActiveReports.SectionReportModel.Line LineControl = aControl as GrapeCity.ActiveReports.SectionReportModel.Line;
                                    if ((LineControl != null) && (aDespAryLbl.ContainsKey(LineControl.Name.Substring(3))))
                                    {
                                        var vv = aDespAryLbl[LineControl.Name.Substring(3)].Split(new Char[] { '_' });
                                        LineControl.X1 = float.Parse(vv[0]) + float.Parse(vv[1]);
                                        LineControl.X2 = LineControl.X1;
                                    }
                                }
                            }
                        }

                        // 消費税なし表示選択時の処理
                        if (Prefix == "A" && ReportModel.ShowQuoteWithoutTax_IsChecked)
                        {
                            // For Prefix A with the untaxed-quote option, rows whose
                            // c_tax_classification text equals the Untaxed enum value show their
                            // subtotal as tax-exclusive.
                            if (TargetRow.Table.Columns.Contains("c_tax_classification"))
                            {
                                if (TargetRow["c_tax_classification"].ToString() == ((int)TaxClassification.Untaxed).ToString()) // 消費税無し
                                {
                                    var control = sec.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>();

                                    // 小計テキストを「（税抜）」に変更
                                    var lblSubTotal = control.Where(x => x.Name == "lblTaxInfo").FirstOrDefault();
                                    if (lblSubTotal != null)
                                    {
                                        var label = lblSubTotal as GrapeCity.ActiveReports.SectionReportModel.Label;
                                        if (label != null)
                                        {
                                            label.Text = "(税抜)";
                                        }
                                    }

                                    // 小計金額を税抜金額に変更
                                    var txtEstimatedAmount = control.Where(x => x.Name == "txtEstimatedAmount").FirstOrDefault();
                                    if (txtEstimatedAmount != null)
                                    {
                                        var text = txtEstimatedAmount as GrapeCity.ActiveReports.SectionReportModel.TextBox;
                                        if (text != null)
                                        {
                                            // The amount box is rebound to total_amount so it
                                            // shows the amount before tax.
                                            text.DataField = "total_amount";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                // Non-footer sections skip this block and reach the else below, which fills
                // own-company data. The try covers all footer changes, so an error skips the rest
                // of that footer's adjustments but not other sections.
                if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.GroupFooter)
                {
                    //詳細のGroupFooter
                    try
                    {
                        // H/N footers take one detail row height and F/L footers 0.8; other
                        // prefixes keep the designed height.
                        if (Prefix == "H" || Prefix == "N")
                        {
                            sec.Height = LC_DETAILS_HEIGHT;
                        }
                        else if (Prefix == "F" || Prefix == "L")
                        {
                            sec.Height = 0.8F;
                        }

                        foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<ARControl>())
                        {
                            // Prefixes in the first group shift their total rows to the computed
                            // columns; H and N align footer cells to header columns instead.
                            if (Prefix == "A" || Prefix == "B" || Prefix == "C" || Prefix == "D" || Prefix == "I" || Prefix == "J" || Prefix == "F" || Prefix == "L" || Prefix == "O")
                            {
                                if (aControl is GrapeCity.ActiveReports.SectionReportModel.Line)
                                {
                                    //フッターの線
                                    GrapeCity.ActiveReports.SectionReportModel.Line LineControl = (GrapeCity.ActiveReports.SectionReportModel.Line)aControl;
                                    switch (aControl.Name)
                                    {
                                        case "LineTop":
                                        case "LineTop2":

                                            // Top rules span the full detail width along the
                                            // footer's top edge.
                                            LineControl.X1 = 0;
                                            LineControl.X2 = DetailWidth;
                                            LineControl.Y1 = 0F;
                                            LineControl.Y2 = LineControl.Y1;
                                            // 特定の帳票は罫線の色を変更する
                                            if (resourceType == "C_3" || Prefix == "F")
                                            {
                                                // C_3 layouts and Prefix F use the same blue as
                                                // their detail lines.
                                                LineControl.LineColor = System.Drawing.Color.FromArgb(0x5b, 0x9b, 0xd5);
                                            }

                                            break;
                                        default:
                                            // 領収書はずらさない
                                            if (diffPosition != -1)
                                            {
                                                // Vertical lines (X1 equals X2) move to the value
                                                // column and start 0.009 higher; horizontal lines
                                                // span guide plus value. C_2 and C_3 keep their
                                                // designed footer.
                                                if (resourceType != "C_3" && resourceType != "C_2")
                                                {
                                                    if (LineControl.X1 == LineControl.X2)
                                                    {
                                                        aControl.Left = totalValuePos;
                                                        LineControl.Y1 = LineControl.Y1 - 0.009f;
                                                    }
                                                    else
                                                    {
                                                        // For example, V_1 without bill detail puts the line
                                                        // at 4 with width 1 + 1.14 = 2.14.
                                                        aControl.Left = diffPosition;
                                                        aControl.Width = totalGuidWidth + totalValueWidth;
                                                    }
                                                }
                                            }

                                            break;
                                    }
                                }
                                else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                                {
                                    Label LabelControl = (Label)aControl;
                                    // Footer labels get padding of 2 on three sides and 1 at the
                                    // bottom.
                                    LabelControl.Padding = new GrapeCity.ActiveReports.PaddingEx(LC_CELL_PADDING, LC_CELL_PADDING, LC_CELL_PADDING, LC_CELL_PADDING / 2);

                                    // 領収書はずらさない
                                    if (resourceType != "C_3" && resourceType != "C_2" && LabelControl.Text.Length >= 3 && LabelControl.Text.Substring(0, 3) != "振込先" && diffPosition != -1)
                                    {
                                        // Labels of three or more characters that do not start
                                        // with 振込先 move to the guide column; shorter labels and
                                        // transfer labels stay put.
                                        LabelControl.Left = diffPosition;
                                        LabelControl.Width = totalGuidWidth;
                                    }
                                }
                                else if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                                {
                                    TextBox TextControl = (TextBox)aControl;
                                    TextControl.Padding = new GrapeCity.ActiveReports.PaddingEx(LC_CELL_PADDING, LC_CELL_PADDING, LC_CELL_PADDING, LC_CELL_PADDING / 2);

                                    // 領収書はずらさない
                                    // 給与明細書はずらさない
                                    if (!(Prefix == "F" || Prefix == "L") && resourceType != "C_3" && resourceType != "C_2" && TextControl.Text.Length >= 3 && TextControl.Text.Substring(0, 3) != "振込先" && diffPosition != -1)
                                    {
                                        // Footer values move to the value column, for example Left
                                        // 5 and Width 1.14 for V_1. F and L footers keep their
                                        // positions.
                                        TextControl.Left = totalValuePos;
                                        TextControl.Width = totalValueWidth;
                                    }
                                }
                                else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Shape)
                                {
                                    // 見積帳票用のシェイプは見積鏡納品書枠用
                                    Shape ShapeControl = aControl as Shape;
                                    if (ShapeControl != null)
                                    {
                                        if (ShapeControl.Name == "LineTop2")
                                        {
                                            // LineTop2 shapes become a 0.009-high bar across the
                                            // whole width at the footer's top.
                                            ShapeControl.Left = 0;
                                            ShapeControl.Top = 0;
                                            ShapeControl.Width = DetailWidth;
                                            ShapeControl.Height = 0.009F;
                                            // 特定の帳票は罫線の色を変更する
                                            if (resourceType == "C_3" || Prefix == "F")
                                            {
                                                ShapeControl.LineColor = System.Drawing.Color.FromArgb(0x5b, 0x9b, 0xd5);
                                            }
                                        }
                                        else if (ShapeControl.Name == "LineDummy")
                                        {
                                            // LineDummy keeps a fixed top of 0.01 and is excluded
                                            // from the 0.009 lift below.
                                            ShapeControl.Top = 0.01F;
                                        }
                                        else
                                        {
                                            // 領収書はずらさない
                                            if (diffPosition != -1)
                                            {
                                                if (resourceType != "C_3" && resourceType != "C_2")
                                                {
                                                    // Other frames span the total row and grow 0.009
                                                    // taller, so together with the lift they keep their
                                                    // bottom edge.
                                                    ShapeControl.Left = diffPosition;
                                                    ShapeControl.Width = totalGuidWidth + totalValueWidth;
                                                    ShapeControl.Height = ShapeControl.Height +0.009F;
                                                }
                                            }
                                        }

                                        if (ShapeControl.Name != "LineDummy")
                                        {
                                            // Every shape but LineDummy is raised by 0.009 to
                                            // overlap the rule above it.
                                            ShapeControl.Top =ShapeControl.Top - 0.009F;
                                        }
                                    }
                                }
                            }
                            else if (Prefix == "H" || Prefix == "N")
                            {
                                if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                                {
                                    // 数量請求書の場合「合計」とか横ひなの金額詰める
                                    TextBox TextControl = (TextBox)aControl;
                                    // H/N footer values sit in the vertical middle and copy their
                                    // header column's position when their name suffix matches a
                                    // packed column.
                                    TextControl.VerticalAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Middle;
                                    if (aDespAryLbl.ContainsKey(TextControl.Name.Substring(3)))
                                    {
                                        var vv = aDespAryLbl[TextControl.Name.Substring(3)].Split(new Char[] { '_' });
                                        TextControl.Left = float.Parse(vv[0]);
                                        TextControl.Width = float.Parse(vv[1]);
                                    }
                                    else if(TextControl.Name == "txtTotalGuid")
                                    {
                                        // txtTotalGuid spans from the left edge across the
                                        // supplier code and name widths gathered in the detail
                                        // pass.
                                        TextControl.Left = 0;
                                        TextControl.Width = totalGuidWidth;
                                    }
                                }
                                else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Line)
                                {
                                    GrapeCity.ActiveReports.SectionReportModel.Line LineControl = (GrapeCity.ActiveReports.SectionReportModel.Line)aControl;
                                    if (aDespAryLbl.ContainsKey(LineControl.Name.Substring(3)))
                                    {
                                        var vv = aDespAryLbl[LineControl.Name.Substring(3)].Split(new Char[] { '_' });
                                        // H/N footer column lines move to their column's right
                                        // edge and end 0.009 higher.
                                        LineControl.X1 = float.Parse(vv[0]) + float.Parse(vv[1]);
                                        LineControl.X2 = LineControl.X1;
                                        LineControl.Y2 = LineControl.Y2 - 0.009F;
                                    }
                                }
                                else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Shape)
                                {
                                    GrapeCity.ActiveReports.SectionReportModel.Shape ShapeControl = aControl as Shape;
                                    if (ShapeControl != null)
                                    {
                                        ShapeControl.Top = ShapeControl.Top - 0.009F;
                                        // H/N footer shapes always take the portrait width,
                                        // whatever the page orientation.
                                        ShapeControl.Width = LC_DETAILS_WIDTH_V;
                                    }
                                }
                            }

                            // 入金履歴 調整金詳細 入金額を表示する
                            if (Prefix == "C" )
                            {
                                // When deposit amounts are shown, the allocation rows and their
                                // lines are made visible for Prefix C footers.
                                if (ReportModel.ShowDepositAmount_IsChecked)
                                {
                                    if (aControl.Name.Contains("Line6") || aControl.Name.Contains("Line7") || aControl.Name.Contains("Label7") || aControl.Name.Contains("total_allocations_amount_text") || aControl.Name.Contains("total_allocations_amount") || aControl.Name.Contains("Line10"))
                                    {
                                        aControl.Visible = true;
                                    }

                                    if(resourceType == "C_3")
                                    {
                                        if (aControl.Name.Contains("total_allocations_amount_text") || aControl.Name.Contains("total_allocations_amount"))
                                        {
                                            // On C_3 the allocation amount rows and Line6 move to
                                            // fixed tops below the tax rows.
                                            aControl.Top = 0.74F;
                                        }
                                    }

                                    if(resourceType == "C_3" && aControl.Name.Contains("Line6") )
                                    {
                                        aControl.Top =  0.969F;
                                    }
                                    if(resourceType=="C_3" && aControl.Name.Contains("Line3") || aControl.Name.Contains("Line4"))
                                    {
                                        aControl.Height = aControl.Height + 0.229F;
                                    }
                                    // On C_2 Shape3 grows by 0.229 to fit the extra row.
                                    if(resourceType == "C_2" && aControl.Name.Contains("Shape3"))
                                    {
                                        aControl.Height = aControl.Height + 0.229F;
                                    }
                                }
                            }

                            // 軽減税率・標準税率の金額がない場合は欄を詰める
                            if (resourceType == "C_2" || resourceType == "C_3")
                            {
                                // Compares the row values as text, so only an exact "0" counts as
                                // empty. Values like "0.00" or DBNull keep the reduced-rate rows.
                                if(TargetRow["reduction_total_amount"].ToString() == "0" && TargetRow["reduction_tax_amount"].ToString() == "0")
                                {
                                    if (aControl.Name.Contains("reduction_total_amount_text") || aControl.Name.Contains("reduction_total_amount") || aControl.Name.Contains("reduction_tax_amount_text") || aControl.Name.Contains("reduction_tax_amount")|| aControl.Name.Contains("reduction_label"))
                                    {
                                        // Hidden reduced-rate controls also drop to zero height so
                                        // they take no space.
                                        aControl.Height = 0F;
                                        aControl.Visible = false;
                                    }
                                    if (aControl.Name.Contains("standard_total_amount_text") || aControl.Name.Contains("standard_total_amount") || aControl.Name.Contains("standard_tax_amount_text") || aControl.Name.Contains("standard_tax_amount") || aControl.Name.Contains("total_allocations_amount_text") || aControl.Name.Contains("total_allocations_amount") )
                                    {
                                        // The rows below move up one step of 0.229 to close the
                                        // gap.
                                        aControl.Top = aControl.Top -0.229F;
                                    }
                                    if (resourceType == "C_3" && aControl.Name.Contains("Line6"))
                                    {
                                        aControl.Top = aControl.Top - 0.229F;
                                    }
                                    if (resourceType == "C_3" )
                                    {
                                        if (aControl.Name.Contains("Line3") || aControl.Name.Contains("Line4") || aControl.Name.Contains("Line7") || aControl.Name.Contains("Shape3") || aControl.Name.Contains("Shape4"))
                                        {
                                            // C_3 frames and lines shrink by the same 0.229 so
                                            // their bottoms follow the moved rows.
                                            aControl.Height = aControl.Height - 0.229F;
                                        }
                                    }
                                    if (resourceType == "C_2" )
                                    {
                                        if (aControl.Name.Contains("Line3") || aControl.Name.Contains("Shape3") || aControl.Name.Contains("Shape4"))
                                        {
                                            aControl.Height = aControl.Height - 0.229F;
                                        }
                                    }
                                }
                                else if(TargetRow["standard_total_amount"].ToString() == "0" && TargetRow["standard_tax_amount"].ToString() == "0")
                                {
                                    // When the standard-rate amounts are "0" instead, those rows
                                    // are hidden and only the allocation rows below them move up.
                                    if(aControl.Name.Contains("standard_total_amount_text") || aControl.Name.Contains("standard_total_amount") || aControl.Name.Contains("standard_tax_amount_text") || aControl.Name.Contains("standard_tax_amount"))
                                    {
                                        aControl.Height = 0F;
                                        aControl.Visible = false;
                                    }
                                    if (aControl.Name.Contains("total_allocations_amount_text") || aControl.Name.Contains("total_allocations_amount"))
                                    {
                                        aControl.Top = aControl.Top - 0.229F;
                                    }
                                    if (resourceType == "C_3" && aControl.Name.Contains("Line6"))
                                    {
                                        aControl.Top = aControl.Top - 0.229F;
                                    }
                                    if (resourceType == "C_3" )
                                    {
                                        if (aControl.Name.Contains("Line3") || aControl.Name.Contains("Line4") || aControl.Name.Contains("Line7") || aControl.Name.Contains("Shape3") || aControl.Name.Contains("Shape4"))
                                        {
                                            aControl.Height = aControl.Height - 0.229F;
                                        }
                                    }
                                    if (resourceType == "C_2")
                                    {
                                        if (aControl.Name.Contains("Line3") || aControl.Name.Contains("Shape3") || aControl.Name.Contains("Shape4"))
                                        {
                                            aControl.Height = aControl.Height - 0.229F;
                                        }
                                    }
                                }
                            }
                        }

                        // 消費税なし表示選択時の処理
                        if (Prefix == "A" && ReportModel.ShowQuoteWithoutTax_IsChecked)
                        {
                            // The untaxed-quote option also changes the footer for rows classed as
                            // Untaxed: the subtotal label becomes 【合計】.
                            if (TargetRow.Table.Columns.Contains("c_tax_classification"))
                            {
                                if (TargetRow["c_tax_classification"].ToString() == ((int)TaxClassification.Untaxed).ToString()) // 消費税無し
                                {
                                    var control = sec.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>();

                                    // 合計の左の小計テキストを「【合計】」に変更
                                    var lblTotalText = control.Where(x => x.Name == "lblSubTotal").FirstOrDefault();
                                    if (lblTotalText != null)
                                    {
                                        var label = lblTotalText as GrapeCity.ActiveReports.SectionReportModel.Label;
                                        if (label != null)
                                        {
                                            label.Text = "【合計】";
                                        }
                                    }

                                    var inName = new string[] { "lblTaxTotal", "txtTaxTotal", "lblTotal", "txtTotal", "lineTax1", "lineTax2", "lineTax3", "shapeTax" };
                                    var removeItems = control.Where(x => inName.Contains(x.Name));
                                    foreach(var item in removeItems)
                                    {
                                        // Tax and tax-included totals, with their lines and frame,
                                        // are hidden rather than removed, so the layout keeps its
                                        // spacing.
                                        item.Visible = false;
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // Only the message is written to the console, and processing continues
                        // with the next steps for this section.
                        Console.WriteLine(ex.Message);
                    }
                }
                else
                {
                    // それ以外の場合は自社情報を変更する
                    _setMyCompanyInfo(sec);

                }

                // Prefix C sections, footers included, get their title and caption text changed by
                // _setProjectTitle.
                if (Prefix == "C")
                {
                    // 見積用の項目に変更
                    _setProjectTitle(sec, resourceType);
                }
                if (Prefix == "D")
                {
                    // 精算書項目にシステム名を差し込む
                    var CostName = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting.cost_tab_name3;
                    foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<ARControl>())
                    {
                        if (aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Label LabelControl = (GrapeCity.ActiveReports.SectionReportModel.Label)aControl;
                            if (aControl.DataField == "その他経費書")
                            {
                                // The label text gets 書 appended unless the setting already ends
                                // with it, so a name X becomes X書.
                                LabelControl.Text = CostName.EndsWith("書") ? CostName : CostName + "書";
                            }
                        }
                    }
                }
            }
            // Labelの設置が終わった時点でまとめて書く
            if (aSortedList.Count > 0)
            {
                // Stacks the header items in their sorted vertical order inside the section chosen
                // earlier.
                GrapeCity.ActiveReports.SectionReportModel.Section DespSection = Report.Sections[headerSectionName];
                float wkTop = 0;
                foreach (System.Collections.Generic.KeyValuePair<float, string> nullablePair in aSortedList)
                {
                    // The stack starts at the Top of the first item. Each visible item then pushes
                    // the next one down, while hidden items take no space.
                    if (wkTop == 0)
                    {
                        wkTop = nullablePair.Key;
                    }

                    // Label and value share a row. Every label name in the list needs a matching
                    // txh control.
                    DespSection.Controls["lbh" + nullablePair.Value].Top = wkTop;
                    DespSection.Controls["txh" + nullablePair.Value].Top = wkTop;
                    if (DespSection.Controls["lbh" + nullablePair.Value].Visible)
                    {
                        if (nullablePair.Value != LC_LBLNAME_DELVADDR)
                        {
                            // Example: tops 0.5, 0.8 and 1.1 with the middle item hidden become
                            // 0.5, 0.75 and 0.75.
                            wkTop += 0.25f;
                        }
                        else
                        {
                            // The delivery address takes its 0.32 row plus 0.01 before the next
                            // item.
                            wkTop += LC_DETAILS_HEIGHT + 0.01f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ヘッダー項目の表示非表示制御（非表示の場合は領域項目を詰める）
        /// </summary>
        /// <param name="section_name"></param>
        private void _headerInfoDispSw(String section_name)
        {
            // Hides header pairs for options the user turned off. The final stacking loop then
            // closes the gaps.
            var DespSection = Report.Sections[section_name];

            // Each toggle has its own empty catch, so a layout lacking one control pair still gets
            // the other toggles.
            try
            {
                if (!ReportModel.ShowInCharge_IsChecked)
                {
                    DespSection.Controls["lbhSupplierStaffs"].Visible = false;
                    DespSection.Controls["txhSupplierStaffs"].Visible = false;
                }
            }
            catch { }
            try
            {
                if (!ReportModel.ShowExpirationDate_IsChecked)
                {
                    DespSection.Controls["lbhExpirationDate"].Visible = false;
                    DespSection.Controls["txhExpirationDate"].Visible = false;
                }
            }
            catch { }
            try
            {
                if (!ReportModel.ShowDeliveryDate_IsChecked)
                {
                    DespSection.Controls["lbhDeliveryDate"].Visible = false;
                    DespSection.Controls["txhDeliveryDate"].Visible = false;
                }
            }
            catch { }
            try
            {
                if (!ReportModel.ShowBillingExpectedDate_IsChecked)
                {
                    DespSection.Controls["lbhBillingDate"].Visible = false;
                    DespSection.Controls["txhBillingDate"].Visible = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// 見積用項目に変更します。
        /// </summary>
        /// <param name="section">セクション</param>
        private void _setProjectTitle(GrapeCity.ActiveReports.SectionReportModel.Section section, String reportType="C_2")
        {
            // Replaces title and caption text on C_2 and C_3 layouts according to the
            // construction-completion and receipt options.
            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in section.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
            {
                // データフィールドとの設定がnullの場合
                if (aControl.DataField == null)
                    continue;

                // On C_2 the project title textbox reads 工事完了報告書 when the completion option is
                // set, and 納品書 otherwise.
                if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox && aControl.DataField == "project_title" && reportType == "C_2")
                {
                    ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Text = ReportModel.ShowCompleteConstruction_IsChecked ? "工事完了報告書" : "納品書";
                }
                else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                {
                    // On C_3 a label bound to project_title reads 領収書 only when the receipt option
                    // is set.
                    if (aControl.DataField == "project_title" && reportType == "C_3" && ReportModel.ShowReceipt_IsChecked)
                    {
                        ((GrapeCity.ActiveReports.SectionReportModel.Label)aControl).Text = "領収書";
                    }
                    if (aControl.DataField == "lbl_slip_date" && reportType == "C_2")
                    {
                        ((GrapeCity.ActiveReports.SectionReportModel.Label)aControl).Text = ReportModel.ShowCompleteConstruction_IsChecked ? "完了日" : "納品日";
                    }
                    else if (aControl.DataField == "lbl_caption")
                    {
                        // The caption sentence follows the same options as the title, so a C_2
                        // completion report and a C_3 receipt read consistently.
                        if (reportType == "C_2")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.Label)aControl).Text = ReportModel.ShowCompleteConstruction_IsChecked ? "下記の通り工事完了いたしました" : "下記の通り納品いたしました";
                        }
                        if (reportType == "C_3" && ReportModel.ShowReceipt_IsChecked)
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.Label)aControl).Text = "下記の通り領収いたしました";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 会社印刷フラグ取得
        /// </summary>
        /// <returns></returns>
        private List<int> setCompanyPrintFlagList()
        {
            // Builds the ordered list of own-company items enabled for printing, using fixed
            // numbers 1 to 12.
            var flagList = new List<int>();
            // The order here decides slot order. For example, if only the invoice number and
            // postal code flags are 1, the list is [2, 3], so detail1 shows the invoice number and
            // detail2 the postal code.
            if (Company.print_representative_name_flag == 1)
            {
                flagList.Add(1);
            }
            if (Company.print_invoice_number_flag == 1)
            {
                flagList.Add(2);
            }
            if (Company.print_postal_code_flag == 1)
            {
                flagList.Add(3);
            }
            if (Company.print_address1_flag == 1)
            {
                flagList.Add(4);
            }
            if (Company.print_address2_flag == 1)
            {
                flagList.Add(5);
            }
            if (Company.print_tel_fax_flag == 1)
            {
                flagList.Add(6);
            }
            if (Company.print_own_companies_info1_flag == 1)
            {
                flagList.Add(7);
            }
            if (Company.print_own_companies_info2_flag == 1)
            {
                flagList.Add(8);
            }
            if (Company.print_own_companies_info3_flag == 1)
            {
                flagList.Add(9);
            }
            if (Company.print_own_companies_info4_flag == 1)
            {
                flagList.Add(10);
            }
            if (Company.print_own_companies_info5_flag == 1)
            {
                flagList.Add(11);
            }
            if (Company.print_own_companies_info6_flag == 1)
            {
                flagList.Add(12);
            }
            // Flags other than 1 leave the list shorter, and the unused detail slots are printed
            // empty.
            return flagList;
        }

        /// <summary>
        /// 自社情報印刷項目を判別して値を取得
        /// </summary>
        /// <param name="flagNo"></param>
        private string getCompanyPrintData(int flagNo)
        {
            // Maps one item number to its display text; numbers outside 1 to 12 return an empty
            // string.
            var ret = string.Empty;
            switch (flagNo)
            {
                case 1:
                    ret = Company.representative_name;
                    break;
                case 2:
                    ret = Company.invoice_number;
                    break;
                case 3:
                    var postal_code = string.Empty;
                    if (!string.IsNullOrEmpty(Company?.postal_code))
                    {
                        // The postal code gets the 〒 mark only when present, so an empty code
                        // prints nothing.
                        postal_code = "〒" + Company.postal_code;
                    }
                    ret = postal_code;
                    break;
                case 4:
                    ret = Company.prefectures_name + Company.address_1;
                    break;
                case 5:
                    ret = Company.address_2;
                    break;
                case 6:
                    var tell_number = string.Empty;
                    if (!string.IsNullOrEmpty(Company?.tell_number))
                    {
                        tell_number = "電話番号：" + Company.tell_number;
                    }
                    var fax_number = string.Empty;
                    if (!string.IsNullOrEmpty(Company?.fax_number))
                    {
                        fax_number = "FAX番号：" + Company.fax_number;
                    }
                    // The phone and fax parts are joined with one space even when one or both are
                    // empty, so with neither set the result is a single space.
                    ret = tell_number + " " + fax_number;
                    break;
                case 7:
                    ret = Company.own_companies_info_1;
                    break;
                case 8:
                    ret = Company.own_companies_info_2;
                    break;
                case 9:
                    ret = Company.own_companies_info_3;
                    break;
                case 10:
                    ret = Company.own_companies_info_4;
                    break;
                case 11:
                    ret = Company.own_companies_info_5;
                    break;
                case 12:
                    ret = Company.own_companies_info_6;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 自社情報を変更します。
        /// </summary>
        /// <param name="section">セクション</param>
        private void _setMyCompanyInfo(GrapeCity.ActiveReports.SectionReportModel.Section section)
        {
            // 自社印刷フラグ設定リスト
            var company_print_flag = this.setCompanyPrintFlagList();

            // 自社情報ビューのフィールド一覧
            var fieldMap = typeof(m_own_companies).GetProperties().Select(s => s.Name);
            
            // 社印の位置計算に必要な変数
            float company_name_1_width = 0f;
            // Horizontal position and width of the company name box, recorded when company_name_1
            // is filled and used later for the seal position.
            float company_name_1_posX = 0f;
            // Font size taken from the company_name_1 box. It stays 0 when no such box comes
            // before the seal picture.
            float company_name_2_font_size = 0f;

            // Controls are filled in enumeration order, so the company name box must come before
            // the seal picture for the seal to be placed beside it.
            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in section.Controls.Cast<ARControl>())
            {
                if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox TextControl = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // Controls without a DataField are left unchanged.
                    if (aControl.DataField != null)
                    {
                        // ユーザーが自由に印刷項目を登録することが出来、印刷順に1～をでフラグ並び立っている
                        if (aControl.DataField.Contains("detail"))
                        {
                            // 1始まりの数ではないものが紛れ込んでいないかチェック
                            int cnt = 0;
                            // Takes the digits at the end of the DataField. A name with no digits
                            // parses as empty, fails, and the control is skipped entirely.
                            if (!int.TryParse(new string(aControl.DataField.Reverse().TakeWhile(c => char.IsDigit(c)).Reverse().ToArray()), out cnt))
                            {
                                continue;
                            }
                            // The whole trailing number, counted from 1, picks the print flag slot,
                            // so detail10 to detail12 read the tenth to twelfth slots.
                            int flag_no = cnt - 1;
                            string CompanyData = "";
                            // When fewer items are enabled than the slot number, the slot is set
                            // to an empty string, so unused slots print blank.
                            if (company_print_flag.Count() >= flag_no + 1)
                            {
                                CompanyData = getCompanyPrintData(company_print_flag[flag_no]);
                            }
                            TextControl.Value = CompanyData;
                        }
                        if (aControl.DataField == "company_name_2")
                        {
                            // The second company name prints only when no logo image is
                            // registered; with a logo the box is hidden.
                            if(Company.logo_image_image == null)
                            {
                                TextControl.Value = Company.company_name_2;
                            }
                            else
                            {
                                // 帳票に株式会社印刷の印がついているのにロゴも会社名印も登録しているときは印刷しない
                                aControl.Visible = false;
                            }
                        }
                        if (aControl.DataField == "自社住所")
                        {
                            // 郵便番号をつける
                            if (Company.print_representative_name_flag == 1)
                            {
                                // When print_representative_name_flag is 1 the address gets 〒 and
                                // the postal code in front; otherwise it has just prefecture and
                                // address lines.
                                TextControl.Value = string.Format("{0}{1} {2} {3} {4}", "〒", Company.postal_code, Company.prefectures_name, Company.address_1, Company.address_2);
                            }
                            else
                            {
                                TextControl.Value = string.Format("{0} {1} {2}", Company.prefectures_name, Company.address_1, Company.address_2);
                            }
                        }
                        else if (aControl.DataField == "自社住所1")
                        {
                            // 郵便番号をつける
                            if (Company.print_representative_name_flag == 1)
                            {
                                var data = string.Format("{0}{1} {2} {3}", "〒", Company.postal_code, Company.prefectures_name, Company.address_1);
                                // Only horizontal layouts other than H_H cut at 25 characters, and
                                // only vertical layouts other than V_H cut at 23.
                                if (DetailTypeName.Substring(0, 2) == "H_" && DetailTypeName != "H_H")
                                {
                                    addLength = 25;
                                }
                                if (DetailTypeName.Substring(0, 2) == "V_" && DetailTypeName != "V_H")
                                {
                                    this.addLength = 23;
                                }

                                // Example: a 30-character line on H_1 keeps the first 25
                                // characters here and saves the last 5 in add2 for 自社住所2.
                                if (data.Length > addLength && addLength != 0)
                                { 
                                    add2 = data.Substring(addLength);
                                    data = data.Substring(0, addLength);
                                }


                                TextControl.Value = data;
                            }
                            else
                            {
                                TextControl.Value = Company.prefectures_name + Company.address_1;
                            }
                        }
                        else if (aControl.DataField == "自社住所2")
                        {
                            TextControl.Value = string.Format("{0} {1}", add2, Company.address_2 ?? "");
                        }
                        else if (aControl.DataField == "自社名")
                        {
                            TextControl.Value = Company.company_name_1;
                        }
                        else if (aControl.DataField == "company_name_1")
                        {
                            // 社印の位置計算に使用する
                            TextControl.Value = Company.company_name_1;
                            // Records width, X position and font size of the company name box for
                            // the seal calculation.
                            company_name_1_width = TextControl.Width;
                            company_name_1_posX = TextControl.Location.X;
                            company_name_2_font_size = TextControl.Font.Size;
                        }
                        else if (aControl.DataField == "自社電話番号")
                        {
                            // Phone and fax get a TEL: or FAX: label, and a null value prints
                            // nothing.
                            TextControl.Value = Company.tell_number == null ? string.Empty : string.Format("{0}{1}", "TEL:", Company.tell_number);
                        }
                        else if (aControl.DataField == "自社FAX番号")
                        {
                            TextControl.Value = Company.fax_number == null ? string.Empty : string.Format("{0}{1}", "FAX:", Company.fax_number);
                        }
                        else if (aControl.DataField == "postal_code")
                        {
                            // When print_representative_name_flag is 1 this box shows the
                            // representative's name instead of the postal code.
                            if (Company.print_representative_name_flag == 1)
                            {
                                TextControl.Value = string.Format("{0}", Company.representative_name);
                            }
                            else
                            {
                                TextControl.Value = string.Format("{0}{1}", "〒", Company.postal_code);
                            }
                        }
                        else if (aControl.DataField == "自社郵便番号")
                        {
                            // 代表者名の場合
                            if (Company.print_representative_name_flag == 1)
                            {
                                TextControl.Value = string.Format("{0}", Company.representative_name);
                            }
                            else
                            {
                                TextControl.Value = string.Format("{0}{1}", "〒", Company.postal_code);
                            }
                        }
                        // 自社情報データに含まれる情報
                        else if (fieldMap.Contains(aControl.DataField))
                        {
                            // Any other DataField that matches an m_own_companies property name is
                            // filled by reflection with that property's value.
                            TextControl.Value = string.Format("{0}", Company.GetType().GetProperty(aControl.DataField).GetValue(Company));
                        }
                        // A control tagged InvoiceNumberLabel is hidden when the company has no
                        // invoice number.
                        if ((String)aControl.Tag == "InvoiceNumberLabel" && string.IsNullOrEmpty(Company.invoice_number))
                        {
                            aControl.Visible = false;
                        }
                    }
                }
                else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Picture)
                {
                    GrapeCity.ActiveReports.SectionReportModel.Picture PictureControl = (GrapeCity.ActiveReports.SectionReportModel.Picture)aControl;

                    if (aControl.DataField == "logo_image_image")
                    {
                        if (Company.logo_image_image != null)
                        {
                            // The logo is drawn from a new Bitmap built from the stored image;
                            // without a stored image the picture keeps its designed content.
                            PictureControl.Image = new System.Drawing.Bitmap(Company.logo_image_image);
                        }
                    }
                    // 社判
                    else if (aControl.DataField == "company_seal_image_image" && ReportModel.ShowPrintSeal_IsChecked)
                    {
                        if (this.Company.company_seal_image_image != null)
                        {
                            // The seal prints only when the print-seal option is set and a seal
                            // image exists.
                            PictureControl.Image = new System.Drawing.Bitmap(Company.company_seal_image_image);

                            // ポイントをインチに換算した半角１文字分の幅
                            float charSize = (1f / 144f) * company_name_2_font_size;
                            // 会社名の文字数を取得
                            int position = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(Company.company_name_1);
                            // 社印の開始位置を計算
                            float setPoint = company_name_1_posX + position * charSize - charSize;

                            // The seal starts at the name's X position plus one half-width
                            // character per Shift_JIS byte, minus one character. Example: 14 pt
                            // gives 14/144 ≈ 0.0972 inch; 5 full-width characters are 10 bytes, so
                            // the offset is 0.972 − 0.097 ≈ 0.875.
                            float MaxSize = company_name_1_posX + company_name_1_width- PictureControl.Width;
                            // The seal is never placed past the right edge of the name box minus
                            // the picture width.
                            if (MaxSize <= setPoint)
                            {
                                // 会社名が大きい場合は、会社名に接するようにして妥協してもらいましょうよ。
                                setPoint = MaxSize;
                            }

                            // 社印の開始位置をあてる
                            float width = PictureControl.Location.Y;
                            // Only the X coordinate changes; the seal keeps its designed Y.
                            PictureControl.Location = new System.Drawing.PointF(setPoint, width);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 合計ページ作成時のページ位置調整
        /// </summary>
        private void _setIndexPage()
        {
            // Total-only pages use a bottom margin equal to the top margin.
            Report.PageSettings.Margins.Bottom = Report.PageSettings.Margins.Top;

            // Gives detail, GroupHeader2 and footer rows fixed heights and middle alignment.
            // GroupHeader1 is left as designed.
            foreach (GrapeCity.ActiveReports.SectionReportModel.Section sec in Report.Sections.Cast<GrapeCity.ActiveReports.SectionReportModel.Section>())
            {
                if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.Detail)
                {
                    foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                    {
                        if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox TextControl = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                            TextControl.Padding = new GrapeCity.ActiveReports.PaddingEx(LC_CELL_PADDING, LC_CELL_PADDING, LC_CELL_PADDING, LC_CELL_PADDING / 2);
                            TextControl.VerticalAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Middle;
                            // Detail textboxes and shapes take the 0.25 header height; lines are
                            // anchored to the bottom to follow it.
                            TextControl.Height = LC_GROUPH_HEIGHT2;
                        }
                        else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Line)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Line LineControl = (GrapeCity.ActiveReports.SectionReportModel.Line)aControl;
                            LineControl.AnchorBottom = true;
                        }
                        else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Shape)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Shape ShapeControl = (GrapeCity.ActiveReports.SectionReportModel.Shape)aControl;
                            ShapeControl.Height = LC_GROUPH_HEIGHT2;
                        }
                    }
                }

                if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.GroupHeader)
                {
                    //ヘッダー
                    if (sec.Name == "GroupHeader1")
                    {
                    }
                    else if (sec.Name == "GroupHeader2")
                    {
                        foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                        {
                            if (aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                            {
                                GrapeCity.ActiveReports.SectionReportModel.Label LabelControl = (GrapeCity.ActiveReports.SectionReportModel.Label)aControl;
                                LabelControl.VerticalAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Middle;
                                // Column header labels and shapes use LC_INDEXPAGE_HEIGHT, so
                                // header and detail rows match.
                                LabelControl.Height = LC_INDEXPAGE_HEIGHT;
                            }
                            else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Line)
                            {
                                GrapeCity.ActiveReports.SectionReportModel.Line LineControl = (GrapeCity.ActiveReports.SectionReportModel.Line)aControl;
                                LineControl.AnchorBottom = true;
                            }
                            else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Shape)
                            {
                                GrapeCity.ActiveReports.SectionReportModel.Shape ShapeControl = (GrapeCity.ActiveReports.SectionReportModel.Shape)aControl;
                                ShapeControl.Height = LC_INDEXPAGE_HEIGHT;
                            }
                        }
                    }
                    // The continue skips the footer check, which cannot match a group header
                    // anyway.
                    continue;
                }

                if (sec.Type == GrapeCity.ActiveReports.Document.Section.SectionType.GroupFooter)
                {
                    foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in sec.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                    {
                        if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox TextControl = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                            TextControl.Padding = new GrapeCity.ActiveReports.PaddingEx(LC_CELL_PADDING, LC_CELL_PADDING, LC_CELL_PADDING, LC_CELL_PADDING / 2);
                            TextControl.VerticalAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Middle;
                            // Footer textboxes and labels match the header row height and are
                            // centred vertically.
                            TextControl.Height = LC_INDEXPAGE_HEIGHT;
                        }
                        else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Label LabelControl = (GrapeCity.ActiveReports.SectionReportModel.Label)aControl;
                            LabelControl.VerticalAlignment = GrapeCity.ActiveReports.Drawing.VerticalTextAlignment.Middle;
                            LabelControl.Height = LC_INDEXPAGE_HEIGHT;
                        }
                        else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Line)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Line LineControl = (GrapeCity.ActiveReports.SectionReportModel.Line)aControl;
                            LineControl.AnchorBottom = true;
                        }
                        else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Shape)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Shape ShapeControl = (GrapeCity.ActiveReports.SectionReportModel.Shape)aControl;
                            ShapeControl.Height = LC_INDEXPAGE_HEIGHT;
                        }
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// 内訳明細の見出し列の幅を設定する
        /// </summary>
        /// <param name="LabelControl"></param>
        /// <param name="horizontalFlag"></param>
        private void _setUchiwakeColumnWidth(bool horizontalFlag, ref GrapeCity.ActiveReports.SectionReportModel.Label LabelControl)
        {
            // Sets breakdown column widths by full label name; labels not listed keep their
            // designed width.
            if (!horizontalFlag)
            {
                // The portrait widths add up to the portrait detail width:
                // 2.837+0.738+0.493+1.038+2.374 = 7.48.
                if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                {
                    LabelControl.Width = 2.837f;
                }
                if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                {
                    LabelControl.Width = 0.738f;
                }
                if (LabelControl.Name == LC_LBLNAME_UNIT)
                {
                    LabelControl.Width = 0.493f;
                }
                if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                {
                    LabelControl.Width = 1.038f;
                }
                if (LabelControl.Name == LC_LBLNAME_REMARK)
                {
                    LabelControl.Width = 2.374f;
                }
            }
            else
            {
                // The landscape widths add up to the landscape width: 5.581+0.738+0.493+1.038+3 =
                // 10.85.
                if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                {
                    LabelControl.Width = 5.581f;
                }
                if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                {
                    LabelControl.Width = 0.738f;
                }
                if (LabelControl.Name == LC_LBLNAME_UNIT)
                {
                    LabelControl.Width = 0.493f;
                }
                if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                {
                    LabelControl.Width = 1.038f;
                }
                if (LabelControl.Name == LC_LBLNAME_REMARK)
                {
                    LabelControl.Width = 3f;
                }
            }
        }

        /// <summary>
        /// 内訳明細の合計行の位置を設定する
        /// </summary>
        /// <param name="horizontalFlag"></param>
        /// <param name="totalGuidPos"></param>
        /// <param name="totalGuidWidth"></param>
        /// <param name="totalValuePos"></param>
        /// <param name="totalValueWidth"></param>
        private void _setUchiwakeTotalRowPosition(bool horizontalFlag, ref float totalGuidPos, ref float totalGuidWidth, ref float totalValuePos, ref float totalValueWidth)
        {
            // The positions follow the breakdown widths: the guide starts where product ends
            // (2.837), spans quantity plus unit (0.738+0.493 = 1.231), and the value starts at
            // 4.068 with the amount width.
            if (!horizontalFlag)
            {
                totalGuidPos = 2.837F;
                totalGuidWidth = 1.231F;
                totalValuePos = 4.068F;
                totalValueWidth = 1.038F;
            }
            else
            {
                // Landscape uses the same pattern: 5.581 + 1.231 = 6.812.
                totalGuidPos = 5.581F;
                totalGuidWidth = 1.231F;
                totalValuePos = 6.812F;
                totalValueWidth = 1.038F;
            }
        }

        /// <summary>
        /// 列ごとのHeaderLabelの幅を設定する
        /// </summary>
        /// <param name="pDetailTypeName"></param>
        /// <param name="LabelControl"></param>
        private void _setColumnWidth(string pDetailTypeName, ref GrapeCity.ActiveReports.SectionReportModel.Label LabelControl, Int32 print_setting)
        {
            // Sets each header label's width and heading tag for one detail layout. print_setting
            // 1 extends the h0 tag to more columns, so a heading row merges more cells.
            switch (pDetailTypeName)
            {
                // V_1 widths add up to 7.48: 1.475+1.21+0.815+0.5+1+1.14+1.34.
                case "V_1":
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 1.475F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.21F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRICE)
                    {
                        LabelControl.Width = 1F; // 単価
                    }
                    if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                    {
                        LabelControl.Width = 1.14F; // 金額
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 1.34F; // 備考
                    }

                    // By default the product is merged (h0) and the standard column ends the span
                    // (h1). With print_setting 1 every column up to the amount becomes h0.
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    if (print_setting == 1)
                    {
                        if (LabelControl.Name == LC_LBLNAME_STANDARD)           // 規格
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_QUANTITY)           // 数量
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_UNIT)               // 単位
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_PRICE)              // 単価
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_AMOUNT)              // 金額
                        {
                            LabelControl.Tag = "h0";
                        }
                    }
                    break;
                // V_2 widths add up to 7.48: 1.475+1.475+1.365+0.815+0.5+0.9+0.95.
                case "V_2":
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 1.475F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_MAKER)
                    {
                        LabelControl.Width = 1.475F; // メーカー
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.365F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRICE)
                    {
                        LabelControl.Width = 0.9F; // 単価
                    }
                    if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                    {
                        LabelControl.Width = 0.95F; // 金額
                    }

                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_MAKER)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    // With print_setting 1, V_2 merges standard through price but leaves the
                    // amount column out of the heading span.
                    if (print_setting == 1)
                    {
                        if (LabelControl.Name == LC_LBLNAME_STANDARD)           // 規格
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_QUANTITY)           // 数量
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_UNIT)               // 単位
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_PRICE)              // 単価
                        {
                            LabelControl.Tag = "h0";
                        }
                    }
                    break;
                // V_3 widths add up to 7.48: 1.315+1.475+1.365+0.815+0.5+0.96+1.05.
                case "V_3":
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Width = 1.315F; // 場所
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 1.475F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.365F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRICE)
                    {
                        LabelControl.Width = 0.96F; // 単価
                    }
                    if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                    {
                        LabelControl.Width = 1.05F; // 金額
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    if (print_setting == 1)
                    {
                        if (LabelControl.Name == LC_LBLNAME_STANDARD)           // 規格
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_QUANTITY)           // 数量
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_UNIT)               // 単位
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_PRICE)              // 単価
                        {
                            LabelControl.Tag = "h0";
                        }
                    }
                    break;
                // V_4 has no standard column; its widths add up to 7.48:
                // 1.315+1.475+0.815+0.5+0.97+1.065+1.34.
                case "V_4":
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Width = 1.315F; // 場所
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 1.475F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRICE)
                    {
                        LabelControl.Width = 0.97F; // 単価
                    }
                    if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                    {
                        LabelControl.Width = 1.065F; // 金額
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 1.34F; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    // In V_4 the product column closes the heading span unless print_setting 1
                    // turns it into h0.
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h1";
                    }
                    if (print_setting == 1)
                    {
                        if (LabelControl.Name == LC_LBLNAME_PRODUCT)            // 品名
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_QUANTITY)           // 数量
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_UNIT)               // 単位
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_PRICE)              // 単価
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_AMOUNT)              // 金額
                        {
                            LabelControl.Tag = "h0";
                        }
                    }
                    break;
                // H_1 widths add up to 10.85: 1.315+2.23+1.5+0.815+0.5+1+1.14+2.35.
                case "H_1":
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Width = 1.315F; // 場所
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.23F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.5F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRICE)
                    {
                        LabelControl.Width = 1F; // 単価
                    }
                    if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                    {
                        LabelControl.Width = 1.14F; // 金額
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 2.35F; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    if (print_setting == 1)
                    {
                        if (LabelControl.Name == LC_LBLNAME_STANDARD)           // 規格
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_QUANTITY)           // 数量
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_UNIT)               // 単位
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_PRICE)              // 単価
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_AMOUNT)              // 金額
                        {
                            LabelControl.Tag = "h0";
                        }
                    }
                    break;
                // H_2 widths add up to 10.85: 1.315+2.2+1.475+1.475+0.815+0.5+1+1.14+0.93.
                case "H_2":
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Width = 1.315F; // 場所
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.2F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_MAKER)
                    {
                        LabelControl.Width = 1.475F; // メーカー
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.475F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRICE)
                    {
                        LabelControl.Width = 1F; // 単価
                    }
                    if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                    {
                        LabelControl.Width = 1.14F; // 金額
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 0.93F; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_MAKER)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    if (print_setting == 1)
                    {
                        if (LabelControl.Name == LC_LBLNAME_STANDARD)           // 規格
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_QUANTITY)           // 数量
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_UNIT)               // 単位
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_PRICE)              // 単価
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_AMOUNT)              // 金額
                        {
                            LabelControl.Tag = "h0";
                        }
                    }
                    break;
                // H_3 has only six sized columns; their widths add up to 10.85 with the wide
                // remark column of 5.195.
                case "H_3":
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.2f; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815f; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5f; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRICE)
                    {
                        LabelControl.Width = 1f; // 単価
                    }
                    if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                    {
                        LabelControl.Width = 1.14f; // 金額
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 5.195f; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h1";
                    }
                    if (print_setting == 1)
                    {
                        if (LabelControl.Name == LC_LBLNAME_PRODUCT)            // 品名
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_QUANTITY)           // 数量
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_UNIT)               // 単位
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_PRICE)              // 単価
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_AMOUNT)              // 金額
                        {
                            LabelControl.Tag = "h0";
                        }
                    }
                    break;
                // H_4 widths add up to 10.85: 2.2+1.475+0.815+0.5+1+1.14+3.72.
                case "H_4":
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.2f; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.475f; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815f; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5f; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRICE)
                    {
                        LabelControl.Width = 1f; // 単価
                    }
                    if (LabelControl.Name == LC_LBLNAME_AMOUNT)
                    {
                        LabelControl.Width = 1.14f; // 金額
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 3.72f; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PRODUCT || LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        // The product label keeps the tag heading, which is neither h0 nor h1. The
                        // standard label's tag is then replaced by h1 below.
                        LabelControl.Tag = "heading";
                    }
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    if (print_setting == 1)
                    {
                        if (LabelControl.Name == LC_LBLNAME_STANDARD)           // 規格
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_QUANTITY)           // 数量
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_UNIT)               // 単位
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_PRICE)              // 単価
                        {
                            LabelControl.Tag = "h0";
                        }
                        if (LabelControl.Name == LC_LBLNAME_AMOUNT)              // 金額
                        {
                            LabelControl.Tag = "h0";
                        }
                    }
                    break;
                // The I2 layouts have no price or amount columns; V_1I2 widths add up to 7.48:
                // 1.475+1.475+0.815+0.5+3.215.
                case "V_1I2":
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 1.475F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.475F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 3.215F; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    break;
                // V_2I2 widths add up to 7.48: 2.465+1.85+1.85+0.815+0.5.
                case "V_2I2":
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.465F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_MAKER)
                    {
                        LabelControl.Width = 1.85F; // メーカー
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.85F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }

                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_MAKER)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    break;
                // V_3I2 widths add up to 7.48: 1.865+2.4+1.9+0.815+0.5.
                case "V_3I2":
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Width = 1.865F; // 場所
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.4F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.9F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    break;
                // V_4I2 widths add up to 7.48: 1.865+2.4+0.815+0.5+1.9.
                case "V_4I2":
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Width = 1.865F; // 場所
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.4F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 1.9F; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h1";
                    }
                    break;
                // H_1I2 widths add up to 10.85: 1.92+2.235+1.5+0.815+0.5+3.88.
                case "H_1I2":
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Width = 1.92F; // 場所
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.235F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.5F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 3.88F; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    break;
                // H_2I2 widths add up to 10.85: 1.92+2.2+1.475+1.475+0.815+0.5+2.465.
                case "H_2I2":
                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Width = 1.92F; // 場所
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 2.2F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_MAKER)
                    {
                        LabelControl.Width = 1.475F; // メーカー
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.475F; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 2.465F; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_MAKER)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    break;
                // H_3I2 widths add up to 10.85: 4.98+0.815+0.5+4.555.
                case "H_3I2":
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 4.98f; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815F; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5F; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 4.555f; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Tag = "h1";
                    }
                    break;
                // H_4I2 widths add up to 10.85: 3.6+1.475+0.815+0.5+4.46.
                case "H_4I2":
                    if (LabelControl.Name == LC_LBLNAME_PRODUCT)
                    {
                        LabelControl.Width = 3.6F; // 品名
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Width = 1.475f; // 規格
                    }
                    if (LabelControl.Name == LC_LBLNAME_QUANTITY)
                    {
                        LabelControl.Width = 0.815f; // 数量
                    }
                    if (LabelControl.Name == LC_LBLNAME_UNIT)
                    {
                        LabelControl.Width = 0.5f; // 単位
                    }
                    if (LabelControl.Name == LC_LBLNAME_REMARK)
                    {
                        LabelControl.Width = 4.46f; // 備考
                    }

                    if (LabelControl.Name == LC_LBLNAME_PLACE)
                    {
                        LabelControl.Tag = "h0";
                    }
                    if (LabelControl.Name == LC_LBLNAME_STANDARD)
                    {
                        LabelControl.Tag = "h1";
                    }
                    break;
            }
        }

        /// <summary>
        /// 場所列のテキストの位置と幅を設定する
        /// </summary>
        /// <param name="pDetailTypeName"></param>
        /// <param name="TextControl"></param>
        private void _setColumnPlaceWidth(string pDetailTypeName, ref GrapeCity.ActiveReports.SectionReportModel.TextBox TextControl)
        {
            // Splits the place column between two cells. Each pair of widths adds up to that
            // layout's place header width, for example 0.795 + 0.52 = 1.315 for V_3.
            switch (pDetailTypeName)
            {
                case "V_3":
                    // 場所
                    // ２段
                    if (TextControl.Name == LC_TXTNAME_PLACE1)
                    {
                        TextControl.Width = 0.795F;
                    }
                    if (TextControl.Name == LC_TXTNAME_PLACE2)
                    {
                        // The second half starts where the first ends, so the two cells tile the
                        // column.
                        TextControl.Left = 0.795F;
                        TextControl.Width = 0.52F;
                    }
                    break;
                case "V_4":
                    // 場所
                    // ２段
                    if (TextControl.Name == LC_TXTNAME_PLACE1)
                    {
                        TextControl.Width = 0.795F;
                    }
                    if (TextControl.Name == LC_TXTNAME_PLACE2)
                    {
                        TextControl.Left = 0.795F;
                        TextControl.Width = 0.52F;
                    }
                    break;
                case "H_1":
                    // 場所
                    // ２段
                    if (TextControl.Name == LC_TXTNAME_PLACE1)
                    {
                        TextControl.Width = 0.795F;
                    }
                    if (TextControl.Name == LC_TXTNAME_PLACE2)
                    {
                        TextControl.Left = 0.795F;
                        TextControl.Width = 0.52F;
                    }
                    break;
                case "H_2":
                    // 場所
                    // ２段
                    if (TextControl.Name == LC_TXTNAME_PLACE1)
                    {
                        TextControl.Width = 0.795F;
                    }
                    if (TextControl.Name == LC_TXTNAME_PLACE2)
                    {
                        TextControl.Left = 0.795F;
                        TextControl.Width = 0.52F;
                    }
                    break;
                case "V_3I2":
                    if (TextControl.Name == LC_TXTNAME_PLACE1)
                    {
                        // The I2 vertical layouts split 1.865 as 1.2 + 0.665.
                        TextControl.Width = 1.2f;
                    }
                    if (TextControl.Name == LC_TXTNAME_PLACE2)
                    {
                        TextControl.Left = 1.2f;
                        TextControl.Width = 0.665f;
                    }
                    break;
                case "V_4I2":
                    if (TextControl.Name == LC_TXTNAME_PLACE1)
                    {
                        TextControl.Width = 1.2f;
                    }
                    if (TextControl.Name == LC_TXTNAME_PLACE2)
                    {
                        TextControl.Left = 1.2f;
                        TextControl.Width = 0.665f;
                    }
                    break;
                case "H_1I2":
                    if (TextControl.Name == LC_TXTNAME_PLACE1)
                    {
                        // The I2 horizontal layouts split 1.92 as 1.4 + 0.52.
                        TextControl.Width = 1.4f;
                    }
                    if (TextControl.Name == LC_TXTNAME_PLACE2)
                    {
                        TextControl.Left = 1.4f;
                        TextControl.Width = 0.52f;
                    }
                    break;
                case "H_2I2":
                    if (TextControl.Name == LC_TXTNAME_PLACE1)
                    {
                        TextControl.Width = 1.4f;
                    }
                    if (TextControl.Name == LC_TXTNAME_PLACE2)
                    {
                        TextControl.Left = 1.4f;
                        TextControl.Width = 0.52f;
                    }
                    break;
            }
        }

        /// <summary>
        /// Chooses where the footer's total caption and value go for each detail layout. The values
        /// match the packed header columns, so the value sits under the amount column.
        /// </summary>
        private void _setTotalRowPosition(string pDetailTypeName, ref float totalGuidPos, ref float totalGuidWidth, ref float totalValuePos, ref float totalValueWidth)
        {
            bool billDetailFlg = false;
            // I_1 and J_2 layouts give the caption a wider slot that starts one column further
            // left.
            if (ReportName.Substring(9, 3) == "I_1" || ReportName.Substring(9, 3) == "J_2")
            {
                billDetailFlg = true;
            }

            switch (pDetailTypeName)
            {
                // V_1: the caption sits on the price column (4, width 1) and the value on amount
                // (5, 1.14). The bill variant starts at unit (3.5) and spans unit plus price
                // (1.5).
                case "V_1":
                    if (billDetailFlg == true)
                    {
                        totalGuidPos = 3.5F; // 見出し位置X座標
                        totalGuidWidth = 1.5F;
                    }
                    else
                    {
                        totalGuidPos = 4F; // 見出し位置X座標
                        totalGuidWidth = 1F;
                    }
                    totalValuePos = 5F;    // 値位置X座標
                    totalValueWidth = 1.14F;
                    break;
                // V_2: price starts at 5.63 and amount at 6.53; the bill variant starts at unit,
                // 5.13.
                case "V_2":
                    if (billDetailFlg == true)
                    {
                        totalGuidPos = 5.13F; // 見出し位置X座標
                        totalGuidWidth = 1.4F;
                    }
                    else
                    {
                        totalGuidPos = 5.63F; // 見出し位置X座標
                        totalGuidWidth = 0.9F;
                    }
                    totalValuePos = 6.53F;  // 値位置X座標
                    totalValueWidth = 0.95F;
                    break;
                // V_3: price starts at 5.47 and amount at 6.43; the bill variant starts at 4.97.
                case "V_3":
                    if (billDetailFlg == true)
                    {
                        totalGuidPos = 4.97F; // 見出し位置X座標
                        totalGuidWidth = 1.46F;
                    }
                    else
                    {
                        totalGuidPos = 5.47F; // 見出し位置X座標
                        totalGuidWidth = 0.96F;
                    }
                    totalValuePos = 6.43F;  // 値位置X座標
                    totalValueWidth = 1.05F;
                    break;
                // V_4: price starts at 4.105 and amount at 5.075 (width 1.065); the bill variant
                // starts at 3.605.
                case "V_4":
                    if (billDetailFlg == true)
                    {
                        totalGuidPos = 3.605F; // 見出し位置X座標 
                        totalGuidWidth = 1.47F;
                    }
                    else
                    {
                        totalGuidPos = 4.105F; // 見出し位置X座標 
                        totalGuidWidth = 0.97F;
                    }
                    totalValuePos = 5.075F;  // 値位置X座標 
                    totalValueWidth = 1.065F;
                    break;
                // H_1: price starts at 6.36 and amount at 7.36; the bill variant starts at 5.86.
                case "H_1":
                    if (billDetailFlg == true)
                    {
                        totalGuidPos = 5.86F; // 見出し位置X座標
                        totalGuidWidth = 1.5F;
                    }
                    else
                    {
                        totalGuidPos = 6.36F; // 見出し位置X座標
                        totalGuidWidth = 1F;
                    }
                    totalValuePos = 7.36F;   // 値位置X座標
                    totalValueWidth = 1.14F;
                    break;
                // H_2: price starts at 7.78 and amount at 8.78; the bill variant starts at 7.28.
                case "H_2":
                    if (billDetailFlg == true)
                    {
                        totalGuidPos = 7.28F; // 見出し位置X座標
                        totalGuidWidth = 1.5F;
                    }
                    else
                    {
                        totalGuidPos = 7.78F; // 見出し位置X座標
                        totalGuidWidth = 1F;
                    }
                    totalValuePos = 8.78F;   // 値位置X座標
                    totalValueWidth = 1.14F;
                    break;
                // H_3: price starts at 3.515 and amount at 4.515; the bill variant starts at
                // 3.015.
                case "H_3":
                    if (billDetailFlg == true)
                    {
                        totalGuidPos = 3.015F; // 見出し位置X座標
                        totalGuidWidth = 1.5F;
                    }
                    else
                    {
                        totalGuidPos = 3.515F; // 見出し位置X座標
                        totalGuidWidth = 1F;
                    }
                    totalValuePos = 4.515F;   // 値位置X座標
                    totalValueWidth = 1.14F;
                    break;
                // H_4: price starts at 4.99 and amount at 5.99; the bill variant starts at 4.49.
                // Names without a case, such as the I2 layouts, leave the values unchanged.
                case "H_4":
                    if (billDetailFlg == true)
                    {
                        totalGuidPos = 4.49F; // 見出し位置X座標
                        totalGuidWidth = 1.5F;
                    }
                    else
                    {
                        totalGuidPos = 4.99F; // 見出し位置X座標
                        totalGuidWidth = 1F;
                    }
                    totalValuePos = 5.99F;   // 値位置X座標
                    totalValueWidth = 1.14F;
                    break;
            }
        }

        /// <summary>
        /// レポートデータを読み込みます。
        /// </summary>
        public void Run()
        {
            // Layout changes must come before the data source is bound and the report runs,
            // because the handlers rely on the packed column maps and margins.
            try
            {
                this.SetReportParameter();
                this.Report.DataSource = ReportData;                
                this.Report.Run();
                
            }
            catch(Exception ex)
            {
                // Any failure is rethrown as ArgumentException carrying only the original message.
                throw new ArgumentException(ex.Message);
            }
        }

        #region eventHandler

        /// <summary>
        /// PageHeaderのFormatイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void PageHeader_Format(object sender, EventArgs e)
        {
            detailLine = false;

            // Applies only to the real page header, with a known group key present in the table
            // and RowIndex still inside the rows.
            if (this.GroupKey != null && this.ReportData != null && sender is GrapeCity.ActiveReports.SectionReportModel.PageHeader && this.ReportData.Columns.Contains(this.GroupKey) && this.ReportData.Rows.Count > this.RowIndex)
            {
                string currentGroupValue = string.Format("{0}", this.TargetRow[this.GroupKey]);
                if (this.GroupSection.Visible == true)
                {
                    // With the group header showing, the page header appears only while the
                    // current row's group value equals the last printed one. For example, after
                    // rows of group X, a page starting with group Y hides it.
                    this.PageSection.Visible = currentGroupValue.Equals(this.BeforeGroupValue);
                }
            }
            // The rest runs for every section passed in, including the group header and footer,
            // since their Format handlers call this method.
            GrapeCity.ActiveReports.SectionReportModel.Section wkSection = (GrapeCity.ActiveReports.SectionReportModel.Section)sender;
            if ((String)wkSection.Tag == "ShowTotalAmount_Visibility")
            {
                // A section tagged ShowTotalAmount_Visibility follows that option. When shown, its
                // controls keep their state, because the method returns early.
                wkSection.Visible = ReportModel.ShowTotalAmount_IsChecked;
                if(ReportModel.ShowTotalAmount_IsChecked == true)
                {
                    return;
                }
            }

            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in wkSection.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
            {
                // Allocation amount controls follow the deposit option; continue skips the other
                // tag checks.
                if ((String)aControl.Tag == "total_allocations_amount")
                {
                    aControl.Visible = this.ReportModel.ShowDepositAmount_IsChecked;
                    continue;
                }

                if ((String)aControl.Tag == "price_amount")
                {
                    // Price controls change only while the price option itself is visible.
                    if (this.ReportModel.ShowPriceAmount_Visibility == System.Windows.Visibility.Visible)
                    {
                        aControl.Visible = this.ReportModel.ShowPriceAmount_IsChecked;
                    }
                }
                else if ((String)aControl.Tag == "total_amount")
                {
                    // total_amount controls stay in place and switch between black and white ink,
                    // so the space they take does not change. Controls that are not textboxes,
                    // labels or shapes are shown or hidden instead.
                    if (this.ReportModel.ShowTotalAmount_IsChecked == true)
                    {
                        if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl);
                            textbox.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
                        }
                        else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Label label = ((GrapeCity.ActiveReports.SectionReportModel.Label)aControl);
                            label.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
                        }
                        else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Shape)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Shape shape = ((GrapeCity.ActiveReports.SectionReportModel.Shape)aControl);
                            shape.LineColor = System.Drawing.Color.FromArgb(0, 0, 0);
                        }
                        else
                        {
                            aControl.Visible = true;
                        }
                    }
                    else
                    {
                        if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl);
                            textbox.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
                        }
                        else if(aControl is GrapeCity.ActiveReports.SectionReportModel.Label)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Label label = ((GrapeCity.ActiveReports.SectionReportModel.Label)aControl);
                            label.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
                        }
                        else if (aControl is GrapeCity.ActiveReports.SectionReportModel.Shape)
                        {
                            GrapeCity.ActiveReports.SectionReportModel.Shape shape = ((GrapeCity.ActiveReports.SectionReportModel.Shape)aControl);
                            shape.LineColor = System.Drawing.Color.FromArgb(255, 255, 255);  
                        }
                        else
                        {
                            aControl.Visible = false;
                        }
                    }
                    continue;
                }
                else if ((String)aControl.Tag == "tax_amount")
                {
                    aControl.Visible = this.ReportModel.ShowTaxAmount_IsChecked;
                }
                else if ((String)aControl.Tag == "bank_account")
                {
                    // Bank account controls are hidden when no bank is selected and are otherwise
                    // left as they are.
                    if (this.ReportModel.SelectedBank == null)
                    {
                        aControl.Visible = false;
                    }
                }

                else if ((String)aControl.Tag == "expiration_date")
                {
                    aControl.Visible = this.ReportModel.ShowExpirationDate_IsChecked;
                }
                else if ((String)aControl.Tag == "delivery_date")
                {
                    aControl.Visible = this.ReportModel.ShowDeliveryDate_IsChecked;
                }
                else if ((String)aControl.Tag == "advance_payment")
                {
                    aControl.Visible = this.ReportModel.ShowAdvancePayment_IsChecked;
                }
                else if ((String)aControl.Tag == "billing_expected_date")
                {
                    aControl.Visible = this.ReportModel.ShowBillingExpectedDate_IsChecked;
                }
                else if ((String)aControl.Tag == "ShowTotalAmount_Visibility")
                {
                    aControl.Visible = this.ReportModel.ShowTotalAmount_IsChecked;
                }
                // PageHeaderと一緒になったので入れた
                else if ((String)wkSection.Tag == "ShowInCharge_Visibility")
                {
                    // This branch tests the section's tag, not the control's, so in a section
                    // tagged ShowInCharge_Visibility any control with an unmatched tag follows the
                    // in-charge option.
                    aControl.Visible = this.ReportModel.ShowInCharge_IsChecked;
                }
            }
        }

        /// <summary>
        /// PageHeaderのBeforePrintイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void PageHeader_BeforePrint(object sender, EventArgs e)
        {
            // F_ and L_ page headers copy the values saved by the last group header. Other layouts
            // fill the page header with the full group-header logic.
            string prefix = ReportName.Substring(9, 2);
            if (prefix == "F_" || prefix == "L_")
            {
                foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in ((GrapeCity.ActiveReports.SectionReportModel.Section)sender).Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                {
                    // The addressee, closing term and date come from the cached fields, so they
                    // match the group header printed before.
                    if (aControl.DataField == "宛先")
                    {
                        ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_group_name;
                    }
                    else if (aControl.DataField == "締め期間" || aControl.DataField == "支払締め期間" )
                    {
                        ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_closing_term;
                    }
                    else if (aControl.DataField == "today")
                    {
                        ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_today;
                    }

                    else if (aControl.DataField == "print_ymd")
                    {
                        var data = "";
                        if (this.ReportModel.PrintYmd != null)
                        {
                            // The print date comes from the view model as yyyy/MM/dd, or is left
                            // empty when none is set.
                            data = this.ReportModel.PrintYmd.Value.ToString("yyyy/MM/dd");
                        }
                        ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Text = data;
                    }
                }
            }
            else
            {
                this.GroupHeader_BeforePrint(sender, e);
            }
        }

        /// <summary>
        /// GroupHeaderのFormatイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void GroupHeader_Format(object sender, EventArgs e)
        {
            // Group headers reuse the page-header visibility rules.
            this.PageHeader_Format(sender, e);
        }

        /// <summary>
        /// GroupHeaderのBeforePrintイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void GroupHeader_BeforePrint(object sender, EventArgs e)
        {
            GrapeCity.ActiveReports.SectionReportModel.Section section = (GrapeCity.ActiveReports.SectionReportModel.Section)sender;

            // Works on the file name without its extension: the last two characters give the
            // suffix code, and the first three or two give the type code.
            String resourceName = System.IO.Path.GetFileNameWithoutExtension(ReportName);
            string resourceType = resourceName.Substring(resourceName.Length - 2);
            String prefix = resourceName.Substring(0, 3);
            String prefix2 = resourceName.Substring(0, 2);
            // Breakdown layouts of types A, B and C, and any cover-with-breakdown report, save the
            // current row's totals for GroupFooter_BeforePrint to write back later.
            if ((prefix2 == "A_" || prefix2 == "B_" || prefix2 == "C_") && resourceType == "_U" || this.IsCoverBreakdown)
            {
                sv_footer_amount = this.TargetRow["total_amount"].ToString();
                sv_footer_tax = this.TargetRow["tax_amount"].ToString();
                sv_footer_amount_tax_included = this.TargetRow["total_amount_tax_included"].ToString();
                
                if (prefix == "C_3" || prefix == "C_2")
                {
                    // C_2 and C_3 also save the per-rate amounts and the allocation total.
                    sv_standard_total_amount = this.TargetRow["standard_total_amount"].ToString();
                    sv_reduction_total_amount = this.TargetRow["reduction_total_amount"].ToString();
                    sv_standard_tax_amount = this.TargetRow["standard_tax_amount"].ToString();
                    sv_reduction_tax_amount = this.TargetRow["reduction_tax_amount"].ToString();
                    sv_total_allocations_amount = this.TargetRow["total_allocations_amount"].ToString();
                }

                if (prefix == "B_1")
                {
                    sv_footer_advance_payment = this.TargetRow["advance_payment"].ToString();
                }
            }

            if(prefix2 == "F_" || prefix2 == "L_")
            {
                if (prefix2 == "F_")
                {
                    // F_ layouts save their totals from ReportData.Rows[RowIndex] directly rather
                    // than through TargetRow, so RowIndex must still be inside the table here.
                    sv_footer_amount = ReportData.Rows[RowIndex]["total_amount"].ToString();
                    sv_footer_tax = ReportData.Rows[RowIndex]["tax_amount"].ToString();
                    sv_standard_total_amount = ReportData.Rows[RowIndex]["standard_total_amount"].ToString();
                    sv_reduction_total_amount = ReportData.Rows[RowIndex]["reduction_total_amount"].ToString();
                    sv_standard_tax_amount = ReportData.Rows[RowIndex]["standard_tax_amount"].ToString();
                    sv_reduction_tax_amount = ReportData.Rows[RowIndex]["reduction_tax_amount"].ToString();
                }
                else if(prefix2 == "L_")
                {
                    // L_ layouts take the footer amount from current_stocking_amount instead of
                    // total_amount.
                    sv_footer_amount = ReportData.Rows[RowIndex]["current_stocking_amount"].ToString();
                    sv_footer_tax = ReportData.Rows[RowIndex]["tax_amount"].ToString();
                    sv_standard_total_amount = ReportData.Rows[RowIndex]["standard_total_amount"].ToString();
                    sv_reduction_total_amount = ReportData.Rows[RowIndex]["reduction_total_amount"].ToString();
                    sv_standard_tax_amount = ReportData.Rows[RowIndex]["standard_tax_amount"].ToString();
                    sv_reduction_tax_amount = ReportData.Rows[RowIndex]["reduction_tax_amount"].ToString();
                }
            }

            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in section.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
            {
                // Every transfer-target box is cleared first and then filled only if a rule below
                // finds data.
                if (aControl.DataField != null && aControl.DataField.Contains("振込先"))
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Value = string.Empty;
                    if (Prefix == "F")
                    {
                        // Prefix F tries the department's account (set 5) first, when that option
                        // is visible and checked and the column exists.
                        if (aControl.DataField == "振込先")
                        {
                            var deposit_name = string.Empty;
                            var bank_info = string.Empty;

                            if (ReportModel.ShowOwnCompanyDepartmentPriority_Visibility == System.Windows.Visibility.Visible &&
                                ReportModel.ShowOwnCompanyDepartmentPriority_IsChecked == true &&
                                TargetRow.Table.Columns.Contains("deposit_type5"))
                            {
                                deposit_name = string.Empty;
                                if (!TargetRow.IsNull("deposit_type5"))
                                {
                                    deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(TargetRow["deposit_type5"].ToString()));
                                }
                                bank_info = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name5"], TargetRow["branch_name5"], deposit_name,
                                                                    TargetRow["bank_account_number5"], TargetRow["bank_account_name5"]);
                                // 空白スペースのみだとNG
                                if (!string.IsNullOrEmpty(bank_info.Replace(" ", string.Empty)))
                                {
                                    // Five fields are joined with spaces. If only spaces remain,
                                    // as when all are null, bank_info is reset so the next rule
                                    // runs.
                                    textbox.Value = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name5"], TargetRow["branch_name5"], deposit_name,
                                                                    TargetRow["bank_account_number5"], TargetRow["bank_account_name5"]);
                                }
                                else
                                {
                                    bank_info = string.Empty;
                                }
                            }
                            
                            if (string.IsNullOrEmpty(bank_info))
                            {
                                // If set 5 gave nothing, Prefix F falls back to the company
                                // account registered as Bank1.
                                if (Company.m_bank_accounts.Any(x => x.bank_account_code == (int)BankType.Bank1))
                                {
                                    var bank_data = Company.m_bank_accounts.Where(x => x.bank_account_code == (int)BankType.Bank1).First();
                                    if (bank_data != null)
                                    {
                                        if(bank_data.deposit_type!=null)
                                        {
                                            deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(bank_data.deposit_type.ToString()));
                                        }

                                        bank_info = string.Format("{0} {1} {2} {3} {4}", bank_data.m_bank?.bank_name, bank_data.m_bank?.branch_name, deposit_name, bank_data.bank_account_number, bank_data.bank_account_name);
                                        // 空白スペースのみだとNG
                                        if (!string.IsNullOrEmpty(bank_info.Replace(" ", string.Empty)))
                                        {
                                            textbox.Value = string.Format("{0} {1} {2} {3} {4}", bank_data.m_bank?.bank_name, bank_data.m_bank?.branch_name, deposit_name, bank_data.bank_account_number, bank_data.bank_account_name);
                                        }
                                    }
                                }
                            }
                        }
                        else if (aControl.DataField == "振込先2")
                        {
                            // 部署の振込先を優先する場合は表示しない
                            bool departmentPriority = false;
                            if (ReportModel.ShowOwnCompanyDepartmentPriority_Visibility == System.Windows.Visibility.Visible &&
                                ReportModel.ShowOwnCompanyDepartmentPriority_IsChecked == true &&
                                TargetRow.Table.Columns.Contains("deposit_type5") && !TargetRow.IsNull("deposit_type5"))
                            {
                                // The second and third accounts are suppressed when the department
                                // account takes priority and has a deposit type.
                                departmentPriority = true;
                            }
                            if (ReportModel.ShowTransferInformation_Visibility == Visibility.Visible &&
                                   ReportModel.ShowTransferInformation_IsChecked == true && !departmentPriority)
                            {
                                // Bank2 prints only with the transfer-information option visible
                                // and checked.
                                if (Company.m_bank_accounts.Any(x => x.bank_account_code == (int)BankType.Bank2))
                                {
                                    var bank_data = Company.m_bank_accounts.Where(x => x.bank_account_code == (int)BankType.Bank2).First();
                                    if (bank_data != null)
                                    {
                                        string deposit_name = null;
                                        if (bank_data.deposit_type != null)
                                        {
                                            deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(bank_data.deposit_type.ToString()));
                                        }
                                        textbox.Value = string.Format("{0} {1} {2} {3} {4}", bank_data.m_bank?.bank_name, bank_data.m_bank?.branch_name, deposit_name, bank_data.bank_account_number, bank_data.bank_account_name);
                                    }
                                }
                            }
                        }
                        else if (aControl.DataField == "振込先3")
                        {
                            // 部署の振込先を優先する場合は表示しない
                            bool departmentPriority = false;
                            if (ReportModel.ShowOwnCompanyDepartmentPriority_Visibility == System.Windows.Visibility.Visible &&
                                ReportModel.ShowOwnCompanyDepartmentPriority_IsChecked == true &&
                                TargetRow.Table.Columns.Contains("deposit_type5") && !TargetRow.IsNull("deposit_type5"))
                            {
                                departmentPriority = true;
                            }
                            if (ReportModel.ShowTransferInformation_Visibility == Visibility.Visible &&
                                   ReportModel.ShowTransferInformation_IsChecked == true && !departmentPriority)
                            {
                                if (Company.m_bank_accounts.Any(x => x.bank_account_code == (int)BankType.Bank3))
                                {
                                    var bank_data = Company.m_bank_accounts.Where(x => x.bank_account_code == (int)BankType.Bank3).First();
                                    if (bank_data != null)
                                    {
                                        string deposit_name = null;
                                        if (bank_data.deposit_type != null)
                                        {
                                            deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(bank_data.deposit_type.ToString()));
                                        }
                                        textbox.Value = string.Format("{0} {1} {2} {3} {4}", bank_data.m_bank?.bank_name, bank_data.m_bank?.branch_name, deposit_name, bank_data.bank_account_number, bank_data.bank_account_name);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (aControl.DataField == "振込先")
                        {
                            // With the bank picker collapsed, the account comes from row data.
                            // With it visible, the selected bank row is used.
                            if (this.ReportModel.Bank_Visivility == System.Windows.Visibility.Collapsed)
                            {
                                var deposit_name = string.Empty;
                                var bank_info = string.Empty;

                                //請求先に設定されている振込先情報を使用する場合
                                if (!TargetRow.IsNull("billing_transfer_target_information") &&
                                    string.Format("{0}", TargetRow["billing_transfer_target_information"]) == ((int)BillingTransferTargetEnum.BillingTransferTarget.CustomerSetting_Radio).ToString())
                                {
                                    // When the billing target says to use the customer's setting,
                                    // set 4 is tried first, then set 5.
                                    if (!TargetRow.IsNull("deposit_type4"))
                                    {
                                        deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(TargetRow["deposit_type4"].ToString()));
                                    }
                                    bank_info = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name4"], TargetRow["branch_name4"], deposit_name,
                                                                        TargetRow["bank_account_number4"], TargetRow["bank_account_name4"]);
                                    // 空白スペースのみだとNG
                                    if (!string.IsNullOrEmpty(bank_info.Replace(" ", string.Empty)))
                                    {
                                        textbox.Value = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name4"], TargetRow["branch_name4"], deposit_name,
                                                                        TargetRow["bank_account_number4"], TargetRow["bank_account_name4"]);
                                    }
                                    // 得意先に振込先情報が設定されていない場合、部署所属の振込先情報を使用する
                                    else
                                    {
                                        deposit_name = string.Empty;
                                        if (!TargetRow.IsNull("deposit_type5"))
                                        {
                                            deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(TargetRow["deposit_type5"].ToString()));
                                        }
                                        bank_info = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name5"], TargetRow["branch_name5"], deposit_name,
                                                                            TargetRow["bank_account_number5"], TargetRow["bank_account_name5"]);
                                        // 空白スペースのみだとNG
                                        if (!string.IsNullOrEmpty(bank_info.Replace(" ", string.Empty)))
                                        {
                                            textbox.Value = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name5"], TargetRow["branch_name5"], deposit_name,
                                                                            TargetRow["bank_account_number5"], TargetRow["bank_account_name5"]);
                                        }
                                        else
                                        {
                                            bank_info = string.Empty;
                                        }
                                    }
                                }

                                // 振込先情報が取れなかった場合、請求情報の１を取得
                                if (string.IsNullOrEmpty(bank_info))
                                {
                                    // If neither gave text, set 1 is used, and it is printed only
                                    // if it contains more than spaces.
                                    if (!TargetRow.IsNull("deposit_type1"))
                                    {
                                        deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(TargetRow["deposit_type1"].ToString()));
                                    }
                                    bank_info = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name1"], TargetRow["branch_name1"], deposit_name,
                                                                        TargetRow["bank_account_number1"], TargetRow["bank_account_name1"]);
                                    // 空白スペースのみだとNG
                                    if (!string.IsNullOrEmpty(bank_info.Replace(" ", string.Empty)))
                                    {
                                        textbox.Value = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name1"], TargetRow["branch_name1"], deposit_name,
                                                                        TargetRow["bank_account_number1"], TargetRow["bank_account_name1"]);
                                    }
                                }
                                
                            }
                            else
                            {
                                DataRowView drv;
                                // SelectedBank must be a DataRowView to be used; anything else
                                // leaves the box empty.
                                if ((drv = this.ReportModel.SelectedBank as DataRowView) != null)
                                {
                                    var deposit_name = string.Empty;
                                    if (!drv.Row.IsNull("deposit_type"))
                                    {
                                        deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(drv.Row["deposit_type"].ToString()));
                                    }
                                    textbox.Value = string.Format("{0} {1} {2} {3} {4}", drv.Row["bank_name"], drv.Row["branch_name"], deposit_name, drv.Row["bank_account_number"], drv.Row["bank_account_name"]);
                                }
                            }
                        }
                        else if (aControl.DataField == "振込先2")
                        {
                            if (ReportModel.ShowTransferInformation_Visibility == System.Windows.Visibility.Visible &&
                                ReportModel.ShowTransferInformation_IsChecked == true)
                            {
                                //請求先に設定されている振込先情報を使用しない
                                if (string.Format("{0}", TargetRow["billing_transfer_target_information"]) != ((int)BillingTransferTargetEnum.BillingTransferTarget.CustomerSetting_Radio).ToString())
                                {
                                    var deposit_name = string.Empty;
                                    if (!TargetRow.IsNull("deposit_type2"))
                                    {
                                        deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(TargetRow["deposit_type2"].ToString()));
                                    }
                                    textbox.Value = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name2"], TargetRow["branch_name2"], deposit_name, TargetRow["bank_account_number2"], TargetRow["bank_account_name2"]);
                                }
                            }
                        }
                        else if (aControl.DataField == "振込先3")
                        {
                            if (ReportModel.ShowTransferInformation_Visibility == System.Windows.Visibility.Visible &&
                                ReportModel.ShowTransferInformation_IsChecked == true)
                            {
                                //請求先に設定されている振込先情報を使用しない
                                if (string.Format("{0}", TargetRow["billing_transfer_target_information"]) != ((int)BillingTransferTargetEnum.BillingTransferTarget.CustomerSetting_Radio).ToString())
                                {
                                    var deposit_name = string.Empty;
                                    if (!TargetRow.IsNull("deposit_type3"))
                                    {
                                        deposit_name = EnumDisplayName.GetName((BankAccountRelatedEnum.DepositTypes)int.Parse(TargetRow["deposit_type3"].ToString()));
                                    }
                                    textbox.Value = string.Format("{0} {1} {2} {3} {4}", TargetRow["bank_name3"], TargetRow["branch_name3"], deposit_name, TargetRow["bank_account_number3"], TargetRow["bank_account_name3"]);
                                }
                            }
                        }
                    }
                }
                else if (aControl.DataField == "宛先" || aControl.DataField == "supplier_name")
                {
                    var supplier_name = string.Empty;
                    // The addressee column depends on the chosen destination kind. Without the
                    // destination picker, supplier_name is used.
                    if (this.ReportModel.Distination_Visivility == System.Windows.Visibility.Visible)
                    {
                        // 得意先
                        if (this.ReportModel.SelectedDistinationItem == "得意先")
                        {
                            supplier_name = "m_suppliers_supplier_name";
                        }
                        // 納品先
                        else if (this.ReportModel.SelectedDistinationItem == "納品先")
                        {
                            supplier_name = "d_m_suppliers_supplier_name";
                        }
                        // 連絡先
                        else if (this.ReportModel.SelectedDistinationItem == ((string)Application.Current.TryFindResource("PrintSettingClient")))
                        {
                            supplier_name = "client_name";
                        }
                        // 仕入先
                        else if (this.ReportModel.SelectedDistinationItem == "仕入先")
                        {
                            supplier_name = "supplier_name";
                        }
                    }
                    else
                    {
                        supplier_name = "supplier_name";
                    }
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // 記載行指定しないで取得しようとすると先頭の行を取得してしまうため、一時的にRowIndexの値を退避して、記載可能指定しています。
                    var backUp = RowIndex;
                    // 数量請求書の場合、先方２行に分けて記載する必要あるので左のデーター取るときは記載場所取る
                    // 記載場行が偶数の時
                    if (prefix == "H_2" || prefix == "N_2")
                    {
                        // H_2 and N_2 read their addressee from sv_row_idx instead of RowIndex, so
                        // blocks on one page can show different rows.
                        RowIndex = sv_row_idx;
                    }

                    // The honorific is appended after a space, and the result is cached for F_/L_
                    // page headers.
                    textbox.Value = string.Format("{0} {1}", this.TargetRow[supplier_name], this.ReportModel.SelectedHonorificTitleItem);
                    this.sv_group_name = string.Format("{0}", textbox.Value);
                    if (prefix == "H_2" || prefix == "N_2")
                    {
                        // 次の宛先の行まで28行進める
                        var addRow = 28;
                        // RowIndex is restored and sv_row_idx moves 28 rows ahead, so the next
                        // addressee reads row 28, then 56, and so on.
                        RowIndex = backUp;
                        sv_row_idx = sv_row_idx + addRow;
                    }
                }
                else if (aControl.DataField == "宛先名")
                {
                    var supplier_name = string.Empty;
                    if (this.ReportModel.Distination_Visivility == System.Windows.Visibility.Visible)
                    {
                        // 得意先
                        if (this.ReportModel.SelectedDistinationItem == "得意先")
                        {
                            supplier_name = "m_suppliers_supplier_name";
                        }
                        // 納品先
                        else if (this.ReportModel.SelectedDistinationItem == "納品先")
                        {
                            supplier_name = "d_m_suppliers_supplier_name";
                        }
                        // 連絡先
                        else if (this.ReportModel.SelectedDistinationItem == ((string)Application.Current.TryFindResource("PrintSettingClient")))
                        {
                            supplier_name = "client_name";
                        }
                        // 仕入先
                        else if (this.ReportModel.SelectedDistinationItem == "仕入先")
                        {
                            supplier_name = "supplier_name";
                        }
                    }
                    else
                    {
                        supplier_name = "supplier_name";
                    }
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // Same column choice as 宛先, but with no row shifting and no caching.
                    textbox.Value = string.Format("{0} {1}", this.TargetRow[supplier_name], this.ReportModel.SelectedHonorificTitleItem);
                }
                else if (aControl.DataField == "敬称")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Value = string.Format("{0}", this.ReportModel.SelectedHonorificTitleItem);
                }
                else if (aControl.DataField == "宛先郵便番号")
                {
                    // The postal code column follows the destination kind. Contact and delivery
                    // destinations both read d_postal_code.
                    var supplier_name = string.Empty;
                    if (this.ReportModel.Distination_Visivility == System.Windows.Visibility.Visible)
                    {
                        // 得意先
                        if (this.ReportModel.SelectedDistinationItem == "得意先")
                        {
                            supplier_name = "m_suppliers_postal_code";
                        }
                        // 納品先
                        else if (this.ReportModel.SelectedDistinationItem == "納品先")
                        {
                            supplier_name = "d_postal_code";
                        }
                        // 連絡先
                        else if (this.ReportModel.SelectedDistinationItem == ((string)Application.Current.TryFindResource("PrintSettingClient")))
                        {
                            supplier_name = "d_postal_code";
                        }
                        // 仕入先
                        else if (this.ReportModel.SelectedDistinationItem == "仕入先")
                        {
                            supplier_name = "supplier_postal_code";
                        }
                    }
                    else
                    {
                        supplier_name = "postal_code";
                    }
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // An empty value prints nothing; otherwise 〒 is prepended.
                    if(string.IsNullOrEmpty(string.Format("{0}", this.TargetRow[supplier_name])))
                    {
                        textbox.Value = string.Empty;
                    }
                    else
                    {
                        textbox.Value = string.Format("{0}{1}", "〒", this.TargetRow[supplier_name]);
                    }
                }
                else if (aControl.DataField == "宛先住所1" || aControl.DataField == "宛先住所2")
                {
                    var supplier_name = string.Empty;
                    var tdfukenprefix = string.Empty;
                    var tdfukenprefix2 = "";
                    bool doubleAddFlag = false;
                    if (this.ReportModel.Distination_Visivility == System.Windows.Visibility.Visible)
                    {
                        if (aControl.TagConstainsKey("merge") && aControl.Tag.ToString() == "merge")
                        {
                            doubleAddFlag = true;
                        }

                        // 得意先
                        if (this.ReportModel.SelectedDistinationItem == "得意先")
                        {
                            // The last character of the DataField (1 or 2) picks the address
                            // column, so 宛先住所1 reads m_suppliers_address_1.
                            supplier_name = "m_suppliers_address_" + aControl.DataField.Substring(aControl.DataField.Length - 1, 1);
                            tdfukenprefix = "m_suppliers_prefectures_name";
                            if (doubleAddFlag == true)
                            {
                                tdfukenprefix2 = "m_suppliers_address_2";
                            }
                        }
                        // 納品先
                        else if (this.ReportModel.SelectedDistinationItem == "納品先")
                        {
                            supplier_name = "d_address_" + aControl.DataField.Substring(aControl.DataField.Length - 1, 1);
                            tdfukenprefix = "prefectures_name";
                            if (doubleAddFlag == true)
                            {
                                tdfukenprefix2 = "d_address_2";
                            }
                        }
                        // 連絡先
                        else if (this.ReportModel.SelectedDistinationItem == ((string)Application.Current.TryFindResource("PrintSettingClient")))
                        {
                            supplier_name = "d_address_" + aControl.DataField.Substring(aControl.DataField.Length - 1, 1);
                            tdfukenprefix = "prefectures_name";
                            if (doubleAddFlag == true)
                            {
                                tdfukenprefix2 = "d_address_2";
                            }
                        }
                        // 仕入先
                        else if (this.ReportModel.SelectedDistinationItem == "仕入先")
                        {
                            supplier_name = "supplier_address_" + aControl.DataField.Substring(aControl.DataField.Length - 1, 1);
                            tdfukenprefix = "suppliers_prefectures_name";
                            if (doubleAddFlag == true)
                            {
                                tdfukenprefix2 = "supplier_address_2";
                            }
                        }
                    }
                    else
                    {
                        supplier_name = "address_" + aControl.DataField.Substring(aControl.DataField.Length - 1, 1);
                        tdfukenprefix = "prefectures_name";
                    }
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    if (aControl.DataField == "宛先住所1")
                    {
                        if (tdfukenprefix2 != "")
                        {
                            // The prefecture is put in front only when its column exists in the
                            // table.
                            if (this.TargetRow.Table.Columns.Contains(tdfukenprefix))
                            {
                                textbox.Value = string.Format("{0}{1}　{2}", this.TargetRow[tdfukenprefix], this.TargetRow[supplier_name], this.TargetRow[tdfukenprefix2]);
                            }
                            else {
                                textbox.Value = string.Format("{0}　{1}", this.TargetRow[supplier_name], this.TargetRow[tdfukenprefix2]);
                            }
                        }
                        else
                        {
                            if (this.TargetRow.Table.Columns.Contains(tdfukenprefix))
                            {
                                textbox.Value = string.Format("{0}{1}", this.TargetRow[tdfukenprefix], this.TargetRow[supplier_name]);
                            }
                            else
                            {
                                textbox.Value = string.Format("{0}", this.TargetRow[supplier_name]);
                            }
                        }
                    }
                    else
                    {
                        // 宛先住所2 shows its address column alone.
                        textbox.Value = string.Format("{0}", this.TargetRow[supplier_name]);
                    }
                }
                else if (aControl.DataField == "納品先住所")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Text = string.Format("{0}{1} {2}", this.TargetRow["prefectures_name"], this.TargetRow["d_address_1"], this.TargetRow["d_address_2"]);
                }
                else if (aControl.DataField == "納品先住所郵便")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    var texttmp = "";
                    // Parts are added only when not DBNull. A space goes before the prefecture and
                    // before address 2 only when something precedes them, and address 1 follows
                    // the prefecture directly.
                    if (this.TargetRow["d_postal_code"] != System.DBNull.Value)
                    {
                        texttmp = "〒" + this.TargetRow["d_postal_code"];
                    }

                    if (this.TargetRow["prefectures_name"] != System.DBNull.Value)
                    {
                        if (texttmp != "")
                        {
                            texttmp = texttmp + " ";
                        }
                        texttmp = texttmp + this.TargetRow["prefectures_name"];
                    }

                    if (this.TargetRow["d_address_1"] != System.DBNull.Value)
                    {
                        texttmp = texttmp + this.TargetRow["d_address_1"];
                    }

                    if (this.TargetRow["d_address_2"] != System.DBNull.Value)
                    {
                        if (texttmp != "")
                        {
                            texttmp = texttmp + " ";
                        }
                        texttmp = texttmp + this.TargetRow["d_address_2"];
                    }
                    textbox.Value = texttmp;
                }
                else if (aControl.DataField == "d_m_suppliers_supplier_name")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Text = "";
                    // Prefers d_supplier_name, falls back to d_m_suppliers_supplier_name, and
                    // leaves the box empty when neither has a value.
                    if (this.TargetRow.Table.Columns.Contains("d_supplier_name"))
                    {
                        if (this.TargetRow["d_supplier_name"] != System.DBNull.Value)
                        {
                            textbox.Text = (string)this.TargetRow["d_supplier_name"];
                        }
                    }
                    else if (this.TargetRow.Table.Columns.Contains("d_m_suppliers_supplier_name"))
                    {
                        if (this.TargetRow["d_m_suppliers_supplier_name"] != System.DBNull.Value)
                        {
                            textbox.Text = (string)this.TargetRow["d_m_suppliers_supplier_name"];
                        }
                    }
                }
                else if (aControl.DataField == "担当者名")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;

                    // 担当者をクリアする 後から担当者名を設定し直す仕様変更があるため
                    textbox.Text = "";
                }
                else if (aControl.DataField == "m_supplier_staff_name")
                {
                    // 鏡見積の場合、御担当を付ける
                    if (prefix == "E_1" || prefix == "K_1")
                    {
                        GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                        // For E_1 and K_1, a non-empty staff name gets 御担当： for customer or
                        // supplier destinations and is cleared for other destinations.
                        if (textbox.Text != "")
                        {
                            if (this.ReportModel.SelectedDistinationItem == "得意先" ||
                                this.ReportModel.SelectedDistinationItem == "仕入先")
                            {
                                textbox.Text = "御担当：" + textbox.Text;
                            }
                            else
                            {
                                textbox.Text = "";
                            }
                        }
                    }
                }
                else if (aControl.DataField == "total_amount_tax_included")
                {
                    // Only non-summary boxes are set, so summed totals keep the report's own
                    // aggregate.
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // 集計なしの場合のみ金額を設定する
                    if (textbox.SummaryType == GrapeCity.ActiveReports.SectionReportModel.SummaryType.None)
                    {
                        string amount_key = null;
                        // 調整金ありの場合
                        if (this.ReportModel.ShowDepositAmount_IsChecked && this.TargetRow["allocation_remains"].ToString() != "0")
                        {
                            amount_key = "allocation_remains";
                        }
                        // 調整金なしの場合
                        else
                        {
                            amount_key = "total_amount_tax_included";
                        }
                        try
                        {
                            // Text that does not parse as a long is ignored, leaving the box's
                            // previous value.
                            textbox.Value = long.Parse(this.TargetRow[amount_key].ToString());
                        }
                        catch
                        {
                        }
                        
                        //入金履歴の場合は消費税＋調整金額へ変更
                        if (prefix == "C_2" || prefix == "C_3")
                        {
                            try
                            {
                                if (resourceType != "_U")
                                {
                                    if (!TargetRow.IsNull("total_amount_tax_included"))
                                    {
                                        long total_amount = long.Parse(TargetRow["total_amount_tax_included"].ToString());
                                        if (this.ReportModel.ShowDepositAmount_IsChecked && TargetRow["total_allocations_amount"].ToString() != "0")
                                        { 
                                            // For C_2/C_3, outside breakdown layouts, deposits
                                            // shown subtract the allocation total. For example,
                                            // 110000 − 10000 gives 100000.
                                            total_amount = total_amount - long.Parse(TargetRow["total_allocations_amount"].ToString());
                                        }
                                        textbox.Value = total_amount;
                                    }
                                    else
                                    {
                                        textbox.Value = null;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        
                        // 支払通知書は前受金を表示しない場合に、合計金額表示場所を変更する。変更後は、再計算した合計金額を表示する。
                        if (prefix == "B_1")
                        {
                            try
                            {
                                if (resourceType != "_U")
                                {
                                    if(!TargetRow.IsNull("total_amount_tax_included"))
                                    {
                                        long total_amount = long.Parse(TargetRow["total_amount_tax_included"].ToString());
                                        // For B_1 the advance payment is subtracted only in
                                        // sections whose name contains Header.
                                        if (!TargetRow.IsNull("advance_payment") && this.ReportModel.ShowAdvancePayment_IsChecked && TargetRow["advance_payment"].ToString() != "0" && section.Name.Contains("Header"))
                                        {
                                            total_amount = total_amount - long.Parse(TargetRow["advance_payment"].ToString());
                                        }
                                        textbox.Value = total_amount;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else if (aControl.DataField != null && aControl.DataField.EndsWith("date") && this.ReportData.Columns.Contains(aControl.DataField))
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // Date columns stored as strings get dashes turned into slashes.
                    if (this.ReportData.Columns[aControl.DataField].DataType == typeof(string))
                    {
                        textbox.Text = textbox.Value.ToString().Replace('-', '/');
                    }

                    // 納品日変更が選択された場合、納品書の領域ブレイクされた場合でも、指定した納品日変更を日付にセットします。
                    if (this.ReportModel.ShowDeliveryDateChange_IsChecked == true)
                    {
                        var data = "";
                        // With the delivery-date change option set, every date field here shows
                        // DeliveryYmd as yyyy/MM/dd, so the chosen date appears on every
                        // delivery-note break.
                        if (this.ReportModel.DeliveryYmd != null)
                        {
                            data = this.ReportModel.DeliveryYmd.Value.ToString("yyyy/MM/dd");
                            textbox.Text = data;
                        }
                    }
                }
                else if (aControl.DataField != null && aControl.DataField.EndsWith("today"))
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // Uses the current clock date, and caches it for F_/L_ page headers.
                    textbox.Text = DateTime.Now.ToString("yyyy/MM/dd");
                    this.sv_today = textbox.Text;
                }
                else if (aControl.DataField == "締め期間")
                {
                    var st_date = string.Empty;
                    
                    if (!this.TargetRow.IsNull("last_billing_closing_date") && this.TargetRow["last_billing_closing_date"].ToString()!="")
                    {
                        // 締め期間ですので、１日追加
                        var tmp_date = DateTime.Parse(this.TargetRow["last_billing_closing_date"].ToString());
                        // The term starts the day after the last closing date; without one, the
                        // start is empty and the text begins with " ～".
                        tmp_date = tmp_date.AddDays(1);
                        st_date = tmp_date.ToString("yyyy/MM/dd");
                    }
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // The end is the current closing date with dashes replaced by slashes. The
                    // whole text is cached for page headers.
                    textbox.Text = string.Format("{0} ～ {1}", st_date, this.TargetRow["billing_closing_date"]?.ToString().Replace("-","/"));
                    this.sv_closing_term = textbox.Text;
                }
                else if (aControl.DataField == "支払締め期間")
                {
                    var st_date = string.Empty;

                    if (!this.TargetRow.IsNull("last_payment_closing_date") &&  this.TargetRow["last_payment_closing_date"].ToString() != "")
                    {
                        // 締め期間ですので、１日追加
                        var tmp_date = DateTime.Parse(this.TargetRow["last_payment_closing_date"].ToString());
                        tmp_date = tmp_date.AddDays(1);
                        st_date = tmp_date.ToString("yyyy/MM/dd");
                    }
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Text = string.Format("{0} ～ {1}", st_date, this.TargetRow["payment_closing_date"]?.ToString().Replace("-", "/"));
                    this.sv_closing_term = textbox.Text;
                }
                else if (aControl.DataField == "対象年月")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    DateTime date;
                    if (DateTime.TryParse(this.TargetRow["target_yearmonth"].ToString(), out date))
                    {
                        // Shows year and month without zero padding; unparsable text gives an
                        // empty box.
                        textbox.Value = date.ToString("yyyy/M");
                    }
                    else
                    {
                        textbox.Value = "";
                    }
                }
                else if (aControl.DataField == "brought_forward_amount" || aControl.DataField == "payment_amount" || aControl.DataField == "last_billing_amount" || aControl.DataField == "current_withdrawal_amount" || aControl.DataField == "last_payment_amount")
                {
                    // 部分印刷の前月以前分フラグチェックボックスの状態に応じて各値を非表示にする
                    if (((String)aControl.Tag) == "brought_forward_amount" && ReportModel.ShowBroughtForwardAmount_IsChecked == false)
                    {
                        GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                        textbox.Text = "-";
                    }
                }
                else if (aControl.DataField == "billing_amount")
                {
                    // 部分印刷の前月以前分フラグチェックボックスの状態に応じて各値を非表示にする
                    if (((String)aControl.Tag) == "brought_forward_amount" && ReportModel.ShowBroughtForwardAmount_IsChecked == false && ReportModel.ShowBroughtForwardAmount_IsChecked == false)
                    {
                        GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                        // In that case the billing amount shows the row's tax-included total
                        // instead.
                        textbox.Value = TargetRow["total_amount_tax_included"];
                    }
                }
                else if (aControl.DataField == "current_payment_amount")
                {
                    // 部分印刷の前月以前分フラグチェックボックスの状態に応じて各値を非表示にする
                    if (((String)aControl.Tag) == "brought_forward_amount" && ReportModel.ShowBroughtForwardAmount_IsChecked == false && ReportModel.ShowBroughtForwardAmount_IsChecked == false)
                    {
                        GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                        textbox.Value = TargetRow["purchase_sum"];
                    }
                }
                else if (aControl.DataField == "工期")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    string construction = "";
                    // Both ends null give an empty box. Otherwise the text is "from ～ to", with
                    // each missing side left out, and dashes become slashes.
                    if (this.TargetRow["plan_construction_period_from"] == System.DBNull.Value && this.TargetRow["plan_construction_period_to"] == System.DBNull.Value)
                    {
                        textbox.Value = "";
                    }
                    else
                    {
                        if (this.TargetRow["plan_construction_period_from"] != System.DBNull.Value)
                        {
                            construction = (string)this.TargetRow["plan_construction_period_from"];
                        }
                        if (construction != "")
                        {
                            construction = construction + " ";
                        }
                        construction = construction + "～";
                        if (this.TargetRow["plan_construction_period_to"] != System.DBNull.Value)
                        {
                            construction = construction + " " + (string)this.TargetRow["plan_construction_period_to"];
                        }
                        textbox.Value = construction.Replace('-', '/');
                    }
                }
                else if (aControl.DataField == "取引先郵便番号")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // Postal code with 〒, or empty when the value is empty.
                    if (string.IsNullOrEmpty(string.Format("{0}", this.TargetRow["postal_code"])))
                    {
                        textbox.Value = string.Empty;
                    }
                    else
                    {
                        textbox.Value = string.Format("{0}{1}", "〒", this.TargetRow["postal_code"]);
                    }
                }
                else if (aControl.DataField == "取引先住所1")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Text = string.Format("{0} {1}", this.TargetRow["prefectures_name"], this.TargetRow["address_1"]);
                }
                else if (aControl.DataField == "取引先住所2")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Text = this.TargetRow["address_2"].ToString();
                }
                else if (aControl.DataField == "自社担当者名")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    string company_staff_name = "";
                    // Department name first when department_flag is 1, then a full-width space and
                    // the staff name, all prefixed by 担当：; with neither, the box is empty.
                    if (Login.m_system_setting.department_flag == 1 && this.TargetRow["m_own_company_staffs_department_name"].ToString() != "")
                    {
                        company_staff_name = this.TargetRow["m_own_company_staffs_department_name"].ToString();
                    }
                    if (this.TargetRow["m_own_company_staffs_staff_name"].ToString() != "")
                    {
                        if (company_staff_name != "")
                        {
                            company_staff_name = company_staff_name + "　";
                        }
                        company_staff_name = company_staff_name + this.TargetRow["m_own_company_staffs_staff_name"].ToString();
                    }
                    if (company_staff_name != "")
                    {
                        company_staff_name = "担当：" + company_staff_name;
                    }
                    textbox.Text = company_staff_name;
                }
                else if (aControl.DataField == "print_ymd")
                {
                    var day = "";
                    if (this.ReportModel.PrintYmd != null)
                    {
                        day = this.ReportModel.PrintYmd.Value.ToString("yyyy/MM/dd");
                    }
                    ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Text = day;
                }
                else if (aControl.DataField == "SupplierTel")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    if (!string.IsNullOrWhiteSpace(this.TargetRow["m_suppliers_tell_number"].ToString()))
                    {
                        textbox.Text = "TEL:" + this.TargetRow["m_suppliers_tell_number"].ToString();
                    }
                }
                else if (aControl.DataField == "SupplierFax")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    if (!string.IsNullOrWhiteSpace(this.TargetRow["m_suppliers_fax_number"].ToString()))
                    {
                        textbox.Text = "FAX:" + this.TargetRow["m_suppliers_fax_number"].ToString();
                    }
                }
                else if (aControl.DataField == "summary")
                {
                    // 納期を摘要に表示する
                    if (this.ReportModel.ShowDeadLine_IsChecked)
                    {
                        GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                        string dayStr = string.Empty;
                        // The summary is replaced by 納期： plus the desired date and any free text,
                        // but only when the deadline option is set.
                        if (this.TargetRow.Table.Columns.Contains("desired_delivery_date") && !string.IsNullOrWhiteSpace(this.TargetRow["desired_delivery_date"].ToString()))
                        {
                            DateTime day;
                            DateTime.TryParse(this.TargetRow["desired_delivery_date"].ToString(), out day);
                            dayStr = "納期：" + day.ToString("yyyy/MM/dd");
                        }
                        if (this.TargetRow.Table.Columns.Contains("deadline_free_text") && !string.IsNullOrWhiteSpace(this.TargetRow["deadline_free_text"].ToString()))
                        {
                            dayStr = dayStr + " " + this.TargetRow["deadline_free_text"].ToString();
                        }
                        textbox.Text = dayStr;
                    }
                }
                else if (aControl.DataField == "s_invoice_number")
                {
                    // 請求書、支払通知書は登録番号を表示
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // The registration number gets a 登録番号: label; a blank value clears the box.
                    if (!string.IsNullOrWhiteSpace(this.TargetRow["s_invoice_number"].ToString()))
                    {
                        textbox.Text = "登録番号:" + this.TargetRow["s_invoice_number"].ToString();
                    }
                    else
                    {
                        textbox.Text = string.Empty;
                    }
                }
                // These tag rules run after the field rules for every control, so they change text
                // already set above. Prefixes are added to the current text each time this method
                // runs.
                if (aControl.TagConstainsKey("ShowInCharge_Visibility") && this.ReportModel.ShowInCharge_Visibility == System.Windows.Visibility.Visible)
                {
                    aControl.Visible = this.ReportModel.ShowInCharge_IsChecked;
                }
                if (aControl.TagConstainsKey("HonorificTitle_Visibility") && this.ReportModel.HonorificTitle_Visibility == System.Windows.Visibility.Visible)
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // The honorific is appended after a full-width space to whatever text the box
                    // already holds.
                    textbox.Text = textbox.Text + "　" + this.ReportModel.SelectedHonorificTitleItem;
                }
                if (this.ReportModel.ShowDepositAmount_Visibility == System.Windows.Visibility.Visible && aControl.TagConstainsKey("ShowDepositAmount_Visibility"))
                {
                    aControl.Visible = this.ReportModel.ShowDepositAmount_IsChecked;
                }
                if (aControl.TagConstainsKey("郵便番号"))
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Text = "〒" + textbox.Text;
                }
                if (aControl.TagConstainsKey("電話番号"))
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Text = "TEL:" + textbox.Text;
                }
                if (aControl.TagConstainsKey("FAX番号"))
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    textbox.Text = "FAX:" + textbox.Text;
                }
                if (this.ReportHandler?.BeforePrint != null)
                {
                    // An optional external handler gets the chance to change each control after
                    // the built-in rules.
                    this.ReportHandler.BeforePrint(sender, e, aControl, this);
                }
            }
        }

        /// <summary>
        /// Detailのイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void Detail_Format(object sender, EventArgs e)
        {
            // Chooses row visibility and per-row control states for each detail row.
            GrapeCity.ActiveReports.SectionReportModel.Section section = (GrapeCity.ActiveReports.SectionReportModel.Section)sender;

            // 鏡じゃない場合は１行ずつだす
            if (ReportName.Substring(ReportName.Length - 6, 2).ToString() != "_H" && Prefix != "F" && Prefix != "L" && ReportName.Substring(9, 3)!="E_2")
            {
                // 前回レコードと同じ場合は次の行に進める
                if (sv_detail_idx == this.RowIndex)
                {
                    // When RowIndex still equals the value seen by the previous format, it moves
                    // one row ahead. Example: a format at RowIndex 1 after one that also saw 1
                    // moves RowIndex to 2.
                    this.RowIndex++;
                }
                else
                {
                    // _H layouts, F, L and E_2 skip this step, so RowIndex moves only through
                    // Detail_AfterPrint.
                    section.Visible = true;
                }
                sv_detail_idx = this.RowIndex;
            }
            // This counter advances on every format, whatever the layout, and chooses wkrow
            // separately from RowIndex.
            sv_detail_idx1++;

            // このセクションで使用する現在のデータ用
            DataRow wkrow = null;
            if (ReportData.Rows.Count <= sv_detail_idx1)
            {
                // Past the end, the last row is reused, so extra formats never index outside the
                // table.
                wkrow = ReportData.Rows.Cast<DataRow>().Last();
            }
            else
            {
                wkrow = ReportData.Rows[sv_detail_idx1];
            }

            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in section.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
            {
                if(aControl.Name == "LineBottom")
                {
                    detailLine = true;
                }
                // Price and total controls follow their options and skip the remaining per-row
                // logic.
                if ((ExtentionMethods.TagConstainsKey(aControl, "ShowPriceAmount_Visibility")))
                {
                    aControl.Visible = this.ReportModel.ShowPriceAmount_IsChecked;
                    continue;
                }
                if ((ExtentionMethods.TagConstainsKey(aControl, "ShowTotalAmount_Visibility")))
                {
                    aControl.Visible = this.ReportModel.ShowTotalAmount_IsChecked;
                    continue;
                }

                if (ReportData.Columns.Contains("name_type"))
                {
                    // テキストだけ構成を解析
                    if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                    {
                        if (wkrow["name_type"] != DBNull.Value)
                        {
                            // Product and remark rows show every textbox. Other name types still
                            // show product_name and amount, and other fields show only on heading
                            // rows.
                            var c_name_type = int.Parse(wkrow["name_type"].ToString());
                            // 通常品が押されている場合は表示
                            if (c_name_type == (int)NameType.Product)
                            {
                                aControl.Visible = true;
                            }
                            else if (c_name_type == (int)NameType.Remark)
                            {
                                aControl.Visible = true;
                            }
                            else if (aControl.DataField == "product_name" || aControl.DataField == "amount")
                            {
                                aControl.Visible = true;
                            }
                            else if (ReportData.Columns.Contains("heading_flag"))
                            {
                                // When heading_flag exists but is not "1", visibility is left as
                                // it was set for the previous row.
                                if (wkrow["heading_flag"].ToString() == "1")
                                {
                                    aControl.Visible = true;
                                }
                            }
                            else
                            {
                                aControl.Visible = false;
                            }
                        }
                    }
                }
                else
                {
                    // DateTime型を自動でMM/dd表示にする
                    if (aControl is GrapeCity.ActiveReports.SectionReportModel.TextBox)
                    {
                        GrapeCity.ActiveReports.SectionReportModel.TextBox TextBoxControl = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                        DateTime dt;
                        if (TextBoxControl.TagConstainsKey("month_day") && aControl.Tag.ToString() == "month_day" && DateTime.TryParse(TextBoxControl.Text, out dt))
                        {
                            // Controls tagged month_day show a parsable date as M/d, for example
                            // 3/5.
                            TextBoxControl.Value = dt.ToString("M/d");
                        }

                        if (TextBoxControl.TagConstainsKey("total_guid") && aControl.Tag.ToString() == "total_guid")
                        {
                            if (TextBoxControl.Text.Length >= 4)
                            {
                                // Captions starting with 【消費税, or exactly 【合計】, align right; all
                                // other captions, including those shorter than four characters,
                                // align left.
                                if (TextBoxControl.Text.Substring(0, 4) == "【消費税" || TextBoxControl.Text == "【合計】")
                                {
                                    TextBoxControl.Alignment = GrapeCity.ActiveReports.Drawing.TextAlignment.Right;
                                }
                                else
                                {
                                    TextBoxControl.Alignment = GrapeCity.ActiveReports.Drawing.TextAlignment.Left;
                                }
                            }
                            else
                            {
                                TextBoxControl.Alignment = GrapeCity.ActiveReports.Drawing.TextAlignment.Left;
                            }
                        }
                    }
                }

                bool hFlag1 = false;
                if (ReportData.Columns.Contains("heading_flag"))
                {
                    if (wkrow["heading_flag"].ToString() == "1")
                    {
                        hFlag1 = true;
                    }
                }

                // Heading rows show heading_on cells and hide heading_off ones; normal rows do the
                // opposite. The heading cell set up in SetReportParameter thereby replaces the
                // column cells.
                if (hFlag1)
                {
                    if ((ExtentionMethods.TagConstainsKey(aControl, "heading_on")) && aControl.Tag.ToString() == "heading_on")
                    {
                        aControl.Visible = true;
                    }
                    if ((ExtentionMethods.TagConstainsKey(aControl, "heading_off")) && aControl.Tag.ToString() == "heading_off")
                    {
                        aControl.Visible = false;
                    }
                }
                else
                {
                    if ((ExtentionMethods.TagConstainsKey(aControl, "heading_on")) && aControl.Tag.ToString() == "heading_on")
                    {
                        aControl.Visible = false;
                    }
                    if ((ExtentionMethods.TagConstainsKey(aControl, "heading_off")) && aControl.Tag.ToString() == "heading_off")
                    {
                        aControl.Visible = true;
                    }
                }

                if (this.ReportHandler?.BeforePrint != null)
                {
                    // The external handler runs once per control inside the loop and again in the
                    // loop below.
                    this.ReportHandler.BeforePrint(sender, e, aControl, this);
                }
            }

            // ページブレイク
            if (ReportData.Columns.Contains("page_break"))
            {
                ((GrapeCity.ActiveReports.SectionReportModel.Detail)section).NewPage = (bool)this.TargetRow["page_break"] ? GrapeCity.ActiveReports.SectionReportModel.NewPage.After : GrapeCity.ActiveReports.SectionReportModel.NewPage.None;
            }
            // Runs after the page break for this row has been set from TargetRow's page_break, so
            // the handler sees the final NewPage value.
            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in section.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
            {
                if (this.ReportHandler?.BeforePrint != null)
                {
                    this.ReportHandler.BeforePrint(sender, e, aControl, this);
                }
            }
        }

        /// <summary>
        /// Detailのイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void Detail_BeforePrint(object sender, EventArgs e)
        {
            GrapeCity.ActiveReports.SectionReportModel.Section section = (GrapeCity.ActiveReports.SectionReportModel.Detail)sender;
            foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in section.Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
            {
                if ((String)aControl.Tag == "price_amount")
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    // Price amounts are blanked at print time when the price option is off.
                    if (this.ReportModel.ShowPriceAmount_IsChecked == false)
                    {
                        textbox.Text = string.Empty;
                    }
                }
                else if (aControl.DataField != null && aControl.DataField.EndsWith("date") && this.ReportData.Columns.Contains(aControl.DataField))
                {
                    GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    if (this.ReportData.Columns[aControl.DataField].DataType == typeof(string))
                    {
                        // String date columns get dashes turned into slashes.
                        textbox.Text = textbox.Value.ToString().Replace('-', '/');
                    }
                }
                else if ((string)aControl.Tag == "案件ステータス")
                {
                    var textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                    if (textbox.Value.ToString()!= "")
                    {
                        // A non-empty status code is shown as its ProjectSlipEnum.Status display
                        // name.
                        textbox.Text = EnumDisplayName.GetName((ProjectSlipEnum.Status)int.Parse(textbox.Value.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Detailのイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void Detail_AfterPrint(object sender, EventArgs e)
        {
            // Records the group value of the row just printed before moving on, so the next page
            // header can tell whether the group continues.
            if (this.GroupKey != null && this.ReportData != null && this.ReportData.Columns.Contains(this.GroupKey) && this.ReportData.Rows.Count > this.RowIndex)
            {
                this.BeforeGroupValue = string.Format("{0}", this.TargetRow[this.GroupKey]);
            }
            // Advances the shared cursor after every printed detail.
            this.RowIndex++;
        }

        /// <summary>
        /// GroupFooterのFormatイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void GroupFooter_Format(object sender, EventArgs e)
        {
            // Steps back one row so the visibility rules read the last printed detail row, then
            // restores the cursor.
            this.RowIndex--;
            this.PageHeader_Format(sender, e);
            this.RowIndex++;
        }

        /// <summary>
        /// GroupFooterのBeforePrintイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void GroupFooter_BeforePrint(object sender, EventArgs e)
        {
            // The full resource name is used here: two characters at index 9 give the type, and
            // the two before the last four give the suffix.
            String prefix = ReportName.Substring(9, 2);
            String resourceType = ReportName.Substring(ReportName.Length - 6, 2);
            // Breakdown and cover-with-breakdown footers get the totals saved by the group header
            // instead of bound values.
            if ((prefix == "A_" || prefix == "B_" || prefix == "C_") && resourceType == "_U" || this.IsCoverBreakdown)
            {
                foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in ((GrapeCity.ActiveReports.SectionReportModel.Section)sender).Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                {
                    if (aControl.DataField != null)
                    {
                        if (aControl.DataField == "total_amount")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_footer_amount;
                        }
                        else if (aControl.DataField == "tax_amount")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_footer_tax;
                        }
                        else if (aControl.DataField == "total_amount_tax_included")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_footer_amount_tax_included;
                        }
                        else if (aControl.DataField == "advance_payment")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_footer_advance_payment;
                        }
                        else if (aControl.DataField == "standard_total_amount")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_standard_total_amount;
                        }
                        else if (aControl.DataField == "reduction_total_amount")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_reduction_total_amount;
                        }
                        else if (aControl.DataField == "standard_tax_amount")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_standard_tax_amount;
                        }
                        else if (aControl.DataField == "reduction_tax_amount")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_reduction_tax_amount;
                        }
                        else if (aControl.DataField == "total_allocations_amount")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_total_allocations_amount;
                        }
                    }
                }
            }

            // Steps back so the group-header logic below reads the last printed row.
            this.RowIndex--; // Format が [++]されているから,-1して元に戻す

            if(prefix =="F_" || prefix == "L_")
            {
                foreach (GrapeCity.ActiveReports.SectionReportModel.ARControl aControl in ((GrapeCity.ActiveReports.SectionReportModel.Section)sender).Controls.Cast<GrapeCity.ActiveReports.SectionReportModel.ARControl>())
                {
                    if (aControl.DataField != null)
                    {
                        // F_/L_ footers show the saved totals and force these boxes visible before
                        // the row layout is chosen.
                        if (aControl.DataField == "total_amount")
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                            textbox.Value = sv_footer_amount;
                            textbox.Visible = true;
                        }
                        else if (aControl.DataField == "tax_amount")
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                            textbox.Value = sv_footer_tax;
                            textbox.Visible = true;
                        }
                        else if (aControl.DataField == "standard_total_amount")
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                            textbox.Value = sv_standard_total_amount;
                            textbox.Visible = true;

                        }
                        else if (aControl.DataField == "reduction_total_amount")
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                            textbox.Value = sv_reduction_total_amount;
                            textbox.Visible = true;
                        }
                        else if (aControl.DataField == "standard_tax_amount")
                        {
                            GrapeCity.ActiveReports.SectionReportModel.TextBox textbox = (GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl;
                            textbox.Value = sv_standard_tax_amount;
                            textbox.Visible = true;
                        }
                        else if (aControl.DataField == "reduction_tax_amount")
                        {
                            ((GrapeCity.ActiveReports.SectionReportModel.TextBox)aControl).Value = sv_reduction_tax_amount;
                        }
                    }
                    // When the reduced-rate amounts read "0" (tax "0" or "(0)"), their rows are
                    // hidden and the standard-rate row moves to the second-row top.
                    if ((sv_reduction_total_amount == "0" && sv_reduction_tax_amount == "0") || (sv_reduction_total_amount== "0" && sv_reduction_tax_amount == "(0)"))
                    {
                        if (aControl.Name.Contains("reduction_total_amount_text") || aControl.Name.Contains("reduction_total_amount") || aControl.Name.Contains("reduction_tax_amount_text") || aControl.Name.Contains("reduction_tax_amount"))
                        {
                            aControl.Height = 0F;
                            aControl.Visible = false;
                        }
                        if (aControl.Name.Contains("standard_total_amount_text") || aControl.Name.Contains("standard_total_amount") || aControl.Name.Contains("standard_tax_amount_text") || aControl.Name.Contains("standard_tax_amount"))
                        {
                            aControl.Top = F_1_2LINETOP;
                            aControl.Visible = true;
                        }
                        if (prefix == "F_")
                        {
                            if (aControl.Name.Contains("Shape2") || aControl.Name.Contains("Line3"))
                            {
                                // The F_ frame and its line shrink to the two-row height.
                                aControl.Height = F_1_2LINEHEIGHT;
                            }
                        }
                        if (prefix == "F_")
                        {
                            if (aControl.Name.Contains("Line2") || aControl.Name.Contains("Line9"))
                            {
                                aControl.Visible = false;
                            }
                        }
                        if (prefix == "L_")
                        {
                            // L_ layouts use Shape3 instead of Shape2 for the same frame.
                            if (aControl.Name.Contains("Shape3") || aControl.Name.Contains("Line3"))
                            {
                                aControl.Height = F_1_2LINEHEIGHT;
                            }
                        }
                        if (prefix == "L_")
                        {
                            if (aControl.Name.Contains("Line2") || aControl.Name.Contains("Line9"))
                            {
                                aControl.Visible = false;
                            }
                        }
                        if (prefix == "L_")
                        {
                            if (aControl.Name.Contains("Line2") || aControl.Name.Contains("Line9"))
                            {
                                aControl.Visible = false;
                            }
                        }
                        if (aControl.Name.Contains("Label11"))
                        {
                            // Label11 collapses to zero height when no reduced-rate rows remain.
                            aControl.Height = 0f;
                        }
                    }
                    else if (sv_standard_total_amount == "0" && sv_standard_tax_amount == "0" || (sv_standard_total_amount == "0" && sv_standard_tax_amount == "(0)"))
                    {
                        // When only the standard-rate amounts are zero, those rows are hidden and
                        // the reduced-rate row moves to the second-row top instead.
                        if (aControl.Name.Contains("standard_total_amount_text") || aControl.Name.Contains("standard_total_amount") || aControl.Name.Contains("standard_tax_amount_text") || aControl.Name.Contains("standard_tax_amount"))
                        {
                            aControl.Height = 0f;
                            aControl.Visible = false;
                        }
                        if (aControl.Name.Contains("reduction_total_amount_text") || aControl.Name.Contains("reduction_total_amount") || aControl.Name.Contains("reduction_tax_amount_text") || aControl.Name.Contains("reduction_tax_amount"))
                        {
                            aControl.Top = F_1_2LINETOP;
                            aControl.Visible = true;
                        }
                        if (prefix == "F_")
                        {
                            if (aControl.Name.Contains("Shape2") || aControl.Name.Contains("Line3"))
                            {
                                aControl.Height = F_1_2LINEHEIGHT;
                            }
                        }
                        if (prefix == "F_")
                        {
                            if (aControl.Name.Contains("Line2") || aControl.Name.Contains("Line9"))
                            {
                                aControl.Visible = false;
                            }
                        }
                        if(prefix =="L_")
                        {
                            if (aControl.Name.Contains("Shape3") || aControl.Name.Contains("Line3"))
                            {
                                aControl.Height = F_1_2LINEHEIGHT;
                            }
                        }
                        if (prefix == "L_")
                        {
                            if (aControl.Name.Contains("Line2") || aControl.Name.Contains("Line9"))
                            {
                                aControl.Visible = false;
                            }
                        }
                        if (aControl.Name.Contains("Label11"))
                        {
                            aControl.Height = F_1_1LINEHEIGHT;
                        }
                    }
                    else
                    {
                        // With both rates present, the reduced row takes the second row, the
                        // standard row the third, and the frame grows to the three-row height.
                        if (aControl.Name.Contains("reduction_total_amount_text") || aControl.Name.Contains("reduction_total_amount") || aControl.Name.Contains("reduction_tax_amount_text") || aControl.Name.Contains("reduction_tax_amount"))
                        {
                            aControl.Top = F_1_2LINETOP ;
                            aControl.Height = F_1_1LINEHEIGHT;
                            aControl.Visible = true;
                        }
                        if (aControl.Name.Contains("standard_total_amount_text") || aControl.Name.Contains("standard_total_amount") || aControl.Name.Contains("standard_tax_amount_text") || aControl.Name.Contains("standard_tax_amount"))
                        {
                            aControl.Top = F_1_3LINETOP;
                            aControl.Visible = true;
                        }
                        if (prefix == "F_")
                        {
                            if (aControl.Name.Contains("Shape2") || aControl.Name.Contains("Line3"))
                            {
                                aControl.Height = F_1_3LINEHEIGHT;
                            }
                        }
                        if (prefix == "F_")
                        {
                            if (aControl.Name.Contains("Line2") || aControl.Name.Contains("Line9"))
                            {
                                // The separator lines are shown again in the three-row case,
                                // because a previous footer may have hidden them.
                                aControl.Visible = true;
                            }
                        }
                        if(prefix == "L_")
                        {
                            if (aControl.Name.Contains("Shape3") || aControl.Name.Contains("Line3"))
                            {
                                aControl.Height = F_1_3LINEHEIGHT;
                            }
                        }
                        if (prefix == "L_")
                        {
                            if (aControl.Name.Contains("Line2") || aControl.Name.Contains("Line9"))
                            {
                                aControl.Visible = true;
                            }
                        }
                        if (aControl.Name.Contains("Label11"))
                        {
                            aControl.Height = F_1_1LINEHEIGHT;
                        }
                    }
                }
            }
            // Footers then run the group-header field logic, such as transfer targets and dates,
            // against the last printed row.
            this.GroupHeader_BeforePrint(sender, e);
            // Moves the cursor forward again so the next detail continues from where it left off.
            this.RowIndex++; // Format で [-1] しているので [+1]して元に戻す
        }

        #endregion

    }
}

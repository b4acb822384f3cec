/*
 * Builds the window that edits slip cost detail rows in a SpreadGrid and handles a few display
 * events. The constructor loads the XAML, sets a new C_2_7_4ViewModel as DataContext and then
 * calls InitializedCenterSlipGrid. That method lays out every column by index in three blocks:
 * fixed left columns, center columns taken from the project's slip item pattern (or a default set
 * of seven), and fixed right columns. It records each column name's index in _columnPosition and
 * hands that map, the block counts and the grid itself to the C_2ViewModel, so view-model code can
 * find cells by name. The remaining handlers strip the native system menu, resize the expander
 * row, position header tooltips and close them after a delay, and open help popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Common;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Tools;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2_7_4Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_7_4Window : Window
    {
        #region ウィンドウサイズ変更制限用
        //ウィンドウの最大化、最小化ボタン無効処理に必要
        const int GWL_STYLE = -16;
        /// <summary>
        /// Window style bit for the title-bar system menu. It is cleared below, which also removes
        /// the caption buttons that depend on it. GWL_STYLE (-16) is the GetWindowLong index that
        /// selects the window style word.
        /// </summary>
        const int WS_SYSMENU = 0x00080000;

        /// <summary>
        /// Win32 call that reads a 32-bit window attribute; here it is only used with GWL_STYLE to
        /// fetch the current style bits.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Win32 call that writes the style word back after the system-menu bit has been masked
        /// out.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Runs once the native window handle exists; before this point WindowInteropHelper.Handle
        /// is still zero, so the style change cannot be done in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The base call runs first so the SourceInitialized event still fires for any other
            // listeners before the style is changed.
            base.OnSourceInitialized(e);

            // Gets the HWND behind this WPF window, which the user32 calls need.
            IntPtr windowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            int lWindowStyle = GetWindowLong(windowHandle, GWL_STYLE);
            // Clears only the system-menu bit and keeps every other style bit. For example,
            // 0x16CF0000 & ~0x00080000 gives 0x16C70000.
            lWindowStyle &= ~WS_SYSMENU;
            // Writes the modified style back; the title bar then shows no system menu and no
            // caption buttons.
            SetWindowLong(windowHandle, GWL_STYLE, lWindowStyle);
        }
        #endregion

        // 中央領域のカラム数
        private int _centerColCount = 0;
        // 左領域のカラム数
        private int _leftColCount = 0;

        /// <summary>
        /// Set once in the constructor from whatever DataContext InitializeComponent left, cast to
        /// C_2ViewModel; it is null when that context is missing or of another type.
        /// </summary>
        private C_2ViewModel vmC2;
        /// <summary>
        /// The window's own view model, assigned in the same statement that makes it the
        /// DataContext, so both refer to one object.
        /// </summary>
        private C_2_7_4ViewModel vm;

        //該当カラムが何レ位置にあるかを記録
        private Dictionary<string, int> _columnPosition = new Dictionary<string, int>();

        //摘要列の文字出力可能文字の補足文字列
        private string _tipsString = "文字出力可能";

        // 粗利基準区分
        private int? gross_profit_calc_kubun = 0;

        /// <summary>
        /// Leaves the window empty. InitializeComponent is not called, so there is no XAML content,
        /// no DataContext and no grid setup.
        /// </summary>
        public C_2_7_4Window()
        {
        }

        /// <summary>
        /// The order matters. InitializeComponent must run first so CenterSlipGrid and the window
        /// resources exist. The DataContext is replaced before the grid is built because
        /// InitializedCenterSlipGrid reads the view model back from DataContext. tab_id is stored
        /// before that call because the method copies it into the view model.
        /// </summary>
        public C_2_7_4Window(int? tab_id, t_project_slip_details key)
        {
            InitializeComponent();
            // Reads the DataContext produced by the XAML before the next statement overwrites it.
            this.vmC2 = this.DataContext as C_2ViewModel;
            // The tab id and the slip detail key are passed to the new view model, which supplies
            // the rows shown in the grid.
            this.DataContext = this.vm = new C_2_7_4ViewModel(tab_id, key);
            // The same tab id is kept as the gross profit calculation kind and later copied into
            // the view model.
            this.gross_profit_calc_kubun = tab_id;
            // Columns can only be configured once the view model is in place, because the method
            // binds ItemsSource and reads flags and commands from it.
            InitializedCenterSlipGrid();

        }

        /// <summary>
        /// csliSlipInput(伝票入力)コントロールの初期化
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            // Upper and lower limits for the quantity number cells in the pattern layout
            // (±99,999). The default layout uses the upper limit with a floor of 0.
            var RETAIL_PRICE_MAXVALUE = 99999;         //v0.9 小売価格用代替値設定
            var RETAIL_PRICE_MINVALUE = -99999;        //v0.9 小売価格用代替値設定

            // Limits for the price, amount and retail unit price number cells: ±999,999,999.
            var AMOUNT_MAXVALUE = 999999999;         //v0.9 金額用代替値設定
            var AMOUNT_MINVALUE = -999999999;        //v0.9 金額用代替値設定

            // Both casts read the object set in the constructor. seigyo supplies the shared lists,
            // visibility flags, lookup commands and the project detail. If that object is not a
            // C_2ViewModel, seigyo is null and reading the project detail throws
            // NullReferenceException.
            var seigyo = this.DataContext as C_2ViewModel;
            var viewModel = this.DataContext as C_2_7_4ViewModel;
            // The gross profit kind is pushed into the view model before any column or row binding
            // happens.
            viewModel.gross_profit_calc_kubun = this.gross_profit_calc_kubun;
            SettingManager.Load();

            // The pattern decides the center block. When it is non-null, its column_name_N,
            // colspan_N and width_N properties drive the loop below. When it is null, a fixed
            // default set of seven columns is used instead.
            m_slip_item_patterns pattern = seigyo.ProjectDetail.m_slip_item_pattern;

            // Clears the grid before it is reconfigured, then the following settings fix its look
            // and behavior.
            CenterSlipGrid.ClearRange(-1, -1, -1, -1, ClipboardCopyOptions.All);
            // With auto-generation off, only the columns configured by index below are bound, each
            // through its own PropertyDataField.
            CenterSlipGrid.AutoGenerateColumns = false;
            CenterSlipGrid.RowHeader.IsVisible = false;
            CenterSlipGrid.DefaultRowHeight = 40;
            CenterSlipGrid.DefaultHeaderRowHeight = 26;
            // Both scrollbars are hidden on this grid, and vertical scrolling is set to move in
            // pixels rather than whole rows.
            CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Pixel;
            CenterSlipGrid.HighlightHeader = HighlightHeader.Off;
            CenterSlipGrid.CanUserResizeRows = false;
            CenterSlipGrid.CanUserResizeColumns = true;
            // Cut, copy and paste are allowed, with all paste options enabled.
            CenterSlipGrid.CanUserCutCopyPaste = true;
            CenterSlipGrid.ClipboardOptions = 0;
            CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.All;
            CenterSlipGrid.CanUserFilterColumns = false;
            // Enter is rebound to the grid's move-right navigation command, so pressing Enter
            // advances to the next cell in the row instead of the next row.
            CenterSlipGrid.InputBindings.Add(new KeyBinding(
  CenterSlipGrid.NavigationCommands.MoveRight,
  new KeyGesture(System.Windows.Input.Key.Enter)));

            // The first setter of each named style must hold a value whose string form
            // ColorConverter can parse as a color (such as "#FFEEEEEE"). Otherwise the cast or the
            // conversion throws. The brush from the OddRowColor style is added first, and the one
            // from EvenRowColor second.
            var evenColor = (this.Resources["OddRowColor"] as Style).Setters[0] as Setter;
            string evenValue = evenColor.Value.ToString();
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow
            {
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(evenValue)),
            });
            // Second alternating-row entry, taken from the EvenRowColor style in the same way.
            var oddColor = (this.Resources["EvenRowColor"] as Style).Setters[0] as Setter;
            string oddValue = oddColor.Value.ToString();
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow
            {
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oddValue)),
            });

            // Tips are shown on column headers only. The center columns fill in CellTipContent
            // below, with a length hint ending in _tipsString.
            CenterSlipGrid.ShowCellTips = CellTips.ColumnHeader;
            // Rows come from the view model's collection, and each column's PropertyDataField
            // names a property on those row objects.
            CenterSlipGrid.ItemsSource = viewModel.disp_project_slip_cost_input_details;

            // Default cell type instances. Several are later replaced by SlipTool factory results
            // before they are assigned to a column.
            var numberCellType = new NumberCellType();
            var textCellType = new TextCellType();
            var comboBoxCellType = new ComboBoxCellType();
            var buttonCellType = new ButtonCellType();

            //チェックボックス
            var columnTemp = 0;
            // Left block, fixed order by index: 0 IsChecked, 1 copy button, 2 tab_id, 3
            // heading_flag (hidden), 4 name_type (hidden), 5 product_cd, 6 its lookup button, 7
            // m_product_id (hidden). columnTemp is advanced after each one, and TabIndex mirrors
            // the index for focusable columns.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "IsChecked" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[columnTemp].Width = 58;
            CenterSlipGrid.Columns[columnTemp].Name = "IsChecked";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            // Dictionary.Add throws ArgumentException on a repeated key, so every fixed column
            // Name in this grid has to be unique; a pattern column takes over the entry of its name.
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
            ++columnTemp;

            //複写ボタン
            buttonCellType = SlipTool.GetButtonCellType(viewModel.CopyRowCommand, CenterSlipGrid, "引継");
            // The copy column has no DataField. Its button runs the view model's CopyRowCommand
            // against CenterSlipGrid.
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["copy_button"];
            CenterSlipGrid.Columns[columnTemp].Width = 58;
            CenterSlipGrid.Columns[columnTemp].Name = "copy_button";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].CellType = buttonCellType;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            ++columnTemp;
            //スリップ行ID
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "tab_id" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["tab_id"];
            CenterSlipGrid.Columns[columnTemp].Width = 80;
            CenterSlipGrid.Columns[columnTemp].Name = "tab_id";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            // The combo box is filled from seigyo.tabList, a list of int/string pairs, using the
            // "Value" and "Key" member names.
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetComboBoxCellType<KeyValuePair<int, string>>("Value", "Key", seigyo.tabList, false);
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            ++columnTemp;

            //見出しフラグ
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "heading_flag" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["heading_flag"];
            CenterSlipGrid.Columns[columnTemp].Width = 40;
            CenterSlipGrid.Columns[columnTemp].Name = "heading_flag";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetCheckBoxCellType();
            // The column is hidden but still bound and still recorded in _columnPosition, so code
            // can reach it by name.
            CenterSlipGrid.Columns[columnTemp].IsVisible = false;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            ++columnTemp;

            //名称区分
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "name_type" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[columnTemp].Width = 80;
            CenterSlipGrid.Columns[columnTemp].Name = "name_type";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            // The name_type combo box is filled from seigyo.ItemCategoryList, again with the
            // "Value" and "Key" member names.
            comboBoxCellType = SlipTool.GetComboBoxCellType<KeyValuePair<int, string>>("Value", "Key", seigyo.ItemCategoryList, false);
            CenterSlipGrid.Columns[columnTemp].CellType = comboBoxCellType;
            CenterSlipGrid.Columns[columnTemp].IsVisible = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            ++columnTemp;

            //商品コード
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "product_cd" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[columnTemp].Width = 62;
            CenterSlipGrid.Columns[columnTemp].Name = "product_cd";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            // The product code column and its lookup button both follow IsSlipItemProductCdFlag,
            // so they appear or disappear together.
            CenterSlipGrid.Columns[columnTemp].IsVisible = seigyo.IsSlipItemProductCdFlag;
            // The maximum input length comes from Item1 of the product_cd entry in
            // Const.ProjectSlipItemLengh.
            textCellType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["product_cd"].Item1);
            CenterSlipGrid.Columns[columnTemp].CellType = textCellType;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
            ++columnTemp;

            //buttonの作成
            CenterSlipGrid.Columns[columnTemp].Name = "btn_product_cd";
            // A 20-pixel button column that never takes keyboard focus. TabIndex -1 and Focusable
            // false keep Tab and Enter navigation off it.
            CenterSlipGrid.Columns[columnTemp].Width = 20;
            CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].IsVisible = seigyo.IsSlipItemProductCdFlag;
            // Clicking the button runs the product lookup command from seigyo.
            buttonCellType = SlipTool.GetButtonCellType(seigyo.OpenRefProductsCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[columnTemp].CellType = buttonCellType;
            // The header of the product code column is widened over the button column, so both
            // share one header cell.
            CenterSlipGrid.ColumnHeader[0, columnTemp - 1].ColumnSpan = 2;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            ++columnTemp;

            //商品マスタID
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "m_product_id" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["m_product_id"];
            // Zero width plus IsVisible false keeps m_product_id in the row data and in
            // _columnPosition without showing it, and the read-only cell type blocks edits.
            CenterSlipGrid.Columns[columnTemp].Width = 0;
            CenterSlipGrid.Columns[columnTemp].Name = "m_product_id";
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(0, isReadOnly: true);
            CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            CenterSlipGrid.Columns[columnTemp].IsVisible = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            // Counts the left block by its last index: columns 0 to 7 give _leftColCount = 8.
            _leftColCount = columnTemp + 1;

            //定義書より各列を列挙
            if (pattern != null)
            {
                //中央スリップ領域
                for (int i = 1; i <= 11; ++i)
                {
                    // Reads column_name_1 to column_name_11 by reflection. GetProperty returns
                    // null for a missing property name, so all eleven properties must exist on
                    // m_slip_item_patterns.
                    var column = typeof(m_slip_item_patterns).GetProperty("column_name_" + i).GetValue(pattern);
                    // The first null or empty name ends the loop, so any names after a gap are
                    // ignored.
                    if (column == null || string.IsNullOrEmpty((string)column)) { break; }
                    // The index is advanced before use, so the first pattern column lands right
                    // after the left block (index 8).
                    ++columnTemp;

                    //カラムの設定
                    CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = column.ToString() };
                    // The column name is the pattern's property name, and it is also used as the
                    // DataField, so it must match a property on the row type.
                    CenterSlipGrid.Columns[columnTemp].Name = column.ToString();
                    CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList[column.ToString()];
                    // Header tips for pattern columns render through the HeaderTemplate resource,
                    // whose Border_Loaded handler positions the tooltip.
                    CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContentTemplate = this.Resources["HeaderTemplate"] as DataTemplate;
                    // Pattern ids above 4 take Item2 of the tip pair, and the rest take Item1. The
                    // standard and remark cases below replace this tip with one keyed by pattern
                    // id.
                    if (pattern.id > 4)//スリップ摘要A/B/Cの場合
                    {
                        CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipItemTips[column.ToString()].Item2 + _tipsString;
                    }
                    else
                    {
                        CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipItemTips[column.ToString()].Item1 + _tipsString;
                    }
                    CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
                    // _centerColCount adds up colspan rather than counting names, so a text column
                    // with a lookup button counts as 2 and a null colspan as 1. int.Parse throws if
                    // colspan is not numeric.
                    var colspan = typeof(m_slip_item_patterns).GetProperty("colspan_" + i).GetValue(pattern);
                    // For example, colspans of 2, null and 1 add 2 + 1 + 1 = 4.
                    _centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());
                    int width;
                    // A null width_N throws at ToString. A non-numeric value leaves width at 0
                    // because TryParse fails.
                    int.TryParse(typeof(m_slip_item_patterns).GetProperty("width_" + i).GetValue(pattern).ToString(), out width);
                    // A colspan of "2" means a lookup button follows, so 20 pixels are taken from
                    // the configured width. A width of 250 becomes a 230-pixel text column plus a
                    // 20-pixel button, still 250 in total.
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        width -= 20;
                    }
                    CenterSlipGrid.Columns[columnTemp].Width = (double)width;
                    // The maximum length is read for every pattern column, but only the text cases
                    // below use it.
                    var maxLength = Const.ProjectSlipItemLengh[column.ToString()].Item1;
                    // column is an object, so each case matches only when it holds a string equal
                    // to that constant.
                    switch (column)
                    {
                        // Text columns are left-aligned and top-aligned with a small top padding,
                        // limited to maxLength characters.
                        case "product_cd":
                        case "maker_name":
                        case "unit_name":
                        case "product_name":
                            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(maxLength);
                            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[columnTemp].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        case "standard":
                            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(maxLength);
                            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[columnTemp].Padding = new Thickness(1, 4, 0, 0);
                            // The standard column's header tip is replaced by Item2 of the remarks
                            // tip pair for this pattern id.
                            CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipRemarksTips[pattern.id].Item2 + _tipsString;
                            break;
                        case "event_place":
                        case "place":
                            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(maxLength);
                            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[columnTemp].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        case "remark":
                            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(maxLength);
                            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[columnTemp].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = (Math.Floor(CenterSlipGrid.Columns[columnTemp].Width / 14) * 2) + _tipsString;
                            // The remark header tip comes from Item1 of the remarks tip pair keyed
                            // by pattern id, followed by _tipsString.
                            CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipRemarksTips[pattern.id].Item1 + _tipsString;
                            break;
                        case "quantity":
                            // Quantity accepts -99,999 to 99,999, shown with digit grouping and
                            // two fixed decimals.
                            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool
                                .GetNumberCellType(RETAIL_PRICE_MAXVALUE, RETAIL_PRICE_MINVALUE, new NumberFieldSet("###,##0.00,,,-,"));
                            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        case "price":
                        case "amount":
                            // Price and amount accept ±999,999,999, shown as grouped integers with
                            // no decimals.
                            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool
                                .GetNumberCellType(AMOUNT_MAXVALUE, AMOUNT_MINVALUE, new NumberFieldSet("###,###,###,##0,,,-,"));
                            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        // Any other column name gets no cell type here, only the shared settings
                        // that follow.
                        default:
                            break;
                    }
                    // These settings apply to every pattern column after the switch. The font, top
                    // alignment, padding and the non-resizable flag are the same whatever case
                    // matched.
                    CenterSlipGrid.Columns[columnTemp].FontFamily = new FontFamily("MS Mincho");
                    CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Top;
                    CenterSlipGrid.Columns[columnTemp].Padding = new Thickness(1, 4, 0, 0);
                    CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                    // The indexer is used instead of Add. For example, if the pattern lists
                    // product_cd, _columnPosition["product_cd"] moves from the left block's 5 to
                    // this center index.
                    _columnPosition[CenterSlipGrid.Columns[columnTemp].Name] = columnTemp;

                    //buttonの作成

                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        // The button takes the next index. Insert places a new column there and
                        // shifts later columns right, which are all still unconfigured at this
                        // point.
                        ++columnTemp;
                        CenterSlipGrid.Columns.Insert(columnTemp, 1);
                        // unit_name opens the system names lookup; every other column with a
                        // colspan of 2 opens the product lookup.
                        buttonCellType = SlipTool.GetButtonCellType("unit_name".Equals(column) ? seigyo.OpenRefSystemNamesCommand : seigyo.OpenRefProductsCommand, CenterSlipGrid, "▼");
                        CenterSlipGrid.Columns[columnTemp].CellType = buttonCellType;
                        CenterSlipGrid.Columns[columnTemp].Name = "btn_" + column.ToString();
                        CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Center;
                        // Removing the left border makes the button look attached to the text
                        // column before it.
                        CenterSlipGrid.Columns[columnTemp].BorderLeft = null;
                        CenterSlipGrid.Columns[columnTemp].Width = 20;
                        CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
                        CenterSlipGrid.Columns[columnTemp].Focusable = false;
                        CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                        // Add throws ArgumentException if a btn_ name is already present, for
                        // example if the pattern lists the same column twice with a colspan of 2.
                        _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
                        //自社品番,商品名の欄を結合
                        CenterSlipGrid.ColumnHeader[0, columnTemp - 1].ColumnSpan = 2;
                    }
                }
            }
            else
            {
                //自社品番------------------
                columnTemp++;
                // Default center block when there is no pattern: product_name, standard, quantity,
                // unit_name, price, amount and remark at indices 8 to 14. _centerColCount is not
                // increased on this path, so it stays 0.
                CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "product_name" };
                CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["product_name"];
                CenterSlipGrid.Columns[columnTemp].Width = 250;
                CenterSlipGrid.Columns[columnTemp].Name = "product_name";
                CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
                // Default columns take their header tip from Item2 of the tip pair.
                CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipItemTips[(("product_name".ToString()))].Item2 + _tipsString;
                var maxLength2 = Const.ProjectSlipItemLengh["product_name"].Item1;
                CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(maxLength2);
                //--------------------------
                //型番---------------------
                //--------------------------
                ++columnTemp;
                CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "standard" };
                CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[columnTemp].Width = 150;
                CenterSlipGrid.Columns[columnTemp].Name = "standard";
                CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
                CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipItemTips[(("standard".ToString()))].Item2 + _tipsString;
                var maxLength = Const.ProjectSlipItemLengh["standard"].Item1;
                CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(maxLength);
                //--------------------------
                //数量---------------------
                //--------------------------
                ++columnTemp;
                CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "quantity" };
                CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[columnTemp].Width = 80;
                CenterSlipGrid.Columns[columnTemp].Name = "quantity";
                CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
                CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipItemTips[(("quantity".ToString()))].Item2 + _tipsString;
                maxLength = Const.ProjectSlipItemLengh["quantity"].Item1;
                // In this layout quantity cannot be negative (minimum 0), and it shows up to two
                // optional decimals.
                CenterSlipGrid.Columns[columnTemp].CellType = SlipTool
                    .GetNumberCellType(RETAIL_PRICE_MAXVALUE, 0, new NumberFieldSet("###,##0.##,,,-,"));
                //--------------------------
                //単位---------------------
                //--------------------------
                ++columnTemp;
                CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "unit_name" };
                CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[columnTemp].Width = 80;
                CenterSlipGrid.Columns[columnTemp].Name = "unit_name";
                CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
                CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipItemTips[(("quantity".ToString()))].Item2 + _tipsString;
                maxLength = Const.ProjectSlipItemLengh["unit_name"].Item1;
                CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(maxLength);
                //--------------------------
                //単価---------------------
                //--------------------------
                ++columnTemp;
                CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "price" };
                CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[columnTemp].Width = 80;
                CenterSlipGrid.Columns[columnTemp].Name = "price";
                CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
                CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipItemTips[(("price".ToString()))].Item2 + _tipsString;
                // Price uses the same ±999,999,999 integer cell type as in the pattern layout.
                numberCellType = SlipTool
                    .GetNumberCellType(AMOUNT_MAXVALUE, AMOUNT_MINVALUE, new NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[columnTemp].CellType = numberCellType;
                //--------------------------
                //金額---------------------
                //--------------------------
                ++columnTemp;
                CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "amount" };
                CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[columnTemp].Width = 120;
                CenterSlipGrid.Columns[columnTemp].Name = "amount";
                CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
                CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = Const.ProjectSlipItemTips[(("amount".ToString()))].Item2 + _tipsString;
                numberCellType = SlipTool
                    .GetNumberCellType(AMOUNT_MAXVALUE, AMOUNT_MINVALUE, new NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[columnTemp].CellType = numberCellType;
                //--------------------------
                //摘要---------------------
                //--------------------------
                ++columnTemp;
                CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "remark" };
                CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[columnTemp].Width = 109;
                CenterSlipGrid.Columns[columnTemp].Name = "remark";
                CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
                _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
                // The remark tip is a character count worked out from width: 109 / 14 = 7.78,
                // floored to 7, times 2 = 14, followed by _tipsString.
                CenterSlipGrid.ColumnHeader[0, columnTemp].CellTipContent = (Math.Floor(CenterSlipGrid.Columns[columnTemp].Width / 14) * 2) + _tipsString;
                maxLength = Const.ProjectSlipItemLengh["remark"].Item1;
                CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(maxLength);
            }



            //--------------------------
            //小売単価---------------------
            //--------------------------
            ++columnTemp;
            // Right block, fixed order after the center block: retail unit price, rate, variety
            // id, variety name and its button, supplier id, supplier code, supplier button,
            // supplier name, order flag, handover flag, order time, order user, display flag,
            // variety type, calculation setting.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "retail_price_unit_price" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[columnTemp].Width = 60;
            CenterSlipGrid.Columns[columnTemp].Name = "retail_price_unit_price";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            // The retail unit price and rate columns both follow the window view model's
            // IsSlipItemRetailPriceUnitPriceFlag rather than a flag on seigyo.
            CenterSlipGrid.Columns[columnTemp].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetNumberCellType(AMOUNT_MAXVALUE, AMOUNT_MINVALUE, new NumberFieldSet("###,###,###,###,,,-,"));
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //掛率---------------------
            //--------------------------
            ++columnTemp;
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "rate" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[columnTemp].Width = 60;
            CenterSlipGrid.Columns[columnTemp].Name = "rate";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;
            // The rate cell type is built with allow_minus_value set to false.
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetNumberCellTypeForRate(allow_minus_value: false);
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);
            //--------------------------
            //品種ID-------------------
            //--------------------------
            ++columnTemp;
            // Like m_product_id, this is a zero-width, hidden, read-only column that keeps the
            // variety id in each row and reachable by name.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "m_variety_id" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["m_variety_id"];
            CenterSlipGrid.Columns[columnTemp].Width = 0;
            CenterSlipGrid.Columns[columnTemp].Name = "m_variety_id";
            CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(0, isReadOnly: true);
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            CenterSlipGrid.Columns[columnTemp].IsVisible = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //品種名---------------------
            //--------------------------
            ++columnTemp;
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "m_variety_name" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[columnTemp].Width = 60;
            CenterSlipGrid.Columns[columnTemp].Name = "m_variety_name";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            // The variety name column and its button both follow seigyo.IsSlipItemVarietyFlag.
            CenterSlipGrid.Columns[columnTemp].IsVisible = seigyo.IsSlipItemVarietyFlag;
            textCellType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["m_variety_name"].Item1, true);
            CenterSlipGrid.Columns[columnTemp].CellType = textCellType;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //button
            ++columnTemp;
            CenterSlipGrid.Columns[columnTemp].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[columnTemp].Width = 20;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
            CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].IsVisible = seigyo.IsSlipItemVarietyFlag;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetButtonCellType(seigyo.OpenRefVarietyCommand, CenterSlipGrid, "▼");
            // The variety name header is widened over its button column.
            CenterSlipGrid.ColumnHeader[0, columnTemp - 1].ColumnSpan = 2;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //仕入ID-------------------
            //--------------------------
            ++columnTemp;
            // The supplier id is kept hidden and read-only with a positive width, so it is not
            // shown while the column stays hidden.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "purchase_supplier_id" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["purchase_supplier_id"];
            CenterSlipGrid.Columns[columnTemp].Width = 110;
            CenterSlipGrid.Columns[columnTemp].Name = "purchase_supplier_id";
            CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(0, isReadOnly: true);
            CenterSlipGrid.Columns[columnTemp].IsVisible = false;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //仕入先CD-----------------
            //--------------------------
            ++columnTemp;
            // The supplier code column is always visible, and its header is widened over the
            // button column that follows it.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "purchase_supplier_cd" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["purchase_supplier_cd"];
            CenterSlipGrid.Columns[columnTemp].Width = 90;
            CenterSlipGrid.Columns[columnTemp].Name = "purchase_supplier_cd";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].IsVisible = true;
            textCellType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["purchase_supplier_cd"].Item1, true);
            CenterSlipGrid.Columns[columnTemp].CellType = textCellType;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //仕入先名-----------------
            //--------------------------
            ++columnTemp;
            // Here the lookup button sits between the supplier code and the supplier name, so the
            // spanned header belongs to the code column.
            CenterSlipGrid.Columns[columnTemp].Name = "btn_purchase_supplier_name";
            CenterSlipGrid.Columns[columnTemp].Width = 20;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
            CenterSlipGrid.Columns[columnTemp].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].IsVisible = true;
            // The button opens the supplier lookup from seigyo.
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetButtonCellType(seigyo.OpenRefSupplierCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.ColumnHeader[0, columnTemp - 1].ColumnSpan = 2;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            ++columnTemp;
            // The supplier name is shown but cannot take focus, so values reach it through the
            // lookup rather than by typing.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "purchase_supplier_name" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["purchase_supplier_name"];
            CenterSlipGrid.Columns[columnTemp].Width = 100;
            CenterSlipGrid.Columns[columnTemp].Name = "purchase_supplier_name";
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].IsVisible = true;
            textCellType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["purchase_supplier_name"].Item1, true);
            CenterSlipGrid.Columns[columnTemp].CellType = textCellType;
            // Unlike most columns here, the user may resize this one.
            CenterSlipGrid.Columns[columnTemp].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //注文伝票表示-----------------
            //--------------------------
            ++columnTemp;

            // The order flag, handover flag, order time and order user columns all follow
            // seigyo.IsCostOrder.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "order_flag" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["order_flag"];
            CenterSlipGrid.Columns[columnTemp].Width = 40;
            CenterSlipGrid.Columns[columnTemp].Name = "order_flag";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].IsVisible = seigyo.IsCostOrder;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //引継伝票表示-----------------
            //--------------------------
            ++columnTemp;

            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "handover_flag" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["handover_flag"];
            CenterSlipGrid.Columns[columnTemp].Width = 40;
            CenterSlipGrid.Columns[columnTemp].Name = "handover_flag";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            // The handover flag is a check box column that cannot take focus.
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].IsVisible = seigyo.IsCostOrder;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //発注日時-----------------
            //--------------------------
            ++columnTemp;

            // No cell type is set for the order time column, so it uses the grid's default.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "order_time" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["order_time"];
            CenterSlipGrid.Columns[columnTemp].Width = 120;
            CenterSlipGrid.Columns[columnTemp].Name = "order_time";
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].IsVisible = seigyo.IsCostOrder;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //担当者名-----------------
            //--------------------------
            ++columnTemp;

            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "order_login_user_name" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["order_login_user_name"];
            CenterSlipGrid.Columns[columnTemp].Width = 60;
            CenterSlipGrid.Columns[columnTemp].Name = "order_login_user_name";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].IsVisible = seigyo.IsCostOrder;
            CenterSlipGrid.Columns[columnTemp].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //原価非表示-----------------
            //--------------------------
            ++columnTemp;

            // The display flag check box is always visible and editable.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "display_flag" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[columnTemp].Width = 40;
            CenterSlipGrid.Columns[columnTemp].Name = "display_flag";
            CenterSlipGrid.Columns[columnTemp].TabIndex = columnTemp;
            CenterSlipGrid.Columns[columnTemp].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //--------------------------
            //品種種別-----------------
            //--------------------------
            ++columnTemp;

            // variety_type and calculation_setting are the last two columns, hidden, zero-width
            // and read-only, kept only for data and lookup by name.
            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "variety_type" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["variety_type"];
            CenterSlipGrid.Columns[columnTemp].Width = 0;
            CenterSlipGrid.Columns[columnTemp].Name = "variety_type";
            CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].IsVisible = false;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(0, true);
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            //原価計算の区分設定

            ++columnTemp;

            CenterSlipGrid.Columns[columnTemp].DataField = new PropertyDataField() { Property = "calculation_setting" };
            CenterSlipGrid.Columns[columnTemp].Header = Const.ProjectSlipItemList["calculation_setting"];
            CenterSlipGrid.Columns[columnTemp].Width = 0;
            CenterSlipGrid.Columns[columnTemp].Name = "calculation_setting";
            CenterSlipGrid.Columns[columnTemp].TabIndex = -1;
            CenterSlipGrid.Columns[columnTemp].Focusable = false;
            CenterSlipGrid.Columns[columnTemp].IsVisible = false;
            CenterSlipGrid.Columns[columnTemp].CellType = SlipTool.GetTextCellType(0, true);
            CenterSlipGrid.Columns[columnTemp].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[columnTemp].Name, columnTemp);

            // Sets the count to the last used index plus one. In the default layout this is 8 left
            // + 7 center + 16 right, so indices 0 to 30 give ColumnCount 31.
            CenterSlipGrid.ColumnCount = columnTemp + 1;
            // The dictionary is a reference type, so seigyo shares this same instance rather than
            // a copy.
            seigyo.ColumnPosition = _columnPosition;
            // CenterColCount is the colspan total from the pattern loop, and it is 0 when there is
            // no pattern.
            seigyo.CenterColCount = _centerColCount;
            seigyo.LeftColCount = _leftColCount;
            // The view model also gets the grid itself, so its commands can reach cells directly.
            seigyo.CenterSlipGrid = CenterSlipGrid;
        }
        /// <summary>
        /// Expander折りたたまれる場合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // A collapsed expander shrinks its grid row to 30 pixels.
            ExpanderHeight.Height = new GridLength(30);
        }

        /// <summary>
        /// Expander開く場合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // An expanded expander grows its grid row to 130 pixels.
            ExpanderHeight.Height = new GridLength(130);
        }

        //ToolTipのコントロール
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks up from the Grid in the header tip template to its ContentPresenter and then
            // to the ToolTip. If any step is not the expected type, a null reference is thrown
            // here or below.
            ContentPresenter item = (sender as Grid).TemplatedParent as ContentPresenter;
            var parentItem = item.Parent;
            var toolTip = item.TemplatedParent as ToolTip;
            // Applies the HeaderToolTip style and places the tip 40 pixels right of and 25 pixels
            // above the center of its target.
            toolTip.Style = (Style)this.FindResource("HeaderToolTip");
            toolTip.Placement = PlacementMode.Center;
            toolTip.HorizontalOffset = 40;
            toolTip.VerticalOffset = -25;
            // A pool thread waits 10 seconds (10000 ms) and then closes the tip. The close is sent
            // through the dispatcher because a ToolTip may only be touched on the UI thread, and
            // any exception in the task is swallowed.
            Task.Run(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(10000);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { toolTip.IsOpen = false; }));
                }
                catch { }
            });
        }

        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the first help popup on a left click on its image. Nothing in this handler
            // closes it.
            HelpPopup.IsOpen = true;
        }
        private void HelpImage_MouseLeftButtonUp2(object sender, MouseButtonEventArgs e)
        {
            // Opens the second help popup in the same way for the other help image.
            HelpPopup2.IsOpen = true;
        }

    }
}

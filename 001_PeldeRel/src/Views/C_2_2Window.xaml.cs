/*
 * Builds and sizes the product-line spreadsheet of a slip-editing view. The constructor configures
 * every column of CenterSlipGrid once, then hands the grid and its layout data to the view model.
 * Columns come in three runs: fixed left columns, a middle run, and fixed trailing columns. The
 * middle run is read by reflection from the project's slip item pattern, or is a fixed set when
 * there is no pattern. intIndex moves through all three runs, and _columnPosition records where
 * each named column ends up. The expander and size handlers share one height formula, so each
 * expander handler sets its row height before recomputing; a tooltip handler places its tooltip
 * and closes it after ten seconds.
 */
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Common;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Tools;
using PeldeRel.ViewModels;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_2Window : UserControl
    {
        /// <summary>
        /// 見積書時の中央項目数
        /// </summary>
        private int _centerColCount = 0;

        /// <summary>
        /// 見積書時の左項目数+1
        /// </summary>
        private int _leftColCount = 0;

        /// <summary>
        /// Maps each configured column Name to its final index. It is filled in column order while
        /// the grid is built and is then handed to the view model as ColumnPosition. Entries from
        /// the pattern loop are written through the indexer, so they replace an earlier entry with
        /// the same name. Every other entry is added, so its name must be new.
        /// </summary>
        private Dictionary<string, int> _columnPosition = new Dictionary<string, int>();

        /// <summary>
        /// C2_2ウィンドウ
        /// </summary>
        public C_2_2Window()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it uses CenterSlipGrid, the XAML
            // resources and the DataContext, which InitializeComponent sets up.
            InitializedCenterSlipGrid();
        }

        /// <summary>
        /// 商品リストスプレッドグリッド初期化
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            // Limits passed to SlipTool.GetNumberCellType as its maximum and minimum. Quantity
            // columns get 99999 and 0, so negative quantities are out of range. Price, amount and
            // profit columns get ±999,999,999.
            int intUnit_price_zero = 99999;
            int intUnit_price_zero_up = 999999999;
            int intUnit_price_zero_down = -999999999;

            TextCellType cellType_text;
            NumberCellType cellType_number = new NumberCellType();
            //見積
            C_2ViewModel viewModel = this.DataContext as C_2ViewModel;
            SettingManager.Load();
            // The pattern decides the middle columns. When it is non-null, up to eleven columns
            // are read from its column_name_N, colspan_N and width_N properties. When it is null,
            // a fixed run of seven columns is built instead.
            m_slip_item_patterns itemPatterns = viewModel.ProjectDetail.m_slip_item_pattern;
            //これ２つを一度もしないとループバグが発生
            CenterSlipGrid.ClearRange(-1, -1, -1, -1, ClipboardCopyOptions.All);
            CenterSlipGrid.AutoGenerateColumns = false;  //Column見出しのリストBindingを追加させない

            // 行番号 非表示
            CenterSlipGrid.RowHeader.IsVisible = false;
            // Rows are 40 high and header rows 26 high; the height handlers size the grid itself,
            // not its rows.
            CenterSlipGrid.DefaultRowHeight = 40;
            CenterSlipGrid.DefaultHeaderRowHeight = 26;
            CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            // Item scroll mode moves the view by whole rows, so a 40-high row is never shown
            // partly scrolled at the top.
            CenterSlipGrid.VerticalScrollMode = GrapeCity.Windows.SpreadGrid.VerticalScrollMode.Item;
            //ヘッダーのハイライト設定

            CenterSlipGrid.HighlightHeader = HighlightHeader.None;

            //列および行のサイズ変更を無効化
            CenterSlipGrid.CanUserResizeRows = false;
            CenterSlipGrid.CanUserResizeColumns = false;
            //クリップボード 切り取りとコピーと貼り付を有効化
            CenterSlipGrid.CanUserCutCopyPaste = true;
            CenterSlipGrid.ClipboardOptions = ClipboardOptions.Values;
            CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.GridCell | ClipboardPasteOptions.Formatted | ClipboardPasteOptions.Content;
            CenterSlipGrid.CanUserFilterColumns = false;

            // Enterキーで右のセルにフォーカスを移動させます。
            this.CenterSlipGrid.InputBindings.Add(
                new KeyBinding(CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Enter)));

            // 偶数行を明確化
            //① 変数に色情報を取って
            var oddRowColor = ((Setter)((Style)this.Resources["OddRowColor"]).Setters[0]).Value.ToString();
            // The colours come from the first Setter of the OddRowColor and EvenRowColor styles in
            // this control's resources. Each value is turned into a string and parsed as a Color,
            // so each style must exist and its first setter must hold a colour value. The two
            // AlternatingRow entries are added in the order odd, then even.
            CenterSlipGrid.AlternatingRows.Add(
                new AlternatingRow
                {
                    Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oddRowColor))
                });
            //② 変数に色情報を取って
            var evenRowColor = ((Setter)((Style)this.Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            CenterSlipGrid.AlternatingRows.Add(
                new AlternatingRow
                {
                    Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(evenRowColor))
                });

            // セルToolTipは文字が切れている時のみ表示
            CenterSlipGrid.ShowCellTips = CellTips.ClipText;
            // 今回はリストをItemsSourceに指定
            CenterSlipGrid.ItemsSource = viewModel.ProjectDetail.t_project_slip_sale_details;
            //数値
            cellType_number = new NumberCellType();
            //テキスト
            cellType_text = new TextCellType();
            //リスト
            ComboBoxCellType cellType_combobox = new ComboBoxCellType();
            //ボタン
            ButtonCellType cellType_button = new ButtonCellType();

            // Running column position. Each block below sets up the column at intIndex, records it
            // in _columnPosition, then advances. After the last column, intIndex + 1 becomes
            // ColumnCount.
            int intIndex = 0;
            // 選択チェックボクス
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "IsChecked" };
            // Header captions are looked up in Const.ProjectSlipItemList by the same key as the
            // bound property, so every bound name used here needs an entry there.
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[intIndex].Width = 58D;
            CenterSlipGrid.Columns[intIndex].Name = "IsChecked";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            // Column 0 is the row-selection checkbox bound to IsChecked; its TabIndex equals its
            // position, like the other editable columns.
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            // The keys are column names, and the view model uses them to find a column index when
            // setting focus. Dictionary.Add throws on a duplicate, so no two fixed columns may
            // share a Name; a pattern column takes over the entry of its name.
            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            intIndex += 1;

            // 行番号
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "row_number" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["row_number"];
            CenterSlipGrid.Columns[intIndex].Width = 40D;
            CenterSlipGrid.Columns[intIndex].Name = "row_number";
            // The row number is shown but not focusable and has no TabIndex set, so keyboard
            // navigation does not stop on it.
            CenterSlipGrid.Columns[intIndex].Focusable = false;
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            intIndex += 1;

            // 見出し
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "heading_flag" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["heading_flag"];
            CenterSlipGrid.Columns[intIndex].Width = 40D;
            CenterSlipGrid.Columns[intIndex].Name = "heading_flag";
            // heading_flag stays bound to the row but hidden; it takes up position 2 in the index
            // map even though it is never shown.
            CenterSlipGrid.Columns[intIndex].IsVisible = false;
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            intIndex += 1;

            //任意の項目
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "name_type" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[intIndex].Width = 80D;
            CenterSlipGrid.Columns[intIndex].Name = "name_type";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;

            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            // 種別ComboBox
            cellType_combobox = SlipTool.GetComboBoxCellType("Value", "Key", viewModel.ItemCategoryList, false);
            // The category combo is filled from viewModel.ItemCategoryList, showing each item's
            // Value and storing its Key; at most 17 entries show before the drop-down scrolls.
            cellType_combobox.MaxDropDownItems = 17;

            CenterSlipGrid.Columns[intIndex].CellType = cellType_combobox;

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            intIndex += 1;

            // 商品コード
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "product_cd" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[intIndex].Width = 62D;
            CenterSlipGrid.Columns[intIndex].Name = "product_cd";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            // Product code and its lookup button (next column) read the same
            // IsSlipItemProductCdFlag, so they are shown or hidden together.
            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemProductCdFlag;
            cellType_text = SlipTool.GetTextCellType((Const.ProjectSlipItemLengh["product_cd"]).Item1, false, false);
            CenterSlipGrid.Columns[intIndex].CellType = cellType_text;
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            intIndex += 1;

            // 商品ボタン
            CenterSlipGrid.Columns[intIndex].Name = "btn_product_cd";
            CenterSlipGrid.Columns[intIndex].Width = 20D;
            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[intIndex].TabIndex = -1;      //TabIndex 埋め込まない
            CenterSlipGrid.Columns[intIndex].Focusable = false;
            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemProductCdFlag;

            // The ▼ button is wired to OpenRefProductsCommand and given the grid, so the command
            // can act on the grid it was pressed in.
            cellType_button = SlipTool.GetButtonCellType(viewModel.OpenRefProductsCommand, CenterSlipGrid, "▼");

            CenterSlipGrid.Columns[intIndex].CellType = cellType_button;
            // Clearing the header text leaves the narrow button column with a blank caption beside
            // the product code.
            CenterSlipGrid.ColumnHeader[0, intIndex].Value = "";

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            intIndex += 1;

            // 商品ID
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "m_product_id" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["m_product_id"];
            // Zero width, no TabIndex and not focusable keep m_product_id bound to each row
            // without the user ever seeing or reaching it.
            CenterSlipGrid.Columns[intIndex].Width = 0D;
            CenterSlipGrid.Columns[intIndex].Name = "m_product_id";
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[intIndex].TabIndex = -1;      //TabIndex 埋め込まない
            CenterSlipGrid.Columns[intIndex].Focusable = false;

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶
            // Columns 0 to 6 make up the left run, so _leftColCount is 7 here. The value is passed
            // on as viewModel.LeftColCount at the end.
            _leftColCount = intIndex + 1;

            //見積書
            if (itemPatterns != null)
            {
                //見積書専用
                for (int p = 1; p <= 11; p++)
                {
                    // Reads column_name_1, column_name_2 and so on through reflection. The pattern
                    // type must therefore declare column_name_N, colspan_N and width_N for each N
                    // read here.
                    var col_name = itemPatterns.GetType().GetProperty("column_name_" + p).GetValue(itemPatterns);
                    // The first missing or empty name ends the middle run, so names after a gap
                    // are never read. For example, if column_name_3 is empty, columns 4 to 11 are
                    // ignored.
                    if (col_name == null || string.IsNullOrEmpty((string)col_name))
                    {
                        break;
                    }

                    intIndex += 1;

                    // The pattern's column name is used three times: as the bound row property, as
                    // the column Name and as the header key.
                    CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = col_name.ToString() };
                    CenterSlipGrid.Columns[intIndex].Name = col_name.ToString();
                    CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList[col_name.ToString()];
                    //hover表示のCellTip
                    this.CenterSlipGrid.ColumnHeader[0, intIndex].CellTipContentTemplate = this.Resources["HeaderTemplate"] as DataTemplate;
                    // TabIndex is the position at the time the column is set up; a button inserted
                    // after it shifts later columns but is itself excluded from tabbing.
                    CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;

                    //頭のColSpanとWithを読む
                    var col_colspan = itemPatterns.GetType().GetProperty("colspan_" + p).GetValue(itemPatterns);

                    // _centerColCount counts grid columns in the middle run: 1 for a column with
                    // no colspan, otherwise the colspan value. For example, product_name with
                    // colspan 2 followed by quantity with no colspan gives 2 + 1 = 3. This total
                    // is later passed as viewModel.CenterColCount.
                    _centerColCount += col_colspan == null ? 1 : int.Parse(col_colspan.ToString());
                    int intItemWigth = 40;
                    // Width comes from width_N as text; its ToString is parsed into intItemWigth.
                    _ = int.TryParse(itemPatterns.GetType().GetProperty("width_" + p).GetValue(itemPatterns).ToString(), out intItemWigth);
                    if (col_colspan != null && "2".Equals(col_colspan.ToString()))
                    {
                        // A colspan of 2 adds a 20-wide button column after this one, so 20 is
                        // taken off here to keep the pair at the configured width. For example, a
                        // width of 200 becomes a 180 text column plus the 20 button column.
                        intItemWigth -= 20;
                    }
                    CenterSlipGrid.Columns[intIndex].Width = intItemWigth;

                    // Maximum input length for the text cell types, taken from the first item of
                    // the Const.ProjectSlipItemLengh entry for this column name.
                    var length = (Const.ProjectSlipItemLengh[col_name.ToString()]).Item1;
                    // The switch picks a cell type by column name. Text columns are left-aligned,
                    // and several also follow a view-model visibility flag. Quantity, price and
                    // amount get number cells. Any other name leaves the column's cell type as it
                    // was.
                    switch (col_name)
                    {
                        case "product_cd":
                        case "unit_name":
                        case "product_name":
                            //m_products.product_cd
                            //m_products.unit_name
                            //m_products.product_name
                            //マージ規則:アライメントを左に
                            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);
                            // Product code, unit and product name have no visibility flag of their
                            // own here, so in a pattern they are always shown.
                            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[intIndex].Padding = new Thickness(1, 4, 0, 0);
                            break;

                        case "maker_name":
                            //m_makers.maker_name
                            //マージ規則:アライメントを左に,表示を見積画面編集項目設定に連動させる
                            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);
                            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[intIndex].Padding = new Thickness(1, 4, 0, 0);
                            // maker_name, standard, event_place, place and remark each follow
                            // their own IsSlipItem…Flag, so the edit-item settings can hide any of
                            // them.
                            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemMakerNameFlag;
                            break;

                        case "standard":
                            //m_products.standard
                            //マージ規則:アライメントを左に,表示を見積画面編集項目設定に連動させる
                            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);
                            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[intIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemStandardFlag;
                            break;

                        case "event_place":
                            //t_projects.event_place
                            //マージ規則:アライメントを左に,表示を見積画面編集項目設定に連動させる
                            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);
                            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[intIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemEventPlaceFlag;
                            break;

                        case "place":
                            //t_projects.place
                            //t_project_slip_sale_details.place
                            //マージ規則:アライメントを左に,表示を見積画面編集項目設定に連動させる
                            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);
                            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[intIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemPlaceFlag;
                            break;

                        case "remark":
                            //t_project_slip_sale_details.remark
                            //マージ規則:アライメントを左に,表示を見積画面編集項目設定に連動させる
                            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);
                            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[intIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemRemarkFlag;
                            break;

                        case "quantity":
                            //t_project_slip_sale_details.quantity
                            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetNumberCellType(intUnit_price_zero, 0, new NumberFieldSet("###,##0.##,,,-,"));
                            // Quantity accepts 0 to 99999 and shows up to two decimal places.
                            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;

                        case "price":
                        case "amount":
                            //t_project_slip_sale_details.price
                            //t_project_slip_sale_details.amount
                            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetNumberCellType(intUnit_price_zero_up, intUnit_price_zero_down, new NumberFieldSet("###,###,###,##0,,,-,"));
                            // Price and amount share the ±999,999,999 range and a whole-number
                            // format with thousands separators.
                            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;

                        // Names not listed keep the column's earlier cell type and default
                        // alignment; only the common settings below are applied to them.
                        default:
                            break;
                    }
                    // These settings run after the switch for every pattern column, number columns
                    // included. As a result, every middle column uses the same font, top alignment
                    // and padding.
                    CenterSlipGrid.Columns[intIndex].FontFamily = new FontFamily("MS Mincho");
                    CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Top;
                    CenterSlipGrid.Columns[intIndex].Padding = new Thickness(1, 4, 0, 0);
                    CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                    // Uses the indexer, not Add. If a pattern column has the same name as a fixed
                    // column, for example product_cd, the map now points to the pattern column and
                    // no longer to column 4.
                    _columnPosition[CenterSlipGrid.Columns[intIndex].Name] = intIndex;         //Focus設定用,列Position記憶

                    //次の列プラス幅を付加？「見積」書専用機能
                    if (col_colspan != null && "2".Equals(col_colspan.ToString()))
                    {
                        intIndex += 1;
                        // A new column is inserted right after the text column for the lookup
                        // button, and intIndex now points at it. Columns set up later continue
                        // from this index.
                        CenterSlipGrid.Columns.Insert(intIndex, 1);

                        //ボタンプラス
                        cellType_button = SlipTool.GetButtonCellType("unit_name".Equals(col_name) ? viewModel.OpenRefSystemNamesCommand : viewModel.OpenRefProductsCommand, CenterSlipGrid, "▼");

                        // A unit_name pair opens OpenRefSystemNamesCommand; any other paired
                        // column opens OpenRefProductsCommand.
                        CenterSlipGrid.Columns[intIndex].CellType = cellType_button;
                        CenterSlipGrid.Columns[intIndex].Name = "btn_" + col_name.ToString();
                        CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Center;
                        // Removing the left border makes the button look like part of the text
                        // cell before it. After this block, the text column's header cell spans
                        // two columns, so one caption covers both.
                        CenterSlipGrid.Columns[intIndex].BorderLeft = null;
                        // The 20 width here matches the 20 taken off the paired text column's
                        // width.
                        CenterSlipGrid.Columns[intIndex].Width = 20D;
                        CenterSlipGrid.Columns[intIndex].TabIndex = -1;         //TabIndex 埋め込まない
                        CenterSlipGrid.Columns[intIndex].Focusable = false;
                        CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                        // The button is named "btn_" plus the column name, for example
                        // btn_unit_name, which lets the view model find it through the index map.
                        _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

                        //名称終わって
                        CenterSlipGrid.ColumnHeader[0, intIndex - 1].ColumnSpan = 2;
                    }
                }
            }
            else
            {
                //通常見積書に似せる
                //商品名
                intIndex += 1;
                // With no pattern, seven fixed middle columns follow at positions 7 to 13.
                // _centerColCount stays 0 because only the pattern loop adds to it.
                CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "product_name" };
                CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["product_name"];
                // These widths are fixed values: 250, 150, 80, 80, 80, 120 and 109 for the seven
                // columns.
                CenterSlipGrid.Columns[intIndex].Width = 250D;
                CenterSlipGrid.Columns[intIndex].Name = "product_name";
                CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶
                var length = (Const.ProjectSlipItemLengh["product_name"]).Item1;
                // These fixed columns set no TabIndex or alignment; they only get a bound
                // property, width, name and cell type.
                CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);

                // 規格
                intIndex += 1;
                CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "standard" };
                CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[intIndex].Width = 150D;
                CenterSlipGrid.Columns[intIndex].Name = "standard";
                CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶
                length = (Const.ProjectSlipItemLengh["standard"]).Item1;
                CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);

                // 数量
                intIndex += 1;
                CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "quantity" };
                CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[intIndex].Width = 80D;
                CenterSlipGrid.Columns[intIndex].Name = "quantity";
                CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶
                length = (Const.ProjectSlipItemLengh["quantity"]).Item1;
                // Same quantity range and format as the pattern case, so both layouts accept the
                // same values.
                CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetNumberCellType(intUnit_price_zero, 0, new NumberFieldSet("###,##0.##,,,-,"));

                // 単位
                intIndex += 1;
                CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "unit_name" };
                CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[intIndex].Width = 80D;
                CenterSlipGrid.Columns[intIndex].Name = "unit_name";
                CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶
                length = (Const.ProjectSlipItemLengh["unit_name"]).Item1;
                CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);

                // 単価
                intIndex += 1;
                CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "price" };
                CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[intIndex].Width = 80D;
                CenterSlipGrid.Columns[intIndex].Name = "price";
                CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶
                // Price and amount use the same ±999,999,999 number type as in the pattern case.
                cellType_number = SlipTool.GetNumberCellType(intUnit_price_zero_up, intUnit_price_zero_down, new NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[intIndex].CellType = cellType_number;

                // 金額
                intIndex += 1;
                CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "amount" };
                CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[intIndex].Width = 120D;
                CenterSlipGrid.Columns[intIndex].Name = "amount";
                CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶
                cellType_number = SlipTool.GetNumberCellType(intUnit_price_zero_up, intUnit_price_zero_down, new NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[intIndex].CellType = cellType_number;

                // 備考
                intIndex += 1;
                CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "remark" };
                CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[intIndex].Width = 109D;
                CenterSlipGrid.Columns[intIndex].Name = "remark";
                CenterSlipGrid.Columns[intIndex].CanUserResize = true;

                _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶
                length = (Const.ProjectSlipItemLengh["remark"]).Item1;
                CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(length);
            }

            /*--行取得不可のため必ず以下に配置してください --*/

            // 品種ID
            intIndex += 1;
            // The trailing run is built after either middle run, so its positions depend on how
            // many middle columns there were. Without a pattern it starts at 14.
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "m_variety_id" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["m_variety_id"];
            // Zero width, not focusable and no TabIndex keep m_variety_id bound to the row but out
            // of sight.
            CenterSlipGrid.Columns[intIndex].Width = 0D;
            CenterSlipGrid.Columns[intIndex].Name = "m_variety_id";
            CenterSlipGrid.Columns[intIndex].TabIndex = -1;      //TabIndex 埋め込まない
            CenterSlipGrid.Columns[intIndex].Focusable = false;
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(0, true, false);

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 出値単価
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "retail_price_unit_price" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[intIndex].Width = 60D;
            CenterSlipGrid.Columns[intIndex].Name = "retail_price_unit_price";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            // Retail unit price and the rate column after it both follow
            // IsSlipItemRetailPriceUnitPriceFlag, so they appear and disappear as a pair.
            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;//見積画面編集項目設定に連動させる
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            // The format has no 0 placeholder, unlike the price and amount formats.
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetNumberCellType(intUnit_price_zero_up, intUnit_price_zero_down, new NumberFieldSet("###,###,###,###,,,-,"));

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 単価掛率
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "rate" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[intIndex].Width = 60D;
            CenterSlipGrid.Columns[intIndex].Name = "rate";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;//見積画面編集項目設定に連動させる
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            // The rate and tax-rate columns share SlipTool.GetNumberCellTypeForRate rather than
            // the general number type.
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetNumberCellTypeForRate();

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 粗利
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "line_gross_profit" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["line_gross_profit"];
            CenterSlipGrid.Columns[intIndex].Width = 80D;
            CenterSlipGrid.Columns[intIndex].Name = "line_gross_profit";
            // Gross profit is shown only when IsCostInputFunctionFlag is set. It has no TabIndex
            // set here.
            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsCostInputFunctionFlag;
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            // Gross profit has two decimal places in its format, while price and amount have none;
            // it also passes an extra true argument to GetNumberCellType.
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetNumberCellType(intUnit_price_zero_up, intUnit_price_zero_down, new NumberFieldSet("###,###,###,##0.00,,,-,"), true);

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 税区分
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "m_tax_id" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["m_tax_id"];
            CenterSlipGrid.Columns[intIndex].Width = 80D;
            CenterSlipGrid.Columns[intIndex].Name = "m_tax_id";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            // Tax category is a combo over viewModel.TaxList that shows tax_name and stores id in
            // m_tax_id.
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetComboBoxCellType("tax_name", "id", viewModel.TaxList, false);

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 税率
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "tax_rate" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["tax_rate"];
            CenterSlipGrid.Columns[intIndex].Width = 60D;
            CenterSlipGrid.Columns[intIndex].Name = "tax_rate";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetNumberCellTypeForRate();

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 品種名
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "m_variety_name" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[intIndex].Width = 60D;
            CenterSlipGrid.Columns[intIndex].Name = "m_variety_name";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            // The variety name and its ▼ button follow IsSlipItemVarietyFlag together.
            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemVarietyFlag;
            cellType_text = SlipTool.GetTextCellType((Const.ProjectSlipItemLengh["m_variety_name"]).Item1, true, false);
            CenterSlipGrid.Columns[intIndex].CellType = cellType_text;
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 品種ボタン
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[intIndex].Width = 20D;
            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[intIndex].TabIndex = -1;      //TabIndex 埋め込まない
            CenterSlipGrid.Columns[intIndex].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[intIndex].Focusable = false;
            CenterSlipGrid.Columns[intIndex].IsVisible = viewModel.IsSlipItemVarietyFlag;
            // This button opens OpenRefVarietyCommand, the variety reference, rather than the
            // product one.
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetButtonCellType(viewModel.OpenRefVarietyCommand, CenterSlipGrid, "▼");

            // Blank header, like the product-code button column.
            CenterSlipGrid.ColumnHeader[0, intIndex].Value = "";

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 表示
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "display_flag" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[intIndex].Width = 40D;
            CenterSlipGrid.Columns[intIndex].Name = "display_flag";
            CenterSlipGrid.Columns[intIndex].TabIndex = intIndex;
            CenterSlipGrid.Columns[intIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[intIndex].CanUserResize = true;

            // display_flag is edited as a checkbox, in the same way as IsChecked and heading_flag.
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetCheckBoxCellType();

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 品種区分
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "variety_type" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["variety_type"];
            CenterSlipGrid.Columns[intIndex].Width = 0D;
            CenterSlipGrid.Columns[intIndex].Name = "variety_type";
            CenterSlipGrid.Columns[intIndex].TabIndex = -1;      //TabIndex 埋め込まない
            CenterSlipGrid.Columns[intIndex].Focusable = false;
            // variety_type and calculation_setting are bound but hidden, zero-width and
            // unfocusable, so each row keeps their values.
            CenterSlipGrid.Columns[intIndex].IsVisible = false;
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(0, true, false);

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 計算設定
            intIndex += 1;
            CenterSlipGrid.Columns[intIndex].DataField = new PropertyDataField { Property = "calculation_setting" };
            CenterSlipGrid.Columns[intIndex].Header = Const.ProjectSlipItemList["calculation_setting"];
            CenterSlipGrid.Columns[intIndex].Width = 0D;
            CenterSlipGrid.Columns[intIndex].Name = "calculation_setting";
            CenterSlipGrid.Columns[intIndex].TabIndex = -1;      //TabIndex 埋め込まない
            CenterSlipGrid.Columns[intIndex].Focusable = false;
            CenterSlipGrid.Columns[intIndex].IsVisible = false;
            CenterSlipGrid.Columns[intIndex].CellType = SlipTool.GetTextCellType(0, true, false);

            _columnPosition.Add(CenterSlipGrid.Columns[intIndex].Name, intIndex);         //Focus設定用,列Position記憶

            // 表示する列数を指定
            CenterSlipGrid.ColumnCount = intIndex + 1;
            // The view model receives the name-to-index map, both run counts and the grid itself.
            // Anything it does with columns relies on the positions recorded here.
            viewModel.ColumnPosition = _columnPosition;
            viewModel.CenterColCount = _centerColCount;
            viewModel.LeftColCount = _leftColCount;

            viewModel.CenterSlipGrid = CenterSlipGrid;
        }

        /// <summary>
        /// ヘッダー部Expanderイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            (this.DataContext as C_2_2ViewModel).IsExpander = false;
            // The collapsed expander row is set to 30 before the recompute, so the grid height
            // formula sees the new value.
            ExpanderHeight.Height = new GridLength(30);
            // Recomputes the grid height at once; the expander row height is one of the values the
            // formula subtracts.
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// Expanding sets IsExpander and a row height of 100. With the header expanded too, a
        /// control height of 800 leaves 800 − 70 − 100 − 380 − 34 = 216 for the grid.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as C_2_2ViewModel).IsExpander = true;
            ExpanderHeight.Height = new GridLength(100);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// 内部備考部Expander
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_Collapsed(object sender, RoutedEventArgs e)
        {
            C_2_2ViewModel viewModel = this.DataContext as C_2_2ViewModel;
            // Collapsing the header row to 30 gives its 350 back to the grid, compared with the
            // expanded height of 380.
            HeaderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }

        private void Header_Expanded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as C_2_2ViewModel;
            // The expanded header takes 380. This row height is subtracted again when the grid
            // height is recomputed.
            HeaderHeight.Height = new GridLength(380);
            setCenterSlipGridScrollSizeChanged();
        }

        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            // When Summary loses focus, its selection is cleared and it scrolls back to the start,
            // so the unfocused box always shows the beginning of the text.
            Summary.Select(0, 0);
            Summary.ScrollToHome();
        }

        /// <summary>
        /// ToolTip表示位置設定と自動クローズ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender is the Grid at the root of the tooltip's content template. Its
            // TemplatedParent is the ContentPresenter, whose TemplatedParent is the ToolTip
            // itself; the casts assume this nesting.
            var border = sender as Grid;
            var parent = (border.TemplatedParent as ContentPresenter).Parent;
            var toolTip = (border.TemplatedParent as ContentPresenter).TemplatedParent as ToolTip;
            // Centres the tooltip on its target, then shifts it 40 right and 25 up.
            toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            toolTip.HorizontalOffset = 40;
            toolTip.VerticalOffset = -25;

            // Each Loaded event starts its own background wait. After 10 seconds it closes the
            // tooltip, even if the tooltip has been opened again in the meantime.
            Task task = Task.Run(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(10000);
                    // IsOpen belongs to a UI element, so it is set through the application
                    // dispatcher and not from the worker thread.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        toolTip.IsOpen = false;
                    }));
                }
                catch { }
            });
        }

        /// <summary>
        /// 商品グリッドスクロール設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The grid takes the scroll viewer's actual width, and its height is what the control
            // has left after fixed and collapsible parts are taken off.
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            CenterSlipGrid.Width = scrollViewer.ActualWidth;
            // The height is the control height minus 70, the expander row height, the header row
            // height and 34. For example, with both rows collapsed: 800 − 70 − 30 − 30 − 34 = 636.
            double gridHeight = this.UserControlGrid.ActualHeight
                                    - 70
                                    - (int)this.ExpanderHeight.Height.Value
                                    - (int)this.HeaderHeight.Height.Value
                                    - 34;
            // Clamping at 0 keeps the height from going negative when the control is smaller than
            // the fixed parts.
            if (gridHeight < 0)
            {
                gridHeight = 0;
            }
            CenterSlipGrid.Height = gridHeight;
            // SlipHeightGrid is kept the same height as the grid after every recompute.
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// Same width and height calculation as the size handlers. The expander and header handlers
        /// call it after changing a row height.
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged()
        {
            // Returns without any layout change while the CenterSlipGridScroll field is null.
            if (CenterSlipGridScroll == null)
            {
                return;
            }
            CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            // The row heights are read as they are at the time of the call, so callers set
            // ExpanderHeight or HeaderHeight first.
            double gridHeight = this.UserControlGrid.ActualHeight
                                    - 70
                                    - (int)this.ExpanderHeight.Height.Value
                                    - (int)this.HeaderHeight.Height.Value
                                    - 34;
            if (gridHeight < 0)
            {
                gridHeight = 0;
            }
            CenterSlipGrid.Height = gridHeight;
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// 商品グリッドスクロール設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize of the whole control runs the same calculation, so the grid follows the
            // window as well as the expanders.
            if (this.CenterSlipGridScroll == null)
            {
                return;
            }
            // Uses the scroll viewer's current actual width here, since the sender is the user
            // control and not the scroll viewer.
            CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            double gridHeight = this.UserControlGrid.ActualHeight
                                    - 70
                                    - (int)this.ExpanderHeight.Height.Value
                                    - (int)this.HeaderHeight.Height.Value
                                    - 34;
            // Same clamp as the other two copies of the formula; a change to the 70 or 34 offsets
            // has to be made in all three.
            if (gridHeight < 0)
            {
                gridHeight = 0;
            }
            CenterSlipGrid.Height = gridHeight;
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
    }
}

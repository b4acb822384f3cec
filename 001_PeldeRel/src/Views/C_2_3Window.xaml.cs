/*
 * Builds and sizes the slip-detail spreadsheet for a project screen. The constructor lays out all
 * grid columns in one pass: a fixed left block, then either the columns named by the project's
 * slip item pattern or a default set, then a fixed right block. A column cursor and a
 * name-to-index map track the layout as it is built, and the map and the column counts are handed
 * to the view model together with the grid itself. The remaining handlers recompute the grid's
 * width and height whenever the control, its scroll viewer or one of its two expanders changes
 * size. A separate handler positions a tooltip and closes it after a delay.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Common;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using PeldeRel.Tools;
using System.Windows.Media;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2_3Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_3Window : UserControl
    {
        /// <summary>
        /// Counts the centre columns added from the slip item pattern, adding each pattern column's
        /// colspan (1 when null). It stays 0 when the project has no pattern, because the default
        /// column branch never adds to it.
        /// </summary>
        private int _centerColCount = 0;
        /// <summary>
        /// Index of the first column after the fixed left block. With the current left block
        /// (IsChecked through m_product_id, indexes 0 to 6) it is always 7.
        /// </summary>
        private int _leftColCount = 0;
        // 列名と列位置を保持
        private Dictionary<string, int> _columnPosition = new Dictionary<string, int>();

        public C_2_3Window()
        {
            // InitializeComponent must run first so that CenterSlipGrid, the named row definitions
            // and the resources read during grid setup exist.
            InitializeComponent();

            // The grid is built once, here in the constructor. It reads DataContext immediately,
            // so the view model has to be in place by the time InitializeComponent returns.
            InitializedCenterSlipGrid(); 
        }

        /// <summary>
        /// 伝票スプレッドシートの初期化
        /// </summary>
        void InitializedCenterSlipGrid()
        {
            // 数量列等数値入力バリエーション用常数
            int intMaxNum = 99999;
            // intMinNum and intMinusNum are passed as a pair to SlipTool.GetNumberCellType for the
            // price, amount and retail_price_unit_price columns. intMaxNum is paired with 0.0M for
            // quantity.
            int intMinNum = 999999999;
            int intMinusNum = -999999999;
            // dataContex is dereferenced below without a null check, so a DataContext that is not
            // a C_2ViewModel makes construction throw.
            var dataContex = DataContext as C_2ViewModel;

            SettingManager.Load();
            // スリップパターン情報
            var slipItemPattern = dataContex.ProjectDetail.m_slip_item_pattern;

            // ClearRange runs before the grid is configured and bound, so the grid starts from an
            // empty state for this setup.
            CenterSlipGrid.ClearRange();
            // Automatic column generation is off, so only columns configured below show bound
            // data. Each needs its DataField set explicitly.
            CenterSlipGrid.AutoGenerateColumns = false;
            CenterSlipGrid.RowHeader.IsVisible = false;
            CenterSlipGrid.DefaultRowHeight = 40;
            CenterSlipGrid.DefaultHeaderRowHeight = 26;
            CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Pixel;
            CenterSlipGrid.HighlightHeader = HighlightHeader.None;
            CenterSlipGrid.CanUserResizeRows = false;
            CenterSlipGrid.CanUserResizeColumns = false;
            CenterSlipGrid.CanUserCutCopyPaste = true;
            // Cut, copy and paste are enabled for users, and the clipboard and paste options are
            // set separately on the next line.
            CenterSlipGrid.ClipboardOptions = ClipboardOptions.None; 
            CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.All;
            CenterSlipGrid.CanUserFilterColumns = false;
            // Binds Return to the grid's MoveRight navigation command, so pressing Enter advances
            // to the next cell on the right instead of using the grid's default Enter behaviour.
            CenterSlipGrid.InputBindings.Add(
                new System.Windows.Input.KeyBinding(CenterSlipGrid.NavigationCommands.MoveRight, new System.Windows.Input.KeyGesture(System.Windows.Input.Key.Return)));

            // Row Color 
            var backgroundColor = ((Setter)((Style)this.Resources["OddRowColor"]).Setters[0]).Value.ToString();
            // Reads the colour string from the first setter of the OddRowColor style and converts
            // it to a brush. The style's first setter must therefore hold a value that converts to
            // a Color. OddRowColor is added before EvenRowColor, so it is the first
            // alternating-row entry.
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(backgroundColor)) });
            backgroundColor = ((Setter)((Style)this.Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(backgroundColor)) });

            CenterSlipGrid.ShowCellTips = CellTips.Clipped;
            // The grid is bound to the project's slip advance details before its columns are
            // defined. Each column's DataField below names a property of those row objects.
            CenterSlipGrid.ItemsSource = dataContex.ProjectDetail.t_project_slip_advance_details;

            var priceCell = new NumberCellType();
            var txtCell = new TextCellType();
            var comboBox = new ComboBoxCellType();
            var buttonCell = new ButtonCellType();

            // col is the running column index. Each block configures Columns[col], records Name ->
            // col in _columnPosition and then advances col. _columnPosition.Add throws on a
            // duplicate name, so every fixed column name must be distinct.
            var col = 0;

            // チェック
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "IsChecked" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[col].Width = 58;
            CenterSlipGrid.Columns[col].Name = "IsChecked";
            CenterSlipGrid.Columns[col].TabIndex = col;
            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[col].CanUserResize = true;
            // IsChecked is always column 0. The check-box column gets a TabIndex equal to its
            // position, like the other editable columns.
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
            ++col;           

            // NO
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "row_number" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["row_number"];
            CenterSlipGrid.Columns[col].Width = 40;
            CenterSlipGrid.Columns[col].Name = "row_number";
            // The row number column cannot take focus and has no TabIndex, so keyboard navigation
            // passes over it.
            CenterSlipGrid.Columns[col].Focusable = false;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
            ++col;

            // 見出しフラグ
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "heading_flag" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["heading_flag"];
            CenterSlipGrid.Columns[col].Width = 40;
            CenterSlipGrid.Columns[col].Name = "heading_flag";
            // heading_flag is hidden but still occupies index 2 and keeps its binding, so the
            // later indexes do not depend on its visibility.
            CenterSlipGrid.Columns[col].IsVisible = false;
            CenterSlipGrid.Columns[col].TabIndex = col;
            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[col].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            ++col;

            // 種別
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "name_type" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[col].Width = 80;
            CenterSlipGrid.Columns[col].Name = "name_type";
            CenterSlipGrid.Columns[col].TabIndex = col;
            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            // The category combo box is built from ItemCategoryList using its Value and Key
            // members. MaxDropDownItems limits the open list to 17 visible entries.
            comboBox = SlipTool.GetComboBoxCellType("Value", "Key", dataContex.ItemCategoryList);
            comboBox.MaxDropDownItems = 17;
            CenterSlipGrid.Columns[col].CellType = comboBox;
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            ++col;

            // 商品CD
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "product_cd" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[col].Width = 62;
            CenterSlipGrid.Columns[col].Name = "product_cd";
            CenterSlipGrid.Columns[col].TabIndex = col;
            // The product code column and its lookup button at the next index both follow
            // IsSlipItemProductCdFlag, so they appear and disappear together.
            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemProductCdFlag;
            txtCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["product_cd"].Item1);
            CenterSlipGrid.Columns[col].CellType = txtCell;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            ++col;

            // 商品CDコードボタン
            CenterSlipGrid.Columns[col].Name = "btn_product_cd";
            CenterSlipGrid.Columns[col].Width = 20;
            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Center;
            // TabIndex -1 and Focusable false keep the button column out of keyboard navigation,
            // so it is reached only by clicking.
            CenterSlipGrid.Columns[col].TabIndex = -1;
            CenterSlipGrid.Columns[col].Focusable = false;
            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemProductCdFlag;
            // The button cell receives both the product lookup command and the grid, so the
            // command can act on the row the button belongs to.
            buttonCell = SlipTool.GetButtonCellType(dataContex.OpenRefProductsCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[col].CellType = buttonCell;
            // Clears the header text, so the ▼ caption is not repeated in the column header.
            CenterSlipGrid.ColumnHeader[0, col].Value = "";//カラムヘッダに▼表示は不要なので
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            ++col;

            // M製品ID
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "m_product_id" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["m_product_id"];
            // m_product_id has zero width and no tab stop but stays bound. The row's product id
            // remains in the grid without taking visible space.
            CenterSlipGrid.Columns[col].Width = 0;
            CenterSlipGrid.Columns[col].Name = "m_product_id";
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(0, isReadOnly: false);
            CenterSlipGrid.Columns[col].TabIndex = -1;
            CenterSlipGrid.Columns[col].Focusable = false;
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // 項目パターン
            _leftColCount = col + 1;
            // With a slip item pattern, the centre columns come from the pattern. Without one, a
            // fixed default set of seven columns is used and _centerColCount stays 0.
            if (slipItemPattern != null)
            {
                // The pattern supplies up to 11 columns through properties column_name_1 to
                // column_name_11, with matching colspan_i and width_i properties. The pattern type
                // must have all three for each index reached, or GetProperty returns null and
                // GetValue throws.
                for (int i = 1; i <= 11; i++)
                {
                    var v = slipItemPattern.GetType().GetProperty("column_name_" + i).GetValue(slipItemPattern);
                    // The first null or empty column name ends the loop, so names after a gap are
                    // ignored. For example, if column_name_3 is empty, columns 4 to 11 are never
                    // read.
                    if (v == null || string.IsNullOrEmpty((string)v))
                    {
                        break;
                    }

                    ++col;

                    // The pattern column name doubles as the bound property name, the column Name
                    // and the header lookup key, so it must be valid for all three.
                    CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = v.ToString() };
                    CenterSlipGrid.Columns[col].Name = v.ToString();
                    CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList[v.ToString()];
                    // Pattern column headers get the HeaderTemplate resource as their cell tip
                    // template. Border_Loaded handles a Grid inside a ToolTip template and moves
                    // and closes that tooltip.
                    CenterSlipGrid.ColumnHeader[0, col].CellTipContentTemplate = Resources["HeaderTemplate"] as DataTemplate;
                    CenterSlipGrid.Columns[col].TabIndex = col;

                    // colspan is read as an object and compared as text. Only the text "2" adds a
                    // lookup button column below; any other value just adds its number to
                    // _centerColCount.
                    var colspan = slipItemPattern.GetType().GetProperty("colspan_" + i).GetValue(slipItemPattern);
                    // int.Parse throws if colspan is not numeric; a null one counts as 1. A colspan
                    // of 2 counts as two centre columns: the value column plus its button column.
                    _centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());

                    var width = 0;
                    // A non-numeric width leaves width at 0, because TryParse writes 0 on failure.
                    // A null width_i makes ToString throw.
                    int.TryParse(slipItemPattern.GetType().GetProperty("width_" + i).GetValue(slipItemPattern).ToString(), out width);
                    // With colspan "2" the value column gives up 20 pixels to the 20-pixel button
                    // added after it, so the pair keeps the pattern width. For example, width_i
                    // "120" yields a 100-pixel value column plus a 20-pixel button.
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        width -= 20;
                    }
                    CenterSlipGrid.Columns[col].Width = width;

                    // The length limit is looked up before the switch, so every pattern column
                    // name needs an entry in ProjectSlipItemLengh, even numeric ones that do not
                    // use it.
                    var iLength = Const.ProjectSlipItemLengh[v.ToString()].Item1;

                    // Selects the cell type by column name. Text columns get a length-limited text
                    // cell, quantity gets the quantity number cell, and price and amount share one
                    // number cell setup. Names not listed here get no cell type from this method.
                    // Five of the text columns also take their visibility from a view model flag.
                    switch (v)
                    {
                        case "product_cd":
                        case "unit_name":
                        case "product_name":
                            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);
                            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[col].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                            break;
                        case "maker_name":
                            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);
                            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[col].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemMakerNameFlag;
                            break;
                        case "standard":
                            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);
                            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[col].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemStandardFlag;
                            break;
                        case "event_place":
                            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);
                            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[col].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemEventPlaceFlag;
                            break;
                        case "place":
                            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);
                            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[col].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemPlaceFlag;
                            break;
                        case "remark":
                            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);
                            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[col].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemRemarkFlag;
                            break;
                        case "quantity":
                            CenterSlipGrid.Columns[col].CellType = SlipTool.GetNumberCellType(intMaxNum, 0.0M, new NumberFieldSet("###,##0.##,,,-,"));
                            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        case "price":
                        case "amount":
                            CenterSlipGrid.Columns[col].CellType = SlipTool.GetNumberCellType(intMinNum, intMinusNum, new NumberFieldSet("###,###,###,##0,,,-,"));
                            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                    }

                    
                    // These settings apply to every pattern column after the switch. Top alignment
                    // and the 1,4,0,0 padding therefore also reach quantity, price and amount,
                    // while their right horizontal alignment from the switch remains.
                    CenterSlipGrid.Columns[col].FontFamily = new System.Windows.Media.FontFamily("MS Mincho");
                    CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Top;
                    CenterSlipGrid.Columns[col].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                    CenterSlipGrid.Columns[col].CanUserResize = true;
                    // A pattern column named like a fixed column, such as product_cd, takes over
                    // its entry.
                    _columnPosition[CenterSlipGrid.Columns[col].Name] = col;

                    // A colspan of "2" places a 20-pixel lookup button column directly after the
                    // value column. It does this by inserting a new column at the next index, so
                    // col advances twice for that pattern entry.
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        ++col;
                        // Insert adds one column at col and shifts the existing columns to its
                        // right. The following pattern and right-block columns are still addressed
                        // through col, so their indexes stay consecutive.
                        CenterSlipGrid.Columns.Insert(col, 1);
                        // unit_name opens the system names lookup, and every other colspan-2
                        // column opens the product lookup.
                        buttonCell = SlipTool.GetButtonCellType("unit_name".Equals(v) ? dataContex.OpenRefSystemNamesCommand : dataContex.OpenRefProductsCommand, CenterSlipGrid, "▼");
                        CenterSlipGrid.Columns[col].CellType = buttonCell;
                        CenterSlipGrid.Columns[col].Name = "btn_"+ v;
                        CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Center;
                        // Removing the left border makes the button look joined to the value
                        // column beside it.
                        CenterSlipGrid.Columns[col].BorderLeft = null;
                        CenterSlipGrid.Columns[col].Width = 20;
                        CenterSlipGrid.Columns[col].TabIndex = -1;
                        CenterSlipGrid.Columns[col].Focusable = false;
                        CenterSlipGrid.Columns[col].CanUserResize = true;
                        _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
                        // The value column's header spans two columns, so one header label covers
                        // both the value and its button. For example, unit_name at 8 with
                        // btn_unit_name at 9 shows a single unit_name header.
                        CenterSlipGrid.ColumnHeader[0, col - 1].ColumnSpan = 2;
                    }
                }
            }
            else
            {
                // 商品名
                ++col;
                // Default centre columns used without a pattern, in this order: product_name,
                // standard, quantity, unit_name, price, amount and remark. They occupy indexes 7
                // to 13 and get no header tooltip template, font or padding. _centerColCount stays
                // 0 in this branch.
                CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "product_name" };
                CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["product_name"];
                CenterSlipGrid.Columns[col].Width = 250;
                CenterSlipGrid.Columns[col].Name = "product_name";
                CenterSlipGrid.Columns[col].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
                var iLength = Const.ProjectSlipItemLengh["product_name"].Item1;
                CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);

                // 規格・備考
                ++col;
                CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "standard" };
                CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[col].Width = 150;
                CenterSlipGrid.Columns[col].Name = "standard";
                CenterSlipGrid.Columns[col].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
                iLength = Const.ProjectSlipItemLengh["standard"].Item1;
                CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);

                // 数量
                ++col;
                CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "quantity" };
                CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[col].Width = 80;
                CenterSlipGrid.Columns[col].Name = "quantity";
                CenterSlipGrid.Columns[col].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
                iLength = Const.ProjectSlipItemLengh["quantity"].Item1;
                CenterSlipGrid.Columns[col].CellType = SlipTool.GetNumberCellType(intMaxNum,0.0M, new NumberFieldSet("###,##0.##,,,-,"));

                // 単位名
                ++col;
                CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "unit_name" };
                CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[col].Width = 80;
                CenterSlipGrid.Columns[col].Name = "unit_name";
                CenterSlipGrid.Columns[col].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
                iLength = Const.ProjectSlipItemLengh["unit_name"].Item1;
                CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);

                // 単価
                ++col;
                CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "price" };
                CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[col].Width = 80;
                CenterSlipGrid.Columns[col].Name = "price";
                CenterSlipGrid.Columns[col].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
                priceCell = SlipTool.GetNumberCellType(intMinNum, intMinusNum, new NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[col].CellType = priceCell;

                // 金額
                ++col;
                CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "amount" };
                CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[col].Width = 120;
                CenterSlipGrid.Columns[col].Name = "amount";
                CenterSlipGrid.Columns[col].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
                priceCell = SlipTool.GetNumberCellType(intMinNum, intMinusNum, new NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[col].CellType = priceCell;

                // 備考
                ++col;
                CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "remark" };
                CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[col].Width = 109;
                CenterSlipGrid.Columns[col].Name = "remark";
                CenterSlipGrid.Columns[col].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
                iLength = Const.ProjectSlipItemLengh["remark"].Item1;
                CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(iLength);
            }

            // バリエーションID
            ++col;
            // The right block begins here in both branches. m_variety_id is bound, zero-width and
            // unfocusable, like m_product_id.
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "m_variety_id" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["m_variety_id"];
            CenterSlipGrid.Columns[col].Width = 0;
            CenterSlipGrid.Columns[col].Name = "m_variety_id";
            CenterSlipGrid.Columns[col].TabIndex = -1;
            CenterSlipGrid.Columns[col].Focusable = false;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(0, isReadOnly: false);
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // 小売単価単価
            ++col;
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "retail_price_unit_price" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[col].Width = 60;
            CenterSlipGrid.Columns[col].Name = "retail_price_unit_price";
            CenterSlipGrid.Columns[col].TabIndex = col;
            // retail_price_unit_price and rate both follow IsSlipItemRetailPriceUnitPriceFlag, so
            // the two columns are shown or hidden as a pair.
            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetNumberCellType(intMinNum, intMinusNum, new NumberFieldSet("###,###,###,###,,,-,"));
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // 掛率
            ++col;
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "rate" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[col].Width = 60;
            CenterSlipGrid.Columns[col].Name = "rate";
            CenterSlipGrid.Columns[col].TabIndex = col;
            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetNumberCellTypeForRate();
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // 課税区分
            ++col;
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "m_tax_id" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["m_tax_id"];
            CenterSlipGrid.Columns[col].Width = 80;
            CenterSlipGrid.Columns[col].Name = "m_tax_id";
            CenterSlipGrid.Columns[col].TabIndex = col;
            // The tax class column is never shown, but it keeps its binding and a combo box built
            // from TaxList with tax_name and id.
            CenterSlipGrid.Columns[col].IsVisible = false;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            comboBox = SlipTool.GetComboBoxCellType<m_taxs>("tax_name", "id", dataContex.TaxList);
            CenterSlipGrid.Columns[col].CellType = comboBox;
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // 税率
            ++col;
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "tax_rate" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["tax_rate"];
            CenterSlipGrid.Columns[col].Width = 60;
            CenterSlipGrid.Columns[col].Name = "tax_rate";
            CenterSlipGrid.Columns[col].TabIndex = col;
            CenterSlipGrid.Columns[col].IsVisible = false;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetNumberCellTypeForRate();
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // バリエーション
            ++col;
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "m_variety_name" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[col].Width = 60;
            CenterSlipGrid.Columns[col].Name = "m_variety_name";
            CenterSlipGrid.Columns[col].TabIndex = col;
            // The variety name column and its button column at the next index share
            // IsSlipItemVarietyFlag, like the product code pair.
            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemVarietyFlag;
            txtCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["m_variety_name"].Item1, isReadOnly: false);
            CenterSlipGrid.Columns[col].CellType = txtCell;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            ++col;
            CenterSlipGrid.Columns[col].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[col].Width = 20;
            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[col].TabIndex = -1;
            CenterSlipGrid.Columns[col].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[col].Focusable = false;
            CenterSlipGrid.Columns[col].IsVisible = dataContex.IsSlipItemVarietyFlag;
            // The variety button opens the variety lookup. Like the other buttons, it is kept out
            // of tab order and its header text is cleared.
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetButtonCellType(dataContex.OpenRefVarietyCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.ColumnHeader[0, col].Value = "";//カラムヘッダに▼表示は不要なので
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // 表示フラグ
            ++col;
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "display_flag" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[col].Width = 40;
            CenterSlipGrid.Columns[col].Name = "display_flag";
            CenterSlipGrid.Columns[col].TabIndex = col;
            CenterSlipGrid.Columns[col].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[col].CanUserResize = true;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetCheckBoxCellType();
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // バリエーション種別
            ++col;
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "variety_type" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["variety_type"];
            // variety_type and calculation_setting are hidden, zero-width and unfocusable. They
            // only carry row values through the grid.
            CenterSlipGrid.Columns[col].Width = 0;
            CenterSlipGrid.Columns[col].Name = "variety_type";
            CenterSlipGrid.Columns[col].TabIndex = -1;
            CenterSlipGrid.Columns[col].Focusable = false;
            CenterSlipGrid.Columns[col].IsVisible = false;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(0, isReadOnly: false);
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);

            // 計算設定
            ++col;
            CenterSlipGrid.Columns[col].DataField = new PropertyDataField { Property = "calculation_setting" };
            CenterSlipGrid.Columns[col].Header = Const.ProjectSlipItemList["calculation_setting"];
            CenterSlipGrid.Columns[col].Width = 0;
            CenterSlipGrid.Columns[col].Name = "calculation_setting";
            CenterSlipGrid.Columns[col].TabIndex = -1;
            CenterSlipGrid.Columns[col].Focusable = false;
            CenterSlipGrid.Columns[col].IsVisible = false;
            CenterSlipGrid.Columns[col].CellType = SlipTool.GetTextCellType(0, isReadOnly: false);
            _columnPosition.Add(CenterSlipGrid.Columns[col].Name, col);
            // Sets the final column count from the cursor. Without a pattern, col ends at 23 (7
            // left, 7 default and 10 right columns), so ColumnCount is 24.
            CenterSlipGrid.ColumnCount = col + 1;

            // The view model receives this same dictionary object, not a copy, so it sees the
            // complete name-to-index map built above. This assignment comes after the last column
            // is added.
            dataContex.ColumnPosition = _columnPosition;
            dataContex.CenterColCount = _centerColCount;
            dataContex.LeftColCount = _leftColCount;

            // The grid is handed to the view model only after all columns are configured and
            // bound.
            dataContex.CenterSlipGrid = CenterSlipGrid;
        }

        /// <summary>
        /// 件情報　折りたたまれた
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            (DataContext as C_2_3ViewModel).IsExpander = false;
            // Collapsing the project information expander shrinks its row to 30 and recomputes the
            // grid size, so the freed height goes to the grid.
            ExpanderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }
        /// <summary>
        /// 件情報　展開された
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            (DataContext as C_2_3ViewModel).IsExpander = true;
            // Expanding sets the row to 100. The grid height formula subtracts this value, so the
            // grid loses 70 pixels compared with the collapsed state.
            ExpanderHeight.Height = new GridLength(100);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// ヘッダー情報　折りたたまれた
        /// </summary>
        private void Header_Collapsed(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as C_2_3ViewModel;
            // The header section collapses to a 30-pixel row, and the grid height is recomputed
            // from the new value.
            HeaderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// ヘッダー情報　展開された
        /// </summary>
        private void Header_Expanded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as C_2_3ViewModel;
            // The expanded header takes 345 pixels. With both sections expanded, 445 pixels of row
            // height are subtracted from the grid height.
            HeaderHeight.Height = new GridLength(345);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// Summery From LostFocus
        /// </summary>
        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            // Select(0,0) clears any selection and puts the caret at the start, and ScrollToHome
            // scrolls back to the top. The summary box therefore shows its beginning once the user
            // leaves it.
            Summary.Select(0,0);
            Summary.ScrollToHome();
        }

        /// <summary>
        /// Load
        /// </summary>
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks up the template chain from the loaded Grid to its ContentPresenter and then to
            // the hosting ToolTip. The sender must be a Grid inside a ToolTip's template, or the
            // casts yield null and the next lines throw.
            var contenPresenter = (sender as Grid).TemplatedParent as ContentPresenter;
            var tooleTip = contenPresenter.TemplatedParent as ToolTip;
            var parent = contenPresenter.Parent;
            // Centres the tooltip on its target, then shifts it 40 pixels right and 25 pixels up.
            tooleTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            tooleTip.HorizontalOffset = 40;
            tooleTip.VerticalOffset = -25;
            // Each Loaded event starts its own background timer. The UI thread is not blocked, and
            // a second load starts a second, independent close.
            Task.Run(() => {
                try
                {
                    // Waits 10,000 ms, about ten seconds, on a thread-pool thread before closing
                    // the tooltip.
                    System.Threading.Thread.Sleep(10000);
                    // The tooltip is a UI element, so IsOpen is set through the application
                    // dispatcher, not on the worker thread. The empty catch swallows exceptions
                    // thrown by the sleep or the dispatch.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        tooleTip.IsOpen = false;
                        //SpreadGridをフォーカスしていれば、これがなくてもTOOLTIPは消えるが、念のため
                    }));
                }
                catch
                {

                }
            });
        }
        
        /// <summary>
        /// 伝票明細スクロールViewer幅変更
        /// </summary>
        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs when the scroll viewer around the grid resizes. The grid width follows the
            // viewer's actual width.
            var changedView = (ScrollViewer)sender;
            var vm = DataContext as C_2_3ViewModel;
            CenterSlipGrid.Width = changedView.ActualWidth;
            // Available height is the control's height minus 70 and 34 pixels of fixed space and
            // the current expander and header row heights. For example, 800 - 70 - 100 - 345 - 34
            // = 251 with both sections open, and 800 - 70 - 30 - 30 - 34 = 636 with both closed.
            double dHeight = UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value - 34;

            // A window too small for the open sections would give a negative height. For example,
            // at 500 pixels with both open, 500 - 549 = -49, which is clamped to 0.
            if (dHeight < 0)
            {
                dHeight = 0;
            }

            CenterSlipGrid.Height = dHeight;
            // SlipHeightGrid is kept at the same height as the grid.
            SlipHeightGrid.Height = CenterSlipGrid.Height;           
        }

        /// <summary>
        /// 伝票明細スクロールViewer幅変更
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged()
        {

            // Same calculation as the scroll viewer handler, but the width comes from
            // CenterSlipGridScroll, so the expander handlers can call it. The guard returns early
            // while that named field is still null.
            if (CenterSlipGridScroll == null) { return; }
            var vm = DataContext as C_2_3ViewModel;
            // Uses the scroll viewer's current ActualWidth because this runs after expander
            // changes, not after a size event for the viewer.
            CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            double dHeight = UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value -34;
            if (dHeight < 0)
            {
                dHeight = 0;
            }
            CenterSlipGrid.Height = dHeight;
            SlipHeightGrid.Height = CenterSlipGrid.Height;

        }



        /// <summary>
        /// 見積画面幅変更
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recomputes the grid's width and height whenever the whole control resizes, using the
            // same formula and zero clamp. It returns early while CenterSlipGridScroll is still
            // null.
            if (CenterSlipGridScroll == null) { return; }
            var vm = DataContext as C_2_3ViewModel;
            CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            double dHeight = UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value - 34;
            if (dHeight < 0)
            {
                dHeight = 0;
            }
            CenterSlipGrid.Height = dHeight;
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
    }
}

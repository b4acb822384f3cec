/*
 * Builds the column layout of a GrapeCity SpreadGrid bound to the project's
 * t_project_slip_cost1_details rows, and keeps its size in step with the surrounding panels. The
 * constructor builds the columns in three bands: a fixed left band, a center band taken from the
 * view model's m_slip_item_patterns (or a built-in default when that pattern is null), and a fixed
 * trailing band. While the columns are built, a name-to-index map and two column counts are filled
 * in, then handed to the C_2ViewModel together with the grid itself. The expander handlers and the
 * size-changed handlers share one height formula that subtracts the fixed rows and the current
 * expander and header row heights.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Common;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Tools;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2_7_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_7_1Window : UserControl
    {
        /// <summary>
        /// Maps each column's Name to its grid index; the view model receives it and looks columns
        /// up by name. Fixed column names must be unique, since Dictionary.Add throws on a
        /// duplicate; a layout column named like a fixed column takes over its entry.
        /// </summary>
        Dictionary<string, int> _columnPosition = new Dictionary<string, int>();
        /// <summary>
        /// Sum of the colspan values of the pattern-driven center slots. It is added to only inside
        /// the slip item pattern loop, so it stays 0 when the default center layout is used, and
        /// the view model gets it as CenterColCount.
        /// </summary>
        private int _centerColCount = 0;
        /// <summary>
        /// Width in grid columns of the fixed left band, set once to 6 (indexes 0 to 5, ending at
        /// m_product_id) and passed to the view model as LeftColCount.
        /// </summary>
        private int _leftColCount = 0;
        /// <summary>
        /// Columns are built straight after InitializeComponent, so DataContext must already be a
        /// C_2ViewModel with ProjectDetail loaded. dc is dereferenced without a null check, and a
        /// missing view model makes construction throw.
        /// </summary>
        public C_2_7_1Window()
        {
            InitializeComponent();
            InitializedCenterSlipGrid();
        }
        /// <summary>
        /// Sets up the grid's behaviour and then its columns, using running index c across all
        /// three bands. Columns are reached by index, so every index used must already exist in
        /// CenterSlipGrid.Columns. ColumnCount is reset to c + 1 at the end, which drops any
        /// columns past the last one configured.
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            // Upper limit passed to the quantity number cells, which also get 0 as their lower
            // limit.
            int quantityLimit = 99999; //数量のリミット;

            // Bounds of ±999,999,999 shared by the price, amount and retail price columns.
            // maxDecimalTotal is also the upper limit of the parent row number column.
            decimal maxDecimalTotal = 999999999;
            decimal minDecimalTotal = -999999999;

            // The as-cast yields null when DataContext is not a C_2ViewModel, and the next use of
            // dc would then throw.
            var dc = this.DataContext as C_2ViewModel;

            SettingManager.Load();

            // A null pattern sends the center band to the fixed default layout in the else branch
            // instead of the reflection-driven loop.
            m_slip_item_patterns slipItemPattern = dc.ProjectDetail.m_slip_item_pattern;

            CenterSlipGrid.ClearRange(-1, -1, -1, -1);
            // Columns are defined by hand below, so the grid must not generate its own columns
            // from the item properties.
            CenterSlipGrid.AutoGenerateColumns = false;
            CenterSlipGrid.RowHeader.IsVisible = false;

            // 行高さ
            CenterSlipGrid.DefaultRowHeight = 40.0;
            // A fixed 40-pixel data row height and no row resizing keep each row's height
            // constant. The top-aligned cells with 4-pixel top padding set later rely on that
            // height.
            CenterSlipGrid.DefaultHeaderRowHeight = 26.0;
            CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            // Scrolling by pixel rather than by row keeps partial 40-pixel rows usable at the edge
            // of the visible area.
            CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.ByPixel;
            //マウスオーバー行表示
            CenterSlipGrid.HighlightHeader = GrapeCity.Windows.SpreadGrid.HighlightHeader.None;
            // 列・行サイズ
            CenterSlipGrid.CanUserResizeRows = false;
            CenterSlipGrid.CanUserResizeColumns = false;
            // クリップボード
            CenterSlipGrid.CanUserCutCopyPaste = true;
            CenterSlipGrid.ClipboardOptions = GrapeCity.Windows.SpreadGrid.ClipboardOptions.None;
            // Cut, copy and paste stay enabled, and paste is configured with
            // ClipboardPasteOptions.All while copy uses ClipboardOptions.None.
            CenterSlipGrid.ClipboardPasteOptions = GrapeCity.Windows.SpreadGrid.ClipboardPasteOptions.All;
            // フィルター
            CenterSlipGrid.CanUserFilterColumns = false;

            //Enter:移動
            CenterSlipGrid.InputBindings.Add(new KeyBinding(CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Return)));

            // Each row colour is the first Setter value of a style resource, read as a string and
            // parsed by ColorConverter. So "OddRowColor" and "EvenRowColor" must both exist, with
            // a colour in their first setter, or this cast or parse throws. Adding two
            // AlternatingRow entries makes rows cycle between the two brushes in the order they
            // are added.
            var oddModeColor = ((Setter)((Style)this.Resources["OddRowColor"]).Setters[0]).Value.ToString();
            CenterSlipGrid.AlternatingRows.Add(new GrapeCity.Windows.SpreadGrid.AlternatingRow()
            {
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oddModeColor))
            });
            var evenModeColor = ((Setter)((Style)this.Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            CenterSlipGrid.AlternatingRows.Add(new GrapeCity.Windows.SpreadGrid.AlternatingRow()
            {
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(evenModeColor))
            });

            // Shows a tip for cells that carry a data error or whose text is clipped, which
            // matters for the narrow fixed widths used below.
            CenterSlipGrid.ShowCellTips = CellTips.DataErrorAndClippedText;

            // The source is bound before any columns are configured. Each column then picks its
            // value from the bound items through a PropertyDataField, by the property name given.
            CenterSlipGrid.ItemsSource = dc.ProjectDetail.t_project_slip_cost1_details;

            // These four cell type instances are only placeholders. Each is reassigned from a
            // SlipTool factory before it is placed on a column, so columns never share these
            // initial objects.
            var ncThis = new GrapeCity.Windows.SpreadGrid.NumberCellType();
            var tcThis = new GrapeCity.Windows.SpreadGrid.TextCellType();
            var combCellType = new GrapeCity.Windows.SpreadGrid.ComboBoxCellType();
            var btnCellType = new GrapeCity.Windows.SpreadGrid.ButtonCellType();

            // Running column index for all three bands. The left band sits at indexes 0 to 5:
            // check box, hidden heading flag, hidden name type combo, product code, its search
            // button, and the zero-width product id.
            int c = 0;
            /***Leftセル***/
            //チェックボックス
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "IsChecked" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[c].Width = 58;
            CenterSlipGrid.Columns[c].Name = "IsChecked";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[c].CanUserResize = true;
            // Add throws ArgumentException on a repeated key, so each fixed left-band name can be
            // registered only once.
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
            c++;
            // Bound and registered but hidden, so the view model can still find the heading flag
            // by name even though users never see it.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "heading_flag" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["heading_flag"];
            CenterSlipGrid.Columns[c].Width = 40;
            CenterSlipGrid.Columns[c].Name = "heading_flag";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[c].IsVisible = false;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
            c++;

            // Hidden combo box column whose items come from dc.ItemCategoryList.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "name_type" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[c].Width = 80;
            CenterSlipGrid.Columns[c].Name = "name_type";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            combCellType = SlipTool.GetComboBoxCellType("Value", "Key", dc.ItemCategoryList, false);
            CenterSlipGrid.Columns[c].CellType = combCellType;
            CenterSlipGrid.Columns[c].IsVisible = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
            c++;

            // Visibility follows dc.IsSlipItemProductCdFlag. The search button in the next column
            // uses the same flag, so the code and its button always appear or disappear together.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "product_cd" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[c].Width = 62;
            CenterSlipGrid.Columns[c].Name = "product_cd";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemProductCdFlag;
            // Maximum length is Item1 of the Const.ProjectSlipItemLengh entry for product_cd.
            tcThis = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["product_cd"].Item1, false, false);
            CenterSlipGrid.Columns[c].CellType = tcThis;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
            c++;

            //品名検索ボタン　product_cdの後
            CenterSlipGrid.Columns[c].Name = "btn_product_cd";
            // Button column with no DataField. It is only registered under "btn_product_cd" so the
            // view model can locate it, and it runs dc.OpenRefProductsCommand with this grid
            // passed to the factory.
            CenterSlipGrid.Columns[c].Width = 20;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Center;
            // TabIndex -1 with Focusable false keeps tabbing and Enter navigation from stopping on
            // the button.
            CenterSlipGrid.Columns[c].TabIndex = -1;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemProductCdFlag;
            btnCellType = SlipTool.GetButtonCellType(dc.OpenRefProductsCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[c].CellType = btnCellType;
            // The button column's header cell is blanked so only the data column next to it
            // carries a caption.
            CenterSlipGrid.ColumnHeader[0, c].Value = "";
            CenterSlipGrid.Columns[c].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
            c++;

            // Width 0 with no focus hides the product id visually while keeping it bound, so the
            // view model can still read it through the grid.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "m_product_id" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["m_product_id"];
            CenterSlipGrid.Columns[c].Width = 0;
            CenterSlipGrid.Columns[c].Name = "m_product_id";
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[c].TabIndex = -1;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
            // m_product_id is the last left column, so with c at 5 here the left band is 6 columns
            // wide.
            _leftColCount = c + 1;
            /***Leftセル終わり***/

            /***Centerセル***/
            if (slipItemPattern != null)
            {
                // Reads at most 11 pattern slots. Slot n is described by the properties
                // column_name_n, colspan_n and width_n, which are fetched by reflection.
                for (var count = 1; count <= 11; count++)
                {
                    // The property name is built from the loop counter, for example
                    // "column_name_3" when count is 3, and the property's value is the data
                    // property name to bind.
                    var columnName = slipItemPattern.GetType().GetProperty("column_name_" + count).GetValue(slipItemPattern);
                    // The first empty slot ends the center band: any slots after a null or empty
                    // column_name are ignored, even if they are filled in.
                    if (columnName == null || string.IsNullOrEmpty((string)columnName))
                    {
                        break;
                    }
                    //関連情報
                    c += 1;
                    // The slot's name is used for the DataField, the column Name and the caption
                    // lookup, so it must match a bound property and a key in
                    // Const.ProjectSlipItemList.
                    CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = columnName.ToString() };
                    CenterSlipGrid.Columns[c].Name = columnName.ToString();
                    CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList[columnName.ToString()];
                    // Header cells of pattern columns get the "HeaderTemplate" resource as their
                    // cell tip content template.
                    CenterSlipGrid.ColumnHeader[0, c].CellTipContentTemplate = this.Resources["HeaderTemplate"] as DataTemplate;
                    CenterSlipGrid.Columns[c].TabIndex = c;
                    //結合ボタンを挿入された分も結合
                    var colspan = slipItemPattern.GetType().GetProperty("colspan_" + count).GetValue(slipItemPattern);
                    // int.Parse throws if colspan is not numeric. A null colspan counts as one
                    // column, as the slot still takes one grid column and gets no button.
                    _centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());

                    // A width that does not parse leaves col_width at 0 after TryParse, which
                    // gives a zero-width column.
                    int col_width;
                    int.TryParse(slipItemPattern.GetType().GetProperty("width_" + count).GetValue(slipItemPattern).ToString(), out col_width);
                    //結合ボタンを挿入された分幅を縮める
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        // Takes the 20-pixel button width out of the data column so the pair fills
                        // the configured width: a width_ of 150 gives a 130-pixel text column plus
                        // a 20-pixel button.
                        col_width = col_width - 20;
                    }
                    CenterSlipGrid.Columns[c].Width = col_width;
                    // The lookup runs before the switch for every slot, so every layout column
                    // name needs an entry in Const.ProjectSlipItemLengh, even numeric columns that
                    // do not use the length.
                    int cellLength = Const.ProjectSlipItemLengh[columnName.ToString()].Item1;
                    // Chooses the cell type from the slot's property name. Text columns get a
                    // length-limited text cell and left alignment. Some of them are also shown or
                    // hidden by a view model flag.
                    switch (columnName)
                    {
                        // product_cd, unit_name and product_name share one text setup and have no
                        // visibility flag, so they always show.
                        case "product_cd":
                        case "unit_name":
                        case "product_name":
                            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);
                            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Top;

                            CenterSlipGrid.Columns[c].Padding = new Thickness(1.0, 4.0, 0.0, 0.0);
                            break;
                        case "maker_name":
                            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);
                            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Top;

                            CenterSlipGrid.Columns[c].Padding = new Thickness(1.0, 4.0, 0.0, 0.0);
                            // Visibility follows the matching IsSlipItem…Flag on the view model.
                            // This case and the next three, for standard, event_place, place and
                            // remark, follow the same pattern.
                            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemMakerNameFlag;
                            break;
                        case "standard":
                            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);
                            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Top;

                            CenterSlipGrid.Columns[c].Padding = new Thickness(1.0, 4.0, 0.0, 0.0);
                            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemStandardFlag;
                            break;
                        case "event_place":
                            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);
                            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Top;

                            CenterSlipGrid.Columns[c].Padding = new Thickness(1.0, 4.0, 0.0, 0.0);
                            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemEventPlaceFlag;
                            break;
                        case "place":
                            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);
                            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Top;

                            CenterSlipGrid.Columns[c].Padding = new Thickness(1.0, 4.0, 0.0, 0.0);
                            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemPlaceFlag;
                            break;
                        case "remark":
                            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);
                            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Top;

                            CenterSlipGrid.Columns[c].Padding = new Thickness(1.0, 4.0, 0.0, 0.0);
                            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemRemarkFlag;
                            break;
                        case "quantity":
                            // Quantity uses the 99999 upper limit and 0 lower limit, and is
                            // right-aligned.
                            CenterSlipGrid.Columns[c].CellType = SlipTool.GetNumberCellType(quantityLimit, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"), false);
                            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        case "price":
                        // Price and amount share the ±999,999,999 number cell and right alignment.
                        case "amount":
                            CenterSlipGrid.Columns[c].CellType = SlipTool.GetNumberCellType(maxDecimalTotal, minDecimalTotal, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
                            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        // Any other column name keeps whatever cell type the column already had.
                        // Only the shared font, alignment and padding below are applied to it.
                        default:
                            break;
                    }
                    // Applied after the switch, so these overwrite any per-case settings. Numeric
                    // columns also end up top-aligned with the same 4-pixel top padding, while
                    // their right horizontal alignment is kept.
                    CenterSlipGrid.Columns[c].FontFamily = new FontFamily("MS Mincho");
                    CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Top;

                    CenterSlipGrid.Columns[c].Padding = new Thickness(1.0, 4.0, 0.0, 0.0);
                    CenterSlipGrid.Columns[c].CanUserResize = true;
                    // The indexer is used instead of Add, so a pattern column with the same name
                    // as an already registered column replaces that entry instead of throwing.
                    _columnPosition[CenterSlipGrid.Columns[c].Name] = c;

                    //結合ボタンを挿入する列の際結合ボタン
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        // The button takes the index right after its data column. Insert adds a
                        // new grid column there, shifting the following columns right, so the
                        // button does not use up a column meant for the trailing fixed band.
                        c += 1;
                        CenterSlipGrid.Columns.Insert(c, 1);
                        // unit_name buttons run dc.OpenRefSystemNamesCommand; buttons after any
                        // other column run dc.OpenRefProductsCommand.
                        btnCellType = SlipTool.GetButtonCellType("unit_name".Equals(columnName) ? dc.OpenRefSystemNamesCommand : dc.OpenRefProductsCommand, CenterSlipGrid, "▼");
                        CenterSlipGrid.Columns[c].CellType = btnCellType;
                        // The button's name is the data column's name with a "btn_" prefix, for
                        // example "btn_unit_name". It is registered with Add, so the name must not
                        // already be in the map.
                        CenterSlipGrid.Columns[c].Name = "btn_" + columnName.ToString();
                        CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Center;
                        CenterSlipGrid.Columns[c].BorderLeft = null;
                        // Fixed at 20 pixels, matching the 20 subtracted from the data column
                        // above.
                        CenterSlipGrid.Columns[c].Width = 20;
                        CenterSlipGrid.Columns[c].TabIndex = -1;
                        CenterSlipGrid.Columns[c].Focusable = false;
                        CenterSlipGrid.Columns[c].CanUserResize = true;
                        _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
                        // The data column's header cell is widened over the button column, so one
                        // caption covers the pair.
                        CenterSlipGrid.ColumnHeader[0, c - 1].ColumnSpan = 2;
                    }
                }
            }
            else
            {
                // 商品（サービス）
                c += 1;
                // Default center band used when there is no slip item pattern: product name 250,
                // standard 150, quantity 80, unit 80, price 80, amount 120 and remark 109 pixels,
                // with no search buttons. _centerColCount is not updated on this path.
                CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "product_name" };
                CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["product_name"];
                CenterSlipGrid.Columns[c].Width = 250;
                CenterSlipGrid.Columns[c].Name = "product_name";
                CenterSlipGrid.Columns[c].CanUserResize = true;
                // Registered with Add, so on this path a name already registered in the left band
                // would throw instead of being replaced.
                _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
                int cellLength = Const.ProjectSlipItemLengh["product_name"].Item1;
                CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);

                // 規格
                c += 1;
                CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "standard" };
                CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[c].Width = 150;
                CenterSlipGrid.Columns[c].Name = "standard";
                CenterSlipGrid.Columns[c].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
                cellLength = Const.ProjectSlipItemLengh["standard"].Item1;
                CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);

                // 数量
                c += 1;
                CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "quantity" };
                CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[c].Width = 80;
                CenterSlipGrid.Columns[c].Name = "quantity";
                CenterSlipGrid.Columns[c].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
                cellLength = Const.ProjectSlipItemLengh["quantity"].Item1;
                // Same quantity limits as the pattern path: at most 99999 and at least 0.
                CenterSlipGrid.Columns[c].CellType = SlipTool.GetNumberCellType(quantityLimit, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"), false);

                // 単位
                c += 1;
                CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "unit_name" };
                CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[c].Width = 80;
                CenterSlipGrid.Columns[c].Name = "unit_name";
                CenterSlipGrid.Columns[c].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
                cellLength = Const.ProjectSlipItemLengh["unit_name"].Item1;
                CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);

                // 単価
                c += 1;
                CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "price" };
                CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[c].Width = 80;
                CenterSlipGrid.Columns[c].Name = "price";
                CenterSlipGrid.Columns[c].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
                // Price and amount each get their own number cell instance, built with the same
                // ±999,999,999 bounds.
                ncThis = SlipTool.GetNumberCellType(maxDecimalTotal, minDecimalTotal, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
                CenterSlipGrid.Columns[c].CellType = ncThis;

                // 金額
                c += 1;
                CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "amount" };
                CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[c].Width = 120;
                CenterSlipGrid.Columns[c].Name = "amount";
                CenterSlipGrid.Columns[c].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
                ncThis = SlipTool.GetNumberCellType(maxDecimalTotal, minDecimalTotal, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
                CenterSlipGrid.Columns[c].CellType = ncThis;

                // 備考
                c += 1;
                CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "remark" };
                CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[c].Width = 109;
                CenterSlipGrid.Columns[c].Name = "remark";
                CenterSlipGrid.Columns[c].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);
                cellLength = Const.ProjectSlipItemLengh["remark"].Item1;
                CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(cellLength, false, false);
            }
            // From here the trailing fixed band follows whichever center band was built,
            // continuing from the current value of c.
            c += 1;
            // Hidden variety id column: width 0, skipped by tab and focus, but still bound and
            // registered.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "m_variety_id" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["m_variety_id"];
            CenterSlipGrid.Columns[c].Width = 0;
            CenterSlipGrid.Columns[c].Name = "m_variety_id";
            CenterSlipGrid.Columns[c].TabIndex = -1;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[c].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            //上代単価
            c += 1;
            // The retail unit price and the rate column after it both follow
            // dc.IsSlipItemRetailPriceUnitPriceFlag, so they are shown or hidden together.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "retail_price_unit_price" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[c].Width = 60;
            CenterSlipGrid.Columns[c].Name = "retail_price_unit_price";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetNumberCellType(maxDecimalTotal, minDecimalTotal, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,###,,,-,"), false);
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            //率
            c += 1;
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "rate" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[c].Width = 60;
            CenterSlipGrid.Columns[c].Name = "rate";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            // The rate column's number cell comes from SlipTool.GetNumberCellTypeForRate instead
            // of the general number factory.
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            //品種名
            c += 1;
            // Variety name and its search button share dc.IsSlipItemVarietyFlag, so the button
            // appears only when the name column does.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "m_variety_name" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[c].Width = 60;
            CenterSlipGrid.Columns[c].Name = "m_variety_name";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemVarietyFlag;
            tcThis = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["m_variety_name"].Item1, true, false);
            CenterSlipGrid.Columns[c].CellType = tcThis;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);


            //品種名検索ボタン
            c += 1;
            CenterSlipGrid.Columns[c].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[c].Width = 20;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].TabIndex = -1;
            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsSlipItemVarietyFlag;
            // The variety button runs dc.OpenRefVarietyCommand, and its header is blanked like the
            // other button columns.
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetButtonCellType(dc.OpenRefVarietyCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.ColumnHeader[0, c].Value = "";
            CenterSlipGrid.Columns[c].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            // 親行番号
            c += 1;
            // Parent row number column. It is centered, not focusable, and limited to 0 through
            // 999,999,999 with no field set passed.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "cost_input_parent_row" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["cost_input_parent_row"];
            CenterSlipGrid.Columns[c].Width = 60;
            CenterSlipGrid.Columns[c].Name = "cost_input_parent_row";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetNumberCellType(maxDecimalTotal, 0, null, false);
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            // 仕入先ID
            c += 1;
            // Hidden supplier id column. The visible code and name columns follow it.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "purchase_supplier_id" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["purchase_supplier_id"];
            CenterSlipGrid.Columns[c].Width = 110;
            CenterSlipGrid.Columns[c].Name = "purchase_supplier_id";
            CenterSlipGrid.Columns[c].TabIndex = -1;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[c].IsVisible = false;
            CenterSlipGrid.Columns[c].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            // 仕入先コード
            c += 1;
            // Supplier code is always visible. Its length limit comes from
            // Const.ProjectSlipItemLengh.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "purchase_supplier_cd" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["purchase_supplier_cd"];
            CenterSlipGrid.Columns[c].Width = 90;
            CenterSlipGrid.Columns[c].Name = "purchase_supplier_cd";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].IsVisible = true;
            tcThis = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["purchase_supplier_cd"].Item1, true, false);
            CenterSlipGrid.Columns[c].CellType = tcThis;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            //仕入先名検索ボタン
            c += 1;
            // The supplier search button sits between the supplier code and name columns and runs
            // dc.OpenRefSupplierCommand.
            CenterSlipGrid.Columns[c].Name = "btn_purchase_supplier_name";
            CenterSlipGrid.Columns[c].Width = 20;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].TabIndex = -1;
            CenterSlipGrid.Columns[c].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].IsVisible = true;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetButtonCellType(dc.OpenRefSupplierCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.ColumnHeader[0, c].Value = "";
            CenterSlipGrid.Columns[c].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            //仕入先
            c += 1;
            // Supplier name is visible but not focusable.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "purchase_supplier_name" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["purchase_supplier_name"];
            CenterSlipGrid.Columns[c].Width = 100;
            CenterSlipGrid.Columns[c].Name = "purchase_supplier_name";
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].IsVisible = true;
            tcThis = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["purchase_supplier_name"].Item1, true, false);
            CenterSlipGrid.Columns[c].CellType = tcThis;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            // 発注済み
            c += 1;
            // The four ordering columns from here to order_login_user_name are shown only when
            // dc.IsCostOrder is true.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "order_flag" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["order_flag"];
            CenterSlipGrid.Columns[c].Width = 40;
            CenterSlipGrid.Columns[c].Name = "order_flag";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsCostOrder;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            // 発注書渡済
            c += 1;
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "handover_flag" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["handover_flag"];
            CenterSlipGrid.Columns[c].Width = 40;
            CenterSlipGrid.Columns[c].Name = "handover_flag";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsCostOrder;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            // 発注日時
            c += 1;
            // order_time is given no cell type here, so its column keeps whatever cell type it
            // already had.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "order_time" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["order_time"];
            CenterSlipGrid.Columns[c].Width = 120;
            CenterSlipGrid.Columns[c].Name = "order_time";
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsCostOrder;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            // 発注者
            c += 1;
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "order_login_user_name" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["order_login_user_name"];
            CenterSlipGrid.Columns[c].Width = 60;
            CenterSlipGrid.Columns[c].Name = "order_login_user_name";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].IsVisible = dc.IsCostOrder;
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            //表示/非表示
            c += 1;
            // The display flag check box is always visible and has no visibility flag.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "display_flag" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[c].Width = 40;
            CenterSlipGrid.Columns[c].Name = "display_flag";
            CenterSlipGrid.Columns[c].TabIndex = c;
            CenterSlipGrid.Columns[c].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[c].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            //品種タイプ
            c += 1;
            // variety_type and calculation_setting close the band as hidden, zero-width,
            // unfocusable columns that exist only for lookup by name.
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "variety_type" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["variety_type"];
            CenterSlipGrid.Columns[c].Width = 0;
            CenterSlipGrid.Columns[c].Name = "variety_type";
            CenterSlipGrid.Columns[c].TabIndex = -1;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].IsVisible = false;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[c].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);

            //粗利算定方式
            c += 1;
            CenterSlipGrid.Columns[c].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField() { Property = "calculation_setting" };
            CenterSlipGrid.Columns[c].Header = Const.ProjectSlipItemList["calculation_setting"];
            CenterSlipGrid.Columns[c].Width = 0;
            CenterSlipGrid.Columns[c].Name = "calculation_setting";
            CenterSlipGrid.Columns[c].TabIndex = -1;
            CenterSlipGrid.Columns[c].Focusable = false;
            CenterSlipGrid.Columns[c].IsVisible = false;
            CenterSlipGrid.Columns[c].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[c].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[c].Name, c);


            //最後に列数を再設定する。
            CenterSlipGrid.ColumnCount = c + 1;

            // ColumnCount was just set to the index of calculation_setting plus one, trimming any
            // extra columns. The map, both band counts and the grid itself now go to the view
            // model, which works on columns by name and by band.
            dc.ColumnPosition = _columnPosition;
            dc.CenterColCount = _centerColCount;
            dc.LeftColCount = _leftColCount;
            dc.CenterSlipGrid = this.CenterSlipGrid;
        }
        #region 情報テキスト表示/非表示 枠広げ
        // 案件情報の表示/非表示
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsing sets the expander row to 30 pixels, and expanding sets it to 130. The
            // grid is resized each time, because its height formula subtracts this row height.
            ExpanderHeight.Height = new GridLength(30);
            this.setCenterSlipGridScrollSizeChanged();
        }
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            ExpanderHeight.Height = new GridLength(130);
            this.setCenterSlipGridScrollSizeChanged();
        }

        private void Header_Collapsed(object sender, RoutedEventArgs e)
        {
            // The header row switches between 30 pixels when collapsed and 305 when expanded,
            // followed by the same grid resize.
            HeaderHeight.Height = new GridLength(30);
            this.setCenterSlipGridScrollSizeChanged();
        }

        private void Header_Expanded(object sender, RoutedEventArgs e)
        {
            HeaderHeight.Height = new GridLength(305);
            this.setCenterSlipGridScrollSizeChanged();
        }
        #endregion

        #region ツールチップ
        /// <summary>
        /// Runs when a Grid inside a tooltip template loads. It walks up through the templated
        /// parents, a ContentPresenter and then a ToolTip, so it throws if used anywhere the
        /// parents are not of those types.
        /// </summary>
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            var contentPresenter = (sender as Grid).TemplatedParent as ContentPresenter;
            var toolTip = contentPresenter.TemplatedParent as System.Windows.Controls.ToolTip;
            // The tooltip is centered on its target, then moved 40 pixels right and 25 pixels up.
            toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            toolTip.HorizontalOffset = 40;
            toolTip.VerticalOffset = -25;

            // 表示から 10.0秒後に自動的に非表示
            System.Threading.Tasks.Task.Run(() =>
            {
                // The 10-second wait runs on a thread-pool task so the UI thread is not blocked.
                // Closing goes through the application dispatcher with BeginInvoke, because a
                // ToolTip may only be changed on the thread that owns it. Any exception in the
                // wait or the dispatch is caught and dropped.
                try
                {
                    // 10.0秒だけ待機 
                    System.Threading.Thread.Sleep(10000);

                    // UIスレッドのディスパッチャ上で処理を実行
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        // ツールチップを非表示に
                        toolTip.IsOpen = false;
                    });
                }
                catch
                {
                }
            });
        }
        #endregion
        /// <summary>
        /// Keeps the grid the same width as its ScrollViewer and recomputes its height when the
        /// viewer resizes. sender must be a ScrollViewer or the cast throws.
        /// </summary>
        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var scrollPanel = (ScrollViewer)sender;
            CenterSlipGrid.Width = ((ScrollViewer)scrollPanel).ActualWidth;
            // Height is the control's height minus 70, the expander row, the header row and 34.
            // For example, 800 − 70 − 130 − 305 − 34 = 261 with both panels open, or 800 − 70 − 30
            // − 30 − 34 = 636 with both collapsed. The row heights are truncated to int before
            // they are subtracted.
            var tmp = this.UserControlGrid.ActualHeight - 70 - (int)this.ExpanderHeight.Height.Value - (int)this.HeaderHeight.Height.Value - 34;
            // With a short control, for example 400 pixels with both panels open, the result is
            // −139. It is clamped to 0 because a negative Height is not a valid value.
            if (tmp < 0)
            {
                tmp = 0;
            }
            CenterSlipGrid.Height = tmp;
            // SlipHeightGrid is kept the same height as the slip grid.
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
        /// <summary>
        /// Same width and height calculation as the ScrollViewer handler, but it reads
        /// CenterSlipGridScroll directly, so the expander handlers can call it without a sender.
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged()
        {
            // Returns early while CenterSlipGridScroll is still null, since the width comes from
            // its ActualWidth.
            if (this.CenterSlipGridScroll == null) { return; }
            CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            var tmp = this.UserControlGrid.ActualHeight - 70 - (int)this.ExpanderHeight.Height.Value - (int)this.HeaderHeight.Height.Value - 34;
            if (tmp < 0)
            {
                tmp = 0;
            }
            CenterSlipGrid.Height = tmp;
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// Repeats the same resize when the whole control changes size, so the grid follows the
        /// window as well as the scroll panel.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Like the helper above, this does nothing until CenterSlipGridScroll is set.
            if (this.CenterSlipGridScroll == null) { return; }
            CenterSlipGrid.Width = this.CenterSlipGridScroll.ActualWidth;
            var tmp = UserControlGrid.ActualHeight - 70 - (int)this.ExpanderHeight.Height.Value - (int)this.HeaderHeight.Height.Value - 34;
            if (tmp < 0)
            {
                tmp = 0;
            }
            CenterSlipGrid.Height = tmp;
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
    }
}

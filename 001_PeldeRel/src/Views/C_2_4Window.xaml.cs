/*
 * Builds the slip detail grid when the control is created, and handles expander resizing, summary
 * box focus loss and header tooltip placement. The constructor runs InitializeComponent and then
 * the grid setup. The setup takes the view model from DataContext, binds the grid to its detail
 * rows and lays out the columns from left to right, recording each column's index by name as it
 * goes. It then hands the name map, the summed pattern column spans, the left column count and the
 * grid itself to the view model, so later lookups by name depend on the column order built here.
 * The other handlers only adjust layout: expander row height, the summary caret and scroll
 * position, and a header tooltip that is moved and then closed after ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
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
    /// C_2_4Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_4Window : UserControl
    {
        /// <summary>
        /// Maps each column Name to its index in CenterSlipGrid. Fixed columns enter it through
        /// Add, which throws ArgumentException on a repeated name. Pattern columns enter it through
        /// the indexer, which overwrites an existing entry.
        /// </summary>
        private Dictionary<string, int> _columnPosition = new Dictionary<string, int>();
        /// <summary>
        /// Sum of the colspan values of the pattern columns, where a missing colspan counts as 1.
        /// Example: three pattern columns with colspans null, 2 and 1 give 1 + 2 + 1 = 4. It stays
        /// 0 when there is no pattern, because the default branch never changes it.
        /// </summary>
        private int _centerColCount;
        /// <summary>
        /// Set to colIndex + 1 just after the m_product_id column. The seven fixed left columns sit
        /// at indexes 0 to 6, so this is 7.
        /// </summary>
        private int _leftColCount;
        /// <summary>
        /// Suffix appended to the text of every header tooltip built during setup.
        /// </summary>
        private string _tipsString = "文字出力可能";

        /// <summary>
        /// CenterSlipGrid and this.Resources exist only once InitializeComponent has run, so the
        /// grid setup must follow it.
        /// </summary>
        public C_2_4Window()
        {
            InitializeComponent();
            // The setup also reads DataContext as C_2ViewModel, so DataContext must already be set
            // at this point. Otherwise viewModel is null and the first member access on it throws
            // NullReferenceException.
            InitializedCenterSlipGrid();

        }

        /// <summary>
        /// Builds every column of the slip grid in a fixed order: left fixed columns, then the
        /// pattern (or default) columns, then fixed right columns. The name-to-index map it fills
        /// is handed to the view model, which finds cells by column name, so a fixed name must
        /// appear only once (Dictionary.Add throws on a repeated name); a pattern column takes
        /// over the entry of its name.
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            // These values are passed as the first two arguments of SlipTool.GetNumberCellType.
            // Quantity gets (VALID_VALUE_MAX, 0). Price, amount and retail_price_unit_price get
            // (VALID_VALUE_MIN, VALID_VALUE_NEG).
            int VALID_VALUE_MAX = 99999;
            int VALID_VALUE_MIN = 999999999;
            int VALID_VALUE_NEG = -999999999;

            // The as cast yields null when DataContext is not a C_2ViewModel, and the
            // viewModel.ProjectDetail access a few lines below would then throw.
            C_2ViewModel viewModel = this.DataContext as C_2ViewModel;

            // 設定ファイル読み込み
            SettingManager.Load();

            // 明細項目パターンマスタ取得
            m_slip_item_patterns ptn = viewModel.ProjectDetail.m_slip_item_pattern;

            CenterSlipGrid.ClearRange(-1, -1, -1, -1, ClipboardCopyOptions.AllCellData);
            // With AutoGenerateColumns turned off, columns come only from the assignments below
            // and not from the item properties.
            CenterSlipGrid.AutoGenerateColumns = false;
            CenterSlipGrid.RowHeader.IsVisible = false;
            CenterSlipGrid.DefaultRowHeight = 40; // 明細行の高さ
            CenterSlipGrid.DefaultHeaderRowHeight = 26; // 明細ヘッダの高さ
            CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Item;
            CenterSlipGrid.HighlightHeader = HighlightHeader.None;
            CenterSlipGrid.CanUserResizeRows = false;
            CenterSlipGrid.CanUserResizeColumns = false;
            CenterSlipGrid.CanUserCutCopyPaste = true;
            CenterSlipGrid.ClipboardOptions = (ClipboardOptions)0;
            CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.AllCellData;
            CenterSlipGrid.CanUserFilterColumns = false;
            // Enterキー押下で右のセルにカーソル移動
            CenterSlipGrid.InputBindings.Add(new KeyBinding(CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Return)));

            // 偶数行色
            string bgColor = ((Setter)((Style)this.Resources["OddRowColor"]).Setters[0]).Value.ToString();
            // The color is read from the Value of the style's first Setter and parsed back into a
            // Color. Each resource must therefore be a Style whose first setter holds a color, or
            // the casts or ColorConverter throw.
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(bgColor)) });
            // 奇数行色
            bgColor = ((Setter)((Style)this.Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(bgColor)) });

            CenterSlipGrid.ShowCellTips = CellTips.Advance;

            // ItemsSource is set before the columns are built. Each column binds through
            // PropertyDataField by property name, so every Property string must match a property
            // of the detail items.
            CenterSlipGrid.ItemsSource = viewModel.ProjectDetail.t_project_slip_temporary_details;

            NumberCellType ncType = new NumberCellType();
            TextCellType tcType = new TextCellType();
            ComboBoxCellType cbxType = new ComboBoxCellType();
            ButtonCellType btnType = new ButtonCellType();

            // Running column position. Each block writes to Columns[colIndex] and then moves on,
            // so the order of the blocks decides the indexes stored in _columnPosition.
            int colIndex = 0;

            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "IsChecked" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[colIndex].Width = 58;
            CenterSlipGrid.Columns[colIndex].Name = "IsChecked";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetCheckBoxCellType();
            // Add throws if "IsChecked" is already a key, so every fixed name below must be
            // unique.
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "row_number" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["row_number"];
            CenterSlipGrid.Columns[colIndex].Width = 40;
            CenterSlipGrid.Columns[colIndex].Name = "row_number";
            // Not focusable, so keyboard navigation skips the row number cells.
            CenterSlipGrid.Columns[colIndex].Focusable = false;
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 見出し行フラグ
            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "heading_flag" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["heading_flag"];
            CenterSlipGrid.Columns[colIndex].Width = 40;
            CenterSlipGrid.Columns[colIndex].Name = "heading_flag";
            // The column is hidden but still bound and still in the map, so heading_flag can be
            // found by name.
            CenterSlipGrid.Columns[colIndex].IsVisible = false;
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetCheckBoxCellType();
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 名称タイプ
            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "name_type" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[colIndex].Width = 80;
            CenterSlipGrid.Columns[colIndex].Name = "name_type";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            // ItemCategoryList items are read by the field names "Value" and "Key". The tax column
            // below passes "tax_name" and "id" in the same argument positions.
            cbxType = SlipTool.GetComboBoxCellType("Value", "Key", viewModel.ItemCategoryList, false);
            cbxType.MaxDropDownItems = 17;
            CenterSlipGrid.Columns[colIndex].CellType = cbxType;
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 品番
            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "product_cd" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[colIndex].Width = 62;
            CenterSlipGrid.Columns[colIndex].Name = "product_cd";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            // The view model flag is read only once, here, to set visibility. The button column
            // next to it uses the same flag, so the two are shown or hidden together.
            CenterSlipGrid.Columns[colIndex].IsVisible = viewModel.IsSlipItemProductCdFlag;
            tcType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["product_cd"].Item1, false, false);
            CenterSlipGrid.Columns[colIndex].CellType = tcType;
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // This button column has no DataField. It carries TabIndex -1 and is not focusable, so
            // keyboard navigation passes over it to the next data column.
            CenterSlipGrid.Columns[colIndex].Name = "btn_product_cd";
            CenterSlipGrid.Columns[colIndex].Width = 20;
            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colIndex].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[colIndex].TabIndex = -1;
            CenterSlipGrid.Columns[colIndex].Focusable = false;
            CenterSlipGrid.Columns[colIndex].IsVisible = viewModel.IsSlipItemProductCdFlag;
            btnType = SlipTool.GetButtonCellType(viewModel.OpenRefProductsCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[colIndex].CellType = btnType;
            // The product_cd header (colIndex - 1) spans two columns, so one caption covers both
            // the data column and its button.
            CenterSlipGrid.ColumnHeader[0, colIndex - 1].ColumnSpan = 2;
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "m_product_id" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["m_product_id"];
            // Zero width keeps m_product_id bound and findable in the map without taking visible
            // space.
            CenterSlipGrid.Columns[colIndex].Width = 0;
            CenterSlipGrid.Columns[colIndex].Name = "m_product_id";
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[colIndex].TabIndex = -1;
            CenterSlipGrid.Columns[colIndex].Focusable = false;
            // colIndex is not advanced here, so it still points at m_product_id (6). Both branches
            // below therefore increment before writing each center column.
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);

            // 明細項目パターン
            // パターンがあればパターンの列で設定する
            _leftColCount = (colIndex + 1);

            // With a pattern, the center columns come from the pattern's numbered slots. Without
            // one, a fixed set of seven columns is built.
            if (ptn != null)
            {
                // Reads at most 11 slots through reflection and stops at the first null or empty
                // column_name. Example: slots 1 to 3 filled and slot 4 empty give three columns,
                // and slots 5 to 11 are never read.
                for (int i = 1; i <= 11; i++)
                {
                    // GetProperty returns null for a missing property, and GetValue on that null
                    // throws. The pattern type must therefore expose column_name_i, colspan_i and
                    // width_i for every slot that is reached.
                    var column_name = ptn.GetType().GetProperty("column_name_" + i).GetValue(ptn);
                    if (column_name == null || string.IsNullOrEmpty((string)column_name)) break;

                    colIndex++;
                    // The slot value serves as the bound property, the column Name and the key
                    // into Const.ProjectSlipItemList, ProjectSlipItemTips and
                    // ProjectSlipItemLengh. It must be present in each of these.
                    CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = column_name.ToString() };

                    CenterSlipGrid.Columns[colIndex].Name = column_name.ToString();
                    CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList[column_name.ToString()];
                    CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContentTemplate = this.Resources["HeaderTemplate"] as DataTemplate;
                    
                    // The pattern id picks the tuple item for the tooltip: id 5 or higher uses
                    // Item2, and ids up to 4 use Item1. The standard and remark cases below
                    // replace this text.
                    if(ptn.id > 4)
                    {
                        CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipItemTips[column_name.ToString()].Item2 + this._tipsString;
                    }
                    else
                    {
                        CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipItemTips[column_name.ToString()].Item1 + this._tipsString;
                    }
                    

                    CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
                    var colspan = ptn.GetType().GetProperty("colspan_" + i).GetValue(ptn);
                    // A null colspan counts as 1. Any other value goes through int.Parse, which
                    // throws on text that is not a number.
                    _centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());
                    int columnWidth;
                    // TryParse leaves columnWidth at 0 when the width text is not a number. A null
                    // width_i value throws at ToString before parsing.
                    int.TryParse(ptn.GetType().GetProperty("width_" + i).GetValue(ptn).ToString(), out columnWidth);

                    // Colspan "2" means a 20-wide button column is inserted after this one, so the
                    // data column gives up those 20. Example: width 100 becomes 80 + 20 = 100 for
                    // the pair.
                    if(colspan != null && "2".Equals(colspan.ToString()) == true)
                    {
                        columnWidth = columnWidth - 20;
                    }
                    CenterSlipGrid.Columns[colIndex].Width = columnWidth;

                    // Item1 of the length entry is passed as the first argument of GetTextCellType
                    // in the text cases.
                    int LIM_NUM = Const.ProjectSlipItemLengh[column_name.ToString()].Item1;
                    // 商品
                    switch (column_name)
                    {
                        case "product_cd":
                        case "maker_name":
                        case "unit_name":
                        case "product_name":
                            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(LIM_NUM, false, false);
                            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colIndex].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        // Besides the common text settings, standard takes its tooltip from
                        // ProjectSlipRemarksTips by pattern id (Item2) instead of the per-column
                        // tip.
                        case "standard":
                            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(LIM_NUM, false, false);
                            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipRemarksTips[ptn.id].Item2 + this._tipsString;
                            break;
                            
                        case "event_place":
                        case "place":
                            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(LIM_NUM, false, false);
                            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colIndex].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        case "remark":
                            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(LIM_NUM, false, false);
                            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colIndex].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Math.Floor(CenterSlipGrid.Columns[colIndex].Width / 14) * 2 + this._tipsString;
                            // The remark tooltip finally shown is Item1 of ProjectSlipRemarksTips
                            // for the pattern id plus the suffix.
                            CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipRemarksTips[ptn.id].Item1 + this._tipsString;
                            break;
                        case "quantity":
                            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetNumberCellType(VALID_VALUE_MAX, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"), false);
                            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        case "price":
                        case "amount":
                            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetNumberCellType(VALID_VALUE_MIN,VALID_VALUE_NEG, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
                            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        // Other names keep the grid's default cell type but still get the font,
                        // alignment and padding below.
                        default:
                            break;
                    }
                    // Applied to every pattern column after the switch, so even the right-aligned
                    // number columns get top alignment and this padding.
                    CenterSlipGrid.Columns[colIndex].FontFamily = new FontFamily("MS Mincho");
                    CenterSlipGrid.Columns[colIndex].VerticalAlignment = CellVerticalAlignment.Top;
                    CenterSlipGrid.Columns[colIndex].Padding = new Thickness(1, 4, 0, 0);
                    // The indexer is used instead of Add. A pattern column sharing a fixed left
                    // column's name, such as product_cd, takes over the map entry instead of
                    // throwing. The fixed column stays in the grid, but lookups by that name find
                    // the pattern column.
                    _columnPosition[CenterSlipGrid.Columns[colIndex].Name] = colIndex;

                    // 参照ボタン
                    if (colspan != null && "2".Equals(colspan.ToString()) == true)
                    {
                        colIndex++;
                        // Inserts a column at colIndex so the button sits directly to the right of
                        // its data column.
                        CenterSlipGrid.Columns.Insert(colIndex, 1);
                        // A unit_name button runs OpenRefSystemNamesCommand. Any other colspan-2
                        // column opens OpenRefProductsCommand.
                        btnType = SlipTool.GetButtonCellType("unit_name".Equals(column_name) ? viewModel.OpenRefSystemNamesCommand : viewModel.OpenRefProductsCommand, CenterSlipGrid, "▼");
                        CenterSlipGrid.Columns[colIndex].CellType = btnType;

                        CenterSlipGrid.Columns[colIndex].Name = "btn_" + column_name.ToString();
                        CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[colIndex].VerticalAlignment = CellVerticalAlignment.Center;
                        // Removing the left border leaves no divider between the data column and
                        // its button.
                        CenterSlipGrid.Columns[colIndex].BorderLeft = null;
                        CenterSlipGrid.Columns[colIndex].Width = 20;
                        CenterSlipGrid.Columns[colIndex].TabIndex = -1;
                        CenterSlipGrid.Columns[colIndex].Focusable = false;
                        // Add throws ArgumentException when this btn_ name is already in the map.
                        _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
                        // The data column header spans its button column, as with product_cd
                        // above.
                        CenterSlipGrid.ColumnHeader[0, colIndex - 1].ColumnSpan = 2;
                    }
                }
            }
            else
            {
                // Without a pattern, seven fixed center columns are added: product_name, standard,
                // quantity, unit_name, price, amount and remark. They take indexes 7 to 13.
                // _centerColCount stays 0 on this path.
                colIndex++;
                CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "product_name" };
                CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["product_name"];
                CenterSlipGrid.Columns[colIndex].Width = 250;
                CenterSlipGrid.Columns[colIndex].Name = "product_name";
                _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
                // This branch always uses Item2 of the tooltip tuple, whatever the pattern id rule
                // above would pick.
                CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipItemTips["product_name".ToString()].Item2 + this._tipsString;
                int LIM_NUM = Const.ProjectSlipItemLengh["product_name"].Item1;
                CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(LIM_NUM, false, false);
                colIndex++;
                CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "standard" };
                CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[colIndex].Width = 150;
                CenterSlipGrid.Columns[colIndex].Name = "standard";
                _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
                CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipItemTips["standard".ToString()].Item2 + this._tipsString;
                LIM_NUM = Const.ProjectSlipItemLengh["standard"].Item1;
                CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(LIM_NUM, false, false);
                colIndex++;
                CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "quantity" };
                CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[colIndex].Width = 80;
                CenterSlipGrid.Columns[colIndex].Name = "quantity";
                _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
                CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipItemTips["quantity".ToString()].Item2 + this._tipsString;
                LIM_NUM = Const.ProjectSlipItemLengh["quantity"].Item1;
                CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetNumberCellType(VALID_VALUE_MAX, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"), false);
                colIndex++;

                CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "unit_name" };
                CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[colIndex].Width = 80;
                CenterSlipGrid.Columns[colIndex].Name = "unit_name";
                _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
                CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipItemTips["unit_name".ToString()].Item2 + this._tipsString;
                LIM_NUM = Const.ProjectSlipItemLengh["unit_name"].Item1;
                CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(LIM_NUM, false, false);
                colIndex++;

                CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "price" };
                CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[colIndex].Width = 80;
                CenterSlipGrid.Columns[colIndex].Name = "price";
                _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
                CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipItemTips["price".ToString()].Item2 + this._tipsString;
                ncType = SlipTool.GetNumberCellType(VALID_VALUE_MIN, VALID_VALUE_NEG, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
                CenterSlipGrid.Columns[colIndex].CellType = ncType;
                colIndex++;

                CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "amount" };
                CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[colIndex].Width = 120;
                CenterSlipGrid.Columns[colIndex].Name = "amount";
                _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
                CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Const.ProjectSlipItemTips["amount".ToString()].Item2 + this._tipsString;
                ncType = SlipTool.GetNumberCellType(VALID_VALUE_MIN, VALID_VALUE_NEG, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
                CenterSlipGrid.Columns[colIndex].CellType = ncType;
                colIndex++;

                CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "remark" };
                CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[colIndex].Width = 109;
                CenterSlipGrid.Columns[colIndex].Name = "remark";
                _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
                // The tooltip holds a number derived from the width. Math.Floor(109 / 14) * 2 =
                // Math.Floor(7.79) * 2 = 14, so it reads "14" plus the suffix.
                CenterSlipGrid.ColumnHeader[0, colIndex].CellTipContent = Math.Floor(CenterSlipGrid.Columns[colIndex].Width / 14) * 2 + this._tipsString;
                LIM_NUM = Const.ProjectSlipItemLengh["remark"].Item1;
                CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(LIM_NUM, false, false);
            }

            // After either branch colIndex points at the last center column, and this moves it to
            // the first right column.
            colIndex++;

            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "m_variety_id" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["m_variety_id"];
            // Zero width keeps m_variety_id bound and findable without visible space.
            CenterSlipGrid.Columns[colIndex].Width = 0;
            CenterSlipGrid.Columns[colIndex].Name = "m_variety_id";
            CenterSlipGrid.Columns[colIndex].TabIndex = -1;
            CenterSlipGrid.Columns[colIndex].Focusable = false;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 希望卸単価
            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "retail_price_unit_price" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[colIndex].Width = 60;
            CenterSlipGrid.Columns[colIndex].Name = "retail_price_unit_price";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            // retail_price_unit_price and rate both follow IsSlipItemRetailPriceUnitPriceFlag, so
            // they are shown or hidden together.
            CenterSlipGrid.Columns[colIndex].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetNumberCellType(VALID_VALUE_MIN, VALID_VALUE_NEG, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,###,,,-,"), false);
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 歩率
            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "rate" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[colIndex].Width = 60;
            CenterSlipGrid.Columns[colIndex].Name = "rate";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            CenterSlipGrid.Columns[colIndex].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 使用taxsid

            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "m_tax_id" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["m_tax_id"];
            CenterSlipGrid.Columns[colIndex].Width = 80;
            CenterSlipGrid.Columns[colIndex].Name = "m_tax_id";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            // The tax choice is drawn from viewModel.TaxList and bound to m_tax_id through the
            // "tax_name" and "id" fields.
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetComboBoxCellType("tax_name", "id", viewModel.TaxList, false);
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 外税率

            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "tax_rate" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["tax_rate"];
            CenterSlipGrid.Columns[colIndex].Width = 60;
            CenterSlipGrid.Columns[colIndex].Name = "tax_rate";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 品種
            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "m_variety_name" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[colIndex].Width = 60;
            CenterSlipGrid.Columns[colIndex].Name = "m_variety_name";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            // The variety column and its button share IsSlipItemVarietyFlag, so the spanned header
            // pair appears or disappears as one.
            CenterSlipGrid.Columns[colIndex].IsVisible = viewModel.IsSlipItemVarietyFlag;
            tcType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["m_variety_name"].Item1, true, false);
            CenterSlipGrid.Columns[colIndex].CellType = tcType;
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;
            CenterSlipGrid.Columns[colIndex].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[colIndex].Width = 20;
            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colIndex].TabIndex = -1;
            CenterSlipGrid.Columns[colIndex].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[colIndex].Focusable = false;
            CenterSlipGrid.Columns[colIndex].IsVisible = viewModel.IsSlipItemVarietyFlag;
            // The button runs OpenRefVarietyCommand. Its header is merged into the m_variety_name
            // header by the ColumnSpan on the next line.
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetButtonCellType(viewModel.OpenRefVarietyCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.ColumnHeader[0, colIndex - 1].ColumnSpan = 2;
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // 表示フラグ

            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "display_flag" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[colIndex].Width = 40;
            CenterSlipGrid.Columns[colIndex].Name = "display_flag";
            CenterSlipGrid.Columns[colIndex].TabIndex = colIndex;
            CenterSlipGrid.Columns[colIndex].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetCheckBoxCellType();
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            // ふくめ区分
            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "variety_type" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["variety_type"];
            CenterSlipGrid.Columns[colIndex].Width = 0;
            CenterSlipGrid.Columns[colIndex].Name = "variety_type";
            CenterSlipGrid.Columns[colIndex].TabIndex = -1;
            CenterSlipGrid.Columns[colIndex].Focusable = false;
            // variety_type and calculation_setting have zero width and are hidden. They stay bound
            // and in the map for lookups by name.
            CenterSlipGrid.Columns[colIndex].IsVisible = false;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);
            colIndex++;

            CenterSlipGrid.Columns[colIndex].DataField = new PropertyDataField() { Property = "calculation_setting" };
            CenterSlipGrid.Columns[colIndex].Header = Const.ProjectSlipItemList["calculation_setting"];
            CenterSlipGrid.Columns[colIndex].Width = 0;
            CenterSlipGrid.Columns[colIndex].Name = "calculation_setting";
            CenterSlipGrid.Columns[colIndex].TabIndex = -1;
            CenterSlipGrid.Columns[colIndex].Focusable = false;
            CenterSlipGrid.Columns[colIndex].IsVisible = false;
            CenterSlipGrid.Columns[colIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            // No increment follows the last column, so colIndex is the final index.
            _columnPosition.Add(CenterSlipGrid.Columns[colIndex].Name, colIndex);

            // Sets the grid to exactly the columns built. Without a pattern the right columns take
            // indexes 14 to 23, giving ColumnCount 24.
            CenterSlipGrid.ColumnCount = (colIndex + 1);

            var vm = viewModel;
            // The view model receives the name map, the span count, the left count and the grid.
            // It finds cells through these, so any change to the column order here changes what it
            // finds.
            vm.ColumnPosition = _columnPosition;
            vm.CenterColCount = _centerColCount;
            vm.LeftColCount = _leftColCount;
            vm.CenterSlipGrid = CenterSlipGrid;
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // The collapsed and expanded handlers set fixed row heights of 30 and 100. Changing
            // one height without the other changes how far the row moves when toggled.
            ExpanderHeight.Height = new GridLength(30);
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            ExpanderHeight.Height = new GridLength(100);
        }

        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clears the selection, puts the caret at the start and scrolls back, so the beginning
            // of the text shows after focus leaves.
            Summary.Select(0, 0);
            Summary.ScrollToHome();
        }

        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks up the template chain from the sender Grid to its ContentPresenter and then to
            // the ToolTip. If the sender is not hosted that way, an as cast yields null and the
            // property assignments below throw.
            var template = (sender as Grid).TemplatedParent as ContentPresenter;
            var tip = template.TemplatedParent as ToolTip;
            tip.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            tip.HorizontalOffset = 40;
            tip.VerticalOffset = -25;

            // Each load starts its own background task, which sleeps ten seconds and then closes
            // the tooltip. The close is posted to the UI Dispatcher because IsOpen must be set on
            // the UI thread. Any exception in the task is swallowed.
            Task.Run(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(10000);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        tip.IsOpen = false;
                    }));
                }
                catch { }
            });
        }
    }
}

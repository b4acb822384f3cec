/*
 * Builds and sizes the editable line-item grid for a slip screen. The constructor calls
 * InitializeComponent and then InitializedCenterSlipGrid. That method fills CenterSlipGrid's
 * columns by index: seven fixed left columns, then a middle block from the view model's slip item
 * pattern (or a default set when there is none), then fixed trailing columns. It then hands the
 * view model a column-name-to-index map, the left and middle column counts, and the grid itself.
 * The expander and header handlers change two row heights and recompute the grid height with the
 * same formula the size-changed handlers use. A tooltip template's Loaded handler repositions its
 * tooltip and closes it ten seconds later.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System;
using PeldeRel.Infrastructures;
using PeldeRel.Tools;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using PeldeRel.Common;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Generic;
using Messaging = Livet.Messaging;
using System.Linq;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_1Window : UserControl
    {
        // 中央部列数
        int _centerColCount = 0;
        // 左側列数
        int _leftColCount = 0;
        /// <summary>
        /// Maps each column Name to its final index in CenterSlipGrid. Filled while the grid is
        /// built and handed to the view model as ColumnPosition. The trailing columns land at
        /// different indices depending on the pattern, so a lookup by name stays valid where a
        /// hard-coded index would not.
        /// </summary>
        Dictionary<string, int> _columnPosition = new Dictionary<string, int>();
        /// <summary>
        /// ウィンドウ上でのエキスパンダー
        /// </summary>
        public int _expanderHeight = 130;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public C_2_1Window()
        {
            // InitializeComponent must run first because it creates CenterSlipGrid and the named
            // rows. InitializedCenterSlipGrid reads DataContext right after it, so the data
            // context has to be set by then, or the grid build fails on its first view model
            // access.
            InitializeComponent();
            InitializedCenterSlipGrid();
        }
        /// <summary>
        /// 伝票グリッド初期化
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            #region 初期化

            // Bounds handed to the number cell types: _limit1 with 0 for quantity, and _limit2
            // with _min2 for price, amount, retail_price_unit_price and line_gross_profit.
            Int32 _limit1 = 99999;
            Int32 _limit2 = 999999999;
            Int32 _min2 = -999999999;
            // The as-cast gives null for a DataContext of any other type, and the ProjectDetail
            // read two lines down would then throw a NullReferenceException. The build uses this
            // view model's detail rows, lists, visibility flags and commands throughout.
            var _viewModel = this.DataContext as C_2ViewModel;
            SettingManager.Load();
            // _pattern chooses the middle block. When it is present, up to eleven column_name_N
            // entries define the block. When it is null, a default set of seven columns is used
            // instead.
            m_slip_item_patterns _pattern = _viewModel.ProjectDetail.m_slip_item_pattern;

            CenterSlipGrid.ClearRange(-1, -1, -1, -1, GrapeCity.Windows.SpreadGrid.ClipboardCopyOptions.All);
            // Columns are not generated from the bound items; every column used is configured
            // explicitly by index below.
            CenterSlipGrid.AutoGenerateColumns = false;
            CenterSlipGrid.RowHeader.IsVisible = false;
            CenterSlipGrid.DefaultRowHeight = 40;
            CenterSlipGrid.DefaultHeaderRowHeight = 26;
            CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.VerticalScrollMode = GrapeCity.Windows.SpreadGrid.VerticalScrollMode.Pixel;
            CenterSlipGrid.HighlightHeader = GrapeCity.Windows.SpreadGrid.HighlightHeader.None;
            CenterSlipGrid.CanUserResizeRows = false;
            CenterSlipGrid.CanUserResizeColumns = false;
            CenterSlipGrid.CanUserCutCopyPaste = true;
            CenterSlipGrid.ClipboardOptions = GrapeCity.Windows.SpreadGrid.ClipboardOptions.None;
            CenterSlipGrid.ClipboardPasteOptions = GrapeCity.Windows.SpreadGrid.ClipboardPasteOptions.All;
            CenterSlipGrid.CanUserFilterColumns = false;
            // Pressing Return inside the grid runs the MoveRight navigation command, so Enter
            // steps to the next cell on the right.
            CenterSlipGrid.InputBindings.Add(new KeyBinding(CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Return)));
            // Receives the value of each column_name_N property read by reflection in the pattern
            // loop.
            Object _obj;

            /*交互の設定*/
            String _oddColor = ((Setter)((Style)this.Resources["OddRowColor"]).Setters[0]).Value.ToString();
            // 奇数行
            CenterSlipGrid.AlternatingRows.Add(new GrapeCity.Windows.SpreadGrid.AlternatingRow { Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(_oddColor)) });
            // Each colour is the first Setter of a style in this control's resources, turned into
            // text and parsed by ColorConverter. The two AlternatingRow entries make rows
            // alternate between the odd and even colours. A missing style, a different setter at
            // index 0, or an unparsable value throws here during construction.
            String _evenColor = ((Setter)((Style)this.Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            // 偶数行
            CenterSlipGrid.AlternatingRows.Add(new GrapeCity.Windows.SpreadGrid.AlternatingRow { Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(_evenColor)) });
            // ツールチップ表示
            CenterSlipGrid.ShowCellTips = GrapeCity.Windows.SpreadGrid.CellTips.ToolTip;
            /*交互の設定ここまで*/

            /*行の中身を入れる*/
            CenterSlipGrid.ItemsSource = _viewModel.ProjectDetail.t_project_slip_estimate_details;

            // 列固有のセルタイプ指定
            GrapeCity.Windows.SpreadGrid.NumberCellType _number = new GrapeCity.Windows.SpreadGrid.NumberCellType();
            // Working cell type variables. _text, _combo, _btn and _number are each replaced by a
            // SlipTool result before they are assigned to a column.
            GrapeCity.Windows.SpreadGrid.TextCellType _text = new GrapeCity.Windows.SpreadGrid.TextCellType();
            GrapeCity.Windows.SpreadGrid.ComboBoxCellType _combo = new GrapeCity.Windows.SpreadGrid.ComboBoxCellType();
            GrapeCity.Windows.SpreadGrid.ButtonCellType _btn = new GrapeCity.Windows.SpreadGrid.ButtonCellType();

            // Index of the column being configured. Apart from the Insert used for button columns,
            // columns are written by index rather than added, so CenterSlipGrid must already hold
            // enough columns for every index filled here. ColumnCount is set to the last index
            // plus one at the end.
            int _cIndex = 0;
            //1列目
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "IsChecked" };
            // Header text comes from Const.ProjectSlipItemList, keyed by the same name as the
            // bound property. The pattern loop looks headers up the same way.
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[_cIndex].Width = 58;
            CenterSlipGrid.Columns[_cIndex].Name = "IsChecked";
            // Keyboard-reachable columns get their own index as TabIndex; the button columns and
            // the zero-width id columns get -1 instead.
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Center;
            // Fixed column 0 is a centred checkbox bound to each row item's IsChecked.
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            // The fixed columns use Dictionary.Add, which throws on a duplicate name. A pattern
            // entry that repeats a fixed column name such as product_cd takes over its entry.
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            //2列目
            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "row_number" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["row_number"];
            CenterSlipGrid.Columns[_cIndex].Width = 40;
            CenterSlipGrid.Columns[_cIndex].Name = "row_number";
            // The row number is shown but cannot take focus, so the cursor skips it.
            CenterSlipGrid.Columns[_cIndex].Focusable = false;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            //3列目
            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "heading_flag" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["heading_flag"];
            CenterSlipGrid.Columns[_cIndex].Width = 40;
            CenterSlipGrid.Columns[_cIndex].Name = "heading_flag";
            // heading_flag is bound but hidden. It still occupies index 2, so every later fixed
            // index counts it.
            CenterSlipGrid.Columns[_cIndex].IsVisible = false;
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            //4列目
            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "name_type" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[_cIndex].Width = 80;
            CenterSlipGrid.Columns[_cIndex].Name = "name_type";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            // The combo box is built by SlipTool from ItemCategoryList with the member names
            // "Value" and "Key", and its drop-down shows at most 17 items.
            _combo = SlipTool.GetComboBoxCellType("Value", "Key", _viewModel.ItemCategoryList, false);
            _combo.MaxDropDownItems = 17;
            CenterSlipGrid.Columns[_cIndex].CellType = _combo;
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex); ;

            //5列目
            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "product_cd" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[_cIndex].Width = 62;
            CenterSlipGrid.Columns[_cIndex].Name = "product_cd";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            // product_cd and the reference button after it both follow IsSlipItemProductCdFlag, so
            // they are shown or hidden together.
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemProductCdFlag;
            // The text length limit is Item1 of the Const.ProjectSlipItemLengh entry for the
            // column name.
            _text = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["product_cd"].Item1, false, false);
            CenterSlipGrid.Columns[_cIndex].CellType = _text;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            //6列目　【参照ボタン】商材カタログ
            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].Name = "btn_product_cd";
            CenterSlipGrid.Columns[_cIndex].Width = 20;
            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[_cIndex].TabIndex = -1;
            CenterSlipGrid.Columns[_cIndex].Focusable = false;
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemProductCdFlag;
            // The button column has no DataField. SlipTool wires it to OpenRefProductsCommand, and
            // its header text is blanked so that only the product code header carries a label.
            _btn = SlipTool.GetButtonCellType(_viewModel.OpenRefProductsCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[_cIndex].CellType = _btn;
            CenterSlipGrid.ColumnHeader[0, _cIndex].Value = "";
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            //7列目
            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "m_product_id" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["m_product_id"];
            // m_product_id is zero-wide, unfocusable and outside the tab order. It keeps the bound
            // id in the grid without a visible or reachable cell.
            CenterSlipGrid.Columns[_cIndex].Width = 0;
            CenterSlipGrid.Columns[_cIndex].Name = "m_product_id";
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[_cIndex].TabIndex = -1;
            CenterSlipGrid.Columns[_cIndex].Focusable = false;
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
            // Index 6 is the last fixed left column, so _leftColCount is always 7, whatever the
            // pattern holds.
            _leftColCount = _cIndex + 1;

            if (_pattern != null)
            {
                // Reads column_name_N, colspan_N and width_N for N from 1 to 11 by reflection.
                // These property names must exist on m_slip_item_patterns; otherwise GetProperty
                // returns null and the GetValue call on it throws.
                for (int i = 1; i <= 11; i++)
                {
                    _obj = _pattern.GetType().GetProperty("column_name_" + i.ToString()).GetValue(_pattern);
                    // The first null or empty name ends the block, so names after a gap are
                    // ignored. For example, names in slots 1, 2 and 4 yield only two middle
                    // columns.
                    if (_obj == null || string.IsNullOrEmpty((string)_obj))
                    {
                        break;
                    }
                    _cIndex += 1;
                    // The pattern's name serves as the bound property, the column Name and the
                    // header lookup key alike.
                    CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = _obj.ToString() };
                    CenterSlipGrid.Columns[_cIndex].Name = _obj.ToString();
                    CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList[_obj.ToString()];
                    // Pattern headers get the HeaderTemplate resource as their cell tip content;
                    // the fixed columns set no header tip.
                    CenterSlipGrid.ColumnHeader[0, _cIndex].CellTipContentTemplate = this.Resources["HeaderTemplate"] as DataTemplate;
                    CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
                    var _colspan = _pattern.GetType().GetProperty("colspan_" + i.ToString()).GetValue(_pattern);
                    // A null colspan counts as 1; otherwise int.Parse reads it and throws on
                    // non-numeric text. For example, colspans 2, null and 1 give a _centerColCount
                    // of 4. Only pattern columns add to this count, so the default set leaves it
                    // at 0.
                    _centerColCount += _colspan == null ? 1 : int.Parse(_colspan.ToString());//中央部列数の計算
                    int _width = 0;
                    // A width that fails to parse leaves _width at 0, which makes the column
                    // zero-wide.
                    int.TryParse(_pattern.GetType().GetProperty("width_" + i.ToString()).GetValue(_pattern).ToString(), out _width);
                    // ボタン列分の幅を引く
                    if (_colspan != null && "2".Equals(_colspan.ToString()))
                    {
                        // A colspan of 2 adds a 20-wide button column after this one. Subtracting
                        // 20 keeps the pair at the configured width: a width_N of 270 gives a 250
                        // text column plus the 20 button.
                        _width -= 20;
                    }
                    CenterSlipGrid.Columns[_cIndex].Width = _width;//変な設定あるのでほかの列と設定方法はちかうの注意
                    // Item1 of the length table is the text limit used by the text cases below. It
                    // is looked up for every pattern column, numeric ones included.
                    int _SIZE = Const.ProjectSlipItemLengh[_obj.ToString()].Item1;

                    // _obj is typed object, so each case matches only when it is a string equal to
                    // the constant. Names without a case keep whatever cell type the column
                    // already had.
                    switch (_obj)
                    {
                        case "product_cd": // 商品コード
                        case "unit_name": // 単位
                        case "product_name": // 商品名
                            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);
                            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[_cIndex].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        case "maker_name":
                            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);
                            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[_cIndex].Padding = new Thickness(1, 4, 0, 0);
                            // This case and the ones after it follow one view model visibility
                            // flag per column name. product_cd, unit_name and product_name above
                            // have no such flag.
                            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemMakerNameFlag;
                            break;
                        case "standard":
                            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);
                            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[_cIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemStandardFlag;
                            break;
                        case "event_place": // 会場
                            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);
                            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[_cIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemEventPlaceFlag;
                            break;
                        case "place": // 場所
                            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);
                            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[_cIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemPlaceFlag;
                            break;
                        case "remark": // 備考
                            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);
                            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[_cIndex].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemRemarkFlag;
                            break;
                        case "quantity":
                            // Quantity uses _limit1 and 0 as its bounds; price and amount use the
                            // wider pair _limit2 and _min2.
                            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetNumberCellType(_limit1, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"));
                            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Right;
                            break;
                        case "price":
                        case "amount":
                            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetNumberCellType(_limit2, _min2, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Right;
                            break;
                    }
                    // Applied after the switch, so every pattern column gets this font, top
                    // alignment and padding, including numeric columns whose case set only the
                    // horizontal alignment.
                    CenterSlipGrid.Columns[_cIndex].FontFamily = new FontFamily("MS Mincho");
                    CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Top;
                    CenterSlipGrid.Columns[_cIndex].Padding = new Thickness(1, 4, 0, 0);
                    CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                    // The index is recorded before any button insert. The insert only shifts
                    // columns after _cIndex, so this recorded index stays correct.
                    _columnPosition[CenterSlipGrid.Columns[_cIndex].Name] = _cIndex;

                    if (_colspan != null && "2".Equals(_colspan.ToString()))
                    {
                        _cIndex += 1;
                        // Insert puts a new column at the next index and shifts the later ones
                        // right. Every later column is configured after this point, so later
                        // indices and map entries already include the shift.
                        CenterSlipGrid.Columns.Insert(_cIndex, 1);
                        // unit_name's button is wired to OpenRefSystemNamesCommand; any other name
                        // with a colspan of 2 gets OpenRefProductsCommand.
                        _btn = SlipTool.GetButtonCellType("unit_name".Equals(_obj) ? _viewModel.OpenRefSystemNamesCommand : _viewModel.OpenRefProductsCommand, CenterSlipGrid, "▼");
                        CenterSlipGrid.Columns[_cIndex].CellType = _btn;
                        CenterSlipGrid.Columns[_cIndex].Name = "btn_" + _obj.ToString();
                        CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Center;
                        // Without a left border, the button appears joined to the text cell before
                        // it.
                        CenterSlipGrid.Columns[_cIndex].BorderLeft = null;
                        CenterSlipGrid.Columns[_cIndex].Width = 20;
                        CenterSlipGrid.Columns[_cIndex].TabIndex = -1;
                        CenterSlipGrid.Columns[_cIndex].Focusable = false;
                        CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                        _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
                        // The text column's header cell spans both columns, so one header sits
                        // over the text and its button.
                        CenterSlipGrid.ColumnHeader[0, _cIndex - 1].ColumnSpan = 2;
                    }
                }
            }
            else
            {
                // Without a pattern, seven default middle columns are added with fixed widths.
                // They use Dictionary.Add and leave _centerColCount at 0.
                _cIndex += 1;
                CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "product_name" };
                CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["product_name"];
                CenterSlipGrid.Columns[_cIndex].Width = 250;
                CenterSlipGrid.Columns[_cIndex].Name = "product_name";
                CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
                int _SIZE = Const.ProjectSlipItemLengh["product_name"].Item1;
                CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);

                _cIndex += 1;
                CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "standard" };
                CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[_cIndex].Width = 150;
                CenterSlipGrid.Columns[_cIndex].Name = "standard";
                CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
                _SIZE = Const.ProjectSlipItemLengh["standard"].Item1;
                CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);

                _cIndex += 1;
                CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "quantity" };
                CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[_cIndex].Width = 80;
                CenterSlipGrid.Columns[_cIndex].Name = "quantity";
                CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
                _SIZE = Const.ProjectSlipItemLengh["quantity"].Item1;
                CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetNumberCellType(_limit1, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"));

                _cIndex += 1;
                CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "unit_name" };
                CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[_cIndex].Width = 80;
                CenterSlipGrid.Columns[_cIndex].Name = "unit_name";
                CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
                _SIZE = Const.ProjectSlipItemLengh["unit_name"].Item1;
                CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);

                _cIndex += 1;
                CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "price" };
                CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[_cIndex].Width = 80;
                CenterSlipGrid.Columns[_cIndex].Name = "price";
                CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
                // Price and amount use the same wide bounds here as in the pattern branch.
                _number = SlipTool.GetNumberCellType(_limit2, _min2, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[_cIndex].CellType = _number;

                _cIndex += 1;
                CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "amount" };
                CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[_cIndex].Width = 120;
                CenterSlipGrid.Columns[_cIndex].Name = "amount";
                CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
                _number = SlipTool.GetNumberCellType(_limit2, _min2, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[_cIndex].CellType = _number;

                _cIndex += 1;
                CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "remark" };
                CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[_cIndex].Width = 109;
                CenterSlipGrid.Columns[_cIndex].Name = "remark";
                CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);
                _SIZE = Const.ProjectSlipItemLengh["remark"].Item1;
                CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(_SIZE, false, false);
            }

            // Trailing fixed columns start right after the last middle column or its button. Their
            // indices therefore vary with the pattern, and _columnPosition records where each one
            // lands.
            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "m_variety_id" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["m_variety_id"];
            // m_variety_id is zero-wide, unfocusable and outside the tab order, like m_product_id.
            CenterSlipGrid.Columns[_cIndex].Width = 0;
            CenterSlipGrid.Columns[_cIndex].Name = "m_variety_id";
            CenterSlipGrid.Columns[_cIndex].TabIndex = -1;
            CenterSlipGrid.Columns[_cIndex].Focusable = false;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex); ;

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "retail_price_unit_price" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[_cIndex].Width = 60;
            CenterSlipGrid.Columns[_cIndex].Name = "retail_price_unit_price";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetNumberCellType(_limit2, _min2, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,###,,,-,"));
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "rate" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[_cIndex].Width = 60;
            CenterSlipGrid.Columns[_cIndex].Name = "rate";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            // rate shares IsSlipItemRetailPriceUnitPriceFlag with the retail price column before
            // it, so the two appear together.
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "line_gross_profit" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["line_gross_profit"];
            CenterSlipGrid.Columns[_cIndex].Width = 80;
            CenterSlipGrid.Columns[_cIndex].Name = "line_gross_profit";
            // line_gross_profit follows IsCostInputFunctionFlag and gets no TabIndex. Its number
            // cell type gets an extra true argument that the other number columns do not pass.
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsCostInputFunctionFlag;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetNumberCellType(_limit2, _min2, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0.00,,,-,"), true);
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "court_productivity_rate" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["court_productivity_rate"];
            CenterSlipGrid.Columns[_cIndex].Width = 80;
            CenterSlipGrid.Columns[_cIndex].Name = "court_productivity_rate";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            // court_productivity_rate is shown only when IsLegalWelfareExpenseB is set.
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsLegalWelfareExpenseB;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "m_tax_id" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["m_tax_id"];
            CenterSlipGrid.Columns[_cIndex].Width = 80;
            CenterSlipGrid.Columns[_cIndex].Name = "m_tax_id";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            // The tax combo box is built from TaxList with the member names tax_name and id.
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetComboBoxCellType<m_taxs>("tax_name", "id", _viewModel.TaxList, false);
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "tax_rate" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["tax_rate"];
            CenterSlipGrid.Columns[_cIndex].Width = 60;
            CenterSlipGrid.Columns[_cIndex].Name = "tax_rate";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "m_variety_name" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[_cIndex].Width = 60;
            CenterSlipGrid.Columns[_cIndex].Name = "m_variety_name";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemVarietyFlag;
            // m_variety_name gets true as the second text cell argument, as the hidden id columns
            // do. It shares IsSlipItemVarietyFlag with its reference button in the next column.
            _text = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["m_variety_name"].Item1, true, false);
            CenterSlipGrid.Columns[_cIndex].CellType = _text;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[_cIndex].Width = 20;
            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[_cIndex].TabIndex = -1;
            CenterSlipGrid.Columns[_cIndex].VerticalAlignment = GrapeCity.Windows.SpreadGrid.CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[_cIndex].Focusable = false;
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsSlipItemVarietyFlag;
            // The variety button is wired to OpenRefVarietyCommand, and its header is blanked like
            // the product button's.
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetButtonCellType(_viewModel.OpenRefVarietyCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.ColumnHeader[0, _cIndex].Value = "";
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "except_legal_flag" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["except_legal_flag"];
            CenterSlipGrid.Columns[_cIndex].Width = 40;
            CenterSlipGrid.Columns[_cIndex].Name = "except_legal_flag";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Center;
            // except_legal_flag is shown only when IsLegalWelfareExpenseC is set.
            CenterSlipGrid.Columns[_cIndex].IsVisible = _viewModel.IsLegalWelfareExpenseC;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetCheckBoxCellType();
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "display_flag" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[_cIndex].Width = 40;
            CenterSlipGrid.Columns[_cIndex].Name = "display_flag";
            CenterSlipGrid.Columns[_cIndex].TabIndex = _cIndex;
            CenterSlipGrid.Columns[_cIndex].HorizontalAlignment = GrapeCity.Windows.SpreadGrid.CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[_cIndex].CanUserResize = true;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetCheckBoxCellType();
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "variety_type" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["variety_type"];
            // variety_type and calculation_setting are zero-wide, hidden and unfocusable, so they
            // only carry bound values.
            CenterSlipGrid.Columns[_cIndex].Width = 0;
            CenterSlipGrid.Columns[_cIndex].Name = "variety_type";
            CenterSlipGrid.Columns[_cIndex].TabIndex = -1;
            CenterSlipGrid.Columns[_cIndex].Focusable = false;
            CenterSlipGrid.Columns[_cIndex].IsVisible = false;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            _cIndex += 1;
            CenterSlipGrid.Columns[_cIndex].DataField = new GrapeCity.Windows.SpreadGrid.PropertyDataField { Property = "calculation_setting" };
            CenterSlipGrid.Columns[_cIndex].Header = Const.ProjectSlipItemList["calculation_setting"];
            CenterSlipGrid.Columns[_cIndex].Width = 0;
            CenterSlipGrid.Columns[_cIndex].Name = "calculation_setting";
            CenterSlipGrid.Columns[_cIndex].TabIndex = -1;
            CenterSlipGrid.Columns[_cIndex].Focusable = false;
            CenterSlipGrid.Columns[_cIndex].IsVisible = false;
            CenterSlipGrid.Columns[_cIndex].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(CenterSlipGrid.Columns[_cIndex].Name, _cIndex);

            // Sets the column count to the last configured index plus one, so no columns past it
            // remain.
            CenterSlipGrid.ColumnCount = _cIndex + 1;

            #endregion
            // These are published after the whole build, so the map holds final indices, including
            // any inserted button columns.
            _viewModel.ColumnPosition = _columnPosition;
            _viewModel.CenterColCount = _centerColCount;
            _viewModel.LeftColCount = _leftColCount;
            _viewModel.CenterSlipGrid = CenterSlipGrid;
        }
        /// <summary>
        /// エキスパンダー収納
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            (this.DataContext as C_2_1ViewModel).IsExpander = false;
            // Shrinks the expander row from 130 to 30, then recomputes the grid height, which
            // grows by the 100 freed.
            ExpanderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }
        /// <summary>
        /// エキスパンダー展開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as C_2_1ViewModel).IsExpander = true;
            // Restores the expander row to 130, and the recomputed grid height loses those 100
            // again.
            ExpanderHeight.Height = new GridLength(130);
            setCenterSlipGridScrollSizeChanged();
        }
        /// <summary>
        /// ヘッダー収納
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_Collapsed(object sender, RoutedEventArgs e)
        {
            // With the header row at 30 instead of 350, the recomputed grid height is 320 larger.
            HeaderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }
        /// <summary>
        /// ヘッダー展開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanding the header back to 350 takes those 320 back from the grid height.
            HeaderHeight.Height = new GridLength(350);
            setCenterSlipGridScrollSizeChanged();
        }
        /// <summary>
        /// Summary文字列をヘッダー先頭に表示させるイベント
        /// </summary>
        /// <param name="sender">対象文字列ボックス</param>
        /// <param name="e"></param>
        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clearing the selection and scrolling home leave the start of the summary text
            // visible once the box loses focus.
            Summary.Select(0, 0);
            Summary.ScrollToHome();
        }

        /// <summary>
        /// ツールチップ表示後タイマーで消す
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks from the Grid sender up through its templated ContentPresenter to the ToolTip
            // that hosts it. The as-casts give null for any other visual tree, and the member
            // accesses that follow would then throw.
            ContentPresenter presenter = (sender as Grid).TemplatedParent as ContentPresenter;
            ToolTip pp = presenter.TemplatedParent as ToolTip;
            //ToolTipの表示位置を変更する
            pp.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            // Vertical、Horizonstalの指定があると微調整できる
            pp.HorizontalOffset = 40;
            pp.VerticalOffset = -25;
            // A background task waits 10 seconds and then closes the tooltip through the
            // dispatcher, because IsOpen must be set on the UI thread. Each Loaded event starts
            // its own task, and the empty catch discards anything thrown inside it.
            Task.Run(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(10000);
                    //10秒後実行
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => { pp.IsOpen = false; }));
                }
                catch { }
            });
        }
        /// <summary>
        /// スロップ横幅変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var _sc = (ScrollViewer)sender;
            // The grid takes the scroll viewer's actual width.
            CenterSlipGrid.Width = _sc.ActualWidth;
            // ウィンドウのサイズから固定のコントロール高さを引いていく(70)
            // エキスパンダーとヘッダーの高さを引いていく
            double _height = this.UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value - 34;
            // When the control is smaller than its fixed parts, the negative result is clamped to
            // 0.
            if (_height < 0)
            {
                _height = 0;
            }
            // Here SlipHeightGrid copies the grid height from before this update; the other two
            // methods copy it after setting the new height.
            SlipHeightGrid.Height = CenterSlipGrid.Height;
            CenterSlipGrid.Height = _height;

        }
        /// <summary>
        /// スロップ高さ変更
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged()
        {
            // The expander and header handlers call this after changing a row height. It returns
            // early while CenterSlipGridScroll is null, so a handler that fires before that
            // element exists changes only the row height.
            if (CenterSlipGridScroll == null) { return; }
            CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            // Same formula as CenterSlipGridScroll_SizeChanged, so all three methods compute the
            // same grid height for the same layout.
            double _height = this.UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value - 34;
            if (_height < 0)
            {
                _height = 0;
            }
            CenterSlipGrid.Height = _height;
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// ユーザーコントロールパネル高さ変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs when the control is resized. It uses the same early return and height formula
            // as setCenterSlipGridScrollSizeChanged, and SlipHeightGrid follows the new grid
            // height.
            if (CenterSlipGridScroll == null) { return; }
            CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            // ウィンドウのサイズから固定のコントロール高さを引いていく(70)
            // エキスパンダーとヘッダーの高さを引いていく
            double _height = this.UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value - 34;
            if (_height < 0)
            {
                _height = 0;
            }
            CenterSlipGrid.Height = _height;
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
        /// <summary>
        /// 画像クリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the left mouse button over the help image opens HelpPopup; this handler
            // never closes it.
            HelpPopup.IsOpen = true;
        }
    }
}

/*
 * Builds the column layout of a GrapeCity SpreadGrid of slip detail rows once, in the constructor,
 * and keeps the grid's size in step with the rows around it. Column setup runs in three stages: a
 * fixed left block, a middle block read by reflection from the view model's item pattern (or a
 * built-in default when there is none), and a fixed trailing block, with each column's Name mapped
 * to its index as it is placed. That map, the left and centre counts and the grid itself are
 * handed to the view model at the end of setup. The expander and header handlers change their row
 * heights and then recompute the grid height with the same formula the two SizeChanged handlers
 * use. The remaining handlers reset a text box's scroll when it loses focus, close an error
 * tooltip after ten seconds and open a help popup.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Common;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Tools;
using PeldeRel.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using static PeldeRel.Tools.SlipTool;
using t_purchase_slip_order_details = PeldeRel.Models.t_project_slip_details;
using t_sales_slip_order_details = PeldeRel.Models.t_project_slip_details;

namespace PeldeRel.Views
{
    /// <summary>
    /// F_2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class F_2_1Window : UserControl
    {
        /// <summary>
        /// Running total of the slots claimed by the item pattern through its colspan values; it
        /// stays 0 when there is no pattern, and is passed to the view model as CenterColCount at
        /// the end of setup.
        /// </summary>
        private int _centerColCount = 0;
        /// <summary>
        /// Number of columns in the fixed left block, from the check box through the hidden product
        /// ID; set once during setup, to 9 with the current layout, and passed on as LeftColCount.
        /// </summary>
        private int _leftColCount = 0;
        /// <summary>
        /// Maps each column's Name to its grid index as setup places it. Dictionary.Add throws on a
        /// repeated key, so no two configured columns may share a Name, and a pattern that lists a
        /// column already in the fixed blocks, such as product_cd, stops setup with an
        /// ArgumentException.
        /// </summary>
        Dictionary<string, int> _columnPosition = new Dictionary<string, int>();
        /// <summary>
        /// The DataContext must already be an F_2ViewModel with PurchaseDetail loaded when this
        /// constructor runs, because the grid is built from it here.
        /// </summary>
        public F_2_1Window()
        {
            InitializeComponent();
            // InitializedCenterSlipGrid reads CenterSlipGrid and this.Resources, which exist only
            // after InitializeComponent has run, so these two calls cannot swap order.
            InitializedCenterSlipGrid();
        }

        /// <summary>
        /// Configures the columns of CenterSlipGrid by writing into Columns[i] with a running index
        /// i, then sets ColumnCount = i + 1 so the grid ends at the last configured index. A new
        /// column has to be added in sequence with the same steps: advance i, set the column's
        /// fields and register its Name in _columnPosition.
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            // let, lus and max are passed as the first two arguments to
            // SlipTool.GetNumberCellType: let with 0 for the quantity column, and lus with max for
            // price, amount and retail unit price.
            int let = 99999;
            int lus = 999999999;
            int max = -999999999;

            // The as cast yields null when the DataContext is some other type, and the next read
            // of vm.PurchaseDetail then throws, so the view must be created with an F_2ViewModel
            // already in place.
            F_2ViewModel vm = this.DataContext as F_2ViewModel;
            SettingManager.Load();
            // A null pattern selects the built-in default middle block further down instead of the
            // pattern-driven one.
            m_slip_item_patterns pattern = vm.PurchaseDetail.m_slip_item_pattern;

            //コピーペースト中に落ちちゃうのでクリア
            CenterSlipGrid.ClearRange(-1, -1, -1, -1, ClipboardCopyOptions.All);

            #region CenterSlipGrid初期化処理
            // With automatic generation off, the only columns that show data are the ones this
            // method binds by DataField; rows are 40 high, headers 26, and vertical scrolling
            // moves by whole rows.
            CenterSlipGrid.AutoGenerateColumns = false;
            CenterSlipGrid.RowHeader.IsVisible = false;
            CenterSlipGrid.DefaultRowHeight = 40;
            CenterSlipGrid.DefaultHeaderRowHeight = 26;
            CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Row;
            CenterSlipGrid.HighlightHeader = HighlightHeader.None;
            //幅と高さをユーザが変えられないようにする。
            CenterSlipGrid.CanUserResizeRows = false;
            // This is the grid-wide resize setting; individual columns still set CanUserResize to
            // true further down.
            CenterSlipGrid.CanUserResizeColumns = false;

            //コピー、カット、ペーストOKにする
            CenterSlipGrid.CanUserCutCopyPaste = true;
            //ドラッグコピー
            CenterSlipGrid.ClipboardOptions = ClipboardOptions.None;
            //コピーペースト時の貼り付けオプション
            CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.Values | ClipboardPasteOptions.ExpandRows | ClipboardPasteOptions.ExpandColumns;
            //フィルターボタンの有効化
            CenterSlipGrid.CanUserFilterColumns = false;
            //Enterキーで右に移動する
            this.CenterSlipGrid.InputBindings.Add(new KeyBinding(this.CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(System.Windows.Input.Key.Return)));

            //行の交互色の部分
            var oddColor = ((Setter)((Style)this.Resources["OddRowColor"]).Setters[0]).Value.ToString();
            // The odd and even row colours come from the Value of the first Setter in the
            // OddRowColor and EvenRowColor styles of this control's Resources; the value is turned
            // into a string and parsed by ColorConverter, so a missing style or a value that is
            // not a colour string throws during construction.
            this.CenterSlipGrid.AlternatingRows.Add(new AlternatingRow() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oddColor)) });
            var evenColor = ((Setter)((Style)this.Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            this.CenterSlipGrid.AlternatingRows.Add(new AlternatingRow() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(evenColor)) });

            //セルチップを常に表示する
            CenterSlipGrid.ShowCellTips = CellTips.Always;

            //データ対象
            this.CenterSlipGrid.ItemsSource = vm.PurchaseDetail.t_purchase_slip_order_details;

            //金額系の値
            NumberCellType numberCellType = new NumberCellType();
            //数量用
            TextCellType textCellType = new TextCellType();
            //ComboBoxCellType
            ComboBoxCellType comboBoxCellType = new ComboBoxCellType();
            //ボタン
            ButtonCellType buttonCellType = new ButtonCellType();
            #endregion
            // i is the running column index shared by all three blocks; each block writes
            // Columns[i], registers the Name and then moves i on.
            int i = 0;

            #region 固定値
            //チェックボックス
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = "IsChecked" };
            // Each fixed data column follows the same steps: bind the DataField, take its header
            // text from Const.ProjectSlipItemList keyed by the property name, set width and Name,
            // set TabIndex = i so Tab order follows column order (buttons and ID columns use -1
            // instead), then record Name to i.
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.IsChecked)];
            this.CenterSlipGrid.Columns[i].Width = 58d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.IsChecked);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            this.CenterSlipGrid.Columns[i].CanUserResize = true;// デフォルトはNULL(内部設定に従う)
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;
            //見出し
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.heading_flag) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.heading_flag)];
            // heading_flag is bound but hidden; it still takes index 1, so every later index
            // counts it.
            this.CenterSlipGrid.Columns[i].IsVisible = false; // 固定
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.heading_flag);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            //プロジェクトコード
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.project_code) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.project_code)];
            this.CenterSlipGrid.Columns[i].Width = 80d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.project_code);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(10, false, false);
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;
            //プロジェクト選択ボタン
            this.CenterSlipGrid.Columns[i].Name = "btn_" + nameof(t_purchase_slip_order_details.project_code);
            this.CenterSlipGrid.Columns[i].Width = 20d;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Center;
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;

            // GetButtonCellType receives the command to run, the grid and the caption; the button
            // column's header text is blanked two lines down so only the neighbouring data
            // column's header shows.
            buttonCellType = SlipTool.GetButtonCellType(vm.OpenRefProjectsCommand, this.CenterSlipGrid, "▼");
            this.CenterSlipGrid.Columns[i].CellType = buttonCellType;
            this.CenterSlipGrid.ColumnHeader[0, i].Value = "";
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;

            //プロジェクトBaseID
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.t_project_base_id) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.t_project_base_id)];
            this.CenterSlipGrid.Columns[i].Width = 50d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.t_project_base_id);
            // t_project_base_id is bound but hidden, so it holds the row's value without taking
            // space or focus.
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this.CenterSlipGrid.Columns[i].IsVisible = false;
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;
            //品名区分
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.name_type) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.name_type)];
            this.CenterSlipGrid.Columns[i].Width = 80d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.name_type);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            // Item category choices come from vm.ItemCategoryList with the property names Value
            // and Key, in the same order as the tax column passes tax_name and id.
            comboBoxCellType = SlipTool.GetComboBoxCellType("Value", "Key", vm.ItemCategoryList, false);
            this.CenterSlipGrid.Columns[i].CellType = comboBoxCellType;
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;
            //商品CD
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.product_cd) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.product_cd)]; ;
            this.CenterSlipGrid.Columns[i].Width = 62d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.product_cd);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            // The product code column and its button both follow vm.IsSlipItemProductCdFlag, so
            // they appear or hide as a pair.
            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemProductCdFlag;
            textCellType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh[nameof(t_purchase_slip_order_details.product_cd)].Item1, false, false);
            this.CenterSlipGrid.Columns[i].CellType = textCellType;
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;
            //商品選択ボタン
            this.CenterSlipGrid.Columns[i].Name = "btn_" + nameof(t_purchase_slip_order_details.product_cd);
            this.CenterSlipGrid.Columns[i].Width = 20d;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Center;
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemProductCdFlag;
            buttonCellType = SlipTool.GetButtonCellType(vm.OpenRefProductsCommand, this.CenterSlipGrid, "▼");
            this.CenterSlipGrid.Columns[i].CellType = buttonCellType;
            this.CenterSlipGrid.ColumnHeader[0, i].Value = "";
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;

            //商品ID
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.m_product_id) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.m_product_id)];
            // m_product_id uses Width 0 rather than IsVisible = false; it stays in the layout and
            // in _columnPosition but takes no width.
            this.CenterSlipGrid.Columns[i].Width = 0;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.m_product_id);
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            // i is not advanced after the last fixed column, so _leftColCount is its index plus
            // one: check box at 0 through product ID at 8 gives 9, and the dynamic block starts by
            // moving i to 9.
            this._leftColCount = i + 1;

            #endregion
            #region 動的要素
            // With a pattern, slots 1 to 11 are read in order; without one, the else branch adds a
            // fixed default set of seven columns.
            if (pattern != null)
            {
                // The loop stops at the first slot whose name is null, empty or not a string, so
                // later slots are ignored even if filled: with column_name_3 empty, only slots 1
                // and 2 become columns.
                for (int n = 1; n <= 11; n++)
                {
                    // Slot values are read by reflection from properties named column_name_n,
                    // colspan_n and width_n; Type.GetProperty returns null for a name the type
                    // lacks, and the chained GetValue then throws.
                    var columnName = pattern.GetType().GetProperty("column_name_" + n.ToString()).GetValue(pattern);
                    //明細項目パターンの中の各カラムどれか1つでもNullであった場合は
                    //スキップする（動的要素追加しない）
                    if (columnName == null || string.IsNullOrEmpty(columnName as string))
                        break;

                    //カラムを以下の通りに追加する

                    //項目名
                    i++;
                    // The column name from the pattern serves at once as the bound property, the
                    // column Name and the key for header text and length lookups in Const.
                    this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = columnName.ToString() };
                    this.CenterSlipGrid.Columns[i].Name = columnName.ToString();
                    this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[columnName.ToString()];
                    // Only pattern columns get the HeaderTemplate resource as the cell tip
                    // template of their header cell.
                    this.CenterSlipGrid.ColumnHeader[0, i].CellTipContentTemplate = this.Resources["HeaderTemplate"] as DataTemplate;
                    this.CenterSlipGrid.Columns[i].TabIndex = i;
                    //横幅をパターン設定から取得して、項目名押下ボタンが付くなら20引く
                    var colspan = pattern.GetType().GetProperty("colspan_" + n.ToString()).GetValue(pattern);
                    // int.Parse throws if colspan is not numeric; null adds 1. The running total counts
                    // slots, not grid columns; for example, colspans 1, 2 and 1 give a centre
                    // count of 4, which matches the grid columns added because a colspan of 2 adds
                    // a button column.
                    this._centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());

                    // width_n is turned into a string and parsed; if parsing fails, width stays 0,
                    // while a null width_n value throws on ToString.
                    int width = 0;
                    int.TryParse(pattern.GetType().GetProperty("width_" + n.ToString()).GetValue(pattern).ToString(), out width);
                    //項目名押下ボタン表示の場合
                    if (colspan != null && "2".Equals(colspan.ToString())){
                        // A colspan of 2 adds a 20-wide button column after this one, so the field
                        // gives up those 20 and the pair keeps the pattern width: a width_n of 150
                        // becomes 130 plus the 20 of the button.
                        width -= 20;
                    }
                    this.CenterSlipGrid.Columns[i].Width = width;
                    //項目に対するCellTypeやセルの表示絞りを以下の通り設定する
                    int length = Const.ProjectSlipItemLengh[columnName.ToString()].Item1;

                    // columnName is an object matched against string constants; names outside the
                    // listed cases get no CellType from this switch.
                    switch (columnName)
                    {
                        // Text fields get a text cell type limited by the length from
                        // Const.ProjectSlipItemLengh, with left and top alignment and a small top
                        // padding. The maker_name, standard, event_place, place and remark cases
                        // repeat this and also tie visibility to their own view model flag.
                        case nameof(t_purchase_slip_order_details.product_cd):
                        case nameof(t_purchase_slip_order_details.unit_name):
                        case nameof(t_purchase_slip_order_details.product_name):
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        case nameof(t_purchase_slip_order_details.maker_name):
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemMakerNameFlag;
                            break;
                        case nameof(t_purchase_slip_order_details.standard):
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemStandardFlag;
                            break;
                        case nameof(t_purchase_slip_order_details.event_place):
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemEventPlaceFlag;
                            break;
                        case nameof(t_purchase_slip_order_details.place):
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemPlaceFlag;
                            break;
                        case nameof(t_purchase_slip_order_details.remark):
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemRemarkFlag;
                            break;
                        case nameof(t_purchase_slip_order_details.quantity):
                            // Quantity gets a number cell built from let and 0 with a format that
                            // differs from the money columns.
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(let, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"));
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        //仕入単価、金額
                        case nameof(t_purchase_slip_order_details.price):
                        case nameof(t_purchase_slip_order_details.amount):
                            // Unit price and amount share one number cell setup built from lus and
                            // max with the same format.
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(lus, max, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        default:
                            break;
                    }
                    // These lines run for every pattern column after the switch, so each gets the
                    // MS Mincho font, top alignment and the 1,4,0,0 padding, including the number
                    // columns whose case did not set them.
                    this.CenterSlipGrid.Columns[i].FontFamily = new FontFamily("MS Mincho");
                    this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                    this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                    this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                    // Registration happens once per pattern column and before its button column; a
                    // name already registered, for example product_cd from the fixed block, makes
                    // Add throw.
                    this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                    //colspanが2（手動セルの選択・検索ボタンが実施されるもの)の場合は独自項目を追加する
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        //独自項目追加＆列挿入
                        i++;
                        // Columns.Insert pushes the remaining columns one place right instead of
                        // writing over the next one; every index already stored in _columnPosition
                        // is smaller than i, so those entries stay correct. The field column's
                        // header cell is then made to span this button, so one label covers both.
                        this.CenterSlipGrid.Columns.Insert(i, 1);
                        //ボタンのCellType
                        buttonCellType = SlipTool.GetButtonCellType(columnName.ToString().Equals("unit_name") ? vm.OpenRefSystemNamesCommand : vm.OpenRefProductsCommand, this.CenterSlipGrid, "▼");
                        // unit_name opens the system names lookup; every other colspan-2 column
                        // opens the product lookup.
                        this.CenterSlipGrid.Columns[i].CellType = buttonCellType;
                        //ボタンの列の設定
                        this.CenterSlipGrid.Columns[i].Name = "btn_" + columnName.ToString();
                        this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
                        this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Center;
                        this.CenterSlipGrid.Columns[i].BorderLeft = null;
                        this.CenterSlipGrid.Columns[i].Width = 20d;
                        this.CenterSlipGrid.Columns[i].TabIndex = -1;
                        this.CenterSlipGrid.Columns[i].Focusable = false;
                        this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                        // The button is registered as "btn_" plus the field name, the same key
                        // shape used by the fixed buttons.
                        this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                        //一つ上の項目とセルを結合する
                        this.CenterSlipGrid.ColumnHeader[0, i - 1].ColumnSpan = 2;
                    }
                }
            }
            else
            {
                //品名
                i++;
                // Default block, used only when there is no pattern: product name, standard,
                // quantity, unit, price, amount and remark at widths 250, 150, 80, 80, 80, 120 and
                // 109. _centerColCount stays 0 on this path, and these columns do not set
                // TabIndex.
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.product_name) };
                this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.product_name)];
                this.CenterSlipGrid.Columns[i].Width = 250d;
                this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.product_name);
                this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                int length = Const.ProjectSlipItemLengh[nameof(t_purchase_slip_order_details.product_name)].Item1;
                // Text limits come from Const.ProjectSlipItemLengh the same way as on the pattern
                // path.
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                //規格
                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.standard) };
                this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.standard)];
                this.CenterSlipGrid.Columns[i].Width = 150d;
                this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.standard);
                this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                length = Const.ProjectSlipItemLengh[nameof(t_purchase_slip_order_details.standard)].Item1;
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                //数量
                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.quantity) };
                this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.quantity)];
                this.CenterSlipGrid.Columns[i].Width = 80d;
                this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.quantity);
                this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                length = Const.ProjectSlipItemLengh[nameof(t_purchase_slip_order_details.quantity)].Item1;
                // Quantity uses the same number cell arguments and format as the quantity case in
                // the pattern switch.
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(let,0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"));
                //単位
                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.unit_name) };
                this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.unit_name)];
                this.CenterSlipGrid.Columns[i].Width = 80d;
                this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.unit_name);
                this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                length = Const.ProjectSlipItemLengh[nameof(t_purchase_slip_order_details.unit_name)].Item1;
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
                //仕入単価
                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.price) };
                this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.price)];
                this.CenterSlipGrid.Columns[i].Width = 80d;
                this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.price);
                this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                // Price and amount each get their own number cell instance, built with the same
                // arguments as on the pattern path.
                numberCellType = SlipTool.GetNumberCellType(lus, max, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                this.CenterSlipGrid.Columns[i].CellType = numberCellType;
                //金額
                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.amount) };
                this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.amount)];
                this.CenterSlipGrid.Columns[i].Width = 120d;
                this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.amount);
                this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                numberCellType = SlipTool.GetNumberCellType(lus, max, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                this.CenterSlipGrid.Columns[i].CellType = numberCellType;
                //備考
                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.remark) };
                this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.remark)];
                this.CenterSlipGrid.Columns[i].Width = 109d;
                this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.remark);
                this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
                this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                length = Const.ProjectSlipItemLengh[nameof(t_purchase_slip_order_details.remark)].Item1;
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(length, false, false);
            }

            //品種ID
            i++;
            // The trailing block follows either middle block, so its indices shift with the
            // pattern: with no pattern m_variety_id lands at 16, and with pattern colspans 1, 2
            // and 1 it lands at 13.
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.m_variety_id) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.m_variety_id)];
            this.CenterSlipGrid.Columns[i].Width = 0;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.m_variety_id);
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            //小売単価
            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.retail_price_unit_price) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.retail_price_unit_price)];
            this.CenterSlipGrid.Columns[i].Width = 60d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.retail_price_unit_price);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            // Retail unit price and rate both follow IsSlipItemRetailPriceUnitPriceFlag, so they
            // show and hide together.
            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemRetailPriceUnitPriceFlag;
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(lus, max, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,###,,,-,"));
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            //掛率
            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_sales_slip_order_details.rate) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_sales_slip_order_details.rate)];
            this.CenterSlipGrid.Columns[i].Width = 60d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_sales_slip_order_details.rate);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemRetailPriceUnitPriceFlag;
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellTypeForRate(false);
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            //税区分
            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_sales_slip_order_details.m_tax_id) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_sales_slip_order_details.m_tax_id)];
            this.CenterSlipGrid.Columns[i].Width = 80d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_sales_slip_order_details.m_tax_id);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            // Tax choices come from vm.TaxList, typed as m_taxs, with tax_name and id as the
            // property names passed in.
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetComboBoxCellType<m_taxs>("tax_name", "id", vm.TaxList, false);
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            //税率
            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_sales_slip_order_details.tax_rate) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_sales_slip_order_details.tax_rate)];
            this.CenterSlipGrid.Columns[i].Width = 60d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_sales_slip_order_details.tax_rate);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellTypeForRate(false);
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            //品種名
            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_purchase_slip_order_details.m_variety_name) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_purchase_slip_order_details.m_variety_name)];
            this.CenterSlipGrid.Columns[i].Width = 60d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_purchase_slip_order_details.m_variety_name);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemVarietyFlag;
            int varietyLength = Const.ProjectSlipItemLengh[nameof(t_purchase_slip_order_details.m_variety_name)].Item1;
            // The variety name gets the same true second argument to GetTextCellType as the hidden
            // ID columns, unlike the other visible text columns.
            textCellType = SlipTool.GetTextCellType(varietyLength, true, false);
            this.CenterSlipGrid.Columns[i].CellType = textCellType;
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            //品種ボタン
            i++;
            this.CenterSlipGrid.Columns[i].Name = "btn_" + nameof(t_purchase_slip_order_details.m_variety_name);
            this.CenterSlipGrid.Columns[i].Width = 20d;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Center;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            // The variety button follows the same flag as the variety name column.
            this.CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemVarietyFlag;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetButtonCellType(vm.OpenRefVarietyCommand, this.CenterSlipGrid, "▼");
            this.CenterSlipGrid.ColumnHeader[0, i].Value = "";
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            //表示       
            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField() { Property = nameof(t_sales_slip_order_details.display_flag) };
            this.CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[nameof(t_sales_slip_order_details.display_flag)];
            this.CenterSlipGrid.Columns[i].Width = 40d;
            this.CenterSlipGrid.Columns[i].Name = nameof(t_sales_slip_order_details.display_flag);
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CanUserResize = true; // デフォルトはNULL(内部設定に従う)
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            // display_flag is the last column, so ColumnCount = i + 1 ends the grid here: 24
            // columns with no pattern (indices 0 to 23), 21 with pattern colspans 1, 2 and 1.
            this._columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            // 表示カラムを設定する
            this.CenterSlipGrid.ColumnCount = i + 1;
            #endregion

            // The name map, the two counts and the grid are stored on the view model only here,
            // after setup, so they reflect the final layout including inserted button columns.
            vm.ColumnPosition = this._columnPosition;
            vm.CenterColCount = this._centerColCount;
            vm.LeftColCount = this._leftColCount;
            vm.CenterSlipGrid = CenterSlipGrid;
        }
        /// <summary>
        /// Collapsing sets the row to 30 and clears IsExpander on the view model, then recomputes
        /// the grid height because the formula subtracts this row's height; a DataContext that is
        /// not an F_2_1ViewModel makes the property set throw.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            (this.DataContext as F_2_1ViewModel).IsExpander = false;
            this.ExpanderHeight.Height = new GridLength(30);
            this.setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// Expanding gives the row 100, which leaves the detail grid 70 shorter than when
        /// collapsed.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as F_2_1ViewModel).IsExpander = true;
            this.ExpanderHeight.Height = new GridLength(100);
            this.setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// The header row toggles between 30 and 350; both paths recompute the grid height
        /// afterwards.
        /// </summary>
        private void Header_Collapsed(object sender, RoutedEventArgs e)
        {
            this.HeaderHeight.Height = new GridLength(30);
            this.setCenterSlipGridScrollSizeChanged();
        }

        private void Header_Expanded(object sender, RoutedEventArgs e)
        {
            this.HeaderHeight.Height = new GridLength(350);
            this.setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// 購入先抽出条件の備考の文字は左上から表示されるようにスクロールバーが移動する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            // Collapsing the selection to position 0 and scrolling home makes the text show from
            // its top left once focus leaves.
            this.Summary.Select(0, 0);
            this.Summary.ScrollToHome();
        }

        /// <summary>
        /// エラー出力ツールチップを10秒後に消去する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender is taken as a Grid, and the handler climbs two TemplatedParent steps to a
            // ContentPresenter and then a ToolTip, so it works only for an element inside a
            // tooltip's template; anywhere else one of the casts yields null and the next access
            // throws.
            var border = (sender as Grid);
            var contentPresenter = border.TemplatedParent as ContentPresenter;
            var toolTip = contentPresenter.TemplatedParent as ToolTip;
            // Places the tooltip centred on its target, then moves it 40 right and 25 up.
            toolTip.Placement = PlacementMode.Center;
            toolTip.HorizontalOffset = 40;
            toolTip.VerticalOffset = -25;
            // The wait runs on a thread-pool thread so the UI is not blocked for the 10000 ms;
            // closing goes through the application Dispatcher because the ToolTip can only be
            // changed on the UI thread, and the empty catch discards any exception from this work.
            Task.Run(() => {
                try
                {
                    System.Threading.Thread.Sleep(10000);
                    App.Current.Dispatcher.BeginInvoke((Action)(() => {
                        toolTip.IsOpen = false;
                    }));
                }
                catch
                {
                }
            });
        }

        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This handler gets the ScrollViewer as sender; the two methods below do the same
            // sizing through the CenterSlipGridScroll field.
            var scroll = (ScrollViewer)sender;
            this.CenterSlipGrid.Width = scroll.ActualWidth;
            // 高さは可変できるように70以下に線項目を操作した時項目取込スクロールバー（明細）が縮小する
            double height = this.UserControlGrid.ActualHeight - 70 - (int)this.ExpanderHeight.Height.Value - (int)this.HeaderHeight.Height.Value - 34;
            // Grid height is the control height minus 70, the expander row, the header row and 34,
            // floored at 0. With an 800-high control and both rows collapsed to 30 the grid is 800
            // - 70 - 30 - 30 - 34 = 636; with the expander at 100 and the header at 350 it is 246.
            // The three copies of this formula must change together.
            if (height < 0) height = 0;
            this.CenterSlipGrid.Height = height;
            // SlipHeightGrid takes the same height so it stays level with the detail grid.
            this.SlipHeightGrid.Height = this.CenterSlipGrid.Height;
        }

        /// <summary>
        /// Called by the expander and header handlers after a row height changes, so the grid fills
        /// the space the new row sizes leave.
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged()
        {
            // Returns early while CenterSlipGridScroll is null, as when a handler runs before that
            // named element has been assigned.
            if (this.CenterSlipGridScroll == null) return;
            this.CenterSlipGrid.Width = this.CenterSlipGridScroll.ActualWidth;
            // 高さは可変できるように70以下に線項目を操作した時項目取込スクロールバー（明細）が縮小する
            double height = this.UserControlGrid.ActualHeight - 70 - (int)this.ExpanderHeight.Height.Value - (int)this.HeaderHeight.Height.Value - 34;
            if (height < 0) height = 0;
            this.CenterSlipGrid.Height = height;
            this.SlipHeightGrid.Height = this.CenterSlipGrid.Height;
        }

        /// <summary>
        /// サイズ変更された場合に、明細グリッドの高さをサイズ変更を行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizing the control reruns the same width and height calculation, so the grid
            // follows the control's new size.
            if (this.CenterSlipGridScroll == null) return;
            this.CenterSlipGrid.Width = this.CenterSlipGridScroll.ActualWidth;
            // 高さは可変できるように70以下に線項目を操作した時項目取込スクロールバー（明細）が縮小する
            double height = this.UserControlGrid.ActualHeight - 70 - (int)this.ExpanderHeight.Height.Value - (int)this.HeaderHeight.Height.Value - 34;
            if (height < 0) height = 0;
            this.CenterSlipGrid.Height = height;
            this.SlipHeightGrid.Height = this.CenterSlipGrid.Height;
        }

        /// <summary>
        /// ヘルプ画像クリック時にポップアップを表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This handler only opens the popup; it does not close it.
            this.HelpPopup.IsOpen = true;
        }
    }
}

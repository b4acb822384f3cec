/*
 * Builds and sizes the cost-detail slip grid of a WPF user control that hosts a GrapeCity
 * SpreadGrid. The constructor sets the grid's behaviour and then lays out columns in three bands:
 * fixed left columns, a middle band taken from the project's slip item pattern (or a fixed default
 * set when there is no pattern), and fixed right columns. It records each column's index under its
 * name as it goes. The name-to-index map, the left and middle column counts and the grid itself
 * are then handed to the C_2ViewModel read from DataContext. The expander, header and size-change
 * handlers share one height formula that fits the grid into the space the two collapsible areas
 * leave. A loaded handler positions a tooltip and closes it after ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Common;
using PeldeRel.Infrastructures;
using PeldeRel.Tools;
using PeldeRel.ViewModels;

namespace PeldeRel.Views {
    /// <summary>
    /// C_2_7_3Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_7_3Window : UserControl {
        /// <summary>
        /// Column layout must run after InitializeComponent, because it works on the CenterSlipGrid
        /// element and on the styles and templates in Resources that the markup supplies.
        /// </summary>
        public C_2_7_3Window() {
            InitializeComponent();
            InitializedCenterSlipGrid();
        }
        /// <summary>
        /// Holds each column's Name with its index in CenterSlipGrid. It is filled while the
        /// columns are built and passed to the view model as ColumnPosition.
        /// </summary>
        private Dictionary<string, int> _columnPosition = new Dictionary<string, int>();
        /// <summary>
        /// Sum of the colspan values over the pattern columns. Only the pattern loop adds to it, so
        /// it stays 0 when the default layout is used.
        /// </summary>
        private int _centerColCount;
        /// <summary>
        /// Number of fixed left columns, set once the m_product_id column is placed.
        /// </summary>
        private int _leftColCount;
        /// <summary>
        /// Runs once, from the constructor. Column indexes come from the running counter i, so the
        /// order of the blocks below is the on-screen column order and the order of indexes in
        /// _columnPosition. Moving or removing a block shifts every later index.
        /// </summary>
        private void InitializedCenterSlipGrid() {
            // Upper bound for the quantity number cells, whose lower bound is 0.
            int maxIntLength = 99999;
            // Bounds for the price, amount and retail price cells, which allow negative values of
            // the same size.
            decimal maxDecimalValue = 999999999;
            decimal minDecimalValue = -999999999;
            // The view model supplies the row source, the combo list, the visibility flags and the
            // reference commands used below.
            var vm = DataContext as C_2ViewModel;
            // 設定ファイル読み込み
            SettingManager.Load();

            // A null pattern selects the fixed default middle band of seven columns. A non-null
            // pattern drives the loop over column_name_1 to column_name_11.
            var slipItemPatten = vm.ProjectDetail.m_slip_item_pattern;

            // コピーセルの初期化
            this.CenterSlipGrid.ClearRange(-1, -1, -1, -1, ClipboardCopyOptions.All);

            // 自動列生成を禁止
            this.CenterSlipGrid.AutoGenerateColumns = false;
            // 行ヘッダーを非表示
            this.CenterSlipGrid.RowHeader.IsVisible = false;
            // 行の高さの設定
            this.CenterSlipGrid.DefaultRowHeight = 40;
            // ヘッダー行の高さの設定
            this.CenterSlipGrid.DefaultHeaderRowHeight = 26;
            // 垂直スクロールバーの表示設定
            this.CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            // 水平スクロールバーの表示設定
            this.CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            // 垂直スクロールモードの設定
            this.CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Pixel;
            // ヘッダーのハイライト設定
            this.CenterSlipGrid.HighlightHeader = HighlightHeader.None;
            //行のサイズ変更を設定します。
            this.CenterSlipGrid.CanUserResizeRows = false;
            // 列のサイズ変更を設定します。
            this.CenterSlipGrid.CanUserResizeColumns = false;
            // セルの切り取りと貼り付けを設定します。
            this.CenterSlipGrid.CanUserCutCopyPaste = true;
            // コピー範囲の設定
            this.CenterSlipGrid.ClipboardOptions = ClipboardOptions.Default;
            // 貼付け範囲の設定（値、書式、PixelSizeを有効にする）
            this.CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.Values | ClipboardPasteOptions.DataFormats | ClipboardPasteOptions.PixelSizes;
            // フィルタ機能を設定します。
            this.CenterSlipGrid.CanUserFilterColumns = false;
            // Enterキーの挙動を"右に移動"にする
            this.CenterSlipGrid.InputBindings.Add(new KeyBinding(this.CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Return)));

            // 奇数行の背景
            var oddColor = ((Setter)((Style)Resources["OddRowColor"]).Setters[0]).Value.ToString();
            // Each colour string is read from the first Setter of a style in Resources. Both
            // styles must therefore exist with a colour-valued setter at index 0, because
            // ConvertFromString throws on a string that is not a colour.
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow { Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(oddColor)) });
            // 偶数行の背景
            var evenColor = ((Setter)((Style)Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow { Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(evenColor)) });

            // セルチップを行単位で表示
            CenterSlipGrid.ShowCellTips = CellTips.Row;

            // --------
            // データ
            // --------
            CenterSlipGrid.ItemsSource = vm.ProjectDetail.t_project_slip_cost3_details;

            // --------
            // 列生成
            // --------
            // NumberCellType
            var ct1 = new NumberCellType();
            // TextCellType
            var ct2 = new TextCellType();
            // ComboBoxCellType
            var ct3 = new ComboBoxCellType();
            // ButtonCellType
            var ct4 = new ButtonCellType();

            // Running column index. Each block configures Columns[i] and then advances i. The
            // exceptions are the last left column and the last right column, where i is left on
            // that column's index.
            var i = 0;
            // チェックボックス
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "IsChecked" };
            // Header text comes from Const.ProjectSlipItemList, looked up with the same key as the
            // bound property.
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[i].Width = 58;
            CenterSlipGrid.Columns[i].Name = "IsChecked";
            // Editable columns take their column index as TabIndex. Button columns and hidden ID
            // columns get -1 instead.
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            // The same SlipTool check box cell type is used for heading_flag, order_flag,
            // handover_flag and display_flag.
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[i].CanUserResize = true;
            // The map key is the column Name. Dictionary.Add throws on a duplicate, so every fixed
            // column name must be unique; a layout column takes over the entry of its name.
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 見出し行フラグ
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "heading_flag" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["heading_flag"];
            CenterSlipGrid.Columns[i].Width = 40;
            CenterSlipGrid.Columns[i].Name = "heading_flag";
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            // Hidden but still bound and still counted, so later indexes are the same whether or
            // not it is shown.
            CenterSlipGrid.Columns[i].IsVisible = false;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 費目区分
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "name_type" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[i].Width = 80;
            CenterSlipGrid.Columns[i].Name = "name_type";
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            // Combo items are the view model's ItemCategoryList pairs. The two member names choose
            // which part of each KeyValuePair is shown and which is stored.
            ct3 = SlipTool.GetComboBoxCellType<KeyValuePair<int, string>>(
            "Value", "Key",
            vm.ItemCategoryList, false);
            CenterSlipGrid.Columns[i].CellType = ct3;
            CenterSlipGrid.Columns[i].IsVisible = false;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 品番
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "product_cd" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[i].Width = 62;
            CenterSlipGrid.Columns[i].Name = "product_cd";
            CenterSlipGrid.Columns[i].TabIndex = i;
            // Shown only when the product-code flag is set. The button column next to it uses the
            // same flag, so the two appear and hide together.
            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemProductCdFlag;
            // The maximum text length is the first item of the tuple stored under this column name
            // in Const.ProjectSlipItemLengh.
            ct2 = SlipTool.GetTextCellType(
                Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1,
                false, false);
            CenterSlipGrid.Columns[i].CellType = ct2;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 品番ボタン
            CenterSlipGrid.Columns[i].Name = "btn_product_cd";
            CenterSlipGrid.Columns[i].Width = 20;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Center;
            // TabIndex -1 and Focusable false keep Tab navigation and keyboard focus off the
            // button column.
            CenterSlipGrid.Columns[i].TabIndex = -1;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemProductCdFlag;
            ct4 = SlipTool.GetButtonCellType(
                vm.OpenRefProductsCommand, // 参照処理
                CenterSlipGrid, // 画面
                "▼");
            CenterSlipGrid.Columns[i].CellType = ct4;
            // Clears the header text so the button column shows an empty header cell.
            CenterSlipGrid.ColumnHeader[0, i].Value = "";
            CenterSlipGrid.Columns[i].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 品名
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "m_product_id" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["m_product_id"];
            // Width 0 keeps the product ID bound to each row while it takes no screen space.
            // Together with no focus and TabIndex -1, this keeps it out of keyboard editing.
            CenterSlipGrid.Columns[i].Width = 0;
            CenterSlipGrid.Columns[i].Name = "m_product_id";
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[i].TabIndex = -1;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);

            // i is still 5 here, on the m_product_id column, so the left band has 6 columns and
            // the middle band starts at index 6.
            _leftColCount = i + 1;

            if (slipItemPatten != null) {
                // ①～⑪
                for (var x = 1; x <= 11; x++) {
                    // 名称（-1番目で区切る）
                    var colName = slipItemPatten.GetType().GetProperty("column_name_" + x).GetValue(slipItemPatten);
                    if (colName == null || string.IsNullOrEmpty((string)colName)) {
                        break;
                    }

                    // i is advanced first because it still points at the last column configured.
                    i++;
                    // Each pattern name serves as the bound property, the column Name, the header
                    // key and the length key, so one name must be valid for all four.
                    CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = colName.ToString() };
                    CenterSlipGrid.Columns[i].Name = colName.ToString();
                    CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList[colName.ToString()];
                    // Pattern header cells get the HeaderTemplate tip content from Resources. The
                    // fixed columns get none.
                    CenterSlipGrid.ColumnHeader[0, i].CellTipContentTemplate = Resources["HeaderTemplate"] as DataTemplate;
                    CenterSlipGrid.Columns[i].TabIndex = i;

                    //列幅（単位×2の場合、単位のボタン分20を引く）
                    var colspan = slipItemPatten.GetType().GetProperty("colspan_" + x).GetValue(slipItemPatten);
                    // A missing colspan counts as 1, and any other value is parsed. For example,
                    // two single columns plus one colspan 2 column give _centerColCount 4.
                    // int.Parse throws on a colspan that is not numeric.
                    _centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());
                    // A width that does not parse leaves colWidth at 0, which gives a zero-width
                    // column.
                    int.TryParse(slipItemPatten.GetType().GetProperty("width_" + x).GetValue(slipItemPatten).ToString(), out var colWidth);
                    // For colspan 2 the text column gives 20 of its width to the button column
                    // added below. A width of 100 becomes an 80 column plus a 20 button, so the
                    // pair still totals 100.
                    if (colspan != null && "2".Equals(colspan.ToString())) {
                        colWidth -= 20;
                    }
                    CenterSlipGrid.Columns[i].Width = colWidth;
                    // Looked up for every pattern column, including numeric ones whose cell types
                    // below do not use it.
                    var maxColKey = Const.ProjectSlipItemLengh[colName.ToString()].ToValueTuple().Item1;

                    // テンプレート・書式
                    switch (colName) {
                        // テキスト
                        case "product_cd":
                        case "unit_name":
                        case "product_name":
                            // Text columns are left- and top-aligned with a small top padding, so
                            // the text sits at the top of the 40-pixel rows.
                            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);
                            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        case "maker_name":
                            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);
                            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            // The text cases differ only in which view model flag decides
                            // visibility. product_cd, unit_name and product_name have no flag
                            // here.
                            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemMakerNameFlag;
                            break;
                        case "standard":
                            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);
                            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemStandardFlag;
                            break;
                        case "event_place":
                            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);
                            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemEventPlaceFlag;
                            break;
                        case "place":
                            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);
                            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemPlaceFlag;
                            break;
                        case "remark":
                            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);
                            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemRemarkFlag;
                            break;
                        // 数値
                        case "quantity":
                            // Quantity accepts 0 up to 99999 and is shown with the given number
                            // pattern.
                            CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxIntLength, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"));
                            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        case "price":
                        case "amount":
                            // Price and amount share the ±999999999 range set at the top of the
                            // method.
                            CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxDecimalValue, minDecimalValue, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        default:
                            break;
                    }

                    // These lines run for every pattern column. Numeric columns therefore also get
                    // the top alignment and padding that the switch sets only for text columns.
                    CenterSlipGrid.Columns[i].FontFamily = new FontFamily("MS Mincho");
                    CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                    CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                    CenterSlipGrid.Columns[i].CanUserResize = true;
                    _columnPosition[CenterSlipGrid.Columns[i].Name] = i;

                    //参照ボタンを追加
                    if (colspan != null && "2".Equals(colspan.ToString())) {
                        i++;
                        // Inserting shifts the columns at and after i one place to the right.
                        // Every index already recorded in _columnPosition is below i, so the
                        // recorded entries stay valid, and later blocks simply continue from the
                        // new i.
                        CenterSlipGrid.Columns.Insert(i, 1);
                        ct4 = SlipTool.GetButtonCellType(
                            "unit_name".Equals(colName) ? vm.OpenRefSystemNamesCommand : vm.OpenRefProductsCommand, // 参照処理
                            CenterSlipGrid, // 画面
                            "▼");
                        CenterSlipGrid.Columns[i].CellType = ct4;
                        CenterSlipGrid.Columns[i].Name = "btn_" + colName.ToString();
                        CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Center;
                        // Removing the left border makes the button look joined to the text column
                        // before it.
                        CenterSlipGrid.Columns[i].BorderLeft = null;
                        CenterSlipGrid.Columns[i].Width = 20;
                        CenterSlipGrid.Columns[i].TabIndex = -1;
                        CenterSlipGrid.Columns[i].Focusable = false;
                        CenterSlipGrid.Columns[i].CanUserResize = true;
                        _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
                        // The text column's header cell spans both columns, so the pair shows a
                        // single header.
                        CenterSlipGrid.ColumnHeader[0, i - 1].ColumnSpan = 2;
                    }
                }
            } else {
                // Default middle band, used when there is no pattern: seven columns with fixed
                // widths. _centerColCount is left at 0 here.
                i++;
                CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "product_name" };
                CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["product_name"];
                CenterSlipGrid.Columns[i].Width = 250;
                CenterSlipGrid.Columns[i].Name = "product_name";
                CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
                var maxColKey = Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1;
                CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);

                i++;
                CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "standard" };
                CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[i].Width = 150;
                CenterSlipGrid.Columns[i].Name = "standard";
                CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
                maxColKey = Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1;
                CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);

                i++;
                CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "quantity" };
                CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[i].Width = 80;
                CenterSlipGrid.Columns[i].Name = "quantity";
                CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
                maxColKey = Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1;
                // Quantity uses the same 0 to 99999 number cells as in the pattern layout.
                CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxIntLength, 0, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"));

                i++;
                CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "unit_name" };
                CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[i].Width = 80;
                CenterSlipGrid.Columns[i].Name = "unit_name";
                CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
                maxColKey = Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1;
                CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);

                i++;
                CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "price" };
                CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[i].Width = 80;
                CenterSlipGrid.Columns[i].Name = "price";
                CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
                ct1 = SlipTool.GetNumberCellType(maxDecimalValue, minDecimalValue, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                // Price and amount use the same signed range as in the pattern layout.
                CenterSlipGrid.Columns[i].CellType = ct1;

                i++;
                CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "amount" };
                CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[i].Width = 120;
                CenterSlipGrid.Columns[i].Name = "amount";
                CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
                ct1 = SlipTool.GetNumberCellType(maxDecimalValue, minDecimalValue, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"));
                CenterSlipGrid.Columns[i].CellType = ct1;

                i++;
                CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "remark" };
                CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[i].Width = 109;
                CenterSlipGrid.Columns[i].Name = "remark";
                CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
                maxColKey = Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1;
                CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(maxColKey, false, false);
            }

            // The right band starts here. It runs after either layout, so its indexes depend on
            // how many middle columns were built.
            i++;
            // 品種ID
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "m_variety_id" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["m_variety_id"];
            // Zero width keeps the variety ID in the row data without showing it.
            CenterSlipGrid.Columns[i].Width = 0;
            CenterSlipGrid.Columns[i].Name = "m_variety_id";
            CenterSlipGrid.Columns[i].TabIndex = -1;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[i].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;
            // 納入単価
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "retail_price_unit_price" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[i].Width = 60;
            CenterSlipGrid.Columns[i].Name = "retail_price_unit_price";
            // Retail unit price and rate share one visibility flag, so they appear and hide
            // together.
            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxDecimalValue, minDecimalValue, new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,###,,,-,"));
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;
            // レート
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "rate" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[i].Width = 60;
            CenterSlipGrid.Columns[i].Name = "rate";
            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            // Rate uses its own number cell type from SlipTool rather than the shared bounds.
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 品種名
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "m_variety_name" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[i].Width = 60;
            CenterSlipGrid.Columns[i].Name = "m_variety_name";
            CenterSlipGrid.Columns[i].TabIndex = i;
            // The variety name and its button both follow IsSlipItemVarietyFlag.
            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemVarietyFlag;
            ct2 = SlipTool.GetTextCellType(
                Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1,
                true, false);
            CenterSlipGrid.Columns[i].CellType = ct2;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 品種名ボタン
            CenterSlipGrid.Columns[i].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[i].Width = 20;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[i].TabIndex = -1;
            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].IsVisible = vm.IsSlipItemVarietyFlag;
            ct4 = SlipTool.GetButtonCellType(
                vm.OpenRefVarietyCommand, // 参照処理
                CenterSlipGrid, // 画面
                "▼");
            // The button's cell type runs OpenRefVarietyCommand and is given the grid.
            CenterSlipGrid.Columns[i].CellType = ct4;
            CenterSlipGrid.ColumnHeader[0, i].Value = "";
            CenterSlipGrid.Columns[i].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // コスト入力時の親に該当することを指す行番号
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "cost_input_parent_row" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["cost_input_parent_row"];
            CenterSlipGrid.Columns[i].Width = 60;
            CenterSlipGrid.Columns[i].Name = "cost_input_parent_row";
            CenterSlipGrid.Columns[i].TabIndex = i;
            // Not focusable, so the user cannot move into this cell. Its number cells accept 0 up
            // to 999999999 and have no display pattern.
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxDecimalValue, 0, null);
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 購入先ID
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "purchase_supplier_id" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["purchase_supplier_id"];
            CenterSlipGrid.Columns[i].Width = 110;
            CenterSlipGrid.Columns[i].Name = "purchase_supplier_id";
            CenterSlipGrid.Columns[i].TabIndex = -1;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            // The supplier ID is hidden and unfocusable, and is kept only as row data.
            CenterSlipGrid.Columns[i].IsVisible = false;
            CenterSlipGrid.Columns[i].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 購入先コード
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "purchase_supplier_cd" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["purchase_supplier_cd"];
            CenterSlipGrid.Columns[i].Width = 90;
            CenterSlipGrid.Columns[i].Name = "purchase_supplier_cd";
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].IsVisible = true;
            ct2 = SlipTool.GetTextCellType(
                Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1,
                true, false);
            CenterSlipGrid.Columns[i].CellType = ct2;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;
            // 購入先ボタン(※列幅変更禁止)
            CenterSlipGrid.Columns[i].Name = "btn_purchase_supplier_name";
            CenterSlipGrid.Columns[i].Width = 20;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[i].TabIndex = -1;
            CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].IsVisible = true;
            ct4 = SlipTool.GetButtonCellType(
                vm.OpenRefSupplierCommand, // 参照処理
                CenterSlipGrid, // 画面
                "▼");
            // The supplier button sits between the code and name columns and runs
            // OpenRefSupplierCommand.
            CenterSlipGrid.Columns[i].CellType = ct4;
            CenterSlipGrid.ColumnHeader[0, i].Value = "";
            CenterSlipGrid.Columns[i].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;
            // 購入先名
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "purchase_supplier_name" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["purchase_supplier_name"];
            CenterSlipGrid.Columns[i].Width = 100;
            CenterSlipGrid.Columns[i].Name = "purchase_supplier_name";
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].IsVisible = true;
            ct2 = SlipTool.GetTextCellType(
                Const.ProjectSlipItemLengh[CenterSlipGrid.Columns[i].Name].ToValueTuple().Item1,
                true, false);
            CenterSlipGrid.Columns[i].CellType = ct2;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 発注チェック
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "order_flag" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["order_flag"];
            CenterSlipGrid.Columns[i].Width = 40;
            CenterSlipGrid.Columns[i].Name = "order_flag";
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            // order_flag, handover_flag, order_time and order_login_user_name all follow
            // IsCostOrder.
            CenterSlipGrid.Columns[i].IsVisible = vm.IsCostOrder;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 引渡チェック
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "handover_flag" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["handover_flag"];
            CenterSlipGrid.Columns[i].Width = 40;
            CenterSlipGrid.Columns[i].Name = "handover_flag";
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[i].IsVisible = vm.IsCostOrder;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 申込日時
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "order_time" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["order_time"];
            CenterSlipGrid.Columns[i].Width = 120;
            CenterSlipGrid.Columns[i].Name = "order_time";
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].IsVisible = vm.IsCostOrder;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 申込者名
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "order_login_user_name" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["order_login_user_name"];
            CenterSlipGrid.Columns[i].Width = 60;
            CenterSlipGrid.Columns[i].Name = "order_login_user_name";
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].IsVisible = vm.IsCostOrder;
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 金額表示
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "display_flag" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[i].Width = 40;
            // display_flag has no visibility condition of its own.
            CenterSlipGrid.Columns[i].Name = "display_flag";
            CenterSlipGrid.Columns[i].TabIndex = i;
            CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 品種区分
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "variety_type" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["variety_type"];
            // The last two columns are hidden zero-width data columns.
            CenterSlipGrid.Columns[i].Width = 0;
            CenterSlipGrid.Columns[i].Name = "variety_type";
            CenterSlipGrid.Columns[i].TabIndex = -1;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].IsVisible = false;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[i].CanUserResize = false;
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);
            i++;

            // 計算設定
            CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "calculation_setting" };
            CenterSlipGrid.Columns[i].Header = Const.ProjectSlipItemList["calculation_setting"];
            CenterSlipGrid.Columns[i].Width = 0;
            CenterSlipGrid.Columns[i].Name = "calculation_setting";
            CenterSlipGrid.Columns[i].TabIndex = -1;
            CenterSlipGrid.Columns[i].Focusable = false;
            CenterSlipGrid.Columns[i].IsVisible = false;
            CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[i].CanUserResize = false;
            // i is not advanced after this block, so it holds the index of the final column.
            _columnPosition.Add(CenterSlipGrid.Columns[i].Name, i);

            // 列数を設定
            CenterSlipGrid.ColumnCount = i + 1;

            // The view model receives the name map, the two band counts and the grid only after
            // every column is placed, so it sees the final indexes.
            vm.ColumnPosition = _columnPosition;
            vm.CenterColCount = _centerColCount;
            vm.LeftColCount = _leftColCount;
            vm.CenterSlipGrid = CenterSlipGrid;
        }

        /// <summary>
        /// Collapsing this expander shrinks its row to 30, and the grid is refitted into the freed
        /// height.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e) {
            ExpanderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }
        private void Expander_Expanded(object sender, RoutedEventArgs e) {
            // The expanded height of 130 is one of the two row heights the grid height formula
            // subtracts.
            ExpanderHeight.Height = new GridLength(130);
            setCenterSlipGridScrollSizeChanged();
        }
        private void Header_Collapsed(object sender, RoutedEventArgs e) {
            // The header area's row shrinks to 30 when collapsed.
            HeaderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }
        private void Header_Expanded(object sender, RoutedEventArgs e) {
            // The expanded header row takes 310, which the formula subtracts from the grid height.
            HeaderHeight.Height = new GridLength(310);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// sender must be a Grid whose templated parent is a ContentPresenter inside a ToolTip. The
        /// tooltip is centred on its target, then shifted 40 right and 25 up.
        /// </summary>
        private void Border_Loaded(object sender, RoutedEventArgs e) {
            var contentPresenter = ((Grid)sender).TemplatedParent as ContentPresenter;
            var toolTip = (contentPresenter.TemplatedParent as ToolTip);
            toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            toolTip.HorizontalOffset = 40;
            toolTip.VerticalOffset = -25;

            // A thread-pool task waits ten seconds, then closes the tooltip through the
            // dispatcher, because IsOpen must be set on the UI thread. Each load starts its own
            // timer, and any exception in the task is discarded.
            Task.Run(() => {
                try {
                    // 10秒後ツールチップを閉じる
                    System.Threading.Thread.Sleep(10000);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        new Action(() => { toolTip.IsOpen = false; }));
                } catch {

                }
            });
        }

        /// <summary>
        /// Width follows the scroll viewer that raised the event. Height is the control's height
        /// less 70 for the button area, less the two collapsible rows, less 34 for the slip header.
        /// For example, 800 − 70 − 130 − 310 − 34 gives 256, or 636 when both areas are collapsed
        /// to 30.
        /// </summary>
        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e) {
            ScrollViewer scrollView = (ScrollViewer)sender;
            CenterSlipGrid.Width = scrollView.ActualWidth;
            double centerSlipGridHeight = UserControlGrid.ActualHeight
                - 70// スリップ中央の制御ボタン領域の高さ
                - (int)ExpanderHeight.Height.Value // ヘッダー行の高さ
                - (int)HeaderHeight.Height.Value // ヘッダー行の高さ
                - 34; // スリップ中央ヘッダーの高さ
            // A negative result is clamped to 0, because WPF rejects a negative Height. For
            // example, 500 with both areas expanded gives −44, which becomes 0.
            centerSlipGridHeight = centerSlipGridHeight < 0 ? 0 : centerSlipGridHeight;
            CenterSlipGrid.Height = centerSlipGridHeight;
            // SlipHeightGrid gets the same height so it stays level with the grid.
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
        /// <summary>
        /// Applies the same sizing as the SizeChanged handler but reads the named scroll viewer
        /// field. The expander handlers call it right after changing a row height, so the grid
        /// refits at once.
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged() {
            // Returns without sizing while the scroll viewer field is still null.
            if (this.CenterSlipGridScroll == null) {
                return;
            }
            this.CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            // The (int) casts drop fractions of the row heights. The heights set in this file are
            // whole numbers, so nothing is lost.
            double centerSlipGridHeight = UserControlGrid.ActualHeight
                - 70// スリップ中央の制御ボタン領域の高さ
                - (int)ExpanderHeight.Height.Value // ヘッダー行の高さ
                - (int)HeaderHeight.Height.Value // ヘッダー行の高さ
                - 34; // スリップ中央ヘッダーの高さ
            centerSlipGridHeight = centerSlipGridHeight < 0 ? 0 : centerSlipGridHeight;
            CenterSlipGrid.Height = centerSlipGridHeight;
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// Refits the grid whenever the whole control is resized, using the same formula and null
        /// guard.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (this.CenterSlipGridScroll == null) {
                return;
            }
            CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            double centerSlipGridHeight = UserControlGrid.ActualHeight
                - 70// スリップ中央の制御ボタン領域の高さ
                - (int)ExpanderHeight.Height.Value // ヘッダー行の高さ
                - (int)HeaderHeight.Height.Value // ヘッダー行の高さ
                - 34; // スリップ中央ヘッダーの高さ
            // Clamped at 0 for the same reason as in the other two sizing paths.
            centerSlipGridHeight = centerSlipGridHeight < 0 ? 0 : centerSlipGridHeight;
            CenterSlipGrid.Height = centerSlipGridHeight;
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
    }
}

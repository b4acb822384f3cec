/*
 * Lays out the columns of a GrapeCity SpreadGrid that shows purchase slip detail rows, and keeps
 * that grid sized to the space left over by two collapsible sections. The constructor builds the
 * layout in one pass with three blocks: fixed left columns, a middle block taken from the view
 * model's slip item pattern (or a default list when there is none), and fixed right columns. As
 * each column is configured, its name and position are recorded. At the end, the name-to-position
 * map, the left and middle column counts and the grid itself are handed to the view model, so
 * other code can reach cells by column name. The expander and size-change handlers recompute the
 * grid's width and height from the surrounding layout rows, and a tooltip handler repositions a
 * tooltip and closes it after ten seconds.
 */
using GrapeCity.Windows.SpreadGrid;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using PeldeRel.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using static PeldeRel.Tools.SlipTool;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using T = System.ComponentModel.DataAnnotations;
using Editors = GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Infrastructures;
using PeldeRel.Common;
using PeldeRel.ViewModels;
using CSharpControls;
using CSharpControls.Wpf;
using System.Windows.Input;
using PeldeRel.Models;

namespace PeldeRel.Views
{
    /// <summary>
    /// F_2_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class F_2_2Window : UserControl
    {
        /// <summary>
        /// Maps each column's Name to its position in CenterSlipGrid, filled in layout order; the
        /// view model receives this same dictionary instance, not a copy.
        /// </summary>
        private Dictionary<string, int> _columnPosition = new Dictionary<string, int>();
        /// <summary>
        /// Sum of the colspan values of the pattern-driven middle columns: a column with no colspan
        /// counts 1, one with colspan 2 counts 2. It stays 0 when no pattern is set, because the
        /// default branch never adds to it.
        /// </summary>
        private int _centerColCount;
        /// <summary>
        /// Count of fixed columns before the middle block, positions 0 through the hidden
        /// m_product_id column; with the layout below this is 9.
        /// </summary>
        private int _leftColCount;
        


        /// <summary>
        /// コンストラクタ
        /// 各処理の初期設定を行います
        /// </summary>
        public F_2_2Window()
        {
            // InitializeComponent must come first: it connects CenterSlipGrid and the other named
            // elements and resources that the layout method reads.
            InitializeComponent();
            // 中央スリップグリッドの設定
            this.InitializedCenterSlipGrid();
        }

        /// <summary>
        /// 中央スリップグリッドの定義
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            // Quantity cells get 99999 with 0 as the other bound. Price, amount and retail price
            // cells get 999999999 and -999999999. Both pairs are passed to
            // SlipTool.GetNumberCellType.
            int maxQuantity = 99999;
            int maxNumber = 999999999;
            int minNumber = -999999999;
            // The DataContext must already be an F_2ViewModel here; the as cast yields null
            // otherwise, and the first member access below throws.
            var viewModel = this.DataContext as F_2ViewModel;

            Infrastructures.SettingManager.Load();

            // A null pattern selects the fixed default middle columns in the else branch;
            // otherwise its numbered column_name_N, colspan_N and width_N properties define the
            // middle columns.
            var slipItemPattern = viewModel.PurchaseDetail.m_slip_item_pattern;
            // 初期化
            this.CenterSlipGrid.ClearRange(-1, -1, -1, -1, ClipboardCopyOptions.All);
            // Generation is off because every column below is configured by hand and addressed by
            // its position.
            this.CenterSlipGrid.AutoGenerateColumns = false;
            this.CenterSlipGrid.RowHeader.IsVisible = false;
            this.CenterSlipGrid.DefaultRowHeight = 40;
            this.CenterSlipGrid.DefaultHeaderRowHeight = 26;
            this.CenterSlipGrid.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            this.CenterSlipGrid.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            // Vertical scrolling moves by whole records rather than by pixels.
            this.CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Record;
            this.CenterSlipGrid.HighlightHeader = HighlightHeader.NoHighlight;
            this.CenterSlipGrid.CanUserResizeRows = false;
            this.CenterSlipGrid.CanUserResizeColumns = false;
            this.CenterSlipGrid.CanUserCutCopyPaste = true;
            this.CenterSlipGrid.ClipboardOptions = ClipboardOptions.Normal;
            this.CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.All;
            this.CenterSlipGrid.CanUserFilterColumns = false;
            // Enter runs the grid's MoveRight navigation command, so data entry advances along the
            // row.
            this.CenterSlipGrid.InputBindings.Add(new KeyBinding(CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Enter)));

            // オッドカラー
            var oddRowColor = ((Setter)((Style)Resources["OddRowColor"]).Setters[0]).Value.ToString();
            // The colour is the first Setter of the OddRowColor style resource, converted from its
            // string form; the style must exist with its colour as the first setter, or the casts
            // throw.
            this.CenterSlipGrid.AlternatingRows.Add(new AlternatingRow { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oddRowColor)) });

            // イーブンカラー
            var evenRowColor = ((Setter)((Style)Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            // Added after the odd entry, so rows alternate between the two brushes in that order.
            this.CenterSlipGrid.AlternatingRows.Add(new AlternatingRow { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(evenRowColor)) });


            // ツールチップ項目の表示フラグ
            this.CenterSlipGrid.ShowCellTips = CellTips.TipsAllExtended;
            // Each row is one item of the purchase detail list; the columns below bind to its
            // properties by name through PropertyDataField.
            this.CenterSlipGrid.ItemsSource = viewModel.PurchaseDetail.t_purchase_slip_purchase_details;

            // 数量入力セルタイプ
            NumberCellType qunatitySlipItemCellType = new NumberCellType();

            // 文字入力セルタイプ
            TextCellType textSlipItemCellType = new TextCellType();

            // カテゴリコンボボックスセルタイプ
            ComboBoxCellType categoryComboBoxCellType = new ComboBoxCellType();

            // ボタンタイプ
            ButtonCellType buttonCellType = new ButtonCellType();


            // Running column position. Each fixed left block configures Columns[index], records
            // Name to index, then advances. From the m_product_id block onward the order flips
            // (increment, then configure), so index always ends on the last configured column.
            var index = 0;

            // チェック
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "IsChecked" };
            // Header text is looked up by the property name in Const.ProjectSlipItemList, so every
            // name used below must be a key there.
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[index].Width = 58;
            CenterSlipGrid.Columns[index].Name = "IsChecked";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[index].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
            index++;


            // 見出し
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "heading_flag" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["heading_flag"];
            // Hidden, but still bound and registered in the map, so heading_flag stays reachable
            // by name.
            CenterSlipGrid.Columns[index].IsVisible = false;
            CenterSlipGrid.Columns[index].Name = "heading_flag";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[index].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
            index++;


            // 案件コード 型ベース
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "project_code" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["project_code"];
            CenterSlipGrid.Columns[index].Width = 80;
            CenterSlipGrid.Columns[index].Name = "project_code";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
            // The first argument is the maximum text length, the same role maxlen plays in the
            // pattern loop; project codes are limited to 10 characters.
            CenterSlipGrid.Columns[index].CellType = GetTextCellType(10, false);
            CenterSlipGrid.Columns[index].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
            index++;

            // 案件コード ボタン
            CenterSlipGrid.Columns[index].Name = "btn_project_code";
            // Button columns have no DataField: they show "▼" and run a view-model command, here
            // OpenRefProjectsCommand. TabIndex -1 and Focusable false keep keyboard focus off
            // them.
            CenterSlipGrid.Columns[index].Width = 20;
            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[index].TabIndex = -1;
            CenterSlipGrid.Columns[index].Focusable = false;
            buttonCellType = SlipTool.GetButtonCellType(viewModel.OpenRefProjectsCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[index].CellType = buttonCellType;
            // The header text is cleared, so the narrow button column shows an empty header.
            CenterSlipGrid.ColumnHeader[0, index].Value = "";
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
            index++;


            // 行ID
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "t_project_base_id" };
            // The row id is bound but hidden and unfocusable, so it travels with the row without
            // being shown or edited.
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["t_project_base_id"];
            CenterSlipGrid.Columns[index].Width = 50;
            CenterSlipGrid.Columns[index].Name = "t_project_base_id";
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(0, true);
            CenterSlipGrid.Columns[index].TabIndex = -1;
            CenterSlipGrid.Columns[index].Focusable = false;
            CenterSlipGrid.Columns[index].IsVisible = false;
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
            index++;


            // 種別 コンボボックス
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "name_type" };
            // The category combobox is built from viewModel.ItemCategoryList using its Value and
            // Key members.
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[index].Width = 80;
            CenterSlipGrid.Columns[index].Name = "name_type";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[index].CanUserResize = true;
            categoryComboBoxCellType = SlipTool.GetComboBoxCellType("Value", "Key", viewModel.ItemCategoryList);
            CenterSlipGrid.Columns[index].CellType = categoryComboBoxCellType;
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
            index++;


            // 商品コード 型ベース
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "product_cd" };
            // The maximum length comes from Const.ProjectSlipItemLengh through
            // SlipTool.ToValueTuple(...).Item1.
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[index].Width = 62;
            CenterSlipGrid.Columns[index].Name = "product_cd";
            CenterSlipGrid.Columns[index].TabIndex = index;
            // Visibility is read once from IsSlipItemProductCdFlag at layout time; the button
            // column below uses the same flag, so the code and its button show or hide together.
            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemProductCdFlag;
            textSlipItemCellType = SlipTool.GetTextCellType(SlipTool.ToValueTuple(Const.ProjectSlipItemLengh["product_cd"]).Item1, false);
            CenterSlipGrid.Columns[index].CellType = textSlipItemCellType;
            CenterSlipGrid.Columns[index].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
            index++;

            // 商品コード ボタン
            CenterSlipGrid.Columns[index].Name = "btn_product_cd";
            CenterSlipGrid.Columns[index].Width = 20;
            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[index].TabIndex = -1;
            CenterSlipGrid.Columns[index].Focusable = false;
            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemProductCdFlag;
            // The product button opens the product reference through OpenRefProductsCommand.
            buttonCellType = SlipTool.GetButtonCellType(viewModel.OpenRefProductsCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[index].CellType = buttonCellType;
            CenterSlipGrid.ColumnHeader[0, index].Value = "";
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
            index++;


            // 商品 行ID
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "m_product_id" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["m_product_id"];
            // Width 0 and not focusable: the product id is bound to the row but takes no screen
            // space.
            CenterSlipGrid.Columns[index].Width = 0;
            CenterSlipGrid.Columns[index].Name = "m_product_id";
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(0, true);
            CenterSlipGrid.Columns[index].TabIndex = -1;
            CenterSlipGrid.Columns[index].Focusable = false;
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);

            // The left block ends at position 8, so this is 8 + 1 = 9. index is left at 8, and
            // every later block increments before configuring.
            this._leftColCount = index + 1;


            // 中央スリップ明細項目
            if (slipItemPattern != null)
            {
                // At most 11 pattern columns. The loop stops at the first empty name, so nothing
                // after a gap is read: with column_name_1 to 3 set, column_name_4 empty and
                // column_name_5 set, only three middle columns are made.
                for (var i = 1; i <= 11; i++)
                {
                    // GetProperty returns null for a property the pattern type lacks, and GetValue
                    // would then throw, so column_name_1 through column_name_11 must exist on that
                    // type.
                    object columnName = slipItemPattern.GetType().GetProperty("column_name_" + i).GetValue(slipItemPattern);

                    // The (string) cast requires the value to be a string when it is not null.
                    if (columnName == null || string.IsNullOrEmpty((string)columnName))
                    {
                        break;
                    }

                    // 位置をインクリメント
                    index++;

                    // Binding, Name and header key all use the pattern's column name, so it must
                    // be a row property and a key of both Const.ProjectSlipItemList and
                    // Const.ProjectSlipItemLengh.
                    CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = columnName.ToString() };
                    CenterSlipGrid.Columns[index].Name = columnName.ToString();
                    CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList[columnName.ToString()];
                    // Header cells of pattern columns show their cell tip through the
                    // HeaderTemplate resource.
                    CenterSlipGrid.ColumnHeader[0, index].CellTipContentTemplate = this.Resources["HeaderTemplate"] as DataTemplate;
                    CenterSlipGrid.Columns[index].TabIndex = index;

                    // colspan_N may be null. Only the value "2" adds a button column; any other
                    // value only feeds the count below.
                    var colspan = slipItemPattern.GetType().GetProperty("colspan_" + i).GetValue(slipItemPattern);

                    // For example, pattern columns with colspan null, 2 and 1 give 1 + 2 + 1 = 4.
                    // A non-numeric colspan makes int.Parse throw.
                    this._centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());

                    // 表示幅
                    int.TryParse(slipItemPattern.GetType().GetProperty("width_" + i).GetValue(slipItemPattern).ToString(), out int width);

                    // 結合セルの場合は補助ボタン幅の除外
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        // The 20 removed here is the width of the button column added below, so
                        // the pair together keeps the pattern width: width_N 200 with colspan 2
                        // gives a 180-wide data column plus a 20-wide button.
                        width -= 20;
                    }
                    // width_N must not be null, since ToString is called on it. A value that does
                    // not parse leaves width at 0.
                    CenterSlipGrid.Columns[index].Width = width;

                    // 文字列最大文字数
                    int maxlen = SlipTool.ToValueTuple(Const.ProjectSlipItemLengh[columnName.ToString()]).Item1;

                    // Matches the boxed value against string constants; the cases only differ in
                    // cell type and in which view-model flag controls visibility.
                    switch (columnName)
                    {
                        // 文字列
                        case "product_cd":
                        case "unit_name":
                        case "product_name":
                            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxlen, false);
                            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[index].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        // 製造者文字列
                        case "maker_name":
                            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxlen, false);
                            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[index].Padding = new Thickness(1, 4, 0, 0);
                            // Visibility flags are read once here, so later changes to them do not
                            // re-layout the grid.
                            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemMakerNameFlag;
                            break;
                        // 規格文字列
                        case "standard":
                            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxlen, false);
                            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[index].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemStandardFlag;
                            break;
                        // 備考・納品先(イベント名)文字列
                        case "event_place":
                            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxlen, false);
                            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[index].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemEventPlaceFlag;
                            break;
                        // 会場
                        case "place":
                            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxlen, false);
                            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[index].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemPlaceFlag;
                            break;
                        // 備考
                        case "remark":
                            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxlen, false);
                            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[index].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemRemarkFlag;
                            break;
                        // 数値
                        case "quantity":
                            // Quantity cells use maxQuantity with 0 as the other bound, and their
                            // own number format.
                            CenterSlipGrid.Columns[index].CellType = SlipTool.GetNumberCellType(maxQuantity, 0, new Editors.NumberFieldSet("###,##0.##,,,-,"),false);
                            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        // 仕入単価と仕入金額　数値
                        case "price":
                        case "amount":
                            // Price and amount share the same bounds and format.
                            CenterSlipGrid.Columns[index].CellType = SlipTool.GetNumberCellType(maxNumber, minNumber, new Editors.NumberFieldSet("###,###,###,##0,,,-,"),false);
                            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                            // switch文に該当しない場合は何もしない
                    }


                    // 共通設定 フォント
                    CenterSlipGrid.Columns[index].FontFamily = new FontFamily("MS Mincho");
                    // 共通設定 上詰め
                    CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Top;
                    // 共通設定 内側余白
                    CenterSlipGrid.Columns[index].Padding = new Thickness(1, 4, 0, 0);
                    // The common settings come after the switch, so every pattern column, numeric
                    // ones included, ends up top-aligned with the same padding and font, whatever
                    // its case set.
                    CenterSlipGrid.Columns[index].CanUserResize = true;
                    // A pattern column named like a fixed column, such as product_cd, takes over
                    // its entry.
                    _columnPosition[CenterSlipGrid.Columns[index].Name] = index;



                    // 結合セルがあったら、もう1列作成
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        // The button column takes the next position, directly right of its data
                        // column.
                        index++;
                        // 結合セル１列挿入
                        this.CenterSlipGrid.Columns.Insert(index, 1);
                        // A spanned unit_name column opens the system names reference; any other
                        // spanned column opens the product reference.
                        buttonCellType = SlipTool.GetButtonCellType("unit_name".Equals(columnName) ? viewModel.OpenRefSystemNamesCommand : viewModel.OpenRefProductsCommand, CenterSlipGrid, "▼");
                        CenterSlipGrid.Columns[index].CellType = buttonCellType;
                        CenterSlipGrid.Columns[index].Name = "btn_" + columnName.ToString();
                        CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Center;
                        // Removing the left border makes the button look joined to the data column
                        // whose header spans over it.
                        CenterSlipGrid.Columns[index].BorderLeft = null;
                        CenterSlipGrid.Columns[index].Width = 20;
                        CenterSlipGrid.Columns[index].TabIndex = -1;
                        CenterSlipGrid.Columns[index].Focusable = false;
                        CenterSlipGrid.Columns[index].CanUserResize = true;
                        // Registered as "btn_" plus the column name, e.g. btn_unit_name. The data
                        // column's header is then widened to span this button column too.
                        _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);

                        // 結合
                        CenterSlipGrid.ColumnHeader[0, index - 1].ColumnSpan = 2;
                    }

                }
            }
            else
            {
                // Default middle block when no pattern exists: seven columns at fixed widths, at
                // positions 9 to 15. _centerColCount is not changed here.
                index++;
                CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "product_name" };
                CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["product_name"];
                CenterSlipGrid.Columns[index].Width = 250;
                CenterSlipGrid.Columns[index].Name = "product_name";
                CenterSlipGrid.Columns[index].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
                var maxLengths1 = Const.ProjectSlipItemLengh["product_name"];
                // The length entry is read with .Item1 directly here, unlike the pattern loop,
                // which goes through ToValueTuple.
                CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxLengths1.Item1, false);
                index++;
                CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "standard" };
                CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[index].Width = 150;
                CenterSlipGrid.Columns[index].Name = "standard";
                CenterSlipGrid.Columns[index].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
                maxLengths1 = Const.ProjectSlipItemLengh["standard"];
                CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxLengths1.Item1, false);
                index++;
                CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "quantity" };
                CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[index].Width = 80;
                CenterSlipGrid.Columns[index].Name = "quantity";
                CenterSlipGrid.Columns[index].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
                maxLengths1 = Const.ProjectSlipItemLengh["quantity"];
                // Same bounds and format as a pattern quantity column.
                CenterSlipGrid.Columns[index].CellType = SlipTool.GetNumberCellType(maxQuantity, 0, new Editors.NumberFieldSet("###,##0.##,,,-,"), false);
                index++;
                CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "unit_name" };
                CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[index].Width = 80;
                CenterSlipGrid.Columns[index].Name = "unit_name";
                CenterSlipGrid.Columns[index].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
                maxLengths1 = Const.ProjectSlipItemLengh["unit_name"];
                CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxLengths1.Item1, false);
                index++;
                CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "price" };
                CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[index].Width = 80;
                CenterSlipGrid.Columns[index].Name = "price";
                CenterSlipGrid.Columns[index].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
                // The local is reassigned for each column, and each column's CellType is set from
                // the value just returned.
                qunatitySlipItemCellType = SlipTool.GetNumberCellType(maxNumber, minNumber, new Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
                CenterSlipGrid.Columns[index].CellType = qunatitySlipItemCellType;
                index++;
                CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "amount" };
                CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[index].Width = 120;
                CenterSlipGrid.Columns[index].Name = "amount";
                CenterSlipGrid.Columns[index].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
                qunatitySlipItemCellType = SlipTool.GetNumberCellType(maxNumber, minNumber, new Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
                CenterSlipGrid.Columns[index].CellType = qunatitySlipItemCellType;
                index++;
                CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "remark" };
                CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[index].Width = 109;
                CenterSlipGrid.Columns[index].Name = "remark";
                CenterSlipGrid.Columns[index].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);
                maxLengths1 = Const.ProjectSlipItemLengh["remark"];
                // After remark, index is 15, the last default middle position.
                CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(maxLengths1.Item1, false);
            }

            // 品種 行ID
            index++;
            // The hidden variety id: width 0, not focusable, bound to the row.
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "m_variety_id" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["m_variety_id"];
            CenterSlipGrid.Columns[index].Width = 0;
            CenterSlipGrid.Columns[index].Name = "m_variety_id";
            CenterSlipGrid.Columns[index].TabIndex = -1;
            CenterSlipGrid.Columns[index].Focusable = false;
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetTextCellType(0, true);
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);


            // 売単価 数値
            index++;
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "retail_price_unit_price" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[index].Width = 60;
            CenterSlipGrid.Columns[index].Name = "retail_price_unit_price";
            CenterSlipGrid.Columns[index].TabIndex = index;
            // Retail price and the rate column below both follow
            // IsSlipItemRetailPriceUnitPriceFlag, so they show or hide together.
            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[index].CanUserResize = true;
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetNumberCellType(maxNumber, minNumber,new Editors.NumberFieldSet("###,###,###,###,,,-,"),false);
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);


            // 利幅 数値
            index++;
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "rate" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[index].Width = 60;
            CenterSlipGrid.Columns[index].Name = "rate";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[index].CanUserResize = true;
            // Rate and tax rate both use SlipTool.GetNumberCellTypeForRate.
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);


            // 消費税区分 コンボボックス
            index++;
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "m_tax_id" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["m_tax_id"];
            CenterSlipGrid.Columns[index].Width = 80;
            CenterSlipGrid.Columns[index].Name = "m_tax_id";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].CanUserResize = true;
            // The tax combobox is built from viewModel.TaxList using the tax_name and id members
            // of m_taxs.
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetComboBoxCellType<m_taxs>("tax_name", "id", viewModel.TaxList);
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);


            // 消費税率 数値
            index++;
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "tax_rate" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["tax_rate"];
            CenterSlipGrid.Columns[index].Width = 60;
            CenterSlipGrid.Columns[index].Name = "tax_rate";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].CanUserResize = true;
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);


            // 品種表示用 文字列
            index++;
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "m_variety_name" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[index].Width = 60;
            CenterSlipGrid.Columns[index].Name = "m_variety_name";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemVarietyFlag;
            // The length comes from Const.ProjectSlipItemLengh as for product_cd, but true is
            // passed as the second argument, as for the hidden id columns.
            textSlipItemCellType = SlipTool.GetTextCellType(SlipTool.ToValueTuple(Const.ProjectSlipItemLengh["m_variety_name"]).Item1, true);
            CenterSlipGrid.Columns[index].CellType = textSlipItemCellType;
            CenterSlipGrid.Columns[index].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);


            // 品種ボタン
            index++;
            CenterSlipGrid.Columns[index].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[index].Width = 20;
            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[index].TabIndex = -1;
            CenterSlipGrid.Columns[index].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[index].Focusable = false;
            // Shares IsSlipItemVarietyFlag with the variety name column, so the name and its
            // button appear together.
            CenterSlipGrid.Columns[index].IsVisible = viewModel.IsSlipItemVarietyFlag;
            // The variety button runs OpenRefVarietyCommand.
            buttonCellType = SlipTool.GetButtonCellType(viewModel.OpenRefVarietyCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[index].CellType = buttonCellType;
            CenterSlipGrid.ColumnHeader[0, index].Value = "";
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);

            //非表示フラグ
            index++;
            CenterSlipGrid.Columns[index].DataField = new PropertyDataField() { Property = "display_flag" };
            CenterSlipGrid.Columns[index].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[index].Width = 40;
            CenterSlipGrid.Columns[index].Name = "display_flag";
            CenterSlipGrid.Columns[index].TabIndex = index;
            CenterSlipGrid.Columns[index].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[index].CanUserResize = true;
            // display_flag is the last column in the layout.
            CenterSlipGrid.Columns[index].CellType = SlipTool.GetCheckBoxCellType();
            _columnPosition.Add(CenterSlipGrid.Columns[index].Name, index);

            // With no pattern the last position is 23, giving 24 columns. With a three-column
            // pattern whose second column has colspan 2, the middle block covers positions 9 to
            // 12, the right block 13 to 20, and the count is 21.
            this.CenterSlipGrid.ColumnCount = index + 1;

            // This runs only after the whole layout, so the view model receives final positions
            // and counts.
            viewModel.ColumnPosition = this._columnPosition;
            viewModel.CenterColCount = this._centerColCount;
            viewModel.LeftColCount = this._leftColCount;

            // The view model gets the grid itself, alongside the map used to find its columns by
            // name.
            viewModel.CenterSlipGrid = CenterSlipGrid;
        }


        /// <summary>
        /// 詳細フィールドEvent処理
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // This cast is to F_2_2ViewModel, unlike the F_2ViewModel cast in the layout method; a
            // DataContext of another type gives null here, and the next line throws.
            var viewModel = this.DataContext as F_2_2ViewModel;
            viewModel.IsExpander = false;
            // The detail row shrinks to 30, and the grid height is recomputed because the height
            // formula subtracts this row.
            ExpanderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// 詳細フィールドEvent処理
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as F_2_2ViewModel;
            viewModel.IsExpander = true;
            // Expanding sets the row to 100, so the grid loses 70 units of height compared with
            // the collapsed state.
            ExpanderHeight.Height = new GridLength(100);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// ヘッダフィールドEvent処理
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Header_Collapsed(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext;
            // The header row collapses to 30, which gives its space back to the grid through the
            // height formula.
            HeaderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// ヘッダフィールドEvent処理
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Header_Expanded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext;
            // The expanded header row takes 350, the largest term subtracted in the height
            // formula.
            HeaderHeight.Height = new GridLength(350);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// 連絡事項フィールドフォーカスアウト処理
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            // テキストボックスを先頭へ移動
            Summary.Select(0, 0);
            // Clearing the selection and scrolling home makes the box show its first text again
            // once focus leaves, rather than the spot where the caret was.
            Summary.ScrollToHome();
        }

        /// <summary>
        /// Runs when a Grid inside a tooltip's content template loads, and adjusts that tooltip.
        /// </summary>
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks up from the Grid to its templated ContentPresenter, and from there to the
            // owning ToolTip. If the Grid sits anywhere else, a cast gives null and the code below
            // throws.
            var contentPresenter = (sender as System.Windows.Controls.Grid).TemplatedParent as ContentPresenter;
            var cell = contentPresenter.Parent;
            var toolTip = contentPresenter.TemplatedParent as ToolTip;
            // The tooltip is centred on its target, then shifted 40 right and 25 up.
            toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            toolTip.HorizontalOffset = 40;
            toolTip.VerticalOffset = (double)-25;

            // The ten-second wait runs on a pool thread, so the UI is not blocked. IsOpen is set
            // back on the UI thread through the dispatcher, because WPF objects may only be
            // changed there; any exception in the task is swallowed.
            Task.Run(() =>
            {
                try
                {
                    Thread.Sleep(10000);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        toolTip.IsOpen = false;
                    }));
                }
                catch { }
            });
        }

        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The sender is the scroll viewer hosting the grid; the grid takes its width.
            var scrolleView = (ScrollViewer)sender;

            CenterSlipGrid.Width = scrolleView.ActualWidth;

            // The height is what remains after 70 and 34 fixed units plus the expander and header
            // rows. For an ActualHeight of 800 with the detail row at 30 and the header at 350:
            // 800 - 70 - 30 - 350 - 34 = 316.
            double height = UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value - 34;
            // When the control is shorter than the fixed rows the result is negative, and it is
            // clamped to 0, since a negative Height is not allowed.
            if (height < 0)
            {
                height = 0;
            }
            CenterSlipGrid.Height = height;
            // SlipHeightGrid follows the grid so both keep the same height.
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// 中央スリップグリッド　サイズ変更イベント
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged()
        {
            // Returns while the named scroll viewer is still null, which it is until
            // InitializeComponent has connected it; events raised during loading can reach this
            // method before then.
            if (CenterSlipGridScroll == null)
            {
                return;
            }
            var scrolleView = CenterSlipGridScroll;

            CenterSlipGrid.Width = scrolleView.ActualWidth;

            // The same formula as the scroll viewer handler, so the expander handlers and size
            // changes produce identical heights.
            double height = UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value - 34;
            if (height < 0)
            {
                height = 0;
            }
            CenterSlipGrid.Height = height;
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// A resize of the whole control changes UserControlGrid.ActualHeight, so the grid is
        /// re-fitted with the same calculation.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (CenterSlipGridScroll == null)
            {
                return;
            }
            var scrolleView = CenterSlipGridScroll;

            CenterSlipGrid.Width = scrolleView.ActualWidth;

            // Identical to the other two height calculations; a change to the fixed 70 and 34
            // offsets must be made in all three places.
            double height = UserControlGrid.ActualHeight - 70 - (int)ExpanderHeight.Height.Value - (int)HeaderHeight.Height.Value - 34;
            if (height < 0)
            {
                height = 0;
            }
            CenterSlipGrid.Height = height;
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
    }
}

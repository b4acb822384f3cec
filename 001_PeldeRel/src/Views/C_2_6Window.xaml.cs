/*
 * Builds and sizes the slip-detail grid of a WPF user control bound to a C_2ViewModel. The
 * constructor loads the XAML and then InitializedCenterSlipGrid lays out CenterSlipGrid in three
 * blocks: fixed left columns, a middle block read from the project's slip item pattern (or a
 * default set when there is none), and fixed trailing columns. Each column name is recorded with
 * its index in _columnPosition, and that map, the left and center column counts and the grid
 * itself are handed to the view model at the end. The other handlers resize the grid, close header
 * tooltips and reset the summary box's caret.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Media;
using Livet.EventListeners;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;
using PeldeRel.Tools;
using PeldeRel.Infrastructures;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Common;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2_6Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_6Window : UserControl
    {
        #region field

        /// <summary>列位置</summary>
        Dictionary<string, int> _columnPosition = new Dictionary<string, int>();

        /// <summary>列数(中央部)</summary>
        int _centerColCount;

        /// <summary>列数(左部)</summary>
        int _leftColCount;

        #endregion

        #region constracter

        /// <summary>
        /// Sets up the control in two steps whose order matters: the XAML elements and resources
        /// must exist before the grid columns can be configured.
        /// </summary>
        public C_2_6Window()
        {
            // Creates CenterSlipGrid, the expanders, the row definitions and the Resources entries
            // (OddRowColor, EvenRowColor, HeaderTemplate) that the grid setup and the event
            // handlers read.
            InitializeComponent();

            // Runs once per instance, so _columnPosition is filled exactly once; a second call
            // would hit Dictionary.Add with names that are already present.
            InitializedCenterSlipGrid();
        }

        #endregion

        #region method

        /// <summary>
        /// 伝票詳細グリッド初期化
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            // 数値の範囲
            int max = 99999; // Max値: quantity
            // Passed as the first two arguments to SlipTool.GetNumberCellType for price, amount
            // and retail_price_unit_price, in the slots where quantity passes max and 0.
            int min = 999999999; // 上限値: price, amount, retail_price_unit_price
            // Mirrors min with the opposite sign and travels with it as the second argument of
            // every GetNumberCellType call for price-like columns.
            int mod = -999999999;

            // vm is dereferenced below with no null check, so DataContext must already hold a
            // C_2ViewModel when this method runs; any other value makes the as-cast yield null and
            // the next access throw.
            var vm = DataContext as C_2ViewModel;

            //セッティング情報ロード
            SettingManager.Load();
            // A null pattern selects the default seven-column middle block in the else branch; a
            // non-null one drives the reflection loop and is the only path that adds to
            // _centerColCount.
            var pattern = vm.ProjectDetail.m_slip_item_pattern;

            //*** グリッドの設定 ***********************************************************
            CenterSlipGrid.ClearRange(-1, -1, -1, -1, GrapeCity.Windows.SpreadGrid.ClipboardCopyOptions.All);
            // Columns are configured by hand below, each bound to a named property of the row
            // objects in t_project_slip_order_details.
            CenterSlipGrid.AutoGenerateColumns = false; // 自動生成しない

            // 行ヘッダーの表示有無
            CenterSlipGrid.RowHeader.IsVisible = false;

            // その他のグリッド設定
            CenterSlipGrid.DefaultRowHeight = 40; // アイテム行の高さ
            CenterSlipGrid.DefaultHeaderRowHeight = 26;      // ヘッダ行の高さ
            // The existing note applies to both bars: they are forced visible because the track
            // setting breaks copying.
            CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible; // 縦スクロールバー：TrackだとCopyができない
            CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible; // 横スクロールバー：TrackだとCopyができない
            CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Item; // 縦スクロール方式：アイテム
            CenterSlipGrid.HighlightHeader = GrapeCity.Windows.SpreadGrid.HighlightHeader.None; // ヘッダ行・ヘッダ列の色を固定する：しない
            CenterSlipGrid.CanUserResizeRows = false; // 行の高さをユーザに変更されない
            CenterSlipGrid.CanUserResizeColumns = false; // 列の幅をユーザに変更されない

            // コピペ設定
            CenterSlipGrid.CanUserCutCopyPaste = true; // コピペ可否
            // Resets the clipboard options to the enum's default value before paste is opened up
            // on the next line.
            CenterSlipGrid.ClipboardOptions = default(ClipboardOptions);
            CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.All;
            CenterSlipGrid.CanUserFilterColumns = false; // フィルタしない

            //KeyBinding追加(Enter)
            CenterSlipGrid.InputBindings.Add(new KeyBinding(CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Enter)));

            // 奇数行の色設定
            string bgOddColor = ((Setter)((Style)Resources["OddRowColor"]).Setters[0]).Value.ToString();
            // Reads the colour string from the first Setter of the OddRowColor style; the style
            // must exist in Resources and its first setter must be a Setter whose value converts
            // to a Color, or the casts or ConvertFromString throw.
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(bgOddColor)) });

            // 偶数行の色設定
            string bgEvenColor = ((Setter)((Style)Resources["EvenRowColor"]).Setters[0]).Value.ToString();
            // The second AlternatingRow entry completes a two-row cycle with the odd-row brush
            // added just before, so rows alternate between these two colours.
            CenterSlipGrid.AlternatingRows.Add(new AlternatingRow { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(bgEvenColor)) });

            // 行ツールチップ:CellTipで設定
            CenterSlipGrid.ShowCellTips = CellTips.ShowOnFullEditCell;

            // ItemsSource
            CenterSlipGrid.ItemsSource = vm.ProjectDetail.t_project_slip_order_details;


            //列数グリッド
            //文字
            TextCellType textCellType;
            //数値
            NumberCellType numberCellType = new NumberCellType();
            //コンボボックス
            ComboBoxCellType comboBoxCellType;
            //ボタン
            ButtonCellType btnCellType;

            // Running column index shared by all three blocks; each column reuses the next slot,
            // and at the end colCount + 1 becomes the grid's ColumnCount.
            int colCount = 0;

            // Columns are addressed by index, not added, so the grid must already have at least as
            // many columns as this method fills; only the pattern button columns are inserted, and
            // ColumnCount is cut back to the used count at the end.
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "IsChecked"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["IsChecked"];
            CenterSlipGrid.Columns[colCount].Width = 58;
            CenterSlipGrid.Columns[colCount].Name = "IsChecked";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetCheckBoxCellType();
            // Resizing is enabled per column even though the grid-wide CanUserResizeColumns was
            // set to false above.
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            // Names are the lookup keys for the ViewModel, and Dictionary.Add throws
            // ArgumentException on a duplicate. A name may therefore appear only once among the
            // fixed columns; a pattern column takes over the entry of its name.
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);
            colCount++;

            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "row_number"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["row_number"];
            CenterSlipGrid.Columns[colCount].Width = 40;
            CenterSlipGrid.Columns[colCount].Name = "row_number";
            // The row number column is neither focusable nor given a TabIndex, so keyboard
            // navigation passes over it.
            CenterSlipGrid.Columns[colCount].Focusable = false;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);
            colCount++;

            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "heading_flag"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["heading_flag"];
            CenterSlipGrid.Columns[colCount].Width = 40;
            CenterSlipGrid.Columns[colCount].Name = "heading_flag";
            // Kept bound but hidden, so its value and position stay available through
            // _columnPosition while the user never sees it.
            CenterSlipGrid.Columns[colCount].IsVisible = false;
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetCheckBoxCellType();
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);
            colCount++;

            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "name_type"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["name_type"];
            CenterSlipGrid.Columns[colCount].Width = 80;
            CenterSlipGrid.Columns[colCount].Name = "name_type";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;

            // The combo box shows each entry's Value text and stores its int Key in name_type,
            // drawing entries from vm.ItemCategoryList.
            comboBoxCellType = SlipTool.GetComboBoxCellType<KeyValuePair<int, string>>(
                "Value", // 表示するプロパティ
                "Key", // アクセスするプロパティ
                vm.ItemCategoryList, // ItemsSource
                false // 値変更検知もつける？
                );
            comboBoxCellType.MaxDropDownItems = 17; // 表示する項目を17行にする
            CenterSlipGrid.Columns[colCount].CellType = comboBoxCellType;
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);
            colCount++;

            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "product_cd"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["product_cd"];
            CenterSlipGrid.Columns[colCount].Width = 62;
            CenterSlipGrid.Columns[colCount].Name = "product_cd";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            // The product code column and its button column that follows both take visibility from
            // IsSlipItemProductCdFlag, so they appear or disappear together.
            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemProductCdFlag;

            textCellType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["product_cd"].Item1, false, false);
            CenterSlipGrid.Columns[colCount].CellType = textCellType;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);
            colCount++;

            // This button column has no DataField; it exists only to host the ▼ button that runs
            // OpenRefProductsCommand for the row.
            CenterSlipGrid.Columns[colCount].Name = "btn_product_cd";
            CenterSlipGrid.Columns[colCount].Width = 20;
            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Center;
            // TabIndex -1 with Focusable false keeps Tab and arrow navigation from stopping on the
            // button column.
            CenterSlipGrid.Columns[colCount].TabIndex = -1;
            CenterSlipGrid.Columns[colCount].Focusable = false;
            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemProductCdFlag;

            btnCellType = SlipTool.GetButtonCellType(vm.OpenRefProductsCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[colCount].CellType = btnCellType;
            // Blanks the header cell so the narrow button column shows no caption.
            CenterSlipGrid.ColumnHeader[0, colCount].Value = "";
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);
            colCount++;

            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "m_product_id"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["m_product_id"];
            // Width 0 hides the product id while keeping it bound, so it has a position in
            // _columnPosition that code holding the map can use.
            CenterSlipGrid.Columns[colCount].Width = 0;
            CenterSlipGrid.Columns[colCount].Name = "m_product_id";
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(0, true, false);
            CenterSlipGrid.Columns[colCount].TabIndex = -1;
            CenterSlipGrid.Columns[colCount].Focusable = false;
            // colCount is not advanced after this column, so with seven fixed columns at indexes
            // 0–6 the left count becomes 6 + 1 = 7; both the pattern loop and the default block
            // advance colCount before filling, so the middle block starts at index 7.
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            //左部の列数を保持
            _leftColCount = colCount + 1;


            //ブロック単明細フォーマットの設定と固定テキストの内容をもとに列を作成
            // ブロック単伝票明細設定がある場合
            if (pattern != null)
            {
                // Reads column_name_1 to column_name_11 by reflection, so the pattern type must
                // expose those properties along with colspan_i and width_i; GetProperty returns
                // null for a missing name and GetValue then throws. The loop stops at the first
                // null or empty name, so later slots after a gap are never read.
                for (int i = 1; i <= 11; i++)
                {
                    // プロパティからカラム名を取得し、空白であれば処理終了
                    object columnProp = pattern.GetType().GetProperty("column_name_" + i).GetValue(pattern);
                    if (columnProp == null || string.IsNullOrEmpty((string)columnProp))
                    {
                        break;
                    }

                    // Advances first because colCount still points at the previous column, the
                    // last fixed left column on the first pass.
                    colCount++;

                    //プロパティ
                    CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
                    {
                        Property = columnProp.ToString()
                    };

                    //カラム名
                    CenterSlipGrid.Columns[colCount].Name = columnProp.ToString();

                    //見出し文字
                    CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList[columnProp.ToString()];
                    ((SpreadGridArea)CenterSlipGrid.ColumnHeader)[0, colCount].CellTipContentTemplate = Resources["HeaderTemplate"] as DataTemplate;

                    //タブ順
                    CenterSlipGrid.Columns[colCount].TabIndex = colCount;

                    //列マージ数
                    var colMerge = pattern.GetType().GetProperty("colspan_" + i).GetValue(pattern);

                    // カラム数計算①
                    _centerColCount += colMerge == null ? 1 : int.Parse(colMerge.ToString());

                    //幅(int型に変換できない場合は0を代入)
                    bool bol = int.TryParse(pattern.GetType().GetProperty("width_" + i).GetValue(pattern).ToString(), out int width);
                    //カラムマージありの場合は、ボタン分を追加
                    if (colMerge != null && "2".Equals(colMerge.ToString()))
                    {
                        // A colspan of 2 means the configured width covers the data column plus
                        // the 20-pixel button column inserted below. For example, width_i "120"
                        // gives a 100-pixel data column and a 20-pixel button, totalling 120. A
                        // width_i that does not parse leaves width at 0, which here becomes -20.
                        // width_i must not be null, because ToString is called on it.
                        width = width - 20;
                    }
                    // The colspan value is parsed with int.Parse when counting center columns, so
                    // a non-numeric colspan_i throws FormatException; only the exact text "2"
                    // triggers the button and width adjustment.
                    CenterSlipGrid.Columns[colCount].Width = width;


                    //入力規則設定(コードではここでしか文字数の制限は設定しない)
                    int maxLen = Const.ProjectSlipItemLengh[columnProp.ToString()].Item1;

                    //プロパティ(実際にはプロパティ名が記載された文字列)
                    var prop = columnProp;
                    // prop is an object holding the column name, and each case is a constant
                    // string pattern, so a case matches only when the value is a string with that
                    // exact text. Names with no case keep whatever CellType the column had before.
                    switch (prop)
                    {
                        //テキストボックス
                        case "product_cd":
                        // Text columns get a text cell type limited to the length from
                        // Const.ProjectSlipItemLengh, left and top aligned with a small top
                        // padding.
                        case "unit_name":
                        case "product_name":
                            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);
                            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colCount].Padding = new Thickness(1, 4, 0, 0);
                            break;
                        //メーカー名は表示設定がないため、表示非表示を切り替える
                        case "maker_name":
                            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);
                            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colCount].Padding = new Thickness(1, 4, 0, 0);
                            // Each optional text column takes visibility from its own view-model
                            // flag, so hiding it leaves its binding and position in place.
                            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemMakerNameFlag;
                            break;
                        case "standard":
                            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);
                            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colCount].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemStandardFlag;
                            break;
                        case "event_place":
                            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);
                            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colCount].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemEventPlaceFlag;
                            break;
                        case "place":
                            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);
                            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colCount].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemPlaceFlag;
                            break;
                        case "remark":
                            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);
                            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Left;
                            CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid.Columns[colCount].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemRemarkFlag;
                            break;
                        //数値
                        case "quantity":
                            // 数量
                            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetNumberCellType(
                                max, 0, new NumberFieldSet("###,##0.##,,,-,"), false);
                            // Quantity is bounded by max (99999) with 0 as the second argument and
                            // uses a format distinct from the price-like columns.
                            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                        case "price":
                        case "amount":
                            // 単価または金額
                            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetNumberCellType(
                                min, mod, new NumberFieldSet("###,###,###,##0,,,-,"), false);
                            // Price and amount share one number cell setup and are right aligned
                            // like quantity.
                            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;
                    }
                    //全体フォント
                    CenterSlipGrid.Columns[colCount].FontFamily = new FontFamily("MS Mincho");

                    //共通設定
                    //縦位置(上)、幅調整可能
                    CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Top;
                    //マージン(key:left・top・right・bottom)
                    CenterSlipGrid.Columns[colCount].Padding = new Thickness(1, 4, 0, 0);

                    // The common settings that follow the switch apply to every pattern column,
                    // numeric ones included, so they end up top aligned with the same padding.
                    CenterSlipGrid.Columns[colCount].CanUserResize = true;
                    // The indexer is used instead of Add, so a pattern column that repeats a fixed
                    // left name such as product_cd moves that name's entry to the new index, for
                    // example from 4 to 7.
                    _columnPosition[CenterSlipGrid.Columns[colCount].Name] = colCount;

                    //カラムマージありの場合は、ボタンを追加
                    if (colMerge != null && "2".Equals(colMerge.ToString()))
                    {
                        // The button goes directly after its data column. For a data column at
                        // index 9, the button is inserted at 10 and the next pattern column is
                        // written to 11.
                        colCount++;
                        //列追加
                        CenterSlipGrid.Columns.Insert(colCount, 1);

                        // unit_name opens the system-name lookup; every other merged column, for
                        // example product_cd or product_name, opens the product lookup.
                        btnCellType = SlipTool.GetButtonCellType(
                            ("unit_name".Equals(columnProp) ? vm.OpenRefSystemNamesCommand : vm.OpenRefProductsCommand),
                            CenterSlipGrid, "▼");
                        CenterSlipGrid.Columns[colCount].CellType = btnCellType;

                        // The button column is named btn_ plus the data column name, so code
                        // holding the map can find each button through _columnPosition.
                        CenterSlipGrid.Columns[colCount].Name = "btn_" + columnProp;
                        CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Center;
                        CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Center;
                        CenterSlipGrid.Columns[colCount].BorderLeft = null;
                        CenterSlipGrid.Columns[colCount].Width = 20;
                        CenterSlipGrid.Columns[colCount].TabIndex = -1;
                        CenterSlipGrid.Columns[colCount].Focusable = false;
                        CenterSlipGrid.Columns[colCount].CanUserResize = true;
                        // Unlike the indexer above, Add throws ArgumentException if the btn_ name
                        // is already present, for example btn_product_cd from the fixed left block
                        // when the pattern merges product_cd.
                        _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

                        // ①で列カウントしているため2にすると以下だと３となる。
                        (CenterSlipGrid.ColumnHeader)[0, colCount - 1].ColumnSpan = 2;
                    }

                }
            }
            // ブロック単伝票明細設定がない場合
            else
            {
                // Without a pattern the middle block is fixed at product_name, standard, quantity,
                // unit_name, price, amount and remark at indexes 7–13. _centerColCount stays 0
                // here and no button columns are inserted.
                colCount++;
                CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
                {
                    Property = "product_name"
                };
                CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["product_name"];
                CenterSlipGrid.Columns[colCount].Width = 250;
                CenterSlipGrid.Columns[colCount].Name = "product_name";
                CenterSlipGrid.Columns[colCount].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

                // Each text column in the default block takes its length limit from
                // Const.ProjectSlipItemLengh, the same source the pattern loop uses.
                int maxLen = Const.ProjectSlipItemLengh["product_name"].Item1;
                CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);

                colCount++;
                CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
                {
                    Property = "standard"
                };
                CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["standard"];
                CenterSlipGrid.Columns[colCount].Width = 150;
                CenterSlipGrid.Columns[colCount].Name = "standard";
                CenterSlipGrid.Columns[colCount].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

                maxLen = Const.ProjectSlipItemLengh["standard"].Item1;
                CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);

                colCount++;
                CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
                {
                    Property = "quantity"
                };
                CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["quantity"];
                CenterSlipGrid.Columns[colCount].Width = 80;
                CenterSlipGrid.Columns[colCount].Name = "quantity";
                CenterSlipGrid.Columns[colCount].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

                maxLen = Const.ProjectSlipItemLengh["quantity"].Item1;
                // Uses the same quantity bounds and format as the pattern branch, so quantity
                // behaves the same under either layout.
                CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetNumberCellType(
                    max, 0, new NumberFieldSet("###,##0.##,,,-,"), false);

                colCount++;
                CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
                {
                    Property = "unit_name"
                };
                CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["unit_name"];
                CenterSlipGrid.Columns[colCount].Width = 80;
                CenterSlipGrid.Columns[colCount].Name = "unit_name";
                CenterSlipGrid.Columns[colCount].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

                maxLen = Const.ProjectSlipItemLengh["unit_name"].Item1;
                CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);

                colCount++;
                CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
                {
                    Property = "price"
                };
                CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["price"];
                CenterSlipGrid.Columns[colCount].Width = 80;
                CenterSlipGrid.Columns[colCount].Name = "price";
                CenterSlipGrid.Columns[colCount].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

                // Price and amount each receive a separately built number cell type with the same
                // min and mod arguments.
                numberCellType = SlipTool.GetNumberCellType(
                    min, mod, new NumberFieldSet("###,###,###,##0,,,-,"), false);
                CenterSlipGrid.Columns[colCount].CellType = numberCellType;

                colCount++;
                CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
                {
                    Property = "amount"
                };
                CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["amount"];
                CenterSlipGrid.Columns[colCount].Width = 120;
                CenterSlipGrid.Columns[colCount].Name = "amount";
                CenterSlipGrid.Columns[colCount].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

                numberCellType = SlipTool.GetNumberCellType(
                    min, mod, new NumberFieldSet("###,###,###,##0,,,-,"), false);
                CenterSlipGrid.Columns[colCount].CellType = numberCellType;

                colCount++;
                CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
                {
                    Property = "remark"
                };
                CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["remark"];
                CenterSlipGrid.Columns[colCount].Width = 109;
                CenterSlipGrid.Columns[colCount].Name = "remark";
                CenterSlipGrid.Columns[colCount].CanUserResize = true;
                _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

                maxLen = Const.ProjectSlipItemLengh["remark"].Item1;
                CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(maxLen, false, false);
            }


            // 固定テキスト
            //非表示
            colCount++;
            // The trailing block is appended after whichever middle block was built. In the
            // default layout its ten columns take indexes 14–23.
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "m_variety_id"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["m_variety_id"];
            CenterSlipGrid.Columns[colCount].Width = 0;
            CenterSlipGrid.Columns[colCount].Name = "m_variety_id";
            CenterSlipGrid.Columns[colCount].TabIndex = -1;
            CenterSlipGrid.Columns[colCount].Focusable = false;
            // Hidden by zero width and created with the same text cell arguments (0, true, false)
            // as m_product_id.
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            //たたき売り
            colCount++;
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "retail_price_unit_price"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
            CenterSlipGrid.Columns[colCount].Width = 60;
            CenterSlipGrid.Columns[colCount].Name = "retail_price_unit_price";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            // retail_price_unit_price and rate share IsSlipItemRetailPriceUnitPriceFlag, so they
            // are shown or hidden as a pair.
            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetNumberCellType(min, mod, new NumberFieldSet("###,###,###,###,,,-,"), false);
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            colCount++;
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "rate"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["rate"];
            CenterSlipGrid.Columns[colCount].Width = 60;
            CenterSlipGrid.Columns[colCount].Name = "rate";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemRetailPriceUnitPriceFlag;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            // Rate uses the dedicated rate number cell type, also used for tax_rate below, not the
            // generic bounds used for prices.
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            colCount++;
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "m_tax_id"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["m_tax_id"];
            CenterSlipGrid.Columns[colCount].Width = 80;
            CenterSlipGrid.Columns[colCount].Name = "m_tax_id";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            // The tax combo box shows each m_taxs item's tax_name and stores its id in m_tax_id,
            // listing vm.TaxList.
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetComboBoxCellType<m_taxs>(
                "tax_name", // 表示するプロパティ
                "id", // アクセスするプロパティ
                vm.TaxList, // ItemsSource
                false // 値変更検知もつける？
                );
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            colCount++;
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "tax_rate"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["tax_rate"];
            CenterSlipGrid.Columns[colCount].Width = 60;
            CenterSlipGrid.Columns[colCount].Name = "tax_rate";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            colCount++;
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "m_variety_name"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["m_variety_name"];
            CenterSlipGrid.Columns[colCount].Width = 60;
            CenterSlipGrid.Columns[colCount].Name = "m_variety_name";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemVarietyFlag;

            // Unlike the other text columns, the variety name is built with true as the second
            // argument, the same flag the hidden id columns use.
            textCellType = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["m_variety_name"].Item1, true, false);
            CenterSlipGrid.Columns[colCount].CellType = textCellType;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            colCount++;
            CenterSlipGrid.Columns[colCount].Name = "btn_m_variety_name";
            CenterSlipGrid.Columns[colCount].Width = 20;
            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colCount].TabIndex = -1;
            CenterSlipGrid.Columns[colCount].VerticalAlignment = CellVerticalAlignment.Center;
            CenterSlipGrid.Columns[colCount].Focusable = false;
            CenterSlipGrid.Columns[colCount].IsVisible = vm.IsSlipItemVarietyFlag;

            // The variety button opens the variety lookup and shares IsSlipItemVarietyFlag with
            // the name column before it.
            btnCellType = SlipTool.GetButtonCellType(vm.OpenRefVarietyCommand, CenterSlipGrid, "▼");
            CenterSlipGrid.Columns[colCount].CellType = btnCellType;
            CenterSlipGrid.ColumnHeader[0, colCount].Value = "";
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            colCount++;
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "display_flag"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["display_flag"];
            CenterSlipGrid.Columns[colCount].Width = 40;
            CenterSlipGrid.Columns[colCount].Name = "display_flag";
            CenterSlipGrid.Columns[colCount].TabIndex = colCount;
            CenterSlipGrid.Columns[colCount].HorizontalAlignment = CellHorizontalAlignment.Center;
            CenterSlipGrid.Columns[colCount].CanUserResize = true;
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetCheckBoxCellType();
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            colCount++;
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "variety_type"
            };
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["variety_type"];
            // Hidden twice, with zero width and IsVisible false; it stays bound so its value
            // travels with the row.
            CenterSlipGrid.Columns[colCount].Width = 0;
            CenterSlipGrid.Columns[colCount].Name = "variety_type";
            CenterSlipGrid.Columns[colCount].TabIndex = -1;
            CenterSlipGrid.Columns[colCount].Focusable = false;
            CenterSlipGrid.Columns[colCount].IsVisible = false;
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            colCount++;
            CenterSlipGrid.Columns[colCount].DataField = new PropertyDataField
            {
                Property = "calculation_setting"
            };
            // Like variety_type, calculation_setting is kept bound and positioned in the map
            // without being shown or reachable by keyboard.
            CenterSlipGrid.Columns[colCount].Header = Const.ProjectSlipItemList["calculation_setting"];
            CenterSlipGrid.Columns[colCount].Width = 0;
            CenterSlipGrid.Columns[colCount].Name = "calculation_setting";
            CenterSlipGrid.Columns[colCount].TabIndex = -1;
            CenterSlipGrid.Columns[colCount].Focusable = false;
            CenterSlipGrid.Columns[colCount].IsVisible = false;
            CenterSlipGrid.Columns[colCount].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(CenterSlipGrid.Columns[colCount].Name, colCount);

            //列数カウント
            CenterSlipGrid.ColumnCount = colCount + 1;


            //ViewModel のセット
            vm.ColumnPosition      = _columnPosition;
            // Only the pattern loop adds to this count: each pattern column adds its colspan or 1
            // when colspan is null. Three columns with colspans null, 2 and 1 give 1 + 2 + 1 = 4.
            vm.CenterColCount      = _centerColCount;
            vm.LeftColCount        = _leftColCount;
            // Hands over the grid itself, so view-model code can reach the cells directly using
            // the positions in ColumnPosition.
            vm.CenterSlipGrid      = CenterSlipGrid;

        }
        #endregion

        #region event

        /// <summary>
        /// 追加情報エキスパンダーを閉じた時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsing the additional-info expander shrinks its row to 30, and the recalculation
            // that follows gives the freed height back to the grid.
            ExpanderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// 追加情報エキスパンダーを開いた時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded height is 70, matching the space this row takes from the grid in the height
            // formula.
            ExpanderHeight.Height = new GridLength(70);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// 伝票ヘッダエキスパンダーを閉じた時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_Collapsed(object sender, RoutedEventArgs e)
        {
            // The slip header row shrinks to 30 when collapsed, the same height the collapsed
            // additional-info row uses.
            HeaderHeight.Height = new GridLength(30);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// 伝票ヘッダエキスパンダーを開いた時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_Expanded(object sender, RoutedEventArgs e)
        {
            // The expanded header takes 345, by far the largest deduction from the grid's height.
            HeaderHeight.Height = new GridLength(345);
            setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// 摘要を表示する際にキャレットがスクロールしたりキャレットが選択された状態でスクロールしないように位置を先頭固定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clears any selection and puts the caret at position 0, so the text is shown from its
            // start when focus moves on.
            Summary.Select(0, 0);
            // Scrolls back to the top, so a long summary shows its first line and not the spot
            // where editing stopped.
            Summary.ScrollToHome();
        }

        #region ActionCollection

        /// <summary>
        /// 見出しのツールチップ表示時のイベント(10秒後に閉じる)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks up two TemplatedParent links, Grid to ContentPresenter to ToolTip, so this
            // handler works only on a Grid inside the content template of a ToolTip; any other
            // nesting makes an as-cast return null and the next line throw.
            var parent = (((sender as Grid).TemplatedParent) as ContentPresenter).TemplatedParent as ToolTip;
            parent.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            parent.HorizontalOffset = 40;
            // Centres the tooltip on its target, then shifts it 40 right and 25 up.
            parent.VerticalOffset = -25;

            // The wait runs on a thread-pool thread so the UI stays responsive. Each Loaded event
            // starts its own ten-second timer.
            Task.Run(() => {
                try
                {
                    System.Threading.Thread.Sleep(10000);
                    // IsOpen must be changed on the UI thread, so the close is queued on the
                    // application dispatcher and not set from the pool thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        parent.IsOpen = false;
                    }));
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// グリッドスクロールサイズ変更時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The handler must be attached to a ScrollViewer; any other sender makes the cast
            // throw InvalidCastException.
            var scrollViewer = (ScrollViewer)sender;

            CenterSlipGrid.Width = scrollViewer.ActualWidth;  // 横スクロール範囲はスクロールバー外にする
            // Grid height is the control's height minus 70 for the search area, both expander rows
            // and 34 for the scrollbar. With 900 total, additional info collapsed (30) and header
            // expanded (345): 900 − 70 − 30 − 345 − 34 = 421. The (int) casts drop any fractional
            // part of the row heights.
            double gridHeight = this.UserControlGrid.ActualHeight // 明細エリア内の親GridControlの高さ
                              - 70 // 検索条件とボタン
                              - (int)ExpanderHeight.Height.Value // ExpanderName部
                              - (int)HeaderHeight.Height.Value
                              - 34; // スクロールバー
            // A small control could make the result negative, for example 400 − 70 − 70 − 345 − 34
            // = −119; Height cannot be negative, so it is clamped to 0.
            if (gridHeight < 0) gridHeight = 0;
            CenterSlipGrid.Height = gridHeight;   // 縦スクロール範囲はスクロールバー外にする
            // SlipHeightGrid is kept the same height as the grid so the two stay aligned.
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// Expanderサイズ変更時の処理
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged()
        {
            // Expander events can be raised before the named ScrollViewer field is set; the guard
            // skips sizing until it exists.
            if (CenterSlipGridScroll == null)
            {
                return;
            }
            var scrollViewer = (ScrollViewer)CenterSlipGridScroll;
            CenterSlipGrid.Width = scrollViewer.ActualWidth;  // 横スクロール範囲はスクロールバー外にする

            // Same formula as the scroll viewer's SizeChanged handler; expanders call it here
            // because their row height changes without the scroll viewer itself being resized.
            double gridHeight = this.UserControlGrid.ActualHeight // 明細エリア内の親GridControlの高さ
                              - 70 // 検索条件とボタン
                              - (int)ExpanderHeight.Height.Value // ExpanderName部
                              - (int)HeaderHeight.Height.Value
                              - 34; // スクロールバー
            if (gridHeight < 0) gridHeight = 0;
            CenterSlipGrid.Height = gridHeight;   // 縦スクロール範囲はスクロールバー外にする
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// ユーザーコントロールサイズ変更時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same guard as the expander path, covering size changes that occur before the
            // ScrollViewer field is assigned.
            if (CenterSlipGridScroll == null)
            {
                return;
            }
            var scrollViewer = (ScrollViewer)CenterSlipGridScroll;
            CenterSlipGrid.Width = scrollViewer.ActualWidth;  // 横スクロール範囲はスクロールバー外にする
            // Repeats the shared height formula, so all three sizing paths must change together if
            // a deducted height or the 70/34 constants change.
            double gridHeight = this.UserControlGrid.ActualHeight // 明細エリア内の親GridControlの高さ
                              - 70 // 検索条件とボタン
                              - (int)ExpanderHeight.Height.Value // ExpanderName部
                              - (int)HeaderHeight.Height.Value
                              - 34; // スクロールバー
            if (gridHeight < 0) gridHeight = 0;
            CenterSlipGrid.Height = gridHeight;   // 縦スクロール範囲はスクロールバー外にする
            SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        #endregion

        #endregion

    }
}

/*
 * Builds and sizes the detail grid of a slip screen, and adjusts nearby controls. The constructor
 * builds every column of CenterSlipGrid in code, binds it to the view model's invoice detail rows,
 * and hands the view model a name-to-index map, the left and center column counts, and the grid
 * itself. The center columns come from an item pattern read by reflection, or from a fixed default
 * set when no pattern exists. The expander and header handlers change two row heights. They and
 * the size-changed handlers then share one height formula that fits the grid into the remaining
 * space.
 */
using System;
using System.Collections.Generic;
using PeldeRel.Models;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Livet;
using PeldeRel.ViewModels;

using Infragistics.Windows.Editors;
using Infragistics.Controls.Editors;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Tools;
using PeldeRel.Common;
using PeldeRel.Infrastructures;
using Infragistics;
using System.Reflection;
using GrapeCity.ActiveReports.Export.Pdf;
using System.Threading;
using GrapeCity.Windows.SpreadGrid.Editors;
using GrapeCity.Windows.SpreadGrid;

namespace PeldeRel.Views
{
    /// <summary>
    /// C_2_5Window.xaml の相互作用ロジック
    /// </summary>
    public partial class C_2_5Window : UserControl
    {
        // フィールド ->
        private int _centerColCount = 0; // 明細列数(中央)
        /// <summary>
        /// Fixed columns from index 0 up to m_product_id, so 7 for the layout below.
        /// _centerColCount is the sum of the pattern's colspans and stays 0 when no pattern exists.
        /// Both go to the view model along with _columnPosition.
        /// </summary>
        private int _leftColCount = 0; // 明細列数(左)

        /// <summary>
        /// Maps each column Name to its grid index and is handed to the view model. Dictionary.Add
        /// throws on a repeated key, so every fixed column Name must be unique; a pattern column
        /// takes over the entry of its name.
        /// </summary>
        Dictionary<string, int> _columnPosition;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public C_2_5Window()
        {
            // The map must exist before InitializedCenterSlipGrid runs, because that method fills
            // it while it builds the columns.
            _columnPosition = new Dictionary<string, int>();

            // The grid is built only after InitializeComponent, because it uses the named
            // CenterSlipGrid and the XAML resources.
            InitializeComponent();

            //明細初期化
            InitializedCenterSlipGrid();
        }

        /// <summary>
        /// Sets up the columns one index at a time, with a single counter i. Each block writes
        /// Columns[i] and records the index under the column's Name. The order of the blocks is the
        /// column order, and the view model finds columns through the map, so a column can be added
        /// or moved only together with its map entry. When done it sets ColumnCount to the number
        /// of columns built and publishes the map, the counts and the grid to the view model.
        /// </summary>
        private void InitializedCenterSlipGrid()
        {
            // maxLength is used as the upper bound of the quantity columns, with a lower bound of
            // 0. maxValue and minValue bound price, amount, retail price and gross profit to
            // ±999,999,999.
            int maxLength = 99999;
            int maxValue = 999999999;
            int minValue = -999999999;

            // Cast to C_2ViewModel and used with no null check. The DataContext must already be
            // that type when the constructor runs, or the next lines throw.
            C_2ViewModel dataContext = this.DataContext as C_2ViewModel;
            SettingManager.Load();
            // A null pattern selects the default center columns in the else branch below, in place
            // of the reflection loop.
            m_slip_item_patterns slipItemPatterns = dataContext.ProjectDetail.m_slip_item_pattern;


            this.CenterSlipGrid.ClearRange(-1, -1, -1, -1);
            // Automatic columns are off, so only the columns set up here appear, and only their
            // DataFields are bound.
            this.CenterSlipGrid.AutoGenerateColumns = false;
            this.CenterSlipGrid.RowHeader.IsVisible = false;
            this.CenterSlipGrid.DefaultRowHeight = 40;
            this.CenterSlipGrid.DefaultHeaderRowHeight = 26;
            this.CenterSlipGrid.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            this.CenterSlipGrid.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            this.CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Row;
            this.CenterSlipGrid.HighlightHeader = HighlightHeader.None;
            this.CenterSlipGrid.CanUserResizeRows = false;
            this.CenterSlipGrid.CanUserResizeColumns = false;
            this.CenterSlipGrid.CanUserCutCopyPaste = true;
            // Cut, copy and paste are allowed, with paste set to All and copy set to None.
            this.CenterSlipGrid.ClipboardOptions = ClipboardOptions.None;
            this.CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.All;
            this.CenterSlipGrid.CanUserFilterColumns = false;

            //明細グリッドのEnterの戻りが挙動悪いので変更
            this.CenterSlipGrid.InputBindings.Add(new KeyBinding(this.CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Return)));

            // Each row color is read from the Value of the first Setter of a Style resource, then
            // parsed into a Color. The Style must keep a color as its first setter. Odd comes
            // before even, so the grid alternates in that order.
            string OddColor = ((Setter)((Style)this.Resources[@"OddRowColor"]).Setters[0]).Value.ToString();
            this.CenterSlipGrid.AlternatingRows.Add(new AlternatingRow() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(OddColor)) });
            string EvenColor = ((Setter)((Style)this.Resources[@"EvenRowColor"]).Setters[0]).Value.ToString();
            this.CenterSlipGrid.AlternatingRows.Add(new AlternatingRow() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(EvenColor)) });
            this.CenterSlipGrid.ShowCellTips = CellTips.CurrentRow;

            // One grid row is shown for each invoice detail item. Each column binds to a property
            // of that item through its PropertyDataField.
            this.CenterSlipGrid.ItemsSource = dataContext.ProjectDetail.t_project_slip_invoice_details;

            //ないとthis.CenterSlipGrid.Columns[i].CellTypeでエラーが出る
            NumberCellType numberCellType = new NumberCellType();
            TextCellType textCellType = new TextCellType();
            ComboBoxCellType comboBoxCellType = new ComboBoxCellType();
            ButtonCellType buttonCellType = new ButtonCellType();
            // i always points at the column being set up. Blocks that end with i++ leave it on the
            // next free index. The m_product_id block and the branches below instead advance i
            // before they write.
            int i = 0;

            //削除チェック列追加

            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "IsChecked" };
            // Headers come from Const.ProjectSlipItemList, indexed by the same key as the bound
            // property.
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["IsChecked"];
            this.CenterSlipGrid.Columns[i].Width = 58;
            this.CenterSlipGrid.Columns[i].Name = "IsChecked";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            // Add throws on a repeated key, so each fixed column Name may be added only once.
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;


            //行番号
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "row_number" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["row_number"];
            this.CenterSlipGrid.Columns[i].Width = 40;
            this.CenterSlipGrid.Columns[i].Name = "row_number";
            // Row numbers cannot take focus, so editing and Return movement skip them.
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;

            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "heading_flag" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["heading_flag"];
            this.CenterSlipGrid.Columns[i].Width = 40;
            this.CenterSlipGrid.Columns[i].Name = "heading_flag";
            // heading_flag is bound and registered but never shown. The view model can still reach
            // it through the map.
            this.CenterSlipGrid.Columns[i].IsVisible = false;
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;

            //項目種別
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "name_type" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["name_type"];
            this.CenterSlipGrid.Columns[i].Width = 80;
            this.CenterSlipGrid.Columns[i].Name = "name_type";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            // Item types show the Value of each ItemCategoryList pair and store its Key. At most
            // 17 entries are shown before the list scrolls.
            comboBoxCellType = SlipTool.GetComboBoxCellType<KeyValuePair<int, string>>("Value", "Key", dataContext.ItemCategoryList, false);
            comboBoxCellType.MaxDropDownItems = 17; //最大表示数を指定
            this.CenterSlipGrid.Columns[i].CellType = comboBoxCellType;
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;

            //品番
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "product_cd" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["product_cd"];
            this.CenterSlipGrid.Columns[i].Width = 62;
            this.CenterSlipGrid.Columns[i].Name = "product_cd";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            // product_cd and its button share IsSlipItemProductCdFlag, so they are shown or hidden
            // together.
            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemProductCdFlag;
            textCellType = SlipTool.GetTextCellType(((Const.ProjectSlipItemLengh["product_cd"]).Item1), false, false);
            this.CenterSlipGrid.Columns[i].CellType = textCellType;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;

            //品番ﾎﾞﾀﾝ追加ﾎﾞﾀﾝ 
            this.CenterSlipGrid.Columns[i].Name = "btn_product_cd";
            this.CenterSlipGrid.Columns[i].Width = 20;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Middle;
            // TabIndex -1 and Focusable false keep the button out of tab order and focus. It is
            // used only by clicking, which runs OpenRefProductsCommand with the grid passed in.
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemProductCdFlag;
            buttonCellType = SlipTool.GetButtonCellType(dataContext.OpenRefProductsCommand, this.CenterSlipGrid, "▼");
            this.CenterSlipGrid.Columns[i].CellType = buttonCellType;

            //ヘッダーテキスト設定
            this.CenterSlipGrid.ColumnHeader[0, i].Value = "";

            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;

            //品番ID
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "m_product_id" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["m_product_id"];
            // The product ID is bound with width 0. The row keeps the ID while the user sees only
            // the code.
            this.CenterSlipGrid.Columns[i].Width = 0;
            this.CenterSlipGrid.Columns[i].Name = "m_product_id";
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true);
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            // i is not advanced here. The branches below add 1 before each column, so the first
            // center column lands at index 7, equal to _leftColCount.
            _leftColCount = i + 1;

            #region 行追加ヘッダの追加
            // The pattern has numbered properties column_name_1 to column_name_11, with matching
            // colspan_ and width_ properties.
            if (slipItemPatterns != null)
            {
                // The loop stops at the first empty name, so the pattern's columns must be filled
                // in order from 1. A gap at j hides every column after it. If column_name_1 is
                // empty, no center column is added, and the trailing columns begin right after
                // m_product_id.
                for (int j = 1; j <= 11; j++)
                {
                    // The property name is built from j, so the pattern type must have every
                    // column_name_1 to column_name_11 property. A missing one makes GetProperty
                    // return null, and the GetValue call then throws.
                    var columnName = slipItemPatterns.GetType().GetProperty("column_name_" + j.ToString()).GetValue(slipItemPatterns);

                    if (columnName == null || string.IsNullOrEmpty((string)columnName))
                    {
                        break;
                    }
                    // The counter is advanced first, because after the fixed block or after an
                    // inserted button it still points at the last column written.
                    i++;
                    this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = columnName.ToString() };
                    this.CenterSlipGrid.Columns[i].Name = columnName.ToString();
                    this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList[columnName.ToString()];

                    // Pattern headers get the HeaderTemplate resource as their cell tip template,
                    // together with ShowCellTips above.
                    this.CenterSlipGrid.ColumnHeader[0, i].CellTipContentTemplate = this.Resources["HeaderTemplate"] as DataTemplate;
                    this.CenterSlipGrid.Columns[i].TabIndex = i;
                    
                    var colspan = slipItemPatterns.GetType().GetProperty("colspan_" + j.ToString()).GetValue(slipItemPatterns);
                    // A null colspan counts as 1, and any other value is parsed as an integer. Two
                    // one-span items plus one two-span item give _centerColCount = 4.
                    _centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());
                    int width;

                    //テキストボックスの画面上表示サイズ
                    int.TryParse(slipItemPatterns.GetType().GetProperty("width_" + j.ToString()).GetValue(slipItemPatterns).ToString(),out width);


                    // A two-span item shares its width with the 20-wide button inserted after it.
                    // With width_ = 200, the text column gets 180 and the button 20, which keeps
                    // the total at 200.
                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        width -= 20;
                    }
                    this.CenterSlipGrid.Columns[i].Width = width;
                    // The text length limit is looked up by the column name. Every name a pattern
                    // can hold must have an entry in Const.ProjectSlipItemLengh.
                    var textLength = (Const.ProjectSlipItemLengh[columnName.ToString()]).Item1;

                    // The case labels match the column name string. Any other name takes the
                    // default branch and keeps the grid's current cell type for that index.
                    switch (columnName)
                    {
                        // These three names call GetTextCellType with a third argument of false.
                        // The other text columns below call it with two arguments.
                        case "product_cd":
                        case "unit_name":
                        case "product_name":
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            
                            break;
                        case "maker_name":
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            // The optional text columns each have their own visibility flag in the
                            // view model. A pattern can list a column that is then hidden.
                            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemMakerNameFlag;
                            break;
                        case "standard":
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemStandardFlag;
                            break;
                        case "event_place":
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemEventPlaceFlag;
                            break;
                        case "place":
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemPlaceFlag;
                            break;
                        case "remark":
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false);
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Left;
                            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                            this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemRemarkFlag;
                            break;
                        case "quantity":
                            // Quantity is bounded from 0 to maxLength and shown right-aligned.
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxLength, 0, new NumberFieldSet(@"###,##0.##,,,-,"));
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;

                        case "price":
                        case "amount":
                            // price and amount share one range and one format.
                            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxValue, minValue, new NumberFieldSet(@"###,###,###,##0,,,-,"));
                            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Right;
                            break;

                        default:
                            break;
                    }
                    // These settings apply to every pattern column, whatever its case, so any
                    // alignment or padding set in the switch is repeated here. Numeric columns
                    // also end up top-aligned with this font.
                    this.CenterSlipGrid.Columns[i].FontFamily = new System.Windows.Media.FontFamily("MS Mincho");
                    this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Top;
                    this.CenterSlipGrid.Columns[i].Padding = new Thickness(1, 4, 0, 0);
                    this.CenterSlipGrid.Columns[i].CanUserResize = true;
                    // The indexer is used here, not Add, so a pattern column whose name is already
                    // in the map replaces that entry.
                    _columnPosition[this.CenterSlipGrid.Columns[i].Name] = i;

                    if (colspan != null && "2".Equals(colspan.ToString()))
                    {
                        i++;
                        // A new column is inserted right after the text column, so every column
                        // after it shifts up by one. The button takes index i, and the next loop
                        // pass or the trailing block continues after it.
                        this.CenterSlipGrid.Columns.Insert(i, 1);

                        // A unit_name button runs OpenRefSystemNamesCommand. Every other two-span
                        // column runs OpenRefProductsCommand.
                        buttonCellType = SlipTool.GetButtonCellType(("unit_name".Equals(columnName) ? dataContext.OpenRefSystemNamesCommand : dataContext.OpenRefProductsCommand), this.CenterSlipGrid, "▼");
                        this.CenterSlipGrid.Columns[i].CellType = buttonCellType;
                        this.CenterSlipGrid.Columns[i].Name = "btn_" + columnName.ToString();
                        this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
                        this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Middle;                        
                        // The left border is removed, so the button looks joined to the text cell
                        // before it.
                        this.CenterSlipGrid.Columns[i].BorderLeft = null;
                        this.CenterSlipGrid.Columns[i].Width = 20;
                        this.CenterSlipGrid.Columns[i].TabIndex = -1;
                        this.CenterSlipGrid.Columns[i].Focusable = false;
                        this.CenterSlipGrid.Columns[i].CanUserResize = true;
                        // The button is registered with Add, so its btn_ name must not already be
                        // in the map.
                        _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                        // The header of the text column spans two columns, so one header covers
                        // both the text and its button.
                        this.CenterSlipGrid.ColumnHeader[0, i - 1].ColumnSpan = 2;
                    }
                }
            }
            else
            {
                // The default layout has seven center columns: product_name, standard, quantity,
                // unit_name, price, amount and remark. Only the first two have a header width set
                // to match their role. _centerColCount is not changed in this branch.
                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "product_name" };
                this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["product_name"];
                this.CenterSlipGrid.Columns[i].Width = 250;
                this.CenterSlipGrid.Columns[i].Name = "product_name";
                this.CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);

                var textLength = (Const.ProjectSlipItemLengh["product_name"]).Item1;
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false, false);

                i++;

                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "standard" };
                this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["standard"];
                this.CenterSlipGrid.Columns[i].Width = 150;
                this.CenterSlipGrid.Columns[i].Name = "standard";
                this.CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                
                textLength = (Const.ProjectSlipItemLengh["standard"]).Item1;
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false);

                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "quantity" };
                this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["quantity"];
                this.CenterSlipGrid.Columns[i].Width = 80;
                this.CenterSlipGrid.Columns[i].Name = "quantity";
                this.CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                // This length is looked up but not passed on. Quantity uses the numeric range
                // above, not a text length.
                textLength = (Const.ProjectSlipItemLengh["quantity"]).Item1;
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxLength, 0, new NumberFieldSet(@"###,##0.##,,,-,"));

                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "unit_name" };
                this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["unit_name"];
                this.CenterSlipGrid.Columns[i].Width = 80;
                this.CenterSlipGrid.Columns[i].Name = "unit_name";
                this.CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                textLength = (Const.ProjectSlipItemLengh["unit_name"]).Item1;
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false);

                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "price" };
                this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["price"];
                this.CenterSlipGrid.Columns[i].Width = 80;
                this.CenterSlipGrid.Columns[i].Name = "price";
                this.CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                numberCellType = SlipTool.GetNumberCellType(maxValue, minValue, new NumberFieldSet(@"###,###,###,##0,,,-,"));
                this.CenterSlipGrid.Columns[i].CellType = numberCellType;

                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "amount" };
                this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["amount"];
                this.CenterSlipGrid.Columns[i].Width = 120;
                this.CenterSlipGrid.Columns[i].Name = "amount";
                this.CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                numberCellType = SlipTool.GetNumberCellType(maxValue, minValue, new NumberFieldSet(@"###,###,###,##0,,,-,"));
                this.CenterSlipGrid.Columns[i].CellType = numberCellType;

                i++;
                this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "remark" };
                this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["remark"];
                this.CenterSlipGrid.Columns[i].Width = 109;
                this.CenterSlipGrid.Columns[i].Name = "remark";
                this.CenterSlipGrid.Columns[i].CanUserResize = true;
                _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
                textLength = (Const.ProjectSlipItemLengh["remark"]).Item1;
                this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(textLength, false);
            }
            #endregion

            // The trailing columns always come after the center columns, whichever branch ran, so
            // their indexes depend on how many center columns were built.
            i++;
            //品種ID
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "m_variety_id" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["m_variety_id"];
            this.CenterSlipGrid.Columns[i].Width = 0;
            this.CenterSlipGrid.Columns[i].Name = "m_variety_id";
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);

            i++;

            
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "retail_price_unit_price" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["retail_price_unit_price"];
            this.CenterSlipGrid.Columns[i].Width = 60;
            this.CenterSlipGrid.Columns[i].Name = "retail_price_unit_price";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            // Retail price and rate use the same visibility flag, so they appear together.
            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemRetailPriceUnitPriceFlag;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxValue, minValue, new NumberFieldSet(@"###,###,###,###,,,-,"));
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "rate" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["rate"];
            this.CenterSlipGrid.Columns[i].Width = 60;
            this.CenterSlipGrid.Columns[i].Name = "rate";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemRetailPriceUnitPriceFlag;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            // Rate and tax_rate both use GetNumberCellTypeForRate(false).
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "line_gross_profit" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["line_gross_profit"];
            this.CenterSlipGrid.Columns[i].Width = 80;
            this.CenterSlipGrid.Columns[i].Name = "line_gross_profit";
            // Gross profit is shown only when cost input is on. It has no TabIndex of its own and
            // is built with an extra true argument to GetNumberCellType.
            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsCostInputFunctionFlag;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellType(maxValue, minValue, new NumberFieldSet(@"###,###,###,##0.00,,,-,"), true);
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);

            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "m_tax_id" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["m_tax_id"];
            this.CenterSlipGrid.Columns[i].Width = 80;
            this.CenterSlipGrid.Columns[i].Name = "m_tax_id";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            // The tax combo shows tax_name and stores id from TaxList, so m_tax_id holds the tax's
            // id.
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetComboBoxCellType<m_taxs>("tax_name", "id", dataContext.TaxList, false);
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);

            i++;
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "tax_rate" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["tax_rate"];
            this.CenterSlipGrid.Columns[i].Width = 60;
            this.CenterSlipGrid.Columns[i].Name = "tax_rate";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetNumberCellTypeForRate(false);
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);

            i++; //品種対策
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "m_variety_name" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["m_variety_name"];
            this.CenterSlipGrid.Columns[i].Width = 60;
            this.CenterSlipGrid.Columns[i].Name = "m_variety_name";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemVarietyFlag;
            // The variety name is built with true as its second argument, while the editable text
            // columns use false.
            textCellType = SlipTool.GetTextCellType((Const.ProjectSlipItemLengh["m_variety_name"]).Item1, true, false);
            this.CenterSlipGrid.Columns[i].CellType = textCellType;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);

            i++; //品種対策
            // The variety button runs OpenRefVarietyCommand and follows the same pattern as the
            // product button: no focus, blank header, shown with its text column.
            this.CenterSlipGrid.Columns[i].Name = "btn_m_variety_name";
            this.CenterSlipGrid.Columns[i].Width = 20;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].VerticalAlignment = CellVerticalAlignment.Middle;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this.CenterSlipGrid.Columns[i].IsVisible = dataContext.IsSlipItemVarietyFlag;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetButtonCellType(dataContext.OpenRefVarietyCommand, this.CenterSlipGrid, "▼");
            this.CenterSlipGrid.ColumnHeader[0, i].Value = "";
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);

            i++;
            // display_flag is a visible check box like IsChecked.
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "display_flag" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["display_flag"];
            this.CenterSlipGrid.Columns[i].Width = 40;
            this.CenterSlipGrid.Columns[i].Name = "display_flag";
            this.CenterSlipGrid.Columns[i].TabIndex = i;
            this.CenterSlipGrid.Columns[i].HorizontalAlignment = CellHorizontalAlignment.Center;
            this.CenterSlipGrid.Columns[i].CanUserResize = true;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetCheckBoxCellType();
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);

            i++;

            //品種タイプ
            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "variety_type" };
            // variety_type and calculation_setting are hidden, zero-width and unfocusable. They
            // keep values that the view model reads through the map.
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["variety_type"];
            this.CenterSlipGrid.Columns[i].Width = 0;
            this.CenterSlipGrid.Columns[i].Name = "variety_type";
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this.CenterSlipGrid.Columns[i].IsVisible = false;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            i++;

            this.CenterSlipGrid.Columns[i].DataField = new PropertyDataField { Property = "calculation_setting" };
            this.CenterSlipGrid.Columns[i].Header = (string)Const.ProjectSlipItemList["calculation_setting"];
            this.CenterSlipGrid.Columns[i].Width = 0;
            this.CenterSlipGrid.Columns[i].Name = "calculation_setting";
            this.CenterSlipGrid.Columns[i].TabIndex = -1;
            this.CenterSlipGrid.Columns[i].Focusable = false;
            this.CenterSlipGrid.Columns[i].IsVisible = false;
            this.CenterSlipGrid.Columns[i].CellType = SlipTool.GetTextCellType(0, true, false);
            _columnPosition.Add(this.CenterSlipGrid.Columns[i].Name, i);
            // The final i++ moves past the last column built, so i is now the number of columns.
            i++;

            // ColumnCount is set to that number, so the grid has exactly the columns set up above.
            this.CenterSlipGrid.ColumnCount = (i);

            // The view model gets the same map object, not a copy. These assignments have to come
            // after the last column is built.
            dataContext.ColumnPosition = _columnPosition;
            dataContext.CenterColCount = _centerColCount;
            dataContext.LeftColCount = _leftColCount;
            dataContext.CenterSlipGrid = CenterSlipGrid;



        }

        #region 明細見積表示・非表示
        /// <summary>
        /// Expanderを閉じたときに全体の高さを調整します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // Marks the detail expander as closed, shrinks its row to 30, and fits the grid to the
            // space this frees.
            C_2_5ViewModel dataContext = this.DataContext as C_2_5ViewModel;

            dataContext.IsExpander = false;
            // This row height is one of the values that the grid height formula subtracts.
            ExpanderHeight.Height = new GridLength(30);

            this.setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// Expanderを開いたときに全体の高さを調整します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // The expanded height of 100 is subtracted from the grid height from now on.
            C_2_5ViewModel dataContext = this.DataContext as C_2_5ViewModel;

            dataContext.IsExpander = true;
            ExpanderHeight.Height = new GridLength(100);

            this.setCenterSlipGridScrollSizeChanged();
        }

        /// <summary>
        /// Shrinks the header row to 30, the same collapsed height as the expander, then fits the
        /// grid again.
        /// </summary>
        private void Header_Collapsed(object sender, RoutedEventArgs e)
        {
            C_2_5ViewModel dataContext = this.DataContext as C_2_5ViewModel;


            HeaderHeight.Height = new GridLength(30);

            this.setCenterSlipGridScrollSizeChanged();
        }

        private void Header_Expanded(object sender, RoutedEventArgs e)
        {
            C_2_5ViewModel dataContext = this.DataContext as C_2_5ViewModel;

            // An open header takes 320. For example, a control 800 high with the expander open
            // leaves 800 − 70 − 100 − 320 − 34 = 276 for the grid.
            HeaderHeight.Height = new GridLength(320);
            this.setCenterSlipGridScrollSizeChanged();
        }
        #endregion 明細見積表示・非表示


        /// <summary>
        /// On leaving Summary, the selection is cleared and the view scrolls back to the start.
        /// </summary>
        private void Summary_LostFocus(object sender, RoutedEventArgs e)
        {
            Summary.Select(0, 0);
            Summary.ScrollToHome();
        }

        /// <summary>
        /// Runs for a Grid inside a ContentPresenter whose templated parent is a ToolTip. The casts
        /// assume that nesting, and any other parent leaves PrintToolTip null.
        /// </summary>
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            Grid grid = sender as Grid;
            ContentPresenter presenter = grid.TemplatedParent as ContentPresenter;
            ToolTip PrintToolTip = presenter.TemplatedParent as ToolTip;

            // Places the tooltip at the center of its target, moved 40 right and 25 up.
            PrintToolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            PrintToolTip.HorizontalOffset = 40;
            PrintToolTip.VerticalOffset = -25;
            // The 10-second wait runs on a thread-pool task so the UI thread is not blocked.
            // Closing the tooltip is sent back to the UI thread, because IsOpen belongs to the
            // control that owns it.
            Task.Run(() =>
            {
                try
                {
                    // The tooltip is closed after 10 seconds, whether or not the pointer is still
                    // on it.
                    Thread.Sleep(10000);
                    // BeginInvoke only queues the close and does not wait for it. The try covers
                    // the sleep and the queuing.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        PrintToolTip.IsOpen = false;
                    }));
                }
                catch
                {
                    //※注意
                    //たまにタブ閉じたあとに時々sleepの後にIsOpen=falseしようとしてエラーはく
                    //

                }
            });

        }

        #region サイズ変更
        /// <summary>
        /// Runs when the scroll viewer around the grid changes size. The grid takes the viewer's
        /// width, and the height comes from the formula that the other two sizing methods also use.
        /// </summary>
        private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScrollViewer scroll = (ScrollViewer)sender;

            this.CenterSlipGrid.Width = scroll.ActualWidth;
            // Subtracts 70 and 34 plus the current heights of the expander and header rows from
            // the control's height. The row heights are cut to whole numbers first. At 800 with
            // both rows collapsed to 30, the result is 800 − 70 − 30 − 30 − 34 = 636.
            var spreadGridHeight = this.UserControlGrid.ActualHeight - 70
                                                                        - (int)(this.ExpanderHeight.Height.Value)
                                                                        - (int)(this.HeaderHeight.Height.Value) - 34;

            // A control shorter than the fixed parts would give a negative height, and a negative
            // Height is not accepted, so the value is set to 0.
            if (spreadGridHeight < 0)
            {
                spreadGridHeight = 0;
            }
            this.CenterSlipGrid.Height = spreadGridHeight;

            // SlipHeightGrid follows the grid's height so the two stay the same.
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }

        /// <summary>
        /// Called by the expander and header handlers after they change a row height. It uses the
        /// named CenterSlipGridScroll, not an event sender, so it can be called from anywhere.
        /// </summary>
        private void setCenterSlipGridScrollSizeChanged()
        {
            // Returns early if the named scroll viewer is null, so no grid size is set then.
            if (this.CenterSlipGridScroll == null) { return; }
            this.CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            var spreadGridHeight = this.UserControlGrid.ActualHeight - 70
                                                                        - (int)(this.ExpanderHeight.Height.Value)
                                                                        - (int)(this.HeaderHeight.Height.Value) - 34;

            if (spreadGridHeight < 0)
            {
                spreadGridHeight = 0;
            }

            this.CenterSlipGrid.Height = spreadGridHeight;
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }


        /// <summary>
        /// Runs when the whole control changes size, with the same formula. If the formula changes,
        /// all three copies must change together.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same null guard as setCenterSlipGridScrollSizeChanged.
            if (this.CenterSlipGridScroll == null) { return; }

            this.CenterSlipGrid.Width = CenterSlipGridScroll.ActualWidth;
            var spreadGridHeight = this.UserControlGrid.ActualHeight - 70
                                                                         - (int)(this.ExpanderHeight.Height.Value)
                                                                         - (int)(this.HeaderHeight.Height.Value) - 34;

            if (spreadGridHeight < 0)
            {
                spreadGridHeight = 0;
            }

            this.CenterSlipGrid.Height = spreadGridHeight;
            this.SlipHeightGrid.Height = CenterSlipGrid.Height;
        }
        #endregion 
    }
}

/*
 * A WPF user control that builds the columns of CenterSlipGrid in code when it is constructed, and
 * keeps the grid sized to the space that two collapsible rows leave free. The columns come in
 * three runs. Six fixed leading columns come first. A middle run follows, taken either from the
 * project's slip item pattern (up to eleven named columns, some followed by a 20-wide lookup
 * button) or from a built-in default set. A fixed trailing run ends the grid. Each column's name
 * and index go into _columnPosition as it is placed, and at the end the map, the leading and
 * middle counts and the grid itself are handed to the C_2ViewModel in DataContext, whose commands
 * also back the lookup buttons. The three size handlers share one height formula based on the
 * current expander and header row heights, and one more handler positions a tooltip and closes it
 * after ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Common;
using PeldeRel.Infrastructures;
using PeldeRel.Tools;
using PeldeRel.ViewModels;

namespace PeldeRel.Views
{
	public partial class C_2_7_2Window : UserControl
	{
		/// <summary>
		/// Builds the columns right after InitializeComponent, so the named elements and XAML
		/// resources that the setup reads already exist. DataContext must already be a C_2ViewModel
		/// at this point, or the setup throws on its first view model access.
		/// </summary>
		public C_2_7_2Window()
		{
			this.InitializeComponent();
			this.InitializedCenterSlipGrid();
		}

		/// <summary>
		/// Lays out every grid column by index with a running counter, columnCnt2, that points at
		/// the column being configured, and records each name-to-index pair in _columnPosition.
		/// Past the first six columns, a column's index depends on how many layout columns and
		/// inserted button columns came before it. Code elsewhere should therefore find those
		/// columns by name through the map rather than assume fixed positions.
		/// </summary>
		private void InitializedCenterSlipGrid()
		{
			// Input limits for the number cells: quantity allows 0 to 99999, while price and
			// amount allow -999999999 to 999999999.
			int maxQuantity = 99999;
			int maxAmount = 999999999;
			int minAmount = -999999999;
			// The as-cast yields null for any other DataContext, and the first member access below
			// would then throw NullReferenceException.
			C_2ViewModel viewModel = this.DataContext as C_2ViewModel;
			SettingManager.Load();

            // A null pattern selects the built-in default middle columns in the else branch;
            // otherwise the pattern's numbered properties drive the layout loop.
            var columnSetting = viewModel.ProjectDetail.m_slip_item_pattern;

            this.CenterSlipGrid.ClearRange(-1, -1, -1, -1, ClipboardCopyOptions.All);
			// Column generation is off because every column is bound explicitly through DataField
			// below.
			this.CenterSlipGrid.AutoGenerateColumns = false;
			this.CenterSlipGrid.RowHeader.IsVisible = false;
			this.CenterSlipGrid.DefaultRowHeight = 40.0;
			this.CenterSlipGrid.DefaultHeaderRowHeight = 26.0;
			this.CenterSlipGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
			this.CenterSlipGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
			this.CenterSlipGrid.VerticalScrollMode = VerticalScrollMode.Row;
			this.CenterSlipGrid.HighlightHeader = HighlightHeader.None;
			this.CenterSlipGrid.CanUserResizeRows = false;
			this.CenterSlipGrid.CanUserResizeColumns = false;
			this.CenterSlipGrid.CanUserCutCopyPaste = true;
			this.CenterSlipGrid.ClipboardOptions = GrapeCity.Windows.SpreadGrid.ClipboardOptions.Default;
			// Pasting takes only cell values, so pasted cells keep the cell types and formats set
			// up in this method.
			this.CenterSlipGrid.ClipboardPasteOptions = ClipboardPasteOptions.ValuesOnly | ClipboardPasteOptions.BlockType | ClipboardPasteOptions.RowType;
			this.CenterSlipGrid.CanUserFilterColumns = false;
			// Enter is rebound to move one cell to the right, so pressing Enter while typing walks
			// along the row instead of using the grid's default Enter navigation.
			this.CenterSlipGrid.InputBindings.Add(new KeyBinding(this.CenterSlipGrid.NavigationCommands.MoveRight, new KeyGesture(Key.Return)));
			
			// Takes the color from the first Setter of the OddRowColor style resource. A missing
			// resource makes the cast chain throw, and the setter's value text must parse through
			// ColorConverter or ConvertFromString throws.
			var color1 = ((Setter)((Style)this.Resources["OddRowColor"]).Setters[0]).Value.ToString();
			// Two AlternatingRow entries, odd color first and even color second, give the rows
			// their alternating backgrounds.
			this.CenterSlipGrid.AlternatingRows.Add(new GrapeCity.Windows.SpreadGrid.AlternatingRow
			{
				Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color1))
			});
			
			color1 = ((Setter)((Style)this.Resources["EvenRowColor"]).Setters[0]).Value.ToString();
			this.CenterSlipGrid.AlternatingRows.Add(new GrapeCity.Windows.SpreadGrid.AlternatingRow
			{
				Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color1))
			});
			
			this.CenterSlipGrid.ShowCellTips = CellTips.Floating;
			// Each DataField property name below is resolved against the items of
			// t_project_slip_cost2_details, so a column shows data only when its name matches a
			// property of those items.
			this.CenterSlipGrid.ItemsSource = viewModel.ProjectDetail.t_project_slip_cost2_details;
			NumberCellType hankakuRightNumberCellType = new NumberCellType();
			TextCellType hankakuLeftTextCellType = new TextCellType();
			ComboBoxCellType comboBoxCellType = new ComboBoxCellType();
			ButtonCellType buttonCellType = new ButtonCellType();
			// columnCnt2 is the index of the column being configured. Where TabIndex copies it,
			// tab order follows column order, while button and hidden id columns get TabIndex -1
			// instead.
			int columnCnt2 = 0;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "IsChecked"
			};
			// Header text comes from Const.ProjectSlipItemList, keyed by the same name used for
			// the data field and the column Name.
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["IsChecked"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 58.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "IsChecked";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetCheckBoxCellType();
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			// Every fixed column name must be unique, since Dictionary.Add throws on a duplicate. A
			// layout column named like a fixed column takes over its entry.
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "heading_flag"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["heading_flag"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 40.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "heading_flag";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetCheckBoxCellType();
			// heading_flag and name_type stay bound but hidden, so their values travel with each
			// row without taking screen space.
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = false;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "name_type"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["name_type"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 80.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "name_type";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			// name_type is a combo box cell built from the ItemCategoryList pairs with the member
			// names Value and Key.
			ComboBoxCellType comboBoxCellType2 = SlipTool.GetComboBoxCellType<KeyValuePair<int, string>>("Value", "Key", viewModel.ItemCategoryList, false);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = comboBoxCellType2;
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = false;
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "product_cd"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["product_cd"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 62.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "product_cd";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			// The product code column and its button at the next index both follow
			// IsSlipItemProductCdFlag, so they appear and hide together.
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemProductCdFlag;
			// The text cell's length limit is Item1 of the product_cd entry in
			// Const.ProjectSlipItemLengh.
			var text = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["product_cd"].Item1, false, false);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = text;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			// btn_product_cd has no DataField. It is a 20-wide button column that runs
			// viewModel.OpenRefProductsCommand, has a fixed width and cannot take focus.
			this.CenterSlipGrid.Columns[columnCnt2].Name = "btn_product_cd";
			this.CenterSlipGrid.Columns[columnCnt2].Width = 20.0;
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemProductCdFlag;
			buttonCellType = SlipTool.GetButtonCellType(viewModel.OpenRefProductsCommand, this.CenterSlipGrid, "▼");
			this.CenterSlipGrid.Columns[columnCnt2].CellType = buttonCellType;
			// The header cell is left blank because the button column has no field to label.
			this.CenterSlipGrid.ColumnHeader[0, columnCnt2].Value = "";
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "m_product_id"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["m_product_id"];
			// A width of 0 keeps m_product_id bound in the grid while leaving it unseen, and the
			// column can neither take focus nor be resized open by the user.
			this.CenterSlipGrid.Columns[columnCnt2].Width = 0.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "m_product_id";
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(0, true, false);
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			// Counts the fixed leading columns, indices 0 through 5, so the value is 6 on both
			// layout paths.
			this._leftColCount = columnCnt2 + 1;
			// Pattern path: reads column_name_k, colspan_k and width_k through reflection for k
			// from 1 to 11. The pattern's type must declare all three properties for each k
			// reached, because GetProperty returns null for an unknown name and GetValue on that
			// null throws.
			if (columnSetting != null)
			{
				for (int k = 1; k <= 11; k++)
				{
					var columnName = columnSetting.GetType().GetProperty("column_name_" + k).GetValue(columnSetting);
					// The first null or empty name ends the layout, so names after a gap are never
					// read, and an empty column_name_1 leaves the middle run with no columns.
					if (columnName == null || string.IsNullOrEmpty((string)columnName))
					{
						break;
					}
					// Each layout column takes the index after the previous column, which may be a
					// button column inserted for a colspan of 2.
					columnCnt2++;
					this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
					{
						Property = columnName.ToString()
					};
					this.CenterSlipGrid.Columns[columnCnt2].Name = columnName.ToString();
					this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList[columnName.ToString()];
					// Only layout columns get the HeaderTemplate tooltip template on their header
					// cell.
					this.CenterSlipGrid.ColumnHeader[0, columnCnt2].CellTipContentTemplate = (this.Resources["HeaderTemplate"] as DataTemplate);
					this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
					var colspan = columnSetting.GetType().GetProperty("colspan_" + k).GetValue(columnSetting);
					// Adds the colspan value, or 1 when colspan is null. For layout colspans of 1,
					// 2 and 1, the count reaches 4, matching the four grid columns created.
					// int.Parse throws on colspan text that is not a number.
					this._centerColCount += colspan == null ? 1 : int.Parse(colspan.ToString());
					int width = 0;
					// width_k must be non-null because ToString is called on it, and text that
					// int.TryParse rejects leaves width at 0.
					int.TryParse(columnSetting.GetType().GetProperty("width_" + k).GetValue(columnSetting).ToString(), out width);
					// For a colspan of 2, the configured width covers both the text column and the
					// 20-wide button added below, so the text column gives up 20. For example,
					// width 150 becomes 130, and 130 + 20 keeps the pair at 150.
					if (colspan != null && "2".Equals(colspan.ToString()))
					{
						width -= 20;
					}
					this.CenterSlipGrid.Columns[columnCnt2].Width = (double)width;
					// Each layout name must also be a key in Const.ProjectSlipItemLengh, whose
					// Item1 is the length limit passed to the text cell types.
					int maxLength = Const.ProjectSlipItemLengh[columnName.ToString()].Item1;
					// Names not listed in the switch keep the cell type the grid column already
					// had and receive only the shared settings after the switch.
					object columnKey = columnName;
					if (columnKey != null)
					{
						string columnKeyText;
						if ((columnKeyText = columnKey as string) != null)
						{
							switch (columnKeyText)
							{
							// Plain text names share one setup. The following text cases repeat it
							// and add a visibility flag from the view model.
							case "product_cd":
							case "unit_name":
							case "product_name":
								this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(maxLength, false, false);
								this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Left);
								this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Top);
								this.CenterSlipGrid.Columns[columnCnt2].Padding = new Thickness?(new Thickness(1.0, 4.0, 0.0, 0.0));
								break;
							case "maker_name":
								this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(maxLength, false, false);
								this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Left);
								this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Top);
								this.CenterSlipGrid.Columns[columnCnt2].Padding = new Thickness?(new Thickness(1.0, 4.0, 0.0, 0.0));
								this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemMakerNameFlag;
								break;
							case "standard":
								this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(maxLength, false, false);
								this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Left);
								this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Top);
								this.CenterSlipGrid.Columns[columnCnt2].Padding = new Thickness?(new Thickness(1.0, 4.0, 0.0, 0.0));
								this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemStandardFlag;
								break;
							case "event_place":
								this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(maxLength, false, false);
								this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Left);
								this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Top);
								this.CenterSlipGrid.Columns[columnCnt2].Padding = new Thickness?(new Thickness(1.0, 4.0, 0.0, 0.0));
								this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemEventPlaceFlag;
								break;
							case "place":
								this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(maxLength, false, false);
								this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Left);
								this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Top);
								this.CenterSlipGrid.Columns[columnCnt2].Padding = new Thickness?(new Thickness(1.0, 4.0, 0.0, 0.0));
								this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemPlaceFlag;
								break;
							case "remark":
								this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(maxLength, false, false);
								this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Left);
								this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Top);
								this.CenterSlipGrid.Columns[columnCnt2].Padding = new Thickness?(new Thickness(1.0, 4.0, 0.0, 0.0));
								this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemRemarkFlag;
								break;
							// quantity accepts 0 to 99999 and uses the same NumberFieldSet pattern
							// as the default layout's quantity.
							case "quantity":
								this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetNumberCellType(new decimal?((decimal)maxQuantity), new decimal?(default(decimal)), new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"), false);
								this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Right);
								break;
							// price and amount accept -999999999 to 999999999 with the same
							// pattern as the default layout.
							case "price":
							case "amount":
								this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetNumberCellType(new decimal?((decimal)maxAmount), new decimal?((decimal)minAmount), new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
								this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Right);
								break;
							}
						}
					}
					// These settings apply to every layout column, whatever the switch chose, so
					// the numeric columns also end up top-aligned with a top padding of 4.
					this.CenterSlipGrid.Columns[columnCnt2].FontFamily = new FontFamily("MS Mincho");
					this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Top);
					this.CenterSlipGrid.Columns[columnCnt2].Padding = new Thickness?(new Thickness(1.0, 4.0, 0.0, 0.0));
					this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
					this._columnPosition[this.CenterSlipGrid.Columns[columnCnt2].Name] = columnCnt2;
					// A colspan of 2 adds a lookup button column right after the text column. The
					// text column's header then spans both, so the pair reads as one headed
					// column.
					if (colspan != null && "2".Equals(colspan.ToString()))
					{
						columnCnt2++;
						// Inserts one column at the new index, moving every later column one place
						// to the right so the next layout column and the trailing run start after
						// the button.
						this.CenterSlipGrid.Columns.Insert(columnCnt2, 1);
						// unit_name gets viewModel.OpenRefSystemNamesCommand and any other name
						// gets OpenRefProductsCommand. Equals compares by value because columnName
						// holds the name string.
						buttonCellType = SlipTool.GetButtonCellType("unit_name".Equals(columnName) ? viewModel.OpenRefSystemNamesCommand : viewModel.OpenRefProductsCommand, this.CenterSlipGrid, "▼");
						this.CenterSlipGrid.Columns[columnCnt2].CellType = buttonCellType;
						this.CenterSlipGrid.Columns[columnCnt2].Name = "btn_" + columnName.ToString();
						this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
						this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Center);
						this.CenterSlipGrid.Columns[columnCnt2].BorderLeft = null;
						this.CenterSlipGrid.Columns[columnCnt2].Width = 20.0;
						this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
						this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
						this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
						// Unlike the indexer above, Add throws ArgumentException on an existing
						// key. btn_<name> must therefore not already be mapped, and
						// btn_product_cd, for one, already is from the fixed columns.
						this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
						// The span goes on columnCnt2 - 1, the text column just configured,
						// because columnCnt2 now indexes the button.
						this.CenterSlipGrid.ColumnHeader[0, columnCnt2 - 1].ColumnSpan = 2;
					}
				}
			}
			else
			{
				// Default path when there is no pattern: seven middle columns from product_name to
				// remark with set widths, placed from index 6 to index 12.
				columnCnt2++;
				this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
				{
					Property = "product_name"
				};
				this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["product_name"];
				this.CenterSlipGrid.Columns[columnCnt2].Width = 250.0;
				this.CenterSlipGrid.Columns[columnCnt2].Name = "product_name";
				this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
				this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
				int item = Const.ProjectSlipItemLengh["product_name"].Item1;
				this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(item, false, false);
				columnCnt2++;
				this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
				{
					Property = "standard"
				};
				this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["standard"];
				this.CenterSlipGrid.Columns[columnCnt2].Width = 150.0;
				this.CenterSlipGrid.Columns[columnCnt2].Name = "standard";
				this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
				this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
				item = Const.ProjectSlipItemLengh["standard"].Item1;
				this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(item, false, false);
				columnCnt2++;
				this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
				{
					Property = "quantity"
				};
				this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["quantity"];
				this.CenterSlipGrid.Columns[columnCnt2].Width = 80.0;
				this.CenterSlipGrid.Columns[columnCnt2].Name = "quantity";
				this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
				this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
				item = Const.ProjectSlipItemLengh["quantity"].Item1;
				// Same limits as the layout quantity, 0 to 99999.
				this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetNumberCellType(new decimal?((decimal)maxQuantity), new decimal?(default(decimal)), new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,##0.##,,,-,"), false);
				columnCnt2++;
				this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
				{
					Property = "unit_name"
				};
				this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["unit_name"];
				this.CenterSlipGrid.Columns[columnCnt2].Width = 80.0;
				this.CenterSlipGrid.Columns[columnCnt2].Name = "unit_name";
				this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
				this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
				item = Const.ProjectSlipItemLengh["unit_name"].Item1;
				this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(item, false, false);
				columnCnt2++;
				this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
				{
					Property = "price"
				};
				this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["price"];
				this.CenterSlipGrid.Columns[columnCnt2].Width = 80.0;
				this.CenterSlipGrid.Columns[columnCnt2].Name = "price";
				this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
				this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
				hankakuRightNumberCellType = SlipTool.GetNumberCellType(new decimal?((decimal)maxAmount), new decimal?((decimal)minAmount), new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
				this.CenterSlipGrid.Columns[columnCnt2].CellType = hankakuRightNumberCellType;
				columnCnt2++;
				this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
				{
					Property = "amount"
				};
				this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["amount"];
				this.CenterSlipGrid.Columns[columnCnt2].Width = 120.0;
				this.CenterSlipGrid.Columns[columnCnt2].Name = "amount";
				this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
				this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
				hankakuRightNumberCellType = SlipTool.GetNumberCellType(new decimal?((decimal)maxAmount), new decimal?((decimal)minAmount), new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,##0,,,-,"), false);
				this.CenterSlipGrid.Columns[columnCnt2].CellType = hankakuRightNumberCellType;
				columnCnt2++;
				this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
				{
					Property = "remark"
				};
				this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["remark"];
				this.CenterSlipGrid.Columns[columnCnt2].Width = 109.0;
				this.CenterSlipGrid.Columns[columnCnt2].Name = "remark";
				this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
				this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
				item = Const.ProjectSlipItemLengh["remark"].Item1;
				this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(item, false, false);
			}
			// The trailing run follows the middle run, so its indices vary with the layout. With
			// the default layout, m_variety_id lands at index 13.
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "m_variety_id"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["m_variety_id"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 0.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "m_variety_id";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(0, true, false);
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "retail_price_unit_price"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["retail_price_unit_price"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 60.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "retail_price_unit_price";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			// retail_price_unit_price and rate both follow IsSlipItemRetailPriceUnitPriceFlag and
			// show or hide as a pair.
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetNumberCellType(new decimal?((decimal)maxAmount), new decimal?((decimal)minAmount), new GrapeCity.Windows.SpreadGrid.Editors.NumberFieldSet("###,###,###,###,,,-,"), false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "rate"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["rate"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 60.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "rate";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemRetailPriceUnitPriceFlag;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			// The visible rate column uses GetNumberCellTypeForRate(false), while the hidden flag
			// column at the next index uses GetNumberCellTypeForRate(true).
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetNumberCellTypeForRate(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "purchase_social_insurance_charge_rate_flag"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["purchase_social_insurance_charge_rate_flag"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 20.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "purchase_social_insurance_charge_rate_flag";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetNumberCellTypeForRate(true);
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			// The rate flag column stays hidden, cannot take focus and cannot be resized, so it
			// only carries its bound value.
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = false;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "purchase_social_insurance_charge_rate"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["purchase_social_insurance_charge_rate"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 100.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "purchase_social_insurance_charge_rate";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			// Shown only while viewModel.IsInsuranceChargeRate is true.
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsInsuranceChargeRate;
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetNumberCellTypeForRate(false);
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "m_variety_name"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["m_variety_name"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 60.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "m_variety_name";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			// The variety name and its button at the next index both follow IsSlipItemVarietyFlag.
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemVarietyFlag;
			text = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["m_variety_name"].Item1, true, false);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = text;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "btn_m_variety_name";
			this.CenterSlipGrid.Columns[columnCnt2].Width = 20.0;
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsSlipItemVarietyFlag;
			// The variety button runs viewModel.OpenRefVarietyCommand.
			buttonCellType = SlipTool.GetButtonCellType(viewModel.OpenRefVarietyCommand, this.CenterSlipGrid, "▼");
			this.CenterSlipGrid.Columns[columnCnt2].CellType = buttonCellType;
			this.CenterSlipGrid.ColumnHeader[0, columnCnt2].Value = "";
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "cost_input_parent_row"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["cost_input_parent_row"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 60.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "cost_input_parent_row";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			// cost_input_parent_row accepts values from 0 to 999999999 and passes null for the
			// NumberFieldSet.
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetNumberCellType(new decimal?((decimal)maxAmount), new decimal?(default(decimal)), null, false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "purchase_supplier_id"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["purchase_supplier_id"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 110.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "purchase_supplier_id";
			// purchase_supplier_id is hidden and unfocusable, while the visible supplier code,
			// button and name columns follow it.
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(0, true, false);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = false;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "purchase_supplier_cd"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["purchase_supplier_cd"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 90.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "purchase_supplier_cd";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = true;
			text = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["purchase_supplier_cd"].Item1, true, false);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = text;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			// The supplier button sits between the code and name columns, runs
			// OpenRefSupplierCommand and, like both neighbors, is set visible.
			this.CenterSlipGrid.Columns[columnCnt2].Name = "btn_purchase_supplier_name";
			this.CenterSlipGrid.Columns[columnCnt2].Width = 20.0;
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].VerticalAlignment = new CellVerticalAlignment?(CellVerticalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = true;
			buttonCellType = SlipTool.GetButtonCellType(viewModel.OpenRefSupplierCommand, this.CenterSlipGrid, "▼");
			this.CenterSlipGrid.Columns[columnCnt2].CellType = buttonCellType;
			this.CenterSlipGrid.ColumnHeader[0, columnCnt2].Value = "";
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "purchase_supplier_name"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["purchase_supplier_name"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 100.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "purchase_supplier_name";
			// The supplier name has a tab index but is marked not focusable.
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = true;
			text = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh["purchase_supplier_name"].Item1, true, false);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = text;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "order_flag"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["order_flag"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 40.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "order_flag";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			// order_flag, handover_flag, order_time and order_login_user_name all follow
			// viewModel.IsCostOrder.
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsCostOrder;
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetCheckBoxCellType();
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "handover_flag"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["handover_flag"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 40.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "handover_flag";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsCostOrder;
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetCheckBoxCellType();
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "order_time"
			};
			// order_time gets no cell type and no TabIndex here, so it keeps whatever the grid
			// column already had.
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["order_time"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 120.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "order_time";
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsCostOrder;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "order_login_user_name"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["order_login_user_name"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 60.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "order_login_user_name";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = viewModel.IsCostOrder;
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "display_flag"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["display_flag"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 40.0;
			// display_flag is the only check box column in the trailing run without a visibility
			// setting.
			this.CenterSlipGrid.Columns[columnCnt2].Name = "display_flag";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = columnCnt2;
			this.CenterSlipGrid.Columns[columnCnt2].HorizontalAlignment = new CellHorizontalAlignment?(CellHorizontalAlignment.Center);
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetCheckBoxCellType();
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(true);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "variety_type"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["variety_type"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 0.0;
			// variety_type and calculation_setting are zero-width, hidden and unfocusable, and
			// they keep these row values bound in the grid.
			this.CenterSlipGrid.Columns[columnCnt2].Name = "variety_type";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = false;
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(0, true, false);
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			columnCnt2++;
			this.CenterSlipGrid.Columns[columnCnt2].DataField = new PropertyDataField
			{
				Property = "calculation_setting"
			};
			this.CenterSlipGrid.Columns[columnCnt2].Header = Const.ProjectSlipItemList["calculation_setting"];
			this.CenterSlipGrid.Columns[columnCnt2].Width = 0.0;
			this.CenterSlipGrid.Columns[columnCnt2].Name = "calculation_setting";
			this.CenterSlipGrid.Columns[columnCnt2].TabIndex = -1;
			this.CenterSlipGrid.Columns[columnCnt2].Focusable = new bool?(false);
			this.CenterSlipGrid.Columns[columnCnt2].IsVisible = false;
			this.CenterSlipGrid.Columns[columnCnt2].CellType = SlipTool.GetTextCellType(0, true, false);
			this.CenterSlipGrid.Columns[columnCnt2].CanUserResize = new bool?(false);
			this._columnPosition.Add(this.CenterSlipGrid.Columns[columnCnt2].Name, columnCnt2);
			// ColumnCount is set last to the final index plus one. With the default layout, the
			// trailing run ends at calculation_setting, index 31, so the grid has 32 columns.
			this.CenterSlipGrid.ColumnCount = columnCnt2 + 1;

			// The view model gets the name-to-index map, the leading and middle column counts, and
			// the grid itself.
			viewModel.ColumnPosition = this._columnPosition;
			viewModel.CenterColCount = this._centerColCount;
			viewModel.LeftColCount = this._leftColCount;
			viewModel.CenterSlipGrid = this.CenterSlipGrid;
		}

		/// <summary>
		/// Collapsing shrinks the expander row to 30, returning space to the grid, and the
		/// recalculation right after makes the grid height follow the new row height.
		/// </summary>
		private void Expander_Collapsed(object sender, RoutedEventArgs e)
		{
			this.ExpanderHeight.Height = new GridLength(30.0);
			this.setCenterSlipGridScrollSizeChanged();
		}

		/// <summary>
		/// Expanded, the expander row is 160, taking 130 more from the grid than when collapsed.
		/// </summary>
		private void Expander_Expanded(object sender, RoutedEventArgs e)
		{
			this.ExpanderHeight.Height = new GridLength(160.0);
			this.setCenterSlipGridScrollSizeChanged();
		}

		/// <summary>
		/// Collapsed, the header row is 30.
		/// </summary>
		private void Header_Collapsed(object sender, RoutedEventArgs e)
		{
			this.HeaderHeight.Height = new GridLength(30.0);
			this.setCenterSlipGridScrollSizeChanged();
		}

		/// <summary>
		/// Expanded, the header row is 310, taking 280 more from the grid than when collapsed.
		/// </summary>
		private void Header_Expanded(object sender, RoutedEventArgs e)
		{
			this.HeaderHeight.Height = new GridLength(310.0);
			this.setCenterSlipGridScrollSizeChanged();
		}

		/// <summary>
		/// Requires sender to be a Grid templated inside a ContentPresenter that is itself
		/// templated into a ToolTip. Any other element tree makes a cast yield null, and the next
		/// line then throws.
		/// </summary>
		private void Border_Loaded(object sender, RoutedEventArgs e)
		{
			ToolTip tooltip = ((sender as Grid).TemplatedParent as ContentPresenter).TemplatedParent as ToolTip;
			// Centers the tooltip on its target, then shifts it 40 to the right and 25 up.
			tooltip.Placement = PlacementMode.Center;
			tooltip.HorizontalOffset = 40.0;
			tooltip.VerticalOffset = -25.0;
			// A thread-pool task waits 10 seconds and then closes the tooltip. The close goes
			// through the dispatcher because a WPF element may only be changed on the thread that
			// owns it.
			Task.Run(delegate()
			{
                try
				{
					// Holds a pool thread for the full 10 seconds. Each load starts its own wait,
					// so a tooltip loaded twice gets two close requests.
					Thread.Sleep(10000);
					Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
					{
                        tooltip.IsOpen = false;
                    }), new object[0]);
				}
				catch
				{
				}
            });
		}

		/// <summary>
		/// Resizes the grid whenever its hosting ScrollViewer changes size, taking the width from
		/// the sender's ActualWidth.
		/// </summary>
		private void CenterSlipGridScroll_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ScrollViewer scrollViewer = (ScrollViewer)sender;
			this.CenterSlipGrid.Width = scrollViewer.ActualWidth;
			// Height left for the grid: the control's height minus 70, minus the current expander
			// and header row heights, minus 34. At 800 with both rows expanded (160 and 310), this
			// gives 800 - 70 - 160 - 310 - 34 = 226, and with both rows collapsed (30 and 30) it
			// gives 636. Both row heights are truncated to int first.
			double num = this.UserControlGrid.ActualHeight - 70.0 - (double)((int)this.ExpanderHeight.Height.Value) - (double)((int)this.HeaderHeight.Height.Value) - 34.0;
			// A control shorter than the fixed parts gives a negative result, such as -74 for 500
			// with both rows expanded. WPF rejects a negative Height, so the value is clamped to
			// 0.
			if (num < 0.0)
			{
				num = 0.0;
			}
			this.CenterSlipGrid.Height = num;
			// SlipHeightGrid takes the same height, so the two stay equal.
			this.SlipHeightGrid.Height = this.CenterSlipGrid.Height;
		}

		/// <summary>
		/// Uses the same sizing as CenterSlipGridScroll_SizeChanged but reads the width from
		/// CenterSlipGridScroll directly, so the expander handlers can call it without a sender.
		/// </summary>
		private void setCenterSlipGridScrollSizeChanged()
		{
			// Returns while CenterSlipGridScroll is still null, so a call made before that named
			// element is assigned does nothing instead of throwing.
			if (this.CenterSlipGridScroll == null)
			{
				return;
			}
			this.CenterSlipGrid.Width = this.CenterSlipGridScroll.ActualWidth;
			double num = this.UserControlGrid.ActualHeight - 70.0 - (double)((int)this.ExpanderHeight.Height.Value) - (double)((int)this.HeaderHeight.Height.Value) - 34.0;
			if (num < 0.0)
			{
				num = 0.0;
			}
			this.CenterSlipGrid.Height = num;
			this.SlipHeightGrid.Height = this.CenterSlipGrid.Height;
		}

		/// <summary>
		/// Reapplies the same sizing whenever the whole control resizes, since the available height
		/// depends on UserControlGrid's ActualHeight.
		/// </summary>
		private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (this.CenterSlipGridScroll == null)
			{
				return;
			}
			this.CenterSlipGrid.Width = this.CenterSlipGridScroll.ActualWidth;
			double num = this.UserControlGrid.ActualHeight - 70.0 - (double)((int)this.ExpanderHeight.Height.Value) - (double)((int)this.HeaderHeight.Height.Value) - 34.0;
			if (num < 0.0)
			{
				num = 0.0;
			}
			this.CenterSlipGrid.Height = num;
			this.SlipHeightGrid.Height = this.CenterSlipGrid.Height;
		}

		/// <summary>
		/// Sum of the layout colspans, added to only on the pattern path.
		/// </summary>
		private int _centerColCount;

		/// <summary>
		/// Maps each column Name to its grid index, filled once in InitializedCenterSlipGrid. Fixed
		/// names are added with Add and layout names are set through the indexer.
		/// </summary>
		private Dictionary<string, int> _columnPosition = new Dictionary<string, int>();

		/// <summary>
		/// Number of fixed leading columns, set to 6 by InitializedCenterSlipGrid.
		/// </summary>
		private int _leftColCount;
	}
}

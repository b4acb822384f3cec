/*
 * Reconfigures one detail row of CenterSlipGrid when its name type is chosen or loaded. For each
 * column it decides whether the cell is a text, number or combo cell, whether it is read-only, and
 * whether its value is cleared or given a default. The method walks every column name in
 * ColumnPosition. It branches first on the name type key, with separate edit-time handling for 5
 * and for 1, 15, 4, 6 and 3, and then on the cell type each cell inherits. After an edit of a
 * non-heading row, row amounts and the slip total are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PeldeRel.Common;
using PeldeRel.Enums;
using static PeldeRel.Enums.ProjectSlipEnum;
using PeldeRel.Models;
using PeldeRel.Tools;

using GrapeCity.Windows.SpreadGrid;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// nameTypeKey selects the layout, row is the grid row index, and onLoad marks a call made
        /// while filling the grid from saved data. With onLoad true, the edit-time cases are
        /// bypassed and existing text is kept. Negative keys behave like 0 in most branches,
        /// because they are tested with "0 &gt;= nameTypeKey", but they still reach the
        /// value-clearing step for number cells.
        /// </summary>
        public void ChangeNameType(int nameTypeKey, int row, bool onLoad = false)
        {
            // A null heading_flag counts as false, so only rows explicitly flagged as headings are
            // left untouched.
            var slipData = (bool?)CenterSlipGrid[row, ColumnPosition["heading_flag"]].Value ?? false;

            // Heading rows keep their cells as they are and also skip the recalculation at the
            // end, because both blocks test the same flag.
            if (!slipData)
            {
                // Each entry pairs a column name (Key) with its grid column index (Value); every
                // cell access below uses that index on the same row.
                foreach (var item in ColumnPosition)
                {
                    // The name_type column is the one whose change triggers this call, so it is
                    // never reset or retyped here.
                    if (item.Key.Equals("name_type"))
                        continue;

                    // The case guards use "when !onLoad". When loading, keys 5, 1, 15, 4, 6 and 3
                    // fall through to default, which rebuilds the cells without wiping stored
                    // values. For example, ChangeNameType(3, r) takes the second case, while
                    // ChangeNameType(3, r, true) takes default.
                    switch (nameTypeKey)
                    {
                        // Key 5 turns the row into a free-text line. Only the place, event place,
                        // remark and product name columns stay as fresh empty text cells. Every
                        // other typed cell is emptied and locked, or reset, depending on its kind.
                        case 5 when !onLoad:
                        {
                            // These four columns are handled before the type checks below.
                            // Whatever cell type they inherited, they become empty text cells
                            // sized from the length table. That means each of them must have an
                            // entry in Const.ProjectSlipItemLengh.
                            if ("event_place".Equals(item.Key)
                                || "place".Equals(item.Key)
                                || "remark".Equals(item.Key)
                                || "product_name".Equals(item.Key))
                            {
                                if (item.Key.Equals("m_tax_id") || item.Key.Equals("name_type"))
                                {
                                    continue;
                                }

                                // The first tuple item of the length table entry is passed as the
                                // text length to the SlipTool factory.
                                var cellType = SlipTool.GetTextCellType(
                                    Const.ProjectSlipItemLengh[item.Key].Item1, 
                                    false, 
                                    false);

                                CenterSlipGrid[row, item.Value].Text = string.Empty;
                                CenterSlipGrid[row, item.Value].CellType = cellType;
                                // Top alignment and a 4-unit top padding match the styling the
                                // default branch gives the same columns, so free-text lines look
                                // like normal lines.
                                CenterSlipGrid[row, item.Value].VerticalAlignment = CellVerticalAlignment.Top;
                                CenterSlipGrid[row, item.Value].Padding = new Thickness(1, 4, 0, 0);
                                CenterSlipGrid[row, item.Value].CellType = cellType;

                                continue;
                            }

                            // The test uses InheritedCellType, the type the cell currently
                            // resolves to, which may come from the column rather than the cell
                            // itself. The branches below then set a cell-level CellType to
                            // override it.
                            if (CenterSlipGrid[row, item.Value].InheritedCellType is ComboBoxCellType)
                            {
                                ComboBoxCellType comboBoxCellType;

                                // The tax column is set to -1 and its combo is stripped of items
                                // and made unselectable. This leaves a free-text line with no tax
                                // choice.
                                if (item.Key.Equals("m_tax_id"))
                                {
                                    CenterSlipGrid[row, item.Value].Value = -1;
                                    comboBoxCellType = (ComboBoxCellType)CenterSlipGrid[row, item.Value].InheritedCellType;
                                    comboBoxCellType.ItemsSource = null;
                                    comboBoxCellType.IsSelectable = false;
                                    comboBoxCellType.IsReadOnly = true;
                                    comboBoxCellType.AutoSelect = false;
                                    comboBoxCellType.DropDownButtonVisibility = CellButtonVisibility.Never;
                                }
                                else
                                {
                                    // Other combo columns get a bare ComboBoxCellType with no
                                    // items source, and any selected value is removed.
                                    comboBoxCellType = new ComboBoxCellType();
                                    if (CenterSlipGrid[row, item.Value].Value != null)
                                    {
                                        CenterSlipGrid[row, item.Value].Value = null;
                                    }
                                }

                                CenterSlipGrid[row, item.Value].CellType = comboBoxCellType;
                                continue;
                            }

                            // Text columns absent from the length table are skipped and keep their
                            // current text and type.
                            if (CenterSlipGrid[row, item.Value].InheritedCellType is TextCellType)
                            {
                                if (!Const.ProjectSlipItemLengh.ContainsKey(item.Key))
                                    continue;

                                var textCellType = SlipTool.GetTextCellType(
                                    Const.ProjectSlipItemLengh[item.Key].Item1, 
                                    false, 
                                    false);

                                // Columns reaching this point are not among the four editable
                                // ones, so they are emptied and locked.
                                textCellType.IsReadOnly = true;

                                CenterSlipGrid[row, item.Value].Text = string.Empty;
                                CenterSlipGrid[row, item.Value].CellType = textCellType;

                                continue;
                            }

                            // Cells that are neither combo, text nor number cells are left as they
                            // are.
                            if (!(CenterSlipGrid[row, item.Value].InheritedCellType is NumberCellType))
                            {
                                continue;
                            }

                            // Number cells get a fresh read-only cell type with its drop-down
                            // disabled, and any number they held is removed.
                            var numberCellType = SlipTool.GetNumberCellType(null, null, null, true);
                            numberCellType.IsReadOnly = true;
                            numberCellType.AllowDropDownOpen = false;
                            CenterSlipGrid[row, item.Value].CellType = numberCellType;

                            if (CenterSlipGrid[row, item.Value].Value != null)
                            {
                                CenterSlipGrid[row, item.Value].Value = null;
                            }

                            // This break only leaves the switch; the foreach moves on to the next
                            // column.
                            break;
                        }
                        // Keys 1, 15, 4, 6 and 3 mark category lines that carry a fixed label
                        // instead of a product. Key 3 is the one that keeps a tax rate and an
                        // editable amount.
                        case 1 when !onLoad:
                        case 15 when !onLoad:
                        case 4 when !onLoad:
                        case 6 when !onLoad:
                        case 3 when !onLoad:
                            // product_name is matched by name first, so it only has its text
                            // replaced and never goes through the type-based resets below.
                            switch (item.Key)
                            {
                                case "product_name":
                                {
                                    // The label is the display name of the ItemCategory enum
                                    // member whose numeric value equals the key, wrapped in 【】.
                                    // For key 4 this is "【" plus the display name of
                                    // (ItemCategory)4 plus "】".
                                    var value = "【" + EnumDisplayName.GetName((ItemCategory)nameTypeKey) + "】";
                                    CenterSlipGrid[row, item.Value].Text = value;
                                    break;
                                }
                                default:
                                {
                                    // For combo cells, only the tax column keeps real choices, and
                                    // only when the key is 3. Every other combo loses its value.
                                    if (CenterSlipGrid[row, item.Value].InheritedCellType is ComboBoxCellType)
                                    {
                                        ComboBoxCellType comboBoxCellType;
                                        if (item.Key.Equals("m_tax_id"))
                                        {
                                            // Key 3 gets a combo listing TaxList by display_name
                                            // with id as the value. The row is preset to a tax
                                            // whose display name contains "10%".
                                            if (3 == nameTypeKey)
                                            {
                                                comboBoxCellType = SlipTool.GetComboBoxCellType(
                                                    "display_name", "id", TaxList, false);
                                                // If no entry matches "10%", the first TaxList entry
                                                // is used instead. TaxList.First() requires the list
                                                // to hold at least one entry at this point.
                                                var tax = TaxList.Where(x => x.display_name.Contains("10%")).FirstOrDefault();
                                                if (tax != null)
                                                {
                                                    CenterSlipGrid[row, _columnPosition["m_tax_id"]].Value = tax.id;
                                                }
                                                else
                                                {
                                                    CenterSlipGrid[row, _columnPosition["m_tax_id"]].Value = TaxList.First().id;
                                                }
                                            }
                                            else
                                            {
                                                // Keys 1, 15, 4 and 6 carry no tax. The value is set
                                                // to -1 and the inherited combo object itself is
                                                // emptied and locked before being assigned to the
                                                // cell.
                                                CenterSlipGrid[row, item.Value].Value = -1;
                                                comboBoxCellType = (ComboBoxCellType) CenterSlipGrid[row, item.Value]
                                                    .InheritedCellType;
                                                comboBoxCellType.ItemsSource = null;
                                                comboBoxCellType.IsSelectable = false;
                                                comboBoxCellType.IsReadOnly = true;
                                                comboBoxCellType.AutoSelect = false;
                                                comboBoxCellType.DropDownButtonVisibility = CellButtonVisibility.Never;
                                            }
                                        }
                                        else
                                        {
                                            // A non-tax combo becomes an empty combo with its
                                            // drop-down button hidden, and its value is set to
                                            // null.
                                            comboBoxCellType = new ComboBoxCellType();
                                            comboBoxCellType.DropDownButtonVisibility = CellButtonVisibility.Never;
                                            CenterSlipGrid[row, item.Value].Value = null;
                                        }

                                        CenterSlipGrid[row, item.Value].CellType = comboBoxCellType;
                                        continue;
                                    }

                                    // Text columns with a length-table entry are emptied and made
                                    // read-only; columns without an entry keep their current type
                                    // and text.
                                    if (CenterSlipGrid[row, item.Value].InheritedCellType is TextCellType textCellType)
                                    {
                                        if (!Const.ProjectSlipItemLengh.ContainsKey(item.Key))
                                            continue;

                                        textCellType = SlipTool.GetTextCellType(
                                            Const.ProjectSlipItemLengh[item.Key].Item1, 
                                            false, 
                                            false);

                                        textCellType.IsReadOnly = true;

                                        CenterSlipGrid[row, item.Value].Text = string.Empty;
                                        CenterSlipGrid[row, item.Value].CellType = textCellType;

                                        continue;
                                    }

                                    // The pattern variable holds the inherited number cell type.
                                    // Unless it is replaced below, the AllowDropDownOpen change at
                                    // the end of this block is made on that inherited object.
                                    if (CenterSlipGrid[row, item.Value].InheritedCellType is NumberCellType numberCellType)
                                    {
                                        // amount keeps the type it already resolves to, now set on
                                        // the cell itself, and its value is not touched.
                                        if ("amount".Equals(item.Key))
                                        {
                                            CenterSlipGrid[row, item.Value].CellType = numberCellType;
                                        }
                                        else if (item.Key.Equals("tax_rate"))
                                        {
                                            // tax_rate gets a fresh read-only number type, with
                                            // its digit settings applied by setNumberCellDigit.
                                            numberCellType = SlipTool.GetNumberCellType(null, null, null, true);
                                            numberCellType.IsReadOnly = true;
                                            setNumberCellDigit(item.Key, ref numberCellType);
                                            CenterSlipGrid[row, item.Value].CellType = numberCellType;

                                            // Key 3 keeps the tax rate already in the cell; the
                                            // other category keys clear it.
                                            if (3 != nameTypeKey)
                                            {
                                                if (CenterSlipGrid[row, item.Value].Value != null)
                                                {
                                                    CenterSlipGrid[row, item.Value].Value = null;
                                                }
                                            }
                                        }

                                        // The drop-down is only allowed on cells that are
                                        // editable, so locked numbers cannot be changed through
                                        // it.
                                        numberCellType.AllowDropDownOpen = !numberCellType.IsReadOnly;
                                        continue;
                                    }

                                    // Cells that are neither combo, text nor number cells reach
                                    // this break and are left as they are.
                                    break;
                                }
                            }

                            break;
                        // This branch serves ordinary item keys (0 and other values without a
                        // case) and every key during a load. It rebuilds each cell, so after a
                        // change back to 0 the text and number columns become editable again.
                        default:
                        {
                            // The bare combo created here is used for any combo column that
                            // matches none of the names or keys below.
                            if (CenterSlipGrid[row, item.Value].InheritedCellType is ComboBoxCellType)
                            {
                                var comboBoxCellType = new ComboBoxCellType();
                                // The tax column always gets the TaxList choices here. What
                                // follows only decides its value and whether it can be changed.
                                if (item.Key.Equals("m_tax_id"))
                                {
                                    comboBoxCellType = SlipTool.GetComboBoxCellType(
                                        "display_name", "id", TaxList, false);

                                    // Key 3 keeps the tax already stored. Positive keys other than
                                    // 3 get -1 and a locked combo with no button. For key 0, the
                                    // value is only forced to 0 when loading a tax-exempt slip
                                    // (IsTaxExempt); otherwise the stored tax stays.
                                    if (3 != nameTypeKey)
                                    {
                                        if (0 < nameTypeKey)
                                        {
                                            CenterSlipGrid[row, item.Value].Value = -1;
                                            comboBoxCellType.IsSelectable = false;
                                            comboBoxCellType.IsReadOnly = true;
                                            comboBoxCellType.DropDownButtonVisibility = CellButtonVisibility.Never;
                                        }
                                        else if (nameTypeKey == 0)
                                        {
                                            if (onLoad && IsTaxExempt)
                                            {
                                                CenterSlipGrid[row, item.Value].Value = 0;
                                            }
                                        }
                                    }
                                }
                                else if (item.Key.Equals("tab_id"))
                                {
                                    // tab_id is filled from tabList, with each entry's Value shown
                                    // and its Key stored, and its drop-down button appears only
                                    // while the cell has focus.
                                    comboBoxCellType = SlipTool.GetComboBoxCellType(
                                        "Value", "Key", tabList, false);

                                    comboBoxCellType.DropDownButtonVisibility = CellButtonVisibility.OnFocus;
                                }
                                else if (1 == nameTypeKey ||
                                         15 == nameTypeKey ||
                                         4 == nameTypeKey ||
                                         6 == nameTypeKey ||
                                         3 == nameTypeKey)
                                {
                                    // Category keys reaching this branch during a load get a combo
                                    // without a drop-down button, like the edit-time category
                                    // case.
                                    comboBoxCellType.DropDownButtonVisibility = CellButtonVisibility.Never;
                                }

                                // This assignment is final only for m_tax_id and tab_id. Any other
                                // combo column is replaced by a text cell just below.
                                CenterSlipGrid[row, item.Value].CellType = comboBoxCellType;

                                // The key is read with the indexer rather than ContainsKey, so
                                // every combo column other than these three must have a
                                // length-table entry.
                                if (!item.Key.Equals("m_tax_id") &&
                                    !item.Key.Equals("name_type") &&
                                    !item.Key.Equals("tab_id"))
                                {
                                    var textCellType = SlipTool.GetTextCellType(
                                        Const.ProjectSlipItemLengh[item.Key].Item1, 
                                        false, 
                                        false);

                                    CenterSlipGrid[row, item.Value].Text = string.Empty;
                                    CenterSlipGrid[row, item.Value].CellType = textCellType;
                                    CenterSlipGrid[row, item.Value].VerticalAlignment = CellVerticalAlignment.Top;
                                    CenterSlipGrid[row, item.Value].Padding = new Thickness(1, 4, 0, 0);
                                    // The cell type is assigned a second time after the alignment
                                    // and padding are set.
                                    CenterSlipGrid[row, item.Value].CellType = textCellType;
                                }
                            }
                            else if (CenterSlipGrid[row, item.Value].InheritedCellType is TextCellType textCellType)
                            {
                                // Text columns are skipped here, before any styling, when the
                                // length table has no entry for them.
                                if (!Const.ProjectSlipItemLengh.ContainsKey(item.Key))
                                    continue;

                                textCellType = SlipTool.GetTextCellType(
                                    Const.ProjectSlipItemLengh[item.Key].Item1, 
                                    false, 
                                    false);

                                // Keys 0 and below make text cells editable again. A column paired
                                // with a "btn_" column loses any span wider than one. This undoes
                                // the two-column span that key 5 sets below.
                                if (0 >= nameTypeKey)
                                {
                                    // For example, a product_name cell spanning 2 columns with a
                                    // btn_product_name column present is reduced back to a single
                                    // column.
                                    if (_columnPosition.ContainsKey($"btn_{item.Key}"))
                                    {
                                        var columnSpan = CenterSlipGrid[row, item.Value].ColumnSpan;
                                        if (1 < columnSpan)
                                        {
                                            var cellRange = new CellRange(row, item.Value, 1, columnSpan);
                                            CenterSlipGrid.ClearSpanInfo(cellRange);
                                        }
                                    }

                                    // All such text cells become editable except m_variety_name,
                                    // which stays read-only for every key.
                                    textCellType.IsReadOnly = false;
                                    if (item.Key.Equals("m_variety_name"))
                                    {
                                        textCellType.IsReadOnly = true;
                                    }

                                    // During a load the stored text is kept; on an edit it is
                                    // cleared so no leftover text stays in the row.
                                    if (!onLoad)
                                    {
                                        CenterSlipGrid[row, item.Value].Text = string.Empty;
                                    }
                                }
                                else if (5 == nameTypeKey)
                                {
                                    if (_columnPosition.ContainsKey($"btn_{item.Key}"))
                                    {
                                        // Under key 5, a cell that has a "btn_" partner column is
                                        // set to span two columns.
                                        CenterSlipGrid[row, item.Value].ColumnSpan = 2;
                                    }

                                    // Only the four free-text columns stay editable under key 5.
                                    // Their text is not cleared here, so loaded free-text lines
                                    // keep their content.
                                    if (!item.Key.Equals("place")
                                        && !item.Key.Equals("event_place")
                                        && !item.Key.Equals("remark")
                                        && !item.Key.Equals("product_name"))
                                    {
                                        textCellType.IsReadOnly = true;
                                    }
                                }
                                else
                                {
                                    // Positive keys other than 5 lock every text cell. Only
                                    // product_name keeps a value; all other text is emptied.
                                    textCellType.IsReadOnly = true;
                                    var value = string.Empty;
                                    // An existing product name is kept as it is, and an empty one
                                    // receives the bracketed category label. For example, an empty
                                    // cell with key 6 gets "【" plus the display name of
                                    // (ItemCategory)6 plus "】".
                                    if ("product_name".Equals(item.Key) && 0 < nameTypeKey)
                                    {
                                        var productName = CenterSlipGrid[row, item.Value].Text?.ToString();
                                        if (string.IsNullOrEmpty(productName))
                                        {
                                            value = "【" + EnumDisplayName.GetName((ItemCategory)nameTypeKey) + "】";
                                        }
                                        else
                                        {
                                            value = productName;
                                        }
                                    }

                                    CenterSlipGrid[row, item.Value].Text = value;
                                }

                                // Unlike the edit-time cases, this path applies the new text type
                                // together with top alignment and padding in every sub-branch.
                                CenterSlipGrid[row, item.Value].CellType = textCellType;
                                CenterSlipGrid[row, item.Value].VerticalAlignment = CellVerticalAlignment.Top;
                                CenterSlipGrid[row, item.Value].Padding = new Thickness(1, 4, 0, 0);
                            }
                            else if (CenterSlipGrid[row, item.Value].InheritedCellType is NumberCellType numberCellType)
                            {
                                // A fresh number type replaces the inherited one. Its read-only
                                // state stays at whatever the factory returns unless one of the
                                // rules below sets it.
                                numberCellType = SlipTool.GetNumberCellType(null, null, null, true);

                                // Under keys 0 and below, number cells are editable, except
                                // tax_rate, which keeps the factory's setting.
                                if (0 >= nameTypeKey)
                                {
                                    if (!"tax_rate".Equals(item.Key))
                                    {
                                        numberCellType.IsReadOnly = false;
                                    }

                                    // amount is editable only while price is empty. Once a price
                                    // is entered, amount is locked, for example when price holds
                                    // 1200.
                                    if ("amount".Equals(item.Key))
                                    {
                                        var price = CenterSlipGrid[row, _columnPosition["price"]].Value?.ToString();
                                        numberCellType.IsReadOnly = string.IsNullOrEmpty(price) ? false : true;
                                    }

                                    // The charge rate is editable unless its companion flag column
                                    // holds 1. The flag's value is compared as a string with "1".
                                    if ("purchase_social_insurance_charge_rate".Equals(item.Key))
                                    {
                                        var purchaseSocialInsuranceChargeRateFlag =
                                            CenterSlipGrid[row, _columnPosition["purchase_social_insurance_charge_rate_flag"]].Value?.ToString();

                                        numberCellType.IsReadOnly = false;
                                        if (purchaseSocialInsuranceChargeRateFlag == 1.ToString())
                                        {
                                            numberCellType.IsReadOnly = true;
                                        }
                                    }
                                }
                                else if (3 == nameTypeKey)
                                {
                                    // Under key 3, only amount is made editable; other number
                                    // cells keep the factory's setting.
                                    if ("amount".Equals(item.Key))
                                    {
                                        numberCellType.IsReadOnly = false;
                                    }
                                }

                                // The drop-down follows the editability decided above, and
                                // setNumberCellDigit then applies the column's digit settings
                                // before the type is set on the cell.
                                numberCellType.AllowDropDownOpen = !numberCellType.IsReadOnly;
                                setNumberCellDigit(item.Key, ref numberCellType);
                                CenterSlipGrid[row, item.Value].CellType = numberCellType;

                                // Key 0 keeps every number. Any other key, negative ones included,
                                // clears values according to the rules below.
                                if (0 != nameTypeKey)
                                {
                                    // Key 3 keeps amount and tax_rate, the two values that
                                    // edit-time case 3 leaves in place, and clears every other
                                    // number.
                                    if (3 == nameTypeKey)
                                    {
                                        switch (item.Key)
                                        {
                                            case "amount":
                                            case "tax_rate":
                                                break;
                                            default:
                                                if (CenterSlipGrid[row, item.Value].Value != null)
                                                {
                                                    CenterSlipGrid[row, item.Value].Value = null;
                                                }

                                                break;
                                        }
                                    }
                                    else if (item.Key == "amount")
                                    {
                                        // amount keeps its value for the other non-zero keys: the
                                        // current value is written back to the same cell.
                                        CenterSlipGrid[row, item.Value].Value =
                                            CenterSlipGrid[row, item.Value].Value;
                                    }
                                    else if (CenterSlipGrid[row, item.Value].Value != null)
                                    {
                                        // All other number columns lose their value under non-zero
                                        // keys other than 3.
                                        CenterSlipGrid[row, item.Value].Value = null;
                                    }
                                }
                            }

                            // These columns get the same top alignment and padding plus a fixed
                            // font family. This is applied whatever cell type they ended up with
                            // in this branch.
                            switch (item.Key)
                            {
                                case "remark":
                                case "product_name":
                                case "maker_cd":
                                case "maker_name":
                                case "standard":
                                case "quantity":
                                case "unit_name":
                                case "price":
                                case "amount":
                                case "event_place":
                                case "place":
                                    CenterSlipGrid[row, item.Value].VerticalAlignment = CellVerticalAlignment.Top;
                                    CenterSlipGrid[row, item.Value].Padding = new Thickness(1, 4, 0, 0);
                                    CenterSlipGrid[row, item.Value].FontFamily = new FontFamily("MS Mincho");
                                    break;
                            }

                            break;
                        }
                    }
                }
            }

            // Recalculation runs only after a user edit of a non-heading row. During a load the
            // caller is left to compute totals once all rows are set.
            if (!slipData && !onLoad)
            {
                // Every row is revisited, not just the changed one. The loop assumes RowCount
                // equals the number of items in ItemsSource.
                for (var i = 0; i < CenterSlipGrid.RowCount; i++)
                {
                    // ItemsSource must be a List of t_project_slip_details; the cast throws
                    // otherwise.
                    var slipDetail = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[i];
                    // The three comparisons together hold for any name_type of 1 or more. Rows
                    // with name_type 0 or below are not recalculated here.
                    if (1 <= slipDetail.name_type
                        || 2 <= slipDetail.name_type
                        || 4 <= slipDetail.name_type)
                    {
                        // CalcDetailAmount is given the row index of each qualifying detail.
                        CalcDetailAmount(i);
                    }
                }

                // The slip total is recomputed once, after every row amount has been updated.
                CalcTotalAmount();
            }
        }
    }
}

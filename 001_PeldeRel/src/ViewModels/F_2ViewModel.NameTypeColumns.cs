/*
 * Reconfigures one row of CenterSlipGrid whenever the numeric name-type key of that row changes,
 * switching each column between editable and read-only and between combo, text and number cell
 * types, and clearing or keeping its value. ChangeNameType walks every entry of ColumnPosition
 * (column key to grid column index) and picks one of three rule sets from the key and the onLoad
 * flag. setNameTypeBlank puts a row back to its blank state and then recalculates the amounts of
 * the other rows. Both use setNumberCellDigit to give number cells their range and display format.
 * Every key looked up in Const.ProjectSlipItemLengh and _columnPosition must exist there, or the
 * dictionary lookup throws.
 */
using CSharpControls.Wpf;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Models;
using PeldeRel.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Properties;
using Livet;
using CSharpControls;
using PeldeRel.Tools;
using Livet.Commands;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
		/// 選択したセルタイプに応じてセルの設定を行う
		/// </summary>
		/// <param name="nameTypeKey">選択したセルタイプ</param>
		/// <param name="row">選択されている行</param>
		public void ChangeNameType(int nameTypeKey, int row, bool onLoad = false)
        {
            // Each entry pairs a column key with its grid column index, so d.Value is the column
            // used in every CenterSlipGrid[row, d.Value] access below.
            foreach (var d in ColumnPosition)
            {
                // The name_type column is left alone so that the selector that triggered this call
                // keeps its own cell type and value.
                if (!d.Key.Equals("name_type"))
                {
                    // Key 5 applies only to a live change; when onLoad is true the row falls
                    // through to the general rules in the last branch, so values read from storage
                    // are not cleared.
                    if (!onLoad && 5 == nameTypeKey)
                    {
                        switch (d.Key)
                        {
                            case "event_place":
                            case "place":
                            case "remark":
                            case "product_name":
                                // The maximum length comes from the first item of the tuple stored
                                // for this key in Const.ProjectSlipItemLengh, so every column
                                // reaching here needs an entry there.
                                TextCellType inputCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh[d.Key].ToValueTuple().Item1);
                                var emptyText = string.Empty;
                                // These four free-text columns stay editable under key 5, but any
                                // earlier text is wiped so the user starts from an empty cell.
                                CenterSlipGrid[row, d.Value].Text = emptyText;
                                CenterSlipGrid[row, d.Value].CellType = inputCell;
                                CenterSlipGrid[row, d.Value].VerticalAlignment = CellVerticalAlignment.Top;
                                CenterSlipGrid[row, d.Value].Padding = new Thickness(1, 4, 0, 0);
                                CenterSlipGrid[row, d.Value].CellType = inputCell;
                                // continue skips the shared column styling at the end of the loop,
                                // which is why this case sets alignment and padding itself.
                                continue;
                            default:
                                // InheritedCellType shows which kind of editor the column
                                // currently has; the new cell type is chosen to match that kind
                                // rather than taken from the key.
                                if (CenterSlipGrid[row, d.Value].InheritedCellType is ComboBoxCellType cmbCell)
                                {
                                    if (d.Key.Equals("m_tax_id"))
                                    {

                                        // The tax column is locked with value -1, no item list and
                                        // no drop-down button, so no tax can be picked for this
                                        // row.
                                        CenterSlipGrid[row, d.Value].Value = -1;
                                        cmbCell.ItemsSource = null;
                                        cmbCell.IsSelectable = false;
                                        cmbCell.IsReadOnly = true;
                                        cmbCell.AutoSelect = false;
                                        cmbCell.DropDownButtonVisibility = CellButtonVisibility.NotShown;
                                    }
                                    else
                                    {
                                        // Any other combo column gets a fresh default
                                        // ComboBoxCellType and its value is cleared to null.
                                        cmbCell = new ComboBoxCellType();
                                        CenterSlipGrid[row, d.Value].Value = null;
                                    }
                                    CenterSlipGrid[row, d.Value].CellType = cmbCell;
                                }
                                else if (CenterSlipGrid[row, d.Value].InheritedCellType is TextCellType textCell)
                                {
                                    // Text columns other than the four above become read-only and
                                    // empty.
                                    textCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh[d.Key].ToValueTuple().Item1);
                                    textCell.IsReadOnly = true;
                                    var svale = string.Empty;
                                    CenterSlipGrid[row, d.Value].Text = svale;
                                    CenterSlipGrid[row, d.Value].CellType = textCell;
                                }
                                else if (CenterSlipGrid[row, d.Value].InheritedCellType is NumberCellType numCell)
                                {
                                    // Number columns get a read-only cell built without
                                    // setNumberCellDigit, with the drop-down disabled, and lose
                                    // their value.
                                    numCell = SlipTool.GetNumberCellType(null, null);
                                    numCell.IsReadOnly = true;
                                    numCell.AllowDropDownOpen = false;
                                    CenterSlipGrid[row, d.Value].CellType = numCell;
                                    CenterSlipGrid[row, d.Value].Value = null;
                                }
                                continue;
                        }
                    }
                    else if (!onLoad && (6 == nameTypeKey || 3 == nameTypeKey))
                    {
                        // Keys 6 and 3 share these rules on a live change; key 3 additionally
                        // keeps a selectable tax column and its tax_rate value.
                        switch (d.Key)
                        {
                            case "product_name":
                                // The product name becomes the category name wrapped in 【】
                                // brackets; for key 6 that is the name of
                                // PurchaseSlipEnum.ItemCategory value 6. Only the text changes,
                                // and the cell keeps its current type.
                                var labelValue = "【" + ((PurchaseSlipEnum.ItemCategory)nameTypeKey).GetName() + "】";
                                CenterSlipGrid[row, d.Value].Text = labelValue;
                                continue;
                            default:
                                if (CenterSlipGrid[row, d.Value].InheritedCellType is ComboBoxCellType cmbCell)
                                {
                                    if (d.Key.Equals("m_tax_id"))
                                    {
                                        if (3 == nameTypeKey)
                                        {
                                            // For key 3 the tax combo is rebuilt from TaxList so a
                                            // tax can still be chosen.
                                            cmbCell = SlipTool.GetComboBoxCellType<m_taxs>(DisplayMemberPathColumn: "display_name", ValueMemberPathColumn: "id", dataList: TaxList);
                                            // The first tax whose display name contains "10%"
                                            // becomes the default; when none matches, the first
                                            // entry of TaxList is used instead, which throws if
                                            // TaxList is empty.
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
                                            // For key 6 the tax column is locked at -1 exactly as
                                            // in the key 5 branch.
                                            CenterSlipGrid[row, d.Value].Value = -1;
                                            cmbCell.ItemsSource = null;
                                            cmbCell.IsSelectable = false;
                                            cmbCell.IsReadOnly = true;
                                            cmbCell.AutoSelect = false;
                                            cmbCell.DropDownButtonVisibility = CellButtonVisibility.NotShown;
                                        }
                                    }
                                    else
                                    {
                                        // Other combo columns become empty, hide their drop-down
                                        // button and have their value cleared.
                                        cmbCell = new ComboBoxCellType();
                                        cmbCell.DropDownButtonVisibility = CellButtonVisibility.NotShown;

                                        CenterSlipGrid[row, d.Value].Value = null;
                                    }
                                    CenterSlipGrid[row, d.Value].CellType = cmbCell;
                                }
                                else if (CenterSlipGrid[row, d.Value].InheritedCellType is TextCellType textCell)
                                {
                                    textCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh[d.Key].ToValueTuple().Item1);
                                    textCell.IsReadOnly = true;
                                    var stvalue = string.Empty;
                                    CenterSlipGrid[row, d.Value].Text = stvalue;
                                    CenterSlipGrid[row, d.Value].CellType = textCell;
                                }
                                else if (CenterSlipGrid[row, d.Value].InheritedCellType is NumberCellType numCell)
                                {
                                    // amount keeps the cell type object it already has, so its
                                    // editability and format carry over from the previous rules.
                                    if ("amount".Equals(d.Key))
                                    {
                                        CenterSlipGrid[row, d.Value].CellType = numCell;
                                    }
                                    else if (d.Key.Equals("tax_rate"))
                                    {
                                        // tax_rate becomes a read-only whole-percent cell; its
                                        // value is kept only for key 3, so for key 6 it is
                                        // cleared.
                                        numCell = SlipTool.GetNumberCellType(null, null);
                                        numCell.IsReadOnly = true;
                                        setNumberCellDigit(d.Key, ref numCell);
                                        CenterSlipGrid[row, d.Value].CellType = numCell;
                                        if (3 != nameTypeKey)
                                        {
                                            CenterSlipGrid[row, d.Value].Value = null;
                                        }
                                    }
                                    // Number columns other than amount and tax_rate keep their
                                    // existing cell type object; this line only makes the
                                    // drop-down follow whatever read-only state that object has.
                                    numCell.AllowDropDownOpen = !numCell.IsReadOnly;
                                }
                                continue;
                        }
                    }
                    else
                    {
                        // Reached for every key on load, and for every key other than 3, 5 and 6
                        // on a live change, including 0 and negative keys.
                        if (CenterSlipGrid[row, d.Value].InheritedCellType is ComboBoxCellType cmbCell)
                        {
                            // The column receives a new ComboBoxCellType, so list and lock
                            // settings from earlier rules are not carried over.
                            cmbCell = new ComboBoxCellType();
                            if (d.Key.Equals("m_tax_id"))
                            {
                                cmbCell = SlipTool.GetComboBoxCellType<m_taxs>(DisplayMemberPathColumn: "display_name", ValueMemberPathColumn: "id", dataList: TaxList);
                                // Outside key 3, any positive key locks the tax column at -1. Key
                                // 0 only changes the value on load, setting 0 when IsTaxExempt is
                                // true, and otherwise keeps the stored tax id.
                                if (3 != nameTypeKey)
                                {
                                    if (0 < nameTypeKey)
                                    {
                                        CenterSlipGrid[row, d.Value].Value = -1;
                                        cmbCell.IsSelectable = false;
                                        cmbCell.IsReadOnly = true;
                                        cmbCell.DropDownButtonVisibility = CellButtonVisibility.NotShown;
                                    }
                                    else if (0 == nameTypeKey && onLoad)
                                    {
                                        if (this.IsTaxExempt)
                                        {
                                            CenterSlipGrid[row, d.Value].Value = 0;//非課税ならば0
                                        }
                                    }

                                }
                            }
                            // The combo is assigned even for columns that the next block turns
                            // into text cells.
                            CenterSlipGrid[row, d.Value].CellType = cmbCell;
                            // Every combo column except the tax column ends up as a text cell,
                            // top-aligned with padding and the MS Mincho font.
                            if (!d.Key.Equals("m_tax_id") && !d.Key.Equals("name_type"))
                            {
                                var textCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh[d.Key].ToValueTuple().Item1);
                                CenterSlipGrid[row, d.Value].CellType = textCell;
                                CenterSlipGrid[row, d.Value].VerticalAlignment = CellVerticalAlignment.Top;
                                CenterSlipGrid[row, d.Value].Padding = new Thickness(1, 4, 0, 0);
                                CenterSlipGrid[row, d.Value].FontFamily = new FontFamily("MS Mincho");
                                CenterSlipGrid[row, d.Value].CellType = textCell;
                            }
                        }
                        else if (CenterSlipGrid[row, d.Value].InheritedCellType is TextCellType textCell)
                        {
                            // Text columns get a new cell type whose maximum length comes from
                            // Const.ProjectSlipItemLengh.
                            textCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh[d.Key].ToValueTuple().Item1);
                            // Keys 0 and below return the row to normal input.
                            if (0 >= nameTypeKey)
                            {
                                //空白以外の時は、結合なし
                                if (_columnPosition.ContainsKey("btn_" + d.Key))
                                {
                                    // setNameTypeBlank merges a text cell that has a companion
                                    // btn_ column into a two-column span; that span is undone here
                                    // so the button column is separate again.
                                    var span = CenterSlipGrid[row, d.Value].ColumnSpan;
                                    if (span > 1)
                                    {
                                        CellRange clearRange = new CellRange(row, d.Value, 1, span);
                                        CenterSlipGrid.ClearSpanInfo(clearRange);
                                    }
                                }
                                textCell.IsReadOnly = false;
                                if (d.Key.Equals("m_variety_name"))
                                {
                                    textCell.IsReadOnly = true;
                                }
                                // On load the stored text is kept; on a live change to a blank key
                                // the text is cleared.
                                if (!onLoad)
                                {
                                    var svale = string.Empty;
                                    CenterSlipGrid[row, d.Value].Text = svale;
                                }
                            }
                            else
                            {
                                // For key 5 on load the text values are not touched.
                                if (5 == nameTypeKey)
                                {
                                    if (!(d.Key.Equals("place") ||
                                        d.Key.Equals("event_place") ||
                                        d.Key.Equals("remark") ||
                                        d.Key.Equals("product_name")))
                                    {
                                        textCell.IsReadOnly = true;
                                    }
                                }
                                else
                                {
                                    textCell.IsReadOnly = true;
                                    var value = string.Empty;
                                    //品名
                                    if ("product_name".Equals(d.Key))
                                    {
                                        var text = CenterSlipGrid[row, d.Value].Text?.ToString();
                                        if (string.IsNullOrEmpty(text))
                                        {
                                            value = "【" + ((PurchaseSlipEnum.ItemCategory)nameTypeKey).GetName() + "】";
                                        }
                                        else
                                        {
                                            value = text;
                                        }
                                    }
                                    CenterSlipGrid[row, d.Value].Text = value;
                                }
                            }
                        }
                        else if (CenterSlipGrid[row, d.Value].InheritedCellType is NumberCellType numCell)
                        {
                            // Number columns always get a fresh cell type, so their read-only flag
                            // and format are rebuilt from these rules and from setNumberCellDigit.
                            numCell = SlipTool.GetNumberCellType(null, null);
                            if (0 >= nameTypeKey)
                            {
                                // For keys 0 and below, every number column except tax_rate is
                                // made editable.
                                if (!"tax_rate".Equals(d.Key))
                                {
                                    numCell.IsReadOnly = false;
                                }
                                if ("amount".Equals(d.Key))
                                {
                                    // amount stays read-only whenever price has a value, so it can
                                    // only be typed in while price is empty. For example, price
                                    // 1200 makes amount read-only, and a null price leaves it
                                    // editable.
                                    var val = CenterSlipGrid[row, _columnPosition["price"]].Value?.ToString();
                                    numCell.IsReadOnly = string.IsNullOrEmpty(val) ? false : true;
                                }
                            }
                            else
                            {
                                //預り金
                                if (3 == nameTypeKey && "amount".Equals(d.Key))
                                {
                                    // With key 3 only amount is made editable among the number
                                    // columns.
                                    numCell.IsReadOnly = false;
                                }
                            }
                            // The drop-down always follows the final read-only flag, so a
                            // read-only number cell cannot open it.
                            numCell.AllowDropDownOpen = !numCell.IsReadOnly;
                            setNumberCellDigit(d.Key, ref numCell);
                            CenterSlipGrid[row, d.Value].CellType = numCell;
                            // Key 0 keeps all number values. Negative keys also take this path and
                            // lose every number value except amount.
                            if (nameTypeKey != 0)
                            {
                                if (3 == nameTypeKey)
                                {
                                    // 預り金の時は、金額・消費税率以外の値をクリアする
                                    switch (d.Key)
                                    {
                                        case "amount":
                                        case "tax_rate":
                                            break;
                                        default:
                                            // For key 3 only amount and tax_rate keep their
                                            // values; quantity, price and any other number column
                                            // are cleared.
                                            CenterSlipGrid[row, d.Value].Value = null;
                                            break;
                                    }
                                }
                                else if ("amount".Equals(d.Key))
                                {
                                    CenterSlipGrid[row, d.Value].Value = CenterSlipGrid[row, d.Value].Value;
                                }
                                else
                                {
                                    // For any other non-zero key, amount keeps its value and every
                                    // other number column is cleared.
                                    CenterSlipGrid[row, d.Value].Value = null;
                                }
                            }
                        }
                    }

                    #region  コラム設定
                    // Shared styling for the listed columns. The earlier branches end with
                    // continue, so it runs only for rows handled by the last branch.
                    switch (d.Key)
                    {
                        case "event_place":
                        case "maker_cd":
                        case "maker_name":
                        case "place":
                        case "product_name":
                        case "standard":
                        case "quantity":
                        case "unit_name":
                        case "price":
                        case "amount":
                        case "remark":
                            CenterSlipGrid[row, d.Value].VerticalAlignment = CellVerticalAlignment.Top;
                            CenterSlipGrid[row, d.Value].Padding = new Thickness(1, 4, 0, 0);
                            CenterSlipGrid[row, d.Value].FontFamily = new FontFamily("MS Mincho");
                            break;

                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 品名区分行の設定を行う(初期状態に戻す)
        /// </summary>
        /// <param name="row"></param>
        private void setNameTypeBlank(int row)
        {
            // Unlike ChangeNameType, this reset does not depend on a key, and it leaves the
            // name_type column to be cleared separately after the loop.
            foreach (var d in ColumnPosition)
            {
                if (!d.Key.Equals("name_type"))
                {
                    if (CenterSlipGrid[row, d.Value].InheritedCellType is ComboBoxCellType comboCell)
                    {
                        // Combo columns other than the tax column get a fresh default combo; the
                        // tax column is rebuilt from TaxList and locked at -1.
                        ComboBoxCellType cmbCell = new ComboBoxCellType();
                        if (d.Key.Equals("m_tax_id"))
                        {
                            cmbCell = SlipTool.GetComboBoxCellType<m_taxs>(DisplayMemberPathColumn: "display_name", ValueMemberPathColumn: "id", dataList: TaxList);
                            CenterSlipGrid[row, d.Value].Value = -1;
                            cmbCell.IsSelectable = false;
                            cmbCell.IsReadOnly = true;
                            cmbCell.DropDownButtonVisibility = CellButtonVisibility.NotShown;
                        }
                        CenterSlipGrid[row, d.Value].CellType = cmbCell;
                    }
                    else if (CenterSlipGrid[row, d.Value].InheritedCellType is TextCellType label)
                    {
                        TextCellType textCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh[d.Key].ToValueTuple().Item1);
                        // When a matching btn_ column exists, the text cell is merged into a span
                        // of two columns; ChangeNameType removes this span again when a key of 0
                        // or below is chosen.
                        if (_columnPosition.ContainsKey("btn_" + d.Key))
                        {
                            CenterSlipGrid[row, d.Value].ColumnSpan = 2;
                        }
                        // Every text column becomes read-only and empty, so nothing can be typed
                        // in until a name type is chosen.
                        textCell.IsReadOnly = true;
                        var svalue = string.Empty;
                        CenterSlipGrid[row, d.Value].Text = svalue;
                        CenterSlipGrid[row, d.Value].CellType = textCell;
                    }
                    else if (CenterSlipGrid[row, d.Value].InheritedCellType is NumberCellType numCell)
                    {
                        // Number columns follow the same editability rules as keys of 0 and below
                        // in ChangeNameType: editable except tax_rate, and amount is read-only
                        // while price has a value.
                        numCell = SlipTool.GetNumberCellType(null, null);
                        if (!"tax_rate".Equals(d.Key))
                        {
                            numCell.IsReadOnly = false;
                        }
                        if ("amount".Equals(d.Key))
                        {
                            var val = CenterSlipGrid[row, _columnPosition["price"]].Value?.ToString();
                            numCell.IsReadOnly = string.IsNullOrEmpty(val) ? false : true;
                        }
                        numCell.AllowDropDownOpen = !numCell.IsReadOnly;
                        setNumberCellDigit(d.Key, ref numCell);
                        CenterSlipGrid[row, d.Value].CellType = numCell;
                    }
                }
            }
            // The amount of the reset row is cleared after the loop, whatever its cell type
            // allowed.
            CenterSlipGrid[row, _columnPosition["amount"]].Value = null;
            ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[row].name_type = -1;
            // Both the bound item and the grid cell are reset, so the row reads -1 in data and
            // shows an empty name type. The cast assumes ItemsSource is a
            // List<t_project_slip_details> indexed the same way as the grid rows.
            CenterSlipGrid.Cells[row, "name_type"].Value = string.Empty;
            for (int i = 0; i < CenterSlipGrid.RowCount; i++)
            {
                t_project_slip_details tempSlipDetails = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[i];
                // The three comparisons together hold for any name_type of 1 or more, so
                // CalcDetailAmount runs for every row with a positive name type and skips blank
                // rows such as the one just reset.
                if (1 <= tempSlipDetails.name_type || 2 <= tempSlipDetails.name_type || 4 <= tempSlipDetails.name_type)
                {
                    CalcDetailAmount(i);
                }
            }
        }

        /// <summary>
        /// 数値セルのフォーマットを設定する
        /// </summary>
        /// <param name="Key">数値セルのキー</param>
        /// <param name="numberCell">数値セル</param>
        private void setNumberCellDigit(string Key, ref NumberCellType numberCell)
        {
            // Keys not listed here keep the cell exactly as SlipTool.GetNumberCellType built it.
            switch (Key)
            {
                case "quantity":
                    // Quantity allows ±99,999, and the pattern always shows two decimal places.
                    numberCell.MaxValue = 99999;
                    numberCell.MinValue = -99999;
                    numberCell.FieldSet = new NumberFieldSet("###,##0.00,,,-,");
                    break;
                case "retail_price_unit_price":
                    // Unit retail price allows ±999,999,999 with thousands separators.
                    numberCell.MaxValue = 999999999;
                    numberCell.MinValue = -999999999;
                    numberCell.FieldSet = new NumberFieldSet("###,###,###,###,,,-,");
                    break;
                case "price":
                case "amount":
                    // price and amount share the same nine-digit range and grouped format.
                    numberCell.MaxValue = 999999999;
                    numberCell.MinValue = -999999999;
                    //9桁
                    numberCell.FieldSet = new NumberFieldSet("###,###,###,##0,,,-,");
                    break;
                case "court_productivity_rate":
                case "purchase_social_insurance_charge_rate":
                case "rate":
                    // Rate columns keep the field set from GetNumberCellType and only replace its
                    // parts: one to three integer digits, exactly two decimals and a ％ suffix, so
                    // a rate of 8.5 is shown as 8.50％.
                    numberCell.FieldSet.IntegerPart = new NumberIntegerPartField() { MaxDigits = 3, MinDigits = 1 };
                    numberCell.FieldSet.DecimalPart = new NumberDecimalPartField() { MaxDigits = 2, MinDigits = 2 };
                    ((NumberSignField)numberCell.FieldSet.SignSuffix).PositivePattern = "％";
                    break;
                case "tax_rate":
                    // tax_rate shows no decimals and a ％ suffix; the cast assumes SignSuffix is a
                    // NumberSignField.
                    numberCell.FieldSet.DecimalPart = new NumberDecimalPartField() { MaxDigits = 0, MinDigits = 0 };
                    ((NumberSignField)numberCell.FieldSet.SignSuffix).PositivePattern = "％";
                    break;
            }
        }

    }
}

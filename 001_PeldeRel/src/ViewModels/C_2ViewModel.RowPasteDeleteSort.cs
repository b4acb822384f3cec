/*
 * Row-level editing commands for the center slip grid: pasting rows from JSON clipboard text,
 * marking and deleting cost rows that no slip detail refers to any more, and reordering rows. Each
 * command reads the grid's ItemsSource as a List<t_project_slip_details>. Each command uses
 * _columnPosition to find a field's grid column index by name. Paste writes values into grid cells
 * with the CellValueChanged handler detached, then reattaches it, renumbers rows and recomputes
 * subtotals and totals. Delete marks rows through the grid's IsChecked column before calling
 * GridDeleteRow, and sort moves grid rows and list items together so both keep the same order.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Tools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {

        #region 貼り付け

        /// <summary>
        /// 見積原価・売上原価・実績原価・請求原価・発注原価・業者原価の貼り付け
        /// </summary>
        protected virtual void GridRowPaste()
        {
            // Exactly one checked row is required, and it sets where pasting starts. The Where
            // query is lazy, so each Count() re-evaluates it over the current ItemsSource.
            IEnumerable<t_project_slip_details> paste_details = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.IsChecked);
            if (paste_details.Count() > 1)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0014);
                return;
            }
            else if (paste_details.Count() == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, "対象");
                return;
            }
            // row_number is treated as 1-based: row_number 3 gives list index 2 for the first
            // pasted row.
            int paste_position = paste_details.FirstOrDefault().row_number.Value;

            if (Clipboard.ContainsText())
            {
                try
                {
                    // The clipboard must hold a JSON array of t_project_slip_details; text that
                    // does not deserialize throws into the outer catch, which shows E0053.
                    List<t_project_slip_details> copy_rows = JsonConvert.DeserializeObject<List<t_project_slip_details>>(Clipboard.GetText());
                    // First pass: walks the target rows that the copied rows would cover, without
                    // writing any cell values.
                    int paste_count = (paste_position - 1);
                    bool over_flag = false;
                    foreach (t_project_slip_details paste_row in copy_rows)
                    {
                        // Pasting stops at the last grid row and surplus copied rows are dropped.
                        // For example, with 5 grid rows, pasting at row 4 with 3 copied rows
                        // visits only indexes 3 and 4.
                        if (((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Count() <= paste_count)
                        {
                            break;
                        }
                        var detail = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[paste_count];
                        // When HasValue returns false for a target row, over_flag is set and the
                        // walk stops, so the user is asked to confirm before any cell is written.
                        if (!t_project_slip_details.HasValue(detail, IsCostSelectedTab()))
                        {
                            over_flag = true;
                            break;
                        }
                        // Target rows visited so far get a random 20-character cost_input_key if
                        // they have none. These keys stay assigned even if the user then declines
                        // the paste.
                        detail.cost_input_key = string.IsNullOrEmpty(detail.cost_input_key) ? Membership.GeneratePassword(20, 0) : detail.cost_input_key;
                        paste_count++;
                    }
                    if (over_flag)
                    {
                        // Answering No returns before the inner try, so no cells change and the
                        // recalculation in its finally does not run.
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0021) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    try
                    {
                        // The handler is detached so the many cell writes below do not each raise
                        // CellValueChanged work; the finally reattaches it even if pasting fails.
                        CenterSlipGrid.CellValueChanged -= CellValueChanged;
                        // Second pass: counter is the target row index. It advances in the finally
                        // once per copied row, including copied rows that are skipped.
                        int counter = paste_position - 1;
                        foreach (var copy_row in copy_rows)
                        {
                            try
                            {
                                if (((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Count() <= counter)
                                {
                                    break;
                                }
                                bool paste_manualheader_flag = false;
                                bool copy_manualheader_flag = false;

                                // paste_manualheader_flag is true when the target row's current
                                // name_type is one of the heading-like types; an empty or
                                // non-numeric cell leaves it false.
                                if (CenterSlipGrid[counter, _columnPosition[$"name_type"]]?.Value != null)
                                {
                                    if (int.TryParse(CenterSlipGrid[counter, _columnPosition[$"name_type"]].Value.ToString(), out int nt))
                                    {
                                        if (nt == (int)SlipEnum.NameType.手入力見出 ||
                                            nt == (int)SlipEnum.NameType.粗利対象外 || nt == (int)SlipEnum.NameType.不随経費 || nt == (int)SlipEnum.NameType.原価対象外 ||
                                            nt == (int)SlipEnum.NameType.粗利対象見出 || nt == (int)SlipEnum.NameType.原価対象見出)
                                        {
                                            paste_manualheader_flag = true;
                                        }
                                    }
                                }

                                //貼り付け先が原価明細の場合
                                switch (copy_row.name_type)
                                {
                                    //手入力見出し以外は見出し行を結合しない
                                    case (int)SlipEnum.NameType.通常品目:
                                        break;
                                    // These name types mark the copied row as heading-like. On the
                                    // cost tab they are skipped: continue ends this loop
                                    // iteration, the finally still increments counter, and that
                                    // target row is left unchanged, so later copied rows keep
                                    // their relative offsets.
                                    case (int)SlipEnum.NameType.手入力見出:
                                    case (int)SlipEnum.NameType.粗利対象外:
                                    case (int)SlipEnum.NameType.不随経費:
                                    case (int)SlipEnum.NameType.原価対象外:
                                    case (int)SlipEnum.NameType.粗利対象見出:
                                    case (int)SlipEnum.NameType.原価対象見出:
                                        copy_manualheader_flag = true;
                                        if (IsCostSelectedTab())
                                        {
                                            continue;
                                        }
                                        break;
                                    // Any other name_type is also skipped on the cost tab, but it
                                    // does not count as a heading, so only 通常品目 rows are pasted
                                    // there.
                                    default:
                                        if (IsCostSelectedTab())
                                        {
                                            continue;
                                        }
                                        break;
                                }

                                // The target row's heading layout changes only when the heading
                                // kinds differ. A heading copied onto a normal row goes through
                                // HeadingRowJoinSetting, and a normal row copied onto a heading
                                // row goes through HeadingRowUnbondSetting.
                                if (paste_manualheader_flag != copy_manualheader_flag)
                                {
                                    if (copy_manualheader_flag)
                                    {
                                        HeadingRowJoinSetting(counter, false);
                                    }
                                    else
                                    {
                                        HeadingRowUnbondSetting(counter);
                                    }
                                }
                                // Each field is written only when the grid has that column, so the
                                // same paste works for tabs with different column sets; fields
                                // with no column are not copied.
                                if (_columnPosition.ContainsKey("heading_flag")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"heading_flag"]].Value = copy_row.heading_flag; }
                                if (_columnPosition.ContainsKey("name_type")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"name_type"]].Value = copy_row.name_type; }
                                if (_columnPosition.ContainsKey("product_cd")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"product_cd"]].Value = copy_row.product_cd; }
                                if (_columnPosition.ContainsKey("m_product_id")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"m_product_id"]].Value = copy_row.m_product_id; }
                                if (_columnPosition.ContainsKey("m_variety_id")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"m_variety_id"]].Value = copy_row.m_variety_id; }
                                if (_columnPosition.ContainsKey("retail_price_unit_price")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"retail_price_unit_price"]].Value = copy_row.retail_price_unit_price; }
                                if (_columnPosition.ContainsKey("rate")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"rate"]].Value = copy_row.rate; }
                                if (_columnPosition.ContainsKey("court_productivity_rate")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"court_productivity_rate"]].Value = copy_row.court_productivity_rate; }
                                if (_columnPosition.ContainsKey("m_tax_id")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"m_tax_id"]].Value = copy_row.m_tax_id; }
                                if (_columnPosition.ContainsKey("tax_rate")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"tax_rate"]].Value = copy_row.tax_rate; }
                                if (_columnPosition.ContainsKey("m_variety_name")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"m_variety_name"]].Value = copy_row.m_variety_name; }
                                // display_flag is an int on the copied row but is written as a
                                // bool, true only when it equals DisplayFlag.有効.
                                if (_columnPosition.ContainsKey("display_flag")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"display_flag"]].Value = copy_row.display_flag == (int)SlipEnum.DisplayFlag.有効; }
                                if (_columnPosition.ContainsKey("purchase_social_insurance_charge_rate")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"purchase_social_insurance_charge_rate"]].Value = copy_row.purchase_social_insurance_charge_rate; }
                                if (_columnPosition.ContainsKey("purchase_social_insurance_charge_rate_flag")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"purchase_social_insurance_charge_rate_flag"]].Value = copy_row.purchase_social_insurance_charge_rate_flag; }
                                if (_columnPosition.ContainsKey("purchase_supplier_id")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"purchase_supplier_id"]].Value = copy_row.purchase_supplier_id; }
                                if (_columnPosition.ContainsKey("purchase_supplier_cd")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"purchase_supplier_cd"]].Value = copy_row.purchase_supplier_cd; }
                                if (_columnPosition.ContainsKey("purchase_supplier_name")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"purchase_supplier_name"]].Value = copy_row.purchase_supplier_name; }
                                if (_columnPosition.ContainsKey("order_flag")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"order_flag"]].Value = copy_row.order_flag; }
                                if (_columnPosition.ContainsKey("handover_flag")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"handover_flag"]].Value = copy_row.handover_flag; }
                                if (_columnPosition.ContainsKey("order_time")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"order_time"]].Value = copy_row.order_time; }
                                if (_columnPosition.ContainsKey("order_login_user_name")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"order_login_user_name"]].Value = copy_row.order_login_user_name; }
                                if (_columnPosition.ContainsKey("except_legal_flag")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"except_legal_flag"]].Value = copy_row.except_legal_flag; }
                                if (_columnPosition.ContainsKey("event_place")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"event_place"]].Value = copy_row.event_place; }
                                if (_columnPosition.ContainsKey("place")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"place"]].Value = copy_row.place; }
                                if (_columnPosition.ContainsKey("maker_cd")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"maker_cd"]].Value = copy_row.maker_cd; }
                                if (_columnPosition.ContainsKey("maker_name")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"maker_name"]].Value = copy_row.maker_name; }
                                if (_columnPosition.ContainsKey("product_name")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"product_name"]].Value = copy_row.product_name; }
                                if (_columnPosition.ContainsKey("standard")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"standard"]].Value = copy_row.standard; }
                                if (_columnPosition.ContainsKey("quantity")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"quantity"]].Value = copy_row.quantity; }
                                if (_columnPosition.ContainsKey("unit_name")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"unit_name"]].Value = copy_row.unit_name; }
                                if (_columnPosition.ContainsKey("price")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"price"]].Value = copy_row.price; }
                                if (_columnPosition.ContainsKey("amount")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"amount"]].Value = copy_row.amount; }
                                if (_columnPosition.ContainsKey("remark")) { CenterSlipGrid.Rows[counter].Cells[_columnPosition[$"remark"]].Value = copy_row.remark; }

                                // Called after every field is written, so it sees the pasted
                                // name_type and values of the row.
                                ChangeNameType(0, counter, true);
                            }
                            catch (Exception e)
                            {
                                // A failure on one row is logged and the loop goes on to the next
                                // copied row; the finally still advances counter.
                                PeldeRel.Tools.Logger.Error(e.StackTrace + ":" + e.Message);
                            }
                            finally
                            {
                                counter++;
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Errors outside the per-row handling are only logged, with no message
                        // shown to the user.
                        PeldeRel.Tools.Logger.Error(e.StackTrace + ":" + e.Message);
                    }
                    finally
                    {
                        // Runs whether pasting completed or not. It reattaches the handler,
                        // renumbers rows, and recalculates every row's subtotal and then the grand
                        // total, because the handler did not run during the writes.
                        CenterSlipGrid.CellValueChanged += CellValueChanged;
                        SetGridRowNumber();
                        //原価明細の小計を再計算する
                        foreach (var row in CenterSlipGrid.Rows)
                        {
                            ReCalcSubTotalAmount(row.Index);
                        }
                        CalcTotalAmount();
                        // The header is flagged as changed only outside cost-input mode.
                        if (!IsCostInput)
                        {
                            SetIsChanged(Header, true);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Reached from deserialization, the first pass or the confirmation, because
                    // errors in the second pass are caught by the inner handlers.
                    ShowMessage.ShowErrorMessages(MessageError.E0053);
                    PeldeRel.Tools.Logger.Error(e.StackTrace + ":" + e.Message);
                    return;
                }
            }
            else
            {
                ShowMessage.ShowErrorMessages(MessageError.E0055, "クリップボードに文字列が存在していないため貼り付けが", "");
                return;
            }
        }
        #endregion

        #region 削除
        /// <summary>
        /// 外す処理
        /// </summary>
        protected virtual void DeleteUnlinkRow(SlipEnum.Type GrossProfitCalcKubun)
        {
            try
            {
                CheckOff();
                // Index i is used for both Details and the grid row, so the two are read as being
                // in the same order. A row is marked when it has a cost_input_key and no detail of
                // the chosen slip type carries the same key; rows without a key are never marked.
                for (int i = 0; i < Details.Count(); i++)
                {
                    if (!(Details[i].cost_input_key is null))
                    {
                        // Only estimate, sale and invoice are handled. Any other type marks
                        // nothing, which then ends at the E0002 message.
                        switch (GrossProfitCalcKubun)
                        {
                            case SlipEnum.Type.estimate:
                                // For example, a row keyed "k1" is marked when no
                                // t_project_slip_estimate_details entry has cost_input_key "k1".
                                if (ProjectDetail.t_project_slip_estimate_details.Where(w => w.cost_input_key == Details[i].cost_input_key).Count() <= 0)
                                {
                                    this.CenterSlipGrid[i, $"IsChecked"].Value = true;
                                }
                                break;
                            case SlipEnum.Type.sale:
                                if (ProjectDetail.t_project_slip_sale_details.Where(w => w.cost_input_key == Details[i].cost_input_key).Count() <= 0)
                                {
                                    this.CenterSlipGrid[i, $"IsChecked"].Value = true;
                                }
                                break;
                            case SlipEnum.Type.invoice:
                                if (ProjectDetail.t_project_slip_invoice_details.Where(w => w.cost_input_key == Details[i].cost_input_key).Count() <= 0)
                                {
                                    this.CenterSlipGrid[i, $"IsChecked"].Value = true;
                                }
                                break;

                        }
                    }
                }
                // Marks are set through the grid's IsChecked cells, while this test reads
                // IsChecked from the bound items.
                if (((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).ToList().Where(w => w.IsChecked).Count() <= 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0002, "削除対象の原価明細");
                    return;
                }
                // GridDeleteRow runs with the unlinked rows marked, and the ProjectDetail change
                // notification is raised after it.
                GridDeleteRow();
                RaisePropertyChanged("ProjectDetail");
            }
            catch (Exception e)
            {
                // Errors are only logged; the user sees no message, and rows already marked stay
                // checked.
                PeldeRel.Tools.Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #endregion

        #region 並び替え

        /// <summary>
        /// 並び替え
        /// ドラッグ禁止のため見出し・原価内容削除→ドロップのような行動となるのを予め防ぐ
        /// </summary>
        protected void SortCenterSlipGrid()
        {
            try
            {
                // Rows are split by SlipTool.IsCostNullData: rows it reports as having no cost
                // data go to NullList and the rest go to CostList, each list keeping grid order.
                List<t_project_slip_details> CostList = new List<t_project_slip_details>();
                List<t_project_slip_details> NullList = new List<t_project_slip_details>();
                foreach (var item in ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).ToList())
                {
                    if (SlipTool.IsCostNullData(item, _columnPosition))
                    {
                        NullList.Add(item);
                    }
                    else
                    {
                        CostList.Add(item);
                    }
                }

                // If every row has no cost data, nothing is moved and E0002 is shown.
                if (CostList.Count() == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0002, "並び替え対象");
                    return;
                }
                // OrderBy is a stable sort, so rows with the same cost_input_parent_row keep their
                // grid order. The rows without cost data are then appended after all cost rows, in
                // their original order.
                CostList = CostList.OrderBy(o => o.cost_input_parent_row).ToList();
                CostList.AddRange(NullList);

                // Rows are placed one at a time into position counter. Positions before counter
                // are already final, so each row's current index is at or after counter.
                int counter = 0;
                foreach (var copy_row in CostList)
                {
                    var current_pos = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).IndexOf(copy_row);

                    // The grid row and the same item in ItemsSource are moved together so grid
                    // rows and list items stay aligned. For example, [A(no cost), B(parent 2),
                    // C(parent 1)] gives target [C, B, A]; counter 0 moves C from 2 to 0 giving
                    // [C, A, B], counter 1 moves B from 2 to 1 giving [C, B, A], and A already
                    // sits at 2.
                    CenterSlipGrid.Rows.Move(current_pos, counter, 1);

                    ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Remove(copy_row);
                    ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Insert(counter, copy_row);

                    counter++;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and rows moved before the error stay in their new
                // positions.
                PeldeRel.Tools.Logger.Error(ex.StackTrace + ":" + ex.Message);
            }

        }
        #endregion
    }
}

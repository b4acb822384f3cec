/*
 * Splits a flat report DataTable into a list of per-group tables for the deposit-detail, payment
 * and payment-detail layouts, and exposes the preview, print, PDF, Excel and M_3 open commands.
 * Each split method walks the source rows in order. Rows flagged as lump deposit or lump payment
 * expand into up to three slots of lines: a heading, a method line, fee and adjustment lines and,
 * in the detail layouts, a note line. Other rows have their text passed through SplitProjectName,
 * and a new table starts whenever supplier_id or the closing date differs from the next row. Each
 * command is built on first read and cached in its backing field, and it takes the custom-template
 * path only when that option is checked and a sheet is selected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Converters;
using Livet.Messaging;
using NLog;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// データ分割して、配列に格納します
        /// </summary>
        /// <param name="splitByteInput"></param>
        /// <returns></returns>
        protected List<DataTable> SplitReportData_DepositDetailVB(DataTable baseData,int splitByteInput = 20 , bool isDetailedContent = false)
        {
            // Holds one table per group, where a group is a run of adjacent source rows sharing
            // supplier_id and last_billing_closing_date. Rows of one supplier that are not
            // adjacent therefore land in separate tables. An empty baseData still yields one empty
            // table because the Add after the loop runs unconditionally.
            List<DataTable> ret = new List<DataTable>();
            // Clone copies only the schema, with no rows, so every row made by detail.NewRow has
            // the same columns in the same order and accepts br.ItemArray value for value.
            DataTable detail = baseData.Clone();
            // Records the values of the no column for which the heading step has run. The list is
            // never cleared inside this method, so a no seen in an earlier group still suppresses
            // its heading and blanks date and no in a later group.
            List<object> nameList = new List<object>();
            for (int i = 0; i < baseData.Rows.Count; i++)
            {
                DataRow br = baseData.Rows[i];

                int isDeposit = 0;
                // Only the exact text "1" marks a deposit row. A DBNull value becomes an empty
                // string and falls through to the ordinary-row branch.
                if (ValidationNumeric.IsNumeric(br[$"is_deposit"].ToString()) && br[$"is_deposit"].ToString() == "1")
                {
                    isDeposit = 1;
                }
                if (isDeposit == 1)
                {
                    // Each row carries up to three deposit slots with suffixes _1 to _3, and a
                    // slot is skipped when its deposit_classification value is null. Example:
                    // classifications 1 and 3 filled and 2 null gives a heading plus lines for
                    // slots 1 and 3 only.
                    for (int k = 1; k <= 3; k++)
                    {
                        if (!br.IsNull($"deposit_classification_{k}"))
                        {
                            DataRow r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            // The heading line is built only while handling slot 1. It keeps date
                            // and no, shows no in product_name and clears both amounts. If slot 1
                            // is null but a later slot is filled, no heading is produced.
                            if (k == 1)
                            {
                                r["product_name"] = r["no"];
                                r["sales_amount"] = DBNull.Value;
                                r["deposit_amount_1"] = DBNull.Value;
                                detail.Rows.Add(r);
                            }

                            // This is the method line. Date and no are cleared so that, within a
                            // deposit, only the heading shows them.
                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["date"] = DBNull.Value;
                            r["no"] = DBNull.Value;
                            // The classification integer is cast to DepositType and turned into
                            // display text by EnumDisplayName. A bank name and, for classification
                            // 3, a parsable bill deadline are appended with full-width bars.
                            // Example: classification 3 with a bank and a valid deadline gives
                            // name｜bank｜手形期日：yyyy/MM/dd.
                            var bankName = EnumDisplayName.GetName<PeldeRel.Enums.DepositAndWithdrawalEnum.DepositType>((DepositAndWithdrawalEnum.DepositType)int.Parse(r[$"deposit_classification_{k}"].ToString()));
                            // The column check runs first, so a table without bank_name_k is never
                            // indexed by that name, which the DataRow indexer would reject.
                            if (br.Table.Columns.Contains($"bank_name_{k}") && r[$"bank_name_{k}"] != DBNull.Value)
                            {
                                bankName += "｜";
                                bankName += r[$"bank_name_{k}"];
                            }
                            DateTime billDeadline;
                            // TryParse guards the deadline. A value that does not parse leaves the
                            // text without the deadline part instead of throwing; classifications
                            // other than 3 never get the deadline.
                            if (int.Parse(r[$"deposit_classification_{k}"].ToString()) == 3 && br.Table.Columns.Contains($"bill_deadline_{k}") && r[$"bill_deadline_{k}"] != DBNull.Value && DateTime.TryParse(r[$"bill_deadline_{k}"].ToString(), out billDeadline))
                            {
                                bankName += "｜";
                                bankName += "手形期日：";
                                bankName += billDeadline.ToString("yyyy/MM/dd");
                            }
                            // SplitProjectName receives the target table, the source row, the new
                            // row, the text and the byte width, with the flag false. Only its
                            // returned text is used, as this line's product name.
                            bankName = SplitProjectName(detail, br, r, bankName, splitByteInput, false);
                            r["product_name"] = bankName;
                            r["sales_amount"] = DBNull.Value;
                            r["deposit_amount_1"] = r[$"deposit_amount_{k}"];
                            // An amount line is added only when the slot value is present and not
                            // zero, so an empty or zero deposit adds no line. The value must be
                            // integer text because int.Parse reads it.
                            if (r["deposit_amount_1"] != DBNull.Value && int.Parse(r["deposit_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }

                            // The fee line has the fixed label 振込手数料, takes its amount from
                            // transfer_commission_k and uses the same non-zero rule.
                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["date"] = DBNull.Value;
                            r["no"] = DBNull.Value;
                            r["product_name"] = "振込手数料";
                            r["sales_amount"] = DBNull.Value;
                            r["deposit_amount_1"] = r[$"transfer_commission_{k}"];
                            if (r["deposit_amount_1"] != DBNull.Value && int.Parse(r["deposit_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }

                            // The adjustment line has the fixed label 調整額, takes
                            // adjustment_amount_k and is added only when that amount is non-zero.
                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["date"] = DBNull.Value;
                            r["no"] = DBNull.Value;
                            r["product_name"] = "調整額";
                            r["sales_amount"] = DBNull.Value;
                            r["deposit_amount_1"] = r[$"adjustment_amount_{k}"];
                            if (r["deposit_amount_1"] != DBNull.Value && int.Parse(r["deposit_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }

                            // The note line exists only when the note_k column does, and it is
                            // added only when the note is not DBNull. An empty-string note still
                            // adds a blank line.
                            if (br.Table.Columns.Contains($"note_{k}"))
                            {
                                r = detail.NewRow();
                                r.ItemArray = br.ItemArray;
                                r["date"] = DBNull.Value;
                                r["no"] = DBNull.Value;
                                r["product_name"] = r[$"note_{k}"];
                                r["sales_amount"] = DBNull.Value;
                                r["deposit_amount_1"] = DBNull.Value;
                                if (r["product_name"] != DBNull.Value)
                                {
                                    detail.Rows.Add(r);
                                }
                            }

                        }
                    }
                }
                else
                {
                    // The short project and product names are read from the untouched source row.
                    // They feed the skip check after the heading step.
                    var pn = br["project_name_short"].ToString();
                    var prn = br["product_name_short"].ToString();

                    // A heading line for a value of no is built at most once per call. It requires
                    // the total_row_flag column, a flag other than "1" (not a total row), a no not
                    // yet recorded and a non-empty date. Without total_row_flag, nameList stays
                    // empty and every row goes straight to the detail step.
                    if (detail.Columns.Contains("total_row_flag") && br["total_row_flag"].ToString() != "1" && !nameList.Contains(br["no"]) && !string.IsNullOrEmpty(br["date"].ToString()))
                    {
                        DataRow row1 = detail.NewRow();
                        row1.ItemArray = br.ItemArray;
                        // Without detailed content, the short project name replaces the full one
                        // on the heading.
                        if (!isDetailedContent)
                        {
                            row1["project_name"] = row1["project_name_short"];
                        }
                        if (row1["project_name"] != DBNull.Value && !string.IsNullOrEmpty(row1["project_name"].ToString()))
                        {
                            string projectName1 = row1["project_name"].ToString();
                            // One trailing full-width bar is trimmed. The IsNullOrEmpty guard
                            // above keeps Substring from running on an empty string.
                            if (projectName1.Substring(projectName1.Length - 1) == "｜")
                            {
                                row1["project_name"] = projectName1.Substring(0, projectName1.Length - 1);
                            }

                            projectName1 = row1["project_name"].ToString();
                            // The flag true is passed for the project heading, whereas product
                            // lines pass false. If the returned text differs from the stored
                            // project name, date and no are blanked on this heading.
                            projectName1 = SplitProjectName(detail, br, row1, projectName1, splitByteInput, true);

                            if (row1["project_name"].ToString() == projectName1)
                            {
                                row1["date"] = row1["date"];
                                row1["no"] = row1["no"];
                            }
                            else
                            {
                                row1["date"] = DBNull.Value;
                                row1["no"] = DBNull.Value;
                            }
                            // The heading shows the project text in both project_name and
                            // product_name and clears quantity, unit, price and amount, so it
                            // carries no figures.
                            row1["project_name"] = projectName1;
                            row1["product_name"] = projectName1;
                            row1["quantity"] = DBNull.Value;
                            row1["unit_name"] = DBNull.Value;
                            row1["price"] = DBNull.Value;
                            row1["amount"] = DBNull.Value;
                            detail.Rows.Add(row1);
                        }
                        // The no is recorded even when no heading was added because the project
                        // name was empty, so later rows with this no never retry the heading.
                        nameList.Add(br["no"]);
                    }

                    // The row is dropped when the short project and product names match and
                    // nameList holds an entry equal to that name. List<object>.Contains compares
                    // with Equals, so a stored no matches only if it equals that string.
                    if (pn.Equals(prn) && nameList.Contains(pn))
                    {
                        continue;
                    }

                    // This is the product line, built from a fresh copy of the source row.
                    DataRow r = detail.NewRow();
                    r.ItemArray = br.ItemArray;
                    if (!isDetailedContent)
                    {
                        // Without detailed content, the short product name replaces the full one
                        // before trimming and splitting.
                        r["product_name"] = r["product_name_short"];
                    }
                    if (r["product_name"] != DBNull.Value && !string.IsNullOrEmpty(r["product_name"].ToString()))
                    {
                        string productName = r["product_name"].ToString();
                        if (productName.Substring(productName.Length - 1) == "｜")
                        {
                            r["product_name"] = productName.Substring(0, productName.Length - 1);
                        }

                        productName = r["product_name"].ToString();
                        productName = SplitProjectName(detail, br, r, productName, splitByteInput, false);
                        
                        // When SplitProjectName returns text different from the stored product
                        // name, date and no are cleared and the returned text is stored.
                        if (r["product_name"].ToString() != productName)
                        {
                            r["date"] = DBNull.Value;
                            r["no"] = DBNull.Value;
                            r["product_name"] = productName;

                        }
                    }
                    
                    // The heading step has just recorded br's no, so a row that got a heading has
                    // date and no blanked here. They stay visible only on its heading.
                    if (nameList.Contains(r["no"]))
                    {
                        r["no"] = DBNull.Value;
                        r["date"] = DBNull.Value;
                    }
                    detail.Rows.Add(r);
                }
                // Group break: when the next row has another supplier_id or
                // last_billing_closing_date, the current table is closed and a fresh clone is
                // started. The last row has no successor, so its table is added after the loop.
                if (i + 1 < baseData.Rows.Count)
                {
                    if (br["supplier_id"].ToString() != baseData.Rows[i + 1]["supplier_id"].ToString() || br["last_billing_closing_date"].ToString() != baseData.Rows[i + 1]["last_billing_closing_date"].ToString())
                    {
                        ret.Add(detail);
                        detail = baseData.Clone();
                    }
                }
            }
            ret.Add(detail);
            return ret;
        }
        /// <summary>
        /// データ分割して、配列に格納します
        /// </summary>
        /// <param name="splitByteInput"></param>
        /// <returns></returns>
        protected List<DataTable> SplitReportData_PaymentVB(DataTable baseData, int splitByteInput = 20, bool isDetailedContent = false)
        {
            // Groups on supplier_id and last_payment_closing_date. Unlike the detail variants
            // there is no nameList and no heading step, so each ordinary row yields exactly one
            // output line.
            List<DataTable> ret = new List<DataTable>();
            DataTable detail = baseData.Clone();

            for (int i = 0; i < baseData.Rows.Count; i++)
            {

                DataRow br = baseData.Rows[i];

                int isPaymentlump = 0;
                // Only the exact text "1" in is_paymentlump selects the lump-payment expansion;
                // any other value, including DBNull, takes the ordinary branch.
                if (ValidationNumeric.IsNumeric(br[$"is_paymentlump"].ToString()) && br[$"is_paymentlump"].ToString() == "1")
                {
                    isPaymentlump = 1;
                }
                if (isPaymentlump == 1)
                {
                    // Up to three payment slots with suffixes _1 to _3. A slot is skipped when its
                    // kubun value is null.
                    for (int k = 1; k <= 3; k++)
                    {
                        if (!br.IsNull($"kubun_{k}"))
                        {
                            DataRow r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            // The slot-1 heading puts no into purchase_manage_code, keeps date and
                            // no, and clears the slip code, purchase amount, withdrawal amount,
                            // payment number and summary.
                            if (k == 1)
                            {
                                r["purchase_manage_code"] = r["no"];
                                r["delivery_slip_code"] = DBNull.Value;
                                r["purchase_amount"] = DBNull.Value;
                                r["withdrawal_amount_1"] = DBNull.Value;
                                r["payment_no"] = DBNull.Value;
                                r["summary"] = DBNull.Value;
                                detail.Rows.Add(r);
                            }

                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["date"] = DBNull.Value;
                            r["no"] = DBNull.Value;
                            // The kubun integer is cast to WithdrawalType for its display text.
                            // The bank name and, for kubun 3, a parsable bill deadline are
                            // appended in the same way as for deposits.
                            var bankName = EnumDisplayName.GetName<PeldeRel.Enums.DepositAndWithdrawalEnum.WithdrawalType>((DepositAndWithdrawalEnum.WithdrawalType)int.Parse(r[$"kubun_{k}"].ToString()));
                            if (br.Table.Columns.Contains($"bank_name_{k}") && r[$"bank_name_{k}"] != DBNull.Value)
                            {
                                bankName += "｜";
                                bankName += r[$"bank_name_{k}"];
                            }
                            DateTime billDeadline;
                            if (int.Parse(r[$"kubun_{k}"].ToString()) == 3 && br.Table.Columns.Contains($"bill_deadline_{k}") && r[$"bill_deadline_{k}"] != DBNull.Value && DateTime.TryParse(r[$"bill_deadline_{k}"].ToString(), out billDeadline))
                            {
                                bankName += "｜";
                                bankName += "手形期日：";
                                bankName += billDeadline.ToString("yyyy/MM/dd");
                            }
                            bankName = SplitProjectName(detail, br, r, bankName, splitByteInput, false);
                            r["purchase_manage_code"] = bankName;
                            r["delivery_slip_code"] = DBNull.Value;
                            r["purchase_amount"] = DBNull.Value;
                            r["withdrawal_amount_1"] = r[$"withdrawal_amount_{k}"];
                            r["payment_no"] = DBNull.Value;
                            // The method line carries recital_k as its summary. That column must
                            // exist because, unlike bank_name_k, it is read without a Contains
                            // check.
                            r["summary"] = r[$"recital_{k}"];
                            // The method line is added only when withdrawal_amount_k is present
                            // and non-zero.
                            if (r["withdrawal_amount_1"] != DBNull.Value && int.Parse(r["withdrawal_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }

                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["no"] = DBNull.Value;
                            r["date"] = DBNull.Value;
                            // The fee line takes transfer_fee_k and is added under the same
                            // non-zero rule. The adjustment line below takes adjustment_amount_k
                            // the same way.
                            r["purchase_manage_code"] = "振込手数料";
                            r["delivery_slip_code"] = DBNull.Value;
                            r["purchase_amount"] = DBNull.Value;
                            r["withdrawal_amount_1"] = r[$"transfer_fee_{k}"];
                            r["payment_no"] = DBNull.Value;
                            r["summary"] = DBNull.Value;
                            if (r["withdrawal_amount_1"] != DBNull.Value && int.Parse(r["withdrawal_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }
                            
                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["no"] = DBNull.Value;
                            r["date"] = DBNull.Value;
                            r["purchase_manage_code"] = "調整額";
                            r["delivery_slip_code"] = DBNull.Value;
                            r["purchase_amount"] = DBNull.Value;
                            r["withdrawal_amount_1"] = r[$"adjustment_amount_{k}"];
                            r["payment_no"] = DBNull.Value;
                            r["summary"] = DBNull.Value;
                            if (r["withdrawal_amount_1"] != DBNull.Value && int.Parse(r["withdrawal_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }
                        }
                    }
                }
                else
                {
                    // This ordinary row is copied once, with the short purchase code substituted
                    // unless detailed content is requested.
                    DataRow r = detail.NewRow();
                    r.ItemArray = br.ItemArray;
                    if (!isDetailedContent)
                    {
                        r["purchase_manage_code"] = r["purchase_manage_code_short"];
                    }
                    if (r["purchase_manage_code"] != DBNull.Value && !string.IsNullOrEmpty(r["purchase_manage_code"].ToString()))
                    {
                        string purchase_manage_code = r["purchase_manage_code"].ToString();
                        if (purchase_manage_code.Substring(purchase_manage_code.Length - 1) == "｜")
                        {
                            r["purchase_manage_code"] = purchase_manage_code.Substring(0, purchase_manage_code.Length - 1);
                        }
                        purchase_manage_code = r["purchase_manage_code"].ToString();
                        // Here SplitProjectName is called with the flag true. A changed result
                        // blanks date and no and replaces purchase_manage_code.
                        purchase_manage_code = SplitProjectName(detail, br, r, purchase_manage_code, splitByteInput, true);
                        if (r["purchase_manage_code"].ToString() != purchase_manage_code)
                        {
                            r["date"] = DBNull.Value;
                            r["no"] = DBNull.Value;
                            r["purchase_manage_code"] = purchase_manage_code;
                        }
                    }
                    detail.Rows.Add(r);
                }
                if (i + 1 < baseData.Rows.Count)
                {
                    // Same adjacency split as the other methods, but keyed on
                    // last_payment_closing_date instead of the billing date.
                    if (br["supplier_id"].ToString() != baseData.Rows[i + 1]["supplier_id"].ToString() || br["last_payment_closing_date"].ToString() != baseData.Rows[i + 1]["last_payment_closing_date"].ToString())
                    {
                        ret.Add(detail);
                        detail = baseData.Clone();
                    }
                }
            }
            ret.Add(detail);
            return ret;
        }
        /// <summary>
        /// データ分割して、配列に格納します
        /// </summary>
        /// <param name="splitByteInput"></param>
        /// <returns></returns>
        protected List<DataTable> SplitReportData_PaymentDetailVB(DataTable baseData, int splitByteInput = 20, bool isDetailedContent = false)
        {
            // Mirrors the deposit-detail split for payments. Lump rows use kubun_k slots and
            // WithdrawalType names, and ordinary rows get one purchase_manage_code heading per
            // value of no. Groups break on supplier_id and last_payment_closing_date.
            List<DataTable> ret = new List<DataTable>();
            DataTable detail = baseData.Clone();
            // Holds the no values whose heading step has run. It is never cleared inside this
            // method, so it spans all groups.
            List<object> nameList = new List<object>();
            for (int i = 0; i < baseData.Rows.Count; i++)
            {
                DataRow br = baseData.Rows[i];

                int isPaymentlump = 0;
                if (ValidationNumeric.IsNumeric(br[$"is_paymentlump"].ToString()) && br[$"is_paymentlump"].ToString() == "1")
                {
                    isPaymentlump = 1;
                }
                if (isPaymentlump == 1)
                {
                    for (int k = 1; k <= 3; k++)
                    {
                        if (!br.IsNull($"kubun_{k}"))
                        {
                            DataRow r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            // The slot-1 heading shows no in product_name, keeps date and no, and
                            // clears slip code, amount, withdrawal amount and payment number.
                            if (k == 1)
                            {
                                r["product_name"] = r["no"];
                                r["delivery_slip_code"] = DBNull.Value;
                                r["delivery_slip_code"] = DBNull.Value;
                                r["amount"] = DBNull.Value;
                                r["withdrawal_amount_1"] = DBNull.Value;
                                r["payment_no"] = DBNull.Value;
                                detail.Rows.Add(r);
                            }

                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["date"] = DBNull.Value;
                            r["no"] = DBNull.Value;
                            // The method line takes the WithdrawalType display text plus optional
                            // bank and bill-deadline parts, and uses withdrawal_amount_k as its
                            // amount.
                            var bankName = EnumDisplayName.GetName<PeldeRel.Enums.DepositAndWithdrawalEnum.WithdrawalType>((DepositAndWithdrawalEnum.WithdrawalType)int.Parse(r[$"kubun_{k}"].ToString()));
                            if (br.Table.Columns.Contains($"bank_name_{k}") && r[$"bank_name_{k}"] != DBNull.Value)
                            {
                                bankName += "｜";
                                bankName += r[$"bank_name_{k}"];
                            }
                            DateTime billDeadline;
                            if (int.Parse(r[$"kubun_{k}"].ToString()) == 3 && br.Table.Columns.Contains($"bill_deadline_{k}") && r[$"bill_deadline_{k}"] != DBNull.Value && DateTime.TryParse(r[$"bill_deadline_{k}"].ToString(), out billDeadline))
                            {
                                bankName += "｜";
                                bankName += "手形期日：";
                                bankName += billDeadline.ToString("yyyy/MM/dd");
                            }
                            bankName = SplitProjectName(detail, br, r, bankName, splitByteInput, false);
                            r["product_name"] = bankName;
                            r["delivery_slip_code"] = DBNull.Value;
                            r["amount"] = DBNull.Value;
                            r["withdrawal_amount_1"] = r[$"withdrawal_amount_{k}"];
                            r["payment_no"] = DBNull.Value;
                            if (r["withdrawal_amount_1"] != DBNull.Value && int.Parse(r["withdrawal_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }

                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["no"] = DBNull.Value;
                            r["date"] = DBNull.Value;
                            // The fee line and the adjustment line after it are added only for
                            // non-zero transfer_fee_k and adjustment_amount_k values.
                            r["product_name"] = "振込手数料";
                            r["delivery_slip_code"] = DBNull.Value;
                            r["amount"] = DBNull.Value;
                            r["withdrawal_amount_1"] = r[$"transfer_fee_{k}"];
                            r["payment_no"] = DBNull.Value;
                            if (r["withdrawal_amount_1"] != DBNull.Value && int.Parse(r["withdrawal_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }

                            r = detail.NewRow();
                            r.ItemArray = br.ItemArray;
                            r["no"] = DBNull.Value;
                            r["date"] = DBNull.Value;
                            r["product_name"] = "調整額";
                            r["delivery_slip_code"] = DBNull.Value;
                            r["amount"] = DBNull.Value;
                            r["withdrawal_amount_1"] = r[$"adjustment_amount_{k}"];
                            r["payment_no"] = DBNull.Value;
                            if (r["withdrawal_amount_1"] != DBNull.Value && int.Parse(r["withdrawal_amount_1"].ToString()) != 0)
                            {
                                detail.Rows.Add(r);
                            }

                            // The recital line depends on the recital_k column existing and is
                            // added only when the recital is not DBNull.
                            if (br.Table.Columns.Contains($"recital_{k}"))
                            {
                                r = detail.NewRow();
                                r.ItemArray = br.ItemArray;
                                r["date"] = DBNull.Value;
                                r["no"] = DBNull.Value;
                                r["product_name"] = r[$"recital_{k}"];
                                r["delivery_slip_code"] = DBNull.Value;
                                r["amount"] = DBNull.Value;
                                r["withdrawal_amount_1"] = DBNull.Value;
                                r["payment_no"] = DBNull.Value;
                                if (r["product_name"] != DBNull.Value)
                                {
                                    detail.Rows.Add(r);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Unlike the deposit version, the skip check compares the short purchase code
                    // rather than the short project name with the short product name.
                    var pn = br["purchase_manage_code_short"].ToString();
                    var prn = br["product_name_short"].ToString();

                    // Unlike the deposit version, there is no empty-date condition here, so a
                    // non-total row with an empty date can still get a heading.
                    if (detail.Columns.Contains("total_row_flag") && br["total_row_flag"].ToString() != "1" && !nameList.Contains(br["no"]))
                    {
                        DataRow row1 = detail.NewRow();
                        row1.ItemArray = br.ItemArray;
                        if (!isDetailedContent)
                        {
                            row1["purchase_manage_code"] = row1["purchase_manage_code_short"];
                        }
                        if (row1["purchase_manage_code"] != DBNull.Value && !string.IsNullOrEmpty(row1["purchase_manage_code"].ToString()))
                        {
                            string projectName1 = row1["purchase_manage_code"].ToString();
                            if (projectName1.Substring(projectName1.Length - 1) == "｜")
                            {
                                row1["purchase_manage_code"] = projectName1.Substring(0, projectName1.Length - 1);
                            }
                            projectName1 = row1["purchase_manage_code"].ToString();
                            // The heading text is the trimmed purchase code passed through
                            // SplitProjectName with the flag true. Changed text blanks date and no
                            // on the heading.
                            projectName1 = SplitProjectName(detail, br, row1, projectName1, splitByteInput, true);

                            if (row1["purchase_manage_code"].ToString() == projectName1)
                            {
                                row1["date"] = row1["date"];
                                row1["no"] = row1["no"];
                            }
                            else
                            {
                                row1["date"] = DBNull.Value;
                                row1["no"] = DBNull.Value;
                            }
                            row1["purchase_manage_code"] = projectName1;
                            // The heading mirrors the code into product_name and clears quantity,
                            // unit, price and amount.
                            row1["product_name"] = projectName1;
                            row1["quantity"] = DBNull.Value;
                            row1["unit_name"] = DBNull.Value;
                            row1["price"] = DBNull.Value;
                            row1["amount"] = DBNull.Value;
                            detail.Rows.Add(row1);
                        }
                        // The no is recorded even when the heading was skipped because the
                        // purchase code was empty.
                        nameList.Add(br["no"]);
                    }

                    // The row is dropped when the short purchase code equals the short product
                    // name and nameList holds an entry equal to that string.
                    if (pn.Equals(prn) && nameList.Contains(pn))
                    {
                        continue;
                    }

                    DataRow r = detail.NewRow();
                    r.ItemArray = br.ItemArray;
                    if (!isDetailedContent)
                    {
                        r["product_name"] = r["product_name_short"];
                    }
                    if (r["product_name"] != DBNull.Value && !string.IsNullOrEmpty(r["product_name"].ToString()))
                    {
                        string projectName = r["product_name"].ToString();
                        if (projectName.Substring(projectName.Length - 1) == "｜")
                        {
                            r["product_name"] = projectName.Substring(0, projectName.Length - 1);
                        }
                        projectName = r["product_name"].ToString();
                        projectName = SplitProjectName(detail, br, r, projectName, splitByteInput, false);
                        if (r["product_name"].ToString() != projectName)
                        {
                            r["date"] = DBNull.Value;
                            r["no"] = DBNull.Value;
                            r["product_name"] = projectName;
                            // A changed product text here also clears delivery_slip_code, along
                            // with date and no.
                            r["delivery_slip_code"] = DBNull.Value;
                        }
                    }

                    // Rows whose no already had a heading lose no, slip code and date, leaving
                    // them visible only on the heading.
                    if (nameList.Contains(r["no"]))
                    {
                        r["no"] = DBNull.Value;
                        r["delivery_slip_code"] = DBNull.Value;
                        r["date"] = DBNull.Value;
                    }
                    detail.Rows.Add(r);
                }
                if (i + 1 < baseData.Rows.Count)
                {
                    // The table closes when supplier_id or last_payment_closing_date changes
                    // before the next row; the final table is added after the loop.
                    if (br["supplier_id"].ToString() != baseData.Rows[i + 1]["supplier_id"].ToString() || br["last_payment_closing_date"].ToString() != baseData.Rows[i + 1]["last_payment_closing_date"].ToString())
                    {
                        ret.Add(detail);
                        detail = baseData.Clone();
                    }
                }
            }
            ret.Add(detail);
            return ret;
        }
        #region Commands

        /// <summary>
        /// Created on first read and cached in _PreviewCommand, so later reads return the same
        /// instance with IsCanExecutePreview as its availability check.
        /// </summary>
        public ViewModelCommand PreviewCommand
        {
            get
            {
                if (this._PreviewCommand != null)
                    return this._PreviewCommand;

                this._PreviewCommand = new ViewModelCommand(() =>
                {
                    // The custom-template preview runs only when the option is checked and a sheet
                    // is selected. Otherwise a set IsVBReport flag is cleared first, and both
                    // remaining branches run the standard Preview.
                    if (this.Model.ShowCustomTemplate_IsChecked && this.SelectedSheet!=null)
                    {
                        this.PreviewVB();
                    } 
                    else if (IsVBReport)
                    {
                        IsVBReport = false;
                        Preview();
                    }
                    else
                    {
                        Preview();
                    }
                }, this.IsCanExecutePreview);

                return this._PreviewCommand;
            }
        }

        public ViewModelCommand PrintCommand
        {
            get
            {
                if (this._PrintCommand != null)
                    return this._PrintCommand;

                // Printing follows the same test: the VB print path applies only with the option
                // checked and a sheet selected.
                this._PrintCommand = new ViewModelCommand(() =>
                {
                    if (this.Model.ShowCustomTemplate_IsChecked && this.SelectedSheet != null)
                    {
                        this.PrintAsyncVB();
                    }
                    else
                    {
                        this.PrintAsync();
                    }

                }, this.IsCanExecutePreview);

                return this._PrintCommand;
            }
        }

        public ViewModelCommand ExportPdfCommand
        {
            get
            {
                if (this._ExportPdfCommand != null)
                    return this._ExportPdfCommand;

                // PDF export follows the same custom-template test and shares IsCanExecutePreview.
                this._ExportPdfCommand = new ViewModelCommand(() =>
                {
                    if (this.Model.ShowCustomTemplate_IsChecked && this.SelectedSheet != null)
                    {
                        this.ExportPdfAsyncVB();
                    }
                    else
                    {
                        this.ExportPdfAsync();
                    }
                }, this.IsCanExecutePreview);

                return this._ExportPdfCommand;
            }
        }

        public ViewModelCommand ExportExcelCommand
        {
            get
            {
                if (this._ExportExcelCommand != null)
                    return this._ExportExcelCommand;

                // Excel export follows the same custom-template test and shares
                // IsCanExecutePreview.
                this._ExportExcelCommand = new ViewModelCommand(() =>
                {
                    if (this.Model.ShowCustomTemplate_IsChecked && this.SelectedSheet != null)
                    {
                        this.ExportExcelAsyncVB();
                    }
                    else
                    {
                        this.ExportExcelAsync();
                    }
                   
                }, this.IsCanExecutePreview);

                return this._ExportExcelCommand;
            }
        }

        public ViewModelCommand M_3OpenCommand
        {
            get
            {
                if (this._M_3OpenCommand != null)
                    return this._M_3OpenCommand;

                // M_3 opening uses the same custom-template test, but its availability comes from
                // IsCanExecuteMail rather than IsCanExecutePreview.
                this._M_3OpenCommand = new ViewModelCommand(() =>
                {
                    if (this.Model.ShowCustomTemplate_IsChecked && this.SelectedSheet != null)
                    {
                        this.M_3OpenVB();
                    }
                    else
                    {
                        this.M_3Open();
                    }
                   
                }, this.IsCanExecuteMail);
                return this._M_3OpenCommand;
            }
        }
        /// <summary>
        /// Returns true only for the fourteen listed report types, and only when TargetId is null
        /// or holds at most one entry; any other report type gives false. Example:
        /// C_1ProjectSlipSaleReport with two target ids gives false, and with one gives true.
        /// </summary>
        public bool IsCanExecuteMail()
        {
            switch (this.ReportType)
            {
                case ReportTypes.A_1ProjectSlipEstimateReport:
                case ReportTypes.B_1OrderAcknowledgmentReport:
                case ReportTypes.C_1ProjectSlipSaleReport:
                case ReportTypes.C_2ProjectSlipSaleReport:
                case ReportTypes.C_3ProjectSlipSaleReport:
                case ReportTypes.D_1PurchaseOrderReport:
                case ReportTypes.E_1SubmissionLetterReport:
                case ReportTypes.E_2SubmissionBillReport:
                case ReportTypes.I_1PurchaseOrderReport:
                case ReportTypes.I_2WorkingDirectionsReport:
                case ReportTypes.J_2PurchaseReport:
                case ReportTypes.K_1SubmissionLetterReport:
                case ReportTypes.L_1TotalPaymentFormStandardReport:
                case ReportTypes.L_2TotalPaymentFormDetailReport:
                    #region 兼編集画面
                    // With TargetId null, the lifted comparison of null with 1 is false, so a null
                    // list is treated like a single target.
                    if (this.TargetId?.Count > 1)
                    {
                        return false;
                    }
                    return true;
                #endregion
            }
            return false;
        }
        #endregion
    }
}

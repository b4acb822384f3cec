/*
 * Turns report DataTables into print-ready rows. The three SplitReportData_* methods each copy the
 * schema of their source table with Clone. They then walk the source rows once and write display
 * rows into the copy: lump entries become a header plus one line per slot, and other rows get a
 * heading and a detail row with long names passed through SplitProjectName. SetFixedRow and
 * SetFixedRowSimple then pad the result with blank rows, which _setEmptyRow clears, so that each
 * page or key group reaches a fixed row count. Every new row starts as a copy of a source row's
 * ItemArray, so every table involved must share the source's columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;

namespace PeldeRel.ViewModels
{
    #pragma warning disable 1591

    public partial class Z_6_1ViewModel : DialogViewModelBase
    {

        /// <summary>
        /// 入金明細
        /// </summary>
        /// <param name="baseData">編集する元データ</param>
        /// <param name="splitByteInput">折り返しする文字数</param>
        /// <returns></returns>
        protected List<DataTable> SplitReportData_DepositDetail(DataTable baseData, int splitByteInput = 20, bool isDetailedContent = false)
        {
            // Returns a one-element list built from one pass over baseData. A row whose is_deposit
            // text is exactly "1" is expanded slot by slot, from 1 to 3. Any other row, including
            // null or non-numeric values, goes to the heading/detail path.
            var result = new List<DataTable>();

            // Clone copies columns only and no rows, so every output row is built here and lines
            // up with the source's ItemArray.
            var splitData = baseData.Clone();
            // Holds the "no" values that already have a heading row, so each slip number gets one
            // heading and its later detail rows print without date and number.
            var processedNoList = new List<dynamic>();

            foreach (var row in baseData.Rows.Cast<DataRow>())
            {
                var isPaymentlump = 0;
                // The IsNumeric check runs first, but only the exact text "1" selects the lump
                // path; "01" or "1.0" would fall through to the other path.
                if (ValidationNumeric.IsNumeric(row["is_deposit"].ToString()))
                {
                    if (row["is_deposit"].ToString() == "1")
                    {
                        isPaymentlump = 1;
                    }
                }

                if (isPaymentlump == 1)
                {
                    // A lump row carries up to three payment slots, suffixed _1 to _3. A slot is
                    // used only when its deposit_classification value is not null.
                    for (int i = 1; i <= 3; i++)
                    {
                        if (!row.IsNull($"deposit_classification_{i}"))
                        {
                            DataRow newRow = splitData.NewRow();

                            newRow.ItemArray = row.ItemArray;

                            // The header row, which shows the slip number in product_name, is
                            // emitted only together with slot 1. If slot 1 is null and slot 2 is
                            // set, that entry gets no header row.
                            if (i == 1)
                            {
                                newRow["product_name"] = newRow["no"];
                                newRow["sales_amount"] = DBNull.Value;
                                newRow[$"deposit_amount_1"] = DBNull.Value;
                                splitData.Rows.Add(newRow);
                            }

                            // This is the classification line: it keeps the slot's amount but
                            // drops date and no, so only the header shows them.
                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;
                            // The classification value must parse as an int, or int.Parse throws.
                            // The label is the enum display name, joined to the optional bank name
                            // and bill deadline with "｜".
                            string type = EnumDisplayName.GetName((DepositAndWithdrawalEnum.DepositType)int.Parse(newRow[$"deposit_classification_{i}"].ToString()));


                            if (row.Table.Columns.Contains($"bank_name_{i}")
                                && newRow[$"bank_name_{i}"] != DBNull.Value)
                            {
                                type += "｜";
                                type += newRow[$"bank_name_{i}"];
                            }

                            // Only classification value 3 gets a deadline suffix, and only when
                            // the column exists, is non-null and parses as a date. The date is
                            // formatted as yyyy/MM/dd, for example "｜手形期日：2024/05/31".
                            if (int.Parse(newRow[$"deposit_classification_{i}"].ToString()) == 3
                                && row.Table.Columns.Contains($"bill_deadline_{i}")
                                && newRow[$"bill_deadline_{i}"] != DBNull.Value
                                && DateTime.TryParse(newRow[$"bill_deadline_{i}"].ToString(), out DateTime bill_deadline))
                            {
                                type += "｜";
                                type += "手形期日：";
                                type += bill_deadline.ToString("yyyy/MM/dd");
                            }

                            // The label goes to SplitProjectName along with the output table, both
                            // rows and the wrap width. The value it returns becomes the printed
                            // label.
                            type = SplitProjectName(splitData, row, newRow, type, splitByteInput);

                            newRow["product_name"] = type;
                            newRow["sales_amount"] = DBNull.Value;
                            newRow[$"deposit_amount_1"] = newRow[$"deposit_amount_{i}"];

                            // The slot amount is moved into deposit_amount_1, the column the
                            // report prints. The line is kept only for a non-null, non-zero amount
                            // that int.Parse accepts. A zero-amount slot therefore leaves no
                            // classification line, while its fee and adjustment lines are still
                            // checked.
                            if (newRow["deposit_amount_1"] != DBNull.Value
                                && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }

                            // Fee and adjustment lines follow the same pattern: a fixed label in
                            // product_name, the slot's value in deposit_amount_1, and the same
                            // non-null, non-zero filter.
                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;
                            newRow["product_name"] = "振込手数料";
                            newRow["sales_amount"] = DBNull.Value;
                            newRow[$"deposit_amount_1"] = newRow[$"transfer_commission_{i}"];

                            if (newRow["deposit_amount_1"] != DBNull.Value
                                && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }

                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;
                            newRow["product_name"] = "調整額";
                            newRow["sales_amount"] = DBNull.Value;
                            newRow[$"deposit_amount_1"] = newRow[$"adjustment_amount_{i}"];

                            if (newRow["deposit_amount_1"] != DBNull.Value
                                && int.Parse(newRow["deposit_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }

                            // A note line is added only when the table has a note column for this
                            // slot and the note itself is non-null; it carries no amount.
                            if (row.Table.Columns.Contains($"note_{i}"))
                            {
                                newRow = splitData.NewRow();
                                newRow.ItemArray = row.ItemArray;
                                newRow["date"] = DBNull.Value;
                                newRow["no"] = DBNull.Value;
                                newRow["product_name"] = newRow[$"note_{i}"];
                                newRow["sales_amount"] = DBNull.Value;
                                newRow[$"deposit_amount_1"] = DBNull.Value;

                                if (newRow["product_name"] != DBNull.Value)
                                {
                                    splitData.Rows.Add(newRow);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The short names are read from the source row before any edits; the check
                    // below compares them.
                    var project_name_short = row[$"project_name_short"].ToString();
                    var product_name_short = row[$"product_name_short"].ToString();
                    DataRow newRow;

                    // A heading row is made once per slip number. It needs a total_row_flag
                    // column, a row that is not a total row (flag other than "1"), and a non-empty
                    // date. Because splitData is a clone, the column check also covers row.
                    if (splitData.Columns.Contains("total_row_flag")
                        && row["total_row_flag"].ToString() != "1"
                        && !processedNoList.Contains(row["no"])
                        && !string.IsNullOrEmpty(row["date"].ToString()))
                    {
                        newRow = splitData.NewRow();
                        newRow.ItemArray = row.ItemArray;
                        // Unless detailed content is asked for, the short project name replaces
                        // the full one.
                        if (!isDetailedContent)
                        {
                            newRow["project_name"] = newRow["project_name_short"];
                        }

                        if (newRow["project_name"] != DBNull.Value
                                && !string.IsNullOrEmpty(newRow["project_name"].ToString()))
                        {
                            string project_name = newRow["project_name"].ToString();
                            //最後の文字が「｜」の場合、削除する
                            if (project_name.Substring(project_name.Length - 1) == "｜")
                            {
                                newRow["project_name"] = project_name.Substring(0, project_name.Length - 1);
                            }

                            project_name = newRow["project_name"].ToString();
                            // The heading passes true as the extra argument to SplitProjectName,
                            // while detail lines use the default.
                            project_name = SplitProjectName(splitData, row, newRow, project_name, splitByteInput, true);

                            // 分割していなければ、伝票日付と伝票番号が入る
                            if (newRow["project_name"].ToString() == project_name)
                            {
                                newRow["date"] = newRow["date"];
                                newRow["no"] = newRow["no"];
                            }
                            else
                            {
                                newRow["date"] = DBNull.Value;
                                newRow["no"] = DBNull.Value;
                            }
                            // The heading shows the project text in both name columns and clears
                            // quantity, unit, price and amount, so it reads as a title line.
                            newRow["project_name"] = project_name;
                            newRow["product_name"] = project_name;
                            newRow["quantity"] = DBNull.Value;
                            newRow["unit_name"] = DBNull.Value;
                            newRow["price"] = DBNull.Value;
                            newRow["amount"] = DBNull.Value;

                            splitData.Rows.Add(newRow);
                        }
                        // The number is recorded even when the project name was empty and no
                        // heading was added, so later rows of that slip still lose their date and
                        // number.
                        processedNoList.Add(row["no"]);
                    }

                    // When the two short names differ, a detail row is always written. When they
                    // are equal, it is written only if that name is not already in
                    // processedNoList.
                    if (!project_name_short.Equals(product_name_short)
                        || !processedNoList.Contains(project_name_short))
                    {
                        // The detail row keeps the source's quantities and amounts; only
                        // product_name and possibly date/no change.
                        newRow = splitData.NewRow();
                        newRow.ItemArray = row.ItemArray;
                        if (!isDetailedContent)
                        {
                            newRow["product_name"] = newRow["product_name_short"];
                        }

                        if (newRow["product_name"] != DBNull.Value
                            && !string.IsNullOrEmpty(newRow["product_name"].ToString()))
                        {
                            string product_name = newRow["product_name"].ToString();
                            //最後の文字が「｜」の場合、削除する
                            if (product_name.Substring(product_name.Length - 1) == "｜")
                            {
                                newRow["product_name"] = product_name.Substring(0, product_name.Length - 1);
                            }

                            product_name = newRow["product_name"].ToString();
                            product_name = SplitProjectName(splitData, row, newRow, product_name, splitByteInput);

                            if (newRow["product_name"].ToString() != product_name)
                            {
                                newRow["date"] = DBNull.Value;
                                newRow["no"] = DBNull.Value;
                                newRow["product_name"] = product_name;
                            }
                        }

                        // When the slip's number was already recorded, the detail row blanks date
                        // and no so they print once per slip. For example, three rows with no 101
                        // give one heading plus three detail lines, and 101 appears only on the
                        // heading.
                        if (processedNoList.Contains(newRow["no"]))
                        {
                            newRow["no"] = DBNull.Value;
                            newRow["date"] = DBNull.Value;
                        }

                        splitData.Rows.Add(newRow);
                    }
                }
            }
            // The list always holds exactly one table, with every source row expanded in order.
            result.Add(splitData);

            return result;
        }

        /// <summary>
        /// 支払（入出金）
        /// </summary>
        /// <param name="baseData">編集する元データ</param>
        /// <param name="splitByteInput">折り返しする文字数</param>
        /// <returns></returns>
        protected List<DataTable> SplitReportData_Payment(DataTable baseData, int splitByteInput = 20, bool isDetailedContent = false)
        {
            // Works like the deposit detail split, but for the payment list. The label goes into
            // purchase_manage_code, the amount into withdrawal_amount_1, and the slot is chosen by
            // is_paymentlump and kubun_i; lump entries get no note line.
            var result = new List<DataTable>();

            var splitData = baseData.Clone();

            foreach (var row in baseData.Rows.Cast<DataRow>())
            {
                var isPaymentlump = 0;
                if (ValidationNumeric.IsNumeric(row["is_paymentlump"].ToString()))
                {
                    if (row["is_paymentlump"].ToString() == "1")
                    {
                        isPaymentlump = 1;
                    }
                }

                if (isPaymentlump == 1)
                {
                    // Each of the three slots is used only when kubun_i is non-null. Only slot 1
                    // adds the header row, which carries the slip number in purchase_manage_code.
                    for (int i = 1; i <= 3; i++)
                    {
                        if (!row.IsNull($"kubun_{i}"))
                        {
                            DataRow newRow = splitData.NewRow();

                            newRow.ItemArray = row.ItemArray;

                            if (i == 1)
                            {
                                newRow["purchase_manage_code"] = newRow["no"];
                                newRow["delivery_slip_code"] = DBNull.Value;
                                newRow["purchase_amount"] = DBNull.Value;
                                newRow[$"withdrawal_amount_1"] = DBNull.Value;
                                newRow["payment_no"] = DBNull.Value;
                                newRow["summary"] = DBNull.Value;
                                splitData.Rows.Add(newRow);
                            }

                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;
                            // kubun_i must parse as an int; the value is cast to WithdrawalType
                            // for its display name.
                            string type = EnumDisplayName.GetName(
                                (DepositAndWithdrawalEnum.WithdrawalType)int.Parse(newRow[$"kubun_{i}"].ToString()));

                            if (row.Table.Columns.Contains($"bank_name_{i}")
                                && newRow[$"bank_name_{i}"] != DBNull.Value)
                            {
                                type += "｜";
                                type += newRow[$"bank_name_{i}"];
                            }

                            if (int.Parse(newRow[$"kubun_{i}"].ToString()) == 3
                                && row.Table.Columns.Contains($"bill_deadline_{i}")
                                && newRow[$"bill_deadline_{i}"] != DBNull.Value
                                && DateTime.TryParse(newRow[$"bill_deadline_{i}"].ToString(), out DateTime bill_deadline))
                            {
                                type += "｜";
                                type += "手形期日：";
                                type += bill_deadline.ToString("yyyy/MM/dd");
                            }

                            type = SplitProjectName(splitData, row, newRow, type, splitByteInput);

                            newRow["purchase_manage_code"] = type;
                            newRow["delivery_slip_code"] = DBNull.Value;
                            newRow["purchase_amount"] = DBNull.Value;
                            newRow[$"withdrawal_amount_1"] = newRow[$"withdrawal_amount_{i}"];
                            newRow["payment_no"] = DBNull.Value;
                            // The slot's recital text goes to summary on the classification line
                            // itself, not on a separate line.
                            newRow["summary"] = newRow[$"recital_{i}"];

                            // The classification line is dropped when the slot amount is null or
                            // zero, which also drops its summary text. Fee and adjustment lines
                            // are filtered the same way.
                            if (newRow["withdrawal_amount_1"] != DBNull.Value && int.Parse(newRow["withdrawal_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }

                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["no"] = DBNull.Value;
                            newRow["date"] = DBNull.Value;
                            newRow["purchase_manage_code"] = "振込手数料";
                            newRow["delivery_slip_code"] = DBNull.Value;
                            newRow["purchase_amount"] = DBNull.Value;
                            newRow[$"withdrawal_amount_1"] = newRow[$"transfer_fee_{i}"];
                            newRow["payment_no"] = DBNull.Value;
                            newRow["summary"] = DBNull.Value;

                            if (newRow["withdrawal_amount_1"] != DBNull.Value
                                && int.Parse(newRow["withdrawal_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }

                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["no"] = DBNull.Value;
                            newRow["date"] = DBNull.Value;
                            newRow["purchase_manage_code"] = "調整額";
                            newRow["delivery_slip_code"] = DBNull.Value;
                            newRow["purchase_amount"] = DBNull.Value;
                            newRow[$"withdrawal_amount_1"] = newRow[$"adjustment_amount_{i}"];
                            newRow["payment_no"] = DBNull.Value;
                            newRow["summary"] = DBNull.Value;

                            if (newRow["withdrawal_amount_1"] != DBNull.Value
                                && int.Parse(newRow["withdrawal_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }
                        }
                    }
                }
                else
                {
                    // Non-lump rows give one copied row each here. There is no heading or slip
                    // grouping, unlike the detail variants.
                    var newRow = splitData.NewRow();
                    newRow.ItemArray = row.ItemArray;

                    if (!isDetailedContent)
                    {
                        newRow["purchase_manage_code"] = newRow["purchase_manage_code_short"];
                    }

                    if (newRow["purchase_manage_code"] != DBNull.Value
                        && !string.IsNullOrEmpty(newRow["purchase_manage_code"].ToString()))
                    {
                        string type = newRow["purchase_manage_code"].ToString();
                        //最後の文字が「｜」の場合、削除する
                        if (type.Substring(type.Length - 1) == "｜")
                        {
                            newRow["purchase_manage_code"] = type.Substring(0, type.Length - 1);
                        }

                        type = newRow["purchase_manage_code"].ToString();
                        // A trailing "｜" is removed first, then the text is split with the extra
                        // flag set to true.
                        type = SplitProjectName(splitData, row, newRow, type, splitByteInput, true);


                        // When the returned text differs, date and no are cleared and the returned
                        // text replaces the code. When it matches, the row keeps its date and
                        // number.
                        if (newRow["purchase_manage_code"].ToString() != type)
                        {
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;
                            newRow["purchase_manage_code"] = type;
                        }
                    }

                    splitData.Rows.Add(newRow);
                }
            }
            // As in the other splits, the caller receives a single-table list.
            result.Add(splitData);

            return result;
        }

        /// <summary>
        /// 支払明細
        /// </summary>
        /// <param name="baseData">編集する元データ</param>
        /// <param name="splitByteInput">折り返しする文字数</param>
        /// <returns></returns>
        protected List<DataTable> SplitReportData_PaymentDetail(DataTable baseData, int splitByteInput = 20, bool isDetailedContent = false)
        {
            // Combines the slot expansion of the payment split with the heading/detail grouping of
            // the deposit detail split. Labels go into product_name, and the grouping uses
            // purchase_manage_code.
            var result = new List<DataTable>();

            var splitData = baseData.Clone();
            // Records the slip numbers that already have a heading row, in the same way as the
            // deposit detail split.
            var processedNoList = new List<dynamic>();

            foreach (var row in baseData.Rows.Cast<DataRow>())
            {
                var isPaymentlump = 0;
                if (ValidationNumeric.IsNumeric(row["is_paymentlump"].ToString()))
                {
                    if (row["is_paymentlump"].ToString() == "1")
                    {
                        isPaymentlump = 1;
                    }
                }

                if (isPaymentlump == 1)
                {
                    for (int i = 1; i <= 3; i++)
                    {
                        if (!row.IsNull($"kubun_{i}"))
                        {
                            DataRow newRow = splitData.NewRow();

                            newRow.ItemArray = row.ItemArray;

                            // The slot-1 header puts the slip number in product_name and clears
                            // delivery_slip_code, amount, withdrawal_amount_1 and payment_no.
                            if (i == 1)
                            {
                                newRow["product_name"] = newRow["no"];
                                newRow["delivery_slip_code"] = DBNull.Value;
                                newRow["delivery_slip_code"] = DBNull.Value;
                                newRow["amount"] = DBNull.Value;
                                newRow[$"withdrawal_amount_1"] = DBNull.Value;
                                newRow["payment_no"] = DBNull.Value;
                                splitData.Rows.Add(newRow);
                            }

                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["date"] = DBNull.Value;
                            newRow["no"] = DBNull.Value;
                            string type = EnumDisplayName.GetName(
                                (DepositAndWithdrawalEnum.WithdrawalType)int.Parse(newRow[$"kubun_{i}"].ToString()));

                            if (row.Table.Columns.Contains($"bank_name_{i}")
                                && newRow[$"bank_name_{i}"] != DBNull.Value)
                            {
                                type += "｜";
                                type += newRow[$"bank_name_{i}"];
                            }

                            if (int.Parse(newRow[$"kubun_{i}"].ToString()) == 3
                                && row.Table.Columns.Contains($"bill_deadline_{i}")
                                && newRow[$"bill_deadline_{i}"] != DBNull.Value
                                && DateTime.TryParse(newRow[$"bill_deadline_{i}"].ToString(), out DateTime bill_deadline))
                            {
                                type += "｜";
                                type += "手形期日：";
                                type += bill_deadline.ToString("yyyy/MM/dd");
                            }

                            type = SplitProjectName(splitData, row, newRow, type, splitByteInput);

                            newRow["product_name"] = type;
                            newRow["delivery_slip_code"] = DBNull.Value;
                            newRow["amount"] = DBNull.Value;
                            newRow[$"withdrawal_amount_1"] = newRow[$"withdrawal_amount_{i}"];
                            newRow["payment_no"] = DBNull.Value;

                            if (newRow["withdrawal_amount_1"] != DBNull.Value
                                && int.Parse(newRow["withdrawal_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }

                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["no"] = DBNull.Value;
                            newRow["date"] = DBNull.Value;
                            newRow["product_name"] = "振込手数料";
                            newRow["delivery_slip_code"] = DBNull.Value;
                            newRow["amount"] = DBNull.Value;
                            newRow[$"withdrawal_amount_1"]
                                = newRow[$"transfer_fee_{i}"];
                            newRow["payment_no"] = DBNull.Value;

                            if (newRow["withdrawal_amount_1"] != DBNull.Value
                                && int.Parse(newRow["withdrawal_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }

                            newRow = splitData.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            newRow["no"] = DBNull.Value;
                            newRow["date"] = DBNull.Value;
                            newRow["product_name"] = "調整額";
                            newRow["delivery_slip_code"] = DBNull.Value;
                            newRow["amount"] = DBNull.Value;
                            newRow[$"withdrawal_amount_1"]
                                = newRow[$"adjustment_amount_{i}"];
                            newRow["payment_no"] = DBNull.Value;

                            if (newRow["withdrawal_amount_1"] != DBNull.Value
                                && int.Parse(newRow["withdrawal_amount_1"].ToString()) != 0)
                            {
                                splitData.Rows.Add(newRow);
                            }

                            // The recital becomes its own line here, only when the column exists
                            // and the value is non-null, rather than going into summary.
                            if (row.Table.Columns.Contains($"recital_{i}"))
                            {
                                newRow = splitData.NewRow();
                                newRow.ItemArray = row.ItemArray;
                                newRow["date"] = DBNull.Value;
                                newRow["no"] = DBNull.Value;
                                newRow["product_name"] = newRow[$"recital_{i}"];
                                newRow["delivery_slip_code"] = DBNull.Value;
                                newRow["amount"] = DBNull.Value;
                                newRow[$"withdrawal_amount_1"] = DBNull.Value;
                                newRow["payment_no"] = DBNull.Value;

                                if (newRow["product_name"] != DBNull.Value)
                                {
                                    splitData.Rows.Add(newRow);
                                }
                            }
                        }
                    }
                }
                else
                {
                    var purchase_manage_code_short = row["purchase_manage_code_short"].ToString();
                    var product_name_short = row["product_name_short"].ToString();
                    DataRow newRow;

                    // Unlike the deposit detail heading, this condition does not require a
                    // non-empty date.
                    if (splitData.Columns.Contains("total_row_flag")
                        && row["total_row_flag"].ToString() != "1"
                        && !processedNoList.Contains(row["no"]))
                    {
                        newRow = splitData.NewRow();
                        newRow.ItemArray = row.ItemArray;
                        if (!isDetailedContent)
                        {
                            newRow["purchase_manage_code"] = newRow["purchase_manage_code_short"];
                        }

                        if (newRow["purchase_manage_code"] != DBNull.Value
                                && !string.IsNullOrEmpty(newRow["purchase_manage_code"].ToString()))
                        {
                            string purchase_manage_code = newRow["purchase_manage_code"].ToString();
                            //最後の文字が「｜」の場合、削除する
                            if (purchase_manage_code.Substring(purchase_manage_code.Length - 1) == "｜")
                            {
                                newRow["purchase_manage_code"] = purchase_manage_code.Substring(0, purchase_manage_code.Length - 1);
                            }

                            purchase_manage_code = newRow["purchase_manage_code"].ToString();
                            // The heading text is split with the extra flag set to true. It is
                            // then written to both purchase_manage_code and product_name, and
                            // quantity, unit, price and amount are cleared.
                            purchase_manage_code = SplitProjectName(splitData, row, newRow, purchase_manage_code, splitByteInput, true);

                            // 分割していなければ、日付とNOが入る
                            if (newRow["purchase_manage_code"].ToString() == purchase_manage_code)
                            {
                                newRow["date"] = newRow["date"];
                                newRow["no"] = newRow["no"];
                            }
                            else
                            {
                                newRow["date"] = DBNull.Value;
                                newRow["no"] = DBNull.Value;
                            }
                            newRow["purchase_manage_code"] = purchase_manage_code;
                            newRow["product_name"] = purchase_manage_code;
                            newRow["quantity"] = DBNull.Value;
                            newRow["unit_name"] = DBNull.Value;
                            newRow["price"] = DBNull.Value;
                            newRow["amount"] = DBNull.Value;

                            splitData.Rows.Add(newRow);
                        }
                        processedNoList.Add(row["no"]);
                    }

                    // The detail row is written when the short code and the short product name
                    // differ, or when the short code is not in processedNoList.
                    if (!purchase_manage_code_short.Equals(product_name_short)
                        || !processedNoList.Contains(purchase_manage_code_short))
                    {
                        newRow = splitData.NewRow();
                        newRow.ItemArray = row.ItemArray;
                        if (!isDetailedContent)
                        {
                            newRow["product_name"] = newRow["product_name_short"];
                        }

                        if (newRow["product_name"] != DBNull.Value
                            && !string.IsNullOrEmpty(newRow["product_name"].ToString()))
                        {
                            string product_name = newRow["product_name"].ToString();
                            //最後の文字が「｜」の場合、削除する
                            if (product_name.Substring(product_name.Length - 1) == "｜")
                            {
                                newRow["product_name"] = product_name.Substring(0, product_name.Length - 1);
                            }

                            product_name = newRow["product_name"].ToString();
                            product_name = SplitProjectName(splitData, row, newRow, product_name, splitByteInput);

                            // A changed product name also clears delivery_slip_code, along with
                            // date and no.
                            if (newRow["product_name"].ToString() != product_name)
                            {
                                newRow["date"] = DBNull.Value;
                                newRow["no"] = DBNull.Value;
                                newRow["product_name"] = product_name;
                                newRow["delivery_slip_code"] = DBNull.Value;
                            }
                        }

                        // For a slip that already has a heading, the detail row drops no, delivery
                        // slip code and date, so these print only once per slip.
                        if (processedNoList.Contains(newRow["no"]))
                        { 
                            newRow["no"] = DBNull.Value;
                            newRow["delivery_slip_code"] = DBNull.Value;
                            newRow["date"] = DBNull.Value;
                        }

                        splitData.Rows.Add(newRow);
                    }
                }
            }
            result.Add(splitData);

            return result;
        }

        /// <summary>
        /// Copies baseTable row by row and pads it with blank rows, so pages hold fixed numbers of
        /// rows. Page 1 holds fixRow_p1 + totalRow rows and later pages hold fixRow_p2 + totalRow.
        /// A page_break flag fills the rest of the current page, and the final page is padded to
        /// its full size.
        /// </summary>
        protected DataTable SetFixedRow(DataTable baseTable, int fixRow_p1, int fixRow_p2, int totalRow, string type, bool isCoverBreakdown)
        {
            // A schema-only copy; source rows are appended one at a time, with filler rows in
            // between.
            DataTable result = baseTable.Clone();

            int page = 1;
            int currentFixedRow = 0;

            int iEnd = 0;

            // For a cover breakdown, page 1 uses the later-page size, so every page has the same
            // capacity.
            if (isCoverBreakdown)
            {
                fixRow_p1 = fixRow_p2;
            }


            // type must have at least one character, or Substring throws. Its first letter picks
            // which columns _setEmptyRow clears.
            string prefix = type.Substring(0, 1);

            foreach (DataRow row in baseTable.Rows)
            {
                DataRow newRow;
                newRow = result.NewRow();
                newRow.ItemArray = row.ItemArray;

                var hasPageBreak = false;
                // A page_break column must hold a bool in every row, or the cast fails. The flag
                // is cleared on the copy so the break is not applied twice: the padding below
                // makes it.
                if (result.Columns.Contains("page_break"))
                {
                    hasPageBreak = (bool)newRow["page_break"];
                    newRow["page_break"] = false;
                }

                result.Rows.Add(newRow);


                // The row count is tracked per page and reset to 0 each time a page is closed.
                currentFixedRow++;

                // The page capacity, for example 20 + 2 = 22 on page 1 when fixRow_p1 is 20 and
                // totalRow is 2.
                iEnd = (page == 1 ? fixRow_p1 : fixRow_p2) + totalRow;

                if (hasPageBreak)
                {
                    int roopCountAdded = 0;
                    // Filler rows run from the current count up to the capacity. For example, a
                    // break on the 5th row of a 22-row page adds 17 blank rows, for i = 5 to 21. A
                    // break on the last row of a full page adds none.
                    for (int i = currentFixedRow; i < iEnd; i++)
                    {
                        DataRow dummyRow = result.NewRow();
                        // Each filler row starts as a copy of the first source row and is then
                        // blanked by _setEmptyRow. Columns it leaves alone keep row 0's values.
                        dummyRow.ItemArray = baseTable.Rows[0].ItemArray;
                        if (result.Columns.Contains("page_break"))
                        {
                            dummyRow["page_break"] = false;
                        }
                        _setEmptyRow(type, prefix, ref dummyRow);
                        result.Rows.Add(dummyRow);
                        roopCountAdded++;
                    }
                    page++;
                    currentFixedRow = 0;
                }
                else
                {
                    // Without a break, the page closes when its count reaches capacity. The page 1
                    // branch and the later-page branch do the same thing, since iEnd already
                    // reflects the page.
                    if (page == 1)
                    {
                        // 詰められるだけ詰める
                        if (currentFixedRow >= iEnd)
                        {
                            //次は2ページ目
                            page++;

                            // 初期化
                            currentFixedRow = 0;

                        }
                    }
                    else
                    {
                        if (currentFixedRow >= iEnd)
                        {
                            page++;

                            currentFixedRow = 0;
                        }
                    }
                }
            }

            // 余白埋め
            if (result.Rows.Count > 0)
            {
                // endCount is the total row count the output is padded up to; it stays 0, so no
                // padding is added, if no size below matches.
                int endCount = 0;
                // If everything fits in fixRow_p1 rows, the table is padded to fixRow_p1 without
                // adding totalRow. The Model flag's advance payment option lowers that target by
                // one row.
                if (result.Rows.Count <= fixRow_p1)
                {
                    endCount = fixRow_p1;

                    if (Model.ShowAdvancePayment_IsChecked)
                    {
                        endCount -= 1;
                    }
                }
                else
                {
                    // Finds the first page boundary at or above the current row count, checking up
                    // to 998 later pages.
                    for (int i = 1; i < 999; i++)
                    {
                        // The boundary after page 1 plus i later pages. With fixRow_p1 = 20,
                        // fixRow_p2 = 30 and totalRow = 2, i = 1 gives 20 + 2 + 30 + 0 = 52 and i
                        // = 2 gives 84. A 45-row table is padded to 52.
                        int totalRowsOneOutOfThree = fixRow_p1
                                                     + totalRow
                                                     + (fixRow_p2 * i)
                                                     + (totalRow * (i - 1));
                        if (result.Rows.Count <= totalRowsOneOutOfThree)
                        {
                            endCount = totalRowsOneOutOfThree;

                            break;
                        }
                    }
                }

                // Padding rows are made in the same way as the page-break fillers. No rows are
                // added when the count already meets endCount.
                for (int i = result.Rows.Count; i < endCount; i++)
                {
                    DataRow dummyRow = result.NewRow();
                    dummyRow.ItemArray = baseTable.Rows[0].ItemArray;
                    if (result.Columns.Contains("page_break"))
                    {
                        dummyRow["page_break"] = false;
                    }
                    _setEmptyRow(type, prefix, ref dummyRow);

                    result.Rows.Add(dummyRow);
                }
            }

            return result;
        }

        /// <summary>
        /// Blanks the printable columns of a filler row in place. Each column it touches must exist
        /// in the row's table, or SetField throws.
        /// </summary>
        protected void _setEmptyRow(string type, string prefix, ref DataRow newRow)
        {
            // Types whose first letter is A, B or C, and the type D_1, also lose their heading
            // flag and maker code.
            if (prefix == "A" || prefix == "B" || prefix == "C" || type == "D_1")
            {
                newRow.SetField("heading_flag", DBNull.Value);
                newRow.SetField("maker_cd", DBNull.Value);
            }

            //商品名なし
            if (type != "D_2" && type != "D_3" && type != "D_4" && type != "E_2")
            {
                // Every type except D_2, D_3, D_4 and E_2 also clears name_type.
                newRow.SetField("name_type", DBNull.Value);
            }

            // E_2 skips this block. Since prefix E and the type E_2 match none of the checks
            // above, an E_2 filler keeps every value copied from the first source row. D_2, by
            // contrast, keeps name_type and clears the rest of this list.
            if (type != "E_2")
            {
                newRow.SetField("product_name", DBNull.Value);
                newRow.SetField("quantity", DBNull.Value);
                newRow.SetField("price", DBNull.Value);
                newRow.SetField("unit_name", DBNull.Value);
                newRow.SetField("amount", DBNull.Value);
                newRow.SetField("remark", DBNull.Value);
                newRow.SetField("maker_cd_standard", DBNull.Value);
                newRow.SetField("event_place", DBNull.Value);
                newRow.SetField("place", DBNull.Value);
                newRow.SetField("maker_name", DBNull.Value);
            }
        }

        /// <summary>
        /// Groups consecutive rows by the text of the key column, which defaults to "id". After
        /// each group ends, _setFixedRowSimple_erow is called with that group's first source row
        /// and its row count, and result is passed by reference. H_2 additionally sets page_break
        /// flags inside a group every fixRow_p1 rows.
        /// </summary>
        protected DataTable SetFixedRowSimple(DataTable baseTable, int fixRow_p1, int fixRow_p2, int totalRow, string type, string key = "id")
        {
            DataTable result = baseTable.Clone();

            // bcode is the key of the current group, taken from the first row so that row does not
            // close an empty group. i counts the rows of the current group, and i_dummy_start is
            // the source index where that group began.
            string bcode = "";
            int i_dummy_start = 0;
            int i = 0;

            if (baseTable.Rows.Count > 0)
            {
                bcode = baseTable.Rows[0][key].ToString();
            }

            // The H_2 path needs a page_break column in result. For other types, page breaks are
            // left to the group handler.
            if (type == "H_2")
            {
                var currentRow = 0;

                for (int i2 = 0; i2 < baseTable.Rows.Count; i2++)
                {
                    DataRow newRow = result.NewRow();
                    newRow.ItemArray = baseTable.Rows[i2].ItemArray;

                    // The fixRow_p1 != 0 check comes before the modulo, so a zero size never
                    // divides. With fixRow_p1 = 3, the 4th row of a group sets the flag on the 3rd
                    // and the count starts again. A break therefore falls after every 3 rows of
                    // the same key.
                    if (currentRow >= fixRow_p1 && fixRow_p1 != 0 && currentRow % fixRow_p1 == 0)
                    {
                        // 改ページフラグを立てる
                        result.Rows[result.Rows.Count - 1]["page_break"] = true;
                        currentRow = 0;
                    }

                    result.Rows.Add(newRow);
                    i++;


                    // The last source row always closes its group, so the final group gets its
                    // handler call.
                    if (baseTable.Rows.Count <= i2 + 1)
                    {
                        _setFixedRowSimple_erow(baseTable.Rows[i_dummy_start], ref result, i, fixRow_p1, fixRow_p2, totalRow, type);
                        i_dummy_start = i2 + 1;
                        i = 0;
                        currentRow = 0;
                    }
                    else if (baseTable.Rows[i2][key].ToString() != baseTable.Rows[i2 + 1][key].ToString())
                    {
                        // The group also closes when the next row's key text differs. Keys compare
                        // as strings, so 1 and "1" count as the same key.
                        _setFixedRowSimple_erow(baseTable.Rows[i_dummy_start], ref result, i, fixRow_p1, fixRow_p2, totalRow, type);
                        i_dummy_start = i2 + 1;
                        i = 0;
                        currentRow = 0;
                    }
                    else
                    {
                        currentRow++;
                    }
                }
            }
            else
            {
                // For other types, a key change is noticed when the new group's first row is
                // reached. The previous group is closed before that row is copied.
                for (int j = 0; j < baseTable.Rows.Count; j++)
                {
                    // Only adjacent rows are compared, so a key that appears again after other
                    // keys starts a new group; rows are not sorted here.
                    if (bcode != baseTable.Rows[j][key].ToString())
                    {
                        _setFixedRowSimple_erow(baseTable.Rows[i_dummy_start], ref result, i, fixRow_p1, fixRow_p2, totalRow, type);
                        i_dummy_start = j;
                        i = 0;
                        bcode = baseTable.Rows[j][key].ToString();
                    }

                    DataRow newRow = result.NewRow();
                    newRow.ItemArray = baseTable.Rows[j].ItemArray;

                    result.Rows.Add(newRow);
                    i++;
                }
                // The last group has no following key change, so it is closed here. An empty
                // baseTable produces an empty clone with no handler call.
                if (baseTable.Rows.Count > 0)
                {
                    _setFixedRowSimple_erow(baseTable.Rows[i_dummy_start], ref result, i, fixRow_p1, fixRow_p2, totalRow, type);
                }
            }

            return result;
        }
    }
}

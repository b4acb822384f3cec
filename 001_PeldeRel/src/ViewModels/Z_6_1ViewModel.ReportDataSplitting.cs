/*
 * Reshapes report DataTables into the row layouts the report pages need. It pads tables with blank
 * filler rows up to fixed per-page counts, splits a table into one table per row or one per value
 * of a column, and pulls out heading rows. Filler rows are built by copying an existing row and
 * then nulling the detail columns picked by a type code, so header and grouping values stay on the
 * blank lines. Each method works on Clone() copies or on a table the caller passes in, so the
 * source table is left unchanged. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Threading;
using Livet.Commands;
using Livet.Messaging;
using Livet.EventListeners;
using Livet.Messaging.Information;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Properties;
using GrapeCity.ActiveReports;
using NLog;
using PeldeRel.Infrastructures;


namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {

        #region 固定行関数

        /// <summary>
        /// Appends blank filler rows to result so the detail block ends on a page boundary;
        /// groupNum is the count of rows already placed, fixRow_p1 is the first page's row
        /// capacity, fixRow_p2 each later page's capacity, and totalRow the rows reserved after
        /// each page's block. Each filler row is a copy of baseRow with the type's detail columns
        /// nulled. Rows go straight into the caller's table, and nothing is returned.
        /// </summary>
        private void _setFixedRowSimple_erow(DataRow baseRow, ref DataTable result, int groupNum, int fixRow_p1, int fixRow_p2, int totalRow,string type)
        {

            // With no first-page capacity there is no boundary to fill to, so nothing is added.
            if (fixRow_p1 == 0)
            {
                return;
            }

            // Target row count the filler loop runs up to; if no page boundary at or above
            // groupNum is found it stays 0 and no rows are added.
            int fixRow_mod = 0;

            int fixRow_ad = 0;
            #region PDF
            if (type == "F_1" || type == "F_2")
            {
                // For F_1/F_2 with one total row, a count of exactly 9 is treated as 10. With
                // fixRow_p1 = 10 this gives fixRow_mod = 10, the later range check leaves it at
                // 10, and the loop from 10 to 9 adds nothing, whereas an unchanged 9 would have
                // added one row.
                if (groupNum == 9 && totalRow == 1)
                {
                    groupNum = groupNum + 1;
                }
            }
            #endregion
            #region PDF
            // Rows that fit on the first page are padded up to the first page's capacity.
            if (groupNum <= fixRow_p1)
            {
                //一つ目のページ
                fixRow_mod = fixRow_p1;
            }
            else
            {
                //2つ以降のページ
                int wRow = 0;

                // Finds the first later page whose cumulative end reaches groupNum. With fixRow_p1
                // = 10, fixRow_p2 = 20 and totalRow = 1, page j = 1 ends at 10 + 1 + 20 + 0 = 31
                // and j = 2 ends at 10 + 1 + 40 + 1 = 52, so groupNum = 35 gives fixRow_mod = 52
                // and 17 filler rows. The search stops after j = 998; if groupNum is beyond that,
                // or fixRow_p2 and totalRow are both 0, fixRow_mod stays 0.
                for (int j = 1; j < 999; j++)
                {
                    wRow = fixRow_p1 + totalRow + fixRow_p2 * j + totalRow * (j - 1);
                    //親の固定行の後の数
                    fixRow_ad++;
                    //伝票数が満行の場合も次のページに改ページさせる
                    if (groupNum <= wRow)
                    {
                        fixRow_mod = wRow;
                        break;
                    }
                }
            }
            #endregion
            #region PDF
            // For F_1/F_2 with one total row, counts outside 9..(9 + totalRow) fill to one row
            // short of the boundary. Example: fixRow_p1 = 10 and groupNum = 5 give fixRow_mod = 9,
            // so rows 5 to 8 are added, four in all. Counts inside the range keep the full
            // boundary.
            if (type == "F_1" || type == "F_2")
            {
                if (groupNum >= 9 && groupNum <= 9 + totalRow)
                {

                }
                else
                {
                    if (totalRow == 1)
                    {
                        fixRow_mod = fixRow_mod - 1;
                    }

                }
            }
            #endregion
            //空行埋め
            //確保済みの固定行の数だけ繰り返し
            for (int i = groupNum; i < fixRow_mod; i++)
            {
                //固定行を追加
                DataRow row = result.NewRow();
                // Starts from every value of baseRow so columns the switch does not null keep the
                // base row's values.
                row.ItemArray = baseRow.ItemArray;

                // A type not listed here adds plain copies of baseRow. Columns named without a
                // Contains check must exist in result, or SetField throws ArgumentException.
                switch (type)
                {

                    // Optional amount and classification columns are guarded with Contains, so the
                    // same type code works for tables that have only some of the _1/_2/_3
                    // variants; date, no, project and summary columns are required.
                    case "F_1":
                        row.SetField("date", DBNull.Value);
                        row.SetField("no", DBNull.Value);
                        row.SetField("project_code", DBNull.Value);
                        row.SetField("project_name", DBNull.Value);
                        if (result.Columns.Contains("deposit_classification_1"))
                        {
                            row.SetField("deposit_classification_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_classification_2"))
                        {
                            row.SetField("deposit_classification_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_classification_3"))
                        {
                            row.SetField("deposit_classification_3", DBNull.Value);
                        }
                        if (result.Columns.Contains("sales_amount"))
                        {
                            row.SetField("sales_amount", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_amount_1"))
                        {
                            row.SetField("deposit_amount_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_amount_2"))
                        {
                            row.SetField("deposit_amount_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_amount_3"))
                        {
                            row.SetField("deposit_amount_3", DBNull.Value);
                        }
                        if (result.Columns.Contains("transfer_commission_1"))
                        {
                            row.SetField("transfer_commission_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("transfer_commission_2"))
                        {
                            row.SetField("transfer_commission_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("transfer_commission_3"))
                        {
                            row.SetField("transfer_commission_3", DBNull.Value);
                        }
                        if (result.Columns.Contains("adjustment_amount_1"))
                        {
                            row.SetField("adjustment_amount_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("adjustment_amount_2"))
                        {
                            row.SetField("adjustment_amount_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("adjustment_amount_3"))
                        {
                            row.SetField("adjustment_amount_3", DBNull.Value);
                        }

                        
                        row.SetField("summary", DBNull.Value);
                        // is_deposit is set to the string "0" rather than DBNull, so filler rows
                        // carry a definite value in that column.
                        row.SetField("is_deposit", "0");
                        break;
					// Same as F_1 plus the note and product detail columns, but summary is left as
					// copied from baseRow; the product columns are required.
					case "F_2":
                        row.SetField("date", DBNull.Value);
                        row.SetField("no", DBNull.Value);
                        row.SetField("project_code", DBNull.Value);
                        row.SetField("project_name", DBNull.Value);
                        if (result.Columns.Contains("deposit_classification_1"))
                        {
                            row.SetField("deposit_classification_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_classification_2"))
                        {
                            row.SetField("deposit_classification_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_classification_3"))
                        {
                            row.SetField("deposit_classification_3", DBNull.Value);
                        }
						if (result.Columns.Contains("sales_amount"))
                        {
                            row.SetField("sales_amount", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_amount_1"))
                        {
                            row.SetField("deposit_amount_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_amount_2"))
                        {
                            row.SetField("deposit_amount_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("deposit_amount_3"))
                        {
                            row.SetField("deposit_amount_3", DBNull.Value);
                        }
                        if (result.Columns.Contains("transfer_commission_1"))
                        {
                            row.SetField("transfer_commission_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("transfer_commission_2"))
                        {
                            row.SetField("transfer_commission_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("transfer_commission_3"))
                        {
                            row.SetField("transfer_commission_3", DBNull.Value);
                        }
                        if (result.Columns.Contains("adjustment_amount_1"))
                        {
                            row.SetField("adjustment_amount_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("adjustment_amount_2"))
                        {
                            row.SetField("adjustment_amount_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("adjustment_amount_3"))
                        {
                            row.SetField("adjustment_amount_3", DBNull.Value);
                        }

                        if (result.Columns.Contains("note_1"))
                        {
                            row.SetField("note_1", DBNull.Value);
                        }
                        if (result.Columns.Contains("note_2"))
                        {
                            row.SetField("note_2", DBNull.Value);
                        }
                        if (result.Columns.Contains("note_3"))
                        {
                            row.SetField("note_3", DBNull.Value);
                        }
                        row.SetField("product_cd", DBNull.Value);
                        row.SetField("product_name", DBNull.Value);
                        row.SetField("quantity", DBNull.Value);
                        row.SetField("unit_name", DBNull.Value);
                        row.SetField("price", DBNull.Value);
                        row.SetField("amount", DBNull.Value);
                        row.SetField("is_deposit", "0");
                        

                        break;
					// Every column here is set without a Contains check, so an L_1 table must have
					// all of them.
					case "L_1":
                        row.SetField("date", DBNull.Value);
                        row.SetField("no", DBNull.Value);
                        row.SetField("purchase_manage_code", DBNull.Value);
                        row.SetField("delivery_slip_code", DBNull.Value);
                        row.SetField("kubun_1", DBNull.Value);
                        row.SetField("kubun_2", DBNull.Value);
                        row.SetField("kubun_3", DBNull.Value);
                        row.SetField("purchase_amount", DBNull.Value);
                        row.SetField("purchase_tax", DBNull.Value);
                        row.SetField("total_amount_tax_included", DBNull.Value);
                        row.SetField("withdrawal_amount_1", DBNull.Value);
                        row.SetField("withdrawal_amount_2", DBNull.Value);
                        row.SetField("withdrawal_amount_3", DBNull.Value);
                        row.SetField("transfer_fee_1", DBNull.Value);
                        row.SetField("transfer_fee_2", DBNull.Value);
                        row.SetField("transfer_fee_3", DBNull.Value);
                        row.SetField("adjustment_amount_1", DBNull.Value);
                        row.SetField("adjustment_amount_2", DBNull.Value);
                        row.SetField("adjustment_amount_3", DBNull.Value);
                        row.SetField("summary", DBNull.Value);
                        row.SetField("recital_1", DBNull.Value);
                        row.SetField("recital_2", DBNull.Value);
                        row.SetField("recital_3", DBNull.Value);
                        break;
                    // Like L_1 but clears product detail columns in place of summary and recitals;
                    // all must exist.
                    case "L_2":
                        row.SetField("date", DBNull.Value);
                        row.SetField("no", DBNull.Value);
                        row.SetField("purchase_manage_code", DBNull.Value);
                        row.SetField("delivery_slip_code", DBNull.Value);
                        row.SetField("kubun_1", DBNull.Value);
                        row.SetField("kubun_2", DBNull.Value);
                        row.SetField("kubun_3", DBNull.Value);
                        row.SetField("purchase_amount", DBNull.Value);
                        row.SetField("purchase_tax", DBNull.Value);
                        row.SetField("total_amount_tax_included", DBNull.Value);
                        row.SetField("withdrawal_amount_1", DBNull.Value);
                        row.SetField("withdrawal_amount_2", DBNull.Value);
                        row.SetField("withdrawal_amount_3", DBNull.Value);
                        row.SetField("transfer_fee_1", DBNull.Value);
                        row.SetField("transfer_fee_2", DBNull.Value);
                        row.SetField("transfer_fee_3", DBNull.Value);
                        row.SetField("adjustment_amount_1", DBNull.Value);
                        row.SetField("adjustment_amount_2", DBNull.Value);
                        row.SetField("adjustment_amount_3", DBNull.Value);
                        row.SetField("product_cd", DBNull.Value);
                        row.SetField("product_name", DBNull.Value);
                        row.SetField("quantity", DBNull.Value);
                        row.SetField("unit_name", DBNull.Value);
                        row.SetField("price", DBNull.Value);
                        row.SetField("amount", DBNull.Value);
                        break;
                    // H_2, N_2, O_1 and E_2 each clear only their own detail columns; every column
                    // listed must exist in the table.
                    case "H_2":
                        row.SetField("sales_date", DBNull.Value);
                        row.SetField("project_code", DBNull.Value);
                        row.SetField("project_name", DBNull.Value);
                        row.SetField("total_amount", DBNull.Value);
                        row.SetField("tax_amount", DBNull.Value);
                        row.SetField("total_allocations_amount", DBNull.Value);
                        row.SetField("account_balance", DBNull.Value);
                        break;
                    case "N_2":
                        row.SetField("supplier_name", DBNull.Value);
                        row.SetField("purchase_date", DBNull.Value);
                        row.SetField("purchase_code", DBNull.Value);
                        row.SetField("purchase_name", DBNull.Value);
                        row.SetField("total_amount", DBNull.Value);
                        row.SetField("tax_amount", DBNull.Value);
                        row.SetField("total_amount_tax_included", DBNull.Value);
                        break;
                    case "O_1":
                        row.SetField("project_code", DBNull.Value);
                        row.SetField("project_name", DBNull.Value);
                        row.SetField("status", DBNull.Value);
                        row.SetField("estimate_amount", DBNull.Value);
                        row.SetField("order_amount", DBNull.Value);
                        row.SetField("sale_amount", DBNull.Value);
                        row.SetField("project_cost", DBNull.Value);
                        row.SetField("purchase_order_amount", DBNull.Value);
                        row.SetField("purchase_cost", DBNull.Value);
                        row.SetField("gross_profit_amount", DBNull.Value);
                        row.SetField("gross_profit_rate", DBNull.Value);
                        break;
                    case "E_2":
                        row.SetField("cost_only_title", DBNull.Value);
                        row.SetField("cost_input_key", DBNull.Value);
                        row.SetField("parent_product_name", DBNull.Value);
                        row.SetField("parent_quantity", DBNull.Value);
                        row.SetField("parent_unit_name", DBNull.Value);
                        row.SetField("parent_price", DBNull.Value);
                        row.SetField("parent_amount", DBNull.Value);
                        row.SetField("detail_amount", DBNull.Value);
                        row.SetField("cost_total_amount", DBNull.Value);
                        row.SetField("cost_total_material", DBNull.Value);
                        row.SetField("cost_total_work", DBNull.Value);
                        row.SetField("cost_total_other", DBNull.Value);
                        row.SetField("line_gross_profit", DBNull.Value);
                        row.SetField("parent_detail_amount", DBNull.Value);
                        row.SetField("parent_cost_total_amount", DBNull.Value);
                        row.SetField("parent_cost_total_material", DBNull.Value);
                        row.SetField("parent_cost_total_work", DBNull.Value);
                        row.SetField("parent_cost_total_other", DBNull.Value);
                        row.SetField("parent_line_gross_profit_amount", DBNull.Value);
                        row.SetField("parent_line_gross_profit", DBNull.Value);
                        row.SetField("tab_id", DBNull.Value);
                        row.SetField("tab_name", DBNull.Value);
                        row.SetField("purchase_supplier_name", DBNull.Value);
                        row.SetField("product_name", DBNull.Value);
                        row.SetField("quantity", DBNull.Value);
                        row.SetField("price", DBNull.Value);
                        row.SetField("unit_name", DBNull.Value);
                        row.SetField("amount", DBNull.Value);
                        break;
                }
                // Each filler row is added inside the loop, so fixRow_mod - groupNum rows are
                // appended when that difference is positive.
                result.Rows.Add(row);
            }
        }
        #endregion

        #region データ加工

        /// <summary>
        /// 設定した固定行「数だけ繰り返し
        /// </summary>
        protected DataTable SetFixedRowSimple2(DataTable baseTable, int fixRow, string type)
        {
            // Copies every source row into a same-schema table, then pads it up to fixRow rows; a
            // table already holding fixRow rows or more is returned at its full length, with
            // nothing trimmed.
            DataTable result = baseTable.Clone();
            for (int i = 0; i < baseTable.Rows.Count; i++)
            {
                DataRow row = result.NewRow();
                row.ItemArray = baseTable.Rows[i].ItemArray;
                result.Rows.Add(row);
            }

            // Padding rows copy the first source row, so an empty baseTable with fixRow above 0
            // throws on Rows[0]. Example: 3 source rows and fixRow = 10 add 7 padding rows.
            for (int i = result.Rows.Count; i < fixRow; i++)
            {

                //固定行を追加
                DataRow row = result.NewRow();
                row.ItemArray = baseTable.Rows[0].ItemArray;
                // Padding rows get page_break false, so they do not take on the first row's
                // page_break value.
                if (result.Columns.Contains("page_break"))
                {
                    row["page_break"] = false;
                }
                // H_1 and N_1 clear their amount and supplier columns, which must exist; any other
                // type leaves padding rows as full copies of the first row.
                switch (type)
                {
                    case "H_1":
                        row.SetField("supplier_cd", DBNull.Value);
                        row.SetField("supplier_name", DBNull.Value);
                        row.SetField("prev_receivable_amount", DBNull.Value);
                        row.SetField("current_month_sales_amount", DBNull.Value);
                        row.SetField("current_month_payment_amount", DBNull.Value);
                        row.SetField("current_month_adjustment_amount", DBNull.Value);
                        row.SetField("current_account_balance", DBNull.Value);
                        break;
                    case "N_1":
                        row.SetField("supplier_cd", DBNull.Value);
                        row.SetField("supplier_name", DBNull.Value);
                        row.SetField("prev_payable_amount", DBNull.Value);
                        row.SetField("current_month_stocking_amount", DBNull.Value);
                        row.SetField("current_month_withdrawal_amount", DBNull.Value);
                        row.SetField("current_month_adjustment_amount", DBNull.Value);
                        row.SetField("current_account_balance", DBNull.Value);
                        break;
                    default:
                        break;

                }
                result.Rows.Add(row);

            }
            return result;

        }




        #endregion

        #region データ分割
        #region 1レポート1行分分割
        /// <summary>
        /// 1行分データをそれぞれ格納したDataTableをリストで返す
        /// </summary>
        /// <returns></returns>
        protected List<DataTable> SplitReportData(DataTable baseData)
        {
            //分割結果を格納するList
            List<DataTable> resultList = new List<DataTable>();

            //baseTableの総数分の帳票、DataTableを作成する
            foreach (DataRow row in baseData.Rows.Cast<DataRow>())
            {
                // Each row gets its own clone of the schema, so N input rows give N one-row tables
                // in input order, and an empty input gives an empty list.
                DataTable table = baseData.Clone();
                DataRow newRow = table.NewRow();
                newRow.ItemArray = row.ItemArray;
                table.Rows.Add(newRow);

                resultList.Add(table);
            }

            //分割したデータテーブルのリストを返す
            return resultList;
        }
        #endregion
        #region 指定のカラムでグループ化
        /// <summary>
        /// 指定したカラムでデータをグループ化　カラム値がNULLの行は破棄
        /// </summary>
        /// <returns></returns>
        protected List<DataTable> SplitReportData(DataTable baseData, string groupColumn)
        {
            //分割結果を格納するDictionary
            Dictionary<string, DataTable> resultDic = new Dictionary<string, DataTable>();

            // Rows are grouped by the string form of groupColumn's value, so values of different
            // types that print the same share one table; a missing column throws
            // ArgumentException.
            foreach (DataRow row in baseData.Rows.Cast<DataRow>())
            {
                DataTable table;

                string key = row[groupColumn].ToString();

                //分割したデータテーブルのDictionaryにKeyが存在すればそのDataTableを使用 なければ作成
                if (resultDic.ContainsKey(key))
                {
                    table = resultDic[key];
                }
                else
                {
                    // The first row with a new key creates that group's table, and later rows with
                    // the same key are appended to it in input order.
                    table = baseData.Clone();
                    resultDic.Add(key, table);
                }

                DataRow newRow = table.NewRow();
                newRow.ItemArray = row.ItemArray;
                table.Rows.Add(newRow);
            }

            //分割したデータテーブルのリストを返す
            return resultDic.Values.ToList();
        }
        #endregion

        #region 表題行設定
        /// <summary>
        /// 表題行を取得
        /// </summary>
        /// <param name="itemTypeName">帳票IDの先頭文字で判定>「V」のみ繰り返し回数が異なるが切り出し方は同じ</param>
        /// <returns></returns>
        protected DataTable SplitHeadingRecord(DataTable baseTable, string itemTypeName, string groupName)
        {


            // Collects rows whose name_type is 7 or 8 into a same-schema copy. name_type must
            // parse as an integer, or int.Parse throws FormatException. If the column is absent
            // nothing matches and the empty table is returned.
            DataTable result = baseTable.Clone();
            foreach (DataRow baseRow in baseTable.Rows)
            {
                if (baseTable.Columns.Contains("name_type") && !baseRow.IsNull("name_type"))
                {
                    if (int.Parse(baseRow["name_type"].ToString()) == 7
                        || int.Parse(baseRow["name_type"].ToString()) == 8)
                    {
                        DataRow row = result.NewRow();
                        row.ItemArray = baseRow.ItemArray;
                        // groupName and event_place are read as strings, so they must be
                        // string-typed columns or Field<string> throws InvalidCastException.
                        // event_place is copied into product_name.
                        row.SetField(groupName, baseRow.Field<string>(groupName));

                        row.SetField("product_name", baseRow.Field<string>("event_place"));
                        result.Rows.Add(row);
                    }

                }
            }
            // Padding happens only when at least one row matched, so an input with no heading rows
            // still yields an empty table. firstRow is never null here because a match means
            // baseTable had rows.
            if (result.Rows.Count > 0)
            {
                //グループ数取得用に使用
                DataRow firstRow = baseTable.Rows.Cast<DataRow>().FirstOrDefault();
                int maxRow;
                //判定はカレンダーのみ（itemTypeName.Substring(0, 1)==V）で終日・午後を判定しているので2日分（26行）分出力

                if (itemTypeName.Substring(0, 1) == "V")
                {
                    // Item types starting with "V" are padded to 26 rows and all others to 16. For
                    // example, 3 matching rows with a "V" type get 23 blank rows; a result already
                    // longer than the limit is not trimmed.
                    maxRow = 26;
                }
                else
                {
                    maxRow = 16;
                }

                //作成した行数から足りない分を空行で埋める
                for (int i = result.Rows.Count; i < maxRow; i++)
                {
                    // Padding rows are blank except for the group value taken from the first
                    // source row, so they stay in the same group as the real rows.
                    DataRow row = result.NewRow();
                    row.SetField(groupName, firstRow.Field<string>(groupName));


                    result.Rows.Add(row);

                }
            }
            // The name_type and page_break columns are removed only after filtering and padding,
            // because the filter reads name_type. The removal touches the clone, so baseTable
            // keeps both columns.
            if (result.Columns.Contains("name_type"))
            {
                result.Columns.Remove("name_type");

            }
            if (result.Columns.Contains("page_break"))
            {
                result.Columns.Remove("page_break");
            }
            return result;

        }
        /// <summary>
        /// Applies the same name_type 7 or 8 filter as SplitHeadingRecord but copies matching rows
        /// unchanged, with no product_name change and no padding; it then drops name_type and
        /// page_break from the result. name_type values must parse as integers.
        /// </summary>
        protected DataTable SplitHeadingRecordVB(DataTable baseTable)
        {


            DataTable result = baseTable.Clone();
            foreach (DataRow baseRow in baseTable.Rows)
            {
                if (baseTable.Columns.Contains("name_type") && !baseRow.IsNull("name_type"))
                {
                    if (int.Parse(baseRow["name_type"].ToString()) == 7
                        || int.Parse(baseRow["name_type"].ToString()) == 8)
                    {
                        DataRow row = result.NewRow();
                        row.ItemArray = baseRow.ItemArray;


                        result.Rows.Add(row);
                    }

                }
            }

            // Like SplitHeadingRecord, this removes the columns only after the filter loop has
            // read name_type.
            if (result.Columns.Contains("name_type"))
            {
                result.Columns.Remove("name_type");

            }
            if (result.Columns.Contains("page_break"))
            {
                result.Columns.Remove("page_break");
            }
            return result;

        }
        #endregion
        #endregion
    }
}

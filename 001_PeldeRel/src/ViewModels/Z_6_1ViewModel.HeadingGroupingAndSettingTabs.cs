using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using PeldeRel.Enums;
using PeldeRel.Common;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {

        /// <summary>
        /// Static, so one value is shared across all instances of the view model; it starts as an
        /// empty string.
        /// </summary>
        private static string Static_MailTempFilePath = string.Empty;

        /// <summary>
        /// Sorts rows of baseTable into four tables by their integer name_type: 7 or 8, then 9,
        /// then LC_FIXROW_H_I2_P1, then 11. Each branch builds a display label and can prefix it
        /// with a marker. The tables go to the instance members resultMidashi and resultKaisou01 to
        /// 03, and the first table is also returned. On any exception a message box is shown, and
        /// result1 is returned as built so far, still carrying name_type and page_break.
        /// </summary>
        protected DataTable SplitHeadingRecordVB1(ref DataTable baseTable, ref DataTable resultMidashi, ref DataTable resultKaisou01, ref DataTable resultKaisou02, ref DataTable resultKaisou03)
        {
            
            // Clone copies only the schema, so each output table starts empty with baseTable's
            // columns in the same order; the ItemArray copies below rely on that order.
            DataTable result1 = baseTable.Clone();
            DataTable result2 = baseTable.Clone();
            DataTable result3 = baseTable.Clone();
            DataTable result4 = baseTable.Clone();
            string kiriwake = string.Empty;
            
            try
            {
                foreach (DataRow dr in baseTable.Rows)
                {
                    // Reset for each row so one row's label never carries into the next.
                    kiriwake = string.Empty;
                    // Rows are skipped when the table has no name_type column or the value is
                    // null. A non-integer value makes int.Parse throw, which ends the whole loop
                    // in the catch below.
                    if(baseTable.Columns.Contains("name_type") && !dr.IsNull("name_type"))
                    {
                        // Branches are tested in order, so a value matched by an earlier branch
                        // never reaches a later one; values outside the four cases are dropped.
                        if (int.Parse(dr["name_type"].ToString()) == 7 || int.Parse(dr["name_type"].ToString()) == 8)
                        {
                            DataRow _dr = result1.NewRow();
                            // The label prefers **品名 and falls back to **場所 only when 品名 is
                            // missing, null or empty; if both are empty the label stays empty.
                            if (string.IsNullOrEmpty(kiriwake) && baseTable.Columns.Contains("**品名") && !dr.IsNull("**品名") && dr["**品名"] != System.DBNull.Value) { kiriwake = dr.Field<string>("**品名"); }
                            if (string.IsNullOrEmpty(kiriwake) && baseTable.Columns.Contains("**場所") && !dr.IsNull("**場所") && dr["**場所"] != System.DBNull.Value) { kiriwake = dr.Field<string>("**場所"); }

                                // With ShowItemKaisou_IsChecked the label gets a marker for its
                                // level: for example, 品名 "A" on a name_type 7 row becomes "■A".
                                // The other branches use □, ▲ and △.
                                if (Model.ShowItemKaisou_IsChecked)
                                {
                                    kiriwake = "■" + kiriwake;
                                }
                                // Writes the label into both columns of the source row itself, so
                                // baseTable is changed too. SetField throws if either column is
                                // missing, and the catch reports it.
                                dr.SetField<string>("**場所", kiriwake);
                                dr.SetField<string>("**品名", kiriwake);

                            // Copies all values by position, which works because result1 still has
                            // baseTable's columns at this point.
                            _dr.ItemArray = dr.ItemArray;
                            _dr.SetField<string>("**品名", kiriwake);
                            result1.Rows.Add(_dr);
                        }
                        else if (int.Parse(dr["name_type"].ToString()) == 9)
                        {
                            DataRow _dr2 = result2.NewRow();
                            if (string.IsNullOrEmpty(kiriwake) && baseTable.Columns.Contains("**品名") && !dr.IsNull("**品名") && dr["**品名"] != System.DBNull.Value) { kiriwake = dr.Field<string>("**品名"); }
                            if (string.IsNullOrEmpty(kiriwake) && baseTable.Columns.Contains("**場所") && !dr.IsNull("**場所") && dr["**場所"] != System.DBNull.Value) { kiriwake = dr.Field<string>("**場所"); }

                            if (Model.ShowItemKaisou_IsChecked)
                            {
                                kiriwake = "□" + kiriwake;
                            }
                            dr.SetField<string>("**場所", kiriwake);
                            dr.SetField<string>("**品名", kiriwake);


                            _dr2.ItemArray = dr.ItemArray;
                            _dr2.SetField<string>("**品名", kiriwake);
                            result2.Rows.Add(_dr2);
                        }
                        else if (int.Parse(dr["name_type"].ToString()) == LC_FIXROW_H_I2_P1)
                        {
                            DataRow _dr3 = result3.NewRow();
                            if (string.IsNullOrEmpty(kiriwake) && baseTable.Columns.Contains("**品名") && !dr.IsNull("**品名") && dr["**品名"] != System.DBNull.Value) { kiriwake = dr.Field<string>("**品名"); }
                            if (string.IsNullOrEmpty(kiriwake) && baseTable.Columns.Contains("**場所") && !dr.IsNull("**場所") && dr["**場所"] != System.DBNull.Value) { kiriwake = dr.Field<string>("**場所"); }


                            if (Model.ShowItemKaisou_IsChecked)
                            {
                                kiriwake = "▲" + kiriwake;
                            }
                            dr.SetField<string>("**場所", kiriwake);
                            dr.SetField<string>("**品名", kiriwake);


                            _dr3.ItemArray = dr.ItemArray;
                            _dr3.SetField<string>("**品名", kiriwake);
                            result3.Rows.Add(_dr3);
                        }
                        else if (int.Parse(dr["name_type"].ToString()) == 11)
                        {
                            DataRow _dr4 = result4.NewRow();
                            if (string.IsNullOrEmpty(kiriwake) && baseTable.Columns.Contains("**品名") && !dr.IsNull("**品名") && dr["**品名"] != System.DBNull.Value) { kiriwake = dr.Field<string>("**品名"); }
                            if (string.IsNullOrEmpty(kiriwake) && baseTable.Columns.Contains("**場所") && !dr.IsNull("**場所") && dr["**場所"] != System.DBNull.Value) { kiriwake = dr.Field<string>("**場所"); }

                            if (Model.ShowItemKaisou_IsChecked)
                            {
                                kiriwake = "△" + kiriwake;
                            }
                            dr.SetField<string>("**場所", kiriwake);
                            dr.SetField<string>("**品名", kiriwake);


                            _dr4.ItemArray = dr.ItemArray;
                            _dr4.SetField<string>("**品名", kiriwake);
                            result4.Rows.Add(_dr4);
                        }

                    }
                    

                }

                // Columns are removed only after every row is copied. ItemArray assignment maps by
                // position and would fail or shift values if the output had fewer columns than
                // baseTable.
                if (result1.Columns.Contains("name_type"))
                {
                    result1.Columns.Remove("name_type");
                }
                if(result1.Columns.Contains("page_break"))
                {
                    result1.Columns.Remove("page_break");
                }

                if (result2.Columns.Contains("name_type"))
                {
                    result2.Columns.Remove("name_type");
                }
                if(result2.Columns.Contains("page_break"))
                {
                    result2.Columns.Remove("page_break");
                }

                if (result3.Columns.Contains("name_type"))
                {
                    result3.Columns.Remove("name_type");
                }
                if(result3.Columns.Contains("page_break"))
                {
                    result3.Columns.Remove("page_break");
                }

                if (result4.Columns.Contains("name_type"))
                {
                    result4.Columns.Remove("name_type");
                }
                if(result4.Columns.Contains("page_break"))
                {
                    result4.Columns.Remove("page_break");
                }
                
                // Assigned only after the loop and column cleanup succeed, so on an exception
                // these members keep their previous tables.
                this.resultMidashi  = result1;
                this.resultKaisou01 = result2;
                this.resultKaisou02 = result3;
                this.resultKaisou03 = result4;
                
            }
            catch (Exception ex)
            {
                // Shows the inner exception message as well when there is one.
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return result1;
        }
        /// <summary>
        /// Builds a page-ready table from rows whose heading_flag is 1, mapping event_place into
        /// product_name. It then pads the table with blank rows, first to the first-page size and
        /// then up to the next page boundary given by fixRow_p1, fixRow_p2 and totalRow. name_type
        /// and page_break are removed before returning. baseTable must contain heading_flag,
        /// event_place, product_name, amount, remark and the groupName column.
        /// </summary>
        protected DataTable SplitHeadingRecord2(DataTable baseTable, string itemTypeName, string groupName, int fixRow_p1, int fixRow_p2, int totalRow)
        {
            DataTable result = baseTable.Clone();

            foreach (DataRow dr in baseTable.Rows)
            {
                // A DBNull flag skips the row; a value that is not an integer makes int.Parse
                // throw.
                if (dr["heading_flag"] != System.DBNull.Value && int.Parse(dr["heading_flag"].ToString()) == 1)
                {
                    DataRow _dr = result.NewRow();
                    _dr.ItemArray = dr.ItemArray;
                    _dr.SetField<string>(groupName, dr.Field<string>(groupName));
                    // The heading's product_name shows the row's event_place value.
                    _dr.SetField<string>("product_name", dr.Field<string>("event_place"));
                    result.Rows.Add(_dr);

                }
            }

            //行数を最低枚数でそろえる処理。
            if (result.Rows.Count > 0)
            {
                // Padding rows take their group value from the first row of baseTable, which
                // exists because result already has at least one row.
                DataRow lastRow = baseTable.Rows.Cast<DataRow>().FirstOrDefault();

                #region 行合わせ

                int tgtRow = 0;
                // Requires a non-empty itemTypeName, since Substring(0, 1) throws on an empty
                // string.
                if (itemTypeName.Substring(0, 1) == "V")
                {
                    tgtRow = fixRow_p1;
                }
                else
                {
                    tgtRow = fixRow_p1;
                }
                if (Model.ShowAdvancePayment_IsChecked)
                {
                    tgtRow--;
                }
                // Pads up to fixRow_p1 in both branches, one row less when the advance payment row
                // is shown, so the first page is full before the page-break padding below runs.
                for (int i = result.Rows.Count; i < tgtRow; i++)
                {
                    //空行の追加
                    DataRow _dr = result.NewRow();
                    // Each blank row starts as a copy of the first heading row, so other columns
                    // keep its values. The four text columns are then cleared, and the group
                    // column is set from the first baseTable row.
                    _dr.ItemArray = result.Rows[0].ItemArray;
                    _dr.SetField<string>("event_place", "");
                    _dr.SetField<string>("product_name", "");
                    _dr.SetField<string>("amount", "");
                    _dr.SetField<string>("remark", "");
                    _dr.SetField<string>(groupName, lastRow.Field<string>(groupName));
                    result.Rows.Add(_dr);
                }
                #endregion
            }

            //途中改ページ前後で行を合わせる処理。
            if (result.Rows.Count > 0)
            {
                // over_max_row is the total row count the table is padded up to; it stays 0 when
                // no boundary is found, which adds no rows.
                int over_max_row = 0;
                // A single page targets fixRow_p1, or one fewer when advance payment is shown. In
                // that case, if the count already equals fixRow_p1, nothing is added.
                if (result.Rows.Count <= fixRow_p1)
                {
                    over_max_row = fixRow_p1;
                    if (Model.ShowAdvancePayment_IsChecked)
                    {
                        over_max_row--;
                    }
                }
                else
                {
                    for (int i = 1; i < 999; i++)
                    {
                        // Row count at the end of the i-th following page: the first page, a total
                        // row, i pages of fixRow_p2 rows, and a total row between each. For
                        // fixRow_p1 20, totalRow 1 and fixRow_p2 30, i 1 gives 51 and i 2 gives
                        // 82, so 60 rows are padded to 82.
                        int _over_max_row = fixRow_p1 + totalRow + fixRow_p2 * i + totalRow * (i - 1);
                        // The first boundary not below the current count is taken; counts beyond
                        // the i 998 boundary leave over_max_row at 0.
                        if (result.Rows.Count <= _over_max_row)
                        {
                            over_max_row = _over_max_row;
                            break;
                        }
                    }
                }

                DataRow lastRow = baseTable.Rows.Cast<DataRow>().FirstOrDefault();
                #region 行合わせ

                for (int i = result.Rows.Count; i < over_max_row; i++)
                {
                    //空行の追加
                    DataRow _dr = result.NewRow();
                    _dr.ItemArray = result.Rows[0].ItemArray;
                    _dr.SetField<string>("event_place", "");
                    _dr.SetField<string>("product_name", "");
                    _dr.SetField<string>("amount", "");
                    _dr.SetField<string>("remark", "");
                    _dr.SetField<string>(groupName, lastRow.Field<string>(groupName));
                    result.Rows.Add(_dr);
                }
                #endregion
            }

            //すでにレイアウトに持たせているのでnametypeカラムは削除しておく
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
        /// Builds an index table with one row per input table, copied from that table's first row.
        /// It then pads with blank rows up to a fixed index page size chosen by the first letter of
        /// groupTypeName. tables must be non-empty and each table must have a row; otherwise result
        /// or firstRow is null and the method throws.
        /// </summary>
        protected DataTable SplitGroupingRecord(IList<DataTable> tables, string groupTypeName, string groupName)
        {
            DataTable result = null;

            foreach (DataTable table in tables)
            {
                if (result == null)
                {
                    // The schema comes from the first table only, so later tables need the same
                    // column layout for the ItemArray copy to line up.
                    result = table.Clone();
                }
                DataRow firstRow = table.Rows.Cast<DataRow>().FirstOrDefault();

                DataRow _dr = result.NewRow();
                _dr.ItemArray = firstRow.ItemArray;
                result.Rows.Add(_dr);
            }

            //明細が増えた時用の処理です。
            {
                int fixRow = 0;
                // A first letter of V selects LC_INDEXPAGE_ROWS_V, and any other first letter
                // selects LC_INDEXPAGE_ROWS_H; an empty groupTypeName throws in Substring.
                if (groupTypeName.Substring(0, 1) == "V")
                {
                    fixRow = LC_INDEXPAGE_ROWS_V;
                }
                else
                {
                    fixRow = LC_INDEXPAGE_ROWS_H;
                }

                // Nothing is added when the table already has fixRow rows or more. Blank rows set
                // only groupName and total_amount_tax_included to empty strings and leave other
                // columns at their defaults.
                for (int i = result.Rows.Count; i < fixRow; i++)
                {
                    DataRow _dr = result.NewRow();
                    _dr.SetField<string>(groupName, "");
                    _dr.SetField<string>("total_amount_tax_included", "");
                    result.Rows.Add(_dr);
                }
            }

            //すでにレイアウトに持たせているのでnametypeカラムは削除しておく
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
        /// Replaces the shared tab list with a new one holding only newTab, selected and closable,
        /// then builds a TabController over that list. The controller must be created after the
        /// list so it wraps the new collection. Failures are reported in a message box.
        /// </summary>
        public void LoadSettingTab(string windowName, Control newTab)
        {
            try
            {
                // SettingTabs is static, so this replaces the tab list for every instance of the
                // view model.
                SettingTabs = new ObservableCollection<TabItemEx>();
                SettingTabs.Add(new TabItemEx
                {
                    Header = windowName,
                    Content = newTab,
                    Name = windowName,
                    IsSelected = true,
                    CloseButtonVisibility = TabItemCloseButtonVisibility.Visible
                });

                SettingTabController = new TabController(SettingTabs);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        public ITabController SettingTabController { get; set; }
        public static ObservableCollection<TabItemEx> SettingTabs
        {
            get
            {
                return _SettingTabs;
            }

            set
            {
                // Assigning the same collection instance is ignored; any other value, including
                // null, replaces the stored list.
                if (ReferenceEquals(_SettingTabs, value))
                {
                    return;
                }
                else
                {
                    _SettingTabs = value;
                }
            }
        }

        /// <summary>
        /// Fetches the custom sheet list for the report type in the background. When the call
        /// finishes without a fault, it fills DspList and restores the selected row. The method
        /// returns at once without waiting.
        /// </summary>
        private void SearchCustomSheets(ReportTypes reportType)
        {
            CustomSheetServices _CustomSheetServices = new CustomSheetServices();
            ApiResultModel result = new ApiResultModel();

            // The service is queried with the first three characters of the enum name, so a name
            // shorter than three characters throws inside the task. result is written by the task
            // and read through the closure in the continuation.
            var task_s1 = Task.Run(async () => result = await _CustomSheetServices.GetCustomSheetsListAsync(reportType.ToString().Substring(0, 3)));
            Task.WhenAll(task_s1).ContinueWith(resulTask =>
            {
                // A faulted fetch is ignored, leaving DspList unchanged.
                if (resulTask.IsCompleted && !resulTask.IsFaulted)
                {
                    // 取得完了したらコンボボックスに表示
                    if (result != null && !"[]".Equals(result.ResponseBody))
                    {
                        this.DspList = JsonConvert.DeserializeObject<List<t_custom_sheets>>(result.ResponseBody);
                        // CurrentRow is restored from CustomTemplate_CurrentRow, with null meaning
                        // 0, only if that index is within the new list. For example, a saved row
                        // of 3 is applied only when the list has at least 4 entries.
                        if(this.DspList.Count > (this.CustomTemplate_CurrentRow ?? 0))
                        {
                            this.CurrentRow = this.CustomTemplate_CurrentRow ?? 0;
                        }
                    }
                }
            });
            
        }

        /// <summary>
        /// Signature for a callback that builds API parameters as string key/value pairs.
        /// </summary>
        private delegate Dictionary<string, string> CreateApiParameterHandler();
        /// <summary>
        /// Signature for a callback that turns one DataTable into a list of tables.
        /// </summary>
        private delegate List<DataTable> CreateReportDataHandler(DataTable dt);
    }
}

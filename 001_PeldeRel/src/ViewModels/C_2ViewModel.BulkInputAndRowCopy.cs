/*
 * Implements grid actions on a slip-detail screen: setting quantity, price or purchase supplier on
 * checked rows through a dialog, resetting purchase suppliers from each product's standard
 * supplier, inserting several rows at once, and copying checked rows to the clipboard as JSON. The
 * dialog methods raise a transition message, read the dialog view model's ReturnModel, and act
 * only on OK_CLICKED. The shared state is CenterSlipGrid, the column-name-to-index map and the
 * Details list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Livet.Messaging;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using PeldeRel.Helpers;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using GrapeCity.ActiveReports;
using Google.Apis.Calendar.v3.Data;
using PeldeRel.Enums;
using GrapeCity.Windows.SpreadGrid;
using System.ComponentModel.DataAnnotations;
using Prism.Common;
using PeldeRel.Models.Common;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 一括登録
        /// </summary>
        protected virtual void SelectBulkInput()
        {
            // Reverse lookup from the active column index to its column name. If no entry matches,
            // FirstOrDefault gives a default pair with a null Key, so the next check returns.
            String actColumn = ColumnPosition.FirstOrDefault(x => x.Value == CenterSlipGrid.ActiveColumnIndex).Key;
            // Only the quantity, price and purchase_supplier_cd columns open the bulk dialog; any
            // other column does nothing.
            if (string.IsNullOrEmpty(actColumn) || (!actColumn.Equals("quantity") && !actColumn.Equals("price") && !actColumn.Equals("purchase_supplier_cd"))) return;

            using (var vm = new Z_7_7ViewModel(actColumn))
            {
                Messenger.Raise(new TransitionMessage(vm, "BulkInputCommand"));
                // ReturnModel is read straight after Raise, so this relies on the dialog having
                // closed by then.
                CommonPageDataCollection commonPageDataCollection = vm.ReturnModel;

                if (commonPageDataCollection.ReturnCode != null)
                {
                    switch (commonPageDataCollection.ReturnCode)
                    {
                        case (int)E_CommonReturnStatus.CANCEL:
                            break;
                        case (int)E_CommonReturnStatus.OK_CLICKED:
                            if (actColumn == "quantity" || actColumn == "price")
                            {
                                // For numeric columns the dialog returns the entered text in
                                // DataClass; Convert.ToDecimal throws if that text is not a
                                // number.
                                decimal quantity = Convert.ToDecimal((string)commonPageDataCollection.DataClass);
                                // Quantity keeps two decimals and price none: an input of 1234.567
                                // gives quantity 1234.57 and price 1235.
                                string quantityF2 = quantity.ToString("F2");
                                string quantityF0 = quantity.ToString("F0");

                                //一括登録を選択したセル・行のみ一括変更可能
                                foreach (var row in CenterSlipGrid.Rows)
                                {
                                    // Heading rows are skipped, and only checked rows are changed.
                                    if (!Convert.ToBoolean(row.Cells[_columnPosition["heading_flag"]].Value) && Convert.ToBoolean(row.Cells[_columnPosition["IsChecked"]].Value))
                                    {
                                        if (actColumn.Equals("quantity"))
                                        {
                                            row.Cells[_columnPosition["quantity"]].Value = Convert.ToDecimal(quantityF2);
                                        }
                                        else if (actColumn.Equals("price"))
                                        {
                                            row.Cells[_columnPosition["price"]].Value = Convert.ToDecimal(quantityF0);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For the supplier column DataClass holds a t_project_bases. This
                                // branch tests only IsChecked, without the heading_flag check used
                                // for numeric columns.
                                t_project_bases projectBase = (t_project_bases)commonPageDataCollection.DataClass;
                                foreach (var row in CenterSlipGrid.Rows)
                                {

                                    if (Convert.ToBoolean(row.Cells[_columnPosition["IsChecked"]].Value))
                                    {
                                        // Id, code and name are set together so the three supplier
                                        // cells stay consistent.
                                        row.Cells[_columnPosition["purchase_supplier_id"]].Value = projectBase.id;
                                        row.Cells[_columnPosition["purchase_supplier_cd"]].Value = projectBase.supplier_code;
                                        row.Cells[_columnPosition["purchase_supplier_name"]].Value = projectBase.supplier_name;
                                    }
                                }
                            }
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// 明細一括仕入先変更
        /// </summary>
        protected virtual void BulkSupplier()
        {
            // Runs only while the cost tab is selected; otherwise nothing changes.
            bool result = IsCostSelectedTab();
            if (result)
            {
                try
                {
                    List<t_project_slip_details> slipDetails = Details;
                    for (int i = 0; i < Details.Count(); i++)
                    {
                        var productCd = slipDetails[i].product_cd;
                        if (!String.IsNullOrEmpty(productCd))
                        {
                            //商品Cdで商品情報を取得する
                            m_products product = getProductsByCode(productCd);
                            // A null standard_supplier_id counts as 0, so products without a
                            // positive supplier id, and rows with no product code, keep their
                            // current supplier.
                            if (product != null && (product.standard_supplier_id ?? 0) > 0)
                            {
                                slipDetails[i].purchase_supplier_cd = product.standard_supplier_code;
                                slipDetails[i].purchase_supplier_name = product.standard_supplier_name;
                            }
                        }
                        // Each detail is written back by index, so Details keeps its order and
                        // count.
                        Details[i] = slipDetails[i];
                    }
                    // Raises a change for ProjectDetail so bound views refresh after the loop.
                    this.RaisePropertyChanged("ProjectDetail");
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed; rows updated before the failure keep their
                    // new values.
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                }
            }
        }


        /// <summary>
        /// 複数行へのショートカット
        /// </summary>
        protected virtual void MultiInputRows(bool isAdd = true)
        {
            //複数入力dialogを開く
            using (var vm = new Z_7_11ViewModel(isAdd))
            {
                // Opens the row-count dialog; isAdd is passed both to the dialog and to each
                // insert.
                Messenger.Raise(new TransitionMessage(vm, "MultiInputRowCommand"));
                CommonPageDataCollection commonPageDataCollection = vm.ReturnModel;

                if (commonPageDataCollection.ReturnCode != null)
                {
                    switch (commonPageDataCollection.ReturnCode)
                    {
                        case (int)E_CommonReturnStatus.CANCEL:
                            {
                                break;
                            }
                        case (int)E_CommonReturnStatus.OK_CLICKED:
                            {
                                //選択欄に入力した値を取得以下に格納する
                                decimal multiRow = Convert.ToDecimal((string)commonPageDataCollection.DataClass);


                                // The loop runs while i is below the entered count. An input of 3
                                // inserts three rows, 0 or a negative inserts none, and 2.5
                                // inserts three (i = 0, 1, 2).
                                for (int i = 0; i < multiRow; i++)
                                {
                                    GridInsertRow(isAdd);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// 行コピー
        /// </summary>
        protected virtual void GridRowCopy()
        {
            //選択された行データを取得する
            var copyrows = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.IsChecked).ToList();
            // Rows are deep copied so that clearing identifiers below does not change the rows
            // shown in the grid.
            var deeprows = new List<t_project_slip_details>();
            //行を選択してない場合
            if (copyrows.Count() == 0)
            {
                // With no checked rows an error is shown and nothing is copied.
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "対象" }, MessageBoxDefaultButton.Button1);
                return;
            }


            foreach (var row in copyrows)
            {
                t_project_slip_details deeprow = new t_project_slip_details();
                DeepCopyHelper.DeepCopy(row, deeprow);
                deeprows.Add(deeprow);
            }
            // The first checked row's row_number is saved in SaveCopyRowNumber. This is outside
            // the try, and .Value throws if row_number is null.
            int? RowNumber = copyrows.First().row_number;
            SaveCopyRowNumber = RowNumber.Value;

            try
            {
                deeprows.First().id = null;
                foreach (var item in deeprows)
                {
                    // Id and cost-input keys are cleared so that the copies carry no identity from
                    // their source rows.
                    item.id = null;
                    //入力情報通番
                    item.cost_input_key = null;
                    //入力行No.
                    item.cost_input_row_number = null;
                    //入力親行
                    item.cost_input_parent_row = null;
                }

                // JSONとしてクリップボードに登録
                Clipboard.SetText(Newtonsoft.Json.JsonConvert.SerializeObject(deeprows));
                // コピーした場合のメッセージ
                ShowMessage.ShowInfoMessages(MessageInformation.I0008, new string[] { "コピー" }, MessageBoxDefaultButton.Button1);
                // Checks are cleared only after a successful copy. If serialising or clipboard
                // access throws, no message is shown and the rows stay checked.
                CheckOff();
            }
            catch
            {
                //コピーできなかった時の挙動なし
            }
        }
    }

}

/*
 * Drives the slip-detail grid of C_2ViewModel: it opens the cost-input dialog, offers the discount
 * context menu on the amount cell, checks or unchecks every row, clears discount rows that have no
 * product row above them, and turns one checked row into a legal welfare expenses line before
 * recalculating totals. It also answers two status-and-date questions about the project, builds
 * cost tab captions from system settings, and persists the low-memory option. Most helpers read
 * CenterSlipGrid.ItemsSource as the live List<t_project_slip_details>. Some read cell values
 * through the column-position maps, so the grid rows and that list are assumed to line up by
 * index.
 */
using GrapeCity.Windows.SpreadGrid;
using Infragistics.Windows.Editors;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        #region Variables
        /// <summary>
        /// Every field in this region is static, so its value is shared by all instances of
        /// C_2ViewModel rather than held per window.
        /// </summary>
        public static bool OnLoad { get; set; } = true;

        private static PeldeRel.Models.ProjectDetails _projectDetail = new PeldeRel.Models.ProjectDetails();
        protected static PeldeRel.Models.ProjectDetails _projectDetailCopy = new PeldeRel.Models.ProjectDetails();

        private static PeldeRel.Models.m_slip_item_patterns _slipItemPattern = new PeldeRel.Models.m_slip_item_patterns();
        private static SlipEnum.Type _selectedTabEnum = SlipEnum.Type.ProSubmitLatter;

        /// <summary>
        /// Starts at -1; nothing in this part of the class reads or changes it.
        /// </summary>
        private static int _saveCopyRow = -1;
        private static List<KeyValuePair<int, string>> _bankAccountList = null;

        public static int ProjectBaseId { get; set; } = 0;

        public static string _startColName = "";
        public static string _endColName = "";

        // 2_7_4表示フラグ
        private static bool C_2_7_4ActiveFlag = false;
        #endregion

        #region Properties
        private static PeldeRel.Models.ProjectBases _projectBases = new PeldeRel.Models.ProjectBases();
        #endregion

        private static PeldeRel.Models.t_project_slip_headers _header = null;
        private static List<PeldeRel.Models.t_project_slip_details> _details = null;

        // 原価算出区分が変更されたか判定用
        // 変わっていないならすでに計算した値を返し、変わっていたなら再計算する。
        private static int _lastGrossProfitCalcKubun = -1;

        /// <summary>
        /// 原価入力画面を表示する
        /// </summary>
        /// <param name="TabID">タブID</param>
        /// <param name="key">対象明細</param>
        public void CostInputWindow(int? TabID, t_project_slip_details key)
        {
            // The active cell is saved here so the finally block can put the cursor back after the
            // dialog and the recalculation.
            tempPosition = CenterSlipGrid.ActiveCellPosition;

            try
            {
                // The dialog must be given a name_type 0 row. If another kind of row is passed in,
                // the first name_type 0 row by row_number is used instead.
                if(key.name_type != 0)
                {
                    var queryByParent = (CenterSlipGrid.ItemsSource as List<t_project_slip_details>).Where(w => w.name_type == 0).OrderBy(o => o.row_number).FirstOrDefault();

                    if(queryByParent == null)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0002, new string[] { "入力可能な明細" }, MessageBoxDefaultButton.Button1);
                        // This return is inside the try, so the finally block still runs: totals
                        // are recalculated and auto-saved even though no dialog was shown.
                        return;
                        
                    }
                    key = queryByParent;
                }


                C_2_7_4Window modalWindow = new C_2_7_4Window(TabID, key);
                // メインウィンドウを獲得する
                modalWindow.Owner = System.Windows.Application.Current.MainWindow;
                C_2_7_4ActiveFlag = true;
                // ShowDialog blocks until the user closes the dialog, so everything in finally
                // runs after the cost edits are done.
                modalWindow.ShowDialog();
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
            finally
            {
                // Runs on the dispatcher. IsBusy is raised around the work and cleared in the
                // inner finally, so a failure in recalculation or saving does not leave the view
                // busy.
                CurrentDispatcher.Invoke(() =>
                {
                    try
                    {
                        IsBusy = true;
                        C_2_7_4ActiveFlag = false;
                        c_2_7_4flag = true;
                        string colType = System.Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);
                        // Totals are recalculated before AutoRegistSaveDataC_2_7_4 runs, so the
                        // auto-save sees amounts that include the costs just entered.
                        CalcTotalAmount();
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            AutoRegistSaveDataC_2_7_4(null);
                        }));
                        CenterSlipGrid.ActiveCellPosition = tempPosition;
                        // Settings are reloaded so that IsLowMemory picks up the value now stored
                        // in the configuration; its setter saves only if the value differs.
                        SettingManager.Load();

                        IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                    
                });
            }
        }

        /// <summary>
        /// 値引金額処理
        /// </summary>
        public void DiscountAmount()
        {
            // Row index 0 is excluded along with "no active column", so the first grid row never
            // gets this menu.
            if (CenterSlipGrid.ActiveColumn == null || CenterSlipGrid.ActiveRowIndex <= 0) return;
            // The amount context menu is registered only when the active row is a discount row
            // (name_type 3) and the active column is named "amount".
            if ((int)CenterSlipGrid[CenterSlipGrid.ActiveRowIndex, _columnPosition["name_type"]].Value != 3 || !"amount".Equals(CenterSlipGrid.ActiveColumn.Name)) return;
            RegistContextMenu("Amount");
        }

        /// <summary>
        /// 全選択
        /// </summary>
        public override void CheckOn()
        {
            try
            {
                // This local list shadows the Details property. The loop count comes from
                // this.Details, the flag is set on the grid's item, and that item is then stored
                // into this.Details at the same index.
                var Details = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;

                for (var i = 0; i < this.Details.Count(); i++)
                {
                    Details[i].IsChecked = true;
                    this.Details[i] = Details[i];
                }

                // One notification for "ProjectDetail" after the loop refreshes bindings once
                // instead of once per row.
                this.RaisePropertyChanged("ProjectDetail");
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// 全解除
        /// </summary>
        public override void CheckOff()
        {
            try
            {
                var Details = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;

                for (var i = 0; i < this.Details.Count(); i++)
                {
                    Details[i].IsChecked = false;
                    this.Details[i] = Details[i];
                }

                this.RaisePropertyChanged("ProjectDetail");
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        ///  値引き名称欄を空白にする
        /// </summary>
        protected bool CheckDiscount()
        {
            // Returns true when nothing had to be cleared and false when at least one discount row
            // was blanked.
            var Details = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;
            bool returnFlag = true;
            //第一ループ前に値引き名称が一つもない場合は処理なし
            if (Details.Where(w => w.name_type == 3).FirstOrDefault() != null)
            {
                // Rows are walked from the bottom up. Each discount row (name_type 3) looks upward
                // for any row whose grid cell name_type is 0. Example with rows [3, 0, 3]: row 2
                // finds row 1 and is kept, row 0 has nothing above it and is cleared, and the
                // result is false.
                for (int i = Details.Count() - 1; i >= 0; i--)
                {
                    t_project_slip_details td = Details[i];
                    if (3.Equals(td.name_type))
                    {
                        bool isNeighborRowNullOrProduct = false;
                        //フラグがtrueになる行(値引き名称欄の上からみて最初の「商品」行か「空白」行)が存在すれば
                        // それより上の値引き名称は正常で値を変えないため
                        // それ以外の値引きの商品名のテキストをクリアする
                        if (!((i - 1) < 0))
                        {
                            // The upward search reads name_type from the grid cells rather than
                            // from Details.
                            for (int ii = (i - 1); ii >= 0; ii--)
                            {
                                int nameType = (int)CenterSlipGrid[ii, ColumnPosition["name_type"]].Value;
                                if (nameType == 0)
                                {
                                    isNeighborRowNullOrProduct = true;
                                    break;
                                }
                                
                            }
                        }
                        if (!isNeighborRowNullOrProduct)
                        {
                            // The CellValueChanged handler is detached while the row is blanked so
                            // these edits do not set off the normal cell-change logic. It is
                            // attached again right after.
                            CenterSlipGrid.CellValueChanged -= new EventHandler<CellValueChangedEventArgs>(CellValueChanged);
                            setNameTypeBlank(i);
                            Details[i].amount = null;
                            // Setting name_type to -1 means this row is no longer treated as a
                            // discount row.
                            Details[i].name_type = -1;
                            Details[i].m_tax_id = null;
                            Details[i].tax_rate = null;
                            CenterSlipGrid.CellValueChanged += new EventHandler<CellValueChangedEventArgs>(CellValueChanged);
                            CheckOff();
                            // Checks are cleared and row numbers reassigned after each blanked
                            // row, so the numbering matches what is left in the list.
                            SetGridRowNumber();
                            returnFlag = false;
                        }
                    }
                }
            }
            return returnFlag;
        }

        /// <summary>
        /// 見積中で有効期限を過ぎているかどうか
        /// </summary>
        /// <returns>有効期限を過ぎている場合はfalse</returns>
        protected bool IsEstimatingExpired()
        {
            bool flag = true;

            // 工事進行ステータスが「見積中」の場合
            if (this.ProjectDetail.status == 1)
            {
                // Returns false only when status is 1 and expiration_date is set and earlier than
                // today. An expiration of today still returns true, and a null date never counts
                // as expired.
                if (this.ProjectDetail.expiration_date != null)
                {
                    if (this.ProjectDetail.expiration_date < System.DateTime.Today)
                    {
                        flag = false;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// 成約で請求締日を過ぎているかどうか
        /// </summary>
        /// <returns>請求締済の場合はfalse</returns>
        protected bool IsCeedsClosingDate()
        {
            bool flag = true;

            // 工事進行ステータスが「成約」の場合
            if (this.ProjectDetail.status == 5)
            {
                // All three values must be present; if any is null the result stays true.
                if (this.ProjectDetail.last_billing_closing_date != null && this.ProjectDetail.t_project_slip_invoice_header != null)
                {
                    if (this.ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date != null)
                    {
                        // CompareTo >= 0 means the last billing closing date is on or after the
                        // invoice's target date. Example: last closing 31st, target 31st gives
                        // false; target 1st of the next month gives true.
                        if (this.ProjectDetail.last_billing_closing_date.Value.CompareTo(this.ProjectDetail.t_project_slip_invoice_header.billing_closing_target_date.Value) >= 0)
                        {
                            flag = false;
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// 法定福利費を追加
        /// </summary>
        public Livet.Commands.ViewModelCommand LegalWelfareExpensesToDetailCommand
        {
            get
            {
                // The command is created on first access and reused after that.
                if (_legalWelfareExpensesToDetailCommand == null)
                {
                    _legalWelfareExpensesToDetailCommand = new ViewModelCommand(LegalWelfareExpensesToDetail);
                }
                return _legalWelfareExpensesToDetailCommand;
            }
        }
        protected virtual void LegalWelfareExpensesToDetail()
        {
            try
            {
                var list = new List<PeldeRel.Models.t_project_slip_details>();

                list = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.IsChecked).ToList();

                // Exactly one row must be checked; zero or several rows show an error and change
                // nothing.
                if (list.Count() != 1)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E9999, new string[] { "対象の行を1行チェックしてください" }, MessageBoxDefaultButton.Button1);
                    return;
                }

                // Button2 is the default choice, so the row changes only on an explicit Yes.
                var result = ShowMessage.ShowQuestionMessages(MessageQuestion.Q9999, new string[] { "対象の行に法定福利費額を反映しますか？" }, MessageBoxDefaultButton.Button2);

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    var todel = list.FirstOrDefault();

                    // 訂正な場合
                    if (!IsCostInput)
                    {
                        Header.IsChangedDetails = true;
                    }

                    // 商品行に変更する
                    todel.name_type = 0;
                    // row_number is treated as 1-based, so row_number 5 is grid row 4. The heading
                    // flag is cleared and heading-row settings are removed before the row becomes
                    // a product row.
                    CenterSlipGrid[todel.row_number.Value - 1, ColumnPosition["heading_flag"]].Value = false;
                    HeadingRowUnbondSetting(todel.row_number.Value - 1);

                    // 商品名は法定福利費
                    todel.product_name = "法定福利費";
                    // 金額
                    todel.amount = ProjectDetail.t_project_slip_estimate_header.legal_welfare_expenses_amount;
                    // 区分法定福利費対象外フラグをOFFにする
                    todel.except_legal_flag = 0;

                    // Rows are renumbered first, then every row's subtotal is recalculated, then
                    // the grand total, so the total is built from fresh subtotals.
                    SetGridRowNumber();
                    // 行合計計算

                    foreach (var item in CenterSlipGrid.Rows)
                    {
                        ReCalcSubTotalAmount(item.Index);
                    }

                    // 全体合計計算
                    CalcTotalAmount();


                    // The header is marked changed only outside cost input, matching the check
                    // made before the row was edited.
                    if (!IsCostInput)
                    {
                        SetIsChanged(Header, true);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        public string DispCostTabName1
        {
            get
            {
                // "金額" is added only when the configured name does not already contain it, so "材料"
                // becomes "材料金額" and "材料金額" stays as it is. The same rule applies to tabs 2 and 3.
                if (!SystemSetting.cost_tab_name1.Contains("金額")) return SystemSetting.cost_tab_name1 + "金額";
                else return SystemSetting.cost_tab_name1;
                
                }
        }
        public string DispCostTabName2
        {
            get
            {
                if (!SystemSetting.cost_tab_name2.Contains("金額")) return SystemSetting.cost_tab_name2 + "金額";
                else return SystemSetting.cost_tab_name2;
            }
        }
        public string DispCostTabName3
        {
            get
            {
                if (!SystemSetting.cost_tab_name3.Contains("金額")) return SystemSetting.cost_tab_name3 + "金額";
                else return SystemSetting.cost_tab_name3;
            }
        }

        /// <summary>
        /// D取引先検索実施
        /// </summary>
        public Livet.Commands.ViewModelCommand DsupplierSearchCommand
        {
            get
            {
                if (_dSupplierSearchCommand == null)
                {
                    _dSupplierSearchCommand = new ViewModelCommand(DSupliiersSearch);
                }
                return _dSupplierSearchCommand;
            }
        }
        protected virtual void DSupliiersSearch()
        {
        }

        /// <summary>
        /// 文字数管理(親子シームレス対応)
        /// </summary>
        public PeldeRel.Models.m_lengths mLengths
        {
            get
            {
                return _m_lengths;
            }
            set
            {
                // Assigning a value equal to the current one by == returns early, so no change
                // notification is raised.
                if (_m_lengths == value)
                    return;
                _m_lengths = value;
                RaisePropertyChanged("mLengths");
            }
        }

        public bool IsLowMemory
        {
            get
            {
                return _isLowMemory;
            }
            set
            {
                // Settings are written only on a real change. The file is loaded first so other
                // settings already saved there are kept when it is written back.
                if (_isLowMemory != value)
                {
                    SettingManager.Load();
                    SettingManager.Config.ProjectSlipSupport.IsLowMemory = value;
                    SettingManager.Save();
                    _isLowMemory = value;
                }


                // The notification is raised on every assignment, even when the value did not
                // change.
                RaisePropertyChanged("IsLowMemory");
            }
        }

        /// <summary>
        /// 取引先の期初残高情報を取得して、期初残高かどうかを判定する。
        /// </summary>
        /// <param name="supplier_cd"></param>
        /// <returns></returns>
        private bool IsInitialBalance(string supplier_cd)
        {
            bool isInitialBalance = false;

            // 全取引先情報の取得
            var services = new SupplierServices();
            var result = new ApiResultModel();

            // The lookup runs on a thread-pool task, so its await continues there and not on the
            // calling thread, which then blocks in Wait.
            var t = Task.Run(async () =>
            {
                result = await services.GetSuppliersByCodeAsync(supplier_cd);
                // A null result, a null body, or the literal "[]" all mean no supplier was found,
                // and the result stays false.
                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    var q = JsonConvert.DeserializeObject<PeldeRel.Models.m_suppliers>(result.ResponseBody);
                    if (q != null) isInitialBalance = q.is_initial_balance_customer;
                }
            });

            // Waits at most 20 seconds. If the lookup has not finished by then, false is returned
            // even if the supplier would later turn out to be an initial-balance customer.
            t.Wait(20000);
            return isInitialBalance;
        }
    }
}

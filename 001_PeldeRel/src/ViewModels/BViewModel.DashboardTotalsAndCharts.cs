/*
 * Loads each dashboard panel from its web API endpoint and turns the responses into bound
 * properties, chart point lists and grid rows. Each Get method is guarded by its own completion
 * flag and starts the service call with Task.Run. It then handles the outcome in a ContinueWith
 * continuation: a thrown exception shows message E0033 through CurrentDispatcher, a status of 400
 * or more goes to showErrorMessage, and any other status has its JSON body deserialized into a
 * model. The simple panels store that model and call their SetDmy method, while the budget and
 * sales panels pass it to an Edit method that builds fixed-length CategoryDataPoint lists and
 * ChartGridData rows in thousands. EditAmount, Decimal2Double and EditClosingDate are the shared
 * helpers, and each flag is set after every outcome, so a repeat call on the same instance returns
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Helpers;
using System.Windows.Forms;
using PeldeRel.Service;
using PeldeRel.Models;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    public partial class BViewModel : ViewModelBase
    {

        #region 売上：売上合計
        /// <summary>
        /// 売上：売上合計を取得
        /// </summary>
        private void GetDashBoardSalesSalesTotal()
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedSalesSalesTotal)
            {
                // Returns without touching any property. The flag is set at the end of the
                // continuation whether the call succeeded, returned an error status or threw, and
                // nothing in these methods resets it, so calling again does not retry a failed
                // load.
                return;
            }

            Task t1;
            // Starts as an empty instance so the continuation always has something to read. The
            // Task.Run body replaces it with the service result before t1 completes, and the
            // continuation starts only after that, so it sees the assigned value.
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            // The request runs on the thread pool, and this method returns as soon as the
            // continuation is scheduled. Callers therefore cannot expect SalesSalesTotal to be
            // filled when the method returns.
            t1 = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardSalesSalesTotalAsync();
            });

            // WhenAll over the single task only wraps t1. The continuation runs for every outcome,
            // faults included, so IsCompleted is already true here and the fault has to be
            // detected by the IsFaulted check rather than by an exception.
            Task.WhenAll(t1).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        // Only the message box is marshalled through the Dispatcher. The property
                        // assignments in the success branch below are not wrapped in a Dispatcher
                        // call.
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：売上：売上合計の取得" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            // The status is logged here, and showErrorMessage logs it again before
                            // it picks the dialog text.
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：売上：売上合計の取得");
                        }
                        else
                        {
                            // The whole property is replaced by the deserialized model, and
                            // SetDmySalesSalesTotal then runs against that new value.
                            SalesSalesTotal =  JsonConvert.DeserializeObject<DashboardSalesSalesTotal>(resultModel.ResponseBody);

                            SetDmySalesSalesTotal();
                        }
                    }
                    // This line is reached after all three branches. In the exception branch it
                    // runs only after the dialog code returns, because Dispatcher.Invoke is
                    // synchronous.
                    _IsCompletedSalesSalesTotal = true;
                }
            });

        }
        #endregion
        #region 売掛・買掛：売掛額
        /// <summary>
        /// 売掛・買掛：売掛額
        /// </summary>
        private void GetDashboardCreditAccountsReceivable()
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedCreditAccountsReceivable)
            {
                // Follows the same guard-and-continue pattern as the sales total fetch, with its
                // own flag so that each panel loads independently of the others.
                return;
            }

            Task t1;
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            t1 = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardCreditAccountsReceivableAsync();
            });

            Task.WhenAll(t1).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：売掛・買掛：売掛額の取得" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：売掛・買掛：売掛額の取得");
                        }
                        else
                        {
                            CreditAccountsReceivable = JsonConvert.DeserializeObject<DashboardCreditAccountsReceivable>(resultModel.ResponseBody);

                            // The closing date below is read after SetDmyCreditAccountsReceivable
                            // has run, so the label reflects the property as that call leaves it.
                            // A null date gives an empty ReceivableClosingDate.
                            SetDmyCreditAccountsReceivable();

                            // 締め日付を作成
                            ReceivableClosingDate = EditClosingDate(CreditAccountsReceivable.current_accounts_receivable_closing_date);
                        }
                    }
                    _IsCompletedCreditAccountsReceivable = true;
                }
            });
        }
        #endregion
        #region 売掛・買掛：買掛額
        /// <summary>
        /// 売掛・買掛：買掛額
        /// </summary>
        private void GetDashboardCreditAccountsPayable()
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedCreditAccountsPayable)
            {
                // Uses its own flag, separate from the receivable fetch, so either panel can load
                // or fail without blocking the other.
                return;
            }

            Task t1;
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            t1 = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardCreditAccountsPayableAsync();
            });

            Task.WhenAll(t1).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：売掛・買掛：買掛額" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：売掛・買掛：買掛額");
                        }
                        else
                        {
                            CreditAccountsPayable = JsonConvert.DeserializeObject<DashboardCreditAccountsPayable>(resultModel.ResponseBody);

                            // As with the receivable panel, PayableClosingDate is derived from the
                            // freshly assigned model only after SetDmyCreditAccountsPayable has
                            // run.
                            SetDmyCreditAccountsPayable();

                            // 締め日付を作成
                            PayableClosingDate = EditClosingDate(CreditAccountsPayable.current_accounts_payable_closing_date);
                        }
                    }
                    _IsCompletedCreditAccountsPayable = true;
                }
            });
        }
        #endregion
        #region 売掛・買掛：移動平均表示日（売掛）、移動平均表示日（買掛）
        /// <summary>
        /// 売掛・買掛：移動平均表示日（売掛）、移動平均表示日（買掛）
        /// </summary>
        private string EditClosingDate(DateTime? closingDate)
        {
            // A null date leaves this empty string as the result, so the bound label text is blank
            // rather than showing a placeholder.
            string closingDateString = "";
            if (closingDate.HasValue)
            {
                // Month and day are not zero-padded, and a full-width space is appended. For
                // example, month 3 day 5 gives the four-digit year followed by 3月5日時点 and that
                // trailing space.
                closingDateString = closingDate.Value.ToString("yyyy年M月d日時点　");
            }

            return closingDateString;
        }
        #endregion

        #region 費用：発注・仕入
        /// <summary>
        /// 費用：発注・仕入を取得
        /// </summary>
        private void GetDashBoardCostOrder()
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedCostOrder)
            {
                // Uses the same early return as the other panels. After any outcome, including a
                // failed request, this panel keeps whatever CostOrder already held.
                return;
            }

            Task t1;
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            t1 = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardCostOrderAsync();
            });

            Task.WhenAll(t1).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：費用：発注・仕入の取得" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：費用：発注・仕入の取得");
                        }
                        else
                        {
                            // SetDmyCostOrder runs only after a successful deserialization, never
                            // after an error status or an exception.
                            CostOrder = JsonConvert.DeserializeObject<DashboardCostOrder>(resultModel.ResponseBody);
                            SetDmyCostOrder();
                        }
                    }
                    _IsCompletedCostOrder = true;
                }
            });
        }
        #endregion

        #region 費用：案件原価・仕入額
        /// <summary>
        /// 費用：案件原価・仕入額を取得
        /// </summary>
        private void GetDashBoardCostPurchasing()
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedCostPurchasing)
            {
                // Guarded by its own flag, so the purchasing panel loads at most once per
                // instance, independently of the order panel.
                return;
            }

            Task t1;
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            t1 = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardCostPurchasingAsync();
            });

            Task.WhenAll(t1).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：費用：案件原価・仕入額の取得" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：費用：案件原価・仕入額の取得");
                        }
                        else
                        {
                            // SetDmyCostPurchasing is called only after CostPurchasing has been
                            // replaced by the new model.
                            CostPurchasing = JsonConvert.DeserializeObject<DashboardCostPurchasing>(resultModel.ResponseBody);
                            SetDmyCostPurchasing();
                        }
                    }

                    _IsCompletedCostPurchasing = true;
                }
            });
        }
        #endregion
        #region 費用：費用

        /// <summary>
        /// 費用：費用を取得
        /// </summary>
        private void GetDashBoardCostCost()
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedCostCost)
            {
                // Returns at once after the first attempt, whatever that attempt's outcome was.
                return;
            }

            Task t1;
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            t1 = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardCostCostAsync();
            });

            Task.WhenAll(t1).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：費用：費用の取得" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：費用：費用の取得");
                        }
                        else
                        {
                            // The deserialized model replaces CostCost before SetDmyCostCost runs.
                            CostCost = JsonConvert.DeserializeObject<DashboardCostCost>(resultModel.ResponseBody);
                            SetDmyCostCost();
                        }
                    }
                    _IsCompletedCostCost = true;
                }
            });
        }
        #endregion

        #region 目標予算:月別集計
        /// <summary>
        /// 目標予算:月別集計を取得
        /// </summary>
        private void GetDashBoardBudgetMonthly()
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedBudgetMonthly)
            {
                // Once the first attempt has finished, none of the monthly or this-month budget
                // chart properties are rebuilt by later calls.
                return;
            }

            Task t1;
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            t1 = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardBudgetMonthlyAsync();
            });

            Task.WhenAll(t1).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：目標予算：月別集計の取得" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：目標予算：月別集計の取得");
                        }
                        else
                        {
                            // The model itself is not stored. Every monthly and this-month chart
                            // and grid property is derived from it by EditBudgetMonthlyChartData.
                            var budgetMonthly = JsonConvert.DeserializeObject<DashboardBudgetMonthly>(resultModel.ResponseBody);
                            EditBudgetMonthlyChartData(budgetMonthly);
                        }
                    }
                    _IsCompletedBudgetMonthly = true;
                }
            });
        }

        /// <summary>
        /// 目標予算:月別集計を編集
        /// </summary>
        private void EditBudgetMonthlyChartData(DashboardBudgetMonthly budgetMonthly)
        {
            // Both the grid text and the chart values are divided by 1000. For example, a budget
            // of 1,234,567 becomes the grid text 1,235, because EditAmount rounds, and the chart
            // value 1234.567.
            int unit = 1000; // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応

            #region 月別グラフ
            // dc1 and the three grids make up the twelve-slot monthly chart. grid1_1 holds month
            // labels, grid1_2 budgets and grid1_3 results, and index i lines them up column by
            // column.
            var dc1 = new List<CategoryDataPoint>();
            var grid1_1 = new ChartGridData();
            var grid1_2 = new ChartGridData();
            var grid1_3 = new ChartGridData();
            // 月別売り上げグラフに合わせた機能追加です。
            DateTime dt = DateTime.Now;
            #endregion
            #region 選択月グラフ
            // This second set receives only the columns whose month label matches the current
            // month, so it is empty when no label matches.
            var dc2 = new List<CategoryDataPoint>();
            var grid2_1 = new ChartGridData();
            var grid2_2 = new ChartGridData();
            var grid2_3 = new ChartGridData();
            #endregion


            // Always runs twelve times, whatever the API returned. Shorter lists are padded with
            // blank grid cells and zero chart points, and entries past the twelfth are ignored.
            for (int i = 0; i < 12; i++)
            {
                var thisMonth = false;

                #region 年月
                // A label counts as the current month only when it splits into exactly two parts:
                // the current year as plain digits, then the month as two digits. A label with an
                // unpadded month such as year/3 never matches.
                if (i < budgetMonthly.months.Count)
                {
                    var month = budgetMonthly.months[i];
                    grid1_1.Cols.Add(month);
                    var monthText = month.Split('/');

                    // 今月は、別グラフでも集約する
                    if (monthText.Length == 2)
                    {
                        if (monthText[0].Equals(dt.Year.ToString())
                            && monthText[1].Equals(dt.Month.ToString("00")))
                        {
                            thisMonth = true; //今月が表示月なら、集計を追加表示する
                        }
                    }
                }
                else
                {
                    // A padded slot has a blank month label, can never be flagged as the current
                    // month, and still gets a data point so the chart keeps twelve columns.
                    grid1_1.Cols.Add("");
                }
                #endregion

                #region 月別グラフ
                var dataPoint = new CategoryDataPoint();

                #region 目標予算
                if (i < budgetMonthly.budgets.Count)
                {
                    // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                    grid1_2.Cols.Add(EditAmount(budgetMonthly.budgets[i] / unit));
                    // A null budget becomes 0 on the chart through Decimal2Double and the text "0"
                    // through EditAmount. A missing index instead leaves the grid cell blank while
                    // the chart shows 0, so the chart cannot tell the two cases apart.
                    dataPoint.Value1 = Decimal2Double(budgetMonthly.budgets[i]) / unit; // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                }
                else
                {
                    grid1_2.Cols.Add("");
                    dataPoint.Value1 = 0;
                }
                #endregion
                #region 実績合計
                // Results are padded on their own count, separately from budgets, so the two lists
                // may differ in length in this section.
                if (i < budgetMonthly.results.Count)
                {
                    // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                    grid1_3.Cols.Add(EditAmount(budgetMonthly.results[i] / unit));
                    dataPoint.Value2 = Decimal2Double(budgetMonthly.results[i]) / unit; // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                }
                else
                {
                    grid1_3.Cols.Add("");
                    dataPoint.Value2 = 0;
                }
                #endregion

                dc1.Add(dataPoint);
                #endregion




                #region 選択月グラフ

                // 月別売り上げグラフに合わせた機能追加です。
                // 今月であれば、選択月グラフのリストにセットします
                // 並び、合わせ、表示のレイアウトは変更

                if (thisMonth)
                {
                    var dataPoint2 = new CategoryDataPoint();

                    // This branch indexes months, budgets and results at i without checking their
                    // lengths. It relies on both amount lists having an entry for every month
                    // label that matched, and a shorter list would raise an index-out-of-range
                    // exception here.
                    grid2_1.Cols.Add(budgetMonthly.months[i]);

                    #region 目標予算
                    // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                    grid2_2.Cols.Add(EditAmount(budgetMonthly.budgets[i] / unit));
                    // Uses the same thousands scaling as the monthly column, so the this-month bar
                    // and its column in the twelve-month chart show identical values.
                    dataPoint2.Value1 = Decimal2Double(budgetMonthly.budgets[i]) / unit; // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                    #endregion

                    #region 実績合計
                    // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                    grid2_3.Cols.Add(EditAmount(budgetMonthly.results[i] / unit));
                    dataPoint2.Value2 = Decimal2Double(budgetMonthly.results[i]) / unit; // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                    #endregion

                    dc2.Add(dataPoint2);
                }
                #endregion









            }

            #region グラフ作成
            // Each chart and grid property receives a newly built object rather than having its
            // existing one modified.
            this.BudgetMonthlyChartData = dc1;
            this.BudgetMonthlyGridMonths = grid1_1;
            this.BudgetMonthlyGridBudgets = grid1_2;
            this.BudgetMonthlyGridResults = grid1_3;
            #endregion



            // 月別売り上げグラフに合わせた機能追加です。
            #region グラフ作成
            this.BudgetThisMonthChartData = dc2;
            // Assigned even when dc2 and the grids are empty, so a stale this-month chart from an
            // earlier data set is replaced by an empty one.
            this.BudgetThisMonthGridMonths = grid2_1;
            this.BudgetThisMonthGridBudgets = grid2_2;
            this.BudgetThisMonthGridResults = grid2_3;
            #endregion

        }
        #endregion
        #region 目標予算：年別集計
        /// <summary>
        /// 目標予算:年別集計を取得
        /// </summary>
        private void GetDashBoardBudgetYearly()
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedBudgetYearly)
            {
                // Uses the same one-shot guard, with its own flag separate from the monthly budget
                // fetch.
                return;
            }

            Task t1;
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            t1 = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardBudgetYearlyAsync();
            });

            Task.WhenAll(t1).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：目標予算：年別集計の取得" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：目標予算：年別集計の取得");
                        }
                        else
                        {
                            // As with the monthly budget, only the derived chart and grid
                            // properties keep the data.
                            var budgetYearly = JsonConvert.DeserializeObject<DashboardBudgetYearly>(resultModel.ResponseBody);
                            EditBudgetYearlyChartData(budgetYearly);
                        }
                    }
                    _IsCompletedBudgetYearly = true;
                }
            });
        }

        /// <summary>
        /// 目標予算:年別集計を編集
        /// </summary>
        private void EditBudgetYearlyChartData(DashboardBudgetYearly budgetYearly)
        {
            // Dividing by 1000 here keeps the yearly figures on the same thousands scale as the
            // monthly budget chart.
            int unit = 1000; // 月別売り上げグラフに合わせ、千円単位で表示する
            var dc = new List<CategoryDataPoint>();
            var grid1 = new ChartGridData();
            var grid2 = new ChartGridData();
            var grid3 = new ChartGridData();
            // Three fixed columns, one per year, padded with blanks and zeros the same way as the
            // monthly chart when fewer years arrive.
            for (int i = 0; i < 3; i++)
            {
                #region 年
                if (i < budgetYearly.years.Count)
                {
                    grid1.Cols.Add(budgetYearly.years[i]);
                }
                else
                {
                    grid1.Cols.Add("");
                }
                #endregion

                var dataPoint = new CategoryDataPoint();

                #region 目標予算
                if (i < budgetYearly.budgets.Count)
                {
                    // The decimal division happens before EditAmount, so the grid shows rounded
                    // thousands. A null budget stays null through the division and prints as "0".
                    grid2.Cols.Add(EditAmount(budgetYearly.budgets[i] / unit));
                    dataPoint.Value1 = Decimal2Double(budgetYearly.budgets[i]) / unit; // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                }
                else
                {
                    grid2.Cols.Add("");
                    dataPoint.Value1 = 0;
                }
                #endregion
                #region 実績合計
                if (i < budgetYearly.results.Count)
                {
                    grid3.Cols.Add(EditAmount(budgetYearly.results[i] / unit));
                    dataPoint.Value2 = Decimal2Double(budgetYearly.results[i]) / unit; // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                }
                else
                {
                    grid3.Cols.Add("");
                    dataPoint.Value2 = 0;
                }
                #endregion

                dc.Add(dataPoint);
            }

            #region グラフ作成
            this.BudgetYearlyChartData = dc;
            this.BudgetYearlyGridYears = grid1;
            this.BudgetYearlyGridBudgets = grid2;
            this.BudgetYearlyGridResults = grid3;
            #endregion
        }
        #endregion
        #region 売上：月別集計
        /// <summary>
        /// 売上:月別集計を取得
        /// </summary>
        private void GetDashBoardSalesTotal(int startYear, int endYear)
        {
            // すでにTask実行済の場合はすぐに復帰
            if (_IsCompletedSalesTotal)
            {
                // Once a sales load has finished, a second call with different years does nothing,
                // because this flag is checked before the arguments are used.
                return;
            }

            Task t1;
            ApiResultModel resultModel = new ApiResultModel();
            DashBoardServices dashBoardServices = new DashBoardServices();

            t1 = Task.Run(async () =>
            {
                // startYear and endYear are used only for the request. The column count further
                // down comes from _PeriodStartYearDateTime and _PeriodEndYearDateTime, whose
                // .Value is read, so both must have values when the response arrives.
                resultModel = await dashBoardServices.GetDashboardSalesTotalAsync(startYear, endYear);
            });

            Task.WhenAll(t1).ContinueWith(result =>
            {
                // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                int unit = 1000;

                if (result.IsCompleted)
                {
                    if (result.IsFaulted) // 例外発生の場合はDispatcher経由で「検索に失敗しました。」を表示
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：売上集計の取得" }, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else // Task正常終了の場合
                    {
                        if (resultModel.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                            showErrorMessage(resultModel, "ダッシュボード：売上集計の取得");
                        }
                        else
                        {
                            var salesTotal = JsonConvert.DeserializeObject<DashboardSalesTotal>(resultModel.ResponseBody);

                            // 月項目を
                            // R4/10
                            // 11
                            int perYears = (_PeriodEndYearDateTime.Value.Year - _PeriodStartYearDateTime.Value.Year + 1) * 12;
                            // Twelve columns are counted per year of the stored period: a single
                            // year gives 12 and two consecutive years give 24. Labels are
                            // rewritten only when the count is exactly 24.
                            for (int i = 0; i < salesTotal.months.Count; i++)
                            {
                                // When the count is 24, each label must contain a slash, because
                                // month[1] is read; a label without one would fail at that index.
                                var month = salesTotal.months[i].Split('/');

                                // パーテーション数合否チェック
                                if (perYears == 24)
                                {
                                    // Splits a label A/B into two lines, with A on top and B on
                                    // the second line padded by two spaces on each side, which
                                    // narrows the labels for 24 columns.
                                    salesTotal.months[i] = string.Format("{0}\n  {1}  ", month[0], month[1]);
                                }
                                // 「グラフは千円単位で表示し、「千円」とグラフ下にキャプション表示」をするための対応
                                salesTotal.results[i] = salesTotal.results[i] / unit;
                            }

                            // The results loop above has already scaled amounts to thousands and
                            // assumes results has at least as many entries as months.
                            // EditSalesMonthlyChartData therefore does no scaling of its own,
                            // unlike the budget edit methods.
                            EditSalesMonthlyChartData(salesTotal);
                        }
                    }
                    _IsCompletedSalesTotal = true;
                }
            });
        }

        /// <summary>
        /// 売上:月別集計を編集
        /// </summary>
        private void EditSalesMonthlyChartData(DashboardSalesTotal salesTotal)
        {
            var dc = new List<CategoryDataPoint>();
            var grid1 = new ChartGridData();
            var grid2 = new ChartGridData();

            // Recomputed from the same period fields, so the column count matches the label
            // rewrite done in GetDashBoardSalesTotal. Labels and amounts beyond the count are
            // dropped, and missing ones are padded.
            int perYears = (_PeriodEndYearDateTime.Value.Year - _PeriodStartYearDateTime.Value.Year + 1) * 12;
            for (int i = 0; i < perYears; i++)
            {
                #region 月
                if (i < salesTotal.months.Count)
                {
                    grid1.Cols.Add(salesTotal.months[i]);
                }
                else
                {
                    grid1.Cols.Add("");
                }
                #endregion

                var dataPoint = new CategoryDataPoint();

                #region 金額
                if (i < salesTotal.results.Count)
                {
                    // A null result still gets the grid text "0" and a chart value of 0. Only
                    // indexes past the end of the list get a blank cell.
                    grid2.Cols.Add(EditAmount(salesTotal.results[i]));
                    dataPoint.Value1 = Decimal2Double(salesTotal.results[i]);
                }
                else
                {
                    grid2.Cols.Add("");
                    dataPoint.Value1 = 0;
                }
                #endregion

                dc.Add(dataPoint);
            }

            // Exactly 12 columns select the one-year layout values. Every other count, including
            // 24 and anything larger, gets the 24-column set, and the visibility is stored as the
            // enum's name string.
            if (perYears == 12)
            {
                // 月別で色々ずらすんじゃ
                SalesMonthlyVisiblity = Visibility.Collapsed.ToString();
                SalesMonthlyMonthsThickness = SalesMonthlyMonthsThickness12;
                SalesMonthlySalesThickness = SalesMonthlySalesThicknes12;
                SalesMonthlyWidth = SalesMonthlyWidth12;
                SalesTotalHeight = SalesTotalHeight12; // SalesTotal Height;
                GraphChartHeight = GraphChartHeight12; // Budget Height;
                MonthlySalesHeight = MonthlySalesHeight12; // Chart1 Height;
                SalesChart1Height = SalesChart1Height12; // Chart2 Height;
                SalesChart2Height = SalesChart2Height12; // Chart3 Height;
            }
            else
            {
                // visual
                SalesMonthlyVisiblity = Visibility.Visible.ToString();
                SalesMonthlyMonthsThickness = SalesMonthlyMonthsThickness24;
                SalesMonthlySalesThickness = SalesMonthlySalesThicknes24;
                SalesMonthlyWidth = SalesMonthlyWidth24;
                SalesTotalHeight = SalesTotalHeight24; // SalesTotal Height;
                GraphChartHeight = GraphChartHeight24; // Budget Height;
                MonthlySalesHeight = MonthlySalesHeight24; // Chart1 Height;
                SalesChart1Height = SalesChart1Height24; // Chart2 Height;
                SalesChart2Height = SalesChart2Height24; // Chart3 Height;
            }

            #region グラフ作成
            // The layout properties above are set before the data, so the new sizes are in place
            // when the chart and grid objects are swapped in.
            this.SalesMonthlyChartData = dc;
            this.SalesMonthlyGridMonths = grid1;
            this.SalesMonthlyGridSales = grid2;
            #endregion
        }
        #endregion

        #region 数値編集(文字列)
        /// <summary>
        /// 数値を編集(金額をカンマ区切りの文字列にする)
        /// </summary>
        private string EditAmount(decimal? amount)
        {
            // Null and zero both give the literal "0" rather than an empty string.
            if (amount == null)
            {
                return "0";
            }

            if (amount == 0)
            {
                return "0";
            }

            // The #,0 custom format groups thousands with the current culture's separator and
            // drops the fraction by rounding. Under comma grouping, 1234.567 gives 1,235 and -5000
            // gives -5,000.
            return string.Format("{0:#,0}", amount);
        }
        #endregion
        #region 数値数変換：Decimal to Double
        /// <summary>
        /// Decimal を Double に変換する
        /// </summary>
        private double Decimal2Double(decimal? decimalDt)
        {
            if (decimalDt == null)
            {
                // A null amount is drawn as a zero-height point, the same as a padded slot.
                return 0;
            }

            return decimal.ToDouble(decimalDt.Value);
        }

        /// <summary>
        /// Nullを０に変換する
        /// </summary>
        private float? Null2Zero(float? floatDt)
        {
            if (floatDt == null)
            {
                return 0;
            }
            // Non-null values pass through unchanged, so the return type stays nullable but the
            // value is never null.
            return floatDt;
        }

        #endregion

        #region 汎用処理

        /// <summary>
        /// Builds a dialog whose first line is the E0033 message naming the process, followed by a
        /// detail line. Statuses below 400 show nothing; every caller here passes only statuses of
        /// 400 or more.
        /// </summary>
        private void showErrorMessage(ApiResultModel result, string process)
        {
            // For server errors, ErrorMessage is added as it is, even when null or empty, and the
            // method returns once the dialog code finishes.
            if (result.StatusCode >= 500)
            {
                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { process }));
                errMsgList.Add(result.ErrorMessage);
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                });
                return;
            }
            else if (result.StatusCode >= 400)
            {
                // Logs this helper's own name with the status, in addition to the caller's log
                // line.
                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { process }));
                // Client errors fall back to message E0070 when the API gave no error text, so the
                // dialog always has a meaningful second line.
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    errMsgList.Add(result.ErrorMessage);
                }
                else
                {
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                }
                // Invoke runs the dialog on the dispatcher's thread and blocks the continuation
                // until ShowMessages returns, so the caller's completion flag is set only
                // afterwards.
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                });
            }
        }
        #endregion
    }
}

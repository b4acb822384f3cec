/*
 * Backs a dashboard screen: the year-period inputs, the monthly sales chart bindings, and the
 * loading of dashboard figures from DashBoardServices and OwnCompanyServices. Each fetch method
 * below starts one service call on the thread pool. Its continuation deserializes the response
 * into a model property, runs the matching SetDmy... method and then sets its own _IsCompleted...
 * flag, whatever the outcome. GetData fires the fetches at once, and WaitingCompleteGetData polls
 * the flags on a background thread until all are set, then clears IsBusy. Search reruns only the
 * sales total query after IsErrorPeriod validates the year range, and InitializeCompletedGetData
 * must reset the flags before GetData, because each fetch returns at once when its flag is already
 * true.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public partial class BViewModel : ViewModelBase
    {
        #region 期間終了年
        /// <summary>
        /// 期間終了年
        /// </summary>
        public DateTime? PeriodEndYearDateTime
        {
            get
            {
                return _PeriodEndYearDateTime;
            }
            set
            {
                // Re-entry guard: any assignment made while this setter is still running, such as
                // one set off by the change notification or by the string update below, is
                // ignored, which stops this property and PeriodEndYearString from feeding each
                // other in a loop.
                if (_isPeriodEndYearDateTimeChanging) return;

                // Nullable comparison: null against null and two equal dates both count as no
                // change, so a repeated assignment raises no notification.
                if (_PeriodEndYearDateTime == value) return;

                _PeriodEndYearDateTime = value;
                // The guard is raised after the new value is stored but before anything is
                // notified, so nested writes during the notification and the string sync are
                // dropped.
                _isPeriodEndYearDateTimeChanging = true;

                RaisePropertyChanged("PeriodEndYearDateTime");

                // When the update started from the string side, that side's flag is set and the
                // typed text is left alone. Otherwise the year is pushed into the text: January 1
                // of year Y becomes "Y", and null becomes null.
                if (!_isPeriodEndYearStringChanging)
                {
                    PeriodEndYearString = YearDate2YearString(_PeriodEndYearDateTime);
                }

                _isPeriodEndYearDateTimeChanging = false;
                return;
            }
        }


        /// <summary>
        /// Turns a year string into January 1 of that year. It returns null for null, for an empty
        /// string, or for a year outside what DateTime can hold. int.Parse throws on text that is
        /// not an integer or that does not fit in an int, so the input must already be plain
        /// digits.
        /// </summary>
        private DateTime? YearString2YearDateTime(string year)
        {
            if (year == null || year.Equals(""))
            {
                return null;
            }

            int iYear = int.Parse(year);
            // DateTime only supports years 1 through 9999. Zero, negative or larger values return
            // null here instead of reaching the constructor, which would throw for them.
            if (DateTime.MinValue.Year <= iYear && iYear <= DateTime.MaxValue.Year)
            {

                return new DateTime(int.Parse(year), 1, 1);
            }

            return null;
        }

        /// <summary>
        /// Keeps only the ASCII digits 0 to 9, in their original order, testing one character at a
        /// time against a regex; for example "1a2-3" becomes "123". Full-width digits, signs and
        /// spaces are dropped. Null returns null, and a string with no digits returns an empty
        /// string.
        /// </summary>
        private string RemoveNotNumber(string str)
        {
            if (str == null) return null;

            var num = new StringBuilder();
            for (int i = 0, n = str.Length; i < n; i++)
            {
                var x = str.Substring(i, 1);
                if (Regex.IsMatch(x, "[0-9]"))
                {
                    num.Append(x);
                }
            }
            return num.ToString();
        }

        /// <summary>
        /// Formats only the year part, so month and day are discarded, and null maps to null rather
        /// than to an empty string.
        /// </summary>
        private string YearDate2YearString(DateTime? year)
        {
            if (year == null) return null;

            return $"{year.Value.Year}";
        }
        #endregion

        #region 売上高（月毎）
        /// <summary>
        /// Data bound to the monthly sales chart. This setter and the other chart and layout
        /// setters in this region store the value and raise their change event every time, even
        /// when the same value is assigned again.
        /// </summary>
        public List<CategoryDataPoint> SalesMonthlyChartData
        {
            get { return _SalesMonthlyChartData; }
            set
            {
                _SalesMonthlyChartData = value;
                RaisePropertyChanged("SalesMonthlyChartData");
            }
        }
        /// <summary>
        /// Besides its own name, this setter raises DispSalesMonthlyGridMonthsCol0 through Col23,
        /// which is 24 column names. Bindings to those columns re-read when the grid object is
        /// replaced, but changing cells inside the existing object raises nothing here.
        /// </summary>
        public ChartGridData SalesMonthlyGridMonths
        {
            get { return _SalesMonthlyGridMonths; }
            set
            {
                _SalesMonthlyGridMonths = value;
                RaisePropertyChanged("SalesMonthlyGridMonths");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol0");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol1");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol2");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol3");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol4");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol5");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol6");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol7");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol8");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol9");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol10");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol11");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol12");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol13");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol14");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol15");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol16");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol17");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol18");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol19");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol20");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol21");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol22");
                RaisePropertyChanged("DispSalesMonthlyGridMonthsCol23");
            }
        }
        /// <summary>
        /// Same pattern for the sales row: the 24 DispSalesMonthlyGridSalesCol names are raised
        /// along with the grid itself, so every column binding refreshes when a new grid object is
        /// assigned.
        /// </summary>
        public ChartGridData SalesMonthlyGridSales
        {
            get { return _SalesMonthlyGridSales; }
            set
            {
                _SalesMonthlyGridSales = value;
                RaisePropertyChanged("SalesMonthlyGridSales");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol0");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol1");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol2");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol3");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol4");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol5");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol6");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol7");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol8");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol9");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol10");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol11");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol12");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol13");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol14");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol15");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol16");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol17");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol18");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol19");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol20");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol21");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol22");
                RaisePropertyChanged("DispSalesMonthlyGridSalesCol23");
            }
        }
        /// <summary>
        /// Visibility and thickness are held as strings and passed through as given, with no
        /// validation in these setters.
        /// </summary>
        public string SalesMonthlyVisiblity
        {
            get { return _SalesMonthlyVisiblity; }
            set
            {
                _SalesMonthlyVisiblity = value;
                RaisePropertyChanged("SalesMonthlyVisiblity");
            }
        }
        public string SalesMonthlyMonthsThickness
        {
            get { return _SalesMonthlyMonthsThickness; }
            set
            {
                _SalesMonthlyMonthsThickness = value;
                RaisePropertyChanged("SalesMonthlyMonthsThickness");
            }
        }
        public string SalesMonthlySalesThickness
        {
            get { return _SalesMonthlySalesThickness; }
            set
            {
                _SalesMonthlySalesThickness = value;
                RaisePropertyChanged("SalesMonthlySalesThickness");
            }
        }
        public double SalesMonthlyWidth
        {
            get
            {
                return _SalesMonthlyWidth;
            }
            set
            {
                _SalesMonthlyWidth = value;
                RaisePropertyChanged("SalesMonthlyWidth");
            }
        }
        /// <summary>
        /// Layout heights are stored and raised with no range check, so negative or zero values
        /// pass through unchanged.
        /// </summary>
        public int SalesTotalHeight
        {
            get
            {
                return _SalesTotalHeight;
            }
            set
            {
                _SalesTotalHeight = value;
                RaisePropertyChanged("SalesTotalHeight");
            }
        }
        public int GraphChartHeight
        {
            get
            {
                return _GraphChartHeight;
            }
            set
            {
                _GraphChartHeight = value;
                RaisePropertyChanged("GraphChartHeight");
            }
        }
        public int MonthlySalesHeight
        {
            get
            {
                return _MonthlySalesHeight;
            }
            set
            {
                _MonthlySalesHeight = value;
                RaisePropertyChanged("MonthlySalesHeight");
            }
        }
        public int SalesChart1Height
        {
            get
            {
                return _SalesChart1Height;
            }
            set
            {
                _SalesChart1Height = value;
                RaisePropertyChanged("SalesChart1Height");
            }
        }
        public int SalesChart2Height
        {
            get
            {
                return _SalesChart2Height;
            }
            set
            {
                _SalesChart2Height = value;
                RaisePropertyChanged("SalesChart2Height");
            }
        }
        #endregion

        /// <summary>
        /// 最終更新日
        /// </summary>
        public string LastUpdate
        {
            get
            {
                return _lastUpdate;
            }
            set
            {
                // Unlike the chart properties above, LastUpdate is raised only when the text
                // really differs (ordinal string comparison), and null counts as a distinct value.
                if(_lastUpdate != value)
                {
                    _lastUpdate = value;
                    RaisePropertyChanged("LastUpdate");
                }
            }
        }

        /// <summary>
        /// Starts every dashboard fetch without waiting for any of them. Each fetch returns at once
        /// if its flag is already set, so only the sections cleared by InitializeCompletedGetData
        /// are loaded again. The calls overlap, so the order in which they complete is not fixed.
        /// </summary>
        private void GetData(bool isErrorPeriod)
        {
            GetDashBoardBasis();
            GetDashBoardProjectEstimate();
            GetDashBoardProjectInvoice();
            GetDashBoardOrderPayment();
            GetDashBoardOrderOrder();
            GetDashBoardSalesSalesCost();
            GetDashBoardSalesSalesTotal();
            GetDashboardCreditAccountsReceivable();
            GetDashboardCreditAccountsPayable();
            GetDashBoardCostOrder();
            GetDashBoardCostPurchasing();
            GetDashBoardCostCost();
            GetDashBoardBudgetMonthly();
            GetDashBoardBudgetYearly();

            // The sales total query reads .Value of both period fields, so it only runs when the
            // period passed validation. For an invalid period, InitializeCompletedGetData(true)
            // has already marked it complete, so the wait below does not hang on it.
            if (!isErrorPeriod)
            {
                GetDashBoardSalesTotal(_PeriodStartYearDateTime.Value.Year, _PeriodEndYearDateTime.Value.Year);
            }

            // Polling runs on a thread pool thread, so its 500 ms sleeps never block the caller.
            // IsBusy is cleared from that thread once every flag is set.
            Task.Run(() =>
            {
                WaitingCompleteGetData();
            });
        }

        /// <summary>
        /// Reruns only the yearly sales total for the current period. On an invalid period,
        /// IsErrorPeriod has already shown the error dialog, and the busy state is cleared at once
        /// with no query sent.
        /// </summary>
        private void Search()
        {
            if (IsErrorPeriod())
            {
                IsBusy = false;
                return;
            }

            // Cleared before the query starts, so the waiter cannot see the flag left over from a
            // previous run and finish early.
            _IsCompletedSalesTotal = false;
            GetDashBoardSalesTotal(_PeriodStartYearDateTime.Value.Year, _PeriodEndYearDateTime.Value.Year);

            Task.Run(() =>
            {
                WaitingCompleteGetDashBoardSalesTotal();
            });
        }

        /// <summary>
        /// Checks the rules in order and, on the first one that fails, shows a single error dialog
        /// and returns true. The rules are: both years present, both at or after
        /// _OperationDateStartYear, start not after end, and a span under two years. With
        /// _OperationDateStartYear = S, the range S+1 to S+2 passes, S+2 to S+1 fails the order
        /// check, and S+1 to S+3 fails because the difference is 2.
        /// </summary>
        private bool IsErrorPeriod()
        {
            // 期間
            if (PeriodStartYearDateTime == null || PeriodEndYearDateTime == null)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0001, new string[] { "期間" }, MessageBoxDefaultButton.Button1);
                return true;
            }
            // 期間は運用開始年以上
            if (!(PeriodStartYearDateTime.Value.Year >= _OperationDateStartYear && PeriodEndYearDateTime.Value.Year >= _OperationDateStartYear))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0068, new string[] { "期間は運用開始年" }, MessageBoxDefaultButton.Button1);
                return true;
            }
            // 期間開始FROM <= 期間開始TO
            if (PeriodStartYearDateTime.Value.CompareTo(PeriodEndYearDateTime.Value) > 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0031, new string[] { }, MessageBoxDefaultButton.Button1);
                return true;
            }
            // 期間は２年
            if (PeriodEndYearDateTime.Value.Year - PeriodStartYearDateTime.Value.Year >= 2)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0040, new string[] { "期間は２年" }, MessageBoxDefaultButton.Button1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the fourteen section flags so the next GetData fetches each of those sections
        /// again. The sales total flag is set to isErrorPeriod: true pre-marks it complete for an
        /// invalid period, because GetData then never starts that query and WaitingCompleteGetData
        /// would otherwise wait forever.
        /// </summary>
        private void InitializeCompletedGetData(bool isErrorPeriod)
        {
            _IsCompletedBasis = false;
            _IsCompletedProjectEstimate = false;
            _IsCompletedProjectInvoice = false;
            _IsCompletedOrderPayment = false;
            _IsCompletedOrderOrder = false;
            _IsCompletedSalesSalesCost = false;
            _IsCompletedSalesSalesTotal = false;
            _IsCompletedCreditAccountsReceivable = false;
            _IsCompletedCreditAccountsPayable = false;
            _IsCompletedCostOrder = false;
            _IsCompletedCostPurchasing = false;
            _IsCompletedCostCost = false;
            _IsCompletedBudgetMonthly = false;
            _IsCompletedBudgetYearly = false;

            _IsCompletedSalesTotal = isErrorPeriod;
        }

        /// <summary>
        /// Blocks the calling thread in 500 ms steps until GetOwnCompanies' continuation sets its
        /// flag, then calls ReloadAsync. That flag is set on failure too, so the reload runs even
        /// when the company lookup failed.
        /// </summary>
        private void WaitingCompleteGetOwnCompanies()
        {
            while (!_IsCompletedOwnCompanies)
            {
                System.Threading.Thread.Sleep(500);
            }
            ReloadAsync();
        }

        private void WaitingCompleteGetData()
        {
            // Waits for all fifteen flags, polling every 500 ms. Each fetch below sets its flag on
            // success, on an error status code and on an exception alike, so the loop also ends
            // after failures.
            while (
                !_IsCompletedBasis
                || !_IsCompletedProjectEstimate
                || !_IsCompletedProjectInvoice
                || !_IsCompletedOrderPayment
                || !_IsCompletedOrderOrder
                || !_IsCompletedSalesSalesCost
                || !_IsCompletedSalesSalesTotal
                || !_IsCompletedCreditAccountsReceivable
                || !_IsCompletedCreditAccountsPayable
                || !_IsCompletedCostOrder
                || !_IsCompletedCostPurchasing
                || !_IsCompletedCostCost
                || !_IsCompletedBudgetMonthly
                || !_IsCompletedBudgetYearly
                || !_IsCompletedSalesTotal
                )
            {
                System.Threading.Thread.Sleep(500);
            }
            // These calls run only after every response has been applied, so they see the final
            // state of every model.
            SetDmyDataForBudgetMonthly();
            SetDmyDataForBudgetYearly();
            SetDmyDataForSalesMontlyChart();
            IsBusy = false;
        }

        /// <summary>
        /// Shorter wait used by Search: only the sales total flag matters here. Once it is set, the
        /// monthly chart data is refreshed and the busy state is cleared, both on this polling
        /// thread.
        /// </summary>
        private void WaitingCompleteGetDashBoardSalesTotal()
        {
            while(!_IsCompletedSalesTotal)
            {
                System.Threading.Thread.Sleep(500);
            }
            SetDmyDataForSalesMontlyChart();
            IsBusy = false;
        }

        /// <summary>
        /// Loads the own-company master data once. Because the flag is set on every outcome, later
        /// calls return at once, even when the first load failed.
        /// </summary>
        private void GetOwnCompanies()
        {
            if (_IsCompletedOwnCompanies) return;

            OwnCompanyServices ownCompanyServices = new OwnCompanyServices();
            ApiResultModel resultModel = new ApiResultModel();

            // The service call is awaited on the thread pool and its result is stored in the
            // captured resultModel. The continuation reads that variable only after the task has
            // finished, so it sees the assigned value.
            Task task = Task.Run(async () =>
            {
                resultModel = await ownCompanyServices.GetOwnCompanyDetailAllAsync();
            });

            // ContinueWith with default options runs once the task finishes, whether it succeeded,
            // faulted or was canceled. So IsCompleted is always true here, and the flag at the end
            // is always set.
            Task.WhenAll(task).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    // An exception from the service is shown through the dispatcher so the dialog
                    // opens on the dispatcher's thread. This branch does not log anything.
                    if (result.IsFaulted)       // 例外エラー
                    {
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "自社情報マスタの取得" }, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (resultModel.StatusCode == 404) // データがない場合、そのまま表示
                    {
                        // 何もしない
                    }
                    else if (resultModel.StatusCode >= 400) // -- 失敗
                    {
                        // Any other status of 400 or above is logged with its status code and then
                        // reported to the user through showErrorMessage.
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                        showErrorMessage(resultModel, "自社情報マスタの取得");
                    }
                    else                                    // -- 成功
                    {
                        _m_own_companies = Newtonsoft.Json.JsonConvert.DeserializeObject<m_own_companies>(resultModel.ResponseBody);
                        // The lower bound used by IsErrorPeriod is one year before the operation
                        // start year: a start in year Y gives Y−1, so a period from Y−1 to Y
                        // passes that check.
                        _OperationDateStartYear = _m_own_companies.operation_date_start.Value.Year;
                        DateTime now = DateTime.Today;
                        _OperationDateStartYear--;
                        // When the receivable closing month is the current month or later, the
                        // default period becomes last year through this year. For example, in
                        // month 5 with closing month 12, in year Y, this gives "Y−1" and "Y".
                        // Otherwise the period strings keep their previous values.
                        if (_m_own_companies.receivable_cclosing_month >= now.Month)
                        {
                            PeriodStartYearString = (now.Year - 1).ToString();
                            PeriodEndYearString = now.Year.ToString();
                        }
                    }

                    // Set on every outcome, including errors, so WaitingCompleteGetOwnCompanies
                    // always stops waiting once this continuation has run.
                    _IsCompletedOwnCompanies = true;
                }
            });
        }

        /// <summary>
        /// Same fetch pattern as GetOwnCompanies but with no 404 branch, so a not-found response
        /// goes through the failure path and is shown to the user.
        /// </summary>
        private void GetDashBoardBasis()
        {
            if (_IsCompletedBasis) return;

            DashBoardServices dashBoardServices = new DashBoardServices();
            ApiResultModel resultModel = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardBasisAsync();
            });

            Task.WhenAll(task).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if(result.IsFaulted)       // 例外エラー
                    {
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：ユーザー情報・目標基準の取得" }, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (resultModel.StatusCode >= 400) // -- 失敗
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                        showErrorMessage(resultModel, "ダッシュボード：ユーザー情報・目標基準の取得");
                    }
                    else                                    // -- 成功
                    {
                        Basis = Newtonsoft.Json.JsonConvert.DeserializeObject<DashboardBasis>(resultModel.ResponseBody);
                        SetDmyBasis();
                    }

                    _IsCompletedBasis = true;
                }
            });
        }

        /// <summary>
        /// Fetches estimate totals. On success the model is stored, its SetDmy... method runs, and
        /// the prices are recalculated.
        /// </summary>
        private void GetDashBoardProjectEstimate()
        {
            if (_IsCompletedProjectEstimate) return;

            DashBoardServices dashBoardServices = new DashBoardServices();
            ApiResultModel resultModel = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardProjectEstimateAsync();
            });

            Task.WhenAll(task).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)       // 例外エラー
                    {
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：案件管理：見積の取得" }, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (resultModel.StatusCode >= 400) // -- 失敗
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                        showErrorMessage(resultModel, "ダッシュボード：案件管理：見積の取得");
                    }
                    else                                    // -- 成功
                    {
                        ProjectEstimate = Newtonsoft.Json.JsonConvert.DeserializeObject<DashboardProjectEstimate>(resultModel.ResponseBody);
                        SetDmyProjectEstimate();
                        // SetProjectPrice reads both ProjectEstimate and ProjectInvoice, so it
                        // runs after each of the two responses; whichever arrives second
                        // recalculates with both models assigned.
                        SetProjectPrice();
                    }

                    _IsCompletedProjectEstimate = true;
                }
            });
        }

        private void GetDashBoardProjectInvoice()
        {
            if (_IsCompletedProjectInvoice) return;

            DashBoardServices dashBoardServices = new DashBoardServices();
            ApiResultModel resultModel = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardProjectInvoiceAsync();
            });

            Task.WhenAll(task).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)       // 例外エラー
                    {
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：案件管理：請求の取得" }, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (resultModel.StatusCode >= 400) // -- 失敗
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                        showErrorMessage(resultModel, "ダッシュボード：案件管理：請求の取得");
                    }
                    else                                    // -- 成功
                    {
                        ProjectInvoice = Newtonsoft.Json.JsonConvert.DeserializeObject<DashboardProjectInvoice>(resultModel.ResponseBody);
                        SetDmyProjectInvoice();
                        // Each flag is true exactly when the matching count from the response is
                        // zero.
                        IsLastMonthUnbilled = ProjectInvoice.last_unissued_billing_count == 0;
                        IsThisMonthUnbilled = ProjectInvoice.this_t_billing_summaries_count == 0;
                        SetProjectPrice();
                    }

                    _IsCompletedProjectInvoice = true;
                }
            });
        }

        /// <summary>
        /// Chooses the tax-included or tax-excluded sums according to _ProjectTaxIncluded.
        /// LastMonthUnbilledBilling uses the same field whatever the setting. The displayed prices
        /// change only when this method runs, not when the flag alone changes.
        /// </summary>
        private void SetProjectPrice()
        {
            LastMonthUnbilledBilling = ProjectInvoice.last_total_current_billing_amount_sum;
            if (_ProjectTaxIncluded)
            {
                EstimatingPrice = ProjectEstimate.total_amount_tax_included_sum;
                ExpiredEstimatePrice = ProjectEstimate.expired_total_amount_tax_included_sum;
                ThisMonthUnbilledPrice = ProjectInvoice.this_total_amount_tax_included_sum;
            }
            else
            {
                EstimatingPrice = ProjectEstimate.total_amount_tax_sum;
                ExpiredEstimatePrice = ProjectEstimate.expired_total_amount_tax_sum;
                ThisMonthUnbilledPrice = ProjectInvoice.this_total_amount_tax_sum;
            }
        }

        /// <summary>
        /// Fetches the payment figures. On success it sets the two unpaid flags from their counts
        /// and recalculates the order-side prices.
        /// </summary>
        private void GetDashBoardOrderPayment()
        {
            if (_IsCompletedOrderPayment) return;

            DashBoardServices dashBoardServices = new DashBoardServices();
            ApiResultModel resultModel = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardOrderPaymentAsync();
            });

            Task.WhenAll(task).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)       // 例外エラー
                    {
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：発注管理：支払の取得" }, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (resultModel.StatusCode >= 400) // -- 失敗
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                        showErrorMessage(resultModel, "ダッシュボード：発注管理：支払の取得");
                    }
                    else                                    // -- 成功
                    {
                        OrderPayment = Newtonsoft.Json.JsonConvert.DeserializeObject<DashboardOrderPayment>(resultModel.ResponseBody);
                        SetDmyOrderPayment();
                        // True when the count is zero, just like the unbilled flags on the project
                        // side.
                        IsLastMonthUnpaid = OrderPayment.last_unissued_payment_count == 0;
                        IsThisMonthUnpaid = OrderPayment.this_t_purchase_slip_purchase_headers_count == 0;
                        SetOrderPrice();
                    }

                    _IsCompletedOrderPayment = true;
                }
            });
        }

        private void GetDashBoardOrderOrder()
        {
            if (_IsCompletedOrderOrder) return;

            DashBoardServices dashBoardServices = new DashBoardServices();
            ApiResultModel resultModel = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardOrderOrderAsync();
            });

            Task.WhenAll(task).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)       // 例外エラー
                    {
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：発注管理：発注の取得" }, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (resultModel.StatusCode >= 400) // -- 失敗
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                        showErrorMessage(resultModel, "ダッシュボード：発注管理：発注の取得");
                    }
                    else                                    // -- 成功
                    {
                        OrderOrder = Newtonsoft.Json.JsonConvert.DeserializeObject<DashboardOrderOrder>(resultModel.ResponseBody);
                        SetDmyOrderOrder();
                        // True when the purchase header count in the response is zero.
                        IsUnissuedPurchaseOrder = OrderOrder.t_purchase_slip_purchase_headers_count == 0;
                        SetOrderPrice();
                    }

                    _IsCompletedOrderOrder = true;
                }
            });
        }

        /// <summary>
        /// Does for the ordering side what SetProjectPrice does for projects, keyed on
        /// _OrderTaxIncluded, and is likewise called after both the payment and the order
        /// responses. LastMonthUnpaidPayment uses the same field in both branches, while each
        /// branch reads its own named sums from OrderPayment and OrderOrder.
        /// </summary>
        private void SetOrderPrice()
        {
            LastMonthUnpaidPayment = OrderPayment.last_total_current_payment_amount_sum;
            if (_OrderTaxIncluded)
            {
                ThisMonthUnpaidPrice = OrderPayment.this_total_amount_tax_included_sum;
                UnissuedPurchaseOrderPrice = OrderOrder.total_amount_tax_included_sum;
            }
            else
            {
                ThisMonthUnpaidPrice = OrderPayment.this_month_total_amount_tax_sum;
                UnissuedPurchaseOrderPrice = OrderOrder.month_total_amount_tax_sum;
            }
        }

        /// <summary>
        /// Fetches the sales and gross-profit figures. On success it stores SalesSalesCost and runs
        /// SetDmySalesSalesCost, and as with the other fetches the flag is set on every outcome.
        /// </summary>
        private void GetDashBoardSalesSalesCost()
        {
            if (_IsCompletedSalesSalesCost) return;

            DashBoardServices dashBoardServices = new DashBoardServices();
            ApiResultModel resultModel = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                resultModel = await dashBoardServices.GetDashboardSalesSalesCostAsync();
            });

            Task.WhenAll(task).ContinueWith(result =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)       // 例外エラー
                    {
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ダッシュボード：売上：売上、粗利の取得" }, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    else if (resultModel.StatusCode >= 400) // -- 失敗
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultModel.StatusCode);
                        showErrorMessage(resultModel, "ダッシュボード：売上：売上、粗利の取得");
                    }
                    else                                    // -- 成功
                    {
                        SalesSalesCost = Newtonsoft.Json.JsonConvert.DeserializeObject<DashboardSalesSalesCost>(resultModel.ResponseBody);
                        SetDmySalesSalesCost();
                    }

                    _IsCompletedSalesSalesCost = true;
                }
            });
        }
    }
}

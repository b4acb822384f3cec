/*
 * Customer search screen: it searches either by a saved search-pattern ID passed in by the opening
 * screen or by the conditions entered on screen, and shows the returned suppliers as customers.
 * The load command searches by pattern only when an ID was given, while the search button logs the
 * operation and searches by the input. Both paths share one background call whose continuation
 * reports errors through the dispatcher, fills CustomerList and the total, and clears IsBusy in
 * every outcome.
 */
using Livet.Commands;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 顧客検索画面の制御
    /// </summary>
    public class V_1ViewModel : ViewModelBase
    {
        #region 変数

        /// <summary>
        /// ウィンドウ名
        /// </summary>
        private const string myWindowName = "V_1";

        /// <summary>
        /// 顧客検索パターンID（新規検索はnull）
        /// </summary>
        private int? _conditionId;

        /// <summary>
        /// 親Windowの名前
        /// </summary>
        private string _parentWindowName;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public V_1ViewModel()
        {
            // Captures the constructing thread's dispatcher; the search continuation uses it to
            // show messages.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// コンストラクタ（画面間連携）
        /// </summary>
        /// <param name="processingFlag">0：新規　1：パターン指定</param>
        /// <param name="conditionId">顧客検索パターンID</param>
        /// <param name="parentWindowName">親Windowの名前</param>
        public V_1ViewModel(int processingFlag, int? conditionId, string parentWindowName)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Stored on the base; within this class the load behaviour depends only on
            // conditionId.
            ProcessingFlag = processingFlag;
            // A non-null ID makes LoadedCommand search by that pattern as soon as the screen
            // loads.
            _conditionId = conditionId;
            _parentWindowName = parentWindowName;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Bound to the input fields; Search passes the backing field itself, so the call sees the
        /// values as they are when it runs.
        /// </summary>
        private m_suppliersCustomerCondition _customerCondition = new m_suppliersCustomerCondition();
        /// <summary>
        /// 検索条件
        /// </summary>
        public m_suppliersCustomerCondition CustomerCondition
        {
            get { return _customerCondition; }
            set
            {
                _customerCondition = value;
                RaisePropertyChanged("CustomerCondition");
            }
        }

        private List<m_suppliers> _customerList = new List<m_suppliers>();
        /// <summary>
        /// 検索結果の顧客
        /// </summary>
        public List<m_suppliers> CustomerList
        {
            get { return _customerList; }
            set
            {
                _customerList = value;
                RaisePropertyChanged("CustomerList");
            }
        }

        #endregion

        #region コマンド

        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// ロード時（パターン指定ならその条件で検索）
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // With a null ID the list starts empty and waits for the search button;
                        // this path has no IsBusy check and writes no operation log, unlike
                        // SearchCommand.
                        if (_conditionId != null)
                        {
                            Search(true);
                        }
                    });
                return _loadedCommand;
            }
        }

        private ViewModelCommand _searchCommand;
        /// <summary>
        /// 検索ボタン
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        // Only searches the user starts are logged.
                        AddOperationLog(myWindowName, "Search", "顧客検索");
                        Search(false);
                    });
                return _searchCommand;
            }
        }

        private ViewModelCommand _closeCommand;
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(CloseClick);
                return _closeCommand;
            }
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// 顧客を検索する
        /// </summary>
        /// <param name="byPattern">true：顧客検索パターンで抽出　false：入力条件で検索</param>
        private void Search(bool byPattern)
        {
            // Starts non-null; the background lambda replaces it with the service result.
            ApiResultModel result = new ApiResultModel();
            // Set on the calling thread before the task starts, so a second click is blocked at
            // once.
            IsBusy = true;
            Task task = Task.Run(async () =>
            {
                if (byPattern)
                {
                    // Both paths cap results at CommonUtility.GetSearchCountLimit(); the pattern
                    // path sends _conditionId, the input path the on-screen condition.
                    result = await new CustomerConditionsService().GetSuppliersCustomerConditionAsync(_conditionId, CommonUtility.GetSearchCountLimit());
                }
                else
                {
                    result = await new SupplierServices().GetCustomersAsync(_customerCondition, CommonUtility.GetSearchCountLimit());
                }
            });
            // WhenAll over one task just waits for it; the continuation is not tied to the UI
            // thread, so messages go through CurrentDispatcher.Invoke.
            Task.WhenAll(task).ContinueWith((Task resultTask) =>
            {
                try
                {
                    // An exception from either service call shows only E0070.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                        }));
                        return;
                    }

                    if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        // The second line is the server's message, or E0070's text when the server
                        // gave none.
                        errMsgList.Add(!string.IsNullOrEmpty(result.ErrorMessage) ? result.ErrorMessage : ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        return;
                    }

                    // A body that deserializes to null becomes an empty list.
                    CustomerList = JsonConvert.DeserializeObject<List<m_suppliers>>(result.ResponseBody) ?? new List<m_suppliers>();
                    // The count shown comes from the server's TotalCount, not from
                    // CustomerList.Count.
                    Totalw = result.TotalCount;
                }
                finally
                {
                    // Runs on every path, including the early returns, so IsBusy is cleared once
                    // the call has finished.
                    IsBusy = false;
                }
            });
        }

        #endregion
    }
}

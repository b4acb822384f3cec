/*
 * Drives a purchase transition report screen. Initialize seeds a twelve-month search window,
 * SearchCommand validates it and fetches rows from PurchaseBasesTransitionServices on a pool task,
 * and the continuation returns to the captured UI dispatcher to fill ResultList and DspList.
 * ExportExcelCommand puts DspList into the grid passed as its parameter and exports it as an Excel
 * 2007 workbook. IsBusy is set before the request and cleared on the dispatcher, and the search
 * command ignores clicks while it is set.
 */
#region using

using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Livet.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using static PeldeRel.Enums.SystemSettingEnum;
using static PeldeRel.Helpers.ShowMessage;
using Forms = System.Windows.Forms;

#endregion

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 仕入推移レポート（画面）
    /// </summary>
    public partial class J_3_2ViewModel : ViewModelBase
    {
        #region プロパティ

        /// <summary>
        /// 検索条件
        /// </summary>
        public PurchaseBasesTransitionCondition Condition
        {
            get { return _condition; }
            set
            {
                // Assigning the same condition object again returns early, so no change
                // notification is raised.
                if (_condition == value)
                    return;
                _condition = value;
                RaisePropertyChanged();
            }
        }
        private PurchaseBasesTransitionCondition _condition;

        /// <summary>
        /// 検索結果（出力用）
        /// </summary>
        public List<PurchaseBasesTransitionCondition> ResultList
        {
            get { return _resultList; }
            set
            {
                // Unlike Condition, this setter always raises PropertyChanged, even when the same
                // list is assigned.
                _resultList = value;
                RaisePropertyChanged();
            }
        }
        private List<PurchaseBasesTransitionCondition> _resultList = new List<PurchaseBasesTransitionCondition>();

        /// <summary>
        /// 表示リスト
        /// </summary>
        public List<PurchaseBasesTransitionCondition> DspList
        {
            get { return _dspList; }
            set
            {
                _dspList = value;
                RaisePropertyChanged();
            }
        }
        private List<PurchaseBasesTransitionCondition> _dspList = new List<PurchaseBasesTransitionCondition>();

        #endregion

        public J_3_2ViewModel()
        {
            // Captured on the constructing UI thread because SearchList's continuation runs on a
            // pool thread and must invoke back through this dispatcher.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public override void Initialize()
        {
            // 期間は当月を終わりとする12か月
            var to = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // The range runs from the first day of the month eleven months back to the first day
            // of the current month, so both ends count and the window covers twelve months.
            Condition = new PurchaseBasesTransitionCondition
            {
                target_ym_from = to.AddMonths(-11),
                target_ym_to = to,
                aggregate_unit_all = true
            };
            IsBusy = false;
        }

        #region[Command]

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick())); }
        }
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    // The log entry is written before the busy check, so clicks made while a
                    // search is running are logged but do nothing.
                    AddOperationLog("J_3_2", "Search", FormTitle + "検索");
                    if (IsBusy == true) return;
                    SearchList();
                }));
            }
        }
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// Excel出力コマンド
        /// </summary>
        public ICommand ExportExcelCommand
        {
            get { return _reportCommand ?? (_reportCommand = new RelayCommand<object>(ExportByExcel)); }
        }
        private ICommand _reportCommand;

        #endregion

        /// <summary>
        /// 検索
        /// </summary>
        protected override void SearchList()
        {
            // A failed validation shows the messages from RegistValid and sends no request.
            if (Condition.IsRegistValid() == false)
            {
                ShowMessages(Condition.RegistValid(), Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error, Forms.MessageBoxDefaultButton.Button1);
                return;
            }

            var services = new PurchaseBasesTransitionServices();
            var result = new ApiResultModel();
            IsBusy = true;
            // The awaited result is written into the captured local, which the continuation reads
            // once this task has finished.
            Task.Run(async () =>
            {
                result = await services.GetPurchaseBasesTransitionAllAsync(_condition);
            }).ContinueWith(t =>
            {
                // ContinueWith runs on a pool thread, so property changes and message boxes are
                // marshalled to the UI thread here.
                CurrentDispatcher.Invoke(() =>
                {
                    IsBusy = false;
                    // Because of short-circuit evaluation, a faulted task is handled before
                    // result.StatusCode is read.
                    if (t.IsFaulted || (int)result.StatusCode >= 400)
                    {
                        ShowErrorMessages(MessageError.E0070, null, Forms.MessageBoxDefaultButton.Button1);
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "仕入推移レポート検索処理失敗");
                        return;
                    }
                    // A null deserialization result becomes an empty list, so the Count check
                    // below cannot fail.
                    ResultList = JsonConvert.DeserializeObject<List<PurchaseBasesTransitionCondition>>(result.ResponseBody) ?? new List<PurchaseBasesTransitionCondition>();
                    // ToList gives DspList its own list, so adding or removing items in one list
                    // does not affect the other.
                    DspList = ResultList.ToList();
                    if (DspList.Count == 0)
                    {
                        ShowErrorMessages(MessageError.E0008, null, Forms.MessageBoxDefaultButton.Button1);
                    }
                });
            });
        }

        /// <summary>
        /// Excel出力
        /// </summary>
        private void ExportByExcel(object param)
        {
            AddOperationLog("J_3_2", "Export", "仕入推移レポートExcel出力");
            // The command parameter is expected to be the grid; the as-cast gives null for
            // anything else.
            XamDataGrid xamDataGrid = param as XamDataGrid;

            // With no rows the E0008 message is shown and no save dialog opens.
            if (_dspList.Count == 0)
            {
                ShowErrorMessages(MessageError.E0008, null, Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            // The export goes ahead only when a dialog object is returned.
            Forms.SaveFileDialog sfd = FileExportService.GetSaveFileDialog(ExportTypes.Excel, "仕入推移レポート");
            if (sfd != null)
            {
                // The grid's source is replaced with a copy of DspList just before export, so the
                // file holds exactly the displayed rows.
                xamDataGrid.DataSource = _dspList.ToList();
                new DataPresenterExcelExporter().Export(xamDataGrid, sfd.FileName, WorkbookFormat.Excel2007);
            }
        }
    }
}

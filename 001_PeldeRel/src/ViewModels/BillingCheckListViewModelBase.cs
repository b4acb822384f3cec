/*
 * Shared logic for list screens that search billing rows, let the user tick rows and run an action
 * on the ticked ones. Subclasses supply the search, the row check accessors, the ID extraction and
 * the execution, and the base wires these into the search, execute and check-all or uncheck-all
 * actions. Results must be shown through SetDspList, which subscribes to each row so that the
 * execute command's enabled state follows the checkboxes. Search and execute write the operation
 * log first and then skip their work while IsBusy is set.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models.Conditions;
using Livet.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 請求一覧を検索し、チェックした行を実行する画面（D_2_2・D_4_1）の共通ViewModelクラス
    /// </summary>
    /// <typeparam name="TCondition">検索条件の型</typeparam>
    /// <typeparam name="TRow">一覧の行の型</typeparam>
    public abstract class BillingCheckListViewModelBase<TCondition, TRow> : ViewModelBase
        where TCondition : class, new()
        where TRow : INotifyPropertyChanged
    {
        #region field
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _executionCommand;
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// 検索条件
        /// </summary>
        protected TCondition _condition = new TCondition();
        private List<TRow> _dspList = new List<TRow>();
        private m_suppliersCondition _conditionForSupplierCodeNameBox;
        #endregion

        #region constractor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected BillingCheckListViewModelBase()
        {
            // The dispatcher of the constructing thread is kept for later use. The supplier picker
            // filter is created here with c_closing_type 1, so it is non-null from the start.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 得意先締め
            ConditionForSupplierCodeNameBox = new m_suppliersCondition()
            {
                c_closing_type = 1
            };
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 画面名
        /// </summary>
        protected abstract string WindowName { get; }

        /// <summary>
        /// 検索条件
        /// </summary>
        public TCondition Condition
        {
            get { return _condition; }
            set
            {
                // This is a reference comparison, so assigning the same object raises no
                // notification even if its fields were edited.
                if (_condition == value)
                    return;
                _condition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 一覧
        /// </summary>
        public List<TRow> DspList
        {
            get { return _dspList; }
            set
            {
                if (_dspList == value)
                    return;
                _dspList = value;
                RaisePropertyChanged();
                // The null-conditional is there because the command is created only when first
                // read. A new list can change whether any row is ticked, so the execute button's
                // state is recomputed.
                _executionCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 得意先CodeNameBoxの追加条件
        /// </summary>
        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get { return _conditionForSupplierCodeNameBox; }
            set
            {
                if (_conditionForSupplierCodeNameBox == value)
                    return;
                _conditionForSupplierCodeNameBox = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region コマンド定義
        /// <summary>
        /// 画面ロードコマンド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Commands are created on first read and cached, so bindings and later
                // RaiseCanExecuteChanged calls share one instance. This one does nothing when run.
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() => { });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // The log entry is written before the busy check, so clicks made while a
                        // search is running are still recorded.
                        AddOperationLog(WindowName, "Search", FormTitle + "検索");
                        if (!IsBusy)
                        {
                            Search();
                        }
                    });
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 実行コマンド
        /// </summary>
        public ViewModelCommand ExecutionCommand
        {
            get
            {
                if (_executionCommand == null)
                {
                    _executionCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(WindowName, "Exec", FormTitle + "実行");
                        if (IsBusy)
                            return;
                        // CanExecute only checks that some row is ticked. The subclass may still
                        // return no IDs, and then error E0003 naming the execution target is shown
                        // and ExecuteTargets is not called.
                        List<int> idList = GetTargetIdList();
                        if (idList.Count == 0)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        ExecuteTargets(idList);
                    }, () => DspList != null && DspList.Any(IsRowChecked));
                }
                return _executionCommand;
            }
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() => { CloseClick(); });
                }
                return _closeCommand;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// すべてチェックボタンを押したときの動作です。
        /// </summary>
        public override void CheckOn()
        {
            // This is null-safe on DspList. If SetRowChecked raises the row's PropertyChanged, the
            // handler attached in SetDspList refreshes the execute button.
            DspList?.ForEach(x => SetRowChecked(x, true));
        }

        /// <summary>
        /// すべて解除ボタンを押したときの動作です。
        /// </summary>
        public override void CheckOff()
        {
            DspList?.ForEach(x => SetRowChecked(x, false));
        }

        /// <summary>
        /// 検索結果を一覧に表示します（0件ならメッセージを出します）
        /// </summary>
        /// <param name="list">検索結果</param>
        protected void SetDspList(List<TRow> list)
        {
            // Assigning through the property raises the notifications and refreshes the command.
            // The list must not be null, because the loop and Count below dereference it.
            DspList = list;
            // チェックの変化で実行ボタンの活性を切り替える
            foreach (var row in list)
            {
                // Any property change on a row, not only the checkbox, makes CanExecute check
                // IsRowChecked over the whole list again.
                row.PropertyChanged += (s, e) => _executionCommand?.RaiseCanExecuteChanged();
            }
            // An empty result is still assigned, which clears the previous rows, before error
            // E0008 is shown.
            if (list.Count == 0)
            {
                // 検索結果[0]件
                ShowMessage.ShowErrorMessages(MessageError.E0008, null);
            }
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        protected abstract void Search();

        /// <summary>
        /// 行がチェックされているか
        /// </summary>
        protected abstract bool IsRowChecked(TRow row);

        /// <summary>
        /// 行のチェックを設定します
        /// </summary>
        protected abstract void SetRowChecked(TRow row, bool isChecked);

        /// <summary>
        /// チェックした行から実行対象のIDを取得します
        /// </summary>
        protected abstract List<int> GetTargetIdList();

        /// <summary>
        /// 実行対象のIDで実行します
        /// </summary>
        /// <param name="idList">実行対象のID</param>
        protected abstract void ExecuteTargets(List<int> idList);
        #endregion
    }
}

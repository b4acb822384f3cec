/*
 * Backs the screen that compares project cost with purchase cost per property. It keeps a month
 * range and a supplier condition, fetches rows from the plan result service with a fixed screen
 * code, and exports the grid to Excel. The first load sets both ends of the range to the current
 * date and runs one search; after that, searches come from the command. Each search validates the
 * range, marks the screen busy while awaiting the service, and replaces the bound list. The nested
 * condition class builds the service filter and the condition text printed with the export, and
 * the clear handler resets conditions and results together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;

using Livet.Commands;
using System.Windows;
using System.Windows.Forms;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Enums;
using PeldeRel.Models;
using System.Collections.ObjectModel;
using Infragistics.Windows.DataPresenter;
using Livet.Messaging.IO;
using PeldeRel.Models.Common;
using Infragistics.Windows.Editors;
using Infragistics.Controls.Primitives;
using Infragistics.Windows.Grid;
using System.Windows.Xps.Serialization;
using System.Reflection.Emit;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 案件原価と購買原価の比較（物件別）のViewModelクラス
    /// </summary>
    public class OUT_Q_6WindowViewModel : ViewModelBase
    {

        #region サービスクラス

        /// <summary>
        /// サービスクラス
        /// </summary>

        public Service.PlanResultServices Service { get; private set; } = new Service.PlanResultServices();

        #endregion

        #region 消去*実行パラメータ

        /// <summary>
        /// クリアグリック処理時のメッセージ設定
        /// </summary>
        public EventDeliveryModel ClearParam { get; } =
            new EventDeliveryModel("表示している検索条件", "クリア");

        #endregion

        #region 案件原価と購買原価の比較（物件別）リスト

        /// <summary>
        /// 案件原価と購買原価の比較（物件別）リスト
        /// </summary>
        public ObservableCollection<PlanResultPropertyList> PlanResultPropertyLists { get; set; } = new ObservableCollection<PlanResultPropertyList>();

        #endregion

        #region 画面イニシャライズ時に検索処理

        /// <summary>
        /// 画面イニシャライズ時に検索処理
        /// </summary>
        private bool init = true;

        #endregion

        #region 検索条件

        /// <summary>
        /// 照会項目
        /// </summary>
        
        public SearchCondition Condition { get; set; } = new SearchCondition();

        #endregion

        #region コマンド

        #region Initialize

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            // 基底クラスの処理実行
            base.Initialize();

            //初期表示時は処理中表示オフ
            IsBusy = false;
        }
        #endregion

        #region Loadイベント

        /// <summary>
        /// Created on first access and reused. The automatic search inside runs once, because init
        /// is cleared after the first run that is not skipped for IsBusy.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// ロードされたときの初期値
        /// </summary>
        /// <returns>ロードされたときの初期値</returns>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    // 処理中の画面項目操作無効
                    if (IsBusy)
                    {
                        // A load that arrives while busy is ignored and init stays true, so a
                        // later load still starts the first search.
                        return;
                    }

                    // 画面イニシャライズ時に検索処理
                    if (init)
                    {
                        // 期間の初期値は当月
                        Condition.target_ym_from = DateTime.Now.Date;
                        // Both ends start at the same date, so the range covers a single month and
                        // passes the order check in ConditionValidation.
                        Condition.target_ym_to = Condition.target_ym_from;

                        // Execute returns once SearchAsync reaches its first await, so init is
                        // cleared while the service call may still be pending; IsBusy is already
                        // true by then.
                        SearchCommand.Execute();
                        init = false;
                    }
                }));
            }
        }
        #endregion

        #region 検索クリア時処理

        /// <summary>
        /// クリアボタンをクリック時に確認処理
        /// </summary>
        /// <param name="model">yesボタンをクリック時後処理</param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            // Only a Yes result clears; any other answer keeps the current conditions and rows.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // Clear sets both ends of the range back to the current date, so a search right
                // after clearing is valid.
                Condition.Clear();
                PlanResultPropertyLists.Clear();
                ExportCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region 検索処理

        /// <summary>
        /// 検索処理
        /// </summary>
        private ViewModelCommand _SearchCommand;
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // The command runs the async lambda without awaiting it, so SearchAsync
                    // handles errors around the service call itself.
                    _SearchCommand = new ViewModelCommand(async () => await SearchAsync());
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// SearchCommand非同期
        /// </summary>
        public async Task SearchAsync()
        {
            // 操作ログ出力
            AddOperationLog(FormId.OUT_Q_6.ToString(), "Search", this.FormTitle + "検索");

            // バリデーションチェック
            var results = ConditionValidation();
            // Validation errors return before IsBusy is set and before the list is touched, so the
            // previous rows stay on screen.
            if (results.Count() > 0)
            {
                ShowMessage.ShowMessages(results,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1);
                return;
            }

            // 処理中の画面項目操作無効
            IsBusy = true;

            // The service receives the condition object together with the fixed code Q6. finally
            // resets IsBusy after every exit from this block, including the early return on a
            // failed status.
            try
            {
                // 案件原価と購買原価の比較（物件別）検索
                var result = await Service.SearchPlanResultPropertyAsync(Condition, "Q6");

                // 検索処理失敗場合
                if (result.Status != SearchApiResponse<PlanResultPropertyList>.ResponseStatus.Ok)
                {
                    // エラー
                    List<string> ltResults = new List<string>();
                    ltResults.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(ltResults,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                    // A status other than Ok stops here, leaving the old rows in place.
                    return;
                }
                else if (result.ErrorCode != null)
                {
                    // エラー部位チェック
                    string detail = result.ErrorMessage.Replace("target ym from.value", "期間（FROM）");
                    // Both field path texts in the service message are replaced by the FROM and TO
                    // screen labels. The message is shown, and the rows returned with it are still
                    // loaded below.
                    detail = detail.Replace("target ym to.value", "期間（TO）");

                    ShowMessage.ShowMessages(new List<string> { detail },
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }

                // The same collection instance is cleared and refilled, so the bound grid updates
                // in place.
                PlanResultPropertyLists.Clear();
                PlanResultPropertyLists.AddRange(result.Results);
                ExportCommand.RaiseCanExecuteChanged();

                //取得データなしの場合
                if (!PlanResultPropertyLists.Any())
                {
                    // The no-data message comes after the list has been emptied, so the grid is
                    // blank while it is shown.
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception)
            {
                // Any exception from the call or the list update shows the generic processing
                // error and writes a log entry naming the screen.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                Logger.Error(MethodBase.GetCurrentMethod().Name + "Q-6案件原価と購買原価の比較（物件別）検索処理失敗");
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region Excel出力処理
        /// <summary>
        /// Excel出力処理
        /// </summary>
        private ListenerCommand<XamDataGrid> _ExportCommand;
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // Created once, with CanExport as its enable check. RaiseCanExecuteChanged
                    // after searching and clearing makes the command evaluate that check again.
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Excel出力処理
        /// </summary>
        public bool CanExport()
        {
            // Export stays enabled even with no rows; Export itself reports the empty case.
            return true;
        }

        #region Excel出力処理

        /// <summary>
        /// Excel出力
        /// </summary>
        /// <param name="parameter">出力するグリッド</param>
        public void Export(XamDataGrid parameter)
        {

            // One title serves both the operation log entry and the Excel title.
            var formName = "案件原価と購買原価の比較（物件別）";
            // 操作ログ出力
            this.AddOperationLog(FormId.OUT_Q_6.ToString(), "Export", formName + "Excel出力");

            try
            {
                //取得データなしの場合
                if (!PlanResultPropertyLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                    // No rows ends the export before IsBusy is set; finally still resets it.
                    return;
                }

                // 処理中の画面項目操作無効
                IsBusy = true;

                // The grid comes from the command parameter and the condition text from
                // SearchCondition.ToString. The field callback chooses a format for each column
                // before it is written; the remaining callbacks are empty or null.
                ExportToExcel(
                parameter // グリッド
                , formName // Excelのタイトル
                , Condition.ToString() // 条件
                , null
                , e => // グリッドを出力前に実行するハンドラー
                {
                    string name = e.Field.Name;
                    switch (name)
                    {
                        case "gross_profit_rate":
                        case "sales_gross_profit_rate":
                        case "fluctuation_rate":
                        case "purchase_gross_profit_rate":
                            // The four rate fields use 0.00%, which multiplies by 100 and keeps
                            // two decimals, so 0.1234 is written as 12.34%.
                            e.FormatSettings.FormatString = "0.00%";
                            break;
                        default:
                            // All other fields use the grouped whole-number format, so 98765.4
                            // becomes 98,765.
                            e.FormatSettings.FormatString = "#,##0";
                            break;
                    }
                }
                , null // 1行目のグリッドの列名を出力したときに実行するハンドラー
                , e =>
                {
                }
                // サマリーを出力する前のイベント
                , e =>
                {

                }
                //サマリーを出力した際のイベント
                , null
            );

            }
            catch (Exception ex)
            {
                // An export failure is written to the log only; no dialog is shown, and finally
                // then resets IsBusy.
                Logger.Error(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #endregion

        #region バリデーションチェック共通

        /// <summary>
        /// バリデーションチェック
        /// </summary>
        private List<string> ConditionValidation()
        {
            // All problems are collected, so every message is shown at once; SearchAsync treats
            // any entry as a failure.
            List<String> results = new List<String>();

            // 期間（FROM）のチェック
            if (!Condition.target_ym_from.HasValue)
            {
                results.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "期間（FROM）"));
            }
            // 期間（TO）のチェック
            if (!Condition.target_ym_to.HasValue)
            {
                // Both ends are required, and each missing end adds its own message, so two empty
                // ends give two messages.
                results.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "期間（TO）"));
            }
            // 期間(FROM)と期間（TO）
            if (Condition.target_ym_from.HasValue)
            {
                if (Condition.target_ym_to.HasValue)
                {
                    // The order check runs only when both ends exist and compares the full
                    // DateTime values. A FROM in May with a TO in April of the same year adds one
                    // range message.
                    if (Condition.target_ym_from.Value > Condition.target_ym_to.Value)
                    {
                        results.Add(ShowMessage.GetErrorMessage(MessageError.E0104, "期間"));
                    }
                }
            }

            return results;
        }
        #endregion


        #region 条件クラス
        /// <summary>
        /// 条件クラス
        /// </summary>
        public class SearchCondition : Models.Conditions.ConditionBase
        {
            /// <summary>
            /// ソート順を取得する
            /// </summary>
            public override string SortOrder()
            {
                return "";
            }

            #region フィールド

            /// <summary>
            /// Backing fields for the notifying properties. Each setter returns early on an equal
            /// value, so no redundant change notification is raised.
            /// </summary>
            private string _m_supplier_id;
            private string _m_supplier_code;
            private string _m_supplier_name;
            private DateTime? _target_ym_from;
            private DateTime? _target_ym_to;


            #endregion

            #region プロパティ

            #region 得意先コード
            /// <summary>
            /// 得意先コード
            /// </summary>
            public string m_supplier_id
            {
                get { return _m_supplier_id; }
                set
                {
                    if (_m_supplier_id == value)
                    {
                        return;
                    }

                    _m_supplier_id = value;
                    RaisePropertyChanged(nameof(m_supplier_id));
                }
            }
            /// <summary>
            /// The id is the value ToDictionary sends; the code and name are used only by ToString
            /// for the condition text.
            /// </summary>
            public string m_supplier_code
            {
                get { return _m_supplier_code; }
                set
                {
                    if (_m_supplier_code == value)
                    {
                        return;
                    }

                    _m_supplier_code = value;
                    RaisePropertyChanged(nameof(m_supplier_code));
                }
            }
            public string m_supplier_name
            {
                get { return _m_supplier_name; }
                set
                {
                    if (_m_supplier_name == value)
                    {
                        return;
                    }

                    _m_supplier_name = value;
                    RaisePropertyChanged(nameof(m_supplier_name));
                }
            }
            #endregion

            #region 期間（FROM）
            /// <summary>
            /// 期間（FROM）
            /// </summary>
            public DateTime? target_ym_from
            {
                get { return _target_ym_from; }
                set
                {
                    if (_target_ym_from == value)
                    {
                        return;
                    }

                    _target_ym_from = value;
                    RaisePropertyChanged(nameof(target_ym_from));
                }
            }
            #endregion

            #region 期間（TO）
            /// <summary>
            /// 期間（TO）
            /// </summary>
            public DateTime? target_ym_to
            {
                get { return _target_ym_to; }
                set
                {
                    if (_target_ym_to == value)
                    {
                        return;
                    }

                    _target_ym_to = value;
                    RaisePropertyChanged(nameof(target_ym_to));
                }
            }
            #endregion

            #endregion

            #region メソッド
            /// <summary>
            /// 条件クリア
            /// </summary>
            public void Clear()
            {
                this.target_ym_from = DateTime.Now.Date;
                // TO copies the FROM value just set, so after clearing the range covers a single
                // month and the order check passes.
                this.target_ym_to = this.target_ym_from;
                this.m_supplier_id = null;
                this.m_supplier_code = null;
                this.m_supplier_name = null;
            }

            /// <summary>
            /// 明細、サマリグリッド共通での検索条件を作成する
            /// </summary>
            /// <returns>画面の検索条件</returns>
            public override Dictionary<string, string> ToDictionary()
            {
                // Each key is always present, with an empty string when its value is missing. The
                // range ends use yyyy/MM with the prefixes gte: and lte:, so a FROM in March gives
                // gte: followed by the year, a slash and 03. The supplier id goes under the key
                // supplier_id and is trimmed; whitespace-only counts as empty.
                return new Dictionary<string, string>
                {
                    {"target_ym_from", !target_ym_from.HasValue ? "":
                       "gte:"+ target_ym_from.Value.ToString("yyyy/MM")
                    },
                    {"target_ym_to", !target_ym_to.HasValue ? "":
                       "lte:"+ target_ym_to.Value.ToString("yyyy/MM")
                    },
                    {"supplier_id", string.IsNullOrWhiteSpace(m_supplier_id)? "":
                        "eq:"+  m_supplier_id.ToString().Trim()
                    }
                };
            }

            public override string ToString()
            {
                // Starts with a fixed prefix and a line break. The supplier part appears when a
                // code is set and prints the name.
                var condition = new StringBuilder("&R" + Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(this.m_supplier_code))
                {
                    condition.Append(" 得意先: " + this.m_supplier_name);
                }

                if (this.target_ym_from.HasValue || this.target_ym_to.HasValue)
                {
                    // The range is printed when either end is set. A missing end formats as empty
                    // text, so with only FROM set the separator is followed by nothing.
                    condition.Append(string.Format(" 期間: {0:yyyy/MM} ～ {1:yyyy/MM}", this.target_ym_from, this.target_ym_to));
                }
                return condition.ToString();
            }
            #endregion
        }
        #endregion

        #endregion
    }
}

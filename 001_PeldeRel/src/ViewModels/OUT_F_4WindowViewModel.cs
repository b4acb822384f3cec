/*
 * Backs the collection schedule screen. It holds the search conditions, loads matching rows from
 * the collection schedule service into a bound collection, and exports the grid to Excel. On the
 * first load, the collection month is set to the current date and one search runs; after that,
 * searches come from the search command. Each search validates the conditions, sets IsBusy around
 * the service call, and replaces the whole list with the results. The nested condition class turns
 * the same state into a filter dictionary for the service and into condition text for the export,
 * and the clear handler resets conditions and results together.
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
    /// 回収予定表のViewModelクラス
    /// </summary>
    public class OUT_F_4WindowViewModel : ViewModelBase
    {

        #region サービスクラス

        /// <summary>
        /// サービスクラス
        /// </summary>

        public Service.CollectionSchaduleServices Service { get; private set; } = new Service.CollectionSchaduleServices();

        #endregion

        #region 消去*実行パラメータ

        /// <summary>
        /// クリアグリック処理時のメッセージ設定
        /// </summary>
        public EventDeliveryModel ClearParam { get; } =
            new EventDeliveryModel("表示している検索条件", "クリア");

        #endregion

        #region 回収予定表リスト

        /// <summary>
        /// 回収予定表リスト
        /// </summary>
        public ObservableCollection<CollectionSchaduleList> CollectionSchaduleLists { get; set; } = new ObservableCollection<CollectionSchaduleList>();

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
        /// Created on first access and then reused, so the view binds to one command instance. The
        /// automatic search inside it runs at most once, because init is cleared after the first
        /// search that is not skipped.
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
                        // A load that arrives while a search or export is running is ignored. init
                        // stays true in that case, so a later load still starts the first search.
                        return;
                    }

                    // 画面イニシャライズ時に検索処理
                    if (init)
                    {
                        // 回収年月の初期値は当月
                        Condition.collect_ym = DateTime.Now.Date;

                        // Execute starts SearchAsync, which validates, sets IsBusy and awaits the
                        // service; control returns here at that first await, so init is cleared
                        // while the service call may still be pending. Because collect_ym was just
                        // set, ConditionValidation finds no problem on this path.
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
            // The base handling runs first. Conditions and rows are reset only when the model
            // reports a Yes result, so any other answer leaves the screen as it was.
            base.ClearClickAsync(model);
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // The condition object is reset in place rather than replaced, so bindings to
                // Condition keep working.
                Condition.Clear();
                CollectionSchaduleLists.Clear();
                // Asks the export command to re-query CanExport now that the list is empty, so the
                // bound control refreshes its enabled state.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region 検索処理

        /// <summary>
        /// 検索処理
        /// </summary>
        private ViewModelCommand _SearchCommand;
        /// <summary>
        /// Lazily creates one command that wraps SearchAsync. The command runs the async lambda
        /// without awaiting it, so failures of the service call are handled inside SearchAsync.
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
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
            AddOperationLog(FormId.OUT_F_4.ToString(), "Search", this.FormTitle + "検索");

            // バリデーションチェック
            var results = ConditionValidation();
            // Validation failures return before IsBusy is set and before the list is touched, so
            // the screen stays usable and the previous rows stay visible. All returned messages
            // are passed together to ShowMessages.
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

            // The try block covers the service call and the list update. finally resets IsBusy on
            // every exit, including the early return on a failed status and any exception, so the
            // screen is not left locked.
            try
            {
                // 回収予定表検索
                var result = await Service.SearchCollectionSchaduleAsync(Condition);

                // 検索処理失敗場合
                if (result.Status != SearchApiResponse<CollectionSchaduleList>.ResponseStatus.Ok)
                {
                    // エラー
                    List<string> ltResults = new List<string>();
                    // A status other than Ok shows the generic search error and returns without
                    // touching the list, so the previous results remain displayed.
                    ltResults.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(ltResults,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                    return;
                }
                else if (result.ErrorCode != null)
                {
                    // エラー部位チェック
                    string detail = result.ErrorMessage.Replace("collect ym.value", "回収年月");

                    // An Ok status that still carries an error code shows the service message,
                    // with the field path text replaced by the collection month label. The code
                    // does not return here, so the rows returned with that status are still loaded
                    // below.
                    ShowMessage.ShowMessages(new List<string> { detail },
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }

                // The same collection instance is cleared and refilled rather than replaced, so
                // the grid bound to it updates in place.
                CollectionSchaduleLists.Clear();
                CollectionSchaduleLists.AddRange(result.Results);
                ExportCommand.RaiseCanExecuteChanged();
                // Total holds the row count as text; for example, 25 rows give "25". It is set
                // before the empty check, so an empty result shows "0".
                Total = $"{CollectionSchaduleLists.Count}";

                //取得データなしの場合
                if (!CollectionSchaduleLists.Any())
                {
                    // The no-data message comes after the list has been emptied, so the grid is
                    // blank while the message is shown.
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception)
            {
                // Any exception from the service call or the list update shows the generic
                // processing error and writes a log entry naming the screen.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                Logger.Error(MethodBase.GetCurrentMethod().Name + "F-4回収予定表検索処理失敗");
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
        /// <summary>
        /// Created once, with CanExport as its enable check. The RaiseCanExecuteChanged calls after
        /// searching and clearing make the command evaluate that check again.
        /// </summary>
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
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
            // Export is enabled whatever the list holds; the empty case is handled inside Export
            // with the no-data message.
            return true;
        }

        #region Excel出力処理

        /// <summary>
        /// Excel出力
        /// </summary>
        /// <param name="parameter">出力するグリッド</param>
        public void Export(XamDataGrid parameter)
        {

            // The same title is used in the operation log entry and as the Excel title passed to
            // ExportToExcel.
            var formName = "回収予定表";
            // 操作ログ出力
            this.AddOperationLog(FormId.OUT_F_4.ToString(), "Export", formName + "Excel出力");

            try
            {
                //取得データなしの場合
                if (!CollectionSchaduleLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                    // With no rows, the export stops before IsBusy is set; finally still runs and
                    // sets IsBusy to false.
                    return;
                }

                // 処理中の画面項目操作無効
                IsBusy = true;

                // Receives the grid from the command parameter, the title, and
                // SearchCondition.ToString as the condition text. The field lambda picks a number
                // format for each column before it is written; the other callbacks are empty or
                // null.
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
                        case "seq_no":
                            // The sequence number uses format d, a plain integer, so 1234 stays
                            // 1234 with no thousands separator.
                            e.FormatSettings.FormatString = "d";
                            break;
                        default:
                            // Every other field gets #,##0, a grouped whole-number format, so
                            // 1234567.8 is written as 1,234,568.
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
                // Export failures are logged and an error message is shown to the user.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // Runs after the early return, after an exception and after a normal finish, so
                // Export never ends with IsBusy still true.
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
            // Collects every message instead of stopping at the first problem. An empty list means
            // the conditions are valid, and SearchAsync looks only at the count.
            List<String> results = new List<String>();

            // 回収年月のチェック
            if (!Condition.collect_ym.HasValue)
            {
                // The collection month is the only required field; the supplier fields, staff
                // fields and type flags may stay empty.
                results.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "回収年月"));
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
                // No sort order is contributed by these conditions, so an empty string is
                // returned.
                return "";
            }

            
            #region フィールド
            /// <summary>
            /// Backing fields for the notifying properties below.
            /// </summary>
            private DateTime? _collect_ym;
            private string _supplier_type;
            private bool _supplier_continuation_flag;
            private bool _supplier_glimpse_flag;
            private string _m_supplier_id;
            private string _m_supplier_code;
            private string _m_supplier_name;
            private string _m_own_company_staff_id;
            private string _m_own_staff_code;
            private string _m_own_staff_name;
            #endregion

            #region プロパティ

            #region 回収年月
            /// <summary>
            /// 回収年月
            /// </summary>
            public DateTime? collect_ym
            {
                get { return _collect_ym; }
                set
                {
                    // Assigning an equal value returns early, so no PropertyChanged is raised for
                    // a no-op. The other setters in this class follow the same pattern.
                    if (_collect_ym == value)
                    {
                        return;
                    }

                    _collect_ym = value;
                    RaisePropertyChanged(nameof(collect_ym));
                }
            }
            #endregion

            #region 取引先種別
            /// <summary>
            /// 取引先種別
            /// </summary>
            public string supplier_type
            {
                get
                {
                    // The type comes from the two check flags. Exactly one flag set gives that
                    // type's enum value as a number string; both set or both clear give null,
                    // which ToDictionary sends as an empty filter. For example, continuation true
                    // and glimpse false returns the Continuation value.
                    if (supplier_continuation_flag != supplier_glimpse_flag)
                    {
                        return supplier_continuation_flag ? ((int) Enums.SupplierRelatedEnum.Type.Continuation).ToString() : ((int) Enums.SupplierRelatedEnum.Type.Glimpse).ToString();
                    }
                    else
                    {
                        return null;
                    }
                }
                set
                {
                    if (_supplier_type == value)
                    {
                        return;
                    }

                    _supplier_type = value;
                    RaisePropertyChanged(nameof(supplier_type));                    
                }
            }
            /// <summary>
            /// Setting this flag raises PropertyChanged for this flag only; supplier_type reflects
            /// it on its next read.
            /// </summary>
            public bool supplier_continuation_flag
            {
                get { return _supplier_continuation_flag; }
                set
                {
                    if (_supplier_continuation_flag == value)
                    {
                        return;
                    }

                    _supplier_continuation_flag = value;
                    RaisePropertyChanged(nameof(supplier_continuation_flag));
                    
                }
            }
            public bool supplier_glimpse_flag
            {
                get { return _supplier_glimpse_flag; }
                set
                {
                    if (_supplier_glimpse_flag == value)
                    {
                        return;
                    }

                    _supplier_glimpse_flag = value;
                    RaisePropertyChanged(nameof(supplier_glimpse_flag));
                    
                }
            }
            #endregion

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
            /// m_supplier_id is the value sent in ToDictionary. m_supplier_code and m_supplier_name
            /// feed only the condition text built in ToString.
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

            #region 自社担当者コード
            /// <summary>
            /// 自社担当者コード
            /// </summary>
            public string m_own_company_staff_id
            {
                get { return _m_own_company_staff_id; }
                set
                {
                    if (_m_own_company_staff_id == value)
                    {
                        return;
                    }

                    _m_own_company_staff_id = value;
                    RaisePropertyChanged(nameof(m_own_company_staff_id));
                }
            }
            /// <summary>
            /// As with the supplier fields, the staff id feeds ToDictionary, while the code and
            /// name feed only ToString.
            /// </summary>
            public string m_own_staff_code
            {
                get { return _m_own_staff_code; }
                set
                {
                    if (_m_own_staff_code == value)
                    {
                        return;
                    }

                    _m_own_staff_code = value;
                    RaisePropertyChanged(nameof(m_own_staff_code));
                }
            }
            public string m_own_staff_name
            {
                get { return _m_own_staff_name; }
                set
                {
                    if (_m_own_staff_name == value)
                    {
                        return;
                    }

                    _m_own_staff_name = value;
                    RaisePropertyChanged(nameof(m_own_staff_name));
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
                // The month resets to today's date rather than null, so a search right after
                // clearing passes ConditionValidation. Clearing both flags makes supplier_type
                // return null.
                this.collect_ym = DateTime.Now.Date;
                this.m_supplier_id = null;
                this.m_supplier_code = null;
                this.m_supplier_name = null;
                this.m_own_company_staff_id = null;
                this.m_own_staff_code = null;
                this.m_own_staff_name = null;
                this.supplier_continuation_flag = false;
                this.supplier_glimpse_flag = false;
            }

            /// <summary>
            /// 明細、サマリグリッド共通での検索条件を作成する
            /// </summary>
            /// <returns>画面の検索条件</returns>
            public override Dictionary<string, string> ToDictionary()
            {
                // Every key is always present; a missing value maps to an empty string. Set values
                // carry the eq: prefix. The month is formatted as yyyyMM, so a date in March gives
                // eq: followed by the four year digits and 03. Ids are trimmed, and
                // whitespace-only ids count as empty.
                return new Dictionary<string, string>
                {
                    {"collect_ym", !collect_ym.HasValue ? "":
                       "eq:"+  collect_ym.Value.ToString("yyyyMM")
                    },
                    {"supplier_type", supplier_type == null? "":
                        "eq:"+ supplier_type
                    },
                    {"m_supplier_id", string.IsNullOrWhiteSpace(m_supplier_id)? "":
                        "eq:"+  m_supplier_id.ToString().Trim()
                    },                  
                    {"m_own_company_staff_id", string.IsNullOrWhiteSpace(m_own_company_staff_id)? "":
                        "eq:"+ m_own_company_staff_id.ToString().Trim()
                    }
                };
            }

            public override string ToString()
            {
                // The text starts with a fixed prefix and a line break, and each set condition
                // appends a label and value led by a space. With nothing set, only the prefix
                // remains.
                var condition = new StringBuilder("&R" + Environment.NewLine);

                if (this.collect_ym.HasValue)
                {
                    // Only year and month are shown, matching the month granularity sent in
                    // ToDictionary.
                    condition.Append(string.Format(" 回収年月: {0:yyyy/MM}", this.collect_ym));
                }


                if (this.supplier_type != null)
                {
                    EnumDisplayNameConverter ConvType = new EnumDisplayNameConverter(typeof(PeldeRel.Enums.SupplierRelatedEnum.Type));
                    // supplier_type holds the numeric enum value as a string, and Enum.Parse
                    // accepts that numeric form. The recovered member is then turned into its
                    // display name for the text.
                    PeldeRel.Enums.SupplierRelatedEnum.Type useDetailType = (PeldeRel.Enums.SupplierRelatedEnum.Type)Enum.Parse(typeof(PeldeRel.Enums.SupplierRelatedEnum.Type), this.supplier_type.ToString());

                    condition.Append(" 取引先種別: " + ConvType.ConvertToString(useDetailType));
                }


                // The supplier part appears when a code is set and prints the name, so a code with
                // an empty name gives only the label.
                if (!string.IsNullOrWhiteSpace(this.m_supplier_code))
                {
                    condition.Append(" 得意先: " + this.m_supplier_name);
                }

                if (!string.IsNullOrWhiteSpace(this.m_own_staff_code))
                {
                    condition.Append(" 自社担当者: " + this.m_own_staff_name);
                }

                return condition.ToString();
            }
            #endregion
        }
        #endregion

        #endregion
    }
}

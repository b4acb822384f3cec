/*
 * Holds the settings a fixed-form report screen shows and turns them into filter parameters for
 * that report. Each option pairs a Visibility, which decides whether the view shows it, with a
 * checked, selected, text or date value. A few setters switch related options on or off. WPF
 * bindings validate the property, period and creation-date fields through the IDataErrorInfo
 * indexer, and RegistValid runs the same checks over the visible field groups before output.
 * CreateApiParameter then reads the sort choice, the target ids and the options for the given
 * report type into a string dictionary of values such as "eq:1" or "in:3,5".
 */
using Livet.Messaging;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 定型帳票情報のViewModel
    /// </summary>
    public class FixedReportViewModel : ReportSettingViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// 呼び出し元ViewModel
        /// </summary>
        protected Z_6_1ViewModel OwnerModel { get; set; }

        #region 入力チェック
        /// <summary>
        /// エラー情報
        /// </summary>
        [JsonIgnore]
        public string Error => string.Empty;

        /// <summary>
        /// 項目ごとのエラー情報
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            // WPF calls this getter with a property name when a binding validates on data errors.
            // Both null and an empty string mean no error, so a valid field and a field with no
            // case here both show no error mark.
            get
            {
                string result = null;
                switch (columnName)
                {
                    // The case labels must match the bound property names exactly, because WPF
                    // passes the name of the property being validated as written.
                    case "Property_Code":
                        result = PropertyValidation();
                        break;
                    case "TargetYmFrom":
                        result = TargetYmFromValidation();
                        break;
                    case "TargetYmTo":
                        result = TargetYmToValidation();
                        break;
                    case "TargetYmdFrom":
                        result = TargetYmdFromValidation();
                        break;
                    case "TargetYmdTo":
                        result = TargetYmdToValidation();
                        break;
                    case "PrintYmd":
                        result = PrintYmdValidation();
                        break;
                }
                // Any name not listed above reaches this line with result still null, which the
                // binding treats as valid.
                return result;
            }
        }

        /// <summary>
        /// 出力前の入力チェック結果
        /// </summary>
        public bool IsRegistValid()
        {
            // True only when the freshly built error list is empty, so each call runs every
            // applicable check again instead of using cached results.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 表示中の項目の入力チェックを行い、エラーメッセージの一覧を返却する
        /// </summary>
        public List<string> RegistValid()
        {
            // Collects one entry per check run, including successful ones as empty strings, which
            // are filtered out before returning.
            var errors = new List<string>();

            // Only groups that are not Collapsed are checked, so a hidden group never blocks
            // output. A Hidden group still counts as shown here, because the test excludes
            // Collapsed alone.
            if (Property_Visivility != Visibility.Collapsed)
            {
                // PropertyValidation also reads IsPropertyRequired, so a visible but optional
                // property field adds only an empty entry.
                errors.Add(PropertyValidation());
            }
            if (TargetYm_Visivility != Visibility.Collapsed)
            {
                // Both bounds are checked even when From fails. To's order check then sees an
                // unparsable From as DateTime.MinValue and passes, so the problem is reported
                // once, under From.
                errors.Add(TargetYmFromValidation());
                errors.Add(TargetYmToValidation());
            }
            if (TargetYmd_Visivility != Visibility.Collapsed)
            {
                errors.Add(TargetYmdFromValidation());
                errors.Add(TargetYmdToValidation());
            }

            // Each validator returns string.Empty on success, so removing those leaves only real
            // messages. An empty list means every checked group is valid.
            errors.RemoveAll(s => s == string.Empty);
            return errors;
        }

        /// <summary>
        /// 月初日を取得する
        /// </summary>
        private static DateTime FirstDayOfMonth(DateTime date)
        {
            // Drops the day and the time of day so that ranges compare by month: any moment in a
            // month maps to midnight on its 1st, and two dates in the same month compare equal.
            return new DateTime(date.Year, date.Month, 1);
        }

        /// <summary>
        /// 物件チェック
        /// </summary>
        private string PropertyValidation()
        {
            var itemName = "物件";
            // A code is needed only while IsPropertyRequired is true. Null, empty and
            // whitespace-only codes all count as missing.
            if (IsPropertyRequired && string.IsNullOrWhiteSpace(Property_Code))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, new[] { itemName });
            }
            return string.Empty;
        }

        /// <summary>
        /// 対象年月開始チェック
        /// </summary>
        private string TargetYmFromValidation()
        {
            var itemName = "期間開始";
            // For a null DateTime?, ToString returns an empty string, so this test is how an unset
            // From is detected. A set value always formats to non-blank text.
            if (string.IsNullOrWhiteSpace(TargetYmFrom.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, new[] { itemName });
            }
            // Parses back the text just formatted from the DateTime in the current culture, giving
            // fromYmd for the month comparisons below. A failure returns message E0038 with the
            // item name and "日付" (date) as arguments.
            if (!DateTime.TryParse(TargetYmFrom.ToString(), out DateTime fromYmd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, new[] { itemName, "日付" });
            }

            var fromYm = FirstDayOfMonth(fromYmd);
            // A closing date caps the start month: the range may not begin in a month after the
            // month of the last receivables closing. Example: with a closing on the last day of a
            // month, a From anywhere in that month passes, and a From in the next month fails with
            // "a year-month without receivables closing cannot be given". A null closing date
            // skips the check.
            if (ReceivableClosingYmd != null && FirstDayOfMonth(ReceivableClosingYmd.Value) < fromYm)
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, new[] { "売掛締めを行っていない年月は指定できません。" });
            }
            // The payables closing date caps the month the same way. It is tested after
            // receivables, so when both fail only the receivables message is returned.
            if (PayableClosingYmd != null && FirstDayOfMonth(PayableClosingYmd.Value) < fromYm)
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, new[] { "買掛締めを行っていない年月は指定できません。" });
            }
            return string.Empty;
        }

        /// <summary>
        /// 対象年月終了チェック
        /// </summary>
        private string TargetYmToValidation()
        {
            var itemName = "期間終了";
            if (string.IsNullOrWhiteSpace(TargetYmTo.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, new[] { itemName });
            }
            if (!DateTime.TryParse(TargetYmTo.ToString(), out DateTime toYmd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, new[] { itemName, "日付" });
            }

            // The result of this parse is ignored. When From is unset or unparsable, TryParse
            // leaves fromYmd at DateTime.MinValue, so the order check below cannot fail and the
            // fault is reported only by From's own validation.
            DateTime.TryParse(TargetYmFrom.ToString(), out DateTime fromYmd);
            var fromYm = FirstDayOfMonth(fromYmd);
            var toYm = FirstDayOfMonth(toYmd);
            // Compares months, not days. A To on the 5th and a From on the 20th of the same month
            // both become day 1 and are accepted. A To in an earlier month than From returns
            // E0031.
            if (toYm < fromYm)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0031, new string[0]);
            }

            // The same closing caps as for From, applied to the end month. Because From has
            // already passed its own cap, this mainly rejects ranges that extend past a closing.
            if (ReceivableClosingYmd != null && FirstDayOfMonth(ReceivableClosingYmd.Value) < toYm)
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, new[] { "売掛締めを行っていない年月は指定できません。" });
            }
            if (PayableClosingYmd != null && FirstDayOfMonth(PayableClosingYmd.Value) < toYm)
            {
                return ShowMessage.GetErrorMessage(MessageError.E9999, new[] { "買掛締めを行っていない年月は指定できません。" });
            }
            return string.Empty;
        }

        /// <summary>
        /// 対象日開始チェック
        /// </summary>
        private string TargetYmdFromValidation()
        {
            var itemName = "期間開始";
            if (string.IsNullOrWhiteSpace(TargetYmdFrom.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, new[] { itemName });
            }
            // Day-based ranges check only that the start parses. No closing-date cap is applied to
            // them, unlike the month-based range.
            if (!DateTime.TryParse(TargetYmdFrom.ToString(), out DateTime _))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, new[] { itemName, "日付" });
            }
            return string.Empty;
        }

        /// <summary>
        /// 対象日終了チェック
        /// </summary>
        private string TargetYmdToValidation()
        {
            var itemName = "期間終了";
            if (string.IsNullOrWhiteSpace(TargetYmdTo.ToString()))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0001, new[] { itemName });
            }
            if (!DateTime.TryParse(TargetYmdTo.ToString(), out DateTime toYmd))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, new[] { itemName, "日付" });
            }

            // As in the month range, a failed parse leaves fromYmd at DateTime.MinValue, so the
            // order check below passes whenever From is itself invalid.
            DateTime.TryParse(TargetYmdFrom.ToString(), out DateTime fromYmd);
            // Compares the dates only, so the time of day does not affect the order check.
            if (toYmd.Date < fromYmd.Date)
            {
                // E0031 is built with an empty argument array, the same as the month-range order
                // error.
                return ShowMessage.GetErrorMessage(MessageError.E0031, new string[0]);
            }
            return string.Empty;
        }

        /// <summary>
        /// 作成日チェック
        /// </summary>
        private string PrintYmdValidation()
        {
            var itemName = "作成日";
            // The creation date is optional: null passes, and only a set value is parsed. This
            // check runs only through the indexer, because RegistValid does not call it.
            if (PrintYmd.HasValue && !DateTime.TryParse(PrintYmd.ToString(), out DateTime _))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, new[] { itemName, "日付" });
            }
            return string.Empty;
        }

        /// <summary>
        /// 納品日チェック
        /// </summary>
        private string DeliveryYmdValidation()
        {
            var itemName = "納品日";
            if (DeliveryYmd.HasValue && !DateTime.TryParse(DeliveryYmd.ToString(), out DateTime _))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, new[] { itemName, "日付" });
            }
            return string.Empty;
        }
        #endregion

        #region キーアイテム選択

        /// <summary>
        /// ソートアイテム表示Visibility
        /// </summary>
        public Visibility SortItem_Visivility { get; set; }

        /// <summary>
        /// ソートアイテムの選択肢
        /// </summary>
        public Dictionary<string, string> SortItems { get; set; }

        /// <summary>
        /// アイテムソート順選択
        /// </summary>
        public KeyValuePair<string, string>? SelectedSortItem { get; set; }

        /// <summary>
        /// ソートアイテムの選択肢
        /// </summary>
        public Dictionary<string, string> SortSpecialItems { get; set; }

        /// <summary>
        /// 特殊ソートアイテム順選択
        /// </summary>
        public KeyValuePair<string, string>? SelectedSortSpecialItem { get; set; }
        
        /// <summary>
        /// 特殊ソートアイテム表示Visibility
        /// </summary>
        public Visibility SortSpecialItem_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 昇順チェックボックスチェック状態取得
        /// </summary>
        public bool Asc_IsChecked { get; set; } = true;
        /// <summary>
        /// 降順チェックボックスチェック状態取得
        /// </summary>
        public bool Desc_IsChecked { get; set; }

        /// <summary>
        /// ソート順パラメータ
        /// </summary>
        public string SortItemParameter
        {
            // Prefixes "-" for descending order. For example, a key "name" gives "-name" when
            // Desc_IsChecked is true and "name" otherwise. Asc_IsChecked is never read. Reading
            // this while SelectedSortItem is null throws InvalidOperationException from
            // Nullable.Value.
            get { return $@"{(Desc_IsChecked ? "-" : "")}{SelectedSortItem.Value.Key}";}
        }
        #endregion

        #region グループ詳細設定

        /// <summary>
        /// グループ選択表示Visibility
        /// </summary>
        public Visibility GroupBox_Visibility { get; set; }

        /// <summary>
        /// グループ選択表示Visibility
        /// </summary>
        public Visibility GroupingType_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 単価集計ラジオボタンチェック状態取得
        /// </summary>
        public bool Single_IsChecked { get; set; } = true;
        /// <summary>
        /// 数量集計ラジオボタンチェック状態取得
        /// </summary>
        public bool Multi_IsChecked { get; set; }

        /// <summary>
        /// 付箋Visualフラグ
        /// </summary>
        public List<int> DetailType { get; set; } = new List<int>{ 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// 明細種別選択値
        /// </summary>
        public int? SelectedDetailtype { get; set; }
        #endregion

        #region 出力選択帳票及びグループ毎の個別設定
            /// <summary>
        /// 出力選択表示Visibility
        /// </summary>
        public Visibility OutputType_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 仕入チェックボックスチェック状態取得
        /// </summary>
        public bool Purchase_IsChecked { get; set; }
        /// <summary>
        /// 案件チェックボックス選択有効状態取得
        /// </summary>
        public bool Purchase_IsEnabled { get; set; } = true;
        /// <summary>
        /// 請求チェックボックスチェック状態取得
        /// </summary>
        public bool Temporary_IsChecked { get; set; }
        /// <summary>
        /// 請求チェックボックス選択有効状態取得
        /// </summary>
        public bool Temporary_IsEnabled { get; set; } = true;

        /// <summary>
        /// 粗利表示Visibility
        /// </summary>
        public Visibility Profit_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 粗利原価計算チェックボックスチェック状態取得
        /// </summary>
        public bool ProfitPurchase_IsChecked { get; set; }

        /// <summary>
        /// 粗利原価チェックボックスチェック状態取得
        /// </summary>
        public bool ProfitCost_IsChecked { get; set; } = true;

        /// <summary>
        /// 状態表示Visibility
        /// </summary>
        public Visibility Status_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 状態売上チェックボックスチェック状態取得
        /// </summary>
        public bool StatusSale_IsChecked { get; set; }

        /// <summary>
        /// 状態請求チェックボックスチェック状態取得
        /// </summary>
        public bool StatusInvoice_IsChecked { get; set; } = true;


        /// <summary>
        /// 配信先表示Visibility
        /// </summary>
        public Visibility Distination_Visivility { get; set; }

        /// <summary>
        /// 配信先コンボアイテム
        /// </summary>
        public List<string> DistinationItems { get; set; } = new List<string> 
        { 
            "得意先", "納品先", (string)Application.Current.TryFindResource("PrintSettingClient")
        };

        /// <summary>
        /// 配信先コンボ選択値
        /// </summary>
        public string SelectedDistinationItem { get; set; } = "得意先";


        /// <summary>
        /// 敬称表示Visibility
        /// </summary>
        public Visibility HonorificTitle_Visibility { get; set; }

        /// <summary>
        /// 敬称コンボアイテム
        /// </summary>
        public List<string> HonorificTitleItems { get; set; } = new List<string> { "", "様", "御中"};

        /// <summary>
        /// 敬称コンボ選択値
        /// </summary>
        public string SelectedHonorificTitleItem { get; set; } = "様";

        /// <summary>
        /// 表示費目表示Visibility
        /// </summary>
        public Visibility DisplayCostItem_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 表示費目コンボアイテム
        /// </summary>
        public List<string> DisplayCostItem { get; set; } = new List<string> { "見積", "受注", "売上"};

        /// <summary>
        /// 表示費目コンボ選択値
        /// </summary>
        public string SelectedDisplayCostItem { get; set; } = "見積";

        /// <summary>
        /// 振込先表示Visibility
        /// </summary>
        public Visibility Bank_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 帳票選択コンボ表示Visibility
        /// </summary>
        public Visibility OutputTypeCombo_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 仕入先区分種別表示Visibility
        /// </summary>
        public Visibility SupplierTypeCombo_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 仕入先区分有効
        /// </summary>
        private bool _SupplierTypeCombo_IsEnabled = true;
        #endregion

        #region チェックボックス訳群

        #region 窓あき封筒印刷
        /// <summary>
        /// 窓あき封筒印刷表示Visibility
        /// </summary>
        public Visibility ShowWindow_Visibility { get; set; }

        /// <summary>
        /// 窓あき封筒印刷チェックボックスチェック状態取得
        /// </summary>
        public bool ShowWindow_IsChecked { get; set; }
        #endregion

        #region 表紙を付ける
        /// <summary>
        /// 表紙表示Visibility
        /// </summary>
        public Visibility ShowCover_Visibility { get; set; }

        /// <summary>
        /// 表紙チェックボックスチェック状態取得
        /// </summary>
        private bool _showCover_IsChecked = false;
        /// <summary>
        /// Raises change notification on every assignment, even when the value does not change.
        /// </summary>
        public bool ShowCover_IsChecked
        {
            get => _showCover_IsChecked;
            set
            {
                _showCover_IsChecked = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 明細行を付ける
        /// <summary>
        /// 明細行表示Visibility
        /// </summary>
        public Visibility ShowItem_Visibility { get; set; }

        /// <summary>
        /// 明細行チェックボックスチェック状態取得
        /// </summary>
        private bool _showItem_IsChecked = false;
        /// <summary>
        /// Also drives the nested option that adds work types to detail lines. While
        /// ShowItem_Visibility is Visible, checking this enables that option, and unchecking
        /// disables it and clears its check.
        /// </summary>
        public bool ShowItem_IsChecked
        {
            get => _showItem_IsChecked;
            set
            {
                _showItem_IsChecked = value;
                // When the detail-line option is not Visible, only the value and its own
                // notification change, and the nested option keeps its state.
                if (ShowItem_Visibility == Visibility.Visible)
                {
                    if (_showItem_IsChecked)
                    {
                        ItemKaisou_IsEnabled = true;
                    }
                    else
                    {
                        ItemKaisou_IsEnabled = false;

                        // ShowItemKaisou_IsChecked is a plain auto-property, so assigning it
                        // raises nothing. The explicit notification after this block is what
                        // refreshes its checkbox, and it is raised even when nothing was cleared.
                        if (ShowItemKaisou_IsChecked)
                        {
                            ShowItemKaisou_IsChecked = false;
                        }
                        RaisePropertyChanged(nameof(ShowItemKaisou_IsChecked));
                    }
                    // ItemKaisou_IsEnabled also has no notifying setter, so the event is raised by
                    // hand for both the enable and the disable paths.
                    RaisePropertyChanged(nameof(ItemKaisou_IsEnabled));
                }
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 明細行に工種をつける
        /// <summary>
        /// 明細行に工種をつけるチェックボックスチェック状態取得
        /// </summary>
        public bool ShowItemKaisou_IsChecked { get; set; }
        /// <summary>
        /// 明細行に工種をつけるチェックボックス選択有効状態取得
        /// </summary>
        public bool ItemKaisou_IsEnabled { get; set; } = true;
        #endregion

        #region 先方担当者を付ける
        /// <summary>
        /// 先方担当者表示Visibility
        /// </summary>
        public Visibility ShowInCharge_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 先方担当者チェックボックスチェック状態取得
        /// </summary>
        public bool ShowInCharge_IsChecked { get; set; }
        #endregion

        #region 請求情報を付ける
        /// <summary>
        /// 請求情報を付ける(入金額)表示Visibility
        /// </summary>
        public Visibility ShowDepositAmount_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(入金額)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowDepositAmount_IsChecked { get; set; }
        #endregion

        #region 請求情報を付ける2
        /// <summary>
        /// 請求情報を付ける(合計)表示Visibility
        /// </summary>
        public Visibility ShowTotalAmount_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(合計)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowTotalAmount_IsChecked { get; set; }
        /// <summary>
        /// 請求情報を付ける(請求額)表示Visibility
        /// </summary>
        public Visibility ShowPriceAmount_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(請求額)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowPriceAmount_IsChecked { get; set; }
        /// <summary>
        /// 請求情報を付ける(請求高)表示Visibility
        /// </summary>
        public Visibility ShowBroughtForwardAmount_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(請求高)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowBroughtForwardAmount_IsChecked { get; set; }
        /// <summary>
        /// 請求情報を付ける(消費税額)表示Visibility
        /// </summary>
        public Visibility ShowTaxAmount_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(消費税額)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowTaxAmount_IsChecked { get; set; }
        /// <summary>
        /// 請求情報を付ける(消費税額)表示テキスト
        /// </summary>
        private string _ShowTaxAmountText;
        /// <summary>
        /// Returns early when the text does not change. The event uses a string literal rather than
        /// nameof, so renaming the property requires updating that literal too.
        /// </summary>
        public string ShowTaxAmountText {
            get => _ShowTaxAmountText;
            set {
                if (_ShowTaxAmountText == value)
                {
                    return;
                }

                _ShowTaxAmountText = value;
                RaisePropertyChanged("ShowTaxAmountText");
            }
        }
        #endregion

        #region 請求情報を付ける3
        /// <summary>
        /// 請求情報を付ける(請求予定日)表示Visibility
        /// </summary>
        public Visibility ShowBillingExpectedDate_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(請求予定日)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowBillingExpectedDate_IsChecked { get; set; } = false;
        /// <summary>
        /// 請求情報を付ける(振込情報)表示Visibility
        /// </summary>
        public Visibility ShowTransferInformation_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(振込情報)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowTransferInformation_IsChecked { get; set; } = false;
        /// <summary>
        /// 請求情報を付ける(有効期限)表示Visibility
        /// </summary>
        public Visibility ShowExpirationDate_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(有効期限)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowExpirationDate_IsChecked { get; set; } = false;
        /// <summary>
        /// 請求情報を付ける(納期)表示Visibility
        /// </summary>
        public Visibility ShowDeliveryDate_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(納期)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowDeliveryDate_IsChecked { get; set; } = false;
        /// <summary>
        /// 請求情報を付ける(前払い)表示Visibility
        /// </summary>
        public Visibility ShowAdvancePayment_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 請求情報を付ける(前払い)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowAdvancePayment_IsChecked { get; set; } = false;
        #endregion

        #region 自社担当者代表者を付ける
        /// <summary>
        /// 自社担当者代表者を付ける表示Visibility
        /// </summary>
        public Visibility ShowRepresentativeName_Visibility { get; set; }
        #endregion

        #region 自社担当部署を優先する
        /// <summary>
        /// 自社担当部署を優先する表示Visibility
        /// </summary>
        public Visibility ShowOwnCompanyDepartmentPriority_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 自社担当部署を優先するチェックボックス選択有効状態取得
        /// </summary>
        public bool OwnCompanyDepartmentPriority_IsEnabled { get; set; } = true;

        /// <summary>
        /// 自社担当部署を優先するチェックボックスチェック状態取得
        /// </summary>
        private bool _showOwnCompanyDepartmentPriority_IsChecked = false;
        /// <summary>
        /// Mutually exclusive with ShowDepartment_IsChecked while the department option is Visible.
        /// Checking this disables the department checkbox and clears its check, and unchecking this
        /// enables it again.
        /// </summary>
        public bool ShowOwnCompanyDepartmentPriority_IsChecked
        {
            get => _showOwnCompanyDepartmentPriority_IsChecked;
            set
            {
                _showOwnCompanyDepartmentPriority_IsChecked = value;
                if (ShowDepartment_Visibility == Visibility.Visible)
                {
                    if(_showOwnCompanyDepartmentPriority_IsChecked)
                    {
                        Department_IsEnabled = false;

                        // Setting ShowDepartment_IsChecked to false runs that setter's unchecked
                        // branch. That branch only enables this option and never writes back here,
                        // so the two setters cannot recurse endlessly.
                        if (ShowDepartment_IsChecked)
                        {
                            ShowDepartment_IsChecked = false;
                        }
                        // Raised even when the department box was already unchecked, so the view
                        // rereads it together with its new disabled state.
                        RaisePropertyChanged(nameof(ShowDepartment_IsChecked));
                    }
                    else
                    {
                        Department_IsEnabled = true;
                    }
                    RaisePropertyChanged(nameof(Department_IsEnabled));
                }
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 消費税を含まない(見積のみ)
        /// <summary>
        /// 消費税を含まない(見積のみ)表示Visibility
        /// </summary>
        public Visibility ShowQuoteWithoutTax_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 消費税を含まない(見積のみ)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowQuoteWithoutTax_IsChecked { get; set; }
        #endregion

        #region 工事完了(注文書のみ)
        /// <summary>
        /// 工事完了(注文書のみ)表示Visibility
        /// </summary>
        public Visibility ShowCompleteConstruction_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 工事完了(注文書のみ)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowCompleteConstruction_IsChecked { get; set; }
        #endregion

        #region フリーテキストを付加する(納品書のみ)
        /// <summary>
        /// フリーテキストを付加する(納品書のみ)表示Visibility
        /// </summary>
        public Visibility ShowDeadLine_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// フリーテキストを付加する(納品書のみ)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowDeadLine_IsChecked { get; set; }

        /// <summary>
        /// フリーテキスト(納品書のみ)テキストボックス文字列取得
        /// </summary>
        public string DeadLineFreeText { get; set; } = string.Empty;

        #endregion

        #region 受領書出力(納品書のみ)
        /// <summary>
        /// 受領書出力(納品書のみ)表示Visibility
        /// </summary>
        public Visibility ShowReceipt_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 受領書出力(納品書のみ)チェックボックスチェック状態取得
        /// </summary>
        public bool ShowReceipt_IsChecked { get; set; }
        #endregion

        #region 部署出力
        /// <summary>
        /// 自社担当者部署表示Visibility
        /// </summary>
        public Visibility ShowDepartment_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 部署を使用するチェックボックス選択有効状態取得
        /// </summary>
        public bool Department_IsEnabled { get; set; } = true;

        /// <summary>
        /// 自社部署項目選択肢
        /// </summary>
        public Dictionary<string, string> DepartmentItems { get; set; }

        /// <summary>
        /// 自社部署項目選択
        /// </summary>
        public KeyValuePair<string, string>? SelectedDepartmentItem { get; set; }

        /// <summary>
        /// 部署出力項目パラメータ
        /// </summary>
        public string DepartmentItemParameter
        {
            // Like SortItemParameter, this needs SelectedDepartmentItem to be set. A null
            // selection throws from Nullable.Value. The key is returned as it is, without any
            // prefix.
            get { return $@"{SelectedDepartmentItem.Value.Key}"; }
        }

        /// <summary>
        /// 部署を出力するチェックボックス 状態取得
        /// </summary>
        private bool _showDepartment_IsChecked = false;
        /// <summary>
        /// Counterpart of ShowOwnCompanyDepartmentPriority_IsChecked. Example: priority is checked
        /// and then department is checked. The priority option is disabled, its setter runs with
        /// false, that setter enables the department box again, and priority ends unchecked and
        /// disabled. The check runs only while the priority option is Visible.
        /// </summary>
        public bool ShowDepartment_IsChecked
        {
            get => _showDepartment_IsChecked;
            set
            {
                _showDepartment_IsChecked = value;
                if (ShowOwnCompanyDepartmentPriority_Visibility == Visibility.Visible)
                {
                    if(_showDepartment_IsChecked)
                    {
                        OwnCompanyDepartmentPriority_IsEnabled = false;

                        if (ShowOwnCompanyDepartmentPriority_IsChecked)
                        {
                            ShowOwnCompanyDepartmentPriority_IsChecked = false;
                        }
                        RaisePropertyChanged(nameof(ShowOwnCompanyDepartmentPriority_IsChecked));
                    }
                    else
                    {
                        OwnCompanyDepartmentPriority_IsEnabled = true;
                    }
                    RaisePropertyChanged(nameof(OwnCompanyDepartmentPriority_IsEnabled));
                }
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 印影印刷
        /// <summary>
        /// 印影印刷表示Visibility
        /// </summary>
        private Visibility _showPrintSeal_Visibility = Visibility.Collapsed;
        /// <summary>
        /// Unlike most visibilities in this class, this one raises change notification on every
        /// set, so it suits changes made after the view is bound.
        /// </summary>
        public  Visibility ShowPrintSeal_Visibility
        {
            get => _showPrintSeal_Visibility;
            set
            {
                _showPrintSeal_Visibility = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 印影印刷チェックボックスチェック状態保持
        /// </summary>
        private bool _showPrintSeal_IsChecked = false;
        public bool ShowPrintSeal_IsChecked
        {
            get => _showPrintSeal_IsChecked;
            set
            {
                _showPrintSeal_IsChecked = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 明細表記
        /// <summary>
        /// 明細表記表示Visibility
        /// </summary>
        public Visibility ShowDetailedContent_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 明細表記チェックボックスチェック状態取得
        /// </summary>
        public bool ShowDetailedContent_IsChecked { get; set; } = true;
        #endregion

        #region 納入日先日付にする
        /// <summary>
        /// 納入日先日付にする表示Visibility
        /// </summary>
        public Visibility ShowDeliveryDateChange_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 納入日先日付にするチェックボックスチェック状態取得
        /// </summary>
        public bool ShowDeliveryDateChange_IsChecked { get; set; }
        #endregion

        #region 締日／振込日を印字
        /// <summary>
        /// 締日／振込日を印字表示Visibility
        /// </summary>
        public Visibility ShowPaymentDueDate_Visibility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 締日／振込日を印字チェックボックスチェック状態保持
        /// </summary>
        private bool _showPaymentDueDate_IsChecked = false;
        /// <summary>
        /// Raises change notification on every set, including a set to the current value.
        /// </summary>
        public bool ShowPaymentDueDate_IsChecked
        {
            get => _showPaymentDueDate_IsChecked;
            set
            {
                _showPaymentDueDate_IsChecked = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region カスタム出力
        /// <summary>
        /// カスタム出力1名称
        /// </summary>
        public string CustomCheckbox1_Content { get; set; } = "カスタム1";

        /// <summary>
        /// カスタム出力1表示Visibility
        /// </summary>
        public Visibility CustomCheckbox1_Visibility { get; set; } = Visibility.Collapsed;
        
        /// <summary>
        /// カスタム出力1チェックボックスチェック状態取得
        /// </summary>
        public bool CustomCheckbox1_IsChecked { get; set; }

        /// <summary>
        /// カスタム出力2名称
        /// </summary>
        public string CustomCheckbox2_Content { get; set; } = "カスタム2";

        /// <summary>
        /// カスタム出力2表示Visibility
        /// </summary>
        public Visibility CustomCheckbox2_Visibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// カスタム出力2チェックボックスチェック状態取得
        /// </summary>
        public bool CustomCheckbox2_IsChecked { get; set; }
        #endregion
        #region カスタム書式
        /// <summary>
        /// カスタム書式表示Visibility
        /// </summary>
        private Visibility _showCustomTemplate_Visibility = Visibility.Collapsed;
        public Visibility ShowCustomTemplate_Visibility
        {
            get => _showCustomTemplate_Visibility;
            set
            {
                _showCustomTemplate_Visibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// カスタム書式チェックボックス 状態保持
        /// </summary>
        private bool _ShowCustomTemplate_IsChecked = false;
        /// <summary>
        /// Returns early on an unchanged value, so a redundant assignment raises no event.
        /// </summary>
        public bool ShowCustomTemplate_IsChecked
        {
            get => _ShowCustomTemplate_IsChecked;
            set
            {
                if (_ShowCustomTemplate_IsChecked == value) return;
                _ShowCustomTemplate_IsChecked = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        #endregion

        #region コンボボックス類
        /// <summary>
        /// 取引先表示Visibility
        /// </summary>
        public Visibility Customer_Visivility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 取引先
        /// </summary>
        public CodeName Customer { get; set; } = new CodeName();

        /// <summary>
        /// 仕入先表示Visibility
        /// </summary>
        public Visibility Supplier_Visivility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 仕入先
        /// </summary>
        public CodeName Supplier { get; set; } = new CodeName();

        /// <summary>
        /// 物件必須
        /// </summary>
        public bool _isPropertyRequired = true;
        /// <summary>
        /// Also raises notification for the two label flags, because they are computed from this
        /// value. The flags also depend on Property_Visivility, whose setter raises nothing for
        /// them.
        /// </summary>
        public bool IsPropertyRequired
        {
            get => _isPropertyRequired;
            set
            {
                _isPropertyRequired = value;
                RaisePropertyChanged(nameof(IsPropertyRequired));
                RaisePropertyChanged(nameof(IsPropertyRequiredLabel));
                RaisePropertyChanged(nameof(IsNotPropertyRequiredLabel));
            }
        }

        /// <summary>
        /// 物件ID
        /// </summary>
        public int? Property_Id { get; set; }
        /// <summary>
        /// 物件名
        /// </summary>
        public string Property_Name { get; set; }

        /// <summary>
        /// 物件コードバインド用
        /// </summary>
        private string _Property_Code;
        public string Property_Code
        {
            get => _Property_Code;
            set
            {
                // Returns early on an unchanged value. The notification lets a validating binding
                // query this["Property_Code"] again for the required-field check.
                if (_Property_Code == value) { return; }
                _Property_Code = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 物件表示Visibility
        /// </summary>
        public Visibility Property_Visivility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 物件必須表示
        /// </summary>
        public bool IsPropertyRequiredLabel {
            // While the property field is Visible, exactly one of the two label flags is true,
            // chosen by IsPropertyRequired. While it is not Visible, both flags are false.
            get => Property_Visivility == Visibility.Visible && IsPropertyRequired;
        }
        /// <summary>
        /// 物件必須表示
        /// </summary>
        public bool IsNotPropertyRequiredLabel {
            get => Property_Visivility == Visibility.Visible && !IsPropertyRequired;
        }

        /// <summary>
        /// 対象年月表示Visibility
        /// </summary>
        public Visibility TargetYm_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 対象日開始日時
        /// </summary>
        private DateTime? _TargetYmFrom = DateTime.Now;
        public DateTime? TargetYmFrom
        {
            get => _TargetYmFrom;
            set
            {
                // Starts at construction time, including the time of day. Only the month part
                // matters for validation and for the yyyyMM parameter.
                if (_TargetYmFrom == value){ return; }
                _TargetYmFrom = value;
                RaisePropertyChanged(nameof(TargetYmFrom));
                // Raising TargetYmTo as well makes a validating binding run the indexer again for
                // To, whose order check depends on From. Its error mark then updates when only
                // From changes.
                RaisePropertyChanged(nameof(TargetYmTo));
            }
        }

        /// <summary>
        /// 対象年月終了日時
        /// </summary>
        private DateTime? _TargetYmTo = DateTime.Now;
        public DateTime? TargetYmTo
        {
            get => _TargetYmTo;
            set
            {
                // Mirrors the From setter, so a change to either bound causes both fields to be
                // validated again together.
                if (_TargetYmTo == value) { return; }
                _TargetYmTo = value;
                RaisePropertyChanged(nameof(TargetYmTo));
                RaisePropertyChanged(nameof(TargetYmFrom));
            }
        }


        /// <summary>
        /// 売掛締年月日
        /// </summary>
        private DateTime? _ReceivableClosingYmd;
        public DateTime? ReceivableClosingYmd
        {
            get => _ReceivableClosingYmd;
            set
            {
                // Stores the value without any change notification. The new cap applies the next
                // time the year-month fields are validated, not immediately.
                if (_ReceivableClosingYmd == value) { return; }
                _ReceivableClosingYmd = value;
            }
        }

        /// <summary>
        /// 買掛締年月日
        /// </summary>
        private DateTime? _PayableClosingYmd;
        public DateTime? PayableClosingYmd
        {
            get => _PayableClosingYmd;
            set
            {
                // Stored without notification, like the receivables closing date. A null value
                // disables the payables cap in both month validators.
                if (_PayableClosingYmd == value) { return; }
                _PayableClosingYmd = value;
            }
        }


        /// <summary>
        /// 対象日時Visibility
        /// </summary>
        public Visibility TargetYmd_Visivility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 対象日開始日時
        /// </summary>
        private DateTime? _TargetYmdFrom = DateTime.Now;
        public DateTime? TargetYmdFrom
        {
            get => _TargetYmdFrom;
            set
            {
                if (_TargetYmdFrom == value) { return; }
                _TargetYmdFrom = value;
                RaisePropertyChanged(nameof(TargetYmdFrom));
                // Notifies the partner field as well, so the day-range order error on To is
                // refreshed when only From is edited.
                RaisePropertyChanged(nameof(TargetYmdTo));
            }
        }

        /// <summary>
        /// 対象日終了日時
        /// </summary>
        private DateTime? _TargetYmdTo = DateTime.Now;
        public DateTime? TargetYmdTo
        {
            get => _TargetYmdTo;
            set
            {
                if (_TargetYmdTo == value) { return; }
                _TargetYmdTo = value;
                RaisePropertyChanged(nameof(TargetYmdTo));
                // Mirrors the From setter, so both day fields are validated again after either one
                // changes.
                RaisePropertyChanged(nameof(TargetYmdFrom));
            }
        }
        #endregion 

        #region 作成日・納品日・支払期日取得
        /// <summary>
        /// 作成日表示Visibility
        /// </summary>
        public Visibility PrintYmd_Visivility { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 日付オブジェクト
        /// </summary>
        private DateTime? _PrintYmd = DateTime.Now;
        public DateTime? PrintYmd
        {
            get => _PrintYmd;
            set
            {
                // Starts at construction time and skips unchanged values. Null is allowed and
                // passes PrintYmdValidation.
                if (_PrintYmd == value) { return; }
                _PrintYmd = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 納品日
        /// </summary>
        private DateTime? _DeliveryYmd = DateTime.Now;
        public DateTime? DeliveryYmd
        {
            get => _DeliveryYmd;
            set
            {
                // Starts at construction time, like the other dates. CreateApiParameter does not
                // read it.
                if (_DeliveryYmd == value) { return; }
                _DeliveryYmd = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 支払期日
        /// </summary>
        private DateTime? _PaymentDueYmd = DateTime.Now;
        public DateTime? PaymentDueYmd
        {
            get => _PaymentDueYmd;
            set
            {
                // Starts at construction time. CreateApiParameter does not read it.
                if (_PaymentDueYmd == value) { return; }
                _PaymentDueYmd = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Fills both combo sources and picks their defaults. The supplier-type keys are the enum
        /// numbers as text ("1" and "2"), with "" as the key of the unselected entry. The
        /// object-initializer values in AllCollased are applied after this runs.
        /// </summary>
        public FixedReportViewModel()
        {
            //仕入先区分コンボ
            SupplierTypeComboItems = new Dictionary<string, string>
            {
                { "","未選択"},
                { $@"{(int)SupplierTypes.Continuation}",EnumDisplayName.GetName(SupplierTypes.Continuation) },
                { $@"{(int)SupplierTypes.Glimpse}",EnumDisplayName.GetName(SupplierTypes.Glimpse) }
            };
            // FirstOrDefault over a dictionary yields a KeyValuePair struct, so the nullable
            // selection always receives a value. Here it is the "" entry.
            SelectedSupplierTypeComboItem = SupplierTypeComboItems.Where(w => w.Key == "").FirstOrDefault();
            // An explicit cast, so it throws InvalidCastException unless ToCollection returns a
            // Dictionary<string, string> instance.
            OutputTypeComboItems = (Dictionary<string, string>)EnumHelper.ToCollection<OutputTypes>(false);
            // Selects the entry keyed "1". If no such key existed, the selection would be a
            // default pair with a null key rather than null, because the struct is never null.
            SelectedOutputTypeComboItem = OutputTypeComboItems.Where(w => w.Key == $@"{(int)OutputTypes.Management}").FirstOrDefault();
        }

        /// <summary>
        /// The numeric values become the combo keys and so the value sent as customer_type.
        /// Renumbering a member changes what is sent.
        /// </summary>
        public enum SupplierTypes
        {
            [EnumDisplayName("継続取引先")]
            Continuation = 1,
            [EnumDisplayName("一見顧客")]
            Glimpse = 2
        }
        /// <summary>
        /// The constructor selects Management by looking up its number as text among the combo
        /// keys.
        /// </summary>
        public enum OutputTypes
        {
            [EnumDisplayName("売掛管理表")]
            Management = 1,
            [EnumDisplayName("売掛管理表（一見顧客詳細）")]
            ManagementGlimpse = 2
        }

        #region 表示アイテム選択
        /*
         * **********************************************************
         * 要求された表示アイテム表示状態を生成し、返却する
         * **********************************************************
         */
        public static FixedReportViewModel AllCollased()
        {
            // Properties not listed here keep their initializers. A Visibility auto-property with
            // no initializer, such as GroupBox_Visibility, starts as Visible, because Visible is
            // the enum's zero value.
            return new FixedReportViewModel
            {
                SortItem_Visivility = Visibility.Collapsed,
                GroupingType_Visivility = Visibility.Collapsed,
                Distination_Visivility = Visibility.Collapsed,
                HonorificTitle_Visibility = Visibility.Collapsed,
                ShowWindow_Visibility = Visibility.Collapsed,
                ShowCover_Visibility = Visibility.Collapsed,
                ShowItem_Visibility = Visibility.Collapsed,
                ShowRepresentativeName_Visibility = Visibility.Collapsed,
                ShowPrintSeal_Visibility = Visibility.Collapsed,
            };
        }

        /// <summary>
        /// 振込先
        /// </summary>
        private DataTable _Bank;
        public DataTable Bank
        {
            get => _Bank;
            set
            {
                // Compares references only, so assigning the same DataTable instance raises
                // nothing, even if its rows have changed.
                if (_Bank == value) return;
                _Bank = value;
                RaisePropertyChanged("Bank");
            }
        }
        public object SelectedBank { get; set; }
        /// <summary>
        /// 帳票コンボ SelectedItemChangedイベントハンドラ
        /// </summary>
        public RoutedPropertyChangedEventHandler<object> OutputTypeCombo_SelectedItemChanged;

        /// <summary>
        /// 帳票選択コンボアイテム
        /// </summary>
        public Dictionary<string, string> OutputTypeComboItems { get; set; }

        /// <summary>
        /// 帳票選択コンボ選択値
        /// </summary>
        public KeyValuePair<string, string>? SelectedOutputTypeComboItem { get; set; }

        /// <summary>
        /// 仕入先区分コンボアイテム
        /// </summary>
        public Dictionary<string, string> SupplierTypeComboItems { get; set; }

        /// <summary>
        /// 仕入先区分コンボ選択値
        /// </summary>
        private KeyValuePair<string, string>? _SelectedSupplierTypeComboItem = null;
        public KeyValuePair<string, string>? SelectedSupplierTypeComboItem
        {
            get => _SelectedSupplierTypeComboItem;
            set
            {
                // Equality on the nullable pair compares both key and value, and null equals null.
                // Only a real change stores the value and raises the event.
                if (!_SelectedSupplierTypeComboItem.Equals(value))
                {
                    _SelectedSupplierTypeComboItem = value;
                    RaisePropertyChanged(nameof(SelectedSupplierTypeComboItem));
                }
            }
        }

        /// <summary>
        /// 仕入先区分表示有効
        /// </summary>
        public bool SupplierTypeCombo_IsEnabled
        {
            get => _SupplierTypeCombo_IsEnabled;
            set
            {
                // Raises the event only on an actual change of the enabled state.
                if (_SupplierTypeCombo_IsEnabled != value)
                {
                    _SupplierTypeCombo_IsEnabled = value;
                    RaisePropertyChanged(nameof(SupplierTypeCombo_IsEnabled));
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds filter values as an operator prefix plus a value, such as "eq:5" or "in:3,5,8".
        /// The sort comes first, then the id filter, whose key depends on the report type, then
        /// options for that type. Dictionary.Add throws on a repeated key. The keys of these stages
        /// do not overlap for any report type, and new keys must keep it that way.
        /// </summary>
        public override Dictionary<string, string> CreateApiParameter(Enums.ReportTypes reportType, IList<int> targetId)
        {
            var param = new Dictionary<string, string>();

            // Same format as SortItemParameter, but guarded here, so a missing sort choice omits
            // the key instead of throwing.
            if (SelectedSortItem != null)
            {
                //並び順パラメータ生成
                param.Add(
                    "sort",
                    $@"{(Desc_IsChecked ? "-" : "")}{SelectedSortItem.Value.Key}"
                    );
            }

            // A null or empty id list adds no id filter. Ids are joined in list order without
            // removing duplicates, so [3, 5, 5] gives "in:3,5,5".
            if (targetId != null && targetId.Count > 0)
            {
                switch (reportType)
                {
                    // idin
                    case Enums.ReportTypes.F_1TotalBillingSlipStandardReport:
                    case Enums.ReportTypes.F_2TotalBillingSlipDetailReport:

                    case Enums.ReportTypes.L_1TotalPaymentFormStandardReport:
                    case Enums.ReportTypes.L_2TotalPaymentFormDetailReport:
                        // The two billing reports and the two payment reports filter by the plain
                        // id column.
                        param.Add("id", $@"in:{String.Join(",", targetId)}");
                        break;
                    // prm_suppliers_idin
                    case Enums.ReportTypes.X_1DMLabelReport:
                        // DM labels filter by supplier id.
                        param.Add("prm_suppliers_id", $@"in:{String.Join(",", targetId)}");
                        break;
                    // t_purchase_base_idin
                    case Enums.ReportTypes.I_1PurchaseOrderReport:
                    case Enums.ReportTypes.I_2WorkingDirectionsReport:
                    case Enums.ReportTypes.J_2PurchaseReport:
                        // Purchase-based reports filter by the purchase base id.
                        param.Add("t_purchase_base_id", $@"in:{String.Join(",", targetId)}");
                        break;
                    // prm_property_idin
                    case Enums.ReportTypes.O_1PropertyLedgerReport:
                        // The property ledger filters by prm_property_id here and may also receive
                        // property_id in the switch below. The two keys differ, so both can be
                        // present.
                        param.Add("prm_property_id", $@"in:{String.Join(",", targetId)}");
                        break;
                    // t_project_base_idin
                    default:
                        // Every report type not listed above, including any type added later,
                        // filters by project base id. Add a case before this one when a report
                        // needs another key.
                        param.Add("t_project_base_id", $@"in:{String.Join(",", targetId)}");
                        break;

                }
            }

            switch (reportType)
            {
                // Sends output type 2 when Temporary_IsChecked is true and 1 otherwise, as "eq:2"
                // or "eq:1".
                case Enums.ReportTypes.C_3ProjectSlipSaleReport:
                    param.Add(
                        "output_type",
                        $@"eq:{(Temporary_IsChecked ? 2 : 1)}");
                    break;
                case Enums.ReportTypes.D_2MaterialCostReport:
                case Enums.ReportTypes.D_3WorkingCostReport:
                case Enums.ReportTypes.D_4OtherExpensesReport:
                case Enums.ReportTypes.E_2ProjectReportCost:
                    if (SelectedDisplayCostItem != null)
                    {
                        int? grossProfitCalcKubun = null;

                        // Maps the display-cost choice to a code: estimate (見積) gives 1, order
                        // (受注) gives 2 and sales (売上) gives 5. Any other text leaves
                        // grossProfitCalcKubun null, and the parameter is omitted.
                        switch (SelectedDisplayCostItem)
                        {
                            case "見積":
                                grossProfitCalcKubun = 1;
                                break;
                            case "受注":
                                grossProfitCalcKubun = 2;
                                break;
                            case "売上":
                                grossProfitCalcKubun = 5;
                                break;
                            default:
                                break;
                        }

                        if (grossProfitCalcKubun != null)
                        {
                            param.Add(
                                "gross_profit_calc_kubun",
                                $@"eq:{grossProfitCalcKubun}");
                        }
                    }
                    break;
                case Enums.ReportTypes.H_1FrontAllocationPaymentReport:
                case Enums.ReportTypes.H_2AccountsReceivableItemManagementReport:
                    // customer_type is added only while the supplier-type combo is Visible and an
                    // output type is selected. Its value is Equal's display name used as a prefix,
                    // followed by the selected supplier-type key. The unselected "" entry or a
                    // null selection sends the prefix with no value after it.
                    if (SupplierTypeCombo_Visivility == Visibility.Visible)
                    {
                        if (SelectedOutputTypeComboItem != null)
                        {
                            param.Add(
                                "customer_type",
                                $@"{EnumDisplayName.GetName(Enums.ConditionTypes.Equal)}{SelectedSupplierTypeComboItem?.Key}");
                        }
                    }
                    // The Supplier picker's id becomes supplier_id for these two receivables
                    // reports. A null id omits the key.
                    if (Supplier.Id != null)
                    {
                        param.Add(
                            "supplier_id",
                            $@"eq:{Supplier.Id}");
                    }
                    break;
                case Enums.ReportTypes.N_1AccountsPayableManagementReport:
                case Enums.ReportTypes.N_2AccountsPayableBalanceAggregateReport:
                    // For the payables reports, the Customer picker's id is sent under the
                    // supplier_id key. A null id omits it.
                    if (Customer.Id != null)
                    {
                        param.Add(
                            "supplier_id",
                            $@"eq:{Customer.Id}");

                    }
                    break;
                case Enums.ReportTypes.O_1PropertyLedgerReport:
                    // The year-month bounds are inclusive: gte on From and lte on To, each
                    // formatted yyyyMM, so any day of a month gives that month's six digits.
                    // .Value throws if either date is null. RegistValid rejects null bounds only
                    // while TargetYm_Visivility is not Collapsed.
                    param.Add(
                        "target_ym_from",
                        $@"gte:{TargetYmFrom.Value.ToString("yyyyMM")}");

                    param.Add(
                        "target_ym_to",
                        $@"lte:{TargetYmTo.Value.ToString("yyyyMM")}");

                    // The d format on an int gives plain digits. ProfitCost_IsChecked sends
                    // "eq:0", otherwise "eq:1". ProfitPurchase_IsChecked is not read here.
                    param.Add(
                        "gross_profit_calc",
                        $@"eq:{(ProfitCost_IsChecked ? 0 : 1):d}");

                    // The property filter is optional here. IsPropertyRequired affects only
                    // validation, so a null Property_Id simply omits the key.
                    if (Property_Id != null)
                    {
                        param.Add(
                            "property_id",
                            $@"eq:{Property_Id}");
                    }
                    break;
                case Enums.ReportTypes.X_1DMLabelReport:
                    // Sends the selected honorific as it is. The empty first choice sends "eq:"
                    // with nothing after the prefix, and a null selection does the same.
                    param.Add(
                        "honorific_title",
                        $@"eq:{SelectedHonorificTitleItem}"
                    );
                    break;
            }

            // Report types with no case in the second switch return only the sort and id entries,
            // or an empty dictionary when neither applies.
            return param;
        }
    }
}

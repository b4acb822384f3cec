/*
 * Backs the C_2 slip-editing screen with bindable state, commands and dialog hand-offs. Most
 * properties store a value, raise change notification only when it differs, and are read by the
 * view, for example column widths, grid counts, login and system settings. Header and Details are
 * the exception: setting them writes the same object back into the matching slot of ProjectDetail,
 * picked by the selected tab and, on cost tabs, the gross-profit calculation kind. Commands open
 * child view models through the Messenger and read their ReturnModel once Raise returns. Results
 * go back into Header, the active grid row or the clipboard. Print, the amount menu and the copy
 * menu read CenterSlipGrid, so it must be assigned before they run.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Tools;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        #region IsChanged初期化メソッド
        /// <summary>
        /// 工事案件詳細情報キャッシュにある情報内のIsChangedプロパティを
        /// 変更前状況にリセットします
        /// </summary>
        /// <param name="projectDetail"></param>
        private void SetIsChangedInitialize(ProjectDetails projectDetail)
        {
            // Clears the IsChanged flag on every slip header kind held by the cached project, plus
            // the letter. This covers the cost1 to cost3 headers and their 1, 2 and 5 suffixed
            // variants. After this call, later edits can be told apart from the state that was
            // just loaded or saved.
            SetIsChanged(projectDetail.t_project_slip_estimate_header, false);
            SetIsChanged(projectDetail.t_project_slip_sale_header, false);
            SetIsChanged(projectDetail.t_project_slip_advance_header, false);
            SetIsChanged(projectDetail.t_project_slip_temporary_header, false);
            SetIsChanged(projectDetail.t_project_slip_invoice_header, false);
            SetIsChanged(projectDetail.t_project_slip_order_header, false);
            SetIsChanged(projectDetail.t_project_slip_cost1_header, false);
            SetIsChanged(projectDetail.t_project_slip_cost1_header1, false);
            SetIsChanged(projectDetail.t_project_slip_cost1_header2, false);
            SetIsChanged(projectDetail.t_project_slip_cost1_header5, false);
            SetIsChanged(projectDetail.t_project_slip_cost2_header, false);
            SetIsChanged(projectDetail.t_project_slip_cost2_header1, false);
            SetIsChanged(projectDetail.t_project_slip_cost2_header2, false);
            SetIsChanged(projectDetail.t_project_slip_cost2_header5, false);
            SetIsChanged(projectDetail.t_project_slip_cost3_header, false);
            SetIsChanged(projectDetail.t_project_slip_cost3_header1, false);
            SetIsChanged(projectDetail.t_project_slip_cost3_header2, false);
            SetIsChanged(projectDetail.t_project_slip_cost3_header5, false);
            SetIsChanged(projectDetail.t_project_slip_letter, false);
        }
        #endregion

        #region 閉じるメソッド
        /// <summary>
        /// 戻り値としてモデル情報をwindowPropertyへ上げる処理
        /// </summary>
        /// <param name="model">戻り先に渡したいモデル情報</param>
        private void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            // Packs the return code, processing flag and optional payload into one object, so the
            // parent screen receives all three together.
            var property = new CommonPageDataCollection
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model,
            };
            // The key joins the parent window name and this screen's name with a pipe. A parent
            // named A_1 gives "A_1|C_2". Writing to the indexer replaces any earlier result stored
            // under the same key.
            PeldeRelWindow.CurrentProperties[this.parentWindowName + "|" + "C_2"] = property;
        }
        #endregion

        #region 成約事項/取引条件検索
        /// <summary>
        /// 成約事項/取引条件検索ボタン用Command
        /// </summary>
        public ViewModelCommand SystemNameTradeConditionSearchCommand
        {
            get
            {
                // The command is created on first access and cached, so each later get returns the
                // same instance to the binding.
                if (_systemNameTradeConditionSearchCommand == null)
                    _systemNameTradeConditionSearchCommand = new ViewModelCommand(SystemNameTradeConditionSearch);
                return _systemNameTradeConditionSearchCommand;
            }
        }

        /// <summary>
        /// 成約事項/取引条件検索ボタンに結び付いたメソッド
        /// </summary>
        public void SystemNameTradeConditionSearch()
        {
            // Only the name_type value is set on the search condition, so the search dialog is
            // limited to system names of type 3.
            var Condition = new m_system_names
            {
                name_type = 3
            };

            using (var vM = new Z_2_8ViewModel(Condition))
            {
                this.Messenger.Raise(new TransitionMessage(vM, "SystemNamesSearchCommand"));
                // A return code of 0 means a row was chosen, and its name_value becomes the
                // trading condition. Any other code leaves the header unchanged.
                if (vM.ReturnModel.ReturnCode == 0) { this.Header.trading_condition = vM.SelectedData.name_value; }
            }
        }

        #endregion

        #region テキスト入力画面表示
        /// <summary>
        /// テキスト入力画面表示用Command
        /// </summary>
        public ViewModelCommand TextInputCommand
        {
            get
            {
                if (_textInputCommand == null)
                    _textInputCommand = new ViewModelCommand(TextInput);
                return _textInputCommand;
            }
        }

        /// <summary>
        /// テキスト入力画面表示ボタンに結び付いたメソッド
        /// </summary>
        public void TextInput()
        {
            // The current summary is passed in as the starting text, so the input dialog opens
            // with what is already there.
            using (var vM = new Z_7_10ViewModel((Header.summary), null))
            {
                this.Messenger.Raise(new TransitionMessage(vM, "TextInputCommand"));
                // The edited text is copied back only on return code 0. Any other code keeps the
                // old summary.
                if (vM.ReturnModel.ReturnCode == 0)
                {
                    this.Header.summary = vM.text;
                }
            }
        }
        #endregion

        #region 工事案件詳細情報
        /// <summary>
        /// 工事案件詳細情報保持用プロパティ
        /// </summary>
        public ProjectDetails ProjectDetail
        {
            get { return _projectDetail; }
            set
            {
                // The comparison is by reference, so assigning the same ProjectDetails instance
                // raises no notification.
                if (_projectDetail == value)
                    return;

                _projectDetail = value;
                RaisePropertyChanged("ProjectDetail");
            }
        }
        #endregion

        #region 中部スリップグリッドインスタンス
        /// <summary>
        /// 中部スリップのグリッドインスタンス
        /// </summary>
        public GrapeCity.Windows.SpreadGrid.GcSpreadGrid CenterSlipGrid
        {
            get { return _centerSlipGrid; }
            set
            {
                if (_centerSlipGrid != value)
                {
                    _centerSlipGrid = value;

                    RaisePropertyChanged("CenterSlipGrid");
                }
            }
        }
        #endregion

        #region 中部スリップ列数
        /// <summary>
        /// 中部スリップの列数
        /// </summary>
        public int CenterColCount
        {
            get { return _centerColCount; }
            set
            {
                if (_centerColCount != value)
                {
                    _centerColCount = value;

                    RaisePropertyChanged("CenterColCount");
                }
            }
        }
        #endregion

        #region 左部スリップ列数
        /// <summary>
        /// 左部スリップ列数
        /// </summary>
        public int LeftColCount
        {
            get { return _leftColCount; }
            set
            {
                if (_leftColCount != value)
                {
                    _leftColCount = value;

                    RaisePropertyChanged("LeftColCount");
                }
            }
        }
        #endregion

        #region DB読み込みフラグ
        /// <summary>
        /// DB読み込みフラグ
        /// </summary>
        public bool DispSaveDialogFlag
        {
            get
            {
                return _dispSaveDialogFlag;
            }
            set
            {
                // Writes through to the stored settings file only when the value actually changes.
                // The settings are loaded first, so other settings on disk are kept when only this
                // flag is overwritten.
                if (_dispSaveDialogFlag != value)
                {
                    //現在の情報取得
                    SettingManager.Load();

                    //情報書き換え
                    SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag = value;

                    //書き換えた設定を保存
                    SettingManager.Save();


                    // プロパティの値を更新
                    _dispSaveDialogFlag = value;
                }

                // データバインディングなら必要らしい
                RaisePropertyChanged("DispSaveDialogFlag");
            }
        }
        #endregion

        /// <summary>
        /// リロードフラグ
        /// </summary>
        public int ReloadId
        {
            set
            {
                // Assigning the current id again raises nothing. Only a new id notifies listeners.
                if (_reloadId == value)
                    return;
                _reloadId = value;
                RaisePropertyChanged(nameof(ReloadId));
            }
            get
            {
                return _reloadId;
            }
        }

        #region 該当日平均単価
        /// <summary>
        /// 該当日平均単価
        /// </summary>
        public decimal? AverageDailyPrice
        {
            // The getter uses null-conditional access and returns null while no project or
            // estimate header is loaded.
            get { return ProjectDetail?.t_project_slip_estimate_header?.average_daily_price; }
            set
            {
                // Unlike the getter, the setter needs both ProjectDetail and its estimate header
                // to be non-null. It writes straight into the estimate header.
                ProjectDetail.t_project_slip_estimate_header.average_daily_price = value;
                this.RaisePropertyChanged("AverageDailyPrice");
                // Recalculated on every set, with no check for an unchanged value, so the legal
                // welfare amount follows each edit to its inputs.
                CalcLegalWelfareExpensesAmount();
            }
        }
        #endregion

        #region 平均労務費率
        /// <summary>
        /// 平均労務費率
        /// </summary>
        public decimal? AverageLaborCostRate
        {
            get { return ProjectDetail?.t_project_slip_estimate_header?.average_labor_cost_rate; }
            set
            {
                ProjectDetail.t_project_slip_estimate_header.average_labor_cost_rate = value;
                this.RaisePropertyChanged("AverageLaborCostRate");
                // Like AverageDailyPrice, this stores the rate on the estimate header and then
                // reruns the legal welfare calculation.
                CalcLegalWelfareExpensesAmount();
            }
        }
        #endregion

        #region 社会保険料徴収料率
        /// <summary>
        /// 社会保険料徴収料率
        /// </summary>
        public decimal? SocialInsuranceChargeRate
        {
            get { return ProjectDetail?.t_project_slip_estimate_header?.social_insurance_charge_rate; }
            set
            {
                ProjectDetail.t_project_slip_estimate_header.social_insurance_charge_rate = value;
                this.RaisePropertyChanged("SocialInsuranceChargeRate");
                // Like the two inputs above, this feeds CalcLegalWelfareExpensesAmount after each
                // assignment.
                CalcLegalWelfareExpensesAmount();
            }
        }
        #endregion

        /// <summary>
        /// Ctrl+Rで使用する行番号の保持用
        /// </summary>
        public int SaveCopyRowNumber
        {
            get { return _saveCopyRow; }
            set
            {
                if (_saveCopyRow != value)
                {
                    _saveCopyRow = value;
                    RaisePropertyChanged("SaveCopyRowNumber");
                }
            }
        }

        #region 画面構成設定
        /// <summary>
        /// システム画面構成設定
        /// </summary>
        public m_system_settings SystemSetting
        {
            get { return _systemSetting; }
            set
            {
                if (_systemSetting != value)
                {
                    // Assigning null while a setting is held stores a new empty m_system_settings
                    // instead. Assigning null while the field is already null makes no change and
                    // leaves it null.
                    if (value == null)
                        value = new m_system_settings();

                    _systemSetting = value;
                    RaisePropertyChanged("SystemSetting");
                }
            }
        }
        #endregion

        #region ログイン情報
        /// <summary>
        /// ログインしたユーザの情報
        /// </summary>
        public m_login_users LoginInfo
        {
            get { return _loginInfo; }
            set
            {
                if (_loginInfo != value)
                {
                    _loginInfo = value;
                    RaisePropertyChanged("LoginInfo");
                }
            }
        }
        #endregion

        #region 摘要単価情報
        /// <summary>
        /// 端末設定マスタの全情報
        /// </summary>
        public m_slip_item_patterns SlipItemPatterns
        {
            get { return _slipItemPattern; }
            set
            {
                if (_slipItemPattern != value)
                {
                    _slipItemPattern = value;
                    RaisePropertyChanged("SlipItemPatterns");
                }
            }
        }
        #endregion

        #region 現在選択中のタブの状態
        /// <summary>
        /// 画面で選択中のタブの状態を取得する
        /// </summary>
        public SlipEnum.Type SelectedTabEnum
        {
            get { return _selectedTabEnum; }
            set
            {
                if (_selectedTabEnum != value)
                {
                    _selectedTabEnum = value;
                    RaisePropertyChanged("SelectedTabEnum");
                }
            }
        }
        #endregion

        #region 列の幅の変数
        /// <summary>
        /// 数量から金額の全体幅を保持
        /// </summary>
        public int TotalWidth
        {
            get { return _totalWidth; }
            set
            {
                if (_totalWidth != value)
                {
                    _totalWidth = value;
                    RaisePropertyChanged("TotalWidth");
                }
            }
        }

        /// <summary>
        /// 金額から消費税の間の幅を保持
        /// </summary>
        public int SummaryMiddleWidth
        {
            get { return _summaryMiddleWidth; }
            set
            {
                if (_summaryMiddleWidth != value)
                {
                    _summaryMiddleWidth = value;
                    RaisePropertyChanged("SummaryMiddleWidth");
                }
            }
        }

        /// <summary>
        /// 消費税から最後までの幅を保持
        /// </summary>
        public int SummaryEndWidth
        {
            get { return _summaryEndWidth; }
            set
            {
                if (_summaryEndWidth != value)
                {
                    _summaryEndWidth = value;
                    RaisePropertyChanged("SummaryEndWidth");
                }
            }
        }

        /// <summary>
        /// 条の高さを保持
        /// </summary>
        public int SlipHeight
        {
            get { return _slipHeight; }
            set
            {
                if (_slipHeight != value)
                {
                    _slipHeight = value;
                    RaisePropertyChanged("SlipHeight");
                }
            }
        }

        /// <summary>
        /// スリップの行設定
        /// </summary>
        public int SlipLine
        {
            get { return _slipLine; }
            set
            {
                if (_slipLine != value)
                {
                    _slipLine = value;
                    RaisePropertyChanged("SlipLine");
                }
            }
        }

        /// <summary>
        /// 工事場所行の幅を保持
        /// </summary>
        public int EventPlaceWidth
        {
            get { return _eventPlaceWidth; }
            set
            {
                if (_eventPlaceWidth != value)
                {
                    _eventPlaceWidth = value;
                    RaisePropertyChanged("EventPlaceWidth");
                }
            }
        }

        /// <summary>
        /// 品名行の幅を保持
        /// </summary>
        public int PlaceWidth
        {
            get { return _placeWidth; }
            set
            {
                if (_placeWidth != value)
                {
                    _placeWidth = value;
                    RaisePropertyChanged("PlaceWidth");
                }
            }
        }

        /// <summary>
        /// メーカー名・型式行の幅を保持
        /// </summary>
        public int MakerNameWidth
        {
            get { return _makerNameWidth; }
            set
            {
                if (_makerNameWidth != value)
                {
                    _makerNameWidth = value;
                    RaisePropertyChanged("MakerNameWidth");
                }
            }
        }

        /// <summary>
        /// 規格行の幅を保持
        /// </summary>
        public int StandardWidth
        {
            get { return _standardWidth; }
            set
            {
                if (_standardWidth != value)
                {
                    _standardWidth = value;
                    RaisePropertyChanged("StandardWidth");
                }
            }
        }

        /// <summary>
        /// 備考行の幅を保持
        /// </summary>
        public int RemarkWidth
        {
            get { return _remarkWidth; }
            set
            {
                if (_remarkWidth != value)
                {
                    _remarkWidth = value;
                    RaisePropertyChanged("RemarkWidth");
                }
            }
        }
        #endregion

        #region ローディングフラグ
        /// <summary>
        /// ローディングフラグ
        /// </summary>
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    RaisePropertyChanged("IsBusy");
                }

                // Each time IsBusy is set to false, including repeats, IsLocked is set to true.
                // Setting IsBusy to true leaves IsLocked untouched.
                if (!_IsBusy) IsLocked = !_IsBusy;
            }
        }
        #endregion

        /// <summary>
        /// データを取得できるかを保持するプロパティ
        /// </summary>
        protected virtual bool IsCostInput {
            get
            {
                // The base screen returns false. A derived view model can override this to report
                // that cost data can be entered.
                return false;
            }
        }

        #region 印刷・プレビュー

        /// <summary>
        /// 帳票印刷（プレビュー）ボタンのCommandプロパティ
        /// </summary>
        public ListenerCommand<ReportTypes> PrintCommand
        {
            get
            {
                if (_PrintCommand == null)
                    _PrintCommand = new ListenerCommand<ReportTypes>(Print);
                return _PrintCommand;
            }
        }

        /// <summary>
        /// 帳票印刷（プレビュー）ボタンのメソッド
        /// </summary>
        protected virtual void Print(ReportTypes reportType)
        {
            // Pending edits are saved before the report is built, so the preview reflects what is
            // on screen.
            if (IsEditing())
                AutoRegistSaveData();
           
            // Except on the ProSubmitLatter tab, hidden rows with a positive amount trigger a
            // warning, because they still count toward the total. Printing continues after the
            // warning. ItemsSource must be a List of t_project_slip_details for the cast.
            if (SlipEnum.Type.ProSubmitLatter != _selectedTabEnum && 
                ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.display_flag == 0 && x.amount > 0).Count() > 0) 
            {
                ShowMessage.ShowWarnMessages(MessageError.E9999, new[] { "非表示設定の行が存在するため\r\n明細の合計と合計金額に差異が発生します。\r\n明細右端の『表示』を確認してください。" });
            }

            // プレビュー用に帳票実行
            var projectBaseIdList = new List<int> { ProjectBaseId };
            // Only this screen's project base id is sent to the report view model, which receives
            // this view model as its last argument.
            var z_6_1 = new Z_6_1ViewModel(reportType, projectBaseIdList, this);
            this.Messenger.Raise(new TransitionMessage(z_6_1, "PreviewCommand"));

            // プレビューデータがあれば表示する。
            if (z_6_1.ReturnModel.ReturnCode == 5)
            {
                // A return code of 5 means preview data was produced. The preview opens in a new
                // Z_6_2 tab. Any other code opens nothing.
                var z_6_2 = new Z_6_2Window { DataContext = new Z_6_2ViewModel(z_6_1) };
                OpenTabWithParam("Z_6_2", z_6_2);
            }
        }
        #endregion

        #region 工事案件詳細情報

        /// <summary>
        /// 明細のサマリ情報保持用プロパティ
        /// 工事案件詳細情報キャッシュ内の適切なプロパティとやり取りしながら、
        /// 画面表示するためのプロパティです
        /// </summary>
        protected virtual t_project_slip_headers Header
        {
            get { return _header; }
            set
            {
                if (_header != value)
                {

                    // The field is stored first, then the same object is written into
                    // ProjectDetail by reflection. The property name is built as "t_project_slip_"
                    // + the tab enum member name + "_header" + a suffix. For an enum member named
                    // estimate this targets t_project_slip_estimate_header.
                    _header = value;
                    string type_name = System.Enum.GetName(typeof(SlipEnum.Type), this.SelectedTabEnum);
                    string suffix = string.Empty;
                    if(this.IsCostSelectedTab())
                    {
                        // On a cost tab the suffix is the numeric GrossProfitCalcKubun. A cost1
                        // tab with kind 2 would target t_project_slip_cost1_header2. Otherwise the
                        // suffix is empty.
                        suffix = ((int)this.GrossProfitCalcKubun).ToString();
                    }
                    // The tab name and suffix must match an existing ProjectDetails property. If
                    // they do not, GetProperty returns null and SetValue throws.
                    this.ProjectDetail.GetType().GetProperty("t_project_slip_" + type_name + "_header" + suffix).SetValue(this.ProjectDetail, value);

                    RaisePropertyChanged("Header");
                }
            }
        }

        /// <summary>
        /// 明細一覧情報保持用プロパティ
        /// 工事案件詳細情報キャッシュ内の適切なプロパティとやり取りしながら、
        /// 画面表示するためのプロパティです
        /// </summary>
        protected virtual List<t_project_slip_details> Details
        {
            get { return _details; }
            set
            {
                if (_details != value)
                {
                    // Mirrors the Header setter but builds a "_details" property name. Header and
                    // Details for one tab therefore land in paired slots of ProjectDetail.
                    _details = value;
                    string type_name = System.Enum.GetName(typeof(SlipEnum.Type), this.SelectedTabEnum);
                    string suffix = string.Empty;
                    if(this.IsCostSelectedTab())
                    {
                        suffix = ((int)this.GrossProfitCalcKubun).ToString();
                    }
                    this.ProjectDetail.GetType().GetProperty("t_project_slip_" + type_name + "_details" + suffix).SetValue(this.ProjectDetail, value);
                    RaisePropertyChanged("Details");
                }
            }
        }

        #endregion

        #region 右クリックメニュー関連

        /// <summary>
        /// 右クリックメニューを開くためのメソッドとやり取りするための宣言
        /// </summary>
        public System.Windows.Input.ICommand OpenContextMenuCommand
        {
            get
            {
                // The command is created lazily and passes the menu's string parameter to
                // RegistContextMenu.
                if (_openContextMenuCommand == null)
                    _openContextMenuCommand = new RelayCommand<string>(RegistContextMenu);

                return _openContextMenuCommand;
            }
        }

        /// <summary>
        /// 右クリックメニューを開くためのメソッド
        /// </summary>
        private void RegistContextMenu(string str)
        {
            // Holds -1 for use as a sign-flipping factor on the discount returned by the amount
            // dialog.
            var col = -1;
            switch(str)
            {
                // 倍率
                case "Scale":
                    OpenScaleCalculationSetting();
                    break;

                // 金額
                case "Amount":
                    // 内税(軽減税率以外)の場合の成約額登録により、「端数処理」不要となったため、誤った成約額となる場合があり、対応。
                    // 明細に軽減税以外の消費税が存在する場合は「端数処理」が必要。
                    var isNotReducedTax = false;
                    // Scans the detail rows for a tax id that is set and is neither -1 nor 0. It
                    // then looks up the tax name in TaxList and stops at the first name containing
                    // 軽減.
                    foreach (var row in Details)
                    {
                        if (row.m_tax_id != null && row.m_tax_id != -1 && row.m_tax_id != 0)
                        {
                            var tax = TaxList.Where(w => w.id == row.m_tax_id).FirstOrDefault();
                            if (tax != null && tax.tax_name.Contains("軽減"))
                            {
                                isNotReducedTax = true;
                                break;
                            }
                        }
                    }

                    // 軽減税率の消費税が存在する場合はエラー
                    if (isNotReducedTax)
                    {
                        // If any such row is found, the error is shown and the amount dialog never
                        // opens.
                        ShowMessage.ShowErrorMessages(MessageError.E0139);
                        return;
                    }
                    // 成約額表示（ダイアログ）
                    var total = CenterSlipGrid[CenterSlipGrid.ActiveRowIndex, _columnPosition["amount"]].Value is decimal amoount ? amoount : 0;
                    decimal? detailAmount = 0;
                    decimal? taxAmount = 0;
                    decimal? totalIncludingTax = 0;
                    // The active row's amount cell is read into total, with a non-decimal value
                    // counting as 0. The discount handed to the dialog is the header discount
                    // minus that row amount.
                    decimal? discountAmount = Header.discount_amount - total;

                    decimal? taxRate = Header.tax_rate;
                    decimal? ExemptAmount = Header.total_amount_exempt;

                    // In the tax-included branch, the row amount is added to the tax-included
                    // total and the exempt part is removed. For example, a total of 11000, row 0
                    // and exempt 0 give A of 11000. Tax is rounded from A by the project's tax
                    // rules. The contract amount is A minus that tax plus the exempt amount.
                    if( IsTaxIncluded == true)
                    {
                        var calcTotalAmount = Header.total_amount_tax_included + total;//小計額(内税の場合は「税込総計金額」を使用)

                        var A = calcTotalAmount - ExemptAmount;

                        var taxCalculation = SlipTool.RoundTheTaxAmount(A, taxRate, ProjectDetail.c_tax_classification, ProjectDetail.tax_fraction_processing);

                        detailAmount = A - taxCalculation;
                        // Called with the same arguments as taxCalculation, so taxAmount equals
                        // the tax already subtracted from detailAmount.
                        taxAmount = SlipTool.RoundTheTaxAmount(A, taxRate, ProjectDetail.c_tax_classification, ProjectDetail.tax_fraction_processing);

                        detailAmount += ExemptAmount; //成約額
                        totalIncludingTax = A + ExemptAmount; // 税込み合計
                    }
                    else
                    {
                        // In the tax-excluded branch, the worked example is total_amount 10000,
                        // row 500 and exempt 1000. That gives a taxable base of 9500, and tax is
                        // rounded with a null fraction rule. The exempt amount is added back,
                        // giving 10500. The tax-included total is 10500 plus the tax.
                        detailAmount = Header.total_amount + total;//小計額(「標準」「合計対象」「据え置き」)

                        detailAmount -= ExemptAmount;//小計額
                        taxAmount = SlipTool.RoundTheTaxAmount(detailAmount, taxRate, ProjectDetail.c_tax_classification, null);//消費税
                        detailAmount += ExemptAmount; //成約額

                        totalIncludingTax = detailAmount + taxAmount; // 税込み合計
                    }

                    // A missing cost total counts as 0. With a contract amount of 10500 and cost
                    // 8400, the gross profit is 2100 and the rate below is 20.
                    decimal? GrossProfitAmount = detailAmount - (Header.cost_total_amount ?? 0);

                    decimal GrossProfitRatePreferenceMax = 0;
                    // When the contract amount is 0 the rate is left at 0 rather than dividing.
                    if(detailAmount != 0) //0除算対応
                    {
                        GrossProfitRatePreferenceMax = GrossProfitAmount.Value / detailAmount.Value * 100;
                    }

                    bool _tmp_bool = IsCostFunctionFlag;
                    // The cost-function flag passed to the dialog is forced off on the order tab
                    // and kept as is on other tabs.
                    if(IsCostFunctionFlag == true && SlipEnum.Type.order == _selectedTabEnum)
                    {
                        _tmp_bool = false;
                    }

                    // The discount and gross profit amount are cast to int?, which drops any
                    // fraction. The gross profit amount and rate come from the header as stored,
                    // not from the values just calculated.
                    var equesion = new DiscountAmountSetting
                    {
                        DetailAmount = detailAmount,
                        CostAmount = Header.cost_total_amount, //原価の場合も
                        DiscountAmount = (int?)discountAmount,
                        GrossProfitAmount = (int?)Header.project_gross_profit_amount,
                        TotalIncludingTax = totalIncludingTax,
                        GrossProfitRate = (double?)Header.project_gross_profit_rate,
                        TaxAmount = taxAmount,
                        CTaxClassification = ProjectDetail.tax_classification,
                        CTaxableUnitName = (byte?)ProjectDetail.c_taxable_unit,
                        CTaxFractionProcessing = ProjectDetail.tax_fraction_processing,
                        CRoundingFractional = (byte?)ProjectDetail.c_rounding_fractional,
                        CFractionalProcessing = (byte?)ProjectDetail.c_fractional_processing,
                        IsCostFunctionFlag = _tmp_bool,
                        tax_rate = taxRate,
                        GrossProfitRatePreferenceMax = (double)AmountTool.RoundTheAmount(GrossProfitRatePreferenceMax, 1, 2),
                        TotalAmountExempt = Header.total_amount_exempt
                    };

                    using (var vm = new Z_7_2ViewModel(equesion))
                    {
                        this.Messenger.Raise(new TransitionMessage(vm, "OpenAmountCommand"));

                        // A null return code is ignored, and only code 0 applies a result.
                        if (vm.ReturnModel.ReturnCode is int returnCode)
                        {
                            switch (returnCode)
                            {
                                case 0:
                                    var returnModel = (DiscountAmountSetting)vm.ReturnModel.DataClass;

                                    var result = returnModel.RequiredDiscountAmount;
                                    // A negative required discount is multiplied by col (-1), so
                                    // -300 becomes 300 before it is written to the row.
                                    if( result < 0) //小計額が負になった場合、マイナスが逆になるので、計算用の係数で乗算して正回しする
                                    {
                                        result = result * (decimal)col; 
                                    }

                                    // The result goes into the active row's amount cell, and then
                                    // the project gross profit rate is recalculated from the grid.
                                    CenterSlipGrid[CenterSlipGrid.ActiveRowIndex, _columnPosition["amount"]].Value = result;
                                    CalcProjectGrossProfitRate();
                                    break;
                            }
                        }
                    }
                    break;
            }
        }
        #endregion

        #region スリップ表のコンテキストメニュー呼び出しとやり取りするメソッド宣言

        /// <summary>
        /// 「テキストのコピー」を開くためのメソッドとやり取りするための宣言
        /// </summary>
        public System.Windows.Input.ICommand OpenCopyMenuCommand
        {
            get
            {
                // Copies every selected range cell by cell from CenterSlipGrid.SelectedRanges, not
                // from the parameter it is given.
                if (_openCopyMenuCommand == null)
                    _openCopyMenuCommand = new RelayCommand<List<int>>((List<int> selectedRowIndexList) => {
                        var textList = new List<string>();

                        foreach (var Range in CenterSlipGrid.SelectedRanges)
                        {
                            // The bounds are exclusive. A range starting at row 2 with RowCount 2
                            // and column 1 with ColumnCount 3 copies rows 2 to 3 and columns 1 to
                            // 3.
                            var maxRow = Range.Row + Range.RowCount;
                            var maxColumn = Range.Column + Range.ColumnCount;

                            for (int row = Range.Row; row < maxRow; row++)
                            {
                                var rowData = new List<string>();
                                for (int col = Range.Column; col < maxColumn; col++)
                                {
                                    var cellText = CenterSlipGrid.Cells[row, col].Text;
                                    // Only non-empty cell text goes through copyStringAdjustment,
                                    // which is given the column so it can adjust by column. Empty
                                    // cells are added as empty strings, so column positions are
                                    // kept.
                                    if (!string.IsNullOrEmpty(cellText))
                                    {
                                        //金額欄（品名は除く）で先頭に「'」がつく
                                        cellText = copyStringAdjustment(col, cellText);
                                    }
                                    rowData.Add(cellText);
                                }
                                // Cells in a row are joined with tabs, and each row is added as
                                // one line. Rows from separate ranges are simply appended in range
                                // order.
                                textList.Add(string.Join("\t", rowData));
                            }
                        }
                        // Lines are joined with a carriage return alone, not a carriage return and
                        // line feed.
                        var copyText = string.Join("\r", textList);

                        // When nothing was selected or all text is empty, the clipboard is left
                        // unchanged.
                        if (!string.IsNullOrEmpty(copyText))
                        {
                            System.Windows.Forms.Clipboard.SetText(copyText);
                        }
                    });

                return _openCopyMenuCommand;
            }
        }

        #endregion
    }
}

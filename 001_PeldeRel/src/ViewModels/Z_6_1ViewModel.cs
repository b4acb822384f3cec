/*
 * Holds the state of a dialog view model built on DialogViewModelBase. This includes values passed
 * in and back by the caller, row-position constants for portrait and landscape page layouts, and
 * bindable properties for choosing a custom sheet. Several setters skip unchanged values and raise
 * RaisePropertyChanged only on a real change, so a bound view refreshes only then. Selection flows
 * one way: CustomTemplate_CurrentRow forwards an in-range index to CurrentRow, which looks up that
 * entry in DspList and stores it in SelectedSheet. DspList therefore has to be filled before
 * either row property is set.
 */
using System;
using System.Collections.Generic;
using Infragistics.Windows.Controls;
using PeldeRel.Views;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Common;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using PeldeRel.Infrastructures;
using NLog;


namespace PeldeRel.ViewModels
{
    public partial class Z_6_1ViewModel : DialogViewModelBase
    {
        #region ★ 2016/04/08 ダイアログ引数

        // ダイアログへ渡すためのパラメータの型
        public class ParamBase
        {

            /// <summary>
            /// The base implementation returns a fixed text meaning "parameter type unknown". A
            /// subclass passed through the Param field overrides this to give its own key, and
            /// callers reach that override through virtual dispatch.
            /// </summary>
            public virtual string GetKey()
            {
                return "パラメータ型不明";
            }
        }

        // クラスの初期化で使うデリゲート
        private delegate string GetMainReportNameHandler();

        /// <summary>
        /// These delegate fields are filled during initialization. Each must be assigned before it
        /// is invoked, because calling a null delegate throws NullReferenceException.
        /// GetMainReportName takes no arguments and returns a string.
        /// </summary>
        private CreateApiParameterHandler CreateApiParam;
        private CreateReportDataHandler CreateReportData;
        private GetMainReportNameHandler GetMainReportName;

        // 呼び出し元から渡されたフラグ
        public bool CallBack_BlnPrint;

        /// <summary>
        /// Typed as the base class, so the caller may pass any ParamBase subclass, and GetKey on it
        /// runs that subclass's override.
        /// </summary>
        public ParamBase Param;

        /// <summary>
        /// Nullable, so "no delivery date" is a state of its own, apart from every real date.
        /// </summary>
        public System.Nullable<DateTime> DeliveryYmd;
        public System.Collections.Generic.List<t_electric_storages> CallBack_TElectricStoragesList;
        #endregion

        #region ◆member定数

        // ページ数
        // 縦の帳票の場合のページあたりの印刷行数
        public const int LC_INDEXPAGE_ROWS_V = 37;
        // 横の帳票の場合のページあたりの印刷行数
        public const int LC_INDEXPAGE_ROWS_H = 23;

        // 縦の帳票の場合のページあたりの印刷行数
        public const int LC_UCHIWAKEPAGE_ROWS_V = 26;
        // 横の帳票の場合のページあたりの印刷行数
        public const int LC_UCHIWAKEPAGE_ROWS_H = 16;

        private const double MENU_EXPANDED_SIZE = 240;                         // メニュー展開時の幅
        private const double MENU_WINDOWWIDTH = 660;                         // メニュー展開時のWindow幅

        #region 定数定義
        public int HeadingMergeCellStartY;
        public int HeadingMergeCellEndY;
        #endregion
        private int SplitByteInput = 20;
        /// <summary>
        /// Nullable bool: besides true and false it can hold null, so any code reading it has to
        /// handle the unset case.
        /// </summary>
        public bool? IsLandScape;

        #region 行フィックス位置

        //A. 任意② 請求書・明細書
        public const int LC_FIXROW_V_A1_P1 = 19;
        /// <summary>
        /// In every group below, the H value is smaller than the matching V value, and P2 is larger
        /// than P1. For example, A1 has V_P1 19 against H_P1 8, and V_P2 27 against H_P2 17.
        /// </summary>
        public const int LC_FIXROW_V_A1_P1_W = 13;
        public const int LC_FIXROW_H_A1_P1 = 8;
        public const int LC_FIXROW_H_A1_P1_W = 3;
        public const int LC_FIXROW_V_A1_P2 = 27;
        public const int LC_FIXROW_H_A1_P2 = 17;
        public const int LC_FIXROW_A1_TT = 2;
        //B. 任意④ 請求書・明細書(集計なし)
        public const int LC_FIXROW_V_B1_P1 = 19;
        /// <summary>
        /// Same values as the A1 group, except that the two landscape first-page entries are one
        /// lower: 7 and 2 instead of 8 and 3.
        /// </summary>
        public const int LC_FIXROW_V_B1_P1_W = 13;
        public const int LC_FIXROW_H_B1_P1 = 7;
        public const int LC_FIXROW_H_B1_P1_W = 2;
        public const int LC_FIXROW_V_B1_P2 = 27;
        public const int LC_FIXROW_H_B1_P2 = 17;
        public const int LC_FIXROW_B1_TT = 2;
        //C. 任意① 請求書(明細無し)
        public const int LC_FIXROW_V_C1_P1 = 19;
        public const int LC_FIXROW_V_C1_P1_W = 13;
        public const int LC_FIXROW_H_C1_P1 = 8;
        public const int LC_FIXROW_H_C1_P1_W = 3;
        public const int LC_FIXROW_V_C1_P2 = 27;
        public const int LC_FIXROW_H_C1_P2 = 17;
        public const int LC_FIXROW_C1_TT = 2;
        //C. 任意③ 請求書(明細無し)(理美容代なし)
        public const int LC_FIXROW_V_C2_P1 = 18;
        /// <summary>
        /// The C2 and C3 groups are identical in every value. Their portrait entries are each one
        /// below C1 (18, 12 and 26 against 19, 13 and 27), and their TT is 3 instead of 2.
        /// </summary>
        public const int LC_FIXROW_V_C2_P1_W = 12;
        public const int LC_FIXROW_H_C2_P1 = 6;
        public const int LC_FIXROW_H_C2_P1_W = 1;
        public const int LC_FIXROW_V_C2_P2 = 26;
        public const int LC_FIXROW_H_C2_P2 = 16;
        public const int LC_FIXROW_C2_TT = 3;
        //C. 任意無し
        public const int LC_FIXROW_V_C3_P1 = 18;
        public const int LC_FIXROW_V_C3_P1_W = 12;
        public const int LC_FIXROW_H_C3_P1 = 6;
        public const int LC_FIXROW_H_C3_P1_W = 1;
        public const int LC_FIXROW_V_C3_P2 = 26;
        public const int LC_FIXROW_H_C3_P2 = 16;
        public const int LC_FIXROW_C3_TT = 3;
        //D. 任意⑤ 介護顧客請求書
        public const int LC_FIXROW_V_D1_P1 = 19;
        public const int LC_FIXROW_V_D1_P1_W = 13;
        public const int LC_FIXROW_H_D1_P1 = 7;
        public const int LC_FIXROW_H_D1_P1_W = 2;
        public const int LC_FIXROW_V_D1_P2 = 27;
        public const int LC_FIXROW_H_D1_P2 = 17;
        public const int LC_FIXROW_D1_TT = 2;
        //D. 任意⑧⑨
        public const int LC_FIXROW_V_D2_P1 = 24;
        /// <summary>
        /// The D2, D3 and D4 groups hold identical values and have no _W entries. Editing one group
        /// leaves the other two unchanged.
        /// </summary>
        public const int LC_FIXROW_H_D2_P1 = 12;
        public const int LC_FIXROW_V_D2_P2 = 29;
        public const int LC_FIXROW_H_D2_P2 = 18;
        public const int LC_FIXROW_D2_TT = 1;
        //D. 任意⑥ 病院・医療機関
        public const int LC_FIXROW_V_D3_P1 = 24;
        public const int LC_FIXROW_H_D3_P1 = 12;
        public const int LC_FIXROW_V_D3_P2 = 29;
        public const int LC_FIXROW_H_D3_P2 = 18;
        public const int LC_FIXROW_D3_TT = 1;
        //D. 任意⑦ 病院・医療機関
        public const int LC_FIXROW_V_D4_P1 = 24;
        public const int LC_FIXROW_H_D4_P1 = 12;
        public const int LC_FIXROW_V_D4_P2 = 29;
        public const int LC_FIXROW_H_D4_P2 = 18;
        public const int LC_FIXROW_D4_TT = 1;
        //I. 任意⑩ 領収書
        public const int LC_FIXROW_V_I1_P1 = 18;
        public const int LC_FIXROW_V_I1_P1_W = 13;
        public const int LC_FIXROW_H_I1_P1 = 7;
        public const int LC_FIXROW_H_I1_P1_W = 2;
        public const int LC_FIXROW_V_I1_P2 = 26;
        public const int LC_FIXROW_H_I1_P2 = 16;
        public const int LC_FIXROW_I1_TT = 3;
        //I. 任意⑪ 領収書再発行
        public const int LC_FIXROW_V_I2_P1 = 22;
        public const int LC_FIXROW_V_I2_P1_W = 15;
        public const int LC_FIXROW_H_I2_P1 = 10;
        public const int LC_FIXROW_H_I2_P1_W = 5;
        public const int LC_FIXROW_V_I2_P2 = 29;
        public const int LC_FIXROW_H_I2_P2 = 19;
        /// <summary>
        /// TT is 0 here, as in the L group. The other groups use values from 1 to 4.
        /// </summary>
        public const int LC_FIXROW_I2_TT = 0;
        //J. 任意⑫ サービス提供実績(利用者請求対象者)
        public const int LC_FIXROW_V_J2_P1 = 19;
        public const int LC_FIXROW_H_J2_P1 = 7;
        public const int LC_FIXROW_V_J2_P2 = 26;
        public const int LC_FIXROW_H_J2_P2 = 15;
        public const int LC_FIXROW_J2_TT = 3;
        //金額帳票
        public const int LC_FIXROW_F_P1 = 9;
        /// <summary>
        /// This group uses a different naming: the unsuffixed name holds the smaller value and _V
        /// marks the larger one (9 and 20 for P1, 18 and 32 for P2).
        /// </summary>
        public const int LC_FIXROW_F_P1_V = 20;
        public const int LC_FIXROW_F_P2 = 18;
        public const int LC_FIXROW_F_P2_V = 32;
        public const int LC_FIXROW_F_TT = 4;
        public const int LC_FIXROW_F_TT_V = 4;
        //指定帳票無し
        public const int LC_FIXROW_L_P1 = 5;
        public const int LC_FIXROW_L_P2 = 18;
        public const int LC_FIXROW_L_TT = 0;

        public const int LC_FIXROW_H_P1 = 28;
        public const int LC_FIXROW_N_P1 = 28;

        public const int LC_FIXROW_O_P1 = 17;

        public const int LC_FIXROW_H_E2_P1 = 22;
        public const int LC_FIXROW_H_E2_P2 = 27;

        #endregion


        #endregion

        #region ◆member変数

        // 介護種類名
        private string DetailTypeName { get; set; }

        // 編集中のシート設定を退避
        private static System.Collections.ObjectModel.ObservableCollection<TabItemEx> _SettingTabs;

        /// <summary>
        /// Anyone can read these, but only this class or a subclass can set them. Setting them
        /// raises no change notification, so a bound view does not see a new value on its own.
        /// </summary>
        public bool IsShowCompleteConstruction_IsChecked { get; protected set; }        // 完成工事高を表示する
        public bool IsShowQuoteWithoutTax_IsChecked { get; protected set; }             // 消費税を除く表示する
        public bool IsShowBroughtForwardAmount_IsChecked { get; protected set; }        // 前月繰越を表示する
        public bool IsShowDeliveryDateChange_IsChecked { get; protected set; }          // 訪問日変更履歴を表示する
        public System.Nullable<int> Selected_Gross_Profit_Calc_Kubun { get; protected set; }
                                                                                        // 粗利益計算区分
        public ReportTypes ReportType { get; protected set; }
        public IList<int> TargetId { get; protected set; }

        protected System.Windows.Controls.Control View { get; set; }
        public FixedReportViewModel Model { get; set; }
        protected ViewModelBase CalledModel { get; set; }

        public m_login_users Login { get; set; }
        public m_own_companies Company { get; set; }

        #endregion

        #region ■☆ 明細指示書送信画面表示有無
        public System.Windows.Visibility IsVisibilityCustomTemplateWindows
        {
            get
            {
                return this._IsVisibilityCustomTemplateWindows;
            }
            set
            {
                if (this._IsVisibilityCustomTemplateWindows == value){
                    return;
                }
                this._IsVisibilityCustomTemplateWindows = value;
                this.RaisePropertyChanged(() => this.IsVisibilityCustomTemplateWindows);
            }
        }
        #endregion

        #region ■☆ ユーザー帳票設定画面表示サイズ幅
        //明細指示書送信画面サイズ調整用
        public double CustomTemplateWindowWidth
        {
            get
            {
                return this._CustomTemplateWindowWidth;
            }
            // The same early-return rule as the other notifying setters, using exact double
            // equality: 240.0 to 240.0 is skipped, 240.0 to 240.5 notifies.
            set
            {
                if (this._CustomTemplateWindowWidth == value){
                    return;
                }
                this._CustomTemplateWindowWidth = value;
                this.RaisePropertyChanged(() => this.CustomTemplateWindowWidth);
            }
        }
        #endregion

        #region ■☆ ユーザー帳票設定画面表示地域行制御
        /// <summary>
        /// ユーザー帳票設定画面表示地域行制御
        /// </summary>
        public System.Nullable<int> CustomTemplate_CurrentRow
        {
            get
            {
                return this._customTemplate_CurrentRow;
            }
            set
            {
                // The value is always stored, but it is forwarded to CurrentRow only when it is
                // below DspList.Count, with null counted as 0. With three sheets, 2 selects the
                // third sheet, while 3 is stored and leaves CurrentRow and SelectedSheet as they
                // were. This setter raises no notification of its own.
                this._customTemplate_CurrentRow = value;
                if (this.DspList.Count > (this._customTemplate_CurrentRow ?? 0))
                {
                    this.CurrentRow = this._customTemplate_CurrentRow ?? 0;
                }
            }
        }
        #endregion

        #region ■☆ ユーザー帳票設定画面表示パターン
        /// <summary>
        /// ユーザー帳票設定画面表示パターン
        /// </summary>
        public List<t_custom_sheets> DspList
        {
            get
            {
                return this._dspList;
            }
            set
            {
                // List does not overload ==, so this is a reference check. Assigning a new list
                // notifies, but adding to or removing from the current list does not.
                if (this._dspList == value){
                    return;
                }
                this._dspList = value;
                this.RaisePropertyChanged(() => this.DspList);
            }
        }
        #endregion

        #region ■☆ 編集中シート設定行制御
        /// <summary>
        /// 編集中シート設定行制御
        /// </summary>
        public System.Nullable<int> _currentRow;
        public System.Nullable<int> CurrentRow
        {
            get
            {
                return this._currentRow;
            }
            set
            {
                // A null value is ignored entirely, so once a row is chosen it cannot be cleared
                // through this property. A non-null value must be a valid index into DspList, or
                // the List indexer throws ArgumentOutOfRangeException.
                if (value != null){
                    this._currentRow = value;
                    // SelectedSheet is updated before CurrentRow is announced, so a handler of the
                    // CurrentRow change already sees the matching sheet. The notification fires
                    // even when the same row is set again.
                    this.SelectedSheet = this.DspList[(this._currentRow ?? 0)];
                    this.RaisePropertyChanged(() => this.CurrentRow);
                }
            }
        }
        #endregion

        #region ■☆ 編集中のシート設定
        private t_custom_sheets _selectedSheet;

        /// <summary>
        /// 編集中のシート設定
        /// </summary>
        public t_custom_sheets SelectedSheet
        {
            get
            {
                return this._selectedSheet;
            }
            set
            {
                // When the sheet is unchanged the method returns with no notification. A change
                // first updates the field and then raises PropertyChanged, so listeners read the
                // new sheet.
                if (this._selectedSheet == value){
                    return;
                }
                this._selectedSheet = value;
                this.RaisePropertyChanged(() => this.SelectedSheet);
            }
        }
        #endregion

        #region FileName
        private string _FileName = null;
        private string FileName
        {
            get
            {
                // The default is recomputed on every read and not stored. Until a name is
                // assigned, changing ReportType also changes the name returned here.
                if (null == this._FileName)
                {
                    // 帳票の名称を初期値とする
                    return EnumDisplayName.GetName(this.ReportType);
                }
                else
                {
                    return this._FileName;
                }
            }
            // Assigning null puts back the default taken from ReportType's display name.
            set { this._FileName = value; }
        }
        #endregion


        #region ■☆ PreviewCommand
        /// <summary>
        /// This and the following ViewModelCommand fields start as null, and each stays null until
        /// something assigns it.
        /// </summary>
        private ViewModelCommand _PreviewCommand;
        #endregion

        #region ■☆ PrintCommand
        private ViewModelCommand _PrintCommand;
        #endregion

        #region ■☆ ExportPdfCommand
        private ViewModelCommand _ExportPdfCommand;
        #endregion

        #region ■☆ ExportExcelCommand
        private ViewModelCommand _ExportExcelCommand;
        #endregion

        #region ■☆ 3OpenCommand
        private ViewModelCommand _M_3OpenCommand;
        #endregion
    }
}

/*
 * Backs a dialog that sets one field to a single value across many cells at once. The
 * constructor's column key picks the label from Const.ProjectSlipItemList and decides which input
 * group is visible: a number for quantity or price, a project code, or a supplier code. On OK,
 * DialogClose checks the visible group and stores either the number as text or a t_project_bases
 * holding the chosen code, name and id in ReturnModel.DataClass. A failed check shows an error and
 * keeps the dialog open.
 */
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Windows.Forms;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ダイアログ表示画面：セル一括入力ダイアログ
    /// </summary>
    public class Z_7_7ViewModel : DialogViewModelBase
    {
        #region フィールド
        private String _bulkQuantity; // 一括入力数
        
        /// <summary>
        /// Set from the dictionary in Initialize through the field, so LabelName raises no change
        /// event at that point.
        /// </summary>
        private string _labelName = string.Empty; // 表示ラベル名

        // 親選択モデル
        private t_project_bases _selectedData = new t_project_bases();

        // 数値フィールド表示制御
        private bool _isVisibleNum = true;

        // 案件フィールド表示制御
        private bool _isVisibleProject;
        private String _projectCode; // 一括入力:案件コード
        /// <summary>
        /// Nullable because no project may have been resolved; DialogClose copies it as is, null
        /// included.
        /// </summary>
        private int? _projectId; 

        // 発注先フィールド表示制御
        private bool _isVisibleSupplier;
        private String _supplierCode; // 一括入力:発注先コード
        /// <summary>
        /// The supplier id goes into the same id field of the returned model that a project id
        /// would use.
        /// </summary>
        private int? _supplierId; 
        private String _supplierName; // 一括入力:発注先名
        #endregion フィールド

        #region プロパティ
        /// <summary>
        /// 一括入力数
        /// </summary>
        public String BulkQuantity
        {
            get
            {
                return _bulkQuantity;

            }
            set
            {
                if (_bulkQuantity != value)
                {
                    _bulkQuantity = value;
                    this.RaisePropertyChanged(() => this.BulkQuantity);
                }
            }
        }

        /// <summary>
        /// 案件コード
        /// </summary>
        public String ProjectCode
        {
            get
            {
                return _projectCode;

            }
            set
            {
                if (_projectCode != value)
                {
                    _projectCode = value;
                    this.RaisePropertyChanged(() => this.ProjectCode);
                }
            }
        }
        /// <summary>
        /// 案件コードのid
        /// </summary>
        public int? ProjectId
        {
            get
            {
                return _projectId;

            }
            set
            {
                if (_projectId != value)
                {
                    _projectId = value;
                    this.RaisePropertyChanged(() => this.ProjectId);
                }
            }
        }

        /// <summary>
        /// 発注先コード
        /// </summary>
        public String SupplierCode
        {
            get
            {
                return _supplierCode;

            }
            set
            {
                if (_supplierCode != value)
                {
                    _supplierCode = value;
                    this.RaisePropertyChanged(() => this.SupplierCode);
                }
            }
        }
        /// <summary>
        /// 発注先コードのid
        /// </summary>
        public int? SupplierId
        {
            get
            {
                return _supplierId;

            }
            set
            {
                if (_supplierId != value)
                {
                    _supplierId = value;
                    this.RaisePropertyChanged(() => this.SupplierId);
                }
            }
        }

        /// <summary>
        /// 発注先名
        /// </summary>
        public String SupplierName
        {
            get
            {
                return _supplierName;

            }
            set
            {
                if (_supplierName != value)
                {
                    _supplierName = value;
                    this.RaisePropertyChanged(() => this.SupplierName);
                }
            }
        }

        /// <summary>
        /// 数値フィールド表示制御
        /// </summary>
        public Boolean IsVisibleNum
        {
            get
            {
                return _isVisibleNum;

            }
            set
            {
                if (_isVisibleNum != value)
                {
                    _isVisibleNum = value;
                    this.RaisePropertyChanged(() => this.IsVisibleNum);
                }
            }
        }

        /// <summary>
        /// 案件フィールド表示制御
        /// </summary>
        public Boolean IsVisibleProject
        {
            get
            {
                return _isVisibleProject;

            }
            set
            {
                if (_isVisibleProject != value)
                {
                    _isVisibleProject = value;
                    this.RaisePropertyChanged(() => this.IsVisibleProject);
                }
            }
        }

        /// <summary>
        /// 発注先フィールド表示制御
        /// </summary>
        public Boolean IsVisibleSupplier
        {
            get
            {
                return _isVisibleSupplier;

            }
            set
            {
                if (_isVisibleSupplier != value)
                {
                    _isVisibleSupplier = value;
                    this.RaisePropertyChanged(() => this.IsVisibleSupplier);
                }
            }
        }
        /// <summary>
        /// 表示ラベル名
        /// </summary>
        public string LabelName
        {
            get
            {
                return _labelName;
            }
            set
            {
                if (_labelName != value)
                {
                    _labelName = value;
                    this.RaisePropertyChanged(() => this.LabelName);
                }
            }
        }
        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// Skips Initialize, so all three groups keep their field defaults: only the numeric one is
        /// visible and the label is empty.
        /// </summary>
        public Z_7_7ViewModel()
        {
        }

        /// <summary>
        /// Takes the column key rather than a label; Initialize looks the label up and chooses the
        /// visible input group.
        /// </summary>
        public Z_7_7ViewModel(string name)
        {
            // UpdateControl用ディスパチャ
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            
            // ViewModel初期化
            Initialize(name);
        }
        #endregion コンストラクタ

        #region コマンド

        #endregion コマンド

        #region メソッド
        /// <summary>
        /// name is a column key and must exist in Const.ProjectSlipItemList; the window title is
        /// that label followed by "一括入力".
        /// </summary>
        public void Initialize(string name)
        {
            // ラベル名を辞書から取得
            _labelName = Const.ProjectSlipItemList[name];

            // フォームタイトルを設定
            this.FormTitle = _labelName + "一括入力";

            // 初期表示制御
            this.IsVisibleNum = false;
            // All groups are hidden first so that at most one is shown after the switch, which
            // keeps the else-if chain in DialogClose unambiguous.
            this.IsVisibleProject = false;
            this.IsVisibleSupplier = false;

            switch (name)
            {
                // quantity and price share the numeric input; the view sends text, and DialogClose
                // checks it.
                case "quantity":    // 数量
                case "price":       // 単価
                    this.IsVisibleNum = true;
                    break;
                case "project_code":    // 案件≪コード≫
                    this.IsVisibleProject = true;
                    break;
                case "purchase_supplier_cd":    // 発注先≪コード≫
                    this.IsVisibleSupplier = true;
                    break;
                // Any other key leaves every group hidden, so OK then stores nothing and still
                // closes.
                default:
                    break;
            }
        }

        public override void DialogClose(ReturnType param)
        {
            if (param == ReturnType.OK)
            {
                // Tested in this order, but Initialize makes at most one flag true, so either
                // exactly one branch applies or none does.
                if (IsVisibleNum)
                {
                    // An empty value shows E0001 with the column label and returns before the base
                    // close, leaving the dialog open.
                    if (string.IsNullOrEmpty(_bulkQuantity))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0001, new string[] { _labelName }, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    else if (!ValidationNumeric.IsNumeric(_bulkQuantity.Replace(",", "")))
                    {
                        // Commas are removed only for the check: "1,500" passes, yet DataClass
                        // below receives "1,500" unchanged, so the caller must handle grouped
                        // digits.
                        ShowMessage.ShowErrorMessages(MessageError.E0023, new string[] { "入力された値" }, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // Stored as the string the user typed, not as a parsed number.
                    this.ReturnModel.DataClass = BulkQuantity;
                }
                else if (IsVisibleProject)
                {
                    // Only the code is required; a null ProjectId still passes and is returned as
                    // is.
                    if (String.IsNullOrEmpty(_projectCode))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0001, new string[] { _labelName }, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // Fills the view model's single t_project_bases instance in place rather than
                    // creating a new one.
                    _selectedData.project_code = _projectCode;
                    _selectedData.id = _projectId;
                    // 戻り値として案件情報を格納
                    this.ReturnModel.DataClass = _selectedData;
                }
                else if (IsVisibleSupplier)
                {
                    // As for projects, only the code is checked, and E0001 names the column label.
                    if (String.IsNullOrEmpty(_supplierCode))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0001, new string[] { _labelName }, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // Code, name and id are copied; the name is not required, so it may be null in
                    // the returned model.
                    _selectedData.supplier_code = _supplierCode;
                    _selectedData.supplier_name = _supplierName;
                    _selectedData.id = _supplierId;
                    // 戻り値として発注先情報を格納
                    this.ReturnModel.DataClass = _selectedData;
                }
            }

            // Runs after a successful OK and for every non-OK close type.
            base.DialogClose(param);
        }

        #endregion メソッド
    }
}

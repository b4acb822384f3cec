/*
 * Backs a confirmation dialog shown when a card's status and an estimate's status must be brought
 * into line. The constructor turns two nullable status bytes into display names for a "before ⇒
 * after" title. It also decides from the standard-plan check whether the cost option may be used,
 * and loads two system icons for the view. When the user confirms, DialogClose turns the dialog
 * state into one of four public int codes and stores it in ReturnModel.DataClass for the caller.
 * Project and purchase modes differ in the status names, the confirmation message and whether the
 * cost option is shown.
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
using System.Linq;
using System.Windows.Media.Imaging;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ダイアログ表示画面：カードと見積のステータス整合性チェック
    /// </summary>
    public class Z_7_12ViewModel : DialogViewModelBase
    {
        #region フィールド
        private BitmapSource _questionImage;
        private BitmapSource _exclamationImage;

        /// <summary>
        /// Private alias that reads and writes the base ReturnModel; assigning through it replaces
        /// the base instance.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }
        private bool _isVisibilityCeeds;
        private bool _isProject = true;
        private string _beforeChange;
        private string _afterChange;
        private bool _isEnabledCost = true;
        /// <summary>
        /// Null until the dialog is confirmed or Selected is set from outside; after OK it holds
        /// one of the four codes below or, in one case, its earlier value.
        /// </summary>
        private int? _selected;
        private bool _reflectTheDetails = true;
        private bool _reflectTheCosts = true;
        private bool _isStandardPlanOver = false;

        /// <summary>
        /// Result codes that DialogClose stores as an int? in ReturnModel.DataClass; 0 wins
        /// whenever the estimate-registered flag is set, and the other three depend on the two
        /// checkboxes.
        /// </summary>
        public const int CostOfSalesDelete = 0;
        public const int DetailsAndCostsAdd = 1;
        public const int DetailsOnlyAdd = 2;
        public const int CostsOnlyAdd = 3;
        #endregion フィールド

        #region プロパティ
        public BitmapSource QuestionImage
        {
            get
            {
                return _questionImage;
            }
            set
            {
                if (this._questionImage != value)
                {
                    this._questionImage = value;
                    this.RaisePropertyChanged(() => this.QuestionImage);
                }
            }
        }
        public BitmapSource ExclamationImage
        {
            get
            {
                return _exclamationImage;
            }
            set
            {
                if (this._exclamationImage != value)
                {
                    this._exclamationImage = value;
                    this.RaisePropertyChanged(() => this.ExclamationImage);
                }
            }
        }

        /// <summary>
        /// 見積登録済の表示有無
        /// </summary>
        public bool IsVisibilityCeeds
        {
            get
            {
                return _isVisibilityCeeds;
            }
            set
            {
                if (_isVisibilityCeeds != value)
                {
                    _isVisibilityCeeds = value;
                    this.RaisePropertyChanged(() => this.IsVisibilityCeeds);
                }
            }
        }

        /// <summary>
        /// 案件かどうか
        /// </summary>
        public bool IsProject
        {
            get
            {
                return _isProject;
            }
            set
            {
                if (_isProject != value)
                {
                    _isProject = value;
                    this.RaisePropertyChanged(() => this.IsProject);
                }
            }
        }

        /// <summary>
        /// 案件の場合のみ原価を表示
        /// </summary>
        public bool IsVisibilityCost
        {
            // Computed on each read from IsProject, so purchase mode hides the cost option.
            get 
            {
                if (!IsProject)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 「原価を反映する」の非活性制御
        /// </summary>
        public bool IsEnabledCost
        {
            get
            {
                return _isEnabledCost;
            }
            set
            {
                if (_isEnabledCost != value)
                {
                    _isEnabledCost = value;
                    this.RaisePropertyChanged(() => this.IsEnabledCost);
                }
            }
        }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title
        {
            get
            {
                // Built on each read: before "A" and after "B" give "A⇒B"; an unmapped status
                // contributes an empty string, so the title can read "⇒B".
                return BeforeChange + "⇒" + AfterChange;
            }
        }

        /// <summary>
        ///　確認メッセージ（案件）
        /// </summary>
        public string ConfirmationMessage
        {
            get
            {
                // Purchase mode asks to register purchase basic information and project mode asks
                // for project basic information; each text holds a CRLF line break.
                if (!IsProject)
                {
                    return "購買基本情報を登録します。\r\nよろしいですか？";
                }
                else
                {
                    return "案件基本情報を登録します。\r\nよろしいですか？";
                }
            }
        }

        /// <summary>
        /// 変更前
        /// </summary>
        public string BeforeChange
        {
            get
            {
                return _beforeChange;
            }
            set
            {
                if (_beforeChange != value)
                {
                    _beforeChange = value;
                    this.RaisePropertyChanged(() => this.BeforeChange);
                }
            }
        }

        /// <summary>
        /// 変更後
        /// </summary>
        public string AfterChange
        {
            get
            {
                return _afterChange;
            }
            set
            {
                if (_afterChange != value)
                {
                    _afterChange = value;
                    this.RaisePropertyChanged(() => this.AfterChange);
                }
            }
        }
        
        /// <summary>
        /// 選択状況
        /// </summary>
        public int? Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    this.RaisePropertyChanged(() => this.Selected);
                }
            }
        }

        /// <summary>
        /// 明細を反映する
        /// </summary>
        public bool ReflectTheDetails
        {
            get
            {
                return _reflectTheDetails;
            }
            set
            {
                if (_reflectTheDetails != value)
                {
                    _reflectTheDetails = value;
                    this.RaisePropertyChanged(() => this.ReflectTheDetails);
                }
            }
        }

        /// <summary>
        /// 原価を反映する
        /// </summary>
        public bool ReflectTheCosts
        {
            get
            {
                return _reflectTheCosts;
            }

            set
            {
                if (_reflectTheCosts != value)
                {
                    _reflectTheCosts = value;
                    this.RaisePropertyChanged(() => this.ReflectTheCosts);
                }
            }
        }

        /// <summary>
        /// スタンダードプランを超過しているかどうか
        /// </summary>
        public bool IsStandardPlanOver
        {
            get { return _isStandardPlanOver; }
            set 
            { 
                if (_isStandardPlanOver != value)
                {
                    _isStandardPlanOver = value;
                    // With no argument the property name is taken from the calling member, here
                    // IsStandardPlanOver.
                    this.RaisePropertyChanged();
                }
            }
        }
        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// Leaves every flag at its field default, sets no dispatcher or icons, and leaves
        /// BeforeChange and AfterChange null, so Title reads just "⇒".
        /// </summary>
        public Z_7_12ViewModel() { }

        /// <summary>
        /// 整合性チェック画面の初期化
        /// </summary>
        /// <param name="_isVisibilityCeeds">見積登録済か</param>
        /// <param name="_beforeStatus">変更前</param>
        /// <param name="_afterStatus">変更後</param>
        /// <param name="_isProject">案件か</param>
        public Z_7_12ViewModel(bool _isVisibilityCeeds, byte? _beforeStatus, byte? _afterStatus, bool _isProject = true)
        {
            // スタンダードプラン越しているか
            IsStandardPlanOver = ControlAuthority.IsStandardPlanOver();
            // IsProject is assigned before the status switches, which read the property;
            // IsStandardPlanOver, set just above, drives the cost rule further down.
            this.IsVisibilityCeeds = _isVisibilityCeeds;
            this.IsProject = _isProject;

            //// 変更前
            if (IsProject)
            {
                // Project statuses 1, 5 and 3 map to the Estimates, BillingSpecification and Order
                // tab names; any other value, null included, gives an empty string.
                switch (_beforeStatus)
                {
                    case 1:
                        this.BeforeChange = EnumDisplayName.GetName(ProjectSlipEnum.TabID.Estimates);
                        break;
                    case 5:
                        this.BeforeChange = EnumDisplayName.GetName(ProjectSlipEnum.TabID.BillingSpecification);
                        break;
                    case 3:
                        this.BeforeChange = EnumDisplayName.GetName(ProjectSlipEnum.TabID.Order);
                        break;
                    default:
                        this.BeforeChange = string.Empty;
                        break;
                }
            }
            else
            {
                // Purchase mode knows only statuses 1 and 2, the Order and Ordered names; anything
                // else, null included, leaves the before name empty.
                switch (_beforeStatus)
                {
                    case 1:
                        this.BeforeChange = EnumDisplayName.GetName(PurchaseSlipEnum.Status.Order);
                        break;
                    case 2:
                        this.BeforeChange = EnumDisplayName.GetName(PurchaseSlipEnum.Status.Ordered);
                        break;
                    default:
                        this.BeforeChange = string.Empty;
                        break;
                }
            }

            //// 変更後
            this.IsEnabledCost = IsStandardPlanOver ? this.IsEnabledCost : false;
            // The line above keeps IsEnabledCost, true by default, only when the plan is exceeded;
            // otherwise it is forced false and the cost checkbox is unticked too. For example,
            // with the plan not exceeded, IsEnabledCost and ReflectTheCosts are both false, so OK
            // with details ticked yields DetailsOnlyAdd.
            if (!this.IsEnabledCost)
            {
                this.ReflectTheCosts = false;
            }

            // The after status uses the same project mapping as the before status; purchase mode
            // shows Purchasing whatever _afterStatus holds.
            if (IsProject)
            {
                switch (_afterStatus)
                {
                    case 1:
                        this.AfterChange = EnumDisplayName.GetName(ProjectSlipEnum.TabID.Estimates);
                        break;
                    case 5:
                        this.AfterChange = EnumDisplayName.GetName(ProjectSlipEnum.TabID.BillingSpecification);
                        break;
                    case 3:
                        this.AfterChange = EnumDisplayName.GetName(ProjectSlipEnum.TabID.Order);
                        break;
                    default:
                        this.AfterChange = string.Empty;
                        break;
                }
            }
            else
            {
                this.AfterChange = EnumDisplayName.GetName(PurchaseSlipEnum.Status.Purchasing);
            }


            // The dispatcher is captured only after the setters above have raised their
            // notifications, before any view is attached; Initialize is overridden empty in this
            // class.
            this.CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // ViewModel初期化
            this.Initialize();

            // 画像取得
            this.QuestionImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Question.Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            // Both icons are converted from system icon handles into WPF BitmapSource objects;
            // Int32Rect.Empty takes the whole icon and empty size options keep its own dimensions.
            this.ExclamationImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Exclamation.Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        #endregion コンストラクタ

        #region コマンド
        #endregion コマンド

        #region メソッド
        /// <summary>
        /// 初期処理
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// 整合性チェック画面終了処理
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(ReturnType param)
        {
            // Only OK computes a result; any other close type leaves DataClass unchanged.
            if (param == ReturnType.OK)
            {
                // When an estimate is already registered, the checkboxes are ignored and the
                // result is CostOfSalesDelete (0).
                if (IsVisibilityCeeds)
                {
                    _selected = CostOfSalesDelete;
                }
                else
                {
                    // Tested in order: both ticked gives 1, details only gives 2, costs only gives
                    // 3. With neither ticked no branch runs and _selected keeps its previous
                    // value, null for a freshly built dialog, and DataClass then receives that
                    // value.
                    if (ReflectTheDetails && ReflectTheCosts)
                    {
                        _selected = DetailsAndCostsAdd;
                    }
                    else if (ReflectTheDetails)
                    {
                        _selected = DetailsOnlyAdd;
                    }
                    else if (ReflectTheCosts)
                    {
                        _selected = CostsOnlyAdd;
                    }
                }

                // Written through the field, not Selected, so no change notification is raised
                // before the int? is handed to the caller.
                this.ReturnModel.DataClass = _selected;
            }

            base.DialogClose(param);
        }

        #endregion メソッド
    }
}

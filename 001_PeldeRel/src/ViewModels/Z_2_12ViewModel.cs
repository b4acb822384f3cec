/*
 * Backs a selection dialog in which the user ticks an own-company, supplier, property, department
 * or summary-lines checkbox and then presses Next. The constructor takes the caller's identifier
 * and uses it to pick the window height and which options are shown. It reads the logged-in user's
 * system settings to decide which options are enabled, then calls Initialize to clear the choices.
 * Every checkbox, enabled or visible setter raises change notification and recomputes IsNextFlag.
 * On close, DialogClose turns the first ticked box into a numeric code in ReturnModel.DataClass
 * and passes OK to the base class in place of CLOSE2.
 */
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    public class Z_2_12ViewModel : DialogViewModelBase
    {
        private const string _nameSuplier = "Z_2_1";
        private const string _nameProperty = "Z_2_4";
        private const string _nameDepartment = "Z_2_10";
        /// <summary>
        /// Only the C_1 and F_2 identifiers are compared in the constructor; any other caller, F_1
        /// included, falls to the default-height branch.
        /// </summary>
        private const string _callerProject = "C_1";
        private const string _callerPurchase = "F_1";
        private const string _callerPurchaseDetail = "F_2";

        /// <summary>
        /// Drives the Next button; it is recalculated by changeNextButtonEnabled rather than set
        /// from the view.
        /// </summary>
        private bool _isNextFlag;
        public bool IsNextFlag
        {
            get { return _isNextFlag; }
            set
            {
                if (_isNextFlag == value)
                    return;
                _isNextFlag = value;
                RaisePropertyChanged("IsNextFlag");
            }
        }

        private bool _checkedOwnCompanyFlag;
        public bool CheckedOwnCompanyFlag
        {
           get { return _checkedOwnCompanyFlag; }
           set 
           {
               if (_checkedOwnCompanyFlag == value)
                   return;
               _checkedOwnCompanyFlag = value;
               RaisePropertyChanged("CheckedOwnCompanyFlag");
               // Each check setter recalculates Next only after storing the new value, so the
               // recalculation sees the current state of this box.
               changeNextButtonEnabled();
           }
        }


        private bool _checkedSupplierFlag;
        public bool CheckedSupplierFlag
        {
           get { return _checkedSupplierFlag; }
           set 
           {
               if (_checkedSupplierFlag == value)
                   return;
               _checkedSupplierFlag = value;
               RaisePropertyChanged("CheckedSupplierFlag");
               changeNextButtonEnabled();
           }
        }

        private bool _checkedPropertyFlag;
        public bool CheckedPropertyFlag
        {
           get { return _checkedPropertyFlag; }
           set 
           {
               if (_checkedPropertyFlag == value)
                   return;
               _checkedPropertyFlag = value;
               RaisePropertyChanged("CheckedPropertyFlag");
               changeNextButtonEnabled();
           }
        }

        private bool _checkedDepartmentFlag;
        public bool CheckedDepartmentFlag
        {
           get { return _checkedDepartmentFlag; }
           set 
           {
               if (_checkedDepartmentFlag == value)
                   return;
               _checkedDepartmentFlag = value;
               RaisePropertyChanged("CheckedDepartmentFlag");
               changeNextButtonEnabled();
           }
        }

        private bool _isPropertyEnabled;
        public bool IsPropertyEnabled
        {
            get { return _isPropertyEnabled; }
            set 
            {
                if (_isPropertyEnabled == value)
                    return;
                _isPropertyEnabled = value;
                RaisePropertyChanged("IsPropertyEnabled");
                // The enabled and visible setters also recalculate Next, but the result depends
                // only on the five check flags.
                changeNextButtonEnabled();
            }
        }

        private bool _isDepartmentEnabled;
        public bool IsDepartmentEnabled
        {
            get { return _isDepartmentEnabled; }
            set 
            {
                if (_isDepartmentEnabled == value)
                    return;
                _isDepartmentEnabled = value;
                RaisePropertyChanged("IsDepartmentEnabled");
                changeNextButtonEnabled();
            }
        }

        /// <summary>
        /// Starts true and is turned off only when the dialog is opened from C_1.
        /// </summary>
        private bool _isOwnCompanyVisibled = true;
        public bool IsOwnCompanyVisibled
        {
            get { return _isOwnCompanyVisibled; }
            set
            {
                if (_isOwnCompanyVisibled == value)
                    return;
                _isOwnCompanyVisibled = value;
                RaisePropertyChanged("IsOwnCompanyVisibled");
                changeNextButtonEnabled();
            }
        }

        private bool _isDepartmentVisibled = true;
        public bool IsDepartmentVisibled
        {
            get { return _isDepartmentVisibled; }
            set
            {
                if (_isDepartmentVisibled == value)
                    return;
                _isDepartmentVisibled = value;
                RaisePropertyChanged("IsDepartmentVisibled");
                changeNextButtonEnabled();
            }
        }
        /// <summary>
        /// 摘要行含む
        /// </summary>
        private bool _checkedBaseFlag;
        public bool CheckedBaseFlag
        {
            get { return _checkedBaseFlag; }
            set
            {
                if (_checkedBaseFlag == value)
                    return;
                _checkedBaseFlag = value;
                RaisePropertyChanged("CheckedBaseFlag");
                changeNextButtonEnabled();
            }
        }
        /// <summary>
        /// 摘要行含む活性・非活性
        /// </summary>
        private bool _isBaseEnabled;
        public bool IsBaseEnabled
        {
            get { return _isBaseEnabled; }
            set
            {
                if (_isBaseEnabled == value)
                    return;
                _isBaseEnabled = value;
                RaisePropertyChanged("IsBaseEnabled");
                changeNextButtonEnabled();
            }
        }
        /// <summary>
        /// 摘要含む表示・非表示
        /// </summary>
        private bool _isBaseVisibled;
        /// <summary>
        /// Starts false; only the F_2 caller shows the summary-lines option.
        /// </summary>
        public bool IsBaseVisibled
        {
            get { return _isBaseVisibled; }
            set
            {
                if (_isBaseVisibled == value)
                    return;
                _isBaseVisibled = value;
                RaisePropertyChanged("IsBaseVisibled");
                changeNextButtonEnabled();
            }
        }

        /// <summary>
        /// 画面起動先取引先単独伝票の高さ
        /// </summary>
        private int _windowHeight;
        /// <summary>
        /// 画面起動先取引先単独伝票の高さ
        /// </summary>
        /// <value>高さ</value>
        public int WindowHeight
        {
            get { return _windowHeight; }
            set
            {
                if (_windowHeight == value)
                    return;
                _windowHeight = value;
                RaisePropertyChanged("WindowHeight");
            }
        }


        public Z_2_12ViewModel()
        {
        }

        /// <summary>
        /// The order matters here: height and visibility come from the caller, then availability
        /// from the login settings, and Initialize runs last so the resets also recompute Next
        /// against the final availability.
        /// </summary>
        public Z_2_12ViewModel(string callerWindow)
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
             if (callerWindow == _callerProject)
            {
                // TryFindResource returns object, so this unboxing cast requires the resource to
                // exist and hold an int; a missing resource makes the cast throw instead of giving
                // a default height.
                WindowHeight = (int)System.Windows.Application.Current.TryFindResource("_C_1_height");
                //物件工事台帳対応のみを呼び出すため、
                //自社、部門共非表示
                IsOwnCompanyVisibled = false;
                IsDepartmentVisibled = false;
            }
             else if (callerWindow == _callerPurchaseDetail)
             {
                 // 帳票出力値であり、仕入明細の時
                 IsBaseVisibled = true;
                 // 摘要含むの良否で高さを切り替える
                 WindowHeight = (int)System.Windows.Application.Current.TryFindResource("_F_2_height");
                 // For F_2 the summary-lines option is both shown and enabled; for other callers
                 // it stays disabled and hidden.
                 IsBaseEnabled = true;
             }
             else
            {
                //デフォルトの高さのとき
                WindowHeight = (int)System.Windows.Application.Current.TryFindResource("_F_1_height");
            }

            // Assumes the application stored an m_login_users object under LoginInfo before this
            // dialog is built; the cast throws if the value has another type.
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // Only a setting value of exactly 1 enables the property option; 0 or any other number
            // leaves it disabled.
            IsPropertyEnabled = (loginInfo.m_system_setting.property_management_flag == 1 ? true : false);
            IsDepartmentEnabled = (loginInfo.m_system_setting.department_flag == 1 ? true : false);

            Initialize();
        }

        public override void Initialize()
        {
            // Clears four check flags and Next. CheckedBaseFlag is not touched here and keeps its
            // current value.
            IsNextFlag = false;
            CheckedOwnCompanyFlag = false;
            CheckedSupplierFlag = false;
            CheckedPropertyFlag = false;
            CheckedDepartmentFlag = false;
            // The base class is initialised after the local flags are cleared.
            base.Initialize();
        }

        /// <summary>
        /// Only CLOSE2 produces a selection code; every other return type leaves DataClass null.
        /// </summary>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            if (param == SystemSettingEnum.ReturnType.CLOSE2)
            {
                // The checks run in a fixed priority, so the first ticked box wins. For example,
                // with supplier and property both ticked, DataClass becomes 2 and the property
                // choice is ignored.
                if (CheckedOwnCompanyFlag == true)
                {
                    ReturnModel.DataClass = (byte)1;
                }
                else if (CheckedSupplierFlag == true)
                {
                    ReturnModel.DataClass = (byte)2;
                }
                else if (CheckedPropertyFlag == true)
                {
                    ReturnModel.DataClass = (byte)3;
                }
                else if (CheckedDepartmentFlag == true)
                {
                    ReturnModel.DataClass = (byte)4;
                }
                else if (CheckedBaseFlag)
                {
                    //摘要行含むのchexboxにチェックがついていたら5を返す
                    ReturnModel.DataClass = (byte)5;
                }

                else
                {
                    // CLOSE2 with no box ticked still closes but reports no selection.
                    ReturnModel.DataClass = null;
                }
            }
            else
            {
                // Cancel-style closes clear any earlier code so the caller cannot read a stale
                // choice.
                ReturnModel.DataClass = null;
            }
            // 次へ（CLOSE2）は呼出し元が選択として読む 0（OK）で閉じる
            base.DialogClose(param == SystemSettingEnum.ReturnType.CLOSE2 ? SystemSettingEnum.ReturnType.OK : param);
        }
        /// <summary>
        /// Next is enabled when at least one checkbox is ticked and disabled when all five are
        /// cleared. For example, ticking supplier sets it to true, and unticking supplier while the
        /// others are off sets it back to false.
        /// </summary>
        private void changeNextButtonEnabled()
        {
            IsNextFlag = (CheckedOwnCompanyFlag 
                       || CheckedSupplierFlag
                       || CheckedPropertyFlag
                       || _checkedDepartmentFlag
                       || CheckedBaseFlag);
        }
    }
}

/*
 * View model for a dialog where one of three flags (SupStaff, OwnStaff, Department) chooses which
 * search dialog to open, and the record picked there is copied into notifying properties.
 * SelectCommand turns the flags into a dialog key that enables OpenCommand. OpenCommand runs
 * OpenWindow, which raises a transition message for a child view model, reads that view model's
 * ReturnModel once the message returns, and then closes this window. The constructor that takes a
 * t_electric_storages record supplies the supplier data that the supplier-staff search is seeded
 * with.
 */
using System;
using System.Windows.Threading;

using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;

using PeldeRel.Models;
using PeldeRel.Infrastructures;
using PeldeRel.Models.Conditions;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public class Z_8_1ViewModel : DialogViewModelBase
    {
        #region 関連ダイアログWindow識別子

        /// <summary>
        /// Dialogを表示するウィンドウ名(CommonDialog.cs内でのクラス名で記述して下さい)
        /// </summary>
        private const string myWindowName = "Z_8_1";

        /// <summary>
        /// ウィンドウ名
        /// </summary>
        private string windowName;

        #endregion

        /// <summary>
        /// 利用可能か
        /// </summary>
        public bool[] IsEnabled { get; private set; }

        /// <summary>
        /// The default constructor leaves this true, while the constructor taking a record sets it
        /// from its optional argument, which defaults to false.
        /// </summary>
        private bool _isVisibilityStandard = true;

        #region OpenCommand
        /// <summary>
        /// Created lazily on first access, so every caller gets the same instance, and
        /// RaiseCanExecuteChanged reaches the bound controls.
        /// </summary>
        private ViewModelCommand _OpenCommand;

        /// <summary>
        /// 選択ダイアログOpen処理
        /// </summary>
        public ViewModelCommand OpenCommand
        {
            get
            {
                // The can-execute check is IsCanExecuteOpenDialogCheck, so the command stays
                // disabled until SelectCommand has stored a dialog key in windowName.
                if (_OpenCommand == null)
                    _OpenCommand = new ViewModelCommand(new Action(this.OpenWindow), IsCanExecuteOpenDialogCheck);

                return _OpenCommand;
            }
        }
        #endregion OpenCommand

        #region SelectCommand
        private ViewModelCommand _SelectCommand;
        /// <summary>
        /// 開くダイアログを選択する処理
        /// </summary>
        public ViewModelCommand SelectCommand
        {
            get
            {
                // Only records which dialog to open and does not open it; OpenCommand does that.
                if (_SelectCommand == null)
                    _SelectCommand = new ViewModelCommand(() =>
                    {
                        // The checks run in a fixed order, SupStaff before OwnStaff before
                        // Department. If SupStaff and Department are both true, windowName becomes
                        // "Z_2_2". If no flag is set, windowName keeps its previous value, which
                        // is null before the first selection.
                        if (SupStaff)
                        {
                            windowName = "Z_2_2";
                        }
                        else if (OwnStaff)
                        {
                            windowName = "Z_2_6";
                        }
                        else if (Department)
                        {
                            windowName = "Z_2_10";
                        }

                        // Makes bound controls ask IsCanExecuteOpenDialogCheck again, so the open
                        // button is enabled as soon as a key has been stored.
                        OpenCommand.RaiseCanExecuteChanged();
                    });
                return _SelectCommand;
            }
        }
        #endregion SelectCommand

        #region SupStaff変更通知通知プロパティ

        private bool _SupStaff;

        public bool SupStaff
        {
            get
            { return _SupStaff; }
            set
            {
                // The equality check skips the notification when the value is unchanged. The same
                // pattern is used by every notifying property below.
                if (_SupStaff == value)
                    return;
                _SupStaff = value;

                // The parameterless call takes the property name from the calling member.
                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region OwnStaff変更通知通知プロパティ

        private bool _OwnStaff;

        public bool OwnStaff
        {
            get
            { return _OwnStaff; }
            set
            {
                if (_OwnStaff == value)
                    return;
                _OwnStaff = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region Department変更通知通知プロパティ

        private bool _Department;

        public bool Department
        {
            get
            { return _Department; }
            set
            {
                if (_Department == value)
                    return;
                _Department = value;
                
                this.RaisePropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// モーダルをOpenするコマンドの処理可否を決める処理
        /// </summary>
        /// <returns></returns>
        protected bool IsCanExecuteOpenDialogCheck()
        {
            // True for any non-blank key. The key itself is not checked again: OpenWindow chooses
            // its branch from the flags as they are when it runs, not from windowName.
            return !String.IsNullOrWhiteSpace(this.windowName);
        }


        /// <summary>
        /// デフォルトconstructer
        /// </summary>
        public Z_8_1ViewModel()
        {
            // Captures the dispatcher of the thread that creates the view model, normally the UI
            // thread.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.Initialize();
        }

        /// <summary>
        /// isVisibilityStandard defaults to false here, unlike the field's initial value of true,
        /// so callers using this overload get false unless they pass true.
        /// </summary>
        public Z_8_1ViewModel(PeldeRel.Models.t_electric_storages param, bool isVisibilityStandard = false)
        {
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;

            this.tElectricStorages = new t_electric_storages();
            // The record passed in replaces the instance created on the line before. The
            // supplier-staff branch of OpenWindow reads its supplier fields.
            this.tElectricStorages = param;
            this.IsVisibilityStandard = isVisibilityStandard;

            this.Initialize();
        }


        public override void Initialize()
        {
        }

        #region SupplierStaffsId変更通知プロパティ

        /// <summary>
        /// Filled only when a supplier-staff selection ends with OK.
        /// </summary>
        private Nullable<int> _SupplierStaffsId;

        public Nullable<int> SupplierStaffsId
        {
            get
            { return _SupplierStaffsId; }
            set
            {
                if (_SupplierStaffsId == value)
                    return;
                _SupplierStaffsId = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region SupplierStaffsCode変更通知プロパティ

        private string _SupplierStaffsCode;

        public string SupplierStaffsCode
        {
            get
            { return _SupplierStaffsCode; }
            set
            {
                if (_SupplierStaffsCode == value)
                    return;
                _SupplierStaffsCode = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region SupplierStaffsName変更通知プロパティ

        private string _SupplierStaffsName;

        public string SupplierStaffsName
        {
            get
            { return _SupplierStaffsName; }
            set
            {
                if (_SupplierStaffsName == value)
                    return;
                _SupplierStaffsName = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region SupplierStaffsEmail変更通知プロパティ

        private string _SupplierStaffsEmail;

        public string SupplierStaffsEmail
        {
            get
            { return _SupplierStaffsEmail; }
            set
            {
                if (_SupplierStaffsEmail == value)
                    return;
                _SupplierStaffsEmail = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region OwnCompanyStaffsId変更通知プロパティ

        /// <summary>
        /// Filled only when an own-company staff selection ends with OK.
        /// </summary>
        private Nullable<int> _OwnCompanyStaffsId;

        public Nullable<int> OwnCompanyStaffsId
        {
            get
            { return _OwnCompanyStaffsId; }
            set
            {
                if (_OwnCompanyStaffsId == value)
                    return;
                _OwnCompanyStaffsId = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region OwnCompanyStaffsCode変更通知プロパティ

        private string _OwnCompanyStaffsCode;

        public string OwnCompanyStaffsCode
        {
            get
            { return _OwnCompanyStaffsCode; }
            set
            {
                if (_OwnCompanyStaffsCode == value)
                    return;
                _OwnCompanyStaffsCode = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region OwnCompanyStaffsName変更通知プロパティ

        private string _OwnCompanyStaffsName;

        public string OwnCompanyStaffsName
        {
            get
            { return _OwnCompanyStaffsName; }
            set
            {
                if (_OwnCompanyStaffsName == value)
                    return;
                _OwnCompanyStaffsName = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region OwnCompanyStaffsEmail変更通知プロパティ

        private string _OwnCompanyStaffsEmail;

        public string OwnCompanyStaffsEmail
        {
            get
            { return _OwnCompanyStaffsEmail; }
            set
            {
                if (_OwnCompanyStaffsEmail == value)
                    return;
                _OwnCompanyStaffsEmail = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region OwnCompanyStaffDepartmentEmail変更通知プロパティ

        /// <summary>
        /// Set from the department dialog, which copies only the email of the selected department.
        /// </summary>
        private string _OwnCompanyStaffDepartmentEmail;

        public string OwnCompanyStaffDepartmentEmail
        {
            get
            { return _OwnCompanyStaffDepartmentEmail; }
            set
            {
                if (_OwnCompanyStaffDepartmentEmail == value)
                    return;
                _OwnCompanyStaffDepartmentEmail = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region DataClass変更通知プロパティ

        private t_electric_storages _tElectricStorages;

        public t_electric_storages tElectricStorages
        {
            get
            { return _tElectricStorages; }
            set
            {
                // The equality check skips notification when the same record is assigned again.
                if (_tElectricStorages == value)
                    return;
                _tElectricStorages = value;

                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region IsVisibilityStandard変更通知プロパティ
        public bool IsVisibilityStandard
        {
            get { return _isVisibilityStandard; }
            set
            {
                // The name is passed as a literal string here, so it must be changed together with
                // the property if the property is renamed.
                if (_isVisibilityStandard != value)
                {
                    _isVisibilityStandard = value;
                    this.RaisePropertyChanged("IsVisibilityStandard");
                }
            }
        }
        #endregion IsVisibilityStandard

        /// <summary>
        /// Runs one child dialog chosen by the flags: SupStaff, then OwnStaff, then Department. On
        /// OK it copies the result into the matching properties, and in every case it closes this
        /// window at the end.
        /// </summary>
        public void OpenWindow()
        {
            if(SupStaff)
            {
                // The search condition is seeded from the storage record, so tElectricStorages
                // must be set. The default constructor leaves it unset, and these lines then
                // throw.
                var condition = new m_supplier_staffsCondition();
                condition.m_supplier_id = tElectricStorages.supplier_id;
                condition.supplier_cd = tElectricStorages.supplier_cd;
                condition.supplier_name = tElectricStorages.supplier_name;
                // The child view model is disposed when the using block ends, after its result has
                // been read.
                using (var vm = new Z_2_2ViewModel(condition))
                {
                    // ReturnModel is read right after Raise returns, so the view must have shown
                    // the Z_2_2 dialog for this message key and closed it by then.
                    Messenger.Raise(new TransitionMessage(vm, "Z_2_2OpenCommand"));
                    var resultCode = vm.ReturnModel.ReturnCode;
                    // A null code means the child dialog reported no result, and the properties
                    // are left unchanged.
                    if (resultCode != null)
                    {
                        switch (resultCode)
                        {
                            // The labels are cast to int so that they compare against the integer
                            // return code.
                            case (int)ResultCode.OK:
                                // Cast to m_supplier_staffs because the supplier-staff dialog
                                // returns that type on OK. Four of its fields are copied, and each
                                // copy raises its own change notification.
                                m_supplier_staffs staffs = (m_supplier_staffs)vm.ReturnModel.DataClass;
                                SupplierStaffsName = staffs.staff_name;
                                SupplierStaffsId = staffs.id;
                                SupplierStaffsCode = staffs.staff_cd;
                                SupplierStaffsEmail = staffs.email;
                                break;
                            // Cancel and error results leave every property as it was.
                            case (int)ResultCode.Cancel:
                                break;
                            case (int)ResultCode.Exception:
                                break;
                        }
                    }
                }

            }
            else if(OwnStaff)
            {
                // Unlike the supplier branch, the condition is left empty, so the search does not
                // depend on tElectricStorages.
                var condition = new m_own_company_staffsCondition();
                using (var vm = new Z_2_6ViewModel(condition, 0))
                {
                    Messenger.Raise(new TransitionMessage(vm, "Z_2_6OpenCommand"));
                    var resultCode = vm.ReturnModel.ReturnCode;
                    if (resultCode != null)
                    {
                        switch (resultCode)
                        {
                            case (int)ResultCode.OK:
                                // Copies the same four fields as the supplier branch, but into the
                                // own-company staff properties.
                                m_own_company_staffs staffs = (m_own_company_staffs)vm.ReturnModel.DataClass;
                                OwnCompanyStaffsName = staffs.staff_name;
                                OwnCompanyStaffsId = staffs.id;
                                OwnCompanyStaffsCode = staffs.staff_cd;
                                OwnCompanyStaffsEmail = staffs.email;
                                break;
                            case (int)ResultCode.Cancel:
                                break;
                            case (int)ResultCode.Exception:
                                break;
                        }
                    }
                }
            }
            else if (Department)
            {
                // This condition is also empty, and the department search does not read
                // tElectricStorages.
                var condition = new m_departmentsCondition();
                using (var vm = new Z_2_10ViewModel(condition, 0))
                {
                    Messenger.Raise(new TransitionMessage(vm, "Z_2_10OpenCommand"));
                    var resultCode = vm.ReturnModel.ReturnCode;
                    if (resultCode != null)
                    {
                        switch (resultCode)
                        {
                            case (int)ResultCode.OK:
                                // Only the department's email is taken. It goes into
                                // OwnCompanyStaffDepartmentEmail and leaves the own-company staff
                                // properties untouched.
                                m_departments department = (m_departments)vm.ReturnModel.DataClass;
                                OwnCompanyStaffDepartmentEmail = department.email;
                                break;
                            case (int)ResultCode.Cancel:
                                break;
                            case (int)ResultCode.Exception:
                                break;
                        }
                    }
                }
            }

            // Runs whichever branch ran and whatever it returned, including when no flag is set,
            // so this dialog always closes after one open attempt.
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
        }

        /// <summary>
        /// 選択ダイアログの戻り値
        /// </summary>
        private enum ResultCode
        {
            /// <summary>
            /// Each member takes its value from SystemSettingEnum.ReturnType, so the codes match
            /// those set by the child dialogs. Exception corresponds to ErrorExit.
            /// </summary>
            OK = (int)Enums.SystemSettingEnum.ReturnType.OK,
            Exception = (int)Enums.SystemSettingEnum.ReturnType.ErrorExit,
            Cancel = (int)Enums.SystemSettingEnum.ReturnType.Cancel,
        }
    }
}

/*
 * Runs a mail-compose dialog around one t_electric_storages model held in tElectricStorage.
 * Addresses are added to the To, CC or BCC text either from a service lookup (run on a worker task
 * and waited on for at most 20 seconds) or from the choice made in a nested Z_8_1 dialog, always
 * joined to existing text with a comma. Once the To address and the body are both non-empty, the
 * confirm command opens Z_8, and a return code of 0 from it closes this dialog as well.
 * OpenElectronic, when IsVisibilityStandard is false, first posts a new electric storage record
 * built from the model and restores the typed mail fields; in either mode it then opens a nested
 * compose dialog for the record and closes this one. For mail output the stored file of the
 * original record is downloaded into a temp file and attached to the model.
 */
using Google.Apis.Calendar.v3.Data;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter;
using static PeldeRel.Enums.SystemSettingEnum;

using System.IO;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 伝票複製画面でのメール作成画面
    /// </summary>
    public class M_3ViewModel : DialogViewModelBase
    {
        #region メンバ変数

        /// <summary>
        /// Held per instance, so each dialog keeps the list it was constructed with, including the
        /// nested M_3ViewModel built in OpenElectronic. Initialize and OpenConfirmWindow read it.
        /// </summary>
        private System.Collections.Generic.List<PeldeRel.Models.t_electric_storages> _t_electric_storages_list;
        /// <summary>
        /// Default title; the list constructor replaces it with the resend title when its pdf flag
        /// is false.
        /// </summary>
        private string _formTitle = "メール作成";
        /// <summary>
        /// True for normal composing and false only when the list constructor gets blnParam_pdf
        /// false. It is handed to Z_8_1ViewModel and, in OpenElectronic, decides whether a new
        /// storage record is posted before the nested dialog opens.
        /// </summary>
        private bool _isVisibilityStandard = true;

        #endregion

        #region コマンド

        /// <summary>
        /// Each command below is created on the first read of its property and reused after that,
        /// so its CanExecute handler is fixed at creation.
        /// </summary>
        private Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> _Z_8_1OpenCommand;
        private Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> _GetSupplierCommand;
        private Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> _GetSupplierStaffCommand;
        private Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> _GetOwnCampanyCommand;
        private Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> _GetDepartmentCommand;
        private Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> _GetOwnCompanyStaffCommand;
        private Livet.Commands.ViewModelCommand _SaveTextCommand;
        private Livet.Commands.ViewModelCommand _CallTextCommand;
        /// <summary>
        /// The listener in SetListener calls RaiseCanExecuteChanged on this field directly, and the
        /// field is only assigned once the Z_8OpenCommand property has been read.
        /// </summary>
        private Livet.Commands.ViewModelCommand _Z_8OpenCommand;
        /// <summary>
        /// Backing field for tElectricStorage, the model that every command reads and edits.
        /// </summary>
        private PeldeRel.Models.t_electric_storages _tElectricStorage;

        #endregion
        #region Constructor.

        /// <summary>
        /// With no storage list stored, Initialize starts the dialog from a new empty model.
        /// </summary>
        public M_3ViewModel() : base()
        {
            this.Initialize();
        }

        /// <summary>
        /// Like the parameterless constructor, this runs Initialize with no storage list, so the
        /// dialog starts from a new empty t_electric_storages.
        /// </summary>
        public M_3ViewModel(PeldeRel.Enums.ReportTypes parameter, IList<int> targetId = null)
            : base()
        {
            this.Initialize();
        }

        /// <summary>
        /// 電子保存一覧からのコンストラクタ
        /// </summary>
        public M_3ViewModel(System.Collections.Generic.List<PeldeRel.Models.t_electric_storages> t_electric_storages_list, bool blnParam_pdf = true) : base()
        {
            // The registration call shows its error messages through this dispatcher.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Stored before Initialize runs, because Initialize takes the first element of this
            // list as the model to edit.
            _t_electric_storages_list = t_electric_storages_list;

            // A false flag switches to resend mode: the title changes and IsVisibilityStandard
            // turns false, which later makes OpenElectronic post a new record before reopening the
            // compose dialog.
            if (blnParam_pdf == false)
            {
                this.FormTitle = "メール再送信";
                this.IsVisibilityStandard = false;
            }
            // Called last so the stored list and the chosen mode are both in place when it runs.
            this.Initialize();
        }

        public string FormTitle
        {
            get { return _formTitle; }
            set
            {
                // Setting the same title again returns early and raises no notification.
                if (_formTitle == value) return;
                _formTitle = value;
                this.RaisePropertyChanged("FormTitle");
            }
        }

        #endregion

        /// <summary>
        /// 初期処理。
        /// </summary>
        public override void Initialize()
        {
            // IsBusy stays true for the whole setup, including the wait on the supplier check, and
            // is cleared at the end.
            this.IsBusy = true;
            base.Initialize();

            // The fallback model for a null or empty list; both list-less constructors always end
            // with this instance.
            this.tElectricStorage = new t_electric_storages();

            if (_t_electric_storages_list != null && _t_electric_storages_list.Count > 0)
            {
                // First returns the list's first entry itself, and t_electric_storages is a class,
                // so edits made in this dialog also change that list entry.
                this.tElectricStorage = _t_electric_storages_list.First();
                // The check runs on a pool thread and is waited on for at most 20 seconds; if it
                // is still running after that, setup carries on and the fields may be cleared
                // later.
                Task task = Task.Run(() =>
                {
                    //複数で発送先異なればメール送信先は無し
                    if (_t_electric_storages_list.GroupBy(c => new { c.supplier_cd }).Count() > 1)
                    {
                        // Example: entries with supplier_cd A, A and B form two groups, so the
                        // supplier and supplier-staff fields are emptied; A, A and A form one
                        // group and the first entry keeps its supplier. Empty codes also disable
                        // the supplier and supplier-staff commands.
                        this.tElectricStorage.supplier_cd = string.Empty;
                        this.tElectricStorage.supplier_id = null;
                        this.tElectricStorage.supplier_name = string.Empty;
                        this.tElectricStorage.m_supplier_staff_cd = string.Empty;
                        this.tElectricStorage.m_supplier_staff_id = null;
                        this.tElectricStorage.m_supplier_staff_name = string.Empty;
                    }
                });
                Task.WaitAll(new Task[] { task }, 20000);
            }

            // Listenerを作る
            this.SetListener();

            this.IsBusy = false;
        }
        /// <summary>
        /// Listenerを作る
        /// </summary>
        private void SetListener()
        {
            // The listener watches the object held in tElectricStorage at this moment; an object
            // assigned to the property later, as CallNewEntryElectricStorageApiAsync does, is not
            // watched by it.
            var listner = new PropertyChangedEventListener(this.tElectricStorage);

            // プロパティを指定してchildの変更を監視する
            listner.RegisterHandler(() => this.tElectricStorage.to_mail_address, (s, e) =>
            {
                // Asks the confirm command to re-run IsCanExecuteOpenConfirmCheck whenever the To
                // address changes, so its enabled state follows the edits.
                _Z_8OpenCommand.RaiseCanExecuteChanged();
            });

            listner.RegisterHandler(() => this.tElectricStorage.mail_body, (s, e) =>
            {
                // The body is the other input of that check, so it triggers the same
                // re-evaluation.
                _Z_8OpenCommand.RaiseCanExecuteChanged();
            });
        }

        public Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> Z_8_1OpenCommand
        {
            get
            {
                // No CanExecute handler is given, so the address picker can always run.
                if (_Z_8_1OpenCommand == null)
                    _Z_8_1OpenCommand = new ListenerCommand<PeldeRel.Enums.SendTypes>(this.Z_8_1Open);
                return _Z_8_1OpenCommand;
            }
        }

        public Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> GetSupplierCommand
        {
            get
            {
                // Enabled only while supplier_cd is non-empty; Initialize empties it when the list
                // mixes suppliers.
                if (_GetSupplierCommand == null)
                    _GetSupplierCommand = new Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes>(GetSupplier, isCanExecuteGetSupplier);
                return _GetSupplierCommand;
            }
        }
        private bool isCanExecuteGetSupplier()
        { return !string.IsNullOrEmpty(tElectricStorage.supplier_cd); }

        public Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> GetSupplierStaffCommand
        {
            get
            {
                // Gated on the supplier staff code, which Initialize empties together with the
                // supplier.
                if (_GetSupplierStaffCommand == null)
                    _GetSupplierStaffCommand = new Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes>(GetSupplierStaff, isCanExecuteGetSupplierStaff);
                return _GetSupplierStaffCommand;
            }
        }
        private bool isCanExecuteGetSupplierStaff()
        { return !string.IsNullOrEmpty(tElectricStorage.m_supplier_staff_cd); }

        public Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> GetOwnCampanyCommand
        {
            get
            {
                // No CanExecute handler: the company address needs nothing selected on the model.
                if (_GetOwnCampanyCommand == null)
                    _GetOwnCampanyCommand = new Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes>(GetOwnCampany);
                return _GetOwnCampanyCommand;
            }
        }
        public Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> GetDepartmentCommand
        {
            get
            {
                // Runs GetDepartmentStaff and, like GetOwnCompanyStaffCommand, is enabled only
                // while staff_cd is non-empty.
                if (_GetDepartmentCommand == null)
                    _GetDepartmentCommand = new Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes>(GetDepartmentStaff, isCanExecuteGetDepartmentStaff);
                return _GetDepartmentCommand;
            }
        }
        private bool isCanExecuteGetDepartmentStaff()
        { return !string.IsNullOrEmpty(tElectricStorage.staff_cd); }

        public Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes> GetOwnCompanyStaffCommand
        {
            get
            {
                // Shares the staff_cd gate with GetDepartmentCommand, while GetOwnCompanyStaff
                // itself checks staff_id.
                if (_GetOwnCompanyStaffCommand == null)
                    _GetOwnCompanyStaffCommand = new Livet.Commands.ListenerCommand<PeldeRel.Enums.SendTypes>(GetOwnCompanyStaff, isCanExecuteGetOwnCompanyStaff);
                return _GetOwnCompanyStaffCommand;
            }
        }
        private bool isCanExecuteGetOwnCompanyStaff()
        { return !string.IsNullOrEmpty(tElectricStorage.staff_cd); }

        /// <summary>
        /// メール本文保存表示
        /// </summary>
        public Livet.Commands.ViewModelCommand SaveTextCommand
        {
            get
            {
                if (_SaveTextCommand == null)
                    _SaveTextCommand = new Livet.Commands.ViewModelCommand(SaveText);
                return _SaveTextCommand;
            }
        }
        public void SaveText()
        {
            //値を設定ファイルに格納
            SettingManager.Config.UserInfo.mail_text = this.tElectricStorage.mail_body;
            // Only the body is kept in the settings; title and addresses are not stored, and
            // CallText reads back just this value.
            SettingManager.Save();
            ShowMessage.ShowInfoMessages(MessageInformation.I9999, new string[] { "本文を保存しました。" });
        }

        /// <summary>
        /// メール本文呼び出し表示
        /// </summary>
        public Livet.Commands.ViewModelCommand CallTextCommand
        {
            get
            {
                if (_CallTextCommand == null)
                    _CallTextCommand = new Livet.Commands.ViewModelCommand(CallText);
                return _CallTextCommand;
            }
        }
        public void CallText()
        {
            //確認メッセージの表示
            DialogResult result = ShowMessage.ShowQuestionMessages(MessageQuestion.Q9999, new string[] { "本文を呼び出します。\r\n現在入力中の本文は消去されます。" });
            // Any answer other than No replaces the current body with the saved text; that
            // assignment also makes the listener re-check the confirm command.
            if (result == DialogResult.No)
                return;

            this.tElectricStorage.mail_body = SettingManager.Config.UserInfo.mail_text;
        }

        /// <summary>
        /// 確認画面を開くコマンド用プロパティ 
        /// </summary>
        public Livet.Commands.ViewModelCommand Z_8OpenCommand
        {
            get
            {
                if (_Z_8OpenCommand == null)
                {
                    // Its CanExecute is IsCanExecuteOpenConfirmCheck, which the listener in
                    // SetListener asks to re-run when To or the body changes.
                    _Z_8OpenCommand = new ViewModelCommand(OpenConfirmWindow, IsCanExecuteOpenConfirmCheck);
                }
                return _Z_8OpenCommand;
            }
        }

        protected bool IsCanExecuteOpenConfirmCheck()
        {
            // Example: To "a@b" with an empty body gives false, and both non-empty gives true.
            // Only To and the body are required; CC, BCC and the title are not checked.
            bool result = false;
            if (!string.IsNullOrEmpty(tElectricStorage.to_mail_address) && !string.IsNullOrEmpty(tElectricStorage.mail_body))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 確認画面を開く
        /// </summary>
        public void OpenConfirmWindow()
        {
            // The confirm view model gets the edited model and this instance's list. It is
            // disposed once the modal transition returns.
            using (Z_8ViewModel viewModel = new Z_8ViewModel(tElectricStorage, _t_electric_storages_list))
            {
                // The transition is modal, so Z_8's ReturnModel is read only after that dialog has
                // closed.
                Messenger.Raise(new TransitionMessage(viewModel, "Z_8OpenCommand"));

                // Code 0 closes this dialog too and passes 0 on to its own caller; 9 and any other
                // code leave this dialog open for further edits.
                switch (viewModel.ReturnModel.ReturnCode)
                {
                    case 0:
                        this.ReturnModel.ReturnCode = 0;
                        // Close is sent after ReturnCode is set, so whoever opened this dialog
                        // sees 0.
                        this.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                        break;

                    case 9:
                        break;
                }
            }
        }

        public void GetSupplier(SendTypes parameter)
        {
            try
            {
                // Only a null code returns early; an empty code passes this check, though the
                // command's CanExecute already blocks it.
                if (this.tElectricStorage.supplier_cd == null)
                    return;
                // A null supplier_id makes this cast throw; the catch logs it and the address
                // fields stay unchanged.
                int id = (int)this.tElectricStorage.supplier_id;
                // Blocks this thread for up to 20 seconds on the service call and may return null.
                string txtMail = GetSupplierEmail(id);
                // An empty field takes the address as is; otherwise it is joined with a comma, so
                // To "a@x" plus "b@y" becomes "a@x,b@y". A SendTypes value other than to, cc and
                // bcc changes nothing.
                switch (parameter)
                {
                    case SendTypes.to:
                        if (string.IsNullOrEmpty(this.tElectricStorage.to_mail_address))
                            this.tElectricStorage.to_mail_address = txtMail;
                        else
                            this.tElectricStorage.to_mail_address += "," + txtMail;
                        break;
                    case SendTypes.cc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.cc_mail_address))
                            this.tElectricStorage.cc_mail_address = txtMail;
                        else
                            this.tElectricStorage.cc_mail_address += "," + txtMail;
                        break;
                    case SendTypes.bcc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.bcc_mail_address))
                            this.tElectricStorage.bcc_mail_address = txtMail;
                        else
                            this.tElectricStorage.bcc_mail_address += "," + txtMail;
                        break;
                }
            }
            catch (Exception er)
            {
                // Failures are only logged; the user sees no message from this method.
                Logger.Error(er.StackTrace + ":" + er.Message);
            }
            finally
            {
                // IsBusy is cleared on every path, including the early return above.
                this.IsBusy = false;
            }
        }

        public void GetSupplierStaff(SendTypes parameter)
        {
            try
            {
                // Same flow as GetSupplier, keyed on the supplier staff code and id.
                if (this.tElectricStorage.m_supplier_staff_cd == null)
                    return;
                // A null m_supplier_staff_id throws at this cast and ends in the log.
                int id = (int)this.tElectricStorage.m_supplier_staff_id;
                string txtMail = GetSupplierStaffEmail(id);
                switch (parameter)
                {
                    case SendTypes.to:
                        if (string.IsNullOrEmpty(this.tElectricStorage.to_mail_address))
                            this.tElectricStorage.to_mail_address = txtMail;
                        else
                            this.tElectricStorage.to_mail_address += "," + txtMail;
                        break;
                    case SendTypes.cc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.cc_mail_address))
                            this.tElectricStorage.cc_mail_address = txtMail;
                        else
                            this.tElectricStorage.cc_mail_address += "," + txtMail;
                        break;
                    case SendTypes.bcc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.bcc_mail_address))
                            this.tElectricStorage.bcc_mail_address = txtMail;
                        else
                            this.tElectricStorage.bcc_mail_address += "," + txtMail;
                        break;
                }
            }
            catch (Exception er)
            {
                Logger.Error(er.StackTrace + ":" + er.Message);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        public void GetOwnCampany(SendTypes parameter)
        {
            try
            {
                // Takes no key from the model, so it runs even when no supplier or staff is
                // chosen.
                string txtMail = GetOwnCompanyEmail();
                // Same comma joining as the supplier lookups.
                switch (parameter)
                {
                    case SendTypes.to:
                        if (string.IsNullOrEmpty(this.tElectricStorage.to_mail_address))
                            this.tElectricStorage.to_mail_address = txtMail;
                        else
                            this.tElectricStorage.to_mail_address += "," + txtMail;
                        break;
                    case SendTypes.cc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.cc_mail_address))
                            this.tElectricStorage.cc_mail_address = txtMail;
                        else
                            this.tElectricStorage.cc_mail_address += "," + txtMail;
                        break;
                    case SendTypes.bcc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.bcc_mail_address))
                            this.tElectricStorage.bcc_mail_address = txtMail;
                        else
                            this.tElectricStorage.bcc_mail_address += "," + txtMail;
                        break;
                }
            }
            catch (Exception er)
            {
                Logger.Error(er.StackTrace + ":" + er.Message);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        public void GetDepartmentStaff(SendTypes parameter)
        {
            try
            {
                // The guard checks staff_cd while the lookup uses staff_id; a null staff_id throws
                // at the cast and is logged.
                if (this.tElectricStorage.staff_cd == null)
                    return;
                int id = (int)this.tElectricStorage.staff_id;
                // Two service calls run one after the other, staff to department id and then
                // department to email, each waited on for up to 20 seconds.
                string txtMail = GetOwnCompanyStaffDepartmentEmail(id);
                switch (parameter)
                {
                    case SendTypes.to:
                        if (string.IsNullOrEmpty(this.tElectricStorage.to_mail_address))
                            this.tElectricStorage.to_mail_address = txtMail;
                        else
                            this.tElectricStorage.to_mail_address += "," + txtMail;
                        break;
                    case SendTypes.cc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.cc_mail_address))
                            this.tElectricStorage.cc_mail_address = txtMail;
                        else
                            this.tElectricStorage.cc_mail_address += "," + txtMail;
                        break;
                    case SendTypes.bcc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.bcc_mail_address))
                            this.tElectricStorage.bcc_mail_address = txtMail;
                        else
                            this.tElectricStorage.bcc_mail_address += "," + txtMail;
                        break;
                }
            }
            catch (Exception er)
            {
                Logger.Error(er.StackTrace + ":" + er.Message);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        public void GetOwnCompanyStaff(SendTypes parameter)
        {
            try
            {
                // Here the guard is on staff_id itself, so the cast below never meets a null.
                if (this.tElectricStorage.staff_id == null)
                    return;
                int id = (int)this.tElectricStorage.staff_id;
                string txtMail = GetOwnCompanyStaffEmail(id);
                switch (parameter)
                {
                    case SendTypes.to:
                        if (string.IsNullOrEmpty(this.tElectricStorage.to_mail_address))
                            this.tElectricStorage.to_mail_address = txtMail;
                        else
                            this.tElectricStorage.to_mail_address += "," + txtMail;
                        break;
                    case SendTypes.cc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.cc_mail_address))
                            this.tElectricStorage.cc_mail_address = txtMail;
                        else
                            this.tElectricStorage.cc_mail_address += "," + txtMail;
                        break;
                    case SendTypes.bcc:
                        if (string.IsNullOrEmpty(this.tElectricStorage.bcc_mail_address))
                            this.tElectricStorage.bcc_mail_address = txtMail;
                        else
                            this.tElectricStorage.bcc_mail_address += "," + txtMail;
                        break;
                }
            }
            catch (Exception er)
            {
                Logger.Error(er.StackTrace + ":" + er.Message);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        public static string GetSupplierEmail(int supplierId)
        {
            // Stays null when the call times out, returns no body, or returns an empty JSON array.
            string supplierEmail = null;

            SupplierServices sp = new SupplierServices();
            ApiResultModel result = new ApiResultModel();

            // The service call runs on a pool thread so WaitAll can block this one with a
            // 20-second limit; an exception thrown inside the task within that time comes back out
            // of WaitAll as an AggregateException to the caller's catch.
            Task task = Task.Run(async () =>
            {
                result = await sp.GetSuppliersByIdAsync(supplierId);

                // The body is read as one supplier object and "[]" means no match. Example: a body
                // whose email is "s@x" yields "s@x"; a body without email yields null.
                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    m_suppliers obj = JsonConvert.DeserializeObject<m_suppliers>(result.ResponseBody);
                    supplierEmail = obj?.email;
                }

                return;
            });

            // On timeout the method returns whatever supplierEmail holds at that moment while the
            // task keeps running.
            Task.WaitAll(new Task[] { task }, 20000);

            return supplierEmail;
        }

        public static string GetSupplierStaffEmail(int supplierId)
        {
            string supplierStaffEmail = null;

            SupplierStaffsServices sp = new SupplierStaffsServices();
            ApiResultModel result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                // Same pattern as GetSupplierEmail, reading email from an m_supplier_staffs
                // object; the parameter is passed on as the supplier staff id.
                result = await sp.GetSupplierStaffsByIdAsync(supplierId);

                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    m_supplier_staffs obj = JsonConvert.DeserializeObject<m_supplier_staffs>(result.ResponseBody);
                    supplierStaffEmail = obj?.email;
                }

                return;
            });

            Task.WaitAll(new Task[] { task }, 20000);

            return supplierStaffEmail;
        }

        /// <summary>
        /// 当社メールアドレスを取得
        /// </summary>
        public static string GetOwnCompanyEmail()
        {
            string owncompanystaffs = null;

            OwnCompanyServices own = new OwnCompanyServices();
            ApiResultModel result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                // This call takes no id, and its body is read as a single m_own_companies object
                // whose email is returned.
                result = await own.GetOwnCompanyDetailAllAsync();

                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    m_own_companies obj = JsonConvert.DeserializeObject<m_own_companies>(result.ResponseBody);
                    owncompanystaffs = obj?.email;
                }

                return;
            });

            Task.WaitAll(new Task[] { task }, 20000);

            return owncompanystaffs;
        }

        /// <summary>
        /// 当社要員メールアドレスを取得
        /// </summary>
        public static string GetOwnCompanyStaffDepartmentEmail(int targetid)
        {
            string ownstaffDepartmentEmail = null;

            // The department id comes from a separate staff lookup that blocks for up to 20
            // seconds on its own before this call starts.
            int? departmentid = GetOwnCompanyStaffDepartment(targetid);

            DepartmentServices sp = new DepartmentServices();
            ApiResultModel result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                // If no department id was found, Value throws inside the task, and WaitAll passes
                // that exception on to the caller.
                result = await sp.GetDepartmentsByIdAsync(departmentid.Value);

                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    // The department response is read through the m_own_company_staffs type, and
                    // only its email field is used.
                    m_own_company_staffs obj = JsonConvert.DeserializeObject<m_own_company_staffs>(result.ResponseBody);
                    ownstaffDepartmentEmail = obj?.email;
                }

                return;
            });

            Task.WaitAll(new Task[] { task }, 20000);

            return ownstaffDepartmentEmail;
        }

        public static int? GetOwnCompanyStaffDepartment(int staffid)
        {
            int? ownCompanyStaffDepartment = null;

            OwnCompanyStaffServices sp = new OwnCompanyStaffServices();
            ApiResultModel result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                result = await sp.GetOwnCompanyStaffsByIdAsync(staffid);

                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    m_own_company_staffs obj = JsonConvert.DeserializeObject<m_own_company_staffs>(result.ResponseBody);
                    // Returns the staff member's m_department_id, or null when the staff is not
                    // found or the call times out.
                    ownCompanyStaffDepartment = obj?.m_department_id;
                }

                return;
            });

            Task.WaitAll(new Task[] { task }, 20000);

            return ownCompanyStaffDepartment;
        }

        public static string GetOwnCompanyStaffEmail(int staffid)
        {
            string ownCompanyStaffEmail = null;

            OwnCompanyStaffServices sp = new OwnCompanyStaffServices();
            ApiResultModel result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                // Same staff lookup as GetOwnCompanyStaffDepartment, reading email instead of the
                // department id.
                result = await sp.GetOwnCompanyStaffsByIdAsync(staffid);

                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    m_own_company_staffs obj = JsonConvert.DeserializeObject<m_own_company_staffs>(result.ResponseBody);
                    ownCompanyStaffEmail = obj?.email;
                }

                return;
            });

            Task.WaitAll(new Task[] { task }, 20000);

            return ownCompanyStaffEmail;
        }

        /// <summary>
        /// 手動メールアドレスのシステム設定滞設定画面を開く
        /// </summary>
        public void Z_8_1Open(SendTypes param)
        {
            // The log entry is written before the picker opens, so it is recorded even when
            // opening fails.
            AddOperationLog("M_3",
                            "Mail",
                            this.FormTitle + "Mail Z_8_1Open");

            try
            {
                // Z_8_1 gets the model and the IsVisibilityStandard flag; its choice is read back
                // from SupStaff, OwnStaff, Department and their email properties after the modal
                // transition returns.
                using (Z_8_1ViewModel viewModel = new Z_8_1ViewModel(this.tElectricStorage, this.IsVisibilityStandard))
                {
                    this.Messenger.Raise(new TransitionMessage(viewModel, "Z_8_1OpenCommand"));

                    // param picks the target field. SupStaff is checked first, then OwnStaff, then
                    // Department, so only one address is added even when several flags are set;
                    // with none set, nothing changes.
                    switch (param)
                    {
                        case SendTypes.to:
                            if (viewModel.SupStaff)
                            {
                                // Joining avoids a double comma: "a@x," and "a@x" both become
                                // "a@x,b@y" when "b@y" is added, and an empty field takes the
                                // address alone.
                                if (string.IsNullOrEmpty(this.tElectricStorage.to_mail_address))
                                    this.tElectricStorage.to_mail_address = viewModel.SupplierStaffsEmail;
                                else if (this.tElectricStorage.to_mail_address.EndsWith(","))
                                    this.tElectricStorage.to_mail_address += viewModel.SupplierStaffsEmail;
                                else
                                    this.tElectricStorage.to_mail_address += "," + viewModel.SupplierStaffsEmail;
                            }
                            else if (viewModel.OwnStaff)
                            {
                                if (string.IsNullOrEmpty(this.tElectricStorage.to_mail_address))
                                    this.tElectricStorage.to_mail_address = viewModel.OwnCompanyStaffsEmail;
                                else if (this.tElectricStorage.to_mail_address.EndsWith(","))
                                    this.tElectricStorage.to_mail_address += viewModel.OwnCompanyStaffsEmail;
                                else
                                    this.tElectricStorage.to_mail_address += "," + viewModel.OwnCompanyStaffsEmail;
                            }
                            else if (viewModel.Department)
                            {
                                if (string.IsNullOrEmpty(this.tElectricStorage.to_mail_address))
                                    this.tElectricStorage.to_mail_address = viewModel.OwnCompanyStaffDepartmentEmail;
                                else if (this.tElectricStorage.to_mail_address.EndsWith(","))
                                    this.tElectricStorage.to_mail_address += viewModel.OwnCompanyStaffDepartmentEmail;
                                else
                                    this.tElectricStorage.to_mail_address += "," + viewModel.OwnCompanyStaffDepartmentEmail;
                            }
                            break;
                        case SendTypes.cc:
                            // CC follows the same order and joining rules as To.
                            if (viewModel.SupStaff)
                            {
                                if (string.IsNullOrEmpty(this.tElectricStorage.cc_mail_address))
                                    this.tElectricStorage.cc_mail_address = viewModel.SupplierStaffsEmail;
                                else if (this.tElectricStorage.cc_mail_address.EndsWith(","))
                                    this.tElectricStorage.cc_mail_address += viewModel.SupplierStaffsEmail;
                                else
                                    this.tElectricStorage.cc_mail_address += "," + viewModel.SupplierStaffsEmail;
                            }
                            else if (viewModel.OwnStaff)
                            {
                                if (string.IsNullOrEmpty(this.tElectricStorage.cc_mail_address))
                                    this.tElectricStorage.cc_mail_address = viewModel.OwnCompanyStaffsEmail;
                                else if (this.tElectricStorage.cc_mail_address.EndsWith(","))
                                    this.tElectricStorage.cc_mail_address += viewModel.OwnCompanyStaffsEmail;
                                else
                                    this.tElectricStorage.cc_mail_address += "," + viewModel.OwnCompanyStaffsEmail;
                            }
                            else if (viewModel.Department)
                            {
                                if (string.IsNullOrEmpty(this.tElectricStorage.cc_mail_address))
                                    this.tElectricStorage.cc_mail_address = viewModel.OwnCompanyStaffDepartmentEmail;
                                else if (this.tElectricStorage.cc_mail_address.EndsWith(","))
                                    this.tElectricStorage.cc_mail_address += viewModel.OwnCompanyStaffDepartmentEmail;
                                else
                                    this.tElectricStorage.cc_mail_address += "," + viewModel.OwnCompanyStaffDepartmentEmail;
                            }
                            break;
                        case SendTypes.bcc:
                            // BCC follows the same order and joining rules as To.
                            if (viewModel.SupStaff)
                            {
                                if (string.IsNullOrEmpty(this.tElectricStorage.bcc_mail_address))
                                    this.tElectricStorage.bcc_mail_address = viewModel.SupplierStaffsEmail;
                                else if (this.tElectricStorage.bcc_mail_address.EndsWith(","))
                                    this.tElectricStorage.bcc_mail_address += viewModel.SupplierStaffsEmail;
                                else
                                    this.tElectricStorage.bcc_mail_address += "," + viewModel.SupplierStaffsEmail;
                            }
                            else if (viewModel.OwnStaff)
                            {
                                if (string.IsNullOrEmpty(this.tElectricStorage.bcc_mail_address))
                                    this.tElectricStorage.bcc_mail_address = viewModel.OwnCompanyStaffsEmail;
                                else if (this.tElectricStorage.bcc_mail_address.EndsWith(","))
                                    this.tElectricStorage.bcc_mail_address += viewModel.OwnCompanyStaffsEmail;
                                else
                                    this.tElectricStorage.bcc_mail_address += "," + viewModel.OwnCompanyStaffsEmail;
                            }
                            else if (viewModel.Department)
                            {
                                if (string.IsNullOrEmpty(this.tElectricStorage.bcc_mail_address))
                                    this.tElectricStorage.bcc_mail_address = viewModel.OwnCompanyStaffDepartmentEmail;
                                else if (this.tElectricStorage.bcc_mail_address.EndsWith(","))
                                    this.tElectricStorage.bcc_mail_address += viewModel.OwnCompanyStaffDepartmentEmail;
                                else
                                    this.tElectricStorage.bcc_mail_address += "," + viewModel.OwnCompanyStaffDepartmentEmail;
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while opening or reading the picker shows the generic E0070 error
                // and is not logged.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                return;
            }
        }
        public t_electric_storages tElectricStorage
        {
            get { return _tElectricStorage; }
            set
            {
                // Assigning the same instance is ignored; a new instance raises a change
                // notification for the whole model.
                if (_tElectricStorage == value) return;
                _tElectricStorage = value;
                this.RaisePropertyChanged("tElectricStorage");
            }
        }
        public bool IsVisibilityStandard
        {
            get { return _isVisibilityStandard; }
            set
            {
                // Notifies only on an actual change.
                if (_isVisibilityStandard != value)
                {
                    _isVisibilityStandard = value;
                    this.RaisePropertyChanged("IsVisibilityStandard");
                }
            }
        }

        #region "作成したメール再送"

        private Livet.Commands.ListenerCommand<ReturnType> _M_3OpenCommand;

        public Livet.Commands.ListenerCommand<ReturnType> M_3OpenCommand
        {
            get
            {
                // Runs OpenElectronic with a ReturnType argument, gated by isValidityControl.
                if (_M_3OpenCommand == null)
                    _M_3OpenCommand = new Livet.Commands.ListenerCommand<ReturnType>(OpenElectronic, isValidityControl);
                return _M_3OpenCommand;
            }
        }

        public void OpenElectronic(ReturnType returnType)
        {
            // Nothing runs while IsBusy is true, so a trigger during other work does nothing.
            if (IsBusy == false)
            {
                var errMsgList = new List<string>();
                // 見積書下書きとの区別が分かるようダウンロードアドレスを消去する
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E9999, new string[] { "再送信のためダウンロードアドレスは消去しました。" }));

                // The notice is shown synchronously on the current thread's dispatcher, so the
                // user dismisses it before any API call starts.
                Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Information);
                });

                try
                {
                    // ----------------------------------------------
                    // 電子保存情報を名称等に変更
                    // ----------------------------------------------
                    System.Collections.Generic.List<t_electric_storages> t_electric_storages_list = new System.Collections.Generic.List<t_electric_storages>();

                    // Only resend mode, with IsVisibilityStandard false, posts a new record;
                    // standard mode goes straight to the nested dialog with the current model.
                    if (this.IsVisibilityStandard == false)
                    {
                        // The typed values are saved first because
                        // CallNewEntryElectricStorageApiAsync clears the output user fields on the
                        // model and, for mail output, replaces tElectricStorage with the record
                        // the server returns.
                        string output_user_name = this.tElectricStorage.output_user_name;
                        string to_mail_address = this.tElectricStorage.to_mail_address;
                        string cc_mail_address = this.tElectricStorage.cc_mail_address;
                        string bcc_mail_address = this.tElectricStorage.bcc_mail_address;
                        string mail_title = this.tElectricStorage.mail_title;
                        string mail_body = this.tElectricStorage.mail_body;

                        // 電子保存情報登録API呼出
                        // ----------------------------------------------
                        Task<bool> task = Task.Run(async () =>
                        {
                            // Runs on a pool thread while this thread waits; error messages from
                            // it are queued to CurrentDispatcher with BeginInvoke and appear once
                            // this thread is free again.
                            return await CallNewEntryElectricStorageApiAsync();
                        });

                        // 最大20秒待つ。
                        Task.WaitAll(new Task[] { task }, 20000);

                        // ----------------------------------------------
                        // 入力した情報に復元
                        this.tElectricStorage.output_user_name = output_user_name;
                        // Restored onto whichever object tElectricStorage now holds, so a record
                        // taken from the server response still carries the user's addresses, title
                        // and body.
                        this.tElectricStorage.to_mail_address = to_mail_address;
                        this.tElectricStorage.cc_mail_address = cc_mail_address;
                        this.tElectricStorage.bcc_mail_address = bcc_mail_address;
                        this.tElectricStorage.mail_title = mail_title;
                        this.tElectricStorage.mail_body = mail_body;

                        // A call still running after 20 seconds counts as a failure; the finally
                        // block still closes this dialog.
                        if (!task.IsCompleted)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                            return;
                        }
                        // False means the API method has already queued its own error message, so
                        // none is added here.
                        if (!task.Result)
                            return;
                    }

                    // The list holds only the current model. The nested dialog is built with
                    // blnParam_pdf true, so it opens in standard mode and does not post again.
                    t_electric_storages_list.Add(this.tElectricStorage);
                    // ----------------------------------------------

                    // 初期化
                    IsBusy = false;

                    // ----------------------------------------------
                    // 作成したメール
                    using (M_3ViewModel viewModel = new M_3ViewModel(t_electric_storages_list, true))
                    {
                        // TransitionMessageを投げる
                        Messenger.Raise(new TransitionMessage(viewModel, "M_3OpenCommand"));
                    }
                }
                catch (Exception err)
                {
                    // Failures are both logged and shown as E0070.
                    Logger.Error(err.StackTrace + ":" + err.Message);
                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                    return;
                }
                finally
                {
                    // Runs on every path through the try block, including the early returns, so
                    // this dialog closes with ReturnType.Close whether the resend worked or not.
                    base.DialogClose(ReturnType.Close);
                }
            }
        }

        /// <summary>
        /// 電子保存情報登録API呼出
        /// </summary>
        public async Task<bool> CallNewEntryElectricStorageApiAsync()
        {
            // Both values are read before the model is reset below; copyId keeps the original
            // record id, which later fetches the stored file.
            int? outputMethod = this.tElectricStorage.output_method;
            int? copyId = this.tElectricStorage.id;

            // ----------------------
            // API呼出体作成
            // ----------------------
            t_electric_storages model = new t_electric_storages();
            // The new instance is dropped: model now refers to tElectricStorage itself, so the
            // resets below change the edited model, which is why OpenElectronic saves and restores
            // the mail fields around this call.
            model = tElectricStorage;
            model.is_ScanSave = true;
            // id and the output date, delete date and output user fields are sent empty; the
            // original id survives only in copyId.
            model.id = null;
            model.output_date = null;
            model.delete_date = null;
            model.output_user_id = null;
            model.output_user_name = null;
            model.output_user_mail = null;

            // ----------------------
            // API呼出
            // ----------------------
            ApiResultModel result = await Task<ApiResultModel>.Run(async () =>
            {
                ElectricStorageService viewService = new ElectricStorageService();
                return await viewService.PostElectricStorageAsync(model);
            });

            // ----------------------
            // エラー時
            // ----------------------
            // 500エラー時
            if (result.StatusCode >= 500)
            {
                // Checked from 500 up first, so a 5xx response never reaches the 4xx branch.
                // Messages are queued with BeginInvoke because, when called from OpenElectronic,
                // this method runs on a worker thread.
                List<string> errMsgList = new List<string>();
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "電子保存" }));
                errMsgList.Add(result.ErrorMessage);
                base.CurrentDispatcher.BeginInvoke(new Action(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); }));
                return false;
            }

            // 400エラー時
            if (result.StatusCode >= 400)
            {
                List<string> errMsgList = new List<string>();
                // Example: a 404 response puts "404" into the E0033 text, followed by the API's
                // own message or, when that is empty, the E0070 text.
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                // APIのエラーメッセージが存在する場合
                // エラーメッセージを追加する
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    errMsgList.Add(result.ErrorMessage);
                }
                else
                {
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                }
                base.CurrentDispatcher.BeginInvoke(new Action(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); }));
                return false;
            }

            // ----------------------
            // 帳票出力
            // ----------------------
            // メールの場合
            if (outputMethod == 3)
            {
                // Only output_method 3 parses the response and fetches the attachment; any other
                // method returns true right after the status checks.
                try
                {
                    string responseBody = result.ResponseBody;
                    // A body of "{}" is skipped; any other body is cast to a JSON array, and a
                    // non-array body makes that cast throw, which the catch logs while the method
                    // still returns true.
                    if (!"{}".Equals(responseBody))
                    {
                        JArray json = (JArray)JsonConvert.DeserializeObject(responseBody);
                        if (json != null)
                        {
                            foreach (JToken j in json)
                            {
                                // String fields are copied directly; a key missing from the
                                // element gives null.
                                t_electric_storages obj = new t_electric_storages
                                {
                                    s3_path = (String)j["s3_path"],
                                    s3_file = (String)j["s3_file"],
                                    document_type = (String)j["document_type"],
                                    document_type_name = (String)j["document_type_name"],
                                    document_no = (String)j["document_no"],
                                    document_name = (String)j["document_name"],
                                    mail_title = (String)j["mail_title"],
                                    mail_body = (String)j["mail_body"],
                                    to_mail_address = (String)j["to_mail_address"],
                                    cc_mail_address = (String)j["cc_mail_address"],
                                    bcc_mail_address = (String)j["bcc_mail_address"],
                                };

                                int tempId;
                                // Each numeric field is set only when its token reads as an
                                // integer string, and the matching code and name are copied only
                                // together with their id. Example: "supplier_id": 7 reads as "7",
                                // so supplier_id, supplier_cd and supplier_name are set; a null
                                // supplier_id leaves all three null.
                                if (Int32.TryParse((String)j["id"], out tempId))
                                {
                                    obj.id = (int)j["id"];
                                }
                                if (Int32.TryParse((String)j["document_id"], out tempId))
                                {
                                    obj.document_id = (int)j["document_id"];
                                }
                                if (Int32.TryParse((String)j["output_user_id"], out tempId))
                                {
                                    obj.output_user_id = (int)j["output_user_id"];
                                    obj.output_user_name = (String)j["output_user_name"];
                                    obj.output_user_mail = (String)j["output_user_mail"];
                                }
                                if (Int32.TryParse((String)j["supplier_id"], out tempId))
                                {
                                    obj.supplier_id = (int)j["supplier_id"];
                                    obj.supplier_cd = (String)j["supplier_cd"];
                                    obj.supplier_name = (String)j["supplier_name"];
                                }
                                if (Int32.TryParse((String)j["staff_id"], out tempId))
                                {
                                    obj.staff_id = (int)j["staff_id"];
                                    obj.staff_cd = (String)j["staff_cd"];
                                    obj.staff_name = (String)j["staff_name"];
                                }
                                if (Int32.TryParse((String)j["m_supplier_staff_id"], out tempId))
                                {
                                    obj.m_supplier_staff_id = (int)j["m_supplier_staff_id"];
                                    obj.m_supplier_staff_cd = (String)j["m_supplier_staff_cd"];
                                    obj.m_supplier_staff_name = (String)j["m_supplier_staff_name"];
                                }
                                DateTime tempDt;
                                // document_date is set only when its text parses as a date.
                                if (DateTime.TryParse((String)j["document_date"], out tempDt))
                                {
                                    obj.document_date = (DateTime)j["document_date"];
                                }

                                // Each element replaces tElectricStorage, so with several elements
                                // the last one wins.
                                tElectricStorage = obj;
                            }
                        }
                    }

                    // 保存しているファイルパスの取得
                    string _tempFileName = Path.GetTempFileName();
                    // GetTempFileName creates an empty file, which is filled with the stored file
                    // of the original record found by copyId; only on success is its path put on
                    // the current model, and on failure the empty file stays and
                    // s3_attachment_file is not set.
                    if (this.GetElectricStorage(copyId, _tempFileName))
                    {
                        tElectricStorage.s3_attachment_file = _tempFileName;
                    }
                }
                catch (Exception err)
                {
                    // Parse and download errors are only logged; the post already succeeded, so
                    // the method still returns true.
                    Logger.Error(err.StackTrace + ":" + err.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// 電子保存取得API呼出
        /// </summary>
        private bool GetElectricStorage(int? id, string _tempFileName)
        {
            // Returns true only when the record comes back with a non-null s3_path_base64 that
            // decodes and is written to _tempFileName.
            ElectricStorageService sp = new ElectricStorageService();
            ApiResultModel result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                // IsBusy is set from the worker task and cleared again on every exit below.
                this.IsBusy = true;
                result = await sp.GetElectricStorageByIdAsync(id, false);
            });

            // If the wait times out, result is still the empty ApiResultModel created above, and
            // the checks below run on it.
            Task.WaitAll(new Task[] { task }, 20000);

            // Any status of 400 or above means no file.
            if (result.StatusCode >= 400)
            {
                this.IsBusy = false;
                return false;
            }

            string jsonString = result.ResponseBody;
            if (jsonString == null)
            {
                this.IsBusy = false;
                return false;
            }

            // An empty JSON array means no record; otherwise the body is read as a single record.
            if ("[]".Equals(jsonString))
            {
                this.IsBusy = false;
                return false;
            }
            t_electric_storages model = JsonConvert.DeserializeObject<t_electric_storages>(jsonString);

            try
            {
                if (model.s3_path_base64 != null)
                {
                    // FileMode.Create truncates the temp file, so the decoded bytes replace its
                    // contents; the stream is closed before returning true.
                    byte[] buffer = Convert.FromBase64String(model.s3_path_base64);
                    using (FileStream fs = new FileStream(_tempFileName, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(buffer, 0, buffer.Length);
                    }
                    this.IsBusy = false;
                    return true;
                }
            }
            catch (Exception er)
            {
                // A bad base64 string or a write error is logged at debug level and the method
                // returns false.
                Logger.Debug(er.Message);
            }
            finally
            {
                this.IsBusy = false;
            }

            return false;
        }

        #endregion
    }
}

/*
 * Backs a dialog that creates, edits and deletes one customer search pattern. A pattern is a
 * header (search name, description, own-company staff) plus ordered condition rows, each holding a
 * conjunction, parentheses, an item code, a comparison method and up to two comparison values. The
 * id constructor calls Initialize, which starts a chain of background tasks. For a new pattern the
 * chain fills the combo sources and loads staff. For an existing one it loads every name master,
 * then the combo sources and prefectures, then the pattern itself, whose rows are turned into
 * picker selections and display names. Property listeners on the header and rows re-query Save's
 * CanExecute, and Save and Delete send the pattern to a service and close the dialog on success.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using Livet.Commands;
using System;
using System.Collections.Generic;
using Prism.Commands;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Drawing.Imaging;
using NLog;
using Livet.EventListeners;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Dialog view model. IsBusy gates the body of every command that checks it and is cleared at
    /// the end of each load or save chain. CurrentDispatcher carries message boxes from background
    /// continuations back to the UI thread.
    /// </summary>
    public class V_2_2ViewModel : Infrastructures.DialogViewModelBase
    {
        #region member

        /// <summary>
        /// Result object for the dialog; the id constructor presets its ReturnCode to Cancel.
        /// </summary>
        private Models.Common.CommonPageDataCollection _returnModel = new Models.Common.CommonPageDataCollection();

        Models.Conditions.m_suppliersCondition _condition = new Models.Conditions.m_suppliersCondition();

        /// <summary>
        /// The pattern being edited: header fields plus t_customer_condition_details. Most code
        /// reads and changes this field directly. Replacements that the view must notice go through
        /// CustomerConditionList so PropertyChanged fires.
        /// </summary>
        private t_customer_condition_bases _customerConditionList = new Models.t_customer_condition_bases();

        /// <summary>
        /// Last non-null grid record. Its DataItemIndex chooses SelectedCodition, the row that
        /// _deleteRow removes.
        /// </summary>
        private object _currentRow;

        /// <summary>
        /// Detail row that _deleteRow removes. It starts as a fresh instance that is in no list, so
        /// deleting before any row is chosen makes List.Remove find nothing.
        /// </summary>
        private t_customer_condition_details _selectedCodition = new t_customer_condition_details();

        /// <summary>
        /// Item combo source held as object. GetComboBoxSource fills it from
        /// EnumHelper.ToCollection and casts it to Dictionary&lt;string, string&gt; to drop one
        /// entry.
        /// </summary>
        private object _dispItemList;

        /// <summary>
        /// Combo sources for taxation unit and for the conjunction and parenthesis columns. Each is
        /// assigned once in GetComboBoxSource.
        /// </summary>
        private object _taxationUnitList;

        private object _conjunctionList;

        private object _previousParenthesisList;

        private object _afterParenthesisList;

        /// <summary>
        /// Backing field for IsDeleteButtonVisible, which Initialize sets from the pattern id.
        /// </summary>
        private bool _isDeleteButtonVisible;

        /// <summary>
        /// Used as the window name in AddOperationLog and as the prefix of the CurrentProperties
        /// key that LoadedCommand reads.
        /// </summary>
        private const string MyWindowName = "V_2_2";

        /// <summary>
        /// Filled asynchronously by GetComboBoxSource through PrefecturesList.
        /// SetCustomerConditions looks up a stored prefecture id in it.
        /// </summary>
        private List<m_prefectures> _prefectureList = new List<m_prefectures>();

        /// <summary>
        /// Name masters used to turn a stored comparing_value_1 id into the text shown in
        /// comparing_value_1_name. GetNameMasterInfo fills them only on the existing-pattern path;
        /// on the new-pattern path they stay empty lists.
        /// </summary>
        private List<m_client_names> _clientNames = new List<m_client_names>();
        private List<m_system_names> _systemNames = new List<m_system_names>();
        private List<m_category_names> _categoryNames = new List<m_category_names>();
        /// <summary>
        /// Own-company staff master. Both GetNameMasterInfo and GetNameMasterInfoNew fill it, and
        /// it resolves the header staff id to a code and name as well as the staff item rows.
        /// </summary>
        private List<m_own_company_staffs> _staffsList = new List<m_own_company_staffs>();

        /// <summary>
        /// Supplier, supplier staff, department, property, product and variety masters.
        /// GetNameMasterInfo fills them for the id lookups in SetCustomerConditions.
        /// </summary>
        private List<m_suppliers> _suppliers = new List<m_suppliers>();
        private List<m_supplier_staffs> _supplierstaffs = new List<m_supplier_staffs>();
        private List<m_departments> _department = new List<m_departments>();
        private List<m_properties> _properties = new List<m_properties>();
        private List<m_postal_codes> _postalcodes = new List<m_postal_codes>();
        private List<m_products> _products = new List<m_products>();
        private List<m_varieties> _varieties = new List<m_varieties>();

        /// <summary>
        /// Created lazily by SaveCommand. Many handlers call _saveCommand.RaiseCanExecuteChanged
        /// directly, so SaveCommand must have been read (for example by a view binding) before any
        /// listener or load continuation fires.
        /// </summary>
        private ViewModelCommand _saveCommand;


        /// <summary>
        /// Created lazily by DeleteCommand.
        /// </summary>
        private ViewModelCommand _deleteCommand;

        /// <summary>
        /// Replaced by a new DelegateCommand on every read of ExistsConditionCommand, so this field
        /// only holds the instance handed out last.
        /// </summary>
        private DelegateCommand<object> _existsConditionCommand;

        private ViewModelCommand _loadedCommand;


        private ViewModelCommand _dialogCloseCommand;


        /// <summary>
        /// RelayCommand created on the first read of UnderInsertCommand. Its parameter is the grid
        /// that _underInsert passes on to _cellActivating.
        /// </summary>
        private ICommand _underInsertCommand;


        /// <summary>
        /// Created on the first read of DeleteRowCommand; it takes no parameter and acts on
        /// SelectedCodition.
        /// </summary>
        private ViewModelCommand _deleteRowCommand;


        /// <summary>
        /// EnumHolder sources for the typed value pickers on a row. SetCustomerConditions picks an
        /// entry from each of them by casting its Value to int and comparing it with the parsed
        /// comparing_value_1.
        /// </summary>
        private IEnumerable<Helpers.EnumHolder<ProjectSlipEnum.Status>> _statusList;
        private IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.AmountRounding>> _amountRoundingList;
        private IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.AmountRoundDigits>> _amountRoundDigitsList;
        private IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.TaxRounding>> _taxRoundingList;
        private IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.TaxationUnit>> _taxRelatedTaxationUnitList;
        private IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.TaxKbn>> _taxKbnList;
        private IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.PaymentKbn>> _paymentKbnList;
        private IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.Type>> _typeList;
        private IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.UnitPriceDecisionKbn>> _unitPriceDecisionKbnList;
        private IEnumerable<Helpers.EnumHolder<ClosingEnum.ClosingDate>> _closingDateList;
        private IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.PaymentMonth>> _paymentMonthList;
        private IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.PaymentDate>> _paymentDateList;

        #endregion member

        #region enum

        /// <summary>
        /// One member whose display name is the opening parenthesis, and
        /// ToCollection&lt;Previousparenthesis&gt;(true) turns it into the combo source.
        /// SetCustomerConditions pairs a stored "(" with key "0", this member's value.
        /// </summary>
        public enum Previousparenthesis
        {
            [EnumDisplayNameAttribute("(")]

            PreviousParenthesis = 0,
        }

        /// <summary>
        /// One member shown as the closing parenthesis. SetCustomerConditions pairs a stored ")"
        /// with key "0", this member's value.
        /// </summary>
        public enum AfterParenthesis
        {
            [EnumDisplayNameAttribute(")")]
            AfterParenthesis = 0,

        }

        /// <summary>
        /// Conjunction combo values. SetCustomerConditions maps the stored text "And" to key "0"
        /// and "Or" to key "1", these values, and any other text to an empty pair.
        /// </summary>
        public enum Conjunction
        {
            And = 0,
            Or = 1,
        }

        #endregion enum

        #region constructor

        /// <summary>
        /// Does none of the setup of the id constructor: it does not capture the dispatcher, preset
        /// the return code or run Initialize.
        /// </summary>
        public V_2_2ViewModel()
        {

        }


        /// <summary>
        /// 画面初期化(新規作成、顧客検索パターンID不在の場合)
        /// </summary>
        public V_2_2ViewModel(int? id)
        {
            // Captured before Initialize starts any task. Every continuation below posts its
            // message boxes through this dispatcher, so it must hold the UI thread's dispatcher at
            // this point.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // A null id means a new pattern. Initialize branches on it, and a positive id makes
            // the delete button visible.
            _customerConditionList.id = id;

            // Preset so the result reports Cancel unless something later changes it.
            _returnModel.ReturnCode = (int)Infrastructures.ReturnCodeEnum.CommonReturnCode.Cancel;
            Initialize();
        }

        #endregion


        /// <summary>
        /// Sets IsBusy first, which makes the command bodies that check it do nothing until loading
        /// ends, then starts one of two chains. For a new pattern it fills the combo sources and,
        /// in parallel, loads only staff; GetNameMasterInfoNew clears IsBusy. For an existing
        /// pattern it loads all masters first, and GetComboBoxSource, the prefecture fetch and
        /// SearchCustomerCondition follow in that order, so the lookups in SetCustomerConditions
        /// find the masters. SearchCustomerCondition clears IsBusy. ExistsCondition calls this
        /// again after swapping in a found pattern, which then takes the existing-pattern path.
        /// </summary>
        public override void Initialize()
        {
            IsBusy = true;

            base.Initialize();

            // Lifted comparison: a null id compares false with > 0, so the button shows only for a
            // positive id. For example, id 12 gives true, and both null and 0 give false.
            IsDeleteButtonVisible = _customerConditionList.id > 0 && _customerConditionList.id != null;

            // Starts every load with an empty row list, so the grid, SetListener and
            // IsCanExecValidateCheck see a list and not null. On the existing-pattern path
            // SetCustomerConditions later replaces the whole base object.
            _customerConditionList.t_customer_condition_details = new List<t_customer_condition_details>();
            if (_customerConditionList.id == null)
            {
                // New pattern: only enum sources and prefectures are needed.
                // SearchCustomerCondition then just attaches listeners, because there is nothing
                // to fetch.
                GetComboBoxSource();
                GetNameMasterInfoNew();
            }
            else
            {
                // Existing pattern: its continuation calls GetComboBoxSource, which in turn loads
                // the pattern, so nothing else may be started here.
                GetNameMasterInfo();
            }
        }

        #region Command

        /// <summary>
        /// ロードした際のイベントが発火
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Runs when the view raises its loaded event. An entry under the key below in
                // PeldeRelWindow.CurrentProperties is read: when its ReturnCode is Commit and its
                // DataClass is set, the staff id, code and name are copied onto the header and the
                // key is removed, so each result is applied once.
                return _loadedCommand
                ?? (_loadedCommand = new ViewModelCommand(() =>
                {

                    // Ignored while IsBusy. An entry left during loading stays in
                    // CurrentProperties until a later invocation finds it.
                    if (!IsBusy)
                    {

                        // With MyWindowName "V_2_2" the key becomes "V_2_2|Y_1_2_2".
                        string key = string.Format("{0}|Y_1_2_2", MyWindowName);

                        if (PeldeRelWindow.CurrentProperties.Contains(key))
                        {

                            // Whatever is stored under this key must be a
                            // CommonPageDataCollection, or this cast throws.
                            Models.Common.CommonPageDataCollection retModel = (Models.Common.CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];

                            if (retModel != null)
                            {

                                var returnCode = retModel.ReturnCode;
                                var endFlag = retModel.ProcessingFlag;

                                if (returnCode != null)
                                {

                                    // Only Commit is applied. Any other code leaves the header
                                    // unchanged and the entry in place.
                                    if ((int)returnCode == (int)Infrastructures.ReturnCodeEnum.CommonReturnCode.Commit)
                                    {

                                        if (retModel.DataClass != null)
                                        {

                                            // 自社従業員モデル
                                            m_own_company_staffs ownCompanyStaffModel = (m_own_company_staffs)retModel.DataClass;

                                            // DataClass is cast to m_own_company_staffs above, so
                                            // an entry with another payload type throws there
                                            // before these assignments.
                                            CustomerConditionList.m_own_company_staff_id = ownCompanyStaffModel.id;
                                            CustomerConditionList.m_own_company_staff_cd = ownCompanyStaffModel.staff_cd;
                                            CustomerConditionList.m_own_company_staff_name = ownCompanyStaffModel.staff_name;
                                            // The fields are changed on the same instance, so the
                                            // CustomerConditionList setter would see no change;
                                            // the notification is raised by hand to refresh the
                                            // bindings.
                                            RaisePropertyChanged("CustomerConditionList");
                                            // The key is removed only after a successful copy, so
                                            // an entry with a Cancel or empty result stays in
                                            // CurrentProperties.
                                            PeldeRelWindow.CurrentProperties.Remove(key);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Hands out a new command on every read. The command parameter reaches ExistsCondition as
        /// sender, which later casts it to a WPF Control.
        /// </summary>
        public DelegateCommand<object> ExistsConditionCommand
        {
            get
            {
                _existsConditionCommand = new DelegateCommand<object>((sender) =>
                {
                    // While loading, the name check is skipped altogether, not deferred.
                    if (!IsBusy)
                    {
                        ExistsCondition(sender);
                    }
                });
                return _existsConditionCommand;
            }
        }

        /// <summary>
        /// 保存ボタン押下時のコマンド
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                // Execution checks for pending lookups and then saves. CanExecute is
                // IsCanExecValidateCheck, which runs again whenever a property listener or a load
                // continuation calls RaiseCanExecuteChanged.
                return _saveCommand
                ?? (_saveCommand = new ViewModelCommand(() =>
                {
                    // Logged before the IsBusy test, so a press is recorded even when it is
                    // ignored.
                    AddOperationLog(MyWindowName, "Save", FormTitle + "登録");

                    if (!IsBusy)
                    {

                        // LostFocusSearchingList names the lookups still running (ExistsCondition
                        // adds one while it queries). Saving is refused with E0054, which lists
                        // those names joined by commas, so a save cannot overtake a pending
                        // duplicate-name check.
                        if (LostFocusSearchingList.Count() != 0)
                        {
                            //検索が終わるまでお待ちください。
                            var messageList = new List<string>();

                            messageList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                            ShowMessage.ShowMessages(messageList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // Confirmation, validation, JSON building and posting all happen in
                        // SaveCustomerCondition.
                        SaveCustomerCondition();
                    }
                }
                , () =>
                {
                    // 顧客検索パターンチェック
                    return IsCanExecValidateCheck();
                }));
            }
        }

        /// <summary>
        /// Decides whether Save is enabled without touching the edited rows. Each row is cloned
        /// into a scratch base, blank lines are dropped, and Save is enabled only when every
        /// remaining row passes IsRegistValid, at least one row remains and the scratch base passes
        /// IsRegistValid. If the row list is null, the live base's own IsRegistValid decides.
        /// </summary>
        private bool IsCanExecValidateCheck()
        {

            if (_customerConditionList.t_customer_condition_details != null)
            {

                // Only search_name is copied onto the scratch base, so its IsRegistValid sees the
                // name and the cleaned rows, not the description or the staff fields.
                t_customer_condition_bases customerConditionBase = new t_customer_condition_bases();

                customerConditionBase.t_customer_condition_details = new List<t_customer_condition_details>();

                customerConditionBase.search_name = _customerConditionList.search_name;

                for (int row = 0; row < _customerConditionList.t_customer_condition_details.Count; row++)
                {
                    // Cloning keeps the Order changes below off the rows the grid shows.
                    customerConditionBase.t_customer_condition_details.Add(_customerConditionList.t_customer_condition_details[row].Clone());
                }

                // Walks backwards so that RemoveAt does not shift an unvisited row into the
                // current index. Rows with Order 0, 1, 2 where row 1 is blank: row 2 is kept, row
                // 1 is removed, and the former row 2, now at index 1, drops from Order 2 to 1,
                // leaving 0 and 1.
                for (int row = customerConditionBase.t_customer_condition_details.Count() - 1; row >= 0; row--)
                {
                    if (customerConditionBase.t_customer_condition_details[row].IsBlankLine())
                    {
                        customerConditionBase.t_customer_condition_details.RemoveAt(row);

                        for (int rows = row; rows < customerConditionBase.t_customer_condition_details.Count(); rows++)
                        {

                            customerConditionBase.t_customer_condition_details[rows].Order -= 1;
                        }
                    }
                }

                foreach (t_customer_condition_details bean in customerConditionBase.t_customer_condition_details)
                {
                    // One invalid row disables Save, even if the others are complete.
                    if (bean.IsRegistValid() == false)
                    {
                        return false;
                    }
                }

                // A grid that is empty or holds only blank lines leaves nothing to save, so Save
                // stays disabled.
                if (customerConditionBase.t_customer_condition_details.Count == 0)
                {
                    return false;
                }

                return customerConditionBase.IsRegistValid();
            }

            return _customerConditionList.IsRegistValid();
        }

        /// <summary>
        /// 削除ボタン押下時のコマンド
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                // Logs the press, asks for confirmation with the delete dialog, and deletes only
                // on Yes. As with Save, the log entry comes before the IsBusy test.
                return _deleteCommand
                ?? (_deleteCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog(MyWindowName, "Delete", FormTitle + "削除");

                    if (!IsBusy)
                    {

                        // The first argument is the subject named in the confirmation text. Any
                        // answer other than Yes leaves the pattern untouched.
                        if (ShowMessage.OpenDeleteConfirmDialg("顧客検索パターン", false) == System.Windows.Forms.DialogResult.Yes)
                        {
                            DeleteCustomerCondition();
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsDeleteButtonVisible
        {
            get { return _isDeleteButtonVisible; }
            set
            {
                if (_isDeleteButtonVisible == value)
                {
                    return;
                }
                _isDeleteButtonVisible = value;
                RaisePropertyChanged("IsDeleteButtonVisible");
            }
        }

        public ICommand UnderInsertCommand
        {
            get
            {
                // Created once. Its parameter must be the XamDataGrid, because _underInsert hands
                // it to _cellActivating.
                if (_underInsertCommand == null)
                {
                    _underInsertCommand
                        = new Infrastructures.RelayCommand<object>(_underInsert);
                }
                return _underInsertCommand;
            }
        }

        /// <summary>
        /// Appends a blank row. It copies the current rows into a new list, adds a row with the
        /// same listeners SetListener attaches, renumbers Order from 0, assigns the new list to the
        /// base, and then disables the conjunction and delete cells of the grid's first record.
        /// </summary>
        private void _underInsert(object obj)
        {

            t_customer_condition_bases _temporaryCustomerConditionList = new t_customer_condition_bases();

            _temporaryCustomerConditionList.t_customer_condition_details = new List<t_customer_condition_details>();

            // With no rows yet, the base first gets an empty list, so the copy below starts from
            // nothing.
            if (_customerConditionList == null || _customerConditionList.t_customer_condition_details == null || _customerConditionList.t_customer_condition_details.Count() == 0)
            {
                _customerConditionList.t_customer_condition_details = new List<t_customer_condition_details>();
            }

            // Copies the references only; the existing row objects, and the listeners already on
            // them, carry over to the new list.
            _temporaryCustomerConditionList.t_customer_condition_details.AddRange(_customerConditionList.t_customer_condition_details);

            // Provisional Order one past the count. With three rows the new line starts at 4, but
            // the renumbering below sets it to its index, 3.
            int num = _temporaryCustomerConditionList.t_customer_condition_details.Count() + 1;

            t_customer_condition_details addLine = new t_customer_condition_details()
            {
                Order = num
            };

            // The new row gets listeners here because SetListener only covers the rows present
            // when it ran.
            PropertyChangedEventListener propertyChangedLine = new PropertyChangedEventListener(addLine);

            // Every handler just re-queries Save's CanExecute. This list matches the one in
            // SetListener, so added rows enable and disable Save like loaded ones; a property
            // added to one list needs adding to the other.
            propertyChangedLine.RegisterHandler(() => addLine.conjunction, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.previous_parenthesis, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.item, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.comparing_value_3, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.comparing_value_1, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.comparing_value_2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.after_parenthesis, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedType, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedPrefectures, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedUnitPriceDecisionKbn, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedClosingDate, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedPaymentMonth, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedPaymentDate, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedTaxKbn, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedPaymentKbn, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedTaxationUnit, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedTaxRounding, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedAmountRoundDigits, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedAmountRounding, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedStatus, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedPrefectures2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedType2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedUnitPriceDecisionKbn2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedClosingDate2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedPaymentMonth2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedPaymentDate2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedTaxKbn2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedTaxationUnit2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedTaxRounding2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedAmountRoundDigits2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedAmountRounding2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
            propertyChangedLine.RegisterHandler(() => addLine.SelectedStatus2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });

            // The new row always goes at the end; there is no insert at the selected position.
            _temporaryCustomerConditionList.t_customer_condition_details.Add(addLine);

            // Zero-based renumbering in list order. Rows with Orders 1, 2, 4 plus the new row
            // become 0, 1, 2, 3.
            foreach (var newlineItem in _temporaryCustomerConditionList.t_customer_condition_details.Select((val, index) => new { val, index }))
            {
                newlineItem.val.Order = newlineItem.index;
            }

            // The base gets the new list instance, not an in-place addition to the old one.
            CustomerConditionList.t_customer_condition_details = _temporaryCustomerConditionList.t_customer_condition_details;

            // The grid passed as the command parameter must already contain at least one record,
            // because _cellActivating reads Records[0].
            _cellActivating(obj);

        }

        public ViewModelCommand DeleteRowCommand
        {
            get
            {
                // Created once. It takes no parameter and acts on SelectedCodition, which
                // CurrentRow sets from the grid.
                if (_deleteRowCommand == null)
                    this._deleteRowCommand = new ViewModelCommand(
                            new Action(_deleteRow)
                    );

                return _deleteRowCommand;
            }
        }

        /// <summary>
        /// Removes the selected row from a copy of the list, renumbers Order from 0, and gives the
        /// copy to the base, the same replace-the-list pattern as _underInsert.
        /// </summary>
        private void _deleteRow()
        {
            // With no rows there is nothing to remove.
            if (_customerConditionList.t_customer_condition_details.Count() == 0)
            {
                return;
            }

            if (_customerConditionList != null)
            {

                // A null selection removes nothing.
                if (_selectedCodition == null)
                {
                    return;
                }

                t_customer_condition_bases _temporaryCustomerConditionLists = new t_customer_condition_bases();
                _temporaryCustomerConditionLists.t_customer_condition_details = new List<t_customer_condition_details>();
                List<t_customer_condition_details> _temporarycustomerConditionLists = new List<t_customer_condition_details>();

                _temporarycustomerConditionLists.AddRange(_customerConditionList.t_customer_condition_details);

                // List.Remove drops the first row equal to the selection. When the selection is
                // not in the list, nothing is removed, but the renumbering and the list
                // replacement still happen.
                _temporarycustomerConditionLists.Remove(_selectedCodition);

                foreach (var newlineItem in _temporarycustomerConditionLists.Select((val, index) => new { val, index }))
                {

                    // Closes the gap left by the removal. Removing Order 1 from 0, 1, 2 leaves 0,
                    // 1.
                    newlineItem.val.Order = newlineItem.index;
                }

                // Set through the CustomerConditionList getter on the same base object; the
                // property itself is not reassigned.
                CustomerConditionList.t_customer_condition_details = _temporarycustomerConditionLists;
            }
        }

        /// <summary>
        /// 子画面の初期設定
        /// </summary>
        private void SetListener()
        {
            // One listener watches the header name and one more watches each detail row present
            // now, keeping Save's CanExecute up to date. Rows added later get their own listeners
            // in _underInsert.
            PropertyChangedEventListener headerListener = new PropertyChangedEventListener(_customerConditionList);

            // On the header only search_name is watched, so other header edits do not re-query
            // Save's CanExecute.
            headerListener.RegisterHandler(() => _customerConditionList.search_name
            , (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });

            // SearchCustomerCondition calls this before its fetch, and SetCustomerConditions calls
            // it again after it has replaced the base. Each call attaches listeners to whatever
            // rows the base holds at that moment.
            foreach (var model in _customerConditionList.t_customer_condition_details)
            {
                PropertyChangedEventListener propertyChangedListener = new PropertyChangedEventListener(model);
                // The first seven handlers watch the stored row fields. The rest watch the typed
                // picker selections in both sets, the plain and the 2 variants.
                propertyChangedListener.RegisterHandler(() => model.conjunction, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.previous_parenthesis, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.item, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.comparing_value_3, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.comparing_value_1, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.comparing_value_2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.after_parenthesis, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedType, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedPrefectures, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedUnitPriceDecisionKbn, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedClosingDate, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedPaymentMonth, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedPaymentDate, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedTaxKbn, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedPaymentKbn, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedTaxationUnit, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedTaxRounding, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedAmountRoundDigits, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedAmountRounding, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedStatus, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedPrefectures2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedType2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedUnitPriceDecisionKbn2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedClosingDate2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedPaymentMonth2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedPaymentDate2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedTaxKbn2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedTaxationUnit2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedTaxRounding2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedAmountRoundDigits2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedAmountRounding2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });
                propertyChangedListener.RegisterHandler(() => model.SelectedStatus2, (s, e) => { _saveCommand.RaiseCanExecuteChanged(); });

            }

        }

        /// <summary>
        /// 名称マスタ取得
        /// </summary>
        private void GetNameMasterInfo()
        {

            //取得
            Service.ClientNamesServices client = new Service.ClientNamesServices();
            // Each master is fetched on its own thread-pool task, and the task writes its result
            // to a captured local. The continuation after WhenAll reads these locals, so each one
            // is read only after its task has finished.
            ApiResultModel clientResult = new ApiResultModel();
            var task = Task.Run(async () =>
            {
                ApiResultModel result = await client.GetClientNamesAllAsync();
                clientResult = result;
            });

            //取得
            Service.SystemNamesServices system = new Service.SystemNamesServices();
            ApiResultModel systemResult = new ApiResultModel();
            var task2 = Task.Run(async () =>
            {
                ApiResultModel result = await system.GetSystemNamesAllAsync();
                systemResult = result;
            });

            //取得
            Service.CategoryNamesServices category = new Service.CategoryNamesServices();
            ApiResultModel categoryResult = new ApiResultModel();
            var task5 = Task.Run(async () =>
            {
                ApiResultModel result = await category.GetCategoryNamesAllAsync();
                categoryResult = result;
            });

            Service.SupplierStaffsServices supplierstaff = new Service.SupplierStaffsServices();
            ApiResultModel supplierstaffResult = new ApiResultModel();
            var task6 = Task.Run(async () =>
            {
                ApiResultModel result = await supplierstaff.GetSupplierStaffsListAsync();
                supplierstaffResult = result;
            });

            //取得
            Service.SupplierServices supplier = new Service.SupplierServices();
            ApiResultModel supplierResult = new ApiResultModel();
            // The supplier query, like the property, department, product and staff queries below,
            // is sent with a default-constructed condition object.
            Models.Conditions.m_suppliersCondition supplierparam = new Models.Conditions.m_suppliersCondition();
            var task7 = Task.Run(async () =>
            {
                ApiResultModel result = await supplier.GetSuppliersAllAsync(supplierparam);
                supplierResult = result;
            });

            //取得
            Service.PropertyServices propertie = new Service.PropertyServices();
            ApiResultModel propertieResult = new ApiResultModel();
            Models.Conditions.m_propertiesCondition propertieparam = new Models.Conditions.m_propertiesCondition();
            var task8 = Task.Run(async () =>
            {
                ApiResultModel result = await propertie.GetPropertyAllAsync(propertieparam);
                propertieResult = result;
            });

            //取得
            Service.DepartmentServices department = new Service.DepartmentServices();
            ApiResultModel departmentResult = new ApiResultModel();
            m_departmentsCondition departmentparam = new m_departmentsCondition();
            var task9 = Task.Run(async () =>
            {
                ApiResultModel result = await department.GetDepartmentsListAsync(departmentparam);
                departmentResult = result;
            });

            Service.ProductsServices products = new Service.ProductsServices();
            ApiResultModel productsResult = new ApiResultModel();
            Models.Conditions.m_productsCondition productsparam = new Models.Conditions.m_productsCondition();
            var task10 = Task.Run(async () =>
            {
                ApiResultModel result = await products.GetProductsAsync(productsparam);
                productsResult = result;
            });

            Service.VarietiesServices varieties = new Service.VarietiesServices();
            ApiResultModel varietiesResult = new ApiResultModel();
            Models.Conditions.PostalCodeCondition postalcode = new Models.Conditions.PostalCodeCondition();
            var task11 = Task.Run(async () =>
            {
                ApiResultModel result = await varieties.GetVarietiesListAsync();
                varietiesResult = result;
            });
            
            Service.OwnCompanyStaffServices staffs = new Service.OwnCompanyStaffServices();
            ApiResultModel staffsResult = new ApiResultModel();
            Models.Conditions.m_own_company_staffsCondition staffsparam = new Models.Conditions.m_own_company_staffsCondition();
            var task12 = Task.Run(async () =>
            {
                ApiResultModel result = await staffs.GetOwnCompanyStaffsListAsync(staffsparam);
                staffsResult = result;
            });

            // WhenAll completes when all ten tasks have ended and is faulted if any of them threw.
            // On a fault, one E0033 message is shown and nothing is parsed or continued. On
            // success the bodies are parsed and the chain moves on to GetComboBoxSource.
            Task.WhenAll(task, task2, task5 , task6, task7, task8 , task9 , task10 , task11 , task12).ContinueWith(
           (result) =>
           {
               // The continuation is not tied to the UI thread, so message boxes are marshalled
               // through CurrentDispatcher.Invoke.
               if (result.IsCompleted)
               {
                   if (result.IsFaulted)
                   {
                       //名称マスタの取得に失敗しました。
                       CurrentDispatcher.Invoke(
                            (Action)(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "名称マスタ取得" });
                            })
                       );
                   }
                   else
                   {
                       //クライアントの取得
                       _clientNames = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_client_names>>(clientResult.ResponseBody);
                       _systemNames = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_system_names>>(systemResult.ResponseBody);
                       _categoryNames = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_category_names>>(categoryResult.ResponseBody);
                       _supplierstaffs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_supplier_staffs>>(supplierstaffResult.ResponseBody);
                       _suppliers = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_suppliers>>(supplierResult.ResponseBody);
                       _department = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_departments>>(departmentResult.ResponseBody);
                       _properties = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_properties>>(propertieResult.ResponseBody);
                       _products = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_products>>(productsResult.ResponseBody);
                       _varieties = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_varieties>>(varietiesResult.ResponseBody);
                       _staffsList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_own_company_staffs>>(staffsResult.ResponseBody);
                       // Called only after every master is stored. That places
                       // SearchCustomerCondition, and so the id-to-name lookups in
                       // SetCustomerConditions, after the masters are available.
                       GetComboBoxSource();
                   }
               }
           });
        }

        
        /// <summary>
        /// 名称マスタ取得
        /// </summary>
        private void GetNameMasterInfoNew()
        {
            // New-pattern path: only the staff master is fetched, because the header staff code
            // and name are the only lookups a blank pattern needs.
            Service.OwnCompanyStaffServices staffs = new Service.OwnCompanyStaffServices();
            ApiResultModel staffsResult = new ApiResultModel();
            Models.Conditions.m_own_company_staffsCondition staffsparam = new Models.Conditions.m_own_company_staffsCondition();
            var task12 = Task.Run(async () =>
            {
                ApiResultModel result = await staffs.GetOwnCompanyStaffsListAsync(staffsparam);
                staffsResult = result;
            });

            // A single-task WhenAll, used so the continuation can handle the fault and success
            // cases in the same way as the multi-task loads.
            Task.WhenAll(task12).ContinueWith(
           (result) =>
           {
               if (result.IsCompleted)
               {
                   if (result.IsFaulted)
                   {
                       //名称マスタの取得に失敗しました。
                       CurrentDispatcher.Invoke(
                            (Action)(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "名称マスタ取得" });
                            })
                       );
                   }
                   else
                   {
                       //クライアントの取得
                       _staffsList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<m_own_company_staffs>>(staffsResult.ResponseBody);
                       // Fills the staff code and name from the id already on the header. Each
                       // lookup yields null when the id is not in the master.
                       if (CustomerConditionList.m_own_company_staff_id != null || CustomerConditionList.m_own_company_staff_id > 0)
                       {
                           CustomerConditionList.m_own_company_staff_cd = _staffsList.Where(x => x.id == CustomerConditionList.m_own_company_staff_id).Select(x => x.staff_cd).FirstOrDefault();
                           CustomerConditionList.m_own_company_staff_name = _staffsList.Where(x => x.id == CustomerConditionList.m_own_company_staff_id).Select(x => x.staff_name).FirstOrDefault();
                       }
                       // Clears the dirty flags on the header and on every row, so IsEditing
                       // reports no edits right after loading. Select with ToList is used only to
                       // run the assignment on each row.
                       CustomerConditionList.IsChanged = false;
                       // Re-queries Save's CanExecute now that loading is done. This relies on
                       // _saveCommand having been created by a binding.
                       _saveCommand.RaiseCanExecuteChanged();
                       _customerConditionList.t_customer_condition_details.Select(x => x.IsChanged = false).ToList();
                   }
               }
               // Cleared whether the fetch failed or not; this ends the new-pattern loading chain.
               IsBusy = false;
           });
        }

        /// <summary>
        /// コンボボックスのソース取得
        /// </summary>
        private void GetComboBoxSource()
        {
            // Used only for the prefecture fetch below.
            Helpers.CommonUtility util = new Helpers.CommonUtility();

            // Item list for the condition rows, keyed by each item's integer value as text.
            DispItemList = Helpers.EnumHelper.ToCollection<ClientSearchEnum.DispItem>(false);

            // When IsAllIndustryVisible is set, the IndustryMiddleDategory entry is removed by its
            // integer value as a string key. This relies on ToCollection returning a
            // Dictionary<string, string>, or the cast throws.
            if (Infrastructures.ViewModelBase.IsAllIndustryVisible)
            {
                ((Dictionary<string, string>)DispItemList).Remove(((int)ClientSearchEnum.DispItem.IndustryMiddleDategory).ToString());
            }

            TaxationUnitList = Helpers.EnumHelper.ToCollection<ClientSearchEnum.TaxationUnit>(false);
            AfterParenthesisList = Helpers.EnumHelper.ToCollection<AfterParenthesis>(true);
            PreviousparenthesisList = Helpers.EnumHelper.ToCollection<Previousparenthesis>(true);
            ConjunctionList = Helpers.EnumHelper.ToCollection<Conjunction>(true);

            // The parameterless overloads produce the EnumHolder lists that the row pickers bind
            // to and that SetCustomerConditions searches by Value.
            TypeList = Helpers.EnumHelper.ToCollection<SupplierRelatedEnum.Type>();
            UnitPriceDecisionKbnList = Helpers.EnumHelper.ToCollection<SupplierRelatedEnum.UnitPriceDecisionKbn>();
            ClosingDateList = Helpers.EnumHelper.ToCollection<ClosingEnum.ClosingDate>();
            PaymentMonthList = Helpers.EnumHelper.ToCollection<SupplierRelatedEnum.PaymentMonth>();
            PaymentDateList = Helpers.EnumHelper.ToCollection<SupplierRelatedEnum.PaymentDate>();
            TaxKbnList = Helpers.EnumHelper.ToCollection<TaxRelatedEnum.TaxKbn>();
            PaymentKbnList = Helpers.EnumHelper.ToCollection<SupplierRelatedEnum.PaymentKbn>();
            TaxRelatedTaxationUnitList = Helpers.EnumHelper.ToCollection<TaxRelatedEnum.TaxationUnit>();
            TaxRoundingList = Helpers.EnumHelper.ToCollection<TaxRelatedEnum.TaxRounding>();
            AmountRoundDigitsList = Helpers.EnumHelper.ToCollection<TaxRelatedEnum.AmountRoundDigits>();
            AmountRoundingList = Helpers.EnumHelper.ToCollection<TaxRelatedEnum.AmountRounding>();
            StatusList = Helpers.EnumHelper.ToCollection<ProjectSlipEnum.Status>();

            // Prefectures come from the service; the other sources above are built from enums, so
            // only this step is asynchronous.
            var task = Task.Run(async () =>
            {
                PrefecturesList = await util.GetMPrefectureListAsync();

            });

            // Only after the prefectures arrive is the pattern loaded, so the Prefectures item can
            // be resolved. On a fault, E0033 is shown and SearchCustomerCondition is not called.
            Task.WhenAll(task).ContinueWith(
          (result) =>
          {
              if (result.IsCompleted)
              {
                  if (result.IsFaulted)
                  {
                      //都道府県のリスト取得に失敗しました。
                      CurrentDispatcher.Invoke(
                           (Action)(() =>
                           {
                               ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県のリスト取得" });
                           })
                      );
                  }
                  else
                  {
                      // Loads the pattern for an existing id, or just attaches listeners for a new
                      // one.
                      SearchCustomerCondition();

                  }
              }
          });


        }

        #endregion Command

        #region public property

        public List<m_prefectures> PrefecturesList
        {
            // SetCustomerConditions skips the prefecture lookup when this is null.
            get { return _prefectureList; }
            set
            {
                if (_prefectureList != value)
                {
                    _prefectureList = value;
                    RaisePropertyChanged("PrefecturesList");
                }
            }
        }

        /// <summary>
        /// 状況
        /// </summary>
        /// 
        public IEnumerable<Helpers.EnumHolder<ProjectSlipEnum.Status>> StatusList
        {
            get { return _statusList; }
            set
            {
                // Reference comparison: assigning the same instance again raises nothing. The
                // other list properties below follow the same pattern.
                if (_statusList == value)
                {
                    return;
                }
                _statusList = value;
                RaisePropertyChanged("StatusList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.AmountRounding>> AmountRoundingList
        {
            get { return _amountRoundingList; }
            set
            {
                if (_amountRoundingList == value)
                {
                    return;
                }
                _amountRoundingList = value;
                RaisePropertyChanged("AmountRoundingList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.AmountRoundDigits>> AmountRoundDigitsList
        {
            get { return _amountRoundDigitsList; }
            set
            {
                if (_amountRoundDigitsList == value)
                {
                    return;
                }
                _amountRoundDigitsList = value;
                RaisePropertyChanged("AmountRoundDigitsList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.TaxRounding>> TaxRoundingList
        {
            get { return _taxRoundingList; }
            set
            {
                if (_taxRoundingList == value)
                {
                    return;
                }
                _taxRoundingList = value;
                RaisePropertyChanged("TaxRoundingList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.TaxationUnit>> TaxRelatedTaxationUnitList
        {
            get { return _taxRelatedTaxationUnitList; }
            set
            {
                if (_taxRelatedTaxationUnitList == value)
                {
                    return;
                }
                _taxRelatedTaxationUnitList = value;
                RaisePropertyChanged("TaxRelatedTaxationUnitList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<TaxRelatedEnum.TaxKbn>> TaxKbnList
        {
            get { return _taxKbnList; }
            set
            {
                if (_taxKbnList == value)
                {
                    return;
                }
                _taxKbnList = value;
                RaisePropertyChanged("TaxKbnList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.PaymentKbn>> PaymentKbnList
        {
            get { return _paymentKbnList; }
            set
            {
                if (_paymentKbnList == value)
                {
                    return;
                }
                _paymentKbnList = value;
                RaisePropertyChanged("PaymentKbnList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.Type>> TypeList
        {
            get { return _typeList; }
            set
            {
                if (_typeList == value)
                {
                    return;
                }
                _typeList = value;
                RaisePropertyChanged("TypeList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.UnitPriceDecisionKbn>> UnitPriceDecisionKbnList
        {
            get { return _unitPriceDecisionKbnList; }
            set
            {
                if (_unitPriceDecisionKbnList == value)
                {
                    return;
                }
                _unitPriceDecisionKbnList = value;
                RaisePropertyChanged("UnitPriceDecisionKbnList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<ClosingEnum.ClosingDate>> ClosingDateList
        {
            get { return _closingDateList; }
            set
            {
                if (_closingDateList == value)
                {
                    return;
                }
                _closingDateList = value;
                RaisePropertyChanged("ClosingDateList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.PaymentMonth>> PaymentMonthList
        {
            get { return _paymentMonthList; }
            set
            {
                if (_paymentMonthList == value)
                {
                    return;
                }
                _paymentMonthList = value;
                RaisePropertyChanged("PaymentMonthList");
            }
        }

        public IEnumerable<Helpers.EnumHolder<SupplierRelatedEnum.PaymentDate>> PaymentDateList
        {
            get { return _paymentDateList; }
            set
            {
                if (_paymentDateList == value)
                {
                    return;
                }
                _paymentDateList = value;
                RaisePropertyChanged("PaymentDateList");
            }
        }

        /// <summary>
        /// The object-typed sources hold whatever EnumHelper.ToCollection returned; for
        /// DispItemList that is a string-keyed dictionary.
        /// </summary>
        public object TaxationUnitList
        {
            get { return _taxationUnitList; }
            set
            {
                if (_taxationUnitList == value)
                {
                    return;
                }
                _taxationUnitList = value;
                RaisePropertyChanged("TaxationUnitList");
            }
        }

        public object DispItemList
        {

            get { return _dispItemList; }
            set
            {
                if (_dispItemList == value)
                {
                    return;
                }
                _dispItemList = value;
                RaisePropertyChanged("DispItemList");
            }
        }

        public object ConjunctionList
        {
            get { return _conjunctionList; }
            set
            {
                if (_conjunctionList == value)
                {
                    return;
                }
                _conjunctionList = value;
                RaisePropertyChanged("ConjunctionList");
            }
        }

        public object PreviousparenthesisList
        {
            get { return _previousParenthesisList; }
            set
            {
                if (_previousParenthesisList == value)
                {
                    return;
                }
                _previousParenthesisList = value;
                RaisePropertyChanged("PreviousparenthesisList");
            }
        }

        public object AfterParenthesisList
        {
            get { return _afterParenthesisList; }
            set
            {
                if (_afterParenthesisList == value)
                {
                    return;
                }
                _afterParenthesisList = value;
                RaisePropertyChanged("AfterParenthesisList");
            }
        }

        /// <summary>
        /// 画面情報検索
        /// </summary>
        private void SearchCustomerCondition()
        {

            // New pattern: there is nothing to fetch, so only listeners are attached. IsBusy is
            // cleared by GetNameMasterInfoNew on that path.
            if (_customerConditionList.id == null)
            {
                SetListener();
                return;
            }

            // Listeners go onto the current, empty rows before the fetch. SetCustomerConditions
            // attaches them again to the loaded rows.
            SetListener();
            Service.CustomerConditionsService services = new Service.CustomerConditionsService();
            ApiResultModel result = new ApiResultModel();

            var task = Task.Run(async () =>
            {
                // Fetches the stored pattern by its id. The result is read only in the
                // continuation, after the task has finished.
                result = await services.GetCustomerConditionAllAsync(_customerConditionList.id);


            });

            Task.WhenAll(task).ContinueWith(
                        (resultTask) =>
                        {
                            if (resultTask.IsCompleted)
                            {
                                // The checks run in order: a thrown exception first, then 500 and
                                // above, then 400 and above, then success. A 503 takes the second
                                // branch, a 404 the third and a 200 reaches SetCustomerConditions.
                                if (resultTask.IsFaulted)
                                {
                                    //検索に失敗しました。
                                    CurrentDispatcher.Invoke(
                                         (Action)(() =>
                                         {
                                             ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                                         })
                                    );
                                }

                                // 結果が500エラーの場合、エラーメッセージを表示して終了
                                else if (result.StatusCode >= 500)
                                {
                                    // The server's ErrorMessage is added as given, even when it is
                                    // empty.
                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                    errMsgList.Add(result.ErrorMessage);

                                    CurrentDispatcher.Invoke(
                                         (Action)(() =>
                                         {
                                             ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                         })
                                    );

                                }

                                // 結果が400エラーの場合、エラーメッセージを表示して終了
                                else if (result.StatusCode >= 400)
                                {
                                    // The status code itself is the argument of the E0033 message.
                                    // E0070 replaces an empty server message.
                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));

                                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                                    {
                                        errMsgList.Add(result.ErrorMessage);
                                    }
                                    else
                                    {
                                        // 「データベース操作中にエラーが発生しました。」
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                    }

                                    CurrentDispatcher.Invoke(
                                         (Action)(() =>
                                         {
                                             ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                         })
                                    );
                                }
                                else
                                {
                                    // Only a status below 400 gets this far and is applied to the
                                    // screen.
                                    SetCustomerConditions(result.ResponseBody);
                                }

                            }
                            // Cleared in every outcome; this ends the existing-pattern loading
                            // chain.
                            IsBusy = false;
                        });
        }

        /// <summary>
        /// 取得した顧客検索パターン情報から画面情報を書き換える
        /// </summary>
        /// <param name="body"></param>
        private void SetCustomerConditions(string body)
        {

            // A body of exactly "[]" means no stored pattern: a new base replaces the current one,
            // and the return skips the listener setup and the CanExecute refresh at the end.
            if ("[]".Equals(body))
            {
                //新規設定
                CustomerConditionList = new t_customer_condition_bases();
                return;
            }
            else
            {
                try
                {
                    // The body is tried as a single object first. Newtonsoft throws when the JSON
                    // is an array, and the catch then reads it as a list and takes the first
                    // element. An empty or null list leaves the current base in place.
                    CustomerConditionList = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.t_customer_condition_bases>(body);
                }
                catch
                {
                    List<t_customer_condition_bases> customerConditionList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.t_customer_condition_bases>>(body);

                    if (customerConditionList != null && customerConditionList.Count > 0)
                    {
                        CustomerConditionList = customerConditionList.FirstOrDefault();
                    }
                }

                // _staffsList is filled here because GetNameMasterInfo finished before this chain
                // started. An unknown id gives a null code and name.
                if (_customerConditionList.m_own_company_staff_id > 0)
                {
                    _customerConditionList.m_own_company_staff_cd = _staffsList.Where(x => x.id == _customerConditionList.m_own_company_staff_id).Select(x => x.staff_cd).FirstOrDefault();
                    _customerConditionList.m_own_company_staff_name = _staffsList.Where(x => x.id == _customerConditionList.m_own_company_staff_id).Select(x => x.staff_name).FirstOrDefault();
                }

                //詳細情報がNULLの場合は処理を飛ばす
                if (CustomerConditionList.t_customer_condition_details == null)
                {
                    // This return also skips SetListener and the CanExecute refresh at the end, so
                    // a pattern without rows gets no listeners from this call.
                    return;
                }

                //項目、比較値の取得
                foreach (var model in CustomerConditionList.t_customer_condition_details)
                {

                    // Finds the item entry whose key is the item code as text: item 3 matches key
                    // "3". When there is no match, FirstOrDefault yields a default pair with a
                    // null key.
                    model.Dispitem = Helpers.EnumHelper.ToCollectionByKeyPairString<ClientSearchEnum.DispItem>(false).Where(x => x.Key == model.item.ToString()).FirstOrDefault();
                    model.DispComparingValue3 = Helpers.EnumHelper.ToCollectionByKeyPairString<ClientSearchEnum.TaxationUnit>(false).Where(x => x.Key == model.comparing_value_3.ToString()).FirstOrDefault();

                    //接続詞設定
                    if (model.conjunction == "And")
                    {
                        // The stored conjunction text is turned into the combo pair whose key is
                        // the Conjunction value, "0" for And and "1" for Or.
                        model.conjunction_source = new KeyValuePair<string, string>("0", "And");
                    }
                    else if (model.conjunction == "Or")
                    {
                        model.conjunction_source = new KeyValuePair<string, string>("1", "Or");
                    }
                    else
                    {
                        model.conjunction_source = new KeyValuePair<string, string>("", "");
                    }

                    // "(" maps to key "0". Any other value, null or empty included, gets an empty
                    // key with the stored text kept as the pair's value. The closing parenthesis
                    // below works the same way.
                    model.previous_parenthesis_source = new KeyValuePair<string, string>(model.previous_parenthesis == "(" ? "0" : "", model.previous_parenthesis);
                    model.after_parenthesis_source = new KeyValuePair<string, string>(model.after_parenthesis == ")" ? "0" : "", model.after_parenthesis);


                    //項目id 名称取得
                    if (model.comparing_value_3 != (int)ClientSearchEnum.CMP3.Is || model.comparing_value_3 != (int)ClientSearchEnum.CMP3.IsNot)
                    {
                        // The switch below turns a non-empty comparing_value_1 into what the row
                        // shows: a typed picker selection, a name from a master, a flag or a date.
                        // For these items the value must be an integer id or code, or int.Parse
                        // throws.
                        if (!string.IsNullOrEmpty(model.comparing_value_1))
                        {
                            switch (model.item)
                            {
                                // The prefecture lookup is skipped when the list has not been
                                // loaded.
                                case (int)ClientSearchEnum.DispItem.Prefectures:
                                    if (PrefecturesList == null)
                                    {
                                        break;
                                    }
                                    model.SelectedPrefectures = PrefecturesList.Where(x => x.id == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.SupplierType:
                                    // Enum-backed items select the EnumHolder whose Value casts to
                                    // the parsed number. "2" selects the entry whose Value is 2,
                                    // and no match gives null.
                                    model.SelectedType = TypeList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.UnitPriceDecisionKbn:
                                // Stacked cases share one picker, so two item codes can fill the
                                // same selection property.
                                case (int)ClientSearchEnum.DispItem.ProjectSlipUnitPriceDecisionKbn:
                                    model.SelectedUnitPriceDecisionKbn = UnitPriceDecisionKbnList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.ClosingDate:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipClosingDate:
                                    model.SelectedClosingDate = ClosingDateList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.PaymentMonth:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipPaymentMonth:
                                    model.SelectedPaymentMonth = PaymentMonthList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.PaymentDate:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipPaymentDate:
                                    model.SelectedPaymentDate = PaymentDateList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.TaxKbn:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipTaxKbn:
                                case (int)ClientSearchEnum.DispItem.PersonalClassification:
                                    model.SelectedTaxKbn = TaxKbnList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.PaymentKbn:
                                    model.SelectedPaymentKbn = PaymentKbnList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.TaxationUnit:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipTaxationUnit:
                                case (int)ClientSearchEnum.DispItem.SupplierTaxationUnit:
                                    model.SelectedTaxationUnit = TaxRelatedTaxationUnitList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.TaxRounding:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipTaxRounding:
                                    model.SelectedTaxRounding = TaxRoundingList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.AmountRoundDigits:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipAmountRoundDigits:
                                    model.SelectedAmountRoundDigits = AmountRoundDigitsList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.AmountRounding:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipAmountRounding:
                                    model.SelectedAmountRounding = AmountRoundingList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.Status:
                                    model.SelectedStatus = StatusList.Where(w => (int)w.Value == int.Parse(model.comparing_value_1)).FirstOrDefault();
                                    break;
                                // Name-backed items treat comparing_value_1 as a master id and
                                // copy the matching name into comparing_value_1_name. The name
                                // stays null when the id is not in the master.
                                case (int)ClientSearchEnum.DispItem.CompanyName:
                                    model.comparing_value_1_name = _clientNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;

                                case (int)ClientSearchEnum.DispItem.CompanyKana:
                                    model.comparing_value_1_name = _clientNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.CompanyNameKanaNo1:
                                    model.comparing_value_1_name = _clientNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;

                                case (int)ClientSearchEnum.DispItem.CompanyNameKanaNo2:
                                    model.comparing_value_1_name = _clientNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;

                                case (int)ClientSearchEnum.DispItem.ClientNo1:
                                    model.comparing_value_1_name = _clientNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;

                                case (int)ClientSearchEnum.DispItem.ClientNo2:
                                    model.comparing_value_1_name = _clientNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;

                                case (int)ClientSearchEnum.DispItem.ClientNo3:
                                    model.comparing_value_1_name = _clientNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;

                                // Staff items look up staff_name in the own-company staff master,
                                // not name_value.
                                case (int)ClientSearchEnum.DispItem.StaffNo1:
                                case (int)ClientSearchEnum.DispItem.StaffNo2:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipManagementPersonStaffNo:
                                    model.comparing_value_1_name = _staffsList.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.staff_name).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.SystemNo1:
                                    model.comparing_value_1_name = _systemNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.OldCategoryNo:
                                case (int)ClientSearchEnum.DispItem.CategoryNo:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipCategoryNo:
                                    model.comparing_value_1_name = _categoryNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.BeforeCategorys1:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipBeforeCategorys1:
                                    model.comparing_value_1_name = _categoryNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.BeforeCategorys2:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipBeforeCategorys2:
                                    model.comparing_value_1_name = _categoryNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.BeforeCategorys3:
                                    model.comparing_value_1_name = _categoryNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.IndustryMiddleDategory:
                                    model.comparing_value_1_name = _properties.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.property_name).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.SupplierName:
                                    model.comparing_value_1_name = _suppliers.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.supplier_name).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.SupplierStaffName:
                                    model.comparing_value_1_name = _supplierstaffs.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.staff_name).FirstOrDefault();
                                    break;
                                // Resolves a supplier id to that supplier's postal_code, not to a
                                // name.
                                case (int)ClientSearchEnum.DispItem.SupplierPostalCode:
                                    model.comparing_value_1_name = _suppliers.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.postal_code).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.ProjectSlipDepartmentNo:
                                    model.comparing_value_1_name = _department.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.department_name).FirstOrDefault();
                                    break;
                                // Product classification items resolve against the system names
                                // master.
                                case (int)ClientSearchEnum.DispItem.ProductClassification:
                                    model.comparing_value_1_name = _systemNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.EstimationCompositionVarietie:
                                    model.comparing_value_1_name = _varieties.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.variety_name).FirstOrDefault();
                                    break;
                                case (int)ClientSearchEnum.DispItem.EstimationCompositionProductClassification:
                                    model.comparing_value_1_name = _systemNames.Where(x => x.id == int.Parse(model.comparing_value_1)).Select(x => x.name_value).FirstOrDefault();
                                    break;
                                // These numeric item codes hold a flag. int.Parse and then
                                // Convert.ToBoolean turn "0" into false and any other integer,
                                // such as "1", into true.
                                case 105:
                                    model.comparing_value_1_flag = Convert.ToBoolean(int.Parse(model.comparing_value_1));
                                    break;
                                case 106:
                                    model.comparing_value_1_flag = Convert.ToBoolean(int.Parse(model.comparing_value_1));
                                    break;
                                case 108:
                                    model.comparing_value_1_flag = Convert.ToBoolean(int.Parse(model.comparing_value_1));
                                    break;
                                case 109:
                                    model.comparing_value_1_flag = Convert.ToBoolean(int.Parse(model.comparing_value_1));
                                    break;
                                case 133:
                                case 153:
                                    model.comparing_value_1_flag = Convert.ToBoolean(int.Parse(model.comparing_value_1));
                                    break;

                                // Date items parse the stored text with DateTime.Parse under the
                                // current culture. Save writes these values as yyyy/MM/dd.
                                case (int)ClientSearchEnum.DispItem.CommissionFeeCalculationDate:
                                case (int)ClientSearchEnum.DispItem.AcceptanceAppearanceDate:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipAcceptanceAppearanceDate:
                                case (int)ClientSearchEnum.DispItem.AcceptanceUpdateTime:
                                case (int)ClientSearchEnum.DispItem.ProjectSlipUpdateTime:
                                    //日付
                                    model.comparing_value_1_datetime = DateTime.Parse(model.comparing_value_1);
                                    break;
                                // Any other item keeps only its raw comparing_value_1.
                                default:
                                    break;
                            }
                        }

                    }

                    //比較方法「Between」の場合、比較値2を日付型にしておく
                    if (model.comparing_value_3 == (int)ClientSearchEnum.CMP3.Between)
                    {

                        // With Between, the second value of a date item is parsed as the end of
                        // the range. Non-date items keep comparing_value_2 as text.
                        switch (model.item)
                        {
                            case (int)ClientSearchEnum.DispItem.CommissionFeeCalculationDate:
                            case (int)ClientSearchEnum.DispItem.AcceptanceAppearanceDate:
                            case (int)ClientSearchEnum.DispItem.ProjectSlipAcceptanceAppearanceDate:
                            case (int)ClientSearchEnum.DispItem.AcceptanceUpdateTime:
                            case (int)ClientSearchEnum.DispItem.ProjectSlipUpdateTime:
                                //日付
                                model.comparing_value_2_datetime = DateTime.Parse(model.comparing_value_2);
                                break;

                        }
                    }

                }
            }

            //イベントの登録
            SetListener();
            //画面
            RaisePropertyChanged("CustomerConditionList");

            // Read through the property, so the command exists even if no binding has created it
            // yet. It re-queries CanExecute with the rows just loaded.
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 指定した検索が存在するかチェック
        /// </summary>
        /// <param name="sender">検索名称の入力コントロール</param>
        public void ExistsCondition(object sender)
        {

            // A blank name needs no duplicate check, and nothing is added to
            // LostFocusSearchingList.
            if (string.IsNullOrWhiteSpace(CustomerConditionList.search_name))
            {
                return;
            }

            Service.CustomerConditionsService services = new Service.CustomerConditionsService();
            // Marks a lookup as running, so SaveCommand refuses to save until the continuation
            // removes the mark.
            LostFocusSearchingList.Add(EnumDisplayName.GetName(CodeNameBoxEnum.Type.SupplierSearchCondition));
            ApiResultModel result = new ApiResultModel();
            var task = Task.Run(async () =>
            {
                //条件
                t_customer_condition_basesCondition customerCondition = new t_customer_condition_basesCondition();
                // The name is read when the task runs, not when the method was called.
                customerCondition.search_name = CustomerConditionList.search_name;

                //取得
                result = await services.GetCustomerConditionAllAsync(customerCondition, 0);
            });

            Task.WhenAll(task).ContinueWith(
                    (resultTask) =>
                    {
                        if (resultTask.IsCompleted)
                        {
                            if (resultTask.IsFaulted)
                            {
                                //検索に失敗しました。
                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                                     })
                                );
                            }
                            else if (result.StatusCode >= 500)
                            {
                                // For 500 and above, the code and "検索" form the E0033 argument,
                                // and the server message follows.
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { result.StatusCode.ToString() + " 検索" }));
                                errMsgList.Add(result.ErrorMessage);

                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                     })
                                );
                            }
                            // 結果が400エラーの場合、エラーメッセージを表示して終了
                            else if (result.StatusCode >= 400 && result.StatusCode != 404)
                            {
                                // A 404 skips this message and reaches the TotalCount test below.
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " " }));

                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    // 「データベース操作中にエラーが発生しました。」
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                }

                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                     })
                                );
                            }
                            else if (result.TotalCount > 0 && !"[]".Equals(result.ResponseBody))
                            {
                                try
                                {
                                    // The rest runs on the UI thread, because it reads the control
                                    // and shows a dialog.
                                    CurrentDispatcher.Invoke((Action)(() =>
                                        {

                                            // sender must be a WPF Control, or the cast throws
                                            // into the catch below. The prompt appears only while
                                            // that control is still visible.
                                            if (((System.Windows.Controls.Control)sender).IsVisible == true)
                                            {
                                                // Keeps only patterns whose search_name equals the
                                                // current name exactly; the prompt appears only when
                                                // at least one remains.
                                                List<t_customer_condition_bases> getList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<t_customer_condition_bases>>(result.ResponseBody).Where(x => x.search_name == CustomerConditionList.search_name).ToList();

                                                if (getList.Count() > 0)
                                                {
                                                    System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;


                                                    // Already on the dispatcher thread, so this inner
                                                    // Invoke runs the prompt at once and ret is set
                                                    // before the check below.
                                                    CurrentDispatcher.Invoke(
                                                         (Action)(() =>
                                                         {
                                                             //検索条件のパターン名が存在します。
                                                             ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0020, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                                                         })
                                                    );

                                                    if (ret == System.Windows.Forms.DialogResult.Yes)
                                                    {
                                                        // Yes switches to the existing pattern: the first
                                                        // match replaces the base, and Initialize reloads
                                                        // masters, sources and the pattern by its id.
                                                        CustomerConditionList = getList.First();

                                                        //検索
                                                        Initialize();
                                                    }
                                                    else
                                                    {
                                                        // No clears the name, so the typed duplicate cannot
                                                        // be saved as is.
                                                        CustomerConditionList.search_name = string.Empty;
                                                    }
                                                }

                                            }
                                        })
                                    );
                                }
                                catch (Exception ex)
                                {
                                    // Any exception in the block above is logged with its stack
                                    // trace and reported with E0070.
                                    Logger.Error(ex.StackTrace + ":" + ex.Message);

                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));

                                    CurrentDispatcher.Invoke(
                                         (Action)(() =>
                                         {
                                             ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                         })
                                    );
                                }
                            }

                        }
                        // Runs in every outcome, so a failed lookup does not keep Save blocked.
                        LostFocusSearchingList.Remove(EnumDisplayName.GetName(CodeNameBoxEnum.Type.SupplierSearchCondition));
                    });
        }

        /// <summary>
        /// 入力された顧客検索パターンを登録
        /// </summary>
        public void SaveCustomerCondition()
        {

            //登録しますか？
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new[] { "顧客検索パターン", "登録" }) == System.Windows.Forms.DialogResult.No)
            {
                // No stops before anything is changed. Other answers go on to validation.
                return;
            }

            // Header errors come first in the message list.
            List<string> errMsgList = _customerConditionList.RegistValid();

            // ParenthesisCheck returns an empty string when the counts balance, and RemoveAll
            // drops it so only a real message is added.
            List<string> list2 = new List<string>() { ParenthesisCheck() };
            list2.RemoveAll(s => s == string.Empty);
            errMsgList.AddRange(list2);

            // Unlike IsCanExecValidateCheck, this removes blank rows from the live list and lowers
            // the Order of later rows by one. It happens before the error check, so blank rows are
            // gone even when the save then stops on an error.
            for (int row = _customerConditionList.t_customer_condition_details.Count() - 1; row >= 0; row--)
            {
                if (_customerConditionList.t_customer_condition_details[row].IsBlankLine())
                {
                    _customerConditionList.t_customer_condition_details.RemoveAt(row);

                    for (int rows = row; rows < _customerConditionList.t_customer_condition_details.Count(); rows++)
                    {
                        t_customer_condition_details bean = _customerConditionList.t_customer_condition_details[rows];
                        bean.Order = bean.Order - 1;
                    }
                }
            }

            for (int i = 0; i < _customerConditionList.t_customer_condition_details.Count(); i++)
            {
                // Row errors are added after the header and parenthesis errors, in row order.
                errMsgList.AddRange(_customerConditionList.t_customer_condition_details[i].RegistValid());
            }

            // All errors are shown together in one message box, and nothing is posted.
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;

            Service.CustomerConditionsService services = new Service.CustomerConditionsService();
            ApiResultModel result = new ApiResultModel();
            // The request body is built by hand. One row might give
            // {"id":5,"search_name":"A","description":"","m_own_company_staff_id":3,"details":[{"condition_number":1,...,"after_parenthesis":")"}]}.
            string param = "{";

            // Only a positive id is sent, so a new pattern goes without id.
            if (_customerConditionList.id > 0)
            {
                param += String.Format("\"id\":{0},", _customerConditionList.id);
            }

            // ToJsonString quotes and escapes free text, and null is sent as "".
            param += "\"search_name\":" + ToJsonString(_customerConditionList.search_name) + ",";
            param += "\"description\":" + ToJsonString(_customerConditionList.description) + ",";

            // The staff id is left out when none is set.
            if (_customerConditionList.m_own_company_staff_id != null)
            {
                param += String.Format("\"m_own_company_staff_id\":{0},", _customerConditionList.m_own_company_staff_id);
            }

            param += "\"details\":[";
            // condition_number counts from 1 in list order and does not depend on Order. Three
            // rows get 1, 2 and 3.
            int _conditionnumber = 1;
            CustomerConditionList.t_customer_condition_details.ForEach(x =>
            {
                // Every row but the first is preceded by a comma.
                if (_conditionnumber != 1)
                {
                    param += ",";
                }
                param += "{";
                param += String.Format("\"condition_number\":{0},", _conditionnumber);
                // The conjunction and parentheses go inside quotes as they are. A null becomes
                // empty text through string concatenation.
                param += "\"conjunction\":\"" + x.conjunction + "\",";
                param += "\"previous_parenthesis\":\"" + x.previous_parenthesis + "\",";
                param += String.Format("\"item\":{0},", x.item);
                // Writes picker values back into the live row before serializing. A chosen
                // prefecture gives its id, and a date becomes yyyy/MM/dd text, or null when no
                // date is picked. Without a prefecture selection, comparing_value_1 stays as it
                // was.
                if (x.comparing_value_3 != (int)ClientSearchEnum.CMP3.Is || x.comparing_value_3 != (int)ClientSearchEnum.CMP3.IsNot)
                {
                    //項目id 名称取得
                    switch (x.item)
                    {
                        case (int)ClientSearchEnum.DispItem.Prefectures:
                            if (x.SelectedPrefectures == null)
                            {
                                break;
                            }
                            x.comparing_value_1 = x.SelectedPrefectures.id.ToString();
                            break;
                        case (int)ClientSearchEnum.DispItem.CommissionFeeCalculationDate:
                        case (int)ClientSearchEnum.DispItem.AcceptanceAppearanceDate:
                        case (int)ClientSearchEnum.DispItem.ProjectSlipAcceptanceAppearanceDate:
                        case (int)ClientSearchEnum.DispItem.AcceptanceUpdateTime:
                        case (int)ClientSearchEnum.DispItem.ProjectSlipUpdateTime:
                            x.comparing_value_1 = x.comparing_value_1_datetime?.ToString("yyyy/MM/dd");
                            break;
                    }
                }

                // For Between on a date item, the end date is written back into comparing_value_2
                // the same way.
                if (x.comparing_value_3 == (int)ClientSearchEnum.CMP3.Between)
                {
                    switch (x.item)
                    {
                        case (int)ClientSearchEnum.DispItem.CommissionFeeCalculationDate:
                        case (int)ClientSearchEnum.DispItem.AcceptanceAppearanceDate:
                        case (int)ClientSearchEnum.DispItem.ProjectSlipAcceptanceAppearanceDate:
                        case (int)ClientSearchEnum.DispItem.AcceptanceUpdateTime:
                        case (int)ClientSearchEnum.DispItem.ProjectSlipUpdateTime:
                            x.comparing_value_2 = x.comparing_value_2_datetime?.ToString("yyyy/MM/dd");
                            break;
                    }
                }

                // comparing_value_3 is sent as a quoted string, for example
                // "comparing_value_3":"2".
                param += String.Format("\"comparing_value_3\":\"{0}\",", x.comparing_value_3);
                param += "\"comparing_value_1\":" + ToJsonString(x.comparing_value_1) + ",";
                param += "\"comparing_value_2\":" + ToJsonString(x.comparing_value_2) + ",";

                // The last field of a row takes no trailing comma.
                param += "\"after_parenthesis\":\"" + x.after_parenthesis + "\"";
                param += "}";
                _conditionnumber++;
            });
            param += "]";
            param += "}";

            var task = Task.Run(async () =>
            {

                // The service call receives the finished JSON text.
                result = await services.PostCustomerCondition(param);

            });

            Task.WhenAll(task).ContinueWith(
                    (resultTask) =>
                    {
                        if (resultTask.IsCompleted)
                        {
                            if (resultTask.IsFaulted)
                            {
                                //登録に失敗しました。
                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                                     })
                                );
                                IsBusy = false;
                            }

                            // 結果が500エラーの場合、エラーメッセージを表示して終了
                            else if (result.StatusCode >= 500)
                            {
                                // The validation list is replaced, so only server errors are
                                // shown.
                                errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + "登録" }));
                                errMsgList.Add(result.ErrorMessage);

                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                     })
                                );

                            }

                            // 結果が404エラーの場合、楽観的排他エラーメッセージを表示して終了
                            else if (result.StatusCode == 404)
                            {
                                // This branch is checked before the general 400 branch, so a 404
                                // shows E0067 alone.
                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowErrorMessages(MessageError.E0067, null);
                                     })
                                );
                            }

                            //エラーをキャッチ
                            else if (result.StatusCode >= 400)
                            {
                                // Other 4xx codes: the code is the E0033 argument, and either the
                                // server text or E0070 follows.
                                errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " " }));

                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    // 「データベース操作中にエラーが発生しました。」
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                }

                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                     })
                                );
                            }
                            else
                            {
                                // Success: the dirty flags are cleared before closing, so
                                // IsEditing reports no pending edits.
                                CustomerConditionList.IsChanged = false;
                                _saveCommand.RaiseCanExecuteChanged();
                                _customerConditionList.t_customer_condition_details.Select(x => x.IsChanged = false).ToList();

                                //登録しました。
                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                                     })
                                );

                                // Closes with Commit after the information message has been
                                // dismissed.
                                DialogClose(SystemSettingEnum.ReturnType.Commit);

                            }
                            // Cleared after every outcome.
                            IsBusy = false;
                        }
                    });
        }

        /// <summary>
        /// JSON文字列値へ変換
        /// </summary>
        private static string ToJsonString(string value)
        {
            // JsonConvert.ToString returns a quoted, escaped JSON literal: null becomes "", and a
            // value containing a double quote has it escaped with a backslash.
            return Newtonsoft.Json.JsonConvert.ToString(value ?? string.Empty);
        }

        /// <summary>
        /// 選択した顧客検索パターンを削除
        /// </summary>
        private void DeleteCustomerCondition()
        {
            // Deletes by the current id. The continuation shows the outcome and, on success,
            // closes the dialog with Delete.
            Service.CustomerConditionsService service = new Service.CustomerConditionsService();
            ApiResultModel result = new ApiResultModel();
            var task = Task.Run(async () =>
            {
                // Set inside the task, on a pool thread, once the task starts.
                IsBusy = true;
                result = await service.DeleteCustomerConditionAsync(_customerConditionList.id);
            });

            Task.WhenAll(task).ContinueWith(
                    (taskResult) =>
                    {
                        if (taskResult.IsCompleted)
                        {
                            if (taskResult.IsFaulted)
                            {
                                //削除に失敗しました。
                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                                     })
                                );
                            }

                            // 結果が500エラーの場合、エラーメッセージを表示して終了
                            else if (result.StatusCode >= 500)
                            {
                                List<string> errMsgList = new List<string>();
                                // The 500 branch shows only E0033 with "削除"; the server message is
                                // not added.
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));

                                CurrentDispatcher.Invoke(
                                     (Action)(() =>
                                     {
                                         ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                     })
                                );

                            }
                            //結果が400エラーの場合、エラーメッセージを表示して終了
                            else if (result.StatusCode >= 400)
                            {
                                List<string> errMsgList = new List<string>();
                                // The 400 branch adds the server text, or E0070 when it is empty.
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));

                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    // 「データベース操作中にエラーが発生しました。」
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                }

                                ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                CurrentDispatcher.Invoke(
                                   (Action)(() =>
                                   {
                                       ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                                   })
                                );

                                // The dialog closes with Delete after the information message.
                                DialogClose(SystemSettingEnum.ReturnType.Delete);
                            }
                            // Cleared after every outcome.
                            IsBusy = false;
                        }
                    });
        }

        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            // Passes the return type straight to the base dialog close.
            base.DialogClose(param);
        }

        /// <summary>
        /// 編集中かどうかのフラグ
        /// </summary>
        /// <returns></returns>
        protected override bool IsEditing()
        {
            // Reports an edit when the header is changed or any row is. As a side effect it
            // re-queries Save's CanExecute every time it is asked.
            bool result = false;
            if (_customerConditionList.t_customer_condition_details != null)
            {
                // Takes the first true IsChanged, so the result is true when any row has changed
                // and false otherwise.
                result = _customerConditionList.t_customer_condition_details.Where(x => x.IsChanged.Equals(true)).Select(x => x.IsChanged).FirstOrDefault();
            }

            _saveCommand.RaiseCanExecuteChanged();
            // && binds before ?:, so a changed header returns true, and otherwise the row result
            // decides.
            return _customerConditionList != null && _customerConditionList.IsChanged ? true : result;
        }

        #region

        /// <summary>
        /// Backing field for CustomerConditionGridCellActivating, created on the first read.
        /// </summary>
        private ICommand _customerConditionGriCellActivating;



        /// <summary>
        /// Lets the view run _cellActivating with the grid as the parameter.
        /// </summary>
        public ICommand CustomerConditionGridCellActivating
        {

            get
            {
                if (_customerConditionGriCellActivating == null)
                    _customerConditionGriCellActivating
                        = new Infrastructures.RelayCommand<object>(_cellActivating);
                return _customerConditionGriCellActivating;
            }
        }

        void _cellActivating(object obj)
        {
            // obj must be a XamDataGrid that has at least one record. Records[0] is cast to a
            // DataRecord.
            var title = (Infragistics.Windows.DataPresenter.DataRecord)((Infragistics.Windows.DataPresenter.XamDataGrid)obj).Records[0];
            var titles = title.Cells["conjunction"];
            var titles1 = title.Cells["DeleteButton"];
            // Disables the conjunction and delete-button cells of the first record, so the first
            // row's conjunction cannot be chosen and that row cannot be deleted through its
            // button.
            titles.IsEnabled = false;
            titles1.IsEnabled = false;
        }


        #endregion

        #endregion Command

        #region public property

        /// <summary>
        /// Reference comparison: assigning the same instance raises nothing, and changes to its
        /// fields never pass through here. That is why LoadedCommand and SetCustomerConditions
        /// raise "CustomerConditionList" themselves.
        /// </summary>
        public t_customer_condition_bases CustomerConditionList
        {
            get { return _customerConditionList; }
            set
            {
                if (_customerConditionList == value)
                {
                    return;
                }
                _customerConditionList = value;
                RaisePropertyChanged("CustomerConditionList");
            }
        }

        public t_customer_condition_details SelectedCodition
        {
            get { return _selectedCodition; }
            set
            {
                // Notifies only when a different row object is selected.
                if (_selectedCodition != value)
                {
                    _selectedCodition = value;
                    RaisePropertyChanged("SelectedCodition");
                }
            }
        }

        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                // A null record is ignored, so the last selection stays in place when the grid
                // clears its current row.
                if (value != null)
                {
                    _currentRow = value;
                    // DataItemIndex indexes the details list directly, so the grid's item order
                    // must match that list. Record index 2 selects
                    // t_customer_condition_details[2].
                    var test = ((Infragistics.Windows.DataPresenter.DataRecord)_currentRow).DataItemIndex;
                    SelectedCodition = CustomerConditionList.t_customer_condition_details[test];
                    RaisePropertyChanged("CurrentRow");
                }
            }
        }

        #endregion public property

        /// <summary>
        /// Compares counts only: two "(" and one ")" give 2 against 1 and return the E9999 message.
        /// Equal counts return an empty string, which SaveCustomerCondition filters out.
        /// </summary>
        private string ParenthesisCheck()
        {
            var calCount1 = CustomerConditionList.t_customer_condition_details.Where(x => x.previous_parenthesis == "(").Count();
            var calCount2 = CustomerConditionList.t_customer_condition_details.Where(x => x.after_parenthesis == ")").Count();

            if (calCount1 != calCount2)
            {
                //「{0}」を正しく入力してください。
                return ShowMessage.GetErrorMessage(MessageError.E9999, new[] { "括弧が正常に設定されていません。" });
            }

            return string.Empty;
        }
    }
}

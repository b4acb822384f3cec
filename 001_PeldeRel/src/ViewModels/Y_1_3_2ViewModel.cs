/*
 * Backs the department registration screen. Its overrides give the shared master-detail base the
 * department model, its validation, its change flag and the department service calls for load,
 * post and delete. Assigning Departments, including through the base's Model property, stores the
 * instance, notifies the view and starts an asynchronous lookup that fills the three bank code and
 * name pairs from the model's bank ids. SetListner must run again for each new Departments
 * instance, so that edits to the code or name keep refreshing the save commands.
 */
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_1_3_2 部門登録画面のViewModel
    /// </summary>
    public class Y_1_3_2ViewModel : MasterDetailViewModelBase<m_departments>
    {
        #region フィールド
        /// <summary>
        /// 当画面名
        /// </summary>
        private const string myWindowName = "Y_1_3_2";

        /// <summary>
        /// 参照画面名
        /// </summary>
        private const string referenceWindowName = "Y_1_3_2_";

        /// <summary>
        /// 部門情報
        /// </summary>
        private m_departments _m_departments = new m_departments();

        /// <summary>
        /// 銀行1のコード（部門の銀行1のidのもの）
        /// </summary>
        private string _bankCode1;

        /// <summary>
        /// 銀行1の名称（部門の銀行1のidのもの）
        /// </summary>
        private string _bankName1;

        /// <summary>
        /// 銀行2のコード（部門の銀行2のidのもの）
        /// </summary>
        private string _bankCode2;

        /// <summary>
        /// 銀行2の名称（部門の銀行2のidのもの）
        /// </summary>
        private string _bankName2;

        /// <summary>
        /// 銀行3のコード（部門の銀行3のidのもの）
        /// </summary>
        private string _bankCode3;

        /// <summary>
        /// 銀行3の名称（部門の銀行3のidのもの）
        /// </summary>
        private string _bankName3;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>VisualStudioのデザイナを使用する場合に必要</remarks>
        public Y_1_3_2ViewModel() : base(myWindowName, referenceWindowName)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="paramProcessingFlag">遷移元の処理フラグ</param>
        /// <param name="paramId">選択された行の部門id</param>
        /// <param name="paramParentName">親画面</param>
        public Y_1_3_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
            : base(myWindowName, referenceWindowName, paramProcessingFlag, paramId, paramParentName)
        {
        }
        #endregion

        #region 画面ごとの処理
        /// <summary>
        /// Model passes straight through to Departments, so whatever the base assigns here also
        /// runs the Departments setter and its bank lookup.
        /// </summary>
        protected override m_departments Model { get { return Departments; } set { Departments = value; } }

        /// <summary>
        /// Keep this string in step with the Departments property name, because it is the name this
        /// screen reports to the base for its model property.
        /// </summary>
        protected override string ModelPropertyName { get { return "Departments"; } }

        protected override string ItemName { get { return "部門"; } }

        /// <summary>
        /// Writes the id straight onto the model; a null id marks the model as new under IsNew
        /// below.
        /// </summary>
        protected override void SetId(m_departments model, int? id) { model.id = id; }

        /// <summary>
        /// New means no id; HasNoId below uses the same test.
        /// </summary>
        protected override bool IsNew(m_departments model) { return model.id == null; }

        /// <summary>
        /// The change flag lives on the model itself, so a replaced Departments instance brings its
        /// own flag with it.
        /// </summary>
        protected override bool IsChanged(m_departments model) { return model.IsChanged; }

        protected override void SetChanged(m_departments model, bool value) { model.IsChanged = value; }

        /// <summary>
        /// Hands the model's updater and update time to SetLastUpdId.
        /// </summary>
        protected override void SetLastUpdIdFrom(m_departments model) { SetLastUpdId(model.updated_user, model.updated_at); }

        /// <summary>
        /// Validation is delegated to the model: IsRegistValid gives the yes/no answer and
        /// RegistValid returns the list of strings it reports.
        /// </summary>
        protected override bool IsRegistValid(m_departments model) { return model.IsRegistValid(); }

        protected override List<string> RegistValid(m_departments model) { return model.RegistValid(); }

        // Search is only reached when the ID is not null.
        protected override bool HasNoId(m_departments model) { return model.id == null; }

        /// <summary>
        /// model.id.Value throws InvalidOperationException when id is null, so this is only for a
        /// department that already has an id; the delete call below has the same precondition.
        /// </summary>
        protected override Task<ApiResultModel> GetByIdAsync(m_departments model) { return new DepartmentServices().GetDepartmentsByIdAsync(model.id.Value); }

        protected override Task<ApiResultModel> PostAsync(m_departments model) { return new DepartmentServices().PostDepartmentsByOrKeyAsync(model); }

        protected override Task<ApiResultModel> DeleteAsync(m_departments model) { return new DepartmentServices().DeleteDepartmentstAsync(model.id.Value); }
        #endregion

        #region プロパティ - m_departments
        /// <summary>
        /// 部門情報からのModel
        /// </summary>
        public m_departments Departments
        {
            get
            {
                return _m_departments;
            }
            set
            {
                // The same instance is ignored, so reassigning Departments with the current object
                // raises no change notification.
                if (_m_departments == value)
                    return;
                // The field is written before SetBankCodeNames runs, so the staleness check in
                // that method compares the requested model against this new value.
                _m_departments = value;
                // The notification goes out before the bank fields are refreshed, so the view
                // shows the new department with the previous bank codes until the lookup
                // completes.
                RaisePropertyChanged("Departments");
                // 銀行1～3のコードと名称を部門の銀行idから設定
                SetBankCodeNames(value);
            }
        }

        /// <summary>
        /// 銀行1のコード
        /// </summary>
        public string BankCode1
        {
            get
            {
                return _bankCode1;
            }
            set
            {
                _bankCode1 = value;
                RaisePropertyChanged("BankCode1");
            }
        }

        /// <summary>
        /// 銀行1の名称
        /// </summary>
        public string BankName1
        {
            get
            {
                return _bankName1;
            }
            set
            {
                _bankName1 = value;
                RaisePropertyChanged("BankName1");
            }
        }

        /// <summary>
        /// 銀行2のコード
        /// </summary>
        public string BankCode2
        {
            get
            {
                return _bankCode2;
            }
            set
            {
                _bankCode2 = value;
                RaisePropertyChanged("BankCode2");
            }
        }

        /// <summary>
        /// 銀行2の名称
        /// </summary>
        public string BankName2
        {
            get
            {
                return _bankName2;
            }
            set
            {
                _bankName2 = value;
                RaisePropertyChanged("BankName2");
            }
        }

        /// <summary>
        /// 銀行3のコード
        /// </summary>
        public string BankCode3
        {
            get
            {
                return _bankCode3;
            }
            set
            {
                _bankCode3 = value;
                RaisePropertyChanged("BankCode3");
            }
        }

        /// <summary>
        /// 銀行3の名称
        /// </summary>
        public string BankName3
        {
            get
            {
                return _bankName3;
            }
            set
            {
                _bankName3 = value;
                RaisePropertyChanged("BankName3");
            }
        }

        /// <summary>
        /// 部門の銀行1～3のidから銀行のコードと名称を設定する
        /// </summary>
        /// <param name="model">部門情報</param>
        private async void SetBankCodeNames(m_departments model)
        {
            // The method is async void, so nothing awaits it and every failure has to be handled
            // inside this try; several lookups can be in flight when Departments changes quickly.
            try
            {
                // A null list from the utility becomes an empty one, so the lookups below find
                // nothing and all six bank properties are cleared to null instead of throwing.
                var banks = await new CommonUtility().GetBankListAsync(false) ?? new List<m_banks>();
                // 取得中に部門情報が置き換わった場合は設定しない
                if (model != Departments)
                    return;
                // Each lookup matches by id, and a bank id with no match gives null code and name,
                // overwriting what was shown for the previous department. Example: bank ids 3, 7
                // and 9 with only bank 3 in the list leave BankCode1 and BankName1 filled and
                // pairs 2 and 3 empty.
                var bank1 = banks.FirstOrDefault(x => x.id == model?.m_bank_id1);
                var bank2 = banks.FirstOrDefault(x => x.id == model?.m_bank_id2);
                var bank3 = banks.FirstOrDefault(x => x.id == model?.m_bank_id3);
                BankCode1 = bank1?.bank_cd;
                // The name shown for each bank is the matched bank's branch name field.
                BankName1 = bank1?.bank_branch_name;
                BankCode2 = bank2?.bank_cd;
                BankName2 = bank2?.bank_branch_name;
                BankCode3 = bank3?.bank_cd;
                BankName3 = bank3?.bank_branch_name;
            }
            catch (Exception)
            {
                // システムエラー
                this.CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070, null));
            }
        }

        #endregion

        #region SetListener

        /// <summary>
        /// 変更検知プロパティ欄
        /// </summary>
        protected override void SetListner()
        {
            // The listener watches only the object passed here. Every time Departments is replaced with
            // a new instance, this method has to be called again, or the save buttons stop
            // reacting to input.
            var _ln = new PropertyChangedEventListener(_m_departments);
            #region 部門の必須項目一覧
            //部門コード
            _ln.RegisterHandler(() => _m_departments.department_cd, (s, e) =>
            {
                // Each required field re-evaluates the save command states, because IsRegistValid
                // depends on both fields.
                RaiseCanExecuteChanged();
            });

            //部門名
            _ln.RegisterHandler(() => _m_departments.department_name, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });

            #endregion

        }
        #endregion
    }
}

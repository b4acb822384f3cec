/*
 * Supplies the bank-specific parts of a generic master-detail edit screen: which model instance is
 * edited, how a new record is told from an existing one, how it is validated, and which
 * BankServices calls fetch, post and delete it. The Model override routes through the Banks
 * property, so every assignment from the base class raises the "Banks" change notification.
 * SetListner watches four required bank fields on the current instance and re-checks command
 * availability whenever one of them changes.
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
    /// Y_1_5_2 銀行登録画面のViewModel
    /// </summary>
    public class Y_1_5_2ViewModel : MasterDetailViewModelBase<m_banks>
    {
        #region フィールド
        /// <summary>
        /// 当画面名
        /// </summary>
        private const string myWindowName = "Y_1_5_2";

        /// <summary>
        /// 参照画面名
        /// </summary>
        private const string referenceWindowName = "Y_1_5_2_";

        /// <summary>
        /// 銀行情報
        /// </summary>
        private m_banks _m_banks = new m_banks();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>VisualStudioのデザイナを使用する場合に必要</remarks>
        public Y_1_5_2ViewModel() : base(myWindowName, referenceWindowName)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="paramProcessingFlag">遷移元の処理フラグ</param>
        /// <param name="paramId">選択された行の銀行id</param>
        /// <param name="paramParentName">親画面</param>
        public Y_1_5_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
            : base(myWindowName, referenceWindowName, paramProcessingFlag, paramId, paramParentName)
        {
        }
        #endregion

        #region 画面ごとの処理
        /// <summary>
        /// Reads and writes go through Banks, so setting Model to a different instance notifies the
        /// view exactly as setting Banks would.
        /// </summary>
        protected override m_banks Model { get { return Banks; } set { Banks = value; } }

        /// <summary>
        /// Matches the name raised by the Banks setter.
        /// </summary>
        protected override string ModelPropertyName { get { return "Banks"; } }

        protected override string ItemName { get { return "銀行"; } }

        protected override void SetId(m_banks model, int? id) { model.id = id; }

        /// <summary>
        /// Both null and 0 mean new: a fresh m_banks with id null is new, one with id 0 is new, and
        /// one with id 5 is existing.
        /// </summary>
        protected override bool IsNew(m_banks model) { return model.id == null || model.id == 0; }

        protected override bool IsChanged(m_banks model) { return model.IsChanged; }

        protected override void SetChanged(m_banks model, bool value) { model.IsChanged = value; }

        /// <summary>
        /// Passes the loaded record's last updater and update time to the base class.
        /// </summary>
        protected override void SetLastUpdIdFrom(m_banks model) { SetLastUpdId(model.updated_user, model.updated_at); }

        /// <summary>
        /// Gives only a pass/fail answer; RegistValid below returns the individual messages for the
        /// same model.
        /// </summary>
        protected override bool IsRegistValid(m_banks model) { return model.IsRegistValid(); }

        protected override List<string> RegistValid(m_banks model) { return model.RegistValid(); }

        // Search is only reached when the ID is neither null nor 0; a direct call with ID 0 does nothing.
        protected override bool HasNoId(m_banks model) { return model.id == 0; }

        /// <summary>
        /// GetValueOrDefault turns a null id into 0, so a model without an id requests bank 0.
        /// </summary>
        protected override Task<ApiResultModel> GetByIdAsync(m_banks model) { return new BankServices().GetBanksByIdAsync(model.id.GetValueOrDefault()); }

        protected override Task<ApiResultModel> PostAsync(m_banks model) { return new BankServices().PostBanksByOrKeyAsync(model); }

        /// <summary>
        /// A null id becomes 0 here too.
        /// </summary>
        protected override Task<ApiResultModel> DeleteAsync(m_banks model) { return new BankServices().DeleteDepartmentstAsync(model.id.GetValueOrDefault()); }
        #endregion

        #region プロパティ - m_banks
        /// <summary>
        /// バンク情報からのModel
        /// </summary>
        public m_banks Banks
        {
            get
            {
                return _m_banks;
            }
            set
            {
                // Compares references: reassigning the same instance raises nothing, while a
                // different instance with identical values still raises "Banks".
                if (_m_banks == value)
                    return;
                _m_banks = value;
                RaisePropertyChanged("Banks");
            }
        }

        #endregion

        #region SetListener

        /// <summary>
        /// 変更検知プロパティ欄
        /// </summary>
        protected override void SetListner()
        {
            // The listener is bound to the object held in _m_banks at this moment; if Banks is
            // later replaced, these handlers keep watching the old instance.
            var _ln = new PropertyChangedEventListener(_m_banks);
            #region 銀行の必須項目一覧
            //銀行コード
            _ln.RegisterHandler(() => _m_banks.bank_cd, (s, e) =>
            {
                // Re-evaluates command availability, so commands can enable or disable as required
                // fields are filled or cleared.
                RaiseCanExecuteChanged();
            });

            //銀行名
            _ln.RegisterHandler(() => _m_banks.bank_name, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });

            //支店コード
            _ln.RegisterHandler(() => _m_banks.branch_cd, (s, e) =>
            {
                RaiseCanExecuteChanged();
            });

            //支店名
            _ln.RegisterHandler(() => _m_banks.branch_name, (s, e) =>
            {
                // Only these four fields are watched; edits to other bank properties do not
                // trigger a re-check.
                RaiseCanExecuteChanged();
            });

            #endregion

        }
        #endregion
    }
}

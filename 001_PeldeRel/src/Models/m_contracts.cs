/*
 * Holds one contract record's fields (identifiers, names, the contract period, shop, version,
 * capacity and count limits, service settings and audit columns) as a Livet NotificationObject.
 * Each setter returns early when the new value equals the stored one; otherwise it stores the
 * value and raises PropertyChanged, naming the property through a lambda. The class has no
 * validation, derived values or links between fields. Nullable members start null, except
 * service_kubun and use_of_old_style_printing, which start at 0.
 */
using System;
using System.Windows;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// No setter here rejects a value: each accepts anything of its type, including null for the
    /// nullable members, and no error reporting interface is implemented.
    /// </summary>
    public class m_contracts : NotificationObject
    {
        #region プロパティ

        /// <summary>
        /// A plain int, so 0 is both the default and a storable value; the class cannot tell an
        /// unset id from an id of 0.
        /// </summary>
        private int _m_contract_id;
        /// <summary>
        /// 契約ID
        /// </summary>
        /// 
        public int m_contract_id
        {
            get
            { return this._m_contract_id; }
            set
            { 
                // Reassigning the same id raises no PropertyChanged.
                if (_m_contract_id == value) return;
                _m_contract_id = value;
                // The lambda form lets Livet read the property name from the expression tree, so
                // the notified name follows the property if it is renamed.
                RaisePropertyChanged(() => m_contract_id);
            }
        }

        private string _contract_number;
        /// <summary>
        /// 契約番号
        /// </summary>
        public string contract_number
        {
            get
            { return this._contract_number; }
            set
            { 
                // String == is ordinal and case-sensitive, so changing "a" to "A" counts as a
                // change and is announced.
                if (_contract_number == value) return;
                _contract_number = value;
                RaisePropertyChanged(() => contract_number);
            }
        }

        private string _company_name;
        /// <summary>
        /// 契約先会社名/団体名
        /// </summary>
        public string company_name
        {
            get
            { return this._company_name; }
            set
            { 
                if (_company_name == value) return;
                _company_name = value;
                RaisePropertyChanged(() => company_name);
            }
        }

        private string _department_name;
        /// <summary>
        /// 契約先部署名
        /// </summary>
        public string department_name
        {
            get
            { return this._department_name; }
            set
            { 
                if (_department_name == value) return;
                _department_name = value;
                RaisePropertyChanged(() => department_name);
            }
        }

        /// <summary>
        /// A non-nullable DateTime, so a fresh instance holds DateTime.MinValue rather than null
        /// until a start date is assigned.
        /// </summary>
        private DateTime _contract_period_start;
        /// <summary>
        /// 契約期間開始日
        /// </summary>
        public DateTime contract_period_start
        {
            get
            { return this._contract_period_start; }
            set
            { 
                // DateTime equality compares ticks and ignores Kind, so assigning the same instant
                // with a different Kind stores nothing and raises nothing.
                if (_contract_period_start == value) return;
                _contract_period_start = value;
                RaisePropertyChanged(() => contract_period_start);
            }
        }

        /// <summary>
        /// Null is a state distinct from any date, and nothing here checks that a set end falls
        /// after contract_period_start.
        /// </summary>
        private DateTime? _contract_period_end;
        /// <summary>
        /// 契約期間終了日
        /// </summary>
        public DateTime? contract_period_end
        {
            get
            { return this._contract_period_end; }
            set
            { 
                if (_contract_period_end == value) return;
                _contract_period_end = value;
                RaisePropertyChanged(() => contract_period_end);
            }
        }

        private string _shop_code;
        /// <summary>
        /// 店舗コード
        /// </summary>
        public string shop_code
        {
            get
            { return this._shop_code; }
            set
            { 
                if (_shop_code == value) return;
                _shop_code = value;
                RaisePropertyChanged(() => shop_code);
            }
        }

        private string _shop_name;
        /// <summary>
        /// 店舗名
        /// </summary>
        public string shop_name
        {
            get
            { return this._shop_name; }
            set
            { 
                if (_shop_name == value) return;
                _shop_name = value;
                RaisePropertyChanged(() => shop_name);
            }
        }

        /// <summary>
        /// Plain int, so it reads 0 until assigned, like m_contract_id.
        /// </summary>
        private int _m_version_id;
        /// <summary>
        /// バージョンID
        /// </summary>
        public int m_version_id
        {
            get
            { return this._m_version_id; }
            set
            { 
                if (_m_version_id == value) return;
                _m_version_id = value;
                RaisePropertyChanged(() => m_version_id);
            }
        }

        private int? _m_sidebar_category_id;
        /// <summary>
        /// サイドバーカテゴリーID
        /// </summary>
        public int? m_sidebar_category_id
        {
            get
            { return this._m_sidebar_category_id; }
            set
            { 
                if (_m_sidebar_category_id == value) return;
                _m_sidebar_category_id = value;
                RaisePropertyChanged(() => m_sidebar_category_id);
            }
        }

        /// <summary>
        /// byte? holds 0 to 255 or null; a wider value needs an explicit cast before it can reach
        /// this setter.
        /// </summary>
        private byte? _usage_limit;
        /// <summary>
        /// 利用可能制限
        /// </summary>
        public byte? usage_limit
        {
            get
            { return this._usage_limit; }
            set
            { 
                // Lifted comparison: null to null returns early, while null to 0 is a change and
                // is announced.
                if (_usage_limit == value) return;
                _usage_limit = value;
                RaisePropertyChanged(() => usage_limit);
            }
        }

        /// <summary>
        /// max_capacity, use_capacity, additional_capacity and capacity_limit are separate nullable
        /// ints; none is recalculated when another changes.
        /// </summary>
        private int? _max_capacity;
        /// <summary>
        /// 最大使用容量
        /// </summary>
        public int? max_capacity
        {
            get
            { return this._max_capacity; }
            set
            { 
                if (_max_capacity == value) return;
                _max_capacity = value;
                RaisePropertyChanged(() => max_capacity);
            }
        }

        private int? _use_capacity;
        /// <summary>
        /// 使用済み容量
        /// </summary>
        public int? use_capacity
        {
            get
            { return this._use_capacity; }
            set
            { 
                if (_use_capacity == value) return;
                _use_capacity = value;
                RaisePropertyChanged(() => use_capacity);
            }
        }

        /// <summary>
        /// An int, so a fresh instance reports 0 creatable projects rather than an unknown count.
        /// </summary>
        private int _count_creatable_project;
        /// <summary>
        /// 作成可能プロジェクト数
        /// </summary>
        public int count_creatable_project
        {
            get
            { return this._count_creatable_project; }
            set
            { 
                if (_count_creatable_project == value) return;
                _count_creatable_project = value;
                RaisePropertyChanged(() => count_creatable_project);
            }
        }

        /// <summary>
        /// Kept apart from count_creatable_project; setting one never updates the other, so the two
        /// can differ.
        /// </summary>
        private int _setting_count_creatable_project;
        /// <summary>
        /// 変更申請　作成可能プロジェクト数
        /// </summary>
        public int setting_count_creatable_project
        {
            get
            { return this._setting_count_creatable_project; }
            set
            { 
                if (_setting_count_creatable_project == value) return;
                _setting_count_creatable_project = value;
                RaisePropertyChanged(() => setting_count_creatable_project);
            }
        }

        private int? _additional_capacity;
        /// <summary>
        /// 追加容量
        /// </summary>
        public int? additional_capacity
        {
            get
            { return this._additional_capacity; }
            set
            { 
                if (_additional_capacity == value) return;
                _additional_capacity = value;
                RaisePropertyChanged(() => additional_capacity);
            }
        }

        private int? _capacity_limit;
        /// <summary>
        /// 利用容量制限
        /// </summary>
        public int? capacity_limit
        {
            get
            { return this._capacity_limit; }
            set
            { 
                if (_capacity_limit == value) return;
                _capacity_limit = value;
                RaisePropertyChanged(() => capacity_limit);
            }
        }

        /// <summary>
        /// Null and 0 are different stored states here, and the class gives neither a special
        /// meaning.
        /// </summary>
        private int? _download_limit;
        /// <summary>
        /// ダウンロード回数制限
        /// </summary>
        public int? download_limit
        {
            get
            { return this._download_limit; }
            set
            { 
                if (_download_limit == value) return;
                _download_limit = value;
                RaisePropertyChanged(() => download_limit);
            }
        }

        /// <summary>
        /// Starts at 0 rather than null, so a fresh instance reads 0. Assigning null later counts
        /// as a change and raises PropertyChanged.
        /// </summary>
        private int? _service_kubun = 0;
        /// <summary>
        /// サービス区分
        /// </summary>
        public int? service_kubun
        {
            get
            { return this._service_kubun; }
            set
            { 
                if (_service_kubun == value) return;
                _service_kubun = value;
                RaisePropertyChanged(() => service_kubun);
            }
        }

        /// <summary>
        /// Also starts at 0. The type accepts any int or null, not only the 0 and 1 named in the
        /// summary, and nothing here narrows it.
        /// </summary>
        private int? _use_of_old_style_printing = 0;
        /// <summary>
        /// サービス利用初期値（0：利用無し/1：利用有り）
        /// </summary>
        public int? use_of_old_style_printing
        {
            get
            { return this._use_of_old_style_printing; }
            set
            { 
                if (_use_of_old_style_printing == value) return;
                _use_of_old_style_printing = value;
                RaisePropertyChanged(() => use_of_old_style_printing);
            }
        }

        /// <summary>
        /// The audit members below all start null and change only through their setters; nothing in
        /// this class stamps users or times on its own.
        /// </summary>
        private int? _created_user;
        /// <summary>
        /// 作成者
        /// </summary>
        public int? created_user
        {
            get
            { return this._created_user; }
            set
            { 
                if (_created_user == value) return;
                _created_user = value;
                RaisePropertyChanged(() => created_user);
            }
        }

        private DateTime? _created_at;
        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime? created_at
        {
            get
            { return this._created_at; }
            set
            { 
                if (_created_at == value) return;
                _created_at = value;
                RaisePropertyChanged(() => created_at);
            }
        }

        private int? _updated_user;
        /// <summary>
        /// 更新者
        /// </summary>
        public int? updated_user
        {
            get
            { return this._updated_user; }
            set
            { 
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged(() => updated_user);
            }
        }

        private DateTime? _updated_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get
            { return this._updated_at; }
            set
            { 
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged(() => updated_at);
            }
        }

        private DateTime? _deleted_at;
        /// <summary>
        /// 削除日時
        /// </summary>
        public DateTime? deleted_at
        {
            get
            { return this._deleted_at; }
            set
            { 
                if (_deleted_at == value) return;
                _deleted_at = value;
                RaisePropertyChanged(() => deleted_at);
            }
        }
        #endregion

        #region コンストラクタ
        #endregion
    }
}

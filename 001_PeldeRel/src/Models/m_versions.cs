/*
 * Holds one version-information row as Livet notifying properties. Each setter returns early when
 * the new value equals the stored one and otherwise stores it and raises a change notification.
 * There is no validation, no changed flag and no cloning here. service_kubun starts at 0 rather
 * than null, and the two non-nullable dates hold DateTime's default value until assigned.
 */
using Livet;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// バージョン情報管理　m_versions
    /// </summary>
    public class m_versions : NotificationObject
    {
        #region フィールド（メンバー変数）

        /// <summary>
        /// パラメータの内部蓄積用
        /// </summary>
        private int _id;

        /// サービス区分
        private int? _service_kubun = 0;

        /// バージョン情報
        /// </summary>
        private string _version_name;

        /// 前バージョンID
        private int? _pre_m_version_id;

        /// バージョン系列
        private decimal _version_lineage;

        /// アプリ名称
        /// </summary>
        private string _application_name;

        /// アプリパス
        /// </summary>
        private string _application_path;

        /// 配信期間(開始)
        /// </summary>
        private DateTime _delivery_date_start;

        /// 配信期間(終了)
        /// </summary>
        private DateTime? _delivery_date_end;

        /// バージョンアップ猶予
        /// </summary>
        private DateTime _version_upgrade_deadline;

        /// 未配信フラグ
        /// </summary>
        private byte _undelivered_flag;

        /// 概要説明
        /// </summary>
        private string _overview;

        /// 作成者 (create_user)
        /// </summary>
        private Nullable<int> _created_user;

        /// 作成日 (create_at)
        /// </summary>
        private Nullable<DateTime> _created_at;

        /// 更新者 (update_user)
        /// </summary>
        private Nullable<int> _updated_user;

        /// 更新日 (update_at)
        /// </summary>
        private DateTime? _updated_at;

        /// 削除日 (deleted_at)
        /// </summary>
        private Nullable<DateTime> _deleted_at;

        #endregion

        #region プロパティ

        /// <summary>
        /// ID
        /// </summary>
        public int id
        {
            get
            {
                return _id;
            }
            set                                                                                                                                                                                                                                                                    
            {
                // Every setter in this class follows one pattern: return early on an equal value
                // so that no notification fires, otherwise store the value and raise the
                // notification for the calling property.
                if (_id == value) { return; }
                _id = value;
                RaisePropertyChanged();
            }
        }



        /// <summary>
        /// バージョン情報
        /// </summary>
        public string version_name
        {
            get
            {
                return _version_name;
            }
            set
            {
                // String == compares by value, so setting an empty string over null counts as a
                // change and notifies.
                if (_version_name == value) { return; }
                _version_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 前バージョンID
        /// </summary>
        public Nullable<int> pre_m_version_id
        {
            get
            {
                return _pre_m_version_id;
            }
            set
            {
                // Nullable == is lifted: null equals null, but null and 0 differ. Setting 0 over
                // null therefore notifies, and setting null twice does not.
                if (_pre_m_version_id == value) { return; }
                _pre_m_version_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// バージョン系列
        /// </summary>
        public decimal version_lineage
        {
            get
            {
                return _version_lineage;
            }
            set
            {
                // Decimal equality ignores scale, so 1.0 equals 1.00. Setting 1.00 over 1.0 raises
                // nothing and keeps the stored 1.0 with its original scale.
                if (_version_lineage == value) { return; }
                _version_lineage = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// アプリ名称
        /// </summary>
        public string application_name
        {
            get
            {
                return _application_name;
            }
            set
            {
                if (_application_name == value) { return; }
                _application_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// アプリパス
        /// </summary>
        public string application_path
        {
            get
            {
                return _application_path;
            }
            set
            {
                if (_application_path == value) { return; }
                _application_path = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 配信期間(開始)
        /// </summary>
        public DateTime delivery_date_start
        {
            get
            {
                return _delivery_date_start;
            }
            set
            {
                // DateTime == compares ticks and ignores Kind. Assigning the same instant with a
                // different Kind raises nothing and keeps the old Kind. Until this is set, the
                // start holds DateTime's default value (year 1).
                if (_delivery_date_start == value) { return; }
                _delivery_date_start = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 配信期間(終了)
        /// </summary>
        public DateTime? delivery_date_end
        {
            get
            {
                return _delivery_date_end;
            }
            set
            {
                // Nullable, unlike the start, so an absent end is null rather than the default
                // date.
                if (_delivery_date_end == value) { return; }
                _delivery_date_end = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// バージョンアップ猶予
        /// </summary>
        public DateTime version_upgrade_deadline
        {
            get
            {
                return _version_upgrade_deadline;
            }
            set
            {
                // Not nullable, so an unassigned deadline reads as DateTime's default value (year
                // 1), not null.
                if (_version_upgrade_deadline == value) { return; }
                _version_upgrade_deadline = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 未配信フラグ
        /// </summary>
        public byte undelivered_flag
        {
            get
            {
                return _undelivered_flag;
            }
            set
            {
                // Stored as a byte, so assigned values must fit in 0 to 255.
                if (_undelivered_flag == value) { return; }
                _undelivered_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 概要説明
        /// </summary>
        public string overview
        {
            get
            {
                return _overview;
            }
            set
            {
                if (_overview == value) { return; }
                _overview = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// サービス区分
        /// </summary>
        public int? service_kubun
        {
            get
            {
                return _service_kubun;
            }
            set
            {
                // The field starts at 0, not null. Setting null is therefore a real change and
                // notifies, while setting 0 on a new instance does not.
                if (_service_kubun == value) { return; }
                _service_kubun = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 作成者 (create_user)
        /// </summary>
        public Nullable<int> created_user
        {
            get
            {
                return _created_user;
            }
            set
            {
                // The audit fields below use the same guard as every other setter and are only
                // stored and announced; nothing in this class fills them in.
                if (_created_user == value) { return; }
                _created_user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 作成日 (create_at)
        /// </summary>
        public Nullable<DateTime> created_at
        {
            get
            {
                return _created_at;
            }
            set
            {
                if (_created_at == value) { return; }
                _created_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 更新者 (update_user)
        /// </summary>
        public Nullable<int> updated_user
        {
            get
            {
                return _updated_user;
            }
            set
            {
                if (_updated_user == value) { return; }
                _updated_user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 更新日 (update_at)
        /// </summary>
        public DateTime? updated_at
        {
            get
            {
                return _updated_at;
            }
            set
            {
                // Like the other nullable dates, null and a value differ, so clearing a stored
                // update time notifies.
                if (_updated_at == value) { return; }
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 削除日 (deleted_at)
        /// </summary>
        public Nullable<DateTime> deleted_at
        {
            get
            {
                return _deleted_at;
            }
            set
            {
                // Setting the same deletion time again raises nothing. A different Kind with equal
                // ticks also counts as equal here.
                if (_deleted_at == value) { return; }
                _deleted_at = value;
                RaisePropertyChanged();
            }
        }

        #endregion

    }
}

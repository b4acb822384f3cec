/*
 * Represents a staff row (code, name, department, phone, mail, status) together with the filter
 * and sort settings used to request such rows, as a Livet NotificationObject. Most setters store
 * the value and raise a notification only when it changes. invalid_flag is the exception that
 * links two properties: changing it rewrites the display text in status, which then raises its own
 * notification.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;

namespace PeldeRel.Models
{
    /// <summary>コンボボックス取得用の社員マスタ情報モデル</summary>
    public class OwnCompanyStaffsList : NotificationObject
    {
        /// <summary>状態フィルタ</summary>
        private int? _h_status;
        /// <summary>
        /// Nullable, so an unset filter stays null and is distinct from any status value.
        /// </summary>
        public int? h_status
        {
            get
            {
                return _h_status;
            }
            set
            {
                if (_h_status == value) return;
                _h_status = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>ソート条件</summary>
        private string _sort_item = "staff_cd";
        /// <summary>
        /// Defaults to staff_cd, so a new instance already sorts by that key before anything is
        /// assigned.
        /// </summary>
        public string sort_item
        {
            get
            {
                return _sort_item;
            }
            set
            {
                if (_sort_item == value) return;
                _sort_item = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>ソート(昇順)</summary>
        private bool _ascending;
        /// <summary>
        /// ascending, descending and sort_condition are three separate fields, and no setter here
        /// keeps them consistent with each other.
        /// </summary>
        public bool ascending
        {
            get
            {
                return _ascending;
            }
            set
            {
                if (_ascending == value) return;
                _ascending = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>ソート(降順)</summary>
        private bool _descending;
        public bool descending
        {
            get
            {
                return _descending;
            }
            set
            {
                if (_descending == value) return;
                _descending = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>ソート条件(descending or ascending)</summary>
        private string _sort_condition;
        public string sort_condition
        {
            get
            {
                return _sort_condition;
            }
            set
            {
                if (_sort_condition == value) return;
                _sort_condition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>コード</summary>
        private string _staff_cd;
        public string staff_cd
        {
            get
            {
                return _staff_cd;
            }
            set
            {
                if (_staff_cd == value) return;
                _staff_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>氏名</summary>
        private string _staff_name;
        public string staff_name
        {
            get
            {
                return _staff_name;
            }
            set
            {
                if (_staff_name == value) return;
                _staff_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>部署</summary>
        private string _department_name;
        public string department_name
        {
            get
            {
                return _department_name;
            }
            set
            {
                if(_department_name == value)return;
                _department_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>携帯電話番号</summary>
        private string _mobile_number;
        public string mobile_number
        {
            get
            {
                return _mobile_number;
            }
            set
            {
                if(_mobile_number == value)return;
                _mobile_number = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>メールアドレス</summary>
        private string _email;
        public string email
        {
            get
            {
                return _email;
            }
            set
            {
                if(_email == value)return;
                _email = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>状態</summary>
        private int _invalid_flag;
        public int invalid_flag
        {
            get
            {
                return _invalid_flag;
            }
            set
            {
                // Only a change rewrites status: 1 gives the invalid label and any other value
                // gives an empty string. Because the field starts at 0 and status at null,
                // assigning 0 to a new instance leaves status null rather than empty.
                if (_invalid_flag != value)
                {
                    _invalid_flag = value;
                    if(value == 1)
                    {
                        // Goes through the status setter, so status raises its own notification
                        // before invalid_flag's.
                        status = "無効";
                    }
                    else
                    {
                        status = "";
                    }
                }
                // Sits outside the change check, so invalid_flag raises a notification on every
                // assignment, including repeats of the same value.
                RaisePropertyChanged();
            }
        }

        /// <summary>状態(有効/無効)</summary>
        private string _status;
        public string status
        {
            get
            {
                return _status;
            }
            set
            {
                // status can also be assigned directly, in which case it may not match
                // invalid_flag until that flag next changes.
                if(_status == value)return;
                _status = value;
                RaisePropertyChanged();
            }
        }

    }
}

/*
 * Holds one slip template as a bindable object: a header row's fields plus two lists of detail
 * rows. It extends Livet's NotificationObject, so each setter calls RaisePropertyChanged to raise
 * PropertyChanged for any listener. Every scalar setter compares the new value with the stored one
 * and returns early when they are equal, so assigning the same value raises no event. The two list
 * properties notify only when a different list instance is assigned; adding or removing items in
 * the current list raises nothing.
 */
using Livet;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace PeldeRel.Models
{
    /// <summary>
    /// 伝票テンプレート（ヘッダー＋明細）：モデルクラス
    /// </summary>
    public class SlipTemplateHeadersModel : NotificationObject
    {
        #region Entityからの引き継ぎ項目
        /// <summary>
        /// The string passed to RaisePropertyChanged in each setter must match the property name
        /// exactly; renaming a property without changing its string leaves bindings to the new name
        /// without updates.
        /// </summary>
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // The early return keeps a repeated assignment from firing PropertyChanged; for
                // example, setting id to 7 twice raises the event once.
                if (_id == value)
                    return;
                _id = value;
                RaisePropertyChanged("id");
            }
        }

        private int _m_contract_id;
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                if (_m_contract_id == value)
                    return;
                _m_contract_id = value;
                RaisePropertyChanged("m_contract_id");
            }
        }

        private string _template_name;
        public string template_name
        {
            get { return _template_name; }
            set
            {
                if (_template_name == value)
                    return;
                _template_name = value;
                RaisePropertyChanged("template_name");
            }
        }

        private int? _created_user;
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                // Nullable comparison is lifted: null over null returns early, while 5 over null
                // or null over 5 stores the value and notifies.
                if (_created_user == value)
                    return;
                _created_user = value;
                RaisePropertyChanged("created_user");
            }
        }

        private DateTime? _created_at;
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind counts as unchanged and is not stored.
                if (_created_at == value)
                    return;
                _created_at = value;
                RaisePropertyChanged("created_at");
            }
        }

        private int? _updated_user;
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value)
                    return;
                _updated_user = value;
                RaisePropertyChanged("updated_user");
            }
        }

        private DateTime? _updated_at;
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value)
                    return;
                _updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }

        private DateTime? _deleted_at;
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                if (_deleted_at == value)
                    return;
                _deleted_at = value;
                RaisePropertyChanged("deleted_at");
            }
        }

        private bool _IsChecked;
        /// <summary>
        /// Excluded from Newtonsoft.Json serialization, so a selection state set in the UI is
        /// neither written nor read with the template's JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;
                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Starts as an empty list, so callers can read or add to it before any assignment; it
        /// becomes null only if null is assigned.
        /// </summary>
        private List<SlipTemplateDetailsModel> _t_project_slip_template_details = new List<SlipTemplateDetailsModel>();
        public List<SlipTemplateDetailsModel> t_project_slip_template_details
        {
            get { return _t_project_slip_template_details; }
            set
            {
                // This is a reference comparison: assigning the same list after changing its
                // contents raises no event, so a listener sees content changes only when a new
                // list instance is assigned.
                if (this._t_project_slip_template_details != value)
                {
                    this._t_project_slip_template_details = value;
                    this.RaisePropertyChanged("t_project_slip_template_details");
                }
            }
        }
        /// <summary>
        /// Holds the same element type as the other list; the two are kept as separate instances
        /// with separate change notification.
        /// </summary>
        private List<SlipTemplateDetailsModel> _t_purchase_slip_template_details = new List<SlipTemplateDetailsModel>();
        public List<SlipTemplateDetailsModel> t_purchase_slip_template_details
        {
            get { return _t_purchase_slip_template_details; }
            set
            {
                if (this._t_purchase_slip_template_details != value)
                {
                    this._t_purchase_slip_template_details = value;
                    this.RaisePropertyChanged("t_purchase_slip_template_details");
                }
            }
        }
        #endregion
    }
}

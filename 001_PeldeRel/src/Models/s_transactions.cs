/*
 * Holds one bindable int, m_contract_id, which starts at 0 and raises a change notification only
 * when a different value is assigned.
 */
using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// 取引先情報画面情報
    /// </summary>
    public class s_transactions : NotificationObject
	{
        private int _m_contract_id;
        public int m_contract_id
        {
            get
            {
                return _m_contract_id;
            }
            set
            {
                if (_m_contract_id == value)
                    return;
                _m_contract_id = value;
                RaisePropertyChanged();
           
            }
        }

    }
}

/*
 * Adds screen-only state to the inherited m_taxs record: a list of default rates and a bool that
 * mirrors into default_flag.
 */
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 税情報（画面項目）
    /// </summary>
    public class m_taxs_detail : m_taxs
    {
        private List<m_taxs> _m_tax_defaults;
        /// <summary>
        /// デフォルト税率リスト
        /// </summary>
        public List<m_taxs> m_tax_defaults
        {
            get
            {
                return _m_tax_defaults;
            }
            set
            {
                // Reference comparison: another list with equal items still notifies; editing the
                // current list in place never does.
                if (_m_tax_defaults == value)
                    return;
                _m_tax_defaults = value;
                RaisePropertyChanged();
            }
        }

        private bool _default_flag_checked;
        /// <summary>
        /// デフォルト税率プロパティ
        /// </summary>
        public bool default_flag_checked
        {
            get { return _default_flag_checked; }
            set
            {
                if (_default_flag_checked == value)
                    return;
                _default_flag_checked = value;
                // Mapped before notifying, so true gives 1 and false gives 0 in default_flag.
                default_flag = _default_flag_checked ? 1 : 0;

                RaisePropertyChanged();
            }
        }
    }
}

/*
 * Extends the m_taxs tax record with a display name for showing it in lists. The setter skips
 * equal values and otherwise calls RaisePropertyChanged, which it inherits from m_taxs.
 */
namespace PeldeRel.Models
{
    #region Taxs
    /// <summary>
    /// 消費税
    /// </summary>
	public class Taxs : m_taxs
	{
        #region display_name
        private string _display_name;
        /// <summary>
        /// 表示名
        /// </summary>
        public string display_name
        {
            get { return _display_name; }
            set
            {
                if (this._display_name == value)
                    return;

                this._display_name = value;
                RaisePropertyChanged("display_name");
            }
        }
        #endregion
    }
    #endregion
}

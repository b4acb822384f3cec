/*
 * Base for detail view models, holding an IsInitialize flag and a helper that sets a slip header's
 * header and detail change flags to one value.
 */
using PeldeRel.Infrastructures;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    public class ViewModelDetail : ViewModelBase
    {
        public bool IsInitialize { get; set; } = true;

        /// <summary>
        /// 伝票ヘッダーと明細の変更フラグを設定する
        /// </summary>
        protected void SetIsChanged(slip_headers header, bool value = false)
        {
            if (header != null)
            {
                header.IsChangedHeader = value;
                header.IsChangedDetails = value;
            }
        }
    }
}

/*
 * Adds to ViewModelBase a visibility flag based on the login contract, and the hooks for saving
 * and applying search patterns. Screens supply SearchType and override the two methods.
 */
using PeldeRel.Enums;
using PeldeRel.Models;

namespace PeldeRel.Infrastructures
{
    public partial class ViewModelBase
    {
        /// <summary>
        /// 契約のサービス区分が1の利用者向けの項目を表示するか
        /// </summary>
        public static bool IsIxravoVisible
        {
            get
            {
                // A null login info, contract or service_kubun anywhere in this chain gives 0, so
                // the flag is false.
                var serviceKubun = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_contract?.service_kubun ?? 0;
                return serviceKubun == 1;
            }
        }

        /// <summary>
        /// 検索パターンの検索タイプ（検索パターンを使う画面でoverrideしてください）
        /// </summary>
        protected virtual OtherMasterEnums.SearchType SearchType { get; }

        /// <summary>
        /// 現在の検索条件から保存する検索パターンを作成します。
        /// </summary>
        /// <returns>検索パターン</returns>
        protected virtual t_search_conditions SearchConditionSaveData()
        {
            // Only the type and name are filled here; subclasses add their own conditions. Without
            // an override, SearchType is the enum's default value 0.
            return new t_search_conditions { search_type = (int)SearchType, search_name = ConditionName };
        }

        /// <summary>
        /// 検索パターンを検索条件に反映します。
        /// </summary>
        /// <param name="value">検索パターン</param>
        protected virtual void SetSearchConditions(t_search_conditions value)
        {
        }
    }
}

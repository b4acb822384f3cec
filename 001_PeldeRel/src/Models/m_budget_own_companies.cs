using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// m_budget_own_companiesテーブルのモデル
    /// </summary>
    public class m_budget_own_companies : NotificationObject
    {
    }
}

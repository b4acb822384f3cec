using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// m_budget_suppliersテーブルのモデル
    /// </summary>
    public class m_budget_suppliers : NotificationObject
    {
    }
}

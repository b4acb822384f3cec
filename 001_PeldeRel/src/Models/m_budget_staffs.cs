using Livet;

namespace PeldeRel.Models
{
    /// <summary>
    /// m_budget_staffsテーブルのモデル
    /// </summary>
    public class m_budget_staffs : NotificationObject
    {
    }
}

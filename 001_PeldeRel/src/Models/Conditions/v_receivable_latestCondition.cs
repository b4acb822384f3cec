using Livet;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// v_receivable_latestの検索条件
    /// </summary>
    public class v_receivable_latestCondition : NotificationObject
    {
    }
}

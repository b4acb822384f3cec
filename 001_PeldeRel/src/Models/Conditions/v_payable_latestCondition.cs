using Livet;

namespace PeldeRel.Models.Conditions
{
    /// <summary>
    /// v_payable_latestの検索条件
    /// </summary>
    public class v_payable_latestCondition : NotificationObject
    {
    }
}

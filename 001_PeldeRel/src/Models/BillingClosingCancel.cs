namespace PeldeRel.Models
{
    /// <summary>
    /// 請求締消し対象（取引先単位）。請求締め対象と同じ項目を持ちます
    /// </summary>
    public class BillingClosingCancel : BillingClosing
    {
    }
}

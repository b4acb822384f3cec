namespace PeldeRel.Models
{
    /// <summary>
    /// 個別支払締め対象（仕入単位）。個別支払締消し対象と同じ項目を持ちます
    /// </summary>
    public class PaymentClosingOne : PaymentClosingCancelOne
    {
    }
}

namespace PeldeRel.Converters.CSharpColorizer
{
    /// <summary>
    /// C#ソースの書式設定（表示の色分け）
    /// </summary>
    public class CSharpFormat
    {
    }
}

using System;

namespace PeldeRel.Controls
{
    /// <summary>
    /// 値の変更を通知するイベントを定義します。
    /// </summary>
    /// <param name="sender">イベント発行元</param>
    /// <param name="e">イベント情報</param>
    internal delegate void SelectedItemChangedExEventHandler(Object sender, SelectedItemChangedExEventArgs e);
}

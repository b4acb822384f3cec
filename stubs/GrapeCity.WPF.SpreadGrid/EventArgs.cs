// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): the event data of the grid's events.
using System;

namespace GrapeCity.Windows.SpreadGrid
{
    /// <summary>
    /// セル値の変更前
    /// </summary>
    public class CellValueChangingEventArgs : EventArgs
    {
        internal CellValueChangingEventArgs(int row, int column, object newValue)
        {
            Row = row;
            Column = column;
            NewValue = newValue;
        }

        public int Row { get; }

        public int Column { get; }

        public object NewValue { get; }

        /// <summary>true で変更を取り消します。</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// セル値の変更後
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
        internal CellValueChangedEventArgs(int row, int column, object newValue)
        {
            Row = row;
            Column = column;
            NewValue = newValue;
        }

        public int Row { get; }

        public int Column { get; }

        public object NewValue { get; }
    }

    /// <summary>
    /// セルに入った
    /// </summary>
    public class SpreadCellEnterEventArgs : EventArgs
    {
        internal SpreadCellEnterEventArgs()
        {
        }
    }

    /// <summary>
    /// セルから出た
    /// </summary>
    public class SpreadCellLeaveEventArgs : EventArgs
    {
        internal SpreadCellLeaveEventArgs(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }
    }

    /// <summary>
    /// セルの編集終了前
    /// </summary>
    public class SpreadCellEditEndingEventArgs : EventArgs
    {
        internal SpreadCellEditEndingEventArgs(CellPosition cellPosition)
        {
            CellPosition = cellPosition;
        }

        public CellPosition CellPosition { get; }
    }

    /// <summary>
    /// 編集要素の表示前
    /// </summary>
    public class EditElementShowingEventArgs : EventArgs
    {
        internal EditElementShowingEventArgs()
        {
        }
    }

    /// <summary>
    /// 行・列のサイズ変更の終了
    /// </summary>
    public class ResizeEventArgs : EventArgs
    {
        internal ResizeEventArgs()
        {
        }
    }
}

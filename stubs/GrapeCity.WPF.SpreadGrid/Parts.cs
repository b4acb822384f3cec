// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): positions, ranges, data fields,
// lines, row styles, headers and the small parameter classes the project uses.
using System.Windows.Input;
using System.Windows.Media;

namespace GrapeCity.Windows.SpreadGrid
{
    /// <summary>
    /// セル位置（行と列番号、または行と列名）
    /// </summary>
    public class CellPosition
    {
        public CellPosition(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public CellPosition(int row, string columnName)
        {
            Row = row;
            Column = -1;
            ColumnName = columnName;
        }

        internal CellPosition(int row, int column, string columnName)
        {
            Row = row;
            Column = column;
            ColumnName = columnName;
        }

        public int Row { get; }

        internal int Column { get; }

        public string ColumnName { get; }
    }

    /// <summary>
    /// セル範囲
    /// </summary>
    public class CellRange
    {
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int Row { get; }

        public int Column { get; }

        public int RowCount { get; }

        public int ColumnCount { get; }
    }

    /// <summary>
    /// 列のデータ項目
    /// </summary>
    public abstract class DataField
    {
    }

    /// <summary>
    /// データ項目：バインドする項目のプロパティ名
    /// </summary>
    public class PropertyDataField : DataField
    {
        public string Property { get; set; }
    }

    /// <summary>
    /// 罫線
    /// </summary>
    public class BorderLine
    {
        public BorderLine(Color color)
        {
            Color = color;
        }

        public BorderLine(Color color, BorderLineStyle style)
        {
            Color = color;
            Style = style;
        }

        internal Color Color { get; }

        internal BorderLineStyle Style { get; }
    }

    /// <summary>
    /// 交互に繰り返す行のスタイル
    /// </summary>
    public class AlternatingRow
    {
        public Brush Background { get; set; }
    }

    /// <summary>
    /// 行ヘッダ
    /// </summary>
    public class RowHeader
    {
        public bool IsVisible { get; set; } = true;
    }

    /// <summary>
    /// ボタンセルのコマンドに渡すパラメータ
    /// </summary>
    public class CellCommandParameter
    {
        internal CellCommandParameter(CellPosition cellPosition, object customCommandParameter)
        {
            CellPosition = cellPosition;
            CustomCommandParameter = customCommandParameter;
        }

        public CellPosition CellPosition { get; }

        public object CustomCommandParameter { get; }
    }

    /// <summary>
    /// HitTest の結果
    /// </summary>
    public class HitTestInfo
    {
    }

    /// <summary>
    /// HitTest の結果：セル上
    /// </summary>
    public class CellHitTestInfo : HitTestInfo
    {
        internal CellHitTestInfo(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }

        internal int ColumnIndex { get; }
    }

    /// <summary>
    /// PDF 出力の設定
    /// </summary>
    public class PrintPdfSettings
    {
        public int FitPagesWide { get; set; }

        public PrintHeader PrintColumnHeader { get; set; }

        public PrintHeader PrintRowHeader { get; set; }

        public PrintPageOrientation PageOrientation { get; set; }
    }

    /// <summary>
    /// グリッドの移動コマンド
    /// </summary>
    public class GridNavigationCommands
    {
        internal GridNavigationCommands(GcSpreadGrid grid)
        {
            MoveRight = new MoveRightCommand(grid);
        }

        /// <summary>アクティブセルを右のセルへ移します（行末では次の行の先頭へ）。</summary>
        public ICommand MoveRight { get; }

        private sealed class MoveRightCommand : ICommand
        {
            private readonly GcSpreadGrid _grid;

            internal MoveRightCommand(GcSpreadGrid grid)
            {
                _grid = grid;
            }

            public event System.EventHandler CanExecuteChanged
            {
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }

            public bool CanExecute(object parameter)
            {
                return _grid.ActiveCell != null;
            }

            public void Execute(object parameter)
            {
                _grid.MoveActiveCellRight();
            }
        }
    }
}

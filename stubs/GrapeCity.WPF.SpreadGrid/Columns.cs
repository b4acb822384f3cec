// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): columns, the column collection, the grid area
// and the column header.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace GrapeCity.Windows.SpreadGrid
{
    /// <summary>
    /// 列
    /// </summary>
    public class Column
    {
        internal Column()
        {
        }

        public string Name { get; set; }

        public string Header { get; set; }

        /// <summary>バインドする項目</summary>
        public DataField DataField { get; set; }

        public CellType CellType { get; set; }

        public double Width { get; set; } = 64.0;

        public bool IsVisible { get; set; } = true;

        public bool? CanUserResize { get; set; }

        public bool? Focusable { get; set; }

        public int TabIndex { get; set; }

        public CellHorizontalAlignment? HorizontalAlignment { get; set; }

        public CellVerticalAlignment? VerticalAlignment { get; set; }

        public Thickness? Padding { get; set; }

        public BorderLine BorderLeft { get; set; }

        public FontFamily FontFamily { get; set; }

        /// <summary>
        /// セルの書式（セル型・配置・余白・罫線・フォント）を既定に戻します。
        /// </summary>
        internal void ClearStyle()
        {
            CellType = null;
            HorizontalAlignment = null;
            VerticalAlignment = null;
            Padding = null;
            BorderLeft = null;
            FontFamily = null;
        }
    }

    /// <summary>
    /// 列のコレクション
    /// </summary>
    public class ColumnCollection : IEnumerable<Column>
    {
        private readonly GcSpreadGrid _grid;
        private readonly List<Column> _columns = new List<Column>();

        internal ColumnCollection(GcSpreadGrid grid)
        {
            _grid = grid;
        }

        public Column this[int index] => _columns[index];

        /// <summary>名前で列を返します（なければ null）。</summary>
        public Column this[string name] => _columns.Find(c => c.Name == name);

        public int Count => _columns.Count;

        /// <summary>末尾に count 列を追加します。</summary>
        public void Add(int count)
        {
            Insert(_columns.Count, count);
        }

        /// <summary>index の位置に count 列を挿入します。</summary>
        public void Insert(int index, int count)
        {
            var added = new List<Column>();
            for (int i = 0; i < count; i++)
            {
                added.Add(new Column());
            }

            _columns.InsertRange(index, added);
        }

        public void Clear()
        {
            RemoveRange(0, _columns.Count);
        }

        internal void RemoveRange(int index, int count)
        {
            foreach (Column column in _columns.GetRange(index, count))
            {
                _grid.ForgetColumn(column);
            }

            _columns.RemoveRange(index, count);
        }

        internal int IndexOf(Column column)
        {
            return _columns.IndexOf(column);
        }

        public IEnumerator<Column> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// グリッドの領域（列ヘッダなど）
    /// </summary>
    public abstract class SpreadGridArea
    {
        /// <summary>領域の row 行目、column 列目のセル</summary>
        public abstract Cell this[int row, int column] { get; }
    }

    /// <summary>
    /// 列ヘッダ
    /// </summary>
    public class ColumnHeader : SpreadGridArea
    {
        private readonly GcSpreadGrid _grid;
        private readonly Dictionary<Column, Dictionary<int, Cell>> _cells = new Dictionary<Column, Dictionary<int, Cell>>();

        internal ColumnHeader(GcSpreadGrid grid)
        {
            _grid = grid;
        }

        public bool IsVisible { get; set; } = true;

        /// <summary>列ヘッダの row 行目、column 列目のセル</summary>
        public override Cell this[int row, int column]
        {
            get
            {
                Column owner = _grid.Columns[column];
                if (!_cells.TryGetValue(owner, out Dictionary<int, Cell> cells))
                {
                    cells = new Dictionary<int, Cell>();
                    _cells.Add(owner, cells);
                }

                if (!cells.TryGetValue(row, out Cell cell))
                {
                    cell = new Cell(_grid, null, owner, row);
                    cells.Add(row, cell);
                }

                return cell;
            }
        }

        internal void Forget(Column column)
        {
            _cells.Remove(column);
        }
    }
}

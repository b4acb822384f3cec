// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): rows, the row collection and the
// cell collections. A row of a bound grid holds its item.
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Windows.SpreadGrid
{
    /// <summary>
    /// 行
    /// </summary>
    public class Row
    {
        private readonly GcSpreadGrid _grid;
        private readonly Dictionary<Column, Cell> _cells = new Dictionary<Column, Cell>();

        internal Row(GcSpreadGrid grid, object dataItem)
        {
            _grid = grid;
            DataItem = dataItem;
            Cells = new CellCollectionRow(this);
        }

        /// <summary>バインドされた項目（非バインドなら null）</summary>
        internal object DataItem { get; }

        public CellCollectionRow Cells { get; }

        public int Index => _grid.Rows.IndexOf(this);

        internal Cell GetCell(int column)
        {
            return GetCell(_grid.Columns[column]);
        }

        internal Cell GetCell(Column column)
        {
            if (!_cells.TryGetValue(column, out Cell cell))
            {
                cell = new Cell(_grid, this, column, -1);
                _cells.Add(column, cell);
            }

            return cell;
        }

        internal Cell FindCell(Column column)
        {
            _cells.TryGetValue(column, out Cell cell);
            return cell;
        }

        internal void Forget(Column column)
        {
            _cells.Remove(column);
        }
    }

    /// <summary>
    /// 行のセルのコレクション
    /// </summary>
    public class CellCollectionRow
    {
        private readonly Row _row;

        internal CellCollectionRow(Row row)
        {
            _row = row;
        }

        public Cell this[int column] => _row.GetCell(column);
    }

    /// <summary>
    /// グリッドのセルのコレクション
    /// </summary>
    public class CellCollection
    {
        private readonly GcSpreadGrid _grid;

        internal CellCollection(GcSpreadGrid grid)
        {
            _grid = grid;
        }

        public Cell this[int row, int column] => _grid[row, column];

        public Cell this[int row, string columnName] => _grid[row, _grid.ColumnIndexOf(columnName)];
    }

    /// <summary>
    /// 行のコレクション。バインド時は ItemsSource の項目ごとに 1 行です。
    /// </summary>
    public class RowCollection : IEnumerable<Row>
    {
        private readonly GcSpreadGrid _grid;
        private readonly List<Row> _rows = new List<Row>();

        internal RowCollection(GcSpreadGrid grid)
        {
            _grid = grid;
        }

        public Row this[int index] => _rows[index];

        public int Count => _rows.Count;

        /// <summary>
        /// 新しい行を末尾に追加し、アクティブ行にします（SelectionChanged が発生します）。バインド時は ItemsSource に新しい項目を追加します。
        /// </summary>
        public void AddNew()
        {
            if (_grid.ItemsSource == null)
            {
                _rows.Add(new Row(_grid, null));
            }
            else
            {
                _grid.AddNewItem();
            }

            _grid.ShiftActiveRow(_rows.Count - 1);
        }

        /// <summary>
        /// 追加した行を確定します（AddNew で項目は既に追加済みです）。
        /// </summary>
        public void CommitNew()
        {
        }

        /// <summary>
        /// すべての行を削除します。バインド時は ItemsSource の項目も削除します。
        /// </summary>
        public void Clear()
        {
            if (_grid.ItemsSource is IList list && !list.IsFixedSize && !list.IsReadOnly)
            {
                list.Clear();
            }

            _rows.Clear();
        }

        /// <summary>
        /// index から count 行を削除します。バインド時は ItemsSource のその項目も削除します。
        /// </summary>
        public void Remove(int index, int count)
        {
            List<Row> removed = _rows.GetRange(index, count);
            _rows.RemoveRange(index, count);
            if (_grid.ItemsSource is IList list && !list.IsFixedSize && !list.IsReadOnly)
            {
                foreach (Row row in removed)
                {
                    list.Remove(row.DataItem);
                }
            }
        }

        /// <summary>
        /// from から count 行を取り出し、残りの行の to の位置に入れます。グリッドの並びだけを変え、ItemsSource は変えません。
        /// アクティブ行は同じ行に付いて移ります（SelectionChanged が発生します）。
        /// </summary>
        public void Move(int from, int to, int count)
        {
            Row active = _grid.ActiveRow;
            List<Row> moved = _rows.GetRange(from, count);
            _rows.RemoveRange(from, count);
            _rows.InsertRange(to, moved);
            if (active != null)
            {
                _grid.ShiftActiveRow(_rows.IndexOf(active));
            }
        }

        internal int IndexOf(Row row)
        {
            return _rows.IndexOf(row);
        }

        internal void Add(Row row)
        {
            _rows.Add(row);
        }

        /// <summary>
        /// 行を項目の並びに作り直します。残る項目の行（とそのセルの書式）は引き継ぎます。
        /// </summary>
        internal void Reset(IEnumerable items)
        {
            var old = new List<Row>(_rows);
            _rows.Clear();
            if (items == null)
            {
                return;
            }

            foreach (object item in items)
            {
                Row row = old.Find(r => ReferenceEquals(r.DataItem, item));
                if (row != null)
                {
                    old.Remove(row);
                }

                _rows.Add(row ?? new Row(_grid, item));
            }
        }

        public IEnumerator<Row> GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

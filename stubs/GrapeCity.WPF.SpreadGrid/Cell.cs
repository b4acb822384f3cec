// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): a cell of the grid or of its
// column header. A cell of a bound row reads and writes its column's property of the row's item;
// other cells keep their own value.
using System.Windows;
using System.Windows.Media;

namespace GrapeCity.Windows.SpreadGrid
{
    /// <summary>
    /// セル
    /// </summary>
    public class Cell
    {
        private readonly GcSpreadGrid _grid;
        private object _value;
        private bool _hasValue;

        internal Cell(GcSpreadGrid grid, Row row, Column column, int headerRow)
        {
            _grid = grid;
            OwnerRow = row;
            OwnerColumn = column;
            HeaderRow = headerRow;
        }

        /// <summary>行（列ヘッダのセルでは null）</summary>
        internal Row OwnerRow { get; }

        internal Column OwnerColumn { get; }

        /// <summary>列ヘッダのセルの行番号（列ヘッダのセルでなければ -1）</summary>
        internal int HeaderRow { get; }

        private string BoundProperty
        {
            get
            {
                if (OwnerRow?.DataItem == null)
                {
                    return null;
                }

                string property = (OwnerColumn.DataField as PropertyDataField)?.Property;
                return string.IsNullOrEmpty(property) ? null : property;
            }
        }

        /// <summary>
        /// 値。バインドされた行では項目のプロパティの値です。
        /// 設定すると CellValueChanging／CellValueChanged が発生します。
        /// </summary>
        public object Value
        {
            get
            {
                string property = BoundProperty;
                if (property != null)
                {
                    return DataAccess.GetPath(OwnerRow.DataItem, property);
                }

                if (!_hasValue && HeaderRow == 0)
                {
                    return OwnerColumn.Header;
                }

                return _value;
            }

            set
            {
                if (OwnerRow == null)
                {
                    StoreValue(value);
                    return;
                }

                _grid.ChangeCellValue(this, value);
            }
        }

        /// <summary>
        /// 値の型に合わせて書き込みます。合わせられないときは false です。
        /// </summary>
        internal bool TryConvertForStore(object value, out object converted)
        {
            string property = BoundProperty;
            if (property == null)
            {
                converted = value;
                return true;
            }

            var type = DataAccess.GetPathType(OwnerRow.DataItem, property);
            if (type == null)
            {
                converted = null;
                return false;
            }

            return DataAccess.TryConvert(value, type, out converted);
        }

        internal void StoreValue(object value)
        {
            string property = BoundProperty;
            if (property != null)
            {
                DataAccess.SetPath(OwnerRow.DataItem, property, value);
                return;
            }

            _value = value;
            _hasValue = true;
        }

        /// <summary>
        /// 表示文字列。設定すると値として書き込みます。
        /// </summary>
        public string Text
        {
            get
            {
                CellType cellType = InheritedCellType;
                object value = Value;
                return cellType != null ? cellType.FormatText(value) : (value?.ToString() ?? "");
            }

            set
            {
                Value = value;
            }
        }

        /// <summary>セル型（このセルに個別に設定したもの）</summary>
        public CellType CellType { get; set; }

        /// <summary>実際に使われるセル型（セル、なければ列のもの）</summary>
        public CellType InheritedCellType => CellType ?? OwnerColumn.CellType;

        public int ColumnSpan { get; set; } = 1;

        public int RowSpan { get; set; } = 1;

        public object CellTipContent { get; set; }

        public DataTemplate CellTipContentTemplate { get; set; }

        public CellVerticalAlignment? VerticalAlignment { get; set; }

        public Thickness? Padding { get; set; }

        public Brush Background { get; set; }

        public Brush Foreground { get; set; }

        public FontFamily FontFamily { get; set; }

        public BorderLine BorderTop { get; set; }

        /// <summary>このスタンドインは編集要素を持たないため、常に false です。</summary>
        public bool IsEditing => false;

        public bool IsActive => OwnerRow != null && _grid.ActiveRow == OwnerRow && _grid.ActiveColumn == OwnerColumn;

        public CellPosition Position
        {
            get
            {
                int row = OwnerRow == null ? HeaderRow : _grid.Rows.IndexOf(OwnerRow);
                return new CellPosition(row, _grid.Columns.IndexOf(OwnerColumn), OwnerColumn.Name);
            }
        }
    }
}

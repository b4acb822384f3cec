// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): the grid control. It keeps its
// columns, rows, cell values and settings, binds rows to the items of ItemsSource, tracks the active
// cell and raises its events where values or the active cell change through its API. It draws nothing:
// no rendering engine, no editor, no PDF engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GrapeCity.Windows.SpreadGrid
{
    /// <summary>
    /// スプレッドグリッド
    /// </summary>
    public class GcSpreadGrid : Control
    {
        private const double RowHeaderWidth = 40.0;

        private IEnumerable _itemsSource;
        private int _activeRowIndex;
        private int _activeColumnIndex;

        public GcSpreadGrid()
        {
            Columns = new ColumnCollection(this);
            Rows = new RowCollection(this);
            Cells = new CellCollection(this);
            ColumnHeader = new ColumnHeader(this);
            RowHeader = new RowHeader();
            NavigationCommands = new GridNavigationCommands(this);
            AlternatingRows = new ObservableCollection<AlternatingRow>();
        }

        #region Events

        public event EventHandler<CellValueChangingEventArgs> CellValueChanging;

        public event EventHandler<CellValueChangedEventArgs> CellValueChanged;

        public event EventHandler<SpreadCellEnterEventArgs> CellEnter;

        public event EventHandler<SpreadCellLeaveEventArgs> CellLeave;

        public event EventHandler SelectionChanged;

#pragma warning disable CS0067 // raised only by user input, which this stand-in has none of
        /// <summary>セルの編集終了時（このスタンドインは編集要素を持たないため発生しません）</summary>
        public event EventHandler<SpreadCellEditEndingEventArgs> CellEditEnding;

        /// <summary>編集要素の表示時（このスタンドインは編集要素を持たないため発生しません）</summary>
        public event EventHandler<EditElementShowingEventArgs> EditElementShowing;

        /// <summary>ユーザーによるサイズ変更の終了時（このスタンドインでは発生しません）</summary>
        public event EventHandler<ResizeEventArgs> ResizeEnded;
#pragma warning restore CS0067

        #endregion

        #region Structure

        public ColumnCollection Columns { get; }

        public RowCollection Rows { get; }

        public CellCollection Cells { get; }

        public ColumnHeader ColumnHeader { get; }

        public RowHeader RowHeader { get; }

        public GridNavigationCommands NavigationCommands { get; }

        public ObservableCollection<AlternatingRow> AlternatingRows { get; }

        /// <summary>列数。増やすと末尾に列を追加し、減らすと末尾の列を削除します。</summary>
        public int ColumnCount
        {
            get
            {
                return Columns.Count;
            }

            set
            {
                if (value > Columns.Count)
                {
                    Columns.Add(value - Columns.Count);
                }
                else if (value < Columns.Count)
                {
                    Columns.RemoveRange(value, Columns.Count - value);
                }
            }
        }

        public int RowCount => Rows.Count;

        /// <summary>
        /// 行にバインドする項目。設定すると項目ごとに 1 行を作り、アクティブセルを先頭行に戻します。
        /// </summary>
        public IEnumerable ItemsSource
        {
            get
            {
                return _itemsSource;
            }

            set
            {
                if (_itemsSource is INotifyCollectionChanged oldNotifier)
                {
                    oldNotifier.CollectionChanged -= OnItemsSourceCollectionChanged;
                }

                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newNotifier)
                {
                    newNotifier.CollectionChanged += OnItemsSourceCollectionChanged;
                }

                Rows.Reset(value);
                _activeRowIndex = 0;
            }
        }

        public bool AutoGenerateColumns { get; set; }

        public Cell this[int row, int column] => Rows[row].GetCell(column);

        public Cell this[int row, string columnName] => this[row, ColumnIndexOf(columnName)];

        public Cell this[CellPosition position] => Rows[position.Row].GetCell(ColumnIndexOf(position));

        #endregion

        #region Settings

        public double DefaultRowHeight { get; set; } = 20.0;

        public double DefaultHeaderRowHeight { get; set; } = 20.0;

        /// <summary>
        /// Only stored: this stub takes no user input, so this setting changes nothing, while in
        /// SpreadGrid it decides whether the user may resize columns by dragging.
        /// </summary>
        public bool CanUserResizeColumns { get; set; }

        public bool CanUserResizeRows { get; set; }

        public bool CanUserAutoFitRows { get; set; }

        public bool CanUserFilterColumns { get; set; }

        public bool CanUserCutCopyPaste { get; set; }

        public ClipboardOptions ClipboardOptions { get; set; }

        public ClipboardPasteOptions ClipboardPasteOptions { get; set; }

        public HighlightHeader HighlightHeader { get; set; }

        public VerticalScrollMode VerticalScrollMode { get; set; }

        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }

        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

        public CellTips ShowCellTips { get; set; }

        public SelectionUnit SelectionUnit { get; set; }

        public SelectionPolicy SelectionPolicy { get; set; }

        public Brush SelectionBackground { get; set; }

        public Brush SelectionBackgroundUnfocused { get; set; }

        public BorderLine SelectionBorder { get; set; }

        public BorderLine HorizontalGridLine { get; set; }

        public BorderLine VerticalGridLine { get; set; }

        #endregion

        #region Active cell and selection

        /// <summary>アクティブ行の番号（行がなければ -1）</summary>
        public int ActiveRowIndex => _activeRowIndex < Rows.Count ? _activeRowIndex : -1;

        /// <summary>アクティブ列の番号（列がなければ -1）</summary>
        public int ActiveColumnIndex => _activeColumnIndex < Columns.Count ? _activeColumnIndex : -1;

        public Row ActiveRow => ActiveRowIndex < 0 ? null : Rows[ActiveRowIndex];

        public Column ActiveColumn => ActiveColumnIndex < 0 ? null : Columns[ActiveColumnIndex];

        public Cell ActiveCell => ActiveRowIndex < 0 || ActiveColumnIndex < 0 ? null : this[ActiveRowIndex, ActiveColumnIndex];

        /// <summary>
        /// アクティブセルの位置。設定すると CellLeave、CellEnter、SelectionChanged が発生します。
        /// </summary>
        public CellPosition ActiveCellPosition
        {
            get
            {
                return ActiveCell?.Position;
            }

            set
            {
                MoveActiveCell(value.Row, ColumnIndexOf(value));
            }
        }

        /// <summary>アクティブ行の項目</summary>
        public object SelectedItem => ActiveRow?.DataItem;

        /// <summary>選択範囲（このスタンドインではアクティブセル 1 つです）</summary>
        public ReadOnlyCollection<CellRange> SelectedRanges
        {
            get
            {
                var ranges = new List<CellRange>();
                if (ActiveCell != null)
                {
                    ranges.Add(new CellRange(ActiveRowIndex, ActiveColumnIndex, 1, 1));
                }

                return ranges.AsReadOnly();
            }
        }

        /// <summary>編集中の要素（このスタンドインは編集要素を持たないため null です）</summary>
        public FrameworkElement EditElement => null;

        /// <summary>常に編集モードか（このスタンドインでは false です）</summary>
        public bool EditModePermanent => false;

        #endregion

        #region Operations

        public void ClearRange()
        {
            ClearRange(-1, -1, -1, -1, ClipboardCopyOptions.All);
        }

        public void ClearRange(int row, int column, int rowCount, int columnCount)
        {
            ClearRange(row, column, rowCount, columnCount, ClipboardCopyOptions.All);
        }

        /// <summary>
        /// 範囲のセルがグリッドに持つ値を消します（-1 は全行／全列）。All では書式も消し、
        /// 列全体が対象なら列と列ヘッダの書式も既定に戻します。バインドされた項目の値は変えません。
        /// </summary>
        public void ClearRange(int row, int column, int rowCount, int columnCount, ClipboardCopyOptions options)
        {
            bool allRows = row < 0;
            int firstRow = allRows ? 0 : row;
            int lastRow = allRows || rowCount < 0 ? Rows.Count : Math.Min(Rows.Count, row + rowCount);
            int firstColumn = column < 0 ? 0 : column;
            int lastColumn = column < 0 || columnCount < 0 ? Columns.Count : Math.Min(Columns.Count, column + columnCount);
            bool withFormat = (options & ClipboardCopyOptions.All) == ClipboardCopyOptions.All;

            for (int c = firstColumn; c < lastColumn; c++)
            {
                Column owner = Columns[c];
                for (int r = firstRow; r < lastRow; r++)
                {
                    Cell cell = Rows[r].FindCell(owner);
                    if (cell == null)
                    {
                        continue;
                    }

                    if (withFormat)
                    {
                        Rows[r].Forget(owner);
                    }

                    if (cell.OwnerRow.DataItem == null || !(owner.DataField is PropertyDataField))
                    {
                        cell.StoreValue(null);
                    }
                }

                if (allRows && withFormat)
                {
                    owner.ClearStyle();
                    ColumnHeader.Forget(owner);
                }
            }
        }

        /// <summary>範囲のセルの結合を解除します。</summary>
        public void ClearSpanInfo(CellRange range)
        {
            for (int r = range.Row; r < range.Row + range.RowCount && r < Rows.Count; r++)
            {
                for (int c = range.Column; c < range.Column + range.ColumnCount && c < Columns.Count; c++)
                {
                    Cell cell = Rows[r].FindCell(Columns[c]);
                    if (cell != null)
                    {
                        cell.RowSpan = 1;
                        cell.ColumnSpan = 1;
                    }
                }
            }
        }

        /// <summary>行をスクロールして表示します（このスタンドインには表示領域がないため何もしません）。</summary>
        public void ShowRow(int row, VerticalPosition position)
        {
        }

        /// <summary>行の高さを内容に合わせます（このスタンドインは描画しないため何もしません）。</summary>
        public void AutoFitRows()
        {
        }

        /// <summary>
        /// 位置にあるセルを返します。行の高さは DefaultRowHeight、列は表示列の Width で求めます。
        /// セル上でなければ HitTestInfo を返します。
        /// </summary>
        public HitTestInfo HitTest(Point point)
        {
            double x = point.X - (RowHeader.IsVisible ? RowHeaderWidth : 0.0);
            double y = point.Y - (ColumnHeader.IsVisible ? DefaultHeaderRowHeight : 0.0);
            if (x < 0 || y < 0 || DefaultRowHeight <= 0)
            {
                return new HitTestInfo();
            }

            int row = (int)(y / DefaultRowHeight);
            if (row >= Rows.Count)
            {
                return new HitTestInfo();
            }

            double left = 0.0;
            for (int c = 0; c < Columns.Count; c++)
            {
                if (!Columns[c].IsVisible)
                {
                    continue;
                }

                left += Columns[c].Width;
                if (x < left)
                {
                    return new CellHitTestInfo(row, c);
                }
            }

            return new HitTestInfo();
        }

        /// <summary>
        /// PDF ファイルを書き出します。このスタンドインには PDF エンジンがないため、白紙 1 ページの PDF です。
        /// </summary>
        public void SavePdf(string fileName, PrintPdfSettings settings)
        {
            // Of the settings, only PageOrientation is read here, and it only picks an A4-sized
            // page in portrait or landscape, whereas SpreadGrid prints the grid's content with the
            // settings applied.
            bool landscape = settings != null && settings.PageOrientation != PrintPageOrientation.Portrait;
            string mediaBox = landscape ? "0 0 842 595" : "0 0 595 842";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [" + mediaBox + "] >>",
            };

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }

            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }

            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllText(fileName, pdf.ToString(), Encoding.ASCII);
        }

        #endregion

        #region Internals

        internal int ColumnIndexOf(string columnName)
        {
            Column column = Columns[columnName];
            if (column == null)
            {
                throw new ArgumentException("列がありません: " + columnName, nameof(columnName));
            }

            return Columns.IndexOf(column);
        }

        internal int ColumnIndexOf(CellPosition position)
        {
            return position.ColumnName != null ? ColumnIndexOf(position.ColumnName) : position.Column;
        }

        /// <summary>
        /// セルの値を変えます。値が変わるときだけ CellValueChanging（取り消し可）と CellValueChanged が発生します。
        /// </summary>
        internal void ChangeCellValue(Cell cell, object value)
        {
            if (!cell.TryConvertForStore(value, out object converted) || Equals(cell.Value, converted))
            {
                return;
            }

            int row = Rows.IndexOf(cell.OwnerRow);
            int column = Columns.IndexOf(cell.OwnerColumn);
            var changing = new CellValueChangingEventArgs(row, column, converted);
            CellValueChanging?.Invoke(this, changing);
            if (changing.Cancel)
            {
                return;
            }

            cell.StoreValue(converted);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(row, column, converted));
        }

        /// <summary>
        /// アクティブセルを移します。別のセルへ移るときは CellLeave、CellEnter、SelectionChanged が発生します。
        /// </summary>
        internal void MoveActiveCell(int row, int column)
        {
            if (row < 0 || row >= Rows.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(row));
            }

            if (column < 0 || column >= Columns.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(column));
            }

            if (row == ActiveRowIndex && column == ActiveColumnIndex)
            {
                return;
            }

            RaiseCellLeave();
            EnterCell(row, column);
        }

        /// <summary>
        /// アクティブセルを右の入力できるセル（表示されていてフォーカスを受ける列）へ移します。行末では次の行の先頭へ移ります。
        /// 移動先は CellLeave の後のアクティブセルから求めます（CellLeave でアクティブセルを移した場合はその右へ移ります）。
        /// 右にも下にもセルがなければアクティブセルはそのままです。
        /// </summary>
        internal void MoveActiveCellRight()
        {
            if (ActiveCell == null)
            {
                return;
            }

            RaiseCellLeave();
            int[] next = FindCellRight();
            if (next != null)
            {
                EnterCell(next[0], next[1]);
            }
        }

        private int[] FindCellRight()
        {
            int row = ActiveRowIndex;
            int column = ActiveColumnIndex;
            while (row >= 0 && row < Rows.Count)
            {
                column++;
                if (column >= Columns.Count)
                {
                    row++;
                    column = -1;
                    continue;
                }

                if (Columns[column].IsVisible && Columns[column].Focusable != false)
                {
                    return new[] { row, column };
                }
            }

            return null;
        }

        /// <summary>
        /// 行の追加・移動でアクティブ行を移します。SelectionChanged だけが発生します。
        /// </summary>
        internal void ShiftActiveRow(int row)
        {
            if (row == ActiveRowIndex)
            {
                return;
            }

            _activeRowIndex = row;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseCellLeave()
        {
            if (ActiveCell != null)
            {
                CellLeave?.Invoke(this, new SpreadCellLeaveEventArgs(ActiveRowIndex, ActiveColumnIndex));
            }
        }

        private void EnterCell(int row, int column)
        {
            _activeRowIndex = row;
            _activeColumnIndex = column;
            CellEnter?.Invoke(this, new SpreadCellEnterEventArgs());
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// ItemsSource に新しい項目を 1 件追加し、その行を作ります。
        /// </summary>
        internal void AddNewItem()
        {
            var list = (IList)_itemsSource;
            Type itemType = null;
            foreach (Type type in list.GetType().GetInterfaces())
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                {
                    itemType = type.GetGenericArguments()[0];
                }
            }

            object item = Activator.CreateInstance(itemType ?? list[0].GetType());
            list.Add(item);
            if (!(list is INotifyCollectionChanged))
            {
                Rows.Add(new Row(this, item));
            }
        }

        internal void ForgetColumn(Column column)
        {
            foreach (Row row in Rows)
            {
                row.Forget(column);
            }

            ColumnHeader.Forget(column);
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rows.Reset(_itemsSource);
        }

        #endregion
    }
}

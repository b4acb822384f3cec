// Stand-in for Infragistics WPF (DataPresenter): not the product. The grid keeps its data source,
// field layouts and records; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml.Linq;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// The base of the data grids: <see cref="DataSource"/> items become <see cref="Records"/>
    /// laid out by <see cref="FieldLayouts"/> (generated from the items' properties when none is given).
    /// </summary>
    public class DataPresenterBase : Control
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(IEnumerable), typeof(DataPresenterBase),
            new FrameworkPropertyMetadata(null, (d, e) => ((DataPresenterBase)d).OnDataSourceChanged(e.OldValue as IEnumerable, e.NewValue as IEnumerable)));

        public static readonly DependencyProperty ActiveDataItemProperty = DependencyProperty.Register(
            nameof(ActiveDataItem), typeof(object), typeof(DataPresenterBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => d.SetCurrentValue(ActiveRecordProperty, ((DataPresenterBase)d)._records.OfType<DataRecord>().FirstOrDefault(r => Equals(r.DataItem, e.NewValue)))));

        /// <summary>The record of the active data item.</summary>
        public static readonly DependencyProperty ActiveRecordProperty = DependencyProperty.Register(
            nameof(ActiveRecord), typeof(Record), typeof(DataPresenterBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private RecordCollection _records = new RecordCollection(new List<Record>());
        private Cell _activeCell;
        private GridScrollInfo _scrollInfo;

        public DataPresenterBase()
        {
            FieldLayouts = new FieldLayoutCollection();
            FieldLayouts.CollectionChanged += (s, e) => RebuildRecords();
        }

        /// <summary>
        /// Only CellActivated, CellDeactivating, InitializeRecord and RecordsInViewChanged are
        /// raised in this stub; the other seven events never fire, while the product raises them on
        /// cell edits, validation errors, field moves and clipboard actions.
        /// </summary>
        public event EventHandler<CellUpdatedEventArgs> CellUpdated;
        public event EventHandler<CellActivatedEventArgs> CellActivated;
        public event EventHandler<CellDeactivatingEventArgs> CellDeactivating;
        public event EventHandler<CellChangedEventArgs> CellChanged;
        public event EventHandler<EditModeValidationErrorEventArgs> EditModeValidationError;
        public event EventHandler<RecordsInViewChangedEventArgs> RecordsInViewChanged;
        public event EventHandler<FieldPositionChangedEventArgs> FieldPositionChanged;
        public event EventHandler<InitializeRecordEventArgs> InitializeRecord;
        public event EventHandler<ClipboardCopyingEventArgs> ClipboardCopying;
        public event EventHandler<ClipboardPastingEventArgs> ClipboardPasting;
        public event EventHandler<ClipboardOperationErrorEventArgs> ClipboardOperationError;

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public FieldLayoutCollection FieldLayouts { get; }

        /// <summary>The records of the data items, in data source order.</summary>
        public RecordCollection Records => _records;

        public object ActiveDataItem
        {
            get { return GetValue(ActiveDataItemProperty); }
            set { SetValue(ActiveDataItemProperty, value); }
        }

        public Record ActiveRecord
        {
            get { return (Record)GetValue(ActiveRecordProperty); }
            set { SetValue(ActiveRecordProperty, value); }
        }

        /// <summary>The active cell; setting it raises CellDeactivating and CellActivated.</summary>
        public Cell ActiveCell
        {
            get { return _activeCell; }
            set
            {
                if (_activeCell == value)
                {
                    return;
                }
                if (_activeCell != null)
                {
                    var deactivating = new CellDeactivatingEventArgs(_activeCell);
                    CellDeactivating?.Invoke(this, deactivating);
                    if (deactivating.Cancel)
                    {
                        return;
                    }
                }
                _activeCell = value;
                if (value != null)
                {
                    SetCurrentValue(ActiveDataItemProperty, value.Record.DataItem);
                    CellActivated?.Invoke(this, new CellActivatedEventArgs(value));
                }
            }
        }

        /// <summary>Scroll figures of the (unrendered) record area: the viewport is the grid's size.</summary>
        public IScrollInfo ScrollInfo => _scrollInfo ?? (_scrollInfo = new GridScrollInfo(this));

        /// <summary>
        /// Only reports whether the record is in Records; nothing scrolls here, while the product
        /// scrolls the record into view.
        /// </summary>
        public bool BringRecordIntoView(Record record) => record != null && _records.Contains(record);

        /// <summary>
        /// Applies a saved layout (xamDataPresenter XML: fieldLayouts/fieldLayout/fields/field): each
        /// named field takes the saved width, position and visibility. The layout is the only
        /// customization such a file holds, so both customization types apply the same.
        /// </summary>
        public void LoadCustomizations(Stream stream) => LoadCustomizations(stream, CustomizationType.All);

        public void LoadCustomizations(Stream stream, CustomizationType customizationType)
        {
            var document = XDocument.Load(stream);
            var layouts = document.Descendants("fieldLayout").ToList();
            for (int i = 0; i < layouts.Count; i++)
            {
                var key = (string)layouts[i].Attribute("key");
                var layout = FieldLayouts.FirstOrDefault(l => l.Key != null && Convert.ToString(l.Key, CultureInfo.InvariantCulture) == key)
                             ?? (i < FieldLayouts.Count ? FieldLayouts[i] : null);
                if (layout == null)
                {
                    continue;
                }
                foreach (var element in layouts[i].Descendants("field"))
                {
                    var field = layout.Fields[(string)element.Attribute("name")];
                    if (field == null)
                    {
                        continue;
                    }
                    if (double.TryParse((string)element.Attribute("cellWidth"), NumberStyles.Float, CultureInfo.InvariantCulture, out var width))
                    {
                        field.Width = new FieldLength(width);
                    }
                    if (int.TryParse((string)element.Attribute("column"), out var column) && int.TryParse((string)element.Attribute("row"), out var row))
                    {
                        int.TryParse((string)element.Attribute("columnSpan"), out var columnSpan);
                        int.TryParse((string)element.Attribute("rowSpan"), out var rowSpan);
                        field.ActualPosition = new FieldPosition(column, row, Math.Max(columnSpan, 1), Math.Max(rowSpan, 1));
                    }
                    if (Enum.TryParse((string)element.Attribute("Visibility"), out Visibility visibility))
                    {
                        field.Visibility = visibility;
                    }
                }
            }
            RebuildRecords();
        }

        /// <summary>The layout for a data item: the first one, generated from the item's properties if there is none.</summary>
        internal FieldLayout LayoutFor(object item)
        {
            if (FieldLayouts.Count == 0 && item != null)
            {
                var layout = new FieldLayout();
                int column = 0;
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(item))
                {
                    if (!property.IsBrowsable)
                    {
                        continue;
                    }
                    layout.Fields.Add(new Field { Name = property.Name, Label = property.DisplayName, Column = column++ });
                }
                FieldLayouts.Add(layout);
            }
            return FieldLayouts.Count > 0 ? FieldLayouts[0] : null;
        }

        private void OnDataSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= DataSourceCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += DataSourceCollectionChanged;
            }
            RebuildRecords();
        }

        private void DataSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RebuildRecords();

        private bool _rebuilding;

        /// <summary>
        /// Every change of the data source, its items or the layouts builds all records anew, so
        /// record and cell objects held from before are no longer the grid's, and ActiveCell is
        /// dropped without CellDeactivating; the product keeps the records of items that did not
        /// change.
        /// </summary>
        private void RebuildRecords()
        {
            if (_rebuilding)
            {
                return;
            }
            _rebuilding = true;
            try
            {
                var records = new List<Record>();
                var source = DataSource;
                if (source != null)
                {
                    int index = 0;
                    foreach (var item in source)
                    {
                        var record = new DataRecord(item, index, LayoutFor(item));
                        records.Add(record);
                        index++;
                        InitializeRecord?.Invoke(this, new InitializeRecordEventArgs(record));
                    }
                }
                _records = new RecordCollection(records);
                _activeCell = null;
            }
            finally
            {
                _rebuilding = false;
            }
            // Raised after each rebuild in this stub, rather than when scrolling brings other
            // records into view as in the product.
            RecordsInViewChanged?.Invoke(this, new RecordsInViewChangedEventArgs());
        }

        /// <summary>Scroll figures for a grid that is not drawn: extent and viewport are its size.</summary>
        private sealed class GridScrollInfo : IScrollInfo
        {
            private readonly DataPresenterBase _owner;

            public GridScrollInfo(DataPresenterBase owner)
            {
                _owner = owner;
                ScrollOwner = new ScrollViewer();
            }

            public bool CanVerticallyScroll { get; set; }
            public bool CanHorizontallyScroll { get; set; }
            public double ExtentWidth => _owner.ActualWidth;
            public double ExtentHeight => _owner.ActualHeight;
            public double ViewportWidth => _owner.ActualWidth;
            public double ViewportHeight => _owner.ActualHeight;
            public double HorizontalOffset { get; private set; }
            public double VerticalOffset { get; private set; }
            public ScrollViewer ScrollOwner { get; set; }

            /// <summary>
            /// The line, page and wheel moves are empty here, and SetHorizontalOffset and
            /// SetVerticalOffset store any value without clamping it to the extent, while a
            /// scrolling WPF panel moves and clamps its offsets; MakeVisible hands back the
            /// rectangle unchanged and scrolls nothing.
            /// </summary>
            public void LineUp() { }
            public void LineDown() { }
            public void LineLeft() { }
            public void LineRight() { }
            public void PageUp() { }
            public void PageDown() { }
            public void PageLeft() { }
            public void PageRight() { }
            public void MouseWheelUp() { }
            public void MouseWheelDown() { }
            public void MouseWheelLeft() { }
            public void MouseWheelRight() { }
            public void SetHorizontalOffset(double offset) => HorizontalOffset = offset;
            public void SetVerticalOffset(double offset) => VerticalOffset = offset;
            public Rect MakeVisible(Visual visual, Rect rectangle) => rectangle;
        }
    }

    /// <summary>The data grid.</summary>
    public class XamDataGrid : DataPresenterBase
    {
    }
}

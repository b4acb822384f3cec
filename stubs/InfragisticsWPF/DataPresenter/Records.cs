// Stand-in for Infragistics WPF (DataPresenter): not the product. Records and cells: each data
// item of the grid's DataSource is shown as a DataRecord whose cells read and write the item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    public abstract class Record
    {
        /// <summary>
        /// A plain flag in this stub: setting it shows or hides nothing, while in the product it
        /// expands or collapses the record's child records.
        /// </summary>
        public bool IsExpanded { get; set; }
        public FieldLayout FieldLayout { get; internal set; }
    }

    /// <summary>A record that stands for one data item.</summary>
    public class DataRecord : Record
    {
        private CellCollection _cells;

        internal DataRecord(object dataItem, int dataItemIndex, FieldLayout layout)
        {
            DataItem = dataItem;
            DataItemIndex = dataItemIndex;
            FieldLayout = layout;
        }

        public object DataItem { get; }
        public int DataItemIndex { get; }
        public CellCollection Cells => _cells ?? (_cells = new CellCollection(this));

        /// <summary>Whether a record filter of the layout rejects this record.</summary>
        internal bool IsFilteredOut => FieldLayout != null && FieldLayout.RecordFilters.Any(filter =>
        {
            var filterField = FieldLayout.Fields[filter.FieldName];
            return filterField != null && filter.Conditions.Count > 0 && !filter.Conditions.IsMatch(GetCellValue(filterField));
        });

        public object GetCellValue(Field field) => ReadValue(DataItem, field?.ValuePath);

        internal void SetCellValue(Field field, object value) => WriteValue(DataItem, field?.ValuePath, value);

        /// <summary>Reads a property (or a dotted path) of a data item; DataRowView columns included.</summary>
        internal static object ReadValue(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return null;
            }
            object current = item;
            foreach (var part in path.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }
                var property = TypeDescriptor.GetProperties(current).Find(part, false);
                if (property == null)
                {
                    return null;
                }
                current = property.GetValue(current);
            }
            return current == DBNull.Value ? null : current;
        }

        internal static void WriteValue(object item, string path, object value)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return;
            }
            var parts = path.Split('.');
            object target = item;
            for (int i = 0; i < parts.Length - 1 && target != null; i++)
            {
                target = ReadValue(target, parts[i]);
            }
            if (target == null)
            {
                return;
            }
            var property = TypeDescriptor.GetProperties(target).Find(parts[parts.Length - 1], false);
            if (property == null || property.IsReadOnly)
            {
                return;
            }
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value == null || value == DBNull.Value)
            {
                value = target is DataRowView ? DBNull.Value : null;
            }
            else if (!type.IsInstanceOfType(value))
            {
                value = Convert.ChangeType(value, type);
            }
            property.SetValue(target, value);
        }
    }

    /// <summary>The value of one field in one record.</summary>
    public class Cell
    {
        internal Cell(DataRecord record, Field field)
        {
            Record = record;
            Field = field;
        }

        public DataRecord Record { get; }
        public Field Field { get; }
        public bool IsEnabled { get; set; } = true;

        public object Value
        {
            get { return Record.GetCellValue(Field); }
            set { Record.SetCellValue(Field, value); }
        }

        /// <summary>
        /// Returns Value unchanged in this stub, while the product converts the cell value to the
        /// field's edit type.
        /// </summary>
        public object ConvertedValue => Value;
    }

    public class CellCollection
    {
        private readonly DataRecord _record;
        private readonly Dictionary<Field, Cell> _cells = new Dictionary<Field, Cell>();

        internal CellCollection(DataRecord record)
        {
            _record = record;
        }

        internal Cell this[Field field]
        {
            get
            {
                if (field == null)
                {
                    return null;
                }
                if (!_cells.TryGetValue(field, out var cell))
                {
                    cell = new Cell(_record, field);
                    _cells.Add(field, cell);
                }
                return cell;
            }
        }

        public Cell this[string fieldName]
        {
            get
            {
                var field = _record.FieldLayout?.Fields[fieldName];
                if (field == null)
                {
                    throw new ArgumentException("No field named " + fieldName, nameof(fieldName));
                }
                return this[field];
            }
        }
    }

    public class RecordCollection : ReadOnlyCollection<Record>
    {
        internal RecordCollection(IList<Record> records) : base(records)
        {
        }
    }

    /// <summary>Filters of a layout: records whose field value fails a condition are filtered out.</summary>
    public class RecordFilter
    {
        public string FieldName { get; set; }
        public ConditionGroup Conditions { get; } = new ConditionGroup();
    }

    public class RecordFilterCollection : ObservableCollection<RecordFilter>
    {
    }

    /// <summary>Holds a copied field label and its values (clipboard events).</summary>
    public class LabelValueHolder
    {
        public LabelValueHolder(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }
}

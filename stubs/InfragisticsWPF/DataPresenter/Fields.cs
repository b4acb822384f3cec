// Stand-in for Infragistics WPF (DataPresenter): not the product. Fields, field layouts and the
// values that describe them, holding what the project and its XAML set.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>A named column header item: the base of <see cref="Field"/>.</summary>
    public class FieldItem
    {
        public string Name { get; set; }
        public object Label { get; set; }
    }

    /// <summary>A grid column bound to the data item's property called <see cref="FieldItem.Name"/>.</summary>
    public class Field : FieldItem
    {
        private FieldSettings _settings;

        public FieldLength Width { get; set; } = FieldLength.Auto;
        public int Column { get; set; }
        internal int Row { get; set; }
        public bool? AllowEdit { get; set; }
        public bool? AllowSorting { get; set; }
        public HorizontalAlignment HorizontalContentAlignment { get; set; } = HorizontalAlignment.Left;
        public string Format { get; set; }
        public Visibility Visibility { get; set; } = Visibility.Visible;
        public FixedFieldLocation FixedLocation { get; set; }
        public bool IsTabStop { get; set; } = true;
        public FieldSettings Settings => _settings ?? (_settings = new FieldSettings());

        /// <summary>The layout this field belongs to (set when it is added to one).</summary>
        internal FieldLayout Owner { get; set; }

        /// <summary>Position of the field in its layout's Fields.</summary>
        public int Index => Owner == null ? -1 : Owner.Fields.IndexOf(this);

        private FieldPosition? _actualPosition;
        public FieldPosition ActualPosition
        {
            get { return _actualPosition ?? new FieldPosition(Column, Row, 1, 1); }
            set { _actualPosition = value; Column = value.Column; Row = value.Row; }
        }

        /// <summary>The cell width in pixels: the set width, or a default for Auto.</summary>
        public double CellWidthResolved => Width.IsAuto ? 100d : Width.Value;

        /// <summary>The path to read on the data item.</summary>
        internal virtual string ValuePath => Name;
    }

    /// <summary>A field whose value is read from <see cref="BindingPath"/> instead of its name.</summary>
    public class UnboundField : Field
    {
        public string BindingPath { get; set; }

        internal override string ValuePath => string.IsNullOrEmpty(BindingPath) ? Name : BindingPath;
    }

    public class FieldSettings
    {
        public Style EditorStyle { get; set; }
    }

    public enum FixedFieldLocation
    {
        Scrollable,
        FixedToNearEdge,
        FixedToFarEdge,
    }

    /// <summary>A field's width: a number of pixels or Auto (XAML: "60", "Auto").</summary>
    [TypeConverter(typeof(FieldLengthConverter))]
    public struct FieldLength
    {
        private readonly double _value;
        private readonly bool _isAuto;

        public FieldLength(double value)
        {
            _value = value;
            _isAuto = false;
        }

        private FieldLength(bool isAuto)
        {
            _value = 0;
            _isAuto = isAuto;
        }

        public static FieldLength Auto => new FieldLength(true);
        public bool IsAuto => _isAuto;
        public double Value => _isAuto ? 1d : _value;

        public override string ToString() => _isAuto ? "Auto" : _value.ToString(CultureInfo.InvariantCulture);
    }

    public class FieldLengthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                s = s.Trim();
                if (string.Equals(s, "Auto", StringComparison.OrdinalIgnoreCase))
                {
                    return FieldLength.Auto;
                }
                return new FieldLength(double.Parse(s, CultureInfo.InvariantCulture));
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>Where a field sits in its layout's cell grid.</summary>
    public struct FieldPosition
    {
        public FieldPosition(int column, int row, int columnSpan, int rowSpan)
        {
            Column = column;
            Row = row;
            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
        }

        public int Column { get; }
        public int Row { get; }
        public int ColumnSpan { get; }
        public int RowSpan { get; }
    }

    /// <summary>The fields of a layout, by position or by name.</summary>
    public class FieldCollection : ObservableCollection<Field>
    {
        private readonly FieldLayout _owner;

        internal FieldCollection(FieldLayout owner)
        {
            _owner = owner;
        }

        public Field this[string name] => this.FirstOrDefault(f => f.Name == name);

        protected override void InsertItem(int index, Field item)
        {
            item.Owner = _owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Field item)
        {
            item.Owner = _owner;
            base.SetItem(index, item);
        }
    }

    /// <summary>A set of fields that describes how data items are shown.</summary>
    public class FieldLayout
    {
        public FieldLayout()
        {
            Fields = new FieldCollection(this);
            RecordFilters = new RecordFilterCollection();
        }

        public object Key { get; set; }
        public FieldCollection Fields { get; }
        public IList<FieldItem> FieldItems => Fields.Cast<FieldItem>().ToList();
        public RecordFilterCollection RecordFilters { get; }

        /// <summary>The visible fields in column order, as shown and exported.</summary>
        internal IList<Field> VisibleFieldsInOrder()
        {
            return Fields.Where(f => f.Visibility == Visibility.Visible)
                         .Select((f, i) => new { f, i })
                         .OrderBy(x => x.f.ActualPosition.Row)
                         .ThenBy(x => x.f.ActualPosition.Column)
                         .ThenBy(x => x.i)
                         .Select(x => x.f)
                         .ToList();
        }
    }

    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
    }

    public enum CustomizationType
    {
        None = 0,
        FieldLayouts = 1,
        All = 0xFF,
    }
}

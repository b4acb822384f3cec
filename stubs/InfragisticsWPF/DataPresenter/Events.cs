// Stand-in for Infragistics WPF (DataPresenter.Events): not the product. Event data of the grid.
using System;
using System.Collections.Generic;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    public class CellActivatedEventArgs : EventArgs
    {
        public CellActivatedEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; }
    }

    public class CellDeactivatingEventArgs : EventArgs
    {
        public CellDeactivatingEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; }
        public bool Cancel { get; set; }
    }

    public class CellUpdatedEventArgs : EventArgs
    {
        public CellUpdatedEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; }
        public DataRecord Record => Cell?.Record;
        public Field Field => Cell?.Field;
    }

    public class CellChangedEventArgs : EventArgs
    {
        public CellChangedEventArgs(Cell cell, ValueEditor editor)
        {
            Cell = cell;
            Editor = editor;
        }

        public Cell Cell { get; }
        public ValueEditor Editor { get; }
    }

    public class EditModeValidationErrorEventArgs : EventArgs
    {
        public EditModeValidationErrorEventArgs(Cell cell, string errorMessage)
        {
            Cell = cell;
            ErrorMessage = errorMessage;
        }

        public Cell Cell { get; }
        public string ErrorMessage { get; set; }
    }

    public class RecordsInViewChangedEventArgs : EventArgs
    {
    }

    public class FieldPositionChangedEventArgs : EventArgs
    {
        public FieldPositionChangedEventArgs(Field field)
        {
            Field = field;
        }

        public Field Field { get; }
    }

    public class InitializeRecordEventArgs : EventArgs
    {
        public InitializeRecordEventArgs(Record record)
        {
            Record = record;
        }

        public Record Record { get; }
    }

    /// <summary>Copying cells to the clipboard: the copied fields and their label/values.</summary>
    public class ClipboardCopyingEventArgs : EventArgs
    {
        private readonly IList<Field> _fields;
        private readonly IList<LabelValueHolder> _labels;

        public ClipboardCopyingEventArgs(IList<Field> fields, IList<LabelValueHolder> labels)
        {
            _fields = fields;
            _labels = labels;
        }

        public bool Cancel { get; set; }
        public Field GetSourceField(int index) => _fields[index];
        public LabelValueHolder GetLabelValueHolder(int index) => _labels[index];
    }

    public class ClipboardPastingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class ClipboardOperationErrorEventArgs : EventArgs
    {
        public bool DisplayErrorMessage { get; set; } = true;
    }
}

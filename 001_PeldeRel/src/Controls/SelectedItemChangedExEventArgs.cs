/*
 * Event data holding the previous and current selection and whether list navigation caused the
 * change.
 */
using Infragistics.Windows.Editors;
using System;
using System.Windows;

namespace PeldeRel.Controls
{
    public class SelectedItemChangedExEventArgs : EventArgs
    {
        public object previousValue;
        public object currentValue;
        public bool IsListSelecting;
    }
}

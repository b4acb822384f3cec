// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): the cell types. Each keeps the
// settings the project gives it; the stand-in draws no editor.
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using GrapeCity.Windows.SpreadGrid.Editors;

namespace GrapeCity.Windows.SpreadGrid
{
    /// <summary>
    /// セル型の基底クラス
    /// </summary>
    public abstract class CellType
    {
        /// <summary>
        /// セルに表示する文字列を返します。
        /// </summary>
        internal virtual string FormatText(object value)
        {
            return value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// テキストセル
    /// </summary>
    public class TextCellType : CellType
    {
        public bool IsReadOnly { get; set; }

        public int MaxLength { get; set; }

        public LengthUnit MaxLengthUnit { get; set; }

        public bool Multiline { get; set; }

        public bool AcceptsReturn { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public TextTrimming TextTrimming { get; set; }

        public bool IsInputMethodEnabled { get; set; }

        public InputMethodState ImeState { get; set; }

        public ImeConversionModeValues ImeConversionMode { get; set; }

        public ImeSentenceModeValues ImeSentenceMode { get; set; }

        public SpreadUpdateSourceTrigger UpdateSourceTrigger { get; set; }
    }

    /// <summary>
    /// 数値セル
    /// </summary>
    public class NumberCellType : CellType
    {
        public bool IsReadOnly { get; set; }

        public NumberFieldSet FieldSet { get; set; }

        public bool AllowDropDownOpen { get; set; }

        public bool AllowSpin { get; set; } = true;

        public bool SpinAllowWrap { get; set; }

        public CellButtonVisibility SpinButtonVisibility { get; set; } = CellButtonVisibility.Focused;

        public CellButtonVisibility DropDownButtonVisibility { get; set; } = CellButtonVisibility.Focused;

        public decimal MinValue { get; set; } = decimal.MinValue;

        public decimal MaxValue { get; set; } = decimal.MaxValue;

        public SpreadUpdateSourceTrigger UpdateSourceTrigger { get; set; }

        internal override string FormatText(object value)
        {
            if (value == null || FieldSet == null || value is string)
            {
                return base.FormatText(value);
            }

            return FieldSet.Format(Convert.ToDecimal(value, CultureInfo.CurrentCulture));
        }
    }

    /// <summary>
    /// コンボボックスセル
    /// </summary>
    public class ComboBoxCellType : CellType
    {
        public bool IsEditable { get; set; } = true;

        public bool IsSelectable { get; set; } = true;

        public bool IsReadOnly { get; set; }

        public bool AutoSelect { get; set; } = true;

        public bool AllowDropDownOpen { get; set; } = true;

        public int MaxDropDownItems { get; set; }

        public CellButtonVisibility DropDownButtonVisibility { get; set; } = CellButtonVisibility.Focused;

        public IEnumerable ItemsSource { get; set; }

        public string ContentPath { get; set; }

        public string SelectedValuePath { get; set; }

        public SpreadUpdateSourceTrigger UpdateSourceTrigger { get; set; }

        /// <summary>
        /// 値（SelectedValuePath の値）に当たる項目の ContentPath の値を表示します。
        /// </summary>
        internal override string FormatText(object value)
        {
            if (value == null || ItemsSource == null || string.IsNullOrEmpty(SelectedValuePath))
            {
                return base.FormatText(value);
            }

            foreach (object item in ItemsSource)
            {
                object itemValue = DataAccess.GetPath(item, SelectedValuePath);
                if (Equals(itemValue, value) || Equals(Convert.ToString(itemValue, CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture)))
                {
                    return base.FormatText(string.IsNullOrEmpty(ContentPath) ? item : DataAccess.GetPath(item, ContentPath));
                }
            }

            return "";
        }
    }

    /// <summary>
    /// チェックボックスセル
    /// </summary>
    public class CheckBoxCellType : CellType
    {
        public object IndeterminateContent { get; set; }

        public SpreadUpdateSourceTrigger UpdateSourceTrigger { get; set; }
    }

    /// <summary>
    /// ボタンセル
    /// </summary>
    public class ButtonCellType : CellType
    {
        public object Content { get; set; }

        /// <summary>
        /// ボタン押下時に CellCommandParameter を引数に実行するコマンド
        /// </summary>
        public ICommand Command { get; set; }

        public object CustomCommandParameter { get; set; }

        internal override string FormatText(object value)
        {
            return base.FormatText(value ?? Content);
        }
    }
}

/*
 * Supports editing cells of CenterSlipGrid. When the grid shows an editor, EditElementShowing uses
 * the active cell's inherited cell type to attach either a selection handler to a combo box editor
 * or a key-up handler to a text editor. ComboEdit_SelectionChanged then copies the chosen value
 * into the active cell at once.
 */
using System.Windows.Controls;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 編集開始時（編集要素表示）
        /// </summary>
        public void EditElementShowing(object sender, EditElementShowingEventArgs e)
        {
            // Attach the handlers that CellEditEnding takes off again. Each is detached first so a
            // reused editor element never holds the same handler twice.
            if (CenterSlipGrid.ActiveCell?.InheritedCellType is ComboBoxCellType)
            {
                var combo = CenterSlipGrid.EditElement as GcComboBox;
                // An editor of any other element type is left without a handler.
                if (combo == null)
                {
                    return;
                }
                combo.SelectionChanged -= ComboEdit_SelectionChanged;
                combo.SelectionChanged += ComboEdit_SelectionChanged;
            }
            else if (CenterSlipGrid.ActiveCell?.InheritedCellType is TextCellType)
            {
                var textEdit = CenterSlipGrid.EditElement as TextEditElement;
                if (textEdit == null)
                {
                    return;
                }
                textEdit.KeyUp -= CenterSlipGrid_KeyUp;
                textEdit.KeyUp += CenterSlipGrid_KeyUp;
            }
        }

        /// <summary>
        /// 明細コンボボックスの選択変更（選択値をセルに反映する）
        /// </summary>
        public void ComboEdit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combo = sender as GcComboBox;
            if (combo == null || CenterSlipGrid.ActiveCell == null)
            {
                return;
            }
            // The value is written on every selection change, not only when editing ends, so the
            // cell follows the combo box while it is open.
            CenterSlipGrid.ActiveCell.Value = combo.SelectedValue;
        }
    }
}

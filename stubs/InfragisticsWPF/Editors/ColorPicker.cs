// Stand-in for Infragistics WPF (Controls.Editors color picker): not the product. Holds its
// palettes; draws nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Editors
{
    /// <summary>A set of colours offered by the picker.</summary>
    public class ColorPalette
    {
        public ObservableCollection<Color> Colors { get; } = new ObservableCollection<Color>();
    }

    /// <summary>A colour picker: starts with one (empty) palette, which callers replace or add to.</summary>
    public class XamColorPicker : Control
    {
        public ObservableCollection<ColorPalette> ColorPalettes { get; } = new ObservableCollection<ColorPalette> { new ColorPalette() };

        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(XamColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>The chosen colour.</summary>
        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
    }
}

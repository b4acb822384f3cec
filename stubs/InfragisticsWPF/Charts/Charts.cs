// Stand-in for Infragistics WPF (Controls.Charts): not the product. The chart elements the XAML
// declares; they hold their axes and legend and draw nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts
{
    /// <summary>A chart with axes and a legend.</summary>
    public class XamDataChart : Control
    {
        public static readonly DependencyProperty LegendProperty = DependencyProperty.Register(
            nameof(Legend), typeof(UIElement), typeof(XamDataChart), new FrameworkPropertyMetadata(null));

        public UIElement Legend
        {
            get { return (UIElement)GetValue(LegendProperty); }
            set { SetValue(LegendProperty, value); }
        }

        public ObservableCollection<Axis> Axes { get; } = new ObservableCollection<Axis>();
    }

    public abstract class Axis : Control
    {
    }

    public class CategoryXAxis : Axis
    {
    }

    public class NumericYAxis : Axis
    {
    }

    public class Legend : ContentControl
    {
    }

    public class ItemLegend : ContentControl
    {
    }

    public class XamDoughnutChart : Control
    {
    }
}

// Stand-in for Infragistics WPF (Controls.Charts): not the product. The chart elements the XAML
// declares; they hold their axes and legend, and a chart draws its series' values as plain columns.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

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

        /// <summary>The series; each takes the chart's data context and redraws the chart when its values change.</summary>
        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();

        private static readonly Brush[] SeriesBrushes = { Brushes.SteelBlue, Brushes.Orange, Brushes.SeaGreen };

        public XamDataChart()
        {
            Series.CollectionChanged += (s, e) =>
            {
                foreach (Series series in e.OldItems ?? new Series[0]) { series.Chart = null; RemoveLogicalChild(series); }
                foreach (Series series in e.NewItems ?? new Series[0]) { series.Chart = this; AddLogicalChild(series); }
                InvalidateVisual();
            };
        }

        /// <summary>One group of columns per item position, one column per series, from the zero line.</summary>
        protected override void OnRender(DrawingContext dc)
        {
            var values = Series.Select(x => x.Values()).ToList();
            var all = values.SelectMany(x => x).ToList();
            int count = values.Select(x => x.Length).DefaultIfEmpty(0).Max();
            if (count == 0 || ActualWidth <= 0 || ActualHeight <= 0) return;
            double max = Math.Max(0, all.Max()), min = Math.Min(0, all.Min());
            double scale = max > min ? ActualHeight / (max - min) : 0;
            double zero = max * scale, group = ActualWidth / count, width = group / (values.Count + 1);
            for (int s = 0; s < values.Count; s++)
                for (int i = 0; i < values[s].Length; i++)
                {
                    double top = zero - Math.Max(0, values[s][i]) * scale;
                    dc.DrawRectangle(SeriesBrushes[s % SeriesBrushes.Length], null,
                        new Rect(i * group + (s + 0.5) * width, top, width, Math.Abs(values[s][i]) * scale));
                }
        }
    }

    /// <summary>A series: the items and the name of the property that holds each item's value.</summary>
    public abstract class Series : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(Series), new FrameworkPropertyMetadata(null, Redraw));

        public static readonly DependencyProperty ValueMemberPathProperty = DependencyProperty.Register(
            nameof(ValueMemberPath), typeof(string), typeof(Series), new FrameworkPropertyMetadata(null, Redraw));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string ValueMemberPath
        {
            get { return (string)GetValue(ValueMemberPathProperty); }
            set { SetValue(ValueMemberPathProperty, value); }
        }

        internal XamDataChart Chart { get; set; }

        private static void Redraw(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((Series)d).Chart?.InvalidateVisual();

        /// <summary>Each item's value of the named property (0 where it has none).</summary>
        internal double[] Values() => (ItemsSource ?? new object[0]).Cast<object>()
            .Select(x => Convert.ToDouble(x?.GetType().GetProperty(ValueMemberPath ?? "")?.GetValue(x) ?? 0))
            .ToArray();
    }

    public class ColumnSeries : Series
    {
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

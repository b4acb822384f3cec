// Stand-in for Infragistics WPF (Themes): not the product. Theme objects and the manager that
// records which theme applies to the application or an element; no styles are loaded.
using System.Windows;

namespace Infragistics.Themes
{
    public abstract class ThemeBase
    {
    }

    public class IgTheme : ThemeBase
    {
    }

    public class MetroTheme : ThemeBase
    {
    }

    public class MetroDarkTheme : ThemeBase
    {
    }

    public class Office2010BlueTheme : ThemeBase
    {
    }

    public class Office2013Theme : ThemeBase
    {
    }

    public class RoyalLightTheme : ThemeBase
    {
    }

    public class RoyalDarkTheme : ThemeBase
    {
    }

    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached(
            "Theme", typeof(ThemeBase), typeof(ThemeManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>The theme of the whole application (null: none).</summary>
        public static ThemeBase ApplicationTheme { get; set; }

        public static void SetTheme(DependencyObject element, ThemeBase theme) => element.SetValue(ThemeProperty, theme);
    }
}

/*
 * Builds one shared lookup from each ThemeType value to an Infragistics theme object, filled once
 * when the class is first used. The two SetTheme overloads pass the looked-up theme to
 * ThemeManager, either for one element or as the application-wide theme.
 */
using System.Collections.Generic;
using System.Windows;

using Infragistics.Themes;

namespace PeldeRel.Framework
{
    public static class ThemeLoader
    {
        public static Dictionary<ThemeType, ThemeBase> Themes { get; set; }

        static ThemeLoader()
        {
            Themes = new Dictionary<ThemeType, ThemeBase>();
            Themes.Add(ThemeType.RoyalLight, new RoyalLightTheme());
            Themes.Add(ThemeType.RoyalDark, new RoyalDarkTheme());
            Themes.Add(ThemeType.MetroDark, new MetroDarkTheme());
            Themes.Add(ThemeType.MetroLight, new MetroTheme());
            Themes.Add(ThemeType.Office2010, new Office2010BlueTheme());
            Themes.Add(ThemeType.Office2013, new Office2013Theme());
            Themes.Add(ThemeType.IG, new IgTheme());
            // Default maps to null, so choosing Default hands a null theme to ThemeManager.
            Themes.Add(ThemeType.Default, null);
        }

        public static void SetTheme(FrameworkElement element, ThemeType themeType)
        {
            // The lookup uses the dictionary indexer, so a ThemeType value with no entry throws
            // KeyNotFoundException.
            ThemeManager.SetTheme(element, Themes[themeType]);
        }

        public static void SetTheme(ThemeType themeType)
        {
            ThemeManager.ApplicationTheme = Themes[themeType];
        }
    }
}

// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): the XAML namespace the views use.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.grapecity.com/windows/spreadgrid/2012", "GrapeCity.Windows.SpreadGrid")]

// Stand-in for GrapeCity ActiveReports (GrapeCity.ActiveReports.SectionReport). Not the real
// library. LoadLayout reads a layout in the report's own .rpx form (see LoadLayout); Run walks the
// data source and raises the section events in report order, binds text boxes to their DataField
// and records the texts of the printed sections on pages. There is no layout engine: a section goes
// on the current page if its height still fits, otherwise on a new page.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.ActiveReports.Document.Section;
using GrapeCity.ActiveReports.SectionReportModel;
using Model = GrapeCity.ActiveReports.SectionReportModel;

namespace GrapeCity.ActiveReports
{
    /// <summary>Page margins in inches.</summary>
    public class Margins
    {
        public float Top { get; set; } = 0.5f;
        public float Bottom { get; set; } = 0.5f;
    }

    /// <summary>Paper settings. The paper is A4.</summary>
    public class PageSettings
    {
        public Margins Margins { get; } = new Margins();
        public PageOrientation Orientation { get; set; }
    }

    /// <summary>A report made of sections.</summary>
    public class SectionReport : IDisposable
    {
        private const float A4ShortSide = 8.27f;
        private const float A4LongSide = 11.69f;

        public PageSettings PageSettings { get; } = new PageSettings();
        public SectionCollection Sections { get; } = new SectionCollection();

        /// <summary>The data the report runs over: a DataTable (or DataView); anything else gives no rows.</summary>
        public object DataSource { get; set; }

        /// <summary>The document of the last <see cref="Run"/>.</summary>
        public global::GrapeCity.ActiveReports.Document.SectionDocument Document { get; private set; } = new global::GrapeCity.ActiveReports.Document.SectionDocument();

        /// <summary>Centimetres to inches.</summary>
        public static float CmToInch(float cm)
        {
            return cm / 2.54f;
        }

        /// <summary>
        /// Reads a layout in the report's own form (.rpx): an ActiveReportsLayout root whose Sections
        /// hold Section elements (Type PageHeader, GroupHeader, Detail or GroupFooter; other types are
        /// left out), each with Control elements (Type AR.Field a text box, AR.Label, AR.Line,
        /// AR.Shape, AR.Image). Attributes set the properties of the same name (Caption a label's
        /// text); sizes and positions are in twips (1440 an inch), flags 0/1 or False/True. A
        /// PageSettings element gives the margins (TopMargin, BottomMargin) and Orientation (2 landscape).
        /// </summary>
        public void LoadLayout(XmlReader reader)
        {
            var root = XDocument.Load(reader).Root;
            Sections.Clear();
            foreach (var settings in root.Elements().Where(e => e.Name.LocalName == "PageSettings"))
            {
                PageSettings.Orientation = (string)settings.Attribute("Orientation") == "2" ? PageOrientation.Landscape : PageOrientation.Portrait;
                SetProperties(PageSettings.Margins, settings, "Margin");
            }
            foreach (var element in root.Descendants().Where(e => e.Name.LocalName == "Section"))
            {
                var section = NewSection((string)element.Attribute("Type"));
                if (section == null)
                {
                    continue;
                }
                SetProperties(section, element);
                foreach (var child in element.Elements().Where(e => e.Name.LocalName == "Control"))
                {
                    var control = NewControl((string)child.Attribute("Type"));
                    if (control != null)
                    {
                        SetProperties(control, child);
                        section.Controls.Add(control);
                    }
                }
                Sections.Add(section);
            }
        }

        /// <summary>Runs the report over <see cref="DataSource"/> and builds <see cref="Document"/>.</summary>
        public void Run()
        {
            new Runner(this).Run();
        }

        public void Dispose()
        {
        }

        private static Model.Section NewSection(string type)
        {
            switch (type)
            {
                case nameof(SectionType.PageHeader): return new PageHeader();
                case nameof(SectionType.GroupHeader): return new GroupHeader();
                case nameof(SectionType.Detail): return new Detail();
                case nameof(SectionType.GroupFooter): return new GroupFooter();
                default: return null;
            }
        }

        private static ARControl NewControl(string type)
        {
            switch (type)
            {
                case "AR.Field": return new Model.TextBox();
                case "AR.Label": return new Model.Label();
                case "AR.Line": return new Line();
                case "AR.Shape": return new Shape();
                case "AR.Image": return new Picture();
                default: return null;
            }
        }

        /// <summary>
        /// Sets the properties named by the element's attributes (less <paramref name="suffix"/>):
        /// text (Caption as Text), numbers from twips to inches, flags and enum names.
        /// </summary>
        private static void SetProperties(object target, XElement element, string suffix = "")
        {
            foreach (var attribute in element.Attributes())
            {
                var name = attribute.Name.LocalName == "Caption" ? "Text" : attribute.Name.LocalName;
                if (!name.EndsWith(suffix))
                {
                    continue;
                }
                var property = target.GetType().GetProperty(name.Substring(0, name.Length - suffix.Length), BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanWrite || property.GetSetMethod() == null)
                {
                    continue;
                }
                var type = property.PropertyType;
                object value;
                if (type == typeof(string) || type == typeof(object))
                {
                    value = attribute.Value;
                }
                else if (type == typeof(float))
                {
                    value = float.Parse(attribute.Value, CultureInfo.InvariantCulture) / 1440f;
                }
                else if (type == typeof(bool))
                {
                    value = attribute.Value == "1" || string.Equals(attribute.Value, "True", StringComparison.OrdinalIgnoreCase);
                }
                else if (type.IsEnum && Enum.GetNames(type).Contains(attribute.Value))
                {
                    value = Enum.Parse(type, attribute.Value);
                }
                else
                {
                    continue;
                }
                property.SetValue(target, value);
            }
        }

        /// <summary>One run: the page being filled and how far down it is.</summary>
        private sealed class Runner
        {
            private readonly SectionReport _report;
            private readonly global::GrapeCity.ActiveReports.Document.SectionDocument _document = new global::GrapeCity.ActiveReports.Document.SectionDocument();
            private Page _page;
            private float _y;

            public Runner(SectionReport report)
            {
                _report = report;
            }

            public void Run()
            {
                _report.Document = _document;
                var rows = Rows(_report.DataSource);
                var groupHeaders = _report.Sections.OfType<GroupHeader>().ToList();
                var groupFooters = _report.Sections.OfType<GroupFooter>().Cast<Model.Section>().ToList();
                var details = _report.Sections.OfType<Detail>().ToList();

                NewPage(rows.FirstOrDefault());
                string previousKey = null;
                for (int i = 0; i < rows.Count; i++)
                {
                    var row = rows[i];
                    string key = string.Join("\u0001", groupHeaders.Select(h => GroupValue(h, row)));
                    if (i == 0 || key != previousKey)
                    {
                        if (i > 0)
                        {
                            groupFooters.ForEach(f => Print(f, rows[i - 1]));
                        }
                        groupHeaders.ForEach(h => Print(h, row));
                    }
                    previousKey = key;
                    foreach (var detail in details)
                    {
                        Print(detail, row);
                        if (detail.NewPage == Model.NewPage.After && i < rows.Count - 1)
                        {
                            NewPage(rows[i + 1]);
                        }
                    }
                }
                if (rows.Count == 0)
                {
                    groupHeaders.ForEach(h => Print(h, null));
                }
                groupFooters.ForEach(f => Print(f, rows.LastOrDefault()));
            }

            private static List<DataRow> Rows(object dataSource)
            {
                if (dataSource is DataTable table)
                {
                    return table.Rows.Cast<DataRow>().ToList();
                }
                if (dataSource is DataView view)
                {
                    return view.Cast<DataRowView>().Select(v => v.Row).ToList();
                }
                return new List<DataRow>();
            }

            private static string GroupValue(GroupHeader header, DataRow row)
            {
                return header.DataField != null && row.Table.Columns.Contains(header.DataField)
                    ? string.Format("{0}", row[header.DataField])
                    : string.Empty;
            }

            private void NewPage(DataRow row)
            {
                bool landscape = _report.PageSettings.Orientation == PageOrientation.Landscape;
                _page = new Page(landscape ? A4LongSide : A4ShortSide, landscape ? A4ShortSide : A4LongSide);
                _document.Pages.Add(_page);
                _y = _report.PageSettings.Margins.Top;
                foreach (var header in _report.Sections.OfType<PageHeader>())
                {
                    Print(header, row);
                }
            }

            private void Print(Model.Section section, DataRow row)
            {
                Bind(section, row);
                section.OnFormat();
                if (!section.Visible)
                {
                    return;
                }
                bool fits = _y + section.Height <= _page.Height - _report.PageSettings.Margins.Bottom;
                if (!fits && !(section is PageHeader) && _y > _report.PageSettings.Margins.Top)
                {
                    NewPage(row);
                }
                section.OnBeforePrint();
                foreach (var control in section.Controls.Where(c => c.Visible && !string.IsNullOrEmpty(c.PrintedText)))
                {
                    _page.Items.Add(new PageItem(control.PrintedText, control.Left, _y + control.Top, control.Width, control.Height));
                }
                _y += section.Height;
                section.OnAfterPrint();
            }

            private static void Bind(Model.Section section, DataRow row)
            {
                if (row == null)
                {
                    return;
                }
                foreach (var textBox in section.Controls.OfType<Model.TextBox>())
                {
                    if (!string.IsNullOrEmpty(textBox.DataField) && row.Table.Columns.Contains(textBox.DataField))
                    {
                        textBox.Value = row[textBox.DataField];
                    }
                }
            }
        }
    }
}

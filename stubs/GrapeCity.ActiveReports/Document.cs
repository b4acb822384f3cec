// Stand-in for GrapeCity ActiveReports (GrapeCity.ActiveReports.Document): the document a run
// produces, as a list of pages holding the texts put on them. Not the real library; nothing is
// rendered.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using GrapeCity.ActiveReports.Document.Section;
using GrapeCity.ActiveReports.Drawing;

namespace GrapeCity.ActiveReports.Document
{
    /// <summary>The pages of a run report.</summary>
    public class SectionDocument
    {
        public PagesCollection Pages { get; } = new PagesCollection();
    }
}

namespace GrapeCity.ActiveReports.Document.Section
{
    /// <summary>Kind of a report section.</summary>
    public enum SectionType
    {
        PageHeader,
        GroupHeader,
        Detail,
        GroupFooter
    }

    /// <summary>Page orientation.</summary>
    public enum PageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>A text put on a page, with its box in inches from the page's top-left corner.</summary>
    internal sealed class PageItem
    {
        public PageItem(string text, float x, float y, float width, float height)
        {
            Text = text;
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public string Text { get; }
        public float X { get; }
        public float Y { get; }
        public float Width { get; }
        public float Height { get; }
    }

    /// <summary>One page of a document: its size in inches and the texts on it.</summary>
    public class Page
    {
        internal Page(float width, float height)
        {
            Width = width;
            Height = height;
        }

        internal float Width { get; }
        internal float Height { get; }
        internal List<PageItem> Items { get; } = new List<PageItem>();

        /// <summary>Settings used by <see cref="DrawText"/>.</summary>
        public Font Font { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.Transparent;
        public TextAlignment TextAlignment { get; set; }
        public VerticalTextAlignment VerticalTextAlignment { get; set; }

        /// <summary>Puts a text on the page in the given box (inches).</summary>
        public void DrawText(string text, float x, float y, float width, float height)
        {
            Items.Add(new PageItem(text, x, y, width, height));
        }
    }

    /// <summary>The pages of a document, in order.</summary>
    public class PagesCollection : Collection<Page>
    {
        /// <summary>Appends the pages of another document.</summary>
        public void AddRange(PagesCollection pages)
        {
            foreach (var page in pages.ToList())
            {
                Add(page);
            }
        }

        /// <summary>Inserts the pages of another document at <paramref name="index"/>.</summary>
        public void InsertRange(int index, PagesCollection pages)
        {
            foreach (var page in pages.ToList())
            {
                Insert(index++, page);
            }
        }
    }
}

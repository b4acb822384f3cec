// Stand-in for Infragistics Documents.Reports: not the product and no report engine. A report of
// sections holding images, published as a plain PDF with one page per image.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Media.Imaging;

namespace Infragistics.Documents.Reports.Graphics
{
    /// <summary>An image read from a stream (the bytes are copied, so the stream may be closed).</summary>
    public class Image
    {
        public Image(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            Data = copy.ToArray();
        }

        internal byte[] Data { get; }
    }
}

namespace Infragistics.Documents.Reports.Report
{
    using Infragistics.Documents.Reports.Graphics;

    public enum FileFormat
    {
        PDF,
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape,
    }

    public class QuickImage
    {
        internal QuickImage(Image image)
        {
            Image = image;
        }

        internal Image Image { get; }
        public bool Stretch { get; set; }
    }

    public interface ISection
    {
        PageOrientation PageOrientation { get; set; }
        QuickImage AddQuickImage(Image image);
    }

    /// <summary>A report: sections of images, published to a file.</summary>
    public class Report
    {
        private readonly List<Section> _sections = new List<Section>();

        public ISection AddSection()
        {
            var section = new Section();
            _sections.Add(section);
            return section;
        }

        /// <summary>Writes a PDF: an A4 page per image (landscape when the section is), the image drawn as JPEG.</summary>
        public void Publish(string fileName, FileFormat format)
        {
            // The format argument is never read, so this stub writes a PDF whatever value is
            // passed, while the library's Publish also writes XPS when given FileFormat.XPS.
            var pages = new List<(double Width, double Height, QuickImage Image, BitmapSource Bitmap, byte[] Jpeg)>();
            foreach (var section in _sections)
            {
                var landscape = section.PageOrientation == PageOrientation.Landscape;
                double width = landscape ? 842 : 595, height = landscape ? 595 : 842;
                foreach (var image in section.Images)
                {
                    var frame = BitmapDecoder.Create(new MemoryStream(image.Image.Data), BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
                    var encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(new FormatConvertedBitmap(frame, System.Windows.Media.PixelFormats.Bgr24, null, 0)));
                    var jpeg = new MemoryStream();
                    encoder.Save(jpeg);
                    pages.Add((width, height, image, frame, jpeg.ToArray()));
                }
                if (section.Images.Count == 0)
                {
                    pages.Add((width, height, null, null, null));
                }
            }

            using (var output = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                var offsets = new List<long>();
                void Write(string text)
                {
                    var bytes = Encoding.ASCII.GetBytes(text);
                    output.Write(bytes, 0, bytes.Length);
                }
                void BeginObject()
                {
                    offsets.Add(output.Position);
                    Write(offsets.Count + " 0 obj\n");
                }
                string N(double value) => value.ToString("0.##", CultureInfo.InvariantCulture);

                Write("%PDF-1.4\n");
                // 1: catalog, 2: page tree, then per page: page, contents, image.
                BeginObject();
                Write("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
                BeginObject();
                var kids = new StringBuilder();
                for (int i = 0; i < pages.Count; i++)
                {
                    kids.Append(3 + i * 3).Append(" 0 R ");
                }
                Write("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>\nendobj\n");
                for (int i = 0; i < pages.Count; i++)
                {
                    var page = pages[i];
                    int pageId = 3 + i * 3;
                    BeginObject();
                    Write("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + N(page.Width) + " " + N(page.Height) + "]"
                        + " /Resources << /XObject << /Im0 " + (pageId + 2) + " 0 R >> >> /Contents " + (pageId + 1) + " 0 R >>\nendobj\n");

                    var content = string.Empty;
                    if (page.Bitmap != null)
                    {
                        double w = page.Bitmap.PixelWidth, h = page.Bitmap.PixelHeight;
                        if (page.Image.Stretch)
                        {
                            w = page.Width;
                            h = page.Height;
                        }
                        content = "q " + N(w) + " 0 0 " + N(h) + " 0 " + N(page.Height - h) + " cm /Im0 Do Q";
                    }
                    BeginObject();
                    Write("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream\nendobj\n");

                    BeginObject();
                    if (page.Bitmap != null)
                    {
                        Write("<< /Type /XObject /Subtype /Image /Width " + page.Bitmap.PixelWidth + " /Height " + page.Bitmap.PixelHeight
                            + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + page.Jpeg.Length + " >>\nstream\n");
                        output.Write(page.Jpeg, 0, page.Jpeg.Length);
                        Write("\nendstream\nendobj\n");
                    }
                    else
                    {
                        Write("null\nendobj\n");
                    }
                }
                long xref = output.Position;
                Write("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
                foreach (var offset in offsets)
                {
                    Write(offset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
                }
                Write("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            }
        }

        private sealed class Section : ISection
        {
            public PageOrientation PageOrientation { get; set; }
            public List<QuickImage> Images { get; } = new List<QuickImage>();

            public QuickImage AddQuickImage(Image image)
            {
                var quickImage = new QuickImage(image);
                Images.Add(quickImage);
                return quickImage;
            }
        }
    }
}

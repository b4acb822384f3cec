// Stand-in for the Google Drive API v3 client (Google.Apis.Drive.v3.Data). Not the real library:
// plain data objects.
using System.Collections.Generic;

namespace Google.Apis.Drive.v3.Data
{
    /// <summary>A file or folder.</summary>
    public class File
    {
        public virtual string Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string MimeType { get; set; }
        public virtual string WebViewLink { get; set; }
        public virtual IList<string> Parents { get; set; }
    }

    /// <summary>A page of a file search.</summary>
    public class FileList
    {
        public virtual IList<File> Files { get; set; }
    }
}

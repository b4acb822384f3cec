// Stand-in for the Google Drive API v3 client (Google.Apis.Drive.v3). Not the real library: the
// service is built on the served Google.Apis BaseClientService, but its requests are never sent.
// Calls to Google cannot be made from this stand-in, so every Execute fails as a request without a
// network connection does, with an HttpRequestException.
using System.Collections.Generic;
using System.Net.Http;
using Google.Apis.Services;

namespace Google.Apis.Drive.v3
{
    /// <summary>The Drive service.</summary>
    public class DriveService : BaseClientService
    {
        public DriveService(Initializer initializer) : base(initializer)
        {
            Files = new FilesResource(this);
        }

        public override string Name => "drive";
        public override string BaseUri => string.Empty;
        public override string BasePath => string.Empty;
        public override IList<string> Features => new string[0];

        public virtual FilesResource Files { get; }

        /// <summary>OAuth scopes.</summary>
        public class Scope
        {
            /// <summary>Full access to the user's files.</summary>
            public const string Drive = "https://www.googleapis.com/auth/drive";
        }
    }

    /// <summary>The files of a drive.</summary>
    public class FilesResource
    {
        public FilesResource(IClientService service)
        {
        }

        /// <summary>Lists files.</summary>
        public virtual ListRequest List() => new ListRequest();

        /// <summary>A file search: <see cref="Q"/> is the query, <see cref="Fields"/> the fields returned.</summary>
        public class ListRequest
        {
            public virtual string Fields { get; set; }
            public virtual string Q { get; set; }
            public virtual int? PageSize { get; set; }

            public Data.FileList Execute()
            {
                throw new HttpRequestException("drive.files.list: no connection to Google (stand-in client, requests are not sent).");
            }
        }
    }
}

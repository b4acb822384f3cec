// Stand-in for Spire.PDF (Spire.License.LicenseProvider). Not the real library: the key is kept
// as given; the stand-in has no evaluation limits to lift.
namespace Spire.License
{
    /// <summary>Holds the licence key.</summary>
    public static class LicenseProvider
    {
        /// <summary>The key last set.</summary>
        internal static string LicenseKey { get; private set; }

        public static void SetLicenseKey(string key)
        {
            LicenseKey = key;
        }
    }
}

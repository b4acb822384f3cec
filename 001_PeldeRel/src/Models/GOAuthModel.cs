/*
 * Holds the settings of an OAuth 2.0 client registered as an installed application, with one
 * notifying property per field, and InstalledSecrets wraps it under the property installed. The
 * property names copy the lowercase keys of a Google client secrets file, whose top level is an
 * installed object holding these values. Every setter compares with the stored value first and
 * raises Prism's PropertyChanged only on a real change.
 */
using Google.Apis.Auth.OAuth2;
using Prism.Mvvm;


namespace PeldeRel.Models
{
    public class GOAuthModel : BindableBase
    {
        private string _client_id;
        private string _client_secret;
        private string _project_id;
        private string _auth_uri;
        private string _token_uri;
        private string _auth_provider_x509_cert_url;
        private string _redirect_uris;

        public string client_id
        {
            get { return _client_id; }
            set
            {
                // Strings compare by value, so assigning identical text, including null over null,
                // raises no event; the other string setters follow the same rule.
                if (_client_id == value)
                    return;
                _client_id = value;
                RaisePropertyChanged("client_id");
            }
        }
        public string client_secret
        {
            get { return _client_secret; }
            set
            {
                if (_client_secret == value)
                    return;
                _client_secret = value;
                RaisePropertyChanged("client_secret");
            }
        }
        public string project_id
        {
            get { return _project_id; }
            set
            {
                if (_project_id == value)
                    return;
                _project_id = value;
                RaisePropertyChanged("project_id");
            }
        }
        public string auth_uri
        {
            get { return _auth_uri; }
            set
            {
                if (_auth_uri == value)
                    return;
                _auth_uri = value;
                RaisePropertyChanged("auth_uri");
            }
        }
        public string token_uri
        {
            get { return _token_uri; }
            set
            {
                if (_token_uri == value)
                    return;
                _token_uri = value;
                RaisePropertyChanged("token_uri");
            }
        }
        public string auth_provider_x509_cert_url
        {
            get { return _auth_provider_x509_cert_url; }
            set
            {
                if (_auth_provider_x509_cert_url == value)
                    return;
                _auth_provider_x509_cert_url = value;
                RaisePropertyChanged("auth_provider_x509_cert_url");
            }
        }
        public string redirect_uris
        {
            get { return _redirect_uris; }
            set
            {
                if (_redirect_uris == value)
                    return;
                _redirect_uris = value;
                RaisePropertyChanged("redirect_uris");
            }
        }
    }

    /// <summary>
    /// Wrapper whose single property mirrors the installed level of the secrets layout.
    /// </summary>
    public class InstalledSecrets : BindableBase
    {
        private GOAuthModel _installed;
        public GOAuthModel installed
        {
            get { return _installed; }
            set
            {
                // GOAuthModel does not override equality, so this is a reference check. A
                // different instance holding the same values still replaces the old one and raises
                // PropertyChanged.
                if (_installed == value)
                    return;
                _installed = value;
                RaisePropertyChanged("installed");
            }
        }
    }
}

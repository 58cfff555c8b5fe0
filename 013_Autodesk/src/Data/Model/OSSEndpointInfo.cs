/*
 * Holds the base addresses that request parameters build their URLs from, plus fixed version
 * strings for the API and CDE routes. Each of the five endpoints pairs a value with a set flag,
 * and reading one that was never assigned throws EndPointInfoNotSet. A missing address therefore
 * fails while the URL is being built instead of yielding a bad URL. The constructor fills four of
 * them from a staging or production host passed through OSS_SDK.HostSetting.Apply.
 */
using System;

namespace Autodesk.Data.Model
{
    public class OSSEndpointInfo
    {
        /// <summary>
        /// Fixed segments inserted into URLs, e.g. APIEndpoint plus "/oss/" plus "v2" plus
        /// "/buckets".
        /// </summary>
        public string APIVersion { get { return "v2"; } }
        public string CDEVersion { get { return "v1"; } }


        public string APIEndpoint{ 
            get{
                if (m_oAPIEndpointSet) return m_oAPIEndpoint;
                throw new EndPointInfoNotSet();
            }
            set {
                // Any assignment marks the endpoint as set, including null or an empty string; for
                // all five endpoints only the flag decides whether the getter throws.
                m_oAPIEndpointSet = true;
                m_oAPIEndpoint = value;
            }
        }

        public string DownloadEndpoint { 
            get{
                if (m_oDownloadEndpointSet) return m_oDownloadEndpoint;
                throw new EndPointInfoNotSet();
            }
            set{
                m_oDownloadEndpointSet = true;
                m_oDownloadEndpoint = value;
            } 
        }

        public string UploadEndpoint
        {
            get
            {
                if (m_oUploadEndpointSet) return m_oUploadEndpoint;
                throw new EndPointInfoNotSet();
            }
            set
            {
                m_oUploadEndpointSet = true;
                m_oUploadEndpoint = value;
            }
        }

       public string CDEEndpoint
        {
            get
            {
                if (m_oCDEWSEndpointSet) return m_oCDEWSEndpoint;
                throw new EndPointInfoNotSet();
            }
            set
            {
                m_oCDEWSEndpointSet = true;
                m_oCDEWSEndpoint = value;
            }
        }

        /// <summary>
        /// The constructor never assigns CDNEndpoint, so reading it throws until a caller sets it,
        /// and the CDN download path needs it set.
        /// </summary>
        public string CDNEndpoint
        {
            get
            {
                if (m_oCDNEndpointSet) return m_oCDNEndpoint;
                throw new EndPointInfoNotSet();
            }
            set
            {
                m_oCDNEndpointSet = true;
                m_oCDNEndpoint = value;
            }
        }

        /// <summary>
        /// Staging and Production each set the API, download, upload and CDE endpoints to one
        /// shared host.
        /// </summary>
        public OSSEndpointInfo(Endpoint Endpoint = Endpoint.Production)
        {
            switch (Endpoint)
            {
                case Endpoint.Staging:
                    this.APIEndpoint = OSS_SDK.HostSetting.Apply("https://developer-stg.api.autodesk.com");
                    this.DownloadEndpoint = OSS_SDK.HostSetting.Apply("https://developer-stg.api.autodesk.com");
                    this.UploadEndpoint = OSS_SDK.HostSetting.Apply("https://developer-stg.api.autodesk.com");
                    this.CDEEndpoint = OSS_SDK.HostSetting.Apply("https://developer-stg.api.autodesk.com");
                    break;
                case Endpoint.Production:
                    this.APIEndpoint = OSS_SDK.HostSetting.Apply("https://developer.api.autodesk.com");
                    this.DownloadEndpoint = OSS_SDK.HostSetting.Apply("https://developer.api.autodesk.com");
                    this.UploadEndpoint = OSS_SDK.HostSetting.Apply("https://developer.api.autodesk.com");
                    this.CDEEndpoint = OSS_SDK.HostSetting.Apply("https://developer.api.autodesk.com");
                    break;
                // Any other Endpoint value leaves all five endpoints unset, so every URL getter
                // that reads one throws until it is assigned.
                default:
                    break;
            }
        }

        private string m_oAPIEndpoint;
        private bool m_oAPIEndpointSet = false;
        private string m_oDownloadEndpoint;
        private bool m_oDownloadEndpointSet = false;
        private string m_oUploadEndpoint;
        private bool m_oUploadEndpointSet = false;
        private string m_oCDEWSEndpoint;
        private bool m_oCDEWSEndpointSet = false;
        private string m_oCDNEndpoint;
        private bool m_oCDNEndpointSet = false;
    }


    /// <summary>
    /// Thrown by the endpoint getters, which use the parameterless form with no message.
    /// </summary>
    public class EndPointInfoNotSet : Exception
    {
        public EndPointInfoNotSet()
        { }

        public EndPointInfoNotSet(string message) : base(message)
        { }

        public EndPointInfoNotSet(string message, Exception inner) : base(message, inner)
        { }
    }
}

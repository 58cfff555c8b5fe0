namespace Melvitia.RemoteFileSystem.Common.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts shown for failed calls to the cloud services (HttpResponseStatusMessage + status code,
    /// HttpRequestStatusMessage + number of the request's failure status).
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("Melvitia.RemoteFileSystem.Common.Properties.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string HttpResponseStatusMessageGeneral => ResourceManager.GetString("HttpResponseStatusMessageGeneral", Culture);

        public static string HttpResponseStatusMessage403 => ResourceManager.GetString("HttpResponseStatusMessage403", Culture);

        public static string HttpResponseStatusMessage403_Fallback => ResourceManager.GetString("HttpResponseStatusMessage403_Fallback", Culture);

        public static string HttpResponseStatusMessage403_FileLocked => ResourceManager.GetString("HttpResponseStatusMessage403_FileLocked", Culture);

        public static string HttpResponseStatusMessage403_ExtensionRejected => ResourceManager.GetString("HttpResponseStatusMessage403_ExtensionRejected", Culture);

        public static string HttpResponseStatusMessage403_InvalidIsoFileName => ResourceManager.GetString("HttpResponseStatusMessage403_InvalidIsoFileName", Culture);

        public static string HttpResponseStatusMessage403_ISORequiredAttributesInvalid => ResourceManager.GetString("HttpResponseStatusMessage403_ISORequiredAttributesInvalid", Culture);

        public static string HttpResponseStatusMessage403_ISORelatedAttributesInvalid => ResourceManager.GetString("HttpResponseStatusMessage403_ISORelatedAttributesInvalid", Culture);
    }
}

/*
 * Holds shared string names and values, plus one integer, as static readonly fields; since they
 * are readonly rather than const, they are read at run time and cannot appear where a constant
 * expression is required.
 */
namespace Autodesk.Forge.Model.Derivative.Client
{
    public static class Constants
    {
        public static readonly string RetryLinkName = "IModelDerivativeClient-RetryLink";
        public static readonly string URI = "URI";
        public static readonly string URN = "urn";
        public static readonly string OWNER = "owner";
        public static readonly string MANIFEST = "manifest.json";
        public static readonly string ASSETS = "assets";
        public static readonly string STATUS = "status";
        public static readonly string PROGRESS = "progress";
        public static readonly string PROGRESS_COMPLETE = "complete";
        /// <summary>
        /// ManifestDownloader waits five seconds and fetches the manifest again until Progress
        /// equals exactly this value, so any other value, including one above 100, keeps it
        /// waiting.
        /// </summary>
        public static readonly int PROGRESS_MAX = 100;
        public static readonly string SUCCESS = "success";

        public static readonly string GUID = "guid";
        public static readonly string HAS_THUMBNAIL = "hasThumbnail";

        public static readonly string DERIVATIVES = "derivatives";
        public static readonly string CHILDREN = "children";

        public static readonly string ROLE = "role";
        public static readonly string TYPE = "type";
        public static readonly string MIME = "mime";
        public static readonly string SIZE = "size";
        public static readonly string UNITS = "units";
        public static readonly string OUTPUTTYPE = "outputType";

        public static readonly string MIME_SVF = "application/autodesk-svf";
        public static readonly string MIME_F2D = "application/autodesk-f2d";

    }
}

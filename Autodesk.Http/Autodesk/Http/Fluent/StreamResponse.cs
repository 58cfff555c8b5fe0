using System.IO;
using System.Net.Http.Headers;

namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// A response whose body is handed over as a stream, with the headers that describe the content.
    /// </summary>
    public class StreamResponse : RestResponse
    {
        public Stream Body { get; set; }

        /// <summary>Whether Body holds the whole content already read, rather than the live connection's stream.</summary>
        public bool IsBuffered { get; set; }

        public Stream ContentStream
        {
            get => Body;
            set => Body = value;
        }

        public ContentDispositionHeaderValue ContentDisposition { get; set; }

        public ContentRangeHeaderValue ContentRange { get; set; }

        public EntityTagHeaderValue ETag { get; set; }
    }
}

using System.Linq;
using System.Net.Http.Headers;

namespace Autodesk.Http
{
    /// <summary>
    /// Reads a single header value.
    /// </summary>
    public static class HttpHeadersExtensions
    {
        /// <summary>The header's first value; false when the header is not set.</summary>
        public static bool TryGetValue(this HttpHeaders headers, string name, out string value)
        {
            value = headers.TryGetValues(name, out var values) ? values.FirstOrDefault() : null;
            return value != null;
        }
    }
}

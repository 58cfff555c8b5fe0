// Stand-in for the cloud services: one received request, split into route segments, query and body.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class Request
    {
        public Request(HttpListenerRequest request)
        {
            Method = request.HttpMethod;
            Url = request.Url;
            // Segments come from the raw path (Url's path is already un-escaped), each un-escaped on its own, so an escaped
            // "/" or "?" stays inside its segment and "id:move" and escaped ids come through as sent.
            Segments = request.RawUrl.Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            Query = request.QueryString;
            Headers = request.Headers;
            using var stream = new MemoryStream();
            request.InputStream.CopyTo(stream);
            Body = stream.ToArray();
        }

        public string Method { get; }

        public Uri Url { get; }

        public string[] Segments { get; }

        public NameValueCollection Query { get; }

        public NameValueCollection Headers { get; }

        public byte[] Body { get; }

        public JToken Json => Body.Length == 0 ? new JObject() : JToken.Parse(System.Text.Encoding.UTF8.GetString(Body));

        /// <summary>Who calls: the bearer token, or "anonymous".</summary>
        public string User => Headers["Authorization"] is string auth && auth.StartsWith("Bearer ", StringComparison.Ordinal) ? auth.Substring(7) : "anonymous";

        public bool Is(string method, int segmentCount) => Method == method && Segments.Length == segmentCount;
    }
}

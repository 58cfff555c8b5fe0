// Stand-in for the cloud services: what a route answers.
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class Response
    {
        public Response(HttpStatusCode status, byte[] body = null, string contentType = "application/json")
        {
            Status = status;
            Body = body ?? new byte[0];
            ContentType = contentType;
        }

        public HttpStatusCode Status { get; }

        public byte[] Body { get; }

        public string ContentType { get; }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public static Response Json(JToken body, HttpStatusCode status = HttpStatusCode.OK)
            => new Response(status, Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));

        public static Response Error(HttpStatusCode status, string code, string detail)
            => Json(new JObject { ["title"] = status.ToString(), ["detail"] = detail, ["code"] = code, ["errorCode"] = code, ["developerMessage"] = detail }, status);

        public static Response NotFound(string what) => Error(HttpStatusCode.NotFound, "NOT_FOUND", what + " was not found");

        public static Response Empty(HttpStatusCode status = HttpStatusCode.NoContent) => new Response(status);
    }
}

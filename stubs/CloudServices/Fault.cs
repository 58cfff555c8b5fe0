// Stand-in for the cloud services: a failure the server is told to answer with, for error-path tests.
using System.Net;

namespace CloudServices
{
    public sealed class Fault
    {
        public Fault(string pathPart, HttpStatusCode status, int count)
        {
            PathPart = pathPart;
            Status = status;
            Count = count;
        }

        public string PathPart { get; }

        public HttpStatusCode Status { get; }

        public int Count { get; set; }
    }
}

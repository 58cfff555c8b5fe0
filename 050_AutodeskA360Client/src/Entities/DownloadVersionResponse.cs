/*
 * Extends StreamResponse with a public Location field for DownloadVersion's result.
 */
using Autodesk.Http.Fluent;
using System.Net.Http;

namespace Autodesk.A360.Client.Entities
{
    public class DownloadVersionResponse : StreamResponse
    {
        public string Location;
    }
}

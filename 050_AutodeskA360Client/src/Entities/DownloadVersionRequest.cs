/*
 * Holds the inputs for DownloadVersion: an Impersonation value and the version identifier.
 */
using System.Net.Http;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.Options;

namespace Autodesk.A360.Client.Entities
{
    public class DownloadVersionRequest
    {
        public Impersonation Impersonation { get; set; }
        public string VersionId { get; set; }
    }
}

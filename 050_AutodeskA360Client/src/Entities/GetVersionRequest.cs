/*
 * Holds the inputs for GetVersion: an Impersonation value and the version identifier.
 */
using System.Net.Http;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.Options;

namespace Autodesk.A360.Client.Entities
{
    public class GetVersionRequest
    {
        public Impersonation Impersonation { get; set; }
        public string VersionId { get; set; }
    }
}

/*
 * Carries ShareVersion's inputs: an Impersonation value, the version identifier and a Password
 * string.
 */
using System.Net.Http;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.Options;

namespace Autodesk.A360.Client.Entities
{
    public class ShareVersionRequest
    {
        public Impersonation Impersonation { get; set; }
        public string VersionId { get; set; }
        public string Password { get; set; }
    }
}

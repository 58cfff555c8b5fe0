/*
 * Carries ExportVersion's inputs: an Impersonation value, the version identifier and the requested
 * Format as a string.
 */
using System.Net.Http;
using Autodesk.Extensions;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.Options;

namespace Autodesk.A360.Client.Entities
{
    public class ExportVersionRequest
    {
        public Impersonation Impersonation { get; set; }
        public string VersionId { get; set; }
        public string Format { get; set; }
    }
}

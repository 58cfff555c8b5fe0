/*
 * Holds the inputs for GetProjectRootFolder: an Impersonation value and the project identifier.
 */
using System.Net.Http;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.Options;

namespace Autodesk.A360.Client.Entities
{
    public class GetProjectRootFolderRequest
    {
        public Impersonation Impersonation { get; set; }
        public string ProjectId { get; set; }
    }
}

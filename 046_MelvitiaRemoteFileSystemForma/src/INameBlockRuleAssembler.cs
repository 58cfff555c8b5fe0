/*
 * Builds a project's name block rules from a list of rule requests, asynchronously and
 * cancellably. Folder attribute definitions that were already fetched are passed in along with the
 * requests.
 */
using Melvitia.RemoteFileSystem.Forma.Integration.DM.V1;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface INameBlockRuleAssembler
    {
        Task<IReadOnlyList<NameBlockRule>> AssembleAsync(
            string projectId,
            IReadOnlyList<NameBlockRuleRequest> requests,
            IReadOnlyList<FolderCustomAttributeDefinition> prehydratedAttributes,
            CancellationToken ct);
    }
}

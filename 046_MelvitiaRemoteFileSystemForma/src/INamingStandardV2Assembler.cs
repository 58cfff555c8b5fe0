/*
 * Builds a project's naming standard configuration by id, which may come back null. IsAccProject
 * checks a project web URL that may itself be null.
 */
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface INamingStandardV2Assembler
    {
        Task<NamingStandardRuleConfiguration?> BuildAsync(
            string projectId,
            string namingStandardId,
            CancellationToken ct);

        bool IsAccProject(string? projectWebUrl);
    }
}

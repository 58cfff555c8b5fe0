using System.Collections.Generic;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMelvitiaRegistry
{
    IReadOnlyCollection<string> GetMelvitiaWorkspacePaths();

    void SetMelvitiaWorkspacePaths(IEnumerable<string> workspacePaths);
}

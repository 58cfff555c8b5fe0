using System.Collections.Generic;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFolderNamingStandard : IItemAttribute
{
    bool HasNamingStandard { get; }

    IReadOnlyList<NamingStandard> NamingStandards { get; }
}

using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface INamingStandardSettings
{
    bool IsNamingStandardEnabled { get; }

    int FoldersBatchSize { get; }
}

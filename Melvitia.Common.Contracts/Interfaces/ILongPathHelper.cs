using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILongPathHelper
{
    string GetShortPath(string path);

    string GetLongPath(string path);

    bool TryGetLongPath(string path, [NotNullWhen(true)] out string? longPath);
}

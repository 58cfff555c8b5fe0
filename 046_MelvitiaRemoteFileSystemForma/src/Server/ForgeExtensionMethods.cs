/*
 * Converts strings and file-system ids into Forge data-management URNs.
 */
using Autodesk.Forge.Dm.Client;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Forma.Server;
internal static class ForgeExtensionMethods
{
    /// <summary>
    /// Gets the Urn.
    /// </summary>
    /// <param name="urnAsString">The id.</param>
    /// <returns></returns>
    public static ForgeDmUrn ToUrn(this string urnAsString)
    {
        return ForgeDmUrn.FromString(urnAsString);
    }

    public static ForgeDmUrn ToUrn(this IFileSystemId id)
    {
        // Reads the id's UniqueId value and parses it through the string overload, so both
        // overloads share one parse path.
        return id.UniqueId.Value.ToUrn();
    }
}

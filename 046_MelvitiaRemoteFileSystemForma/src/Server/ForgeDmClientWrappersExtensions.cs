/*
 * Extension methods that wrap Forge data-management client objects in the interface types the
 * server code uses; each call allocates a new wrapper around the given object.
 */
using ForgeClient = Autodesk.Forge.Dm.Client;

namespace Melvitia.RemoteFileSystem.Forma.Server;
internal static class ForgeDmClientWrappersExtensions
{
    public static IItem ToIItem(this ForgeClient.Entities.Generic.Item item)
    {
        return new ItemWrapper(item);
    }

    public static IVersion ToIVersion(this ForgeClient.Entities.Generic.Version version)
    {
        return new VersionWrapper(version);
    }

    public static IForgeDmUrn ToIForgeDmUrn(this ForgeClient.ForgeDmUrn forgeDmUrn)
    {
        return new ForgeDmUrnWrapper(forgeDmUrn);
    }
}

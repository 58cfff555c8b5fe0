/*
 * Wraps a Forge version with its storage id, size, version number and URN on top of the named node
 * wrapper; the URN is rewrapped on every read.
 */
using Autodesk.Extensions;
using ForgeClient = Autodesk.Forge.Dm.Client;

namespace Melvitia.RemoteFileSystem.Forma.Server;
internal sealed class VersionWrapper : ForgeNamedNodeEntityWrapper, IVersion
{
    private readonly ForgeClient.Entities.Generic.Version _version;

    public VersionWrapper(ForgeClient.Entities.Generic.Version version) : base(version)
    {
        Check.IsNotNull(version, nameof(version));
        _version = version;
    }

    public string StorageId => _version.StorageId;

    public IForgeDmUrn Urn => _version.Urn.ToIForgeDmUrn();

    public int VersionNumber => _version.VersionNumber;

    public long? StorageSize => _version.StorageSize;
}

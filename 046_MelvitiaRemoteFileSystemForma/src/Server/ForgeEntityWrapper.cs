/*
 * Base wrapper that holds a non-null Forge entity and exposes its Id; the node, named-node, item
 * and version wrappers all build on it.
 */
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using ForgeClient = Autodesk.Forge.Dm.Client;

namespace Melvitia.RemoteFileSystem.Forma.Server;

internal class ForgeEntityWrapper : IForgeEntity
{
    private readonly ForgeClient.Entities.Generic.ForgeEntity _entity;

    public ForgeEntityWrapper(ForgeClient.Entities.Generic.ForgeEntity entity)
    {
        Check.IsNotNull(entity, nameof(entity));
        _entity = entity;
    }

    public string Id => _entity.Id;
}

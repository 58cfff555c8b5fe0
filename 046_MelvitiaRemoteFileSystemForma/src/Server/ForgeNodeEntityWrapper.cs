/*
 * Exposes a Forge node entity's creator and timestamps on top of the entity wrapper; each property
 * reads the wrapped entity on every access.
 */
using Autodesk.Extensions;
using ForgeClient = Autodesk.Forge.Dm.Client;

namespace Melvitia.RemoteFileSystem.Forma.Server;
internal class ForgeNodeEntityWrapper : ForgeEntityWrapper, IForgeNodeEntity
{
    private readonly ForgeClient.Entities.Generic.ForgeNodeEntity _nodeEntity;

    public ForgeNodeEntityWrapper(ForgeClient.Entities.Generic.ForgeNodeEntity nodeEntity) : base(nodeEntity)
    {
        Check.IsNotNull(nodeEntity, nameof(nodeEntity));
        _nodeEntity = nodeEntity;
    }

    public string CreateUserId => _nodeEntity.CreateUserId;

    public DateTimeOffset CreateTime => _nodeEntity.CreateTime;

    public DateTimeOffset LastModifiedTime => _nodeEntity.LastModifiedTime;

    /// <summary>
    /// CreateUserName is the only nullable member here, so callers must handle a missing name.
    /// </summary>
    public string? CreateUserName => _nodeEntity.CreateUserName;
}

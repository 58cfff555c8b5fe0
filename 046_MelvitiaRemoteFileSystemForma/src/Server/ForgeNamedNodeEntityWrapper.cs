/*
 * Adds the entity name to the node wrapper; the same object goes to the base constructor and is
 * kept here typed as a named node entity.
 */
using Autodesk.Extensions;
using ForgeClient = Autodesk.Forge.Dm.Client;

namespace Melvitia.RemoteFileSystem.Forma.Server;
internal class ForgeNamedNodeEntityWrapper : ForgeNodeEntityWrapper, IForgeNamedNodeEntity
{
    private readonly ForgeClient.Entities.Generic.ForgeNamedNodeEntity _namedNodeEntity;

    public ForgeNamedNodeEntityWrapper(ForgeClient.Entities.Generic.ForgeNamedNodeEntity namedNodeEntity) : base(namedNodeEntity)
    {
        Check.IsNotNull(namedNodeEntity, nameof(namedNodeEntity));
        _namedNodeEntity = namedNodeEntity;
    }

    public string Name => _namedNodeEntity.Name;
}

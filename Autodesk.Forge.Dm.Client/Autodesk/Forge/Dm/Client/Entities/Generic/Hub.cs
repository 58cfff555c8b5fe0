namespace Autodesk.Forge.Dm.Client.Entities.Generic
{
    public class Hub : ForgeNamedNodeEntity
    {
    }
}

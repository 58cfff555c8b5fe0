/*
 * Holds an Item together with a WipDm EntityVariant as one pair. Both values are set only through
 * the constructor, which does not check either of them for null.
 */
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.WipDm.Client.Entities;

namespace Melvitia.Connector.Forge.Common.Paths
{
    internal class ItemAndEntityVariant
    {
        public ItemAndEntityVariant(Item item, global::Autodesk.WipDm.Client.Entities.EntityVariant wipEntity)
        {
            Item = item;
            WipEntity = wipEntity;
        }

        public Item Item { get; private set; }

        public global::Autodesk.WipDm.Client.Entities.EntityVariant WipEntity { get; private set; }
    }
}

namespace Melvitia.Connector.Forge.Common
{
    /// <summary>
    /// The kind of WIP entity an item stands for, kept in the item's "SourceObjectType" state.
    /// </summary>
    public enum ItemTypes
    {
        INVALID_ITEM,
        HUB,
        PROJECT,
        FOLDER,
        FILE,

        /// <summary>A file as the WIP service lists it: the same kind as <see cref="FILE"/>.</summary>
        VERSIONED_FILE = FILE
    }
}

/*
 * Holds placeholder details as a read-only record: the identity, file IDs, pin state and data
 * sizes, each set once by the constructor.
 */
namespace CloudFileApi
{
    public class PlaceholderInfo
    {
        /// <summary>
        /// No argument is checked, so a null identity or a negative size is stored exactly as
        /// given.
        /// </summary>
        public PlaceholderInfo(IPlaceholderIdentity placeholderIdentity, long fileId, long modifiedDataSize, long onDiskDataSize, PinState pinState, long propertiesSize, long syncRootFileId, long validatedDataSize)
        {
            PlaceholderIdentity = placeholderIdentity;
            FileId = fileId;
            ModifiedDataSize = modifiedDataSize;
            OnDiskDataSize = onDiskDataSize;
            PinState = pinState;
            PropertiesSize = propertiesSize;
            SyncRootFileId = syncRootFileId;
            ValidatedDataSize = validatedDataSize;
        }

        public IPlaceholderIdentity PlaceholderIdentity { get; }

        public long FileId { get; }

        public long ModifiedDataSize { get; }

        public long OnDiskDataSize { get; }

        public PinState PinState { get; }

        public long PropertiesSize { get; }

        public long SyncRootFileId { get; }

        public long ValidatedDataSize { get; }
    }
}

namespace Melvitia.FileSystem.Common.Contracts.Currency
{
    public sealed class ReferencedItemInfoResult : IReferencedItemInfoResult
    {
        public ReferencedItemInfoResult(IFileSystemObjectInformation? itemInfo, string referenceId, bool needsFixing)
        {
            ItemInfo = itemInfo;
            ReferenceId = referenceId;
            NeedsFixing = needsFixing;
        }

        public IFileSystemObjectInformation? ItemInfo { get; }

        public string ReferenceId { get; }

        public bool NeedsFixing { get; }
    }
}

namespace Melvitia.FileSystem.Common.Contracts.Currency
{
    /// <summary>One item that a file references, as found on the drive (or not found).</summary>
    public interface IReferencedItemInfoResult
    {
        IFileSystemObjectInformation? ItemInfo { get; }

        string ReferenceId { get; }

        bool NeedsFixing { get; }
    }
}

namespace Melvitia.RemoteFileSystem.Common.PermanentIds
{
    /// <summary>A permanent id of an item of an L2FS drive, which also knows project permanent ids.</summary>
    public sealed class L2FSPermanentIdWrapper : PermanentIdWrapper
    {
    }
}

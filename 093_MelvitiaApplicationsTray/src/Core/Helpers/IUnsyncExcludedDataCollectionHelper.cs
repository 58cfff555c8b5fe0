namespace Melvitia.Core.Helpers
{
    /// <summary>
    /// Collects the unsynced and excluded items below a folder of a drive's workspace.
    /// </summary>
    public interface IUnsyncExcludedDataCollectionHelper
    {
        IUnsyncDataResults GetUnsyncAndExcludedData(string startingPath);
    }
}

namespace Melvitia.FileSystem.Common.Contracts.Notifications
{
    /// <summary>Tells the user that a download found too little free space at a path.</summary>
    public interface IInsufficientDiskSpaceReporter
    {
        void ReportInsufficientDiskSpace(string path);
    }
}

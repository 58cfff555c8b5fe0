using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    /// <summary>
    /// Sends download activity to the activity service.
    /// </summary>
    internal interface IActivityServiceClient
    {
        /// <summary>
        /// Records a download event for the given lineage.
        /// </summary>
        Task RecordDownloadAsync(string lineageUrn, string projectId);
    }
}

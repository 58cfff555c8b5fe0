using Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes;

namespace Melvitia.Connector.ADrive
{
    /// <summary>
    /// The signed-in user's drive information, fetched once and kept.
    /// </summary>
    internal interface IDriveInfoCache
    {
        DriveInfoAttributes GetDriveInfo(string currentUserId = null);
    }
}

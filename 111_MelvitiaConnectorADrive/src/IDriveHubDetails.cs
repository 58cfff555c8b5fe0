using Melvitia.Connector.Forge.Common;

namespace Melvitia.Connector.ADrive
{
    /// <summary>
    /// A drive hub: the user's own drive or a shared drive, with the folder it starts at.
    /// </summary>
    internal interface IDriveHubDetails : IHubDetails
    {
        string RootFolderUrn { get; }

        DriveHubType HubType { get; }

        bool IsEntitled { get; }
    }
}

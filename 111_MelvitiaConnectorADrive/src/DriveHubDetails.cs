/*
 * A fixed-edition hub description for one drive, either the user's own or a shared one. Edition,
 * product and prefix are always "drive", and the values given to the constructor are stored
 * unchanged.
 */
using Autodesk.A360.Client.Entities;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.Extensions;
using Melvitia.Connector.Forge.Common;

namespace Melvitia.Connector.ADrive
{
    internal class DriveHubDetails : IDriveHubDetails
    {
        public string RootFolderUrn { get; }

        /// <summary>
        /// Settable, and defaults to "My Drive" for every instance, including shared drives.
        /// </summary>
        public string Name { get; set; } = "My Drive";

        public IHubPerson Owner { get; }

        public string OwnerId { get; }

        public string Id { get; }

        public string Product => "drive";

        public string Prefix => "drive";

        public string Edition => "drive";

        public bool IsDriveEdition => true;

        public bool IsPersonalEdition => false;

        public string WipId => string.Empty;

        public HubLinks Links { get; }

        public DriveHubType HubType { get; }

        public bool IsEntitled { get; }

        /// <summary>
        /// The root folder urn must be non-blank, and the owner and web link must be non-null. The
        /// id is not validated and may be null.
        /// </summary>
        public DriveHubDetails(string rootFolderUrn, DriveHubType hubType, bool isEntitled, UserInfo owner, string id, string webLink)
        {
            Check.IsNotNullOrWhitespace(rootFolderUrn, "rootFolderUrn");
            Check.IsNotNull(owner, "owner");
            Check.IsNotNull(webLink, "webLink");

            RootFolderUrn = rootFolderUrn;
            HubType = hubType;
            IsEntitled = isEntitled;
            // OwnerId is copied from the same UserInfo, so a null user id leaves OwnerId null even
            // though Owner is set.
            Owner = new DriveHubPerson(owner);
            OwnerId = owner.Id;
            Id = id;
            // The web link becomes the hub's Self link.
            Links = new HubLinks {Self = webLink};
        }
    }
}

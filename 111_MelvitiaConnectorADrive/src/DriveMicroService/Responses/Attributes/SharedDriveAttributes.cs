/*
 * Describes one drive shared with the user, as listed under sharedDrives in the drive-info
 * response. It holds the drive's collection and root folder ids, its web URL and its owner. All
 * four keys are required and null-checked, and the owner is deserialized as DriveOwnerAttributes
 * with its own required fields.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    internal class SharedDriveAttributes
    {
        [JsonProperty("collectionId", Required = Required.Always)]
        public string CollectionId { get; }

        [JsonProperty("rootFolderId", Required = Required.Always)]
        public string RootFolderId { get; }
        
        [JsonProperty("driveWebUrl", Required = Required.Always)]
        public string DriveWebUrl { get; }
        
        /// <summary>
        /// A nested object, not an id: the owner's user id, email and names must all be present for
        /// this entry to load.
        /// </summary>
        [JsonProperty("driveOwner", Required = Required.Always)]
        public DriveOwnerAttributes DriveOwner { get; }

        [JsonConstructor]
        public SharedDriveAttributes(string collectionId, string rootFolderId, string driveWebUrl, DriveOwnerAttributes driveOwner)
        {
            Check.IsNotNull(collectionId, nameof(collectionId));
            Check.IsNotNull(rootFolderId, nameof(rootFolderId));
            Check.IsNotNull(driveWebUrl, nameof(driveWebUrl));
            Check.IsNotNull(driveOwner, nameof(driveOwner));

            CollectionId = collectionId;
            RootFolderId = rootFolderId;
            DriveWebUrl = driveWebUrl;
            DriveOwner = driveOwner;
        }
    }
}

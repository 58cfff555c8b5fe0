/*
 * Immutable model of the attributes in a drive-info response, filled by Json.NET through the
 * JsonConstructor. Every property is marked Required.Always, so a missing or null key makes
 * deserialization fail. The constructor also null-checks each argument. Entries under sharedDrives
 * are deserialized as SharedDriveAttributes, which apply the same checks to their own fields and
 * owner. Values are stored as received: sizes and the polling interval are not range-checked or
 * converted.
 */
using System.Collections.Generic;
using Autodesk.Extensions;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    internal class DriveInfoAttributes
    {
        [JsonProperty("userId", Required = Required.Always)]
        public string UserId { get; }

        [JsonProperty("collectionId", Required = Required.Always)]
        public string CollectionId { get; }

        [JsonProperty("rootFolderId", Required = Required.Always)]
        public string RootFolderId { get; }

        [JsonProperty("driveLicenseValid", Required = Required.Always)]
        public bool DriveLicenseValid { get; }

        /// <summary>
        /// Kept as the raw string from the service; nothing here parses it into a number or
        /// TimeSpan.
        /// </summary>
        [JsonProperty("pollingInterval", Required = Required.Always)]
        public string PollingInterval { get; }

        /// <summary>
        /// Taken as sent; no range check is applied here, so zero or negative limits pass through
        /// to callers.
        /// </summary>
        [JsonProperty("readOperationMaxSize", Required = Required.Always)]
        public int ReadOperationMaxSize { get; }

        [JsonProperty("writeOperationMaxSize", Required = Required.Always)]
        public int WriteOperationMaxSize { get; }
 
        [JsonProperty("pageItemMaxSize", Required = Required.Always)]
        public int PageItemMaxSize { get; }
 
        /// <summary>
        /// Not compared with PageItemMaxSize, so a default larger than the maximum is accepted as
        /// is.
        /// </summary>
        [JsonProperty("pageItemDefaultSize", Required = Required.Always)]
        public int PageItemDefaultSize { get; }

        [JsonProperty("driveWebUrl", Required = Required.Always)]
        public string DriveWebUrl { get; }

        /// <summary>
        /// The key must be present and non-null, but an empty array is accepted and gives an empty
        /// sequence.
        /// </summary>
        [JsonProperty("sharedDrives", Required = Required.Always)]
        public IEnumerable<SharedDriveAttributes> SharedDrives { get; }

        /// <summary>
        /// Json.NET binds JSON values to these parameters by matching parameter names to the
        /// properties above, so renaming a parameter can break deserialization.
        /// </summary>
        [JsonConstructor]
        public DriveInfoAttributes(string userId, string collectionId, string rootFolderId, bool driveLicenseValid, string pollingInterval, int readOperationMaxSize, int writeOperationMaxSize, int pageItemMaxSize, int pageItemDefaultSize, string driveWebUrl, IEnumerable<SharedDriveAttributes> sharedDrives)
        {
            Check.IsNotNull(userId, nameof(userId));
            Check.IsNotNull(collectionId, nameof(collectionId));
            Check.IsNotNull(rootFolderId, nameof(rootFolderId));
            Check.IsNotNull(driveLicenseValid, nameof(driveLicenseValid));
            Check.IsNotNull(pollingInterval, nameof(pollingInterval));
            Check.IsNotNull(readOperationMaxSize, nameof(readOperationMaxSize));
            Check.IsNotNull(writeOperationMaxSize, nameof(writeOperationMaxSize));
            Check.IsNotNull(pageItemMaxSize, nameof(pageItemMaxSize));
            Check.IsNotNull(pageItemDefaultSize , nameof(pageItemDefaultSize));
            Check.IsNotNull(driveWebUrl, nameof(driveWebUrl));
            Check.IsNotNull(sharedDrives, nameof(sharedDrives));

            UserId = userId;
            CollectionId = collectionId;
            RootFolderId = rootFolderId;
            DriveLicenseValid = driveLicenseValid;
            PollingInterval = pollingInterval;
            ReadOperationMaxSize = readOperationMaxSize;
            WriteOperationMaxSize = writeOperationMaxSize;
            PageItemMaxSize = pageItemMaxSize;
            PageItemDefaultSize = pageItemDefaultSize;
            DriveWebUrl = driveWebUrl;
            SharedDrives = sharedDrives;
        }
    }
}

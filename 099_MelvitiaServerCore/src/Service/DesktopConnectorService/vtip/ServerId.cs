/*
 * Groups four identifier strings (collection, space, id and WIP URN) that are fixed once built,
 * since every setter is private.
 */
namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public class ServerId
    {
        /// <summary>
        /// Stores each argument as given, without checks, so null or empty values are kept
        /// unchanged.
        /// </summary>
        public ServerId(string collectionId, string spaceId, string id, string wipUrn)
        {
            CollectionId = collectionId;
            SpaceId = spaceId;
            Id = id;
            WipUrn = wipUrn;
        }

        public string CollectionId { get; private set; }

        public string SpaceId { get; private set; }

        public string Id { get; private set; }

        public string WipUrn { get; private set; }
    }
}

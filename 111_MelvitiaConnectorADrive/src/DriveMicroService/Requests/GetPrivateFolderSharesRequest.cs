namespace Melvitia.Connector.ADrive.DriveMicroService.Requests
{
    /// <summary>
    /// Asks for the private folder shares of a drive's collection that others shared with the user.
    /// </summary>
    internal sealed class GetPrivateFolderSharesRequest : DriveMicroServiceRequest
    {
        public GetPrivateFolderSharesRequest(string collectionId)
        {
            CollectionId = collectionId;
        }

        public string CollectionId { get; }
    }
}

namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class MoveItemRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn ItemUrn { get; set; } = null!;

        public ForgeDmUrn DestinationFolderUrn { get; set; } = null!;
    }
}

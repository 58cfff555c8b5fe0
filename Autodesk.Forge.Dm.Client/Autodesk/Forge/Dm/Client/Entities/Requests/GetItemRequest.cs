namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class GetItemRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn ItemUrn { get; set; } = null!;
    }
}

namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class ReserveItemRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn ItemUrn { get; set; } = null!;
    }
}

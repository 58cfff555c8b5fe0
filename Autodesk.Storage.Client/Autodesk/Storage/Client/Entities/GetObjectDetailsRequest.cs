namespace Autodesk.Storage.Client.Entities
{
    public class GetObjectDetailsRequest
    {
        public string BucketKey { get; set; } = "";

        public string ObjectKey { get; set; } = "";

        public string? RequestId { get; set; }
    }
}

namespace Autodesk.HttpClient.Common
{
    /// <summary>The region of the cloud service a client talks to; Unknown until it is configured.</summary>
    public enum ServerRegion
    {
        Unknown,
        US,
    }
}

namespace Autodesk.DM.Wip.Operations
{
    /// <summary>
    /// The services whose calls are logged, and which can be made to fail on purpose.
    /// </summary>
    public enum ServiceNames
    {
        WIP,
        WipApi,
        A360ConnectionApi,
        Data,
        AmazonS3,
    }
}

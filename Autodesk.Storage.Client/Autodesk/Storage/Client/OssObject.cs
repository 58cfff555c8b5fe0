namespace Autodesk.Storage.Client
{
    /// <summary>
    /// Where an object is stored: its bucket and its key in the bucket.
    /// </summary>
    public class OssObject
    {
        public string Bucket { get; set; } = "";

        public string Key { get; set; } = "";
    }
}

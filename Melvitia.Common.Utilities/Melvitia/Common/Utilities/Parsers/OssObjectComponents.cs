namespace Melvitia.Common.Utilities.Parsers;

/// <summary>Where an object lies in the object storage service: its bucket and its key in the bucket.</summary>
public sealed class OssObjectComponents
{
    public OssObjectComponents(string bucket, string key)
    {
        Bucket = bucket;
        Key = key;
    }

    public string Bucket { get; }

    public string Key { get; }
}

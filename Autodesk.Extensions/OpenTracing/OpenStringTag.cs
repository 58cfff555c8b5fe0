namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// The key of a span tag whose value is a string.
    /// </summary>
    public sealed class OpenStringTag
    {
        public OpenStringTag(string key)
        {
            Key = Check.IsNotNullOrWhitespace(key, nameof(key));
        }

        public string Key { get; }

        public override string ToString() => Key;
    }
}

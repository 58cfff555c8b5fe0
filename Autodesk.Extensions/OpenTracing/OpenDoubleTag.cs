namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// The key of a span tag whose value is a double.
    /// </summary>
    public sealed class OpenDoubleTag
    {
        public OpenDoubleTag(string key)
        {
            Key = Check.IsNotNullOrWhitespace(key, nameof(key));
        }

        public string Key { get; }

        public override string ToString() => Key;
    }
}

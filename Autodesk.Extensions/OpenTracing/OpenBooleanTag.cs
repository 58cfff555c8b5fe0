namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// The key of a span tag whose value is a bool.
    /// </summary>
    public sealed class OpenBooleanTag
    {
        public OpenBooleanTag(string key)
        {
            Key = Check.IsNotNullOrWhitespace(key, nameof(key));
        }

        public string Key { get; }

        public override string ToString() => Key;
    }
}

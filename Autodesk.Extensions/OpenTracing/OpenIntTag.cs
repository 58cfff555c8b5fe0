namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// The key of a span tag whose value is a int.
    /// </summary>
    public sealed class OpenIntTag
    {
        public OpenIntTag(string key)
        {
            Key = Check.IsNotNullOrWhitespace(key, nameof(key));
        }

        public string Key { get; }

        public override string ToString() => Key;
    }
}

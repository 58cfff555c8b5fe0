namespace Autodesk.Forge.Model.Derivative.Client.Bubble
{
    using Extensions;
    using Extensions.Conversion;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Model Derivative API bubble for a manifest.
    /// </summary>
    public class Manifest : ManifestNode
    {
        /// <summary>
        /// The Urn of the manifest.
        /// </summary>
        public Urn Urn { get; protected set; }

        /// <summary>
        /// The Urn encoded with Base64 using safe-url protocol.
        /// </summary>
        public string EncodedUrn { get; protected set; }

        /// <summary>
        /// The owner of the manifest.
        /// </summary>
        public string Owner { get; protected set; }

        /// <summary>
        /// The owner encoded with Base64 using safe-url protocol.
        /// </summary>
        public string EncodedOwner { get; protected set; }

        /// <inheritdoc />
        protected override void ParseFields()
        {
            // Each known field is removed after it is read, so the base parse does not treat it as
            // a generic attribute again.
            if (Fields.ContainsKey(Constants.OWNER))
            {
                EncodedOwner = Fields[Constants.OWNER].Value<string>();
                // Owner and URN arrive base64 url-safe encoded; both the encoded and decoded forms
                // are kept.
                Owner = EncodedOwner.SafeUrlDecode_RFC6920();
                Fields.Remove(Constants.OWNER);
            }

            if (Fields.ContainsKey(Constants.URN))
            {
                EncodedUrn = Fields[Constants.URN].Value<string>();
                Urn = Urn.FromString(EncodedUrn.SafeUrlDecode_RFC6920());
                Fields.Remove(Constants.URN);
            }

            // Manifest derivatives are renamed to children, so the base parser builds them as
            // child nodes.
            if (Fields.ContainsKey(Constants.DERIVATIVES))
            {
                Fields.Add(Constants.CHILDREN, Fields[Constants.DERIVATIVES]);
                Fields.Remove(Constants.DERIVATIVES);
            }

            // This must run last, after the renaming above, or derivatives would not be parsed as
            // children.
            base.ParseFields();
        }

        /// <summary>
        ///     Parse JObject representation of a manifest
        /// </summary>
        /// <param name="jObject">JObject version of a manifest.json</param>
        /// <returns>Manifest object of the passed in JObject</returns>
        public static Manifest FromJson(JObject jObject)
        {
            Check.IsNotNull(jObject, nameof(jObject));
            var manifest = new Manifest();
            manifest.Parse(jObject);
            return manifest;
        }

        /// <summary>
        /// Gets the specific output.
        /// </summary>
        /// <param name="outputType">The OutputType wanted.</param>
        /// <returns>ManifestItem if OutputType exists, otherwise null.</returns>
        internal ManifestItem GetChildByOutputType(OutputType outputType)
        {
            // If several children share the output type, only the first match in order is
            // returned.
            OutputType temp = default;
            foreach (ManifestItem child in Children)
            {
                // Assumes every child has an output type attribute, because a missing one makes
                // Value fail before TryParse runs.
                bool result = Enum<OutputType>.TryParse(child.GetAttributeByKey(Constants.OUTPUTTYPE).Value<string>(), ref temp);
                if (result && temp == outputType)
                    return child;
            }

            return null;
        }
    }
}

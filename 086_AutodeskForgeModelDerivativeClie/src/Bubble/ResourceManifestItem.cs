using System;
using Autodesk.Extensions;
using Newtonsoft.Json.Linq;

namespace Autodesk.Forge.Model.Derivative.Client.Bubble
{
    /// <summary>
    /// Denotes one of the resources that directly makes up the manifest, as opposed to its descendants.
    /// </summary>
    public class ResourceManifestItem : ManifestItem
    {
        /// <summary>
        /// Gets the URN of this resource.
        /// </summary>
        public Urn ResourceURN { get; protected set; }

        /// <summary>
        /// Gets the MIME type of the resource.
        /// </summary>
        public string MimeType { get; protected set; }

        /// <summary>
        /// Gets the size of the resource file, in bytes.
        /// </summary>
        public long FileSize { get; protected set; }

        /// <summary>
        /// Initializes the object.
        /// </summary>
        public ResourceManifestItem()
        {
            // A resource item's type is RESOURCE from construction, even if the JSON has no type
            // field.
            Type = ManifestItemType.RESOURCE;
            // -1 means the size field was absent.
            FileSize = -1;
        }

        /// <summary>
        /// Indicates whether the current manifest item is a resource that can be consumed in an in-memory way.
        /// </summary>
        /// <returns>True if the resource's MIME type is SVF or F2D.</returns>
        public bool Consumable()
        {
            // F2D counts as consumable, but Consume returns a derivative only for SVF, so an F2D
            // resource yields null from Consume.
            return MimeType == Constants.MIME_SVF || MimeType == Constants.MIME_F2D;
        }

        /// <summary>
        /// Reads the derivative file at the given path as an SVF derivative and parses out the manifest data from it.
        /// </summary>
        /// <param name="path">The path to the derivative file.</param>
        /// <returns>A Derivative object, or null if the resource's mime type is not SVF.
        /// </returns>
        public Derivative Consume(string path)
        {
            Derivative derivative = null;
            if (MimeType == Constants.MIME_SVF) {
                // The ResourceURN must be set (the urn field was present); otherwise the
                // SvfDerivative constructor fails on a null URN.
                derivative = new SvfDerivative(ResourceURN, path);
                derivative.Parse();
            }
            return derivative;
        }

        /// <summary>
        /// Parses the fields of the object after initial values have been extracted from ManifestItem.
        /// </summary>
        protected override void ParseFields()
        {
            // Let the base object go first to parse its own values.
            base.ParseFields();

            if (Fields.ContainsKey(Constants.URN)) {
                // The URN is parsed into a Urn here, so malformed text fails during manifest
                // parsing rather than at download time.
                ResourceURN = Urn.FromString(Fields[Constants.URN].Value<string>());
                Fields.Remove(Constants.URN);
            }

            if (Fields.ContainsKey(Constants.MIME)) {
                MimeType = Fields[Constants.MIME].Value<string>();
                Fields.Remove(Constants.MIME);
            }

            if (Fields.ContainsKey(Constants.SIZE)) {
                FileSize = Fields[Constants.SIZE].Value<long>();
                Fields.Remove(Constants.SIZE);
            }
        }
    }
}

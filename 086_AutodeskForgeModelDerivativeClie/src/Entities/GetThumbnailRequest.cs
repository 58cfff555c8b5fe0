using Autodesk.Extensions;

namespace Autodesk.Forge.Model.Derivative.Client.Entities
{
    /// <summary>
    /// Derivatives API model to configure a request for the thumbnail.
    /// </summary>
    public class GetThumbnailRequest
    {
        /// <summary>
        /// Design URN that uniquely identifies the design
        /// containing a model derivative to use to create the thumbnail.
        /// </summary>
        public Urn Urn { get; set; }

        /// <summary>
        /// Width in pixels of the thumbnail image to create.
        /// </summary>
        public int? Width { get; set; }

        /// <summary>
        /// Height in pixels of the thumbnail image to create.
        /// </summary>
        public int? Height { get; set; }

        /// <summary>
        /// The ACM Scopes separated by ",".
        /// </summary>
        public string Scopes { get; set; }
    }
}

using System;
using Autodesk.Extensions;
using Newtonsoft.Json.Linq;

namespace Autodesk.Forge.Model.Derivative.Client.Bubble
{
    /// <summary>
    /// Represents an item under "Children" of a Manifest element or a child of another ManifestItem. A ManifestItem
    /// can have "children" items.
    /// </summary>
    public class ManifestItem : ManifestNode
    {
        /// <summary>
        /// Gets the type of the current item (EG FOLDER, RESOURCE, or maybe something else in the future).
        /// </summary>
        public ManifestItemType Type { get; protected set; }

        /// <summary>
        /// Gets the role of the current item - EG 3D (SVF), 2D (F2D), Thumbnail, JSON...
        /// </summary>
        public string Role { get; protected set; }

        /// <summary>
        /// Parses the fields of the object, after initial values have been extracted by ManifestNode.ParseFields.
        /// </summary>
        protected override void ParseFields()
        {
            // Let the base object go first.
            base.ParseFields();

            // Runs after the base pass, so the GUID, progress, status and children keys are
            // already gone and only item-level keys remain in Fields.
            if (Fields.ContainsKey(Constants.TYPE)) {
                Type = Enum<ManifestItemType>.Parse(Fields[Constants.TYPE].Value<string>());
                Fields.Remove(Constants.TYPE);
            }

            // Role is kept as the raw string, so it can hold values that ManifestRoles does not
            // define; the flag-based lookups skip such items.
            if (Fields.ContainsKey(Constants.ROLE)) {
                Role = Fields[Constants.ROLE].Value<string>();
                Fields.Remove(Constants.ROLE);
            }
        }
    }
}

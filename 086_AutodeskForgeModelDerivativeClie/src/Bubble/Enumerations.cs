using Autodesk.Extensions;

namespace Autodesk.Forge.Model.Derivative.Client.Bubble
{
    /// <summary>
    /// The different types of manifest items.
    /// </summary>
    public enum ManifestItemType
    {
        /// <summary>
        /// FOLDER type.
        /// </summary>
        FOLDER,
        
        /// <summary>
        /// RESOURCE type.
        /// </summary>
        RESOURCE,

        /// <summary>
        /// GEOMETRY  type. Shouldn't need this but it was requested.
        /// </summary>
        GEOMETRY,

        /// <summary>
        /// VIEW type. Shouldn't need this but it was requested.
        /// </summary>
        VIEW
    }

    /// <summary>
    /// The different statuses reported in a manifest. Those can be found for the manifest alone, or for individual
    /// items. The translation status as reported by /translate doesn't quite line up to those, but it's close enough
    /// to make its own enum redundant.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// PENDING status.
        /// </summary>
        PENDING,

        /// <summary>
        /// INPROGRESS status. Note the lack of underscore.
        /// </summary>
        INPROGRESS,

        /// <summary>
        /// SUCCESS status.
        /// </summary>
        SUCCESS,

        /// <summary>
        /// FAILED status.
        /// </summary>
        FAILED,

        /// <summary>
        /// To be fair I am not sure this is a manifest status so much as an overall job process status, but the SDK
        /// defines it so we will also add it here.
        /// </summary>
        TIMEOUT
    }

    /// <summary>
    /// Roles match up to "outputFormat", "3d" etc. If you do not know a role for certain, you should use VIEWABLE, as
    /// they could potentially encompass a large number of roles.
    /// </summary>
    [System.Flags]
    public enum ManifestRoles
    {
        /// <summary>
        /// Viewable: default view to be rendered; "2d"; "3d".
        /// </summary>
        [EnumStringValue("viewable")]
        VIEWABLE        = 0x0001,

        /// <summary>
        /// Metadata: uses SQLite, currently to boot.
        /// </summary>
        [EnumStringValue("metadata")]
        METADATA        = 0x0002,

        /// <summary>
        /// Conversion: corresponds to DataExchange, Revit family conversion also provides this role.
        /// </summary>
        [EnumStringValue("conversion")]
        CONVERSION      = 0x0004,

        /// <summary>
        /// Thumbnail: includes 300x200 thumbnail.
        /// </summary>
        [EnumStringValue("thumbnail")]
        THUMBNAIL       = 0x0008,

        /// <summary>
        /// ROLE_2D: drawing.
        /// </summary>
        [EnumStringValue("2d")]
        ROLE_2D         = 0x0010,

        /// <summary>
        /// ROLE_3D: 3d model view.
        /// </summary>
        [EnumStringValue("3d")]
        ROLE_3D         = 0x0020,

        /// <summary>
        /// Autodesk.CloudPlatform.PropertyDatabase, replacement for SQLite.
        /// </summary>
        [EnumStringValue("Autodesk.CloudPlatform.PropertyDatabase")]
        PROPERTY_DB     = 0x0040,

        /// <summary>
        /// Graphics: for SVF Embedded Graphics.
        /// </summary>
        [EnumStringValue("graphics")]
        GRAPHICS        = 0x0080
    }

    /// <summary>
    /// Only one output type is defined.
    /// </summary>
    public enum OutputType
    {
        SVF
    }
}

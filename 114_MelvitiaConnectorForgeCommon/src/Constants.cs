/*
 * Holds string literals shared across the connector: relationship type names, publisher and help
 * defaults, property and item-state keys, version property names and setting names. All of them
 * are compile-time constants. The nested classes declared internal are visible only inside this
 * assembly, even where their members are declared public.
 */
using System;
using System.Linq;

namespace Melvitia.Connector.Forge.Common
{
    public static class Constants
    {
        #region WIP/A360 API relationship strings
        /// <summary>
        /// Relationship names used as plain strings. They are exact uppercase literals, so any
        /// comparison that relies on them depends on that casing.
        /// </summary>
        internal static class WipRelationshipTypes
        {
            internal const string DERIVED = "DERIVED";
            internal const string DEPENDENCY = "DEPENDENCY";
            internal const string AUXILIARY = "AUXILIARY";
            internal const string XREF = "XREF";
            internal const string UNSUPPORTED = "UNSUPPORTED";
        }
        #endregion

        #region A360 provider ID and display strings
        /// <summary>
        /// The only public constant declared directly on Constants rather than in a nested class.
        /// </summary>
        public const string Publisher = "Autodesk, Inc.";
        internal static class Provider
        {
            /// <summary>
            /// Declared public, but the internal enclosing class limits its reach to this assembly.
            /// </summary>
            public const string DefaultAbout = "http://help.autodesk.com/view/JALRANIX360/ENU";
        }
        #endregion

        #region Drive Provider Property keys
        /// <summary>
        /// Collection of required items for which to get properties.
        /// </summary>
        public static class PropertyKeys
        {
            public const string TITLE = "System.Title"; // Type: System.String
            public const string TYPE = "Type";// Type: System.String
            /// <summary>
            /// Unlike its neighbours, this key has no recorded value type.
            /// </summary>
            public const string FILESIZE = "System.Size";
            public const string VERSION_NUMBER = "DesktopConnector.Core.VersionNumber"; // Type: System.String
            public const string CREATED_BY = "System.Author"; // Type: IPropertyUser
            public const string LAST_MODIFIED_DATE = "System.DateModified"; // Type: System.DateTime
            /// <summary>
            /// Same literal as ItemStateKeys.ITEM_TYPE_KEY. Changing one without the other makes
            /// the two names refer to different keys.
            /// </summary>
            public const string SOURCE_TYPE = "SourceObjectType"; // Type: System.String
            public const string SOURCE_ID = "SourceObjectId"; // Type: System.String
            public const string SOURCE_VERSION_ID = "SourceObjectVersionId"; // Type: System.String
            public const string LOCAL_STATE = "DesktopConnector.Core.LocalState"; //Type: System.Int
            public const string REFERENCE_ID = "ReferenceId"; // Type: System.String
            public const string HAS_PATH_CHANGED = "HasPathChanged"; // Type: System.Bool
            public const string CHECKED_IN_CHILD_PATH = "CheckedInChildPath"; //Type: System.String
            public const string CHECKED_IN_PARENT_FOLDER = "CheckedInParentFolder"; // Type: System.String
        }

        /// <summary>
        /// Collection of required items from which to get properties.
        /// </summary>
        public static class ItemStateKeys
        {
            /// <summary>
            /// Same string as PropertyKeys.SOURCE_TYPE.
            /// </summary>
            public const string ITEM_TYPE_KEY = "SourceObjectType"; //Type: System.String
            public const string XDIO_KEY = "xDio"; //Type: System.String
            public const string INVALID_REASON = "InvalidReason"; //Type: System.String
            /// <summary>
            /// Same literal as MetaDataPropertyKeys.LINEAGE_URN.
            /// </summary>
            public const string LINEAGE_URN = "LineageUrn"; //Type: System.String
            public const string ORIG_FUSION_NAME = "OrigFusionName"; //Type: System.String
            public const string HUB_EDITION = "HubEdition"; //Type: System.String
            public const string IS_NATIVE_FUSION_FILE = "IsNativeFusionFile"; //Type: bool
        }

        /// <summary>
        /// Version property names. IsCompositeDesign and CompositeParentFile use lower-camel
        /// literals, unlike the other two entries here.
        /// </summary>
        internal static class VersionProperties
        {
            public const string FileModifiedDateMS = "FileModifiedDateMS";
            public const string FileModifiedDate = "FileModifiedDate";
            public const string IsCompositeDesign = "isCompositeDesign";
            public const string CompositeParentFile = "compositeParentFile";
        }

        internal static class MetaDataPropertyKeys
        {
            public const string LINEAGE_URN = "LineageUrn";
        }
        #endregion

        #region Settings
        /// <summary>
        /// Names of settings that are looked up by key.
        /// </summary>
        internal static class SettingKeys
        {
            public const string HubRefreshInterval = "HubRefreshInterval";
            public const string AllowUploadUnderRoot = "AllowUploadUnderRoot";
            public const string BlockUploadFileExtensions = "BlockUploadFileExtensions";
        }
        #endregion
    }
}

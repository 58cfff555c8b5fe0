/*
 * Collects the schema identifiers, lowest supported component versions, and JSON node and property
 * names used to read and write items. Each schema name comes in two spellings, a plain one and one
 * with an extra segment, and both count as the same kind of component or asset. ToEntityType turns
 * an item's $typeid into File or Folder and throws for any other value.
 */
using System.Collections.Generic;
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS
{
    internal static class Schemas
    {
        internal static class Components
        {
            public const string Version = "autodesk.data.l2fs:components.version";

            public const string ItemProperties = "autodesk.data.l2fs:components.itemProperties";

            public const string Path = "autodesk.data.l2fs:components.path";

            /// <summary>
            /// A set, so membership takes a single lookup. It uses the default ordinal comparer, so
            /// case must match exactly, and both spellings count as file properties.
            /// </summary>
            public static readonly ISet<string> FileProperties = new HashSet<string>
            {
                "autodesk.data.l2fs:components.fileProperties",
                "autodesk.data.l2fs.fusion:components.fileProperties"
            };
        }

        internal static class Assets
        {
            public static readonly string[] Folders = {
                "autodesk.data.l2fs:assets.folder",
                "autodesk.data.l2fs.fusion:assets.folder"
            };

            public static readonly string[] Files = {
                "autodesk.data.l2fs:assets.file",
                "autodesk.data.l2fs.fusion:assets.file"
            };

            /// <summary>
            /// Checks Files before Folders using culture-invariant, case-sensitive comparison.
            /// "autodesk.data.l2fs:assets.file" gives File, while a differently cased name, an
            /// unknown schema or null throws InvalidOperationException with the type in the
            /// message.
            /// </summary>
            internal static EntityType ToEntityType(string schemaName)
            {
                if (System.Array.Exists(Files, fileSchema => fileSchema.Equals(schemaName, System.StringComparison.InvariantCulture)))
                {
                    return EntityType.File;
                }

                if (System.Array.Exists(Folders, folderSchema => folderSchema.Equals(schemaName, System.StringComparison.InvariantCulture)))
                {
                    return EntityType.Folder;
                }

                throw new System.InvalidOperationException("Unexpected asset type encountered. Type=" + schemaName);
            }
        }
    }

    internal static class SchemaConstants
    {
        internal static class MinimumVersions
        {
            // Set the lowest known versions of these components that we support
            internal static readonly System.Version ComponentFileProperties = new System.Version(1, 0, 0);
            /// <summary>
            /// Item properties need 1.1.0, one minor version higher than the other three
            /// components.
            /// </summary>
            internal static readonly System.Version ComponentItemProperties = new System.Version(1, 1, 0);
            internal static readonly System.Version ComponentPath = new System.Version(1, 0, 0);
            internal static readonly System.Version ComponentVersion = new System.Version(1, 0, 0);
        }

        internal static class NodeNames
        {
            internal const string CreatedBy = "createdBy";

            internal const string LastModifiedBy = "lastModifiedBy";

            internal const string Components = "components";

            internal const string Data = "data";

            internal const string Insert = "insert";

            internal const string ItemProperties = "itemProperties";

            internal const string FileProperties = "fileProperties";

            internal const string Path = "path";

            internal const string Version = "version";

            /// <summary>
            /// These three hold type names rather than lower-camel keys like the entries above.
            /// </summary>
            internal const string String = "String";

            internal const string Int64 = "Int64";

            internal const string Int32 = "Int32";
        }

        internal static class PropertyNames
        {
            internal const string Id = "id";

            internal const string Date = "date";

            internal const string Name = "name";

            internal const string ParentFolderId = "parentFolderId";

            internal const string Type = "type";

            /// <summary>
            /// The only entry with a $ prefix. It matches the $typeid key that the response types
            /// map with JsonPropertyName.
            /// </summary>
            internal const string TypeId = "$typeid";

            internal const string Size = "size";

            internal const string Number = "number";
        }
    }
}

/*
 * Converts between a file's plain name or path and its composite-design form, which is the plain
 * name with ".viewable" appended, and tests whether a name, path or versioned file is composite.
 * The name and path tests look only at the final extension, compared case-insensitively, while the
 * versioned-file test reads a property flag instead. Appending and stripping the suffix undo each
 * other, so "part.f3d" becomes "part.f3d.viewable" and back again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using Autodesk.WipDm.Client.Entities;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Melvitia.Connector.Forge.Common.Paths
{
    internal static class CompositeDesign
    {
        private static readonly string CompositeDesignFileExtension = ".viewable";

        public static bool IsCompositeFile(string fileName)
        {
            return CompositeDesignFileExtension.Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsCompositeFile(VersionedFile version)
        {
            // The checks short-circuit, so the indexer runs only once the key is known to exist.
            // bool.Parse accepts only "True" or "False" text, in any case, and throws on any other
            // value.
            return version.Properties != null && version.Properties.Count > 0 && version.Properties.ContainsKey("isCompositeDesign") && bool.Parse(version.Properties["isCompositeDesign"].Value);
        }

        public static bool IsCompositePath(string path)
        {
            return CompositeDesign.IsCompositeFile(Path.GetFileName(path));
        }

        public static string GetCompositeFileName(string nonCompositeFileName)
        {
            // Rejects null, empty and whitespace-only input, so every composite name has a
            // non-empty stem before the suffix.
            if (string.IsNullOrWhiteSpace(nonCompositeFileName))
            {
                throw new InvalidOperationException("Invalid file name");
            }
            return nonCompositeFileName + CompositeDesignFileExtension;
        }

        public static string GetCompositeFileName(VersionedFile version)
        {
            return CompositeDesign.GetCompositeFileName(version.Name);
        }

        public static string GetCompositeRelativePath(string nonCompositeDesignPath)
        {
            if (string.IsNullOrWhiteSpace(nonCompositeDesignPath))
            {
                throw new InvalidOperationException("Invalid path");
            }
            return nonCompositeDesignPath + CompositeDesignFileExtension;
        }

        public static string GetNonCompositeNameOfFile(string fileName)
        {
            // Only the last extension is stripped, so "a.f3d.VIEWABLE" yields "a.f3d"; any other
            // name comes back unchanged.
            if (!IsCompositeFile(fileName)) //if its not composite design, return orignal name
            {
                return fileName;
            }
            //remove extension .viewable from name
            return Path.GetFileNameWithoutExtension(fileName);
        }

        public static string GetNonCompositeNameOfFile(Item item)
        {
            // Folders are rejected before any name handling, so only file items reach the string
            // overload.
            if (item.IsFolder)
            {
                throw new InvalidOperationException(string.Format (CultureInfo.InvariantCulture, "Item is not a file: {0}", item.Name));
            }
            return GetNonCompositeNameOfFile(item.Name);
        }

        public static string GetNonCompositePath(string path)
        {
            // The extension test has already confirmed that the path ends with the suffix, so
            // LastIndexOf finds that trailing occurrence. Remove then cuts from there to the end,
            // so "x.viewable/y.VIEWABLE" becomes "x.viewable/y".
            if (!CompositeDesign.IsCompositeFile(Path.GetFileName(path))) //if its not composite design, return orignal path
            {
                return path;
            }
            //remove extension .viewable from path
            return path.Remove(path.LastIndexOf(CompositeDesignFileExtension, StringComparison.OrdinalIgnoreCase));
        }

    }
}

/*
 * Classifies files as Fusion-related by extension or by MIME type, and maps native MIME types to
 * an extension and an icon. Two extension sets exist: the local ones (.f3d, .fsch, .fbrd, .fprj)
 * and the native document ones (.FusionDesign and five others). IsFusionPath accepts either set
 * after first rejecting composite names, while IsNativeFusionPath accepts only the native set.
 * MIME checks are exact, case-insensitive comparisons against six fixed strings; the extension and
 * icon lookups test them one by one and return null when none matches.
 */
using System;
using System.Reflection;
using System.IO;

using Autodesk.WipDm.Client.Entities;
using Autodesk.DesktopConnector.DataSources.API.Common;

namespace Melvitia.Connector.Forge.Common.Paths
{
    internal static class FusionChecker
    {
        /// <summary>
        /// These six native extensions are the ones IsNativeFusionPath recognizes and
        /// GetExtensionForNativeFusionMimeType returns.
        /// </summary>
        private static readonly string _fusionDocExt = ".FusionDrawing";
        private static readonly string _fusionDocTemplateExt = ".FusionDrawingTemplate";
        private static readonly string _fusionDesignExt = ".FusionDesign";
        private static readonly string _fusionEagleBoardDesignExt = ".ElectronicsBoard";
        private static readonly string _fusionEagleSchematicDesignExt = ".ElectronicsSchematic";
        private static readonly string _fusionEagleProjectFileExt = ".ElectronicsDesign";
        /// <summary>
        /// These four extensions are accepted only by IsFusionPath, not by the native-path or
        /// MIME-type checks.
        /// </summary>
        private static readonly string _fusionDesignActualExt = ".f3d";
        private static readonly string _fusionEagleSchematicActualExt = ".fsch";
        private static readonly string _fusionEagleBoardDesignActualExt = ".fbrd";
        private static readonly string _fusionEageProjectFileActualExt = ".fprj";
        
        public static bool IsFusionPath(string fileName)
        {
            // Names ending in ".viewable" are refused before any Fusion extension is compared.
            if (CompositeDesign.IsCompositeFile(fileName))
            {
                return false;
            }
            // GetExtension returns only the last dotted part, so "a.b.f3d" matches as ".f3d".
            var ext = Path.GetExtension(fileName);
            if (_fusionDesignActualExt.Equals(ext, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (_fusionEagleSchematicActualExt.Equals(ext, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (_fusionEagleBoardDesignActualExt.Equals(ext, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (_fusionEageProjectFileActualExt.Equals(ext, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            // Falls back to the native set, so a ".FusionDesign" name also counts as a Fusion
            // path.
            if (IsNativeFusionPath(fileName))
            {
                return true;
            }
            return false;
        }

        public static bool IsNativeFusionPath(string fileName)
        {
            // Each comparison calls the instance Equals on GetExtension's result, which is null
            // for a null name, so a null name throws here.
            if (Path.GetExtension(fileName).Equals(_fusionDocExt, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (Path.GetExtension(fileName).Equals(_fusionDocTemplateExt, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (Path.GetExtension(fileName).Equals(_fusionDesignExt, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (Path.GetExtension(fileName).Equals(_fusionEagleBoardDesignExt, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (Path.GetExtension(fileName).Equals(_fusionEagleSchematicDesignExt, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (Path.GetExtension(fileName).Equals(_fusionEagleProjectFileExt, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides by the version's MIME type alone; the file name plays no part.
        /// </summary>
        public static bool IsNativeFusionVersion(VersionedFile version)
        {
            return IsNativeFusionMimeType(version.MimeType);
        }

        /// <summary>
        /// Covers only the design, drawing and drawing-template types, the three that
        /// GetIconFileForNativeFusionMimeType has icons for; the three electronics types return
        /// false.
        /// </summary>
        public static bool HasCustomFusionIcon(string mimeType)
        {
            return IsFusion360MimeType(mimeType) || IsFusionDocsMimeType(mimeType) || IsFusionDrawingTemplateMimeType(mimeType);
        }

        /// <summary>
        /// True for exactly the six MIME types that the private helpers below recognize.
        /// </summary>
        public static bool IsNativeFusionMimeType(string mimeType)
        {
            return IsFusion360MimeType(mimeType) || IsFusionDocsMimeType(mimeType) || IsFusionDrawingTemplateMimeType(mimeType)
             || IsFusionEagleSchematicDesignMimeType(mimeType) || IsFusionEagleBoardDesignMimeType(mimeType) || IsFusionEagleProjectFileMimeType(mimeType);
        }

        /// <summary>
        /// The six types are distinct strings, so at most one branch can match; for example,
        /// "application/vnd.autodesk.fusion360" returns ".FusionDesign".
        /// </summary>
        public static string GetExtensionForNativeFusionMimeType(string mimeType)
        {
            if (IsFusion360MimeType(mimeType))
            {
                return _fusionDesignExt;
            }
            if (IsFusionDocsMimeType(mimeType))
            {
                return _fusionDocExt;
            }
            if (IsFusionDrawingTemplateMimeType(mimeType))
            {
                return _fusionDocTemplateExt;
            }
            if (IsFusionEagleBoardDesignMimeType(mimeType))
            {
                return _fusionEagleBoardDesignExt;
            }
            if (IsFusionEagleSchematicDesignMimeType(mimeType))
            {
                return _fusionEagleSchematicDesignExt;
            }
            if (IsFusionEagleProjectFileMimeType(mimeType))
            {
                return _fusionEagleProjectFileExt;
            }
            // Null means the MIME type is not a native Fusion type, so callers must check for it.
            return null;
        }

        public static IconFile GetIconFileForNativeFusionMimeType(string mimeType)
        {
            // Icons are loaded from a Resources folder next to the executing assembly's file, so
            // the .ico files must be deployed alongside it.
            string dirName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (IsFusion360MimeType(mimeType))
            {
                return IconFile.FromFile(Path.Combine(dirName, "Resources", "FusionDesign.ico"));
            }
            if (IsFusionDocsMimeType(mimeType))
            {
                return IconFile.FromFile(Path.Combine(dirName, "Resources", "FusionDrawing.ico"));
            }
            if (IsFusionDrawingTemplateMimeType(mimeType))
            {
                return IconFile.FromFile(Path.Combine(dirName, "Resources", "FusionDrawingTemplate.ico"));
            }
            // Electronics types and non-native types have no icon here and return null.
            return null;
        }

        /// <summary>
        /// The static string.Equals does not throw on a null mimeType; it simply returns false.
        /// </summary>
        private static bool IsFusion360MimeType(string mimeType)
        {
            return string.Equals(mimeType, "application/vnd.autodesk.fusion360", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsFusionDocsMimeType(string mimeType)
        {
            return string.Equals(mimeType, "application/vnd.autodesk.fusiondoc", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsFusionDrawingTemplateMimeType(string mimeType)
        {
            return string.Equals(mimeType, "application/vnd.autodesk.fusiondrawingtemplate", StringComparison.OrdinalIgnoreCase);
        }
        
        private static bool IsFusionEagleSchematicDesignMimeType(string mimeType)
        {
            return string.Equals(mimeType, "application/vnd.autodesk.fusionsch", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsFusionEagleBoardDesignMimeType(string mimeType)
        {
            return string.Equals(mimeType, "application/vnd.autodesk.fusionbrd", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsFusionEagleProjectFileMimeType(string mimeType)
        {
            return string.Equals(mimeType, "application/vnd.autodesk.fusionprj", StringComparison.OrdinalIgnoreCase);
        }
    }
}

/*
 * Static helpers for Inventor files: translate the three Inventor property set ids (summary,
 * document summary, user defined) to their JALVIREX equivalents and back, strip quote characters
 * from paths, and test file extensions for ".dwg" and ".ipj". None of the members keeps any state.
 */
using System;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    public class InventorUtils
    {
        /// <summary>
        /// All id constants are written in upper case, so comparing them with an upper-cased input
        /// matches regardless of the input's casing.
        /// </summary>
        public const string INVENTOR_SUMMARY_PROPERTY_SET_ID = "{3D38DE39-0588-4C14-BB37-18F4D5DD31C7}";
        public const string INVENTOR_DOC_SUMMARY_PROPERTY_SET_ID = "{8CF58000-DA66-4AE6-8FF0-7B58406FB049}";
        public const string INVENTOR_USER_DEFINED_PROPERTY_SET_ID = "{9929ADB8-6407-413E-B3DC-CB9AD2F564B7}";
        public const string JALVIREX_SUMMARY_PROPERTY_SET_ID = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";
        public const string JALVIREX_DOC_SUMMARY_PROPERTY_SET_ID = "{D5CDD502-2E9C-101B-9397-08002B2CF9AE}";
        public const string JALVIREX_USER_DEFINED_PROPERTY_SET_ID = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
        /// <summary>
        /// This id takes part in neither mapping below, so both methods return it unchanged.
        /// </summary>
        public const string JALVIREX_STORAGE_PROPERTY_SET_ID = "{B725F130-47EF-101A-A5F1-02608C9EEBAC}";

        /// <summary>
        /// Convert Inventor summary property, doc summary property, and user defined property GUIDs to
        /// Vault API equivalent ones.
        /// </summary>
        public static string InventorSetIdToPropSetId(string inventorSetId)
        {
            string propSetId;
            // Upper-casing the input makes the match case-insensitive. A null input throws
            // NullReferenceException here.
            switch (inventorSetId.ToUpper())
            {
                case INVENTOR_DOC_SUMMARY_PROPERTY_SET_ID: propSetId = JALVIREX_DOC_SUMMARY_PROPERTY_SET_ID; break;
                case INVENTOR_SUMMARY_PROPERTY_SET_ID: propSetId = JALVIREX_SUMMARY_PROPERTY_SET_ID; break;
                case INVENTOR_USER_DEFINED_PROPERTY_SET_ID: propSetId = JALVIREX_USER_DEFINED_PROPERTY_SET_ID; break;
                // An id that is not one of the three Inventor ids comes back exactly as passed in,
                // with its original casing.
                default: propSetId = inventorSetId; break;
            }

            return propSetId;
        }

        public static string PropSetIdToInventorSetId(string propSetId)
        {
            // This is the reverse of InventorSetIdToPropSetId for the same three pairs; any other
            // id comes back unchanged.
            if (propSetId.ToUpper() == JALVIREX_DOC_SUMMARY_PROPERTY_SET_ID)
                return INVENTOR_DOC_SUMMARY_PROPERTY_SET_ID;
            if (propSetId.ToUpper() == JALVIREX_SUMMARY_PROPERTY_SET_ID)
                return INVENTOR_SUMMARY_PROPERTY_SET_ID;
            if (propSetId.ToUpper() == JALVIREX_USER_DEFINED_PROPERTY_SET_ID)
                return INVENTOR_USER_DEFINED_PROPERTY_SET_ID;

            return propSetId;
        }

        public static string RemoveQuotesFromPath(string fullPath)
        {
            // Removes every single and double quote anywhere in the string, not just at the ends.
            // For example, "C:\My Proj\a.ipj" wrapped in double quotes becomes C:\My Proj\a.ipj.
            return System.Text.RegularExpressions.Regex.Replace(fullPath, "['\"]", "");
        }

        public static bool IsDwg(string fileName)
        {
            string fileExtension = System.IO.Path.GetExtension(fileName);
            // Path.GetExtension returns null only for a null path. The comparison ignores case, so
            // "Part.DWG" is true and "Part" (empty extension) is false.
            return fileExtension != null ? fileExtension.Equals(".dwg", StringComparison.InvariantCultureIgnoreCase) : false;
        }

        public static bool IsValidProjectFile(string fileName)
        {
            string fileExtension = System.IO.Path.GetExtension(fileName);
            // Checks the extension only, not the file's contents. For example, "Design.IPJ"
            // passes.
            return fileExtension != null ? fileExtension.Equals(".ipj", StringComparison.InvariantCultureIgnoreCase) : false;
        }
    }
}

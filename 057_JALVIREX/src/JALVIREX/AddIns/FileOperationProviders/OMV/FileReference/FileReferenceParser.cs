/*
 * Recognises lines made of any text, one of three fixed ids, whitespace and a value, and returns
 * the id paired with the trimmed value. Matching is case-insensitive, and the returned key is
 * always the uppercase id passed in by the public methods.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JALVIREX.AddIns.FileOperationProviders.OMV.FileReference
{
    internal sealed class FileReferenceParser
    {
        public bool ParseCadFile(string text, ref KeyValuePair<string, string> data)
        {
            string ref_id = "CADFILENAME";
            return ParseReferenceFile(text, ref_id, ref data);
        }

        public bool ParseCldataFile(string text, ref KeyValuePair<string, string> data)
        {
            string ref_id = "CLDATAFILENAME";
            return ParseReferenceFile(text, ref_id, ref data);
        }

        public bool ParseOptionsFile(string text, ref KeyValuePair<string, string> data)
        {
            string ref_id = "SETTINGSFILENAME";
            return ParseReferenceFile(text, ref_id, ref data);
        }

        private bool ParseReferenceFile(string text, string ref_id, ref KeyValuePair<string, string> data)
        {
            // At least one whitespace character must follow the id; any text may come before it.
            var regex = new Regex(@"^[\s\S]*" + ref_id + "(\\s+.*)", RegexOptions.IgnoreCase);
            if (regex.IsMatch(text))
            {
                // The greedy prefix strips everything up to the last occurrence of the id, so "
                // cadfilename   part.dgk " gives "part.dgk", and a line that ends right after the
                // id and its whitespace gives an empty value.
                string fileName = Regex.Replace(text, @"^[\s\S]*" + ref_id + "\\s+", "", RegexOptions.IgnoreCase).Trim();
                data = new KeyValuePair<string, string>(ref_id, fileName);
                return true;
            }
            return false;
        }
    }
}

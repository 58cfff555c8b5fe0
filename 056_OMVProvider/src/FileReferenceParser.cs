/*
 * Finds a marker word in one line of text and returns the text after it as a file name, with the
 * marker as the key. Each public method passes its fixed marker to the shared private routine.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace OMVProvider
{
    internal class FileReferenceParser
    {
        public FileReferenceParser()
        {
        }


        public bool parse_cad_file(string text, ref KeyValuePair<string, string> data)
        {
            string ref_id = "CADFILENAME";
            return parse_reference_file(text, ref_id, ref data);
        }


        public bool parse_cldata_file(string text, ref KeyValuePair<string, string> data)
        {
            string ref_id = "CLDATAFILENAME";
            return parse_reference_file(text, ref_id, ref data);
        }


        public bool parse_options_file(string text, ref KeyValuePair<string, string> data)
        {
            string ref_id = "SETTINGSFILENAME";
            return parse_reference_file(text, ref_id, ref data);
        }


        private bool parse_reference_file(string text, string ref_id, ref KeyValuePair<string, string> data)
        {
            // Matches only when the marker, in any case, is followed by at least one whitespace
            // character, so "CADFILENAME=a.stp" does not match.
            string pattern = $"^[\\s\\S]*{ref_id}(\\s+.*)";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);


            if (regex.IsMatch(text))
            {
                // The greedy prefix removes everything up to the last marker and the whitespace
                // after it. For example, "  cadfilename   part.stp " becomes "part.stp".
                string filename = Regex.Replace(text, $"^[\\s\\S]*{ref_id}\\s+", "", RegexOptions.IgnoreCase).Trim();

                // The key is the upper-case marker constant, whatever case the text used.
                data = new KeyValuePair<string, string>(ref_id, filename);
                return true;
            }

            return false;
        }
    }
}

/*
 * Reads a results file and collects the file names it refers to, keyed by marker word. Each line
 * is tried against FileReferenceParser's CAD, CL data and settings checks in that order. The
 * dictionary keeps the first name found for each marker.
 */
using System.IO;
using System.Collections.Generic;

namespace OMVProvider
{
    internal class FileReferenceExtractor
    {
        public FileReferenceExtractor()
        {
        }


        public Dictionary<string, string> extract_references(string results_file)
        {
            var return_value = new Dictionary<string, string>();
            var parse = new FileReferenceParser();

            // parse results file
            var results_lines = File.ReadAllLines(results_file);

            foreach(var line in results_lines)
            {
                // Starts empty and is only read after a parser method returns true and has filled
                // it.
                KeyValuePair<string, string> kvp = new KeyValuePair<string,string>();

                // The || stops at the first parser that matches, so each line adds at most one
                // entry.
                if (parse.parse_cad_file(line, ref kvp) ||
                    parse.parse_cldata_file(line, ref kvp) ||
                    parse.parse_options_file(line, ref kvp))
                {
                    // A later line with the same marker is ignored, so the first occurrence wins
                    // and the result holds at most three entries.
                    if (!return_value.ContainsKey(kvp.Key))
                        return_value.Add(kvp.Key, kvp.Value);
                }
            }

            return return_value;
        }
    }
}

/*
 * Reads a results file line by line and builds a dictionary that maps each reference id to the
 * file name found after it on a line. Each line is offered to FileReferenceParser's CAD, CLDATA
 * and settings checks in that order. An empty file yields an empty dictionary.
 */
using System.Collections.Generic;
using System.IO;

namespace JALVIREX.AddIns.FileOperationProviders.OMV.FileReference
{
    internal static class FileReferenceExtractor
    {
        public static IReadOnlyDictionary<string, string> ExtractReferences(string results_file)
        {
            var dictionary = new Dictionary<string, string>();
            var fileReferenceParser = new FileReferenceParser();

            string[] lines = File.ReadAllLines(results_file);
            foreach (string line in lines)
            {
                var kvp = new KeyValuePair<string, string>();
                // The || stops at the first check that succeeds, so a line that matches several
                // ids is recorded only under the first one.
                if (fileReferenceParser.ParseCadFile(line, ref kvp) == true ||
                    fileReferenceParser.ParseCldataFile(line, ref kvp) == true ||
                    fileReferenceParser.ParseOptionsFile(line, ref kvp) == true)
                {
                    // Only the first line found for each id is kept; later lines with the same id
                    // are ignored.
                    if (dictionary.ContainsKey(kvp.Key) == false)
                        dictionary.Add(kvp.Key, kvp.Value);
                }
            }
            return dictionary;
        }
    }
}

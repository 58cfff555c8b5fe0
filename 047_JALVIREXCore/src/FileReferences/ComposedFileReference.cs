using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.Core.FileReferences
{
    [Serializable]    
    public sealed class ComposedFileReference : BaseRef, ICloneable
    {
        public ComposedFileReference(string refId, string path, string fullPath, string[] composedRfId)
            : base(refId, path)
        {
            this.FullPath = fullPath;
            this.ComposedRfId = composedRfId;
        }

        public string FullPath { get; set; }
        
        public string[] ComposedRfId { get; set; }

        public object Clone()
        {
            return new ComposedFileReference(this.RefId, this.Path, this.FullPath, this.ComposedRfId);
        }

        /// <summary>
        /// Creates a composed file reference from a collection of file references.
        /// 
        /// Use case:  1.) Autocad File has many texture image references (file paths) with duplicates (same name different path)
        ///            2.) These file references are translated into cloud shared file references (contracted)
        ///            3.) Different texture image references can translate to the SAME cloud shared file reference
        ///            4.) In JALVIREX file reference consolidation, this results in multipe JALVIREX file references each with the same
        ///                cloud shared storage reference and refId (image texture name)
        ///            5.) These duplicates must be consolidated into a single file reference (by RefId)
        /// </summary>
        public static ComposedFileReference ConvertToComposedFileReferences(IEnumerable<FileReference> fileReferences, string separator)
        {
            // Null input returns null, but an empty sequence returns a reference with an empty
            // RefId, empty paths and an empty ComposedRfId array.
            if (fileReferences == null)
                return null;

            // Turn this into a list...
            var refsList = fileReferences.ToList();            

            // The list of refId will be put into ComposedFileReference
            var refIds = new List<string>();

            // Use a dict to track if refId has been previously seen (keyed by refId)
            var dict = new Dictionary<string, FileReference>();

            // Result ComposedFileReference members...
            string composedPath = string.Empty;
            string composedFullPath = string.Empty;

            // Loop thru all file references creating a new refId by appending them together (the supplied separator passed in)
            foreach (var fileRef in refsList)
            {
                var refId = fileRef.RefId;
                // The composed result's paths come from the last reference in the list, not the
                // first of each RefId. The two assignments are crossed on purpose for the
                // constructor call below, which takes path then fullPath.
                composedPath = fileRef.FullPath;
                composedFullPath = fileRef.Path;

                // If this file reference by RefId doesn't appear in the refsDict, then add it...
                // Composed refIds will be the merged refs...
                FileReference cachedFileRef;
                // RefId is matched case-sensitively here, so ids differing only in case are kept
                // as separate parts.
                if (!dict.TryGetValue(refId, out cachedFileRef))
                {
                    dict.Add(refId, fileRef);
                    refIds.Add(refId);

                    composedPath = fileRef.FullPath;
                    composedFullPath = fileRef.Path;
                }
                else
                {
                    // Do a sanity check...
                    var freqFullPathIsEqual = string.Equals(fileRef.FullPath, cachedFileRef.FullPath, StringComparison.OrdinalIgnoreCase);
                    // Both comparisons are computed but not acted on, so a duplicate RefId with a
                    // different path is merged without notice.
                    var fileRefPathIsEqual = string.Equals(fileRef.Path, cachedFileRef.Path, StringComparison.OrdinalIgnoreCase);
                }
            }

            // join this...
            var composedFileRef = new ComposedFileReference(string.Join(separator, refIds), composedFullPath, composedPath, refIds.ToArray());

            return composedFileRef;
        }
    }
}

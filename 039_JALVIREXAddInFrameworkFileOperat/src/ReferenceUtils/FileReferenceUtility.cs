/*
 * Converts incoming references into outgoing FileReference values, one per input and in input
 * order, all sharing the same update-support value.
 */
using System;
using System.Collections.Generic;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils
{
    /// <summary>
    /// FileReferenceUtility
    /// </summary>
    public static class FileReferenceUtility
    {
        /// <summary>
        /// CreateFileReferenceList
        ///  Create a collection of IFileReference objects.
        /// </summary>
        /// <param name="list">List of input references.</param>
        /// <param name="updateSupport">UpdateSupport Enumeration</param>
        public static IReadOnlyCollection<References.FileReference> CreateFileReferenceList(IEnumerable<References.FileReferenceIn> list, UpdateSupport updateSupport)
        {
            List<References.FileReference> referenceList = new List<References.FileReference>();
            // A null list gives an empty collection, never null.
            if(list != null)
            {
                foreach(References.FileReferenceIn fileReferenceIn in list)
                {
                    // Path fills both the path and the stored path, and each reference gets its
                    // own empty metadata dictionary whose keys compare case-insensitively.
                    referenceList.Add(new References.FileReference(
                        fileReferenceIn.RefId,
                        fileReferenceIn.Path,
                        fileReferenceIn.Path,
                        updateSupport,
                        new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)));

                }
            }
            return referenceList;
        }
    }
}

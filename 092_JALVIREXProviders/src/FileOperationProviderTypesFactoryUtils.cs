/*
 * Adds an extension on the types factory that turns incoming references into file references, all
 * with the same update support.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.Providers
{
    /// <summary>
    /// utils methods
    /// </summary>
    public static class FileOperationProviderTypesFactoryUtils
    {
        /// <summary>
        /// create a list of file references from a list of incoming references.
        /// </summary>
        public static IEnumerable<IFileReference> CreateFileReferences(this IFileOperationProviderTypesFactory typesFactory,
                                                                        IEnumerable<IFileReferenceIn> referencesIn
                                                                        , UpdateSupport updateSupport)
        {
            var fileReferences = new List<IFileReference>();
            // each reference's Path is passed for both path arguments. The list is filled right
            // away, and a null referencesIn makes Select throw ArgumentNullException.
            fileReferences.AddRange(referencesIn.Select(r => typesFactory.CreateFileReference(r.RefId, r.Path, r.Path, updateSupport)));
            // callers get a read-only view over the list. An empty input gives an empty
            // collection.
            return fileReferences.AsReadOnly();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.FileOperationProviders.OMV.FileReference
{
    /// <summary>
    /// This is the main entry point for all file reference actions directed towards the provider library.
    /// Its dependencies are injected into the constructor.
    /// </summary>
    public sealed class FileReferenceProvider : IFileReferenceProvider
    {
        private readonly IFileOperationProviderTypesFactory _typesFactory;

        /// <summary>
        /// This is false, so the host is not expected to call UpdateReferences.
        /// </summary>
        public bool SupportsReferenceUpdates => false;

        public FileReferenceProvider(IFileOperationProviderTypesFactory typesFactory)
        {
            _typesFactory = typesFactory;
        }

        /// <summary>
        /// Gets the references of the file.
        /// </summary>
        /// <returns>References within the file that exist in the file's directory.</returns>
        public IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager providerPropertyManager)
        {
            // Every failure, whether in file reading, regex handling or directory search, is
            // returned inside the result instead of being thrown. In that case the reference list
            // is empty.
            try
            {
                var result = GetReferences(file);

                return _typesFactory.CreateGetReferencesResult(result, Array.Empty<IProviderPropertyResult>(), null,
                    false);
            }
            catch (Exception e)
            {
                return _typesFactory.CreateGetReferencesResult(Array.Empty<IFileReference>(), Array.Empty<IProviderPropertyResult>(), e, false);
            }
        }

        private IEnumerable<IFileReference> GetReferences(ISourceFile file)
        {
            // The null-forgiving operator assumes FileName includes a directory part. A root path
            // makes this null, and Directory.GetFiles then throws, which the caller turns into an
            // error result.
            string myDir = Path.GetDirectoryName(file.FileName)!;
            IReadOnlyDictionary<string, string> results = FileReferenceExtractor.ExtractReferences(file.FileName);
            List<IFileReference> result = new List<IFileReference>();

            // Entries whose file is not found in the same folder are dropped, so the result holds
            // at most three references.
            result.AddRange(results.Select(entry => GetReference(myDir, entry.Key, entry.Value)).WhereNotNull());
            return result.AsReadOnly();
        }

        private IFileReference GetReference(string directory, string refId, string searchPattern)
        {
            // The extracted name is used as a search pattern, so wildcards in it are honoured.
            // Only the top directory is searched, and only the first hit is kept. Any path
            // separators or characters that are invalid in a pattern make GetFiles throw.
            string filename = Directory.GetFiles(directory, searchPattern, SearchOption.TopDirectoryOnly).FirstOrDefault();

            if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) return null;
            return _typesFactory.CreateFileReference(refId, filename, string.Empty, UpdateSupport.False, null);
        }

        /// <summary>
        /// This method will be never called as this FOP doesn't support updates.
        /// </summary>
        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references,
            IProviderPropertyManager providerPropertyManager)
        {
            // The result carries a NotImplementedException instead of throwing one, which matches
            // how GetReferences reports its errors.
            var e = new NotImplementedException();
            return _typesFactory.CreateUpdateReferencesResult(Array.Empty<IUpdatedFileReference>(), Array.Empty<IProviderPropertyResult>(), e);
        }
    }
}

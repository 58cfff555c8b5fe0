/*
 * Finds the companion files of a source file. For .a3s or .html files it walks a sibling folder
 * named after the file plus a fixed suffix, and returns one reference per file, numbered from 1.
 * All results come from the injected factory. Any exception becomes an empty, not-found result
 * that carries it. Updates are not offered, and UpdateReferences returns a NotSupportedException
 * result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.FileOperationProviders.Showcase.FileReference
{
    public sealed class FileReferenceProvider : IFileReferenceProvider
    {
        public FileReferenceProvider(IFileOperationProviderTypesFactory fileOperationProviderTypesFactory)
        {
            _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory;
        }

        public bool SupportsReferenceUpdates => false;

        public IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager providerPropertyManager)
        {
            try
            {
                string fileNameExt = Path.GetExtension(file.FileName) ?? throw new ArgumentNullException("fileNameExt");
                string rootDirEmpty = Path.GetDirectoryName(file.FileName) ?? throw new ArgumentNullException("rootDirEmpty");
                string fileName = Path.GetFileNameWithoutExtension(file.FileName);
                // The extension is lowered first, so C:\x\scene.A3S gives .a3s, the suffix -files
                // and the folder C:\x\scene-files. scene.html maps to scene-presentation, and any
                // other extension gives null.
                var dataDirPostFix = fileNameExt.ToLower() switch
                {
                    ".a3s" => "-files",
                    ".html" => "-presentation",
                    _ => null
                };

                bool folderFound = dataDirPostFix != null;
                var dataDir = dataDirPostFix != null ? Path.Combine(rootDirEmpty, fileName + dataDirPostFix) : string.Empty;

                int refIdIdx = 1;
                var references = folderFound ? CreateReferences(ref refIdIdx, dataDir) : Array.Empty<IFileReference>();
                // Found needs an existing folder with at least one file somewhere under it. With
                // no suffix the folder is the empty string, for which Directory.Exists is false,
                // and an empty tree also gives false.
                bool found = Directory.Exists(dataDir) && references.Any();

                return _fileOperationProviderTypesFactory.CreateGetReferencesResult(new CollectionAdapter<IFileReference>(references.ToList()), Array.Empty<IProviderPropertyResult>(), null, found);
            }
            catch (Exception exception)
            {
                // This catch is reached when either path call returns null, or when an I/O or
                // access error occurs while walking the folders.
                return _fileOperationProviderTypesFactory.CreateGetReferencesResult(Array.Empty<IFileReference>(), Array.Empty<IProviderPropertyResult>(), exception, false);
            }
        }

        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IProviderPropertyManager providerPropertyManager)
        {
            return _fileOperationProviderTypesFactory.CreateUpdateReferencesResult(Array.Empty<IUpdatedFileReference>(), Array.Empty<IProviderPropertyResult>(), new NotSupportedException(string.Format(Resource.UpdateNotSupportedException, IdentityStatic.ProviderName)));
        }

        private IEnumerable<IFileReference> CreateReferences(ref int refIdIdx, string directory)
        {
            // A ref parameter cannot be used inside a lambda, so the counter is copied to a local
            // the lambdas can capture, and it is written back at the end.
            int refIdIdxLocal = refIdIdx;
            if (!Directory.Exists(directory))
            {
                return Array.Empty<IFileReference>();
            }
            // ToList numbers this folder's files before any recursion, so files a and b plus a
            // subfolder s holding c get IDs 1, 2 and 3. Each recursive call writes its advanced
            // counter back, which keeps IDs unique across the tree.
            var currentDirectoryRefs = Directory.GetFiles(directory).Select(f => CreateFileReference(refIdIdxLocal++, f)).ToList();
            var subDirectoryRefs = Directory.GetDirectories(directory).SelectMany(subDir => CreateReferences(ref refIdIdxLocal, subDir)).ToList();
            refIdIdx = refIdIdxLocal;
            return currentDirectoryRefs.Concat(subDirectoryRefs);
        }

        private IFileReference CreateFileReference(int refId, string filePath)
        {
            return _fileOperationProviderTypesFactory.CreateFileReference(refId.ToString(System.Globalization.CultureInfo.InvariantCulture), filePath, filePath, UpdateSupport.False, null);
        }

        private IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
    }
}

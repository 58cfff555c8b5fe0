/*
 * Lists the files next to a source file as its references: every file in the same folder, top
 * level only, except .pmlprj files and files named exactly "lockfile" or "t". The source file
 * itself is therefore listed too, unless it is a .pmlprj. GetReferences and UpdateReferences both
 * run GetFiles and then GetRefId for each file, and differ only in the result type they hand to
 * the types factory. Numbered ids come from two instance counters, reset to 1 at the start of each
 * call, so they follow the order Directory.GetFiles returns.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JALVIREX.AddIns.FileOperationProviders.PowerMill.FileReference
{
    public sealed class FileReferenceProvider : IFileReferenceProvider
    {
        /// <summary>
        /// Builds every result and reference object this class returns; set once in the
        /// constructor.
        /// </summary>
        private IFileOperationProviderTypesFactory _typesFactory;

        /// <summary>
        /// Next number for .pmlent ids; InitializeCounts sets it back to 1.
        /// </summary>
        private int _pmlentCount = 0;
        /// <summary>
        /// Next number shared by every extension that falls to GetRefIdDefault, not only .pmlmz;
        /// InitializeCounts sets it back to 1.
        /// </summary>
        private int _pmlmzCount = 0;

        public FileReferenceProvider(IFileOperationProviderTypesFactory typesFactory)
        {
            _typesFactory = typesFactory;
        }

        public bool SupportsReferenceUpdates => false;

        public IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager providerPropertyManager)
        {
            // Never throws: exception is null on success, otherwise it holds the error and
            // references is empty.
            IEnumerable<IFileReference> references = TryGetReferences(file, out Exception exception);
            return _typesFactory.CreateGetReferencesResult(references, Array.Empty<IProviderPropertyResult>(), exception);
        }

        private IEnumerable<IFileReference> TryGetReferences(ISourceFile file, out Exception exception)
        {
            exception = null;
            try
            {
                return GetReferences(file);
            }
            catch (Exception ex)
            {
                exception = ex;
                return Array.Empty<IFileReference>();
            }
        }

        private IEnumerable<IFileReference> GetReferences(ISourceFile file)
        {
            // The counters must be reset before any id is made, so each call numbers from 1.
            InitializeCounts();
            string fileName = file.FileName;
            // A file name with no folder part gives an empty string here, which Directory.GetFiles
            // rejects; TryGetReferences turns that error into the result.
            string dir = Path.GetDirectoryName(fileName);
            var filePaths = GetFiles(dir, true);
            var refDatas = new List<IFileReference>();
            refDatas.AddRange(filePaths.Select(CreateFileReference));
            return refDatas;
        }

        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IProviderPropertyManager providerPropertyManager)
        {
            IEnumerable<IUpdatedFileReference> updateFileReference = TryUpdateReferences(file, out Exception exception);
            return _typesFactory.CreateUpdateReferencesResult(updateFileReference, Array.Empty<IProviderPropertyResult>(), exception);
        }

        private IEnumerable<IUpdatedFileReference> TryUpdateReferences(ISourceFile file, out Exception exception)
        {
            exception = null;
            try
            {
                return UpdateReferences(file);
            }
            catch (Exception ex)
            {
                exception = ex;
                return Array.Empty<IUpdatedFileReference>();
            }
        }
        private IEnumerable<IUpdatedFileReference> UpdateReferences(ISourceFile file)
        {
            InitializeCounts();
            string fileName = file.FileName;

            // Unlike GetReferences, this path requires the source file to exist;
            // TryUpdateReferences catches the exception.
            if (!File.Exists(fileName))
                throw new FileNotFoundException();

            string dir = Path.GetDirectoryName(fileName);
            var filePaths = GetFiles(dir, true);
            var updatedReferences = new List<IUpdatedFileReference>();
            updatedReferences.AddRange(filePaths.Select(CreateUpdatedFileReferenceForPath));
            return updatedReferences;
        }

        /// <summary>
        /// Builds the same reference as CreateFileReference, then wraps it with state Updated and a
        /// fixed message.
        /// </summary>
        private IUpdatedFileReference CreateUpdatedFileReferenceForPath(string filePath)
        {
            var refId = GetRefId(filePath);
            var r = _typesFactory.CreateFileReference(refId, filePath, string.Empty, UpdateSupport.True);
            var state = FileState.Updated;
            return _typesFactory.CreateUpdatedFileReference(r, state, "update reference", null);
        }

        private IEnumerable<string> GetFiles(string dir, bool ignorePmlprjFile)
        {
            // Subfolders are not searched.
            var filePaths = Directory.GetFiles(dir, "*", SearchOption.TopDirectoryOnly);
            var returnFiles = new List<string>();
            returnFiles.AddRange(filePaths.Where((p) => ShouldUseFilePath(p, ignorePmlprjFile)));
            return returnFiles;
        }

        private bool ShouldUseFilePath(string filePath, bool ignorePmlprjFile)
        {
            var ext = Path.GetExtension(filePath);
            var fileName = Path.GetFileName(filePath);
            // Both comparisons are exact and case-sensitive, so "Job.PMLPRJ" and "t.txt" are kept,
            // while a file named "t" with no extension is dropped.
            return (!(ignorePmlprjFile && ext == ".pmlprj") && (fileName != "lockfile" && fileName != "t"));
        }

        private void InitializeCounts()
        {
            _pmlentCount = 1;
            _pmlmzCount = 1;
        }

        private IFileReference CreateFileReference(string filePath)
        {
            var refId = GetRefId(filePath);
            return _typesFactory.CreateFileReference(refId, filePath, string.Empty, UpdateSupport.True);
        }

        /// <summary>
        /// Example, in returned order: a.pmlent, b.pmlent, x.pmldat, c.pmlmz and d.txt give
        /// pmlent1, pmlent2, x, pmlmz1 and txt2, because .pmlmz and .txt share one counter. The
        /// switch is case-sensitive, so ".PMLENT" takes the default branch, and a file with no
        /// extension gets just the number.
        /// </summary>
        private string GetRefId(string filePath)
        {
            var filename = Path.GetFileNameWithoutExtension(filePath);
            var ext = Path.GetExtension(filePath);

            string id;
            switch (ext)
            {
                case ".pmlent":
                    id = GetRefIdForPlmEnt();
                    break;
                case ".pmldat":
                case ".ini":
                case ".ico":
                case ".pmllst":
                case ".pmlpar":
                    // The id is the bare name, so job.ini and job.pmldat both get "job".
                    id = filename;
                    break;
                default:
                    id = GetRefIdDefault(ext);
                    break;
            }

            return id;
        }

        /// <summary>
        /// Post-increment: returns the current number, then advances it.
        /// </summary>
        private string GetRefIdForPlmEnt() => "pmlent" + Convert.ToString(_pmlentCount++);

        private string GetRefIdDefault(string ext)
        {
            var extU = ext.TrimStart('.');
            var count = Convert.ToString(_pmlmzCount++);
            var refId = extU + count;
            return refId;
        }
    }
}

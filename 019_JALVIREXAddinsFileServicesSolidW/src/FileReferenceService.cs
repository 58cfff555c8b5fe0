/*
 * Reads and rewrites the external references of a document file through the document manager, and
 * reports each outcome as a factory-built result object instead of throwing. The constructor fails
 * at once if the document manager instance is unavailable. GetReferences opens the file and turns
 * each non-virtual reference into a file reference tagged with its status. It then checks whether
 * all those references lie under the source root to set the cacheable flag. UpdateReferences
 * matches requested references to existing ones by RefId, replaces their paths in the document,
 * maps each replace outcome through GetReplaceReferenceResultInfo, and saves only when at least
 * one reference changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;
using SWDM = CaldeLio.SWDMProvider;
using CaldeLio.SWDMProvider.Enums;
using JALVIREX.Addins.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.ExtensionMethods;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    public class FileReferenceService : IFileReferenceService
    {
        #region Fields

        private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
        private readonly ILogging _logging;
        /// <summary>
        /// Metadata key under which GetReferences stores each reference's status text.
        /// </summary>
        private const string _strReferenceStatus = "Reference Status";
        #endregion

        public FileReferenceService(IFileOperationProviderTypesFactory fileOperationProviderTypesFactory, ILogging logging)
        {
            _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException("fileOperationProviderTypesFactory");
            _logging = logging ?? throw new ArgumentNullException("logging");
            // Both a null Instance and an exception thrown while reading it end in the same
            // exception with the load-error message, so callers see one failure whatever the
            // cause.
            try
            {
                if (SWDM.DocumentManager.Instance == null)
                    throw new Exception(Resource.SolidworksDocumentManagerLoadError);
            }
            catch
            {
                throw new Exception(Resource.SolidworksDocumentManagerLoadError);
            }
        }

        #region Public Methods

        /// <summary>
        /// Returns the list of references.
        /// </summary>
        /// <param name="file">Source <see cref="ISourceFile"/> object</param>
        /// <returns>An instance of <see cref="IGetReferencesResult"/></returns>
        public IGetReferencesResult GetReferences(ISourceFile file)
        {
            var lsFileReferences = new List<IFileReference>();
            var lstReferenceResult = new List<IProviderPropertyResult>();

            try
            {
                // Opened with the flag true, while UpdateReferences passes false; the using block
                // disposes the document before the cacheable check runs.
                using (var doc = new DocumentHelper(_logging, file.FileName, true))
                {
                    foreach (var refItem in doc.m_document.GetDistinctExternalReferences())
                    {
                        // Virtual references are dropped, so they appear neither in the result nor
                        // in the cacheable check.
                        if (refItem.IsVirtual)
                            continue;
                        var strRefId = refItem.RefId;

                        // The status goes in as the enum member's name text, not its number.
                        var _dicCustomIdentifiers = new Dictionary<string, string> { { _strReferenceStatus, refItem.Status.ToString() } };
                        lsFileReferences.Add(_fileOperationProviderTypesFactory.CreateFileReference(
                            refId: strRefId, path: refItem.Reference, storedPath: refItem.StoredPath, updateSupportType: UpdateSupport.True,
                            metadata: _dicCustomIdentifiers));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading discards references already collected, returns null
                // references with the exception, and skips the cacheable check.
                return _fileOperationProviderTypesFactory.CreateGetReferencesResult(references: null, resultProperties: null, exception: ex);
            }

            bool isCacheable = false;

            try
            {
                var allReferences = lsFileReferences as IEnumerable<IFileReference>;
                // A failure here only logs a warning and leaves isCacheable false; the references
                // are still returned.
                isCacheable = ProviderLoaderExtension.IsAllReferencesExistsUnderRoot(file, allReferences);
            }
            catch(Exception ex)
            {
                _logging.LogWarning($"IsCacheable check failed. The value for IsCacheable flag will set to 'false'. \n {ex.ToString()}");
            }
            return _fileOperationProviderTypesFactory.CreateGetReferencesResult(
                references: new SimpleEnumerable<IFileReference>(lsFileReferences.ToArray()), 
                resultProperties: new SimpleEnumerable<IProviderPropertyResult>(lstReferenceResult.ToArray()), 
                exception: null,
                isCacheable: isCacheable);
        }

        /// <summary>
        /// Only None yields Updated, and that is what UpdateReferences counts towards saving; for
        /// example, OriginalReferenceNotFound gives Failed with its resource message.
        /// </summary>
        private void GetReplaceReferenceResultInfo(ReplaceReferenceError replaceError, out FileState status, out string description)
        {
            switch (replaceError)
            {
                case ReplaceReferenceError.None:
                    status = FileState.Updated;
                    description = string.Empty;
                    break;
                case ReplaceReferenceError.OriginalReferenceNotFound:
                    status = FileState.Failed;
                    description = Resource.UpdateReferenceFailed_OriginalRefNotFound;
                    break;
                case ReplaceReferenceError.ParameterIsEmpty:
                    status = FileState.Failed;
                    description = Resource.UpdateReferenceFailed_ParameterIsEmpty;
                    break;
                case ReplaceReferenceError.DocumentIsNull:
                    status = FileState.Failed;
                    description = Resource.UpdateReferenceFailed_DocumentIsNull;
                    break;

                case ReplaceReferenceError.UnknownError:
                    status = FileState.Failed;
                    description = Resource.UpdateReferenceFailed_UnknownError;
                    break;
                // Any error value not listed above gives NotProcessed with an empty description
                // rather than Failed.
                default:
                    status = FileState.NotProcessed;
                    description = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Updates the list of references
        /// </summary>
        /// <param name="file">Source <see cref="ISourceFile"/> object</param>
        /// <param name="references">Collection of <see cref="IFileReferenceIn"/>.</param>
        /// <returns>An instance of <see cref="IUpdateReferencesResult"/></returns>
        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references)
        {
            var lstReferenceResult = new List<IProviderPropertyResult>();
            var lstUpdateReferenceResult = new List<IUpdatedFileReference>();
            // A null or empty request returns an empty result without opening the file.
            if (references == null || references.Count() < 1)
                return _fileOperationProviderTypesFactory.CreateUpdateReferencesResult(
                    updatedReferences: new SimpleEnumerable<IUpdatedFileReference>(lstUpdateReferenceResult.ToArray()),
                    resultProperties: new SimpleEnumerable<IProviderPropertyResult>(lstReferenceResult.ToArray()), exception: null);

            try
            {
                using (var doc = new DocumentHelper(_logging, file.FileName, false))
                {
                    // Materialised once so every requested reference is searched against the same
                    // list.
                    var _extRefs = doc.m_document.GetDistinctExternalReferences().ToList();
                    var filreferences = _fileOperationProviderTypesFactory.CreateFileReferencesFromFileReferenceIns(references, UpdateSupport.True);
                    bool isSavingRequired = false;
                    foreach (var updateRef in filreferences)
                    {
                        // Takes the first existing reference whose RefId matches, ignoring case; a
                        // RefId with no match is reported NotProcessed below.
                        var existingRef = _extRefs.FirstOrDefault(x => x.RefId.Equals(updateRef.RefId, StringComparison.OrdinalIgnoreCase));
                        if (existingRef != null)
                        {
                            var fileState = FileState.NotProcessed;
                            string description = string.Empty;

                            // Compared as given, before relative paths are resolved: an existing
                            // "C:\Data\Bolt" and a requested "c:\data\bolt" give NoUpdateNeeded,
                            // but a relative path pointing to the same file still goes to
                            // ReplaceReference.
                            if (existingRef.Reference.Equals(updateRef.Path, StringComparison.OrdinalIgnoreCase))
                            {
                                fileState = FileState.NoUpdateNeeded;
                                description = Resource.UpdateReferenceWarning_SameValuesForUpdate;
                            }
                            else if (!string.IsNullOrWhiteSpace(updateRef.Path))
                            {
                                // A relative request path is resolved against the source file's
                                // own path, since the document stores absolute references.
                                var absoluteFilePath = PathExtension.GetAbsolutePath(sourcePath:file.FileName, relativePath:updateRef.Path);
                                var rslt = doc.m_document.ReplaceReference(existingRef.Reference, absoluteFilePath);
                                GetReplaceReferenceResultInfo(rslt, out fileState, out description);
                                // Once any reference reports Updated the flag stays true, so one
                                // success is enough to trigger the save.
                                isSavingRequired = isSavingRequired || fileState == FileState.Updated;
                            }
                            else
                            {
                                fileState = FileState.NotProcessed;
                                description = Resource.UpdateReferenceNotProcessed_InvalidPathValuePassed;
                            }


                            lstUpdateReferenceResult.Add(_fileOperationProviderTypesFactory.CreateUpdatedFileReference(updateRef,
                                status: fileState, description: description, exception: null));
                        }
                        else
                        {
                            lstUpdateReferenceResult.Add(_fileOperationProviderTypesFactory.CreateUpdatedFileReference(updateRef,
                                status: FileState.NotProcessed, description: Resource.UpdateReferenceNotProcessed_InvalidRefIdValuePassed, exception: null));
                        }
                    }
                    // Saved inside the using block so it runs before the document is disposed; if
                    // nothing was updated the file is left unsaved.
                    if (isSavingRequired)
                        doc.Save();

                }
            }
            catch (Exception ex)
            {
                // Results recorded for references processed before the failure are still returned
                // alongside the exception.
                return _fileOperationProviderTypesFactory.CreateUpdateReferencesResult(
                    updatedReferences: new SimpleEnumerable<IUpdatedFileReference>(lstUpdateReferenceResult.ToArray()), 
                    resultProperties: new SimpleEnumerable<IProviderPropertyResult>(lstReferenceResult.ToArray()), exception: ex);
            }

            return _fileOperationProviderTypesFactory.CreateUpdateReferencesResult(
                updatedReferences: new SimpleEnumerable<IUpdatedFileReference>(lstUpdateReferenceResult.ToArray()), 
                resultProperties: new SimpleEnumerable<IProviderPropertyResult>(lstReferenceResult.ToArray()), exception: null);
        }

        #endregion
    }
}

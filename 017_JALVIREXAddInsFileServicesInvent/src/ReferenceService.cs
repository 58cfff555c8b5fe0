/*
 * Reads and rewrites the file references of Inventor documents, including DWG files that the
 * reference manager recognises as Inventor DWGs. GetReferences and UpdateReferences follow the
 * same sequence. They check the property manager, read the requested project file, and leave early
 * for DWGs reported as another file type. Next they create a file reference manager, set the
 * project file or fall back to the manager's current one, report that path, open the document and
 * walk the manager's cache of referenced files. The document is closed in a finally block.
 * Failures after the argument check are caught and returned inside the result object rather than
 * thrown. UpdateReferences repaths cache entries first, saves the redirection info once, and then
 * reports the outcome of each repath.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using JALVIREX.Providers.ExtensionMethods;
using FRMWrapperUtils.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    /// <summary>
    /// Holds only the two injected factories. Each call creates and disposes its own reference
    /// manager, so no manager state carries over between calls.
    /// </summary>
    public class ReferenceService : IFileReferenceService
    {
        /// <summary>
        /// Builds every result object this class returns: file references, property results and the
        /// Get/Update result wrappers.
        /// </summary>
        private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
        /// <summary>
        /// Supplies a new file reference manager for each GetReferences or UpdateReferences call.
        /// </summary>
        private readonly IFrmWrapperUtilsFactory _frmWrapperUtilsFactory;

        public ReferenceService(
            IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            IFrmWrapperUtilsFactory frmWrapperUtilsFactory
            )
        {
            // Null factories are rejected here, so the methods below use both fields without
            // checking them.
            _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
            _frmWrapperUtilsFactory = frmWrapperUtilsFactory ?? throw new ArgumentNullException(nameof(frmWrapperUtilsFactory));
        }
        /// <summary>
        /// NotSet is kept separate from Others because callers return early only for Others; a DWG
        /// whose type is unknown is still processed.
        /// </summary>
        private enum DwgFileTypeResult
        {
            NotSet,
            Inventor,
            Others,
        }
        /// <summary>
        /// Reads the "AutoCAD.FileType.Result" property. A missing property or a blank value gives
        /// NotSet, "Inventor" gives Inventor, and any other text gives Others. The check is
        /// case-sensitive, so "inventor" gives Others.
        /// </summary>
        private DwgFileTypeResult GetDwgFileTypeResult(IProviderPropertyManager propertyManagerInstance)
        {
            DwgFileTypeResult fileTypeResult = DwgFileTypeResult.NotSet;

            // Dwg reference resolution only applies to DWG files. This provider property indicates file type.
            IProviderPropertyValue fileTypeProperty = propertyManagerInstance.GetProperty("AutoCAD.FileType.Result");
            if (fileTypeProperty != null)
            {
                string value = fileTypeProperty.GetValueAsString();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (string.Compare(value, "Inventor", ignoreCase: false) != 0)
                    {
                        return DwgFileTypeResult.Others;
                    }
                    return DwgFileTypeResult.Inventor;
                }
            }

            return fileTypeResult;
        }

        /// <summary>
        /// Opens the document through the manager and turns three failure results into exceptions.
        /// Any other result, success included, returns normally.
        /// </summary>
        private void OpenFile(IFileReferenceMgr fileRefMgr, string fileName)
        {
            FileOpenResult retVal = fileRefMgr.OpenDoc(fileName);
            string failedMsg = string.Empty;

            switch (retVal)
            {
                case FileOpenResult.NewerVersionFile:
                    failedMsg = string.Format(Resource.OpenFileMsg_NewVersion, fileName);
                    break;
                case FileOpenResult.InvalidFile:
                    failedMsg = string.Format(Resource.OpenFileMsg_InvalidFile, fileName);
                    break;
                case FileOpenResult.Failure:
                    failedMsg = string.Format(Resource.OpenFileMsg_Failed, fileName);
                    break;
            }

            if (!string.IsNullOrEmpty(failedMsg))
            {
                // A plain Exception carrying the formatted message. The callers' outer catch turns
                // it into the result's error, and their finally still closes the document.
                throw new Exception(failedMsg);
            }
        }

        /// <summary>
        /// The local path is lower-cased before its last segment is dropped. For example, a
        /// workspace Uri whose LocalPath is C:\Work\Proj\Space gives "c:\work\proj". A null Uri
        /// gives an empty string, which IsFileReferenceCacheable treats as "no workspace".
        /// </summary>
        private string WorkSpacePath(IFileReferenceMgr fileRefMgr)
        {
            Uri workSpacePathUri = fileRefMgr.GetWorkspacePath();
            if (workSpacePathUri != null)
            {
                return (System.IO.Path.GetDirectoryName(workSpacePathUri.LocalPath.ToLower()));
            }
            return string.Empty;
        }

        /// <summary>
        /// A reference is cacheable only if the project file is valid for caching and the reference
        /// was resolved. Its resolved path must also differ from its stored path, or lie inside the
        /// workspace directory. Both paths are lower-cased, so "C:\A\p.ipt" against "c:\a\p.ipt"
        /// counts as equal. That pair is then cacheable only if the workspace is, for example,
        /// "c:\a".
        /// </summary>
        private bool IsFileReferenceCacheable(
            bool isProjectFileSetValidForCache,
            string workSpacePath,
            bool isPathResolved,
            IFileReference fRef)
        {
            if (!isProjectFileSetValidForCache)
            {
                return false;
            }

            string lowerPath = fRef.Path.ToLower();
            string storedPath = fRef.StoredPath.ToLower();
            return isPathResolved
                && (
                        (lowerPath != storedPath)
                        || (!string.IsNullOrEmpty(workSpacePath) && lowerPath.Contains(workSpacePath))
                    );
        }

        #region GetReferences

        /// <summary>
        /// Returns one reference per cache entry of the opened document, plus an optional project
        /// file reference. It also returns a property result for the project file used, and a
        /// cacheable flag. Only a null property manager throws; other failures, including a
        /// non-.ipj project file or a failed open, come back as the result's exception.
        /// </summary>
        public IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager propertyManagerInstance)
        {
            if (propertyManagerInstance is null)
            {
                throw new ArgumentNullException(nameof(propertyManagerInstance));
            }

            List<IProviderPropertyResult> providerPropertyResults = new List<IProviderPropertyResult>();
            List<IFileReference> foundRefs = new List<IFileReference>();
            Exception unhandledException = null;
            // Starts true and can only be cleared, by IsFileReferenceCacheable. A document with no
            // references, or a DWG of another type, therefore stays cacheable.
            bool isGetReferencesResultCacheable = true;

            try
            {
                // Project file property set
                IProviderPropertyValue projProperty = propertyManagerInstance.GetProperty(ProviderPropertyNames.InventorProjectFile); ;
                // A null property value becomes empty, so RemoveQuotesFromPath never receives
                // null.
                string proposedFilePath = projProperty.GetValueAsString() ?? string.Empty;

                bool isDwg = InventorUtils.IsDwg(file.FileName);
                // Non-DWG files always continue. A DWG continues only when its type is Inventor or
                // NotSet.
                if (isDwg)
                {
                    DwgFileTypeResult fileTypeResult = GetDwgFileTypeResult(propertyManagerInstance);
                    if (fileTypeResult == DwgFileTypeResult.Others)
                    {
                        // No manager has been created yet, so this returns empty lists, no
                        // exception and a cacheable result.
                        return _fileOperationProviderTypesFactory.CreateGetReferencesResult(foundRefs, providerPropertyResults, null, isGetReferencesResultCacheable);
                    }
                }

                string projectFilePath = string.Empty;

                // The using block disposes the manager after the inner finally has already closed
                // the document.
                using (IFileReferenceMgr fileRefMgr = _frmWrapperUtilsFactory.CreateFileReferenceManager())
                {
                    try
                    {
                        // True only for a DWG that the manager itself recognises as an Inventor
                        // DWG. A DWG the manager does not recognise matches neither branch below,
                        // so it yields no references and no error.
                        bool temp = isDwg && fileRefMgr.IsInventorDWG(file.FileName);
                        // If the version check fails, its message becomes the result's error and
                        // no references are read.
                        if (temp && !IsFRMObjectDBXVersionCompatibleWithExe(propertyManagerInstance, fileRefMgr, out string fmwDbxVersionErrorMsg))
                        {
                            unhandledException = new Exception(fmwDbxVersionErrorMsg);
                        }
                        else if (!isDwg || temp)
                        {
                            // Set project file
                            string projectFileNotExistOnDiskMsg = string.Empty;
                            TraceEventType? eventType = null;

                            // Quotes are removed before the existence check. For example, a value
                            // of "C:\P\a.ipj" in double quotes is checked as C:\P\a.ipj.
                            string pathWithoutQuotes = InventorUtils.RemoveQuotesFromPath(proposedFilePath);
                            bool isProposedFilePathNotEmpty = !string.IsNullOrEmpty(pathWithoutQuotes);
                            bool isValidProjectFileForCache = true;

                            // The requested project file is used only when it exists on disk. An
                            // existing file without the .ipj extension throws. A missing or empty
                            // path falls back to the manager's current project file.
                            if (isProposedFilePathNotEmpty && System.IO.File.Exists(pathWithoutQuotes))
                            {
                                if (!InventorUtils.IsValidProjectFile(pathWithoutQuotes))
                                {
                                    // Invalid project file is ignored/suppressed in ReferenceService.PrepareFile() when FmrUtility.TrySetProjectFile() == K_UNEXPECTED_FAILURE.
                                    // Thus we should throw exception here as no 
                                    // TraceEventType.Warning result is returned to PrepareFile().
                                    throw new Exception(Resource.InvalidProjectFile);
                                }

                                // The project file is assigned to the manager before OpenFile
                                // opens the document further down.
                                fileRefMgr.ProjectFile = pathWithoutQuotes;
                                projectFilePath = pathWithoutQuotes;
                            }
                            else
                            {
                                projectFilePath = fileRefMgr.ProjectFile;
                                if (isProposedFilePathNotEmpty)
                                {
                                    // A path was given but is not on disk: this is reported as an
                                    // Error, and every reference in the result becomes
                                    // non-cacheable.
                                    projectFileNotExistOnDiskMsg = string.Format(Resource.GetReferencesMsg_ProjectFileNotExistOnDisk, pathWithoutQuotes, projectFilePath);
                                    isValidProjectFileForCache = false;
                                    eventType = TraceEventType.Error;
                                }
                                else
                                {
                                    // No path was given: the fallback is reported only as a
                                    // Warning, and caching is still allowed.
                                    projectFileNotExistOnDiskMsg = string.Format(Resource.GetReferencesMsg_ProjectFileNotPassedIn, projectFilePath);
                                    eventType = TraceEventType.Warning;
                                }
                            }

                            // The reported value is the path actually used, which may be the
                            // fallback, under the result name configured for the project file
                            // property.
                            if (projProperty.IsProviderProperty)
                            {
                                // Though GetPropertyRequest.Operation.GetReferences.Request.Property context may have requested 
                                // “Inventor.Project.File” as a dependent property, we will return the value anyway.
                                // The FileReferenceService.GetReferences() will filter which ones to set as dependent
                                // properties/metadata based on the request.
                                providerPropertyResults.Add(_fileOperationProviderTypesFactory.CreateProviderPropertyResult(projProperty.Property.PropertyResult.Name, projectFilePath, false, eventType, projectFileNotExistOnDiskMsg));
                            }

                            OpenFile(fileRefMgr, file.FileName);

                            // Each cache entry becomes one reference whose id is the entry's
                            // RedirectionId; the dictionary key itself is not used.
                            Dictionary<string, IReferenceFileCacheEntry> redirectionIdAndRefCacheTable = fileRefMgr.GetCacheReferencedFiles();
                            IProviderPropertyValue projectFileAsReturnProperty = propertyManagerInstance.GetProperty(ProviderPropertyNames.InventorProjectFileResolvedWithReturn);
                            // These request flags are read once, before the loop, and apply to
                            // every reference.
                            bool isProjectFileAsReturnPropertySet = projectFileAsReturnProperty.GetValueAsBool();
                            string workSpacePath = WorkSpacePath(fileRefMgr);
                            IProviderPropertyValue isReferenceCloudFile = propertyManagerInstance.GetProperty(ProviderPropertyNames.InventorReferenceIsCloudFileReturn);
                            IProviderPropertyValue refPermanentDriveId = propertyManagerInstance.GetProperty(ProviderPropertyNames.InventorReferencePermanentDriveIdReturn);

                            foreach (KeyValuePair<string, IReferenceFileCacheEntry> item in redirectionIdAndRefCacheTable)
                            {
                                // A reference counts as resolved only when ResolvedPath contains
                                // non-whitespace text.
                                bool isPathResolved = !string.IsNullOrWhiteSpace(item.Value.ResolvedPath);
                                Dictionary<string, string> foundRefMDataDictionary = new Dictionary<string, string>();

                                // Writes "True" or "False" under the result name, for example
                                // "True" when ResolvedPath is set.
                                if (isProjectFileAsReturnPropertySet && projectFileAsReturnProperty.Property != null)
                                {
                                    foundRefMDataDictionary[projectFileAsReturnProperty.Property.PropertyResult.Name] = isPathResolved ? bool.TrueString : bool.FalseString;
                                }

                                // Metadata is added only when the request asks for it (value true)
                                // and the property is a provider property. The same rule applies
                                // to the drive id below, where a null id becomes an empty string.
                                if (isReferenceCloudFile.GetValueAsBool() && isReferenceCloudFile.IsProviderProperty)
                                {
                                    foundRefMDataDictionary[isReferenceCloudFile.Property.PropertyResult.Name] = item.Value.IsCloudFile.ToString();
                                }

                                if (refPermanentDriveId.GetValueAsBool() && refPermanentDriveId.IsProviderProperty)
                                {
                                    foundRefMDataDictionary[refPermanentDriveId.Property.PropertyResult.Name] = item.Value.PermanentDriveId ?? string.Empty;
                                }

                                // Refecence path must always be the absolute path in an Inventor .ipj (default)
                                string referencePath = isPathResolved ? item.Value.ResolvedPath : item.Value.FullFileName;

                                // UpdateSupport.True marks cache-derived references as updatable,
                                // unlike the project file reference added after the loop.
                                IFileReference foundRef = _fileOperationProviderTypesFactory.CreateFileReference(
                                    item.Value.RedirectionId,
                                    referencePath,
                                    item.Value.StoredPath,
                                    UpdateSupport.True,
                                    foundRefMDataDictionary
                                    );

                                // A single non-cacheable reference makes the whole result
                                // non-cacheable. For example, with three references where the
                                // second is unresolved, the flag ends up false.
                                isGetReferencesResultCacheable = isGetReferencesResultCacheable && IsFileReferenceCacheable(isValidProjectFileForCache, workSpacePath, isPathResolved, foundRef);
                                foundRefs.Add(foundRef);
                            }

                            // Must output the project file as a ref to work around FMR CloseDB() issue because
                            // CloseDB() only resets the project file on SOM-enabled DWG, not all the time.
                            IProviderPropertyValue projFileAsRefProperty = propertyManagerInstance.GetProperty(ProviderPropertyNames.InventorProjectFileAsRef);
                            // When requested, the project file is appended as one extra reference
                            // with the fixed id FileReferenceIds.ProjectFileAsReference. It uses
                            // the same path for current and stored path and is not updatable.
                            // UpdateReferences recognises this id and reports it as
                            // NoUpdateNeeded.
                            if (projFileAsRefProperty.GetValueAsBool())
                            {
                                Dictionary<string, string> foundRefMDataDictionary = new Dictionary<string, string>();
                                // The "False" metadata is written only when the property has a
                                // non-empty result name; otherwise the reference carries no
                                // metadata.
                                if (projFileAsRefProperty.Property != null && !string.IsNullOrEmpty(projFileAsRefProperty.Property.PropertyResult.Name))
                                {
                                    // Ipj is resolved but is not an "attached" ref, thus it is not resolved.
                                    foundRefMDataDictionary[projFileAsRefProperty.Property.PropertyResult.Name] = bool.FalseString;
                                }

                                IFileReference projFileAsRef = _fileOperationProviderTypesFactory.CreateFileReference(
                                    FileReferenceIds.ProjectFileAsReference,
                                    projectFilePath,
                                    projectFilePath,
                                    UpdateSupport.False,
                                    foundRefMDataDictionary
                                    );

                                foundRefs.Add(projFileAsRef);
                            }
                        }
                    }
                    finally
                    {
                        // Runs once the manager exists, even when the version check failed, no
                        // document was opened, or an exception is on its way out.
                        fileRefMgr.CloseDoc();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes the result's error. References gathered before the failure
                // stay in the returned list.
                unhandledException = ex;
            }

            // The single return for every path except the early DWG exit and the null argument
            // check.
            return _fileOperationProviderTypesFactory.CreateGetReferencesResult(foundRefs, providerPropertyResults, unhandledException, isGetReferencesResultCacheable);
        }
        #endregion

        #region UpdateReferences
        /// <summary>
        /// Same as the overload below, with the redirection info discarded.
        /// </summary>
        public IUpdateReferencesResult UpdateReferences(
            ISourceFile file,
            IEnumerable<IFileReferenceIn> references,
            IProviderPropertyManager propertyManagerInstance)
        {
            return UpdateReferences(file, references, propertyManagerInstance, out _);
        }

        /// <summary>
        /// Matches incoming references to the cache entries of the opened document by redirection
        /// id. It repaths entries whose paths differ, saves all repaths in one call, and reports a
        /// status for each handled reference. redirectionInfo is set only when the save is reached.
        /// </summary>
        public IUpdateReferencesResult UpdateReferences(
            ISourceFile file,
            IEnumerable<IFileReferenceIn> references,
            IProviderPropertyManager propertyManagerInstance,
            out string redirectionInfo)
        {
            if (propertyManagerInstance is null)
            {
                throw new ArgumentNullException(nameof(propertyManagerInstance));
            }

            // Assigned first so that early returns and caught exceptions leave the out parameter
            // as null.
            redirectionInfo = null;

            List<IProviderPropertyResult> providerPropertyResults = new List<IProviderPropertyResult>();
            List<IUpdatedFileReference> updFileReferences = new List<IUpdatedFileReference>();
            Exception unhandledException = null;

            try
            {
                // Project file property set
                IProviderPropertyValue projProperty = propertyManagerInstance.GetProperty(ProviderPropertyNames.InventorProjectFile);
                string proposedFilePath = projProperty.GetValueAsString() ?? string.Empty;

                // Root directory for relative incoming paths. When empty or whitespace, the paths
                // are used as given.
                IProviderPropertyValue rootPathForRefsProperty = propertyManagerInstance.GetProperty("Operation.UpdateReferencesRoot");
                string rootPathForRefsValue = rootPathForRefsProperty.GetValueAsString() ?? string.Empty;

                // Null or empty input returns an empty result without opening the document. The
                // properties above are still read first.
                if (references is null || !references.Any())
                {
                    return _fileOperationProviderTypesFactory.CreateUpdateReferencesResult(updFileReferences, providerPropertyResults, null);
                }

                string fileExtension = System.IO.Path.GetExtension(file.FileName);
                // The same extension test as InventorUtils.IsDwg, written inline.
                bool isDwg = fileExtension != null ? fileExtension.Equals(".dwg", StringComparison.InvariantCultureIgnoreCase) : false;
                if (isDwg)
                {
                    DwgFileTypeResult fileTypeResult = GetDwgFileTypeResult(propertyManagerInstance);
                    if (fileTypeResult == DwgFileTypeResult.Others)
                    {
                        return _fileOperationProviderTypesFactory.CreateUpdateReferencesResult(updFileReferences, providerPropertyResults, null);
                    }
                }

                // Reference paths from source file are sometimes relative to the file location.
                references = ToAbsoluteReferences(references, rootPathForRefsValue);

                // Requests to update file references based on redirection ids, which are
                // the search paths in the .ipj.
                using (IFileReferenceMgr fileRefMgr = _frmWrapperUtilsFactory.CreateFileReferenceManager())
                {
                    // The cast requires the factory's return value to implement
                    // IReadOnlyCollection. If it does not, the InvalidCastException is caught
                    // below and returned as the result's error.
                    IReadOnlyCollection<IFileReference> originalRefs = (IReadOnlyCollection<IFileReference>)_fileOperationProviderTypesFactory.CreateFileReferencesFromFileReferenceIns(references, UpdateSupport.True);
                    // Maps each repathed redirection id, ignoring case, to the incoming reference
                    // that caused the repath. Add throws if the same id is queued twice.
                    Dictionary<string, IFileReference> repathedRedirectionIds = new Dictionary<string, IFileReference>(StringComparer.InvariantCultureIgnoreCase);

                    try
                    {
                        bool temp = isDwg && fileRefMgr.IsInventorDWG(file.FileName);
                        if (temp && !IsFRMObjectDBXVersionCompatibleWithExe(propertyManagerInstance, fileRefMgr, out string fmwDbxVersionErrorMsg))
                        {
                            unhandledException = new Exception(fmwDbxVersionErrorMsg);
                        }
                        else if (!isDwg || temp)
                        {
                            string projectFilePath;

                            // Set project file
                            string projectFileNotExistOnDiskMsg = string.Empty;
                            TraceEventType? eventType = null;

                            string pathWithoutQuotes = InventorUtils.RemoveQuotesFromPath(proposedFilePath);

                            bool isProposedFilePathNotEmpty = !string.IsNullOrEmpty(pathWithoutQuotes);
                            // The project file is chosen the same way as in GetReferences, but the
                            // choice has no caching effect here.
                            if (isProposedFilePathNotEmpty && System.IO.File.Exists(pathWithoutQuotes))
                            {
                                if (!InventorUtils.IsValidProjectFile(pathWithoutQuotes))
                                {
                                    // Invalid project file is ignored/suppressed in ReferenceService.PrepareFile() when FmrUtility.TrySetProjectFile() == K_UNEXPECTED_FAILURE.
                                    // Thus we should throw exception here as no 
                                    // TraceEventType.Warning result is returned to PrepareFile().
                                    throw new Exception(Resource.InvalidProjectFile);
                                }

                                fileRefMgr.ProjectFile = pathWithoutQuotes;
                                projectFilePath = pathWithoutQuotes;
                            }
                            else
                            {
                                projectFilePath = fileRefMgr.ProjectFile;

                                if (isProposedFilePathNotEmpty)
                                {
                                    projectFileNotExistOnDiskMsg = string.Format(Resource.GetReferencesMsg_ProjectFileNotExistOnDisk, pathWithoutQuotes, projectFilePath);
                                    eventType = TraceEventType.Error;
                                }
                                else
                                {
                                    projectFileNotExistOnDiskMsg = string.Format(Resource.GetReferencesMsg_ProjectFileNotPassedIn, projectFilePath);
                                    eventType = TraceEventType.Warning;
                                }
                            }

                            // The path actually used is reported, together with the Error or
                            // Warning message chosen above.
                            if (projProperty.IsProviderProperty)
                            {
                                providerPropertyResults.Add(_fileOperationProviderTypesFactory.CreateProviderPropertyResult(projProperty.Property.PropertyResult.Name, projectFilePath, false, eventType, projectFileNotExistOnDiskMsg));
                            }

                            // Read once before the document is opened, and applied to every
                            // matched reference.
                            IProviderPropertyValue projectFileAsReturnProperty = propertyManagerInstance.GetProperty(ProviderPropertyNames.InventorProjectFileResolvedWithReturn);
                            bool isProjectFileAsReturnPropertySet = projectFileAsReturnProperty.GetValueAsBool();

                            OpenFile(fileRefMgr, file.FileName);

                            Dictionary<string, IReferenceFileCacheEntry> redirectionIdAndRefCacheTable = fileRefMgr.GetCacheReferencedFiles();
                            // Indexes of project file references that have already been reported.
                            // For example, with three cache entries and the project file reference
                            // at index 0, it is reported on the first entry and skipped on the
                            // next two. With an empty cache, no incoming reference is reported
                            // here.
                            HashSet<int> reportedProjectFileRefIndexes = new HashSet<int>();
                            foreach (KeyValuePair<string, IReferenceFileCacheEntry> item in redirectionIdAndRefCacheTable)
                            {
                                // For each cache entry only the first matching incoming reference
                                // is handled; the break statements end the inner loop once a
                                // result for a matching reference is recorded or a repath is queued.
                                // The project file reference is reported once and does not end it.
                                for (int i = 0; i < originalRefs.Count; i++)
                                {
                                    IFileReference originalRef = originalRefs.ElementAt(i);
                                    // A reference that matches neither condition keeps this
                                    // default, but no result is recorded for it on this pass.
                                    FileState updStatus = FileState.NotProcessed;
                                    string updMsg = string.Empty;
                                    bool isRefUpdateResultDetermined = false;

                                    // Ids are compared ignoring case, both for the project file id
                                    // and for redirection ids.
                                    if (originalRef.RefId.Equals(FileReferenceIds.ProjectFileAsReference, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        if (!reportedProjectFileRefIndexes.Add(i))
                                        {
                                            continue;
                                        }

                                        // FMR bug for CloseAllDBs() where we had to output importat file path as a result so that we must reset to original importat file once finished:
                                        // When we call CloseAllDBs(), FMR resets an importante file to the previous version. 
                                        // It could be a newer version saved already within the session.
                                        // CloseAllDBs() is not consistent. It resets importante file (for SOM-Disabled DWG only) 
                                        // to the before-opened version, which may not be the most recent version.
                                        // Importante files don't have a redirection id therefor we have to identify this undesired update from the Original Ref Path.
                                        updStatus = FileState.NoUpdateNeeded;
                                        updMsg = Resource.UpdateReferencesMsg_IpjFileReferencesCannotBeUpdated;

                                        if (isProjectFileAsReturnPropertySet)
                                        {
                                            // The flag is written into the incoming reference's
                                            // own metadata, so the reported reference carries it.
                                            originalRef.Metadata[ProviderPropertyNames.InventorProjectFileResolvedWithResult] = bool.FalseString;
                                        }

                                        isRefUpdateResultDetermined = true;
                                    }
                                    else if (originalRef.RefId.Equals(item.Value.RedirectionId, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        if (isProjectFileAsReturnPropertySet)
                                        {
                                            // Here a reference counts as resolved whenever
                                            // ResolvedPath is not null.
                                            originalRef.Metadata[ProviderPropertyNames.InventorProjectFileResolvedWithResult] = item.Value.ResolvedPath != null ? bool.TrueString : bool.FalseString;
                                        }

                                        // No update is needed only when both FullFileName and
                                        // StoredPath equal the incoming path, ignoring case. For
                                        // example, if all three are "C:\P\a.ipt", nothing is
                                        // repathed; a stored path of "..\a.ipt" leads to a repath.
                                        if (item.Value.FullFileName.Equals(originalRef.Path, StringComparison.InvariantCultureIgnoreCase)
                                                && item.Value.StoredPath.Equals(originalRef.Path, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            // Undesired ref update basec on comparing ref path, ex: "C:\projdir\RefParts\project_-_Pedestal.IPT"
                                            updStatus = FileState.NoUpdateNeeded;
                                            updMsg = Resource.UpdateReferencesMsg_PathIsEquivalent;
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(originalRef.Path))
                                            {
                                                // The incoming path is resolved against the source
                                                // file name before it is written to the cache entry.
                                                string refAbsPath = PathExtension.GetAbsolutePath(file.FileName, originalRef.Path, true);

                                                // This changes the cache entry in the manager only.
                                                // Nothing is persisted until SaveRedirectionInfo
                                                // runs after the loop.
                                                fileRefMgr.SetCacheReferencedFileName(item.Value, refAbsPath);

                                                // Repathed references are reported after the redirection info is saved.
                                                repathedRedirectionIds.Add(item.Value.RedirectionId, originalRef);
                                                // Leaves the inner loop without recording a result
                                                // here. The status is reported after the save, from
                                                // the save's own result for this id.
                                                break;
                                            }

                                            // An empty incoming path gives NotProcessed, which is
                                            // still recorded below and ends the inner loop.
                                            updStatus = FileState.NotProcessed;
                                        }

                                        isRefUpdateResultDetermined = true;
                                    }

                                    if (isRefUpdateResultDetermined)
                                    {
                                        // A real reference ends the search for this cache entry. A
                                        // project file reference does not, so a later reference in
                                        // the list can still match the same entry.
                                        updFileReferences.Add(_fileOperationProviderTypesFactory.CreateUpdatedFileReference(originalRef, updStatus, updMsg, null));
                                        if (!originalRef.RefId.Equals(FileReferenceIds.ProjectFileAsReference, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            // Must resolve (save to .ipj) after repathing all references (SaveReferenceChangesToDb behavior)
                            Dictionary<string, IFileReferenceOperationResult> redirIdsResultTable = new Dictionary<string, IFileReferenceOperationResult>();
                            // The save happens once, after every repath, with the source file's
                            // directory as the first argument. It fills the table with one result
                            // per redirection id.
                            fileRefMgr.SaveRedirectionInfo(System.IO.Path.GetDirectoryName(file.FileName), true, redirIdsResultTable);

                            // Captured after the save, so it reflects the repaths made above.
                            redirectionInfo = fileRefMgr.RedirectionInfo;

                            // Return the file references that were repathed from cache
                            foreach (KeyValuePair<string, IFileReferenceOperationResult> redirIdResult in redirIdsResultTable)
                            {
                                // Only ids that were repathed in this call are reported; other
                                // entries in the table are ignored. Success gives Updated,
                                // otherwise Failed, together with the manager's message.
                                if (repathedRedirectionIds.TryGetValue(redirIdResult.Key, out IFileReference originalRef))
                                {
                                    FileState updStatus = redirIdResult.Value.Success ? FileState.Updated : FileState.Failed;
                                    updFileReferences.Add(_fileOperationProviderTypesFactory.CreateUpdatedFileReference(originalRef, updStatus, redirIdResult.Value.Message, null));
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Closes the document on every path once the manager exists, including
                        // after an exception.
                        fileRefMgr.CloseDoc();
                    }
                }
            }
            catch (Exception ex)
            {
                // References already reported stay in the result. If the failure came before the
                // save, redirectionInfo is still null.
                unhandledException = ex;
            }

            // The single return for every path except the early exits and the null argument check.
            return _fileOperationProviderTypesFactory.CreateUpdateReferencesResult(updFileReferences, providerPropertyResults, unhandledException);
        }

        /// <summary>
        /// Inventor FRM and DBX are at specific versions that can be determined on the dev computer.
        /// The deployed versions may differ than what we compile against.
        /// All versions are currently treated as compatible.
        /// </summary>
        /// <param name="propertyManagerInstance">Provider property manager of the operation.</param>
        /// <param name="fileRefMgr">File reference manager of the operation.</param>
        /// <param name="errorMessage">Always empty.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Inventor FRM")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "propertyManagerInstance")]
        private bool IsFRMObjectDBXVersionCompatibleWithExe(IProviderPropertyManager propertyManagerInstance, IFileReferenceMgr fileRefMgr,  out string errorMessage)
        {
            errorMessage = string.Empty;

            return true;
        }
        #endregion

        /// <summary>
        /// Rebuilds each reference with the same RefId and ProviderId and a path resolved against
        /// rootPath. A blank root returns the input sequence itself. Select is deferred, so the
        /// paths are resolved when the sequence is enumerated, not when this method returns.
        /// </summary>
        private IEnumerable<IFileReferenceIn> ToAbsoluteReferences(IEnumerable<IFileReferenceIn> fileReferences, string rootPath)
        {
            if (string.IsNullOrWhiteSpace(rootPath))
            {
                return fileReferences;
            }

            return fileReferences.Select(fileRefence => _fileOperationProviderTypesFactory.CreateFileReferenceIn(fileRefence.RefId, PathExtension.GetAbsolutePath(rootPath, fileRefence.Path, false), fileRefence.ProviderId));
        }
    }
}

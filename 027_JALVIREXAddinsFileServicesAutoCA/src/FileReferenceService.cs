using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using Autodesk.Common.Exceptions;

using DBXEngineWrapper;

using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.Common.Utils;
using JALVIREX.Addins.FileServices.AutoCAD.SheetSet;
using JALVIREX.Addins.FileServices.AutoCAD.Util;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.AddIns.FileServices.Inventor;
using JALVIREX.Common.Contracts;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using JALVIREX.Providers.ExtensionMethods;
using JALVIREX.SDK.Common;
using FileState = JALVIREX.AddIns.Contracts.FileState;

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    /// <summary>
    /// Lists and rewrites external references in drawings and sheet-set (.dst) files. Drawing
    /// updates are made on a temporary sibling copy of the file, which is then copied back over the
    /// original.
    /// </summary>
    public sealed class FileReferenceService : DbxServiceBase, IFileReferenceService
    {
        /// <summary>
        /// Deletes the named file on dispose. An empty name or an already-missing file is a no-op,
        /// and any delete failure is swallowed, so disposal never throws.
        /// </summary>
        internal class TempFile : IDisposable
        {
            readonly string _fileName;

            public TempFile(string fileName) => _fileName = fileName;

            public void Dispose()
            {
                try
                {
                    if (!String.IsNullOrEmpty(_fileName) && File.Exists(_fileName))
                    {
                        File.Delete(_fileName);
                    }
                }
                catch (Exception)
                {
                    // not fatal to prevent the whole system from failing
                }
            }
        }

        readonly IFileOperationProviderTypesFactory fileOperationProviderTypesFactory;
        readonly IDBXEngineWrapperFactory dbxEngineWrapperFactory;
        readonly ILockingProcessFinder lockingProcessFinder;
        readonly IProviderContext providerContext;
        readonly IPathUtilities pathUtilities;
        readonly ILogging logging;
        readonly JALVIREX.AddIns.FileServices.Inventor.IFileReferenceServiceSingleton fileReferenceServiceSingleton;
        readonly IFileReferenceManager fileReferenceManager;
        readonly IAppSettings appSettings;

        string _invRefIdPattern;

        const string INVENTOR_REFID_NAME = "InventorRefId";
        const string SYNERGY_REFID_PREFIX = "SYN_INV:IDW:";
        const string SHEETSET_EXTENSION = ".dst";

        static readonly string _isCacheableFailureFormatMessage = "IsCacheable check failed. The value for IsCacheable flag will set to 'false'. \n {0}";

        public FileReferenceService(IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
                                    IDBXEngineWrapperFactory dbxEngineWrapperFactory,
                                    ILockingProcessFinder lockingProcessFinder,
                                    IProviderContext providerContext,
                                    IPathUtilities pathUtilities,
                                    ILogging logging,
                                    JALVIREX.AddIns.FileServices.Inventor.IFileReferenceServiceSingleton fileReferenceServiceSingleton,
                                    IProviderPropertyManager providerPropertyManager,
                                    IDbxEngineImpl dbxEngineImpl,
                                    IFileReferenceManager fileReferenceManager,
                                    IAppSettings appSettings)
            : base(dbxEngineImpl, providerPropertyManager)
        {
            this.fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
            this.dbxEngineWrapperFactory = dbxEngineWrapperFactory ?? throw new ArgumentNullException(nameof(dbxEngineWrapperFactory));
            this.lockingProcessFinder = lockingProcessFinder ?? throw new ArgumentNullException(nameof(lockingProcessFinder));
            this.providerContext = providerContext ?? throw new ArgumentNullException(nameof(providerContext));
            this.pathUtilities = pathUtilities ?? throw new ArgumentNullException(nameof(pathUtilities));
            this.logging = logging ?? throw new ArgumentNullException(nameof(logging));
            this.fileReferenceServiceSingleton = fileReferenceServiceSingleton ?? throw new ArgumentNullException(nameof(fileReferenceServiceSingleton));
            this.fileReferenceManager = fileReferenceManager ?? throw new ArgumentNullException(nameof(fileReferenceManager));
            this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        }

        IDependencySettings GetDependencySettings()
        {
            bool includeFonts = PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludeFontFiles);
            bool includePlot = PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludePlotFiles);
            bool includePhotoMetric = PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludePhotoMetricFiles);
            bool includeMaterialTexture = PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludeMaterialTextureFiles);
            bool shouldUseStoredPaths = PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.UseStoredPaths);
            bool shouldIncludeReferenceMetadata = PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludeReferenceMetadata);
            return dbxEngineWrapperFactory.CreateDependencySettings(includeFonts, includePlot, includePhotoMetric, includeMaterialTexture, shouldUseStoredPaths, shouldIncludeReferenceMetadata);
        }

        string GetLastSavedAsFileVersion(string fileName) => fileReferenceManager.GetLastSavedAsFileVersion(fileName);

        string GetCurrentVersion() => fileReferenceManager.GetCurrentVersion();

        string GetCivil3DVersion(string fileName) => fileReferenceManager.GetCivil3DVersion(fileName);

        /// <summary>
        /// Collects every app setting whose key starts with "FileReferenceService." into a map from
        /// the plug-in name to its path. For example, "FileReferenceService.Civil=C:\p.dll" gives
        /// the entry Civil -&gt; C:\p.dll. A blank value, a blank name or a repeated name makes the
        /// whole read fail with ConfigurationErrorsException.
        /// </summary>
        Dictionary<string, string> GetFileReferenceServiceConfig()
        {
            Dictionary<string, string> fileRefServiceConfig = new Dictionary<string, string>();
            foreach (var key in appSettings.GetAllKeys())
            {
                // Validate keys first
                if (key != null && key.StartsWith("FileReferenceService.", StringComparison.Ordinal))
                {
                    try
                    {
                        string pluginPath = appSettings.GetOptionalAppSettingValue(key);
                        if (string.IsNullOrWhiteSpace(pluginPath))
                        {
                            throw new ArgumentException("Improperly formatted FileReferenceService value (no path to plug-in specified) '" + pluginPath + "'");
                        }
                        string fileReferenceServiceName = GetFileReferenceServiceNameFromConfigKey(key);
                        // Dictionary.Add throws on a duplicate name, and the catch below turns
                        // that into a configuration error.
                        fileRefServiceConfig.Add(fileReferenceServiceName, pluginPath);
                    }
                    catch (Exception ex)
                    {
                        const string Msg = "Failed to parse file reference services by the config file.";
                        logging.LogError(Msg);
                        logging.LogException(ex);
                        throw new ConfigurationErrorsException(Msg, ex);
                    }
                }
            }
            return fileRefServiceConfig;
        }

        static string GetFileReferenceServiceNameFromConfigKey(string key)
        {
           // Splitting into at most two parts keeps any further dots in the plug-in name.
           // "FileReferenceService.a.b" gives the name "a.b".
           string[] splitKey = key.Split(new[] { '.' }, 2);
           if (splitKey.Length < 2)
           {
               throw new ArgumentException("Improperly formatted FileReferenceService key (no delimiter) '" + key + "'");
           }
           string fileReferenceServiceName = splitKey[1];
           if (string.IsNullOrWhiteSpace(fileReferenceServiceName))
           {
               throw new ArgumentException("Improperly formatted FileReferenceService key (no plug-in name specified) '" + key + "'");
           }
           return fileReferenceServiceName;
        }

        // This needs the file name for AutoCAD, but assumes  the file to be in .ipt/.iam format if inventor
        IEnumerable<IDependentFile> GetAutoCADChildren(ISourceFile file, ref IDependentFile parentFile, ref DwgFileType dwgFileType, bool recursive)
        {
            // The engine call needs a ref argument for this flag, but the result is ignored here.
            var hasLockedReferences = false; // Value returned by the call, but not used

            return fileReferenceManager.GetAutoCADFileDependencies(file.FileName, GetDependencySettings(),
                ref hasLockedReferences, ref parentFile, ref dwgFileType, recursive, false, GetFileReferenceServiceConfig());
        }

        // This needs the actual name of the inventor idw file. Since external users often will not
        // have even the Inventor SDK installed, this will need to be adjusted. Possibly this
        // section of the code will simply never be used. It depends on outside users. Even so,
        // the original code factors will be left.
        IGetReferencesResult GetInventorChildren(ISourceFile file)
        {
            // Filled in by the unpack call with the path of the extracted drawing. The TempFile
            // below deletes that file once the references have been read.
            string tempFileName = string.Empty;

	        IGetReferencesResult result;
            // If extracting the file succeeds...
            if (fileReferenceManager.UnpackInventorDrawingFile(file.FileName, ref tempFileName))
            {
                using (new TempFile(tempFileName))
                {
                    // JALVIREX has access to either AdInventorCom or DesignInventorCom depending on the version of inventor installed
                    var sourceFile = fileOperationProviderTypesFactory.CreateSourceFile(tempFileName);
	                result = fileReferenceServiceSingleton.GetInstance().GetReferences(sourceFile, PropertyManagerInstance);
                }
            }
            else
            {
                // Expected when Inventor is not installed or the file is .idw and Synergy is providing layered Inventor capabilities
                return fileOperationProviderTypesFactory.CreateGetReferencesResult();
            }

            return result;
        }

        // Split out the different kinds of references.  Since Synergy Inventor drawings don't maintain references,
        // we need to do a post-processing on the results we get back from the Inventor plugin for Synergy Inventor drawings
        // We need to split them out because updating the idw reference will be handled through the Inventor plugin,
        // not through the AutoCAD plugin.  So we need to separate them out first.
        //
        // Note: we will first use regex to pull out the raw ref ID.
        void SplitInventorAndOtherReferences(IEnumerable<IFileReferenceIn> references, ref List<IFileReferenceIn> invRefs, ref List<IFileReferenceIn> otherRefs)
        {
            // unless the incoming type is IList, we need to copy it so we can enumerate it
	        var referenceList = references as IList<IFileReferenceIn> ?? new List<IFileReferenceIn>(references);

            // Returning early leaves both output lists exactly as the caller passed them.
            if (!referenceList.Any())
            {
                // nothing to do if there's nothing to parse
                return;
            }

            // if need to, grab the pattern from our singleton.  This way, if we somehow get two requests
            // in here at the same time for different files, they get the same singleton pattern.
            if (_invRefIdPattern == null)
            {
                _invRefIdPattern = fileReferenceManager.GetSynergyInventorRefIdPattern();
            }

            foreach (var r in referenceList)
            {
                // RefId is matched against the configured pattern. On a match, only the named
                // group is kept as the ID sent to the Inventor plug-in. The path and provider are
                // carried over unchanged.
                var match = Regex.Match(r.RefId, _invRefIdPattern);

                if (match.Success)
                {
                    var newRef = fileOperationProviderTypesFactory.CreateFileReferenceIn(match.Groups[INVENTOR_REFID_NAME].Value, r.Path, r.ProviderId);
                    invRefs.Add(newRef);
                }
                else
                {
                    otherRefs.Add(r);
                }
            }
        }

        /// <summary>
        /// Matches the extension case-insensitively, so both ".DST" and ".dst" route to the
        /// sheet-set handling.
        /// </summary>
        static bool IsSheetSetFilePath(string filePath)
        {
            return string.Equals(
                Path.GetExtension(filePath),
                SHEETSET_EXTENSION,
                StringComparison.OrdinalIgnoreCase
            );
        }

        /// <summary>
        /// Returns the references of a sheet set or drawing. Any exception becomes a failed result
        /// that is still marked cacheable. Otherwise the cacheable flag comes from
        /// GetIsCachableFlagForResult.
        /// </summary>
        public IGetReferencesResult GetReferences(ISourceFile file)
        {
            var references = new List<IFileReference>();
            var resultProperties = new List<IProviderPropertyResult>();
            Exception exception = null;

            try
            {
                var fileName = file.FileName;

                if (IsSheetSetFilePath(fileName))
                {
                    // Sheet set files reference type is unknown, so use general file type instead of IDW.
                    foreach (var referenceFile in DSTEncoder.GetReferenceFiles(fileName))
                    {
                        // For sheet sets, the key from the encoder is used as the reference ID,
                        // and the path serves as both the current and the stored path.
                        var refId = referenceFile.Key;
                        var refAbsolutePath = referenceFile.Value;
                        var fileReference = fileOperationProviderTypesFactory.CreateFileReference(
                            refId,
                            refAbsolutePath,
                            refAbsolutePath,
                            UpdateSupport.True
                        );
                        references.Add(fileReference);
                    }
                }
                else
                {
                    IDependentFile parentFile = null;
                    var parentFileType = DwgFileType.Unrecognized;
                    // Passing false reads only the direct references of the drawing, not theirs in
                    // turn.
                    var children = GetAutoCADChildren(file, ref parentFile, ref parentFileType, false);

                    // if we're looking at civil drawings, we need to check if we should allow for updating support...
                    var updateSupport = true;

                    if (parentFileType == DwgFileType.Civil3d)
                    {
                        // Civil 3D drawings are marked updatable only when the version they were
                        // saved with equals the current version. Otherwise every reference is
                        // reported as noRefId.
                        updateSupport = GetCivil3DVersion(file.FileName).Equals(GetCurrentVersion());
                    }

                    if (children != null)
                    {
                        foreach (var child in children)
                        {
                            var refId = child.GetRefId().ToString(CultureInfo.InvariantCulture);
                            // Gets the custom property IncludeReferenceMetadata, and checks to see if it is 
                            // a provider property(if it isn't, this feature is not enabled)
                            
                            IProviderPropertyValue pIncludeReferenceMetadata = PropertyManagerInstance.GetProperty(DbxPropertyNames.IncludeReferenceMetadata);
                            // Throws when the property is missing. This check runs once for every
                            // child.
                            ExceptionUtils.GetNonNullOrThrow(pIncludeReferenceMetadata, nameof(pIncludeReferenceMetadata), nameof(GetReferences));

                            var metaData = new Dictionary<string, string>();
                            // Adds the metadata for isOverlayXref if the property is included
                            if (pIncludeReferenceMetadata.GetValueAsBool() && pIncludeReferenceMetadata.IsProviderProperty)
                            {
                                metaData.Add("isOverlay", child.GetIsOverlay().ToString());
                            }
                            // Only repath if its a valid repath call from Civil, otherwise do the default thing
                            var path = ResolveCivil3DReference(file.FileName, child);
                            // Full update support needs both the child to support repathing and
                            // the version check above to pass. If either fails, the reference is
                            // reported as noRefId.
                            var fileReference = fileOperationProviderTypesFactory.CreateFileReference(refId, path, child.GetSavedPath(), child.GetSupportRepath() && updateSupport ? UpdateSupport.True : UpdateSupport.False, metaData);

                            references.Add(fileReference);

                            // Each child is disposed once its data has been copied into the
                            // reference, so it must not be used after this point.
                            child.Dispose();
                        }
                    }

                    var pVal = PropertyManagerInstance.GetProperty(ProviderPropertyNames.ReturnAutoCADFileType);
                    ExceptionUtils.GetNonNullOrThrow(pVal, nameof(pVal), nameof(GetReferences));
                    // The drawing type is reported only when the property is enabled and is a
                    // provider property.
                    if (pVal.GetValueAsBool() && pVal.IsProviderProperty)
                    {
                        ISdkProviderProperty pProperty = ExceptionUtils.GetNonNullOrThrow(pVal.Property, nameof(pVal.Property), nameof(GetReferences));
                        IProviderPropertyResult prop = fileOperationProviderTypesFactory.CreateProviderPropertyResult(pProperty.PropertyResult.Name, parentFileType.ToString(), true, TraceEventType.Information, string.Empty); // The information trace is severity type
                        resultProperties.Add(prop);
                    }

                    // Disposed before the Inventor step, which works from an unpacked copy and not
                    // from this handle.
                    parentFile?.Dispose();

                    if (parentFileType == DwgFileType.Inventor)
                    {
                        // Obtain any references in an IDW
                        var inventorResult = GetInventorChildren(file);

                        // Any references found in the IDW get mapped to Synergy2InventorIDW type
                        if (inventorResult.References != null && inventorResult.References.Any())
                        {
                            // The prefix marks these references so that UpdateReferences can pick
                            // them out again and send them back to the Inventor plug-in.
                            references.AddRange(inventorResult.References.Select(reference => fileOperationProviderTypesFactory.CreateFileReference(SYNERGY_REFID_PREFIX + reference.RefId, reference.Path, reference.StoredPath, UpdateSupport.True, reference.Metadata)));
                        }

                        // Any properties found in the IDW get added
                        if (inventorResult.ResultProperties != null && inventorResult.ResultProperties.Any())
                        {
                            resultProperties.AddRange(inventorResult.ResultProperties);
                        }

                        // Any exceptions encountered when processing the IDW get added
                        exception = inventorResult.Exception;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here still reports the result as cacheable.
                return fileOperationProviderTypesFactory.CreateGetReferencesResult(null, null, exception: ex, isCacheable: true);
            }

            bool isCacheable = GetIsCachableFlagForResult(file, references);

            var result = fileOperationProviderTypesFactory.CreateGetReferencesResult(references: references, resultProperties: resultProperties, exception: exception, isCacheable: isCacheable);

            return result;
        }

        /// <summary>
        /// Keeps the reference's source path when it can be resolved against the host file's folder
        /// to a file that exists. Otherwise it falls back to the absolute path from the engine. If
        /// the engine gives no absolute path, the source path is returned unchecked.
        /// </summary>
        string ResolveCivil3DReference(string fileName, IDependentFile dependent)
        {
            var refPath = dependent.GetSourcePath();
            // If by some odd reason we might be unable to obtain the absolute path, then default to the source path.
            var absolutePath = dependent.GetAbsolutePath();
            if (string.IsNullOrEmpty(absolutePath))
            {
                return refPath;
            }

            var sourcePath = string.Empty;
            if (pathUtilities.TryGetAbsolutePath(fileName, refPath, out sourcePath, true))
            {
                if (File.Exists(sourcePath))
	            {
                    return refPath;
	            }
            }

            return absolutePath;
        }

        /// <summary>
        /// Results are cacheable when no reference passes the filter, or when every reference that
        /// passes lies under the source file's root. A filtered reference has an extension that is
        /// not in the filtered list. A missing configuration service, or any error, gives false.
        /// </summary>
        bool GetIsCachableFlagForResult(ISourceFile file, List<IFileReference> references)
        {
            var config = providerContext.ConfigurationService;
            if (config == null)
            {
                logging.LogWarning(string.Format(_isCacheableFailureFormatMessage, "ConfigurationService is null"));
                return false;
            }

            try
            {
                var refServiceConfig = config.GetFileRefServiceConfiguration();
                var refsCached = references
                    .Where(x => !refServiceConfig.FilteredExtensions.Value.Any(e => e.Equals(Path.GetExtension(x.Path),
                        StringComparison.InvariantCultureIgnoreCase)))
                    .Where(reference => Path.HasExtension(reference.Path))
                    .ToList();
                var areRefsCached = refsCached.Any();
                var isAllReferencesExistsUnderRoot = ProviderLoaderExtension.IsAllReferencesExistsUnderRoot(file, refsCached);
                // If nothing passes the filter, there is nothing to verify, so the result is
                // cacheable.
                var isCacheable = !areRefsCached || isAllReferencesExistsUnderRoot;

                if (!isCacheable)
                {
                    logging.LogWarning("There are AutoCAD references that passed the extension filter check that are not under root.  Results for " + file.FileName + " are not cachable.");
                }

                return isCacheable;
            }
            catch (Exception ex)
            {
                logging.LogWarning(string.Format(_isCacheableFailureFormatMessage, ex));
                return false;
            }
        }

        /// <summary>
        /// Repaths references and returns one entry for each reference handled. AutoCAD references
        /// are written into a temporary copy that is then copied back. Inventor-drawing references
        /// are sent to the Inventor plug-in afterwards. A null or empty input returns an empty
        /// success.
        /// </summary>
        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references)
        {
            List<IProviderPropertyResult> resultProperties = new List<IProviderPropertyResult>(); // We don't add any result properties yet, but may be required later.
            var updatedReferences = new List<IUpdatedFileReference>();
            // Count() walks the whole sequence, and the sequence is walked again below. A lazy
            // sequence may therefore be evaluated more than once.
            if (references == null || references.Count() < 1)
            {
                return fileOperationProviderTypesFactory.CreateUpdateReferencesResult(updatedReferences: updatedReferences, resultProperties: resultProperties);
            }

            var fileName = file.FileName;

            if (IsSheetSetFilePath(fileName))
            {
                // Sheet set files reference type is unknown, so use general file type instead of IDW.
                var referencePathMap = references
                    .ToDictionary(i => i.RefId, i => i.Path);
                DSTEncoder.UpdateReferenceFiles(file.FileName, referencePathMap);
                // Every sheet-set reference passed in is reported as success, with no check of
                // what the encoder changed.
                updatedReferences = references
                    .Select(i =>
                        fileOperationProviderTypesFactory.CreateUpdatedFileReference(
                            fileOperationProviderTypesFactory.CreateFileReference(
                                i.RefId,
                                i.Path,
                                i.Path,
                                UpdateSupport.True
                            ),
                            FileState.Updated, string.Empty, null
                        )
                    )
                    .ToList();
            }
            else
            {
                FileInfo originalFileInfo = new FileInfo(fileName);
                FileInfo tempFileInfo = null;
                IDependentFile parentFile = null; // Our parent file .dwg file.  Represented as a dependent because there are various types of plugin files we may encounter: Civil3D, etc
                // This value is only a starting point, because the engine call overwrites it
                // through ref before it is read.
                var parentType = DwgFileType.Inventor; // default/fallback value...
                IEnumerable<IDependentFile> dependents = null; // our actual dependcy list
                List<IFileReferenceIn> synergy2InventorIdwFileReferences = new List<IFileReferenceIn>();
                List<IFileReferenceIn> synergyInventorFileReferences = new List<IFileReferenceIn>();

                try
                {
                    // The copy is made before anything else runs. If the copy fails, tempFileInfo
                    // stays null, and the finally block's copy-back does nothing.
                    tempFileInfo = CreateTemporaryDwgFile(originalFileInfo);
                    var hasLockedReferences = false; // Value returned by the call, but not used

                    ExceptionUtils.GetNonNullOrThrow(tempFileInfo, "tempLocParentFileInfo", nameof(UpdateReferences));
                    // Load the copy of the original parent dwg file into ACAD and get the dependencies
                    dependents = fileReferenceManager.GetAutoCADFileDependencies(tempFileInfo.FullName, GetDependencySettings(),
                        ref hasLockedReferences, ref parentFile, ref parentType, false, false, GetFileReferenceServiceConfig());

                    // if we're looking at civil drawings, we need to check if we should allow for updating support...
                    var updateSupport = true;

                    if (parentType == DwgFileType.Civil3d)
                    {
                        updateSupport = GetCivil3DVersion(file.FileName).Equals(GetCurrentVersion());
                    }

                    // Its an inventor dwg file, so its been mapped to the fake ref name; we need to split them.
                    if (parentType == DwgFileType.Inventor)
                    {
                        // Only Inventor-type drawings carry prefixed references. For every other
                        // type, all references are handled as AutoCAD references.
                        SplitInventorAndOtherReferences(references, ref synergy2InventorIdwFileReferences, ref synergyInventorFileReferences);
                    }
                    else
                    {
                        synergyInventorFileReferences = references.ToList();
                    }

                    if (dependents != null)
                    {
                        // ... we first want to filter out any references passed into this method that are
                        //   not in the inventor drawing have been updated (e.g., this might include non-inventor files)
                        //   Because of our previous call above, we need to do this against synergyInventorFileReferences
                        synergyInventorFileReferences = synergyInventorFileReferences
                            .Where(x => dependents.Any(b => updateSupport && b.GetSupportRepath() && b.GetRefId().ToString(CultureInfo.InvariantCulture).Equals(x.RefId, StringComparison.OrdinalIgnoreCase)))
                            .ToList();

                        // ...then convert these objects into a more appropriate data structure, and convert their IDs to the format the plugin interface expects.
                        var refsWithIds = fileOperationProviderTypesFactory.CreateFileReferencesFromFileReferenceIns(synergyInventorFileReferences, UpdateSupport.True); // should work without IDs

                        // ...finally, run the update
                        var updatedReferenceDict = new Dictionary<string, IFileReference>();
                        // ToDictionary throws if two of the remaining references share a RefId.
                        // The catch block then reports the failure.
                        var existingRefs =  refsWithIds.ToDictionary(r => r.RefId);
                        var options = new List<IDependentFile>();
                        foreach (var dependent in dependents)
                        {
                            // our IDs for the reference must also be converted to a string representation for the plugin interface
                            var dependentRefId = dependent.GetRefId().ToString(CultureInfo.InvariantCulture);
                            if (existingRefs.TryGetValue(dependentRefId, out var refRef))
                            {
                                // If plugin path is the same as cloud path, we need to pull it back and count it as a success even through the plugin cant really change it.
                                if (dependent.GetSourcePath().Equals(refRef.Path, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    updatedReferences.Add(fileOperationProviderTypesFactory.CreateUpdatedFileReference(refRef, FileState.NoUpdateNeeded, Resource.AcadFileRefSvc_EquivalentUpdatePath, null));
                                } 
                                else
                                {
                                    // A null path is passed on as an empty string.
                                    dependent.SetDestinationPath(refRef.Path ?? string.Empty);
                                    options.Add(dependent);
                                    updatedReferenceDict.Add(dependent.GetRefId(), refRef);
                                }
                            }
                        }

                        // The engine writes into the temporary copy because the parent's
                        // destination is set to it. Skipped when no dependent needs changing.
                        if (options.Count > 0 && parentFile != null)
                        {
                            Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(tempFileInfo, "tempLocParentFileInfo", nameof(UpdateReferences));
                            parentFile.SetDestinationPath(tempFileInfo.FullName);
                            var updateValuesDict = fileReferenceManager.UpdateAutoCADFileDependencies(ref parentFile, options.ToArray(), false, GetFileReferenceServiceConfig())
                                .ToDictionary(x => x.GetRefId());
                            // A reference with no matching response from the engine is counted as
                            // success.
                            foreach (KeyValuePair<string, IFileReference> pair in updatedReferenceDict)
                            {
                                if (updateValuesDict.TryGetValue(pair.Key, out var response) && response != null)
                                {
                                    updatedReferences.Add(fileOperationProviderTypesFactory.CreateUpdatedFileReference(pair.Value, (FileState)response.GetFileState(), response.GetErrorMsg(), null));
                                }
                                else
                                {
                                    updatedReferences.Add(fileOperationProviderTypesFactory.CreateUpdatedFileReference(pair.Value, FileState.Updated, string.Empty, null));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    logging.LogException(ex);
                    // The finally block still disposes the engine objects and copies the temporary
                    // file back before this result is returned, so changes already made may reach
                    // the original.
                    return fileOperationProviderTypesFactory.CreateUpdateReferencesResult(updatedReferences: updatedReferences, resultProperties: resultProperties, exception: ex);
                }
                finally
                {
                    if (dependents != null)
                    {
                        foreach (var dependent in dependents)
                        {
                            dependent.Dispose();
                        }
                    }
                    parentFile?.Dispose();

                    // Runs on every path, including after an exception, so the original is always
                    // replaced by the temporary copy when that copy exists. If the copy back
                    // fails, its exception is thrown from the finally block and replaces any
                    // pending return.
                    CopyTemporaryDwgToOriginal(originalFileInfo, tempFileInfo);
                }

                // If any Inventor drawing references were passed in, process them
                // through the plugin here. Any updates should be applied in addition
                // to all the AutoCAD updates, on the same dwg to avoid to further save
                // overwrites.
                if (synergy2InventorIdwFileReferences.Any())
                {
                    string inventorDrawingFile = string.Empty;

                    // If extracting the file succeeds...
                    if (fileReferenceManager.UnpackInventorDrawingFile(file.FileName, ref inventorDrawingFile))
	                {
                        using(new TempFile(inventorDrawingFile))
	                    {
                            var sourceFile = fileOperationProviderTypesFactory.CreateSourceFile(inventorDrawingFile);

                            var invRes = fileReferenceServiceSingleton.GetInstance().UpdateReferences(sourceFile, new List<IFileReferenceIn>(synergy2InventorIdwFileReferences), PropertyManagerInstance, out var tempFileDestination);

                            if (invRes.UpdatedReferences.Any())
                            {
                                var someFilesUpdated = false;

                                // Resupply the original file reference ID back to the result.  (note: since
                                // we're setting the result ref IDs back to original, we will by definition
                                // not filter to just updating support = all.  This is okay--maybe a little weird,
                                // but it's more consistent with other providers since it doesnt cost us anything.
                                foreach (var invUpdate in invRes.UpdatedReferences)
                                {
                                    var origInvRefId = SYNERGY_REFID_PREFIX + invUpdate.Reference.RefId;
                                    var invFileState = invUpdate.Status;
                                    // Notes whether at least one Inventor reference was updated
                                    // successfully.
                                    if (!someFilesUpdated && invFileState == FileState.Updated)
                                    {
                                        someFilesUpdated = true;
                                    }

                                    var origReference = fileOperationProviderTypesFactory.CreateFileReference(origInvRefId, invUpdate.Reference.Path, invUpdate.Reference.StoredPath, UpdateSupport.True, invUpdate.Reference.Metadata);
	                                updatedReferences.Add(fileOperationProviderTypesFactory.CreateUpdatedFileReference(origReference, invFileState, invUpdate.Description, invUpdate.Exception));
                                }

                                if (someFilesUpdated)
                                {
                                    // We need to do some (possibly bad) post-processing in memory to "bind" our inventor drawing to our
                                    // cloud version...
                                    // We do this because either 1) we just finished an update operation, and just want to 
                                    // give subsequent operations the benefit of remembering what we did, or 2) we just finished a save operation
                                    // and are now updating our temp file with the local copy of any our new cloud dependencies so the
                                    // subsequent ACAD call repaths them properly.

                                    // cleanup...
                                    tempFileDestination = tempFileDestination.Replace(inventorDrawingFile, file.FileName);
                                    fileReferenceManager.SetInventorRedirectionsInfo(file.FileName, tempFileDestination);
                                }
                            }
	                    }
	                }
                }
            }

            var updateReferencesResult = fileOperationProviderTypesFactory.CreateUpdateReferencesResult(updatedReferences: updatedReferences, resultProperties: resultProperties, exception: null);

            return updateReferencesResult;
        }

        // The plugin actually opens the .dwg file rather than just running against the data in memory
        void CopyTemporaryDwgToOriginal(FileInfo target, FileInfo source)
        {
            // Refresh makes Exists reflect the disk now, not its state when the FileInfo was
            // created.
            source?.Refresh();
            
            if (target != null && source != null && source.Exists)
            {
                var props = new Dictionary<string, object>()
                {
                    { "OriginalFilePath", target.FullName },
                    { "TemporaryFilePath", source.FullName }
                };
                var sw = new Stopwatch();
                sw.Start();
                Exception error = null;
                try
                {
                    source.CopyTo(target.FullName, true);
                }
                catch(Exception ex)
                {
                    // Messages are matched on English text, so when the system runs in another
                    // language the locking processes are not logged.
                    if (ex.Message != null && ex.Message.StartsWith(@"The process cannot access the file", StringComparison.Ordinal))
                    {
                        lockingProcessFinder.LogProcessesUsingFile(target.FullName);
                        lockingProcessFinder.LogProcessesUsingFile(source.FullName);
                    }
                    props.Add("CopyMsg", "Failed to copy temporary DWG file over original DWG file");
                    logging.LogException(ex, props);
                    error = ex;
                }
                
                try
                {
                    source.Delete();
                }
                catch (Exception ex)
                {
                    if (ex.Message != null && ex.Message.StartsWith(@"The process cannot access the file", StringComparison.Ordinal))
                    {
                        lockingProcessFinder.LogProcessesUsingFile(source.FullName);
                    }
                    props.Add("DeleteMsg", "Failed to delete temporary DWG file");
                    logging.LogException(ex, props);
                }

                sw.Stop();
                logging.LogWarning(string.Format("Copy temporary file back to original location took {0} ms", sw.ElapsedMilliseconds), props);

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Copies the drawing to a randomly named file in the same folder, keeping its extension.
        /// Random part "ab12cd34.xyz" gives "FOStmpab12cd34" plus, for example, ".dwg". If a file
        /// with that name already exists, an IOException is thrown and no copy is made.
        /// </summary>
        FileInfo CreateTemporaryDwgFile(FileInfo inplaceParentFileInfo)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            
            string tempLoc = "FOStmp" + Path.GetRandomFileName();
            // The random name includes a dot, so this step removes the random extension before the
            // original extension is added.
            tempLoc = Path.GetFileNameWithoutExtension(tempLoc) + inplaceParentFileInfo.Extension;
            tempLoc = Path.Combine(inplaceParentFileInfo.DirectoryName, tempLoc);

            FileInfo tempLocParentFileInfo = new FileInfo(tempLoc);
            if (tempLocParentFileInfo.Exists)
            {
                string error = string.Format("Name conflict encountered for file '{0}' updating references for '{1}'", tempLocParentFileInfo.FullName, inplaceParentFileInfo.FullName);
                logging.LogWarning(error);
                throw new IOException(error);
            }
            inplaceParentFileInfo.CopyTo(tempLocParentFileInfo.FullName, true);
            logging.LogWarning("Copied " + inplaceParentFileInfo.FullName + " to " + tempLocParentFileInfo.FullName);
            sw.Stop();
            logging.LogWarning(string.Format("Copy original file to temporary location took {0} ms", sw.ElapsedMilliseconds));

            return tempLocParentFileInfo;
        }
    }
}

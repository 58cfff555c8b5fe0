/*
 * Runs reference discovery and reference updates for a file by sending each call to add-in
 * providers chosen from configuration. The async GetReferences hands work to a helper created per
 * call, while the synchronous GetReferences and UpdateReferences loop over enabled provider
 * configurations through the core operation manager. Each provider call goes through a retry
 * wrapper, is timed and logged, and ends as its own result entry or failure. UpdateReferences
 * passes one shrinking list of pending references from provider to provider, and UpdateSupported
 * only asks each provider whether it can update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Core.Common;
using JALVIREX.Core.Configuration.Currencies;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Internal;
using JALVIREX.Core.OperationProperties;
using JALVIREX.Core.Utils;
using JALVIREX.Logger;

namespace JALVIREX.Core.FileReferences
{
    class FileReferenceService : IFileReferenceService
    {
        /// <summary>
        /// Used only by DoGetReferences, which creates a new helper on every call.
        /// </summary>
        private readonly IGetReferencesHelperFactory _getReferencesHelperFactory;

        /// <summary>
        /// Supplies both the configuration type used to choose providers and the service contract
        /// type used to call them.
        /// </summary>
        private readonly IFileOperationProviderTypes _fileOperationProviderTypes;

        /// <summary>
        /// Builds the contract-side objects handed to add-ins: source files, and the split
        /// references built by FileReferenceIn.ContractList.
        /// </summary>
        private readonly ICoreAddInFactory _addInFactory;
             
        /// <summary>
        /// The first three dependencies throw on null. coreOpsMngr is stored as passed, and the
        /// synchronous operations and UpdateSupported call through it.
        /// </summary>
        internal FileReferenceService(IGetReferencesHelperFactory getReferencesHelperFactory
            , IFileOperationProviderTypes fileOperationProviderTypes, ICoreAddInFactory addInFactory, CoreOperationManager coreOpsMngr)
        {
            _getReferencesHelperFactory = getReferencesHelperFactory ?? throw new ArgumentNullException(nameof(getReferencesHelperFactory));
            _fileOperationProviderTypes = fileOperationProviderTypes ?? throw new ArgumentNullException(nameof (fileOperationProviderTypes));
            _addInFactory = addInFactory ?? throw new ArgumentNullException(nameof(addInFactory));
            CoreOperationsManager = coreOpsMngr;
        }

        private CoreOperationManager CoreOperationsManager { get; set; }

        /// <summary>
        /// The token goes both to StartNew and to the deep helper. If it is already cancelled, the
        /// task ends cancelled without running, and exceptions from DoGetReferences surface through
        /// the returned task.
        /// </summary>
        public Task<GetReferencesResults> GetReferences(string file,
            IDictionary<string, string> properties,
            CancellationToken token, bool goDeep = false)
        {
            // Get the references (asynchronously...)            
            return Task.Factory.StartNew(() => DoGetReferences(file, properties, token, goDeep), token);
        }

        /// <summary>
        /// Exceptions outside the per-provider handling are caught and returned in the result
        /// rather than thrown. Results collected before such an exception stay in the list.
        /// </summary>
        public GetReferencesResult GetReferences(string file, IDictionary<string, string> properties)
        {
            var getResults = new List<GetReferencesServiceResult>();

            Exception exOccurred = null;
            ProviderPropertyResult fileChangedCheckResult = null;

            var sw = new Stopwatch();
            // The stopwatch is read after this block for ElapsedExecutionTime, so the reported
            // time includes the post-condition logging in the finally below.
            using (new StopwatchStartAndStop(sw))
            {
                // The original properties must not be touched so create a clone        
                var clonedInputProps = properties == null
                    ? new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
                    : new Dictionary<string, string>(properties, StringComparer.InvariantCultureIgnoreCase);
                
                try
                {
                    // File changed check
                    var fileChangedCheckOption = CoreOperationsManager.GetProviderPropertyValue("Operation.FileEdited.Check", clonedInputProps, true);
                    // The check object is disposed at the end of the using block, and its
                    // ExecuteCheck and FileChanged are read only afterwards, once every provider
                    // has run.
                    var fileChangedCheck = new FileChangedCheck(file, fileChangedCheckOption.GetValueAsBool());
                    using ((fileChangedCheck))
                    {
                        // Create the source file
                        SourceFile sourceFile = SourceFile.Create(file, true, true);

                        // Get the file read configuration list of operation providers currently supported to process the source file.

                        // enabled cfg for supported extension, disbled cfg when not supported extension, all providers disabled cfg when
                        // an entire provider is disabled
                        IEnumerable<FileServiceConfiguration> enabledCfgs, disabledCfgs;
                        // The foreach below casts each configuration to
                        // FileReferenceServiceConfiguration. An element of another type throws
                        // InvalidCastException, which the outer catch turns into an
                        // operation-level failure.
                        CoreOperationsManager.GetFileServiceConfigurations(_fileOperationProviderTypes.FileReferenceServiceCfgType,
                            sourceFile, out enabledCfgs, out disabledCfgs);
                        
                        // Loop thru them, get references
                        foreach (FileReferenceServiceConfiguration referenceServiceCfg in enabledCfgs)
                        {
                            // The lambda runs once per enabled configuration and adds to the
                            // shared getResults list through its closure.
                            CoreOperationsManager.ExecuteProviderServiceMethod(
                                _fileOperationProviderTypes.FileReferenceServiceType, // service addin contract type
                                sourceFile, // source file
                                referenceServiceCfg.Id, // unique provider config id
                                (fileOperationProvider) =>
                                {                                                                        
                                    // Prepare file for read option
                                    var prepareForReadOption = CoreOperationsManager.GetProviderPropertyValue("Operation.PrepareFilesForRead", clonedInputProps, false);
                                    // A using statement on null disposes nothing, so when the
                                    // option is false no readonly handling wraps the call. The
                                    // option is read again for each provider.
                                    using (prepareForReadOption.GetValueAsBool() ?
                                                FileReadonlySetter.CreatePrepareFileForReadFileReadonlyRemover(file, false, false, true) : null)
                                    {               
                                        GetReferencesServiceResult getResult = null;

                                        // Times only the retryable call, including retries, not
                                        // the conversion of its result.
                                        var crSW = new Stopwatch();
                                        try
                                        {
                                            // Get the references (retry if necessary...)                      
                                            IGetReferencesResult results;
                                            using (new StopwatchStartAndStop(crSW))
                                            {
                                                results = CoreOperationsManager.RetryableServiceCall<IGetReferencesResult, JALVIREX.AddIns.Contracts.IFileReferenceService>(
                                                    _fileOperationProviderTypes.FileReferenceServiceType,  // service addin type
                                                    fileOperationProvider, // operation provider to call
                                                    clonedInputProps, // properties to evaluate
                                                    (iFileRefService) =>
                                                    {
                                                        // Logging sits in finally, so every attempt made by
                                                        // the retry wrapper is logged with its duration even
                                                        // when the provider throws.
                                                        var pairs = new Dictionary<string, object>();
                                                        pairs.Add("Filename", sourceFile.Name);
                                                        pairs.Add("Provider", referenceServiceCfg.Name);
                                                        var callSW = new Stopwatch();
                                                        try
                                                        {
                                                            callSW.Start();
                                                            // A fresh contract source file is built on each
                                                            // attempt.
                                                            ISourceFile contractSrcFile = _addInFactory.CreateSourceFile(sourceFile.Name);
                                                            return iFileRefService.GetReferences(contractSrcFile, clonedInputProps);
                                                        }
                                                        finally
                                                        {
                                                            callSW.Stop();
                                                            pairs.Add("DurationMS", callSW.ElapsedMilliseconds);
                                                            JalvirexRollingLog.Instance.LogInformation($"GetReferences using {referenceServiceCfg.Name} for {sourceFile.Name}", pairs);
                                                        }
                                                    }, "GetReferences failed."); // retry failure message                                
                                            }

                                            // We got a result back, check and convert...
                                            getResult = GetReferencesServiceResult.ProcessResultAndConvertToCore(sourceFile,
                                                referenceServiceCfg.Id, referenceServiceCfg.Name, referenceServiceCfg.FilteredExtensions.Value, results);

                                            // add global properies to return property results
                                            getResult.AddGlobalReturnPropertiesToDictionary(clonedInputProps);
                                        }
                                        catch (Exception ex)
                                        {
                                            // this can't be filtered meaning there was a failure enabled by the provider config.
                                            getResult = new GetReferencesServiceResult(referenceServiceCfg.Id, referenceServiceCfg.Name, ex, null);
                                        }

                                        // getResult is assigned on both the success and the catch
                                        // path, so ElapsedTime is always set. On failure it holds
                                        // the time up to the failing call.
                                        getResult.ElapsedTime = crSW.Elapsed;

                                        getResults.Add(getResult);                                                                                   
                                    }                                    
                                });                                         
                        }

                        // If no providers were found, see if there were any provider that exist that would support the file...
                        if (!enabledCfgs.Any())
                        {
                            // Runs only when no configuration was enabled. Each disabled
                            // configuration yields a failure result carrying
                            // SupportCfgDisabledException, so the caller sees which providers
                            // exist but are off.
                            getResults.AddRange(disabledCfgs.Select(disabledCfg => new GetReferencesServiceResult(disabledCfg.Id, disabledCfg.Name
                                , new SupportCfgDisabledException(), null)));
                        }                        
                    }

                    // Set output property if file changed was checked...
                    if (fileChangedCheck.ExecuteCheck)
                        fileChangedCheckResult = new ProviderPropertyResult(fileChangedCheckOption.Property.PropertyResult.Name, fileChangedCheck.FileChanged.ToString(), fileChangedCheckOption.Property.PropertyResult.IsGlobal);
                }
                catch (Exception ex)
                {
                    // The exception is returned, not rethrown.
                    exOccurred = ex;
                }
                finally
                {
                    // update post condition after file reference update
                    new PostFileOpConditionChecker(file, "GetReferences").LogAllErrors();
                }
            }

            // Shouldn't really ever have a failure, but if we did the operation must fail out...
            var returnResults = new GetReferencesResult(file, getResults, exOccurred);            
            // fileChangedCheckResult stays null when the check did not execute or an exception
            // came first.
            returnResults.AddResultProperty(fileChangedCheckResult);

            returnResults.ElapsedExecutionTime = sw.Elapsed;

            return returnResults;
        }

        /// <summary>
        /// Unlike the other two operations, this method has no try/catch, so configuration and
        /// provider failures propagate to the caller.
        /// </summary>
        public IEnumerable<ReferencesCfg> UpdateSupported(string file)
        {
            // Create the source file
            SourceFile sourceFile = SourceFile.Create(file, false, false);

            List<ReferencesCfg> returnOperationProviderCfgs = new List<ReferencesCfg>();

            // Get the file write configuration list of operation providers currently supported to process the source file.
            IEnumerable<FileServiceConfiguration> enabledCfgs, disabledCfgs;
            CoreOperationsManager.GetFileServiceConfigurations(_fileOperationProviderTypes.FileReferenceServiceCfgType, sourceFile, out enabledCfgs, out disabledCfgs);
            
            // Loop thru them, get references
            foreach (FileReferenceServiceConfiguration referenceServiceCfg in enabledCfgs)
            {
                CoreOperationsManager.ExecuteProviderServiceMethod(
                    _fileOperationProviderTypes.FileReferenceServiceType, // service addin contract type
                    sourceFile, // source file
                    referenceServiceCfg.Id, // unique provider config id
                    (fileOperationProvider) =>
                    {                        
                        // Passes null properties because reading SupportsUpdate depends on no
                        // per-call input.
                        bool isSupported = CoreOperationsManager.RetryableServiceCall<bool, JALVIREX.AddIns.Contracts.IFileReferenceService>(
                            _fileOperationProviderTypes.FileReferenceServiceType,  // service addin type
                            fileOperationProvider, // operation provider to call
                            null, // properties to evaluate
                            (iFileRefService) =>
                            {
                                return iFileRefService.SupportsUpdate;
                            },
                            "UpdateProviderReferenceSupport failed.");        // retry failure message                                                                              

                        // Only providers that report update support are returned, converted to
                        // ReferencesCfg.
                        if (isSupported)
                            returnOperationProviderCfgs.Add(referenceServiceCfg.Convert());
                    });
            }

            return returnOperationProviderCfgs;
        }

        public UpdateReferencesResult UpdateReferences(string file, FileReferenceIn[] references, IDictionary<string, string> properties)
        {
            var logPairs = new Dictionary<string, object>();
            logPairs.Add("Filename", file);
            // The counts log as null when the arguments are null.
            logPairs.Add("#References", references?.Length);
            logPairs.Add("#Properties", properties?.Count);

            JalvirexRollingLog.Instance.LogInformation("Begin UpdateReferences for " + file, logPairs);

            // Returns before timing, post-condition logging and the end log entry, with neither
            // results nor an exception.
            if (references == null || references.Length < 1)
            {
                return new UpdateReferencesResult(file, null, null);
            }                        

            var updateProvidersResults = new List<UpdateReferencesServiceResult>();

            Exception exOccurred = null;
            ProviderPropertyResult fileChangedCheckResult = null;                                

            var sw = new Stopwatch();
            using (new StopwatchStartAndStop(sw))
            {
                // The original properties must not be touched so create a clone        
                var clonedInputProps = properties == null
                        ? new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
                        : new Dictionary<string, string>(properties, StringComparer.InvariantCultureIgnoreCase);                
               
                try
                {
                    // Create the source file
                    SourceFile sourceFile = SourceFile.Create(file, true, true);

                    // get prepare file for write
                    var prepareForWriteOption = CoreOperationsManager.GetProviderPropertyValue("Operation.PrepareFilesForWrite", clonedInputProps, false);
                    // Read once here and reused for every provider, unlike the get path, which
                    // reads its option per provider.
                    bool prepareForWrite = prepareForWriteOption.GetValueAsBool();
                    // Without prepare-for-write, a read-only file fails the whole operation at
                    // once. The return still runs the finally below but skips the end log entry.
                    if (prepareForWrite == false)
                    {
                        // check on readonly
                        if (sourceFile.IsReadOnly == true)
                            return new UpdateReferencesResult(file, null, new Exception(string.Format(Resource.ReadOnlyFileEx, file)));
                    }

                    // File changed check
                    var fileChangedCheckOption = CoreOperationsManager.GetProviderPropertyValue("Operation.FileEdited.Check", clonedInputProps, true);
                    var fileChangedCheck = new FileChangedCheck(file, fileChangedCheckOption.GetValueAsBool());
                    using ((fileChangedCheck))
                    {                                
                        // Convert to AddInService references
                        IList<IFileReferenceIn> contractRefs = FileReferenceIn.ContractList(_addInFactory, references);

                        // Track those that need updating
                        List<IFileReferenceIn> updateRefs = new List<IFileReferenceIn>(contractRefs);                                   

                        // Get the file write configuration list of operation providers currently supported to process the source file.
                        IEnumerable<FileServiceConfiguration> enabledCfgs, disabledCfgs;
                        // The foreach below stops early once every pending reference has been
                        // handled by some provider.
                        CoreOperationsManager.GetFileServiceConfigurations(_fileOperationProviderTypes.FileReferenceServiceCfgType, sourceFile, out enabledCfgs, out disabledCfgs);

                        // Loop thru them, get references
                        foreach (FileServiceConfiguration referenceServiceCfg in enabledCfgs)
                        {                            
                            // The closure shares updateRefs, so each later provider receives only
                            // the references earlier providers left behind.
                            CoreOperationsManager.ExecuteProviderServiceMethod(
                                _fileOperationProviderTypes.FileReferenceServiceType, // service addin contract type
                                sourceFile, // source file
                                referenceServiceCfg.Id, // unique provider config id
                                (fileOperationProvider) =>
                                {
                                    // A using statement on null disposes nothing, so no readonly
                                    // handling runs when prepareForWrite is false.
                                    using (prepareForWrite ? FileReadonlySetter.CreatePrepareFileForWriteFileReadonlyRemover(file, false, false, true) : null)
                                    {                                                                           
                                        UpdateReferencesServiceResult updateResult = null;
                                        
                                        var crSW = new Stopwatch();
                                        try
                                        {
                                            IUpdateReferencesResult contractUpdateRefsResult;
                                            using (new StopwatchStartAndStop(crSW))                      
                                            {              
                                                contractUpdateRefsResult = CoreOperationsManager.RetryableServiceCall<IUpdateReferencesResult, JALVIREX.AddIns.Contracts.IFileReferenceService>(
                                                    _fileOperationProviderTypes.FileReferenceServiceType, // service addin type
                                                    fileOperationProvider, // operation provider to call
                                                    clonedInputProps, // properties to evaluate
                                                    (iFileRefService) =>
                                                    {
                                                        // Logging sits in finally, so each attempt is logged
                                                        // with its duration even when the provider throws.
                                                        var pairs = new Dictionary<string, object>();
                                                        pairs.Add("Filename", sourceFile.Name);
                                                        pairs.Add("Provider", referenceServiceCfg.Name);
                                                        var callSW = new Stopwatch();
                                                        try
                                                        {
                                                            callSW.Start();
                                                            ISourceFile contractSrcFile = _addInFactory.CreateSourceFile(sourceFile.Name);
                                                            // The live updateRefs list itself is passed, the
                                                            // same instance pruned after each provider returns.
                                                            return iFileRefService.UpdateReferences(contractSrcFile, updateRefs, clonedInputProps);
                                                        }
                                                        finally
                                                        {
                                                            callSW.Stop();
                                                            pairs.Add("DurationMS", callSW.ElapsedMilliseconds);
                                                            JalvirexRollingLog.Instance.LogInformation($"UpdateReferences using {referenceServiceCfg.Name} for {sourceFile.Name}", pairs);
                                                        }
                                                    }, "UpdateReferences failed."); // retry failure message                                
                                            }

                                            // Runs only when the retryable call returned. A failed
                                            // call skips this and the pruning and records the
                                            // exception instead.
                                            updateResult = UpdateReferencesServiceResult.Convert(sourceFile,
                                                referenceServiceCfg.Id, referenceServiceCfg.Name, contractUpdateRefsResult);

                                            // add global properies to return property results
                                            updateResult.AddGlobalReturnPropertiesToDictionary(clonedInputProps);

                                            // if reference ids were updated remvoe from updateRefs so don't updated by the next provider
                                            if (contractUpdateRefsResult.UpdatedReferences != null)
                                            {
                                                // Any non-zero status takes the reference out of the
                                                // pending list, while status 0 keeps it for the next
                                                // provider. RemoveAll matches RefId ordinally and
                                                // case-sensitively and removes every entry with that
                                                // id.
                                                foreach (var updatedContractRef in contractUpdateRefsResult.UpdatedReferences)
                                                {
                                                    // updated... or not found...
                                                    if (updatedContractRef.Status != 0)
                                                    // remove it...
                                                    updateRefs.RemoveAll(x => x.RefId == updatedContractRef.Reference.RefId);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // this can't be filtered meaning there was a failure enabled by the provider config.
                                            updateResult = new UpdateReferencesServiceResult(referenceServiceCfg.Id, referenceServiceCfg.Name, ex, null);
                                        }

                                        // updateResult is assigned on both paths, so ElapsedTime
                                        // is always set.
                                        updateResult.ElapsedTime = crSW.Elapsed;

                                        // One result per provider tried, in configuration order.
                                        updateProvidersResults.Add(updateResult);

                                    }
                                });                                

                            // if no more refs to update, finish loop...
                            if (updateRefs != null && updateRefs.Count < 1)
                                break;
                        }

                        // If no providers were found, see if there were any provider that exist that would support the file...
                        if (!enabledCfgs.Any())
                        {
                            // Runs only when no configuration was enabled. Each disabled
                            // configuration yields a failure result carrying
                            // SupportCfgDisabledException.
                            updateProvidersResults.AddRange(disabledCfgs.Select(disabledCfg => new UpdateReferencesServiceResult(disabledCfg.Id, disabledCfg.Name
                                , new SupportCfgDisabledException(), null)));
                        }
                    }

                    // Set output property if file changed was checked...
                    if (fileChangedCheck.ExecuteCheck)
                        fileChangedCheckResult = new ProviderPropertyResult(fileChangedCheckOption.Property.PropertyResult.Name, fileChangedCheck.FileChanged.ToString(), fileChangedCheckOption.Property.PropertyResult.IsGlobal);
                }
                catch (Exception ex)
                {
                    // The exception is returned in the result, and the provider results gathered
                    // before it are kept.
                    exOccurred = ex;
                }
                finally
                {
                    // write post file cndition error logs
                    new PostFileOpConditionChecker(file, "UpdateReferences").LogAllErrors();
                }
            }

            // Shouldn't really ever have a failure, but if we did the operation must fail out...
            var returnResults = new UpdateReferencesResult(file, updateProvidersResults, exOccurred);
            // fileChangedCheckResult stays null if the check did not execute or an exception came
            // first.
            returnResults.AddResultProperty(fileChangedCheckResult);
            
            returnResults.ElapsedExecutionTime = sw.Elapsed;

            // Reached only on the normal path, not after the early read-only return.
            logPairs.Add("DurationMS", sw.ElapsedMilliseconds);

            JalvirexRollingLog.Instance.LogInformation($"End UpdateReferences for {file} took {sw.ElapsedMilliseconds} ms", logPairs);

            return returnResults;
        }

        /// <summary>
        /// Has no catch, so helper failures propagate into the task returned by GetReferences. The
        /// end log in finally is written even then.
        /// </summary>
        private GetReferencesResults DoGetReferences(string file, IDictionary<string, string> properties
            , CancellationToken token, bool goDeep = false)
        {            
            var pairs = new Dictionary<string, object>();            
            pairs.Add("Filename", file);
            pairs.Add("goDeep", goDeep);

            JalvirexRollingLog.Instance.LogInformation($"Begin DoGetReferences for {file}", pairs);
            
            var stopWatch = new Stopwatch();

            try
            {
                stopWatch.Start();

                // A new helper is created per call, so no helper state carries over between
                // requests.
                var helper = _getReferencesHelperFactory.CreateGetReferencesHelper();     

                // The shallow path ignores the cancellation token, and only the deep path receives
                // it.
                var results = goDeep
                    ? helper.GetReferencesDeep(file, properties, token)  // get references DEEP!
                    : helper.GetReferences(file, properties);            // get referenecs NOT DEEP!

                return results;
            }
            finally
            {
                stopWatch.Stop();
                pairs.Add("DurationMS", stopWatch.ElapsedMilliseconds);
                JalvirexRollingLog.Instance.LogInformation($"End DoGetReferences for {file} took {stopWatch.ElapsedMilliseconds} ms", pairs);                
            }
        }
    }
}

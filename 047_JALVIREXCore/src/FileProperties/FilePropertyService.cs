/*
 * Routes file-property requests for a single file to the add-in providers that the core operation
 * manager lists as enabled for that file. GetFileProperties and UpdateFileProperties try the
 * enabled configurations in order and stop at the first provider whose processed status is not
 * NotProcessed. Results from earlier, unsuitable providers are logged and then discarded. Both
 * methods work on a case-insensitive copy of the caller's property dictionary, and each provider's
 * global return properties are written back into that copy, so later providers see them. The two
 * definition methods query every enabled provider and keep one result per provider. Except for
 * UpdateSupported, each public method catches failures into its result object and runs a
 * post-operation condition check in a finally block.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Autodesk.Common.Exceptions;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Core.Common;
using JALVIREX.Core.Configuration;
using JALVIREX.Core.Configuration.Currencies;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Internal;
using JALVIREX.Core.OperationProperties;
using JALVIREX.Core.Utils;
using JALVIREX.SDK.Common;
using JALVIREX.Logger;
using ProviderPropertyResult = JALVIREX.Core.OperationProperties.ProviderPropertyResult;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// Keeps no per-call state; every request builds its own result lists, stopwatches and property
    /// copies, and only reads the injected collaborators.
    /// </summary>
    class FilePropertyService : IFilePropertyService
    {
        /// <summary>
        /// Supplies the configuration type used to look up provider configurations and the service
        /// type used to call them; every method passes both to CoreOperationsManager.
        /// </summary>
        private readonly IFileOperationProviderTypes _providerTypes;
        /// <summary>
        /// Builds the add-in-side source file and property contract objects that providers receive
        /// in place of core types.
        /// </summary>
        private readonly ICoreAddInFactory _addInFactory;

        /// <summary>
        /// Only providerTypes and addInFactory are null-checked; a null coreOpsMngr is accepted
        /// here and fails only when a method first uses CoreOperationsManager.
        /// </summary>
        internal FilePropertyService(IFileOperationProviderTypes providerTypes, ICoreAddInFactory addInFactory,
                                   CoreOperationManager coreOpsMngr)
        {
            if (providerTypes == null)
                throw new ArgumentNullException("providerTypes");

            if (addInFactory == null)
                throw new ArgumentNullException("addInFactory");

            _providerTypes = providerTypes;
            _addInFactory = addInFactory;
            CoreOperationsManager = coreOpsMngr;
        }

        /// <summary>
        /// Set only by the constructor and used by every method for configuration lookup, provider
        /// execution and property values.
        /// </summary>
        private CoreOperationManager CoreOperationsManager { get; set; }

        /// <summary>
        /// Example: enabled configurations A, B and C, where A returns NotProcessed and B returns a
        /// processed status. A's result is logged and cleared, B's result is kept, and C is never
        /// called. If every provider returns NotProcessed or throws, the list ends up empty and the
        /// result carries NoAvailableProviderException.
        /// </summary>
        public GetFilePropertiesResult GetFileProperties(string file, IDictionary<string, string> providerProperties)
        {
            // Holds the results of the provider currently being tried; the list is cleared after
            // each unsuitable provider, so only the provider that ended the loop is reported.
            var getResults = new List<GetFilePropertiesServiceResult>();
            // Set only by the outer catch; a failure inside one provider is stored on that
            // provider's result instead.
            Exception executionException = null;
            // Stays null unless the file-edited check ran and its property was resolved; it is
            // still passed to AddResultProperty in that case.
            ProviderPropertyResult fileChangedPropResult = null;
            // The using below also encloses the finally block, so ElapsedExecutionTime includes
            // the post-operation condition check.
            var exeWatch = new Stopwatch();

            using (new StopwatchStartAndStop(exeWatch))
            {
                //clone so it will not be changed by the provider
                Dictionary<string, string> clonedInputProps = providerProperties == null
                       ? new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
                       : new Dictionary<string, string>(providerProperties, StringComparer.InvariantCultureIgnoreCase);

                // A failure in property lookup, source file creation, configuration lookup, the
                // cast or the file-edited check lands in executionException and ends the whole
                // operation.
                try
                {
                    //if file changed property has been RequireSourceAsset then execute the check
                    ProviderPropertyValue fileChangedPropertyValue = CoreOperationsManager.GetProviderPropertyValue("Operation.FileEdited.Check", clonedInputProps, true);
                    // FileChanged is read only after the using block below has disposed this
                    // checker.
                    var fileChangedChecker = new FileChangedCheck(file, fileChangedPropertyValue.GetValueAsBool());
                    using (fileChangedChecker)
                    {
                        //execute get doc prop with each provider 
                        var sourceFile = SourceFile.Create(file, true, true);

                        IEnumerable<FileServiceConfiguration> enabledCfgs, supportedCfgs;
                        // Only the enabled configurations are used here; supportedCfgs is ignored
                        // by this method.
                        CoreOperationsManager.GetFileServiceConfigurations(_providerTypes.FilePropertyServiceCfgType, sourceFile, out enabledCfgs, out supportedCfgs);

                        // Shared with the provider callback by closure and set only when a
                        // provider call succeeds. A provider that throws leaves it at
                        // NotProcessed, so the loop moves on to the next configuration.
                        var processedStatus = ProcessedStatus.NotProcessed;
                        foreach (FileServiceConfiguration propertyServiceCfg in enabledCfgs)
                        {
                            // A configuration of any other type throws InvalidCastException here,
                            // outside the per-provider catch, so the whole operation fails.
                            var cfg = (FilePropertyServiceConfiguration)propertyServiceCfg;
                            // ExecuteProviderServiceMethod hands the callback the provider for
                            // cfg.Id; results are collected only through the closure over
                            // getResults and processedStatus.
                            CoreOperationsManager.ExecuteProviderServiceMethod(_providerTypes.FilePropertyServiceType, sourceFile, cfg.Id, fileOperationProvider =>
                            {
                                // The read-only remover is created only when
                                // Operation.PrepareFilesForRead is true. Otherwise the using
                                // receives null, which C# allows and skips at dispose time.
                                using (CoreOperationsManager.GetProviderPropertyValue("Operation.PrepareFilesForRead", clonedInputProps, false).GetValueAsBool()
                                        ? FileReadonlySetter.CreatePrepareFileForReadFileReadonlyRemover(file, false, false, true)
                                        : null) // prepare for read
                                        {
                                            GetFilePropertiesServiceResult serviceResult = null;
                                            // Times only the provider call; conversion of the
                                            // result is excluded from ElapsedTime.
                                            var watch = new Stopwatch();
                                            try
                                            {
                                                IGetFilePropertiesResult contractRes;
                                                using (new StopwatchStartAndStop(watch))
                                                {
                                                    // The same cloned dictionary goes to the manager and
                                                    // to the provider, and the add-in source file is
                                                    // rebuilt from the file name on every invocation of
                                                    // the lambda.
                                                    contractRes = CoreOperationsManager.RetryableServiceCall<IGetFilePropertiesResult, JALVIREX.AddIns.Contracts.IFilePropertyService>(_providerTypes.FilePropertyServiceType, fileOperationProvider,
                                                                                                                              clonedInputProps, iFilePropService =>
                                                                                                                              {
                                                                                                                                  var sourceFilee = _addInFactory.CreateSourceFile(sourceFile.Name);
                                                                                                                                  return iFilePropService.GetFileProperties(sourceFilee, clonedInputProps);
                                                                                                                              },
                                                                                                                              "GetFileProperties failed.");
                                                }

                                                // The status is recorded before conversion, so if
                                                // conversion throws, the loop still breaks, with an
                                                // error result for this provider.
                                                processedStatus = contractRes.ProcessedStatus;
                                                serviceResult = GetFilePropertiesServiceResult.ProcessResultAndConvertToCore(cfg.Id, cfg.Name, contractRes);
                                                // Global properties returned even by a NotProcessed
                                                // provider stay in clonedInputProps and reach the
                                                // next provider tried.
                                                serviceResult.AddGlobalReturnPropertiesToDictionary(clonedInputProps);
                                            }
                                            catch (Exception ex)
                                            {
                                                // Per-provider failures are captured with the
                                                // configuration id and name instead of propagating;
                                                // the processed status is left unchanged.
                                                serviceResult = new GetFilePropertiesServiceResult(cfg.Id, cfg.Name, ex, null);
                                            }

                                            serviceResult.ElapsedTime = watch.Elapsed;
                                            getResults.Add(serviceResult);
                                        }
                            });

                            // Any status other than NotProcessed, including a failure status a
                            // provider reports itself, stops the search at this provider.
                            if (processedStatus != ProcessedStatus.NotProcessed)
                                break;

                            JalvirexRollingLog.Instance.LogInformation(
                                String.Format("Provider {0} is not suitable ",
                                              propertyServiceCfg.ParentFileOperationProviderCfg.DisplayName));
                            // Only the first collected result's exception is logged before the
                            // list is cleared.
                            if (getResults.Any() && getResults.First().Exception != null)
                            {
                                JalvirexRollingLog.Instance.LogInformation(
                                    String.Format("Operation return exception: \n {0}", getResults.First().Exception));
                            }
                            getResults.Clear();

                        }
                    }

                    // Runs after the checker is disposed. When the check was not requested,
                    // fileChangedPropResult stays null.
                    if (fileChangedChecker.ExecuteCheck)
                    {
                        // Throws if the resolved property value has no Property; the outer catch
                        // turns that into executionException.
                        var prOut = ExceptionUtils.GetNonNullOrThrow(fileChangedPropertyValue.Property, "Property", "GetFileProperties").PropertyResult;
                        fileChangedPropResult = new ProviderPropertyResult(prOut.Name, fileChangedChecker.FileChanged.ToString(), prOut.IsGlobal);
                    }
                }
                catch (Exception e)
                {
                    executionException = e;
                }
                finally
                {
                    // Runs on both success and failure; it only logs and does not change the
                    // returned result.
                    new PostFileOpConditionChecker(file, "GetFileProperties").LogAllErrors();
                }
            }

            GetFilePropertiesResult uiResult;
            // An empty result list with no exception means no provider accepted the file,
            // including the case where there were no enabled configurations.
            if (executionException == null && !getResults.Any())
            {
                // neither Exception nor providers results,probably there are no suitable providers,
                var noProviderException = new NoAvailableProviderException();
                uiResult = new GetFilePropertiesResult(file, getResults, noProviderException);
            }
            else
            {
                uiResult = new GetFilePropertiesResult(file, getResults, executionException);
            }
            // May receive null when the file-edited check did not run or an exception occurred
            // before it.
            uiResult.AddResultProperty(fileChangedPropResult);
            uiResult.ElapsedExecutionTime = exeWatch.Elapsed;
            return uiResult;
        }

        /// <summary>
        /// Unlike the other methods, this one has no try/catch, so any exception from lookup, the
        /// cast or a provider propagates to the caller. Each enabled provider is asked, with null
        /// properties, whether it supports updating, and every provider that answers true is added.
        /// There is no stop at the first match.
        /// </summary>
        public IEnumerable<FilePropertiesCfg> UpdateSupported(string file)
        {
            var sourceFile = SourceFile.Create(file, false, false);

            var returnOperationProviderCfgs = new List<FilePropertiesCfg>();
            IEnumerable<FileServiceConfiguration> enabledCfgs, supportedCfgs;
            CoreOperationsManager.GetFileServiceConfigurations(_providerTypes.FilePropertyServiceCfgType, sourceFile, out enabledCfgs, out supportedCfgs);

            foreach (FileServiceConfiguration propertyServiceCfg in enabledCfgs)
            {
                var cfg = (FilePropertyServiceConfiguration)propertyServiceCfg;
                // The configuration is converted with the manager's GetCustomConfiguration only
                // when the SupportsUpdate call returns true.
                CoreOperationsManager.ExecuteProviderServiceMethod(_providerTypes.FilePropertyServiceType, sourceFile, cfg.Id, fileOperationProvider => { if (CoreOperationsManager.RetryableServiceCall<bool, JALVIREX.AddIns.Contracts.IFilePropertyService>(_providerTypes.FilePropertyServiceType, fileOperationProvider, null, iFilePropService => iFilePropService.SupportsUpdate,
                    "UpdateProviderPropertySupport failed.")) returnOperationProviderCfgs.Add(cfg.Convert(CoreOperationsManager.GetCustomConfiguration)); });

            }

            return returnOperationProviderCfgs;

        }

        /// <summary>
        /// Null or empty fileProperties returns at once with no provider results, no timing, no
        /// post-operation check and no file-edited property.
        /// </summary>
        public UpdateFilePropertiesResult UpdateFileProperties(string file, FilePropertyIn[] fileProperties, IDictionary<string, string> properties)
        {
            if (fileProperties == null || fileProperties.Length < 1)
            {
                return new UpdateFilePropertiesResult(file, null, null);
            }

            // Cleared after each unsuitable provider, as in GetFileProperties, so at most the
            // deciding provider's result is reported.
            var updateProvidersResults = new List<UpdateFilePropertiesServiceResult>();
            Exception executionException = null;
            ProviderPropertyResult fileChangedPropResult = null;
            var exeWatch = new Stopwatch();
            using (new StopwatchStartAndStop(exeWatch))
            {
                //clone so it will not be changed by providers
                Dictionary<string, string> clonedInputProps = properties == null
                       ? new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
                       : new Dictionary<string, string>(properties, StringComparer.InvariantCultureIgnoreCase);

                try
                {
                    // This call sits inside the try, so a failure to create the source file
                    // becomes executionException.
                    var sourceFile = SourceFile.Create(file, true, true);

                    //check if prepare for write has been required
                    var prepareFileForWriteValue = CoreOperationsManager.GetProviderPropertyValue("Operation.PrepareFilesForWrite", clonedInputProps, false);
                    bool isPrepareFileForWrite = prepareFileForWriteValue.GetValueAsBool();
                    // A read-only file is refused unless Operation.PrepareFilesForWrite is true.
                    // The early return still runs the finally block's condition check, but
                    // ElapsedExecutionTime and the file-edited property are left unset.
                    if (!isPrepareFileForWrite && sourceFile.IsReadOnly)
                    {
                        return new UpdateFilePropertiesResult(file, null, new Exception(string.Format(Resource.ReadOnlyFileEx, file)));
                    }
                    //if file changed property has been RequireSourceAsset then execute the check
                    ProviderPropertyValue fileChangedPropertyValue = CoreOperationsManager.GetProviderPropertyValue("Operation.FileEdited.Check", clonedInputProps, true);
                    // FileChanged is read only after the using block below has disposed the
                    // checker.
                    var fileChangedChecker = new FileChangedCheck(file, fileChangedPropertyValue.GetValueAsBool());
                    using (fileChangedChecker)
                    {
                        //execute get doc prop with each provider 
                        var updateProps = FilePropertyIn.ContractList(fileProperties, _addInFactory);

                        IEnumerable<FileServiceConfiguration> enabledCfgs, supportedCfgs;
                        // Only enabled configurations are tried; supportedCfgs is unused here.
                        CoreOperationsManager.GetFileServiceConfigurations(_providerTypes.FilePropertyServiceCfgType, sourceFile, out enabledCfgs, out supportedCfgs);

                        // Set only on a successful provider call, so a throwing provider keeps the
                        // loop going.
                        var processedStatus = ProcessedStatus.NotProcessed;
                        foreach (FileServiceConfiguration propertyServiceCfg in enabledCfgs)
                        {
                            // Uses the base configuration's Id and Name directly, so no cast is
                            // needed here, unlike in GetFileProperties.
                            CoreOperationsManager.ExecuteProviderServiceMethod(_providerTypes.FilePropertyServiceType, sourceFile, propertyServiceCfg.Id, fileOperationProvider =>
                                {
                                    // The write-preparation remover is created only when
                                    // isPrepareFileForWrite is true; a null using resource is
                                    // skipped at dispose.
                                    using (isPrepareFileForWrite ? FileReadonlySetter.CreatePrepareFileForWriteFileReadonlyRemover(file, false, false, true) : null) // prepare for write
                                    {
                                        UpdateFilePropertiesServiceResult serviceResult = null;
                                        var watch = new Stopwatch();
                                        try
                                        {
                                            IUpdateFilePropertiesResult result;
                                            using (new StopwatchStartAndStop(watch))
                                            {
                                                // The copy is made once per provider, outside the
                                                // lambda, so every invocation of the lambda within
                                                // that RetryableServiceCall receives the same array.
                                                var updatePropsIn = updateProps.ToArray(); // clone array
                                                result = CoreOperationsManager.RetryableServiceCall<IUpdateFilePropertiesResult, JALVIREX.AddIns.Contracts.IFilePropertyService>(_providerTypes.FilePropertyServiceType,
                                                                                                                        fileOperationProvider, clonedInputProps, iFilePropService =>
                                                                                                                        {
                                                                                                                            // The add-in source file is rebuilt from the name on
                                                                                                                            // each invocation of the lambda.
                                                                                                                            var sf = _addInFactory.CreateSourceFile(sourceFile.Name);
                                                                                                                            return iFilePropService.UpdateFileProperties(sf, updatePropsIn, clonedInputProps);
                                                                                                                        },
                                                                                                                        "UpdateFileProperties failed.");
                                            }
                                            // Recorded before conversion, so a conversion failure
                                            // still ends the search at this provider.
                                            processedStatus = result.ProcessedStatus;
                                            serviceResult = UpdateFilePropertiesServiceResult.Convert(propertyServiceCfg.Id, propertyServiceCfg.Name, result);
                                            // Global return properties are merged into the shared
                                            // copy and stay there for any later provider.
                                            serviceResult.AddGlobalReturnPropertiesToDictionary(clonedInputProps);
                                        }
                                        catch (Exception ex)
                                        {                                            
                                            // Per-provider failures become an error result for
                                            // that configuration and do not change
                                            // processedStatus.
                                            serviceResult = new UpdateFilePropertiesServiceResult(propertyServiceCfg.Id, propertyServiceCfg.Name, ex, null);
                                        }

                                        serviceResult.ElapsedTime = watch.Elapsed;
                                        updateProvidersResults.Add(serviceResult);
                                    }
                                });
                            // Any status other than NotProcessed ends the search at this provider.
                            if (processedStatus != ProcessedStatus.NotProcessed)
                                break;

                            JalvirexRollingLog.Instance.LogInformation(
                                String.Format("Provider {0} is not suitable ",
                                              propertyServiceCfg.ParentFileOperationProviderCfg.DisplayName));
                            // Only the first collected result's exception is logged before the
                            // list is cleared for the next provider.
                            if (updateProvidersResults.Any() && updateProvidersResults.First().Exception != null)
                            {
                                JalvirexRollingLog.Instance.LogInformation(
                                    String.Format("Operation return exception: \n {0}", updateProvidersResults.First().Exception));
                            }
                            updateProvidersResults.Clear();

                        }
                    }

                    if (fileChangedChecker.ExecuteCheck)
                    {
                        // Throws if the resolved value has no Property; the outer catch turns that
                        // into executionException.
                        var prOut = ExceptionUtils.GetNonNullOrThrow(fileChangedPropertyValue.Property, "Property", "UpdateFileProperties").PropertyResult;
                        fileChangedPropResult = new ProviderPropertyResult(prOut.Name, fileChangedChecker.FileChanged.ToString(), prOut.IsGlobal);
                    }
                }
                catch (Exception e)
                {
                    executionException = e;
                }                
                finally
                {
                    // Runs after every outcome, including the read-only early return inside the
                    // try.
                    new PostFileOpConditionChecker(file, "UpdateFileProperties").LogAllErrors();
                }
                
            }

            UpdateFilePropertiesResult uiResult;

            // Without an exception, an empty list means no provider processed the update, and
            // NoAvailableProviderException is reported.
            if (executionException == null && !updateProvidersResults.Any())
            {
                // neither Exception nor providers results,probably there are no suitable providers,
                var noProviderException = new NoAvailableProviderException();
                uiResult = new UpdateFilePropertiesResult(file, updateProvidersResults, noProviderException);
            }
            else
            {
                uiResult = new UpdateFilePropertiesResult(file, updateProvidersResults, executionException);
            }
            uiResult.AddResultProperty(fileChangedPropResult);
            uiResult.ElapsedExecutionTime = exeWatch.Elapsed;
            return uiResult;
        }

        /// <summary>
        /// Every enabled provider is queried, with no early stop and no timing, giving one result
        /// per configuration.
        /// </summary>
        public FilePropertyDefinitionResult GetFilePropertyDefinition(string file, string propId, string propSetId, DataTypeEnum dataType)
        {
            var returnDefResults = new List<FilePropertyDefinitionServiceResult>();

            Exception executionException = null;
            try
            {
                //execute get file prop definition with each provider 
                var sourceFile = SourceFile.Create(file, true, true);

                IEnumerable<FileServiceConfiguration> enabledCfgs, supportedCfgs;
                CoreOperationsManager.GetFileServiceConfigurations(_providerTypes.FilePropertyServiceCfgType, sourceFile, out enabledCfgs, out supportedCfgs);

                // Cast throws InvalidCastException for a non-FilePropertyServiceConfiguration;
                // that happens outside the per-provider try, so it ends in executionException.
                foreach (var propertyServiceCfg in enabledCfgs.Cast<FilePropertyServiceConfiguration>())
                {
                    FilePropertyDefinitionServiceResult propServiceResult = null;

                    //resolve the provider
                    try
                    {

                        IFilePropertyDefinitionResult contractRes = null;                     
                        // contractRes is assigned only inside the callback; if the callback never
                        // runs, it stays null.
                        CoreOperationsManager.ExecuteProviderServiceMethod(_providerTypes.FilePropertyServiceType, sourceFile, propertyServiceCfg.Id, fileOperationProvider => contractRes = CoreOperationsManager.RetryableServiceCall<IFilePropertyDefinitionResult, JALVIREX.AddIns.Contracts.IFilePropertyService>(_providerTypes.FilePropertyServiceType, fileOperationProvider,null,iFilePropService => iFilePropService.GetFilePropertyDefinition(propId, propSetId, dataType), "GetFilePropertyDefinition failed."));


                        // A null contract result throws here and is caught just below, so that
                        // provider gets an error result.
                        Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(contractRes, "contractRes", "GetFilePropertyDefinition");

                        IFileProperty contractPropDefRes = contractRes.FilePropertyDefinition;

                        // The provider's own reported exception is carried alongside the converted
                        // definition.
                        propServiceResult = new FilePropertyDefinitionServiceResult(propertyServiceCfg.Id, propertyServiceCfg.Name,
                                                                                          FileProperty.Convert(contractPropDefRes), contractRes.Exception, null);
                    }
                    catch (Exception ex)
                    {
                        // The failure is kept for this provider only, and the loop continues with
                        // the next configuration.
                        propServiceResult = new FilePropertyDefinitionServiceResult(propertyServiceCfg.Id, propertyServiceCfg.Name, null, ex, null);
                    }

                    returnDefResults.Add(propServiceResult);
                }

                // Example: zero enabled and two supported configurations yields two results, each
                // carrying SupportCfgDisabledException.
                if (!enabledCfgs.Any())
                {
                    returnDefResults.AddRange(supportedCfgs.Select(disabledCfg => new FilePropertyDefinitionServiceResult(disabledCfg.Id, disabledCfg.Name, null, new SupportCfgDisabledException(), null)));
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the per-provider try, such as source file creation,
                // configuration lookup or the cast.
                executionException = e;
            }
            finally
            {
                new PostFileOpConditionChecker(file, "GetFilePropertyDefinition").LogAllErrors();
            }

            // Results collected before an outer failure are still returned, together with that
            // exception.
            return new FilePropertyDefinitionResult(returnDefResults, executionException);
        }

        /// <summary>
        /// Mirrors GetFilePropertyDefinition, but each enabled provider is asked to create a custom
        /// definition from displayName and dataType.
        /// </summary>
        public FilePropertyDefinitionResult CreateCustomPropertyDefinition(string file, string displayName, DataTypeEnum dataType)
        {
            var returnDefResults = new List<FilePropertyDefinitionServiceResult>();

            Exception executionException = null;
            try
            {
                //execute get file prop definition with each provider 
                var sourceFile = SourceFile.Create(file, true, true);
                IEnumerable<FileServiceConfiguration> enabledCfgs, supportedCfgs;
                CoreOperationsManager.GetFileServiceConfigurations(_providerTypes.FilePropertyServiceCfgType, sourceFile, out enabledCfgs, out supportedCfgs);

                // Every enabled provider is asked in turn, so more than one may create a
                // definition.
                foreach (var propertyServiceCfg in enabledCfgs.Cast<FilePropertyServiceConfiguration>())
                {
                    FilePropertyDefinitionServiceResult propServiceResult = null;

                    //resolve the provider
                    try
                    {

                        IFilePropertyDefinitionResult contractRes = null;
                        
                        // contractRes stays null if the callback is not run, which the next check
                        // turns into an error result.
                        CoreOperationsManager.ExecuteProviderServiceMethod(_providerTypes.FilePropertyServiceType, sourceFile, propertyServiceCfg.Id, fileOperationProvider => contractRes = CoreOperationsManager.RetryableServiceCall<IFilePropertyDefinitionResult, JALVIREX.AddIns.Contracts.IFilePropertyService>(_providerTypes.FilePropertyServiceType, fileOperationProvider, null,iFilePropService => iFilePropService.CreateCustomPropertyDefinition(displayName, dataType), "CreateCustomPropertyDefinition failed."));

                        // A null contract result throws and becomes this provider's error result
                        // in the catch below.
                        Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(contractRes, "contractRes", "CreateCustomPropertyDefinition");

                        IFileProperty contractPropDefRes = contractRes.FilePropertyDefinition;

                        propServiceResult = new FilePropertyDefinitionServiceResult(propertyServiceCfg.Id, propertyServiceCfg.Name,
                                                                                          FileProperty.Convert(contractPropDefRes), contractRes.Exception, null);
                    }
                    catch (Exception ex)
                    {
                        // The failure is kept for this provider only, and later providers are
                        // still tried.
                        propServiceResult = new FilePropertyDefinitionServiceResult(propertyServiceCfg.Id, propertyServiceCfg.Name, null, ex, null);
                    }

                    returnDefResults.Add(propServiceResult);
                }

                // With no enabled configurations, each supported configuration is reported with
                // SupportCfgDisabledException.
                if (!enabledCfgs.Any())
                {
                    returnDefResults.AddRange(supportedCfgs.Select(disabledCfg => new FilePropertyDefinitionServiceResult(disabledCfg.Id, disabledCfg.Name, null, new SupportCfgDisabledException(), null)));
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the per-provider try, such as source file creation,
                // configuration lookup or the cast.
                executionException = e;
            }
            finally
            {
                new PostFileOpConditionChecker(file, "CreateCustomPropertyDefinition").LogAllErrors();
            }

            // Partial per-provider results are returned alongside any outer exception.
            return new FilePropertyDefinitionResult(returnDefResults, executionException);
        }
    }
}

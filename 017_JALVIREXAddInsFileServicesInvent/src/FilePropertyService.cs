/*
 * Reads and writes Inventor file properties for a provider, matching each raw property to a
 * definition from the property configuration. GetFileProperties and UpdateFileProperties both skip
 * a DWG file that the file reference manager does not report as Inventor DWG. For an Inventor DWG
 * they first run a block-filtered pass through filePropertyManager. They then open the file
 * through the shared propMgr and work set by set. Each call that can open propMgr closes it in a
 * finally block, so the manager holds at most one file per call. Per-property failures go into the
 * result list, while an open failure or a caught exception marks the whole result
 * ProcessedWithErrors.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.Common.Utils;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.ManagedUtils.PropertyUtil;
using DBXEngineWrapper;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using FRMWrapperUtils.Contracts;
using FBPWrapper.Contracts;
using System.Reflection;
using JALVIREX.Common.Contracts;
using FileState = JALVIREX.AddIns.Contracts.FileState;
using IUpdatedFileProperty = JALVIREX.AddIns.Contracts.IUpdatedFileProperty;
using IBlockFilter = DBXEngineWrapper.IBlockFilter;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    public class FilePropertyService : IFilePropertyService
    {
        /// <summary>
        /// Static, so it is shared by every instance and every caller of
        /// AddDependentDirectoryToEnvironmentPath; once true, later calls return at once unless
        /// forceSet is passed.
        /// </summary>
        private static bool m_isEnvironmentPathSet;
        private readonly IBlockPropertyUtils blockPropertyUtils;
        private readonly IFileOperationProviderTypesFactory fileOperationProviderTypesFactory;
        private readonly IFilePropertyUtility filePropertyUtility;
        private readonly IBlockFilterCfgMgr blockFilterCfgMgr;
        private readonly IFrmWrapperUtilsFactory frmWrapperUtilsFactory;
        private readonly IPropertyMgr propMgr;
        private readonly IFilePropertyManager filePropertyManager;

        /// <summary>
        /// Every dependency is required and a null one throws ArgumentNullException. The single
        /// propMgr kept here is reused by every Get and Update call, which is why each call closes
        /// it when done.
        /// </summary>
        public FilePropertyService(IBlockPropertyUtils blockPropertyUtils, IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            IFilePropertyUtility filePropertyUtility, IBlockFilterCfgMgr blockFilterCfgMgr, IFrmWrapperUtilsFactory frmWrapperUtilsFactory, IPropertyMgr propMgr, IFilePropertyManager filePropertyManager)
        {
            this.blockPropertyUtils = blockPropertyUtils ?? throw new ArgumentNullException(nameof(blockPropertyUtils));
            this.fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
            this.filePropertyUtility = filePropertyUtility ?? throw new ArgumentNullException(nameof(filePropertyUtility));
            this.blockFilterCfgMgr = blockFilterCfgMgr ?? throw new ArgumentNullException(nameof(blockFilterCfgMgr));
            this.frmWrapperUtilsFactory = frmWrapperUtilsFactory ?? throw new ArgumentNullException(nameof(frmWrapperUtilsFactory));
            this.propMgr = propMgr ?? throw new ArgumentNullException(nameof(propMgr));
            this.filePropertyManager = filePropertyManager ?? throw new ArgumentNullException(nameof(filePropertyManager));
        }

        /// <summary>
        /// Returns null on success; otherwise it returns, without throwing, an Exception built from
        /// a resource message for the failure kind. A result with no case below keeps the empty
        /// template, so its message is empty.
        /// </summary>
        private Exception OpenFile(IPropertyMgr propMgr, string fileName, bool bReadWrite)
        {
            OpenFileResult openResult = propMgr.OpenFile(fileName, bReadWrite);
            if (openResult != OpenFileResult.Success)
            {
                string errorMsg = string.Empty;
                switch (openResult)
                {
                    case OpenFileResult.InventorOldVersionFormat:
                        errorMsg = Resource.OpenFileMsg_OldFormat;
                        break;
                    case OpenFileResult.AccessViolation:
                        errorMsg = Resource.OpenFileMsg_AccessViolation;
                        break;
                    case OpenFileResult.AccessDenied:
                        errorMsg = Resource.OpenFileMsg_AccessDenied;
                        break;
                    case OpenFileResult.InvalidFile:
                        errorMsg = Resource.OpenFileMsg_InvalidFile;
                        break;
                }

                // Formats the chosen resource text with fileName as argument 0, so the caller can
                // report which file failed.
                return new Exception(string.Format(errorMsg, fileName));
            }

            return null;
        }

        /// <summary>
        /// propertyCfg is checked before the try, so a null config throws to the caller, while
        /// every later failure is caught and returned in the result. Both the DWG block pass and
        /// the propMgr pass append to the same fileProps list.
        /// </summary>
        public IGetFilePropertiesResult GetFileProperties(ISourceFile file, IFilePropertyCfgMgr propertyCfg, string providerId)
        {
            IFileProperty blockProp = null;

            if (propertyCfg == null)
            {
                throw new ArgumentNullException(nameof(propertyCfg));
            }

            var fileProps = new List<IFileProperty>();
            Exception processException = null;

            try
            {
                string inventorFile = file.FileName;
                bool bIsDwg = IsInventorDWG(inventorFile);
                // A DWG that is not an Inventor DWG returns NotProcessed with an empty array.
                // Because the return is inside the try, the finally still calls propMgr.Close even
                // though nothing was opened.
                if (InventorUtils.IsDwg(file.FileName) && !bIsDwg)
                {
                    // process only Inventor Dwg, exclude AutoCAD Dwg
                    return fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(
                        Array.Empty<IFileProperty>(), null, ProcessedStatus.NotProcessed, null);
                }

                if (bIsDwg)
                {
                    // The mask keeps every property set flag except UserDefined for the
                    // block-filtered read.
                    var inventorSetMask = FilePropertiesSet.All & (~FilePropertiesSet.UserDefined);

                    IBlockFilter[] blockFilters = blockPropertyUtils.GetBlockFilters(blockFilterCfgMgr);

                    var iProps = filePropertyManager.GetFileProperties(file.FileName, blockFilters, inventorSetMask);

                    foreach (var prop in iProps)
                    {
                        // Inventor set ids are converted to the configuration's form before the
                        // definition lookup, and the same conversion is used in
                        // GetPropertiesByProperSetId.
                        var propSetId = InventorUtils.InventorSetIdToPropSetId(prop.PropertySetId);
                        var propId = prop.PropertyId;
                        var type = prop.DataType;
                        var value = prop.PropertyValue;

                        // verify whether the property name of the custom property already in cel_prop.xml
                        var definitionResult = propertyCfg.GetFilePropertyDefinition(propId, propSetId, type, providerId);
                        var celProp = definitionResult.FilePropertyDefinition;
                        if (definitionResult.Success)
                        {
                            // When the block filter configuration yields a block property
                            // definition, it replaces the configured one, but the value still
                            // comes from the property that was read.
                            if (blockPropertyUtils.TryGetBlockPropertyDef(celProp, blockFilterCfgMgr, providerId, out blockProp))
                            {
                                celProp = blockProp;
                            }
                            celProp.Value = value;
                            fileProps.Add(celProp);
                        }
                        else
                        {
                            // A failed lookup is handed to filePropertyUtility and not added; if
                            // that call throws, the outer catch records it and reading stops.
                            filePropertyUtility.HandleFilePropertyDefinitionResultException(definitionResult.Exception,
                                celProp);
                        }
                    }
                }

                // Opened read-only. Non-DWG files and Inventor DWG files both reach this step, so
                // a DWG can contribute properties from both passes.
                processException = OpenFile(propMgr, inventorFile, false);
                if (processException == null)
                {
                    //input properties that have an unknown propsetid or that are property sets with no properties or supported properties.
                    string[] invPropSetIds = propMgr.GetPropertySetIds();
                    // Starts from every configured set id and removes each set that the file
                    // reports, so the rest are sets the file did not list, which are still queried
                    // below. For example, if config knows A, B and C and the file reports A, then
                    // A is read in the first loop and B and C in the second. The fixed id is
                    // removed up front, so it is queried only when the file itself reports it.
                    var omittedPropSets = new List<string>(propertyCfg.KnownPropertySetConfigurations.Keys);
                    omittedPropSets.Remove("{B725F130-47EF-101A-A5F1-02608C9EEBAC}");
                    // With a null list the first loop is skipped, so only the configured sets are
                    // queried, through the omitted-set loop.
                    if (invPropSetIds != null)
                    {
                        foreach (var invPropSetId in invPropSetIds)
                        {
                            omittedPropSets.Remove(InventorUtils.InventorSetIdToPropSetId(invPropSetId));
                            GetPropertiesByProperSetId(propMgr, invPropSetId, fileProps, propertyCfg, providerId);
                        }
                    }

                    foreach (var omittedPropSet in omittedPropSets)
                    {
                        GetPropertiesByProperSetId(propMgr, InventorUtils.PropSetIdToInventorSetId(omittedPropSet), fileProps, propertyCfg,
                            providerId);
                    }
                }
            }
            catch (Exception ex)
            {
                processException = ex;
            }
            finally
            {
                // Runs on every path, including a failed OpenFile and the early NotProcessed
                // return.
                propMgr.Close();
            }

            return fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(fileProps, null,
                processException == null ? ProcessedStatus.Processed : ProcessedStatus.ProcessedWithErrors, processException);
        }

        /// <summary>
        /// Creates a file reference manager for each check and disposes it through using, so it is
        /// not kept between calls.
        /// </summary>
        private bool IsInventorDWG(string fullFileName)
        {
            using (IFileReferenceMgr frm = frmWrapperUtilsFactory.CreateFileReferenceManager())
            {
                return frm.IsInventorDWG(fullFileName);
            }
        }

        /// <summary>
        /// Appends to fileProps, which the caller owns, and reads from whichever file propMgr
        /// currently has open, so the file must already be open. A null property list adds nothing.
        /// </summary>
        private void GetPropertiesByProperSetId(IPropertyMgr propMgr, string invPropSetId, List<IFileProperty> fileProps, IFilePropertyCfgMgr propertyCfg, string providerId)
        {
            var propSetId = InventorUtils.InventorSetIdToPropSetId(invPropSetId);
            IEnumerable<IFilePropertyData> properties = propMgr.GetFilePropertiesFromPropertySet(invPropSetId);

            if (properties == null)
            {
                return;
            }

            // Properties in these two sets are looked up by PropertyId and all others by
            // PropertyName, so the configuration must key each set the same way.
            var isDsgnTrackProps = invPropSetId == "{3D38DE39-0588-4C14-BB37-18F4D5DD31C7}" ||
                                   invPropSetId == "{8CF58000-DA66-4AE6-8FF0-7B58406FB049}";
            foreach (var prop in properties)
            {
                var propertyId = isDsgnTrackProps ? prop.PropertyId : prop.PropertyName;

                var type = prop.DataType;
                var value = prop.PropertyValue;

                // verify whether the property name of the custom property already in cel_prop.xml
                var definitionResult = propertyCfg.GetFilePropertyDefinition(propertyId, propSetId, type, providerId);
                if (definitionResult.Success)
                {
                    // The definition object returned by the config gets the read value and is
                    // appended as it is.
                    var celProp = definitionResult.FilePropertyDefinition;
                    celProp.Value = value;
                    fileProps.Add(celProp);
                }
                else
                {
                    var celProp = definitionResult.FilePropertyDefinition;
                    filePropertyUtility.HandleFilePropertyDefinitionResultException(definitionResult.Exception,
                        celProp);
                }
            }
        }

        /// <summary>
        /// A null or empty fileProperties returns Processed with empty lists before the file is
        /// touched. IsInventorDWG runs outside the try, so an exception it throws reaches the
        /// caller.
        /// </summary>
        public IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties, IFilePropertyCfgMgr propertyCfg, string providerId)
        {
            IFileProperty blockProp = null;

            var updatedProperties = new List<IUpdatedFileProperty>();
            var warnings = new List<IProviderPropertyResult>();
            Exception processException = null;

            if (fileProperties == null || !fileProperties.Any())
            {
                return fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(updatedProperties, warnings,
                    ProcessedStatus.Processed, processException);
            }

            var bIsDwg = IsInventorDWG(file.FileName);
            // Unlike the empty-input case, this NotProcessed result carries null lists rather than
            // empty ones.
            if (InventorUtils.IsDwg(file.FileName) && !bIsDwg)
            {
                // process only Inventor Dwg, exclude AutoCAD Dwg
                return fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(null, null,
                    ProcessedStatus.NotProcessed, null);
            }

            try
            {
                var updateableProps = new List<IFileProperty>();

                foreach (var prop in fileProperties)
                {
                    var updatedProp = prop;
                    // For an Inventor DWG, a property with a block definition is replaced by that
                    // definition, and the requested value is copied onto it.
                    if (bIsDwg && blockPropertyUtils.TryGetBlockPropertyDef(updatedProp, blockFilterCfgMgr, providerId, out blockProp))
                    {
                        updatedProp = blockProp;
                        updatedProp.Value = prop.Value;
                    }

                    // Read-only properties are reported Failed with the ReadOnly message and never
                    // written.
                    if (updatedProp.ReadWrite == ReadWriteEnum.Read)
                    {
                        updatedProperties.Add(fileOperationProviderTypesFactory.CreateUpdatedFileProperty(updatedProp, FileState.Failed, string.Empty,
                            new Exception(Resource.UpdatePropertyFailed_ReadOnly)));
                    }
                    else
                    {
                        updateableProps.Add(updatedProp);
                    }
                }

                // Block pass for an Inventor DWG: all writable properties are sent to
                // filePropertyManager in Inventor set-id form. Each returned entry is matched back
                // to a requested property; Updated ones are recorded and the others are kept for
                // the propMgr write. A property absent from iProps is carried into neither list.
                if (bIsDwg && updateableProps.Any())
                {
                    var inventorPropList = updateableProps
                        .Select(x => new FilePropertyData(InventorUtils.PropSetIdToInventorSetId(x.PropSetId), x.PropId, x.Name,
                            x.PropertyDataType, x.Value)).ToArray<IFilePropertyData>();
                    var inventorSetMask = FilePropertiesSet.All & (~FilePropertiesSet.UserDefined);

                    IBlockFilter[] blockFilters = blockPropertyUtils.GetBlockFilters(blockFilterCfgMgr);

                    var iProps = filePropertyManager.UpdateFileProperties(file.FileName, inventorPropList, blockFilters, inventorSetMask);

                    var tmpUpdateableProps = new List<IFileProperty>();
                    foreach (var prop in iProps)
                    {
                        // The match needs equal set id, prop id and data type, and a value that is
                        // either null on both sides or Equals. If two requests share all four, the
                        // first one is returned for both. If nothing matches, First throws
                        // InvalidOperationException, which the outer catch records.
                        var currentProp = updateableProps.First(item => item.PropSetId == InventorUtils.InventorSetIdToPropSetId(prop.GetPropSetId())
                                                               && item.PropId == prop.GetPropId() && item.PropertyDataType == (DataTypeEnum)prop.GetDataType()
                                                               && ((item.Value == null && prop.GetData() == null) || (item.Value != null && item.Value.Equals(prop.GetData()))));

                        var result = (FileState)prop.GetStatus();

                        if (result != FileState.Updated)
                        {
                            tmpUpdateableProps.Add(currentProp);
                        }
                        else
                        {
                            var message = prop.GetMessage();
                            // A blank or whitespace message yields no exception on the updated
                            // entry.
                            var ex = string.IsNullOrWhiteSpace(message) ? null : new Exception(message);
                            var updatedProp = fileOperationProviderTypesFactory.CreateUpdatedFileProperty(currentProp, result, "", ex);
                            updatedProperties.Add(updatedProp);
                        }
                    }

                    updateableProps = tmpUpdateableProps;
                }

                // Opened read-write. On failure it returns early with the block-pass results
                // collected so far, and the finally still closes propMgr.
                processException = OpenFile(propMgr, file.FileName, true);
                if (processException != null)
                {
                    return fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(updatedProperties,
                        warnings, ProcessedStatus.ProcessedWithErrors, processException);
                }

                // The finally gives each property exactly one result entry, whether it was
                // written, rejected before writing, or threw.
                foreach (var prop in updateableProps)
                {
                    Exception tmpException = null;
                    var status = default(FileState);
                    try
                    {
                        object newValue = null;
                        // The custom set is matched case-insensitively. The match decides whether
                        // a null value is allowed and which flag goes to WriteBack.
                        var isCustomPropertySetId = string.Compare(prop.PropSetId,
                            PropertySetIdDefinitions.CustomPropertySetId, StringComparison.OrdinalIgnoreCase) == 0;
                        var type = prop.PropertyDataType;
                        if (prop.Value != null)
                        {
                            if (prop.PropertyDataType == DataTypeEnum.Numeric)
                            {
                                // Numbers are written as invariant-culture strings, so a double
                                // 2.5 becomes "2.5" whatever the thread culture is.
                                newValue = Convert.ToDouble(prop.Value)
                                    .ToString(CultureInfo.InvariantCulture);
                            }
                            else if (prop.PropertyDataType == DataTypeEnum.Bool)
                            {
                                // Values that cannot be converted throw here; the inner catch
                                // records the exception and marks the property Failed.
                                newValue = Convert.ToBoolean(prop.Value);
                            }
                            else if (prop.PropertyDataType == DataTypeEnum.DateTime)
                            {
                                newValue = Convert.ToDateTime(prop.Value);
                            }
                            else if (prop.PropertyDataType == DataTypeEnum.DateTime)
                            {
                                //not supported.
                                status = FileState.Failed;
                            }
                            else
                            {
                                // Every other data type is written as the value's ToString text.
                                newValue = prop.Value.ToString();
                            }
                        }
                        else if (prop.PropertyDataType != DataTypeEnum.String &&
                                 prop.PropertyDataType != DataTypeEnum.DateTime &&
                                 !isCustomPropertySetId) // verify property value cannot be null.
                        {
                            // Null is allowed for String and DateTime and for any property in the
                            // custom set, and these are written with a null value. For example, a
                            // null Numeric property outside the custom set fails here with
                            // InputNullValue before any write.
                            tmpException = new Exception(Resource.UpdatePropertyFailed_InputNullValue);
                            status = FileState.Failed;
                        }

                        if (status != FileState.Failed)
                        {
                            // The set id is converted back to the Inventor form that propMgr works
                            // with.
                            var fileProp = new FilePropertyData(InventorUtils.PropSetIdToInventorSetId(prop.PropSetId), prop.PropId, prop.Name, type, newValue);

                            // The second argument is true for every set except the custom one.
                            bool bStatus = propMgr.WriteBack(fileProp, !isCustomPropertySetId);
                            status = bStatus ? FileState.Updated : FileState.Failed;
                        }

                        if (status == FileState.Failed &&
                            tmpException == null)
                        {
                            // A failure with no reason yet, such as WriteBack returning false,
                            // gets the UpdateNotSupported message.
                            tmpException = new Exception(Resource.UpdatePropertyFailed_UpdateNotSupported);
                        }
                    }
                    catch (Exception ex)
                    {
                        tmpException = ex;
                        status = FileState.Failed;
                    }
                    finally
                    {
                        updatedProperties.Add(fileOperationProviderTypesFactory.CreateUpdatedFileProperty(prop, status,
                            string.Empty, tmpException));
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the block pass, from First, or from the read-only handling
                // lands here, and the result keeps the entries recorded before it.
                processException = ex;
            }
            finally
            {
                propMgr.Close();
            }

            return fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(updatedProperties, warnings,
                processException == null ? ProcessedStatus.Processed : ProcessedStatus.ProcessedWithErrors, processException);
        }

        /// <summary>
        /// Adds the executing assembly's directory to the environment path, then pathDir resolved
        /// against that directory if pathDir is not blank. If the resolved directory does not
        /// exist, a warning is logged and the flag is reset, so the next call runs again and
        /// re-adds the assembly directory.
        /// </summary>
        public static void AddDependentDirectoryToEnvironmentPath(IPathUtilities pathUtilities, ILogging logging, string pathDir = "", bool forceSet = false)
        {
            if (m_isEnvironmentPathSet && !forceSet) return;
            Assembly thisAssembly = Assembly.GetExecutingAssembly();

            string assemblyDirectory = pathUtilities.GetAssemblyDirectory(thisAssembly);

            pathUtilities.SetEnvironmentPath(assemblyDirectory);
            m_isEnvironmentPathSet = true;

            if (!string.IsNullOrWhiteSpace(pathDir))
            {
                string absolutePath = pathUtilities.GetAbsolutePath(assemblyDirectory, pathDir);
                if (Directory.Exists(absolutePath))
                {
                    pathUtilities.SetEnvironmentPath(absolutePath);
                }
                else
                {
                    m_isEnvironmentPathSet = false;
                    logging.LogWarning($"'{absolutePath}' doesn't exist.");
                }
            }
        }
    }
}

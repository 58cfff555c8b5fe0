/*
 * Reads and writes drawing file properties through the file property manager, always asking for
 * every property set and applying the block filters taken from the block filter config.
 * GetFileProperties resolves each raw property against the provider's configured definition and
 * swaps in a block-specific definition when the block utilities supply one. UpdateFileProperties
 * makes the same swap, answers read-only properties itself, and sends only writable ones to the
 * manager. It then matches each returned status to the property that was sent. Any exception in
 * either method yields a ProcessedWithErrors result with empty lists, and the provider property
 * manager is only passed to the base class.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Common.ManagedUtils.PropertyUtil;
using DBXEngineWrapper;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using FileState = JALVIREX.AddIns.Contracts.FileState;
using IUpdatedFileProperty = JALVIREX.AddIns.Contracts.IUpdatedFileProperty;

namespace JALVIREX.Addins.FileServices.AutoCAD;

internal class FilePropertyService : DbxServiceBase, IFilePropertyService
{
    private readonly IBlockPropertyUtils _blockPropertyUtils;
    private readonly IFilePropertyUtility _filePropertyUtility;
    private readonly IBlockFilterCfgMgr _blockFilterCfgMgr;
    private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
    private readonly IFilePropertyManager _filePropertyManager;

    public FilePropertyService(IBlockPropertyUtils blockPropertyUtils,
        IFilePropertyUtility filePropertyUtility,
        IBlockFilterCfgMgr blockFilterCfgMgr,
        IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
        IDbxEngineImpl dbxEngineImpl,
        IProviderPropertyManager propertyManager,
        IFilePropertyManager filePropertyManager)
        : base(dbxEngineImpl, propertyManager)
    {
        _blockPropertyUtils = blockPropertyUtils;
        _filePropertyUtility = filePropertyUtility;
        _blockFilterCfgMgr = blockFilterCfgMgr;
        _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory;
        _filePropertyManager = filePropertyManager;
    }

    /// <summary>
    /// Goes straight to the file property manager with no catch, so errors reach the caller rather
    /// than becoming a result object.
    /// </summary>
    public DwgFileType GetDwgFileType(string file)
    {
        return _filePropertyManager.GetFileType(file);
    }

    public IGetFilePropertiesResult GetFileProperties(ISourceFile file, IFilePropertyCfgMgr propertyCfg, string providerId)
    {
        var properties = new List<IFileProperty>();
        var providerPropertyResults = new List<IProviderPropertyResult>();
        try
        {
            foreach (var prop in _filePropertyManager.GetFileProperties(file.FileName, _blockPropertyUtils.GetBlockFilters(_blockFilterCfgMgr), FilePropertiesSet.All))
            {
                var setName = prop.PropertySetId;
                var propName = prop.PropertyId;
                var propType = prop.DataType;
                var value = prop.PropertyValue;

                // The lookup is keyed by property name, set id, data type and provider id, so the
                // same name in two sets can resolve to different definitions.
                var result = propertyCfg.GetFilePropertyDefinition(propName, setName, propType, providerId);
                if (result.Success)
                {
                    var propertyDef = result.FilePropertyDefinition!;
                    // When a block-specific definition is returned it replaces the configured one,
                    // and the file's value is then set on whichever object is kept.
                    if (_blockPropertyUtils.TryGetBlockPropertyDef(propertyDef, _blockFilterCfgMgr, providerId, out var newProp))
                    {
                        propertyDef = newProp;
                    }
                    propertyDef.Value = value;
                    properties.Add(propertyDef);
                }
                else
                {
                    // An unresolved property is left out of the result and its failure goes to the
                    // utility handler; the loop goes on unless that handler throws, which ends the
                    // whole call in the catch below.
                    _filePropertyUtility.HandleFilePropertyDefinitionResultException(result.Exception, result.FilePropertyDefinition);
                }
            }
        }
        catch (Exception e)
        {
            // Properties gathered before the failure are discarded, not returned as a partial
            // result.
            return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(Array.Empty<IFileProperty>(),
                Array.Empty<IProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, e);
        }

        return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(properties, providerPropertyResults,
            ProcessedStatus.Processed, null);
    }

    public IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties,
        IFilePropertyCfgMgr propertyCfg, string providerId)
    {
        var updatedFileProperties = new List<IUpdatedFileProperty>();
        var providerPropertyResults = new List<IProviderPropertyResult>();

        // Null or empty input returns a Processed result with empty lists and never reaches the
        // file property manager.
        if (fileProperties == null || fileProperties.Count() < 1)
            return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(updatedFileProperties,
                providerPropertyResults, ProcessedStatus.Processed, null);

        try
        {
            var propertiesToUpdate = new List<IFileProperty>();

            foreach (var fprop in fileProperties)
            {
                IFileProperty prop = fprop;
                // The substituted definition gets the caller's value copied onto it, so the value
                // to be written survives the swap.
                if (_blockPropertyUtils.TryGetBlockPropertyDef(prop, _blockFilterCfgMgr, providerId, out var newProp))
                {
                    prop = newProp!;
                    prop.Value = fprop.Value;
                }

                // Read-only properties are reported as NoUpdateNeeded with a read-only error and
                // are not sent to the manager.
                if (prop.ReadWrite == ReadWriteEnum.Read)
                {
                    var readOnlyRes = _fileOperationProviderTypesFactory.CreateUpdatedFileProperty(prop,
                        FileState.NoUpdateNeeded, "", new Exception(Resource.UpdatePropertyFailed_ReadOnly));
                    updatedFileProperties.Add(readOnlyRes);
                    continue;
                }

                propertiesToUpdate.Add(prop);
            }

            // The manager is only called when at least one writable property remains, so
            // all-read-only input returns just the read-only entries.
            if (propertiesToUpdate.Any())
            {
                var managedPropertyData = propertiesToUpdate.Select(x =>
                    new FilePropertyData(x.PropSetId, x.PropId, x.Name, x.PropertyDataType, x.Value)).ToArray();
                var pmUpdateStatus =
                    _filePropertyManager.UpdateFileProperties(file.FileName, managedPropertyData, _blockPropertyUtils.GetBlockFilters(_blockFilterCfgMgr), FilePropertiesSet.All);

                foreach (var prop in pmUpdateStatus)
                {
                    // A status is matched on set id, property id, data type compared as integers,
                    // and value (both null, or Equals). If nothing matches, First throws and the
                    // catch fails the whole call; if two sent properties share all four keys, both
                    // statuses map to the first one.
                    var propRes = propertiesToUpdate.First(item => item.PropSetId == prop.GetPropSetId() &&
                                                                    item.PropId == prop.GetPropId() &&
                                                                    (int)item.PropertyDataType == (int)prop.GetDataType() &&
                                                                    ((item.Value == null &&
                                                                        prop.GetData() == null) ||
                                                                        (item.Value != null &&
                                                                        item.Value.Equals(prop.GetData()))));

                    var message = prop.GetMessage();
                    // The manager's status is cast numerically to FileState, and a blank or
                    // whitespace message means the entry carries no exception.
                    var updateStatus = _fileOperationProviderTypesFactory.CreateUpdatedFileProperty(propRes,
                        (FileState)prop.GetStatus(), null, string.IsNullOrWhiteSpace(message) ? null : new Exception(message));
                    updatedFileProperties.Add(updateStatus);
                }
            }
        }
        catch (Exception e)
        {
            // Entries already collected, including read-only reports, are dropped in favour of
            // empty arrays and the exception.
            return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(Array.Empty<IUpdatedFileProperty>(), Array.Empty<IProviderPropertyResult>(),
                ProcessedStatus.ProcessedWithErrors, e);
        }

        return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(updatedFileProperties, providerPropertyResults,
            ProcessedStatus.Processed, null);
    }
}

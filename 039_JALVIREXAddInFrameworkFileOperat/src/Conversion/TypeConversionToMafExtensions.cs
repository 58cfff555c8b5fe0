/*
 * Converts add-in contract objects from the JALVIREX.AddIns.Contracts interfaces and enums into
 * the framework's provider-view types, all as static extension methods. Data-carrying contracts
 * are rebuilt field by field inside a factory lambda passed to ConvertContractToMaf. Nested
 * contracts and enums inside them are first converted by the sibling methods here, so one call on
 * a result object converts its whole tree. Service and configuration contracts are instead passed
 * whole to wrapper constructors. Collection converters send each element through the single-item
 * converter and build an array, and enum values cross over by numeric cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using MafFileReferenceIn = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.FileReferenceIn;
using MafFileReference = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.FileReference;
using MafUpdatedFileReference = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdatedFileReference;
using MafProviderPropertyResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult;
using MafFilePropertyIn = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FilePropertyIn;
using MafGetReferencesResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.GetReferencesResult;
using MafUpdatedReferencesResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdateReferencesResult;
using MafGetFilePropertyDefinitionResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FilePropertyDefinitionResult;
using MafGetFilePropertiesResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.GetFilePropertiesResult;
using MafUpdatedFileProperty = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdatedFileProperty;
using MafUpdateFilePropertiesResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdateFilePropertiesResult;
using MafFileProperty = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FileProperty;
using CntrctFileReferenceIn = JALVIREX.AddIns.Contracts.IFileReferenceIn;
using CntrctFileReference = JALVIREX.AddIns.Contracts.IFileReference;
using CntrctUpdatedFileReference = JALVIREX.AddIns.Contracts.IUpdatedFileReference;
using CntrctProviderPropertyResult = JALVIREX.AddIns.Contracts.IProviderPropertyResult;
using CntrctFilePropertyIn = JALVIREX.AddIns.Contracts.IFilePropertyIn;
using CntrctGetReferencesResult = JALVIREX.AddIns.Contracts.IGetReferencesResult;
using CntrctUpdatedReferencesResult = JALVIREX.AddIns.Contracts.IUpdateReferencesResult;
using CntrctGetFilePropertyDefinitionResult = JALVIREX.AddIns.Contracts.IFilePropertyDefinitionResult;
using CntrctGetFilePropertiesResult = JALVIREX.AddIns.Contracts.IGetFilePropertiesResult;
using CntrctUpdatedFileProperty = JALVIREX.AddIns.Contracts.IUpdatedFileProperty;
using CntrctUpdateFilePropertiesResult = JALVIREX.AddIns.Contracts.IUpdateFilePropertiesResult;
using CntrctFileProperty = JALVIREX.AddIns.Contracts.IFileProperty;
using IContrctBoolCfg = JALVIREX.AddIns.Contracts.IBoolCfg;
using IContrctIntegerCfg = JALVIREX.AddIns.Contracts.IIntegerCfg;
using IContrctStringsCfg = JALVIREX.AddIns.Contracts.IStringsCfg;
using IContrctProcessesTypeCfg = JALVIREX.AddIns.Contracts.IProcessesTypeCfg;
using IContrctEnabledStatusCfg = JALVIREX.AddIns.Contracts.IEnabledStatusCfg;
using IContractSourceFile = JALVIREX.AddIns.Contracts.ISourceFile;
using IContrctBlockPropertyCfg = JALVIREX.AddIns.Contracts.IBlockPropertyCfg;
using MafConvBlockPropertyCfg = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.BlockPropertyCfg;
using Autodesk.Common.Exceptions;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    public static partial class TypeConversionToMafExtensions
    {
        /// <summary>
        /// Being expression-bodied, this reads ServiceCollection.FileOperationProviderTypesFactory
        /// again on every access and keeps no copy. The cfg converters below touch it only inside
        /// their lambdas, so the factory is fetched only when a lambda actually runs.
        /// </summary>
        private static Providers.MAF.FileOperationProviderTypesFactory FileOperationProviderTypes => ServiceCollection.FileOperationProviderTypesFactory;

        #region Nullable extensions
        /// <summary>
        /// Null-tolerant front for ConvertContractToMaf: a null contract yields default(MafType),
        /// which is null for the reference types used here. A non-null contract is passed on
        /// together with the same createFunc.
        /// </summary>
        private static MafType ConvertContractToMafNullable<ContractType, MafType>(
            this ContractType contract,
            Func<MafType> createFunc)
        {
            // For a reference ContractType this is a null-reference test. For a value ContractType
            // it is never true, so such values always go through to ConvertContractToMaf.
            if (contract == null)
            {
                return default(MafType);
            }

            return ConvertContractToMaf<ContractType, MafType>(contract, createFunc);
        }

        /// <summary>
        /// Converts by reinterpreting the same object rather than building a new one. The where
        /// clause makes the target a subtype of the contract type, so the cast compiles as a
        /// downcast.
        /// </summary>
        private static MafType ConvertContractToMafByCastOnly<ContractType, MafType>(
            this ContractType contract)
            where ContractType : class
            where MafType : ContractType  // object type hierarchy restriction -- MafType must be derived from ContractType.
        {
            // A null contract casts to null. A non-null object that is not actually a MafType
            // throws InvalidCastException at runtime.
            return (MafType)contract;
        }
        #endregion

        #region Nullable extensions for cfg types
        /// <summary>
        /// All four settings are read from the contract when the lambda runs and are passed to the
        /// factory in the order options, value, read-only flag, default.
        /// </summary>
        public static BoolCfg ConvertBoolCfgToMaf(this IContrctBoolCfg boolCfg)
        {
            return ConvertContractToMaf(boolCfg, () => FileOperationProviderTypes.CreateBoolCfg(boolCfg.Options, boolCfg.Value, boolCfg.ReadOnly, boolCfg.Default));
        }

        /// <summary>
        /// Minimum and maximum are copied through as read, and no range check happens here. For
        /// example, a contract with Minimum 0, Maximum 10 and Value 5 reaches the factory as (0,
        /// 10, 5, ReadOnly, Default).
        /// </summary>
        public static IntegerCfg ConvertIntegerCfgToMaf(this IContrctIntegerCfg integerCfg)
        {
            return ConvertContractToMaf(integerCfg, () => FileOperationProviderTypes.CreateIntegerCfg(integerCfg.Minimum, integerCfg.Maximum, integerCfg.Value, integerCfg.ReadOnly, integerCfg.Default));
        }

        public static StringsCfg ConvertStringsCfgToMaf(this IContrctStringsCfg stringsCfg)
        {
            // Unlike the bool, processes-type and enabled-status cfgs, no Options list is passed
            // here, only the value, the read-only flag and the default.
            return ConvertContractToMaf(stringsCfg, () => FileOperationProviderTypes.CreateStringsCfg(stringsCfg.Value, stringsCfg.ReadOnly, stringsCfg.Default));
        }

        public static ProcessesTypeCfg ConvertProcessesTypeCfgToMaf(this IContrctProcessesTypeCfg processesTypeCfg)
        {
            return ConvertContractToMaf(processesTypeCfg, () => FileOperationProviderTypes.CreateProcessesTypeCfg(processesTypeCfg.Options, processesTypeCfg.Value, processesTypeCfg.ReadOnly, processesTypeCfg.Default));
        }

        public static EnabledStatusCfg ConvertEnabledStatusCfgToMaf(this IContrctEnabledStatusCfg enabledStatusCfg)
        {
            return ConvertContractToMaf(enabledStatusCfg, () => FileOperationProviderTypes.CreateEnabledStatusCfg(enabledStatusCfg.Options, enabledStatusCfg.Value, enabledStatusCfg.ReadOnly, enabledStatusCfg.Default));
        }

        /// <summary>
        /// Only FileName is carried over from the contract into the new SourceFile.
        /// </summary>
        public static SourceFile ConvertSourceFileToMaf(this IContractSourceFile sourceFile)
        {
            return ConvertContractToMaf(sourceFile, () => new SourceFile(sourceFile.FileName));
        }

        public static MafConvBlockPropertyCfg ConvertBlockPropertyCfgToMaf(this IContrctBlockPropertyCfg blockPropertyCfg)
        {
            // ToList builds a new list from BlockFilterNames, so later changes to the contract's
            // sequence do not reach the converted object. A null BlockFilterNames makes ToList
            // throw ArgumentNullException.
            return ConvertContractToMaf(blockPropertyCfg, () => new MafConvBlockPropertyCfg(blockPropertyCfg.SupportsBlockProperty, blockPropertyCfg.BlockFilterNames.ToList()));
        }
        #endregion

        #region Reference Extensions
        /// <summary>
        /// This method has no this modifier, so it is not an extension method. It is called
        /// directly or passed as a method group, as in the collection overload below.
        /// </summary>
        public static MafFileReferenceIn ConvertFileReferenceInToMaf(JALVIREX.AddIns.Contracts.IFileReferenceIn fileReferenceIn)
        {
            return ConvertContractToMaf(fileReferenceIn, () =>
            new MafFileReferenceIn(fileReferenceIn.RefId, fileReferenceIn.Path, fileReferenceIn.ProviderId));
        }

        public static MafFileReferenceIn[] ConvertFileReferenceInCollectionToMaf(this IEnumerable<CntrctFileReferenceIn> references)
        {
            // Select with ToArray runs every conversion right away and keeps the input order. An
            // empty sequence gives an empty array, and a null sequence makes Select throw
            // ArgumentNullException.
            return references.Select(ConvertFileReferenceInToMaf).ToArray();
        }

        public static FileReference ConvertFileReferenceToMaf(this CntrctFileReference fileReference)
        {
            return ConvertContractToMaf(fileReference, () => {
                // The update-support enum is cast into the framework enum before construction,
                // while RefId, Path, StoredPath and Metadata are passed through unchanged.
                var updateSupportType = fileReference.UpdateSupportType.ConvertUpdateSupportToMaf();
                return new FileReference(fileReference.RefId, fileReference.Path, fileReference.StoredPath, updateSupportType, fileReference.Metadata);
            });
        }

        public static FileReference[] ConvertFileReferenceCollectionToMaf(this IEnumerable<CntrctFileReference> references)
        {
            return references.Select(ConvertFileReferenceToMaf).ToArray();
        }

        /// <summary>
        /// Builds a composite: the inner Reference goes through ConvertFileReferenceToMaf and
        /// Status through ConvertFileStateToMaf. Description and Exception are passed through as
        /// they are.
        /// </summary>
        public static MafUpdatedFileReference ConvertUpdatedFileReferenceToMaf(this CntrctUpdatedFileReference updatedFileReference)
        {
            return ConvertContractToMaf(updatedFileReference, () => {
                var convFileReference = ConvertFileReferenceToMaf(updatedFileReference.Reference);
                var convFileState = ConvertFileStateToMaf(updatedFileReference.Status);
                return new MafUpdatedFileReference(convFileReference, convFileState, updatedFileReference.Description, updatedFileReference.Exception);
            });
        }

        public static MafUpdatedFileReference[] ConvertUpdatedFileReferenceCollectionToMaf(this IEnumerable<CntrctUpdatedFileReference> references)
        {
            return references.Select(ConvertUpdatedFileReferenceToMaf).ToArray();
        }

        public static ProviderPropertyResult ConvertProviderPropertyResultToMaf(this CntrctProviderPropertyResult result)
        {
            // Every field is passed through unchanged, including Status, which is not run through
            // an enum converter here.
            return ConvertContractToMaf(result, () => new MafProviderPropertyResult(result.Name, result.Value, result.IsGlobal, result.Status, result.StatusMessage));
        }

        public static ProviderPropertyResult[] ConvertProviderPropertyResultCollectionToMaf(this IEnumerable<CntrctProviderPropertyResult> result)
        {
            return result.Select(ConvertProviderPropertyResultToMaf).ToArray();
        }

        public static MafFilePropertyIn ConvertFilePropertyInToMaf(this CntrctFilePropertyIn filePropertyIn)
        {
            return ConvertContractToMaf(filePropertyIn, () =>
            {
                // The contract data type is cast to the framework DataTypeEnum. PropId, PropSetId
                // and Value are copied as they are.
                var convDataType = ConvertDataTypeEnumToMaf(filePropertyIn.PropertyDataType);
                return new MafFilePropertyIn(filePropertyIn.PropId, filePropertyIn.PropSetId, convDataType, filePropertyIn.Value);
            });
        }

        public static MafFilePropertyIn[] ConvertFilePropertyInCollectionToMaf(this IEnumerable<CntrctFilePropertyIn> properties)
        {
            return properties.Select(ConvertFilePropertyInToMaf).ToArray();
        }

        /// <summary>
        /// Converts the whole result tree: the References collection and the ResultProperties
        /// collection each become arrays through their collection converters before the result is
        /// built. Exception and IsCacheable are carried over unchanged.
        /// </summary>
        public static GetReferencesResult ConvertGetReferencesResultToMaf(this CntrctGetReferencesResult getReferencesResult)
        {
            return ConvertContractToMaf(getReferencesResult, () =>
            {
                var convReferences = ConvertFileReferenceCollectionToMaf(getReferencesResult.References);
                var convResultProperties = ConvertProviderPropertyResultCollectionToMaf(getReferencesResult.ResultProperties);
                return new GetReferencesResult(convReferences, convResultProperties, getReferencesResult.Exception, getReferencesResult.IsCacheable);
            });
        }

        /// <summary>
        /// Same shape as the get-references conversion, but with updated references. Each item in
        /// UpdatedReferences is itself a composite holding a converted FileReference and FileState.
        /// </summary>
        public static UpdateReferencesResult ConvertUpdateReferencesResultToMaf(this CntrctUpdatedReferencesResult updateReferencesResult)
        {
            return ConvertContractToMaf(updateReferencesResult, () =>
            {
                var convUpdatedReferences = ConvertUpdatedFileReferenceCollectionToMaf(updateReferencesResult.UpdatedReferences);
                var convResultProperties = ConvertProviderPropertyResultCollectionToMaf(updateReferencesResult.ResultProperties);
                return new UpdateReferencesResult(convUpdatedReferences, convResultProperties, updateReferencesResult.Exception);
            });
        }

        public static MafGetFilePropertyDefinitionResult ConvertFilePropertyDefinitionResultToMaf(this CntrctGetFilePropertyDefinitionResult result)
        {
            // The single FilePropertyDefinition goes through the full file-property conversion.
            // Success and Exception are copied as is.
            return ConvertContractToMaf(result, ()=> new MafGetFilePropertyDefinitionResult(ConvertFilePropertyToMaf(result.FilePropertyDefinition), result.Success, result.Exception));
        }
        #endregion

        #region Properties Extensions
        /// <summary>
        /// Three parts are converted first: the property collection, the provider property results
        /// and the ProcessedStatus enum. Exception is passed through unchanged.
        /// </summary>
        public static MafGetFilePropertiesResult ConvertGetFilePropertiesResultToMaf(this CntrctGetFilePropertiesResult result)
        {
            return ConvertContractToMaf(result, () =>
            {
                var convFileProperties = ConvertFilePropertyCollectionToMaf(result.FileProperties);
                var convResultProperties = ConvertProviderPropertyResultCollectionToMaf(result.ResultProperties);
                var convProcessedStatus = ConvertProcessedStatusToMaf(result.ProcessedStatus);
                return new MafGetFilePropertiesResult(convFileProperties, convResultProperties, convProcessedStatus, result.Exception);
            });
        }

        public static MafUpdatedFileProperty ConvertUpdatedFilePropertyToMaf(this CntrctUpdatedFileProperty result)
        {
            return ConvertContractToMaf(result, () =>
            {
                // The nested Property goes through the full file-property conversion, and Status
                // is cast to FileState.
                var converted = ConvertFilePropertyToMaf(result.Property);
                var convFileState = ConvertFileStateToMaf(result.Status);
                return new MafUpdatedFileProperty(converted, convFileState, result.Description, result.Exception);
            });
        }

        public static MafUpdatedFileProperty[] ConvertUpdatedFilePropertyCollectionToMaf(this IEnumerable<CntrctUpdatedFileProperty> properties)
        {
            return properties.Select(ConvertUpdatedFilePropertyToMaf).ToArray();
        }

        public static MafUpdateFilePropertiesResult ConvertUpdateFilePropertiesResultToMaf(this CntrctUpdateFilePropertiesResult result)
        {
            return ConvertContractToMaf(result, () =>
            {
                var convUpdatedFileProperties = ConvertUpdatedFilePropertyCollectionToMaf(result.UpdatedFileProperties);
                // Here the provider results come from the contract's ProviderPropertyResults
                // member, while the get-side results read ResultProperties.
                var convResultProperties = ConvertProviderPropertyResultCollectionToMaf(result.ProviderPropertyResults);
                var convProcessedStatus = ConvertProcessedStatusToMaf(result.ProcessedStatus);
                return new MafUpdateFilePropertiesResult(convUpdatedFileProperties, convResultProperties, convProcessedStatus, result.Exception);
            });
        }

        public static MafFileProperty ConvertFilePropertyToMaf(this CntrctFileProperty property)
        {
            return ConvertContractToMaf(property, () =>
            {
                var convDataType = ConvertDataTypeEnumToMaf(property.PropertyDataType);
                // Despite the variable name, this holds the converted ReadWrite enum, not a file
                // reference. It becomes the seventh constructor argument.
                var convFileReference = ConvertReadWriteEnumToMaf(property.ReadWrite);
                var convClassification = ConvertClassificationEnumToMaf(property.Classification);

                // Only the three enums are converted. Every other member is copied as read, in
                // this argument order, so the order must match the MafFileProperty constructor.
                return new MafFileProperty(property.PropId, property.PropSetId, convDataType, property.Value, property.Name, property.DisplayName, convFileReference, property.CanRemove, property.CanCreateNew, convClassification, 
                    property.GlobalKey, property.Tag, property.ProviderId, property.IsDefined, property.Exception);
            });
        }

        public static MafFileProperty[] ConvertFilePropertyCollectionToMaf(this IEnumerable<CntrctFileProperty> properties)
        {
            return properties.Select(ConvertFilePropertyToMaf).ToArray();
        }
        #endregion

        #region FileOperationProviders contracts
        /// <summary>
        /// Involves no copying or wrapping: the manager object must already be a
        /// ProviderPropertyManagerInstance, otherwise the cast in ConvertContractToMafByCastOnly
        /// throws. A null manager comes back as null.
        /// </summary>
        public static JALVIREX.SDK.Common.ProviderPropertyManagerInstance ConvertProviderPropertyManagerToMaf(this Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
        {
            return ConvertContractToMafByCastOnly<Providers.Contracts.SDK.IProviderPropertyManager, JALVIREX.SDK.Common.ProviderPropertyManagerInstance>(providerPropertyManager);
        }

        public static IConfigurationService ConvertConfigurationServiceToMaf(this JALVIREX.AddIns.Contracts.IConfigurationService configurationService)
        {
            // Service contracts like this one are passed whole to a wrapper's constructor instead
            // of being rebuilt field by field like the data types above.
            return ConvertContractToMaf(configurationService, () => new ConfigurationServiceWrapper(configurationService));
        }

        public static ICustomConfiguration ConvertCustomConfigurationToMaf(this JALVIREX.AddIns.Contracts.ICustomConfiguration customConfiguration)
        {
            // Goes through the nullable path, so a null custom configuration comes back as null.
            // The lambda with the GetNonNullOrThrow call and the wrapper constructor is only
            // handed on for a non-null input.
            return ConvertContractToMafNullable(customConfiguration, () =>
            {
                customConfiguration.GetNonNullOrThrow(nameof(customConfiguration), nameof(ConvertCustomConfigurationToMaf));
                return new CustomConfigurationWrapper(customConfiguration);
            });
        }

        public static IFileReferenceService ConvertFileReferenceServiceToMaf(this JALVIREX.AddIns.Contracts.IFileReferenceService service)
        {
            return ConvertContractToMaf(service, () => new FileReferenceServiceWrapper(service));
        }

        public static IFilePropertyService ConvertFilePropertyServiceToMaf(this JALVIREX.AddIns.Contracts.IFilePropertyService service)
        {
            return ConvertContractToMaf(service, () => new FilePropertyServiceWrapper(service));
        }

        public static IFileOperationProvider ConvertFileOperationProviderToMaf(this JALVIREX.AddIns.Contracts.IFileOperationProvider provider)
        {
            return ConvertContractToMaf(provider, () => new FileOperationProviderWrapper(provider));
        }

        public static IFileOperationProviderConfiguration ConvertFileOperationProviderConfigurationToMaf(this JALVIREX.AddIns.Contracts.IFileOperationProviderConfiguration configuration)
        {
            return ConvertContractToMaf(configuration, () => new FileOperationProviderConfigurationWrapper(configuration));
        }

        public static IFilePropertyServiceCustomConfiguration ConvertFilePropertyServiceCustomConfigurationToMaf(this JALVIREX.AddIns.Contracts.IFilePropertyServiceCustomConfiguration customConfiguration)
        {
            // Same nullable pattern as ConvertCustomConfigurationToMaf: a null input yields null,
            // and a non-null input is wrapped.
            return ConvertContractToMafNullable(customConfiguration, () =>
            {
                customConfiguration.GetNonNullOrThrow(nameof(customConfiguration), nameof(ConvertFilePropertyServiceCustomConfigurationToMaf));
                return new FilePropertyServiceCustomConfigurationWrapper(customConfiguration);
            });
        }

        public static IFileReferenceServiceConfiguration ConvertFileReferenceServiceConfigurationToMaf(this JALVIREX.AddIns.Contracts.IFileReferenceServiceConfiguration fileReferenceServiceConfiguration)
        {
            return ConvertContractToMaf(fileReferenceServiceConfiguration, () => new FileReferenceServiceConfigurationWrapper(fileReferenceServiceConfiguration));
        }

        public static IFilePropertyServiceConfiguration ConvertFilePropertyServiceConfigurationToMaf(this JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration filePropertyServiceConfiguration)
        {
            return ConvertContractToMaf(filePropertyServiceConfiguration, () => new FilePropertyServiceConfigurationWrapper(filePropertyServiceConfiguration));
        }

        public static IInitializationContext ConvertInitializationContextToMaf(this JALVIREX.AddIns.Contracts.IInitializationContext context)
        {
            // Like the other service converters here, it passes the contract instance to the
            // wrapper's constructor.
            return ConvertContractToMaf(context, () => new InitializationContextWrapper(context));
        }

        public static ILogger ConvertLoggerToMaf(this JALVIREX.AddIns.Contracts.ILogger logger)
        {
            return ConvertContractToMaf(logger, () => new LoggerWrapper(logger));
        }
        #endregion

        public static ProviderProperty ConvertProviderPropertyToMaf(this JALVIREX.AddIns.Contracts.IProviderProperty providerProperty)
        {
            // Both DataType and ResultDataType are cast through ConvertPropertyDataTypeToMaf. The
            // other eight members are copied in the order the ProviderProperty constructor takes
            // them.
            return ConvertContractToMaf(providerProperty, () => new ProviderProperty(
                providerProperty.Name,
                providerProperty.Id,
                providerProperty.DataType.ConvertPropertyDataTypeToMaf(),
                providerProperty.Description,
                providerProperty.IsPublic,
                providerProperty.ReadOnly,
                providerProperty.DefaultValue,
                providerProperty.ResultPropertyName,
                providerProperty.ResultDataType.ConvertPropertyDataTypeToMaf(),
                providerProperty.ResultIsGlobal));
        }

        public static ProviderProperty[] ConvertProviderPropertiesToMaf(this IEnumerable<JALVIREX.AddIns.Contracts.IProviderProperty> providerProperties)
        {
            // Converts eagerly into an array in source order, like the other collection
            // converters.
            return providerProperties.Select(ConvertProviderPropertyToMaf).ToArray();
        }

        #region enum value conversion methods
        public static IEnumerable<EnabledStatus> ConvertEnabledStatusCollectionToMaf(this IEnumerable<JALVIREX.AddIns.Contracts.EnabledStatus> e)
        {
            // This returns the lazy Select sequence without ToArray. Conversion happens only when
            // the caller enumerates it, and again on each enumeration.
            return e.Select(ConvertEnabledStatusToMaf);
        }

        /// <summary>
        /// An enum cast keeps the underlying number and does not check that it names a defined
        /// member. A contract value whose number is 2 becomes whichever EnabledStatus member has
        /// the number 2, or an unnamed value if none does.
        /// </summary>
        public static EnabledStatus ConvertEnabledStatusToMaf(this JALVIREX.AddIns.Contracts.EnabledStatus e)
        {
            // value mapping is identical so using cast for conversion
            return (EnabledStatus)e;
        }

        public static IEnumerable<ProcessesType> ConvertProcessesTypeCollectionToMaf(this IEnumerable<JALVIREX.AddIns.Contracts.ProcessesType> e)
        {
            // Lazy like the enabled-status collection converter: nothing is converted until the
            // result is enumerated.
            return e.Select(ConvertProcessesTypeToMaf);
        }

        public static ProcessesType ConvertProcessesTypeToMaf(this JALVIREX.AddIns.Contracts.ProcessesType e)
        {
            // value mapping is identical so using cast for conversion
            return (ProcessesType)e;
        }

        public static PropertyDataType ConvertPropertyDataTypeToMaf(this JALVIREX.AddIns.Contracts.PropertyDataType dt)
        {
            // Numeric cast, so the two PropertyDataType enums must keep the same numbers for the
            // same members.
            return (PropertyDataType)dt;
        }

        public static DataTypeEnum ConvertDataTypeEnumToMaf(this JALVIREX.AddIns.Contracts.DataTypeEnum dt)
        {
            // Numeric cast with no validation; it is shared by the file-property and
            // file-property-in conversions.
            return (DataTypeEnum)dt;
        }

        public static UpdateSupport ConvertUpdateSupportToMaf(this JALVIREX.AddIns.Contracts.UpdateSupport e)
        {
            // Numeric cast used inside ConvertFileReferenceToMaf for each reference's
            // update-support value.
            return (UpdateSupport)e;
        }

        public static FileState ConvertFileStateToMaf(this JALVIREX.AddIns.Contracts.FileState e)
        {
            // Numeric cast used for the Status of both updated references and updated properties.
            return (FileState)e;
        }

        public static ReadWriteEnum ConvertReadWriteEnumToMaf(this JALVIREX.AddIns.Contracts.ReadWriteEnum e)
        {
            // Numeric cast of the ReadWrite value used in ConvertFilePropertyToMaf.
            return (ReadWriteEnum)e;
        }

        public static ClassificationEnum ConvertClassificationEnumToMaf(this JALVIREX.AddIns.Contracts.ClassificationEnum e)
        {
            // Numeric cast of the Classification value used in ConvertFilePropertyToMaf.
            return (ClassificationEnum)e;
        }

        public static ProcessedStatus ConvertProcessedStatusToMaf(this JALVIREX.AddIns.Contracts.ProcessedStatus e)
        {
            // Numeric cast used by both the get-properties and update-properties result
            // conversions.
            return (ProcessedStatus)e;
        }
        #endregion
    }

}

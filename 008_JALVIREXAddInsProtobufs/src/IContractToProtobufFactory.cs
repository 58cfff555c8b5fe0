using System;
using System.Collections.Generic;
using Google.Protobuf.Collections;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddIns.Protobufs
{
    /// <summary>
    /// Turns contract objects into the protobuf messages that travel between the host and the add-in processes.
    /// </summary>
    public interface IContractToProtobufFactory
    {
        StringsCfg CreateStringsCfg(IStringsCfg c);
        EnabledStatusCfg CreateEnabledStatusCfg(IEnabledStatusCfg c);
        BoolCfg CreateBoolCfg(IBoolCfg c);
        IntegerCfg CreateIntegerCfg(IIntegerCfg c);
        SourceFile CreateSourceFile(ISourceFile f);
        ProcessesTypeCfg CreateProcessesTypeCfg(IProcessesTypeCfg c);
        ProviderProperty CreateProviderProperty(IProviderProperty p);
        FilePropertyDefinitionResult CreateFilePropertyDefinitionResult(IFilePropertyDefinitionResult r);
        FilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(IFilePropertyServiceCustomConfiguration c);
        FilePropertyServiceCustomConfigurationMessage CreateFilePropertyServiceCustomConfigurationMessage(IFilePropertyServiceCustomConfiguration c);
        GetFilePropertiesResult CreateGetFilePropertiesResult(IGetFilePropertiesResult r);
        UpdateFilePropertiesResult CreateUpdatedFilePropertiesResult(IUpdateFilePropertiesResult r);
        UpdateReferencesResult CreateUpdateReferencesResult(IUpdateReferencesResult r);
        GetReferencesResult CreateGetReferencesResult(IGetReferencesResult r);
        BlockPropertyCfg CreateBlockPropertyCfg(IBlockPropertyCfg c);
        UpdatedFileReference CreateUpdatedFileReference(IUpdatedFileReference r);
        FileReferenceIn CreateFileReferenceIn(IFileReferenceIn r);
        FileReference CreateFileReference(IFileReference r);
        RepeatedField<ProviderProperty> CreateProviderPropertiesRepeatedField(IEnumerable<IProviderProperty> properties);
        RepeatedField<FileProperty> CreateFilePropertiesRepeatedField(IEnumerable<IFileProperty> properties);
        RepeatedField<ProviderPropertyResult> CreateProviderPropertyResultsRepeatedField(IEnumerable<IProviderPropertyResult> results);
        RepeatedField<ProviderProperty> CreateProviderPropertyRepeatedField(IEnumerable<IProviderProperty> properties);
        RepeatedField<UpdatedFileProperty> CreateUpdatedFilePropertiesRepeatedField(IEnumerable<IUpdatedFileProperty> p);
        RepeatedField<UpdatedFileReference> CreateUpdatedFileReferenceRepeatedField(IEnumerable<IUpdatedFileReference> r);
        RepeatedField<FileReference> CreateFileReferenceRepeatedField(IEnumerable<IFileReference> r);
        RepeatedField<FileReferenceIn> CreateFileReferenceInRepeatedField(IEnumerable<IFileReferenceIn> r);
        RepeatedField<FilePropertyIn> CreateFilePropertiesInRepeatedField(IEnumerable<IFilePropertyIn> r);
        FilePropertyIn CreateFilePropertyIn(IFilePropertyIn p);
        FileProperty CreateFileProperty(IFileProperty p);
        ProviderPropertyResult CreateProviderPropertyResult(IProviderPropertyResult r);
        UpdatedFileProperty CreateUpdatedFileProperty(IUpdatedFileProperty p);
        InitializationContext CreateInitializationContext(IInitializationContext c);
        CustomConfiguration CreateCustomConfiguration(ICustomConfiguration c);
        GetReferencesMessage CreateGetReferencesMessage(ISourceFile file, IDictionary<string, string> properties);
        PropertiesMessage CreatePropertiesMessage(IEnumerable<IProviderProperty> properties, IEnumerable<string> values);
        UpdateReferencesMessage CreateUpdateReferencesMessage(ISourceFile file, IEnumerable<IFileReferenceIn> references, IDictionary<string, string> properties);
        RepeatedField<T> CreateRepeatedField<T>(IEnumerable<T> e);
        MapField<T1, T2> CreateMapField<T1, T2>(IDictionary<T1, T2> d);
        RepeatedField<TConvertTo> ConvertCollectionToRepeatedField<TConvertTo, TConvertFrom>(IEnumerable<TConvertFrom> e, Func<TConvertFrom, TConvertTo> convertFunc);
        CreateCustomPropertyDefinitionMessage CreateCreateCustomPropertyDefinitionMessage(string displayName, DataTypeEnum dataType);
        GetFilePropertiesMessage CreateGetFilePropertiesMessage(ISourceFile file, IDictionary<string, string> properties);
        GetFilePropertyDefinitionMessage CreateGetFilePropertyDefinitionMessage(string propId, string propSetId, DataTypeEnum dataType);
        ThisPropertiesMessage CreateThisPropertiesMessage(IEnumerable<IProviderProperty> properties, IEnumerable<string> values);
        UpdateFilePropertiesMessage CreateUpdateFilePropertiesMessage(ISourceFile file, IEnumerable<IFilePropertyIn> fileProperties, IDictionary<string, string> properties);
        FileReferenceServiceConfigurationMessage CreateFileReferenceServiceConfigurationMessage(IFileReferenceServiceConfiguration config);
    }
}

/*
 * Turns add-in contract interfaces into protobuf message objects. Each public Create method first
 * checks whether its argument already is the protobuf type and, if so, returns that same instance.
 * Otherwise it reads the interface's properties and passes them to the injected IProtobufFactory.
 * Nested values are converted by calling the matching Create method recursively. Sequences go
 * through ConvertCollectionToRepeatedField or CreateRepeatedField, dictionaries through
 * CreateMapField, and exceptions become Google.Rpc.Status through ToStatus. The message builders
 * at the end combine these conversions into request and configuration messages. The only state is
 * the factory reference set in the constructor.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs.Extensions;
using Google.Api;
using Grpc.Core;
using Google.Rpc;
using Google.Protobuf.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.AddIns.Protobufs
{
    internal sealed class ContractToProtobufFactory : IContractToProtobufFactory
    {
        /// <summary>
        /// Builds every protobuf message that is not a pass-through. It is set once in the
        /// constructor and never reassigned.
        /// </summary>
        private IProtobufFactory bo;

        public ContractToProtobufFactory(IProtobufFactory protobufFactory)
        {
            bo = protobufFactory;
        }

        #region Protobuf config building
        /// <summary>
        /// If c already is a StringsCfg, the same instance is returned rather than a copy, so
        /// changes to the result also change the argument. Otherwise Value and Default are each
        /// copied into a new repeated field. c must be non-null, because the fallback reads its
        /// properties.
        /// </summary>
        public StringsCfg CreateStringsCfg(IStringsCfg c)
        {
            if (c is StringsCfg cfg)
                return cfg;

            return bo.CreateStringsCfg(
                CreateRepeatedField(c.Value),
                c.ReadOnly,                
                CreateRepeatedField(c.Default));
        }

        /// <summary>
        /// Only Options becomes a repeated field; Value, ReadOnly and Default are passed as single
        /// values.
        /// </summary>
        public EnabledStatusCfg CreateEnabledStatusCfg(IEnabledStatusCfg c)
        {
            if (c is EnabledStatusCfg cfg)
                return cfg;

            return bo.CreateEnabledStatusCfg(
                CreateRepeatedField(c.Options),
                c.Value,
                c.ReadOnly,
                c.Default);
        }

        /// <summary>
        /// Uses the same options, value, read-only and default shape as CreateEnabledStatusCfg.
        /// </summary>
        public BoolCfg CreateBoolCfg(IBoolCfg c)
        {
            if (c is BoolCfg cfg)
                return cfg;

            return bo.CreateBoolCfg(
            CreateRepeatedField(c.Options),
            c.Value,
            c.ReadOnly,
            c.Default);
        }

        /// <summary>
        /// No collections are involved. Minimum, Maximum, Value, ReadOnly and Default are forwarded
        /// unchanged, so no range check between them happens at this layer.
        /// </summary>
        public IntegerCfg CreateIntegerCfg(IIntegerCfg c)
        {
            if (c is IntegerCfg cfg)
                return cfg;

            return bo.CreateIntegerCfg(
                c.Minimum,
                c.Maximum,
                c.Value,
                c.ReadOnly,
                c.Default);
        }

        /// <summary>
        /// Only FileName is carried over from a non-protobuf ISourceFile.
        /// </summary>
        public SourceFile CreateSourceFile(ISourceFile f)
        {
            if (f is SourceFile file)
                return file;

            return bo.CreateSourceFile(f.FileName);
        }

        public ProcessesTypeCfg CreateProcessesTypeCfg(IProcessesTypeCfg c)
        {
            if (c is ProcessesTypeCfg cfg)
                return cfg;

            return bo.CreateProcessesTypeCfg(
            CreateRepeatedField(c.Options),
            c.Value,
            c.ReadOnly,
            c.Default);
        }

        /// <summary>
        /// All ten contract properties are forwarded by position, so their order here must follow
        /// the parameter order of the factory method.
        /// </summary>
        public ProviderProperty CreateProviderProperty(IProviderProperty p)
        {
            if (p is ProviderProperty prop)
                return prop;

            var property = bo.CreateProviderProperty(
                p.Name,
                p.Id,
                p.DataType,
                p.Description,
                p.IsPublic,
                p.ReadOnly,
                p.DefaultValue,
                p.ResultPropertyName,
                p.ResultDataType,
                p.ResultIsGlobal);

            return property;
        }


        public FilePropertyDefinitionResult CreateFilePropertyDefinitionResult(IFilePropertyDefinitionResult r)
        {
            if(r is FilePropertyDefinitionResult result)
                return result;

            // Splitting this into an Impl method keeps the pass-through check apart from the
            // field-by-field build. The other result types follow the same split.
            return CreateFilePropertyDefinitionResultImpl(r);
        }

        private FilePropertyDefinitionResult CreateFilePropertyDefinitionResultImpl(IFilePropertyDefinitionResult r)
        {
            // The definition goes through CreateFileProperty, so a definition that already is a
            // protobuf FileProperty is reused as is.
            FileProperty fp = CreateFileProperty(r.FilePropertyDefinition);
            // A null Exception gives a null status through ?.; otherwise the ToStatus extension
            // turns the exception into a Google.Rpc.Status.
            Google.Rpc.Status stat = r.Exception?.ToStatus();

            return bo.CreateFilePropertyDefinitionResult(fp, r.Success, stat);
        }

        public FilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(IFilePropertyServiceCustomConfiguration c)
        {
            if (c is FilePropertyServiceCustomConfiguration configuration)
                return configuration;

            // The nested block configuration goes through CreateBlockPropertyCfg. Whenever c is
            // not already the protobuf type, BlockPropertyConfiguration must therefore be
            // non-null.
            return bo.CreateFilePropertyServiceCustomConfiguration(
                c.ProviderCustomConfigurationFilePath,
                CreateBlockPropertyCfg(c.BlockPropertyConfiguration));
        }

        public FilePropertyServiceCustomConfigurationMessage CreateFilePropertyServiceCustomConfigurationMessage(IFilePropertyServiceCustomConfiguration c)
        {
            // A null configuration is accepted here and reaches the factory as null, instead of
            // causing a property read on null inside CreateFilePropertyServiceCustomConfiguration.
            FilePropertyServiceCustomConfiguration config = c is null ? null : CreateFilePropertyServiceCustomConfiguration(c);

            return bo.CreateFilePropertyServiceCustomConfigurationMessage(config);
        }

        public GetFilePropertiesResult CreateGetFilePropertiesResult(IGetFilePropertiesResult r)
        {
            if (r is GetFilePropertiesResult result)
                return result;

            return CreateGetFilePropertiesResultImpl(r);
        }

        private GetFilePropertiesResult CreateGetFilePropertiesResultImpl(IGetFilePropertiesResult r)
        {
            // FileProperties has no null guard and must be non-null, because ConvertCollection
            // calls Select on it. ResultProperties may be null: ?. then leaves props null, and
            // that null is passed to the factory.
            var fileProps = CreateFilePropertiesRepeatedField(r.FileProperties);
            var props = r.ResultProperties?.Let(x => CreateProviderPropertyResultsRepeatedField(x));

            Google.Rpc.Status stat = r.Exception?.ToStatus();

            return bo.CreateGetFilePropertiesResult(fileProps, props, r.ProcessedStatus, stat);
        }

        public UpdateFilePropertiesResult CreateUpdatedFilePropertiesResult(IUpdateFilePropertiesResult r)
        {
            if (r is UpdateFilePropertiesResult result)
                return result;

            return CreateUpdateFilePropertiesResultImpl(r);
        }

        private UpdateFilePropertiesResult CreateUpdateFilePropertiesResultImpl(IUpdateFilePropertiesResult r)
        {
            // Both collections are optional here. For a missing list, ?. yields null, so the
            // factory can receive null for either one or both.
            var filePropertiesResult = r.UpdatedFileProperties?.Let(x => CreateUpdatedFilePropertiesRepeatedField(x));
            var providerPropertiesResult = r.ProviderPropertyResults?.Let(x => CreateProviderPropertyResultsRepeatedField(x));

            Google.Rpc.Status stat = r.Exception?.ToStatus();

            return bo.CreateUpdateFilePropertiesResult(filePropertiesResult, providerPropertiesResult, r.ProcessedStatus, stat);
        }

        public UpdateReferencesResult CreateUpdateReferencesResult(IUpdateReferencesResult r)
        {
            if (r is UpdateReferencesResult result)
                return result;

            return CreateUpdateReferencesResultImpl(r);
        }

        private UpdateReferencesResult CreateUpdateReferencesResultImpl(IUpdateReferencesResult r)
        {
            // Neither UpdatedReferences nor ResultProperties is null-guarded here, so both must be
            // non-null.
            var refs = CreateUpdatedFileReferenceRepeatedField(r.UpdatedReferences);
            var props = CreateProviderPropertyResultsRepeatedField(r.ResultProperties);

            Google.Rpc.Status stat = r.Exception?.ToStatus();

            return bo.CreateUpdateReferencesResult(refs, props, stat);
        }

        public GetReferencesResult CreateGetReferencesResult(IGetReferencesResult r)
        {
            if (r is GetReferencesResult result)
                return result;

            return CreateGetReferencesResultImpl(r);
        }

        private GetReferencesResult CreateGetReferencesResultImpl(IGetReferencesResult r)
        {
            var refs = CreateFileReferenceRepeatedField(r.References);
            var props = CreateProviderPropertyResultsRepeatedField(r.ResultProperties);

            Google.Rpc.Status stat = r.Exception?.ToStatus();

            // Besides the references, property results and status, IsCacheable is forwarded as the
            // last argument.
            return bo.CreateGetReferencesResult(refs, props, stat, r.IsCacheable);
        }

        public BlockPropertyCfg CreateBlockPropertyCfg(IBlockPropertyCfg c)
        {
            if (c is BlockPropertyCfg cfg)
                return cfg;

            // BlockFilterNames is copied element by element into a new repeated field and must be
            // non-null.
            return bo.CreateBlockPropertyCfg(
                c.SupportsBlockProperty,
                CreateRepeatedField(c.BlockFilterNames));
        }

        public UpdatedFileReference CreateUpdatedFileReference(IUpdatedFileReference r)
        {
            if (r is UpdatedFileReference uf)
                return uf;

            return CreateUpdatedFileReferenceImpl(r);
        }

        private UpdatedFileReference CreateUpdatedFileReferenceImpl(IUpdatedFileReference r)
        {
            var file = CreateFileReference(r.Reference);
            var status = r.Exception?.ToStatus();

            // The message is built with the UpdatedFileReference constructor directly rather than
            // through bo. The nested reference still passes through CreateFileReference, so an
            // existing protobuf FileReference is reused.
            return new UpdatedFileReference(file, r.Status, r.Description, status);
        }
               
        public FileReferenceIn CreateFileReferenceIn(IFileReferenceIn r)
        {
            if (r is FileReferenceIn fi)
                return fi;

            // Only RefId, Path and ProviderId are carried over.
            return bo.CreateFileReferenceIn(r.RefId, r.Path, r.ProviderId);
        }

        public FileReference CreateFileReference(IFileReference r)
        {
            if (r is FileReference fr)
                return fr;

            return CreateFileReferenceImpl(r);
        }

        private FileReference CreateFileReferenceImpl(IFileReference r)
        {
            // Metadata is optional. A null dictionary leaves meta null; otherwise its entries are
            // copied into a new MapField.
            var meta = r.Metadata?.Let(x => CreateMapField(x));

            return bo.CreateFileReference(r.RefId, r.Path, r.StoredPath, r.UpdateSupportType, meta);
        }
        #endregion

        #region Repeated Fields
        /// <summary>
        /// Maps each element through CreateProviderProperty. CreateProviderPropertyRepeatedField
        /// below does the same.
        /// </summary>
        public RepeatedField<ProviderProperty> CreateProviderPropertiesRepeatedField(IEnumerable<IProviderProperty> properties)
        {
            return ConvertCollectionToRepeatedField(properties, CreateProviderProperty);
        }

        public RepeatedField<FileProperty> CreateFilePropertiesRepeatedField(IEnumerable<IFileProperty> properties)
        {
            return ConvertCollectionToRepeatedField(properties, CreateFileProperty);
        }

        public RepeatedField<ProviderPropertyResult> CreateProviderPropertyResultsRepeatedField(IEnumerable<IProviderPropertyResult> results)
        {
            return ConvertCollectionToRepeatedField(results, CreateProviderPropertyResult);
        }        

        public RepeatedField<ProviderProperty> CreateProviderPropertyRepeatedField(IEnumerable<IProviderProperty> properties)
        {
            return ConvertCollectionToRepeatedField(properties, CreateProviderProperty);
        }

        public RepeatedField<UpdatedFileProperty> CreateUpdatedFilePropertiesRepeatedField(IEnumerable<IUpdatedFileProperty> p)
        {
            return ConvertCollectionToRepeatedField(p, CreateUpdatedFileProperty);
        }

        public RepeatedField<UpdatedFileReference> CreateUpdatedFileReferenceRepeatedField(IEnumerable<IUpdatedFileReference> r)
        {
            return ConvertCollectionToRepeatedField(r, CreateUpdatedFileReference);
        }

        public RepeatedField<FileReference> CreateFileReferenceRepeatedField(IEnumerable<IFileReference> r)
        {
            return ConvertCollectionToRepeatedField(r, CreateFileReference);
        }

        public RepeatedField<FileReferenceIn> CreateFileReferenceInRepeatedField(IEnumerable<IFileReferenceIn> r)
        {
            return ConvertCollectionToRepeatedField(r, CreateFileReferenceIn);
        }

        public RepeatedField<FilePropertyIn> CreateFilePropertiesInRepeatedField(IEnumerable<IFilePropertyIn> r)
        {
            return ConvertCollectionToRepeatedField(r, CreateFilePropertyIn);
        }

        /// <summary>
        /// Converts e to the target element type, then copies the result into a new RepeatedField.
        /// For example, a List&lt;IFileProperty&gt; holding one FileProperty and one other
        /// IFileProperty is not an IEnumerable&lt;FileProperty&gt;, so both elements pass through
        /// CreateFileProperty. The first comes back unchanged and the second is built by the
        /// factory, giving a field of 2.
        /// </summary>
        public RepeatedField<TConvertTo> ConvertCollectionToRepeatedField<TConvertTo, TConvertFrom>(IEnumerable<TConvertFrom> e, Func<TConvertFrom, TConvertTo> convertFunc)
        {
            var filePropertiesResult = ConvertCollection(e, convertFunc);

            return CreateRepeatedField(filePropertiesResult);
        }

        private IEnumerable<TConvertTo> ConvertCollection<TConvertTo, TConvertFrom>(IEnumerable<TConvertFrom> e, Func<TConvertFrom, TConvertTo> convertFunc)
        {
            // This whole-sequence shortcut skips convertFunc. For example, a FileProperty[] passed
            // as IEnumerable<IFileProperty> is returned unchanged, and its elements are then
            // copied into the repeated field by the caller.
            if (e is IEnumerable<TConvertTo> ce)
                return ce;

            // ToList runs eagerly, so every element is converted here exactly once, and an
            // exception from convertFunc surfaces at this call. A null e makes Select throw
            // ArgumentNullException.
            var result = e.Select(convertFunc).ToList();
            return result;
        }
        #endregion
        
        #region Filer Property Builders
        public FilePropertyIn CreateFilePropertyIn(IFilePropertyIn p)
        {
            if(p is FilePropertyIn cfg)
                return cfg;

            // Carries only PropId, PropSetId, PropertyDataType and Value, the fields needed to
            // request an update.
            return CreateFilePropertyInImpl(p);
        }

        private FilePropertyIn CreateFilePropertyInImpl(IFilePropertyIn p)
        {
            return bo.CreateFilePropertyIn(p.PropId, p.PropSetId, p.PropertyDataType, p.Value);
        }

        public FileProperty CreateFileProperty(IFileProperty p)
        {
            if(p is FileProperty fp)
                return fp;

            return CreateFilePropertyImpl(p);
        }

        private FileProperty CreateFilePropertyImpl(IFileProperty p)
        {
            // A property-level exception is turned into a status; when Exception is null, stat
            // stays null.
            Google.Rpc.Status stat = p.Exception?.ToStatus();

            // All fifteen values are passed by position and must follow the factory method's
            // parameter order.
            return bo.CreateFileProperty(
                p.PropId,
                p.PropSetId,
                p.PropertyDataType,
                p.Value,
                p.Name,
                p.DisplayName,
                p.ReadWrite,
                p.CanRemove,
                p.CanCreateNew,
                p.Classification,
                p.GlobalKey,
                p.Tag,
                p.ProviderId,
                p.IsDefined,
                stat);
        }

        public ProviderPropertyResult CreateProviderPropertyResult(IProviderPropertyResult r)
        {
            if (r is ProviderPropertyResult result)
                return result;

            // Name, Value, IsGlobal, Status and StatusMessage are forwarded unchanged.
            return bo.CreateProviderPropertyResult(
                r.Name , r.Value, r.IsGlobal, r.Status, r.StatusMessage);
        }

        public UpdatedFileProperty CreateUpdatedFileProperty(IUpdatedFileProperty p)
        {
            if (p is UpdatedFileProperty u)
                return u;

            return CreateUpdatedFilePropertyImpl(p);
        }

        private UpdatedFileProperty CreateUpdatedFilePropertyImpl(IUpdatedFileProperty p)
        {
            // The wrapped property is converted through CreateFileProperty, so p.Property must be
            // non-null unless it already is a FileProperty.
            var prop = CreateFileProperty(p.Property);
            Google.Rpc.Status stat = p.Exception?.ToStatus();

            return bo.CreateUpdatedFileProperty(prop, p.Status, p.Description, stat);
        }
        #endregion

        
        #region Context Builders

        public InitializationContext CreateInitializationContext(IInitializationContext c)
        {
            if (c is InitializationContext ctx)
                return ctx;

            return CreateInitializationContextImpl(c);
        }
        private InitializationContext CreateInitializationContextImpl(IInitializationContext c)
        {
            // The custom configuration is optional. When it is null, the factory receives null
            // instead of a converted configuration.
            var config = c.CustomConfiguration is null ? null : CreateCustomConfiguration(c.CustomConfiguration);

            // Logger and ConfigurationService are forwarded as the same objects, without
            // conversion.
            return bo.CreateInitializationContext(c.Logger, c.ConfigurationService, config);
        }

        public CustomConfiguration CreateCustomConfiguration(ICustomConfiguration c)
        {
            if (c is CustomConfiguration cfg)
                return cfg;

            // Only the custom configuration file path is carried over.
            return bo.CreateCustomConfiguration(c.ProviderCustomConfigurationFilePath);
        }
        #endregion

        #region Message Builders
        //These messages have the ability to spit out all the info a service could need in terms of properties for processing

        // Used when requesting the references from the FileReferenceService
        public GetReferencesMessage CreateGetReferencesMessage(ISourceFile file, IDictionary<string, string> properties)
        {
            // The file is reused or rebuilt through CreateSourceFile, and properties is copied
            // into a new MapField, so later changes to the dictionary do not reach the message.
            var source = CreateSourceFile(file);
            var props = CreateMapField(properties);

            return bo.CreateGetReferencesMessage(source, props);
        }

        // Used when requesting the properties from the FilePropertyService
        public PropertiesMessage CreatePropertiesMessage(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
        {
            // Values are copied into a repeated field and the property definitions are converted
            // element by element. The factory takes the values first here, the reverse of
            // CreateThisPropertiesMessage.
            var v = CreateRepeatedField(values);
            var p = CreateProviderPropertiesRepeatedField(properties);

            return bo.CreatePropertiesMessage(v, p);
        }

        // Used when updating the references nested in the file
        public UpdateReferencesMessage CreateUpdateReferencesMessage(ISourceFile file, IEnumerable<IFileReferenceIn> references, IDictionary<string, string> properties)
        {
            SourceFile source = CreateSourceFile(file);
            // Each incoming reference passes through CreateFileReferenceIn, so the field can mix
            // reused protobuf instances with newly built ones.
            RepeatedField<FileReferenceIn> refs = CreateFileReferenceInRepeatedField(references);
            MapField<string, string> props = CreateMapField(properties);

            return bo.CreateUpdateReferencesMessage(source, refs, props);
        }

        public RepeatedField<T> CreateRepeatedField<T>(IEnumerable<T> e)
        {
            // The collection initializer resolves to RepeatedField's Add overload that takes a
            // sequence. The new field therefore holds each element of e, not e as a single
            // element.
            return new RepeatedField<T> { e };
        }

        public MapField<T1, T2> CreateMapField<T1, T2>(IDictionary<T1, T2> d)
        {
            var map = new MapField<T1, T2>();
            // MapField.Add with a dictionary copies every entry into the new map. The returned map
            // does not share storage with d.
            map.Add(d);

            return map;
        }

        public CreateCustomPropertyDefinitionMessage CreateCreateCustomPropertyDefinitionMessage(string displayName, DataTypeEnum dataType)
        {
            // Pure forwarding; displayName and dataType reach the factory unchanged.
            return bo.CreateCreateCustomPropertyDefinitionMessage(displayName, dataType);
        }

        // Used when requesting the properties from the FilePropertyService
        public GetFilePropertiesMessage CreateGetFilePropertiesMessage(ISourceFile file, IDictionary<string, string> properties)
        {
            SourceFile source = CreateSourceFile(file);
            // The request carries the source file plus a copied map of properties.
            MapField<string, string> props = CreateMapField(properties);

            return bo.CreateGetFilePropertiesMessage(source, props);
        }

        // Used when requesting the prop def from the FilePropertyService
        public GetFilePropertyDefinitionMessage CreateGetFilePropertyDefinitionMessage(string propId, string propSetId, DataTypeEnum dataType)
        {
            // Pure forwarding of the property identifiers and data type to the factory.
            return bo.CreateGetFilePropertyDefinitionMessage(propId, propSetId, dataType);
        }

        // used for general all providers
        public ThisPropertiesMessage CreateThisPropertiesMessage(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
        {
            var p = CreateProviderPropertiesRepeatedField(properties);
            var v = CreateRepeatedField(values);

            // Here the factory takes the property definitions first and the values second, the
            // reverse of CreatePropertiesMessage.
            return bo.CreateThisPropertiesMessage(p, v);
        }

        // Used when updating the file properties in the file properties provider
        public UpdateFilePropertiesMessage CreateUpdateFilePropertiesMessage(ISourceFile file, IEnumerable<IFilePropertyIn> fileProperties, IDictionary<string, string> properties)
        {
            var source = CreateSourceFile(file);
            var fprops = CreateFilePropertiesInRepeatedField(fileProperties);
            var props = CreateMapField(properties);

            // The factory method called here is CreateUpdatedFilePropertiesMessage. It receives
            // the source, the converted incoming properties and the copied map, in that order.
            return bo.CreateUpdatedFilePropertiesMessage(source, fprops, props);
        }

        public FileReferenceServiceConfigurationMessage CreateFileReferenceServiceConfigurationMessage(IFileReferenceServiceConfiguration config)
        {
            // config must be non-null, and each settings object on it is converted through its
            // matching Create method. Settings that already are protobuf instances are reused.
            var fe = CreateStringsCfg(config.FilteredExtensions);
            var en = CreateEnabledStatusCfg(config.Enabled);
            var ca = CreateBoolCfg(config.CacheEnabled);
            var ts = CreateBoolCfg(config.ThreadSafe);
            var se = CreateStringsCfg(config.SupportedExtensions);
            var ue = CreateStringsCfg(config.UnsupportedExtensions);
            var pt = CreateIntegerCfg(config.Priority);
            // Properties is a method on the configuration, and its result is converted element by
            // element into ProviderProperty messages.
            var pc = CreateProviderPropertyRepeatedField(config.Properties());

            // The eight converted parts are passed positionally in this order: filtered
            // extensions, enabled, cache, thread-safe, supported, unsupported, priority,
            // properties. The two BoolCfg and three StringsCfg arguments share types, so a
            // reordering here would still compile while swapping settings.
            return bo.CreateFileReferenceServiceConfigurationMessage(fe, en, ca, ts, se, ue, pt, pc);
        }
        #endregion

    }
}

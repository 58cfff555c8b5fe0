/*
 * Builds view-side objects, such as configuration settings, file references, file properties and
 * operation results, from contract-side arguments, and hands them back typed as contract
 * interfaces. Most methods first convert each contract enum, object or collection to its view
 * counterpart through TypeConversionToMafExtensions, then call the view constructor. The internal
 * configuration methods hold that logic, and the explicit implementations of
 * IFileOperationProviderTypesFactory and IAddInFactory forward to them, so both interfaces share
 * one code path. None of these methods reads or writes instance state, so calls need no particular
 * order. The warning disable here pairs with the restore after the namespace.
 */
#pragma warning disable 1634, 1691  
namespace JALVIREX.Providers.MAF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.AddIn.Pipeline;
    using JALVIREX.Providers.Contracts;
    using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
    
    
    /// <summary>
    /// Provides factory methods for creating instances of various externally visible
    /// value types used for building provider configurations.
    /// </summary>
    public sealed partial class FileOperationProviderTypesFactory : IFileOperationProviderTypesFactory, JALVIREX.AddIns.Contracts.IAddInFactory
    {
        /// <summary>
        /// Initializes a new instance of the JALVIREX.Providers.MAF.FileOperationProviderTypesFactory
        /// class.
        /// </summary>
        public FileOperationProviderTypesFactory()
        {
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceCustomConfiguration
        /// type.
        /// </summary>
        /// <param name="configFileLocation">Type: System.String.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceCustomConfiguration.</returns>
        internal JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string configFileLocation)
        {
            // Single-argument overload: the location string goes to the view constructor
            // unchanged, and no block property configuration is supplied at this level. Both
            // explicit interface overloads that take only a location end up here.
            return new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceCustomConfiguration(configFileLocation);
        }
        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceCustomConfiguration
        /// type.
        /// </summary>
        /// <param name="configFileLocation">Type: System.String.</param>
        /// <param name="blockPropertyCfg">Type: JALVIREX.AddIns.Contracts.IBlockPropertyCfg.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceCustomConfiguration.</returns>
        internal JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string configFileLocation, JALVIREX.AddIns.Contracts.IBlockPropertyCfg blockPropertyCfg)
        {
            // The contract-side block configuration must become the view's own BlockPropertyCfg
            // type before the view constructor can accept it, so the conversion runs first and its
            // result is what gets stored, not the caller's object.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.BlockPropertyCfg mafBlockPropertyCfg = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertBlockPropertyCfgToMaf(blockPropertyCfg);
            // The location is passed through untouched; only the block configuration has been
            // translated. The explicit implementations of both factory interfaces that take a
            // block configuration route through this overload.
            return new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceCustomConfiguration(configFileLocation, mafBlockPropertyCfg);
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.BoolCfg
        /// type.
        /// </summary>
        /// <param name="options">Type: System.Collections.Generic.IEnumerable&lt;bool&gt;.</param>
        /// <param name="value">Type: System.Boolean.</param>
        /// <param name="readOnly">Type: System.Boolean.</param>
        /// <param name="defaultValue">Type: System.Boolean.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.BoolCfg.</returns>
        internal JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.BoolCfg CreateBoolCfg(System.Collections.Generic.IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue)
        {
            // Enumerable.ToList copies the options sequence into a new list, so a lazy or
            // later-changed caller sequence does not affect the built setting, and a null options
            // argument makes ToList throw ArgumentNullException before any object is created. The
            // value, readOnly and defaultValue arguments are forwarded as given; this method does
            // not check that value or defaultValue appear among the options.
            return new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.BoolCfg(System.Linq.Enumerable.ToList(options), value, readOnly, defaultValue);
        }
        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.EnabledStatusCfg
        /// type.
        /// </summary>
        /// <param name="options">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.EnabledStatus&gt;.</param>
        /// <param name="value">Type: JALVIREX.AddIns.Contracts.EnabledStatus.</param>
        /// <param name="readOnly">Type: System.Boolean.</param>
        /// <param name="defaultValue">Type: JALVIREX.AddIns.Contracts.EnabledStatus.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.EnabledStatusCfg.</returns>
        internal JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.EnabledStatusCfg CreateEnabledStatusCfg(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.EnabledStatus> options, JALVIREX.AddIns.Contracts.EnabledStatus value, bool readOnly, JALVIREX.AddIns.Contracts.EnabledStatus defaultValue)
        {
            // The contract EnabledStatus values are a separate type from the view EnabledStatus
            // enum, so each option is converted and the converted sequence is materialised into a
            // List, which is the form the view constructor takes.
            System.Collections.Generic.List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.EnabledStatus> mafOptions = System.Linq.Enumerable.ToList(JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertEnabledStatusCollectionToMaf(options));
            // The selected value and the default go through the single-value converter, not the
            // collection one, so each is converted on its own and may differ from every option in
            // the list.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.EnabledStatus mafValue = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertEnabledStatusToMaf(value);
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.EnabledStatus mafDefaultValue = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertEnabledStatusToMaf(defaultValue);
            // The three converted values and the untouched readOnly flag make up the new view
            // setting; nothing here validates that the converted value is one of the converted
            // options.
            return new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.EnabledStatusCfg(mafOptions, mafValue, readOnly, mafDefaultValue);
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.IntegerCfg
        /// type.
        /// </summary>
        /// <param name="minimum">Type: System.Int32.</param>
        /// <param name="maximum">Type: System.Int32.</param>
        /// <param name="value">Type: System.Int32.</param>
        /// <param name="readOnly">Type: System.Boolean.</param>
        /// <param name="defaultValue">Type: System.Int32.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.IntegerCfg.</returns>
        internal JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.IntegerCfg CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue)
        {
            // All five arguments reach the constructor unchanged and this method does not compare
            // them, so for example minimum 0, maximum 10, value 15 and defaultValue 5 are
            // forwarded exactly as passed; any range rule lives in the IntegerCfg constructor, not
            // here.
            return new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.IntegerCfg(minimum, maximum, value, readOnly, defaultValue);
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessesTypeCfg
        /// type.
        /// </summary>
        /// <param name="options">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.ProcessesType&gt;.</param>
        /// <param name="value">Type: JALVIREX.AddIns.Contracts.ProcessesType.</param>
        /// <param name="readOnly">Type: System.Boolean.</param>
        /// <param name="defaultValue">Type: JALVIREX.AddIns.Contracts.ProcessesType.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessesTypeCfg.</returns>
        internal JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessesTypeCfg CreateProcessesTypeCfg(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.ProcessesType> options, JALVIREX.AddIns.Contracts.ProcessesType value, bool readOnly, JALVIREX.AddIns.Contracts.ProcessesType defaultValue)
        {
            // Same pattern as the enabled-status setting: the contract ProcessesType options are
            // converted to the view ProcessesType enum and copied into a List, because the view
            // constructor takes a List of view values.
            System.Collections.Generic.List<JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessesType> mafOptions = System.Linq.Enumerable.ToList(JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProcessesTypeCollectionToMaf(options));
            // Value and default are converted one at a time with the single-value converter so the
            // constructor receives only view-side enum values.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessesType mafValue = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProcessesTypeToMaf(value);
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessesType mafDefaultValue = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProcessesTypeToMaf(defaultValue);
            // The readOnly flag is the only argument passed through without conversion.
            return new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessesTypeCfg(mafOptions, mafValue, readOnly, mafDefaultValue);
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.StringsCfg
        /// type.
        /// </summary>
        /// <param name="value">Type: System.Collections.Generic.IEnumerable&lt;string&gt;.</param>
        /// <param name="readOnly">Type: System.Boolean.</param>
        /// <param name="defaultValue">Type: System.Collections.Generic.IEnumerable&lt;string&gt;.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.StringsCfg.</returns>
        internal JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.StringsCfg CreateStringsCfg(System.Collections.Generic.IEnumerable<string> value, bool readOnly, System.Collections.Generic.IEnumerable<string> defaultValue)
        {
            // Strings need no type translation, so each sequence is only copied into a new List; a
            // null value or defaultValue sequence makes ToList throw ArgumentNullException.
            System.Collections.Generic.List<string> mafValue = System.Linq.Enumerable.ToList(value);
            System.Collections.Generic.List<string> mafDefaultValue = System.Linq.Enumerable.ToList(defaultValue);
            // The current value list and the default list are separate copies, so later changes to
            // one cannot show up in the other.
            return new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.StringsCfg(mafValue, readOnly, mafDefaultValue);
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IFileOperationProviderTypesFactory
        /// reference; it forwards to the internal single-argument overload.
        /// </summary>
        JALVIREX.AddIns.Contracts.IFilePropertyServiceCustomConfiguration IFileOperationProviderTypesFactory.CreateFilePropertyServiceCustomConfiguration(string configFileLocation)
        {
            // No cast is written here because the view configuration is returned straight through
            // as the interface type, which means the conversion is checked by the compiler rather
            // than at run time.
            return this.CreateFilePropertyServiceCustomConfiguration(configFileLocation);
        }

        /// <summary>
        /// Explicit implementation of the two-argument overload for
        /// IFileOperationProviderTypesFactory; the block configuration is converted inside the
        /// internal method, not here.
        /// </summary>
        JALVIREX.AddIns.Contracts.IFilePropertyServiceCustomConfiguration IFileOperationProviderTypesFactory.CreateFilePropertyServiceCustomConfiguration(string configFileLocation, JALVIREX.AddIns.Contracts.IBlockPropertyCfg blockPropertyCfg)
        {
            return this.CreateFilePropertyServiceCustomConfiguration(configFileLocation, blockPropertyCfg);
        }

        JALVIREX.AddIns.Contracts.IBoolCfg IFileOperationProviderTypesFactory.CreateBoolCfg(System.Collections.Generic.IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue)
        {
            // The explicit cast to IBoolCfg is checked at run time and throws InvalidCastException
            // if the view BoolCfg does not implement that contract interface.
            return ((JALVIREX.AddIns.Contracts.IBoolCfg)(this.CreateBoolCfg(options, value, readOnly, defaultValue)));
        }

        JALVIREX.AddIns.Contracts.IIntegerCfg IFileOperationProviderTypesFactory.CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue)
        {
            // Forwards all five integer-setting arguments in the same order as the internal method
            // and casts the view result to the contract interface.
            return ((JALVIREX.AddIns.Contracts.IIntegerCfg)(this.CreateIntegerCfg(minimum, maximum, value, readOnly, defaultValue)));
        }

        JALVIREX.AddIns.Contracts.IEnabledStatusCfg IFileOperationProviderTypesFactory.CreateEnabledStatusCfg(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.EnabledStatus> options, JALVIREX.AddIns.Contracts.EnabledStatus value, bool readOnly, JALVIREX.AddIns.Contracts.EnabledStatus defaultValue)
        {
            // Contract enum values are passed unconverted; the internal method performs the
            // translation to view values.
            return ((JALVIREX.AddIns.Contracts.IEnabledStatusCfg)(this.CreateEnabledStatusCfg(options, value, readOnly, defaultValue)));
        }

        JALVIREX.AddIns.Contracts.IProcessesTypeCfg IFileOperationProviderTypesFactory.CreateProcessesTypeCfg(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.ProcessesType> options, JALVIREX.AddIns.Contracts.ProcessesType value, bool readOnly, JALVIREX.AddIns.Contracts.ProcessesType defaultValue)
        {
            // Same forwarding as the enabled-status case, with conversion of the process types
            // left to the internal method.
            return ((JALVIREX.AddIns.Contracts.IProcessesTypeCfg)(this.CreateProcessesTypeCfg(options, value, readOnly, defaultValue)));
        }

        JALVIREX.AddIns.Contracts.IStringsCfg IFileOperationProviderTypesFactory.CreateStringsCfg(System.Collections.Generic.IEnumerable<string> options, bool readOnly, System.Collections.Generic.IEnumerable<string> defaultValue)
        {
            // The contract's first argument, named options here, lands in the internal method's
            // value parameter, so it becomes the setting's current list of strings.
            return ((JALVIREX.AddIns.Contracts.IStringsCfg)(this.CreateStringsCfg(options, readOnly, defaultValue)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderProperty
        /// type.
        /// </summary>
        /// <param name="name">Type: System.String.</param>
        /// <param name="id">Type: System.Guid.</param>
        /// <param name="dataType">Type: JALVIREX.AddIns.Contracts.PropertyDataType.</param>
        /// <param name="description">Type: System.String.</param>
        /// <param name="isPublic">Type: System.Boolean.</param>
        /// <param name="readOnly">Type: System.Boolean.</param>
        /// <param name="defaultValue">Type: System.String.</param>
        /// <param name="resultPropertyName">Type: System.String.</param>
        /// <param name="resultDataType">Type: JALVIREX.AddIns.Contracts.PropertyDataType.</param>
        /// <param name="resultIsGlobal">Type: System.Boolean.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderProperty.</returns>
        public JALVIREX.AddIns.Contracts.IProviderProperty CreateProviderProperty(string name, System.Guid id, JALVIREX.AddIns.Contracts.PropertyDataType dataType, string description, bool isPublic, bool readOnly, string defaultValue, string resultPropertyName, JALVIREX.AddIns.Contracts.PropertyDataType resultDataType, bool resultIsGlobal)
        {
            // The property's own data type and the data type of its result are separate contract
            // values, so each is converted independently; the same converter handles both.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.PropertyDataType mafDataType = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertPropertyDataTypeToMaf(dataType);
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.PropertyDataType mafResultDataType = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertPropertyDataTypeToMaf(resultDataType);
            // The string, Guid and Boolean arguments are passed through unchanged; only the two
            // data types were translated. The new view property is cast back to the contract
            // interface for the caller.
            return ((JALVIREX.AddIns.Contracts.IProviderProperty)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderProperty(name, id, mafDataType, description, isPublic, readOnly, defaultValue, resultPropertyName, mafResultDataType, resultIsGlobal)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileReference
        /// type.
        /// </summary>
        /// <param name="refId">Type: System.String.</param>
        /// <param name="path">Type: System.String.</param>
        /// <param name="storedPath">Type: System.String.</param>
        /// <param name="updateSupportType">Type: JALVIREX.AddIns.Contracts.UpdateSupport.</param>
        /// <param name="metadata">Type: System.Collections.Generic.IDictionary&lt;string, string&gt;.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileReference.</returns>
        public JALVIREX.AddIns.Contracts.IFileReference CreateFileReference(string refId, string path, string storedPath, JALVIREX.AddIns.Contracts.UpdateSupport updateSupportType, System.Collections.Generic.IDictionary<string, string> metadata)
        {
            // Only the update support kind needs translation; refId, path, storedPath and the
            // metadata dictionary are handed to the FileReference constructor as the caller
            // supplied them.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.UpdateSupport mafUpdateSupportType = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertUpdateSupportToMaf(updateSupportType);
            return ((JALVIREX.AddIns.Contracts.IFileReference)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.FileReference(refId, path, storedPath, mafUpdateSupportType, metadata)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileReferenceIn
        /// type.
        /// </summary>
        /// <param name="refId">Type: System.String.</param>
        /// <param name="path">Type: System.String.</param>
        /// <param name="providerId">Type: System.Nullable&lt;System.Guid&gt;.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileReferenceIn.</returns>
        public JALVIREX.AddIns.Contracts.IFileReferenceIn CreateFileReferenceIn(string refId, string path, System.Nullable<System.Guid> providerId)
        {
            // No enum or collection is involved, so the reference id, path and nullable provider
            // id go straight to the constructor; a null providerId is forwarded as null.
            return ((JALVIREX.AddIns.Contracts.IFileReferenceIn)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.FileReferenceIn(refId, path, providerId)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.GetReferencesResult
        /// type.
        /// </summary>
        /// <param name="references">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.IFileReference&gt;.</param>
        /// <param name="resultProperties">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.IProviderPropertyResult&gt;.</param>
        /// <param name="exception">Type: System.Exception.</param>
        /// <param name="isCacheable">Type: System.Boolean.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.GetReferencesResult.</returns>
        public JALVIREX.AddIns.Contracts.IGetReferencesResult CreateGetReferencesResult(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IFileReference> references, System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderPropertyResult> resultProperties, System.Exception exception, bool isCacheable)
        {
            // A null references sequence stays null instead of reaching the converter, so the
            // result can be built with no references, for example when only an exception is being
            // reported.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.FileReference[] mafReferences = ((references != null) ? JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertFileReferenceCollectionToMaf(references) : null);
            // The result properties get the same null guard: null is passed on as null, any other
            // sequence is converted to an array of view results.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult[] mafResultProperties = ((resultProperties != null) ? JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProviderPropertyResultCollectionToMaf(resultProperties) : null);
            // The exception and isCacheable flag are stored as given alongside the two converted
            // arrays.
            return ((JALVIREX.AddIns.Contracts.IGetReferencesResult)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.GetReferencesResult(mafReferences, mafResultProperties, exception, isCacheable)));
        }
        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.GetReferencesResult
        /// type.
        /// </summary>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.GetReferencesResult.</returns>
        public JALVIREX.AddIns.Contracts.IGetReferencesResult CreateGetReferencesResult()
        {
            // No constructor runs here: the value returned is whatever default yields for the view
            // GetReferencesResult type, cast to the contract interface.
            return ((JALVIREX.AddIns.Contracts.IGetReferencesResult)(default(JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.GetReferencesResult)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdateReferencesResult
        /// type.
        /// </summary>
        /// <param name="updatedReferences">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.IUpdatedFileReference&gt;.</param>
        /// <param name="resultProperties">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.IProviderPropertyResult&gt;.</param>
        /// <param name="exception">Type: System.Exception.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdateReferencesResult.</returns>
        public JALVIREX.AddIns.Contracts.IUpdateReferencesResult CreateUpdateReferencesResult(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IUpdatedFileReference> updatedReferences, System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderPropertyResult> resultProperties, System.Exception exception)
        {
            // Unlike the get-references result, the updated references are handed to the converter
            // without a null check, so the converter's own behaviour on null applies.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdatedFileReference[] mafUpdatedReferences = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertUpdatedFileReferenceCollectionToMaf(updatedReferences);
            // The result properties likewise go to the converter directly, without the null guard
            // used in the other result factories.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult[] mafResultProperties = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProviderPropertyResultCollectionToMaf(resultProperties);
            // The exception is attached unchanged next to the two converted arrays.
            return ((JALVIREX.AddIns.Contracts.IUpdateReferencesResult)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdateReferencesResult(mafUpdatedReferences, mafResultProperties, exception)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdatedFileReference
        /// type.
        /// </summary>
        /// <param name="reference">Type: JALVIREX.AddIns.Contracts.IFileReference.</param>
        /// <param name="status">Type: JALVIREX.AddIns.Contracts.FileState.</param>
        /// <param name="description">Type: System.String.</param>
        /// <param name="exception">Type: System.Exception.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdatedFileReference.</returns>
        public JALVIREX.AddIns.Contracts.IUpdatedFileReference CreateUpdatedFileReference(JALVIREX.AddIns.Contracts.IFileReference reference, JALVIREX.AddIns.Contracts.FileState status, string description, System.Exception exception)
        {
            // The contract reference is converted to the view FileReference so the updated record
            // holds a view-side object rather than the caller's contract instance.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.FileReference mafReference = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertFileReferenceToMaf(reference);
            // The contract FileState is translated to the view FileState enum, whose members are
            // NotProcessed, Updated, Failed and NoUpdateNeeded.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileState mafStatus = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertFileStateToMaf(status);
            // Description and exception are stored as given; the status and reference are the
            // converted values.
            return ((JALVIREX.AddIns.Contracts.IUpdatedFileReference)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.UpdatedFileReference(mafReference, mafStatus, description, exception)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FileProperty
        /// type.
        /// </summary>
        /// <param name="propId">Type: System.String.</param>
        /// <param name="propSetId">Type: System.String.</param>
        /// <param name="propertyDataType">Type: JALVIREX.AddIns.Contracts.DataTypeEnum.</param>
        /// <param name="value">Type: System.Object.</param>
        /// <param name="name">Type: System.String.</param>
        /// <param name="displayName">Type: System.String.</param>
        /// <param name="readWrite">Type: JALVIREX.AddIns.Contracts.ReadWriteEnum.</param>
        /// <param name="canRemove">Type: System.Boolean.</param>
        /// <param name="canCreateNew">Type: System.Boolean.</param>
        /// <param name="classification">Type: JALVIREX.AddIns.Contracts.ClassificationEnum.</param>
        /// <param name="globalKey">Type: System.String.</param>
        /// <param name="tag">Type: System.Object.</param>
        /// <param name="providerId">Type: System.String.</param>
        /// <param name="isDefined">Type: System.Boolean.</param>
        /// <param name="exception">Type: System.Exception.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FileProperty.</returns>
        public JALVIREX.AddIns.Contracts.IFileProperty CreateFileProperty(string propId, string propSetId, JALVIREX.AddIns.Contracts.DataTypeEnum propertyDataType, object value, string name, string displayName, JALVIREX.AddIns.Contracts.ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, JALVIREX.AddIns.Contracts.ClassificationEnum classification, string globalKey, object tag, string providerId, bool isDefined, System.Exception exception)
        {
            // Three contract enums on a file property, its data type, read-write mode and
            // classification, each need their own converter before the view constructor can take
            // them.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.DataTypeEnum mafPropertyDataType = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertDataTypeEnumToMaf(propertyDataType);
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.ReadWriteEnum mafReadWrite = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertReadWriteEnumToMaf(readWrite);
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.ClassificationEnum mafClassification = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertClassificationEnumToMaf(classification);
            // The remaining twelve arguments, including the untyped value and tag objects, are
            // forwarded unchanged, in the same order as the method's parameters.
            return ((JALVIREX.AddIns.Contracts.IFileProperty)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FileProperty(propId, propSetId, mafPropertyDataType, value, name, displayName, mafReadWrite, canRemove, canCreateNew, mafClassification, globalKey, tag, providerId, isDefined, exception)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FilePropertyIn
        /// type.
        /// </summary>
        /// <param name="propId">Type: System.String.</param>
        /// <param name="propSetId">Type: System.String.</param>
        /// <param name="propertyDataType">Type: JALVIREX.AddIns.Contracts.DataTypeEnum.</param>
        /// <param name="value">Type: System.Object.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FilePropertyIn.</returns>
        public JALVIREX.AddIns.Contracts.IFilePropertyIn CreateFilePropertyIn(string propId, string propSetId, JALVIREX.AddIns.Contracts.DataTypeEnum propertyDataType, object value)
        {
            // Only the data type needs translation; the value object is forwarded as is, so it
            // must already match whatever the converted data type expects.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.DataTypeEnum mafPropertyDataType = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertDataTypeEnumToMaf(propertyDataType);
            return ((JALVIREX.AddIns.Contracts.IFilePropertyIn)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FilePropertyIn(propId, propSetId, mafPropertyDataType, value)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FilePropertyDefinitionResult
        /// type.
        /// </summary>
        /// <param name="filePropertyDefinition">Type: JALVIREX.AddIns.Contracts.IFileProperty.</param>
        /// <param name="success">Type: System.Boolean.</param>
        /// <param name="exception">Type: System.Exception.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FilePropertyDefinitionResult.</returns>
        public JALVIREX.AddIns.Contracts.IFilePropertyDefinitionResult CreateFilePropertyDefinitionResult(JALVIREX.AddIns.Contracts.IFileProperty filePropertyDefinition, bool success, System.Exception exception)
        {
            // The property definition is converted inline to the view FileProperty; success and
            // exception are stored unchanged.
            return ((JALVIREX.AddIns.Contracts.IFilePropertyDefinitionResult)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FilePropertyDefinitionResult(JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertFilePropertyToMaf(filePropertyDefinition), success, exception)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdatedFileProperty
        /// type.
        /// </summary>
        /// <param name="property">Type: JALVIREX.AddIns.Contracts.IFileProperty.</param>
        /// <param name="status">Type: JALVIREX.AddIns.Contracts.FileState.</param>
        /// <param name="description">Type: System.String.</param>
        /// <param name="exception">Type: System.Exception.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdatedFileProperty.</returns>
        public JALVIREX.AddIns.Contracts.IUpdatedFileProperty CreateUpdatedFileProperty(JALVIREX.AddIns.Contracts.IFileProperty property, JALVIREX.AddIns.Contracts.FileState status, string description, System.Exception exception)
        {
            // Converts the contract property to its view form so the updated record refers to a
            // view-side FileProperty.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FileProperty mafProperty = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertFilePropertyToMaf(property);
            // Uses the same FileState converter as the updated file reference, so both kinds of
            // update report states from one enum.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileState mafStatus = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertFileStateToMaf(status);
            return ((JALVIREX.AddIns.Contracts.IUpdatedFileProperty)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdatedFileProperty(mafProperty, mafStatus, description, exception)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdateFilePropertiesResult
        /// type.
        /// </summary>
        /// <param name="updatedFileProperties">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.IUpdatedFileProperty&gt;.</param>
        /// <param name="providerPropertyResults">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.IProviderPropertyResult&gt;.</param>
        /// <param name="processedStatus">Type: JALVIREX.AddIns.Contracts.ProcessedStatus.</param>
        /// <param name="exception">Type: System.Exception.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdateFilePropertiesResult.</returns>
        public JALVIREX.AddIns.Contracts.IUpdateFilePropertiesResult CreateUpdateFilePropertiesResult(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IUpdatedFileProperty> updatedFileProperties, System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderPropertyResult> providerPropertyResults, JALVIREX.AddIns.Contracts.ProcessedStatus processedStatus, System.Exception exception)
        {
            // A null sequence of updated properties stays null and skips the converter; otherwise
            // it becomes an array of view UpdatedFileProperty objects.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdatedFileProperty[] mafUpdatedFileProperties = ((updatedFileProperties != null) ? JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertUpdatedFilePropertyCollectionToMaf(updatedFileProperties) : null);
            // Provider property results get the same null guard before conversion.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult[] mafProviderPropertyResults = ((providerPropertyResults != null) ? JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProviderPropertyResultCollectionToMaf(providerPropertyResults) : null);
            // The processed status is an enum and always goes through its converter; there is no
            // null case for it.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessedStatus mafProcessedStatus = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProcessedStatusToMaf(processedStatus);
            return ((JALVIREX.AddIns.Contracts.IUpdateFilePropertiesResult)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.UpdateFilePropertiesResult(mafUpdatedFileProperties, mafProviderPropertyResults, mafProcessedStatus, exception)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.GetFilePropertiesResult
        /// type.
        /// </summary>
        /// <param name="fileProperties">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.IFileProperty&gt;.</param>
        /// <param name="resultProperties">Type: System.Collections.Generic.IEnumerable&lt;JALVIREX.AddIns.Contracts.IProviderPropertyResult&gt;.</param>
        /// <param name="processedStatus">Type: JALVIREX.AddIns.Contracts.ProcessedStatus.</param>
        /// <param name="exception">Type: System.Exception.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.GetFilePropertiesResult.</returns>
        public JALVIREX.AddIns.Contracts.IGetFilePropertiesResult CreateGetFilePropertiesResult(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IFileProperty> fileProperties, System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.IProviderPropertyResult> resultProperties, JALVIREX.AddIns.Contracts.ProcessedStatus processedStatus, System.Exception exception)
        {
            // The file properties are converted without a null check, while the result properties
            // on the next line are guarded, so only the second argument is handled as optional
            // here.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FileProperty[] mafFileProperties = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertFilePropertyCollectionToMaf(fileProperties);
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult[] mafResultProperties = ((resultProperties != null) ? JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProviderPropertyResultCollectionToMaf(resultProperties) : null);
            // The processed status is translated with the same converter as in the update result.
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessedStatus mafProcessedStatus = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion.TypeConversionToMafExtensions.ConvertProcessedStatusToMaf(processedStatus);
            return ((JALVIREX.AddIns.Contracts.IGetFilePropertiesResult)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.GetFilePropertiesResult(mafFileProperties, mafResultProperties, mafProcessedStatus, exception)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult
        /// type.
        /// </summary>
        /// <param name="name">Type: System.String.</param>
        /// <param name="value">Type: System.String.</param>
        /// <param name="isGlobal">Type: System.Boolean.</param>
        /// <param name="status">Type: System.Nullable&lt;System.Diagnostics.TraceEventType&gt;.</param>
        /// <param name="statusMessage">Type: System.String.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult.</returns>
        public JALVIREX.AddIns.Contracts.IProviderPropertyResult CreateProviderPropertyResult(string name, string value, bool isGlobal, System.Nullable<System.Diagnostics.TraceEventType> status, string statusMessage)
        {
            // TraceEventType is a framework type shared by both sides, so the nullable status
            // needs no conversion and a null status stays null.
            return ((JALVIREX.AddIns.Contracts.IProviderPropertyResult)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult(name, value, isGlobal, status, statusMessage)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.SourceFile
        /// type.
        /// </summary>
        /// <param name="name">Type: System.String.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.SourceFile.</returns>
        public JALVIREX.AddIns.Contracts.ISourceFile CreateSourceFile(string name)
        {
            // The source file is built from its name alone, with no conversion.
            return ((JALVIREX.AddIns.Contracts.ISourceFile)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.SourceFile(name)));
        }

        /// <summary>
        /// Creates an instance of the JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.BlockPropertyCfg
        /// type.
        /// </summary>
        /// <param name="supportsBlockProperty">Type: System.Boolean.</param>
        /// <param name="blockFilterNames">Type: System.Collections.Generic.IEnumerable&lt;string&gt;.</param>
        /// <returns>Type: JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.BlockPropertyCfg.</returns>
        public JALVIREX.AddIns.Contracts.IBlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, System.Collections.Generic.IEnumerable<string> blockFilterNames)
        {
            // The filter names are copied into a new List; a null blockFilterNames sequence makes
            // ToList throw ArgumentNullException. The supportsBlockProperty flag is stored as
            // given.
            return ((JALVIREX.AddIns.Contracts.IBlockPropertyCfg)(new JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.BlockPropertyCfg(supportsBlockProperty, System.Linq.Enumerable.ToList(blockFilterNames))));
        }

        /// <summary>
        /// IAddInFactory declares the same factory operations under its own signatures, and each
        /// explicit implementation below forwards to the same internal method as the
        /// IFileOperationProviderTypesFactory version, so both interfaces yield identical objects.
        /// </summary>
        JALVIREX.AddIns.Contracts.IFilePropertyServiceCustomConfiguration JALVIREX.AddIns.Contracts.IAddInFactory.CreateFilePropertyServiceCustomConfiguration(string providerCustomCfgFilePath, JALVIREX.AddIns.Contracts.IBlockPropertyCfg blockPropertyCfg)
        {
            // The path argument is passed as the configuration location, and the block
            // configuration is converted inside the internal method.
            return this.CreateFilePropertyServiceCustomConfiguration(providerCustomCfgFilePath, blockPropertyCfg);
        }

        JALVIREX.AddIns.Contracts.IFilePropertyServiceCustomConfiguration JALVIREX.AddIns.Contracts.IAddInFactory.CreateFilePropertyServiceCustomConfiguration(string configFileLocation)
        {
            // Single-argument variant, forwarding to the overload that supplies no block
            // configuration.
            return this.CreateFilePropertyServiceCustomConfiguration(configFileLocation);
        }

        JALVIREX.AddIns.Contracts.IEnabledStatusCfg JALVIREX.AddIns.Contracts.IAddInFactory.CreateEnabledStatusCfg(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.EnabledStatus> options, JALVIREX.AddIns.Contracts.EnabledStatus value, bool isReadOnly, JALVIREX.AddIns.Contracts.EnabledStatus defaultValue)
        {
            // The interface names the flag isReadOnly; it lands in the internal method's readOnly
            // parameter.
            return ((JALVIREX.AddIns.Contracts.IEnabledStatusCfg)(this.CreateEnabledStatusCfg(options, value, isReadOnly, defaultValue)));
        }

        JALVIREX.AddIns.Contracts.IBoolCfg JALVIREX.AddIns.Contracts.IAddInFactory.CreateBoolCfg(System.Collections.Generic.IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue)
        {
            // Forwards unchanged and casts the view BoolCfg to the contract interface, which is
            // checked at run time.
            return ((JALVIREX.AddIns.Contracts.IBoolCfg)(this.CreateBoolCfg(options, value, readOnly, defaultValue)));
        }

        JALVIREX.AddIns.Contracts.IStringsCfg JALVIREX.AddIns.Contracts.IAddInFactory.CreateStringsCfg(System.Collections.Generic.IEnumerable<string> options, bool readOnly, System.Collections.Generic.IEnumerable<string> defaultValue)
        {
            // As in the other factory interface, the options argument becomes the internal
            // method's current value list.
            return ((JALVIREX.AddIns.Contracts.IStringsCfg)(this.CreateStringsCfg(options, readOnly, defaultValue)));
        }

        JALVIREX.AddIns.Contracts.IIntegerCfg JALVIREX.AddIns.Contracts.IAddInFactory.CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue)
        {
            // Integer arguments are forwarded in the same order; no range check is added on this
            // path.
            return ((JALVIREX.AddIns.Contracts.IIntegerCfg)(this.CreateIntegerCfg(minimum, maximum, value, readOnly, defaultValue)));
        }

        JALVIREX.AddIns.Contracts.IProcessesTypeCfg JALVIREX.AddIns.Contracts.IAddInFactory.CreateProcessesTypeCfg(System.Collections.Generic.IEnumerable<JALVIREX.AddIns.Contracts.ProcessesType> options, JALVIREX.AddIns.Contracts.ProcessesType value, bool readOnly, JALVIREX.AddIns.Contracts.ProcessesType defaultValue)
        {
            // Contract process types are forwarded as given and converted to view values by the
            // internal method.
            return ((JALVIREX.AddIns.Contracts.IProcessesTypeCfg)(this.CreateProcessesTypeCfg(options, value, readOnly, defaultValue)));
        }
    }
}
#pragma warning restore 1634, 1691

/*
 * Reads and writes file properties through the Document Manager. GetProperties opens the file
 * read-only and collects summary properties in two passes, the configured summary set and then the
 * remaining known ids, followed by every custom property. Any failure during that read discards
 * everything and returns an empty result marked ProcessedWithErrors. UpdateProperties opens the
 * file for writing and turns each incoming value into a string. It resolves each property's
 * definition and sends it either to one of five writable summary fields or to the custom-property
 * path. It records an outcome per property and saves once at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CaldeLio.SWDMProvider;
using CaldeLio.SWDMProvider.Enums;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.Common.Utils;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    public class FilePropertyService : IFilePropertyService
    {
        private readonly ILogging _logging;
        private readonly IFilePropertyUtility _filePropertyUtility;
        private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
        
        public FilePropertyService(
            IFilePropertyUtility filePropertyUtility,
            IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            ILogging logging)
        {
            _filePropertyUtility = filePropertyUtility ?? throw new ArgumentNullException(nameof(filePropertyUtility));
            _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
            _logging = logging ?? throw new ArgumentNullException(nameof(logging));

            // The caller gets the same load-error message whether Instance is null or accessing it
            // throws, because the catch replaces both cases.
            try
            {
                if (DocumentManager.Instance == null)
                {
                    throw new Exception(Resource.SolidworksDocumentManagerLoadError);
                }
            }
            catch (Exception)
            {
                throw new Exception(Resource.SolidworksDocumentManagerLoadError);
            }
        }

        /// <summary>
        /// The read succeeds as a whole or not at all: a failure to open or to read returns empty
        /// arrays with the exception attached.
        /// </summary>
        public IGetFilePropertiesResult GetProperties(ISourceFile file, IProviderPropertyManager propertyManagerInstance, IFilePropertyCfgMgr propertyCfg, string providerId)
        {
            if (propertyManagerInstance == null)
            {
                throw new ArgumentNullException(nameof(propertyManagerInstance));
            }

            if (propertyCfg == null)
            {
                throw new ArgumentNullException(nameof(propertyCfg));
            }

            var fileProps = new List<IFileProperty>();
            var providerResults = new List<IProviderPropertyResult>();

            DocumentHelper document = null;
            try
            {
                // Opened read-only; a failure to open, such as NotFound or NoLicense, is returned
                // as the result's exception rather than thrown.
                document = new DocumentHelper(_logging, file.FileName, true);
            }
            catch (Exception ex)
            {
                return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(Array.Empty<IFileProperty>(),
                    Array.Empty<IProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, ex);
            }

            // The using block closes the document even when the catch below returns early.
            using (document)
            {
                try
                {
                    // Summary properties are read before custom ones. An exception from either
                    // step, such as an unmapped custom type, throws away the properties already
                    // collected.
                    GetSummaryProperties(propertyCfg, providerId, fileProps, document);
                    GetCustomProperties(propertyCfg, providerId, fileProps, document);
                }
                catch (Exception ex)
                {
                    return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(Array.Empty<IFileProperty>(),
                        Array.Empty<IProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, ex);
                }
            }

            // Success carries the collected properties with a null exception.
            return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(fileProps, providerResults,
                ProcessedStatus.Processed, null);
        }

        /// <summary>
        /// The returned list holds one entry per incoming property, marked Updated, NotProcessed or
        /// Failed. The overall status is ProcessedWithErrors only when opening or saving fails.
        /// </summary>
        public IUpdateFilePropertiesResult UpdateProperties(ISourceFile file, IFileProperty[] fileProperties,
            IFilePropertyService filePropSvc, IProviderPropertyManager propertyManagerInstance,
            IFilePropertyCfgMgr propertyCfg)
        {
            var fileProps = new List<IUpdatedFileProperty>();
            var providerResults = new List<IProviderPropertyResult>();

            Exception exception = null;
            // A null or empty request returns Processed with an empty list and never opens the
            // file.
            if (fileProperties == null || fileProperties.Count() < 1)
            {
                return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(
                    new SimpleArray<IUpdatedFileProperty>(fileProps.ToArray()), providerResults,
                    ProcessedStatus.Processed, exception);
            }

            DocumentHelper document = null;
            try
            {
                // Opened writable, so a read-only file fails here with the ReadOnly message and no
                // property is touched.
                document = new DocumentHelper(_logging, file.FileName, false);          
            }
            catch (Exception ex)
            {
                return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(
                        new SimpleArray<IUpdatedFileProperty>(fileProps.ToArray()), providerResults,
                        ProcessedStatus.ProcessedWithErrors, ex);
            }

            using (document)
            {
                try
                {
                    foreach (var fileSourceProperty in fileProperties)
                    {
                        try
                        {
                            // Only ReadAndWrite properties are written; any other access mode is
                            // recorded as Failed with the not-supported message.
                            if (fileSourceProperty.ReadWrite != ReadWriteEnum.ReadAndWrite)
                            {
                                fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, string.Empty,
                                        new Exception(Resource.UpdatePropertyFailed_UpdateNotSupported)));
                                continue;
                            }
                            
                            IUpdatedFileProperty updatedFileProperty;
                            var newPropValue = string.Empty;
                            // Numbers use the invariant culture, so 1.5 becomes "1.5" on any
                            // machine. Dates use the current culture, and other types use
                            // ToString; a null value becomes an empty string.
                            switch (fileSourceProperty.PropertyDataType)
                            {
                                case DataTypeEnum.Numeric:
                                    newPropValue = fileSourceProperty.Value == null
                                        ? string.Empty
                                        : Convert.ToString(fileSourceProperty.Value,
                                            CultureInfo.InvariantCulture);
                                    break;
                                case DataTypeEnum.DateTime:
                                    newPropValue = fileSourceProperty.Value == null ? string.Empty : Convert.ToString(fileSourceProperty.Value,
                                        CultureInfo.CurrentCulture);
                                    break;
                                default:
                                    newPropValue = fileSourceProperty.Value == null ? string.Empty : fileSourceProperty.Value.ToString();
                                    break;
                            }

                            // The definition is looked up from the property's own ids, type and
                            // provider. A failed lookup records the exception it returned and
                            // moves on to the next property.
                            var val = propertyCfg.GetFilePropertyDefinition(fileSourceProperty.PropId,
                                fileSourceProperty.PropSetId, fileSourceProperty.PropertyDataType,
                                fileSourceProperty.ProviderId);
                            if (!val.Success)
                            {
                                fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, string.Empty,
                                        val.Exception));
                                continue;
                            }

                            
                            // Set ids are compared ignoring case.
                            if (string.Compare(val.FilePropertyDefinition.PropSetId,
                                PropertySetIdDefinitions.MicrosoftSummaryId, true) == 0)
                            {
                                // PropId is matched against the enum value written as a decimal
                                // string, so Author (0x04) must arrive as "4". Only Author,
                                // Comments, Keywords, Subject and Title can be written.
                                if (val.FilePropertyDefinition.PropId.Equals(((long)FilePropertyService.SummaryInfoProperty.PIDSI_Author).ToString()))
                                {
                                    // ShouldUpdateProperty always produces the result entry; the
                                    // setter runs only when the value actually changed.
                                    if (ShouldUpdateProperty(document.m_document.Author, newPropValue,
                                        fileSourceProperty, out updatedFileProperty))
                                    {
                                        document.m_document.Author = newPropValue;
                                    }
                                    fileProps.Add(updatedFileProperty);                                    
                                }
                                else if (val.FilePropertyDefinition.PropId.Equals(((long)FilePropertyService.SummaryInfoProperty.PIDSI_Comments).ToString()))
                                {
                                    if (ShouldUpdateProperty(document.m_document.Comments, newPropValue,
                                        fileSourceProperty, out updatedFileProperty))
                                    {
                                        document.m_document.Comments = newPropValue;
                                    }
                                    fileProps.Add(updatedFileProperty);
                                }
                                else if (val.FilePropertyDefinition.PropId.Equals(((long)FilePropertyService.SummaryInfoProperty.PIDSI_Keywords).ToString()))
                                {
                                    if (ShouldUpdateProperty(document.m_document.Keywords, newPropValue,
                                        fileSourceProperty, out updatedFileProperty))
                                    {
                                        document.m_document.Keywords = newPropValue;
                                    }
                                    fileProps.Add(updatedFileProperty); 
                                }
                                else if (val.FilePropertyDefinition.PropId.Equals(((long)FilePropertyService.SummaryInfoProperty.PIDSI_Subject).ToString()))
                                {
                                    if (ShouldUpdateProperty(document.m_document.Subject, newPropValue,
                                        fileSourceProperty, out updatedFileProperty))
                                    {
                                        document.m_document.Subject = newPropValue;
                                    }
                                    fileProps.Add(updatedFileProperty); 
                                }
                                else if (val.FilePropertyDefinition.PropId.Equals(((long)FilePropertyService.SummaryInfoProperty.PIDSI_Title).ToString()))
                                {
                                    if (ShouldUpdateProperty(document.m_document.Title, newPropValue,
                                        fileSourceProperty, out updatedFileProperty))
                                    {
                                        document.m_document.Title = newPropValue;
                                    }
                                    fileProps.Add(updatedFileProperty); 
                                }
                                else
                                {
                                    // Other summary ids, such as LastAuthor or Created, are
                                    // recorded as not supported for update.
                                    fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, string.Empty,
                                        new Exception(Resource.UpdatePropertyFailed_UpdateNotSupported)));
                                }
                            }
                            else if (string.Compare(val.FilePropertyDefinition.PropSetId,
                                PropertySetIdDefinitions.CustomPropertySetId, true) == 0)
                            {
                                // Custom properties add their own outcome entry to fileProps
                                // inside CreateOrUpdateCustomProperty.
                                CreateOrUpdateCustomProperty(fileProps, document, fileSourceProperty, newPropValue);
                            }
                            else
                            {
                                // Property sets other than summary and custom cannot be updated.
                                fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, string.Empty,
                                    new Exception(Resource.UpdatePropertyFailed_UpdateNotSupported)));
                            }
                        }
                        catch (Exception ex)
                        {
                            // This per-property catch records the failure and keeps the loop going
                            // for the rest.
                            fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, string.Empty, ex));
                        }
                    }

                    // Save runs once after the loop, even when no property changed. If it throws,
                    // the entries already marked Updated stay in the list while the status becomes
                    // ProcessedWithErrors.
                    document.Save();
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
            }

            return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(new SimpleArray<IUpdatedFileProperty>(fileProps.ToArray()), providerResults,
                exception == null ? ProcessedStatus.Processed : ProcessedStatus.ProcessedWithErrors, exception);
        }

        /// <summary>
        /// Adds exactly one outcome entry to fileProps for the property on every path, including
        /// the exception path.
        /// </summary>
        private void CreateOrUpdateCustomProperty(List<IUpdatedFileProperty> fileProps, DocumentHelper docHelper,
            IFileProperty fileSourceProperty, string newPropValue)
        {
            try
            {
                // Fetched first so that an existing property with the same name and type can be
                // found below.
                var customProps = docHelper.m_document.GetCustomProperties();


                CustomInfoType customInfoTypeEnumVal = getCustomInfoTypeEnum(fileSourceProperty.PropertyDataType);
                // A data type with no custom-property mapping is rejected before anything is
                // written.
                if (customInfoTypeEnumVal == CustomInfoType.Unknown)
                {
                    fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, Resource.FilePropertyUnknownDatatype, null));
                    return;
                }

                // Yes/No values must parse as a boolean after lowercasing: "True" becomes "true"
                // and passes, while "yes" or "1" fails.
                if (customInfoTypeEnumVal == CustomInfoType.YesOrNo && !Boolean.TryParse(newPropValue.ToLower(), out var b))
                {
                    fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, Resource.FilePropertyInvalidBooleanValue, null));
                    return;
                }

                // The match needs the exact, case-sensitive name and the same type. A same-named
                // property of another type is not found, so the code falls through to the create
                // branch.
                var existingCustomProp = customProps != null ? customProps.FirstOrDefault(x => x.Name.Equals(fileSourceProperty.Name) && x.Type.Equals(customInfoTypeEnumVal)) : null;
                if (existingCustomProp != null)
                {
                    // An unchanged value is reported as NotProcessed and nothing is written.
                    if (String.Compare(existingCustomProp.StringValue, newPropValue) == 0)
                    {
                        fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.NotProcessed, Resource.UpdatePropertyNotProcessed_SameValueForUpdate,
                            null));
                    }
                    else
                    {
                        // The existing property's name is kept and only the value is replaced.
                        var customProp = new CustomProperty(existingCustomProp.Name, customInfoTypeEnumVal,
                            newPropValue);
                        docHelper.m_document.SetCustomProperty(customProp);
                        fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Updated, string.Empty, null));
                    }
                }
                else if (fileSourceProperty.CanCreateNew)
                {
                    // A new property is created under DisplayName, while the lookup above matched
                    // on Name.
                    var customProp = new CustomProperty(fileSourceProperty.DisplayName, customInfoTypeEnumVal,
                        newPropValue);
                    // A false return from AddCustomProperty becomes a Failed entry instead of an
                    // exception.
                    if (docHelper.m_document.AddCustomProperty(customProp))
                    {
                        fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Updated, string.Empty, null));
                    }
                    else
                    {
                        fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, Resource.AddCustomPropertyFailed, null));
                    }
                }
                else
                {
                    // The property is missing and the configuration forbids creating it.
                    fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, Resource.Config_CanCreateNewIsFalse,
                        null));
                }
            }
            catch (Exception ex)
            {
                fileProps.Add(CreateUpdatedFileProperty(fileSourceProperty, FileState.Failed, string.Empty, ex));
            }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "Draft" to "draft" counts as a change.
        /// The out entry is set on both paths.
        /// </summary>
        private bool ShouldUpdateProperty(string source, string destination, IFileProperty fileProperty,
            out IUpdatedFileProperty updatedFileProperty)
        {
            if (source.Equals(destination))
            {
                updatedFileProperty = CreateUpdatedFileProperty(fileProperty,
                    FileState.NotProcessed,
                    Resource.UpdatePropertyNotProcessed_SameValueForUpdate, null);
                return false;
            }

            updatedFileProperty = CreateUpdatedFileProperty(fileProperty, FileState.Updated, string.Empty, null);

            return true;
        }

        /// <summary>
        /// Wraps the factory so every outcome is built the same way.
        /// </summary>
        private IUpdatedFileProperty CreateUpdatedFileProperty(IFileProperty propDef, FileState status,
            string description, Exception ex)
        {
            return _fileOperationProviderTypesFactory.CreateUpdatedFileProperty(propDef, status, description, ex);
        }

        /// <summary>
        /// The first pass takes ids from the configured summary set. The second pass, which runs
        /// only when unknown sets are supported, adds the enum ids not yet collected.
        /// </summary>
        private void GetSummaryProperties(IFilePropertyCfgMgr propertyCfg, string providerId, List<IFileProperty> fileProps, DocumentHelper docHelper)
        {
            // Uses the first known configuration whose set id equals the summary id exactly, with
            // a case-sensitive check, unlike the case-insensitive check in UpdateProperties.
            var knownPropSetdefinition =
                propertyCfg.KnownPropertySetConfigurations.Values.FirstOrDefault(x =>
                    x.PropSetId == PropertySetIdDefinitions.MicrosoftSummaryId);

            if (knownPropSetdefinition != null && knownPropSetdefinition.FilePropDefs != null)
            {
                foreach (var filePropDef in knownPropSetdefinition.FilePropDefs.Where(x => x != null))
                {
                    var result = propertyCfg.GetFilePropertyDefinition(filePropDef.Id, knownPropSetdefinition.PropSetId, filePropDef.DataType, providerId);
                    if (result.Success)
                    {
                        var fileProperty = result.FilePropertyDefinition;
                        // A false return from GetPropValue means the id parsed but has no reader.
                        // That property is left out, while ids that do not parse are added with a
                        // null value.
                        if (GetPropValue(filePropDef.Id, docHelper, out var val, out var ex))
                        {
                            fileProperty.Value = val;
                            // A thumbnail read error is attached to the property, but the property
                            // is still returned.
                            if (ex != null)
                            {
                                fileProperty.Exception = ex;
                            }
                            fileProps.Add(fileProperty);
                        }
                    }
                    else
                    {
                        // Definition failures are handed to the utility and do not stop the loop.
                        _filePropertyUtility.HandleFilePropertyDefinitionResultException(result.Exception, result.FilePropertyDefinition);
                    }
                }
            }

            if (propertyCfg.UnknownPropertySetConfiguration.IsSupported)
            {
                // Walks all eighteen ids. Only nine have a reader in GetPropValue; the others log
                // a warning and are skipped.
                foreach (long propId in Enum.GetValues(typeof(FilePropertyService.SummaryInfoProperty)))
                {
                    // Already-collected ids are detected by comparing PropId with the decimal
                    // string, for example "2" for Title.
                    if (!fileProps.Any(x =>
                        x.PropSetId.Equals(PropertySetIdDefinitions.MicrosoftSummaryId) &&
                        x.PropId.Equals(propId.ToString())))
                    {
                        // Properties found only in this pass are requested as String, whatever
                        // their real value type.
                        var result = propertyCfg.GetFilePropertyDefinition(propId.ToString(), PropertySetIdDefinitions.MicrosoftSummaryId, DataTypeEnum.String, providerId);
                        if (result.Success)
                        {
                            var fileProperty = result.FilePropertyDefinition;
                            if (GetPropValue(propId.ToString(), docHelper, out var val, out var ex))
                            {
                                fileProperty.Value = val;
                                if (ex != null)
                                {
                                    fileProperty.Exception = ex;
                                }
                                fileProps.Add(fileProperty);
                            }
                        }
                        else
                        {
                            _filePropertyUtility.HandleFilePropertyDefinitionResultException(result.Exception, result.FilePropertyDefinition);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Every custom property in the document is looked up with its type mapped to DataTypeEnum.
        /// An unmapped type throws and aborts the whole read.
        /// </summary>
        private void GetCustomProperties(IFilePropertyCfgMgr propertyCfg, string providerId, List<IFileProperty> fileProps, DocumentHelper docHelper)
        {
            var customProps = docHelper.m_document.GetCustomProperties();
            if (customProps != null)
            {
                foreach (var cprop in customProps)
                {
                    var result = propertyCfg.GetFilePropertyDefinition(cprop.Name, PropertySetIdDefinitions.CustomPropertySetId, getFilePropsDataTypeEnum(cprop.Type), providerId);
                    if (result.Success)
                    {
                        
                        var fileProperty = result.FilePropertyDefinition;
                        fileProperty.Value = cprop.Value;
                        if (fileProperty.PropertyDataType == DataTypeEnum.Bool)
                        {
                            // Yes/No values become booleans by comparing the lowercased text with
                            // "yes": "Yes" gives true and "No" gives false.
                            fileProperty.Value = fileProperty.Value.ToString().ToLower() == "yes";
                        }
                        fileProps.Add(fileProperty);
                    }
                    else
                    {
                       _filePropertyUtility.HandleFilePropertyDefinitionResultException(result.Exception, result.FilePropertyDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true both when the id is handled and when it does not parse, in which case the
        /// value stays null. It returns false only for a parsed id that has no case below.
        /// </summary>
        private bool GetPropValue(string id, DocumentHelper docHelper, out object propValue, out Exception exception)
        {
            propValue = null;
            exception = null;
            // Enum.TryParse accepts a name or a numeric string. "2" gives Title, and an undefined
            // number such as "99" still parses and lands in the default case.
            if (Enum.TryParse<FilePropertyService.SummaryInfoProperty>(id,
                out FilePropertyService.SummaryInfoProperty propId))
            {
                switch ((FilePropertyService.SummaryInfoProperty)propId)
                {
                    case FilePropertyService.SummaryInfoProperty.PIDSI_Title:
                        propValue = docHelper.m_document.Title;
                        break;
                    case FilePropertyService.SummaryInfoProperty.PIDSI_Subject:
                        propValue = docHelper.m_document.Subject;
                        break;
                    case FilePropertyService.SummaryInfoProperty.PIDSI_Author:
                        propValue = docHelper.m_document.Author;
                        break;
                    case FilePropertyService.SummaryInfoProperty.PIDSI_Keywords:
                        propValue = docHelper.m_document.Keywords;
                        break;
                    case FilePropertyService.SummaryInfoProperty.PIDSI_Comments:
                        propValue = docHelper.m_document.Comments;
                        break;
                    case FilePropertyService.SummaryInfoProperty.PIDSI_LastAuthor:
                        // The last-author id is read from LastSavedBy.
                        propValue = docHelper.m_document.LastSavedBy;
                        break;
                    case FilePropertyService.SummaryInfoProperty.PIDSI_Created:
                        propValue = docHelper.m_document.CreationDate;
                        break;
                    case FilePropertyService.SummaryInfoProperty.PIDSI_LastSaved:
                        propValue = docHelper.m_document.LastSavedDate;
                        break;
                    case FilePropertyService.SummaryInfoProperty.PIDSI_Thumbnail:
                        // A preview failure is returned through the out exception instead of being
                        // thrown, so the other summary properties are still read.
                        try
                        {
                            var preview = docHelper.m_document.GetPreview();
                            propValue = preview;
                        }
                        catch (Exception ex)
                        {
                            propValue = null;
                            exception = ex;
                        }
                        break;
                    default:
                        _logging.LogWarning($"Value of property : '{propId}' doesn't exist.");
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each value is used both when parsing ids and, as a decimal string, when matching PropId.
        /// </summary>
        internal enum SummaryInfoProperty : long
        {
            PIDSI_Title = 0x02,
            PIDSI_Subject = 0x03,
            PIDSI_Author = 0x04,
            PIDSI_Keywords = 0x05,
            PIDSI_Comments = 0x06,
            PIDSI_Template = 0x07,
            PIDSI_LastAuthor = 0x08,
            PIDSI_RevisionNumber = 0x09,
            PIDSI_EditTime = 0x0a,
            PIDSI_Lastprinted = 0x0b,
            PIDSI_Created = 0x0c,
            PIDSI_LastSaved = 0x0d,
            PIDSI_PageCount = 0x0e,
            PIDSI_WordCount = 0x0f,
            PIDSI_CharCount = 0x10,
            PIDSI_Thumbnail = 0x11,
            PIDSI_AppName = 0x12,
            PIDSI_DocSecurity = 0x13,
        }

        /// <summary>
        /// An unmapped custom type throws InvalidCastException, which the caller does not catch.
        /// </summary>
        private DataTypeEnum getFilePropsDataTypeEnum(CustomInfoType dataTypeEnum)
        {
            switch (dataTypeEnum)
            {
                case CustomInfoType.YesOrNo:
                    return DataTypeEnum.Bool;
                case CustomInfoType.Date:
                    return DataTypeEnum.DateTime;
                case CustomInfoType.Number:
                    return DataTypeEnum.Numeric;
                case CustomInfoType.Text:
                    return DataTypeEnum.String;
                default:
                    throw new InvalidCastException(Resource.FilePropertyUnknownDatatype);
            }
        }

        /// <summary>
        /// Unlike the reverse mapping, this one returns Unknown instead of throwing, and the caller
        /// checks for it.
        /// </summary>
        private CustomInfoType getCustomInfoTypeEnum(DataTypeEnum dataTypeEnum)
        {
            CustomInfoType customDataTypeEnum;
            switch (dataTypeEnum)
            {
                case DataTypeEnum.Bool:
                    customDataTypeEnum = CustomInfoType.YesOrNo;
                    break;
                case DataTypeEnum.DateTime:
                    customDataTypeEnum = CustomInfoType.Date;
                    break;
                case DataTypeEnum.Numeric:
                    customDataTypeEnum = CustomInfoType.Number;
                    break;
                case DataTypeEnum.String:
                    customDataTypeEnum = CustomInfoType.Text;
                    break;
                default:
                    customDataTypeEnum = CustomInfoType.Unknown;
                    break;
            }

            return customDataTypeEnum;
        }
    }
}

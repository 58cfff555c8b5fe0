/*
 * Reads and writes the document properties of an Open XML file. GetFileProperties walks the zip
 * entries with SharpZipLib and, for each property part enabled by SetPropertyTypeOptions, loads
 * that entry as XML and pairs each element with a PropertyDefinition. It then converts the
 * element's text by its vt type and resolves it through the configuration manager into
 * FileProperty results. UpdateFileProperties opens the file as a System.IO.Packaging package and
 * lets the core, app and custom sections apply the writable properties in turn.
 * HasAnyUpdatesPending passes on only those still without a result. GetThumbnailData reads the
 * thumbnail part through the package relationships.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.IO.Packaging;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy;
using Contracts = JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    internal sealed class FilePropertyManager
    {
        /// <summary>
        /// Passed to each PropertySection built during an update; the reading path does not use it.
        /// </summary>
        private ILogging m_Logging;
        /// <summary>
        /// GetFileProperties sets this and LoadXMLDoc reads from it, so the loaders work only while
        /// GetFileProperties has it positioned on a matching entry; afterwards its underlying file
        /// stream has been disposed.
        /// </summary>
        private ZipInputStream m_ZipInputStream;
        /// <summary>
        /// These flags start false and only SetPropertyTypeOptions sets them, never back to false;
        /// with none set, GetFileProperties returns an empty list.
        /// </summary>
        private bool m_ExtractCoreProperties;
        private bool m_ExtractCustomProperties;
        private bool m_ExtractExtendedProperties;
        /// <summary>
        /// Static, so every instance shares one dictionary of known definitions, which
        /// DumpProperties looks up by element name.
        /// </summary>
        private static PropertyDefDictionary m_PropertyDefinitionDictionary;
        private static readonly PropertyDataTypeDictionary m_PropertyDataTypeDictionary;

        //ctor
        public FilePropertyManager(ILogging logging)
        {
            this.m_Logging = logging;
        }

        #region PropertyDefinitionDictionary
        internal static PropertyDefDictionary PropertyDefinitionDictionary
        {
            private set { m_PropertyDefinitionDictionary = value; }
            get { return m_PropertyDefinitionDictionary; }
        }
        #endregion

        #region PropertyDataTypeDictionary
        internal static PropertyDataTypeDictionary PropertyDataTypeDictionary
        {
            get { return m_PropertyDataTypeDictionary; }
        }
        #endregion

        #region Static Ctor/Logging Files

        /// <summary>
        /// Static ctor
        /// </summary>
        static FilePropertyManager()
        {
            //Initialize the data type Enumerator dict.
            m_PropertyDataTypeDictionary = new PropertyDataTypeDictionary();
            //Initialize the property dict.
            FilePropertyManager.PropertyDefinitionDictionary = new PropertyDefDictionary();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each flag is tested with a bitwise AND, so a combined value enables several parts: Core
        /// | Extended turns on core.xml and app.xml but leaves custom.xml off. Flags already on
        /// stay on, so options add up across calls.
        /// </summary>
        public void SetPropertyTypeOptions(OfficeOpenXmlPropertyType options)
        {
            if ((options & OfficeOpenXmlPropertyType.Core) == OfficeOpenXmlPropertyType.Core)
            {
                this.m_ExtractCoreProperties = true;
            }

            if ((options & OfficeOpenXmlPropertyType.Custom) == OfficeOpenXmlPropertyType.Custom)
            {
                this.m_ExtractCustomProperties = true;
            }

            if ((options & OfficeOpenXmlPropertyType.Extended) == OfficeOpenXmlPropertyType.Extended)
            {
                this.m_ExtractExtendedProperties = true;
            }
        }

        public List<FileProperty> GetFileProperties(SourceFile file, IFilePropertyCfgMgr propertyCfg, string providerId)
        {
            if (propertyCfg == null)
            {
                throw new ArgumentNullException("propertyCfg");
            }

            var retVal = new List<FileProperty>();

            // FileShare.ReadWrite lets the file be read even while another process has it open for
            // writing.
            using (var fsIn = new System.IO.FileStream(file.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                // Kept in a field rather than a local because LoadXMLDoc reads the current entry
                // from it.
                this.m_ZipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fsIn);

                ZipEntry entry;
                // GetNextEntry moves to each entry in turn, and a matching part is parsed at once
                // from that entry's data. Entry names have no leading slash and are compared
                // exactly, so a name that differs in case is skipped.
                while ((entry = this.m_ZipInputStream.GetNextEntry()) != null)
                {
                    //We need to extract props from few of these
                    if (entry.Name == "docProps/app.xml" && this.m_ExtractExtendedProperties)
                    {
                        retVal.AddRange(GetExtendedProperties(providerId, propertyCfg));
                    }
                    else if (entry.Name == "docProps/core.xml" && this.m_ExtractCoreProperties)
                    {
                        retVal.AddRange(GetCoreProperties(providerId, propertyCfg));
                    }
                    else if (entry.Name == "docProps/custom.xml" && this.m_ExtractCustomProperties)
                    {
                        retVal.AddRange(GetCustomProperties(providerId, propertyCfg));
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns null when the package has no thumbnail relationship; with several, each
        /// overwrites the buffer and the last one read is returned.
        /// </summary>
        public byte[] GetThumbnailData(string fileName)
        {
            byte[] imageBinaryContent = null;

            using (var fsIn = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                using (var package = (ZipPackage)ZipPackage.Open(fsIn))
                {
                    // Only the package-level relationships are searched, not those of individual
                    // parts.
                    var thumbnailRelationship = package.GetRelationshipsByType("http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail");

                    foreach (var item in thumbnailRelationship)
                    {
                        // ResolvePartUri combines the relationship's source with its relative
                        // target into the absolute part URI that GetPart needs.
                        var fullyQualifiedPath = PackUriHelper.ResolvePartUri(item.SourceUri, item.TargetUri);
                        var part = package.GetPart(fullyQualifiedPath);

                        using (var stream = part.GetStream())
                        {
                            // The buffer is sized from the part stream's length; if the stream
                            // ends early, the remaining bytes stay zero.
                            imageBinaryContent = new byte[stream.Length];
                            // A single Read may return fewer bytes than requested, so reading
                            // continues until the buffer is full or the stream ends.
                            int offset = 0;
                            int read;
                            while (offset < imageBinaryContent.Length && (read = stream.Read(imageBinaryContent, offset, imageBinaryContent.Length - offset)) > 0)
                            {
                                offset += read;
                            }
                        }
                    }
                }
            }

            return imageBinaryContent;
        }

        /// <summary>
        /// Results build up in updatedFileProps: read-only properties fail at once, the sections
        /// report what they handle, and whatever no section reports fails as unsupported.
        /// </summary>
        public UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FileProperty[] fileProperties, FilePropertyServiceBase filePropSvc)
        {
            if (filePropSvc == null)
            {
                throw new ArgumentNullException("filePropSvc");
            }

            //We are interested only on files that are writable.
            //Preparing return result collection
            var updatedFileProps = new List<UpdatedFileProperty>();
            var processedResult = ProcessedStatus.Processed;
            var updateResults = new List<ProviderPropertyResult>();
            System.Exception generalError = null;

            #region Sanity Check
            // A null or empty array returns at once as Processed with empty results, without
            // opening the file.
            if (fileProperties == null || fileProperties.Count() < 1)
            {
                //No work to be done.
                return new UpdateFilePropertiesResult(new UpdatedFileProperty[] { }, new ProviderPropertyResult[] { }, processedResult, generalError);
            }
            #endregion

            try
            {
                //Prepare the set of file properties.
                var filePropsPendingForUpdate = new List<FileProperty>();
                // Read-only properties never reach the package; each gets a Failed result with the
                // read-only reason.
                fileProperties.ToList().ForEach(x =>
                {
                    if (x.ReadWrite == ReadWriteEnum.Read)
                    {
                        //Just return back the results that this is read only result
                        updatedFileProps.Add(new UpdatedFileProperty(x, FileState.Failed, Resource.UpdatePropertyFailed_ReadOnlyProperty, null));
                    }
                    else
                    {
                        filePropsPendingForUpdate.Add(x);
                    }
                });

                //List to get modified if any.
                List<FileProperty> stillPendingListForUpdate;
                // This pass drops any property that already has a result; when nothing is left,
                // for example when every property was read-only, the method returns before the
                // file is opened for writing.
                if (this.HasAnyUpdatesPending(filePropsPendingForUpdate, updatedFileProps, out stillPendingListForUpdate) == false)
                {
                    return new UpdateFilePropertiesResult(updatedFileProps.ToArray(), updateResults.ToArray(), processedResult, generalError);
                }

                // The package is opened read-write and disposed at the end of the using block,
                // which is when System.IO.Packaging writes changed parts back to the file.
                using (var filePackage = Package.Open(file.FileName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    // Order matters: each section is offered only the properties that earlier
                    // sections left without a result, so one reported by CoreProperties is never
                    // offered to AppProperties or CustomProperties.
                    List<PropertySection> sections = new List<PropertySection>
                    {
                        new CoreProperties(m_Logging),
                        new AppProperties(m_Logging),
                        new CustomProperties(m_Logging)
                    };

                    foreach (var item in sections)
                    {
                        item.UpdateProperties(filePackage, stillPendingListForUpdate, updatedFileProps);
                        // The list passed in is the one taken before the call, so reassigning
                        // stillPendingListForUpdate to a fresh list through the out parameter does
                        // not disturb the loop inside; once every property has a result, the
                        // remaining sections are skipped.
                        if (this.HasAnyUpdatesPending(stillPendingListForUpdate, updatedFileProps, out stillPendingListForUpdate) == false)
                        {
                            return new UpdateFilePropertiesResult(updatedFileProps.ToArray(), updateResults.ToArray(), processedResult, generalError);
                        }
                    }

                    // Whatever no section reported is marked Failed as unsupported, so each
                    // pending property still gets a result.
                    foreach (var item in stillPendingListForUpdate)
                    {
                        updatedFileProps.Add(new UpdatedFileProperty(item, FileState.Failed, Resource.UpdatePropertyFailed_UpdateNotSupported, null));
                    }

                    return new UpdateFilePropertiesResult(updatedFileProps.ToArray(), updateResults.ToArray(), processedResult, generalError);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, from opening the package or from a section, discards the
                // per-property results gathered so far and returns it with ProcessedWithErrors.
                return new UpdateFilePropertiesResult(new UpdatedFileProperty[] { }, new ProviderPropertyResult[] { }, ProcessedStatus.ProcessedWithErrors, ex);
            }
        }

        /// <summary>
        /// A property counts as done when a result has the same PropSetId, PropId and
        /// PropertyDataType, so the same id with another data type stays pending. Example: pending
        /// A and B with a result only for A gives targetList [B] and true.
        /// </summary>
        private bool HasAnyUpdatesPending(List<FileProperty> sourceList, List<UpdatedFileProperty> results, out List<FileProperty> targetList)
        {
            targetList = new List<FileProperty>();
            foreach (var item in sourceList)
            {
                if (results.Any(y => y.Property.PropSetId.Equals(item.PropSetId) &&
                    (y.Property.PropId.Equals(item.PropId) &&
                    (y.Property.PropertyDataType.Equals(item.PropertyDataType))
                    )
                    ) == false)
                {
                    targetList.Add(item);
                }
            }

            //Ensure to sync the lists before we proceed
            //Check if all elements are everything is accounted for, else later we will have to filter out the updates which
            //are unaccounted for.
            return targetList.Any();
        }

        /// <summary>
        /// Each matched element is looked up by its qualified Name as written in the file, so the
        /// prefix used in the file is part of the key; elements with no definition are logged and
        /// skipped further down.
        /// </summary>
        private void DumpProperties(XmlNamespaceManager nsMgr, string xPathQuery, XmlDocument doc, IFilePropertyCfgMgr propertyCfg, string providerId, ref List<FileProperty> fileProps)
        {
            foreach (XmlNode item in doc.SelectNodes(xPathQuery, nsMgr))
            {
                var propDef = PropertyDefinitionDictionary.ContainsKey(item.Name) ? PropertyDefinitionDictionary[item.Name] : null;
                GetPropertiesForPropertyDefinition(propDef, propertyCfg, item, providerId, ref fileProps);
            }
        }

        /// <summary>
        /// Helper method for Loading the XMLDoc from zip input stream
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadXMLDoc()
        {
            var settings = new XmlReaderSettings();
            // With DTDs prohibited, a document containing a DOCTYPE fails to load with an
            // XmlException, and with no resolver nothing outside the entry is fetched.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;

            // The reader starts at the zip stream's current entry and ends at that entry's end. It
            // is not disposed, and with default settings it would not close its input either,
            // which the loop in GetFileProperties needs to reach the next entry.
            var xmlReader = XmlReader.Create(m_ZipInputStream, settings);
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlReader);
            return xmlDoc;
        }

        /// <summary>
        /// Extracts the core properties info from the Open XML file
        /// </summary>
        /// <returns>List of properties</returns>
        private List<FileProperty> GetCoreProperties(string providerId, IFilePropertyCfgMgr propertyCfg)
        {
            //Get Xml Doc
            var fileProps = new List<FileProperty>();
            // Reads whichever entry the zip stream is on, so this is only meaningful when called
            // from GetFileProperties on docProps/core.xml.
            var xmlDoc = this.LoadXMLDoc();
            var nsManager = new XmlNamespaceManager(xmlDoc.NameTable);
            nsManager.AddNamespace("cp", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
            nsManager.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
            nsManager.AddNamespace("dcterms", "http://purl.org/dc/terms/");
            nsManager.AddNamespace("dcmitpe", "http://purl.org/dc/dcmitype/");
            nsManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            // The absolute path takes only the direct children of the root coreProperties element,
            // whatever their namespace, such as dc:title or dcterms:created.
            DumpProperties(nsManager, "/cp:coreProperties/*", xmlDoc, propertyCfg, providerId, ref fileProps);

            return fileProps;
        }

        /// <summary>
        /// Extracts the Custom properties info from the Open XML file
        /// </summary>
        /// <returns>List of properties</returns>
        private List<FileProperty> GetCustomProperties(string providerId, IFilePropertyCfgMgr propertyCfg)
        {
            //Get Xml Doc
            var fileProps = new List<FileProperty>();
            var xmlDoc = this.LoadXMLDoc();
            var nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            // XPath 1.0 cannot match elements in a default namespace without a prefix, so the
            // custom-properties namespace is mapped to default for the query.
            nsMgr.AddNamespace("default", "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");
            nsMgr.AddNamespace("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");

            var customProperties = @"/default:Properties/*";
            foreach (XmlNode item in xmlDoc.SelectNodes(customProperties, nsMgr))
            {
                // A property element with no child has no vt value element and is skipped.
                if (item == null || item.HasChildNodes == false)
                {
                    continue;
                }

                // The first child is the vt value element; its Name, for example vt:lpwstr,
                // becomes the native type that PopulateDataTypeAndValue switches on, so only files
                // using the vt prefix get a converted value.
                var firstChildNode = item.FirstChild;
                var nativeDBType = firstChildNode.Name;

                PropertyDefinition propDef = null;
                try
                {
                    //Custom Properties may not be findable in the dictionary so we create a property on the fly for it.
                    //It starts as text; reading its value sets the type of its vt element.
                    propDef = new PropertyDefinition(item.Attributes["fmtid"].Value
                                , item.Attributes["name"].Value, nativeDBType
                                , string.Empty, DataTypeEnum.String);
                }
                catch (Exception exp)
                {
                    //skip this property
                    this.LogDebuggerWaring(exp.ToString());
                    // A missing fmtid or name attribute throws when it is read, and only this
                    // property is skipped, not the rest of the part.
                    continue;
                }

                // The vt child is passed rather than the property element, so its InnerText is the
                // raw value text.
                this.GetPropertiesForPropertyDefinition(propDef, propertyCfg, firstChildNode, providerId, ref fileProps);
            }

            return fileProps;
        }

        /// <summary>
        /// Converts the node's text first, then asks the configuration manager for the definition
        /// using the data type as the conversion left it. Example: a custom vt:i4 property with
        /// text 42 is looked up with the numeric type, not as a string.
        /// </summary>
        private void GetPropertiesForPropertyDefinition(PropertyDefinition propDef, IFilePropertyCfgMgr propertyCfg, XmlNode xmlNode, string providerId, ref List<FileProperty> fileProps)
        {
            if (propDef == null)
            {
                var message = string.Format("Cannot find property definition for '{0}'", xmlNode.Name);
                this.LogDebuggerWaring(message);
                return;
            }

            System.Exception ex = null;
            //Standard property was found
            //Extraction of the values
            this.PopulateDataTypeAndValue(propDef, xmlNode.InnerText, out ex);

            var datatype = propDef.DataType.ConvertDataTypeEnumToContract();
            //Get the definition for the property
            var result = propertyCfg.GetFilePropertyDefinition(propDef.PropertyId, propDef.PropertySetId.ToString(), datatype, providerId);

            //Get reference to the property for updating exceptions and other information
            var propFileDef = result.FilePropertyDefinition;

            // On success the definition gets either the conversion error or the converted value,
            // never both, and is added to the results.
            if (result.Success)
            {
                //Update exceptions
                if (ex != null)
                {
                    propFileDef.Exception = ex;
                }
                else
                {
                    propFileDef.Value = propDef.Value;
                }

                //Convert to MAF form
                var newProp = propFileDef.ConvertFilePropertyToMaf();
                fileProps.Add(newProp);
            }
            else
            {
                //Just return back the results of the errors..
                var r = result.FilePropertyDefinition.ConvertFilePropertyToMaf();
                // A failed lookup adds nothing to fileProps; the error goes only to the utility
                // handler.
                FilePropertyUtilily.HandleFilePropertyDefinitionResultException(result.Exception, r);
            }
        }

        private void LogDebuggerWaring(string message)
        {
        }

        /// <summary>
        /// Uses the same default-prefix mapping as GetCustomProperties, here for the
        /// extended-properties namespace of app.xml.
        /// </summary>
        private List<FileProperty> GetExtendedProperties(string providerId, IFilePropertyCfgMgr propertyCfg)
        {
            //Get Xml Doc
            var fileProps = new List<FileProperty>();
            var xmlDoc = this.LoadXMLDoc();
            var nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            //We will need the default namespace for resolving the schema.
            nsMgr.AddNamespace("default", "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties");
            nsMgr.AddNamespace("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");

            this.DumpProperties(nsMgr, "/default:Properties/*", xmlDoc, propertyCfg, providerId, ref fileProps);

            return fileProps;
        }

        #region Setting Properties
        /// <summary>
        /// Converts the raw text by the definition's NativeDbType and stores it in Value; a
        /// conversion error is handed back through exception instead of being thrown.
        /// </summary>
        private void PopulateDataTypeAndValue(PropertyDefinition propDefinition, string value, out System.Exception exception)
        {
            object propValue = null;
            exception = null;
            //date type can be blob, bool, byte, bstr, clsid, cy, date, decimal, empty, null, filetime, int, lpstr,
            //lpwstr, i1, i4, i8, r8, ui1, ui4, ui8, uint, vector of variant and variants. The default is lpstr.
            //Lets just cover all of it.
            try
            {
                // Matching is on the full prefixed name, so an element written with a prefix other
                // than vt falls to the default case.
                switch (propDefinition.NativeDbType)
                {
                    case "vt:blob":
                        // Blob text is stored as its UTF-8 bytes, while vt:cf below is decoded
                        // from Base64.
                        propValue = System.Text.Encoding.UTF8.GetBytes(value);
                        break;
                    case "vt:i1":
                        propValue = System.Xml.XmlConvert.ToSByte(value);
                        break;
                    case "vt:ui1":
                        propValue = System.Xml.XmlConvert.ToByte(value);
                        break;
                    case "vt:i2":
                        propValue = System.Xml.XmlConvert.ToInt16(value);
                        break;
                    case "vt:ui2":
                        propValue = System.Xml.XmlConvert.ToUInt16(value);
                        break;
                    case "vt:i4":
                        propValue = System.Xml.XmlConvert.ToInt32(value);
                        break;
                    case "vt:int":
                        propValue = System.Xml.XmlConvert.ToInt32(value);
                        break;
                    case "vt:ui4":
                        propValue = System.Xml.XmlConvert.ToUInt32(value);
                        break;
                    case "vt:uint":
                        propValue = System.Xml.XmlConvert.ToUInt32(value);
                        break;
                    case "vt:i8":
                        propValue = System.Xml.XmlConvert.ToInt64(value);
                        break;
                    case "vt:ui8":
                        propValue = System.Xml.XmlConvert.ToUInt64(value);
                        break;
                    case "vt:r4":
                        propValue = System.Xml.XmlConvert.ToSingle(value);
                        break;
                    case "vt:r8":
                        propValue = System.Xml.XmlConvert.ToDouble(value);
                        break;
                    case "vt:lpstr":
                        propValue = value;
                        break;
                    case "vt:lpwstr":
                        propValue = value;
                        break;
                    case "vt:bstr":
                        propValue = value;
                        break;
                    case "vt:date":
                    case "vt:filetime":
                        // Local mode converts a UTC value ending in Z to the machine's local time.
                        propValue = System.Xml.XmlConvert.ToDateTime(value, System.Xml.XmlDateTimeSerializationMode.Local);
                        break;
                    case "vt:bool":
                        propValue = System.Xml.XmlConvert.ToBoolean(value);
                        break;
                    case "vt:cy":
                        propValue = System.Xml.XmlConvert.ToDouble(value);
                        break;
                    case "vt:clsid":
                        propValue = value; break;
                    case "vt:cf":
                        // Text that is not valid Base64 throws a FormatException, which the catch
                        // below turns into the returned exception.
                        propValue = System.Convert.FromBase64String(value);
                        break;
                    default:
                        this.LogDebuggerWaring(string.Format(@"Unidentified property data type '{0}'", propDefinition.NativeDbType));
                        // An unknown type returns early, leaving the definition's value and data
                        // type as they were.
                        return;
                }

                // The value read gives the data type, so numbers, dates and yes/no values are not
                // looked up as text; text and binary values keep the type they were defined with.
                if (!(propValue is string || propValue is byte[]))
                {
                    // Example: vt:i4 with text 42 yields the int 42, which is neither DateTime nor
                    // bool, so the type becomes Numeric; vt:bool with text true becomes Bool.
                    propDefinition.DataType = propValue is DateTime ? DataTypeEnum.DateTime : propValue is bool ? DataTypeEnum.Bool : DataTypeEnum.Numeric;
                }
            }
            catch (Exception exp)
            {
                //Continue on your business and cache the exception as it may have happened becauae of
                //an invalid value.
                exception = exp;
            }

            // This also runs after a caught error, so a failed conversion stores null: vt:i4 with
            // text abc sets exception and leaves Value null.
            propDefinition.Value = propValue;
        }
        #endregion Setting Properties

        #endregion Methods
    }
}

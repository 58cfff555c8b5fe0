using System;
using System.Collections.Generic;
using System.IO;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// FileInfoPropertyWrapper Methods
    /// </summary>
    public class FileInfoPropertyWrapper
    {
        #region Fields

        /// <summary>
        /// Every property id below is looked up inside this property set id, so the id and the six
        /// property ids have to be used together.
        /// </summary>
        private static readonly string m_basicPropertySetId = "{B725F130-47EF-101A-A5F1-02608C9EEBAC}";
        private static readonly string m_accessStr = "Access";
        private static readonly string m_allocSizeStr = "AllocSize";
        private static readonly string m_attribStr = "Attrib";
        private static readonly string m_createDateStr = "CreateDate";
        private static readonly string m_lastWriteStr = "LastWrite";
        private static readonly string m_fileSizeStr = "FileSize";

        /// <summary>
        /// File Basic Properties definitions
        /// </summary>
        private struct BasicPropDef
        {
            /// <summary>
            /// Constructor for BasicPropDef.
            /// </summary>
            /// <param name="propId">The unique property Id in the API.</param>
            /// <param name="dataType">
            /// The data type of the property
            /// </param>
            /// <param name="friendlyName">
            /// The friendly property name (matches the .NET 
            /// FileInfo class 'friendly' property names (e.g. CreateDate, LastAccess, etc.)
            /// </param>
            public BasicPropDef(string propId, DataTypeEnum dataType, string friendlyName)
            {
                m_propId = propId;
                m_dataType = dataType;
                m_friendlyName = friendlyName;
            }
            /// <summary>
            /// Property Id
            /// </summary>
            public string m_propId;
            /// <summary>
            /// Data Type
            /// </summary>
            public DataTypeEnum m_dataType;
            /// <summary>
            /// Name of Property
            /// </summary>
            public string m_friendlyName;
        }

        /// <summary>
        /// BasicPropDefs Property definitions.  Constant definition of Property Ids and Data Types as used by the storage system.
        /// </summary>
        private static List<BasicPropDef> m_basicPropDefs = new List<BasicPropDef>
                                                                {
                                                                    new BasicPropDef("16", DataTypeEnum.DateTime ,m_accessStr),

					                                                //Allocated size on disk
	                                                                new BasicPropDef("18", DataTypeEnum.Numeric, m_allocSizeStr),

                                                                    //File attribute bitmask
	                                                                new BasicPropDef("13", DataTypeEnum.Numeric, m_attribStr),

                                                                    //Date file was created
	                                                                new BasicPropDef("15", DataTypeEnum.DateTime, m_createDateStr),

		                                                            //File last modified date-time
                                                                    new BasicPropDef("14", DataTypeEnum.DateTime, m_lastWriteStr),

                                                                    //File size
                                                                    new BasicPropDef("12", DataTypeEnum.Numeric, m_fileSizeStr)
                                                                    
                                                                };
        #endregion

        #region Method
        /// <summary>
        /// Gets the Properties like Access, AllocSize, CreateDate, LastWrite, FileSize and Attrib
        /// </summary>
        /// <param name="filePath">file path as string</param>
        /// <param name="propertyCfg">FilePropertyCfgMgr</param>
        /// <param name="providerIdString">Id of the Provider</param>
        /// <returns>List of Properties like Access, AllocSize, CreateDate, LastWrite, FileSize and Attrib</returns>
        public static List<FileProperty> GetProperties(string filePath, FilePropertyCfgMgr propertyCfg, string providerIdString)
        {
            var properties = new List<FileProperty>();
            // A missing file or a null configuration gives an empty list, never null.
            if (File.Exists(filePath) && propertyCfg != null)
            {
                var fileInfo = new FileInfo(filePath);

                // The result keeps the order of m_basicPropDefs. Entries that are skipped leave no
                // gap.
                foreach (var propDef in m_basicPropDefs)
                {
                    // Each property is read only if the configuration defines it for this
                    // provider. When the lookup fails, the property is left out and nothing is
                    // thrown.
                    var propDef2 = propertyCfg.GetFilePropertyDefinition(propDef.m_propId, m_basicPropertySetId, propDef.m_dataType, providerIdString);

                    if (propDef2.Success)
                    {
                        object valueObject = null;

                        //The attribute (FileAttribute) needs to be stored as an unsigned long
                        if (string.Compare(propDef.m_friendlyName, m_attribStr, true) == 0)
                        {
                            // Convert.ChangeType on an enum converts its underlying number. For
                            // example, ReadOnly | Archive (1 | 32) is stored as 33.
                            valueObject = Convert.ChangeType(fileInfo.Attributes, typeof(ulong));
                        }
                        else if (string.Compare(propDef.m_friendlyName, m_createDateStr, true) == 0)
                        {
                            // FileInfo gives the creation time, the access time and the last write
                            // time as local time, not UTC.
                            valueObject = fileInfo.CreationTime;
                        }
                        else if (string.Compare(propDef.m_friendlyName, m_accessStr, true) == 0)
                        {
                            valueObject = fileInfo.LastAccessTime;
                        }
                        else if (string.Compare(propDef.m_friendlyName, m_lastWriteStr, true) == 0)
                        {
                            valueObject = fileInfo.LastWriteTime;
                        }
                        else if (string.Compare(propDef.m_friendlyName, m_fileSizeStr, true) == 0 ||
                                 string.Compare(propDef.m_friendlyName, m_allocSizeStr, true) == 0)
                        {
                            // FileSize and AllocSize both take FileInfo.Length, which is the
                            // length in bytes.
                            valueObject = fileInfo.Length;
                        }

                        // A definition whose friendly name matches none of the branches above
                        // leaves the value null, so it is not added.
                        if (valueObject != null)
                        {
                            // The value is set on the definition that the configuration lookup
                            // returned, and that definition is added to the list.
                            var fileProperty = propDef2.FilePropertyDefinition;
                            fileProperty.Value = valueObject;
                            properties.Add(fileProperty);
                        }

                    }
                }
            }
            return properties;
        }
        #endregion
    }
}

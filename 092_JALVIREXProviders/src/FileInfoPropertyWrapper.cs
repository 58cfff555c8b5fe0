/*
 * Reads a file's metadata from disk and turns it into configured file properties. GetProperties
 * walks a fixed table of six basic entries and asks the IFilePropertyCfgMgr for a definition of
 * each, passing the shared set id and the provider id. For each definition it gets, it fills in a
 * value taken from FileInfo and collects it. Entries that the cfg does not define are left out of
 * the result.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System.Collections.Generic;
using System.IO;

namespace JALVIREX.Providers
{
    public sealed class FileInfoPropertyWrapper
    {
        /// <summary>
        /// one row of the fixed table: the id and data type passed to the cfg lookup, and the
        /// friendly name that GetProperties matches on to pick which FileInfo value to read.
        /// </summary>
        private struct BasicPropDef
        {
            public string m_propId;
            public DataTypeEnum m_dataType;
            public string m_friendlyName;

            public BasicPropDef(string propId, DataTypeEnum dataType, string friendlyName)
            {
                m_propId = propId;
                m_dataType = dataType;
                m_friendlyName = friendlyName;
            }
        }

        /// <summary>
        /// set id passed unchanged to the cfg for every entry, so all six lookups share one
        /// property set.
        /// </summary>
        private static readonly string m_basicPropertySetId = "{B725F130-47EF-101A-A5F1-02608C9EEBAC}";
        private static readonly string m_accessStr = "Access";
        private static readonly string m_allocSizeStr = "AllocSize";
        private static readonly string m_attribStr = "Attrib";
        private static readonly string m_createDateStr = "CreateDate";
        private static readonly string m_lastWriteStr = "LastWrite";
        private static readonly string m_fileSizeStr = "FileSize";

                        
        /// <summary>
        /// the list order sets the order of the returned properties: Access, AllocSize, Attrib,
        /// CreateDate, LastWrite, FileSize.
        /// </summary>
        private static readonly List<BasicPropDef> m_basicPropDefs =
            new(6)
            {
                new BasicPropDef("16",  DataTypeEnum.DateTime, m_accessStr ),
                new BasicPropDef("18", DataTypeEnum.Numeric, m_allocSizeStr ),
                new BasicPropDef("13",  DataTypeEnum.Numeric, m_attribStr ),
                new BasicPropDef("15",  DataTypeEnum.DateTime, m_createDateStr ),
                new BasicPropDef("14",  DataTypeEnum.DateTime, m_lastWriteStr ),
                new BasicPropDef("12", DataTypeEnum.Numeric , m_fileSizeStr )
            };

        /// <summary>
        /// create file props from from file attributes and cfg
        /// </summary>
        /// <param name="filePath">file that maybe exists</param>
        /// <param name="propertyCfg">cfg from file</param>
        /// <param name="providerIdString">passed to cfg to get the prop defs.</param>
        public static List<IFileProperty> GetProperties(string filePath, IFilePropertyCfgMgr propertyCfg, string providerIdString)
        {
            // stays empty, and is returned as is, when the file does not exist or propertyCfg is
            // null, so callers get an empty list rather than null.
            var fileProps = new List<IFileProperty>();

            if (File.Exists(filePath) && propertyCfg != null)
            {
                var fileInfo = new FileInfo(filePath);

                foreach (BasicPropDef basicPropDef in m_basicPropDefs)
                {
                    DataTypeEnum dataType = basicPropDef.m_dataType;
                    
                    // a lookup that does not succeed drops only that entry; the loop goes on with
                    // the rest.
                    var propDefResult = propertyCfg.GetFilePropertyDefinition(basicPropDef.m_propId,
                                                                              m_basicPropertySetId,
                                                                              dataType,
                                                                              providerIdString);
                    if (propDefResult.Success)
                    {
                        object value = null;

                        // we are using the same reserved words to name ourselves so they get the same cfg, but we define our own values.
                        if (string.Compare(basicPropDef.m_friendlyName, m_attribStr, ignoreCase:true) == 0)
                        {
                            // the FileAttributes flags are converted to a boxed ulong, e.g.
                            // ReadOnly|Archive (1|32) becomes 33.
                            value = System.Convert.ChangeType(fileInfo.Attributes, typeof(ulong));
                        }
                        else if (string.Compare(basicPropDef.m_friendlyName, m_createDateStr, ignoreCase: true) == 0)
                        {
                            value = fileInfo.CreationTime;
                        }
                        else if (string.Compare(basicPropDef.m_friendlyName, m_accessStr, ignoreCase: true) == 0)
                        {
                            value = fileInfo.LastAccessTime;
                        }
                        else if (string.Compare(basicPropDef.m_friendlyName, m_lastWriteStr, ignoreCase: true) == 0)
                        {
                            value = fileInfo.LastWriteTime;
                        }
                        else if (string.Compare(basicPropDef.m_friendlyName, m_fileSizeStr, ignoreCase: true) == 0 ||
                                string.Compare(basicPropDef.m_friendlyName, m_allocSizeStr, ignoreCase: true) == 0)
                        {
                            // FileSize and AllocSize both take fileInfo.Length, so the two
                            // properties carry the same number.
                            value = fileInfo.Length;
                        }

                        // value stays null only when the friendly name matches none of the
                        // branches, and such an entry is not added.
                        if (value != null)
                        {
                            // the definition returned by the cfg gets its Value set here and is
                            // added to the result.
                            var fileProp = propDefResult.FilePropertyDefinition;
                            fileProp.Value = value;
                            fileProps.Add(fileProp);
                        }
                    }
                }
            }
            return fileProps;
        }
    }
}

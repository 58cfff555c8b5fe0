/*
 * Gets a file's DwgFileType, reads its properties filtered by block filters and a
 * FilePropertiesSet mask, and writes properties back with a result for each property.
 */
using Common.ManagedUtils.PropertyUtil;

namespace DBXEngineWrapper
{
    public interface IFilePropertyManager
    {
        DwgFileType GetFileType(string fileName);
        IFilePropertyData[] GetFileProperties(string fileName, IBlockFilter[] blockConfig, FilePropertiesSet filePropertiesSet);
        IUpdatedFileProperty[] UpdateFileProperties(string fileName, IFilePropertyData[] properties, IBlockFilter[] blockConfig, FilePropertiesSet filePropertiesSet);
    }
}

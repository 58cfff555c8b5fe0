using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Configuration.Currencies;
using System.Collections.Generic;

namespace JALVIREX.Core.FileProperties
{
    /// <summary>
    /// A File based services for File Properties.
    /// </summary>
    public interface IFilePropertyService
    {
        /// <summary>
        /// Gets file properties.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="providerProperties"></param>
        /// <returns></returns>
        GetFilePropertiesResult GetFileProperties(string file, IDictionary<string, string> providerProperties);

        /// <summary>
        /// Gets all supported file properties
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        IEnumerable<FilePropertiesCfg> UpdateSupported(string file);

        /// <summary>
        /// Updates file properties based on input file properties.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="fileProperties"></param>
        /// <param name="providerProperties"></param>
        /// <returns></returns>
        UpdateFilePropertiesResult UpdateFileProperties(string file, FilePropertyIn[] fileProperties, IDictionary<string, string> providerProperties);

        /// <summary>
        /// Gets file property definition for input propId
        /// </summary>
        /// <param name="file"></param>
        /// <param name="propId"></param>
        /// <param name="propSetId"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        FilePropertyDefinitionResult GetFilePropertyDefinition(string file, string propId, string propSetId, DataTypeEnum dataType);

        /// <summary>
        /// Creates custom File property definition
        /// </summary>
        /// <param name="file"></param>
        /// <param name="displayName"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        FilePropertyDefinitionResult CreateCustomPropertyDefinition(string file, string displayName, DataTypeEnum dataType);
    }
}

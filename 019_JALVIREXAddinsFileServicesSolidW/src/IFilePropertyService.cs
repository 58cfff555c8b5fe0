using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    /// <summary>
    /// Defines file property related operations
    /// </summary>
    public interface IFilePropertyService
    {
        /// <summary>
        /// Reads file properties using the given property manager and configuration for the named
        /// provider.
        /// </summary>
        IGetFilePropertiesResult GetProperties(ISourceFile file, IProviderPropertyManager propertyManagerInstance, IFilePropertyCfgMgr propertyCfg, string providerId);

        /// <summary>
        /// Updates the properties.
        /// </summary>
        /// <param name="file">Source <see cref="ISourceFile"/> object</param>
        /// <param name="fileProperties">Array of <see cref="IFileProperty"/> objects.</param>
        /// <returns>An instance of <see cref="IUpdateFilePropertiesResult"/></returns>
        IUpdateFilePropertiesResult UpdateProperties(ISourceFile file, IFileProperty[] fileProperties, IFilePropertyService filePropSvc, IProviderPropertyManager propertyManagerInstance, IFilePropertyCfgMgr propertyCfg);
    }
}

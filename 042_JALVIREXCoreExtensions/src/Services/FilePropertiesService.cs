using System.Collections.Generic;
using System.Linq;
using JALVIREX.Core.Extensions.CurrencyConverters;

namespace JALVIREX.Core.Extensions.Services
{
    /// <summary>The core's file property operations with service contracts in and out.</summary>
    public class FilePropertiesService : ServiceBase
    {
        private readonly FilePropsCurrencyConverter m_Converter = new FilePropsCurrencyConverter();

        public Service.Contracts.GetFilePropertiesResult GetFileProperties(string file, IDictionary<string, string> properties)
        {
            return m_Converter.ToGetFilePropertiesResult(FileOperationManager.Instance.FileProperties.GetFileProperties(file, properties));
        }

        public Service.Contracts.UpdateFilePropertiesResult UpdateFileProperties(string file, IEnumerable<Service.Contracts.FilePropertyIn> propertiesToBeUpdated, IDictionary<string, string> properties)
        {
            var propertiesIn = propertiesToBeUpdated.Select(m_Converter.ToFilePropertyIn).ToArray();
            return m_Converter.ToUpdateFilePropertiesResult(FileOperationManager.Instance.FileProperties.UpdateFileProperties(file, propertiesIn, properties));
        }

        public Service.Contracts.FilePropertiesConfig[] UpdateFilePropertySupported(string file)
        {
            return FileOperationManager.Instance.FileProperties.UpdateSupported(file).Select(CurrencyConverter.ToFilePropertiesConfig).ToArray();
        }

        public Service.Contracts.FilePropertyDefinitionResult GetFilePropertyDefinition(string file, string propId, string propSetId, AddIns.Contracts.DataTypeEnum dataType)
        {
            return m_Converter.ToFilePropertyDefinitionResult(FileOperationManager.Instance.FileProperties.GetFilePropertyDefinition(file, propId, propSetId, dataType));
        }

        public Service.Contracts.FilePropertyDefinitionResult CreateCustomPropertyDefinition(string file, string displayName, AddIns.Contracts.DataTypeEnum dataType)
        {
            return m_Converter.ToFilePropertyDefinitionResult(FileOperationManager.Instance.FileProperties.CreateCustomPropertyDefinition(file, displayName, dataType));
        }
    }
}

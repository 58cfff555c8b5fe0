using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    [System.Runtime.InteropServices.Guid("d135b85d-15ea-52ca-9500-8488e338ad74")]
    public interface IFilePropertyService
    {
        bool SupportsUpdate { get; }
        void Initialize(IFilePropertyServiceCustomConfiguration customConfig);
        IFilePropertyServiceCustomConfiguration GetCustomConfiguration();
        void UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig);
        IGetFilePropertiesResult GetFileProperties(ISourceFile file, IDictionary<string, string> properties);
        IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFilePropertyIn> fileProperties, IDictionary<string, string> properties);
        IFilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType);
        IFilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, DataTypeEnum dataType);
        void SetProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values);
        void UpdateProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values);
    }
}

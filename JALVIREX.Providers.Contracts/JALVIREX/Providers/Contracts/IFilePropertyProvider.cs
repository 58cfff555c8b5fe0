using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IFilePropertyProvider
    {
        bool SupportsFilePropertiesUpdates { get; }
        bool SupportsBlockProperty { get; }
        string ProviderId { get; }
        ResourceManager GetCustomDisplayNameManager();
        IGetFilePropertiesResult GetFileProperties(ISourceFile file, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration);
        IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration);
        byte[] GetThumbnailPropertyValueFromFile(string fileName);
    }
}

using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.SDK.Common;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    public sealed partial class FilePropertyServiceBaseLegacy
    {
        /// <summary>
        /// The thumbnail for callers holding contract results: the results it adds join their list.
        /// </summary>
        byte[] IFilePropertyServiceBaseInternal.GetThumbnailPropertyValue(string fileName, ProviderPropertyManagerInstance propertyManagerInstance, List<JALVIREX.AddIns.Contracts.IProviderPropertyResult> resultProps)
        {
            var results = new List<ProviderPropertyResult>();
            byte[] thumbnail = GetThumbnailPropertyValue(fileName, propertyManagerInstance, results);
            resultProps.AddRange(results.Cast<JALVIREX.AddIns.Contracts.IProviderPropertyResult>());
            return thumbnail;
        }
    }
}

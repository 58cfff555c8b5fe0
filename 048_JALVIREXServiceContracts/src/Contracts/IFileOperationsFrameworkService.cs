using System.Collections.Generic;
using System.ServiceModel;

namespace JALVIREX.Service.Contracts
{
    /// <summary>Cache operations of the file operations service.</summary>
    [ServiceContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public interface IFileOperationsFrameworkService
    {
        [OperationContract]
        void DisableCache();

        [OperationContract]
        void EnableCache();

        [OperationContract]
        bool IsCacheEnabled();

        [OperationContract]
        void ClearCache(FrameworkCacheNames cacheName);

        [OperationContract]
        IEnumerable<CacheItemMetaData> GetAllItems(FrameworkCacheNames cacheName);

        [OperationContract]
        CachePropertiesModel GetCacheProperties(FrameworkCacheNames cacheName);

        [OperationContract]
        void SaveCacheProperties(CachePropertiesModel properties, FrameworkCacheNames cacheName);

        [OperationContract]
        bool RemoveItem(FrameworkCacheNames cacheName, string cacheKey);
    }
}

/*
 * Shortcut that builds a property manager from a raw name-to-value dictionary by going through the
 * common service's property manager factory.
 */
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using System.Collections.Generic;

namespace JALVIREX.Providers
{
    public static class FileServiceCommonExtensionMethods
    {
        public static IProviderPropertyManager CreateProviderPropertyManager(this IFileServiceCommon fileServiceCommon, IDictionary<string, string> properties)
        {
            return fileServiceCommon.ProviderPropertyManagerFactory.CreateProviderPropertyManager(properties);
        }
    }
}

using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.SDK.Common;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Providers.MAF
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds what the provider framework's services take besides the provider's own registration and the
        /// shared provider services: the SDK helpers (types factory, localized resources, provider property
        /// manager, file service common) and the path helpers.
        /// </summary>
        public static void AddProvidersMAF(this IServiceCollection sc)
        {
            sc.AddSdkCommon();
            sc.AddSingleton<IPathUtilities, PathUtilities>();
        }
    }
}

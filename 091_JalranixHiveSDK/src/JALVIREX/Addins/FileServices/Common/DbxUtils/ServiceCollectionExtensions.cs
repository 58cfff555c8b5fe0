using JALVIREX.Providers.Contracts.SDK;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace JALVIREX.Addins.FileServices.Common.DbxUtils
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the shared DBX engine implementation and the block property helpers.
        /// </summary>
        public static void AddDbxUtils(this IServiceCollection sc)
        {
            sc.TryAddSingleton<IDbxEngineImpl, DbxEngineImpl>();
            sc.TryAddSingleton<IBlockPropertyUtils, BlockPropertyUtils>();
        }
    }
}

/*
 * Extends IServiceCollection with one call that adds the Dbx utilities and both Inventor service
 * accessors to a dependency injection container.
 */
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    public static class ServiceCollectionExtensions
    {
        public static void AddInventorFileServices(this IServiceCollection sc)
        {
            // DBx Utils
            sc.AddDbxUtils();

            // Inventor Singletons
            sc.AddSingleton<IFilePropertyServiceSingleton, FilePropertyServiceSingleton>();
            // With AddSingleton, the container builds each accessor once and reuses it for every
            // later resolution.
            sc.AddSingleton<IFileReferenceServiceSingleton, FileReferenceServiceSingleton>();
        }
    }
}

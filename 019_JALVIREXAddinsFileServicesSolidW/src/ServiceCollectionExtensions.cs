/*
 * Registers both singleton wrappers with the container, so each resolves to one shared wrapper per
 * service provider that then hands out its service.
 */
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    public static class ServiceCollectionExtensions
    {
        public static void AddSolidWorksFileServices(this IServiceCollection sc)
        {
            sc.AddSingleton<IFilePropertyServiceSingleton, FilePropertyServiceSingleton>();
            sc.AddSingleton<IFileReferenceServiceSingleton, FileReferenceServiceSingleton>();
        }
    }

}

/*
 * Registers the AutoCAD file services in a dependency injection container: the shared DbxUtils
 * services first, then four singletons. These include both the AutoCAD and the Inventor
 * IFileReferenceServiceSingleton, which are distinct interfaces in different namespaces.
 */
using JALVIREX.Addins.FileServices.AutoCAD.Util;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    public static class ServiceCollectionExtensions
    {
        public static void AddAutoCADFileServices(this IServiceCollection sc)
        {
            Common.DbxUtils.ServiceCollectionExtensions.AddDbxUtils(sc);
            sc.AddSingleton<IFilePropertyServiceSingleton, FilePropertyServiceSingleton>();
            sc.AddSingleton<IFileReferenceServiceSingleton, FileReferenceServiceSingleton>();
            sc.AddSingleton<ILockingProcessFinder, LockingProcessFinder>();
            // The AutoCAD FileReferenceServiceSingleton takes this Inventor singleton in its
            // constructor, so this registration lets it resolve.
            sc.AddSingleton<JALVIREX.AddIns.FileServices.Inventor.IFileReferenceServiceSingleton, JALVIREX.AddIns.FileServices.Inventor.FileReferenceServiceSingleton>();

        }
    }
}

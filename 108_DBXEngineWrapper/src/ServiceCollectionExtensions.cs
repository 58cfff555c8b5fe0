/*
 * Registers the DBX engine wrapper services as singletons, so each of the four interfaces resolves
 * to one shared instance per service provider.
 */
using Microsoft.Extensions.DependencyInjection;

namespace DBXEngineWrapper
{
    public static class ServiceCollectionExtensions
    {
        public static void AddDBXEngineWrapper(this IServiceCollection sc)
        {
            sc.AddSingleton<IFilePropertyManager, FilePropertyManager>();
            sc.AddSingleton<IFileReferenceManager, FileReferenceManager>();
            sc.AddSingleton<IAutoCADUtility, AutoCADUtility>();
            sc.AddSingleton<IDBXEngineWrapperFactory, DBXEngineWrapperFactory>();
        }
    }
}

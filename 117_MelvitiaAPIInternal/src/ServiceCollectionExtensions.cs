/*
 * Registers the internal API's eight operations with the dependency injection container as
 * singletons. Each interface resolves to one shared instance, built the first time it is
 * requested, whose constructor dependencies are resolved only then.
 */
using Melvitia.API.Internal.FileService;
using Melvitia.API.Internal.ProjectService;
using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.API.Internal
{
   public static class ServiceCollectionExtensions
   {
      public static IServiceCollection AddInternalApiBusinessLogic(this IServiceCollection services)
      {
         services.AddSingleton<IGetMyProjects, GetMyProjects>();
         services.AddSingleton<ISubscribeToProject, SubscribeToProject>();
         services.AddSingleton<IUnsubscribeFromProject, UnsubscribeFromProject>();
         services.AddSingleton<ISetPinStatus, SetPinStatus>();
         services.AddSingleton<IGetFileInfo, GetFileInfo>();
         services.AddSingleton<ILockFiles, LockFiles>();
         services.AddSingleton<IUnlockFiles, UnlockFiles>();
         services.AddSingleton<IGetDirectoryInfo, GetDirectoryInfo>();
         return services;
      }
   }
}

/*
 * Registers four services as singletons, so each interface resolves to one shared instance per
 * root service provider.
 */
using Microsoft.Extensions.DependencyInjection;

namespace DBXEngineWrapper;
public static class ServiceCollectionExtensions
{
	/// <summary>
	/// Each call adds new registrations, and resolving a single service returns the last one added.
	/// </summary>
	public static void AddDBXEngineWrapper(this IServiceCollection sc)
	{
		sc.AddSingleton<IFilePropertyManager, FilePropertyManager>();
		sc.AddSingleton<IFileReferenceManager, FileReferenceManager>();
		sc.AddSingleton<IAutoCADUtility, AutoCADUtility>();
		sc.AddSingleton<IDBXEngineWrapperFactory, DBXEngineWrapperFactory>();
	}
}

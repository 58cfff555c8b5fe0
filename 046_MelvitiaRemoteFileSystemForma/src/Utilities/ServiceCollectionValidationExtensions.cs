namespace Melvitia.RemoteFileSystem.Forma.Utilities;

using Microsoft.Extensions.DependencyInjection;

internal static class ServiceCollectionValidationExtensions
{
    /// <summary>
    /// Builds the provider; a debug build also checks every registration and scope when it is built.
    /// </summary>
    public static ServiceProvider BuildServiceProviderWithValidationInDebug(this IServiceCollection services)
    {
#if DEBUG
        return services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true, ValidateScopes = true });
#else
        return services.BuildServiceProvider();
#endif
    }
}

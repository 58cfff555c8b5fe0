using Melvitia.Common.Utilities.Process;
using Melvitia.Common.Utilities.Reset.Utils;
using IMelvitiaRegistry = Melvitia.Common.Contracts.Interfaces.IMelvitiaRegistry;
using IMelvitiaSyncRoot = Melvitia.Common.Contracts.Interfaces.IMelvitiaSyncRoot;
using Melvitia.Common.Windows.Utilities.Reset.Utils;
using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.Common.Windows.Utilities.Reset.ExtensionMethods;

public static class ResetServiceCollectionExtensions
{
    /// <summary>Registers the reset steps and what they rest on, each once for the whole run.</summary>
    public static IServiceCollection AddResetServiceCollection(this IServiceCollection services)
    {
        services.AddSingleton<ResetLocations>();
        services.AddSingleton<IMelvitiaRegistry, MelvitiaRegistry>();
        services.AddSingleton<IMelvitiaSyncRoot, MelvitiaSyncRoot>();
        services.AddSingleton<ProductProcessUtils>();
        services.AddSingleton<IProductProcessUtils>(sp => sp.GetRequiredService<ProductProcessUtils>());
        services.AddSingleton<IDatabaseResetter, DatabaseResetter>();
        services.AddSingleton<IWorkspaceResetter, WorkspaceResetter>();
        services.AddSingleton<IConfigResetter, ConfigResetter>();
        services.AddSingleton<ISyncRootResetter, SyncRootResetter>();
        services.AddSingleton<IShellExtensionResetter, ShellExtensionResetter>();
        services.AddSingleton<ISubscriptionListReconnectStager, SubscriptionListReconnectStager>();
        return services;
    }
}

/*
 * Sets up the dependency-injection container and starts the tray application. Main hands off to
 * MainAsync, which builds a ServiceProvider from RegisterDependencies, passes it to ProgramMain,
 * and disposes it asynchronously once ProgramMain.Main returns. The helper methods fill the
 * ServiceCollection: OpenTelemetry providers are registered only when an OTLP endpoint is
 * configured, and several service families are registered once per data-source type string. Each
 * family then gets a selector bound to DriveTypes2Provider or AllDriveTypesProvider.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Applications.Tray.Dialogs.ProjectSelection.Analytics;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics;
using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Applications.Tray.Utilities.Logging;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core;
using Melvitia.Core.Filter;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma;
using Melvitia.RemoteFileSystem.L2FS;
using Microsoft.Extensions.DependencyInjection;
using OpenTelemetry;
using OpenTelemetry.Metrics;
using OpenTelemetry.Trace;
using Melvitia.Common.Utilities.DependencyInjection;

namespace Melvitia.Applications.Tray;

internal static partial class Program {
    /// <summary>
    /// Main stays synchronous and reaches MainAsync through WaitSynchronously, so the STAThread
    /// attribute sits on the real entry point.
    /// </summary>
    [STAThread]
    [ExcludeFromCodeCoverage]
    private static void Main() {
        MainAsync().WaitSynchronously();
    }

    private static async Task MainAsync() {
        // With await using, the provider is disposed only when MainAsync finishes, after
        // programMain.Main has returned. Container-created singletons are disposed then.
        await using ServiceProvider serviceProvider = RegisterDependencies();

        // ProgramMain receives the whole provider, so the provider must stay alive for as long as
        // ProgramMain.Main runs.
        var programMain = new ProgramMain(serviceProvider);
        programMain.Main();
    }

    private static void RegisterOtlpTelemetryProvidersIfConfigured(ServiceCollection serviceCollection) {
        // OTEL_EXPORTER_OTLP_ENDPOINT acts as the switch. A null, empty or whitespace-only value
        // skips all exporter setup.
        string? otlpEndpoint = Environment.GetEnvironmentVariable("OTEL_EXPORTER_OTLP_ENDPOINT");
        
        if (string.IsNullOrWhiteSpace(otlpEndpoint)) {
            // In that case only a no-op ITracerProviderShutdown is registered, so consumers of it
            // still resolve, but no TracerProvider or MeterProvider is added to the container.
            serviceCollection.AddSingleton<ITracerProviderShutdown, NoOpTracerProviderShutdown>();
            return;
        }
        
        // The tracer records only activities from the named source. AddOtlpExporter without
        // options takes its settings from the standard OTEL environment variables, including the
        // endpoint checked above.
        var tracerProvider = Sdk.CreateTracerProviderBuilder()
            .AddSource("Melvitia.Tray.PerformanceSource")
            .AddOtlpExporter()
            .Build();

        // Only instruments created on this one meter name are exported; other meters are ignored.
        var meterProvider = Sdk.CreateMeterProviderBuilder()
            .AddMeter("Melvitia.Tray.PerformanceMetrics")
            .AddOtlpExporter()
            .Build();

        // These providers are registered as ready-made instances, and the container does not
        // dispose instances it was handed rather than created.
        serviceCollection.AddSingleton(tracerProvider);
        serviceCollection.AddSingleton(meterProvider);
        serviceCollection.AddSingleton<ITracerProviderShutdown, TracerProviderShutdown>();
    }

    internal static void RegisterUploadWizard(this ServiceCollection serviceCollection) {
        serviceCollection.AddSingleton<UploadWithReferencesAnalyticsWatcher>();
        // This is the only scoped registration here, so each created scope gets its own watcher,
        // while the unscoped analytics watcher is shared.
        serviceCollection.AddScoped<UploadWithReferencesAnalyticsScopedWatcher>();
        serviceCollection.AddSingleton<IUploadWithReferencesAnalytics, UploadWithReferencesAnalytics>();
        serviceCollection.AddSingleton<IProjectSelectionAnalytics, ProjectSelectionAnalytics>();
        serviceCollection.AddSingletonWithArgType<IUploadWizardFactory, UploadWizardFactory, UploadFileFilter>();
        serviceCollection.AddSingleton<IFileIconRetriever, FileIconRetriever>();
        serviceCollection.AddSingleton<IUploadWizardSettings, UploadWizardSettings>();
        serviceCollection.AddSingleton<ISelectPageViewModelFactory, SelectPageViewModelFactory>();
        serviceCollection.AddSingleton<IServiceContainerFactory, ServiceContainerFactory>();
        serviceCollection.AddSingleton<IBulkUpdaterFactory, BulkUpdaterFactory>();
        serviceCollection.AddSingleton<IReviewPageViewModelFactory, ReviewPageViewModelFactory>();
        serviceCollection.AddSingleton<IPageDescriptorFactory, PageDescriptorFactory>();
        serviceCollection.AddSingleton<Dialogs.UploadWizard.UploadNodes.IUploadNodeFactory, Dialogs.UploadWizard.UploadNodes.UploadNodeFactory>();
        serviceCollection.AddSingleton<Dialogs.UploadWizard.UploadNodes.IReviewUploadNodeUtilities, Dialogs.UploadWizard.UploadNodes.ReviewUploadNodeUtilities>();
        serviceCollection.AddSingleton<IGraphFactory, LocalFileGraphFactory>();
        serviceCollection.AddSingleton<IDragDropConverter, DragDropConverter>();
        // CopyService uses the same UploadFileFilter argument type as the upload wizard factory
        // registered above.
        serviceCollection.AddSingletonWithArgType<Common.Contracts.Interfaces.ICopyService, CopyService, UploadFileFilter>();
        serviceCollection.AddSingleton<CopyServiceUserInterface>();

        // Two implementations of the same interface are keyed by data-source string. The selector
        // registered next picks between them using the types from DriveTypes2Provider. No entry is
        // added for the Drive type.
        serviceCollection.AddSingletonAndDriveTypeToServiceType<ILocationValidationResultFactory, FusionLocationValidationResultFactory>("Autodesk.DataSourceType.Fusion");
        serviceCollection.AddSingletonAndDriveTypeToServiceType<ILocationValidationResultFactory, FormaLocationValidationResultFactory>("Autodesk.DataSourceType.BIMDocs");
        serviceCollection.AddSingletonDriveTypeServiceSelector<ILocationValidationResultFactory, DriveTypes2Provider>();
    }

    private static void RegisterDriveBranding(ServiceCollection serviceCollection) {
        // One FormaDriveBranding singleton backs both branding interfaces.
        serviceCollection.AddSingleton<IDriveBranding, IDriveBranding2, FormaDriveBranding>();
        // A single mapping object is registered under both the IDriveBranding2 and IDriveBranding
        // mapping interfaces, so both lookups resolve the BIMDocs key the same way.
        var formaServiceType = new DriveTypeToServiceType<FormaDriveBranding>("Autodesk.DataSourceType.BIMDocs");
        serviceCollection.AddSingleton<IDriveTypeToServiceType<IDriveBranding2>>(formaServiceType);
        serviceCollection.AddSingleton<IDriveTypeToServiceType<IDriveBranding>>(formaServiceType);

        serviceCollection.AddSingleton<IDriveBranding, IDriveBranding2, FusionDriveBranding>();
        var l2fsServiceType = new DriveTypeToServiceType<FusionDriveBranding>("Autodesk.DataSourceType.Fusion");
        serviceCollection.AddSingleton<IDriveTypeToServiceType<IDriveBranding2>>(l2fsServiceType);
        serviceCollection.AddSingleton<IDriveTypeToServiceType<IDriveBranding>>(l2fsServiceType);

        // DriveDriveBranding is mapped only for IDriveBranding. Correspondingly, the
        // IDriveBranding selector uses AllDriveTypesProvider, while IDriveBranding2 covers only
        // the types from DriveTypes2Provider.
        serviceCollection.AddSingletonAndDriveTypeToServiceType<IDriveBranding, DriveDriveBranding>("Autodesk.DataSourceType.Drive");
        serviceCollection.AddSingletonDriveTypeServiceSelector<IDriveBranding2, DriveTypes2Provider>();
        serviceCollection.AddSingletonDriveTypeServiceSelector<IDriveBranding, AllDriveTypesProvider>();
    }

    /// <summary>
    /// Shaped as factory delegates taking IServiceProvider. GetRequiredService throws if the
    /// factory is not registered.
    /// </summary>
    private static ILdClient CreateLdClient(IServiceProvider sp) => sp.GetRequiredService<ILaunchDarklyFactory>().CreateClient();
    /// <summary>
    /// Returns the Interactive property of whatever IInteractiveProvider is registered, rather than
    /// constructing a handler itself.
    /// </summary>
    private static Melvitia.Server.Core.IInteractive CreateInteractiveHandler(IServiceProvider sp) => sp.GetRequiredService<IInteractiveProvider>().Interactive;

    /// <summary>
    /// This follows the same pattern as above: a Fusion and a BIMDocs implementation, a selector
    /// over DriveTypes2Provider, and a front factory registered last.
    /// </summary>
    private static void RegisterRelatedDataLocatorFactoryServices(this IServiceCollection serviceCollection) {
        serviceCollection.AddSingletonAndDriveTypeToServiceType<IRelatedDataFolderLocatorFactoryImplementation, FusionRelatedDataFolderLocatorFactoryImplementation>("Autodesk.DataSourceType.Fusion");
        serviceCollection.AddSingletonAndDriveTypeToServiceType<IRelatedDataFolderLocatorFactoryImplementation, AutodeskDocsRelatedDataFolderLocatorFactoryImplementation>("Autodesk.DataSourceType.BIMDocs");
        serviceCollection.AddSingletonDriveTypeServiceSelector<IRelatedDataFolderLocatorFactoryImplementation, DriveTypes2Provider>();
        serviceCollection.AddSingleton<IRelatedDataFolderLocatorFactory, RelatedDataFolderLocatorFactory>();
    }

    private static void RegisterRemoteFileSystemSelector(this IServiceCollection serviceCollection) {
        // The lambda reads the drive-type key from the IRemoteFileSystem instance itself. It is
        // passed as the extra constructor argument of the dynamic selector.
        Func<IRemoteFileSystem, string> localRemoteFileSystemToDriveType = r => r.RemoteFileSystemType;
        serviceCollection.AddSingletonWithArgType<IDriveTypeServiceSelector<IRemoteFileSystem>, DynamicDriveTypeServiceSelector<IRemoteFileSystem>, DriveTypes2Provider>(localRemoteFileSystemToDriveType);
    }

    private static void RegisterRemoteFileSystemFactoryServices(this IServiceCollection serviceCollection) {
        // Two factory implementations are keyed by data-source string, with one selector over
        // DriveTypes2Provider choosing between them.
        serviceCollection.AddSingletonAndDriveTypeToServiceType<IRemoteFileSystemFactory, L2FSRemoteFileSystemFactory>("Autodesk.DataSourceType.Fusion");
        serviceCollection.AddSingletonAndDriveTypeToServiceType<IRemoteFileSystemFactory, FormaRemoteFileSystemFactory>("Autodesk.DataSourceType.BIMDocs");
        serviceCollection.AddSingletonDriveTypeServiceSelector<IRemoteFileSystemFactory, DriveTypes2Provider>();
    }

    private static void RegisterDrivePropertiesSettingServices(this IServiceCollection serviceCollection) {
        // Property settings exist only for the BIMDocs and Fusion types, matching the
        // DriveTypes2Provider selector.
        serviceCollection.AddSingletonAndDriveTypeToServiceType<IDriveAdditionalPropertySettings, RemoteFileSystem.Forma.FormaPropertySettings>("Autodesk.DataSourceType.BIMDocs");
        serviceCollection.AddSingletonAndDriveTypeToServiceType<IDriveAdditionalPropertySettings, RemoteFileSystem.L2FS.FusionAdapter.FusionPropertySettings>("Autodesk.DataSourceType.Fusion");
        serviceCollection.AddSingletonDriveTypeServiceSelector<IDriveAdditionalPropertySettings, DriveTypes2Provider>();
    }
}

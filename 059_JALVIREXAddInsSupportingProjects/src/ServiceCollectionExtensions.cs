/*
 * Registers the AutoCAD xref dumper provider and every class it is built from as singletons. It
 * also sets the dumper options that the provider relies on.
 */
using AutoCAD.XrefDumper;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddAutoCADXrefDumperProvider(this IServiceCollection services)
    {
        services.AddXrefDumper();

        services.AddSingleton<IDependencySettingsFactory, DependencySettingsFactory>();
        services.AddSingleton<IFileReferenceMetadataExtractor, FileReferenceMetadataExtractor>();

        // Names the dumper executable by bare file name rather than a full path, and turns on
        // ExtractInventorDrawings.
        services.Configure<XrefDumperOptions>(options =>
        {
            options.XrefDumperPath            = "AcXrefDumper.exe";
            options.ExtractInventorDrawings   = true;
        });

        // The four filters are registered under their concrete types because
        // CompositeXrefTypeFilter asks for them by class. Only the composite is exposed as
        // IXrefTypeFilter, so the provider receives the combined rule.
        services.AddSingleton<PhotometricFilesFilter>();
        services.AddSingleton<FontFilesFilter>();
        services.AddSingleton<MaterialTextureFilesFilter>();
        services.AddSingleton<PlotFilesFilter>();

        services.AddSingleton<IXrefTypeFilter, CompositeXrefTypeFilter>();
        services.AddSingleton<IXrefFileReferenceFactory, XrefFileReferenceFactory>();
        services.AddSingleton<JALVIREX.DbxUtils.Contracts.IPathEnvironmentScope, PathEnvironmentScope>();
        services.AddSingleton<IInventorXrefDumperFileReferenceService, InventorXrefDumperFileReferenceService>();
        services.AddSingleton<IXrefDumperFileReferenceProvider, AutoCADXrefDumperFileReferenceProvider>();

        return services;
    }
}

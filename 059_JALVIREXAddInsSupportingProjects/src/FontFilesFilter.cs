/*
 * Drops font-file xrefs unless the IncludeFontFiles property is on; xrefs of every other type
 * always pass.
 */
using AutoCAD.XrefDumper;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal sealed class FontFilesFilter : IXrefTypeFilter
{
    private IDependencySettingsFactory _dependencySettingsFactory;

    public FontFilesFilter(IDependencySettingsFactory dependencySettingsFactory)
    {
        _dependencySettingsFactory = dependencySettingsFactory;
    }

    public bool Filter(IXrefInfo xrefInfo, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        // Settings are rebuilt from the property manager on each call. With IncludeFontFiles
        // false, a Font xref gives false || false and is removed.
        return _dependencySettingsFactory.CreateDependencySettings(providerPropertyManager).IncludeFontFiles ||
               xrefInfo.Type != XrefType.Font;
    }
}

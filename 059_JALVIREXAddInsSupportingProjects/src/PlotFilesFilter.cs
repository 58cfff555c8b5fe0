/*
 * Removes plot configuration xrefs unless IncludePlotFiles is set; xrefs of other types always
 * pass.
 */
using AutoCAD.XrefDumper;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal sealed class PlotFilesFilter : IXrefTypeFilter
{
    private IDependencySettingsFactory _dependencySettingsFactory;

    public PlotFilesFilter(IDependencySettingsFactory dependencySettingsFactory)
    {
        _dependencySettingsFactory = dependencySettingsFactory;
    }

    public bool Filter(IXrefInfo xrefInfo, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        // With IncludePlotFiles on, the left side is true and the type is never checked, so every
        // xref passes this filter.
        return _dependencySettingsFactory.CreateDependencySettings(providerPropertyManager).IncludePlotFiles ||
               xrefInfo.Type != XrefType.PlotConfig;
    }
}

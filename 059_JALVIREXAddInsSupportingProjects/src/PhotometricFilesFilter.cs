/*
 * Removes photometry xrefs unless IncludePhotoMetricFiles is set; every other type passes.
 */
using AutoCAD.XrefDumper;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal sealed class PhotometricFilesFilter : IXrefTypeFilter
{
    private IDependencySettingsFactory _dependencySettingsFactory;

    public PhotometricFilesFilter(IDependencySettingsFactory dependencySettingsFactory)
    {
        _dependencySettingsFactory = dependencySettingsFactory;
    }

    public bool Filter(IXrefInfo xrefInfo, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        // The negated equality behaves like !=. With the flag off, a Photometry xref yields false
        // || false and is dropped, while a Dwg xref yields true and is kept.
        return _dependencySettingsFactory.CreateDependencySettings(providerPropertyManager).IncludePhotoMetricFiles ||
               !(xrefInfo.Type == XrefType.Photometry);
    }
}

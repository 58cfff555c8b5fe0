/*
 * Removes material texture xrefs unless IncludeMaterialTextureFiles is set; xrefs of any other
 * type always pass.
 */
using AutoCAD.XrefDumper;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal sealed class MaterialTextureFilesFilter : IXrefTypeFilter
{
    private IDependencySettingsFactory _dependencySettingsFactory;

    public MaterialTextureFilesFilter(IDependencySettingsFactory dependencySettingsFactory)
    {
        _dependencySettingsFactory = dependencySettingsFactory;
    }

    public bool Filter(IXrefInfo xrefInfo, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        // Settings are read afresh on each call. A MaterialTexture xref with the flag off yields
        // false || false and is filtered out.
        return _dependencySettingsFactory.CreateDependencySettings(providerPropertyManager).IncludeMaterialTextureFiles ||
               !(xrefInfo.Type == XrefType.MaterialTexture);
    }
}

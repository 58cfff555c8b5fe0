/*
 * Decides whether one xref is kept by asking four type-specific filters in turn, and keeps it only
 * when all four accept it. Each filter receives the same xref and property manager unchanged. The
 * provider applies this single IXrefTypeFilter to every dumped xref, so any new exclusion rule has
 * to be wired in here as well.
 */
using AutoCAD.XrefDumper;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal interface IXrefTypeFilter
{
    bool Filter(IXrefInfo xrefInfo, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager);
}

internal sealed class CompositeXrefTypeFilter : IXrefTypeFilter
{
    private PhotometricFilesFilter        _photoMetricFilesFilter;
    private FontFilesFilter               _fontFilesFilter;
    private MaterialTextureFilesFilter    _materialTextureFilesFilter;
    private PlotFilesFilter               _plotFilesFilter;

    public CompositeXrefTypeFilter(
        PhotometricFilesFilter        photoMetricFilesFilter,
        FontFilesFilter               fontFilesFilter,
        MaterialTextureFilesFilter    materialTextureFilesFilter,
        PlotFilesFilter               plotFilesFilter)
    {
        _photoMetricFilesFilter     = photoMetricFilesFilter;
        _fontFilesFilter            = fontFilesFilter;
        _materialTextureFilesFilter = materialTextureFilesFilter;
        _plotFilesFilter            = plotFilesFilter;
    }

    public bool Filter(IXrefInfo xrefInfo, JALVIREX.Providers.Contracts.SDK.IProviderPropertyManager providerPropertyManager)
    {
        // The && chain stops at the first rejection. For example, for a Font xref with font files
        // switched off, the photometric filter passes, the font filter returns false, and the
        // texture and plot filters are never called.
        return _photoMetricFilesFilter.Filter(xrefInfo, providerPropertyManager) &&
               _fontFilesFilter.Filter(xrefInfo, providerPropertyManager) &&
               _materialTextureFilesFilter.Filter(xrefInfo, providerPropertyManager) &&
               _plotFilesFilter.Filter(xrefInfo, providerPropertyManager);
    }
}
